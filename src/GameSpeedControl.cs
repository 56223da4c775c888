/*
 * Keeps Unity's time scale in step with a stored game speed. Start loads "gamespeed", turning a
 * stored 0 into 1, and setGameSpeed applies it. Speeds 4 and 5 fall back to 1 unless the player is
 * VIP or has the matching unlock flag. The attack display is turned off above speed 3. The
 * matching speed button object is shown, and the final value is saved back.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class GameSpeedControl : MonoBehaviour
{
    public static GameSpeedControl instance;
    public float timeSpeed = 1;
    public GameObject[] gameSpeed;
    
    private void Start()
    {
        instance = this;
        InintSpeed();
    }

    private void OnDestroy() 
    {
        instance = null;
    }

    public void InintSpeed()
    {
        if (ObscuredPrefs.GetInt("gamespeed") == 0)
        {
            ObscuredPrefs.SetInt("gamespeed", 1);
        }
        timeSpeed = ObscuredPrefs.GetInt("gamespeed");
        setGameSpeed();
    }

    public void setTimeSpeed(int speed)
    {
        timeSpeed = speed;
        setGameSpeed();
    }

    public void setGameSpeed()
    {
        // Example: a non-VIP player picks 5 without "ad_speed5", so speed 1 is applied, button 0
        // is shown and 1 is stored. Speeds above 5 are not reset by this check.
        if(timeSpeed >= 4 && !ObscuredPrefs.GetBool("isvip"))
        {
            if(timeSpeed == 4 && !ObscuredPrefs.GetBool("ad_speed4"))
            {
                timeSpeed = 1;
            }else if(timeSpeed == 5 && !ObscuredPrefs.GetBool("ad_speed5"))
            {
                timeSpeed = 1;
            }
        }
        
        if(timeSpeed > 3)
        {
            GameController.instance.atkDisplay = false;
        }else
        {
            // At speed 3 or below, the attack display follows the "attack_hud_on" setting.
            if(ObscuredPrefs.GetBool("attack_hud_on"))
            {
                GameController.instance.atkDisplay = true;
            }else
            {
                GameController.instance.atkDisplay = false;
            }
            
        }
        
        Time.timeScale = timeSpeed;
        // Speed n shows gameSpeed[n - 1] and hides the rest. A speed past the array's length
        // leaves every button object hidden.
        setSpeedBtn((int)timeSpeed - 1);
        ObscuredPrefs.SetInt("gamespeed", (int)timeSpeed);
    }

    public void setSpeedBtn(int idx)
    {
        for(int i = 0; i < gameSpeed.Length; i++)
        {
            if(i == idx)
            {
                gameSpeed[i].SetActive(true);
            }else
            {
                gameSpeed[i].SetActive(false);
            }
        }
    }

    public void setSpeedInteractable(bool isTrue)
    {
        for(int i = 0; i < gameSpeed.Length; i++)
        {
            // Sets the Button component on every speed object, without changing which one is
            // shown.
            gameSpeed[i].GetComponent<Button>().interactable = isTrue;
        }
    }
}
