/*
 * Fills the end-of-stage dialog with earnings, kill counts and first-clear rewards. The
 * firstClearSetBtns coroutine runs the first-clear sequence: it locks the exit, retry and
 * next-stage buttons, shows the cleared banner after one second, and hides it and unlocks the
 * buttons four seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class PlayDialogController : MonoBehaviour
{
    public Text msg;
    public Text earnGold;
    public Text earnCri;
    public Text earnExp;

    public Text clearGold;
    public Text clearCri;
    public Text normalMob;
    public Text midMob;
    public Text bossMob;

    public GameObject cleared;
    public Button exitBtn;
    public Button againBtn;
    public Button nextStageBtn;

    public void setEarnInfo(long gold, long cri, int exp)
    {
        // Plain ToString with no group separators, unlike the shop totals.
        earnGold.text = gold.ToString();
        earnCri.text = cri.ToString();
        earnExp.text = exp.ToString();
    }

    public void setKilledInfo(int normal, int mid, int boss)
    {
        normalMob.text = normal.ToString();
        midMob.text = mid.ToString();
        bossMob.text = boss.ToString();
    }

    public void setfirstInfo(string gold, string cri)
    {
        // First-clear rewards arrive as ready-made strings and are shown unchanged.
        clearGold.text = gold;
        clearCri.text = cri;
    }

    IEnumerator firstClearSetBtns()
    {
        exitBtn.interactable = false;
        againBtn.interactable = false;
        nextStageBtn.interactable = false;
        yield return new WaitForSeconds(1f);
        cleared.SetActive(true);
        yield return new WaitForSeconds(4f);
        exitBtn.interactable = true;
        againBtn.interactable = true;
        nextStageBtn.interactable = true;
        cleared.SetActive(false);
        // While "tuto_heroes" is false, the tutorial pointer is placed at a fixed world position.
        // The retry and next-stage buttons are locked again, so only exit stays enabled.
        if (!ObscuredPrefs.GetBool("tuto_heroes"))
        {
            TutorialController.instance.pointObj.gameObject.SetActive(true);
            TutorialController.instance.pointObj.transform.position = new Vector3(2.5f, 4, 0);
            againBtn.interactable = false;
            nextStageBtn.interactable = false;
        }
    }
}
