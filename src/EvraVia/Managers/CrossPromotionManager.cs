using TeltaVio.Utilities;
using UnityEngine;

namespace EvraVia.Managers
{
    // Promotes the studio's other games: nothing once No Ads is owned, the interstitial once a session.
    public class CrossPromotionManager : Singleton<CrossPromotionManager>
    {
        private const string kStoreURL = "market://search?q=pub:TeltaVio";

        protected CrossPromotionManager() : base() {}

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
