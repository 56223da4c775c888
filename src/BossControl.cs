/*
 * Runs the boss's basic attack loop. Start launches it only if GameController.instance exists.
 * Every getAtkSpeed() seconds it picks the target again, and if a hero was found, the boss has hp
 * left and is not stunned, it fires the attack trigger and deals damage drawn by Random.Range from
 * the monster's attack bounds. The target is reset before each pick, so none is carried from one
 * attack to the next.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 보스의 기본 공격: 사거리 안의 가장 가까운 살아있는 영웅을 공격한다. MonsterAttackControl 의 보스판.
/// BossSkillControl 이 스킬을 쓰는 동안 FindTargetHeroAttack 을 멈추고 다시 시작한다.
/// </summary>
public class BossControl : MonoBehaviour
{
    public MonsterControl mMonster;
    public MonsterDamaged mMobDamaged;
    public Animator mAnimator;
    HeroControl targetHero;
    //분노 상태에서는 "skill1_attack"
    public string attackAnim = "attack";

    void Start()
    {
        if (GameController.instance != null)
        {
            // Starting by name lets StopCoroutine("FindTargetHeroAttack") end it; a coroutine
            // started from an IEnumerator can't be stopped by its name.
            StartCoroutine("FindTargetHeroAttack");
        }
    }

    private void OnDestroy()
    {
        mMonster = null;
        mMobDamaged = null;
        mAnimator = null;
        targetHero = null;
    }

    IEnumerator FindTargetHeroAttack()
    {
        while (true)
        {
            setTarget();
            if (targetHero && mMonster.getHp() > 0 && !mMobDamaged.isStun)
            {
                mAnimator.SetTrigger(attackAnim);
                targetHero.Damaged(Random.Range(mMonster.getMinAtk(), mMonster.getMaxAtk() + 1));
            }
            yield return new WaitForSeconds(mMonster.getAtkSpeed());
        }
    }

    void setTarget()
    {
        targetHero = null;
        float closest = mMonster.getAtkRange();
        foreach (HeroControl hero in GameController.instance.heroList)
        {
            float distance = Vector3.Distance(transform.position, hero.transform.position);
            if (!hero.isDead && distance <= closest)
            {
                closest = distance;
                targetHero = hero;
            }
        }
    }
}
