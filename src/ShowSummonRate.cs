/*
 * Opens a panel listing summon chances for normal, epic and unique heroes and closes it by itself
 * about two seconds later. The shown chances depend on which of HeroShopController's hero pools
 * are empty. Gold summons cover all three grades, and the other summon covers only epic and
 * unique.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowSummonRate : MonoBehaviour
{
    public GameObject summonRatePanel;
    public Text normalRate;
    public Text epicRate;
    public Text uniqueRate;

    public bool gold;

    int time;

    /// <summary>
    /// The timer starts only when the panel was closed; calling again while it is open resets time
    /// to 0, so the running timer counts again and the panel stays up longer.
    /// </summary>
    public void showRatePanel()
    {
        if (!summonRatePanel.activeSelf)
        {
            StartCoroutine("timer");
        }

        time = 0;
        setSummonRate();
        summonRatePanel.SetActive(true);
    }

    void disableRatePanel()
    {
        summonRatePanel.SetActive(false);
    }

    public void setSummonRate()
    {
        // Checks run in order and later ones overwrite earlier ones, so the two-empty cases win
        // over the one-empty cases. An empty normal pool alone gives 0/90/10; empty normal and
        // epic pools give 0/0/100; with all three empty the last check wins and shows normal at
        // 100%.
        if (gold)
        {
            float normalRateF = 89f;
            float epicRateF = 10f;
            float uniqueRateF = 1f;
            if (HeroShopController.instance.normalHero_dic.Count == 0)
            {
                epicRateF = 90f;
                uniqueRateF = 10f;
                normalRateF = 0;
            }
            if (HeroShopController.instance.epicHero_dic.Count == 0)
            {
                epicRateF = 0f;
                uniqueRateF = 10f;
                normalRateF = 90;
            }
            if (HeroShopController.instance.uniqueHero_dic.Count == 0)
            {
                epicRateF = 10f;
                uniqueRateF = 0f;
                normalRateF = 90;
            }
            if (HeroShopController.instance.normalHero_dic.Count == 0 && HeroShopController.instance.epicHero_dic.Count == 0)
            {
                epicRateF = 0f;
                uniqueRateF = 100f;
                normalRateF = 0;
            }
            if (HeroShopController.instance.uniqueHero_dic.Count == 0 && HeroShopController.instance.normalHero_dic.Count == 0)
            {
                epicRateF = 100f;
                uniqueRateF = 0f;
                normalRateF = 0f;
            }
            if (HeroShopController.instance.uniqueHero_dic.Count == 0 && HeroShopController.instance.epicHero_dic.Count == 0)
            {
                epicRateF = 0f;
                uniqueRateF = 0f;
                normalRateF = 100;
            }
            // "N0" shows a whole number with the current culture's group separators.
            normalRate.text = string.Format("{0}%", normalRateF.ToString("N0"));
            epicRate.text = string.Format("{0}%", epicRateF.ToString("N0"));
            uniqueRate.text = string.Format("{0}%", uniqueRateF.ToString("N0"));
        }
        else
        {
            // When both the epic and unique pools are empty, the unique check runs last and shows
            // epic at 100%.
            float epicRateF = 90f;
            float uniqueRateF = 10f;
            if (HeroShopController.instance.epicHero_dic.Count == 0)
            {
                uniqueRateF = 100;
                epicRateF = 0;
            }
            if (HeroShopController.instance.uniqueHero_dic.Count == 0)
            {
                epicRateF = 100;
                uniqueRateF = 0;
            }
            normalRate.text = "0%";
            epicRate.text = string.Format("{0}%", epicRateF.ToString("N0"));
            uniqueRate.text = string.Format("{0}%", uniqueRateF.ToString("N0"));
        }
    }

    /// <summary>
    /// time goes to 1, waits a second, goes to 2, waits again, then reaches 3 and closes the panel,
    /// about two seconds after the start.
    /// </summary>
    IEnumerator timer()
    {
        while (true)
        {
            time++;
            if (time == 3)
            {
                disableRatePanel();
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }
}
