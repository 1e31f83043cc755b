/*
 * Lets the player pick exactly bundleCount card back sets (2, 3 or 4) and buy them as one bundle,
 * using its own message popup. OnEnable builds a tile for each sprite in bundleSet whose
 * PlayerPrefs key, the sprite name itself, is still 0, and clicks toggle a tile's marker and its
 * name in selectedSetList. purchaseMultipleCardSet starts the IAPMethods purchase of the matching
 * size. FinallyBuyCardBackBundle marks the chosen sets owned, updates the deck counter and
 * achievements and refreshes Theme_dialog.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PurchaseCardBackSet : MonoBehaviour
{
    private Theme_dialog themeDlg;
    public GameObject popup;
    public GameObject panelPrefab;
    public GameObject content;
    public List<Sprite> bundleSet;
    List<string> selectedSetList;
    public int bundleCount;
    public TextMeshProUGUI title;
    public TextMeshProUGUI popupDes;

    private int setsSelectCounter;
    /// <summary>
    /// OnEnable runs before Start, so panelGenerator cannot rely on themeDlg or selectedSetList.
    /// </summary>
    private void OnEnable()
    {
        panelGenerator();
    }

    // Start is called before the first frame update
    void Start()
    {
        themeDlg = FindObjectOfType<Theme_dialog>();
        selectedSetList = new List<string>();
        setsSelectCounter = 0;

        if (bundleCount == 2)
        {
            title.text = "Select Any 2 Bundle";
        }
        else if(bundleCount == 3)
        {
            title.text = "Select Any 3 Bundle";
        }
        else if(bundleCount == 4)
        {
            title.text = "Select Any 4 Bundle";
        }

    }

    public void selecetSet()
    {
        // The clicked Button is the EventSystem's selected object, so it identifies the tile; a
        // bundleCount other than 2, 3 or 4 ignores the click.
        GameObject currentSet = EventSystem.current.currentSelectedGameObject;

        if(bundleCount == 2)
        {
            selectSets(currentSet, 2);
        }
        else if(bundleCount == 3)
        {
            selectSets(currentSet, 3);
        }
        else if(bundleCount == 4)
        {
            selectSets(currentSet, 4);
        }
    }

    private void selectSets(GameObject currentSet, int selectedSet)
    {
        // Child 1 of a tile is its marker. A free tile is marked only below the limit, and a
        // marked one is always unmarked. With bundleCount 2 and two marked, a third click shows
        // the title text in the popup.
        if (!currentSet.transform.GetChild(1).gameObject.activeSelf && setsSelectCounter < selectedSet)
        {
            currentSet.transform.GetChild(1).gameObject.SetActive(true);
            setsSelectCounter++;
            selectedSetList.Add(currentSet.name);
        }
        else if(currentSet.transform.GetChild(1).gameObject.activeSelf)
        {
            currentSet.transform.GetChild(1).gameObject.SetActive(false);
            setsSelectCounter--;
            selectedSetList.Remove(currentSet.name);
        }
        else
        {
            showPopup(title.text);
        }
    }

    public void purchaseMultipleCardSet()
    {
        
       

        IAPMethods iapMtd = FindObjectOfType<IAPMethods>();

        // The IAP product is chosen only when the selection size equals bundleCount; fewer
        // selections show how many to pick, so one of two gives "Select 2 Bundle".
        if ((selectedSetList.Count == 2 && bundleCount == 2) || (selectedSetList.Count == 3 && bundleCount == 3)
            || (selectedSetList.Count == 4 && bundleCount == 4))
        {
            if (selectedSetList.Count == 2)
            {
                iapMtd.cardBackBundle_2();

               
            }
            else if (selectedSetList.Count == 3)
            {
                iapMtd.cardBackBundle_3();
            }
            else if (selectedSetList.Count == 4)
            {
                iapMtd.cardBackBundle_4();
            }
        }
        else
        {
            if(bundleCount == 2 && selectedSetList.Count < 2)
            {
                showPopup("Select 2 Bundle");
            }
            else if(bundleCount == 3 && selectedSetList.Count < 3)
            {
                showPopup("Select 3 Bundle");
            }
            else if(bundleCount == 4 && selectedSetList.Count < 4)
            {
                showPopup("Select 4 Bundle");
            }
        }
        
    }

    public void FinallyBuyCardBackBundle()
    {
        SetMove_Score_Time setmove_score = FindObjectOfType<SetMove_Score_Time>();

        if ((selectedSetList.Count == 2 && bundleCount == 2) || (selectedSetList.Count == 3 && bundleCount == 3)
            || (selectedSetList.Count == 4 && bundleCount == 4))
        {
            foreach (string str in selectedSetList)
            {
                // Only names that contain one of these five set labels get their owned flag and
                // lose their tile; any other name goes straight to the dictionary step below.
                if(str.Contains("Easter Set"))
                {
                    PlayerPrefs.SetInt(str, 1);
                    Destroy(content.transform.Find(str).gameObject);
                }
                else if(str.Contains("Halloween Set"))
                {
                    PlayerPrefs.SetInt(str, 1);
                    Destroy(content.transform.Find(str).gameObject);
                }
                else if (str.Contains("Animal Set"))
                {
                    PlayerPrefs.SetInt(str, 1);
                    Destroy(content.transform.Find(str).gameObject);
                }
                else if (str.Contains("Holiday Set"))
                {
                    PlayerPrefs.SetInt(str, 1);
                    Destroy(content.transform.Find(str).gameObject);
                }
                else if (str.Contains("Hipster Set"))
                {
                    PlayerPrefs.SetInt(str, 1);
                    Destroy(content.transform.Find(str).gameObject);
                }


                // Each name is added once, then the whole dictionary is saved under
                // CardBack_Purchase and sent on every pass, and the theme's card set list is
                // rebuilt each time.
                if (!GameSparkManager.instance.Cardback_dict.ContainsKey(str))
                {
                    GameSparkManager.instance.Cardback_dict.Add(str, "1");
                }

                PlayerPrefs.SetString("CardBack_Purchase", GameSparkManager.instance.DictionaryToString(GameSparkManager.instance.Cardback_dict));
                GameSparkManager.instance.SetPlayDaysData(GameSparkManager.instance.Cardback_dict, "Card_back");
                themeDlg.generateBackCardSet();

                // Achieve_2Deck counts sets bought across purchases and feeds the 2Deck and 5Deck
                // progress bars. Example: from 1, buying two sets gives 2, which is reported with
                // "Collect 2 Decks", and then 3, which is reported.
                PlayerPrefs.SetInt("Achieve_2Deck", PlayerPrefs.GetInt("Achieve_2Deck") + 1);
                // Values of 6 and above are no longer sent to GameSparkManager, while the local
                // count keeps rising.
                if (PlayerPrefs.GetInt("Achieve_2Deck") < 6)
                {
                    GameSparkManager.instance.SetOtherAchievemntsData(PlayerPrefs.GetInt("Achieve_2Deck"), "Achieve_2Deck");
                }

                // The count rises by one per set, so each threshold is met once on the way up;
                // counts already past 5 notify nothing.
                if (PlayerPrefs.GetInt("Achieve_2Deck") == 2)
                {
                    StartCoroutine(setmove_score.achievementNotifcationPnale("Collect 2 Decks", GameObject.Find("AchievementNotificationPanel") == null ? 0 : 3));
                }
                else if (PlayerPrefs.GetInt("Achieve_2Deck") == 5)
                {
                    StartCoroutine(setmove_score.achievementNotifcationPnale("Collect 5 Decks", GameObject.Find("AchievementNotificationPanel") == null ? 0 : 3));
                }


            }

            // Whichever dialog makes the first purchase reports it, and the key is then set to 1
            // in either case.
            if (PlayerPrefs.GetInt("firstPurchase") == 0)
            {
                GameSparkManager.instance.SetOtherAchievemntsData(1, "firstPurchase");
                StartCoroutine(setmove_score.achievementNotifcationPnale("Make First purchase", GameObject.Find("AchievementNotificationPanel") == null ? 0 : 3));
            }
            PlayerPrefs.SetInt("firstPurchase", 1);
            showPopup("Success");
            selectedSetList.Clear();
        }
    }

    private void panelGenerator()
    {

        for(int i = 0; i < bundleSet.Count; i++)
        {
            // A missing key reads as 0, so sets never bought get a tile.
            if (PlayerPrefs.GetInt(bundleSet[i].name) == 0)
            {
                GameObject objt = Instantiate(panelPrefab);

                if (objt != null)
                {
                    objt.transform.SetParent(content.transform);

                    objt.transform.GetChild(0).GetComponent<Image>().sprite = bundleSet[i];
                    objt.name = bundleSet[i].name;

                    objt.transform.GetChild(1).gameObject.SetActive(false);

                    objt.GetComponent<RectTransform>().localPosition = Vector3.zero;
                    objt.GetComponent<RectTransform>().localScale = Vector3.one;

                    objt.GetComponent<Button>().onClick.AddListener(selecetSet);

                }
            }
        }
    }

    private void showPopup(string str)
    {
        popup.SetActive(true);
        popupDes.text = str;
    }

    public void popupOk()
    {
        // Refreshes Theme_dialog's bundle buy button before hiding, whether the message was
        // Success or a prompt.
        themeDlg.SetCardBundleBuyButton();
        popup.SetActive(false);
    }
    public void Close()
    {
        Destroy(gameObject);
    }


}
