/*
 * One hero row in the stage hero list. setItemsInfoToHero must run before setHeroStatus: it
 * rebuilds mItems and itemSets from the four equipped items and their set bonuses, then derives
 * Calc_stat, which setHeroStatus turns into DPS, HP and level text. clickHeroToParty handles
 * selection using the static selectIdx shared by every box and StageController.heroBoxList, and
 * lets MoaBonusController count a newly picked hero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageBoxController : MonoBehaviour
{
    public Image btnBg, heroIcon;
    public GameObject onGamePanel;
    public Text heroLevel, heroName, expTxt, hpTxt, dpsTxt, atkType;
    public HeroStat stat = new HeroStat();
    public HeroStat upStat = new HeroStat();
    public Image expImg;
    public string id, type, passive = string.Empty, atkeff;
    public string[] atkTypes = { "myhero_atknormal", "myhero_atksplash" };
    /// <summary>
    /// Index of the selected box across all boxes, or -1 when none is selected.
    /// </summary>
    public static int selectIdx = -1;
    public int index;
    public int level, takeIdx, overLv, overoverLv;
    public long dps;
    public HeroStat Calc_stat;
    public ItemControl.ItemInfo weaponInfo, shieldInfo, bootsInfo, ringInfo;
    public ItemStauts mItems;
    public HeroPassiveSkill mPassive;

    public string prefWeapon, prefShield, prefBoots, prefRing;
    public float exp, needExp;

    public Dictionary<string, int> itemSets;

    // 스테이지 장원 스탯정보에 아이콘, 이름 표시
    public void setHeroIconName(string heroId, string currentLang)
    {
        Lang lang = new Lang("HeroNameText", currentLang, false);
        heroName.text = lang.getString(heroId);
        // The icon comes from an Image prefab under Resources/Herosnap; its sprite name is later
        // compared with MoaBonusController.beforeHero.
        Image sprite = Resources.Load<Image>(string.Format("Herosnap/{0}", heroId));
        heroIcon.sprite = sprite.sprite;
    }

    // 스테이지 장원 스탯정보 표시
    public void setHeroStatus(string currentLang)
    {
        heroLevel.text = string.Format("Lv.{0}", (level + overLv + overoverLv).ToString());
        if (StageController.instance.maxLv > level)
        {
            expTxt.text = string.Format("{0}/{1}", exp, needExp);
            // The guard keeps the bar scale at most 1; for example, exp 30 of 120 gives 0.25.
            if (exp < needExp)
            {
                expImg.transform.localScale = new Vector3(exp / needExp, 1, 1);
            }
        }
        else
        {
            // At max level, enabling the level label's SpawnedHeroInfo starts its cycling outline.
            heroLevel.GetComponent<SpawnedHeroInfo>().enabled = true;
            expTxt.text = "MAX";
        }
        // atkspeed acts as an interval whose reciprocal multiplies atk; values at or below 0 map
        // to fixed rates: 10 for (-1, 0], 12.5 for (-5, -1] and 100 at -5 or below. For example,
        // atk 400 with atkspeed 0.8 gives 400 × 1.25 = 500.
        float atkspeed = Calc_stat.atkspeed;
        if (Calc_stat.atkspeed <= -5)
        {
            atkspeed = 100;
        }
        else if (Calc_stat.atkspeed <= -1)
        {
            atkspeed = 12.5f;
        }
        else if (Calc_stat.atkspeed > -1 && Calc_stat.atkspeed <= 0)
        {
            atkspeed = 10;
        }
        else
        {
            atkspeed = 1 / Calc_stat.atkspeed;
        }
        dps = (long)(Calc_stat.atk * atkspeed);
        dpsTxt.text = dps.ToString("N0");
        hpTxt.text = Calc_stat.hp.ToString();
        Lang lang = new Lang("SystemText", currentLang, false);
        GameObject resource = Resources.Load(string.Format("Attack/{0}", atkeff)) as GameObject;
        // The attack prefab's tag picks the label: Attack_Basic gives atkTypes[0], and any other
        // tag gives atkTypes[1].
        atkType.text = (resource.tag.Equals("Attack_Basic")) ? lang.getString(atkTypes[0]) : lang.getString(atkTypes[1]);
    }

    // 하층, 대련에 장원 표시
    public void clickHeroToParty()
    {
        // A hero other than the last one MoaBonusController checked clears updatedCurrnet, so that
        // hero can be counted.
        if (!MoaBonusController.insatance.beforeHero.Equals(heroIcon.sprite.name))
        {
            MoaBonusController.insatance.updatedCurrnet = false;
        }
        StageController.instance.PartyArrowPanel.SetActive(false);
        if (selectIdx == index)
        {
            btnBg.color = new Color32(255, 255, 255, 255);
            StageController.instance.selectHero = false;
            selectIdx = -1;
            return;
        }

        // The previous box is looked up by selectIdx in heroBoxList, so each box's index must
        // match its position there.
        if (selectIdx != -1)
        {
            StageController.instance.heroBoxList[selectIdx].GetComponent<StageBoxController>().btnBg.color = new Color32(255, 255, 255, 255);
        }
        StageController.instance.selectHero = true;
        StageController.instance.PartyArrowPanel.SetActive(true);
        selectIdx = index;
        btnBg.color = new Color32(0, 255, 0, 255);

        if (!ObscuredPrefs.GetBool("tuto_stage") && TutorialController.instance.tutoIdx == 1)
        {
            TutorialController.instance.showTutoPanel();
        }
    }

    // 장원 스텟 계산
    public void setItemsInfoToHero()
    {
        // Totals are rebuilt from scratch on each call, so repeated calls do not add items twice.
        mItems = new ItemStauts();

        itemSets = new Dictionary<string, int>();
        // Every set name is seeded with 0 because addItemStatus reads itemSets[setName] directly
        // after the increment.
        for (int i = 0; i < ItemSetController.instance.mItemSets.Count; i++)
        {
            itemSets.Add(ItemSetController.instance.mItemSets[i].setName, 0);
        }
        if (!weaponInfo.id.Equals("0"))
        {
            addItemStatus(weaponInfo);
        }
        if (!shieldInfo.id.Equals("0"))
        {
            addItemStatus(shieldInfo);
        }
        if (!bootsInfo.id.Equals("0"))
        {
            addItemStatus(bootsInfo);
        }
        if (!ringInfo.id.Equals("0"))
        {
            addItemStatus(ringInfo);
        }

        Calc_stat = new HeroStat();
        // atk and hp gain the item percentages, rounded; for example, atk 200 with atkPercent 15
        // gives 200 + 30 = 230. The other item values add as flat amounts.
        Calc_stat.atk = stat.atk + Mathf.RoundToInt((stat.atk * (mItems.atkPercent * 0.01f)));
        Calc_stat.hp = stat.hp + Mathf.RoundToInt((stat.hp * (mItems.hpPercent * 0.01f)));
        // Item attack speed is subtracted, which lowers the interval used in setHeroStatus.
        Calc_stat.atkspeed = stat.atkspeed - mItems.atkSpeed;
        Calc_stat.movespeed = stat.movespeed + mItems.moveSpeed;
        Calc_stat.armor = stat.armor + mItems.armor;
        Calc_stat.critical = stat.critical;
        Calc_stat.cri_chance = stat.cri_chance;
        Calc_stat.atkrange = stat.atkrange;
        Calc_stat.reduceCool = stat.reduceCool + mItems.reduceCool;
        Calc_stat.magic = stat.magic + mItems.magicMulti;
    }

    // 아이템 스텟 계산
    public void addItemStatus(ItemControl.ItemInfo item)
    {
        mItems.atkPercent += item.itemAtk;
        mItems.hpPercent += item.itemHp;
        mItems.atkSpeed += item.itemAtkSpeed;
        mItems.moveSpeed += item.itemMoveSpeed;
        mItems.armor += item.itemArmor;
        mItems.reduceCool += item.itemCooldown;
        mItems.magicMulti += item.itemMatk;

        // Only unique and epic items count toward sets, and an item listed in several sets counts
        // toward each.
        if (item.grade.Equals("unique") || item.grade.Equals("epic"))
        {
            for (int i = 0; i < ItemSetController.instance.mItemSets.Count; i++)
            {
                if (ItemSetController.instance.mItemSets[i].sets.Contains(item.id))
                {
                    if (itemSets.ContainsKey(ItemSetController.instance.mItemSets[i].setName))
                    {
                        itemSets[ItemSetController.instance.mItemSets[i].setName] += 1;
                    }

                    // Bonuses apply at exactly 2 and 4 items: the 2nd item adds status[0] and the
                    // 4th adds status[1], so a full set of 4 carries both tiers, and a 3rd item
                    // adds none.
                    if (itemSets[ItemSetController.instance.mItemSets[i].setName] == 2
                        || itemSets[ItemSetController.instance.mItemSets[i].setName] == 4)
                    {
                        int idx = 0;
                        if (itemSets[ItemSetController.instance.mItemSets[i].setName] == 4)
                        {
                            idx = 1;
                        }

                        mItems.atkPercent += ItemSetController.instance.mItemSets[i].status[idx].atk;
                        mItems.hpPercent += ItemSetController.instance.mItemSets[i].status[idx].hp;
                        mItems.atkSpeed += ItemSetController.instance.mItemSets[i].status[idx].atkSpeed;
                        mItems.moveSpeed += ItemSetController.instance.mItemSets[i].status[idx].moveSpeed;
                        mItems.armor += ItemSetController.instance.mItemSets[i].status[idx].armor;
                        mItems.reduceCool += ItemSetController.instance.mItemSets[i].status[idx].cooltime;
                        mItems.magicMulti += ItemSetController.instance.mItemSets[i].status[idx].magic;
                    }
                }
            }
        }
    }
}
