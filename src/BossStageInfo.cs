/*
 * Shows a boss entry as unlocked or hidden based on the highest floor reached, and lights one
 * extra floor marker for each further 100 floors beyond minStage.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossStageInfo : MonoBehaviour
{
    public Text bossNameTxt;
    public Lang lang;
    public Image bossImg;
    public GameObject[] floors;
    public string bossName;
    public int minStage;

    private void Start()
    {
        int index = StageController.instance.maxFloor;
        if (index >= minStage)
        {
            lang = new Lang("MonsterNameText", StageController.instance.curruntLang, false);
            bossNameTxt.text = lang.getString(bossName);
            floors[0].SetActive(true);
        }
        else
        {
            bossImg.color = new Color32(0, 0, 0, 255);
            bossNameTxt.text = "?";
        }

        // Example: minStage 50 and maxFloor 260 give rem 110, which lights floors[1] and then
        // floors[2] before rem drops to -90; floors.Length also bounds the loop.
        int rem = index - (minStage + 100);
        int i = 1;
        while (rem >= 0 && i < floors.Length)
        {
            floors[i].SetActive(true);
            rem -= 100;
            i++;
        }
    }
}
