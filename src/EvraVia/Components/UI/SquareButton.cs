/*
 * Gives a Button press feedback and a click sound. Pointer down shrinks it to 0.9 and sinks it 5
 * units below the local y recorded in Awake, and pointer up restores both. Each click plays the
 * sound named by clickSoundKey through the SoundManager singleton. Press tweens are skipped while
 * the button is not interactable, and ToggleHighlight runs a separate pulse on buttonTransform.
 */
using EvraVia.Appendix;
using TeltaVio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EvraVia.Components.UI
{
    [RequireComponent(typeof(Button))]
    public class SquareButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public TextMeshProUGUI label;

        public RectTransform buttonTransform;

        public string clickSoundKey = "click";

        private Button mButton;
        private float mRestY;

        private void Awake()
        {
            mButton = GetComponent<Button>();
            // The rest height is read once. Later layout moves are not picked up, and every
            // release tweens back to this value.
            mRestY = transform.localPosition.y;
        }

        private void OnEnable()
        {
            mButton.onClick.AddListener(OnButtonDidTouch);
        }

        private void OnDisable()
        {
            mButton.onClick.RemoveListener(OnButtonDidTouch);
        }

        public Button RawButton => mButton;

        public bool Interactable
        {
            set => mButton.interactable = value;
            get => mButton.interactable;
        }

        public void SetText(string message)
        {
            if (label != null) label.text = message;
        }

        public void ToggleHighlight(bool enable)
        {
            // Cancelling first stops the endless pulse, since setRepeat(-1) never ends on its own.
            // Enabling pulses between scale 1 and 1.1 over 0.5 s each way, and disabling eases
            // back to 1 in 0.25 s.
            LeanTween.cancel(buttonTransform.gameObject);

            if (enable)
                LeanTween.scale(buttonTransform.gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.5f).setRepeat(-1)
                    .setLoopPingPong();
            else
                LeanTween.scale(buttonTransform.gameObject, Vector3.one, 0.25f);
        }

        private void OnButtonDidTouch()
        {
            // An empty key turns the click sound off.
            if (clickSoundKey.Length > 0) Singleton<SoundManager>.Instance.Play(clickSoundKey, 0.25f);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!Interactable) return;
            LeanTween.scale(gameObject, new Vector3(0.9f, 0.9f, 0.9f), 0.15f).setEaseInOutBack();
            LeanTween.moveLocalY(gameObject, mRestY - 5f, 0.15f).setEaseInOutBack();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!Interactable) return;
            LeanTween.scale(gameObject, Vector3.one, 0.15f).setEaseInOutBack();
            LeanTween.moveLocalY(gameObject, mRestY, 0.15f).setEaseInOutBack();
        }
    }
}
