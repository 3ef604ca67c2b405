/*
 * Runs one game scene. On start it reads the game config handed over from the home scene, or goes
 * back to Home if there is none. It lays out the header and game-over panels, then passes the
 * config to the game controller. After that it reacts to static events from the game controller,
 * the pause and chance overlays and the ads manager, updating the score, countdown and points
 * labels as they fire. When a game ends it either offers a rewarded-video second chance or plays
 * the game-over transition and loads the next scene. mGameConfig, mGameResult and
 * mHasDeliveredChanceReward carry state between these callbacks.
 */
using App.Managers;
using App.Models;
using EvraVia.Appendix;
using EvraVia.Components.UI;
using EvraVia.Controllers.Overlays;
using EvraVia.Managers;
using EvraVia.Models;
using TeltaVio;
using TeltaVio.Components.UI;
using TeltaVio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace EvraVia.Controllers.Scenes
{

    /// <summary>
    /// Handlers are attached in OnEnable and detached in OnDisable. PrepareUI must run before any
    /// transition, because the transitions read the rect transforms and start positions it caches.
    /// </summary>
    public class GameSceneController: MonoBehaviour
    {

        #pragma warning disable 0649

        [SerializeField]
        public Canvas canvas;

        [SerializeField]
        public ScorePanel scoreLabel;

        [SerializeField]
        public TimeBar countdownLabel;

        [SerializeField]
        public GameController gameController;

        [SerializeField]
        public PauseOverlayController pauseOverlayPrefab;

        [SerializeField]
        public ChanceOverlayController chanceOverlayPrefab;

        [SerializeField]
        public TextMeshProUGUI countdownBeforeGame;

        [SerializeField]
        public GameObject headerGame;

        [SerializeField]
        public Footer footerGame;

        [SerializeField]
        public GameObject headerGameOver;

        [SerializeField]
        public GameObject footerGameOver;

        [SerializeField]
        public GridView gridView;

        [SerializeField]
        public TextMeshProUGUI pointsWinLabel;

        #pragma warning restore 0649

        /// <summary>
        /// Set to true when the pause or chance overlay is instantiated, and cleared when that
        /// overlay reports an action. While it is true, Update ignores the Escape key.
        /// </summary>
        private bool mDisplayedOverlay;
        /// <summary>
        /// Resting anchored positions captured in PrepareUI before the panels are pushed
        /// off-screen. The game-over transitions slide the panels back to these values.
        /// </summary>
        private Vector3 mHeaderGameOverInitialPos;
        private Vector3 mFooterGameOverInitialPos;
        private RectTransform mHeaderGameOverRectTransform;
        private RectTransform mFooterGameOverRectTransform;
        private RectTransform mPointsWinLabelRectTransform;
        private Vector3 mPointsWinLabelInitialPos;
        /// <summary>
        /// Width given to the game header and both game-over panels. It is also the off-screen
        /// offset used to hide those panels.
        /// </summary>
        private float mHeaderFooterWidth;

        /// <summary>
        /// Stored by OnGameDidFinish so the chance-skip and video-close paths can still pass the
        /// finished result on to the game-over scene.
        /// </summary>
        private GameResult mGameResult;
        /// <summary>
        /// Assigned only when Start receives a config. Every game event handler reads its Mode, so
        /// they rely on Start having taken that branch.
        /// </summary>
        private GameConfig mGameConfig;
        /// <summary>
        /// Set to true by any rewarded-video reward and never cleared in this class. A second
        /// chance is therefore offered at most once per scene instance.
        /// </summary>
        private bool mHasDeliveredChanceReward;

        //------------------------------------------------//
        #region Scene Initialization
        //------------------------------------------------//

        private void Start()
        {
            Analytics.TrackScreen("Game");

            // Music plays at half volume during the pre-game countdown. OnGameDidStart raises it
            // to full, and each exit path lowers it back to 0.5.
            Singleton<SoundManager>.Instance.PlayBackgroundMusic("background_music", 0.5f);

            PrepareAdvertising();

            // If no config arrived through the HomeToGame transition, the scene cannot set up a
            // game, so it loads Home.
            var result = Bridge<GameConfig>.ReceivedFrom(Transition.HomeToGame);
            if (result.HasValue)
            {
                // PrepareUI runs first and mGameConfig is set before PrepareGame. Any events fired
                // by the game controller then find the cached transforms and the mode already in
                // place.
                PrepareUI();

                mGameConfig = result.Value;
                gameController.PrepareGame(mGameConfig);
            }
            else
            {
                DisplayHome();
            }
        }

        private void Update()
        {
            // Escape is ignored while an overlay is up, so the back key cannot end the game behind
            // a pause or chance overlay.
            if (!mDisplayedOverlay) 
            {
                HandleBackTouchIfNeeded();
            }
        }

        //------------------------------------------------//
        #endregion
        //------------------------------------------------//

        #region Subscription
        //------------------------------------------------//

        private void OnEnable()
        {
            // Subscribe
            GameController.OnGameReadyToStart += OnGameReadyToStart;
            // These events are static. Detaching them in OnDisable stops a disabled or destroyed
            // scene controller from still receiving callbacks.
            GameController.OnGameDidStart += OnGameDidStart;
            GameController.OnGameDidFinish += OnGameDidFinish;
            GameController.OnGameDidResume += OnGameDidResume;
            GameController.OnGameResultDidChange += OnGameResultDidChange;
            GameController.OnCountdownDidChange += OnCountdownDidChange;
            GameController.OnCountdownBeforeGameDidChange += OnCountdownBeforeGameDidChange;
            PauseOverlayController.OnActionDidOccur += OnPauseOverlayActionDidOccur;
            ChanceOverlayController.OnActionDidOccur += OnChanceOverlayActionDidOccur;
            AdsManager.OnRewardedVideoDidReward += OnRewardedVideoDidReward;
            AdsManager.OnRewardedVideoDidClose += OnRewardedVideoDidClose;
        }

        private void OnDisable()
        {
            // Unsubscribe
            GameController.OnGameReadyToStart -= OnGameReadyToStart;
            GameController.OnGameDidStart -= OnGameDidStart;
            GameController.OnGameDidFinish -= OnGameDidFinish;
            GameController.OnGameDidResume -= OnGameDidResume;
            GameController.OnGameResultDidChange -= OnGameResultDidChange;
            GameController.OnCountdownDidChange -= OnCountdownDidChange;
            GameController.OnCountdownBeforeGameDidChange -= OnCountdownBeforeGameDidChange;
            PauseOverlayController.OnActionDidOccur -= OnPauseOverlayActionDidOccur;
            ChanceOverlayController.OnActionDidOccur -= OnChanceOverlayActionDidOccur;
            AdsManager.OnRewardedVideoDidReward -= OnRewardedVideoDidReward;
            AdsManager.OnRewardedVideoDidClose -= OnRewardedVideoDidClose;
        }

        private void OnGameReadyToStart(GameResult result)
        {
            // The pre-game countdown label fades out, and the starting score is shown without
            // animation before the controller is told to start.
            DismissCountdownBeforeGame();

            RefreshScore(result);
            gameController.StartGame();
        }

        private void OnGameDidStart(GameResult result)
        {
            Analytics.TrackGameStart();

            Singleton<SoundManager>.Instance.SetVolumeBackgroundMusic(1f);
        }

        private void OnGameDidFinish(GameResult result, bool cancelled)
        {
            mGameResult = result;

            // A cancelled game (pause Exit or Escape) skips the game-over scene. Mission mode
            // returns to Missions, and every other mode returns to Home.
            if (cancelled)
            {
                if (mGameConfig.Mode == GameConfig.GameMode.Mission)
                {
                    ContinueToMissionScene(mGameConfig, result);
                }
                else
                {
                    ContinueToHomeScene(mGameConfig, result);
                }
            }
            else
            {
                bool allowChance = gameController.AllowChance;
                bool haveAvailableRewardedVideo = Singleton<AdsManager>.Instance.HasAvailableRewardedVideo();
                bool chanceWasNotUsedYet = !mHasDeliveredChanceReward;

                // All three conditions must hold. For example, with a video available but a chance
                // already rewarded earlier in this scene, the flow goes straight to the game-over
                // path.
                if (allowChance && haveAvailableRewardedVideo && chanceWasNotUsedYet)
                {
                    // Passing true dims the grid to half opacity instead of dismissing it, so it
                    // stays visible behind the chance overlay in case play resumes.
                    ShowGameOverTransition(true, () => {
                        DisplayChanceOverlay();
                    });
                }
                else
                {
                    // The steps are chained: the panels slide in, then they slide out while the
                    // grid is dismissed, and only after that finishes does the game-over scene
                    // load.
                    ShowGameOverTransition(false, () => {
                        DismissGameOverTransition(false, () => {
                            ContinueToGameOverScene(mGameConfig, result);
                        });
                    });
                }
            }
        }

        private void OnGameDidResume(GameResult result, bool chance)
        {
            // Was continuation offered via chance
            if (chance) {
                Analytics.TrackChanceUsed();
            }
        }

        private void OnGameResultDidChange(GameResult result)
        {
            RefreshScore(result, true);

            // The floating "+points" popup is shown only in Endless mode. Mission mode shows
            // progress in the footer instead.
            if (mGameConfig.Mode == GameConfig.GameMode.Endless) {
                ShowPointsWin(result);
            }
        }

        private void OnCountdownDidChange(int time, bool animated)
        {
            RefreshCountdown(time, animated);
        }

        private void OnCountdownBeforeGameDidChange(int time, bool animated)
        {
            // The animated flag is not passed on; the pre-game countdown only swaps its text.
            RefreshCountdownBeforeGame(time);
        }

        private void OnPauseOverlayActionDidOccur(PauseOverlayController.Action action)
        {
            Analytics.TrackScreen("Game");

            // Any action other than Exit or Play does nothing to the game, but the overlay flag is
            // still cleared below.
            switch (action)
            {
                case PauseOverlayController.Action.Exit:
                    // Finishing with cancelled set to true leads back into OnGameDidFinish through
                    // its cancelled branch.
                    gameController.FinishGame(cancelled: true);
                    break;

                case PauseOverlayController.Action.Play:
                    gameController.ResumeGame(false);
                    break;
            }

            mDisplayedOverlay = false;
        }

        private void OnChanceOverlayActionDidOccur(ChanceOverlayController.Action action)
        {
            Analytics.TrackScreen("Game");

            switch (action)
            {
                case ChanceOverlayController.Action.Skip:
                    // Skipping a chance uses the non-restoring dismissal, then moves on with the
                    // result stored in mGameResult.
                    DismissGameOverTransition(false, () => {
                        ContinueToGameOverScene(mGameConfig, mGameResult);
                    });
                    break;

                case ChanceOverlayController.Action.Chance:
                    // The game is not resumed here. The outcome comes later through
                    // OnRewardedVideoDidReward and OnRewardedVideoDidClose.
                    Singleton<AdsManager>.Instance.ShowRewardedVideo("rewardedvideo_chance");
                    break;
            }

            mDisplayedOverlay = false;
        }

        //------------------------------------------------//
        #endregion
        //------------------------------------------------//

        #region User interaction
        //------------------------------------------------//

        public void OnPauseButtonDidClick()
        {
            // The game is paused before the overlay is created. The overlay's Play action later
            // resumes it without counting as a chance.
            gameController.PauseGame();

            var overlay = Instantiate(pauseOverlayPrefab, canvas.transform);
            overlay.Show();

            mDisplayedOverlay = true;
        }

        //------------------------------------------------//
        #endregion
        //------------------------------------------------//

        #region Advertising
        //------------------------------------------------//

        private void OnRewardedVideoDidReward(string identifier, int amount)
        {
            // The identifier and amount are not checked, so any reward delivered while this scene
            // is enabled grants the chance.
            mHasDeliveredChanceReward = true;
        }

        private void OnRewardedVideoDidClose(bool finished)
        {
            // Only whether a reward arrived before the close event matters; the finished argument
            // is not consulted. For example, if the video is closed early with no reward, the flag
            // stays false and the game-over scene loads.
            bool shouldResume = mHasDeliveredChanceReward;

            // When resuming, the panels slide off and the header, footer and grid fade back to
            // full before ResumeGame(true) runs. That call reaches OnGameDidResume with chance
            // set.
            DismissGameOverTransition(shouldResume, () => {
                if (shouldResume)  {
                    gameController.ResumeGame(true);
                } else {
                    ContinueToGameOverScene(mGameConfig, mGameResult);
                }
            });
        }

        //------------------------------------------------//
        #endregion
        //------------------------------------------------//

        private void RefreshScore(GameResult result, bool animated = false)
        {
            // Modes other than Endless and Mission leave the score display unchanged.
            switch (mGameConfig.Mode)
            {
                case GameConfig.GameMode.Endless: 
                {
                    scoreLabel.SetScore(result.Score, animated);
                    break;
                }
                case GameConfig.GameMode.Mission: 
                {
                    footerGame.RefreshStyle(Footer.Location.GameMission);

                    // Replace the score with the mission progress in the footer
                    var mission = mGameConfig.Metadata[GameConfig.MetadataKey.Mission] as Mission; 
                    // The as-cast yields null when the metadata entry is not a Mission. In that
                    // case, or when MissionManager has no index for it, the footer keeps its
                    // previous text.
                    if (mission != null) 
                    {
                        int total = mission.patterns.Length;
                        // ValidatedPatterns falls back to 0 when the metric is absent, so a new
                        // mission shows 0 of its total.
                        int current = result.GetMetric(GameResult.Metric.ValidatedPatterns, 0);

                        // Get the order index
                        int? index = Singleton<MissionManager>.Instance.GetIndex(mission);
                        if (index != null) 
                        {
                            // For example, index 3 with 2 of 5 patterns validated renders a
                            // smaller "Mission #3" line above "2/5".
                            string scoreText = "<size=70%>Mission #" + index + "</size>\n" 
                                                + current + "/" + total;
                            footerGame.SetText(scoreText);
                        }
                    }
                    break;
                }
            }
        }

        private void ShowPointsWin(GameResult result)
        {
            // Results with no positive points gained show no popup, which leaves any previous
            // popup as it was.
            if (result.PointsWin <= 0) {
                return;
            }

            pointsWinLabel.text = "+" + result.PointsWin;

            // The label starts 20 units below its resting position and rises back to it while
            // fading in.
            mPointsWinLabelRectTransform.anchoredPosition = new Vector3(mPointsWinLabelInitialPos.x, 
                                                                        mPointsWinLabelInitialPos.y - 20, 
                                                                        mPointsWinLabelInitialPos.z);

            float duration = 0.25f;

            LeanTween.moveY(mPointsWinLabelRectTransform, mPointsWinLabelInitialPos.y, duration).setEaseOutExpo().setOnStart(() => {
                pointsWinLabel.gameObject.SetActive(true);
            });
            // The label fades in over 0.25 s and then fades out over another 0.25 s. It stays
            // active afterwards with zero alpha, ready for the next popup.
            LeanTween.value(0, 1.0f, duration).setEaseOutExpo().setOnUpdate((float value) => {
                pointsWinLabel.color = new Color(pointsWinLabel.color.r, 
                                                    pointsWinLabel.color.g, 
                                                    pointsWinLabel.color.b, 
                                                    value);
            }).setOnComplete(() => {
                LeanTween.value(1.0f, 0, duration).setEaseOutExpo().setOnUpdate((float value) => {
                    pointsWinLabel.color = new Color(pointsWinLabel.color.r, 
                                                        pointsWinLabel.color.g, 
                                                        pointsWinLabel.color.b,
                                                         value);
                });
            });
        }

        private void RefreshCountdownBeforeGame(int countdown)
        {
            countdownBeforeGame.text = countdown.ToString();
        }

        private void RefreshCountdown(int countdown, bool animated = false)
        {
            // The animated flag from the controller decides whether the time bar plays its colour
            // animation.
            countdownLabel.SetTime(countdown, colorAnimation: animated);
        }

        //------------------------------------------------//
        #region Navigation
        //------------------------------------------------//

        private void DisplayHome()
        {
            SceneManager.LoadScene("Home");
        }

        //------------------------------------------------//
        #endregion
        //------------------------------------------------//

        //------------------------------------------------//
        #region Input
        //------------------------------------------------//

        private void HandleBackTouchIfNeeded()
        {
            // Unity maps the Android back button to KeyCode.Escape, so either one cancels the game
            // the same way as the pause overlay's Exit.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                gameController.FinishGame(cancelled: true);
            }
        }

        //------------------------------------------------//
        #endregion
        //------------------------------------------------//

        //------------------------------------------------//
        #region UI and Transition
        //------------------------------------------------//

        private void PrepareUI()
        {
            // We need to calculate the header width manually by pushing its
            // width outside the safe area.

            var rectTransform = canvas.transform as RectTransform;
            // Keeps 250 units and adds half of the remaining canvas width. For example, a
            // 1080-wide canvas gives (1080 - 250) / 2 + 250 = 665.
            mHeaderFooterWidth = (rectTransform.sizeDelta.x - 250) / 2 + 250;

            var headerRectTransform = headerGame.transform as RectTransform;
            headerRectTransform.sizeDelta = new Vector2(mHeaderFooterWidth,
                                                        headerRectTransform.sizeDelta.y);

            mHeaderGameOverRectTransform = headerGameOver.transform as RectTransform;
            mFooterGameOverRectTransform = footerGameOver.transform as RectTransform;

            mHeaderGameOverRectTransform.sizeDelta = new Vector2(mHeaderFooterWidth, 
                                                                    mHeaderGameOverRectTransform.sizeDelta.y);
            mFooterGameOverRectTransform.sizeDelta = new Vector2(mHeaderFooterWidth, 
                                                                    mFooterGameOverRectTransform.sizeDelta.y);

            mHeaderGameOverInitialPos = mHeaderGameOverRectTransform.anchoredPosition;
            mFooterGameOverInitialPos = mFooterGameOverRectTransform.anchoredPosition;

            // The game-over header is pushed right and the footer left, each by the panel width.
            // ShowGameOverTransition then slides them in from opposite sides.
            mHeaderGameOverRectTransform.anchoredPosition = new Vector3(mHeaderGameOverInitialPos.x + mHeaderFooterWidth,
                                                                        mHeaderGameOverInitialPos.y, 
                                                                        mHeaderGameOverInitialPos.z);
            mFooterGameOverRectTransform.anchoredPosition = new Vector3(mFooterGameOverInitialPos.x - mHeaderFooterWidth, 
                                                                        mFooterGameOverInitialPos.y, 
                                                                        mFooterGameOverInitialPos.z);

            // The panels stay inactive until their slide-in tween starts, which activates them in
            // its setOnStart callback.
            headerGameOver.SetActive(false);
            footerGameOver.SetActive(false);

            mPointsWinLabelRectTransform = pointsWinLabel.transform as RectTransform;
            // Captured once so every points popup can reset to the same resting position.
            mPointsWinLabelInitialPos = mPointsWinLabelRectTransform.anchoredPosition;

            ShowCountdownBeforeGame();
            ShowHeaderGame();
        }

        private void ShowCountdownBeforeGame()
        {
            // The label grows from zero scale to full size while its alpha goes from 0 to 1 over
            // the same 0.25 s.
            countdownBeforeGame.rectTransform.localScale = Vector3.zero;

            float duration = 0.25f;

            LeanTween.scale(countdownBeforeGame.rectTransform, new Vector3(1.0f, 1.0f), duration);
            LeanTween.value(countdownBeforeGame.gameObject, 0.0f, 1.0f, duration).setOnUpdate((float value) => {
                countdownBeforeGame.color = new Color(  countdownBeforeGame.color.r, 
                                                        countdownBeforeGame.color.g, 
                                                        countdownBeforeGame.color.b, 
                                                        value);
            });
        }

        private void DismissCountdownBeforeGame()
        {
            float duration = 0.25f;

            LeanTween.value(countdownBeforeGame.gameObject, 1.0f, 0.0f, duration).setOnUpdate((float value) => {
                countdownBeforeGame.color = new Color(  countdownBeforeGame.color.r, 
                                                        countdownBeforeGame.color.g, 
                                                        countdownBeforeGame.color.b, 
                                                        value);
            }).setOnComplete(() => {
                // The label is deactivated once the fade-out completes, so it takes no further
                // space or input after the game starts.
                countdownBeforeGame.gameObject.SetActive(false);
            });
        }

        private void ShowHeaderGame()
        {
            // The header's current position is the target. It is moved right by the panel width at
            // zero alpha, then eased back while fading in.
            float targetX = headerGame.transform.localPosition.x;
            headerGame.transform.localPosition = new Vector3(targetX + mHeaderFooterWidth, 
                                                                headerGame.transform.localPosition.y);
                                                      
            // This assumes the header has a CanvasGroup; the game-over transitions also fade it
            // through that component.
            var canvasGroup = headerGame.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0.0f;

            float duration = 0.25f;
            LeanTween.moveLocalX(headerGame, targetX, duration).setEaseOutExpo();
            LeanTween.alphaCanvas(canvasGroup, 1.0f, duration).setEaseOutExpo();
        }

        private void ShowGameOverTransition(bool fadeGrid, System.Action onComplete = null)
        {
            Singleton<SoundManager>.Instance.Play("game_over", 1f);

            float duration = 0.25f;

            // The in-game header and footer fade out while the game-over panels slide in over
            // them.
            LeanTween.alphaCanvas(headerGame.GetComponent<CanvasGroup>(), 0, duration);
            LeanTween.alphaCanvas(footerGame.GetComponent<CanvasGroup>(), 0, duration);

            if (fadeGrid) {
                LeanTween.alphaCanvas(gridView.GetComponent<CanvasGroup>(), 0.5f, duration);
            }

            LeanTween.moveX(mHeaderGameOverRectTransform, mHeaderGameOverInitialPos.x, duration).setEaseOutExpo().setOnStart(() => {
                headerGameOver.SetActive(true);
            });
            // Both slides use the same duration, and only the footer tween's completion runs
            // onComplete.
            LeanTween.moveX(mFooterGameOverRectTransform, mFooterGameOverInitialPos.x, duration).setEaseOutExpo().setOnStart(() => {
                footerGameOver.SetActive(true);
            }).setOnComplete(() => {
                if (onComplete != null) {
                    onComplete();
                }
            });
        }

        private void DismissGameOverTransition(bool restoreLayout, System.Action onComplete = null)
        { 
            float duration = 0.25f;

            // When true, everything returns to the in-game layout and onComplete runs when the
            // grid fade ends. When false, the grid runs its own dismiss animation and onComplete
            // is handed to it.
            if (restoreLayout) {
                LeanTween.moveX(mHeaderGameOverRectTransform, mHeaderGameOverInitialPos.x + mHeaderFooterWidth, duration).setEaseOutExpo();
                LeanTween.moveX(mFooterGameOverRectTransform, mFooterGameOverInitialPos.x - mHeaderFooterWidth, duration).setEaseOutExpo();
                LeanTween.alphaCanvas(headerGame.GetComponent<CanvasGroup>(), 1, duration);
                LeanTween.alphaCanvas(footerGame.GetComponent<CanvasGroup>(), 1, duration);
                LeanTween.alphaCanvas(gridView.GetComponent<CanvasGroup>(), 1, duration).setOnComplete(onComplete);
            } else {
                // The panels leave after a 0.5 s delay, and onComplete is tied to the grid
                // animation rather than to these tweens.
                LeanTween.moveX(mHeaderGameOverRectTransform, mHeaderGameOverInitialPos.x + mHeaderFooterWidth, duration).setDelay(0.5f).setEaseOutExpo();
                LeanTween.moveX(mFooterGameOverRectTransform, mFooterGameOverInitialPos.x - mHeaderFooterWidth, duration).setDelay(0.5f).setEaseOutExpo();
                gridView.DismissWithAnimation(delay: 0.3f, onComplete: onComplete, duration: 0.625f);
            }
        }

        //------------------------------------------------//
        #endregion
        //------------------------------------------------//

        //------------------------------------------------//
        #region Advertising
        //------------------------------------------------//

        private void PrepareAdvertising()
        {
            Singleton<AdsManager>.Instance.HideBanner();
        }

        private void DisplayChanceOverlay() 
        {
            var overlay = Instantiate(chanceOverlayPrefab, canvas.transform);
            // The chance overlay takes the tile colour of the tint selected in the current result.
            overlay.SetTintColor(gameController.GetCurrentResult().SelectedTint.tileColor);
            overlay.Show();

            mDisplayedOverlay = true;
        }

        //------------------------------------------------//
        #endregion
        //------------------------------------------------//

        private void ContinueToHomeScene(GameConfig config, GameResult result)
        {
            // The three Continue methods share the same bookkeeping: they record the played game,
            // send game-over analytics and restore half volume. Only the game-over path forwards
            // the result.
            Singleton<Player>.Instance.TrackPlayedGame(config, result);
            Analytics.TrackGameOver(config, result);

            Singleton<SoundManager>.Instance.SetVolumeBackgroundMusic(0.5f);

            SceneManager.LoadScene("Home");
        }

        private void ContinueToGameOverScene(GameConfig config, GameResult result)
        {
            Singleton<Player>.Instance.TrackPlayedGame(config, result);
            Analytics.TrackGameOver(config, result);

            Singleton<SoundManager>.Instance.SetVolumeBackgroundMusic(0.5f);
            // The result is handed to the bridge before the scene loads, so the GameOver scene can
            // receive it through the GameToGameOver transition.
            Bridge<GameResult>.TransferTo(Transition.GameToGameOver, result);

            SceneManager.LoadScene("GameOver");
        }

        private void ContinueToMissionScene(GameConfig config, GameResult result)
        {
            Singleton<Player>.Instance.TrackPlayedGame(config, result);
            Analytics.TrackGameOver(config, result);

            Singleton<SoundManager>.Instance.SetVolumeBackgroundMusic(0.5f);

            SceneManager.LoadScene("Missions");
        }
    }
}
