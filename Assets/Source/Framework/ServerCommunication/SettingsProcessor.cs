/*
 * Applies client settings from two sources, an optional server bundle and a JSON file in the
 * default local media path, to preferences and to the session's media-server list.
 * GetAndProcessSettingsBundle sets the order: server settings are processed first, then the local
 * file. Both sources go through the same ProcessSettings routine, so for a key present in both,
 * the local value is the last one written. Known preference keys are stored according to their
 * value type, and a mediaservers entry replaces the session's media-server list. Without a server,
 * only the local file is read, and this happens synchronously.
 */
using System.Linq;
using QuaviTix.Tasks;
using QuaviTix;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Zenject;
using System;

namespace Assets.Source.Framework.ServerCommunication
{
    using System.IO;

    public class SettingsProcessor : ISettingsProcessor
    {
        private readonly IServerCommunication _serverCommunication;
        private readonly IMediaPathResolver _mediaPathResolver;
        private readonly ILogger _logger;
        private readonly IFile _file;
        private readonly IApplication _application;
        private readonly IPreferences _preferences;     
        private readonly ISessionData _sessionData;
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private readonly string _settingsFileName;
        private readonly IConfigReader _configReader;

        /// <summary>
        /// The server dependency is optional for injection and may be null, which
        /// GetAndProcessSettingsBundle checks for. productFeatureInfo is read only here, to pick
        /// the local file name.
        /// </summary>
        public SettingsProcessor([InjectOptional] IServerCommunication serverCommunication,
            IPreferences preferences,
            ISessionData sessionData,
            IDynamicDataProvider dynamicDataProvider,
            IMediaPathResolver mediaPathResolver,
            ILogger logger, 
            IFile file, 
            IApplication application,
            IProductFeatureInfo productFeatureInfo,
            IConfigReader configReader)
        {
            _serverCommunication = serverCommunication;
            _mediaPathResolver = mediaPathResolver;
            _logger = logger;
            _file = file;
            _application = application;
            _preferences = preferences;
            _sessionData = sessionData;
            _dynamicDataProvider = dynamicDataProvider;
            _configReader = configReader;

            // Only Product.English maps to client_settings.json; every other product value reads
            // client_settings_espanol.json.
            _settingsFileName = productFeatureInfo.ProductFeature == Product.English
                ? "client_settings.json"
                : "client_settings_espanol.json";
        }
    
        public Task GetAndProcessSettingsBundle()
        {
            if (_serverCommunication != null)
            {
                // Each continuation runs only when the step before it ran to completion, so the
                // local file is read after the server result has been processed.
                return _serverCommunication.GetSettingsBundle().ContinueWith(x =>
                {
                    ProcessSettings(x.Result);
                }, TaskContinuationOptions.OnlyOnRanToCompletion
                ).ContinueWith(x =>
                {
                    ReadLocalSettings();
                }, TaskContinuationOptions.OnlyOnRanToCompletion
                );
            }
            else
            {
                // With no server, the local file is applied before an already completed task is
                // returned.
                ReadLocalSettings();
                return Task.FromResult(true);
            }
        }

        private void ReadLocalSettings()
        {
            string settingsPath = Path.Combine(_mediaPathResolver.DefaultLocalPath, _settingsFileName);
            // A missing file is not an error; nothing is applied.
            if (_file.Exists(settingsPath))
            {
                var jsonSettings = _file.ReadAllText(settingsPath);
                _logger.Info("Local settings present in " + settingsPath + ": \n" + jsonSettings);

                _dynamicDataProvider.LoadJson(jsonSettings);
                if (_dynamicDataProvider.ParsedObjects != null && _dynamicDataProvider.ParsedObjects.Any())
                {
                    // Parsed local objects are wrapped in a successful result so they pass through
                    // the same rules as server settings.
                    ProcessSettings(new SettingsRequestResult(true) { Settings = _dynamicDataProvider.ParsedObjects });
                }
            }
        }

        private void ProcessSettings(SettingsRequestResult settingsRequestResult)
        {
            // A failed request, or null or empty settings, leaves preferences and media servers
            // untouched.
            if (!settingsRequestResult.Success || settingsRequestResult.Settings == null || !settingsRequestResult.Settings.Any())
            {
                return;
            }

            foreach (var setting in settingsRequestResult.Settings)
            {
                // Only keys listed in PreferenceKeys.AllKeys become preferences. A value of any
                // type other than int, bool or string is not stored, but it still reaches the
                // mediaservers check below.
                if (PreferenceKeys.AllKeys.Contains(setting.Key))
                {
                    _logger.Debug("We have a match on " + setting.Key + " for value " + setting.Value);
                    if (setting.Value is int)
                    {
                        _preferences.SetInt(setting.Key, (int)setting.Value);
                        continue;
                    }
                    else if (setting.Value is bool)
                    {
                        _preferences.SetBoolean(setting.Key, (bool)setting.Value);
                        continue;
                    }
                    else if (setting.Value is string)
                    {
                        // CachingMode must name a CachingMode member before it is stored;
                        // Enum.Parse here is case-sensitive and also accepts a numeric string. A
                        // value that fails to parse is dropped and skips the rest of this
                        // setting's handling.
                        if ("CachingMode" == setting.Key)
                        {
                            try
                            {
                                Enum.Parse(typeof (CachingMode), (setting.Value as string));
                            }
                            catch
                            {
                                continue;
                            }
                        }
                        _preferences.SetString(setting.Key, (setting.Value as string));
                    }
                }

                // for lists of dictionaries, things get a little tougher
                if (setting.Key.ToLower() == "mediaservers")
                {
                    // The mediaservers key is matched case-insensitively and independently of
                    // PreferenceKeys. Its value is converted to an array of entries, each holding
                    // a priority and a URL list.
                    var mediaServers = _dynamicDataProvider.GetFromJson<MediaServerObject[]>(setting.Value);
                    // The existing list is cleared only when at least one entry converted, so an
                    // empty or unreadable value keeps the previous servers.
                    if (mediaServers != null && mediaServers.Any())
                    {
                        _sessionData.MediaServerInfo.Reset();
                        foreach (var mediaServer in mediaServers)
                        {
                            if (mediaServer.Urls != null)
                            {
                                foreach (string url in mediaServer.Urls)
                                {
                                    string urlToUse = (url.EndsWith("/") ? url : url + "/");
                                    _sessionData.MediaServerInfo.MediaServers.Add(new MediaServer{Priority = mediaServer.Priority, Url = urlToUse});
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the shape the mediaservers JSON value is converted into; Priority is a byte, so
        /// it holds 0 to 255.
        /// </summary>
        private class MediaServerObject
        {
            public MediaServerObject() {}

            public byte Priority { get; set; }
            public string[] Urls { get; set; }
        }
    }
}
