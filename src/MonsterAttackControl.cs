/*
 * Runs a monster's attack loop. A coroutine started in Start picks the nearest living hero from
 * the controller's hero list and waits the attack interval. When that hero is in attack range, it
 * fires a pooled projectile set up through SendMessage. target_dic and target_close are scratch
 * collections rebuilt on each setTarget call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class MonsterAttackControl : MonoBehaviour
{
    Animator mAnimator;
    public HeroControl targetHero;
    /// <summary>
    /// How many of the nearest heroes setTarget collects; with 1 the target is the closest.
    /// </summary>
    private int targetCount = 1;
    /// <summary>
    /// Starts true, so the first loop pass only picks a target; setTarget clears it once a living
    /// hero is found.
    /// </summary>
    public bool targetEscape = true;
    public Dictionary<int, float> target_dic;
    public List<int> target_close;
    public List<HeroControl> heroList = new List<HeroControl>();
    public MonsterControl mMonster;

    void Start()
    {
        if (GameController.instance != null)
        {
            target_dic = new Dictionary<int, float>();
            target_close = new List<int>();
            mAnimator = GetComponent<Animator>();
            // Holds the controller's list itself, not a copy, so heroes added or removed there are
            // seen here.
            heroList = GameController.instance.heroList;
            StartCoroutine("FindTargetHeroAttack");
        }
    }
    private void OnDestroy()
    {
        mAnimator = null;
        targetHero = null;
        target_dic = null;
        target_close = null;
        heroList = null;
        mMonster = null;
    }

    float getDistance(Vector3 pos)
    {
        return Vector3.Distance(transform.position, pos);
    }

    IEnumerator FindTargetHeroAttack()
    {        
        while (true)
        {
            // With a target in range, one pass waits the attack interval, attacks, then waits
            // again at the bottom, so attacks come at most once every two intervals.
            if (!targetEscape && targetHero)
            {
                if (targetHero.isDead)
                {
                    setTarget();
                }
                else if (getDistance(targetHero.transform.position) <= mMonster.getAtkRange())
                {
                    mAnimator.SetBool("ready", true);
                    yield return new WaitForSeconds(mMonster.getAtkSpeed());
                    AttackHero();
                }
            }
            // Retargets on every pass, so a closer hero takes over as the target.
            setTarget();
            mAnimator.SetBool("ready", false);
            yield return new WaitForSeconds(mMonster.getAtkSpeed());
        }
    }

    void setTarget()
    {
        target_dic.Clear();
        target_close.Clear();
        for (int i = 0; i < heroList.Count; i++)
        {
            float TargetDistance = getDistance(heroList[i].transform.position);
            if (!heroList[i].isDead)
            {
                target_dic.Add(i, TargetDistance);
            }
        }
        if (target_dic.Count != 0)
        {
            // Example: living heroes 0 and 1 at distances 3 and 1.5 order as 1, 0; target_close
            // becomes [1] and heroList[1] is the target. With no living hero the target becomes
            // null.
            var target_closed = target_dic.OrderBy(x => x.Value);
            if (target_closed.Count() >= 2)
            {
                for (int i = 0; i < target_closed.Count(); i++)
                {
                    if (i == targetCount)
                    {
                        break;
                    }
                    else
                    {
                        target_close.Add(target_closed.ElementAt(i).Key);
                    }
                }
            }
            else
            {
                target_close.Add(target_closed.ElementAt(0).Key);
            }

            foreach (int item in target_close)
            {
                if (item < heroList.Count)
                {
                    targetHero = heroList[item];
                }
            }
            targetEscape = false;
        }
        else
        {
            targetHero = null;
        }
        
    }

    public void AttackHero()
    {
        // Rechecks range, because the hero may have moved during the wait.
        if (getDistance(targetHero.transform.position) > mMonster.getAtkRange())
        {
            return;
        }
        mAnimator.SetTrigger("attack");
        GameObject monsterAttack = ObjectPool.Instantiate(string.Format("MonsterAttack/{0}",mMonster.id), string.Format("MonsterAttack/{0}", mMonster.id), null, transform.position + new Vector3(0,0,10));
        // Damage is the monster's minimum attack times its level. SendMessage runs Shoot at once,
        // so the scale set below replaces any scale Shoot chose.
        monsterAttack.SendMessage("setDmg",mMonster.getMinAtk() * mMonster.level);
        monsterAttack.SendMessage("Shoot",targetHero.transform);
        if (targetHero.transform.position.x > transform.position.x)
        {
            monsterAttack.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            monsterAttack.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
    }
}
