/*
 * Walks through the two tutorial stages: the flashing path to the Cross, then the numbered trap
 * board, ending with the tutorial stored as done and a fresh board at stage three.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using TileType = GridGenerator.TileType;

public class TutorialTests : GameTest
{
	void PlayStageOne()
	{
		Start();
		// Tile commands take column then row: the path runs right along row 0, then down column 2
		// to the Cross.
		Run("tap Play", "wait 1", "tile 0 0", "tile 1 0", "tile 2 0", "tile 2 1", "tile 2 2", "wait 3");
	}

	[Fact]
	public void StageOneLeadsAlongTheFlashingTilesToTheCross()
	{
		Start();
		Run("tap Play", "wait 1");
		Assert.Equal("To play, tap the tiles, try the flashing ones", Guide);
		Run("tile 4 6");
		Assert.DoesNotContain(Tiles(), t => t.Flipped);
		Run("tile 0 0");
		Assert.Equal("The arrows will point you towards the Cross", Guide);
		Assert.NotNull(Host.Tile(1, 0).GetComponent<BoardBloodEffect>());
		Run("tile 1 0", "tile 2 0", "tile 2 1");
		// Cells are space-separated, so column x sits at character 2x of its row string.
		Assert.Equal(new[] { "> > v # #", "# # v # #" }, Board().Take(2));
		Assert.NotNull(Host.Tile(2, 2).GetComponent<BoardBloodEffect>());
		Run("tile 2 2");
		Assert.Equal("The Cross can purify Souls", Guide);
		Run("wait 3");
		Assert.Equal(2, App.TutorialStage);
		Assert.Equal(TileType.Bomb, Host.Tile(0, 2).GetComponent<TileManager>().Type);
	}

	[Fact]
	public void StageTwoMarksTheTrapsOpensTheHintsAndEndsTheTutorial()
	{
		PlayStageOne();
		Assert.Equal("Numbers are for ghost traps around a tile", Guide);
		Assert.True(PlayerPrefs.HasKey("tutored"));
		var board = Board();
		Assert.Equal("x 2 # # x", board[2]);
		// Character 8 is column 4 of row 1, which shows 1; character 2 of row 3 is column 1, a
		// trap.
		Assert.Equal('1', board[1][8]);
		Assert.Equal('x', board[3][2]);
		Assert.NotEqual(Color.white, Host.Tile(0, 2).GetComponent<SpriteRenderer>().color);
		Run("tile 0 2");
		Assert.Equal(Color.white, Host.Tile(4, 2).GetComponent<SpriteRenderer>().color);
		Assert.Equal("Tapping these turn souls into ghosts, don't do that", Guide);
		Assert.Equal(2, Application.loadedLevel);
		// Tapped without Tap's full second so the text is read after half a second.
		Host.TapAt(Host.Tile(4, 4).gameObject);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("Now you must do it ... alone", Guide);
		Run("wait 3");
		Assert.Equal(3, App.TutorialStage);
		Assert.Equal(5, Tiles().Count(t => t.Type == TileType.Bomb));
		// Read row by row over five columns, 10, 14 and 16 are the trap cells shown at stage two;
		// the new board's first three traps must differ from them.
		Assert.NotEqual(new[] { 10, 14, 16 }, Enumerable.Range(0, 35).Where(i => Tiles()[i].Type == TileType.Bomb).Take(3));
	}
}
