// The engine's part: builds the game's scene in code, as the Unity scene holds it, and plays it from
// typed commands: button presses, taps and keys, then frames of 1/60 s.
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds in its constructor every object the game's scripts look for, then drives them: Do turns a
/// command into a button message, tap, key or wait and runs the frames, and Status reports the
/// result.
/// </summary>
public class Scene {
	public GameController game;
	public GuiController gui;
	public LevelBGController level;
	public PlayerCharacter player;
	public SaveMePopup popup;
	public GameObject play;
	public GameObject music;
	public GameObject board;
	public GameObject replay;
	public GameObject overBoard;
	public GameObject pause;

	/// <summary>
	/// Every TextLabel made through Label, in creation order; Status reports only these, so a label
	/// built another way never shows.
	/// </summary>
	private List<TextLabel> labels = new List<TextLabel>();
	/// <summary>
	/// The sprite at index i is named i.ToString(), so Text can rebuild a label's text from sprite
	/// names; each name must stay one digit.
	/// </summary>
	private Sprite[] font = Enumerable.Range(0, 10).Select(i => new Sprite(i.ToString(), 50)).ToArray();
	private GameObject digit;
	/// <summary>
	/// Frames run since construction; Status shows frames / 60 as t, so 90 frames print t=1.50.
	/// </summary>
	private int frames;

	/// <summary>
	/// Starts from an empty scene and builds it; its first frame runs with the first command.
	/// </summary>
	public Scene() {
		// This clears objects, coroutines and contacts and resets time, volume, screen and the
		// random seed, so it must run before any object is made.
		Application.NewScene();
		// Prefabs sit under an inactive object, as assets: never updated, never colliding.
		Transform prefabs = Obj("prefabs", null).transform;
		prefabs.gameObject.SetActive(false);
		digit = Add<SpriteRenderer>("digit", prefabs).gameObject;
		BgBlock bones = Block("bonesBlock", prefabs);
		// y takes 2, 5 and 8: three bones of width 0.6 up the middle of bonesBlock.
		for (int y = 2; y < 9; y += 3) {
			Thing("bone", bones.transform, 0, y, 0.6f, false);
		}
		Thing("palma", bones.transform, 0, 6.5f, 0.6f, true);
		Thing("wall", bones.transform, 0, 11, 1.2f, true);
		BgBlock walls = Block("wallsBlock", prefabs);
		Thing("bone", walls.transform, 0, 3, 0.6f, false);
		Thing("wall", walls.transform, -2.2f, 5, 1, false);
		Thing("wall", walls.transform, 2.2f, 5, 1, false);
		Thing("wall", walls.transform, 0, 9, 1.2f, false);

		ResizebleBorder2D border = Add<ResizebleBorder2D>("border", null);
		border.leftPoint = Obj("leftPoint", border.transform, -3.4f).transform;
		border.rightPoint = Obj("rightPoint", border.transform, 3.4f).transform;

		player = Add<PlayerCharacter>("player", null, 0, -3);
		player.anim = player.gameObject.AddComponent<Animator>();
		player.gameObject.AddComponent<Rigidbody2D>();
		player.gameObject.AddComponent<Collider2D>().size = new Vector2(0.8f, 0.8f);
		// Only the player has a Rigidbody2D here, and Collider2D.Frame tests only pairs led by
		// such a body, so no trigger fires until this collider is enabled.
		player.collider2D.enabled = false;
		player.vint = Obj("vint", player.transform).transform;
		player.fxPrefab = Obj("fx", prefabs);

		level = Add<LevelBGController>("level", null);
		level.zone0 = Block("zone0", level.transform).gameObject;
		level.paralax = new[] { Obj("0.5", level.transform).transform, Obj("0.25", level.transform).transform };
		level.lev1_blocksPrefabs = new[] { walls.gameObject, bones.gameObject };

		SoundsController sounds = Add<SoundsController>("sounds", null);
		// Each public AudioSource field of SoundsController gets a child named after the field;
		// this must come before sounds.gameover, hit and mainBg are read below.
		foreach (var field in typeof(SoundsController).GetFields().Where(f => f.FieldType == typeof(AudioSource))) {
			field.SetValue(sounds, Add<AudioSource>(field.Name, sounds.transform));
		}
		Add<SocialService>("social", null);
		Add<AdmobManager>("admob", null);

		game = Add<GameController>("game", null);
		gui = Add<GuiController>("gui", null, 20, 0);
		gui.gameController = game;
		gui.startScreen = Obj("startScreen", gui.transform);
		gui.totalBonesCountMainMenu = Label("bones", Obj("bonesPanel", gui.startScreen.transform, 0, 3).transform);
		play = Obj("play", gui.startScreen.transform);
		music = Obj("music", gui.startScreen.transform, 0, -2);
		gui.musicRenderer = music.AddComponent<SpriteRenderer>();
		gui.musicRenderer.sprite = gui.musicOn = new Sprite("musicOn", 100);
		gui.musicOff = new Sprite("musicOff", 100);
		board = Obj("board", gui.startScreen.transform, 0, -4);

		gui.gamePlay = Obj("gamePlay", gui.transform);
		// One object is stored in both gui and game, so both controllers switch the same active
		// state.
		gui.gamePlayReady = game.gamePlayReady = Obj("ready", gui.gamePlay.transform);
		gui.gamePlayGame = game.gamePlayGame = Obj("game", gui.gamePlay.transform);
		gui.scoreTF = Label("score", gui.gamePlay.transform);
		gui.scoreTF.defText = "0";
		pause = Obj("pause", gui.gamePlay.transform, 2, 6);
		gui.pauseRenderer = pause.AddComponent<SpriteRenderer>();
		gui.pauseRenderer.sprite = gui.pause = new Sprite("pause", 100);
		gui.unpause = new Sprite("unpause", 100);
		popup = gui.gamePlaySaveMe = Add<SaveMePopup>("popup", gui.gamePlay.transform);
		popup.gameObject.AddComponent<Collider2D>().size = new Vector2(4, 3);
		popup.costTf = Label("price", popup.transform);
		popup.totalTF = Label("total", popup.transform);

		gui.gameOver = Obj("gameOver", gui.transform);
		gui.gameoverScoreTF = Label("overScore", gui.gameOver.transform);
		gui.gameoverBestScoreTF = Label("best", gui.gameOver.transform);
		gui.totalBonesCountGameOver = Label("overBones", gui.gameOver.transform);
		gui.scoreTable = Obj("scoreTable", gui.gameOver.transform).transform;
		replay = Obj("replay", gui.gameOver.transform, 0, -2);
		overBoard = Obj("board", gui.gameOver.transform, 0, -3);
		gui.startBG = Obj("startBG", null);
		gui.bgColor = Add<SpriteRenderer>("bgColor", null);

		game.player = player;
		game.playerStartPos = Obj("playerStartPos", null, 0, -3).transform;
		game.topY = Obj("topY", null, 0, 6.7f).transform;
		game.ground = Obj("ground", null, 0, -6.7f).transform;
		game.gameoverSound = sounds.gameover;
		game.hit = sounds.hit;
		game.mainMusic = sounds.mainBg;
		game.splashFX = Add<ParticleEmitter>("splashFX", null, 0, -6);
		game.bgController = level;
		game.guiController = gui;
	}

