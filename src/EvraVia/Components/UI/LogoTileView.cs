/*
 * Sets one logo tile's highlight image to a Tint's tileColor and shows or hides it; Refresh leaves
 * backgroundImage untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using EvraVia.Models;

namespace EvraVia.Components.UI
{
    public class LogoTileView : MonoBehaviour
    {

        // Children Objects =========================

        public Image backgroundImage;
        public Image highlightedImage;

        // View ===============================

        public void Refresh(bool active, Tint tint)
        {
            highlightedImage.color = tint.tileColor;
            highlightedImage.gameObject.SetActive(active);
        }
    }
} // Components
