/*
 * Builds the tips list from LoadingTexts and splits it into two tabs by position. Each tip's text
 * is written on the loaded prefab before it is copied, so each copy keeps its own tip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TipController : MonoBehaviour {

    public int normalTipCnt;

    public List<GameObject> tipList;

    public Transform content;
	// Use this for initialization
	void Start () {
        tipList = new List<GameObject>();
        // Without LoadingTexts the list stays empty, and the tab call then does nothing.
        if (LoadingTexts.instance != null)
        {
            GameObject itemPanel = Resources.Load("Tip") as GameObject;

            for (int i = 0; i < LoadingTexts.instance.tipList.Count; i++)
            {
                itemPanel.GetComponent<TipItemController>().tipTxt.text = LoadingTexts.instance.tipList[i].txt;

                GameObject go = Instantiate(itemPanel);
                go.transform.SetParent(content, false);

                tipList.Add(go);
            }
        }
        clickNormalTab(true);
    }

    /// <summary>
    /// The first normalTipCnt tips take tf and the rest take its inverse, so false shows only the
    /// others.
    /// </summary>
    public void clickNormalTab(bool tf)
    {
        for (int i = 0; i < tipList.Count; i++)
        {
            if (i < normalTipCnt)
            {
                tipList[i].SetActive(tf);
            }
            else
            {
                tipList[i].SetActive(!tf);
            }
        }
    }

    void OnDestroy()
    {
        tipList = null;
        content = null;
    }

}
