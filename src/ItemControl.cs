/*
 * Recomputes a hero's stats from four equipment slots plus item-set bonuses, then pushes them into
 * HeroControl and HeroSkillControl. setItemsInfo zeroes every total, rebuilds itemSets with each
 * known set at count 0, and passes each occupied slot through addItemStatus, which loads the
 * item's data with XmlLoader and adds its values to the totals. Attack and HP totals are
 * percentages that scale the hero's base values, while attack speed, move speed and armor totals
 * are applied flat. Cooldown reduction and magic attack go to HeroSkillControl, which also wires
 * its skill buttons when GameController.instance exists.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ItemControl : MonoBehaviour
{
    public HeroControl myHero;
    public HeroSkillControl MyHeroSkill;
    public ItemInfo weapon = new ItemInfo();
    public ItemInfo shield = new ItemInfo();
    public ItemInfo boots = new ItemInfo();
    public ItemInfo ring = new ItemInfo();
    /// <summary>
    /// Summed cooldown reduction, handed to HeroSkillControl as reduceCool.
    /// </summary>
    public float reduceCool;
    public int magicMulti;
    //BaseStat
    public float atkPercent;
    public float hpPercent;
    public float atkSpeed;
    public float moveSpeed;
    public float armor;
    /// <summary>
    /// These five totals come only from unique items.
    /// </summary>
    public int vamp;
    public float stun;
    public float reducemove;
    public float reducehp;
    public float death;
    //중복 셋 아이템 Dictionary
    //셋 이름(key) + 개수(value)
    public Dictionary<string, int> itemSets;

    private void OnDestroy()
    {
        myHero = null;
        MyHeroSkill = null;
        weapon = null;
        shield = null;
        boots = null;
        ring = null;
        itemSets = null;
    }

    public void setItemsInfo()
    {
        // Zeroing first makes each call a full recomputation rather than adding to the previous
        // result.
        atkPercent = 0;
        hpPercent = 0;
        atkSpeed = 0f;
        moveSpeed = 0f;
        armor = 0f;
        reduceCool = 0f;
        magicMulti = 0;
        vamp = 0;
        stun = 0;
        reducemove = 0;
        reducehp = 0;
        death = 0;

        // Item data is read from XML/Item, set here before any addItemStatus call.
        XmlLoader.setLoadFrom("XML/Item");
        itemSets = new Dictionary<string, int>();
        for(int i = 0; i < ItemSetController.instance.mItemSets.Count; i++)
        {
            itemSets.Add(ItemSetController.instance.mItemSets[i].setName, 0);
        }

        // A slot whose id is "0" adds nothing; an occupied slot is replaced with the data loaded
        // for its id.
        if (!weapon.id.Equals("0"))
        {
            weapon = addItemStatus(weapon);
        }

        if (!shield.id.Equals("0"))
        {
            shield = addItemStatus(shield);
        }

        if (!boots.id.Equals("0"))
        {
            boots = addItemStatus(boots);
        }

        if (!ring.id.Equals("0"))
        {
            ring = addItemStatus(ring);
        }

        // With oriAtk 100 and atkPercent 15 this gives 100 + round(15) = 115. Current HP is set to
        // the same value as the new total.
        myHero.setAtk(myHero.oriAtk + Mathf.RoundToInt(myHero.oriAtk * (atkPercent * 0.01f)));
        myHero.setTotalHp(myHero.oriHp + Mathf.RoundToInt(myHero.oriHp * (hpPercent * 0.01f)));
        myHero.setHp(myHero.oriHp + Mathf.RoundToInt(myHero.oriHp * (hpPercent * 0.01f)));
        // The attack speed total is subtracted from the base, while move speed and armor totals
        // are added.
        myHero.setAtkSpeed(myHero.oriAtkSpeed - atkSpeed);
        myHero.setMoveSpeed(myHero.oriMoveSpeed + moveSpeed);
        myHero.setArmor(myHero.oriArmor + armor);
        if (MyHeroSkill && GameController.instance != null)
        {
            MyHeroSkill.reduceCool = reduceCool;
            MyHeroSkill.magicAtk = magicMulti;
            // Buttons are wired after reduceCool and magicAtk are set; the cooldown reduction
            // follows 0.01 s later.
            MyHeroSkill.addSkillOnClick();
            MyHeroSkill.Invoke("setSkillCoolTimeByItem", 0.01f);
        }
        else if (MyHeroSkill)
        {
            MyHeroSkill.reduceCool = reduceCool;
            MyHeroSkill.magicAtk = magicMulti;
        }
    }

    ItemInfo addItemStatus(ItemInfo item)
    {
        // The loaded item is returned so the caller stores it back into the slot.
        item = XmlLoader.setItemInfoByXml(item.id);

        atkPercent += item.itemAtk;
        hpPercent += item.itemHp;
        atkSpeed += item.itemAtkSpeed;
        moveSpeed += item.itemMoveSpeed;
        armor += item.itemArmor;
        reduceCool += item.itemCooldown;
        magicMulti += item.itemMatk;

        if (item.grade.Equals("unique"))
        {
            vamp += item.vamp;
            stun += item.stun;
            reducemove += item.reducemove;
            reducehp += item.reducehp;
            death += item.death;
        }

        // Unique and epic items count toward every set listing their id. A bonus applies when a
        // set's count reaches exactly 2 (status[0]) and again at exactly 4 (status[1]), so four
        // pieces give both bonuses and a third piece adds none.
        if (item.grade.Equals("unique") || item.grade.Equals("epic"))
        {
            for (int i = 0; i < ItemSetController.instance.mItemSets.Count; i++)
            {
                if(ItemSetController.instance.mItemSets[i].sets.Contains(item.id))
                {
                    if(itemSets.ContainsKey(ItemSetController.instance.mItemSets[i].setName))
                    {
                        itemSets[ItemSetController.instance.mItemSets[i].setName]++;
                    }
                    
                    if(itemSets[ItemSetController.instance.mItemSets[i].setName] == 2 
                        || itemSets[ItemSetController.instance.mItemSets[i].setName] == 4)
                    {
                        int index = 0;
                        if (itemSets[ItemSetController.instance.mItemSets[i].setName] == 4)
                            index = 1;
                        atkPercent += ItemSetController.instance.mItemSets[i].status[index].atk;
                        hpPercent += ItemSetController.instance.mItemSets[i].status[index].hp;
                        atkSpeed += ItemSetController.instance.mItemSets[i].status[index].atkSpeed;
                        moveSpeed += ItemSetController.instance.mItemSets[i].status[index].moveSpeed;
                        armor += ItemSetController.instance.mItemSets[i].status[index].armor;
                        reduceCool += ItemSetController.instance.mItemSets[i].status[index].cooltime;
                        magicMulti += ItemSetController.instance.mItemSets[i].status[index].magic;
                    }
                }
            }
        }

        return item;
    }

    public class ItemInfo
    {
        public string grade;
        public string id;
        public int parts;
        public ObscuredInt gold;
        public ObscuredInt cri;
        public ObscuredInt itemMatk;
        public ObscuredFloat itemAtk;
        //체력(%)
        public ObscuredFloat itemHp;
        public ObscuredFloat itemArmor;
        public ObscuredFloat itemAtkSpeed;
        //이동속도(%)
        public ObscuredFloat itemMoveSpeed;
        //쿨타임(%)
        public ObscuredFloat itemCooldown;
        public ObscuredFloat itemAtkRange;
        public ObscuredFloat itemCritRate;
        public ObscuredFloat itemCritChance;
        public ObscuredInt vamp;
        public ObscuredFloat stun;
        public ObscuredFloat reducemove;
        public ObscuredFloat reducehp;
        public ObscuredFloat death;
    }
}
