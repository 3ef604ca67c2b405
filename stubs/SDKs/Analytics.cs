// Stand-ins for Firebase Analytics and GameAnalytics: every screen and event is logged.
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string mText;
        public Parameter(string name, long value) { mText = name + "=" + value; }
        /// <summary>
        /// Rounds doubles to two decimals for the log; Firebase Analytics keeps the value as given.
        /// </summary>
        public Parameter(string name, double value) { mText = name + "=" + value.ToString("0.##", CultureInfo.InvariantCulture); }
        public override string ToString() { return mText; }
    }

    public static class FirebaseAnalytics
    {
        public static void SetCurrentScreen(string screenName, string screenClass) { Engine.Log("[analytics] screen " + screenName); }
        public static void LogEvent(string name) { Engine.Log("[analytics] " + name); }
        public static void LogEvent(string name, params Parameter[] parameters) { Engine.Log("[analytics] " + name + " " + string.Join(" ", parameters.Select(p => p.ToString()))); }
    }
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Engine.Log("[gameanalytics] business " + itemId + " " + amount + " " + currency);
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Engine.Log("[gameanalytics] business " + itemId + " " + amount + " " + currency + " (Google Play receipt)");
        }
    }
}
