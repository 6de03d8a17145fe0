/*
 * Builds the game's three scenes in code and loads the first one. Start registers one builder per
 * scene with Engine and runs a few frames so the opening scene can hand over to Home. Each builder
 * creates objects, adds the game's components and sets the fields it cares about, then calls Wire.
 * Wire fills every still-empty object or component field with a blank child, so anything set
 * before Wire is kept. Labels give those blanks text that show can print. Currency builds the
 * wallet shared by Home and Play, and the small helpers below make the objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's three scenes, built in code the way their scene files would be: objects created, the
/// game's components added and their public fields set. Blank placeholders stand for art and sound.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Copied into every PianoTile's tileSpeed in the Play scene.
	/// </summary>
	const float TileSpeed = 8f;

	/// <summary>Registers the scenes in build order and loads scene 0, as the game starts.</summary>
	public static void Start()
	{
		Engine.SetScenes(
			new KeyValuePair<string, Action>("Main", MainScene),
			new KeyValuePair<string, Action>("Home", HomeScene),
			new KeyValuePair<string, Action>("Play", PlayScene));
		// LoadLevel only marks scene 0 as pending, and Engine builds it at the end of the next
		// frame. Over the 6 frames of 0.1 s, frame 1 builds Main. Frame 2 runs MainDriver.Start,
		// which asks for Home, and Home is built at the end of that frame. Frame 3 starts Home's
		// scripts.
		Application.LoadLevel(0);
		Engine.Run(0.1f);
	}

	static void MainScene()
	{
		var driver = Make("MainDriver");
		driver.AddComponent<MainDriver>();
		// Clips gives three clips named click1, click2 and click3.
		driver.AddComponent<GameSounds>().allNotes = Clips("click", 3);
		driver.AddComponent<QuestCheck>();
	}

	static void HomeScene()
	{
		MainCamera();
		// Inactive, so the scripts on the templates made under it get no Awake or OnEnable while
		// they sit there.
		var prefabs = Make("Prefabs", null, false);
		var menu = Make("HomeMenu").AddComponent<HomeMenuManager>();
		string[] tabs = { "Home", "Songs", "Trophy", "Settings" };
		menu.allTabs = new GameObject[4];
		menu.tabSelction = new GameObject[4];
		for (int i = 0; i < tabs.Length; i++)
		{
			// Only index 0, the Home tab and its selection marker, starts active; the other three
			// tabs and markers start hidden.
			menu.allTabs[i] = Make(tabs[i] + "Tab", menu.transform, i == 0);
			menu.tabSelction[i] = Make(tabs[i] + "Selected", menu.transform, i == 0);
		}
		menu.notesInfo = InfoPanel("NotesPanel");
		menu.diamondInfo = InfoPanel("DiamondsPanel");
		// Runs after the tab arrays and info panels are set, so Wire leaves them alone and only
		// blanks the remaining fields.
		Wire(menu);

		var disc = Make("Disc", menu.allTabs[0].transform).AddComponent<Disc>();
		disc.speed = 90f;
		// A gravity scale of 0 keeps the disc's body from falling.
		disc.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f;

		var songs = menu.allTabs[1].AddComponent<SongsScrollView>();
		songs.noOfItems = Constants.TOTAL_SONGS;
		var song = Make("SongItem", prefabs.transform).AddComponent<SongItem>();
		// The size must be set before Wire, which fills only empty slots of an existing array;
		// here it makes diamondArray0 to diamondArray2 under the diamondPanel object.
		song.diamondArray = new Image[3];
		Wire(song, "lockPanel: levelReq", "unlockButton: diamondCnt", "diamondPanel: diamondArray");
		songs.item = song.gameObject;
		// The cast on the next line holds because Grid makes its object with a RectTransform.
		songs.gridLayout = Grid(songs.transform);
		songs.scrollContent = (RectTransform)songs.gridLayout.transform;
		Wire(songs);

		var trophies = menu.allTabs[2].AddComponent<TrophiesPanel>();
		// As many items as there are entries in MainDriver's achievement table, 18.
		trophies.noOfItems = 18;
		var quest = Make("QuestItem", prefabs.transform);
		quest.AddComponent<Image>();
		Make("Details", quest.transform).AddComponent<TextMeshProUGUI>();
		// LockIcon and DoneIcon get text only so that show can print which icon is active.
		Label(Make("LockIcon", quest.transform), "LOCKED");
		Label(Make("DoneIcon", quest.transform), "DONE");
		trophies.item = quest;
		trophies.gridLayout = Grid(trophies.transform);
		trophies.scrollContent = (RectTransform)trophies.gridLayout.transform;
		Wire(trophies);

		var settings = menu.allTabs[3].AddComponent<SettingsPanel>();
		// Wire must run first, since it creates fbLogin, fbInvite and helpPanel; setting their
		// sprites or label before it would hit null fields.
		Wire(settings);
		settings.fbLogin.sprite = new Sprite("FacebookLogin");
		settings.fbInvite.sprite = new Sprite("FacebookInvite");
		Label(settings.helpPanel, "HOW TO PLAY");

		// Home has no gift button, so the wallet gets null for it.
		Currency(menu.notesInfo, menu.diamondInfo, null);
	}

	static void PlayScene()
	{
		// The camera must exist before the next lines, because GetWorldWidth reads Camera.main.
		MainCamera();
		var prefabs = Make("Prefabs", null, false);
		var tiles = Make("Tiles").AddComponent<PianoTilesManager>();
		float width = Utility.GetWorldWidth();
		tiles.allTiles = new GameObject[8];
		for (int i = 0; i < tiles.allTiles.Length; i++)
		{
			// All eight tiles start at the origin with size 1 by 1, each tagged as a platform;
			// tileIndex gives each its number, 0 to 7.
			var tile = Collider("Tile" + i, Constants.TAG_PLATFORM, tiles.transform, Vector3.zero, Vector2.one);
			var piano = tile.AddComponent<PianoTile>();
			piano.tileIndex = i;
			piano.tileSpeed = TileSpeed;
			tiles.allTiles[i] = tile;
		}
		// The walls are thin and tall, 0.5 wide and 20 high, and tagged as walls.
		tiles.leftWall = Collider("LeftWall", Constants.TAG_WALLS, tiles.transform, Vector3.zero, new Vector2(0.5f, 20f));
		tiles.rightWall = Collider("RightWall", Constants.TAG_WALLS, tiles.transform, Vector3.zero, new Vector2(0.5f, 20f));

		var game = Make("GameManager").AddComponent<GameManager>();
		game.tilesManager = tiles.gameObject;
		game.diamondArray = new Image[3];
		game.notesInfo = InfoPanel("NotesPanel");
		game.diamondInfo = InfoPanel("DiamondsPanel");
		game.celebrationGO = Label(Make("Fireworks", prefabs.transform), "FIREWORKS");
		// In each group, the objects named after the colon are made under the object of the field
		// before it. For example, finalScore is made under gameOverMenu, which Wire makes first.
		Wire(game, "hudMenu: gameScore notesCount oneDmndMsg twoDmndMsg threeDmndMsg infiniteMsg",
			"gameOverMenu: songName finalScore bestScore diamondArray nextBtn retryBtn giftButton",
			"revivePanel: reviveInfo reviveFill", "ratingPanel: msgOne msgTwo msgThree");
		// These labels come after Wire because Wire creates the objects they go on.
		Label(game.helpMenu, "TOUCH TO START");
		Label(game.oneDmndMsg, "1 DIAMOND");
		Label(game.twoDmndMsg, "2 DIAMONDS");
		Label(game.threeDmndMsg, "3 DIAMONDS");
		Label(game.infiniteMsg, "INFINITE");
		Label(game.nextBtn, "NEXT");
		Label(game.retryBtn, "RETRY");
		Label(game.giftButton, "FREE GIFT");
		Label(game.msgOne, "DO YOU LIKE THE GAME?");
		Label(game.msgTwo, "WOULD YOU RATE IT?");
		Label(game.msgThree, "WOULD YOU TELL US WHY?");
		// newLevelReward is a plain object that Wire has just made. LevelReward is added to it,
		// and then its own fields are wired beneath it.
		Wire(game.newLevelReward.AddComponent<LevelReward>());

		var sound = Make("SoundManager").AddComponent<SoundManager>();
		// One clip for each note number up to the highest in any song. If that number is 12, this
		// makes note1 to note12. Every entry must parse with int.Parse, and there must be at least
		// one, or Max throws.
		sound.allNotes = Clips("note", Reader.Instance.allSongsSequences.SelectMany(s => s).Max(int.Parse));

		var ball = Collider("Ball", Constants.TAG_PLAYER, null, new Vector3(0f, 2f), new Vector2(0.4f, 0.4f)).AddComponent<Ball>();
		ball.bounceSpeed = 12f;
		ball.gravityScale = 3f;
		// When the Ball lands on this game-over ground, it either prompts a revive or ends the
		// game.
		Collider("Ground", Constants.TAG_GAME_OVER, null, new Vector3(0f, -3.5f), new Vector2(20f, 0.2f));
		foreach (int i in new[] { 1, 4, 6 })
			Collider("Note" + i, Constants.TAG_NOTES, null, new Vector3(-width / 2 + width / 16 + i * width / 8, 1.2f), new Vector2(0.4f, 0.4f)).GetComponent<BoxCollider2D>().isTrigger = true;

		Currency(game.notesInfo, game.diamondInfo, game.giftButton);
	}

	static void Currency(GameObject notesPanel, GameObject diamondPanel, GameObject giftButton)
	{
		// Both Home and Play build this same wallet from their own panels.
		var currency = Make("Currency").AddComponent<CurrencyManager>();
		currency.notesPanel = notesPanel;
		currency.diamondPanel = diamondPanel;
		currency.giftButtonGO = giftButton;
		// The groups chain: the timer goes under waitPanel, which itself goes under notesPanel.
		// fill makes each parent before its child.
		Wire(currency, "notesPanel: freeGiftPanel waitPanel notesStatusInside notesPanelInfo", "waitPanel: timer",
			"diamondPanel: diamondStatusInside diamondPanelInfo");
		Label(currency.freeGiftPanel, "FREE GIFT");
		// videoGiftInfo belongs to no group, so Wire places it directly under the Currency object.
		Label(currency.videoGiftInfo, "VIDEO GIFT + 2");
	}

	static GameObject Make(string name, Transform parent = null, bool active = true, params Type[] components)
	{
		var go = new GameObject(name, components);
		// With a null parent the object stays at the root; activation is set only after parenting.
		go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	static GameObject Label(GameObject go, string text)
	{
		// Returns the same object, so a call can create, label and assign at once, as the
		// Fireworks line does.
		go.AddComponent<TextMeshProUGUI>().text = text;
		return go;
	}

	static void MainCamera()
	{
		var cam = Make("Main Camera");
		// The MainCamera tag is what lets Camera.main find this camera.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>();
	}

	static GameObject Collider(string name, string tag, Transform parent, Vector3 position, Vector2 size)
	{
		var go = Make(name, parent);
		go.tag = tag;
		// The position is set after parenting, as a world position.
		go.transform.position = position;
		go.AddComponent<BoxCollider2D>().size = size;
		return go;
	}

	/// <summary>A notes or diamonds panel, parked above the screen until TopDownAnim slides it in.</summary>
	static GameObject InfoPanel(string name)
	{
		var panel = Make(name, null, false, typeof(RectTransform));
		var anim = panel.AddComponent<TopDownAnim>();
		anim.infoPanel = (RectTransform)panel.transform;
		// Placed 1400 units up in anchored space while the whole panel also starts inactive.
		anim.infoPanel.anchoredPosition = new Vector2(0f, 1400f);
		return panel;
	}

	static GridLayoutGroup Grid(Transform parent)
	{
		var grid = Make("Grid", parent, true, typeof(RectTransform)).AddComponent<GridLayoutGroup>();
		// Grid cells are spaced 20 apart vertically and not at all horizontally.
		grid.spacing = new Vector2(0f, 20f);
		return grid;
	}

	static AudioClip[] Clips(string name, int count)
	{
		// Numbering starts at 1: a name and count of note and 3 give note1, note2 and note3.
		return Enumerable.Range(1, count).Select(i => new AudioClip(name + i)).ToArray();
	}

	/// <summary>
	/// Makes a child object for each public field left unset, and for each empty slot of an array
	/// given its size. A group "parent: a b" puts the objects of fields a and b under field parent's.
	/// </summary>
	static void Wire(Component owner, params string[] groups)
	{
		var parents = new Dictionary<string, string>();
		foreach (string group in groups)
		{
			// Maps each child field to its parent field. The text before the colon is not trimmed,
			// so a group must have no space before its colon. A field listed in two groups takes
			// the parent of the last one.
			string[] parts = group.Split(':');
			foreach (string child in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
				parents[child] = parts[0];
		}
		// Every field named in a group must be a public field of the owner, or the lookups below
		// throw.
		var fields = owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).ToDictionary(f => f.Name);
		Func<string, object> fill = null;
		// Recursive so that a parent field gets its object before any child placed under it. A
		// field that is already set is returned as it is, so several children sharing one parent
		// reuse the same object. A group must never make a field its own ancestor, or the
		// recursion never ends.
		fill = name =>
		{
			var field = fields[name];
			object value = field.GetValue(owner);
			var type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
			// Fields that hold neither a GameObject nor a component, such as numbers or text, are
			// passed through untouched.
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
				return value;
			var parent = owner.transform;
			if (parents.TryGetValue(name, out string parentName))
			{
				var p = fill(parentName);
				// The parent field may hold a GameObject or a component, and either way its
				// transform becomes the parent.
				parent = p as GameObject != null ? ((GameObject)p).transform : ((Component)p).transform;
			}
			if (value is Array array)
			{
				// Only null slots are filled, named after the field plus the index. An array field
				// must already have a size, because a null array cannot be filled here.
				for (int i = 0; i < array.Length; i++)
					if (array.GetValue(i) == null)
						array.SetValue(Child(name + i, type, parent), i);
			}
			else if (value == null)
			{
				value = Child(name, type, parent);
				field.SetValue(owner, value);
			}
			return value;
		};
		// Goes over every public field; the order does not matter, since fill makes parents on
		// demand.
		foreach (string name in fields.Keys)
			fill(name);
	}

	static object Child(string name, Type type, Transform parent)
	{
		if (type == typeof(GameObject))
			return Make(name, parent);
		// A RectTransform cannot be added as a component, so the object is made with one and its
		// transform is returned.
		if (type == typeof(RectTransform))
			return Make(name, parent, true, typeof(RectTransform)).transform;
		return Make(name, parent).AddComponent(type);
	}
}
