/*
 * Runs the pause overlay: a title header plus exit and play buttons that slide in from off screen
 * over a dimmed background. Awake records each element's laid-out position, and Start pushes them
 * 285 units away, buttons to the left and header to the right, so Show can slide them back in a
 * staggered order. Clicking a button or pressing Escape goes through HandleAction, which raises
 * the static OnActionDidOccur event, after Hide's slide-out when autoHide is set. Hide chooses the
 * order the buttons leave by the action, slides the header out last and then destroys the
 * GameObject.
 */
using System;
using EvraVia.Components.UI;
using TeltaVio.Utilities;
using EvraVia.Appendix;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace EvraVia.Controllers.Overlays
{

	public class PauseOverlayController : MonoBehaviour
	{
		public enum Action
		{
			Exit,
			Play,
			None
		}

		public delegate void ActionEvent (Action action);
		/// <summary>
		/// Static, so listeners subscribe to the class rather than to a particular overlay
		/// instance.
		/// </summary>
		public static event ActionEvent OnActionDidOccur;

		#pragma warning disable 0649
		public BarButton exitButton;
		public BarButton playButton;
		public TitleHeader titleHeader;
		public CanvasGroup backgroundGroup;
		public bool autoHide;
		public float animationDuration;
		#pragma warning restore

		/// <summary>
		/// Rest positions captured in Awake, before Start moves anything, so Show and Hide have the
		/// laid-out spots to aim at.
		/// </summary>
		Vector3 mExitInitialPos;
		Vector3 mPlayInitialPos;
		Vector3 mHeaderInitialPos;

		RectTransform mExitRectTransform;
		RectTransform mPlayRectTransform;
		RectTransform mHeaderRectTransform;

		void Awake () {
			mExitRectTransform = exitButton.transform as RectTransform;
			mPlayRectTransform = playButton.transform as RectTransform;
			mHeaderRectTransform = titleHeader.transform as RectTransform;

			mExitInitialPos = mExitRectTransform.anchoredPosition;
			mPlayInitialPos = mPlayRectTransform.anchoredPosition;
			mHeaderInitialPos = mHeaderRectTransform.anchoredPosition;
		}

		void Start () {

			Analytics.TrackScreen ("Pause");

			titleHeader.SetTitle (Localizer.String("title.pause"));

			backgroundGroup.alpha = 0f;

			// Example: a button laid out at x = 40 starts at x = -245, and Show slides it back to
			// 40.
			mExitRectTransform.anchoredPosition = new Vector3 (mExitInitialPos.x - 285, mExitInitialPos.y, mExitInitialPos.z);
			mPlayRectTransform.anchoredPosition = new Vector3 (mPlayInitialPos.x - 285, mPlayInitialPos.y, mPlayInitialPos.z);
			mHeaderRectTransform.anchoredPosition = new Vector3 (mHeaderInitialPos.x + 285, mHeaderInitialPos.y, mHeaderInitialPos.z);
		} 

		void Update () {
			HandleBackTouchIfNeeded ();
		}

		void OnEnable () {
			// Added in OnEnable and removed in OnDisable so a disabled overlay ignores clicks and
			// re-enabling does not stack a second listener.
			exitButton.RawButton.onClick.AddListener (OnExitButtonDidClick);
			playButton.RawButton.onClick.AddListener (OnPlayButtonDidClick);
		}

		void OnDisable () {
			exitButton.RawButton.onClick.RemoveListener (OnExitButtonDidClick);
			playButton.RawButton.onClick.RemoveListener (OnPlayButtonDidClick);
		}

		public void Show () {
			LeanTween.cancel (backgroundGroup.gameObject);

			LeanTween.cancel (mExitRectTransform);
			LeanTween.cancel (mPlayRectTransform);
			LeanTween.cancel (mHeaderRectTransform);

			LeanTween.alphaCanvas (backgroundGroup, 0.75f, animationDuration).setEaseOutExpo().setDelay (0.01f);

			// The header and background move first at 0.01 s, then exit at 0.15 s and play at 0.25
			// s, giving a staggered entrance.
			LeanTween.moveX (mHeaderRectTransform, mHeaderInitialPos.x, animationDuration).setEaseOutExpo().setDelay (0.01f);
			LeanTween.moveX (mExitRectTransform, mExitInitialPos.x, animationDuration).setEaseOutExpo().setDelay (0.15f);
			LeanTween.moveX (mPlayRectTransform, mPlayInitialPos.x, animationDuration).setEaseOutExpo().setDelay (0.25f);
		}

		public void Hide (Action action = Action.None, System.Action onComplete = null) {
			LeanTween.cancel (backgroundGroup.gameObject);

			LeanTween.cancel (mExitRectTransform);
			LeanTween.cancel (mPlayRectTransform);
			LeanTween.cancel (mHeaderRectTransform);

			LeanTween.alphaCanvas (backgroundGroup, 0f, animationDuration).setEaseOutExpo();

			// The tapped button leaves first and the other follows 0.1 s later; with None both
			// leave together.
			switch (action) {
				case Action.Exit:
					LeanTween.moveX (mExitRectTransform, mExitInitialPos.x - 285, animationDuration).setEaseOutExpo ();
					LeanTween.moveX (mPlayRectTransform, mPlayInitialPos.x - 285, animationDuration).setEaseOutExpo ().setDelay (0.1f);
					break;

				case Action.Play:
					LeanTween.moveX (mPlayRectTransform, mPlayInitialPos.x - 285, animationDuration).setEaseOutExpo ();
					LeanTween.moveX (mExitRectTransform, mExitInitialPos.x - 285, animationDuration).setEaseOutExpo ().setDelay (0.1f);
					break;

				case Action.None:
					LeanTween.moveX (mPlayRectTransform, mPlayInitialPos.x - 285, animationDuration).setEaseOutExpo ();
					LeanTween.moveX (mExitRectTransform, mExitInitialPos.x - 285, animationDuration).setEaseOutExpo ();
					break;
			}

			// The header leaves last, after 0.25 s, and its completion ends the overlay: the
			// callback runs first, then the GameObject is destroyed.
			LeanTween.moveX (mHeaderRectTransform, mHeaderInitialPos.x + 285, animationDuration).setEaseOutExpo ().setDelay (0.25f).setOnComplete(()=>{
				if (onComplete != null) {
					onComplete ();
				}

				Destroy (this.gameObject);
			});
		}

		public void OnExitButtonDidClick () {
			SoundManager.Instance.Play ("click", 0.25f);

			this.HandleAction (Action.Exit);
		}

		public void OnPlayButtonDidClick () {
			SoundManager.Instance.Play ("click", 0.25f);

			this.HandleAction (Action.Play);
		}

		void HandleAction (Action action) {
			// Each call goes straight to Hide; a repeated call cancels the tweens already running
			// and restarts the slide-out.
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
				// Escape resumes play rather than exiting.
				this.HandleAction (Action.Play);
			}
		}
	}

}
