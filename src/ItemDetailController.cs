/*
 * Fills an item detail panel and equips or unequips the selected item on the hero shown in
 * heroDetail. setItemDetail clears the panel with resetInfo, shows the localized name, and shows
 * stat rows only for nonzero values. For unique or epic items it also adds set bonus rows from
 * ItemSetController. It stores selectItem and selectItemIdx, which equipItemFunction and
 * unEqipedItem then read, so it must run before either of them. Both equip paths update the hero
 * box slot, rewrite the hero's saved record, move items between inventory and hero, adjust item
 * box counts, and then refresh the hero's stats and skills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

public class ItemDetailController : MonoBehaviour {

    /// <summary>
    /// Rebuilt on every setItemDetail call from the "ItemNameText" table in the current language,
    /// then used to look up the item name by id.
    /// </summary>
    public Lang lang;
    public string curruntLang;

    public HeroDetailController heroDetail;

    /// <summary>
    /// Set by setItemDetail; its parts value (0 weapon, 1 shield, 2 boots, 3 ring) picks the slot
    /// that the equip and unequip paths change.
    /// </summary>
    public ItemControl.ItemInfo selectItem;
    /// <summary>
    /// Index into MyHeroesController.instance.itemBoxList; equipItemFunction lowers that box's
    /// count when a different item replaces the equipped one.
    /// </summary>
    public int selectItemIdx;


    public GameObject itemGoldobj;
    public GameObject itemCriobj;

    public Text itemName;

    public Text dmg;
    public Text magicDmg;
    public Text atkSpeed;
    public Text atkRange;
    public Text critRate;
    public Text critChance;
    public Text armor;
    public Text hp;
    public Text moveSpeed;
    public Text Cooltime;
    public Text itemGold;
    public Text itemCri;
    public Text stun;
    /// <summary>
    /// Fixed positions: 0 damage, 1 attack speed, 2 range, 3 crit rate, 4 crit chance, 5 armor, 6
    /// hp, 7 move speed, 8 cooldown, 9 magic, 10 stun. setItemDetail needs at least ten entries,
    /// and eleven for unique items.
    /// </summary>
    public List<GameObject> infoList;

    /// <summary>
    /// Entry 0 is the set header, shown when the item belongs to a set; entries 1 to 10 are the set
    /// bonus rows, in the order setItemDetail fills them.
    /// </summary>
    public List<GameObject> setinfoList;
    public Text setDmg;
    public Text setMagicDmg;
    public Text setAtkSpeed;
    public Text setAtkRange;
    public Text setCritRate;
    public Text setCritChance;
    public Text setArmor;
    public Text setHp;
    public Text setMoveSpeed;
    public Text setCooltime;

    public bool equipItem;
    public GameObject equipBtn;
    public GameObject unEquipBtn;
    public void setEquipItemFalse() {
        equipItem = false;
    }
    public void setItemDetail(ItemControl.ItemInfo mItem,int idx) {

        // Hides every row first, so rows left from the previously shown item don't remain; setInfo
        // below only turns rows on.
        resetInfo();

        // An empty stored language falls back to "English" before the name table is loaded.
        curruntLang = ObscuredPrefs.GetString("language");
        if(curruntLang.Length==0)
        {
            curruntLang = "English";
        }
        lang = new Lang("ItemNameText", curruntLang, false);

        selectItem = mItem;
        selectItemIdx = idx;

        itemName.text = lang.getString(mItem.id);

        for (int i = 0; i < infoList.Count; i++) {
            infoList[i].SetActive(false);
        }

        // Only the gold and cri containers are hidden at zero; their texts are still set below.
        if (mItem.gold == 0)
            itemGoldobj.gameObject.SetActive(false);
        else
            itemGoldobj.gameObject.SetActive(true);
        if (mItem.cri == 0)
            itemCriobj.gameObject.SetActive(false);
        else
            itemCriobj.gameObject.SetActive(true);

        itemGold.text = mItem.gold.ToString();
        itemCri.text = mItem.cri.ToString();
        // Each call pairs a row with its Text and value; a row becomes visible only when the
        // value's string form isn't "0".
        setInfo(infoList[0], dmg, mItem.itemAtk);
        setInfo(infoList[1], atkSpeed, mItem.itemAtkSpeed);
        setInfo(infoList[2], atkRange, mItem.itemAtkRange);
        setInfo(infoList[3], critRate, mItem.itemCritRate);
        setInfo(infoList[4], critChance, mItem.itemCritChance);

        setInfo(infoList[5], armor, mItem.itemArmor);
        setInfo(infoList[6], hp, mItem.itemHp);
        setInfo(infoList[7], moveSpeed, mItem.itemMoveSpeed);
        setInfo(infoList[8], Cooltime, mItem.itemCooldown);
        setInfo(infoList[9], magicDmg, mItem.itemMatk);

        // Only unique items show the stun row; for other grades row 10 stays hidden by resetInfo.
        if (mItem.grade.Equals("unique"))
            setInfo(infoList[10], stun, mItem.stun);


        // Every set whose sets text contains this id shows the header, and each of its status
        // entries writes into the same ten rows. The label is 2 for entry 0, 4 for entry 1 and 2
        // for any later entry. A later entry's nonzero value replaces an earlier entry's text, and
        // a row already shown stays visible.
        if (mItem.grade.Equals("unique")|| mItem.grade.Equals("epic")) {
            for (int i = 0; i < ItemSetController.instance.mItemSets.Count; i++) {
                // sets is a single string, so this is a substring test on that text rather than a
                // lookup in a list.
                if (ItemSetController.instance.mItemSets[i].sets.Contains(mItem.id)) {
                    setinfoList[0].SetActive(true);
                    for (int j = 0; j < ItemSetController.instance.mItemSets[i].status.Count;j++ ) {
                        int x = 2;
                        if (j == 1) x = 4;
                        setSetItemInfo(setinfoList[1], setDmg, ItemSetController.instance.mItemSets[i].status[j].atk,x);
                        setSetItemInfo(setinfoList[2], setMagicDmg, ItemSetController.instance.mItemSets[i].status[j].magic, x);
                        setSetItemInfo(setinfoList[3], setArmor, ItemSetController.instance.mItemSets[i].status[j].armor, x);
                        setSetItemInfo(setinfoList[4], setHp, ItemSetController.instance.mItemSets[i].status[j].hp, x);
                        setSetItemInfo(setinfoList[5], setAtkSpeed, ItemSetController.instance.mItemSets[i].status[j].atkSpeed, x);
                        setSetItemInfo(setinfoList[6], setAtkRange, ItemSetController.instance.mItemSets[i].status[j].atkRange, x);
                        setSetItemInfo(setinfoList[7], setCritRate, ItemSetController.instance.mItemSets[i].status[j].critical, x);
                        setSetItemInfo(setinfoList[8], setCritChance, ItemSetController.instance.mItemSets[i].status[j].criChance, x);
                        setSetItemInfo(setinfoList[9], setMoveSpeed, ItemSetController.instance.mItemSets[i].status[j].moveSpeed, x);
                        setSetItemInfo(setinfoList[10], setCooltime, ItemSetController.instance.mItemSets[i].status[j].cooltime, x);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Chooses the format by comparing txt with the known Text fields. Cooldown is parsed as a
    /// float, multiplied by 100, truncated and negated, so 0.15 shows "-15%". Damage, hp and stun
    /// get a plain "%" suffix, so 20 shows "20%". Magic is parsed as an int and multiplied by 100,
    /// so 2 shows "200%". Any other stat shows its raw text.
    /// </summary>
    void setInfo(GameObject panel,Text txt, System.Object itemObj) {
        if (itemObj.ToString() != "0") {
            
            panel.SetActive(true);
            if (txt.Equals(Cooltime)) {
                float tmp = float.Parse(itemObj.ToString());
                txt.text = string.Format("-{0}%", (int)(tmp * 100));
            }
            else if (txt.Equals(dmg) ||txt.Equals(hp)||txt.Equals(stun)) {
                txt.text = string.Format("{0}%",itemObj.ToString());
            }
            else if (txt.Equals(magicDmg)) {
                txt.text = string.Format("{0}%", int.Parse(itemObj.ToString()) * 100);
            }
            else {
                txt.text = itemObj.ToString();
            }
        }
    }

    /// <summary>
    /// Works like setInfo but prefixes "[num SET]". With num 2, a cooltime of 0.1 shows "[2 SET]
    /// -10%" and a magic value of 1 shows "[2 SET] 100%". Only setDmg and setHp get a plain "%"
    /// suffix.
    /// </summary>
    void setSetItemInfo(GameObject panel, Text txt, System.Object itemObj,int num) {
        if (itemObj.ToString() != "0") {
            
            panel.SetActive(true);
            if (txt.Equals(setCooltime)) {
                float tmp = float.Parse(itemObj.ToString());
                txt.text = string.Format("[{0} SET] -{1}%",num, (int)(tmp * 100));
            }
            else if (txt.Equals(setDmg)||txt.Equals(setHp)) {
                txt.text = string.Format("[{0} SET] {1}%", num,itemObj.ToString());
            }
            else if (txt.Equals(setMagicDmg)) {
                txt.text = string.Format("[{0} SET] {1}%", num, int.Parse(itemObj.ToString()) * 100);
            }
            else {
                txt.text = string.Format("[{0} SET] {1}",num, itemObj.ToString());
            }
        }
    }

    /// <summary>
    /// Hides every row in both lists and blanks the name and the gold and cri texts; the gold and
    /// cri containers keep their current visibility.
    /// </summary>
    public void resetInfo() {
        itemName.text = string.Empty;
        
        for (int i = 0; i < infoList.Count; i++) {
            infoList[i].SetActive(false);
        }
        for (int i = 0; i < setinfoList.Count; i++) {
            setinfoList[i].SetActive(false);
        }
        itemGold.text = "0"; 
        itemCri.text = "0";

    }

    /// <summary>
    /// When the hero's equipped slot holds an item (non-empty id), this selects its button and runs
    /// its click handlers as if the user had tapped it.
    /// </summary>
    public void equipedInfo() {
        if (heroDetail.equiped.GetComponent<MyHeroItemController>().id.Length > 0) {
            heroDetail.equiped.GetComponent<Button>().Select();
            heroDetail.equiped.GetComponent<Button>().onClick.Invoke();
        }
    }

    /// <summary>
    /// Before the slot is replaced, reduceItemStatus removes the old item's stats from the hero
    /// box. A parts value outside 0 to 3 changes no slot.
    /// </summary>
    public void equipItemFunction() {
        switch (selectItem.parts) {
            case 0:
                MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().reduceItemStatus(MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().weaponInfo);
                MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().weaponInfo = selectItem;
                break;
            case 1:
                MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().reduceItemStatus(MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().shieldInfo);
                MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().shieldInfo = selectItem;
                break;
            case 2:
                MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().reduceItemStatus(MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().bootsInfo);
                MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().bootsInfo = selectItem;
                break;
            case 3:
                MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().reduceItemStatus(MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().ringInfo);
                MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().ringInfo = selectItem;
                break;
            default:
                break;
        }
        // Both the detail view and the hero box receive the same four slot ids, so they show the
        // same equipment.
        heroDetail.setItems(MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().weaponInfo.id,
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().shieldInfo.id,
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().bootsInfo.id,
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().ringInfo.id);
        MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().setItems(
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().weaponInfo.id,
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().shieldInfo.id,
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().bootsInfo.id,
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().ringInfo.id);

        // Finds the saved record by hero id and builds a new HeroInfo. It copies the shared fields
        // and the three untouched slots, and puts the new id in the changed slot. Only the first
        // matching record is written back and saved.
        for (int i = 0; i < MyHeroesController.instance.PrefHeroList.Count; i++) {
            if (MyHeroesController.instance.PrefHeroList[i].id == heroDetail.mHero.id) {
                MyHeroes.HeroInfo info = new MyHeroes.HeroInfo();
                info.id = MyHeroesController.instance.PrefHeroList[i].id;
                info.ongame = MyHeroesController.instance.PrefHeroList[i].ongame;
                info.onGameidx = MyHeroesController.instance.PrefHeroList[i].onGameidx;
                info.takeIdx = MyHeroesController.instance.PrefHeroList[i].takeIdx;
                info.exp = MyHeroesController.instance.PrefHeroList[i].exp;
                info.type = MyHeroesController.instance.PrefHeroList[i].type;

                switch (selectItem.parts) {
                    case 0:
                        // "0" marks an empty slot, as unEqipedItem writes it; any other previous
                        // id goes back to the inventory.
                        if (!MyHeroesController.instance.PrefHeroList[i].weapon.Equals("0")) {
                            MyHeroesController.instance.item.addItem(MyHeroesController.instance.PrefHeroList[i].weapon);
                        }
                        // Runs only the first time woodSword is equipped while the "tuto_heroes"
                        // flag is false. It shows the tutorial panel, hides the pointer, sets the
                        // flag so it won't run again, grants 100 through addCristal, and
                        // re-enables the tutorial buttons and every hero box button.
                        if (selectItem.id.Equals("woodSword")) {
                            if (!ObscuredPrefs.GetBool("tuto_heroes")) {
                                TutorialController.instance.showTutoPanel();
                                TutorialController.instance.pointObj.gameObject.SetActive(false);
                                ObscuredPrefs.SetBool("tuto_heroes", true);
                                MyHeroesController.instance.addCristal(100);
                                TutorialController.instance.enableBtns(0);
                                TutorialController.instance.enableBtns(1);
                                for (int a = 0; a < MyHeroesController.instance.heroBoxList.Count; a++) {
                                    MyHeroesController.instance.heroBoxList[a].GetComponent<Button>().enabled = true;
                                }
                            }
                        }
                        info.weapon = selectItem.id;
                        info.shield = MyHeroesController.instance.PrefHeroList[i].shield;
                        info.boots = MyHeroesController.instance.PrefHeroList[i].boots;
                        info.ring = MyHeroesController.instance.PrefHeroList[i].ring;
                        break;
                    case 1:
                        if (!MyHeroesController.instance.PrefHeroList[i].shield.Equals("0")) {
                            MyHeroesController.instance.item.addItem(MyHeroesController.instance.PrefHeroList[i].shield);
                        }
                        info.shield = selectItem.id;
                        info.weapon = MyHeroesController.instance.PrefHeroList[i].weapon;
                        info.boots = MyHeroesController.instance.PrefHeroList[i].boots;
                        info.ring = MyHeroesController.instance.PrefHeroList[i].ring;
                        break;
                    case 2:
                        if (!MyHeroesController.instance.PrefHeroList[i].boots.Equals("0")) {
                            MyHeroesController.instance.item.addItem(MyHeroesController.instance.PrefHeroList[i].boots);
                        }
                        info.boots = selectItem.id;
                        info.weapon = MyHeroesController.instance.PrefHeroList[i].weapon;
                        info.shield = MyHeroesController.instance.PrefHeroList[i].shield;
                        info.ring = MyHeroesController.instance.PrefHeroList[i].ring;
                        break;
                    case 3:
                        if (!MyHeroesController.instance.PrefHeroList[i].ring.Equals("0")) {
                            MyHeroesController.instance.item.addItem(MyHeroesController.instance.PrefHeroList[i].ring);
                        }
                        info.ring = selectItem.id;
                        info.weapon = MyHeroesController.instance.PrefHeroList[i].weapon;
                        info.shield = MyHeroesController.instance.PrefHeroList[i].shield;
                        info.boots = MyHeroesController.instance.PrefHeroList[i].boots;
                        break;
                    default:
                        // For a parts value outside 0 to 3, only weapon is assigned; shield, boots
                        // and ring keep the values a new HeroInfo holds.
                        info.weapon = selectItem.id;
                        break;
                }
                MyHeroesController.instance.PrefHeroList[i] = info;
                MyHeroesController.instance.Save();
                break;
            }
        }

        // The newly equipped item leaves the inventory, and the inventory is saved right after.
        MyHeroesController.instance.item.deleteItem(selectItem.id);
        MyHeroesController.instance.item.saveItems();

        // tmpId is the id shown in the equipped slot before it is replaced. Counts change only
        // when the new item differs from it. Example: the selected box goes from cnt 1 to 0 and is
        // hidden, while the box matching tmpId goes from 0 to 1 and is shown again.
        string tmpId = heroDetail.equiped.GetComponent<MyHeroItemController>().id;
        if (!heroDetail.equiped.GetComponent<MyHeroItemController>().id.Equals(selectItem.id)) {
            MyHeroesController.instance.itemBoxList[selectItemIdx].GetComponent<MyHeroItemController>().cnt -= 1;
            for (int i = 0; i < MyHeroesController.instance.itemBoxList.Count; i++) {
                if (MyHeroesController.instance.itemBoxList[i].GetComponent<MyHeroItemController>().id.Equals(tmpId)) {
                    MyHeroesController.instance.itemBoxList[i].GetComponent<MyHeroItemController>().cnt += 1;
                    MyHeroesController.instance.itemBoxList[i].GetComponent<MyHeroItemController>().itemCnt.text = MyHeroesController.instance.itemBoxList[i].GetComponent<MyHeroItemController>().cnt.ToString();
                    MyHeroesController.instance.itemBoxList[i].SetActive(true);
                }
            }

            if (MyHeroesController.instance.itemBoxList[selectItemIdx].GetComponent<MyHeroItemController>().cnt == 0) {
                MyHeroesController.instance.itemBoxList[selectItemIdx].SetActive(false);
            }
            else {
                MyHeroesController.instance.itemBoxList[selectItemIdx].GetComponent<MyHeroItemController>().itemCnt.text = MyHeroesController.instance.itemBoxList[selectItemIdx].GetComponent<MyHeroItemController>().cnt.ToString();
            }
        }


        // The slot is set to the new item before its click is simulated, so the click handlers see
        // the new id.
        heroDetail.equiped.GetComponent<MyHeroItemController>().setItem(selectItem.id);
        heroDetail.equiped.SetActive(true);
        heroDetail.equiped.GetComponent<Button>().Select();
        heroDetail.equiped.GetComponent<Button>().onClick.Invoke();

        // The hero's stats are recomputed from the updated slots before the detail status and
        // skill info are redrawn.
        MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().setItemsInfoToHero();
        heroDetail.setDetailHeroStatus();
        heroDetail.setHeroSkillInfo(0);
    }

    public void unEqipedItem() {
        // An item with id "0" stands for an empty slot, the same marker the saved record and
        // equipItemFunction check.
        ItemControl.ItemInfo noItem = new ItemControl.ItemInfo();
        noItem.id = "0";
        // The removed item's stats are taken from the hero box before its slot is emptied.
        MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().reduceItemStatus(selectItem);
        switch (selectItem.parts) {
            case 0:
                MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().weaponInfo = noItem;

                break;
            case 1:
                MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().shieldInfo = noItem;
                break;
            case 2:
                MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().bootsInfo = noItem;
                break;
            case 3:
                MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().ringInfo = noItem;
                break;
            default:
                break;
        }
        heroDetail.setItems(MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().weaponInfo.id,
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().shieldInfo.id,
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().bootsInfo.id,
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().ringInfo.id);
        MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().setItems(
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().weaponInfo.id,
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().shieldInfo.id,
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().bootsInfo.id,
            MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().ringInfo.id);

        // The equip button is made non-interactable and the panel is cleared, since no item stays
        // selected after unequipping.
        unEquipBtn.SetActive(false);
        equipBtn.GetComponent<Button>().interactable = false;
        heroDetail.equiped.SetActive(false);
        resetInfo();

        
        // The old id must be read before it is cleared below; otherwise no item box would match
        // and get its count back. Each box with that id gains one and is shown again.
        string tmpId = heroDetail.equiped.GetComponent<MyHeroItemController>().id;
        for (int i = 0; i < MyHeroesController.instance.itemBoxList.Count; i++) {
            if (MyHeroesController.instance.itemBoxList[i].GetComponent<MyHeroItemController>().id.Equals(tmpId)) {
                MyHeroesController.instance.itemBoxList[i].GetComponent<MyHeroItemController>().cnt++;
                MyHeroesController.instance.itemBoxList[i].GetComponent<MyHeroItemController>().itemCnt.text = MyHeroesController.instance.itemBoxList[i].GetComponent<MyHeroItemController>().cnt.ToString();
                MyHeroesController.instance.itemBoxList[i].SetActive(true);
            }
        }

        heroDetail.equiped.GetComponent<MyHeroItemController>().id = string.Empty;


        // Rewrites the saved record with "0" in the emptied slot, copying the other three slots.
        // For a parts value outside 0 to 3 no slot is assigned, so all four keep the values a new
        // HeroInfo holds.
        for (int i = 0; i < MyHeroesController.instance.PrefHeroList.Count; i++) {
            if (MyHeroesController.instance.PrefHeroList[i].id == heroDetail.mHero.id) {
                MyHeroes.HeroInfo info = new MyHeroes.HeroInfo();
                info.id = MyHeroesController.instance.PrefHeroList[i].id;
                info.ongame = MyHeroesController.instance.PrefHeroList[i].ongame;
                info.onGameidx = MyHeroesController.instance.PrefHeroList[i].onGameidx;
                info.takeIdx = MyHeroesController.instance.PrefHeroList[i].takeIdx;
                info.exp = MyHeroesController.instance.PrefHeroList[i].exp;
                info.type = MyHeroesController.instance.PrefHeroList[i].type;

                switch (selectItem.parts) {
                    case 0:
                        info.weapon = "0";
                        info.shield = MyHeroesController.instance.PrefHeroList[i].shield;
                        info.boots = MyHeroesController.instance.PrefHeroList[i].boots;
                        info.ring = MyHeroesController.instance.PrefHeroList[i].ring;
                        break;
                    case 1:
                        info.shield = "0";
                        info.weapon = MyHeroesController.instance.PrefHeroList[i].weapon;
                        info.boots = MyHeroesController.instance.PrefHeroList[i].boots;
                        info.ring = MyHeroesController.instance.PrefHeroList[i].ring;
                        break;
                    case 2:
                        info.boots = "0";
                        info.shield = MyHeroesController.instance.PrefHeroList[i].shield;
                        info.weapon = MyHeroesController.instance.PrefHeroList[i].weapon;
                        info.ring = MyHeroesController.instance.PrefHeroList[i].ring;
                        break;
                    case 3:
                        info.ring = "0";
                        info.shield = MyHeroesController.instance.PrefHeroList[i].shield;
                        info.boots = MyHeroesController.instance.PrefHeroList[i].boots;
                        info.weapon = MyHeroesController.instance.PrefHeroList[i].weapon;
                        break;
                    default:
                        break;
                }
                MyHeroesController.instance.PrefHeroList[i] = info;
                MyHeroesController.instance.Save();
                break;
            }
        }

        // The item returns to the inventory and is saved before the hero's stats and skill info
        // are recomputed.
        MyHeroesController.instance.item.addItem(selectItem.id);
        MyHeroesController.instance.item.saveItems();
        MyHeroesController.instance.heroBoxList[heroDetail.idx].GetComponent<HeroBoxController>().setItemsInfoToHero();
        heroDetail.setDetailHeroStatus();
        heroDetail.setHeroSkillInfo(0);
    }
}
