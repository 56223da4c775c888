// The "stages" scene: the stage list, the party, hero sort and filter, the repeat option, dungeon floors,
// starting a battle and going back to the map, through the player's scene builder.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a fresh game through Enter, drives the "stages" scene with button presses and
/// Play.Do scripts, then checks controller fields and saved ObscuredPrefs values before calling
/// Play.NoErrors.
/// </summary>
public class StagesTests
{
	/// <summary>Past the title (the first launch wrote hero_1..hero_7), sets prefs and opens "stages".</summary>
	static StageController Enter(Action prefs = null)
	{
		Play.Fresh();
		Play.Until("begin");
		Play.Wait(0.1f);
		// The prefs callback runs after the first-launch defaults exist and before "stages" loads,
		// so anything set here replaces a default and is what the scene reads when it starts.
		prefs?.Invoke();
		Engine.LoadScene("stages");
		// The half-second wait lets the scene finish starting up before StageController.instance
		// is read.
		Play.Wait(0.5f);
		return StageController.instance;
	}

	/// <summary>
	/// Writes a record holding one hero under "hero_" + key through a throwaway MyHeroes, with
	/// takeIdx = key - 1. A slot of -1 means the hero is not in the party, and onGameidx is then
	/// clamped to 0; slot 2 gives ongame true and onGameidx 2. heroCount is left alone, so a key
	/// above the current count is only loaded if the caller raises the count.
	/// </summary>
	static void Hero(int key, string id, string type = "Normal", int exp = 0, int slot = -1)
	{
		var h = new GameObject("probe").AddComponent<MyHeroes>();
		h.PrefHeroList.Add(new MyHeroes.HeroInfo { id = id, type = type, takeIdx = key - 1, exp = exp, ongame = slot >= 0, onGameidx = Math.Max(slot, 0), weapon = "0", shield = "0", boots = "0", ring = "0" });
		h.Save("hero_" + key, 0);
		// The probe is destroyed at once so it does not stay in the scene the test opens next.
		UnityEngine.Object.DestroyImmediate(h.gameObject);
	}

	static MyHeroes.HeroInfo Rec(string id)
	{
		// Decodes hero_1 through hero_heroCount from Base64, deserializes each one as a single
		// HeroInfo and returns the one whose id matches. Single throws if no record or more than
		// one record has that id.
		return Enumerable.Range(1, ObscuredPrefs.GetInt("heroCount"))
			.Select(k => (MyHeroes.HeroInfo)new BinaryFormatter().Deserialize(new MemoryStream(Convert.FromBase64String(ObscuredPrefs.GetString("hero_" + k)))))
			.Single(h => h.id == id);
	}

	/// <summary>
	/// Hero boxes are named by hero id, so the box is found by its name.
	/// </summary>
	static void Pick(StageController s, string id) { s.heroBoxList.Single(b => b.name == id).GetComponent<Button>().Press(); }
	/// <summary>
	/// After a Pick this places the picked hero in slot i. With nothing picked, pressing a filled
	/// slot removes its hero.
	/// </summary>
	static void Slot(StageController s, int i) { s.partyBtn[i].GetComponent<Button>().Press(); }
	/// <summary>
	/// An empty slot shows the sprite "nonHeroImg".
	/// </summary>
	static string[] Party(StageController s) { return s.partyBtn.Select(p => p.sprite.name).ToArray(); }

	[Fact]
	public void StageListLocksStagesBeyondTheSavedOne()
	{
		// Saves stage 3 as the reached stage of level 0.
		StageController s = Enter(() => ObscuredPrefs.SetInt("GameLv0_stage", 3));
		StageInfo[] stages = s.stageContents.GetComponentsInChildren<StageInfo>();
		Assert.Equal(10, stages.Length);
		Assert.True(stages[0].normal.activeSelf && stages[4].cheif.activeSelf && stages[9].boss.activeSelf);
		Assert.False(stages[9].normal.activeSelf || stages[9].cheif.activeSelf);
		// Only stages up to the saved stage 3 can be pressed.
		Assert.Equal(new[] { true, true, true, false, false }, stages.Take(5).Select(x => x.GetComponent<Button>().interactable));
		stages[3].GetComponent<Button>().Press();
		// Pressing the locked fourth stage leaves the selection at 0.
		Assert.Equal(0, s.selectStage);
		stages[2].GetComponent<Button>().Press();
		// selectStage counts from 1, so index 2 selects stage 3.
		Assert.Equal(3, s.selectStage);
		Assert.True(stages[2].selected.activeSelf);
		// With no hero in the party the start button stays hidden even though a stage is selected.
		Assert.False(s.startStageBtn.activeSelf);
		Assert.Equal("Put a hero in your party!", s.playBtnText.text);
		Play.NoErrors();
	}

