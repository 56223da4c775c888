/*
 * A skill area placed in the scene that configures itself from a name and stats, then applies a
 * different effect to each monster or hero that enters its 2D trigger. setInfo sets base values
 * and the tag, setLvUpInfo stores per-level increments, and skillLevelUp applies those increments.
 * Start then starts a jitter coroutine and schedules the object's destruction, so duration must be
 * final before Start runs. OnTriggerEnter2D switches on mName, and OnTriggerExit2D undoes the
 * flag-based effects for three of those names.
 */
using UnityEngine;
using System.Collections;
public class FieldSkill : MonoBehaviour
{
    public int index;
    public string mName;
    public string mTag;
    public int minatk;
    public int addMinAtk;
    public int maxatk;
    public int addMaxAtk;
    public float duration;
    public float addDuration;
    public int damage;

    //이펙트 값
    public float slow;
    public float addSlow;
    public float range;
    public float addRange;

    /// <summary>
    /// Only the two string references are cleared here; the numeric fields are left as they are.
    /// </summary>
    void OnDestroy()
    {
        mName = null;
        mTag = null;
    }

    public void setInfo(string _name, string _tag, int _min, int _max, float dur, float _slow, float _range)
    {
        mName = _name;
        mTag = _tag;
        minatk = _min;
        maxatk = _max;
        duration = dur;
        slow = _slow;
        range = _range;
        // The GameObject's tag is taken from mTag, so mTag must be a tag defined in the project.
        gameObject.tag = mTag;
        setRadius();
    }

    /// <summary>
    /// Sets the collider radius to range and adjusts orientation or position for certain names. It
    /// is called from both setInfo and skillLevelUp, so for MeteorStorm and StarStorm each call
    /// adds another 2 seconds: set up and then levelled, the skill gets 4 extra seconds.
    /// </summary>
    void setRadius()
    {
        // Not every skill object has a CircleCollider2D, so the radius is set only when one is
        // attached.
        if (GetComponent<CircleCollider2D>())
            gameObject.GetComponent<CircleCollider2D>().radius = range;

        if (mName.Equals("LightningArea"))//휘몰이 번개
        {
            transform.localRotation = Quaternion.Euler(270, 0, 0);
        }
        else if (mName.Equals("Cyclone"))//사이클론
        {
            transform.localRotation = Quaternion.Euler(315, 0, 0);
        }
        else if (mName.Equals("MeteorStorm"))
        {
            // MeteorStorm is placed at the world origin, not where it was spawned.
            transform.position = new Vector3(0f, 0f, 0f);
            duration += 2f;
        }
        else if (mName.Equals("StarStorm"))
        {
            transform.position = new Vector3(0, 0, 0);
            duration += 2f;
        }
    }

    //기술 레벨업시 호출
    public void setLvUpInfo(int _min, int _max, float dur, float _slow, float _range)
    {
        // Only stores the increments; nothing changes until skillLevelUp applies them.
        addMinAtk = _min;
        addMaxAtk = _max;
        addDuration = dur;
        addSlow = _slow;
        addRange = _range;
    }

    //기술 레벨업
    public void skillLevelUp(int level, int magicAtk)
    {
        // Attack grows by the increment times each level from 2 upward. With min 10, increment 2
        // and level 3: i=2 adds 4 and i=3 adds 6, giving 20. At level 1 the loop does not run. The
        // method works on the current values, so calling it twice compounds the growth.
        for (int i = 2; i <= level; i++)
        {
            minatk += addMinAtk * i;
            maxatk += addMaxAtk * i;
        }

        // A positive magicAtk multiplies both bounds; for example, 20 with magicAtk 3 becomes 60.
        // Zero or a negative value leaves them unchanged.
        if (magicAtk > 0)
        {
            minatk *= magicAtk;
            maxatk *= magicAtk;
        }

        // The other stats grow linearly with level minus one, so level 1 adds nothing.
        duration += addDuration * (level - 1);
        slow += addSlow * (level - 1);
        range += addRange * (level - 1);
        setRadius();
    }

