/*
 * Tests single game scripts directly: button actions, the mask animation wrapper and its skin
 * changes, the fader's self-clearing flags, background scaling, Play Games reporting, the idle
 * input flag, and theme fades and breathing sounds.
 */
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;
using TileType = GridGenerator.TileType;

public class PartsTests : GameTest
{
	[Fact]
	public void AButtonRunsItsActionsOnceOnPressOrOnRelease()
	{
		Start();
		var button = Shown("MoreGamesTouch").GetComponent<ButtonBehaviour>();
		var runs = 0;
		// The added action runs alongside the button's own, since the store link is still opened.
		button.setOnTouch(() => runs++);
		Run("tap MoreGames");
		Assert.Equal(1, runs);
		Assert.Contains("open: market://search?q=pub:Obvofen+Lab", EngineHost.Output);
		button.InvokeInstantly = ButtonBehaviour.InvokeType.FALSE;
		// A tap presses and releases, so after InvokeInstantly is switched off the action still
		// runs exactly once more, two runs in all.
		Run("tap MoreGames");
		Assert.Equal(2, runs);
	}

	[Fact]
	public void TheMaskForwardsSkinsColoursSortingSpeedAndPauseToItsSkeleton()
	{
		StartGame();
		var mesh = Mask.GetComponent<MeshRenderer>();
		Assert.Equal(1, mesh.sortingOrder);
		Mask.changeSortingLayer("Front", 3);
		Assert.Equal(("Front", 3), (mesh.sortingLayerName, mesh.sortingOrder));
		Mask.setSkin("angry");
		Mask.setColor(1, 0, 0.5f);
		Mask.setAlpha(0.25f);
		var skeleton = MaskAnimation.skeleton;
		Assert.Equal(("angry", 1, 0, 0.5f, 0.25f), (skeleton.Skin, skeleton.r, skeleton.g, skeleton.b, skeleton.a));
		Mask.setAnim("angry_appear", false);
		Mask.pauseAnimation();
		// While paused, 1.5 seconds advance nothing; resumed at speed 2, 0.6 seconds cover 1.2
		// seconds of animation, enough to end angry_appear.
		EngineHost.RunSeconds(1.5f);
		Assert.False(Mask.IsEndOfAnimation());
		Mask.resumeAnimation();
		Mask.setAnimationSpeed(2);
		EngineHost.RunSeconds(0.6f);
		Assert.True(Mask.IsEndOfAnimation("angry_appear"));
		Assert.False(Mask.IsEndOfAnimation("normal_appear"));
	}

	[Fact]
	public void TheMaskDisappearsBeforeTheNextSkinAppearsAndAnUnknownSkinLeavesItHidden()
	{
		StartGame();
		var masks = GameObject.FindGameObjectWithTag("Input").GetComponent<MaskAnimManager>();
		masks.StartCoroutine(masks.ChangeAnimTo(2));
		// The current skin's disappear animation starts at once, and the new skin's appear
		// animation is playing by 1.1 seconds.
		Assert.Equal("normal_disappear", MaskAnimation.AnimationName);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal("angry_appear", MaskAnimation.AnimationName);
		masks.StartCoroutine(masks.ChangeAnimTo(7));
		// For index 7 no appear animation follows, so angry_disappear is still the current
		// animation.
		EngineHost.RunSeconds(1.1f);
		Assert.Equal("angry_disappear", MaskAnimation.AnimationName);
	}

	[Fact]
	public void TheFadersOneShotParametersClearThemselves()
	{
		Start();
		App.GetFader().ShowFlashback(true);
		// Flashback clears itself within 0.1 seconds; Start is still set at 0.5 seconds and
		// cleared by 1.5.
		EngineHost.RunSeconds(0.1f);
		Assert.False(Fader.GetBool("Flashback"));
		App.GetFader().StartGame();
		EngineHost.RunSeconds(0.5f);
		Assert.True(Fader.GetBool("Start"));
		EngineHost.RunSeconds(1);
		Assert.False(Fader.GetBool("Start"));
	}

