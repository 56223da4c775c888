/*
 * Spawns a random minion where the summoner stands. summonMonster picks one index and reads the
 * same slot from each parallel list, sets the new MonsterControl's id, type, stats and level 1,
 * and copies the summoner's MonsterMove idx. It then registers the minion with GameController and
 * refreshes the monster count on screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterSummonControl : MonoBehaviour
{

	public MonsterMove mMove;

	/// <summary>
	/// summonType, summonHp, summonArmor, summonMoveSpeed, summonGold and summonExp are indexed in
	/// step with this list, so each must be at least as long.
	/// </summary>
	public List<string> summonNames;

	public List<string> summonType;

	public List<long> summonHp;

	public List<float> summonArmor;

	public List<float> summonMoveSpeed;

	public List<int> summonGold;

	public List<int> summonExp;

	public void summonMonster ()
	{
		// Int overload, so randIdx runs from 0 to Count − 1; an empty list gives 0 and the index
		// lookup below throws.
		int             randIdx = Random.Range (0, summonNames.Count);
		GameObject mob     = ObjectPool.Instantiate (string.Format("Monster/{0}", summonNames[randIdx]), summonNames[randIdx], GameController.instance.inintMobsObj, transform.position);
		mob.GetComponent<MonsterControl> ().id           = summonNames [randIdx];
		mob.GetComponent<MonsterControl> ().type         = summonType [randIdx];
		mob.GetComponent<MonsterControl> ().level        = 1;
		mob.GetComponent<MonsterControl> ().setHp (summonHp [randIdx]);
		mob.GetComponent<MonsterControl> ().setInitHp (summonHp [randIdx]);
		mob.GetComponent<MonsterControl> ().setArmor (summonArmor [randIdx]);
		mob.GetComponent<MonsterControl> ().setGold (summonGold [randIdx]);
		mob.GetComponent<MonsterControl> ().setExp (summonExp [randIdx]);
		mob.GetComponent<MonsterControl> ().setMoveSpeed (summonMoveSpeed [randIdx]);
		mob.GetComponent<MonsterMove>().idx = mMove.idx;
		GameController.instance.monsterList.Add (mob.GetComponent<MonsterControl> ());
		GameController.instance.index++;
		// Shows the live count over the total, e.g. "12/40".
		GameController.instance.myCanvs.mobCount.text = string.Format("{0}/{1}",GameController.instance.monsterList.Count.ToString(), GameController.instance.allMonsterCnt);
	}

	void OnDestroy () {
		mMove = null;
	}
}
