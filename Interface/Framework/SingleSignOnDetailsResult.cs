namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The single sign-on settings of a site: whether they loaded, whether SSO is on, and its
    /// realm and dispatcher page.
    /// </summary>
    public class SingleSignOnDetailsResult
    {
        public bool SettingsLoaded { get; set; }
        public bool SsoEnabled { get; set; }
        public string Realm { get; set; }
        public string DispatcherPage { get; set; }
    }
}
