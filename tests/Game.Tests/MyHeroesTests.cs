// The hero collection ("myheroes"): the list, filter and sort, a hero's detail, equipment, the over-level up and
// the way back, each entered from a first launch with the prefs a later game would have.
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MyHeroesTests
{
	/// <summary>A first launch up to the title (which loads the loading tips), then the prefs, then the scene as the game map opens it.</summary>
	static MyHeroesController Enter(Action prefs = null)
	{
		// Play.Fresh gives a new data folder and seed 7, so no prefs carry over from an earlier
		// test; the title has to be reached within 5 seconds or Play.Until fails the test.
		Play.Fresh();
		Play.Until("begin", 5f);
		Play.Wait(0.1f);
		// The prefs run only after the first launch has reached the title, so they are written
		// over whatever that launch saved, and before the scene that reads them is loaded.
		prefs?.Invoke();
		Engine.LoadScene("myheroes");
		// A fifth of a second of frames lets the scene's start-up build its boxes before the
		// controller is read.
		Play.Wait(0.2f);
		return MyHeroesController.instance;
	}

	/// <summary>
	/// Loads the scene again on the same prefs, so the new MyHeroesController reads only what the
	/// previous visit saved; callers fetch MyHeroesController.instance again afterwards instead of
	/// keeping the old reference.
	/// </summary>
	static void Reload()
	{
		Engine.LoadScene("myheroes");
		Play.Wait(0.2f);
	}

	/// <summary>A saved hero record as the game writes it (hero_N).</summary>
	static void SaveHero(int n, string id, string type, int exp, int takeIdx, string weapon = "0")
	{
		// A throwaway MyHeroes component does the writing so the record has the game's own format;
		// its list holds only this one hero, hence index 0 in Save.
		var heroes = new GameObject("save").AddComponent<MyHeroes>();
		// "0" in an equipment field is the empty slot, the value the take-off test reads back
		// after unequipping.
		heroes.PrefHeroList.Add(new MyHeroes.HeroInfo { id = id, type = type, exp = exp, takeIdx = takeIdx, weapon = weapon, shield = "0", boots = "0", ring = "0" });
		heroes.Save("hero_" + n, 0);
	}

	static void SaveItems(params string[] ids)
	{
		var items = new GameObject("items").AddComponent<Items>();
		// Adding an id twice raises that item's count instead of making a second entry, as the
		// list test's counts of 2 and 1 show.
		foreach (string id in ids) items.addItem(id);
		items.saveItems();
	}

	static HeroBoxController Box(string id)
	{
		// Throws when no box has that id, since First has no default.
		return MyHeroesController.instance.heroBoxList.Select(b => b.GetComponent<HeroBoxController>()).First(b => b.id == id);
	}

	static string[] Order(MyHeroesController c)
	{
		// Reads the boxes in their sibling order under contents, which is where a sort leaves
		// them, so this is the order the player sees.
		return Enumerable.Range(0, c.contents.childCount).Select(i => c.contents.GetChild(i).GetComponent<HeroBoxController>().id).ToArray();
	}

	/// <summary>The hero boxes' names as the player's show lists them, top to bottom.</summary>
	static string[] Shown()
	{
		// Keeps only the heroName lines under contents in the host's scene dump and takes the text
		// after the first ": ", so each name is read as it is drawn.
		return Host.Show().Split('\n').Where(l => l.Contains("/contents/") && l.Contains("/heroName: ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
	}

	[Fact]
	public void ListShowsEveryHeroWithOwnedOnesLevelledAndTheInventory()
	{
		MyHeroesController c = Enter(() =>
		{
			SaveHero(1, "noob_knight", "Normal", 150, 0);
			ObscuredPrefs.SetInt("noob_magition_overLv", 60);
			ObscuredPrefs.SetInt("noob_magition_overoverLv", 2);
			SaveItems("woodSword", "woodSword", "woodShield");
		});
		// A fresh game owns the seven starters; without the dungeon the list has 13 boxes and the
		// legend tab stays hidden.
		Assert.Equal(13, c.heroBoxList.Count);
		Assert.False(c.legendTabBtn.activeSelf);
		HeroBoxController knight = Box("noob_knight");
		// 150 exp puts the knight at level 3.
		Assert.Equal(3, knight.level);
		Assert.Equal("Lv.3", knight.heroLevel.text);
		Assert.Equal("Rookie Knight", knight.heroName.text);
		// Written as the level-1 values the detail test shows (20 attack, 250 hp) plus two level
		// steps of 3 attack and 25 hp.
		Assert.Equal(20 + 3 * 2, knight.stat.atk);
		Assert.Equal(250 + 25 * 2, knight.Calc_stat.hp);
		Assert.Equal(21, knight.dps);
		HeroBoxController mage = Box("noob_magition");
		// exp 0 is level 1, and overLv 60 plus overoverLv 2 lift the label to 1 + 60 + 2 = 63.
		Assert.Equal("Lv.63", mage.heroLevel.text);
		// The SpawnedHeroInfo on the level label is on for the over-levelled mage and off for the
		// knight at level 3.
		Assert.True(mage.heroLevel.GetComponent<SpawnedHeroInfo>().enabled);
		Assert.False(knight.heroLevel.GetComponent<SpawnedHeroInfo>().enabled);
		HeroBoxController unowned = Box("kingoldlin");
		Assert.Equal(0, unowned.level);
		// A hero not owned stays at level 0, greyed to 100,100,100 and with its button off, so it
		// cannot be tapped.
		Assert.Equal((Color)new Color32(100, 100, 100, 255), unowned.GetComponent<Image>().color);
		Assert.False(unowned.GetComponent<Button>().enabled);
		// the inventory: one box per item, the weapon tab shown first
		Assert.Equal(new[] { 2, 1 }, c.itemBoxList.Select(b => b.GetComponent<MyHeroItemController>().cnt).ToArray());
		// Both woodSwords share one box with count 2; the shield's box exists but is hidden until
		// its tab is picked.
		Assert.True(c.itemBoxList.Single(b => b.name == "woodSword").activeSelf);
		Assert.False(c.itemBoxList.Single(b => b.name == "woodShield").activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void LegendHeroesJoinOnlyOnceTheDungeonIsOpen()
	{
		MyHeroesController c = Enter(() => ObscuredPrefs.SetBool("dungeon_open", true));
		// Opening the dungeon adds three Legend boxes to the 13 and shows the legend tab.
		Assert.Equal(16, c.heroBoxList.Count);
		Assert.True(c.legendTabBtn.activeSelf);
		HeroBoxController legend = c.heroBoxList.Select(b => b.GetComponent<HeroBoxController>()).First(b => b.type == "Legend");
		// A Legend not owned has its icon drawn almost black (15,15,15), and its button is off as
		// well.
		Assert.Equal((Color)new Color32(15, 15, 15, 255), legend.heroIcon.color);
		Assert.False(legend.GetComponent<Button>().enabled);
		Play.NoErrors();
	}

	[Fact]
	public void FilterAndSortKeepTheOrderAcrossAReload()
	{
		// The archer record saved over hero_3 at 5000 exp is the one owned hero well above the
		// others.
		MyHeroesController c = Enter(() => SaveHero(3, "noob_archer", "Normal", 5000, 2));
		// Filtering only toggles each box's active state; "All" turns every one back on.
		c.setHeroBoxes("Epic");
		Assert.All(c.heroBoxList, b => Assert.Equal(b.GetComponent<HeroBoxController>().type == "Epic", b.activeSelf));
		c.setHeroBoxes("All");
		Assert.All(c.heroBoxList, b => Assert.True(b.activeSelf));
		// newest (the first launch's choice): the last taken first, then the heroes not owned
		Assert.Equal(new[] { "chemist", "theif", "ddongcat", "noob_healer", "noob_archer", "noob_magition", "noob_knight" }, Order(c).Take(7));
		c.sortBysortBtns("level");
		// The archer's 5000 exp puts it at the top of the level sort.
		Assert.Equal("Rookie Archer", Shown()[0]);
		// the saved heroes follow the owned boxes' order
		Assert.Equal(Order(c).Where(id => Box(id).level > 0), c.PrefHeroList.Select(h => h.id));
		c.sortBysortBtns("oldest");
		Assert.Equal("Siege Archer", Shown()[0]);
		Assert.Equal("Rookie Knight", Shown()[6]);
		// The chosen sort is stored under sorthero_by, and the reload has to rebuild the same box
		// order from it.
		Assert.Equal("oldest", ObscuredPrefs.GetString("sorthero_by"));
		string[] before = Order(c);
		Reload();
		Assert.Equal(before, Order(MyHeroesController.instance));
		Play.NoErrors();
	}

	[Fact]
	public void HeroDetailShowsPreviewStatsAndSkills()
	{
		MyHeroesController c = Enter();
		HeroDetailController detail = c.heroDetailPanel.GetComponent<HeroDetailController>();
		Box("noob_knight").showHeroDetail();
		Assert.True(detail.gameObject.activeSelf);
		// Opened at exp 0 the detail shows level-1 values; dps here is 16, against the box's 21 at
		// level 3.
		Assert.Equal("Lv.1 Rookie Knight", detail.heroName.text);
		Assert.True(detail.NormalName.activeSelf);
		Assert.False(detail.EpicName.activeSelf);
		Assert.Equal("Single", detail.attackType.text);
		Assert.Equal("20", detail.attackDmg.text);
		Assert.Equal("16", detail.dps.text);
		Assert.Equal("250", detail.hp.text);
		Assert.Equal("150%", detail.criDamage.text);
		// With no weapon the empty-slot image shows instead of the weapon's, an owned hero leaves
		// blockClick off, and the over-level button stays hidden at level 1.
		Assert.True(detail.empty_weapon.enabled);
		Assert.False(detail.weapon.enabled);
		Assert.False(detail.blockClick.activeSelf);
		Assert.False(detail.overoverBtn.activeSelf);
		// The preview hero is read only after a short wait, once it sits under heroPosition.
		Play.Wait(0.1f);
		GameObject preview = detail.heroObj;
		Assert.Same(c.heroPosition, preview.transform.parent);
		Assert.Null(preview.GetComponent<HeroControl>());
		Assert.True(detail.skill.All(b => b.gameObject.activeSelf));
		Assert.True(detail.passive.gameObject.activeSelf);
		// Selecting skill 1 turns its button grey (160,160,160) and fills the name and description
		// with that skill at level 1.
		detail.setHeroSkillInfo(1);
		Assert.Equal("Lv.1 Lion Heart", detail.skillName.text);
		Assert.Equal((Color)new Color32(160, 160, 160, 255), detail.skill[1].GetComponent<Image>().color);
		Assert.StartsWith("For 6s: attack +20%", detail.skillDescribe.skillDescribe.text);
		detail.PassiveClick();
		Assert.Equal("Lv.1 Battle Frenzy", detail.skillName.text);
		// The passive has no cooldown, so its cooldown text is a dash.
		Assert.Equal("-", detail.skillCool.text);
		Assert.StartsWith("Each hit raises attack", detail.skillDescribe.skillDescribe.text);
		detail.unHero();
		// Unity destroys objects at the end of the frame, so the wait is needed before the
		// destroyed preview compares as false.
		Play.Wait(0.1f);
		Assert.False(preview);
		// a hero not owned opens with its detail blocked
		Box("kingoldlin").showHeroDetail();
		// A hero not owned can still be opened from code, but blockClick then covers the panel's
		// controls.
		Assert.True(detail.blockClick.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void HeroDetailShowsTheSkillLevelsCooldownAndParsesPassivesInAnyLocale()
	{
		MyHeroesController c = Enter(() =>
		{
			SaveHero(1, "noob_knight", "Normal", 2250, 0);
			SaveHero(8, "siegearcher", "Unique", 0, 7);
			// heroCount 8 makes hero_8 count alongside the seven starting records.
			ObscuredPrefs.SetInt("heroCount", 8);
		});
		HeroDetailController detail = c.heroDetailPanel.GetComponent<HeroDetailController>();
		// level 10: the first skill (every 5 levels, 8s, 0.2s less a level) is at level 2
		Box("noob_knight").showHeroDetail();
		detail.setHeroSkillInfo(0);
		Assert.StartsWith("Lv.2 ", detail.skillName.text);
		Assert.Equal("7.80s", detail.skillCool.text);
		// a device whose locale writes decimals with a comma still reads the data's dots
		Box("siegearcher").showHeroDetail();
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		try
		{
			// de-DE writes decimals with a comma; only the passive's text is built under it, and
			// finally restores the thread's culture for the tests that follow.
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			detail.PassiveClick();
		}
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		Assert.Equal("Attack +10%, critical damage +21%.", detail.skillDescribe.skillDescribe.text);
		Play.NoErrors();
	}

	[Fact]
	public void EquipAndTakeOffChangeTheRecordTheInventoryAndTheStats()
	{
		MyHeroesController c = Enter(() => SaveItems("woodSword", "ironSword"));
		HeroDetailController detail = c.heroDetailPanel.GetComponent<HeroDetailController>();
		ItemDetailController item = c.itemDetail;
		Box("noob_knight").showHeroDetail();
		// With tuto_heroes unset the heroes tutorial is running and keeps its first interactible
		// locked.
		Assert.False(TutorialController.instance.interactibles[0].interactable);
		MyHeroesTabControl.instance.setSkillItemTab(1);
		// The item tab opens, weapon slot 0 is clicked and the weapon inventory tab picked; with
		// the slot empty the equipped marker is hidden.
		detail.clickItem(0);
		c.selectItemTab(0);
		Assert.False(detail.equiped.activeSelf);
		c.itemBoxList.Single(b => b.name == "woodSword").GetComponent<MyHeroItemController>().showItemDetail(false);
		Assert.Equal("Wooden Sword", item.itemName.text);
		item.equipBtn.GetComponent<Button>().Press();
		// The Wooden Sword adds 5% attack: 20 × 1.05 = 21, with "+ 5%" shown beside it.
		Assert.Equal("21", detail.attackDmg.text);
		Assert.Equal("+ 5%", detail.addAtk.text);
		Assert.Equal("woodSword", Box("noob_knight").weapon.name);
		Assert.True(item.unEquipBtn.activeSelf);
		// the heroes tutorial's step: 100 crystals, once, and the tabs free again
		Assert.Equal(100L, ObscuredPrefs.GetLong("lcristal"));
		Assert.True(ObscuredPrefs.GetBool("tuto_heroes"));
		Assert.True(TutorialController.instance.interactibles[1].interactable);
		// The worn sword leaves the inventory, so its count drops to 0 and its box is hidden.
		Assert.Equal(0, c.item.getItemCnt("woodSword"));
		Assert.False(c.itemBoxList.Single(b => b.name == "woodSword").activeSelf);
		// another weapon puts the worn one back in the inventory
		c.itemBoxList.Single(b => b.name == "ironSword").GetComponent<MyHeroItemController>().showItemDetail(false);
		item.equipBtn.GetComponent<Button>().Press();
		Assert.Equal(1, c.item.getItemCnt("woodSword"));
		Assert.Equal(0, c.item.getItemCnt("ironSword"));
		Assert.Equal("1", c.itemBoxList.Single(b => b.name == "woodSword").GetComponent<MyHeroItemController>().itemCnt.text);
		Play.Wait(0.1f);
		Reload();
		c = MyHeroesController.instance;
		// After the reload the iron sword is on both the box and the saved record, and still out
		// of the inventory.
		Assert.Equal("ironSword", Box("noob_knight").weapon.name);
		Assert.Equal("ironSword", c.PrefHeroList.Single(h => h.id == "noob_knight").weapon);
		Assert.Equal(0, c.item.getItemCnt("ironSword"));
		// take it off: the slot is empty again, the sword back in the inventory, the stats as before
		detail = c.heroDetailPanel.GetComponent<HeroDetailController>();
		Box("noob_knight").showHeroDetail();
		MyHeroesTabControl.instance.setSkillItemTab(1);
		detail.clickItem(0);
		Assert.True(detail.equiped.activeSelf);
		// Tapping the equipped marker opens the item detail, whose take-off button empties the
		// slot.
		detail.equiped.GetComponent<Button>().Press();
		c.itemDetail.unEquipBtn.GetComponent<Button>().Press();
		Assert.Equal("20", detail.attackDmg.text);
		Assert.Equal("", detail.addAtk.text);
		Assert.Equal("0", Box("noob_knight").weapon.name);
		Assert.Equal("0", c.PrefHeroList.Single(h => h.id == "noob_knight").weapon);
		Assert.Equal(1, c.item.getItemCnt("ironSword"));
		// The saved Items pref must equal the in-memory inventory's string form, so the take-off
		// was saved as well as shown.
		Assert.Equal(c.item.generateStringData(), ObscuredPrefs.GetString("Items"));
		// a second woodSword equip pays nothing more
		detail.clickItem(0);
		c.itemBoxList.Single(b => b.name == "woodSword").GetComponent<MyHeroItemController>().showItemDetail(false);
		c.itemDetail.equipBtn.GetComponent<Button>().Press();
		// The tutorial is already done, so equipping again leaves the crystals at 100.
		Assert.Equal(100L, ObscuredPrefs.GetLong("lcristal"));
		Play.NoErrors();
	}

	[Fact]
	public void OverLevelUpIsRefusedWithoutScrollsThenBought()
	{
		MyHeroesController c = Enter(() =>
		{
			ObscuredPrefs.SetBool("dungeon_open", true);
			SaveHero(1, "noob_knight", "Normal", 1000000, 0);
			ObscuredPrefs.SetInt("noob_knight_overLv", 60);
			ObscuredPrefs.SetLong("lgold", 5000000);
			ObscuredPrefs.SetLong("lcristal", 1000);
		});
		HeroDetailController detail = c.heroDetailPanel.GetComponent<HeroDetailController>();
		HeroBoxController knight = Box("noob_knight");
		// 1000000 exp reaches the top normal level of 40, and overLv 60 adds to it: 40 + 60 = 100.
		Assert.Equal("Lv.100", knight.heroLevel.text);
		knight.showHeroDetail();
		// At level 100 the detail shows the over-level button that was hidden at level 1.
		Assert.True(detail.overoverBtn.activeSelf);
		detail.overoverBtn.GetComponent<Button>().Press();
		OverlvUpController up = Play.Get<OverlvUpController>();
		Assert.Equal("1,000,000", up.needGold.text);
		Assert.Equal("100", up.needCry.text);
		Assert.Equal("1", up.needScroll.text);
		Assert.Equal("Scrolls: 0", up.haveScroll.text);
		// With no hero scroll the buy button is off, and pressing it anyway raises nothing and
		// spends no gold.
		Assert.False(up.upBtn.interactable);
		up.upBtn.Press();
		Assert.Equal(0, ObscuredPrefs.GetInt("noob_knight_overoverLv"));
		Assert.Equal(5000000L, ObscuredPrefs.GetLong("lgold"));
		// a scroll found later: the popup opened again lets it buy
		ObscuredPrefs.SetInt("heroscroll", 1);
		// The popup is hidden and opened again so it reads the new scroll count when it opens.
		up.gameObject.SetActive(false);
		detail.overoverBtn.GetComponent<Button>().Press();
		Assert.True(up.upBtn.interactable);
		int atk = knight.Calc_stat.atk, hp = knight.Calc_stat.hp;
		up.upBtn.Press();
		Assert.Equal(1, ObscuredPrefs.GetInt("noob_knight_overoverLv"));
		Assert.Equal(0, ObscuredPrefs.GetInt("heroscroll"));
		// One over-over level costs 1,000,000 gold, 100 crystals and the scroll: 5,000,000 →
		// 4,000,000 and 1000 → 900.
		Assert.Equal(4000000L, ObscuredPrefs.GetLong("lgold"));
		Assert.Equal(900L, ObscuredPrefs.GetLong("lcristal"));
		Assert.Equal("Lv.101", knight.heroLevel.text);
		Assert.StartsWith("Lv.101 ", detail.heroName.text);
		// The step to level 101 adds 15 attack and 25 hp to the calculated stats.
		Assert.Equal(atk + 3 * 5, knight.Calc_stat.atk);
		Assert.Equal(hp + 25, knight.Calc_stat.hp);
		// the next one costs twice as much, and no scroll is left
		Assert.Equal("2,000,000", up.needGold.text);
		Assert.Equal("200", up.needCry.text);
		Assert.False(up.upBtn.interactable);
		Play.Wait(0.1f);
		Reload();
		// The over-over level is read back from prefs after the reload.
		Assert.Equal("Lv.101", Box("noob_knight").heroLevel.text);
		Play.NoErrors();
	}

	[Fact]
	public void OverLevelUpRaisesALegendsOverLevelBelowOneHundredAndStopsAtTheCap()
	{
		MyHeroesController c = Enter(() =>
		{
			ObscuredPrefs.SetBool("dungeon_open", true);
			SaveHero(1, "noob_knight", "Normal", 1000000, 0);
			SaveHero(8, "dracolar", "Legend", 0, 7);
			ObscuredPrefs.SetInt("heroCount", 8);
			ObscuredPrefs.SetInt("noob_knight_overLv", 60);
			ObscuredPrefs.SetInt("noob_knight_overoverLv", 100);
			ObscuredPrefs.SetInt("heroscroll", 5);
			ObscuredPrefs.SetLong("lgold", 5000000);
			ObscuredPrefs.SetLong("lcristal", 1000);
		});
		HeroDetailController detail = c.heroDetailPanel.GetComponent<HeroDetailController>();
		Box("dracolar").showHeroDetail();
		Assert.True(detail.overoverBtn.activeSelf);
		detail.overoverBtn.GetComponent<Button>().Press();
		OverlvUpController up = Play.Get<OverlvUpController>();
		up.upBtn.Press();
		// For a Legend the same popup raises overLv, not overoverLv: exp 0 is level 1, so one step
		// gives Lv.2.
		Assert.Equal(1, ObscuredPrefs.GetInt("dracolar_overLv"));
		Assert.Equal(0, ObscuredPrefs.GetInt("dracolar_overoverLv"));
		Assert.Equal("Lv.2", Box("dracolar").heroLevel.text);
		// Hiding the popup lets the next press reopen it for the knight.
		up.gameObject.SetActive(false);
		// at the cap (overoverMaxLv) the button reads MAX
		Box("noob_knight").showHeroDetail();
		detail.overoverBtn.GetComponent<Button>().Press();
		Assert.Equal("MAX", up.upText.text);
		// The refusal holds even with 5 scrolls, 5,000,000 gold and 1000 crystals.
		Assert.False(up.upBtn.interactable);
		Play.NoErrors();
	}

	[Fact]
	public void BackGoesToTheGameMapThroughLoading()
	{
		MyHeroesController c = Enter();
		c.returnTotheGameMap();
		// The exit button is off at once, and the loading scene must arrive within a second with
		// gamemap as its target.
		Assert.False(c.exitBtn.interactable);
		Play.Until("loading", 1f);
		Assert.Equal("gamemap", LoadingController.sceneName);
		Play.Wait(0.1f);
		Play.NoErrors();
	}

	[Fact]
	public void HeroPrefsDebugToolSavesAroundAnEmptyRecordAndDeletesTheLastHero()
	{
		// the inspector tool, ticked as in the editor, over hero_1, an empty hero_2 and hero_3
		Play.Fresh();
		// No scene is entered: the tool works on prefs alone, so only the title is reached.
		Play.Until("begin", 5f);
		Play.Wait(0.1f);
		SaveHero(1, "noob_knight", "Normal", 10, 0);
		SaveHero(3, "noob_archer", "Normal", 30, 2);
		// hero_2 is an empty record between two real ones, and heroCount 3 spans all three keys.
		ObscuredPrefs.SetString("hero_2", "");
		ObscuredPrefs.SetInt("heroCount", 3);
		string first = ObscuredPrefs.GetString("hero_1");
		testControlHeroPref tool = new GameObject("debug").AddComponent<testControlHeroPref>();
		tool.mItem = new GameObject("items").AddComponent<Items>();
		Play.Wait(0.1f);
		tool.gold = 500;
		// Setting saveData stands for the inspector tick; the tool acts on a later frame, hence
		// each short wait.
		tool.saveData = true;
		Play.Wait(0.1f);
		Assert.Equal(500, ObscuredPrefs.GetLong("lgold"));
		// Saving writes the gold but leaves hero_1 exactly as saved, hero_2 empty and heroCount at
		// 3.
		Assert.Equal((first, "", 3), (ObscuredPrefs.GetString("hero_1"), ObscuredPrefs.GetString("hero_2"), ObscuredPrefs.GetInt("heroCount")));

		tool.delete = true;
		Play.Wait(0.1f);
		tool.saveData = true;
		Play.Wait(0.1f);
		// With delete ticked the save empties the last record, hero_3, lowers heroCount to 2 and
		// leaves hero_key on that key, while hero_1 is untouched.
		Assert.Equal(("", 2, "hero_3"), (ObscuredPrefs.GetString("hero_3"), ObscuredPrefs.GetInt("heroCount"), tool.hero_key));
		Assert.Equal(first, ObscuredPrefs.GetString("hero_1"));
		Play.NoErrors();
	}
}