	/// <summary>
	/// localPosition is set after the parent, so x and y are relative to the parent, or world
	/// coordinates when it is null.
	/// </summary>
	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0) {
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		obj.transform.localPosition = new Vector3(x, y);
		return obj;
	}

	static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component, new() {
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	static BgBlock Block(string name, Transform parent) {
		BgBlock block = Add<BgBlock>(name, parent);
		block.widthPoint = Obj("widthPoint", block.transform, 0, 14).transform;
		return block;
	}

	/// <summary>
	/// Name and tag are both the tag; the collider is width by 0.6, with no Rigidbody2D, so only
	/// the player's collider can touch it.
	/// </summary>
	static void Thing(string tag, Transform block, float x, float y, float width, bool animated) {
		GameObject thing = Obj(tag, block, x, y);
		thing.tag = tag;
		if (animated) {
			thing.AddComponent<Animator>();
		}
		thing.AddComponent<Collider2D>().size = new Vector2(width, 0.6f);
	}

	/// <summary>
	/// Registers the label for Status; all labels share one font and one digit prefab.
	/// </summary>
	TextLabel Label(string name, Transform parent) {
		TextLabel label = Add<TextLabel>(name, parent);
		label.fontSprites = font;
		label.spritePrefab = digit;
		labels.Add(label);
		return label;
	}

	/// <summary>
	/// Runs one command and at least one frame, then returns the status line.
	/// </summary>
	public string Do(string line) {
		// A blank line gives no words, so command is null and falls to the help text; one frame
		// still runs.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string command = words.FirstOrDefault();
		// Parsed with the invariant culture, so 0.25 reads the same in any locale; a missing or
		// bad number leaves hasValue false and value 0.
		bool hasValue = float.TryParse(words.ElementAtOrDefault(1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
		switch (command) {
			case "play": Press(play, "OnPlay"); break;
			case "replay": Press(replay, "OnRePlay"); break;
			case "pause": Press(pause, "OnPause"); break;
			case "music": Press(music, "OnMusicOnOff"); break;
			// The start screen's board button is used while it is shown, otherwise the game-over
			// one, which Press then checks.
			case "board": Press(board.activeInHierarchy ? board : overBoard, "OnShowLiderBoard"); break;
			// The tap is at the horizontal centre and h times the height: tap 0.25 on 1080 by 1920
			// presses (540, 480); a bare tap uses 960.
			case "tap": Input.Press(new Vector3(Screen.width / 2f, (hasValue ? value : 0.5f) * Screen.height), null); break;
			case "back": Input.Press(null, KeyCode.Escape); break;
			case "wait": break;
			case "save":
				// The revive is taken by sending OnMouseDown to the popup directly, only while it
				// is on screen and its collider is enabled.
				if (IsShown(popup) && popup.collider2D.enabled) {
					popup.SendMessage("OnMouseDown");
				} else {
					Console.WriteLine("the revive popup is not on screen");
				}
				break;
			default: Console.WriteLine("commands: play, replay, pause, music, board, tap [h], save, back, wait S"); break;
		}
		// Only wait with a number runs more than one frame: wait 2 runs 120, while wait 0.001
		// rounds to 0 and, like a negative number, is raised to 1.
		int count = command == "wait" && hasValue ? Math.Max(1, (int)Math.Round(value * 60)) : 1;
		for (int i = 0; i < count && !Application.isQuitting; i++) {
			Application.RunFrame(1f / 60f);
			frames++;
		}
		return Status();
	}

	/// <summary>
	/// The message goes to the gui object; the button only decides, by being active in the
	/// hierarchy, whether it is sent.
	/// </summary>
	void Press(GameObject button, string message) {
		if (button.activeInHierarchy) {
			gui.SendMessage(message);
		} else {
			Console.WriteLine("the " + button.name + " button is not on screen");
		}
	}

	/// <summary>
	/// An active popup whose world y is -8 or lower counts as off screen.
	/// </summary>
	bool IsShown(SaveMePopup popup) {
		return popup.gameObject.activeInHierarchy && popup.transform.position.y > -8;
	}

	/// <summary>
	/// The container of a label's digits that its last SetText made, or null before any.
	/// </summary>
	public static Transform Word(TextLabel label) {
		return label.transform.childCount > 0 ? label.transform.GetChild(label.transform.childCount - 1) : null;
	}

	/// <summary>
	/// A label's text, read back from the names of its digit sprites.
	/// </summary>
	public static string Text(TextLabel label) {
		Transform word = Word(label);
		// Joins the sprite names of the last child's children in child order, so digits 1 then 2
		// read as 12.
		return word == null ? string.Empty : string.Concat(Enumerable.Range(0, word.childCount).Select(i => word.GetChild(i).GetComponent<SpriteRenderer>().sprite.name));
	}

	public string Status() {
		var screens = new[] { ("start", gui.startScreen.activeInHierarchy), ("ready", gui.gamePlayReady.activeInHierarchy), ("game", gui.gamePlayGame.activeInHierarchy), ("popup", IsShown(popup)), ("over", gui.gameOver.activeInHierarchy) };
		// A label under the popup counts only while IsShown is true; any other label while it is
		// active in the hierarchy.
		var shown = labels.Where(l => l.gameObject.activeInHierarchy && (l.transform.parent != popup.transform || IsShown(popup)));
		return string.Format(CultureInfo.InvariantCulture, "t={0:0.00} screens={1} {2} x={3:0.00} anim={4} speed={5} timeScale={6} volume={7} music={8} pause={9} mainMusic={10} copter={11}",
			frames / 60f, string.Join(",", screens.Where(s => s.Item2).Select(s => s.Item1)), string.Join(" ", shown.Select(l => l.name + "=" + Text(l))),
			player.transform.position.x, player.anim.state, level.speed, Time.timeScale, AudioListener.volume, gui.musicRenderer.sprite.name, gui.pauseRenderer.sprite.name,
			game.mainMusic.isPlaying ? "on" : "off", SoundsController.instance.copter.isPlaying ? "on" : "off");
	}
}
