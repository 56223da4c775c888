/*
 * Drives the crystal and legend-hero shop screen on top of the shared Purchaser. Start wires eight
 * buy buttons to store products by index and scales the shown crystal amounts when the dungeon is
 * open. It then asks the Purchaser for localized prices and, 0.1 seconds later, copies the prices
 * into text fields, applies the VIP display and disables legend offers already owned. The static
 * instance lets Purchaser update this screen after a purchase, and OnDestroy clears it so those
 * updates are skipped once the screen is gone. Owned heroes are read from HeroShopController's
 * PrefHeroList.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class IapUiController : MonoBehaviour
{
    public Text[] product_crys;
    public Text[] product_prices;

    public GameObject[] product_vipPanels;    
    public GameObject[] bonus;
    public GameObject[] legendBlockPanel;

    public Button[] buyBtns;

    public GameObject vipPanel;
    public GameObject legendBuyedPanel;

    public GameObject[] legendHero;
    public GameObject restoreBtn;
    public GameObject restorePanel;

    /// <summary>
    /// Base crystal counts for the four crystal buttons, in the same order as the 1000, 3000, 5000
    /// and 10000 grants in Purchaser.addCrystal; Start may scale them in place.
    /// </summary>
    int[] howCry = { 1000, 3000, 5000, 10000 };
    public static IapUiController instance;

    void Start()
    {
        instance = this;

        // Legend block panels are hidden once the saved stage is 26 or higher.
        if(ObscuredPrefs.GetInt("GameLv5_stage") >= 26)
        {
            for (int i = 0; i < legendBlockPanel.Length; i++)
            {
                legendBlockPanel[i].SetActive(false);
            }
        }

        // Button i buys products.all[i], so the buttons must follow the store's product order.
        // Each lambda looks up the store instance at click time rather than when the listener is
        // added.
        buyBtns[0].onClick.AddListener(() =>
        {
            IapSingletonController.m_singleton.getStoreInstance().
            InitiatePurchase(IapSingletonController.m_singleton.getStoreInstance().products.all[0]);
        });
        buyBtns[1].onClick.AddListener(() =>
        {
            IapSingletonController.m_singleton.getStoreInstance().
             InitiatePurchase(IapSingletonController.m_singleton.getStoreInstance().products.all[1]);
        });
        buyBtns[2].onClick.AddListener(() =>
        {
            IapSingletonController.m_singleton.getStoreInstance().
            InitiatePurchase(IapSingletonController.m_singleton.getStoreInstance().products.all[2]);
        });
        buyBtns[3].onClick.AddListener(() =>
        {
            IapSingletonController.m_singleton.getStoreInstance().
            InitiatePurchase(IapSingletonController.m_singleton.getStoreInstance().products.all[3]);
        });
        buyBtns[4].onClick.AddListener(() =>
        {
            IapSingletonController.m_singleton.getStoreInstance().
            InitiatePurchase(IapSingletonController.m_singleton.getStoreInstance().products.all[4]);
        });
        buyBtns[5].onClick.AddListener(() =>
        {
            IapSingletonController.m_singleton.getStoreInstance().
            InitiatePurchase(IapSingletonController.m_singleton.getStoreInstance().products.all[5]);
        });
        buyBtns[6].onClick.AddListener(() =>
        {
            IapSingletonController.m_singleton.getStoreInstance().
            InitiatePurchase(IapSingletonController.m_singleton.getStoreInstance().products.all[6]);
        });
        buyBtns[7].onClick.AddListener(() =>
        {
            IapSingletonController.m_singleton.getStoreInstance().
            InitiatePurchase(IapSingletonController.m_singleton.getStoreInstance().products.all[7]);
        });
        // Uses the same scaling as Purchaser.addCrystal: per starts at 0.25 and gains 5 for each
        // started block of 25 stages. Stage 30 gives two loop passes and per 10.25, so 1000 is
        // shown as 1000 + 10250 = 11250; stage 0 gives per 0.25 and 1250.
        if(ObscuredPrefs.GetBool("dungeon_open"))
        {
            float stageLv = ObscuredPrefs.GetInt("GameLv5_stage");
            float per = 0.25f;

            while (stageLv > 0)
            {
                stageLv = stageLv - 25;
                per = per + 5;
            }

            for (int i = 0; i < howCry.Length; i++)
            {
                howCry[i] = howCry[i] + (int)(howCry[i] * per);
            }
        }

        // Fills the Purchaser's price list if the store is ready. The delayed calls below run this
        // class's own setLocalizionPrice, disableBuyedPanel and buyedLegendHero by name through
        // Invoke, so those strings must stay in step with the method names.
        IapSingletonController.m_singleton.setLocalizionPrice();
        Invoke("disableBuyedPanel", 0.1f);
        Invoke("setLocalizionPrice", 0.1f);
        Invoke("buyedLegendHero", 0.1f);
    }

    void OnDestroy()
    {
        product_crys = null;
        product_prices = null;
        product_vipPanels = null;
        bonus = null;
        buyBtns = null;
        vipPanel = null;
        // Clearing the static instance makes Purchaser's null checks skip UI work when a purchase
        // arrives after this screen is destroyed.
        instance = null;
    }
    /// <summary>
    /// Once isvip is set, hides the four VIP panels, turns on the bonus markers and shows each
    /// crystal count plus 20%, matching the bonus Purchaser gives on later purchases: 1000 shows as
    /// 1200, or 11250 as 13500 after dungeon scaling.
    /// </summary>
    public void disableBuyedPanel()
    {
        if(ObscuredPrefs.GetBool("isvip")) //VIP 구매시
        {
            product_vipPanels[0].SetActive(false);
            product_vipPanels[1].SetActive(false);
            product_vipPanels[2].SetActive(false);
            product_vipPanels[3].SetActive(false);

            product_crys[0].text = ""+(howCry[0] + (int)(howCry[0] * 0.2f));
            product_crys[1].text = ""+(howCry[1] + (int)(howCry[1] * 0.2f));
            product_crys[2].text = ""+(howCry[2] + (int)(howCry[2] * 0.2f));
            product_crys[3].text = ""+(howCry[3] + (int)(howCry[3] * 0.2f));

            bonus[0].SetActive(true);
            bonus[1].SetActive(true);
            bonus[2].SetActive(true);
            bonus[3].SetActive(true);
        }
    }
    /// <summary>
    /// Copies price strings by index, so the Purchaser list must hold its entries in productId1 to
    /// productId8 order, one per price text.
    /// </summary>
    public void setLocalizionPrice()
    {
        for (int i = 0; i < product_prices.Length; i++)
        {
            product_prices[i].text = IapSingletonController.m_singleton.product_price[i];
        }
    }
    /// <summary>
    /// Button 4 is the pack with all three legend heroes; owning any one of princess, dracolar or
    /// goliath disables the pack and that hero's own button 5, 6 or 7.
    /// </summary>
    public void buyedLegendHero()
    {
        for (int i = 0; i < HeroShopController.instance.PrefHeroList.Count; i++)
        {
            if (HeroShopController.instance.PrefHeroList[i].id.Equals("princess"))
            {
                buyBtns[4].interactable = false;
                buyBtns[5].interactable = false;
            }
            else if (HeroShopController.instance.PrefHeroList[i].id.Equals("dracolar"))
            {
                buyBtns[4].interactable = false;
                buyBtns[6].interactable = false;
            }
            else if (HeroShopController.instance.PrefHeroList[i].id.Equals("goliath"))
            {
                buyBtns[4].interactable = false;
                buyBtns[7].interactable = false;
            }
        }
    }
    /// <summary>
    /// Hides every legend hero object that ProcessPurchase turns on after a legend purchase.
    /// </summary>
    public void legendDisable()
    {
        for (int i = 0; i < instance.legendHero.Length; i++)
        {
            instance.legendHero[i].SetActive(false);
        }
    }
    /// <summary>
    /// Shows the restore panel, then counts which of the three legend heroes are already owned;
    /// checkForRestore hides the panel as soon as one is found. Only when fewer than all three are
    /// owned does it ask the store to restore, and the Purchaser hides the panel when that
    /// finishes.
    /// </summary>
    public void RestoreIOS()
    {
        restorePanel.SetActive(true);

        int totalBuyList = 3;
        int buyedItemCount = 0;

        if (checkForRestore(Purchaser.productId6))
        {
            buyedItemCount++;
        }
        if (checkForRestore(Purchaser.productId7))
        {
            buyedItemCount++;
        }
        if (checkForRestore(Purchaser.productId8))
        {
            buyedItemCount++;
        }
        if(totalBuyList != buyedItemCount)
            IapSingletonController.m_singleton.RestorePurchase();
    }
    /// <summary>
    /// Returns true when a hero with this id is in PrefHeroList, and in that case also hides the
    /// restore panel.
    /// </summary>
    public bool checkForRestore(string _id)
    {
        for (int i = 0; i < HeroShopController.instance.PrefHeroList.Count; i++)
        {
            if (HeroShopController.instance.PrefHeroList[i].id.Equals(_id))
            {
                restorePanel.SetActive(false);
                return true;
            }
        }
        return false;
    }
}
