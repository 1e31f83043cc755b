using System;
using UnityEngine;
using UnityEngine.UI;

public enum CardSuit
{
    None, Clubs, Diamonds, Hearts, Spades
}

public enum CardColour
{
    None, Red, Black
}

public enum CardType
{
    None,
    CA, C2, C3, C4, C5, C6, C7, C8, C9, C10, CJ, CQ, CK,
    DA, D2, D3, D4, D5, D6, D7, D8, D9, D10, DJ, DQ, DK,
    HA, H2, H3, H4, H5, H6, H7, H8, H9, H10, HJ, HQ, HK,
    SA, S2, S3, S4, S5, S6, S7, S8, S9, S10, SJ, SQ, SK
}

/// <summary>
/// A card of the Card prefab. Its type, suit, colour and value are read from the sprite its Image
/// shows (CA .. SK), so they are right as soon as the sprite is set; a back sprite is no card (None, 0).
/// </summary>
public class Card : MonoBehaviour
{
    static readonly string[] ranks = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

    public CardType card_type
    {
        get { int i = Face(); return i < 0 ? CardType.None : (CardType)(i + 1); }
    }

    public CardSuit card_suit
    {
        get { int i = Face(); return i < 0 ? CardSuit.None : (CardSuit)(i / 13 + 1); }
    }

    public CardColour card_color
    {
        get
        {
            CardSuit suit = card_suit;
            if (suit == CardSuit.None)
            {
                return CardColour.None;
            }
            return (suit == CardSuit.Diamonds || suit == CardSuit.Hearts) ? CardColour.Red : CardColour.Black;
        }
    }

    public int Card_value
    {
        get { int i = Face(); return i < 0 ? 0 : i % 13 + 1; }
    }

    // 0..51 in CardType order (suit * 13 + rank), or -1 when the sprite is not a card face.
    int Face()
    {
        Image image = GetComponent<Image>();
        if (image == null || image.sprite == null)
        {
            return -1;
        }
        string face = image.sprite.name;
        if (face == null || face.Length < 2)
        {
            return -1;
        }
        int suit = "CDHS".IndexOf(face[0]);
        int rank = Array.IndexOf(ranks, face.Substring(1));
        if (suit < 0 || rank < 0)
        {
            return -1;
        }
        return suit * 13 + rank;
    }
}
