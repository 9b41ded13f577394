// Stand-in for UnityEngine.Cloud.Analytics.UnityAnalytics: each event is logged.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Cloud.Analytics
{
    public static class UnityAnalytics
    {
        /// <summary>
        /// Logged only, always Ok; Unity's real call sends it and can fail.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics event: " + customEventName + " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}");
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Debug.Log("Analytics transaction: " + productId + " " + amount + " " + currency);
            return AnalyticsResult.Ok;
        }
    }
}
