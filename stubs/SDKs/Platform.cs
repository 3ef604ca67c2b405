// Stand-ins for the phone-side SDKs: Facebook, Google Play Games, the Taptic plugin and the native review
// prompt. Each logs what it is asked and answers as a signed-in device would.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; internal set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            Engine.Log("[facebook] initialised");
            // Calls back at once, whereas the Facebook SDK calls back only after its asynchronous
            // start-up.
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { Engine.Log("[facebook] app activated"); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static bool DebugLogEnabled { set { } }
        /// <summary>
        /// The configuration is discarded here; in Google Play Games it sets up the client that
        /// Activate uses.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }
        public static PlayGamesPlatform Activate() { Engine.Log("[playgames] activated"); return Instance; }
        public void ShowLeaderboardUI(string leaderboardId) { Engine.Log("[playgames] leaderboard " + leaderboardId); }
    }
}

namespace TapticPlugin
{
    public enum ImpactFeedback { Light }

    public static class TapticManager
    {
        public static void Impact(ImpactFeedback feedback) { Engine.Log("[taptic] impact " + feedback); }
    }
}

namespace TeltaVioSDK
{
    public static class InAppRatings
    {
        public static void RequestReview(string appId, string title, string message, string cancelLabel, string reviewLabel)
        {
            Engine.Log("[review] " + appId + ": " + title + " / " + message + " [" + cancelLabel + "] [" + reviewLabel + "]");
        }
    }
}
