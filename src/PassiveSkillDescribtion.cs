/*
 * Builds the text shown in a skill description panel for a hero's passive skill.
 * setHeroPassiveSkillInfo reads the saved language, highlights the passive button, and fetches a
 * localized name and a format template. It reads base stats and per-level increments for the skill
 * from two XML resources, scales them by the effective level, and formats the template with a
 * per-skill set of arguments. The computed stats stay in the public fields after the call, and
 * forGC drops the references.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;

using CodeStage.AntiCheat.ObscuredTypes;

public class PassiveSkillDescribtion : MonoBehaviour {

	public Button passive;
	public List<Button> skill;
	public SkillDescribtion skillDescribe;
	public Text skillName;
	public Text skillgetLevel;
	public Text skillCool;

    string curruntLang;
    Lang lang;

	public int atk;
	public int hp;
	public float duration;
	public float movespeed;
	public float atkspeed;
	public float atkrange;
	public float ciritical;
	public float ciriticalChance;
	public float armor;
	public float effect_rate;

    /// <summary>
    /// Once this runs, setHeroPassiveSkillInfo fails on null references until the fields are
    /// assigned again.
    /// </summary>
    public void forGC()
    {
        passive = null;
        skill = null;
        skillDescribe = null;
        skillName = null;
        skillgetLevel = null;
        skillCool = null;

        curruntLang = null;
        lang = null;
    }

	public void setHeroPassiveSkillInfo(int heroLevel, int heroOverLevel, string _name, int magicAtk) {

        // An empty saved language falls back to English.
        curruntLang = ObscuredPrefs.GetString("language");

        if (curruntLang.Length == 0)
            curruntLang = "English";

		int up_Attack;
		int up_Hp;
		float up_Armor;
		float up_Atkspeed;
		float up_Atkrange;
		float up_Movespeed;
		float up_Effectrate;
		float up_Ciritical;
		float up_CiriticalChance;
		float up_Duration;

		// Effective level is heroLevel minus heroOverLevel, for example 25 minus 5 gives 20. Only
		// zero is raised to 1; a negative result stays negative.
		int hlvl = heroLevel - heroOverLevel;
		if (hlvl == 0)
			hlvl = 1;
		// All skill buttons are reset to white; after the loop, only the passive button is tinted.
		for (int i = 0; i < skill.Count; i++) {
			passive.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
			skill [i].GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
		}

		passive.GetComponent<Image> ().color = new Color32 (144, 246, 255, 255);


        lang = new Lang("HeroSkillNameText", curruntLang, false);
        skillName.text = string.Format ("Lv.{0} {1}", hlvl, lang.getString(_name));
		skillgetLevel.text = "-";
		skillCool.text = "-";

        // A second table supplies the description template, which contains the placeholders filled
        // below.
        lang = new Lang("HeroSkillInfo", curruntLang, false);
        string info = lang.getString(_name);  

        string result = string.Empty;

		// This XPath matches an element of any type whose name attribute equals the skill name,
		// and is used against both XML resources.
		string path = string.Format("//*[@name='{0}']",_name);

		// Each Parse throws if the element is missing or not numeric. Float values are parsed with
		// the invariant culture, so they use a dot as the decimal separator on every device.
		atk = int.Parse(XmlLoader.getDataByElementName("XML/HeroSkill", path, "atk"));
		hp = int.Parse(XmlLoader.getDataByElementName("XML/HeroSkill", path, "hp"));
		armor = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkill", path, "armor"), CultureInfo.InvariantCulture);
		atkspeed = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkill", path, "atkspeed"), CultureInfo.InvariantCulture);
		atkrange = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkill", path, "atkrange"), CultureInfo.InvariantCulture);
		movespeed = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkill", path, "movespeed"), CultureInfo.InvariantCulture);
		effect_rate = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkill", path, "effect_rate"), CultureInfo.InvariantCulture);
		ciritical = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkill", path, "critical"), CultureInfo.InvariantCulture);
		ciriticalChance = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkill", path, "critical_chance"), CultureInfo.InvariantCulture);
		duration = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkill", path, "duration"), CultureInfo.InvariantCulture);

		up_Attack = int.Parse(XmlLoader.getDataByElementName("XML/HeroSkillLevelUp", path, "atk"));
		up_Hp = int.Parse(XmlLoader.getDataByElementName("XML/HeroSkillLevelUp", path, "hp"));
		up_Armor = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkillLevelUp", path, "armor"), CultureInfo.InvariantCulture);
		up_Atkspeed = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkillLevelUp", path, "atkspeed"), CultureInfo.InvariantCulture);
		up_Atkrange = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkillLevelUp", path, "atkrange"), CultureInfo.InvariantCulture);
		up_Movespeed = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkillLevelUp", path, "movespeed"), CultureInfo.InvariantCulture);
		up_Effectrate = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkillLevelUp", path, "effect_rate"), CultureInfo.InvariantCulture);
		up_Ciritical = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkillLevelUp", path, "critical"), CultureInfo.InvariantCulture);
		up_CiriticalChance = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkillLevelUp", path, "critical_chance"), CultureInfo.InvariantCulture);
		up_Duration = float.Parse(XmlLoader.getDataByElementName("XML/HeroSkillLevelUp", path, "duration"), CultureInfo.InvariantCulture);

		// Each stat is the base plus its increment times the level; atk 5 with increment 2 at
		// level 3 gives 11. Unlike FieldSkill, level 1 already adds one increment.
		atk += up_Attack * hlvl;
		hp += up_Hp * hlvl;
		armor += up_Armor * hlvl;
		atkspeed += up_Atkspeed * hlvl;
		atkrange += up_Atkrange * hlvl;
		movespeed += up_Movespeed * hlvl;
		effect_rate += up_Effectrate * hlvl;
		ciritical += up_Ciritical * hlvl;
		ciriticalChance += up_CiriticalChance * hlvl;
		duration += up_Duration * hlvl;


		// The argument order in each case must match the placeholders in that skill's template; a
		// placeholder without a matching argument throws FormatException.
		switch (_name) {
		case "Vampire":
			result = string.Format (info, movespeed, atkspeed, hp); 
			break;
		case "VampireAll":
			result = string.Format (info, hp);
			break;
		case "UlmaPassive":
			result = string.Format (info, atk, effect_rate, duration);
			break;
		case "LionNail":
			// A critical value of 0.15 is shown as the integer 15.
			result = string.Format (info, atk, (int)(ciritical * 100));
			break;
		case "FireAttack":
			// Only the fire and thunder cases apply magicAtk, and doing so also changes the public
			// atk field.
			if (magicAtk > 0) atk *= magicAtk;
			result =  string.Format (info, atk,duration);
			break;
		case "ThunderAttack":
			if (magicAtk > 0) atk *= magicAtk;
			result = string.Format (info, hp,atk,duration);
			break;
		case "SlowAttack":
			result = string.Format (info, movespeed);
			break;
		case "ArmorAttack":
			result = string.Format (info, armor);
			break;
		case "CriticalPassive":
			result = string.Format (info, atk, ciriticalChance);
			break;
		case "MultiShot": //결과가 다른거
			// Shows 20 percent of atk, truncated: 12 gives 2.4, shown as 2. A value below 1 is
			// shown as 0.
			float atk1 = atk * 0.2f;
			if (atk1 < 1)
				atk1 = 0;
			result = string.Format(info, (int)atk1);
			break;
		case "GoldMe":
			// The computed atk is replaced by a tier from the raw heroLevel: below 20 gives 1, 20
			// to 39 gives 2, and 40 or more gives 3.
			if (heroLevel < 20)
				atk = 1;
			else if (heroLevel >= 20 && heroLevel < 40)
				atk = 2;
			else
				atk = 3;
			result = string.Format (info, atk);
			break;
		case "BerserkAttack":
			result = string.Format (info, atk);
			break;
        case "legend_SwordMaster":
            result = string.Format(info, atk, armor);
            break;
        case "legend_vamp":
            result = string.Format(info, hp, atkspeed);
            break;
        case "legend_goliath":
            result = string.Format(info, armor, effect_rate, duration);
            break;
        default:
			// Any name not listed above is given atk and effect_rate.
			result = string.Format (info, atk, effect_rate);
			break;
		}

		// The description goes into the Text component on skillDescribe's GameObject.
		skillDescribe.GetComponent<Text> ().text = result;
	}
}
