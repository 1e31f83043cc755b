/*
 * Drives the main scene's profile header, its two kinds of banner ads and the consecutive-play
 * achievements. Awake shows the guest profile, registers the controller with GameSparkManager,
 * starts a once-per-second subscription check and a 30-second custom banner rotation. Start then
 * calls SynData, which swaps in the Facebook profile when both GameSparks and Facebook report a
 * login, and in every case runs the achievement checks. Subscription state lives in PlayerPrefs
 * timestamps and is mirrored in isAdsSubscribe, which gates both banner types. The day-streak
 * checks share one dated dictionary format, saved to PlayerPrefs as a string and sent to
 * GameSparkManager when logged in.
 */
using UnityEngine;
using System;
using TMPro;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;



public class GameController : MonoBehaviour {

    /// <summary>
    /// The avatar goes in this object's Image and the name in the TextMeshPro label of its child at
    /// index 1, as Awake, SynData and the guest fallback all assume.
    /// </summary>
    public GameObject fbProfile;

    // ads pacakage
    public bool isAdsSubscribe;

    private Sprite lastAds;
    private Sprite currentAds;

    public Sprite guestImage;
    public  GameObject customAds;
    /// <summary>
    /// Parallel to adsLink: a sprite's index here picks its link there, so both arrays need the
    /// same order and length.
    /// </summary>
    public Sprite[] customAdsList;
    public string[] adsLink;
    int makeCopyOfNextRewardTime;
    TimeSpan timeSnap;
    void Awake() {

        // The guest values go in first so the header shows something until SynData's connection
        // check calls back.
        fbProfile.GetComponent<Image>().sprite = guestImage;

        fbProfile.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "Guest";

        GameSparkManager.instance.gmController = this;

        // Starts the repeating subscription check; the banner test below reads isAdsSubscribe as
        // it stands at this point.
        checkAdPackageStatus();

        if (GoogleBannerAd._Instance != null && isAdsSubscribe == false) {
            GoogleBannerAd._Instance.ShowBannerAd();
        }
        // The rotation starts at once and repeats every 30 seconds; generateCustomAds does nothing
        // while subscribed, so leaving it running is harmless.
        InvokeRepeating("generateCustomAds", 0f, 30f);
    }

    public void checkAdPackageStatus() {
        // Cancelling first stops repeated calls from stacking several once-per-second checks.
        CancelInvoke("checkPackStatus");
        InvokeRepeating("checkPackStatus", 0f, 1.0f);
    }

    void Start() {
        SynData();

    }

    public void SynData() {

        // The login test only runs when the connection check reports true; both branches then run
        // the same four achievement checks, so streaks still advance offline.
        StartCoroutine(FacebookManager._Instance.checkInternetConnection((isConnected) => {
            if (isConnected) {

                // Both logins are required; if either is missing the header goes back to guest,
                // for example after a Facebook logout.
                if (GameSparkManager.instance.isLoggedIn && Facebook.Unity.FB.IsLoggedIn) {

                    fbProfile.GetComponent<Image>().sprite = FacebookManager._Instance.profilePic;
                    fbProfile.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = FacebookManager._Instance.PlayerName;

                }
                else {
                    fbProfile.GetComponent<Image>().sprite = guestImage;
                    fbProfile.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "Guest";

                }

                Checkplay2DaysAchievement();
                Checkplay3DaysAchievement();
                Checkplay5DaysAchievement();
                checkPlaygameAchievement();

            }
            else {

                Checkplay2DaysAchievement();
                Checkplay3DaysAchievement();
                Checkplay5DaysAchievement();
                checkPlaygameAchievement();
            }

        }));

    }

    void generateCustomAds() {
        if (isAdsSubscribe == false) {
            // Loops until the pick differs from the last shown sprite, so the banner never repeats
            // twice in a row. On the first call both are null, so the loop always runs at least
            // once. A one-entry list keeps showing its one sprite.
            while (lastAds == currentAds && (currentAds == null || customAdsList.Length > 1)) {
                currentAds = customAdsList[UnityEngine.Random.Range(0, customAdsList.Length)];
            }
            // The link is copied into a local so the click handler keeps this sprite's link even
            // after later rotations change currentAds.
            string RedirLink = adsLink[Array.IndexOf(customAdsList, currentAds)];
            // Example: with banner_width 320 and banner_height 50 the image becomes 450 by 65 and
            // sits at x = -225, shifted left by half its new width.
            customAds.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(GameSparkManager.instance.banner_width + 130, GameSparkManager.instance.banner_height + 15);
            customAds.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(-((GameSparkManager.instance.banner_width + 130) / 2), 0, 0);
            customAds.transform.GetChild(0).GetComponent<Image>().sprite = currentAds;
            // Clearing the listeners leaves exactly one handler; otherwise every 30-second
            // rotation would add another OpenURL.
            customAds.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            customAds.GetComponentInChildren<Button>().onClick.AddListener(delegate {
                Application.OpenURL(RedirLink);
            });
            lastAds = currentAds;
        }

    }

