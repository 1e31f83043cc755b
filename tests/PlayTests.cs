/*
 * Drives the solitaire table through HostApp commands, from the home-screen animation, sign-in and
 * back key to moves, scoring, clock, hints, undo and the stock. Each game test starts with Deal,
 * then rigs the cards it needs by relabelling faces with Face, Tops and FaceUp, or thins the stock
 * with Aside. It acts only through Tap, Drag and Click, which fail on any non-empty reply from
 * Run. Piles come from Table's lists, with the stock and waste as the first two children of
 * Stock_card, and Top reads a pile's last child as its face-up card.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : HostTest
{
    // Column tops where the only move is S4 (column 3) onto H5 (column 1).
    static readonly string[] OneMove = { "H5", "CQ", "S4", "C9", "S2", "C7", "SJ" };
    /// <summary>
    /// Seven clubs and no ace: being one colour, no top fits on another column, and none can start
    /// a foundation.
    /// </summary>
    static readonly string[] NoMove = { "C2", "C3", "C4", "C5", "C6", "C7", "C8" };

    [Fact]
    public void H1_home_animation()
    {
        // Cards under the home canvas's Stock fall; after one second the first is lower, and by
        // eight seconds it is gone while 25 to 30 others remain.
        Transform falling = Find("Canvas/Stock").transform;
        Transform first = falling.GetChild(0);
        float y = first.localPosition.y;
        Run("wait 1");
        Assert.True(first.localPosition.y < y);
        Run("wait 7");
        // Unity's overloaded == reports a destroyed object as null, so this checks that the first
        // falling card was destroyed.
        Assert.True(first == null);
        Assert.InRange(falling.childCount, 25, 30);
    }

    [Fact]
    public void H3_sign_in_at_home()
    {
        Run("click Canvas/Facebook");
        HashSet<string> shown = new HashSet<string>();
        // Polls the loading label every 0.1 s for at most 30 steps, about 3 s, collecting each
        // distinct text; more than one text shows the label changes while loading.
        for (int i = 0; i < 30 && Find("Canvas/Loading") != null; i++)
        {
            shown.Add(Text("Canvas/Loading"));
            Run("wait 0.1");
        }
        Assert.Null(Find("Canvas/Loading"));
        Assert.True(shown.Count > 1);
        // Every text seen is LOADING followed by zero to three dots.
        Assert.All(shown, s => Assert.Matches(@"^LOADING\.{0,3}$", s));
        Assert.True(Facebook.Unity.FB.IsLoggedIn);
        Assert.True(GameSparkManager.instance.isLoggedIn);
        Assert.False(string.IsNullOrEmpty(FacebookManager._Instance.PlayerName));
    }

    [Fact]
    public void H4_back_key_at_home()
    {
        // Escape first closes the warning without asking to quit; only a second escape opens the
        // quit dialog.
        Run("click Canvas/Play");
        Assert.NotNull(Find("Canvas/Warning_dialog"));
        Run("key escape");
        Assert.Null(Find("Canvas/Warning_dialog"));
        Assert.Null(Find("Canvas/Game_quit"));
        Run("key escape");
        Assert.NotNull(Find("Canvas/Game_quit"));

        // No closes the dialog and leaves the app running; hasQuit turns true only after Yes.
        Run("click Canvas/Game_quit/No");
        Assert.Null(Find("Canvas/Game_quit"));
        Run("key escape");
        Assert.NotNull(Find("Canvas/Game_quit"));
        Assert.False(Application.hasQuit);
        Run("click Canvas/Game_quit/Yes");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void G2_stock()
    {
        Deal();
        // Aside(1) leaves a single card under the back, so one draw empties the stock.
        Aside(1);
        string card = Stock.GetChild(0).name;
        Tap(Top(Stock));
        Assert.Equal(0, Stock.childCount);
        Assert.Equal(new[] { card }, Names(Waste));
        Assert.Equal("Waste", Top(Waste).tag);
        Assert.Equal("1", Text(G + "/Move"));

        // Tapping the empty stock pile itself turns the waste over, and that counts as the second
        // move.
        Tap(Stock);
        Assert.Equal(new[] { card, "Back" }, Names(Stock));
        Assert.Equal(0, Waste.childCount);
        Assert.Equal("2", Text(G + "/Move"));
    }

    [Fact]
    public void G3_tap_a_card()
    {
        Deal();
        Tops(OneMove);
        // beneath is the card under S4; after the move it has no children, because its Back cover
        // was removed and it now lies face up.
        Transform s4 = Top(Column(3)), beneath = Column(3).GetChild(1);
        Tap(s4);
        Assert.Same(Column(1), s4.parent);
        Assert.Equal(0, beneath.childCount);
        // A move to another column scores 5.
        Assert.Equal("5", Text(G + "/Score"));
        Assert.Equal("1", Text(G + "/Move"));

        // Relabelling column 4's top as HA lets the same deal test a foundation move: the score
        // goes from 5 to 15, so it is worth 10.
        Face(Top(Column(4)), "HA");
        Tap(Top(Column(4)));
        Assert.Equal(new[] { "HA" }, Names(Foundation(1)));
        Assert.Equal("15", Text(G + "/Score"));
        Assert.Equal("2", Text(G + "/Move"));
    }

    [Fact]
    public void G4_drag_a_card()
    {
        Deal();
        Tops("C3", "CQ", "S4", "C9", "H6", "S5", "D8");
        // Column 5 holds five cards: s7 at index 3, face down until FaceUp strips its cover, and
        // H6, set by Tops, above it.
        Transform c3 = Top(Column(1)), s7 = Column(5).GetChild(3);
        FaceUp(s7, "S7");
        Vector3 at = c3.localPosition;
        // C3 cannot go on CQ, so the drag is refused and the card ends within 0.01 of where it
        // lay; the move count of 1 further down shows refusals are not counted.
        Drag(c3, Top(Column(2)));
        Assert.Same(Column(1), c3.parent);
        Near(at, c3.localPosition);

        // Dragging s7 carries H6 with it onto D8, leaving column 5 with three cards and its new
        // top face up.
        Drag(s7, Top(Column(7)));
        Assert.Equal(new[] { "D8", "S7", "H6" }, Names(Column(7)).Skip(6));
        Assert.Equal(3, Column(5).childCount);
        Assert.Equal(0, Top(Column(5)).childCount);
        Assert.Equal("5", Text(G + "/Score"));
        Assert.Equal("1", Text(G + "/Move"));
    }

    [Fact]
    public void G5_clock_and_score()
    {
        Deal();
        Run("wait 2");
        // The clock still reads 00:00 two seconds after the deal; it starts with the first move.
        Assert.Equal("00:00", Text(G + "/Time"));
        Tops(OneMove);
        Tap(Top(Column(3)));
        Assert.Equal("5", Text(G + "/Score"));
        Run("wait 10");
        // Ten seconds of play cost 2 points: 5 becomes 3.
        Assert.Equal("3", Text(G + "/Score"));
        Assert.Matches("^00:1[01]$", Text(G + "/Time"));

        // Setting the counters to 59 min 59.5 s makes the next second roll over into the first
        // hour, and the text gains an hours field, 01:00:00 or 01:00:01.
        Table.setmove_score.minuteCount = 59;
        Table.setmove_score.secondsCount = 59.5f;
        Run("wait 1");
        Assert.Matches("^01:00:0[01]$", Text(G + "/Time"));
    }

    [Fact]
    public void G6_hint()
    {
        Deal();
        Tops(OneMove);
        Transform s4 = Top(Column(3));
        Click(G + "/Hint");
        // With OneMove on the table, the hint marker is placed on S4, the only move.
        Near(s4.position, Blink().position);

        Tap(s4);
        Assert.Null(Blink());
        // Making the card uncovered on column 3 a D2 leaves no column move, so the only hint left
        // is the stock.
        Face(Top(Column(3)), "D2");
        // No marker appears for 57 seconds after the move; one appears on the stock by 59 seconds
        // without a click.
        Run("wait 57");
        Assert.Null(Blink());
        Run("wait 2");
        Near(Stock.position, Blink().position);
    }

    [Fact]
    public void G7_no_moves_dialog()
    {
        Deal();
        // Opened as CheckRepeatedHint opens it after enough fruitless hints.
        Table.setmove_score.NoMove_dialog();
        Run("wait 1");
        Click(T + "/NoMovesDialog/Close");
        Assert.Null(Find(T + "/NoMovesDialog"));

        Table.setmove_score.NoMove_dialog();
        Run("wait 1");
        Click(T + "/NoMovesDialog/New game");
        Assert.NotNull(Find(T + "/New_game_dialog"));
        // Column 3 keeps its three cards while the confirm dialog is open; Yes clears it and
        // returns to the Tap to start prompt.
        Assert.Equal(3, Column(3).childCount);
        Click(T + "/New_game_dialog/Yes");
        Assert.Null(Find(T + "/New_game_dialog"));
        Assert.Null(Find(T + "/NoMovesDialog"));
        Assert.NotNull(Find(G + "/Tap to start"));
        Assert.Equal(0, Column(3).childCount);
    }

    [Fact]
    public void Undo_covers_again_the_card_a_move_turned_up()
    {
        Deal();
        Tops(OneMove);
        Transform s4 = Top(Column(3)), beneath = Column(3).GetChild(1);
        Tap(s4);
        Click(G + "/Undo");
        Assert.Same(s4, Top(Column(3)));
        // Undo puts S4 back and covers the card beneath again with a Back child showing the
        // table's Back_card sprite.
        Assert.Equal(new[] { "Back" }, Names(beneath));
        Assert.Same(Table.Back_card, beneath.GetChild(0).GetComponent<Image>().sprite);
    }

    [Fact]
    public void Column_rules()
    {
        Deal();
        Tops("S4", "H5", "C3", "H6", "CJ", "S2", "HK");
        Transform s4 = Top(Column(1)), c3 = Top(Column(3)), h6 = Top(Column(4)), hk = Top(Column(7));
        // C3 finds only a black 4, H6 only black cards that are not 7s.
        Refused(c3, () => Tap(c3));
        Refused(h6, () => Tap(h6));
        // Both refusals left the move count at 0.
        Assert.Equal("0", Text(G + "/Move"));

        Tap(s4);
        Assert.Same(Column(2), s4.parent);
        // A card placed on a column sits 20 units below the card it lands on: column 2 has two
        // cards, so S4 lands under H5 at index 1.
        Assert.Equal(Column(2).GetChild(1).localPosition.y - 20, s4.localPosition.y);
        Assert.Equal(0, Column(1).childCount);

        // Column 1 is now empty and takes only a king: H6 is refused, while a tap sends HK there,
        // to local position zero.
        Refused(h6, () => Drag(h6, Column(1)));
        Tap(hk);
        Assert.Equal(new[] { "HK" }, Names(Column(1)));
        Assert.Equal(Vector3.zero, hk.localPosition);
        // Two column moves at 5 points each give 10.
        Assert.Equal("10", Text(G + "/Score"));
        Assert.Equal("2", Text(G + "/Move"));
    }

    [Fact]
    public void Foundation_rules()
    {
        Deal();
        Tops("HA", "H2", "D2", "H4", "C2", "S6", "D9");
        // h3 is column 5's fourth card; after FaceUp it is face up under C2, the top set by Tops.
        Transform h3 = Column(5).GetChild(3);
        FaceUp(h3, "H3");
        Tap(Top(Column(1)));
        Tap(Top(Column(2)));
        Assert.Equal(new[] { "HA", "H2" }, Names(Foundation(1)));
        // Two foundation moves at 10 points each give 20.
        Assert.Equal("20", Text(G + "/Score"));
        // Gives column 2 a known top in place of the card that H2 uncovered.
        Face(Top(Column(2)), "DK");

        // D2 is of another suit, H4 two higher, H3 carries C2.
        foreach (Transform card in new[] { Top(Column(3)), Top(Column(4)), h3 })
        {
            Refused(card, () => Tap(card));
        }
        Assert.Equal(new[] { "H3", "C2" }, Names(Column(5)).Skip(3));
        Transform s6 = Top(Column(6));
        // An empty foundation takes only an ace, so S6 stays on its column.
        Refused(s6, () => Drag(s6, Foundation(2)));
        Assert.Equal(0, Foundation(2).childCount);
        Assert.Equal(2, Foundation(1).childCount);
        // Still two moves: the four refusals counted none.
        Assert.Equal("2", Text(G + "/Move"));

        // H3 fits the foundation but carries C2, so the tap takes both to a black 4.
        Face(Top(Column(7)), "S4");
        Tap(h3);
        Assert.Equal(new[] { "S4", "H3", "C2" }, Names(Column(7)).Skip(6));
    }

    [Fact]
    public void Stock_draws_in_turn_and_recycles_in_reverse()
    {
        Deal();
        // The first 24 children are the cards; the 25th is the back, left out here.
        string[] dealt = Names(Stock).Take(24).ToArray();
        // Each draw takes the card just beneath the back, so the 24 taps yield dealt[23] down to
        // dealt[0], and the waste ends up in reverse order.
        for (int i = 23; i >= 0; i--)
        {
            Tap(Top(Stock));
            Assert.Equal(dealt[i], Top(Waste).name);
            Assert.Equal("Waste", Top(Waste).tag);
        }
        Assert.Equal(0, Stock.childCount);
        Assert.Equal(Enumerable.Reverse(dealt), Names(Waste));

        Tap(Stock);
        // Recycling restores the dealt order with the back last, makes every card a Stock card
        // again, and counts as move 25 after 24 draws.
        Assert.Equal(dealt.Append("Back"), Names(Stock));
        Assert.All(Stock.Cast<Transform>().Take(24), c => Assert.Equal("Stock", c.tag));
        Assert.Equal(0, Waste.childCount);
        Assert.Equal("25", Text(G + "/Move"));
        Tap(Top(Stock));
        // The first draw after recycling gives dealt[23] again.
        Assert.Equal(new[] { dealt[23] }, Names(Waste));
    }

    [Fact]
    public void The_empty_stock_turns_nothing_over_while_the_waste_is_empty()
    {
        Deal();
        // Aside keeps the last two children, so stock card 23, now SA, is the one left under the
        // back.
        Face(Stock.GetChild(23), "SA");
        Aside(1);
        Tap(Top(Stock));
        Tap(Top(Waste));
        Assert.Equal(new[] { "SA" }, Names(Foundation(1)));

        // With stock and waste both empty, tapping the stock adds no cards and no move: the count
        // stays at 2.
        Tap(Stock);
        Assert.Equal(0, Stock.childCount);
        Assert.Equal("2", Text(G + "/Move"));
    }

    [Fact]
    public void Fruitless_hints_count_to_the_no_moves_dialog()
    {
        Deal();
        Tops(NoMove);
        // Aside(2) leaves two cards and the back; the holder is kept so cards can be put back
        // later.
        Transform aside = Aside(2);
        // Three stock children: the dialog waits for a count above 6.
        for (int i = 1; i <= 7; i++)
        {
            Click(G + "/Hint");
            // Hints 1 to 6 point at the stock; the 7th opens the dialog instead and shows no
            // marker.
            Assert.Equal(i == 7, Find(T + "/NoMovesDialog") != null);
            if (i < 7)
            {
                Near(Stock.position, Blink().position);
            }
        }
        Assert.Null(Blink());
        Click(T + "/NoMovesDialog/Close");

        // Nine stock children: counts 8 and 9 must reach it.
        for (int i = 0; i < 6; i++)
        {
            // Each card returns to the stock and is moved to index 0, so the back stays last and
            // the stock ends with nine children.
            aside.GetChild(0).SetParent(Stock);
            Top(Stock).SetSiblingIndex(0);
        }
        // The count carries on past the closed dialog: hint 8 opens nothing, hint 9 opens it.
        Click(G + "/Hint");
        Assert.Null(Find(T + "/NoMovesDialog"));
        Click(G + "/Hint");
        Assert.NotNull(Find(T + "/NoMovesDialog"));
    }

    [Fact]
    public void A_new_game_counts_its_fruitless_hints_afresh()
    {
        Deal();
        Tops(NoMove);
        Aside(2);
        // Seven fruitless hints open the dialog, whose New game button leads to the confirm
        // dialog.
        for (int i = 0; i < 7; i++)
        {
            Click(G + "/Hint");
        }
        Click(T + "/NoMovesDialog/New game");
        Click(T + "/New_game_dialog/Yes");
        Click(G + "/Tap to start");
        Run("wait 1");

        Tops(NoMove);
        Aside(2);
        // On the new deal, with the same NoMove layout, one hint opens nothing, so the count
        // started again from zero.
        Click(G + "/Hint");
        Assert.Null(Find(T + "/NoMovesDialog"));
    }

    [Fact]
    public void A_new_game_starts_its_clock_afresh()
    {
        Deal();
        Tap(Top(Stock));
        // An hour put on the old game's clock must not carry over into the new game.
        Table.setmove_score.hourCount = 1;
        Run("wait 4");
        // In the game, Escape opens the new-game confirm dialog.
        Run("key escape");
        Click(T + "/New_game_dialog/Yes");
        Click(G + "/Tap to start");
        Run("wait 1");

        Tap(Top(Stock));
        Assert.Matches("^00:0[01]$", Text(G + "/Time"));
        // Its first 2-point cost waits for 10 s of its own play.
        Tops(OneMove);
        Tap(Top(Column(3)));
        Run("wait 5");
        Assert.Equal("5", Text(G + "/Score"));
        Run("wait 3");
        Assert.Equal("3", Text(G + "/Score"));
    }

    [Fact]
    public void Hint_points_at_a_card_for_a_foundation()
    {
        Deal();
        Tops("HA", "C5", "C9", "CQ", "S4", "C7", "SJ");
        // No column move exists with these tops, so the hint's only target is the ace.
        Transform ace = Top(Column(1));
        Click(G + "/Hint");
        Near(ace.position, Blink().position);
        Tap(ace);
        Assert.Equal(new[] { "HA" }, Names(Foundation(1)));

        Transform h2 = Top(Column(2));
        // Relabelling the card that HA uncovered as H2 makes it the next foundation card, and the
        // hint follows it.
        Face(h2, "H2");
        Click(G + "/Hint");
        Near(h2.position, Blink().position);
    }

    [Fact]
    public void G3_a_face_down_card_takes_no_tap()
    {
        Deal();
        Tops(OneMove);
        // The bottom card of column 5 is still face down; as C4 it would fit on H5, so only its
        // cover can stop the tap.
        Transform hidden = Column(5).GetChild(0);
        Face(hidden, "C4");
        Tap(hidden);
        Assert.Same(hidden, Column(5).GetChild(0));
        Assert.NotNull(hidden.Find("Back"));
        Assert.Equal("0", Text(G + "/Move"));
    }

    static Transform Column(int n)
    {
        // Columns are numbered from 1 and map to tableus_list from index 0.
        return Table.tableus_list[n - 1].transform;
    }

    static Transform Foundation(int n)
    {
        return Table.foundation[n - 1].transform;
    }

    /// <summary>
    /// The first child of Stock_card is the stock and the second the waste, as read by Waste below.
    /// </summary>
    static Transform Stock
    {
        get { return Table.Stock_card.transform.GetChild(0); }
    }

    static Transform Waste
    {
        get { return Table.Stock_card.transform.GetChild(1); }
    }

    static Transform Top(Transform pile)
    {
        return pile.GetChild(pile.childCount - 1);
    }

    static string[] Names(Transform pile)
    {
        return pile.Cast<Transform>().Select(c => c.name).ToArray();
    }

    static Transform Blink()
    {
        // Returns null while no hint marker exists, which lets tests assert that no hint is
        // showing.
        GameObject blink = Find(G + "/hint_blink(Clone)");
        return blink == null ? null : blink.transform;
    }

    static string PathOf(Transform t)
    {
        // Builds the full hierarchy path for Run; callers quote it because card and object names
        // can hold spaces.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static void Tap(Transform t)
    {
        // Any non-empty reply from Run fails the test at this step.
        Assert.Equal("", Run("tap \"" + PathOf(t) + "\""));
    }

    static void Drag(Transform from, Transform to)
    {
        Assert.Equal("", Run("drag \"" + PathOf(from) + "\" \"" + PathOf(to) + "\""));
    }

    static void Click(string path)
    {
        Assert.Equal("", Run("click \"" + path + "\""));
    }

    // The card stays on its pile and slides back to where it lay.
    static void Refused(Transform card, System.Action act)
    {
        Transform pile = card.parent;
        Vector3 at = card.localPosition;
        act();
        Assert.Same(pile, card.parent);
        Near(at, card.localPosition);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
    }

    // Arranges the table by relabelling: the card shows face, swapped with the card that showed it,
    // so the deck stays whole and the game's own lists of card objects stay valid.
    static void Face(Transform card, string face)
    {
        Image image = card.GetComponent<Image>();
        IEnumerable<Transform> piles = Table.tableus_list.Concat(Table.foundation).Select(p => p.transform);
        // Searches every column, foundation, stock and waste; any card already named face takes
        // this card's sprite and name, so no face shows twice.
        foreach (Transform pile in piles.Concat(new[] { Stock, Waste }))
        {
            foreach (Transform other in pile)
            {
                if (other.name == face)
                {
                    other.GetComponent<Image>().sprite = image.sprite;
                    other.name = card.name;
                }
            }
        }
        // Loads the sprite from Resources by face name; a face with no sprite there leaves the
        // card with none.
        image.sprite = Resources.Load<Sprite>("Cards/Seasons/" + face);
        card.name = face;
    }

    static void Tops(params string[] faces)
    {
        for (int i = 0; i < faces.Length; i++)
        {
            // Relabels the top of column 1, 2 and so on, in argument order; passing fewer than
            // seven faces leaves the rest unchanged.
            Face(Top(Column(i + 1)), faces[i]);
        }
    }

    static void FaceUp(Transform card, string face)
    {
        // DestroyImmediate removes the cover at once, where Destroy would wait for the end of the
        // frame, so a Find in the next step no longer sees it.
        Object.DestroyImmediate(card.Find("Back").gameObject);
        Face(card, face);
    }

    // Leaves the stock with this many cards under its back; the rest wait in an inactive holder.
    static Transform Aside(int cards)
    {
        GameObject aside = new GameObject("aside");
        // GameObject.Find ignores inactive objects, so cards held here cannot be found or clicked
        // by the game.
        aside.SetActive(false);
        // Takes cards from the bottom until the given count plus the last child, the back, remain.
        while (Stock.childCount > cards + 1)
        {
            Stock.GetChild(0).SetParent(aside.transform);
        }
        return aside.transform;
    }
}
