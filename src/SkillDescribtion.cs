/*
 * Builds the localized description text for a hero skill. setSkillDescribe reads the player's
 * language, fetches the skill's format string, and loads base stats from XML/HeroSkill and growth
 * stats from XML/HeroSkillLevelUp. It then scales the base stats to skillLv and magic attack, and
 * passes them to getSkillInfo. getSkillInfo picks which stats fill the format placeholders for
 * each skill name. skillLv must be set before setSkillDescribe runs, and SkillInfo.setDeiscribe
 * calls getSkillInfo directly with its own stats.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class SkillDescribtion : MonoBehaviour
{
	public Text skillDescribe;
	private string curruntLang;
	public int skillLv;
	public SkillDescribInfo stat = new SkillDescribInfo();
	public SkillDescribInfo up_stat = new SkillDescribInfo();
	private Lang lang;
	private string q;

	private static  Dictionary<string, int> abb;

	/// <summary>
	/// Drops this component's references. After this, setSkillDescribe needs stat, up_stat and
	/// skillDescribe to be assigned again, or it will dereference null.
	/// </summary>
	public void forGC(){
		skillDescribe =null;
		curruntLang=null;
		lang=null;
		q=null;
		stat = null;
		up_stat = null;
	}

	public void setSkillDescribe(string skillName, string type, int magicAtk)
	{
		// An empty stored language falls back to the English table.
		curruntLang = ObscuredPrefs.GetString("language");
		if (curruntLang.Length == 0) curruntLang = "English";

		lang = new Lang ("HeroSkillInfo", curruntLang, false);
		q = lang.getString(skillName);

		// The loader's source is switched here and again below, so the base reads and the level-up
		// reads each come from their own file.
		XmlLoader.setLoadFrom ("XML/HeroSkill");		

		if (type.Equals ("Shoot")) {
			stat = XmlLoader.desShootSkill (skillName);
		} else if (type.Equals ("Field")) {
			stat = XmlLoader.desFieldSkill (skillName);
		} else {
			stat = XmlLoader.desBuffSkill (skillName);
		}

		XmlLoader.setLoadFrom ("XML/HeroSkillLevelUp");

		if (type.Equals ("Shoot")) {
			up_stat = XmlLoader.desUpShootSkill (skillName);
			addStat (magicAtk);
		} else if (type.Equals ("Field")) {
			up_stat = XmlLoader.desUpFieldSkill (skillName);
			addStat (magicAtk);
		} else {
			up_stat = XmlLoader.desUpBuffSkill (skillName);
			// Buff attack grows by the level-up value times each level from 2 to skillLv. For
			// example, a base of 10, growth of 2 and level 3 gives 10 + 2*2 + 2*3 = 20. At level 1
			// the loop does not run.
			for(int i = 2; i<=skillLv; i ++){
				stat.minAtk += up_stat.minAtk * i;
			}
			// Magic attack multiplies the total only for buff entries whose tag is Field, and only
			// when it is positive.
			if (magicAtk > 0 && stat.tag.Equals ("Field")) {
				stat.minAtk *= magicAtk;
			}
			// The remaining stats grow linearly, by one increment per level above 1, so level 1
			// keeps the base values.
			stat.hp += up_stat.hp * (skillLv - 1);
			stat.armor += up_stat.armor * (skillLv - 1);
			stat.range += up_stat.range * (skillLv-1);
			stat.atkspeed += up_stat.atkspeed * (skillLv - 1);
			stat.movespeed += up_stat.movespeed * (skillLv - 1);
			stat.critical += up_stat.critical * (skillLv - 1);
			stat.criticalChance += up_stat.criticalChance * (skillLv - 1);

		}

		// Duration grows linearly for every skill type.
		stat.duration += up_stat.duration * (skillLv - 1);

		skillDescribe.text = getSkillInfo (skillName, q, stat.minAtk, stat.maxAtk, stat.range, stat.slow, stat.hp, stat.armor, 
			stat.atkspeed, stat.movespeed, stat.critical, stat.criticalChance, stat.duration);
	}

	public string getSkillInfo(string skillName, string _q, int _minAtk, int _maxAtk, float _range, float _slow, int _hp, float _armor, 
		float _atkspeed, float _movespeed, float _critical, float _criticalChance, float _duration){

		string info = string.Empty;

		// Each case picks which stats fill placeholders {0}, {1} and so on in the format string,
		// in argument order. A format that refers to an index beyond the supplied arguments throws
		// FormatException. An empty format yields empty text.
		switch (skillName) {

		case "FireBall":
			info = string.Format (_q, _minAtk, _maxAtk, _range);
			break;
		case "IceBall":
			info = string.Format (_q, _minAtk, _maxAtk, _range,_slow, _duration);
			break;
		case "BlackBall":
			info = string.Format (_q, _minAtk, _maxAtk, _range, _slow, _duration);
			break;
		case "PowerOfArcher":
			info = string.Format (_q, _minAtk, _atkspeed,_range,_movespeed,_duration);
			break;
		case "AllHeal":
			info = string.Format (_q, _minAtk, _maxAtk, _range);
			break;
		case "LionRage":
			info = string.Format (_q, _minAtk, _atkspeed,_range,_critical,_duration);
			break;
		case "BlackHole":
			info = string.Format (_q, _range,_duration);
			break;
		case "GambleJoker":
			info = string.Format (_q, _minAtk , _duration);
			break;
		case "GambleTime":
			info = string.Format (_q, _slow);
			break;
		case "FireWall":
			info = string.Format (_q, _minAtk, _range,_duration);
			break;
		case "LightFireWall":
			info = string.Format (_q, _minAtk,_maxAtk,_range,_slow,_duration);
			break;
		case "FireCatSpray":
			info = string.Format (_q,_minAtk,_duration);
			break;
		case "AcidRain":
			info = string.Format (_q, _minAtk, _maxAtk, _slow, _range, _duration);
			break;
		case "ToxicGass":
			info = string.Format (_q,_minAtk,_maxAtk,_slow,_range,_duration);
			break;
		case "WaterSheild":
			info = string.Format (_q,_minAtk,_armor,_duration);
			break;
		case "RockStun":
			info = string.Format (_q,_minAtk,_slow,_range);
			break;
		case "WildCrush":
			info = string.Format (_q,_minAtk,_slow,_range);
			break;
		case "MegaCrush":
			info = string.Format (_q,_minAtk,_slow,_range);
			break;
		case "PushiRo":
			info = string.Format (_q,_minAtk,_slow,_range);
			break;
		case "SkeletonShoot":
			info = string.Format (_q,_minAtk,_slow,_range);	
			break;
		case "BloodMagic":
			info = string.Format (_q,_minAtk,_range,_duration);
			break;
		case "EarthQuake":
			info = string.Format (_q,_minAtk,_slow,_range,_duration);
			break;
		case "FireBurst":
			info = string.Format (_q,_minAtk,_maxAtk,_slow,_range);
			break;
		case "MeteorStorm":
			info = string.Format (_q,_minAtk,_duration);
			break;
		case "UlmasPower":
			info = string.Format (_q,_minAtk,_atkspeed,_hp,_armor,_duration);
			break;
		case "TessWants":
			info = string.Format (_q,_minAtk,_atkspeed,_range,_criticalChance,_duration);
			break;
		case "BloodGive":
			info = string.Format (_q,_minAtk,_critical,_criticalChance,_duration);
			break;
		case "NaturalHeal":
			info = string.Format (_q,_slow,_duration);
			break;
		case "FlowerBuff":
			info = string.Format (_q,_minAtk,_armor,_duration);
			break;
		case "SiegeMode":
			info = string.Format (_q,_minAtk,_range,_atkspeed);		
			break;
		case "JhawkShot":
			info = string.Format(_q,_minAtk,_maxAtk,_range);
			break;
		case "JhawkMultiShot":
			info = string.Format (_q, _minAtk, _hp, _duration);
			break;
		case "HawkEye":
			info = string.Format (_q,_range,_slow,_duration);
			break;
		case "FasterShoot":
			info = string.Format (_q,_minAtk,_duration);
			break;
		case "GoldSteal":
			info = string.Format (_q,_slow,_range);
			break;
		case "GoldMultiple":
			info = string.Format (_q,_slow);
			break;
		case "Greedy":
			info = string.Format (_q,_atkspeed,_movespeed,_hp,_duration);
			break;
		case "KnifeBarrier":
			info = string.Format (_q,_minAtk,_duration);
			break;
		case "ThunderBall":
			info = string.Format (_q,_minAtk,_maxAtk,_range,_duration);
			break;
		case "ThunderGod":
			info = string.Format (_q,_minAtk,_hp,_duration);
			break;
		case "BlackWater":
			info = string.Format (_q,_minAtk,_maxAtk,_range,_duration);
			break;
		case "BambooRain":
			info = string.Format (_q,_minAtk,_maxAtk,_slow,_range,_duration);
			break;
		case "StarBless":
			info = string.Format (_q,_minAtk,_atkspeed,_range,_duration);
			break;
		case "StarStorm":
			info = string.Format (_q,_minAtk,_maxAtk,_duration);
			break;
		case "TriggerBoomb":
			info = string.Format (_q,_minAtk,_maxAtk,_slow,_range,_duration);
			break;
		case "NuclearBomb":
			// Slow is passed times 100 here, so a stored 0.25 prints as 25.
			info = string.Format (_q,_minAtk,_maxAtk,_slow*100f,_range);
			break;
		case "RainbowBeam":
			info = string.Format (_q,_hp,_minAtk,_duration);
			break;
		case "TotemArmor":
			info = string.Format (_q,_slow,_range,_duration);
			break;
		case "TotemHeal":
			info = string.Format (_q,_minAtk,_maxAtk,_slow,_range,_duration);
			break;
		case "FireCanon":
			info = string.Format (_q,_minAtk,_maxAtk,_slow,_range,_duration);
			break;
		case "HunterMaster":
			info = string.Format (_q,_critical,_criticalChance,_duration);
			break;
		case "LifeDrain":
			info = string.Format (_q,_minAtk,_armor,_duration);
			break;
		case "BloodFury":
			info = string.Format (_q,_atkspeed,_hp,_duration);
			break;
		case "StarGravity":
			info = string.Format (_q,_range,_slow);
			break;
		case "GarimacRage":
			info = string.Format (_q,_minAtk,_hp,_duration);
			break;
		case "GarimacFury":
			info = string.Format (_q,_hp,_minAtk,_atkspeed,_range,_duration);
			break;
		case "SwordForce":
			info = string.Format (_q,_minAtk,_maxAtk,_range);
			break;
		case "SwordGod":
			info = string.Format (_q,_atkspeed,_duration);
			break;
		case "BloodHole":
			info = string.Format (_q,_minAtk,_maxAtk,_slow,_range);
			break;
		case "BloodOfFirst":
			info = string.Format (_q,_minAtk,_atkspeed,_range,_duration);
			break;
		case "GoliathSmash":
			info = string.Format (_q,_minAtk,_maxAtk,_slow,_range);
			break;
		case "GoliathBless":
			info = string.Format (_q,_minAtk,_armor,_atkspeed,_duration);
			break;
		default:
			// Unlisted skills get min attack, max attack, range and duration as {0} to {3}.
			info = string.Format (_q, _minAtk, _maxAtk, _range, _duration);
			break;

		}

		return info;
	}

	/// <summary>
	/// This performs the same attack scaling as the buff branch but applies it to both min and max.
	/// For example, a base of 10, growth of 3, level 3 and magic 2 gives (10 + 6 + 9) * 2 = 50.
	/// Slow grows by one increment per level above 1.
	/// </summary>
	public void addStat(int magic){
		for(int i = 2; i<=skillLv; i ++){
			stat.minAtk += up_stat.minAtk * i;
			stat.maxAtk += up_stat.maxAtk * i;
		}
		if (magic > 0) {
			stat.minAtk *= magic;
			stat.maxAtk *= magic;
		}
		stat.slow += up_stat.slow*(skillLv-1);
	}
}
