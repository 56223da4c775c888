/*
 * Runs one hero's skills: each skill that has reached a level is bound to one of a pair of canvas
 * buttons starting at twice the hero's index, and tapping a button casts it.
 * ItemControl.setItemsInfo first sets reduceCool and magicAtk, then calls addSkillOnClick, which
 * runs setSkillInfo to compute index, apply levels and fill each button's SkillInfo, and invokes
 * setSkillCoolTimeByItem shortly after. A press goes through SetHeroSkillButton: "Shoot" skills
 * either aim at an auto-picked monster or enter an aim mode that waits in getTouchPos for a tap
 * within range, while other types cast at once at the hero. Casting instantiates the skill prefab,
 * configures it by type, starts the Cooltime coroutine for that slot and plays the skill sound.
 * The static onShoot flag is shared by all heroes and reflects whether any of them is aiming.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class HeroSkillControl : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance; raised when aiming starts and recomputed by setOnShoot.
    /// </summary>
    public static bool onShoot = false;
    public List<HeroSkills> skills = new List<HeroSkills>();
    public HeroControl heroInfo;
    public ItemControl mItem;
    public Transform attackSpot;
    /// <summary>
    /// First of this hero's two button slots in myCanvs.herosSkill and heroSkillEff; skill slot idx
    /// uses index + idx.
    /// </summary>
    public int index = 0;
    public Vector3 touchPos;
    /// <summary>
    /// True while this hero is in aim mode; selectIdx is the skill slot being aimed.
    /// </summary>
    bool skillSelect = false;
    int selectIdx = 0;
    public GameObject skillRange;
    /// <summary>
    /// Seconds left on each slot's cooldown, written by Cooltime; only two slots exist.
    /// </summary>
    public float[] skillCoolLeftTime = new float[] { 0, 0 };
    public Sprite emptySprite;
    //Item
    public ObscuredFloat reduceCool;
    public ObscuredInt magicAtk;
    public int beforBuffAtk;

    // Use this for initialization
    void Start () {

        if (GameController.instance != null)
        {
            InintHeroSKill();
        }
    }

    private void OnDestroy()
    {
        skills = null;
        heroInfo = null;
        mItem = null;
        attackSpot = null;

        skillRange = null;
        emptySprite = null;
    }

    void InintHeroSKill()
    {
        // Calls ObjectPool.Instantiate once per skill with its HeroSkill prefab path under
        // inintObjects, then deactivates the returned object.
        for (int i = 0; i < skills.Count; i++)
        {
            GameObject temp = ObjectPool.Instantiate(string.Format("HeroSkill/{0}", skills[i].skillName), skills[i].skillName, GameController.instance.inintObjects, GameController.instance.inintObjects.transform.position);
            temp.SetActive(false);
        }
    }

    public void addSkillOnClick()
    {
        setSkillInfo();

        // Only the first two skills get buttons; with one skill the second button is hidden, with
        // none both are.
        if (skills.Count > 1)
        {
            GameController.instance.myCanvs.herosSkill[index].onClick.AddListener(() => HeroSkillButton1());
            GameController.instance.myCanvs.herosSkill[index + 1].onClick.AddListener(() => HeroSkillButton2());
        }
        else if (skills.Count == 1)
        {
            GameController.instance.myCanvs.herosSkill[index].onClick.AddListener(() => HeroSkillButton1());
            GameController.instance.myCanvs.herosSkill[index+1].gameObject.SetActive(false);
        }
        else
        {
            GameController.instance.myCanvs.herosSkill[index].gameObject.SetActive(false);
            GameController.instance.myCanvs.herosSkill[index + 1].gameObject.SetActive(false);
        }
    }

    public void setSkillInfo()
    {
        // Two button slots per hero: hero index 2 uses slots 4 and 5. This must run before
        // setLevel, which addresses buttons through index.
        index = heroInfo.index + heroInfo.index;
        setLevel(heroInfo.getLevel() - heroInfo.getOverLevel());

        for (int i = 0; i < skills.Count; i++)
        {
            // A skill still at level 0 has its button hidden, but its SkillInfo is filled anyway.
            if (skills[i].level == 0)
            {
                GameController.instance.myCanvs.herosSkill[index + i].gameObject.SetActive(false);
            }

            GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().heroIndex = heroInfo.listIdx;
            GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().skillName = skills[i].skillName;
            GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().skillCool = skills[i].cooltime;
            GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().magicAtk = magicAtk;
            GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().skillType = skills[i].type;
            GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().skillLv = skills[i].level;
            GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().setSkillStatus();
        }
    }

    IEnumerator Cooltime(int idx)
    {
        Button btn = GameController.instance.myCanvs.herosSkill[index + idx];
        GameController.instance.myCanvs.heroSkillEff[index + idx].SetActive(false);
        btn.enabled = false;
        float cool = skillCoolLeftTime[idx] = skills[idx].cooltime;

        while (!btn.enabled)
        {
            // Frame time is subtracted on each resume; once 0.5 s or less remains the countdown
            // snaps to 0 and re-enables the button, so a cooldown of 0.5 s or less ends on the
            // first pass.
            if (skillCoolLeftTime[idx] > 0) skillCoolLeftTime[idx] -= Time.deltaTime;


            if(skillCoolLeftTime[idx] <= 0.5f)
            {
                skillCoolLeftTime[idx] = 0;
                btn.enabled = true;
                GameController.instance.myCanvs.heroSkillEff[index + idx].SetActive(true);
            }
            // Fill grows from 0 to 1 as the cooldown runs out; with cooltime 10 and 4 s left, fill
            // is 0.6.
            float ratio = (1f - skillCoolLeftTime[idx] / cool);
            btn.GetComponent<Image>().fillAmount = ratio;
            yield return new WaitForSeconds(0.01f);
        }

        btn.enabled = true;
    }

    public void HeroSkillButton1()
    {
        SetHeroSkillButton(0);
    }

    public void HeroSkillButton2()
    {
        SetHeroSkillButton(1);
    }

    void SetHeroSkillButton(int idx)
    {
        if (skills[idx].type.Equals("Shoot"))
        {
            if (AutoSkillController.instance.isAuto)
            {
                // Aims at the monster the auto skill picks; with none in range nothing is cast.
                int target = AutoSkillController.instance.setTarget(transform.position, skills[idx].skillrange);
                if (target != -1)
                {
                    touchPos = GameController.instance.monsterList[target].transform.position;
                    setSkillInfo(idx, attackSpot.position);
                }
            }
            else
            {
                // Manual aiming: onShoot is raised for all heroes before the aim mode is toggled.
                onShoot = true;
                setSkillRange(idx);
            }
        }
        else
        {
            // Non-shoot skills are cast at once at the hero's own position.
            setSkillInfo(idx, transform.position);
        }        
    }

    void setSkillRange(int idx)
    {
        // A second tap on the same button cancels aiming, stops the touch coroutine and clears
        // onShoot; a tap on the other slot's button moves the aiming to that skill.
        skillSelect = !skillSelect || selectIdx != idx;
        selectIdx = idx;
        skillRange.SetActive(skillSelect);

        if (skillSelect)
        {
            // Stopping first keeps a single getTouchPos running when aiming switches slots.
            StopCoroutine("getTouchPos");
            // index + 1 - idx is the other slot; it is drawn white while the aimed slot is greyed.
            GameController.instance.myCanvs.herosSkill[index + 1 - idx].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            GameController.instance.myCanvs.herosSkill[index + idx].GetComponent<Image>().color = new Color32(100, 100, 100, 255);
            // The range indicator is scaled to the skill range minus 0.3 on x and y.
            skillRange.transform.localScale = new Vector3(skills[idx].skillrange - 0.3f, skills[idx].skillrange - 0.3f, 0);
            StartCoroutine("getTouchPos", idx);
        }
        else
        {
            GameController.instance.myCanvs.herosSkill[index].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            GameController.instance.myCanvs.herosSkill[index + 1].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            StopCoroutine("getTouchPos");
            setOnShoot();
        }

        
    }

    IEnumerator getTouchPos(int idx)
    {
        while (true)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    touchPos.z = 0;
                    // A tap counts only if its world point, with z set to 0, lies within
                    // skillrange of the hero and above y -2.3; otherwise the loop keeps waiting,
                    // and it is stopped by setSkillInfo after the cast.
                    if (Vector3.Distance(transform.position, touchPos) <= skills[idx].skillrange)
                    {
                        if (touchPos.y > -2.3f)
                        {
                            skillSelect = false;
                            skillRange.SetActive(skillSelect);
                            GameController.instance.myCanvs.herosSkill[index].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            GameController.instance.myCanvs.herosSkill[index + 1].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            setSkillInfo(idx, attackSpot.position);
                        }
                    }
                }
            }

            yield return 0;
        }
    }

    void setSkillInfo(int idx, Vector3 pos)
    {
        // An unmatched type gets no setup below but still starts the cooldown and plays the sound.
        heroInfo.mAnimator.SetTrigger("skill");
        Object skillObj = Resources.Load(string.Format("HeroSkill/{0}", skills[idx].skillName));
        GameObject temp = Instantiate(skillObj, pos, Quaternion.identity) as GameObject;
        switch (skills[idx].type)
        {
            case "Shoot":
                XmlLoader.ShootSkillInfo(temp.GetComponent<ShootSkill>(), skills[idx].id);
                temp.GetComponent<ShootSkill>().skillName = skills[idx].skillName;
                temp.GetComponent<ShootSkill>().index = index + idx;
                temp.GetComponent<ShootSkill>().skillLevelUp(skills[idx].level, magicAtk);
                temp.GetComponent<ShootSkill>().mHero = heroInfo;
                temp.GetComponent<ShootSkill>().heroPos = transform.position;
                // The aim point comes from touchPos: the tapped point, or in auto mode the monster
                // picked in SetHeroSkillButton.
                temp.SendMessage("Shoot", touchPos);
                Invoke("setOnShoot", 1);
                StopCoroutine("getTouchPos");
                // Stopping and then restarting moveHero on each selected hero sends it back to its
                // 0.5 s opening wait, so taps during that time do not move the hero.
                for (int i = 0; i < GameController.instance.heroList.Count; i++)
                {
                    if (GameController.instance.heroList[i].GetComponent<HeroMove>().selected == true)
                    {
                        GameController.instance.heroList[i].GetComponent<HeroMove>().StopCoroutine("moveHero");
                    }
                }

                for(int i = 0; i < GameController.instance.heroList.Count; i++)
                {
                    if (GameController.instance.heroList[i].GetComponent<HeroMove>().selected == true)
                    {
                        GameController.instance.heroList[i].GetComponent<HeroMove>().StartCoroutine("moveHero");
                    }
                }
                break;
            case "Field":
                XmlLoader.FieldSkillInfo(temp.GetComponent<FieldSkill>(), skills[idx].id);
                temp.GetComponent<FieldSkill>().index = index + idx;
                temp.GetComponent<FieldSkill>().skillLevelUp(skills[idx].level, magicAtk);
                break;
            case "Buff":
                // A buff is parented to the hero at its local origin so it follows the hero.
                temp.transform.parent = transform;
                temp.transform.localPosition = new Vector3(0, 0, 0);
                XmlLoader.BuffSkillInfo(temp.GetComponent<BuffSkill>(), skills[idx].id);
                temp.GetComponent<BuffSkill>().index = index + idx;
                temp.GetComponent<BuffSkill>().skillLevelUp(skills[idx].level, magicAtk);
                break;
        }


        // Started by name with the slot index; it disables the button until the cooldown runs out.
        StartCoroutine("Cooltime", idx);
        MakeEffect(string.Format("Sound/HeroSkill/{0}", skills[idx].skillName), temp.transform.position);
    }

    void MakeEffect(string path, Vector3 pos)
    {
        // The sound prefab is looked up by skill name under Sound/HeroSkill and parented to the
        // hero.
        GameObject soundObj = Resources.Load(path) as GameObject;
        GameObject soundEffect = Instantiate(soundObj);
        soundEffect.transform.position = pos;
        soundEffect.transform.parent = transform;
    }

    public void setLevel(int heroLevel)
    {
        for(int i = 0; i < skills.Count; i++)
        {
            // Levels only rise: the new level is the integer quotient of hero level by levelup.
            // With hero level 7 and levelup 3, level becomes 2 and cooltime becomes OriCooltime
            // minus one addCooltime, replacing any item reduction applied earlier.
            if(heroLevel / skills[i].levelup > skills[i].level)
            {
                skills[i].level = heroLevel / skills[i].levelup;
                skills[i].cooltime = skills[i].OriCooltime - skills[i].addCooltime * (skills[i].level - 1);
                if(skills[i].level == 0)
                {
                    GameController.instance.myCanvs.herosSkill[index + i].gameObject.SetActive(false);
                    GameController.instance.myCanvs.herosSkill_bg[index + i].sprite = emptySprite;
                }
                else
                {
                    // A hidden button gets its icon from the Image component of the HeroSkill/img
                    // prefab, and the same sprite is used for the background with a dim
                    // translucent tint.
                    if (GameController.instance.myCanvs.herosSkill[index + i].gameObject.activeSelf == false)
                    {
                        GameController.instance.myCanvs.herosSkill[index + i].gameObject.SetActive(true);
                        Image skillImage = Resources.Load<Image>(string.Format("HeroSkill/img/{0}", skills[i].skillName));
                        GameController.instance.myCanvs.herosSkill[index + i].GetComponent<Image>().sprite = skillImage.sprite;
                        GameController.instance.myCanvs.herosSkill_bg[index + i].sprite = skillImage.sprite;
                        GameController.instance.myCanvs.herosSkill_bg[index + i].color = new Color32(70, 70, 70, 150);
                        GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().skillName = skills[i].skillName;
                        GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().skillType = skills[i].type;
                    }
                    GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().skillCool = skills[i].cooltime;
                    GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().skillLv = skills[i].level;
                    // setSkillStatusByLevel is only called past level 1.
                    if (skills[i].level > 1)
                    {
                        GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().setSkillStatusByLevel();
                    }
                }
            }
        }
    }

    //Item
    public void setSkillCoolTimeByItem()
    {
        for (int i = 0; i < skills.Count; i++)
        {
            // Each call reduces the current cooltime by the fraction reduceCool, so calls
            // compound: 10 with reduceCool 0.2 becomes 8, then 6.4.
            skills[i].cooltime = skills[i].cooltime - skills[i].cooltime * reduceCool;

            if (GameController.instance != null)
            {
                GameController.instance.myCanvs.herosSkill[index + i].GetComponent<SkillInfo>().skillCool = skills[i].cooltime;
            }
        }
    }

    public void setOnShoot()
    {
        // Stays set while any hero is still aiming.
        onShoot = GameController.instance.heroList.Exists(h => h.mSkills && h.mSkills.skillSelect);
    }
}

/// <summary>
/// Per-skill data; level and cooltime change at run time through setLevel and
/// setSkillCoolTimeByItem, while OriCooltime, addCooltime and levelup are the inputs for those
/// changes.
/// </summary>
public class HeroSkills
{
    public string id;
    public ObscuredInt levelup;
    public string skillName;
    public string type;
    public ObscuredFloat OriCooltime;
    public ObscuredFloat cooltime;
    public ObscuredFloat skillrange;
    public int level;
    public float addCooltime;
}
