/*
 * Starts in-app purchases for no-ads passes, card-back and background bundles, single designs and
 * undo packs, and writes store prices into the shop's buttons. Each public buy method checks
 * `Application.platform`. On Android it calls `AndroidIAP.purchase` and on iPhone it calls
 * `IosIAP.buyItem` with that item's product id. In the Windows editor it calls the matching grant
 * method on a scene object directly, and on any other platform it does nothing. When the component
 * is enabled and the store library for the current platform is already initialized, the price
 * setters walk the store's product list. They copy each known product's localized price onto a
 * `ShopManager` button label or into `Card_Price` and `Background_price`.
 */
using UnityEngine;

public class IAPMethods : MonoBehaviour
{

    public static IAPMethods THIS;
    /// <summary>
    /// These references are looked up again with `FindObjectOfType` at the start of each method
    /// that uses them, so they only hold the most recent lookup. If no such object exists in the
    /// scene the lookup is null, and the editor branch that dereferences it would throw.
    /// </summary>
    PurchaseBackgroundDialog purchaseBackground;
    PurchaseCardBackSet purchaseCardSet;
    Theme_Card_back_dialog cardBack;
    Theme_dialog thDlg;
    ShopManager shop;
    /// <summary>
    /// Assigned once in `Start` and read by the three no-ads methods, so those methods need `Start`
    /// to have run and a `GameController` to exist in the scene.
    /// </summary>
    GameController gmController;

    /// <summary>
    /// Filled only from the first single card design's product entry. The ids for designs 2 to 5
    /// have no case in the price setters, so this one string is the only card-design price kept
    /// here.
    /// </summary>
    public string Card_Price;
    /// <summary>
    /// Filled only from the first single background's product entry. The other background ids are
    /// skipped by the price setters' switch, so they leave this value untouched.
    /// </summary>
    public string Background_price;

    /// <summary>
    /// Unity calls `Start` after the first `OnEnable`, so `gmController` is still unset while
    /// `OnEnable` runs; the price setters called from there do not touch it.
    /// </summary>
    void Start()
    {
        gmController = FindObjectOfType<GameController>();
    }