	[Fact]
	public void PartyPlacesMovesSwapsAndRemovesHeroes()
	{
		StageController s = Enter();
		Pick(s, "noob_knight"); Slot(s, 0);
		Pick(s, "noob_magition"); Slot(s, 1);
		Play.Do("call StageInfo#1.selectedStage");
		Assert.True(s.startStageBtn.activeSelf);
		// Picking a hero who is already placed and pressing an empty slot moves that hero, so the
		// count stays at 2 and slot 0 becomes empty.
		Pick(s, "noob_knight"); Slot(s, 2);
		Assert.Equal(new[] { "nonHeroImg", "noob_magition", "noob_knight", "nonHeroImg" }, Party(s));
		Assert.Equal(2, s.onGameHeroes);
		Assert.Equal("noob_knight", PositionController.instance.partyImgs[2].sprite.name);
		// The saved record follows the move, and so does the image in PositionController.
		Assert.Equal(2, Rec("noob_knight").onGameidx);
		// Pressing an occupied slot with a placed hero picked swaps the two heroes.
		Pick(s, "noob_magition"); Slot(s, 2);
		Assert.Equal(new[] { "nonHeroImg", "noob_knight", "noob_magition", "nonHeroImg" }, Party(s));
		Assert.Equal(2, s.onGameHeroes);
		Assert.Equal((true, 1), (Rec("noob_knight").ongame, Rec("noob_knight").onGameidx));
		// Placing an unplaced hero on an occupied slot pushes the knight out of the party, so the
		// count stays at 2.
		Pick(s, "noob_archer"); Slot(s, 1);
		Assert.False(Rec("noob_knight").ongame);
		Assert.Equal(2, s.onGameHeroes);
		// Slot 0 is empty, so only the press on slot 1 removes a hero here, which brings the count
		// down to 1.
		Slot(s, 0);
		Slot(s, 1);
		Assert.Equal(1, s.onGameHeroes);
		Assert.True(s.startStageBtn.activeSelf);
		Slot(s, 2);
		Assert.Equal(0, s.onGameHeroes);
		Assert.False(s.startStageBtn.activeSelf);
		Assert.Equal("Put a hero in your party!", s.playBtnText.text);
		Assert.DoesNotContain(new[] { "noob_knight", "noob_magition", "noob_archer" }, id => Rec(id).ongame);
		Play.NoErrors();
	}

	[Fact]
	public void HeroSetBonusFollowsTheParty()
	{
		// The three heroes are saved into slots 0 to 2 before the scene loads, so the party starts
		// with three members.
		StageController s = Enter(() => { Hero(1, "noob_knight", slot: 0); Hero(2, "noob_magition", slot: 1); Hero(3, "noob_archer", slot: 2); });
		MoaBonusController moa = MoaBonusController.insatance;
		Assert.Equal(3, s.onGameHeroes);
		Assert.False(moa.BonusBtn.interactable);
		// A fourth hero completes a set, and the bonus button becomes available.
		Pick(s, "noob_healer"); Slot(s, 3);
		Assert.True(moa.BonusBtn.interactable && moa.BonusOn.activeSelf);
		moa.BonusBtn.Press();
		Assert.Equal(("Rookie Party", "5%", "5%"), (moa.setName.text, moa.atk_txt.text, moa.hp_txt.text));
		Assert.False(moa.armor.activeSelf);
		// Removing one member breaks the set again.
		Slot(s, 0);
		Assert.False(moa.BonusBtn.interactable);
		// the archer counts toward the rookie set only, so only that set loses it
		Slot(s, 2);
		// The remaining two heroes count toward the first set only.
		Assert.Equal(new[] { 2, 0, 0, 0, 0 }, moa.moaSet.Select(m => m.currentNumber));
		Play.NoErrors();
	}

	[Fact]
	public void PartyPositionsAreDraggedClampedAndReset()
	{
		Enter();
		// Drags the second touch controller to screen point (700, 900), and the result is saved as
		// heropos1.
		Play.Do("down TouchController#2", "touch 700 900", "up TouchController#2");
		Assert.True((new Vector3(160f / 192, -0.3125f, 0) - ObscuredPrefs.GetVector3("heropos1")).magnitude < 1e-4f);
		// A drag to the screen corner (1080, 0) is clamped to (1.2, -1.2).
		Play.Do("down TouchController#4", "touch 1080 0", "up TouchController#4");
		Assert.Equal(new Vector3(1.2f, -1.2f, 0), ObscuredPrefs.GetVector3("heropos3"));
		// A reset puts back the default positions, each with z = 1. The value (1, 0, 1) for slot 3
		// is the same as the first-launch default of heropos3.
		Play.Do("call PositionController.resetPosCick");
		Assert.Equal(new Vector3(-0.3f, 0, 1), ObscuredPrefs.GetVector3("heropos1"));
		Assert.Equal(new Vector3(1f, 0, 1), PositionController.instance.partyImgs[3].transform.position);
		Play.NoErrors();
	}