    // check player purchase add package or not
    public void checkPackStatus() {
        // Nothing happens until both keys exist, so without a purchase record isAdsSubscribe keeps
        // its current value. The stored next time is compared as Unix seconds with the local
        // clock.
        if (PlayerPrefs.HasKey("pack_sub_time") && PlayerPrefs.HasKey("pack_sub_nexttime")) {
            if (GetServerTime.DateTimeToUnixTimestamp(DateTime.Now) >= PlayerPrefs.GetInt("pack_sub_nexttime")) {
                // On expiry the repeat stops, so this branch runs once; both ad types return, the
                // rotation restarts without duplicates, and the flag clears. Calling
                // checkAdPackageStatus resumes checking.
                CancelInvoke("checkPackStatus");

                if (GoogleBannerAd._Instance != null) {
                    GoogleBannerAd._Instance.ShowBannerAd();
                }
                customAds.SetActive(true);
                CancelInvoke("generateCustomAds");
                InvokeRepeating("generateCustomAds", 0f, 30.0f);
                isAdsSubscribe = false;
            }
            else {
                // While the package is active, each tick hides both the Google banner and the
                // custom ads.
                if (GoogleBannerAd._Instance != null) {
                    GoogleBannerAd._Instance.HideBannerAd();
                }
                customAds.SetActive(false);
                isAdsSubscribe = true;
            }
        }
    }
    void checkPlaygameAchievement() {
        if (PlayerPrefs.HasKey("Play_5Game")) {
            // A stored count is copied into GameSparkManager only when logged out; when logged in,
            // its existing value is left as is.
            if (GameSparkManager.instance.isLoggedIn == false) {
                GameSparkManager.instance.Play_5Game = PlayerPrefs.GetInt("Play_5Game");
            }
        }
        else {
            // A missing counter is created as 0 locally and, only when logged in, sent to the
            // server record.
            PlayerPrefs.SetInt("Play_5Game", 0);
            GameSparkManager.instance.Play_5Game = 0;
            if (GameSparkManager.instance.isLoggedIn) {
                GameSparkManager.instance.SetOtherAchievemntsData(0, "Play_5Game");
            }
        }

        if (PlayerPrefs.HasKey("Play_10Game")) {
            if (GameSparkManager.instance.isLoggedIn == false) {
                GameSparkManager.instance.Play_10Game = PlayerPrefs.GetInt("Play_10Game");
            }
        }
        else {
            PlayerPrefs.SetInt("Play_10Game", 0);
            GameSparkManager.instance.Play_10Game = 0;
            if (GameSparkManager.instance.isLoggedIn) {
                GameSparkManager.instance.SetOtherAchievemntsData(0, "Play_10Game");
            }
        }
        // These three keys are only seeded with 0 when absent; unlike the counters above, this
        // send does not check isLoggedIn.
        if (!PlayerPrefs.HasKey("firstPurchase")) {
            PlayerPrefs.SetInt("firstPurchase", 0);
            GameSparkManager.instance.SetOtherAchievemntsData(0, "firstPurchase");
        }

        if (!PlayerPrefs.HasKey("Achieve_2Deck")) {
            PlayerPrefs.SetInt("Achieve_2Deck", 0);
            GameSparkManager.instance.SetOtherAchievemntsData(0, "Achieve_2Deck");
        }

        if (!PlayerPrefs.HasKey("HighScore")) {
            PlayerPrefs.SetInt("HighScore", 0);
            GameSparkManager.instance.SetOtherAchievemntsData(0, "HighScore");
        }


        // The Facebook_Logged flag makes this block run once after it changes to 1. fb_first_login
        // is never removed in this file, so the notification appears only the first time. The last
        // argument is 3 when AchievementNotificationPanel exists, else 0.
        if (Facebook.Unity.FB.IsLoggedIn && PlayerPrefs.GetInt("Facebook_Logged") != 1) {
            Debug.Log("facebook");
            PlayerPrefs.SetInt("Facebook_Logged", 1);
            if (!PlayerPrefs.HasKey("fb_first_login")) {
                PlayerPrefs.SetInt("fb_first_login", 1);
                StartCoroutine(FindObjectOfType<SetMove_Score_Time>().achievementNotifcationPnale("Facebook Login Achieved", (GameObject.Find("AchievementNotificationPanel") != null) ? 3 : 0));
            }
            GameSparkManager.instance.SetOtherAchievemntsData(PlayerPrefs.GetInt("Facebook_Logged"), "Facebook_Logged");

        }
    }

