using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests : HostTest
{
    const string P = "Canvas/Pause_Dialog";

    static Transform Stock
    {
        // Child 0 of Stock_card is the stock pile, child 1 the waste.
        get { return Table.Stock_card.transform.GetChild(0); }
    }

    static Transform Waste
    {
        get { return Table.Stock_card.transform.GetChild(1); }
    }

    static string Q(string path)
    {
        return "\"" + path + "\"";
    }

    static string Face(int suit, int rank)
    {
        // Suit 0..3 picks C, D, H, S; rank 1 is A and 11..13 are J, Q, K. Face(3, 12) is "SQ",
        // Face(1, 10) is "D10".
        return "CDHS"[suit] + (rank == 1 ? "A" : rank <= 10 ? rank.ToString() : "JQK"[rank - 11].ToString());
    }

    static string[] Names(Transform pile)
    {
        return pile.Cast<Transform>().Select(t => t.name).ToArray();
    }

    static IEnumerable<Transform> Piles(MainCanvas m)
    {
        // Every pile Lay may take a card from: columns, foundations, stock and waste.
        return m.tableus_list.Concat(m.foundation).Select(p => p.transform)
            .Concat(new[] { m.Stock_card.transform.GetChild(0), m.Stock_card.transform.GetChild(1) });
    }

    // Moves the named cards, face up, from wherever they lie onto the top of the pile.
    static void Lay(MainCanvas m, Transform pile, params string[] faces)
    {
        foreach (string face in faces)
        {
            // First throws if no pile holds the face, so a misnamed card fails loudly.
            Transform card = Piles(m).SelectMany(p => p.Cast<Transform>()).First(c => c.name == face);
            // Removing the card's children (its back) turns it face up.
            foreach (Transform back in card)
            {
                Object.DestroyImmediate(back.gameObject);
            }
            card.SetParent(pile);
            card.SetSiblingIndex(pile.childCount - 1);
            // Columns fan cards 20 units down each, so the fourth card of a column sits at y =
            // -60. Other piles stack at the origin.
            card.localPosition = pile.name.StartsWith("tableaus") ? new Vector3(0, -20 * (pile.childCount - 1), 0) : Vector3.zero;
            card.localScale = Vector3.one;
            // The tag follows the pile: Waste or Stock there, Card everywhere else.
            card.gameObject.tag = pile.name == "Waste" || pile.name == "Stock" ? pile.name : "Card";
        }
    }

    // Every card on its suit's foundation but the king of spades, dragged there to win.
    static void WinByDrag()
    {
        MainCanvas m = Table;
        for (int s = 0; s < 4; s++)
        {
            // Spades (suit 3) stop at the queen; the other suits get ace to king.
            Lay(m, m.foundation[s].transform, Enumerable.Range(1, s == 3 ? 12 : 13).Select(r => Face(s, r)).ToArray());
        }
        // The king of spades is laid last on column 1, so the drag is the winning move into
        // foundation 4, the spades pile at index 3.
        Lay(m, m.tableus_list[0].transform, "SK");
        Run("drag " + Q(G + "/Columns/tableaus 1/SK") + " " + Q(G + "/foundation 4"));
    }

    // Auto complete plays every card onto its suit's foundation and wins.
    static void AutoCompleteWins(MainCanvas m)
    {
        Run("click " + Q(G + "/Auto complete"));
        // The wait lets the auto play finish moving every card.
        Run("wait 3");
        for (int s = 0; s < 4; s++)
        {
            Assert.Equal(Enumerable.Range(1, 13).Select(r => Face(s, r)), Names(m.foundation[s].transform));
        }
        Assert.NotNull(Find("Canvas/Win_Dialog"));
    }

    static void AssertFreshTable()
    {
        Assert.NotNull(Find(G + "/Tap to start"));
        Assert.False(Table.IsGameStarted);
        Assert.All(Table.foundation, f => Assert.Equal(0, f.transform.childCount));
        Assert.Equal(0, Stock.childCount);
        Assert.Equal("0", Text(G + "/Move"));
    }

    [Fact]
    public void G8_undo()
    {
        Deal();
        // 52 - 28 cards dealt to the columns leaves 24 stock cards at indexes 0..23, with the back
        // at 24.
        string top = Stock.GetChild(23).name;
        Run("tap " + Q(G + "/Stock_card/Stock/ Back"));
        Assert.Equal(new[] { top }, Names(Waste));

        Run("click " + G + "/Undo");
        Assert.Equal(0, Waste.childCount);
        Assert.Equal(top, Stock.GetChild(23).name);
        // Undo puts the card back with its stock tag and under the back.
        Assert.Equal("Stock", Stock.GetChild(23).tag);
        Assert.Equal(" Back", Stock.GetChild(24).name);
        Assert.Equal("2", Text(G + "/Undo counter"));
    }

    [Fact]
    public void G9_auto_complete()
    {
        Deal();
        MainCanvas m = Table;
        for (int s = 0; s < 4; s++)
        {
            Lay(m, m.foundation[s].transform, Face(s, 1));
        }
        // Four face-up columns from king to two, the suits turning so that a pass frees one rank.
        for (int c = 0; c < 4; c++)
        {
            // Column c gets suit (c + r) % 4 for rank r, so column 1 ends on H2 ((0 + 2) % 4 = 2),
            // the card tapped below.
            Lay(m, m.tableus_list[c].transform, Enumerable.Range(2, 12).Reverse().Select(r => Face((c + r) % 4, r)).ToArray());
        }
        // Lay has taken all 52 cards, so child 0 is the lone back; removing it empties the stock.
        Object.DestroyImmediate(Stock.GetChild(0).gameObject);
        // The button is not offered until a move is made on such a table.
        Assert.Null(Find(G + "/Auto complete"));

        Run("tap " + Q(G + "/Columns/tableaus 1/H2"));
        Assert.NotNull(Find(G + "/Auto complete"));
        AutoCompleteWins(m);
        Assert.Null(Find(G + "/Auto complete"));
        // Undo stays available after an auto-completed win.
        Assert.True(Find(G + "/Undo").GetComponent<Button>().interactable);
    }

    [Fact]
    public void Auto_complete_waits_for_the_last_ace_and_passes_until_all_are_out()
    {
        Deal();
        MainCanvas m = Table;
        // Each card lies a column before the card below it of its suit, so a pass frees one rank;
        // the spade ace tops column 4 (the two of spades column 3), the other aces are out.
        for (int r = 13; r > 0; r--)
        {
            for (int s = 0; s < 4; s++)
            {
                // The three other aces go straight to their foundations. S4 lands in column (70 -
                // 4 - 3) % 7 = 0 (column 1) and SA in 66 % 7 = 3 (column 4). The 70 keeps the
                // value positive down to 70 - 13 - 3 = 54.
                Lay(m, (r == 1 && s < 3 ? m.foundation[s] : m.tableus_list[(70 - r - s) % 7]).transform, Face(s, r));
            }
        }
        Object.DestroyImmediate(Stock.GetChild(0).gameObject);

        // Tapping S4 is the move that brings up auto complete.
        Run("tap " + Q(G + "/Columns/tableaus 1/S4"));
        AutoCompleteWins(m);
    }

    [Fact]
    public void G10_win()
    {
        Deal();
        WinByDrag();
        Assert.NotNull(Find("Canvas/Win_Dialog"));
        Assert.False(Table.IsGameStarted);
        // The win plays LevelComplete as a one-shot on the sound source.
        Assert.Same(SoundManager._Instance.LevelComplete, SoundManager._Instance.soundAudioSource.lastOneShot);
        Run("wait 6");
        // After six seconds the win dialog holds five Effect children.
        Assert.Equal(5, Names(Find("Canvas/Win_Dialog").transform).Count(n => n == "Effect"));

        Run("click " + Q("Canvas/Win_Dialog/Panel/New game"));
        Assert.Null(Find("Canvas/Win_Dialog"));
        AssertFreshTable();

        Run("click " + Q(G + "/Tap to start"));
        // The table must be started again before the second win.
        Run("wait 1");
        WinByDrag();
        // Escape on the win dialog deals a fresh table, as New game does.
        Run("key escape");
        Assert.Null(Find("Canvas/Win_Dialog"));
        AssertFreshTable();
    }

    // The clock stands still under the open pause dialog.
    static void AssertFrozen()
    {
        string time = Text(G + "/Time");
        // The timer text must not change across three seconds of waiting.
        Run("wait 3");
        Assert.Equal(time, Text(G + "/Time"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void G11_pause_dialog()
    {
        Deal();
        Run("tap " + Q(G + "/Stock_card/Stock/ Back"));
        SoundManager sound = SoundManager._Instance;
        Run("click " + G + "/Pause");
        Assert.NotNull(Find(P));
        // Opening the pause dialog freezes time; Logout is shown, not Login.
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(Find(P + "/Logout"));
        Assert.Null(Find(P + "/Login"));

        Run("click " + P + "/Sound");
        Run("click " + P + "/Music");
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        // Both switched off: the prefs read 0 and both volumes are 0.
        Assert.Equal(0f, sound.soundAudioSource.volume);
        Assert.Equal(0f, sound.musicAudioSource.volume);
        Assert.NotNull(Find(P + "/Sound/Muted"));
        Run("click " + P + "/Sound");
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        // Sound switched back on returns to 0.5, not 1, and the Muted marker goes away.
        Assert.Equal(0.5f, sound.soundAudioSource.volume);
        Assert.Null(Find(P + "/Sound/Muted"));

        Run("click " + P + "/Continue");
        Assert.Null(Find(P));
        Assert.Equal(1f, Time.timeScale);

        Run("click " + G + "/Pause");
        Run("click " + Q(P + "/New game"));
        Run("click " + T + "/New_game_dialog/No");
        Assert.Null(Find(T + "/New_game_dialog"));
        // Declining the new game returns to the still-open pause dialog, with the game still
        // started and time still frozen.
        Assert.NotNull(Find(P));
        Assert.True(Table.IsGameStarted);
        AssertFrozen();
        Run("click " + Q(P + "/New game"));
        Run("click " + T + "/New_game_dialog/Yes");
        Assert.Null(Find(P));
        Assert.Equal(1f, Time.timeScale);
        // Accepting closes the pause dialog, restores time and deals a fresh table.
        AssertFreshTable();

        Run("click " + G + "/Pause");
        Run("click " + P + "/Home");
        Run("click " + P + "/Exit/No");
        // Declining the exit keeps the pause dialog open and the clock frozen.
        Assert.Null(Find(P + "/Exit"));
        Assert.NotNull(Find(P));
        AssertFrozen();
        Run("click " + P + "/Home");
        Run("click " + P + "/Exit/Yes");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        // Leaving for Main restores the time scale.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void G12_back_key_in_game()
    {
        Deal();
        Run("key escape");
        Assert.NotNull(Find(T + "/New_game_dialog"));
        Run("click " + G + "/Setting");
        Run("click " + G + "/Setting_panel/Theme");
        // With both dialogs open, escape closes the new-game dialog first and leaves the theme
        // dialog.
        Run("key escape");
        Assert.Null(Find(T + "/New_game_dialog"));
        Assert.NotNull(Find("Canvas/Theme_Dialog"));
        Run("key escape");
        Assert.Null(Find("Canvas/Theme_Dialog"));

        Run("key escape");
        Run("click " + T + "/New_game_dialog/Yes");
        Run("key escape");
        // On a fresh table, escape opens the pause dialog. A second escape closes it without
        // offering a new game, and time runs again.
        Assert.NotNull(Find(P));
        Run("key escape");
        Assert.Null(Find(P));
        Assert.Null(Find(T + "/New_game_dialog"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void G13_settings_panel()
    {
        EnterGame();
        Run("click " + G + "/Setting");
        GameObject panel = Find(G + "/Setting_panel");
        Assert.NotNull(panel);
        // Open, the panel sits at y 110; closed, it is hidden and moved to y -143.
        Assert.Equal(110f, panel.transform.localPosition.y, 3);
        Run("click " + G + "/Setting");
        Assert.False(panel.activeSelf);
        Assert.Equal(-143f, panel.transform.localPosition.y, 3);
    }

    // Every foundation card of the table lies on its pile, at its size.
    static void Placed(MainCanvas m)
    {
        foreach (Transform card in m.foundation.SelectMany(f => f.transform.Cast<Transform>()))
        {
            Assert.True(Vector3.Distance(Vector3.zero, card.localPosition) < 0.001f);
            Assert.True(Vector3.Distance(Vector3.one, card.localScale) < 0.001f);
        }
    }

    [Fact]
    public void G27_orientation()
    {
        PlayerPrefs.SetString("Card_Back", "Easter/Easter 2");
        // Background index 3 shows the sprite named "Background 4", and the Card_Back path
        // "Easter/Easter 2" gives the sprite "Easter 2".
        PlayerPrefs.SetInt("Background", 3);
        Deal();
        SceenOrientation o = Find("Canvas").GetComponent<SceenOrientation>();
        MainCanvas land = o.Land_Canvas.GetComponent<MainCanvas>(), porta = o.Porta_Canvas.GetComponent<MainCanvas>();
        Assert.Equal("Easter 2", Stock.GetChild(24).GetComponent<Image>().sprite.name);
        Assert.Equal("Easter 2", land.tableus_list[1].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal("Background 4", land.Background.GetComponent<Image>().sprite.name);

        Assert.Equal("", Run("tap " + Q(G + "/Columns/tableaus 7/SA")));
        Assert.Equal(new[] { "SA" }, Names(land.foundation[0].transform));
        Lay(land, land.foundation[1].transform, "HA", "H2", "H3");
        // Turning the device moves the foundation cards, in order, to the portrait canvas and
        // empties the landscape foundations.
        Run("orient portrait");
        Assert.NotNull(Find("Canvas/Portrait"));
        Assert.Null(Find(T));
        Assert.Equal(new[] { "SA" }, Names(porta.foundation[0].transform));
        Assert.Equal(new[] { "HA", "H2", "H3" }, Names(porta.foundation[1].transform));
        Placed(porta);
        Assert.All(land.foundation, f => Assert.Equal(0, f.transform.childCount));

        Run("orient landscape");
        Assert.Equal(new[] { "SA" }, Names(land.foundation[0].transform));
        Assert.Equal(new[] { "HA", "H2", "H3" }, Names(land.foundation[1].transform));
        Placed(land);
        // After the round trip all 52 face cards are on the landscape piles; the stock back is not
        // counted.
        Assert.Equal(52, Piles(land).Sum(p => p.Cast<Transform>().Count(c => c.name != " Back")));
    }

    [Fact]
    public void G28_sound()
    {
        SoundManager s = SoundManager._Instance;
        Assert.True(s.musicAudioSource.isPlaying);
        Assert.Same(s.backgroundMusic, s.musicAudioSource.clip);
        // Music starts at 0.2 and sound at 0.5.
        Assert.Equal(0.2f, s.musicAudioSource.volume);
        Assert.Equal(0.5f, s.soundAudioSource.volume);
        Deal();
        Assert.Same(s.cardDeskHigh, s.soundAudioSource.lastOneShot);
        Run("tap " + Q(G + "/Columns/tableaus 1/" + Table.tableus_list[0].transform.GetChild(0).name));
        Assert.Same(s.cardTap, s.soundAudioSource.lastOneShot);

        // Sound and music saved off are read at the next start.
        Engine.Reset();
        PlayerPrefs.SetInt("sound", 0);
        PlayerPrefs.SetInt("music", 0);
        HostApp.Start();
        s = SoundManager._Instance;
        Assert.Equal(0f, s.soundAudioSource.volume);
        Assert.Equal(0f, s.musicAudioSource.volume);
        Assert.True(s.musicAudioSource.isPlaying);
    }

    [Fact]
    public void Undo_counts_free_then_bought_then_offers_to_buy()
    {
        PlayerPrefs.SetInt("UndoCounter", 1);
        EnterGame();
        Run("click " + G + "/Undo");
        // Before the game starts, undo does nothing and shows neither the counter nor the buy
        // button.
        Assert.Null(Find(G + "/Undo counter"));
        Assert.Null(Find(G + "/Buy undo"));
        Run("click " + Q(G + "/Tap to start"));
        Run("wait 1");
        Run("click " + G + "/Undo");
        // Once started, the counter shows 3; an undo with no move to take back spends none.
        Assert.Equal("3", Text(G + "/Undo counter"));

        for (int i = 0; i < 5; i++)
        {
            Run("tap " + Q(G + "/Stock_card/Stock/ Back"));
        }
        // Three free ones, then the bought one shown on the counter.
        string[] shown = { "2", "1", "1" };
        for (int i = 0; i < 3; i++)
        {
            Run("click " + G + "/Undo");
            // After five draws each undo takes the waste down from 5: 4, 3, 2.
            Assert.Equal(4 - i, Waste.childCount);
            Assert.Equal(shown[i], Text(G + "/Undo counter"));
        }
        // The fourth undo uses the bought one: the waste drops to 1, UndoCounter to 0, and the buy
        // button replaces the counter.
        Run("click " + G + "/Undo");
        Assert.Equal(1, Waste.childCount);
        Assert.Equal(0, PlayerPrefs.GetInt("UndoCounter"));
        Assert.Null(Find(G + "/Undo counter"));
        Assert.NotNull(Find(G + "/Buy undo"));
        Run("click " + G + "/Undo");
        // With no undos left, undo changes nothing.
        Assert.Equal(1, Waste.childCount);
        Run("click " + Q(G + "/Buy undo"));
        Assert.NotNull(Find("Canvas/Theme_Dialog"));
    }

    [Fact]
    public void Undo_takes_back_a_move_with_its_cards_a_last_draw_and_a_recycle()
    {
        Deal();
        MainCanvas m = Table;
        Transform from = m.tableus_list[0].transform, to = m.tableus_list[1].transform;
        Lay(m, to, "S9");
        Lay(m, from, "H8", "C7");
        Transform eight = from.Find("H8"), seven = from.Find("C7");
        int index = eight.GetSiblingIndex();
        Vector3 at8 = eight.localPosition, at7 = seven.localPosition;
        Run("tap " + Q(G + "/Columns/tableaus 1/H8"));
        // H8 carries C7 with it onto S9.
        Assert.Equal(new[] { "S9", "H8", "C7" }, Names(to).Skip(to.childCount - 3));
        Run("click " + G + "/Undo");
        Assert.Equal("S9", to.GetChild(to.childCount - 1).name);
        Assert.Same(from, eight.parent);
        Assert.Same(from, seven.parent);
        // Undo restores each card's parent, order and position.
        Assert.Equal(index, eight.GetSiblingIndex());
        Assert.Equal(index + 1, seven.GetSiblingIndex());
        Assert.True(Vector3.Distance(at8, eight.localPosition) < 0.01f);
        Assert.True(Vector3.Distance(at7, seven.localPosition) < 0.01f);

        // One card left under the stock's back: drawing it takes the back too.
        int drawn = Stock.childCount - 2;
        Lay(m, Waste, Names(Stock).Take(drawn).ToArray());
        string last = Stock.GetChild(0).name;
        Run("tap " + Q(G + "/Stock_card/Stock/ Back"));
        Assert.Equal(0, Stock.childCount);
        Run("click " + G + "/Undo");
        // Undoing that draw also returns the back.
        Assert.Equal(new[] { last, "Back" }, Names(Stock));
        Assert.Equal(drawn, Waste.childCount);

        Run("tap " + Q(G + "/Stock_card/Stock/Back"));
        string[] waste = Names(Waste);
        Run("tap " + G + "/Stock_card/Stock");
        // Recycling moves the drawn + 1 waste cards back, plus the back: drawn + 2 children.
        Assert.Equal(drawn + 2, Stock.childCount);
        Assert.Equal(0, Waste.childCount);
        Run("click " + G + "/Undo");
        Assert.Equal(0, Stock.childCount);
        // Undoing the recycle empties the stock and restores the waste in its former order.
        Assert.Equal(waste, Names(Waste));
    }
}
