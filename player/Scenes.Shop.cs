// The "shop" scene builder and its own prefabs (Shop_ItemBox, Shop_DungeonItemBox, SpawnedHero, BossItemEffect):
// hero summons for gold and crystals, the item shop, dungeon chests, rewarded ads and in-app purchases.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>Dungeon floors (GameLv5_stage) that open each chest tier; one tier per boss item grade.</summary>
	static readonly int[] ShopChestLimits = { 1, 10, 20 };
	/// <summary>Chest order: weapon, shield, boots, ring (the item parts 0..3).</summary>
	static readonly string[] ShopChestParts = { "Sword", "Shield", "Boots", "Ring" };

	[Scene("shop")]
	static void Shop()
	{
		Build.Camera();
		GameObject canvas = Build.Canvas();
		Build.Obj<AudioSource>("bgm");
		Transform ui = canvas.transform;

		// The shop's Start runs first: the dungeon chests, the purchase panel, the ads and the item boxes use its instance.
		HeroShopController shop = Build.Obj<HeroShopController>("HeroShopController", ui);
		// The purchase buttons come first so that the player reaches them as Button#1..#8.
		IapUiController iap = Build.Obj<IapUiController>("IapUiController", ui);
		var buy = new Button[8];
		for (int i = 0; i < buy.Length; i++) buy[i] = Build.Obj<Button>("buyBtn" + i, iap.transform);
		iap.Set("buyBtns", buy).Length("product_crys", 4).Length("product_prices", 8).Length("product_vipPanels", 4)
			.Set("bonus", HiddenList("bonus", 4, iap.transform)).Length("legendBlockPanel", 3)
			.Set("legendHero", HiddenList("legendHero", 3, iap.transform))
			.Set("vipPanel", Build.Hidden("vipPanel", iap.transform)).Set("legendBuyedPanel", Build.Hidden("legendBuyedPanel", iap.transform))
			.Set("restorePanel", Build.Hidden("restorePanel", iap.transform));

		Build.Obj<Items>("Items");
		Build.Obj<ItemSetController>("ItemSetController");
		Build.Obj<AdsController>("AdsController");
		GamePlayController play = Build.Obj<GamePlayController>("GamePlayController");
		play.Set("cloudPanel", Build.Hidden("cloudPanel", play.transform)).Set("icloudPanel", Build.Hidden("icloudPanel", play.transform));

		// Summon altar: effects, circles and name plates stay off until a summon shows them.
		Transform s = shop.transform;
		Button skip = Build.Hidden("skipBtn", s).AddComponent<Button>();
		shop.Set("skipBtn", skip).Length("summonButtons", 4)
			.Set("makeSureDialog", Build.Hidden("makeSureDialog", s))
			.Set("epicEffect", Build.Hidden("epicEffect", s)).Set("uniqueEffect", Build.Hidden("uniqueEffect", s))
			.Set("papperLeft", Build.Hidden("papperLeft", s)).Set("papperRight", Build.Hidden("papperRight", s))
			.Set("heroNameNormalBg", Build.Hidden("heroNameNormalBg", s)).Set("heroNameEpicBg", Build.Hidden("heroNameEpicBg", s))
			.Set("heroNameUniqueBg", Build.Hidden("heroNameUniqueBg", s))
			.Set("heroGrade", Build.Hidden("heroGrade", s).AddComponent<Text>())
			.Set("dungeonTab", Build.Hidden("dungeonTab", s));
		for (int i = 1; i <= 3; i++)
		{
			GameObject circle = Build.Hidden("circle" + i, s);
			circle.AddComponent<Image>();
			shop.Set("circle" + i, circle);
		}
		shop.Set("summonPoint", Build.Obj("summonPoint", s).transform).Set("summonedPoint", Build.Obj("summonedPoint", s).transform);
		shop.summonPoint.position = new Vector3(0f, -1f, 0f);
		shop.summonedPoint.position = new Vector3(0f, 0.5f, 0f);
		GameObject dialog = Build.Hidden("dialog", s);
		shop.Set("dialog", dialog).Set("dialogTxt", Build.Text("dialogTxt", dialog.transform));

		// Buy / sell dialog with its count buttons (down lowers, up raises).
		GameObject buyDialog = Build.Hidden("buyDialog", s);
		Transform b = buyDialog.transform;
		shop.Set("buyDialog", buyDialog).Set("itemCountTxt", Build.Text("itemCountTxt", b)).Set("buyOrSellTxt", Build.Text("buyOrSellTxt", b))
			.Set("sellGoldTxt", Build.Text("sellGoldTxt", b)).Set("sellCryTxt", Build.Text("sellCryTxt", b))
			.Set("maxBtn", Build.Obj<Button>("maxBtn", b));
		Build.Obj<BuySellItemCountController>("countDown", b).Set("isIncrease", false);
		Build.Obj<BuySellItemCountController>("countUp", b).Set("isIncrease", true);

		ItemDetailController itemDetail = Build.Obj<ItemDetailController>("itemDetail", ui);
		itemDetail.Length("infoList", 11).Length("setinfoList", 11);
		// The hero detail belongs to the heroes scene: here a closed panel that nothing opens.
		itemDetail.Set("heroDetail", Build.Hidden("heroDetail", itemDetail.transform).AddComponent<HeroDetailController>());
		shop.Set("itemDetail", itemDetail);

		// Summon rates for gold and for crystals, each with its own panel.
		ShowSummonRate goldRate = Build.Obj<ShowSummonRate>("goldRate", ui).Set("gold", true);
		goldRate.Set("summonRatePanel", Build.Hidden("summonRatePanel", goldRate.transform));
		ShowSummonRate criRate = Build.Obj<ShowSummonRate>("criRate", ui).Set("gold", false);
		criRate.Set("summonRatePanel", Build.Hidden("summonRatePanel", criRate.transform));
		foreach (ShowSummonRate rate in new[] { goldRate, criRate })
		{
			Transform p = rate.summonRatePanel.transform;
			rate.Set("normalRate", Build.Text("normalRate", p)).Set("epicRate", Build.Text("epicRate", p)).Set("uniqueRate", Build.Text("uniqueRate", p));
		}

		// Dungeon chests: four chests (weapon, shield, boots, ring), tiers of knight bases and dragon boss items.
		DungeonItemController dungeon = Build.Obj<DungeonItemController>("DungeonItemController", ui);
		ItemDetailController dungeonDetail = Build.Hidden("dungeonItemDetail", dungeon.transform).AddComponent<ItemDetailController>();
		dungeonDetail.Length("infoList", 11).Length("setinfoList", 11).Set("heroDetail", itemDetail.heroDetail);
		var normal = new List<DungeonItem>();
		var boss = new List<DungeonItem>();
		for (int t = 0; t < ShopChestLimits.Length; t++)
		{
			normal.Add(new DungeonItem { items = System.Array.ConvertAll(ShopChestParts, p => "knight" + p) });
			boss.Add(new DungeonItem { items = System.Array.ConvertAll(ShopChestParts, p => "dragon" + p + "_" + (t + 1)) });
		}
		dungeon.Set("itemDetail", dungeonDetail).Set("limitLevels", (int[])ShopChestLimits.Clone())
			.Set("normalItmes", normal).Set("bossItmes", boss)
			.Length("chests", 4).Length("items", 4).Length("itemsName", 4).Length("cryText", 4).Length("cryBtns", 4).Length("adBtns", 4);

		// Tutorial: its panels are closed until a step opens them; it holds the exit and item tab buttons.
		TutorialController tuto = Build.Obj<TutorialController>("TutorialController", ui);
		GameObject tutoPanel = Build.Hidden("tutoPanel", tuto.transform);
		tuto.Set("tutoBg", Build.Hidden("tutoBg", tuto.transform)).Set("tutoPanel", tutoPanel)
			.Set("tuto_describe", Build.Text("tuto_describe", tutoPanel.transform)).Set("tuto_btn", Build.Text("tuto_btn", tutoPanel.transform))
			.Set("pointObj", Build.Hidden("pointObj", tuto.transform).MakeRect());
		Button exit = Build.Obj<Button>("returnExitBtn", ui);
		Button itemTab = Build.Obj<Button>("itemTab", ui);
		shop.Set("returnExitBtn", exit).Set("itemTab", itemTab);
		tuto.Set("interactibles", new List<Button> { exit, itemTab });
	}

	static GameObject[] HiddenList(string name, int n, Transform parent)
	{
		var list = new GameObject[n];
		for (int i = 0; i < n; i++) list[i] = Build.Hidden(name + i, parent);
		return list;
	}
}

