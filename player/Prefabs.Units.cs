// The battle's units as prefabs: heroes (Hero/{type}/{id}), monsters (Monster/{id}, by their type in Monster.xml)
// and the archers' shots (MonsterAttack/{id}). What each holds is what the scripts reach on it: the hero's control,
// move, target search, items, skills and passive with an Animator whose Attack clips get the attack event; the
// monster's control with its health bar, damage handler, path walk, drops and, by type, its attack or boss parts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

public static partial class Prefabs
{
	/// <summary>The data of one unit in an XML file ("XML/Hero" or "XML/Monster"): its group element's name and its node.</summary>
	static (string group, XmlNode node) Unit(string file, string id)
	{
		var text = Resources.Load<TextAsset>(file);
		if (text == null) return (null, null);
		var doc = new XmlDocument();
		doc.LoadXml(text.text);
		XmlNode node = doc.SelectSingleNode(string.Format("//*[@id='{0}']", id));
		return (node?.ParentNode?.Name, node);
	}

	/// <summary>An animator controller with these clips; the first is the default state.</summary>
	public static RuntimeAnimatorController Controller(params (string name, float length, bool loop)[] clips)
	{
		return new RuntimeAnimatorController
		{
			animationClips = clips.Select(c => new AnimationClip(c.name, c.length) { isLooping = c.loop }).ToArray()
		};
	}

	/// <summary>The four points a monster walks around the field, clockwise from the top right; an asset that
	/// every monster prefab shares, as a designer would point the prefab at a path object.</summary>
	static Transform[] path;
	static Transform[] MonsterPath()
	{
		if (path != null && path.All(p => p)) return path;
		var root = new GameObject("MonsterPath");
		// z 0.5: midway between the heroes' set places (z 1) and where a drag or a touch puts them (z 0), so both reach.
		Vector3[] at = { new Vector3(1.9f, 3.1f, 0.5f), new Vector3(1.9f, -1.1f, 0.5f), new Vector3(-1.9f, -1.1f, 0.5f), new Vector3(-1.9f, 3.1f, 0.5f) };
		path = new Transform[at.Length];
		for (int i = 0; i < at.Length; i++)
		{
			path[i] = Build.Obj("point" + i, root).transform;
			path[i].position = at[i];
		}
		return path;
	}

	/// <summary>Hero/{type}/{id}: a hero of Hero.xml.</summary>
	[Prefab("Hero/")]
	static GameObject Hero(string path)
	{
		string[] parts = path.Split('/');
		string id = parts[parts.Length - 1], type = parts.Length > 2 ? parts[1] : "";
		var (group, node) = Unit("XML/Hero", id);
		if (node == null) return null;
		Wiring.Leave.Add("HeroControl.ArmorRed");
		Wiring.Leave.Add("FindEnemy.target");

		var go = new GameObject(id) { tag = "Hero" };
		go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(id);
		Animator animator = go.AddComponent<Animator>();
		animator.runtimeAnimatorController = Controller(("Idle", 1f, true), ("Attack", 0.5f, false), ("Trans_Attack", 0.5f, false), ("Skill1_attack", 0.5f, false));
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.4f, 0.6f);
		box.offset = new Vector2(0f, 0.3f);

		// Start order: the hero's data first (skills and passive come from it), then what reads it.
		HeroControl hero = go.AddComponent<HeroControl>();
		HeroMove move = go.AddComponent<HeroMove>();
		FindEnemy find = go.AddComponent<FindEnemy>();
		ItemControl items = go.AddComponent<ItemControl>();
		HeroSkillControl skills = go.AddComponent<HeroSkillControl>();
		PassiveControl passive = node.SelectSingleNode("passive") != null ? go.AddComponent<PassiveControl>() : null;

		Transform spot = Build.Obj("AttackSpot", go).transform;
		spot.localPosition = new Vector3(0f, 0.3f, 0f);
		SpriteRenderer range = Build.Obj<SpriteRenderer>("range", go);
		range.sprite = Build.Sprite("range");
		range.enabled = false;

