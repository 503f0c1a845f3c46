// Stand-in for UnityEngine.Social, UnityEngine.SocialPlatforms and SocialPlatforms.GameCenter: there is no game
// service here, so the local user never authenticates and every report calls back false.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile { string userName { get; } string id { get; } }
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    sealed class LocalUser : ILocalUser
    {
        public string userName { get { return ""; } }
        public string id { get { return ""; } }
        public bool authenticated { get { return false; } }
        public void Authenticate(Action<bool> callback) { Debug.Log("Social.localUser.Authenticate: no game service"); callback?.Invoke(false); }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        public static void ResetAllAchievements(Action<bool> callback) { callback?.Invoke(false); }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static readonly ILocalUser s_local_user = new LocalUser();
        public static ILocalUser localUser { get { return s_local_user; } }
        public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI: no game service"); }
        public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI: no game service"); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
        public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
    }
}

// Imported by the code but not used: each namespace holds one internal marker so that it exists.
namespace UnityEngine.UI { static class NamespaceMarker { } }
namespace UnityEngine.SceneManagement { static class NamespaceMarker { } }
