using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The undo button of a table. Each step recorded by a move, a draw or a recycle can be taken back:
/// 3 free undos a game, then the bought ones (saved as "UndoCounter"), then the buy-undo button.
/// </summary>
public class Undo_Card : MonoBehaviour
{
    public List<Undo_Class> undo_Step = new List<Undo_Class>();
    public bool usedpurchse;
    public GameObject undoCounter;
    public GameObject undo_purchase;
    public GameObject undu_Btn;
    public GameObject hint_btn;
    public int undo_GameCounter;
    public int undo_Purchcount;
    MainCanvas main_canvas;

    void OnEnable()
    {
        // Read again whenever this table is shown, as the other table may have used or bought some.
        undo_Purchcount = PlayerPrefs.GetInt("UndoCounter");
    }

    public void Undo_btn()
    {
        main_canvas = GetComponent<MainCanvas>();
        if (main_canvas == null || !main_canvas.IsGameStarted || main_canvas.IsCardSelected || undo_Step.Count == 0)
        {
            return;
        }
        if (usedpurchse ? undo_Purchcount <= 0 : undo_GameCounter <= 0)
        {
            return;
        }
        Undo_Class step = undo_Step[undo_Step.Count - 1];
        if (step.Card_name == "Stock")
        {
            UndoRecycle();
        }
        else
        {
            UndoMove(step);
        }
        undo_Step.RemoveAt(undo_Step.Count - 1);
        main_canvas.hint_card.Set_hintList();
        UseUndo();
    }

    // A move or a draw: the card and the cards lying on it go back to the pile it came from.
    void UndoMove(Undo_Class step)
    {
        Transform pile = FindPile(step.parent_from);
        Transform card = FindCard(step.Card_name);
        if (pile == null || card == null)
        {
            return;
        }
        Transform from = card.parent;
        List<Transform> riders = new List<Transform>();
        for (int i = card.GetSiblingIndex() + 1; i < from.childCount; i++)
        {
            riders.Add(from.GetChild(i));
        }
        // They ride on the card, as in a drag, so they keep their places relative to it.
        foreach (Transform rider in riders)
        {
            rider.SetParent(card);
        }
        string tag = (pile.name == "Stock" || pile.name == "Waste") ? pile.name : "Card";
        card.SetParent(pile);
        card.SetSiblingIndex(System.Math.Min(step.index, pile.childCount - 1));
        if (tag == "Card")
        {
            card.position = step.World_Pos;
        }
        else
        {
            card.localPosition = Vector3.zero;
        }
        card.localScale = Vector3.one;
        card.gameObject.tag = tag;
        for (int i = 0; i < riders.Count; i++)
        {
            riders[i].SetParent(pile);
            riders[i].SetSiblingIndex(card.GetSiblingIndex() + 1 + i);
            riders[i].gameObject.tag = tag;
        }
        if (step.back_removed)
        {
            Cover(pile.GetChild(card.GetSiblingIndex() - 1));
        }
        if (pile.name == "Stock" && !HasBack(pile))
        {
            main_canvas.setmove_score.set_backObj(pile);
        }
    }

    // The card the move turned up goes face down again under a back of the current design, made as
    // MainCanvas.SetTableus_Back_card makes them.
    void Cover(Transform card)
    {
        GameObject back = new GameObject("Back");
        Image image = back.AddComponent<Image>();
        image.sprite = main_canvas.Back_card;
        image.preserveAspect = true;
        back.transform.SetParent(card);
        back.transform.localPosition = Vector3.zero;
        back.transform.localScale = Vector3.one;
        back.GetComponent<RectTransform>().sizeDelta = new Vector2(70, 100);
    }

    // A recycle: the stock's cards go back to the waste in their old order and its back goes.
    void UndoRecycle()
    {
        Transform stock = main_canvas.Stock_card.transform.GetChild(0);
        Transform waste = main_canvas.Stock_card.transform.GetChild(1);
        List<Transform> cards = new List<Transform>();
        List<GameObject> backs = new List<GameObject>();
        for (int i = stock.childCount - 1; i >= 0; i--)
        {
            if (IsBack(stock.GetChild(i)))
            {
                backs.Add(stock.GetChild(i).gameObject);
            }
            else
            {
                cards.Add(stock.GetChild(i));
            }
        }
        foreach (Transform card in cards)
        {
            card.SetParent(waste);
            card.localPosition = Vector3.zero;
            card.localScale = Vector3.one;
            card.gameObject.tag = "Waste";
        }
        foreach (GameObject back in backs)
        {
            DestroyImmediate(back);
        }
    }

    void UseUndo()
    {
        if (!usedpurchse)
        {
            undo_GameCounter--;
            undoCounter.GetComponentInChildren<TextMeshProUGUI>().text = undo_GameCounter.ToString();
            if (undo_GameCounter == 0)
            {
                usedpurchse = true;
                ShowPurchased();
            }
        }
        else
        {
            undo_Purchcount--;
            PlayerPrefs.SetInt("UndoCounter", undo_Purchcount);
            ShowPurchased();
        }
    }

    // The bought undos on the counter, or the buy-undo button when there are none.
    void ShowPurchased()
    {
        undo_GameCounter = undo_Purchcount;
        if (undo_Purchcount > 0)
        {
            undoCounter.SetActive(true);
            undoCounter.GetComponentInChildren<TextMeshProUGUI>().text = undo_Purchcount.ToString();
        }
        else
        {
            undoCounter.SetActive(false);
            undo_purchase.SetActive(true);
        }
    }

    List<Transform> Piles()
    {
        List<Transform> piles = new List<Transform>();
        foreach (GameObject pile in main_canvas.tableus_list)
        {
            piles.Add(pile.transform);
        }
        foreach (GameObject pile in main_canvas.foundation)
        {
            piles.Add(pile.transform);
        }
        piles.Add(main_canvas.Stock_card.transform.GetChild(0));
        piles.Add(main_canvas.Stock_card.transform.GetChild(1));
        return piles;
    }

    Transform FindPile(string name)
    {
        foreach (Transform pile in Piles())
        {
            if (pile.name == name)
            {
                return pile;
            }
        }
        return null;
    }

    Transform FindCard(string name)
    {
        foreach (Transform pile in Piles())
        {
            for (int i = 0; i < pile.childCount; i++)
            {
                if (pile.GetChild(i).name == name)
                {
                    return pile.GetChild(i);
                }
            }
        }
        return null;
    }

    // The stock's back is named " Back" by MainCanvas and "Back" by SetMove_Score_Time.
    bool IsBack(Transform child)
    {
        return child.name.Trim() == "Back";
    }

    bool HasBack(Transform pile)
    {
        for (int i = 0; i < pile.childCount; i++)
        {
            if (IsBack(pile.GetChild(i)))
            {
                return true;
            }
        }
        return false;
    }
}
