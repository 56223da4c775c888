// The shop: hero summons for gold and crystals, summon rates, buying and selling items, dungeon chests,
// rewarded ads, in-app purchases and leaving, through the shop scene the player builds.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Each test starts a fresh game at the title, sets prefs, loads the shop and drives it through
/// Play.Do commands or direct calls, then reads results from prefs, decoded hero records and the
/// controllers' texts; the ad and purchase stubs are static, so tests set what they rely on.
/// </summary>
public class ShopTests
{
	/// <summary>
	/// The heroes a first launch owns; hero_1 holds noob_knight.
	/// </summary>
	static readonly string[] Starters = { "noob_knight", "noob_magition", "noob_archer", "noob_healer", "ddongcat", "theif", "chemist" };
	/// <summary>
	/// The first three are the Epic heroes and the last three the Unique ones, as the rate test
	/// splits them with Take(3) and Skip(3); overLv 60 in prefs takes a hero out of the summon
	/// pools.
	/// </summary>
	static readonly string[] EpicsAndUniques = { "kingoldlin", "jhawk", "stargazer", "liana", "ulmas", "siegearcher" };

	/// <summary>First launch to the title (which keeps the loading tips), then the shop entered with these prefs
	/// (tutorials done unless tuto is true).</summary>
	static HeroShopController Enter(Action prefs = null, bool tuto = false)
	{
		// The ad stub's fields are static, so each entry resets them to ready and finished.
		Advertisement.ready = true;
		Advertisement.result = ShowResult.Finished;
		Play.Fresh();
		Play.Until("begin", 3f);
		Play.Wait(0.1f);
		// Both shop tutorial flags are set unless asked for, keeping the tutorial's panel and gift
		// out of the way.
		if (!tuto) { ObscuredPrefs.SetBool("tuto_shop0", true); ObscuredPrefs.SetBool("tuto_shop1", true); }
		prefs?.Invoke();
		Engine.LoadScene("shop");
		Play.Wait(0.3f);
		return HeroShopController.instance;
	}

	static MyHeroes.HeroInfo Hero(string key)
	{
		var bf = new BinaryFormatter();
		// A hero record is a BinaryFormatter HeroInfo in Base64 in ObscuredPrefs; this decodes
		// one, and SaveHero encodes the same way.
		return (MyHeroes.HeroInfo)bf.Deserialize(new MemoryStream(Convert.FromBase64String(ObscuredPrefs.GetString(key))));
	}

	static void SaveHero(string key, MyHeroes.HeroInfo hero)
	{
		var ms = new MemoryStream();
		new BinaryFormatter().Serialize(ms, hero);
		ObscuredPrefs.SetString(key, Convert.ToBase64String(ms.ToArray()));
	}

	/// <summary>noob_knight (hero_1) and jhawk (hero_8, Epic) at these exps, and the gold and crystals held.</summary>
	static void KnightAndJhawk(int knightExp, int jhawkExp, long gold, long cristal)
	{
		// Only the knight's exp changes in the record the first launch wrote; its other fields are
		// kept.
		MyHeroes.HeroInfo knight = Hero("hero_1");
		knight.exp = knightExp;
		SaveHero("hero_1", knight);
		// heroCount 8 makes hero_8 count as owned; jhawk's takeIdx 8 places it after the starters.
		ObscuredPrefs.SetInt("heroCount", 8);
		SaveHero("hero_8", new MyHeroes.HeroInfo { id = "jhawk", type = "Epic", exp = jhawkExp, takeIdx = 8, weapon = "0", shield = "0", boots = "0", ring = "0" });
		ObscuredPrefs.SetLong("lgold", gold);
		ObscuredPrefs.SetLong("lcristal", cristal);
	}

	static void Summon(string how, int times, float seconds = 11f)
	{
		// The spawn call takes the count and summonOkbtn confirms it; the default 11 seconds lets
		// a summon play out, while refused summons pass a short wait.
		Play.Do("call HeroShopController." + how + " " + times, "call HeroShopController.summonOkbtn");
		Play.Wait(seconds);
	}

