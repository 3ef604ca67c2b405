/*
 * Drives the game over screen: it reads the finished game's result, fills the header, score panel
 * and footer for either a mission or an endless run, and animates them in. Awake and
 * PrepareShowAnimation place the header, home button and central panel off screen or at zero
 * scale. Show brings in the panel and header, and its callback either slides in the home button
 * for missions or first counts the score up for endless runs, then requests an interstitial ad.
 * The home and play buttons both run Dismiss before leaving; play starts another game through
 * Bridge, while Escape jumps straight to DisplayHome without the exit animation.
 */
using App.Managers;
using App.Models;
using EvraVia.Appendix;
using EvraVia.Components.UI;
using EvraVia.Managers;
using EvraVia.Models;
using TeltaVio.Components.UI;
using TeltaVio.Utilities;
using TMPro;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

namespace EvraVia.Controllers.Scenes
{

	public class GameOverSceneController : MonoBehaviour
	{
		#pragma warning disable 0649
		public BarButton homeButton;
		public ScorePanel scorePanel;
		public Footer highscoreFooter;
		public TitleHeader titleHeader;
		public float animationDuration;
		public Canvas canvas;
		public CrossPromoView crossPromoView;
		public RectTransform centralPanel;

		public Sprite homeSprite;
		public Sprite listSprite;

		public Image backButtonIcon;

		public TextMeshProUGUI footerTitleLabel;
		#pragma warning restore

		/// <summary>
		/// Filled from the Bridge in Start; if nothing was transferred it keeps its default value.
		/// </summary>
		GameResult mGameResult;

		Vector3 mHeaderInitialPos;
		Vector3 mHomeButtonInitialPos;

		RectTransform mHeaderRectTransform;
		RectTransform mHomeButtonRectTransform;

		float mHeaderWidth;

		void Awake () {
			mHeaderRectTransform = titleHeader.transform as RectTransform;
			mHomeButtonRectTransform = homeButton.transform as RectTransform;

			// Applied before the rest position is captured, so the lowered spot becomes the
			// button's home for every later tween.
			if (Device.OniPhoneX) {
				mHomeButtonRectTransform.anchoredPosition = new Vector2 (mHomeButtonRectTransform.anchoredPosition.x, mHomeButtonRectTransform.anchoredPosition.y - 10f);
			}

			mHeaderInitialPos = mHeaderRectTransform.anchoredPosition;
			mHomeButtonInitialPos = mHomeButtonRectTransform.anchoredPosition;
		}

		void Start () {
			Analytics.TrackScreen ("GameOver");
			SoundManager.Instance.PlayBackgroundMusic ("background_music", 0.5f);

			GameResult? result = Bridge<GameResult>.ReceivedFrom (Transition.GameToGameOver);
			if (result != null) {
				mGameResult = (GameResult)result;
			}

			GameConfig config = mGameResult.Config;
			bool isChallenge = config.Mode == GameConfig.GameMode.Mission;
			if (isChallenge) {
				backButtonIcon.sprite = listSprite;
				titleHeader.SetTitle (Localizer.String("title.challenge"));

				scorePanel.SetColor(mGameResult.SucceededGoal ? ColorProvider.PositiveColor : ColorProvider.NegativeColor);

				scorePanel.SetText(mGameResult.SucceededGoal ? Localizer.String("gameover.win") : Localizer.String("gameover.lose"));
				footerTitleLabel.text = mGameResult.SucceededGoal ? Localizer.String("gameover.next") : Localizer.String("gameover.retry");
				highscoreFooter.SetText(Localizer.String("title.challenge"));

			} else {
				backButtonIcon.sprite = homeSprite;
				titleHeader.SetTitle (Localizer.String("title.score"));

				scorePanel.SetColor(mGameResult.SelectedTint.tileColor);
				scorePanel.SetScore (0);

				footerTitleLabel.text = Localizer.String("title.highscore");

				highscoreFooter.SetScore (mGameResult.PreviousHighscore);
			}

			RectTransform canvasRectTransform = canvas.transform as RectTransform;
			// Half of the width beyond 250, plus 250: a 1080-wide canvas gives (1080 - 250) / 2 +
			// 250 = 665.
			mHeaderWidth = ((canvasRectTransform.sizeDelta.x - 250f) / 2f) + 250f;

			RectTransform rectTransform = titleHeader.transform as RectTransform;
			rectTransform.sizeDelta = new Vector2(mHeaderWidth, rectTransform.sizeDelta.y);

			crossPromoView.SetOnUserDidClick (() => {
				CrossPromotionManager.Instance.DisplayStorePage ();
			});

			bool shouldDisplayCrossPromoView = CrossPromotionManager.Instance.ShouldDisplayCrossPromotionView();
			crossPromoView.gameObject.SetActive (shouldDisplayCrossPromoView);

			PrepareAdvertising ();
			PrepareShowAnimation ();

			Show (()=>{
				if (isChallenge) {
					LeanTween.moveX (mHomeButtonRectTransform, mHomeButtonInitialPos.x, animationDuration).setEaseOutBack();

					AdsManager.Instance.ShowInterstitial("interstitial_gameover");
				} else {
					// Counts from 0 to the score over one second; the footer follows only once the
					// count passes the old highscore, so it shows the new best as it is reached.
					LeanTween.value (scorePanel.gameObject, 0f, mGameResult.Score, 1f).setOnUpdate ((float value)=>{
						scorePanel.SetScore ((int)value);

						if (value > mGameResult.PreviousHighscore) {
							highscoreFooter.SetScore ((int)value);
						}

						// The sound plays on every update above zero, so a score of zero counts up
						// silently.
						if (value > 0f) {
							SoundManager.Instance.Play("increment_score", 0.5f);
						}
					}).setOnComplete (()=>{
						LeanTween.moveX (mHomeButtonRectTransform, mHomeButtonInitialPos.x, animationDuration).setEaseOutBack();

						AdsManager.Instance.ShowInterstitial("interstitial_gameover");
					});
				}
			});
		}

