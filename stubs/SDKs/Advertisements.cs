// Stand-in for Unity Ads (UnityEngine.Advertisements), the ad network: banners and interstitials are
// logged; once initialised, every placement is ready and a video is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished }
    public enum BannerPosition { TOP_CENTER, BOTTOM_CENTER }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; internal set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
            Engine.Log("[ads] initialised " + gameId);
        }

        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Engine.Log("[ads] show " + placementId);
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }

        public static class Banner
        {
            public static void SetPosition(BannerPosition position) { }
            public static void Show(string placementId) { Engine.Log("[ads] banner " + placementId); }
            public static void Hide() { Engine.Log("[ads] banner hidden"); }
        }
    }
}
