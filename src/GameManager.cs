/*
 * Runs each round of the game as a singleton state machine. StartDemo shows the start menu.
 * RestartGame waits, then plays the opening cinematic on the first game only, and otherwise goes
 * straight to pre-game. StartPlaying releases the camera, enemies and player. Update then watches
 * the death trigger until GameOver saves the high score and picks either a tip or the start menu.
 * SetupGame resets the other managers and the score, and the shared gameState field and firstGame
 * flag steer which path each call takes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    [Header("Screens")]
    public CameraFollow cameraFollow;

    [Header("Game Settings")]
    public GameState gameState;
    public int score;
    public int highScore;
    public Player player;
    public Transform deathTrigger;
    public TileManager tileManager;
    public TutorialManager tutorialManager;
    public Transform directionalLight;
    public GameObject extraDressing;
    /// <summary>
    /// Stays true until StartCinematic clears it. Until then it makes StartPreGameAfterDelay play
    /// the cinematic, makes SetupGame skip the camera reset, and is passed to the tile reset.
    /// </summary>
    bool firstGame = true;

    private void Awake()
    {
        // Other scripts reach this object through Instance, so whichever GameManager wakes last is
        // the one they see.
        Instance = this;
        Application.targetFrameRate = 60;
    }

    public void StartDemo()
    {
        gameState = GameState.demo;
        UIManager.Instance.ShowStartNav(0.0f, true, true);

    }

    /// <summary>
    /// On the first game the camera moves to its cinematic spot and the wait grows by one second,
    /// so RestartGame's 0.25 s becomes 1.25 s before StartCinematic. Later games start pre-game
    /// after 0.25 s. Any visible screenshot or pause is cleared only after the wait.
    /// </summary>
    IEnumerator StartPreGameAfterDelay(float delay)
    {
        LightManager.Instance.SetupForGameplay();
        if (firstGame)
        {
            cameraFollow.MoveToCinematicPosition();
            delay += 1.0f;
            AudioManager.Instance.PlayClip(AudioManager.Instance.gameStart);
        }
        yield return new WaitForSeconds(delay);

        if (NativeShare.Instance.gameObject.activeSelf) { NativeShare.Instance.HideScreenshot(0.0f); }
        if (UIManager.Instance.paused) { UIManager.Instance.ForceUnpause(); }

        if (!firstGame)
        {
            StartPreGame();
        }
        else
        {
            StartCinematic();
        }
    }

    public void GameOver(float delayBeforeEndingModal, bool shouldShowNav)
    {
        // The guard makes the high score save, ad check and screenshot happen once per round even
        // if GameOver is called again. The UI steps after the block still run on every call.
        if (gameState != GameState.gameOver)
        {
            tutorialManager.UpdateTutorial(null);
            UIManager.Instance.CheckIfShouldShowAd(delayBeforeEndingModal);
            tileManager.StopFloorRumble(true);
            highScore = PlayerPrefs.GetInt("highScore");
            // The stored value is the reference, not the field. If 40 is stored and the score is
            // 52, then 52 is saved, reported and shown. A score of 30 leaves highScore at 40.
            if (score > highScore)
            {
                PlayerPrefs.SetInt("highScore", score);
                LeaderboardsAndAchievements.Instance.ReportScore(score);
                highScore = score;
            }
            UIManager.Instance.UpdateHighscore();
            // A new character unlock takes over the ending: the start nav is shown here, and
            // clearing shouldShowNav skips the tip or menu branch below.
            if (UnlockManager.Instance.CheckIfCharacterUnlocked()) { shouldShowNav = false;  UIManager.Instance.ShowStartNav(delayBeforeEndingModal, false, false); }
            gameState = GameState.gameOver;
            NativeShare.Instance.StartCoroutine(NativeShare.Instance.TakeScreenShot(delayBeforeEndingModal));



        }

        UIManager.Instance.HideGameplayObjects(0.0f);
        if (shouldShowNav)
        {
            int tipsSeen = PlayerPrefs.GetInt("amountOfTipsSeen");
            // Tips go to players whose best is under 25, or under 50 with fewer than 5 tips seen.
            // For example, a best of 30 with 4 tips seen gets a tip and raises the count to 5, so
            // the next game over with that best shows the menu instead.
            if (highScore < 25 || (highScore < 50 && tipsSeen < 5))
            {
                // The tip depends on what the player was targeting at death: an EnemyHuman, any
                // other target, or none.
                if (player.currentTarget != null)
                {
                    // if enemy
                    if (player.currentTarget.GetType() == typeof(EnemyHuman))
                    {
                        ErrorMessage.Instance.ShowErrorMessage("Remember", "keep ahead of the crumbing floor by attacking quickly", delayBeforeEndingModal, ErrorMessage.ErrorType.GameOverTip);
                    }
                    // if door
                    else
                    {
                        ErrorMessage.Instance.ShowErrorMessage("Remember", "hit both color buttons to smash through doors", delayBeforeEndingModal, ErrorMessage.ErrorType.GameOverTip);
                    }
                }
                else
                {
                    ErrorMessage.Instance.ShowErrorMessage("Remember", "hit the color of the next enemy to attack him successfully", delayBeforeEndingModal, ErrorMessage.ErrorType.GameOverTip);
                }
                tipsSeen++;
                PlayerPrefs.SetInt("amountOfTipsSeen", tipsSeen);
            }
            else
            {
                if (UIManager.Instance.panelRateApp.ShouldShowModal()) { UIManager.Instance.panelRateApp.ShowRateApp(); }
                UIManager.Instance.ShowStartNav(delayBeforeEndingModal, false, true);
            }
        }

    }

    public void SetupGame(bool forceTutorial)
    {
        // The tutorial runs when the stored best is under 15 or when it is forced, so a fresh
        // install with no saved score gets it.
        if (PlayerPrefs.GetInt("highScore") < 15 || forceTutorial) { tutorialManager.shouldShowTutorial = true; }
        else { tutorialManager.shouldShowTutorial = false; }

        // setting up managers
        SpawnManager.Instance.Reset();
        player.ResetPlayer();
        if (!firstGame) { cameraFollow.ResetCamera(); }
        tileManager.ResetForNewGame(firstGame);
        SpawnManager.Instance.SpawnInitialEnemies();
        EnvironmentManager.Instance.ResetGrounds();
        score = 0;
        UIManager.Instance.scoreText.text = score.ToString();
        // Enemies spawn frozen and stay frozen until StartPlaying unfreezes them.
        SpawnManager.Instance.FreezeEnemies();
        PickupsManager.Instance.ResetPickups();
    }

    public void RestartGame()
    {
        StartCoroutine(StartPreGameAfterDelay(0.25f));
    }

    public void ReportAnalytics(string _eventName, Dictionary<string, object> _eventData)
    {
        Analytics.CustomEvent(_eventName, _eventData);
    }

    public void StartPreGame()
    {
        // ForceIdle fires the idle animation and freezes the player 0.1 s later, so the player
        // stays still through pre-game until StartPlaying.
        StartCoroutine(ForceIdle());
        gameState = GameState.preGame;
        tutorialManager.StartTutorial();
        UIManager.Instance.ShowGamePlayUI();
        UIManager.Instance.HideCinematicUI();
        UIManager.Instance.ShowNextUnlock();
        AudioManager.Instance.PlayClip(AudioManager.Instance.gameplayStart);
        extraDressing.SetActive(false);
        // analytics
        string eventName = "startGame";
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("costume", UnlockManager.Instance.currentCostumeID);
        Analytics.CustomEvent(eventName, eventData);
    }

    IEnumerator ForceIdle()
    {
        player.animator.SetTrigger("ForceIdle");
        yield return new WaitForSeconds(0.1f);
        player.FreezePlayer();
    }

    private void StartCinematic()
    {
        gameState = GameState.cinematic;
        tileManager.PlayCinematic();
        firstGame = false;
        UIManager.Instance.ShowCinematicUI();
    }

    public void IncreaseScore(int increment)
    {
        score += increment;
        UIManager.Instance.scoreText.text = score.ToString();
    }

    private void Update()
    {
        if (gameState == GameState.playing)
        {
            CheckDeathTrigger();
        }
         // The S key switches between normal and quarter speed. Any other time scale, such as 0,
         // goes back to 1. The D key calls SkipCinematic in any state.
         if (Input.GetKeyDown(KeyCode.S))
        {
            if (Time.timeScale == 1.0f) { Time.timeScale = 0.25f; }
            else { Time.timeScale = 1.0f; }
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            SkipCinematic();
        }
    }



    private void CheckDeathTrigger()
    {
        if (gameState != GameState.gameOver)
        {
            // The player dies once their z is at or behind the trigger's z, which is checked each
            // frame only while playing. The 1.5 s delay leaves time for the fall animation before
            // the ending modal.
            if (player.trans.position.z <= deathTrigger.position.z)
            {
                cameraFollow.ShowFallingFloor();
                player.StartFallingAnimation();
                GameOver(1.5f, true);
            }
        }
    }

    public void StartPlaying()
    {
        cameraFollow.StartFollowing();
        gameState = GameState.playing;
        tileManager.MoveTileMarkerForGameplay();
        SpawnManager.Instance.UnfreezeEnemies();
        player.UnfreezePlayer();
    }

    /// <summary>
    /// This overload measures depth along z only, while the Vector3 overload below gives full 3D
    /// distance.
    /// </summary>
    public float GetDistanceFromCamera(float z)
    {
        return Mathf.Abs(z - cameraFollow.cameraTransform.position.z);
    }

    public float GetDistanceFromCamera(Vector3 position)
    {
        return Vector3.Distance(position, cameraFollow.cameraTransform.position);
    }

    /// <summary>
    /// Only the grounds, tiles and camera are moved here. gameState is left unchanged.
    /// </summary>
    public void SkipCinematic()
    {
        EnvironmentManager.Instance.ResetGrounds();
        tileManager.SkipCinematic();
        cameraFollow.JumpToGameplayPosition();
        cameraFollow.SetupForGameplay();
    }

    /// <summary>
    /// This class assigns only demo, cinematic, preGame, gameOver and playing.
    /// </summary>
    public enum GameState
    {
        loading,
        demo,
        cinematic,
        preGame,
        gameOver,
        playing,
        beingAttacked
    }
}
