/*
 * Turns EasyTouch presses on the solitaire board into card moves. A press on a column or waste
 * card stores where it started, lifts the cards stacked on it into a drag group and builds sprite
 * overlays. Holding the finger drags the card once it passes 0.35 world units. Release either
 * treats the press as a tap, which searches foundations and columns for a legal spot, or drops the
 * card on the nearest target that accepts it. A press on any other element turns stock cards to
 * the waste or, when the draw pile is used up, runs coroutines that pour the waste back, while
 * IsCardSelected on the shared MainCanvas blocks new presses and a one-second timer shows a hint
 * after 60 idle ticks.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class TouchManager : MonoBehaviour
{
    /// <summary>
    /// Undo entry filled for the current stock press. A fresh Undo_Class replaces it on each such
    /// press, and it is added to undo_Step once the move is done; for a waste recycle that happens
    /// only after stockWait finishes.
    /// </summary>
    private Undo_Class _undo;
    /// <summary>
    /// Counts one-second ticks of Check_Screen_inActiveTime since the last press; On_TouchStart
    /// resets it to zero.
    /// </summary>
    private int inactiveSeconds; //Inactive timer
    private MainCanvas main_canvas; //get main canvas script
    private float fingerYpos;
    private Vector3 deltaPosition;
    /// <summary>
    /// Element picked at press time. On_TouchDown and On_TouchUp act only while the element under
    /// the finger is this same object.
    /// </summary>
    private GameObject clickedObject;
    /// <summary>
    /// RectTransform of the pressed card. It is what gets dragged, and after DoMoveCard it carries
    /// the cards that were stacked above it as its children.
    /// </summary>
    private RectTransform SelectedObject;
    /// <summary>
    /// Sprite overlays shown while a card is held. ParentSelected copies the pressed card and owns
    /// the ChildSelection copies of carried cards, so destroying it removes them too;
    /// ChildSelection itself holds only the last copy made.
    /// </summary>
    private GameObject ParentSelected, ChildSelection;

    /// <summary>
    /// Local and world position of the pressed card, stored at press time.
    /// </summary>
    public Vector3 Selected_Card_StartPos; //oposition 
    public Vector3 Selected_Card_StartWorld_Pos; //Perminent position
    /// <summary>
    /// Pointer position in world space at press time; the z part is dropped on assignment to
    /// Vector2. It is compared with the release point against 0.35 to tell a tap from a drag.
    /// </summary>
    private Vector2 _startPressPosition; //find drag or simple tap


    private void Awake()
    {
    }
    /// <summary>
    /// Finds a MainCanvas in the scene; every handler reads board state, score and flags through
    /// it. Unity runs Start after OnEnable, so the touch events are already subscribed when this
    /// runs.
    /// </summary>
    void Start()
    {
        //get main canvas script
        main_canvas = FindObjectOfType<MainCanvas>();
    }

    /// <summary>
    /// EasyTouch events are static, so each enable adds the handlers and they must be removed again
    /// on disable.
    /// </summary>
    private void OnEnable()
    {
        // Subscribe at TouchStart
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;
    }
    private void OnDisable()
    {
        // Unsubscribing stops the static events from calling into a disabled or destroyed
        // component. Removing a handler that is not subscribed does nothing, so running this from
        // both OnDisable and OnDestroy is harmless.
        UnsubscribeEvent();
    }

    private void OnDestroy()
    {
        UnsubscribeEvent();
    }

    /// Unsubscribe Events
    private void UnsubscribeEvent()
    {
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;
    }

    /// <summary>
    /// On_s the touch start.
    /// </summary>
    /// <param name="gesture">Gesture.</param>
    /// Simple tap for all card and drag card from tableus and waste also 
    private void On_TouchStart(Gesture gesture)
    {
        // Clears overlays left from the previous press before a new one can be built.
        Destroy(ParentSelected);
        Destroy(ChildSelection);
        // Any press restarts idle counting: the repeating tick stops here and On_TouchUp starts it
        // again from zero.
        CancelInvoke("Check_Screen_inActiveTime");
        inactiveSeconds = 0;
        // Removes a blinking hint object if one is shown; DestroyImmediate takes it out at once
        // rather than at frame end.
        if (GameObject.Find("hint_blink(Clone)") != null)
            DestroyImmediate(GameObject.Find("hint_blink(Clone)"));
        //only tap card otherwise stock and that stock last two card drag works only 
        if (gesture.pickedUIElement != null && !main_canvas.IsCardSelected)
        {
            // Presses are ignored while IsCardSelected is set, which the stock and waste
            // animations hold until they finish. A card tagged Card is picked up from a column:
            // the timer is paused, start positions are stored and the stack above it is lifted.
            if (gesture.pickedUIElement.tag == "Card")
            {
                main_canvas.setmove_score.isTimerPaused = true;
                clickedObject = gesture.pickedUIElement.gameObject;
                //setting current Object
                SelectedObject = clickedObject.GetComponent<RectTransform>();

                if (SoundManager._Instance)
                {
                    SoundManager._Instance.cardTapMusic();
                }

                main_canvas.setmove_score.isTimerPaused = true;
                Selected_Card_StartPos = SelectedObject.transform.localPosition;
                Selected_Card_StartWorld_Pos = SelectedObject.transform.position;
                _startPressPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                // Only a lone top card, the last child of its parent with nothing riding on it,
                // gets its overlay here: a sprite copy 5% larger at sorting order 3, placed over
                // the card and kept aligned by On_TouchDown. A card with cards above it gets its
                // overlay from DoMoveCard instead.
                if ((SelectedObject.GetSiblingIndex() == SelectedObject.transform.parent.childCount - 1) && (SelectedObject.transform.childCount == 0))
                {
                    ParentSelected = new GameObject();
                    ParentSelected.AddComponent<SpriteRenderer>().sprite = gesture.pickedUIElement.GetComponent<Image>().sprite;
                    ParentSelected.name = gesture.pickedUIElement.GetComponent<Image>().sprite.name;
                    ParentSelected.GetComponent<SpriteRenderer>().sortingOrder = 3;
                    ParentSelected.transform.localScale = new Vector2(1.05f, 1.05f);
                    ParentSelected.transform.position = SelectedObject.transform.position;
                }
                // Reparents the cards stacked above the pressed card onto it, so the whole run
                // moves with the drag.
                DoMoveCard();



            }
            else if (gesture.pickedUIElement.tag == "Waste")
            {
                // A waste card is picked up the same way as a column card, with the same overlay
                // rule for a lone top card.
                if (gesture.pickedUIElement.transform.parent.childCount > 0)
                {
                    clickedObject = gesture.pickedUIElement.gameObject;
                    //setting current Object
                    SelectedObject = clickedObject.GetComponent<RectTransform>();

                    if (SoundManager._Instance)
                    {
                        SoundManager._Instance.cardTapMusic();
                    }

                    main_canvas.setmove_score.isTimerPaused = true;
                    _startPressPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    Selected_Card_StartPos = SelectedObject.transform.localPosition;
                    Selected_Card_StartWorld_Pos = SelectedObject.transform.position;

                    if ((SelectedObject.GetSiblingIndex() == SelectedObject.transform.parent.childCount - 1) && (SelectedObject.transform.childCount == 0))
                    {
                        ParentSelected = new GameObject();
                        ParentSelected.AddComponent<SpriteRenderer>().sprite = gesture.pickedUIElement.GetComponent<Image>().sprite;
                        ParentSelected.name = gesture.pickedUIElement.GetComponent<Image>().sprite.name;
                        ParentSelected.GetComponent<SpriteRenderer>().sortingOrder = 3;
                        ParentSelected.transform.localScale = new Vector2(1.05f, 1.05f);
                        ParentSelected.transform.position = SelectedObject.transform.position;
                    }
                    DoMoveCard();
                }
            }
            else
            {
                //Reverse Card to stock pack
                _undo = new Undo_Class();
                // Any other element counts as a press in the stock area, and its parent decides
                // what happens. The code treats child 0 of Stock_card as the draw pile and child 1
                // as the waste pile.
                GameObject ParentObj = gesture.pickedUIElement.transform.parent.gameObject;
                // The empty stock has nothing to turn over while the waste is empty too.
                if (ParentObj == main_canvas.Stock_card && main_canvas.Stock_card.transform.GetChild(0).childCount == 0 && main_canvas.Stock_card.transform.GetChild(1).childCount == 0)
                {
                    return;
                }

                // Parents whose name contains Stock are handled inline. Others go through
                // ReverseToStock, which does the same steps but only recycles the waste once the
                // game has started.
                if (ParentObj.name.Contains("Stock"))
                {
                    // With more than two children the card is turned with an animation, so input
                    // stays locked until wastWait clears IsCardSelected. The two-child case below
                    // moves the card at once and takes no lock.
                    if (ParentObj.transform.childCount > 2)
                    {
                        main_canvas.IsCardSelected = true;
                    }
                    main_canvas.setmove_score.isTimerPaused = true;
                    // The press is counted as one move before any card is checked or moved.
                    main_canvas.setmove_score.Set_move(1);
                    if (ParentObj.transform.childCount == 2)
                    {
                        // With exactly two children, index 0 is the only child below the final
                        // child.
                        GameObject last = ParentObj.transform.GetChild(ParentObj.transform.childCount - 2).gameObject;

                        //50 card stock tick irrigular shorcode
                        if (last != null && last.tag == "Stock")
                        {
                            // The undo entry records the name, parent name, world position and
                            // sibling index before the card moves, so it describes where the card
                            // came from.
                            _undo.Card_name = last.name;
                            _undo.parent_from = last.transform.parent.name;
                            _undo.World_Pos = last.transform.position;
                            _undo.index = last.transform.GetSiblingIndex();
                            // Moves the card to the waste pile and snaps it to the pile's origin
                            // without animation.
                            last.transform.SetParent(main_canvas.Stock_card.transform.GetChild(1));
                            last.GetComponent<RectTransform>().localPosition = Vector3.zero;
                            last.tag = "Waste";
                            // After the reparent, index 0 is the child that was second, so that
                            // child is destroyed. Unity defers Destroy to the end of the frame, so
                            // childCount still reads 1 at the next check and the general branch
                            // below is skipped.
                            Destroy(ParentObj.transform.GetChild(0).gameObject);
                            main_canvas.undo_card.undo_Step.Add(_undo);
                        }
                    }
                    // General case: the child second from the end is the one to turn, and the
                    // final child is never moved. Example: with children A, B, C, D, C is taken
                    // and D stays.
                    if (ParentObj.transform.childCount > 1)
                    {
                        GameObject last = ParentObj.transform.GetChild(ParentObj.transform.childCount - 2).gameObject;

                        if (last != null)
                        {

                            if (last.tag == "Stock")
                            {
                                _undo.Card_name = last.name;
                                _undo.parent_from = last.transform.parent.name;
                                _undo.World_Pos = last.transform.position;
                                _undo.index = last.transform.GetSiblingIndex();
                                last.transform.SetParent(main_canvas.Stock_card.transform.GetChild(1));
                                // wastWait tweens the card into place and unlocks input after 0.25
                                // seconds; the tag changes at once, before the tween ends.
                                StartCoroutine(wastWait(last));
                                last.tag = "Waste";
                                main_canvas.undo_card.undo_Step.Add(_undo);
                            }

                            //reverse card to stock
                            if (last.name == "Stock" && (last.transform.childCount == 0))
                            {
                                // When the examined child is an empty object named Stock, the draw
                                // pile has run out. The undo entry records it and stockWait moves
                                // every waste card back.
                                _undo.Card_name = last.name;
                                _undo.parent_from = last.transform.parent.name;
                                _undo.World_Pos = last.transform.position;
                                _undo.index = last.transform.GetSiblingIndex();
                                StartCoroutine(stockWait());
                            }

                        }
                    }
                }
                else
                {
                    ReverseToStock(ParentObj);
                }
                // Hints are rebuilt after every stock press that gets past the empty-pile check,
                // whichever branch ran.
                main_canvas.hint_card.Set_hintList();
            }
        }
    }

    //set child position
    Vector2 SetLocalpositon()
    {
        // The first child sits at the origin; any later one goes 20 units below the previous
        // sibling's local position. Example: a previous sibling at (0, -40) gives (0, -60). The
        // Vector3 result is narrowed to Vector2, so z is dropped.
        if (SelectedObject.GetSiblingIndex() == 0)
        {
            return Vector3.zero;
        }
        else if (SelectedObject.GetSiblingIndex() > 0)
        {
            int count = SelectedObject.GetSiblingIndex() - 1;
            Vector3 pos = SelectedObject.transform.parent.GetChild(count).localPosition;
            return new Vector3(pos.x, pos.y - 20, pos.z);
        }
        return Vector3.zero;
    }

    //set child position
    Vector2 Setpositon()
    {
        // Same rule as SetLocalpositon but in world space and with no offset: the previous
        // sibling's world position, or zero for the first child.
        if (SelectedObject.GetSiblingIndex() == 0)
        {
            return Vector3.zero;
        }
        else if (SelectedObject.GetSiblingIndex() > 0)
        {
            int count = SelectedObject.GetSiblingIndex() - 1;
            return SelectedObject.transform.parent.GetChild(count).position;
        }
        return Vector3.zero;
    }

    //take back card from waste to stock in click
    void ReverseToStock(GameObject stockParent)
    {
        // Same steps as the Stock branch of On_TouchStart, except it takes no input lock and
        // recycles the waste only once IsGameStarted is true. It fills the _undo entry the caller
        // has just created.
        main_canvas.setmove_score.isTimerPaused = true;
        if (stockParent.transform.childCount == 2)
        {
            GameObject last = stockParent.transform.GetChild(stockParent.transform.childCount - 2).gameObject;

            if (last != null && last.tag == "Stock")
            {
                _undo.Card_name = last.name;
                _undo.parent_from = last.transform.parent.name;
                _undo.World_Pos = last.transform.position;
                _undo.index = last.transform.GetSiblingIndex();
                last.transform.SetParent(main_canvas.Stock_card.transform.GetChild(1));
                last.GetComponent<RectTransform>().localPosition = Vector3.zero;
                last.tag = "Waste";
                // As in On_TouchStart, the deferred Destroy keeps childCount at 1 for the check
                // below, so only one card moves on this press.
                Destroy(stockParent.transform.GetChild(0).gameObject);
                main_canvas.undo_card.undo_Step.Add(_undo);
            }
        }
        if (stockParent.transform.childCount > 1)
        {
            // The child second from the end is turned and the final child stays.
            GameObject last = stockParent.transform.GetChild(stockParent.transform.childCount - 2).gameObject;

            if (last != null)
            {
                if (last.tag == "Stock")
                {
                    _undo.Card_name = last.name;
                    _undo.parent_from = last.transform.parent.name;
                    _undo.World_Pos = last.transform.position;
                    _undo.index = last.transform.GetSiblingIndex();
                    last.transform.SetParent(main_canvas.Stock_card.transform.GetChild(1));
                    StartCoroutine(wastWait(last));
                    last.tag = "Waste";
                    main_canvas.undo_card.undo_Step.Add(_undo);
                }

                //reverse card to stock
                if (last.name == "Stock" && (last.transform.childCount == 0) && main_canvas.IsGameStarted)
                {
                    // Recycling needs the examined child to be an empty object named Stock and the
                    // game to have started.
                    _undo.Card_name = last.name;
                    _undo.parent_from = last.transform.parent.name;
                    _undo.World_Pos = last.transform.position;
                    _undo.index = last.transform.GetSiblingIndex();
                    StartCoroutine(stockWait());
                }

            }
        }
    }

    //Waste to Stock single card delay thurough loop card DoMove complete
    private IEnumerator wastWait(GameObject last)
    {
        if (SoundManager._Instance)
        {
            SoundManager._Instance.cardTapMusic();
        }
        // The card ignores raycasts while it slides, so it cannot be pressed mid-tween.
        last.GetComponent<Image>().raycastTarget = false;
        last.GetComponent<RectTransform>().DOLocalMove(Vector3.zero, 0.2f);
        // Waits 0.25 s, a little longer than the 0.2 s tween. Only then does the card take touches
        // again and the lock set in On_TouchStart is released.
        yield return new WaitForSeconds(0.25f);
        last.GetComponent<Image>().raycastTarget = true;
        main_canvas.IsCardSelected = false;
    }

    //Waste to Stock all cards delay thurough loop card DoMove complete
    //Stock and waste change pattern waste to stock And transfer hierarchy 
    private IEnumerator stockWait()
    {
        // Always takes the waste pile's last child. Each reparent shrinks the pile by one, so i
        // keeps pointing at the new last child, and the loop ends when the pile is empty. Example:
        // three waste cards move at i = 2, 1, 0, top card first, so they land on the draw pile in
        // reverse order. The lock set below holds across the yields, so no press replaces _undo
        // before it is added.
        for (int i = main_canvas.Stock_card.transform.GetChild(1).childCount - 1; main_canvas.Stock_card.transform.GetChild(1).childCount > 0; i--)
        {
            Transform shift = main_canvas.Stock_card.transform.GetChild(1).GetChild(i);
            shift.SetParent(main_canvas.Stock_card.transform.GetChild(0));
            shift.GetComponent<RectTransform>().DOLocalMove(Vector3.zero, 0.01f);
            main_canvas.IsCardSelected = true;
            // Cards are Untagged while in flight and tagged Stock only after the loop.
            shift.tag = "Untagged";

            // The sound plays on even indices only, about every second card.
            if (i % 2 == 0 && SoundManager._Instance)
            {
                SoundManager._Instance.cardDeskMusicHigh();
            }

            // One card moves per 0.01 s wait.
            yield return new WaitForSeconds(0.01f);

        }
        // Every child of the draw pile is tagged Stock, whatever tag it had before.
        for (int i = 0; i < main_canvas.Stock_card.transform.GetChild(0).childCount; i++)
        {
            main_canvas.Stock_card.transform.GetChild(0).GetChild(i).gameObject.tag = "Stock";
        }
        main_canvas.IsCardSelected = false;
        main_canvas.setmove_score.set_backObj(main_canvas.Stock_card.transform.GetChild(0));
        // The whole recycle is recorded as a single undo step, added after all cards have moved.
        main_canvas.undo_card.undo_Step.Add(_undo);
    }

    /// <summary>
    /// Ons the touch down.
    /// </summary>
    /// <param name="gesture">Gesture.</param>
    /// Drag card from tapped place
    private void On_TouchDown(Gesture gesture)
    {
        // The drag continues only for the element pressed at start and while input is not locked;
        // the non-short-circuit & evaluates every operand.
        if (gesture.pickedUIElement != null & clickedObject == gesture.pickedUIElement & SelectedObject != null && !main_canvas.IsCardSelected)
        {
            if (ParentSelected != null)
            {
                // Keeps the overlay sitting on the card as the card moves.
                ParentSelected.transform.position = SelectedObject.transform.position;
            }
            // The card stays put until the pointer is more than 0.35 world units from the press
            // point, so small jitter during a tap does not move it.
            if (Vector2.Distance(_startPressPosition, Camera.main.ScreenToWorldPoint(Input.mousePosition)) > 0.35)
            {
                Vector3 vector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                vector.z = SelectedObject.position.z;
                // The card is placed 0.8 world units below the pointer and keeps its own z.
                vector.y = vector.y - 0.8f;
                SelectedObject.position = vector;
            }
        }
    }

    /// <summary>
    /// Ons the touch up.
    /// </summary>
    /// <param name="gesture">Gesture.</param>
    /// Drag card if contain closest object
    private void On_TouchUp(Gesture gesture)
    {
        // A release is handled only over the element pressed at start; the cleanup below runs in
        // every case.
        if (gesture.pickedUIElement != null & clickedObject == gesture.pickedUIElement & SelectedObject != null)
        {
            // A release within 0.35 world units of the press point counts as a tap and goes to
            // Simple_tap_card; anything further counts as a drag and is dropped on the nearest
            // column that accepts it, or slides back when none does.
            if (Vector2.Distance(_startPressPosition, Camera.main.ScreenToWorldPoint(Input.mousePosition)) < 0.35)
            {
                if (!main_canvas.IsCardSelected)
                {
                    // Taps are ignored while the stock or waste animations hold the lock.
                    Simple_tap_card(SelectedObject);
                }

            }
            else
            {
                // A distance of exactly 0.35 lands here, as do all real drags. GetClosestObject
                // returns only targets that accept the card, so null means no legal drop and
                // Replace_Card sends the card back.
                GameObject closest = GetClosestObject(SelectedObject.gameObject);
                if (closest != null && closest.tag.Contains("tableus"))
                {
                    main_canvas.MoveCard(closest, SelectedObject);
                }
                else
                {
                    StartCoroutine(main_canvas.Replace_Card(SelectedObject));
                }
            }
        }

        // The idle tick restarts on each release and fires every second from now on.
        InvokeRepeating("Check_Screen_inActiveTime", 0.0f, 1f);
        // Destroying ParentSelected also removes its ChildSelection children.
        Destroy(ParentSelected);
        Destroy(ChildSelection);
        // Autocomplete and win checks run after every release once the game has started.
        if (main_canvas.IsGameStarted)
        {
            main_canvas.hint_card.Check_autoComplete();
            main_canvas.setmove_score.WinGame();
        }
    }

    /// <summary>
    /// Gets the closest object.
    /// </summary>
    /// <returns>The closest object.</returns>
    /// <param name="selected">Selected.</param>
    /// Drag closest object from dragging but collided with two objects in near:
    /// with position convert tableau and foundation also
    /// always return nearest with position 
    public GameObject GetClosestObject(GameObject selected)
    {
        GameObject closestObject;
        GameObject targetObject = null;
        // Every object with this tag is a candidate, and the code below tells foundations apart
        // from columns by name.
        GameObject[] destination = GameObject.FindGameObjectsWithTag("tableus");
        destination = destination.Distinct().ToArray();
        float distance = Mathf.Infinity;
        foreach (GameObject target in destination)
        {
            Vector3 difference = target.transform.position - selected.transform.position;
            float curDistance = difference.sqrMagnitude;
            // Squared distance saves a square root and keeps the order. distance changes only when
            // a target is accepted, so a nearer target that rejects the card does not hide a
            // farther one that accepts it. The result is the nearest accepting target, or null
            // when none accepts.
            if (curDistance < distance)
            {
                if (target.transform.childCount > 0)
                {
                    closestObject = target.transform.GetChild(target.transform.childCount - 1).gameObject;

                    // Foundation targets accept a card whose suit equals the suit of the
                    // foundation's top card; the value is not compared here.
                    if (target.name.Contains("foundation"))
                    {
                        {
                            if (closestObject.GetComponent<Card>().card_suit == CardSuit.Clubs && selected.GetComponent<Card>().card_suit == CardSuit.Clubs)
                            {
                                targetObject = target;
                                distance = curDistance;
                            }
                            else if (closestObject.GetComponent<Card>().card_suit == CardSuit.Diamonds && selected.GetComponent<Card>().card_suit == CardSuit.Diamonds)
                            {
                                targetObject = target;
                                distance = curDistance;
                            }
                            else if (closestObject.GetComponent<Card>().card_suit == CardSuit.Hearts && selected.GetComponent<Card>().card_suit == CardSuit.Hearts)
                            {
                                targetObject = target;
                                distance = curDistance;
                            }
                            else if (closestObject.GetComponent<Card>().card_suit == CardSuit.Spades && selected.GetComponent<Card>().card_suit == CardSuit.Spades)
                            {
                                targetObject = target;
                                distance = curDistance;
                            }
                        }
                    }
                    else if (target.name.Contains("tableaus"))
                    {
                        if (selected.GetComponent<Card>().card_color == CardColour.Red)
                        {
                            if (closestObject.GetComponent<Card>().card_color == CardColour.Black && selected.GetComponent<Card>().Card_value == closestObject.GetComponent<Card>().Card_value - 1)
                            {
                                targetObject = target;
                                distance = curDistance;
                            }
                        }
                        else
                        {
                            if (selected.GetComponent<Card>().card_color == CardColour.Black && closestObject.GetComponent<Card>().card_color == CardColour.Red && selected.GetComponent<Card>().Card_value == closestObject.GetComponent<Card>().Card_value - 1)
                            {
                                targetObject = target;
                                distance = curDistance;
                            }
                        }
                    }
                }
                else
                {
                    // Empty targets accept any card.
                    targetObject = target;
                    distance = curDistance;
                }

            }
        }
        return targetObject;
    }

    /// <summary>
    /// Does the move card.
    /// </summary>
    /// Card moving up with random position moving okay
    public void DoMoveCard()
    {
        // Collects every sibling after the selected card, the cards stacked on it, before any
        // reparenting, since moving them while iterating would shift the indices. Example:
        // selected at index 3 of 6 children takes indices 4 and 5. SetParent keeps world
        // positions, so the carried cards stay where they were on screen.
        List<GameObject> listObj = new List<GameObject>();
        GameObject parentObj = SelectedObject.transform.parent.gameObject;
        int position = SelectedObject.transform.GetSiblingIndex();
        int childCount = parentObj.transform.childCount;
        for (int i = position + 1; i < childCount; i++)
        {
            listObj.Add(parentObj.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < listObj.Count; i++)
        {
            listObj[i].transform.SetParent(SelectedObject);
        }
        // With cards carried, the overlay is rebuilt: the selected card's sprite at order 1 and a
        // copy for each carried card at order i + 2, so later cards draw over earlier ones.
        // Example: two carried cards get orders 2 and 3.
        if (SelectedObject.transform.childCount > 0)
        {
            ParentSelected = new GameObject();
            ParentSelected.AddComponent<SpriteRenderer>().sprite = SelectedObject.GetComponent<Image>().sprite;
            ParentSelected.name = SelectedObject.GetComponent<Image>().sprite.name;
            ParentSelected.transform.position = SelectedObject.transform.position;
            ParentSelected.GetComponent<SpriteRenderer>().sortingOrder = 1;
            ParentSelected.transform.localScale = new Vector2(1.05f, 1.05f);

            for (int i = 0; i < SelectedObject.transform.childCount; i++)
            {
                ChildSelection = new GameObject();
                ChildSelection.transform.SetParent(ParentSelected.transform);

                ChildSelection.AddComponent<SpriteRenderer>().sprite = listObj[i].GetComponent<Image>().sprite;

                ChildSelection.transform.position = SelectedObject.transform.GetChild(i).position;
                ChildSelection.name = listObj[i].GetComponent<Image>().sprite.name;
                ChildSelection.transform.localScale = new Vector2(1f, 1f);
                ChildSelection.GetComponent<SpriteRenderer>().sortingOrder = i + 2;
            }

        }
    }

    /// <summary>
    /// Ups the move card.
    /// </summary>
    /// Card moveing Down to tapped point
    public void UpMoveCard()
    {
        // Reverses DoMoveCard. The scale is reset to 1, children are collected first so
        // reparenting does not shift indices, then each is moved back in order under the selected
        // card's parent.
        List<GameObject> listObj = new List<GameObject>();
        SelectedObject.transform.localScale = new Vector3(1f, 1f, 1f);
        GameObject parentObj = SelectedObject.transform.parent.gameObject;
        SelectedObject.SetParent(parentObj.transform);
        if (SelectedObject.transform.childCount > 0)
        {
            for (int i = 0; i < SelectedObject.transform.childCount; i++)
            {
                listObj.Add(SelectedObject.transform.GetChild(i).gameObject);
            }
        }
        if (listObj.Count > 0)
        {
            for (int i = 0; i < listObj.Count; i++)
            {
                listObj[i].transform.SetParent(parentObj.transform);
            }
        }
    }

    /// <summary>
    /// Checks the screen in active time.
    /// </summary>
    /// hint show 60 seconds after no action!! idle time
    public void Check_Screen_inActiveTime()
    {
        // Runs once a second from On_TouchUp. The hint fires only when the count is exactly 60 and
        // the game has started; if the game has not started at that tick, the count passes 60 and
        // no hint comes until a new press resets it.
        inactiveSeconds++;
        if (main_canvas != null && inactiveSeconds == 60 && main_canvas.IsGameStarted)
        {
            main_canvas.hint_card.Hints_Card();
            CancelInvoke("Check_Screen_inActiveTime");
        }
    }

    /// <summary>
    /// Simples the tap card.
    /// </summary>
    /// <param name="selected">Selected object.</param>
    /// SIMPLE TAP 
    /// horizontal tap -1 vertical tap -1 
    /// firstly foundation then tableau finding
    public void Simple_tap_card(RectTransform selected)
    {
        // Tries targets in a fixed order: aces to the first empty foundation from 0 to 3, kings to
        // the first empty column, other waste cards to a foundation. If none of these placed the
        // card, every column is scanned in list order. A card that did not move slides back via
        // Replace_Card, which is given the SelectedObject field rather than the parameter.
        bool isMoved = false;
        if (selected != null)
        {
            bool isPlaced = false;
            // An ace with all four foundations full is not placed here and falls through to the
            // column scan, as does a king when no column is empty.
            if (selected.GetComponent<Card>().card_type == CardType.CA || selected.GetComponent<Card>().card_type == CardType.DA || selected.GetComponent<Card>().card_type == CardType.SA || selected.GetComponent<Card>().card_type == CardType.HA)
            {
                if (main_canvas.foundation[0].transform.childCount == 0)
                {
                    main_canvas.MoveCard(main_canvas.foundation[0], selected);
                    isMoved = true;
                    isPlaced = true;
                }
                else if (main_canvas.foundation[1].transform.childCount == 0)
                {
                    main_canvas.MoveCard(main_canvas.foundation[1], selected);
                    isMoved = true;
                    isPlaced = true;
                }
                else if (main_canvas.foundation[2].transform.childCount == 0)
                {
                    main_canvas.MoveCard(main_canvas.foundation[2], selected);
                    isMoved = true;
                    isPlaced = true;
                }
                else if (main_canvas.foundation[3].transform.childCount == 0)
                {
                    main_canvas.MoveCard(main_canvas.foundation[3], selected);
                    isMoved = true;
                    isPlaced = true;
                }
            }
            else if (selected.GetComponent<Card>().card_type == CardType.CK || selected.GetComponent<Card>().card_type == CardType.DK || selected.GetComponent<Card>().card_type == CardType.SK || selected.GetComponent<Card>().card_type == CardType.HK)
            {
                for (int i = 0; i < main_canvas.tableus_list.Count; i++)
                {
                    if (main_canvas.tableus_list[i].transform.childCount == 0)
                    {
                        main_canvas.MoveCard(main_canvas.tableus_list[i], selected);
                        isMoved = true;
                        isPlaced = true;
                        break;
                    }
                }
            }
            else if (selected.tag == "Waste")
            {
                // Waste cards that are not aces or kings try the foundations first; aces and kings
                // from the waste take the branches above instead.
                isPlaced = SimpleFoundation_tap(selected);
                if (isPlaced)
                {
                    isMoved = true;
                }
            }
            if (!isPlaced)
            {
                for (int i = 0; i < main_canvas.tableus_list.Count; i++)
                {
                    if (main_canvas.tableus_list[i] != null)
                    {
                        if (main_canvas.tableus_list[i].transform.childCount > 0)
                        {
                            // Compares the card with the top card of column i, using the same
                            // colour and value rule as GetClosestObject.
                            Transform closestObject = main_canvas.tableus_list[i].transform.GetChild(main_canvas.tableus_list[i].transform.childCount - 1);

                            if (selected.GetComponent<Card>().card_color == CardColour.Red)
                            {
                                if (closestObject.GetComponent<Card>().card_color == CardColour.Black && selected.GetComponent<Card>().Card_value == closestObject.GetComponent<Card>().Card_value - 1)
                                {
                                    main_canvas.MoveCard(closestObject.transform.parent.gameObject, selected);
                                    isMoved = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (selected.GetComponent<Card>().card_color == CardColour.Black && closestObject.GetComponent<Card>().card_color == CardColour.Red && selected.GetComponent<Card>().Card_value == closestObject.GetComponent<Card>().Card_value - 1)
                                {
                                    main_canvas.MoveCard(closestObject.transform.parent.gameObject, selected);
                                    isMoved = true;
                                    break;
                                }
                            }
                            // For column cards, a foundation move is tried only when the scan
                            // reaches the card's own column. So a column earlier in the list that
                            // accepts the card wins over a foundation, and one later in the list
                            // loses. Waste cards never reach this check, having tried the
                            // foundations already.
                            if (selected.tag == "Card" && !isMoved)
                            {
                                // A column card can go to a foundation only when it is the top
                                // card of that same column, with no cards riding on it.
                                if (selected == closestObject && selected.childCount == 0)
                                {
                                    isPlaced = SimpleFoundation_tap(selected);
                                    if (isPlaced)
                                    {
                                        isMoved = true;
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }
            }

            if (!isMoved)
            {
                StartCoroutine(main_canvas.Replace_Card(SelectedObject));
            }
        }
    }

    /// <summary>
    /// Finds a foundation for the card. Each non-empty foundation's suit is read from its bottom
    /// card, and the card moves on when its value is one more than the top card's. Example: a
    /// hearts foundation topped by 4 takes the hearts 5. Empty foundations are skipped, so aces are
    /// never placed here, and false is returned when no foundation matches.
    /// </summary>
    public bool SimpleFoundation_tap(RectTransform selected)
    {
        for (int i = 0; i < main_canvas.foundation.Count; i++)
        {
            if (main_canvas.foundation[i] != null)
            {
                if (main_canvas.foundation[i].transform.childCount > 0)
                {
                    if (main_canvas.foundation[i].transform.GetChild(0).GetComponent<Card>().card_suit == CardSuit.Clubs && selected.GetComponent<Card>().card_suit == CardSuit.Clubs)
                    {
                        Transform closestObject = main_canvas.foundation[i].transform.GetChild(main_canvas.foundation[i].transform.childCount - 1);
                        if ((selected.GetComponent<Card>().Card_value - 1) == closestObject.GetComponent<Card>().Card_value)
                        {
                            main_canvas.MoveCard(closestObject.transform.parent.gameObject, selected);
                            return true;
                        }
                    }
                    else if (main_canvas.foundation[i].transform.GetChild(0).GetComponent<Card>().card_suit == CardSuit.Diamonds && selected.GetComponent<Card>().card_suit == CardSuit.Diamonds)
                    {
                        Transform closestObject = main_canvas.foundation[i].transform.GetChild(main_canvas.foundation[i].transform.childCount - 1);
                        if ((selected.GetComponent<Card>().Card_value - 1) == closestObject.GetComponent<Card>().Card_value)
                        {
                            main_canvas.MoveCard(closestObject.transform.parent.gameObject, selected);
                            return true;
                        }
                    }
                    else if (main_canvas.foundation[i].transform.GetChild(0).GetComponent<Card>().card_suit == CardSuit.Spades && selected.GetComponent<Card>().card_suit == CardSuit.Spades)
                    {
                        Transform closestObject = main_canvas.foundation[i].transform.GetChild(main_canvas.foundation[i].transform.childCount - 1);
                        if ((selected.GetComponent<Card>().Card_value - 1) == closestObject.GetComponent<Card>().Card_value)
                        {
                            main_canvas.MoveCard(closestObject.transform.parent.gameObject, selected);
                            return true;
                        }
                    }
                    else if (main_canvas.foundation[i].transform.GetChild(0).GetComponent<Card>().card_suit == CardSuit.Hearts && selected.GetComponent<Card>().card_suit == CardSuit.Hearts)
                    {
                        Transform closestObject = main_canvas.foundation[i].transform.GetChild(main_canvas.foundation[i].transform.childCount - 1);
                        if ((selected.GetComponent<Card>().Card_value - 1) == closestObject.GetComponent<Card>().Card_value)
                        {
                            main_canvas.MoveCard(closestObject.transform.parent.gameObject, selected);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
}
