/*
 * Exposes the Unity Button inside the attached SquareButton, read afresh on each access.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvraVia.Components.UI
{
    public class BarButton : MonoBehaviour
    {
        public SquareButton button;

        public Button RawButton
        {
            get { return button.RawButton; }
        }
    }
}
