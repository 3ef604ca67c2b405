/*
 * Displays a square board of TileView cells stored row by row in tileViews, with array index i
 * mapped to column i % Grid.SIZE and row i / Grid.SIZE. It turns tile hovers into
 * OnTileHasBeenTouched(x, y) and copies Tile data from a Grid into the views. It also animates the
 * whole board: a scale-and-fade in or out through the CanvasGroup, and quarter-turn rotations of
 * gridTransform. Rotation only changes the view, and the coordinates set in OnEnable stay the
 * same.
 */
using UnityEngine;
using UnityEngine.UI;
using EvraVia.Models;
using System;

namespace EvraVia.Components.UI
{

    [RequireComponent(typeof(CanvasGroup))]
    public class GridView : MonoBehaviour
    {

        public delegate void TileEvent(int x, int y);

        /// <summary>
        /// Raised with a tile's column and row each time its TileView reports a hover with inside
        /// set to true.
        /// </summary>
        public event TileEvent OnTileHasBeenTouched;

        // Parent Objects ===============================

        public RectTransform gridTransform;

        // Children Objects ===============================

        public TileView[] tileViews;

        // Privates ===============================

        private CanvasGroup mCanvasGroup;

        // Init ===============================

        private void Awake()
        {
            mCanvasGroup = GetComponent<CanvasGroup>();
        }

        private void OnEnable()
        {

            // Coordinates are set again on every enable; with SIZE 3, index 5 becomes x 2, y 1.
            int size = Grid.SIZE;

            for (int i = 0; i < tileViews.Length; i++)
            {

                int x = i % size;
                int y = i / size;

                tileViews[i].X = x;
                tileViews[i].Y = y;

                // Paired with the removal in OnDisable, so repeated enable and disable cycles do
                // not stack handlers.
                tileViews[i].OnHover += OnTileHover;
            }
        }

        private void OnDisable()
        {

            for (int i = 0; i < tileViews.Length; i++)
            {

                tileViews[i].OnHover -= OnTileHover;
            }
        }

        // Setup ===============================

        public void Setup(Tint tint)
        {

            for (int i = 0; i < tileViews.Length; i++)
            {

                // Only the first tile, at (0, 0), gets true as the second argument.
                tileViews[i].Setup(tint, (i == 0));
            }
        }
        public void Refresh(Grid grid)
        {

            Tile[,] tiles = grid.Tiles;
            int size = Grid.SIZE;
            int width = tiles.GetLength(0);
            int height = tiles.GetLength(1);

            for (int i = 0; i < tileViews.Length; i++)
            {

                int x = i % size;
                int y = i / size;
                // Skips views outside the Grid's array bounds, so with a smaller Grid the extra
                // views keep their earlier state.
                if (x < width && y < height)
                {

                    Tile tile = tiles[x, y];
                    tileViews[i].Refresh(tile);
                }
            }
        }

        // View ===============================

        public void ToggleUserInteraction(bool enable)
        {

            // Clearing both flags stops the tiles from receiving pointer events, so no hovers
            // reach OnTileHasBeenTouched.
            mCanvasGroup.interactable = enable;
            mCanvasGroup.blocksRaycasts = enable;
        }

        public void DisplayWithAnimation(float duration = 0.35f)
        {
            // Starts from zero scale and zero alpha, and setOnStart activates the GameObject once
            // the scale tween begins.
            transform.localScale = Vector3.zero;
            mCanvasGroup.alpha = 0f;

            LeanTween.scale((RectTransform)transform, new Vector3(1f, 1f), duration).setOnStart(() => { gameObject.SetActive(true); }).setEaseOutElastic();
            LeanTween.alphaCanvas(mCanvasGroup, 1f, duration);
        }

