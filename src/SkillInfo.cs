/*
 * Drives a hero skill button. Holding it for about a second shows a description panel, plus a
 * range sprite for Field skills, and releasing restores the button's click. setSkillStatus loads
 * base and level-up stats from the XML skill files and scales them to skillLv and magicAtk.
 * setSkillStatusByLevel adds a single level's growth. setDeiscribe, which also runs on the long
 * press, formats the stored stats through SkillDescribtion. setSkillStatus must run first, because
 * it sets curruntLang and q, which setDeiscribe uses.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Globalization;
using UnityEngine.EventSystems;

public class SkillInfo : MonoBehaviour,IPointerDownHandler, IPointerUpHandler{

	public int index;
	public int heroIndex;
	public GameObject FieldSkillRange;
	public SkillDescribtion mSkilldes;
	/// <summary>
	/// Counts timer ticks during a press: it is 1 right after press and 2 after about one second.
	/// OnPointerUp resets it to 0.
	/// </summary>
	private int time;
	public Button mBtn;
	/// <summary>
	/// Holds the button's original click listeners while the long-press description is shown.
	/// </summary>
	private Button.ButtonClickedEvent skill;
	public GameObject desCribe;
	public int skillLv;
	public int magicAtk;
	public float skillCool;
	public string skillName;
	public string skillType; // field or buff or shoot
	public Text infoName;
	public Text infoCool;
	public Text skillLevel;
	public Lang lang;
	public string curruntLang;
	//스탯
	public int minAtk;
	public int maxAtk;
	public int hp;
	public float range;
	public float duration;
	public float slow;
	public float movespeed;
	public float atkspeed;
	public float critical;
	public float criticalChance;
	public float armor;
	//스탯 add
	public int addMinAtk;
	public int addMaxAtk;
	public int addHp;
	public float addRange;
	public float addDur;
	public float addSlow;
	public float addMovespeed;
	public float addAtkspeed;
	public float addCritical;
	public float addCriticalChance;
	public float addArmor;
	public string q;
	public string describeTxt;

	/// <summary>
	/// GC.
	/// </summary>
	public void forGC(){
		FieldSkillRange=null;
		mSkilldes=null;
		mBtn=null;
		skill = null ;
		desCribe=null;
		skillName=null;
		skillType=null;
		infoName=null;
		infoCool=null;
		skillLevel=null;
		lang=null;
		curruntLang=null;
		q=null;
		describeTxt=null;
	}

	public void OnPointerDown(PointerEventData data){
		// The coroutine is started by name so that StopCoroutine with the same name can stop it.
		StartCoroutine ("timer");
	}

	public void OnPointerUp(PointerEventData data){
		StopCoroutine ("timer");
		// Only a press that reached the second tick, and so swapped out the listeners, gets them
		// restored. A short tap leaves the normal click untouched.
		if (time > 1) {
			StartCoroutine ("setSkilltoBtn");
		}
		time = 0;
	}


	IEnumerator setSkilltoBtn()
	{
		// The short wait lets this release's click reach the empty event before the saved
		// listeners return, so a long press does not also fire the skill.
		yield return new WaitForSeconds (0.1f);
		mBtn.onClick = skill ;
		desCribe.SetActive (false);
		Destroy (FieldSkillRange);
	}



	/// <summary>
	/// The first tick runs immediately and the second after a one-second wait. On the second tick
	/// the coroutine stores the click listeners, installs an empty event, shows the description,
	/// and then stops.
	/// </summary>
	IEnumerator timer(){
		while (true) {
			time++;
			if (time == 2) {
				skill = mBtn.onClick;
				mBtn.onClick = new Button.ButtonClickedEvent ();
				onClickBtn ();
				yield break;
			}
			yield return new WaitForSeconds (1f);
		}
	}

	public void setSkillStatus(){
		curruntLang = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("language");
		if (curruntLang.Length == 0) curruntLang = "English";

		lang = new Lang ("HeroSkillInfo", curruntLang, false);
		q = lang.getString(skillName);

		// This XPath selects any element in the file whose name attribute equals the skill name.
		// Each getDataByElementName call below reads a field of that element.
		string pattern = string.Format ("//*[@name='{0}']", this.skillName);

		if (skillType.Equals ("Shoot") || skillType.Equals ("Field")) {
			this.minAtk = int.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "minatk"));
			this.maxAtk = int.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "maxatk"));
			// Floats are parsed with the invariant culture so that values such as 0.5 read the
			// same under any device locale.
			this.range = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "range"), CultureInfo.InvariantCulture);
			this.slow = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "slow"), CultureInfo.InvariantCulture);
			//addstat
			this.addMinAtk = int.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "minatk"));
			this.addMaxAtk = int.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "maxatk"));
			this.addRange = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "range"), CultureInfo.InvariantCulture);
			this.addSlow = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "slow"), CultureInfo.InvariantCulture);

		} else {
			this.minAtk = int.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "atk"));
			this.hp = int.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "hp"));
			this.armor = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "armor"), CultureInfo.InvariantCulture);
			this.range = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "atkrange"), CultureInfo.InvariantCulture);
			this.atkspeed = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "atkspeed"), CultureInfo.InvariantCulture);
			this.movespeed = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "movespeed"), CultureInfo.InvariantCulture);
			// Critical is stored times 100, so 0.2 becomes 20.
			this.critical = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "critical"), CultureInfo.InvariantCulture)*100f;
			this.criticalChance = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "critical_chance"), CultureInfo.InvariantCulture);
			//addstat
			this.addMinAtk = int.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "atk"));
			this.addHp = int.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "hp"));
			this.addArmor = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "armor"), CultureInfo.InvariantCulture);
			this.addRange = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "atkrange"), CultureInfo.InvariantCulture);
			this.addAtkspeed = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "atkspeed"), CultureInfo.InvariantCulture);
			this.addMovespeed = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "movespeed"), CultureInfo.InvariantCulture);
			this.addCritical = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "critical"), CultureInfo.InvariantCulture)*100f;
			this.addCriticalChance = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "critical_chance"), CultureInfo.InvariantCulture);
		}

		duration = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkill", pattern, "duration"), CultureInfo.InvariantCulture);
		addDur = float.Parse (XmlLoader.getDataByElementName ("XML/HeroSkillLevelUp", pattern, "duration"), CultureInfo.InvariantCulture);

		//add stat by level
		if (skillType.Equals ("Shoot") || skillType.Equals ("Field")) {
			// Attack adds growth times each level from 2 to skillLv, and magic then multiplies the
			// sum. For example, a min attack of 10, growth of 2, level 3 and magic 2 gives (10 + 4
			// + 6) * 2 = 40.
			for (int i = 2; i <= skillLv; i++) {
				this.minAtk += addMinAtk * i;
				this.maxAtk += addMaxAtk * i;
			}
			if (magicAtk > 0) {
				this.minAtk *= magicAtk;
				this.maxAtk *= magicAtk;
			}
			this.slow += addSlow * (skillLv - 1);
		} else {
			for (int i = 2; i <= skillLv; i++) {
				this.minAtk += addMinAtk * i;
			}
			if (magicAtk > 0) {
				// The tag is read only when magic attack is positive. Only buff entries tagged
				// Field are multiplied.
				string tag =  XmlLoader.getDataByElementName ("XML/HeroSkill", pattern,"tag");
				if (tag.Equals ("Field")) {
					this.minAtk *= magicAtk;
				}
			}
			this.hp += addHp * (skillLv - 1);
			this.armor += addArmor * (skillLv - 1);
			this.range += addRange * (skillLv - 1);
			this.atkspeed += addAtkspeed * (skillLv - 1);
			this.movespeed += addMovespeed * (skillLv - 1);
			this.critical += addCritical * (skillLv - 1);
			this.criticalChance += addCriticalChance * (skillLv - 1);
		}
		// Duration grows by one increment per level above 1 for every type.
		duration += addDur * (skillLv - 1);
	}

	/// <summary>
	/// Sets the skill status by level.
	/// </summary>
	public void setSkillStatusByLevel(){
		//상승 스탯만 더해주면 된다.
		//상승 스탯 순서 XML/HeroSkillLevelUp 참고
		if (skillType.Equals ("Shoot") || skillType.Equals ("Field")) {
			// Magic power multiplies the growth as setSkillStatus multiplies the whole attack
			// (buffs only when tagged "Field").
			this.minAtk +=  addMinAtk * skillLv * Math.Max (magicAtk, 1); 
			this.maxAtk +=  addMaxAtk * skillLv * Math.Max (magicAtk, 1);
			this.slow +=  addSlow;
		} else {
			// This is the last term of setSkillStatus's loop, i = skillLv, so skillLv must already
			// hold the new level. The magic factor applies only to buff entries tagged Field.
			this.minAtk += addMinAtk * skillLv * (magicAtk > 0 && XmlLoader.getDataByElementName ("XML/HeroSkill", string.Format ("//*[@name='{0}']", skillName), "tag").Equals ("Field") ? magicAtk : 1);
			// The other stats add one growth increment per call, matching the skillLv - 1
			// multiplier in setSkillStatus.
			this.hp += addHp;
			this.armor += addArmor;
			this.range += addRange;
			this.atkspeed += addAtkspeed;
			this.movespeed += addMovespeed;
			this.critical += addCritical;
			this.criticalChance += addCriticalChance;
		}
		duration += addDur;
	}

	/// <summary>
	/// Sets the deiscribe.
	/// </summary>
	public void setDeiscribe(){

		// Skill names come from a separate text table, in the language that setSkillStatus stored.
		lang = new Lang ("HeroSKillNameText", curruntLang, false);
		this.infoName.text = lang.getString(skillName);
		this.skillLevel.text = skillLv.ToString();
		// N2 gives two decimals, so a cooldown of 3.5 shows as 3.50s.
		this.infoCool.text = string.Format("{0}s",skillCool.ToString("N2"));

		// The description is formatted from this component's own scaled stats, with q as the
		// format string.
		mSkilldes.skillLv = skillLv;
		mSkilldes.skillDescribe.text = mSkilldes.getSkillInfo(skillName, q, minAtk, maxAtk, range, slow, hp, armor, 
			atkspeed, movespeed, critical, criticalChance, duration);
	}



	private void onClickBtn(){
		this.setDeiscribe ();
		if (this.skillType.Equals ("Field")) {
				GameObject Sprite = Resources.Load ("FieldRange") as GameObject;
				FieldSkillRange = Instantiate (Sprite,GameController.instance.heroList[heroIndex].transform.position, Quaternion.identity);
				FieldSkillRange.transform.parent = GameController.instance.heroList[heroIndex].transform;
				// index % 2 picks the hero's skill entry, so even indices use the first entry and
				// odd indices use the second. A range of 3 gives a sprite scale of 2.7.
				float rangeScale = GameController.instance.heroList[heroIndex].GetComponent<HeroSkillControl>().skills[index%2].skillrange;
				FieldSkillRange.GetComponent<SpriteRenderer>().transform.localScale = new Vector3(rangeScale-0.3f, rangeScale-0.3f, 0f);
		}
		desCribe.SetActive (true);
	}

}
