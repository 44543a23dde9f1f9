/*
 * Loads the game scene by hand to check the loading screen and the saved best shown on the start
 * screen, then plays a run ended by the floor and checks that its score is saved and reported.
 */
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LaunchReachesStartScreenWithBestScore()
    {
        PlayerPrefs.SetInt("highScore", 12);
        Host.RegisterScene("GameScene", GameScene.Build);
        Host.LoadScene("GameScene");
        // Loading shows before any time passes and is gone after the same 1.5 s that StartGame
        // waits.
        Assert.True(OnScreen("loading"));

        Host.Wait(1.5f);
        Assert.False(OnScreen("loading"));
        Assert.True(OnScreen("best:12"));
        Assert.Contains("play", Host.ButtonNames());
        Assert.Equal(GameManager.GameState.demo, State);
    }

    [Fact]
    public void PlayedRunEndsByTheFloorWithScoreSavedAndReported()
    {
        StartGame();
        PlayToPreGame();
        KillUntilScore(3);
        WaitForGameOver();

        Assert.Equal(3, PlayerPrefs.GetInt("highScore"));
        Assert.Contains(Social.reportedScores, s => s.score == 3);
        Assert.True(OnScreen("Remember"));
    }
}
