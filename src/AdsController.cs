/*
 * Shows a Unity Ads rewarded video and pays out when it finishes. By default the reward is
 * crystals in the hero shop. When ShowReswardedAdForDungeonItem has set isDungeon and whatItem
 * first, the reward is that dungeon item. HandleShowResult is the callback that decides which
 * reward applies. isDungeon ends up false after every outcome, including when no ad is ready.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.UI;

public class AdsController : MonoBehaviour
{
    private const string android_game_id = "YOUR_ANDROID_GAME_ID";
    private const string ios_game_id = "YOUR_IOS_GAME_ID";
    private const string rewarded_video_id = "rewardedVideo";
    /// <summary>
    /// Static flag telling the ad callback whether the reward is a dungeon item or crystals; it is
    /// set before showing and cleared once the ad ends or cannot be shown.
    /// </summary>
    public static bool isDungeon = false;
    
    private ObscuredInt whatItem;
    /// <summary>
    /// cryBonus starts at 40 and is only replaced while "dungeon_open" is set. The new value stays
    /// on this object for later ads.
    /// </summary>
    private ObscuredInt cryBonus = 40;

    void Initialize()
    {
        Advertisement.Initialize(android_game_id);
    }

    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady(rewarded_video_id))
        {
            // The result arrives later through HandleShowResult, so no reward is paid here.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(rewarded_video_id, options);
        }else
        {
            // Clears the flag so a later crystal ad is not treated as a dungeon reward. The
            // message is shown through a coroutine on the shop object.
            isDungeon = false;
            HeroShopController.instance.StartCoroutine("showDialog", "NO MORE AD, TRY LATER :)");
        }
    }

    public void ShowReswardedAdForDungeonItem(int idx)
    {
        AdsController.isDungeon = true;
        whatItem = idx;
        ShowRewardedAd();
    }

    private void HandleShowResult(ShowResult result)
    {
        switch(result)
        {
            case ShowResult.Finished:
                // "adcount" rises on every finished view, whether the reward is crystals or an
                // item.
                int adcnt = ObscuredPrefs.GetInt("adcount");
                ObscuredPrefs.SetInt("adcount", (adcnt + 1));
                if(!isDungeon)
                {
                    if(ObscuredPrefs.GetBool("dungeon_open"))
                    {
                        // Example: maxDungeonFloor 10 gives 50 + 10 * 2 = 70 crystals.
                        cryBonus = 50 + (DungeonItemController.instance.maxDungeonFloor * 2);
                    }
                    HeroShopController.instance.AdBtn.interactable = true;
                    HeroShopController.instance.addCristal(cryBonus);
                }else
                {
                    DungeonItemController.instance.summonItemByAd(whatItem);
                    isDungeon = false;
                }
                
                    
                break;
            case ShowResult.Skipped:
                // Skipped and failed views give no reward; only the dungeon flag is cleared.
                isDungeon = false;
                break;
            case ShowResult.Failed:
                isDungeon = false;
                break;
        }
    }
}
