/*
 * Connects the game to Google Play Games for sign-in, achievements, leaderboards and one cloud
 * save record, and offers a parallel iCloud path through ISN_GameSaves. A save reads the game's
 * values from ObscuredPrefs and joins them into one pipe-separated text of key:value pairs. The
 * pairs are grouped under the markers booldata, longdata, intdata, floatdata and stringdata, and
 * the text is encoded as UTF-8 and written to the record lastgame1. A load reads those bytes back,
 * writes each pair into ObscuredPrefs and then heads to the game map through the loading scene.
 * The Google calls chain through callbacks (open, then commit or read, then apply), while named
 * coroutines and delayed Invoke calls drive the status label and panel, so those string names must
 * match the method names.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Text;
using System.Globalization;
using GooglePlayGames.BasicApi.SavedGame;


public class GamePlayController : MonoBehaviour
{
    /// <summary>
    /// Set by the first object whose Start runs. The static read callbacks reach the label and
    /// panel through it, so it must still be set when a Google read completes.
    /// </summary>
    public static GamePlayController instance;
    /// <summary>
    /// Hero names used to build the per-hero _overLv and _overoverLv keys in the save text. It must
    /// be assigned before a save, because the loops index it directly.
    /// </summary>
    public List<string> heroNameLists; 
    /// <summary>
    /// Closed by disableCloudPanel once a save or load finishes, fails or times out.
    /// </summary>
    public GameObject cloudPanel;
    /// <summary>
    /// Status label that the progress coroutines and the result callbacks all write to.
    /// </summary>
    public Text saving;
    /// <summary>
    /// Chooses the direction of saveOrLoad: true saves and false loads. It is set through
    /// setisSave.
    /// </summary>
    public bool isSave;
    /// <summary>
    /// Shown after an iCloud fetch returns at least one record.
    /// </summary>
    public GameObject icloudPanel; 
    // Time.unscaledTime at this program's last cloud save; the time since then is added to the
    // record's played time.
    static float lastCloudSave;


    void Start()
    {
        // Only the first object initializes and signs in. A later copy leaves instance unchanged
        // and does nothing in Start.
        if (instance == null)
        {
            instance = this;
            // Play Games must be configured and activated before SignIn, because SignIn goes
            // through Social, and Activate makes Play Games the active Social platform.
            Inint();
            SignIn();
        }
    }
    void OnDestroy()
    {
        // Clears the static reference only when this object is the registered instance.
        if (instance == this)
        {
            instance = null;
        }
        heroNameLists = null;
        cloudPanel = null;
        saving = null;
        icloudPanel = null;

    }
    /// <summary>
    /// Builds a client configuration with saved games enabled, which the SavedGame client used by
    /// the save and load paths needs. It then installs that configuration and activates the
    /// platform.
    /// </summary>
    public void Inint()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
                                                 .Builder()
                                                 .EnableSavedGames()
                                                 .Build();
        // InitializeInstance has to run before Activate for this configuration to apply.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }
    /// <summary>
    /// Starts authentication and ignores the result. Whether it succeeded is read later through
    /// CheckLogin, which gates both cloud save and load.
    /// </summary>
    public void SignIn()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (!success)
            {
                return;
            }
        });
    }
    public void SingOut()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    /// <summary>
    /// Maps a stage-clear key such as GameLv1_stage20 to an achievement id and reports it at 100
    /// percent progress, which unlocks it. A key outside the five listed leaves id empty, so
    /// nothing is reported.
    /// </summary>
    public void UnlockAchievement(string achive)
    {
        string id = string.Empty;

        switch (achive)
        {
            case "GameLv0_stage10":
                id = "ACHIEVEMENT_ID_1";
                break;
            case "GameLv1_stage20":
                id = "ACHIEVEMENT_ID_2";
                break;
            case "GameLv2_stage20":
                id = "ACHIEVEMENT_ID_3";
                break;
            case "GameLv3_stage20":
                id = "ACHIEVEMENT_ID_4";
                break;
            case "GameLv4_stage16":
                id = "ACHIEVEMENT_ID_5";
                break;
            default:
                break;
        }
        if (id.Equals(string.Empty))
        {
            return;
        }
        PlayGamesPlatform.Instance.ReportProgress(id, 100.0f, null);
    }
    public void ShowAchievementUI()
    {
        // When not signed in, the UI is requested only after authentication succeeds.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Social.ShowAchievementsUI();
                }
            });
            return;
        }
        Social.ShowAchievementsUI();
    }
    /// <summary>
    /// Sends the score to the kill leaderboard when isKill is true and to the stage leaderboard
    /// otherwise. The callback takes no action on failure.
    /// </summary>
    public void ReportScore(int score, bool isKill)
    {
        string rightId = "LEADERBOARD_ID_KILLS";//최대 킬
        if (!isKill)
        {
            rightId = "LEADERBOARD_ID_STAGE";//최대 스테이지
        }

        PlayGamesPlatform.Instance.ReportScore(score, rightId, (bool success) =>
        {
            if (!success)
            {
                return;
            }
        });
    }
    /// <summary>
    /// Follows the same sign-in-first flow as ShowAchievementUI. After Activate,
    /// Social.ShowLeaderboardUI and PlayGamesPlatform.Instance.ShowLeaderboardUI reach the same
    /// platform.
    /// </summary>
    public void ShowLeaderboardUI()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Social.ShowLeaderboardUI();
                }
            });
            return;
        }
        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    #region ios iCloud
    /// <summary>
    /// Builds the same save text as the Google path and writes it to the iCloud record lastgame1.
    /// The outcome arrives in HandleActionGameSavedIOS.
    /// </summary>
    void SaveToiClud()
    {
        //This event is fires when game data request is completed
        ISN_GameSaves.ActionGameSaved -= HandleActionGameSavedIOS;
        ISN_GameSaves.ActionGameSaved += HandleActionGameSavedIOS;
        //Let's create some data. It cna be any kind of raw data, lake strings or Unity textures
        //It's your work to pack it as raw byte array
        byte[] bytes = Encoding.UTF8.GetBytes(setUserDataToOnestring());
        //Save data 
        SA.Common.Pattern.Singleton<ISN_GameSaves>.Instance.SaveGame(bytes, "lastgame1");
    }
    /// <summary>
    /// On success it stops the dot animation, shows the saved message after 1 second and hides the
    /// panel after 2. On failure it shows the error and hides the panel after 1 second.
    /// </summary>
    void HandleActionGameSavedIOS(GK_SaveResult res)
    {
        //You should always check the result, to see did the request succeed
        if (res.IsSucceeded)
        {
            //Everything went well
            StopCoroutine("savingText");
            Invoke("completeSaveText", 1f);
            Invoke("disableCloudPanel", 2f);
        }
        else
        {
            saving.text = res.Error.Message + " Saved Failed... ;(";
            Invoke("disableCloudPanel", 1f);
        }
    }
    /// <summary>
    /// Requests the list of saved games. HandleActionSavesFetched then picks the record to load.
    /// </summary>
    void FetchiCloud()
    {
        // Same as saving: the handler is subscribed once however often this runs.
        ISN_GameSaves.ActionSavesFetched -= HandleActionSavesFetched;
        ISN_GameSaves.ActionSavesFetched += HandleActionSavesFetched;
        SA.Common.Pattern.Singleton<ISN_GameSaves>.Instance.FetchSavedGames();
    }
    void HandleActionSavesFetched(GK_FetchResult res)
    {
        //You should always check the result, to see did the request succeed
        if (res.IsSucceeded && res.SavedGames.Count > 0)
        {
            //Everything went well
            StartCoroutine("LoadingText");
            // Only the first fetched record is loaded. An empty SavedGames list takes the failure path.
            LoadFromiCloud(res.SavedGames[0]);
            icloudPanel.SetActive(true);
        }
        else
        {
            saving.text = "connect Failed";
            Invoke("disableCloudPanel", 1f);
        }
    }
    /// <summary>
    /// Subscribes to this record's data-loaded event and requests its bytes. HandleActionDataLoaded
    /// then applies them through the same parser as the Google path.
    /// </summary>
    void LoadFromiCloud(GK_SavedGame _save)
    {
        //This event is fires when game data request is completed
        GK_SavedGame save = _save;
        //Load data 
        save.ActionDataLoaded += HandleActionDataLoaded;
        save.LoadData();
    }


    /// <summary>
    /// On success the bytes go to loadFromByteData, which changes scene. For that reason
    /// LoadingText is stopped here only on failure.
    /// </summary>
    void HandleActionDataLoaded(GK_SaveDataLoaded res)
    {
        //You should always check the result, to see did the request succeed
        if (res.IsSucceeded)
        {
            //Everything went well
            loadFromByteData(res.SavedGame.Data);
        }
        else
        {
            StopCoroutine("LoadingText");
            saving.text = "Load Failed";
            Invoke("disableCloudPanel", 1f);
        }
    }

    #endregion

    #region google Save
    /// <summary>
    /// Reports whether Social's local user is signed in. SaveToCloud and LoadFromCloud both return
    /// without any message when it is false.
    /// </summary>
    public bool CheckLogin()
    {
        return Social.localUser.authenticated;
    }
    public void SaveToCloud()
    {
        if (!CheckLogin())
        {
            return;
        }
        // The saving animation runs only while the game map is loaded. OnSavedGameWritten uses the
        // same check before it shows the success text.
        if (GameMapController.instance != null)
        {
            StartCoroutine("savingText");
        }
        OpenSavedGame("lastgame1", true);
    }

    /// <summary>
    /// Opens the record named filename and routes the result to the save callback or the read
    /// callback, as bSave selects.
    /// </summary>
    void OpenSavedGame(string filename, bool bSave)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        if (bSave)
        {
            // Both paths open the same record with UseLongestPlaytime, so when copies conflict,
            // the one with the larger played time wins. Each save adds the time played since the
            // last one, so that comparison follows the time played.
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnsavedGameOpenedToSave);
        }
        else
        {
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnsavedGameOpenedToRead);
        }
    }
    /// <summary>
    /// Reads every persisted value from ObscuredPrefs and joins them into one text. Each section
    /// starts with a bare marker token, and every value follows as key:value with a | after it.
    /// loadFromByteData depends on this layout: it switches type at each marker and uses the text
    /// before the first colon as the key.
    /// </summary>
    string setUserDataToOnestring()
    {
        string results;
        bool finalClear = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("finalclear");
        bool isVip = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("isvip");
        bool tuto_stage = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_stage");
        bool tuto_play = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_play");
        bool tuto_gamemap = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_gamemap");
        bool tuto_heroes = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_heroes");
        bool tuto_shop0 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_shop0");
        bool tuto_shop1 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_shop1");
        bool tuto_shop0_given = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_shop0_given");
        bool tuto_play2 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_play2");
        bool tuto_skill = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_skill");
        bool tuto_stage2 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_stage2");
        bool tuto_gamemap2 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_gamemap2");
        bool first_40 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("first_40");
        bool tuto_dungeon = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_dungeon");
        bool tuto_playdungeon1 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_playdungeon1");
        bool tuto_playdungeon2 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_playdungeon2");
        bool tuto_heroesdungeon = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_heroesdungeon");
        bool tuto_shopdungeon = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_shopdungeon");
        bool isReview = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("isreview");
        bool service1 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("service1");
        bool service2 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("service2");
        // Booleans are written with bool's ToString, as True or False, which bool.Parse reads
        // back. Example: finalclear:True|.
        results = "booldata" + "|" + "finalclear" + ":" + finalClear + "|" + "isvip" + ":" + isVip
            + "|" + "tuto_stage" + ":" + tuto_stage + "|" + "tuto_play" + ":" + tuto_play + "|" + "tuto_gamemap" + ":" + tuto_gamemap + "|" + "tuto_heroes" + ":" + tuto_heroes
            + "|" + "tuto_shop0" + ":" + tuto_shop0 + "|" + "tuto_shop1" + ":" + tuto_shop1 + "|" + "tuto_shop0_given" + ":" + tuto_shop0_given + "|" + "tuto_play2" + ":" + tuto_play2 + "|" + "tuto_skill" + ":" + tuto_skill + "|" + "tuto_stage2" + ":" + tuto_stage2 + "|" + "tuto_gamemap2" + ":" + tuto_gamemap2 + "|" + "first_40" + ":" + first_40 + "|" + "tuto_dungeon" + ":" + tuto_dungeon + "|" + "tuto_playdungeon1" + ":" + tuto_playdungeon1 + "|" + "tuto_playdungeon2" + ":" + tuto_playdungeon2 + "|" + "tuto_heroesdungeon" + ":" + tuto_heroesdungeon + "|" + "tuto_shopdungeon" + ":" + tuto_shopdungeon
            + "|" + "isreview" + ":" + isReview + "|" + "service1" + ":" + service1 + "|" + "service2" + ":" + service2 + "|";
        
        // The upper bounds 10, 20, 20, 20 and 16 set how many stage flags each level saves, from
        // GameLv0_stage1 through GameLv4_stage16.
        for (int i = 1; i <= 10; i++)
        {
            string trueValue = string.Format("GameLv0_stage{0}", i);
            results += trueValue + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(trueValue) + "|";
        }
        for (int i = 1; i <= 20; i++)
        {
            string trueValue = string.Format("GameLv1_stage{0}", i);
            results += trueValue + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(trueValue) + "|";
        }
        for (int i = 1; i <= 20; i++)
        {
            string trueValue = string.Format("GameLv2_stage{0}", i);
            results += trueValue + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(trueValue) + "|";
        }
        for (int i = 1; i <= 20; i++)
        {
            string trueValue = string.Format("GameLv3_stage{0}", i);
            results += trueValue + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(trueValue) + "|";
        }
        for (int i = 1; i <= 16; i++)
        {
            string trueValue = string.Format("GameLv4_stage{0}", i);
            results += trueValue + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(trueValue) + "|";
        }
        // Three clear flags for each of four bosses, with keys such as boss_druid_1_clear through
        // boss_druid_3_clear.
        for (int i = 1; i <= 3; i++)
        {
            string key = string.Format("boss_druid_{0}_clear", i);
            results += key + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(key) + "|";
        }
        for (int i = 1; i <= 3; i++)
        {
            string key = string.Format("boss_realskeletonking_{0}_clear", i);
            results += key + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(key) + "|";
        }
        for (int i = 1; i <= 3; i++)
        {
            string key = string.Format("boss_babydevil_{0}_clear", i);
            results += key + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(key) + "|";
        }
        for (int i = 1; i <= 3; i++)
        {
            string key = string.Format("boss_dark_blacklion_{0}_clear", i);
            results += key + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(key) + "|";
        }

        // Clear flags for game0 through game3, with 14, 20, 20 and 19 entries.
        for (int i = 1; i <= 14; i++)
        {
            string key = string.Format("game0_{0}_clear", i);
            results += key + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(key) + "|";
        }
        for (int i = 1; i <= 20; i++)
        {
            string key = string.Format("game1_{0}_clear", i);
            results += key + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(key) + "|";
        }
        for (int i = 1; i <= 20; i++)
        {
            string key = string.Format("game2_{0}_clear", i);
            results += key + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(key) + "|";
        }
        for (int i = 1; i <= 19; i++)
        {
            string key = string.Format("game3_{0}_clear", i);
            results += key + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(key) + "|";
        }

        long lgold = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong("lgold");
        long lcristal = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong("lcristal");
        // Gold and cristal are written under their short names. The reader adds an l prefix in the
        // long section, so gold:500 is restored to the key lgold.
        results += "longdata" + "|" + "gold" + ":" + lgold + "|" + "cristal" + ":" + lcristal + "|";
        
        int isFirstGame = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("isFirstGame");
        int monstercount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("monstercount");
        int reivew_stage = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("reivew_stage");
        
        int heromaxlevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("heromaxlevel");
        int overlvmax = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("overlvmax");
        int maxGameLv0 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("GameLv0_stage");
        int maxGameLv1 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("GameLv1_stage");
        int maxGameLv2 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("GameLv2_stage");
        int maxGameLv3 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("GameLv3_stage");
        int maxGameLv4 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("GameLv4_stage");
        int maxGameLv5 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("GameLv5_stage");
        int BoommanGold = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BoommanGold");//basic
        int IcemanGold = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("IcemanGold");
        int GoblinGold = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("GoblinGold");
        int HealmanGold = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HealmanGold");
        int BoommanCri = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BoommanCri");//special
        int IcemanCri= CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("IcemanCri");
        int GoblinCri = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("GoblinCri");
        int HealmanCri = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HealmanCri");
        int adcount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("adcount");
        int maxGameLv = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("maxGameLv");
        int nowGameLv = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("nowGameLv");
        int stage = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("stage");
        int killednormal = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("killednormal");
        int killedmid = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("killedmid");
        int killedbossstage = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("killedboss");
        int heroscroll = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("heroscroll");
        int gaemspeed = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("gamespeed");
        // The int section repeats gold and cristal from the long values. On load, those two keys
        // set the int prefs gold and cristal to 0 instead of the saved number.
        results += "intdata|" + "gold" + ":" + lgold + "|" + "cristal" + ":" + lcristal + "|" + "isFirstGame" + ":" + isFirstGame + "|" + "monstercount" + ":" + 
            monstercount + "|" + "reivew_stage" + ":" + reivew_stage + "|" +
            "heromaxlevel" + ":" + heromaxlevel + "|" + "overlvmax" + ":" + overlvmax + "|" + "GameLv0_stage" + ":" + maxGameLv0 + "|" +
            "GameLv1_stage" + ":" + maxGameLv1 + "|" + "GameLv2_stage" + ":" + maxGameLv2 + "|" +
            "GameLv3_stage" + ":" + maxGameLv3 + "|" + "GameLv4_stage" + ":" + maxGameLv4 + "|" + "GameLv5_stage" + ":" + maxGameLv5 + "|" + "BoommanGold" + ":" + BoommanGold + "|" +
            "IcemanGold" + ":" + IcemanGold + "|" + "GoblinGold" + ":" + GoblinGold + "|" +
            "HealmanGold" + ":" + HealmanGold + "|" + "BoommanCri" + ":" + BoommanCri + "|" +
            "IcemanCri" + ":" + IcemanCri + "|" + "GoblinCri" + ":" + GoblinCri + "|" + "HealmanCri" + ":" + HealmanCri + "|" + "adcount" + ":" + adcount + "|" +
            "maxGameLv" + ":" + maxGameLv + "|" + "nowGameLv" + ":" + nowGameLv + "|" +
            "stage" + ":" + stage + "|" + "killednormal" + ":" + killednormal + "|" + "killedmid" + ":" + killedmid + "|" +
            "killedboss" + ":" + killedbossstage + "|" + "heroscroll" + ":" + heroscroll + "|" + "gamespeed" + ":" + gaemspeed + "|";

        // Int values per entry for game0 through game3, keyed without the _clear suffix. So
        // game0_3 here and game0_3_clear in the bool section are separate keys.
        for (int i = 1; i <= 14; i++)
        {
            string onekey = string.Format("game0_{0}", i);
            results += onekey + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(onekey) + "|";
        }
        for (int i = 1; i <= 20; i++)
        {
            string onekey = string.Format("game1_{0}", i);
            results += onekey + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(onekey) + "|";
        }
        for (int i = 1; i <= 20; i++)
        {
            string onekey = string.Format("game2_{0}", i);
            results += onekey + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(onekey) + "|";
        }
        for (int i = 1; i <= 19; i++)
        {
            string onekey = string.Format("game3_{0}", i);
            results += onekey + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(onekey) + "|";
        }
        // huntclear runs from 0 to 3, which gives four keys, unlike the 1-based loops above.
        for (int i = 0; i <= 3; i++)
        {
            string onekey = string.Format("huntclear_{0}", i);
            results += onekey + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(onekey) + "|";
        }
        
        // heroCount is written here and also sets how many hero_N strings the string section
        // holds.
        int herocount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("heroCount");
        results += "heroCount" + ":" + herocount + "|";
        // Adds two entries per hero name. For a list of Boomman and Iceman this adds
        // Boomman_overLv and Iceman_overLv, then Boomman_overoverLv and Iceman_overoverLv.
        for (int i = 0; i < heroNameLists.Count; i++)
        {
            string onekey = string.Format("{0}_overLv", heroNameLists[i]);            
            results += onekey + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(onekey) + "|";
        }
        for (int i = 0; i < heroNameLists.Count; i++)
        {
            string onekey = string.Format("{0}_overoverLv", heroNameLists[i]);
            results += onekey + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(onekey) + "|";
        }
        float BoommanAvility = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("BoommanAvility");
        float IcemanAvility = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("IcemanAvility");
        float GoblinAvility = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("GoblinAvility");
        float HealmanAvility = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("HealmanAvility");
        float BoommanSpawn = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("BoommanSpawn");
        float IcemanSpawn = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("IcemanSpawn");
        float GoblinSpawn = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("GoblinSpawn");
        float GoblinluckySpawn = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("GoblinluckySpawn");
        float HealmanSpawn = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("HealmanSpawn");
        float summonbonus = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("summonbonus");
        float legendrate = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("legendrate");
        // Floats are written and read with the invariant culture, so a record moves between
        // devices whatever their decimal mark.
        results += "floatdata|" + "BoommanAvility" + ":" + BoommanAvility.ToString(CultureInfo.InvariantCulture) + "|" + "IcemanAvility" + ":" + IcemanAvility.ToString(CultureInfo.InvariantCulture) + "|" + "GoblinAvility" + ":" + GoblinAvility.ToString(CultureInfo.InvariantCulture) + "|" +
            "HealmanAvility" + ":" + HealmanAvility.ToString(CultureInfo.InvariantCulture) + "|" + "BoommanSpawn" + ":" + BoommanSpawn.ToString(CultureInfo.InvariantCulture) + "|" + "IcemanSpawn" + ":" + IcemanSpawn.ToString(CultureInfo.InvariantCulture) + "|" + "GoblinSpawn" + ":" + GoblinSpawn.ToString(CultureInfo.InvariantCulture) + "|" +
            "GoblinluckySpawn" + ":" + GoblinluckySpawn.ToString(CultureInfo.InvariantCulture) + "|" + "HealmanSpawn" + ":" + HealmanSpawn.ToString(CultureInfo.InvariantCulture) + "|" + "summonbonus" + ":" + summonbonus.ToString(CultureInfo.InvariantCulture) + "|" + "legendrate" + ":" + legendrate.ToString(CultureInfo.InvariantCulture) + "|";

        // Covers hero_1 through hero_N, where N is the saved heroCount. A count of 0 leaves only
        // the three fields below in the string section.
        results += "stringdata|";
        for(int i = 0; i < herocount; i++)
        {
            string onekey = string.Format("hero_{0}", i + 1);
            results += onekey + ":" + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(onekey) + "|";
        }
        string itemLists = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Items");
        string language = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("language");
        string sorthero_by = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("sorthero_by");
        // The last field has no trailing |, so sorthero_by is the final token when the text is
        // split.
        results += "Items:" + itemLists + "|language:" + language + "|sorthero_by:" + sorthero_by;        
        return results;
    }
    /// <summary>
    /// Once the record is open, builds the save text, encodes it as UTF-8 and commits it with an
    /// extended played time. On failure the animation stops and the status shows for 1 second
    /// before the panel closes.
    /// </summary>
    void OnsavedGameOpenedToSave(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {            
            byte[] data = System.Text.Encoding.UTF8.GetBytes(setUserDataToOnestring());
            // The record's played time grows by the time played since this program last saved it.
            SaveGame(game, data, game.TotalTimePlayed + TimeSpan.FromSeconds(Time.unscaledTime - lastCloudSave));
            // Updated when the commit is requested, before OnSavedGameWritten reports whether it
            // succeeded.
            lastCloudSave = Time.unscaledTime;
        }
        else
        {
            StopCoroutine("savingText");
            saving.text = status + " Saved Failed...:(";
            Invoke("disableCloudPanel", 1f);
        }
    }
    /// <summary>
    /// Commits the bytes with updated metadata: the given played time, which UseLongestPlaytime
    /// compares on later opens, and a description stamped with the local time.
    /// </summary>
    void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
        builder = builder
            .WithUpdatedPlayedTime(totalPlaytime)
            .WithUpdatedDescription("Saved game at " + DateTime.Now);
        SavedGameMetadataUpdate updatedMetadata = builder.Build();
        
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
    }
    /// <summary>
    /// A successful write updates the label only while the game map is loaded, showing the saved
    /// text after 1 second and closing the panel after 2. A failure always stops the animation and
    /// closes the panel after 1 second.
    /// </summary>
    void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if(status == SavedGameRequestStatus.Success)
        {
            if (GameMapController.instance != null)
            {
                StopCoroutine("savingText");
                Invoke("completeSaveText", 1f);
                Invoke("disableCloudPanel", 2f);
            }
        }
        else
        {
            StopCoroutine("savingText");
            saving.text = status + " Saved Failed... ;(";
            Invoke("disableCloudPanel", 1f);
        }
    }

    #region google Load
    /// <summary>
    /// Requires sign-in, starts the loading animation and opens lastgame1 for reading. The chain
    /// continues through OnsavedGameOpenedToRead, LoadGameData and OnSavedGameDataRead.
    /// </summary>
    public void LoadFromCloud()
    {
        if (!CheckLogin())
        {
            return;
        }
        StartCoroutine("LoadingText");
        OpenSavedGame("lastgame1", false);
    }
    void OnsavedGameOpenedToRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            LoadGameData(game);
        }
        else
        {
            StopCoroutine("LoadingText");
            saving.text = "Load Failed";
            Invoke("disableCloudPanel", 1f);
        }
    }
    /// <summary>
    /// Static so that its callback can be static. It reads the opened record's bytes and passes
    /// them to OnSavedGameDataRead.
    /// </summary>
    static void LoadGameData(ISavedGameMetadata game)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
    }
    /// <summary>
    /// A failed read stops the loading text and shows the failure as the open does.
    /// </summary>
    static void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {       
        if (status == SavedGameRequestStatus.Success)
        {           
            loadFromByteData(data);
        }
        else
        {
            // Reaches the label and panel through instance, which must not be null at this point.
            instance.StopCoroutine("LoadingText");
            instance.saving.text = "Load Failed";
            instance.Invoke("disableCloudPanel", 1f);
        }
    }

    /// <summary>
    /// Parses the save text, writes each value back to ObscuredPrefs and then moves on to the game
    /// map. Example: booldata|tuto_play:True|longdata|gold:500| splits into booldata,
    /// tuto_play:True, longdata, gold:500 and an empty token. The markers set the current type,
    /// tuto_play becomes true and lgold becomes 500.
    /// </summary>
    static void loadFromByteData(byte[] data)
    {
        string saveData = System.Text.Encoding.UTF8.GetString(data);
        string[] savedata = saveData.Split('|');
        bool isboolData = false;
        bool islongdata = false;
        bool issIntData = false;
        bool issfloatdata = false;
        bool issstring = false;
        for (int i = 0; i < savedata.Length; i++)
        {
            // Marker checks come before value handling, so a marker token first switches the mode.
            // It has no colon, so the length check below then skips it as data.
            if (savedata[i].Equals("booldata"))
            {
                isboolData = true;
                issIntData = false;
                issfloatdata = false;
                issstring = false;
                islongdata = false;
            }
            if (savedata[i].Equals("longdata"))
            {
                isboolData = false;
                issIntData = false;
                issfloatdata = false;
                issstring = false;
                islongdata = true;
            }
            if (savedata[i].Equals("intdata"))
            {
                isboolData = false;
                issIntData = true;
                issfloatdata = false;
                issstring = false;
                islongdata = false;
            }
            if (savedata[i].Equals("floatdata"))
            {
                isboolData = false;
                issIntData = false;
                issfloatdata = true;
                issstring = false;
                islongdata = false;
            }
            if (savedata[i].Equals("stringdata"))
            {
                isboolData = false;
                issIntData = false;
                issfloatdata = false;
                issstring = true;
                islongdata = false;
            }
            if (isboolData)
            {
                string[] onebool = savedata[i].Split(':');
                // Tokens without a colon, such as the markers and the empty token after the final
                // |, are skipped in every section.
                if (onebool.Length > 1)
                {
                    // A value that does not parse throws. That ends the loop with earlier keys
                    // already written and skips the scene change below.
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool(onebool[0], bool.Parse(onebool[1]));
                }
            }
            if (islongdata)
            {
                string[] onelong = savedata[i].Split(':');
                if (onelong.Length > 1)
                {
                    // Long keys get an l prefix, so gold becomes lgold and cristal becomes
                    // lcristal, which are the keys the save reads.
                    string trueValue = "l";
                    trueValue += onelong[0];
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetLong(trueValue, long.Parse(onelong[1]));
                }
            }
            if (issIntData)
            {
                string[] oneint = savedata[i].Split(':');
                if (oneint.Length > 1)
                {
                    if (oneint[0].Equals("gold"))
                    {
                        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("gold", 0);
                    }
                    else if (oneint[0].Equals("cristal"))
                    {
                        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("cristal", 0);
                    }
                    else
                    {
                        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(oneint[0], int.Parse(oneint[1]));
                    }
                    
                }
            }
            if (issfloatdata)
            {
                string[] onefloat = savedata[i].Split(':');
                if (onefloat.Length > 1)
                {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat(onefloat[0], float.Parse(onefloat[1], CultureInfo.InvariantCulture));
                }
            }
            if (issstring)
            {
                string[] onestring = savedata[i].Split(':');
                if (onestring.Length > 1)
                {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(onestring[0], onestring[1]);

                }
            }
        }        
        // Runs only after every field is applied. Outside the game map the loading scene is
        // opened directly.
        LoadingController.sceneName = "gamemap";
        if (GameMapController.instance != null)
        {
            GameMapController.instance.loadingScreen();
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("loading");
        }
    }
    #endregion

    #endregion

    /// <summary>
    /// Animates Saving., Saving.. and Saving... at one step per second. com grows to four dots,
    /// which resets it to one dot before it is shown.
    /// </summary>
    IEnumerator savingText()
    {
        // time counts ticks as a float that rises by exactly 1 per step, so it equals 10 on the
        // eleventh pass, after ten one-second waits.
        float time = 0;
        string com = ".";
        while (true)
        {
            if (com.Length > 3)
            {
                com = ".";
            }
            // Gives up after about ten one-second ticks, shows "Failed..." for 3 seconds, then
            // hides the panel. A success or failure callback stops this coroutine by name before
            // that happens.
            if (time == 10)
            {
                saving.text = "Failed...";
                yield return new WaitForSeconds(3f);
                disableCloudPanel();
                yield break;
            }
            saving.text = string.Format("Saving{0}", com);
            com += ".";
            time++;
            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// Runs until the scene changes, the object is destroyed or a load fails.
    /// </summary>
    IEnumerator LoadingText()
    {
        // Uses the same dot cycle as savingText but has no time limit.
        string com = ".";
        while (true)
        {
            if (com.Length > 3)
            {
                com = ".";
            }
            saving.text = string.Format("Loading{0}", com);
            com += ".";
            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// Called by name through Invoke after a successful save.
    /// </summary>
    void completeSaveText()
    {
        saving.text = "Saved To Cloud :D";
    }

    /// <summary>
    /// Called directly from savingText and by name through Invoke from the result callbacks.
    /// </summary>
    void disableCloudPanel()
    {
        cloudPanel.SetActive(false);
    }
    /// <summary>
    /// Set from the UI before saveOrLoad runs.
    /// </summary>
    public void setisSave(bool save)
    {
        isSave = save;
    }

    /// <summary>
    /// Runs the save or the load depending on isSave. Both return without any message when the user
    /// is not signed in.
    /// </summary>
    public void saveOrLoad()
    {
        if (isSave)
        {
            SaveToCloud();
        }
        else
        {
            LoadFromCloud();
        }
    }
}
