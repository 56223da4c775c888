/*
 * Works out which hero sets the current team completes and applies those sets' stat bonuses.
 * setMoaHeroes reloads the set definitions and passes each distinct hero id to CheckHeroSet, which
 * counts members per set and collects full sets in currentMoaList. setMoaBonusToHero then applies
 * each full set that contains a given hero through addMoaBons. Because moaSet and currentMoaList
 * are shared state, setMoaHeroes must run before setMoaBonusToHero for the tallies to be current.
 * instance is set in Start and cleared in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayMoaController : MonoBehaviour
{
    public static GamePlayMoaController instance;

    public List<MoaBonusController.Moaset> moaSet = new List<MoaBonusController.Moaset>();
    public List<MoaBonusController.Moaset> currentMoaList = new List<MoaBonusController.Moaset>();
    
    private void Start()
    {
        instance = this;
    }

    private void OnDestroy() 
    {
        instance = null;
        this.moaSet = null;
        this.currentMoaList = null;
    }

    public void setMoaHeroes()
    {
        // Reloads set definitions and empties the completed list, so counts restart from the
        // loaded values before the team is tallied again; a hero name counts once.
        moaSet = XmlLoader._HeroSetLoadByXml();
        currentMoaList.Clear();
        for (var i = 0; i < GameController.instance.heroList.Count; i++)
        {
            // FindIndex returns the first hero with this id, so only that position passes. With
            // ids [a, b, a], index 2 finds 0 and is skipped.
            if (GameController.instance.heroList.FindIndex(h => h.id == GameController.instance.heroList[i].id) == i)
            {
                CheckHeroSet(GameController.instance.heroList[i].id);
            }
        }
    }

    public void setMoaBonusToHero (string heroName)
    {
        for (int i = 0; i < currentMoaList.Count; i++)
        {
            // Only sets whose count has reached setNumber apply. A hero found in several such
            // entries gets each one's bonus.
            if (currentMoaList[i].currentNumber == currentMoaList[i].setNumber)
            {
                for (var j = 0; j < currentMoaList[i].sets.Length; j++)
                {
                    if (heroName.Equals(currentMoaList[i].sets[j]))
                    {
                        addMoaBons(currentMoaList[i].sets[j], currentMoaList[i]);
                        // The break stops one entry applying twice when the name appears twice in
                        // its sets array.
                        break;
                    }
                }
            }
        }
    }

    public void addMoaBons(string heroName, MoaBonusController.Moaset bonus)
    {
        // Every hero in heroList with a matching id gets the bonus and its own effect.
        for (int i = 0; i < GameController.instance.heroList.Count; i++)
        {
            if(GameController.instance.heroList[i].id.Equals(heroName))
            {
                // The percent fields accumulate, so each call adds the set's values again.
                GameController.instance.heroList[i].atkPercent += bonus.atk;
                GameController.instance.heroList[i].hpPercent += bonus.hp;
                GameController.instance.heroList[i].armorPercent += bonus.armor;
                GameController.instance.heroList[i].atkSpeedPercent += bonus.atkspeed;
                GameController.instance.heroList[i].moveSpeedPercent += bonus.movespeed;
                // Total HP is oriHp raised by this set's hp bonus alone, then written back into
                // oriHp, so the boosted value becomes the base for any later bonus.
                GameController.instance.heroList[i].setTotalHp(
                    GameController.instance.heroList[i].Calc(GameController.instance.heroList[i].oriHp,
                        GameController.instance.heroList[i].oriHp,
                        0,
                        bonus.hp));
                GameController.instance.heroList[i].oriHp = GameController.instance.heroList[i].getTotalHp();
                GameController.instance.heroList[i].setHp(GameController.instance.heroList[i].oriHp);
                // Armor is recomputed from oriArmor with the whole accumulated armorPercent.
                // oriArmor is not rewritten, unlike oriHp.
                GameController.instance.heroList[i].setArmor(GameController.instance.heroList[i].Calc(GameController.instance.heroList[i].oriArmor, GameController.instance.heroList[i].oriArmor, 0, GameController.instance.heroList[i].armorPercent));
                // Only heroes with a HeroSkillControl get the magic attack and cooldown bonus.
                // setSkillInfo then refreshes from the new values.
                if (GameController.instance.heroList[i].GetComponent<HeroSkillControl>())
                {
                    GameController.instance.heroList[i].GetComponent<HeroSkillControl>().magicAtk += bonus.magicAtk;
                    GameController.instance.heroList[i].GetComponent<HeroSkillControl>().reduceCool += bonus.cooltime;
                    GameController.instance.heroList[i].GetComponent<HeroSkillControl>().setSkillInfo();
                }
                
                var magicEffect = Resources.Load("MoaEffect") as GameObject;
                // The effect is created at this object's position, then parented to the hero and
                // moved to its local origin so it follows the hero.
                var instanceMagicEffect = Instantiate(magicEffect, this.gameObject.transform.position, Quaternion.identity);
                instanceMagicEffect.transform.SetParent(GameController.instance.heroList[i].transform);
                instanceMagicEffect.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
    }

    public void CheckHeroSet(string heroName)
    {
        for (int i = 0; i < moaSet.Count; i++)
        {
            for (var j = 0; j < moaSet[i].sets.Length; j++)
            {
                if(heroName.Equals(moaSet[i].sets[j]))
                {
                    // The count stops at setNumber, and extra members leave it unchanged. Example:
                    // with setNumber 3 and a count of 0, three matching heroes give 1, 2 and 3.
                    if(moaSet[i].currentNumber < moaSet[i].setNumber)
                    {
                        // The set returned by setcurrentNumber is stored back at index i, so the
                        // list holds the raised count.
                        moaSet[i] = setcurrentNumber(moaSet[i],1);
                    }
                    
                    // A set is added to currentMoaList when its count equals setNumber.
                    if (moaSet[i].currentNumber == moaSet[i].setNumber)
                    {
                        currentMoaList.Add(moaSet[i]);
                    }
                    // The break counts one name at most once per set, even if the name is listed
                    // twice.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Adds addNum to the given set's count and returns the set. The caller stores the result back
    /// into its list.
    /// </summary>
    public MoaBonusController.Moaset setcurrentNumber(MoaBonusController.Moaset moa, int addNum)
    {
        moa.currentNumber += addNum;
        return moa;
    }
}