	[Fact]
	public void HeroBoxesSortAndFilter()
	{
		// heroCount is raised to 8 so that the added hero_8 record gets loaded.
		StageController s = Enter(() => { Hero(8, "kingoldlin", "Epic"); ObscuredPrefs.SetInt("heroCount", 8); });
		s.sortBysortBtns("hp");
		Assert.Equal("hp", ObscuredPrefs.GetString("sorthero_by"));
		long[] hp = s.heroBoxList.Select(b => (long)b.GetComponent<StageBoxController>().Calc_stat.hp).ToArray();
		Assert.Equal(hp.OrderByDescending(x => x), hp);
		// Sorting reorders PrefHeroList together with the boxes and their order under
		// heroContents.
		Assert.Equal(s.heroBoxList.Select(b => b.name), s.PrefHeroList.Select(h => h.id));
		Assert.Equal(s.heroBoxList.Select(b => b.transform), Enumerable.Range(0, 8).Select(i => s.heroContents.GetChild(i)));
		s.sortBysortBtns("oldest");
		// The "oldest" order puts the added eighth hero first.
		Assert.Equal("kingoldlin", s.heroContents.GetChild(0).name);
		// Filtering by type only hides boxes and leaves heroBoxList whole, so "All" can show every
		// box again.
		s.setHeroBoxes("Epic");
		Assert.Equal(new[] { "kingoldlin" }, s.heroBoxList.Where(b => b.activeSelf).Select(b => b.name));
		s.setHeroBoxes("All");
		Assert.All(s.heroBoxList, b => Assert.True(b.activeSelf));
		Play.NoErrors();
	}

