/*
 * Exposes the button inside its bar so the settings panel can wire clicks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvraVia.Components.UI
{
    public class SettingsOption : MonoBehaviour
    {
        public BarButton barButton;

        public Button RawButton => barButton.RawButton;
    }
}
