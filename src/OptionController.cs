/*
 * Drives an options screen: four on/off settings are stored as ObscuredPrefs booleans and mirrored
 * onto paired indicator objects, a language dropdown is kept in step with the stored language, and
 * buttons open external social pages. Start reads each setting once, and each toggle calls
 * setOption, which flips the stored value and then re-runs getOption so the indicators (and, for
 * the low setting, the quality level) follow it. The dropdown is set from the stored language one
 * second after Start through Invoke, while SetDropdownIndex writes a choice back through
 * GameMapController.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Events;

public class OptionController : MonoBehaviour {

    /// <summary>
    /// Each settings array holds the "on" indicator at index 0, the "off" indicator at 1 and an
    /// optional extra at 2 that is shown with "on"; getOption needs at least two entries.
    /// </summary>
    public GameObject[] sound;
    public GameObject[] music;
    public GameObject[] dmg;
    public GameObject[] low;
    public GameObject googleBoard;
    public GameObject otherBoard;
    public GameObject cafe;
    public Button repeatBtn;
    public Dropdown langDrop;


    // Use this for initialization
    void Start () {
        getOption("issound");
        getOption("ismusic");
        getOption("attack_hud_on");
        getOption("islow");

        // The community-page button is kept only for a Korean system language; for any other
        // language it is hidden.
        if (Application.systemLanguage != SystemLanguage.Korean)
        {
            cafe.SetActive(false);
        }

        googleBoard.SetActive(true);
        otherBoard.SetActive(false);

        DropdownValueChangedHandler(langDrop);

        // Delayed by one second; setDropLang then picks the dropdown entry from the stored
        // language.
        Invoke("setDropLang", 1);
    }

    void OnDestroy()
    {
        sound = null;
        music = null;
        dmg = null;
        low = null;
        googleBoard = null;
        otherBoard = null;
        cafe = null;
        repeatBtn = null;
        // Clears every listener on the dropdown's change event; the other fields are only set to
        // null.
        langDrop.onValueChanged.RemoveAllListeners();
    }
	
	/// <summary>
	/// Maps a pref key to its indicator array and shows one state: stored true shows index 0 (and 2
	/// if present) and hides 1, false does the opposite. An unknown key falls back to the sound
	/// array. For "islow", true also sets quality level 1 and false level 0, so the call from Start
	/// applies the saved quality.
	/// </summary>
	void getOption(string pref)
    {
        GameObject[] go = sound;

        switch (pref)
        {
            case "issound":
                go = sound;
                break;
            case "ismusic":
                go = music;
                break;
            case "attack_hud_on":
                go = dmg;
                break;
            case "islow":
                go = low;
                break;
        }

        if (ObscuredPrefs.GetBool(pref))
        {
            if (pref.Equals("islow"))
            {
                QualitySettings.SetQualityLevel(1);
            }

            go[0].SetActive(true);
            
            if(go.Length >= 3)
            {
                go[2].SetActive(true);
            }

            go[1].SetActive(false);
        }
        else
        {
            if (pref.Equals("islow"))
            {
                QualitySettings.SetQualityLevel(0);
            }
            
            go[1].SetActive(true);
            go[0].SetActive(false);

            if (go.Length >= 3)
            {
                go[2].SetActive(false);
            }
        }
    }

    public void setOption(string arg)
    {
        // Inverts the stored boolean and then refreshes the matching indicators.
        ObscuredPrefs.SetBool(arg, !ObscuredPrefs.GetBool(arg));

        getOption(arg);
    }

    /// <summary>
    /// Calls openFacebookAnd, which opens either the app link or the web page, and then opens the
    /// web page as well.
    /// </summary>
    public void openFacebook()
    {
        openFacebookAnd();
        Application.OpenURL("https://www.facebook.com/brivotor/");
    }

    /// <summary>
    /// Opens the page through the app's URI scheme only when the package lookup finds the app
    /// installed, otherwise through the web address.
    /// </summary>
    public void openFacebookAnd()
    {
        if (checkPackageAppIsPresent("com.facebook.katana"))
        {
            Application.OpenURL("fb://page/100000000000000");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/brivotor/");
        }
    }

    public void openCafebyURL()
    {
        Application.OpenURL("https://cafe.naver.com/brivotor");
    }

    /// <summary>
    /// Time is sampled before and after the app-link call; if no more than one second has passed
    /// between the two samples, the web address is opened as well.
    /// </summary>
    public void openFacebookIos()
    {
        float prevTime = Time.timeSinceLevelLoad;
        Application.OpenURL("fb://page/100000000000000");

        if (Time.timeSinceLevelLoad - prevTime <= 1.0f)
        {
            Application.OpenURL("https://www.facebook.com/brivotor/");
        }
    }

    /// <summary>
    /// Uses Java interop to reach the current activity's package manager, lists the installed
    /// packages, and returns true on the first whose packageName compares equal to the argument, or
    /// false if none does.
    /// </summary>
    private bool checkPackageAppIsPresent(string package)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = ca.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject installedpkg = pm.Call<AndroidJavaObject>("getInstalledPackages", 0);

        int pkgCount = installedpkg.Call<int>("size");
        for (int i = 0; i < pkgCount; i++)
        {
            AndroidJavaObject pkgInfo = installedpkg.Call<AndroidJavaObject>("get", i);
            string pkgName = pkgInfo.Get<string>("packageName");
            if (pkgName.CompareTo(package) == 0)
            {
                return true;
            }
        }

        return false;
    }

    void DropdownValueChangedHandler(Dropdown target)
    {
    }

    /// <summary>
    /// Sets the dropdown and, for indexes 0 to 3, passes the matching language name to
    /// GameMapController; any other index only moves the dropdown.
    /// </summary>
    public void SetDropdownIndex(int index)
    {
        langDrop.value = index;

        switch (index)
        {
            case 0:
                GameMapController.instance.setLanguage("Korean");
                break;
            case 1:
                GameMapController.instance.setLanguage("Chinese");
                break;
            case 2:
                GameMapController.instance.setLanguage("Japanese");
                break;
            case 3:
                GameMapController.instance.setLanguage("English");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Inverse of SetDropdownIndex: maps the stored language name back to its index, and any other
    /// stored value leaves the dropdown as it is.
    /// </summary>
    public void setDropLang()
    {
        switch (ObscuredPrefs.GetString("language"))
        {
            case "Korean":
                langDrop.value = 0;
                break;
            case "Chinese":
                langDrop.value = 1;
                break;
            case "Japanese":
                langDrop.value = 2;
                break;
            case "English":
                langDrop.value = 3;
                break;
            default:
                
                break;
        }
    }
}
