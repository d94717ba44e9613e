// Stands in for the analytics SDK (Umeng.Analytics, Umeng.GA): every call is recorded in Calls and printed.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        // Every call made to Analytics and GA, in order, as "Name(arg, ...)".
        public static readonly List<string> Calls = new List<string>();

        /// <summary>
        /// Nothing reaches the Umeng service in this stub: each Analytics or GA call only adds its
        /// text to Calls and logs it, where the SDK reports it to Umeng.
        /// </summary>
        internal static void Record(string call)
        {
            Calls.Add(call);
            Debug.Log("[Umeng] " + call);
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Record("StartWithAppKeyAndChannelId(" + appKey + ", " + channelId + ")");
        }

        public static void SetLogEnabled(bool value)
        {
            Record("SetLogEnabled(" + value + ")");
        }

        public static void Event(string eventId)
        {
            Record("Event(" + eventId + ")");
        }

        public static void Event(string eventId, string label)
        {
            Record("Event(" + eventId + ", " + label + ")");
        }

        public static void onPause()
        {
            Record("onPause()");
        }

        public static void onResume()
        {
            Record("onResume()");
        }

        public static void onKillProcess()
        {
            Record("onKillProcess()");
        }
    }

    public static class GA
    {
        public static void StartLevel(string level)
        {
            Analytics.Record("GA.StartLevel(" + level + ")");
        }

        public static void FinishLevel(string level)
        {
            Analytics.Record("GA.FinishLevel(" + level + ")");
        }

        public static void FailLevel(string level)
        {
            Analytics.Record("GA.FailLevel(" + level + ")");
        }

        public static void SetUserLevel(int level)
        {
            Analytics.Record("GA.SetUserLevel(" + level + ")");
        }

        public static void Use(string item, int amount, double price)
        {
            Analytics.Record("GA.Use(" + item + ", " + amount + ", " + price + ")");
        }
    }
}
