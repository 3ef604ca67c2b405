/*
 * Shows a cross-promotion video overlay and reports whether the user closed it or tapped its call
 * to action. Show fades in a dimmed background, then fades and scales in the panel, and starts the
 * video once the panel is fully shown. Hide stops the video, reverses the fades and destroys the
 * GameObject. Clicks and the Escape key go through HandleAction, which passes the choice to the
 * callback given to Show, after hiding first when autoHide is set.
 */
using System;
using EvraVia.Appendix;
using App.Components.UI;
using UnityEngine;

namespace EvraVia.Controllers.Overlays
{

	public class CrossPromoInterstitialOverlay : MonoBehaviour
	{
		public enum Action
		{
			Exit,
			Play,
			None
		}

		#pragma warning disable 0649
		public VideoViewer videoViewer;
		public CanvasGroup overlayGroup;
		public RectTransform overlayRect;
		public CanvasGroup backgroundGroup;
		public bool autoHide;
		public float animationDuration;
		#pragma warning restore

		/// <summary>
		/// Set only by Show; if Show was never called, user actions reach no handler.
		/// </summary>
		Action<Action> mOnUserActionHandler;
		bool mHiding;

		void Start () {

			Analytics.TrackScreen ("CrossPromotions");

			this.backgroundGroup.alpha = 0f;
			this.overlayGroup.alpha = 0f;
			this.overlayRect.localScale = Vector3.zero;
		}

		void Update () {
			HandleBackTouchIfNeeded ();
		}

		public void Show (System.Action onComplete = null, Action<Action> onUserAction = null) {
			this.mOnUserActionHandler = onUserAction;

			LeanTween.cancel (this.overlayRect);
			LeanTween.cancel (this.backgroundGroup.gameObject);

			// The background stops at 0.75 alpha so the screen behind stays partly visible.
			LeanTween.alphaCanvas (this.backgroundGroup, 0.75f, this.animationDuration).setEaseInOutExpo ();

			LeanTween.alphaCanvas (this.overlayGroup, 1f, this.animationDuration).setEaseInOutExpo ().setDelay (0.05f);
			LeanTween.scale (this.overlayRect, Vector3.one, this.animationDuration).setEaseInOutExpo ().setDelay (0.05f).setOnComplete (()=>{
				if (onComplete != null) {
					onComplete ();
				}

				this.videoViewer.Play ();
			});
		}

		public void Hide (System.Action onComplete = null) {
			this.mHiding = true;
			this.videoViewer.Stop ();

			LeanTween.cancel (this.overlayRect);
			LeanTween.cancel (this.backgroundGroup.gameObject);

			LeanTween.alphaCanvas (this.overlayGroup, 0f, this.animationDuration).setEaseInOutExpo ();
			LeanTween.scale (this.overlayRect, Vector3.zero, this.animationDuration).setEaseInOutExpo ();

			// The background fade is delayed 0.05 s, so its completion, and with it the callback
			// and destruction, comes after the panel has already shrunk away.
			LeanTween.alphaCanvas (this.backgroundGroup, 0f, this.animationDuration).setEaseInOutExpo ().setDelay (0.05f).setOnComplete (()=>{
				if (onComplete != null) {
					onComplete ();
				}

				Destroy (this.gameObject);
			});
		}

		public void OnCloseButtonDidClick () {
			this.HandleAction (Action.Exit);
		}

		public void OnCTAButtonDidClick () {
			this.HandleAction (Action.Play);
		}

		void HandleAction (Action action) {
			// Once Hide has begun, further clicks and Escape presses are ignored, so the handler
			// fires at most once per hide.
			if (this.mHiding) {
				return;
			}

			if (this.autoHide) {
				this.Hide (()=>{
					if (this.mOnUserActionHandler != null) {
						this.mOnUserActionHandler (action);
					}
				});
			} else {
				if (this.mOnUserActionHandler != null) {
					this.mOnUserActionHandler (action);
				}
			}
		}

		void HandleBackTouchIfNeeded () {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				this.HandleAction (Action.Exit);
			}
		}
	}

}
