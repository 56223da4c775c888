/*
 * Press-and-hold stepper for the shop's buy/sell quantity. A mouse down starts a coroutine that
 * keeps stepping HeroShopController.instance.itemCount up or down, depending on isIncrease, and
 * mouse up stops it. Each step rewrites the count text and the gold and crystal totals as unit
 * price times count. isDown keeps a second press from starting a second coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuySellItemCountController : MonoBehaviour
{
    public bool isDown = false;
    public bool isIncrease = false;
    public Image mImg;

    void OnMouseDown ()
    {
        if(!isDown)
        {
            isDown = true;
            // Started by name so that StopCoroutine with the same string in OnMouseUp can stop it.
            StartCoroutine ("Cor_setItemCnt", isIncrease);
        }
    }

    void OnMouseUp ()
    {
        isDown = false;
        StopCoroutine ("Cor_setItemCnt");
    }

    IEnumerator Cor_setItemCnt (bool _is)
    {
        // The delay shortens the longer the button is held: steps 1–2 wait 0.5 s, steps 3–4 wait
        // 0.25 s, and later steps wait 0.05 s. Trace: count 0 and 1 wait 0.5, count 2 and 3 wait
        // 0.25, count 4 onward wait 0.05.
        float time = 0.5f;
        float count = 0f;
        while (true)
        {
            if (count == 2)
            {
                time = 0.25f;
            }
            if (count == 4)
            {
                time = 0.05f;
            }
            if (!_is)
            {
                // Decreasing stops at 1, so the count never goes lower from there. The texts are
                // still rewritten at 1.
                if (HeroShopController.instance.itemCount != 1)
                {
                    HeroShopController.instance.itemCount -= 1;
                }

                HeroShopController.instance.itemCountTxt.text = HeroShopController.instance.itemCount.ToString ();
                // The price is multiplied as a long, which gives room for large totals. "N0"
                // formats the result with group separators and no decimals.
                HeroShopController.instance.sellGoldTxt.text = ((long)HeroShopController.instance.buySellGold * HeroShopController.instance.itemCount).ToString("N0");
                HeroShopController.instance.sellCryTxt.text = ((long)HeroShopController.instance.buySellCry * HeroShopController.instance.itemCount).ToString("N0");
                
            }
            else
            {
                HeroShopController.instance.itemCount += 1;
                // When buyOrSell is false, the count is capped at cnt of the selected box. That
                // box comes from the shop list or the dungeon list, depending on isDungeonItem.
                // With 3 held, pressing up gives 3 each step. When buyOrSell is true there is no
                // upper limit.
                if (!HeroShopController.instance.buyOrSell)
                {
                    if (!HeroShopController.instance.isDungeonItem)
                    {
                        if (HeroShopController.instance.itemCount > HeroShopController.instance.itemBoxList[HeroShopController.instance.selectItemIdx].GetComponent<ItemBoxController>().cnt)
                        {
                            HeroShopController.instance.itemCount = HeroShopController.instance.itemBoxList[HeroShopController.instance.selectItemIdx].GetComponent<ItemBoxController>().cnt;
                        }
                    }else
                    {
                        if (HeroShopController.instance.itemCount > DungeonItemController.instance.itemBoxList[HeroShopController.instance.selectItemIdx].GetComponent<DungeonItemBoxController>().cnt)
                        {
                            HeroShopController.instance.itemCount = DungeonItemController.instance.itemBoxList[HeroShopController.instance.selectItemIdx].GetComponent<DungeonItemBoxController>().cnt;
                        }
                    }
                }
                HeroShopController.instance.itemCountTxt.text = HeroShopController.instance.itemCount.ToString ();
                HeroShopController.instance.sellGoldTxt.text = ((long)HeroShopController.instance.buySellGold * HeroShopController.instance.itemCount).ToString("N0");
                HeroShopController.instance.sellCryTxt.text = ((long)HeroShopController.instance.buySellCry * HeroShopController.instance.itemCount).ToString("N0");
            }
            count += 1;
            yield return new WaitForSeconds (time);
        }
    }
}
