// Scene builder for "myheroes" (the hero collection: list, filter and sort, a hero's detail, equipment and the
// over-level up) and the prefabs only it loads: myHero_HeroBox (one hero's box) and myHero_ItemBox (one inventory
// box).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The hero collection: the boxes are laid out by MyHeroesController.Start; the detail, item and
	/// over-level panels wait hidden until a box or button opens them.</summary>
	[Scene("myheroes")]
	static void MyHeroesScene()
	{
		Wiring.Leave.Add("HeroDetailController.mHero");
		Wiring.Leave.Add("HeroDetailController.heroObj");
		Wiring.Leave.Add("HeroDetailController.eWeapon");
		Wiring.Leave.Add("HeroDetailController.eShield");
		Wiring.Leave.Add("HeroDetailController.eBoots");
		Wiring.Leave.Add("HeroDetailController.eRing");

		Build.Camera();
		GameObject canvas = Build.Canvas();
		MyHeroesController heroes = Build.Obj<MyHeroesController>("MyHeroesController", canvas);
		heroes.overoverMaxLv = 100;
		heroes.Set("legendTabBtn", Build.Hidden("legendTabBtn", canvas.transform));

		TutorialController tuto = Build.Obj<TutorialController>("TutorialController", canvas);
		GameObject tutoPanel = Build.Hidden("tutoPanel", tuto.transform);
		tuto.Set("tutoBg", Build.Hidden("tutoBg", tuto.transform)).Set("tutoPanel", tutoPanel)
			.Set("tuto_describe", Build.Text("tuto_describe", tutoPanel.transform)).Set("tuto_btn", Build.Text("tuto_btn", tutoPanel.transform));
		tuto.Set("pointObj", Build.Hidden("pointObj", tuto.transform).MakeRect());
		// the two tab rows the heroes tutorial locks and frees again (enableBtns 0 and 1)
		tuto.Length("interactibles", 2);

		Build.Obj<ItemSetController>("ItemSetController");
		Build.Obj<Items>("Items");
		MyHeroesTabControl tabs = Build.Obj<MyHeroesTabControl>("MyHeroesTabControl", canvas);

		// A hero's detail: preview spot, grade banners, stats, skills, equipment.
		GameObject panel = Build.Hidden("heroDetailPanel", canvas.transform);
		panel.MakeRect();
		HeroDetailController detail = panel.AddComponent<HeroDetailController>();
		heroes.Set("heroDetailPanel", panel);
		RectTransform heroPosition = Build.Obj("heroPosition", panel).MakeRect();
		heroPosition.position = new Vector3(0f, 1.5f, 0f);
		heroes.Set("heroPosition", heroPosition);

		GameObject skillPanel = Build.Obj("skillPanel", panel);
		var skills = new System.Collections.Generic.List<Button> { ImageButton("skill0", skillPanel), ImageButton("skill1", skillPanel) };
		Button passive = ImageButton("passive", skillPanel);
		Text skillName = Build.Text("skillName", skillPanel.transform);
		Text skillgetLevel = Build.Text("skillgetLevel", skillPanel.transform);
		Text skillCool = Build.Text("skillCool", skillPanel.transform);
		// the description text carries both describers: the passive one writes into the same Text
		Text describeText = Build.Text("skillDescribe", skillPanel.transform);
		SkillDescribtion describe = describeText.gameObject.AddComponent<SkillDescribtion>().Set("skillDescribe", describeText);
		PassiveSkillDescribtion passiveDescribe = Build.Obj<PassiveSkillDescribtion>("passiveDescribe", skillPanel);
		passiveDescribe.Set("passive", passive).Set("skill", skills).Set("skillDescribe", describe)
			.Set("skillName", skillName).Set("skillgetLevel", skillgetLevel).Set("skillCool", skillCool);
		detail.Set("skill", skills).Set("passive", passive).Set("skillDescribe", describe).Set("passiveDescribe", passiveDescribe)
			.Set("skillName", skillName).Set("skillgetLevel", skillgetLevel).Set("skillCool", skillCool);

		// Equipment: the worn item of the picked slot, the inventory, the item's detail with equip / take off.
		GameObject itemPanel = Build.Hidden("itemPanel", panel.transform);
		GameObject equiped = Build.Hidden("equiped", itemPanel.transform);
		equiped.AddComponent<Image>();
		MyHeroItemController worn = equiped.AddComponent<MyHeroItemController>();
		equiped.AddComponent<Button>().onClick.AddListener(() => worn.showItemDetail(true));
		detail.Set("equiped", equiped);
		heroes.Set("itemContents", Build.Obj("itemContents", itemPanel).MakeRect());
		ItemDetailController itemDetail = Build.Obj<ItemDetailController>("itemDetail", itemPanel);
		// each stat row holds its text, so a hidden row hides its value (the order is the one setItemDetail indexes)
		string[] stats = { "dmg", "atkSpeed", "atkRange", "critRate", "critChance", "armor", "hp", "moveSpeed", "Cooltime", "magicDmg", "stun" };
		string[] setStats = { "setDmg", "setMagicDmg", "setArmor", "setHp", "setAtkSpeed", "setAtkRange", "setCritRate", "setCritChance", "setMoveSpeed", "setCooltime" };
		itemDetail.Set("infoList", stats.Select(t => Row(itemDetail, t)).ToList());
		itemDetail.Set("setinfoList", new[] { Build.Hidden("setTitle", itemDetail.transform) }.Concat(setStats.Select(t => Row(itemDetail, t))).ToList());
		itemDetail.Set("itemGoldobj", Row(itemDetail, "itemGold")).Set("itemCriobj", Row(itemDetail, "itemCri"));
		GameObject equipBtn = Build.Obj("equipBtn", itemDetail.transform);
		equipBtn.AddComponent<Image>();
		equipBtn.AddComponent<Button>().onClick.AddListener(itemDetail.equipItemFunction);
		GameObject unEquipBtn = Build.Hidden("unEquipBtn", itemDetail.transform);
		unEquipBtn.AddComponent<Image>();
		unEquipBtn.AddComponent<Button>().onClick.AddListener(itemDetail.unEqipedItem);
		itemDetail.Set("equipBtn", equipBtn).Set("unEquipBtn", unEquipBtn);
		tabs.Set("skillPanel", skillPanel).Set("itemPanel", itemPanel);

		// Over-level up: its button shows for heroes of level 100 and more (or Legend) once the dungeon is open.
		GameObject overlvPanel = Build.Hidden("overlvUpPanel", panel.transform);
		OverlvUpController overlv = overlvPanel.AddComponent<OverlvUpController>();
		GameObject upBtn = Build.Obj("upBtn", overlvPanel);
		upBtn.AddComponent<Image>();
		Button up = upBtn.AddComponent<Button>();
		up.onClick.AddListener(overlv.addOverOverMaxLv);
		overlv.Set("upBtn", up).Set("upText", Build.Text("upText", upBtn.transform)).Set("levelUPobj", Build.Hidden("levelUPobj", overlvPanel.transform));
		GameObject overoverBtn = Build.Hidden("overoverBtn", panel.transform);
		overoverBtn.AddComponent<Image>();
		overoverBtn.AddComponent<Button>().onClick.AddListener(() => overlvPanel.SetActive(true));
		detail.Set("overoverBtn", overoverBtn);
		detail.Set("blockClick", Build.Hidden("blockClick", panel.transform));
	}

	/// <summary>A hidden row of the item detail with its value text, which goes in the field of the same name.</summary>
	static GameObject Row(ItemDetailController detail, string text)
	{
		GameObject row = Build.Hidden(text + "Row", detail.transform);
		detail.Set(text, Build.Text(text, row.transform));
		return row;
	}

	static Button ImageButton(string name, GameObject parent)
	{
		GameObject go = Build.Obj(name, parent);
		go.AddComponent<Image>();
		return go.AddComponent<Button>();
	}
}

public static partial class Prefabs
{
	/// <summary>One hero's box in the list: its picture, name and level (the level text glows through a
	/// SpawnedHeroInfo past the level cap), the four equipment pictures and the in-party mark.</summary>
	[Prefab("myHero_HeroBox")]
	static GameObject MyHeroBox(string path)
	{
		GameObject go = Build.Obj("myHero_HeroBox");
		go.MakeRect();
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		HeroBoxController box = go.AddComponent<HeroBoxController>();
		Text level = Build.Text("heroLevel", go.transform);
		level.gameObject.AddComponent<Outline>();
		SpawnedHeroInfo glow = level.gameObject.AddComponent<SpawnedHeroInfo>();
		glow.Set("info", level);
		glow.enabled = false;
		box.Set("heroLevel", level).Set("ongameImg", Build.Hidden("ongameImg", go.transform));
		return go;
	}

	/// <summary>One inventory box: the item's picture and count.</summary>
	[Prefab("myHero_ItemBox")]
	static GameObject MyHeroItemBox(string path)
	{
		GameObject go = Build.Obj("myHero_ItemBox");
		go.MakeRect();
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		go.AddComponent<MyHeroItemController>();
		return go;
	}
}
