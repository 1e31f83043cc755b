/*
 * Finds a card that can be played and marks it for the hint control, calls the no-move dialog
 * after enough failed hints in a row, and runs the automatic finish that moves the remaining
 * tableau cards onto the foundations. initialize_hintList or Set_hintList first fills hint_card
 * from the piles of the MainCanvas cached in Start. Hints_Card then tests each candidate against
 * tableau tops, empty piles and foundations, and checkFoundationCard reads the shared HintCard
 * field for the card under test. Any move found places one marker through Create_blink; when none
 * is found, the stock is marked and CheckRepeatedHint counts the failure. Check_autoComplete shows
 * the auto-complete control, and AuotComplete runs the auto coroutine, which ends in WinGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;

public class Hint_Card : MonoBehaviour
{


    /// <summary>
    /// Candidates tested by Hints_Card, in list order; the first candidate that yields a hint stops
    /// the search.
    /// </summary>
    public List<GameObject> hint_card = new List<GameObject>();
    /// <summary>
    /// Hints_Card skips every card in this list; CheckRepeatedHint adds HintCard to it only when
    /// called with ishint true.
    /// </summary>
    public List<GameObject> isRepeatedHint = new List<GameObject>();
    /// <summary>
    /// Turned on by Check_autoComplete and turned off by AuotComplete; nothing here turns it off
    /// otherwise.
    /// </summary>
    public GameObject Auto_complete;
    MainCanvas main_canvas;
    /// <summary>
    /// Set whenever Create_blink is called for a candidate; cleared at the start of Hints_Card and
    /// at the end of CheckRepeatedHint.
    /// </summary>
    public bool ishint;
    public List<Sprite> card_back_Sprite = new List<Sprite>();
    public List<Sprite> Background_list = new List<Sprite>();
    /// <summary>
    /// Holds the candidate under test; checkFoundationCard and CheckRepeatedHint read it, so it
    /// must be set before they run.
    /// </summary>
    public GameObject HintCard;
    bool LastHint;
    /// <summary>
    /// auto writes one slot per tableau index, so it needs at most seven tableau entries or the
    /// write goes out of range.
    /// </summary>
    public int[] tableus_cardCount = new int[7];

    /// <summary>
    /// Counts CheckRepeatedHint calls made without a hint; it goes back to zero only when a new
    /// card is recorded as hinted.
    /// </summary>
    public int repeatedCounter;
    /// <summary>
    /// True when some tableau card has exactly one child object; this blocks the auto-complete
    /// control.
    /// </summary>
    bool isback_tableus;
    /// <summary>
    /// True when both children of Stock_card have no cards.
    /// </summary>
    bool isEmpty_St_wst;


    void Start()
    {
        // Every other method reads main_canvas, so none of them can run before Start.
        main_canvas = FindObjectOfType<MainCanvas>();
    }

    public void display_obj()
    {
        for (int i = 0; i < hint_card.Count; i++)
        {
        }
    }

    /// <summary>
    /// Collects only the top card of each tableau pile, and only when that top object has no child
    /// objects.
    /// </summary>
    public void initialize_hintList()
    {
        hint_card = new List<GameObject>();
        for (int i = 0; i < main_canvas.tableus_list.Count; i++)
        {
            if (main_canvas.tableus_list[i] != null)
            {
                if (main_canvas.tableus_list[i].transform.childCount > 0)
                {
                    // The last child is the card drawn on top, since GetChild follows sibling
                    // order.
                    Transform cardOfTableus = main_canvas.tableus_list[i].transform.GetChild(main_canvas.tableus_list[i].transform.childCount - 1);
                    if (cardOfTableus != null)
                    {
                        // Card objects that have a child object are never hint candidates.
                        if (cardOfTableus.transform.childCount == 0)
                        {
                            hint_card.Add(cardOfTableus.gameObject);
                        }
                    }
                }
            }
        }
        // Distinct keeps the first of any duplicates, so the order of the piles is kept.
        hint_card = hint_card.Distinct().ToList();
    }

    /// <summary>
    /// Unlike initialize_hintList, this takes every childless card in each pile, not only the top
    /// one, and also the last card under the stock's second child.
    /// </summary>
    public void Set_hintList()
    {
        hint_card = new List<GameObject>();
        for (int i = 0; i < main_canvas.tableus_list.Count; i++)
        {
            if (main_canvas.tableus_list[i] != null)
            {
                if (main_canvas.tableus_list[i].transform.childCount > 0)
                {
                    for (int j = 0; j < main_canvas.tableus_list[i].transform.childCount; j++)
                    {
                        Transform cardOfTableus = main_canvas.tableus_list[i].transform.GetChild(j);
                        if (cardOfTableus != null)
                        {
                            if (cardOfTableus.transform.childCount == 0)
                            {
                                hint_card.Add(cardOfTableus.gameObject);
                            }
                        }
                    }
                }
            }
        }
        if (main_canvas.Stock_card != null)
        {
            if (main_canvas.Stock_card.transform.GetChild(1) != null && main_canvas.Stock_card.transform.GetChild(1).childCount > 0)
            {
                // Only the last child of the stock's second child is added, so at most one card
                // comes from it.
                hint_card.Add(main_canvas.Stock_card.transform.GetChild(1).GetChild(main_canvas.Stock_card.transform.GetChild(1).childCount - 1).gameObject);
            }

            if (main_canvas.Stock_card.transform.GetChild(0) != null && main_canvas.Stock_card.transform.GetChild(0).childCount > 1)
            {
                for (int i = 0; i < main_canvas.Stock_card.transform.GetChild(0).childCount - 1; i++)
                {
                }
            }

            if (main_canvas.Stock_card.transform.GetChild(1) != null && main_canvas.Stock_card.transform.GetChild(1).childCount > 0)
            {
                for (int i = 0; i < main_canvas.Stock_card.transform.GetChild(1).childCount; i++)
                {
                }
            }
        }
        hint_card = hint_card.Distinct().ToList();
    }


    /// <summary>
    /// Tests each candidate in turn and stops at the first one that gets a marker; if none does, it
    /// marks the stock and hands the failure to CheckRepeatedHint.
    /// </summary>
    public void Hints_Card()
    {
        // No hint is searched while the game has not started or while a card is selected; that
        // case only logs.
        if (main_canvas.IsGameStarted == true && !main_canvas.IsCardSelected)
        {
            ishint = false;
            for (int i = 0; i < hint_card.Count; i++)
            {
                HintCard = hint_card[i];
                // Cards already recorded by CheckRepeatedHint are skipped.
                if (!isRepeatedHint.Contains(HintCard))
                {
                    bool isMoveAvailable = false;
                    for (int j = 0; j < main_canvas.tableus_list.Count; j++)
                    {
                        if (main_canvas.tableus_list[j] != null && main_canvas.tableus_list[j].transform.childCount > 0)
                        {
                            Transform tab_child_at_lastIndex = main_canvas.tableus_list[j].transform.GetChild(main_canvas.tableus_list[j].transform.childCount - 1);
                            // A red card needs a black pile top one value higher. For example, a
                            // red 6 goes on a black 7. The top of its own pile is tested for a
                            // foundation instead.
                            if (HintCard.GetComponent<Card>().card_color == CardColour.Red && !HintCard.Equals(tab_child_at_lastIndex.gameObject))
                            {
                                if (tab_child_at_lastIndex.GetComponent<Card>().card_color == CardColour.Black && HintCard.GetComponent<Card>().Card_value == tab_child_at_lastIndex.GetComponent<Card>().Card_value - 1)
                                {
                                    ishint = true;
                                    Create_blink(HintCard);
                                    isMoveAvailable = true;
                                }

                            }
                            else if (tab_child_at_lastIndex.GetComponent<Card>().card_color == CardColour.Red && !HintCard.Equals(tab_child_at_lastIndex.gameObject))
                            {
                                // This branch is reached only when the first test fails and the
                                // candidate is not this pile's top, so the candidate is black and
                                // the pile top is red. For example, a black 8 on a red 9 passes,
                                // since 8 == 9 - 1.
                                if (HintCard.GetComponent<Card>().Card_value == tab_child_at_lastIndex.GetComponent<Card>().Card_value - 1)
                                {
                                    ishint = true;
                                    Create_blink(HintCard);
                                    isMoveAvailable = true;
                                }
                            }
                            else if (HintCard.Equals(tab_child_at_lastIndex.gameObject))
                            {

                                // Only cards tagged "Card" are tried on a foundation here; waste
                                // cards are tried after the pile loop instead.
                                if (HintCard.tag == "Card")
                                {
                                    checkFoundationCard();
                                }
                            }

                        }
                        else
                        {
                            // An empty pile accepts any of the four kings. The pile loop keeps
                            // going after a match, but Create_blink places no second marker while
                            // one exists.
                            if (HintCard.GetComponent<Card>().card_type == CardType.CK || HintCard.GetComponent<Card>().card_type == CardType.DK || HintCard.GetComponent<Card>().card_type == CardType.SK || HintCard.GetComponent<Card>().card_type == CardType.HK)
                            {
                                Create_blink(HintCard);
                                isMoveAvailable = true;
                                ishint = true;

                            }
                        }
                    }

                    // checkFoundationCard sets ishint but never isMoveAvailable, so the ace and
                    // waste tests still run after a foundation match.
                    if (!isMoveAvailable)
                    {
                        // An ace is hinted only after the pile loop finds no tableau move for it.
                        if (HintCard.GetComponent<Card>().card_type == CardType.CA || HintCard.GetComponent<Card>().card_type == CardType.DA || HintCard.GetComponent<Card>().card_type == CardType.SA || HintCard.GetComponent<Card>().card_type == CardType.HA)
                        {
                            Create_blink(HintCard);
                            ishint = true;
                        }
                        else
                        {
                            if (HintCard.tag == "Waste")
                            {
                                checkFoundationCard();
                            }

                        }

                    }


                    // Ends the search at the first candidate with a hint, so the card of the first
                    // marker placed is the one left in HintCard.
                    if (ishint)
                    {
                        break;
                    }

                }

            }


            // Reached only when no candidate gave a hint, so CheckRepeatedHint is called from here
            // only with ishint false.
            if (!ishint)
            {
                if (main_canvas.Stock_card.transform.GetChild(0) != null)
                {
                    // The stock's first child gets the marker whether or not it holds cards;
                    // CheckRepeatedHint makes no second marker while this one exists.
                    Create_blink(main_canvas.Stock_card.transform.GetChild(0).gameObject);
                }
                CheckRepeatedHint();
            }

        }
        else
        {
            Debug.Log(" hint count : " + hint_card.Count + "  BBOL: " + main_canvas.IsCardSelected);
        }
    }
    /// <summary>
    /// For each non-empty foundation, the suit of its bottom card fixes its suit. A card of the
    /// same suit whose value is one above the top card gets a marker. For example, a Hearts
    /// foundation topped by a 4 accepts a Hearts 5, since 5 - 1 == 4. Empty foundations are
    /// skipped; aces are handled in Hints_Card.
    /// </summary>
    public void checkFoundationCard()
    {
        for (int j = 0; j < main_canvas.foundation.Count; j++)
        {
            if (main_canvas.foundation[j] != null && main_canvas.foundation[j].transform.childCount > 0)
            {
                // The four branches differ only in the suit compared, so together they act as one
                // equality test over these four suits.
                if (main_canvas.foundation[j].transform.GetChild(0).GetComponent<Card>().card_suit == CardSuit.Clubs && HintCard.GetComponent<Card>().card_suit == CardSuit.Clubs)
                {
                    Transform foun_child_at_lastIndex = main_canvas.foundation[j].transform.GetChild(main_canvas.foundation[j].transform.childCount - 1);
                    if (HintCard.GetComponent<Card>().Card_value - 1 == foun_child_at_lastIndex.GetComponent<Card>().Card_value)
                    {
                        Create_blink(HintCard);
                        ishint = true;
                    }
                }
                else if (main_canvas.foundation[j].transform.GetChild(0).GetComponent<Card>().card_suit == CardSuit.Diamonds && HintCard.GetComponent<Card>().card_suit == CardSuit.Diamonds)
                {
                    Transform foun_child_at_lastIndex = main_canvas.foundation[j].transform.GetChild(main_canvas.foundation[j].transform.childCount - 1);
                    if (HintCard.GetComponent<Card>().Card_value - 1 == foun_child_at_lastIndex.GetComponent<Card>().Card_value)
                    {
                        Create_blink(HintCard);
                        ishint = true;
                    }

                }
                else if (main_canvas.foundation[j].transform.GetChild(0).GetComponent<Card>().card_suit == CardSuit.Spades && HintCard.GetComponent<Card>().card_suit == CardSuit.Spades)
                {
                    Transform foun_child_at_lastIndex = main_canvas.foundation[j].transform.GetChild(main_canvas.foundation[j].transform.childCount - 1);
                    if (HintCard.GetComponent<Card>().Card_value - 1 == foun_child_at_lastIndex.GetComponent<Card>().Card_value)
                    {
                        Create_blink(HintCard);
                        ishint = true;
                    }

                }
                else if (main_canvas.foundation[j].transform.GetChild(0).GetComponent<Card>().card_suit == CardSuit.Hearts && HintCard.GetComponent<Card>().card_suit == CardSuit.Hearts)
                {
                    Transform foun_child_at_lastIndex = main_canvas.foundation[j].transform.GetChild(main_canvas.foundation[j].transform.childCount - 1);
                    if (HintCard.GetComponent<Card>().Card_value - 1 == foun_child_at_lastIndex.GetComponent<Card>().Card_value)
                    {
                        Create_blink(HintCard);
                        ishint = true;
                    }

                }
            }
        }
    }




    /// <summary>
    /// Records a newly hinted card, or counts one more failed search and calls NoMove_dialog once
    /// the count is high enough. ishint is cleared on every exit.
    /// </summary>
    public void CheckRepeatedHint()
    {
        Debug.Log(" 111 no move");
        if (ishint)
        {
            if (!isRepeatedHint.Contains(HintCard))
            {
                // Adding the card keeps Hints_Card from hinting it again; the Distinct call then
                // leaves the list as it is, since the Contains test above already holds off
                // duplicates.
                isRepeatedHint.Add(HintCard);
                isRepeatedHint = isRepeatedHint.Distinct().ToList();
                LastHint = true;
                repeatedCounter = 0;
            }
        }
        else
        {
            LastHint = false;
        }
        if (ishint == false)
        {
            if (main_canvas.Stock_card.transform.GetChild(0) != null && main_canvas.Stock_card.transform.GetChild(0).childCount != 0)
            {
                Create_blink(main_canvas.Stock_card.transform.GetChild(0).gameObject);
            }

            // With ishint false, LastHint has just been set to false, so this branch always adds
            // one.
            if (!LastHint)
            {
                repeatedCounter++;
            }
            else
            {
                repeatedCounter = 0;
            }
        }

        // Both bounds must be met: at least seven failures in a row and at least as many as there
        // are cards under the stock's first child. With 10 cards there, the tenth failure calls
        // the dialog; with 3, the seventh.
        if (repeatedCounter >= main_canvas.Stock_card.transform.GetChild(0).childCount && repeatedCounter > 6)
        {

            if (GameObject.Find("hint_blink(Clone)") != null)
            {
                // The marker is removed first so no hint stays on screen behind the dialog.
                DestroyImmediate(GameObject.Find("hint_blink(Clone)"));
            }
            main_canvas.setmove_score.NoMove_dialog();
        }
        ishint = false;
    }

    /// <summary>
    /// Places the marker over check_obj only when no marker object exists yet, so the first call in
    /// a search wins and later calls do nothing.
    /// </summary>
    public void Create_blink(GameObject check_obj)
    {
        // Unity appends "(Clone)" to the names of instantiated objects, so this looks for a marker
        // made from the prefab below.
        if (GameObject.Find("hint_blink(Clone)") == null)
        {
            GameObject blink = Instantiate(Resources.Load("hint_blink")) as GameObject;


            // The world position and scale are set after parenting, so the marker sits exactly
            // over the target at full scale within MainGame.
            blink.transform.SetParent(main_canvas.MainGame.transform);
            blink.GetComponent<RectTransform>().position = check_obj.GetComponent<RectTransform>().position;
            blink.GetComponent<RectTransform>().localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Shows the auto-complete control only when stock and waste are empty and no tableau card has
    /// a child object. The flags are reset first, so each call judges only the present piles.
    /// </summary>
    public void Check_autoComplete()
    {
        isback_tableus = false;
        isEmpty_St_wst = false;

        if (main_canvas.tableus_list != null)
        {
            for (int i = 0; i < main_canvas.tableus_list.Count; i++)
            {
                if (main_canvas.tableus_list[i] != null)
                {
                    if (main_canvas.tableus_list[i].transform.childCount > 0)
                    {
                        for (int j = 0; j < main_canvas.tableus_list[i].transform.childCount; j++)
                        {
                            // The break ends only the scan of this pile; once the flag is set it
                            // stays true for the rest of the call.
                            if (main_canvas.tableus_list[i].transform.GetChild(j).childCount == 1)
                            {
                                isback_tableus = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        if (main_canvas.Stock_card != null)
        {
            // Both children are read before anything checks their count, so Stock_card must have
            // at least two children.
            if (main_canvas.Stock_card.transform.GetChild(0).childCount == 0 && main_canvas.Stock_card.transform.GetChild(1).childCount == 0)
            {
                isEmpty_St_wst = true;
            }
        }


        if (isEmpty_St_wst && !isback_tableus)
        {
            Auto_complete.SetActive(true);
        }
    }

    /// <summary>
    /// The undo and hint buttons stay off until auto finishes, so neither can change the piles
    /// while cards move.
    /// </summary>
    public void AuotComplete()
    {
        FindObjectOfType<Undo_Card>().undu_Btn.GetComponent<Button>().interactable = false;
        FindObjectOfType<Undo_Card>().hint_btn.GetComponent<Button>().interactable = false;
        Auto_complete.SetActive(false);

        StartCoroutine(auto());
    }

    /// <summary>
    /// Runs passes over all piles. In each pass the top card of a pile moves to a foundation of the
    /// same colour and suit whose top card is one lower. An empty foundation takes only an ace. A
    /// moved card is not tried on the next foundation, and passes go on until one moves no card.
    /// </summary>
    IEnumerator auto()
    {
        GameObject tab_obj = null;
        GameObject foun_obj = null;
        if (main_canvas.tableus_list != null)
        {
            for (int i = 0; i < main_canvas.tableus_list.Count; i++)
            {
                if (main_canvas.tableus_list[i] != null)
                {
                    if (main_canvas.tableus_list[i].transform.childCount > 0)
                    {
                        // The counts are stored and then sorted, which loses which pile each count
                        // came from; the move loop below reads the piles directly.
                        tableus_cardCount[i] = main_canvas.tableus_list[i].transform.childCount;

                    }
                    else
                    {
                        tableus_cardCount[i] = 0;
                    }

                }
                else
                {
                    tableus_cardCount[i] = 0;
                }
            }

            Array.Sort(tableus_cardCount);
            // Passes go on until one moves no card, as a card may wait on a card of a later pile.
            bool moved = true;
            while (moved)
            {
                moved = false;
                for (int i = 0; i < main_canvas.tableus_list.Count; i++)
                {

                    if (main_canvas.tableus_list[i] != null)
                    {
                        if (main_canvas.tableus_list[i].transform.childCount > 0)
                        {
                            // Only the current top card is tried, so a pile empties one card per
                            // pass, from the top down.
                            tab_obj = main_canvas.tableus_list[i].transform.GetChild(main_canvas.tableus_list[i].transform.childCount - 1).gameObject;
                            if (tab_obj != null)
                            {
                                if (main_canvas.foundation != null)
                                {
                                    for (int k = 0; k < main_canvas.foundation.Count; k++)
                                    {
                                        if (main_canvas.foundation[k] != null)
                                        {
                                            if (main_canvas.foundation[k].transform.childCount > 0)
                                            {
                                                foun_obj = main_canvas.foundation[k].transform.GetChild(main_canvas.foundation[k].transform.childCount - 1).gameObject;
                                                // Colour, suit and value one above the foundation
                                                // top must all match. For example, a Spades 6 goes
                                                // on a foundation topped by the Spades 5.
                                                if (tab_obj.GetComponent<Card>().card_color == foun_obj.GetComponent<Card>().card_color && tab_obj.GetComponent<Card>().card_suit == foun_obj.GetComponent<Card>().card_suit && tab_obj.GetComponent<Card>().Card_value == foun_obj.GetComponent<Card>().Card_value + 1)
                                                {
                                                    // Reparenting happens before the animation, so the
                                                    // next childCount of the pile and foundation already
                                                    // counts the move.
                                                    tab_obj.transform.SetParent(main_canvas.foundation[k].transform);
                                                    // The animation coroutine runs on its own; only the
                                                    // short wait below holds back the next move.
                                                    StartCoroutine(blockCollectAnimation(tab_obj, main_canvas.foundation[k].gameObject, 0, 0));
                                                    tab_obj.GetComponent<RectTransform>().localScale = Vector2.one;
                                                    yield return new WaitForSeconds(0.01f);
                                                    moved = true;
                                                    break;

                                                }
                                            }
                                            else if (tab_obj.GetComponent<Card>().Card_value == 1)
                                            {
                                                // Any card of value 1 takes the first empty
                                                // foundation reached in the loop.
                                                tab_obj.transform.SetParent(main_canvas.foundation[k].transform);
                                                StartCoroutine(blockCollectAnimation(tab_obj, main_canvas.foundation[k].gameObject, 0, 0));
                                                tab_obj.GetComponent<RectTransform>().localScale = Vector2.one;
                                                yield return new WaitForSeconds(0.01f);
                                                moved = true;
                                                break;

                                            }


                                        }

                                    }
                                }
                            }


                        }
                    }
                }
            }


        }
        // The pause lets the last card animations, about a quarter second long, finish before
        // WinGame runs and the buttons come back.
        yield return new WaitForSeconds(0.6f);
        main_canvas.setmove_score.WinGame();
        FindObjectOfType<Undo_Card>().undu_Btn.GetComponent<Button>().interactable = true;
        FindObjectOfType<Undo_Card>().hint_btn.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Shakes the card with three rotation tweens started 0.02 s apart, then moves it along two
    /// curves to (x, y) in its parent's local space; auto passes (0, 0), the foundation's origin.
    /// </summary>
    IEnumerator blockCollectAnimation(GameObject item, GameObject parent, float x, float y)
    {
        item.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.02f, RotateMode.Fast);
        yield return new WaitForSeconds(0.02f);
        item.transform.DOLocalRotate(new Vector3(0, 0, -20), 0.04f, RotateMode.Fast);
        yield return new WaitForSeconds(0.02f);
        item.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.02f, RotateMode.Fast);
        yield return new WaitForSeconds(0.05f);



        // X reaches its target at curve time 0.4 and Y at 0.5; past its last key a curve holds
        // that key's value, so X waits there while Y finishes.
        AnimationCurve curveX = new AnimationCurve(
            new Keyframe(0, item.transform.localPosition.x),
                new Keyframe(0.4f, x));
        AnimationCurve curveY = new AnimationCurve(
            new Keyframe(0, item.transform.localPosition.y),
            new Keyframe(0.5f, y)
            );

        // Curve time is elapsed seconds times 3, so the loop runs about 0.5 / 3 ≈ 0.17 s after the
        // 0.09 s shake.
        float startTime = Time.time;
        float speed = 3f;
        float distCovered = 0;

        while (distCovered < 0.5f)
        {
            // Time.time may jump past 0.5 on the last step; the curves then still return the end
            // positions.
            distCovered = (Time.time - startTime) * speed;
            // z is forced to 0, so any local depth the card had is dropped.
            item.transform.localPosition = new Vector3(curveX.Evaluate(distCovered), curveY.Evaluate(distCovered), 0);


            yield return new WaitForFixedUpdate();
        }
        // A Transform converts to bool as true while the parent object exists, so the card is left
        // active.
        item.SetActive(parent.transform);

    }


}
