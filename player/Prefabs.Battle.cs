// The battle's other prefabs: the heroes' shots (Attack/{effect}), the floating numbers (HudTextUI), the gold and
// crystal drops, the level-up, critical-hit and set-bonus effects, the pooled effects (Effect/*), the row of the
// dropped-items panel (DungeonItemInfo) and the title's monster shadow.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
	/// <summary>What GameController pools from the Effect folder at the start of a stage.</summary>
	static readonly string[] BattleEffects =
	{
		"HealingEffect", "NuclearBombEff", "TriggerBoomb", "FireBall", "iced", "elfranger_effect",
		"boomman", "iceman", "goblin", "goblinlucky", "healman"
	};

	/// <summary>Lists the folders the battle loads whole (Resources.LoadAll("Effect")).</summary>
	public static void ListBattleFolders()
	{
		Folders["Effect"] = BattleEffects;
	}

	/// <summary>Attack/{effect}: a hero's shot, flying at its target; a trigger tagged Attack_Basic (one target) or
	/// Attack_Splash (every monster it touches).</summary>
	[Prefab("Attack/")]
	static GameObject Attack(string path)
	{
		string effect = path.Substring(path.LastIndexOf('/') + 1);
		var go = new GameObject(effect) { tag = effect.Contains("splash") ? "Attack_Splash" : "Attack_Basic" };
		go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(effect);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(0.3f, 0.3f);
		AttackControl attack = go.AddComponent<AttackControl>();
		attack.mCollider = box;
		attack.obj_speed = 0.15f;
		Wiring.Leave.Add("AttackControl.target");
		Wiring.Leave.Add("AttackControl.mHero");
		Wiring.Leave.Add("AttackControl.passive");
		Wiring.Leave.Add("AttackControl.mItem");
		return go;
	}

	/// <summary>HudTextUI: a floating number whose animation ends by calling dead, which removes it.</summary>
	[Prefab("HudTextUI")]
	static GameObject HudText(string path)
	{
		var go = new GameObject("HudTextUI");
		go.MakeRect();
		Animator animator = go.AddComponent<Animator>();
		animator.runtimeAnimatorController = Controller(("hud", 1f, false));
		animator.runtimeAnimatorController.animationClips[0].AddEvent(new AnimationEvent { functionName = "dead", time = 0.99f });
		go.AddComponent<HudTextUI>().mLabel = Build.Text("mLabel", go.transform);
		return go;
	}

	/// <summary>Particle effects: the gold and crystal drops, level-up, critical hit, set bonus.</summary>
	[Prefab("gold_drop"), Prefab("cri_drop"), Prefab("level_up"), Prefab("Hit_critical"), Prefab("MoaEffect")]
	static GameObject Particles(string path)
	{
		var go = new GameObject(path);
		go.AddComponent<ParticleSystem>();
		return go;
	}

	/// <summary>Effect/{name}: a pooled effect; the special monsters' blasts hit the monsters they touch for 2 s.</summary>
	[Prefab("Effect/")]
	static GameObject Effect(string path)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		var go = new GameObject(name);
		go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
		go.AddComponent<ParticleSystem>();
		if (name == "boomman" || name == "iceman")
		{
			CircleCollider2D area = go.AddComponent<CircleCollider2D>();
			area.isTrigger = true;
			area.radius = 1f;
			go.AddComponent<SpecialMonsterControl>().specialName = name;
		}
		return go;
	}

	/// <summary>DungeonItemInfo: a row of the dropped-items panel (picture, name, count).</summary>
	[Prefab("DungeonItemInfo")]
	static GameObject DungeonItemRow(string path)
	{
		var go = new GameObject("DungeonItemInfo");
		go.MakeRect();
		go.AddComponent<DungeonItemInfo>();
		return go;
	}

	/// <summary>title_monster_shadow: the shadow under a walking monster on the title.</summary>
	[Prefab("title_monster_shadow")]
	static GameObject Shadow(string path)
	{
		var go = new GameObject("title_monster_shadow");
		go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("title_monster_shadow");
		return go;
	}
}
