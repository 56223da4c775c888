// Scene builder for "stages" (the stage list or dungeon floors of a game, the party of four and the hero list) and
// the prefabs only it loads: stageInfo (one stage button) and stages_HeroBox (one hero of the list).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>Dungeon boss cards: the boss floors of game_5 and the boss met there.</summary>
	static readonly (int floor, string boss)[] DungeonBosses = { (30, "boss_druid"), (40, "boss_realskeletonking"), (50, "boss_babydevil"), (60, "boss_masterdevil") };

	/// <summary>Default places of the four party heroes on the position map (the first launch writes the same).</summary>
	static readonly Vector3[] PartyPositions = { new Vector3(-1f, 0f, 1f), new Vector3(-0.3f, 0f, 1f), new Vector3(0.3f, 0f, 1f), new Vector3(1f, 0f, 1f) };

	/// <summary>The stage list (or dungeon floors), the party slots, the hero list and the party position map.
	/// Start order: PositionController before StageController; the boss cards start when the dungeon panel opens.</summary>
	[Scene("stages")]
	static void Stages()
	{
		Build.Camera();
		GameObject canvas = Build.Canvas();
		Transform ui = Build.Obj("canvasPanel", canvas).MakeRect().transform;

		// The party: four slots showing the empty picture until a hero is placed (Button#1..#4 of the scene).
		var nonHero = Build.Sprite("nonHeroImg");
		var party = new Image[4];
		var partyButtons = new Button[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject slot = Build.Obj("party" + i, ui);
			party[i] = slot.AddComponent<Image>();
			party[i].sprite = nonHero;
			partyButtons[i] = slot.AddComponent<Button>();
		}
		GameObject stagePanel = Build.Hidden("StagePanel", ui);
		RectTransform stageContents = Build.Obj("stageContents", stagePanel).MakeRect();
		GameObject dungeonPanel = Build.Hidden("DungeonPanel", ui);
		Button bossBtn = Build.Obj<Button>("dungeonBossBtn", dungeonPanel);
		Text floorTxt = Build.Text("dungeonMaxFloorTxt", dungeonPanel.transform);
		Button firstBtn = Build.Obj<Button>("firstFloorBtn", dungeonPanel);
		Button lastBtn = Build.Obj<Button>("maxFloorBtn", dungeonPanel);
		var arrows = new SelectFloorController[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject arrow = Build.Obj(i == 0 ? "floorDown" : "floorUp", dungeonPanel);
			arrow.AddComponent<BoxCollider2D>();
			Image img = arrow.AddComponent<Image>();
			arrows[i] = arrow.AddComponent<SelectFloorController>().Set("isNext", i == 1).Set("mImg", img)
				.Set("upImg", Build.Sprite("floor_up")).Set("downImg", Build.Sprite("floor_down"));
		}
		Transform floorList = Build.Obj("floorList", dungeonPanel).transform;
		var floors = new System.Collections.Generic.List<Button>();
		for (int i = 0; i < 60; i++)
		{
			Button floor = Build.Obj<Button>("floor" + (i + 1), floorList);
			floor.interactable = false;
			Build.Text("floorNo", floor.transform, (i + 1) + "F");
			floors.Add(floor);
		}
		GameObject bossPanel = Build.Hidden("bossPanel", dungeonPanel.transform);
		var bossCards = new Button[DungeonBosses.Length];
		for (int i = 0; i < DungeonBosses.Length; i++)
		{
			GameObject card = Build.Obj("bossStage" + DungeonBosses[i].floor, bossPanel);
			bossCards[i] = card.AddComponent<Button>();
			Image img = Build.Obj<Image>("bossImg", card);
			img.sprite = Build.Sprite(DungeonBosses[i].boss);
			var markers = new GameObject[3];
			for (int m = 0; m < markers.Length; m++) markers[m] = Build.Hidden("floorMark" + m, card.transform);
			card.AddComponent<BossStageInfo>().Set("bossImg", img).Set("floors", markers)
				.Set("bossName", DungeonBosses[i].boss).Set("minStage", DungeonBosses[i].floor);
		}
		RectTransform heroContents = Build.Obj("heroContents", ui).MakeRect();
		GameObject arrowPanel = Build.Hidden("PartyArrowPanel", ui);
		Text playText = Build.Text("playBtnText", ui);
		GameObject startBtn = Build.Hidden("startStageBtn", ui);
		Button start = startBtn.AddComponent<Button>();
		Build.Text("startText", startBtn.transform, "GO");
		Button exit = Build.Obj<Button>("exitBtn", ui);
		Button repeatBtn = Build.Obj<Button>("repeatBtn", ui);
		var repeat = new[] { Build.Hidden("repeat_on", repeatBtn.transform), Build.Hidden("repeat_off", repeatBtn.transform) };
		Build.Text("on", repeat[0].transform, "Repeat ON");
		Build.Text("off", repeat[1].transform, "Repeat OFF");
		GameObject adcnt = Build.Hidden("repeatAdcnt", ui);
		Text adCnt = Build.Text("adCntTxt", adcnt.transform);

		// The tutorial panel and the party set bonus.
		GameObject tutoBg = Build.Hidden("tutoBg", ui);
		GameObject tutoPanel = Build.Hidden("tutoPanel", ui);
		Button tutoNext = Build.Obj<Button>("tuto_btn", tutoPanel);
		Text tutoBtnTxt = tutoNext.gameObject.AddComponent<Text>();
		Text tutoTxt = Build.Text("tuto_describe", tutoPanel.transform);
		GameObject pointObj = Build.Hidden("pointObj", ui);
		pointObj.MakeRect();
		Transform moa = Build.Obj("moaBonus", ui).transform;
		Button bonusBtn = Build.Obj<Button>("BonusBtn", moa);
		Text bonusTxt = Build.Text("BonusText", bonusBtn.transform, "SET BONUS");
		Outline outline = bonusTxt.gameObject.AddComponent<Outline>();
		outline.enabled = false;
		bonusBtn.interactable = false;
		Button next = Build.Obj<Button>("nextInfo", moa);
		Button before = Build.Obj<Button>("beforeInfo", moa);
		string[] rows = { "atk", "hp", "armor", "atkspeed", "movespeed", "cooltime", "magic" };

		// The party position map: one map per game, and the four party heroes dragged on it.
		PositionController position = Build.Obj<PositionController>("PositionController");
		var maps = new GameObject[6];
		for (int i = 0; i < maps.Length; i++) maps[i] = Build.Hidden("map" + i, position.transform);
		var partyImgs = new Image[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject hero = Build.Obj("heroPos" + i, position.transform);
			hero.transform.position = PartyPositions[i];
			partyImgs[i] = hero.AddComponent<Image>();
			partyImgs[i].sprite = nonHero;
			hero.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
			hero.AddComponent<TouchController>().Set("partyIdx", i).Set("party", hero);
		}
		position.Set("maps", maps).Set("partyImgs", partyImgs).Set("resetPos", (Vector3[])PartyPositions.Clone());

		TutorialController tutorial = Build.Obj<TutorialController>("TutorialController");
		tutorial.Set("tutoBg", tutoBg).Set("tutoPanel", tutoPanel).Set("tuto_describe", tutoTxt).Set("tuto_btn", tutoBtnTxt)
			.Set("pointObj", pointObj.GetComponent<RectTransform>())
			.Set("interactibles", new System.Collections.Generic.List<Button> { start, exit });
		MoaBonusController bonus = Build.Obj<MoaBonusController>("MoaBonusController");
		bonus.Set("BonusBtn", bonusBtn).Set("outline", outline).Set("BonusText", bonusTxt).Set("nextInfo", next).Set("beforeInfo", before)
			.Set("setName", Build.Text("setName", moa)).Set("BonusOn", Build.Hidden("BonusOn", moa));
		foreach (string row in rows)
		{
			GameObject r = Build.Hidden(row, moa);
			bonus.Set(row, r).Set(row + "_txt", Build.Text(row + "_txt", r.transform));
		}
		ItemSetController itemSets = Build.Obj<ItemSetController>("ItemSetController");

		StageController stage = Build.Obj<StageController>("StageController");
		stage.Set("partyBtn", party).Set("nonHeroImg", nonHero).Set("heroContents", heroContents).Set("stageContents", stageContents)
			.Set("PartyArrowPanel", arrowPanel).Set("playBtnText", playText).Set("startStageBtn", startBtn).Set("exitBtn", exit)
			.Set("canvasPanel", ui.GetComponent<RectTransform>()).Set("repeatBtn", repeatBtn).Set("repeat", repeat)
			.Set("adCntTxt", adCnt).Set("repeatAdcnt", adcnt).Set("legendTabBtn", Build.Hidden("legendTabBtn", ui))
			.Set("StagePanel", stagePanel).Set("DungeonPanel", dungeonPanel).Set("dungeonMaxFloorTxt", floorTxt)
			.Set("dungeonBossBtn", bossBtn).Set("floors", floors).Set("itemSetController", itemSets);
		stage.Set("gold", Build.Text("gold", ui)).Set("cristal", Build.Text("cristal", ui));

		// What the buttons call, as their inspectors would hold it.
		for (int i = 0; i < 4; i++)
		{
			int slot = i;
			Image img = party[i];
			partyButtons[i].onClick.AddListener(() => stage.setHeroToParty(slot));
			partyButtons[i].onClick.AddListener(() => bonus.CheckHeroSet(img));
		}
		start.onClick.AddListener(stage.startGamePlay);
		exit.onClick.AddListener(() => stage.returnTotheGameMap("gamemap"));
		repeatBtn.onClick.AddListener(() => stage.setOption("isrepeat"));
		firstBtn.onClick.AddListener(() => stage.goDungeonFloor(true));
		lastBtn.onClick.AddListener(() => stage.goDungeonFloor(false));
		for (int i = 0; i < floors.Count; i++)
		{
			int n = i + 1;
			floors[i].onClick.AddListener(() => stage.selectDungeonFloor(n));
		}
		bossBtn.onClick.AddListener(() => bossPanel.SetActive(true));
		for (int i = 0; i < bossCards.Length; i++)
		{
			int floor = DungeonBosses[i].floor;
			bossCards[i].onClick.AddListener(() => stage.selectBossStage(floor));
		}
		tutoNext.onClick.AddListener(tutorial.nextStep);
		bonusBtn.onClick.AddListener(bonus.showMoaBonus);
		next.onClick.AddListener(bonus.Next);
		before.onClick.AddListener(bonus.Before);
	}
}

