/*
 * Reports the cloud site code kept in preferences under CloudSiteCode, reading preferences on
 * every property access. The constructor first moves older settings that stored a cloud address in
 * EngineAddress over to that key.
 */
using Imagine.Interface.Primitives;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    public class PreferencesCloudSiteCodeProvider : ICloudSiteCodeProvider
    {
        private readonly IPreferences _preferences;

        public PreferencesCloudSiteCodeProvider(IPreferences preferences)
        {
            _preferences = preferences;
            string engineAddress = _preferences.GetString("EngineAddress");

            // The match is case-insensitive. For example, EngineAddress "TestCloud" with DomainId
            // "1234" stores "1234@TEST" and deletes both old keys, so the move happens only once.
            // A missing DomainId gives an empty code, which HasValidSiteCode treats as invalid.
            if (engineAddress != null && engineAddress.ToLower().Contains("cloud"))
            {
                string domainId = _preferences.GetString("DomainId") ?? string.Empty;
                if (engineAddress.ToLower() == "testcloud")
                    domainId += "@TEST";
                _preferences.SetString("CloudSiteCode", domainId);
                _preferences.DeleteKey("DomainId");
                _preferences.DeleteKey("EngineAddress");
            }
        }

        public bool HasValidSiteCode
        {
            get { return !string.IsNullOrEmpty(_preferences.GetString("CloudSiteCode")); }
        }

        public string SiteCode
        {
            get { return SiteCodeInfo.Parse(_preferences.GetString("CloudSiteCode")).SiteCode; }
        }

        public string EnvironmentPrefix
        {
            get { return SiteCodeInfo.Parse(_preferences.GetString("CloudSiteCode")).EnvironmentPrefix; }
        }
    }
}
