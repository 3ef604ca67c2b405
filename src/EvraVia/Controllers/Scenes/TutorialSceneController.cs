/*
 * Hosts the tutorial scene. Awake captures the header and home button resting positions. Start
 * sizes the header from the canvas width, moves both elements off screen and asks the tutorial
 * controller to prepare. When that controller reports it is ready, the grid and header animate in
 * and the tutorial starts. Its step, countdown and finish events are forwarded to analytics and
 * the time bar. Finishing dismisses the screen and loads Home if the tutorial was cancelled, or an
 * endless game if it was not. The event handlers are subscribed only while the controller is
 * enabled.
 */
using System;
using EvraVia.Appendix;
using UnityEngine;
using UnityEngine.UI;
using EvraVia.Components.UI;
using UnityEngine.SceneManagement;
using EvraVia.Components;
using TeltaVio.Utilities;
using EvraVia.Managers;
using EvraVia.Controllers.Overlays;

namespace EvraVia.Controllers.Scenes
{
    public class TutorialSceneController : MonoBehaviour
    {
        #region Public members

        public Canvas canvas;
        public GridView gridView;
        public Footer footerView;
        public BarButton homeButton;
        public GameObject headerView;
        public TeltaVio.Components.UI.TimeBar countdownLabel;
        public TutorialController tutorialController;

        public float animationDuration;

        #endregion

        #region Private members

        /// <summary>
        /// Header width and its off-screen offset, both computed in PrepareUI and reused by
        /// Dismiss.
        /// </summary>
        private float mHeaderFooterWidth;

        private Vector3 mHeaderInitialPos;
        private Vector3 mHomeButtonInitialPos;

        private RectTransform mHeaderRectTransform;
        private RectTransform mHomeButtonRectTransform;

        #endregion

        #region Unity loop

        private void Awake()
        {
            mHeaderRectTransform = headerView.transform as RectTransform;
            mHomeButtonRectTransform = homeButton.transform as RectTransform;

            // anchors adjustment for iPhone X
            if (TeltaVio.Utilities.Device.OniPhoneX)
            {
                // The home button is shifted before its resting position is stored, so the
                // slide-in in OnTutorialReadyToStart lands on the shifted spot.
                mHomeButtonRectTransform.anchoredPosition = new Vector2(
                    mHomeButtonRectTransform.anchoredPosition.x,
                    mHomeButtonRectTransform.anchoredPosition.y - 10f
                );
            }

            mHeaderInitialPos = mHeaderRectTransform.anchoredPosition;
            mHomeButtonInitialPos = mHomeButtonRectTransform.anchoredPosition;
        }

        private void Start()
        {
            // PrepareUI must run before PrepareTutorial. It computes mHeaderFooterWidth and hides
            // the header and home button before anything can trigger Show.
            PrepareUI();

            tutorialController.PrepareTutorial();

            EvraVia.Appendix.Analytics.TrackScreen("Tutorial");

            // Any banner left from an earlier scene is hidden while the tutorial plays.
            Singleton<AdsManager>.Instance.HideBanner();

            Singleton<SoundManager>.Instance.PlayBackgroundMusic("background_music", 0.5f);
        }

        private void Update()
        {
            HandleBackTouchIfNeeded();
        }

        private void OnEnable()
        {
            // The events are static, and removing the handlers in OnDisable stops a destroyed
            // scene controller from receiving them.
            TutorialController.OnTutorialReadyToStart += OnTutorialReadyToStart;
            TutorialController.OnTutorialDidStart += OnTutorialDidStart;
            TutorialController.OnTutorialDidPassStep += OnTutorialDidPassStep;
            TutorialController.OnTutorialDidFinish += OnTutorialDidFinish;
            TutorialController.OnCountdownDidChange += OnCountdownDidChange;
        }

        private void OnDisable()
        {
            TutorialController.OnTutorialReadyToStart -= OnTutorialReadyToStart;
            TutorialController.OnTutorialDidStart -= OnTutorialDidStart;
            TutorialController.OnTutorialDidPassStep -= OnTutorialDidPassStep;
            TutorialController.OnTutorialDidFinish -= OnTutorialDidFinish;
            TutorialController.OnCountdownDidChange -= OnCountdownDidChange;
        }

        #endregion

        #region Custom events

        private void OnTutorialReadyToStart()
        {
            Show(() => {
                // The tutorial itself starts only after the header has slid into place.
                tutorialController.StartTutorial();

                // The `home button` slides in only once the user has entirely seen the tutorial.
                if (Singleton<Player>.Instance.TutorialSeen)
                {
                    // The button was activated in PrepareUI only when TutorialSeen was already
                    // true, so first-time players never get a way out.
                    LeanTween.moveX(mHomeButtonRectTransform, mHomeButtonInitialPos.x, animationDuration).setEaseOutBack();
                }
            });
        }

        private void OnTutorialDidStart()
        {
            EvraVia.Appendix.Analytics.TrackTutorialStart();
        }

