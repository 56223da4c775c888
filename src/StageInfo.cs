/*
 * Marks one stage button as selected, clears the previous one through the shared static
 * beforeSelect, and passes the stage number, parsed from the label setStages wrote, to
 * StageController to update the start button.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageInfo : MonoBehaviour
{
    public static StageInfo beforeSelect;

    public GameObject selected;
    public GameObject normal;
    public GameObject cheif;
    public GameObject boss;
    public Text stageNo;

    public void selectedStage()
    {
        if (beforeSelect)
        {
            beforeSelect.selected.SetActive(false);
			StageController.instance.startStageBtn.SetActive (false);
        }

        selected.SetActive(true);
        beforeSelect = this;

		int stage = int.Parse (stageNo.text);		

		StageController.instance.selectStage = stage;
		if (StageController.instance.onGameHeroes == 0)
		{
			StageController.instance.setNoOneInparty ();
		} 
		else 
		{
			StageController.instance.playBtnText.text = string.Format("STAGE{0} GO ~ !!", stage);
			StageController.instance.startStageBtn.SetActive(true);
		}
		// During the first tutorial with a full party, the tutorial's first button is enabled.
		if (!ObscuredPrefs.GetBool ("tuto_stage") && StageController.instance.onGameHeroes == 4) 
		{
			TutorialController.instance.enableBtns (0);
		}
    }
}
