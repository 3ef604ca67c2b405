/*
 * Sends gameplay and purchase events to Firebase Analytics and GameAnalytics. Firebase gets
 * screens, tutorial progress, game starts, used chances and game-over events, and GameAnalytics
 * gets purchases. Each sender except TrackScreen returns at once in debug builds. TrackGameOver
 * has no such check of its own, but both game-over senders it picks have one. Event names and
 * parameter keys are kept in private static strings that several methods share, so renaming one
 * changes every event that uses it.
 */
using Firebase.Analytics;
using GameAnalyticsSDK;
using EvraVia.Models;
using TeltaVio.Utilities;
using UnityEngine;
using UnityEngine.Purchasing;

namespace EvraVia.Appendix
{
    public static class Analytics
    {
        /// <summary>
        /// Firebase event names. The two that contain {0} are format strings, filled with a
        /// tutorial step number or an endless games count.
        /// </summary>
        private static string kEventTutorialStart = "TutorialStart";
        private static string kEventTutorialStepFormat = "TutorialStep_{0}";
        private static string kEventTutorialFinish = "TutorialFinish";
        private static string kEventGameStart = "GameStart";
        private static string kEventEndlessGameOver = "GameOver";
        private static string kEventEndlessGameOverWithGamesCount = "GameOver_{0}";
        private static string kEventMissionGameOver = "MissionGameOver";
        private static string kEventChanceUsed = "ChanceUsed";

        /// <summary>
        /// Parameter keys shared across events. cancelled_by_user is used by TrackTutorialFinish
        /// and by both game-over senders.
        /// </summary>
        private static string kParamScore = "score";
        private static string kParamUsedChance = "used_chance";
        private static string kParamTotalGameTime = "total_game_time";
        private static string kParamGameTime = "game_time";
        private static string kParamChanceGameTime = "chance_game_time";
        private static string kParamCancelledByUser = "cancelled_by_user";
        private static string kParamGoal = "goal";

        // SCREENS

        public static void TrackScreen(string name)
        {
            // Passing null as the second argument leaves Firebase's screen class unset. There is
            // no debug-build check here, so screens are reported from debug builds too.
            FirebaseAnalytics.SetCurrentScreen(name, null);
        }

        // BUSINESS

        public static void TrackPurchasedProduct(Product product, string itemType, string cartType)
        {
            if (Debug.isDebugBuild) { return; }

            var currency = product.metadata.isoCurrencyCode;
            // The price is sent in minor currency units. A localized price of 0.99 becomes
            // (int)99.00 = 99, and the cast truncates any fraction of a unit.
            var price = (int)(product.metadata.localizedPrice * 100);
            var productId = product.definition.id;

            // When the product has a receipt, the Google Play business event is sent with the
            // receipt's json and signature. Otherwise a plain business event is sent with the same
            // five values.
            if (product.hasReceipt)
            {
                string signatureString = null;
                string jsonString = null;
                // Reads Payload.json and Payload.signature from the receipt. If a field is missing
                // or is not a string, its variable stays null and the event is still sent with
                // that null.
                var receipt = new JSONObject(product.receipt);

                if (receipt.HasField("Payload"))
                {
                    var payload = receipt.GetField("Payload");

                    if (payload.HasField("json"))
                    {
                        var json = payload.GetField("json");
                        if (json.IsString) jsonString = json.str;
                    }

                    if (payload.HasField("signature"))
                    {
                        var signature = payload.GetField("signature");
                        if (signature.IsString) signatureString = signature.str;
                    }
                }

                GameAnalytics.NewBusinessEventGooglePlay(currency, price, itemType, productId, cartType, jsonString, signatureString);
            }
            else
            {
                GameAnalytics.NewBusinessEvent(currency, price, itemType, productId, cartType);
            }
        }

        // TUTORIAL

        public static void TrackTutorialStart()
        {
            if (Debug.isDebugBuild) { return; }

            FirebaseAnalytics.LogEvent(kEventTutorialStart);
        }

        public static void TrackTutorialStep(int step)
        {
            if (Debug.isDebugBuild) { return; }

            // For step 3 this gives the event name TutorialStep_3.
            var name = string.Format(kEventTutorialStepFormat, step.ToString());
            FirebaseAnalytics.LogEvent(name);
        }

        public static void TrackTutorialFinish(bool cancelled)
        {
            if (Debug.isDebugBuild) { return; }

            // The flag is sent as 1 or 0, because the parameter holds a number.
            var parameters = new[] {
                new Parameter(kParamCancelledByUser, cancelled ? 1 : 0)
            };

            FirebaseAnalytics.LogEvent(kEventTutorialFinish, parameters);
        }

        // GAME

        public static void TrackGameStart()
        {
            if (Debug.isDebugBuild) { return; }

            FirebaseAnalytics.LogEvent(kEventGameStart);
        }

        public static void TrackChanceUsed()
        {
            if (Debug.isDebugBuild) { return; }

            FirebaseAnalytics.LogEvent(kEventChanceUsed);
        }

        public static void TrackGameOver(GameConfig config, GameResult result)
        {
            // Modes other than Endless and Mission send nothing.
            switch (config.Mode)
            {
                case GameConfig.GameMode.Endless: TrackEndlessGameOver(config, result); break;
                case GameConfig.GameMode.Mission: TrackMissionGameOver(config, result); break;
            }
        }

        public static void TrackEndlessGameOver(GameConfig config, GameResult gameResult)
        {
            if (Debug.isDebugBuild) { return; }

            // Every bool is sent as 1 or 0. The same array is reused for both events below.
            var parameters = new[] {
                new Parameter(kParamScore, gameResult.Score),
                new Parameter(kParamUsedChance, gameResult.UsedChance ? 1 : 0),
                new Parameter(kParamTotalGameTime, gameResult.TotalGameTime),
                new Parameter(kParamGameTime, gameResult.GameTime),
                new Parameter(kParamChanceGameTime, gameResult.ChanceGameTime),
                new Parameter(kParamCancelledByUser, gameResult.CancelledByUser ? 1 : 0)
            };

            // Track endless generic event
            FirebaseAnalytics.LogEvent(kEventEndlessGameOver, parameters);

            // Only log the first few games.
            if (Player.Instance.EndlessGamesCount <= 10) {
                // Track early game indexes
                var eventOverWithCountString = string.Format(kEventEndlessGameOverWithGamesCount, Player.Instance.EndlessGamesCount);
                // With EndlessGamesCount = 4, a second event named GameOver_4 is sent with the
                // same parameters. Counts above 10 only produce the generic GameOver event.
                FirebaseAnalytics.LogEvent(eventOverWithCountString, parameters);
            }
        }

        public static void TrackMissionGameOver(GameConfig config, GameResult gameResult)
        {
            if (Debug.isDebugBuild) { return; }

            // Uses the endless parameters plus goal, which is SucceededGoal as 1 or 0. Only one
            // event is sent, with no per-count variant.
            var parameters = new[] {
                new Parameter(kParamGoal, gameResult.SucceededGoal ? 1 : 0),
                new Parameter(kParamScore, gameResult.Score),
                new Parameter(kParamUsedChance, gameResult.UsedChance ? 1 : 0),
                new Parameter(kParamTotalGameTime, gameResult.TotalGameTime),
                new Parameter(kParamGameTime, gameResult.GameTime),
                new Parameter(kParamChanceGameTime, gameResult.ChanceGameTime),
                new Parameter(kParamCancelledByUser, gameResult.CancelledByUser ? 1 : 0)
            };

            FirebaseAnalytics.LogEvent(kEventMissionGameOver, parameters);
        }
    }
}
