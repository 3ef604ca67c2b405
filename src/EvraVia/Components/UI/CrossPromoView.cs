/*
 * Plays the attached VideoViewer on Start and passes a call-to-action click to the callback last
 * given to SetOnUserDidClick; with none set, the click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Components.UI;

namespace EvraVia.Components.UI
{

    public class CrossPromoView : MonoBehaviour
    {

        public VideoViewer videoViewer;

        // Privates ===============================

        System.Action mOnUserActionHandler;

        private void Start()
        {
            videoViewer.Play();
        }

        public void SetOnUserDidClick(System.Action action)
        {
            mOnUserActionHandler = action;
        }

        public void OnCTAButtonDidClick()
        {
            if (mOnUserActionHandler != null)
            {
                mOnUserActionHandler();
            }
        }
    }
} // Components
