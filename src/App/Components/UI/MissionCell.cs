/*
 * Shows one mission as a tappable cell. Setup stores the Mission, and Refresh draws its number and
 * colours by asking the MissionManager singleton for the mission's index and whether it has been
 * achieved. Clicks on the required Button are passed on through OnCellDidClick together with this
 * cell, so one listener can tell cells apart. Refresh reads mMission, so Setup must come first.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Models;
using App.Managers;
using TMPro;
using TeltaVio.Utilities;
using EvraVia.Appendix;

namespace App.Components.UI
{
    [RequireComponent(typeof(Button))]
    public class MissionCell : MonoBehaviour
    {

        public enum Status
        {
            Normal,
            Achieved
        }

        // Events ===============================

        public delegate void MissionEvent(Mission mission, MissionCell cell);

        /// <summary>
        /// Raised on each click of the Button while the cell is enabled; OnButtonDidClick skips it
        /// when nothing is subscribed.
        /// </summary>
        public event MissionEvent OnCellDidClick;

        // Parent Objects ===============================

        public Image cellBordersImage;
        public Image cellBackgroundImage;
        public TextMeshProUGUI indexLabel;

        // Privates ===============================

        private Button mButton;

        private Mission mMission;

        // Init ===============================

        private void Awake()
        {
            mButton = GetComponent<Button>();
        }

        private void OnEnable()
        {
            mButton.onClick.AddListener(OnButtonDidClick);
        }

        private void OnDisable()
        {
            mButton.onClick.RemoveListener(OnButtonDidClick);
        }

        // Settup ===============================

        public void Setup(Mission mission)
        {
            mMission = mission;
            Refresh();
        }

        // View ===============================

        public void Refresh() {

            // GetIndex can return null, and the label then falls back to 0.
            int? index = Singleton<MissionManager>.Instance.GetIndex(mMission);
            indexLabel.text = (index ?? 0).ToString();

            Status status = GetStatus(mMission);
            switch (status)
            {
                // Not achieved: the tint goes on the label and the border, and the filled
                // background stays hidden.
                case Status.Normal:
                    indexLabel.color = mMission.tintColor;
                    cellBordersImage.color = mMission.tintColor;
                    cellBackgroundImage.color = mMission.tintColor;
                    cellBordersImage.enabled = true;
                    cellBackgroundImage.enabled = false;
                    break;
                // Achieved: the tinted filled background replaces the border, and the label
                // switches to ColorProvider's dark gray.
                case Status.Achieved:
                    indexLabel.color = ColorProvider.BackgroundDarkGrayColor;
                    cellBordersImage.color = mMission.tintColor;
                    cellBackgroundImage.color = mMission.tintColor;
                    cellBordersImage.enabled = false;
                    cellBackgroundImage.enabled = true;
                    break;
            }
        }

        // User Events ===============================

        private void OnButtonDidClick()
        {
            // The handler gets the stored mission plus this cell, so the listener can update the
            // right cell.
            if (OnCellDidClick != null)
            {
                OnCellDidClick(mMission, this);
            }
        }

        // Utilities ===============================

        private Status GetStatus(Mission mission) {

            // The status is fetched again on every Refresh, so a Refresh after the manager records
            // an achievement redraws the cell as achieved.
            if (Singleton<MissionManager>.Instance.HasBeenAchieved(mission)) {
                return Status.Achieved;
            }

            return Status.Normal;
        }
    }
} // Components
