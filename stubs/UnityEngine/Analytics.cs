// Stand-in for Unity Analytics (UnityEngine.Analytics): each event is written to the log with its
// parameters; nothing is sent anywhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName) { CustomEvent(customEventName, null); }
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parts = new List<string>();
            if (eventData != null)
                foreach (var pair in eventData) parts.Add(pair.Key + "=" + pair.Value);
            Debug.Log("Analytics event: " + customEventName + " {" + string.Join(", ", parts) + "}");
        }
        public static void Transaction(string productId, decimal amount, string currency)
        {
            Debug.Log("Analytics transaction: " + productId + " " + amount + " " + currency);
        }
    }
}
