/*
 * Runs one named monster skill, picked by skillName. Enabling it starts a jitter or a map shake,
 * and 2D trigger enter and exit apply and then undo its effects on heroes and monsters. Flags and
 * the ArmorRed marker on HeroControl stop an effect from stacking and let the exit handler know
 * what to restore. CrystalCurse and AcidRain both work through the same "reduce_armor" child
 * object on the hero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterSkill : MonoBehaviour
{
    public string skillName;
    public int MinDmg;
    public int MaxDmg;
    public bool startDestroy;

    public MonsterControl mMonster;

    void Start()
    {
        // The object destroys itself three seconds after Start, but only when startDestroy is set.
        if (startDestroy)
        {
            Destroy(gameObject, 3);
        }
    }
    void OnEnable()
    {
        // OnEnable runs on every activation, so a reused skill object starts Vibe again each time
        // it is enabled.
        if (skillName.Equals("DarkForce"))
        {
            StartCoroutine("Vibe");
        }
        else if (skillName.Equals("boneCrush"))
        {
            // The shake runs as a coroutine on GameController, so it keeps running after this
            // skill object is gone.
            GameController.instance.StartCoroutine("ShakeMap", 2f);
        }
    }
    void OnDestroy()
    {
        mMonster = null;
        skillName = null;
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Hero"))
        {
            // The int overload of Random.Range leaves out the max, so MinDmg 10 and MaxDmg 20 deal
            // 10 to 19. When the two are equal, it returns MinDmg.
            switch (skillName)
            {
                case "cursedSkull":
                    other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg));
                    // Stops the hero's attacks for 10, where UlmasRage below passes 3.
                    other.GetComponent<HeroControl>().StartCoroutine("AttackStop", 10f);
                    break;
                case "boneCrush":
                    other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg));
                    break;
                case "stoneCrush":
                    other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg));
                    break;
                case "iceGolemSpray":
                    // isDotDmg keeps a hero to one DotDmaged coroutine. OnTriggerExit2D clears the
                    // flag and stops the coroutine.
                    if (!other.GetComponent<HeroControl>().isDotDmg)
                    {
                        other.GetComponent<HeroControl>().isDotDmg = true;
                        other.GetComponent<HeroControl>().StartCoroutine("DotDmaged", gameObject);
                    }
                    break;
                case "CrystalCurse":
                    if (!other.GetComponent<HeroControl>().isReduceArmor)
                    {
                        other.GetComponent<HeroControl>().isReduceArmor = true;
                        // An existing marker is reused to show the -20 effect. Otherwise a new one
                        // is loaded and named "reduce_armor" so that exit handlers can find it by
                        // name.
                        if (other.GetComponent<HeroControl>().ArmorRed)
                        {
                            
                            other.GetComponent<HeroControl>().ArmorRed.GetComponent<EffectControl>().setEff(20, "-", string.Empty);
                            other.GetComponent<HeroControl>().addArmor(-20);
                        }
                        else
                        {
                            GameObject Atk = Resources.Load("Attack_Passive/ArmorAttack") as GameObject;
                            GameObject instance = Instantiate(Atk);
                            instance.name = "reduce_armor";
                            instance.transform.SetParent(other.transform);
                            instance.transform.localPosition = new Vector3(0, 0.5f, 0);
                            other.GetComponent<HeroControl>().addArmor(-20);
                            other.GetComponent<HeroControl>().ArmorRed = instance;
                        }
                        
                    }
                    break;
                // No flag guards this one, so each entry starts another AcidRain coroutine on the
                // hero.
                case"AcidRain":
                    other.GetComponent<HeroControl>().StartCoroutine("AcidRain", gameObject);

                    break;
                // DogHeal does nothing to heroes. Its effect is in the Monster branch below.
                case "DogHeal":
                    break;
                // LifeDrain deals exactly MinDmg and then heals every monster in the list.
                case "LifeDrain":
                    other.GetComponent<HeroControl>().Damaged(MinDmg);
                    for (int i = 0; i < GameController.instance.monsterList.Count; i++)
                    {
                            
                        // Only monsters that are alive and below their starting HP are healed.
                        // Full-health and dead ones are skipped.
                        if(GameController.instance.monsterList[i].getHp()>0 && GameController.instance.monsterList[i].getHp()<GameController.instance.monsterList[i].getInitHp())
                            GameController.instance.monsterList[i].HealMonster(150000000);
                            
                    }
                    break;
                case"UlmasRage":
                    other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg,MaxDmg));
                    other.GetComponent<HeroControl>().StartCoroutine("AttackStop", 3f);
                    break;
                default:
                    other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg));
                    break;
            }
        }
        else if (other.CompareTag("Monster"))
        {
            // DarkForce makes normal, epic and archer monsters immune to physical damage while
            // they are inside it, and the exit handler removes the immunity.
            if (skillName.Equals("DarkForce"))
            {
                if (other.GetComponent<MonsterControl>().type.Equals("normal")
                    || other.GetComponent<MonsterControl>().type.Equals("epic")
                    || other.GetComponent<MonsterControl>().type.Equals("archer"))
                {
                    if (!other.GetComponent<MonsterControl>().physic_immune)
                    {
                        other.GetComponent<MonsterControl>().physic_immune = true;
                    }
                }
            }
            else if (skillName.Equals("DogHeal"))
            {
                other.GetComponent<MonsterControl>().HealMonster(Random.Range(MinDmg, MaxDmg));
            }
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Hero"))
        {
            // Each branch here undoes what OnTriggerEnter2D did for the same skillName.
            if (skillName.Equals("iceGolemSpray"))
            {
                other.GetComponent<HeroControl>().isDotDmg = false;
                other.GetComponent<HeroControl>().StopCoroutine("DotDmaged");
            }
            else if (skillName.Equals("CrystalCurse"))
            {
                // The curse's own flag says whether its 20 armor is to come back; the marker may
                // already be gone with an AcidRain that shared it.
                if (other.GetComponent<HeroControl>().isReduceArmor)
                {
                    if (other.transform.Find("reduce_armor")) Destroy(other.transform.Find("reduce_armor").gameObject);
                    other.GetComponent<HeroControl>().ArmorRed = null;
                    other.GetComponent<HeroControl>().isReduceArmor = false;
                    other.GetComponent<HeroControl>().addArmor(20);
                }

            }
            else if (skillName.Equals("AcidRain"))
            {
                // Armor comes back, equal to MinDmg, and the coroutine stops only when the marker
                // is still there. If CrystalCurse's exit already removed it, nothing happens.
                if (other.transform.Find("reduce_armor"))
                {
                    Destroy(other.transform.Find("reduce_armor").gameObject);
                    other.GetComponent<HeroControl>().ArmorRed = null;
                    other.GetComponent<HeroControl>().addArmor(MinDmg);
                    other.GetComponent<HeroControl>().StopCoroutine("AcidRain");
                }

            }
        }
        else if (other.CompareTag("Monster"))
        {
            if (skillName.Equals("DarkForce"))
            {
                if (other.GetComponent<MonsterControl>().type.Equals("normal")
                    || other.GetComponent<MonsterControl>().type.Equals("epic")
                    || other.GetComponent<MonsterControl>().type.Equals("archer"))
                {
                    if (other.GetComponent<MonsterControl>().physic_immune)
                    {
                        other.GetComponent<MonsterControl>().physic_immune = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Every 0.1 s the skill turns to face inward once its monster is beyond x 2.43 or -2.41.
    /// Between those limits it keeps its last orientation.
    /// </summary>
    IEnumerator setScalse()
    {
        while (true)
        {
            if (mMonster.transform.position.x >= 2.43)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                transform.localScale = new Vector3(1, -1, 1);
            }
            else if (mMonster.transform.position.x <= -2.41)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 270));
                transform.localScale = new Vector3(1, 1, 1);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    //스킬 범위
    public void setRange(Vector3 scale)
    {
        // This overwrites the scale outright, so it also replaces any flip that setScalse applied.
        transform.localScale = scale;
    }

    IEnumerator Vibe()
    {
        while (true)
        {
            // The random offsets add up rather than resetting, so the object wanders by up to 0.01
            // on each axis every 0.1 s.
            transform.position += new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f), 0);
            yield return new WaitForSeconds(0.1f);
        }
    }
}
