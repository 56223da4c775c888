/*
 * Runs the reward screen after a dungeon clear: a roll for a legendary hero, plus paid retries
 * with gold or crystals. resetDungeonClearInfo resets the panel and prunes LegnedHeroes of heroes
 * already at the saved overlvmax cap. One second later, summonLegendHero rolls against the saved
 * legendrate. A win adds a new hero or raises an owned hero's overLv, an empty list pays crystals
 * instead, and a loss offers the retry panel when either currency is enough. tryLegendSummon
 * charges the chosen currency and rolls again, with ten times the rate for crystals.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DungeonClearController : MonoBehaviour
{
    public Animator mAnimator;
    public GameObject lockImg;
    public Image heroSnap;
    public Text heroName, heroLv, nextFloorTxt;
    public List<string> LegnedHeroes;
    public Button exitBtn, againBtn, nextFloor;
    public Text scrollTxt;
    public Text summonRateTxt;
    public GameObject reSummonPanel;
    public Button resummonGoldBtn;
    public Button resummonCryBtn;
    public GameObject ClearTimesPanel;
    public Lang lang;
    public GameObject crystalPanel;

    /// <summary>
    /// Retry prices. They are compared with GameController.instance's balances both when a retry is
    /// offered and when it is charged.
    /// </summary>
    ObscuredInt needGold = 10000000;
    ObscuredInt needCry = 3000;

    /// <summary>
    /// If pruning leaves LegnedHeroes empty, both retry buttons are disabled.
    /// </summary>
    public void removeMaxlvHero()
    {
        if(gameObject.activeSelf)
        {
            mAnimator.SetTrigger("start");
        }

        // When stageCount equals stage_index there is no further floor, so the next-floor button
        // is hidden.
        if(GameController.instance.stageCount == GameController.instance.stage_index)
        {
            nextFloor.gameObject.SetActive(false);
        }

        removeMaxHero();
        if (LegnedHeroes.Count == 0)
        {
            resummonGoldBtn.interactable = false;
            resummonCryBtn.interactable = false;
        }
    }

    /// <summary>
    /// Removes every hero whose saved overLv has reached overlvmax. After each RemoveAt it calls
    /// itself to scan again from the start, so the element that shifts into slot i is still
    /// checked. Example: in [A, B] with only A capped, A is removed and the inner call checks B.
    /// </summary>
    void removeMaxHero()
    {
        for (int i = 0; i < LegnedHeroes.Count; i++)
        {
            int overlv = ObscuredPrefs.GetInt(string.Format("{0}_overLv", LegnedHeroes[i]));
            if (overlv >= ObscuredPrefs.GetInt("overlvmax"))
            {
                LegnedHeroes.RemoveAt(i);
                removeMaxHero();
            }
        }
    }

    /// <summary>
    /// Runs for each clear. The roll itself comes one second later through Invoke, which needs
    /// invokeSummon to keep its name.
    /// </summary>
    public void resetDungeonClearInfo()
    {
        reSummonPanel.SetActive(false);
        setBtnsOn(false);
        lockImg.SetActive(true);
        heroName.text = string.Empty;
        heroLv.text = string.Empty;
        setNextFloorTxt();
        // Each clear offers both retries again; a maxed roster or a short currency turns them off.
        resummonGoldBtn.interactable = true;
        resummonCryBtn.interactable = true;
        removeMaxlvHero();

        Invoke("invokeSummon", 1f);

        crystalPanel.SetActive(false);
    }

    public void resetItems()
    {
        for (int i = 0; i < GameController.instance.itemPanel.childCount; i++)
        {
            GameController.instance.itemPanel.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ClearTimesPanel follows the saved isrepeat flag whatever _onff is. _onff only sets the three
    /// navigation buttons.
    /// </summary>
    public void setBtnsOn(bool _onff)
    {
        if (ObscuredPrefs.GetBool("isrepeat"))
        {
            ClearTimesPanel.SetActive(true);
        }
        else
        {
            ClearTimesPanel.SetActive(false);
        }

        exitBtn.interactable = _onff;
        againBtn.interactable = _onff;
        nextFloor.interactable = _onff;
    }

    public void invokeSummon()
    {
        summonLegendHero(false);
    }

    /// <summary>
    /// Rolls a float in [0, 100] against legendrate times mul. Example: with legendrate 0.5, the
    /// free roll wins up to 0.5 and a crystal retry up to 5. A rate of 10 or more makes every
    /// crystal retry win.
    /// </summary>
    public void summonLegendHero(bool byCry)
    {
        float ranodm = UnityEngine.Random.Range(0f, 100f);
        float mul = 1;
        if(byCry)
        {
            mul = 10;
        }

        if (ranodm <= ObscuredPrefs.GetFloat("legendrate")*mul)
        {
            if(LegnedHeroes.Count > 0)
            {
                GameController.instance.repeatTime = 10;
                mAnimator.SetTrigger("sucess");
                lockImg.SetActive(false);

                string heroParent = "Herosnap/{0}";
                // The hero is drawn uniformly from the pruned list, so heroes at the cap cannot
                // come up.
                int rand = UnityEngine.Random.Range(0, LegnedHeroes.Count);
                int overLv = ObscuredPrefs.GetInt(string.Format("{0}_overLv", LegnedHeroes[rand]));

                LoadHeroResources(heroParent, LegnedHeroes[rand]);
                MakeEffect("Sound/Shop_spwanHero_Unique", transform.position);

                lang = new Lang("HeroNameText", GameController.instance.curruntLang);

                string heroNameMaxlevelForamt = "Lv.{0} {1}";

                // A hero not yet owned is added to PrefHeroList. It takes the next heroCount as
                // its takeIdx, gets a matching hero_ key in heroKeys, and is shown at level 40.
                if (!GameController.instance.existHero(LegnedHeroes[rand]))
                {
                    heroName.text = string.Format(heroNameMaxlevelForamt, 40,lang.getString(LegnedHeroes[rand]));

                    MyHeroes.HeroInfo mInfo = new MyHeroes.HeroInfo();
                    mInfo.ongame = false;
                    mInfo.id = LegnedHeroes[rand];
                    mInfo.type = "Legend";
                    mInfo.exp = 1560000;
                    mInfo.weapon = "0";
                    mInfo.shield = "0";
                    mInfo.boots = "0";
                    mInfo.ring = "0";
                    int count = ++GameController.instance.heroCount;
                    GameController.instance.heroKeys.Add(string.Format("hero_{0}", count));
                    mInfo.takeIdx = count;
                    GameController.instance.PrefHeroList.Add(mInfo);

                    heroLv.text = "NEW";
                }
                else
                {
                    // The int overload of Random.Range excludes its upper bound, so owned heroes
                    // gain 5 to 9 levels, clipped to overlvmax. Example: overLv 18, roll 7 and cap
                    // 20 give 25, so plusLevel becomes 7 - 5 = 2 and overLv becomes 20.
                    int plusLevel = UnityEngine.Random.Range(5, 10);
                    overLv = overLv + plusLevel;
                    if(overLv >= ObscuredPrefs.GetInt("overlvmax"))
                    {
                        plusLevel = plusLevel - (overLv-ObscuredPrefs.GetInt("overlvmax"));
                        overLv = ObscuredPrefs.GetInt("overlvmax");
                        heroLv.text = "MAX";
                    }
                    else
                    {
                        heroLv.text = string.Format("MAX +{0}", plusLevel);
                    }

                    heroName.text = string.Format(heroNameMaxlevelForamt, 40 + overLv, lang.getString(LegnedHeroes[rand]));

                    ObscuredPrefs.SetInt(string.Format("{0}_overLv", LegnedHeroes[rand]), overLv);
                    for(int i = 0; i<GameController.instance.heroList.Count;i++)
                    {
                        if(LegnedHeroes[rand].Equals(GameController.instance.heroList[i].id))
                        {
                            // Heroes already on the field get the same gain added to their live
                            // level, and their slot's level text is refreshed.
                            GameController.instance.heroList[i].level = GameController.instance.heroList[i].getLevel() + plusLevel;
                            GameController.instance.myCanvs.heroLevels[GameController.instance.heroList[i].index].text = GameController.instance.heroList[i].getLevel().ToString();
                        }
                    }
                }

                GameController.instance.savePrefHeroes();
            }
            else
            {
                // With no eligible hero left, a win pays 3000 crystals instead.
                crystalPanel.SetActive(true);

                lang = new Lang("SystemText", GameController.instance.curruntLang);
                heroName.text = lang.getString("shop_allhero");
                GameController.instance.addcristal(3000);
                MakeEffect("Sound/Shop_spwanHero_Unique", transform.position);
            }

        }
        else
        {
            if (this.gameObject.activeSelf)
            {
                mAnimator.SetTrigger("fail");
            }
            lang = new Lang("SystemText", GameController.instance.curruntLang);
            heroName.text = lang.getString("dungeon_summon_fail");
            // The retry panel opens a second later only if at least one currency covers its price.
            // An unaffordable button is disabled, and the other keeps the state it was given in
            // resetDungeonClearInfo.
            if (GameController.instance.gold >= needGold || GameController.instance.cristal >= needCry)
            {
                Invoke("activeResummon", 1f);

                if (GameController.instance.gold < needGold)
                {
                    resummonGoldBtn.interactable = false;
                }

                if (GameController.instance.cristal < needCry)
                {
                    resummonCryBtn.interactable = false;
                }
            }
        }

        // Runs on every outcome, so the navigation buttons are enabled after each roll.
        setBtnsOn(true);
    }

    public void LoadHeroResources(string path, string heroNo)
    {
        // Loads the Image prefab at Herosnap/<id>; only its sprite is copied onto heroSnap.
        Image tmpParent = Resources.Load<Image>(string.Format(path, heroNo));
        heroSnap.sprite = tmpParent.sprite;
    }

    private void MakeEffect(string path, Vector3 pos)
    {
        GameObject gb = Resources.Load(path) as GameObject;
        GameObject effect = Instantiate(gb);
        effect.transform.position = pos;
        // Parented to this panel, so the effect moves and deactivates with it.
        effect.transform.parent = transform;
    }

    public void setNextFloorTxt()
    {
        lang = new Lang("SystemText", GameController.instance.curruntLang);
        nextFloorTxt.text = string.Format(lang.getString("stage_dungeon_max"), GameController.instance.stage_index+1);
    }



    /// <summary>
    /// Switching the panel off and then on makes it re-enter its enabled state. The rate is shown
    /// to three decimals, so 0.5 appears as 0.500%.
    /// </summary>
    public void activeResummon()
    {
        reSummonPanel.SetActive(false);
        lang = new Lang("SystemText", GameController.instance.curruntLang);
        summonRateTxt.text = string.Format("{0}%", ObscuredPrefs.GetFloat("legendrate").ToString("N3")); 
        reSummonPanel.SetActive(true);
    }

    public void tryLegendSummon(bool iscry)
    {
        // Stops GameController's startRepeat coroutine first, even when the charge below fails.
        GameController.instance.StopCoroutine("startRepeat");
        if (!iscry)
        {
            // If there is not enough of the chosen currency, nothing is paid and nothing is rolled.
            if (GameController.instance.gold >= needGold)
            {
                GameController.instance.gold -= needGold;
                // The new balance is saved under lgold and shown before the roll happens.
                ObscuredPrefs.SetLong("lgold", GameController.instance.gold);
                GameController.instance.myCanvs.goldMount.text = GameController.instance.gold.ToString("N0");
            }
            else
            {
                return;
            }
        }
        else
        {
            if (GameController.instance.cristal >= needCry)
            {
                GameController.instance.cristal -= needCry;
                // Saved under lcristal the same way, before the roll.
                ObscuredPrefs.SetLong("lcristal", GameController.instance.cristal);
                GameController.instance.myCanvs.cristalMount.text = GameController.instance.cristal.ToString("N0");
            }
            else
            {
                return;
            }

        }

        summonLegendHero(iscry);
    }
}
