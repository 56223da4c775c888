/*
 * Runs one timed hero skill from an object placed under a hero. The spawner fills in base values
 * with setInfo and per-level steps with setLvUpInfo, and skillLevelUp then folds the level into
 * those base values before Start runs. Start finds the parent HeroControl and picks the behaviour
 * from skillName. That is either an area effect that jitters in place and starts a coroutine of
 * its own name on each monster inside its trigger, the SiegeMode toggle, or the coroutine named
 * exactly like the skill. Most named coroutines add modifiers to one hero or all heroes, wait on
 * startDuration, then subtract the same amounts. startDuration is the shared timer that schedules
 * the object's destruction when time runs out or the stage is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BuffSkill : MonoBehaviour
{

    /// <summary>
    /// Slot of this skill on the hero UI; SiegeMode uses it to index myCanvs.herosSkill and
    /// herosSkill_bg when it swaps the button icon.
    /// </summary>
    public int index;

    /// <summary>
    /// Parent hero whose stats are changed. It is only found in Start, so no coroutine or trigger
    /// handler here may run before Start.
    /// </summary>
    HeroControl mHero;
    public string skillName;
    public string mTag;
    /// <summary>
    /// Base values come from setInfo and their add* partners from setLvUpInfo; skillLevelUp adds
    /// the level-scaled partners into the base fields, which the skill coroutines then read.
    /// </summary>
    public float buffRange;
    public float addRange;
    public float atkSpeed;
    public float addAtkSpeed;
    public float atkRange;
    public float addAtkRange;
    public float moveSpeed;
    public float critical;
    public float criticalChance;
    public float addCritical;
    public float addCriChance;
    /// <summary>
    /// Used as a percent added to atkPercent by most buffs. GambleJoker uses it as the exclusive
    /// upper bound of its random multiplier, and FlowerBuff uses it as an hp percent.
    /// </summary>
    public int atk;
    public int addAtk;
    public float armor;
    public float addArmor;
    /// <summary>
    /// Several skills read hp as a different stat: GarimacFury, BloodFury, JhawkMultiShot and
    /// Greedy pass it to addTarget, and ThunderGod adds it to atkPercent.
    /// </summary>
    public int hp;
    public int addHp;
    public float hpRegen;
    /// <summary>
    /// Seconds compared against the counter in startDuration, or against GambleJoker's own counter.
    /// </summary>
    public float duration;
    public float addDuration;
    bool isTrigger = false;
    public GameObject child;

    /// <summary>
    /// Sets base values only; call it before skillLevelUp, which adds on top of them, and before
    /// Start.
    /// </summary>
    public void setInfo(string _skillName, string _tag, int _atk, float _armor, int _hp, float _hpRegen, float _atkSpeed, float _atkRange, float _moveSpeed, float _cri, float _criticalChance, float dur,float _range)
    {
        skillName = _skillName;
        mTag = _tag;
        atk = _atk;
        armor = _armor;
        hp = _hp;
        hpRegen = _hpRegen;
        atkSpeed = _atkSpeed;
        atkRange = _atkRange;
        moveSpeed = _moveSpeed;
        critical = _cri;
        criticalChance = _criticalChance;
        duration = dur;
        buffRange = _range;
        // The tag is taken from _tag, so it must be a tag defined in the Unity project, or the
        // assignment throws.
        gameObject.tag = mTag;
    }

    /// <summary>
    /// Only stores the per-level steps; nothing changes until skillLevelUp applies them.
    /// </summary>
    public void setLvUpInfo(int _atk, int _hp, float armor, float _atkSpeed, float _atkRange, float _cri, float _criChance,float _range, float _dur)
    {
        addAtk = _atk;
        addHp = _hp;
        addArmor = armor;
        addAtkSpeed = _atkSpeed;
        addAtkRange = _atkRange;
        addCritical = _cri;
        addCriChance = _criChance;
        addRange = _range;
        addDuration = _dur;
    }

    /// <summary>
    /// Adds level-scaled steps into the base values. It must run once, after setInfo and
    /// setLvUpInfo, because a second call adds again. Level 1 leaves every value unchanged.
    /// </summary>
    public void skillLevelUp(int level,int magicAtk)
    {
        // Attack grows by addAtk times each level from 2 up, not linearly: level 3 with addAtk 5
        // adds 5*2 + 5*3 = 25, while addHp 5 at level 3 adds only 5*2 = 10.
        for(int i=2;i<=level;i++)
        {
            atk += addAtk * i;
        }

        // Only Field-tagged skills scale by magic attack, and only after the level bonus: atk 25
        // with magicAtk 4 becomes 100. A magicAtk of 0 or less leaves atk unchanged rather than
        // zeroing it.
        if(mTag.Equals("Field") && magicAtk > 0)
        {
            atk *= magicAtk;
        }

        // All other stats grow linearly, by one step for each level above 1.
        hp += addHp * (level - 1);
        armor += addArmor * (level - 1);
        atkSpeed += addAtkSpeed * (level-1);
        atkRange += addAtkRange * (level - 1);
        critical += addCritical * (level - 1);
        criticalChance += addCriChance * (level - 1);
        buffRange += addRange * (level - 1);
        duration += addDuration * (level - 1);
    }

    /// <summary>
    /// mHero must be looked up first because every branch below uses it, directly or through the
    /// coroutine it starts.
    /// </summary>
    void Start()
    {
        mHero = gameObject.GetComponentInParent<HeroControl>();

        switch(skillName)
        {
            // The two beam skills sit at a fixed offset from the hero and stop the hero's
            // automatic target search. startDuration restarts it at the end, so these two steps
            // must stay paired.
            case "FireCatSpray":

                transform.localPosition = new Vector3((0.13f), -0.16f, 0f);
                transform.localScale = new Vector3(1, 1, 1);
                mHero.findEnemy.StopCoroutine("FindTargetMonsterAttack");
                StartCoroutine("Vibe");
                // A 0.1 s tick runs the end check ten times a second.
                StartCoroutine("startDuration",0.1f);
                break;

            case "RainbowBeam":
                transform.localPosition = new Vector3((0.05f), -0.1f, 0f);
                transform.localScale = new Vector3(1, 1, 1);
                mHero.findEnemy.StopCoroutine("FindTargetMonsterAttack");
                StartCoroutine("Vibe");
                StartCoroutine("startDuration", 0.1f);
                break;

            // KnifeBarrier, LifeDrain and ThunderGod keep their local position and leave the
            // hero's target search running.
            case "KnifeBarrier":
                transform.localScale = new Vector3(1, 1, 1);
                StartCoroutine("Vibe");
                StartCoroutine("startDuration", 0.1f);
                break;

            case "LifeDrain":
                transform.localScale = new Vector3(1, 1, 1);
                StartCoroutine("Vibe");
                StartCoroutine("startDuration", 0.1f);
                break;

            case "ThunderGod":
                transform.localScale = new Vector3(1, 1, 1);
                StartCoroutine("Vibe");
                StartCoroutine("startDuration", 0.1f);
                // ThunderGod also runs its own coroutine, which starts a second startDuration with
                // a 1 s tick; both timers call Destroy, and whichever reaches duration first
                // schedules it.
                StartCoroutine("ThunderGod");
                break;

            case "SiegeMode":
                // SiegeMode is a plain method, not a coroutine, so it is run with Invoke after a
                // 0.5 s delay.
                Invoke("SiegeMode",0.5f);
                break;

            default:
                // Any other name starts the coroutine of exactly that name on this component. If
                // no method has that name, Unity logs an error, no timer starts, and the object is
                // never destroyed by this code.
                StartCoroutine(skillName);
                break;

        }
        
    }

    void OnDestroy()
    {
        mHero = null;
        child = null;
    }

    IEnumerator PowerOfArcher()
    {
        // Attack speed is subtracted on apply and added back on removal, the opposite sign to the
        // other stats; most buffs below follow the same sign pattern.
        mHero.additionAtkSpeed -= this.atkSpeed;
        mHero.additionAtkRange += this.atkRange;
        mHero.additionMoveSpeed += this.moveSpeed;
        mHero.additionAtk = mHero.additionAtk + atk ;

        // Range is recomputed from the updated additionAtkRange and then pushed to findEnemy so
        // target search uses it. Both steps are needed whenever a range term changes.
        mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
        mHero.findEnemy.setRange(mHero.getAtkRange());

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);
        // Runs once the duration timer has finished, inside the 0.5 s before destruction, and
        // subtracts the same field values that were added.
        mHero.additionAtkSpeed += this.atkSpeed;
        mHero.additionAtkRange -= this.atkRange;
        mHero.additionMoveSpeed -= this.moveSpeed;
        mHero.additionAtk = mHero.additionAtk - atk;

        mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
        mHero.findEnemy.setRange(mHero.getAtkRange());
    }

    IEnumerator LionRage()
    {
        mHero.atkPercent = mHero.atkPercent + atk;
        mHero.atkSpeedPercent = mHero.atkSpeedPercent - atkSpeed;
        mHero.additionAtkRange += this.atkRange;

        mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
        mHero.findEnemy.setRange(mHero.getAtkRange());

        // addCritical takes a signed change, so removal passes the negated value.
        mHero.addCritical(critical);

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);
        mHero.atkPercent = mHero.atkPercent - atk;
        mHero.atkSpeedPercent = mHero.atkSpeedPercent + atkSpeed;
        mHero.additionAtkRange -= this.atkRange;
        mHero.addCritical(-critical);

        mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
        mHero.findEnemy.setRange(mHero.getAtkRange());
    }

    IEnumerator UlmasPower()
    {

        mHero.atkPercent = mHero.atkPercent + atk;
        // Attack speed goes through PassiveControl.addEffect instead of atkSpeedPercent; removal
        // passes the negated value.
        mHero.GetComponent<PassiveControl>().addEffect(atkSpeed);
        mHero.hpPercent = mHero.hpPercent + hp;

        // Heal is hp percent of base max hp, truncated by the int cast: oriHp 1000 and hp 20 heal
        // 200.
        float heal = mHero.oriHp * (hp * 0.01f);


        // The total is recomputed from oriHp with the raised hpPercent, and the hp bar's x scale
        // is set to hp over total, so 800 of 1200 gives about 0.67.
        mHero.setTotalHp( mHero.Calc(mHero.oriHp, mHero.oriHp, mHero.additionHp, mHero.hpPercent));
        GameController.instance.myCanvs.heroHp[mHero.index].transform.localScale = new Vector3((float)mHero.getHp() / mHero.getTotalHp(), 1, 1);

        mHero.healToHero((int)heal,true);
        mHero.addArmor(armor);

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);
        mHero.atkPercent = mHero.atkPercent - atk;
        mHero.GetComponent<PassiveControl>().addEffect(-atkSpeed);
        mHero.hpPercent = mHero.hpPercent - hp;
        // Removal recomputes the total and rescales the bar, but it does not lower current hp
        // itself.
        mHero.setTotalHp(mHero.Calc(mHero.oriHp, mHero.oriHp, mHero.additionHp, mHero.hpPercent));
        GameController.instance.myCanvs.heroHp[mHero.index].transform.localScale = new Vector3((float)mHero.getHp() / mHero.getTotalHp(), 1, 1);

        mHero.addArmor(-armor);
    }

    IEnumerator GarimacRage()
    {

        // Same hp flow as UlmasPower, without the attack speed and armor changes.
        mHero.atkPercent = mHero.atkPercent + atk;
        mHero.hpPercent = mHero.hpPercent + hp;

        float heal = mHero.oriHp * (hp * 0.01f);

        mHero.setTotalHp( mHero.Calc(mHero.oriHp, mHero.oriHp, mHero.additionHp, mHero.hpPercent));
        GameController.instance.myCanvs.heroHp[mHero.index].transform.localScale = new Vector3((float)mHero.getHp()/mHero.getTotalHp(), 1, 1);

        mHero.healToHero((int)heal,true);

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);
        mHero.atkPercent = mHero.atkPercent - atk;
        mHero.hpPercent = mHero.hpPercent - hp;
        mHero.setTotalHp(mHero.Calc(mHero.oriHp, mHero.oriHp, mHero.additionHp, mHero.hpPercent));
        GameController.instance.myCanvs.heroHp[mHero.index].transform.localScale = new Vector3((float)mHero.getHp() / mHero.getTotalHp(),1, 1);

    }

    IEnumerator GarimacFury()
    {
        mHero.atkPercent = mHero.atkPercent + atk;
        mHero.atkSpeedPercent = mHero.atkSpeedPercent - atkSpeed;
        // Range here changes through atkRangePercent instead of additionAtkRange; the Calc and
        // setRange steps still follow.
        mHero.atkRangePercent = mHero.atkRangePercent + atkRange;

        mHero.addTarget(hp);


        mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
        mHero.findEnemy.setRange(mHero.getAtkRange());

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);
        mHero.atkPercent = mHero.atkPercent - atk;
        mHero.atkSpeedPercent = mHero.atkSpeedPercent + atkSpeed;
        mHero.atkRangePercent = mHero.atkRangePercent - atkRange;

        mHero.addTarget(-hp);
        mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
        mHero.findEnemy.setRange(mHero.getAtkRange());

    }

    IEnumerator StarBless()
    {
        mHero.atkPercent = mHero.atkPercent + atk;
        mHero.atkSpeedPercent = mHero.atkSpeedPercent - atkSpeed;
        mHero.atkRangePercent = mHero.atkRangePercent + atkRange;

        mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
        mHero.findEnemy.setRange(mHero.getAtkRange());

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);
        mHero.atkPercent = mHero.atkPercent - atk;
        mHero.atkSpeedPercent = mHero.atkSpeedPercent + atkSpeed;
        mHero.atkRangePercent = mHero.atkRangePercent - atkRange;

        mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
        mHero.findEnemy.setRange(mHero.getAtkRange());

    }

    IEnumerator HunterMaster()
    {

        mHero.addCritical(critical);
        mHero.addCriticalChance(criticalChance);

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);

        mHero.addCritical(-critical);
        mHero.addCriticalChance(-criticalChance);
    }

    IEnumerator TessWants()
    {
        mHero.atkPercent = mHero.atkPercent + atk;
        mHero.atkSpeedPercent = mHero.atkSpeedPercent - atkSpeed;
        mHero.additionAtkRange += this.atkRange;

        mHero.addCriticalChance(criticalChance);

        mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
        mHero.findEnemy.setRange(mHero.getAtkRange());

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);
        mHero.atkPercent = mHero.atkPercent - atk;
        mHero.atkSpeedPercent = mHero.atkSpeedPercent + atkSpeed;
        mHero.additionAtkRange -= this.atkRange;

        mHero.addCriticalChance(-criticalChance);

        mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
        mHero.findEnemy.setRange(mHero.getAtkRange());
    }

    IEnumerator BloodGive()
    {
        mHero.atkPercent = mHero.atkPercent+ atk;
        mHero.addCriticalChance(critical);
        // Switches the passive type for the duration. Removal sets the fixed value "vampire", not
        // whatever value was there before.
        mHero.mPassive.type = "vampireall";

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);
        mHero.atkPercent = mHero.atkPercent - atk;
        mHero.addCriticalChance(-critical);
        mHero.mPassive.type = "vampire";
    }

    IEnumerator BloodFury()
    {
        mHero.atkSpeedPercent = mHero.atkSpeedPercent - atkSpeed;
        mHero.addTarget(hp);

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);
        mHero.atkSpeedPercent = mHero.atkSpeedPercent + atkSpeed;
        mHero.addTarget(-hp);
    }

    IEnumerator JhawkMultiShot()
    {
        mHero.atkPercent = mHero.atkPercent + atk;
        mHero.addTarget(hp);

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);
        mHero.atkPercent = mHero.atkPercent - atk;
        mHero.addTarget(-hp);
    }

    IEnumerator FasterShoot()
    {
        mHero.atkPercent = mHero.atkPercent + atk;
        // The attack speed change is a fixed 3 on additionAtkSpeed, not the atkSpeed field.
        mHero.additionAtkSpeed = mHero.additionAtkSpeed - 3;

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);
        mHero.atkPercent = mHero.atkPercent - atk;
        mHero.additionAtkSpeed = mHero.additionAtkSpeed + 3;
    }

    /// <summary>
    /// Uses its own 0.1 s counter instead of startDuration, so isStageClear does not end it. It
    /// destroys itself 0.1 s after the counter reaches duration.
    /// </summary>
    IEnumerator GambleJoker()
    {
        transform.position = mHero.transform.position + new Vector3(0f, 0.5f, 0);

        float start = 0;
     
        while (true)
        {
            start += 0.1f;
            if(start >= duration){Destroy(gameObject,0.1f);yield break;}
         
            // Unity's int Random.Range excludes the max, so atk 5 gives a multiplier of 2, 3 or 4;
            // with oriAtk 100 the bonus is 200, 300 or 400.
            int randDmg = Random.Range(2, atk);
            long dmg = mHero.oriAtk * randDmg;

            // The bonus is held for one 0.1 s wait and removed before the next roll, so at most
            // one roll is applied at a time. The long product is cast to int.
            mHero.additionAtk = mHero.additionAtk + (int)dmg;
            yield return new WaitForSeconds(0.1f);
            mHero.additionAtk = mHero.additionAtk - (int)dmg;

        }
    }

    IEnumerator WaterSheild()
    {
        // Buffs every living hero in heroList, not only the caster; the object itself is moved
        // above the caster.
        transform.position = mHero.transform.position + new Vector3(0f, 0.5f, 0);

        for (int i = 0; i < GameController.instance.heroList.Count; i++)
        {
            HeroControl cur = GameController.instance.heroList[i];

            if (cur.isDead == false)
            {
                // The floating text is skipped when islow is set. Otherwise each living hero gets
                // its own instance, loaded and parented to the canvas.
                if (!GameController.instance.islow)
                {
                    GameObject txt = Resources.Load("HudTextUI") as GameObject;
                    GameObject text = Instantiate(txt, cur.transform.position, Quaternion.identity);
                    text.transform.SetParent(GameController.instance.myCanvs.GetComponent<Canvas>().transform);
                    text.GetComponent<HudTextUI>().setAnimationSpeed(0.2f);
                    text.GetComponent<HudTextUI>().SetHudText(string.Format("Atk +{0}%\nArmor +{1}", atk, armor), new Color(100f / 255f, 100f / 255f, 100f / 255f, 255f / 255f), 10);
                }

                cur.addArmor(armor);
                cur.atkPercent = cur.atkPercent + atk;
                // Each hero runs StopWaterShield with this object as its argument. Removal stops
                // it by name, which stops every StopWaterShield started by name on that hero.
                cur.StartCoroutine("StopWaterShield", this.gameObject);
            }
        }


        yield return StartCoroutine("startDuration", 1f);

        // Alive is checked again here, so armor and attack are taken back only from heroes alive
        // at removal.
        for (int i = 0; i < GameController.instance.heroList.Count; i++)
        {
            HeroControl cur = GameController.instance.heroList[i];
            if (cur.isDead == false)
            {
                cur.addArmor(-armor);
                cur.atkPercent = cur.atkPercent - atk;
                cur.StopCoroutine("StopWaterShield");
            }
        }
    }

    IEnumerator FlowerBuff()
    {
        transform.position = mHero.transform.position + new Vector3(0f, 0.5f, 0);

        for (int i = 0; i < GameController.instance.heroList.Count; i++)
        {
            HeroControl cur = GameController.instance.heroList[i];

            if (cur.isDead == false)
            {
                if(!GameController.instance.islow)
                {
                    GameObject txt = Resources.Load("HudTextUI") as GameObject;
                    GameObject text = Instantiate(txt, cur.transform.position, Quaternion.identity);
                    text.transform.SetParent(GameController.instance.myCanvs.GetComponent<Canvas>().transform);
                    text.GetComponent<HudTextUI>().setAnimationSpeed(0.2f);
                    text.GetComponent<HudTextUI>().SetHudText(string.Format("Armor +{0}\nHp +{1}%", armor, atk), new Color(100f / 255f, 100f / 255f, 100f / 255f, 255f / 255f), 10);
                }
                
                cur.addArmor(armor);
                // atk is used as the hp percent. The total is recomputed, and then healToHero is
                // given the whole new total.
                cur.hpPercent = cur.hpPercent + atk;
                cur.setTotalHp(cur.Calc(cur.oriHp, cur.oriHp, cur.additionHp, cur.hpPercent));
                cur.healToHero(cur.getTotalHp(), false);

                cur.StartCoroutine("StopFlowerBuff", this.gameObject);
            }
        }


        yield return StartCoroutine("startDuration", 1f);

        for (int i = 0; i < GameController.instance.heroList.Count; i++)
        {
            HeroControl cur = GameController.instance.heroList[i];
            if (cur.isDead == false)
            {
                cur.addArmor(-armor);
                cur.hpPercent = cur.hpPercent - atk;
                // After the hp bonus is removed, current hp is clamped so it cannot exceed the
                // lowered total; this comes first, since setTotalHp keeps the total at least hp.
                if(cur.getHp() > cur.Calc(cur.oriHp, cur.oriHp, cur.additionHp, cur.hpPercent))
                    cur.setHp(cur.Calc(cur.oriHp, cur.oriHp, cur.additionHp, cur.hpPercent));
                cur.setTotalHp(cur.Calc(cur.oriHp, cur.oriHp, cur.additionHp, cur.hpPercent));

                cur.StopCoroutine("StopFlowerBuff");
            }
        }
    }

    /// <summary>
    /// Toggles siege stance. Whether it is on is read from the animator's layer 3 weight, not from
    /// this component, so each new SiegeMode object flips the current state.
    /// </summary>
    void SiegeMode()
    {
        // Both icons are loaded before branching: leaving siege shows the plain icon, and entering
        // shows the icon with the Dis suffix.
        var normalSkill = Resources.Load<Image>(string.Format("HeroSkill/img/{0}Dis", skillName));
        var siegeSkill = Resources.Load<Image>(string.Format("HeroSkill/img/{0}", skillName));
        if (mHero.mAnimator.GetLayerWeight(3) > 0)
        {
            // Subtracts the attack percent saved on entry in HeroSkillControl.beforBuffAtk, so
            // this object's own atk value does not matter here; the other stats use this object's
            // fields.
            mHero.atkPercent -= mHero.GetComponent<HeroSkillControl>().beforBuffAtk;
            mHero.atkSpeedPercent = mHero.atkSpeedPercent - atkSpeed;
            mHero.moveSpeedPercent -= moveSpeed;
            mHero.additionAtkRange -= atkRange;
            mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
            mHero.findEnemy.setRange(mHero.getAtkRange());

            mHero.atkEffect = "attack_bigarrow";		            
            mHero.findEnemy.attackTrigger = "attack";
            mHero.mAnimator.SetLayerWeight(3, 0);
            mHero.mAnimator.SetLayerWeight(1, 1);
            mHero.GetComponent<Rigidbody2D>().isKinematic = false;

            GameController.instance.myCanvs.herosSkill[index].GetComponent<Image>().sprite = siegeSkill.sprite;
            GameController.instance.myCanvs.herosSkill_bg[index].sprite = siegeSkill.sprite;
        }
        else
        {
            mHero.atkPercent += atk;
            // Siege adds attack speed on entry and subtracts it on exit, the reverse of the timed
            // buffs.
            mHero.atkSpeedPercent = mHero.atkSpeedPercent + atkSpeed;
            mHero.moveSpeedPercent += moveSpeed;
            mHero.additionAtkRange += atkRange;
            mHero.GetComponent<HeroSkillControl>().beforBuffAtk = atk;

            mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
            mHero.findEnemy.setRange(mHero.getAtkRange());


            mHero.atkEffect = "attack_bigarrow_skill";
            mHero.findEnemy.attackTrigger = "skill_attack";
            // The animator is rebound and the skill trigger fired only when setAttackEffect
            // returns 0.
            if(mHero.setAttackEffect("Skill1_attack") == 0)
            {
                mHero.mAnimator.Rebind();
                mHero.mAnimator.SetTrigger("skill");
            }
            mHero.mAnimator.SetLayerWeight(3, 1);
            mHero.mAnimator.SetLayerWeight(1, 0);
            // A kinematic Rigidbody2D is not moved by forces, which holds the hero in place while
            // sieged; the exit branch sets it back.
            mHero.GetComponent<Rigidbody2D>().isKinematic = true;
            GameController.instance.myCanvs.herosSkill[index].GetComponent<Image>().sprite = normalSkill.sprite;            
            GameController.instance.myCanvs.herosSkill_bg[index].sprite = normalSkill.sprite;            
            // The entering object is destroyed after 15 s, but siege stays on, since its state
            // lives in the animator, until a later SiegeMode call takes the exit branch.
            Destroy(gameObject, 15f);
        }
    }

    IEnumerator Greedy()
    {
        mHero.atkSpeedPercent = mHero.atkSpeedPercent - atkSpeed;
        mHero.additionMoveSpeed += moveSpeed;
        mHero.addTarget(hp);
        mHero.mAnimator.SetLayerWeight(1, 0);
        mHero.mAnimator.SetLayerWeight(3, 0);
        mHero.mAnimator.SetLayerWeight(4, 1);
        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);

        mHero.atkSpeedPercent = mHero.atkSpeedPercent + atkSpeed;
        mHero.additionMoveSpeed -= moveSpeed;
        mHero.addTarget(-hp);
        // Layers 1 and 3 are set back to full weight whatever their weights were before the buff.
        mHero.mAnimator.SetLayerWeight(1, 1);
        mHero.mAnimator.SetLayerWeight(3, 1);
        mHero.mAnimator.SetLayerWeight(4, 0);
    }

    IEnumerator ThunderGod()
    {
        // hp is added to atkPercent at once, while the layer switch waits 0.8 s after the begin
        // trigger.
        mHero.mAnimator.SetTrigger("begin");

        mHero.atkPercent += hp;
        yield return new WaitForSeconds(0.8f);
        mHero.mAnimator.SetLayerWeight(1, 0);
        mHero.mAnimator.SetLayerWeight(2, 0);
        mHero.mAnimator.SetLayerWeight(4, 1);
        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);

        mHero.atkPercent -= hp;
        mHero.mAnimator.SetLayerWeight(1, 1);
        mHero.mAnimator.SetLayerWeight(2, 1);
        mHero.mAnimator.SetLayerWeight(4, 0);
    }

    IEnumerator SwordGod()
    {
        mHero.atkSpeedPercent = mHero.atkSpeedPercent - atkSpeed;
        // The passive attack speed change is a fixed 80, removed by the matching -80 call.
        mHero.mPassive.plusAtkSpeed(80);
        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);

        mHero.atkSpeedPercent = mHero.atkSpeedPercent + atkSpeed;
        mHero.mPassive.plusAtkSpeed(-80);
    }

    IEnumerator BloodOfFirst()
    {
        mHero.atkPercent = mHero.atkPercent + atk;
        mHero.atkSpeedPercent = mHero.atkSpeedPercent - atkSpeed;
        mHero.additionAtkRange += this.atkRange;

        mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
        mHero.findEnemy.setRange(mHero.getAtkRange());

        //스킬 종료 코드
        yield return StartCoroutine("startDuration", 1f);
        mHero.atkPercent = mHero.atkPercent - atk;
        mHero.atkSpeedPercent = mHero.atkSpeedPercent + atkSpeed;
        mHero.additionAtkRange -= this.atkRange;

        mHero.setAtkRange(mHero.Calc(mHero.getAtkRange(), mHero.oriAtkRange, mHero.additionAtkRange, mHero.atkRangePercent));
        mHero.findEnemy.setRange(mHero.getAtkRange());
    }

    IEnumerator GoliathBless()
    {
        transform.position = mHero.transform.position + new Vector3(0f, 0.5f, 0);

        for (int i = 0; i < GameController.instance.heroList.Count; i++)
        {
            HeroControl cur = GameController.instance.heroList[i];

            if (cur.isDead == false)
            {
                if (!GameController.instance.islow)
                {
                    GameObject txt = Resources.Load("HudTextUI") as GameObject;
                    GameObject text = Instantiate(txt, cur.transform.position, Quaternion.identity);
                    text.transform.SetParent(GameController.instance.myCanvs.GetComponent<Canvas>().transform);
                    text.GetComponent<HudTextUI>().setAnimationSpeed(0.2f);
                    text.GetComponent<HudTextUI>().SetHudText(string.Format("ATK +{0}%\nARMOR +{1}%\nATK SPEED +{2}%", atk, armor, atkSpeed), new Color(100f / 255f, 100f / 255f, 100f / 255f, 255f / 255f), 10);
                }

                // armor is a percent of each hero's oriArmor: oriArmor 50 with armor 20 adds 10.
                // Removal recomputes the same product, so it matches while oriArmor is unchanged.
                cur.addArmor((cur.oriArmor * (armor * 0.01f)));
                cur.atkPercent = cur.atkPercent + atk;
                cur.atkSpeedPercent = cur.atkSpeedPercent - atkSpeed;
                cur.StartCoroutine("StopGoliathBless", this.gameObject);
            }
        }


        yield return StartCoroutine("startDuration", 1f);


        for (int i = 0; i < GameController.instance.heroList.Count; i++)
        {
            HeroControl cur = GameController.instance.heroList[i];
            if (cur.isDead == false)
            {
                cur.addArmor(-(cur.oriArmor * (armor * 0.01f)));
                cur.atkPercent = cur.atkPercent - atk;
                cur.atkSpeedPercent = cur.atkSpeedPercent + atkSpeed;
                cur.StopCoroutine("StopGoliathBless");
            }
        }
    }

    /// <summary>
    /// Shared timer. start grows by addTime before each check, so the first check already counts
    /// one tick: with duration 5, a 1 s tick ends after about 4 s of waiting and a 0.1 s tick after
    /// about 4.9 s.
    /// </summary>
    IEnumerator startDuration(float addTime)
    {
        float start = 0;
        while (true)
        {
            start += addTime;
            // A cleared stage forces the end at the next check, whatever time is left.
            if (GameController.instance.isStageClear) { start = 9999f; }
            
            if (start >= duration)
            {
                
                // The beam skills restart the hero's target search, which was stopped in Start.
                if (skillName.Equals("FireCatSpray"))
                {
                    mHero.findEnemy.StartCoroutine("FindTargetMonsterAttack");
                }
                else if (skillName.Equals("RainbowBeam"))
                {
                    mHero.findEnemy.StartCoroutine("FindTargetMonsterAttack");
                }

                // The 0.5 s delay gives a caller waiting on this coroutine time to run its removal
                // steps before the object goes away.
                Destroy(gameObject, 0.5f);
                yield break;
            }

            yield return new WaitForSeconds(addTime);
        }

    }

    /// <summary>
    /// Only colliders tagged Monster count, and they must carry MonsterDamaged. For the five area
    /// skills a flag on the monster is raised first, then a coroutine named skillName is started on
    /// the monster with this object, so MonsterDamaged needs a coroutine of each such name.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Monster"))
        {
            var mon = other.gameObject.GetComponent<MonsterDamaged>();

            switch(skillName)
            {
                case "FireCatSpray"  : if(!mon.isFireSpray) { mon.isFireSpray = true; } break; 
                case "RainbowBeam"   : if(!mon.isRainbowBeam) { mon.isRainbowBeam = true; } break; 
                case "KnifeBarrier"  : if(!mon.isKnifeBarrier) { mon.isKnifeBarrier = true; } break; 
                case "LifeDrain"     : if(!mon.isLifeDrain) { mon.isLifeDrain = true; } break; 
                case "ThunderGod"    : if(!mon.isThunderGod) { mon.isThunderGod = true; } break; 
            }

            mon.StartCoroutine( skillName , this.gameObject);
        }
    }

    /// <summary>
    /// Clears the flag, then stops by name every skillName coroutine started by name on that
    /// monster, including ones started by another object with the same skill.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Monster"))
        {
            var mon = other.gameObject.GetComponent<MonsterDamaged>();

            switch(skillName)
            {
                case "FireCatSpray"  : mon.isFireSpray = false; break; 
                case "RainbowBeam"   : mon.isRainbowBeam = false; break; 
                case "KnifeBarrier"  : mon.isKnifeBarrier = false; break; 
                case "LifeDrain"     : mon.isLifeDrain = false; break; 
                case "ThunderGod"    : mon.isThunderGod = false; break; 
            }

            mon.StopCoroutine( skillName );
        }
    }

    /// <summary>
    /// Moves the object by up to 0.01 on each axis every 0.1 s. The offsets add up as a random walk
    /// and are never reset, and the loop runs until the object is destroyed.
    /// </summary>
    IEnumerator Vibe()
    {
        while (true)
        {
            transform.position += new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f), 0f);
            
            if (skillName.Equals("FireCatSpray") || skillName.Equals("RainbowBeam"))
            {

                // The two beam skills refire the hero's skill trigger on every tick.
                mHero.mAnimator.SetTrigger("skill");
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
