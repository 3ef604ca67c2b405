/*
 * Runs one round of the tile-matching game. PrepareGame builds the result, the grids, a mode
 * coordinator and a pattern sequencer, then starts a three-step countdown whose end raises
 * OnGameReadyToStart. StartGame then shows the first pattern, enables touches and starts the timed
 * countdown. After a short delay, each touch's player grid is compared with the pattern grid; a
 * match scores points, may add time and requests the next pattern. The round finishes when time
 * runs out or the sequencer has no pattern left, and static events report each state change to
 * listeners.
 */
using UnityEngine;
using TMPro;
using TapticPlugin;
using App.Models;
using App.Managers;
using App.Controllers.Logic;
using EvraVia.Components.UI;
using EvraVia.Models;
using TeltaVio.Utilities;

public class GameController : MonoBehaviour
{
	/* Public Properites */
	public GridView playerGridView;
	public GridView patternGridView;
	public TintBundle tintBundle;
	public TextMeshProUGUI pointsWinLabel;
	public RectTransform patternGridTransform;

	public delegate void GameResultEvent(GameResult result);
	public delegate void GameResultChanceEvent(GameResult result, bool chance);
	public delegate void GameResultFinishEvent(GameResult result, bool cancelled);

	public static event GameResultEvent OnGameReadyToStart;
	public static event GameResultEvent OnGameDidStart;
	public static event GameResultEvent OnGameDidPause;
	public static event GameResultChanceEvent OnGameDidResume;
	public static event GameResultFinishEvent OnGameDidFinish;
	public static event GameResultEvent OnGameResultDidChange;

	public delegate void CountDownEvent(int time, bool animated = true);
	public static event CountDownEvent OnCountdownDidChange;
	public static event CountDownEvent OnCountdownBeforeGameDidChange;

	/// <summary>
	/// Forwards to the mode coordinator, so it only works after PrepareGame has set one.
	/// </summary>
	public bool AllowChance { get { return mModeCoordinator.AllowChance(); } }

	/* Variables */
	private static int sBasePointWin = 10;
	private static float sBaseSecondWin = 1f;
	/// <summary>
	/// Static, so one value is shared by all instances and both countdowns: 0.75 seconds per tick
	/// before the game and 0.1 during it, set each time a countdown starts.
	/// </summary>
	public static float mCountdownTimeStep = 0.1f;
	private GameConfig mGameConfig;
	private GameResult mGameResult;
	private TimeMode.Type mTimeMode;
	private GameModeCoordinator mModeCoordinator;
	private Sequencer<Pattern, GameContext> mSequencer;
	private float mInitialTime;
	private float mRemainingTime;
	private PlayerGrid mPlayerGrid;
	private PatternGrid mPatternGrid;
	private int mCombo;
	private bool mShouldVibrate;
	private bool mIsCountdownBeforeGame;
	/// <summary>
	/// Last whole-second value sent through OnCountdownDidChange, kept so repeated events within
	/// the same second are skipped.
	/// </summary>
	private int lastCountdownTime;

	/* Unity Lifecycle */
	private void Start()
	{
		mShouldVibrate = Singleton<Player>.Instance.VibrateOn;
	}

	private void OnEnable()
	{
		playerGridView.OnTileHasBeenTouched += OnTileTouched;
	}

	private void OnDisable()
	{
		playerGridView.OnTileHasBeenTouched -= OnTileTouched;
	}

	/* Public Methods */
	public void PrepareGame(GameConfig config)
	{
		mGameConfig = config;
		mGameResult = new GameResult(config, Singleton<Player>.Instance.GetBestScore());
		mPlayerGrid = new PlayerGrid();
		mPatternGrid = new PatternGrid();

		switch (mGameConfig.Mode)
		{
			case (GameConfig.GameMode.Endless):
				mModeCoordinator = new EndlessModeCoordinator();
				// The starting context gives the sequencer a score of 0 and 20 seconds, the same
				// starting time the endless coordinator returns.
				GameContext contextEndless = new GameContext(GameContext.Type.None, 0, 20, 0f);
				mSequencer = new InfiniteSequencer(contextEndless);
				mSequencer.OnGameRuleHasBeenEmitted += OnGameRuleHasBeenEmitted;
				break;
			case (GameConfig.GameMode.Mission):
				mModeCoordinator = new MissionModeCoordinator(config);
				Mission mission = mGameConfig.Metadata[GameConfig.MetadataKey.Mission] as Mission;
				mSequencer = new MissionSequencer(mission);
				mSequencer.OnGameRuleHasBeenEmitted += OnGameRuleHasBeenEmitted;
				break;
		}

		// This must follow the switch, because the coordinator is chosen there; the pre-game
		// countdown then begins at once.
		mTimeMode = mModeCoordinator.GetTimeMode();
		PrepareGameplayElements(mGameConfig.Mode);
		StartCountdownBeforeGame();
	}

