/*
 * Covers the main menu: Play fading into the game, the options, quit, rate and connect boards, the
 * sound and scare switches and what they change in a game, and buttons that only print a link,
 * share or Play Games request. Collider reads the BoxCollider on a button's first child, which the
 * tests treat as whether that button takes taps.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	static bool Collider(string button)
	{
		return Shown(button).transform.GetChild(0).GetComponent<BoxCollider>().enabled;
	}

	[Fact]
	public void PlayFadesTheMenuAndLoadsTheGameAtDifficultyOne()
	{
		Start();
		Host.TapAt(Shown("Play"));
		// Half a second in, the fade has started, Play no longer takes taps and the menu theme is
		// silent; the game scene is loaded by the full second.
		EngineHost.RunSeconds(0.5f);
		Assert.True(Fader.GetBool("Start"));
		Assert.False(Collider("Play"));
		Assert.Equal(0, SoundManager.Instance._sources[SoundData.MainMenuTheme].volume);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal("sound: play IngameTheme", EngineHost.Output.Last(l => l.StartsWith("sound:")));
		Assert.True(PlayerPrefs.HasKey("played"));
		Assert.Equal(0, App.RoundsPlayed());
	}

	[Fact]
	public void OptionsOpenOverTheMenuAndCancelOrEscapeCloseThem()
	{
		Start();
		Run("tap Options");
		Assert.NotNull(Shown("OptionsBoard"));
		Assert.False(Collider("Play"));
		Run("tap Cancel");
		Assert.Null(Shown("OptionsBoard"));
		Assert.True(Collider("Play"));
		// Escape while the options are open closes them without opening the quit board, and the
		// buttons take taps again.
		Run("tap Options", "escape");
		Assert.Null(Shown("OptionsBoard"));
		Assert.Null(Shown("QuitBoard"));
		Assert.True(Collider("Share"));
	}

	[Fact]
	public void SoundOffStopsTheThemeHidesItsIconAndSilencesTheGame()
	{
		Start(1, "tutored=1");
		Run("tap Options", "tap Sound");
		Assert.Equal("sound: stop MainMenuTheme", EngineHost.Output.Last());
		Assert.False(Shown("SoundIcon").GetComponent<UnityEngine.UI.Image>().enabled);
		Run("tap Sound");
		Assert.Equal("sound: play MainMenuTheme", EngineHost.Output.Last());
		Assert.True(Shown("SoundIcon").GetComponent<UnityEngine.UI.Image>().enabled);
		// Three Sound taps in all leave sound off when the game starts.
		Run("tap Sound", "tap Cancel");
		var from = EngineHost.Output.Count;
		Run("tap Play", "wait 1");
		Tap(Unopened(GridGenerator.TileType.None, 1));
		Tap(Unopened(GridGenerator.TileType.Key, -1));
		// Opening a one-count tile and then the Key tile completes a round; twelve seconds later
		// no sound line has been printed since Play, and one round is counted.
		Run("wait 12");
		Assert.DoesNotContain(PrintedSince(from), l => l.StartsWith("sound:"));
		Assert.Equal(1, App.RoundsPlayed());
	}

	[Fact]
	public void ScareOffHidesItsIconAndALostGameShowsAnAdInsteadOfTheGhost()
	{
		Start(1, "tutored=1");
		Run("tap Options", "tap Scare");
		Assert.False(Shown("ScareIcon").GetComponent<UnityEngine.UI.Image>().enabled);
		Run("tap Cancel", "tap Play", "wait 1");
		var from = EngineHost.Output.Count;
		Tap(Unopened(GridGenerator.TileType.Bomb, -1));
		Assert.Contains("ads: show", PrintedSince(from));
		Assert.DoesNotContain(PrintedSince(from), l => l.StartsWith("sound: play Ghost"));
	}

	[Fact]
	public void EscapeOpensAndClosesTheQuitBoard()
	{
		Start();
		Run("escape");
		Assert.NotNull(Shown("QuitBoard"));
		Run("escape");
		Assert.Null(Shown("QuitBoard"));
	}

	[Fact]
	public void AfterAPlayedGameTheRateBoardShowsUntilRateOpensTheStore()
	{
		Start(1, "played=1");
		Run("tap Rate");
		Assert.Equal("open: market://details?id=com.genixgames.ghostsweeper", EngineHost.Output.Last());
		Assert.Null(Shown("RateBoard"));
		// Restarting on the same folder does not rewrite the preferences file, so the rate board
		// stays hidden.
		Host.Start(Data, 1);
		Assert.Null(Shown("RateBoard"));
	}

	[Theory]
	[InlineData("MoreGames", "open: market://search?q=pub:Obvofen+Lab")]
	[InlineData("Share", "android: startActivity action=android.intent.action.SEND type=text/plain extras=android.intent.extra.TEXT=Dare to play this game? https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID")]
	[InlineData("Leaderboard", "play games: show leaderboard LEADERBOARD_ID")]
	[InlineData("Achievements", "play games: show achievements")]
	public void MenuLinksReachTheOutsideWorld(string button, string printed)
	{
		Start();
		Run("tap " + button);
		Assert.Equal(printed, EngineHost.Output.Last());
	}

	[Fact]
	public void CloseHidesTheConnectBoard()
	{
		Start();
		Run("tap Close");
		Assert.Null(Shown("ConnectBoard"));
	}

	[Fact]
	public void WaitToLoadLoadsTheSceneAfterASecond()
	{
		Start();
		LinkManager.Instance.StartCoroutine(LinkManager.Instance.WaitToLoad(2));
		// WaitToLoad(2) switches to scene 2 between 0.9 and 1.1 seconds after it starts.
		EngineHost.RunSeconds(0.9f);
		Assert.Equal(1, Application.loadedLevel);
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(2, Application.loadedLevel);
	}
}
