// The battle ("playgame"): a stage from its start to its clear or game over, its controls and its services.
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>A fresh start to the title, then the party (hero_1.. records with ongame, as the stage screen saves them;
	/// "Type/id" or a Normal hero's id) and the
	/// stage entered as the stage screen enters it: nowGameLv, stage, isdungeon, tutorials done.</summary>
	internal static GameController Enter(int game, int stage, int exp, Action prefs, params string[] heroes)
	{
		Play.Fresh();
		Play.Until("begin", 3);
		Play.Wait(0.1f);
		Play.Party(exp, heroes);
		foreach (string t in new[] { "tuto_play", "tuto_play2", "tuto_skill", "tuto_heroes", "tuto_playdungeon1", "tuto_playdungeon2" }) ObscuredPrefs.SetBool(t, true);
		ObscuredPrefs.SetInt("nowGameLv", game);
		ObscuredPrefs.SetInt("stage", stage);
		ObscuredPrefs.SetBool("isdungeon", game == 5);
		prefs?.Invoke();
		Engine.LoadScene("playgame");
		Play.Wait(0.1f);
		return Play.Get<GameController>();
	}

	/// <summary>Plays frames until the condition holds, at most the given seconds of frames.</summary>
	internal static void Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++) Engine.Frame();
		Assert.True(done(), "not reached in " + seconds + " s");
	}

	static int HeroExp(string key)
	{
		var probe = new GameObject("probe").AddComponent<MyHeroes>();
		probe.Load(key);
		return probe.PrefHeroList[0].exp;
	}

	[Fact]
	public void StageOfGameZeroPlaysToItsFirstClearAndTheNext()
	{
		PlayGamesPlatform.scores.Clear();
		GameController game = Enter(0, 1, 0, () => ObscuredPrefs.SetInt("interstital_count", 2), "noob_knight", "noob_magition");
		Play.Do("call GameSpeedControl.setTimeSpeed 3");
		Assert.Equal(new Vector3(-1.2f, 1f, 1f), game.heroList[0].transform.position);
		Until(() => game.stageClearDialog.gameObject.activeSelf, 40);

		// Three rounds of three: the kills, the gold and exp they gave, the first-clear reward, all saved.
		PlayDialogController clear = game.stageClearDialog;
		Assert.Equal("9", clear.normalMob.text);
		Assert.Equal("45", clear.earnGold.text);
		Assert.Equal("180", clear.earnExp.text);
		Assert.Equal("100", clear.clearGold.text);
		Assert.Equal("3", clear.clearCri.text);
		Assert.Equal(145, ObscuredPrefs.GetLong("lgold"));
		Assert.Equal(3, ObscuredPrefs.GetLong("lcristal"));
		Assert.Equal(9, ObscuredPrefs.GetInt("killednormal"));
		Assert.Equal(2, ObscuredPrefs.GetInt("GameLv0_stage"));
		Assert.True(ObscuredPrefs.GetBool("GameLv0_stage1"));
		Assert.Equal(90, HeroExp("hero_1"));
		Assert.Equal(90, HeroExp("hero_2"));
		Assert.Contains(PlayGamesPlatform.scores, s => s.Key == "LEADERBOARD_ID_KILLS" && s.Value == 9);
		Assert.Equal(3, ObscuredPrefs.GetInt("interstital_count"));

		// The next stage, through the loading screen; the third counted clear shows an interstitial.
		Play.Do("call GameController.startAgainNextStage false");
		Assert.Equal(1, AdmobController.instance.interstitialShown);
		Assert.Equal(0, ObscuredPrefs.GetInt("interstital_count"));
		Play.Until("loading", 1);
		Play.Until("playgame", 10);
		Play.Wait(0.1f);
		Assert.Equal(2, Play.Get<GameController>().stage_index);
		Play.Do("call GameController.exitBtn false");
		Play.Until("loading", 1);
		Assert.Equal("gamemap", LoadingController.sceneName);
		Play.NoErrors();
	}

	[Fact]
	public void StageDataReadsAlikeWhereTheDecimalMarkIsAComma()
	{
		try
		{
			GameController game = Enter(0, 1, 0, () => System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"), "noob_knight");
			Until(() => game.monsterList.Count > 0, 10);
			Assert.Equal(1.5f, game.spawn_time);
			Assert.Equal((0.5f, 0.9f), (game.mMonsterStatus["round_1"].armor, game.mMonsterStatus["round_1"].moveSpeed));
			Play.NoErrors();
		}
		finally { System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture; }
	}

	[Fact]
	public void NoLivingPartyOrAFieldOverTheCountEndsInGameOverWithNothingSaved()
	{
		GameController game = Enter(0, 1, 0, null);
		Until(() => game.gameOverDialog.activeSelf, 7);
		Assert.True(game.otherCanvas.activeSelf);
		Assert.False(game.stageClearDialog.gameObject.activeSelf);

		// A knight standing out of reach of the path while more than two monsters walk it.
		game = Enter(0, 1, 0, () =>
		{
			ObscuredPrefs.SetInt("monstercount", 2);
			ObscuredPrefs.SetBool("isvip", true);
			ObscuredPrefs.SetInt("gamespeed", 5);
			ObscuredPrefs.SetVector3("heropos0", new Vector3(0f, -0.3f, 1f));
		}, "noob_knight");
		Until(() => game.countOver, 15);
		Until(() => game.gameOverDialog.activeSelf, 40);
		Assert.True(game.monsterList.Count > 2);
		Assert.Equal(0, ObscuredPrefs.GetLong("lgold"));
		Assert.Equal(0, ObscuredPrefs.GetInt("killednormal"));
		Assert.Equal(1, ObscuredPrefs.GetInt("GameLv0_stage"));
		Assert.False(ObscuredPrefs.GetBool("GameLv0_stage1"));
		Assert.Equal(0, HeroExp("hero_1"));

		Play.Do("call GameController.GameOverStageAgain");
		Play.Until("loading", 1);
		Play.Until("playgame", 10);
		Play.Wait(0.1f);
		Assert.Equal(1, Play.Get<GameController>().stage_index);
		Assert.False(Play.Get<GameController>().gameOverDialog.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void SpeedAutoSkillIcemanSleepPauseAndSelectionDoWhatTheySay()
	{
		GameController game = Enter(0, 1, 5000, null, "noob_knight", "noob_magition");
		// Speeds 4 and 5 need VIP or the ad unlock; a locked one falls back to 1.
		Play.Do("call GameSpeedControl.setTimeSpeed 4");
		Assert.Equal(1f, Time.timeScale);
		ObscuredPrefs.SetBool("ad_speed4", true);
		Play.Do("call GameSpeedControl.setTimeSpeed 4", "call GameSpeedControl.setTimeSpeed 5");
		Assert.Equal(1f, Time.timeScale);
		Play.Do("call GameSpeedControl.setTimeSpeed 4");
		Assert.Equal(4f, Time.timeScale);
		ObscuredPrefs.SetBool("isvip", true);
		Play.Do("call GameSpeedControl.setTimeSpeed 5");
		Assert.Equal(5f, Time.timeScale);
		Assert.Equal(5, ObscuredPrefs.GetInt("gamespeed"));
		Assert.True(Play.Get<GameSpeedControl>().gameSpeed[4].activeSelf);
		Assert.False(game.atkDisplay);
		Play.Do("call GameSpeedControl.setTimeSpeed 2");
		Assert.True(game.atkDisplay);

		Play.Do("call GameController.setAutoByBtn", "call GameController.setIcemanBtn");
		Assert.True(ObscuredPrefs.GetBool("autoskill") && AutoSkillController.instance.isAuto);
		Assert.True(game.myCanvs.autoskillOnOff[0].activeSelf);
		Assert.True(ObscuredPrefs.GetBool("icemanon") && game.myCanvs.icemanOnOff[0].activeSelf);
		// Auto skill casts the heroes' skills (their first skills, of level 2 at this exp) once monsters come.
		Until(() => game.heroList.All(h => h.mSkills.skillCoolLeftTime[0] > 0), 10);
		Play.Do("call GameController.setAutoByBtn", "call GameController.setIcemanBtn");
		Assert.False(AutoSkillController.instance.isAuto || ObscuredPrefs.GetBool("icemanon"));
		Assert.True(game.myCanvs.icemanOnOff[1].activeSelf);

		Play.Do("call GameController.setSleepToLowMode");
		Assert.True(game.myCanvs.sleepmodePanel.activeSelf && game.islow && ObscuredPrefs.GetBool("issleepmode"));
		Assert.Equal(15, Application.targetFrameRate);
		Play.Do("call GameController.closeSleepMode");
		Assert.False(game.myCanvs.sleepmodePanel.activeSelf || game.islow || ObscuredPrefs.GetBool("issleepmode"));

		Play.Do("call GameController.exitTopBtn");
		Assert.True(game.isPaused && game.exitDialog.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Play.Do("call GameController.goOn");
		Assert.False(game.isPaused || game.exitDialog.activeSelf);
		Assert.Equal(2f, Time.timeScale);

		// The selected hero walks to a touched point of the field; a touched monster becomes everyone's target.
		HeroControl knight = game.heroList[0];
		Play.Do("wait 1", "call GameController.selectHero heroSnaps0");
		Assert.True(knight.mMove.selected && game.myCanvs.heroSelect_bg[0].activeSelf);
		Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(0.5f, 2f, 0f));
		Play.Do(string.Format("touch {0} {1}", screen.x, screen.y), "wait 2");
		Assert.Equal(new Vector3(0.5f, 2f, 0f), knight.transform.position);
		// A tap on a UI collider on the field stops the walk, and the hero stands idle.
		var ui = new GameObject("fieldButton") { tag = "UI" };
		ui.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
		ui.transform.position = new Vector3(0f, 0.3f, 0f);
		screen = Camera.main.WorldToScreenPoint(new Vector3(-1.3f, 2.6f, 0f));
		Play.Do(string.Format("touch {0} {1}", screen.x, screen.y), "wait 0.1");
		Assert.True(knight.mAnimator.GetBool("move"));
		screen = Camera.main.WorldToScreenPoint(ui.transform.position);
		Play.Do(string.Format("touch {0} {1}", screen.x, screen.y), "wait 0.1");
		Assert.False(knight.mMove.moving || knight.mAnimator.GetBool("move"));
		Play.Do("call GameController.SelectAllHeroes");
		Assert.True(game.heroList.All(h => h.mMove.selected));
		Play.Do("call GameController.SelectAllHeroes");
		Until(() => game.monsterList.Count > 0, 8);
		MonsterControl mob = game.monsterList[0];
		screen = Camera.main.WorldToScreenPoint(mob.transform.position);
		Play.Do(string.Format("touch {0} {1}", screen.x, screen.y));
		Assert.Same(mob, FindEnemy.mainTarget);
		Assert.True(game.monsterInfo.gameObject.activeSelf);
		Assert.Equal("LV.1", game.monsterInfo.level.text);
		Play.NoErrors();
	}

	[Fact]
	public void VipRepeatCountsDownAndReplaysTheStage()
	{
		GameController game = Enter(0, 1, 0, () =>
		{
			ObscuredPrefs.SetBool("isvip", true);
			ObscuredPrefs.SetBool("isrepeat", true);
			ObscuredPrefs.SetInt("gamespeed", 3);
		}, "noob_knight", "noob_magition");
		Assert.True(game.myCanvs.repeatBtn.interactable);
		Until(() => game.stageClearDialog.gameObject.activeSelf, 40);
		Play.Wait(0.5f);
		Assert.True(game.repeatStage.gameObject.activeSelf);
		Assert.Equal(string.Format(game.repeatTxt, 9), game.repeatStage.text);
		Play.Until("loading", 10);
		Assert.Equal(1, ObscuredPrefs.GetInt("stage"));
		Assert.Equal(0, AdmobController.instance.interstitialShown);
		Play.Until("playgame", 10);
		Play.Wait(0.1f);
		Assert.Equal(1, Play.Get<GameController>().stage_index);
		Play.NoErrors();
	}

	[Fact]
	public void AKnightDraggedBesideThePathReachesTheMonsters()
	{
		// On the stage screen the knight (range 1), alone in the party, is dragged to the field's right edge, beside the monsters' walk.
		Play.Fresh();
		Play.Until("begin", 3);
		Play.Wait(0.1f);
		Play.Party(0, new[] { "noob_knight" });
		foreach (string t in new[] { "tuto_stage", "tuto_stage2", "tuto_play", "tuto_play2", "tuto_skill" }) ObscuredPrefs.SetBool(t, true);
		Engine.LoadScene("stages");
		Play.Wait(0.5f);
		Play.Do("down TouchController#1", "touch 1080 1152", "up TouchController#1");
		Assert.Equal(new Vector3(1.2f, 1f, 0), ObscuredPrefs.GetVector3("heropos0"));
		Play.Do("call StageInfo#1.selectedStage", "call StageController.startGamePlay");
		Play.Until("playgame", 5);
		Play.Wait(0.1f);
		GameController game = Play.Get<GameController>();
		Play.Do("call GameSpeedControl.setTimeSpeed 3");
		Until(() => game.killedNormal > 0, 30);
		Play.NoErrors();
	}

	[Fact]
	public void HeroSetBonusCountsEachSetAndEachNameOnce()
	{
		GameController game = Enter(0, 1, 0, null, "noob_knight", "noob_magition", "noob_archer", "noob_healer");
		GamePlayMoaController moa = GamePlayMoaController.instance;
		HeroControl knight = game.heroList[0];
		Assert.Equal(262, knight.getTotalHp());
		// Tallied again, the team still lists its one set.
		moa.setMoaHeroes();
		Assert.Single(moa.currentMoaList);
		// A second set's 5% hp raises the 262 by 5% once more, not by both sets' 10%.
		moa.addMoaBons("noob_knight", moa.currentMoaList[0]);
		Assert.Equal(275, knight.getTotalHp());

		// A second thief after the set is complete does not list it again.
		game = Enter(0, 1, 0, null, "Epic/kingoldlin", "theif", "theif");
		Assert.Single(GamePlayMoaController.instance.currentMoaList);
		Assert.Equal(5f, (float)game.heroList[0].atkPercent);
		Play.NoErrors();
	}

	[Fact]
	public void AHeroLevellingUpToTheCapGainsItsTargetGrowthOnce()
	{
		// Level 39 at 10 exp short of 40; a kill (10 exp each) takes both to the cap: target 1 + target_rate 1.
		GameController game = Enter(0, 1, 38990, () => ObscuredPrefs.SetInt("gamespeed", 3), "noob_knight", "noob_magition");
		Assert.Equal(39, game.heroList[0].getLevel());
		Until(() => game.heroList.All(h => h.getLevel() == 40), 30);
		Assert.All(game.heroList, h => Assert.Equal(2, h.getTarget()));
		Play.NoErrors();
	}
}