	[Fact]
	public void RepeatOptionIsForVipOnly()
	{
		StageController s = Enter();
		s.repeatBtn.Press();
		// Without VIP the press does not turn repeat on. It shows repeat[1] and the ad counter
		// instead.
		Assert.False(ObscuredPrefs.GetBool("isrepeat"));
		Assert.True(s.repeat[1].activeSelf && s.repeatAdcnt.activeSelf);
		// Enter calls Play.Fresh again, so the VIP flag is set on a new game.
		s = Enter(() => ObscuredPrefs.SetBool("isvip", true));
		s.repeatBtn.Press();
		Assert.True(ObscuredPrefs.GetBool("isrepeat"));
		Assert.True(s.repeat[0].activeSelf && !s.repeat[1].activeSelf && !s.repeatAdcnt.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void DungeonFloorsStepAndBossStages()
	{
		// maxFloor is static and keeps its value across scene loads, so it is cleared before this
		// test.
		SelectFloorController.maxFloor = 0;
		StageController s = Enter(() =>
		{
			// Level 5 runs as a dungeon, with floor 32 as its saved progress.
			ObscuredPrefs.SetBool("isdungeon", true); ObscuredPrefs.SetInt("nowGameLv", 5); ObscuredPrefs.SetInt("GameLv5_stage", 32);
			ObscuredPrefs.SetBool("tuto_dungeon", true); Hero(1, "noob_knight", slot: 0);
		});
		Assert.True(s.DungeonPanel.activeSelf && !s.StagePanel.activeSelf);
		Assert.Equal(32, s.floors.Count(f => f.interactable));
		Assert.True(s.floors[31].interactable);
		Assert.Equal("Floor 32", s.dungeonMaxFloorTxt.text);
		// Holding the second floor control for a second does not go past the saved floor 32.
		Play.Do("down SelectFloorController#2", "wait 1", "up SelectFloorController#2");
		Assert.Equal(32, s.dungeonFloor);
		Play.Do("down SelectFloorController#1", "wait 1", "up SelectFloorController#1", "wait 1");
		int floor = s.dungeonFloor;
		// Holding the first control steps the floor down. The number of steps depends on timing,
		// so the test accepts a range of floors.
		Assert.InRange(floor, 28, 30);
		Assert.Equal("Floor " + floor, s.dungeonMaxFloorTxt.text);
		Play.Do("call StageController.goDungeonFloor false");
		Assert.Equal("DUNGEON " + floor + "F GO ~ !!", s.playBtnText.text);
		s.floors[4].Press();
		Assert.Equal(5, s.selectStage);
		// floors[32] is floor 33, which is past the saved floor, so the selection stays at 5.
		s.floors[32].Press();
		Assert.Equal(5, s.selectStage);
		s.dungeonBossBtn.Press();
		Play.Wait(0.1f);
		BossStageInfo[] cards = s.DungeonPanel.GetComponentsInChildren<BossStageInfo>();
		// Only the first boss card is named; the other cards show "?".
		Assert.Equal(new[] { "Druid", "?", "?", "?" }, cards.Select(c => c.bossNameTxt.text));
		cards[1].GetComponent<Button>().Press();
		Assert.Equal((40, "DUNGEON 40F GO ~ !!"), (s.selectStage, s.playBtnText.text));

		s = Enter(() => { ObscuredPrefs.SetBool("isdungeon", true); ObscuredPrefs.SetInt("nowGameLv", 5); ObscuredPrefs.SetBool("tuto_dungeon", true); });
		// Without a saved floor only floor 1 is open and the boss button is disabled.
		Assert.Equal(1, s.floors.Count(f => f.interactable));
		Assert.False(s.dungeonBossBtn.interactable);
		// goDungeonFloor(true) selects floor 1. There is no hero in the party, so the prompt text
		// is shown.
		s.goDungeonFloor(true);
		Assert.Equal((1, "Put a hero in your party!"), (s.selectStage, s.playBtnText.text));
		Play.NoErrors();
	}

	[Fact]
	public void StartButtonWritesTheStageAndLoadsTheBattle()
	{
		StageController s = Enter(() =>
		{
			ObscuredPrefs.SetInt("GameLv0_stage", 2); ObscuredPrefs.SetBool("tuto_stage", true); ObscuredPrefs.SetBool("tuto_stage2", true);
			Hero(1, "noob_knight", slot: 0);
		});
		// The second StageInfo selects stage 2, which is the saved stage.
		Play.Do("call StageInfo#2.selectedStage");
		Assert.Equal("STAGE2 GO ~ !!", s.playBtnText.text);
		s.startStageBtn.GetComponent<Button>().Press();
		Play.Until("loading", 1f);
		Assert.Equal("playgame", LoadingController.sceneName);
		// Starting a battle goes through "loading" with "playgame" as its target, and the chosen
		// stage is written to "stage".
		Assert.Equal(2, ObscuredPrefs.GetInt("stage"));
		Play.NoErrors();
		Play.Until("playgame", 2f);
	}

	[Fact]
	public void ExitGoesBackToTheMap()
	{
		StageController s = Enter(() => { ObscuredPrefs.SetBool("tuto_stage", true); ObscuredPrefs.SetBool("tuto_stage2", true); });
		s.exitBtn.Press();
		// The exit button disables itself at once when pressed.
		Assert.False(s.exitBtn.interactable);
		Play.Until("loading", 1f);
		Play.NoErrors();
		Play.Until("gamemap", 2f);
	}

	[Fact]
	public void LevelTwoHeroHasOneStepOfGrowth()
	{
		// 50 exp puts the hero at level 2.
		StageController s = Enter(() => Hero(1, "noob_knight", exp: 50));
		StageBoxController box = s.heroBoxList.Single(b => b.name == "noob_knight").GetComponent<StageBoxController>();
		Assert.Equal(2, box.level);
		// One growth step adds 3 to the base attack of 20.
		Assert.Equal(20 + 3, box.stat.atk);
		Assert.Equal("275", box.hpTxt.text);
		Play.NoErrors();
	}

	[Fact]
	public void MaxLevelHeroGainsTargetGrowth()
	{
		StageController s = Enter(() => Hero(1, "noob_knight", exp: 100000));
		StageBoxController box = s.heroBoxList.Single(b => b.name == "noob_knight").GetComponent<StageBoxController>();
		Assert.Equal(40, box.level);
		// At level 40, the value of heromaxlevel, target grows once by upStat.target from its base
		// of 1.
		Assert.Equal(1 + box.upStat.target, box.stat.target);
		Assert.Equal("MAX", box.expTxt.text);
		Assert.True(box.heroLevel.GetComponent<SpawnedHeroInfo>().enabled);
		// SpawnedHeroInfo is enabled only on the box of a max-level hero.
		Assert.False(s.heroBoxList.Single(b => b.name == "theif").GetComponent<StageBoxController>().heroLevel.GetComponent<SpawnedHeroInfo>().enabled);
		Play.NoErrors();
	}
}
