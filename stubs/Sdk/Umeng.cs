// Stand-in for the Umeng analytics SDK (namespace Umeng): every call is logged to the console.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void Start()
        {
            Debug.Log("[Umeng] Start");
        }

        /// <summary>
        /// The flag is only printed: events here are logged whether it is true or false, while the
        /// Umeng SDK uses it to switch its own logging on or off.
        /// </summary>
        public static void SetLogEnabled(bool value)
        {
            Debug.Log("[Umeng] SetLogEnabled " + value);
        }

        public static void Event(string eventId)
        {
            Debug.Log("[Umeng] Event " + eventId);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Debug.Log("[Umeng] Event " + eventId + " " + Describe(attributes));
        }

        public static void Event(string eventId, Dictionary<string, string> attributes, int value)
        {
            Debug.Log("[Umeng] Event " + eventId + " " + Describe(attributes) + " value=" + value);
        }

        static string Describe(Dictionary<string, string> attributes)
        {
            if (attributes == null)
            {
                return "{}";
            }
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> pair in attributes)
            {
                pairs.Add(pair.Key + "=" + pair.Value);
            }
            return "{" + string.Join(", ", pairs) + "}";
        }
    }

    public static class GA
    {
        public static void ProfileSignIn(string userId, string provider)
        {
            Debug.Log("[Umeng] ProfileSignIn " + userId + " provider=" + provider);
        }

        public static void Buy(string item, int amount, double price)
        {
            Debug.Log("[Umeng] Buy " + item + " x" + amount + " price=" + price);
        }
    }
}
