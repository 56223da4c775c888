/*
 * Stores heroes as Base64 BinaryFormatter blobs in ObscuredPrefs, one per key, and rebuilds the
 * party from them. Load decodes a key and keeps in-game heroes in PrefHeroList, with their keys in
 * heroKeys. Save writes one list entry back. LoadMyHero instantiates each listed hero's prefab at
 * its slot and copies the saved data onto its components.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;
public class MyHeroes : MonoBehaviour
{
    /// <summary>
    /// Serializable is required for BinaryFormatter to write this struct.
    /// </summary>
    [System.Serializable]
    public struct HeroInfo
    {
        public int takeIdx;
        public bool ongame;
        public int onGameidx;
        public string id;
        public string type;
        public int exp;
        public string weapon;
        public string shield;
        public string boots;
        public string ring;
    }

    public List<string> heroKeys = new List<string>();

    public List<HeroInfo> PrefHeroList = new List<HeroInfo>();
    /// <summary>
    /// Holds the last hero decoded by Load, even one that was not added to the list.
    /// </summary>
    public HeroInfo hero = new HeroInfo();

    public void Save(string key, int index)
    {
        BinaryFormatter bf = new BinaryFormatter();

        MemoryStream ms = new MemoryStream();

        // index must be a valid position in PrefHeroList.
        bf.Serialize(ms, PrefHeroList[index]);

        ObscuredPrefs.SetString(key, System.Convert.ToBase64String(ms.GetBuffer()));
    }

    public void Load(string key)
    {
        string tempString = ObscuredPrefs.GetString(key);
        // A missing key comes back empty and is skipped.
        if (!string.IsNullOrEmpty(tempString))
        {
            BinaryFormatter bf = new BinaryFormatter();

            MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(tempString));

            hero = (HeroInfo)bf.Deserialize(ms);

            if (hero.ongame)
            {
                // Adding both here keeps heroKeys[i] paired with PrefHeroList[i]. Loading the same
                // key twice adds the hero twice.
                PrefHeroList.Add(hero);
                heroKeys.Add(key); //추가된 영웅만 키값 추가
            }
        }
    }

    public List<HeroControl> LoadMyHero(Transform[] heroPoint)
    {
        int index;

        List<HeroControl> list = new List<HeroControl>();

        for (int i = 0; i < PrefHeroList.Count; i++)
        {
            string id = PrefHeroList[i].id;
            string type = PrefHeroList[i].type;
            index = PrefHeroList[i].onGameidx;

            // The prefab path is Hero/{type}/{id} under a Resources folder.
            GameObject newHero = Resources.Load(string.Format("Hero/{0}/{1}", type, id)) as GameObject;
            // onGameidx picks the spawn point, so it must be a valid index into heroPoint.
            GameObject obj = GameObject.Instantiate(newHero, heroPoint[index].position, Quaternion.identity);
            obj.name = id;

            // Earlier heroes draw on top: with 3 heroes the sorting orders are 3, 2 and 1.
            obj.GetComponent<SpriteRenderer>().sortingOrder = PrefHeroList.Count - i;
            obj.GetComponent<HeroControl>().listIdx = i;
            obj.GetComponent<HeroControl>().index = index;
            obj.GetComponent<HeroControl>().id = id;
            obj.GetComponent<HeroControl>().setExp(PrefHeroList[i].exp);
            obj.GetComponent<ItemControl>().weapon.id = PrefHeroList[i].weapon;
            obj.GetComponent<ItemControl>().shield.id = PrefHeroList[i].shield;
            obj.GetComponent<ItemControl>().boots.id = PrefHeroList[i].boots;
            obj.GetComponent<ItemControl>().ring.id = PrefHeroList[i].ring;
            obj.GetComponent<HeroControl>().takeIdx = PrefHeroList[i].takeIdx;

            list.Add(obj.GetComponent<HeroControl>());
        }

        return list;
    }
}
