/*
 * Drives the missions menu. On start it records the screen view, loads the available missions into
 * the collection view, pads that view to the canvas, shows the achieved/total count and requests a
 * banner. Clicking a cell wraps that mission in a game config, passes it across the HomeToGame
 * transition and loads the Game scene. Escape or the back button returns to Home. The cell-click
 * handler is attached in OnEnable and removed in OnDisable, so it lives only as long as the
 * controller is enabled.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using EvraVia.Managers;
using EvraVia.Models;
using TeltaVio.Utilities;
using EvraVia.Components.UI;
using EvraVia.Appendix;
using App.Managers;
using App.Models;
using App.Components.UI;

namespace App.Controllers.Scenes
{
    public class MissionsSceneController : MonoBehaviour
    {
        #region Public members

        public RectTransform titleRect;
        public TitleHeader titleHeader;
        public RectTransform canvasRect;
        public TextMeshProUGUI ratioLabel;
        public MissionCollectionView collectionView;

        #endregion

        #region Unity loop

        private void Start()
        {
            EvraVia.Appendix.Analytics.TrackScreen("Missions");

            PrepareUI();
            PrepareAdvertising();
        }

        private void Update()
        {
            HandleBackTouchAndroid();
        }

        private void OnEnable()
        {
            collectionView.OnCellDidClick += OnCellHasBeenClicked;
        }

        private void OnDisable()
        {
            collectionView.OnCellDidClick -= OnCellHasBeenClicked;
        }

        #endregion

        #region User Input

        /// <summary>
        /// Handles the user's click on the back button.
        /// </summary>
        public void OnBackButtonDidClick()
        {
            // Single mode replaces every loaded scene with Home rather than stacking it.
            SceneManager.LoadScene("Home", LoadSceneMode.Single);
        }

        /// <summary>
        /// Handles the user's click on a cell of the collection view.
        /// </summary>
        /// <param name="mission">Mission of the cell.</param>
        /// <param name="cell">Cell.</param>
        private void OnCellHasBeenClicked(App.Models.Mission mission, MissionCell cell)
        {
            var config = new EvraVia.Models.GameConfig(mission);
            // The config goes to the bridge before the scene load starts, so it is already stored
            // when Game loads.
            Bridge<EvraVia.Models.GameConfig>.TransferTo(Transition.HomeToGame, config);
            SceneManager.LoadScene("Game");
        }

        /// <summary>
        /// Goes back home if back button key is pressed on Android devices.
        /// </summary>
        private void HandleBackTouchAndroid()
        {
            // Unity reports the Android back key as Escape, so this one check covers both the
            // hardware back button and a desktop Escape key.
            if (!Input.GetKeyDown(KeyCode.Escape))
                return;

            OnBackButtonDidClick();
        }

        #endregion

        #region Setup

        private void PrepareUI()
        {
            titleHeader.SetTitle(Localizer.String("title.missions"));

            var missions = Singleton<MissionManager>.Instance.AvailableMissions;
            collectionView.LoadMissions(missions);

            // Side padding is 50 plus the width by which the canvas exceeds the title. A 1080-wide
            // canvas and a 980-wide title give 100 + 50 = 150.
            var inverseWidth = canvasRect.sizeDelta.x - titleRect.sizeDelta.x;
            var padding = 50f + inverseWidth;
            collectionView.SetSidePadding(padding);

            // The total is the length of the same array given to the view, so 3 achieved out of 12
            // loaded missions reads "3/12".
            ratioLabel.text = $"{Singleton<MissionManager>.Instance.AchievedMissionsCount}/{missions.Length}";
        }

        private void PrepareAdvertising()
        {
            Singleton<AdsManager>.Instance.ShowBanner("banner_missions", true);
        }

        #endregion
    }
}
