/*
 * Runs a four-step interactive tutorial in which the player copies a pattern grid by touching
 * tiles on their own grid. PrepareTutorial must run first: it tints both grids, locks input, shows
 * the step 1 text and raises the ready event. StartTutorial then shows step 1, and each later step
 * is reached through the next button or, in step 1, through a tile touch. A touch updates the
 * player grid model and view at once, then 0.2 seconds later compares it with the pattern to
 * decide the next button's state. Step 4 adds a 20-second countdown reported through a static
 * event, and FinishTutorial stops timers, pending rotations and highlights before announcing the
 * end.
 */
using EvraVia.Components.UI;
using EvraVia.Models;
using System;
using System.Collections.Generic;
using TeltaVio.Utilities;
using TeltaVio.Components.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EvraVia.Controllers
{
    public class TutorialController : MonoBehaviour
    {
        // INSPECTOR
        public TintBundle tintBundle;

        public GridView playerGridView;
        public GridView patternGridView;
        public Footer footerView;
        public SquareButton nextButton;
        public Image playerArrowView;
        public Image patternArrowView;

        public HighlightBox highlightBoxPrefab;

        // EVENTS
        public delegate void VoidEvent();

        /// <summary>
        /// These events are static, so listeners need no reference to the controller; each raise
        /// checks for null because the event has no invocation list when nobody subscribes.
        /// </summary>
        public static event VoidEvent OnTutorialReadyToStart;
        public static event VoidEvent OnTutorialDidStart;

        public delegate void IntEvent(int index);

        /// <summary>
        /// Receives the number of the step being left, raised before mStepIndex advances; finishing
        /// from step 4 goes through FinishTutorial, so step 4 itself is never reported here.
        /// </summary>
        public static event IntEvent OnTutorialDidPassStep;
        public delegate void BoolEvent(bool cancelled);

        public static event BoolEvent OnTutorialDidFinish;
        /// <summary>
        /// PrepareTutorial sends the full time unanimated, while countdown ticks use the default
        /// animated value.
        /// </summary>
        public delegate void CountDownEvent(int time, bool animated = true);

        public static event CountDownEvent OnCountdownDidChange;

        // CONSTANTS
        private const float COUNTDOWN_STEP_TIME = 1;

        // VARIABLES
        private int mStepIndex = 0;
        /// <summary>
        /// Read once in Start, so a vibration setting changed later does not affect this tutorial
        /// run.
        /// </summary>
        private bool mShouldVibrate = false;

        private PlayerGrid mPlayerGrid;
        private PatternGrid mPatternGrid;
        /// <summary>
        /// Each DisplayNextPattern call consumes one pattern from this sequencer, in steps 1, 3 and
        /// 4.
        /// </summary>
        private Sequencer<Pattern, GameContext> mSequencer;

        private float mInitialTime;
        private float mRemainingTime;
        /// <summary>
        /// Used both as the InvokeRepeating interval and as the amount taken off per tick, so
        /// seconds and ticks stay in step.
        /// </summary>
        private float mCountdownTimeStep = COUNTDOWN_STEP_TIME;

        private List<HighlightBox> mHighlightBoxes;

        public TimeBar timeBar;
        public TextMeshProUGUI pointsWinLabel;

        // UNITY CALLS
        private void Awake()
        {
            // Capacity of two matches the largest highlight set, the two arrows highlighted in
            // step 3.
            mHighlightBoxes = new List<HighlightBox>(2);
        }

        private void Start()
        {
            mPlayerGrid = new PlayerGrid();
            mPatternGrid = new PatternGrid();
            mSequencer = new TutorialSequencer();

            mShouldVibrate = Singleton<Player>.Instance.VibrateOn;
        }

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps the handler attached only
            // while this component is enabled.
            playerGridView.OnTileHasBeenTouched += OnTileHasBeenTouched;
        }

        private void OnDisable()
        {
            playerGridView.OnTileHasBeenTouched -= OnTileHasBeenTouched;
        }

        // HANDLERS
        public void PrepareTutorial()
        {
            // The int overload of Random.Range excludes the upper bound, so any result is a valid
            // index; tints must be non-empty for the lookup to succeed.
            var tintIndex = UnityEngine.Random.Range(0, tintBundle.tints.Length);
            var tint = tintBundle.tints[tintIndex];

            playerGridView.Setup(tint);
            patternGridView.Setup(tint);
            pointsWinLabel.color = tint.tileColor;

            PrepareUI();

            // Both grids start locked; step 1 later re-enables only the player grid.
            patternGridView.ToggleUserInteraction(false);
            ToggleUserInteraction(false);

            // Shows the full 20 seconds without animation so the time bar looks ready before step
            // 4 starts counting.
            if (OnCountdownDidChange != null)
                OnCountdownDidChange(20, false);

            if (OnTutorialReadyToStart != null)
                OnTutorialReadyToStart();
        }

        public void StartTutorial()
        {
            DisplayNextTutorialStep();

            if (OnTutorialDidStart != null)
                OnTutorialDidStart();
        }

        public void DisplayNextTutorialStep()
        {
            // The guard skips the event on the first call, when no step has yet been passed.
            if (mStepIndex > 0 && OnTutorialDidPassStep != null)
                OnTutorialDidPassStep(mStepIndex);

            // Incrementing before the switch makes the first call show step 1; any index above 4
            // matches no case and clears the footer text.
            ++mStepIndex;

            var text = string.Empty;

            switch (mStepIndex)
            {
                case 1:
                    {
                        DisplayNextPattern();

                        text = $"{Localizer.String("tutorial.step.1.first")}\n<size=200%>{Localizer.String("tutorial.step.1.second")}";

                        // Step 1 highlights the pattern and enables the next button at once, and a
                        // tile touch also advances.
                        HighlightTargets(new[] { patternGridView.transform }, new HighlightBox.Inset(10f, 10f, 10f, 10f), 0.08f);
                        
                        nextButton.SetText(Localizer.String("btn.next"));
                        nextButton.Interactable = true;
                        nextButton.ToggleHighlight(true);

                        ToggleUserInteraction(true);

                        break;
                    }

                case 2:
                    {
                        // No new pattern is requested here, so step 2 keeps the same pattern and
                        // the player grid state left from step 1.
                        text = $"{Localizer.String("tutorial.step.2.first")}\n<size=200%>{Localizer.String("tutorial.step.2.second")}";

                        HighlightTargets(new[] { playerGridView.transform }, new HighlightBox.Inset(-20f, -20f, -5f, -5f), 0.08f);

                        nextButton.SetText(Localizer.String("btn.next"));
                        nextButton.Interactable = false;
                        nextButton.ToggleHighlight(false);

                        ToggleUserInteraction(true);

                        break;
                    }

                case 3:
                    {
                        DisplayNextPattern();

                        text = $"{Localizer.String("tutorial.step.3.first")}\n<size=200%>{Localizer.String("tutorial.step.3.second")}";

                        HighlightTargets(new[] { playerArrowView.transform }, new HighlightBox.Inset(10f, 10f, 10f, 10f), 0.05f);

                        nextButton.SetText(Localizer.String("btn.next"));
                        nextButton.Interactable = false;
                        nextButton.ToggleHighlight(false);

                        ToggleUserInteraction(true);

                        // Invoke finds the method by name, so this string must match
                        // RotatePatternForStep3 exactly.
                        Invoke("RotatePatternForStep3", 1f);

                        break;
                    }

                case 4:
                    {
                        DisplayNextPattern();

                        text = $"{Localizer.String("tutorial.step.4.first")}\n<size=200%>{Localizer.String("tutorial.step.4.second")}";

                        HighlightTargets(new[] { timeBar.transform }, new HighlightBox.Inset(10f, -22f, -10f, -10f), 0.08f);

                        nextButton.SetText(Localizer.String("btn.start"));
                        nextButton.Interactable = false;
                        nextButton.ToggleHighlight(false);

                        ToggleUserInteraction(true);

                        // Clears the view rotation left by step 3 before step 4 schedules its own
                        // turn five seconds later.
                        ResetRotation();
                        Invoke("RotatePatternForStep4", 5f);

                        // The countdown only clamps at zero; running out of time does not end the
                        // tutorial by itself.
                        StartCountdown();

                        break;
                    }
            }

            footerView.SetText(text);
        }

        public void FinishTutorial(bool cancelled)
        {
            ToggleUserInteraction(false);
            StopCountdown();
            // Pending rotations are cancelled so they cannot fire on the grid after the tutorial
            // has ended.
            CancelInvoke("RotatePatternForStep3");
            CancelInvoke("RotatePatternForStep4");
            RemoveHighlightedTargets();

            if (OnTutorialDidFinish != null)
                OnTutorialDidFinish(cancelled);
        }

        public void OnNextButtonDidClick()
        {
            switch (mStepIndex)
            {
                case 1:
                case 2:
                case 3: DisplayNextTutorialStep(); break;
                // In step 4 the button reads start and ends the tutorial as completed rather than
                // cancelled.
                case 4: FinishTutorial(false); break;
            }
        }

        // LISTENERS
        private void OnTileHasBeenTouched(int x, int y)
        {
            if (mShouldVibrate)
            {
                TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Light);
            }

            Singleton<SoundManager>.Instance.Play("tile_touched", 0.75f);

            // The model is updated and redrawn immediately, while the match check waits 0.2
            // seconds; several quick touches each schedule their own check.
            mPlayerGrid.OnTouched(x, y);

            playerGridView.Refresh(mPlayerGrid);
            Invoke("HandleTouchedTile", 0.2f);
        }

        // COUNTDOWN
        private void StartCountdown()
        {
            // Cancelling first keeps repeated starts from stacking several repeating ticks.
            CancelInvoke("OnTick");

            mInitialTime = 20f;
            mRemainingTime = mInitialTime;
            mCountdownTimeStep = COUNTDOWN_STEP_TIME;

            InvokeRepeating("OnTick", COUNTDOWN_STEP_TIME, mCountdownTimeStep);
        }

        private void OnTick()
        {
            // Starting from 20 with a step of 1, twenty ticks reach 0; later ticks stay clamped at
            // 0 and keep reporting it.
            mRemainingTime -= mCountdownTimeStep;

            if (mRemainingTime <= 0f)
                mRemainingTime = 0f;

            RefreshCountdown();
        }

        private void StopCountdown()
        {
            CancelInvoke("OnTick");

            mRemainingTime = 0f;
        }

        private void RefreshCountdown()
        {
            if (OnCountdownDidChange != null)
                OnCountdownDidChange((int)mRemainingTime, true);
        }

        // UI
        private void DisplayNextPattern()
        {
            var pattern = mSequencer.RequestNextEntity();

            mPatternGrid.SetGrid(pattern);
            // Each new pattern starts from a cleared player grid so earlier touches cannot count
            // toward it.
            mPlayerGrid.Reset();

            playerGridView.Refresh(mPlayerGrid);
            patternGridView.Refresh(mPatternGrid);
        }

        private void RemoveHighlightedTargets()
        {
            for (var i = 0; i < mHighlightBoxes.Count; ++i)
            {
                // Destroys the whole game object of each box, then clears the list so the next
                // highlight starts empty.
                Destroy(mHighlightBoxes[i].gameObject);
            }

            mHighlightBoxes.Clear();
        }

        /// <summary>
        /// Replaces any current highlights, so only the latest targets stay outlined.
        /// </summary>
        private void HighlightTargets(Transform[] targets, HighlightBox.Inset insets, float thickness = 0.08f)
        {
            RemoveHighlightedTargets();

            for (var i = 0; i < targets.Length; ++i)
            {
                // Targets are expected to be UI RectTransforms; any other transform gives null
                // here.
                var rectTransform = targets[i] as RectTransform;
                var hb = Instantiate(highlightBoxPrefab);

                hb.SetTarget(rectTransform, insets, thickness);
                mHighlightBoxes.Add(hb);
            }
        }

        private void ToggleUserInteraction(bool enable)
        {
            playerGridView.ToggleUserInteraction(enable);
        }

        private void HandleTouchedTile()
        {
            switch (mStepIndex)
            {
                // In step 1 if the tile is touched he progresses to the next step
                // The player shouldnt be doing much here
                case 1:
                    Singleton<SoundManager>.Instance.Play("success_pattern", 0.75f);
                    DisplayNextTutorialStep();
                    break;

                // In steps 2, 3 and 4 we check if the player is copying the pattern correctly
                // If he is the next button is enabled and highlighted
                // If not the next button stays disabled and the user remains in this step
                case 2:
                case 3:
                case 4:
                    // Equality of the two grid models decides the step; a mismatch disables the
                    // next button again, so breaking a correct copy relocks it.
                    if (mPlayerGrid.Equals(mPatternGrid))
                    {
                        if (mShouldVibrate)
                        {
                            Vibration.Vibrate(35);
                        }
                        Singleton<SoundManager>.Instance.Play("success_pattern", 0.75f);

                        nextButton.Interactable = true;
                        nextButton.ToggleHighlight(true);
                    }
                    else
                    {
                        nextButton.Interactable = false;
                        nextButton.ToggleHighlight(false);
                    }
                    break;
            }
        }

        private void RotatePatternForStep3()
        {
            // After rotating the pattern one step, the callback moves the highlight from the
            // player arrow to both arrows, pointing out the turn the player must match.
            patternGridView.Rotate(1, () =>
            {
                var targets = new Transform[] { patternArrowView.transform, playerArrowView.transform };
                HighlightTargets(targets, new HighlightBox.Inset(10f, 10f, 10f, 10f), 0.05f);
            }, 0f);
        }

        private void RotatePatternForStep4()
        {
            patternGridView.Rotate(1, null, 0f);
        }

        private void ResetRotation()
        {
            patternGridView.ResetRotation();
        }

        private void PrepareUI()
        {
            // Uses the same text as step 1 so the footer is filled before StartTutorial is called.
            var text = $"{Localizer.String("tutorial.step.1.first")}\n<size=200%>{Localizer.String("tutorial.step.1.second")}";

            footerView.SetText(text);
        }
    }
}
