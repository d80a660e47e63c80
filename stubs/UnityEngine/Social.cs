// Stand-in for UnityEngine.Social (Unity's social API, backed by Google Play Games; not available
// here): sign-in is refused, reports answer false, and the leaderboard and achievement screens do nothing.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
        public static void ShowLeaderboardUI() { }
        public static void ShowAchievementsUI() { }

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
        }
    }
}
