using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using TileType = GridGenerator.TileType;

public class BoardTests : GameTest
{
	/// <summary>
	/// True for the eight tiles around a, where both coordinates differ by at most one; a tile is
	/// never near itself, so a Bomb tile does not count toward its own number.
	/// </summary>
	static bool Near(TileManager a, TileManager b)
	{
		return a != b && Math.Abs(a.XCoord - b.XCoord) <= 1 && Math.Abs(a.YCoord - b.YCoord) <= 1;
	}

	[Fact]
	public void ABoardHoldsOneCrossAndThreeTrapsMoreEachRoundCountedByItsNumbers()
	{
		StartGame();
		Assert.Single(Tiles(), t => t.Type == TileType.Key);
		Assert.Equal(3, Tiles().Count(t => t.Type == TileType.Bomb));
		Assert.All(Tiles(), t => Assert.Equal(Tiles().Count(b => b.Type == TileType.Bomb && Near(t, b)), t.SurroundingBombs));
		App.NextLevel();
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(4, Tiles().Count(t => t.Type == TileType.Bomb));
		App.SetDifficulty(30);
		App.NextLevel();
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(11, Tiles().Count(t => t.Type == TileType.Bomb));
	}

	[Fact]
	public void TutorialBoardsAreFixedAndArrowsPointAtTheCross()
	{
		Start();
		Run("tap Play", "wait 1");
		var tiles = Tiles();
		// The expected values fit a 5 by 5 board listed row by row with the cross at the centre
		// (12 = row 2, column 2). The arrow angles then follow the direction, from -135 for corner
		// tile 0 to 0 for tile 22, two rows after the cross.
		Assert.Equal(TileType.Key, tiles[12].Type);
		Assert.DoesNotContain(tiles, t => t.Type == TileType.Bomb);
		Assert.Equal(-135, tiles[0].ArrowRotation, 3);
		Assert.Equal(180, tiles[2].ArrowRotation, 3);
		Assert.Equal(-90, tiles[10].ArrowRotation, 3);
		Assert.Equal(90, tiles[14].ArrowRotation, 3);
		Assert.Equal(0, tiles[22].ArrowRotation, 3);
		App.TutorialStage = 2;
		App.NextLevel();
		EngineHost.RunSeconds(0.1f);
		tiles = Tiles();
		Assert.Equal(new[] { 10, 14, 16 }, Enumerable.Range(0, 35).Where(i => tiles[i].Type == TileType.Bomb));
		Assert.Equal(TileType.Key, tiles[24].Type);
		// Again read five tiles to a row: tile 9 (row 1, column 4) touches only trap 14, while
		// tiles 11 and 15 each touch traps 10 and 16.
		Assert.Equal(new[] { 1, 2, 2 }, new[] { 9, 11, 15 }.Select(i => tiles[i].SurroundingBombs));
	}

	[Theory]
	[InlineData(1)]
	[InlineData(20)]
	public void TheOpeningMoveOpensTheFurthestArrowOrTwoTilesBesideTheFurthestTrap(int seed)
	{
		StartGame(seed);
		var key = Tiles().Single(t => t.Type == TileType.Key);
		var opened = Tiles().Where(t => t.Flipped).ToList();
		// The distance is the sum of the row and column steps to the cross; a single opened tile
		// must be an arrow, with no trap around it, at least five steps away.
		var furthest = opened.Max(t => Math.Abs(t.XCoord - key.XCoord) + Math.Abs(t.YCoord - key.YCoord));
		if (opened.Count == 1)
			Assert.True(opened[0].SurroundingBombs == 0 && furthest >= 5);
		else
			Assert.Contains(Tiles(), b => b.Type == TileType.Bomb && opened.All(t => t.Type == TileType.None && Near(t, b)));
		Assert.Equal(seed == 1 ? 1 : 2, opened.Count);
	}

	[Fact]
	public void ANumberTileShowsItsDigitBreathesAndChangesTheMaskWhileTheGameGoesOn()
	{
		StartGame(10);
		var grid = GameObject.FindGameObjectWithTag("Grid");
		var from = EngineHost.Output.Count;
		var tile = Unopened(TileType.None, 1);
		Host.TapAt(tile.gameObject);
		EngineHost.RunSeconds(0.2f);
		Assert.NotNull(Shown("Bloodsplat"));
		Assert.Equal("SpriteShadow", GameObject.FindGameObjectWithTag("GameboardBlood").GetComponent<SpriteRenderer>().material.name);
		Run("wait 1");
		// The digit is read at x*2 in row y, because the board text gives each tile two
		// characters.
		Assert.Equal('1', Board()[tile.YCoord][tile.XCoord * 2]);
		Assert.Equal(new[] { "sound: play BloodSeed", "sound: play OneBomb" }, PrintedSince(from));
		Assert.Equal("surprise_appear", MaskAnimation.AnimationName);
		Tap(Unopened(TileType.None, 3));
		Run("wait 1");
		Assert.Equal("angry_appear", MaskAnimation.AnimationName);
		Assert.Same(grid, GameObject.FindGameObjectWithTag("Grid"));
		// A number tile leaves the same Grid in place, and no round is counted.
		Assert.Equal(0, App.RoundsPlayed());
	}

	[Fact]
	public void AnArrowTileCalmsTheMaskAScareSoundFollowsAndTheMaskReplaysWhenTapped()
	{
		StartGame(10);
		Tap(Unopened(TileType.None, 2));
		Run("wait 1");
		var from = EngineHost.Output.Count;
		Tap(Unopened(TileType.None, 0));
		Run("wait 1");
		Assert.Equal("normal_appear", MaskAnimation.AnimationName);
		Run("wait 9");
		Assert.Contains(PrintedSince(from), l => l.StartsWith("sound: play Scare"));
		Run("tap BloodyFace");
		Assert.Equal("normal_disappear", MaskAnimation.AnimationName);
		Run("wait 1");
		Assert.Equal("normal_appear", MaskAnimation.AnimationName);
	}

	[Fact]
	public void ATapBesideTheBoardOpensNothing()
	{
		StartGame();
		var from = EngineHost.Output.Count;
		EngineHost.Tap(new Vector2(5, 5));
		EngineHost.RunSeconds(1);
		Assert.Empty(PrintedSince(from));
		Assert.Single(Tiles(), t => t.Flipped);
	}

	[Fact]
	public void FindingTheCrossLiftsTheBoardAndMovesToTheNextLevel()
	{
		StartGame();
		var from = EngineHost.Output.Count;
		var grid = GameObject.FindGameObjectWithTag("Grid");
		Tap(Unopened(TileType.Key, -1));
		Run("wait 1");
		Assert.True(grid.transform.position.y > 6);
		Assert.Equal(new[] { "sound: play BloodSeed", "sound: play KeyFound", "sound: play LiftBoard" }, PrintedSince(from).Take(3));
		Run("wait 1");
		Assert.NotSame(grid, GameObject.FindGameObjectWithTag("Grid"));
		Assert.Equal(1, App.RoundsPlayed());
		Assert.Equal(4, Tiles().Count(t => t.Type == TileType.Bomb));
	}
}
