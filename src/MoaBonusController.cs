/*
 * Tracks which hero sets are complete in the stage party and shows their bonuses. Set definitions
 * load from XML at Start, and 0.2 seconds later each party button's sprite name is counted toward
 * a set. Counted names go into moaHeores, sets that reach their size are copied into
 * currentMoaList, and checkBonus lights the bonus button; showMoaBonus, Next and Before page
 * through that list by currentMoaIndex. DeleteMoaHero undoes a count, and StageBoxController
 * clears updatedCurrnet when another hero is picked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoaBonusController : MonoBehaviour
{
    public static MoaBonusController insatance;
    public Button BonusBtn;
    public Outline outline;
    public Text BonusText, setName;
    public GameObject BonusOn;
    public GameObject atk, hp, armor, atkspeed, movespeed, cooltime, magic;
    public Text atk_txt, hp_txt, armor_txt, atkspeed_txt, movespeed_txt, magic_txt, cooltime_txt;

    public List<Moaset> moaSet = new List<Moaset>();
    /// <summary>
    /// Once set, CheckHeroSet counts nothing more until it is cleared again, as setMoaList does
    /// after each party slot.
    /// </summary>
    public bool updatedCurrnet;
    public string beforeHero;
    /// <summary>
    /// Names already counted toward a set; a name is counted at most once, and DeleteMoaHero
    /// removes it again.
    /// </summary>
    public List<string> moaHeores;

    public List<Moaset> currentMoaList = new List<Moaset>();
    public Button nextInfo, beforeInfo;
    /// <summary>
    /// Position in currentMoaList shown by showMoaBonus; Next and Before keep it between 0 and
    /// Count - 1.
    /// </summary>
    public int currentMoaIndex;

    private void Start()
    {
        insatance = this;
        moaSet = XmlLoader._HeroSetLoadByXml();
        Invoke("setMoaList", 0.2f);
    }

    private void OnDestroy()
    {
        insatance = null;
        BonusBtn = null;
        outline = null;
        BonusText = null;
        setName = null;
        BonusOn = null;
        atk = null;
        hp = null;
        armor = null;
        atkspeed = null;
        movespeed = null;
        cooltime = null;
        magic = null;
        atk_txt = null;
        hp_txt = null;
        armor_txt = null;
        atkspeed_txt = null;
        movespeed_txt = null;
        magic_txt = null;
        cooltime_txt = null;
        moaSet = null;
        currentMoaList = null;
        beforeHero = null;
        moaHeores = null;
        nextInfo = null;
        beforeInfo = null;
    }
    /// <summary>
    /// The image's sprite name is used as the hero id that is compared with each set's member
    /// names.
    /// </summary>
    public void CheckHeroSet(Image heroName)
    {
        beforeHero = heroName.sprite.name;
        for (int i = 0; i < moaSet.Count; i++)
        {
            for (int j = 0; j < moaSet[i].sets.Length; j++)
            {
                if (heroName.sprite.name.Equals(moaSet[i].sets[j]) && !updatedCurrnet)
                {
                    if (!moaHeores.Contains(moaSet[i].sets[j]))
                    {
                        moaHeores.Add(moaSet[i].sets[j]);
                        // Moaset is a struct, so the changed copy from setcurrentNumber must be
                        // written back into the list; the count stays capped at setNumber.
                        if (moaSet[i].currentNumber < moaSet[i].setNumber)
                        {
                            moaSet[i] = setcurrentNumber(moaSet[i], 1);
                        }
                        updatedCurrnet = true;
                        if (moaSet[i].currentNumber == moaSet[i].setNumber)
                        {
                            // A copy of the completed set is stored, and DeleteMoaHero later finds
                            // it by struct value equality.
                            currentMoaList.Add(moaSet[i]);
                            checkBonus();
                            // The first completed set leaves the index at 0; with the index on the
                            // previous last entry, each later one moves it onto the set just
                            // added.
                            if (currentMoaList.Count > 1)
                            {
                                currentMoaIndex++;
                            }
                        }
                        break;
                    }
                }

            }
        }
    }

    // 몬자경 세트효과 정보 갱신
    public void setMoaBonus(Moaset _moa)
    {
        setName.text = _moa.setName;
        setText(_moa.atk, atk_txt, atk);
        setText(_moa.hp, hp_txt, hp);
        setText(_moa.armor, armor_txt, armor);
        setText(_moa.atkspeed, atkspeed_txt, atkspeed);
        setText(_moa.movespeed, movespeed_txt, movespeed);
        // magicAtk is an int and goes through the int overload, while cooltime uses the float
        // overload; both are multiplied by 100 before the percent sign is added.
        setText(_moa.magicAtk * 100, magic_txt, magic);
        setText(_moa.cooltime * 100, cooltime_txt, cooltime);
    }

    // 몬자경 세트효과 화면 표시
    public void showMoaBonus()
    {
        // setText only turns panels on for nonzero values, so all panels are hidden first or those
        // from the previously shown set would stay visible.
        atk.SetActive(false);
        hp.SetActive(false);
        armor.SetActive(false);
        movespeed.SetActive(false);
        atkspeed.SetActive(false);
        magic.SetActive(false);
        cooltime.SetActive(false);

        setMoaBonus(currentMoaList[currentMoaIndex]);
    }

    // '다음정보' 버튼 클릭
    public void Next()
    {
        if (currentMoaIndex >= (currentMoaList.Count - 1))
        {
            currentMoaIndex = (currentMoaList.Count - 1);
        }
        else
        {
            currentMoaIndex++;
        }
        showMoaBonus();
    }

    // '이전정보' 버튼 클릭
    public void Before()
    {
        if (currentMoaIndex <= 0)
        {
            currentMoaIndex = 0;
        }
        else
        {
            currentMoaIndex--;
        }
        showMoaBonus();
    }

    // '효과' 확인
    public void checkBonus()
    {
        // Starts from the disabled look, so an empty currentMoaList leaves the button greyed out
        // and BonusOn hidden.
        BonusBtn.interactable = false;
        BonusText.color = new Color32(115, 115, 115, 255);
        outline.enabled = false;
        BonusOn.SetActive(false);

        for (int j = 0; j < currentMoaList.Count; j++)
        {
            if (currentMoaList[j].currentNumber == currentMoaList[j].setNumber)
            {
                BonusBtn.interactable = true;
                BonusText.color = new Color32(255, 255, 255, 255);
                outline.enabled = true;
                BonusOn.SetActive(true);
                break;
            }
        }
    }

    // 현시 작원 리스트에서 몬자경 파티원이 있을시 제거
    public void DeleteMoaHero(string heroName)
    {
        for (int i = 0; i < moaSet.Count; i++)
        {
            for (int j = 0; j < moaSet[i].sets.Length; j++)
            {
                // A hero is counted only toward the first set that lists it (see CheckHeroSet), so
                // only that set loses one, and only while the hero is still counted.
                if (heroName.Equals(moaSet[i].sets[j]) && moaHeores.Remove(heroName))
                {
                    // The set is removed before its count drops: the stored copy only equals
                    // moaSet[i] while both still hold the full count, and Remove reports whether
                    // it was a completed set.
                    bool completed = currentMoaList.Remove(moaSet[i]);
                    moaSet[i] = setcurrentNumber(moaSet[i], -1);

                    // Example: two completed sets with the index at 1; removing the second leaves
                    // one set, and the index steps back to 0.
                    if (currentMoaIndex != 0)
                    {
                        if (completed) currentMoaIndex--;
                    }
                    else
                    {
                        currentMoaIndex = 0;
                    }
                    checkBonus();
                    break;
                }
            }
        }
    }

    // 몬자경 수정
    public Moaset setcurrentNumber(Moaset moa, int addNum)
    {
        moa.currentNumber += addNum;
        return moa;
    }

    // 보너스 수치 및 값 갱신
    public void setText(int num, Text txt, GameObject panel)
    {
        // A zero bonus leaves its panel as it was, which showMoaBonus has just hidden.
        if (num != 0)
        {
            panel.SetActive(true);
            txt.text = string.Format("{0}%", num);
        }
    }

    // 보너스 수치 및 값 갱신
    public void setText(float num, Text txt, GameObject panel)
    {
        if (num != 0.0f)
        {
            panel.SetActive(true);
            txt.text = string.Format("{0}%", num);
        }
    }
    // 몬자경 세트 리스트 갱신 (스테이지 파티원정보 갱신후 0.2뒤에 리스트 갱신)
    void setMoaList()
    {
        // Every party slot is checked in turn, and updatedCurrnet is cleared after each so that
        // every slot can count one hero.
        for (int j = 0; j < StageController.instance.partyBtn.Length; j++)
        {
            CheckHeroSet(StageController.instance.partyBtn[j]);
            updatedCurrnet = false;
        }
    }

    // 몬자경
    public struct Moaset
    {
        public string[] sets;
        public string setName;
        public int setNumber;
        public int currentNumber;
        public int atk, hp, magicAtk;
        public float armor, atkspeed, movespeed, cooltime;
        public Moaset(string[] _sets, int _number, string _setname)
        {
            sets = _sets;
            setName = _setname;
            setNumber = _number;
            currentNumber = 0;
            atk = 0;
            hp = 0;
            magicAtk = 0;
            armor = 0;
            atkspeed = 0;
            movespeed = 0;
            cooltime = 0;
        }
        public void setBonus(int _atk, int _hp, int _magic, float _armor, float _atkspeed, float _move, float _cool)
        {
            currentNumber = 0;
            atk = _atk;
            hp = _hp;
            magicAtk = _magic;
            armor = _armor;
            atkspeed = _atkspeed;
            movespeed = _move;
            cooltime = _cool;
        }
    }
}
