/*
 * Runs the special behaviour of one monster: Start launches the coroutine whose name equals
 * mMonster.id, and that coroutine polls the monster once a second. When the monster's HP reaches
 * zero, it spawns effect and sound prefabs from Resources and, depending on the kind, grants gold
 * and crystals with HUD popups and a particle burst, or heals the living heroes. The two goblin
 * kinds can also flee when goblinDie reaches 5: they leave the monster list and are destroyed
 * after a three-second tween. When GameController.instance is null, nothing starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class EpicMonsterControl : MonoBehaviour
{
    /// <summary>
    /// Monster this component works on; its id names both the coroutine to run and the Effect/ and
    /// Sound/Monster/ prefab paths.
    /// </summary>
    public MonsterControl mMonster;
    /// <summary>
    /// Holds the latest prefab instance from MakeEffect; each call overwrites it.
    /// </summary>
    public GameObject eff1;
    /// <summary>
    /// Particle object for the crystal burst on a goblin kill; it is sized and emitted, then moved
    /// under the message panel.
    /// </summary>
    public GameObject eff2;
    /// <summary>
    /// Checked by both goblin coroutines: at exactly 5 the goblin flees instead of waiting to die.
    /// </summary>
    public int goblinDie;

    void Start()
    {
        if (GameController.instance != null)
        {
            // StartCoroutine with a string starts the method of that name on this component, so id
            // must be boomman, iceman, goblin, goblinlucky or healman to pick one of these
            // behaviours; an empty id starts nothing.
            if (mMonster.id.Length > 0) StartCoroutine(mMonster.id);
            mMonster.hpCtrl.isVisible = false;
        }
    }
    private void OnDestroy()
    {
        mMonster = null;
        eff1 = null;
        eff2 = null;
    }

    /// <summary>
    /// Checks HP once a second; on the first check at or below zero it spawns the monster's effect
    /// and sound prefabs at its position and ends.
    /// </summary>
    IEnumerator boomman()
    {
        while (true)
        {
            if (mMonster.getHp() <= 0)
            {
                MakeEffect(string.Format("Effect/{0}", mMonster.id), transform.position);
                MakeEffect(string.Format("Sound/Monster/{0}", mMonster.id), transform.position);
                break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    IEnumerator iceman()
    {
        while (true)
        {
            if (mMonster.getHp() <= 0)
            {
                MakeEffect(string.Format("Effect/{0}", mMonster.id), transform.position);
                MakeEffect(string.Format("Sound/Monster/{0}", mMonster.id), transform.position);
                break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    IEnumerator goblin()
    {
        // The appearance sound plays as soon as the coroutine starts, before the first check.
        MakeEffect("Sound/Monster/goblin_apear", transform.position);
        while (true)
        {
            // Nothing here changes goblinDie, so another component must set it; the block runs
            // once and the loop ends, so a goblin that runs away pays nothing.
            if (goblinDie == 5)
            {
                // MonsterMove must exist on this object; stopping its movement coroutine leaves
                // the tween below as the only motion.
                GetComponent<MonsterMove>().StopCoroutine("moveMonster");
                // Tweens to a fixed point over 3 seconds; Destroy below uses the same 3 seconds,
                // so the goblin is removed when the tween ends.
                iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(-2.35f, 8f, 0), "easetype", iTween.EaseType.easeInElastic, "time", 3f));
                // Removing the goblin from the list before setMonstersCount means the refreshed
                // count already excludes it.
                mMonster.cancelThisTarget();
                GameController.instance.monsterList.Remove(mMonster);
                GameController.instance.setMonstersCount();
                Destroy(gameObject, 3f);
                break;
            }
            if (mMonster.getHp() <= 0)
            {
                int gold = 2000;
                // The int overload of Random.Range excludes max, so this gives 2, 3 or 4.
                int crystal = generateGoldCri(2, 5);
                // GoblinAvility is a bonus fraction applied as value += (int)(value * f). With f =
                // 0.5 and a crystal roll of 3: gold 2000 becomes 3000 and crystal 3 + (int)1.5
                // becomes 4.
                gold += (int)(gold * CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("GoblinAvility"));
                crystal += (int)(crystal * CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("GoblinAvility"));
                GameController.instance.addGold(gold);
                GameController.instance.addcristal(crystal);
                // The rewards are already granted here; with islow set, the particles, popups and
                // death sound are skipped.
                if (GameController.instance.islow) break;

                ParticleSystem ps = eff2.GetComponent<ParticleSystem>();
                var myParticle = ps.main;
                // Caps the system at crystal particles and emits exactly that many, one per
                // crystal.
                myParticle.maxParticles = crystal;
                ps.Emit(crystal);
                eff2.transform.SetParent(GameController.instance.myCanvs.MessagePanel);
                eff2.SetActive(true);
                // Gold popup at the gold counter's position; the Animator at half speed makes it
                // play twice as long.
                GameObject getOb = Resources.Load("HudTextUI") as GameObject;
                GameObject call = Instantiate(getOb);
                call.transform.SetParent(GameController.instance.myCanvs.MessagePanel);
                call.transform.position = GameController.instance.myCanvs.goldMount.transform.position;
                call.GetComponent<HudTextUI>().SetHudText(string.Format("+{0}", gold), new Color(1, 1, 0, 1), 20);
                call.GetComponent<Animator>().speed = 0.5f;

                // A crystal popup appears only for two or more crystals.
                if (crystal > 1)
                {
                    GameObject getOb2 = Resources.Load("HudTextUI") as GameObject;
                    GameObject call2 = Instantiate(getOb2);
                    call2.transform.SetParent(GameController.instance.myCanvs.MessagePanel);
                    call2.transform.position = GameController.instance.myCanvs.cristalMount.transform.position;
                    call2.GetComponent<HudTextUI>().SetHudText(string.Format("+{0}", crystal), new Color(0, 0.7f, 1, 1), 20);
                    call2.GetComponent<Animator>().speed = 0.5f;
                }

                MakeEffect(string.Format("Sound/Monster/{0}", mMonster.id), transform.position);
                break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Works like goblin, but first rescales HP by game level and stage, and pays rewards that grow
    /// with the level.
    /// </summary>
    IEnumerator goblinlucky()
    {
        MakeEffect("Sound/Monster/goblinlucky_apear", transform.position);
        // Levels 1 to 4 each pass their own HP factor; any other level halves HP instead.
        if (GameController.instance.nowGameLv == 4)
        {
            setLuckyGoblinStatus(100, 4, GameController.instance.stage_index);
        }
        else if (GameController.instance.nowGameLv == 3)
        {
            setLuckyGoblinStatus(50, 3, GameController.instance.stage_index);
        }
        else if (GameController.instance.nowGameLv == 2)
        {
            setLuckyGoblinStatus(10, 2, GameController.instance.stage_index);
        }
        else if (GameController.instance.nowGameLv == 1)
        {
            setLuckyGoblinStatus(1, 1, GameController.instance.stage_index);
        }
        else
        {
            mMonster.setInitHp((int)(mMonster.getHp() * 0.5f));
            mMonster.setHp((int)(mMonster.getHp() * 0.5f));
        }

        while (true)
        {
            if (goblinDie == 5)
            {
                GetComponent<MonsterMove>().StopCoroutine("moveMonster");
                iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(-2.35f, 8f, 0), "easetype", iTween.EaseType.easeInElastic, "time", 3f));
                mMonster.cancelThisTarget();
                GameController.instance.monsterList.Remove(mMonster);
                // Writes the remaining/total count straight into the mobCount text.
                GameController.instance.myCanvs.mobCount.text = string.Format("{0}/{1}", GameController.instance.monsterList.Count, GameController.instance.allMonsterCnt);
                Destroy(gameObject, 3f);
                break;
            }
            if (mMonster.getHp() <= 0)
            {
                int gold;
                int crystal;

                // Level 0 pays a flat 5000 gold and 5 to 9 crystals with no GoblinAvility bonus;
                // other levels multiply both by the level before the bonus. Level 3, roll 6, bonus
                // 0.2: gold 30000 becomes 36000, crystal 18 becomes 21.
                if (GameController.instance.nowGameLv == 0)
                {
                    gold = 5000;
                    crystal = generateGoldCri(5, 10);
                }
                else
                {
                    gold = 10000 * GameController.instance.nowGameLv;
                    crystal = generateGoldCri(5, 10) * GameController.instance.nowGameLv;
                    gold += (int)(gold * CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("GoblinAvility"));
                    crystal += (int)(crystal * CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("GoblinAvility"));
                }
                mMonster.addGold(gold);
                GameController.instance.addGold(gold);
                GameController.instance.addcristal(crystal);
                if (GameController.instance.islow) break;

                ParticleSystem ps = eff2.GetComponent<ParticleSystem>();
                var myParticle = ps.main;
                myParticle.maxParticles = crystal;
                ps.Emit(crystal);
                eff2.transform.SetParent(GameController.instance.myCanvs.MessagePanel);
                eff2.SetActive(true);
                GameObject getOb = Resources.Load("HudTextUI") as GameObject;
                GameObject call = Instantiate(getOb);
                call.transform.SetParent(GameController.instance.myCanvs.MessagePanel);
                call.transform.position = GameController.instance.myCanvs.goldMount.transform.position;
                call.GetComponent<HudTextUI>().SetHudText(string.Format("+{0}", gold), new Color(1, 1, 0, 1), 20);
                call.GetComponent<Animator>().speed = 0.5f;

                if (crystal > 1)
                {
                    GameObject getOb2 = Resources.Load("HudTextUI") as GameObject;
                    GameObject call2 = Instantiate(getOb2);
                    call2.transform.SetParent(GameController.instance.myCanvs.MessagePanel);
                    call2.transform.position = GameController.instance.myCanvs.cristalMount.transform.position;
                    call2.GetComponent<HudTextUI>().SetHudText(string.Format("+{0}", crystal), new Color(0, 0.7f, 1, 1), 20);
                    call2.GetComponent<Animator>().speed = 0.5f;
                }

                MakeEffect(string.Format("Sound/Monster/{0}", mMonster.id), transform.position);
                break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Multiplies HP by hp * gamelv * stage_idx and adds gamelv armor; base 100 HP at level 2 on
    /// stage 3 gives 100 * 10 * 6 = 6000, and a stage_idx of 0 gives 0. Each of the two lines reads
    /// getHp() at the moment it runs.
    /// </summary>
    void setLuckyGoblinStatus(int hp, int gamelv, int stage_idx)
    {
        mMonster.setInitHp(mMonster.getHp() * hp * (gamelv * stage_idx));
        mMonster.setHp(mMonster.getHp() * hp * (gamelv * stage_idx));
        mMonster.addArmor(gamelv);
    }

    IEnumerator healman()
    {
        // Rerolls the move speed between the current speed and 2.
        float randMoveSpeed = UnityEngine.Random.Range(mMonster.getMoveSpeed(), 2f);
        mMonster.setMoveSpeed(randMoveSpeed);
        while (true)
        {
            if (mMonster.getHp() <= 0)
            {
                // On death, each hero still above 0 HP is healed by HealmanAvility truncated to an
                // int; dead heroes are skipped.
                for(int i = 0;i < GameController.instance.heroList.Count; i++)
                {
                    if (GameController.instance.heroList[i].getHp() > 0)
                    {
                        GameController.instance.heroList[i].healToHero((int)CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("HealmanAvility"),true);
                    }
                }
                MakeEffect(string.Format("Sound/Monster/{0}", mMonster.id), transform.position);
                break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    int generateGoldCri(int min,int max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// Loads the prefab at path from Resources and places it at pos as a child of this monster.
    /// </summary>
    void MakeEffect(string path, Vector3 pos)
    {
        GameObject getEff = Resources.Load(path) as GameObject;
        eff1 = Instantiate(getEff);
        eff1.transform.position = pos;
        eff1.transform.parent = transform;
    }
}
