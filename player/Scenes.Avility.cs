// Scene builders for the ability upgrade screen ("avility") and the ending ("ending"), and the prefabs the ending
// holds or loads: its walking heroes (Ending/hero/{id}) and the firework each hero carries ("firework").
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The four helper abilities in the order AvilityControl indexes them; their Text objects are named by SystemText keys.</summary>
	static readonly string[] Avilities = { "boomman", "iceman", "goblin", "healman" };

	/// <summary>Ability upgrades: one row a helper (name, effect, spawn rate, price, crystal price, upgrade button).</summary>
	[Scene("avility")]
	static void Avility()
	{
		Build.Camera();
		GameObject canvas = Build.Canvas();
		AvilityControl avility = Build.Obj<AvilityControl>("AvilityControl", canvas.transform);
		GameObject panel = Build.Obj("canvasPanel", canvas.transform);

		var names = new List<Text>(); var infos = new List<Text>(); var rates = new List<Text>();
		var golds = new List<Text>(); var cris = new List<Text>(); var criImgs = new List<Image>();
		var btnTxts = new List<Text>(); var btns = new List<Button>();
		for (int i = 0; i < Avilities.Length; i++)
		{
			string key = "avility_" + Avilities[i];
			Transform row = Build.Obj("row_" + Avilities[i], panel).transform;
			names.Add(Build.Text(key, row));
			infos.Add(Build.Text(key + "_info", row));
			rates.Add(Build.Text(key + "_rate", row));
			golds.Add(Build.Text("gold", row));
			cris.Add(Build.Text("cri", row));
			criImgs.Add(Build.Obj<Image>("criImg", row));
			Button up = Build.Obj<Button>("upBtn", row);
			btnTxts.Add(Build.Text("Text", up.transform, "UP"));
			int idx = i;
			up.onClick.AddListener(() => avility.upAvility(idx));
			btns.Add(up);
		}
		Button exit = Build.Obj<Button>("exitBtn", canvas.transform);
		exit.onClick.AddListener(avility.returnTotheGameMap);
		GameObject dialog = Build.Hidden("dialog", canvas.transform);

		avility.Set("avilityName", names).Set("avilityInfo", infos).Set("avilityRate", rates)
			.Set("avilityGold", golds).Set("avilityCri", cris).Set("avilityCriImg", criImgs)
			.Set("avilityBtnTxt", btnTxts).Set("avilityUpBtn", btns)
			.Set("gold", Build.Text("gold", canvas.transform)).Set("cristal", Build.Text("cristal", canvas.transform))
			.Set("subscribe", Build.Text("subscribe", panel.transform))
			.Set("dialog", dialog).Set("dialogTxt", Build.Text("dialogTxt", dialog.transform))
			.Set("exitBtn", exit).Set("canvasPanel", panel.MakeRect())
			.Set("buyAudio", Build.Obj<AudioSource>("buyAudio", canvas.transform));
	}

	/// <summary>The heroes who walk across the ending, carrying fireworks.</summary>
	static readonly string[] EndingHeroes = { "noob_knight", "noob_magition", "noob_archer", "noob_healer", "ddongcat", "theif", "chemist" };

	/// <summary>The ending: heroes walk with fireworks while the credits rise, then the maker's logo (brivotor) shows.</summary>
	[Scene("ending")]
	static void Ending()
	{
		Build.Camera();
		GameObject canvas = Build.Canvas();
		var heroes = new List<GameObject>();
		foreach (string id in EndingHeroes) heroes.Add((GameObject)Resources.Load("Ending/hero/" + id));
		EndingController ending = Build.Obj<EndingController>("EndingController");

		GameObject credit = Build.Obj("credit", canvas.transform);
		RectTransform rect = credit.MakeRect();
		rect.localPosition = Vector3.zero;
		Build.Text("thanks", credit.transform, "Thank you for playing!");
		Build.Text("staff", credit.transform, "Staff").transform.localPosition = new Vector3(0, -200, 0);
		GameObject brivotor = Build.Hidden("brivotor", canvas.transform);
		brivotor.AddComponent<Image>().sprite = Build.Sprite("brivotor");

		Button exit = Build.Obj<Button>("exitTopBtn", canvas.transform);
		exit.onClick.AddListener(ending.exitTopBtn);
		ending.Set("heroes", heroes).Set("credit", rect).Set("brivotor", brivotor);
	}
}

public static partial class Prefabs
{
	/// <summary>An ending hero: a hero's parts (HeroControl, its collider, items, passive, mover, finder, skills) on one
	/// walking sprite; the ending turns the battle parts off.</summary>
	[Prefab("Ending/hero/")]
	static GameObject EndingHero(string path)
	{
		string id = path.Substring(path.LastIndexOf('/') + 1);
		Wiring.Leave.Add("FindEnemy.target");
		var go = new GameObject(id);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite(id);
		Animator animator = go.AddComponent<Animator>();
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<HeroControl>().Set("mAnimator", animator).Set("id", id);
		go.AddComponent<ItemControl>();
		go.AddComponent<PassiveControl>();
		go.AddComponent<HeroMove>().Set("mAnimator", animator);
		go.AddComponent<FindEnemy>();
		go.AddComponent<HeroSkillControl>();
		return go;
	}

	/// <summary>The firework a hero carries: a shot, then a burst, shown by FireworkCnotroller.</summary>
	[Prefab("firework")]
	static GameObject Firework(string path)
	{
		var go = new GameObject("firework");
		FireworkCnotroller firework = go.AddComponent<FireworkCnotroller>();
		GameObject shoot = new GameObject("shoot");
		shoot.transform.SetParent(go.transform, false);
		shoot.AddComponent<ParticleSystem>();
		shoot.SetActive(false);
		GameObject fire = new GameObject("fire");
		fire.transform.SetParent(go.transform, false);
		fire.AddComponent<ParticleSystem>();
		fire.AddComponent<AudioSource>();
		fire.SetActive(false);
		firework.Set("shoot", shoot).Set("fire", fire);
		return go;
	}
}
