/*
 * Holds the item set definitions that XmlLoader._loadItemSets returns when setSetInfo runs, and
 * shares them through the static instance that ItemDetailController reads. OnDestroy clears both
 * the instance and the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSetController : MonoBehaviour {

    public static ItemSetController instance;

    public List<Itemset> mItemSets = new List<Itemset>();

    public void setSetInfo() {
        instance = this;
        mItemSets = XmlLoader._loadItemSets();
    }


    private void OnDestroy() {
        instance = null;
        mItemSets = null;
    }


    public struct itemstatus {
        public int atk, magic;
        public float hp, armor, atkSpeed, atkRange,
            critical, criChance, moveSpeed, cooltime;

        /// <summary>
        /// Assigns every field except atkRange, which keeps its previous value.
        /// </summary>
        public void setBonus(int _atk, float _hp, int _magic, float _armor, float _atkspeed, float _cri = 0, float _criChance = 0, float _move = 0, float _cool = 0) {
            atk = _atk;
            hp = _hp;
            magic = _magic;
            armor = _armor;
            atkSpeed = _atkspeed;
            critical = _cri;
            criChance = _criChance;
            moveSpeed = _move;
            cooltime = _cool;
        }
    }

    public struct Itemset {
        public string sets;
        public string setName;

        /// <summary>
        /// Bonus tiers; ItemDetailController labels entry 0 as the 2-piece set and entry 1 as the
        /// 4-piece set.
        /// </summary>
        public List<itemstatus> status;

        public Itemset(string _sets, string _setname) {
            sets = _sets;
            setName = _setname;
            status = new List<itemstatus>();
        }
    }
}