        private void OnTutorialDidPassStep(int step)
        {
            EvraVia.Appendix.Analytics.TrackTutorialStep(step);
        }

        private void OnTutorialDidFinish(bool cancelled)
        {
            EvraVia.Appendix.Analytics.TrackTutorialFinish(cancelled);

            // The tutorial was entirely seen by the user.
            if (!cancelled)
            {
                // We want to display the tutorial only once per installation.
                Singleton<Player>.Instance.TutorialSeen = true;
            }

            Dismiss(() => {
                // Back home
                if (cancelled)
                {
                    DisplayHome();
                }

                // Endless game
                else
                {
                    // A completed tutorial goes straight into an endless game with no mission,
                    // through the same bridge transition the Home scene uses.
                    var config = new Models.GameConfig(Models.GameConfig.GameMode.Endless, null);
                    Bridge<Models.GameConfig>.TransferTo(Transition.HomeToGame, config);
                    SceneManager.LoadScene("Game");
                }
            });
        }

        private void OnCountdownDidChange(int time, bool animated)
        {
            RefreshCountdown(time, animated);
        }

        #endregion

        #region User Input

        public void OnHomeButtonDidClick()
        {
            // The tutorial is cancelled before the dismiss animation starts, so it stops while the
            // screen slides out and Home loads from the callback.
            tutorialController.FinishTutorial(cancelled: true);

            Dismiss(() => {
                DisplayHome();
            });
        }

        #endregion

        #region Animations

        private void Show(Action onComplete = null)
        {
            LeanTween.cancel(mHeaderRectTransform);
            LeanTween.cancel(mHomeButtonRectTransform);

            gridView.DisplayWithAnimation(animationDuration);
            // Only the header tween reports completion. The home button is slid in separately by
            // the caller when it is allowed.
            LeanTween.moveX(mHeaderRectTransform, mHeaderInitialPos.x, animationDuration).setEaseOutBack().setOnComplete(delegate {
                if (onComplete != null)
                    onComplete();
            });
        }

        private void Dismiss(Action onComplete = null)
        {
            LeanTween.cancel(mHeaderRectTransform);
            LeanTween.cancel(mHomeButtonRectTransform);

            footerView.Dismiss();
            gridView.DismissWithAnimation(animationDuration, null, 0f);
            
            // The home button returns one own width left of its resting x, the same hidden spot
            // PrepareUI gives it.
            LeanTween.moveX(mHomeButtonRectTransform, mHomeButtonInitialPos.x - mHomeButtonRectTransform.sizeDelta.x, animationDuration).setEaseOutBack();
            // The header slides right by mHeaderFooterWidth, back to where PrepareUI first placed
            // it. The completion callback hangs on this tween, which has the same duration as the
            // others.
            LeanTween.moveX(mHeaderRectTransform, mHeaderInitialPos.x + mHeaderFooterWidth, animationDuration).setEaseOutBack().setOnComplete(delegate {
                if (onComplete != null)
                    onComplete();
            });
        }

        #endregion

        #region Private

        /// <summary>
        /// Cancels the tutorial if the back button is pressed on Android devices.
        /// </summary>
        private void HandleBackTouchIfNeeded()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // This only cancels the tutorial; unlike the home button, it does not run Dismiss
                // or load a scene here.
                tutorialController.FinishTutorial(cancelled: true);
            }
        }

        /// <summary>
        /// Sets up UI with current data.
        /// </summary>
        private void PrepareUI()
        {
            // Compute `headerFooterWidth` depending on current screen density.
            var canvasRect = canvas.transform as RectTransform;
            // A 250-unit base plus half of whatever canvas width lies beyond it. A 750-wide canvas
            // gives (750 - 250) / 2 + 250 = 500; a canvas exactly 250 wide gives 250.
            mHeaderFooterWidth = (canvasRect.sizeDelta.x - 250f) / 2f + 250f;

            // Sets the width of the header.
            var headerRectTransform = (headerView.transform as RectTransform);
            headerRectTransform.sizeDelta = new Vector2(mHeaderFooterWidth, headerRectTransform.sizeDelta.y);

            // Positions the views
            mHeaderRectTransform.anchoredPosition = new Vector3(mHeaderInitialPos.x + mHeaderFooterWidth, mHeaderInitialPos.y, mHeaderInitialPos.z);
            mHomeButtonRectTransform.anchoredPosition = new Vector3(mHomeButtonInitialPos.x - mHomeButtonRectTransform.sizeDelta.x, mHomeButtonInitialPos.y, mHomeButtonInitialPos.z);
            // The home button is active only for players who have already seen the whole tutorial;
            // otherwise it stays hidden for the whole scene.
            homeButton.gameObject.SetActive(Singleton<Player>.Instance.TutorialSeen);
        }

        private void RefreshCountdown(int countdown, bool animated)
        {
            // The time and the animate flag are passed straight through from the tutorial
            // controller's countdown event.
            countdownLabel.SetTime(countdown, animated);
        }

        private void DisplayHome()
        {
            SceneManager.LoadScene("Home");
        }

        #endregion
    }
}
