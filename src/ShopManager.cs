/*
 * Manages a time-limited no-ads subscription. The 7, 15 and 30 day buttons store a start and an
 * end Unix timestamp in PlayerPrefs, report them to GameSparkManager, and mark GameController as
 * subscribed. A once-per-second counter then hides the ads and shows the remaining time on the
 * button that matches the pack length. Once GameController reports the subscription inactive, the
 * counter restores the buttons and clears the stored purchase data. Each entry point calls
 * checkPackStatus before reading isAdsSubscribe so that the flag is current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopManager : MonoBehaviour
{
    GameController gmController;
    /// <summary>
    /// NoADS_logo and Subscribe_text are indexed together per pack, 0 for 7 days, 1 for 15 and 2
    /// for 30; Subscribe_text needs at least as many entries as NoADS_logo.
    /// </summary>
    public List<GameObject> NoADS_logo;
    public List<TextMeshProUGUI> Subscribe_text;
    public List<Button> All_NoADS_btn;
    public List<Button> All_Undo_btn;
    public List<Button> All_cardBack_buddle;
    public List<Button> All_Background_buddle;

    // Start is called before the first frame update
    void Start()
    {
        gmController = FindObjectOfType<GameController>();
        gmController.checkPackStatus();
        // The countdown runs only while a subscription is active.
        if (gmController.isAdsSubscribe)
            InvokeRepeating("DateTimeCounter", 0f, 1f);
        else
            CancelInvoke("DateTimeCounter");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void day_7_ads()
    {
        gmController.checkPackStatus();
        if (gmController.isAdsSubscribe == false)
        {
            // The pack length is passed in seconds: 7 * 24 * 60 * 60 = 604800.
            subscribeAdsPack(7 * 24 * 60 * 60);
        }
        else
        {
            // Refused while any pack is active; a Theme_dialog must be in the scene to show the
            // message.
            FindObjectOfType<Theme_dialog>().showPopup("Pack Already Subscribed.");
        }
    }

    public void day_15_ads()
    {
        gmController.checkPackStatus();
        if (gmController.isAdsSubscribe == false)
        {
            subscribeAdsPack(15 * 24 * 60 * 60);
        }
        else
        {
            FindObjectOfType<Theme_dialog>().showPopup("Pack Already Subscribed.");
        }
    }

    public void day_30_ads()
    {
        gmController.checkPackStatus();
        if (gmController.isAdsSubscribe == false)
        {
            subscribeAdsPack(30 * 24 * 60 * 60);
        }
        else
        {
            FindObjectOfType<Theme_dialog>().showPopup("Pack Already Subscribed.");
        }
    }

    void subscribeAdsPack(int dayPack)
    {
        Debug.Log("Pake Is  : " + dayPack);
        // New timestamps are written only on a first purchase or once the stored end time has
        // passed; otherwise the stored dates are kept.
        if (!PlayerPrefs.HasKey("pack_sub_time"))
        {
            PlayerPrefs.SetInt("pack_sub_time", GetServerTime.DateTimeToUnixTimestamp(DateTime.Now));
            // The end is the start plus the pack length, so a start of 1000 with 604800 gives
            // 605800. Both are sent as "start,end".
            PlayerPrefs.SetInt("pack_sub_nexttime", (PlayerPrefs.GetInt("pack_sub_time") + dayPack));

            Debug.Log("string : " + PlayerPrefs.GetInt("pack_sub_time").ToString() + "," + PlayerPrefs.GetInt("pack_sub_nexttime").ToString() + "," + dayPack.ToString());
            GameSparkManager.instance.setPurchseData(PlayerPrefs.GetInt("pack_sub_time").ToString() + "," + PlayerPrefs.GetInt("pack_sub_nexttime").ToString(), "NoADS");
        }
        else if (GetServerTime.DateTimeToUnixTimestamp(DateTime.Now) >= PlayerPrefs.GetInt("pack_sub_nexttime"))
        {
            PlayerPrefs.SetInt("pack_sub_time", GetServerTime.DateTimeToUnixTimestamp(DateTime.Now));
            PlayerPrefs.SetInt("pack_sub_nexttime", (PlayerPrefs.GetInt("pack_sub_time") + dayPack));
            GameSparkManager.instance.setPurchseData(PlayerPrefs.GetInt("pack_sub_time").ToString() + "," + PlayerPrefs.GetInt("pack_sub_nexttime").ToString(), "NoADS");
        }
     
            // Runs on every path, so the game is marked subscribed even when the stored dates were
            // left unchanged.
            setTimeinPrefab(dayPack);
     
      
    }

    private void setTimeinPrefab(int dayPack)
    {


        gmController.isAdsSubscribe = true;
        if (GoogleBannerAd._Instance != null)
        { 
            GoogleBannerAd._Instance.HideBannerAd();
        }
    

        // Cancelling first keeps a single repeating counter when a pack is bought while one is
        // already scheduled.
        CancelInvoke("DateTimeCounter");
        InvokeRepeating("DateTimeCounter", 0f, 1f);
    }


    private void DateTimeCounter()
    {
        // Once the subscription lapses, the counter stops itself, resets every pack button to its
        // default logo and label, and clears the NoADS purchase data.
        if (gmController.isAdsSubscribe == false)
        {
            CancelInvoke("DateTimeCounter");
            for (int i = 0; i < NoADS_logo.Count; i++)
            {
                NoADS_logo[i].SetActive(true);
                Subscribe_text[i].text = "NO MORE ADS\n PAK!";
                Subscribe_text[i].fontSize = 13;
            }
            GameSparkManager.instance.setPurchseData(string.Empty, "NoADS");
            return;
        }
     gmController.customAds.SetActive(false);
        DateTime EndDateTime = GetServerTime.UnixTimeStampToDateTime(PlayerPrefs.GetInt("pack_sub_nexttime"));
        DateTime StartDateTime = GetServerTime.UnixTimeStampToDateTime(PlayerPrefs.GetInt("pack_sub_time"));
        // The stored span picks the button: 604800 s is exactly 7 days, so the 7-day label shows
        // the countdown. Spans other than 7, 15 or 30 days update no button.
        int days = EndDateTime.Subtract(StartDateTime).Days;
        // The remaining time is shown as days:hours:minutes:seconds, so 2 days 3 h 4 min 5 s gives
        // "02:03:04:05".
        TimeSpan result = EndDateTime.Subtract(DateTime.Now);

        if (days == 7)
        {
            if (NoADS_logo[0] != null)
            {
                if (NoADS_logo[0].activeSelf)
                    NoADS_logo[0].SetActive(false);
            }
            Subscribe_text[0].text = string.Format("{0:00}:{1:00}:{2:00}:{3:00}", result.Days, result.Hours, result.Minutes, result.Seconds);
            Subscribe_text[0].fontSize = 25;
        }
        else if (days == 15)
        {
            if (NoADS_logo[1] != null)
            {
                if (NoADS_logo[1].activeSelf)
                    NoADS_logo[1].SetActive(false);
            }
            Subscribe_text[1].text = string.Format("{0:00}:{1:00}:{2:00}:{3:00}", result.Days, result.Hours, result.Minutes, result.Seconds);
            Subscribe_text[1].fontSize = 25;
        }
        else if (days == 30)
        {
            if (NoADS_logo[2] != null)
            {
                if (NoADS_logo[2].activeSelf)
                    NoADS_logo[2].SetActive(false);
            }
            Subscribe_text[2].text = string.Format("{0:00}:{1:00}:{2:00}:{3:00}", result.Days, result.Hours, result.Minutes, result.Seconds);
            Subscribe_text[2].fontSize = 25;
        }

    }
}
