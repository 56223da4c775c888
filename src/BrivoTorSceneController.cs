/*
 * Runs at launch: fixes the frame rate, screen sleep and a portrait resolution, keeps the ad
 * controller alive across scenes and, after 2.5 seconds, loads the begin scene asynchronously. On
 * a first run it first seeds default settings, seven starting heroes, stage progress, ability
 * values and hero positions into ObscuredPrefs and picks a language from the system language.
 * Players at stage 25 or beyond on GameLv5 get every tutorial flag set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BrivoTorSceneController : MonoBehaviour {

	public GameObject adController;
	public MyHeroes mHeroes;

    public int gamePlayCnt;

    private void OnDestroy()
    {
        mHeroes = null;
    }

    void Start () {
		Application.targetFrameRate = 30;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		IphoneResController.instance.setIsIphoneX ();
		// Height comes from width with integer division: a width of 1080 gives 1080 / 9 * 16 =
		// 1920, while 1000 gives 111 * 16 = 1776.
		Screen.SetResolution(Screen.width, Screen.width/9*16, true);
		DontDestroyOnLoad(adController);
		// The first-run setup below runs in this same Start call, so it is finished before the
		// delayed load begins.
		Invoke ("loadBegin", 2.5f);

        gamePlayCnt = ObscuredPrefs.GetInt("isFirstGame");
        // A stored count of 0 is taken as a first run.
        if (gamePlayCnt == 0) {
			setPrefabs ();
            string strLang;

            // Only Korean and Japanese are kept as they are; every other system language, English
            // included, stores English.
            switch (Application.systemLanguage)
            {

                case SystemLanguage.Korean:
                    strLang = "Korean";
                    break;

                case SystemLanguage.English:
                    strLang = "English";
                    break;

                case SystemLanguage.Japanese:
                    strLang = "Japanese";
                    break;

                default:
                    strLang = "English";
                    break;
            }

            ObscuredPrefs.SetString("language", strLang);
        }// 처음 게임 플레이 한다면 초기값을 지정한다

        // All ten tutorial flags are marked as seen on every launch where this holds.
        if(ObscuredPrefs.GetInt("GameLv5_stage") >= 25)
        {
			ObscuredPrefs.SetBool ("tuto_play2", true);
			ObscuredPrefs.SetBool("tuto_skill", true);
			ObscuredPrefs.SetBool("tuto_stage2", true);
			ObscuredPrefs.SetBool("tuto_gamemap2", true);
			ObscuredPrefs.SetBool ("first_40", true);
			ObscuredPrefs.SetBool ("tuto_dungeon", true);
			ObscuredPrefs.SetBool("tuto_playdungeon1", true);
			ObscuredPrefs.SetBool("tuto_playdungeon2", true);
			ObscuredPrefs.SetBool("tuto_heroesdungeon", true);
			ObscuredPrefs.SetBool ("tuto_shopdungeon", true);
		}
	}

	void loadBegin()
	{
		StartCoroutine ("AsynchronousLoad");
	}

	void setPrefabs(){
		ObscuredPrefs.SetInt ("monstercount", 40);
		ObscuredPrefs.SetInt ("heroCount", 7);
		ObscuredPrefs.SetInt ("gamespeed", 1);
		ObscuredPrefs.SetBool("attack_hud_on", true);
		ObscuredPrefs.SetBool ("issound", true);
		ObscuredPrefs.SetBool ("ismusic", true);
		ObscuredPrefs.SetString ("sorthero_by", "newest");
		ObscuredPrefs.SetInt ("reivew_stage", 0);
		// One hero record is filled once; between the seven additions only id and takeIdx change,
		// so type, exp and the four gear slots keep the values set here.
		mHeroes.hero.ongame = false;

		mHeroes.hero.id = "noob_knight";
		mHeroes.hero.type = "Normal";
		mHeroes.hero.exp = 0;
		mHeroes.hero.weapon = "0";
		mHeroes.hero.shield = "0";
		mHeroes.hero.boots = "0";
		mHeroes.hero.ring = "0";
		mHeroes.hero.takeIdx = 0;
		mHeroes.PrefHeroList.Add(mHeroes.hero);
		mHeroes.hero.id = "noob_magition";
		mHeroes.hero.takeIdx = 1;
		mHeroes.PrefHeroList.Add(mHeroes.hero);
		mHeroes.hero.id = "noob_archer";
		mHeroes.hero.takeIdx = 2;
		mHeroes.PrefHeroList.Add(mHeroes.hero);
		mHeroes.hero.id = "noob_healer";
		mHeroes.hero.takeIdx = 3;
		mHeroes.PrefHeroList.Add(mHeroes.hero);
		mHeroes.hero.id = "ddongcat";
		mHeroes.hero.takeIdx = 4;
		mHeroes.PrefHeroList.Add(mHeroes.hero);
		mHeroes.hero.id = "theif";
		mHeroes.hero.takeIdx = 5;
		mHeroes.PrefHeroList.Add(mHeroes.hero);
		mHeroes.hero.id = "chemist";
		mHeroes.hero.takeIdx = 6;
		mHeroes.PrefHeroList.Add(mHeroes.hero);
		// Saves list positions 0 to 6 under the keys hero_1 to hero_7.
		for (int i = 0; i < 7; i++) {
			mHeroes.Save ("hero_" + (i + 1), i);
		}

		ObscuredPrefs.SetInt ("heromaxlevel", 40);
		ObscuredPrefs.SetInt ("overlvmax", 60);
		ObscuredPrefs.SetInt("GameLv0_stage", 1);
		
		ObscuredPrefs.SetInt("GameLv1_stage", 1);
		
		ObscuredPrefs.SetInt("GameLv2_stage", 1);
		
		ObscuredPrefs.SetInt("GameLv3_stage", 1);
		
		ObscuredPrefs.SetInt("GameLv4_stage", 1);
		
		// 특기창 --> 폭발러 $2000, 아이스맨 $2000, 고블린 $10000, 힐맨 $7500
		ObscuredPrefs.SetInt("BoommanGold",2000);
		ObscuredPrefs.SetInt("IcemanGold",2000);
		ObscuredPrefs.SetInt("GoblinGold",10000);
		ObscuredPrefs.SetInt("HealmanGold",7500);
		
		// Starting ability values, read back by AvilityControl under the same keys.
		ObscuredPrefs.SetFloat("BoommanAvility",0.01f);
		ObscuredPrefs.SetFloat("IcemanAvility",3.0f);
		ObscuredPrefs.SetFloat("GoblinAvility",0f);
		ObscuredPrefs.SetFloat("HealmanAvility",100f);

		ObscuredPrefs.SetFloat("BoommanSpawn",0.5f);
		ObscuredPrefs.SetFloat("IcemanSpawn",0.5f);
		ObscuredPrefs.SetFloat("GoblinSpawn",0f);
		ObscuredPrefs.SetFloat("GoblinluckySpawn",0f);
		ObscuredPrefs.SetFloat("HealmanSpawn",0f);

		
		// Four starting positions spread along x from -1 to 1 at the same z.
		ObscuredPrefs.SetVector3 ("heropos0", new Vector3 (-1f, 0f, 1f));
		ObscuredPrefs.SetVector3 ("heropos1", new Vector3 (-0.3f, 0f, 1f));
		ObscuredPrefs.SetVector3 ("heropos2", new Vector3 (0.3f, 0f, 1f));
		ObscuredPrefs.SetVector3 ("heropos3", new Vector3 (1f, 0f, 1f));
	}

	IEnumerator AsynchronousLoad()
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync("begin");
        while (!ao.isDone)
        {
            yield return null;
        }
    }
}
