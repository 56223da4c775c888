/*
 * Holds the Inspector-assigned UI references of the battle screen. These include wave and clear
 * texts, per-hero lists addressed by hero slot index, and the repeat, auto-skill and sleep
 * controls. Other scripts reach them through GameController.instance.myCanvs; for example,
 * AutoSkillController reads autoskillBtn and herosSkill, and DungeonClearController writes
 * heroLevels, goldMount and cristalMount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasControl : MonoBehaviour {

    //웨이브 정보
    public Text round;
    public Text next;
    //웨이브 클리어 정보
    public GameObject timePanel;
    public GameObject[] timeMobImgs;
    public Text timeMsg;
    public Text time;
    public Text mobCount;
    public Text goldMount;
    public Text cristalMount;
    //점령도 정보
    public Text level;
    //히어로 정보
    public List<Text> heroLevels = new List<Text>();
    public List<Image> heroSnaps = new List<Image>();
    public List<Image> heroHp = new List<Image>();
    public List<Image> heroExp = new List<Image>();
    public List<Animator> heroDamaged = new List<Animator>();
    /// <summary>
    /// AutoSkillController reads the button at a hero's index for its first skill and at index + 1
    /// for its second. It treats an inactive button as the end of auto-casting and a disabled one
    /// as not ready.
    /// </summary>
    public List<Button> herosSkill = new List<Button>();
    public List<Image> herosSkill_bg = new List<Image>();
    public List<GameObject> heroSkillEff = new List<GameObject>();
    public List<GameObject> heroSelect_bg = new List<GameObject>();
    public List<Button> heroSelect = new List<Button>();
    //메세지 판넬
    public Transform MessagePanel;

    public Button fucntionBtn; 
    public List<GameObject> repeatOnOff = new List<GameObject>();
    public List<GameObject> autoskillOnOff = new List<GameObject>();
    public Button autoskillBtn;
    public List<GameObject> icemanOnOff = new List<GameObject>();
    public Button repeatBtn;
    public Text adCntTxt;
    public RectTransform heroInfoPanel;
    //vip
    public GameObject isnotVip;
    public Text clearSucces;
    public Text clearFail;

    public GameObject sleepmodePanel;
    /// <summary>
    /// Nulls every reference field except heroInfoPanel. The UI objects themselves stay alive, but
    /// any code reading these fields afterwards gets null.
    /// </summary>
    public void forGC()
    {
        round = null;
        next = null;
        timePanel = null;
        timeMobImgs = null;
        timeMsg = null;
        time = null;
        mobCount = null;
        goldMount = null;
        cristalMount = null;
        level = null;
        heroLevels = null;
        heroSnaps = null;
        heroHp = null;
        heroExp = null;
        heroDamaged = null;
        herosSkill = null;
        herosSkill_bg = null;
        heroSkillEff = null;
        heroSelect_bg = null;
        heroSelect = null;
        MessagePanel = null;
        fucntionBtn = null;
        repeatOnOff = null;
        autoskillOnOff = null;
        autoskillBtn = null;
        icemanOnOff = null;
        repeatBtn = null;
        adCntTxt = null;
        isnotVip = null;
        clearSucces = null;
        clearFail = null;
        sleepmodePanel = null;
    }
}
