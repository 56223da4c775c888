/*
 * Applies timed effects to one monster. Each coroutine takes a skill object or a duration, reads
 * its attack numbers and calls Damage on a fixed tick. Damage rolls a value and passes it with a
 * tag to mMonster.hitBySkill. Most skill coroutines run while the skill object exists and their
 * matching is-flag stays true; on exit they clear the flag and undo any armor or move-speed change
 * they made on entry. Stun and ice share atkCount, isStun and isIced, so that movement and the
 * FindTargetHeroAttack coroutine on MonsterAttackControl are stopped and restarted in the right
 * order when both overlap.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;

public class MonsterDamaged : MonoBehaviour
{
    /// <summary>
    /// Every hit goes to this monster, which also supplies HP, armor, move speed and the stun
    /// marker object; OnDestroy sets it to null.
    /// </summary>
    public MonsterControl mMonster;

    /// <summary>
    /// StartCountingDmg copies this range when it starts, so later changes do not affect a count
    /// that is already running.
    /// </summary>
    public int minatk = 0;
    public int maxatk = 0;

    public int damage = 0;
    /// <summary>
    /// EarthQuake reads this component's value, not the skill's, as a percent chance per tick of
    /// starting a 2-second stun.
    /// </summary>
    public float slow = 0f;

    /// <summary>
    /// Tag passed with each StartCountingDmg hit.
    /// </summary>
    public string Tag;

    /// <summary>
    /// Seconds of freeze still owed. IcenManSkill adds to it and IceTimer reads it live, so a
    /// freeze that arrives while the monster is iced extends the running one.
    /// </summary>
    public float iceTime = 0f;
    /// <summary>
    /// StartStun's loop compares its elapsed time against this live field; the field goes back to
    /// zero when the stun ends.
    /// </summary>
    public float stunTime = 0f;

    /// <summary>
    /// Number of stuns currently holding the attack loop off; attacking restarts only when it falls
    /// back to zero.
    /// </summary>
    public int atkCount = 0;

    /// <summary>
    /// Per-kind tick counters for the passive coroutines, raised once per tick and reset to zero
    /// when that passive ends.
    /// </summary>
    public float firePassiveCnt = 0f;
    public float thunderPassiveCnt = 0f;
    public float armorPassiveCnt = 0f;

    /// <summary>
    /// One flag per effect. The matching coroutine loops only while its flag is true, so setting it
    /// false ends the effect at the next tick; each coroutine also clears its own flag on exit.
    /// </summary>
    public bool isAcidRain = false;
    public bool isBlackBall = false;
    public bool isIceBall = false;
    public bool isHawkEye = false;
    public bool isFireSpray = false;
    public bool isRainbowBeam = false;
    public bool isLightningArea = false;
    public bool isCyclone = false;
    public bool isEarthQuake = false;
    public bool isMeteorStorm = false;
    public bool isLightFireWall = false;
    public bool isFireWall = false;
    public bool isJhawkShot = false;
    public bool isSwordForce = false;
    public bool isKnifeBarrier = false;
    public bool isLifeDrain = false;
    public bool isToxicGass = false;
    public bool isThunderGod = false;
    public bool isBlackWater = false;
    public bool isBambooRain = false;
    public bool isStarStorm = false;

    /// <summary>
    /// Each lock skips stopping or restarting movement and attack while the other lock is on, so
    /// whichever ends last restores them.
    /// </summary>
    public bool isStun = false;
    public bool isIced = false;

    /// <summary>
    /// True while the matching passive coroutine runs; each passive coroutine sets its own flag
    /// back to false when it ends.
    /// </summary>
    public bool passiveFireAttack = false;
    public bool passiveThunderAttack = false;
    public bool passiveSlow = false;
    public bool passiveArmorAttack = false;

    /// <summary>
    /// The long bounds go through the float overload of Random.Range, so the roll is a float
    /// between min and max inclusive and the cast truncates it. For example, bounds 10 and 20 with
    /// a roll of 14.7 give 14; when min equals max the hit is exactly that value.
    /// </summary>
    public void Damage(long min, long max, string _Tag)
    {
        long hit = (long)UnityEngine.Random.Range(min, max);

        mMonster.hitBySkill(hit, _Tag);
    }

    /// <summary>
    /// Stacking rule: a stun that arrives while one is active exits at once, without adding its
    /// duration or touching atkCount, because isStun is set before the first yield. atkCount is
    /// raised by the active stun and lowered once when it ends.
    /// </summary>
    IEnumerator StartStun(float duration)
    {
        if (isStun)
        {
            yield break;
        }

        // atkCount must be back at zero before attacking restarts at the end of the stun.
        atkCount++;

        stunTime += duration;

        isStun = true;

        // Attack and movement are touched only when the monster is not iced, because an active
        // freeze has already stopped them and restores them itself when it ends.
        if (GetComponent<MonsterAttackControl>() && !isIced)
        {
            GetComponent<MonsterAttackControl>().StopCoroutine("FindTargetHeroAttack");
        }

        // Elapsed time grows by 0.1 before each check, so a 2-second stun ends after about twenty
        // 0.1 s waits.
        float start = 0;
        if (mMonster.GetComponent<MonsterMove>() && !isIced)
        {
            mMonster.GetComponent<MonsterMove>().moving = false;
        }

        if (mMonster.isDead)
        {
            yield break;
        }

        mMonster.stun.SetActive(true);

        while (true)
        {
            // On death the stun marker is destroyed after 0.1 s and only isStun is cleared;
            // movement and atkCount are left as they are.
            if (mMonster.getHp() <= 0)
            {
                Destroy(mMonster.stun, 0.1f);
                isStun = false;
                yield break;
            }

            start += 0.1f;
            if (start >= stunTime)
            {
                // Lower the count raised on entry. Attack restarts only when the count reaches
                // zero and no freeze is holding it.
                atkCount--;
                if (mMonster.GetComponent<MonsterMove>() && !isIced)
                {
                    mMonster.GetComponent<MonsterMove>().moving = true;
                }

                mMonster.stun.SetActive(false);

                if (GetComponent<MonsterAttackControl>() && atkCount == 0 && !isIced)
                {
                    GetComponent<MonsterAttackControl>().StartCoroutine("FindTargetHeroAttack");
                }

                isStun = false;
                // Resetting stunTime lets the next stun count its own duration from zero.
                stunTime = 0;
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Deals minatk to maxatk damage once a second. start is raised before the check, so a duration
    /// of 3 gives hits at start 1 and 2 and exits at 3; any duration of 1 or less gives no hit.
    /// </summary>
    IEnumerator StartCountingDmg(float duration)
    {
        float start = 0;
        var min = minatk;
        var max = maxatk;

        while (true)
        {
            start++;

            if (mMonster.getHp() <= 0)
            {
                yield break;
            }

            if (start >= duration)
            {
                yield break;
            }

            Damage(min, max, Tag);
            yield return new WaitForSeconds(1f);

        }
    }

    /// <summary>
    /// Ticks once a second for the passive's duration, using firePassiveCnt as the counter. Because
    /// the counter rises before the check, a duration of 3 gives two hits. On the end or on death,
    /// the effect object from setPassiveEffect is destroyed and the flag is cleared.
    /// </summary>
    IEnumerator PassiveFireAttack(PassiveControl passive)
    {
        GameObject effect = setPassiveEffect(passive.skillName);
        while (true)
        {
            firePassiveCnt++;
            if (mMonster.getHp() <= 0 || firePassiveCnt >= passive.getDuration())
            {
                firePassiveCnt = 0;
                passiveFireAttack = false;
                Destroy(effect);
                yield break;
            }

            // A multiplier of 0 counts as 1: getAtk 50 deals 50 with magicMulti 0 and 150 with
            // magicMulti 3.
            var magicMulti = passive.heroInfo.myItems.magicMulti == 0 ? 1 : passive.heroInfo.myItems.magicMulti;
            Damage(passive.getAtk() * magicMulti, passive.getAtk() * magicMulti, "Passive_Attack");
            yield return new WaitForSeconds(1f);

        }
    }

    /// <summary>
    /// Same timing and cleanup as PassiveFireAttack, counted with thunderPassiveCnt. The hit is
    /// rolled between the passive's getHp and getAtk, each scaled by the multiplier.
    /// </summary>
    IEnumerator PassiveThunderAttack(PassiveControl passive)
    {
        GameObject effect = setPassiveEffect(passive.skillName);
        while (true)
        {
            thunderPassiveCnt++;
            if (mMonster.getHp() <= 0 || thunderPassiveCnt >= passive.getDuration())
            {
                thunderPassiveCnt = 0;
                passiveThunderAttack = false;
                Destroy(effect);
                yield break;
            }

            var magicMulti = passive.heroInfo.myItems.magicMulti == 0 ? 1 : passive.heroInfo.myItems.magicMulti;
            Damage(passive.getHp() * magicMulti, passive.getAtk() * magicMulti, "Passive_Attack");
            yield return new WaitForSeconds(1f);

        }
    }

    /// <summary>
    /// Deals no damage. It only keeps the passive's effect object on the monster for the passive's
    /// duration, then destroys it and clears passiveArmorAttack.
    /// </summary>
    IEnumerator PassiveArmorAttack(PassiveControl passive)
    {
        GameObject effect = setPassiveEffect(passive.skillName);
        while (true)
        {
            armorPassiveCnt++;
            if (mMonster.getHp() <= 0 || armorPassiveCnt >= passive.getDuration())
            {
                armorPassiveCnt = 0;
                passiveArmorAttack = false;
                Destroy(effect);
                yield break;
            }

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Loads the prefab at Attack_Passive/&lt;passiveName&gt; from Resources, spawns it at the
    /// monster and parents it to this transform so it follows the monster. The caller keeps the
    /// returned object and destroys it.
    /// </summary>
    private GameObject setPassiveEffect(string passiveName)
    {
        var path = "Attack_Passive/{0}";
        path = string.Format(path, passiveName);

        GameObject obj = Resources.Load(path) as GameObject;
        GameObject effect = Instantiate(obj, transform.position, Quaternion.identity);
        effect.transform.parent = transform;
        return effect;
    }

    /// <summary>
    /// Lowers armor by the skill's slow value on entry and adds the same amount back on both exit
    /// paths, so the change lasts only as long as the loop. In between it deals the skill's minatk
    /// to maxatk once a second.
    /// </summary>
    IEnumerator AcidRain(GameObject skill)
    {
        var armor = skill.GetComponent<ShootSkill>().slow;
        mMonster.ArmorHealMonster(-armor);
        while (true)
        {
            // Unity's bool test on skill turns false once the object is destroyed, which ends the
            // effect even while the flag is still set.
            if (skill && isAcidRain)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<ShootSkill>().minatk, skill.GetComponent<ShootSkill>().maxatk, skill.GetComponent<ShootSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isAcidRain = false;
                    mMonster.ArmorHealMonster(armor);
                    yield break;
                }
            }
            else
            {
                isAcidRain = false;
                mMonster.ArmorHealMonster(armor);
                yield break;
            }
        }
    }

    /// <summary>
    /// Same armor-down and damage cycle as AcidRain, controlled by isToxicGass.
    /// </summary>
    IEnumerator ToxicGass(GameObject skill)
    {
        var armor = skill.GetComponent<ShootSkill>().slow;
        mMonster.ArmorHealMonster(-armor);
        while (true)
        {
            if (skill && isToxicGass)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<ShootSkill>().minatk, skill.GetComponent<ShootSkill>().maxatk, skill.GetComponent<ShootSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isToxicGass = false;
                    mMonster.ArmorHealMonster(armor);
                    yield break;
                }
            }
            else
            {
                isToxicGass = false;
                mMonster.ArmorHealMonster(armor);
                yield break;
            }
        }
    }

    /// <summary>
    /// Only lowers armor. The loop waits in 1 s steps without dealing damage and restores armor
    /// when the skill is gone, the flag drops or the monster dies.
    /// </summary>
    IEnumerator HawkEye(GameObject skill)
    {
        var armor = skill.GetComponent<ShootSkill>().slow;
        mMonster.ArmorHealMonster(-armor);
        while (true)
        {
            if (skill && isHawkEye)
            {
                if (mMonster.getHp() > 0)
                {
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isHawkEye = false;
                    mMonster.ArmorHealMonster(armor);
                    yield break;
                }
            }
            else
            {
                isHawkEye = false;
                mMonster.ArmorHealMonster(armor);
                yield break;
            }
        }
    }


    /// <summary>
    /// Leaves armor unchanged on entry and adds the skill's slow value to armor only once the skill
    /// object is destroyed. It has no flag and ignores the monster's death.
    /// </summary>
    IEnumerator TotemArmor(GameObject skill)
    {
        var armor = skill.GetComponent<ShootSkill>().slow;
        while (true)
        {
            if (skill)
            {
                yield return new WaitForSeconds(1f);
            }
            else
            {
                mMonster.ArmorHealMonster(armor);
                yield break;
            }
        }
    }

    /// <summary>
    /// Subtracts the skill's slow from moveSpeedPercent while it runs and adds the same amount back
    /// on exit. Slows from several effects therefore stack and unwind independently: 30 and then 20
    /// give −50, and the speed returns to its base once both have ended.
    /// </summary>
    IEnumerator IceBall(GameObject skill)
    {
        var sSlow = skill.GetComponent<ShootSkill>().slow;
        mMonster.moveSpeedPercent -= sSlow;

        while (true)
        {
            if (skill && isIceBall)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<ShootSkill>().minatk, skill.GetComponent<ShootSkill>().maxatk, skill.GetComponent<ShootSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isIceBall = false;
                    mMonster.moveSpeedPercent += sSlow;
                    yield break;
                }
            }
            else
            {
                isIceBall = false;
                mMonster.moveSpeedPercent += sSlow;
                yield break;
            }
        }
    }

    /// <summary>
    /// Same slow and damage cycle as IceBall, controlled by isBlackBall.
    /// </summary>
    IEnumerator BlackBall(GameObject skill)
    {
        var sSlow = skill.GetComponent<ShootSkill>().slow;
        mMonster.moveSpeedPercent -= sSlow;

        while (true)
        {
            if (skill && isBlackBall)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<ShootSkill>().minatk, skill.GetComponent<ShootSkill>().maxatk, skill.GetComponent<ShootSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isBlackBall = false;
                    mMonster.moveSpeedPercent += sSlow;
                    yield break;
                }
            }
            else
            {
                isBlackBall = false;
                mMonster.moveSpeedPercent += sSlow;
                yield break;
            }
        }
    }

    /// <summary>
    /// Same slow and damage cycle as IceBall, controlled by isFireWall.
    /// </summary>
    IEnumerator FireWall(GameObject skill)
    {
        var sSlow = skill.GetComponent<ShootSkill>().slow;
        mMonster.moveSpeedPercent -= sSlow;

        while (true)
        {
            if (skill && isFireWall)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<ShootSkill>().minatk, skill.GetComponent<ShootSkill>().maxatk, skill.GetComponent<ShootSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isFireWall = false;
                    mMonster.moveSpeedPercent += sSlow;
                    yield break;
                }
            }
            else
            {
                isFireWall = false;
                mMonster.moveSpeedPercent += sSlow;
                yield break;
            }
        }
    }


    /// <summary>
    /// Same slow and damage cycle as IceBall, controlled by isLightFireWall.
    /// </summary>
    IEnumerator LightFireWall(GameObject skill)
    {
        var sSlow = skill.GetComponent<ShootSkill>().slow;
        mMonster.moveSpeedPercent -= sSlow;

        while (true)
        {
            if (skill && isLightFireWall)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<ShootSkill>().minatk, skill.GetComponent<ShootSkill>().maxatk, skill.GetComponent<ShootSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isLightFireWall = false;
                    mMonster.moveSpeedPercent += sSlow;
                    yield break;
                }
            }
            else
            {
                isLightFireWall = false;
                mMonster.moveSpeedPercent += sSlow;
                yield break;
            }
        }
    }

    /// <summary>
    /// Same slow and damage cycle as IceBall, controlled by isBlackWater.
    /// </summary>
    IEnumerator BlackWater(GameObject skill)
    {
        var sSlow = skill.GetComponent<ShootSkill>().slow;
        mMonster.moveSpeedPercent -= sSlow;

        while (true)
        {
            if (skill && isBlackWater)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<ShootSkill>().minatk, skill.GetComponent<ShootSkill>().maxatk, skill.GetComponent<ShootSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isBlackWater = false;
                    mMonster.moveSpeedPercent += sSlow;
                    yield break;
                }
            }
            else
            {
                isBlackWater = false;
                mMonster.moveSpeedPercent += sSlow;
                yield break;
            }
        }
    }

    /// <summary>
    /// Deals the ShootSkill range every 2 seconds and changes neither armor nor speed.
    /// </summary>
    IEnumerator JhawkShot(GameObject skill)
    {
        while (true)
        {
            if (skill && isJhawkShot)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<ShootSkill>().minatk, skill.GetComponent<ShootSkill>().maxatk, skill.GetComponent<ShootSkill>().mTag);
                    yield return new WaitForSeconds(2f);
                }
                else
                {
                    isJhawkShot = false;
                    yield break;
                }

            }
            else
            {
                isJhawkShot = false;
                yield break;
            }
        }
    }


    /// <summary>
    /// Uses the skill's slow value as the number of seconds between hits, read again on every tick.
    /// </summary>
    IEnumerator SwordForce(GameObject skill)
    {
        while (true)
        {
            if (skill && isSwordForce)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<ShootSkill>().minatk, skill.GetComponent<ShootSkill>().maxatk, skill.GetComponent<ShootSkill>().mTag);
                    yield return new WaitForSeconds(skill.GetComponent<ShootSkill>().slow);
                }
                else
                {
                    isSwordForce = false;
                    yield break;
                }
            }
            else
            {
                isSwordForce = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// Adds a share of the monster's current HP to both bounds, with slow as the percent: 1,000 HP
    /// and slow 5 add 50. HP is read before each hit, so the bonus shrinks as the monster loses
    /// health.
    /// </summary>
    IEnumerator BambooRain(GameObject skill)
    {
        while (true)
        {
            if (skill && isBambooRain)
            {
                if (mMonster.getHp() > 0)
                {
                    var hpDmg = (long)(mMonster.getHp()* (skill.GetComponent<ShootSkill>().slow*0.01f));

                    Damage(skill.GetComponent<ShootSkill>().minatk + hpDmg, skill.GetComponent<ShootSkill>().maxatk + hpDmg, skill.GetComponent<ShootSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isBambooRain = false;
                    yield break;
                }
            }
            else
            {
                isBambooRain = false;
                yield break;
            }

        }
    }

    /// <summary>
    /// Reads BuffSkill instead of ShootSkill and hits for its fixed atk every 0.1 s, ten times the
    /// rate of the one-second effects.
    /// </summary>
    IEnumerator FireCatSpray(GameObject skill)
    {
        while (true)
        {
            if (skill && isFireSpray)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<BuffSkill>().atk, skill.GetComponent<BuffSkill>().atk, skill.GetComponent<BuffSkill>().mTag);
                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    isFireSpray = false;
                    yield break;
                }
            }
            else
            {
                isFireSpray = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// Rolls each hit between the BuffSkill's hp and atk values, every 0.1 s.
    /// </summary>
    IEnumerator RainbowBeam(GameObject skill)
    {
        while (true)
        {
            if (skill && isRainbowBeam)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<BuffSkill>().hp, skill.GetComponent<BuffSkill>().atk, skill.GetComponent<BuffSkill>().mTag);
                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    isRainbowBeam = false;
                    yield break;
                }
            }
            else
            {
                isRainbowBeam = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// Hits for the BuffSkill's fixed atk once a second.
    /// </summary>
    IEnumerator KnifeBarrier(GameObject skill)
    {
        while (true)
        {
            if (skill && isKnifeBarrier)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<BuffSkill>().atk, skill.GetComponent<BuffSkill>().atk, skill.GetComponent<BuffSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isKnifeBarrier = false;
                    yield break;
                }
            }
            else
            {
                isKnifeBarrier = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// Each second, hits the monster for the BuffSkill's atk and heals every hero in
    /// GameController.instance.heroList by armor percent of atk. For example, atk 200 with armor 25
    /// heals each hero 50.
    /// </summary>
    IEnumerator LifeDrain(GameObject skill)
    {
        while (true)
        {
            if (skill && isLifeDrain)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<BuffSkill>().atk, skill.GetComponent<BuffSkill>().atk, skill.GetComponent<BuffSkill>().mTag);

                    for (int i = 0; i < GameController.instance.heroList.Count; i++)
                    {
                        // The int cast truncates: atk 10 with armor 15 heals 1, not 1.5.
                        var heal = (int)(skill.GetComponent<BuffSkill>().atk * (skill.GetComponent<BuffSkill>().armor * 0.01f));
                        GameController.instance.heroList[i].healToHero(heal, false);

                    }
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isLifeDrain = false;
                    yield break;
                }
            }
            else
            {
                isLifeDrain = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// Hits for the BuffSkill's fixed atk once a second, controlled by isThunderGod.
    /// </summary>
    IEnumerator ThunderGod(GameObject skill)
    {
        while (true)
        {
            if (skill && isThunderGod)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<BuffSkill>().atk, skill.GetComponent<BuffSkill>().atk, skill.GetComponent<BuffSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isThunderGod = false;
                    yield break;
                }
            }
            else
            {
                isThunderGod = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// Deals the FieldSkill's minatk to maxatk once a second, controlled by isLightningArea.
    /// </summary>
    IEnumerator LightningAreaDmg(GameObject skill)
    {
        while (true)
        {
            if (skill && isLightningArea)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<FieldSkill>().minatk, skill.GetComponent<FieldSkill>().maxatk, skill.GetComponent<FieldSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isLightningArea = false;
                    yield break;
                }
            }
            else
            {
                isLightningArea = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// Ramps the damage value stored on the FieldSkill: each tick adds minatk until it reaches
    /// maxatk, then sets it to maxatk. With minatk 10, maxatk 25 and a start of 0, the hits are 10,
    /// 20, 30, then 25. Because the value lives on the skill, every monster running this on the
    /// same skill advances it.
    /// </summary>
    IEnumerator Cyclone(GameObject skill)
    {
        while (true)
        {
            if (skill && isCyclone)
            {
                if (mMonster.getHp() > 0)
                {
                    if (skill.GetComponent<FieldSkill>().damage >= skill.GetComponent<FieldSkill>().maxatk)
                    {
                        skill.GetComponent<FieldSkill>().damage = skill.GetComponent<FieldSkill>().maxatk;
                    }
                    else
                    {
                        skill.GetComponent<FieldSkill>().damage += skill.GetComponent<FieldSkill>().minatk;
                    }

                    Damage(skill.GetComponent<FieldSkill>().damage, skill.GetComponent<FieldSkill>().damage, skill.GetComponent<FieldSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isCyclone = false;
                    yield break;
                }

            }
            else
            {
                isCyclone = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// Hits every 2 seconds and starts a 2-second stun when a 0 to 100 roll is at or under this
    /// component's slow; slow 20 stuns on about one tick in five. StartStun drops the request while
    /// a stun is already running.
    /// </summary>
    IEnumerator EarthQuake(GameObject skill)
    {
        while (true)
        {
            if (skill && isEarthQuake)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<FieldSkill>().minatk, skill.GetComponent<FieldSkill>().maxatk, skill.GetComponent<FieldSkill>().mTag);

                    var rand = UnityEngine.Random.Range(0f, 100f);

                    if (rand <= slow)
                    {
                        StartCoroutine("StartStun", 2.0f);
                    }

                    yield return new WaitForSeconds(2f);
                }
                else
                {
                    isEarthQuake = false;
                    yield break;
                }

            }
            else
            {
                isEarthQuake = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// Deals the FieldSkill's minatk to maxatk once a second, controlled by isMeteorStorm.
    /// </summary>
    IEnumerator MeteorStorm(GameObject skill)
    {
        while (true)
        {
            if (skill && isMeteorStorm)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<FieldSkill>().minatk, skill.GetComponent<FieldSkill>().maxatk, skill.GetComponent<FieldSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isMeteorStorm = false;
                    yield break;
                }
            }
            else
            {
                isMeteorStorm = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// While the monster's armor is below zero, both bounds gain half their base value, so 100–200
    /// becomes 150–300. addMin and addMax are never reset, so the bonus stays for the rest of this
    /// effect even if armor recovers.
    /// </summary>
    IEnumerator StarStorm(GameObject skill)
    {
        var addMin = 0;
        var addMax = 0;

        while (true)
        {
            if (skill && isStarStorm)
            {
                if (mMonster.getHp() > 0)
                {
                    if (mMonster.getArmor() < 0)
                    {
                        addMin = (int)(skill.GetComponent<FieldSkill>().minatk * 0.5f);
                        addMax = (int)(skill.GetComponent<FieldSkill>().maxatk * 0.5f);
                    }

                    Damage(skill.GetComponent<FieldSkill>().minatk + addMin, skill.GetComponent<FieldSkill>().maxatk + addMax, skill.GetComponent<FieldSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    isStarStorm = false;
                    yield break;
                }
            }
            else
            {
                isStarStorm = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// Deals the ShootSkill's minatk to maxatk once a second. It has no flag and stops only when
    /// the skill object is gone or the monster dies.
    /// </summary>
    IEnumerator TotemHeal(GameObject skill)
    {
        while (true)
        {
            if (skill)
            {
                if (mMonster.getHp() > 0)
                {
                    Damage(skill.GetComponent<ShootSkill>().minatk, skill.GetComponent<ShootSkill>().maxatk, skill.GetComponent<ShootSkill>().mTag);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    yield break;
                }
            }
            else
            {

                yield break;
            }
        }
    }

    /// <summary>
    /// Every 0.1 s, holds the monster idle and moves it toward the skill by at most Time.deltaTime
    /// times the skill's slow. When the skill object is gone it restores movement and the Move
    /// animation; if the monster dies, it ends without restoring them.
    /// </summary>
    IEnumerator BlackHole(GameObject skill)
    {
        while (true)
        {
            // Checked on every tick, so movement switched back on during the pull is stopped
            // again.
            if (GetComponent<MonsterMove>() && GetComponent<MonsterMove>().moving)
            {
                GetComponent<MonsterMove>().moving = false;
                GetComponent<MonsterMove>().SetAnimation(MonsterMove.Status.Idle);
            }
            if (mMonster.getHp() <= 0)
            {
                yield break;
            }

            if(skill==null)
            {
                if (GetComponent<MonsterMove>())
                {
                    GetComponent<MonsterMove>().moving = true;
                    GetComponent<MonsterMove>().SetAnimation(MonsterMove.Status.Move);
                }
                yield break;
            }
            
            transform.position = Vector3.MoveTowards(transform.position, skill.transform.position, Time.deltaTime* skill.GetComponent<ShootSkill>().slow);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// The first call sets isIced, shows the Effect/iced prefab and waits on IceTimer. Calls made
    /// while already iced only add their duration to iceTime, which the timer reads live, so a 3 s
    /// freeze with 2 s added one second in lasts about 5 s.
    /// </summary>
    IEnumerator IcenManSkill(float duration)
    {

        if (mMonster.getHp() > 0)
        {
            iceTime += duration;

            if (!isIced)
            {
                isIced = true;

                // While a stun is active, the animation and attack are left alone; movement is
                // restored at the end of the freeze only if no stun is then active.
                if (this.GetComponent<MonsterMove>() && !isStun)
                {
                    this.GetComponent<MonsterMove>().SetAnimation(MonsterMove.Status.Idle);
                }

                GameObject obj = Resources.Load("Effect/iced") as GameObject;
                GameObject iced = Instantiate(obj, transform.position, Quaternion.identity);
                iced.transform.parent = transform;

                if (GetComponent<MonsterAttackControl>() && !isStun)
                {
                    GetComponent<MonsterAttackControl>().StopCoroutine("FindTargetHeroAttack");
                }

                // Waiting on the nested coroutine suspends this one until IceTimer exits.
                yield return StartCoroutine("IceTimer");

                // On death the monster is not set moving again and isIced stays true, but iceTime
                // is still reset and the effect is destroyed.
                if (mMonster.getHp() > 0)
                {
                    isIced = false;
                    if (this.GetComponent<MonsterMove>() && !isStun)
                    {
                        this.GetComponent<MonsterMove>().moving = true;
                        this.GetComponent<MonsterMove>().SetAnimation(MonsterMove.Status.Move);
                    }

                    if (GetComponent<MonsterAttackControl>() && !isStun)
                    {
                        GetComponent<MonsterAttackControl>().StartCoroutine("FindTargetHeroAttack");
                    }
                }
                iceTime = 0;
                Destroy(iced);
            }
        }

    }

    /// <summary>
    /// Counts up in 0.1 s steps and exits once the count reaches iceTime, checked before each wait,
    /// so an iceTime of 0 exits on the first check.
    /// </summary>
    IEnumerator IceTimer()
    {
        float time = 0;
        while (true)
        {
            time += 0.1f;
            if (time >= iceTime)
            {
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Coroutines still pending on this component stop when it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        mMonster = null;
    }
}
