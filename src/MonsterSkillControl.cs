/*
 * Runs the special abilities of monsters as coroutines, one chosen per monster by matching its id
 * to a method name here. Many are timer loops: each tick adds to a local counter, the loop ends
 * once the monster's hp is zero or less, and when the counter passes a limit the monster stops
 * through mMove.moving, plays Animator states, shows SkillEffect children and spawns a prefab from
 * Resources before resetting the counter. Others wait for death and then summon through
 * MonsterSummonControl, heal or armour the monsters in GameController.instance.monsterList, or
 * explode. Some read tuning numbers from the monster XML by id, and deathskeleton feeds a heal
 * pool shared through MonsterShareSkillController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Globalization;

/// <summary>
/// The public references are never assigned here except to clear them, and SkillEffect entries are
/// indexed directly, so a skill that uses SkillEffect[1] needs at least two entries.
/// </summary>
public class MonsterSkillControl : MonoBehaviour {
   public MonsterControl mMonster;
   public MonsterMove mMove;
   public MonsterDamaged mDamage;
   public MonsterSummonControl mSummon;
   public Animator mAnimator;
   public List<GameObject> SkillEffect;

   // Use this for initialization
   void Start () {
      // Starts the coroutine whose method name equals mMonster.id, e.g. an id of "treeman" runs
      // treeman(); without a GameController instance no skill runs at all.
      if (GameController.instance != null) {
         StartCoroutine (mMonster.id);
      }
   }

   /// <summary>
   /// Drops the references to the sibling components and effect objects when this object is
   /// destroyed.
   /// </summary>
   void OnDestroy () {
      mMove      = null;
      mMonster   = null;
      mDamage    = null;
      mSummon    = null;
      mAnimator  = null;
      SkillEffect = null;
   }

   /// <summary>
   /// Each second adds 1 to time; with limit drawn from 50 to 100, e.g. 73.4, the skill fires on
   /// the 74th tick. It shows a 5 s warning, casts only if the monster is neither stunned nor iced,
   /// and redraws the limit after each attempt.
   /// </summary>
   IEnumerator cursedSkull () {
      float time = 0f;
      float limit = Random.Range (50f, 100f);
      while (true) {
         time++;
         if (mMonster.getHp () > 0) {
            if (time >= limit) {
               mMove.moving = false;
               SkillEffect [0].SetActive (true);
               mAnimator.SetBool ("ready", true);
               yield return new WaitForSeconds (5f);
               mAnimator.SetBool ("ready", false);
               // A stun or ice during the warning cancels the cast; movement is only restored
               // inside this branch.
               if (!mDamage.isStun && !mDamage.isIced) {
                  mAnimator.SetBool ("skill_attack", true);
                  Object  prefab = Resources.Load ("MonsterSkill/cursedSkull");
                  GameObject skill = (GameObject) Instantiate (prefab, transform.position, Quaternion.identity);
                  MakeEffect ("Sound/Monster/boss_skeleton_dead", transform.position);
                  yield return new WaitForSeconds (5f);
                  mAnimator.SetBool ("skill_attack", false);
                  mMove.moving = true;
               }
               SkillEffect [0].SetActive (false);
               time = 0f;
               limit = Random.Range (50f, 100f);
            }
         } else {
            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Stops for a 5 s wind-up, then walks again while a marker shows a random target point for 2 s;
   /// then it halts, sends the projectile prefab to that point over 1 s with a map shake, and
   /// resumes after 2 s. The limit is a fixed 45 ticks.
   /// </summary>
   IEnumerator mid_cursed_hulorc_purple () {
      float time = 0f;
      float limit = 45f;
      while (true) {
         time++;
         if (mMonster.getHp () > 0) {
            if (time >= limit) {
               mMove.moving = false;
               mAnimator.SetBool ("move", false);
               mAnimator.SetBool ("ready", true);
               yield return new WaitForSeconds (5f);
               mAnimator.SetBool ("ready", false);
               mAnimator.SetBool ("skill_idle", true);
               mMove.moving = true;
               // The target box is fixed in world units, x from -1.35 to 1.35 and y from -0.65 to
               // 2.66, independent of where the heroes stand.
               float randX = Random.Range (-1.35f, 1.35f);
               float randY = Random.Range (-0.65f, 2.66f);
               GameObject rockPoint = ObjectPool.Instantiate ("BossSkill/arrowpoint", "rockPoint", null, new Vector3 (randX, randY, 0));
               // The marker lives exactly as long as the wait below, so it vanishes as the shot is
               // fired.
               Destroy (rockPoint, 2);
               yield return new WaitForSeconds (2);
               mMove.moving = false;
               mAnimator.SetBool ("skill_idle", false);
               mAnimator.SetTrigger ("skill_attack");
               Object  prefab = Resources.Load ("MonsterAttack/mid_cursed_hulorc_purple");
               GameObject skill = (GameObject) Instantiate (prefab, transform.position, Quaternion.identity);
               iTween.MoveTo (skill, new Vector3 (randX, randY, 0), 1f);
               GameController.instance.StartCoroutine ("ShakeMap", 1f);
               yield return new WaitForSeconds (2);
               mMove.moving = true;
               mAnimator.SetBool ("move", true);
               time = 0f;
            }
         } else {
            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Same sequence as the purple variant, but every 60 ticks and with a 4 s marker window before
   /// the shot.
   /// </summary>
   IEnumerator mid_cursed_hulorc_green () {
      float time = 0f;
      float limit = 60f;
      while (true) {
         time++;
         if (mMonster.getHp () > 0) {
            if (time >= limit) {
               mMove.moving = false;
               mAnimator.SetBool ("move", false);
               mAnimator.SetBool ("ready", true);
               yield return new WaitForSeconds (5f);
               mAnimator.SetBool ("ready", false);
               mAnimator.SetBool ("skill_idle", true);
               mMove.moving = true;
               float randX = Random.Range (-1.35f, 1.35f);
               float randY = Random.Range (-0.65f, 2.66f);
               GameObject rockPoint = ObjectPool.Instantiate ("BossSkill/arrowpoint", "rockPoint", null, new Vector3 (randX, randY, 0));
               Destroy (rockPoint, 4);
               yield return new WaitForSeconds (4);
               mMove.moving = false;
               mAnimator.SetBool ("skill_idle", false);
               mAnimator.SetTrigger ("skill_attack");
               Object  prefab = Resources.Load ("MonsterAttack/mid_cursed_hulorc_green");
               GameObject skill = (GameObject) Instantiate (prefab, transform.position, Quaternion.identity);
               iTween.MoveTo (skill, new Vector3 (randX, randY, 0), 1f);
               GameController.instance.StartCoroutine ("ShakeMap", 1f);
               yield return new WaitForSeconds (2);
               mMove.moving = true;
               mAnimator.SetBool ("move", true);
               time = 0f;
            }
         } else {
            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   IEnumerator mid_crystalgolem () {
      float time = 0f;
      float limit = 60f;
      // mSpeed is captured once when the coroutine starts, and each cast puts this monster back to
      // that value.
      float mSpeed = mMonster.getMoveSpeed ();
      while (true) {
         time++;
         if (mMonster.getHp () > 0) {
            if (time >= limit) {
               SkillEffect [0].SetActive (true);
               // Gives each monster in the list, this one included, a random move speed from 0.1
               // to 3; the next step restores this monster's own speed, so only the others stay
               // scrambled.
               for (int a = 0; a < GameController.instance.monsterList.Count; a++) {
                  GameController.instance.monsterList [a].setMoveSpeed (Random.Range (0.1f, 3f));
               }

               mMonster.setMoveSpeed (mSpeed);
               // The effect shows for 3 s; the timer does not advance during this wait, so casts
               // come about 63 s apart.
               yield return new WaitForSeconds (3);
               SkillEffect [0].SetActive (false);
               time = 0f;
            }
         } else {
            // On death, any hero under the curse loses its ArmorRed object, if an acid rain has
            // not already taken it, and gets 20 armour back through addArmor.
            for (int b = 0; b < GameController.instance.heroList.Count; b++) {
               if (GameController.instance.heroList [b].isReduceArmor) {
                  if (GameController.instance.heroList [b].ArmorRed) Destroy (GameController.instance.heroList [b].ArmorRed);
                  GameController.instance.heroList [b].isReduceArmor = false;
                  GameController.instance.heroList [b].addArmor (20f);
               }
            }

            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Every 120 ticks shows a 5 s warning, then drops a boneCrush prefab unless stunned or iced at
   /// that moment; the warning effect is hidden either way.
   /// </summary>
   IEnumerator mid_bigskeleton () {
      float time = 0f;
      float limit = 120f;
      while (true) {
         time++;
         if (mMonster.getHp () > 0) {
            if (time >= limit) {
               SkillEffect [0].SetActive (true);
               yield return new WaitForSeconds (5f);
               if (!mDamage.isStun && !mDamage.isIced) {
                  Object  prefab = Resources.Load ("MonsterSkill/boneCrush");
                  GameObject skill = (GameObject) Instantiate (prefab, transform.position, Quaternion.identity);
                  MakeEffect ("Sound/Monster/boneCrush", transform.position);
               }

               SkillEffect [0].SetActive (false);
               time = 0f;
            }
         } else {
            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Same timing as mid_bigskeleton, but it plays the "skill" trigger and spawns stoneCrush.
   /// </summary>
   IEnumerator mid_stonegolem () {
      float time = 0f;
      float limit = 120f;
      while (true) {
         time++;
         if (mMonster.getHp () > 0) {
            if (time >= limit) {
               SkillEffect [0].SetActive (true);
               yield return new WaitForSeconds (5f);
               if (!mDamage.isStun && !mDamage.isIced) {
                  mAnimator.SetTrigger ("skill");
                  Object  prefab = Resources.Load ("MonsterSkill/stoneCrush");
                  GameObject skill = (GameObject) Instantiate (prefab, transform.position, Quaternion.identity);
                  MakeEffect ("Sound/Monster/boneCrush", transform.position);
               }

               SkillEffect [0].SetActive (false);
               time = 0f;
            }
         } else {
            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Every 30 ticks starts a spray lasting up to 20 s, with the second effect switched on from the
   /// third second.
   /// </summary>
   IEnumerator mid_icegolem () {
      float time = 0f;
      float limit = 30f;
      while (true) {
         time++;
         if (mMonster.getHp () > 0) {
            if (time >= limit) {
               MakeEffect ("Sound/Monster/iceGolemSpray", transform.position);
               mAnimator.SetBool ("skill", true);
               SkillEffect [0].SetActive (true);
               for (int a = 0; a < 20; a++) {
                  if (a == 2) {
                     SkillEffect [1].SetActive (true);
                  }

                  // Setting a to 20 ends the loop after the current one-second wait, so stun or
                  // ice cuts the spray short.
                  if (mDamage.isStun || mDamage.isIced) {
                     a = 20;
                  }

                  yield return new WaitForSeconds (1f);
               }

               time = 0f;
               mAnimator.SetBool ("skill", false);
               SkillEffect [0].SetActive (false);
               SkillEffect [1].SetActive (false);
            }
         } else {
            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Polls every 0.1 s and, once hp is zero or less, summons two monsters one second apart before
   /// ending.
   /// </summary>
   IEnumerator mid_blackslime () {
      while (true) {
         if (mMonster.getHp () <= 0) {
            for (int a = 0; a < 2; a++) {
               mSummon.summonMonster ();
               yield return new WaitForSeconds (1);
            }

            yield break;
         }

         yield return new WaitForSeconds (0.1f);
      }
   }

   /// <summary>
   /// The effect stays on for the monster's whole life; on death it clears physic_immune on every
   /// monster in the list.
   /// </summary>
   IEnumerator mid_darkenergy () {
      SkillEffect [0].SetActive (true);
      while (true) {
         if (mMonster.getHp () <= 0) {
            SkillEffect [0].SetActive (false);
            for (int a = 0; a < GameController.instance.monsterList.Count; a++) {
               GameController.instance.monsterList [a].physic_immune = false;
            }

            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Same pattern as mid_bigskeleton with a 3 s warning and spikeCrush.
   /// </summary>
   IEnumerator mid_blackdevilskeleton () {
      float time = 0f;
      float limit = 120f;
      while (true) {
         time++;
         if (mMonster.getHp () > 0) {
            if (time >= limit) {
               SkillEffect [0].SetActive (true);
               yield return new WaitForSeconds (3f);
               if (!mDamage.isStun && !mDamage.isIced) {
                  Object  prefab = Resources.Load ("MonsterSkill/spikeCrush");
                  GameObject skill = (GameObject) Instantiate (prefab, transform.position, Quaternion.identity);
                  MakeEffect ("Sound/Monster/spikeCrush", transform.position);
               }

               SkillEffect [0].SetActive (false);
               time = 0f;
            }
         } else {
            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   IEnumerator vampskeleton () {
      // addhp for this id is used as a fraction of initial hp, parsed with the invariant culture
      // so a dot is always the decimal point.
      float healHp = float.Parse (XmlLoader.getDataByElementName ("XML/Monster", "Monsters/Epic/Unit[@id='" + mMonster.id + "']", "addhp"), CultureInfo.InvariantCulture);
      float time = 0f;
      // Int overload of Random.Range, so limit is a whole number from 60 to 89.
      float limit = Random.Range (60, 90);
      while (true) {
         if (mMonster.getHp () <= 0) {
            yield break;
         }

         time++;
         if (time >= limit) {
            mMove.moving = false;
            mAnimator.SetBool ("move", false);
            // When stunned or iced the cast is skipped and time is kept, so the check repeats on
            // the next tick until the monster is free.
            if (!mDamage.isStun && !mDamage.isIced) {
               MakeEffect ("Sound/Monster/vampskeleton", transform.position);
               Object  prefab = Resources.Load ("MonsterSkill/vampskeleton");
               GameObject skill = (GameObject) Instantiate (prefab, transform.position, Quaternion.identity);
               // Up to four heals one second apart, each initial hp × healHp cast to int; e.g.
               // 50000 × 0.02 heals 1000 per pulse. Stun, ice or death stops the pulses early.
               for (int a = 0; a < 4; a++) {
                  if (mDamage.isStun || mDamage.isIced || mMonster.getHp () <= 0) {
                     break;
                  }

                  mMonster.HealMonster ((int) (mMonster.getInitHp () * healHp));
                  mAnimator.SetTrigger ("skill");
                  yield return new WaitForSeconds (1f);
               }

               time = 0f;
            }

            // Runs on every tick once the limit has been reached, the skipped case included, so
            // movement resumes after a failed attempt too.
            mMove.moving = true;
            mAnimator.SetBool ("move", true);
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Combines a one-time rage at one third of initial hp with a periodic UlmasRage blast.
   /// </summary>
   IEnumerator mid_dark_ulma () {
      // Integer division, e.g. 900000 / 3 = 300000; the rage triggers at or below that hp.
      long hp = mMonster.getInitHp () / 3;
      float time = 0f;
      float limit = Random.Range (60, 90);
      // raged keeps the rage from re-applying attack speed and damage on every later tick.
      bool raged = false;
      while (true) {
         time++;
         if (mMonster.getHp () <= 0) {
            yield break;
         }

         if (mMonster.getHp () <= hp && !raged) {
            raged = true;
            SkillEffect [0].SetActive (true);
            mMonster.setAtkSpeed (0.5f);
            mMonster.setMinAtk (150000);
            MakeEffect ("Sound/HeroSkill/UlmasPower", transform.position);
         }

         // The blast fires after a 3 s wind-up with no stun or ice check.
         if (time >= limit) {
            mMove.moving = false;
            mAnimator.SetBool ("move", false);
            SkillEffect [1].SetActive (true);
            yield return new WaitForSeconds (3f);
             mAnimator.SetTrigger ("attack");
            Object  prefab = Resources.Load ("MonsterSkill/UlmasRage");
            GameObject skill = (GameObject) Instantiate (prefab, transform.position, Quaternion.identity);
            MakeEffect ("Sound/HeroSkill/UlmasRage", transform.position);
            yield return new WaitForSeconds (1f);
            mMove.moving = true;
            mAnimator.SetBool ("move", true);
            SkillEffect [1].SetActive (false);
            time = 0f;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Waits until hp falls to half of initial or below, applies the attack boost once and ends;
   /// there is no timer.
   /// </summary>
   IEnumerator mid_dark_tess () {
      long hp = mMonster.getInitHp () / 2;
      while (true) {
         if (mMonster.getHp () <= 0) {
            yield break;
         }

         if (mMonster.getHp () <= hp) {
            mAnimator.SetTrigger ("skill");
            SkillEffect [0].SetActive (true);
            mMonster.setAtkSpeed (0.25f);
            mMonster.setMinAtk (60000);
            MakeEffect ("Sound/HeroSkill/TessWants", transform.position);
            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Once the limit (60 to 89 ticks) is reached and the monster is free of stun and ice, spawns
   /// LifeDrain for 15 s; the timer keeps counting while stunned, so the cast follows as soon as
   /// the stun ends.
   /// </summary>
   IEnumerator dark_iris () {
      float time = 0f;
      float limit = Random.Range (60, 90);
      while (true) {
         if (mMonster.getHp () <= 0) {
            yield break;
         }

         time++;
         if (time >= limit && !mDamage.isStun && !mDamage.isIced) {
            mAnimator.SetTrigger ("attack");
            Object  prefab = Resources.Load ("MonsterSkill/LifeDrain");
            GameObject skill = (GameObject) Instantiate (prefab, transform.position, Quaternion.identity);
            // Parenting makes the drain follow the monster as it walks.
            skill.transform.SetParent (transform);
            Destroy (skill, 15f);
            time = 0f;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Same timing as dark_iris, spawning an unparented AcidRain at the cast position for 15 s.
   /// </summary>
   IEnumerator dark_watercat () {
      float time = 0f;
      float limit = Random.Range (60, 90);
      while (true) {
         if (mMonster.getHp () <= 0) {
            yield break;
         }

         time++;
         if (time >= limit && !mDamage.isStun && !mDamage.isIced) {
            mAnimator.SetTrigger ("attack");
            Object  prefab = Resources.Load ("MonsterSkill/AcidRain");
            GameObject skill = (GameObject) Instantiate (prefab, transform.position, Quaternion.identity);
            Destroy (skill, 15f);
            time = 0f;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Same timing again, spawning DogHeal; this prefab is not destroyed here.
   /// </summary>
   IEnumerator dark_noob_healer () {
      float time = 0f;
      float limit = Random.Range (60, 90);
      while (true) {
         if (mMonster.getHp () <= 0) {
            yield break;
         }

         time++;
         if (time >= limit && !mDamage.isStun && !mDamage.isIced) {
            mAnimator.SetTrigger ("attack");
            Object  prefab = Resources.Load ("MonsterSkill/DogHeal");
            GameObject skill = (GameObject) Instantiate (prefab, transform.position, Quaternion.identity);
            time = 0f;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// On death waits 1 s, summons one monster and asks GameController to refresh its monster count.
   /// </summary>
   IEnumerator angeldevil () {
      while (true) {
         if (mMonster.getHp () <= 0) {
            yield return new WaitForSeconds (1f);
            mSummon.summonMonster ();
            GameController.instance.setMonstersCount ();
            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// Delegates to mudman by name so this id shares the armour-on-death behaviour; this coroutine
   /// itself ends at once.
   /// </summary>
   IEnumerator armor_devil () {
      StartCoroutine ("mudman");
      yield break;
   }

   /// <summary>
   /// regen_devil, priest_skeleton and cursed_farmerorc_regen all share the deathskeleton heal
   /// pool.
   /// </summary>
   IEnumerator regen_devil () {
      StartCoroutine ("deathskeleton");
      yield break;
   }

   IEnumerator priest_skeleton () {
      StartCoroutine ("deathskeleton");
      yield break;
   }

   IEnumerator cursed_farmerorc_regen () {
      StartCoroutine ("deathskeleton");
      yield break;
   }

   /// <summary>
   /// Reuses treeman's heal on death.
   /// </summary>
   IEnumerator cursed_farmerorc_heal () {
      StartCoroutine ("treeman");
      yield break;
   }

   /// <summary>
   /// Reuses mudman's armour on death.
   /// </summary>
   IEnumerator cursed_farmerorc_armor () {
      StartCoroutine ("mudman");
      yield break;
   }

   /// <summary>
   /// Adds this monster's addhp to the shared HealMob while it lives and takes the same amount back
   /// on death, so the pool equals the sum over living contributors, e.g. two at 300 give 600.
   /// </summary>
   IEnumerator deathskeleton () {
      int addHp = 0;
      addHp             = int.Parse (XmlLoader.getDataByElementName ("XML/Monster", "Monsters/Epic/Unit[@id='" + mMonster.id + "']", "addhp"));
      MonsterShareSkillController.instance.HealMob += addHp;
      // healStarted makes sure monsterHealing is started only once, however many contributors
      // spawn.
      if (!MonsterShareSkillController.instance.healStarted) {
         MonsterShareSkillController.instance.StartCoroutine ("monsterHealing");
         MonsterShareSkillController.instance.healStarted = true;
      }

      while (true) {
         if (mMonster.getHp () <= 0) {
            MonsterShareSkillController.instance.HealMob -= addHp;
            yield break;
         }

         yield return new WaitForSeconds (0.1f);
      }
   }

   /// <summary>
   /// The timer runs in 0.1 s steps, so limit is in seconds, 30 to 59. The sprite is given sorting
   /// order 200 within its layer.
   /// </summary>
   IEnumerator summonerskeleton () {
      GetComponent<SpriteRenderer> ().sortingOrder = 200;
      float time = 0f;
      float limit = Random.Range (30, 60);
      while (true) {
         if (mMonster.getHp () <= 0) {
            yield break;
         }

         time += 0.1f;
         if (time >= limit) {
            mMove.moving = false;
            mAnimator.SetBool ("move", false);
            mAnimator.SetBool ("skill", true);
            // Channels for 5 s of timer; a stun adds 5 at once, which ends the channel at the next
            // check.
            float summonLimit = (time + 5);
            while (time < summonLimit) {
               time += 0.1f;
               if (mDamage.isStun) {
                  time += 5;
               }

               yield return new WaitForSeconds (0.1f);
            }

            if (!mDamage.isStun && !mDamage.isIced) {
               // Summons up to seven monsters one second apart; pushing a past 7 ends the loop,
               // but only after the summon of the current pass.
               for (int a = 0; a < 7; a++) {
                  if (mDamage.isStun || mDamage.isIced || mMonster.getHp () <= 0) {
                     a += 7;
                  }

                  mSummon.summonMonster ();
                  GameController.instance.setMonstersCount ();
                  yield return new WaitForSeconds (1f);
               }
            }

            // While stunned or iced, movement stays off here and time still resets, so the next
            // channel starts a full timer later.
            if (!mDamage.isStun && !mDamage.isIced) {
               mMove.moving = true;
               mAnimator.SetBool ("move", true);
            }

            time = 0f;
            mAnimator.SetBool ("skill", false);
         }

         yield return new WaitForSeconds (0.1f);
      }
   }

   /// <summary>
   /// The timer resets to zero on any stun or ice, so the shot needs 30 to 59 s of uninterrupted
   /// freedom.
   /// </summary>
   IEnumerator elfranger () {
      float time = 0f;
      float limit = Random.Range (30, 60);
      while (true) {
         if (mDamage.isStun || mDamage.isIced) {
            time = 0;
         } else {
            time += 0.1f;
         }

         if (time >= limit) {
            mMove.moving = false;
            mAnimator.SetBool ("move", false);
            List<float> dis = new List<float> ();
            // Dead heroes get a distance of 10 so closer living heroes rank ahead of them; dis[0]
            // below assumes heroList has at least one hero.
            for (int a = 0; a < GameController.instance.heroList.Count; a++) {
               if (GameController.instance.heroList [a].isDead) {
                  dis.Add (10f);
               } else {
                  dis.Add (getDistance (GameController.instance.heroList [a].transform.position));
               }
            }

            int   shortIdx = 0;
            float min      = dis [0];
            // Picks the index of the nearest entry; ties keep the earlier hero.
            for (int a = 1; a < dis.Count; a++) {
               if (min > dis [a]) {
                  min      = dis [a];
                  shortIdx = a;
               }
            }

            // A target beyond attack range skips the shot, but the state still resets below.
            if (dis [shortIdx] < mMonster.getAtkRange ()) {
               GameObject rangerEff = ObjectPool.Instantiate ("Effect/elfranger_effect", "rangerEff", GameController.instance.heroList [shortIdx].gameObject, GameController.instance.heroList [shortIdx].transform.position);
               mAnimator.SetBool ("ready", true);
               SkillEffect [0].SetActive (true);
               Destroy (rangerEff, 5);
               bool isDead = false;
               // Aims for 5 s, stopping early if the target dies.
               for (int a = 0; a < 5; a++) {
                  if (GameController.instance.heroList [shortIdx].isDead) {
                     isDead = true;
                     break;
                  }

                  yield return new WaitForSeconds (1f);
               }

               if (!isDead && !mDamage.isStun && !mDamage.isIced) {
                  if (mMonster.getHp () > 0) {
                     // Range is checked again because the hero may have moved during the aim.
                     if (getDistance (GameController.instance.heroList [shortIdx].transform.position) <= mMonster.getAtkRange ()) {
                        AttackHero (GameController.instance.heroList [shortIdx].transform);
                        MakeEffect ("Sound/Attack/attack_arrow2", transform.position);
                     }
                  }
               }
            }

            mAnimator.SetBool ("ready", false);
            mMove.moving = true;
            mAnimator.SetBool ("move", true);
            SkillEffect [0].SetActive (false);
            time = 0f;
         }

         yield return new WaitForSeconds (0.1f);
      }
   }

   IEnumerator treeman () {
      int healHp = 0;
      // heal is a flat amount given on death to every living monster below its initial hp; this
      // monster is skipped since its hp is zero or less.
      healHp = int.Parse (XmlLoader.getDataByElementName ("XML/Monster", "Monsters/Epic/Unit[@id='" + mMonster.id + "']", "heal"));
      while (true) {
         if (mMonster.getHp () <= 0) {
            for (int a = 0; a < GameController.instance.monsterList.Count; a++) {
               if (GameController.instance.monsterList [a].getHp () > 0) {
                  if (GameController.instance.monsterList [a].getHp () < GameController.instance.monsterList [a].getInitHp ()) {
                     GameController.instance.monsterList [a].HealMonster (healHp);
                  }
               }
            }

            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   IEnumerator mudman () {
      float addAr = 0f;
      // On death adds addarmor through ArmorHealMonster to every monster still alive.
      addAr = float.Parse (XmlLoader.getDataByElementName ("XML/Monster", "Monsters/Epic/Unit[@id='" + mMonster.id + "']", "addarmor"), CultureInfo.InvariantCulture);
      while (true) {
         if (mMonster.getHp () <= 0) {
            for (int a = 0; a < GameController.instance.monsterList.Count; a++) {
               if (GameController.instance.monsterList [a].getHp () > 0) {
                  GameController.instance.monsterList [a].ArmorHealMonster (addAr);
               }
            }

            yield break;
         }

         yield return new WaitForSeconds (1f);
      }
   }

   /// <summary>
   /// On death moves the corpse onto the UI sorting layer at order 999, waits 3 s, then spawns the
   /// explosion prefab and removes it after 1 s.
   /// </summary>
   IEnumerator bombskeleton () {
      while (true) {
         if (mMonster.getHp () <= 0) {
            mMonster.GetComponent<SpriteRenderer> ().sortingLayerName = "UI";
            mMonster.GetComponent<SpriteRenderer> ().sortingOrder = 999;
            yield return new WaitForSeconds (3f);
            Object  prefab = Resources.Load ("MonsterSkill/bombSkeletonSkill");
            GameObject skill = (GameObject) Instantiate (prefab, transform.position, Quaternion.identity);
            MakeEffect ("Sound/Monster/bombSkeletonSkill", transform.position);
            Destroy (skill, 1);
            yield break;
         }

         yield return new WaitForSeconds (0.1f);
      }
   }

   float getDistance (Vector3 pos) {
      // Straight-line distance from this monster, z included.
      return Vector3.Distance (transform.position, pos);
   }

   /// <summary>
   /// Spawns the pooled attack object named after the monster id, offset 10 along z, passes damage
   /// as min attack × level, e.g. 500 × 3 = 1500, through SendMessage and fires it at the target.
   /// </summary>
   public void AttackHero (Transform targetHero) {
      mAnimator.SetTrigger ("attack");
      string name = string.Format ("MonsterAttack/{0}", mMonster.id);
      GameObject attackEffect = ObjectPool.Instantiate (name, name, null, transform.position + new Vector3 (0, 0, 10));
      attackEffect.SendMessage ("setDmg", mMonster.getMinAtk () * mMonster.level);
      attackEffect.SendMessage ("Shoot", targetHero);
      // Mirrors the projectile on x so it faces a target to the right or to the left.
      if (targetHero.position.x > transform.position.x) {
         attackEffect.transform.localScale = new Vector3 (1, 1, 1);
      } else {
         attackEffect.transform.localScale = new Vector3 (-1, 1, 1);
      }
   }

   /// <summary>
   /// The effect is parented to this monster, so it follows it and is destroyed along with it.
   /// </summary>
   void MakeEffect (string path, Vector3 pos) {
      GameObject prefab = Resources.Load (path) as GameObject;
      GameObject effect = Instantiate (prefab);
      effect.transform.position = pos;
      effect.transform.parent   = transform;
   }
}
