/*
 * Keeps one monster's combat stats in anti-cheat Obscured wrappers, takes hits and passive
 * effects, and pays out rewards when it dies. Attack colliders enter through OnTriggerEnter2D,
 * which sends each hit through hitted for damage, PassvieHitted for passive effects, and
 * ItemAttacks for item effects. Skill damage comes in through hitBySkill. Both damage paths lower
 * hp through addHp and finish in Dead, which is guarded by isDead: it gives exp to heroes, gold or
 * crystals to GameController, counts the kill and schedules the object's destruction.
 * FindEnemy.mainTarget decides whether the shared monster info panel is refreshed, and selectArrow
 * holds this monster's selection marker.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/*
     몬스터 스크립트
     
     -몬스터 종류 normal/ mid/ boss(개체) = MonsterControl
     -몬스터의 정보들을 가지고있다
    */






public class MonsterControl : MonoBehaviour
{

    /// <summary>
    /// When true, Dead increments a kill counter for this monster's id, stored in ObscuredPrefs and
    /// capped at 999999999.
    /// </summary>
    public bool isQuestMob;
    /// <summary>
    /// Arrow marker parented to this monster while it is the selected target. A non-null value
    /// means selected, and cancelThisTarget hands it back to GameController.
    /// </summary>
    public GameObject selectArrow;


    /// <summary>
    /// Compared with AttackControl.index on "Attack_Basic" hits. A basic attack only damages the
    /// monster whose idx matches, so it does not hurt other monsters it passes through.
    /// </summary>
    public int idx;
    /// <summary>
    /// Prefix of the ObscuredPrefs key used for quest kill counts in Dead.
    /// </summary>
    [HideInInspector]
    public string id;
    public string Name;        //몬스터 이름
    public int level;         //몬스터 레벨

    /// <summary>
    /// Current health. addHp caps it at initHp but sets no floor, so it can go negative, and Dead
    /// treats any value &lt;= 0 as dead.
    /// </summary>
    private ObscuredLong hp;    //몬스터 체력
    /// <summary>
    /// Maximum health. It is the cap used in addHp and the maximum shown on the boss bar.
    /// </summary>
    private ObscuredLong initHp;    //몬스터의 초기 체력
    public ObscuredFloat moveSpeed;     //움직임 속도
    public ObscuredFloat moveSpeedPercent;     //움직 속도 퍼센트

    public ObscuredFloat additionMoveSpeed; //추가움직임 속도         
    public ObscuredFloat armor; //방어력
    /// <summary>
    /// Set together with armor by setArmor but left unchanged by addArmor, so oriArmor - armor
    /// measures how far armor has dropped since it was set. The "pent" passive steers that gap
    /// toward its own armor value.
    /// </summary>
    public ObscuredFloat oriArmor; //방어력
    public ObscuredFloat plusArmor; //추가방어력
    /// <summary>
    /// Total exp given on death. HeroExpAdd splits it between heroes using integer division.
    /// </summary>
    private ObscuredInt exp;      //경험치
   
    private ObscuredInt gold;     //돈
    /// <summary>
    /// Matched as a string: anything containing "mid" shows hp text and gets the mid despawn time;
    /// "boss" drives the boss bar, the dungeon crystal drop and immunity to the "star" pull;
    /// "normal", "epic" and "archer" share the shortest despawn time.
    /// </summary>
    public string type;        //타입(normal, mid, boss)
    public int additionHP;     //추가 체력


    /// <summary>
    /// 단계당 추가 보상치
    /// </summary>
    /// 
    public int additionGold;     //추가되는 돈
    public int additionExp;     //추가되는 경험치


    /// <summary>
    /// May be null; addHp checks for null before showing the bar.
    /// </summary>
    public HpControl hpCtrl;


    public GameObject selected;           //선택된 대상 그림

    public GameObject stun;               //스턴 그림

    /// <summary>
    /// Set by HealMonster and cleared once hp is full again. While it is set, setMonsterInfoHp
    /// shows heal amounts as "Heal" text.
    /// </summary>
    private bool mHeal;                    //힐중인지
    /// <summary>
    /// Guards Dead so rewards and kill counts happen once, even when several hits land after hp
    /// reaches zero.
    /// </summary>
    public bool isDead;                    //죽어있는지

    public GameObject HealEff;            //힐 이펙트

