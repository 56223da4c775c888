/*
 * Drives the world-map scene. On Start it reads saved progress from ObscuredPrefs, shows the gold
 * and crystal totals, unlocks map buttons up to the highest reached level, picks the current
 * tutorial step and opens the dungeon doors once level 4 is reached. Background music survives
 * scene loads through the static playing flag and a DontDestroyOnLoad object, which later visits
 * find again by name. Map buttons set LoadingController.sceneName and then call loadingScreen,
 * which restores full volume and loads the "loading" scene. giveGift and giveBonus update the
 * obscured totals, the saved long keys and the labels together.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Advertisements;

using System.Collections.Generic;
using UnityEngine.Purchasing;

public class GameMapController : MonoBehaviour {
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it refers to the live map controller only while
    /// this scene is loaded.
    /// </summary>
    public static GameMapController instance = null;
    public GameObject bgm;
    /// <summary>
    /// Static, so it outlives this scene: true once the kept bgm object exists, and reset only by
    /// the ending button.
    /// </summary>
    public static bool playing = false;
    public Text gold;
    public Text cristal;
    public Button[] games;
    public Text[] gamesTxt;
    public Button dungeon;
    public Animator[] door;
    public GameObject NotyetMsg;
    public GameObject[] openDoor;
    public GameObject firstOpenEff;
    public GameObject OpenEff;
    /// <summary>
    /// Highest unlocked map index, clamped to 4 in LoadPlayerPref. setGames enables buttons 0
    /// through this value.
    /// </summary>
    public int gameLevel;

    private ObscuredLong myGold;
    private ObscuredLong myCristal;
    /// <summary>
    /// Cap for currency totals, just under long.MaxValue (about 9.22e18). addCristal checks against
    /// it.
    /// </summary>
    public ObscuredLong MAXGOLDCRY = 9000000000000000000;

    public GameObject exitDialog;
    public GameObject QuestPanel;
    public GameObject message;
    public GameObject goblinMsg;
    public GameObject huntClearMsg;
    public Text huntclear;
    public GameObject adcountMsg;
    public Text adcountOver;
    public Text goblin_first;
    public Text goblin_info;
    public GameObject credit;
    public RectTransform canvasPanel;
    public LanguageControl[] texts;
    public GameObject waringCloudObj;
    public Text testText;
    public GameObject servicePanel;
    public Text whatTxt;
    public Text howCryTxt;
    public Image[] adImgs;
    /// <summary>
    /// Clears the static reference so nothing reaches a destroyed controller after the scene
    /// unloads.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
        bgm = null;
        gold = null;
        cristal = null;
        games = null;
        gamesTxt = null;
        dungeon = null;
        door = null;
        NotyetMsg = null;
        openDoor = null;
        firstOpenEff = null;
        OpenEff = null;

        exitDialog = null;
        QuestPanel = null;
        message = null;
        goblinMsg = null;
        huntClearMsg = null;
        huntclear = null;
        adcountMsg = null;
        adcountOver = null;

        goblin_first = null;
        goblin_info = null;
        credit = null;
        canvasPanel = null;
        texts = null;
        waringCloudObj = null;
        testText = null;

        servicePanel = null;
        whatTxt = null;
        howCryTxt = null;

        adImgs = null;
    }


    void Start () {
        instance = this;
        LoadPlayerPref();

        // Ad-count rewards are checked only for non-VIP players. Reaching 200 sets isvip, so that
        // tier's message shows once.
        if (!ObscuredPrefs.GetBool("isvip"))
        {
            enableAdremove(ObscuredPrefs.GetInt("adcount"));
            Invoke("messageDisActive", 7f);
        }

        if (ObscuredPrefs.GetBool("finalclear"))
        {
            credit.SetActive(true);
        }

        // Uses a one-time flag key inside giveGift: with GameLv5_stage at 26 or more it grants
        // 300,000 crystals and no gold on the first visit only.
        if (ObscuredPrefs.GetInt("GameLv5_stage") > 25) { giveGift("service1", "30,000 Download! :D", 300000, 0); }

        // On the first map load this scene's bgm is kept across scenes and faded in from silence
        // over about 5 s.
        if (!playing)
        {
            
            playing = true;
            DontDestroyOnLoad(bgm);
            StartCoroutine("volumeFadeIn", 1f);
        }
        else
        {
            // The bgm object kept by DontDestroyOnLoad is found by name, so it must stay named
            // "bgm" or every later map load loses its music reference. This scene's copy goes at
            // once, so the search cannot return it.
            DestroyImmediate(bgm);
            bgm = GameObject.Find("bgm");
        }

        
        // Started by name, so it could be stopped by name later.
        StartCoroutine("exit");

        setGames();
		
		//checktutorial
		if(!ObscuredPrefs.GetBool("tuto_stage") || !ObscuredPrefs.GetBool("tuto_play"))
		{
			TutorialController.instance.loadTutoList("gamemap0");
			TutorialController.instance.showTutoPanel();
            TutorialController.instance.disableBtns(4);
            waringCloudObj.SetActive(true);
        }
        else if(ObscuredPrefs.GetBool("tuto_stage") && ObscuredPrefs.GetBool("tuto_play") && !ObscuredPrefs.GetBool("tuto_gamemap"))
        {
            TutorialController.instance.loadTutoList("gamemap1");
			TutorialController.instance.showTutoPanel();
            TutorialController.instance.disableBtns(3);
        }
        else if (ObscuredPrefs.GetBool("tuto_gamemap") && !ObscuredPrefs.GetBool("tuto_shop1"))
        {
            TutorialController.instance.disableBtns(1);
            TutorialController.instance.pointObj.gameObject.SetActive(true);
            TutorialController.instance.pointObj.transform.position = new Vector3(0f, -2f, 0f);
        }
        else if (ObscuredPrefs.GetBool("tuto_shop1") && !ObscuredPrefs.GetBool("tuto_heroes"))
        {
            TutorialController.instance.disableBtns(0);
            TutorialController.instance.pointObj.gameObject.SetActive(true);
            TutorialController.instance.pointObj.transform.position = new Vector3(-1.5f, -2f, 0f);
        }
        else if (ObscuredPrefs.GetBool("tuto_heroes") && !ObscuredPrefs.GetBool("tuto_gamemap2") && ObscuredPrefs.GetBool("first_40"))
        {
            TutorialController.instance.loadTutoList("gamemap2");
            TutorialController.instance.showTutoPanel();
            // Set at once, so the gamemap2 tutorial list is shown on one visit only.
            ObscuredPrefs.SetBool("tuto_gamemap2", true);
        }
        //checktutorial end
        if (ObscuredPrefs.GetBool("dungeon_open"))
        {
            for(int o = 0; o < 2; o++)
            {
                door[o].gameObject.SetActive(false);
                openDoor[o].SetActive(true);
            }
            OpenEff.SetActive(true);
        }

        // Sets the flag before the animation plays, so a scene exit mid-animation still leaves the
        // doors open on the next visit.
        if (!ObscuredPrefs.GetBool("dungeon_open") && ObscuredPrefs.GetInt("maxGameLv") >= 4)
        {
            ObscuredPrefs.SetBool("dungeon_open", true);
            StartCoroutine("firstDungeonOpen");
        }
    }

    /// <summary>
    /// Reads the saved progress and currency into fields and labels. It must run before setGames,
    /// which uses gameLevel.
    /// </summary>
    void LoadPlayerPref() {
        gameLevel = ObscuredPrefs.GetInt("maxGameLv");
        if(gameLevel > 4)
        {
            gameLevel = 4;
        }

        // GoblinluckySpawn at 0 means the lucky goblin was never enabled. Setting it to 0.2 makes
        // this intro run once.
        if (ObscuredPrefs.GetBool("GameLv0_stage10") && ObscuredPrefs.GetFloat("GoblinluckySpawn") == 0)
        {
            ObscuredPrefs.SetFloat("GoblinluckySpawn", 0.2f);
            enableGoblin();
            string format = new Lang("SystemText", ObscuredPrefs.GetString("language"), false).getString("luckygoblin_info_txt");
            // Fills the localized template with 10000, 5 and 10 as its three placeholders.
            goblin_info.text = string.Format(format, 10000, 5, 10);
            Invoke("golbinFirstDisActive", 3f);
            Invoke("messageDisActive", 7f);
        }

        /* temporary */
        if (ObscuredPrefs.GetInt("gold") > 0)
        {
            ObscuredPrefs.SetLong("lgold", (long)ObscuredPrefs.GetInt("gold"));
            ObscuredPrefs.SetInt("gold", 0);
        }
        if(ObscuredPrefs.GetInt("cristal") > 0)
        {
            ObscuredPrefs.SetLong("lcristal", (long)ObscuredPrefs.GetInt("cristal"));
            ObscuredPrefs.SetInt("cristal", 0);
        }
        /* end */

        myGold = ObscuredPrefs.GetLong("lgold");
        myCristal = ObscuredPrefs.GetLong("lcristal");

        // "N0" adds group separators and no decimals, e.g. 1234567 shows as "1,234,567".
        gold.text = myGold.ToString("N0");
        cristal.text = myCristal.ToString("N0");

    }
    

    private void enableGoblin()
    {
        message.SetActive(true);
        goblinMsg.SetActive(true);
    }

    /// <summary>
    /// Picks one reward tier from the ad count. At 200 or more it unlocks everything and VIP. From
    /// 100 to 199 it unlocks both speeds unless ad_speed5 is already set. From 50 to 99 it unlocks
    /// speed4 unless that is already set. For example, 120 with ad_speed5 unset takes the middle
    /// tier. 120 with ad_speed5 already set matches nothing, because speed4 was set together with
    /// it.
    /// </summary>
    private void enableAdremove(int adcnt)
    {
        string msg = string.Empty;
        if(adcnt >= 200)
        {
            message.SetActive(true);
            // Full white with full alpha marks each unlocked reward image.
            adImgs[0].color = new Color32(255, 255, 255, 255);
            adImgs[1].color = new Color32(255, 255, 255, 255);
            adImgs[2].color = new Color32(255, 255, 255, 255);
            adImgs[3].color = new Color32(255, 255, 255, 255);

            ObscuredPrefs.SetBool("isvip", true);
            ObscuredPrefs.SetBool("ad_speed4", true);
            ObscuredPrefs.SetBool("ad_speed5", true);
            
            string format = "{0},\n{1},\n{2} {3}";
            msg = string.Format(format,
                new Lang("SystemText", ObscuredPrefs.GetString("language"), false).getString("stage_speed4_text"),
                new Lang("SystemText", ObscuredPrefs.GetString("language"), false).getString("stage_speed5_text"),
                new Lang("SystemText", ObscuredPrefs.GetString("language"), false).getString("stage_repeat_text"),
                new Lang("SystemText", ObscuredPrefs.GetString("language"), false).getString("adactive_text"));
            adcountOver.text = msg;
            adcountMsg.SetActive(true);
        }
        else if(adcnt >= 100 && !ObscuredPrefs.GetBool("ad_speed5"))
        {
            message.SetActive(true);
            adImgs[0].color = new Color32(255, 255, 255, 255);
            adImgs[1].color = new Color32(255, 255, 255, 255);
            ObscuredPrefs.SetBool("ad_speed4", true);
            ObscuredPrefs.SetBool("ad_speed5", true);

            string format = "{0},\n{1} {2}";
            msg = string.Format(format,
                new Lang("SystemText", ObscuredPrefs.GetString("language"), false).getString("stage_speed4_text"),
                new Lang("SystemText", ObscuredPrefs.GetString("language"), false).getString("stage_speed5_text"),
                new Lang("SystemText", ObscuredPrefs.GetString("language"), false).getString("adactive_text"));

            adcountOver.text = msg;
            adcountMsg.SetActive(true);
        }
        else if (adcnt >= 50 && !ObscuredPrefs.GetBool("ad_speed4"))
        {
            message.SetActive(true);
            adImgs[0].color = new Color32(255, 255, 255, 255);
            msg = new Lang("SystemText", ObscuredPrefs.GetString("language"), false).getString("stage_speed4_need");
            ObscuredPrefs.SetBool("ad_speed4", true);
            string format = "{0} {1}";
            msg = string.Format(format,
                            new Lang("SystemText", ObscuredPrefs.GetString("language"), false).getString("stage_speed4_text"),
                            new Lang("SystemText", ObscuredPrefs.GetString("language"), false).getString("adactive_text"));
            adcountOver.text = msg;
            adcountMsg.SetActive(true);
        }
    }

    public void golbinFirstDisActive()
    {
        goblin_first.enabled = false;
        goblin_info.enabled = true;
    }

    /// <summary>
    /// Hides every popup message at once. Start and LoadPlayerPref schedule it by name 7 s after
    /// showing one.
    /// </summary>
    public void messageDisActive()
    {
        message.SetActive(false);
        goblinMsg.SetActive(false);
        huntClearMsg.SetActive(false);
        adcountMsg.SetActive(false);
    }

    /// <summary>
    /// Needs at least gameLevel + 1 entries in games and gamesTxt, so five for the clamp at 4.
    /// </summary>
    void setGames()
    {
        for(int i = 0; i <= gameLevel; i++)
        {
            games[i].interactable = true;
            gamesTxt[i].enabled = true;
        }
    }

    public void StartGame(int number)
    {
        // StopCoroutine by string stops only coroutines started by string, which matches how Start
        // runs volumeFadeIn.
        StopCoroutine("volumeFadeIn");
        if (ObscuredPrefs.GetBool("dungeon_open"))
        {
            // Index 5 is the dungeon. It loads only when dungeon_open is set, and startBasicGames
            // ignores 5 otherwise.
            if(number == 5)
            {
                // The stages scene reads isdungeon and nowGameLv from prefs to know what to run.
                ObscuredPrefs.SetBool("isdungeon", true);
                ObscuredPrefs.SetInt("nowGameLv", 5);
                LoadingController.sceneName = "stages";
                loadingScreen();
            }
            else
            {
                startBasicGames(number);
            }
        }
        else
        {
            startBasicGames(number);
            
        }
    }

    

    public void startBasicGames(int no)
    {
        if(no == 5)
        {
            return;
        }
        ObscuredPrefs.SetBool("isdungeon", false);
        ObscuredPrefs.SetInt("nowGameLv", no);
        LoadingController.sceneName = "stages";
        loadingScreen();
    }

    /// <summary>
    /// Only responds while the dungeon is locked. Once it is open, the dungeon start goes through
    /// StartGame(5).
    /// </summary>
    public void goDungeon()
    {
        if (!ObscuredPrefs.GetBool("dungeon_open"))
        {
            NotyetMsg.SetActive(true);
            StartCoroutine(doorNotyet());
        }
    }

    private void disableObj(GameObject obj)
    {
        obj.SetActive(false);
    }

    /// <summary>
    /// Needs two doors. It sets the animator "notyet" bool on both for 3 seconds, then clears it
    /// and hides the notice.
    /// </summary>
    IEnumerator doorNotyet()
    {
        for(int i=0;i<2;i++)
        {
            door[i].SetBool("notyet", true);
        }
        yield return new WaitForSeconds(3);
        for (int i = 0; i < 2; i++)
        {
            door[i].SetBool("notyet", false);
        }
        NotyetMsg.SetActive(false);
    }

    /// <summary>
    /// Runs for about 6 s in total: 3 s of the first-open effect, then 3 s of door animation
    /// through doorNotyet, before the doors are swapped for their open versions.
    /// </summary>
    IEnumerator firstDungeonOpen()
    {
        firstOpenEff.SetActive(true);
        yield return new WaitForSeconds(3);
        dungeon.GetComponent<Animator>().enabled = true;
        yield return StartCoroutine(doorNotyet());
        dungeon.GetComponent<Animator>().enabled = false;
        // Only the first open door's AudioSource is enabled, so the opening sound plays once and
        // not twice.
        openDoor[0].GetComponent<AudioSource>().enabled = true;
        for(int i=0;i<2;i++)
        {
            door[i].gameObject.SetActive(false);
            openDoor[i].SetActive(true);
        }
        OpenEff.SetActive(true);
    }

    /// <summary>
    /// Maps bottom-bar indices to scenes. For numbers outside 3 to 6, sceneName keeps its previous
    /// value.
    /// </summary>
    public void StartSceneByBottom(int number)
    {
        switch(number)
        {
            case 3:
                LoadingController.sceneName = "myheroes";
                break;
            case 4:
                LoadingController.sceneName = "shop";
                break;
            case 5:
                LoadingController.sceneName = "avility";
                break;
            case 6:
                // Going to the ending destroys the kept music and resets playing, so the next map
                // load keeps a fresh bgm.
                LoadingController.sceneName = "ending";
                StopCoroutine("volumeFadeIn");
                Destroy(bgm);
                playing = false;
                break;
        }
        loadingScreen();
    }

    public void interactableToFalse(Button btn)
    {
        btn.interactable = false;
    }

    IEnumerator AsynchronousLoad(string scene)
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        // Yields one frame per check until the scene has finished loading.
        while (ao.isDone == false)
        {
            yield return null;
        }
    }

    public void loadScene(string scene){
		SceneManager.LoadScene(scene);
	}

    /// <summary>
    /// If the sum would reach the cap, it stores the cap and skips the animation. Otherwise it
    /// saves the new total at once, then counts the label up by one every 0.01 s. For example, 300
    /// crystals take at least 3 s to display.
    /// </summary>
    IEnumerator addCristal(int cri)
    {
        long oriCri = myCristal;

        if(MAXGOLDCRY <= oriCri + cri)
        {
            myCristal = MAXGOLDCRY;
            ObscuredPrefs.SetLong("lcristal", (long)myCristal);
            yield break;
        }

        myCristal += cri;
        ObscuredPrefs.SetLong("lcristal", (long)myCristal);
        int addCri = 0;
        while(addCri < cri)
        {
            oriCri++;
            addCri++;
            cristal.text = oriCri.ToString("N0");
            yield return new WaitForSeconds(0.01f);
        }
    }
    public void loadingScreen()
    {
        // A fade-in cut short by StopCoroutine would leave the kept music quiet, so it is raised
        // to full before leaving.
        if(playing && bgm.GetComponent<AudioSource>().volume < 1f)
        {
            bgm.GetComponent<AudioSource>().volume = 1f;
        }
        loadScene("loading");
    }

    /// <summary>
    /// Checks every 0.1 s, and only on Android. The back key first closes the quest panel and opens
    /// the exit dialog only when that panel is already closed; one press does one of the two.
    /// </summary>
    IEnumerator exit()
    {
        while (true)
        {
            if(Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
            {
                if (QuestPanel.activeSelf)
                {
                    QuestPanel.SetActive(false);
                }
                else
                {
                    exitDialog.SetActive(true);
                }
                while (Input.GetKey(KeyCode.Escape)) yield return null;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void exitBtnClick()
    {
        exitDialog.SetActive(true);
    }
    public void quitGame()
    {
        Application.Quit();
    }
    public void noQuitGame()
    {
        exitDialog.SetActive(false);
    }


    IEnumerator volumeFadeIn(float volume)
    {
        bgm.GetComponent<AudioSource>().volume = 0;
        // For a target of 1, i runs 0.01, 0.03, ... 0.99, which is 50 steps of +0.02 every 0.1 s.
        // The volume reaches about 1.0 after about 5 s.
        for (float i = 0.01f; i <= volume; i += 0.02f)
        {
            bgm.GetComponent<AudioSource>().volume += 0.02f;
            yield return new WaitForSeconds(.1f);
        }
    }
    IEnumerator volumeFadeOut()
    {
        // Sets the volume directly from 1 down in steps of 0.02 every 0.1 s, so it takes about 5 s
        // to reach silence.
        for (float i = 1f; i >= 0; i -= 0.02f)
        {
            bgm.GetComponent<AudioSource>().volume = i;
            yield return new WaitForSeconds(.1f);
        }
    }



    

    public void tutorialQuestClick()
    {
        // Points at the quest button only until the map tutorial is marked done.
        if (!ObscuredPrefs.GetBool("tuto_gamemap"))
        {
            TutorialController.instance.pointObj.gameObject.SetActive(true);
            TutorialController.instance.pointObj.transform.position = new Vector3(1.75f, 2f, 0f);
        }
    }


    /*
     * 
     * 
     * Language
     * 
     * 
     */
    public void setLanguage(string lang) {
        // The language is saved first, because each setText and setQuestText call reads it when
        // rebuilding its text.
        ObscuredPrefs.SetString("language", lang);
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].setText();
        }

        // Needs QuestController.instance to exist in this scene.
        for (int i = 0; i < QuestController.instance.quests.Count; i++)
        {
            QuestController.instance.quests[i].GetComponent<QuestItemController>().setQuestText();
        }
    }

    /*
     * 
     * 
     * Service
     * 
     * 
     */

    IEnumerator coLogin()
    {
        // Polls once a second until the platform reports a user id, then schedules addforService
        // by name after 2 s.
        while (string.IsNullOrEmpty(Social.localUser.id))
        {
            yield return new WaitForSeconds(1f);
        }
        testText.text = Social.localUser.id;
        Invoke("addforService", 2f);
    }

    // whatObs == what obscured pref save?
    public void giveGift(string whatObs, string message, int cry, int _gold)
    {
        // The whatObs key makes each gift one-time: once it is set, later calls do nothing.
        if (!ObscuredPrefs.GetBool(whatObs))
        {
            ObscuredPrefs.SetBool(whatObs, true);
            servicePanel.SetActive(true);
            whatTxt.text = message;
            howCryTxt.text = cry.ToString("N0");
            myCristal += cry;
            ObscuredPrefs.SetLong("lcristal", (long)myCristal);
            cristal.text = myCristal.ToString("N0");
            // Gold is added only when positive. Crystals are added unconditionally.
            if(_gold > 0)
            {
                myGold += _gold;
                ObscuredPrefs.SetLong("lgold", (long)myGold);
                gold.text = myGold.ToString("N0");
            }
            // The gift panel closes itself after 5 s.
            Invoke("disableServicePanel", 5f);
        }
    }
    private void disableServicePanel()
    {
        servicePanel.SetActive(false);
    }

    /// <summary>
    /// Has no one-time flag: each call adds 1,000,000,000 gold and 100,000 crystals and saves both.
    /// </summary>
    public void giveBonus()
    {
        myGold += 1000000000;
        ObscuredPrefs.SetLong("lgold", (long)myGold);
        gold.text = myGold.ToString("N0");
        myCristal += 100000;
        ObscuredPrefs.SetLong("lcristal", (long)myCristal);
        cristal.text = myCristal.ToString("N0");
    }
}
