// Scene builder for the battle ("playgame"): the field with its hero points and monster spawn, the battle canvas
// (hero panels, skill buttons, counters, the clear, game-over, pause and dungeon dialogs) and the controllers, made
// in the order their Start must run: set bonuses, then the game, then speed and auto skill.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	[Scene("playgame")]
	static void PlayGame()
	{
		Prefabs.ListBattleFolders();
		Build.Camera();
		Build.Obj<AudioSource>("bgm");
		GameObject canvas = Build.Canvas();
		Transform ui = canvas.transform;
		CanvasControl view = canvas.AddComponent<CanvasControl>();

		// The hero panels: level, picture (its sprite names the hero for selectHero), hp and exp bars, two skill
		// buttons per hero.
		view.Length("heroLevels", 4).Length("heroSnaps", 4).Length("heroHp", 4).Length("heroExp", 4).Length("heroDamaged", 4)
			.Length("heroSelect", 4).Length("herosSkill_bg", 8).Length("heroSkillEff", 8)
			.Length("autoskillOnOff", 2).Length("repeatOnOff", 2).Length("icemanOnOff", 2);
		view.heroSelect_bg = Enumerable.Range(0, 4).Select(i => Build.Hidden("heroSelect_bg" + i, ui)).ToList();
		view.herosSkill = Enumerable.Range(0, 8).Select(i =>
		{
			Button b = Build.Obj<Button>("herosSkill" + i, ui);
			b.gameObject.AddComponent<Image>();
			b.gameObject.AddComponent<SkillInfo>().Set("mBtn", b).Set("index", i).Set("desCribe", Build.Hidden("desCribe", b.transform));
			return b;
		}).ToList();
		view.timePanel = Build.Hidden("timePanel", ui);
		view.timeMobImgs = Enumerable.Range(0, 3).Select(i => Build.Hidden("timeMobImgs" + i, ui)).ToArray();
		view.isnotVip = Build.Hidden("isnotVip", ui);
		view.sleepmodePanel = Build.Hidden("sleepmodePanel", ui);
		view.MessagePanel = Build.Obj("MessagePanel", ui).transform;

		// The dialogs open over the field on otherCanvas.
		GameObject other = Build.Hidden("otherCanvas", ui);
		PlayDialogController clear = Build.Obj<PlayDialogController>("stageClearDialog", other.transform);
		clear.gameObject.SetActive(false);
		clear.cleared = Build.Hidden("cleared", clear.transform);
		GameObject gameOver = Build.Hidden("gameOverDialog", other.transform);
		GameObject exit = Build.Hidden("exitDialog", other.transform);
		GameObject dungeon = Build.Hidden("DungeonPanel", other.transform);
		DungeonClearController floor = dungeon.AddComponent<DungeonClearController>();
		floor.Set("mAnimator", dungeon.AddComponent<Animator>()).Set("LegnedHeroes", LegendIds())
			.Set("reSummonPanel", Build.Hidden("reSummonPanel", dungeon.transform)).Set("crystalPanel", Build.Hidden("crystalPanel", dungeon.transform));

		MonsterInfoController info = Build.Obj<MonsterInfoController>("monsterInfo", ui).Length("hpImg", 3);
		info.incArmorPanel = Build.Hidden("incArmorPanel", info.transform);
		info.gameObject.SetActive(false);
		BossInfoController boss = Build.Obj<BossInfoController>("bossInfo", ui);

		// The field: where heroes stand (Start places them from the saved positions), where monsters come in,
		// the pools, the six game backgrounds.
		Transform spawn = Build.Obj("spawnPoint").transform;
		spawn.position = new Vector3(-1.9f, 3.1f, 0.5f); // the monster path's depth (Prefabs.MonsterPath)
		GameObject pool = Build.Obj("inintObjects");
		GameObject mobs = Build.Obj("inintMobsObj");
		GameObject maps = Build.Obj("gameMaps");

		// Start order: set bonuses, the game, then what reads the game.
		Build.Obj<GamePlayMoaController>("GamePlayMoaController");
		GameObject tutoPanel = Build.Hidden("tutoPanel", ui);
		Build.Obj<TutorialController>("TutorialController", ui).Set("tutoBg", Build.Hidden("tutoBg", ui)).Set("tutoPanel", tutoPanel)
			.Set("tuto_describe", Build.Text("tuto_describe", tutoPanel.transform)).Set("tuto_btn", Build.Text("tuto_btn", tutoPanel.transform))
			.Set("pointObj", Build.Hidden("pointObj", ui).MakeRect());
		Build.Obj<MyHeroes>("MyHeroes");
		Build.Obj<Items>("Items");
		Build.Obj<ItemSetController>("ItemSetController");
		Build.Obj<MonsterShareSkillController>("MonsterShareSkillController");
		GameController game = Build.Obj<GameController>("GameController");
		game.Set("mainCamera", Camera.main).Set("playBgm", Host.Named("bgm").GetComponent<AudioSource>())
			.Set("inintObjects", pool).Set("inintMobsObj", mobs).Set("spawnPoint", spawn).Set("myCanvs", view)
			.Set("otherCanvas", other).Set("stageClearDialog", clear).Set("gameOverDialog", gameOver).Set("exitDialog", exit)
			.Set("DungeonPanel", dungeon).Set("monsterInfo", info).Set("bossInfo", boss)
			.Set("repeatStage", Build.Text("repeatStage", ui)).Set("itemPanel", Build.Obj("itemPanel", ui).transform)
			.Set("heroDeadSound", Build.Obj<AudioSource>("heroDeadSound", game.transform))
			.Set("gameMaps", Enumerable.Range(0, 6).Select(i => Build.Hidden("gameMap" + i, maps.transform)).ToArray());
		game.repeatStage.gameObject.SetActive(false);
		game.heroDeadSound.gameObject.SetActive(false);
		foreach (string hidden in new[] { "bossApeaer", "bossSpawnEff", "selectMobArrow" })
			game.Set(hidden, Build.Hidden(hidden, game.transform));
		GameObject speeds = Build.Obj("GameSpeedControl");
		speeds.AddComponent<GameSpeedControl>().gameSpeed = Enumerable.Range(1, 5).Select(i =>
		{
			Button b = Build.Obj<Button>("speed" + i, speeds.transform);
			b.gameObject.AddComponent<Image>();
			return b.gameObject;
		}).ToArray();
		Build.Obj<AutoSkillController>("AutoSkillController");
		Services(ui);
	}

	/// <summary>The platform services (sign-in, achievements, scores, the cloud record) and their panels; the wiring
	/// gives the saving text.</summary>
	static void Services(Transform ui)
	{
		GamePlayController services = Build.Obj<GamePlayController>("GamePlayController");
		services.heroNameLists = AllHeroIds();
		services.cloudPanel = Build.Hidden("cloudPanel", ui);
		services.icloudPanel = Build.Hidden("icloudPanel", ui);
	}

	/// <summary>The hero ids of Hero.xml, by group when one is given.</summary>
	static List<string> HeroIds(string group)
	{
		var doc = new XmlDocument();
		doc.LoadXml(Resources.Load<TextAsset>("XML/Hero").text);
		return doc.SelectNodes(group == null ? "/Heroes/*/Unit" : "/Heroes/" + group + "/Unit").Cast<XmlNode>()
			.Select(n => n.Attributes["id"].Value).ToList();
	}
	static List<string> LegendIds() { return HeroIds("Legend"); }
	static List<string> AllHeroIds() { return HeroIds(null); }
}