    /// <summary>
    /// When true, hitted turns basic and splash damage into 0. hitBySkill does not read this flag,
    /// so skill damage still lands.
    /// </summary>
    public ObscuredBool physic_immune;             //물리 면역
   
    private ObscuredInt minatk;
    private ObscuredInt maxatk;
    
    private ObscuredFloat atkRange;
    private ObscuredFloat atkSpeed;
    
    /*
        몬스터 정보 초기화
    */


    public int getMinAtk() { return (int)minatk; }
    public int getMaxAtk() { return (int)maxatk; }

    //몬스터의 체력을 가져옵니다
    public long getHp() { return (long)hp; }
    public long getInitHp() { return (long)initHp; }//초기체력 가져오기
    public int getExp()                             //몬스터의 경험치
    {
        return (int)exp;
    }

    public int getGold() { return (int)gold; }
    //몬스터의 이동속도를 가져옵니다
    public float getMoveSpeed() { return (float)moveSpeed; }
    //몬스터의 방어력를 가져옵니다
    public float getArmor() { return armor; }
    public float getPlusArmor() { return plusArmor; }
    public float getAtkRange() { return atkRange; }
    public float getAtkSpeed() { return atkSpeed; }

    /*
        몬스터 정보 설정
    */
    //몬스터의 최소 공격력 설정
    public void setMinAtk(int atk) { minatk = (ObscuredInt)atk; }
    //몬스터의 최대 공격력 설정
    public void setMaxAtk(int atk) { maxatk = (ObscuredInt)atk; }

    //몬스터의 체력의 있다는 정보를.
    public void setHp(long _hp)
    {
        // Writes hp directly, with no cap at initHp and no death check. For "mid" monsters it also
        // writes the number into hpCtrl's text.
        hp = (ObscuredLong)_hp;
        if (type.Contains("mid"))
            hpCtrl.hpTxt.text = hp.ToString();
    }
    
    //몬스터의 체력의 있다는 정보를.
    public void setInitHp(long _hp)
    {
        // Changes only the maximum. hp is set separately through setHp.
        initHp = (ObscuredLong)_hp;
    } 
    //몬스터의 경험치를 상수만큼 설정합니다.  
    public void setExp(int _exp) { exp = (ObscuredInt)_exp; }

    //몬스터의 코인을 상수만큼 설정합니다.
    public void setGold(int _gold) { gold = (ObscuredInt)_gold;  }
    //몬스터의 이동속도를 상수만큼 설정합니다.
    public void setMoveSpeed(float _speed) { moveSpeed = (ObscuredFloat)_speed; }
    //몬스터의 방어력를 상수만큼 설정합니다.
    public void setArmor(float _armor) { oriArmor = armor = (ObscuredFloat)_armor; }
    /// <summary>
    /// Replaces only plusArmor; armor itself is unchanged.
    /// </summary>
    public void setPlusArmor(float _armor) { plusArmor = (ObscuredFloat)_armor; }
    public void setAtkRange(float _atkr) { atkRange = (ObscuredFloat)_atkr; }
    public void setAtkSpeed(float _atks) { atkSpeed = (ObscuredFloat)_atks; }

    /*
        몬스터의 정보 증가
    */
    public void addMinAtk(int atk) { minatk = (ObscuredInt)((int)minatk + atk); }
    public void addMaxAtk(int atk) { maxatk = (ObscuredInt)((int)maxatk + atk); }
    //몬스터의 체력을 상수만큼 증감합니다.
    public void addHp(long _hp)
    {
        // Positive values heal and negative values damage. For example, hp 100 with initHp 120 and
        // +50 gives 150, which is capped to 120; hp 30 and -50 gives -20.
        hp = (ObscuredLong)((long)hp + _hp);
        if ((long)hp > (long) initHp)
        {
            hp = initHp;
        }
        if (hpCtrl != null)
        {
            // Shows the bar and refreshes it on every change, heals included.
            hpCtrl.Visible();

            hpCtrl.showHP();
        }
    }

    /// <summary>
    /// Raises only the maximum; current hp stays as it is.
    /// </summary>
    public void addInitHp(long _hp) { initHp = (ObscuredLong)((long)initHp + _hp); }
    //몬스터의 경험치를 상수만큼 증감합니다.
    public void addExp(int _exp) { exp = (ObscuredInt)((int)exp + _exp); }

