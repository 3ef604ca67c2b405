/*
 * An animated logo built from tile views coloured from tintBundle. Awake paints every tile except
 * index 4, and this code never paints index 4. Show fades the logo in, scales it to half size and
 * rotates it, and it starts a coroutine that recolours a random tile each second. Dismiss reverses
 * these tweens and stops the coroutine. Show and Dismiss both cancel every tween on this object
 * first, so either one can interrupt the other.
 */
using UnityEngine;
using UnityEngine.UI;
using EvraVia.Models;
using System;
using System.Collections;

namespace EvraVia.Components.UI
{

    [RequireComponent(typeof(CanvasGroup))]
    public class LogoGridView : MonoBehaviour
    {

        // Editor View ===============================

        public TintBundle tintBundle;

        // Props ===============================

        public LogoTileView[] tileViews;
        public RectTransform gridTransform;

        // Privates ===============================

        private CanvasGroup mCanvasGroup;

        /// <summary>
        /// Handle of the running recolour loop, or null when stopped; StartAnimation stops any old
        /// loop first, so only one runs.
        /// </summary>
        private Coroutine mAnimationCoroutine;

        // Init ===============================

        private void Awake()
        {
            mCanvasGroup = GetComponent<CanvasGroup>();

            for (int i = 0; i < tileViews.Length; i++)
            {
                if (i != 4)
                {
                    // Tile i takes tint i, so the bundle needs a tint for every tile index other
                    // than 4.
                    tileViews[i].Refresh(true, tintBundle.tints[i]);
                }
            }
        }

        // View ===============================

        public void Show(float duration, Action onComplete = null)
        {
            LeanTween.cancel(gameObject);
            // Resets scale and alpha, so Show always starts from nothing, even when it interrupts
            // Dismiss.
            transform.localScale = Vector3.zero;
            mCanvasGroup.alpha = 0f;

            StartAnimation();
            LeanTween.alphaCanvas(mCanvasGroup, 1f, duration);
            LeanTween.scale(gameObject, new Vector3(0.5f, 0.5f, 0.5f), duration);
            // Rotates from 0 to -55 degrees while the other tweens fade in and scale to 0.5;
            // onComplete is attached only to the rotation.
            LeanTween.value(gameObject, 0f, -55f, duration)
                     .setOnUpdate((float value) =>
                     {
                         transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, value));
                     })
                     .setOnComplete(onComplete);
        }

        public void Dismiss(float duration, Action onComplete = null)
        {
            LeanTween.cancel(gameObject);
            StopAnimation();

            LeanTween.alphaCanvas(mCanvasGroup, 0f, duration);
            LeanTween.scale(gameObject, Vector3.zero, duration);
            // DeltaAngle turns the 0 to 360 reading into -180 to 180, so after Show's -55 (read as
            // 305) the rotation runs from -55 to 55, not from 305.
            LeanTween.value(gameObject, Mathf.DeltaAngle(0f, transform.rotation.eulerAngles.z), 55f, duration)
                     .setOnUpdate((float value) =>
                     {
                         transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, value));
                     })
                     .setOnComplete(onComplete);
        }

        // Tween ===============================

        private void StartAnimation()
        {
            StopAnimation();
            mAnimationCoroutine = StartCoroutine(AnimationHandler());
        }

        private void StopAnimation()
        {
            if (mAnimationCoroutine != null)
            {
                StopCoroutine(mAnimationCoroutine);
                mAnimationCoroutine = null;
            }
        }

        private IEnumerator AnimationHandler()
        {
            while (true)
            {
                // The wait comes before the first change, so for the first second the tiles keep
                // the colours they already had.
                yield return new WaitForSeconds(1f);
                ChangeRandomTile();
            }
        }

        private void ChangeRandomTile()
        {
            int index = UnityEngine.Random.Range(0, tintBundle.tints.Length);
            Tint randomTint = tintBundle.tints[index];

            int randomIndex = UnityEngine.Random.Range(0, tileViews.Length);

            // A pick of 4 skips this tick with nothing changed, so on average a tile changes
            // slightly less than once a second.
            if (randomIndex == 4) return;

            LogoTileView tileView = tileViews[randomIndex];
            tileView.Refresh(true, randomTint);

            LeanTween.cancel(tileView.gameObject);
            // setLoopPingPong(1) shrinks the tile to 0.9 and back once, about 0.25 s each way.
            LeanTween.scale(tileView.gameObject, new Vector3(0.9f, 0.9f, 0.9f), 0.25f).setEaseInOutBack().setLoopPingPong(1);
        }

        private void DisplayStaticTiles()
        {
            // Reads tints 0 through 8, so the bundle needs at least nine; slots 4 and 5 both get
            // tint 0, but slot 4 is never applied.
            Tint[] tints = new Tint[9];
            tints[0] = tintBundle.tints[5];
            tints[1] = tintBundle.tints[2];
            tints[2] = tintBundle.tints[6];
            tints[3] = tintBundle.tints[4];
            tints[4] = tintBundle.tints[0];
            tints[5] = tintBundle.tints[0];
            tints[6] = tintBundle.tints[8];
            tints[7] = tintBundle.tints[1];
            tints[8] = tintBundle.tints[7];

            for (int i = 0; i < tileViews.Length; i++)
            {
                if (i != 4)
                {
                    tileViews[i].Refresh(true, tints[i]);
                }
            }
        }
    }
} // Components
