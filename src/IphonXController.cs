/*
 * On an iPhone flagged as iPhone X, shifts the main canvas panel down 22 units, then 0.05 seconds
 * later moves panels owned by the game and stage controllers. This relies on
 * IphoneResController.instance being set and on its isIphoneX flag having been computed
 * beforehand.
 */
using UnityEngine;
using UnityEngine.UI;

public class IphonXController : MonoBehaviour
{
    public RectTransform canvasPanel;
    // Start is called before the first frame update
    void Start()
    {
        //해상도 확인해서 맞으면 캔버스만 w값으로 돌림.
        if (Application.platform == RuntimePlatform.IPhonePlayer && IphoneResController.instance != null && IphoneResController.instance.isIphoneX) {
            //0 -22 0 0 0 1
            canvasPanel.offsetMax = new Vector2(0, -22);
            // Using the same y for offsetMin and offsetMax moves the rect without resizing it.
            canvasPanel.offsetMin = new Vector2(0, -22);

            // Invoked by name, so renaming setOhterPanel breaks this call.
            Invoke("setOhterPanel", 0.05f);
        }    
    }

    public void setOhterPanel() {

        // Unity's bool check skips a controller that is missing or destroyed.
        if (GameController.instance)
        {
            //0 22 0 0 0 1
            GameController.instance.myCanvs.heroInfoPanel.offsetMax = new Vector2(0, 22);
            GameController.instance.myCanvs.heroInfoPanel.offsetMin = new Vector2(0, 22);
        }

        if (StageController.instance)
        {
            StageController.instance.positionSelect.offsetMax = new Vector2(-46.00962f, -139.2501f);
            StageController.instance.positionSelect.offsetMin = new Vector2(46.89038f, 171.0499f);
        }
    }
}
