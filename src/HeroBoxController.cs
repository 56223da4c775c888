/*
 * Backs one hero entry in a hero list: it shows the hero's portrait, name and four equipment
 * slots, and computes the hero's effective stats from base stats, a saved summon bonus, equipped
 * items and item-set bonuses. setItems marks each slot by renaming its Image, with "0" meaning
 * empty. setItemsInfoToHero reads those names to decide which item infos to add. The call order
 * there matters: addSummonBonus creates a fresh Calc_stat, addItemStatus fills mItems and
 * itemSets, and setCalcStatus then applies the item totals. HeroPassiveSkill separately scales its
 * own stats by level and applies them to a HeroStat by skill name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using CodeStage.AntiCheat.ObscuredTypes;

public class HeroBoxController : MonoBehaviour {
	public Image heroIcon;
	public Text heroLevel;
	public Text heroName;
	public Image weapon;
	public Image shield;
	public Image boots;
	public Image ring;
	public GameObject ongameImg;

	public int index;
	public int level;
	public int overLv;
	public int overoverLv;
	public int takeIdx;
	public long dps;
	public string id;
	public string type;
	public string atkeff;

	/// <summary>
	/// Base stats; addSummonBonus and setCalcStatus read them and never write them.
	/// </summary>
	public HeroStat stat = new HeroStat();
	public HeroStat upStat = new HeroStat();
	/// <summary>
	/// Effective stats; null until addSummonBonus runs, and replaced by a new object each time it
	/// runs.
	/// </summary>
	public HeroStat Calc_stat;

	public ItemControl.ItemInfo weaponInfo;
	public ItemControl.ItemInfo shieldInfo;
	public ItemControl.ItemInfo bootsInfo;
	public ItemControl.ItemInfo ringInfo;

	public ItemStauts mItems;

	public HeroPassiveSkill mPassive;

	public List<string> skills;
	public string passive = string.Empty;
	/// <summary>
	/// Count of equipped unique or epic pieces per set name, rebuilt by setItemsInfoToHero before
	/// any item is added.
	/// </summary>
	public Dictionary<string, int> itemSets;

	public void setHeroIconName(string heroId, string _name){
		heroName.text = _name;
		// The asset is loaded as an Image component and only its sprite is copied onto heroIcon.
		Image icon = Resources.Load<Image>( string.Format("Herosnap/{0}", heroId) );
		heroIcon.sprite = icon.sprite;
	}

	/// <summary>
	/// A "0" id gives the slot a greyed placeholder sprite and renames the Image "0";
	/// setItemsInfoToHero later treats that name as an empty slot. Any other id loads "Item/{id}"
	/// at full colour and stores the id as the name.
	/// </summary>
	public void setItems(string heroWeapon, string heroShield, string heroBoots, string heroRing){
		if( heroWeapon.Equals("0") ) {
			SpriteRenderer image1 = Resources.Load<SpriteRenderer>( "Item/empty_sword" );
			weapon.sprite = image1.sprite;
			weapon.color = new Color32( 100, 100, 100, 255 );
			weapon.name = "0";
		} else {
			SpriteRenderer image1 = Resources.Load<SpriteRenderer>( string.Format("Item/{0}", heroWeapon) );
			weapon.sprite = image1.sprite;
			weapon.color = new Color32( 255, 255, 255, 255 );
			weapon.name = heroWeapon;
		}

		if( heroShield.Equals("0") ) {
			SpriteRenderer image1 = Resources.Load<SpriteRenderer>( "Item/empty_shield" );
			shield.sprite = image1.sprite;
			shield.color = new Color32( 100, 100, 100, 255 );
			shield.name = "0";
		} else {
			SpriteRenderer image1 = Resources.Load<SpriteRenderer>( string.Format("Item/{0}", heroShield) );
			shield.sprite = image1.sprite;
			shield.color = new Color32( 255, 255, 255, 255 );
			shield.name = heroShield;
		}

		if( heroBoots.Equals("0") ) {
			SpriteRenderer image1 = Resources.Load<SpriteRenderer>( "Item/empty_boots" );
			boots.sprite = image1.sprite;
			boots.color = new Color32( 100, 100, 100, 255 );
			boots.name = "0";
		} else {
			SpriteRenderer image1 = Resources.Load<SpriteRenderer>( string.Format("Item/{0}", heroBoots) );
			boots.sprite = image1.sprite;
			boots.color = new Color32( 255, 255, 255, 255 );
			boots.name = heroBoots;
		}

		if( heroRing.Equals("0") ) {
			SpriteRenderer image1 = Resources.Load<SpriteRenderer>( "Item/empty_ring" );
			ring.sprite = image1.sprite;
			ring.color = new Color32( 100, 100, 100, 255 );
			ring.name = "0";
		} else {
			SpriteRenderer image1 = Resources.Load<SpriteRenderer>( string.Format("Item/{0}", heroRing) );
			ring.sprite = image1.sprite;
			ring.color = new Color32( 255, 255, 255, 255 );
			ring.name = heroRing;
		}
	}

	/// <summary>
	/// Fills the shared detail panel with this hero and resets its skill fields to placeholders,
	/// then may open a tutorial step depending on saved flags.
	/// </summary>
	public void showHeroDetail(){
		MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().hName = heroName.text;
		MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().skillCool.text = "-";
		MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().skillName.text = string.Empty;
		MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().skillgetLevel.text = string.Empty;
		MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().skillDescribe.skillDescribe.text = "-";
		MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().idx = index;
		MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().setInfoMation(this);

		if( ObscuredPrefs.GetBool("tuto_heroes") == false ) {
			TutorialController.instance.showTutoPanel();
			TutorialController.instance.disableBtns( -1 );
		}
		if( ObscuredPrefs.GetBool("tuto_playdungeon2") == true && ObscuredPrefs.GetBool("tuto_heroesdungeon") == false ) {
			// For example, level 90 with overLv 10 reaches 100 and shows the panel.
			if( level + overLv >= 100 ) {
				TutorialController.instance.showTutoPanel();
				TutorialController.instance.setPoint();
			}
		}
	}

	/// <summary>
	/// Rebuilds effective stats from scratch, so calling it again does not stack earlier bonuses.
	/// Only slots whose Image name is not "0" add their item info.
	/// </summary>
	public void setItemsInfoToHero()
	{
		addSummonBonus();

		mItems = new ItemStauts();
		itemSets = new Dictionary<string, int>();
		// Every known set starts at zero so addItemStatus can index itemSets directly.
		for( int i = 0;i < ItemSetController.instance.mItemSets.Count;i++ )
		{
			itemSets.Add(ItemSetController.instance.mItemSets[i].setName, 0);
		}
		if(!weapon.name.Equals("0"))
			addItemStatus(weaponInfo);
		if(!shield.name.Equals("0"))
			addItemStatus(shieldInfo);
		if(!boots.name.Equals("0"))
			addItemStatus(bootsInfo);
		if(!ring.name.Equals("0"))
			addItemStatus(ringInfo);

		setCalcStatus();
	}
	/// <summary>
	/// The summon bonus is a percent applied once to atk and twice to hp. With atk 200, hp 1000 and
	/// a bonus of 5, atk becomes 200 + 10 = 210 and hp becomes 1000 + 100 = 1100; the casts
	/// truncate.
	/// </summary>
	public void addSummonBonus(){
		Calc_stat = new HeroStat();
		Calc_stat.atk = stat.atk + (int)(stat.atk * (ObscuredPrefs.GetFloat("summonbonus") * 0.01f));
		Calc_stat.hp = stat.hp + (int)(stat.hp * (ObscuredPrefs.GetFloat("summonbonus") * 0.01f * 2));
	}
	/// <summary>
	/// Subtracts the same amounts addSummonBonus added, using the current saved bonus value.
	/// </summary>
	public void reduceSummonBonus(){
		Calc_stat.atk -= (int)(stat.atk * (ObscuredPrefs.GetFloat("summonbonus") * 0.01f));
		Calc_stat.hp -= (int)(stat.hp * (ObscuredPrefs.GetFloat("summonbonus") * 0.01f * 2));
	}
	/// <summary>
	/// Percent totals are applied on top of the summon-adjusted values: atk 210 with atkPercent 10
	/// gives 210 + 21 = 231. The remaining stats start again from base stat, so they carry no
	/// summon bonus.
	/// </summary>
	public void setCalcStatus(){
		Calc_stat.atk = Calc_stat.atk + Mathf.RoundToInt(Calc_stat.atk * (mItems.atkPercent*0.01f) );
		Calc_stat.hp = Calc_stat.hp + Mathf.RoundToInt(Calc_stat.hp * (mItems.hpPercent*0.01f) );
		// Item atkSpeed is subtracted from the base value, so a larger item bonus stores a smaller
		// number.
		Calc_stat.atkspeed = stat.atkspeed - mItems.atkSpeed;
		Calc_stat.movespeed = stat.movespeed + mItems.moveSpeed;
		Calc_stat.armor = stat.armor + mItems.armor;
		Calc_stat.critical = stat.critical;
		Calc_stat.cri_chance = stat.cri_chance;
		Calc_stat.atkrange = stat.atkrange;
		Calc_stat.reduceCool = stat.reduceCool + mItems.reduceCool;
        Calc_stat.magic = stat.magic + mItems.magicMulti;
	}

	/// <summary>
	/// Adds the item's own values to mItems, then, for unique or epic grades, counts the item
	/// toward each set listing its id.
	/// </summary>
	public void addItemStatus(ItemControl.ItemInfo item)
	{
		mItems.atkPercent += item.itemAtk;
		mItems.hpPercent += item.itemHp;
		mItems.atkSpeed += item.itemAtkSpeed;
		mItems.moveSpeed += item.itemMoveSpeed;
		mItems.armor += item.itemArmor;
		mItems.reduceCool += item.itemCooldown;
        mItems.magicMulti += item.itemMatk;

		if(item.grade.Equals("unique") || item.grade.Equals("epic"))
		{
			for(int i = 0;i < ItemSetController.instance.mItemSets.Count;i++)
			{
				if( ItemSetController.instance.mItemSets[i].sets.Contains(item.id) )
				{
					if(itemSets.ContainsKey(ItemSetController.instance.mItemSets[i].setName))
					{
						itemSets[ItemSetController.instance.mItemSets[i].setName]++;
					}
					// The set bonus is added at the moment a count reaches exactly 2 (status[0])
					// or 4 (status[1]). Both tiers add to mItems, so a four-piece set carries both
					// bonuses.
					if(itemSets[ItemSetController.instance.mItemSets[i].setName] == 2 || itemSets[ItemSetController.instance.mItemSets[i].setName] == 4)
					{
						int tInt = 0;
						if( itemSets[ ItemSetController.instance.mItemSets[i].setName ] == 4 ) tInt = 1; 
						mItems.atkPercent += ItemSetController.instance.mItemSets[i].status[tInt].atk;
						mItems.hpPercent += ItemSetController.instance.mItemSets[i].status[tInt].hp;
						mItems.atkSpeed += ItemSetController.instance.mItemSets[i].status[tInt].atkSpeed;
						mItems.moveSpeed += ItemSetController.instance.mItemSets[i].status[tInt].moveSpeed;
						mItems.armor += ItemSetController.instance.mItemSets[i].status[tInt].armor;
						mItems.reduceCool += ItemSetController.instance.mItemSets[i].status[tInt].cooltime;
                        mItems.magicMulti += ItemSetController.instance.mItemSets[i].status[tInt].magic;
                    }
				}
			}
		}
	}
	/// <summary>
	/// Subtracts the item's own stat values, the same fields as the first block of addItemStatus.
	/// </summary>
	public void reduceItemStatus(ItemControl.ItemInfo item)
	{
		mItems.atkPercent -= item.itemAtk;
		mItems.hpPercent -= item.itemHp;
		mItems.atkSpeed -= item.itemAtkSpeed;
		mItems.moveSpeed -= item.itemMoveSpeed;
		mItems.armor -= item.itemArmor;
		mItems.reduceCool -= item.itemCooldown;
        mItems.magicMulti -= item.itemMatk;
	}

	/// <summary>
	/// Drops every reference held by this component.
	/// </summary>
	public void forGC(){
		heroIcon = null;
		heroLevel = null;
		heroName = null;
		weapon = null;
		shield = null;
		boots = null;
		ring = null;
		ongameImg = null;
		id = null;
		type = null;
		atkeff = null;
		stat = null;
		upStat = null;
		Calc_stat = null;
		weaponInfo = null;
		shieldInfo = null;
		bootsInfo = null;
		ringInfo = null;
		mItems = null;
		mPassive = null;
		skills = null;
		passive = null;
		itemSets = null;
	}
}
/// <summary>
/// Running totals of equipped item stats; atkPercent and hpPercent are percents used by
/// setCalcStatus, the rest are added or subtracted directly.
/// </summary>
public class ItemStauts
{
	public float reduceCool;
    public int magicMulti;
	public float atkPercent;
	public float atkSpeed;
	public float armor;
	public float moveSpeed;
	public float hpPercent;
}

public class HeroStat{
	public int atk;
	public int hp;
	public int target;
    public int magic;

    public float atkspeed;
	public float atkrange;
	public float movespeed;
	public float armor;
	public float critical;
	public float cri_chance;
	public float reduceCool;
}
public class HeroPassiveSkill{
	public int herlv;
	public string name;

	public skillShareStat sStat = new skillShareStat();
	public skillShareStat up_sStat = new skillShareStat();
	public HeroStatus stat = new HeroStatus();
	public HeroStatus up_stat = new HeroStatus();

	/// <summary>
	/// Adds the per-level increase times herlv on each call, so repeated calls keep accumulating:
	/// herlv 3 with up_stat.atk 2 adds 6 each time.
	/// </summary>
	public void skillLevelUp(){
		stat.atk += up_stat.atk * herlv;
		stat.hp += up_stat.hp * herlv;
		stat.armor += up_stat.armor * herlv;
		stat.atkspeed += up_stat.atkspeed * herlv;
		stat.atkrange += up_stat.atkrange * herlv;
		stat.critical += up_stat.critical * herlv;
		stat.cri_chance += up_stat.cri_chance * herlv;
		stat.movespeed += up_stat.movespeed * herlv;

		sStat.range += up_sStat.range * herlv;
		sStat.duration += up_sStat.duration * herlv;
		sStat.effect_rate += up_sStat.effect_rate * herlv;
	}

	/// <summary>
	/// Changes the given HeroStat in place according to the skill name; a name with no case leaves
	/// it unchanged. Percent cases take stat.atk as a percent of the hero's atk: atk 500 with
	/// stat.atk 10 adds 50.
	/// </summary>
	public void setPassiveSkill (HeroStat _mHero){
		float calcInt = 0f;
		switch(name){
		case "LionNail" :
			calcInt = (_mHero.atk * (stat.atk * 0.01f));
			_mHero.atk += (int)calcInt;
			_mHero.critical += stat.critical;
			break;
		case "CriticalPassive" :
			calcInt = (_mHero.atk * (stat.atk * 0.01f));
			_mHero.atk += (int)calcInt;
			_mHero.cri_chance += stat.cri_chance;
			break;
		case "ArmorAttack" :
			// Changes this skill's own movespeed, not the hero passed in.
			if( stat.armor > 10 )
			{
				stat.movespeed = stat.movespeed + 1;
			}
			break;
		case "UlmaPassive" :
			calcInt = (_mHero.atk * (stat.atk * 0.01f));
			_mHero.atk += (int)calcInt;
			break;
		case "Vampire" :
			calcInt = (_mHero.atk * (stat.atk * 0.01f));
			_mHero.atk += (int)calcInt;

			calcInt = _mHero.atkspeed * (stat.atkspeed*0.01f);
			_mHero.atkspeed -= calcInt;
			break;
		case "MultiShot" :
			// Extra targets are one fifth of stat.atk, truncated: 7 gives 1.4 and adds 1, while
			// anything below 5 adds none.
			calcInt = stat.atk * 0.2f;
			if( calcInt >= 1 )
				_mHero.target += (int)calcInt;
			break;
		case "GoldMe":
			// Sets stat.atk by level tier: below 20 gives 1, 20 to 39 gives 2, 40 and above gives
			// 3.
			if( herlv < 20 )
			{
				stat.atk = 1;
			}
			else if( herlv >= 20 && herlv < 40 )
			{
				stat.atk = 2;
			}
			else
			{
				stat.atk = 3;	
			}
			break;
			
		case "legend_vamp":
			// Reduces the hero's atkspeed value by stat.atkspeed percent: 1.0 with 20 becomes 0.8.
			calcInt = _mHero.atkspeed * (stat.atkspeed*0.01f);
			_mHero.atkspeed -= calcInt;
			break;
		case "legend_goliath":
			_mHero.armor += stat.armor;
			break;
		case "legend_SwordMaster":
			calcInt = (_mHero.atk * (stat.atk * 0.01f));
			_mHero.atk += (int)calcInt;
			break;
		}
	}
}
public class SkillStatus
{
	public int minatk;
	public int maxatk;
}
public class skillShareStat
{
	public float cooltime = 0f;
	public float duration = 0f;
	public float range = 0f;
	public float effect_rate = 0f;
	public float shootspeed = 0f;
	public float slow = 0f;
}
public class HeroStatus{
	public int atk;
	public int hp;
	public float atkspeed;
	public float atkrange;
	public float movespeed;
	public float armor;
	public float critical;
	public float cri_chance;
}
