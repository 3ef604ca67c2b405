/*
 * Decides when to ask for an app review and drives the FeedbackHUD singleton for loaders and
 * notifications. The review request needs both enough endless games and a score close to the
 * player's best, with both thresholds read from remote settings. Each HUD helper clears the other
 * kind of message first, so a loader and a notification are never pushed on top of each other.
 */
using TeltaVio.Components.UX;
using TeltaVio.Utilities;
using UnityEngine;

namespace EvraVia.Appendix
{
    public static class AppHelpers
    {
        public static void RequestReview(int score)
        {
            // Remote settings supply both thresholds. When the keys are absent, 25 games and 0.75
            // are used.
            var requiredGamesCount = RemoteSettings.GetInt("review.games.threshold", 25);
            if (Player.Instance.EndlessGamesCount < requiredGamesCount) return;

            var playerHighscore = Player.Instance.GetBestScore();
            var reachedPercent = RemoteSettings.GetFloat("review.highscore.reach.percentage", 0.75f);

            // With a best score of 200 and a ratio of 0.75, a score of 150 or more passes. A best
            // score of zero or less never leads to a prompt.
            if (playerHighscore <= 0 || score < playerHighscore * reachedPercent) return;

            var title = Localizer.String("review.popup.title");
            var message = Localizer.String("review.popup.message");
            var cancelLabel = Localizer.String("common.cancel");
            var reviewLabel = Localizer.String("common.review");

            TeltaVioSDK.InAppRatings.RequestReview("io.teltavio.evravia", title, message, cancelLabel, reviewLabel);
        }

        public static void DisplayLoader(string message, bool animated = true)
        {
            // Any notification on screen is dismissed before the loader is pushed.
            FeedbackHUD.Instance.DismissCurrentNotification();
            FeedbackHUD.Instance.PushLoader(message, ColorProvider.OffWhiteColor, animated);
        }

        public static void NotifyInfo(string message, bool skippable = true, float waitingTime = 2f)
        {
            // Each Notify method dismisses the loader first. All three push the same off-white
            // notification, with null as the second argument.
            FeedbackHUD.Instance.DismissLoader();
            FeedbackHUD.Instance.PushNotification(message, null, ColorProvider.OffWhiteColor, skippable, waitingTime);
        }

        public static void NotifySuccess(string message, bool skippable = true, float waitingTime = 2f)
        {
            FeedbackHUD.Instance.DismissLoader();
            FeedbackHUD.Instance.PushNotification(message, null, ColorProvider.OffWhiteColor, skippable, waitingTime);
        }

        public static void NotifyError(string message, bool skippable = true, float waitingTime = 2f)
        {
            FeedbackHUD.Instance.DismissLoader();
            FeedbackHUD.Instance.PushNotification(message, null, ColorProvider.OffWhiteColor, skippable, waitingTime);
        }
    }
}
