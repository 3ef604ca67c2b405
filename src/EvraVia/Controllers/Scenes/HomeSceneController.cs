/*
 * Runs the home menu. Awake records the settings panel's resting position, nudged down on iPhone
 * X. Start plays music, wires the cross-promo view, requests a banner and sets the best score. It
 * then hides the buttons panel and settings panel and animates them in, and only after that may it
 * show a cross-promo interstitial. Each navigation button first runs Dismiss, which animates
 * everything out, and loads its target scene from the completion callback. Settings-bar clicks are
 * routed by index to leaderboards, achievements, sound, vibrate or purchase restore. Mute, vibrate
 * and no-ads events are subscribed only while the controller is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TeltaVio.Utilities;
using EvraVia.Managers;
using EvraVia.Components.UI;
using TeltaVio.Components.UX;
using EvraVia.Appendix;
using App.Managers;
using EvraVia.Controllers.Overlays;

namespace EvraVia.Controllers.Scenes
{
    public class HomeSceneController : MonoBehaviour
    {
        #region Public members

        public Canvas canvas;
        public Footer footer;
        public StartButton startButton;
        public StartButton challengesButton;
        public LogoGridView logoGridView;
        public CrossPromoView crossPromoView;

        public SettingsBarPanel settingsPanel;
        public RectTransform buttonsPanelRect;

        public CrossPromoInterstitialOverlay prefab;

        /// <summary>
        /// Shared duration for every show and dismiss tween, so the parts of the screen move
        /// together.
        /// </summary>
        public float animationDuration;

        #endregion

        #region Private members

        /// <summary>
        /// Resting anchored position of the settings panel. Show slides the panel back to this
        /// point, and Dismiss and PrepareShowAnimation place it one panel-width to the left of it.
        /// </summary>
        private Vector3 mSettingsPanelInitialPos;
        private RectTransform mSettingsPanelRectTransform;

        #endregion

        #region Unity loop

        private void Awake()
        {
            mSettingsPanelRectTransform = settingsPanel.transform as RectTransform;
            // The iPhone X shift is applied before the resting position is captured, so every
            // later animation returns to the shifted spot.
            if (TeltaVio.Utilities.Device.OniPhoneX)
            {
                mSettingsPanelRectTransform.anchoredPosition = new Vector2(
                    mSettingsPanelRectTransform.anchoredPosition.x,
                    mSettingsPanelRectTransform.anchoredPosition.y - 10f
                );
            }
            mSettingsPanelInitialPos = mSettingsPanelRectTransform.anchoredPosition;
        }

        private void Start()
        {
            EvraVia.Appendix.Analytics.TrackScreen("Home");
            
            Singleton<SoundManager>.Instance.PlayBackgroundMusic("background_music", 0.5f);

            PrepareUI();
            PrepareAdvertising();

            // The score is set without animation because the screen is only just appearing.
            RefreshHighscore(false);
            // The panels must be put into their hidden state first, or Show would have nothing to
            // animate from.
            PrepareShowAnimation();
            // The interstitial is checked only after the intro animation completes, so it never
            // opens over a half-shown menu.
            Show(() => {
                DisplayCrossPromotionInterstitialIfNeeded();
            });
        }

        private void Update()
        {
            HandleBackTouchIfNeeded();
        }

        private void OnEnable()
        {
            // These are static events, and removing the handlers in OnDisable stops them from
            // calling into a disabled or destroyed controller.
            SoundManager.OnMuteChanged += OnMuteSettingDidChange;
            Player.OnProductNoAdsActivated += OnProductNoAdsActivated;
            Player.OnVibrateSettingDidChange += OnVibrateSettingDidChange;

            settingsPanel.SetOnButtonDidClickCallback(OnSettingsPanelButtonDidClick);
        }
        private void OnDisable()
        {
            SoundManager.OnMuteChanged -= OnMuteSettingDidChange;
            Player.OnProductNoAdsActivated -= OnProductNoAdsActivated;
            Player.OnVibrateSettingDidChange -= OnVibrateSettingDidChange;

            settingsPanel.RemoveOnButtonDidClickCallback();
        }

        #endregion

        #region User Input

        public void OnPlayButtonDidClick()
        {
            Singleton<SoundManager>.Instance.Play("click", 0.25f);

            // The Game scene loads only once the dismiss animation finishes. The endless config
            // carries no mission (null).
            Dismiss(() => {
                var config = new Models.GameConfig(Models.GameConfig.GameMode.Endless, null);
                Bridge<Models.GameConfig>.TransferTo(Transition.HomeToGame, config);
                SceneManager.LoadScene("Game");   
            });
        }

        public void OnMissionsButtonDidClick()
        {
            Singleton<SoundManager>.Instance.Play("click", 0.25f);

            Dismiss(() => {
                SceneManager.LoadScene("Missions");
            });
        }

        public void OnHelpButtonDidClick()
        {
            Dismiss(() => {
                SceneManager.LoadScene("Tutorial");
            });
        }

        private void OnSettingsPanelButtonDidClick(int index, Button button)
        {
            // The index is the button's position in the settings bar: 0 leaderboard, 1
            // achievements, 2 sound, 3 vibrate, 4 restore purchases. Any other index is ignored.
            switch(index)
            {
                // Top scores
                case 0:
                    Singleton<SocialManager>.Instance.ShowHighscoresLeaderboard();
                    break;

                // Achievements
                case 1:
                    Singleton<SocialManager>.Instance.ShowAchievements();
                    break;

                // Sound
                case 2:
                    Singleton<SoundManager>.Instance.Play("click", 0.25f);
                    // The click sound is played before muting, so the user still hears feedback
                    // when turning sound off.
                    Singleton<SoundManager>.Instance.ToggleMute(true, 0.5f);
                    break;

                // Vibrate
                case 3:
                    Singleton<Player>.Instance.ToggleVibrate();
                    break;

                // Restore Purchases
                case 4:
                    // A loader stays up while the store restore runs. On success a two-second
                    // success notice is shown; otherwise the loader is simply dismissed and no
                    // message appears.
                    AppHelpers.DisplayLoader(Localizer.String("ntf.restore.processing"), true);
                    Singleton<TeltaVio.Monetization.StoreManager>.Instance.RestoreTransactions((restored) => {
                        if (restored)
                            AppHelpers.NotifySuccess(Localizer.String("ntf.restore.succeed"), true, 2f);
                        else
                            FeedbackHUD.Instance.DismissLoader();
                    });
                    break;
            }
        }

        private void OnMuteSettingDidChange(bool mute)
        {
            AppHelpers.NotifyInfo(Localizer.String(mute ? "ntf.sound.disabled" : "ntf.sound.enabled"), true, 1f);
        }

        private void OnProductNoAdsActivated()
        {
            // Buying no-ads can change whether the cross-promo view should appear, so its
            // visibility is re-evaluated.
            RefreshCrossPromotion();
        }

        private void OnVibrateSettingDidChange(bool enabled)
        {
            AppHelpers.NotifyInfo(Localizer.String(enabled ? "ntf.vibrate.enabled" : "ntf.vibrate.disabled"), true, 1f);
        }

        #endregion

        #region Animations

        private void PrepareShowAnimation()
        {
            // The buttons panel starts at zero scale and grows to full size in Show.
            buttonsPanelRect.localScale = Vector3.zero;
            mSettingsPanelRectTransform.anchoredPosition = new Vector3(mSettingsPanelInitialPos.x - mSettingsPanelRectTransform.sizeDelta.x, mSettingsPanelInitialPos.y, mSettingsPanelInitialPos.z);
        }

        private void Show(Action onComplete = null)
        {
            // Any running tweens on these two transforms are cancelled first, so a show started
            // during a dismiss, or the other way round, doesn't fight an older tween.
            LeanTween.cancel(buttonsPanelRect);
            LeanTween.cancel(mSettingsPanelRectTransform);

            startButton.Show();
            challengesButton.Show();
            logoGridView.Show(animationDuration);
            LeanTween.scale(buttonsPanelRect, Vector3.one, animationDuration);

            // The completion callback is tied only to the settings panel tween, and all tweens
            // share the same duration.
            LeanTween.moveX(mSettingsPanelRectTransform, mSettingsPanelInitialPos.x, animationDuration).setEaseOutBack().setOnComplete(delegate {
                if (onComplete != null)
                    onComplete();
            });
        }

        private void Dismiss(Action onComplete = null)
        {
            LeanTween.cancel(buttonsPanelRect);
            LeanTween.cancel(mSettingsPanelRectTransform);

            footer.Dismiss();
            startButton.Dismiss();
            challengesButton.Dismiss();
            logoGridView.Dismiss(animationDuration);
            LeanTween.scale(buttonsPanelRect, Vector3.zero, animationDuration);

            // This slides the panel one full width left of its resting x. With a resting x of 0
            // and a 200-wide panel, it ends at -200, the same place PrepareShowAnimation puts it.
            LeanTween.moveX(mSettingsPanelRectTransform, mSettingsPanelInitialPos.x - mSettingsPanelRectTransform.sizeDelta.x, animationDuration).setEaseOutBack().setOnComplete(delegate {
                if (onComplete != null)
                    onComplete();
            });
        }

        #endregion

        #region Private

        /// <summary>
        /// Exits the app if back button key is pressed on Android devices.
        /// </summary>
        private void HandleBackTouchIfNeeded()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // On Home, Escape (the Android back key) quits the app rather than going to
                // another scene.
                Application.Quit();
            }
        }

        #endregion

        #region Cross-promo

        private void PrepareUI()
        {
            // The click handler is set before the visibility refresh. Later refreshes after a
            // no-ads purchase only toggle the view and leave the handler alone.
            crossPromoView.SetOnUserDidClick(() => {
                Singleton<CrossPromotionManager>.Instance.DisplayStorePage();
            });
            RefreshCrossPromotion();
        }

        private void PrepareAdvertising()
        {
            Singleton<AdsManager>.Instance.ShowBanner("banner_home", true);
        }

        private void RefreshHighscore(bool animated)
        {
            footer.SetScore(Singleton<Player>.Instance.GetBestScore(), animated, null);
        }

        private void RefreshCrossPromotion()
        {
            var display = Singleton<CrossPromotionManager>.Instance.ShouldDisplayCrossPromotionView();
            // Deactivating the view's GameObject hides it and stops any clicks on it.
            crossPromoView.gameObject.SetActive(display);
        }

        private void DisplayCrossPromotionInterstitialIfNeeded()
        {
            var should = Singleton<CrossPromotionManager>.Instance.ShouldDisplayCrossPromotionInterstitial();
            if (!should)
            {
                return;
            }

            // Displaying the Cross-promo Interstitial
            var display = Instantiate(prefab, canvas.transform);
            display.Show(null, (action) => {
                // The session flag is set whatever the user chose, so the interstitial counts as
                // shown even if dismissed. Only the Play action opens the store page.
                Singleton<CrossPromotionManager>.Instance.HasAlreadyDisplayedInterstitialDuringSession = true;

                switch (action)
                {
                    case CrossPromoInterstitialOverlay.Action.Play:
                        Singleton<CrossPromotionManager>.Instance.DisplayStorePage();
                        break;
                }
            });
        }

        #endregion
    }
}