	[Fact]
	public void GoldSummonPaysAndRaisesAHero()
	{
		HeroShopController shop = Enter(() => ObscuredPrefs.SetLong("lgold", 2500));
		Summon("spawnHeroByGold", 1);
		// One gold summon costs 2000: 2500 → 500, and the shop's label follows.
		Assert.Equal(500, ObscuredPrefs.GetLong("lgold"));
		Assert.Equal("500", shop.gold.text);
		// seed 7 draws a Normal: every starter is owned, so one gains 250 exp (game level 0)
		Assert.Equal(7, ObscuredPrefs.GetInt("heroCount"));
		Assert.Equal(new[] { 250 }, Enumerable.Range(1, 7).Select(i => Hero("hero_" + i).exp).Where(e => e > 0));
		Assert.Equal("250EXP", shop.spawnedList.Single().GetComponent<SpawnedHeroInfo>().info.text);
		// Once the summon is over the skip button is gone and time runs at normal speed.
		Assert.False(shop.skipBtn.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Play.NoErrors();
	}

	[Fact]
	public void GoldSummonOfAMaxedHeroRaisesOverLevelAndEmptyPoolsCostMore()
	{
		HeroShopController shop = Enter(() =>
		{
			// only noob_knight is left to draw, at the top level (39000 exp = level 40)
			foreach (string id in EpicsAndUniques.Concat(Starters.Skip(1))) ObscuredPrefs.SetInt(id + "_overLv", 60);
			MyHeroes.HeroInfo knight = Hero("hero_1");
			knight.exp = 39000;
			SaveHero("hero_1", knight);
			ObscuredPrefs.SetLong("lgold", 5000);
		});
		// The shop records the knight at level 40; with only that hero left the gold summon costs
		// 4000 and summonButtons[2] is off.
		Assert.Equal(40, shop.normalHero_dic["noob_knight"]);
		Assert.Equal("4000", shop.needGoldTxt1.text);
		Assert.False(shop.summonButtons[2].interactable);
		Summon("spawnHeroByGold", 1);
		// Drawing a top-level hero raises its overLv by one instead of its exp: 5000 - 4000 = 1000
		// gold left, and the result reads MAX+1.
		Assert.Equal(1, ObscuredPrefs.GetInt("noob_knight_overLv"));
		Assert.Equal(1000, ObscuredPrefs.GetLong("lgold"));
		Assert.Equal("MAX+1", shop.spawnedList.Single().GetComponent<SpawnedHeroInfo>().info.text);
		Summon("spawnHeroByGold", 1, 0.5f);
		// 1000 gold is below the 4000 price, so the dialog opens and nothing changes.
		Assert.Equal("Not enough gold.", shop.dialogTxt.text);
		Assert.True(shop.dialog.activeSelf);
		Assert.Equal(1000, ObscuredPrefs.GetLong("lgold"));
		Assert.Equal(1, ObscuredPrefs.GetInt("noob_knight_overLv"));
		Play.NoErrors();
	}

	[Fact]
	public void FirstVisitTutorialGivesCrystalsForACrystalSummonOfANewHero()
	{
		HeroShopController shop = Enter(tuto: true);
		// With the flags unset the tutorial panel opens and its gift gives 100 crystals, exactly
		// one crystal summon.
		Assert.True(TutorialController.instance.tutoPanel.activeSelf);
		Assert.Equal(100, ObscuredPrefs.GetLong("lcristal"));
		Summon("spawnHeroByCri", 1);
		Assert.Equal(0, ObscuredPrefs.GetLong("lcristal"));
		// A crystal draw of a hero not yet owned adds hero_8 with takeIdx 8 and a 5% summon bonus.
		Assert.Equal(8, ObscuredPrefs.GetInt("heroCount"));
		MyHeroes.HeroInfo hero = Hero("hero_8");
		Assert.Contains(hero.type, new[] { "Epic", "Unique" });
		Assert.Equal(8, hero.takeIdx);
		Assert.Equal(5f, ObscuredPrefs.GetFloat("summonbonus"));
		Assert.Equal("5%", shop.bonus_atk.text);
		Assert.True(ObscuredPrefs.GetBool("tuto_shop0"));
		// After the summon the item tab opens while the exit stays off.
		Assert.True(shop.itemTab.interactable);
		Assert.False(shop.returnExitBtn.interactable);
		// the gift is given once; without crystals the summon is refused
		Engine.LoadScene("shop");
		Play.Wait(0.5f);
		Summon("spawnHeroByCri", 1, 0.5f);
		Assert.Equal("Not enough crystals.", HeroShopController.instance.dialogTxt.text);
		Assert.Equal(8, ObscuredPrefs.GetInt("heroCount"));
		Play.NoErrors();
	}

	[Fact]
	public void CrystalSummonOfAnOwnedHeroLevelsItUpOrRaisesOverLevel()
	{
		// jhawk is owned and the only hero left in the crystal pools: first new-made, then at the top level
		foreach (int exp in new[] { 0, 156000 })
		{
			HeroShopController shop = Enter(() =>
			{
				foreach (string id in EpicsAndUniques.Where(h => h != "jhawk")) ObscuredPrefs.SetInt(id + "_overLv", 60);
				ObscuredPrefs.SetInt("heroCount", 8);
				SaveHero("hero_8", new MyHeroes.HeroInfo { id = "jhawk", type = "Epic", exp = exp, takeIdx = 8, weapon = "0", shield = "0", boots = "0", ring = "0" });
				ObscuredPrefs.SetLong("lcristal", 100);
			});
			Summon("spawnHeroByCri", 1);
			string got = shop.spawnedList.Single().GetComponent<SpawnedHeroInfo>().info.text;
			if (exp == 0)
			{
				// At exp 0 the draw gives 200 exp and reads LEVEL UP; at 156000, the top level, it
				// adds an over level the test accepts anywhere from 2 to 4.
				Assert.Equal(200, Hero("hero_8").exp);
				Assert.Equal("LEVEL UP", got);
			}
			else
			{
				int over = ObscuredPrefs.GetInt("jhawk_overLv");
				Assert.InRange(over, 2, 4);
				Assert.Equal("MAX+" + over, got);
			}
			// Either way no record is added: heroCount stays 8.
			Assert.Equal(8, ObscuredPrefs.GetInt("heroCount"));
		}
		Play.NoErrors();
	}

	[Fact]
	public void SummonRatesShowTheGoldOrCrystalTable()
	{
		Enter();
		Play.Do("call ShowSummonRate#1.showRatePanel");
		ShowSummonRate gold = Play.Get<ShowSummonRate>(1), cri = Play.Get<ShowSummonRate>(2);
		// Gold gives 89% Normal, 10% Epic, 1% Unique; crystals give no Normal, 90% Epic and 10%
		// Unique.
		Assert.Equal(new[] { "89%", "10%", "1%" }, new[] { gold.normalRate.text, gold.epicRate.text, gold.uniqueRate.text });
		Play.Do("call ShowSummonRate#2.showRatePanel");
		Assert.Equal(new[] { "0%", "90%", "10%" }, new[] { cri.normalRate.text, cri.epicRate.text, cri.uniqueRate.text });
		Assert.True(cri.summonRatePanel.activeSelf);
		// The rate panel closes by itself within 3.5 seconds.
		Play.Wait(3.5f);
		Assert.False(cri.summonRatePanel.activeSelf);
		// with every Epic hero done, crystals give only Unique heroes and gold only Normal or Unique
		Enter(() => { foreach (string id in EpicsAndUniques.Take(3)) ObscuredPrefs.SetInt(id + "_overLv", 60); });
		Play.Do("call ShowSummonRate#1.showRatePanel", "call ShowSummonRate#2.showRatePanel");
		gold = Play.Get<ShowSummonRate>(1); cri = Play.Get<ShowSummonRate>(2);
		Assert.Equal(new[] { "90%", "0%", "10%" }, new[] { gold.normalRate.text, gold.epicRate.text, gold.uniqueRate.text });
		Assert.Equal(new[] { "0%", "0%", "100%" }, new[] { cri.normalRate.text, cri.epicRate.text, cri.uniqueRate.text });
		// with every Normal and Unique hero done, gold gives only Epic heroes
		Enter(() => { foreach (string id in Starters.Concat(EpicsAndUniques.Skip(3))) ObscuredPrefs.SetInt(id + "_overLv", 60); });
		Play.Do("call ShowSummonRate#1.showRatePanel");
		gold = Play.Get<ShowSummonRate>(1);
		Assert.Equal(new[] { "0%", "100%", "0%" }, new[] { gold.normalRate.text, gold.epicRate.text, gold.uniqueRate.text });
		Play.NoErrors();
	}

	[Fact]
	public void SummonsAtGameLevelOneRaiseALowHeroButKeepTheExperienceOfAHigherOne()
	{
		// gold: only noob_knight is left to draw, at level 10; crystals: only jhawk, at level 6
		foreach (bool byGold in new[] { true, false })
		{
			Enter(() =>
			{
				// maxGameLv 1 makes a gold draw give 500 exp against 250 at level 0; a crystal
				// draw gives 200 times the hero's level, 6, on top of its 3000.
				ObscuredPrefs.SetInt("maxGameLv", 1);
				foreach (string id in EpicsAndUniques.Concat(Starters).Where(h => h != (byGold ? "noob_knight" : "jhawk"))) ObscuredPrefs.SetInt(id + "_overLv", 60);
				KnightAndJhawk(2250, 3000, 5000, 100);
			});
			Summon(byGold ? "spawnHeroByGold" : "spawnHeroByCri", 1);
			if (byGold) Assert.Equal(2250 + 500, Hero("hero_1").exp);
			else Assert.Equal(3000 + 200 * 6, Hero("hero_8").exp);
		}
		Play.NoErrors();
	}

	[Fact]
	public void TenSummonPaysOnlyForTheHeroesItGivesOnceAPoolEmpties()
	{
		// the last hero of a pool is at the top level, one draw below the over-level cap: drawing it empties the pool
		foreach (bool byGold in new[] { true, false })
		{
			HeroShopController shop = Enter(() =>
			{
				string last = byGold ? "noob_knight" : "jhawk";
				foreach (string id in (byGold ? Starters : EpicsAndUniques.Take(3)).Where(h => h != last)) ObscuredPrefs.SetInt(id + "_overLv", 60);
				// A gold draw adds one over level and a crystal draw at least two, so 59 and 58
				// reach the cap of 60 in one draw.
				ObscuredPrefs.SetInt(last + "_overLv", byGold ? 59 : 58);
				KnightAndJhawk(39000, 156000, 20000, 1000);
			});
			Summon(byGold ? "spawnHeroByGold" : "spawnHeroByCri", 10, 40f);
			int got = shop.spawnedList.Count;
			// The ten-summon stops once the pool is empty, so 1 to 9 heroes come out and only
			// those are paid for: 2000 gold or 100 crystals each.
			Assert.InRange(got, 1, 9);
			Assert.Equal(60, ObscuredPrefs.GetInt((byGold ? "noob_knight" : "jhawk") + "_overLv"));
			if (byGold) Assert.Equal(20000 - 2000 * got, ObscuredPrefs.GetLong("lgold"));
			else Assert.Equal(1000 - 100 * got, ObscuredPrefs.GetLong("lcristal"));
			Assert.Equal(1f, Time.timeScale);
		}
		Play.NoErrors();
	}

	[Fact]
	public void ItemsAreBoughtForGoldAndSoldForHalf()
	{
		HeroShopController shop = Enter(() => ObscuredPrefs.SetLong("lgold", 5000));
		Play.Do("call HeroShopController.selectItemTab 1");
		// Tab 1 lists the shields.
		Assert.Equal(new[] { "woodShield", "ironShield" }, shop.itemBoxList.Where(b => b.activeSelf).Select(b => b.name));
		ItemBoxController wood = shop.itemBoxList.Single(b => b.name == "woodShield").GetComponent<ItemBoxController>();
		wood.showItemDetail();
		// Showing an item's detail makes it the selected index and shows its 500 gold price.
		Assert.Equal(wood.idx, shop.selectItemIdx);
		Assert.Equal("500", shop.itemDetail.itemGold.text);
		// The dialog opens at 1; one down-up on the second count control raises it to 2, at 2 ×
		// 500 = 1,000 gold.
		Play.Do("call HeroShopController.showBuyOrSellDialog true", "down BuySellItemCountController#2", "up BuySellItemCountController#2");
		Assert.Equal("2", shop.itemCountTxt.text);
		Assert.Equal("1,000", shop.sellGoldTxt.text);
		Play.Do("call HeroShopController.buyOrSellItem");
		Assert.Equal(4000, ObscuredPrefs.GetLong("lgold"));
		Assert.Equal(2, shop.item.getItemCnt("woodShield"));
		Assert.Equal("2", wood.itemCnt.text);
		// Buying closes the dialog, and the box shows the new count.
		Assert.False(shop.buyDialog.activeSelf);
		// selling: the count stops at what is owned and at 1; each pays half the price
		Play.Do("call HeroShopController.showBuyOrSellDialog false");
		for (int i = 0; i < 3; i++) Play.Do("down BuySellItemCountController#2", "up BuySellItemCountController#2");
		Assert.Equal("2", shop.itemCountTxt.text);
		for (int i = 0; i < 3; i++) Play.Do("down BuySellItemCountController#1", "up BuySellItemCountController#1");
		Assert.Equal("1", shop.itemCountTxt.text);
		Play.Do("call HeroShopController.buyOrSellItem");
		// Selling one pays 250: 4000 + 250 = 4250.
		Assert.Equal(4250, ObscuredPrefs.GetLong("lgold"));
		Assert.Equal(1, shop.item.getItemCnt("woodShield"));
		// The sale is still there after the shop reloads.
		Engine.LoadScene("shop");
		Play.Wait(0.1f);
		Assert.Equal(1, HeroShopController.instance.item.getItemCnt("woodShield"));
		shop = HeroShopController.instance;
		shop.itemBoxList.Single(b => b.name == "ironShield").GetComponent<ItemBoxController>().showItemDetail();
		Play.Do("call HeroShopController.showBuyOrSellDialog false");
		// Selling an item not owned shows this message and no dialog.
		Assert.Equal("You do not have this item.", shop.dialogTxt.text);
		Assert.False(shop.buyDialog.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void DungeonChestPaysCrystalsForAnItemAndTurnsOffWhenTheNextIsUnaffordable()
	{
		HeroShopController shop = Enter(() =>
		{
			ObscuredPrefs.SetBool("dungeon_open", true);
			// GameLv5_stage 10 is the floor count that the chest and ad prices use; a chest costs
			// 1400 here.
			ObscuredPrefs.SetInt("GameLv5_stage", 10);
			ObscuredPrefs.SetLong("lcristal", 2800);
		});
		DungeonItemController dungeon = DungeonItemController.instance;
		Assert.True(shop.dungeonTab.activeSelf);
		Assert.Equal("1400", dungeon.cryText[0].text);
		Play.Do("call DungeonItemController.summonItem 0");
		Assert.Equal(1400, ObscuredPrefs.GetLong("lcristal"));
		// one more chest is still affordable
		Assert.True(dungeon.cryBtns[1].interactable);
		// The item is read only after 5 seconds, once the chest has given it.
		Play.Wait(5f);
		Items.ItemInfo won = shop.item.ItemsList.Single();
		Assert.Matches("^(knightSword_[345]|dragonSword_2)$", won.id);
		Assert.Equal(1, won.count);
		Assert.NotEqual("", dungeon.itemsName[0].text);
		Play.Do("call DungeonItemController.summonItem 1");
		Assert.Equal(0, ObscuredPrefs.GetLong("lcristal"));
		// At 0 crystals the next chest is unaffordable, and every crystal and ad button is off.
		Assert.All(dungeon.cryBtns.Concat(dungeon.adBtns), b => Assert.False(b.interactable));
		Play.Wait(5f);
		Assert.Equal(2, shop.item.ItemsList.Sum(i => i.count));
		Play.NoErrors();
	}

	[Fact]
	public void RewardedAdPaysCrystalsOrAChestItem()
	{
		// shownCount is static across tests, so it is taken first and compared as a difference.
		int shown = Advertisement.shownCount;
		HeroShopController shop = Enter();
		Play.Do("call AdsController.ShowRewardedAd");
		// Without the dungeon an ad pays 40 crystals and counts once in adcount.
		Assert.Equal(40, ObscuredPrefs.GetLong("lcristal"));
		Assert.Equal(1, ObscuredPrefs.GetInt("adcount"));
		Assert.Equal(shown + 1, Advertisement.shownCount);
		Advertisement.ready = false;
		Play.Do("call AdsController.ShowRewardedAd");
		Assert.Equal("NO MORE AD, TRY LATER :)", shop.dialogTxt.text);
		Assert.Equal(40, ObscuredPrefs.GetLong("lcristal"));
		// with the dungeon open an ad pays 50 + 2 a floor, or opens a chest
		shop = Enter(() => { ObscuredPrefs.SetBool("dungeon_open", true); ObscuredPrefs.SetInt("GameLv5_stage", 10); });
		// Floor 10 gives 50 + 2 × 10 = 70.
		Assert.Equal("Watch an ad: +70 crystals", shop.howCry.text);
		Play.Do("call AdsController.ShowRewardedAd");
		Assert.Equal(70, ObscuredPrefs.GetLong("lcristal"));
		Play.Do("call AdsController.ShowReswardedAdForDungeonItem 2");
		// isDungeon is back to false after the chest ad, which gives an item instead of crystals
		// while still counting in adcount.
		Assert.False(AdsController.isDungeon);
		Play.Wait(5f);
		Assert.Equal(70, ObscuredPrefs.GetLong("lcristal"));
		Assert.Equal(2, ObscuredPrefs.GetInt("adcount"));
		Assert.Matches("^(knightBoots_[345]|dragonBoots_2)$", shop.item.ItemsList.Single().id);
		// a chest ad that is not ready or is skipped leaves the next crystal ad paying crystals
		foreach (var (ready, result) in new[] { (false, ShowResult.Finished), (true, ShowResult.Skipped) })
		{
			(Advertisement.ready, Advertisement.result) = (ready, result);
			long crystals = ObscuredPrefs.GetLong("lcristal");
			Play.Do("call AdsController.ShowReswardedAdForDungeonItem 1");
			(Advertisement.ready, Advertisement.result) = (true, ShowResult.Finished);
			Play.Do("call AdsController.ShowRewardedAd");
			Assert.Equal(crystals + 70, ObscuredPrefs.GetLong("lcristal"));
		}
		Play.Wait(5f);
		// Neither failed chest ad gave an item.
		Assert.Single(shop.item.ItemsList);
		Play.NoErrors();
	}

	[Fact]
	public void PurchasesShowPricesAreRefusedUnpaidAndGrantOnlyWhenProcessed()
	{
		// a new process: billing initialises afresh with these prices
		IapSingletonController.m_singleton = null;
		foreach (string f in new[] { "storeController", "extensionProvider" })
			typeof(Purchaser).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		UnityPurchasing.prices["cristal1"] = "$1.99";
		UnityPurchasing.prices["goliath"] = "$9.99";
		HeroShopController shop = Enter();
		IapUiController iap = IapUiController.instance;
		Assert.Equal("$1.99", iap.product_prices[0].text);
		Assert.Equal("$9.99", iap.product_prices[7].text);
		// The first button only sends a cristal1 request to the store; nothing is granted until
		// ProcessPurchase runs.
		Play.Do("call Button#1.Press");
		Assert.Equal("cristal1", UnityPurchasing.purchaseRequests.Last());
		Assert.Equal(0, ObscuredPrefs.GetLong("lcristal"));
		Assert.False(ObscuredPrefs.GetBool("isvip"));
		// a store's own grant: the first purchase makes a VIP, later ones pay 20% more
		Purchaser billing = IapSingletonController.m_singleton;
		billing.ProcessPurchase(new PurchaseEventArgs(new Product("cristal1")));
		// The first grant gives 1000 crystals and VIP; cristal2 after it pays 20% more, 1000 +
		// 3000 × 1.2 = 4600.
		Assert.Equal(1000, ObscuredPrefs.GetLong("lcristal"));
		Assert.True(iap.vipPanel.activeSelf);
		billing.ProcessPurchase(new PurchaseEventArgs(new Product("cristal2")));
		Assert.Equal(4600, ObscuredPrefs.GetLong("lcristal"));
		Assert.Equal("4,600", shop.cristal.text);
		billing.ProcessPurchase(new PurchaseEventArgs(new Product("princess")));
		MyHeroes.HeroInfo legend = Hero("hero_8");
		Assert.Equal(("princess", "Legend", 8), (legend.id, legend.type, ObscuredPrefs.GetInt("heroCount")));
		// Buying the Legend adds it as hero_8 and shows its legend display; buyBtns 4 and 5 are
		// off afterwards while 6 stays on.
		Assert.True(iap.legendHero[0].activeSelf);
		Assert.False(iap.buyBtns[4].interactable);
		Assert.False(iap.buyBtns[5].interactable);
		Assert.True(iap.buyBtns[6].interactable);
		Play.NoErrors();
	}

	[Fact]
	public void ExitSavesAndGoesToTheMap()
	{
		HeroShopController shop = Enter(() => ObscuredPrefs.SetLong("lcristal", 100));
		Summon("spawnHeroByCri", 1);
		// heroCount is lowered behind the shop, and the exit writes the shop's own count, 8, back
		// before loading the map.
		ObscuredPrefs.SetInt("heroCount", 7);
		Play.Do("call HeroShopController.exitBtn");
		Assert.False(shop.returnExitBtn.interactable);
		Assert.Equal(8, ObscuredPrefs.GetInt("heroCount"));
		Assert.Equal("gamemap", LoadingController.sceneName);
		Play.Until("gamemap", 2f);
		Play.Wait(0.5f);
		Play.NoErrors();
	}
}
