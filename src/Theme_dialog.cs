/*
 * Runs a theme shop dialog with three tabs (shop, card backs and backgrounds); each tab button
 * swaps between pressed and unpressed sprites and shows only its own panel. Ownership of each
 * card-back bundle and background is kept in PlayerPrefs as an int flag, 0 for locked and 1 for
 * owned, and Start seeds those flags. The card-back and background panels are rebuilt from
 * Resources prefabs whenever their tab opens, and the number of locked tiles decides how many of
 * the three multi-buy buttons are enabled. Clicking a locked background opens a dialog whose Buy
 * button calls IAPMethods, and finallyBuySingleBackground records the purchase, syncs
 * GameSparkManager and awards the first-purchase achievement. Most click handlers walk the
 * hierarchy up from EventSystem's selected object, so they depend on the prefabs' child order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Events;
using System;

public class Theme_dialog : MonoBehaviour
{
    /// <summary>
    /// Prefab field that no method here reads; showPopup loads its own "Popup" prefab from
    /// Resources instead.
    /// </summary>
    public GameObject Popup;
    public GameObject PurchaseCardSetDialog;
    public GameObject PurchaseBackGroundDialog;
    public GameObject Card_Content;
    public GameObject BackCardBundleContent;
    public GameObject Background_Content;
    public Sprite[] easter;
    public Sprite[] halloween;
    public Sprite[] animals;
    public Sprite[] holiday;
    public Sprite[] hipster;
    public GameObject card_panel;
    public GameObject bg_panel;
    public GameObject shop_panel;
    public Sprite buttonPressedSprite;
    public Sprite buttonNotPressedSprite;
    public Button shop;
    public Button cardback;
    public Button background;
    public TextMeshProUGUI Coins_text;
    /// <summary>
    /// Parallel arrays: index i of lock_bg_sprite and unlock_bg_sprite are the locked and owned
    /// looks of the same background. The lock sprite's name, prefixed with "bg_", is its
    /// PlayerPrefs ownership key.
    /// </summary>
    public Sprite[] unlock_bg_sprite;
    public Sprite[] lock_bg_sprite;
    /// <summary>
    /// Locked-look bundle sprites. Each sprite's name is also the bundle's PlayerPrefs key and the
    /// name of its tile, and unlock_cardBackBundle must line up with it by index.
    /// </summary>
    public Sprite[] cardBackBundle;
    public Sprite[] unlock_cardBackBundle;
    /// <summary>
    /// Set by generateBackCardBundleDialog to the set name ("Easter", "Animals", and so on) of the
    /// last bundle dialog opened.
    /// </summary>
    public string cardParentName;
    MainCanvas main_canvas;
    public Sprite[] newCardBack;
    public Sprite[] newBackgroung;

    /// <summary>
    /// Counts the background tiles drawn as locked during the last generateBackgroundPanel.
    /// setBackgroundBuyButton reads it.
    /// </summary>
    int unlockBackgroundCount;

    /// <summary>
    /// Counts the card-back bundles drawn as locked (flag 0) during the last generateBackCardSet.
    /// SetCardBundleBuyButton reads it.
    /// </summary>
    int unlockCardBackCount;

    /// <summary>
    /// Tiered multi-buy buttons; cb_buy1 needs at least 2 locked bundles, cb_buy2 at least 3 and
    /// cb_buy3 at least 4.
    /// </summary>
    public GameObject cb_buy1;
    public GameObject cb_buy2;
    public GameObject cb_buy3;

    public GameObject bg_buy1;
    public GameObject bg_buy2;
    public GameObject bg_buy3;
    private void Awake()
    {
        // Each array holds every sprite under its Resources folder. Lock_Back_card passes one of
        // them to the bundle dialog to preview the cards in that set.
        easter = Resources.LoadAll<Sprite>("Cards Back/Easter");
        halloween = Resources.LoadAll<Sprite>("Cards Back/Halloween");
        animals = Resources.LoadAll<Sprite>("Cards Back/Animals");
        holiday = Resources.LoadAll<Sprite>("Cards Back/Holiday");
        hipster = Resources.LoadAll<Sprite>("Cards Back/Hipster");
    }

    /// <summary>
    /// Each time the dialog is shown it opens on the shop tab, whichever tab was open last.
    /// </summary>
    void OnEnable()
    {
        shop.image.sprite = buttonPressedSprite;
        cardback.image.sprite = buttonNotPressedSprite;
        background.image.sprite = buttonNotPressedSprite;

        shop_panel.SetActive(true);
        card_panel.SetActive(false);
        bg_panel.SetActive(false);

        // The coin label is only refreshed when a CoinsManager singleton exists; otherwise it
        // keeps its previous text.
        if (CoinsManager._instance != null)
        {
            Coins_text.text = CoinsManager._instance.TotalCoins.ToString();
        }
    }

    void Start()
    {
        //loading back card bundles
        foreach (var item in cardBackBundle)
        {
            // Adds a 0 (locked) flag for each bundle that has none and leaves existing flags
            // alone, so owned bundles stay owned across launches.
            if (!PlayerPrefs.HasKey(item.name))
            {
                PlayerPrefs.SetInt(item.name, 0);
            }
        }
        //loading background bundles
        foreach (var item in lock_bg_sprite)
        {
            if (!PlayerPrefs.HasKey("bg_" + item.name))
            {
                PlayerPrefs.SetInt("bg_" + item.name, 0);
            }
        }

        // Seeds the serialized purchase records from GameSparkManager's dictionaries only when no
        // saved copy exists yet.
        if (!PlayerPrefs.HasKey("CardBack_Purchase"))
        {
            PlayerPrefs.SetString("CardBack_Purchase", GameSparkManager.instance.DictionaryToString(GameSparkManager.instance.Cardback_dict));
        }

        if (!PlayerPrefs.HasKey("Background_Purchase"))
        {
            PlayerPrefs.SetString("Background_Purchase", GameSparkManager.instance.DictionaryToString(GameSparkManager.instance.Background_dict));
        }

        unlockCardBackCount = 0;
        unlockBackgroundCount = 0;
        // main_canvas has to be set before generateBackCardSet and generateBackgroundPanel run,
        // because the background panel's size comes from main_canvas.hint_card.Background_list.
        main_canvas = FindObjectOfType<MainCanvas>();
        generateBackCardSet();
    }

    public void showPopup(string str)
    {
        // Builds a popup showing str. Its second inner child is a button that destroys the popup,
        // so each popup cleans itself up.
        var popup_obj = Instantiate(Resources.Load("Popup") as GameObject);
        if (popup_obj != null)
        {
            // Parents the popup under this dialog, then resets local position and scale so it sits
            // centred at its own size.
            popup_obj.transform.SetParent(this.gameObject.transform);
            popup_obj.GetComponent<RectTransform>().localPosition = Vector3.zero;
            popup_obj.GetComponent<RectTransform>().localScale = Vector3.one;
            popup_obj.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = str;
            popup_obj.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => {
                Destroy(popup_obj);
            });
        }
    }
    
    /// <summary>
    /// Shop tab handler: highlights the shop button and shows only the shop panel.
    /// </summary>
    public void Coin()
    {
        shop.image.sprite = buttonPressedSprite;
        cardback.image.sprite = buttonNotPressedSprite;
        background.image.sprite = buttonNotPressedSprite;

        card_panel.SetActive(false);
        bg_panel.SetActive(false);
        shop_panel.SetActive(true);
    }
    
    /// <summary>
    /// Card-back tab handler. It rebuilds the bundle tiles before setting the buy buttons, because
    /// the rebuild is what recounts unlockCardBackCount.
    /// </summary>
    public void Cards()
    {
        unlockCardBackCount = 0;

        shop.image.sprite = buttonNotPressedSprite;
        cardback.image.sprite = buttonPressedSprite;
        background.image.sprite = buttonNotPressedSprite;
        
        card_panel.SetActive(true);
        bg_panel.SetActive(false);
        shop_panel.SetActive(false);

        generateBackCardSet();
        SetCardBundleBuyButton();
    }

    /// <summary>
    /// Example: with 5 bundles of which 3 are still locked, count is 3, so cb_buy1 and cb_buy2
    /// become clickable and cb_buy3 stays off. A count of 0 or 1 leaves all three disabled.
    /// </summary>
    public void SetCardBundleBuyButton()
    {
        cb_buy1.GetComponent<Button>().interactable  = false;
        cb_buy2.GetComponent<Button>().interactable = false;
        cb_buy3.GetComponent<Button>().interactable = false;
        if(unlockCardBackCount == 2)
        {
            cb_buy1.GetComponent<Button>().interactable = true;
        }
        else if(unlockCardBackCount == 3)
        {
            cb_buy1.GetComponent<Button>().interactable = true;
            cb_buy2.GetComponent<Button>().interactable = true;
        }
        else if(unlockCardBackCount >= 4)
        {
            cb_buy1.GetComponent<Button>().interactable = true;
            cb_buy2.GetComponent<Button>().interactable = true;
            cb_buy3.GetComponent<Button>().interactable = true;
        }
    }
    /// <summary>
    /// Background tab handler, the counterpart of Cards. generateBackgroundPanel must run first so
    /// that unlockBackgroundCount is current.
    /// </summary>
    public void Background()
    {
        unlockBackgroundCount = 0;

        shop.image.sprite = buttonNotPressedSprite;
        cardback.image.sprite = buttonNotPressedSprite;
        background.image.sprite = buttonPressedSprite;
        
        card_panel.SetActive(false);
        bg_panel.SetActive(true);
        shop_panel.SetActive(false);

        generateBackgroundPanel();
        setBackgroundBuyButton();
    }

    /// <summary>
    /// Same tiering as SetCardBundleBuyButton: 2 locked backgrounds enable one button, 3 enable
    /// two, and 4 or more enable all three.
    /// </summary>
    public void setBackgroundBuyButton()
    {
        bg_buy1.GetComponent<Button>().interactable = false;
        bg_buy2.GetComponent<Button>().interactable = false;
        bg_buy3.GetComponent<Button>().interactable = false;
        if (unlockBackgroundCount == 2)
        {
            bg_buy1.GetComponent<Button>().interactable = true;
        }
        else if (unlockBackgroundCount == 3)
        {
            bg_buy1.GetComponent<Button>().interactable = true;
            bg_buy2.GetComponent<Button>().interactable = true;
        }
        else if (unlockBackgroundCount >= 4)
        {
            bg_buy1.GetComponent<Button>().interactable = true;
            bg_buy2.GetComponent<Button>().interactable = true;
            bg_buy3.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Rebuilds one tile per entry in main_canvas.hint_card.Background_list. The tile at index i
    /// uses lock_bg_sprite[i] and unlock_bg_sprite[i], so both arrays need at least that many
    /// entries.
    /// </summary>
    public void generateBackgroundPanel()
    {
        unlockBackgroundCount = 0;
        // Destroy is deferred to the end of the frame, so the old tiles stay in the hierarchy
        // while the new ones are added after them in the same frame.
        Delete_BackgroundContent();
        if (Background_Content != null)
        {
            for (int i = 0; i < main_canvas.hint_card.Background_list.Count; i++)
            {
                var card_obj = Instantiate(Resources.Load("Background")) as GameObject;
                if (card_obj != null)
                {
                    card_obj.transform.SetParent(Background_Content.transform);
                    card_obj.GetComponentInChildren<Image>().preserveAspect = true;
                    card_obj.GetComponent<RectTransform>().localPosition = Vector3.zero;
                    card_obj.GetComponent<RectTransform>().localScale = Vector3.one;
                    card_obj.name = "background";
                    // The flag is read by the lock sprite's name even for owned backgrounds,
                    // because the "bg_" keys are built from lock_bg_sprite names.
                    if (PlayerPrefs.GetInt("bg_" + lock_bg_sprite[i].name) == 1)
                    {
                        // The stored "Background" value is the index of the chosen background.
                        // Child 1 of the matching tile is its check mark.
                        if (PlayerPrefs.HasKey("Background") && i == PlayerPrefs.GetInt("Background"))
                        {
                            card_obj.transform.GetChild(1).gameObject.SetActive(true);
                        }
                        card_obj.transform.GetChild(0).GetComponent<Image>().sprite = unlock_bg_sprite[i];
                        card_obj.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(card_obj.GetComponent<Card_back>().Set_BackgroundCheckedMark);
                    }
                    else
                    {
                        // Locked tiles are counted here and get a click handler that opens the buy
                        // dialog instead of selecting the background.
                        unlockBackgroundCount++;
                        card_obj.transform.GetChild(0).GetComponent<Image>().sprite = lock_bg_sprite[i];
                        card_obj.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(clickToOpenBackgroundBuyDialog);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Opens the buy dialog for the locked tile that was just clicked. The tile's image sprite is
    /// read from the currently selected UI object and is used both as the dialog's name and as its
    /// preview.
    /// </summary>
    private void clickToOpenBackgroundBuyDialog()
    {
        var iapObj = FindObjectOfType<IAPMethods>();
        GameObject curObj = EventSystem.current.currentSelectedGameObject;
        Sprite sprite = curObj.GetComponent<Image>().sprite;

        var dlg = Instantiate(Resources.Load("Theme_Backgroung")) as GameObject;
        if (dlg != null)
        {
            dlg.transform.SetParent(this.gameObject.transform);
            dlg.GetComponent<RectTransform>().localPosition = Vector3.zero;
            dlg.GetComponent<RectTransform>().localScale = Vector3.one;
            dlg.name = sprite.name;
            // The price text from IAPMethods is applied only on Android and iOS; on other
            // platforms the button keeps its prefab text.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                dlg.transform.GetChild(1).GetChild(1).GetComponent<Button>().GetComponentInChildren<Text>().text = iapObj.Background_price;
            }

            // Dialog layout: child 0 is a full backdrop that closes the dialog, and child 1 is the
            // panel holding the preview (0), Buy (1) and Close (2).
            dlg.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = sprite;
            dlg.transform.GetChild(1).GetChild(2).GetComponent<Button>().onClick.AddListener(() => {
                Destroy(dlg);
            });
            dlg.transform.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(() => {
                buySingleBackground();
            });
            dlg.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => {
                Destroy(dlg);
            });
        }
    }

    /// <summary>
    /// Called from the dialog's Buy button. The button's parent's first child is the preview image,
    /// and its sprite is compared by reference with lock_bg_sprite to pick the store call. Example:
    /// a preview showing lock_bg_sprite[3] calls background_4. A sprite matching none of the first
    /// 12 entries triggers no call.
    /// </summary>
    public void buySingleBackground()
    {
        var iapObj = FindObjectOfType<IAPMethods>();
        GameObject curObj = EventSystem.current.currentSelectedGameObject;
        Sprite upperLayer = curObj.transform.parent.GetChild(0).GetComponent<Image>().sprite;

        if (upperLayer == lock_bg_sprite[0])
        {
            iapObj.background_1();
        }
        else if (upperLayer == lock_bg_sprite[1])
        {
            iapObj.background_2();
        }
        else if (upperLayer == lock_bg_sprite[2])
        {
            iapObj.background_3();
        }
        else if (upperLayer == lock_bg_sprite[3])
        {
            iapObj.background_4();
        }
        else if (upperLayer == lock_bg_sprite[4])
        {
            iapObj.background_5();
        }
        else if (upperLayer == lock_bg_sprite[5])
        {
            iapObj.background_6();
        }
        else if (upperLayer == lock_bg_sprite[6])
        {
            iapObj.background_7();
        }
        else if (upperLayer == lock_bg_sprite[7])
        {
            iapObj.background_8();
        }
        else if (upperLayer == lock_bg_sprite[8])
        {
            iapObj.background_9();
        }
        else if (upperLayer == lock_bg_sprite[9])
        {
            iapObj.background_10();
        }
        else if (upperLayer == lock_bg_sprite[10])
        {
            iapObj.background_11();
        }
        else if (upperLayer == lock_bg_sprite[11])
        {
            iapObj.background_12();
        }
    }

    /// <summary>
    /// Completes a background purchase. The selected button's grandparent is taken as the dialog
    /// root, so the button must sit two levels under it, as Buy does in the layout above.
    /// </summary>
    public void finallyBuySingleBackground()
    {
        GameObject curObj = EventSystem.current.currentSelectedGameObject;
        GameObject dlg = curObj.transform.parent.parent.gameObject;

        Sprite sprite = dlg.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite;
        Image image = dlg.transform.GetChild(1).GetChild(0).GetComponent<Image>();

        // Marks the background as owned under the same "bg_" key that Start seeded and
        // generateBackgroundPanel reads.
        PlayerPrefs.SetInt("bg_" + sprite.name, 1);

        // The dictionary entry is added only if it is missing, so buying the same background again
        // creates no duplicate key. The whole dictionary is then re-serialized to PlayerPrefs and
        // sent to GameSparkManager.
        if (!GameSparkManager.instance.Background_dict.ContainsKey(sprite.name))
        {
            GameSparkManager.instance.Background_dict.Add(sprite.name, "1");
        }
        PlayerPrefs.SetString("Background_Purchase", GameSparkManager.instance.DictionaryToString(GameSparkManager.instance.Background_dict));
        GameSparkManager.instance.SetPlayDaysData(GameSparkManager.instance.Background_dict, "Background");
        // Swaps the preview to the owned look by finding the locked sprite's index in
        // lock_bg_sprite and taking the same index from unlock_bg_sprite.
        image.sprite = (Sprite)unlock_bg_sprite.GetValue(Array.IndexOf(lock_bg_sprite, sprite));
        generateBackgroundPanel();
        showPopup("Success");
        //make purcase first archievement
        if (PlayerPrefs.GetInt("firstPurchase") == 0)
        {
            GameSparkManager.instance.SetOtherAchievemntsData(1, "firstPurchase");
            StartCoroutine(FindObjectOfType<SetMove_Score_Time>().achievementNotifcationPnale("Make First Purchase", (GameObject.Find("AchievementNotificationPanel") == null) ? 0 : 3));
        }
        PlayerPrefs.SetInt("firstPurchase", 1);
        Destroy(dlg);
    }

    /// <summary>
    /// Adds purchased undo moves. The pack size comes from the name of the selected button's
    /// parent: a name containing "Undo_5" adds 5, "Undo_10" adds 10 and "Undo_15" adds 15.
    /// </summary>
    public void BuyUndoMove()
    {
        Debug.Log("buy" + main_canvas.undo_card.undo_Purchcount);
        GameObject curObj = EventSystem.current.currentSelectedGameObject;
        GameObject upperLayer = curObj.transform.parent.gameObject;

        if (upperLayer.name.Contains("Undo_5"))
        {
            main_canvas.undo_card.undo_Purchcount = main_canvas.undo_card.undo_Purchcount + 5;
        }
        else if (upperLayer.name.Contains("Undo_10"))
        {
            main_canvas.undo_card.undo_Purchcount = main_canvas.undo_card.undo_Purchcount + 10;
        }
        else if (upperLayer.name.Contains("Undo_15"))
        {
            main_canvas.undo_card.undo_Purchcount = main_canvas.undo_card.undo_Purchcount + 15;
        }
        // Example: with 3 purchased undos and a game counter of 0, buying Undo_10 makes
        // undo_Purchcount 13, and the game counter is set to 13 as well. A nonzero game counter is
        // left alone here.
        if (main_canvas.undo_card.undo_GameCounter == 0)
        {
            main_canvas.undo_card.undo_GameCounter = main_canvas.undo_card.undo_Purchcount;
        }
        showPopup("Success");
        // The total is saved and then read back from PlayerPrefs before it is sent to
        // GameSparkManager as the "UndoCounter" achievement value.
        PlayerPrefs.SetInt("UndoCounter", main_canvas.undo_card.undo_Purchcount);
        GameSparkManager.instance.SetOtherAchievemntsData(PlayerPrefs.GetInt("UndoCounter"), "UndoCounter");
        //make purcase first archievement
        if (PlayerPrefs.GetInt("firstPurchase") == 0)
        {
            GameSparkManager.instance.SetOtherAchievemntsData(1, "firstPurchase");
            StartCoroutine(FindObjectOfType<SetMove_Score_Time>().achievementNotifcationPnale("Make First Purchase", (GameObject.Find("AchievementNotificationPanel") == null) ? 0 : 3));
        }
        PlayerPrefs.SetInt("firstPurchase", 1);
        // During a started game in which the purchase button is in use, that button is replaced by
        // the undo counter, which shows the new total, and the game counter is brought up to it.
        if (main_canvas.IsGameStarted && main_canvas.undo_card.usedpurchse)
        {
            main_canvas.undo_card.undo_purchase.SetActive(false);
            main_canvas.undo_card.undoCounter.SetActive(true);
            main_canvas.undo_card.undoCounter.GetComponentInChildren<TextMeshProUGUI>().text = main_canvas.undo_card.undo_Purchcount.ToString();
            main_canvas.undo_card.undo_GameCounter = main_canvas.undo_card.undo_Purchcount;
        }
    }

    /// <summary>
    /// Rebuilds one tile per cardBackBundle entry. Each tile is named after its bundle sprite, so
    /// Lock_Back_card can read the bundle's PlayerPrefs key from the tile's name.
    /// </summary>
    public void generateBackCardSet()
    {
        unlockCardBackCount = 0;
        if (BackCardBundleContent != null && BackCardBundleContent.transform.childCount > 0)
        {
            for (int i = 0; i < BackCardBundleContent.transform.childCount; i++)
            {
                if (BackCardBundleContent.transform.GetChild(i) != null)
                {
                    // Destroy is deferred, so childCount does not shrink during the loop and every
                    // index stays valid.
                    Destroy(BackCardBundleContent.transform.GetChild(i).gameObject);
                }
            }
        }
        for (int i = 0; i < cardBackBundle.Length; i++)
        {
            var card_obj = Instantiate(Resources.Load("CardBackBundle")) as GameObject;
            if (card_obj != null)
            {
                card_obj.transform.SetParent(BackCardBundleContent.transform);
                card_obj.GetComponent<RectTransform>().localPosition = Vector3.zero;
                card_obj.GetComponent<RectTransform>().localScale = Vector3.one;
                card_obj.name = cardBackBundle[i].name;
                card_obj.GetComponentInChildren<Button>().onClick.AddListener(() => {
                    Lock_Back_card();
                });
                // A flag of 0 means locked: the tile shows the bundle's locked sprite and adds to
                // unlockCardBackCount. Any other value shows unlock_cardBackBundle[i].
                if (PlayerPrefs.GetInt(cardBackBundle[i].name) == 0)
                {
                    unlockCardBackCount++;
                    card_obj.GetComponentInChildren<Image>().sprite = cardBackBundle[i];
                }
                else
                {
                    card_obj.GetComponentInChildren<Image>().sprite = unlock_cardBackBundle[i];
                }
            }

        }
    }

    /// <summary>
    /// The set is chosen by a substring of the clicked sprite's name, tested in order: Easter,
    /// Halloween, Animal, Holiday, Hipster. A sprite that contains none of them opens no dialog.
    /// </summary>
    public void Lock_Back_card()
    {
        GameObject curObj = EventSystem.current.currentSelectedGameObject;
        Sprite sprite = curObj.GetComponent<Image>().sprite;

        if (sprite.name.Contains("Easter"))
        {
            generateBackCardBundleDialog(sprite, this.easter, curObj.transform.parent.name, "Easter");
        }
        else if (sprite.name.Contains("Halloween"))
        {
            generateBackCardBundleDialog(sprite, this.halloween, curObj.transform.parent.name, "Halloween");
        }
        else if (sprite.name.Contains("Animal"))
        {
            generateBackCardBundleDialog(sprite, this.animals, curObj.transform.parent.name, "Animals");
        }
        else if (sprite.name.Contains("Holiday"))
        {
            generateBackCardBundleDialog(sprite, this.holiday, curObj.transform.parent.name, "Holiday");
        }
        else if (sprite.name.Contains("Hipster"))
        {
            generateBackCardBundleDialog(sprite, this.hipster, curObj.transform.parent.name, "Hipster");
        }
    }

    /// <summary>
    /// bundleName is the tile's name and therefore the bundle's PlayerPrefs key. cardParentName_ is
    /// the set name, which becomes both the dialog's name and the cardParentName field.
    /// </summary>
    private void generateBackCardBundleDialog(Sprite sprite, Sprite[] setObject, string bundleName, string cardParentName_)
    {
        var iapObj = FindObjectOfType<IAPMethods>();
        var dlg = Instantiate(Resources.Load("Theme_card_back") as GameObject);
        if (dlg != null)
        {
            dlg.name = cardParentName_;
            dlg.transform.SetParent(this.gameObject.transform);
            cardParentName = cardParentName_;
            dlg.GetComponent<Theme_Card_back_dialog>().selected.sprite = sprite;
            dlg.GetComponent<Theme_Card_back_dialog>().obj_name = sprite.name;
            // Hands the set's sprites and the bundle key to the dialog component, which builds its
            // own preview items from them.
            dlg.GetComponent<Theme_Card_back_dialog>().generateBundleObjects(setObject, bundleName);
            dlg.GetComponent<RectTransform>().localPosition = Vector3.zero;
            dlg.GetComponent<RectTransform>().localScale = Vector3.one;
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                dlg.transform.Find("background").Find("Buy").GetComponentInChildren<Text>().text = iapObj.Card_Price;
            }
            // An owned bundle (flag 1) hides the Buy button, so the dialog only previews the set.
            if (PlayerPrefs.GetInt(bundleName) == 1)//if bought, we diable purchase button
            {
                dlg.transform.Find("background").Find("Buy").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens the multi-bundle purchase dialog under this object's second child. setNum is passed
    /// through as bundleCount for PurchaseCardBackSet to use.
    /// </summary>
    public void purchaseCardSet(int setNum)
    {
        var dlg = Instantiate(PurchaseCardSetDialog);
        if (dlg != null)
        {
            dlg.transform.SetParent(this.gameObject.transform.GetChild(1));
            dlg.name = "CardSetPurchase";
            dlg.GetComponent<RectTransform>().localPosition = Vector3.zero;
            dlg.GetComponent<RectTransform>().localScale = Vector3.one;
            dlg.GetComponent<PurchaseCardBackSet>().bundleCount = setNum;
        }
    }

    /// <summary>
    /// Background counterpart of purchaseCardSet; bgNum is passed through as
    /// PurchaseBackgroundDialog's bundleCount.
    /// </summary>
    public void purchaseBackground(int bgNum)
    {
        var dlg = Instantiate(PurchaseBackGroundDialog);
        if (dlg != null)
        {
            dlg.transform.SetParent(this.gameObject.transform.GetChild(1));
            dlg.name = "BackGroundPurchase";
            dlg.GetComponent<RectTransform>().localPosition = Vector3.zero;
            dlg.GetComponent<RectTransform>().localScale = Vector3.one;
            dlg.GetComponent<PurchaseBackgroundDialog>().bundleCount = bgNum;
        }
    }

    /// <summary>
    /// Clears the background tiles. Destroy is deferred, so the children are only removed at the
    /// end of the frame.
    /// </summary>
    public void Delete_BackgroundContent()
    {
        if (Background_Content != null && Background_Content.transform.childCount > 0)
        {
            for (int i = 0; i < Background_Content.transform.childCount; i++)
            {
                if (Background_Content.transform.GetChild(i) != null)
                {
                    Destroy(Background_Content.transform.GetChild(i).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Hides every background tile's check mark (child 1), for example before another background is
    /// marked as chosen.
    /// </summary>
    public void disable_BackChecked()
    {
        for (int i = 0; i < Background_Content.transform.childCount; i++)
        {
            if (Background_Content.transform.GetChild(i) != null && Background_Content.transform.GetChild(i).GetChild(1).gameObject.activeSelf)
            {
                Background_Content.transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Re-skins face-down cards with main_canvas.Back_card. In each tableau, every card that has a
    /// child gets that child's first-child image replaced.
    /// </summary>
    public void setSelectedCardBackground()
    {
        if (main_canvas.tableus_list != null)
        {
            for (int i = 0; i < main_canvas.tableus_list.Count; i++)
            {
                if (main_canvas.tableus_list[i] != null && main_canvas.tableus_list[i].transform.childCount > 0)
                {
                    for (int j = 0; j < main_canvas.tableus_list[i].transform.childCount; j++)
                    {
                        if (main_canvas.tableus_list[i].transform.GetChild(j).transform.childCount>0)
                            main_canvas.tableus_list[i].transform.GetChild(j).GetChild(0).GetComponent<Image>().sprite = main_canvas.Back_card;
                    }
                }
            }
        }
        // On the stock pile only the last child of Stock_card's first child, the top card, gets
        // the new back.
        if (main_canvas.Stock_card != null && main_canvas.Stock_card.transform.GetChild(0) != null && main_canvas.Stock_card.transform.GetChild(0).transform.childCount > 0)
        {
            if (main_canvas.Stock_card.transform.GetChild(0).transform.GetChild(main_canvas.Stock_card.transform.GetChild(0).transform.childCount-1)!=null)
            main_canvas.Stock_card.transform.GetChild(0).transform.GetChild(main_canvas.Stock_card.transform.GetChild(0).transform.childCount-1).GetComponent<Image>().sprite = main_canvas.Back_card;
        }
    }

    /// <summary>
    /// Destroys the whole dialog object instead of hiding it; reopening needs a new instance, which
    /// runs Awake and Start again.
    /// </summary>
    public void Close()
    {
        Destroy(gameObject);
    }
}
