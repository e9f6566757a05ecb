// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics): nothing is sent; every call it
// is given is recorded in GameAnalytics.recordedEvents and logged with Debug.Log.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Source = 1,
        Sink = 2
    }

    public class GameAnalyticsEvent
    {
        public string name;
        public object[] args;

        public GameAnalyticsEvent(string name, object[] args)
        {
            this.name = name;
            this.args = args;
        }

        public override string ToString()
        {
            return name + "(" + string.Join(", ", args) + ")";
        }
    }

    public class GameAnalytics : MonoBehaviour
    {
        public static readonly List<GameAnalyticsEvent> recordedEvents = new List<GameAnalyticsEvent>();

        static GameAnalytics()
        {
            EngineHost.Booted += recordedEvents.Clear;
        }

        static void Record(string name, params object[] args)
        {
            GameAnalyticsEvent e = new GameAnalyticsEvent(name, args);
            recordedEvents.Add(e);
            Debug.Log("GameAnalytics: " + e);
        }

        /// <summary>
        /// The real SDK's Initialize sets the SDK up from its settings asset; this stub only
        /// records the call.
        /// </summary>
        public static void Initialize()
        {
            Record("Initialize");
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Record("NewBusinessEventGooglePlay", currency, amount, itemType, itemId, cartType, receipt, signature);
        }

        public static void NewDesignEvent(string eventName)
        {
            Record("NewDesignEvent", eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Record("NewDesignEvent", eventName, eventValue);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("NewResourceEvent", flowType, currency, amount, itemType, itemId);
        }

        public static void SetCustomDimension01(string customDimension)
        {
            Record("SetCustomDimension01", customDimension);
        }

        public static void SetCustomDimension02(string customDimension)
        {
            Record("SetCustomDimension02", customDimension);
        }

        public static void SetCustomDimension03(string customDimension)
        {
            Record("SetCustomDimension03", customDimension);
        }
    }
}
