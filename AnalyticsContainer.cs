using UnityEngine;

/// <summary>
/// Container object which initializes the Analytics MonoBehaviour
/// </summary>
public class AnalyticsContainer : MonoBehaviour
{
    #region Constants

    private const string GoogleAnalyticsProductionId = "UA-PRODUCTION-ID";
    private const string GoogleAnalyticsTestId = "UA-TEST-ID";

    private const string GoogleAnalyticsProductionName = "Unity Client (Production)";
    private const string GoogleAnalyticsTestName = "Unity Client (Test)";

    //This is used to determine whether we are running a dev copy. Dev copies cannot have a build number
    //similar to release copies
    private const string DevVersion = "1.0.42";

    private const string Production = "Production";

    #endregion

    #region Methods

    /// <summary>
    /// On start - insert the correct google analytics parameters - based on whether we are part of a release
    /// or a dev copy. We must have this kind of logic since:
    /// 1) Android apps are not allowed to have multiple builds under the same build number. As such, results 
    /// from multiple dev copies will be in the same location. To keep these build results distinct, version numbers
    /// in dev copies tends to be the same
    /// 2) Having them in the same location hampers the research we can do, since dev tests would be mixed up
    /// with release results. As such, we need to separate release copies from all other copies
    /// For the above reasons, we decided on the following logic:
    /// a) If the version number is not DevVersion and the Mode resource contains "Production" -> we are in a
    /// release build. We will hence run on the PRODUCTION profile
    /// b) Otherwise (a dev build, a missing version or a non-production mode) -> we will run on the TEST profile
    /// </summary>
    public void Start()
    {
        var trackingProfile = GoogleAnalyticsTestId;
        var profileName = GoogleAnalyticsTestName;
        var version = GetTextAsset("Version");
        if (string.IsNullOrEmpty(version))
        {
            // A missing or empty Version resource is treated as a dev copy, which forces the test
            // profile below.
            version = DevVersion;
        }

        var isProduction = false;
        var mode = GetTextAsset("Mode");
        // Contains is a case-sensitive substring match, so any mode text including "Production"
        // counts; a missing Mode resource stays non-production.
        if (!string.IsNullOrEmpty(mode) && mode.Contains(Production))
        {
            isProduction = true;
        }

        // Both conditions are needed: a production mode with the shared dev version still reports
        // to the test profile, so dev copies never mix with release data.
        if (version != DevVersion && isProduction)
        {
            trackingProfile = GoogleAnalyticsProductionId;
            profileName = GoogleAnalyticsProductionName;
        }

        // These static settings must be set before AddComponent, since the Analytics component is
        // created with whatever values are present at that moment.
        Analytics.appVersion = version;
        Analytics.appName = profileName;
        Analytics.trackingID = trackingProfile;
        gameObject.AddComponent<Analytics>();
    }

    private string GetTextAsset(string path)
    {
        string textAsset = null;
        // Returns null when the resource is absent or is not a TextAsset, letting callers fall
        // back to test defaults.
        if (Resources.Load(path) is TextAsset version)
        {
            textAsset = version.text;
        }

        return textAsset;
    }

    #endregion
}
