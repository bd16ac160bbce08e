// The scenes, built in code: only the objects, names, tags, layers, components and field values
// that the game's scripts look up or use. Art is a blank placeholder (plain textures, named clips).
using System.Linq;
using UnityEngine;

public static partial class Host
{
	/// <summary>
	/// One clip is made per name, in this order, for each LoadToBlack that MakeLtb sets up, so
	/// oneShots[i] is the clip named Sounds[i]; reordering or inserting a name here shifts every
	/// index into that array.
	/// </summary>
	static readonly string[] Sounds = { "confirm", "miss", "zoom", "click", "complete", "slide", "release", "lock", "close", "chest" };
	/// <summary>
	/// Set by Splash and read by the later builders and by Controls. Boot always builds Splash
	/// first, so it is set before any of them runs; Player.Reset does not clear it, and the next
	/// Splash replaces it.
	/// </summary>
	static GameObject LTBPrefab;
	// Material assets shared by the Selection buttons and the puzzle scene.
	static readonly Material matF = new Material(), matE = new Material();

	/// <summary>
	/// Each key is the name a level load must use: an unregistered name makes the load log the
	/// build-settings error and build nothing. The scene names stored in fields below ("Title",
	/// "Size", "New MainPuzzle", "Chests", "Selection") must match these keys exactly.
	/// </summary>
	static void Register()
	{
		Player.Register("Splash", Splash);
		Player.Register("Title", Title);
		Player.Register("Chests", Chests);
		Player.Register("Selection", Selection);
		Player.Register("Size", Size);
		Player.Register("New MainPuzzle", MainPuzzle);
		Player.Register("Settings", Settings);
		Player.Register("Credits", Credits);
		Player.Register("Quit", () => new GameObject("Quit").AddComponent<Quit>());
	}