	public void StartGame()
	{
		mGameResult.TickStart();

		RunGameplayElements();

		if (OnGameDidStart != null)
		{
			OnGameDidStart(mGameResult);
		}
	}

	public void PauseGame()
	{
		PauseGameplayElements();

		if (OnGameDidPause != null)
		{
			OnGameDidPause(mGameResult);
		}
	}

	public void ResumeGame(bool chance)
	{
		if (chance)
		{
			mGameResult.FlagChance();
			mGameResult.TickStartChance();
			// A chance resumes with 20 seconds on the clock, whatever time was left.
			mRemainingTime = 20f;
		}

		ResumeGameplayElements(chance);

		if (OnGameDidResume != null)
		{
			OnGameDidResume(mGameResult, chance);
		}
	}

	public void FinishGame(bool cancelled)
	{
		// Both the countdown end and an exhausted sequencer call FinishGame, so this guard lets
		// only the first call record a result and raise the event.
		if (mGameResult.GameOver)
		{
			return;
		}

		mGameResult.FlagGameOver(cancelled);
		mGameResult.FlagGoal(CheckGoal());

		if (mGameConfig.Mode == GameConfig.GameMode.Mission && mGameResult.SucceededGoal)
		{
			// save mission as achieved here
			Mission mission = mGameConfig.Metadata[GameConfig.MetadataKey.Mission] as Mission;
			if (!Singleton<MissionManager>.Instance.HasBeenAchieved(mission))
			{
				Singleton<MissionManager>.Instance.Achieve(mission);
			}
		}

		StopGameplayElements();

		if (OnGameDidFinish != null)
		{
			OnGameDidFinish(mGameResult, cancelled);
		}
	}

	public GameResult GetCurrentResult()
	{
		return mGameResult;
	}

	/* Event Handlers */
	private void PrepareGameplayElements(GameConfig.GameMode mode)
	{
		// Random color scheme
		var tintIndex = Random.Range(0, tintBundle.tints.Length);
		// Integer Random.Range excludes its upper bound, so the index stays inside a non-empty
		// tints array.
		Tint selectedTint = tintBundle.tints[tintIndex];
		// Save color scheme in game result to have access everywhere
		mGameResult.SelectTint(selectedTint);
		// Setup grid view with the tint
		playerGridView.Setup(selectedTint);
		patternGridView.Setup(selectedTint);
		// Update point win label with the tint's color
		pointsWinLabel.color = selectedTint.tileColor;

		patternGridView.ToggleUserInteraction(false);
		ToggleUserInteraction(false);
		// The player grid stays hidden until the pre-game countdown ends and
		// OnCountdownBeforeGameIsOver shows it.
		playerGridView.gameObject.SetActive(false);

		// Update countdown
		if (OnCountdownDidChange != null)
		{
			// The starting time is sent without animation; RefreshCountdown later sends values
			// with the default of true.
			OnCountdownDidChange((int) mModeCoordinator.GetInitialCountdownTime(), false);
		}

		if (OnGameResultDidChange != null)
		{
			OnGameResultDidChange(mGameResult);
		}
	}

	private void RunGameplayElements()
	{
		DisplayNewPattern();

		ToggleUserInteraction(true);
		StartCountdown();
	}

	private void PauseGameplayElements()
	{
		ToggleUserInteraction(false);

		if (mIsCountdownBeforeGame)
		{
			PauseCountdownBeforeGame();
		}
		else
		{
			PauseCountdown();
		}
	}

	private void ResumeGameplayElements(bool chance)
	{
		ToggleUserInteraction(true);

		if (mIsCountdownBeforeGame)
		{
			ResumeCountdownBeforeGame();
		}
		else
		{
			ResumeCountdown();
		}
	}

	private void StopGameplayElements()
	{
		ToggleUserInteraction(false);
		StopCountdown();
	}

	private void OnTileTouched(int x, int y)
	{
		if (mShouldVibrate)
		{
			TapticManager.Impact(ImpactFeedback.Light);
		}

		patternGridView.HighlightTile(x, y);
		Singleton<SoundManager>.Instance.Play("tile_touched", 0.75f);

		mPlayerGrid.OnTouched(x, y);
		playerGridView.Refresh(mPlayerGrid);
		// Each touch schedules a check in 0.2 seconds. The first check to run cancels the rest, so
		// several quick touches lead to one comparison.
		Invoke("CheckGridEquality", 0.2f);
	}

