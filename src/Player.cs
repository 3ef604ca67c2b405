/*
 * Player is a singleton that keeps the player's settings, counters, best score, XP and purchase
 * state in PlayerPrefsStorage. Each value is read or written through its key on every access.
 * TrackPlayedGame runs after a game: it raises the counter for that mode, updates the best score
 * for endless games and then unlocks achievements. Save is called only in SaveBestScore,
 * ActivateProductNoAds and OnApplicationPause.
 */
using UnityEngine;
using TeltaVio.Storage;
using EvraVia.Models;
using TeltaVio.Utilities;

public class Player : Singleton<Player>
{
	// events

	public delegate void BoolEvent(bool enabled);
	public delegate void VoidEvent();

  public static event VoidEvent OnProductNoAdsActivated;
  public static event BoolEvent OnVibrateSettingDidChange;

	// preferences keys

	const string kPrefsProductNoAdsEnabledKey = "player.products.noads.enabled";
	const string kPrefsBestScoreKey = "player.best.score";

	// metrics keys
	const string kPrefsEndlessGamesCountKey = "metrics.games.count";
	const string kPrefsMissionsGamesCountKey = "metrics.missions.count";
	const string kPrefsLastInterstitialTimestamp = "metrics.last.interstitial.timestamp";

	// options keys
	const string kPrefsTutorialSeenKey = "player.tutorial.seen";
	const string kPrefsSoundOnKey = "player.sound.on";
	const string kPrefsRecordingOnKey = "player.recording.on";

	// gameplay keys

	const string kPrefsXPCountKey = "player.xp.count";
	const string kPrefsVibrateEnabledKey = "player.vibrate.enabled";

	// properties
	protected Player() : base() {}

	bool mHasNewHighScore = false;
	public bool HasNewHighScore { get { return mHasNewHighScore; } }

	// members
	IDataStorage mStorage = new PlayerPrefsStorage();

	public void Warmup() {}

	public int GetBestScore()
	{
		return mStorage.GetInt(kPrefsBestScoreKey);
	}

	/// <summary>
	/// Only a strictly higher score is stored and sets the flag. With a best of 120, a score of 150
	/// saves and publishes 150, while a score of 120 leaves the flag false and publishes 120 again.
	/// </summary>
	public void SaveBestScore (int score)
	{
		// Save best score if needed

		int currentHighscore = GetBestScore();
		if (score > currentHighscore) {
			mStorage.SetInt (kPrefsBestScoreKey, score);
			mStorage.Save();
			mHasNewHighScore = true;
			SocialManager.Instance.PublishHighscore(score, null);
		} else {
			mHasNewHighScore = false;
			SocialManager.Instance.PublishHighscore(currentHighscore, null);
		}
	}

	/// <summary>
	/// Mission games only raise their own counter; the best score is updated for endless games
	/// alone.
	/// </summary>
	public void TrackPlayedGame(GameConfig config, GameResult result)
	{
		// Update internals

		switch (config.Mode)
		{
			case GameConfig.GameMode.Endless:
				this.EndlessGamesCount++;
				this.SaveBestScore(result.Score);
				break;
			case GameConfig.GameMode.Mission:
				this.MissionsGamesCount++;
				break;
		}

		// Unlock achievements

		UnlockAchievements(result);
	}

	private void UnlockAchievements(GameResult result)
	{
		var socialman = SocialManager.Instance;
		socialman.UnlockAchievement_Score(result.Score);
		// The games achievement uses the endless count even when the finished game was a mission.
		socialman.UnlockAchievement_Games(this.EndlessGamesCount);
	}

	/// <summary>
	/// The ++ in TrackPlayedGame reads the stored count and writes back one more.
	/// </summary>
	public int EndlessGamesCount
	{
		get { return mStorage.GetInt(kPrefsEndlessGamesCountKey); }
		private set { mStorage.SetInt(kPrefsEndlessGamesCountKey, value); }
	}

	public int MissionsGamesCount
	{
		get { return mStorage.GetInt(kPrefsMissionsGamesCountKey); }
		private set { mStorage.SetInt(kPrefsMissionsGamesCountKey, value); }
	}

	public double LastInterstitialTimestamp
	{
		get { return mStorage.GetDouble(kPrefsLastInterstitialTimestamp); }
		set { mStorage.SetDouble(kPrefsLastInterstitialTimestamp, value); }
	}

	public bool TutorialSeen
	{
		get { return mStorage.GetBool(kPrefsTutorialSeenKey); }
		set { mStorage.SetBool(kPrefsTutorialSeenKey, value); }
	}

	public bool SoundOn
	{
		// Sound and vibration default to on when nothing is stored; the other flags use the
		// storage default.
		get { return mStorage.GetBool(kPrefsSoundOnKey, true); }
		set { mStorage.SetBool(kPrefsSoundOnKey, value); }
	}

	public bool RecordingOn
	{
		get { return mStorage.GetBool(kPrefsRecordingOnKey); }
		set { mStorage.SetBool(kPrefsRecordingOnKey, value); }
	}

	public bool VibrateOn
	{
		get { return mStorage.GetBool(kPrefsVibrateEnabledKey, true); }
		set
		{
			mStorage.SetBool(kPrefsVibrateEnabledKey, value);
      // Listeners are told the new value only after it has been stored.
      if (OnVibrateSettingDidChange != null) OnVibrateSettingDidChange(value);
		}
	}

	public void ToggleVibrate()
	{
		this.VibrateOn = !this.VibrateOn;
	}

  // product noads management

  public bool HasProductNoAds
  {
    get
    {
      return mStorage.GetBool(kPrefsProductNoAdsEnabledKey);
    }
  }

  public void ActivateProductNoAds()
  {
    mStorage.SetBool(kPrefsProductNoAdsEnabledKey, true);
    mStorage.Save();

    if (OnProductNoAdsActivated != null) OnProductNoAdsActivated();
  }

  // receiver

  void OnApplicationPause()
  {
    mStorage.Save();
  }
  
  // XP

  public int XPCount
  {
	get { return mStorage.GetInt(kPrefsXPCountKey); }
	set { mStorage.SetInt(kPrefsXPCountKey, value); }
  }

  public void AddXP (int value)
  {
	this.XPCount += value;
  }

  /// <summary>
  /// No lower bound is applied, so the count can go below zero.
  /// </summary>
  public void RemoveXP (int value)
  {
	this.XPCount -= value;
  }

  public void ResetXP ()
  {
	this.XPCount = 0;
  }

  /// <summary>
  /// XP equals the score, one point for each point.
  /// </summary>
  public int GetXPFromScore (int score)
  {
	return score;
  }
}
