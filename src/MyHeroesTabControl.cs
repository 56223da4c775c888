/*
 * Switches the heroes screen between its skill and item panels and among four equipment scrolls.
 * In each of two tab groups it marks the last pressed button by greying it and turning the
 * previously pressed one back to white. The remembered buttons are static, so OnDestroy clears
 * them along with the instance.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
public class MyHeroesTabControl : MonoBehaviour
{
    public static MyHeroesTabControl instance;//참조성 변수
    public GameObject itemPanel;//아이템 패널(아이템 전체..)
    public GameObject skillPanel;//스킬 패널


    //이하 변수들은 장비, 방패, 신발, 반지 패널로 탭 버튼에 따라 보여준다.
    public GameObject WeaponScroll;
    public GameObject ShieldScroll;
    public GameObject BootsScroll;
    public GameObject RingScroll;

    public static Image beforeTabBtn1;
    public static Image beforeTabBtn2;

    // Use this for initialization
    void Start()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
        itemPanel = null;
        skillPanel = null;

        WeaponScroll = null;
        ShieldScroll = null;
        BootsScroll = null;
        RingScroll = null;
        beforeTabBtn1 = null;
        beforeTabBtn2 = null;
    }

    /// <summary>
    /// Unity's bool check is false for a null or destroyed Image, so the first press only greys the
    /// new button.
    /// </summary>
    public void changeBtnColor1(Image btn)
    {
        if (beforeTabBtn1)
        {
            beforeTabBtn1.color = new Color(1, 1, 1, 1);
        }
        beforeTabBtn1 = btn;
        btn.color = new Color(.5f, .5f, .5f, 1);
    }

    /// <summary>
    /// Index 0 shows skills and 1 shows items. Any other value shows the skill panel without hiding
    /// the item panel.
    /// </summary>
    public void setSkillItemTab(int idx)
    {
        switch (idx)
        {
            case 0:
                skillPanel.SetActive(true);
                itemPanel.SetActive(false);
                break;
            case 1:
                skillPanel.SetActive(false);
                itemPanel.SetActive(true);
                break;
            default:
                skillPanel.SetActive(true);
                break;
        }
    }
    /// <summary>
    /// Same as changeBtnColor1, but for the second group, using its own remembered button.
    /// </summary>
    public void changeBtnColor2(Image btn)
    {
        if (beforeTabBtn2)
        {
            beforeTabBtn2.color = new Color(1, 1, 1, 1);
        }
        beforeTabBtn2 = btn;
        btn.color = new Color(.5f, .5f, .5f, 1);
    }



    /// <summary>
    /// Only the selected scroll stays active. An index outside 0 to 3 activates the weapon scroll
    /// and leaves the others as they were.
    /// </summary>
    public void setTabByButton(int idx)//장비, 방패, 신발, 반지 버튼으로 이루어진 카테고리
    {
        switch (idx)
        {
            case 0:
                WeaponScroll.SetActive(true);
                ShieldScroll.SetActive(false);
                BootsScroll.SetActive(false);
                RingScroll.SetActive(false);
                break;
            case 1:
                WeaponScroll.SetActive(false);
                ShieldScroll.SetActive(true);
                BootsScroll.SetActive(false);
                RingScroll.SetActive(false);
                break;
            case 2:
                WeaponScroll.SetActive(false);
                ShieldScroll.SetActive(false);
                BootsScroll.SetActive(true);
                RingScroll.SetActive(false);
                break;
            case 3:
                WeaponScroll.SetActive(false);
                ShieldScroll.SetActive(false);
                BootsScroll.SetActive(false);
                RingScroll.SetActive(true);
                break;
            default:
                WeaponScroll.SetActive(true);
                break;
        }
    }





}