	private void OnGameRuleHasBeenEmitted(GameRule rule)
	{
		// Only rotate rules change the view; any other rule type the sequencer emits is ignored
		// here.
		if (rule is RotateGameRule)
		{
			RotateGameRule rotateRule = rule as RotateGameRule;
			switch(rotateRule.CurrentType)
			{
				case (RotateGameRule.Type.Random):
					patternGridView.RotateRandomly();
					break;

				case (RotateGameRule.Type.ForceRandom):
					patternGridView.ForceRotateRandomly();
					break;

				case (RotateGameRule.Type.RotateAndReset):
					patternGridView.RotateAndReset();
					break;

				case (RotateGameRule.Type.Reset):
					patternGridView.ResetRotation();
					break;
			}
		}
	}

	private void CheckGridEquality()
	{
		CancelInvoke("CheckGridEquality");

		if (mPlayerGrid.Equals(mPatternGrid))
		{
			mGameResult.IncrementMetric(GameResult.Metric.ValidatedPatterns, 1);

			if (mShouldVibrate)
			{
				Vibration.Vibrate(35);
			}

			Singleton<SoundManager>.Instance.Play("success_pattern", 0.75f);
			mGameResult.IncrementScore(GetValuePointWin());

			switch (mTimeMode)
			{
				case (TimeMode.Type.Global):
					break;
				case (TimeMode.Type.BonusAfterEveryPattern):
					// Only BonusAfterEveryPattern adds a second per match; Global leaves the clock
					// untouched.
					AddSecondToCountdown(sBaseSecondWin);
					break;
			}

			RefreshScore();
			// The context with the new score reaches the sequencer before the next pattern is
			// requested.
			RefreshContext(GameContext.Type.GoodAnswer);
			DisplayNewPattern();

		}
		else if (mPlayerGrid.ActiveTilesIsEquals(mPatternGrid) >= 0)
		{
			// A non-negative ActiveTilesIsEquals result counts as a wrong answer and resets the
			// combo; exactly 0 also plays the error animation, while a negative result gives no
			// feedback.
			Singleton<SoundManager>.Instance.Play("error_pattern", 0.25f);
			mCombo = 0;

			RefreshContext(GameContext.Type.BadAnswer);

			if (mPlayerGrid.ActiveTilesIsEquals(mPatternGrid) == 0)
			{
				playerGridView.StartAnimationError();
			}
		}
	}

	private void RefreshScore()
	{
		if (OnGameResultDidChange != null)
		{
			OnGameResultDidChange(mGameResult);
		}
	}

	private int GetValuePointWin()
	{
		// With mCombo at 0, the first match gives 10 points and the next consecutive match gives
		// 11; a wrong answer sets mCombo back to 0.
		var pointWin = sBasePointWin + mCombo;
		mCombo++;
		return pointWin;
	}

	/* Countdown Methods */
	private void StartCountdownBeforeGame()
	{
		CancelInvoke("OnTickCountdownBeforeGame");

		mInitialTime = 3f;
		mRemainingTime = mInitialTime;

		mCountdownTimeStep = 0.75f;
		mIsCountdownBeforeGame = true;
		RefreshCountdownBeforeGame();

		// Starting from 3 with a 0.75-second step, ticks at 0.75, 1.5 and 2.25 seconds show 2 and
		// 1, then reach 0 and end the countdown.
		InvokeRepeating("OnTickCountdownBeforeGame", mCountdownTimeStep, mCountdownTimeStep);

		Singleton<SoundManager>.Instance.Play("tick_countdown_before_game", 0.75f);
	}

	private void OnTickCountdownBeforeGame()
	{
		mRemainingTime--;

		if (mRemainingTime <= 0)
		{
			Singleton<SoundManager>.Instance.Play("end_countdown_before_game", 0.75f);
			mRemainingTime = 0f;
			CancelInvoke("OnTickCountdownBeforeGame");
			OnCountdownBeforeGameIsOver();
			// Returning skips the refresh, so the value 0 is never sent through
			// OnCountdownBeforeGameDidChange.
			return;
		}
		else
		{
			Singleton<SoundManager>.Instance.Play("tick_countdown_before_game", 0.75f);
		}

		RefreshCountdownBeforeGame();
	}

	private void RefreshCountdownBeforeGame()
	{
		if (OnCountdownBeforeGameDidChange != null)
		{
			OnCountdownBeforeGameDidChange((int) mRemainingTime);
		}
	}

