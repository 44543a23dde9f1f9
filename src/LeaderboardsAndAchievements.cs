/*
 * Signs the player in to Google Play Games at startup, then reports achievements and leaderboard
 * scores and opens the leaderboard UI through Unity's Social API. Awake activates the Play Games
 * platform before Start authenticates. The sign-in result is stored in
 * UIManager.socialAuthenticated, which ShowLeaderboards later reads. The loading screen is shown
 * in Awake and ended by the authentication callback, or by its own timeout if no answer comes.
 * Achievement completion is cached in PlayerPrefs, so an achievement stops being sent once one
 * report succeeds.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class LeaderboardsAndAchievements : MonoBehaviour
{
    public LoadingScreen loadingScreen;
    /// <summary>
    /// Each value maps to one achievement ID in GetAchievementId, and its name also forms the
    /// PlayerPrefs key: Costume5 gives "AchievementCostume5".
    /// </summary>
    public enum Achievements
    {
        Costume1,
        Costume3,
        Costume5,
        Costume10,
        Costume15,
    }

    public static LeaderboardsAndAchievements Instance;
    
    const string leaderboardId = "LEADERBOARD_ID_PLACEHOLDER";
    const string costume1 = "ACHIEVEMENT_ID_COSTUME1_PLACEHOLDER";
    const string costume3 = "ACHIEVEMENT_ID_COSTUME3_PLACEHOLDER";
    const string costume5 = "ACHIEVEMENT_ID_COSTUME5_PLACEHOLDER";
    const string costume10 = "ACHIEVEMENT_ID_COSTUME10_PLACEHOLDER";
    const string costume15 = "ACHIEVEMENT_ID_COSTUME15_PLACEHOLDER";

    void Awake()
    {
        // The loading screen is made visible here and hidden again by LoadingScreen once
        // authentication answers or its timeout runs out.
        loadingScreen.gameObject.SetActive(true);
        Instance = this;
        // Activation happens in Awake so that the Social calls in Start, and every later one, go
        // through the Play Games platform.
        PlayGamesPlatform.Activate();
    }

    void Start()
    {
        loadingScreen.StartTimeOutTimer();
        // A successful sign-in ends loading after a 1 second delay and a failed one ends it at
        // once. LoadingScreen ignores this call if its timeout has already ended loading.
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                Debug.Log("Authentication successful");
                UIManager.Instance.socialAuthenticated = true;
                loadingScreen.EndLoading(1f);
            }
            else
            {
                Debug.Log("Authentication failed");
                UIManager.Instance.socialAuthenticated = false;
                loadingScreen.EndLoading(0f);
            }
        });
    }

    public void ReportAchievement(Achievements achievementEnum)
    {
        var achievementId = GetAchievementId(achievementEnum);
        // A stored 1 means an earlier report succeeded, so nothing is sent again.
        var achievementComplete = PlayerPrefs.GetInt("Achievement" + achievementEnum.ToString());
        if (achievementComplete == 1)
        {
            return;
        }
        
        // Progress 100 marks the achievement fully unlocked. The flag is saved only on success, so
        // a failed report is tried again on the next call.
        Social.ReportProgress(achievementId, 100f, result =>
        {
            if (result)
            {
                Debug.Log("Successfully reported achievement progress: " + achievementId);
                PlayerPrefs.SetInt("Achievement" + achievementEnum.ToString(), 1);
            }
            else
            {
                Debug.Log("Failed to report achievement: " + achievementId);
            }
        });
    }

    private string GetAchievementId(Achievements achievementEnum)
    {
        switch (achievementEnum)
        {
            case Achievements.Costume1:
                return costume1;
            case Achievements.Costume3:
                return costume3;
            case Achievements.Costume5:
                return costume5;
            case Achievements.Costume10:
                return costume10;
            case Achievements.Costume15:
                return costume15;
            default:
                return string.Empty;
        }
    }

    public void ReportScore(int score)
    {
        Social.ReportScore(score, leaderboardId, result =>
        {
            if (result)
                Debug.Log("Successfully reported score");
            else
                Debug.Log("Failed to report score");
        });
    }

    public void ShowLeaderboards()
    {
        bool error = false;
        
        // Off mobile, or when not signed in, the error message is shown instead of the leaderboard
        // UI.
        if(Application.isMobilePlatform == false)
        {
            error = true;
        }
        else 
        {
            if (UIManager.Instance.socialAuthenticated)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
                error = true;
            }
        }
        
        if(error)
        ErrorMessage.Instance.ShowErrorMessage("leaderboards", "please login to google play to use the leaderboards", 0f, ErrorMessage.ErrorType.LeaderboardError);
    }
}
