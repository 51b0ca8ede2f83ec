// The start: does the engine's part. Each scene's objects are built in SceneManager.sceneLoaded
// with the components, children and fields that the scripts look up; then the commands read from
// standard input run frames and hand in touches, keys, button presses and contacts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ProBuilder2.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
	public static void Main(string[] args) {
		// Parsing and printing use the invariant culture, so "wait 0.5" reads the point as the
		// decimal mark on any machine, and printed numbers such as the volume use a point too.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// The handler must be in place before the first load. LoadScene only records the index;
		// the next Host.Step then clears the old objects and raises sceneLoaded, which builds the
		// scene.
		SceneManager.sceneLoaded += (scene, mode) => Build(scene.buildIndex);
		// The first argument picks the scene, and 0 is used when none is given. A non-numeric
		// argument throws here, outside Command's catch.
		SceneManager.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
		// This frame runs on no objects and ends with the load, so the first command finds the
		// scene built. Its scripts get Start on the following frame.
		Host.Step();
		string line;
		// Reading stops at the end of input, or once Application.Quit has set Host.quit.
		while (!Host.quit && (line = Console.ReadLine()) != null)
			Command(line);
	}

	public static void Command(string line) {
		try {
			// Splits the line into words, where a double-quoted run counts as one word without its
			// quotes: call "Main Camera" Play gives call, Main Camera and Play.
			Run(Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList());
		} catch (Exception e) {
			// Any failure, such as a missing word, an unknown enum name or an unknown object, is
			// printed and the next line is read. A script's exception arrives wrapped by the
			// reflective call in SendMessage, so the inner message is the one shown.
			Console.WriteLine((e.InnerException ?? e).Message);
		}
	}

	static void Run(List<string> w) {
		if (w.Count == 0)
			return;
		if (w[0] == "wait") {
			// Steps seconds × 60 frames: wait 0.5 runs 30 frames, and wait 0.51 runs 31, because
			// the bound is compared as a float.
			for (int i = 0; i < float.Parse(w[1]) * 60 && !Host.quit; i++)
				Host.Step();
			return;
		}
		if (w[0] == "show") {
			// Unlike the other commands, show also searches inactive objects, and it runs no
			// frame.
			Show(Host.Objects().FirstOrDefault(g => g.name == w[1]) ?? Missing(w[1]));
			return;
		}
		// touch and key set input for the single frame stepped below, which then clears it. call
		// passes a fourth word as an int if it parses, else as a bool, else as text; with no
		// fourth word it passes null, so a parameterless method is chosen. call, hit and leave
		// find only active objects.
		if (w[0] == "touch")
			Host.Touch(Enum.Parse<TouchPhase>(w[1]), float.Parse(w[2]), float.Parse(w[3]));
		else if (w[0] == "key")
			Host.Key(Enum.Parse<KeyCode>(w[1]));
		else if (w[0] == "call")
			(GameObject.Find(w[1]) ?? Missing(w[1])).SendMessage(w[2], w.Count < 4 ? null : int.TryParse(w[3], out int i) ? i : bool.TryParse(w[3], out bool b) ? b : w[3]);
		else if (w[0] == "hit" || w[0] == "leave")
			Host.Contact(GameObject.Find(w[1]) ?? Missing(w[1]), GameObject.Find(w[2]) ?? Missing(w[2]), w[0] == "leave");
		else
			throw new ArgumentException("unknown command " + w[0]);
		// Each command other than wait and show ends with exactly one frame, and the scripts see
		// its input in that frame.
		Host.Step();
	}

	/// <summary>
	/// Its GameObject return type lets it stand after ??; it always throws.
	/// </summary>
	static GameObject Missing(string name) { throw new ArgumentException("no object " + name); }

	// What the screen shows of an object.
	static void Show(GameObject g) {
		string s = g.name + ": " + (g.activeInHierarchy ? "active" : "inactive") + ", position " + g.transform.position;
		Text text = g.GetComponent<Text>();
		if (text != null)
			s += ", text \"" + text.text + "\", color " + text.color;
		// An Image's sprite is shown in preference to a SpriteRenderer's.
		Sprite sprite = g.GetComponent<Image>() != null ? g.GetComponent<Image>().sprite : g.GetComponent<SpriteRenderer>() != null ? g.GetComponent<SpriteRenderer>().sprite : null;
		if (sprite != null)
			s += ", sprite " + sprite.name;
		// A SpriteRenderer is a Renderer, so objects with sprites also list their material's
		// floats as name and value pairs.
		if (g.GetComponent<Renderer>() != null)
			s += string.Concat(g.GetComponent<Renderer>().material.floats.Select(f => ", " + f.Key + " " + f.Value));
		if (g.GetComponent<Collider>() != null && g.GetComponent<Collider>().material != null)
			s += ", material " + g.GetComponent<Collider>().material.name;
		AudioSource audio = g.GetComponent<AudioSource>();
		if (audio != null)
			s += ", clip " + (audio.clip == null ? "none" : audio.clip.name) + (audio.isPlaying ? " playing" : "") + ", volume " + audio.volume;
		pb_Object pb = g.GetComponent<pb_Object>();
		if (pb != null)
			s += ", blue faces " + string.Join(" ", Enumerable.Range(0, pb.faces.Length).Where(i => pb.faces[i].color.Equals(Color.blue)));
		Console.WriteLine(s);
	}

	/// <summary>
	/// The parent is set before the local position, so x, y and z are offsets from the parent.
	/// Components added to an object that is inactive, or that sits under an inactive parent, get
	/// no Awake from AddComponent.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true) {
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		g.SetActive(active);
		return g;
	}

	static Text Label(string name, Transform parent = null) {
		return Make(name, parent).AddComponent<Text>();
	}

	static Sprite Art(string name) {
		Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 50f);
		sprite.name = name;
		return sprite;
	}

	static Camera MainCamera(float x, float y, float z) {
		GameObject g = Make("Main Camera", null, x, y, z);
		// The tag is what lets Camera.main find this camera.
		g.tag = "MainCamera";
		return g.AddComponent<Camera>();
	}

	static void Button(string name, Transform panel, float y) {
		// Makes a 4 by 1 box for Physics2D.Raycast, centred on (0, y) within the panel.
		Make(name, panel, 0, y).AddComponent<Collider2D>().size = new Vector2(4, 1);
	}

	// The Loader and its prefab: the music, menu or game clip by the scene.
	static void Loader() {
		// The music object leaves the scene at once, so the components added to it get no Awake
		// and Find never sees it. The Loader reaches it only through toInstantiate.
		GameObject music = Host.Prefab(new GameObject("Music"));
		music.AddComponent<AudioSource>();
		AudioController audio = music.AddComponent<AudioController>();
		audio.MainMenu = new AudioClip { name = "MenuMusic" };
		audio.MainGame = new AudioClip { name = "GameMusic" };
		audio.LoadScene = new AudioClip { name = "LoadMusic" };
		audio.SoundsVolume = 1;
		Make("Loader").AddComponent<Loader>().toInstantiate = new[] { music };
	}

	public static void Build(int scene) {
		// Runs after the old scene's objects are cleared; an index above 3 builds nothing.
		Console.WriteLine("Scene " + scene);
		if (scene == 0)
			Make("Splash").AddComponent<SplashScreen>();
		else if (scene == 1)
			Menu();
		else if (scene == 2)
			Course();
		else if (scene == 3) {
			MainCamera(0, 0, 0);
			Make("Seeker").AddComponent<HighlightNearestFace>();
		}
	}

	// The menu: 1280 by 720 on an orthographic camera of size 5, 72 pixels a unit, so the menu's
	// buttons sit at the screen's centre column: Play at y 432, Store 288, Highscores 144, and Back
	// at 72 on each side panel.
	static void Menu() {
		// The Loader starts first: on a first run it writes the scores that the table's Start shows.
		Loader();
		Camera camera = MainCamera(0, 0, -10);
		camera.orthographic = true;
		Transform store = Make("StoreHolder").transform, menu = Make("MenuHolder").transform, scores = Make("HighscoresHolder").transform;
		// All three holders sit at the origin, so each button's world position equals its offset.
		camera.gameObject.AddComponent<MenuNav>().holders = new[] { store, menu, scores };
		Button("Play", menu, 1);
		Button("Store", menu, -1);
		Button("Highscores", menu, -3);
		// Two objects are named Back. Find and call reach the first active one, which is the
		// store's when both panels are active.
		Button("Back", store, -4);
		Button("Back", scores, -4);

		HighScore highScore = Make("HighScore", scores).AddComponent<HighScore>();
		Transform board = Make("Board", highScore.transform).transform, views = Make("Views", board).transform;
		Make("ScoreView", views);
		Make("LoginPrompt", views);
		highScore.contentHolder = Make("Table", board).transform;
		for (int i = 0; i < 10; i++) {
			Transform row = Make("Row" + i, highScore.contentHolder).transform;
			Label("Name" + i, row);
			Label("Score" + i, row);
			Make("Picture" + i, row).AddComponent<Image>();
		}
		// These four become HighScore's children 1 to 4, after Board. All sit at y -2, which is
		// 144 pixels below the screen's centre.
		foreach (string name in new[] { "FB-Login", "FB-Share", "Local", "FBFriends" })
			Make(name, highScore.transform, 0, -2).AddComponent<SpriteRenderer>();
		// Child 1 is FB-Login, which gets a 4 by 1 box; child 2 is FB-Share, which gets the
		// default 1 by 1.
		highScore.transform.GetChild(1).gameObject.AddComponent<Collider2D>().size = new Vector2(4, 1);
		highScore.transform.GetChild(2).gameObject.AddComponent<Collider2D>();
		highScore.fbLogButtons = new[] { Art("LogIn"), Art("LogOut") };
		highScore.defaultScoreSprite = Art("NoPicture");

		Make("FBController").AddComponent<FBController>();
		Make("IAPManager").AddComponent<IAPManager>();
	}

	// The first course: the balls start at (2.5, 0.3, -17.7), the camera 6 behind them looking on.
	static void Course() {
		Camera camera = MainCamera(2.5f, 3, -23.7f);
		// The balls are GameStuff's children at offset zero, so they start on its spot.
		GameObject stuff = Make("GameStuff", null, 2.5f, 0.3f, -17.7f);
		GameObject scoreBoard = Make("ScoreBoard", active: false);
		Text[] scores = { Label("Course1", scoreBoard.transform), Label("Course2", scoreBoard.transform), Label("Course3", scoreBoard.transform) };
		Text par = Label("ParText"), strokes = Label("StrokeText");
		// Both balls start on Grass, index 1, and Obstacle receives both materials in the order
		// Sand, Grass.
		PhysicMaterial[] materials = { new PhysicMaterial { name = "Sand" }, new PhysicMaterial { name = "Grass" } };
		GameObject[] balls = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			balls[i] = Make("Ball" + (i + 1), stuff.transform);
			// With drag 1, a ball keeps 59/60 of its speed each frame. After a full 15-unit hit
			// its speed falls below 1e-5, the point where it counts as stopped, after about 850
			// frames (some 14 seconds), so wait 15 lets it settle.
			balls[i].AddComponent<Rigidbody>().drag = 1;
			balls[i].AddComponent<SphereCollider>().material = materials[1];
			PlayerController player = balls[i].AddComponent<PlayerController>();
			player.parText = par;
			player.strokeText = strokes;
			player.scoretext = scores;
			balls[i].AddComponent<Obstacle>().Mat = materials;
		}
		// Only Ball1 starts active; taking turns swaps which ball is active.
		balls[1].SetActive(false);

		// TouchInput, CourseManager and CameraController share the camera's object, so their
		// GetComponent calls find each other.
		TouchInput touch = camera.gameObject.AddComponent<TouchInput>();
		touch.player1 = balls[0];
		touch.player2 = balls[1];
		CourseManager course = camera.gameObject.AddComponent<CourseManager>();
		course.gameStuff = stuff;
		course.scoreBoard = scoreBoard;
		course.player1 = balls[0];
		course.player2 = balls[1];
		CameraController follow = camera.gameObject.AddComponent<CameraController>();
		follow.player1 = balls[0];
		follow.player2 = balls[1];
		follow.Finger = Make("Finger");
		follow.textSwipe = Make("TextSwipe");
		follow.FingerTap = Make("FingerTap", active: false);
		follow.textCharge = Make("TextCharge", active: false);

		GameObject hole = Make("Hole", null, 2.5f, 0, 2);
		// Because the Hole's collider is a trigger, "hit Ball1 Hole" sends OnTriggerEnter to the
		// ball, passing that collider.
		hole.tag = "Hole";
		foreach (GameObject trigger in new[] { hole, Make("Boundary"), Make("Boundary2"), Make("Boundary3") })
			trigger.AddComponent<Collider>().isTrigger = true;

		GameObject pauseScreen = Make("PauseScreen", active: false);
		Menu menu = Make("Menu").AddComponent<Menu>();
		menu.PauseScreen = pauseScreen;
		menu.PauseText = Label("PauseText").gameObject;

		// The item camera looks straight down on the mine's spot, so a placed mine sits at the
		// screen's centre (640, 360) and a placed sand pit 4 units nearer, at (640, 234).
		GameObject itemCamera = Make("Item Camera", null, 2.5f, 20, -10, false);
		itemCamera.tag = "MainCamera";
		itemCamera.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
		itemCamera.AddComponent<Camera>();
		// The mine and its DragMine child leave the scene together as a prefab, and only the child
		// carries a collider.
		GameObject mine = Host.Prefab(Make("Mine", null, 2.5f, 0.3f, -10));
		mine.tag = "Mine";
		GameObject mineBody = Make("DragMine", mine.transform);
		mineBody.tag = "Draggable";
		mineBody.AddComponent<Collider>();
		GameObject sand = Host.Prefab(Make("SandPit", null, 2.5f, 0.3f, -14));
		sand.tag = "Draggable";
		sand.AddComponent<Collider>();
		ItemPlacement items = Make("ItemPlacement").AddComponent<ItemPlacement>();
		items.mainCam = camera.gameObject;
		items.itemCam = itemCamera;
		items.mainUI = new[] { Make("ObstacleButton"), Make("PauseButton") };
		items.itemsUI = new[] { Make("ReturnButton", active: false), Make("MineButton", active: false), Make("SandButton", active: false) };
		items.itemsTut = new[] { Make("TutPlace", active: false), Make("TutPlace2", active: false), Make("TutDrag", active: false), Make("TutDrag2", active: false) };
		items.items = new[] { mine, sand };
		itemCamera.AddComponent<Dragable>().itemsTut = new[] { items.itemsTut[2], items.itemsTut[3] };

		// Here the Loader comes last, after the course's objects, unlike in the menu.
		Loader();
	}
}
