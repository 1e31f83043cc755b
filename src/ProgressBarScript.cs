/*
 * Fills an achievement progress bar chosen by this GameObject's name, reading counts from
 * GameSparkManager or PlayerPrefs when Start runs or InitBar is called again. Each counted branch
 * sets fillAmount to the count divided by the target and the label to "count / target". A full bar
 * greys the first child image to 0.85. The Facebook and Purchase branches only grey that image
 * once their flag is 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarScript : MonoBehaviour
{
    public Image slider;
    private GameController gmController;

    public TextMeshProUGUI barText;
    public GameObject Claim_btn;

    // Start is called before the first frame update
    void Start()
    {
        gmController = FindObjectOfType<GameController>();
        InitBar();
        
    }


    public void InitBar()
    {
        if(name == "5Game"  )
        {
          

            // A count of zero or below skips the branch and leaves the bar and text as set in the
            // scene. Example: 3 plays give 3 / 5f = 0.6 and the label "3 / 5".
            if(GameSparkManager.instance.Play_5Game > 0) {
                slider.fillAmount = GameSparkManager.instance.Play_5Game / 5f;

                barText.text = GameSparkManager.instance.Play_5Game.ToString() + " / 5";
                // Image clamps fillAmount to 0..1, so 7 plays still read as full and grey the bar,
                // while the text shows "7 / 5".
                if (slider.fillAmount == 1)
                {
                    transform.GetChild(0).GetComponent<Image>().color = new Color(0.85f, 0.85f, 0.85f);
                }
            }

            
        }
        else if(name == "10Game")
        {
          
            if(GameSparkManager.instance.Play_10Game > 0)
            {
                slider.fillAmount = GameSparkManager.instance.Play_10Game / 10f;
                barText.text = GameSparkManager.instance.Play_10Game.ToString() + " / 10";
                if (slider.fillAmount == 1)
                {
                    transform.GetChild(0).GetComponent<Image>().color = new Color(0.85f, 0.85f, 0.85f);
                }
            }

        }
        else if(name == "2Days" )
        {
            // A null or empty dictionary skips the branch; its entry count is the number of days,
            // so one entry gives 0.5 and "1 / 2".
            if(GameSparkManager.instance.day2_dict != null && GameSparkManager.instance.day2_dict.Count > 0)
            {
                slider.fillAmount = GameSparkManager.instance.day2_dict.Count / 2f;
                barText.text = GameSparkManager.instance.day2_dict.Count.ToString() + " / 2";
                if (slider.fillAmount == 1)
                {
                    transform.GetChild(0).GetComponent<Image>().color = new Color(0.85f, 0.85f, 0.85f);
                }
            }
            
        }
        else if(name == "3Days")
        {
            if (GameSparkManager.instance.day3_dict != null && GameSparkManager.instance.day3_dict.Count > 0)
            {
                slider.fillAmount = GameSparkManager.instance.day3_dict.Count / 3f;
                barText.text = GameSparkManager.instance.day3_dict.Count.ToString() + " / 3";
                if (slider.fillAmount == 1)
                {
                    transform.GetChild(0).GetComponent<Image>().color = new Color(0.85f, 0.85f, 0.85f);
                }
            }
        }
        else if(name == "5Days")
        {
            if (GameSparkManager.instance.day5_dict != null && GameSparkManager.instance.day5_dict.Count > 0)
            {
                slider.fillAmount = GameSparkManager.instance.day5_dict.Count / 5f;
                barText.text = GameSparkManager.instance.day5_dict.Count.ToString() + " / 5";
                if (slider.fillAmount == 1)
                {
                    transform.GetChild(0).GetComponent<Image>().color = new Color(0.85f, 0.85f, 0.85f);
                }
            }

        }
        else if(name == "Facebook" && PlayerPrefs.GetInt("Facebook_Logged") == 1)
        {
            // Reached only when the name is Facebook and Facebook_Logged is 1; otherwise the chain
            // goes on and no later name matches.
            transform.GetChild(0).GetComponent<Image>().color = new Color(0.85f, 0.85f, 0.85f);
        }

        else if (name == "2Deck")
        {
            // Both deck bars read Achieve_2Deck, which PurchaseCardBackSet raises by one per card
            // back set bought. The count is capped at the target, so a stored 4 gives "2 / 2" here
            // and 0.8 with "4 / 5" in the 5Deck branch.
            int deck_count = PlayerPrefs.GetInt("Achieve_2Deck") <= 2 ? PlayerPrefs.GetInt("Achieve_2Deck") : 2;

            slider.fillAmount = deck_count / 2f;
            barText.text = deck_count.ToString() + " / 2";
            if (slider.fillAmount == 1)
            {
                transform.GetChild(0).GetComponent<Image>().color = new Color(0.85f, 0.85f, 0.85f);
            }
        }
        else if(name == "5Deck")
        {

            int deck_count = PlayerPrefs.GetInt("Achieve_2Deck") <= 5 ? PlayerPrefs.GetInt("Achieve_2Deck") : 5;

            slider.fillAmount = deck_count / 5f;
            barText.text = deck_count.ToString() + " / 5";
            if (slider.fillAmount == 1)
            {
                transform.GetChild(0).GetComponent<Image>().color = new Color(0.85f, 0.85f, 0.85f);
            }
        }
        else if(name == "Purchase" && PlayerPrefs.GetInt("firstPurchase") == 1)
        {
            // Greyed only once firstPurchase is 1, which both purchase dialogs set after a bundle
            // is bought.
            transform.GetChild(0).GetComponent<Image>().color = new Color(0.85f, 0.85f, 0.85f);

        }
    }
}
