/*
 * Reads the game's XML data files from Unity Resources and turns their elements into the objects
 * the rest of the game uses: round spawn lists, monster and hero statistics, skills, items,
 * quests, shop lists, tips, tutorial text and set bonuses. Each lookup is an XPath query, and
 * decimal values are parsed with the invariant culture, so '.' is read as the decimal point on
 * every device locale. Two static fields hold the most recently loaded document. Most methods load
 * their own file into those fields first, while others only query whatever is already there.
 * Callers must therefore load the right file before calling a method that does not load, either
 * through setLoadFrom or through a loading method such as getRoundCount, getHeroLevelBalance or
 * getItemListForShop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Every member is static, so all callers share the same loaded document and each loading call
/// overwrites what earlier callers left there.
/// </summary>
public class XmlLoader {

	/// <summary>
	/// The TextAsset behind xmldoc, kept next to it so that forGC can release both together.
	/// </summary>
	static TextAsset textAsset;
	/// <summary>
	/// The shared parsed document. Methods that load a file replace it. _RoundLoadByXml,
	/// InintMonsters, getStageCount, _MonsterLoadByXml, setItemInfoByXml, _HeroesLoadForStageByXml,
	/// the des* methods and the first lookup of _HeroInfoLoadByXml all query it exactly as the last
	/// load left it.
	/// </summary>
	static XmlDocument xmldoc;

	/// <summary>
	/// Drops both references so the asset text and its DOM can be garbage-collected. Until a
	/// loading method runs again, any method that only queries xmldoc will throw a
	/// NullReferenceException.
	/// </summary>
	public static void forGC() {
		textAsset = null;
		xmldoc = null;
	}
	/// <summary>
	/// ロードしたステージ、ロードしたウェーブの情報をもらう。
	/// 1:ゲームレベル
	/// 2:ステージレベル
	/// 3:ロードしたい配列番号
	/// </summary>
	/// <returns>The load by xml.</returns>
	public static Dictionary<string,int> _RoundLoadByXml(string game, string stage, string round) {
		// Maps each unit name in the round to the number of that unit to spawn.
		Dictionary<string,int> dic = new Dictionary<string,int>();
		dic.Clear();
		// All three ids are matched as attribute values. For example, game "1", stage "2" and
		// round "round_3" select the third round element of that stage.
		string xPath = string.Format("/GameList/Game[@id ='{0}']/stage[@id = '{1}']/round[@id = '{2}']",game,stage,round);
		// Needs the GameLevels document to be loaded already, by getRoundCount or setLoadFrom. If
		// no element matches the three ids, node is null and the next line throws.
		XmlNode node = xmldoc.SelectSingleNode(xPath);
		XmlNodeList list = node.SelectNodes("unit");

		for (int i = 0; i<list.Count; i++) {
			// The spawn interval belongs to the round, not the unit, yet it is read and written to
			// GameController on every pass. If a round has no unit elements, spawn_time keeps its
			// previous value.
			GameController.instance.spawn_time = float.Parse(node.SelectSingleNode("spawn").InnerText, CultureInfo.InvariantCulture);
			string _name = list[i].SelectSingleNode("name").InnerText;
			int _count = int.Parse(list[i].SelectSingleNode("count").InnerText);
			// Dictionary.Add throws on a name that is already present, so unit names must be
			// unique within one round.
			dic.Add(_name,_count);
		}

		return dic;
	}

	/// <summary>
	/// Rebuilds GameController's monster table for one stage. For each unit in each round it starts
	/// from the round's own level, hp, gold and exp, then adds the base statistics of the named
	/// monster from Monster.xml. Any table already on GameController is replaced, not merged.
	/// </summary>
	public static void InintMonsters(string gameLv, string stageIdx) {
		GameController.instance.mMonsterStatus = new Dictionary<string,GameController.MonsterStatus> ();
		GameController.instance.mMonsterStatus.Clear();
		string xPath = string.Format("/GameList/Game[@id ='{0}']/stage[@id = '{1}']",gameLv,stageIdx);
		XmlNode node = xmldoc.SelectSingleNode(xPath);
		// The loop below finds rounds by id, from round_1 up to the number of round elements. For
		// a stage with three rounds the ids must be round_1, round_2 and round_3. A gap in that
		// numbering makes nodeRnd null.
		int MaxRound = node.SelectNodes("round").Count;

		for (int i = 1; i <= MaxRound; i++) {
			XmlNode nodeRnd = node.SelectSingleNode (string.Format ("round[@id='round_{0}']", i));

			XmlNodeList rndList = nodeRnd.SelectNodes ("unit");

			for (int j = 0; j<rndList.Count; j++) {
				string _name = rndList [j].SelectSingleNode ("name").InnerText;
				int _level = int.Parse (rndList [j].SelectSingleNode ("lv").InnerText);
				// These round-level values are not final. hp, gold and exp are used as offsets
				// that are added to the monster's base values further down.
				long _hp = long.Parse (rndList [j].SelectSingleNode ("hp").InnerText);
				int _gold = int.Parse (rndList [j].SelectSingleNode ("gold").InnerText);
				int _exp = int.Parse (rndList [j].SelectSingleNode ("exp").InnerText);

				var statusdata = new GameController.MonsterStatus ();
				statusdata.mName = _name;
				statusdata.level = _level;
				statusdata.hp = _hp;
				statusdata.gold = _gold;
				statusdata.exp = _exp;

				// Monster.xml is loaded into locals that shadow the static fields, so the shared
				// document stays on GameLevels for later calls. The file is parsed again for every
				// unit.
				TextAsset textAsset = (TextAsset)Resources.Load ("XML/Monster");
				XmlDocument xmldoc = new XmlDocument ();
				xmldoc.LoadXml (textAsset.text);

				// An empty name skips the monster lookup. The entry then holds only the round
				// values, and type stays unset.
				if (_name.Length > 0) {
					string monsterXPath = string.Format ("//*[@id='{0}']", _name);
					XmlElement monsterNode = (XmlElement)xmldoc.SelectSingleNode (monsterXPath);

					statusdata.type = monsterNode.SelectSingleNode ("type").InnerText;
					// The round's hp is added to the monster's base hp. For example, a round hp of
					// 50 and a Monster.xml hp of 200 give 250. Gold and exp are summed the same
					// way, while armor and move speed come only from Monster.xml.
					statusdata.hp += long.Parse (monsterNode.SelectSingleNode ("hp").InnerText);
					statusdata.gold += int.Parse (monsterNode.SelectSingleNode ("gold").InnerText);
					statusdata.exp += int.Parse (monsterNode.SelectSingleNode ("exp").InnerText);
					statusdata.armor = float.Parse (monsterNode.SelectSingleNode ("armor").InnerText, CultureInfo.InvariantCulture);
					statusdata.moveSpeed = float.Parse (monsterNode.SelectSingleNode ("movespeed").InnerText, CultureInfo.InvariantCulture);

					// Any type whose text contains "archer" counts as ranged. Such a monster has a
					// single atk value, stored in minAtk, and maxAtk is left unset.
					if (statusdata.type.Contains ("archer")) {
						statusdata.minAtk = int.Parse (monsterNode.SelectSingleNode ("atk").InnerText);
						statusdata.atkRange = float.Parse (monsterNode.SelectSingleNode ("atkrange").InnerText, CultureInfo.InvariantCulture);
						statusdata.atkSpeed = float.Parse (monsterNode.SelectSingleNode ("atkspeed").InnerText, CultureInfo.InvariantCulture);
					}
					// Only the exact type "boss" reads an attack range. It reads minatk and maxatk
					// as the two ends of that range, plus its own attack range and attack speed.
					if(statusdata.type.Equals("boss")) {
						statusdata.minAtk = int.Parse(monsterNode.SelectSingleNode("minatk").InnerText);
						statusdata.maxAtk = int.Parse(monsterNode.SelectSingleNode("maxatk").InnerText);
						statusdata.atkRange = float.Parse(monsterNode.SelectSingleNode("atkrange").InnerText, CultureInfo.InvariantCulture);
						statusdata.atkSpeed = float.Parse(monsterNode.SelectSingleNode("atkspeed").InnerText, CultureInfo.InvariantCulture);
					}
				}

				// Each entry is keyed by its round, for example round_2. Dictionary.Add rejects a
				// key that is already present, so this table holds one unit per round.
				GameController.instance.mMonsterStatus.Add ("round_" + i, statusdata);
			}
		}
	}

	/// <summary>
	/// Takes the first element anywhere in the current document whose id equals gameName, and
	/// counts its stage children. The GameLevels document must already be loaded. Because "//"
	/// searches every depth, an element elsewhere with the same id could be matched first.
	/// </summary>
	public static int getStageCount(string gameName) {
		string monsterXPath = string.Format ("//*[@id='{0}']", gameName);
		XmlNode node = xmldoc.SelectSingleNode (monsterXPath);
		return node.SelectNodes ("stage").Count;
	}

	public static int getRoundCount(string gameLevel, string stageName) {
		// Loads GameLevels and leaves it as the shared document. That is the document
		// _RoundLoadByXml, InintMonsters and getStageCount then query.
		textAsset = (TextAsset)Resources.Load ("XML/GameLevels");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);
		// An unknown game or stage gives a null node, and the count on the next line throws.
		string monsterXPath = string.Format("/GameList/Game[@id ='{0}']/stage[@id = '{1}']",gameLevel,stageName);
		XmlNode node = xmldoc.SelectSingleNode (monsterXPath);
		return node.SelectNodes ("round").Count;
	}

	/// <summary>
	/// Monster의 Name을 받아서 정보를 찾아서 반환하는 함수.
	/// GameController로 찾아갈 함수
	/// </summary>
	/// <returns>The load by xml.</returns>
	/// <param name="monsterName">Monster name.</param>
	public static GameController.MonsterStatus _MonsterLoadByXml(string monsterName) {
		// With an empty name, this new status is returned with no field set.
		var statusdata = new GameController.MonsterStatus ();

		if (monsterName.Length > 0) {
			string monsterXPath = string.Format ("//*[@id='{0}']", monsterName);
			// Queries whatever document is currently loaded. The cast requires the match to be an
			// element.
			XmlElement monsterNode = (XmlElement)xmldoc.SelectSingleNode (monsterXPath);

			statusdata.mName = monsterName;
			statusdata.type = monsterNode.SelectSingleNode ("type").InnerText;
			// These are the monster's base values only. Unlike InintMonsters, no round offsets are
			// added and no attack fields are read.
			statusdata.hp = long.Parse (monsterNode.SelectSingleNode ("hp").InnerText);
			statusdata.gold = int.Parse (monsterNode.SelectSingleNode ("gold").InnerText);
			statusdata.exp = int.Parse (monsterNode.SelectSingleNode ("exp").InnerText);
			statusdata.armor = float.Parse (monsterNode.SelectSingleNode ("armor").InnerText, CultureInfo.InvariantCulture);
			statusdata.moveSpeed = float.Parse (monsterNode.SelectSingleNode ("movespeed").InnerText, CultureInfo.InvariantCulture);
		}

		return statusdata;
	}

	public static float getHeroLevelBalance(string id) {
		// Loads Hero.xml and leaves it as the shared document. A following _HeroInfoLoadByXml or
		// _HeroesLoadForStageByXml then reads from it.
		textAsset = (TextAsset)Resources.Load ("XML/Hero");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		string xPath = string.Format("//*[@id='{0}']", id);
		XmlNode node = xmldoc.SelectSingleNode(xPath);

		// A missing id or a missing levelbalance child throws. The value is read as a float here.
		float levelbalance = float.Parse(node.SelectSingleNode("levelbalance").InnerText, CultureInfo.InvariantCulture);

		return levelbalance;
	}

	/// <summary>
	/// 영웅의 정보를 받아서 설정해주는 코드
	/// </summary>
	/// <param name="myHero">My hero.</param>
	public static void _HeroInfoLoadByXml(HeroControl myHero)	//영웅 정보를 로드한다.
	{
		
		// This first lookup runs on the current shared document, which must be the hero file. node
		// keeps pointing into that document even after xmldoc is replaced below, so the lvup and
		// passive reads later still see hero data.
		string xPath = string.Format("//*[@id='{0}']",myHero.id);
		XmlNode node = xmldoc.SelectSingleNode(xPath);

		// The arguments are positional and must stay in the order setInfo declares. levelbalance
		// and target are parsed as integers here.
		myHero.setInfo( 
			node.SelectSingleNode("name").InnerText,
			node.SelectSingleNode("atkeffect").InnerText,
			int.Parse(node.SelectSingleNode("atk").InnerText),
			int.Parse(node.SelectSingleNode("hp").InnerText),
			float.Parse(node.SelectSingleNode("hpregen").InnerText, CultureInfo.InvariantCulture),
			float.Parse(node.SelectSingleNode("armor").InnerText, CultureInfo.InvariantCulture),
			float.Parse(node.SelectSingleNode("atkrange").InnerText, CultureInfo.InvariantCulture),
			float.Parse(node.SelectSingleNode("atkspeed").InnerText, CultureInfo.InvariantCulture),
			float.Parse(node.SelectSingleNode("critical").InnerText, CultureInfo.InvariantCulture),
			float.Parse(node.SelectSingleNode("critical_chance").InnerText, CultureInfo.InvariantCulture),
			float.Parse(node.SelectSingleNode("movespeed").InnerText, CultureInfo.InvariantCulture),
			int.Parse(node.SelectSingleNode("levelbalance").InnerText),
			int.Parse(node.SelectSingleNode("target").InnerText));

		XmlNodeList skillNodeList = node.SelectNodes("skill");
		if(skillNodeList.Count > 0)
		{
			// For each skill, both HeroSkill and HeroSkillLevelUp are reloaded on every pass. The
			// same skill id has to exist in both files.
			for(int i = 0; i<skillNodeList.Count; i++)
			{
				string skill = skillNodeList[i].SelectSingleNode("id").InnerText;
				textAsset = (TextAsset)Resources.Load ("XML/HeroSkill");
				xmldoc = new XmlDocument ();
				xmldoc.LoadXml (textAsset.text);
				XmlNode newNode = xmldoc.SelectSingleNode(string.Format("//*[@id='{0}']", skill));
				var info = new HeroSkills();
				info.id = skill;
				info.levelup = int.Parse(newNode.SelectSingleNode("levelup").InnerText);
				// cooltime and OriCooltime start from the same base value. That lets the working
				// cooldown change while the original value is kept.
				info.OriCooltime = info.cooltime = float.Parse(newNode.SelectSingleNode("cooltime").InnerText, CultureInfo.InvariantCulture);
				info.skillName = newNode.SelectSingleNode("name").InnerText;
				info.type = newNode.SelectSingleNode("type").InnerText;
				info.skillrange = float.Parse(newNode.SelectSingleNode("range").InnerText, CultureInfo.InvariantCulture);

				textAsset = (TextAsset)Resources.Load ("XML/HeroSkillLevelUp");
				xmldoc = new XmlDocument ();
				xmldoc.LoadXml (textAsset.text);
				newNode = xmldoc.SelectSingleNode(string.Format("//*[@id='{0}']", skill));
				// addCooltime holds the per-level cooldown change, taken from the level-up file
				// rather than the base skill file.
				info.addCooltime = float.Parse(newNode.SelectSingleNode("cooltime").InnerText, CultureInfo.InvariantCulture);
				// The hero's GameObject must carry a HeroSkillControl, or GetComponent returns
				// null and this line throws. Skills are appended in the order they appear in the
				// hero element.
				myHero.GetComponent<HeroSkillControl>().skills.Add(info);
			}
		}

		// lvup holds the per-level growth rates. They are read from the hero node that was found
		// before the skill files replaced xmldoc.
		XmlNode upNodeList = node.SelectSingleNode("lvup");
		myHero.setAtkRate(int.Parse(upNodeList.SelectSingleNode("atk_rate").InnerText));
		myHero.setTargetRate(int.Parse(upNodeList.SelectSingleNode("target_rate").InnerText));
		myHero.setHpRate(int.Parse(upNodeList.SelectSingleNode("hp_rate").InnerText));
		myHero.setArmorRate(float.Parse(upNodeList.SelectSingleNode("armor_rate").InnerText, CultureInfo.InvariantCulture));
		myHero.setHpregenRate(float.Parse(upNodeList.SelectSingleNode("hpregen_rate").InnerText, CultureInfo.InvariantCulture));
		myHero.setAtkRangeRate(float.Parse(upNodeList.SelectSingleNode("atkrange_rate").InnerText, CultureInfo.InvariantCulture));
		myHero.setAtkSpeedRate(float.Parse(upNodeList.SelectSingleNode("atkspeed_rate").InnerText, CultureInfo.InvariantCulture));
		myHero.setCriticalRate(float.Parse(upNodeList.SelectSingleNode("critical_rate").InnerText, CultureInfo.InvariantCulture));
		myHero.setCriticalChanceRate(float.Parse(upNodeList.SelectSingleNode("critical_chance_rate").InnerText, CultureInfo.InvariantCulture));
		myHero.setMoveSpeedRate(float.Parse(upNodeList.SelectSingleNode("movespeed_rate").InnerText, CultureInfo.InvariantCulture));

		// The check uses Unity's object truth test, so this runs only when a passive component is
		// assigned and not destroyed. Such a hero must have a passive element, or pssvNode is
		// null.
		if(myHero.mPassive)
		{
			XmlNode pssvNode = node.SelectSingleNode("passive");
			string skill = pssvNode.SelectSingleNode("id").InnerText;
			textAsset = (TextAsset)Resources.Load ("XML/HeroSkill");
			xmldoc = new XmlDocument ();
			xmldoc.LoadXml (textAsset.text);
			pssvNode = xmldoc.SelectSingleNode(string.Format("//*[@id='{0}']", skill));
			// The element name passivetiype is matched exactly as written in the data. Base
			// passive values come from HeroSkill and level-up values from HeroSkillLevelUp. When
			// the method returns, xmldoc holds HeroSkillLevelUp.
			myHero.mPassive.setInfo( 
				pssvNode.SelectSingleNode("name").InnerText,
				pssvNode.SelectSingleNode("passivetiype").InnerText,
				pssvNode.SelectSingleNode("type").InnerText,
				int.Parse(pssvNode.SelectSingleNode("atk").InnerText),
				float.Parse(pssvNode.SelectSingleNode("armor").InnerText, CultureInfo.InvariantCulture),
				int.Parse(pssvNode.SelectSingleNode("hp").InnerText),
				float.Parse(pssvNode.SelectSingleNode("atkspeed").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("atkrange").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("movespeed").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("critical").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("critical_chance").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("duration").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("range").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("effect_rate").InnerText, CultureInfo.InvariantCulture));		
			textAsset = (TextAsset)Resources.Load ("XML/HeroSkillLevelUp");
			xmldoc = new XmlDocument ();
			xmldoc.LoadXml (textAsset.text);
			pssvNode = xmldoc.SelectSingleNode(string.Format("//*[@id='{0}']", skill));
			myHero.mPassive.setLvUpInfo(
				int.Parse(pssvNode.SelectSingleNode("atk").InnerText),
				int.Parse(pssvNode.SelectSingleNode("hp").InnerText),
				float.Parse(pssvNode.SelectSingleNode("armor").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("atkspeed").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("atkrange").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("critical").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("critical_chance").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("range").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("duration").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("movespeed").InnerText, CultureInfo.InvariantCulture),
				float.Parse(pssvNode.SelectSingleNode("effect_rate").InnerText, CultureInfo.InvariantCulture));
		}
	}

	// 패시브 스킬 읽기
	public static HeroPassiveSkill getPassiveSkillInfo(string id) {
		// Builds a passive skill from two files. HeroSkill fills the base stat and sStat blocks,
		// and HeroSkillLevelUp fills up_stat and up_sStat. When the method returns, the shared
		// document is HeroSkillLevelUp.
		textAsset = (TextAsset)Resources.Load ("XML/HeroSkill");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		XmlNode newNode = xmldoc.SelectSingleNode(string.Format("//*[@id='{0}']", id));
		var skill = new HeroPassiveSkill();

		// Move speed is not read for this object, although _HeroInfoLoadByXml does pass it to the
		// passive component.
		skill.name = newNode.SelectSingleNode("name").InnerText;
		skill.stat.atk = int.Parse(newNode.SelectSingleNode("atk").InnerText);
		skill.stat.hp = int.Parse(newNode.SelectSingleNode("hp").InnerText);
		skill.stat.armor = float.Parse(newNode.SelectSingleNode("armor").InnerText, CultureInfo.InvariantCulture);
		skill.stat.atkspeed = float.Parse(newNode.SelectSingleNode("atkspeed").InnerText, CultureInfo.InvariantCulture);
		skill.stat.atkrange = float.Parse(newNode.SelectSingleNode("atkrange").InnerText, CultureInfo.InvariantCulture);
		skill.stat.critical = float.Parse(newNode.SelectSingleNode("critical").InnerText, CultureInfo.InvariantCulture);
		skill.stat.cri_chance = float.Parse(newNode.SelectSingleNode("critical_chance").InnerText, CultureInfo.InvariantCulture);

		skill.sStat.duration = float.Parse(newNode.SelectSingleNode("duration").InnerText, CultureInfo.InvariantCulture);
		skill.sStat.range = float.Parse(newNode.SelectSingleNode("range").InnerText, CultureInfo.InvariantCulture);
		skill.sStat.effect_rate = float.Parse(newNode.SelectSingleNode("effect_rate").InnerText, CultureInfo.InvariantCulture);

		textAsset = (TextAsset)Resources.Load ("XML/HeroSkillLevelUp");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);
		// The same id must exist in the level-up file, or newNode is null and the reads below
		// throw.
		newNode = xmldoc.SelectSingleNode(string.Format("//*[@id='{0}']", id));

		skill.up_stat.atk = int.Parse(newNode.SelectSingleNode("atk").InnerText);
		skill.up_stat.hp = int.Parse(newNode.SelectSingleNode("hp").InnerText);
		skill.up_stat.armor = float.Parse(newNode.SelectSingleNode("armor").InnerText, CultureInfo.InvariantCulture);
		skill.up_stat.atkspeed = float.Parse(newNode.SelectSingleNode("atkspeed").InnerText, CultureInfo.InvariantCulture);
		skill.up_stat.atkrange = float.Parse(newNode.SelectSingleNode("atkrange").InnerText, CultureInfo.InvariantCulture);
		skill.up_stat.critical = float.Parse(newNode.SelectSingleNode("critical").InnerText, CultureInfo.InvariantCulture);
		skill.up_stat.cri_chance = float.Parse(newNode.SelectSingleNode("critical_chance").InnerText, CultureInfo.InvariantCulture);

		skill.up_sStat.duration = float.Parse(newNode.SelectSingleNode("duration").InnerText, CultureInfo.InvariantCulture);
		skill.up_sStat.range = float.Parse(newNode.SelectSingleNode("range").InnerText, CultureInfo.InvariantCulture);
		skill.up_sStat.effect_rate = float.Parse(newNode.SelectSingleNode("effect_rate").InnerText, CultureInfo.InvariantCulture);

		return skill;
	}

	public static void ShootSkillInfo(ShootSkill skill, string id) {
		// Fills a shoot skill from HeroSkill first, then calls upShootSkillInfo for the level-up
		// values. setInfo therefore always runs before setLvUpInfo.
		textAsset = (TextAsset)Resources.Load ("XML/HeroSkill");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		string xPath = string.Format("//*[@id='{0}']",id);
		XmlNode newNode = xmldoc.SelectSingleNode(xPath);

		skill.setInfo(
			newNode.SelectSingleNode("tag").InnerText,
			int.Parse(newNode.SelectSingleNode("minatk").InnerText),
			int.Parse(newNode.SelectSingleNode("maxatk").InnerText),
			float.Parse(newNode.SelectSingleNode("duration").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("slow").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("range").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("shootspeed").InnerText, CultureInfo.InvariantCulture));

		// This replaces the shared document with HeroSkillLevelUp, so that is what stays loaded
		// after the call.
		upShootSkillInfo(skill, id);
	}

	public static void upShootSkillInfo(ShootSkill skill, string id) {
		// Loads only the level-up entry for the id. It can be called on its own to refresh those
		// values without touching the base values.
		textAsset = (TextAsset)Resources.Load ("XML/HeroSkillLevelUp");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		string xPath = string.Format("//*[@id='{0}']",id);
		XmlNode newNode = xmldoc.SelectSingleNode(xPath);


		skill.setLvUpInfo( 
			int.Parse(newNode.SelectSingleNode("minatk").InnerText),
			int.Parse(newNode.SelectSingleNode("maxatk").InnerText),
			float.Parse(newNode.SelectSingleNode("duration").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("slow").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("range").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("shootspeed").InnerText, CultureInfo.InvariantCulture));
	}

	public static void FieldSkillInfo(FieldSkill skill, string id) {
		// Same two-step pattern as ShootSkillInfo, except a name is read and there is no shoot
		// speed.
		textAsset = (TextAsset)Resources.Load ("XML/HeroSkill");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		string xPath = string.Format("//*[@id='{0}']",id);
		XmlNode newNode = xmldoc.SelectSingleNode(xPath);

		skill.setInfo(
			newNode.SelectSingleNode("name").InnerText,
			newNode.SelectSingleNode("tag").InnerText,
			int.Parse(newNode.SelectSingleNode("minatk").InnerText),
			int.Parse(newNode.SelectSingleNode("maxatk").InnerText),
			float.Parse(newNode.SelectSingleNode("duration").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("slow").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("range").InnerText, CultureInfo.InvariantCulture));

		// Leaves HeroSkillLevelUp as the shared document.
		upFieldSkillInfo(skill, id);
	}

	public static void upFieldSkillInfo(FieldSkill skill, string id) {
		// Reads only the level-up values: attack range, duration, slow and area range.
		textAsset = (TextAsset)Resources.Load ("XML/HeroSkillLevelUp");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		string xPath = string.Format("//*[@id='{0}']",id);
		XmlNode newNode = xmldoc.SelectSingleNode(xPath);

		skill.setLvUpInfo(
			int.Parse(newNode.SelectSingleNode("minatk").InnerText),
			int.Parse(newNode.SelectSingleNode("maxatk").InnerText),
			float.Parse(newNode.SelectSingleNode("duration").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("slow").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("range").InnerText, CultureInfo.InvariantCulture));
	}

	public static void BuffSkillInfo(BuffSkill skill, string id) {
		// Base buff values from HeroSkill. The argument order here is atk, armor, hp, while
		// UpBuffSkillInfo passes atk, hp, armor, so each call must stay matched to its own setter.
		textAsset = (TextAsset)Resources.Load ("XML/HeroSkill");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		string xPath = string.Format("//*[@id='{0}']",id);
		XmlNode newNode = xmldoc.SelectSingleNode(xPath);

		skill.setInfo(
			newNode.SelectSingleNode("name").InnerText,
			newNode.SelectSingleNode("tag").InnerText,
			int.Parse(newNode.SelectSingleNode("atk").InnerText),
			float.Parse(newNode.SelectSingleNode("armor").InnerText, CultureInfo.InvariantCulture),
			int.Parse(newNode.SelectSingleNode("hp").InnerText),
			float.Parse(newNode.SelectSingleNode("hpregen").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("atkspeed").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("atkrange").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("movespeed").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("critical").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("critical_chance").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("duration").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("range").InnerText, CultureInfo.InvariantCulture));

		// Leaves HeroSkillLevelUp as the shared document.
		UpBuffSkillInfo(skill, id);
	}

	public static void UpBuffSkillInfo(BuffSkill skill, string id) {
		// hpregen and movespeed are read only as base values. Neither is read from the level-up
		// entry.
		textAsset = (TextAsset)Resources.Load ("XML/HeroSkillLevelUp");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		string xPath = string.Format("//*[@id='{0}']",id);
		XmlNode newNode = xmldoc.SelectSingleNode(xPath);

		skill.setLvUpInfo(
			int.Parse(newNode.SelectSingleNode("atk").InnerText),
			int.Parse(newNode.SelectSingleNode("hp").InnerText),
			float.Parse(newNode.SelectSingleNode("armor").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("atkspeed").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("atkrange").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("critical").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("critical_chance").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("range").InnerText, CultureInfo.InvariantCulture),
			float.Parse(newNode.SelectSingleNode("duration").InnerText, CultureInfo.InvariantCulture));
	}
	/// <summary>
	/// リストにない特定の１つのデータを取り出す。
	/// </summary>
	/// <returns>The data by element name.</returns>
	/// <param name="path">Path.</param>
	/// <param name="xPath">X path.</param>
	/// <param name="item">Item.</param>
	public static string getDataByElementName(string path,string xPath, string item) {
		// path is a Resources path without extension, such as XML/Hero. xPath can be any query on
		// the whole document, and item is queried relative to the node it finds. The loaded file
		// stays as the shared document afterwards.
		textAsset = (TextAsset)Resources.Load (path);
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		XmlNode node = xmldoc.SelectSingleNode (xPath);

		return node.SelectSingleNode(item).InnerText;
	}
	public static void setLoadFrom(string path) {
		// Chooses the document that the non-loading methods query next, for example the item file
		// before setItemInfoByXml or a skill file before the des* methods.
		textAsset = (TextAsset)Resources.Load (path);
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);
	}
	/// <summary>
	/// 아이템의 이름을 받아서 그 아이템의 정보를 반환하는 함수
	/// </summary>
	/// <returns>The item info by xml.</returns>
	/// <param name="id">Identifier.</param>
	public static ItemControl.ItemInfo setItemInfoByXml(string id) {
		// Matches the name attribute, not id, in the current document. The Item file must be
		// loaded first, by getItemListForShop or setLoadFrom.
		string xPath = string.Format("//*[@name='{0}']", id);
		XmlNode node = xmldoc.SelectSingleNode (xPath);
		ItemControl.ItemInfo info = new ItemControl.ItemInfo ();

		info.grade = node.SelectSingleNode ("grade").InnerText;
		// info.id is filled from the name child element, not from the attribute used in the
		// search.
		info.id = node.SelectSingleNode ("name").InnerText;
		info.parts = int.Parse (node.SelectSingleNode ("parts").InnerText);
		info.gold = int.Parse (node.SelectSingleNode ("gold").InnerText);
		// The cristal element fills info.cri.
		info.cri = int.Parse (node.SelectSingleNode ("cristal").InnerText);
		info.itemMatk = int.Parse (node.SelectSingleNode ("magic").InnerText);
		info.itemAtk = float.Parse (node.SelectSingleNode ("atk").InnerText, CultureInfo.InvariantCulture);
		info.itemHp = float.Parse (node.SelectSingleNode ("hp").InnerText, CultureInfo.InvariantCulture);
		info.itemArmor = float.Parse (node.SelectSingleNode ("armor").InnerText, CultureInfo.InvariantCulture);
		info.itemAtkSpeed = float.Parse (node.SelectSingleNode ("atkspeed").InnerText, CultureInfo.InvariantCulture);
		info.itemMoveSpeed = float.Parse (node.SelectSingleNode ("movespeed").InnerText, CultureInfo.InvariantCulture);
		info.itemCooldown = float.Parse (node.SelectSingleNode ("cooltime").InnerText, CultureInfo.InvariantCulture);
		info.itemCritRate = float.Parse (node.SelectSingleNode ("criticalrate").InnerText, CultureInfo.InvariantCulture);
		info.itemCritChance = float.Parse (node.SelectSingleNode ("criticalchance").InnerText, CultureInfo.InvariantCulture);
		info.itemAtkRange = float.Parse (node.SelectSingleNode ("atkrange").InnerText, CultureInfo.InvariantCulture);
		// Only grade "unique" reads the extra vampire, stun, slow, hp-reduction and death values.
		// Items of any other grade leave those fields unset.
		if (info.grade.Equals ("unique")) {
			info.vamp = int.Parse (node.SelectSingleNode ("vamp").InnerText);
			info.stun = float.Parse (node.SelectSingleNode ("stun").InnerText, CultureInfo.InvariantCulture);
			info.reducemove = float.Parse (node.SelectSingleNode ("reducemove").InnerText, CultureInfo.InvariantCulture);
			info.reducehp = float.Parse (node.SelectSingleNode ("reducehp").InnerText, CultureInfo.InvariantCulture);
			info.death = float.Parse (node.SelectSingleNode ("death").InnerText, CultureInfo.InvariantCulture);
		}

		return info;
	}

	/// <summary>
	/// 상점용 아이템 리스트 저장
	/// </summary>
	/// <returns>The item list for shop.</returns>
	public static List<string> getItemListForShop() {
		// Loads the Item file and leaves it as the shared document, so setItemInfoByXml can be
		// called on the returned names straight away.
		textAsset = (TextAsset)Resources.Load ("XML/Item");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);
		XmlNodeList list = xmldoc.SelectNodes ("item_list/item");
		List<string> itemList = new List<string> ();

		for (int i = 0; i < list.Count; i++) {
			// Only grade exactly "normal" is offered. Other grades, and any difference in letter
			// case, are left out.
			if(list[i].SelectSingleNode("grade").InnerText.Equals("normal")) {
				// The name attribute is returned, because that is the key setItemInfoByXml
				// searches for.
				itemList.Add(list[i].SelectSingleNode("@name").InnerText);
			}
		}
		return itemList;
	}

	/// <summary>
	/// 퀘스트 리스트 저장
	/// </summary>
	public static void getQuestList (int _path) {
		// Adds this path's kill quests to QuestController without clearing it first, so a second
		// call for the same path appends the same quests again.
		textAsset = (TextAsset)Resources.Load ("XML/Quest");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		// The element name is built from the number, so _path 2 reads hunt/game2.
		string xPath = string.Format ("hunt/game{0}", _path);
		XmlNode monsterNode = xmldoc.SelectSingleNode(xPath);
		// Quests are five tokens each, with fields separated by '/' and quests by spaces. Because
		// Split keeps empty tokens, a doubled separator shifts every later field.
		string[] quest = monsterNode.InnerText.Split(new char[] { '/', ' ' });
		for (int i = 0; i < quest.Length; i+=5) {
			// Tokens 2 and 3 are passed in swapped order. For example, "1/a/10/20/b" becomes
			// MonsterKill(_path, 1, "a", 20, 10, "b"). If the token count is not a multiple of
			// five, the last group indexes past the end of the array.
			MonsterKill mk = new MonsterKill(_path, int.Parse(quest[i]), quest[i + 1], int.Parse(quest[i + 3]), int.Parse(quest[i + 2]), quest[i + 4]);
			QuestController.instance.monsterKillQuests.Add (mk);
		}	
	}

	/// <summary>
	/// 상점용 영웅 리스트 저장 (갯수 입력) 
	/// </summary>
	/// <returns>The hero list for shop.</returns>
	/// <param name="grade">Grade.</param>
	public static Dictionary<string, int> getHeroListForShop(string grade, List<MyHeroes.HeroInfo> heroInfos) {
		// Builds the shop list for one grade. Each eligible hero maps to 0 when unowned, or to its
		// current level when it appears in heroInfos.
		textAsset = (TextAsset)Resources.Load ("XML/Hero");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);
		Dictionary<string, int> list = new Dictionary<string, int>();

		// grade is used as an element name under Heroes, for example Normal, Epic, Unique or
		// Legend, so it must match the case used in the data.
		XmlNodeList heroList = xmldoc.SelectNodes (string.Format ("/Heroes/{0}/Unit", grade));
		for (int i = 0; i < heroList.Count; i++) {
			string heroId = heroList [i].SelectSingleNode ("@id").Value;
			// Per-hero over-level is stored under "{heroId}_overLv". A hero whose value has
			// reached the shared overlvmax value is left out of the list.
			int overLv = ObscuredPrefs.GetInt (string.Format("{0}_overLv",heroId));
			//전설 최대 overLv인 유니크 영웅은 상점에 나오지 않음.
			if (overLv < ObscuredPrefs.GetInt ("overlvmax")) {
				list.Add (heroId, 0);
			}
		}
		// The keys are copied first because the dictionary is changed inside the loop, and
		// changing it while enumerating its Keys directly would throw.
		List<string> ids = new List<string> (list.Keys);

		for (int i = 0; i < ids.Count; i++) {
			for (int j = 0; j < heroInfos.Count; j++) {
				if (ids [i].Equals (heroInfos [j].id)) {
					// The 0 placeholder is replaced by the owned hero's level, which
					// HeroShopController derives from exp and type.
					list.Remove (ids [i]);
					list.Add (heroInfos [j].id, HeroShopController.instance.setLevel (heroInfos [j].exp, heroInfos [j].type));
					// Only the first matching entry in heroInfos is used.
					break;
				}
			}
		}
		return list;
	}

	public static int getTipsCount(string lang) {
		// Counts the tip children under the language element. An unknown language code gives a
		// null node and the count throws.
		textAsset = (TextAsset)Resources.Load ("XML/Tips");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		string xPath = string.Format("/languages/{0}",lang);
		XmlNode node = xmldoc.SelectSingleNode(xPath);
		return node.SelectNodes ("tip").Count;
	}
	/// <summary>
	/// チップのリストを返します。
	/// </summary>
	/// <returns>The tip list.</returns>
	public static List<LoadingTexts.TipInfo> getTipList() {
		textAsset = (TextAsset)Resources.Load ("XML/Tips");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);
	
		List<LoadingTexts.TipInfo> tipList = new List<LoadingTexts.TipInfo> ();
		// The path is relative to the document node, so it reaches the same root element as the
		// absolute path in getTipsCount. If the stored language has no element, the node list is
		// simply empty.
		string xPath = string.Format("languages/{0}/tip",ObscuredPrefs.GetString("language"));
		XmlNodeList nodeList = xmldoc.SelectNodes(xPath);

		for (int i = 0; i < nodeList.Count; i++) {
			LoadingTexts.TipInfo info = new LoadingTexts.TipInfo ();
			info.txt = nodeList [i].SelectSingleNode ("txt").InnerText;
			info.img = nodeList [i].SelectSingleNode ("img").InnerText;
			// Tips keep the order they have in the file.
			tipList.Add (info);
		}

		return tipList;
	}

	/// <summary>
	/// チュートリアルで使われる文章のリストを返す。
	/// </summary>
	/// <returns>The list.</returns>
	/// <param name="id">tuto_0001_01</param>
	public static List<TutorialController.TutoInfo> getTuto(string id) {
		// id names an element under the current language, such as tuto_0001_01. Each child of that
		// element becomes one tutorial step, in document order.
		textAsset = (TextAsset)Resources.Load ("XML/TutorialText");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		string xPath = string.Format("/languages/{0}/{1}",ObscuredPrefs.GetString("language"),id);

		XmlNode node = xmldoc.SelectSingleNode(xPath);
		List<TutorialController.TutoInfo> tutoInfos = new List<TutorialController.TutoInfo> ();

		// The foreach casts every child to XmlElement, so a comment or other non-element child
		// inside the tutorial element would throw InvalidCastException.
		foreach (XmlElement elem in node.ChildNodes) {
			TutorialController.TutoInfo info = new TutorialController.TutoInfo ();
			info.txt = elem.SelectSingleNode ("txt").InnerText;
			info.btnTxt = elem.SelectSingleNode ("btntxt").InnerText;
			info.point = elem.SelectSingleNode ("point").InnerText;
			info.rotate = elem.SelectSingleNode ("rotate").InnerText;
			// img is read as an integer, while point and rotate stay as raw strings.
			info.img = int.Parse (elem.SelectSingleNode ("img").InnerText);
			tutoInfos.Add (info);
		}
		return tutoInfos;
	}
	/// <summary>
	/// せっと効果に必要な情報をロードして渡します。
	/// </summary>
	/// <returns>The heroes list.</returns>
	public static List<MoaBonusController.Moaset> _HeroSetLoadByXml() {
		// Locals shadow the static fields here, so loading set data does not change the shared
		// document.
		TextAsset textAsset = (TextAsset)Resources.Load ("XML/HeroSet");
		XmlDocument xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		//moaset の下のset　を全部取り出す
		XmlNodeList setList = xmldoc.SelectNodes ("moaset/set");
		List<MoaBonusController.Moaset> moaset = new List<MoaBonusController.Moaset>();
		MoaBonusController.Moaset set;
		for (int i = 0; i < setList.Count; i++) {
			string allHero = setList [i].SelectSingleNode ("hero").InnerText;
			// Hero ids in a set are separated by commas only. Spaces around them are kept as part
			// of each id.
			string[] eachHeroSplit = allHero.Split (new char[] { ',' });

			// The set-name text file is parsed again for every set.
			TextAsset textAsset1 = (TextAsset)Resources.Load ("XML/HeroSetNameText");
			XmlDocument xmldoc1 = new XmlDocument ();
			xmldoc1.LoadXml (textAsset1.text);

			// The set at zero-based position i takes its display name from set_{i+1}, so set
			// elements must stay in the same order as the name numbering.
			string xPath = string.Format("/languages/{0}/*[@id='{1}']",ObscuredPrefs.GetString("language"),string.Format("set_{0}",i+1));

			XmlNode node = xmldoc1.SelectSingleNode(xPath);

			set = new MoaBonusController.Moaset (eachHeroSplit, int.Parse (setList [i].SelectSingleNode ("cnt").InnerText), node.InnerText);
			// Every bonus is scaled by the player's highest game level plus one. For example,
			// maxGameLv 2 gives a factor of 3, so an atk of 5 becomes 15.
			int maxLv = ObscuredPrefs.GetInt ("maxGameLv")+1;
			set.setBonus (
				int.Parse(setList [i].SelectSingleNode ("atk").InnerText) * maxLv,
				int.Parse(setList [i].SelectSingleNode ("hp").InnerText) * maxLv,
				int.Parse(setList [i].SelectSingleNode ("magic").InnerText) * maxLv,
				float.Parse(setList [i].SelectSingleNode ("armor").InnerText, CultureInfo.InvariantCulture) * maxLv,
				float.Parse(setList [i].SelectSingleNode ("atkspeed").InnerText, CultureInfo.InvariantCulture) * maxLv,
				float.Parse(setList [i].SelectSingleNode ("movespeed").InnerText, CultureInfo.InvariantCulture) * maxLv,
				float.Parse(setList [i].SelectSingleNode ("cooltime").InnerText, CultureInfo.InvariantCulture) * maxLv);
			
			moaset.Add (set);
		}	

		return moaset;
	}

	/// <summary>
	/// ステージに使われる指定された単一ヒーローの情報をロード
	/// </summary>
	public static void _HeroesLoadForStageByXml(int idx, int takeIdx, string type, string heroId) {
		// Creates one stage hero box from the hero element with the given id. It queries the
		// current shared document, which must be the hero file, for example as left by
		// getHeroLevelBalance or _AllHeroesLoadByXml.
		string _tag = string.Empty;

		string xPath = string.Format ("//*[@id='{0}']", heroId);
		XmlNode node = xmldoc.SelectSingleNode (xPath);

		// Instantiates the stages_HeroBox prefab from Resources. idx, takeIdx and type are passed
		// through unchanged.
		GameObject herobox = Resources.Load ("stages_HeroBox") as GameObject;
		GameObject newHerobox = GameObject.Instantiate (herobox);
		newHerobox.GetComponent<StageBoxController> ().index = idx;
		newHerobox.GetComponent<StageBoxController> ().takeIdx = takeIdx;
		newHerobox.GetComponent<StageBoxController> ().type = type;
		newHerobox.GetComponent<StageBoxController> ().id = node.SelectSingleNode ("@id").Value;
		newHerobox.GetComponent<StageBoxController> ().atkeff = node.SelectSingleNode ("atkeffect").InnerText;
		newHerobox.GetComponent<StageBoxController>().stat.atk = int.Parse(node.SelectSingleNode("atk").InnerText);
		newHerobox.GetComponent<StageBoxController>().stat.hp = int.Parse(node.SelectSingleNode("hp").InnerText);
		newHerobox.GetComponent<StageBoxController>().stat.target = int.Parse(node.SelectSingleNode("target").InnerText);
		newHerobox.GetComponent<StageBoxController>().stat.armor = float.Parse(node.SelectSingleNode("armor").InnerText, CultureInfo.InvariantCulture);
		newHerobox.GetComponent<StageBoxController>().stat.atkspeed = float.Parse(node.SelectSingleNode("atkspeed").InnerText, CultureInfo.InvariantCulture);
		newHerobox.GetComponent<StageBoxController>().stat.atkrange = float.Parse(node.SelectSingleNode("atkrange").InnerText, CultureInfo.InvariantCulture);
		newHerobox.GetComponent<StageBoxController>().stat.critical = float.Parse(node.SelectSingleNode("critical").InnerText, CultureInfo.InvariantCulture);
		newHerobox.GetComponent<StageBoxController>().stat.cri_chance = float.Parse(node.SelectSingleNode("critical_chance").InnerText, CultureInfo.InvariantCulture);
		newHerobox.GetComponent<StageBoxController>().stat.movespeed = float.Parse(node.SelectSingleNode("movespeed").InnerText, CultureInfo.InvariantCulture);

		// The per-level growth rates go into upStat, parallel to the base stat block above.
		XmlNode node1 = node.SelectSingleNode("lvup");
		newHerobox.GetComponent<StageBoxController>().upStat.atk = int.Parse(node1.SelectSingleNode("atk_rate").InnerText);
		newHerobox.GetComponent<StageBoxController>().upStat.hp = int.Parse(node1.SelectSingleNode("hp_rate").InnerText);
		newHerobox.GetComponent<StageBoxController>().upStat.target = int.Parse(node1.SelectSingleNode("target_rate").InnerText);
		newHerobox.GetComponent<StageBoxController>().upStat.armor = float.Parse(node1.SelectSingleNode("armor_rate").InnerText, CultureInfo.InvariantCulture);
		newHerobox.GetComponent<StageBoxController>().upStat.atkspeed = float.Parse(node1.SelectSingleNode("atkspeed_rate").InnerText, CultureInfo.InvariantCulture);
		newHerobox.GetComponent<StageBoxController>().upStat.atkrange = float.Parse(node1.SelectSingleNode("atkrange_rate").InnerText, CultureInfo.InvariantCulture);
		newHerobox.GetComponent<StageBoxController>().upStat.critical = float.Parse(node1.SelectSingleNode("critical_rate").InnerText, CultureInfo.InvariantCulture);
		newHerobox.GetComponent<StageBoxController>().upStat.cri_chance = float.Parse(node1.SelectSingleNode("critical_chance_rate").InnerText, CultureInfo.InvariantCulture);
		newHerobox.GetComponent<StageBoxController>().upStat.movespeed = float.Parse(node1.SelectSingleNode("movespeed_rate").InnerText, CultureInfo.InvariantCulture);

		newHerobox.GetComponent<StageBoxController>().passive = string.Empty;
		// Unlike _HeroInfoLoadByXml, a hero without a passive element is allowed here and keeps an
		// empty passive id.
		if(node.SelectSingleNode("passive") != null) {
			XmlNode node2 = node.SelectSingleNode("passive");
			newHerobox.GetComponent<StageBoxController>().passive = node2.SelectSingleNode("id").InnerText;
		}
		//オブジェクトを追加する
		StageController.instance.heroBoxList.Add (newHerobox);
	}

	/// <summary>
	/// 全ての引き受けてのステータス情報を持っている状態でスタート
	/// </summary>
	public static void _AllHeroesLoadByXml() {
		// Legend is last in this order, so reducing max by one removes exactly that grade.
		string[] grade = new string[]{"Normal","Epic","Unique","Legend"};
		string _tag = string.Empty;
		int max = grade.Length;
		// When dungeon_open is false, only Normal, Epic and Unique boxes are created.
		if (!ObscuredPrefs.GetBool ("dungeon_open")) {
			max--;
		}
		for (int h = 0; h < max; h++) {
			// The hero file is reparsed for every grade. It stays as the shared document after the
			// method returns.
			textAsset = (TextAsset)Resources.Load ("XML/Hero");
			xmldoc = new XmlDocument ();
			xmldoc.LoadXml (textAsset.text);
			XmlNodeList nodeList = xmldoc.SelectNodes (string.Format ("Heroes/{0}/Unit", grade [h]));
			// Instantiates the myHero_HeroBox prefab once for each hero element.
			GameObject myHerobox = Resources.Load ("myHero_HeroBox") as GameObject;
			for (int i = 0; i < nodeList.Count; i++) {
				string heroId = nodeList [i].SelectSingleNode ("@id").Value;
				GameObject newHerobox = GameObject.Instantiate (myHerobox);
				// type records the grade element the hero was found under.
				newHerobox.GetComponent<HeroBoxController> ().type = grade [h]; 
				newHerobox.GetComponent<HeroBoxController> ().id = nodeList [i].SelectSingleNode ("@id").Value;
				newHerobox.GetComponent<HeroBoxController> ().atkeff = nodeList [i].SelectSingleNode ("atkeffect").InnerText;
				newHerobox.GetComponent<HeroBoxController>().stat.atk = int.Parse(nodeList [i].SelectSingleNode("atk").InnerText);
				newHerobox.GetComponent<HeroBoxController>().stat.hp = int.Parse(nodeList [i].SelectSingleNode("hp").InnerText);
				newHerobox.GetComponent<HeroBoxController>().stat.target = int.Parse(nodeList [i].SelectSingleNode("target").InnerText);
				newHerobox.GetComponent<HeroBoxController>().stat.armor = float.Parse(nodeList [i].SelectSingleNode("armor").InnerText, CultureInfo.InvariantCulture);
				newHerobox.GetComponent<HeroBoxController>().stat.atkspeed = float.Parse(nodeList [i].SelectSingleNode("atkspeed").InnerText, CultureInfo.InvariantCulture);
				newHerobox.GetComponent<HeroBoxController>().stat.atkrange = float.Parse(nodeList [i].SelectSingleNode("atkrange").InnerText, CultureInfo.InvariantCulture);
				newHerobox.GetComponent<HeroBoxController>().stat.critical = float.Parse(nodeList [i].SelectSingleNode("critical").InnerText, CultureInfo.InvariantCulture);
				newHerobox.GetComponent<HeroBoxController>().stat.cri_chance = float.Parse(nodeList [i].SelectSingleNode("critical_chance").InnerText, CultureInfo.InvariantCulture);
				newHerobox.GetComponent<HeroBoxController>().stat.movespeed = float.Parse(nodeList [i].SelectSingleNode("movespeed").InnerText, CultureInfo.InvariantCulture);

				XmlNode upNodeList = nodeList [i].SelectSingleNode ("lvup");
				newHerobox.GetComponent<HeroBoxController> ().upStat.atk = int.Parse (upNodeList.SelectSingleNode ("atk_rate").InnerText);
				newHerobox.GetComponent<HeroBoxController> ().upStat.hp = int.Parse (upNodeList.SelectSingleNode ("hp_rate").InnerText);
				newHerobox.GetComponent<HeroBoxController> ().upStat.target = int.Parse (upNodeList.SelectSingleNode ("target_rate").InnerText);
				newHerobox.GetComponent<HeroBoxController> ().upStat.armor = float.Parse (upNodeList.SelectSingleNode ("armor_rate").InnerText, CultureInfo.InvariantCulture);
				newHerobox.GetComponent<HeroBoxController> ().upStat.atkspeed = float.Parse (upNodeList.SelectSingleNode ("atkspeed_rate").InnerText, CultureInfo.InvariantCulture);
				newHerobox.GetComponent<HeroBoxController> ().upStat.atkrange = float.Parse (upNodeList.SelectSingleNode ("atkrange_rate").InnerText, CultureInfo.InvariantCulture);
				newHerobox.GetComponent<HeroBoxController> ().upStat.critical = float.Parse (upNodeList.SelectSingleNode ("critical_rate").InnerText, CultureInfo.InvariantCulture);
				newHerobox.GetComponent<HeroBoxController> ().upStat.cri_chance = float.Parse (upNodeList.SelectSingleNode ("critical_chance_rate").InnerText, CultureInfo.InvariantCulture);
				newHerobox.GetComponent<HeroBoxController> ().upStat.movespeed = float.Parse (upNodeList.SelectSingleNode ("movespeed_rate").InnerText, CultureInfo.InvariantCulture);

				newHerobox.GetComponent<HeroBoxController>().passive = string.Empty;
				// A missing passive element leaves the passive id as an empty string.
				if(nodeList [i].SelectSingleNode("passive") != null) {
					XmlNode node2 = nodeList [i].SelectSingleNode("passive");
					newHerobox.GetComponent<HeroBoxController> ().passive = node2.SelectSingleNode("id").InnerText;
				}

				XmlNodeList skillNodeList = nodeList [i].SelectNodes ("skill");
				// Only skill ids are stored here. Their details are looked up later from the skill
				// files.
				newHerobox.GetComponent<HeroBoxController> ().skills = new List<string> ();
				for (int j = 0; j < skillNodeList.Count; j++) {
					newHerobox.GetComponent<HeroBoxController> ().skills.Add (skillNodeList [j].SelectSingleNode ("id").InnerText);
				}

				//オブジェクトを追加する
				MyHeroesController.instance.heroBoxList.Add (newHerobox);
			}
		}
	}
		

	public static SkillShortInfo getBasicSkillInfo(string id) {
		// Combines HeroSkill and HeroSkillLevelUp into a short summary. ssinfo.id receives the
		// skill's name text, not its id. When the method returns, HeroSkillLevelUp stays as the
		// shared document.
		textAsset = (TextAsset)Resources.Load ("XML/HeroSkill");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);
		string xPath = string.Format ("//*[@id='{0}']",id);
		XmlNode node = xmldoc.SelectSingleNode (xPath);
		SkillShortInfo ssinfo = new SkillShortInfo ();
		ssinfo.id = node.SelectSingleNode ("name").InnerText;
		ssinfo.type = node.SelectSingleNode ("type").InnerText;
		ssinfo.levelup = int.Parse(node.SelectSingleNode ("levelup").InnerText);
		ssinfo.cooltime = float.Parse (node.SelectSingleNode ("cooltime").InnerText, CultureInfo.InvariantCulture);
		textAsset = (TextAsset)Resources.Load ("XML/HeroSkillLevelUp");
		xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);
		xPath = string.Format ("//*[@id='{0}']",id);
		node = xmldoc.SelectSingleNode (xPath);
		// addCooltime is the per-level cooldown change from the level-up file, kept next to the
		// base cooltime.
		ssinfo.addCooltime = float.Parse (node.SelectSingleNode ("cooltime").InnerText, CultureInfo.InvariantCulture);
		return ssinfo;
	}

	public static SkillDescribInfo desShootSkill(string id) {
		// Matches the name attribute in whatever document is currently loaded.
		string xPath = string.Format ("//*[@name='{0}']",id);
		XmlNode node = xmldoc.SelectSingleNode(xPath);
		SkillDescribInfo sinfo = new SkillDescribInfo ();
		sinfo.minAtk = int.Parse(node.SelectSingleNode ("minatk").InnerText);
		sinfo.maxAtk = int.Parse(node.SelectSingleNode ("maxatk").InnerText);
		sinfo.duration = float.Parse(node.SelectSingleNode ("duration").InnerText, CultureInfo.InvariantCulture);
		sinfo.slow = float.Parse(node.SelectSingleNode ("slow").InnerText, CultureInfo.InvariantCulture);
		sinfo.range = float.Parse(node.SelectSingleNode ("range").InnerText, CultureInfo.InvariantCulture);
		return sinfo;
	}
	/// <summary>
	/// The body is the same as desShootSkill. Whether base or level-up numbers come out depends
	/// only on which file the caller loaded into the shared document beforehand.
	/// </summary>
	public static SkillDescribInfo desUpShootSkill(string id) {
		string xPath = string.Format ("//*[@name='{0}']",id);
		XmlNode node = xmldoc.SelectSingleNode(xPath);
		SkillDescribInfo sinfo = new SkillDescribInfo ();
		sinfo.minAtk = int.Parse(node.SelectSingleNode ("minatk").InnerText);
		sinfo.maxAtk = int.Parse(node.SelectSingleNode ("maxatk").InnerText);
		sinfo.duration = float.Parse(node.SelectSingleNode ("duration").InnerText, CultureInfo.InvariantCulture);
		sinfo.slow = float.Parse(node.SelectSingleNode ("slow").InnerText, CultureInfo.InvariantCulture);
		sinfo.range = float.Parse(node.SelectSingleNode ("range").InnerText, CultureInfo.InvariantCulture);
		return sinfo;
	}

	/// <summary>
	/// Reads the same five fields as the shoot-skill version, from the current document.
	/// </summary>
	public static SkillDescribInfo desFieldSkill(string id) {
		string xPath = string.Format ("//*[@name='{0}']",id);
		XmlNode node = xmldoc.SelectSingleNode(xPath);
		SkillDescribInfo sinfo = new SkillDescribInfo ();
		sinfo.minAtk = int.Parse(node.SelectSingleNode ("minatk").InnerText);
		sinfo.maxAtk = int.Parse(node.SelectSingleNode ("maxatk").InnerText);
		sinfo.duration = float.Parse(node.SelectSingleNode ("duration").InnerText, CultureInfo.InvariantCulture);
		sinfo.slow = float.Parse(node.SelectSingleNode ("slow").InnerText, CultureInfo.InvariantCulture);
		sinfo.range = float.Parse(node.SelectSingleNode ("range").InnerText, CultureInfo.InvariantCulture);
		return sinfo;
	}
	/// <summary>
	/// Same as desFieldSkill. The result depends on which document is currently loaded.
	/// </summary>
	public static SkillDescribInfo desUpFieldSkill(string id) {
		string xPath = string.Format ("//*[@name='{0}']",id);
		XmlNode node = xmldoc.SelectSingleNode(xPath);
		SkillDescribInfo sinfo = new SkillDescribInfo ();
		sinfo.minAtk = int.Parse(node.SelectSingleNode ("minatk").InnerText);
		sinfo.maxAtk = int.Parse(node.SelectSingleNode ("maxatk").InnerText);
		sinfo.duration = float.Parse(node.SelectSingleNode ("duration").InnerText, CultureInfo.InvariantCulture);
		sinfo.slow = float.Parse(node.SelectSingleNode ("slow").InnerText, CultureInfo.InvariantCulture);
		sinfo.range = float.Parse(node.SelectSingleNode ("range").InnerText, CultureInfo.InvariantCulture);
		return sinfo;
	}

	/// <summary>
	/// A buff's atk value goes into minAtk and its atkrange into range. Unlike desUpBuffSkill, this
	/// base version also reads tag.
	/// </summary>
	public static SkillDescribInfo desBuffSkill(string id) {
		string xPath = string.Format ("//*[@name='{0}']",id);
		XmlNode node = xmldoc.SelectSingleNode(xPath);
		SkillDescribInfo sinfo = new SkillDescribInfo ();
		sinfo.tag = node.SelectSingleNode ("tag").InnerText;
		sinfo.minAtk = int.Parse(node.SelectSingleNode ("atk").InnerText);
		sinfo.hp = int.Parse(node.SelectSingleNode ("hp").InnerText);
		sinfo.armor = float.Parse(node.SelectSingleNode ("armor").InnerText, CultureInfo.InvariantCulture);
		sinfo.atkspeed = float.Parse(node.SelectSingleNode ("atkspeed").InnerText, CultureInfo.InvariantCulture);
		sinfo.range = float.Parse(node.SelectSingleNode ("atkrange").InnerText, CultureInfo.InvariantCulture);
		sinfo.movespeed = float.Parse(node.SelectSingleNode ("movespeed").InnerText, CultureInfo.InvariantCulture);
		// critical is multiplied by 100 for display, so 0.25 becomes 25. critical_chance is not
		// scaled.
		sinfo.critical = float.Parse (node.SelectSingleNode ("critical").InnerText, CultureInfo.InvariantCulture) * 100;
		sinfo.criticalChance = float.Parse (node.SelectSingleNode ("critical_chance").InnerText, CultureInfo.InvariantCulture);
		sinfo.duration = float.Parse (node.SelectSingleNode ("duration").InnerText, CultureInfo.InvariantCulture);
		return sinfo;
	}
	/// <summary>
	/// バフ効果の表示　レベルに適した数値を反映
	/// </summary>
	public static SkillDescribInfo desUpBuffSkill(string id) {
		// Reads the same values as desBuffSkill, without tag. critical is also multiplied by 100
		// here.
		string xPath = string.Format ("//*[@name='{0}']",id);
		XmlNode node = xmldoc.SelectSingleNode(xPath);
		SkillDescribInfo sinfo = new SkillDescribInfo ();
		sinfo.minAtk = int.Parse(node.SelectSingleNode ("atk").InnerText);
		sinfo.hp = int.Parse(node.SelectSingleNode ("hp").InnerText);
		sinfo.armor = float.Parse(node.SelectSingleNode ("armor").InnerText, CultureInfo.InvariantCulture);
		sinfo.atkspeed = float.Parse(node.SelectSingleNode ("atkspeed").InnerText, CultureInfo.InvariantCulture);
		sinfo.range = float.Parse(node.SelectSingleNode ("atkrange").InnerText, CultureInfo.InvariantCulture);
		sinfo.movespeed = float.Parse(node.SelectSingleNode ("movespeed").InnerText, CultureInfo.InvariantCulture);
		sinfo.critical = float.Parse (node.SelectSingleNode ("critical").InnerText, CultureInfo.InvariantCulture) * 100;
		sinfo.criticalChance = float.Parse (node.SelectSingleNode ("critical_chance").InnerText, CultureInfo.InvariantCulture);
		sinfo.duration = float.Parse (node.SelectSingleNode ("duration").InnerText, CultureInfo.InvariantCulture);
		return sinfo;
	}
	/// <summary>
	/// せっと効果に必要な情報をロードして渡します。
	/// </summary>
	/// <returns>The item set list.</returns>
	public static List<ItemSetController.Itemset> _loadItemSets() {
		// Locals shadow the static fields, so the shared document is not changed.
		TextAsset textAsset = (TextAsset)Resources.Load ("XML/ItemSet");
		XmlDocument xmldoc = new XmlDocument ();
		xmldoc.LoadXml (textAsset.text);

		//itemset の下のset　を全部取り出す
		XmlNodeList setList = xmldoc.SelectNodes ("itemset/set");
		List<ItemSetController.Itemset> itemSets = new List<ItemSetController.Itemset>();
		ItemSetController.Itemset set;
		for (int i = 0; i < setList.Count; i++) {
			// The items text is passed to the Itemset constructor without being split.
			string allHero = setList [i].SelectSingleNode ("items").InnerText;

			set = new ItemSetController.Itemset (allHero, setList [i].SelectSingleNode ("setname").InnerText);
			ItemSetController.itemstatus status;
			// One status object is created per set, before the loop over its groups.
			status = new ItemSetController.itemstatus();

			XmlNodeList groupList = setList [i].SelectNodes ("group");
			for (int j = 0; j < groupList.Count; j++) {
				// setBonus is called once for each group element, and the status is appended after
				// each call. hp and the rate values are read as floats, while atk and magic are
				// read as integers.
				status.setBonus(
					int.Parse(groupList[j].SelectSingleNode("atk").InnerText),
					float.Parse(groupList[j].SelectSingleNode("hp").InnerText, CultureInfo.InvariantCulture),
					int.Parse(groupList[j].SelectSingleNode("magic").InnerText),
					float.Parse(groupList[j].SelectSingleNode("armor").InnerText, CultureInfo.InvariantCulture),
					float.Parse(groupList[j].SelectSingleNode("atkspeed").InnerText, CultureInfo.InvariantCulture),
					float.Parse(groupList[j].SelectSingleNode("critical").InnerText, CultureInfo.InvariantCulture),
					float.Parse(groupList[j].SelectSingleNode("critical_chance").InnerText, CultureInfo.InvariantCulture),
					float.Parse(groupList[j].SelectSingleNode("movespeed").InnerText, CultureInfo.InvariantCulture),
					float.Parse(groupList[j].SelectSingleNode("cooltime").InnerText, CultureInfo.InvariantCulture));
				set.status.Add(status);
			}
			// Sets are returned in the same order as their set elements appear in the file.
			itemSets.Add (set);
		}	

		return itemSets;
	}

}
