/*
 * Keeps a GIF recorder running from Start and pauses it when a bomb is revealed. EndGame saves it
 * while Guide shows progress text. Finished processing shows the round count, and a saved file
 * goes to the Android share sheet.
 */
using UnityEngine;
using System.Collections;

public class Record : MonoBehaviour {

    private Moments.Recorder _recorder;

    private string _fileSavePath;

    public static Record Instance;

    public GameObject SaveGifButton;

    public GameObject InteractionObject;

    private InputManager inputMang;

    private int roundsPlayed;

	void Start () {

        Instance = this;
        inputMang = InteractionObject.GetComponent<InputManager>();
        _recorder = GetComponent<Moments.Recorder>();
        // Callbacks are wired before Record starts.
        _recorder.OnPreProcessingDone = FinishProcessing;
        _recorder.OnFileSaved = OnFileSave;
        _recorder.Record();

    }

    void FinishProcessing()
    {
        StartCoroutine(ShowCompleteProcess());
    }

    void OnFileSave(int workerID, string filePath)
    {
        ShareAction.Instance.ShareAction_Image(filePath, "How I died in ghostsweeper");

        Debug.Log("share gif");
    }
    IEnumerator ShowCompleteProcess()
    {
        // One round gives "1 Soul Purified" and three give "3 Souls Purified".
        Guide.Instance.PermaChangeTo((roundsPlayed == 1)? roundsPlayed + " Soul Purified" : roundsPlayed + " Souls Purified",50);
        yield return null;
    }

    public void EndGame(int rounds)
    {
        roundsPlayed = rounds;
        // Moves the guide text to y -75 before showing progress.
        Guide.Instance.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,-75,0);
        Guide.Instance.PermaChangeTo("Processing playback", 50);
        _recorder.Save();
    }

    public void SaveGif()
    {
        StartCoroutine(Guide.Instance.ChangeTo("Playback saved in your SD card, Tap to continue", 50, 2, 0));
        inputMang.ReturnAppMang().SetReadyFalse();
        _recorder.ContinueToSaveGif();
    }

    public void StopRecording()
    {
        _recorder.Pause();
    }
}
