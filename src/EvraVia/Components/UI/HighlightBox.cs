/*
 * Draws a rectangle with a LineRenderer around a UI RectTransform, pushed outward by an Inset
 * given in canvas pixels. Each frame it scrolls the line material's texture horizontally at
 * animationSpeed. SetTarget places the four corners once, so the box does not follow the target if
 * the target moves later.
 */
using UnityEngine;
using UnityEngine.UI;
using EvraVia.Models;

namespace EvraVia.Components.UI
{
    [RequireComponent(typeof(LineRenderer))]
    public class HighlightBox : MonoBehaviour
    {

        /// <summary>
        /// Amounts in canvas reference pixels that push each side outward; negative values pull a
        /// side in.
        /// </summary>
        public struct Inset
        {
            public float top;
            public float bottom;
            public float left;
            public float right;

            public Inset(float top, float bottom, float left, float right)
            {
                this.top = top;
                this.bottom = bottom;
                this.left = left;
                this.right = right;
            }
        }

        // Public ===============================

        public float animationSpeed;

        // Privates ===============================

        private LineRenderer mLineRenderer;

        // Init ===============================

        private void Awake()
        {
            mLineRenderer = GetComponent<LineRenderer>();
        }

        // Tweens ===============================

        private void Update()
        {
            // The X offset grows with the time since the level loaded, so the texture scrolls
            // steadily; a speed of 0 holds it still.
            Vector2 textureOffset = new Vector2(Time.timeSinceLevelLoad * animationSpeed, 1f);
            mLineRenderer.material.SetTextureOffset("_MainTex", textureOffset);
        }

        // Setup  ===============================

        public void SetTarget(RectTransform target, Inset expandInset, float thickness = 0.08f)
        {
            Vector3[] corners = new Vector3[4];
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, and the edits below depend on that order.
            target.GetWorldCorners(corners);

            // Pixels become world units through the first Canvas found, falling back to 100 when
            // there is none; a left inset of 20 at 100 moves both left corners 0.2 units.
            float refPixelsPerUnit = 100f;
            Canvas canvas = FindObjectOfType<Canvas>();
            if (canvas != null)
            {
                refPixelsPerUnit = canvas.referencePixelsPerUnit;
            }

            corners[0].x -= expandInset.left / refPixelsPerUnit;
            corners[0].y -= expandInset.bottom / refPixelsPerUnit;

            corners[1].x -= expandInset.left / refPixelsPerUnit;
            corners[1].y += expandInset.top / refPixelsPerUnit;

            corners[2].x += expandInset.right / refPixelsPerUnit;
            corners[2].y += expandInset.top / refPixelsPerUnit;

            corners[3].x += expandInset.right / refPixelsPerUnit;
            corners[3].y -= expandInset.bottom / refPixelsPerUnit;

            mLineRenderer.SetPositions(corners);

            mLineRenderer.startWidth = thickness;
            mLineRenderer.endWidth = thickness;

        }
    }

} // Components
