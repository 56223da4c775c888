/*
 * Holds a static reference to the latest instance and an iPhone X flag. setIsIphoneX sets the flag
 * only on an iPhone player with a 1125×2436 screen.
 */
using UnityEngine;

public class IphoneResController : MonoBehaviour
{
    public static IphoneResController instance;

    public bool isIphoneX = false;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }

    public void setIsIphoneX() {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            if (Screen.width == 1125 && Screen.height == 2436) { 
                float ratio = Screen.width / Screen.height;

                if (ratio < 0.5f) { // 아이폰 x확인
                    isIphoneX = true;
                    // Once flagged, this object is kept across scene loads.
                    DontDestroyOnLoad(this.gameObject);
                }
            }
        }
    }
}