		void Update () {
			HandleBackTouchIfNeeded ();
		}

		void OnEnable () {
			homeButton.RawButton.onClick.AddListener (OnHomeButtonDidClick);
		}

		void OnDisable () {
			homeButton.RawButton.onClick.RemoveListener (OnHomeButtonDidClick);
		}

		void PrepareShowAnimation () {
			centralPanel.localScale = Vector3.zero;
			// The header waits one header width to the right and the home button one button width
			// to the left, just off their rest spots until Show and the Show callback bring them
			// in.
			mHeaderRectTransform.anchoredPosition = new Vector3 (
				mHeaderInitialPos.x + mHeaderWidth,
				mHeaderInitialPos.y,
				mHeaderInitialPos.z
			);

			mHomeButtonRectTransform.anchoredPosition = new Vector3 (
				mHomeButtonInitialPos.x - mHomeButtonRectTransform.sizeDelta.x,
				mHomeButtonInitialPos.y,
				mHomeButtonInitialPos.z
			);
		}

		void Show (System.Action onComplete) {
			LeanTween.cancel (centralPanel);
			LeanTween.cancel (mHeaderRectTransform);
			LeanTween.cancel (mHomeButtonRectTransform);

			LeanTween.scale (centralPanel, Vector3.one, animationDuration).setEaseOutBack ();
			LeanTween.moveX (mHeaderRectTransform, mHeaderInitialPos.x, animationDuration).setEaseOutBack ().setOnComplete (()=>{
				if (onComplete != null) { onComplete (); }
			});
		}

		void Dismiss (System.Action onComplete) {
			LeanTween.cancel (centralPanel);
			LeanTween.cancel (mHeaderRectTransform);
			LeanTween.cancel (mHomeButtonRectTransform);

			highscoreFooter.Dismiss ();

			LeanTween.scale (centralPanel, Vector3.zero, animationDuration).setEaseOutBack ();

			LeanTween.moveX (mHomeButtonRectTransform, mHomeButtonInitialPos.x - mHomeButtonRectTransform.sizeDelta.x, animationDuration).setEaseOutBack ();
			LeanTween.moveX (mHeaderRectTransform, mHeaderInitialPos.x + mHeaderWidth, animationDuration).setEaseOutBack ().setOnComplete (()=>{
				if (onComplete != null) { onComplete (); }
			});
		}

		void OnHomeButtonDidClick () {
			Dismiss (() => {
				// The review request receives the final score before the scene changes.
				AppHelpers.RequestReview (mGameResult.Score);

				this.DisplayHome ();
			});
		}

		public void OnPlayButtonDidClick () {
			Dismiss (() => {
				// Endless is the fallback for any mode not handled below.
				GameConfig config = new GameConfig (GameConfig.GameMode.Endless, null);
				GameConfig previousConfig = mGameResult.Config;

				switch (previousConfig.Mode) {
					case GameConfig.GameMode.Endless:
						config = new GameConfig (GameConfig.GameMode.Endless, null);
						break;

					case GameConfig.GameMode.Mission:
						Mission mission = mGameResult.Config.Metadata [GameConfig.MetadataKey.Mission] as Mission;
						// A won mission moves on to the next one; a lost mission replays the same
						// one.
						if (mGameResult.SucceededGoal) {
							mission = MissionManager.Instance.GetNextMission (mission);
						}

						// Null when there is no next mission or the metadata was not a Mission;
						// the player then returns to the mission list instead of starting a game.
						if (mission != null) {
							config = new GameConfig(mission);
						} else {
							DisplayHome();
							return;
						}

						break;
				}

				// Stored in the Bridge before the Game scene loads, so the config is waiting under
				// HomeToGame when that scene starts.
				Bridge<GameConfig>.TransferTo (Transition.HomeToGame, config);
				SceneManager.LoadScene ("Game");
			});
		}

		void PrepareAdvertising () {
			AdsManager.Instance.ShowBanner("banner_gameover", true);
		}

		void DisplayHome () {
			// Mission runs return to the Missions scene, every other mode to Home.
			bool missionMode = mGameResult.Config.Mode == GameConfig.GameMode.Mission;
			if (missionMode) {
				SceneManager.LoadScene ("Missions");

			} else {
				SceneManager.LoadScene ("Home");
			}
		}

		void HandleBackTouchIfNeeded () {
			// Escape skips Dismiss and the review request and loads the next scene at once.
			if (Input.GetKeyDown (KeyCode.Escape)) {
				this.DisplayHome ();
			}
		}
	}

}