		hero.Set("type", group ?? type).Set("id", id).Set("mAnimator", animator).Set("AttackSpot", spot)
			.Set("nonAttack", Build.Hidden("nonAttack", go.transform)).Set("healingEffect", Build.Hidden("healingEffect", go.transform));
		move.Set("mAnimator", animator).Set("rangeRender", range);
		find.Set("range", range);
		skills.Set("attackSpot", spot).Set("skillRange", Build.Hidden("skillRange", go.transform));
		if (passive != null) passive.Set("attackSpot", spot);
		return go;
	}

	/// <summary>Monster/{id}: a monster of Monster.xml, built by its type.</summary>
	[Prefab("Monster/")]
	static GameObject Monster(string path)
	{
		string id = path.Substring(path.LastIndexOf('/') + 1);
		var (_, node) = Unit("XML/Monster", id);
		if (node == null) return null;
		string type = node.SelectSingleNode("type")?.InnerText ?? "normal";
		bool boss = type == "boss";
		Wiring.Leave.Add("MonsterControl.selectArrow");
		Wiring.Leave.Add("MonsterAttackControl.targetHero");
		Wiring.Leave.Add("BossSummonControl.summonMob");

		var go = new GameObject(id) { tag = "Monster" };
		go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(id);
		Animator animator = go.AddComponent<Animator>();
		animator.runtimeAnimatorController = Controller(("move", 1f, true), ("damage", 0.2f, false), ("dead", 0.5f, false), ("attack", 0.5f, false));
		if (boss) go.AddComponent<CircleCollider2D>().radius = 0.6f;
		else go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);

		MonsterControl monster = go.AddComponent<MonsterControl>();
		monster.id = id;
		monster.type = type;
		monster.Name = id;
		go.AddComponent<MonsterDamaged>();
		go.AddComponent<MonsterMove>().movePoint = MonsterPath().ToArray();
		if (type.Contains("archer")) go.AddComponent<MonsterAttackControl>();
		go.AddComponent<ItemDropController>();
		if (boss)
		{
			// The boss's basic attack, its skills by name (skillList: animator bools, SkillEffect: markers,
			// skillTime: seconds) and its summons, with the list lengths BossSkillControl indexes.
			go.AddComponent<BossControl>().Set("mAnimator", animator);
			BossSkillControl skills = go.AddComponent<BossSkillControl>();
			BossSummonControl summon = go.AddComponent<BossSummonControl>();
			BossParts(id, out int names, out int effects, out int times, out int summons);
			skills.Set("mAnimator", animator)
				.Set("skillList", Enumerable.Range(1, names).Select(i => "skill" + i).ToList())
				.Set("SkillEffect", Enumerable.Range(0, effects).Select(i => Build.Hidden("SkillEffect" + i, go.transform)).ToList())
				.Set("skillTime", Enumerable.Repeat(20, times).ToList());
			summon.summonNames = Enumerable.Repeat("skeleton", summons).ToList();
			summon.summonType = Enumerable.Repeat("normal", summons).ToList();
			summon.summonHp = Enumerable.Repeat(100L, summons).ToList();
			summon.summonArmor = Enumerable.Repeat(0f, summons).ToList();
			summon.summonMoveSpeed = Enumerable.Repeat(0.5f, summons).ToList();
			summon.summonGold = Enumerable.Repeat(1, summons).ToList();
			summon.summonExp = Enumerable.Repeat(1, summons).ToList();
			summon.summonAtk = Enumerable.Repeat(1, summons).ToList();
			summon.summonAtkRange = Enumerable.Repeat(1f, summons).ToList();
			summon.summonAtkSpeed = Enumerable.Repeat(2f, summons).ToList();
		}
		if (new[] { "boomman", "iceman", "goblin", "healman", "goblinlucky" }.Contains(id))
		{
			EpicMonsterControl epic = go.AddComponent<EpicMonsterControl>();
			epic.eff1 = Build.Hidden("eff1", go.transform);
			epic.eff2 = Build.Hidden("eff2", go.transform);
		}

		// The health bar over the monster: a bar that scales with health and the number mid monsters show.
		HpControl hp = Build.Obj<HpControl>("hp", go);
		hp.transform.localPosition = new Vector3(0f, 0.6f, 0f);
		hp.bar = Build.Obj("bar", hp.gameObject).transform;
		hp.hpTxt = Build.Obj<TextMesh>("hpTxt", hp.gameObject);
		monster.hpCtrl = hp;
		monster.selected = Build.Hidden("selected", go.transform);
		monster.stun = Build.Hidden("stun", go.transform);
		monster.HealEff = Build.Hidden("HealEff", go.transform);
		MonsterExtras(go, id, type);
		return go;
	}

	/// <summary>What another part of the player adds to a monster prefab (its skills, special parts, drops).</summary>
	static partial void MonsterExtras(GameObject go, string id, string type);

	/// <summary>How many skill names, effect markers, skill times and summons each boss's skill routine indexes.</summary>
	static void BossParts(string id, out int names, out int effects, out int times, out int summons)
	{
		names = 3; effects = 3; times = 3; summons = 0;
		switch (id)
		{
			case "boss_skeleton": summons = 2; break;
			case "boss_satanegg": effects = 4; summons = 1; break;
			case "boss_druid": summons = 3; break;
			case "boss_realskeletonking": summons = 1; break;
		}
	}

	/// <summary>MonsterAttack/{id}: an archer's shot, a trigger that hurts the hero it touches.</summary>
	[Prefab("MonsterAttack/")]
	static GameObject MonsterShot(string path)
	{
		var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(go.name);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(0.2f, 0.2f);
		go.AddComponent<MonsterAttack>().obj_speed = 0.3f;
		return go;
	}
}
