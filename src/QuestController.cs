/*
 * Builds the quest list for the game map: unlocked stages get enabled buttons, each MonsterKill
 * entry becomes a QuestItemController panel, and a stage filter shows only one stage's panels.
 * Start sets the static instance, unlocks stages up to the clamped game level, builds panels from
 * monsterKillQuests, then selects the stored stage and clears the list. Progress for each quest
 * lives in ObscuredPrefs under "game{stage}_{sibling}", which QuestItemController also reads and
 * advances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class MonsterKill
{
    public int gameIdx;
    public int siblingIdx;
    public string monsterName;
    public int cristal;
    public int killCount;
    public string location;
    public MonsterKill(int idx, int num, string name, int cri, int kill, string st)
    {
        this.gameIdx = idx;
        this.siblingIdx = num;
        this.monsterName = name;
        this.cristal = cri;
        this.killCount = kill;
        this.location = st;
    }
}
public class QuestController : MonoBehaviour
{
    public static QuestController instance;

    public RectTransform QuestContents;

    /// <summary>
    /// Read by loadQuests and cleared at the end of Start, so after Start the panels in quests are
    /// the only record of the entries.
    /// </summary>
    public List<MonsterKill> monsterKillQuests = new List<MonsterKill>();


    public List<GameObject> quests = new List<GameObject>();
    public List<GameObject> gameBtns = new List<GameObject>();
    public List<Image> gameImg = new List<Image>();

    //집중임무 완료
    public GameObject QuestComplete;
    int gameLv;

    void OnDestroy()
    {
        instance = null;
        monsterKillQuests = null;
        quests = null;
        gameBtns = null;
        gameImg = null;
        QuestComplete = null;
    }

    void Start()
    {
        instance = this;
        int stageLv = GameMapController.instance.gameLevel;
        // Levels above 3 are clamped, so at most four stages (0 to 3) are unlocked; gameBtns and
        // gameImg need an entry for each of them.
        if (stageLv >= 4) stageLv = 3;

        for (int i = 0; i <= stageLv; i++)
        {
            XmlLoader.getQuestList(i);
            gameBtns[i].GetComponent<Button>().interactable = true;
            gameImg[i].color = new Color32(255, 255, 255, 255);
        }

        loadQuests();

        gameLv = ObscuredPrefs.GetInt("nowGameLv");
        if (gameLv > 3)
        {
            gameLv = 3;
        }
        // Filters the panels to the stored stage, then fires that button's click so its own
        // listeners run too.
        gameBtnClick(gameLv);
        gameBtns[gameLv].GetComponent<Button>().onClick.Invoke();

        monsterKillQuests.Clear();
    }

    void loadQuests()
    {
        GameObject questItemPanel = Resources.Load("QuestItemPanel") as GameObject;

        for (int i = 0; i < monsterKillQuests.Count; i++)
        {
            string quest = string.Format("game{0}_{1}", monsterKillQuests[i].gameIdx, monsterKillQuests[i].siblingIdx);
            int nowCnt = ObscuredPrefs.GetInt(quest);

            // A missing count (0) is treated as stage 1 and saved, so every quest starts at its
            // first target.
            if (nowCnt == 0)
            {
                nowCnt = 1;
                ObscuredPrefs.SetInt(quest, 1);
            }

            GameObject go = Instantiate(questItemPanel);
            string str = string.Format("MonsterImg/{0}", monsterKillQuests[i].monsterName);

            go.GetComponent<QuestItemController>().monsterId = monsterKillQuests[i].monsterName;
            go.GetComponent<QuestItemController>().gameIdx = monsterKillQuests[i].gameIdx;
            go.GetComponent<QuestItemController>().siblingIdx = monsterKillQuests[i].siblingIdx;

            // 5번째성공시 완료처리 카운트 줄이기 수정
            if (nowCnt == 4)
            {
                go.GetComponent<QuestItemController>().completeQuest();
                nowCnt = 3;
            }
            // Base values must be set before setCnts, and setCnts before setQuestText, since
            // setQuestInfo prints killCnt and cri.
            go.GetComponent<QuestItemController>().xmlCnt = monsterKillQuests[i].killCount;
            go.GetComponent<QuestItemController>().xmlCri = monsterKillQuests[i].cristal;
            go.GetComponent<QuestItemController>().setCnts(nowCnt);
            go.GetComponent<QuestItemController>().location = monsterKillQuests[i].location;
            Image img = Resources.Load<Image>(str);
            go.GetComponent<QuestItemController>().questImg.sprite = img.sprite;

            go.GetComponent<QuestItemController>().setQuestText();
            go.GetComponent<QuestItemController>().setQuestInfo();
            go.transform.SetParent(QuestContents, false);
            go.transform.SetSiblingIndex(monsterKillQuests[i].siblingIdx);
            go.name = monsterKillQuests[i].monsterName;

            quests.Add(go);
        }
    }

    /// <summary>
    /// Shows only the panels whose stage equals num and hides all the rest.
    /// </summary>
    public void gameBtnClick(int num)
    {
        for (int i = 0; i < quests.Count; i++)
        {
            if (quests[i].GetComponent<QuestItemController>().gameIdx.Equals(num))
            {
                quests[i].SetActive(true);
            }
            else
            {
                quests[i].SetActive(false);
            }
        }
    }

}