	// ---- helpers ----
	static GameObject Obj(string name, float x, float y, float z, Transform parent = null)
	{
		// Position is set before the parent, and the parent setter keeps world position, so x, y
		// and z are world coordinates. MenuClose at (5, 80, -1) under Menu at (0, 80, 0) ends with
		// local position (5, 0, -1).
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	static GameObject Box(string name, float x, float y, float z, Transform parent = null, float width = 3, float depth = 2)
	{
		GameObject go = Obj(name, x, y, z, parent);
		// Set after parenting, so this is local scale. Host.Point multiplies the collider centre
		// by lossyScale, which equals this only while every ancestor has scale 1, as Menu,
		// MenuScreen and the panels here do.
		go.transform.localScale = new Vector3(width, 1, depth);
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>
	/// Adds the renderer that go.renderer returns; an object built without it gives null there, so
	/// Preview must be lit before its sharedMaterial is set.
	/// </summary>
	static GameObject Lit(GameObject go) { go.AddComponent<MeshRenderer>(); return go; }

	static GameObject Gui(string name, float x, float y, float width, float height, Transform parent = null)
	{
		GameObject go = Obj(name, x, y, 0, parent);
		go.transform.localScale = new Vector3(width, height, 1);
		// x and y are fractions of the screen. For an object without a collider, Host.Point
		// multiplies them by Screen.width and Screen.height, so (0.5, 0.95) on a 1024x768 screen
		// is pixel (512, 729.6).
		go.AddComponent<GUITexture>().texture = new Texture2D(4, 4) { name = name };
		return go;
	}

	static GUIText Text(string name, float x, float y, Transform parent = null)
	{
		return Obj(name, x, y, 0, parent).AddComponent<GUIText>();
	}

	static Camera Cam(float height, float size)
	{
		GameObject go = Obj("Main Camera", 0, height, 0);
		// Camera.main, which Host.Point and the UIButton stub use for their rays, is found by this
		// tag; every scene here builds exactly one such camera.
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		cam.orthographicSize = size;
		return cam;
	}

	/// <summary>
	/// GameObject.Find skips prefabs and inactive objects, so this never returns LTBPrefab. It
	/// needs an active scene object named LoadToBlack when Size is built; with none, GetComponent
	/// is called on null and throws.
	/// </summary>
	static LoadToBlack KeptLtb() { return GameObject.Find("LoadToBlack").GetComponent<LoadToBlack>(); }

	static void MakeLtb(GameObject go)
	{
		go.AddComponent<GUITexture>();
		go.AddComponent<AudioSource>();
		LoadToBlack ltb = go.AddComponent<LoadToBlack>();
		ltb.oneShots = Sounds.Select(s => new AudioClip(s)).ToArray();
		ltb.tracks = new[] { new AudioClip("asian"), new AudioClip("caribbean"), new AudioClip("mediterranean") };
		ltb.music = new AudioClip("title");
		// A fixed desktop resolution of 1024x768, not one read from the screen.
		ltb.desktop = new Resolution { width = 1024, height = 768 };
		ltb.initialized = true;
	}

	static ControlsRegister Controls(params GameObject[] buttons)
	{
		ControlsRegister cr = new GameObject("ControlsRegister").AddComponent<ControlsRegister>();
		cr.LTBPrefab = LTBPrefab;
		// Entries follow the order of the arguments. An object without a GUITexture gives a null
		// entry, and MainPuzzle's call with no arguments gives an empty array.
		cr.buttons = buttons.Select(b => b.GetComponent<GUITexture>()).ToArray();
		return cr;
	}

	// ---- scenes ----
	static void Splash()
	{
		Cam(10, 10);
		GameObject oneShot = new GameObject("OneShot");
		oneShot.AddComponent<AudioSource>();
		oneShot.AddComponent<KEEPME>();
		// A live copy in the Splash scene itself, unlike the prefab below. It is not marked kept
		// here, so the next level load kills it unless something marks it later.
		MakeLtb(new GameObject("LoadToBlack"));
		// A prefab is never updated, found or hit, so this copy stays inert. DontDestroyOnLoad
		// marks it kept, so later loads do not kill it, and every later scene can hand it to
		// scripts through the static field.
		LTBPrefab = Player.Prefab(new GameObject("LTBPrefab"));
		MakeLtb(LTBPrefab);
		Object.DontDestroyOnLoad(LTBPrefab);
		GameObject splash = Gui("SplashScreen", 0.5f, 0.5f, 1, 1);
		TimedLoadLevel timed = splash.AddComponent<TimedLoadLevel>();
		timed.nextLevel = "Title";
		timed.timeUntilLoad = 2;
		// Runs after LTBPrefab is set above, so the register gets this run's prefab.
		Controls(splash);
	}

	static void Title()
	{
		Camera cam = Cam(60, 10);
		Title title = new GameObject("Title").AddComponent<Title>();
		title.camera = cam;
		title.LTBPrefab = LTBPrefab;
		// A 20x25 background one unit below the button boxes at y 0, carrying the selector and its
		// two textures.
		GameObject screen = Lit(Box("TitleScreen", 0, -1, 0, null, 20, 25));
		titlescreenselector selector = screen.AddComponent<titlescreenselector>();
		selector.withContinue = new Texture2D(4, 4) { name = "withContinue" };
		selector.withOutContinue = new Texture2D(4, 4) { name = "withOutContinue" };
		// The five menu boxes lie 3 apart along z, from Continue at 6 down to Quit at -6, with
		// Story and Quatezo side by side at z -8.5. Host commands reach them by these names.
		Box("Continue", 0, 0, 6);
		Box("Play", 0, 0, 3);
		Box("Settings", 0, 0, 0);
		Box("Credits", 0, 0, -3);
		Box("Quit", 0, 0, -6);
		Box("Story", -5, 0, -8.5f);
		Box("Quatezo", 5, 0, -8.5f);
	}

	/// <summary>The pop-up menu's colliders sit under the menu transform, hidden above the camera at y 80.</summary>
	static void Chests()
	{
		Cam(60, 10);
		GameObject menu = Obj("Menu", 0, 80, 0);
		Chests chests = new GameObject("Chests").AddComponent<Chests>();
		chests.menu = menu.transform;
		chests.LTBPrefab = LTBPrefab;
		Box("Background", 0, -1, 0, null, 20, 25);
		Box("Asian", -4.5f, 0, 5);
		Box("Caribbean", 0, 0, 5);
		Box("Mediterranean", 4.5f, 0, 5);
		Box("MenuOpen", 5, 0, 8.5f);
		Box("Back", -5, 0, 8.5f);
		// These share names with Title's menu, but Title's objects are gone once Chests loads, so
		// Host.Point finds these. Their local positions under Menu have y 0.
		Box("MenuClose", 5, 80, -1, menu.transform);
		Box("Settings", 0, 80, -3, menu.transform);
		Box("Credits", 0, 80, -5, menu.transform);
		Box("Quit", 0, 80, -7, menu.transform);
		Box("Story", -5, 80, -9, menu.transform);
		Box("Quatezo", 5, 80, -9, menu.transform);
	}

	static void Selection()
	{
		Camera cam = Cam(60, 10);
		GameObject manager = new GameObject("SelectionPanelManager");
		manager.AddComponent<SelectionPanelManager>();
		string[] themes = { "Asi", "Car", "Med" }, panels = { "Panel A", "Panel B", "Panel C" };
		for (int t = 0; t < 3; t++)
		{
			GameObject panel = Obj(panels[t], 0, 0, 0, manager.transform);
			panel.AddComponent<UIPanel>();
			foreach (string kind in new[] { "F", "M" })
				for (int n = 1; n <= 5; n++)
				{
					string name = themes[t] + kind + n;
					// Thirty buttons in all. In each panel the F buttons sit at x -3 and the M
					// buttons at x 3, with n = 1..5 at z 6, 3, 0, -3 and -6: AsiF1 is at (-3, 0,
					// 6) and MedM5 at (3, 0, -6). All three panels share these positions.
					GameObject button = Box(name, kind == "F" ? -3 : 3, 0, 9 - 3 * n, panel.transform);
					ButtonSelectPuzzle select = button.AddComponent<ButtonSelectPuzzle>();
					select.puzzleName = name;
					select.nextLevel = "Size";
					select.matF = matF;
					select.matE = matE;
					// The fifth button of each column is a UIListItem; the rest are UIButton for F
					// and UIButton2 for M. Every one sends EZSelect to the ButtonSelectPuzzle on
					// its own object.
					UIButton control = n == 5 ? button.AddComponent<UIListItem>() : kind == "F" ? button.AddComponent<UIButton>() : button.AddComponent<UIButton2>();
					control.scriptWithMethodToInvoke = select;
					control.methodToInvoke = "EZSelect";
					// UIListItem derives from UIButton, not UIButton2, so the fifth M button
					// (CarM5, say) gets PuzzleCheckEnabled like the F buttons. Only M1 to M4 get
					// PuzzleCheckEnabled2.
					if (control is UIButton2) button.AddComponent<PuzzleCheckEnabled2>();
					else button.AddComponent<PuzzleCheckEnabled>();
					// The badge sits one unit right of its button, at y 0.6. Parenting keeps that
					// world position and turns the badge's scale into (1/3, 1, 1/2), cancelling
					// the button's 3x1x2.
					Obj("Badge", button.transform.position.x + 1, 0.6f, button.transform.position.z, button.transform).AddComponent<PuzzleCompleteBadge>();
				}
		}
		BackToChests back = new GameObject("BackToChests").AddComponent<BackToChests>();
		back.cam = cam;
		back.LTBPrefab = LTBPrefab;
		Box("Back", 0, 0, -8.5f);
	}

	static void Size()
	{
		Cam(10, 10);
		GameObject[] buttons = new[] { 2, 3 }.Select(n =>
		{
			// 2x2 sits at y 0.6 and 3x3 at 0.4, both centred. The name is built from n, so Host
			// commands target "2x2" and "3x3".
			GameObject button = Gui(n + "x" + n, 0.5f, n == 2 ? 0.6f : 0.4f, 0.4f, 0.1f);
			SetPuzzleSize size = button.AddComponent<SetPuzzleSize>();
			size.xPieces = size.yPieces = n;
			size.nextLevel = "New MainPuzzle";
			size.ltb = KeptLtb();
			return button;
		}).ToArray();
		Controls(buttons);
	}

	/// <summary>Indices of interactives as SettingsController reads them: 0-3 the toggles, 4-5 ResUp/ResDn, 6 the resolution image, 7/8 music knob and fill, 9/10 sound knob and fill, 11 the music track.</summary>
	static void Settings()
	{
		Cam(60, 10);
		SettingsController settings = new GameObject("SettingsController").AddComponent<SettingsController>();
		settings.LTBPrefab = LTBPrefab;
		// The fills match the sliders' width of 8 and sit at the same z as MusicSlider and
		// SoundSlider; they have renderers but no colliders.
		GameObject musicFill = Lit(Obj("MusicFill", 0, 0.5f, -2)), soundFill = Lit(Obj("SoundFill", 0, 0.5f, -4.5f));
		musicFill.transform.localScale = soundFill.transform.localScale = new Vector3(8, 0.1f, 0.5f);
		GameObject[] it =
		{
			Lit(Box("MusicOn", -2, 0, 7)), Lit(Box("MusicOff", 2, 0, 7)), Lit(Box("SoundOn", -2, 0, 4)), Lit(Box("SoundOff", 2, 0, 4)),
			Box("ResUp", 4.5f, 0, 1), Box("ResDn", -4.5f, 0, 1), Lit(Obj("Resolution", 0, 0, 1)),
			Obj("MusicKnob", 4, 0.6f, -2), musicFill, Obj("SoundKnob", 4, 0.6f, -4.5f), soundFill,
			Box("MusicSlider", 0, 0, -2, null, 8, 1)
		};
		// Built outside the array, so SoundSlider has no index in interactives.
		Box("SoundSlider", 0, 0, -4.5f, null, 8, 1);
		Box("ApplyRes", 0, 0, -7);
		Box("BackButton", 0, 0, -9);
		settings.interactives = it.Select(g => g.transform).ToArray();
		string[] names = { "512", "600", "640", "720", "800", "864", "960", "1024", "onDim", "onLit", "offDim", "offLit", "unused", "unused", "fullscreen" };
		// Each image is one sixteenth of a single atlas row, taken in the order of names. "1024"
		// is index 7, so its offset is 7/16 = 0.4375; "fullscreen" is index 14, at 0.875. The last
		// sixteenth has no entry.
		settings.images = names.Select((n, i) => new SettingAtlasEntry { name = n, tiling = new Vector2(1 / 16f, 1), offset = new Vector2(i / 16f, 0) }).ToArray();
	}

	static void Credits()
	{
		Cam(10, 10);
		float y = 0.95f;
		// y is decremented before each use, so the buttons run down the screen 0.075 apart in call
		// order: Back at 0.875, NewGame at 0.8, and so on down to MusicOff, the twelfth, at 0.05.
		// Adding or reordering a next call moves every later button.
		System.Func<string, GameObject> next = name => Gui(name, 0.5f, y -= 0.075f, 0.3f, 0.06f);
		GameObject back = next("Back"), newGame = next("NewGame"), cont = next("Continue"), quit = next("Quit");
		GameObject story = next("Story"), second = next("Quatezo"), site = next("Website");
		GameObject cheat = next("Cheat"), code = next("GetCode"), toggle = next("ToggleSound"), on = next("MusicOn"), off = next("MusicOff");
		back.AddComponent<ButtonLoadLevel>().nextLevel = "Title";
		newGame.AddComponent<ButtonNewGame>().nextLevel = "Chests";
		cont.AddComponent<ButtonContinue>().nextLevel = "New MainPuzzle";
		quit.AddComponent<ButtonQuit>();
		story.AddComponent<ButtonToWebsite>();
		second.AddComponent<ButtonToWebsite>();
		site.AddComponent<ButtonToWebsite>().website = "http://example.com/";
		ButtonCheat buttonCheat = cheat.AddComponent<ButtonCheat>();
		buttonCheat.cheatText = Text("CheatText", 0.8f, 0.35f);
		buttonCheat.cheatStatus = Text("CheatStatus", 0.5f, 0.02f);
		ButtonGetCode getCode = code.AddComponent<ButtonGetCode>();
		getCode.codeTitle = Text("CodeTitle", 0.8f, 0.3f);
		getCode.codeText = Text("CodeText", 0.8f, 0.27f);
		ToggleSetting toggleSetting = toggle.AddComponent<ToggleSetting>();
		toggleSetting.settingName = "Sound";
		toggleSetting.guiText = Text("ToggleLabel", 0.8f, 0.2f);
		SetSetting musicOn = on.AddComponent<SetSetting>(), musicOff = off.AddComponent<SetSetting>();
		foreach (SetSetting s in new[] { musicOn, musicOff })
		{
			s.settingName = "Music";
			// Only musicOn holds the true state. Each button gets its own two-texture Button
			// array, and the two point at each other below.
			s.ThisState = s == musicOn;
			// The GUITexture that Gui put on the same object.
			s.thisGuiTexture = s.guiTexture;
			s.buttons = new[] { new SetSetting.Button { name = "unmarked", texture = new Texture2D(4, 4) { name = "unmarked" } }, new SetSetting.Button { name = "marked", texture = new Texture2D(4, 4) { name = "marked" } } };
			s.LTBPrefab = LTBPrefab;
		}
		musicOn.other = musicOff;
		musicOff.other = musicOn;
		// Registers the buttons in the same top-to-bottom order in which they were made.
		Controls(back, newGame, cont, quit, story, second, site, cheat, code, toggle, on, off);
	}

	/// <summary>The board lies under the slots (y -47), the tray below it on the screen, the camera above the menu's shown height (90) and under its hidden one (200).</summary>
	static void MainPuzzle()
	{
		// Camera at y 100 with orthographic size 50.
		Cam(100, 50);
		GameObject board = Obj("Board", 0, -48, 12);
		board.transform.localScale = new Vector3(48, 1, 48);
		GameObject end = Lit(Box("FullPuzzleImageEnd Cube", 0, -49, 12));
		end.AddComponent<FadeGUIObject>();
		// Hidden before the scene awakens, so its FadeGUIObject gets no Awake until something
		// calls SetActive(true), which awakens the tree.
		end.SetActive(false);
		GameObject finished = Lit(Box("Finished", 0, -20, 12, null, 20, 8));
		finished.AddComponent<FadeGUIObject>();

		GameObject piece = Player.Prefab(new GameObject("PuzzlePiece"));
		// The prefab itself is never updated or hit. Instantiate copies its tag, so each copied
		// piece starts tagged PieceInSlider.
		piece.tag = "PieceInSlider";
		piece.AddComponent<Piece>();
		piece.AddComponent<BoxCollider>();
		piece.AddComponent<MeshFilter>();
		piece.AddComponent<MeshRenderer>();
		GameObject slot = Player.Prefab(new GameObject("BoardPiece"));
		slot.AddComponent<BoardPiece>();

		GameObject creator = new GameObject("PuzzleCreator");
		CreatePuzzlePieces pieces = creator.AddComponent<CreatePuzzlePieces>();
		creator.AddComponent<RandomizeSlider>();
		pieces.board = board.transform;
		pieces.fullImageObj = end.transform;
		pieces.puzzlePiece = piece.transform;
		pieces.boardPiecePrefab = slot;
		pieces.pieceMaterial = new Material();
		pieces.sourceMaterial = new Material();
		// The same material as the Selection buttons' matF.
		pieces.fullPuzzleMaterial = matF;

		PuzzleProgress progress = new GameObject("PuzzleController").AddComponent<PuzzleProgress>();
		progress.board = board.transform;
		progress.fullImageEnd = end.transform;
		progress.finished = finished;

		Obj("PlacementBox", 0, 0, 0).transform.localScale = new Vector3(500, 1, 100);
		GameObject pieceParent = Obj("PieceParent", 0, -45, -28);
		// A 500x16 tray one unit under PieceParent, at the same z of -28.
		GameObject slider = Box("Slider", 0, -46, -28, null, 500, 16);
		slider.tag = "Slider";
		SliderSelector tray = slider.AddComponent<SliderSelector>();
		tray.pieceParent = pieceParent;
		tray.board = board.transform;

		GameObject light = Obj("BoardPieceLight", 0, -40, 0);
		BoardPieceLight glow = light.AddComponent<BoardPieceLight>();
		light.AddComponent<LineRenderer>();
		glow.glowtime = 1;
		GameObject particle = Player.Prefab(new GameObject("BoardPieceLightParticle"));
		particle.AddComponent<ParticleEmitter>();
		glow.BoardPieceLightParticlePrefab = particle.transform;

		PuzzleControls controls = new GameObject("PuzzleControls").AddComponent<PuzzleControls>();
		controls.LTBPrefab = LTBPrefab;
		GameObject plane = Box("MovePlane", 0, 50, 0, null, 1000, 1000);
		// Layer 2 is Unity's Ignore Raycast layer.
		plane.layer = 2;
		controls.movePlane = plane.transform;
		GameObject menu = Obj("MenuScreen", 0, 200, 0);
		controls.MenuScreen = menu.transform;
		Box("Continue", 0, 200, 20, menu.transform, 16, 6);
		Box("MainMenu", 0, 200, 10, menu.transform, 16, 6);
		Box("Restart", 0, 200, 0, menu.transform, 16, 6);
		Box("Quit", 0, 200, -10, menu.transform, 16, 6);
		Box("Story", -15, 200, -20, menu.transform, 12, 6);
		Box("Quatezo", 15, 200, -20, menu.transform, 12, 6);
		Box("MenuOpen", -30, -30, 45, null, 8, 6);
		Box("ZoomOn", 30, -30, 45, null, 8, 6);
		GameObject preview = Lit(Obj("Preview", 0, -25, 12));
		// Shares matE with the Selection buttons.
		preview.renderer.sharedMaterial = matE;
		controls.preview = preview.AddComponent<FadeTransform>();
		// Half a unit under Preview.
		controls.preview.border = Lit(Obj("PreviewBorder", 0, -25.5f, 12));

		// Pause: an EZ GUI button on a "Pause" collider; the pause menu on the pauseButton object.
		ControlsRegister register = Controls();
		register.registerButtonsEnded = false;
		GameObject pause = Box("Pause", 0, -30, 45, null, 8, 6);
		pause.tag = "Pause";
		// A press and release over this box sends PauseGame to the ControlsRegister object.
		UIButton pauseControl = pause.AddComponent<UIButton>();
		pauseControl.scriptWithMethodToInvoke = register;
		pauseControl.methodToInvoke = "PauseGame";
		GameObject pauseButton = Gui("PauseButton", 0.5f, 0.95f, 0.1f, 0.06f);
		register.pauseButton = pauseButton.GetComponent<GUITexture>();
		ControlsRegisterPaused paused = pauseButton.AddComponent<ControlsRegisterPaused>();
		GameObject pauseMenu = Obj("PauseMenu", 0, 0, 0);
		paused.PauseMenu = pauseMenu;
		paused.shroud = Gui("Shroud", 0.5f, 0.5f, 1, 1, pauseMenu.transform).GetComponent<GUITexture>();
		paused.resumeButton = Gui("Resume", 0.15f, 0.6f, 0.2f, 0.06f, pauseMenu.transform).GetComponent<GUITexture>();
		paused.buttons = new[] { "Title", "Selection" }.Select((level, i) =>
		{
			// PauseTitle sits at y 0.5 and PauseSelection at 0.4; each gets the kept LTBPrefab.
			GameObject b = Gui("Pause" + level, 0.15f, 0.5f - 0.1f * i, 0.2f, 0.06f, pauseMenu.transform);
			ButtonLoadLevelPaused load = b.AddComponent<ButtonLoadLevelPaused>();
			load.nextLevel = level;
			load.LTBPrefab = LTBPrefab;
			return b.GetComponent<GUITexture>();
		}).ToArray();
		// The two level buttons, the shroud and the resume button, four in all, each get a
		// FadeGUITexture.
		foreach (GUITexture g in paused.buttons.Concat(new[] { paused.shroud, paused.resumeButton }))
			g.gameObject.AddComponent<FadeGUITexture>();
		GUIText label = Text("PausedText", 0.5f, 0.7f, pauseMenu.transform);
		label.text = "Paused";
		label.gameObject.AddComponent<FadeGUIText>();
		paused.texts = new[] { label };
		// Deactivated last, after all its children exist. Until PauseMenu is shown, nothing under
		// it is awoken, updated or found by name, so Host cannot target Resume.
		pauseMenu.SetActive(false);
	}
}
