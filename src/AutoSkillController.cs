/*
 * Drives automatic skill casting for the heroes in GameController.instance.heroList when the saved
 * "autoskill" flag is on. Start reads the flag, and ten seconds later startAutoSkills walks each
 * hero's skills. It presses skill_31 directly and starts a looping coroutine for every other
 * skill, looked up by a name built from Cor_startAutoSkill plus the skill's 1-based position. Each
 * loop waits for the skill button to be enabled, waits for setTarget to find a target, presses the
 * button, then sits out the cooldown. The static instance is set in Start and cleared in
 * OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class AutoSkillController : MonoBehaviour {
    /// <summary>
    /// Null before the first Start runs and again after this object is destroyed, so callers must
    /// check it.
    /// </summary>
    public static AutoSkillController instance;
    public bool isAuto;

    void Start()
    {
        instance = this;

        // With the flag on, the auto-skill button is enabled only after the ten-second delay in
        // startAutoSkills; with it off, it is enabled at once.
        isAuto = ObscuredPrefs.GetBool("autoskill");

        if(isAuto)
        {
            // Invoke finds the method by its string name, so firstStart must keep this exact name.
            Invoke("firstStart", 10f);
        }
        else
        {
            GameController.instance.myCanvs.autoskillBtn.interactable = true;
        }

    }

    private void OnDestroy()
    {
        instance = null;
    }

    void firstStart()
    {
        // The string form of StartCoroutine needs startAutoSkills to keep this exact name.
        StartCoroutine("startAutoSkills");
    }

    IEnumerator startAutoSkills()
    {
        // The button is enabled here even if isAuto was switched off during the delay.
        GameController.instance.myCanvs.autoskillBtn.interactable = true;

        if (isAuto)
        {
            // Skills are visited hero by hero in list order, with a 0.25 s gap after each. With 3
            // heroes of 2 skills each, the sixth loop starts about 1.25 s after the first.
            for (int i = 0; i < GameController.instance.heroList.Count; i++)
            {
                if (GameController.instance.heroList[i].mSkills != null)
                    for (int j = 0; j < GameController.instance.heroList[i].mSkills.skills.Count; j++)
                    {
                        // skill_31 is pressed once here, and only while animator layer 3 has no
                        // weight; it gets no repeating loop.
                        if (GameController.instance.heroList[i].mSkills.skills[j].id.Equals("skill_31"))
                        {
                            if(GameController.instance.heroList[i].mAnimator.GetLayerWeight(3) <= 0f)
                                GameController.instance.heroList[i].mSkills.HeroSkillButton1();
                        }
                        else
                        {
                            string skill = "Cor_startAutoSkill";
                            // The name comes from j + 1, so skill index 0 maps to
                            // Cor_startAutoSkill1 and index 1 to Cor_startAutoSkill2. The hero's
                            // HeroSkillControl is passed as the single argument.
                            StartCoroutine(string.Format("{0}{1}", skill, j + 1), GameController.instance.heroList[i].mSkills);
                        }
                        yield return new WaitForSeconds(0.25f);
                    }
            }
        }
    }

    /// <summary>
    /// Repeats for skill slot 0 until the button at herosSkill[index] is deactivated or the hero
    /// dies. Both checks happen only at the top of each round, after the cooldown wait.
    /// </summary>
    IEnumerator Cor_startAutoSkill1(HeroSkillControl mHeroSkill)
    {
        while (true)
        {
            if (GameController.instance.myCanvs.herosSkill[mHeroSkill.index].gameObject.activeSelf == false)
            {
                yield break;
            }

            if (mHeroSkill.heroInfo.isDead)
            {
                yield break;
            }

            bool firstSkill = false;

            // Polls once per second until the button is enabled. After a press, the loop still
            // waits one more second before leaving.
            while (!firstSkill)
            {
                if (GameController.instance.myCanvs.herosSkill[mHeroSkill.index].enabled)
                {
                    firstSkill = true;

                    yield return new WaitForSeconds(1f);

                    // Each known type waits on a targeting coroutine that finishes only once a
                    // living monster is in range. Any other type presses the button without
                    // waiting.
                    if (mHeroSkill.skills[0].type.Equals("Shoot"))
                    {
                        yield return StartCoroutine("getMonstersPosShootSkill_1", mHeroSkill);
                    }
                    else if (mHeroSkill.skills[0].type.Equals("Field"))
                    {
                        yield return StartCoroutine("getMonstersPosFieldSkill_1", mHeroSkill);
                    }
                    else if (mHeroSkill.skills[0].type.Equals("Buff"))
                    {
                        yield return StartCoroutine("getMonstersPosBuffSkill", mHeroSkill);
                    }

                    mHeroSkill.HeroSkillButton1();
                }
                yield return new WaitForSeconds(1f);
            }

            // Counts down a local copy of cooltime. With cooltime 5, the loop stops once the count
            // falls to 0.5, roughly 4.5 s later, and then the fixed 1 s wait follows.
            float cool = mHeroSkill.skills[0].cooltime;


            bool isStop = false;

            while(!isStop)
            {
                if(cool > 0)
                {
                    cool -= Time.deltaTime;
                }

                // Stopping at 0.5 rather than 0 shortens each wait by half a second. A cooltime of
                // 0.5 or less ends on the first pass.
                if (cool <= 0.5f)
                {
                    cool = 0;
                    isStop = true;
                }

                yield return new WaitForSeconds(0.01f);
            }

            //기술 사용후 대기시간 1초 고정//
            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// Same cycle as Cor_startAutoSkill1, but for skill slot 1, using the button at index + 1 and
    /// HeroSkillButton2.
    /// </summary>
    IEnumerator Cor_startAutoSkill2(HeroSkillControl mHeroSkill)
    {
        while (true)
        {
            if (GameController.instance.myCanvs.herosSkill[mHeroSkill.index + 1].gameObject.activeSelf == false)
            {
                yield break;
            }

            if (mHeroSkill.heroInfo.isDead)
            {
                yield break;
            }

            bool firstSkill = false;

            while (!firstSkill)
            {
                if (GameController.instance.myCanvs.herosSkill[mHeroSkill.index + 1].enabled)
                {
                    firstSkill = true;

                    yield return new WaitForSeconds(1f);

                    if (mHeroSkill.skills[1].type.Equals("Shoot"))
                    {
                        yield return StartCoroutine("getMonstersPosShootSkill_2", mHeroSkill);
                    }
                    else if (mHeroSkill.skills[1].type.Equals("Field"))
                    {
                        yield return StartCoroutine("getMonstersPosFieldSkill_2", mHeroSkill);
                    }
                    else if (mHeroSkill.skills[1].type.Equals("Buff"))
                    {
                        yield return StartCoroutine("getMonstersPosBuffSkill", mHeroSkill);
                    }

                    mHeroSkill.HeroSkillButton2();
                }
                yield return new WaitForSeconds(1f);
            }

            float cool = mHeroSkill.skills[1].cooltime;

            bool isStop = false;

            while (!isStop)
            {
                if (cool > 0)
                {
                    cool -= Time.deltaTime;
                }
                
                if (cool <= 0.5f)
                {
                    cool = 0;
                    isStop = true;
                }

                yield return new WaitForSeconds(0.01f);
            }

            //기술 사용후 대기시간 1초 고정//
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Retries every 0.1 s until setTarget finds a monster within skill 0's range, then stores that
    /// monster's position in touchPos as the aim point. It keeps looping for as long as nothing is
    /// in range.
    /// </summary>
    IEnumerator getMonstersPosShootSkill_1(HeroSkillControl mHeroSkill)
    {
        bool isSetPos = false;
        int target = 0;
        while(!isSetPos)
        {
            target = setTarget(mHeroSkill.transform.position, mHeroSkill.skills[0].skillrange);
            if(target != -1)
            {
                isSetPos = true;
                mHeroSkill.touchPos = GameController.instance.monsterList[target].transform.position;
            }
            yield return new WaitForSeconds(0.1f);
        }

    }
    /// <summary>
    /// Skill slot 1 version, using skills[1].skillrange.
    /// </summary>
    IEnumerator getMonstersPosShootSkill_2(HeroSkillControl mHeroSkill)
    {
        bool isSetPos = false;
        int target = 0;
        while (!isSetPos)
        {
            target = setTarget(mHeroSkill.transform.position, mHeroSkill.skills[1].skillrange);
            if (target != -1)
            {
                isSetPos = true;
                mHeroSkill.touchPos = GameController.instance.monsterList[target].transform.position;
            }
            yield return new WaitForSeconds(0.1f);
        }

    }

    /// <summary>
    /// Only waits until a target is in range; touchPos is left unchanged.
    /// </summary>
    IEnumerator getMonstersPosFieldSkill_1(HeroSkillControl mHeroSkill)
    {
        bool isSetPos = false;
        int target = 0;
        while (!isSetPos)
        {
            target = setTarget(mHeroSkill.transform.position, mHeroSkill.skills[0].skillrange);
            if (target != -1)
            {
                isSetPos = true;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator getMonstersPosFieldSkill_2(HeroSkillControl mHeroSkill)
    {
        bool isSetPos = false;
        int target = 0;
        while (!isSetPos)
        {
            target = setTarget(mHeroSkill.transform.position, mHeroSkill.skills[1].skillrange);
            if (target != -1)
            {
                isSetPos = true;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Shared by both slots; it uses the hero's attack range instead of a skill range.
    /// </summary>
    IEnumerator getMonstersPosBuffSkill(HeroSkillControl mHeroSkill)
    {
        bool isSetPos = false;
        int target = 0;
        while (!isSetPos)
        {
            target = setTarget(mHeroSkill.transform.position, mHeroSkill.heroInfo.getAtkRange());
            if (target != -1)
            {
                isSetPos = true;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// Returns the monsterList index of the closest living monster within range + 0.1, or -1 when
    /// there is none. Bosses count as 0.5 closer. Example: with range 3, a normal monster at 3.05
    /// and a boss at 3.4 score 3.05 and 2.9, so the boss is picked.
    /// </summary>
    public int setTarget(Vector3 heroPos, float range)
    {
        Dictionary<int, float> dictVal = new Dictionary<int, float>();
        {
            float val;
            for(int i = 0;i< GameController.instance.monsterList.Count;i++)
            {
                val = getDistance(heroPos, GameController.instance.monsterList[i].transform.position);

                if (GameController.instance.monsterList[i].type.Equals("boss"))
                {
                    val -= 0.5f;
                }

                if (val <= range+0.1f && GameController.instance.monsterList[i].getHp() > 0)
                {
                    // Keys are list indices, each added once per call, so Add cannot collide.
                    dictVal.Add(i, val);
                }
            }
        }
        if (dictVal.Count != 0)
        { 
            IOrderedEnumerable<KeyValuePair<int, float>> sorted = dictVal.OrderBy(x => x.Value);

            int selectKey = sorted.ElementAt(0).Key;

            if (GameController.instance.monsterList[selectKey].type.Equals("boss"))
            {
                return selectKey;
            }

            return selectKey;
        }
        else
        {
            return -1;
        }
    }


    private float getDistance(Vector3 herPos, Vector3 pos)
    {
        return Vector3.Distance(herPos, pos);
    }
}
