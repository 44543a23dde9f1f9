// Stand-in for the Google Play Games plug-in (GooglePlayGames) and Unity's Social API
// (UnityEngine.Social, UnityEngine.SocialPlatforms): a local player signs in; reported scores and
// achievements are kept and succeed; the leaderboard UI prints the board.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        /// <summary>Host hook: false makes sign-in never answer, as on a phone that is offline.</summary>
        public static bool signInAvailable = true;
        internal static bool activated;

        /// <summary>Makes Social go through Play Games.</summary>
        public static void Activate() { activated = true; }

        /// <summary>Host hook: nothing reported, sign-in available, not activated nor signed in.</summary>
        public static void ResetStandIn()
        {
            signInAvailable = true;
            activated = false;
            UnityEngine.Social.reportedScores.Clear();
            UnityEngine.Social.reportedAchievements.Clear();
            UnityEngine.Social.user.authenticated = false;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static readonly List<(string board, long score)> reportedScores = new List<(string board, long score)>();
        public static readonly List<(string id, double progress)> reportedAchievements = new List<(string id, double progress)>();
        internal static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser => user;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reportedAchievements.Add((achievementID, progress));
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reportedScores.Add((board, score));
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Host.Print("[leaderboard]");
            int rank = 1;
            foreach (var entry in reportedScores.OrderByDescending(s => s.score))
                Host.Print("  " + rank++ + ". " + entry.score);
        }

        internal class LocalUser : ILocalUser
        {
            public bool authenticated { get; internal set; }

            public void Authenticate(Action<bool> callback)
            {
                // Without Play Games activated there is no platform to sign in to.
                if (!GooglePlayGames.PlayGamesPlatform.activated) { callback(false); return; }
                if (!GooglePlayGames.PlayGamesPlatform.signInAvailable) return;
                authenticated = true;
                callback(true);
            }
        }
    }
}
