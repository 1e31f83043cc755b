using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a landscape and a portrait copy of the table, and moves foundation cards between them when
/// the device orientation changes.
/// </summary>
public class SceenOrientation : MonoBehaviour
{


    public Sprite defaultBackCard;
    public Sprite defaultBackground;

    public GameObject Land_Canvas;
    public GameObject Porta_Canvas;
    public bool islandScpe;
    public bool isPortrait;
    bool isShiftPending = false;

    void Awake()
    {


        // GetString never returns null, so only HasKey matters here; the saved name must match a
        // sprite under Resources/"Cards Back".
        if (PlayerPrefs.HasKey("Card_Back") && PlayerPrefs.GetString("Card_Back") != null)
        {

            // If the load fails, Back_card becomes null instead of falling back to the default.
            Sprite card_back = Resources.Load<Sprite>("Cards Back/" + PlayerPrefs.GetString("Card_Back"));
            Land_Canvas.GetComponent<MainCanvas>().Back_card = card_back;

        }
        else
        {
            Land_Canvas.GetComponent<MainCanvas>().Back_card = defaultBackCard;

        }

        // A missing key uses the default background; otherwise the index selects from
        // Background_list, and an index out of range leaves the prefab sprite unchanged.
        if (PlayerPrefs.HasKey("Background"))
        {
            for (int i = 0; i < Land_Canvas.GetComponent<Hint_Card>().Background_list.Count; i++)
            {
                if (PlayerPrefs.GetInt("Background") == i)
                {
                    Land_Canvas.GetComponent<MainCanvas>().Background.GetComponent<Image>().sprite = Land_Canvas.GetComponent<Hint_Card>().Background_list[i];
                }
            }
        }
        else
        {
            Land_Canvas.GetComponent<MainCanvas>().Background.GetComponent<Image>().sprite = defaultBackground;
        }

        // Runs after the back card is assigned, so the collected tableau cards can use it.
        Land_Canvas.GetComponent<MainCanvas>().GetAll_tableus_Cards();
    }


    private void Start()
    {
    }

    private void Update()
    {
        check_orienatation();
    }

    public void check_orienatation()
    {

        // Only Portrait and LandscapeLeft switch the table; other orientations such as face up or
        // LandscapeRight keep the current one.
        if (Input.deviceOrientation == DeviceOrientation.Portrait)
        {
            Porta_Canvas.SetActive(true);
            Land_Canvas.SetActive(false);
            isPortrait = true;
            islandScpe = false;
            isShiftPending = true;
            // Both branches pass the portrait canvas first; Shift_card uses the flags set just
            // above to move the cards onto the table now shown.
            Shift_card(Porta_Canvas, Land_Canvas);
        }
        else if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
        {
            Land_Canvas.SetActive(true);
            Porta_Canvas.SetActive(false);
            islandScpe = true;
            isPortrait = false;
            isShiftPending = true;
            Shift_card(Porta_Canvas, Land_Canvas);
        }

    }

    public void Shift_card(GameObject porta, GameObject land)
    {

        // isShiftPending makes one orientation change move cards only once. Foundation lists in
        // both canvases must have the same length and order. A portrait table not started yet (its
        // Start would clear them) gets the cards at the next frame's check.
        if (isPortrait && isShiftPending == true && porta.GetComponent<MainCanvas>().setmove_score != null)
        {
            isShiftPending = false;
            if (land.GetComponent<MainCanvas>().foundation != null)
            {
                for (int i = 0; i < land.GetComponent<MainCanvas>().foundation.Count; i++)
                {
                    if (land.GetComponent<MainCanvas>().foundation[i].transform.childCount > 0)
                    {
                        while (land.GetComponent<MainCanvas>().foundation[i].transform.childCount > 0)
                        {
                            // The bottom card moves on each pass, so the pile keeps its order.
                            GameObject card = land.GetComponent<MainCanvas>().foundation[i].transform.GetChild(0).gameObject;
                            card.transform.SetParent(porta.GetComponent<MainCanvas>().foundation[i].transform);

                            card.GetComponent<RectTransform>().localPosition = Vector3.zero;
                            card.GetComponent<RectTransform>().localScale = Vector3.one;
                        }
                    }
                }
            }
        }
        else if (islandScpe)
        {
            isShiftPending = false;
            if (porta.GetComponent<MainCanvas>().foundation != null)
            {
                for (int i = 0; i < porta.GetComponent<MainCanvas>().foundation.Count; i++)
                {

                    if (porta.GetComponent<MainCanvas>().foundation[i].transform.childCount > 0)
                    {
                        while (porta.GetComponent<MainCanvas>().foundation[i].transform.childCount > 0)
                        {
                            GameObject card = porta.GetComponent<MainCanvas>().foundation[i].transform.GetChild(0).gameObject;
                            card.transform.SetParent(land.GetComponent<MainCanvas>().foundation[i].transform);

                            card.GetComponent<RectTransform>().localPosition = Vector3.zero;
                            card.GetComponent<RectTransform>().localScale = Vector3.one;
                        }
                    }
                }
            }
        }
    }

}
