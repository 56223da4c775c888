// The player's prefabs for skills in the battle: hero skills (HeroSkill/{name}), passive marks (Attack_Passive/),
// boss skills (BossSkill/), monster skills (MonsterSkill/ and the two hulk orcs' rocks) and the field-range ring
// (FieldRange), and what a monster prefab holds for its skills (MonsterExtras). Each is what a designer's prefab
// would hold: the component with its inspector values, a trigger collider and the visuals.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

public static partial class Prefabs
{
	static string Last(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

	/// <summary>A 2D trigger circle on the object.</summary>
	static CircleCollider2D Circle(GameObject go, float radius, bool enabled = true)
	{
		CircleCollider2D c = go.AddComponent<CircleCollider2D>();
		c.isTrigger = true;
		c.radius = radius;
		c.enabled = enabled;
		return c;
	}

	/// <summary>A 2D trigger box on the object.</summary>
	static BoxCollider2D Box(GameObject go, float width, float height, bool enabled = true)
	{
		BoxCollider2D b = go.AddComponent<BoxCollider2D>();
		b.isTrigger = true;
		b.size = new Vector2(width, height);
		b.enabled = enabled;
		return b;
	}

	/// <summary>A visual: a sprite and a particle system named after the path.</summary>
	static GameObject Visual(string name)
	{
		var go = new GameObject(name);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
		go.AddComponent<ParticleSystem>();
		return go;
	}

	static XmlDocument heroSkillXml;

	/// <summary>A skill's element in XML/HeroSkill, found by its name.</summary>
	static XmlNode HeroSkillData(string name)
	{
		if (heroSkillXml == null)
		{
			heroSkillXml = new XmlDocument();
			heroSkillXml.LoadXml(((TextAsset)Resources.Load("XML/HeroSkill")).text);
		}
		return heroSkillXml.SelectSingleNode(string.Format("//*[@name='{0}']", name));
	}

	/// <summary>
	/// A hero skill: a Shoot skill flies (ShootSkill, carrying its own name, with a small trigger; the area
	/// shots a wider one), a Field skill covers its range (FieldSkill), a Buff skill rides on its hero
	/// (BuffSkill; those tagged Field also hit what they touch). The data gives the type and the tag.
	/// </summary>
	[Prefab("HeroSkill/")]
	static GameObject HeroSkill(string path)
	{
		string name = Last(path);
		XmlNode data = HeroSkillData(name);
		string type = data?.SelectSingleNode("type")?.InnerText ?? (name == "LightningBolt" ? "Effect" : null);
		if (type == null) return null;
		GameObject go = Visual(name);
		switch (type)
		{
			case "Shoot":
			{
				Wiring.Leave.Add("ShootSkill.mHero");
				bool area = name == "BlackHole" || name.Contains("FireWall") || name == "AcidRain" || name == "ToxicGass" || name == "BambooRain" || name == "TotemHeal" || name == "TotemArmor";
				bool delayed = name == "NuclearBomb" || name == "MegaCrush";
				CircleCollider2D c = Circle(go, area ? 1f : 0.3f, !delayed);
				go.AddComponent<Animator>();
				go.AddComponent<ShootSkill>().Set("skillName", name).Set("mCollider", c);
				break;
			}
			case "Field":
				Circle(go, 1f);
				go.AddComponent<FieldSkill>();
				break;
			case "Buff":
				if (data.SelectSingleNode("tag").InnerText == "Field") Circle(go, 1f);
				go.AddComponent<BuffSkill>();
				break;
		}
		return go;
	}

	/// <summary>The ring a long press on a Field skill's button shows around its hero.</summary>
	[Prefab("FieldRange")]
	static GameObject FieldRange(string path)
	{
		var go = new GameObject("FieldRange");
		go.AddComponent<SpriteRenderer>().sprite = new Sprite("FieldRange");
		return go;
	}

	/// <summary>
	/// A passive's mark on what it hit (Attack_Passive/{passive name}); ArmorAttack, the armor-break mark, shows
	/// its running total in a text (EffectControl).
	/// </summary>
	[Prefab("Attack_Passive/")]
	static GameObject AttackPassive(string path)
	{
		string name = Last(path);
		GameObject go = Visual(name);
		if (name == "ArmorAttack")
		{
			TextMesh text = Build.Obj<TextMesh>("effTxt", go);
			go.AddComponent<EffectControl>().Set("effTxt", text);
		}
		return go;
	}

	/// <summary>
	/// What each boss skill is: its BossSkills name (the switch in BossSkills picks what it does to a hero),
	/// damage, life, and hit shape. A collider that the boss turns on at the throw starts off. A marker
	/// (arrowpoint) and the king's healing orbs only show.
	/// </summary>
	static readonly Dictionary<string, (string skill, int min, int max, float life, char shape, float w, float h, bool on)> bossSkills =
		new Dictionary<string, (string, int, int, float, char, float, float, bool)>
		{
			{ "grimacPunch", ("grimacPunch", 30, 60, 1f, 'c', 0.8f, 0, true) },
			{ "arrowRain", ("arrowRain", 200, 400, 2f, 'c', 0.4f, 0, true) },
			{ "FireArrowBoom", ("FireArrowBoom", 300, 500, 5f, 'b', 0.1f, 1f, true) },
			{ "HugeAttack", ("HugeAttack", 400, 700, 2f, 'c', 0.5f, 0, true) },
			{ "satanField", ("AreaSkill", 500, 800, 12f, 'c', 2f, 0, true) },
			{ "satanObe", ("satanObe", 1500, 2500, 10f, 'c', 0.5f, 0, false) },
			{ "satanSpike1", ("satanSpike1", 2000, 3000, 10f, 'b', 6f, 0.5f, true) },
			{ "satanSpikeObe", ("satanSpikeObe", 2500, 4000, 10f, 'c', 0.5f, 0, false) },
			{ "SpikeArea", ("AreaSkill", 800, 1200, 10f, 'c', 1f, 0, true) },
			{ "satanDeadField", ("satanDeadField", 5, 5, 3f, 'c', 5f, 0, true) },
			{ "satanSpikeSwing1", ("satanSpikeSwing1", 3000, 5000, 11f, 'b', 3f, 1f, true) },
			{ "satanSpikeSwing2", ("satanSpikeSwing2", 3000, 5000, 11f, 'b', 3f, 1f, true) },
			{ "satanSpikeField", ("AreaSkill", 2000, 3000, 10f, 'c', 2f, 0, true) },
			{ "satanChaseSpike", ("satanChaseSpike", 3000, 5000, 8f, 'c', 0.5f, 0, false) },
			{ "kingsSwing", ("kingsSwing", 3000, 4500, 2f, 'b', 3f, 1f, true) },
			{ "kingsChasing", ("kingsChasing", 3000, 4500, 5f, 'c', 0.4f, 0, true) },
			{ "masterField", ("AreaSkill", 4000, 6000, 5f, 'c', 2f, 0, true) },
			{ "masterChasingOrb", ("masterChasingOrb", 6000, 9000, 3f, 'c', 0.5f, 0, false) },
			{ "LionShout", ("LionShout", 500, 800, 1f, 'c', 1f, 0, true) },
			{ "DeadExplosion", ("DeadExplosion", 0, 0, 1f, 'c', 1.5f, 0, true) },
		};

	[Prefab("BossSkill/")]
	static GameObject BossSkill(string path)
	{
		string name = Last(path);
		GameObject go = Visual(name);
		if (name == "arrowpoint" || name == "kingsHealing") return go;
		if (!bossSkills.TryGetValue(name, out var s)) return null;
		if (s.shape == 'c') Circle(go, s.w, s.on); else Box(go, s.w, s.h, s.on);
		go.AddComponent<BossSkills>().Set("skillName", s.skill).Set("MinDmg", s.min).Set("MaxDmg", s.max).Set("deathTime", s.life);
		return go;
	}

	/// <summary>
	/// What each monster skill is (MonsterSkill: name, damage or heal, radius, whether it goes by itself after
	/// three seconds); vampskeleton's is only its glow. The hulk orcs' rocks (MonsterAttack/mid_cursed_hulorc_*)
	/// hit where they land.
	/// </summary>
	static readonly Dictionary<string, (int min, int max, float radius, bool selfDestroy)> monsterSkills =
		new Dictionary<string, (int, int, float, bool)>
		{
			{ "cursedSkull", (20, 40, 1.5f, true) },
			{ "boneCrush", (60, 100, 1.5f, true) },
			{ "stoneCrush", (200, 300, 1.5f, true) },
			{ "spikeCrush", (3000, 5000, 1.5f, true) },
			{ "vampskeleton", (0, 0, 0f, true) },
			{ "UlmasRage", (1000, 1500, 1.5f, true) },
			{ "LifeDrain", (300, 300, 1.5f, false) },
			{ "AcidRain", (10, 10, 1.5f, false) },
			{ "DogHeal", (300, 600, 1.5f, true) },
			{ "bombSkeletonSkill", (50, 80, 1f, false) },
			{ "mid_cursed_hulorc_purple", (200, 300, 0.6f, true) },
			{ "mid_cursed_hulorc_green", (200, 300, 0.6f, true) },
		};

	[Prefab("MonsterSkill/"), Prefab("MonsterAttack/mid_cursed_hulorc_purple"), Prefab("MonsterAttack/mid_cursed_hulorc_green")]
	static GameObject MonsterSkillPrefab(string path)
	{
		string name = Last(path);
		if (!monsterSkills.TryGetValue(name, out var s)) return null;
		Wiring.Leave.Add("MonsterSkill.mMonster");
		GameObject go = Visual(name);
		if (s.radius > 0) Circle(go, s.radius);
		go.AddComponent<MonsterSkill>().Set("skillName", name).Set("MinDmg", s.min).Set("MaxDmg", s.max).Set("startDestroy", s.selfDestroy);
		return go;
	}
}

public static partial class Prefabs
{
	/// <summary>
	/// A monster prefab's skill parts, as its designer set them: every monster's drop table, the boss's skill
	/// names, markers, timers and summons, the special monsters' particle burst, and the epic and mid units'
	/// MonsterSkillControl with its markers (the ice golem's spray, the dark energy's shield and the crystal
	/// golem's curse are areas that act) and summons.
	/// </summary>
	static partial void MonsterExtras(GameObject go, string id, string type)
	{
		Drops(go.GetComponent<ItemDropController>(), type, id);
		BossSkillControl boss = go.GetComponent<BossSkillControl>();
		if (boss != null) BossSkills(go, boss, id);
		EpicMonsterControl epic = go.GetComponent<EpicMonsterControl>();
		if (epic != null) epic.eff2.AddComponent<ParticleSystem>();
		if (typeof(MonsterSkillControl).GetMethod(id, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic) != null)
			MonsterSkills(go, id);
	}

