/*
 * Wraps a Unity Button so a click plays a sound through the SoundManager singleton and a press
 * gives feedback by scaling buttonTransform with LeanTween. Awake caches the Button, and OnEnable
 * and OnDisable attach and detach the click handler. Pointer down shrinks the target to 0.9 and
 * pointer up restores it to 1, but only while the button is interactable. ToggleHighlight runs an
 * endless pulse on the same transform that the press tweens also scale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TeltaVio.Utilities;
using TMPro;

namespace App.Components.UI
{
    [RequireComponent(typeof(Button))]
    public class GenericButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {

        // Parent Objects ===============================

        public TextMeshProUGUI label;
        public RectTransform buttonTransform;

        // Editor View ===============================

        public string clickSoundKey = "click";

        // Privates ===============================

        private Button mButton;

        // Accessors ===============================

        public Button RawButton
        {
            get { return mButton; }
        }

        /// <summary>
        /// Reads and writes the cached Button directly, so it only works after Awake has run.
        /// </summary>
        public bool Interactable
        {
            set
            {
                mButton.interactable = value;
            }
            get
            {
                return mButton.interactable;
            }
        }

        // Init ===============================

        private void Awake()
        {
            mButton = GetComponent<Button>();
        }

        /// <summary>
        /// Adding here and removing in OnDisable keeps one listener per enabled period; it is
        /// virtual, so an override must call base or the click sound stops.
        /// </summary>
        protected virtual void OnEnable()
        {
            mButton.onClick.AddListener(OnButtonDidTouch);
        }

        protected virtual void OnDisable()
        {
            mButton.onClick.RemoveListener(OnButtonDidTouch);
        }

        // Setup ===============================

        public void SetText(string message)
        {
            if (label != null)
            {
                label.text = message;
            }
        }

        // Tweens ===============================

        public void ToggleHighlight(bool enable)
        {

            // Cancels any running tween on the target first, so an earlier pulse cannot keep
            // looping after the highlight is turned off.
            LeanTween.cancel(buttonTransform.gameObject);

            if (enable)
            {

                // setRepeat(-1) with ping-pong swings the scale between its current value and 1.1
                // without end, taking 0.5 s each way.
                LeanTween.scale(buttonTransform.gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.5f).setRepeat(-1).setLoopPingPong();
            }
            else
            {

                LeanTween.scale(buttonTransform.gameObject, Vector3.one, 0.25f);
            }
        }

        // User Events ===============================

        private void OnButtonDidTouch()
        {

            // A null or empty key turns the sound off; otherwise the key is played with 0.25 as
            // the second argument.
            if (!string.IsNullOrEmpty(clickSoundKey))
                Singleton<SoundManager>.Instance.Play(clickSoundKey, 0.25f);

        }

        public void OnPointerDown(PointerEventData eventData)
        {

            // Without this check a disabled button would still shrink; pointer up uses the same
            // test, so the scale stays untouched.
            if (Interactable == true)
            {

                LeanTween.scale(buttonTransform.gameObject, new Vector3(0.9f, 0.9f, 0.9f), 0.15f).setEaseInOutBack();
            }

            
        }

        public void OnPointerUp(PointerEventData eventData)
        {

            if (Interactable == true)
            {

                LeanTween.scale(buttonTransform.gameObject, Vector3.one, 0.15f).setEaseInOutBack();
            }
        }
    }
} // Components
