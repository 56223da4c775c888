/*
 * Runs a boss's special attacks as coroutines started by name. Start launches the routine whose
 * name equals the monster's id. That routine either starts helper coroutines for each skill or
 * rolls a random skill about once a second. Skills that run side by side share skillTime: a
 * casting skill saves the other entries, sets them to 999 so the per-second counters cannot reach
 * them, and restores them after the cast. Nearly every cast stops the boss's FindTargetHeroAttack
 * coroutine and restarts it at the end, and many casts check mMobDamaged.isStun before releasing
 * damage.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossSkillControl : MonoBehaviour
{
    public BossControl mBoss;
    public MonsterControl mMonster;
    public MonsterDamaged mMobDamaged;
    public BossSummonControl mSummon;

    public Animator mAnimator;
    /// <summary>
    /// Animator bool parameter names for this boss's skills, read by index. Which index belongs to
    /// which skill differs per boss routine, and resetInfo clears all of them.
    /// </summary>
    public List<string> skillList;
    /// <summary>
    /// Per-boss scene objects used by index as range indicators, aura effects or summon spawn
    /// points; boss_satanegg also moves the first four of them.
    /// </summary>
    public List<GameObject> SkillEffect;
    /// <summary>
    /// Per-skill cast intervals in seconds, compared against counters that tick once per one-second
    /// loop pass. A casting skill writes 999 into the other entries so they cannot fire mid-cast,
    /// then writes the saved values back.
    /// </summary>
    public List<int> skillTime;
    
    /// <summary>
    /// Raised by OnTriggerEnter2D and spent in steps of 100 by boss_satanegg; Start zeroes it.
    /// </summary>
    public int bossHitCount;
    /// <summary>
    /// Kept on the component rather than in the coroutine because each punch stops and restarts
    /// boss_grimac, which would lose a local flag.
    /// </summary>
    bool grimacRaged;

    private void Start()
    {
        // Skills run only while a GameController exists. StartCoroutine with a string starts the
        // method of that name, so mMonster.id picks the boss routine, and starting by name is what
        // lets the routines later stop each other with StopCoroutine(string).
        if (GameController.instance != null)
        {
            bossHitCount = 0;
            StartCoroutine(mMonster.id);
        }
            
    }
    
    private void OnDestroy()
    {
        mBoss = null;
        mMonster = null;
        mMobDamaged = null;

        // forGC runs on the summon controller before its reference is dropped; the other fields
        // are only cleared.
        if (mSummon != null)
        {
            mSummon.forGC();
        }
        mSummon = null;
        mAnimator = null;
        skillList = null;
        SkillEffect = null;
        skillTime = null;
    }

    /// <summary>
    /// Waits timeLimit one-second steps: with 30 it yields thirty WaitForSeconds(1) and ends, and
    /// with zero or a negative value it ends at once. boss_grimac waits on it to time the rage.
    /// </summary>
    IEnumerator Timer(int timeLimit)
    {
        int time = 0;

        while (true)
        {
            if (time >= timeLimit)
            {
                break;
            }

            time++;

            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator boss_grimac()
    {
        // The rage threshold is half of the initial HP, so it stays the same each time a punch
        // restarts this routine. The attack values read here are the ones written back when the
        // rage ends.
        long originHp = mMonster.getInitHp() / 2;
        int oriMinAtk = mMonster.getMinAtk();
        int oriMaxAtk = mMonster.getMaxAtk();
        float oriAtkSpeed = mMonster.getAtkSpeed();
        float oriRange = mMonster.getAtkRange();

        // Each run of boss_grimac starts one punch timer; the punch stops this routine and starts
        // it again when it finishes, which chains punch after punch.
        StartCoroutine("grimacEarthPunch");
        while (true)
        {
            if (!grimacRaged && mMonster.getHp() <= originHp)
            {
                // The pending punch is cancelled so it cannot stop this routine during the
                // 30-second rage, and its animation flag and indicator are switched off.
                StopCoroutine("grimacEarthPunch");
                mAnimator.SetBool(skillList[1], false);
                SkillEffect[1].SetActive(false);
                SkillEffect[0].SetActive(true);

                MakeEffect(string.Format("Sound/Monster/{0}_rage", mMonster.id), transform.position);
                mAnimator.SetBool(skillList[0], true);
                mBoss.attackAnim = "skill1_attack";
                grimacRaged = true;
                // Rage lasts 30s: three times attack, attack speed 1 and range 1.5, then the
                // captured values come back. Rage happens once: the loop breaks, and the watcher
                // that each punch restarts does not rage again.
                mMonster.setAtkSpeed(1f);
                mMonster.setMinAtk(oriMinAtk * 3);
                mMonster.setMaxAtk(oriMaxAtk * 3);
                mMonster.setAtkRange(1.5f);
                // Blocks on the Timer coroutine, thirty one-second steps, before the original
                // stats come back.
                yield return StartCoroutine("Timer", 30);
                mAnimator.SetBool(skillList[0], false);
                mBoss.attackAnim = "attack";
                // A fresh punch timer resumes the cycle, and the break below ends this routine;
                // the next punch starts a new boss_grimac.
                StartCoroutine("grimacEarthPunch");
                mMonster.setAtkSpeed(oriAtkSpeed);
                mMonster.setMinAtk(oriMinAtk);
                mMonster.setMaxAtk(oriMaxAtk);
                mMonster.setAtkRange(oriRange);
                SkillEffect[0].SetActive(false);
                break;
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator grimacEarthPunch()
    {
        while (true)
        {
            // The int overload of Random.Range excludes its upper bound, so with skillTime[0] = 20
            // the wait is a whole number from 20 to 29 seconds.
            float limit = UnityEngine.Random.Range(skillTime[0],skillTime[0]+10);
            yield return new WaitForSeconds(limit);
            // Normal attacks and the rage watcher are stopped for the windup; stopping boss_grimac
            // by name works because it was started by name.
            mBoss.StopCoroutine("FindTargetHeroAttack");
            StopCoroutine("boss_grimac");
            mAnimator.SetBool(skillList[1], true);
            SkillEffect[1].SetActive(true);
            // Blocks until the indicator has finished growing or the boss is stunned; its final
            // scale becomes the range passed to the punch prefab.
            yield return StartCoroutine("sizeUpSkillRange", SkillEffect[1]);
            mAnimator.SetBool(skillList[1], false);
            SkillEffect[1].SetActive(false);

            // A stunned boss shows the windup but releases no punch, no sound and no map shake.
            if (!mMobDamaged.isStun)
            {
                UnityEngine.Object prefabs = Resources.Load("BossSkill/grimacPunch");
                GameObject skill = Instantiate(prefabs, transform.position, Quaternion.identity) as GameObject;
                skill.GetComponent<BossSkills>().setRange(SkillEffect[1].transform.localScale);
                MakeEffect(string.Format("Sound/Monster/{0}_skill2", mMonster.id), transform.position);
                mAnimator.SetTrigger("skill2_attack");
                GameController.instance.StartCoroutine("ShakeMap", 1f);
            }

            mBoss.StartCoroutine("FindTargetHeroAttack");
            // Restarting boss_grimac also starts the next punch timer, so this routine just ends
            // with the break.
            StartCoroutine("boss_grimac");
            break;
        }
    }
    IEnumerator boss_skeleton()
    {
        // Heal and the half-HP summon run alongside this loop; the three routines share
        // skillTime[0] and skillTime[1] to keep their casts apart.
        StartCoroutine("boss_skeletonHeal");
        StartCoroutine("boss_skeletonSummonDeaths");
        int nAttacked = 0;
        int maxSummonTime = 10;
        int summonTime = 0;
        long skillHp = mMonster.getInitHp() / 2;

        while (true)
        {
            nAttacked++;
            // nAttacked rises once per one-second pass, so with skillTime[0] = 15 the summon comes
            // about every 15 seconds, up to ten completed casts. While the heal holds skillTime[0]
            // at 999 the count keeps rising, so a summon can fire on the first pass after the heal
            // ends.
            if (nAttacked >= skillTime[0] && maxSummonTime > summonTime)
            {
                int skill1_time = skillTime[1];
                // Parks the heal timer for the whole cast; the saved value is written back at the
                // end.
                skillTime[1] = 999;
                
                MakeEffect(string.Format("Sound/Monster/{0}_skill1", mMonster.id), transform.position);
                mAnimator.SetBool(skillList[0], true);
                SkillEffect[0].SetActive(true);

                //체력 절반 이하면 소환 BreakOff
                if (mMonster.getHp() > skillHp)
                {
                    // While HP is above half, the half-HP watcher is paused for the cast and
                    // restarted after it under the same test.
                    StopCoroutine("boss_skeletonSummonDeaths");
                }

                mBoss.StopCoroutine("FindTargetHeroAttack");
                // Five-second windup with normal attacks stopped.
                yield return new WaitForSeconds(5f);

                //스킬시전 중 처치될 경우 못 뿌리게
                if (!mMobDamaged.isStun)
                {
                    // Ten summons per cast at random spots from generateRandomPos. A stunned boss
                    // spawns none, and that cast does not count toward the ten-cast limit.
                    for (int i = 0; i < 10; i++)
                    {
                        mSummon.summonMonsters(0,generateRandomPos());
                    }
                    summonTime++;
                }

                SkillEffect[0].SetActive(false);
                nAttacked = 0;
                mAnimator.SetBool(skillList[0], false);
                mBoss.StartCoroutine("FindTargetHeroAttack");

                //체력 절반 이하면 소환 BreakOff
                if (mMonster.getHp() > skillHp) {
                    StartCoroutine("boss_skeletonSummonDeaths");
                }

                skillTime[1] = skill1_time;
            }
            yield return new WaitForSeconds(1.0f);
        }
    }
    IEnumerator boss_skeletonHeal()
    {
        int time = 0;
        long skillHp = mMonster.getInitHp() / 2;
        // heal and skillDmg grow after each cast: 200000 and 1000 on the first, 220000 and 1200 on
        // the second, 240000 and 1400 on the third.
        int heal = 200000;
        int skillDmg = 1000;

        //HealSkill Start
        while (true)
        {
            time++;
            // time rises once per second and keeps rising while the summon holds this entry at
            // 999, so the heal can fire right after a summon ends.
            if (time >= skillTime[1])
            {
                int skill0_time = skillTime[0];
                skillTime[0] = 999;
                mAnimator.SetBool(skillList[1], true);
                SkillEffect[1].SetActive(true);
                mBoss.StopCoroutine("FindTargetHeroAttack");

                //체력 절반 이하면 소환 BreakOff
                if (mMonster.getHp() > skillHp)
                {
                    StopCoroutine("boss_skeletonSummonDeaths");
                }
                yield return new WaitForSeconds(2.0f);
                // Up to ten pulses three seconds apart, so a full cast lasts about 32 seconds with
                // the windup. Each pulse heals the boss, refreshes the boss HP bar and damages
                // every hero in heroList by skillDmg; a stun or zero HP ends the pulses early.
                for (int i = 0; i < 10; i++)
                {
                    //스킬시전 중 처치될 경우 못 뿌리게
                    if (mMobDamaged.isStun || mMonster.getHp() <= 0)
                    {
                        break;
                    }

                    GameObject prefab = Resources.Load("HudTextUI") as GameObject;
                    GameObject hudtext = Instantiate(prefab,
                        transform.position, Quaternion.identity);
                    hudtext.transform.SetParent(GameObject.Find("Canvas").GetComponent<Canvas>().transform);
                    hudtext.GetComponent<HudTextUI>().setAnimationSpeed(0.2f);
                    hudtext.GetComponent<HudTextUI>().SetHudText(
                        string.Format("+{0}hp", heal),
                        new Color(0, 255, 0, 255), 25);

                    mMonster.addHp(heal);
                    GameController.instance.bossInfo.setBossHp(
                        mMonster.getHp(),
                        mMonster.getInitHp());

                    for (int count = 0; count < GameController.instance.heroList.Count; count++)
                    {
                        GameController.instance.heroList[count].Damaged(skillDmg);
                    }

                    // Sound plays on pulses 0, 2, 4, 6 and 8, five times in a full cast.
                    if (i % 2 == 0)
                    {
                        MakeEffect(string.Format("Sound/Monster/{0}_skill2", mMonster.id), transform.position);
                    }

                    yield return new WaitForSeconds(3f);
                }
                mAnimator.SetBool(skillList[1], false);
                SkillEffect[1].SetActive(false);
                time = 0;
                skillTime[0] = skill0_time;
                heal += 20000;
                skillDmg += 200;
                mBoss.StartCoroutine("FindTargetHeroAttack");

                //체력 절반 이하면 소환 BreakOff
                if (mMonster.getHp() > skillHp)
                {
                    StartCoroutine("boss_skeletonSummonDeaths");
                }
            }

            yield return new WaitForSeconds(1.0f);
        }
        //HealSkill End
    }
    IEnumerator boss_skeletonSummonDeaths()
    {
        // Runs once: it polls each second for HP at or below half the initial HP, casts, and ends
        // with yield break. The skeleton summon and heal stop and restart it around their casts
        // while HP is above half.
        long skillHp = mMonster.getInitHp() / 2;

        while (true)
        {
            if (mMonster.getHp() <= skillHp)
            {
                // Both other timers are parked, and this cast also switches off the heal's
                // animation flag and aura object.
                int skill0_time = skillTime[0];
                skillTime[0] = 999;
                int skill1_time = skillTime[1];
                skillTime[1] = 999;
                mAnimator.SetBool(skillList[1], false);
                SkillEffect[1].SetActive(false);
                MakeEffect(string.Format("Sound/Monster/{0}_skill3", mMonster.id), transform.position);
                mAnimator.SetBool(skillList[2], true);
                mBoss.StopCoroutine("FindTargetHeroAttack");
                yield return new WaitForSeconds(4f);
                // Up to five summons half a second apart after a 4-second windup; a stun ends the
                // loop and the remaining summons are skipped.
                for (int i = 0; i < 5; i++)
                {
                    if (mMobDamaged.isStun)
                    {
                        i = 11;
                        break;
                    }

                    mSummon.summonMonsters(1,generateRandomPos());
                    yield return new WaitForSeconds(0.5f);
                }
                mAnimator.SetBool(skillList[2], false);
                mBoss.StartCoroutine("FindTargetHeroAttack");

                skillTime[0] = skill0_time;
                skillTime[1] = skill1_time;

                yield break;
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator boss_balensa()
    {
        int time = 0;

        // Fire arrow and huge attack run alongside this arrow-rain loop. skillTime[0], [1] and [2]
        // are the rain, fire-arrow and huge-attack intervals, and each cast parks the other two.
        StartCoroutine("FireArrowBoom");
        StartCoroutine("HugeAttack");
        //ArrowRain Skill Start
        while (true)
        {
            time++;
            if (time >= skillTime[0])
            {
                int skill1_time = skillTime[1];
                skillTime[1] = 999;
                int skill2_time = skillTime[2];
                skillTime[2] = 999;

                // Five waves. A wave that starts while stunned is skipped with no wait; otherwise
                // it marks four points, waits 5 seconds and drops arrows on them, so an unstunned
                // cast takes 25 seconds. This skill leaves FindTargetHeroAttack running.
                for (int i = 0; i < 5; i++)
                {
                    //스킬시전 중 처치될 경우
                    if (mMobDamaged.isStun)
                    {
                        continue;
                    }

                    Vector3[] rainPoint = new Vector3[4];
                    for (int count = 0; count < 4; count++)
                    {
                        // Points fall in x from -1.7 to 1.8 and y from -1.2 to 2.7. Each marker is
                        // destroyed after 5 seconds, when the arrows for its wave are spawned.
                        rainPoint[count] = new Vector3(UnityEngine.Random.Range(-1.7f, 1.8f),
                            UnityEngine.Random.Range(-1.2f, 2.7f), 0);
                        GameObject rainPointer = ObjectPool.Instantiate("BossSkill/arrowpoint", "arrowpoint", null, rainPoint[count]);
                        Destroy(rainPointer, 5f);
                    }

                    yield return new WaitForSeconds(5f);

                    //표식 사라지면서 Trigger 재적용
                    if (!mMobDamaged.isStun)
                    {
                        mAnimator.SetTrigger("skill1");
                        for (int count = 0; count < rainPoint.Length; count++)
                            {
                            GameObject arrow = ObjectPool.Instantiate("BossSkill/arrowRain", "arrow", null, rainPoint[count]);
                        }
                        MakeEffect("Sound/Monster/boss_balensa_arrowrain", transform.position);
                    }

                }
                time = 0;
                skillTime[1] = skill1_time;
                skillTime[2] = skill2_time;
            }

            yield return new WaitForSeconds(1.0f);
        }
        //ArrowRain Skill End
    }

    IEnumerator FireArrowBoom()
    {
        //랜덤 y 좌표
        float[] yaxis = new float[3] { 2.0f, 1.0f, 0.75f };
        int time = 0;

        //Fire Arrow Bomb Skill Start
        while (true)
        {
            time++;
            // One tick per second, as in the arrow rain; the saved timers come back after the
            // 5-second windup and release.
            if (time >= skillTime[1])
            {
                int skill0_time = skillTime[0];
                skillTime[0] = 999;
                int skill2_time = skillTime[2];
                skillTime[2] = 999;
                mBoss.StopCoroutine("FindTargetHeroAttack");

                mAnimator.SetBool(skillList[0], true);
                MakeEffect("Sound/Monster/boss_balensa_skill2_idle", transform.position);
                yield return new WaitForSeconds(5f);
                mAnimator.SetBool(skillList[0], false);
                if (!mMobDamaged.isStun)
                {
                    // The bomb spawns at x 0 at one of three heights; Random.Range(0, 3) with ints
                    // yields index 0, 1 or 2.
                    GameObject fab = ObjectPool.Instantiate("BossSkill/FireArrowBoom", "fireArrowBoom", null, 
                        new Vector3(0, yaxis[UnityEngine.Random.Range(0, 3)], 0));
                    MakeEffect("Sound/Monster/boss_balensa_skill2", transform.position);
                    mAnimator.SetTrigger("skill_attack");
                    GameController.instance.StartCoroutine("ShakeMap", 1f);
                }
                mBoss.StartCoroutine("FindTargetHeroAttack");
                time = 0;
                skillTime[0] = skill0_time;
                skillTime[2] = skill2_time;
            }

            yield return new WaitForSeconds(1.0f);
        }
        //Fire Arrow Bomb Skill End
    }

    IEnumerator HugeAttack()
    {
        int time = 0;

        //Huge Attack Skill Start
        while (true)
        {
            time++;
            if (time >= skillTime[2])
            {
                int skill0_time = skillTime[0];
                skillTime[0] = 999;
                int skill1_time = skillTime[1];
                skillTime[1] = 999;
                mBoss.StopCoroutine("FindTargetHeroAttack");

                mAnimator.SetBool(skillList[1], true);
                MakeEffect("Sound/Monster/boss_balensa_skill3", transform.position);
                GameObject skillPoint = ObjectPool.Instantiate("Effect/elfranger_effect", "elfranger_effect", null,transform.position);
                // The marker starts at the boss and slides to the chosen hero over one second. The
                // arrow follows 5 seconds later with easeInBack to that same point, not to the
                // hero's new position.
                int heroCnt = GameController.instance.heroList.Count;
                Vector3 targetPoint = new Vector3(0, 0, 0);

                bool setOk = false;
                // A single draw decides the target: if the chosen hero is dead this cast is
                // cancelled, not redrawn, and the timers go back as after a cast.
                while (!setOk)
                {
                    int randomNum = UnityEngine.Random.Range(0, heroCnt);
                    if (!GameController.instance.heroList[randomNum].isDead)
                    {
                        targetPoint = GameController.instance.heroList[randomNum].transform.position;
                        setOk = true;
                    }
                    else
                    {
                        Destroy(skillPoint);
                        mAnimator.SetBool(skillList[1], false);
                        mBoss.StartCoroutine("FindTargetHeroAttack");
                        break;
                    }
                    // After a living hero is found, this 0.2-second wait still runs before the
                    // loop exits on setOk.
                    yield return new WaitForSeconds(0.2f);
                }
                // Cancelled cast: the counter and timers are reset as after a finished cast, and
                // the outer loop resumes after one second.
                if (!setOk)
                {
                    time = 0;
                    skillTime[1] = skill1_time;
                    skillTime[0] = skill0_time;
                    yield return new WaitForSeconds(1.0f);
                    continue;
                }
                iTween.MoveTo(skillPoint, iTween.Hash("position", targetPoint, "easetype", iTween.EaseType.linear, "time", 1f));
                Destroy(skillPoint, 5f);

                yield return new WaitForSeconds(5f);
                mAnimator.SetBool(skillList[1], false);
                
                if (!mMobDamaged.isStun)
                {
                    GameObject hugeArrow = ObjectPool.Instantiate("BossSkill/HugeAttack", "HugeAttack", null, transform.position);
                    iTween.MoveTo(hugeArrow, iTween.Hash("position", targetPoint, "easetype", iTween.EaseType.easeInBack, "time", 1f));
                    mAnimator.SetTrigger("skill_attack");
                }
                
                mBoss.StartCoroutine("FindTargetHeroAttack");
                time = 0;
                skillTime[1] = skill1_time;
                skillTime[0] = skill0_time;
            }
            yield return new WaitForSeconds(1.0f);
        }
        //Huge Attack Skill End
    }

    IEnumerator boss_satanegg()
    {
        int index = 0;
        int summonCnt = 0;
        int ncount = 4;
        while (true)
        {
            // Every 100 trigger hits buys one summon, up to 12. The counter is zeroed rather than
            // reduced, so with 130 hits at this check the extra 30 are dropped.
            if (summonCnt < 12 && bossHitCount >= 100)
            {
                bossHitCount = 0;
                summonCnt++;
                // Each summon calls ArmorHealMonster with -2000 on the boss.
                mMonster.ArmorHealMonster(-2000);
                //반복 문 만들기
                if (index == ncount)
                {
                    // index cycles over SkillEffect[0] to [3] as spawn points: summons 1 to 4 use
                    // points 0 to 3, and summon 5 returns to point 0.
                    index = 0;
                }

                mSummon.summonMonsters(0, SkillEffect[index].transform.position);

                //어린 사탄 소환하고 위치 변경
                if (summonCnt == 4)
                {
                    // After the fourth summon every spawn point moves 0.2 left. After the eighth
                    // they move 0.1 right and 0.2 down, so summons 9 to 12 come from 0.1 left of
                    // and 0.2 below the starting spots.
                    for (int i = 0; i < ncount; i++)
                    {
                        SkillEffect[i].transform.position = new Vector3(SkillEffect[i].transform.position.x - 0.2f, SkillEffect[i].transform.position.y, SkillEffect[i].transform.position.z);
                    }
                }

                if (summonCnt == 8)
                {
                    for (int i = 0; i < ncount; i++)
                    {
                        SkillEffect[i].transform.position = new Vector3(SkillEffect[i].transform.position.x + 0.1f, SkillEffect[i].transform.position.y - 0.2f, SkillEffect[i].transform.position.z);
                    }
                }

                index++;
            }

            //최대 소환 수에 도달했고, 맵에 자신을 제외한 몬스터가 없을경우
            if (summonCnt == 12 && GameController.instance.monsterList.Count == 1)
            {
                //스스로 체크 킬
                mMonster.killSelf();
                yield break;
            }
            yield return new WaitForSeconds(1.0f);
        }
    }
    IEnumerator boss_satanchild()
    {
        int skillLv = 1;
        // The threshold is half of the HP when this routine starts, not half of the initial HP.
        long oriHp = mMonster.getHp() / 2;
        yield return new WaitForSeconds(10f);
        while (true)
        {
            // Once HP reaches the threshold, skills cast at level 2. skillLv is never set back to
            // 1, so level 2 stays even if HP is healed above the threshold.
            if (mMonster.getHp() <= oriHp) {
                skillLv = 2;
                SkillEffect[0].SetActive(true);
            }
            // Random.Range(1, 100) with ints gives 1 to 99. 91 to 99 (9 values) casts the orb, 1
            // to 10 (10 values) casts the field, and the rest do nothing this second. Each cast is
            // followed by a further 10-second pause.
            int useSkill = UnityEngine.Random.Range(1, 100);
            if(useSkill > 90)
            {
                yield return StartCoroutine("satanObe",skillLv);
                yield return new WaitForSeconds(10f);
            }
            else if (useSkill <= 10)
            {
                yield return StartCoroutine("satanField",skillLv);
                yield return new WaitForSeconds(10f);
            }
            yield return new WaitForSeconds(1.0f);
        }
    }
    IEnumerator satanField(int times)
    {
        // Level 2 halves the windup to 1.5 seconds and, through the loop below, lays two 12-second
        // fields instead of one.
        float waitTime = 3f;
        if (times == 2) { waitTime = 1.5f; }
        
        mBoss.StopCoroutine("FindTargetHeroAttack");
        mAnimator.SetBool(skillList[0], true);
        MakeEffect(string.Format("Sound/Monster/{0}_skill1", mMonster.id), transform.position);
        yield return new WaitForSeconds(waitTime);
        mAnimator.SetBool(skillList[0], false);
        for (int i = 0; i < times; i++)
        {
            // A stunned iteration spawns nothing and does not wait.
            if (!mMobDamaged.isStun)
            {
                GameObject skill = ObjectPool.Instantiate("BossSkill/satanField", "satanField", null, new Vector3(0, 1, 0));
                mAnimator.SetBool("skill1_attack", true);
                yield return new WaitForSeconds(12f);
                mAnimator.SetBool("skill1_attack", false);
            }
        }

        mBoss.StartCoroutine("FindTargetHeroAttack");
    }
    IEnumerator satanObe(int times)
    {
        mBoss.StopCoroutine("FindTargetHeroAttack");
        mAnimator.SetBool(skillList[1], true);
        MakeEffect(string.Format("Sound/Monster/{0}_skill2_idle", mMonster.id), transform.position);
        GameObject skill = ObjectPool.Instantiate("BossSkill/satanObe", "satanObe", null, new Vector3(-0.3f,2.1f,0));
        // times multiplies the orb's damage range, so level 2 doubles MinDmg and MaxDmg.
        skill.GetComponent<BossSkills>().MinDmg *= times;
        skill.GetComponent<BossSkills>().MaxDmg *= times;

        GameObject skillPoint = ObjectPool.Instantiate("Effect/elfranger_effect","elfranger_effect",null,transform.position);
        int heroCnt = GameController.instance.heroList.Count;
        Vector3 targetPoint = new Vector3(0, 0, 0);

        bool setOk = false;
        // Only one draw is made: a dead hero cancels the cast, removes both spawned objects and
        // resumes attacks.
        while (!setOk)
        {
            int randomNum = UnityEngine.Random.Range(0, heroCnt);
            if (!GameController.instance.heroList[randomNum].isDead)
            {
                targetPoint = GameController.instance.heroList[randomNum].transform.position;
                setOk = true;
            }
            else
            {
                Destroy(skillPoint);
                Destroy(skill);
                mAnimator.SetBool(skillList[1], false);
                mBoss.StartCoroutine("FindTargetHeroAttack");
                yield break;
            }
        }
        // The marker slides to where the hero stood at the draw, and the orb flies there after 4.5
        // seconds.
        iTween.MoveTo(skillPoint, iTween.Hash("position", targetPoint, "easetype", iTween.EaseType.linear, "time", 1f));
        yield return new WaitForSeconds(4.5f);
        mAnimator.SetBool(skillList[1], false);
        // The collider is enabled even when the boss is stunned; in that case the orb is not moved
        // and is destroyed at once.
        skill.GetComponent<CircleCollider2D>().enabled = true;
        if (!mMobDamaged.isStun)
        {
            MakeEffect(string.Format("Sound/Monster/{0}_skill2", mMonster.id), transform.position);
            mAnimator.SetBool("skill2_attack", true);
            iTween.MoveTo(skill, iTween.Hash("position", targetPoint, "easetype", iTween.EaseType.easeInBack, "time", 1f));
            yield return new WaitForSeconds(3.5f);
            mAnimator.SetBool("skill2_attack", false);
        }
        Destroy(skill);
        Destroy(skillPoint);
        mBoss.StartCoroutine("FindTargetHeroAttack");
    }


    IEnumerator boss_satan()
    {
        int skillLv = 1;
        long oriHp = mMonster.getHp() / 2;
        yield return new WaitForSeconds(10f);
        while (true)
        {
            if (mMonster.getHp() <= oriHp){
                SkillEffect[0].SetActive(true);
                skillLv = 2;
            }
            // Same rolls as boss_satanchild: 91 to 99 casts the spike orb and 1 to 10 the spikes,
            // each followed by 10 seconds.
            int useSkill = UnityEngine.Random.Range(1, 100);
            if (useSkill > 90)
            {
                yield return StartCoroutine("satanSpikeObe",skillLv);
                yield return new WaitForSeconds(10f);
            }
            else if (useSkill <= 10)
            {
                yield return StartCoroutine("satanSpike",skillLv);
                yield return new WaitForSeconds(10f);
            }
            yield return new WaitForSeconds(1.0f);
        }
    }
    IEnumerator satanSpike(int skillLevel)
    {
        float waitTime = 3f;
        // Level 1 is a 3-second windup and one 10-second spike, 13 seconds in all. Level 2
        // shortens the windup to 1.5 seconds and adds a second spike turned 45 degrees, 23 seconds
        // in all. No stun check gates either spike.
        if (skillLevel == 2)
        {
            waitTime = 1.5f;
        }
        mBoss.StopCoroutine("FindTargetHeroAttack");
        mAnimator.SetBool(skillList[0], true);
        MakeEffect(string.Format("Sound/Monster/{0}_skill1_idle", mMonster.id), transform.position);
        yield return new WaitForSeconds(waitTime);
        mAnimator.SetBool(skillList[0], false);
        MakeEffect(string.Format("Sound/Monster/{0}_skill1", mMonster.id), transform.position);
        GameObject skill = ObjectPool.Instantiate("BossSkill/satanSpike1", "satanSpike1", null, new Vector3(0, 1, 0));
        mAnimator.SetBool("skill1_attack", true);
        yield return new WaitForSeconds(10f);
        mAnimator.SetBool("skill1_attack", false);
        if (skillLevel == 2) {
            mAnimator.SetBool(skillList[0], true);
            MakeEffect(string.Format("Sound/Monster/{0}_skill1_idle", mMonster.id), transform.position);
            yield return new WaitForSeconds(waitTime);
            mAnimator.SetBool(skillList[0], false);
            MakeEffect(string.Format("Sound/Monster/{0}_skill1", mMonster.id), transform.position);
            GameObject skill2 = ObjectPool.Instantiate("BossSkill/satanSpike1", "satanSpike1", null, new Vector3(0, 1, 0));
            skill2.transform.Rotate(new Vector3(0, 0, 45f));
            mAnimator.SetBool("skill1_attack", true);
            yield return new WaitForSeconds(10f);
            mAnimator.SetBool("skill1_attack", false);
        }
        mBoss.StartCoroutine("FindTargetHeroAttack");
    }
    IEnumerator satanSpikeObe(int skillLevel)
    {
        mBoss.StopCoroutine("FindTargetHeroAttack");
        mAnimator.SetBool(skillList[1], true);
        MakeEffect(string.Format("Sound/Monster/{0}_skill2_idle", mMonster.id), transform.position);
        GameObject skill = ObjectPool.Instantiate("BossSkill/satanSpikeObe", "satanSpikeObe", null, new Vector3(-0.3f, 2.1f, 0));

        GameObject skillPoint = ObjectPool.Instantiate("Effect/elfranger_effect", "elfranger_effect", null,transform.position);
        // The marker follows a living hero for 4.5 seconds, and the orb then flies to the marker's
        // position at that moment.
        StartCoroutine("chasingHero", skillPoint);
        yield return new WaitForSeconds(4.5f);
        StopCoroutine("chasingHero");
        mAnimator.SetBool(skillList[1], false);
        skill.GetComponent<CircleCollider2D>().enabled = true;
        MakeEffect(string.Format("Sound/Monster/{0}_skill2", mMonster.id), transform.position);
        mAnimator.SetBool("skill2_attack", true);
        iTween.MoveTo(skill, iTween.Hash("position", skillPoint.transform.position, "easetype", iTween.EaseType.easeInBack, "time", 1f));
        Destroy(skillPoint, 3.5f);
        yield return new WaitForSeconds(3.5f);
        // The collider is on only for the 3.5-second window that starts with the flight.
        skill.GetComponent<CircleCollider2D>().enabled = false;

        // Level 2 leaves a SpikeArea where the orb ended.
        if (skillLevel == 2) {
            GameObject skill2 = ObjectPool.Instantiate("BossSkill/SpikeArea", "SpikeArea", null, skill.transform.position);
        }
        mAnimator.SetBool("skill2_attack", false);
        mBoss.StartCoroutine("FindTargetHeroAttack");
    }
    IEnumerator boss_satanfinal()
    {
        int skillLv = 1;
        // oriHp is the HP at the start, so each threshold below is a fraction of it.
        long oriHp = mMonster.getHp();
        int div = 2;
        yield return new WaitForSeconds(10f);
        while (true)
        {
            // The death check comes first: at zero HP the dead field is spawned once and the
            // routine ends.
            if (mMonster.getHp() <= 0)
            {
                GameObject skill = ObjectPool.Instantiate("BossSkill/satanDeadField", "satanDeadField", null, new Vector3(0, 1, 0));
                yield break;
            }
            //체력 절반에 도달하면 and or 특정 조건 달성시
            if (mMonster.getHp() <= oriHp / div)
            {
                SkillEffect[0].SetActive(true);
                // The first field is cast at level 1; skillLv becomes 2 right after, so every
                // later skill of this boss casts at level 2.
                yield return StartCoroutine("satanSpikeField", skillLv);
                skillLv = 2;
                // div goes 2, 4, 8, then 16, which resets to 1. With a starting HP of 1000 the
                // field fires at 500, 250 and 125; after that the test is HP <= 1000, which holds
                // on every later pass while HP stays at or below the start.
                div *= 2;
                if (div > 8) { div = 1; }
            }
            int useSkill = UnityEngine.Random.Range(1, 100);
            // 71 to 99 (29 of 99 values) casts the swing; 1 to 70 casts the chasing spike followed
            // by 10 seconds.
            if (useSkill > 70)
            {
                yield return StartCoroutine("satanSpikeSwing", skillLv);
            }
            else if (useSkill <= 70)
            {
                yield return StartCoroutine("satanChaseSpike", skillLv);
                yield return new WaitForSeconds(10f);
            }
            yield return new WaitForSeconds(1.0f);
        }
    }
    IEnumerator satanSpikeSwing(int skillLevel) {
        float waitTime = 3f;
        mBoss.StopCoroutine("FindTargetHeroAttack");
        float skillX = 1f;
        // One swing per level. The first keeps scale x 1 and spawns at x -1; the second flips the
        // boss to x -1 and spawns at x 1. The prefab name carries the level, satanSpikeSwing1 or
        // satanSpikeSwing2. Each swing takes 13.5 seconds, after which its box collider is
        // disabled.
        for (int i = 0; i < skillLevel; i++)
        {
            if(i == 1) { skillX = -1f; }
            mBoss.transform.localScale = new Vector3(skillX, 1f, 1f);
            mAnimator.SetBool(skillList[0], true);
            MakeEffect(string.Format("Sound/Monster/{0}_skill1_idle", mMonster.id), transform.position);
            yield return new WaitForSeconds(waitTime);
            mAnimator.SetBool(skillList[0], false);
            mAnimator.SetBool(skillList[2], true);
            yield return new WaitForSeconds(0.5f);
            MakeEffect(string.Format("Sound/Monster/{0}_skill1", mMonster.id), transform.position);
            GameObject skill = ObjectPool.Instantiate(string.Format("BossSkill/satanSpikeSwing{0}", skillLevel), "satanSpikeSwing", null, new Vector3(-skillX,0.85f,0));
            GameController.instance.StartCoroutine("ShakeMap", 1f);
            yield return new WaitForSeconds(10f);
            skill.GetComponent<BoxCollider2D>().enabled = false;
            mAnimator.SetBool(skillList[2], false);
            mBoss.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        mBoss.StartCoroutine("FindTargetHeroAttack");
    }
    IEnumerator satanSpikeField(int skillLevel)
    {

        // Windup is 3 seconds at level 1 and 1.5 at level 2. The field then runs 10 seconds with
        // no stun check.
        float waitTime = 3f;
        if (skillLevel == 2)
        {
            waitTime = 1.5f;
        }
        mBoss.StopCoroutine("FindTargetHeroAttack");
        mAnimator.SetBool(skillList[1], true);
        MakeEffect(string.Format("Sound/Monster/{0}_skill2_idle", mMonster.id), transform.position);
        yield return new WaitForSeconds(waitTime);
        mAnimator.SetBool(skillList[1], false);
        MakeEffect(string.Format("Sound/Monster/{0}_skill2", mMonster.id), transform.position);
        GameObject skill = ObjectPool.Instantiate("BossSkill/satanSpikeField", "satanSpikeField", null, new Vector3(0, 1, 0));
        mAnimator.SetBool("skill2_attack", true);
        GameController.instance.StartCoroutine("ShakeMap", 1.5f);

        yield return new WaitForSeconds(10f);
        mAnimator.SetBool("skill2_attack", false);
        mBoss.StartCoroutine("FindTargetHeroAttack");
    }

    IEnumerator satanChaseSpike(int skillLevel)
    {
        mBoss.StopCoroutine("FindTargetHeroAttack");
        GameObject skill = ObjectPool.Instantiate("BossSkill/satanChaseSpike", "satanChaseSpike", null, new Vector3(0, 1.5f, 0) + transform.position);
        if (skillLevel == 2)
        {
            // Level 2 only changes the spawned object's skillName.
            skill.GetComponent<BossSkills>().skillName = "satanChaseSpike2";
        }
        MakeEffect(string.Format("Sound/Monster/{0}_skill3", mMonster.id), transform.position);
        GameObject skillPoint = ObjectPool.Instantiate("Effect/elfranger_effect","elfranger_effect",null,transform.position);
        StartCoroutine("chasingHero", skillPoint);
        // The marker lives 5.5 seconds. The spike is sent to it at 5 seconds, and its collider is
        // enabled 0.9 seconds later, just before the 1-second move ends.
        Destroy(skillPoint,5.5f);
        yield return new WaitForSeconds(5f);
        StopCoroutine("chasingHero");
        iTween.MoveTo(skill, iTween.Hash("position", skillPoint.transform.position, "easetype", iTween.EaseType.easeInBack, "time", 1f));
        yield return new WaitForSeconds(0.9f);
        // Unity's null check also catches a destroyed object, so a spike removed during the flight
        // is skipped.
        if(skill != null)
        {
            skill.GetComponent<CircleCollider2D>().enabled = true;
        }
        mBoss.StartCoroutine("FindTargetHeroAttack");
    }

    IEnumerator boss_druid()
    {
        StartCoroutine("boss_druidSummonDire");
        StartCoroutine("boss_druidSummonGri");
        long skillHp = mMonster.getInitHp() / 2;

        while (true)
        {
            // Transformation needs HP at or below half the initial HP and stage_index above 100;
            // at lower stages the druid only summons.
            if (skillHp >= mMonster.getHp() && GameController.instance.stage_index > 100)
            {
                StopCoroutine("boss_druidSummonDire");
                StopCoroutine("boss_druidSummonGri");
                mAnimator.SetBool(skillList[0], false);
                SkillEffect[1].SetActive(false);
                SkillEffect[2].SetActive(false);
                mAnimator.SetLayerWeight(2, 0);
                mBoss.StopCoroutine("FindTargetHeroAttack");
                mAnimator.SetTrigger("dead");
                // The boss is physically immune for the 20-second dead pose and the 3-second
                // transform, 23 seconds in all, and then attacks with attack speed 0.1.
                mMonster.physic_immune = true;

                yield return new WaitForSeconds(20f);

                MakeEffect(string.Format("Sound/Monster/{0}_trans", mMonster.id), transform.position);
                GameController.instance.StartCoroutine("ShakeMap", 1.5f);
                SkillEffect[0].SetActive(true);
                mAnimator.SetLayerWeight(0, 0);
                mAnimator.SetLayerWeight(3, 1);
                mAnimator.SetTrigger("begin");

                yield return new WaitForSeconds(3f);

                mMonster.physic_immune = false;
                mMonster.setAtkSpeed(0.1f);
                mBoss.StartCoroutine("FindTargetHeroAttack");
                yield break;
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator boss_druidSummonDire()
    {
        int time = 0;
        int summonTime = 11;
        List<Animator> goldDires = new List<Animator>();

        while (true)
        {
            // time is checked before it is incremented, so the first cast waits skillTime[0]
            // passes counted from zero; a value of 0 fires on the first pass.
            if (time >= skillTime[0])
            {
                int skill1_time = skillTime[1];
                skillTime[1] = 999;
                mAnimator.SetBool(skillList[0], true);
                SkillEffect[1].SetActive(true);
                MakeEffect(string.Format("Sound/Monster/{0}_skill", mMonster.id), transform.position);
                mBoss.StopCoroutine("FindTargetHeroAttack");
                yield return new WaitForSeconds(3f);
                for (int i = 0; i < goldDires.Count; i++)
                {
                    // A destroyed Animator compares false and is removed from the list instead of
                    // being triggered.
                    if (goldDires[i])
                    {
                        goldDires[i].SetTrigger("skill");
                        MakeEffect("Sound/Monster/direwolf_gold", transform.position);
                    }
                    else
                    {
                        goldDires.RemoveAt(i);
                    }
                }
                // summonTime is multiplied, not reset, so it compounds across casts: 11 with no
                // gold dires, then 22 if one survives, then 88 if three survive. One monster
                // spawns per second, and every tenth spawn after the first (i = 10, 20, ...) is
                // kind 1 and is added to goldDires.
                summonTime *= (goldDires.Count + 1);
                for (int i = 0; i < summonTime; i++)
                {
                    if (i > 0 && i % 10 == 0)
                    {
                        mSummon.summonMonsters(1, SkillEffect[1].transform.position);
                        // The Animator is read from mSummon.summonMob right after the summon call,
                        // and these gold dires get the skill trigger at the start of each later
                        // cast.
                        goldDires.Add(mSummon.summonMob.GetComponent<Animator>());
                    }
                    else
                    {
                        mSummon.summonMonsters(0, SkillEffect[1].transform.position);
                    }
                    GameController.instance.setMonstersCount();
                    yield return new WaitForSeconds(1.0f);
                }

                mAnimator.SetBool(skillList[0], false);
                SkillEffect[1].SetActive(false);
                mBoss.StartCoroutine("FindTargetHeroAttack");
                time = 0;
                skillTime[1] = skill1_time;
            }
            time++;
            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator boss_druidSummonGri()
    {
        int time = 0;
        
        while (true)
        {
            if (time >= skillTime[1])
            {
                int skill0_time = skillTime[0];
                skillTime[0] = 999;
                mAnimator.SetBool(skillList[0], true);
                SkillEffect[2].SetActive(true);
                MakeEffect(string.Format("Sound/Monster/{0}_skill", mMonster.id), transform.position);
                mBoss.StopCoroutine("FindTargetHeroAttack");
                yield return new WaitForSeconds(3f);

                // Two kind-2 summons five seconds apart at SkillEffect[1]'s position, after a
                // 3-second windup; this cast parks the dire timer.
                for (int i = 0; i < 2; i++)
                {
                    mSummon.summonMonsters(2, SkillEffect[1].transform.position);
                    GameController.instance.setMonstersCount();
                    yield return new WaitForSeconds(5.0f);

                }
                mAnimator.SetBool(skillList[0], false);
                SkillEffect[2].SetActive(false);
                mBoss.StartCoroutine("FindTargetHeroAttack");
                time = 0;
                skillTime[0] = skill0_time;
            }
            time++;
            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator boss_realskeletonking()
    {
        long oriHp = mMonster.getHp() / 2;
        bool summoned = false;
        yield return new WaitForSeconds(10f);
        while (true)
        {
            // One-time summon of five kind-0 monsters. It needs stage_index above 100 and HP at or
            // below half of the HP at the start.
            if(mMonster.getHp() <= oriHp && !summoned && GameController.instance.stage_index > 100)
            {
                summoned = true;
                MakeEffect(string.Format("Sound/Monster/{0}_skill3", mMonster.id), transform.position);
                mAnimator.SetBool(skillList[2], true);
                mBoss.StopCoroutine("FindTargetHeroAttack");
                yield return new WaitForSeconds(3f);
                for (int i = 0; i < 5; i++)
                {
                    mSummon.summonMonsters(0, generateRandomPos());
                }
                mAnimator.SetBool(skillList[2], false);
                mBoss.StartCoroutine("FindTargetHeroAttack");
            }

            // 71 to 99 heals and then waits 30 seconds. 1 to 70 swings, preceded by a chasing shot
            // once the summon has happened, and then waits 15 seconds.
            int useSkill = UnityEngine.Random.Range(1, 100);
            if (useSkill > 70)
            {
                yield return StartCoroutine("kingsHealing");
                yield return new WaitForSeconds(30f);
            }
            else if (useSkill <= 70)
            {
                if (summoned) { 
                    yield return StartCoroutine("kingChasing");
                }
                yield return StartCoroutine("kingsSwing");
                yield return new WaitForSeconds(15f);
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator kingsSwing()
    {
        float waitTime = 3f;
        mBoss.StopCoroutine("FindTargetHeroAttack");
        float[] skillX = { -1f, 1f };
        // idx 0 turns the boss to scale x -1 and spawns the swing at x 1; idx 1 keeps x 1 and
        // spawns at x -1. The swing is not stun-gated, and attacks resume right after it spawns.
        int idx = UnityEngine.Random.Range(0, 2);
        mBoss.transform.localScale = new Vector3(skillX[idx], 1f, 1f);
        mAnimator.SetBool(skillList[0], true);
        MakeEffect(string.Format("Sound/Monster/{0}_skill1_idle", mMonster.id), transform.position);
        yield return new WaitForSeconds(waitTime);
        mAnimator.SetBool(skillList[0], false); 
        yield return new WaitForSeconds(0.5f);
        mAnimator.SetTrigger("skill1");
        MakeEffect(string.Format("Sound/Monster/{0}_skill1", mMonster.id), transform.position);
        GameObject skill = ObjectPool.Instantiate("BossSkill/kingsSwing", "kingsSwing", null, new Vector3(-skillX[idx], 0.85f, 0f));
        GameController.instance.StartCoroutine("ShakeMap", 1f);
        mBoss.transform.localScale = new Vector3(1f, 1f, 1f);
        mBoss.StartCoroutine("FindTargetHeroAttack");
    }

    IEnumerator kingsHealing()
    {
        float healing = 0.005f;
        mAnimator.SetBool(skillList[1], true);
        mBoss.StopCoroutine("FindTargetHeroAttack");
        MakeEffect(string.Format("Sound/Monster/{0}_skill2", mMonster.id), transform.position);
        for (int i = 0; i < GameController.instance.monsterList.Count; i++)
        {
            // Each other living monster whose id differs from the boss's adds 0.5% of the boss's
            // initial HP, truncated to long. With an initial HP of 1,000,000 and four such
            // monsters the boss gains 4 × 5000 = 20000.
            if (!GameController.instance.monsterList[i].id.Equals(mMonster.id) && GameController.instance.monsterList[i].getHp() > 0)
            {
                GameObject skill = ObjectPool.Instantiate("BossSkill/kingsHealing", "kingsHealing", null, GameController.instance.monsterList[i].transform.position);
                // The visual flies from the monster to the boss transform and is destroyed after 5
                // seconds, but the heal is applied at once.
                iTween.MoveTo(skill, iTween.Hash("position", transform, "easetype", iTween.EaseType.easeInCirc, "time", 1f));
                Destroy(skill, 5f);
                mMonster.HealMonster((long)(mMonster.getInitHp()*healing));
            }
        }
        yield return new WaitForSeconds(3f);
        mAnimator.SetBool(skillList[1], false);
        mBoss.StartCoroutine("FindTargetHeroAttack");
    }

    IEnumerator kingChasing()
    {
        int heroCnt = GameController.instance.heroList.Count;
        int randomNum = 0;
        bool setOk = false;
        // Redraws every 0.1 seconds until a living hero is found, and gives up if allHeroesDead is
        // set.
        while (!setOk)
        {
            if (GameController.instance.allHeroesDead) { yield break; }
            randomNum = UnityEngine.Random.Range(0, heroCnt);
            if (!GameController.instance.heroList[randomNum].isDead)
            {
                setOk = true;
            }
            yield return new WaitForSeconds(0.1f);
        }
        mAnimator.SetBool(skillList[1], true);
        mBoss.StopCoroutine("FindTargetHeroAttack");
        GameObject skill = ObjectPool.Instantiate("BossSkill/kingsChasing", "kingsChasing", null, transform.position);
        MakeEffect(string.Format("Sound/Monster/{0}_skill2", mMonster.id), transform.position);
        yield return new WaitForSeconds(2f);
        // The shot goes where the hero stands 2 seconds after the draw.
        iTween.MoveTo(skill,iTween.Hash("position", GameController.instance.heroList[randomNum].transform.position ,"easetype", iTween.EaseType.easeInBack,"time",1f));
        mAnimator.SetBool(skillList[1], false);
        mBoss.StartCoroutine("FindTargetHeroAttack");
    }

    IEnumerator boss_babydevil()
    {
        // This boss has no skill pattern; the routine ends at once.
        yield break;
    }

    IEnumerator boss_masterdevil()
    {
        while (true)
        {
            // The threshold is half of the HP at the start of each pass, compared 10 seconds
            // later. Rage with attack speed 0.1 therefore fires only when the boss loses half its
            // HP within one window, past stage_index 200, for example 800000 dropping to 350000,
            // and can fire again on a later window.
            long oriHp = mMonster.getHp() / 2;
            yield return new WaitForSeconds(10f);
            if (mMonster.getHp() <= oriHp && GameController.instance.stage_index > 200)
            {
                oriHp = 0;
                MakeEffect(string.Format("Sound/Monster/{0}_rage", mMonster.id), transform.position);
                mMonster.setAtkSpeed(0.1f);
                yield return new WaitForSeconds(1f);
            }

            int useSkill = UnityEngine.Random.Range(1, 100);
            // 71 to 99 casts the field and then waits 30 seconds; 1 to 70 casts the chasing orb
            // and then waits 15.
            if (useSkill > 70)
            {
                yield return StartCoroutine("masterField");
                yield return new WaitForSeconds(30f);
            }
            else if (useSkill <= 70)
            {
                yield return StartCoroutine("masterChasingOrb");
                yield return new WaitForSeconds(15f);
            }


            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator masterField()
    {
        // 3-second windup, the field, then 3 more seconds before attacks resume; there is no stun
        // check.
        float waitTime = 3f;
        mBoss.StopCoroutine("FindTargetHeroAttack");
        mAnimator.SetBool(skillList[0], true);
        MakeEffect(string.Format("Sound/Monster/{0}_skill1_idle", mMonster.id), transform.position);
        yield return new WaitForSeconds(waitTime);
        mAnimator.SetBool(skillList[0], false);
        GameObject skill = ObjectPool.Instantiate("BossSkill/masterField", "masterField", null, new Vector3(0, 1, 0));
        MakeEffect(string.Format("Sound/Monster/{0}_skill1", mMonster.id), transform.position);
        mAnimator.SetTrigger("skill1");
        yield return new WaitForSeconds(3);
        mBoss.StartCoroutine("FindTargetHeroAttack");
    }

    IEnumerator masterChasingOrb() 
    {
        mBoss.StopCoroutine("FindTargetHeroAttack");
        mAnimator.SetBool(skillList[0], true);
        MakeEffect(string.Format("Sound/Monster/{0}_skill2_idle", mMonster.id), transform.position);
        GameObject skillPoint = ObjectPool.Instantiate("Effect/elfranger_effect", "elfranger_effect", null,transform.position);
        StartCoroutine("chasingHero", skillPoint);
        Destroy(skillPoint, 5.5f);
        yield return new WaitForSeconds(5f);
        mAnimator.SetBool(skillList[0], false);
        StopCoroutine("chasingHero");

        mAnimator.SetTrigger("skill2");
        // As with satanChaseSpike, the marker chases for 5 seconds. The orb is sent to it from
        // just right of the boss, and its collider turns on after 0.9 seconds if the orb still
        // exists.
        GameObject skill = ObjectPool.Instantiate("BossSkill/masterChasingOrb", "masterChasingOrb", null, new Vector3(0.1f, 0, 0) + transform.position);
        iTween.MoveTo(skill, iTween.Hash("position", skillPoint.transform.position, "easetype", iTween.EaseType.easeInBack, "time", 1f));
        yield return new WaitForSeconds(0.9f);
        if (skill != null)
        {
            skill.GetComponent<CircleCollider2D>().enabled = true;
        }
        mBoss.StartCoroutine("FindTargetHeroAttack");
    }

    IEnumerator boss_dark_blacklion()
    {
        while (true)
        {
            // The threshold is a third of the HP at the start of each pass, checked 10 seconds
            // later, past stage_index 200, for example 900000 dropping to 300000 or lower. The
            // enrage doubles the current attack, sets attack speed 0.1 and ends the skill loop for
            // good.
            long oriHp = mMonster.getHp() / 3;
            yield return new WaitForSeconds(10f);
            if (mMonster.getHp() <= oriHp && GameController.instance.stage_index > 200)
            {
                SkillEffect[0].SetActive(true);
                MakeEffect(string.Format("Sound/Monster/{0}_skill", mMonster.id), transform.position);
                mMonster.setAtkSpeed(0.1f);
                mMonster.setMinAtk(mMonster.getMinAtk() * 2);
                mMonster.setMaxAtk(mMonster.getMaxAtk() * 2);
                yield break;
            }

            int useSkill = UnityEngine.Random.Range(1, 100);
            // 71 to 99 (29 of 99 values) casts LionShout and then waits 30 seconds; other rolls
            // only wait the one second.
            if(useSkill > 70)
            {
                yield return StartCoroutine("LionShout");
                yield return new WaitForSeconds(30f);
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator LionShout() {
        mBoss.StopCoroutine("FindTargetHeroAttack");
        SkillEffect[1].SetActive(true);
        // As with the grimac punch, the indicator grows until a stun or the end of its time, and
        // the shout takes the final scale as its range.
        yield return StartCoroutine("sizeUpSkillRange", SkillEffect[1]);
        SkillEffect[1].SetActive(false);
        if (!mMobDamaged.isStun)
        {
            GameObject skill = ObjectPool.Instantiate("BossSkill/LionShout", "LionShout", null, transform.position);
            skill.GetComponent<BossSkills>().setRange(SkillEffect[1].transform.localScale);
            MakeEffect(string.Format("Sound/Monster/{0}_skill", mMonster.id), transform.position);
            GameController.instance.StartCoroutine("ShakeMap", 1f);
        }
        mBoss.StartCoroutine("FindTargetHeroAttack");
    }

    IEnumerator chasingHero(GameObject target)
    {
        int heroCnt = GameController.instance.heroList.Count;
        int randomNum = 0;
        bool setOk = false;
        // Keeps drawing every 0.1 seconds until a living hero turns up. If allHeroesDead is set,
        // the routine ends and the target stays where it was.
        while (!setOk)
        {
            if (GameController.instance.allHeroesDead) { yield break; }
            randomNum = UnityEngine.Random.Range(0, heroCnt);
            if (!GameController.instance.heroList[randomNum].isDead)
            {
                setOk = true;
            }
            yield return new WaitForSeconds(0.1f);
        }
        // Steers the target toward that hero's current position until a caller stops this routine
        // by name. StopCoroutine("chasingHero") stops every instance started by that name on this
        // component, and the hero is not re-checked for death.
        while (true)
        {
            iTween.MoveUpdate(target, GameController.instance.heroList[randomNum].transform.position, 0.5f);
            yield return new WaitForSeconds(0.01f);
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders tagged Attack_Basic or Attack_Splash count, one per overlap start;
        // boss_satanegg reads the total.
        if (other.tag.Equals("Attack_Basic") || other.tag.Equals("Attack_Splash"))
        {
            bossHitCount++;
        }
    }

    public void DeadExplosion(string sName)
    {
        // sName is both the path suffix under BossSkill/ and the second argument to
        // ObjectPool.Instantiate.
        GameObject skill = ObjectPool.Instantiate("BossSkill/"+sName, sName, null, this.transform.position);
    }

    public void resetInfo()
    {
        // Clears every skill animation flag and disables every effect object, then restores the
        // plain attack animation that the grimac rage replaces.
        for (int i = 0; i < skillList.Count; i++)
        {
            mAnimator.SetBool(skillList[i], false);
        }

        for (int i = 0; i < SkillEffect.Count; i++)
        {
            SkillEffect[i].SetActive(false);
        }

        mBoss.attackAnim = "attack";
    }

    public Vector3 generateRandomPos()
    {

        // The float Random.Range includes both ends, giving x from -2 to 2, y from -1 to 3 and z
        // 0; the skeleton and king summons use these spots.
        float ux = UnityEngine.Random.Range(-2f, 2f);
        float uy = UnityEngine.Random.Range(-1f, 3f);
        return new Vector3(ux, uy, 0);
    }

    void MakeEffect(string path, Vector3 pos)
    {
        // Loads the prefab from Resources on each call and parents the copy to the boss after
        // placing it, so it keeps the given world position and is destroyed with the boss. Every
        // caller here passes a Sound/Monster path.
        GameObject prefab = Resources.Load(path) as GameObject;

        GameObject eff = Instantiate(prefab);
        eff.transform.position = pos;
        eff.transform.parent = transform;
    }

    IEnumerator sizeUpSkillRange(GameObject range)
    {
        // Starts the indicator at scale 1 and adds 0.005 per step while time adds 0.02, stopping
        // once time reaches 5: about 250 steps, ending near scale 2.25. Each step waits
        // WaitForSeconds(0.01), at least one frame, so the real duration depends on frame rate,
        // and a stun stops growth early with a smaller range.
        range.transform.localScale = new Vector3(1f, 1f, 0f);
        float time = 0;
        while (true)
        {
            if(mMobDamaged.isStun) { yield break; }
            if(time >= 5f) { yield break; }
            range.transform.localScale += new Vector3(0.005f, 0.005f, 0f);
            time += 0.02f;
            yield return new WaitForSeconds(0.01f);

        }
    }
}