	/// <summary>
	/// Drops: a hero scroll at 0.2% (mid 2%, boss 20%), one roll for each knight piece by stage band (more tiers deeper in), and the
	/// dungeon bosses' dragon pieces.
	/// </summary>
	static void Drops(ItemDropController drop, string type, string id)
	{
		if (drop == null) return;
		string[] knight = { "knightSword", "knightShield", "knightBoots", "knightRing" };
		drop.heroScrollRate = type == "boss" ? 20f : type.Contains("mid") ? 2f : 0.2f;
		drop.itemStage = new[] { 100, 200, 300 };
		drop.itemDropList = new List<ItemDrop>
		{
			new ItemDrop { dropLists = knight, dropRates = new[] { 0.5f, 0.1f } },
			new ItemDrop { dropLists = knight, dropRates = new[] { 0.5f, 0.2f, 0.1f } },
			new ItemDrop { dropLists = knight, dropRates = new[] { 0.5f, 0.2f, 0.1f, 0.05f, 0.02f } },
		};
		bool dungeonBoss = new[] { "boss_druid", "boss_realskeletonking", "boss_babydevil", "boss_masterdevil" }.Contains(id);
		drop.bossDropList = dungeonBoss ? new[] { "dragonSword", "dragonShield", "dragonBoots", "dragonRing" } : new string[0];
		drop.bossDropRate = dungeonBoss ? new[] { 10f, 10f, 10f, 10f } : new float[0];
	}

