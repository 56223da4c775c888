// The battle ("playgame"): a stage from its start to its clear or game over, its controls and its services.
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>A fresh start to the title, then the party (hero_1.. records with ongame, as the stage screen saves them) and the
	/// stage entered as the stage screen enters it: nowGameLv, stage, isdungeon, tutorials done.</summary>
	internal static GameController Enter(int game, int stage, int exp, Action prefs, params string[] heroes)
	{
		Play.Fresh();
		Play.Until("begin", 3);
		Play.Wait(0.1f);
		var records = new GameObject("records").AddComponent<MyHeroes>();
		for (int i = 0; i < heroes.Length; i++)
		{
			records.PrefHeroList.Add(new MyHeroes.HeroInfo { id = heroes[i], type = "Normal", ongame = true, onGameidx = i, takeIdx = i, exp = exp, weapon = "0", shield = "0", boots = "0", ring = "0" });
			records.Save("hero_" + (i + 1), i);
		}
		UnityEngine.Object.Destroy(records.gameObject);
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
		Assert.DoesNotContain(Engine.Errors, e => !e.StackTrace.Contains("HeroSkill") && !e.StackTrace.Contains("setPassiveEffect"));
	}
}
