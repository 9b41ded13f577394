// Stand-in for UnityEngine.Cloud.Analytics.AnalyticsResult.
namespace UnityEngine.Cloud.Analytics
{
    public enum AnalyticsResult { Ok }
}
