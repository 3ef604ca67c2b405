/*
 * Wraps Unity's Social API backed by Google Play Games for sign-in, leaderboards and achievements,
 * as a singleton. Every UI or reporting method checks Social.localUser.authenticated first. When
 * the player is not signed in, it returns false or passes false to the callback, so Authenticate
 * has to succeed beforehand. An achievement reported at 100% or more is stored as unlocked in
 * PlayerPrefs, and that local flag stops any later report for it. The storage is saved when the
 * application pauses.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using TeltaVio.Storage;
using TeltaVio.Utilities;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialManager : Singleton<SocialManager>
{

    // MARK: Public

    // Highscores

    public bool ShowHighscoresLeaderboard()
    {
        string leaderboardID = "LEADERBOARD_ID_HIGHSCORES";
        return ShowLeaderboard(leaderboardID, TimeScope.AllTime);
    }

    public void PublishHighscore(long score, Action<bool> callback = null)
    {
        string leaderboardID = "LEADERBOARD_ID_HIGHSCORES";
        PublishScore(score, leaderboardID, callback);
    }

    public void UnlockAchievement_Score(int score)
    {
        if (score >= 25)
        {
            // Each tier is checked on its own, so a score of 600 reports tiers 1 to 3 in one call.
            // Tiers already stored as unlocked are skipped.
            TrackAchievementProgression("ACHIEVEMENT_ID_POINTS_TIER1", "io.teltavio.9tiles.achievement.points.tier1");
        }

        if (score >= 100)
        {
            TrackAchievementProgression("ACHIEVEMENT_ID_POINTS_TIER2", "io.teltavio.9tiles.achievement.points.tier2");
        }

        if (score >= 500)
        {
            TrackAchievementProgression("ACHIEVEMENT_ID_POINTS_TIER3", "io.teltavio.9tiles.achievement.points.tier3");
        }

        if (score >= 1500)
        {
            TrackAchievementProgression("ACHIEVEMENT_ID_POINTS_TIER4", "io.teltavio.9tiles.achievement.points.tier4");
        }

        if (score >= 3000)
        {
            TrackAchievementProgression("ACHIEVEMENT_ID_POINTS_TIER5", "io.teltavio.9tiles.achievement.points.tier5");
        }
    }

    public void UnlockAchievement_Games(int games)
    {
        if (games <= 0) return;

        // Progress is games divided by the tier target, as a percent clamped to 100. With 25
        // games, tiers 1 and 2 get 100, tier 3 gets 50, tier 4 gets 12.5 and tier 5 gets 2.5.
        var tier1Percent = Mathf.Clamp((games / 1f) * 100f, 0, 100);
        TrackAchievementProgression("ACHIEVEMENT_ID_GAMES_TIER1", "io.teltavio.9tiles.achievement.games.tier1", tier1Percent);

        var tier2Percent = Mathf.Clamp((games / 10f) * 100f, 0, 100);
        TrackAchievementProgression("ACHIEVEMENT_ID_GAMES_TIER2", "io.teltavio.9tiles.achievement.games.tier2", tier2Percent);

        var tier3Percent = Mathf.Clamp((games / 50f) * 100f, 0, 100);
        TrackAchievementProgression("ACHIEVEMENT_ID_GAMES_TIER3", "io.teltavio.9tiles.achievement.games.tier3", tier3Percent);

        var tier4Percent = Mathf.Clamp((games / 200f) * 100f, 0, 100);
        TrackAchievementProgression("ACHIEVEMENT_ID_GAMES_TIER4", "io.teltavio.9tiles.achievement.games.tier4", tier4Percent);

        var tier5Percent = Mathf.Clamp((games / 1000f) * 100f, 0, 100);
        TrackAchievementProgression("ACHIEVEMENT_ID_GAMES_TIER5", "io.teltavio.9tiles.achievement.games.tier5", tier5Percent);
    }

    private void TrackAchievementProgression(string androidAchievementID, string iOSAchievementID, double progress = 100.0, Action<bool> callback = null)
    {
        // Only the first ID is checked against storage and reported.
        string achievementID = androidAchievementID;

        // Only a completed report sets the flag, so a tier still below 100 is reported again on
        // every call.
        if (HasUnlockedAchievement(achievementID)) { return; }

        UnlockAchievement(achievementID, progress, callback);
    }

    // MARK: Private

    IDataStorage mStorage = new PlayerPrefsStorage();

    // Authentication

    public void Authenticate(Action<bool> callback = null)
    {
        if (Social.localUser.authenticated)
        {
            if (callback != null) { callback(true); }
            return;
        }

        // Uses a default configuration and activates Play Games as the platform behind Unity's
        // Social calls.
        var config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) => {
            if (callback != null) { callback(success); } return;
        });
    }

    // Social

    public bool ShowLeaderboards()
    {
        if (!Social.localUser.authenticated)
        {
            return false;
        }

        Social.ShowLeaderboardUI();
        return true;
    }

    public bool ShowLeaderboard(string leaderboardID, TimeScope scope = TimeScope.AllTime)
    {
        if (!Social.localUser.authenticated)
        {
            return false;
        }

        // Opens Play Games' own UI for a single leaderboard, rather than the generic Social UI.
        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
        return true;
    }

    public bool ShowAchievements()
    {
        if (!Social.localUser.authenticated)
        {
            return false;
        }

        Social.ShowAchievementsUI();
        return true;
    }

    public void PublishScore(long score, string leaderboardID, Action<bool> callback = null)
    {
        if (!Social.localUser.authenticated)
        {
            if (callback != null) { callback(false); }
            return;
        }

        // The callback is passed to the platform unchanged and may be null here.
        Social.ReportScore(score, leaderboardID, callback);
    }

    public bool HasUnlockedAchievement(string achievementID)
    {
        var key = GetAchievementStorageKey(achievementID);
        return mStorage.GetBool(key, false);
    }

    public void UnlockAchievement(string achievementID, double progress = 100.0, Action<bool> callback = null)
    {
        if (!Social.localUser.authenticated)
        {
            if (callback != null) { callback(false); }
            return;
        }

        Social.ReportProgress(achievementID, progress, (bool success) =>
        {
            // Only a successful report of 100 or more marks the achievement locally. The callback
            // gets the platform's result either way.
            if (success && progress >= 100.0)
            {
                // Track that the achievement has been unlocked
                TrackUnlockedAchievement(achievementID);
            }
            if (callback != null) { callback(success); }
            return;
        });
    }

    // MARK: - Private

    private string GetAchievementStorageKey(string achievementID)
    {
        // For example, this gives social.achievements.ACHIEVEMENT_ID_POINTS_TIER1.
        return "social.achievements." + achievementID;
    }

    private void TrackUnlockedAchievement(string achievementID)
    {
        var key = GetAchievementStorageKey(achievementID);
        mStorage.SetBool(key, true);
    }

    private void OnApplicationPause()
    {
        // Writes the stored unlock flags to disk when the app pauses.
        mStorage.Save();
    }
}
