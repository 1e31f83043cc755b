/*
 * Checks that Play on the home screen only raises a warning dialog and stays in Main until the
 * player signs in, after which it loads Game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeTests : HostTest
{
    [Fact]
    public void H2_play_needs_sign_in()
    {
        Run("click Canvas/Play");
        Assert.NotNull(Find("Canvas/Warning_dialog"));
        Assert.Equal("Main", SceneManager.GetActiveScene().name);

        Run("key escape");
        SignIn();
        Run("click Canvas/Play");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }
}
