using UnityEngine;

namespace TeltaVio.Utilities
{
    public static class Device
    {
        // iPhone X and later: the tall screen with a notch.
        public static bool OniPhoneX
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer && (float)Screen.height / Screen.width > 2.1f; }
        }

        public static float Width { get { return Screen.width; } }

        public static float Height { get { return Screen.height; } }
    }
}
