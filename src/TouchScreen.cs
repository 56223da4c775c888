/*
 * On a touch, it sends the player to the loading scene, which then opens "beginstory" when the
 * stored play count is 1 or "gamemap" otherwise. The load runs as a coroutine on the
 * BeginController.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchScreen : MonoBehaviour, IPointerDownHandler
{
    public BeginController mController;
    public GameObject loading;
    public RectTransform touchScreen;

    public void OnPointerDown(PointerEventData data)
    {
        if (ObscuredPrefs.GetInt("isFirstGame") == 1)
        {
            LoadingController.sceneName = "beginstory";
            mController.StartCoroutine("AsynchronousLoad", "loading");
        }
        else
        {
            LoadingController.sceneName = "gamemap";
            mController.StartCoroutine("AsynchronousLoad", "loading");
            touchScreen.gameObject.SetActive(false);
        }

        // Deactivating itself keeps later touches from starting a second load.
        gameObject.SetActive(false);
    }


    void OnDestroy()
    {
        mController = null;
        loading = null;
        touchScreen = null;
    }


}
