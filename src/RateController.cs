/*
 * Shows a localized rate-us popup at start when three conditions hold: the saved review step is
 * within reviewStages, the pref named by that step's entry is true, and the player has not yet
 * rated or declined. Rating or declining sets isreview, so the popup never shows again. "Remind
 * later" moves to the next entry in reviewStages, and past the last entry no popup appears.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RateController : MonoBehaviour
{
    public string appleId;           //You can find this in Your iTunes Connect account
    public string androidAppUrl;     //URL to your app in Google Play
    public string[] reviewStages;

    private string title;
    private string text;
    private string rate;
    private string no;
    private string later;

    private Lang lang;

    void Start()
    {
        if (ObscuredPrefs.GetInt("reivew_stage") < reviewStages.Length)
        {
            if (ObscuredPrefs.GetBool(reviewStages[ObscuredPrefs.GetInt("reivew_stage")]) && !ObscuredPrefs.GetBool("isreview"))
            {
                // Popup texts come from the SystemText table in the saved language.
                lang = new Lang("SystemText", ObscuredPrefs.GetString("language"), false);
                MNRateUsPopup popup = new MNRateUsPopup(lang.getString("review_title"), lang.getString("review_text"), lang.getString("review_rate"), lang.getString("review_no"), lang.getString("review_later"));
                popup.SetAppleId(appleId);
                popup.SetAndroidAppUrl(androidAppUrl);
                popup.AddDeclineListener(() => { ObscuredPrefs.SetBool("isreview", true); });
                popup.AddRemindListener(() => { ObscuredPrefs.SetInt("reivew_stage", ObscuredPrefs.GetInt("reivew_stage") + 1); });
                popup.AddRateUsListener(() => { ObscuredPrefs.SetBool("isreview", true); });
                popup.AddDismissListener(() => { Debug.Log("rate us dialog dismissed :("); });
                popup.Show();
            }
        }
    }
}
