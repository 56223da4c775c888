/*
 * Drives an upgrade screen for four abilities, indexed 0 to 3 in the same order in every list,
 * matching the Boomman, Iceman, Goblin and Healman prefs keys. Start reads gold, crystals and the
 * language, builds per-level prices and increments from Lang strings, loads each ability's saved
 * price, effect and spawn values from ObscuredPrefs, then renders every row through
 * setAvilityLevel. upAvility spends gold and crystals, advances the three values, re-renders the
 * row and writes it back. A coroutine watches the Android back key and leaves through the loading
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Globalization;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class AvilityControl : MonoBehaviour
{
    /// <summary>
    /// Per-level gold step for each ability; a row's level is its current price divided by this
    /// step, so the step must be nonzero.
    /// </summary>
    private List<ObscuredInt> specialGold;
    public List<Text> avilityName, avilityInfo, avilityRate, avilityGold, avilityCri;
    public List<Image> avilityCriImg;
	public List<Text> avilityBtnTxt;
    public List<Button> avilityUpBtn;
    /// <summary>
    /// Current gold and crystal price per ability; avilCri is rewritten by setCharges each time a
    /// row is rendered.
    /// </summary>
    public List<int> avilGold, avilCri;
    public List<float> avilPref;
	public List<float> avilRate;
	/// <summary>
	/// Amounts added to avilPref and avilRate on each purchase, parsed from Lang strings.
	/// </summary>
	private List<ObscuredFloat> basicAvil;
	private List<ObscuredFloat> basicRate;

	// Language
	public string curruntLang;
	public Lang lang;

    public AudioSource buyAudio;
    public Text gold, cristal;
    private ObscuredLong myGold, myCristal;
    public GameObject dialog;
    public Text dialogTxt;
    public Text subscribe;
    public Button exitBtn;
    public RectTransform canvasPanel;

    void Start()
    {
        myGold = ObscuredPrefs.GetLong("lgold");
        myCristal = (ObscuredLong)ObscuredPrefs.GetLong("lcristal");
        gold.text = myGold.ToString("N0");
        cristal.text = myCristal.ToString("N0");

		curruntLang = ObscuredPrefs.GetString("language");
		// Lang must exist before setBasicAvilities, which reads its prices and increments through
		// it.
		lang = new Lang("SystemText", curruntLang, false);
        setBasicAvilities();
        loadAvilitiesByPref();
        for (int i = 0; i < avilGold.Count; i++)
        {
            setAvilityLevel(i, avilGold[i], specialGold[i]);
        }
		subscribe.text = lang.getString ("avility_subscribe");

		// Polls for the Android back key for as long as this screen lives.
		StartCoroutine ("exit");
	}

    private void OnDestroy()
    {
		avilityName = null;
        avilityInfo = null;
        avilityRate = null;
        avilityGold = null;
        avilityCri = null;
        avilityCriImg = null;
        avilityBtnTxt = null;
        avilityUpBtn = null;
        lang = null;
        buyAudio = null;
        gold = null;
        cristal = null;
        dialog = null;
        dialogTxt = null;
        subscribe = null;
        exitBtn = null;
        canvasPanel = null;
    }

    void loadAvilitiesByPref()
    {
        avilGold = new List<int>();
        avilGold.Add(ObscuredPrefs.GetInt("BoommanGold"));
        avilGold.Add(ObscuredPrefs.GetInt("IcemanGold"));
        avilGold.Add(ObscuredPrefs.GetInt("GoblinGold"));
        avilGold.Add(ObscuredPrefs.GetInt("HealmanGold"));

        avilCri = new List<int>();
        avilCri.Add(ObscuredPrefs.GetInt("BoommanCri"));
        avilCri.Add(ObscuredPrefs.GetInt("IcemanCri"));
        avilCri.Add(ObscuredPrefs.GetInt("GoblinCri"));
        avilCri.Add(ObscuredPrefs.GetInt("HealmanCri"));

        avilPref = new List<float>();
        avilPref.Add(ObscuredPrefs.GetFloat("BoommanAvility"));
        avilPref.Add(ObscuredPrefs.GetFloat("IcemanAvility"));
        avilPref.Add(ObscuredPrefs.GetFloat("GoblinAvility"));
        avilPref.Add(ObscuredPrefs.GetFloat("HealmanAvility"));

		avilRate = new List<float> ();
		avilRate.Add (ObscuredPrefs.GetFloat ("BoommanSpawn"));
		avilRate.Add (ObscuredPrefs.GetFloat ("IcemanSpawn"));
		avilRate.Add (ObscuredPrefs.GetFloat ("GoblinSpawn"));
		avilRate.Add (ObscuredPrefs.GetFloat ("HealmanSpawn"));
    }

    void setAvilityLevel(int idx, int charge, int rate)
    {
        // Integer division: with a step of 2000 and a price of 8000 the level is 4, and since each
        // purchase adds one step the level rises by one per purchase.
        int level = charge / rate;

        int max = 10;

        avilityName[idx].text = string.Format("Lv.{0} {1}", level, lang.getString(avilityName[idx].name));
        setAvilityInfo(idx, level);
        setAvilityRate(idx, level);
        setCharges(idx, level);

        // Index 2 may go up to level 20 once dungeon_open is set; every other ability stops at 10.
        // At the cap the button is disabled and both cost labels are blanked.
        if (idx != 2) {
			if (level == max)
			{
				avilityUpBtn [idx].interactable = false;
				avilityBtnTxt [idx].text = lang.getString ("avility_max");
				avilityGold [idx].text = string.Empty;
				avilityCri [idx].text = string.Empty;
			}
		} else {
			if (ObscuredPrefs.GetBool ("dungeon_open")) {
				max = 20;
			}

			if (level == max) {
				avilityUpBtn [idx].interactable = false;
				avilityBtnTxt [idx].text = lang.getString ("avility_max");
				avilityGold [idx].text = string.Empty;
				avilityCri [idx].text = string.Empty;
			}
		}
    }

    void setAvilityInfo(int idx, int level)
    {
        string text = lang.getString(avilityInfo[idx].name);
        switch (idx)
        {
            case 0:
                text = string.Format(text, avilPref[idx].ToString("N2"));
                break;
            case 1:
                text = string.Format(text, avilPref[idx]);
                break;
            case 2:
                // Each product is truncated to int before its base is added, so an effect value of
                // 0.5 gives 3000, 3 and 7.
                int gold = 2000 + (int)(2000 * avilPref[idx]);
                int tresor = 2 + (int)(2 * avilPref[idx]);
                int exp = 5 + (int)(5 * avilPref[idx]);
                text = string.Format(text, gold.ToString(), tresor.ToString(), exp.ToString());
                break;
            case 3:
                text = string.Format(text, avilPref[idx]);
                break;
            default:
                break;

        }
        avilityInfo[idx].text = text;
    }

    void setAvilityRate(int idx, int level)
    {
        string text = lang.getString(avilityRate[idx].name);
        if (idx == 2)
        {
            // The effect is shown as a percent; a string longer than four characters is cut to its
            // first two, so 12.345 shows as 12 while 12.3 stays whole.
            string str = (avilPref[idx] * 100).ToString();
            if (str.Length > 4)
            {
                str = str.Substring(0, 2);
            }
            text = string.Format(text, avilRate[idx], str);
        }
        else
        {
            text = string.Format(text, avilRate[idx]);
        }
        avilityRate[idx].text = text;
    }

    void setCharges(int idx, int level)
    {
        avilityGold[idx].text = avilGold[idx].ToString();
        // Crystals are charged only above level 5: the level itself, or four times it for index 2,
        // so level 6 costs 6 or 24. The value goes both to the label and to avilCri, which
        // upAvility subtracts.
        if (level > 5)
        {
            if(idx == 2)
            {
                avilityCri[idx].text = (level * 4).ToString();
                avilCri[idx] = level * 4;
            }
            else
            {
                avilityCri[idx].text = level.ToString();
                avilCri[idx] = level;
            }
            avilityCri[idx].gameObject.SetActive(true);
            avilityCriImg[idx].gameObject.SetActive(true);
        }
        else
        {
            // At level 5 or below the label reads 0, so the crystal check in upAvility passes, and
            // the crystal label and icon are hidden.
            avilityCri[idx].text = "0";
            avilityCri[idx].gameObject.SetActive(false);
            avilityCriImg[idx].gameObject.SetActive(false);
        }
    }

    public void upAvility(int idx)
    {
        // Gold is checked before crystals; either failure shows its message for three seconds and
        // spends nothing. The crystal check parses the displayed label rather than avilCri.
        if (myGold < avilGold[idx])
        {
            StartCoroutine("showDialog", lang.getString("avility_notgold"));
            return;
        }
        else if (myCristal < int.Parse(avilityCri[idx].text))
        {
            StartCoroutine("showDialog", lang.getString("avility_notcri"));
            return;
        }
        myGold = (ObscuredLong)myGold - avilGold[idx];
        myCristal = (ObscuredLong)myCristal - avilCri[idx];
        ObscuredPrefs.SetLong("lgold", myGold);
        ObscuredPrefs.SetLong("lcristal", myCristal);
        gold.text = myGold.ToString("N0");
        cristal.text = myCristal.ToString("N0");
        avilGold[idx] += specialGold[idx];
        avilRate[idx] += basicRate[idx];
        avilPref[idx] += basicAvil[idx];
        // Re-rendering before saving recomputes avilCri for the new level, so SaveAvilityPrefs
        // stores the crystal cost of the next purchase.
        setAvilityLevel(idx, avilGold[idx], specialGold[idx]);
        buyAudio.Play();
        SaveAvilityPrefs(idx);
    }

    void setBasicAvilities()
    {
        // Prices use int.Parse and increments use float.Parse with the invariant culture, so a
        // missing or malformed Lang entry throws here and Start stops before any row is rendered.
        specialGold = new List<ObscuredInt>();
        specialGold.Add(int.Parse(lang.getString("avility_boomman_money")));
        specialGold.Add(int.Parse(lang.getString("avility_iceman_money")));
        specialGold.Add(int.Parse(lang.getString("avility_goblin_money")));
        specialGold.Add(int.Parse(lang.getString("avility_healman_money")));

		basicAvil = new List<ObscuredFloat>();
		basicRate = new List<ObscuredFloat>();

        basicAvil.Add(float.Parse(lang.getString("avility_boomman_dmg_basic"), CultureInfo.InvariantCulture));
        basicAvil.Add(float.Parse(lang.getString("avility_iceman_dmg_basic"), CultureInfo.InvariantCulture));
        basicAvil.Add(float.Parse(lang.getString("avility_goblin_dmg_basic"), CultureInfo.InvariantCulture));
        basicAvil.Add(float.Parse(lang.getString("avility_healman_dmg_basic"), CultureInfo.InvariantCulture));

		basicRate.Add(float.Parse(lang.getString("avility_boomman_rate_basic"), CultureInfo.InvariantCulture));
		basicRate.Add(float.Parse(lang.getString("avility_iceman_rate_basic"), CultureInfo.InvariantCulture));
		basicRate.Add(float.Parse(lang.getString("avility_goblin_rate_basic"), CultureInfo.InvariantCulture));
		basicRate.Add(float.Parse(lang.getString("avility_healman_rate_basic"), CultureInfo.InvariantCulture));
	}

    IEnumerator showDialog(string txt)
    {
        dialogTxt.text = txt;
        dialog.SetActive(true);
        yield return new WaitForSeconds(3f);
        dialog.SetActive(false);
    }

    void SaveAvilityPrefs(int idx)
    {
        // Keys must match those read in loadAvilitiesByPref; an index outside 0 to 3 saves
        // nothing.
        switch (idx)
        {
            case 0:
                ObscuredPrefs.SetInt("BoommanGold", avilGold[idx]);
                ObscuredPrefs.SetInt("BoommanCri", avilCri[idx]);
                ObscuredPrefs.SetFloat("BoommanAvility", avilPref[idx]);
				ObscuredPrefs.SetFloat("BoommanSpawn", avilRate[idx]);
                break;
            case 1:
                ObscuredPrefs.SetInt("IcemanGold", avilGold[idx]);
                ObscuredPrefs.SetInt("IcemanCri", avilCri[idx]);
                ObscuredPrefs.SetFloat("IcemanAvility", avilPref[idx]);
				ObscuredPrefs.SetFloat("IcemanSpawn", avilRate[idx]);
                break;
            case 2:
                ObscuredPrefs.SetInt("GoblinGold", avilGold[idx]);
                ObscuredPrefs.SetInt("GoblinCri", avilCri[idx]);
                ObscuredPrefs.SetFloat("GoblinAvility", avilPref[idx]);
				ObscuredPrefs.SetFloat("GoblinSpawn", avilRate[idx]);
                break;
            case 3:
                ObscuredPrefs.SetInt("HealmanGold", avilGold[idx]);
                ObscuredPrefs.SetInt("HealmanCri", avilCri[idx]);
                ObscuredPrefs.SetFloat("HealmanAvility", avilPref[idx]);
				ObscuredPrefs.SetFloat("HealmanSpawn", avilRate[idx]);
                break;
            default:
                break;
        }
    }

	IEnumerator exit(){
		while (true)
		{
			// Checked every 0.1 seconds; the coroutine ends after the first match, so the scene
			// change is requested once.
			if (Input.GetKey(KeyCode.Escape) && Application.platform == RuntimePlatform.Android)
			{
				returnTotheGameMap();
				yield break;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void returnTotheGameMap(){
        // Disabling the exit button first keeps a second tap from requesting another load.
        exitBtn.interactable = false;
        loadingScreen();
    }

	IEnumerator AsynchronousLoad (string scene)
	{
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);

        while (!ao.isDone)
		{
			yield return null;
        }
	}

	public void loadScene(string scene)
	{
		SceneManager.LoadScene (scene);
	}

	void loadingScreen()
    {
        // The target scene is passed to LoadingController through a static field before the
        // loading scene is opened synchronously.
        LoadingController.sceneName = "gamemap";

        loadScene("loading");
    }
}
