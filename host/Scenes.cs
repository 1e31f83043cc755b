// The two scenes, built as Unity would load them: layout and serialized fields only, no game logic.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class HostApp
{
    /// <summary>
    /// Loads a sprite from Resources; an asset missing at the path gives null, which Write in Show
    /// then prints as no sprite.
    /// </summary>
    static Sprite S(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    /// <summary>
    /// SetParent with false keeps local values, so x and y are offsets under the parent; with
    /// active false, the object and its subtree are skipped by Find and Touched.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
        {
            g.transform.SetParent(parent, false);
        }
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Touched counts any object with an Image, with or without a sprite, so an object passed
    /// through Img can take a tap or a drag.
    /// </summary>
    static Image Img(GameObject g, Sprite sprite = null)
    {
        Image image = g.AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// The Image makes the button touchable and the Button makes it clickable; a null handler, as
    /// for customAds, leaves a button whose click runs nothing.
    /// </summary>
    static GameObject Btn(string name, Transform parent, float x, float y, UnityAction handler, bool active = true)
    {
        GameObject g = Make(name, parent, x, y, active);
        Img(g);
        Button b = g.AddComponent<Button>();
        if (handler != null)
        {
            b.onClick.AddListener(handler);
        }
        return g;
    }

    /// <summary>
    /// Text objects sit at their parent's origin; Show prints their text in quotes, and Undo_Card
    /// reads its counter through this TextMeshProUGUI.
    /// </summary>
    static TextMeshProUGUI Txt(string name, Transform parent, string text)
    {
        TextMeshProUGUI t = Make(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Tagged MainCamera, so Show prints it with [MainCamera].
    /// </summary>
    static GameObject MakeCamera()
    {
        GameObject cam = Make("Main Camera", null);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }

    /// <summary>
    /// A root at 0.01 scale: a child at local x = -300 sits at world x = -3, the kind of world
    /// position Tap and Drag take.
    /// </summary>
    static GameObject MakeCanvas()
    {
        GameObject canvas = Make("Canvas", null);
        canvas.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        return canvas;
    }

    static T Keeper<T>() where T : Component, new()
    {
        return Make(typeof(T).Name, null).AddComponent<T>();
    }

    static AudioClip Clip(string name)
    {
        AudioClip clip = new AudioClip();
        clip.name = name;
        return clip;
    }

    // The home screen and the managers that live on across scene loads.
    public static void BuildMain()
    {
        MakeCamera();
        GameObject canvas = MakeCanvas();
        HomeAnimation home = canvas.AddComponent<HomeAnimation>();
        // The Default back comes first and then each set in the listed order, so backCard[0] is
        // always the Default back.
        List<Sprite> backs = new List<Sprite> { S("Cards Back/Default") };
        foreach (string set in new[] { "Easter", "Halloween", "Animals", "Holiday", "Hipster" })
        {
            backs.AddRange(Resources.LoadAll<Sprite>("Cards Back/" + set));
        }
        home.Canvas = canvas;
        home.backCard = backs.ToArray();
        // Play and Facebook call methods of the canvas's HomeAnimation; only the Facebook object
        // is kept in a field.
        Btn("Play", canvas.transform, 0, -100, home.Play);
        home.facebook_btn = Btn("Facebook", canvas.transform, 0, -220, home.FB_login);

        // Each manager is its own root object. Building Main again makes new ones, and the
        // GameSparkManager and FacebookManager copies destroy themselves in Awake when a first
        // instance exists.
        Keeper<GameSparkManager>();
        Keeper<FacebookManager>().profilePic = S("UI/Guest");
        SoundManager sound = Keeper<SoundManager>();
        sound.musicAudioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.soundAudioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.cardTap = Clip("cardTap");
        sound.LevelComplete = Clip("LevelComplete");
        sound.backgroundMusic = Clip("backgroundMusic");
        sound.cardDeskSlow = Clip("cardDeskSlow");
        sound.cardDeskHigh = Clip("cardDeskHigh");
        Keeper<IosIAP>();
        Keeper<GoogleBannerAd>();
        Keeper<GoogleFullScreenAd>();
    }

    // The game screen: a landscape table and its inactive portrait copy under one canvas.
    public static void BuildGame()
    {
        MakeCamera();
        GameObject canvas = MakeCanvas();
        // These four components sit on the canvas itself, not on a table, so one of each serves
        // both tables.
        GameController game = canvas.AddComponent<GameController>();
        SceenOrientation orientation = canvas.AddComponent<SceenOrientation>();
        canvas.AddComponent<DailyRewardManager>();
        canvas.AddComponent<CoinsManager>();

        // Landscape starts active and Portrait inactive, so a fresh Game scene shows the landscape
        // table; each table keeps its own components and state.
        orientation.Land_Canvas = Table("Landscape", canvas, false);
        orientation.Porta_Canvas = Table("Portrait", canvas, true);
        orientation.defaultBackCard = S("Cards Back/Default");
        orientation.defaultBackground = S("Backgrounds/Default");

        // The profile lies outside both tables, so it shows in either orientation; its empty Frame
        // Image is a child, so it draws over the picture.
        GameObject profile = Make("fbProfile", canvas.transform, -420, 380);
        Img(profile, S("UI/Guest"));
        Make("Frame", profile.transform).AddComponent<Image>();
        Txt("Name", profile.transform, "Guest");
        game.fbProfile = profile;
        game.guestImage = S("UI/Guest");

        // customAdsList and adsLink pair up by index; the Ad child starts on the first sprite.
        GameObject ads = Btn("customAds", canvas.transform, 0, -440, null);
        Img(Make("Ad", ads.transform), S("Ads/Ad 1"));
        game.customAds = ads;
        game.customAdsList = new[] { S("Ads/Ad 1"), S("Ads/Ad 2") };
        game.adsLink = new[] { "https://example.com/ad-1", "https://example.com/ad-2" };
    }

    // One table (the object holding the table's five components) with everything they read.
    static GameObject Table(string name, GameObject canvas, bool portrait)
    {
        // All five components share the table object, so each finds the others by GetComponent, as
        // Undo_Card does for MainCanvas.
        GameObject table = Make(name, canvas.transform, 0, 0, !portrait);
        SetMove_Score_Time score = table.AddComponent<SetMove_Score_Time>();
        Undo_Card undo = table.AddComponent<Undo_Card>();
        Hint_Card hint = table.AddComponent<Hint_Card>();
        table.AddComponent<TouchManager>();
        MainCanvas main = table.AddComponent<MainCanvas>();
        Transform t = table.transform;
        // Portrait is taller and narrower: the rows spread further apart vertically.
        float top = portrait ? 450 : 300, bar = portrait ? -560 : -330, head = portrait ? 540 : 400;

        main.Background = Make("Background", t);
        Img(main.Background, S("Backgrounds/Default"));
        main.PlayGame = Btn("Play", t, 0, 0, main.Play_btn);
        // Game starts inactive, so at first Find and Touched see only the Background and the Play
        // button.
        GameObject game = Make("Game", t, 0, 0, false);
        Transform g = game.transform;
        main.MainGame = game;

        main.tableus = Make("Columns", g);
        for (int i = 0; i < 7; i++)
        {
            // The columns are 100 apart starting at x = -300: column 1 at -300, column 7 at -300 +
            // 6 * 100 = 300.
            GameObject column = Make("tableaus " + (i + 1), main.tableus.transform, -300 + 100 * i, 100);
            column.tag = "tableus";
            column.AddComponent<Tableaus>();
            main.tableus_list.Add(column);
        }
        for (int i = 0; i < 4; i++)
        {
            // The foundations take x = 0 to 300 on the top row, right of the stock at -300, and
            // share the tableus tag with the columns.
            GameObject foundation = Make("foundation " + (i + 1), g, 0 + 100 * i, top);
            foundation.tag = "tableus";
            main.foundation.Add(foundation);
        }
        // Stock must be child 0 and Waste child 1, because Undo_Card reaches them by GetChild(0)
        // and GetChild(1). Only Stock has an Image, so a touch on Stock_card lands there.
        main.Stock_card = Make("Stock_card", g, -300, top);
        Img(Make("Stock", main.Stock_card.transform));
        Make("Waste", main.Stock_card.transform, 100, 0);

        score.Move_obj = Make("Move", g, -300, head);
        Txt("Text", score.Move_obj.transform, "0");
        score.Score_obj = Make("Score", g, -100, head);
        Txt("Text", score.Score_obj.transform, "0");
        score.Time_obj = Make("Time", g, 100, head);
        Txt("Text", score.Time_obj.transform, "00:00");
        score.canvas = canvas;

        main.TapToStartbtn = Btn("Tap to start", g, 0, -60, main.TapToStart);
        Btn("Pause", g, -300, bar, score.pause);
        Btn("Setting", g, -200, bar, score.Setting_btn);
        score.Setting_panel = Make("Setting_panel", g, -200, -143, false);
        Btn("Theme", score.Setting_panel.transform, 0, 60, score.Theme);
        Btn("Achievements", score.Setting_panel.transform, 0, -60, score.Achievements);
        // The counter and the buy-undo button share a spot above Undo and both start hidden;
        // Undo_Card.ShowPurchased shows one of them.
        undo.hint_btn = Btn("Hint", g, 100, bar, hint.Hints_Card);
        undo.undu_Btn = Btn("Undo", g, 200, bar, undo.Undo_btn);
        undo.undoCounter = Make("Undo counter", g, 240, bar + 40, false);
        Img(undo.undoCounter);
        Txt("Text", undo.undoCounter.transform, "3");
        undo.undo_purchase = Btn("Buy undo", g, 240, bar + 40, score.Theme, false);
        hint.Auto_complete = Btn("Auto complete", g, 0, -200, hint.AuotComplete, false);

        // Background 1 is index 0; Card_back.Set_BackgroundCheckedMark picks from this list by its
        // tile's sibling index.
        for (int i = 1; i <= 12; i++)
        {
            hint.Background_list.Add(S("Backgrounds/Table/Background " + i));
        }
        // Card reads its type from its sprite's name, so only sprites named CA to SK count as
        // faces.
        main.Card_face = Resources.LoadAll<Sprite>("Cards/Seasons");
        main.Back_card = S("Cards Back/Default");
        // The win effect is a prefab in Unity: here a template under an inactive holder, so it is
        // never shown itself while every copy Instantiate makes is active.
        main.LvlCompEffect = Make("LvlCompEffect", Make("Prefabs", t, 0, 0, false).transform);
        Img(main.LvlCompEffect);
        return table;
    }
}
