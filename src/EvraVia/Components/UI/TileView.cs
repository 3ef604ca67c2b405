/*
 * Renders one board tile and animates it. Setup applies a Tint to the arrow, the highlight overlay
 * and the particles, and Refresh mirrors a Tile's active flag on the overlay. Highlight and
 * StartAnimationError add short flashes and shakes. Presses come from a child HoverArea rather
 * than the Button: each hover change is forwarded through OnHover with the inside flag and pushes
 * the background down (with particles) or back up. Every background tween passes through
 * CancelAnimation first, which also clears any rotation left by a shake.
 */
using EvraVia.Appendix;
using EvraVia.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EvraVia.Components.UI
{
    [RequireComponent(typeof(Button))]
    public class TileView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public delegate void TileEvent(TileView tileView, bool inside);

        public Image arrowImage;

        public Image backgroundImage;

        public Image highlightedImage;

        private Button mButton;

        private Vector2 mInitialPosition;

        private ParticleSystem mParticleSystem;
        private HoverArea mHoverArea;
        private Color mHighlightedColor;
        private bool mIsActive;

        public event TileEvent OnHover;
        public Button Button => mButton;
        public int X { set; get; }
        public int Y { set; get; }

        private void Awake()
        {
            mButton = GetComponent<Button>();
            mParticleSystem = GetComponent<ParticleSystem>();
            mHoverArea = GetComponentInChildren<HoverArea>();

            // Disabling the Button component stops it from handling clicks, so tile input arrives
            // through the HoverArea event.
            mButton.enabled = false;
        }

        private void Start()
        {
            // The background's starting local position is the baseline. Pushing down moves to y -
            // 5 and pushing up returns to y.
            mInitialPosition = (backgroundImage.transform as RectTransform).localPosition;
        }

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps a re-enabled tile from
            // receiving duplicate hover calls.
            if (mHoverArea != null) mHoverArea.OnHoverArea += OnHoverArea;
        }

        private void OnDisable()
        {
            if (mHoverArea != null) mHoverArea.OnHoverArea -= OnHoverArea;
        }

        public void Setup(Tint tint, bool directed)
        {
            mHighlightedColor = tint.tileColor;
            arrowImage.color = tint.arrowColor;
            highlightedImage.color = tint.tileColor;

            arrowImage.gameObject.SetActive(directed);

            var main = mParticleSystem.main;
            // The particles burst in the same color as the tile.
            main.startColor = new ParticleSystem.MinMaxGradient(tint.tileColor);
        }

        public void Refresh(Tile tile)
        {
            mIsActive = tile.IsActive;
            highlightedImage.gameObject.SetActive(tile.IsActive);
        }

        public void Highlight()
        {
            // The flash target depends on state. An inactive tile flashes to the provider's flash
            // color, while an active tile flashes to its own tint at alpha 0.8.
            var resultColor = ColorProvider.FlashTileColor;

            if (mIsActive)
            {
                var opacifyColor = mHighlightedColor;
                opacifyColor.a = 0.8f;
                resultColor = opacifyColor;
            }

            // The overlay is shown from dark gray even on an inactive tile, where it is normally
            // hidden, so the flash is visible.
            highlightedImage.color = ColorProvider.InactiveDarkGrayColor;
            highlightedImage.gameObject.SetActive(true);

            LeanTween.color(highlightedImage.rectTransform, resultColor, 0.1f).setOnComplete(() =>
            {
                // After 0.1 s the overlay goes back to the tile's state: it is hidden again if the
                // tile is inactive, and its color is set to the tint. An active tile's color
                // therefore goes from alpha 0.8 back to the tint's own alpha.
                highlightedImage.gameObject.SetActive(mIsActive);
                highlightedImage.color = mHighlightedColor;
            });
        }

        private void StartAnimationPushDown()
        {
            CancelAnimation();
            LeanTween.scale(backgroundImage.gameObject, new Vector3(0.95f, 0.95f, 0.95f), 0.15f).setEaseInOutBack();
            LeanTween.moveLocalY(backgroundImage.gameObject, mInitialPosition.y - 5, 0.15f).setEaseInOutBack();
            mParticleSystem.Play();
        }

        private void StartAnimationPushUp()
        {
            CancelAnimation();
            LeanTween.scale(backgroundImage.gameObject, Vector3.one, 0.15f).setEaseInOutBack();
            LeanTween.moveLocalY(backgroundImage.gameObject, mInitialPosition.y, 0.15f).setEaseInOutBack();
        }

        public void StartAnimationError()
        {
            // The shake runs only while the overlay is visible. It rotates 5 degrees about z over
            // 0.1 s, ping-ponging through 3 repeats.
            if (highlightedImage.gameObject.activeSelf)
            {
                CancelAnimation();
                LeanTween.rotateLocal(backgroundImage.gameObject, new Vector3(0.0f, 0.0f, 5.0f), 0.1f)
                    .setEase(LeanTweenType.easeShake)
                    .setRepeat(3).setLoopPingPong();
            }
        }

        private void CancelAnimation()
        {
            LeanTween.cancel(backgroundImage.gameObject);
            // Resetting rotation keeps an interrupted shake from leaving the background tilted.
            backgroundImage.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        #region Handlers

        private void OnHoverArea(bool inside)
        {
            OnHover?.Invoke(this, inside);

            if (inside)
                StartAnimationPushDown();
            else
                StartAnimationPushUp();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        #endregion
    }
}