        public void DismissWithAnimation(float duration = 0.3f, System.Action onComplete = null, float delay = 0f)
        {

            // Both tweens use the same delay; onComplete is attached only to the fade, and the
            // object stays active at zero scale.
            LeanTween.scale((RectTransform)transform, Vector3.zero, duration).setDelay(delay).setEaseInElastic();
            LeanTween.alphaCanvas(mCanvasGroup, 0f, duration).setDelay(delay).setOnComplete(onComplete);
        }

        // Rotation ===============================

        public void RotateRandomly(Action onComplete = null)
        {
            // The int Range excludes 4, so this gives 0 to 3 quarter turns and 0 leaves the grid
            // still; ForceRotateRandomly picks 1 to 3, so it always turns.
            int quarterCount = UnityEngine.Random.Range(0, 4);
            Rotate(quarterCount, onComplete);
        }

        public void ForceRotateRandomly(Action onComplete = null)
        {
            int quarterCount = UnityEngine.Random.Range(1, 4);
            Rotate(quarterCount, onComplete);
        }

        public void RotateAndReset(Action onComplete = null)
        {

            // count1 (0 to 4) plus count2 = 4 - count1 makes a full turn, such as 1 then 3. With 4
            // the grid spins once and stops. With 0, Rotate still runs a 0.5 s tween with no
            // movement before the second part.
            int count1 = UnityEngine.Random.Range(0, 5);
            int count2 = 4 - count1;

            Rotate(count1, () => {

                if (count2 == 0)
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    return;
                }

                float delay = UnityEngine.Random.Range(0.25f, 0.5f);
                Rotate(count2, onComplete, delay);

            });
        }

        public void Rotate(int quarterCount, Action onComplete = null, float delay = 0f)
        {
            // Negative Z turns clockwise. Raw Euler values are tweened, so a start of 270 with 2
            // quarters goes from 270 to 90; two rotations started together both read the same
            // start angle.
            float eulerZ = -90f * quarterCount;
            Vector3 startEulerAngles = gridTransform.localRotation.eulerAngles;
            Vector3 endEulerAngles = new Vector3(0f, 0f, startEulerAngles.z + eulerZ);
            LeanTween.value(gridTransform.gameObject, startEulerAngles, endEulerAngles, 0.5f)
                     .setOnUpdate((Vector3 value) =>
                     {
                         gridTransform.localRotation = Quaternion.Euler(value);
                     })
                     .setDelay(delay)
                     .setOnComplete(onComplete);
        }

        public void ResetRotation()
        {
            // eulerAngles.z reads in 0 to 360, so a grid at 270 swings back three quarters to 0
            // rather than forward one.
            Vector3 startEulerAngles = gridTransform.localRotation.eulerAngles;
            Vector3 endEulerAngles = Vector3.zero;
            LeanTween.value(gridTransform.gameObject, startEulerAngles, endEulerAngles, 0.5f)
                     .setOnUpdate((Vector3 value) =>
                     {
                         gridTransform.localRotation = Quaternion.Euler(value);
                     });
        }

        public void StartAnimationError()
        {

            for (int i = 0; i < tileViews.Length; i++)
            {
                tileViews[i].StartAnimationError();
            }
        }

        // Highlight ===============================

        public void HighlightTile(int x, int y) {

            int size = Grid.SIZE;

            // Row-major index that matches OnEnable's mapping; x 1, y 2 with SIZE 3 gives 7. Only
            // the total is range-checked.
            int index = x + size * y;

            if (index >= 0 && index < tileViews.Length) {

                tileViews[index].Highlight();
            }
        }

        // TileView Events ===============================

        private void OnTileViewHasBeenTouched (int x, int y)
        {
            if (OnTileHasBeenTouched != null)
            {
                OnTileHasBeenTouched(x, y);
            }
        }

        private void OnTileHover(TileView tileView, bool inside)
        {
            // Only entries count, and exits (inside false) are dropped.
            if (inside)
            {
                OnTileViewHasBeenTouched(tileView.X, tileView.Y);
            }
        }
    }
} // Components
