/*
 * Gives a special unit a two-second area effect: while its trigger collider is on, each monster
 * entering it takes boomman damage or the iceman freeze, with strengths read from ObscuredPrefs,
 * and Counter then disables the collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SpecialMonsterControl : MonoBehaviour {
   public string specialName;

   // Use this for initialization
   void Start () {
      StartCoroutine ("Counter");
   }

   void OnTriggerEnter2D (Collider2D other) {
      if (other.CompareTag ("Monster")) {
         if (specialName.Equals ("boomman")) {
            // Damage is the stored fraction of the target's current hp plus 100, e.g. 0.1 × 5000 +
            // 100 = 600.
            int boom = (int)(ObscuredPrefs.GetFloat ("BoommanAvility") * other.GetComponent<MonsterControl> ().getHp ()) + 100;
            if (boom == 0) {
               boom = 1;
            }

            other.GetComponent<MonsterControl> ().hitBySkill (boom, "Field");
         } else if (specialName.Equals ("iceman")) {
            other.GetComponent<MonsterDamaged> ().StartCoroutine ("IcenManSkill", ObscuredPrefs.GetFloat ("IcemanAvility"));
         }
      }
   }

   IEnumerator Counter () {
      yield return new WaitForSeconds (2f);
      GetComponent<CircleCollider2D> ().enabled = false;
   }
}
