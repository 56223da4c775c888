// The dungeon: a floor of game_5 in the battle scene, its clear, the legend summon, the next floor, repeats and leaving.
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class DungeonTests
{
	/// <summary>Floor `floor` with two long-range heroes at the level cap, made strong through the summon bonus.</summary>
	static GameController Floor(int floor, Action prefs)
	{
		return BattleTests.Enter(5, floor, 100000, () =>
		{
			ObscuredPrefs.SetInt("GameLv5_stage", 1);
			ObscuredPrefs.SetFloat("summonbonus", 100000f);
			ObscuredPrefs.SetInt("gamespeed", 3);
			prefs?.Invoke();
		}, "noob_magition", "noob_archer");
	}

	static void Cleared(GameController game) { BattleTests.Until(() => game.DungeonPanel.activeSelf, 40); }

	[Fact]
	public void FloorClearGoesDeeperAndAFailedRollOffersAPaidRetry()
	{
		// A boss floor keeps the normal timers; another floor has the dungeon's shorter ones.
		GameController game = Floor(30, null);
		Assert.True(game.bossSpawnEff.activeSelf);
		Assert.Equal(10, game.repeatTime);

		game = Floor(1, () =>
		{
			ObscuredPrefs.SetFloat("legendrate", 0f);
			ObscuredPrefs.SetLong("lgold", 10000000);
			ObscuredPrefs.SetInt("goliath_overLv", 60);
		});
		Assert.Equal(5, game.repeatTime);
		Assert.Equal("Dungeon floor 1 starts soon!", game.myCanvs.timeMsg.text);
		Cleared(game);
		Assert.False(game.stageClearDialog.gameObject.activeSelf);
		Assert.Equal(2, ObscuredPrefs.GetInt("GameLv5_stage"));
		Assert.Equal(0.005f, ObscuredPrefs.GetFloat("legendrate"));
		DungeonClearController floor = game.DungeonPanel.GetComponent<DungeonClearController>();
		Assert.Equal("Floor 2", floor.nextFloorTxt.text);
		Assert.Equal(new[] { "princess", "dracolar" }, floor.LegnedHeroes);

		Play.Wait(2.1f);
		Assert.Equal("No legend hero this time...", floor.heroName.text);
		Assert.True(floor.reSummonPanel.activeSelf);
		Assert.True(floor.resummonGoldBtn.interactable);
		Assert.False(floor.resummonCryBtn.interactable);
		long gold = game.gold;
		Play.Do("call DungeonClearController.tryLegendSummon false");
		Assert.Equal(gold - 10000000, ObscuredPrefs.GetLong("lgold"));
		Assert.Equal("No legend hero this time...", floor.heroName.text);
		// The gold left is short of another retry: a tap pays nothing and rolls nothing.
		ObscuredPrefs.SetFloat("legendrate", 100f);
		Play.Do("call DungeonClearController.tryLegendSummon false");
		Assert.Equal(gold - 10000000, ObscuredPrefs.GetLong("lgold"));
		Assert.Equal("No legend hero this time...", floor.heroName.text);
		ObscuredPrefs.SetFloat("legendrate", 0f);

		// With crystals earned since, the next floor's failed roll offers the crystal retry.
		game.addcristal(3000);
		Play.Do("call GameController.startNextFloor true");
		Cleared(game);
		Play.Wait(2.1f);
		Assert.True(floor.reSummonPanel.activeSelf);
		Assert.True(floor.resummonCryBtn.interactable && !floor.resummonGoldBtn.interactable);
		Play.NoErrors();
	}

	[Fact]
	public void LegendRollGivesANewHeroThenOverLevelsThenCrystalsOnceAllAreCapped()
	{
		GameController game = Floor(1, () =>
		{
			ObscuredPrefs.SetFloat("legendrate", 100f);
			ObscuredPrefs.SetLong("lcristal", 6000);
			ObscuredPrefs.SetInt("princess_overLv", 60);
			ObscuredPrefs.SetInt("dracolar_overLv", 60);
		});
		Cleared(game);
		DungeonClearController floor = game.DungeonPanel.GetComponent<DungeonClearController>();
		Play.Wait(1.1f);
		Assert.Equal("NEW", floor.heroLv.text);
		Assert.Equal(8, ObscuredPrefs.GetInt("heroCount"));
		var saved = game.PrefHeroList[7];
		Assert.Equal(("goliath", "Legend", 1560000, 8), (saved.id, saved.type, saved.exp, saved.takeIdx));
		Assert.False(string.IsNullOrEmpty(ObscuredPrefs.GetString("hero_8")));

		// A paid roll on an owned legend raises its over-level by 5 to 9, saved.
		long before = game.cristal;
		Play.Do("call DungeonClearController.tryLegendSummon true");
		Assert.Equal(before - 3000, ObscuredPrefs.GetLong("lcristal"));
		int over = ObscuredPrefs.GetInt("goliath_overLv");
		Assert.InRange(over, 5, 9);
		Assert.Equal("MAX +" + over, floor.heroLv.text);

		// With every legend at the cap a won roll pays 3,000 crystals instead.
		ObscuredPrefs.SetInt("goliath_overLv", 60);
		Play.Do("call DungeonClearController.removeMaxlvHero");
		Assert.Empty(floor.LegnedHeroes);
		long cristal = game.cristal;
		Play.Do("call DungeonClearController.tryLegendSummon true");
		Assert.Equal(cristal, (long)game.cristal);
		Assert.True(floor.crystalPanel.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void NextFloorRevivesThePartyRepeatsCountAndExitLeavesTheDungeon()
	{
		GameController game = Floor(1, () => ObscuredPrefs.SetFloat("legendrate", 0f));
		Cleared(game);
		HeroControl archer = game.heroList[1];
		archer.Damaged(int.MaxValue / 2);
		Play.Wait(1.5f);
		Assert.True(archer.isDead);
		Play.Do("call GameController.startNextFloor true");
		Assert.Equal(2, game.stage_index);
		Assert.Equal(2, ObscuredPrefs.GetInt("stage"));
		Assert.False(game.DungeonPanel.activeSelf);
		Assert.True(!archer.isDead && archer.gameObject.activeSelf && archer.getHp() == archer.getTotalHp());
		BattleTests.Until(() => game.monsterList.Count > 0, 8);
		Assert.Equal("shadow", game.monsterList[0].id);

		// With repeat on, a cleared floor is counted and played again after the countdown.
		Play.Do("call GameController.setRepeatByBtn");
		Cleared(game);
		Assert.Equal("1", game.myCanvs.clearSucces.text);
		BattleTests.Until(() => !game.DungeonPanel.activeSelf, 7);
		Assert.Equal(2, game.stage_index);
		Assert.Equal("playgame", Play.Scene);

		Play.Do("call GameController.exitBtn false");
		Assert.False(ObscuredPrefs.GetBool("isdungeon"));
		Play.Until("loading", 1);
		Assert.Equal("gamemap", LoadingController.sceneName);
		Play.NoErrors();
	}
}
