/*
 * Drives a slide-out settings bar in which a toggle button swaps a group of always-visible bars
 * for a group of option bars. Each bar slides horizontally by its own width with LeanTween, and
 * the bars are staggered by 0.1 s. Start hides the other platform's options, shows the vibrate
 * option only when vibration is available and snaps the bar shut. OnEnable wires every option
 * button to report a running index to one external callback. mExpanded flips as soon as an
 * animation starts, and an optional Invoke timer collapses the bar after a delay; each expand and
 * each option click restarts that timer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EvraVia.Components.UI
{
    public class SettingsBarPanel : MonoBehaviour
    {
        public Button settingsButton;

        public SettingsOption[] options;

        public SettingsOption[] androidOnlyOptions;

        public SettingsOption[] iOSOnlyOptions;

        public SettingsOption[] alwaysVisibleOptions;

        public SettingsOption vibrateOption;

        public SettingsOption restoreOption;

        public float animationDuration;

        public bool automaticDismiss;

        [Range(0.0f, 60.0f)] public float delayBeforeAutomaticDismiss;

        private bool mExpanded;

        /// <summary>
        /// Only one callback is held, so setting a new one replaces the old one. While it is null,
        /// option clicks only restart the dismiss timer.
        /// </summary>
        private Action<int, Button> mOnButtonDidClick { get; set; }

        private void Start()
        {
            // Every platform except the iPhone player, including Android and the editor, hides the
            // iOS-only options.
            var otherPlatformOptions = Application.platform == RuntimePlatform.IPhonePlayer ? androidOnlyOptions : iOSOnlyOptions;
            for (var i = 0; i < otherPlatformOptions.Length; i += 1)
            {
                var option = otherPlatformOptions[i];
                option.gameObject.SetActive(false);
            }

            vibrateOption.gameObject.SetActive(Vibration.IsAvailable());

            // The option bars are placed off-screen without animation, so the panel starts
            // collapsed.
            Dismiss(false);
        }

        private void OnEnable()
        {
            settingsButton.onClick.AddListener(OnSettingsButtonDidClick);

            // Always-visible buttons take the first indices and options continue after them. With
            // 2 always-visible bars and 3 options, the options report 2, 3 and 4.
            var barIndex = 0;
            for (var i = 0; i < alwaysVisibleOptions.Length; i += 1)
            {
                // A fresh copy is made on each pass so that each lambda captures its own index
                // rather than the changing barIndex.
                var index = barIndex;
                var buttonInOption = alwaysVisibleOptions[i].RawButton;
                buttonInOption.onClick.AddListener(() => OnOptionButtonDidClick(index, buttonInOption));
                barIndex += 1;
            }

            for (var i = 0; i < options.Length; i += 1)
            {
                var index = barIndex;
                var buttonInOption = options[i].RawButton;
                buttonInOption.onClick.AddListener(() => OnOptionButtonDidClick(index, buttonInOption));
                barIndex += 1;
            }
        }

        private void OnDisable()
        {
            settingsButton.onClick.RemoveListener(OnSettingsButtonDidClick);

            // The lambdas added in OnEnable are not stored, so they can only be removed with
            // RemoveAllListeners. That call drops every runtime listener on these buttons.
            for (var i = 0; i < alwaysVisibleOptions.Length; i += 1)
            {
                var optionButton = alwaysVisibleOptions[i].RawButton;
                optionButton.onClick.RemoveAllListeners();
            }

            for (var i = 0; i < options.Length; i += 1)
            {
                var optionButton = options[i].RawButton;
                optionButton.onClick.RemoveAllListeners();
            }
        }

        public void SetOnButtonDidClickCallback(Action<int, Button> action)
        {
            mOnButtonDidClick = action;
        }

        public void RemoveOnButtonDidClickCallback()
        {
            mOnButtonDidClick = null;
        }

        public void Toggle(bool animated = true)
        {
            // The choice depends on mExpanded, which changes when an animation starts. A second
            // tap mid-animation therefore reverses at once, and LeanTween.cancel on each bar stops
            // the earlier tween.
            if (mExpanded)
                Dismiss(animated);
            else
                Expand(animated);
        }

        public void Expand(bool animated = true)
        {
            if (animated)
            {
                var delay = 0.0f;
                // The always-visible bars leave in reverse order, each 0.1 s after the previous
                // one. With 3 bars the last starts at 0, the middle at 0.1 and the first at 0.2.
                for (var i = alwaysVisibleOptions.Length - 1; i >= 0; i -= 1)
                {
                    var barGo = alwaysVisibleOptions[i].gameObject;
                    var bar = alwaysVisibleOptions[i].barButton;
                    var rt = bar.transform as RectTransform;
                    // Sliding to minus the bar's own width moves it fully left, so a 120-wide bar
                    // ends at x = -120.
                    var targetOffset = new Vector2(-rt.sizeDelta.x, rt.anchoredPosition.y);
                    LeanTween.cancel(bar.gameObject);
                    LeanTween.value(bar.gameObject, rt.anchoredPosition, targetOffset, animationDuration)
                        .setOnUpdate(value => { rt.anchoredPosition = value; }).setEaseInOutBack()
                        .setDelay(delay)
                        .setOnComplete(() => { barGo.gameObject.SetActive(false); });
                    delay += 0.1f;
                }

                // The options wait until the last outgoing bar has finished. With 2 bars and a
                // duration of 0.3, the bars start at 0 and 0.1, the delay becomes 0.2 + 0.3 = 0.5,
                // and the options start at 0.5, 0.6 and so on.
                delay += animationDuration;
                for (var i = 0; i < options.Length; i += 1)
                {
                    var bar = options[i].barButton;
                    var rt = bar.transform as RectTransform;
                    var targetOffset = new Vector2(0, rt.anchoredPosition.y);
                    LeanTween.cancel(bar.gameObject);
                    LeanTween.value(bar.gameObject, rt.anchoredPosition, targetOffset, animationDuration)
                        .setOnUpdate(value => { rt.anchoredPosition = value; }).setEaseInOutBack().setDelay(delay);
                    delay += 0.1f;
                }
            }
            else
            {
                // Without animation only the option bars are moved to x = 0; the always-visible
                // bars keep their state.
                for (var i = 0; i < options.Length; i += 1)
                {
                    var bar = options[i].barButton;
                    var rt = bar.transform as RectTransform;
                    rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);
                }
            }

            mExpanded = true;

            if (automaticDismiss)
            {
                // Cancelling first keeps repeated expands from queueing several dismisses. Invoke
                // works by method name, so renaming AutomaticDismiss would break this without any
                // compiler error.
                CancelInvoke("AutomaticDismiss");
                Invoke("AutomaticDismiss", delayBeforeAutomaticDismiss);
            }
        }

        public void Dismiss(bool animated = true)
        {
            // Cancelling here stops a pending timer from dismissing a second time after a manual
            // dismiss.
            CancelInvoke("AutomaticDismiss");

            if (animated)
            {
                var delay = 0.0f;
                // This mirrors Expand: the options leave last-first, then the always-visible bars
                // return in order after the extra animationDuration.
                for (var i = options.Length - 1; i >= 0; i -= 1)
                {
                    var bar = options[i].barButton;
                    var rt = bar.transform as RectTransform;
                    var targetOffset = new Vector2(-rt.sizeDelta.x, rt.anchoredPosition.y);
                    LeanTween.cancel(bar.gameObject);
                    LeanTween.value(bar.gameObject, rt.anchoredPosition, targetOffset, animationDuration)
                        .setOnUpdate(value => { rt.anchoredPosition = value; }).setEaseInOutBack().setDelay(delay);
                    delay += 0.1f;
                }

                delay += animationDuration;
                for (var i = 0; i < alwaysVisibleOptions.Length; i += 1)
                {
                    var barGo = alwaysVisibleOptions[i].gameObject;
                    var bar = alwaysVisibleOptions[i].barButton;
                    var rt = bar.transform as RectTransform;
                    var targetOffset = new Vector2(0, rt.anchoredPosition.y);
                    LeanTween.cancel(bar.gameObject);
                    LeanTween.value(bar.gameObject, rt.anchoredPosition, targetOffset, animationDuration)
                        .setOnUpdate(value => { rt.anchoredPosition = value; }).setEaseInOutBack().setDelay(delay)
                        .setOnStart(() => { barGo.gameObject.SetActive(true); });
                    delay += 0.1f;
                }
            }
            else
            {
                for (var i = 0; i < options.Length; i += 1)
                {
                    var bar = options[i].barButton;
                    var rt = bar.transform as RectTransform;
                    rt.anchoredPosition = new Vector2(-rt.sizeDelta.x, rt.anchoredPosition.y);
                }
            }

            mExpanded = false;
        }

        private void OnSettingsButtonDidClick()
        {
            Toggle();
        }

        private void OnOptionButtonDidClick(int index, Button button)
        {
            // Any option click restarts the auto-dismiss countdown, so the bar stays open while it
            // is being used.
            if (automaticDismiss)
            {
                CancelInvoke("AutomaticDismiss");
                Invoke("AutomaticDismiss", delayBeforeAutomaticDismiss);
            }

            if (mOnButtonDidClick == null) return;
            mOnButtonDidClick.Invoke(index, button);
        }

        private void AutomaticDismiss()
        {
            Dismiss();
        }
    }
}
