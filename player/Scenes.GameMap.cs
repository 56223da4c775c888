// The "gamemap" scene builder (the world map: games, dungeon, bottom menu, quests, options, tips, rate-us,
// store version check, tutorial) and the prefabs only it loads (QuestItemPanel, Tip).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The store page the version check reads: GAME_VERSION_URL, else a page on this machine.</summary>
	public static string VersionUrl { get { return Environment.GetEnvironmentVariable("GAME_VERSION_URL") ?? "http://127.0.0.1:8080/store"; } }

	/// <summary>The map. GameMapController is made before QuestController (whose Start reads its instance).</summary>
	[Scene("gamemap")]
	static void GameMap()
	{
		Build.Camera();
		GameMapController map = Build.Obj<GameMapController>("GameMapController");
		GameObject bgm = Build.Obj("bgm");
		AudioSource music = bgm.AddComponent<AudioSource>();
		music.clip = new AudioClip("bgm_gamemap");
		music.loop = true;
		bgm.AddComponent<MusicSettings>();
		map.Set("bgm", bgm);
		TutorialController tuto = Build.Obj<TutorialController>("TutorialController");
		Build.Obj<RateController>("RateController").Set("androidAppUrl", VersionUrl)
			.Set("reviewStages", new[] { "GameLv0_stage5", "GameLv0_stage10", "GameLv1_stage10", "GameLv2_stage10" });
		VersionCheckController version = Build.Obj<VersionCheckController>("VersionCheckController").Set("url", VersionUrl).Set("andMarket", VersionUrl);

		GameObject canvas = Build.Canvas();
		Transform c = canvas.transform;
		var texts = new List<LanguageControl>();
		Text Label(string name, Transform parent, string key)
		{
			Text t = Build.Text(name, parent);
			texts.Add(t.gameObject.AddComponent<LanguageControl>().Set("xml", "SystemText").Set("mName", key).Set("mTxt", t));
			return t;
		}
		Button Btn(string name, Transform parent, Action click)
		{
			Button b = Build.Obj<Button>(name, parent);
			b.gameObject.AddComponent<Image>();
			if (click != null) b.onClick.AddListener(() => click());
			return b;
		}
		map.Set("canvasPanel", canvas.GetComponent<RectTransform>());

		// The purse and the games: locked buttons with hidden names until setGames opens them.
		map.Set("gold", Build.Text("gold", c)).Set("cristal", Build.Text("cristal", c));
		var games = new Button[5];
		var gamesTxt = new Text[5];
		for (int i = 0; i < games.Length; i++)
		{
			int n = i;
			games[i] = Btn("game" + i, c, () => map.StartGame(n));
			games[i].interactable = false;
			gamesTxt[i] = Label("name", games[i].transform, "gamemap_game" + (i + 1));
			gamesTxt[i].enabled = false;
		}
		map.Set("games", games).Set("gamesTxt", gamesTxt);

		// The dungeon: two closed doors (shaking while "notyet"), the open doors with their sound, the effects.
		Button dungeon = Btn("dungeon", c, null);
		dungeon.onClick.AddListener(map.goDungeon);
		dungeon.onClick.AddListener(() => map.StartGame(5));
		dungeon.gameObject.AddComponent<Animator>().enabled = false;
		Label("name", dungeon.transform, "gamemap_dungeon");
		var door = new Animator[2];
		var openDoor = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			door[i] = Build.Obj<Animator>("door" + i, dungeon.transform);
			openDoor[i] = Build.Hidden("openDoor" + i, dungeon.transform);
		}
		AudioSource doorSound = openDoor[0].AddComponent<AudioSource>();
		doorSound.clip = new AudioClip("Sound/Gamemap_DoorOpen");
		doorSound.playOnAwake = false;
		doorSound.enabled = false;
		openDoor[0].AddComponent<SoundSettings>();
		GameObject notyet = Build.Hidden("NotyetMsg", c);
		Label("text", notyet.transform, "gamemap_notyet");
		map.Set("dungeon", dungeon).Set("door", door).Set("openDoor", openDoor).Set("NotyetMsg", notyet)
			.Set("firstOpenEff", Build.Hidden("firstOpenEff", dungeon.transform)).Set("OpenEff", Build.Hidden("OpenEff", dungeon.transform));

		// The message box: the lucky goblin, a game's hunts all cleared, the ad-count rewards.
		GameObject message = Build.Hidden("message", c);
		GameObject goblinMsg = Build.Hidden("goblinMsg", message.transform);
		Text goblinInfo = Build.Text("goblin_info", goblinMsg.transform);
		goblinInfo.enabled = false;
		map.Set("message", message).Set("goblinMsg", goblinMsg)
			.Set("goblin_first", Label("goblin_first", goblinMsg.transform, "luckygoblin_first_txt")).Set("goblin_info", goblinInfo);
		GameObject huntClearMsg = Build.Hidden("huntClearMsg", message.transform);
		map.Set("huntClearMsg", huntClearMsg).Set("huntclear", Build.Text("huntclear", huntClearMsg.transform));
		GameObject adcountMsg = Build.Hidden("adcountMsg", message.transform);
		var adImgs = new Image[4];
		for (int i = 0; i < adImgs.Length; i++)
		{
			adImgs[i] = Build.Obj<Image>("adImg" + i, adcountMsg.transform);
			adImgs[i].color = new Color32(80, 80, 80, 255);
		}
		map.Set("adcountMsg", adcountMsg).Set("adcountOver", Build.Text("adcountOver", adcountMsg.transform)).Set("adImgs", adImgs);

		// Panels the map opens: credits (after the final clear), the exit dialog, a gift, the warning cloud.
		GameObject credit = Build.Hidden("credit", c);
		Btn("endingBtn", credit.transform, () => map.StartSceneByBottom(6));
		GameObject exitDialog = Build.Hidden("exitDialog", c);
		Btn("yes", exitDialog.transform, map.quitGame);
		Btn("no", exitDialog.transform, map.noQuitGame);
		GameObject service = Build.Hidden("servicePanel", c);
		map.Set("credit", credit).Set("exitDialog", exitDialog).Set("servicePanel", service)
			.Set("whatTxt", Build.Text("whatTxt", service.transform)).Set("howCryTxt", Build.Text("howCryTxt", service.transform))
			.Set("testText", Build.Text("testText", service.transform)).Set("waringCloudObj", Build.Hidden("waringCloudObj", c));

		// The quest board: its controller stays active; the panel opens from the quest button.
		GameObject questPanel = Build.Hidden("QuestPanel", c);
		Label("title", questPanel.transform, "gamemap_quest");
		var tabs = new List<GameObject>();
		var tabImgs = new List<Image>();
		QuestController quest = Build.Obj<QuestController>("QuestController", c);
		for (int i = 0; i < 4; i++)
		{
			int n = i;
			Button tab = Btn("questTab" + i, questPanel.transform, () => quest.gameBtnClick(n));
			tab.interactable = false;
			tab.GetComponent<Image>().color = new Color32(80, 80, 80, 255);
			tabs.Add(tab.gameObject);
			tabImgs.Add(tab.GetComponent<Image>());
		}
		GameObject contents = Build.Obj("QuestContents", questPanel.transform);
		Btn("close", questPanel.transform, () => questPanel.SetActive(false));
		quest.Set("QuestContents", contents.MakeRect()).Set("gameBtns", tabs).Set("gameImg", tabImgs);
		map.Set("QuestPanel", questPanel);

		// The bottom menu; the quest button carries the "a quest is claimable" mark.
		Button heroes = Btn("heroesBtn", c, () => map.StartSceneByBottom(3));
		Button shop = Btn("shopBtn", c, () => map.StartSceneByBottom(4));
		Button avility = Btn("avilityBtn", c, () => map.StartSceneByBottom(5));
		Button questBtn = Btn("questBtn", c, () => questPanel.SetActive(true));
		questBtn.onClick.AddListener(map.tutorialQuestClick);
		GameObject complete = Build.Hidden("QuestComplete", questBtn.transform);
		Build.Text("mark", complete.transform, "!");
		quest.Set("QuestComplete", complete);

		// Options: the controller stays active; each setting has an on [0] and an off [1] mark in the panel.
		GameObject optionPanel = Build.Hidden("optionPanel", c);
		Btn("optionBtn", c, () => optionPanel.SetActive(true));
		Label("title", optionPanel.transform, "gamemap_option");
		OptionController option = Build.Obj<OptionController>("OptionController", c);
		foreach (string row in new[] { "sound", "music", "dmg", "low" })
		{
			Transform r = Build.Obj(row, optionPanel.transform).transform;
			option.Set(row, new[] { Build.Text("on", r, "ON").gameObject, Build.Text("off", r, "OFF").gameObject });
		}
		Dropdown drop = Build.Obj<Dropdown>("langDrop", optionPanel.transform);
		foreach (string l in new[] { "한국어", "中文", "日本語", "English" }) drop.options.Add(new Dropdown.OptionData(l));
		drop.onValueChanged.AddListener(option.SetDropdownIndex);
		option.Set("langDrop", drop).Set("googleBoard", Build.Obj("googleBoard", optionPanel.transform))
			.Set("otherBoard", Build.Obj("otherBoard", optionPanel.transform)).Set("cafe", Build.Obj("cafe", optionPanel.transform));
		Btn("close", optionPanel.transform, () => optionPanel.SetActive(false));

		// Tips: the panel opens from the options; the first 45 tips are the normal tab, the rest the dungeon's.
		GameObject tipPanel = Build.Hidden("tipPanel", c);
		Btn("tipBtn", optionPanel.transform, () => tipPanel.SetActive(true));
		Label("title", tipPanel.transform, "gamemap_tip");
		TipController tips = tipPanel.AddComponent<TipController>();
		tips.Set("normalTipCnt", 45).Set("content", Build.Obj("content", tipPanel.transform).MakeRect());
		Btn("normalTab", tipPanel.transform, () => tips.clickNormalTab(true));
		Btn("dungeonTab", tipPanel.transform, () => tips.clickNormalTab(false));
		Btn("close", tipPanel.transform, () => tipPanel.SetActive(false));

		// The store's newer version.
		GameObject versionPanel = Build.Hidden("VersionPanel", c);
		Label("text", versionPanel.transform, "gamemap_newversion");
		Btn("update", versionPanel.transform, version.goToUpdate);
		version.Set("VersionPanel", versionPanel);

		// The tutorial: panel, pointer and the buttons it unlocks one at a time (heroes, shop, ability, quest, game 1).
		GameObject tutoBg = Build.Hidden("tutoBg", c);
		GameObject tutoPanel = Build.Hidden("tutoPanel", c);
		Image tutoImg = Build.Obj<Image>("tuto_img", tutoPanel.transform);
		tutoImg.gameObject.SetActive(false);
		Btn("next", tutoPanel.transform, tuto.nextStep);
		GameObject point = Build.Hidden("pointObj", c);
		tuto.Set("tutoBg", tutoBg).Set("tutoPanel", tutoPanel).Set("tuto_img", tutoImg).Set("pointObj", point.MakeRect())
			.Set("tuto_describe", Build.Text("tuto_describe", tutoPanel.transform)).Set("tuto_btn", Build.Text("tuto_btn", tutoPanel.transform))
			.Set("interactibles", new List<Button> { heroes, shop, avility, questBtn, games[0] });

		map.Set("texts", texts.ToArray());
		// The cloud record is saved and loaded here: its load ends by opening the map's loading screen.
		Services(c);
	}
}

public static partial class Prefabs
{
	/// <summary>One quest of the board: its picture, texts, the claim button and the cleared mark and effect.</summary>
	[Prefab("QuestItemPanel")]
	static GameObject QuestItemPanel(string path)
	{
		var go = new GameObject("QuestItemPanel");
		go.MakeRect();
		go.AddComponent<UnityEngine.UI.Image>();
		QuestItemController item = go.AddComponent<QuestItemController>();
		GameObject clearTxt = Build.Hidden("ClearTxt", go.transform);
		Build.Text("text", clearTxt.transform, "CLEAR");
		Button claim = Build.Obj<Button>("ClearBtn", go.transform);
		claim.onClick.AddListener(item.ClearQuest);
		item.Set("ClearTxt", clearTxt).Set("ClearBtn", claim.gameObject).Set("ClearEff", Build.Hidden("ClearEff", go.transform));
		return go;
	}

	/// <summary>One tip of the tips panel: its text.</summary>
	[Prefab("Tip")]
	static GameObject Tip(string path)
	{
		if (!path.Equals("Tip", StringComparison.OrdinalIgnoreCase)) return null;
		var go = new GameObject("Tip");
		go.MakeRect();
		go.AddComponent<TipItemController>();
		return go;
	}
}
