/*
 * Acts as the Unity IAP store listener for eight products: four crystal bundles, one pack of three
 * legend heroes and those three heroes singly. InitializePurchasing registers each product as
 * consumable under the same id on the Apple and Google stores. OnInitialized keeps the controller
 * and extension provider in static fields, which IsInitialized checks before prices or restores
 * are used. ProcessPurchase grants crystals or heroes for each completed purchase, makes the
 * player VIP on the first one, and refreshes IapUiController when that screen exists. Crystal
 * grants go to HeroShopController when it exists and to a saved "lcristal" balance otherwise.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System;

public class Purchaser : IStoreListener
{
    /// <summary>
    /// Static, so every Purchaser sees the controller stored by whichever instance finished
    /// initialization.
    /// </summary>
    private static IStoreController storeController;          
    private static IExtensionProvider extensionProvider;

    /// <summary>
    /// Localized price strings appended in productId1 to productId8 order; IapUiController reads
    /// them by that index.
    /// </summary>
    public List<string> product_price = new List<string>();

    public const string productId1 = "cristal1"; // 크리스탈 1000
    public const string productId2 = "cristal2"; //3000
    public const string productId3 = "cristal3"; //5000
    public const string productId4 = "cristal4";// 10000
    public const string productId5 = "legendpack";
    public const string productId6 = "princess";
    public const string productId7 = "dracolar";
    public const string productId8 = "goliath";

    public IStoreController getStoreInstance()
    {
        return storeController;
    }

    /// <summary>
    /// Does nothing before initialization; afterwards it appends eight prices, so each call adds
    /// another eight entries to the list.
    /// </summary>
    public void setLocalizionPrice()
    {
        if (IsInitialized())
        {
            Product product = storeController.products.WithID(productId1);
            product_price.Add(product.metadata.localizedPriceString);

            Product product1 = storeController.products.WithID(productId2);
            product_price.Add(product1.metadata.localizedPriceString);

            Product product2 = storeController.products.WithID(productId3);
            product_price.Add(product2.metadata.localizedPriceString);

            Product product3 = storeController.products.WithID(productId4);
            product_price.Add(product3.metadata.localizedPriceString);

            Product product4 = storeController.products.WithID(productId5);
            product_price.Add(product4.metadata.localizedPriceString);

            Product product5 = storeController.products.WithID(productId6);
            product_price.Add(product5.metadata.localizedPriceString);

            Product product6 = storeController.products.WithID(productId7);
            product_price.Add(product6.metadata.localizedPriceString);

            Product product7 = storeController.products.WithID(productId8);
            product_price.Add(product7.metadata.localizedPriceString);
        }

    }

    private bool IsInitialized()
    {
        return storeController != null && extensionProvider != null;
    }

    /// <summary>
    /// Returns early once the store is ready. UnityPurchasing.Initialize answers asynchronously
    /// through OnInitialized or OnInitializeFailed, so storeController stays null until then.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var module = StandardPurchasingModule.Instance();

        var builder = ConfigurationBuilder.Instance(module);

        // Each product uses the same id on the Apple App Store and Google Play, and all eight are
        // registered as consumable, including the legend heroes.
        builder.AddProduct(productId1, ProductType.Consumable, new IDs
        {
            {productId1, AppleAppStore.Name },
            {productId1, GooglePlay.Name },

        });

        builder.AddProduct(productId2, ProductType.Consumable, new IDs
        {
            {productId2, AppleAppStore.Name },
            {productId2, GooglePlay.Name },

        });

        builder.AddProduct(productId3, ProductType.Consumable, new IDs
        {
            {productId3, AppleAppStore.Name },
            {productId3, GooglePlay.Name },

        });

        builder.AddProduct(productId4, ProductType.Consumable, new IDs
        {
            {productId4, AppleAppStore.Name },
            {productId4, GooglePlay.Name },
        });

        builder.AddProduct(productId5, ProductType.Consumable, new IDs
        {
            {productId5, AppleAppStore.Name },
            {productId5, GooglePlay.Name },
        });
        builder.AddProduct(productId6, ProductType.Consumable, new IDs
        {
            {productId6, AppleAppStore.Name },
            {productId6, GooglePlay.Name },
        });
        builder.AddProduct(productId7, ProductType.Consumable, new IDs
        {
            {productId7, AppleAppStore.Name },
            {productId7, GooglePlay.Name },
        });
        builder.AddProduct(productId8, ProductType.Consumable, new IDs
        {
            {productId8, AppleAppStore.Name },
            {productId8, GooglePlay.Name },
        });

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Restored Apple transactions are delivered back through ProcessPurchase, and the callback
    /// hides the restore panel whatever the result; on other platforms the panel is hidden at once.
    /// </summary>
    public void RestorePurchase()
    {
        // 점검: 초기화되었는지 확인합니다. 초기화되지 않았다면 복구 불가능
        if (!IsInitialized())
        {
            return;
        }
        //점검: 해당하지 않는 플랫폼에서는 동작하지 않도록 
        // ⇒  유니티의 플랫폼 환경에서 IOS, OSX 을 체크합니다.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
        {
            var apple = extensionProvider.GetExtension<IAppleExtensions>();
            // 점검: 애플 앱스토어의 구매 복구 절차를 진행합니다.
            apple.RestoreTransactions((result) =>
            {
                IapUiController.instance.restorePanel.SetActive(false);
            });
        }
        else
        {
            IapUiController.instance.restorePanel.SetActive(false);
        }
    }



    /// <summary>
    /// Called by Unity IAP when setup succeeds; from then on IsInitialized is true, and prices, buy
    /// buttons and restores can use the store.
    /// </summary>
    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        storeController = sc;
        extensionProvider = ep;

    }

    /// <summary>
    /// Nothing is stored on failure, so both fields stay null and price lookup and restore keep
    /// returning early.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason reason)
    {
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The first purchase of any product only sets isvip and grants no bonus; every later
        // purchase adds 20%. With the dungeon closed, a first cristal1 purchase gives 1000
        // crystals and the next one gives 1200.
        float bonus = 0;

        if (ObscuredPrefs.GetBool("isvip"))
            bonus = 0.2f;
        else
        {
            ObscuredPrefs.SetBool("isvip", true);

            if (IapUiController.instance != null)
                IapUiController.instance.vipPanel.SetActive(true); //혜택 설명X
        }
        // Product ids are compared ordinally; an id that matches none of the eight grants nothing
        // but still gets the VIP update and Complete.
        if (String.Equals(args.purchasedProduct.definition.id, productId1, StringComparison.Ordinal))
        {
            addCrystal(1000, bonus);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId2, StringComparison.Ordinal))
        {

            addCrystal(3000, bonus);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId3, StringComparison.Ordinal))
        {
            addCrystal(5000, bonus);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId4, StringComparison.Ordinal))
        {
            addCrystal(10000, bonus);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId5, StringComparison.Ordinal))
        {

            checkForRestore(productId6);
            checkForRestore(productId7);
            checkForRestore(productId8);

            // The pack grants all three legend heroes, reveals every legend hero object and
            // refreshes which legend buttons stay enabled.
            addLegend(productId6);
            addLegend(productId7);
            addLegend(productId8);
            if (IapUiController.instance != null)
            {
                IapUiController.instance.legendBuyedPanel.SetActive(true);
                for (int i = 0; i < IapUiController.instance.legendHero.Length; i++)
                {
                    IapUiController.instance.legendHero[i].SetActive(true);
                }
                IapUiController.instance.buyedLegendHero();
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId6, StringComparison.Ordinal))
        {
            checkForRestore(productId6);

            // A single hero purchase reveals legendHero slot 0, 1 or 2 for princess, dracolar and
            // goliath respectively.
            addLegend(productId6);
            if (IapUiController.instance != null)
            {
                IapUiController.instance.legendBuyedPanel.SetActive(true);
                IapUiController.instance.legendHero[0].SetActive(true);
                IapUiController.instance.buyedLegendHero();
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId7, StringComparison.Ordinal))
        {
            checkForRestore(productId7);

            addLegend(productId7);
            if (IapUiController.instance != null)
            {
                IapUiController.instance.legendBuyedPanel.SetActive(true);
                IapUiController.instance.legendHero[1].SetActive(true);
                IapUiController.instance.buyedLegendHero();
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId8, StringComparison.Ordinal))
        {
            checkForRestore(productId8);

            addLegend(productId8);
            if (IapUiController.instance != null)
            {
                IapUiController.instance.legendBuyedPanel.SetActive(true);
                IapUiController.instance.legendHero[2].SetActive(true);
                IapUiController.instance.buyedLegendHero();
            }
        }
        // Runs after every purchase so the VIP bonus display appears as soon as isvip is set.
        if (IapUiController.instance != null)
        {
            IapUiController.instance.disableBuyedPanel();
        }

        // Complete tells Unity IAP the purchase is finished, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }
    public void checkForRestore(string _id)
    {
        for (int i = 0; i < HeroShopController.instance.PrefHeroList.Count; i++)
        {
            if (HeroShopController.instance.PrefHeroList[i].id.Equals(_id))
            {
                return;
            }
        }
    }
    /// <summary>
    /// Appends a new Legend hero with no gear to HeroShopController and saves at once. The counter
    /// is pre-incremented, so with herocount 4 the hero gets the key "hero_5" and takeIdx 5.
    /// </summary>
    public void addLegend(string _id)
    {
        MyHeroes.HeroInfo info = new MyHeroes.HeroInfo();
        info.ongame = false;
        info.id = _id;
        info.type = "Legend";
        info.exp = 1560000;
        info.weapon = "0";
        info.shield = "0";
        info.boots = "0";
        info.ring = "0";
        int k = ++HeroShopController.instance.herocount;
        HeroShopController.instance.heroKeys.Add(string.Format("hero_{0}", k));
        info.takeIdx = k;
        HeroShopController.instance.PrefHeroList.Add(info);
        HeroShopController.instance.Save();
    }

    /// <summary>
    /// Dungeon scaling applies only when HeroShopController exists and the dungeon is open: per
    /// starts at 0.25 and gains 5 for each started block of 25 stages. At stage 30 with the 20%
    /// bonus, 1000 becomes 1000 + 10250 = 11250, then 11250 + 2250 = 13500.
    /// </summary>
    public void addCrystal(int cry, float bonus)
    {
        if (HeroShopController.instance != null)
        {
            if (ObscuredPrefs.GetBool("dungeon_open"))
            {
                float stageLv = ObscuredPrefs.GetInt("GameLv5_stage");
                float per = 0.25f;

                while (stageLv > 0)
                {
                    stageLv = stageLv - 25;
                    per = per + 5;
                }
                cry = cry + (int)(cry * per);
            }
            HeroShopController.instance.addCristal(cry + (int)(cry * bonus));
        }
        else
        {
            // Without HeroShopController, the amount plus bonus is added to the saved "lcristal"
            // balance, with no dungeon scaling.
            long local_cry = ObscuredPrefs.GetLong("lcristal");
            ObscuredPrefs.SetLong("lcristal", local_cry + (cry + (int)(cry * bonus)));
        }
    }

        /// <summary>
        /// Failed or cancelled purchases are not handled here, so nothing is granted.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {

    }
}
