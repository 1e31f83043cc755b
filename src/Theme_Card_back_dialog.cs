/*
 * Shows a card-back bundle and handles buying it. generateBundleObjects fills the content
 * container with one CardBack prefab per sprite, locking their buttons while the bundle is
 * unowned. Start needs a Theme_dialog in the scene, and swaps the preview to its unlocked sprite
 * if already owned. buySingleCardSet starts an IAPMethods purchase; finallyBuySingleCardSet
 * records ownership, updates achievements and rebuilds the theme dialog's set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using UnityEngine.EventSystems;
using GameSparks.Api.Responses;
using UnityEngine.SceneManagement;

public class Theme_Card_back_dialog : MonoBehaviour
{
    public Image selected;
    public string obj_name;
    public GameObject content;
    public TextMeshProUGUI text;
    public GameObject buybutton;

    /// <summary>
    /// Assigned in Start; both buy methods read its cardBackBundle arrays and fail if it is still
    /// null.
    /// </summary>
    Theme_dialog themeDlg;

    public void Close()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        themeDlg = FindObjectOfType<Theme_dialog>();
        // PlayerPrefs.GetInt yields 0 for a missing key, so a sprite with no saved flag stays
        // locked. The unlocked sprite sits at the same index in unlock_cardBackBundle as the
        // locked one in cardBackBundle.
        if (PlayerPrefs.GetInt(selected.sprite.name) == 1)
        {
            buybutton.SetActive(false);
            selected.sprite = (Sprite)themeDlg.unlock_cardBackBundle.GetValue(Array.IndexOf(themeDlg.cardBackBundle, selected.sprite));
        }
    }
    public void generateBundleObjects(Sprite[] theme, string bundleName)
    {

        if (content != null)
        {
            for (int i = 0; i < theme.Length; i++)
            {
                // The as cast gives null when the loaded asset is not a GameObject, which the next
                // check skips.
                GameObject prefab = Instantiate(Resources.Load("CardBack")) as GameObject;
                if (prefab != null)
                {
                    // SetParent keeps world position by default, so position and scale are reset
                    // afterwards to place the prefab at unit scale under the layout.
                    prefab.transform.SetParent(content.transform);
                    prefab.GetComponentInChildren<Image>().sprite = theme[i];
                    prefab.GetComponentInChildren<Image>().preserveAspect = true;
                    prefab.GetComponent<RectTransform>().localPosition = Vector3.zero;
                    prefab.GetComponent<RectTransform>().localScale = Vector3.one;
                    prefab.name = theme[i].name;
                    // A bundle flag of 0, or no saved flag, leaves each design unclickable until
                    // purchase.
                    if (PlayerPrefs.GetInt(bundleName) == 0)
                    {
                        prefab.GetComponent<Card_back>().Deck_back_sprite.GetComponent<Button>().enabled = false;
                    }
                }
            }

        }

        if (text != null)
        {
            // For example, obj_name "CLASSIC" with 5 sprites gives "CLASSIC SET CONTAINS 5 CARD
            // DESIGNS. ".
            text.text = obj_name + " SET CONTAINS " + theme.Length + " CARD DESIGNS. ";
        }



    }



    public void buySingleCardSet()
    {
        IAPMethods imap = FindObjectOfType<IAPMethods>();
        // The clicked control's parent holds the preview Image as its first child. Only sprites
        // matching cardBackBundle entries 0 to 4 start a purchase; any other sprite does nothing.
        Sprite selectedSprite = EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Image>().sprite;
        if (selectedSprite == themeDlg.cardBackBundle[0])
        {
            imap.cardDesign_1();
        }
        else if (selectedSprite == themeDlg.cardBackBundle[1])
        {
            imap.cardDesign_2();
        }
        else if (selectedSprite == themeDlg.cardBackBundle[2])
        {
            imap.cardDesign_3();
        }
        else if (selectedSprite == themeDlg.cardBackBundle[3])
        {
            imap.cardDesign_4();
        }
        else if (selectedSprite == themeDlg.cardBackBundle[4])
        {
            imap.cardDesign_5();
        }

    }


    public void finallyBuySingleCardSet()
    {
        var gameObject = EventSystem.current.currentSelectedGameObject;
        Sprite selectedSprite = EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(0).GetComponent<Image>().sprite;
        var achivementScrpt = FindObjectOfType<SetMove_Score_Time>();
        // Uses the sprite name as key, the same key Start checks to mark ownership.
        PlayerPrefs.SetInt(selectedSprite.name, 1);
        if (!GameSparkManager.instance.Cardback_dict.ContainsKey(selectedSprite.name))
        {
            GameSparkManager.instance.Cardback_dict.Add(selectedSprite.name, "1");
        }
        // The whole ownership dictionary is saved locally as a string and also sent under
        // "Card_back".
        PlayerPrefs.SetString("CardBack_Purchase", GameSparkManager.instance.DictionaryToString(GameSparkManager.instance.Cardback_dict));
        GameSparkManager.instance.SetPlayDaysData(GameSparkManager.instance.Cardback_dict, "Card_back");
        buybutton.SetActive(false);
        selected.sprite = (Sprite)themeDlg.unlock_cardBackBundle.GetValue(Array.IndexOf(themeDlg.cardBackBundle, selected.sprite));
        foreach (Transform child in content.transform)
        {
            // Transform converts to bool, so children whose first child is missing or destroyed
            // are skipped.
            if (child.GetChild(0))
            {
                child.GetChild(0).GetComponent<Button>().enabled = true;
            }
        }
        if (PlayerPrefs.GetInt("firstPurchase") == 0)
        {
            GameSparkManager.instance.SetOtherAchievemntsData(1, "firstPurchase");
            // The notification argument is 3 when a panel is already showing, otherwise 0.
            StartCoroutine(FindObjectOfType<SetMove_Score_Time>().achievementNotifcationPnale("Make First Purchase", (GameObject.Find("AchievementNotificationPanel") == null) ? 0 : 3));
        }
        PlayerPrefs.SetInt("firstPurchase", 1);
        PlayerPrefs.SetInt("Achieve_2Deck", PlayerPrefs.GetInt("Achieve_2Deck") + 1);
        // The counter is reported only for values 1 to 5, and notifications fire exactly at 2 and
        // 5.
        if (PlayerPrefs.GetInt("Achieve_2Deck") < 6)
        {
            GameSparkManager.instance.SetOtherAchievemntsData(PlayerPrefs.GetInt("Achieve_2Deck"), "Achieve_2Deck");
        }
        if (PlayerPrefs.GetInt("Achieve_2Deck") == 2)
        {
            StartCoroutine(achivementScrpt.achievementNotifcationPnale("Collect 2 Decks", (GameObject.Find("AchievementNotificationPanel") == null) ? 0 : 3));
        }
        else if (PlayerPrefs.GetInt("Achieve_2Deck") == 5)
        {
            StartCoroutine(achivementScrpt.achievementNotifcationPnale("Collect 5 Decks", (GameObject.Find("AchievementNotificationPanel") == null) ? 0 : 3));
        }

        themeDlg.showPopup("Success");
        themeDlg.generateBackCardSet();

    }

}
