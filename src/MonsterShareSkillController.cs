/*
 * Holds a heal amount shared by all monsters. monsterHealing, run as a coroutine, heals each
 * living monster below its initial HP by HealMob once per second. It stops and clears healStarted
 * once HealMob is zero or less.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterShareSkillController : MonoBehaviour
{
    public static MonsterShareSkillController instance;
    public int HealMob;
    public bool healStarted = false;
    private void Start()
    {
        instance = this;
    }

    private void OnDestroy() 
    {
        instance = null;
    }

    IEnumerator monsterHealing()
    {
        while(true)
        {
            // The amount is checked before each pass, so a change takes effect on the next second.
            // A negative amount is set to 0 before stopping.
            if(HealMob <= 0)
            {
                HealMob = 0;
                healStarted = false;
                break;
            }
            
            for (var i = 0; i < GameController.instance.monsterList.Count; i++)
            {
                // Dead monsters (HP 0 or less) and monsters already at initial HP are skipped.
                if (GameController.instance.monsterList[i].getHp() > 0 && GameController.instance.monsterList[i].getHp() < GameController.instance.monsterList[i].getInitHp())
                {
                    GameController.instance.monsterList[i].HealMonster(HealMob);
                }
            }
            yield return new WaitForSeconds(1f); 
        }
    }
}
