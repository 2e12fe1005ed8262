/*
 * Handles the main menu. Buttons start a new game, open store pages, share text and show
 * leaderboards and achievements through the SocialPlatformManager on the GameManager object. The
 * options board and quit prompt toggle from buttons or Escape, with _boardShown and _quitShown
 * deciding what Escape does. Instance is set in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class LinkManager : MonoBehaviour
{
    private ApplicationManager _appMang;
    private const string StudioName = "Obvofen";
    public static LinkManager Instance;
    private bool _boardShown;
    private bool _quitShown;
    private bool _connectShown;
    private Fading _fader;
    private GameObject _connectBoard;
    /// <summary>
    /// LinksShow reads this many button slots; the container needs at least this many children or
    /// GetChild fails.
    /// </summary>
    private int _numberOfButtons = 4;
    void Awake()
    {
        _appMang = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ApplicationManager>();
        _connectBoard = GameObject.FindGameObjectWithTag("Connect");
        // The fader is child 1 of the application manager's object.
        _fader = _appMang.transform.GetChild(1).GetComponent<Fading>();
    }

    // Use this for initialization
    void Start()
    {
        Instance = this;
    }

    public void StartGame()
    {
        _appMang.SetPlayed();
        _appMang.SetDifficulty(1);
        LinksShow(false);
        StartCoroutine(HandleNewGameTransition());
    }
    /// <summary>
    /// Fader transition, a 0.3 s music fade, 0.4 s wait, camera reset, 0.1 s wait, then scene 2
    /// loads.
    /// </summary>
    IEnumerator HandleNewGameTransition()
    {
        _appMang.GetFader().StartGame();
        yield return StartCoroutine(SoundManager.Instance.FadeOutSound(0.3f,SoundData.MainMenuTheme));
        yield return new WaitForSeconds(0.4f);
        Camera.main.transform.position = new Vector3(0, 0, 10);
        yield return new WaitForSeconds(0.1f);
        _appMang.ReloadScene(2);
    }

    public void Rate()
    {
        Application.OpenURL("market://details?id=com.genixgames.ghostsweeper");
        // Also tells the application manager to stop asking for a rating.
        _appMang.CancelRate();
    }
    #region Game features

    public IEnumerator WaitToLoad(int scene)
    {
        yield return new WaitForSeconds(1);
        _appMang.ReloadScene(scene);

    }

    public void ShowMoreGames()
    {
        Application.OpenURL("market://search?q=pub:Obvofen+Lab");
    }

    public void ShareGame()
    {
        ShareAction.Instance.ShareAction_Text("Dare to play this game? https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
    }

    public void ShowLeaderboard()
    {
        _appMang.GetComponent<Assets.Scripts.SocialPlatformManager>().ShowLeaderboard();
    }

    public void ShowAchievement()
    {
        _appMang.GetComponent<Assets.Scripts.SocialPlatformManager>().ShowAchievements();
    }

    #endregion

    #region Menu functions

    public void ShowOption()
    {
        _boardShown = !_boardShown;
        // Buttons stay clickable only while the options board, child 3, is hidden.
        LinksShow(!_boardShown);
        _fader.BlockFadeMenu("Option",_boardShown);
        var optionBoard = _appMang.transform.GetChild(3);
        optionBoard.gameObject.SetActive(_boardShown);
    }

    public void LinksShow(bool show)
    {
        if (transform != null)
        {
            var btns = transform.GetChild(0).GetChild(0);
            for (int i = 0; i < _numberOfButtons; i++)
            {
                // Only slots with more than one child have the collider on their first child
                // toggled.
                if (btns.GetChild(i).childCount > 1)
                    btns.GetChild(i).GetChild(0).GetComponent<BoxCollider>().enabled = show;
            }
        }
    }

    void Update()
    {
        // The branches are exclusive, so one Escape does one thing: opens quit in scene 1, or else
        // closes options, or else closes quit.
        if (Application.loadedLevel == 1 && !_boardShown && Input.GetKeyDown(KeyCode.Escape) && !_quitShown)// esc button pressed
        {
            _appMang.ShowQuit(true);
            _quitShown = true;
        }
        else if (_boardShown && Input.GetKeyDown(KeyCode.Escape))
        {
            ShowOption();
        }
        else if (_quitShown && Input.GetKeyDown(KeyCode.Escape))
        {
            _appMang.ShowQuit(false);
            _quitShown = false;
        }

    }

    public bool BoardIsShown()
    {
        return _boardShown;
    }

    public void CloseConnectBoard()
    {
        _connectShown = false;
        _connectBoard.SetActive(_connectShown);
    }

    #endregion

}
