// The tests' common start: a fresh engine, the host's scenes, and the steps most jobs begin with.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance of the test class for each test, so the constructor below runs
/// before every test in the derived classes.
/// </summary>
public abstract class HostTest
{
    /// <summary>
    /// T is the landscape table that carries MainCanvas; G, the game area under it, is the root of
    /// most paths the tests click.
    /// </summary>
    protected const string T = "Canvas/Landscape";
    protected const string G = "Canvas/Landscape/Game";

    /// <summary>
    /// The engine, login state, recorded events and random seed are reset before HostApp.Start, so
    /// start-up already sees a signed-out player and a seed of 7, and any use of UnityEngine.Random
    /// repeats from test to test.
    /// </summary>
    protected HostTest()
    {
        Engine.Reset();
        Facebook.Unity.FB.LogOut();
        GameSparksEvents.Sent.Clear();
        Random.InitState(7);
        HostApp.Start();
    }

    protected static string Run(string command)
    {
        return HostApp.Run(command);
    }

    protected static GameObject Find(string path)
    {
        return GameObject.Find(path);
    }

    protected static MainCanvas Table
    {
        get { return Find(T).GetComponent<MainCanvas>(); }
    }

    /// <summary>
    /// The one-second wait gives the login begun by the click time to finish before the next
    /// command.
    /// </summary>
    protected static void SignIn()
    {
        Run("click Canvas/Facebook");
        Run("wait 1");
    }

    protected static void EnterGame()
    {
        SignIn();
        Run("click Canvas/Play");
        Run("click " + T + "/Play");
    }

    /// <summary>
    /// Goes one step past EnterGame: taps the start prompt and lets a second pass so the dealt
    /// cards are on the table.
    /// </summary>
    protected static void Deal()
    {
        EnterGame();
        Run("click \"" + G + "/Tap to start\"");
        Run("wait 1");
    }

    protected static string Text(string path)
    {
        return Find(path).GetComponentInChildren<TMPro.TextMeshProUGUI>().text;
    }

    // The achievement notices shown on the canvas, oldest first.
    protected static string[] Notices()
    {
        // Only direct children of Canvas with that exact name count, in sibling order.
        return Find("Canvas").transform.Cast<Transform>().Where(t => t.name == "AchievementNotificationPanel")
            .Select(t => t.GetComponentInChildren<TMPro.TextMeshProUGUI>().text).ToArray();
    }

    protected static string[] Events()
    {
        return GameSparksEvents.Sent.Select(e => e.EventKey).ToArray();
    }
}
