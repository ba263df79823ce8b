/*
 * Builds a graph of activity modules from a JSON description. Deserialize turns the JSON into
 * dictionaries through the data provider, then stores caller-supplied activity data, creates
 * graphic, audio and video media keyed by their JSON names, instantiates each module with its
 * settings, links module connections and picks the start module. Module settings are read through
 * GetValueOrDefault, which resolves $name$ references against the activity data and converts
 * strings with a parser chosen by the target type. The nested parsers share static state: a
 * type-to-parser table and references to the data provider and media dictionaries of the most
 * recently constructed deserializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;

namespace Imagine.Activities.FluentReader
{
    public class ModuleDeserializer
    {
        /// <summary>
        /// Converts JSON text and nested JSON values into dictionaries and object arrays; every
        /// level of the description goes through it.
        /// </summary>
        private readonly IDynamicDataProvider _dataprovider;
        /// <summary>
        /// Caller-supplied values keyed by name, looked up when a module setting is written as
        /// $name$.
        /// </summary>
        private readonly Dictionary<string, object> _activityData;
        /// <summary>
        /// Audio media keyed by their key in the "medias" section; parsers and module construction
        /// look them up by the same key.
        /// </summary>
        private readonly Dictionary<object, IAudio> _audios;
        /// <summary>
        /// Graphic and video media share this table, so a media key names at most one sprite, while
        /// an audio with the same key lives separately in _audios.
        /// </summary>
        private readonly Dictionary<object, ISprite> _sprites;
        /// <summary>
        /// Modules keyed by their key in the "modules" section; connections and startModule refer
        /// to these keys.
        /// </summary>
        private readonly Dictionary<object, IActivityModule> _modules;
        private readonly IGraphicFactory _graphicFactory;
        private readonly IVideoFactory _videoFactory;
        private readonly ITextFactory _textFactory;
        private readonly IAudioFactory _audioFactory;
        private readonly IMediaSet _mediaset;
        private readonly IStateManager _stateManager;
        private readonly IAudioManager _audioManager;
        private readonly IRecordingManager _recordingManager;
        private readonly IRecordingsUploader _recordingsUploader;
        private readonly IActivityTimerFactory _timerFactory;
        private readonly ITimeOutManager _timeoutManager;
        private readonly INavBar _navbar;
        private int _dataset;
        public IActivityModule StartModule { get; private set; }
        /// <summary>
        /// Projects the dictionary values lazily, so enumeration reflects whatever modules are
        /// stored at that moment.
        /// </summary>
        public IEnumerable<IActivityModule> AllModules { get { return _modules.Select(kv => kv.Value); } }

        /// <summary>
        /// Turns the string form of one setting into a boxed value; GetValueOrDefault casts the
        /// result to the requested type.
        /// </summary>
        private interface IParser
        {
            object Parse(string s);
        }

        #region Individual Parser Definitions
        private class AudioParser : IParser
        {
            public object Parse(string s)
            {
                // Looks the string up as a media key; an unknown key throws KeyNotFoundException.
                return _audiosForParser[s];
            }
        }

        private class AudioArrayParser : IParser
        {
            public object Parse(string s)
            {
                // Splits the text into elements through the data provider; each element is then
                // used as a media key and replaced in place by its audio.
                var array = _dataProviderForParser.ToObjectArray(s);

                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = _audiosForParser[array[i]];
                }

                return array.Cast<IAudio>().ToArray();
            }
        }

        private class AudioTypeParser : IParser
        {
            public object Parse(string s)
            {
                // Case-insensitive, so "normal" and "Normal" give the same value; an unknown name
                // throws ArgumentException.
                return Enum.Parse(typeof(AudioType), s, true);
            }
        }

        private class BoolParser : IParser
        {
            public object Parse(string s)
            {
                return Boolean.Parse(s);
            }
        }

        private class BoolArrayParser : IParser
        {
            public object Parse(string s)
            {
                // Each element is turned back into text and parsed, so an element must read as
                // "True" or "False" in any letter case.
                var array = _dataProviderForParser.ToObjectArray(s);

                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = Boolean.Parse(array[i].ToString());
                }

                return array.Cast<bool>().ToArray();
            }
        }

        private class DoubleParser : IParser
        {
            public object Parse(string s)
            {
                // Uses the current culture's number format.
                return Double.Parse(s);
            }
        }

        private class EaseTypeArrayParser : IParser
        {
            public object Parse(string s)
            {
                var array = _dataProviderForParser.ToObjectArray(s);

                for (int i = 0; i < array.Length; i++)
                {
                    // Element names match EaseType members without regard to case.
                    array[i] = Enum.Parse(typeof(EaseType), array[i].ToString(), true);
                }

                return array.Cast<EaseType>().ToArray();
            }
        }

        private class SpriteParser : IParser
        {
            public virtual object Parse(string s)
            {
                // Returns the stored sprite without checking its kind; the cast in
                // GetValueOrDefault fails if a requested subtype does not match.
                return _spritesForParser[s];
            }
        }

        /// <summary>
        /// Registered for IGraphic, so a key naming a video passes here and then fails the
        /// (IGraphic) cast in GetValueOrDefault with InvalidCastException.
        /// </summary>
        private class GraphicParser : SpriteParser
        {
            // ReSharper disable once RedundantOverridenMember
            // The subclass should be explicitly available.
            public override object Parse(string s)
            {
                return base.Parse(s);
            }
        }

        private class SpriteArrayParser : IParser
        {
            public virtual object Parse(string s)
            {
                return ParseSpriteArray<ISprite>(s);
            }

            /// <summary>
            /// Shared by the sprite array parsers: each element is a media key resolved through the
            /// shared sprite table, then the whole array is cast to T.
            /// </summary>
            protected static T[] ParseSpriteArray<T>(string s) where T : ISprite
            {
                var array = _dataProviderForParser.ToObjectArray(s);

                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = _spritesForParser[array[i]];
                }

                // Cast is applied element by element during ToArray, so one sprite of the wrong
                // kind throws InvalidCastException for the whole array.
                return array.Cast<T>().ToArray();
            }
        }

        private class GraphicArrayParser : SpriteArrayParser
        {
            public override object Parse(string s)
            {
                return ParseSpriteArray<IGraphic>(s);
            }
        }

        private class HighlightableArrayParser : SpriteArrayParser
        {
            public override object Parse(string s)
            {
                // Every listed sprite must also implement IHighlightable, or the cast throws
                // InvalidCastException.
                return ParseSpriteArray<ISprite>(s).Cast<IHighlightable>().ToArray();
            }
        }

        private class IntParser : IParser
        {
            public object Parse(string s)
            {
                return Int32.Parse(s);
            }
        }

        /// <summary>
        /// Returns a boxed int, which the (T) cast in GetValueOrDefault unboxes into int? for
        /// settings registered as nullable.
        /// </summary>
        private class IntNullableParser : IntParser
        {
        }

        private class IntArrayParser : IParser
        {
            public object Parse(string s)
            {
                // Elements are parsed as text, so "3" and 3 both become the int 3.
                var array = _dataProviderForParser.ToObjectArray(s);

                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = Int32.Parse(array[i].ToString());
                }

                return array.Cast<int>().ToArray();
            }
        }

        private class NavBarButtonArrayParser : IParser
        {
            public object Parse(string s)
            {
                var array = _dataProviderForParser.ToObjectArray(s);

                for (int i = 0; i < array.Length; i++)
                {
                    // Element names match NavBarButton members without regard to case.
                    array[i] = Enum.Parse(typeof(NavBarButton), array[i].ToString(), true);
                }

                return array.Cast<NavBarButton>().ToArray();
            }
        }

        private class PointParser : IParser
        {
            public object Parse(string s)
            {
                return ConvertStringToPoint(s);
            }

            /// <summary>
            /// Shared by the single and array point parsers. Example: "10, 20" matches the pattern,
            /// splits into "10" and " 20", and Double.Parse accepts the leading space, giving
            /// Point(10, 20).
            /// </summary>
            public static QuaviTix.Point ConvertStringToPoint(string s)
            {
                const string pattern = @"\b[0-9]+ *, *[0-9]+\b";
                var regex = new System.Text.RegularExpressions.Regex(pattern);

                // IsMatch succeeds when the pattern occurs anywhere in the string, so text around
                // the two numbers is not rejected here.
                if (!regex.IsMatch(s))
                {
                    throw new ArgumentException("s must be a string that matches the pattern #,#.", "s");
                }

                // Only the first two comma-separated parts are read; anything after a second comma
                // is ignored.
                var submit = s.Split(',');

                return new QuaviTix.Point(Double.Parse(submit[0]), Double.Parse(submit[1]));
            }
        }

        /// <summary>
        /// Returns a boxed Point, which the (T) cast in GetValueOrDefault unboxes into Point? for
        /// settings registered as nullable.
        /// </summary>
        private class PointNullableParser : PointParser
        { }

        private class PointArrayParser : IParser
        {
            public object Parse(string s)
            {
                var array = _dataProviderForParser.ToObjectArray(s);

                for (int i = 0; i < array.Length; i++)
                {
                    // Each element is read as text and goes through the same pattern check as a
                    // single point.
                    array[i] = PointParser.ConvertStringToPoint(array[i].ToString());
                }

                return array.Cast<QuaviTix.Point>().ToArray();
            }
        }

        private class StringParser : IParser
        {
            public object Parse(string s)
            {
                // Returned unchanged, so a $name$ reference has already been replaced by the time
                // this runs.
                return s;
            }
        }
        #endregion

        #region For parsers
        /// <summary>
        /// Static, so all instances share one table keyed by the exact requested type; a type
        /// missing here makes GetValueOrDefault throw NotImplementedException.
        /// </summary>
        private static readonly Dictionary<Type, IParser> _parsers = new Dictionary<Type, IParser>();
        /// <summary>
        /// These three statics are repointed by each constructor, so parsers always read the
        /// dictionaries of the latest deserializer.
        /// </summary>
        private static IDynamicDataProvider _dataProviderForParser;
        private static Dictionary<object, IAudio> _audiosForParser;
        private static Dictionary<object, ISprite> _spritesForParser;

        private static void RegisterParser<TResult, TParser>() where TParser : IParser, new()
        {
            // Every registered parser is a class, so default(TParser) is null and a fresh instance
            // is stored; re-registration replaces the previous entry.
            _parsers[typeof(TResult)] = default(TParser) == null ? new TParser() : default(TParser);
        }

        /// <summary>
        /// Called from every constructor, so the table is rebuilt with new parser instances each
        /// time.
        /// </summary>
        private static void RegisterParsers()
        {
            RegisterParser<bool, BoolParser>();
            RegisterParser<bool[], BoolArrayParser>();

            RegisterParser<int , IntParser>();
            RegisterParser<int[], IntArrayParser>();

            RegisterParser<double, DoubleParser>();
            RegisterParser<QuaviTix.Point, PointParser>();
            RegisterParser<QuaviTix.Point[], PointArrayParser>();
            RegisterParser<string, StringParser>();

            RegisterParser<ISprite, SpriteParser>();
            RegisterParser<ISprite[], SpriteArrayParser>();

            RegisterParser<IGraphic, GraphicParser>();
            RegisterParser<IGraphic[], GraphicArrayParser>();

            RegisterParser<IAudio, AudioParser>();
            RegisterParser<IAudio[], AudioArrayParser>();

            RegisterParser<AudioType, AudioTypeParser>();
            RegisterParser<NavBarButton[], NavBarButtonArrayParser>();
            RegisterParser<EaseType[], EaseTypeArrayParser>();
            // Nullable types need their own entries because lookup uses typeof(T) exactly; Point?
            // and Point are distinct keys.
            RegisterParser<QuaviTix.Point?, PointNullableParser>();
            RegisterParser<int?, IntNullableParser>();
            RegisterParser<IHighlightable[], HighlightableArrayParser>();
        }

        private static void SetupAssetsForParser(IDynamicDataProvider dataProvider, 
                                                Dictionary<object, IAudio> audios, 
                                                Dictionary<object, ISprite> sprites)
        {
            // Stores references, not copies, so media added later by InitializeMedia is visible to
            // the parsers.
            _dataProviderForParser = dataProvider;
            _audiosForParser = audios;
            _spritesForParser = sprites;
        }
        #endregion

        public ModuleDeserializer(IDynamicDataProvider dataprovider, IGraphicFactory graphicFactory, IAudioFactory audioFactory, IVideoFactory videoFactory, ITextFactory textFactory,
            IMediaSet mediaSet, IStateManager stateManager, IAudioManager audioManager, IRecordingManager recordingManager, IRecordingsUploader recordingsUploader, 
            IActivityTimerFactory timerFactory, ITimeOutManager timeoutManager, INavBar navbar, int dataset)
        {
            _dataprovider = dataprovider;

            _graphicFactory = graphicFactory;
            _videoFactory = videoFactory;
            _textFactory = textFactory;
            _audioFactory = audioFactory;

            _mediaset = mediaSet;
            _stateManager = stateManager;
            _audioManager = audioManager;
            _recordingManager = recordingManager;
            _recordingsUploader = recordingsUploader;
            _timerFactory = timerFactory;
            _timeoutManager = timeoutManager;
            _navbar = navbar;
            // The collections below are empty here; Deserialize fills them.
            _dataset = dataset;

            // Set up collections.
            _activityData = new Dictionary<string, object>();
            _audios = new Dictionary<object, IAudio>();
            _sprites = new Dictionary<object, ISprite>();
            _modules = new Dictionary<object, IActivityModule>();

            // Must follow creation of the dictionaries, because SetupAssetsForParser hands the
            // parsers references to these new instances.
            RegisterParsers();
            SetupAssetsForParser(_dataprovider, _audios, _sprites);
        }

        public void Deserialize(string json, IDictionary<string, object> data)
        {
            // The top-level object must contain "medias", "modules", "connections" and
            // "startModule"; a missing key throws KeyNotFoundException.
            var dict = _dataprovider.ToDictionary(json);
            // Order matters: data first so $name$ references resolve, media before modules so
            // settings can look up sprites and audio, all modules before connections so forward
            // references resolve, and the start module last.
            InitializeData(data);
            InitializeMedia(_dataprovider.ToDictionary(dict["medias"]));
            InitializeModules(_dataprovider.ToDictionary(dict["modules"]));
            SetConnections(_dataprovider.ToDictionary(dict["connections"]));

            // The start key is read as text and must name a module from the "modules" section.
            var startModuleID = dict["startModule"].ToString();
            StartModule = _modules[startModuleID];
        }

        private void InitializeData(IDictionary<string, object> dataJSON)
        {
            foreach (var datum in dataJSON)
            {
                // Indexer assignment, so a repeated key overwrites the earlier value instead of
                // throwing.
                _activityData[datum.Key] = datum.Value;
            }
        }

        private void InitializeMedia(IDictionary<string, object> mediasJSON)
        {
            foreach (var mediaData in mediasJSON)
            {
                // Each entry's value is itself an object holding at least "type" and "mediaName".
                var data = _dataprovider.ToDictionary(mediaData.Value);

                switch (data["type"] as string)
                {
                        #region Media Types
                    case "Graphic":
                        // The optional highlight and gray variants below are separate graphics
                        // attached to this one and are not stored under their own keys.
                        var graphic = _graphicFactory.Create(_mediaset, data["mediaName"] as string, null, false);

                        if (data.ContainsKey("highlightSprite"))
                        {
                            graphic.HighlightSprite = _graphicFactory.Create(_mediaset, data["highlightSprite"] as string, null, false);
                        }

                        if (data.ContainsKey("graySprite"))
                        {
                            graphic.GraySprite = _graphicFactory.Create(_mediaset, data["graySprite"] as string, null, false);
                        }

                        _sprites[mediaData.Key] = graphic;
                        break;
                    case "Audio":
                        // The audio type defaults to Normal when "audioType" is absent and is
                        // parsed case-insensitively through the registered AudioType parser.
                        var audioType = GetValueOrDefault(data, "audioType", AudioType.Normal);
                        var audio = _audioFactory.Create(_mediaset, data["mediaName"] as string, audioType);

                        _audios[mediaData.Key] = audio;
                        break;
                    case "Video":
                        var video = _videoFactory.Create(_audioManager, _mediaset, data["mediaName"] as string, null);

                        _sprites[mediaData.Key] = video;
                        break;
                        #endregion
                    default:
                        // Any other type, or a missing "type" value, stops deserialization with
                        // NotImplementedException.
                        throw new NotImplementedException(String.Format("Media type \"{0}\" not yet implemented.", data["type"]));
                }
            }
        }

        private void InitializeModules(IDictionary<string, object> modulesJSON)
        {
            foreach (var moduleData in modulesJSON)
            {
                var data = _dataprovider.ToDictionary(moduleData.Value);

                IActivityModule module = null;
                switch (data["type"] as string)
                {
                        #region Modules
                    case "SetupSpritesModule":
                        // Each array setting is optional and stays null when absent; arrays are
                        // presumably matched by index, so equal lengths are the configuration's
                        // responsibility.
                        var setupModule = new SetupSpritesModule(_stateManager, _audioManager, _timeoutManager, _navbar)
                        {
                            Sprites = GetValueOrDefault<ISprite[]>(data, "sprites"), 
                            SpriteLocations = GetValueOrDefault<QuaviTix.Point[]>(data, "spriteLocations"), 
                            SpriteZIndicies = GetValueOrDefault<int[]>(data, "spriteZIndicies"), 
                            SpriteVisibilities = GetValueOrDefault<bool[]>(data, "spriteVisibilities")
                        };

                        module = setupModule;
                        break;
                    case "DisposeSpritesModule":
                        var disposeModule = new DisposeSpritesModule(_stateManager, _audioManager, _timeoutManager, _navbar)
                        {
                            Sprites = GetValueOrDefault<ISprite[]>(data, "sprites")
                        };

                        module = disposeModule;
                        break;
                    case "SetUpAudioHighlights":
                        var audioHighlightSetupModule = new SetUpAudioHighlights(_stateManager, _audioManager, _timeoutManager, _navbar)
                        {
                            Highlightables = GetValueOrDefault<IHighlightable[]>(data, "highlightables"),
                            Audios = GetValueOrDefault<IAudio[]>(data, "audios"), 
                            FlashHighlights = GetValueOrDefault<bool[]>(data, "flashHighlights"),
                        };

                        module = audioHighlightSetupModule;
                        break;
                    case "MoveSpritesModule":
                        var moveModule = new MoveSpritesModule(_stateManager, _audioManager, _timeoutManager, _navbar)
                        {
                            Sprites = GetValueOrDefault<ISprite[]>(data, "sprites"),
                            Destinations = GetValueOrDefault<QuaviTix.Point[]>(data, "destinations"),
                            Times = GetValueOrDefault<int[]>(data, "times"),
                            EaseTypes = GetValueOrDefault<EaseType[]>(data, "easeTypes"),
                            MoveAudio = GetValueOrDefault<IAudio>(data, "moveAudio"),
                        };

                        module = moveModule;
                        break;
                    case "SplashScreenModule":
                        var splashModule = new SplashScreenModule(
                                                                    _stateManager,
                                                                    _audioManager,
                                                                    _sprites[data["screenGraphic"]] as IGraphic,
                                                                    _audios[data["screenAudio"]],
                                                                    _timeoutManager,
                                                                    _navbar);

                        module = splashModule;
                        break;
                    case "VideoPlayerModule":
                        // The video key is required; a sprite that is not an IVideo reaches the
                        // module as null.
                        var videoModule = new VideoPlayerModule(_stateManager, _audioManager, _timeoutManager, _navbar, _sprites[data["video"]] as IVideo)
                                            {
                                                VideoLocation = GetValueOrDefault(data, "videoLocation", QuaviTix.Point.Origin),
                                                VideoZIndex = GetValueOrDefault(data, "videoZIndex", 0)
                                            };

                        module = videoModule;
                        break;
                    case "DisplayPassageModule":
                        var passageModule = new DisplayPassageModule(_stateManager, _audioManager, _timeoutManager, _navbar, _textFactory)
                                            {
                                                Title = GetValueOrDefault(data, "title", ""),
                                                TitleBuffer = GetValueOrDefault(data, "titleBuffer", 0),
                                                Passage = GetValueOrDefault(data, "passage", ""),
                                                PassageLoc = GetValueOrDefault(data, "passageLoc", QuaviTix.Point.Origin),
                                                PassageZIndex = GetValueOrDefault(data, "passageZIndex", 0),
                                                PassageWidth = GetValueOrDefault(data, "passageWidth", 0.0),
                                                PassageFontSize = GetValueOrDefault(data, "passageFontSize", 24.0),
                                                TitleFontSize = GetValueOrDefault(data, "titleFontSize", 24.0),
                                            };

                        module = passageModule;
                        break;
                    case "ButtonPressModule":

                        var buttonModule = new ButtonPressModule(
                                                                    _stateManager, 
                                                                    _audioManager, 
                                                                    _timeoutManager, 
                                                                    _navbar,
                                                                    _timerFactory, 
                                                                    _sprites[data["buttonGraphic"]] as IGraphic);

                        // Handle where button audio is null.
                        buttonModule.ButtonAudio = data.ContainsKey("buttonAudio") ? _audios[data["buttonAudio"]] : null;
                        // Default null means the setting is left unspecified rather than set to a
                        // concrete point or index.
                        buttonModule.ButtonLoc = GetValueOrDefault(data, "buttonLoc", default(QuaviTix.Point?));
                        buttonModule.ButtonZIndex = GetValueOrDefault(data, "buttonZIndex", default(int?));
                        buttonModule.HighlightOnPress = GetValueOrDefault(data, "highlightOnPress", false);
                        // Defaults to -1 when the key is absent.
                        buttonModule.ButtonTimeoutInterval = GetValueOrDefault(data, "buttonTimeoutInterval", -1);

                        module = buttonModule;

                        break;
                    case "StartRecordingModule":
                        var recStart = new StartRecordingModule(_stateManager, _timeoutManager, _navbar, _audioManager, _recordingManager)
                        {
                            RecordingName = GetValueOrDefault(data, "recordingName", ""),
                        };

                        module = recStart;
                        break;
                    case "StopRecordingModule":
                        var recStop = new StopRecordingModule(_stateManager, _audioManager, _timeoutManager, _navbar, _recordingManager, _recordingsUploader)
                        {
                            RecordingName = GetValueOrDefault(data, "recordingName", ""),
                            SaveRecording = GetValueOrDefault(data, "saveRecording", false)
                        };

                        module = recStop;
                        break;
                    case "RecordForTimeInterval":
                        // Read before construction because the interval is a constructor argument,
                        // defaulting to 0.
                        var interval = GetValueOrDefault(data, "interval", 0);
                        var recForInterval = new RecordForTimeIntervalModule(_stateManager,
                                                                                _audioManager, 
                                                                                _timeoutManager,
                                                                                _navbar, 
                                                                                _recordingManager,
                                                                                _timerFactory,
                                                                                _recordingsUploader,
                                                                                interval)
                        {
                            RecordingName = GetValueOrDefault(data, "recordingName", ""),
                            SaveRecording = GetValueOrDefault(data, "saveRecording", false)
                        };

                        module = recForInterval;
                        break;
                    case "DelayTimerModule":
                        var delayInterval = GetValueOrDefault(data, "interval", 0);
                        module = new DelayTimerModule(_stateManager, _audioManager, _timeoutManager, _navbar, _timerFactory, delayInterval);
                        break;
                    case "NavbarModule":
                        var navbarModule = new NavbarModule(_stateManager, _audioManager, _timeoutManager, _navbar)
                        {
                            ButtonsToEnable = GetValueOrDefault(data, "buttonsToEnable", default(NavBarButton[])),
                            ButtonsToDisable = GetValueOrDefault(data, "buttonsToDisable", default(NavBarButton[])),
                            ShowNavbar = GetValueOrDefault(data, "showNavbar", false)
                        };

                        module = navbarModule;
                        break;
                    case "PlayRecordingModule":
                        var playRecModule = new PlayRecordingModule(_stateManager, _audioManager,
                            _timeoutManager, _navbar, _recordingManager)
                        {
                            RecordingName = GetValueOrDefault(data, "recordingName", "")
                        };

                        module = playRecModule;
                        break;
                    case "ActivityEndModule":
                        module = new ActivityEndModule(_stateManager, _audioManager, _timeoutManager, _navbar);
                        break;
                        #endregion
                    default:
                        // Unknown module types stop deserialization, leaving modules stored so far
                        // in place.
                        throw new NotImplementedException(String.Format("Module type \"{0}\" not yet implemented.", data["type"]));
                }

                if (module != null)
                {
                    _modules[moduleData.Key] = module;
                }

                // Base settings are applied after the type-specific ones, and modules that do not
                // derive from BaseMultiStateActivityModule skip them.
                var basemultistate = _modules[moduleData.Key] as BaseMultiStateActivityModule;

                // Handle Base members.
                if (basemultistate == null) continue;

                basemultistate.ModuleID = moduleData.Key;
                basemultistate.PreAudio = GetValueOrDefault<IAudio>(data, "preAudio");
                basemultistate.PostAudio = GetValueOrDefault<IAudio>(data, "postAudio");
                basemultistate.RepeatAudio = GetValueOrDefault<IAudio>(data, "repeatAudio");
                basemultistate.EnableInputOnEnd = GetValueOrDefault(data, "enableInputOnEnd", false);
                // Unlike the other flags here, input disabling at the start and disposal at the
                // end default to true when omitted.
                basemultistate.DisableInputOnBeginning = GetValueOrDefault(data, "disableInputOnBeginning", true);
                basemultistate.PauseOnlyOnEnable = GetValueOrDefault(data, "pauseOnlyOnEnable", false);
                basemultistate.DisposeOnEnd = GetValueOrDefault(data, "disposeOnEnd", true);
            }
        }

        private void SetConnections(IDictionary<string, object> connectionsJSON)
        {
            foreach (var connectionData in connectionsJSON)
            {
                // Each value maps a connection name to a target module key.
                var connections = _dataprovider.ToDictionary(connectionData.Value);

                // The outer key must name an existing module, or KeyNotFoundException is thrown.
                var sourceModule = _modules[connectionData.Key];
                
                // For this module, go through each connection.
                foreach (var connection in connections)
                {
                    // Example: {"intro": {"next": "video1"}} sets the "intro" module's
                    // Connections["next"] to the module stored as "video1".
                    var destinationModule = _modules[connection.Value];
                    sourceModule.Connections[connection.Key] = destinationModule;
                }
            }
        }

        /// <summary>
        /// Absent keys return defaultValue without parsing; present values are turned into text,
        /// dereferenced when written as $name$, then parsed by the parser registered for T.
        /// </summary>
        private T GetValueOrDefault<T>(Dictionary<string, object> dictionary, string key, T defaultValue = default(T))
        {
            if (!dictionary.ContainsKey(key))
            {
                return defaultValue;
            }

            // Any stored value is reduced to its ToString form, so numbers and booleans from the
            // JSON are reparsed from text.
            var paramValueString = dictionary[key].ToString();
            var targetType = typeof(T);

            // Check for a reference to data.
            if (paramValueString.StartsWith("$") && paramValueString.EndsWith("$"))
            {
                // Removes every $ character, not just the outer pair. Example: "$speed$" becomes
                // "speed", and the activity data value under "speed" is parsed instead; a missing
                // name throws KeyNotFoundException.
                paramValueString = paramValueString.Replace("$", "");
                paramValueString = _activityData[paramValueString].ToString();
            }

            // Special parsing for different types.
            if (_parsers.ContainsKey(targetType))
            {
                // The cast can throw InvalidCastException when a parser returns a broader type
                // than T, as with sprite lookups requested as IGraphic.
                return (T)_parsers[targetType].Parse(paramValueString);
            }

            throw new NotImplementedException(String.Format("Parsing to type {0} not currently supported.", targetType));
        }
    }
}
