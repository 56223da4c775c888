/*
 * Fills a hero detail panel from a HeroBoxController, and shows a display copy of that hero that
 * plays random animations. setInfoMation is the entry point: it stores the hero in mHero and then
 * calls setHeroStatus, which reads mHero to set the grade name, stats, equipment slots and skill
 * icons, and then selects the first skill. The spawned copy lives in heroObj, and the startAnim
 * coroutine keeps animating it until unHero stops the coroutine and destroys the object. clickItem
 * uses the sprites that setItems stored in eWeapon, eShield, eBoots and eRing, so setItems must
 * already have run for the same hero. forGC clears the references and tears down the two skill
 * description components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroDetailController : MonoBehaviour {

    /// <summary>
    /// Display-only copy of the hero, set by setInfoMation and destroyed by unHero.
    /// </summary>
    public GameObject heroObj;
    /// <summary>
    /// The hero shown now; every set method reads it, so it must be assigned before any of them
    /// runs.
    /// </summary>
    public HeroBoxController mHero;
    public int idx;
    public string hName;

    /// <summary>
    /// This component's own value, not mHero.overLv; it is subtracted from the hero level when the
    /// skill level is worked out, and it is passed to the passive description.
    /// </summary>
    public int overLv;

    /// <summary>
    /// Localization keys looked up through lang.getString. The index picked in each array depends
    /// on a stat band, as set in setAtkSpeed, setAtkRange and setMoveSpeed.
    /// </summary>
    public string[] atkTypes = { "myhero_atknormal", "myhero_atksplash" };
    public string[] atkSpeeds = { "myhero_herodetail_atkspeed0", "myhero_herodetail_atkspeed1", "myhero_herodetail_atkspeed2", "myhero_herodetail_atkspeed3", "myhero_herodetail_atkspeed4" };
    public string[] atkRanges = { "myhero_herodetail_atkrange0", "myhero_herodetail_atkrange1", "myhero_herodetail_atkrange2", "myhero_herodetail_atkrange3", "myhero_herodetail_atkrange4" };
    public string[] MoveSpeeds = { "myhero_herodetail_movespeed0", "myhero_herodetail_movespeed1", "myhero_herodetail_movespeed2", "myhero_herodetail_movespeed3", "myhero_herodetail_movespeed4" };

    public Text attackType;
    public Text dps;
    public Text attackDmg;
    public Text addAtk;
    public Text hp;
    public Text addHp;
    public Text armor;
    public Text addArmor;
    public Text attackSpeed;
    public Text addAtkSpeed;
    public Text moveSpeed;
    public Text addMoveSpeed;
    public Text attackRange;
    public Text addAtkRange;
    public Text criDamage;
    public Text addCridmg;
    public Text criChance;
    public Text addCriChance;
    public Text projectile;
    public Text addProjectile;

    public GameObject NormalName;
    public GameObject EpicName;
    public GameObject UniqueName;
    public GameObject LegendName;
    public Text heroName;

    public GameObject expendSkill;
    public GameObject closeSkill;

    public List<Button> skill;
    public Button passive;
    public Text skillName;
    public Text skillgetLevel;
    public Text skillCool;
    public SkillDescribtion skillDescribe;
    public PassiveSkillDescribtion passiveDescribe;
    /// <summary>
    /// Holds one entry per mHero.skills item, in the same order, so that skill button i and
    /// mSkillShorts[i] describe the same skill.
    /// </summary>
    public List<SkillShortInfo> mSkillShorts = new List<SkillShortInfo>();

    public Image weapon;
    public Image shield;
    public Image boots;
    public Image ring;

    public Image empty_weapon;
    public Image empty_shield;
    public Image empty_boots;
    public Image empty_ring;

    /// <summary>
    /// Item prefabs loaded in setItems; their sprites are copied into the equipped-item view when
    /// clickItem runs.
    /// </summary>
    public SpriteRenderer eWeapon;
    public SpriteRenderer eShield;
    public SpriteRenderer eBoots;
    public SpriteRenderer eRing;
    public GameObject equiped;

    public Lang lang;

    public GameObject blockClick;

    public GameObject overoverBtn;

    /// <summary>
    /// skillDescribe and passiveDescribe must still be set when this runs, because their own forGC
    /// is called before the fields are cleared.
    /// </summary>
    public void forGC() {
        heroObj = null;
        mHero = null;
        hName = null;
        atkTypes = null;
        atkSpeeds = null;
        atkRanges = null;
        MoveSpeeds = null;
        attackType = null;
        dps = null;
        attackDmg = null;
        addAtk = null;
        hp = null;
        addHp = null;
        armor = null;
        addArmor = null;
        attackSpeed = null;
        addAtkSpeed = null;
        moveSpeed = null;
        addMoveSpeed = null;
        attackRange = null;
        addAtkRange = null;
        criDamage = null;
        addCridmg = null;
        criChance = null;
        addCriChance = null;
        projectile = null;
        addProjectile = null;
        NormalName = null;
        EpicName = null;
        UniqueName = null;
        LegendName = null;
        heroName = null;
        expendSkill = null;
        closeSkill = null;
        skill = null;
        passive = null;
        skillName = null;
        skillgetLevel = null;
        skillCool = null;
        skillDescribe.forGC();
        skillDescribe = null;
        passiveDescribe.forGC();
        passiveDescribe = null;
        weapon = null;
        shield = null;
        boots = null;
        ring = null;
        empty_weapon = null;
        empty_shield = null;
        empty_boots = null;
        empty_ring = null;
        eWeapon = null;
        eShield = null;
        eBoots = null;
        eRing = null;
        equiped = null;
        lang = null;
        mSkillShorts = null;
        blockClick = null;
        overoverBtn = null;
    }

    /// <summary>
    /// 캐릭터 상세보기 화면에서 보여지는 정보들을 셋팅해준다
    /// </summary>
    /// <param name="_hero"></param>
    public void setInfoMation(HeroBoxController _hero) {

        //레벨이 0일 때 클릭막기
        if (_hero.level == 0) {
            // A level 0 hero gets the blocker overlay, which stops clicks on the panel.
            blockClick.SetActive(true);
        } else {
            blockClick.SetActive(false);
        }

        GameObject tObj;

        //캐릭터의 데이터
        mHero = _hero;

        // 캐릭터의 스텟을 셋팅
        setHeroStatus();

        // Loads the prefab at "Hero/{type}/{id}". Resources.Load returns null for a missing path,
        // and Instantiate then throws.
        tObj = Resources.Load(string.Format("Hero/{0}/{1}", mHero.type, mHero.id)) as GameObject;
        GameObject g_tObj = Instantiate(tObj, new Vector3(-10f, 1f, 0f), Quaternion.identity);
        // Destroy only takes effect at the end of the frame, so HeroControl is disabled first so
        // that its updates stop right away.
        g_tObj.GetComponent<HeroControl>().enabled = false;
        Destroy(g_tObj.GetComponent<HeroControl>());
        Destroy(g_tObj.GetComponent<HeroMove>());
        Destroy(g_tObj.GetComponent<ItemControl>());
        Destroy(g_tObj.GetComponent<BoxCollider2D>());
        Destroy(g_tObj.GetComponent<FindEnemy>());
        Destroy(g_tObj.GetComponent<Rigidbody2D>());
        // These two components are only on some heroes, so they are checked for before being
        // destroyed.
        if (g_tObj.GetComponent<HeroSkillControl>()) {
            Destroy(g_tObj.GetComponent<HeroSkillControl>());
        }
        if (g_tObj.GetComponent<PassiveControl>()) {
            Destroy(g_tObj.GetComponent<PassiveControl>());
        }
        // Moves the copy to the shared hero position and parents it there, replacing the
        // placeholder spawn position used above.
        g_tObj.transform.position = MyHeroesController.instance.heroPosition.position;
        g_tObj.transform.SetParent(MyHeroesController.instance.heroPosition.transform);
        heroObj = g_tObj;
        // Started by name so that unHero can stop it with StopCoroutine("startAnim").
        StartCoroutine("startAnim");

        //overover 버튼 보여주기 체크
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("dungeon_open")) {
            // The button shows only while the "dungeon_open" pref is true and the hero has level +
            // overLv of at least 100 or is a Legend hero; for example, 80 + 20 shows it.
            if (mHero.level + mHero.overLv >= 100 || mHero.type.Equals("Legend")) {
                overoverBtn.SetActive(true);
            } else {
                overoverBtn.SetActive(false);
            }
        } else {
            overoverBtn.SetActive(false);
        }
    }

    IEnumerator startAnim() {
        // randTime is drawn once, so every loop waits the same 1 to 5 seconds for this hero. The
        // integer Range(1, 10) gives 1 to 9, so 7, 8 and 9 (3 out of 9) trigger an attack and the
        // rest set the move flag. The loop runs until it is stopped.
        int what = 1;
        float randTime = UnityEngine.Random.Range(1f, 5f);
        while (true) {
            what = UnityEngine.Random.Range(1, 10);
            if (what > 6) {
                heroObj.GetComponent<Animator>().SetBool("move", false);
                heroObj.GetComponent<Animator>().SetTrigger("attack");
            } else {
                heroObj.GetComponent<Animator>().SetBool("move", true);
            }
            yield return new WaitForSeconds(randTime);
        }
    }

    public void unHero() {
        // Stopped before the destroy, because the loop calls GetComponent on heroObj.
        StopCoroutine("startAnim");
        // 그 전에 설정한 영웅이 화면 중앙에 있을 경우 없애준다.
        Destroy(heroObj);
    }


    /// <summary>
    /// 캐릭터들의 스텟(능력치)를 설정한다
    /// </summary>
    public void setHeroStatus() {

        // Builds the lang table from SystemText for the attack-type label. A type outside the four
        // cases below leaves the grade name objects as they were.
        lang = new Lang("SystemText",MyHeroesController.instance.curruntLang,false);
        switch (mHero.type) {
            case "Normal":
                NormalName.SetActive(true);
                EpicName.SetActive(false);
                UniqueName.SetActive(false);
                LegendName.SetActive(false);
                break;
            case "Epic":
                NormalName.SetActive(false);
                EpicName.SetActive(true);
                UniqueName.SetActive(false);
                LegendName.SetActive(false);
                break;
            case "Unique":
                NormalName.SetActive(false);
                EpicName.SetActive(false);
                UniqueName.SetActive(true);
                LegendName.SetActive(false);
                break;
            case "Legend":
                NormalName.SetActive(false);
                EpicName.SetActive(false);
                UniqueName.SetActive(false);
                LegendName.SetActive(true);
                break;
        }
        // Loads the attack effect prefab named by atkeff; a tag of "Attack_Basic" picks
        // atkTypes[0], and any other tag picks atkTypes[1].
        GameObject obj = Resources.Load(string.Format("Attack/{0}", mHero.atkeff)) as GameObject;
        attackType.text = obj.tag.Equals("Attack_Basic") ? lang.getString(atkTypes[0]) : lang.getString(atkTypes[1]);

        //캐릭터 이름 셋팅
        setHeroName();
        //캐릭터 스텟 셋팅 
        setDetailHeroStatus();

        //캐릭터 장비 셋팅
        setItems(mHero.weapon.name, mHero.shield.name, mHero.boots.name, mHero.ring.name);

        //캐릭터 정보 보여주기
        gameObject.SetActive(true);
        // Rebuilt for each hero before setHeroSkill, which reads mSkillShorts[i] for each skill.
        mSkillShorts.Clear();
        if (mHero.skills.Count > 0) {
            for (int i = 0; i < mHero.skills.Count; i++) {
                mSkillShorts.Add(XmlLoader.getBasicSkillInfo(mHero.skills[i]));
            }
        }
        //캐릭터 스킬 셋팅
        setHeroSkill();

        // Always selects the first skill button, which highlights skill[0] even if that button was
        // hidden because the hero has no skills.
        setHeroSkillInfo(0);
    }

    //레벨과 이름을 셋팅
    public void setHeroName() {
        // The shown level is the sum of three counters; for example, 90 + 10 + 5 shows "Lv.105".
        heroName.text = string.Format("Lv.{0} {1}",mHero.level + mHero.overLv + mHero.overoverLv, hName);
    }

    /// <summary>
    /// 캐릭터들의 상세보기 스텟 셋팅
    /// </summary>
    public void setDetailHeroStatus() {

        //케릭터 딜
        attackDmg.text = mHero.Calc_stat.atk.ToString();

        //케릭터 디피에스 셋팅
        float tSpeed = mHero.Calc_stat.atkspeed;
        // Turns atkspeed, used as a time per attack, into attacks per second. Values of -5 or less
        // give 100, values in (-5, -1] give 12.5, values in (-1, 0] give 10, and anything else
        // gives 1/atkspeed. For example, 0.8 gives 1.25, so an atk of 200 gives a dps of 250.
        if (mHero.Calc_stat.atkspeed <= -5) { tSpeed = 100f; } else if (mHero.Calc_stat.atkspeed > -5 && mHero.Calc_stat.atkspeed <= -1) { tSpeed = 12.5f; } else if (mHero.Calc_stat.atkspeed > -1 && mHero.Calc_stat.atkspeed <= 0) { tSpeed = 10f; } else { tSpeed = 1 / mHero.Calc_stat.atkspeed; }
        // The long cast truncates the fraction, and the result is also written back to mHero.dps.
        mHero.dps = (long)(mHero.Calc_stat.atk * tSpeed);
        dps.text = mHero.dps.ToString("N0");

        //케릭터 체력
        hp.text = mHero.Calc_stat.hp.ToString();

        //케릭터 방어력
        armor.text = mHero.Calc_stat.armor.ToString("N2");

        // Rebuilt here because setHeroSkillInfo points lang at the HeroSkillNameText table, and
        // the band labels below need SystemText. Further down, the critical multiplier is shown
        // times 100 (1.5 shows "150%"), while cri_chance is shown as stored (12.5 shows "12.50%").
        lang = new Lang("SystemText", MyHeroesController.instance.curruntLang,false);
        //공격속도
        setAtkSpeed(mHero.Calc_stat.atkspeed);
        //공격 사거리
        setAtkRange(mHero.Calc_stat.atkrange);
        //이동속도
        setMoveSpeed(mHero.Calc_stat.movespeed);

        //크리티컬 대미지
        criDamage.text = string.Format("{0}%", (mHero.Calc_stat.critical * 100f).ToString("N0"));
        //크리티컬 확률
        criChance.text = string.Format("{0}%", mHero.Calc_stat.cri_chance.ToString("N2"));

        //탄알 갯수
        projectile.text = mHero.stat.target.ToString();

        //추가옵션 셋팅
        float tCalc = mHero.mItems.atkPercent;
        // Item bonuses show only when they are non-zero, and are blanked otherwise so that text
        // left from a previous hero does not stay.
        if (tCalc != 0) {
            addAtk.text = string.Format("+ {0}%", tCalc);
        } else {
            addAtk.text = string.Empty;
        }
        tCalc = mHero.mItems.hpPercent;
        if (tCalc != 0) {
            addHp.text = string.Format("+ {0}%", tCalc);
        } else {
            addHp.text = string.Empty;
        }
        tCalc = mHero.mItems.armor;
        if (tCalc != 0) {
            addArmor.text = string.Format("+ {0}", tCalc);
        } else {
            addArmor.text = string.Empty;
        }
        tCalc = mHero.mItems.atkSpeed;
        if (tCalc != 0) {
            // The attack speed bonus is shown with a minus sign, unlike the other bonuses.
            addAtkSpeed.text = string.Format("- {0}", tCalc);
        } else {
            addAtkSpeed.text = string.Empty;
        }
        tCalc = mHero.mItems.moveSpeed;
        if (tCalc != 0) {
            addMoveSpeed.text = string.Format("+ {0}", tCalc);
        } else {
            addMoveSpeed.text = string.Empty;
        }
    }

    /// <summary>
    /// 공격 속도
    /// </summary>
    /// <param name="speed"></param>
    void setAtkSpeed(float speed) {
        // Bands: 3.5 or more gives index 0 in orange, (2, 3.5) gives 1 in yellow, (1, 2] gives 2
        // in white, (0.5, 1] gives 3 in green, and anything lower, including negative values,
        // gives 4 in cyan. For example, 1.5 gives index 2 in white.
        if (speed >= 3.5f) {
            attackSpeed.text = lang.getString(atkSpeeds[0]);
            attackSpeed.color = new Color32(255, 100, 0, 255);
        } else if (speed < 3.5f && speed > 2f) {
            attackSpeed.text = lang.getString(atkSpeeds[1]);
            attackSpeed.color = new Color32(255, 255, 0, 255);
        } else if (speed <= 2f && speed > 1f) {
            attackSpeed.text = lang.getString(atkSpeeds[2]);
            attackSpeed.color = new Color32(255, 255, 255, 255);
        } else if (speed <= 1f && speed > 0.5f) {
            attackSpeed.text = lang.getString(atkSpeeds[3]);
            attackSpeed.color = new Color32(0, 255, 0, 255);
        } else {
            attackSpeed.text = lang.getString(atkSpeeds[4]);
            attackSpeed.color = new Color32(0, 255, 255, 255);
        }
    }

    /// <summary>
    /// 공격 사거리
    /// </summary>
    /// <param name="range"></param>
    void setAtkRange(float range) {

        // The index runs the other way from attack speed: 3 or more gives index 4 in cyan, (1.8,
        // 3) gives 3 in green, (1.3, 1.8] gives 2 in white, (1.0, 1.3] gives 1 in yellow, and 1.0
        // or less gives 0 in orange. For example, 2.0 gives index 3.
        if (range >= 3f) {
            attackRange.text = lang.getString(atkRanges[4]);
            attackRange.color = new Color32(0, 255, 255, 255);
        } else if (range < 3f && range > 1.8f) {
            attackRange.text = lang.getString(atkRanges[3]);
            attackRange.color = new Color32(0, 255, 0, 255);
        } else if (range <= 1.8f && range > 1.3f) {
            attackRange.text = lang.getString(atkRanges[2]);
            attackRange.color = new Color32(255, 255, 255, 255);
        } else if (range <= 1.3f && range > 1.0f) {
            attackRange.text = lang.getString(atkRanges[1]);
            attackRange.color = new Color32(255, 255, 0, 255);
        } else {
            attackRange.text = lang.getString(atkRanges[0]);
            attackRange.color = new Color32(255, 100, 0, 255);
        }
    }

    /// <summary>
    /// 이동 속도
    /// </summary>
    /// <param name="speed"></param>
    void setMoveSpeed(float speed) {
        // Bands: 3 or more gives 4, (1.5, 3) gives 3, (1, 1.5] gives 2, (0.5, 1] gives 1, and 0.5
        // or less gives 0, with the same colours as the range bands.
        if (speed >= 3.0f) {
            moveSpeed.text = lang.getString(MoveSpeeds[4]);
            moveSpeed.color = new Color32(0, 255, 255, 255);
        } else if (speed < (3.0f) && speed > (1.5f)) {
            moveSpeed.text = lang.getString(MoveSpeeds[3]);
            moveSpeed.color = new Color32(0, 255, 0, 255);
        } else if (speed <= (1.5f) && speed > (1.0f)) {
            moveSpeed.text = lang.getString(MoveSpeeds[2]);
            moveSpeed.color = new Color32(255, 255, 255, 255);
        } else if (speed <= (1.0f) && speed > (0.5f)) {
            moveSpeed.text = lang.getString(MoveSpeeds[1]);
            moveSpeed.color = new Color32(255, 255, 0, 255);
        } else {
            moveSpeed.text = lang.getString(MoveSpeeds[0]);
            moveSpeed.color = new Color32(255, 100, 0, 255);
        }
    }

    /// <summary>
    ///  장비 셋팅
    /// </summary>
    public void setItems(string heroWeapon, string heroShield, string heroBoots, string heroRing) {

        // An item name of "0" marks an empty slot: the item image is hidden and the empty
        // placeholder is shown. In that case eWeapon keeps whatever it held before, and clickItem
        // checks for "0" before it uses it.
        if (heroWeapon.Equals("0")) {
            weapon.enabled = false;
            empty_weapon.enabled = true;
        } else {
            // Loads the item prefab at "Item/{name}" and copies its sprite into the UI image.
            eWeapon = Resources.Load<SpriteRenderer>(string.Format("Item/{0}", heroWeapon));
            weapon.sprite = eWeapon.sprite;
            weapon.enabled = true;
            empty_weapon.enabled = false;
        }

        if (heroShield.Equals("0")) {
            shield.enabled = false;
            empty_shield.enabled = true;
        } else {
            eShield = Resources.Load<SpriteRenderer>(string.Format("Item/{0}", heroShield));
            shield.sprite = eShield.sprite;
            shield.enabled = true;
            empty_shield.enabled = false;
        }

        if (heroBoots.Equals("0")) {
            boots.enabled = false;
            empty_boots.enabled = true;
        } else {
            eBoots = Resources.Load<SpriteRenderer>(string.Format("Item/{0}", heroBoots));
            boots.sprite = eBoots.sprite;
            boots.enabled = true;
            empty_boots.enabled = false;
        }
        if (heroRing.Equals("0")) {
            // Unlike the other slots, an empty ring slot still loads "Item/empty_ring" into eRing.
            eRing = Resources.Load<SpriteRenderer>("Item/empty_ring");
            ring.enabled = false;
            empty_ring.enabled = true;
        } else {
            eRing = Resources.Load<SpriteRenderer>(string.Format("Item/{0}", heroRing));
            ring.sprite = eRing.sprite;
            ring.enabled = true;
            empty_ring.enabled = false;
        }
    }

    /// <summary>
    /// 장비의 포지션을 셋팅해줍니다.
    /// </summary>
    /// <param name="parts"></param>
    public void clickItem(int parts) {
        // The flag is set for every call, including a parts value outside 0 to 3, which changes
        // nothing else.
        MyHeroesController.instance.itemDetail.equipItem = true;
        switch (parts) {
            // Parts 0 to 3 are weapon, shield, boots and ring. Each case reads the matching eX
            // sprite that setItems stored for the same hero.
            case 0:
                if (!mHero.weapon.name.Equals("0")) {
                    equiped.GetComponent<MyHeroItemController>().itemImg.sprite = eWeapon.sprite;
                    equiped.GetComponent<MyHeroItemController>().itemInfo = mHero.weaponInfo;
                    equiped.GetComponent<MyHeroItemController>().id = mHero.weapon.name;
                    equiped.SetActive(true);
                } else {
                    // For an empty slot the equipped view is hidden, its id is cleared, the
                    // unequip button is hidden, the equip button is disabled and the item detail
                    // is reset.
                    equiped.SetActive(false);
                    equiped.GetComponent<MyHeroItemController>().id = string.Empty;
                    MyHeroesController.instance.itemDetail.unEquipBtn.SetActive(false);
                    MyHeroesController.instance.itemDetail.equipBtn.GetComponent<Button>().interactable = false;
                    MyHeroesController.instance.itemDetail.resetInfo();
                }
                break;
            case 1:
                if (!mHero.shield.name.Equals("0")) {
                    equiped.GetComponent<MyHeroItemController>().itemImg.sprite = eShield.sprite;
                    equiped.GetComponent<MyHeroItemController>().itemInfo = mHero.shieldInfo;
                    equiped.GetComponent<MyHeroItemController>().id = mHero.shield.name;
                    equiped.SetActive(true);
                } else {
                    equiped.SetActive(false);
                    equiped.GetComponent<MyHeroItemController>().id = string.Empty;
                    MyHeroesController.instance.itemDetail.unEquipBtn.SetActive(false);
                    MyHeroesController.instance.itemDetail.equipBtn.GetComponent<Button>().interactable = false;
                    MyHeroesController.instance.itemDetail.resetInfo();
                }
                break;
            case 2:
                if (!mHero.boots.name.Equals("0")) {
                    equiped.GetComponent<MyHeroItemController>().itemImg.sprite = eBoots.sprite;
                    equiped.GetComponent<MyHeroItemController>().itemInfo = mHero.bootsInfo;
                    equiped.GetComponent<MyHeroItemController>().id = mHero.boots.name;
                    equiped.SetActive(true);
                } else {
                    equiped.SetActive(false);
                    equiped.GetComponent<MyHeroItemController>().id = string.Empty;
                    MyHeroesController.instance.itemDetail.unEquipBtn.SetActive(false);
                    MyHeroesController.instance.itemDetail.equipBtn.GetComponent<Button>().interactable = false;
                    MyHeroesController.instance.itemDetail.resetInfo();
                }
                break;
            case 3:
                if (!mHero.ring.name.Equals("0")) {
                    equiped.GetComponent<MyHeroItemController>().itemImg.sprite = eRing.sprite;
                    equiped.GetComponent<MyHeroItemController>().itemInfo = mHero.ringInfo;
                    equiped.GetComponent<MyHeroItemController>().id = mHero.ring.name;
                    equiped.SetActive(true);
                } else {
                    equiped.SetActive(false);
                    equiped.GetComponent<MyHeroItemController>().id = string.Empty;
                    MyHeroesController.instance.itemDetail.unEquipBtn.SetActive(false);
                    MyHeroesController.instance.itemDetail.equipBtn.GetComponent<Button>().interactable = false;
                    MyHeroesController.instance.itemDetail.resetInfo();
                }
                break;
        }
    }

    /// <summary>
    /// 캐릭터 스킬 세팅
    /// </summary>
    void setHeroSkill() {

        // Both skill buttons and the passive button are hidden first, so icons from a previous
        // hero do not stay.
        skill[0].gameObject.SetActive(false);
        skill[1].gameObject.SetActive(false);
        passive.gameObject.SetActive(false);

        // mHero.skills.Count must not be more than the number of entries in skill, because
        // skill[i] is indexed directly.
        for (int i = 0; i < mHero.skills.Count; i++) {
            // Each icon is taken from an Image prefab at "HeroSkill/img/{id}".
            Image tImg = Resources.Load<Image>(string.Format("HeroSkill/img/{0}", mSkillShorts[i].id));
            skill[i].gameObject.SetActive(true);
            skill[i].GetComponent<Image>().sprite = tImg.sprite;
            skill[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        // The passive button shows only when mHero.passive is non-empty; its icon is loaded by
        // mPassive.name.
        if (mHero.passive.Length > 0) {
            Image tImg = Resources.Load<Image>(string.Format("HeroSkill/img/{0}", mHero.mPassive.name));
            passive.gameObject.SetActive(true);
            passive.GetComponent<Image>().sprite = tImg.sprite;
        }
    }

    // 스킬 상세보기
    public void setHeroSkillInfo(int idx) {

        // Resets every skill button and the passive button to white, and then dims the chosen
        // index to grey to mark it as selected. The idx parameter hides the field of the same
        // name.
        for (int i = 0; i < skill.Count; i++) {
            passive.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            skill[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }

        skill[idx].GetComponent<Image>().color = new Color32(160, 160, 160, 255);

        // With no skills the text fields keep their previous content.
        if (mHero.skills.Count > 0) {

            //스킬 레벨 셋팅
            int skill_lv = ((mHero.level - overLv) / mSkillShorts[idx].levelup);
            if (skill_lv == 0) {
                skill_lv = 1;
            }
            // lang now points at the skill name table, which is why setDetailHeroStatus builds the
            // SystemText table again.
            lang = new Lang("HeroSkillNameText",MyHeroesController.instance.curruntLang, false);
            skillName.text = string.Format("Lv.{0} {1}", skill_lv, lang.getString(mSkillShorts[idx].id));
            skillgetLevel.text = string.Format("{0}", mSkillShorts[idx].levelup);
            // Each skill level above 1 takes off addCooltime; for example, 12 - 0.5 × (2 - 1) =
            // 11.5.
            float cooltime = mSkillShorts[idx].cooltime - (mSkillShorts[idx].addCooltime * (skill_lv - 1));
            // The displayed cooldown is the level's one reduced by the reduceCool fraction. For example,
            // 10s with 0.2 shows "8.00s".
            cooltime = cooltime - (cooltime * mHero.Calc_stat.reduceCool);
            skillCool.text = string.Format("{0}s", cooltime.ToString("N2"));
            // skillLv is assigned before setSkillDescribe is called.
            skillDescribe.skillLv = skill_lv;
            skillDescribe.setSkillDescribe(mSkillShorts[idx].id, mSkillShorts[idx].type, mHero.Calc_stat.magic);
        }
    }

    public void PassiveClick() {
        // Passes this component's overLv field, not mHero.overLv, along with the hero level, the
        // passive name and the magic stat.
        passiveDescribe.setHeroPassiveSkillInfo(mHero.level, overLv, mHero.mPassive.name, mHero.Calc_stat.magic);
    }

}

/// <summary>
/// Short skill data built by XmlLoader.getBasicSkillInfo. levelup is both the divisor for the skill
/// level and the value shown as the unlock level; cooltime is the base cooldown, and addCooltime is
/// taken off for each skill level above 1.
/// </summary>
public class SkillShortInfo {
    public string id;
    public string type;
    public int levelup;     //스킬 해금
    public float cooltime;
    public float addCooltime;
}
