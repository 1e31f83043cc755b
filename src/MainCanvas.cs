/*
 * Deals and runs a solitaire board on a Unity UI canvas: seven tableau columns, foundations and a
 * stock pile, all built from card sprites. Start looks up the helper components and clears the
 * board. TapToStart updates the play-count achievements and calls Start_game, which picks 28
 * distinct sprites for the columns and shuffles the rest into the stock. assignCardToTableus then
 * creates the card objects and animates the deal, during which isCardInitializing blocks the
 * Escape key. MoveCard handles a dropped card: a legal drop goes through setCardMove_Pos, which
 * records an undo step, scores the move and uncovers the next face-down card. An illegal drop
 * makes Replace_Card animate the card back to where it started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Pairs a dealt card object with the world position it must animate to during the deal.
/// </summary>
public class InitialCard
{
    public GameObject card;
    /// <summary>
    /// World position captured in setTableus_card after the card has been laid out in its column;
    /// moveInitCardAnimation tweens the card back to it.
    /// </summary>
    public Vector3 pos;
}
public class MainCanvas : MonoBehaviour
{
   public GameObject PlayGame, MainGame, tableus, Stock_card, Background,win_dialog;
    /// <summary>
    /// Start_game draws indices 0 to 51 from this array, so it needs at least 52 sprites; each
    /// sprite's name also becomes the name of its card object.
    /// </summary>
    public Sprite[] Card_face;
    public Sprite Back_card;
    public List<GameObject> tableus_list = new List<GameObject>();
    public List<GameObject> foundation = new List<GameObject>();
    public GameObject LvlCompEffect;
    /// <summary>
    /// Sprites dealt to each of the seven columns, recreated empty at the start of every deal.
    /// </summary>
    public List<Sprite> tableus_1 = new List<Sprite>();
    public List<Sprite> tableus_2 = new List<Sprite>();
    public List<Sprite> tableus_3 = new List<Sprite>();
    public List<Sprite> tableus_4 = new List<Sprite>();
    public List<Sprite> tableus_5 = new List<Sprite>();
    public List<Sprite> tableus_6 = new List<Sprite>();
    public List<Sprite> tableus_7 = new List<Sprite>();
    /// <summary>
    /// The 28 distinct sprites dealt to the tableau; Start_game also uses it to keep these cards
    /// out of the stock.
    /// </summary>
    List<Sprite> tableus_List = new List<Sprite>();
    /// <summary>
    /// Shuffled sprites for the draw pile, built from every Card_face entry not dealt to the
    /// tableau.
    /// </summary>
    public List<Sprite> stock = new List<Sprite>();
    private Undo_Class _undo;
    private int random;
    /// <summary>
    /// Set true while Replace_Card is animating a rejected card back, and false once it has
    /// finished.
    /// </summary>
    public bool IsCardSelected;
    /// <summary>
    /// Set true by Start_game and false by ResetAllData; Update uses it to decide what Escape opens
    /// when no dialog is showing.
    /// </summary>
    public bool IsGameStarted = false;
    public DailyRewardManager daily_reward;
    public SetMove_Score_Time setmove_score;
    public Hint_Card hint_card;
    public TouchManager Touch_manager;
    public Undo_Card undo_card;
    public GameObject TapToStartbtn;
    public GameController gmController;

    public void Play_btn()
    {
        PlayGame.SetActive(false);
        MainGame.SetActive(true);
    }
    private void Awake()
    {

    }

    public void GetAll_tableus_Cards()
    {
        // Replaces Card_face with every sprite found under this Resources path.
        Card_face = Resources.LoadAll<Sprite>("Cards/Seasons");

    }
    // Start is called before the first frame update
    void Start()
    {
        // ResetAllData dereferences undo_card, hint_card and setmove_score, so these lookups must
        // run before it or it throws a NullReferenceException.
        gmController = FindObjectOfType<GameController>();
        daily_reward = FindObjectOfType<DailyRewardManager>();
        setmove_score = FindObjectOfType<SetMove_Score_Time>();
        hint_card = FindObjectOfType<Hint_Card>();
        Touch_manager = FindObjectOfType<TouchManager>();
        undo_card = FindObjectOfType<Undo_Card>();
        ResetAllData();
        isCardInitializing = false;
        TapToStartbtn.SetActive(true);
    }
    private void OnDestroy()
    {
        // Hides the banner ad only when its singleton exists, so destroying the canvas without an
        // ad instance does nothing.
        if (GoogleBannerAd._Instance != null)
        {
            GoogleBannerAd._Instance.HideBannerAd();
        }
    }
    /// <summary>
    /// Each play-count counter rises by one per game until it reaches its cap of 5 or 10, and the
    /// new value is saved to PlayerPrefs. The notification coroutine starts only on the tap that
    /// reaches the cap. For example, Play_5Game goes from 4 to 5, is stored and triggers the
    /// notification; on later taps the counter stays at 5 and nothing more happens.
    /// </summary>
    public void TapToStart()
    {
        if (GameSparkManager.instance.Play_5Game < 5)
        {
            GameSparkManager.instance.Play_5Game++;
            PlayerPrefs.SetInt("Play_5Game", GameSparkManager.instance.Play_5Game);
            if (GameSparkManager.instance.isLoggedIn)
            {
                GameSparkManager.instance.SetOtherAchievemntsData(GameSparkManager.instance.Play_5Game, "Play_5Game");
            }
            if (GameSparkManager.instance.Play_5Game == 5)
            {
                // The second argument is 0 when no AchievementNotificationPanel object exists in
                // the scene and 3 when one is found.
                StartCoroutine(FindObjectOfType<SetMove_Score_Time>().achievementNotifcationPnale("Play 5 Game", GameObject.Find("AchievementNotificationPanel") == null ? 0 : 3));
            }
        }
        if (GameSparkManager.instance.Play_10Game < 10)
        {
            GameSparkManager.instance.Play_10Game++;
            PlayerPrefs.SetInt("Play_10Game", GameSparkManager.instance.Play_10Game);
            if (GameSparkManager.instance.isLoggedIn)
            {
                GameSparkManager.instance.SetOtherAchievemntsData(GameSparkManager.instance.Play_10Game, "Play_10Game");
            }
            if (GameSparkManager.instance.Play_10Game == 10)
            {
                StartCoroutine(FindObjectOfType<SetMove_Score_Time>().achievementNotifcationPnale("Play 10 Game", GameObject.Find("AchievementNotificationPanel") == null ? 0 : 3));
            }
        }
        // Every new game starts with three undos, shown on the counter's label.
        undo_card.undoCounter.SetActive(true);
        undo_card.undo_GameCounter = 3;
        undo_card.undoCounter.GetComponentInChildren<TextMeshProUGUI>().text = undo_card.undo_GameCounter.ToString();
        TapToStartbtn.SetActive(false);
        Start_game();
    }
    // Update is called once per frame
    public bool isCardInitializing = false;
    /// <summary>
    /// Escape is ignored while the deal animation runs. Otherwise it acts on the first dialog found
    /// in a fixed order of priority. When no dialog is open, it opens the new-game dialog if a game
    /// has started and calls pause if not.
    /// </summary>
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) && !isCardInitializing)
        {
            if (GameObject.Find("New_game_dialog") != null)
            {
                 Destroy(GameObject.Find("New_game_dialog"));
            }else if (GameObject.Find("Pause_Dialog") != null)
            {
                Destroy(GameObject.Find("Pause_Dialog"));
                // Time scale is set back to 1 when the pause dialog is closed this way.
                Time.timeScale = 1;
            }else if (GameObject.Find("Theme_Dialog") != null)
            {
                Destroy(GameObject.Find("Theme_Dialog"));
            }else if (GameObject.Find("Achievements_dialog") != null)
            {
                Destroy(GameObject.Find("Achievements_dialog"));
            }else if (GameObject.Find("LoginReward") != null)
            {
                Destroy(GameObject.Find("LoginReward"));
            }else if(GameObject.Find("Win_Dialog") != null)
            {
                // The win dialog is not destroyed here; its NewGame method is called instead.
                GameObject.Find("Win_Dialog").GetComponent<Win_game>().NewGame();
            }else if (setmove_score != null && IsGameStarted)
            {
                setmove_score.New_gane_dialog();
            }else if (setmove_score != null && !IsGameStarted)
            {
                setmove_score.pause();
            }
        }
    }

    /// <summary>
    /// The per-column lists and the stock are rebuilt from scratch on every call.
    /// </summary>
    public void Start_game()
    {
        IsGameStarted = true;
        tableus_1 = new List<Sprite>();
        tableus_2 = new List<Sprite>();
        tableus_3 = new List<Sprite>();
        tableus_4 = new List<Sprite>();
        tableus_5 = new List<Sprite>();
        tableus_6 = new List<Sprite>();
        tableus_7 = new List<Sprite>();
        tableus_List = new List<Sprite>();
        stock = new List<Sprite>();
        // With an empty Card_face nothing is dealt and remaining_Card stays empty, so the board
        // ends up with only the stock's back card.
        if (Card_face.Length != 0)
        {
            // Rejection sampling draws indices 0 to 51 until it hits a sprite not yet picked,
            // which yields 28 distinct cards.
            for (int i = 0; i < 28; i++)
            {
                random = UnityEngine.Random.Range(0, 52);
                while (tableus_List.Contains(Card_face[random]))
                {
                    random = UnityEngine.Random.Range(0, 52);
                }
                tableus_List.Add(Card_face[random]);
            }
            // Indices are split at triangular numbers, so column k gets k cards. Index 0 goes to
            // column 1, indices 1 and 2 to column 2, 3 to 5 to column 3, 6 to 9 to column 4, 10 to
            // 14 to column 5, 15 to 20 to column 6 and 21 to 27 to column 7, for 28 in all. Each
            // sprite is also added to that column's Tableaus list.
            for (int i = 0; i < tableus_List.Count; i++)
            {
                if (i == 0)
                {
                    tableus_1.Add(tableus_List[i]);
                    tableus.transform.GetChild(0).gameObject.GetComponent<Tableaus>().tableus_List.Add(tableus_List[i]);
                }
                else if (i < 3)
                {
                    tableus_2.Add(tableus_List[i]);
                    tableus.transform.GetChild(1).gameObject.GetComponent<Tableaus>().tableus_List.Add(tableus_List[i]);
                }
                else if (i < 6)
                {
                    tableus_3.Add(tableus_List[i]);
                    tableus.transform.GetChild(2).gameObject.GetComponent<Tableaus>().tableus_List.Add(tableus_List[i]);
                }
                else if (i < 10)
                {
                    tableus_4.Add(tableus_List[i]);
                    tableus.transform.GetChild(3).gameObject.GetComponent<Tableaus>().tableus_List.Add(tableus_List[i]);
                }
                else if (i < 15)
                {
                    tableus_5.Add(tableus_List[i]);
                    tableus.transform.GetChild(4).gameObject.GetComponent<Tableaus>().tableus_List.Add(tableus_List[i]);
                }
                else if (i < 21)
                {
                    tableus_6.Add(tableus_List[i]);
                    tableus.transform.GetChild(5).gameObject.GetComponent<Tableaus>().tableus_List.Add(tableus_List[i]);
                }
                else if (i < 28)
                {
                    tableus_7.Add(tableus_List[i]);
                    tableus.transform.GetChild(6).gameObject.GetComponent<Tableaus>().tableus_List.Add(tableus_List[i]);
                }
            }
        }
        // With a 52-sprite deck this leaves the 24 cards not dealt to the tableau.
        List<Sprite> remaining_Card = new List<Sprite>();
        for (int j = 0; j < Card_face.Length; j++)
        {
            if (!tableus_List.Contains(Card_face[j]))
            {
                remaining_Card.Add(Card_face[j]);
            }
        }
        // Each slot takes a random remaining card that is not yet in the stock, so the loop builds
        // a random ordering of remaining_Card.
        for (int j = 0; j < remaining_Card.Count; j++)
        {
            random = UnityEngine.Random.Range(0, remaining_Card.Count);
            while (stock.Contains(remaining_Card[random]))
            {
                random = UnityEngine.Random.Range(0, remaining_Card.Count);
            }
            stock.Add(remaining_Card[random]);
        }
        stock = stock.Distinct().ToList();
        assignCardToTableus();
        // The hint list is built only once the new layout exists.
        hint_card.initialize_hintList();
    }
    /// <summary>
    /// Columns are filled in order from 1 to 7, which sets the order of initCard and therefore the
    /// order in which cards fly in. StartCoroutine runs the animation up to its first wait right
    /// away, so its tag search sees only the tableau cards created above. The stock cards are
    /// created afterwards and are tagged "Stock" anyway.
    /// </summary>
    public void assignCardToTableus()
    {
        initCard = new List<InitialCard>();
        setTableus_card(tableus_1, tableus.transform.GetChild(0).gameObject);
        setTableus_card(tableus_2, tableus.transform.GetChild(1).gameObject);
        setTableus_card(tableus_3, tableus.transform.GetChild(2).gameObject);
        setTableus_card(tableus_4, tableus.transform.GetChild(3).gameObject);
        setTableus_card(tableus_5, tableus.transform.GetChild(4).gameObject);
        setTableus_card(tableus_6, tableus.transform.GetChild(5).gameObject);
        setTableus_card(tableus_7, tableus.transform.GetChild(6).gameObject);

        StartCoroutine(moveInitCardAnimation());

        stock = stock.Distinct().ToList();
        SetStock_Card();
       
    }

    /// <summary>
    /// Returns undo, hint, score, move and timer state to a fresh game. It then destroys every card
    /// under the tableau columns, both stock piles and the foundations. Destroy takes effect at the
    /// end of the frame, so childCount and the child indices stay fixed while each loop runs
    /// forward.
    /// </summary>
    public void ResetAllData()
    {
        undo_card.usedpurchse = false;
        undo_card.undoCounter.SetActive(false);
        undo_card.undo_purchase.SetActive(false);
        TapToStartbtn.SetActive(true);
        undo_card.undo_Step.Clear();
        hint_card.hint_card.Clear();
        hint_card.isRepeatedHint.Clear();
        hint_card.repeatedCounter = 0;
        hint_card.Auto_complete.SetActive(false);
        IsCardSelected = false;
        IsGameStarted = false;
        setmove_score.Score = 0;
        setmove_score.move = 0;
        setmove_score.Set_Score(0);
        setmove_score.Set_move(0);
        setmove_score.isTimerPaused = false;
        setmove_score.secondsCount = 0f;
        setmove_score.minuteCount = 0;
        setmove_score.hourCount = 0;
        setmove_score.decreaseTimer = 0;
        // Writes "00:00" to the timer label, since minutes and seconds were just zeroed.
        string time_text = string.Format("{0:00}:{1:00}", setmove_score.minuteCount, (int)setmove_score.secondsCount);
        setmove_score.Time_obj.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = time_text;
        for (int i = 0; i < tableus.transform.childCount; i++)
        {
            if (tableus.transform.GetChild(i) != null && tableus.transform.GetChild(i).childCount > 0)
            {
                for (int j = 0; j < tableus.transform.GetChild(i).childCount; j++)
                {
                    Destroy(tableus.transform.GetChild(i).GetChild(j).gameObject);
                }
            }
        }
        // Dealt stock cards are placed under the first child of Stock_card; the second child is
        // cleared the same way.
        if (Stock_card.transform.GetChild(0).childCount > 0)
        {
            for (int i = 0; i < Stock_card.transform.GetChild(0).childCount; i++)
            {
                if (Stock_card.transform.GetChild(0).GetChild(i) != null)
                {
                    Destroy(Stock_card.transform.GetChild(0).GetChild(i).gameObject);
                }
            }
        }
        if (Stock_card.transform.GetChild(1).childCount > 0)
        {
            for (int i = 0; i < Stock_card.transform.GetChild(1).childCount; i++)
            {
                if (Stock_card.transform.GetChild(1).GetChild(i) != null)
                {
                    Destroy(Stock_card.transform.GetChild(1).GetChild(i).gameObject);
                }
            }
        }
        for (int i = 0; i < foundation.Count; i++)
        {
            if (foundation[i] != null && foundation[i].transform.childCount > 0)
            {
                for (int j = 0; j < foundation[i].transform.childCount; j++)
                {
                    Destroy(foundation[i].transform.GetChild(j).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Filled by setTableus_card and consumed in the same order by moveInitCardAnimation;
    /// assignCardToTableus resets it before each deal.
    /// </summary>
    public List<InitialCard> initCard;
    /// <summary>
    /// Creates one card from the "Card" prefab per sprite and stacks the cards 10 local units
    /// apart. Y starts at -10 and each card is placed at Y + 10, so the cards land at 0, -10, -20
    /// and so on. Each card's world position is recorded in initCard before the card is moved to
    /// the origin, so the deal animation can fly it back. Face-down covers are added last.
    /// </summary>
    public void setTableus_card(List<Sprite> cards, GameObject column)
    {
        float Y = -10;
        for (int i = 0; i < cards.Count; i++)
        {
            InitialCard ic = new InitialCard();
                
            GameObject card = (GameObject)GameObject.Instantiate(Resources.Load("Card"));
            if (card != null)
            {
                card.GetComponent<Image>().sprite = cards[i];
                card.transform.SetParent(column.transform);
                card.GetComponent<RectTransform>().localPosition = new Vector3(0, Y + 10, 0);
                card.GetComponent<Image>().preserveAspect = true;
                card.GetComponent<RectTransform>().localScale = Vector3.one;


                Y = Y + -10;
                card.name = cards[i].name;
                card.tag = "Card";
                ic.card = card;
                // This capture must come before the next line, which moves the card away from its
                // laid-out spot.
                ic.pos = card.transform.position;
                initCard.Add(ic);
                card.transform.position = new Vector3(0f, 0f, 0f);
                
                
            }
        }
        SetTableus_Back_card(column);
    }

    /// <summary>
    /// First parks every "Card"-tagged object at one world point, then tweens each card to its
    /// recorded position in 0.1 seconds, starting a new card every 0.06 seconds with a sound.
    /// Dealing 28 cards therefore takes about 1.7 seconds, and isCardInitializing stays true for
    /// that whole time.
    /// </summary>
    IEnumerator moveInitCardAnimation()
    {
        isCardInitializing = true;
        GameObject[] allCards = GameObject.FindGameObjectsWithTag("Card");
        foreach (GameObject card in allCards)
        {
            card.transform.position = new Vector3(5.5f, -1.5f, 0f);
        }

        foreach (InitialCard ic in initCard)
        {    
            if (SoundManager._Instance)
            {
                SoundManager._Instance.cardDeskMusicHigh();
            }
            ic.card.transform.DOMove(ic.pos, 0.1f, false);
            yield return new WaitForSeconds(0.06f);
        }

        isCardInitializing = false;
    }
    
    /// <summary>
    /// Gives every card except the last one in the column a child Image named "Back", sized 70 by
    /// 100, that shows the card back. A column of 4 cards gets 3 covers. setCardMove_Pos later
    /// destroys the cover on the card left at the end of a column, which turns that card face up.
    /// </summary>
    public void SetTableus_Back_card(GameObject column)
    {
        for(int i = 0; i < column.transform.childCount - 1; i++)
        {
            // Adding an Image to a bare GameObject gives it a RectTransform, which the lines below
            // rely on.
            GameObject table_back = new GameObject();
            if (table_back != null)
            {
                table_back.AddComponent<Image>();
                table_back.GetComponent<Image>().sprite = Back_card;
                table_back.GetComponent<Image>().preserveAspect = true;
                table_back.transform.SetParent(column.transform.GetChild(i));
                table_back.GetComponent<RectTransform>().localPosition = Vector3.zero;
                table_back.GetComponent<RectTransform>().localScale = Vector3.one;
                table_back.GetComponent<RectTransform>().sizeDelta = new Vector2(70, 100);
                table_back.name = "Back";   
            }
        }
    }

    /// <summary>
    /// Every stock card is placed at the same local position under the first pile and tagged
    /// "Stock". The back card is created last, so it is the last sibling and is drawn over the
    /// pile. Its name " Back" starts with a space, unlike the "Back" covers on tableau cards.
    /// </summary>
    public void SetStock_Card()
    {
        for (int i = 0; i < stock.Count; i++)
        {
            GameObject stock_card = (GameObject)GameObject.Instantiate(Resources.Load("Card"));
            if (stock_card != null)
            {
                 
                stock_card.GetComponent<Image>().sprite = stock[i];
                stock_card.transform.SetParent(Stock_card.transform.GetChild(0));
                stock_card.GetComponent<RectTransform>().localPosition = Vector3.zero;
                stock_card.GetComponent<Image>().preserveAspect = true;
                stock_card.GetComponent<RectTransform>().localScale = Vector3.one;
                stock_card.name = stock[i].name;
                stock_card.tag = "Stock";
                

            }
        }
        GameObject back = (GameObject)GameObject.Instantiate(Resources.Load("Card"));
        if (back != null)
        {

            back.GetComponent<Image>().sprite = Back_card;
            back.transform.SetParent(Stock_card.transform.GetChild(0));
            back.GetComponent<RectTransform>().localPosition = Vector3.zero;
            back.GetComponent<Image>().preserveAspect = true;
            back.GetComponent<RectTransform>().localScale = Vector3.one;
            back.name = " Back";
           

        }
    }


    /// <summary>
    /// Handles a drop on a target whose name contains "tableaus" or "foundation"; a target matching
    /// neither leaves the method doing nothing. On a tableau column, the card's colour must differ
    /// from the last card's colour, and PlaceSelected_card then checks the value. On a foundation,
    /// the card must be the same suit and PlaceSelectd_card_In_Foundation checks the value. Every
    /// rejection calls Replace_Card.
    /// </summary>
    public void MoveCard(GameObject closestObject, RectTransform SelectedObject)
    {
        if (closestObject != null && SelectedObject != null)
        {
            if (closestObject.name.Contains("tableaus"))
            {
                if (closestObject.transform.childCount > 0)
                {
                    GameObject lastChild = closestObject.transform.GetChild(closestObject.transform.childCount - 1).gameObject;
                    if (lastChild != null)
                    {
                        if (lastChild.GetComponent<Card>().card_color == CardColour.Red)
                        {
                            if (SelectedObject.GetComponent<Card>().card_color == CardColour.Black)
                            {
                                PlaceSelected_card(SelectedObject, closestObject, lastChild);
                            }
                            else
                            {
                                StartCoroutine(Replace_Card(SelectedObject));
                            }
                        }
                        else if (lastChild.GetComponent<Card>().card_color == CardColour.Black)
                        {
                            if (SelectedObject.GetComponent<Card>().card_color == CardColour.Red)
                            {
                                PlaceSelected_card(SelectedObject, closestObject, lastChild);
                            }
                            else
                            {
                                StartCoroutine(Replace_Card(SelectedObject));
                            }
                        }
                    }
                }
                else
                {
                    // Only a king may go on an empty column. setCardMove_Pos scores tableau moves
                    // only when lastChild is given, so this branch adds its own 5 points and one
                    // move.
                    if (SelectedObject.GetComponent<Card>().card_type == CardType.CK ||
                        SelectedObject.GetComponent<Card>().card_type == CardType.DK ||
                        SelectedObject.GetComponent<Card>().card_type == CardType.SK ||
                        SelectedObject.GetComponent<Card>().card_type == CardType.HK)
                    {
                        setCardMove_Pos(SelectedObject, closestObject, null);
                        setmove_score.Set_Score(5);
                        setmove_score.Set_move(1);
                    }
                    else
                    {
                        StartCoroutine(Replace_Card(SelectedObject));
                    }
                }
            }
            else if (closestObject.name.Contains("foundation"))
            {
                if (closestObject.transform.childCount > 0)
                {
                    GameObject lastChild = closestObject.transform.GetChild(closestObject.transform.childCount - 1).gameObject;
                    if (lastChild != null)
                    {
                        // A card with any children, such as stacked cards or a face-down cover,
                        // can't go to a foundation; only a single card passes.
                        if (SelectedObject.transform.childCount == 0)
                        {
                            if (lastChild.GetComponent<Card>().card_suit == SelectedObject.GetComponent<Card>().card_suit)
                            {
                                PlaceSelectd_card_In_Foundation(SelectedObject, closestObject, lastChild);
                            }
                            else
                            {
                                StartCoroutine(Replace_Card(SelectedObject));
                            }
                        }
                        else
                        {
                            StartCoroutine(Replace_Card(SelectedObject));
                        }
                    }
                }
                else
                {
                    // An empty foundation accepts only an ace. This path scores nothing because no
                    // card is passed in as lastChild.
                    if (SelectedObject.GetComponent<Card>().card_type == CardType.CA ||
                            SelectedObject.GetComponent<Card>().card_type == CardType.DA ||
                            SelectedObject.GetComponent<Card>().card_type == CardType.SA ||
                            SelectedObject.GetComponent<Card>().card_type == CardType.HA)
                    {
                        // setCardMove_Pos scores by the target's name alone, so placing this ace
                        // still adds 10 points and one move even without a lastChild.
                        setCardMove_Pos(SelectedObject, closestObject, null);
                    }
                    else
                    {
                        StartCoroutine(Replace_Card(SelectedObject));
                    }

                }
            }
        }
    }
    /// <summary>
    /// The undo record stores the card's name, its old parent's name, its start world position and
    /// its sibling index. These are read before SetParent because reparenting changes the parent
    /// and the index. The card is then placed 20 units below lastChild on a tableau, or at the
    /// origin of a foundation, and scored 5 or 10 points plus one move.
    /// </summary>
    public void setCardMove_Pos(RectTransform SelectedObject, GameObject obj, GameObject lastChild)
    {
        _undo = new Undo_Class();
        GameObject _parent = SelectedObject.transform.parent.gameObject;
        _undo.Card_name = SelectedObject.name;
        _undo.parent_from = _parent.name;
        _undo.World_Pos = Touch_manager.Selected_Card_StartWorld_Pos;
        _undo.index = SelectedObject.transform.GetSiblingIndex();
        SelectedObject.SetParent(obj.transform);
        // A card drawn from the stock loses its "Stock" tag here and is tagged "Card" like every
        // card on the board.
        SelectedObject.tag = "Card";
        if (lastChild != null && obj.name.Contains("tableaus"))
        {
            SelectedObject.GetComponent<RectTransform>().localPosition = new Vector3(lastChild.transform.localPosition.x, lastChild.transform.localPosition.y - 20, lastChild.transform.localPosition.z);
            setmove_score.Set_Score(5);
            setmove_score.Set_move(1);
        }else if (obj.name.Contains("foundation"))
        {
            SelectedObject.GetComponent<RectTransform>().localPosition = Vector3.zero;
            setmove_score.Set_Score(10);
            setmove_score.Set_move(1);

        }else
        {
            SelectedObject.GetComponent<RectTransform>().localPosition = Vector3.zero;
        }
        undo_card.undo_Step.Add(_undo);
        SelectedObject.GetComponent<RectTransform>().localScale = Vector2.one;

        // If the column the card left still has cards, the first child of its new last card is
        // destroyed, which in a dealt column is the "Back" cover. DestroyImmediate removes it at
        // once rather than at the end of the frame, before the hint list is rebuilt below.
        // back_removed marks the step so the cover can be accounted for on undo.
        if (_parent.transform.childCount > 0 && _parent.transform.GetChild(_parent.transform.childCount-1).childCount>0)
        {
            DestroyImmediate(_parent.transform.GetChild(_parent.transform.childCount - 1).GetChild(0).gameObject);
            _undo.back_removed = true;
        }
       
        if (hint_card.ishint)
        {
            hint_card.CheckRepeatedHint();
        }
        Touch_manager.UpMoveCard();
        hint_card.Set_hintList();
    }

    public void display()
    {
        foreach(Undo_Class uc in undo_card.undo_Step)
        {
        }
    }
    /// <summary>
    /// Animates a rejected card back to its start. A plain Image copy named "ob" is made of the
    /// card and its children, with each child offset 20 more units downward. The copy tweens to the
    /// start world position while the real card tweens to its start local position. IsCardSelected
    /// stays true until the copy is destroyed and the selection is released.
    /// </summary>
    public IEnumerator Replace_Card(RectTransform SelectedObject)
    {
        IsCardSelected = true;
        GameObject copy = new GameObject();
        copy.name = "ob";
        copy.transform.SetParent(gameObject.transform);
        copy.AddComponent<Image>().sprite = SelectedObject.GetComponent<Image>().sprite;
        copy.GetComponent<Image>().preserveAspect = true;
        copy.GetComponent<RectTransform>().sizeDelta = SelectedObject.GetComponent<RectTransform>().sizeDelta;
        copy.GetComponent<RectTransform>().localScale = SelectedObject.GetComponent<RectTransform>().localScale;
        copy.transform.position = SelectedObject.transform.position;
        int Y = -20;
        if (SelectedObject.transform.childCount > 0)
        {
            for (int i = 0; i < SelectedObject.transform.childCount; i++)
            {
                GameObject childCopy = new GameObject();
                childCopy.name = "ob";
                childCopy.transform.SetParent(copy.transform);
                childCopy.AddComponent<Image>().sprite = SelectedObject.transform.GetChild(i).GetComponent<Image>().sprite;
                childCopy.GetComponent<Image>().preserveAspect = true;
                childCopy.GetComponent<RectTransform>().localPosition = new Vector3(0, Y, 0);
                childCopy.GetComponent<RectTransform>().sizeDelta = SelectedObject.GetComponent<RectTransform>().sizeDelta;
                childCopy.GetComponent<RectTransform>().localScale = SelectedObject.GetComponent<RectTransform>().localScale;
                Y = Y + -20;
            }
        }
        SelectedObject.DOLocalMove(Touch_manager.Selected_Card_StartPos, 0.2f, false);
        copy.transform.DOMove(Touch_manager.Selected_Card_StartWorld_Pos, 0.2f, false);
        
        // Both tweens last 0.2 seconds, so waiting 0.3 seconds lets them finish before the copy is
        // destroyed.
        yield return new WaitForSeconds(0.3f);
        Destroy(copy);
        Touch_manager.UpMoveCard();

        IsCardSelected = false;
    }

    /// <summary>
    /// Colour was already checked by MoveCard; here the dropped card must be exactly one value
    /// below the last card. If the last card's Card_value is 7, a card of value 6 is accepted and
    /// one of value 5 is sent back.
    /// </summary>
    public void PlaceSelected_card(RectTransform SelectedObject, GameObject tablus_obj, GameObject lastChild)
    {
        if (SelectedObject.GetComponent<Card>().Card_value == lastChild.GetComponent<Card>().Card_value - 1)
        {
            setCardMove_Pos(SelectedObject, tablus_obj, lastChild);
        }
        else
        {
            StartCoroutine(Replace_Card(SelectedObject));
        }
    }
    /// <summary>
    /// The card must be exactly one value above the foundation's top card. On a foundation whose
    /// top card has Card_value 2, a same-suit card of value 3 is accepted and any other value is
    /// sent back.
    /// </summary>
    public void PlaceSelectd_card_In_Foundation(RectTransform SelectedObject, GameObject foundation_obj, GameObject lastChild)
    {
        if (SelectedObject.GetComponent<Card>().Card_value == lastChild.GetComponent<Card>().Card_value + 1)
        {
            setCardMove_Pos(SelectedObject, foundation_obj, lastChild);
        }
        else
        {
            StartCoroutine(Replace_Card(SelectedObject));
        }
    }
    /// <summary>
    /// Moves the card's sprite from one column's Tableaus list to another's; either argument may be
    /// null to only add or only remove. List.Remove drops only the first matching sprite and leaves
    /// the list unchanged when the sprite is absent. Since each dealt sprite is distinct, the
    /// sprite stands for the card.
    /// </summary>
    public void Add_Remove_Tableus(GameObject from_obj, GameObject to_obj, RectTransform selected)
    {
        if (from_obj != null)
        {
            from_obj.GetComponent<Tableaus>().tableus_List.Remove(selected.GetComponent<Image>().sprite);
        }
        if(to_obj != null)
        {
            to_obj.GetComponent<Tableaus>().tableus_List.Add(selected.GetComponent<Image>().sprite);

        }
    }
}