	[Fact]
	public void TheBackgroundScalesByTheScreensAspect()
	{
		Start();
		Assert.Equal(0.9f, Shown("Background").transform.localScale.x, 4);
	}

	[Fact]
	public void SocialReportsUnlocksIncrementsRevealsAndScoresToPlayGames()
	{
		Start();
		Assert.Contains("play games: authenticate", EngineHost.Output);
		var social = App.GetComponent<SocialPlatformManager>();
		var from = EngineHost.Output.Count;
		social.UnlockAchievement("BA");
		social.UnlockLevelAchivement(5);
		social.UnlockLevelAchivement(2);
		social.IncrementSingleOfType("IA");
		social.IncrementAchievementsOf("walk");
		social.IncrementAchievementsOf("unknown");
		social.UnlockAndReveal("wait");
		social.PostScore(12);
		// Traced in order: BA unlocks at 100; level 5 unlocks Bw and prints a success line; level
		// 2 prints nothing; IA is incremented by one; walk and unknown each just load the
		// achievements; wait reports GA and HQ at 0 progress; the score goes to the leaderboard.
		Assert.Equal(new[] {
			"play games: report progress ACHIEVEMENT_PREFIX_BA 100",
			"play games: report progress ACHIEVEMENT_PREFIX_Bw 100", "sucessfully unlocked",
			"play games: increment ACHIEVEMENT_PREFIX_IA by 1", "play games: load achievements",
			"play games: load achievements",
			"play games: report progress ACHIEVEMENT_PREFIX_GA 0", "play games: report progress ACHIEVEMENT_PREFIX_HQ 0",
			"play games: report score 12 to LEADERBOARD_ID" }, PrintedSince(from));
	}

	[Fact]
	public void SevenSecondsAfterATapTheInputIsMarkedAndTheNextTapClearsIt()
	{
		StartGame();
		var input = GameObject.FindGameObjectWithTag("Input").GetComponent<InputManager>();
		Tap(Unopened(TileType.None, 1));
		// Tap already ran one second, so the flag is still clear seven seconds after the tap and
		// set one second later.
		EngineHost.RunSeconds(6);
		Assert.False(input.tapAt7);
		EngineHost.RunSeconds(1);
		Assert.True(input.tapAt7);
		Tap(Unopened(TileType.None, 1));
		Assert.False(input.tapAt7);
	}

	[Fact]
	public void ThemesLoopFadeOutAndComeBackAndBreathingFollowsTheCount()
	{
		Start();
		var sound = SoundManager.Instance;
		var theme = sound._sources[SoundData.MainMenuTheme];
		// Of the 16 sources only the two themes loop.
		Assert.Equal(new[] { SoundData.MainMenuTheme, SoundData.IngameTheme }, Enumerable.Range(0, 16).Where(i => sound._sources[i].loop));
		Assert.True(theme.isPlaying);
		sound.StartCoroutine(sound.FadeOutSound(0.5f, SoundData.MainMenuTheme));
		EngineHost.RunSeconds(0.25f);
		// Halfway through a 0.5 second fade the volume is near half, and at 0.55 seconds it is 0.
		Assert.InRange(theme.volume, 0.4f, 0.6f);
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(0, theme.volume);
		sound.ReturnToNormalVolume(SoundData.MainMenuTheme);
		Assert.Equal(1, theme.volume);
		var from = EngineHost.Output.Count;
		sound.StartCoroutine(sound.PlayBreathing(1));
		sound.StartCoroutine(sound.PlayBreathing(2));
		// Both lines print as soon as the coroutines start: a count of 1 plays OneBomb, 2 plays
		// MoreBombs.
		Assert.Equal(new[] { "sound: play OneBomb", "sound: play MoreBombs" }, PrintedSince(from));
	}
}
