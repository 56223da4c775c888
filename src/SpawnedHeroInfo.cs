/*
 * Shows a summoned hero's details: while enabled, the info text's outline color cycles, and
 * setHeroInAltar puts this hero on HeroShopController's altar with a name background for its type
 * and a newly loaded hero model. StageBoxController also enables this component on a max-level
 * label to get the cycling outline.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpawnedHeroInfo : MonoBehaviour
{
    public Image heroImg;
    public Text info;
    public string heroId;
    public string lvName;
    public string type;

    private void OnEnable()
    {
        StartCoroutine("randomColor");
    }

    public void setHeroInAltar()
    {
        if (HeroShopController.instance.summonedHero)
        {
            Destroy(HeroShopController.instance.summonedHero);
        }

        HeroShopController.instance.heroName.text = lvName;
        // Type matching is case-sensitive: "Epic" and "Unique" get their own backgrounds, the side
        // papers show only for Unique, and any other value gets the normal background.
        if (type.Equals("Epic"))
        {
            HeroShopController.instance.heroNameEpicBg.SetActive(true);
            HeroShopController.instance.heroNameNormalBg.SetActive(false);
            HeroShopController.instance.heroNameUniqueBg.SetActive(false);
            HeroShopController.instance.papperLeft.SetActive(false);
            HeroShopController.instance.papperRight.SetActive(false);
        }
        else if (type.Equals("Unique"))
        {
            HeroShopController.instance.heroNameNormalBg.SetActive(false);
            HeroShopController.instance.heroNameEpicBg.SetActive(false);
            HeroShopController.instance.heroNameUniqueBg.SetActive(true);
            HeroShopController.instance.papperLeft.SetActive(true);
            HeroShopController.instance.papperRight.SetActive(true);
        }
        else
        {
            HeroShopController.instance.heroNameNormalBg.SetActive(true);
            HeroShopController.instance.heroNameEpicBg.SetActive(false);
            HeroShopController.instance.heroNameUniqueBg.SetActive(false);
            HeroShopController.instance.papperLeft.SetActive(false);
            HeroShopController.instance.papperRight.SetActive(false);
        }
        if (HeroShopController.instance.summonedHero)
        {
            Destroy(HeroShopController.instance.summonedHero);
        }
        // The model prefab path is built from type and heroId, for example Hero/Epic/{heroId}, and
        // the returned object is kept so that the next call can destroy it.
        HeroShopController.instance.summonedHero = HeroShopController.instance.LoadHeroResources(string.Format("Hero/{0}/{1}", type, heroId), HeroShopController.instance.summonedPoint.position);
    }

    /// <summary>
    /// Loops forever, one step every 0.1 seconds; info needs an Outline component, which is looked
    /// up on each step.
    /// </summary>
    IEnumerator randomColor()
    {
        float i = 0;
        bool r = false;
        bool g = false;
        bool b = true;
        // Starting from red, the b phase adds blue (toward magenta), the r phase removes red
        // (toward blue), and the g phase adds red while removing blue (back to red); green is
        // never changed.
        info.GetComponent<Outline>().effectColor = new Color(1, 0, 0, 1);

        while (true)
        {
            if (b)
            {
                // i grows by 0.1 per step; once it reaches 1, the next phase's flag is set, and
                // that phase's block runs in the same pass.
                if (i >= 1)
                {
                    i = 0;
                    r = true;
                    b = false;
                }

                i += 0.1f;
                info.GetComponent<Outline>().effectColor = info.GetComponent<Outline>().effectColor + new Color(0, 0, 0.1f, 0);
            }
            if (r)
            {
                if (i >= 1)
                {
                    i = 0;
                    g = true;
                    r = false;
                }

                i += 0.1f;
                info.GetComponent<Outline>().effectColor = info.GetComponent<Outline>().effectColor + new Color(-0.1f, 0, 0, 0);
            }
            if (g)
            {
                if (i >= 1)
                {
                    i = 0;
                    b = true;
                    g = false;
                }

                i += 0.1f;
                info.GetComponent<Outline>().effectColor = info.GetComponent<Outline>().effectColor + new Color(0.1f, 0, -0.1f, 0);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
