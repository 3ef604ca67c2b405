/*
 * Runs a two-button overlay offering a chance or a skip, with a countdown that chooses skip by
 * itself when it runs out. Start shrinks both buttons to nothing and sets up the chance button's
 * progress range. Show grows the buttons back in and, once the chance button has fully appeared,
 * starts a five-second countdown coroutine. A click, the Escape key or the end of the countdown
 * all go through HandleAction, which stops the countdown and raises the static OnActionDidOccur
 * event, after Hide's shrink animation when autoHide is set. Hide ends by destroying the overlay's
 * GameObject.
 */
using System;
using TMPro;
using TeltaVio.Utilities;
using App.Components.UI;
using System.Collections;
using EvraVia.Components.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using EvraVia.Appendix;
using EvraVia.Controllers.Scenes;
using UnityEngine;
using UnityEngine.UI;

namespace EvraVia.Controllers.Overlays
{

	public class ChanceOverlayController : MonoBehaviour
	{
		public enum Action
		{
			Skip,
			Chance,
			None
		}

		public delegate void ActionEvent (Action action);
		/// <summary>
		/// Static, so listeners subscribe to the class and hear actions from whichever instance is
		/// on screen.
		/// </summary>
		public static event ActionEvent OnActionDidOccur;

		#pragma warning disable 0649
		public Button skipButton;
		public ChanceButton chanceButton;
		public bool autoHide;
		public float animationDuration;
		#pragma warning restore

		Coroutine mCountdownCoroutine;
		RectTransform mSkipRectTransform;
		RectTransform mChanceRectTransform;

		/// <summary>
		/// Set by Hide and never cleared; HandleAction ignores input while it is true, so a click
		/// during the hide animation cannot raise a second event.
		/// </summary>
		bool mHiding;

		Color mTintColor = Color.white;
		/// <summary>
		/// Seconds per countdown tick; both the progress bar's range in Start and the tick count in
		/// CountdownHandler are divided by it.
		/// </summary>
		float mCountdownStep = 0.05f;

		void Awake () {
			mSkipRectTransform = skipButton.transform as RectTransform;
			mChanceRectTransform = chanceButton.transform as RectTransform;
		}

		void Start () {
			Analytics.TrackScreen ("Chance");

			String text = String.Format (Localizer.String("chance.rewarded.seconds.format"), 20);

			// 5 / 0.05 gives about 100 steps, the same five seconds later passed to
			// StartCountdown, so the bar's range matches the coroutine's tick count.
			int step = Mathf.FloorToInt (5f / this.mCountdownStep);
			this.chanceButton.Setup (0, step, this.mTintColor, text);

			// Both buttons start at zero scale so Show can grow them in.
			this.mSkipRectTransform.localScale = Vector3.zero;
			this.mChanceRectTransform.localScale = Vector3.zero;
		}

		void Update () {
			HandleBackTouchIfNeeded ();
		}

		public void SetTintColor (Color color) {
			this.mTintColor = color;
		}

		public void Show () {
			LeanTween.cancel (mSkipRectTransform);
			LeanTween.cancel (mChanceRectTransform);

			LeanTween.scale (this.mSkipRectTransform, Vector2.one, this.animationDuration).setEaseOutExpo ();
			LeanTween.scale (this.mChanceRectTransform, Vector2.one, this.animationDuration).setEaseOutExpo ().setDelay (0.15f).setOnComplete (()=>{
				this.chanceButton.ToggleHighlight (true);
                // The countdown begins only after the chance button finishes appearing, so the
                // player sees the whole time run down.
                this.StartCountdown (5);
			});
		}

		public void Hide (Action action = Action.None, System.Action onComplete = null) {
			this.mHiding = true;

			LeanTween.cancel (mSkipRectTransform);
			LeanTween.cancel (mChanceRectTransform);

			LeanTween.scale (this.mSkipRectTransform, Vector2.zero, this.animationDuration).setEaseOutExpo ();
			LeanTween.scale (this.mChanceRectTransform, Vector2.zero, this.animationDuration).setEaseOutExpo ().setOnComplete (()=>{
				if (onComplete != null) {
					onComplete ();
				}

				Destroy (this.gameObject);
			});
		}

		public void OnSkipButtonDidClick () {
			SoundManager.Instance.Play ("click", 0.25f);
			this.HandleAction (Action.Skip);
		}

		public void OnChanceButtonDidClick () {
			SoundManager.Instance.Play ("click", 0.25f);
			this.HandleAction (Action.Chance);
		}

		void StartCountdown (int countdown) {
			this.StopCountdown ();

			this.mCountdownCoroutine = this.StartCoroutine (this.CountdownHandler (countdown));
		}

		void StopCountdown () {
			if (this.mCountdownCoroutine != null) {
				StopCoroutine (this.mCountdownCoroutine);
				this.mCountdownCoroutine = null;
			}
		}

		IEnumerator CountdownHandler (int countdown) {

			// Countdown in whole ticks: 5 seconds at 0.05 gives about 100 ticks, each waiting in
			// real time so a changed timeScale does not slow it.
			int remainingCount = Mathf.FloorToInt (countdown / this.mCountdownStep);
			while (remainingCount > 0f) {

				this.chanceButton.RefreshProgressBar (remainingCount);

				yield return new WaitForSecondsRealtime (this.mCountdownStep);
				remainingCount--;
			}

			// One last refresh with zero so the bar shows empty before the automatic skip.
			this.chanceButton.RefreshProgressBar (remainingCount);

			this.HandleAction (Action.Skip);
		}

		void HandleAction (Action action) {
			if (this.mHiding) {
				return;
			}

			StopCountdown ();

			if (this.autoHide) {
				this.Hide (action, ()=>{
					if (OnActionDidOccur != null) {
						OnActionDidOccur (action);
					}
				});
			} else {
				if (OnActionDidOccur != null) {
					OnActionDidOccur (action);
				}
			}
		}

		void HandleBackTouchIfNeeded () {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				this.HandleAction (Action.Skip);
			}
		}
	}

}
