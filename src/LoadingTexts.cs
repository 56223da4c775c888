/*
 * Keeps the tip list from XmlLoader in a static instance that survives scene loads once
 * setTipsInBegin has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadingTexts : MonoBehaviour
{
    public static LoadingTexts instance;

    public List<TipInfo> tipList;

    public class TipInfo
    {
        public string txt;
        public string img;
    }


    private void Start()
    {
        instance = this;
    }

    public void setTipsInBegin()
    {
        // Set here as well, since BeginController calls this from its own Start, which may run
        // before this Start.
        instance = this;
        tipList = XmlLoader.getTipList();

        DontDestroyOnLoad(this);
    }
}
