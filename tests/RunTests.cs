/*
 * Plays runs and calls game methods to check what happens during a run. It covers door enemies,
 * tutorial prompts and its spawn pattern, skipping the cinematic, pause and restart, and
 * end-screen tips against the rate prompt. It also covers the top-third timer, the next-unlock
 * banner, the high-score marker, pickups forcing enemy colour and saving a game over only once.
 * Tests above "rules" send input through the host, while those below set state and call
 * GameManager, SpawnManager, PickupsManager and TopThirdTimer directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A run and what rides on it: doors, tutorial, cinematic, pause, end screen, timers, banners, markers.</summary>
public class RunTests : GameTest
{
    static SpawnManager Spawns => SpawnManager.Instance;

    /// <summary>
    /// Blue maps to Red and every other colour, Both included, maps to Blue.
    /// </summary>
    static AttackColor Other(AttackColor c) => c == AttackColor.Blue ? AttackColor.Red : AttackColor.Blue;

    [Fact]
    public void DoorNeedsBothColoursAndAWrongColourKnocksTheNinjaBack()
    {
        StartGame();
        PlayToPreGame();
        // The ninth enemy is the door; one colour alone leaves the score at 9, both together smash
        // it for 10.
        KillUntilScore(9);
        Assert.IsType<EnemyEnvironmental>(NextEnemy());
        Host.PressKeys(KeyCode.LeftArrow);
        Host.Wait(0.6f);
        Assert.Equal(9, GameManager.Instance.score);

        Host.PressKeys(KeyCode.LeftArrow, KeyCode.RightArrow);
        Host.Wait(0.6f);
        Assert.Equal(10, GameManager.Instance.score);
        Assert.True(Printed("[sound] door smash"));

        // The door ended the tutorial, so a wrong colour now attacks and is blocked.
        Enemy next = NextEnemy();
        Transform ninja = GameManager.Instance.player.trans;
        // After the tutorial a wrong colour attacks and is parried: over 90 frames (1.5 s at the
        // helpers' 60 frames a second) the score stays, the same enemy is next and the ninja ends
        // more than 2 units behind its farthest point.
        Host.PressKeys(KeyFor(Other(next.attackColor)));
        float farthest = ninja.position.z;
        for (int i = 0; i < 90; i++) { Host.Frame(); farthest = System.Math.Max(farthest, ninja.position.z); }

        Assert.Equal(10, GameManager.Instance.score);
        Assert.Same(next, Spawns.GetNextEnemy());
        Assert.True(ninja.position.z < farthest - 2f);
        Assert.True(Printed("[sound] parry"));
        Assert.True(Printed("[sound] floor impact"));
        Assert.True(Printed("[phone] vibrates"));
    }

    [Fact]
    public void TutorialPromptsIgnoresWrongColourAndExplainsTheDoor()
    {
        StartGame();
        PlayToPreGame();
        Assert.True(OnScreen("tap correct color to attack next enemy"));

        // During the tutorial a wrong colour is ignored: the state stays preGame and no parry
        // sound plays.
        Host.PressKeys(KeyCode.RightArrow); // the first enemy is blue
        Host.Wait(0.6f);
        Assert.Equal(GameManager.GameState.preGame, State);
        Assert.False(Printed("[sound] parry"));

        AttackNext();
        Assert.True(OnScreen("...and the next one"));
        KillUntilScore(9);
        // The door hint is not up the moment the ninth kill lands, but comes within 10 s.
        Assert.False(OnScreen("hit both colors together to smash the door"));
        WaitUntil(() => OnScreen("hit both colors together to smash the door"), 10f);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SkippingTheCinematicReachesThePreGameAtOnce(bool button)
    {
        StartGame();
        Click("play");
        WaitUntil(() => State == GameManager.GameState.cinematic, 5f);
        // Both the skip button and the D key must skip.
        if (button) Click("skip");
        else Host.PressKeys(KeyCode.D);
        Host.Wait(0.5f);

        Assert.Equal(GameManager.GameState.preGame, State);
        Assert.DoesNotContain("skip", Host.ButtonNames());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PauseFreezesTheRunAndRestartFromPauseBeginsAFreshOne(bool button)
    {
        StartGame();
        PlayToPreGame();
        AttackNext();
        Transform target = GameManager.Instance.cameraFollow.cameraTarget;

        Click("pause");
        // While paused the camera target's z stays fixed for a second; after resuming it moves
        // forward.
        float z = target.position.z;
        Host.Wait(1f);
        Assert.True(OnScreen("paused"));
        Assert.Equal(z, target.position.z);

        Click("resume");
        Host.Wait(1f);
        Assert.False(OnScreen("paused"));
        Assert.True(target.position.z > z);

        Click("pause");
        // Restart from pause, by button or Return, must start a fresh preGame with score 0 and the
        // time scale back at 1.
        if (button) Click("restart");
        else Host.PressKeys(KeyCode.Return);
        Host.Wait(0.5f);
        Assert.Equal(GameManager.GameState.preGame, State);
        Assert.Equal(0, GameManager.Instance.score);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(OnScreen("paused"));
    }

    [Fact]
    public void GameOverTipClosesBackToTheEndScreenAndStartNav()
    {
        StartGame();
        PlayToPreGame();
        KillUntilScore(2);
        WaitForGameOver();
        // With no best saved the tip shows, and play stays hidden until the tip is closed.
        Assert.True(OnScreen("keep ahead of the crumbing floor by attacking quickly"));
        Assert.DoesNotContain("play", Host.ButtonNames());

        Click("close tip");
        Host.Wait(1.5f);
        Assert.False(OnScreen("Remember"));
        Assert.True(OnScreen("2 / kills"));
        Assert.Subset(new HashSet<string>(Host.ButtonNames()), new HashSet<string> { "play", "settings", "leaderboards", "costumes" });
    }

    [Fact]
    public void TopThirdTimerShowsFromThirtyKillsAndFillsTowardTheNextCostume()
    {
        PlayerPrefs.SetInt("highScore", 20);
        StartGame();
        PlayToPreGame();
        // The top-third timer shows only from 30 kills: not at 29, but at 32, with its fill part
        // way.
        KillUntilScore(29);
        Assert.False(OnScreen("[top third] top third"));

        KillUntilScore(32);
        Image fill = GameManager.Instance.player.topThirdTimer.fill;
        Assert.True(OnScreen("[top third] top third"));
        Assert.InRange(fill.fillAmount, 0.01f, 0.99f);
    }

    [Fact]
    public void NextUnlockBannerShowsAtPreGameAndHidesOnPause()
    {
        StartGame();
        PlayToPreGame();
        // The banner reads the apprentice goal with this run's 0 of 10 kills.
        Assert.True(OnScreen("Next Unlock: / cut down 10 enemies / (0 / 10)"));

        Click("pause");
        Assert.False(OnScreen("Next Unlock"));
    }

    [Fact]
    public void HighScoreMarkerRidesTheBestSpawnAndFireworksGreetItsKill()
    {
        PlayerPrefs.SetInt("highScore", 15);
        StartGame();
        PlayToPreGame();
        // Enemies number from 0, so after 15 kills the next enemy is spawn 15, whose kill makes 16
        // and beats the best of 15; the marker rides it until then.
        KillUntilScore(15);
        Enemy best = NextEnemy();
        Host.Wait(0.1f);
        Assert.Equal(15, best.spawnNumber);
        Assert.True(OnScreen("new highscore"));
        Assert.True(Vector3.Distance(best.positionForHighscoreIndicator.position, UIManager.Instance.highscoreIndicator.transform.position) < 0.5f);
        Assert.False(Printed("[sound] firework"));

        AttackNext();
        Host.Wait(1f);
        Assert.True(Printed("[sound] new high score"));
        Assert.True(Printed("[sound] firework"));
        Assert.False(OnScreen("new highscore"));

        WorldCanvasText marker = UIManager.Instance.highscoreIndicator;
        // SetPositionAndShow must place the marker exactly at the given point after one frame.
        marker.SetPositionAndShow(new Vector3(0, 5, 0), "new highscore");
        Host.Frame();
        Assert.Equal(new Vector3(0, 5, 0), marker.transform.position);
    }

    // ---- rules ----

    [Fact]
    public void SecondGameOverInOneRunSavesAndReportsNothing()
    {
        StartGame();
        GameManager gm = GameManager.Instance;
        // The second GameOver in the same run must neither save 5 nor count a second game nor
        // report again.
        gm.score = 3;
        gm.GameOver(0f, false);
        gm.score = 5;
        gm.GameOver(0f, false);

        Assert.Equal(3, PlayerPrefs.GetInt("highScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("totalGamesPlayed"));
        Assert.Single(Social.reportedScores);
    }

    [Theory]
    [InlineData(24, 9, true)]
    [InlineData(49, 4, true)]
    [InlineData(49, 5, false)]
    [InlineData(50, 0, false)]
    public void GameOverTipsShowWhileBestIsLowOrFewTipsSeenElseRatePromptAndNav(int best, int tipsSeen, bool tip)
    {
        // The cases bound the rule: best 24 shows a tip even with 9 seen, best 49 shows one with 4
        // seen but not with 5, and best 50 shows none with 0 seen.
        PlayerPrefs.SetInt("highScore", best);
        PlayerPrefs.SetInt("amountOfTipsSeen", tipsSeen);
        StartGame();
        GameManager.Instance.GameOver(0f, true);
        Host.Wait(1f);

        Assert.Equal(tip, OnScreen("Remember"));
        // Each tip shown raises amountOfTipsSeen by one.
        Assert.Equal(tip ? tipsSeen + 1 : tipsSeen, PlayerPrefs.GetInt("amountOfTipsSeen"));
        Assert.Equal(!tip, OnScreen("enjoying the game? please rate it"));
        Assert.Equal(!tip, Host.ButtonNames().Contains("play"));
    }

    [Fact]
    public void TutorialSpawnsBlueOnTheMinSideThenRedOnTheMaxSideAndTheDoorNinth()
    {
        StartGame();
        // SetupGame(true) starts the tutorial pattern: blue on the min side first, red on the max
        // side second.
        GameManager.Instance.SetupGame(true);
        Enemy first = Spawns.GetNextEnemy();
        Assert.Equal(AttackColor.Blue, first.attackColor);
        Assert.True(first.trans.position.x <= Spawns.minX);

        Spawns.AddEnemyToPool(first);
        Enemy second = Spawns.GetNextEnemy();
        Assert.Equal(1, second.spawnNumber);
        Assert.Equal(AttackColor.Red, second.attackColor);
        Assert.True(second.trans.position.x >= Spawns.maxX);

        // Each pass pools the front enemy and spawns one 20 units on; the hazard is still off
        // before every spawn, so the final pass brings the door, numbered 9.
        for (int i = 4; i <= 9; i++)
        {
            Spawns.AddEnemyToPool(Spawns.GetNextEnemy());
            Assert.False(Spawns.environmentalHazard.gameObject.activeSelf);
            Spawns.SpawnEnemy(Spawns.lastSpawnZPosition + 20f);
        }
        Assert.True(Spawns.environmentalHazard.gameObject.activeSelf);
        Assert.Equal(9, Spawns.environmentalHazard.spawnNumber);
    }

    [Theory]
    [InlineData(0, AttackColor.Red)]
    [InlineData(1, AttackColor.Blue)]
    public void PickupForcesTheNextEnemyToTheOtherColour(int coin, AttackColor expected)
    {
        PlayerPrefs.SetInt("highScore", 20);
        StartGame();
        GameManager.Instance.SetupGame(false);
        GameManager.Instance.score = 3;
        Pickup pickup = PickupsManager.Instance.pickups[coin];
        // The coin is made to spawn for sure; the expected colours show pickups[0] forces red and
        // pickups[1] blue.
        pickup.shouldSpawn = true;
        pickup.pickupSpawnChance = 100;

        PickupsManager.Instance.SpawnPickup(new Vector3(0, 0, 110));
        Assert.Equal(PickupsManager.PickupState.inGame, pickup.pickupState);
        // The first pooled enemy is the one the next spawn takes, so it is held before SpawnEnemy.
        Enemy next = Spawns.pooledEnemies[0];
        Spawns.SpawnEnemy(Spawns.lastSpawnZPosition + 20f);
        Assert.Equal(expected, next.attackColor);
    }

    [Fact]
    public void TopThirdProgressResetsOnDroppingBackBehindTheThresholdAndCountsAgainBeyondIt()
    {
        StartGame();
        TopThirdTimer timer = GameManager.Instance.player.topThirdTimer;
        Transform ninja = GameManager.Instance.player.trans, marker = GameManager.Instance.tileManager.tileMarker;
        timer.ShowTimer();
        // 40 units past the tile marker fills the timer, dropping to 20 resets the fill to 0 at
        // once, and moving back ahead fills it again.
        ninja.position = marker.position + new Vector3(0, 0, 40);
        for (int i = 0; i < 60; i++) { Host.Frame(); timer.CheckIfInTopThird(); }
        Assert.True(timer.fill.fillAmount > 0.05f);

        ninja.position = marker.position + new Vector3(0, 0, 20);
        timer.CheckIfInTopThird();
        Assert.Equal(0f, timer.fill.fillAmount);

        ninja.position = marker.position + new Vector3(0, 0, 40);
        for (int i = 0; i < 60; i++) { Host.Frame(); timer.CheckIfInTopThird(); }
        Assert.True(timer.fill.fillAmount > 0.05f);
    }

    [Fact]
    public void AControlGreyedOutBeforeItWakesStillResetsToItsFullColour()
    {
        StartGame();
        // The control is greyed while inactive, before it wakes; resetting after it is switched on
        // must still restore full alpha.
        GameObject go = new GameObject("control", typeof(RectTransform));
        go.SetActive(false);
        ControlsButton control = go.AddComponent<ControlsButton>();
        control.image = go.AddComponent<Image>();
        control.text = new GameObject("hint").AddComponent<Text>();
        control.GreyOut();
        go.SetActive(true);
        control.ResetButton();
        Assert.Equal(1f, control.image.color.a);
    }
}
