// The engine's loader and player, as the example plays them: registers the assets, builds scenes 0, 1 and 2 in
// code with blank placeholder art, loads scene 0 and runs the commands tap NAME, tile X Y, escape, wait SECONDS
// and look, each followed by one second of frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Must match GridGenerator's Columns, since a tile's child index is y * Columns + x; for
	/// example, tile 2 3 is child 17.
	/// </summary>
	const int Columns = 5;

	/// <summary>
	/// Assets are registered before any scene is built, because the builders and GridGenerator load
	/// them by path. Every builder is registered before LoadScene(0) builds the GameManager, whose
	/// Start reloads scene 1 during the following second of frames.
	/// </summary>
	public static void Start(string dataFolder, int seed)
	{
		EngineHost.Reset(dataFolder, seed);
		AddAssets();
		// Scene 0 holds only the GameManager, which ApplicationManager keeps across loads. Scene 2
		// depends on it, because GridGenerator.Awake reads the ApplicationManager from the object
		// tagged GameManager.
		EngineHost.AddScene(0, BuildManager);
		EngineHost.AddScene(1, BuildMenu);
		EngineHost.AddScene(2, BuildGame);
		EngineHost.LoadScene(0);
		EngineHost.RunSeconds(1);
	}

	public static void Run(string command)
	{
		// Runs of spaces collapse, and a blank line returns here without running any frames.
		var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		switch (words[0])
		{
			case "tap":
				// The name is every word after tap, joined by single spaces, so "tap Main Camera"
				// works. The first active object with that name is used, and no match leads to
				// TapAt's message.
				TapAt(EngineHost.ActiveObjects().FirstOrDefault(o => o.name == string.Join(" ", words.Skip(1))));
				break;
			case "tile":
				// Tile gives null outside the game scene, where no Grid exists, and ?. passes that
				// null on to TapAt's message.
				TapAt(Tile(int.Parse(words[1]), int.Parse(words[2]))?.gameObject);
				break;
			case "escape":
				EngineHost.PressKey(KeyCode.Escape);
				break;
			case "wait":
				// The invariant culture makes "0.5" parse with a dot whatever the machine's
				// locale.
				EngineHost.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "look":
				Console.WriteLine(Look());
				break;
			default:
				Console.WriteLine("commands: tap NAME, tile X Y, escape, wait SECONDS, look");
				// An unknown command returns before the closing second, so no frames run.
				return;
		}
		// Each known command, look included, is followed by one second of frames, so that what it
		// started can move on.
		EngineHost.RunSeconds(1);
	}

	public static Transform Tile(int x, int y)
	{
		// Relies on GridGenerator placing the 35 tiles as the Grid's first children. An x outside
		// 0..4 wraps into a neighbouring row: 5 0 gives child 5, which is tile 0 1.
		return GameObject.FindGameObjectWithTag("Grid")?.transform.GetChild(y * Columns + x);
	}

	public static void TapAt(GameObject target)
	{
		// The tap goes to the screen point under the target's world position, so it reaches
		// whatever the engine finds at that point rather than the object itself.
		if (target == null)
			Console.WriteLine("nothing of that name is shown");
		else
			EngineHost.Tap(Camera.main.WorldToScreenPoint(target.transform.position));
	}

	/// <summary>
	/// The scene, the guide's text, the mask's animation, the open boards, the options' icons and the
	/// board: # hidden, a digit, an arrow ^ > v < or a diagonal / \, + the cross, x a skull.
	/// </summary>
	public static string Look()
	{
		// loadedLevel is the index the scene was registered under with AddScene.
		var lines = new List<string> { "scene: " + Application.loadedLevel };
		var shown = EngineHost.ActiveObjects().ToList();
		var guide = shown.Select(o => o.GetComponent<Guide>()).FirstOrDefault(g => g != null);
		if (guide != null)
			lines.Add("guide: " + guide.GetComponent<Text>().text);
		var blood = GameObject.FindGameObjectWithTag("GameboardBlood");
		// Child 1 of GameboardBlood is BloodyFace, since BuildGame adds Board first. Its
		// AnimationName stays null until an animation is set.
		if (blood != null)
			lines.Add("mask: " + (blood.transform.GetChild(1).GetComponent<SkeletonAnimation>().AnimationName ?? "none"));
		// Only active boards are listed, always in this order.
		var boards = new[] { "RateBoard", "QuitBoard", "OptionsBoard", "ConnectBoard" }.Where(n => shown.Any(o => o.name == n)).ToList();
		lines.Add("boards open: " + (boards.Count > 0 ? string.Join(", ", boards) : "none"));
		// Child 3 of the GameManager is OptionsBoard, whose children 0 and 1 are the Sound and
		// Scare buttons; they are reached through the transform even while the board is hidden.
		var options = GameObject.FindGameObjectWithTag("GameManager").transform.GetChild(3);
		lines.Add("sound icon: " + Icon(options.GetChild(0)) + ", scare icon: " + Icon(options.GetChild(1)));
		var grid = GameObject.FindGameObjectWithTag("Grid");
		if (grid == null)
			return string.Join("\n", lines);
		// The first size children are the tiles, 35 for 7 rows of 5, and every later child is
		// treated as a piece placed on them.
		var size = grid.GetComponent<GridGenerator>().ReturnGridSize();
		var pieces = Enumerable.Range(size, grid.transform.childCount - size).Select(grid.transform.GetChild).ToList();
		for (int y = 0; y < size / Columns; y++)
			lines.Add(string.Join(" ", Enumerable.Range(0, Columns).Select(x => Mark(grid.transform.GetChild(y * Columns + x), pieces))));
		return string.Join("\n", lines);
	}

	static string Icon(Transform button)
	{
		// An icon counts as on when the Image on the button's first child, added by BuildManager,
		// is enabled.
		return button.GetChild(0).GetComponent<Image>().enabled ? "on" : "off";
	}

	static char Mark(Transform tile, List<Transform> pieces)
	{
		// A piece belongs to a tile when their local positions agree within 0.01 on x and y.
		// LastOrDefault makes the piece added latest win where several share a tile.
		var piece = pieces.LastOrDefault(p => Math.Abs(p.localPosition.x - tile.localPosition.x) < 0.01f
			&& Math.Abs(p.localPosition.y - tile.localPosition.y) < 0.01f);
		if (piece == null)
			return '#';
		switch (piece.name)
		{
			case "Key":
				return '+';
			case "Skull":
				return 'x';
			case "Arrow":
				// The z rotation is rounded to the nearest 45 degrees and indexes eight arrows
				// counter-clockwise from up: 90 gives index 2, '<', and 315 gives 7, '/'. A value
				// of 360 rounds to 8, and % 8 brings it back to '^'.
				return "^\\</v\\>/"[(int)Math.Round(piece.rotation.eulerAngles.z / 45) % 8];
			default:
				// The remaining pieces are the number tiles, whose last letter is their digit:
				// NumberTile3 shows 3.
				return piece.name[piece.name.Length - 1];
		}
	}

	static void AddAssets()
	{
		// Prefabs are registered under the paths the scripts load them by. Among board pieces only
		// the tile gets a collider, so only tiles can be hit.
		var tile = EngineHost.AddPrefab("Prefabs/BoardPieces/Tile");
		tile.AddComponent<SpriteRenderer>();
		tile.AddComponent<BoxCollider>();
		tile.AddComponent<TileManager>();
		// Digits go up to 8, the most neighbours a tile can have.
		foreach (var piece in Enumerable.Range(1, 8).Select(n => "NumberTile" + n).Concat(new[] { "Arrow", "Key", "Skull" }))
			EngineHost.AddPrefab("Prefabs/BoardPieces/" + piece).AddComponent<SpriteRenderer>();
		for (int index = 0; index < 2; index++)
		{
			var ghost = EngineHost.AddPrefab("Prefabs/Ghosts/Ghost" + index);
			ghost.tag = "Ghost";
			// The renderer starts off, so the ghost is unseen while its object stays active;
			// GhostFX.Activate turns it on.
			ghost.AddComponent<SpriteRenderer>().enabled = false;
			ghost.AddComponent<GhostFX>();
		}
		EngineHost.AddPrefab("Prefabs/Lightning").AddComponent<SpriteRenderer>();
		EngineHost.AddPrefab("Prefabs/Bloodsplat").AddComponent<ParticleSystem>();
		// These are the two materials BuildGame loads for BoardBloodEffect, so they must be added
		// before scene 2 is built.
		EngineHost.AddAsset("SpriteMaterials/SpriteDefault", new Material { name = "SpriteDefault" });
		EngineHost.AddAsset("SpriteMaterials/SpriteShadow", new Material { name = "SpriteShadow" });
	}

	static void BuildManager()
	{
		var manager = new GameObject("GameManager") { tag = "GameManager" };
		var options = manager.AddComponent<GameOptions>();
		manager.AddComponent<SocialPlatformManager>();
		var sound = manager.AddComponent<SoundManager>();
		// One clip and one AudioSource are made for each public field of SoundData, ordered by the
		// fields' values. Each field must hold an int, or the cast throws.
		sound.Sounds = new List<AudioClip>();
		sound._sources = new List<AudioSource>();
		foreach (var field in typeof(SoundData).GetFields().OrderBy(f => (int)f.GetValue(null)))
		{
			sound.Sounds.Add(new AudioClip { name = field.Name });
			sound._sources.Add(manager.AddComponent<AudioSource>());
		}
		manager.AddComponent<ApplicationManager>();

		// Children are added in the order rate, fader, quit, options, giving indexes 0 to 3;
		// ApplicationManager's GetChild calls and Look rely on these indexes.
		var rate = Child(manager, "RateBoard", 0, 0);
		Button(rate, "Rate", 0, -5, () => LinkManager.Instance.Rate());
		var fader = Child(manager, "Fader", 0, 0);
		var animator = fader.AddComponent<Animator>();
		// The state names equal the bool parameters Fading sets, which is how this Animator picks
		// a state to enter; each state lasts one second.
		animator.AddState("Start", 1, new StopStart());
		animator.AddState("Flashback", 1, new StopFlashback());
		fader.AddComponent<Fading>();
		var quit = Child(manager, "QuitBoard", 0, 0);
		var board = Child(manager, "OptionsBoard", 0, 0);
		// The icon becomes the button's child 0, which Icon reads.
		Child(Button(board, "Sound", -1.5f, 3, options.SwitchSound), "SoundIcon", -1.5f, 3).AddComponent<Image>();
		Child(Button(board, "Scare", 0, 3, options.SwitchScare), "ScareIcon", 0, 3).AddComponent<Image>();
		Button(board, "Cancel", 1.5f, 3, options.CancelOption);
		// The boards are hidden only after their buttons are built. ApplicationManager.ReloadScene
		// shows the rate board again when played is set and rated is not.
		rate.SetActive(false);
		quit.SetActive(false);
		board.SetActive(false);
	}

	static void BuildMenu()
	{
		MainCamera();
		var menu = new GameObject("Menu");
		var links = menu.AddComponent<LinkManager>();
		var buttons = Child(Child(menu, "Panel", 0, 0), "Buttons", 0, 0);
		MenuButton(buttons, "Play", 2, links.StartGame);
		MenuButton(buttons, "Options", 0.5f, links.ShowOption);
		MenuButton(buttons, "MoreGames", -1, links.ShowMoreGames);
		MenuButton(buttons, "Share", -2.5f, links.ShareGame);
		Button(menu, "Leaderboard", -1.5f, -4, links.ShowLeaderboard);
		Button(menu, "Achievements", 1.5f, -4, links.ShowAchievement);
		// ConnectBoard is a root object, not a child of the menu, and it stays active after
		// building.
		var connect = Child(null, "ConnectBoard", 0, 4.5f);
		connect.tag = "Connect";
		Button(connect, "Close", 2.5f, 4.5f, links.CloseConnectBoard);
		new GameObject("Background").AddComponent<ImageScaler>();
	}

	static void BuildGame()
	{
		var camera = MainCamera();
		var record = camera.AddComponent<Record>();
		camera.AddComponent<Moments.Recorder>();
		var grid = new GameObject("Grid") { tag = "Grid" };
		grid.AddComponent<GridGenerator>();
		grid.AddComponent<BoardEffect>();

		var blood = new GameObject("GameboardBlood") { tag = "GameboardBlood" };
		// z 1 puts the blood board behind the tiles, which lie at z 0.
		blood.transform.position = new Vector3(0, 0, 1);
		blood.AddComponent<SpriteRenderer>();
		var glow = blood.AddComponent<BoardBloodEffect>();
		glow.DefaultSprite = Resources.Load<Material>("SpriteMaterials/SpriteDefault");
		glow.SpriteShadow = Resources.Load<Material>("SpriteMaterials/SpriteShadow");
		Child(blood, "Board", 0, 0).AddComponent<SpriteRenderer>();
		var face = Child(blood, "BloodyFace", 0, 4.5f);
		face.AddComponent<SkeletonAnimation>().enabled = false;
		face.AddComponent<MeshRenderer>();
		face.AddComponent<SpineAnimationBehaviour>();
		face.AddComponent<BoxCollider>();

		var input = new GameObject("Input") { tag = "Input" };
		var inputManager = input.AddComponent<InputManager>();
		// InputManager is handed the grid and blood objects directly rather than looking them up.
		inputManager.Grid = grid;
		inputManager.BoardBlood = blood;
		input.AddComponent<MaskAnimManager>();
		var tutorial = input.AddComponent<Tutorial>();
		// The tutorial starts disabled and shares the default material loaded for the glow.
		tutorial.enabled = false;
		tutorial.SpriteDefault = glow.DefaultSprite;
		record.InteractionObject = input;

		var guide = new GameObject("Guide");
		guide.AddComponent<RectTransform>();
		guide.AddComponent<Text>();
		guide.AddComponent<Guide>();
		// This is a root object with a 2D collider, which Physics.Raycast skips, since Hit
		// includes 2D colliders only when asked.
		var save = Child(null, "SaveGif", 0, -5);
		save.AddComponent<BoxCollider2D>();
		var saveButton = save.AddComponent<ButtonBehaviour>();
		saveButton.OnEvent = new UnityEvent();
		// The action goes through Record.Instance, not the local record.
		saveButton.setOnTouch(() => Record.Instance.SaveGif());
		record.SaveGifButton = save;
	}

	static GameObject MainCamera()
	{
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(0, 0, -10);
		// An orthographic size of 6 shows 12 units of height, enough for 7 rows of one-unit tiles.
		// At z -10 the camera sits in front of everything built at z 0 or 1.
		camera.AddComponent<Camera>().orthographicSize = 6;
		return camera;
	}

	static GameObject Child(GameObject parent, string name, float x, float y)
	{
		var child = new GameObject(name);
		if (parent != null)
			child.transform.parent = parent.transform;
		// The position is set after parenting, so x and y are world coordinates, not offsets from
		// the parent. A null parent leaves a root object.
		child.transform.position = new Vector3(x, y, 0);
		return child;
	}

	/// <summary>A button as the engine's loader leaves it: OnEvent made, its action set through setOnTouch.</summary>
	static GameObject Button(GameObject parent, string name, float x, float y, UnityAction action)
	{
		var button = Child(parent, name, x, y);
		button.AddComponent<BoxCollider>();
		var behaviour = button.AddComponent<ButtonBehaviour>();
		behaviour.OnEvent = new UnityEvent();
		behaviour.setOnTouch(action);
		return button;
	}

	/// <summary>A menu button: child 0 holds the collider and the ButtonBehaviour, child 1 the label.</summary>
	static void MenuButton(GameObject parent, string name, float y, UnityAction action)
	{
		var button = Child(parent, name, 0, y);
		// The collider sits on the NameTouch child, at the same point as the button itself.
		Button(button, name + "Touch", 0, y, action);
		Child(button, name + "Label", 0, y).AddComponent<Text>().text = name;
	}
}