	/// <summary>Each boss's skill timers (seconds) and summons (by index), as its skill routine uses them.</summary>
	static readonly Dictionary<string, (int[] times, string[] summons)> bossData = new Dictionary<string, (int[], string[])>
	{
		{ "boss_grimac", (new[] { 10 }, new string[0]) },
		{ "boss_skeleton", (new[] { 20, 30 }, new[] { "skeleton", "deathskeleton" }) },
		{ "boss_balensa", (new[] { 25, 15, 20 }, new string[0]) },
		{ "boss_satanegg", (new int[0], new[] { "imp" }) },
		{ "boss_druid", (new[] { 20, 30 }, new[] { "direwolf", "direbear", "griffin" }) },
		{ "boss_realskeletonking", (new int[0], new[] { "skeleton_soldier" }) },
	};

	static void BossSkills(GameObject go, BossSkillControl boss, string id)
	{
		// The animator bools of the skills, in the order the routine indexes them.
		boss.skillList = id == "boss_grimac" ? new List<string> { "rage", "skill2" } : new List<string> { "skill1", "skill2", "skill3" };
		if (bossData.TryGetValue(id, out var d))
		{
			for (int i = 0; i < d.times.Length; i++) boss.skillTime[i] = d.times[i];
			var summon = go.GetComponent<BossSummonControl>();
			summon.summonNames = d.summons.ToList();
			var stats = d.summons.Select(n => Unit("XML/Monster", n).node).ToList();
			summon.summonType = stats.Select(n => n.SelectSingleNode("type").InnerText).ToList();
			summon.summonHp = stats.Select(n => long.Parse(n.SelectSingleNode("hp").InnerText)).ToList();
			summon.summonArmor = stats.Select(n => float.Parse(n.SelectSingleNode("armor").InnerText)).ToList();
			summon.summonMoveSpeed = stats.Select(n => float.Parse(n.SelectSingleNode("movespeed").InnerText)).ToList();
			summon.summonGold = stats.Select(n => int.Parse(n.SelectSingleNode("gold").InnerText)).ToList();
			summon.summonExp = stats.Select(n => int.Parse(n.SelectSingleNode("exp").InnerText)).ToList();
			summon.summonAtk = stats.Select(n => int.Parse(n.SelectSingleNode("atk")?.InnerText ?? "0")).ToList();
			summon.summonAtkRange = stats.Select(n => float.Parse(n.SelectSingleNode("atkrange")?.InnerText ?? "0")).ToList();
			summon.summonAtkSpeed = stats.Select(n => float.Parse(n.SelectSingleNode("atkspeed")?.InnerText ?? "2")).ToList();
		}
		// The egg's four summon points stand around it.
		if (id == "boss_satanegg")
			for (int i = 0; i < boss.SkillEffect.Count; i++)
				boss.SkillEffect[i].transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, i < 2 ? 0.6f : -0.6f, 0);
		foreach (GameObject marker in boss.SkillEffect) marker.AddComponent<SpriteRenderer>().sprite = new Sprite(marker.name);
	}

