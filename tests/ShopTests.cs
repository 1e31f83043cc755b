/*
 * Exercises the theme shop opened from the game's settings: tabs, card-back sets and bundles,
 * backgrounds and their bundles, no-ads packs and undo packs. Purchases go through PayAndClick,
 * which calls IOSInAppPurchaseManager.PayNextPurchaseForTest just before the click; a plain click
 * on a buy button gets no paid answer, and the tests check that it grants nothing. Results are
 * read back from PlayerPrefs keys, sprites loaded from Resources, popup texts, and the event keys
 * recorded in GameSparksEvents.Sent. Restart goes home and back into the game, so a test can check
 * what the Game scene rebuilds from saved prefs.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : HostTest
{
    const string D = "Canvas/Theme_Dialog";
    const string Shop = D + "/Window/ShopPanel";
    const string Cards = D + "/Window/CardPanel";
    const string Bgs = D + "/Window/BgPanel";
    const string CardPicker = D + "/Dialogs/CardSetPurchase";
    const string BgPicker = D + "/Dialogs/BackGroundPurchase";
    /// <summary>
    /// The five card-back sets in display order; each name is also the PlayerPrefs key marking that
    /// set owned, read as 1 or 0.
    /// </summary>
    static readonly string[] Sets = { "Easter Set", "Halloween Set", "Animal Set", "Holiday Set", "Hipster Set" };

    static void OpenShop()
    {
        Run("click " + G + "/Setting");
        Run("click " + G + "/Setting_panel/Theme");
    }

    static void Click(string path)
    {
        // Any non-empty reply from Run fails the test at this step.
        Assert.Equal("", Run("click \"" + path + "\""));
    }

    static void PayAndClick(string path)
    {
        IOSInAppPurchaseManager.PayNextPurchaseForTest();
        Click(path);
    }

    // The background tiles are all named "background"; index is from 0.
    static string Tile(int index)
    {
        // Path indexes count from 1, so Tile(2) gives the path ending in background[3].
        return Bgs + "/Content/background[" + (index + 1) + "]";
    }

    static Sprite S(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    static Sprite SpriteAt(string path)
    {
        return Find(path).GetComponent<Image>().sprite;
    }

    static Sprite TileSprite(int index)
    {
        // Reaches a tile by child index rather than by path, so the tiles' shared name does not
        // matter.
        return Find(Bgs + "/Content").transform.GetChild(index).GetChild(0).GetComponent<Image>().sprite;
    }

    static bool Interactable(string path)
    {
        return Find(path).GetComponent<Button>().interactable;
    }

    static string PopupText(string popup)
    {
        GameObject g = Find(popup);
        // Returns null when the popup is absent, so a test can tell no popup from a popup's text.
        return g == null ? null : g.GetComponentInChildren<TextMeshProUGUI>().text;
    }

    static GameController Controller
    {
        get { return Find("Canvas").GetComponent<GameController>(); }
    }

    // Home and back into the game: the Game scene starts afresh from the saved PlayerPrefs.
    static void Restart()
    {
        Click(D + "/Window/Close");
        Click(G + "/Pause");
        Click("Canvas/Pause_Dialog/Home");
        Click("Canvas/Pause_Dialog/Exit/Yes");
        Click("Canvas/Play");
    }

    static int Now()
    {
        // Unix seconds for the local clock, on the same scale as the pack_sub_* prefs the tests
        // compare against it.
        return GetServerTime.DateTimeToUnixTimestamp(System.DateTime.Now);
    }

    [Fact]
    public void G14_theme_dialog_tabs()
    {
        EnterGame();
        // Coins are set before the dialog opens, and its header then shows 120.
        Find("Canvas").GetComponent<CoinsManager>().TotalCoins = 120;
        OpenShop();
        Sprite pressed = S("UI/Tab Pressed"), notPressed = S("UI/Tab Not Pressed");
        Assert.NotNull(Find(Shop));
        Assert.Null(Find(Cards));
        Assert.Null(Find(Bgs));
        // Each tab click gives the new tab the pressed sprite and the tab just left the other one.
        Assert.Same(pressed, SpriteAt(D + "/Window/ShopTab"));
        Assert.Equal("120", Text(D + "/Window/Coins"));

        Click(D + "/Window/CardBackTab");
        Assert.Null(Find(Shop));
        // The card tab lists five sets; the background tab below lists twelve tiles.
        Assert.Equal(5, Find(Cards + "/Content").transform.childCount);
        Assert.Same(pressed, SpriteAt(D + "/Window/CardBackTab"));
        Assert.Same(notPressed, SpriteAt(D + "/Window/ShopTab"));

        Click(D + "/Window/BackgroundTab");
        Assert.Null(Find(Cards));
        Assert.Equal(12, Find(Bgs + "/Content").transform.childCount);
        Assert.Same(pressed, SpriteAt(D + "/Window/BackgroundTab"));
        Assert.Same(notPressed, SpriteAt(D + "/Window/CardBackTab"));

        Click(D + "/Window/ShopTab");
        Assert.NotNull(Find(Shop));
        Assert.Null(Find(Bgs));
        Click(D + "/Window/Close");
        Assert.Null(Find(D));
    }

    [Fact]
    public void G15_card_back_sets()
    {
        Deal();
        // One deck counts as collected before the buy; owning a second raises it to 2 and brings
        // the Collect 2 Decks notice.
        PlayerPrefs.SetInt("Achieve_2Deck", 1);
        OpenShop();
        Click(D + "/Window/CardBackTab");
        Assert.Same(S("Sets/Locked/Easter Set"), SpriteAt(Cards + "/Content/Easter Set/Set"));
        Click(Cards + "/Content/Easter Set/Set");
        string set = D + "/Easter/background";
        Assert.Equal(new[] { "Easter 1", "Easter 2", "Easter 3" },
            Find(set + "/Content").transform.Cast<Transform>().Select(t => t.name).ToArray());
        // A design of a set not yet owned is refused: the click reply is not empty and no
        // Card_Back is stored.
        Assert.NotEqual("", Run("click \"" + set + "/Content/Easter 2/Design\""));
        Assert.False(PlayerPrefs.HasKey("Card_Back"));

        PayAndClick(set + "/Buy");
        Assert.Equal(1, PlayerPrefs.GetInt("Easter Set"));
        Assert.Null(Find(set + "/Buy"));
        Assert.Same(S("Sets/Unlocked/Easter Set Unlocked"), SpriteAt(set + "/Selected"));
        Assert.Same(S("Sets/Unlocked/Easter Set Unlocked"), SpriteAt(Cards + "/Content/Easter Set/Set"));
        Assert.Equal(2, PlayerPrefs.GetInt("Achieve_2Deck"));
        Assert.Equal(1, PlayerPrefs.GetInt("firstPurchase"));
        // Three seconds let both achievement notices appear on the canvas.
        Run("wait 3");
        Assert.Contains("Make First Purchase", Notices());
        Assert.Contains("Collect 2 Decks", Notices());

        // Choosing a design stores its path under Resources' Cards Back folder as Card_Back and
        // redraws the cover of every face-down column card and the stock's last child.
        Click(set + "/Content/Easter 2/Design");
        Sprite easter2 = S("Cards Back/Easter/Easter 2");
        Assert.Equal("Easter/Easter 2", PlayerPrefs.GetString("Card_Back"));
        foreach (GameObject column in Table.tableus_list)
        {
            foreach (Transform card in column.transform)
            {
                // Only face-down column cards have a child, their cover.
                if (card.childCount > 0)
                {
                    Assert.Same(easter2, card.GetChild(0).GetComponent<Image>().sprite);
                }
            }
        }
        Transform stock = Table.Stock_card.transform.GetChild(0);
        Assert.Same(easter2, stock.GetChild(stock.childCount - 1).GetComponent<Image>().sprite);

        Click(set + "/Close");
        Restart();
        // After the restart, Back_card is the sprite named by the saved Card_Back.
        Assert.Same(easter2, Table.Back_card);
    }

    [Fact]
    public void G16_card_back_bundles()
    {
        EnterGame();
        // With Holiday and Hipster owned, three sets remain: bundles 1 and 2 stay buyable, bundle
        // 3 does not.
        PlayerPrefs.SetInt("Holiday Set", 1);
        PlayerPrefs.SetInt("Hipster Set", 1);
        OpenShop();
        Click(D + "/Window/CardBackTab");
        Assert.True(Interactable(Cards + "/cb_buy1"));
        Assert.True(Interactable(Cards + "/cb_buy2"));
        Assert.False(Interactable(Cards + "/cb_buy3"));

        Click(Cards + "/cb_buy1");
        Assert.Equal("Select Any 2 Bundle", Text(CardPicker + "/Title"));
        // The picker lists only the sets not yet owned.
        Assert.Equal(new[] { "Easter Set", "Halloween Set", "Animal Set" },
            Find(CardPicker + "/Content").transform.Cast<Transform>().Select(t => t.name).ToArray());
        Click(CardPicker + "/Content/Easter Set");
        Click(CardPicker + "/Content/Halloween Set");
        PayAndClick(CardPicker + "/Buy");
        Assert.Equal(new[] { 1, 1, 0 }, Sets.Take(3).Select(PlayerPrefs.GetInt).ToArray());
        Assert.Same(S("Sets/Unlocked/Halloween Set Unlocked"), SpriteAt(Cards + "/Content/Halloween Set/Set"));
        // After the two bought sets leave the picker, Animal Set is the only entry left.
        Assert.Equal(1, Find(CardPicker + "/Content").transform.childCount);
        Assert.Equal("Success", Text(CardPicker + "/Popup"));

        Click(CardPicker + "/Popup/OK");
        // With a single set unowned, both bundles are turned off.
        Assert.False(Interactable(Cards + "/cb_buy1"));
        Assert.False(Interactable(Cards + "/cb_buy2"));
    }

    [Fact]
    public void G17_backgrounds()
    {
        EnterGame();
        OpenShop();
        Click(D + "/Window/BackgroundTab");
        Click(Tile(0) + "/Tile");
        PayAndClick(D + "/Background 1/Panel/Buy");
        Assert.Same(S("Backgrounds/Unlocked/Background 1 Unlocked"), TileSprite(0));
        Assert.DoesNotContain(Find(Bgs + "/Content").transform.Cast<Transform>(), t => t.GetChild(1).gameObject.activeSelf);
        Click(D + "/Popup(Clone)/Panel/OK");
        // Buying Background 1 left tile 2, Background 3, locked.
        Assert.Same(S("Backgrounds/Locked/Background 3"), TileSprite(2));
        Click(Tile(2) + "/Tile");
        string buy = D + "/Background 3/Panel";
        Assert.Same(S("Backgrounds/Locked/Background 3"), SpriteAt(buy + "/Image"));

        PayAndClick(buy + "/Buy");
        // A bought background is saved under bg_ followed by its name, and its purchase panel
        // closes.
        Assert.Equal(1, PlayerPrefs.GetInt("bg_Background 3"));
        Assert.Null(Find(D + "/Background 3"));
        Assert.Equal("Success", PopupText(D + "/Popup(Clone)"));
        Assert.Same(S("Backgrounds/Unlocked/Background 3 Unlocked"), TileSprite(2));
        // Only the bought tile changes; tile 3 stays locked.
        Assert.Same(S("Backgrounds/Locked/Background 4"), TileSprite(3));

        // Tapping an owned tile applies it: the table takes its Table sprite, its Check child
        // shows, and Background stores the tile's index from 0, here 2.
        Click(Tile(2) + "/Tile");
        Sprite table3 = S("Backgrounds/Table/Background 3");
        Assert.Same(table3, SpriteAt(T + "/Background"));
        Assert.StartsWith("Check", Run("show \"" + Tile(2) + "/Check\""));
        Assert.Equal(2, PlayerPrefs.GetInt("Background"));

        Restart();
        Assert.Same(table3, SpriteAt(T + "/Background"));
        Click(T + "/Play");
        OpenShop();
        Click(D + "/Window/BackgroundTab");
        // Tile 0, bought earlier in this test, is now applied, and the restart shows it is saved.
        Click(Tile(0) + "/Tile");
        Restart();
        Assert.Same(S("Backgrounds/Table/Background 1"), SpriteAt(T + "/Background"));
    }

    [Fact]
    public void G18_background_bundles()
    {
        EnterGame();
        // With nine backgrounds owned, only 10 to 12 remain, exactly the three that bundle 2
        // takes.
        for (int i = 1; i <= 9; i++)
        {
            PlayerPrefs.SetInt("bg_Background " + i, 1);
        }
        OpenShop();
        Click(D + "/Window/BackgroundTab");
        Assert.True(Interactable(Bgs + "/bg_buy1"));
        Assert.True(Interactable(Bgs + "/bg_buy2"));
        Assert.False(Interactable(Bgs + "/bg_buy3"));

        Click(Bgs + "/bg_buy2");
        Assert.Equal("Select Any 3 Bundle", Text(BgPicker + "/Title"));
        Assert.Equal(new[] { "Background 10", "Background 11", "Background 12" },
            Find(BgPicker + "/Content").transform.Cast<Transform>().Select(t => t.name).ToArray());
        for (int i = 10; i <= 12; i++)
        {
            Click(BgPicker + "/Content/Background " + i);
        }
        PayAndClick(BgPicker + "/Buy");
        for (int i = 10; i <= 12; i++)
        {
            Assert.Equal(1, PlayerPrefs.GetInt("bg_Background " + i));
            Assert.Same(S("Backgrounds/Unlocked/Background " + i + " Unlocked"), TileSprite(i - 1));
        }
        // Once all three are owned, the picker is left empty.
        Assert.Equal(0, Find(BgPicker + "/Content").transform.childCount);
        Assert.Equal("Success", PopupText(D + "/Popup(Clone)"));
    }

    [Fact]
    public void G19_no_ads_packs()
    {
        EnterGame();
        Assert.True(GoogleBannerAd._Instance.isShown);
        Assert.True(Controller.customAds.activeSelf);
        OpenShop();
        PayAndClick(Shop + "/NoAds_15");
        Assert.False(GoogleBannerAd._Instance.isShown);
        Assert.False(Controller.customAds.activeSelf);
        // The 15-day pack is stored as start and end Unix seconds, 15 × 24 × 3600 = 1,296,000
        // apart.
        Assert.Equal(15 * 24 * 3600, PlayerPrefs.GetInt("pack_sub_nexttime") - PlayerPrefs.GetInt("pack_sub_time"));
        Assert.Null(Find(Shop + "/NoAds_15/Logo"));
        Assert.NotNull(Find(Shop + "/NoAds_7/Logo"));
        // The label counts down as days:hh:mm:ss, reading 14 or 15 in the day field just after the
        // purchase.
        Assert.Matches(@"^1[45]:\d\d:\d\d:\d\d$", Text(Shop + "/NoAds_15/Subscribe"));
        Assert.Contains("NoADS", Events());
    }

    [Fact]
    public void G20_undo_packs()
    {
        Deal();
        for (int i = 0; i < 4; i++)
        {
            // Four draws give four moves to undo.
            Assert.Equal("", Run("tap \"" + G + "/Stock_card/Stock/ Back\""));
        }
        for (int i = 0; i < 3; i++)
        {
            Click(G + "/Undo");
        }
        // After three undos the counter is not shown and Buy undo leads to the shop.
        Assert.Null(Find(G + "/Undo counter"));
        Click(G + "/Buy undo");
        PayAndClick(Shop + "/Undo_10/Buy");
        Assert.Equal(10, PlayerPrefs.GetInt("UndoCounter"));
        Assert.Null(Find(G + "/Buy undo"));
        Assert.Equal("10", Text(G + "/Undo counter"));

        Click(D + "/Window/Close");
        // The fourth undo spends one bought undo, taking 10 to 9, and takes back the last draw,
        // leaving the waste empty.
        Click(G + "/Undo");
        Assert.Equal("9", Text(G + "/Undo counter"));
        Assert.Equal(9, PlayerPrefs.GetInt("UndoCounter"));
        Assert.Equal(0, Table.Stock_card.transform.GetChild(1).childCount);
    }

    [Fact]
    public void G21_store()
    {
        EnterGame();
        OpenShop();
        // Without a paid answer the click grants nothing and shows no popup.
        Click(Shop + "/Undo_5/Buy");
        Assert.Equal(0, PlayerPrefs.GetInt("UndoCounter"));
        Assert.Null(Find(D + "/Popup(Clone)"));

        PayAndClick(Shop + "/Undo_5/Buy");
        Assert.Equal(5, PlayerPrefs.GetInt("UndoCounter"));
        Assert.Equal("Success", PopupText(D + "/Popup(Clone)"));
        Assert.Contains("UndoMove", Events());
        Assert.Contains("Purchase", Events());

        Click(D + "/Popup(Clone)/Panel/OK");
        // A second plain click still grants nothing: the earlier payment covered only one
        // purchase.
        Click(Shop + "/Undo_5/Buy");
        Assert.Equal(5, PlayerPrefs.GetInt("UndoCounter"));
        Assert.Null(Find(D + "/Popup(Clone)"));
    }

    [Fact]
    public void Bundle_pickers_take_exactly_the_bundle_count()
    {
        EnterGame();
        OpenShop();
        Click(D + "/Window/CardBackTab");
        Click(Cards + "/cb_buy2");
        Click(CardPicker + "/Content/Easter Set");
        Click(CardPicker + "/Content/Halloween Set");
        // Bundle 2 needs exactly three sets: with two picked, Buy only raises a popup and grants
        // nothing.
        Click(CardPicker + "/Buy");
        Assert.Equal("Select 3 Bundle", Text(CardPicker + "/Popup"));
        Assert.Equal(0, PlayerPrefs.GetInt("Easter Set"));
        Click(CardPicker + "/Popup/OK");
        Click(CardPicker + "/Content/Animal Set");
        // A fourth pick is refused with a popup and left unticked; clicking a ticked set, as with
        // Animal Set below, unticks it.
        Click(CardPicker + "/Content/Holiday Set");
        Assert.Equal("Select Any 3 Bundle", Text(CardPicker + "/Popup"));
        Assert.Null(Find(CardPicker + "/Content/Holiday Set/Tick"));
        Click(CardPicker + "/Popup/OK");
        Click(CardPicker + "/Content/Animal Set");
        Assert.Null(Find(CardPicker + "/Content/Animal Set/Tick"));
        Click(CardPicker + "/Content/Holiday Set");
        PayAndClick(CardPicker + "/Buy");
        // The final picks, Easter, Halloween and Holiday, are the ones granted.
        Assert.Equal(new[] { 1, 1, 0, 1, 0 }, Sets.Select(PlayerPrefs.GetInt).ToArray());
        Click(CardPicker + "/Close");

        Click(D + "/Window/BackgroundTab");
        Click(Bgs + "/bg_buy1");
        Click(BgPicker + "/Content/Background 1");
        Click(BgPicker + "/Buy");
        // The background picker shows its popups as Popup(Clone) under the theme dialog, not
        // inside the picker.
        Assert.Equal("Select 2 Bundle", PopupText(D + "/Popup(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("bg_Background 1"));
        Click(D + "/Popup(Clone)/Panel/OK");
        Click(BgPicker + "/Content/Background 2");
        Click(BgPicker + "/Content/Background 3");
        Assert.Equal("Select Any 2 Bundle", PopupText(D + "/Popup(Clone)"));
        Assert.Null(Find(BgPicker + "/Content/Background 3/Tick"));
        Click(D + "/Popup(Clone)/Panel/OK");
        PayAndClick(BgPicker + "/Buy");
        Assert.Equal(new[] { 1, 1, 0 }, new[] { 1, 2, 3 }.Select(i => PlayerPrefs.GetInt("bg_Background " + i)).ToArray());
    }

    [Fact]
    public void Unpaid_store_answers_grant_nothing()
    {
        EnterGame();
        OpenShop();
        string[] keys = new[] { "pack_sub_time", "pack_sub_nexttime", "UndoCounter", "firstPurchase", "Achieve_2Deck",
            "CardBack_Purchase", "Background_Purchase" }.Concat(Sets)
            .Concat(Enumerable.Range(1, 12).Select(i => "bg_Background " + i)).ToArray();
        // Joins presence, int and string value of every key into one string, so a single
        // comparison catches any change.
        System.Func<string> prefs = () => string.Join("|", keys.Select(k => PlayerPrefs.HasKey(k) + ":" + PlayerPrefs.GetInt(k) + PlayerPrefs.GetString(k)));
        string before = prefs();
        int notices = Notices().Length;
        GameSparksEvents.Sent.Clear();

        // From here on no click is paid, so each buy attempt below must leave everything as it
        // was.
        Click(Shop + "/NoAds_7");
        Assert.True(GoogleBannerAd._Instance.isShown);
        Click(D + "/Window/CardBackTab");
        Click(Cards + "/Content/Easter Set/Set");
        Click(D + "/Easter/background/Buy");
        Assert.NotNull(Find(D + "/Easter/background/Buy"));
        Click(D + "/Easter/background/Close");
        Click(Cards + "/cb_buy1");
        Click(CardPicker + "/Content/Easter Set");
        Click(CardPicker + "/Content/Hipster Set");
        Click(CardPicker + "/Buy");
        // The picker keeps all five sets after the unpaid Buy, and the background picker all
        // twelve.
        Assert.Equal(5, Find(CardPicker + "/Content").transform.childCount);
        Click(CardPicker + "/Close");
        Click(D + "/Window/BackgroundTab");
        Click(Tile(0) + "/Tile");
        Click(D + "/Background 1/Panel/Buy");
        Assert.NotNull(Find(D + "/Background 1"));
        Click(D + "/Background 1/Panel/Close");
        Click(Bgs + "/bg_buy1");
        Click(BgPicker + "/Content/Background 5");
        Click(BgPicker + "/Content/Background 6");
        Click(BgPicker + "/Buy");

        Assert.Equal(12, Find(BgPicker + "/Content").transform.childCount);
        Assert.Equal(before, prefs());
        Assert.Empty(GameSparksEvents.Sent);
        Assert.Null(Find(D + "/Popup(Clone)"));
        Assert.Equal(notices, Notices().Length);
    }

    [Fact]
    public void No_ads_pack_hides_ads_until_expiry_and_refuses_a_second()
    {
        // A 7-day pack that began a day ago, with six days left, before the game starts.
        PlayerPrefs.SetInt("pack_sub_time", Now() - 24 * 3600);
        PlayerPrefs.SetInt("pack_sub_nexttime", Now() + 6 * 24 * 3600);
        EnterGame();
        Assert.False(GoogleBannerAd._Instance.isShown);
        Assert.False(Controller.customAds.activeSelf);
        OpenShop();
        Assert.Null(Find(Shop + "/NoAds_7/Logo"));
        // The countdown reads 5 or 6 in the day field.
        Assert.Matches(@"^0[56]:\d\d:\d\d:\d\d$", Text(Shop + "/NoAds_7/Subscribe"));

        int next = PlayerPrefs.GetInt("pack_sub_nexttime");
        // While a pack runs, any other pack is refused with a popup and the end time stays the
        // same.
        Click(Shop + "/NoAds_30");
        Assert.Equal("Pack Already Subscribed.", PopupText(D + "/Popup(Clone)"));
        Assert.Equal(next, PlayerPrefs.GetInt("pack_sub_nexttime"));
        Click(D + "/Popup(Clone)/Panel/OK");

        // Moving the end into the past: within two seconds ads return, the subscribed flag clears,
        // the pack regains its logo and label, and NoAds_30 no longer raises the refusal popup.
        PlayerPrefs.SetInt("pack_sub_nexttime", Now() - 1);
        Run("wait 2");
        Assert.True(GoogleBannerAd._Instance.isShown);
        Assert.True(Controller.customAds.activeSelf);
        Assert.False(Controller.isAdsSubscribe);
        Assert.NotNull(Find(Shop + "/NoAds_7/Logo"));
        Assert.Equal("NO MORE ADS\n PAK!", Text(Shop + "/NoAds_7/Subscribe"));
        Click(Shop + "/NoAds_30");
        Assert.Null(Find(D + "/Popup(Clone)"));
    }
}
