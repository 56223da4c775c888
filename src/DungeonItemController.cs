/*
 * Runs a dungeon item-summon screen. At start it reads the highest cleared dungeon stage and
 * counts how many level thresholds it meets, which picks the drop table and the crystal price and
 * sets whether the summon buttons can be pressed. A summon, paid with crystals or through the ad
 * button, runs a timed chest coroutine that rolls either a boss item or a normal item of random
 * rarity, adds it to the shared inventory, saves it, and raises the count on the matching box in
 * the scroll list. That box list is built once from the inventory and then filtered by equipment
 * part in selectItemTab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;

public class DungeonItemController : MonoBehaviour
{
    public static DungeonItemController instance;
    public ItemSetController itemSetController;
    public List<Animator> chests;
    public List<Image> items;
    public List<Text> itemsName;
    public List<Text> cryText;
    public List<Button> cryBtns;
    public List<Button> adBtns;
    public RectTransform itemContents;
    public ItemDetailController itemDetail;
    public List<GameObject> itemBoxList = new List<GameObject>();
    public Button sellBtn;
    public Button upgradeBtn;
    public ObscuredInt maxDungeonFloor;
    /// <summary>
    /// Starts at 1000 and rises by 200 for each threshold met in Start.
    /// </summary>
    private ObscuredInt needCry = 1000;
    /// <summary>
    /// Index into normalItmes and bossItmes; it stays -1 when no threshold is met.
    /// </summary>
    public ObscuredInt dropNum;
    public List<DungeonItem> normalItmes;
    public List<DungeonItem> bossItmes;
    /// <summary>
    /// Percent chance of a boss drop, compared against a roll from 0 to 100.
    /// </summary>
    private ObscuredFloat bossItemRate = 10f;
    public int[] limitLevels;

    private void Start ()
    {
        instance = this;
        maxDungeonFloor = ObscuredPrefs.GetInt ("GameLv5_stage");
        dropNum = -1;

        // The loop never breaks, so every met threshold counts whatever the order. For example,
        // with limitLevels {10, 20, 30} and stage 25, two thresholds are met, giving dropNum 1 and
        // needCry 1400.
        for (int i = 0; i < limitLevels.Length; i++) {
            if (maxDungeonFloor >= limitLevels [i]) {
                dropNum++;
                needCry = needCry + 200;
            }
        }

        for (int i = 0; i < cryText.Count; i++) {
            // With dropNum still -1 there is no drop table to index, so both buttons of every slot
            // are disabled.
            if (dropNum == -1) {
                cryBtns [i].interactable = false;
                adBtns [i].interactable = false;
            }
            cryText [i].text = needCry.ToString ();
            if (HeroShopController.instance.getCristal () < needCry) {
                cryBtns [i].interactable = false;
                adBtns [i].interactable = false;
            }
        }

        // The boxes must be built before selectItemTab filters them.
        LoadDungeonItems ();

        selectItemTab (0);
        itemSetController.setSetInfo ();
    }

    private void OnDestroy ()
    {
        instance = null;

        itemSetController = null;
        chests = null;
        items = null;
        itemsName = null;
        cryText = null;
        cryBtns = null;
        adBtns = null;
        itemContents = null;
        itemDetail = null;
        itemBoxList = null;
        sellBtn = null;
        upgradeBtn = null;
        normalItmes = null;
        bossItmes = null;
    }

    public void summonItem (int whatItem)
    {
        // When crystals are short, a localized dialog is shown through HeroShopController and
        // nothing is spent.
        if (HeroShopController.instance.getCristal () < needCry) {
            HeroShopController.instance.StartCoroutine ("showDialog", new Lang ("SystemText", HeroShopController.instance.curruntLang).getString ("shop_notcri"));
            return;
        }
        // After paying, all slots are disabled if the remaining crystals can no longer cover
        // another summon.
        HeroShopController.instance.addCristal (-needCry);
        if (HeroShopController.instance.getCristal () < needCry) {
            for (int i = 0; i < cryBtns.Count; i++) {
                cryBtns [i].interactable = false;
                adBtns [i].interactable = false;
            }
        }
        StartCoroutine ("Cor_SummonItem", whatItem);
    }

    /// <summary>
    /// The ad route skips the crystal check and the cost.
    /// </summary>
    public void summonItemByAd (int whatItem)
    {
        StartCoroutine ("Cor_SummonItem", whatItem);
    }

    /// <summary>
    /// idx chooses both the chest slot and the entry in the drop table's items array, so each array
    /// needs at least as many entries as there are slots.
    /// </summary>
    private IEnumerator Cor_SummonItem (int idx)
    {
        items [idx].gameObject.SetActive (false);
        itemsName [idx].gameObject.SetActive (false);
        // Both buttons of this slot stay off for the roughly four seconds of waits below and are
        // re-enabled at the end.
        cryBtns [idx].interactable = false;
        adBtns [idx].interactable = false;
        chests [idx].SetBool ("ready", true);
        yield return new WaitForSeconds (2f);
        chests [idx].SetBool ("ready", false);
        chests [idx].SetTrigger ("open");

        float rand = Random.Range (0f, 100f);
        // With the rate at 10, a roll from 0 to 10 gives the boss item, which is about a
        // one-in-ten chance.
        if (rand <= bossItemRate) {
            items [idx].sprite = LoadItemImg (bossItmes [dropNum].items [idx]);
            itemsName [idx].text = new Lang ("ItemNameText", HeroShopController.instance.curruntLang).getString (bossItmes [dropNum].items [idx]);
            MakeEffect ("BossItemEffect", items [idx].transform.position);
            MakeEffect ("Sound/Shop_spwanHero_Epic", items [idx].transform.position);
            HeroShopController.instance.item.addItem (bossItmes [dropNum].items [idx]);
            HeroShopController.instance.item.saveItems ();
            // Every box whose id matches gets its count raised and is shown, even if it belongs to
            // a different part tab; no new box is created for an id that is not already in the
            // list.
            for (int i = 0; i < itemBoxList.Count; i++) {
                if (itemBoxList [i].GetComponent<DungeonItemBoxController> ().id.Equals (bossItmes [dropNum].items [idx])) {
                    itemBoxList [i].GetComponent<DungeonItemBoxController> ().cnt++;
                    itemBoxList [i].GetComponent<DungeonItemBoxController> ().setItemCnt ();
                    itemBoxList [i].SetActive (true);
                }
            }
        } else {
            // The integer overload of Random.Range excludes its upper bound, so rarity is 3, 4 or
            // 5; a base id X becomes X_3, X_4 or X_5.
            int rarity = Random.Range (3, 6);
            string itemId = string.Format ("{0}_{1}", normalItmes [dropNum].items [idx], rarity);
            items [idx].sprite = LoadItemImg (itemId);
            itemsName [idx].text = new Lang ("ItemNameText", HeroShopController.instance.curruntLang).getString (itemId);
            MakeEffect ("Sound/Shop_spwanHero_Normal", items [idx].transform.position);
            HeroShopController.instance.item.addItem (itemId);
            HeroShopController.instance.item.saveItems ();
            for (int i = 0; i < itemBoxList.Count; i++) {
                if (itemBoxList [i].GetComponent<DungeonItemBoxController> ().id.Equals (itemId)) {
                    itemBoxList [i].GetComponent<DungeonItemBoxController> ().cnt++;
                    itemBoxList [i].GetComponent<DungeonItemBoxController> ().setItemCnt ();
                    itemBoxList [i].SetActive (true);
                }
            }
        }
        yield return new WaitForSeconds (0.5f);
        items [idx].gameObject.SetActive (true);
        itemsName [idx].gameObject.SetActive (true);
        yield return new WaitForSeconds (1f);
        chests [idx].SetTrigger ("begin");
        yield return new WaitForSeconds (0.5f);
        cryBtns [idx].interactable = true;
        adBtns [idx].interactable = true;
    }

    private Sprite LoadItemImg (string itemName)
    {
        // Loads the prefab at Item/<name> as a SpriteRenderer and returns its sprite.
        SpriteRenderer imageSrc = Resources.Load<SpriteRenderer> (string.Format ("Item/{0}", itemName));
        return imageSrc.sprite;
    }

    public void LoadDungeonItems ()
    {
        XmlLoader.setLoadFrom ("XML/Item");

        // One box is created per inventory entry and its count and id are copied from that entry.
        for (int i = 0; i < HeroShopController.instance.item.ItemsList.Count; i++) {
            var tmp = Resources.Load ("Shop_DungeonItemBox") as GameObject;
            var itemBox = Instantiate (tmp);
            itemBox.GetComponent<DungeonItemBoxController> ().cnt = HeroShopController.instance.item.ItemsList [i].count;
            itemBox.GetComponent<DungeonItemBoxController> ().setItem (HeroShopController.instance.item.ItemsList [i].id);
            // Boxes of grade "normal" are destroyed at once, so only the other grades are listed.
            if (itemBox.GetComponent<DungeonItemBoxController> ().itemInfo.grade.Equals ("normal")) {
                Destroy (itemBox);
                continue;
            } else {
                itemBox.name = HeroShopController.instance.item.ItemsList [i].id;
                itemBoxList.Add (itemBox);
            }
        }

        for (int i = 0; i < itemBoxList.Count; i++) {
            itemBoxList [i].transform.SetParent (itemContents.transform, false);
            // idx is assigned after filtering, so it matches the box's position in itemBoxList.
            itemBoxList [i].GetComponent<DungeonItemBoxController> ().idx = i;
            // Negative counts are clamped to zero, and empty boxes start hidden.
            if (itemBoxList [i].GetComponent<DungeonItemBoxController> ().cnt <= 0) {
                itemBoxList [i].GetComponent<DungeonItemBoxController> ().cnt = 0;
                itemBoxList [i].SetActive (false);
            }
        }
    }

    public void selectItemTab (int parts)
    {
        for (int i = 0; i < itemBoxList.Count; i++) {
            // A box is shown only if it belongs to the chosen part and its count is nonzero.
            if (itemBoxList [i].GetComponent<DungeonItemBoxController> ().itemInfo.parts == parts && itemBoxList [i].GetComponent<DungeonItemBoxController> ().cnt != 0) {
                itemBoxList [i].SetActive (true);
            } else {
                itemBoxList [i].SetActive (false);
            }
        }
    }

    private void MakeEffect (string path, Vector3 pos)
    {
        GameObject oj = Resources.Load (path) as GameObject;
        GameObject effect = Instantiate (oj);
        // The world position is set first, and parenting through transform.parent keeps that world
        // position; because of the parent, the effect is destroyed along with this object.
        effect.transform.position = pos;
        effect.transform.parent = this.transform;
    }
}

/// <summary>
/// Holds the item ids of one drop tier, indexed by chest slot.
/// </summary>
[System.Serializable]
public class DungeonItem
{
    public string[] items;
}
