/*
 * Decides and spawns the loot when dropItem is called for this monster. In order, it rolls a hero
 * scroll, picks one epic tier by stage and rolls every item in it, and rolls the boss list if the
 * monster's type is boss. Each drop spawns a pooled pickup with a sound, adds it to the
 * controller's itemLists and tweens it sideways by up to 0.4. It then raises the count on the item
 * panel entry named by the item id, or creates that entry. Epic and boss items go into the saved
 * item inventory, while hero scrolls are counted in their own pref.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class ItemDrop
{
    public string[] dropLists;
    public float[] dropRates;
}


public class ItemDropController : MonoBehaviour
{
    public MonsterControl mMonster;
    /// <summary>
    /// Percent chance, 0 to 100, of a hero scroll per kill.
    /// </summary>
    public float heroScrollRate;
    public List<ItemDrop> itemDropList;
    /// <summary>
    /// The first entry not below stage_index selects the itemDropList index used.
    /// </summary>
    public int[] itemStage;
    /// <summary>
    /// bossDropRate[i] is the percent chance for bossDropList[i].
    /// </summary>
    public string[] bossDropList;
    public float[] bossDropRate;

    public void dropItem()
    {
        // The float overload of Random.Range can return 100, so a rate of 100 always drops.
        float epicDropRate = Random.Range(0f, 100f);
        if (epicDropRate <= heroScrollRate)
        {
            string itemPath = string.Format("Item/HeroScroll");
            GameObject getGo = ObjectPool.Instantiate(itemPath, "HeroScroll", null, transform.position);
            MakeEffect("Sound/Shop_spwanHero_Normal", transform.position);
            GameController.instance.itemLists.Add(getGo);
            // Hero scrolls are counted in the heroscroll pref rather than added through
            // item.addItem.
            int heroscrollEA = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("heroscroll");
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("heroscroll", heroscrollEA + 1);
            iTween.MoveTo(getGo, iTween.Hash("position", transform.position + new Vector3(Random.Range(-0.4f, 0.4f), 0, 0), "easetype", iTween.EaseType.easeOutCirc));
            // Find looks for a direct child named HeroScroll; the entry created below gets that
            // name, so later scrolls raise its count, which is parsed from its text.
            Transform heroscrollItem = GameController.instance.itemPanel.Find("HeroScroll");
            if (heroscrollItem)
            {
                heroscrollItem.GetComponent<DungeonItemInfo>().itemCnt.text = (int.Parse(heroscrollItem.GetComponent<DungeonItemInfo>().itemCnt.text) + 1).ToString();
            }
            else
            {
                GameObject getUI = Resources.Load("DungeonItemInfo") as GameObject;
                GameObject call = Instantiate(getUI);
                call.GetComponent<DungeonItemInfo>().itemImg.sprite = getGo.GetComponent<SpriteRenderer>().sprite;
                call.GetComponent<DungeonItemInfo>().itemCnt.text = "1";
                call.name = "HeroScroll";
                call.GetComponent<DungeonItemInfo>().itemName.text = new Lang("ItemNameText", GameController.instance.curruntLang).getString("HeroScroll");
                call.transform.SetParent(GameController.instance.itemPanel, false);
            }
        }

        // Picks the first tier whose stage limit is at least stage_index; with itemStage {50, 100,
        // 200} and stage 120 that is tier 2. Past the last limit there is no epic drop.
        for (int i = 0; i < itemStage.Length; i++) {
            if (GameController.instance.stage_index <= itemStage[i]) {
                epicItemDrop(i);
                break;
            }
        }

        if(mMonster.type.Equals("boss"))
        {
            bossItemDrop();
        }
    }

    /// <summary>
    /// Each base name gets one roll, and at most one grade. Rates are scanned from the last grade
    /// down and the first threshold at or above the roll wins, so with rates {30, 10, 2} a roll of
    /// 1.5 gives _3, 8 gives _2, 25 gives _1 and 50 gives nothing.
    /// </summary>
    void epicItemDrop(int num)
    {
        for (int i = 0;i < itemDropList[num].dropLists.Length;i++)
        {
            float rateTemp = Random.Range(0f, 100f);
            for (int j = itemDropList[num].dropRates.Length - 1; j >= 0; j--)
            {
                if (rateTemp <= itemDropList[num].dropRates[j])
                {
                    string itemId = string.Format("{0}_{1}",itemDropList[num].dropLists[i],j + 1);
                    GameController.instance.item.addItem(itemId);
                    GameController.instance.item.saveItems();
                    string itemPath = string.Format("Item/{0}", itemId);
                    GameObject getGo = ObjectPool.Instantiate(itemPath, itemId, null, transform.position);
                    MakeEffect("Sound/Shop_spwanHero_Epic", transform.position);
                    GameController.instance.itemLists.Add(getGo);
                    iTween.MoveTo(getGo, iTween.Hash("position", transform.position + new Vector3(Random.Range(-0.4f, 0.4f), 0, 0), "easetype", iTween.EaseType.easeOutCirc));
                    
                    Transform dItem = GameController.instance.itemPanel.Find(itemId);
                    if (dItem)
                    {
                        dItem.GetComponent<DungeonItemInfo>().itemCnt.text = (int.Parse(dItem.GetComponent<DungeonItemInfo>().itemCnt.text) + 1).ToString();
                    }
                    else
                    {
                        GameObject getUI = Resources.Load("DungeonItemInfo") as GameObject;
                        GameObject call = Instantiate(getUI);
                        call.GetComponent<DungeonItemInfo>().itemImg.sprite = getGo.GetComponent<SpriteRenderer>().sprite;
                        call.GetComponent<DungeonItemInfo>().itemCnt.text = "1";
                        call.name = itemId;
                        call.GetComponent<DungeonItemInfo>().itemName.text = new Lang("ItemNameText", GameController.instance.curruntLang).getString(itemId);
                        // With worldPositionStays false, the entry keeps its prefab's local layout
                        // under the panel.
                        call.transform.SetParent(GameController.instance.itemPanel, false);
                    }
                    break;
                }
            }
        }
    }

    void bossItemDrop()
    {
        int bossItemIndex = 1;
        // The tier suffix grows by one per full hundred stages once above 100: stage 100 gives 1,
        // 150 gives 2, 250 gives 3.
        if (GameController.instance.stage_index > 100) {
            bossItemIndex += GameController.instance.stage_index / 100;
        }

        for (int i = 0; i < bossDropList.Length; i++) {
            float rateTemp = Random.Range(0f, 100f);
            // Until this boss has been cleared at this tier, every item drops for sure: the roll
            // becomes 0, and the configured rates stay for later kills.
            if (!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(string.Format("{0}_{1}_clear",mMonster.id,bossItemIndex)))
            {
                rateTemp = 0;
            }
            // bossDropRate must be at least as long as bossDropList.
            if (rateTemp <= bossDropRate[i])
            {
                string itemId = string.Format("{0}_{1}", bossDropList[i], bossItemIndex);
                GameController.instance.item.addItem(itemId);
                GameController.instance.item.saveItems();
                string itemPath = string.Format("Item/{0}", itemId);
                GameObject getGo = ObjectPool.Instantiate(itemPath, itemId, null, transform.position);
                MakeEffect("Sound/Shop_spwanHero_Unique", transform.position);
                GameController.instance.itemLists.Add(getGo);
                iTween.MoveTo(getGo, iTween.Hash("position", transform.position + new Vector3(Random.Range(-0.4f, 0.4f), 0, 0), "easetype", iTween.EaseType.easeOutCirc));

                Transform dItem = GameController.instance.itemPanel.Find(itemId);
                if (dItem)
                {
                    dItem.GetComponent<DungeonItemInfo>().itemCnt.text = (int.Parse(dItem.GetComponent<DungeonItemInfo>().itemCnt.text) + 1).ToString();
                }
                else
                {
                    GameObject getUI = Resources.Load("DungeonItemInfo") as GameObject;
                    GameObject call = Instantiate(getUI);
                    call.GetComponent<DungeonItemInfo>().itemImg.sprite = getGo.GetComponent<SpriteRenderer>().sprite;
                    call.GetComponent<DungeonItemInfo>().itemCnt.text = "1";
                    call.name = itemId;
                    call.GetComponent<DungeonItemInfo>().itemName.text = new Lang("ItemNameText", GameController.instance.curruntLang).getString(itemId);
                    call.transform.SetParent(GameController.instance.itemPanel, false);
                }
            }
        }

        // The clear flag is set only after the loop, so every item of the first kill at this tier
        // reads it as unset and drops.
        if (!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(string.Format("{0}_{1}_clear", mMonster.id, bossItemIndex)))
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool(string.Format("{0}_{1}_clear", mMonster.id, bossItemIndex),true);
        }
    }

    /// <summary>
    /// Returns the spawned instance, parented to this object.
    /// </summary>
    GameObject MakeEffect(string path, Vector3 pos)
    {
        GameObject getEff = Resources.Load(path) as GameObject;
        GameObject eff = Instantiate(getEff);
        eff.transform.position = pos;
        eff.transform.parent = transform;
        return eff;
    }

    private void OnDestroy()
    {
        mMonster = null;
        itemDropList = null;
    }
}
