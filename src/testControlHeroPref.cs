using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
/// <summary>
/// Inspector debug tool: loads saved progress into fields and acts when a flag is ticked in the
/// editor.
/// </summary>
public class testControlHeroPref : MonoBehaviour
{

    public List<MyHeroes.HeroInfo> PrefHeroList = new List<MyHeroes.HeroInfo>();
    public long gold, cri;
    public bool saveData, addnewHero, deleteAll, delete;
    public int herocount;
    public string hero_key;
    public List<string> heroKeys = new List<string>(); 
    public MyHeroes.HeroInfo hero = new MyHeroes.HeroInfo ();
    public Items mItem;
    
    public int gameLv0, gameLv1, gameLv2, gameLv3, gameLv4, gameLv5, maxGameLv;
    
    void Start ()
    {
        gold = ObscuredPrefs.GetLong("lgold");
        cri = ObscuredPrefs.GetLong ("lcristal");

        herocount = ObscuredPrefs.GetInt ("heroCount");
        // Keys are numbered from 1, so with 3 heroes saved the next new key is hero_4.
        hero_key = "hero_" + (herocount + 1);
        for (int i = 0; i < herocount; i++)
        {
            heroKeys.Add ("hero_" + (i + 1));
            Load ("hero_" + (i+1));
        }

        gameLv0 = ObscuredPrefs.GetInt("GameLv0_stage");
        gameLv1 = ObscuredPrefs.GetInt("GameLv1_stage");
        gameLv2 = ObscuredPrefs.GetInt("GameLv2_stage");
        gameLv3 = ObscuredPrefs.GetInt("GameLv3_stage");
        gameLv4 = ObscuredPrefs.GetInt("GameLv4_stage");
        gameLv5 = ObscuredPrefs.GetInt("GameLv5_stage");
        maxGameLv = ObscuredPrefs.GetInt("maxGameLv");

	}
	
	// Update is called once per frame
	void Update ()
    {
		if (saveData)
        {
            Debug.Log ("saved");
            // Each flag is cleared before acting so the action runs once per tick of the box.
            saveData = false;
           
            saveHeroes ();
            mItem.saveItems();
        }
		    
        if (addnewHero)
        {
            Debug.Log ("added");
            addnewHero = false;
            addHeroes ();
            hero_key = "hero_" + (herocount + 1);
        }
        if (delete)
        {
            delete = false;
            // Removes the last hero, the one the lowered count leaves out, if there is one;
            // hero_key then names the next unused key again.
            if (herocount > 0)
            {
                hero_key = "hero_" + herocount;
                Debug.Log ("delete " + hero_key);
                herocount--;
                ObscuredPrefs.SetInt ("heroCount", herocount);
                DeleteHeroes (hero_key);
            }
        }
        if (deleteAll)
        {
            deleteAll = false;
            DeleteAllHeroes ();
        }
	}

    void saveHeroes()
    {
        // PrefHeroList and heroKeys stay in step; a key whose data was empty at load is in neither
        // and is not written.
        for (int i = 0; i < PrefHeroList.Count; i++)
        {
            BinaryFormatter binary = new BinaryFormatter ();
            MemoryStream memoryStream = new MemoryStream ();
            binary.Serialize (memoryStream, PrefHeroList[i]);
            // GetBuffer returns the whole internal buffer, which may include unused trailing bytes
            // beyond the written length.
            ObscuredPrefs.SetString (heroKeys[i],Convert.ToBase64String(memoryStream.GetBuffer()));
        }
        ObscuredPrefs.SetInt ("heroCount", this.herocount);
        ObscuredPrefs.SetLong("lgold", gold);
        ObscuredPrefs.SetLong("lcristal", cri);
        ObscuredPrefs.SetInt("GameLv0_stage", gameLv0);
        ObscuredPrefs.SetInt("GameLv1_stage", gameLv1);
        ObscuredPrefs.SetInt("GameLv2_stage", gameLv2);
        ObscuredPrefs.SetInt("GameLv3_stage", gameLv3);
        ObscuredPrefs.SetInt("GameLv4_stage", gameLv4);
        ObscuredPrefs.SetInt("GameLv5_stage", gameLv5);
        ObscuredPrefs.SetInt("maxGameLv", maxGameLv);
    }

    void addHeroes()
    {
        herocount++;
        // Adds the shared hero object, then gives the field a new one, so no instance is stored
        // twice.
        PrefHeroList.Add (hero);
        heroKeys.Add (hero_key);
        hero = new MyHeroes.HeroInfo ();
    }

    void DeleteHeroes(string key)
    {
        ObscuredPrefs.DeleteKey (key);
        int idx = heroKeys.IndexOf (key);
        if (idx >= 0)
        {
            heroKeys.RemoveAt (idx);
            PrefHeroList.RemoveAt (idx);
        }
    }

    void DeleteAllHeroes()
    {
        // Wipes every saved preference, not only hero entries.
        ObscuredPrefs.DeleteAll ();
    }

    public void Load(string key)
    {
        string data = ObscuredPrefs.GetString (key);
        // Missing or empty data is skipped without adding a placeholder, and its key leaves
        // heroKeys, so both lists stay in step.
        if (!String.IsNullOrEmpty (data))
        {
            BinaryFormatter binary = new BinaryFormatter ();
            MemoryStream memoryStream = new MemoryStream (Convert.FromBase64String (data));
            hero = (MyHeroes.HeroInfo)binary.Deserialize (memoryStream);
            PrefHeroList.Add (hero);
            hero = new MyHeroes.HeroInfo ();
        }
        else
        {
            heroKeys.Remove (key);
        }
    }

}