	private void OnCountdownBeforeGameIsOver()
	{
		mIsCountdownBeforeGame = false;
		playerGridView.DisplayWithAnimation(0.35f);

		if (OnGameReadyToStart != null)
		{
			OnGameReadyToStart(mGameResult);
		}
	}

	private void PauseCountdownBeforeGame()
	{
		CancelInvoke("OnTickCountdownBeforeGame");
	}

	private void ResumeCountdownBeforeGame()
	{
		// With no delay, the first tick after a resume runs at once and takes a full second off.
		InvokeRepeating("OnTickCountdownBeforeGame", 0f, mCountdownTimeStep);
	}

	private void StartCountdown()
	{
		CancelInvoke("OnTick");

		mInitialTime = mModeCoordinator.GetInitialCountdownTime();
		mRemainingTime = mInitialTime;

		mCountdownTimeStep = 0.1f;
		RefreshContext(GameContext.Type.Start);

		// The first tick comes after one second, then every 0.1 seconds, and each tick takes 0.1
		// from the remaining time.
		InvokeRepeating("OnTick", 1f, mCountdownTimeStep);
	}

	private void OnTick()
	{
		mRemainingTime -= mCountdownTimeStep;

		if (mRemainingTime <= 0)
		{
			mRemainingTime = 0f;
			CancelInvoke("OnTick");
			// OnCountdownIsOver finishes the game; the context and display below are still
			// refreshed afterwards, with 0 seconds left.
			OnCountdownIsOver();
		}

		RefreshContext(GameContext.Type.Tick);
		RefreshCountdown();
	}

	private void PauseCountdown()
	{
		CancelInvoke("OnTick");
	}

	private void ResumeCountdown()
	{
		RefreshCountdown();
		// Refreshing first shows the current time before ticking resumes, which covers the 20
		// seconds a chance sets.
		InvokeRepeating("OnTick", 0.1f, mCountdownTimeStep);
	}

	private void StopCountdown()
	{
		CancelInvoke("OnTick");
		mRemainingTime = 0f;
	}

	private void AddSecondToCountdown(float time)
	{
		CancelInvoke("OnTick");
		mRemainingTime += time;
		RefreshCountdown();
		// Restarting the repeat resets its timing, so the next tick comes a full step after the
		// bonus.
		InvokeRepeating("OnTick", mCountdownTimeStep, mCountdownTimeStep);
	}

	private void RefreshCountdown()
	{
		// Only whole-second changes are sent: every value from 19.9 down to 19.0 casts to 19, so
		// one event covers them all.
		if (lastCountdownTime == (int) mRemainingTime)
		{
			return;
		}

		lastCountdownTime = (int) mRemainingTime;

		if (OnCountdownDidChange != null)
		{
			OnCountdownDidChange((int) mRemainingTime);
		}
	}

	private void OnCountdownIsOver()
	{
		FinishGame(false);
	}

	/* Data Methods */
	private void DisplayNewPattern()
	{
		Pattern pattern = mSequencer.RequestNextEntity();

		if (pattern != null)
		{
			mPatternGrid.SetGrid(pattern);
			mPlayerGrid.Reset();

			playerGridView.Refresh(mPlayerGrid);
			patternGridView.Refresh(mPatternGrid);
		}
		else
		{
			// When the sequencer returns no pattern, the round ends as a normal finish, not a
			// cancelled one.
			FinishGame(cancelled: false);
		}
	}

	private void ToggleUserInteraction(bool enable)
	{
		playerGridView.ToggleUserInteraction(enable);
	}

	private void RefreshContext(GameContext.Type contextType)
	{
		// The context carries the whole seconds left and the pattern grid's current z rotation in
		// degrees.
		GameContext context = new GameContext(contextType, mGameResult.Score, (int) mRemainingTime, patternGridTransform.localRotation.eulerAngles.z);
		mSequencer.RefreshContext(context);
	}

	private bool CheckGoal()
	{
		if (mGameConfig.Mode != GameConfig.GameMode.Mission)
		{
			return false;
		}

		if (!mGameConfig.Metadata.ContainsKey(GameConfig.MetadataKey.Mission))
		{
			return false;
		}

		Mission mission = mGameConfig.Metadata[GameConfig.MetadataKey.Mission] as Mission;
		int validatedPatterns = mGameResult.GetMetric(GameResult.Metric.ValidatedPatterns, 0);

		// The goal is met only when the number of validated patterns equals the mission's pattern
		// count.
		return validatedPatterns == mission.patterns.Length;
	}
}
