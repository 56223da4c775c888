// The player's prefabs for skills in the battle: hero skills (HeroSkill/{name}), passive marks (Attack_Passive/),
// boss skills (BossSkill/), monster skills (MonsterSkill/ and the two hulk orcs' rocks), the special monsters'
// and skills' effects, the drop row (DungeonItemInfo) and the field-range ring (FieldRange). Each is what a
// designer's prefab would hold: the component with its inspector values, a trigger collider and the visuals.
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

	/// <summary>The effects a hit, a special monster or a skill leaves where it happens.</summary>
	[Prefab("Effect/FireBall"), Prefab("Effect/TriggerBoomb"), Prefab("Effect/NuclearBombEff"), Prefab("Effect/iced"), Prefab("Effect/elfranger_effect")]
	static GameObject SkillEffect(string path)
	{
		return Visual(Last(path));
	}

	/// <summary>A boomman's blast or an iceman's frost: for two seconds it hits (or freezes) the monsters around.</summary>
	[Prefab("Effect/boomman"), Prefab("Effect/iceman")]
	static GameObject SpecialEffect(string path)
	{
		string name = Last(path);
		GameObject go = Visual(name);
		Circle(go, 1.5f);
		go.AddComponent<SpecialMonsterControl>().Set("specialName", name);
		return go;
	}

	/// <summary>One row of the dropped-item panel: the item's picture, name and count.</summary>
	[Prefab("DungeonItemInfo")]
	static GameObject DungeonItemInfo(string path)
	{
		var go = new GameObject("DungeonItemInfo");
		go.MakeRect();
		go.AddComponent<DungeonItemInfo>();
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