public static partial class Prefabs
{
	/// <summary>An item shop box: its picture, its count (outlined) and the box image that marks the selection.</summary>
	[Prefab("Shop_ItemBox")]
	static GameObject ShopItemBox(string path)
	{
		var go = new GameObject(path);
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		ItemBoxController box = go.AddComponent<ItemBoxController>();
		box.itemImg = Build.Obj<Image>("itemImg", go);
		box.itemCnt = Build.Obj<Text>("itemCnt", go);
		box.itemCnt.gameObject.AddComponent<Outline>();
		return go;
	}

	/// <summary>A dungeon item box: like the shop box, for items won from chests.</summary>
	[Prefab("Shop_DungeonItemBox")]
	static GameObject ShopDungeonItemBox(string path)
	{
		var go = new GameObject(path);
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		DungeonItemBoxController box = go.AddComponent<DungeonItemBoxController>();
		box.itemImg = Build.Obj<Image>("itemImg", go);
		box.itemCnt = Build.Obj<Text>("itemCnt", go);
		box.itemCnt.gameObject.AddComponent<Outline>();
		return go;
	}

	/// <summary>One line of the summon list: the hero's picture and what the summon gave (outlined, colour cycling).</summary>
	[Prefab("SpawnedHero")]
	static GameObject SpawnedHero(string path)
	{
		var go = new GameObject(path);
		go.AddComponent<Animator>();
		go.AddComponent<Button>();
		SpawnedHeroInfo info = go.AddComponent<SpawnedHeroInfo>();
		info.heroImg = Build.Obj<Image>("heroImg", go);
		info.info = Build.Obj<Text>("info", go);
		info.info.gameObject.AddComponent<Outline>();
		return go;
	}

	/// <summary>The sparkle over a boss item won from a chest.</summary>
	[Prefab("BossItemEffect")]
	static GameObject BossItemEffect(string path)
	{
		var go = new GameObject(path);
		go.AddComponent<ParticleSystem>();
		return go;
	}
}
