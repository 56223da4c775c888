/*
 * Runs one kill-quest panel: it turns a base kill target and reward into the current stage's
 * values, shows progress from a stored kill count, and lets the player claim a stage once the
 * count reaches the target. Each claim advances the stored stage under "game{stage}_{sibling}",
 * grants crystals through GameMapController and refreshes every panel; stored stage 4 completes
 * the quest. Completing a quest also adds to a per-stage tally, and reaching a set count pays a
 * one-time bonus. setQuestText loads the localized strings and must run after monsterId and
 * location are set.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class QuestItemController : MonoBehaviour {
    //퀘스트ID
    public int gameIdx;
    public int siblingIdx;

    // 퀘스트 단계
    public int questLv;
    /// <summary>
    /// Current-stage values, computed by setCnts from xmlCnt and xmlCri.
    /// </summary>
    public int killCnt;
    public int xmlCnt;
    public int cri;     
    public int xmlCri;
    public string prep;
    
    public string questTxt;   //” kill”=> 사냥하기 변경 (게임 맵 임무설명 => 문구출력)
    public string monsterId;         //ID값
    public string monsterName;      //몬스터 이름

    public string location;
    
    public Image questImg; //임무타입 이미지
    public Text questDescribe; // 임무 현황
    public Text questPurpose; // 임무 설명
    public Text questReward; // 보상 크리스탈
    public Text questLocation; //장소

    //완료된 퀘스트 표시
    public GameObject ClearTxt;
    public GameObject ClearBtn;
    //퀘스트 클리어할 떄 효과
    public GameObject ClearEff;

    //언어 세팅
    public string curruntLang;
    public Lang lang;

    void OnDestroy()
    {
        questImg = null;
        questDescribe = null;
        questPurpose = null;
        questReward = null;
        questLocation = null;
        ClearTxt = null;
        ClearBtn = null;
        ClearEff = null;
        lang = null;
    }

    /// <summary>
    /// Claims the current stage: the stored stage goes up by one, and cri, still the reward of the
    /// stage just cleared, is paid before setCnts recomputes it. Example: a stored 1 becomes 2, and
    /// a base target of 10 becomes 20.
    /// </summary>
    public void ClearQuest()
    {
        // The completion indicator is hidden here; setQuestInfo turns it back on if any panel is
        // still claimable.
        QuestController.instance.QuestComplete.SetActive(false);

        prep = string.Format("game{0}_{1}", gameIdx, siblingIdx);
        questLv = ObscuredPrefs.GetInt(prep) + 1;
        ObscuredPrefs.SetInt(prep, questLv);
        
        // Any addCristal coroutine already running is stopped before the new one starts.
        GameMapController.instance.StopCoroutine("addCristal");
        GameMapController.instance.StartCoroutine("addCristal", cri);
        
        MakeEffect("Sound/Gamemap_QuestClear", this.transform.position);
        // Turning the effect off and then on restarts it; setEfftoFalse hides it again after three
        // seconds.
        ClearEff.SetActive(false);
        ClearEff.SetActive(true);
        Invoke("setEfftoFalse", 3);

        // Stage 4 is final: three claims take a quest from stage 1 to stage 4.
        if (questLv >= 4)
        {
            completeQuest();
        }else
        {
            setCnts(questLv);
            setQuestInfo();
        }
        // All panels are refreshed, not just this one, since the completion indicator is shared by
        // the whole list.
        foreach (GameObject quest in QuestController.instance.quests)
        {
            quest.GetComponent<QuestItemController>().setQuestInfo();
        }

        
        
        // The first claim ever also opens the game-map tutorial; setting the flag stops it from
        // opening again.
        if (!ObscuredPrefs.GetBool("tuto_gamemap"))
        {
            TutorialController.instance.showTutoPanel();
            TutorialController.instance.disableBtns(1);
            GameMapController.instance.QuestPanel.SetActive(false);
            ObscuredPrefs.SetBool("tuto_gamemap", true);
        }
    }

    /// <summary>
    /// The target is the base times num factorial and the reward the base times num: num 3 with a
    /// base of 10 kills and 5 crystals gives 60 kills and 15 crystals. num 0 gives the base target
    /// and zero reward.
    /// </summary>
    public void setCnts(int num)
    {
        killCnt = xmlCnt;
        cri = xmlCri;

        for (int i = 1; i <= num; i++)
        {
            killCnt *= i;
        }
        cri *= num;
    }

    public void setEfftoFalse()
    {
        ClearEff.SetActive(false);
    }

    /// <summary>
    /// Greys out the panel and disables claiming. The "_clear" flag makes each quest count only
    /// once toward its stage tally, since this also runs when loadQuests rebuilds a finished panel.
    /// </summary>
    public void completeQuest()
    {
        ClearTxt.SetActive(true);
        ClearBtn.GetComponent<Button>().interactable = false;
        GetComponent<Image>().color = new Color32(80, 80, 80, 255);

        prep = string.Format("game{0}_{1}", gameIdx, siblingIdx);
        string huntclear = string.Format("{0}_clear", prep);

        if (!ObscuredPrefs.GetBool(huntclear))
        {
            ObscuredPrefs.SetBool(huntclear, true);

            int huntcnt = ObscuredPrefs.GetInt(string.Format("huntclear_{0}", gameIdx));
            huntcnt += 1;

            // The thresholds are 14, 20, 20 and 19 completed quests for stages 0 to 3, with
            // bonuses of 100, 200, 300 and 400 crystals. The extra increment moves the tally past
            // its threshold, so the bonus is never paid again.
            switch (gameIdx)
            {
                case 0:
                    if (huntcnt == 14)
                    {
                        huntcnt += 1;

                        GameMapController.instance.message.SetActive(true);
                        GameMapController.instance.huntClearMsg.SetActive(true);

                        // The message is built from the localized template with the stage name and
                        // bonus amount, and messageDisActive hides it after five seconds.
                        Lang sysLang = new Lang("SystemText", ObscuredPrefs.GetString("language"), false);
                        string temp = string.Format(sysLang.getString("huntclear_txt"), sysLang.getString("gamemap_game1"), "100");
                        GameMapController.instance.huntclear.text = temp;

                        GameMapController.instance.StartCoroutine("addCristal", 100);
                        GameMapController.instance.Invoke("messageDisActive", 5);
                        GameMapController.instance.QuestPanel.SetActive(false);
                    }
                    break;
                case 1:
                    if (huntcnt == 20)
                    {
                        huntcnt += 1;

                        GameMapController.instance.message.SetActive(true);
                        GameMapController.instance.huntClearMsg.SetActive(true);

                        Lang sysLang = new Lang("SystemText", ObscuredPrefs.GetString("language"), false);
                        string temp = string.Format(sysLang.getString("huntclear_txt"), sysLang.getString("gamemap_game2"), "200");
                        GameMapController.instance.huntclear.text = temp;

                        GameMapController.instance.StartCoroutine("addCristal", 200);
                        GameMapController.instance.Invoke("messageDisActive", 5);
                        GameMapController.instance.QuestPanel.SetActive(false);
                    }
                    break;
                case 2:
                    if (huntcnt == 20)
                    {
                        huntcnt += 1;

                        GameMapController.instance.message.SetActive(true);
                        GameMapController.instance.huntClearMsg.SetActive(true);

                        Lang sysLang = new Lang("SystemText", ObscuredPrefs.GetString("language"), false);
                        string temp = string.Format(sysLang.getString("huntclear_txt"), sysLang.getString("gamemap_game3"), "300");
                        GameMapController.instance.huntclear.text = temp;

                        GameMapController.instance.StartCoroutine("addCristal", 300);
                        GameMapController.instance.Invoke("messageDisActive", 5);
                        GameMapController.instance.QuestPanel.SetActive(false);
                    }
                    break;
                case 3:
                    if (huntcnt == 19)
                    {
                        huntcnt += 1;

                        GameMapController.instance.message.SetActive(true);
                        GameMapController.instance.huntClearMsg.SetActive(true);

                        Lang sysLang = new Lang("SystemText", ObscuredPrefs.GetString("language"), false);
                        string temp = string.Format(sysLang.getString("huntclear_txt"), sysLang.getString("gamemap_game4"), "400");
                        GameMapController.instance.huntclear.text = temp;

                        GameMapController.instance.StartCoroutine("addCristal", 400);
                        GameMapController.instance.Invoke("messageDisActive", 5);
                        GameMapController.instance.QuestPanel.SetActive(false);
                    }
                    break;
            }

            // The tally is saved inside the flag check, so it changes only when a quest is
            // completed for the first time.
            ObscuredPrefs.SetInt(string.Format("huntclear_{0}", gameIdx), huntcnt);
        }
    }

    public void setQuestInfo()
    {
        //[몬스터 명]+을(를) [소지수량]마리 토벌
        questDescribe.text = string.Format(questTxt, monsterName, killCnt);
        questReward.text = cri.ToString();

        // Kill counts are stored per monster under "{monsterId}_kill", so quests on the same
        // monster share their progress.
        string kill = string.Format("{0}_kill", monsterId);
        int nowKill = ObscuredPrefs.GetInt(kill);
        // Progress is shown capped at the target, and the claim button is enabled only once the
        // target is reached and while the quest is not completed.
        if (nowKill >= killCnt)
        {
            nowKill = killCnt;
            ClearBtn.GetComponent<Button>().interactable = !ClearTxt.activeSelf;

            if (!ClearTxt.activeSelf)
            {
                QuestController.instance.QuestComplete.SetActive(true);
            }
        }
        else
        {
            ClearBtn.GetComponent<Button>().interactable = false;
        }

        string tempText = string.Format("{0}/{1}", nowKill, killCnt);
        questPurpose.text = tempText.ToString();
    }

    /// <summary>
    /// Spawns a resource prefab at pos as a child of this panel and destroys it after one second.
    /// </summary>
    void MakeEffect(string path, Vector3 pos)
    {
        GameObject prefab = Resources.Load(path) as GameObject;
        GameObject effect = Instantiate(prefab);
        effect.transform.position = pos;
        effect.transform.parent = this.transform;
        Destroy(effect, 1);
    }

    /// <summary>
    /// Loads three localized tables for the stored language; the location template is formatted
    /// with location, so location must be set first.
    /// </summary>
    public void setQuestText()
    {
        curruntLang = ObscuredPrefs.GetString("language");
        lang = new Lang("QuestText", curruntLang, false);

        questTxt = lang.getString("monsterKill");

        lang = new Lang("MonsterNameText", curruntLang, false);
        monsterName = lang.getString(monsterId);
        
        lang = new Lang("SystemText", curruntLang, false);
        questLocation.text = string.Format(lang.getString("quest_where"), location);
        
        setQuestInfo();
    }
}
