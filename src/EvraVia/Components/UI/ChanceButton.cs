/*
 * A button with a label and an energy bar set to a min/max range, plus press and highlight tweens.
 * Setup fills the bar to its maximum and tints it, and RefreshProgressBar then moves only the
 * current value. While the button is interactable, a press scales it to 0.9 and drops it to local
 * Y -5, and a release undoes both. Awake caches the Button, so Interactable fails until it has
 * run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using TeltaVio.Utilities;
using EvraVia.Appendix;
using App.Models;

namespace EvraVia.Components.UI 
{
    [RequireComponent(typeof(Button))]
    public class ChanceButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

        // Parent Objects ===============================

        public TextMeshProUGUI label;
        public EnergyBar progressBar;
        public EnergyBarToolkit.FilledRendererUGUI progressBarRenderer;

        // View ===============================

        public bool Interactable {
            set {
                mButton.interactable = value;
            }
            get {
                return mButton.interactable;
            }
        }

        // Privates ===============================

        private Button mButton;

        // Init ===============================

        private void Awake() {

            mButton = GetComponent<Button>();
        }

        // Setup ===============================

        public void Setup(int minValue, int maxValue, Color tintColor, string message) {

            label.text = message;

            progressBar.SetValueMin(minValue);
            progressBar.SetValueMax(maxValue);
            // The bar starts full; Setup(0, 10, …) shows 10 of 10 until RefreshProgressBar lowers
            // it.
            progressBar.SetValueCurrent(maxValue);

            progressBarRenderer.spriteBarColor = tintColor;
        }

        // Tweens ===============================

        public void RefreshProgressBar(int value) {

            progressBar.SetValueCurrent(value);
        }

        public void ToggleHighlight(bool enable) {

            // Cancels every tween on this object, including a press scale or move still running,
            // before the new one starts.
            LeanTween.cancel(gameObject);

            if (enable) {

                // Loops the scale between its current value and 1.1 without end, 0.5 s each way.
                LeanTween.scale(gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.5f).setRepeat(-1).setLoopPingPong();

            } else {

                LeanTween.scale(gameObject, Vector3.one, 0.25f);
            }
        }

        // User Events ===============================

        public void OnPointerDown(PointerEventData eventData) {

            if (Interactable == true) {

                LeanTween.scale(gameObject, new Vector3(0.9f, 0.9f, 0.9f), 0.15f).setEaseInOutBack();
                // Moves to an absolute local Y of -5 rather than by 5, and release sets Y back to
                // 0, not to the starting value.
                LeanTween.moveLocalY(gameObject, -5f, 0.15f).setEaseInOutBack();
            }
        }

        public void OnPointerUp(PointerEventData eventData) {

            if (Interactable == true) {

                LeanTween.scale(gameObject, Vector3.one, 0.15f).setEaseInOutBack();
                LeanTween.moveLocalY(gameObject, 0f, 0.15f).setEaseInOutBack();
            }
        }
    }
} // Components
