// The four scenes, built in code in place of Unity's scene files: the objects each scene's scripts find by
// name or hold in public fields, the buttons named after their messages, and the prefabs they copy. Art is
// blank: sprites, textures and sounds are placeholders with a name.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each static builder below makes its scene's objects from nothing when Engine loads that scene.
/// The private helpers at the end make the objects, widgets, buttons, prefabs and placeholder
/// assets that the builders share.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Program.Start calls this before Engine.Load("Intro"), so each name must be registered before
	/// the first load, and the string handed to Engine.Load picks the builder.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Intro", Intro);
		Engine.RegisterScene("Title", Title);
		Engine.RegisterScene("1010", Single);
		Engine.RegisterScene("10_MultiPlay", Multi);
	}

	static void Intro()
	{
		Obj(null, "IntroManager").AddComponent<IntroManager>();
		// This font is what GPGManager.getFont hands back for text made only of printable ASCII.
		Obj(null, "GPGManager").AddComponent<GPGManager>().font = new Font("font");
	}

	static void Title()
	{
		GameObject root = Obj(null, "UI Root");
		TitleManager tm = Obj(root, "TitleManager").AddComponent<TitleManager>();
		tm.sndObj = SoundPrefab();
		tm.collectionPanel = Obj(root, "collectionPanel");
		GameObject list = Obj(tm.collectionPanel, "AnimalList", 0, 100);
		list.AddComponent<UIPanel>();
		tm.animalList = new GameObject[30];
		for (int i = 0; i < 30; i++)
		{
			// Thirty buttons go in a three-column grid, with columns 246 apart and rows 260 apart
			// from y 300 down. Each one sends getItem to the TitleManager object, and for i = 4
			// the name is animal_05 at (0, 40).
			GameObject item = Button(list, "animal_" + (i + 1).ToString("00"), tm.gameObject, "getItem", -246 + (i % 3) * 246, 300 - (i / 3) * 260);
			Fill(item.AddComponent<AnimalCollectScript>());
			tm.animalList[i] = item;
		}
		Button(tm.collectionPanel, "CloseCollection", tm.gameObject, null, 300, 560);

		Panel_Ranking ranking = Obj(root, "Panel_Ranking").AddComponent<Panel_Ranking>();
		ranking.parent = Obj(ranking.gameObject, "RankList");
		ranking.parent.AddComponent<UIPanel>();
		ranking.tablePrefab = Engine.Prefab(() => Widget<UISprite>(null, "table").gameObject);
		ranking.listPrefab = Engine.Prefab(() => Fill(Obj(null, "list").AddComponent<List_Ranking>()).gameObject);
		// Fill skips fields that are already set, so parent, tablePrefab and listPrefab are
		// assigned first. A field set only after Fill would leave behind an extra child named
		// after it.
		Fill(ranking);
		Button(ranking.gameObject, "close", ranking.gameObject, null, 300, 560);
		tm.rankingPanel = ranking.gameObject;

		tm.dailyRewardPanel = Obj(root, "dailyRewardPanel");
		Button(tm.dailyRewardPanel, "dailyRewardGet", tm.gameObject, null, 0, -100);
		tm.quitPanel = Obj(root, "quitPanel");
		Button(tm.quitPanel, "quitConfirm", tm.gameObject, null, 0, -200);
		Button(tm.quitPanel, "OpenMoreGames", tm.gameObject, null, 0, 0);
		tm.moreEff = Widget<UITexture>(tm.quitPanel, "moreEff");
		tm.boom = Fill(Obj(tm.gameObject, "boom").AddComponent<BoomScript>()).gameObject;
		tm.textures = Assets(10, "more_", n => new Texture(n));
		tm.adTextures = Assets(8, "ad_", n => new Texture(n));
		Fill(tm);
		string[] buttons = { "StartPlay", "OpenBattle", "OpenLeaderBoard", "OpenAchivement", "OpenRanking", "OpenCollection", "OpenReview", "SetSound", "SetBgm", "getDown", "adClick" };
		// Eleven root buttons sit in four columns 200 apart from x -300 and rows 120 apart from y
		// -200, each sending its own name to TitleManager. getDown, at i = 9, lands at (-100,
		// -440).
		for (int i = 0; i < buttons.Length; i++) Button(root, buttons[i], tm.gameObject, null, -300 + (i % 4) * 200, -200 - (i / 4) * 120);
	}

	static void Single()
	{
		GameObject root = Obj(null, "UI Root");
		GameManager gm = Obj(root, "GameManager").AddComponent<GameManager>();
		gm.gameObject.AddComponent<Grid>();
		gm.parent = Board(root);
		gm.cube3DPrefab = CubePrefab();
		gm.comboPrefab = Engine.Prefab(() => Fill(Obj(null, "combo").AddComponent<Combo>()).gameObject);
		gm.boomEffect = BoomPrefab();
		gm.getDominoEff = Engine.Prefab(() => Widget<UISprite>(null, "getDomino").gameObject.AddComponent<GetDomino>().gameObject);
		gm.addScorePrefab = AddScorePrefab();
		gm.attackPrefab = AttackPrefab();
		gm.sndObj = SoundPrefab();
		gm.mat = Assets(5, "mat_", n => new Material(n));
		gm.winPanel = WinPanel(root, gm.gameObject);
		gm.optionPanel = OptionPanel(root, gm.gameObject);
		// Three buttons, buy_1 to buy_3, sit on the options panel at x -100, 0 and 100, and all of
		// them send buyRefresh to GameManager.
		for (int i = 1; i <= 3; i++) Button(gm.optionPanel, "buy_" + i, gm.gameObject, "buyRefresh", -200 + i * 100, -200);
		gm.resultPanel = Obj(root, "resultPanel");
		gm.buyResultTxt = Widget<UILabel>(gm.resultPanel, "buyResultTxt");
		Button(gm.resultPanel, "resultOk", gm.gameObject, null, 0, -100);
		gm.refreshBtn = Button(root, "refresh", gm.gameObject, null, 300, -560);
		Widget<UISprite>(gm.refreshBtn, "Sprite");
		gm.animalImg = Widget<UISprite>(root, "animalImg", 0, 480).gameObject;
		GameObject[] blocks = Blocks(root, gm.gameObject, BrickPrefab());
		gm.block_1 = blocks[0];
		gm.block_2 = blocks[1];
		gm.block_3 = blocks[2];
		for (int i = 1; i <= 10; i++)
		{
			// Ten dominoes form a row at y 380, with x running from -220 for domino_1 to 230 for
			// domino_10 in steps of 50. Each one gets its child sprite called domino before Fill
			// runs.
			DominoScript d = Obj(root, "domino_" + i, -270 + i * 50, 380).AddComponent<DominoScript>();
			d.domino = Widget<UISprite>(d.gameObject, "domino").gameObject;
			Fill(d);
		}
		Fill(gm);
	}

	static void Multi()
	{
		GameObject root = Obj(null, "UI Root");
		// The guest panel sits at (230, 440) and has its own brick prefab from a separate
		// BrickPrefab call.
		Panel_guest guest = Obj(root, "Panel_guest", 230, 440).AddComponent<Panel_guest>();
		guest.parent = Obj(guest.gameObject, "cubes");
		guest.cubePrefab = BrickPrefab();
		Fill(guest);
		MultiManager mm = Obj(root, "MultiManager").AddComponent<MultiManager>();
		mm.gameObject.AddComponent<Grid>();
		mm.rtmManager = mm.gameObject.AddComponent<RTMManager>();
		mm.guest = guest;
		mm.parent = Board(root);
		mm.cube3DPrefab = CubePrefab();
		// mm.cubePrefab is then handed to Blocks, so the three blocks and the manager share this
		// one brick prefab.
		mm.cubePrefab = BrickPrefab();
		GameObject[] blocks = Blocks(root, mm.gameObject, mm.cubePrefab);
		mm.block_1 = blocks[0];
		mm.block_2 = blocks[1];
		mm.block_3 = blocks[2];
		mm.winPanel = WinPanel(root, mm.gameObject);
		mm.optionPanel = OptionPanel(root, mm.gameObject);
		mm.noMovePanel = Fill(Obj(root, "Panel_noMove").AddComponent<Panel_noMove>()).gameObject;
		Panel_Connect connect = Obj(root, "Panel_Connect").AddComponent<Panel_Connect>();
		connect.replayBtn = Button(connect.gameObject, "replayBtn", connect.gameObject, "replayClick", -150, -300);
		connect.backBtn = Button(connect.gameObject, "backBtn", connect.gameObject, "backClick", 150, -300);
		// winImg is a full button, and the panel keeps the sprite that Button gave it.
		connect.winImg = Button(connect.gameObject, "winImg", connect.gameObject, "winImgTouch", 0, 200).GetComponent<UISprite>();
		Fill(connect);
		mm.connectPanel = connect.gameObject;
		mm.attackMy = AttackPrefab();
		mm.attackGuest = AttackPrefab();
		mm.boomEffect = BoomPrefab();
		mm.addScorePrefab = AddScorePrefab();
		mm.sndObj = SoundPrefab();
		Fill(mm);
	}

	/// <summary>The board parent, 60 below the centre so that the cells line up with the drop area.</summary>
	static GameObject Board(GameObject root) { return Obj(root, "board", 0, -60); }

	/// <summary>The options panel and the pause and options buttons that both games have.</summary>
	static GameObject OptionPanel(GameObject root, GameObject manager)
	{
		GameObject panel = Obj(root, "optionPanel");
		// The four option buttons all sit at the panel's centre and send their own names to the
		// manager.
		foreach (string b in new[] { "CloseOption", "SetSound", "SetBgm", "changeMotion" }) Button(panel, b, manager, null, 0, 0);
		// The pause and options buttons go on the root at the top corners, (-320, 580) and (320,
		// 580), outside the panel.
		Button(root, "GamePause", manager, null, -320, 580);
		Button(root, "OpenOption", manager, null, 320, 580);
		return panel;
	}

	static GameObject[] Blocks(GameObject root, GameObject manager, GameObject brick)
	{
		return new[] { Block(root, 1, manager, brick), Block(root, 2, manager, brick), Block(root, 3, manager, brick) };
	}

	static GameObject WinPanel(GameObject root, GameObject manager)
	{
		Panel_Win win = Obj(root, "winPanel").AddComponent<Panel_Win>();
		win.pausePanel = Obj(win.gameObject, "pausePanel");
		// resume talks to the win panel itself, while replay and OpenMenu go to the game's
		// manager. The same two names appear again under gameEndPanel.
		Button(win.pausePanel, "resume", win.gameObject, null, 0, 100);
		Button(win.pausePanel, "replay", manager, null, 0, 0);
		Button(win.pausePanel, "OpenMenu", manager, null, 0, -100);
		win.gameEndPanel = Obj(win.gameObject, "gameEndPanel");
		win.score = Widget<UILabel>(win.gameEndPanel, "score", 0, 200);
		win.spring = Obj(win.gameEndPanel, "animals").AddComponent<SpringPanel>();
		Button(win.gameEndPanel, "replay", manager, null, -100, -300);
		Button(win.gameEndPanel, "OpenMenu", manager, null, 100, -300);
		// The end panel starts inactive, and Program.Show skips inactive objects, so it is not
		// printed until something activates it.
		win.gameEndPanel.SetActive(false);
		return win.gameObject;
	}

	static GameObject Block(GameObject parent, int n, GameObject manager, GameObject brick)
	{
		// Blocks sit at y -540, with x at -240, 0 and 240 for n = 1, 2 and 3, and each one sends
		// selectBlock to the manager.
		GameObject go = Button(parent, "block_" + n, manager, "selectBlock", -240 + (n - 1) * 240, -540);
		// The message is tied to the press rather than the click, which matches the console's drag
		// command sending OnPress before it moves the touch.
		go.GetComponent<UIButtonMessage>().trigger = UIButtonMessage.Trigger.OnPress;
		BLOCK block = go.AddComponent<BLOCK>();
		block.point = Obj(go, "point");
		block.point.AddComponent<Collider>().size = new Vector3(0.1f, 0.1f, 1f);
		block.point.AddComponent<Rigidbody>();
		block.prefab = brick;
		return go;
	}

	static GameObject CubePrefab()
	{
		return Engine.Prefab(() =>
		{
			// The prefab's root is a plain cube object, while the CUBE script, its collider and
			// its parts sit on the Cube3D child one level down.
			GameObject root = Obj(null, "cube");
			CUBE cube = Obj(root, "Cube3D").AddComponent<CUBE>();
			cube.gameObject.AddComponent<Collider>();
			cube.inner = Widget<UISprite>(cube.gameObject, "inner");
			cube.domino = Widget<UISprite>(cube.gameObject, "domino");
			cube.attackLabel = Widget<UILabel>(cube.gameObject, "attackLabel");
			cube.frame = Obj(cube.gameObject, "frame");
			return root;
		});
	}

	static GameObject BrickPrefab() { return Engine.Prefab(() => Widget<UISprite>(null, "brick").gameObject); }

	static GameObject BoomPrefab() { return Engine.Prefab(() => Fill(Obj(null, "boomEffect").AddComponent<BoomEffect>()).gameObject); }

	static GameObject AddScorePrefab() { return Engine.Prefab(() => Fill(Obj(null, "addScore").AddComponent<AddScore>()).gameObject); }

	static GameObject AttackPrefab() { return Engine.Prefab(() => Widget<UISprite>(null, "attack").gameObject.AddComponent<AttackEffect>().gameObject); }

	static GameObject SoundPrefab() { return Engine.Prefab(() => Fill(Obj(null, "soundSource").AddComponent<SoundSource>()).gameObject); }

	static GameObject Obj(GameObject parent, string name, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		// The parent is set before localPosition, so x and y are relative to the parent. With a
		// null parent, the object is a scene root at (x, y).
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static T Widget<T>(GameObject parent, string name, float x = 0, float y = 0) where T : UIWidget
	{
		return Obj(parent, name, x, y).AddComponent<T>();
	}

	/// <summary>A sprite that sends its message (its own name unless given) to target when tapped.</summary>
	static GameObject Button(GameObject parent, string name, GameObject target, string function, float x, float y)
	{
		GameObject go = Widget<UISprite>(parent, name, x, y).gameObject;
		UIButtonMessage button = go.AddComponent<UIButtonMessage>();
		button.target = target;
		button.functionName = function ?? name;
		return go;
	}

	static T[] Assets<T>(int count, string prefix, Func<string, T> make)
	{
		T[] list = new T[count];
		// Names count from 1, so Assets(5, "mat_", ...) makes mat_1 to mat_5.
		for (int i = 0; i < count; i++) list[i] = make(prefix + (i + 1));
		return list;
	}

	/// <summary>Fills a script's unset public object fields with children, or placeholder assets, named after the field.</summary>
	static T Fill<T>(T script) where T : MonoBehaviour
	{
		// Only public instance fields are looked at, and inherited public ones are included.
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// References that are already set are left alone, and so is any value-type field,
			// whose boxed value is never null.
			if (f.GetValue(script) != null) continue;
			// Only GameObject fields, UIWidget types and the four asset types get filled, so
			// strings and arrays stay null. Assets are built through a constructor that takes the
			// field name.
			Type t = f.FieldType;
			if (t == typeof(GameObject)) f.SetValue(script, Obj(script.gameObject, f.Name));
			else if (typeof(UIWidget).IsAssignableFrom(t)) f.SetValue(script, Obj(script.gameObject, f.Name).AddComponent(t));
			else if (t == typeof(AudioClip) || t == typeof(Texture) || t == typeof(Material) || t == typeof(Font)) f.SetValue(script, Activator.CreateInstance(t, f.Name));
		}
		return script;
	}
}
