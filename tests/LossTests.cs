/*
 * Checks what happens when a trap tile is tapped: the ghost scare and its sound, the faded full
 * board, the stored best level, the purified-souls text, the way back to the menu, and saving the
 * playback as a shared GIF.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using TileType = GridGenerator.TileType;

public class LossTests : GameTest
{
	[Fact]
	public void ATrapScaresShowsTheWholeBoardFadedAndATapReturnsToTheMenu()
	{
		StartGame();
		var from = EngineHost.Output.Count;
		Tap(Unopened(TileType.Bomb, -1));
		var ghost = GameObject.FindGameObjectWithTag("Ghost").GetComponent<GhostFX>();
		Assert.Contains("sound: play Ghost" + (ghost.GhostIndex + 1), PrintedSince(from));
		Run("wait 1");
		Assert.Equal(0, PlayerPrefs.GetInt("MaxLvl"));
		// Every tile is shown in the text board, yet some stay unflipped; the Grid children past
		// the first 35 tiles include at least one at 0.25 alpha.
		Assert.DoesNotContain('#', string.Concat(Board()));
		Assert.Contains(Tiles(), t => !t.Flipped);
		var pieces = GameObject.FindGameObjectWithTag("Grid").transform;
		Assert.Contains(Enumerable.Range(35, pieces.childCount - 35), i => pieces.GetChild(i).GetComponent<SpriteRenderer>().color.a == 0.25f);
		Assert.True(App.ShowingFlashback);
		Assert.Equal("0 Souls Purified", Guide);
		Run("tile 0 0");
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(App.ShowingFlashback);
	}

	[Fact]
	public void TheBestLevelIsKeptAndOneRoundPurifiesOneSoul()
	{
		// Stored best level is 5: losing at difficulty 2 keeps it at 5, while losing at difficulty
		// 8 raises it to 7.
		Start(1, "tutored=1\nMaxLvl=5");
		Run("tap Play", "wait 1");
		App.SetDifficulty(2);
		Tap(Unopened(TileType.Bomb, -1));
		Run("wait 1");
		Assert.Equal("1 Soul Purified", Guide);
		Assert.Equal(5, PlayerPrefs.GetInt("MaxLvl"));
		App.SetDifficulty(8);
		Run("tile 0 0", "tap Play", "wait 1");
		App.SetDifficulty(8);
		Tap(Unopened(TileType.Bomb, -1));
		Assert.Equal(7, PlayerPrefs.GetInt("MaxLvl"));
	}

	[Fact]
	public void SavingThePlaybackWritesAndSharesAGifAndSwallowsThatTap()
	{
		StartGame();
		Tap(Unopened(TileType.Bomb, -1));
		Run("wait 1", "tap SaveGif");
		var gif = Directory.GetFiles(Data, "*.gif").Single();
		// The first six bytes are the GIF89a signature of a GIF file.
		Assert.Equal("GIF89a", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(gif), 0, 6));
		Assert.Contains("android: startActivity action=android.intent.action.SEND type=image/gif extras=android.intent.extra.STREAM=file://"
			+ gif + ", android.intent.extra.TEXT=How I died in ghostsweeper", EngineHost.Output);
		Assert.Equal("Playback saved in your SD card, Tap to continue", Guide);
		// The tap after saving only changes the text; the scene stays 2 until the next tile tap.
		Run("wait 1");
		Assert.Equal("0 Souls Purified", Guide);
		Assert.Equal(2, Application.loadedLevel);
		Run("tile 0 0");
		Assert.Equal(1, Application.loadedLevel);
	}
}
