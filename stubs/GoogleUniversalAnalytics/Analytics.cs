// Stand-in for the Google Universal Analytics plugin's Analytics component. The static settings
// are read when the component wakes up, which then makes the shared tracker (gua) available.
// Nothing is sent.
using UnityEngine;

public class Analytics : MonoBehaviour
{
    /// <summary>
    /// Null until an Analytics component has woken up; callers skip their hits while it is null.
    /// </summary>
    public static GoogleUniversalAnalytics gua;

    public static string appVersion;
    public static string appName;
    public static string trackingID;

    /// <summary>
    /// Prefix of the event named after each newly loaded level.
    /// </summary>
    public static string newLevelAnalyticsEventPrefix;

    void Awake()
    {
        if (gua == null)
        {
            gua = new GoogleUniversalAnalytics();
        }
    }
}
