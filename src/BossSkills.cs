/*
 * Applies a skill area's effect to whatever it touches, choosing the effect by skillName. Heroes
 * take random damage and, for some skills, a debuff, an attack-stop coroutine, or a collider
 * shut-off that limits the skill to one hit. Monsters caught by certain skills gain armor and slow
 * down, or take a large field hit. The object destroys itself after deathTime, and a FireArrowBoom
 * widens its box collider while it lives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BossSkills : MonoBehaviour
{
    public string skillName;

    public int MinDmg;
    public int MaxDmg;

    public float deathTime;

    /// <summary>
    /// Time a hero has stayed inside an AreaSkill since its last tick; one counter is shared by
    /// every hero inside.
    /// </summary>
    float counter;
    void Start()
    {
        Destroy(gameObject, deathTime);
        if (skillName.Equals("FireArrowBoom"))
        {
            StartCoroutine("collionSizeUp");
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Hero"))
        {
            switch (skillName)
            {
                //오크 대장. 화살비.
                case "arrowRain":
                    // Random.Range with ints excludes the upper bound, so damage runs from MinDmg
                    // to MaxDmg - 1 throughout this method; disabling the collider stops further
                    // hits.
                    other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg));
                    GetComponent<CircleCollider2D>().enabled = false;
                    break;
                //악마. 불꽃 가시
                case "satanSpikeSwing2":
                    // The collider stays enabled here, so this skill can hit again on each new
                    // entry.
                    other.GetComponent<HeroControl>().StartCoroutine("AttackStop", 10f);
                    other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg));
                    break;
                //악마 추격가시.
                case "satanChaseSpike2":
                    other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg));

                    //영웅 공격력 감소 디버프.

                    GameObject skillTextPrefab2 = Resources.Load("HudTextUI") as GameObject;
                    GameObject clone2 = Instantiate(skillTextPrefab2, other.transform.position, Quaternion.identity);
                    clone2.transform.SetParent(GameObject.Find("Canvas").GetComponent<Canvas>().transform);
                    clone2.GetComponent<HudTextUI>().setAnimationSpeed(0.2f);
                    clone2.GetComponent<HudTextUI>().SetHudText("Damage -30% \n", new Color(100f / 255f, 100f / 255f, 100f / 255f, 255f / 255f), 10);
                    // Cuts attack by 30 percent of the current value, truncated: attack 251 loses
                    // 75.
                    other.GetComponent<HeroControl>().addAtk(-(int)(other.GetComponent<HeroControl>().getAtk() * 0.3f));
                    break;
                //PartSetMonster.csv용
                case "kingsChasing":
                    other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg));
                    other.GetComponent<HeroControl>().StartCoroutine("kingsStopMoving");
                    GetComponent<CircleCollider2D>().enabled = false;
                    break;
                //PartSetMonster.csv용
                case "masterChasingOrb":
                    // Heroes below 100 armor take double damage.
                    if (other.GetComponent<HeroControl>().getArmor() < 100)
                    {
                        other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg) * 2);
                    }
                    else
                    {
                        other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg));
                    }
                    GetComponent<CircleCollider2D>().enabled = false;
                    break;
                //PartSetMonster.csv용 VVVIP Lion 스킬
                case "LionShout":
                    other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg));
                    other.GetComponent<HeroControl>().StartCoroutine("AttackStop", 3f);
                    GetComponent<CircleCollider2D>().enabled = false;
                    break;
                default:
                    other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg));
                    break;
            }

        }
        else if (other.CompareTag("Monster"))
        {
            if (skillName.Equals("DeadExplosion"))
            {
                other.GetComponent<MonsterControl>().addArmor(200);
                other.GetComponent<MonsterControl>().setMoveSpeed(0.1f);
            }
            else if (skillName.Equals("satanDeadField"))
            {
                // Damage is MaxDmg times 100000; MaxDmg 5 gives 500000.
                other.GetComponent<MonsterControl>().hitBySkill(MaxDmg * 1000 * 100, "Field");
            }
        }
    }

    /// <summary>
    /// Unity runs this as a coroutine on each physics step while the hero stays inside. Damage
    /// lands once the accumulated delta time passes one second, and then the counter resets. The
    /// trailing wait only ends the coroutine.
    /// </summary>
    IEnumerator OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Hero"))
        {
            switch (skillName)
            {
                case "AreaSkill":
                    counter = counter + Time.deltaTime;
                    if (counter > 1)
                    {
                        other.GetComponent<HeroControl>().Damaged(Random.Range(MinDmg, MaxDmg));
                        counter = 0;
                    }
                    break;
                default:
                    break;
            }
        }
        yield return new WaitForSeconds(1f);
    }

    IEnumerator collionSizeUp()
    {
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        float width = 0.1f;

        // Width grows 0.2 every 0.2 s from 0.1, so the last applied width is about 4.9 after
        // roughly five seconds; the height stays 1.
        while (true)
        {
            if (width >= 5)
                yield break;
            box.size = new Vector2(width, 1);
            yield return new WaitForSeconds(0.2f);
            width += 0.2f;
        }
    }
    public void setRange(Vector3 scale)
    {
        // Scales the whole object, so its colliders grow or shrink with it.
        transform.localScale = scale;
    }
    IEnumerator Vibe()
    {
        while (true)
        {
            // Jitters the position by up to 0.01 units on each axis every 0.1 s, looping until the
            // object is destroyed.
            transform.position += new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f));
            yield return new WaitForSeconds(0.1f);
        }
    }
}
