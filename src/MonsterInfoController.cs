/*
 * Fills and updates the info panel for the selected monster. setMonsterInfo picks one of three HP
 * bars by monster type, looks up the localized name and stores the starting HP against which setHp
 * scales the bar. setArmorInfo shows armor with a colored change value, and clickExit hides the
 * panel and clears the selection arrow and FindEnemy.mainTarget.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class MonsterInfoController : MonoBehaviour
{
    public Text level;
    public Text mName;
    public Text hpTxt;
    public Text armorTxt;
    public Text incArmorTxt;
    public GameObject incArmorPanel;

    public Image[] hpImg;
    /// <summary>
    /// Index of the hpImg bar in use; set by setMonsterInfo and read by setHp.
    /// </summary>
    int hpidx;

    long mHp;
    long oriHp;
    public string curruntLang;
    public Lang lang;

    void setLang()
    {
        lang = new Lang("MonsterNameText", GameController.instance.curruntLang, false);
    }

    public void setMonsterInfo(string _type, int lv, string _id, long hp, long oHp, int armor)
    {
        gameObject.SetActive(true);
        hpImg[0].enabled = false;
        hpImg[1].enabled = false;
        hpImg[2].enabled = false;

        // A type containing "mid" selects bar 1, exactly "boss" selects bar 2, and anything else
        // selects bar 0; the other bars stay hidden.
        if (_type.Contains("mid"))
        {
            hpidx = 1;
        }
        else if (_type.Equals("boss"))
        {
            hpidx = 2;
        }
        else
        {
            hpidx = 0;
        }

        hpImg[hpidx].enabled = true;

        level.text = string.Format("LV.{0}", lv);

        setLang();
        mName.text = lang.getString(_id);
        // oriHp must be set before setHp, which divides by it.
        oriHp = oHp;
        setHp(hp);

        armorTxt.text = armor.ToString();

    }

    public void setHp(long hp)
    {
        // Zero or negative HP closes the panel instead of updating it.
        if (hp <= 0)
        {
            clickExit();
            return;
        }

        mHp = hp;
        hpTxt.text = hp.ToString("N0");

        // The bar's x scale is current HP over original HP: 750 of 1,000 gives 0.75.
        var imgLen = (float)mHp / (float)oriHp;
        hpImg[hpidx].transform.localScale = new Vector3(imgLen, 1, 1);
    }

    public void setArmorInfo(float armor, float addAr)
    {
        armorTxt.text = armor.ToString("N1");

        // A zero change hides the change panel. A positive change shows green with a plus sign; a
        // negative one shows red with its own minus sign.
        if (addAr == 0)
        {
            incArmorPanel.SetActive(false);
            return;
        }
        
        var mPlus = string.Empty;

        if (addAr > 0)
        {
            mPlus = "+";
            incArmorTxt.color = new Color(0, 1, 0);
        }
        else if (addAr < 0)
        {
            mPlus = string.Empty;
            incArmorTxt.color = new Color(1, 0, 0);
        }

        incArmorPanel.SetActive(true);
        incArmorTxt.text = string.Format("{0}{1}", mPlus , addAr.ToString("N1"));
    }

    public void clickExit()
    {
        gameObject.SetActive(false);
        GameController.instance.selectMobArrow.SetActive(false);
        // Passing false keeps the arrow's local position, rotation and scale under the new parent.
        GameController.instance.selectMobArrow.transform.SetParent(GameController.instance.transform, false);
        incArmorPanel.SetActive(false);
        FindEnemy.mainTarget = null;
    }

    void OnDestroy()
    {
        level = null;
        mName = null;
        hpTxt = null;
        armorTxt = null;
        incArmorTxt = null;
        incArmorPanel = null;
        hpImg = null;
        lang = null;
    }
}
