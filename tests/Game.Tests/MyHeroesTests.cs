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
	/// <summary>A first launch up to the title, then the prefs, then the scene as the game map opens it.</summary>
	static MyHeroesController Enter(Action prefs = null)
	{
		Play.Fresh();
		Play.Until("begin", 5f);
		prefs?.Invoke();
		Engine.LoadScene("myheroes");
		Play.Wait(0.2f);
		return MyHeroesController.instance;
	}

	static void Reload()
	{
		Engine.LoadScene("myheroes");
		Play.Wait(0.2f);
	}

	/// <summary>A saved hero record as the game writes it (hero_N).</summary>
	static void SaveHero(int n, string id, string type, int exp, int takeIdx, string weapon = "0")
	{
		var heroes = new GameObject("save").AddComponent<MyHeroes>();
		heroes.PrefHeroList.Add(new MyHeroes.HeroInfo { id = id, type = type, exp = exp, takeIdx = takeIdx, weapon = weapon, shield = "0", boots = "0", ring = "0" });
		heroes.Save("hero_" + n, 0);
	}

	static void SaveItems(params string[] ids)
	{
		var items = new GameObject("items").AddComponent<Items>();
		foreach (string id in ids) items.addItem(id);
		items.saveItems();
	}

	static HeroBoxController Box(string id)
	{
		return MyHeroesController.instance.heroBoxList.Select(b => b.GetComponent<HeroBoxController>()).First(b => b.id == id);
	}

	static string[] Order(MyHeroesController c)
	{
		return Enumerable.Range(0, c.contents.childCount).Select(i => c.contents.GetChild(i).GetComponent<HeroBoxController>().id).ToArray();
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
		Assert.Equal(13, c.heroBoxList.Count);
		Assert.False(c.legendTabBtn.activeSelf);
		HeroBoxController knight = Box("noob_knight");
		Assert.Equal(3, knight.level);
		Assert.Equal("Lv.3", knight.heroLevel.text);
		Assert.Equal("Rookie Knight", knight.heroName.text);
		Assert.Equal(20 + 3 * 2, knight.stat.atk);
		Assert.Equal(250 + 25 * 2, knight.Calc_stat.hp);
		Assert.Equal(21, knight.dps);
		HeroBoxController mage = Box("noob_magition");
		Assert.Equal("Lv.63", mage.heroLevel.text);
		Assert.True(mage.heroLevel.GetComponent<SpawnedHeroInfo>().enabled);
		Assert.False(knight.heroLevel.GetComponent<SpawnedHeroInfo>().enabled);
		HeroBoxController unowned = Box("kingoldlin");
		Assert.Equal(0, unowned.level);
		Assert.Equal((Color)new Color32(100, 100, 100, 255), unowned.GetComponent<Image>().color);
		Assert.False(unowned.GetComponent<Button>().enabled);
		// the inventory: one box per item, the weapon tab shown first
		Assert.Equal(new[] { 2, 1 }, c.itemBoxList.Select(b => b.GetComponent<MyHeroItemController>().cnt).ToArray());
		Assert.True(c.itemBoxList.Single(b => b.name == "woodSword").activeSelf);
		Assert.False(c.itemBoxList.Single(b => b.name == "woodShield").activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void LegendHeroesJoinOnlyOnceTheDungeonIsOpen()
	{
		MyHeroesController c = Enter(() => ObscuredPrefs.SetBool("dungeon_open", true));
		Assert.Equal(16, c.heroBoxList.Count);
		Assert.True(c.legendTabBtn.activeSelf);
		HeroBoxController legend = c.heroBoxList.Select(b => b.GetComponent<HeroBoxController>()).First(b => b.type == "Legend");
		Assert.Equal((Color)new Color32(15, 15, 15, 255), legend.heroIcon.color);
		Assert.False(legend.GetComponent<Button>().enabled);
		Play.NoErrors();
	}

	[Fact]
	public void FilterAndSortKeepTheOrderAcrossAReload()
	{
		MyHeroesController c = Enter(() => SaveHero(3, "noob_archer", "Normal", 5000, 2));
		c.setHeroBoxes("Epic");
		Assert.All(c.heroBoxList, b => Assert.Equal(b.GetComponent<HeroBoxController>().type == "Epic", b.activeSelf));
		c.setHeroBoxes("All");
		Assert.All(c.heroBoxList, b => Assert.True(b.activeSelf));
		// newest (the first launch's choice): the last taken first, then the heroes not owned
		Assert.Equal(new[] { "chemist", "theif", "ddongcat", "noob_healer", "noob_archer", "noob_magition", "noob_knight" }, Order(c).Take(7));
		c.sortBysortBtns("level");
		Assert.Equal("noob_archer", Order(c)[0]);
		c.sortBysortBtns("oldest");
		Assert.Equal("siegearcher", Order(c)[0]);
		Assert.Equal("noob_knight", Order(c).Skip(6).First());
		Assert.Equal("oldest", ObscuredPrefs.GetString("sorthero_by"));
		string[] before = Order(c);
		Reload();
		Assert.Equal(before, Order(MyHeroesController.instance));
		Play.NoErrors();
	}

	[Fact]
	public void BackGoesToTheGameMapThroughLoading()
	{
		MyHeroesController c = Enter();
		c.returnTotheGameMap();
		Assert.False(c.exitBtn.interactable);
		Play.Until("loading", 1f);
		Assert.Equal("gamemap", LoadingController.sceneName);
	}
}
