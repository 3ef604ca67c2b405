/*
 * Decides whether cross-promotion may be shown, from the player's no-ads purchase and a
 * once-per-session interstitial flag, and opens the store's publisher search page.
 */
using TeltaVio.Utilities;
using UnityEngine;

namespace EvraVia.Managers
{
    public class CrossPromotionManager : Singleton<CrossPromotionManager>
    {
        private const string kStoreURL = "market://search?q=pub:TeltaVio";

        protected CrossPromotionManager() : base() {}

        /// <summary>
        /// Nothing in this class sets it; until a caller does, the interstitial check depends only
        /// on the no-ads purchase.
        /// </summary>
        public bool HasAlreadyDisplayedInterstitialDuringSession { get; set; }

        public bool ShouldDisplayCrossPromotionView()
        {
            return !Player.Instance.HasProductNoAds;
        }

        public bool ShouldDisplayCrossPromotionInterstitial()
        {
            return ShouldDisplayCrossPromotionView() && !HasAlreadyDisplayedInterstitialDuringSession;
        }

        public void DisplayStorePage()
        {
            Application.OpenURL(kStoreURL);
        }
    }
}
