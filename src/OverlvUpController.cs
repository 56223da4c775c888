/*
 * Runs the level-up panel for the hero shown in the hero details screen. OnEnable takes that hero
 * from HeroDetailController and loads its saved overoverLv and the scroll count. setNeeds then
 * prices the next step and sets the button, and addOverOverMaxLv spends the cost, raises either
 * overLv or overoverLv, saves it, and refreshes the stats and labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class OverlvUpController : MonoBehaviour {
    public string heroId;
    public Text needGold;
    public Text needCry;
    public Text needScroll;
    public Text haveScroll;
    public Button upBtn;
    public Text upText;
    ObscuredInt mScroll;
    ObscuredInt upGold;
    /// <summary>
    /// Base prices. From overoverLv 1 on, gold and crystal scale by overoverLv + 1, and the scroll
    /// cost stays at 1.
    /// </summary>
    ObscuredInt gold = 1000000;
    ObscuredInt upCry;
    ObscuredInt cry = 100;
    ObscuredInt upScroll;
    ObscuredInt scroll = 1;
    ObscuredInt overoverLv;
    HeroBoxController mHero;
    public GameObject levelUPobj;
    private void OnEnable()
    {
        heroId = MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().mHero.id;

        mHero = MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().mHero;

        overoverLv = ObscuredPrefs.GetInt(string.Format("{0}_overoverLv", heroId));
        mScroll = ObscuredPrefs.GetInt("heroscroll");
        setNeeds();
    }

    /// <summary>
    /// Example: overoverLv 2 gives 3,000,000 gold and 300 crystals. The button shows MAX once
    /// overoverLv + 1 exceeds overoverMaxLv. It is also disabled when gold, crystal or scrolls fall
    /// short, even when it shows UP.
    /// </summary>
    void setNeeds()
    {
        if(overoverLv >= 1)
        {
            upGold = gold * (overoverLv+1);
            upCry = cry * (overoverLv+1);
            upScroll = 1;
        }
        else
        {
            upGold = gold;
            upCry = cry;
            upScroll = scroll;
        }


        needGold.text = upGold.ToString("N0");
        needCry.text = upCry.ToString("N0");
        needScroll.text = upScroll.ToString("N0");
        haveScroll.text = string.Format(new Lang("SystemText", MyHeroesController.instance.curruntLang).getString("myhero_scrollcount"), mScroll);

        if(MyHeroesController.instance.overoverMaxLv < overoverLv + 1)
        {
            upBtn.interactable = false;
            upText.text = "MAX";
        }
        else
        {
            upBtn.interactable = true;
            upText.text = "UP";
        }

        if(MyHeroesController.instance.getMygold() < upGold || MyHeroesController.instance.getMycry() < upCry || mScroll < upScroll)
        {
            upBtn.interactable = false;
        }
    }
    public void addOverOverMaxLv()
    {
        // Switching levelUPobj off and then on restarts it on every press.
        levelUPobj.SetActive(false);
        levelUPobj.SetActive(true);

        MakeEffect("Sound/Shop_spwanHero_Epic", transform.position);

        // Scrolls are deducted and saved here, while the gold and crystal costs are handed to
        // setMycry and setMygold.
        mScroll -= upScroll;
        ObscuredPrefs.SetInt("heroscroll", mScroll);

        MyHeroesController.instance.setMycry(upCry);
        MyHeroesController.instance.setMygold(upGold);

        // Legendary heroes whose level + overLv is below 100 gain overLv; all others gain
        // overoverLv. The summon bonus is removed before AddStatus and added back after it.
        if(mHero.type.Equals("Legend") && (mHero.level+mHero.overLv) < 100)
        {
            mHero.overLv++;
            ObscuredPrefs.SetInt(string.Format("{0}_overLv",heroId), mHero.overLv);

            mHero.reduceSummonBonus();
            MyHeroesController.instance.AddStatus(true, mHero);
            mHero.addSummonBonus();

            mHero.setCalcStatus();
            MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().setHeroName();
            MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().setDetailHeroStatus();

            mHero.heroLevel.text = string.Format("Lv.{0}", mHero.level + mHero.overLv+ mHero.overoverLv);
            
            setNeeds();
        }
        else
        {
            // setNeeds runs before mHero.overoverLv is updated, but it reads only this panel's
            // already-raised copy, so the new price is correct.
            overoverLv++;
            ObscuredPrefs.SetInt(string.Format("{0}_overoverLv", heroId), overoverLv);

            setNeeds();
            mHero.overoverLv = overoverLv;

            mHero.reduceSummonBonus();
            MyHeroesController.instance.AddStatus(true, mHero);
            mHero.addSummonBonus();

            mHero.setCalcStatus();
            MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().setHeroName();
            MyHeroesController.instance.heroDetailPanel.GetComponent<HeroDetailController>().setDetailHeroStatus();

            mHero.heroLevel.text = string.Format("Lv.{0}", mHero.level + mHero.overLv+ mHero.overoverLv);
            
        }

    }
    private void MakeEffect(string path, Vector3 pos)
    {
        GameObject gb = Resources.Load(path) as GameObject;
        GameObject effect = Instantiate(gb);
        effect.transform.position = pos;
        effect.transform.parent = transform;
    }

}
