/*
 * Holds one passive skill's stats as obscured values and applies them to the owning hero. setInfo
 * fills the base values, setLvUpInfo the per-level increments, and skillLevelUp adds increment
 * times level; these need to run before Start. Start uses SendMessage to call the private method
 * named by skillName. Most of those methods raise the hero's stored attack, armor, attack speed or
 * crit by amounts taken from the values here. Start then has the hero's items set up.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PassiveControl : MonoBehaviour
{
    public HeroControl heroInfo;
    public Transform attackSpot;
    public FindEnemy enemy;

    public string skillName;
    public string passiveType;

    private ObscuredFloat range;
    private ObscuredFloat addRange;

    //공속
    private ObscuredFloat atkSpeed;
    private ObscuredFloat addAtkSpeed;
    
    //사거리
    private ObscuredFloat atkRange;
    private ObscuredFloat addAtkRange;

    //이동속도
    private ObscuredFloat moveSpeed;
    private ObscuredFloat addMoveSpeed;

    //치명타
    //각 패시브의 치명타 성능의 영향력은 100의 확률을 가짐.
    private ObscuredFloat critical;
    private ObscuredFloat criticalChance;
    private ObscuredFloat addCritical;
    private ObscuredFloat addCriChance;


    //공격력
    private ObscuredInt atk;
    private ObscuredInt addAtk;

    //방어력
    private ObscuredFloat armor;
    private ObscuredFloat addArmor;

    //체력
    private ObscuredInt hp;
    private ObscuredInt addHp;


    //지속시간
    private ObscuredFloat duration;
    private ObscuredFloat addDuration;

    //어떤 기본 쿨을 초기화할것인가?
    public string type;

    //효과 % 발동될 확률
    private ObscuredFloat effectRate;
    private ObscuredFloat addEffectRate;

    /// <summary>
    /// Adds directly to the current effect rate; no method here undoes it.
    /// </summary>
    public void addEffect(float addEff)
    {
        effectRate += addEff;
    }

    public float getDuration()
    {
        return duration;
    }

    public float geteffectRate()
    {
        return effectRate;
    }

    public int getAtk()
    {
        return atk;
    }

    public int getHp()
    {
        return hp;
    }

    public float getAtkSpeed()
    {
        return atkSpeed;
    }

    public float getArmor()
    {
        return armor;
    }

    public float getMoveSpeed()
    {
        return moveSpeed;
    }

    public float getCritical()
    {
        return critical;
    }

    /// <summary>
    /// The plus methods change this passive's own values, not the hero's.
    /// </summary>
    public void plusAtk(int num)
    {
        atk += num;
    }

    public void plusHp(int num)
    {
        hp += num;
    }

    public void plusAtkSpeed(float num)
    {
        atkSpeed += num;
    }

    public void plusCritical(float num)
    {
        critical += num;
    }

    public void setInfo(string _skillName, string _pType, string _type, int _atk, float _armor, int _hp, float _atkSpeed, float _atkRange, float _moveSpeed, float _cri, float _criticalChance, float dur, float _range, float effect_rate)
    {
        skillName = _skillName;
        passiveType = _pType;

        type = _type;

        atk = _atk;
        armor = _armor;
        hp = _hp;
        atkSpeed = _atkSpeed;
        atkRange = _atkRange;
        moveSpeed = _moveSpeed;
        critical = _cri;
        criticalChance = _criticalChance;
        duration = dur;
        range = _range;

        effectRate = effect_rate;
    }

    public void setLvUpInfo(int _atk, int _hp, float armor, float _atkSpeed, float _atkRange, float _cri, float _criChance, float _range, float _dur, float _moveSpeed, float _effectRate)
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
        addMoveSpeed = _moveSpeed;
        addEffectRate = _effectRate;
    }

    /// <summary>
    /// Adds on top of the current values, so calling it twice compounds. With atk 10, addAtk 2 and
    /// level 3 the result is 16, and a second call gives 22. range takes addRange once, without the
    /// level factor.
    /// </summary>
    public void skillLevelUp(int level)
    {
        atk = atk + (addAtk * level);
        hp = hp + (addHp * level);
        armor = armor + (addArmor * level);
        atkSpeed = atkSpeed + (addAtkSpeed * level);
        atkRange = atkRange + (addAtkRange * level);
        critical = critical + (addCritical * level);
        criticalChance = criticalChance + (addCriChance * level);
        range = range + addRange;
        duration = duration + (addDuration * level);
        moveSpeed += (addMoveSpeed * level);
        effectRate = effectRate + (addEffectRate * level);
    }

    void Start()
    {
        // SendMessage calls the method with this name on every component of this object, private
        // ones included; a name with no receiver logs an error.
        this.SendMessage(skillName); 
        // Runs after the passive has already changed the hero's stats.
        heroInfo.myItems.setItemsInfo();
    }

    void OnDestroy()
    {
        heroInfo = null;
        attackSpot = null;
        enemy = null;
    }
    
    //팬텀
    private void LionNail()
    {
        // atk is read as a percentage: oriAtk 200 with atk 15 adds 30, making 230. The int cast
        // drops any fraction.
        float addAtk = heroInfo.oriAtk * (atk * 0.01f);
        heroInfo.oriAtk = heroInfo.oriAtk + (int)addAtk;
        heroInfo.setAtk(heroInfo.oriAtk);
       // critical is added as it is, with no scaling.
       heroInfo.addCritical(critical);
    }

    private void CriticalPassive()
    {
        float addAtk = heroInfo.oriAtk * (atk * 0.01f);
        heroInfo.oriAtk = heroInfo.oriAtk + (int)addAtk;
        heroInfo.setAtk(heroInfo.oriAtk);
        // Same attack raise as LionNail, after which criticalChance is passed to the hero.
        heroInfo.addCriticalChance(criticalChance);
    }

    private void FireAttack() { }

    private void ThunderAttack() { }

    private void SlowAttack() { }

    private void StarAttack() { }

    private void VampireAll() { }

    private void BerserkAttack() { }

    //캡틴 루돌프
    private void ArmorAttack()
    {
        // Changes only this passive's own moveSpeed, and only when armor is above 10.
        if (armor > 10)
        {
            moveSpeed = moveSpeed + 1;
        }
    }

    //에스무르 커맨더
    private void UlmaPassive()
    {
        float addAtk = heroInfo.oriAtk * (atk * 0.01f);
        heroInfo.oriAtk = heroInfo.oriAtk + (int)addAtk;
        heroInfo.setAtk(heroInfo.oriAtk);
    }
    //드라큘라
    private void Vampire()
    {
        // Here moveSpeed is used as the attack percent and atkSpeed as the attack-speed percent: a
        // hero atkSpeed of 1.2 with atkSpeed 25 adds 0.3.
        float addAtk = heroInfo.oriAtk * (moveSpeed * 0.01f);
        float addAtkS = heroInfo.atkSpeed * (atkSpeed * 0.01f);

        heroInfo.oriAtk = heroInfo.oriAtk + (int)addAtk;
        heroInfo.addAtkSpeed(addAtkS);
        heroInfo.setAtk(heroInfo.oriAtk);
    }
    //쿠사쿠사 나가라!!
    private void MultiShot()
    {
        // Gives one extra target per 5 points of atk, truncated: atk 12 gives 2, and atk below 5
        // gives none.
        float addAtk = atk * 0.2f;

        if (addAtk >= 1)
        {
            heroInfo.addTarget((int)addAtk);
        }

    }

    //무장 돈깡
    private void GoldMe()
    {
        // Sets atk by hero level: 1 below 20, 2 for levels 20 to 39, and 3 from 40 up.
        if (heroInfo.getLevel() < 20)
        {
            atk = 1;
        }
        else if (heroInfo.getLevel() >= 20 && heroInfo.getLevel() < 40)
        {
            atk = 2;
        }
        else
        {
            atk = 3;
        }
    }

    //전설 - 소드마스터
    private void legend_SwordMaster()
    {
        // Raises oriAtk by atk percent: 200 with atk 10 becomes 220.
        float addAtk = heroInfo.oriAtk * (atk * 0.01f);
        heroInfo.oriAtk = heroInfo.oriAtk + (int)addAtk;
    }
    //전설 - 뱀파이어
    private void legend_vamp()
    {
        // Adds atkSpeed percent of the hero's current attack speed.
        float addAtk = heroInfo.atkSpeed * (atkSpeed * 0.01f);
        heroInfo.addAtkSpeed(addAtk);
    }
    //전설 - 골리앗
    private void legend_goliath()
    {
        // With a GameController present, every hero in its list gains armor, this one too if
        // listed; otherwise only the own hero does.
        if (GameController.instance != null)
        {
            for (int i = 0; i < GameController.instance.heroList.Count; i++)
            {
                // oriArmor keeps the raised base value, and setArmor applies it.
                GameController.instance.heroList[i].oriArmor = GameController.instance.heroList[i].oriArmor + armor;
                GameController.instance.heroList[i].setArmor(GameController.instance.heroList[i].oriArmor);
            }
         }
        else
        {
            heroInfo.oriArmor = heroInfo.oriArmor + armor;
            heroInfo.setArmor(heroInfo.oriArmor);
        }
    }
}
