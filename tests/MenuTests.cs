/*
 * Exercises the menus and services around a run through the full game. It covers settings and
 * their saved keys, leaderboards online and offline, the ad countdown and remove-ads purchase, and
 * the rate prompt. It also covers debug keys, environment switching, scene reset, mesh combining
 * and colourblind materials. Service behaviour is switched per test through calls such as
 * PlayGamesPlatform.signInAvailable, Advertisement.ResetStandIn and
 * UnityPurchasing.SetStorePaysForTests. Results are read back from screen text, printed lines and
 * PlayerPrefs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Settings, leaderboards, ads and purchases, rating, debug keys, scenery and scene tools.</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void SettingsSwitchTheirOptionsAndKeepThem()
    {
        PlayerPrefs.SetInt("highScore", 20);
        StartGame();
        CameraFollow cf = GameManager.Instance.cameraFollow;
        Press("settings");
        Assert.True(OnScreen("[settings title]"));

        Press("haptics");
        // Haptics default to on, so reading with a default of 1 proves the toggle wrote 0.
        Assert.Equal(0, PlayerPrefs.GetInt("hapticFeedback", 1));
        Assert.False(UIManager.Instance.hapticFeedbackOn);

        // Choosing mode 1 swaps the camera's LUT and saves 1; pressing colorblind while a mode is
        // on switches it straight off (plain LUT, 0 saved) without the chooser, and the next press
        // reopens the chooser for mode 2.
        Press("colorblind");
        Assert.True(OnScreen("choose a colorblind mode"));
        Press("colorblind 1");
        Assert.Same(cf.colorblindLut, cf.amplifyColorEffect.LutTexture);
        Assert.Equal(1, PlayerPrefs.GetInt("colorblindEnabled"));
        Press("colorblind");
        Assert.Same(cf.lut, cf.amplifyColorEffect.LutTexture);
        Assert.Equal(0, PlayerPrefs.GetInt("colorblindEnabled"));
        Press("colorblind");
        Press("colorblind 2");
        Assert.Same(cf.colorblindLut, cf.amplifyColorEffect.LutTexture);
        Assert.Equal(2, PlayerPrefs.GetInt("colorblindEnabled"));

        // The fps button toggles the target frame rate from 60 to 30 and back.
        Press("fps");
        Assert.Equal(30, Application.targetFrameRate);
        Press("fps");
        Assert.Equal(60, Application.targetFrameRate);
        Press("credits");
        Assert.True(OnScreen("game design"));
        Assert.False(OnScreen("[settings title]"));
        Press("close credits");

        // Deleting data zeroes the saved best, and the start screen shows best:0 at once.
        Press("delete data");
        Assert.Equal(0, PlayerPrefs.GetInt("highScore"));
        Assert.True(OnScreen("best:0"));
        Press("twitter");
        Assert.True(Printed("[browser] opening https://twitter.com/"));

        Press("mute");
        Assert.Equal(1, PlayerPrefs.GetInt("muted"));
        Press("close settings");
        Assert.False(OnScreen("[settings title]"));
        // Printed is cleared after muting, so any sound line printed when play starts must come
        // from the muted game.
        Host.Printed.Clear();
        Click("play");
        Host.Wait(1f);
        Assert.False(Printed("[sound]"));
    }

    [Fact]
    public void NewBestIsReportedAndLeaderboardsShowTheBoard()
    {
        StartGame();
        PlayToPreGame();
        KillUntilScore(2);
        WaitForGameOver();
        Assert.Contains(Social.reportedScores, s => s.score == 2);

        // The tip must be closed before leaderboards can be clicked; the board then prints the
        // reported 2 in first place.
        Click("close tip");
        Host.Wait(1f);
        Click("leaderboards");
        Assert.True(Printed("[leaderboard]"));
        Assert.True(Printed("1. 2"));
        Assert.False(OnScreen("please login"));
    }

    [Fact]
    public void OfflineLoadingTimesOutAndLeaderboardsAskForLogin()
    {
        // With sign-in unavailable, loading outlasts the usual 1.5 s and ends only on a timeout
        // within 3 s.
        GooglePlayGames.PlayGamesPlatform.signInAvailable = false;
        StartGame();
        Assert.True(OnScreen("loading"));
        Host.Wait(3f);
        Assert.False(OnScreen("loading"));

        Press("leaderboards");
        Assert.True(OnScreen("please login to google play to use the leaderboards"));
        Assert.False(Printed("[leaderboard]"));
    }

    [Fact]
    public void AdCountsDownFromBestTenAndEveryFourthAdOffersRemoval()
    {
        // A best of 10 turns the countdown on. The first run brings playsUntilAd from 2 to 1
        // without an ad. The second shows the fourth ad, which offers removal, resets AdsShown to
        // 0 and restarts the countdown at 3.
        PlayerPrefs.SetInt("highScore", 10);
        PlayerPrefs.SetInt("playsUntilAd", 2);
        PlayerPrefs.SetInt("AdsShown", 3);
        StartGame();
        PlayOneKillToGameOver();
        Click("close tip");
        Host.Wait(1.5f);
        Assert.True(OnScreen("ad in 1 play"));
        Assert.False(Printed("[ad]"));

        PlayOneKillToGameOver();
        Assert.True(Printed("[ad] showing ad"));
        Assert.True(OnScreen("tired of ads?"));
        Assert.Equal(0, PlayerPrefs.GetInt("AdsShown"));
        Click("close tip");
        Host.Wait(1.5f);
        Assert.True(OnScreen("ad in 3 plays"));
    }

    [Fact]
    public void RemoveAdsShowsItsPriceAndAnUnpaidBuyFails()
    {
        StartGame();
        Press("settings");
        // The store does not pay by default, so buying fails, the progress overlay hides,
        // removeAds stays 0 and the button stays.
        Assert.True(OnScreen("remove ads / $0.99"));

        Press("remove ads");
        Assert.True(OnScreen("purchase failed. please try again."));
        Assert.False(UIManager.Instance.purchaseInProgress.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("removeAds"));
        Assert.Contains("remove ads", Host.ButtonNames());
    }

    [Fact]
    public void RateAppPromptComesAtGameOverUntilAnswered()
    {
        // A best of 50 skips the game-over tip, so the rate prompt shows; once rated it does not
        // come back on later runs.
        PlayerPrefs.SetInt("highScore", 50);
        StartGame();
        PlayOneKillToGameOver();
        Assert.True(OnScreen("enjoying the game? please rate it"));
        Assert.False(OnScreen("Remember"));

        Press("rate");
        Assert.False(OnScreen("enjoying the game"));
        PlayOneKillToGameOver();
        Assert.False(OnScreen("enjoying the game"));
        Assert.Contains("play", Host.ButtonNames());
    }

    [Fact]
    public void DebugKeysSaveScreenshotSwitchQuarterSpeedAndPlayParry()
    {
        StartGame();
        // T saves one screenshot into the prefs folder, S toggles quarter speed, and M plays the
        // parry effect at the ninja.
        Host.PressKeys(KeyCode.T);
        Host.Frame();
        Assert.Single(Directory.GetFiles(dataPath, "*.png"));

        Host.PressKeys(KeyCode.S);
        Host.Frame();
        Assert.Equal(0.25f, Time.timeScale);
        Host.PressKeys(KeyCode.S);
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);

        Host.PressKeys(KeyCode.M);
        Host.Frame();
        Assert.True(EffectManager.Instance.parryHit.isPlaying);
        Assert.Equal(GameManager.Instance.player.trans.position, EffectManager.Instance.parryHit.transform.position);
    }

    [Fact]
    public void EnvironmentButtonSwitchesSceneryWhoseGroundsMoveAheadWithRareObjects()
    {
        PlayerPrefs.SetInt("highScore", 20);
        StartGame();
        Press("settings");
        Press("environment");
        Assert.True(OnScreen("lvl: Night"));
        Assert.True(OnScreen("(night landscape)"));
        Assert.False(OnScreen("(original landscape)"));

        Press("close settings");
        // After 19 kills the first ground piece has moved ahead to z 300 and the second piece's
        // rare statue has turned on at full alpha, then fades below 0.6.
        Ground[] grounds = EnvironmentManager.Instance.currentEnvironment.groundPieces;
        RareObject statue = grounds[1].rareObjects[0];
        Assert.False(statue.gameObject.activeSelf);
        PlayToPreGame();
        KillUntilScore(19);
        Assert.Equal(300f, grounds[0].transform.position.z);
        Assert.True(statue.gameObject.activeSelf);
        Assert.Equal(1f, statue.material.color.a);
        WaitUntil(() => statue.material.color.a < 0.6f);
    }

    [Fact]
    public void ResetGameReloadsTheSceneToTheStartScreen()
    {
        StartGame();
        GameManager before = GameManager.Instance;
        Press("settings");
        // Click rather than Press, so the old GameManager can be seen destroyed one frame later,
        // before the reload finishes.
        Click("reset");
        Host.Frame();
        Assert.True(before == null);
        Assert.True(OnScreen("loading"));

        Host.Wait(1.5f);
        Assert.NotSame(before, GameManager.Instance);
        Assert.Equal(GameManager.GameState.demo, State);
        Assert.True(OnScreen("best:0"));
        Assert.False(OnScreen("[settings title]"));
        Assert.Contains("play", Host.ButtonNames());
    }

    [Fact]
    public void MeshCombinerJoinsChildMeshesAndColorblindMeshesSwapMaterials()
    {
        // Mode 2 saved before launch gives coins their marked material from the start; one
        // colorblind press switches modes off and back to the plain material.
        PlayerPrefs.SetInt("colorblindEnabled", 2);
        StartGame();
        GameObject pile = GameObject.Find("rock pile");
        // The pile's child meshes are joined into 12 vertices on the parent, placed so one lands
        // at world (-12, 1, 32), and every child mesh object is switched off.
        Vector3[] vertices = pile.GetComponent<MeshFilter>().mesh.vertices;
        Assert.Equal(12, vertices.Length);
        Assert.Contains(new Vector3(-12, 1, 32), vertices.Select(pile.transform.TransformPoint));
        Assert.True(pile.activeSelf);
        Assert.All(pile.GetComponentsInChildren<MeshFilter>(true).Where(f => f.gameObject != pile), f => Assert.False(f.gameObject.activeSelf));

        Renderer coin = PickupsManager.Instance.pickups[0].modelTrans.GetComponent<Renderer>();
        Assert.Equal("blue coin marked", coin.sharedMaterial.name);
        Press("settings");
        Press("colorblind");
        Assert.Equal("blue coin", coin.sharedMaterial.name);
    }

    [Theory]
    [InlineData(9, false)]  // below a best of 10 there is no countdown
    [InlineData(10, true)]  // removed ads stop it all
    [InlineData(10, false)] // an ad not ready parks the counter at 1 and initialises ads again
    public void AdDueWithoutShowingKeepsTheCounterAtOne(int best, bool removed)
    {
        PlayerPrefs.SetInt("highScore", best);
        PlayerPrefs.SetInt("playsUntilAd", 1);
        if (removed) PlayerPrefs.SetInt("removeAds", 1);
        StartGame();
        // Ad state is reset after startup, so isInitialized reflects only the two checks called
        // below.
        Advertisement.ResetStandIn();

        UIManager.Instance.CheckIfShouldShowAd(0f);
        UIManager.Instance.CheckIfShouldShowAdUI();
        Host.Wait(0.5f);
        // Only a best of at least 10 without removed ads counts down: best 9 and removed ads both
        // give false, while an ad that is not ready initialises ads again and shows the countdown
        // text.
        bool counting = best >= 10 && !removed;
        Assert.Equal(1, PlayerPrefs.GetInt("playsUntilAd"));
        Assert.False(Printed("[ad]"));
        Assert.Equal(counting, Advertisement.isInitialized);
        Assert.Equal(counting, UIManager.Instance.playsUntilAdTextObject.gameObject.activeSelf);
    }

    [Fact]
    public void PaidPurchaseRemovesAdsAndKeepsThemRemovedAfterRestart()
    {
        PlayerPrefs.SetInt("highScore", 10);
        // This store pays, so the purchase succeeds and removes ads.
        UnityPurchasing.SetStorePaysForTests(true);
        StartGame();
        Press("settings");
        Press("remove ads");
        Assert.True(OnScreen("ads removed"));
        Assert.False(OnScreen("purchase failed"));
        Assert.DoesNotContain("remove ads", Host.ButtonNames());

        // Relaunch resets statics but keeps PlayerPrefs, so removal must survive and ads must
        // never be initialised.
        Relaunch();
        StartGame();
        Press("settings");
        Assert.True(OnScreen("ads removed"));
        Assert.DoesNotContain("remove ads", Host.ButtonNames());
        Assert.False(Advertisement.isInitialized);
    }
}