    void Start()
    {
        // Started by name so that StopCoroutine("Vibe") elsewhere in this class can stop it.
        StartCoroutine("Vibe");
        // Lifetime is the value of duration when Start runs.
        Destroy(gameObject, duration);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Monster"))
        {

            // Assumes every object tagged Monster has a MonsterDamaged component.
            MonsterDamaged monster = other.gameObject.GetComponent<MonsterDamaged>();
            switch (mName)
            {
                case "Flame":
                    // Stopping the running damage-over-time first means re-entering refreshes it
                    // with this skill's stats instead of stacking a second one.
                    monster.StopCoroutine("StartCountingDmg");
                    monster.minatk = minatk;
                    monster.maxatk = maxatk;
                    monster.Tag = mTag;
                    monster.StartCoroutine("StartCountingDmg", duration);
                    break;
                case "LionShout":
                    // Each hit schedules destruction 2 seconds later; whichever scheduled
                    // destruction comes first removes the object.
                    Destroy(gameObject, 2);
                    monster.Damage(minatk, maxatk, mTag);
                    monster.StartCoroutine("StartStun", duration);
                    break;
                case "UlmasRage":
                    // Only the collider is removed after 1 second, so only monsters entering
                    // during that window are hit, while the object remains until duration ends.
                    Destroy(GetComponent<CircleCollider2D>(), 1);
                    monster.Damage(minatk, maxatk, mTag);
                    monster.StartCoroutine("StartStun", duration);
                    break;
                case "BloodMagic":
                    monster.Damage(minatk, maxatk, mTag);
                    monster.StartCoroutine("StartStun", duration);
                    break;
                case "StarField":
                    monster.Damage(minatk, maxatk, mTag);
                    monster.StartCoroutine("StartStun", duration);
                    break;
                case "LightningArea":
                    // The flag keeps a monster that is already inside from restarting the effect;
                    // OnTriggerExit2D clears it.
                    if (monster.isLightningArea == false)
                    {
                        monster.isLightningArea = true;
                        monster.StopCoroutine("LightningAreaDmg");
                        monster.StartCoroutine("LightningAreaDmg", this.gameObject);
                        MakeEffect("Sound/HeroSkill/LightningArea", transform.position);
                    }
                    break;
                case "GambleTime":
                    // GambleTime runs on this component, so if this object is destroyed within the
                    // 2-second wait, the roll never happens.
                    StopCoroutine("Vibe");
                    StartCoroutine("GambleTime", monster.mMonster);
                    break;
                case "Cyclone":
                    if (monster.isCyclone == false)
                    {
                        monster.isCyclone = true;
                        monster.StopCoroutine("Cyclone");
                        monster.StartCoroutine("Cyclone", this.gameObject);
                    }
                    break;
                case "EarthQuake":
                    if (monster.isEarthQuake == false)
                    {
                        monster.isEarthQuake = true;
                        monster.slow = slow;
                        monster.StopCoroutine("EarthQuake");
                        monster.StartCoroutine("EarthQuake", this.gameObject);
                        MakeEffect("Sound/HeroSkill/EarthQuake", transform.position);
                    }
                    break;
                case "MeteorStorm":
                    // OnTriggerExit2D does not clear isMeteorStorm or isStarStorm, so any reset
                    // depends on MonsterDamaged.
                    if (monster.isMeteorStorm == false)
                    {
                        monster.isMeteorStorm = true;
                        monster.StopCoroutine("MeteorStorm");
                        monster.StartCoroutine("MeteorStorm", this.gameObject);
                        MakeEffect("Sound/HeroSkill/MeteorStorm", transform.position);
                    }
                    break;
                case "StarStorm":
                    if (monster.isStarStorm == false)
                    {
                        monster.isStarStorm = true;
                        monster.StopCoroutine("StarStorm");
                        monster.StartCoroutine("StarStorm", this.gameObject);
                    }
                    break;
                case "FireBurst":
                    // slow is used here as a percentage of the monster's HP. With HP 500 and slow
                    // 10, 50 is added to both damage bounds.
                    int burstDmg = (int)(monster.mMonster.getHp() * (slow * 0.01f));
                    monster.Damage(minatk + burstDmg, maxatk + burstDmg, mTag);
                    StopCoroutine("Vibe");
                    break;
                case "GoldMultiple":
                    StopCoroutine("Vibe");
                    StartCoroutine("GoldMultiple", monster.mMonster);
                    break;
            }
        }
        else if (other.CompareTag("Hero"))
        {
            HeroControl hero = other.GetComponent<HeroControl>();

            switch (mName)
            {
                case "AllHeal":
                    // The integer Random.Range excludes its maximum, so the heal falls between
                    // minatk and maxatk minus one.
                    damage = Random.Range(minatk, maxatk);
                    // Heroes with no HP are not healed.
                    if (hero.getHp() > 0)
                    {
                        hero.healToHero(damage, true);
                    }
                    break;
                case "NaturalHeal":
                    // There is no flag guarding this, so each entry starts another NaturalHeal
                    // coroutine on the hero.
                    hero.StartCoroutine("NaturalHeal", this.gameObject);
                    MakeEffect("Sound/HeroSkill/NaturalHeal", transform.position);
                    break;
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Only LightningArea, Cyclone and EarthQuake are undone on exit; other effects keep
        // running.
        if (other.CompareTag("Monster"))
        {
            MonsterDamaged monster = other.GetComponent<MonsterDamaged>();
            if (mName.Equals("LightningArea"))
            {
                monster.isLightningArea = false;
                monster.StopCoroutine("LightningAreaDmg");
            }
            else if (mName.Equals("Cyclone"))
            {
                monster.isCyclone = false;
                monster.StopCoroutine("Cyclone");
            }
            else if (mName.Equals("EarthQuake"))
            {
                monster.isEarthQuake = false;
                monster.StopCoroutine("EarthQuake");
            }
        }
        else if (other.CompareTag("Hero"))
        {
			HeroControl hero = other.GetComponent<HeroControl>();
			if (mName.Equals("NaturalHeal"))
            {
                // Stopping by name ends every NaturalHeal coroutine on the hero, including ones
                // started by other heal areas.
                hero.StopCoroutine("NaturalHeal");
            }
        }
    }

    IEnumerator GambleTime(MonsterControl mob)
    {
        // Boss and mid-tier monsters are exempt.
        if (mob.type.Equals("boss")||mob.type.Equals("mid"))
            yield break;

        yield return new WaitForSeconds(2f);
        // slow is used as a percent chance here; slow 25 kills about one monster in four after the
        // 2-second wait.
        float death = Random.Range(0f, 100f);
        if (death <= slow)
        {
            mob.killSelf();
        }
    }

    IEnumerator GoldMultiple(MonsterControl mob)
    {
        if (mob.type.Equals("boss") || mob.type.Equals("mid"))
            yield break;
        // slow is used as a gold multiplier here: 30 gold with slow 1.5 becomes 45. The fractional
        // part is truncated.
        float gold = mob.getGold() * slow;
        mob.setGold((int)gold);
    }

    IEnumerator Vibe()
    {
        while (true)
        {
            // The offsets accumulate, so the object drifts in a small random walk, up to 0.001 on
            // each axis every 0.1 seconds.
            transform.position += new Vector3(Random.Range(-0.001f,0.001f), Random.Range(-0.001f, 0.001f), 0);
            yield return new WaitForSeconds(0.1f);
        }
    }

    void MakeEffect(string path, Vector3 pos)
    {
        // Loads the prefab from Resources and parents the instance to this object, so it is
        // destroyed along with it.
        GameObject effect = Resources.Load(path) as GameObject;
        GameObject effectInstance = Instantiate(effect);
        effectInstance.transform.position = pos;
        effectInstance.transform.parent = this.transform;
    }
}
