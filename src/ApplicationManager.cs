using UnityEngine;
using UnityEngine.Advertisements;
using Assets.Scripts;

/// <summary>
/// Kept across scenes on the GameManager object: children 0 rate board, 1 fader, 2 quit board, 3 options
/// board. Loads the scenes with their themes and keeps the level and the tutorial stage.
/// </summary>
public class ApplicationManager : MonoBehaviour {

	public int TutorialStage = 1;
	[HideInInspector]
	public bool ShowingFlashback;
	private int _difficulty = 1;
	private bool _ready = true;

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	void Start ()
	{
		GetComponent<SocialPlatformManager> ().LogIn ();
		ReloadScene (1);
	}

	void Update ()
	{
		// During the flashback a new tap returns to the menu; after SetReadyFalse that tap is only
		// swallowed.
		if (ShowingFlashback && Input.touchCount == 1 && Input.GetTouch (0).phase == TouchPhase.Began)
		{
			if (!_ready)
			{
				_ready = true;
				return;
			}
			ShowingFlashback = false;
			GetFader ().ShowFlashback (false);
			ReloadScene (1);
		}
	}

	public void SetReadyFalse ()
	{
		_ready = false;
	}

	public void SetDifficulty (int difficulty)
	{
		_difficulty = difficulty;
	}

	public int RoundsPlayed ()
	{
		return _difficulty - 1;
	}

	public void NextLevel ()
	{
		_difficulty++;
		ReloadScene (2);
	}

	public void ReloadScene (int scene)
	{
		Application.LoadLevel (scene);
		if (GameOptions.Instance.SoundOn ())
		{
			var theme = (scene == 1) ? SoundData.MainMenuTheme : SoundData.IngameTheme;
			SoundManager.Instance.StopSoundOf ((scene == 1) ? SoundData.IngameTheme : SoundData.MainMenuTheme);
			SoundManager.Instance.ReturnToNormalVolume (theme);
			SoundManager.Instance.PlaySoundFor (theme);
		}
		if (scene == 1 && PlayerPrefs.HasKey ("played") && !PlayerPrefs.HasKey ("rated"))
			transform.GetChild (0).gameObject.SetActive (true);
	}

	public void SetPlayed ()
	{
		PlayerPrefs.SetInt ("played", 1);
	}

	public void CancelRate ()
	{
		PlayerPrefs.SetInt ("rated", 1);
		transform.GetChild (0).gameObject.SetActive (false);
	}

	public void ShowQuit (bool show)
	{
		transform.GetChild (2).gameObject.SetActive (show);
	}

	public Fading GetFader ()
	{
		return transform.GetChild (1).GetComponent<Fading> ();
	}

	public void ShowAds ()
	{
		Advertisement.Show ();
	}
}
