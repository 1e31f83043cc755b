/*
 * Registers the store's product identifiers with the iOS in-app purchase manager, starts the store
 * and turns each completed purchase into an unlock in the game's shop dialogs. A single persistent
 * component calls init once from Awake; init adds every identifier, subscribes the static handlers
 * and then loads the store. Callers start a purchase with buyItem, but nothing is granted on
 * return: the grant happens later, when the manager raises its transaction event and
 * OnTransactionComplete hands the identifier to UnlockProducts. IsInitialized is the shared flag
 * that keeps registration to a single pass and gates ProductDetails.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IosIAP : MonoBehaviour {
	
	// Products ID's
	public const string NoAds_7_Days = "com.elverex.solitairemadness.noads7days";
	public const string NoAds_15_Days = "com.elverex.solitairemadness.noads15days";
	public const string NoAds_30_Days = "com.elverex.solitairemadness.noads30days";

	public const string CardBundleOf_2 = "com.elverex.solitairemadness.cardbundleof2";
	public const string CardBundleOf_3 = "com.elverex.solitairemadness.cardbundleof3";
	public const string CardBundleOf_4 = "com.elverex.solitairemadness.cardbundleof4";

	public const string BackgroundBundleOf_2 = "com.elverex.solitairemadness.bgbundleof2";
	public const string BackgroundBundleOf_3 = "com.elverex.solitairemadness.bgbundleof3";
	public const string BackgroundBundleOf_4 = "com.elverex.solitairemadness.bgbundleof4";

	public const string CardDesign_1 = "com.elverex.solitairemadness.card1";
	public const string CardDesign_2 = "com.elverex.solitairemadness.card2";
	public const string CardDesign_3 = "com.elverex.solitairemadness.card3";
	public const string CardDesign_4 = "com.elverex.solitairemadness.card4";
	public const string CardDesign_5 = "com.elverex.solitairemadness.card5";

	public const string BackgroundDesign_1 = "com.elverex.solitairemadness.bg1";
	public const string BackgroundDesign_2 = "com.elverex.solitairemadness.bg2";
	public const string BackgroundDesign_3 = "com.elverex.solitairemadness.bg3";
	public const string BackgroundDesign_4 = "com.elverex.solitairemadness.bg4";
	public const string BackgroundDesign_5 = "com.elverex.solitairemadness.bg5";
	public const string BackgroundDesign_6 = "com.elverex.solitairemadness.bg6";
	public const string BackgroundDesign_7 = "com.elverex.solitairemadness.bg7";
	public const string BackgroundDesign_8 = "com.elverex.solitairemadness.bg8";
	public const string BackgroundDesign_9 = "com.elverex.solitairemadness.bg9";
	public const string BackgroundDesign_10 = "com.elverex.solitairemadness.bg10";
	public const string BackgroundDesign_11 = "com.elverex.solitairemadness.bg11";
	public const string BackgroundDesign_12 = "com.elverex.solitairemadness.bg12";

	public const string Undomove_5 = "com.elverex.solitairemadness.undo";
	public const string Undomove_10 = "com.elverex.solitairemadness.undo10x";
	public const string Undomove_15 = "com.elverex.solitairemadness.undo15x";

	/// <summary>
	/// The surviving component; Awake uses it to detect and remove duplicate copies.
	/// </summary>
	public static IosIAP instance = null;
	/// <summary>
	/// Static, so it outlives scene changes and also covers direct calls to init that bypass Awake.
	/// </summary>
	public static bool IsInitialized = false;

	private static Action<IOSStoreKitVerificationResponse> verificationCompleteAction;
    private static Action<ISN_Result> storeKitInitCompleteAction;
    private static Action<IOSStoreKitResult> transactionCompleteAction; 
    private static Action<IOSStoreKitRestoreResult> restoreCompleteAction;

	// Empty Dictionary
    private static Dictionary<string, int> itemType;

    // Use this for initialization.
    void Awake () {
        // A second copy, for example one created when the scene that holds it is loaded again,
        // destroys its own GameObject, so init runs only from the first copy.
        if (instance)
		{
			Destroy(gameObject);
		}
		else 
		{
			// Kept across scene loads so the single instance stays alive while the player moves
			// between scenes.
			DontDestroyOnLoad(gameObject);
			instance = this;
			init();
		}
	}

	// Adding Products ID's
	public static void init() {
		// Without this guard a second call would add the identifiers again and subscribe each
		// handler a second time, so one purchase would run UnlockProducts twice.
		if (!IsInitialized) {
			
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (NoAds_7_Days);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (NoAds_15_Days);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (NoAds_30_Days);

			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (CardBundleOf_2);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (CardBundleOf_3);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (CardBundleOf_4);

			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundBundleOf_2);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundBundleOf_3);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundBundleOf_4);

			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (CardDesign_1);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (CardDesign_2);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (CardDesign_3);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (CardDesign_4);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (CardDesign_5);

			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundDesign_1);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundDesign_2);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundDesign_3);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundDesign_4);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundDesign_5);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundDesign_6);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundDesign_7);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundDesign_8);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundDesign_9);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundDesign_10);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundDesign_11);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (BackgroundDesign_12);

			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (Undomove_5);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (Undomove_10);
			ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (Undomove_15);

			// The handlers are subscribed and the flag is set before LoadStore, so the store's
			// initialization and transaction events find them already attached.
			IOSInAppPurchaseManager.OnVerificationComplete += HandleOnVerificationComplete;
			IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
			IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
			IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;
			IsInitialized = true;

			ISN_Singleton<IOSInAppPurchaseManager>.Instance.LoadStore (false);
		}
	}

	/// <summary>
	/// Only starts the purchase; the item is unlocked later, when OnTransactionComplete receives a
	/// Purchased or Restored result for this identifier.
	/// </summary>
	public static void buyItem(string productId) {
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.BuyProduct(productId);
	}

	/// <summary>
	/// Finds the shop dialogs and the shop manager in the loaded scene at the moment the
	/// transaction completes, then calls the one unlock method that matches the identifier's group.
	/// The dialog methods take no argument, so the three card bundles, for example, all run the
	/// same FinallyBuyCardBackBundle call, and which item is granted depends on that dialog's own
	/// state. An identifier that matches no case unlocks nothing.
	/// </summary>
	private static void UnlockProducts(string productIdentifier) {
		PurchaseBackgroundDialog bg_dialog = FindObjectOfType<PurchaseBackgroundDialog>();
       	PurchaseCardBackSet card_dialog = FindObjectOfType<PurchaseCardBackSet>();
       	Theme_Card_back_dialog single_card_dialog = FindObjectOfType<Theme_Card_back_dialog>();
       	Theme_dialog background_dialog = FindObjectOfType<Theme_dialog>();
		ShopManager shopManager = FindObjectOfType<ShopManager>(); 

		switch (productIdentifier) {
		case NoAds_7_Days:
			// No Ads
			shopManager.day_7_ads();
			break;
		case NoAds_15_Days:
			// No Ads
			shopManager.day_15_ads();
			break;
		case NoAds_30_Days:
			// No Ads
			shopManager.day_30_ads();
			break;
		case CardBundleOf_2: 
			// Card Set 2
			card_dialog.FinallyBuyCardBackBundle();
			break;
		case CardBundleOf_3: 
			// Card Set 3
			card_dialog.FinallyBuyCardBackBundle();
			break;
		case CardBundleOf_4: 
			// Card Set 4
			card_dialog.FinallyBuyCardBackBundle();
			break;
		case CardDesign_1: 
			// Single Card Set
			single_card_dialog.finallyBuySingleCardSet();
			break;
		case CardDesign_2: 
			// Single Card Set
			single_card_dialog.finallyBuySingleCardSet();
			break;
		case CardDesign_3: 
			// Single Card Set
			single_card_dialog.finallyBuySingleCardSet();
			break;
		case CardDesign_4: 
			// Single Card Set
			single_card_dialog.finallyBuySingleCardSet();
			break;
		case CardDesign_5: 
			// Single Card Set
			single_card_dialog.finallyBuySingleCardSet();
			break;
		case BackgroundBundleOf_2:
			// Background Set 2
			bg_dialog.FinallyBuyBackgroundBundle();
			break;
		case BackgroundBundleOf_3:
			// Background Set 3
			bg_dialog.FinallyBuyBackgroundBundle();
			break;
		case BackgroundBundleOf_4:
			// Background Set 4
			bg_dialog.FinallyBuyBackgroundBundle();
			break;
		case BackgroundDesign_1:
			// Single Background Set
			background_dialog.finallyBuySingleBackground();
			break;
		case BackgroundDesign_2:
			// Single Background Set
			background_dialog.finallyBuySingleBackground();
			break;
		case BackgroundDesign_3:
			// Single Background Set
			background_dialog.finallyBuySingleBackground();
			break;
		case BackgroundDesign_4:
			// Single Background Set
			background_dialog.finallyBuySingleBackground();
			break;
		case BackgroundDesign_5:
			// Single Background Set
			background_dialog.finallyBuySingleBackground();
			break;
		case BackgroundDesign_6:
			// Single Background Set
			background_dialog.finallyBuySingleBackground();
			break;
		case BackgroundDesign_7:
			// Single Background Set
			background_dialog.finallyBuySingleBackground();
			break;
		case BackgroundDesign_8:
			// Single Background Set
			background_dialog.finallyBuySingleBackground();
			break;
		case BackgroundDesign_9:
			// Single Background Set
			background_dialog.finallyBuySingleBackground();
			break;
		case BackgroundDesign_10:
			// Single Background Set
			background_dialog.finallyBuySingleBackground();
			break;
		case BackgroundDesign_11:
			// Single Background Set
			background_dialog.finallyBuySingleBackground();
			break;
		case BackgroundDesign_12:
			// Single Background Set
			background_dialog.finallyBuySingleBackground();
			break;
		case Undomove_5:
			// 5 Undo Moves
			background_dialog.BuyUndoMove();
			break;
		case Undomove_10:
			// 10 Undo Moves
			background_dialog.BuyUndoMove();
			break;
		case Undomove_15:
			// 15 Undo Moves
			background_dialog.BuyUndoMove();
			break;
		}
	}
	
    // Unlocks the product as per the transaction
    private static void OnTransactionComplete(IOSStoreKitResult result) {
        // Purchased and Restored are the only states that unlock anything; Deferred and Failed
        // fall through doing nothing, so no item is granted while a purchase is pending or after
        // it fails.
        switch (result.State) {
			case InAppPurchaseState.Purchased:
			case InAppPurchaseState.Restored:
				UnlockProducts(result.ProductIdentifier);
				break;
			case InAppPurchaseState.Deferred:
				
				break;
			case InAppPurchaseState.Failed:
				
				break;
        }
	}
	
    private static void OnRestoreComplete(IOSStoreKitRestoreResult res) {
	}
	
	private static void HandleOnVerificationComplete(IOSStoreKitVerificationResponse response) {
	}
	
    // Notification that the store kit initialization has been done; counts the available products
    private static void OnStoreKitInitComplete(ISN_Result result) {
		// A failed initialization is ignored here; only a successful one walks the product list.
		if(result.IsSucceeded) {
			int availableProducts = 0;
			foreach(IOSProductTemplate tpl in ISN_Singleton<IOSInAppPurchaseManager>.instance.Products) {
				if(tpl.IsAvaliable) {
					availableProducts++;
				}
			}
		}
	}

	/// <summary>
	/// Returns null until init has run, so callers must check for null before reading product
	/// details.
	/// </summary>
	public static List<IOSProductTemplate> ProductDetails() {
		if(IsInitialized) {
			return ISN_Singleton<IOSInAppPurchaseManager>.instance.Products;
		} else {
			return null;
		}
	}
}
