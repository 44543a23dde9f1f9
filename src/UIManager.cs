/*
 * Runs the game's menus and in-game HUD. A single instance, set in Awake, shows and hides groups
 * of UIObjects for the start screen, gameplay, bottom navigation and unlocks, and passes play,
 * pause and restart requests to GameManager. Player settings (mute, haptics, colorblind mode and
 * ad removal) are kept in PlayerPrefs and applied again in Awake and Start. A plays-until-ad
 * counter, also stored in PlayerPrefs, decides when an interstitial is shown through Unity Ads.
 * Each ad that does not fail advances a second counter that periodically opens the remove-ads
 * panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

/// <summary>
/// Holds one unlockable item's inspector data and stores its status in PlayerPrefs under the key
/// unlockID + ":Status". Within this class the unlocked field is only ever set to true.
/// </summary>
[System.Serializable]
public class Unlock
{
    public string unlockName;
    public string unlockID;
    public string unlockDescription;
    public UnlockCriteriaType unlockCriteriaType;
    public int unlockCriteriaCount;
    public GameObject hat;
    public GameObject weaponLeft;
    public GameObject weaponRight;
    public GameObject pelvisItem;
    public bool showProgress;
    public bool unlocked;
    public bool startsUnlocked;
    public Material costumeMaterial;
    public bool shouldForceOnPlayer;

    public PickupType pickupType;
    public Enemy customEnemy;
    public Material enemyRedMaterial;
    public Material enemyBlueMatieral;
    public Material enemyRedMaterialColorblind;
    public Material enemyBlueMatieralColorblind;

    /// <summary>
    /// Items marked startsUnlocked return Unlocked_Seen without reading PlayerPrefs. Otherwise the
    /// stored int is cast directly to UnlockStatus, and a missing key reads as 0 and is cast the
    /// same way. Any status other than Locked also sets unlocked to true as a side effect.
    /// </summary>
    public UnlockStatus CheckUnlockStatus()
    {
        if (startsUnlocked)
            return UnlockStatus.Unlocked_Seen;

        int loadedStatus = PlayerPrefs.GetInt(unlockID + ":Status");
        UnlockStatus status = (UnlockStatus)loadedStatus;

        if (status != UnlockStatus.Locked)
        {
            unlocked = true;
        }

        return status;
    }

    /// <summary>
    /// Only writes the stored value and leaves the unlocked field unchanged, so the field catches
    /// up only on the next CheckUnlockStatus call.
    /// </summary>
    public void SetUnlockStatus(UnlockStatus status)
    {
        PlayerPrefs.SetInt(unlockID + ":Status", (int)status);
    }

}

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. Other classes reach the UI through it, and if several instances awaken,
    /// the last one wins.
    /// </summary>
    public static UIManager Instance;

    public delegate void OnColorblindModeChangeEventDel(int _mode);
    /// <summary>
    /// Raised at the end of SetColorblindMode with the new mode, after SpawnManager and the control
    /// buttons have been updated.
    /// </summary>
    public static event OnColorblindModeChangeEventDel OnColorblindModeChange;

    public delegate void OnPauseEventDel();
    /// <summary>
    /// Raised only when TogglePause enters the paused state, never on unpause or ForceUnpause.
    /// </summary>
    public static event OnPauseEventDel OnPause;

    public UIObject[] startScreenObjects;
    public UIObject[] gameplayObjects;
    public UIObject[] bottomNav;
    public UIObject[] unlockObjects;
    public PanelPause pauseMenu;
    public UIObject settingsMenu;
    public UIObject skipCinematicButton;
    public UIObject playButton;
    public UIObject unlocksButton;
    public UIObject creditsPanel;
    public bool hapticFeedbackOn = true;
    public Text playsUntilAdText;

    public Text scoreText;
    public UIObject playsUntilAdTextObject;
    public UIObject bestScoreObject;
    public GameObject fpsButton;

    public Text highScoreText; //high score of all time

    public bool paused;
    public bool settingsOpen;

    public bool socialAuthenticated = false;

    public Sprite audioOn;
    public Sprite audioOff;
    public Button audioButton;

    public Sprite colorblindOn;
    public Sprite colorblindOff;
    public Button colorblindButton;

    public Button hapticFeedbackButton;

    public string twitterUrl;

    /// <summary>
    /// The value playsUntilAd is reset to after an ad is shown, and the seed value on first launch.
    /// </summary>
    public int totalPlaysUntilAd; //num of plays before regular ad

    public Text fpsText;

    public CanvasGroup splash;
    public Button removeAdsButton;
    public Button restorePurchasesButton;
    public Text removeAdsButtonText;
    public GameObject purchaseInProgress;

    public CanvasGroup instructionsCanvasGroup;

    public UIObject endScoreObject;
    public Text endScoreText;
    public WorldCanvasText highscoreIndicator;

    public GameObject titleScreenUI;
    public GameObject titleObject;

    public ControlsButton[] controlButtons;

    public PanelRateApp panelRateApp;
    public PanelRemoveAds panelRemoveAds;
    public PanelSettings panelSettings;
    public PanelColorblindChoice panelColorblindChoice;

    /// <summary>
    /// Mirrors the PlayerPrefs key "playsUntilAd". The ad methods re-read it from PlayerPrefs
    /// before use instead of trusting this field.
    /// </summary>
    public int playsUntilAd;

    private bool muted;
    private bool fps30;
    /// <summary>
    /// Incremented on every PlayButtonHit; this class never reads it.
    /// </summary>
    private int retryCount;

    string androidGameId = "ANDROID_GAME_ID";
    string iosGameId = "IOS_GAME_ID";

    /// <summary>
    /// Set only by RemoveAds. Once set, it stops ad initialization in Start, ShowAd, both
    /// plays-until-ad checks, and price label updates.
    /// </summary>
    private bool removeAds = false;

    //ENVIRONMENT DEBUG
    public Text environmentButtonText;


    public UINextUnlock nextUnlockUI;

    /// <summary>
    /// Instance is assigned first so that later calls made here can reach it. A stored mute goes
    /// through SetMute so the button sprite and listener volume match it. Haptics default to 1, so
    /// a missing key leaves them on and only a stored 0 turns them off.
    /// </summary>
    void Awake()
    {
        Instance = this;

        playsUntilAdTextObject.gameObject.SetActive(false);


        if (PlayerPrefs.GetInt("muted") == 1)
        {
            muted = true;
            SetMute();
        }

        // On first launch, the counter is seeded with totalPlaysUntilAd and written back at once,
        // so later reads of the key always find a value.
        if (!PlayerPrefs.HasKey("playsUntilAd"))
        {
            PlayerPrefs.SetInt("playsUntilAd", totalPlaysUntilAd);
            playsUntilAd = totalPlaysUntilAd;
        }
        else
        {
            playsUntilAd = PlayerPrefs.GetInt("playsUntilAd");
        }

        if (PlayerPrefs.GetInt("removeAds") == 1)
        {
            RemoveAds();
        }

        if (PlayerPrefs.GetInt("hapticFeedback", 1) == 0)
        {
            SetHapticFeedback(false);
        }

        restorePurchasesButton.gameObject.SetActive(false);

        panelRemoveAds.Init();
    }

    /// <summary>
    /// SetColorblindMode uses GameManager.Instance and SpawnManager.Instance, so it runs in Start,
    /// after the scene's Awake calls. Ads are initialized only if removal has not been applied in
    /// Awake.
    /// </summary>
    private void Start()
    {
        if(!removeAds)
            InitAds();

        SetColorblindMode(PlayerPrefs.GetInt("colorblindEnabled"));
    }

    /// <summary>
    /// Initializes only when the platform supports ads and they are not yet initialized, so
    /// repeated calls from CheckIfShouldShowAd do nothing. The second argument turns test mode off.
    /// </summary>
    private void InitAds()
    {
        string gameId = androidGameId;


        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            Advertisement.Initialize(gameId, false);
        }
    }

    public void StartApp()
    {
        GameManager.Instance.StartDemo();
    }

    /// <summary>
    /// firstShow skips the end-of-run parts, which are the ad counter text and the kill count. The
    /// kill label uses the singular only for exactly one: 0 gives "0\nkills", 1 gives "1\nkill",
    /// and 5 gives "5\nkills". The score appears 0.5 s after the other start-screen objects.
    /// </summary>
    public void ShowStartNav(float delay, bool firstShow = false, bool shouldShowBottomNav = true)
    {
        UpdateHighscore();
        playsUntilAdTextObject.gameObject.SetActive(false);

        if (!firstShow)
        {
            CheckIfShouldShowAdUI();
            

            if (GameManager.Instance.score == 0 || GameManager.Instance.score > 1)
            {
                endScoreText.text = GameManager.Instance.score + "\nkills";
            }
            else
            {
                endScoreText.text = GameManager.Instance.score + "\nkill";
            }


            endScoreObject.Show(delay + 0.5f, false);
        }

        for (int i = 0; i < startScreenObjects.Length; i++)
        {
            startScreenObjects[i].Show(delay, false);
        }


        if(shouldShowBottomNav)
            ShowBottomNav(delay);

        playButton.Show(delay, true);
        
        UnlockManager.Instance.CheckUnlocks();
    }

    public void HideGameplayObjects(float delay)
    {
        for (int i = 0; i < gameplayObjects.Length; i++)
        {
            gameplayObjects[i].Hide(delay, true);
        }


        // The player's timer is hidden separately because it is not one of the gameplayObjects.
        GameManager.Instance.player.topThirdTimer.HideTimer(delay);
    }

    /// <summary>
    /// SetupGame runs before RestartGame so the restart uses the tutorial choice. The settings
    /// panel, start UI, shared screenshot and any visible error message are then cleared.
    /// </summary>
    public void PlayButtonHit(bool forceTutorial = false)
    {
        GameManager.Instance.SetupGame(forceTutorial);
        GameManager.Instance.RestartGame();

        panelSettings.Hide(false);

        HideStartUI();

        retryCount++;


        NativeShare.Instance.HideScreenshot(0f);

        if (ErrorMessage.Instance.showing)
        {
            ErrorMessage.Instance.HideErrorMessage();
        }
        
    }

    public void HideStartUI()
    {
        for (int i = 0; i < startScreenObjects.Length; i++)
        {
            startScreenObjects[i].Hide(0f, true);
        }


        HideBottomNav();

        endScoreObject.Hide(0f, true);
    }

    /// <summary>
    /// Shows the same start objects and play button as ShowStartNav, but with no delay, no score,
    /// no ad text and no bottom nav.
    /// </summary>
    public void ShowTapToBeginJustUI()
    {
        for (int i = 0; i < startScreenObjects.Length; i++)
        {
            startScreenObjects[i].Show(0f, false);
        }


    
        playButton.Show(0f, true);
        UnlockManager.Instance.CheckUnlocks();
    }


    /// <summary>
    /// Pausing plays the open clip, then stops time and silences all audio. Unpausing restores
    /// volume through SetMute instead of forcing it to 1, so a muted player stays muted. The
    /// gameplay HUD is hidden while the pause menu shows.
    /// </summary>
    public void TogglePause()
    {

        paused = !paused;

        if (paused)
        {
            AudioManager.Instance.PlayClip(AudioManager.Instance.uiButtonOpen);

            Time.timeScale = 0;
            pauseMenu.Show();
            AudioListener.volume = 0f;

            HideGameplayObjects(0f);

            if (OnPause != null)
                OnPause();
        }
        else
        {
            AudioManager.Instance.PlayClip(AudioManager.Instance.uiButtonClose);

            Time.timeScale = 1;
            pauseMenu.Hide();
            SetMute();

            ShowGamePlayUI();


        }
    }

    /// <summary>
    /// Does less than the unpause branch of TogglePause: it does not bring back the gameplay HUD.
    /// </summary>
    public void ForceUnpause()
    {
        paused = false;
        AudioManager.Instance.PlayClip(AudioManager.Instance.uiButtonClose);

        Time.timeScale = 1;
        pauseMenu.Hide();
        SetMute();
    }

    

    public void GoToTwitter()
    {
        Application.OpenURL(twitterUrl);
    }

    public void ToggleMute()
    {
        muted = !muted;
        SetMute();
    }

    /// <summary>
    /// Writes PlayerPrefs on every call, including the call from Awake, so the stored flag always
    /// matches the current state.
    /// </summary>
    private void SetMute()
    {
        if (muted)
        {
            audioButton.image.sprite = audioOff;
            AudioListener.volume = 0;
            PlayerPrefs.SetInt("muted", 1);
        }
        else
        {
            audioButton.image.sprite = audioOn;
            AudioListener.volume = 1f;
            PlayerPrefs.SetInt("muted", 0);
        }
    }

    public void ToggleHapticFeedback()
    {
        hapticFeedbackOn = !hapticFeedbackOn;
        SetHapticFeedback(hapticFeedbackOn);
    }

    /// <summary>
    /// Takes the value as given and stores it, so Awake can apply the saved setting without
    /// toggling.
    /// </summary>
    private void SetHapticFeedback(bool _on)
    {
        hapticFeedbackOn = _on;
        
        if (_on)
        {
            hapticFeedbackButton.image.sprite = colorblindOn;
            PlayerPrefs.SetInt("hapticFeedback", 1);
        }
        else
        {
            hapticFeedbackButton.image.sprite = colorblindOff;
            PlayerPrefs.SetInt("hapticFeedback", 0);
        }
    }

    /// <summary>
    /// Turning the mode off happens directly. Turning it on only opens the choice panel and hides
    /// settings, leaving the actual mode choice to that panel.
    /// </summary>
    public void TogglColorblindMode()
    {
        if (GlobalSettings.colorblindMode > 0)
        {
            SetColorblindMode(0);
        }
        else
        {
            panelColorblindChoice.Show(false);
            settingsMenu.Hide(0f, true);
        }
    }

    /// <summary>
    /// Any positive mode turns on the sprite and the colorblind LUT, while the exact value is saved
    /// and passed to SpawnManager and listeners. Held control buttons are released so none stay
    /// pressed across the change.
    /// </summary>
    public void SetColorblindMode(int mode)
    {
        if (mode > 0)
        {
            colorblindButton.image.sprite = colorblindOn;
            GameManager.Instance.cameraFollow.ChangeLut(true);
        }
        else
        {
            colorblindButton.image.sprite = colorblindOff;
            GameManager.Instance.cameraFollow.ChangeLut(false);
        }


        PlayerPrefs.SetInt("colorblindEnabled", mode);
        GlobalSettings.colorblindMode = mode;
        SpawnManager.Instance.SetColorblindMode(mode);


        for (int i = 0; i < controlButtons.Length; i++)
        {
            controlButtons[i].StopPressingButton();
        }


        if (OnColorblindModeChange != null)
            OnColorblindModeChange(mode);
    }

    public void ToggleFPS()
    {
        fps30 = !fps30;
        SetFPS();
    }

    /// <summary>
    /// The default, with fps30 false, is 60.
    /// </summary>
    private void SetFPS()
    {
        Application.targetFrameRate = fps30 ? 30 : 60;
    }


    IEnumerator ShowAdAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowAd();
    }

    /// <summary>
    /// Does nothing when ads are removed or no ad is ready. The result is handled by
    /// HandleShowAdResult.
    /// </summary>
    void ShowAd()
    {
        Debug.Log("Show Ad");

        if (!removeAds)
        {
            if (Advertisement.IsReady())
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = HandleShowAdResult;

                Advertisement.Show(options);
            }
        }
    }

    /// <summary>
    /// Counts every result except Failed. Starting from a stored 0, results step the count to 1, 2
    /// and 3, and the next one shows the remove-ads panel and resets it to 0. The panel therefore
    /// appears on every fourth ad that does not fail.
    /// </summary>
    void HandleShowAdResult(ShowResult result)
    {
        if (result != ShowResult.Failed)
        {
            int adsShown = PlayerPrefs.GetInt("AdsShown");

            if (adsShown == 3)
            {
                panelRemoveAds.Show();
                adsShown = 0;
            }
            else
            {
                adsShown++;
            }

            PlayerPrefs.SetInt("AdsShown", adsShown);
            
        }
    }

    public void HideAllEndScreen()
    {
        HideBottomNav();
        endScoreObject.Hide(0f, true);
        HideAdUI();
        bestScoreObject.Hide(0f, true);

        if (ErrorMessage.Instance.showing)
        {
            ErrorMessage.Instance.HideErrorMessage();
        }
        
    }


    /// <summary>
    /// The kill count and ad counter only appear once at least one game has been played.
    /// </summary>
    public void ShowAllEndScreen()
    {
        bestScoreObject.Show(0f, false);
        ShowBottomNav(0f);

        if (UnlockManager.Instance.nGamesPlayed > 0)
        {
            endScoreObject.Show(0f, false);
            Instance.CheckIfShouldShowAdUI();
        }
        
    }



    /// <summary>
    /// Updates only the UI and the in-memory flag. It does not write the "removeAds" key that Awake
    /// reads.
    /// </summary>
    public void RemoveAds()
    {
        removeAdsButton.interactable = false;
        removeAdsButtonText.text = "ads removed";
        removeAds = true;
        playsUntilAdTextObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// Once ads are removed, the "ads removed" label is kept and price updates are ignored.
    /// </summary>
    public void UpdateRemoveAdsPrice(string priceString)
    {
        if (!removeAds)
        {
            removeAdsButtonText.text = "remove ads\n" + priceString;
        }
        
    }

    public void TogglePurchaseInProgress(bool show)
    {
        purchaseInProgress.SetActive(show);
    }

    public void ShowInstructions()
    {
        instructionsCanvasGroup.gameObject.SetActive(true);

        instructionsCanvasGroup.DOFade(1f, 0.5f);
    }

    /// <summary>
    /// Deactivation waits for the fade to finish through OnComplete, so the fade-out stays visible.
    /// </summary>
    public void HideInstructions()
    {
        instructionsCanvasGroup.DOFade(0f, 0.5f).OnComplete(DeactivateInstructions);
    }

    public void DeactivateInstructions()
    {
        instructionsCanvasGroup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the high score is reset. Other PlayerPrefs keys stay as they are.
    /// </summary>
    public void DeleteData()
    {
        PlayerPrefs.SetInt("highScore", 0);
        UpdateHighscore();
    }

    public void ShowGamePlayUI()
    {
        for (int i = 0; i < gameplayObjects.Length; i++)
        {
            gameplayObjects[i].Show(0f, false);
        }
    }

    public void ShowNextUnlock()
    {
        nextUnlockUI.Show(true, false);
    }

    public void ShowCinematicUI()
    {
        skipCinematicButton.Show(0f, false);
    }

    public void HideCinematicUI()
    {
        skipCinematicButton.Hide(0f, true);
    }

    public void ShowUnlocksUI()
    {
        HideBottomNav();
        for (int i = 0; i < unlockObjects.Length; i++)
        {
            unlockObjects[i].Show(0f, false);
        }
    }

    public void HideUnlocksUI()
    {
        ShowBottomNav(0f);

        for (int i = 0; i < unlockObjects.Length; i++)
        {
            unlockObjects[i].Hide(0f, true);
        }
    }

    /// <summary>
    /// Also shows the play button and rechecks unlocks, so each caller that restores the nav gets
    /// both.
    /// </summary>
    public void ShowBottomNav(float _delay = 0f)
    {
        for (int i = 0; i < bottomNav.Length; i++)
        {
            bottomNav[i].Show(_delay, false);
        }

        playButton.Show(_delay, true);

        UnlockManager.Instance.CheckUnlocks();
    }

    public void HideBottomNav()
    {
        for (int i = 0; i < bottomNav.Length; i++)
        {
            bottomNav[i].Hide(0f, true);
        }

        playButton.Hide(0f, true);
    }

    

    /// <summary>
    /// Runs only for players whose best score is 10 or more. Example with totalPlaysUntilAd 3: the
    /// stored value goes 3 to 2, 2 to 1, then 1 to 0. At 0, the ad is scheduled after delayOnShow
    /// and the counter resets to 3. If no ad is ready, the counter is set to 1, so the next play
    /// hits 0 again, and ads are initialized once more.
    /// </summary>
    public void CheckIfShouldShowAd(float delayOnShow)
    {
        if (!removeAds)
        {
            if (GameManager.Instance.highScore > 9)
            {
                playsUntilAd = PlayerPrefs.GetInt("playsUntilAd");
                playsUntilAd--;

                if (playsUntilAd == 0)
                {
                    if (Advertisement.IsReady())
                    {
                        StartCoroutine(ShowAdAfterDelay(delayOnShow));
                        playsUntilAd = totalPlaysUntilAd;
                    }
                    else
                    {
                        playsUntilAd = 1;
                        InitAds();
                    }
                }

                PlayerPrefs.SetInt("playsUntilAd", playsUntilAd);
            }
        }
    }
    /// <summary>
    /// Only displays the stored count and never decrements it. The text is hidden when the count is
    /// 0 or less, and the singular "play" is used for exactly 1.
    /// </summary>
    public void CheckIfShouldShowAdUI()
    {
        if (!removeAds)
        {
            if (GameManager.Instance.highScore > 9)
            {
                playsUntilAd = PlayerPrefs.GetInt("playsUntilAd");

                if (playsUntilAd > 0)
                {
                    playsUntilAdTextObject.gameObject.SetActive(true);
                    playsUntilAdTextObject.Show(0f, false);
                    if (playsUntilAd > 1)
                    {
                        playsUntilAdText.text = "ad in " + playsUntilAd.ToString() + " plays";
                    }
                    else
                    {
                        playsUntilAdText.text = "ad in " + playsUntilAd.ToString() + " play";
                    }
                }
            }
        }
    }

    public void HideAdUI()
    {
        playsUntilAdTextObject.Hide(0f, true);
    }

    /// <summary>
    /// Loads the saved high score into GameManager as well as the label. Above 999 the "best:"
    /// prefix is dropped, so 42 shows as "best:42" and 1000 as "1000".
    /// </summary>
    public void UpdateHighscore()
    {
        GameManager.Instance.highScore = PlayerPrefs.GetInt("highScore");

        string str = "best:" + GameManager.Instance.highScore.ToString();

        if (GameManager.Instance.highScore > 999)
        {
            str = GameManager.Instance.highScore.ToString();
        }

        highScoreText.text = str;
    }

    public void UnlockAllCostumes()
    {
        UnlockManager.Instance.UnlockAll();
    }

    public void PulseCostumeButton()
    {
        playButton.StopPulse();
        unlocksButton.Pulse();
    }

    public void TurnOffUI()
    {
        titleScreenUI.SetActive(false);
    }

    public void TurnOffTitle()
    {
        titleObject.SetActive(false);
    }

    public void ResetGame()
    {
        SceneManager.LoadScene("GameScene");
    }
    

    public void ShowCredits()
    {
        panelSettings.Hide(false);
        creditsPanel.Show(0f, false);
    }

    public void HideCredits()
    {
        panelSettings.Show(false);
        creditsPanel.Hide(0f, true);
    }

    /// <summary>
    /// Unpausing first restores the time scale before the game over and restart. If the game is
    /// already over, it only unpauses. The analytics event is sent in either case.
    /// </summary>
    public void RestartGameFromPause()
    {
        if (paused) TogglePause();

        if (GameManager.Instance.gameState != GameManager.GameState.gameOver)
        {
            GameManager.Instance.GameOver(0f, false);
            PlayButtonHit(false);
        }

        Analytics.CustomEvent("restartedFromPause");
    }
    



    /// <summary>
    /// Return acts as the restart shortcut. T saves a screenshot at four times the screen size into
    /// persistentDataPath, with Time.time in the name to keep captures apart.
    /// </summary>
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Return))
        {
            RestartGameFromPause();
        }

        if(Input.GetKeyDown(KeyCode.T))
        {
            ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/GentlemanNinjaScreenshot" + Time.time.ToString() + ".png", 4);


        }
    }


    /// <summary>
    /// Pause requests are ignored once the game is over.
    /// </summary>
    public void PauseButtonHit()
    {
        if (GameManager.Instance.gameState != GameManager.GameState.gameOver)
        {
            TogglePause();
        }
    }

    /// <summary>
    /// Moves to the next EnvironmentName by its underlying int and wraps to 0 when the index
    /// reaches the number of names. With three names, index 2 becomes 3 and wraps to 0, which
    /// cycles through the enum when its values run from 0 to n-1.
    /// </summary>
    public void OnEnvironmentButton()
    {
        int index = (int)EnvironmentManager.Instance.currentEnvironment.environmentName;

        index += 1;

        if(index >= System.Enum.GetNames(typeof(EnvironmentName)).Length)
        {
            index = 0;
        }

        EnvironmentName environment = (EnvironmentName)index;
        environmentButtonText.text = "lvl: " + environment.ToString();

        EnvironmentManager.Instance.ChangeEnvironment(environment);


    }
}
