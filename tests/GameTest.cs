/*
 * Base for the game's tests: each test gets a fresh temporary data folder, starts the game there
 * with a chosen seed and preferences, drives it with commands and taps, then reads scene objects,
 * the text board and the printed output. Lookups go by tag and child position each time they are
 * called, so they work only while the matching scene is loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example in a data folder of its own and reads what the scripts did.</summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// xUnit creates a new instance for each test, so every test gets an empty folder of its own,
	/// which Dispose deletes again.
	/// </summary>
	protected readonly string Data = Directory.CreateTempSubdirectory().FullName;

	protected void Start(int seed = 1, string prefs = "")
	{
		// Written before Host.Start so the run begins with these key=value preferences.
		File.WriteAllText(Path.Combine(Data, "PlayerPrefs.txt"), prefs);
		Host.Start(Data, seed);
	}

	/// <summary>After the tutorial, the first game of a fresh start.</summary>
	protected void StartGame(int seed = 1)
	{
		Start(seed, "tutored=1");
		Run("tap Play", "wait 1");
	}

	protected static void Run(params string[] commands)
	{
		foreach (var command in commands)
			Host.Run(command);
	}

	protected static void Tap(TileManager tile)
	{
		Host.TapAt(tile.gameObject);
		EngineHost.RunSeconds(1);
	}

	protected static GameObject Shown(string name)
	{
		return EngineHost.ActiveObjects().FirstOrDefault(o => o.name == name);
	}

	protected static List<string> PrintedSince(int line)
	{
		return EngineHost.Output.Skip(line).ToList();
	}

	protected static List<TileManager> Tiles()
	{
		var grid = GameObject.FindGameObjectWithTag("Grid").transform;
		return Enumerable.Range(0, 35).Select(i => grid.GetChild(i).GetComponent<TileManager>()).ToList();
	}

	protected static TileManager Unopened(GridGenerator.TileType type, int bombs)
	{
		// A negative bombs matches any count; First throws when no unflipped tile fits.
		return Tiles().First(t => t.Type == type && !t.Flipped && (bombs < 0 || t.SurroundingBombs == bombs));
	}

	protected static string[] Board()
	{
		return Host.Look().Split('\n').Skip(5).ToArray();
	}

	protected static ApplicationManager App
	{
		get { return GameObject.FindGameObjectWithTag("GameManager").GetComponent<ApplicationManager>(); }
	}

	protected static Animator Fader
	{
		get { return App.transform.GetChild(1).GetComponent<Animator>(); }
	}

	protected static string Guide
	{
		get { return global::Guide.Instance.GetComponent<UnityEngine.UI.Text>().text; }
	}

	protected static SpineAnimationBehaviour Mask
	{
		get { return GameObject.FindGameObjectWithTag("GameboardBlood").transform.GetChild(1).GetComponent<SpineAnimationBehaviour>(); }
	}

	protected static SkeletonAnimation MaskAnimation
	{
		get { return Mask.GetComponent<SkeletonAnimation>(); }
	}

	public void Dispose()
	{
		Directory.Delete(Data, true);
	}
}
