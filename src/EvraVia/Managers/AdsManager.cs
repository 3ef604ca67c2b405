/*
 * Wraps Unity Ads for the game. Warmup initialises the service. Banners and interstitials are
 * skipped while the player owns the no-ads product, and rewarded videos report through two static
 * events. While enabled, the manager listens to Player.OnProductNoAdsActivated, so buying that
 * product hides the banner at once.
 */
using TeltaVio.Utilities;
using UnityEngine.Advertisements;

namespace EvraVia.Managers
{
    public class AdsManager : Singleton<AdsManager>
    {
        public delegate void RewardEvent(string identifier, int amount);
        public delegate void CloseEvent(bool finished);

        public static event RewardEvent OnRewardedVideoDidReward;
        public static event CloseEvent OnRewardedVideoDidClose;

        private const string kGameId = "io.teltavio.9tiles";
        private const string kRewardedVideoPlacement = "rewardedvideo_chance";

        protected AdsManager() : base() {}

        private void OnEnable()
        {
            Player.OnProductNoAdsActivated += HideBanner;
        }

        private void OnDisable()
        {
            Player.OnProductNoAdsActivated -= HideBanner;
        }

        public void Warmup()
        {
            Advertisement.Initialize(kGameId);
        }

        public void ShowBanner(string placement, bool bottom)
        {
            if (Player.Instance.HasProductNoAds) return;

            Advertisement.Banner.SetPosition(bottom ? BannerPosition.BOTTOM_CENTER : BannerPosition.TOP_CENTER);
            Advertisement.Banner.Show(placement);
        }

        public void HideBanner()
        {
            Advertisement.Banner.Hide();
        }

        public void ShowInterstitial(string placement)
        {
            if (Player.Instance.HasProductNoAds || !Advertisement.IsReady(placement)) return;

            // The timestamp is set only when an interstitial is actually shown, before the ad
            // starts.
            Player.Instance.LastInterstitialTimestamp = PRUtils.GetUnixTimestamp();
            Advertisement.Show(placement, null);
        }

        public bool HasAvailableRewardedVideo()
        {
            // Readiness is checked for the fixed chance placement, whatever placement
            // ShowRewardedVideo is later given.
            return Advertisement.IsReady(kRewardedVideoPlacement);
        }

        public void ShowRewardedVideo(string placement)
        {
            Advertisement.Show(placement, new ShowOptions { resultCallback = (result) => {
                // Only a Finished result rewards, with amount 1 and the placement as identifier;
                // any other result still raises the close event, with false.
                bool finished = result == ShowResult.Finished;
                if (finished && OnRewardedVideoDidReward != null) OnRewardedVideoDidReward(placement, 1);
                if (OnRewardedVideoDidClose != null) OnRewardedVideoDidClose(finished);
            }});
        }
    }
}
