/*
 * Periodically picks which monsters a hero attacks. A coroutine started in Start loops forever: it
 * checks the current target's health and range, rebuilds the ordered list of monster indexes in
 * range, and waits a delay derived from the hero's attack speed. mainTarget is static and shared
 * by every instance, and it is cleared when any instance is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FindEnemy : MonoBehaviour
{
    public HeroControl heroInfo;
    public HeroMove heroMove;
    private float atkSpeed;

    public SpriteRenderer range;

    public MonsterControl target;
    public Dictionary<int, float> target_dic;
    public List<int> target_close;

    public string attackTrigger = "attack";

    //전역변수 타겟.
    public static MonsterControl mainTarget = null;

    public bool targetEscape = true;

    private void OnDestroy()
    {
        mainTarget = null;
        heroInfo = null;
        heroMove = null;
        range = null;
        target = null;
        target_dic = null;
        target_close = null;
        attackTrigger = null;
    }

    void Start()
    {
        // Without a controller, the lists stay null and no search starts.
        if (GameController.instance != null)
        {

            target_dic = new Dictionary<int, float>();
            target_close = new List<int>();
            target_dic.Clear();
            StartCoroutine("FindTargetMonsterAttack");
        }
    }

    float getDistance(Vector3 pos)
    {
        return Vector3.Distance(transform.position, pos);
    }
    IEnumerator FindTargetMonsterAttack()
    {
        while (true)
        {
            if (!targetEscape && target)
            {
                if (target.getHp() <= 0)
                {
                    setTarget();

                }
                else
                {
                    heroMove.SetAnimation(HeroMove.Status.Attack);
                }

                // Leaving attack range sets targetEscape, which skips these checks until setTarget
                // finds something in range.
                if (target && getDistance(target.transform.position) > heroInfo.getAtkRange())
                {
                    targetEscape = true;
                }
            }
            setTarget();
            atkSpeed = heroInfo.Calc(heroInfo.atkSpeed, heroInfo.atkSpeed, heroInfo.additionAtkSpeed, heroInfo.atkSpeedPercent);
            // Zero or negative speeds map to fixed short waits of 0.01, 0.08 or 0.1 s; a positive
            // value is used as the wait in seconds, so 0.7 waits 0.7 s.
            if (atkSpeed <= -5)
            {
                yield return new WaitForSeconds(0.01f);
            }
            else if (atkSpeed > -5 && atkSpeed <= -1)
            {
                yield return new WaitForSeconds(0.08f);
            }
            else if (atkSpeed > -1 && atkSpeed <= 0)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                yield return new WaitForSeconds(atkSpeed);
            }
        }
    }

    void setTarget()
    {
        target_dic.Clear();
        target_close.Clear();

        float distance;
        for (int i = 0; i < GameController.instance.monsterList.Count; i++)
        {
            distance = getDistance(GameController.instance.monsterList[i].transform.position);
            if (GameController.instance.monsterList[i].type.Equals("boss"))
            {
                // Bosses count as 0.5 closer, so a boss 2.0 away is in range when atkRange is 1.5,
                // because 1.5 is within 1.5 plus the 0.1 margin.
                distance = distance - 0.5f;
            }
            if (distance <= (heroInfo.getAtkRange() + 0.1f) && GameController.instance.monsterList[i].getHp() > 0)
            {

                // 기존 타겟이 있으면 우선 공격
                if (mainTarget && mainTarget.Equals(GameController.instance.monsterList[i])) {
                    // Distance 0 sorts the shared main target first.
                    target_dic.Add(i, 0f);
                }
                // 아니면 거리에 따름
                else
                {
                    target_dic.Add(i, distance);
                }
            }
        }

        if (target_dic.Count != 0)
        {
            var list = from entry in target_dic orderby entry.Value ascending select entry;

            if (list.Count() >= 2)
            {
                // Keeps the nearest getTarget() entries: distances 1.2, 0.8 and 1.5 at indexes 0,
                // 1 and 2, with getTarget() 2, give [1, 0].
                for (int i = 0; i < list.Count(); i++)
                {
                    if (i == heroInfo.getTarget())
                        break;
                    target_close.Add(list.ElementAt(i).Key);
                }
            }
            else
            {
                target_close.Add(list.ElementAt(0).Key);
            }
            heroInfo.mAnimator.SetTrigger(attackTrigger);
            targetEscape = false;
        }
        else
        {
            // With nothing in range, no animation is triggered and target is cleared.
            target = null;
        }
    }

    public void setRange(float atkRange)
    {
        // The range sprite is drawn 0.3 smaller than the range, so a range of 2 gives 1.7.
        range.transform.localScale = new Vector3(atkRange - 0.3f, atkRange - 0.3f, 0);
    }
}