public static partial class Prefabs
{
	/// <summary>One stage button of the list: its number, the marks (normal, chief, boss) and the selection frame.</summary>
	[Prefab("stageInfo")]
	static GameObject StageInfoBox(string path)
	{
		var go = new GameObject("stageInfo");
		go.MakeRect();
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		StageInfo info = go.AddComponent<StageInfo>();
		info.Set("stageNo", Build.Text("stageNo", go.transform));
		info.Set("selected", Build.Hidden("selected", go.transform)).Set("normal", Build.Hidden("normal", go.transform));
		GameObject chief = Build.Hidden("cheif", go.transform);
		Build.Text("mark", chief.transform, "CHIEF");
		GameObject boss = Build.Hidden("boss", go.transform);
		Build.Text("mark", boss.transform, "BOSS");
		Build.Text("mark", info.selected.transform, "SELECTED");
		info.Set("cheif", chief).Set("boss", boss);
		button.onClick.AddListener(info.selectedStage);
		return go;
	}

	/// <summary>One hero of the stage list: icon, name, level (its SpawnedHeroInfo colours the outline at max level),
	/// exp, hp, dps, attack type and the "in the party" panel; a tap selects the hero for a party slot.</summary>
	[Prefab("stages_HeroBox")]
	static GameObject StageHeroBox(string path)
	{
		var go = new GameObject("stages_HeroBox");
		go.MakeRect();
		Image bg = go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		StageBoxController box = go.AddComponent<StageBoxController>();
		Image icon = Build.Obj<Image>("heroIcon", go);
		Text level = Build.Text("heroLevel", go.transform);
		level.gameObject.AddComponent<Outline>();
		SpawnedHeroInfo shine = level.gameObject.AddComponent<SpawnedHeroInfo>();
		shine.Set("info", level).Set("heroImg", icon);
		shine.enabled = false;
		GameObject onGame = Build.Hidden("onGamePanel", go.transform);
		Build.Text("mark", onGame.transform, "PARTY");
		box.Set("btnBg", bg).Set("heroIcon", icon).Set("heroLevel", level).Set("onGamePanel", onGame);
		foreach (string t in new[] { "heroName", "expTxt", "hpTxt", "dpsTxt", "atkType" })
			box.Set(t, Build.Text(t, go.transform));
		button.onClick.AddListener(box.clickHeroToParty);
		return go;
	}
}
