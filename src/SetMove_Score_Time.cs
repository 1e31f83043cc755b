/*
 * Runs the in-game HUD: the elapsed-time clock, the score and move counters, the sliding settings
 * panel, and dialogs spawned from Resources prefabs. Update advances the clock every frame, and a
 * once-per-second repeating call takes points off the score. Both run only while isTimerPaused is
 * true and main_canvas reports the game started, and WinGame clears isTimerPaused to freeze them.
 * Dialogs are found again by GameObject name, so each spawner renames its clone before any later
 * call checks for it. Methods that read main_canvas need Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class SetMove_Score_Time : MonoBehaviour
{
    /// <summary>
    /// Move_obj, Score_obj and Time_obj each show their value through the TextMeshProUGUI on their
    /// first child.
    /// </summary>
    public GameObject Move_obj;
    public GameObject Score_obj;
    public GameObject Time_obj;
    public GameObject Setting_panel;
    /// <summary>
    /// Parent for the pause, theme, achievements and win dialogs; the new-game and no-moves dialogs
    /// go under this object instead.
    /// </summary>
    public GameObject canvas;

    /// <summary>
    /// True lets the clock and the score decay run; WinGame sets it false.
    /// </summary>
    public bool isTimerPaused;
    MainCanvas main_canvas;
    /// <summary>
    /// Counts the once-per-second ticks of time_score_decreases up to 10, then wraps to 0.
    /// </summary>
    public float decreaseTimer = 0;
    public int Score, move;
    /// <summary>
    /// Guards wait_Setting_panel so that a second tap is ignored while the panel is mid-animation.
    /// </summary>
    public bool isSelected = false;

    /// <summary>
    /// Clock fields advanced by UpdateTimerUI; secondsCount keeps its fraction, but only whole
    /// seconds are displayed.
    /// </summary>
    public float secondsCount;
    public int minuteCount;
    public int hourCount;

    private void Awake()
    {
    }
    private void Start()
    {
        main_canvas = FindObjectOfType<MainCanvas>();
        // Calls time_score_decreases at once and then every second; it checks the game state
        // itself, so it keeps firing before the game starts and after a win.
        InvokeRepeating("time_score_decreases", 0f, 1f);
    }

    private void Update()
    {
        if(isTimerPaused && main_canvas.IsGameStarted)
        {
            UpdateTimerUI();
        }
      
    }

    public void UpdateTimerUI()
    {
        // Seconds roll into minutes at 60 and reset to 0, dropping any fraction past 60. The hour
        // check is an else-if, so minutes roll into hours only on a frame where seconds did not
        // just roll over.
        secondsCount += Time.deltaTime;
        if(secondsCount >= 60f)
        {
            minuteCount += 1;
            secondsCount = 0;
        }
        else if (minuteCount >= 60)
        {
            hourCount += 1;
            minuteCount = 0;
        }

        // Hours appear only once non-zero: minuteCount 5 with secondsCount 7.8 gives "05:07",
        // while hourCount 1 gives "01:05:07".
        if (hourCount == 0)
        {
            string niceTime = string.Format("{0:00}:{1:00}", minuteCount, (int)secondsCount);
            Time_obj.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = niceTime;
        }
        else
        {
            string niceTime = string.Format("{0:00}:{1:00}:{2:00}", hourCount, minuteCount, (int)secondsCount);
            Time_obj.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = niceTime;
        }
    }

   

    /// <summary>
    /// Every tenth tick of a running game takes 2 points off the score, so each 10 seconds of play
    /// costs 2.
    /// </summary>
    public void time_score_decreases()
    {
        if(isTimerPaused && main_canvas.IsGameStarted)
        {
            decreaseTimer++;
            if (decreaseTimer == 10)
            {
                Minus_Score(2);
                decreaseTimer = 0;
            }
        }
    }
    public void Set_Score(int score_Count)
    {
        // Adds rather than sets, so callers pass a change; the label is refreshed on every call.
        Score += score_Count;
        Score_obj.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = Score.ToString();
    }

    public void Set_move(int move_Count)
    {
        move += move_Count;
       
        Move_obj.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = move.ToString();

        // Subscribers skip the ad logic entirely, though the move label has already been updated
        // above.
        if(main_canvas.gmController.isAdsSubscribe)
        {
            return;
        }
        // The exact-equality checks fire once as the count passes 30 and 31: ShowFullScreenAd runs
        // on the 30th move and LoadFullScreenAd on the 31st.
        if(move == 30)
        {
            if(GoogleFullScreenAd._Instance != null)
            {
                GoogleFullScreenAd._Instance.ShowFullScreenAd();
            }
           
        }
        if(move == 31)
        {
            if (GoogleFullScreenAd._Instance != null)
            {
                GoogleFullScreenAd._Instance.LoadFullScreenAd();
            }
        }
    }
    public void Minus_Score(int score_count)
    {
        // Points are removed only while Score exceeds 2: from 3, Minus_Score(2) leaves 1, and from
        // 2 or below nothing changes. The label is rewritten either way.
        if(Score > 2)
        {
            Score -= score_count;
        }
        
        Score_obj.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = Score.ToString();
    }
    public void Setting_btn()
    {
        StartCoroutine(wait_Setting_panel());
    }

    /// <summary>
    /// Toggles the settings panel with a tween, using isSelected to reject overlapping toggles.
    /// </summary>
    public IEnumerator wait_Setting_panel()
    {
        if (Setting_panel.activeSelf)
        {
            if (!isSelected)
            {
                isSelected = true;
                // Closing slides the panel down over 0.5 s and deactivates it only after that time
                // has passed, so it stays visible while it moves.
                Setting_panel.transform.DOLocalMoveY(-143, .5f);
                yield return new WaitForSeconds(.5f);
                Setting_panel.SetActive(false);
                isSelected = false;
            }
        }
        else
        {
            if (!isSelected)
            {
                isSelected = true;
                // Opening activates the panel before the upward tween so the motion can be seen.
                // The guard is released after 0.2 s, before the 0.5 s tween ends.
                Setting_panel.SetActive(true);
                Setting_panel.transform.DOLocalMoveY(110, .5f);
                yield return new WaitForSeconds(.2f);
                isSelected = false;
            }


        }
    }
    public void set_backObj(Transform parent)
    {
        // Builds a face-down card from the Card prefab, takes the back sprite from main_canvas,
        // and centres it at unit scale inside parent under the name Back.
        GameObject card = (GameObject)Instantiate(Resources.Load("Card"));
        if (card != null)
        {
            card.GetComponent<Image>().sprite = main_canvas.Back_card;
            card.transform.SetParent(parent);
            card.GetComponent<RectTransform>().localPosition = Vector3.zero;
            card.GetComponent<RectTransform>().localScale = Vector3.one;
            card.name = "Back";
        }
    }


    public void pause()
    {
        // Pausing is refused while main_canvas reports that cards are still being set up.
        if (!main_canvas.isCardInitializing)
        {
            // The name lookup prevents stacking a second pause dialog. The rename below replaces
            // the "(Clone)" suffix that Instantiate adds, so that this lookup can find the dialog.
            if (!GameObject.Find("Pause_Dialog"))
            {
                GameObject pause_Dialog = (GameObject)Instantiate(Resources.Load("Pause_Dialog"));
                if (pause_Dialog != null)
                {
                    pause_Dialog.transform.SetParent(canvas.transform);
                    // Zero offsets stretch the dialog to fill its parent; after reparenting, z is
                    // zeroed and the scale is reset.
                    pause_Dialog.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    pause_Dialog.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    pause_Dialog.GetComponent<RectTransform>().localPosition = new Vector3(pause_Dialog.GetComponent<RectTransform>().localPosition.x, pause_Dialog.GetComponent<RectTransform>().localPosition.y, 0);
                    pause_Dialog.GetComponent<RectTransform>().localScale = Vector3.one;
                    pause_Dialog.name = "Pause_Dialog";
                }
                // A timeScale of zero makes Time.deltaTime zero, so UpdateTimerUI stops advancing
                // the clock while the dialog is open.
                Time.timeScale = 0;
            }


        }
    }

    

    public void Theme()
    {
        if (!GameObject.Find("Theme_Dialog"))
        {
            GameObject theme_Dialog = (GameObject)Instantiate(Resources.Load("Theme_Dialog"));
            if (theme_Dialog != null)
            {
                theme_Dialog.transform.SetParent(canvas.transform);
                theme_Dialog.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                theme_Dialog.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                theme_Dialog.GetComponent<RectTransform>().localPosition = new Vector3(theme_Dialog.GetComponent<RectTransform>().localPosition.x, theme_Dialog.GetComponent<RectTransform>().localPosition.y, 0);
                theme_Dialog.GetComponent<RectTransform>().localScale = Vector3.one;
                theme_Dialog.name = "Theme_Dialog";
            }
        }
    }

    public void Achievements()
    {
        if (!GameObject.Find("Achievements_dialog"))
        {
            // The prefab is named Achievements, but the instance is renamed Achievements_dialog,
            // which is the name the lookup above checks.
            GameObject achievements_Dialog = (GameObject)Instantiate(Resources.Load("Achievements"));
            if (achievements_Dialog != null)
            {
                achievements_Dialog.transform.SetParent(canvas.transform);
                achievements_Dialog.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                achievements_Dialog.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                achievements_Dialog.GetComponent<RectTransform>().localPosition = new Vector3(achievements_Dialog.GetComponent<RectTransform>().localPosition.x, achievements_Dialog.GetComponent<RectTransform>().localPosition.y, 0);
                achievements_Dialog.GetComponent<RectTransform>().localScale = Vector3.one;
                achievements_Dialog.name = "Achievements_dialog";
            }
        }
    }

    public void New_gane_dialog()
    {
        if (!GameObject.Find("New_game_dialog"))
        {
            GameObject newGameDialog = (GameObject)Instantiate(Resources.Load("New_game_dialog"));
            if (newGameDialog != null)
            {
                // Parented under this object rather than canvas. A second call while the dialog
                // exists destroys it, so this method toggles the dialog.
                newGameDialog.transform.SetParent(this.gameObject.transform);
                newGameDialog.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                newGameDialog.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                newGameDialog.GetComponent<RectTransform>().localPosition = new Vector3(newGameDialog.GetComponent<RectTransform>().localPosition.x, newGameDialog.GetComponent<RectTransform>().localPosition.y, 0);
                newGameDialog.GetComponent<RectTransform>().localScale = Vector2.one;
                newGameDialog.name = "New_game_dialog";
            }
        }
        else
        {
            Destroy(GameObject.Find("New_game_dialog"));
        }
    }

    public void NoMove_dialog()
    {
        if (!GameObject.Find("NoMovesDialog"))
        {
            GameObject noMoves = (GameObject)Instantiate(Resources.Load("NoMovesDialog"));
            if (noMoves != null)
            {
                // Unlike New_gane_dialog, a repeat call while this dialog exists does nothing.
                noMoves.transform.SetParent(this.gameObject.transform);
                noMoves.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                noMoves.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                noMoves.GetComponent<RectTransform>().localPosition = new Vector3(noMoves.GetComponent<RectTransform>().localPosition.x, noMoves.GetComponent<RectTransform>().localPosition.y, 0);
                noMoves.GetComponent<RectTransform>().localScale = Vector2.one;
                noMoves.name = "NoMovesDialog";
            }
        }
    }

    public void WinGame()
    {
        // The game counts as won when each of the four foundations holds 13 children.
        if (main_canvas.foundation[0].transform.childCount == 13 && main_canvas.foundation[1].transform.childCount == 13 && main_canvas.foundation[2].transform.childCount == 13 && main_canvas.foundation[3].transform.childCount == 13)
        {
            Debug.Log("win ");
            main_canvas.IsGameStarted = false;
           
            if (!GameObject.Find("Win_Dialog"))
            {
                GameObject win_Dialog = (GameObject)Instantiate(Resources.Load("Win_Dialog"));
                if (win_Dialog != null)
                {
                    win_Dialog.transform.SetParent(canvas.transform);
                    win_Dialog.transform.GetComponent<RectTransform>().localScale = Vector3.one;
                    // The panel at child 1 starts at zero scale and grows to full size over 1 s.
                    win_Dialog.transform.GetChild(1).GetComponent<RectTransform>().localScale = Vector3.zero;
                    win_Dialog.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    win_Dialog.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    win_Dialog.GetComponent<RectTransform>().localPosition = new Vector3(win_Dialog.GetComponent<RectTransform>().localPosition.x, win_Dialog.GetComponent<RectTransform>().localPosition.y, 0);
                    win_Dialog.name = "Win_Dialog";
                    win_Dialog.transform.GetChild(1).DOScale(Vector2.one, 1f);
                }
            }
            // Clearing isTimerPaused stops both the clock and the score decay.
            isTimerPaused = false;
           

            StartCoroutine(effect());

            
          
        }
    }

    /// <summary>
    /// Spawns a notification showing message, optionally after wait seconds. It goes under the
    /// object named Canvas or, if none is found, under this object.
    /// </summary>
    public IEnumerator achievementNotifcationPnale(string message , float wait)
    {
        if(wait > 0f)
        {
            yield return new WaitForSeconds(wait);
        }
        GameObject completionPanel = (GameObject)Instantiate(Resources.Load("AchievementNotificationPanel"));
        if (completionPanel != null)
        {
            completionPanel.transform.SetParent(GameObject.Find("Canvas") ? GameObject.Find("Canvas").transform : this.gameObject.transform);
            completionPanel.GetComponent<RectTransform>().localPosition = new Vector3(completionPanel.GetComponent<RectTransform>().localPosition.x, completionPanel.GetComponent<RectTransform>().localPosition.y, 0);
            completionPanel.GetComponent<RectTransform>().localScale = Vector2.one;
            completionPanel.name = "AchievementNotificationPanel";

            // Only the first TextMeshProUGUI found in the panel's hierarchy receives the message.
            completionPanel.GetComponentInChildren<TextMeshProUGUI>().text = message;
        }
    }
    
    /// <summary>
    /// After 1 s, spawns up to five LvlCompEffect copies at 1.2 s intervals under the Win_game
    /// object, each at a fixed position chosen by its index. It stops early once no Win_game
    /// exists.
    /// </summary>
    public IEnumerator effect()
    {
        yield return new WaitForSeconds(1.0f);
        for (int i = 0; i < 5; i++)
        {

            GameObject obj;
            if (FindObjectOfType<Win_game>() != null)
                obj = Instantiate(main_canvas.LvlCompEffect);
            else
                break;

            obj.transform.SetParent(FindObjectOfType<Win_game>().transform);
            // Positions are set in world space, so they do not depend on where the Win_game object
            // sits; localScale is then reset to one.
            if (i == 2)
            {
                obj.transform.position = new Vector3(-5.2f, -9.2f, 101.7f);
            }
            else if (i == 0)
            {
                obj.transform.position = new Vector3(-3f, -5.1f, 101.7f);
            }
            else if (i == 4)
            {
                obj.transform.position = new Vector3(2.2f, -3.7f, 101.7f);
            }
            else if (i == 3)
            {
                obj.transform.position = new Vector3(0.4f, -10.2f, 101.7f);
            }
            else if (i == 1)
            {
                obj.transform.position = new Vector3(6.5f, -8.5f, 101.7f);
            }
            obj.name = "Effect";

            obj.transform.localScale = Vector3.one;
            yield return new WaitForSeconds(1.2f);

        }

    }
}
