/*
 * Animates a start button. Start pops it from scale 0 to 1 with a bounce, after which an idle
 * pulse loops between 1 and 0.95. The pointer handlers switch between a pushed pose (scale 0.9, 5
 * units below the y from Awake) and the rest pose, and the idle pulse restarts after release.
 * isPointerDown and isPointerExit track a press that leaves and re-enters the button so the pose
 * matches where the pointer is. Dismiss stops every tween and shrinks and fades the button out
 * over 0.25 s.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EvraVia.Components.UI
{
    [RequireComponent(typeof(Button))]
    public class StartButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler,
        IPointerExitHandler
    {
        private Button mButton;
        private bool isPointerDown;
        private bool isPointerExit;
        private float mRestY;

        private void Awake()
        {
            mButton = GetComponent<Button>();
            mRestY = transform.localPosition.y;
        }

        private void Start()
        {
            Show();
        }

        public bool Interactable
        {
            set => mButton.interactable = value;
            get => mButton.interactable;
        }

        public void Show()
        {
            transform.localScale = new Vector3(0, 0);
            LeanTween.scale(gameObject, new Vector2(1, 1), 0.25f).setEaseOutBounce().setOnComplete(() =>
            {
                StartInfiniteScale();
            });
        }

        public void Dismiss()
        {
            LeanTween.cancel(gameObject);
            var time = 0.25f;
            LeanTween.scale(gameObject, new Vector2(0, 0), time).setEaseOutQuad();
            LeanTween.alpha(transform as RectTransform, 0, time).setEaseOutQuad();
        }

        private void StartInfiniteScale()
        {
            LeanTween.cancel(gameObject);
            // The pulse runs 1.25 s each way, linearly, and repeats until something cancels tweens
            // on this object.
            LeanTween.scale(gameObject, new Vector3(0.95f, 0.95f, 0.95f), 1.25f).setRepeat(-1).setLoopPingPong()
                .setEaseLinear();
        }

        private void StartPushButtonAnimation()
        {
            // Cancelling stops the idle pulse; otherwise two scale tweens would fight over the
            // same object.
            LeanTween.cancel(gameObject);
            LeanTween.scale(gameObject, new Vector3(0.9f, 0.9f, 0.9f), 0.15f).setEaseInOutBack();
            LeanTween.moveLocalY(gameObject, mRestY - 5, 0.15f).setEaseInOutBack();
        }

        private void StartUnpushButtonAnimation()
        {
            LeanTween.cancel(gameObject);
            LeanTween.scale(gameObject, Vector3.one, 0.15f).setEaseInOutBack();
            // The idle pulse restarts only after the return tween completes, so it begins from the
            // rest pose.
            LeanTween.moveLocalY(gameObject, mRestY, 0.15f).setEaseInOutBack()
                .setOnComplete(() =>
                {
                    StartInfiniteScale();
                });
        }

        #region Handlers

        public void OnPointerDown(PointerEventData eventData)
        {
            isPointerDown = true;
            StartPushButtonAnimation();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPointerDown = false;

            // Trace: down pushes, exit while held unpushes, enter while held pushes again, and up
            // inside unpushes. If the pointer is released outside, exit has already unpushed, so
            // returning here avoids a second unpush.
            if (isPointerExit) return;
            StartUnpushButtonAnimation();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isPointerExit = false;
            if (!isPointerDown) return;

            StartPushButtonAnimation();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isPointerExit = true;
            if (!isPointerDown) return;

            StartUnpushButtonAnimation();
        }

        #endregion
    }
}
