/*
 * Lets the player pick exactly bundleCount locked backgrounds (2, 3 or 4) and buy them as one
 * bundle. OnEnable builds a tile for each sprite in lockBG that is not yet owned, and clicking a
 * tile toggles its marker and its name in selectedBackgroungList. purchaseMultipleBackgroungdSet
 * starts the IAPMethods purchase of the matching size. FinallyBuyBackgroundBundle records each
 * chosen background as owned, removes its tile, saves and syncs the ownership dictionary and
 * refreshes Theme_dialog, which also shows every message here.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PurchaseBackgroundDialog : MonoBehaviour
{
    private Theme_dialog themeDlg;
    public GameObject popup;
    public GameObject panelPrefab;
    public GameObject content;
    public Sprite[] lockBG;
    public Sprite[] unlockBG;

    List<string> selectedBackgroungList;
    public int bundleCount;
    public TextMeshProUGUI title;
    public TextMeshProUGUI popupDes;

    private int setsSelectCounter;

    /// <summary>
    /// OnEnable runs before Start, so panelGenerator must not use themeDlg or the selection list,
    /// which Start sets up.
    /// </summary>
    private void OnEnable()
    {
        panelGenerator();
    }

    // Start is called before the first frame update
    void Start()
    {
        themeDlg = FindObjectOfType<Theme_dialog>();
        selectedBackgroungList = new List<string>();
        setsSelectCounter = 0;

        // Any other bundleCount leaves the title as it is in the scene and makes selecetSet ignore
        // clicks.
        if (bundleCount == 2)
        {
            title.text = "Select Any 2 Bundle";
        }
        else if (bundleCount == 3)
        {
            title.text = "Select Any 3 Bundle";
        }
        else if (bundleCount == 4)
        {
            title.text = "Select Any 4 Bundle";
        }

    }

    public void selecetSet()
    {
        // The clicked Button becomes the EventSystem's selected object, so it identifies the tile.
        GameObject currentSet = EventSystem.current.currentSelectedGameObject;

        if (bundleCount == 2)
        {
            selectSets(currentSet, 2);
        }
        else if (bundleCount == 3)
        {
            selectSets(currentSet, 3);
        }
        else if (bundleCount == 4)
        {
            selectSets(currentSet, 4);
        }
    }

    private void selectSets(GameObject currentSet, int selectedSet)
    {
        // Child 1 of a tile is its selection marker. A free tile is marked only while fewer than
        // the limit are chosen, and a marked tile is always unmarked. Otherwise the limit is
        // reached: with bundleCount 3 and three marked, a fourth click shows "Select Any 3
        // Bundle".
        if (!currentSet.transform.GetChild(1).gameObject.activeSelf && setsSelectCounter < selectedSet)
        {
            currentSet.transform.GetChild(1).gameObject.SetActive(true);
            setsSelectCounter++;
            selectedBackgroungList.Add(currentSet.name);
        }
        else if (currentSet.transform.GetChild(1).gameObject.activeSelf)
        {
            currentSet.transform.GetChild(1).gameObject.SetActive(false);
            setsSelectCounter--;
            selectedBackgroungList.Remove(currentSet.name);
        }
        else
        {
            themeDlg.showPopup(title.text);
        }
    }

    public void purchaseMultipleBackgroungdSet()
    {
        IAPMethods iapMtd = FindObjectOfType<IAPMethods>();

        // The purchase starts only when the selection size equals bundleCount, and the count then
        // picks the IAP product. A smaller selection shows a prompt naming how many to pick.
        if ((selectedBackgroungList.Count == 2 && bundleCount == 2) || (selectedBackgroungList.Count == 3 && bundleCount == 3)
            || (selectedBackgroungList.Count == 4 && bundleCount == 4))
        {
            if (selectedBackgroungList.Count == 2)
            {
                iapMtd.backgroundBundle_2();


               
            }
            else if (selectedBackgroungList.Count == 3)
            {
                iapMtd.backgroundBundle_3();
            }
            else if (selectedBackgroungList.Count == 4)
            {
                iapMtd.backgroundBundle_4();
            }
        }
        else
        {
            if (bundleCount == 2 && selectedBackgroungList.Count < 2)
            {
                themeDlg.showPopup("Select 2 Bundle");
            }
            else if (bundleCount == 3 && selectedBackgroungList.Count < 3)
            {
                themeDlg.showPopup("Select 3 Bundle");
            }
            else if (bundleCount == 4 && selectedBackgroungList.Count < 4)
            {
                themeDlg.showPopup("Select 4 Bundle");
            }
        }

    }

    public void FinallyBuyBackgroundBundle()
    {
        SetMove_Score_Time setmove_score = FindObjectOfType<SetMove_Score_Time>();

        if ((selectedBackgroungList.Count == 2 && bundleCount == 2) || (selectedBackgroungList.Count == 3 && bundleCount == 3)
            || (selectedBackgroungList.Count == 4 && bundleCount == 4))
        {
            foreach (string str in selectedBackgroungList)
            {
                // A set bg_ key is what keeps panelGenerator from building this tile again.
                PlayerPrefs.SetInt("bg_" + str, 1);
                // Find looks up the tile by the name panelGenerator gave it, and Destroy removes
                // it at the end of the frame.
                Destroy(content.transform.Find(str).gameObject);


                if (!GameSparkManager.instance.Background_dict.ContainsKey(str)) 
                { 
                    GameSparkManager.instance.Background_dict.Add(str, "1");
                }
               
                // The whole dictionary is saved and sent on each pass, so the last pass carries
                // every chosen name.
                PlayerPrefs.SetString("Background_Purchase", GameSparkManager.instance.DictionaryToString(GameSparkManager.instance.Background_dict));
                GameSparkManager.instance.SetPlayDaysData(GameSparkManager.instance.Background_dict, "Background");

            }

            if (PlayerPrefs.GetInt("firstPurchase") == 0)
            {
                GameSparkManager.instance.SetOtherAchievemntsData(1, "firstPurchase");
                // firstPurchase is shared with the card back dialog; the second argument is 3 when
                // an AchievementNotificationPanel is active and 0 otherwise.
                StartCoroutine(setmove_score.achievementNotifcationPnale("Make First Purchase", GameObject.Find("AchievementNotificationPanel") == null ? 0 : 3));
            }
            PlayerPrefs.SetInt("firstPurchase", 1);
            themeDlg.generateBackgroundPanel();
            themeDlg.showPopup("Success");
            selectedBackgroungList.Clear();
        }

    }

    private void panelGenerator()
    {

        for (int i = 0; i < lockBG.Length; i++)
        {

            // A missing key reads as 0, so backgrounds never bought get a tile.
            if (PlayerPrefs.GetInt("bg_" + lockBG[i].name) == 0)
            {
                GameObject objt = Instantiate(panelPrefab);

                if (objt != null)
                {
                    objt.transform.SetParent(content.transform);

                    objt.transform.GetChild(0).GetComponent<Image>().sprite = lockBG[i];
                    objt.name = lockBG[i].name;

                    objt.transform.GetChild(1).gameObject.SetActive(false);

                    // SetParent keeps the world transform by default, so the local position and
                    // scale are reset here.
                    objt.GetComponent<RectTransform>().localPosition = Vector3.zero;
                    objt.GetComponent<RectTransform>().localScale = Vector3.one;

                    objt.GetComponent<Button>().onClick.AddListener(selecetSet);

                }
            }
        }
    }
    public void popupOk()
    {
        popup.SetActive(false);
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
