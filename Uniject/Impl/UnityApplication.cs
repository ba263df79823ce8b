/*
 * Implements the application interface on Unity: platform flags, paths, version numbers,
 * reachability, a caching mode chosen from preferences and platform, and URL opening. Load tears
 * down the current scene's disposable objects and assets before loading the named level. The
 * configuration text, the absolute URL and the parsed major and minor Unity versions are read
 * lazily and kept in fields. OpenUrl uses a preference to launch a named desktop browser and falls
 * back to Unity's default opener whenever the preference, the URL or the browser lookup doesn't
 * fit.
 */
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityApplication : IApplication
    {
        private const string ContainerGameObjectName = "ActivityOrchestrator";

        public const CachingMode DefaultCachingMode = CachingMode.LimitedCaching;

        private readonly IPreferences _preferences;
        private readonly ILogger _logger;
        private readonly IResourceLoader _resourceLoader;
        private string _appConfiguration;

        /// <summary>
        /// Slot 0 holds the major version and slot 1 the minor; zero means not yet parsed.
        /// </summary>
        private readonly int[] _unityVersionInts = new int[2];

        public UnityApplication(IPreferences preferences, IResourceLoader resourceLoader, ILogger logger)
        {
            _preferences = preferences;
            _resourceLoader = resourceLoader;
            _logger = logger;
        }
        public event System.EventHandler BeforeLoad;
        public virtual event System.EventHandler WindowActivated;
        /// <summary>
        /// BeforeLoad fires before anything is destroyed, and unused assets are unloaded only after
        /// the level load has been requested.
        /// </summary>
        public void Load()
        {
            BeforeLoad.RaiseEvent(this, System.EventArgs.Empty);
            // An object survives when it or any of its parents carries a PersistGameObject
            // component.
            System.Func<GameObject, bool> ShouldDestory = (go) =>
            {
                if (go.GetComponent<PersistGameObject>() != null || go.GetComponentsInParent<PersistGameObject>().Length > 0)
                    return false;
                return true;
            };
            iTween.Stop();
			GameObject orchestrator = GameObject.Find(ContainerGameObjectName);
			global::UnityEngine.Object.Destroy(orchestrator);
            // Every loaded AudioClip is destroyed, with no persistence check.
            foreach (AudioClip resource in global::UnityEngine.Object.FindObjectsOfType(typeof(AudioClip)))
            {
                global::UnityEngine.Object.Destroy(resource);
            }

            foreach (MeshRenderer resource in global::UnityEngine.Object.FindObjectsOfType(typeof(MeshRenderer)))
            {
                // Renderers are skipped when tagged DoNotDestroyTexture, when they belong to a
                // text mesh, or when persisted; the rest lose both their material's main texture
                // and the material itself.
                if (resource.gameObject.tag == "DoNotDestroyTexture" || resource.gameObject.GetComponent<TextMesh>() != null)
                    continue;
                if (!ShouldDestory(resource.gameObject))
                    continue;
                global::UnityEngine.Object.Destroy(resource.material.mainTexture);
                global::UnityEngine.Object.Destroy(resource.material);
            }

            Application.LoadLevel("ILE");

            Resources.UnloadUnusedAssets(); // call in the unity docs, though not enfored in API.
        }

        public void QuitApplication()
        {
            Application.Quit();
        }

        public bool IsMacAppstoreRelease()
        {
            // The configuration is loaded once. A missing asset is stored as an empty string so
            // that later calls skip the load.
            if (_appConfiguration == null)
            {
                ITextAsset configuration = _resourceLoader.LoadTextAsset("AppConfiguration");
                _appConfiguration = configuration == null ? string.Empty : configuration.Text;
            }

            if (_appConfiguration != null)
            {
                // Matching ignores case, so "isMacAppstoreRelease=FALSE" returns false; with no
                // match the method returns true.
                var isMacAppstoreReleaseMatch = Regex.Match(_appConfiguration, @"isMacAppstoreRelease\=(true|false)", RegexOptions.IgnoreCase);
                if (isMacAppstoreReleaseMatch.Success)
                    return bool.Parse(isMacAppstoreReleaseMatch.Groups[1].ToString().ToLower());
            }
            return true;
        }

        public string Platform { get { return Application.platform.ToString(); } }
        public string OperatingSystem { get { return SystemInfo.operatingSystem; } }
        public int SystemMemorySize { get { return SystemInfo.systemMemorySize; } }
        public bool HasMicrophone { get { return Microphone.devices.Length > 0; } }

        public bool IsEditor { get { return Application.isEditor; } }
        public bool IsStandaloneWindows { get { return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor; } }
        public bool IsStandaloneOSX { get { return Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer; } }
        public virtual bool IsTouchScreen { get { return IsIPad || IsAndroid || (IsMetro && Input.multiTouchEnabled); } }
        public virtual bool HasPhysicalKeyboard { get { return !IsIPad && !IsAndroid; } }
        public bool IsWebPlayer { get { return Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer; } }
        public bool IsChromeBook { get { return Application.platform == RuntimePlatform.NaCl; } }
        public bool IsAndroid { get { return Application.platform == RuntimePlatform.Android; } }
        public bool IsIPad { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }
        public bool IsMetro { get { return Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX64 || Application.platform == RuntimePlatform.MetroPlayerX86; } }
        public bool IsWebGL { get { return Application.platform == RuntimePlatform.WebGLPlayer; } }


        /// <summary>
        /// Web, Chrome OS and WebGL builds get NoCaching whatever the preference says. On other
        /// platforms an empty or unparsable CachingMode preference yields DefaultCachingMode.
        /// </summary>
        public CachingMode CachingMode
        {
            get
            {
                CachingMode cachingMode;
                var cachingSetting = _preferences.GetString("CachingMode");

                if (IsWebPlayer || IsChromeBook || IsWebGL) cachingMode = CachingMode.NoCaching; // we do not support caching for builds that do not have persistent storage access (web/chrome) 
                else if (string.IsNullOrEmpty(cachingSetting) || !cachingSetting.ToEnum(out cachingMode)) cachingMode = DefaultCachingMode;

                return cachingMode;
            }
        }

        public void OpenUrl(string url)
        {
            // Each fallback below hands the URL to Unity's default opener, so the URL is opened
            // whichever step fails.
            string browserPref = _preferences.GetString("CustomBrowser");
            if (string.IsNullOrEmpty(browserPref))
            {
                UnityEngine.Application.OpenURL(url);
                return;
            }

            // Only http or https URLs built from letters, digits and -+/?=_.% pass. A URL
            // containing a space, a quote or an & is rejected, so it can be wrapped in double
            // quotes as a single argument below.
            if (!Regex.IsMatch(url, @"^https?://[-+a-zA-Z0-9/?=_.%]+$"))
            {
                _logger.Error("Failed to validate URL: " + url + ", giving up on custom browser launch.");
                UnityEngine.Application.OpenURL(url);
                return;
            }

            // The preference matches any alias of a browser regardless of case, so "google chrome"
            // and "CHROME" both find the Chrome entry.
            BrowserInfo browserInfo = _browsers.FirstOrDefault(browser => browser.Names.Any(x => browserPref.ToLowerInvariant().Equals(x.ToLowerInvariant())));
            if (browserInfo == null)
            {
                _logger.Error("Unknown browser: " + browserPref + ", giving up on custom browser launch.");
                UnityEngine.Application.OpenURL(url);
                return;
            }

            // The launch fields for the current OS are used. A browser with no entry for this OS,
            // such as IE on OSX, falls back to the default opener.
            string launchPath = IsStandaloneWindows ? browserInfo.LaunchWindows : browserInfo.LaunchOSX;
            // On Windows the executable gets only the quoted URL. Elsewhere the OSX prefix comes
            // first, so Safari is launched as open with -a 'Safari' followed by the quoted URL.
            // Any platform other than the Windows player or editor takes the OSX fields.
            string arguments = IsStandaloneWindows ? "\"" + url + "\"" : browserInfo.LaunchOSXArgs + " \"" + url + "\"";

            if (launchPath == null)
            {
                _logger.Error("Unsupported browser on this OS: " + browserPref + ", giving up on custom browser launch.");
                UnityEngine.Application.OpenURL(url);
                return;
            }

            _logger.Debug("Launching custom browser: " + launchPath + " " + arguments);

            System.Diagnostics.Process.Start(launchPath, arguments);
        }

        public void ExternalCall(string function, params object[] data)
        {
        }

        public void ExternalEval(string script)
        {
        }

        public string DataPath { get { return Application.dataPath; } }
        public string PersistentDataPath { get { return Application.persistentDataPath; } }

		public string SrcValue { get { return Application.srcValue; } }

        private string _AbsoluteURL = null;
        /// <summary>
        /// Reads Unity's absolute URL on first access and caches it. The setter overrides the
        /// cached value, and setting null makes the next read fetch Unity's value again.
        /// </summary>
        public string AbsoluteUrl
        {
            get
            {
                if (_AbsoluteURL == null)
                    _AbsoluteURL = Application.absoluteURL;
                return _AbsoluteURL; 
            }
            set { _AbsoluteURL = value; }
        }

        public string UnityVersion { get { return Application.unityVersion; } }

        public int MajorUnityVersion
        {
            // Parses on demand whenever the stored major number is below 1, so a failed parse is
            // retried on every read.
            get { if (_unityVersionInts[0] < 1) SetIntegerUnityVersions(); return _unityVersionInts[0]; }
        }

        public int MinorUnityVersion
        {
            // A minor version of 0, as in "5.0.1", is re-parsed on every read but still returns 0.
            get { if (_unityVersionInts[1] < 1) SetIntegerUnityVersions(); return _unityVersionInts[1]; }
        }

        private void SetIntegerUnityVersions()
        {
            // "5.3.4f1" splits into "5", "3" and "4f1", and only the first two are parsed, giving
            // 5 and 3. A string with no dot leaves both slots at 0, and a part that fails to parse
            // leaves its slot unchanged.
            var parsedVersionList = UnityVersion.Split('.');
            if (parsedVersionList.Length > 1) // don't trust unity version heuristic
            {
                for (int index = 0; index < 2; index++)
                {
                    int version;
                    bool success = int.TryParse(parsedVersionList[index], out version);
                    if (success) _unityVersionInts[index] = version; // the rest should be integers
                }
            }
        }

        public Imagine.Interface.Enum.NetworkReachability InternetReachability
        {
            get
            {
                // Any value beyond the three known ones maps to NotReachable.
                switch (UnityEngine.Application.internetReachability)
                {
                    case UnityEngine.NetworkReachability.NotReachable:
                        return Imagine.Interface.Enum.NetworkReachability.NotReachable;
                    case UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork:
                        return Imagine.Interface.Enum.NetworkReachability.ReachableViaCarrierDataNetwork;
                    case UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork:
                        return Imagine.Interface.Enum.NetworkReachability.ReachableViaLocalAreaNetwork;
                    default:
                        return Imagine.Interface.Enum.NetworkReachability.NotReachable;
                }
            }
        }

        public string IPAddress { get { return Network.player.ipAddress; } }

        public virtual string Arguments { get { return null; } }

        public bool ForceHttps
        {
            get
            {
                // Only WebGL builds whose page URL starts with "https" force HTTPS; every other
                // case returns false.
                if (IsWebGL && (AbsoluteUrl != null && AbsoluteUrl.StartsWith("https")))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Each entry lists the preference names it accepts. A null LaunchWindows or LaunchOSX
        /// makes OpenUrl treat the browser as unsupported on that OS, as with IE outside Windows
        /// and Safari on Windows.
        /// </summary>
        private static readonly BrowserInfo[] _browsers = 
        { 
            // should match up with HelperDesktopPkgServer (for overlapping info).
            new BrowserInfo 
            { 
                Names = new[] { "PhoenixRenamedToFirebirdRenamedToFirefox", "Firefox", "fire fox" },
                LaunchWindows = "firefox",
                LaunchOSX = "open",
                LaunchOSXArgs = "-a 'Firefox'",
            },
            new BrowserInfo 
            { 
                Names = new[] { "ChromeIsAwesomeButDroppedSupportForNPAPI", "Chrome", "google chrome", "googlechrome" },
                LaunchWindows = "chrome",
                LaunchOSX = "open",
                LaunchOSXArgs = "-a 'Google Chrome'",
            },
            new BrowserInfo 
            { 
                Names = new[] { "InternetExploder", "IE", "internetexplorer", "internet explorer" },
                LaunchWindows = "iexplore",
            },
            new BrowserInfo 
            { 
                Names = new[] { "ThatOneBrowserAppleShipsWith", "Safari" },
                LaunchOSX = "open",
                LaunchOSXArgs = "-a 'Safari'",
            },
        };

        private class BrowserInfo // should match up with HelperDesktopPkgServer (for overlapping info).
        {
            /// <summary>
            /// Aliases compared, ignoring case, against the CustomBrowser preference.
            /// </summary>
            public string[] Names;
            public string LaunchWindows; // path to executable
            public string LaunchOSX; // path to executable
            public string LaunchOSXArgs; // prefix to url, used with OSX's 'open' command
        }
    }
}
