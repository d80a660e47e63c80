#if (UNITY_ANDROID || (UNITY_IPHONE && !NO_GPGS) || (UNITY_WP8 && !NO_GPGS))

namespace GooglePlayGames
{
    using System;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.BasicApi.Events;
    using GooglePlayGames.BasicApi.Multiplayer;
    using GooglePlayGames.BasicApi.Nearby;
    using GooglePlayGames.BasicApi.SavedGame;
    using GooglePlayGames.OurUtils;
    using GooglePlayGames.Native;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
#endif