    public void Checkplay2DaysAchievement() {
        // With no stored streak, today is recorded with value "1". Otherwise only a one-entry
        // dictionary is in progress; two entries mean the streak is already complete and is
        // skipped.
        if (!PlayerPrefs.HasKey("Play_2Days")) {
            checkDayDifferent(GameSparkManager.instance.day2_dict, "1", "Play_2Days");

        }
        else {

            GameSparkManager.instance.day2_dict = GameSparkManager.instance.StringToDictionary(PlayerPrefs.GetString("Play_2Days"));
            if (GameSparkManager.instance.day2_dict.Count > 0 && GameSparkManager.instance.day2_dict.Count < 2) {
                DateTime currentDate = DateTime.Now;
                DateTime storedDate = DateTime.Parse(GameSparkManager.instance.day2_dict.ElementAt(0).Key);

                // Only the stored date is truncated to midnight. The current time keeps its clock
                // part, so diff.Days counts whole days since the start of the first stored day.
                TimeSpan diff = currentDate.Subtract(storedDate.Date);
                // Example: a first play Monday at 21:00 stores Monday as "1"; on Tuesday at 08:00
                // the difference is 1 day 8 hours, so Days is 1, Tuesday is added as "Complete"
                // and the notification shows. A second play on Monday gives Days 0 and changes
                // nothing.
                if (diff.Days == 1) {

                    if (int.Parse(GameSparkManager.instance.day2_dict.ElementAt(0).Value) == 1) {
                        print("Date Only Difference" + diff);
                        checkDayDifferent(GameSparkManager.instance.day2_dict, "Complete", "Play_2Days");
                        StartCoroutine(FindObjectOfType<SetMove_Score_Time>().achievementNotifcationPnale("Play for 2 consecutive", (GameObject.Find("AchievementNotificationPanel") != null) ? 3 : 0));

                    }


                }
                else if (diff.Days >= 2) {
                    // Deleting the key makes the next call start a fresh streak; the emptied
                    // dictionary is also sent to GameSparkManager when logged in.
                    PlayerPrefs.DeleteKey("Play_2Days");
                    GameSparkManager.instance.day2_dict.Clear();
                    if (GameSparkManager.instance.isLoggedIn) {
                        GameSparkManager.instance.SetPlayDaysData(GameSparkManager.instance.day2_dict,
                            "Play_2Days");
                    }
                }




            }


        }

    }
    public void Checkplay3DaysAchievement() {
        if (!PlayerPrefs.HasKey("Play_3Days")) {
            checkDayDifferent(GameSparkManager.instance.day3_dict, "1", "Play_3Days");

        }
        else {

            GameSparkManager.instance.day3_dict = GameSparkManager.instance.StringToDictionary(PlayerPrefs.GetString("Play_3Days"));
            // Day n of the streak (counting from 0) is accepted only if the dictionary holds
            // exactly n entries and the last one has value n; Mon "1", Tue "2", Wed "Complete"
            // completes it.
            if (GameSparkManager.instance.day3_dict.Count > 0 && GameSparkManager.instance.day3_dict.Count < 3) {
                DateTime currentDate = DateTime.Now;
                DateTime storedDate = DateTime.Parse(GameSparkManager.instance.day3_dict.ElementAt(0).Key);

                TimeSpan diff = currentDate.Subtract(storedDate.Date);
                if (diff.Days == 1) {

                    if (int.Parse(GameSparkManager.instance.day3_dict.ElementAt(0).Value) == 1) {
                        checkDayDifferent(GameSparkManager.instance.day3_dict, "2", "Play_3Days");

                    }


                }
                else if (diff.Days == 2 && GameSparkManager.instance.day3_dict.Count == 2) {

                    if (int.Parse(GameSparkManager.instance.day3_dict.ElementAt(1).Value) == 2) {

                        checkDayDifferent(GameSparkManager.instance.day3_dict, "Complete", "Play_3Days");
                        StartCoroutine(FindObjectOfType<SetMove_Score_Time>().achievementNotifcationPnale("Play for 3 consecutive", (GameObject.Find("AchievementNotificationPanel") != null) ? 3 : 0));

                    }


                }
                else
              if (diff.Days >= 3 || (diff.Days == 2 && GameSparkManager.instance.day3_dict.Count != 2)) {
                    // A reset follows a gap of three or more days, or a second-day check without
                    // exactly two entries, which means a day was skipped.
                    PlayerPrefs.DeleteKey("Play_3Days");
                    GameSparkManager.instance.day3_dict.Clear();
                    if (GameSparkManager.instance.isLoggedIn) {
                        GameSparkManager.instance.SetPlayDaysData(GameSparkManager.instance.day3_dict,
                            "Play_3Days");
                    }
                }




            }


        }

    }
    public void Checkplay5DaysAchievement() {
        if (!PlayerPrefs.HasKey("Play_5Days")) {
            checkDayDifferent(GameSparkManager.instance.day5_dict, "1", "Play_5Days");

        }
        else {

            GameSparkManager.instance.day5_dict = GameSparkManager.instance.StringToDictionary(PlayerPrefs.GetString("Play_5Days"));
            // Same pattern as the three-day streak: values "1" to "4" for days 0 to 3, then
            // "Complete" when day 4 finds four entries with "4" last.
            if (GameSparkManager.instance.day5_dict.Count > 0 && GameSparkManager.instance.day5_dict.Count < 5) {
                DateTime currentDate = DateTime.Now;
                DateTime storedDate = DateTime.Parse(GameSparkManager.instance.day5_dict.ElementAt(0).Key);

                TimeSpan diff = currentDate.Subtract(storedDate.Date);
                if (diff.Days == 1) {

                    if (int.Parse(GameSparkManager.instance.day5_dict.ElementAt(0).Value) == 1) {
                        checkDayDifferent(GameSparkManager.instance.day5_dict, "2", "Play_5Days");

                    }


                }
                else if (diff.Days == 2 && GameSparkManager.instance.day5_dict.Count == 2) {

                    if (int.Parse(GameSparkManager.instance.day5_dict.ElementAt(1).Value) == 2) {

                        checkDayDifferent(GameSparkManager.instance.day5_dict, "3", "Play_5Days");


                    }


                }
                else if (diff.Days == 3 && GameSparkManager.instance.day5_dict.Count == 3) {

                    if (int.Parse(GameSparkManager.instance.day5_dict.ElementAt(2).Value) == 3) {

                        checkDayDifferent(GameSparkManager.instance.day5_dict, "4", "Play_5Days");


                    }

                }
                else
                if (diff.Days == 4 && GameSparkManager.instance.day5_dict.Count == 4) {

                    if (int.Parse(GameSparkManager.instance.day5_dict.ElementAt(3).Value) == 4) {

                        checkDayDifferent(GameSparkManager.instance.day5_dict, "Complete", "Play_5Days");
                        StartCoroutine(FindObjectOfType<SetMove_Score_Time>().achievementNotifcationPnale("Play for 5 consecutive", (GameObject.Find("AchievementNotificationPanel") != null) ? 3 : 0));

                    }

                }
                else
              if (diff.Days >= 5 || (diff.Days == 4 && GameSparkManager.instance.day5_dict.Count != 4) || (diff.Days == 3 && GameSparkManager.instance.day5_dict.Count != 3) || (diff.Days == 2 && GameSparkManager.instance.day5_dict.Count != 2)) {
                    // Resets on a gap of five or more days, or when day 2, 3 or 4 is reached
                    // without a matching entry count, meaning a missed day.
                    PlayerPrefs.DeleteKey("Play_5Days");
                    GameSparkManager.instance.day5_dict.Clear();
                    if (GameSparkManager.instance.isLoggedIn) {
                        GameSparkManager.instance.SetPlayDaysData(GameSparkManager.instance.day5_dict, "Play_5Days");
                    }
                }
            }


        }

    }
    void checkDayDifferent(Dictionary<string, string> dic, string setvalue, string prefsKey) {
        // Keys are DateTime.Today strings, so a second call on the same day is ignored and the
        // entry count equals the number of distinct play days. The passed dictionary is changed in
        // place, so the GameSparkManager dictionary itself grows.
        if (!dic.ContainsKey(DateTime.Today.ToString())) {
            dic.Add(DateTime.Today.ToString(), setvalue);
            PlayerPrefs.SetString(prefsKey, GameSparkManager.instance.DictionaryToString(dic));
            if (GameSparkManager.instance.isLoggedIn) {
                GameSparkManager.instance.SetPlayDaysData(dic, prefsKey);
            }
        }
    }


    /// <summary>
    /// check Facebook
    /// </summary>
    public void checkFacebookinGame() {
        // Clears the Loading and Pause_Dialog objects if present, resetting timeScale to 1 after
        // the pause. It then shows the custom ads unless subscribed, re-syncs the profile and
        // achievements, and shows the Google banner.
        if (GameObject.Find("Loading") != null) {
            Destroy(GameObject.Find("Loading"));
        }
        if (GameObject.Find("Pause_Dialog")) {
            Destroy(GameObject.Find("Pause_Dialog"));
            Time.timeScale = 1;
        }
        if (isAdsSubscribe == false) {
            customAds.SetActive(true);
        }
        SynData();
        if (GoogleBannerAd._Instance != null) {
            GoogleBannerAd._Instance.ShowBannerAd();

        }
    }
}
