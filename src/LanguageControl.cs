/*
 * Fills one UI text with the localized string for key mName, built from the xml field and the
 * language saved in ObscuredPrefs; setText can be called again to refresh it.
 */
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

public class LanguageControl : MonoBehaviour
{
    public string xml;
    public string mName;
    public Text mTxt;

    private string curruntLang;
    private Lang lang;

    // Use this for initialization
    void Start()
    {
        setText();
    }

    public void setText()
    {
        curruntLang = ObscuredPrefs.GetString("language");
        lang = new Lang(xml, curruntLang, false);
        mTxt.text = lang.getString(mName);
    }

    void OnDestroy() {
        xml = null;
        mName = null;
        mTxt = null;
        curruntLang = null;
        lang = null;
    }
}