    /// <summary>
    /// Runs on every enable, so prices are refreshed each time this object is shown again, as long
    /// as the store library reports it is initialized by then.
    /// </summary>
    private void OnEnable()
    {
        
        if (Application.platform == RuntimePlatform.Android )
        {
            // If Android billing has not finished initializing yet, no prices are written here;
            // `SetPricesOfAndroidPackages` is public and can be called again once it has.
            if (AndroidIAP.isInited)
            {
                SetPricesOfAndroidPackages();
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Same guard for the iOS store: prices are only read when the store reports it is
            // initialized.
            if (IosIAP.IsInitialized)
            {
                SetPricesOfIOSPackages();
            }
        }
    }

    #region NoAds Button Methods
    /// <summary>
    /// Seven-day no-ads purchase. On Android and iPhone it first asks the game controller for the
    /// current subscription state and blocks a second purchase; in the Windows editor it grants the
    /// pass straight away without that check.
    /// </summary>
    public void NoAds_7_Day()
    {
        // Looked up before the platform branch even though only the editor branch uses it.
        shop = FindObjectOfType<ShopManager>();

       
        if (Application.platform == RuntimePlatform.Android)
        {
            // `checkPackStatus` is called before `isAdsSubscribe` is read, so the flag checked on
            // the next line is the one left by that call rather than an earlier one.
            gmController.checkPackStatus();
            if (!gmController.isAdsSubscribe)
            {
                AndroidIAP.purchase("com.elverex.solitairemadness.noads7days");
            }
            else
            {
                // The popup comes from a fresh `FindObjectOfType` lookup and is not stored in
                // `thDlg`, so a `Theme_dialog` must be present in the scene or this line throws.
                FindObjectOfType<Theme_dialog>().showPopup("Pack Already Subscribed.");
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            gmController.checkPackStatus();
            if (!gmController.isAdsSubscribe)
            {
                IosIAP.buyItem("com.elverex.solitairemadness.noads7days");
            }
            else
            {
                FindObjectOfType<Theme_dialog>().showPopup("Pack Already Subscribed.");
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // The editor path calls the shop's grant method directly and never reads
            // `isAdsSubscribe`, so repeated clicks in the editor grant the pass again each time.
            shop.day_7_ads();
        }
    }

    /// <summary>
    /// Same flow as the seven-day method, using the fifteen-day product id and the shop's
    /// fifteen-day grant in the editor.
    /// </summary>
    public void NoAds_15_Day()
    {
        shop = FindObjectOfType<ShopManager>();

        
        if (Application.platform == RuntimePlatform.Android)
        {
            gmController.checkPackStatus();
            if (!gmController.isAdsSubscribe)
            {
                AndroidIAP.purchase("com.elverex.solitairemadness.noads15days");
            }
            else
            {
                FindObjectOfType<Theme_dialog>().showPopup("Pack Already Subscribed.");
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            gmController.checkPackStatus();
            if (!gmController.isAdsSubscribe)
            {
                IosIAP.buyItem("com.elverex.solitairemadness.noads15days");
            }
            else
            {
                FindObjectOfType<Theme_dialog>().showPopup("Pack Already Subscribed.");
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            shop.day_15_ads();
        }
    }

    /// <summary>
    /// Same flow as the seven-day method, using the thirty-day product id and the shop's thirty-day
    /// grant in the editor.
    /// </summary>
    public void NoAds_30_Day()
    {
        shop = FindObjectOfType<ShopManager>();

        
        if (Application.platform == RuntimePlatform.Android)
        {
            gmController.checkPackStatus();
            if (!gmController.isAdsSubscribe)
            {
                AndroidIAP.purchase("com.elverex.solitairemadness.noads30days");
            }
            else
            {
                FindObjectOfType<Theme_dialog>().showPopup("Pack Already Subscribed.");
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            gmController.checkPackStatus();
            if (!gmController.isAdsSubscribe)
            {
                IosIAP.buyItem("com.elverex.solitairemadness.noads30days");
            }
            else
            {
                FindObjectOfType<Theme_dialog>().showPopup("Pack Already Subscribed.");
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            shop.day_30_ads();
        }
    }
    #endregion

    #region CardBack Bundle Methods
    /// <summary>
    /// Card-back bundle of two. Unlike the no-ads methods there is no ownership check before the
    /// store call, so repeat purchases are left to the store and the purchase handlers.
    /// </summary>
    public void cardBackBundle_2()
    {
        purchaseCardSet = FindObjectOfType<PurchaseCardBackSet>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.cardbundleof2");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.cardbundleof2");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // `FinallyBuyCardBackBundle` takes no argument and is also called by the three- and
            // four-card bundle methods. The bundle size is therefore not passed from here;
            // whatever it grants depends on `PurchaseCardBackSet`'s own state.
            purchaseCardSet.FinallyBuyCardBackBundle();
        }
    }

    /// <summary>
    /// Three-card bundle: same steps as the two-card bundle with its own product id.
    /// </summary>
    public void cardBackBundle_3()
    {
        purchaseCardSet = FindObjectOfType<PurchaseCardBackSet>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.cardbundleof3");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.cardbundleof3");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            purchaseCardSet.FinallyBuyCardBackBundle();
        }
    }

    /// <summary>
    /// Four-card bundle: same steps as the two-card bundle with its own product id.
    /// </summary>
    public void cardBackBundle_4()
    {
        purchaseCardSet = FindObjectOfType<PurchaseCardBackSet>();
        
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.cardbundleof4");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.cardbundleof4");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            purchaseCardSet.FinallyBuyCardBackBundle();
        }
    }

    #endregion

    #region Background Bundle Methods
    /// <summary>
    /// Background bundle of two, built like the card-back bundles but granted through
    /// `PurchaseBackgroundDialog` in the editor.
    /// </summary>
    public void backgroundBundle_2()
    {
        purchaseBackground = FindObjectOfType<PurchaseBackgroundDialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bgbundleof2");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bgbundleof2");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // The same parameterless grant is shared by the two-, three- and four-background
            // bundles, so the editor cannot tell them apart from this call.
            purchaseBackground.FinallyBuyBackgroundBundle();
        }
    }

    /// <summary>
    /// Three-background bundle: same steps as the two-background bundle with its own product id.
    /// </summary>
    public void backgroundBundle_3()
    {
        purchaseBackground = FindObjectOfType<PurchaseBackgroundDialog>();
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bgbundleof3");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bgbundleof3");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            purchaseBackground.FinallyBuyBackgroundBundle();
        }
    }

    /// <summary>
    /// Four-background bundle: same steps as the two-background bundle with its own product id.
    /// </summary>
    public void backgroundBundle_4()
    {
        purchaseBackground = FindObjectOfType<PurchaseBackgroundDialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bgbundleof4");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bgbundleof4");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            purchaseBackground.FinallyBuyBackgroundBundle();
        }
    }
    #endregion

    #region CardBack Design Methods
    /// <summary>
    /// Single card-back design 1. Each of the five design methods differs only in its product id;
    /// all of them open the store on device and call the same editor grant.
    /// </summary>
    public void cardDesign_1()
    {
        cardBack = FindObjectOfType<Theme_Card_back_dialog>();
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.card1");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.card1");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // `finallyBuySingleCardSet` has no parameter, so which design is granted in the editor
            // is decided inside `Theme_Card_back_dialog`, not by which of the five methods ran.
            cardBack.finallyBuySingleCardSet();
        }
    }

    /// <summary>
    /// Card design 2; same steps as design 1 with the card2 id.
    /// </summary>
    public void cardDesign_2()
    {
        cardBack = FindObjectOfType<Theme_Card_back_dialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.card2");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.card2");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            cardBack.finallyBuySingleCardSet();
        }
    }

    /// <summary>
    /// Card design 3; same steps as design 1 with the card3 id.
    /// </summary>
    public void cardDesign_3()
    {
        cardBack = FindObjectOfType<Theme_Card_back_dialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.card3");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.card3");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            cardBack.finallyBuySingleCardSet();
        }
    }

    /// <summary>
    /// Card design 4; same steps as design 1 with the card4 id.
    /// </summary>
    public void cardDesign_4()
    {
        cardBack = FindObjectOfType<Theme_Card_back_dialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.card4");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.card4");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            cardBack.finallyBuySingleCardSet();
        }
    }

    /// <summary>
    /// Card design 5; same steps as design 1 with the card5 id.
    /// </summary>
    public void cardDesign_5()
    {
        cardBack = FindObjectOfType<Theme_Card_back_dialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.card5");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.card5");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            cardBack.finallyBuySingleCardSet();
        }
    }
    #endregion

    #region Background Design Methods

    /// <summary>
    /// Single background 1. The twelve background methods share this shape and differ only in the
    /// product id passed to the store.
    /// </summary>
    public void background_1()
    {
        thDlg = FindObjectOfType<Theme_dialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bg1");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bg1");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Every background method ends in this same parameterless editor grant, so the chosen
            // background has to be tracked by `Theme_dialog` itself.
            thDlg.finallyBuySingleBackground();
        }
    }

    /// <summary>
    /// Background 2; the numeric suffix of the method matches the numeric suffix of the product id
    /// it sends.
    /// </summary>
    public void background_2()
    {
        thDlg = FindObjectOfType<Theme_dialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bg2");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bg2");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.finallyBuySingleBackground();
        }
    }

    /// <summary>
    /// Background 3; same steps with the bg3 id.
    /// </summary>
    public void background_3()
    {
        thDlg = FindObjectOfType<Theme_dialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bg3");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bg3");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.finallyBuySingleBackground();
        }
    }

    /// <summary>
    /// Background 4; same steps with the bg4 id.
    /// </summary>
    public void background_4()
    {
        thDlg = FindObjectOfType<Theme_dialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bg4");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bg4");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.finallyBuySingleBackground();
        }
    }

    /// <summary>
    /// Background 5; same steps with the bg5 id.
    /// </summary>
    public void background_5()
    {
        thDlg = FindObjectOfType<Theme_dialog>();
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bg5");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bg5");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.finallyBuySingleBackground();
        }
    }

    /// <summary>
    /// Background 6; same steps with the bg6 id.
    /// </summary>
    public void background_6()
    {
        thDlg = FindObjectOfType<Theme_dialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bg6");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bg6");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.finallyBuySingleBackground();
        }
    }

    /// <summary>
    /// Background 7; same steps with the bg7 id.
    /// </summary>
    public void background_7()
    {
        thDlg = FindObjectOfType<Theme_dialog>();
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bg7");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bg7");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.finallyBuySingleBackground();
        }
    }

    /// <summary>
    /// Background 8; same steps with the bg8 id.
    /// </summary>
    public void background_8()
    {
        thDlg = FindObjectOfType<Theme_dialog>();
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bg8");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bg8");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.finallyBuySingleBackground();
        }
    }

    /// <summary>
    /// Background 9; same steps with the bg9 id.
    /// </summary>
    public void background_9()
    {
        thDlg = FindObjectOfType<Theme_dialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bg9");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bg9");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.finallyBuySingleBackground();
        }
    }

    /// <summary>
    /// Background 10; same steps with the bg10 id.
    /// </summary>
    public void background_10()
    {
        thDlg = FindObjectOfType<Theme_dialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bg10");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bg10");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.finallyBuySingleBackground();
        }
    }

    /// <summary>
    /// Background 11; same steps with the bg11 id.
    /// </summary>
    public void background_11()
    {
        thDlg = FindObjectOfType<Theme_dialog>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bg11");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bg11");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.finallyBuySingleBackground();
        }
    }

    /// <summary>
    /// Background 12, the last single background with a buy method here.
    /// </summary>
    public void background_12()
    {
        thDlg = FindObjectOfType<Theme_dialog>();
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.bg12");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.bg12");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.finallyBuySingleBackground();
        }
    }
    #endregion

    #region Undo Methods
    /// <summary>
    /// Smallest undo pack. All three undo methods use `Theme_dialog` in the editor and have no
    /// ownership check, so they can be bought repeatedly.
    /// </summary>
    public void Undo_5()
    {
        thDlg = FindObjectOfType<Theme_dialog>();
        if (Application.platform == RuntimePlatform.Android)
        {
            // This pack's id has no count suffix, unlike the 10x and 15x packs. The price setters
            // map it to undo button index 0.
            AndroidIAP.purchase("com.elverex.solitairemadness.undo");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.undo");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // `BuyUndoMove` takes no count and is shared by all three undo methods, so in the
            // editor the 5, 10 and 15 packs all reach the same call.
            thDlg.BuyUndoMove();
        }
    }

    /// <summary>
    /// Ten-undo pack; price shown on undo button index 1.
    /// </summary>
    public void Undo_10()
    {
        thDlg = FindObjectOfType<Theme_dialog>();
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.undo10x");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.undo10x");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.BuyUndoMove();
        }
    }

    /// <summary>
    /// Fifteen-undo pack; price shown on undo button index 2.
    /// </summary>
    public void Undo_15()
    {
        thDlg = FindObjectOfType<Theme_dialog>();
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidIAP.purchase("com.elverex.solitairemadness.undo15x");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IosIAP.buyItem("com.elverex.solitairemadness.undo15x");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            thDlg.BuyUndoMove();
        }
    }
    #endregion

    #region  SetPrice Methods
    /// <summary>
    /// Copies Android store prices into the shop UI. Each product maps to one fixed slot, for
    /// example the fifteen-day no-ads price goes to `All_NoADS_btn[1]`. If the store reports
    /// "$1.99" for it, that button's first `Text` shows "$1.99".
    /// </summary>
    public void SetPricesOfAndroidPackages()
    {
        // The shop is looked up before the price loop; if it is missing, the first matching
        // product throws when its button array is indexed.
        shop = FindObjectOfType<ShopManager>();

        // Repeats the platform check, so calling this method on any other platform leaves every
        // price unchanged even if it is called directly.
        if (Application.platform == RuntimePlatform.Android)
        {
            // Products missing from the store's list keep whatever label their button already had,
            // since only listed products are visited.
            foreach (GoogleProductTemplate item in AndroidIAP.ProductDetails())
            {
                // Products are matched by SKU string. Any id without a case, such as card designs
                // 2 to 5 or backgrounds 2 to 12, falls through and is ignored.
                switch (item.SKU)
                {
                    case "com.elverex.solitairemadness.noads7days":
                        // Each button array needs at least three elements for indexes 0 to 2.
                        // `GetComponentInChildren` returns the first active `Text` on the button
                        // or its children, so that label is the one overwritten.
                        shop.All_NoADS_btn[0].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.noads15days":
                        shop.All_NoADS_btn[1].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.noads30days":
                        shop.All_NoADS_btn[2].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.cardbundleof2":
                        shop.All_cardBack_buddle[0].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.cardbundleof3":
                        shop.All_cardBack_buddle[1].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.cardbundleof4":
                        shop.All_cardBack_buddle[2].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.bgbundleof2":
                        shop.All_Background_buddle[0].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.bgbundleof3":
                        shop.All_Background_buddle[1].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.bgbundleof4":
                        shop.All_Background_buddle[2].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.card1":
                        // Only the price is stored here; putting it on any design button is left
                        // to code that reads `Card_Price`.
                        Card_Price = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.bg1":
                        // Same for backgrounds: the first background's price is kept for other
                        // code to read.
                        Background_price = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.undo":
                        // Undo slots follow pack size: index 0 for the plain undo id, 1 for 10x, 2
                        // for 15x.
                        shop.All_Undo_btn[0].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.undo10x":
                        shop.All_Undo_btn[1].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.undo15x":
                        shop.All_Undo_btn[2].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                }
            }

        }
    }

    /// <summary>
    /// iOS version of the Android price setter. It writes the same slot for each product id, so
    /// both platforms show the same layout of prices.
    /// </summary>
    public void SetPricesOfIOSPackages()
    {
        shop = FindObjectOfType<ShopManager>();

        // As on Android, the method does nothing unless it runs on an iPhone player.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // iOS product entries are `IOSProductTemplate` objects and are matched by `Id`, where
            // the Android loop uses `SKU`.
            foreach (IOSProductTemplate item in IosIAP.ProductDetails())
            {
                // The cases must stay in step with the Android switch and the buy methods' ids; a
                // typo here silently leaves that button's price label unchanged.
                switch (item.Id)
                {

                    case "com.elverex.solitairemadness.noads7days":
                        shop.All_NoADS_btn[0].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.noads15days":
                        shop.All_NoADS_btn[1].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.noads30days":
                        shop.All_NoADS_btn[2].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.cardbundleof2":
                        shop.All_cardBack_buddle[0].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.cardbundleof3":
                        shop.All_cardBack_buddle[1].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.cardbundleof4":
                        shop.All_cardBack_buddle[2].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.bgbundleof2":
                        shop.All_Background_buddle[0].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.bgbundleof3":
                        shop.All_Background_buddle[1].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.bgbundleof4":
                        shop.All_Background_buddle[2].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.card1":
                        // As on Android, only the first card design's price is kept, in the shared
                        // `Card_Price` field.
                        Card_Price = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.bg1":
                        // As on Android, only the first background's price is kept, in the shared
                        // `Background_price` field.
                        Background_price = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.undo":
                        // Undo pack prices use the same index order as on Android: plain undo,
                        // then 10x, then 15x.
                        shop.All_Undo_btn[0].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.undo10x":
                        shop.All_Undo_btn[1].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                    case "com.elverex.solitairemadness.undo15x":
                        shop.All_Undo_btn[2].GetComponentInChildren<UnityEngine.UI.Text>().text = item.LocalizedPrice;
                        break;
                }
            }
        }
    }
    #endregion
}
