/*
 * Drives the costume system through the running game with the GameTest helpers. Each test seeds
 * PlayerPrefs keys such as "<id>:Status", "totalKills" or "UnlocksSeen" before StartGame, because
 * the game reads them when it loads. It then clicks buttons, plays a run or calls UnlockManager
 * directly. Results are read back from screen text, saved prefs, UnlockManager state and the
 * achievements reported to Social. The cases cover paging and selecting costumes, unlocking at
 * game over, coin pickups, milestone achievements, sort order, unlock criteria and the totals a
 * run adds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CostumeTests : GameTest
{
    /// <summary>
    /// NavNew is the marker on the start screen's costumes navigation and PageNew the marker on one
    /// costume page; the first test checks that each clears at its own moment.
    /// </summary>
    const string NavNew = "[new unlock icon] NEW", PageNew = "[new costume icon] NEW";

    static UnlockManager Unlocks => UnlockManager.Instance;

    [Fact]
    public void CostumeScreenScrollsSelectsGoesBackAndMarksNew()
    {
        // The chef costume is seeded as unlocked but unseen, which should put NEW on the
        // navigation; 4 saved kills give the locked page its "4 / 10" progress.
        PlayerPrefs.SetInt("chef:Status", (int)UnlockStatus.Unlocked_Unseen);
        PlayerPrefs.SetInt("totalKills", 4);
        StartGame();
        Assert.True(OnScreen(NavNew));

        Press("costumes");
        Assert.True(OnScreen("the original ninja"));
        // Pages run rightward from classic (the original ninja) to chef and then to the locked
        // next costume.
        Press("right");
        Assert.True(OnScreen("cut down 20 enemies in one run") && OnScreen(PageNew));
        Press("right");
        Assert.True(OnScreen("cut down 10 enemies / Progress: 4 / 10") && OnScreen("[select text] locked"));
        // Select on a locked page is ignored, so CurrentCostume is still unchanged until the chef
        // page is selected.
        Press("select"); // locked: ignored
        Press("left");
        // Back on the chef page its NEW marker is gone: having shown the page once marked it seen.
        Assert.False(OnScreen(PageNew));
        Press("select");
        // Index 1 is the chef page, the second page after classic.
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentCostume"));
        Assert.True(OnScreen("ninja body (chef suit)"));
        Assert.False(OnScreen(NavNew));

        // Paging left to classic previews the ninja suit, but "back" closes without selecting, so
        // the chef suit chosen earlier is on the body again.
        Press("costumes");
        Press("left");
        Assert.True(OnScreen("ninja body (ninja suit)"));
        Press("back");
        Assert.Contains("costumes", Host.ButtonNames());
        Assert.True(OnScreen("ninja body (chef suit)"));

        // U unlocks every costume, after which the formerly locked page offers select.
        Host.PressKeys(KeyCode.U);
        Press("costumes");
        Press("right");
        Assert.True(OnScreen("cut down 10 enemies") && OnScreen("[select text] select"));
    }

    [Fact]
    public void GameOverUnlocksTheNextCostumeAndOpensItsPage()
    {
        // 9 saved kills plus this run's single kill reach the goal of 10, so game over unlocks the
        // next costume and opens its page with the total saved as 10.
        PlayerPrefs.SetInt("highScore", 20);
        PlayerPrefs.SetInt("totalKills", 9);
        StartGame();
        PlayToPreGame();
        KillUntilScore(1);
        WaitUntil(() => State == GameManager.GameState.gameOver);
        // Gives the end screen time to bring up the unlock page before it is checked.
        Host.Wait(1.5f);

        Assert.True(OnScreen("Apprentice Ninja Unlocked!"));
        Assert.True(OnScreen("cut down 10 enemies") && OnScreen(PageNew));
        Assert.Contains("select", Host.ButtonNames());
        Assert.Equal(10, PlayerPrefs.GetInt("totalKills"));
        // Only the first costume's achievement is reported for this unlock.
        Assert.Equal(new[] { "ACHIEVEMENT_ID_COSTUME1_PLACEHOLDER" }, Social.reportedAchievements.Select(a => a.id));
    }

    [Fact]
    public void CoinsSpawnForTheNextCostumeAndAreCollectedByTheirColour()
    {
        // Reseeds Random right before the game starts so coin spawns repeat the same way on every
        // run.
        Random.InitState(1);
        PlayerPrefs.SetInt("highScore", 20);
        // With apprentice unlocked the next costume is samurai, which does not use coins, so no
        // coin may spawn yet.
        PlayerPrefs.SetInt("apprentice:Status", (int)UnlockStatus.Unlocked_Seen);
        StartGame();
        Assert.False(Unlocks.ShouldSpawnPickup(PickupType.Coin)); // Samurai comes before the coin costume
        // Unlocking index 2 (samurai, after classic and apprentice in the sorted list) makes the
        // coin costume the next goal.
        Unlocks.unlocks[2].SetUnlockStatus(UnlockStatus.Unlocked_Seen);
        PlayToPreGame();

        Pickup coin;
        // Attacks enemies one at a time until a coin lies in play ahead of the next enemy, failing
        // once the score reaches 40 without one.
        while (true)
        {
            WaitUntil(() => SpawnManager.Instance.GetNextEnemy() != null, 20f);
            if ((coin = CoinBeforeNextEnemy()) != null) break;
            Assert.True(GameManager.Instance.score < 40, "no coin came");
            AttackNext();
        }
        int score = GameManager.Instance.score;
        // Pressing the coin's colour while it lies before the enemy takes the coin instead of
        // attacking, so the score must stay where it was.
        Host.PressKeys(KeyFor(coin.attackColor));
        Host.Wait(0.4f);

        Assert.True(OnScreen("1 / 5"));
        Assert.True(Printed("[sound] pickup"));
        Assert.Equal(score, GameManager.Instance.score);
    }

    /// <summary>
    /// A coin counts when it is in play and nearer along z than the next enemy; GetNextEnemy must
    /// already be non-null because the lambda dereferences it.
    /// </summary>
    static Pickup CoinBeforeNextEnemy() => PickupsManager.Instance.pickups.FirstOrDefault(p =>
        p.pickupState == PickupsManager.PickupState.inGame && p.trans.position.z < SpawnManager.Instance.GetNextEnemy().trans.position.z);

    [Theory]
    [InlineData(3, "ACHIEVEMENT_ID_COSTUME3_PLACEHOLDER")]
    [InlineData(5, "ACHIEVEMENT_ID_COSTUME5_PLACEHOLDER")]
    [InlineData(10, "ACHIEVEMENT_ID_COSTUME10_PLACEHOLDER")]
    [InlineData(15, "ACHIEVEMENT_ID_COSTUME15_PLACEHOLDER")]
    [InlineData(4, null)]
    public void SeeingANewCostumeReportsTheMilestoneAchievement(int seen, string achievement)
    {
        // UnlocksSeen starts one below the case's value, so seeing the unseen apprentice page
        // lands on it exactly: seen 5 starts at 4, ends at 5 and reports COSTUME5, while 4 is no
        // milestone and reports nothing.
        PlayerPrefs.SetInt("UnlocksSeen", seen - 1);
        PlayerPrefs.SetInt("apprentice:Status", (int)UnlockStatus.Unlocked_Unseen);
        StartGame();
        Press("costumes");
        Press("right");

        Assert.Equal(seen, PlayerPrefs.GetInt("UnlocksSeen"));
        // The no-milestone case expects an empty list, so no achievement at all may be reported.
        Assert.Equal(achievement == null ? new string[0] : new[] { achievement }, Social.reportedAchievements.Select(a => a.id));
    }

    [Fact]
    public void UnlockedCostumesSortFirstInTheirOrder()
    {
        // Legend and doorman are unlocked out of turn; unlocked entries sort ahead of locked ones,
        // doorman before legend, while locked ones keep their order behind them with ghost last.
        PlayerPrefs.SetInt("legend:Status", (int)UnlockStatus.Unlocked_Seen);
        PlayerPrefs.SetInt("doorman:Status", (int)UnlockStatus.Unlocked_Unseen);
        StartGame();

        Assert.Equal(new[] { "classic", "doorman", "legend", "apprentice", "samurai" }, Unlocks.unlocks.Take(5).Select(u => u.unlockID));
        Assert.Equal("ghost", Unlocks.unlocks.Last().unlockID);
        // The next goal is apprentice's, the first locked entry after the sort.
        Assert.StartsWith("cut down 10 enemies", Unlocks.GetNextUnlockDescription(false));
    }

    /// <summary>Every saved total is far past every goal, this run counts nothing: only the next costume
    /// may unlock, and only if its criteria counts saved totals.</summary>
    [Theory]
    [InlineData(1, true)]   // KillsTotal
    [InlineData(5, false)]  // KillsInOneRun
    [InlineData(7, true)]   // TotalGamesPlayed
    [InlineData(9, false)]  // GamesPlayedInOneSession
    [InlineData(16, false)] // NotUnlockable
    public void OnlyTheNextCostumeUnlocksByItsCriteria(int next, bool unlocks)
    {
        StartGame();
        // Unlocks indexes 1 to next-1, so unlocks[next] is the next costume; index 0 starts
        // unlocked, which is why next 1 expects a count of 1 before any unlock.
        for (int i = 1; i < next; i++) Unlocks.unlocks[i].SetUnlockStatus(UnlockStatus.Unlocked_Seen);
        // Totals are raised only after startup and before the check, so only criteria read from
        // saved totals can be met; one-run and one-session counts stay at zero.
        foreach (string key in new[] { "totalKills", "totalKillsBlue", "totalKillsRed", "totalKillsDoor", "totalGamesPlayed", "topThirdTime" })
            PlayerPrefs.SetInt(key, 1000);

        Assert.Equal(unlocks, Unlocks.CheckIfCharacterUnlocked());
        // The count rises by one only when the next costume unlocked, e.g. next 7 has indexes 0 to
        // 6 unlocked (7) and expects 8.
        Assert.Equal(next + (unlocks ? 1 : 0), Unlocks.GetUnlockedCount());
    }

    [Fact]
    public void WithEverythingUnlockedTheRunIsStillAddedToTotals()
    {
        PlayerPrefs.SetInt("highScore", 20);
        StartGame();
        // Everything is unlocked before the run, so no costume is left to aim for, yet the run
        // must still add its kills and game to the saved totals.
        Host.PressKeys(KeyCode.U);
        PlayToPreGame();
        KillUntilScore(2);
        WaitForGameOver();

        Assert.Equal(2, PlayerPrefs.GetInt("totalKills"));
        Assert.Equal(1, PlayerPrefs.GetInt("totalGamesPlayed"));
        // The run's own kill count reads 0 after game over even though 2 kills went into
        // totalKills.
        Assert.Equal(0, Unlocks.nKills);
        Assert.True(Printed("[sound] gameplay end"));
    }

    [Fact]
    public void PagesBeyondTheNextCountTheChallengesLeft()
    {
        // With apprentice unlocked, the page left of the opening one and a later page show a count
        // of challenges left rather than a goal: 15 on one, 2 on the other.
        PlayerPrefs.SetInt("apprentice:Status", (int)UnlockStatus.Unlocked_Seen);
        StartGame();
        Press("costumes");
        Press("left");
        Assert.True(OnScreen("Complete 15 challenges to unlock Ninja"));
        Press("right");
        Press("right");
        Press("right");
        Assert.True(OnScreen("cut down 5 blue enemies in one run"));
        Press("right");
        Assert.True(OnScreen("Complete 2 challenges to unlock Ninja"));
    }

    [Fact]
    public void OnlyACoinOfThePressedColourBeforeTheNextEnemyIsTaken()
    {
        PlayerPrefs.SetInt("highScore", 20);
        StartGame();
        PlayToPreGame();
        Enemy next = SpawnManager.Instance.GetNextEnemy();
        // Coins of the next enemy's colour go 5 units past it and the others 5 units before it, so
        // attacking with the enemy's colour has no matching coin in front to take: the enemy dies
        // and every coin stays in play.
        foreach (Pickup p in PickupsManager.Instance.pickups)
        {
            p.pickupState = PickupsManager.PickupState.inGame;
            p.trans.position = next.trans.position + new Vector3(0, 0, p.attackColor == next.attackColor ? 5 : -5);
        }

        AttackNext();

        Assert.Equal(1, GameManager.Instance.score);
        Assert.All(PickupsManager.Instance.pickups, p => Assert.Equal(PickupsManager.PickupState.inGame, p.pickupState));
    }

    [Fact]
    public void AnAchievementIsReportedOnce()
    {
        StartGame();
        LeaderboardsAndAchievements.Instance.ReportAchievement(LeaderboardsAndAchievements.Achievements.Costume5);
        // Reporting the same achievement twice yields one report, alongside the saved flag of 1.
        LeaderboardsAndAchievements.Instance.ReportAchievement(LeaderboardsAndAchievements.Achievements.Costume5);

        Assert.Single(Social.reportedAchievements);
        Assert.Equal(1, PlayerPrefs.GetInt("AchievementCostume5"));
    }
}