	/// <summary>What the epic and mid units summon (MonsterSummonControl picks one at random).</summary>
	static readonly Dictionary<string, string[]> monsterSummons = new Dictionary<string, string[]>
	{
		{ "mid_blackslime", new[] { "slime" } },
		{ "summonerskeleton", new[] { "skeleton", "skeleton_soldier" } },
		{ "angeldevil", new[] { "imp" } },
	};

	static void MonsterSkills(GameObject go, string id)
	{
		MonsterControl monster = go.GetComponent<MonsterControl>();
		var effects = new List<GameObject>();
		for (int i = 0; i < 2; i++)
		{
			GameObject fx = Build.Hidden("SkillEffect" + i, go.transform);
			fx.AddComponent<SpriteRenderer>().sprite = new Sprite(fx.name);
			effects.Add(fx);
		}
		string area = id == "mid_icegolem" ? "iceGolemSpray" : id == "mid_darkenergy" ? "DarkForce" : id == "mid_crystalgolem" ? "CrystalCurse" : null;
		if (area != null)
			foreach (GameObject fx in id == "mid_icegolem" ? effects : effects.Take(1))
			{
				Circle(fx, 1.5f);
				fx.AddComponent<MonsterSkill>().Set("skillName", area).Set("MinDmg", 100).Set("MaxDmg", 200).Set("mMonster", monster);
			}
		if (monsterSummons.TryGetValue(id, out string[] names))
		{
			var stats = names.Select(n => Unit("XML/Monster", n).node).ToList();
			MonsterSummonControl summon = go.AddComponent<MonsterSummonControl>();
			summon.summonNames = names.ToList();
			summon.summonType = stats.Select(n => n.SelectSingleNode("type").InnerText).ToList();
			summon.summonHp = stats.Select(n => long.Parse(n.SelectSingleNode("hp").InnerText)).ToList();
			summon.summonArmor = stats.Select(n => float.Parse(n.SelectSingleNode("armor").InnerText)).ToList();
			summon.summonMoveSpeed = stats.Select(n => float.Parse(n.SelectSingleNode("movespeed").InnerText)).ToList();
			summon.summonGold = stats.Select(n => int.Parse(n.SelectSingleNode("gold").InnerText)).ToList();
			summon.summonExp = stats.Select(n => int.Parse(n.SelectSingleNode("exp").InnerText)).ToList();
		}
		go.AddComponent<MonsterSkillControl>().Set("SkillEffect", effects);
	}
}