    //몬스터의 코인을 상수만큼 증감합니다.
    public void addGold(int _gold) { gold = (ObscuredInt)((int)gold + _gold); }
    //몬스터의 이동속도를 상수만큼 증감합니다.
    public void addMoveSpeed(float _speed) { moveSpeed = (ObscuredFloat)((float)moveSpeed + _speed); }
    //몬스터의 방어력를 상수만큼 증감합니다.
    public void addArmor(float _armor) { armor = (ObscuredFloat)((float)armor + _armor); }
    public void addPlusArmor(float _armor) { plusArmor = (ObscuredFloat)((float)plusArmor + _armor); }
    public void addAtkRange(float _atkr) { atkRange = (ObscuredFloat)((float)atkRange + _atkr); }
    public void addAtkSpeed(float _atks) { atkSpeed = (ObscuredFloat)((float)atkSpeed - _atks); }

    /// <summary>
    /// Every attack enters here; the collider's tag picks single-target or splash handling, and
    /// other tags are ignored.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Fetched before the tag check. Both attack cases use it without a null check, so attack
        // colliders are expected to sit under an AttackControl.
        AttackControl attackControl = other.GetComponentInParent<AttackControl>();

        switch (other.tag)
        {
            // 기본 공격
            case "Attack_Basic":

                if (attackControl.index == idx)
                {
                    // hitted may already kill the monster, yet the passive and item effects still
                    // run afterwards on this same hit.
                    hitted(attackControl);
                    PassvieHitted(attackControl);
                    ItemAttacks(attackControl);
                }


                break;
            //다중 공격
            case "Attack_Splash":
                // Splash attacks hit every monster they touch, with no idx match.
                hitted(attackControl);
                PassvieHitted(attackControl);
                ItemAttacks(attackControl);

                break;
        }
    }

    

    /// <summary>
    /// Chooses an effect by the passive's type string. An attack with no passive, or with an
    /// unlisted type, does nothing here. Ongoing effects live as coroutines and flags on this
    /// object's MonsterDamaged component.
    /// </summary>
    private void PassvieHitted(AttackControl obj)
    {
        if (obj.passive != null)
        {
            if (obj.passive.type.Equals("fire"))
            {
                // The first fire hit starts one PassiveFireAttack coroutine and sets the flag.
                // Later hits only reset firePassiveCnt to 0, so coroutines do not stack.
                if (!GetComponent<MonsterDamaged>().passiveFireAttack)
                {
                    GetComponent<MonsterDamaged>().StartCoroutine("PassiveFireAttack", obj.passive);
                    GetComponent<MonsterDamaged>().passiveFireAttack = true;
                }
                else
                { GetComponent<MonsterDamaged>().firePassiveCnt = 0; }
            }
            else if (obj.passive.type.Equals("thunder"))
            {
                // Same pattern as fire: one PassiveThunderAttack coroutine per monster, and later
                // hits reset thunderPassiveCnt.
                if (!GetComponent<MonsterDamaged>().passiveThunderAttack)
                {
                    GetComponent<MonsterDamaged>().StartCoroutine("PassiveThunderAttack", obj.passive);
                    GetComponent<MonsterDamaged>().passiveThunderAttack = true;
                }
                else
                { GetComponent<MonsterDamaged>().thunderPassiveCnt = 0; }
            }
            else if (obj.passive.type.Equals("stun"))
            {
                // No flag here, so each stun hit starts another StartStun coroutine with the
                // passive's duration.
                GetComponent<MonsterDamaged>().StartCoroutine("StartStun", obj.passive.getDuration());
            }
            else if (obj.passive.type.Equals("vampire"))
            {
                // Heals only the hero that made this attack, and only while that hero is alive.
                if (!obj.mHero.isDead)
                {
                    obj.mHero.healToHero(obj.passive.getHp(), false);
                }
            }
            else if (obj.passive.type.Equals("vampireall"))
            {
                // Checks that the passive's owner is alive, then heals every hero in heroList by
                // the same amount.
                if (!obj.passive.heroInfo.isDead)
                {
                    for (int i = 0; i < GameController.instance.heroList.Count; i++)
                    {
                        GameController.instance.heroList[i].healToHero(obj.passive.getHp(), false);
                    }
                }
            }
            else if (obj.passive.type.Equals("gold"))
            {
                if (!obj.passive.heroInfo.isDead)
                {
                    // Gives the passive's atk value as gold on each hit. The floating "+N" text is
                    // skipped in low mode.
                    GameController.instance.addGold(obj.passive.getAtk());
                    if (!GameController.instance.islow)
                    {
                        GameObject textObject = Resources.Load("HudTextUI") as GameObject;
                        GameObject t = Instantiate(textObject);
                        t.transform.SetParent(GameController.instance.myCanvs.MessagePanel);
                        t.transform.position = GameController.instance.myCanvs.goldMount.transform.position + new Vector3(0.25f, -0.05f, 0);
                        string tex = "+{0}";
                        tex = string.Format(tex, obj.passive.getAtk());
                        t.GetComponent<HudTextUI>().SetHudText(tex, new Color(1, 1, 0, 0.5f), 10);
                    }
                }
            }
            else if (obj.passive.type.Equals("slow"))
            {
                // Slow is applied once per monster, guarded by passiveSlow, as a percentage of the
                // current speed. For example, speed 2 with a value of 30 gives 2 - 2 * 0.3 = 1.4.
                if (!GetComponent<MonsterDamaged>().passiveSlow)
                {
                    GetComponent<MonsterDamaged>().passiveSlow = true;
                    setMoveSpeed((float)moveSpeed - (float)moveSpeed * (obj.passive.getMoveSpeed() * 0.01f));
                    MakeEffect(string.Format("Attack_Passive/{0}", obj.passive.skillName), this.transform.position);
                }
            }
            else if (obj.passive.type.Equals("pent"))
            {
                // The gap oriArmor - armor is compared with the passive's armor value. Nothing
                // happens once the gap equals it.
                if ((float)oriArmor - (float)armor != obj.passive.getArmor())
                {

                    // While the gap is below the target, armor drops by one step. Any overshoot is
                    // then added back so the gap lands exactly on the target. For example, target
                    // 10, gap 8 and step 4: armor drops 4, the gap becomes 12, and h = 2 is
                    // restored, leaving a gap of 10.
                    if ((float)oriArmor - (float)armor < obj.passive.getArmor())
                    {
                        ArmorHealMonster(-obj.passive.getMoveSpeed());
                        if ((float)oriArmor - (float)armor > obj.passive.getArmor())
                        {
                            float h = ((float)oriArmor - (float)armor) - obj.passive.getArmor();
                            ArmorHealMonster(h);
                        }
                    }
                    // Starts PassiveArmorAttack only once per monster.
                    if (!GetComponent<MonsterDamaged>().passiveArmorAttack)
                    {
                        GetComponent<MonsterDamaged>().StartCoroutine("PassiveArmorAttack", obj.passive);
                        GetComponent<MonsterDamaged>().passiveArmorAttack = true;
                    }
                }
            }
            else if (obj.passive.type.Equals("star"))
            {
                // Pulls a non-boss monster to the hero's AttackSpot over 1 second using iTween.
                if (!type.Equals("boss"))
                {
                    iTween.MoveTo(gameObject, obj.passive.heroInfo.AttackSpot.position, 1);
                }
            }
            else if (obj.passive.type.Equals("berserk"))
            {
                // Each hit moves one point from the passive's atk into the hero's atkPercent while
                // that atk is non-zero. For example, atk 3 adds 3 over three hits, then stops.
                if (obj.passive.getAtk() != 0)
                {
                    HeroControl hero = obj.passive.heroInfo;
                    hero.atkPercent = (ObscuredFloat)((float)hero.atkPercent + 1);
                    obj.passive.plusAtk(-1);
                }
            }
            else if (obj.passive.type.Equals("swordmaster"))
            {
                // Damage is a percentage of the current hp, so each hit is smaller than the last.
                // For example, hp 10000 at 5 gives 500 damage.
                long damage = (long)((long)hp * (obj.passive.getArmor() * 0.01f));

                // Goes through hitBySkill, so the damage text appears and Dead is checked again;
                // isDead keeps rewards from repeating.
                hitBySkill(damage, "Special");
            }
        }
    }
    private void ItemAttacks(AttackControl obj)   //아이템 공격 
    {
        // Heals the attacking hero by the item's vamp amount while that hero is alive.
        if (obj.mItem.vamp > 0f)           //흡혈 아이템
        {
            if (!obj.mHero.isDead)
            {
                obj.mHero.healToHero(obj.mItem.vamp, false);
            }
        }

        if (obj.mItem.stun > 0f)               //스턴 아이템
        {
            // The item's stun value is a percent chance, checked against a roll from 0 to 100. For
            // example, with 25, a roll of 25 or less stuns for 1 second.
            float percent = Random.Range(0f, 100f);
            if (percent <= obj.mItem.stun)
            {
                GetComponent<MonsterDamaged>().StartCoroutine("StartStun", 1.0f);
            }
        }
    }

    /// <summary>
    /// The incoming stat is ignored: the result is (oriStat + addStat) scaled by percent, truncated
    /// to int. For example, 100 + 20 at 15% gives 120 + 18 = 138.
    /// </summary>
    public int Calc(int stat, int oriStat, int addStat, float percent)//통합계산
    {
        stat = oriStat + addStat;
        stat += (int)(stat * (percent * 0.01f));

        return stat;
    }
    /// <summary>
    /// Float version of the same formula, without truncation.
    /// </summary>
    public float Calc(float stat, float oriStat, float addStat, float percent)//통합계산
    {
        stat = oriStat + addStat;
        stat += (stat * (percent * 0.01f));

        return stat;
    }

   

    private void hitted(AttackControl atkCtrl)    //몬스터가 공격을 받았을때 
    {
        // The attack's atk value is used as-is, unless physical immunity applies.
        int attack = atkCtrl.atk;

        //물리면역인가?
        if (physic_immune)
        {
            attack = 0;
        }

        //피격 애니메이션 
        gameObject.GetComponent<Animator>().SetTrigger("damage");

        //크리티컬이면 이펙트 실행
        if (atkCtrl.isCritical && !GameController.instance.islow)
        {
            // The critical hit effect and sound are skipped in low mode.
            MakeEffect("Hit_critical", this.transform.position);
            MakeEffect("Sound/Hit_critical", this.transform.position);
        }

        addHp(-attack);
        // Passing 0 refreshes the info panel and boss bar without showing any heal text.
        setMonsterInfoHp(0);
        Dead();

    }




    //몬스터 미니맵 체력관련 메소드

    private void setMonsterInfoHp(long _hp)
    {
        /// 몬스터 체력정보 표시
        if (FindEnemy.mainTarget != null && FindEnemy.mainTarget.Equals(this))
        {
            // The shared info panel only shows the currently selected target.
            GameController.instance.monsterInfo.setHp((long)hp);

            // Heal text needs both the healing flag and a positive amount.
            if (mHeal && _hp > 0)
            {
                DamageTextControl.HudText(_hp, GameController.instance.monsterInfo.transform.position, "Heal");
            }
        }

        if (type.Equals("boss"))
        {
            // The boss bar is refreshed on every hp change.
            GameController.instance.bossInfo.setBossHp((long)hp, (long)initHp);
        }
    }


    /// <summary>
    /// The tag is passed to DamageTextControl.HudText along with the damage.
    /// </summary>
    public void hitBySkill(long damage, string tag)    //몬스터가 스킬 공격을 받았을때 
    {
        gameObject.GetComponent<Animator>().SetTrigger("damage");

        addHp(-damage);

        //몬스터 미니맵 체력관련 메소드
        if (FindEnemy.mainTarget != null && FindEnemy.mainTarget.Equals(this))
        {
            GameController.instance.monsterInfo.setHp((long)hp);

            Vector3 pos;
            // Keeps the damage text inside the right edge by shifting it left 0.1 per digit. For
            // example, 12345 at x 2.5 is drawn at x = 2.3 - 0.5 = 1.8.
            if (transform.position.x > 2.3f)  //텍스트 출력 위치 '창밖으로 안나가게'
            {
                int count = damage.ToString().Length;
                pos = new Vector3(2.3f - count / 10f, transform.position.y + 0.6f, 0);
            }
            else
            {
                pos = new Vector3(transform.position.x, transform.position.y + 0.6f, 0);
            }
            DamageTextControl.HudText(damage, pos, tag);
        }

        if (type.Equals("boss"))
        {
            GameController.instance.bossInfo.setBossHp((long)hp, (long)initHp);
        }
        Dead();
    }

    // 몬스터를 죽인다.
    private void Dead()
    {
        // Runs only once, on the first call where hp <= 0.
        if ((long)hp <= 0 && !isDead)
        {
            isDead = true;

            if (selectArrow != null)
            {
                // Returns the selection arrow before this object is destroyed.
                cancelThisTarget();
            }

            if (GetComponent<MonsterAttackControl>() != null)
            {
                // Stops any attack coroutines so the corpse cannot keep attacking.
                GetComponent<MonsterAttackControl>().StopAllCoroutines();
            }

            MakeEffect("Sound/monster_dead", this.gameObject.transform.position);
            if (gameObject.GetComponent<MonsterMove>() != null)
            {
                // Uses MonsterMove's dead state when present; otherwise it uses the Animator's
                // "dead" trigger.
                gameObject.GetComponent<MonsterMove>().SetAnimation(MonsterMove.Status.Dead);
            }
            else
            {
                gameObject.GetComponent<Animator>().SetTrigger("dead");
            }

            // Sorting order 0 draws the corpse behind live sprites.
            gameObject.GetComponent<SpriteRenderer>().sortingOrder = 0;

            // 히어로 경험치 추가
            HeroExpAdd(GameController.instance.heroList);
            // Removed from the live list before the count is refreshed, so the count leaves this
            // monster out.
            GameController.instance.monsterList.Remove(this);
            GameController.instance.setMonstersCount();

            //던전 보스일때 크리스탈 드랍
            if (ObscuredPrefs.GetBool("isdungeon") && type.Equals("boss"))
            {
                // A boss in a dungeon pays its gold value as crystals instead of gold.
                GameController.instance.addcristal((int)gold);
                DropCri();
            }
            else
            {
                GameController.instance.addGold((int)gold);
                DropGold();
            }



            // Normal-tier monsters are destroyed after 5 s and mid types after 10 s. Everything
            // else, bosses included, waits 15 s and is expected to carry a CircleCollider2D.
            if (type.Equals("normal") || type.Equals("epic") || type.Equals("archer"))
            {
                GameController.instance.killedNormal++;
                // The delayed destroy lets the death animation play. The collider is turned off
                // now so no further hits register.
                Destroy(gameObject, 5.0f);
                GetComponent<BoxCollider2D>().enabled = false;
            }
            else if (type.Contains("mid"))
            {
                GameController.instance.killedMid++;
                Destroy(gameObject, 10.0f);
                GetComponent<BoxCollider2D>().enabled = false;
            }
            else
            {
                GameController.instance.killedBoss++;
                Destroy(gameObject, 15.0f);
                GetComponent<CircleCollider2D>().enabled = false;
            }

            if (isQuestMob)
            {
                string key = string.Format("{0}_kill", id);

                int cnt = ObscuredPrefs.GetInt(key);
                cnt++;
                // Caps the stored kill count at 999999999.
                if (cnt > 999999999)
                {
                    cnt = 999999999;
                }
                ObscuredPrefs.SetInt(key, cnt);
            }

            if (this.GetComponent<ItemDropController>() != null)
            {
                // Item drops are optional and only happen when an ItemDropController is attached.
                this.GetComponent<ItemDropController>().dropItem();
            }


        }
    }

    /*
        몬스터 힐
    */
    // 보스 몬스터는 체력 회복 스킬에 대비하여 체력 회복
    public void HealMonster(long _hp)
    {
        // Zero or negative amounts are ignored, so this method can never do damage.
        if (_hp <= 0)
        {
            return;
        }

        // addHp caps the result at initHp.
        addHp(_hp);

        if (!mHeal)
            mHeal = true;

        //몬스터 미니맵 체력관련 메소드

        setMonsterInfoHp(_hp);


        // The healing flag is cleared only after this heal's text has been shown.
        if ((long)hp == (long)initHp)
        {
            mHeal = false;
        }
        // The heal effect is parented to the monster and removed after 1.5 s.
        HealEff = MakeEffect("Effect/HealingEffect", transform.position);
        Destroy(HealEff, 1.5f);
    }

    /// <summary>
    /// Moves plusArmor and armor by the same amount while leaving oriArmor alone, so this also
    /// widens or narrows the oriArmor - armor gap that the "pent" passive tracks.
    /// </summary>
    public void ArmorHealMonster(float _armor)
    {
        plusArmor = (ObscuredFloat)((float)plusArmor + _armor);
        addArmor(_armor);

        //미니맵에 현재 팬던트 표시
        if (FindEnemy.mainTarget != null && FindEnemy.mainTarget.Equals(this))
        {
            // Refreshes the armor display only when this monster is the selected target.
            GameController.instance.monsterInfo.setArmorInfo(armor, plusArmor);
        }
    }





    // 영웅들 경험치 추가
    private void HeroExpAdd(List<HeroControl> heroes)
    {
        // The full exp is added to the stage total once, whether or not any hero receives it.
        GameController.instance.earnedExp += (int)exp;
        for (int i = 0; i < heroes.Count; i++)
        {
            // 최고 레벨이 아닐때만 추가
            if (heroes[i].getLevel() < heroes[i].maxLv && !heroes[i].isDead)
            {
                // heroExpCount is the divisor, and zero skips the share. For example, 90 exp over
                // 3 gives each eligible hero 30.
                if (GameController.instance.heroExpCount != 0)
                {
                    heroes[i].addExp((int)exp / GameController.instance.heroExpCount);
                    heroes[i].addSumExp((int)exp / GameController.instance.heroExpCount);
                }



                if (GameController.instance.heroExpCount != 0)
                {
                    HudTextExp((int)exp / GameController.instance.heroExpCount, heroes[i].transform.position + new Vector3(-0.2f, 0.3f, 0));
                }


                // A kill can cause at most one level-up per hero.
                if (heroes[i].getExp() >= heroes[i].getNeedExp())
                {
                    if (heroes[i].getLevel() < heroes[i].maxLv)
                        heroes[i].LvUp();
                }

                if (heroes[i].getLevel() < heroes[i].maxLv)
                {
                    GameController.instance.myCanvs.heroExp[heroes[i].index].transform.localScale = new Vector3(heroes[i].getExp() / heroes[i].getNeedExp(), 1, 1);
                }


            }
        }
    }

    // 경험치 획득 연출
    private void HudTextExp(int exp, Vector3 pos)
    {
        // Low mode skips the floating exp text.
        if (GameController.instance.islow)
        {
            return;
        }
        GameObject textObject = Resources.Load("HudTextUI") as GameObject;
        GameObject t = Instantiate(textObject);
        t.transform.SetParent(GameController.instance.myCanvs.MessagePanel);
        t.transform.position = pos;
        t.GetComponent<HudTextUI>().SetHudText(string.Format("{0}Exp", exp), new Color(255f, 0, 255, 255f), 15);
    }

    /// <summary>
    /// Loads the prefab from Resources and parents it to this monster, so the effect follows the
    /// monster and is destroyed with it.
    /// </summary>
    private GameObject MakeEffect(string path, Vector3 pos)
    {
        GameObject t = Resources.Load(path) as GameObject;
        GameObject Effect = Instantiate(t);

        Effect.transform.position = pos;
        Effect.transform.parent = this.transform;
        return Effect;
    }

    // 골드 드랍
    private void DropGold()
    {
        // Nothing is shown in low mode or when the monster carries no gold.
        if (GameController.instance.islow)
        {
            return;
        }
        if ((int)gold == 0)
        {
            return;
        }

        // The drop is parented to the message panel, so it outlives the monster's destruction.
        GameObject goldPrefab = Resources.Load("gold_drop") as GameObject;
        GameObject goldInstance = Instantiate(goldPrefab);
        goldInstance.transform.position = transform.position;
        goldInstance.transform.SetParent(GameController.instance.myCanvs.MessagePanel);


        GameObject textobj = Resources.Load("HudTextUI") as GameObject;
        GameObject Textobj = Instantiate(textobj);
        Textobj.transform.SetParent(GameController.instance.myCanvs.MessagePanel);
        Textobj.transform.position = GameController.instance.myCanvs.goldMount.transform.position;
        Textobj.GetComponent<HudTextUI>().SetHudText("+" + gold, new Color(1f, 1f, 0f, 1), 15);


        ParticleSystem goldParticle = goldInstance.GetComponent<ParticleSystem>();
        ParticleSystem.MainModule goldModule = goldParticle.main;

        // Bigger rewards mean more particles: 20000 and up gives 1000 larger particles, 15000 to
        // 19999 gives 500, and 10000 to 14999 gives 250. Below 10000, only maxParticles is set
        // (100, 50, 25 or 5), with no explicit Emit.
        if ((int)gold >= 20000)
        {
            goldModule.startSize = 1f;
            goldModule.maxParticles = 1000;
            goldParticle.Emit(1000);
        }
        else if (15000 <= (int)gold && (int)gold < 20000)
        {
            goldModule.maxParticles = 500;
            goldParticle.Emit(500);
        }
        else if (10000 <= (int)gold && (int)gold < 15000)
        {
            goldModule.maxParticles = 250;
            goldParticle.Emit(250);
        }
        else if (5000 <= (int)gold && (int)gold < 10000)
        {
            goldModule.maxParticles = 100;

        }
        else if (1000 <= (int)gold && (int)gold < 5000)
        {
            goldModule.maxParticles = 50;
        }
        else if (500 <= (int)gold && (int)gold < 1000)
        {
            goldModule.maxParticles = 25;
        }
        else
        {
            goldModule.maxParticles = 5;
        }
    }

    /// <summary>
    /// Same as DropGold, but with the crystal prefab, the crystal counter position and a blue tint.
    /// </summary>
    private void DropCri()    //크리스탈 드랍
    {
        if (GameController.instance.islow)
        {
            return;
        }
        if ((int)gold == 0)
        {
            return;
        }
        GameObject CriPrefab = Resources.Load("cri_drop") as GameObject;
        GameObject CriInstance = Instantiate(CriPrefab);
        CriInstance.transform.position = transform.position;
        CriInstance.transform.SetParent(GameController.instance.myCanvs.MessagePanel);

        GameObject textobj = Resources.Load("HudTextUI") as GameObject;
        GameObject Textobj = Instantiate(textobj);
        Textobj.transform.SetParent(GameController.instance.myCanvs.MessagePanel);
        Textobj.transform.position = GameController.instance.myCanvs.cristalMount.transform.position;
        Textobj.GetComponent<HudTextUI>().SetHudText("+" + gold, new Color(0.5f, 0.5f, 1f, 1), 15);

        ParticleSystem criParticle = CriInstance.GetComponent<ParticleSystem>();
        ParticleSystem.MainModule criModule = criParticle.main;

        // Same particle tiers as DropGold, based on the gold value.
        if ((int)gold >= 20000)
        {
            criModule.startSize = 1f;
            criModule.maxParticles = 1000;
            criParticle.Emit(1000);
        }
        else if (15000 <= (int)gold && (int)gold < 20000)
        {
            criModule.maxParticles = 500;
            criParticle.Emit(500);
        }
        else if (10000 <= (int)gold && (int)gold < 15000)
        {
            criModule.maxParticles = 250;
            criParticle.Emit(250);
        }
        else if (5000 <= (int)gold && (int)gold < 10000)
        {
            criModule.maxParticles = 100;

        }
        else if (1000 <= (int)gold && (int)gold < 5000)
        {
            criModule.maxParticles = 50;
        }
        else if (500 <= (int)gold && (int)gold < 1000)
        {
            criModule.maxParticles = 25;
        }
        else
        {
            criModule.maxParticles = 5;
        }
    }

    /*
        공격 타겟 설정
    */
    // 이 몬스터를 현재 공격 타겟으로 설정함
    public void setThisTarget(GameObject arrow)
    {

        // Takes over the shared arrow; the caller supplies it, and cancelThisTarget gives it back.
        selectArrow = arrow;

        selectArrow.transform.position = this.transform.position;

        // 화살표 위치를 몬스터 이미지에 따라 조정
        float sizeY = GetComponent<SpriteRenderer>().sprite.bounds.extents.y;
        // Tall sprites (half-height above 0.5) raise the arrow by half that height. For example,
        // extents.y 0.8 gives +0.4.
        if (sizeY > 0.5f)
        {
            selectArrow.transform.position += new Vector3(0, sizeY * 0.5f, 0);
        }

        // Parented so the arrow follows the monster as it moves.
        selectArrow.transform.SetParent(this.transform);
        selectArrow.SetActive(true);
    }

    //스킬 특수한 경우로 특정 몬스터가 죽어야 할 때 죽인다.
    public void killSelf()
    {
        // Forces death through the normal path, so exp, gold and kill counts are still given.
        hp = 0;
        Dead();
    }

    // 이 몬스터를 공격 타겟에서 해제
    public void cancelThisTarget()
    {
        if (selectArrow != null)
        {
            selectArrow.SetActive(false);
            // worldPositionStays is false, and the arrow is parked under GameController so it
            // survives this monster's delayed destroy.
            selectArrow.transform.SetParent(GameController.instance.transform, false);
            selectArrow = null;
        }
    }

    private void OnDestroy()
    {
        selectArrow = null;
        // Lets hpCtrl release its own references before this object drops them.
        if (hpCtrl != null) { hpCtrl.forGC(); }
        hpCtrl = null;
        selected = null;
        stun = null;
        HealEff = null;
    }
}
