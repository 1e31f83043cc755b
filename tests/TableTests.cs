using System.Linq;
using UnityEngine;
using Xunit;

public class TableTests : HostTest
{
    [Fact]
    public void G1_deal()
    {
        // Seeding the counter at 4 in both prefs and the manager means one deal raises it to 5,
        // which the checks below expect along with the Play 5 Game notice.
        PlayerPrefs.SetInt("Play_5Game", 4);
        GameSparkManager.instance.Play_5Game = 4;
        Deal();
        MainCanvas table = Table;
        // Column i holds i + 1 cards; every card below the top one has one child, and the top card
        // has none.
        for (int i = 0; i < 7; i++)
        {
            Transform column = table.tableus_list[i].transform;
            Assert.Equal(i + 1, column.childCount);
            for (int j = 0; j < column.childCount; j++)
            {
                Assert.Equal(j < i ? 1 : 0, column.GetChild(j).childCount);
            }
        }
        // The columns take 1 + 2 + ... + 7 = 28 cards, leaving 24 of 52 here, plus a 25th child
        // named " Back" at the end.
        Transform stock = table.Stock_card.transform.GetChild(0);
        Assert.Equal(25, stock.childCount);
        Assert.Equal(" Back", stock.GetChild(24).name);
        Assert.Equal("3", Text(G + "/Undo counter"));
        Assert.Equal(5, PlayerPrefs.GetInt("Play_5Game"));
        Assert.Equal(1, PlayerPrefs.GetInt("Play_10Game"));
        // Notices are read only after the wait.
        Run("wait 3");
        Assert.Equal(new[] { "Facebook Login Achieved", "Play 5 Game" }, Notices());
    }
}
