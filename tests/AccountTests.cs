using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Api.Requests;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AccountTests : HostTest
{
    /// <summary>
    /// The tint the achievements dialog gives some row icons; the other icons stay plain white.
    /// </summary>
    static readonly Color Grey = new Color(0.85f, 0.85f, 0.85f);

    static string Day(int daysAgo)
    {
        // Uses the current culture's default format; streak keys the game writes must compare
        // equal to Day(0).
        return DateTime.Today.AddDays(-daysAgo).ToString();
    }

    // A streak record as the game keeps it: the given days (days ago), stepped 1, 2, ...
    static void Seed(string key, params int[] daysAgo)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        for (int i = 0; i < daysAgo.Length; i++)
        {
            // Dictionary.Add throws on a repeated day. Seed(key, 2, 1) stores {Day(2): "1",
            // Day(1): "2"}.
            dic.Add(Day(daysAgo[i]), (i + 1).ToString());
        }
        PlayerPrefs.SetString(key, GameSparkManager.instance.DictionaryToString(dic));
    }

    static string[] Steps(string key)
    {
        return GameSparkManager.instance.StringToDictionary(PlayerPrefs.GetString(key)).Values.ToArray();
    }

    static LogEventRequest Last(string key)
    {
        // Throws if no event with that key was sent, so a missing send fails the test.
        return GameSparksEvents.Sent.Last(e => e.EventKey == key);
    }

    static string Output(string command)
    {
        TextWriter console = Console.Out;
        StringWriter sw = new StringWriter();
        // Console output is captured for this one command only.
        Console.SetOut(sw);
        try
        {
            Run(command);
        }
        finally
        {
            // Restored in finally so that a failing command still leaves later output going to the
            // real console.
            Console.SetOut(console);
        }
        return sw.ToString();
    }

    [Fact]
    public void G22_achievements_dialog()
    {
        // Progress of earlier games: four played (a signed-in player's count lives in GameSparkManager),
        // yesterday the first of two days, three decks.
        PlayerPrefs.SetInt("Play_5Game", 4);
        PlayerPrefs.SetInt("Play_10Game", 4);
        GameSparkManager.instance.Play_5Game = 4;
        GameSparkManager.instance.Play_10Game = 4;
        Seed("Play_2Days", 1);
        PlayerPrefs.SetInt("Achieve_2Deck", 3);
        PlayerPrefs.SetInt("firstPurchase", 1);
        Deal();
        Run("click " + G + "/Setting");
        Run("click " + G + "/Setting_panel/Achievements");

        // Four earlier games plus the dealt one give 5 / 5 and 5 / 10 (fill 0.5). Three decks show
        // capped at 2 / 2 and as 3 / 5 (fill 0.6). The unseeded 3-day streak starts today at 1 /
        // 3.
        string[] rows = { "2Days", "3Days", "5Days", "Facebook", "2Deck", "5Deck", "Purchase", "5Game", "10Game" };
        string[] texts = { "2 / 2", "1 / 3", "1 / 5", "", "2 / 2", "3 / 5", "", "5 / 5", "5 / 10" };
        float[] fills = { 1, 1 / 3f, 0.2f, 0, 1, 0.6f, 0, 1, 0.5f };
        bool[] greyed = { true, false, false, true, true, false, true, true, false };
        for (int i = 0; i < rows.Length; i++)
        {
            string row = "Canvas/Achievements_dialog/" + rows[i];
            Assert.Equal(texts[i], Text(row + "/Progress"));
            // Compared to three decimals, so 1 / 3f matches a fill of 0.333.
            Assert.Equal(fills[i], Find(row + "/Bar").GetComponent<Image>().fillAmount, 3);
            Assert.Equal(greyed[i] ? Grey : new Color(1, 1, 1), Find(row + "/Icon").GetComponent<Image>().color);
        }
    }

    [Fact]
    public void G23_day_streaks()
    {
        Seed("Play_2Days", 1);
        Seed("Play_3Days", 2, 1);
        Seed("Play_5Days", 3);
        EnterGame();
        // The wait gives the achievement notices time to show before they are read.
        Run("wait 3");
        Assert.Equal(new[] { "1", "Complete" }, Steps("Play_2Days"));
        Assert.Equal(new[] { "1", "2", "Complete" }, Steps("Play_3Days"));
        // A lone step three days ago leaves a gap, so the record is dropped rather than advanced.
        Assert.False(PlayerPrefs.HasKey("Play_5Days"));
        string[] notices = Notices();
        Assert.Contains("Play for 2 consecutive", notices);
        Assert.Contains("Play for 3 consecutive", notices);

        // The broken 5-day streak starts over from today at the next start of the table.
        Run("click " + G + "/Pause");
        Run("click Canvas/Pause_Dialog/Home");
        Run("click Canvas/Pause_Dialog/Exit/Yes");
        Run("click Canvas/Play");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { Day(0) }, GameSparkManager.instance.StringToDictionary(PlayerPrefs.GetString("Play_5Days")).Keys.ToArray());
        Assert.Equal(new[] { "1" }, Steps("Play_5Days"));
    }

    [Fact]
    public void G24_sign_in_in_game()
    {
        // A guest at the table: the Game scene loaded without signing in at home.
        SceneManager.LoadScene("Game");
        Run("wait 1");
        Assert.Equal("Guest", Text("Canvas/fbProfile/Name"));
        Run("click " + T + "/Play");
        Run("click " + G + "/Pause");
        Assert.Null(Find("Canvas/Pause_Dialog/Logout"));
        Run("click Canvas/Pause_Dialog/Login");
        // Sign-in completes only after a wait; until then the loading overlay stays up and the
        // name still reads Guest.
        Assert.NotNull(Find("Canvas/Loading"));
        Assert.Equal("Guest", Text("Canvas/fbProfile/Name"));
        Run("wait 1");

        Assert.True(Facebook.Unity.FB.IsLoggedIn);
        Assert.Equal(Environment.UserName, Text("Canvas/fbProfile/Name"));
        Assert.Null(Find("Canvas/Loading"));
        Assert.Null(Find("Canvas/Pause_Dialog"));
        // Closing the pause dialog through sign-in must also restore the time scale, or the table
        // stays frozen.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new[] { "Facebook Login Achieved" }, Notices());

        Run("click " + G + "/Pause");
        Assert.Null(Find("Canvas/Pause_Dialog/Login"));
        Run("click Canvas/Pause_Dialog/Logout");
        // Logging out at the table goes back to the Main scene, where the Facebook button is
        // offered again.
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.False(Facebook.Unity.FB.IsLoggedIn);
        Assert.NotNull(Find("Canvas/Facebook"));

        // Signing in again gives no second notice.
        SignIn();
        Run("click Canvas/Play");
        Run("wait 3");
        Assert.Equal(Environment.UserName, Text("Canvas/fbProfile/Name"));
        Assert.Empty(Notices());
    }

    [Fact]
    public void G25_backend()
    {
        Deal();
        // Dealing alone sends the counters of one game and a first purchase of 0.
        Assert.Equal(1L, Last("5Game").Attributes["Game_5"]);
        Assert.Equal(1L, Last("10Game").Attributes["Game_10"]);
        Assert.Equal(1L, Last("Facebook").Attributes["Facebook_after"]);
        Assert.Contains(Day(0), (string)Last("Play_2Days").Attributes["Play_2Day"]);
        Assert.Equal(0L, Last("Purchase").Attributes["first_purchase"]);

        Run("click " + G + "/Setting");
        Run("click " + G + "/Setting_panel/Theme");
        IOSInAppPurchaseManager.PayNextPurchaseForTest();
        Run("click Canvas/Theme_Dialog/Window/ShopPanel/Undo_5/Buy");
        Assert.Equal(5L, Last("UndoMove").Attributes["undoMove_counter"]);
        Assert.Equal(1L, Last("Purchase").Attributes["first_purchase"]);

        IOSInAppPurchaseManager.PayNextPurchaseForTest();
        Run("click Canvas/Theme_Dialog/Window/ShopPanel/NoAds_7");
        int start = PlayerPrefs.GetInt("pack_sub_time");
        // The value is "start,end" in seconds, with end seven days on: start 1000 gives
        // "1000,605800" (7 * 24 * 3600 = 604800).
        Assert.Equal(start + "," + (start + 7 * 24 * 3600), Last("NoADS").Attributes["noADS"]);

        // The pack runs out: the backend hears the no-ads state is over.
        PlayerPrefs.SetInt("pack_sub_nexttime", start - 1);
        Run("wait 2");
        Assert.Equal("", Last("NoADS").Attributes["noADS"]);
    }

    [Fact]
    public void G26_ads()
    {
        Deal();
        Assert.True(GoogleBannerAd._Instance.isShown);
        Image ad = Find("Canvas/customAds/Ad").GetComponent<Image>();
        Sprite shown = ad.sprite;
        // The sprite "Ad N" must open the link ending in ad-N.
        string number = shown.name.Substring("Ad ".Length);
        Assert.Contains("OpenURL: https://example.com/ad-" + number, Output("click Canvas/customAds"));
        for (int i = 0; i < 2; i++)
        {
            // Each 30-second wait rotates the banner to a different sprite.
            Run("wait 30");
            Assert.NotSame(shown, ad.sprite);
            shown = ad.sprite;
        }
        // A one-entry list keeps its one banner (the rotation must not spin on it).
        Find("Canvas").GetComponent<GameController>().customAdsList = new[] { shown };
        // Runs on a task with a 20-second limit, so a rotation that loops looking for another
        // sprite fails instead of hanging the run.
        Assert.True(System.Threading.Tasks.Task.Run(() => Run("wait 30")).Wait(TimeSpan.FromSeconds(20)));
        Assert.Same(shown, ad.sprite);

        // The next draw makes move 30, the move that shows the full-screen ad once.
        Table.setmove_score.move = 29;
        Run("tap \"" + G + "/Stock_card/Stock/ Back\"");
        Assert.Equal("30", Text(G + "/Move/Text"));
        Assert.Equal(1, GoogleFullScreenAd._Instance.shownCount);
        // The shown ad is used up; the following move loads the next one.
        Assert.False(GoogleFullScreenAd._Instance.isLoaded);
        Run("tap \"" + G + "/Stock_card/Stock/ Back\"");
        Assert.True(GoogleFullScreenAd._Instance.isLoaded);

        int now = GetServerTime.DateTimeToUnixTimestamp(DateTime.Now);
        // An active seven-day no-ads pack; the wait lets the game hide both the Google banner and
        // the custom ads.
        PlayerPrefs.SetInt("pack_sub_time", now);
        PlayerPrefs.SetInt("pack_sub_nexttime", now + 7 * 24 * 3600);
        Run("wait 1");
        Assert.False(GoogleBannerAd._Instance.isShown);
        Assert.Null(Find("Canvas/customAds"));
    }

    [Fact]
    public void Day_streak_rules()
    {
        SceneManager.LoadScene("Game");
        Run("wait 1");
        GameController game = Find("Canvas").GetComponent<GameController>();
        Action check = () =>
        {
            game.Checkplay2DaysAchievement();
            game.Checkplay3DaysAchievement();
            game.Checkplay5DaysAchievement();
        };

        // One day after step 1: the 2-day streak completes, the others advance; a second check
        // the same day changes nothing.
        Seed("Play_2Days", 1);
        Seed("Play_3Days", 1);
        Seed("Play_5Days", 1);
        check();
        check();
        Assert.Equal(new[] { "1", "Complete" }, Steps("Play_2Days"));
        Assert.Equal(new[] { "1", "2" }, Steps("Play_3Days"));
        Assert.Equal(new[] { "1", "2" }, Steps("Play_5Days"));

        Seed("Play_3Days", 2, 1);
        Seed("Play_5Days", 2, 1);
        check();
        Assert.Equal(new[] { "1", "2", "Complete" }, Steps("Play_3Days"));
        Assert.Equal(new[] { "1", "2", "3" }, Steps("Play_5Days"));
        Seed("Play_5Days", 3, 2, 1);
        check();
        Assert.Equal(new[] { "1", "2", "3", "4" }, Steps("Play_5Days"));
        Seed("Play_5Days", 4, 3, 2, 1);
        check();
        Assert.Equal(new[] { "1", "2", "3", "4", "Complete" }, Steps("Play_5Days"));

        // A missed day breaks each streak; the next check starts it over from today.
        Seed("Play_2Days", 2);
        Seed("Play_3Days", 2);
        Seed("Play_5Days", 3, 2);
        check();
        // A broken streak deletes the record and empties day5_dict; the same check does not start
        // it over.
        Assert.False(PlayerPrefs.HasKey("Play_2Days") || PlayerPrefs.HasKey("Play_3Days") || PlayerPrefs.HasKey("Play_5Days"));
        Assert.Empty(GameSparkManager.instance.day5_dict);
        check();
        foreach (string key in new[] { "Play_2Days", "Play_3Days", "Play_5Days" })
        {
            Assert.Equal(new[] { Day(0) }, GameSparkManager.instance.StringToDictionary(PlayerPrefs.GetString(key)).Keys.ToArray());
            Assert.Equal(new[] { "1" }, Steps(key));
        }

        Run("wait 4");
        // Sorted before comparing, so the order the notices arrive in does not matter.
        Assert.Equal(new[] { "Play for 2 consecutive", "Play for 3 consecutive", "Play for 5 consecutive" }, Notices().OrderBy(n => n));
    }

    [Fact]
    public void Backend_keys()
    {
        GameSparkManager backend = GameSparkManager.instance;
        string[] keys = { "Play_5Game", "Play_10Game", "firstPurchase", "Achieve_2Deck", "HighScore", "Facebook_Logged", "UndoCounter", "Unknown" };
        for (int i = 0; i < keys.Length; i++)
        {
            // Each key gets value i + 1. Achieve_2Deck (4) yields both Deck_2 and Deck_5, and
            // every Unknown key sends nothing, so the 16 calls give 14 events.
            backend.SetOtherAchievemntsData(i + 1, keys[i]);
        }
        Dictionary<string, string> dic = new Dictionary<string, string> { { "d", "1" } };
        foreach (string key in new[] { "Play_2Days", "Play_3Days", "Play_5Days", "Card_back", "Background", "Unknown" })
        {
            backend.SetPlayDaysData(dic, key);
        }
        backend.setPurchseData("1,2", "NoADS");
        backend.setPurchseData("3,4", "Unknown");

        string[] expected = { "5Game Game_5=1", "10Game Game_10=2", "Purchase first_purchase=3", "2Deck Deck_2=4",
            "5Deck Deck_5=4", "HighScore highScore=5", "Facebook Facebook_after=6", "UndoMove undoMove_counter=7",
            "Play_2Days Play_2Day={\"d\":\"1\"}", "Play_3Days Play_3Day={\"d\":\"1\"}", "Play_5Days Play_5Day={\"d\":\"1\"}",
            "CardBack Card_back={\"d\":\"1\"}", "Background background={\"d\":\"1\"}", "NoADS noADS=1,2" };
        // Compared as an ordered sequence, so events must be sent in call order.
        Assert.Equal(expected, GameSparksEvents.Sent.Select(e => e.EventKey + string.Concat(e.Attributes.Select(a => " " + a.Key + "=" + a.Value))));
    }
}
