/*
 * Runs one hero unit in battle. Start hands the hero to XmlLoader for its base data, then works
 * out the level from stored experience and scales stats by level, over-levels and a summon bonus.
 * When a GameController exists, it also attaches an animation event that calls AttackMonster.
 * AttackMonster turns FindEnemy's close targets into pooled attack effects that carry computed
 * damage, a critical flag and sometimes a passive. Damaged and healToHero move hp and the canvas
 * bars, and HeroDead and revibe switch the hero off and on. The private coroutines apply or undo
 * buff and debuff effects, most by polling once a second until their skill object is destroyed.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HeroControl : MonoBehaviour
{

    /// <summary>
    /// 에니메이션
    /// </summary>
    public Animator mAnimator;
    /// <summary>
    /// Filled in Start from the Animator's runtime controller; setAttackEffect searches its clips
    /// by name.
    /// </summary>
    public RuntimeAnimatorController mAnimation;
    public Transform AttackSpot;

    /// <summary>
    /// Holds the clip most recently passed to setAttackEffect, which either received the attack
    /// event or already had one.
    /// </summary>
    public AnimationClip
        atk_clip;

    /// <summary>
    /// Shown while AttackStop holds the hero's target search, and hidden again when the search
    /// resumes.
    /// </summary>
    public GameObject nonAttack;
    public GameObject healingEffect;

    public PassiveControl mPassive;
    public FindEnemy findEnemy;
    public ItemControl myItems;
    public HeroMove mMove;
    public HeroSkillControl mSkills;

    //영웅아이디
    public int index;
    public int takeIdx;
    public int listIdx;
    /// <summary>
    /// id is the GameObject's name, set in Start; it keys the per-hero ObscuredPrefs over-level
    /// entries, the snapshot resource and the per-hero special cases.
    /// </summary>
    public string id, type;
    //기본정보
    //이름
    public string heroName, atkEffect;
    //레벨당 경험치
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt levelBalance;

    /// <summary>
    /// 스테이터스
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt
        oriAtk,
        oriHp,
        additionAtk,
        additionHp;

    /// <summary>
    /// Start copies the current stats into the ori* bases, addition* holds flat additions and
    /// *Percent holds percent modifiers, and the Calc overloads combine them; a Percent of 10 means
    /// +10%.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat
        oriArmor,
        oriAtkSpeed,
        oriMoveSpeed,
        oriAtkRange,
        additionAtkSpeed,
        additionMoveSpeed,
        additionAtkRange,
        atkPercent,
        atkSpeedPercent,
        moveSpeedPercent,
        atkRangePercent,
        hpPercent,
        armorPercent;

    /// <summary>
    /// The *_rate fields are per-level growth: Start multiplies each by level - 1, and AddStatus
    /// adds one step per level up.
    /// </summary>
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt atk, atk_rate;  //공격력
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt totalHp, hp, hp_rate;            //체력
    CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat hpRegen, hpregen_rate;            //체력재생
    CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat armor, armor_rate;  //방어도
    bool isCritical; //공격시 치명타여부
    CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat critical, critical_rate;  //공격시 치명타 확률
    /// <summary>
    /// As CriticalDamage uses them, criticalChance is the percent chance out of 100 and critical is
    /// the multiplier applied to atk.
    /// </summary>
    CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat criticalChance, criticalChance_rate; //치명타 데미지   
    /// <summary>
    /// Every increase through addAtkSpeed or AddStatus subtracts from atkSpeed, so growth makes
    /// this value smaller.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat atkSpeed, atkSpeed_rate;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat atkRange, atkRange_rate, moveSpeed, moveSpeed_rate; //이동속도
    /// <summary>
    /// target grows by targetRate each time setLevel caps at maxLv, and Start doubles it once a
    /// high over-level is reached.
    /// </summary>
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt target, targetRate;    //대상수
    /// <summary>
    /// Cumulative experience needed to pass the level where setLevel stopped; setNeedExp uses it to
    /// carry leftover exp.
    /// </summary>
    float beforeLevelExp;
    /// <summary>
    /// sumExp is the total experience earned, exp is the progress inside the current level, and
    /// needExp is the size of the current level.
    /// </summary>
    CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat sumExp, exp, needExp;   //경험치
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt level, overLv, overoverLv;

    /// <summary>
    /// Read from ObscuredPrefs in Start, so Unity serialization does not keep them.
    /// </summary>
    [System.NonSerialized]
    public int maxLv, overMaxLv;
    public bool
        isDead, isDotDmg, isReduceArmor, ongame;

    /// <summary>
    /// Marker object created by AcidRain; AttackMonster mirrors its x scale together with the
    /// hero's.
    /// </summary>
    public GameObject ArmorRed;

    /// <summary>
    /// These accessors read or write the obscured fields as plain values, and the add* methods
    /// change a stat by a delta.
    /// </summary>
    public int getAtk() { return atk; }
    public int getTotalHp() { return totalHp; }
    public int getHp() { return hp; }
    public int getTarget() { return target; }
    public int getLevel() { return level; }
    public int getOverLevel() { return overLv; }
    public float getHpregen() { return hpRegen; }
    public float getArmor() { return armor; }
    public float getCritical() { return critical; }
    public float getCriticalChance() { return criticalChance; }
    public float getAtkSpeed() { return atkSpeed; }
    public float getAtkRange() { return atkRange; }
    public float getMoveSpeed() { return moveSpeed; }
    public float getExp() { return exp; }
    public float getNeedExp() { return needExp; }
    public float getSumExp() { return sumExp; }
    public int getAtkRate() { return atk_rate; }
    public int getTargetRate() { return targetRate; }
    public int getHpRate() { return hp_rate; }
    public float getHpregenRate() { return hpregen_rate; }
    public float getArmorRate() { return armor_rate; }
    public float getCriticalRate() { return critical_rate; }
    public float getCriticalChanceRate() { return criticalChance_rate; }
    public float getAtkSpeedRate() { return atkSpeed_rate; }
    public float getAtkRangeRate() { return atkRange_rate; }
    public float getMoveSpeedRate() { return moveSpeed_rate; }
    public void setAtk(int _atk) { atk = _atk; }
    /// <summary>
    /// Never lets totalHp fall below the current hp: with hp at 500, setTotalHp(300) leaves totalHp
    /// at 500.
    /// </summary>
    public void setTotalHp(int _hp) { totalHp = _hp; if (totalHp < hp) { totalHp = hp; } }
    public void setHp(int _hp) { hp = _hp; }
    public void setTarget(int _target) { target = _target; }
    public void setHpregen(float _hpRgen) { hpRegen = _hpRgen; }
    public void setArmor(float _armor) { armor = _armor; }
    public void setCritical(float _critical) { critical = _critical; }
    public void setCriticalChance(float _criticalChange) { criticalChance = _criticalChange; }
    public void setAtkSpeed(float _atkSpeed) { atkSpeed = _atkSpeed; }
    public void setAtkRange(float _atkRange) { atkRange = _atkRange; }
    public void setMoveSpeed(float _moveSpeed) { moveSpeed = _moveSpeed; }
    public void setExp(float _exp) { exp = _exp; }
    public void setSumExp(float _exp) { sumExp = _exp; }
    public void setAtkRate(int _atk) { atk_rate = _atk; }
    public void setTargetRate(int _target) { targetRate = _target; }
    public void setHpRate(int _hp) { hp_rate = _hp; }
    public void setHpregenRate(float _hpRgen) { hpregen_rate = _hpRgen; }
    public void setArmorRate(float _armor) { armor_rate = _armor; }
    public void setCriticalRate(float _critical) { critical_rate = _critical; }
    public void setCriticalChanceRate(float _criticalChange) { criticalChance_rate = _criticalChange; }
    public void setAtkSpeedRate(float _atkSpeed) { atkSpeed_rate = _atkSpeed; }
    public void setAtkRangeRate(float _atkRange) { atkRange_rate = _atkRange; }
    public void setMoveSpeedRate(float _moveSpeed) { moveSpeed_rate = _moveSpeed; }
    public void addAtk(int _atk) { atk += _atk; }
    public void addTotalHp(int _hp) { totalHp += _hp; }
    public void addHp(int _hp) { hp += _hp; }
    public void addTarget(int _target) { target += _target; }
    public void addHpregen(float _hpRgen) { hpRegen += _hpRgen; }
    public void addArmor(float _armor) { armor += _armor; }
    public void addCritical(float _critical) { critical += _critical; }
    public void addCriticalChance(float _criticalChange) { criticalChance += _criticalChange; }
    /// <summary>
    /// Subtracts, unlike the other add methods: addAtkSpeed(0.1f) turns 1.0 into 0.9.
    /// </summary>
    public void addAtkSpeed(float _atkSpeed) { atkSpeed -= _atkSpeed; }
    public void addAtkRange(float _atkRange) { atkRange += _atkRange; }
    public void addMoveSpeed(float _moveSpeed) { moveSpeed += _moveSpeed; }
    public void addExp(float _exp) { exp += _exp; }
    public void addNeedExp(float _exp) { needExp += _exp; }
    public void addSumExp(float _exp) { sumExp += _exp; }
    //Level up시 Needxp재설정
    public void setNeedExp()
    {
        //나머지 경험치는 유지
        needExp = level * levelBalance;
        // At level 1 exp already counts from zero, so nothing is carried.
        if (level > 1)
        {
            // Removes the experience that belongs to earlier levels. With levelBalance 100 and
            // sumExp 350, setLevel stops at level 3 with beforeLevelExp 600, so needExp becomes
            // 300 and exp becomes 350 - (600 - 300) = 50. This depends on setLevel having just set
            // beforeLevelExp.
            exp = exp - (beforeLevelExp - needExp);
        }
    }
    // Use this for initialization
    private void Start()
    {
        // Both caps must be known before setLevel and the over-level check below run.
        maxLv = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("heromaxlevel");
        overMaxLv = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("overlvmax");
        //setID
        id = this.gameObject.name;
        //XML에서 파싱하여 로드함.
        XmlLoader.setLoadFrom("XML/Hero");
        // Hands this component to the XML loader for its base data; every step after this builds
        // on those values.
        XmlLoader._HeroInfoLoadByXml(this);
        //총경험치 재설정
        sumExp = exp;
        // setLevel compares its cumulative thresholds against sumExp, which was just copied from
        // the loaded exp, so this order matters.
        setLevel();
        //재설정
        setNeedExp();

        // Applies the growth for every level above 1 at once: with atk_rate 5 at level 10, atk
        // rises by 45. Speed growth goes through addAtkSpeed and so lowers atkSpeed.
        addAtk(getAtkRate() * (getLevel() - 1));
        addHp(getHpRate() * (getLevel() - 1));
        addArmor(getArmorRate() * (getLevel() - 1));
        addHpregen(getHpregenRate() * (getLevel() - 1));
        addAtkRange(getAtkRangeRate() * (getLevel() - 1));
        addAtkSpeed(getAtkSpeedRate() * (getLevel() - 1));
        addCritical(getCriticalRate() * (getLevel() - 1));
        addCriticalChance(getCriticalChanceRate() * (getLevel() - 1));
        addMoveSpeed(getMoveSpeedRate() * (getLevel() - 1));

        //초월레벨 체크 및 초과레벨 능력치 부여
        overLv = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(string.Format("{0}_overLv", id));
        // The second over-level tier is read only when the first tier is exactly 60.
        if (overLv == 60)
        {
            overoverLv = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(string.Format("{0}_overoverLv", id));
        }
        // Each over-level raises level by one and applies AddStatus(true), which grows only atk
        // and hp.
        if (overLv > 0)
        {
            //초과레벨만큼 레벨 루프'
            level += overLv;
            for (int i = 0; i < overLv; i++)
            {
                AddStatus(true);
            }
            // Near the combined cap, addTarget(target) doubles the target count: with maxLv 50 and
            // overMaxLv 60, this needs level 95 or more.
            if (level >= overMaxLv + maxLv - 15)
            {
                addTarget(target);
            }
        }
        // overoverLv adds the same over-level growth but does not raise level; setHeroInfo adds it
        // to the shown level instead.
        if (overoverLv > 0)
        {
            for (int i = 0; i < overoverLv; i++)
            {
                AddStatus(true);
            }
        }

        // The bases are taken from the fully levelled stats, replacing whatever AddStatus added to
        // oriAtk above.
        oriAtk = atk;
        oriHp = hp;

        // summonbonus is a percent, and hp gets twice the bonus: with 10, oriAtk 200 becomes 220
        // and oriHp 1000 becomes 1200. The int casts drop fractions.
        oriAtk += (int)(oriAtk * (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("summonbonus") * 0.01f));
        oriHp += (int)(oriHp * (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("summonbonus") * 0.01f * 2f));

        oriAtkSpeed = atkSpeed;
        oriMoveSpeed = moveSpeed;
        oriAtkRange = atkRange;
        oriArmor = armor;

        // hp starts full at oriHp plus additionHp, raised by hpPercent: 1200 with hpPercent 50
        // gives 1800.
        hp = totalHp = Calc(oriHp, oriHp, additionHp, hpPercent);
        // A hero with a passive gets it levelled to the level without over-levels; a hero without
        // one has its items set up instead.
        if (mPassive)
        {
            mPassive.skillLevelUp(level - overLv);
        }
        else
        {
            myItems.setItemsInfo();
        }
        // Everything that touches animation, the canvas and the pool runs only when a
        // GameController instance exists.
        if (GameController.instance != null)
        {
            findEnemy.setRange(atkRange);
            //Animator 초기화
            mAnimator = this.gameObject.GetComponent<Animator>();
            mAnimation = mAnimator.runtimeAnimatorController;

            //Attack animation에 이벤트 부착
            setAttackEffect("Attack");
            // These two heroes also get the event on their transformed attack clip. For liana,
            // atkEffect is switched first, so that clip and the pooled effect below carry the
            // lightning effect, while the plain Attack clip keeps the loaded one.
            if (id.Equals("kingoldlin"))
            {
                setAttackEffect("Trans_Attack");
            }
            else if (id.Equals("liana"))
            {
                atkEffect = "attack_lightning_splash";
                setAttackEffect("Trans_Attack");
            }
            GamePlayMoaController.instance.setMoaBonusToHero(id);
            //체력, 레벨 정보 표기
            setHeroInfo();

            //objpool attack let
            GameObject let = ObjectPool.Instantiate(string.Format("Attack/{0}", atkEffect), atkEffect, GameController.instance.inintObjects, GameController.instance.inintObjects.transform.position);
            // Makes one instance of the current atkEffect through ObjectPool under the init
            // objects and leaves it inactive.
            let.SetActive(false);
        }
    }


    /// <summary>
    /// Only clears the references this component holds; nothing is destroyed here.
    /// </summary>
    private void OnDestroy()
    {
        mAnimator = null;
        mAnimation = null;
        AttackSpot = null;
        atk_clip = null;
        nonAttack = null;
        healingEffect = null;
        mPassive = null;
        findEnemy = null;
        myItems = null;
        mMove = null;
        mSkills = null;
    }
    /// <summary>
    /// 영웅의 정보 초기화
    /// </summary>
    /// <param name="_heroName"></param>
    /// <param name="_atkEffect"></param>
    /// <param name="_atk"></param>
    /// <param name="_hp"></param>
    /// <param name="_hpRegen"></param>
    /// <param name="_armor"></param>
    /// <param name="_atkRange"></param>
    /// <param name="_atkSpeed"></param>
    /// <param name="_cri"></param>
    /// <param name="_criticalChance"></param>
    /// <param name="_moveSpeed"></param>
    public void setInfo(string _heroName, string _atkEffect, int _atk, int _hp, float _hpRegen, float _armor, float _atkRange, float _atkSpeed, float _cri, float _criticalChance, float _moveSpeed, int _levelBalance, int _target)
    {
        // Sets only the live stats; Start takes the ori* bases later. levelBalance set here drives
        // needExp and setLevel.
        heroName = _heroName;
        atkEffect = _atkEffect;
        atk = _atk;
        armor = _armor;
        hp = _hp;
        hpRegen = _hpRegen;
        atkSpeed = _atkSpeed;
        atkRange = _atkRange;
        moveSpeed = _moveSpeed;
        critical = _cri;
        criticalChance = _criticalChance;
        levelBalance = _levelBalance;
        target = _target;
    }


    /// <summary>
    /// Hero정보
    /// </summary>
    private void setHeroInfo()
    {
        // The shown level includes overoverLv, which never enters level itself.
        GameController.instance.myCanvs.heroLevels[index].text = (level + overoverLv).ToString();
       
        // Loads an Image from Resources at Herosnap/<id> and copies its sprite into this hero's
        // slot.
        Image snap = Resources.Load<Image>(string.Format("Herosnap/{0}", id));
        GameController.instance.myCanvs.heroSnaps[index].sprite = snap.sprite;

        // When exp has reached needExp, the bar keeps its previous scale; otherwise it shows exp /
        // needExp, so 50 / 300 scales x to about 0.17.
        if (exp < needExp)
        {
            GameController.instance.myCanvs.heroExp[index].transform.localScale = new Vector3((float)exp / needExp, 1, 1);
        }
    }

    /// <summary>
    /// 레벨 설정
    /// </summary>
    public void setLevel()
    {
        // Walks the levels from 1 and adds each level number to nowlevel, so the threshold for
        // passing level n is levelBalance * (1 + 2 + ... + n); with levelBalance 100 the
        // thresholds are 100, 300 and 600.
        int nowlevel = 0;
        level = 1;
        while (true)
        {
            //만렙
            if (level >= maxLv)
            {
                // At the cap the loop stops without updating beforeLevelExp. Each call that
                // reaches the cap also adds targetRate and lowers GameController's heroExpCount by
                // one.
                level = maxLv;
                addTarget(targetRate);
                if (GameController.instance != null)
                {
                    GameController.instance.heroExpCount--;
                }
                break;
            }
            nowlevel += level;
            beforeLevelExp = nowlevel * levelBalance;

            // Stops at the first level whose cumulative threshold exceeds sumExp: with sumExp 350
            // and levelBalance 100, level is left at 3.
            if (beforeLevelExp > sumExp)
            {
                break;
            }
            level++;
        }
    }

    /// <summary>
    /// 유니티 공격 애니매이션에 공격 이벤트 삽입
    /// </summary>
    public int setAttackEffect(string clip)
    {
        // Last throws if the controller has no clip with this name; when several match, the last
        // one is used.
        atk_clip = mAnimation.animationClips.Where(m => m.name == clip).Last();
        // A clip that already has any event is left alone and 1 is returned, so repeat calls do
        // not stack events.
        if (atk_clip.events.Count() > 0)
        {
            return 1;
        }
        AnimationEvent evt = new AnimationEvent();
        evt.functionName = "AttackMonster";
        evt.stringParameter = atkEffect;
        // The event fires 0.3 seconds into the clip and calls AttackMonster on this object with
        // atkEffect as its argument, captured at this moment.
        evt.time = 0.3f;
        atk_clip.AddEvent(evt);
        return 0;
    }


    private void AttackMonster(string effect)
    {

        // target_close holds indexes into GameController's monsterList; indexes past its end are
        // skipped.
        for (int i = 0; i < findEnemy.target_close.Count; i++)
        {
            if (findEnemy.target_close[i] < GameController.instance.monsterList.Count)
            {
                int idx = findEnemy.target_close[i];
                findEnemy.target = GameController.instance.monsterList[idx];
                // A dead monster ends the whole attack, including any remaining targets and the
                // sound at the end.
                if (GameController.instance.monsterList[idx].getHp() <= 0)
                {
                    //죽은 몬스터에게 공격을 가할경우 중단한다.
                    return;
                }
                // The effect spawns 10 units along z from AttackSpot.
                GameObject atkeffect = ObjectPool.Instantiate(string.Format("Attack/{0}", effect), effect, null, AttackSpot.position + new Vector3(0, 0, 10));
                atkeffect.SetActive(true);
                        
                // Sets the x scale by which side of world x = 0 the target is on, and mirrors
                // ArmorRed the same way.
                if (findEnemy.target.transform.position.x > 0)
                {
                    transform.localScale = new Vector3(1, 1, 1);
                    if (ArmorRed)
                    {
                        ArmorRed.transform.localScale = new Vector3(1, 1, 1);
                    }
                }
                else
                {
                    transform.localScale = new Vector3(-1, 1, 1);
                    if (ArmorRed)
                    {
                        ArmorRed.transform.localScale = new Vector3(-1, 1, 1);
                    }
                }

                // Damage is Calc(atk, atk, additionAtk, atkPercent) plus the critical extra. With
                // atk 100, additionAtk 20 and atkPercent 10 this gives 132, and a critical with
                // multiplier 1.5 adds 150, for 282. CriticalDamage runs while this argument is
                // built, so isCritical is current for the next message.
                atkeffect.SendMessage("setDmg", Calc(atk, atk, additionAtk, atkPercent) + CriticalDamage());
                atkeffect.SendMessage("setCritical", isCritical);
                atkeffect.SendMessage("setIndex", findEnemy.target.idx);
                atkeffect.SendMessage("setTarget", findEnemy.target);
                atkeffect.SendMessage("Shoot", findEnemy.target.transform);
                // The effect is given this hero and its items directly, after the messages.
                atkeffect.GetComponent<AttackControl>().mHero = this;
                atkeffect.GetComponent<AttackControl>().mItem = myItems;
                // A passive is attached only when its passiveType is attack.
                if (mPassive && mPassive.passiveType.Equals("attack"))
                {
                    setPassvieAttack(atkeffect);
                }
            }
        }
        MakeEffect(string.Format("Sound/Attack/{0}", effect), this.transform.position);
    }

    /**
     * passive속성공격 타입에 따른 진행
     */
    public void setPassvieAttack(GameObject attack)
    {
        switch (mPassive.type)
        {
            case "stun":
                // stun attaches the passive when a roll from 0 to 100 is at or below the effect
                // rate, so a rate of 25 is about a one-in-four chance.
                if (Random.Range(0f, 100f) <= mPassive.geteffectRate())
                {
                    attack.GetComponent<AttackControl>().passive = mPassive;
                }
                break;
            case "swordmaster":
                // swordmaster builds a counter by its passive's getAtkSpeed on each attack. When
                // the counter reaches the effect rate, the passive is attached and the counter
                // returns to zero, so with a step of 20 and a rate of 100 every fifth attack
                // carries it.
                mPassive.plusCritical(mPassive.getAtkSpeed());
                if (mPassive.getCritical() >= mPassive.geteffectRate())
                {
                    //강제 발동
                    attack.GetComponent<AttackControl>().passive = mPassive;
                    mPassive.plusCritical(-mPassive.getCritical());
                }
                break;
            // Any other passive type is attached on every attack.
            default:
                attack.GetComponent<AttackControl>().passive = mPassive;
                break;
        }
    }

    /// <summary>
    /// 치명타
    /// </summary>
    /// <returns></returns>
    private int CriticalDamage()
    {
        // Sets isCritical as a side effect. The extra is based on raw atk, not on the Calc result,
        // so atk 100 with critical 1.5 adds 150.
        float rate = Random.Range(0f, 100f);
        if (criticalChance >= rate)
        {
            isCritical = true;
            return (int)(atk * critical);
        }
        isCritical = false;
        return 0;
    }

    //Level up
    public void LvUp()
    {
        // Recomputes level from sumExp, then restarts exp at 0 with needExp for the new level.
        // Stats grow one step per call, however many levels setLevel moved.
        setLevel();
        // Unlike setHeroInfo, this label shows level without overoverLv.
        GameController.instance.myCanvs.heroLevels[index].text = level.ToString();
        leveUpEffect();
        exp = 0;
        needExp = level * levelBalance;
        //스텟 증가
        AddStatus(false);

        // Reaching level 5 before the skill tutorial flag is set opens the tutorial and pauses the
        // game with timeScale 0.
        if (level == 5 && !CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("tuto_skill"))
        {
            TutorialController.instance.loadTutoList("skill");
            TutorialController.instance.showTutoPanel();
            Time.timeScale = 0;
        }
        if (level == 40 && !CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("first_40"))
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("first_40", true);
        }
        if (mSkills)
        {
            // Skills are levelled to the level without over-levels, while the passive gains one
            // level per call.
            mSkills.setLevel(level - overLv);
        }
        if (mPassive)
        {
            mPassive.skillLevelUp(1);
        }
    }

    /// <summary>
    /// 스텟증가
    /// </summary>
    private void AddStatus(bool over)
    {
        // Over-level growth for heroes of type Normal gives five times atk_rate; oriAtk moves
        // together with atk.
        if (over && type.Equals("Normal"))
        {
            atk += atk_rate * 5;
            oriAtk += atk_rate * 5;
        }
        else
        {
            atk += atk_rate;
            oriAtk += atk_rate;
        }
        // A dead hero's hp stays at 0 while totalHp still grows.
        if (!isDead)
        {
            hp += hp_rate;
        }
        totalHp += hp_rate;

        // The remaining stats grow only on normal level ups, and atkSpeed decreases.
        if (!over)
        {
            armor += armor_rate;
            hpRegen += hpregen_rate;
            atkRange += atkRange_rate;
            atkSpeed -= atkSpeed_rate;
            critical += critical_rate;
            criticalChance += criticalChance_rate;
            moveSpeed += moveSpeed_rate;
        }
    }


    /// <summary>
    /// Hero 가 데미지를 입을때 처리
    /// </summary>
    /// <param name="dmg"></param>
    public void Damaged(int dmg)
    {
        // Damage to a hero already at or below 0 is ignored, so HeroDead is started only from the
        // hit that crosses zero.
        if (hp <= 0)
        {
            hp = 0;
            return;
        }
        // Armor adjusts the raw damage before it is shown and subtracted.
        int damage = getClacDmg(dmg);
        HudText(damage, transform.position + new Vector3(0, 0.5f, 0), "Normal");
        hp -= damage;

        if (hp <= 0)
        {
            hp = 0;
        }
        // The hp bar scale is hp / totalHp, so 300 / 1200 gives 0.25.
        GameController.instance.myCanvs.heroHp[index].transform.localScale = new Vector3((float)hp / totalHp, 1, 1);
        mAnimator.SetTrigger("damage");
        GameController.instance.myCanvs.heroDamaged[index].SetTrigger("damage");
        if (hp <= 0)
        {
            // Target search stops before the death coroutine starts; both are addressed by name.
            findEnemy.StopCoroutine("FindTargetMonsterAttack");
            StartCoroutine("HeroDead");
        }
    }

    /**
     * BAtk버전
     */
    private int getClacDmg(int dmg)
    {
        // Positive armor cuts damage by the DamageReduction percent, so armor 10 turns 100 damage
        // into 62. Zero or negative armor uses the other branch: armor -5 gives 100 + (int)(100 *
        // (1 - 0.94^5)) = 126, and armor 0 leaves the damage unchanged.
        if (armor > 0)
        {
            return (int)(dmg - (float)dmg * DamageReduction() / 100);
        }
        else
        {
            return dmg + (int)(dmg * (1 - Mathf.Pow(0.94f, -armor)));
        }

    }

    //방어력별 데미지 감소량
    private float DamageReduction()
    {
        // Percent reduction is 6a / (1 + 0.06a): armor 10 gives 37.5, and the value approaches but
        // never reaches 100.
        return (0.06f * armor) / (1 + 0.06f * armor) * 100;
    }

    /// <summary>
    /// stat: Return시 넘겨받을 값(stat 변수에 넘김), oriStat, 
    /// addStat: addStat 수치, percent: 달성%
    /// </summary>
    public int Calc(int stat, int oriStat, int addStat, float percent)
    {
        // The stat argument is overwritten and never read. The result is (ori + add) plus its
        // rounded percent, so 120 with 10 percent gives 132.
        stat = oriStat + addStat;
        stat += Mathf.RoundToInt(stat * (percent * 0.01f));
        return stat;
    }
    public float Calc(float stat, float oriStat, float addStat, float percent)
    {
        stat = oriStat + addStat;
        // A percent of exactly -100 becomes -101, so a positive stat ends a little below zero
        // instead of at zero: 5 becomes -0.05.
        if (percent == -100)
        {
            percent--;
        }
        // For a negative base the percent is applied with its sign flipped, so +20 moves -5 to -4,
        // toward zero.
        if (stat < 0)
        {
            stat -= (stat * (percent * 0.01f));
        }
        else
        {
            stat += (stat * (percent * 0.01f));
        }
        return stat;
    }
    //우리편 쓰러짐 이벤트
    private IEnumerator HeroDead()
    {
        // Calls made after death end at once, so the death handling runs only once until revibe
        // clears isDead.
        if (isDead)
        {
            yield break;
        }
        isDead = true;
        hp = 0;
        GameController.instance.myCanvs.heroHp[index].transform.localScale = new Vector3(0, 1, 1);
        // heroExpCount is lowered here only for heroes below maxLv, matching the increase in
        // revibe and the decrease setLevel makes at the cap.
        if (level < maxLv)
        {
            GameController.instance.heroExpCount--;
        }
        GameController.instance.heroDeadSound.gameObject.SetActive(true);
        GameController.instance.myCanvs.heroSnaps[index].color = new Color32(200, 0, 0, 255);
        GameController.instance.myCanvs.heroSelect[index].enabled = false;
        // Each hero owns two skill buttons, at 2*index and 2*index+1.
        GameController.instance.myCanvs.herosSkill[index + index].gameObject.SetActive(false);
        GameController.instance.myCanvs.herosSkill[index + index + 1].gameObject.SetActive(false);
        mMove.StopCoroutine("moveHero");
        // Fades the sprite alpha from 1 toward 0 in steps of 0.1 every 0.01 seconds, then
        // deselects the hero and deactivates the object.
        for (float i = 1f; i >= 0; i -= 0.1f)
        {
            if (i < 0)
            {
                i = 0;
            }
            Color deadColor = new Vector4(1, 1, 1, i);
            gameObject.GetComponent<SpriteRenderer>().material.color = deadColor;
            yield return new WaitForSeconds(0.01f);
        }
        mMove.selected = false;
        this.gameObject.SetActive(false);
    }

    //우리편 부활 이벤트
    public void revibe()
    {
        // Restores the heroExpCount decrease that HeroDead made for heroes below maxLv.
        if (level < maxLv)
        {
            GameController.instance.heroExpCount++;
        }
        // hp is not changed here.
        this.gameObject.SetActive(true);
        isDead = false;
        GetComponent<SpriteRenderer>().material.color = new Vector4(1, 1, 1, 1f);
        mMove.StartCoroutine("moveHero");
        findEnemy.StartCoroutine("FindTargetMonsterAttack");
        GameController.instance.myCanvs.heroSnaps[index].color = new Color32(255, 255, 255, 255); 
        GameController.instance.myCanvs.heroSelect[index].enabled = true;
        // Both skill buttons are re-enabled with a full fill before their objects are reactivated.
        GameController.instance.myCanvs.herosSkill[index + index].enabled = true;
        GameController.instance.myCanvs.herosSkill[index + index].interactable = true;
        GameController.instance.myCanvs.herosSkill[index + index].GetComponent<Image>().fillAmount = 1;
        GameController.instance.myCanvs.herosSkill[index + index + 1].enabled = true;
        GameController.instance.myCanvs.herosSkill[index + index + 1].interactable = true;
        GameController.instance.myCanvs.herosSkill[index + index + 1].GetComponent<Image>().fillAmount = 1;
        GameController.instance.myCanvs.herosSkill[index + index].gameObject.SetActive(true);
        GameController.instance.myCanvs.herosSkill[index + index + 1].gameObject.SetActive(true);
    }

    //우리편 치유 이벤트
    public void healToHero(int heal, bool onHud)
    {
        // Dead heroes cannot be healed, and heals are capped at totalHp.
        if (isDead)
        {
            return;
        }
        hp += heal;
        if (totalHp < hp)
        {
            hp = totalHp;
        }
        // Switching the effect off and on restarts it even while it is still showing.
        healingEffect.SetActive(false);
        healingEffect.SetActive(true);

        // The green heal number is skipped in low mode, or when the caller passes false, as the
        // heal coroutines do.
        if (onHud && !GameController.instance.islow)
        {
            //HudText
            GameObject hudText = Resources.Load("HudTextUI") as GameObject;
            GameObject hud = Instantiate(hudText, transform.position, Quaternion.identity);
            hud.transform.SetParent(GameObject.Find("Canvas").GetComponent<Canvas>().transform);
            hud.GetComponent<HudTextUI>().setAnimationSpeed(0.2f);
            hud.GetComponent<HudTextUI>().SetHudText(heal + "HP", new Color(0, 255, 0, 255), 10);
        }
        GameController.instance.myCanvs.heroHp[index].transform.localScale = new Vector3((float)hp / totalHp, 1, 1);
    }
    private void MakeEffect(string path, Vector3 pos)
    {
        // The instance is parented to the hero and is not destroyed here.
        GameObject particlePrefab = Resources.Load(path) as GameObject;
        GameObject effect = Instantiate(particlePrefab);

        effect.transform.position = pos;
        effect.transform.parent = transform;
    }
    /**
     * 레벨업 이펙트 
     */
    private void leveUpEffect()
    {
        MakeEffect("Sound/level_up", transform.position);
        GameObject particlePrefab = Resources.Load("level_up") as GameObject;
        GameObject effect = Instantiate(particlePrefab);
        effect.transform.position = transform.position;
        effect.transform.parent = transform;
        // Only the particle instance is destroyed after 1.5 seconds; the sound instance from
        // MakeEffect is not.
        Destroy(effect, 1.5f);
    }

    /// <summary>
    /// 아군 hud창
    /// 피해값 출력용
    /// <param name="dmg">표시될 값</param>
    /// <param name="pos">Hud창 표시될 위치</param>
    /// <param name="tag">Hud창 표시 tag 구분(Critical, Normal)</param>
    /// </summary>
    /// <param name="dmg"></param>
    /// <param name="pos"></param>
    /// <param name="tag"></param>
    private void HudText(int dmg, Vector3 pos, string tag)
    {
        // Low mode shows no damage numbers.
        if (GameController.instance.islow)
        {
            return;
        }

        GameObject hudText = Resources.Load("HudTextUI") as GameObject;
        GameObject hud = Instantiate(hudText, pos, Quaternion.identity);

        hud.transform.SetParent(GameObject.Find("Canvas").GetComponent<Canvas>().transform);
        // Shown in red at size 20 under the scene's Canvas, which is found by name on each call.
        hud.GetComponent<HudTextUI>().SetHudText(dmg.ToString(), new Color(255, 0, 0, 255), 20);
    }

    /**
     * 중독_독 skill에 관련하여 영웅 체력 감소 효과
     */
    private IEnumerator DotDmaged(GameObject skill)
    {
        //Skill BurnMega
        //Skill FireThunder
        while (true)
        {
            // Deals damage every second while the skill object is active, isDotDmg is set and hp
            // is above 0. Each hit is a roll from MinDmg up to but not including MaxDmg, as the
            // int overload of Random.Range works. Any failed condition clears isDotDmg and ends
            // the loop.
            if (skill.activeSelf && isDotDmg && hp > 0)
            {
                Damaged(Random.Range(skill.GetComponent<MonsterSkill>().MinDmg, skill.GetComponent<MonsterSkill>().MaxDmg));
                yield return new WaitForSeconds(1f);

            }
            else
            {
                isDotDmg = false;
                yield break;
            }
        }
    }
    /// <summary>
    /// 타겟 몬스터 죽고, 다음 타겟이 없을때 관련 Skill의 발동으로 영웅 공격 스탑
    /// </summary>
    private IEnumerator AttackStop(float time)
    {
        // Stops the target search and shows nonAttack for the given time.
        findEnemy.StopCoroutine("FindTargetMonsterAttack");
        nonAttack.SetActive(true);
        yield return new WaitForSeconds(time);
        // The search resumes only if the hero is still active and the game-over dialog is not
        // open; otherwise it stays stopped.
        if (this.isActiveAndEnabled && !GameController.instance.gameOverDialog.activeSelf)
        {
            findEnemy.StartCoroutine("FindTargetMonsterAttack");
            nonAttack.SetActive(false);
        }

    }

    /// <summary>
    /// 지속적인 체력회복
    /// </summary>
    private IEnumerator NaturalHeal(GameObject skill)
    {
        while (true)
        {
            // The Unity null check ends the loop once the skill object is destroyed. Each second
            // the heal is the skill's slow value, shown without a HUD number.
            if (skill && hp > 0)
            {
                healToHero((int)skill.GetComponent<FieldSkill>().slow, false);
                yield return new WaitForSeconds(1f);
            }
            else
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// 토템_4번째 손 스킬 관련 덩쿨 치유
    /// </summary>
    private IEnumerator TotemHeal(GameObject skill)
    {
        while (true)
        {
            // Works like NaturalHeal but reads slow from ShootSkill.
            if (skill && hp > 0)
            {
                healToHero((int)skill.GetComponent<ShootSkill>().slow, false);
                yield return new WaitForSeconds(1f);
            }
            else
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// 토템_4번째 손 스킬 관련 덩쿨 방어력 디버프
    /// </summary>
    private IEnumerator TotemArmor(GameObject skill)
    {
        // The armor amount is read once at the start. Once the skill object is destroyed, that
        // much armor is taken away, up to a second after it goes.
        float skillArmor = skill.GetComponent<ShootSkill>().slow;
        while (true)
        {
            if (!skill)
            {
                addArmor(-skillArmor);
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// 워터실드 버튼 사용관련 방어력 및 공격력 감소 상쇄효과
    /// </summary>
    private IEnumerator StopWaterShield(GameObject skill)
    {
        // Values are captured while the skill still exists. When it is gone, armor drops by the
        // shield's armor and atkPercent by its atk.
        float sArmor = skill.GetComponent<BuffSkill>().armor;
        float sAtk = skill.GetComponent<BuffSkill>().atk;

        while (true)
        {
            if (!skill)
            {
                this.addArmor(-sArmor);
                atkPercent -= sAtk;
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// 꽃잎 버프 스킬 사용관련 체력 및 방어력 증가 상쇄 효과
    /// </summary>
    private IEnumerator StopFlowerBuff(GameObject skill)
    {
        // Captured at the start like the other Stop coroutines, and the skill is polled once a
        // second.
        float sArmor = skill.GetComponent<BuffSkill>().armor;
        // The buff raised the hp percent by its atk value.
        int shp = skill.GetComponent<BuffSkill>().atk;

        while (true)
        {
            if (!skill)
            {
                this.addArmor(-sArmor);
                hpPercent -= shp;
                // The total is rebuilt from oriHp and set directly, since setTotalHp will not go
                // below hp; then hp is cut down to it.
                totalHp = Calc(oriHp, oriHp, additionHp, hpPercent);
                if (getHp() > getTotalHp())
                {
                    setHp(getTotalHp());
                }
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// 골리앗 축복_버튼 사용관련 방어력 및 공격력, 공격속도 증가 상쇄 효과 
    /// </summary>
    private IEnumerator StopGoliathBless(GameObject skill)
    {
        // The armor part is a percent of oriArmor, so oriArmor 20 with armor 50 gives 10.
        float sArmor = oriArmor * skill.GetComponent<BuffSkill>().armor * 0.01f;
        float sAtk = skill.GetComponent<BuffSkill>().atk;
        float sAtkSpeed = skill.GetComponent<BuffSkill>().atkSpeed;

        while (true)
        {
            if (!skill)
            {
                this.addArmor(-sArmor);
                atkPercent -= sAtk;
                // atkSpeedPercent is raised, not lowered, when the bless ends.
                atkSpeedPercent += sAtkSpeed;
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Acid Rain_산성비 스킬 관련 방어력 감소 효과
    /// </summary>
    private IEnumerator AcidRain(GameObject skill)
    {
        // MinDmg is used as the armor amount. The marker is made only when no ArmorRed exists yet,
        // and it is placed 0.5 above the hero.
        float sArmor = skill.GetComponent<MonsterSkill>().MinDmg;
        if (ArmorRed)
        {
            this.addArmor(-sArmor);
        }
        else
        {
            GameObject reduce = Resources.Load("Attack_Passive/ArmorAttack") as GameObject;
            GameObject back = Instantiate(reduce);
            back.name = "reduce_armor";
            back.transform.SetParent(transform);
            back.transform.localPosition = new Vector3(0, 0.5f, 0);
            this.addArmor(-sArmor);
            ArmorRed = back;
        }
        
        
        while (true)
        {
            // When the skill is destroyed, the armor is given back and the ArmorRed marker is
            // destroyed.
            if (!skill)
            {                
                this.addArmor(sArmor);

                Destroy(ArmorRed);
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// 협곡의 왕_히드라 변신 시 잠시 스톱했다가 다시 움직이기
    /// </summary>
    private IEnumerator kingsStopMoving()
    {
        // Lowers moveSpeedPercent by 100 for 6 seconds, then gives it back.
        this.moveSpeedPercent -= 100;
        yield return new WaitForSeconds(6f);
        this.moveSpeedPercent += 100;
    }
}
