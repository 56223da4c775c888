/*
 * Spawns a pooled monster from parallel stat lists and registers it with the game controller. The
 * lists are indexed together by num, so each one must hold an entry at that index.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossSummonControl : MonoBehaviour
{
    public GameObject summonMob;
    public List<string> summonNames;
    public List<string> summonType;
    public List<long> summonHp;
    public List<float> summonArmor;
    public List<float> summonMoveSpeed;
    public List<int> summonGold;
    public List<int> summonExp;
    public List<int> summonAtk;
    public List<float> summonAtkRange;
    public List<float> summonAtkSpeed;

    public void summonMonsters(int num, Vector3 pos)
    {
        summonMob = ObjectPool.Instantiate(string.Format("Monster/{0}", summonNames[num]), summonNames[num]
            , GameController.instance.inintMobsObj, pos);
        summonMob.GetComponent<MonsterControl>().id = summonNames[num];
        summonMob.GetComponent<MonsterControl>().type = summonType[num];
        //몬스터 레벨은 임시로 1로 세팅하기.
        summonMob.GetComponent<MonsterControl>().level = 1;
        // Current and initial HP get the same value, so the summon starts at full health.
        summonMob.GetComponent<MonsterControl>().setHp(summonHp[num]);
        summonMob.GetComponent<MonsterControl>().setInitHp(summonHp[num]);
        summonMob.GetComponent<MonsterControl>().setArmor(summonArmor[num]);
        summonMob.GetComponent<MonsterControl>().setGold(summonGold[num]);
        summonMob.GetComponent<MonsterControl>().setExp(summonExp[num]);
        summonMob.GetComponent<MonsterControl>().setMoveSpeed(summonMoveSpeed[num]);

        // Attack stats are applied only to archer and boss types; other types get none of these
        // set here.
        if (summonType[num].Equals("archer")|| summonType[num].Equals("boss"))
        {
            summonMob.GetComponent<MonsterControl>().setMinAtk(summonAtk[num]);
            summonMob.GetComponent<MonsterControl>().setAtkRange(summonAtkRange[num]);
            summonMob.GetComponent<MonsterControl>().setAtkSpeed(summonAtkSpeed[num]);
        }
        // Summons left of x 0 are mirrored horizontally.
        if (pos.x < 0)
        {
            summonMob.gameObject.transform.localScale = new Vector3(-1, 1, 1);
        }
        // Adding the monster to monsterList makes it visible to hero targeting, which scans that
        // list.
        GameController.instance.monsterList.Add(summonMob.GetComponent<MonsterControl>());
        GameController.instance.index++;
        GameController.instance.setMonstersCount();
    }

    /// <summary>
    /// Drops every list and object reference; summonMonsters will throw after this until the lists
    /// are set again.
    /// </summary>
    public void forGC()
    {
        summonMob = null;
        summonNames = null;
        summonType = null;
        summonHp = null;
        summonArmor = null;
        summonMoveSpeed = null;
        summonGold = null;
        summonExp = null;
        summonAtk = null;
        summonAtkRange = null;
        summonAtkSpeed = null;
    }
}
