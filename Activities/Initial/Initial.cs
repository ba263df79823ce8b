/*
 * Runs the start-up flow as a chain of numbered states: intro media and settings, server or
 * site-code entry when none is stored, media caching, microphone permission, then login. Each
 * state method switches on StateManager.Interaction and does one step per case, and its default
 * branch repeats the interaction, so the state idles until a handler or an async callback calls
 * GoToState. Button and text-input handlers start server validation or login, and those tasks
 * continue synchronously into OnEngineAuthenticationComplete or OnLoginComplete. A successful
 * login stores session data and may queue a student's new language, which sends the flow back
 * through caching to the login screen. There SkipLoginIfNeeded calls FinalizeLogin, which picks
 * the next activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Framework;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using QuaviTix.Extensions;
using Color = QuaviTix.Color;
using QuaviTix.Tasks;

namespace Imagine.Activities.Initial
{
    [ProductFeature(Product.All)]
    [ActivityVisibility(ReleaseLevel.Standard, ReleaseVisibility.Regular)]
    public class Initial : Activity
    {
        #region Constructors
        /// <summary>
        /// Receives every service the login flow uses. Each one is stored in a readonly field
        /// before the setup calls below, because those calls read them.
        /// </summary>
        public Initial(ActivityDependencies dependencies,
            AuthenticationManager authenticationManager,
            IPreGameAction downloadMediaAction,
            IApplication application,
            IPreferences preferences,
            IServerLogin serverLogin,
            IResourceLoader resourceLoader,
            IDateTime dateTime,
            ITeacherSessionData teacherSessionData,
            ILogger log,
            ISingleSignOnDetails singleSignOnDetails,
            ISingleSignOnLoginDetails singleSignOnLoginDetails,
            ISettingsProcessor settingsProcessor,
            IDemoAuthorization demoAuthorization,
            IMediaServerChooser mediaServerChooser,
            ISessionData sessionData)
            : base(dependencies)
        {
            _authenticationManager = authenticationManager;
            _downloadMediaAction = downloadMediaAction;
            _application = application;
            _preferences = preferences;
            _serverLogin = serverLogin;
            _resourceLoader = resourceLoader;
            _dateTime = dateTime;
            _teacherSessionData = teacherSessionData;
            _log = log;
            _singleSignOnDetails = singleSignOnDetails;
            _singleSignOnLoginDetails = singleSignOnLoginDetails;
            _settingsProcessor = settingsProcessor;
            _demoAuthorization = demoAuthorization;
            _mediaServerChooser = mediaServerChooser;
            _sessionData = sessionData;

            // Both setup calls read _preferences, and SetUpProductVersion also reads
            // _resourceLoader and _application, so they must stay after the field assignments.
            // Cached languages are loaded here, before any state runs, because CacheMedia and
            // SuccessfulLogin read _cacheableLanguages.
            SetUpCacheableLanguages();
            SetUpProductVersion();

            // The nav bar stays off for the whole start-up flow. CacheMedia and LoginScreen
            // disable it again on their own steps.
            NavBar.Disable();

        }

        #endregion

        #region States
        /// <summary>
        /// State ids that match the State attributes below. GoToState calls and the test helpers at
        /// the end of the class compare against the same values.
        /// </summary>
        protected const int IntroState = 1;
        protected const int EngineAuthenticationScreenState = 2;
        protected const int CacheMediaState = 3;
        protected const int RequestMicrophonePermissionState = 4;
        protected const int LoginScreenState = 5;

        /// <summary>
        /// Takes care of selecting and loading media, and sending initial error messages
        /// </summary>
        [State(IntroState)]
        public void Intro()
        {
            // Interaction counts the steps taken inside the current state, so each case below runs
            // once, in order, on a successive interaction.
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                // Common media must come first. It creates _containerRectangle, which
                // InitializeInfoAndErrorMedia uses as the parent of the error and info boxes.
                case 0:
                    InitializeCommonMedia();
                    break;
                case 1:
                    InitializeInfoAndErrorMedia();
                    break;
                case 2:
                    // Waits for the settings bundle task to finish before the next step decides
                    // where to go.
                    StateManager.WaitFor(new TaskWaitEvent(_settingsProcessor.GetAndProcessSettingsBundle()));
                    break;
                case 3:
                    // Goes to the address screen only when neither EngineAddress nor CloudSiteCode
                    // is stored; otherwise it goes straight to caching.
                    StateManager.GoToState(ShouldInputEngineAddress()
                        ? EngineAuthenticationScreenState
                        : CacheMediaState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// If the server address or site code is not set, then go into this state to set it up.
        /// </summary>
        [State(EngineAuthenticationScreenState)]
        public void EngineAuthenticationScreen()
        {
            // clean up any stuff that didn't get cleaned up by going from system login to teacher menu back to system login
            switch (StateManager.Interaction)
            {
                // Entered both at start-up and from OnLoginComplete after a server error. In the
                // second case the login form is still shown and must be hidden first.
                case 0:
                    if (_loginContainer != null && _loginContainer.Visible)
                    {
                        _loginContainer.Visible = false;
                    }
                    break;
                case 1:
                    // The auth media are built on the first visit only. Later visits just show the
                    // existing container, so the typed address survives.
                    if (_authContainer == null)
                    {
                        InitializeEngineAuthMedia();
                    }
                    else
                    {
                        _authContainer.Visible = true;
                    }
                    break;
                // Reload the server address (if it was given) after coming back from the login
                // screen, if the user wants to change it.
                case 2:
                    // Refills the input from the saved preference when one exists, for example
                    // after a server error sends the user back from the login screen.
                    var address = _preferences.GetString("EngineAddress");
                    if (!string.IsNullOrEmpty(address))
                    {
                        _txtEngineAddress.SetText(address, true);
                    }
                    break;
                case 3:
                    // Yields one wait before input is enabled. After that the state idles in the
                    // default branch until OnEngineAuthenticationComplete moves it on.
                    HideLoadingScreen();
                    Interface.Static.UserInput.Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// If caching preferences say to cache, cache downloaded media.
        /// Otherwise continue straight on
        /// </summary>
        [State(CacheMediaState)]
        public void CacheMedia()
        {
            switch (StateManager.Interaction)
            {
                // These boxes are not null-checked here. Intro must already have created them.
                case 0:
                    if (_infoBox.Visible)
                    {
                        _infoBox.Visible = false;
                    }

                    if (_errorBox.Visible)
                    {
                        _errorBox.Visible = false;
                    }
                    break;
                case 1:
                    // The download is started only under full caching. In any other mode this step
                    // does nothing and the next steps fall through to the permission state.
                    NavBar.Disable();

                    if (_application.CachingMode == CachingMode.Full)
                    {
                        if (_authContainer != null && _authContainer.Visible)
                        {
                            _authContainer.Visible = false;
                        }

                        if (_booster != null && _booster.Visible)
                        {
                            _booster.Visible = false;
                        }

                        // _newLanguages is non-null only after SuccessfulLogin found a student
                        // language that is not cached yet. That is how the downloader learns this
                        // run adds a language.
                        _downloadMediaAction.NewLanguage = _newLanguages != null;
                        _downloadMediaAction.Start();
                    }
                    break;
                case 2:
                    LoggingManager.InfoFormat("Beginning caching: {0}", DateTime.Now);
                    // ShouldPreCache is true while caching is full and CacheMediaAndGetStatus
                    // still reports false, so one zero-length wait is added before polling begins.
                    if (ShouldPreCache())
                    {
                        StateManager.WaitFor(Delay(0, true));
                    }
                    break;
                case 3:
                    // Polling loop: this case repeats on every interaction until the cache status
                    // turns true. Only then is the finish time logged and the flow moves on.
                    if (ShouldPreCache())
                    {
                        StateManager.RepeatInteraction();
                    }
                    else
                    {
                        LoggingManager.InfoFormat("Finished caching: {0}", DateTime.Now);
                    }
                    break;
                case 4:

                    if (_application.CachingMode == CachingMode.Full)
                    {
                        // Saves the language set as JSON so the constructor can restore it on the
                        // next start. Without this, later runs would fall back to the default
                        // languages.
                        _preferences.SetString("CachedLanguages", DynamicDataProvider.GetJson(_cacheableLanguages.ToArray()));
                    }
                    StateManager.GoToState(RequestMicrophonePermissionState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// If the device does not have microphone permission yet, request the permission.
        /// </summary>
        [State(RequestMicrophonePermissionState)]
        public void RequestMicrophonePermission()
        {
            // first interaction pops up the dialog
            if (StateManager.Interaction == 0)
            {
                // When permission is already granted, interaction 0 does nothing and the else
                // branch below moves to the login screen on the next interaction.
                if (!RecordingManager.HasPermission())
                {
                    if (Application.IsIPad)
                    {
                        // Shows the settings hint on iPad only. LoginScreen hides it again once
                        // the flow gets there.
                        _enableMicrophoneText.Visible = true;
                    }

                    // Native calls cannot have task wait events
                    if (Application.IsWebGL)
                    {
                        // On WebGL the request is fired without waiting and the flow moves on at
                        // once, so the permission check below never runs on that platform.
                        RecordingManager.RequestPermission();

                        StateManager.GoToState(LoginScreenState);
                    }
                    else
                    {
                        // Waits for the native permission task. Whatever it returns, the next
                        // interaction re-checks HasPermission.
                        StateManager.WaitFor(RecordingManager.RequestPermission());
                    }
                }
            }
            else
            {
                // second interaction is allowing the user/app to go to the login screen
                if (RecordingManager.HasPermission())
                {
                    // Leaves only once permission is granted. While it is missing, the interaction
                    // repeats and the flow stays in this state.
                    StateManager.GoToState(LoginScreenState);
                }
                else
                {
                    StateManager.RepeatInteraction();
                }
            }
        }

        /// <summary>
        /// This state is where student/teacher logs into system. either demo/app/sales skip this and go into front end
        /// </summary>
        [State(LoginScreenState)]
        public void LoginScreen()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // May leave the activity or start a login before anything is shown. The order
                    // of checks inside it decides which shortcut wins.
                    SkipLoginIfNeeded();
                    // The error box is cleared only when no login has completed yet. A later visit
                    // keeps the last failure message on screen. A command-line login started just
                    // above may already have counted here.
                    if ((_errorBox.Visible) && (_loginCount == 0)) { _errorBox.Visible = false; }
                    if (_infoBox.Visible) { _infoBox.Visible = false; }
                    if (_booster != null) { _booster.Visible = true; }
                    // Coming from the address screen: focus is dropped before hiding so the
                    // address input does not keep keyboard focus behind the login form.
                    if ((_authContainer != null) && (_authContainer.Visible))
                    {
                        _txtEngineAddress.RemoveFocus();
                        _authContainer.Visible = false;
                    }
                    if (_enableMicrophoneText.Visible) { _enableMicrophoneText.Visible = false; }
                    break;
                case 1:
                    // The login form is built once and reused on later visits, like the auth
                    // container.
                    if (_loginContainer == null) { InitalizeLoginMedia(); }
                    else { _loginContainer.Visible = true; }
                    break;
                case 2:
                    // hide the login screen temporarily if we're already logged in with SSO
                    if (SingleSignOnIsEnabled())
                    {
                        _containerRectangle.Visible = false;
                    }
                    // The single sign-on button starts with default visibility and is only placed
                    // and enabled in step 5 or by InitializeSingleSignOnSettingDetails once single
                    // sign-on is known to be on.
                    _singleSignOnButton = InitializeButtonSprite("SSO_IntiateLogin", null, "SSO_IntiateLogin_Pressed", _containerRectangle);
                    _singleSignOnButton.Pressed += OnSingleSignOnButtonPressed;
                    break;
                case 3:
                    break;
                case 4:
                    // A token already present means the user came back from the sign-on page, so
                    // it is validated directly. Otherwise the settings are loaded to learn whether
                    // the button should appear.
                    NavBar.Disable();
                    // if we're logged in wit SSO, validate the token and initiate auto-login
                    // if not, check to see if SSO has been enabled for the log-in screen
                    if (SingleSignOnIsEnabled())
                    {
                        ValidateTokenLogin();
                    }
                    else
                    {
                        InitializeSingleSignOnSettingDetails();
                    }
                    break;
                case 5:
                    Interface.Static.UserInput.Enable();
                    if (_singleSignOnDetails.IsSingleSignOnEnabled())
                    {
                        // Places the button 63 units below the login button. For example, a login
                        // button at (260, 383) puts it at (260, 446). The same placement is done
                        // in the settings continuation, in case the settings finished before this
                        // step.
                        _singleSignOnButton.Location = _loginButton.Location.AddY(63);
                        _singleSignOnButton.Visible = true;
                        _singleSignOnButton.ZIndex = BoxZIndex;
                        _singleSignOnButton.Enable();
                        _log.Debug("Single Sign On Enabled");

                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region PublicAPI
        /// <summary>
        /// Test hooks that expose the controls. Each returns null until the media that owns it has
        /// been built.
        /// </summary>
        public ITextInput test_EngineTextInput { get { return _txtEngineAddress; } }
        public ITextInput test_UsernameTextInput { get { return _txtUserName; } }
        public ITextInput test_PasswordTextInput { get { return _txtPassword; } }
        public IButtonSprite test_ConnectButton { get { return _connectButton; } }
        public IButtonSprite test_LoginButton { get { return _loginButton; } }
        public IText test_ErrorText { get { return _errorText; } }
        public IButtonSprite test_singleSignOnButton { get { return _singleSignOnButton; } }
        public IButtonSprite test_ShowPasswordButton { get { return _showPasswordButton; } }

        #endregion

        #region Fields

        //Sizing and Color information
        private readonly Rect _screenRect = new Rect
        {
            Width = 800,
            Height = 600,
            X = 0,
            Y = 0
        };
        /// <summary>
        /// All positions in this class are laid out on the 800 by 600 _screenRect space above.
        /// </summary>
        private readonly Color _backgroundColor = new Color(11, 133, 197);
        private readonly Color _transparent = new Color(0, 0, 0, 0);
        private readonly Color _inactiveTextColor = new Color(160, 160, 160);
        private readonly Color _activeTextColor = new Color(26, 106, 157);
        private readonly Color _instructionTextColor = new Color(18, 74, 99);
        private readonly Color _errorBoxColor = new Color(201, 14, 28);
        private readonly Color _errorBoxBorderColor = new Color(8, 122, 165);
        private readonly Color _errorTextColor = new Color(84, 8, 26);
        private readonly Color _infoTextColor = new Color(26, 106, 157);
        /// <summary>
        /// Keeps the error, info and sign-on elements above the other sprites in the same
        /// container.
        /// </summary>
        private const int BoxZIndex = 10;

        //Dependency injections top level
        readonly AuthenticationManager _authenticationManager;
        readonly IPreGameAction _downloadMediaAction;
        readonly IApplication _application;
        readonly IPreferences _preferences;
        readonly IServerLogin _serverLogin;
        readonly IResourceLoader _resourceLoader;
        readonly IDateTime _dateTime;
        readonly ITeacherSessionData _teacherSessionData;
        readonly ILogger _log;
        readonly ISingleSignOnDetails _singleSignOnDetails;
        readonly ISingleSignOnLoginDetails _singleSignOnLoginDetails;
        readonly ISettingsProcessor _settingsProcessor;
        private readonly IDemoAuthorization _demoAuthorization;
        readonly IMediaServerChooser _mediaServerChooser;
        readonly ISessionData _sessionData;
        /// <summary>
        /// Languages whose media are cached. Loaded from preferences in the constructor, and
        /// written back after caching and after a student login in full caching mode.
        /// </summary>
        private HashSet<Language> _cacheableLanguages;
        /// <summary>
        /// Null until SuccessfulLogin finds a student language missing from _cacheableLanguages.
        /// Non-null sends SuccessfulLogin to caching and makes SkipLoginIfNeeded finish the login
        /// on return.
        /// </summary>
        private HashSet<Language> _newLanguages;
        /// <summary>
        /// Guards ValidateEngineAuthentication against starting a second server check while one is
        /// still running. Reset in the completion handler.
        /// </summary>
        private bool _engineAuthenticationPending;
        /// <summary>
        /// Set by SuccessfulLogin and read later by FinalizeLogin, which may run only after a
        /// detour through caching, so the login type has to be kept on the instance.
        /// </summary>
        private LoginType? _successfulLoginType;
        /// <summary>
        /// Counts completed login attempts, successful or not. LoginScreen uses it to keep an
        /// earlier error visible.
        /// </summary>
        private int _loginCount;

        /// <summary>
        /// For these user names, SuccessfulLogin remembers the typed name and login time in
        /// preferences. Any other user's saved name is deleted.
        /// </summary>
        private readonly string[] _specialUsers = { "automationclient@vendor.example", "demo" };

        private IRectangleSprite _backgroundRect;
        private IRectangleSprite _containerRectangle;

        //Medias defined in initialerror state
        private IGraphic _ribbon;
        /// <summary>
        /// Shown on the login screen and hidden during caching. CacheMedia and LoginScreen check it
        /// for null before use.
        /// </summary>
        private IGraphic _booster;
        private IGraphic _backgroundSpanish;
        private IText _enableMicrophoneText;

        private ISprite _errorBox;
        private IRectangleSprite _errorBoxBorder;
        private IGraphic _errorX;
        private IText _errorText;
        private IRectangleSprite _errorBoxContainer;

        private IGraphic _infoBox;
        private IText _infoText;

        //Medias defined in InitalizeServerAuthMedia
        private IGraphic _txtEngineAddressBg;
        private IGraphic _connectButtonDisabled;
        private IButtonSprite _connectButton;
        private ITextInput _txtEngineAddress;
        private IRectangleSprite _authContainer;
        private IButtonSprite _engineAddressHelpButton;
        private HelpMessageBox _helpMessageBox;

        //Medias defined in InitializeLoginMedia
        private IGraphic _txtUserNameBg;
        private ITextInput _txtUserName;

        private IGraphic _txtPasswordBg;
        private ITextInput _txtPassword;
        private IButtonSprite _showPasswordButton;

        private IGraphic _loginButtonDisabled;
        private IButtonSprite _loginButton;
        private IButtonSprite _singleSignOnButton;
        private IRectangleSprite _loginContainer;

        private IText _versionText;


        #endregion

        public void InitializeInfoAndErrorMedia()
        {
            // Error band across the full 800 width starting at y 522, with a 5-unit border placed
            // just above it at y -5 relative to the band.
            _errorBox = Factory.RectangleFactory.Create(_containerRectangle);
            _errorBox.SetColor(_errorBoxColor);
            _errorBox.Width = 800;
            _errorBox.Height = 88;
            _errorBox.Location = new Point(0, 522);
            _errorBox.ZIndex = BoxZIndex;
            _errorBoxBorder = Factory.RectangleFactory.Create(_errorBox);
            _errorBoxBorder.SetColor(_errorBoxBorderColor);
            _errorBoxBorder.Width = 800;
            _errorBoxBorder.Height = 5;
            _errorBoxBorder.Location = new Point(0, -5);
            _errorX = Factory.GraphicFactory.Create(MediaSet, "error_x", _errorBox);
            _errorX.Width = 20;
            _errorX.Height = 21;
            _errorX.Location = new Point(93, 30);

            // Text starts at x 120, just right of the cross icon at x 93 plus its 20 width, with a
            // small gap.
            _errorText = InitializeText("", _errorBox);
            _errorText.SetColor(_errorTextColor);
            _errorText.FontFamily = FontFamily.CoreFontNormal;
            _errorText.FontSize = 16;
            _errorText.Location = new Point(120, 30);
            _errorText.Width = 600;
            _errorText.Height = 150;
            _errorBox.Visible = false;

            // Centred on the screen: x is (800 - 300) / 2 = 250 and y is (600 - 150) / 2 = 225.
            _infoBox = Factory.GraphicFactory.Create(MediaSet, "Info_Background", _containerRectangle);
            _infoBox.Width = 300;
            _infoBox.Height = 150;
            _infoBox.Location = new Point(250, 225);
            _infoBox.Visible = false;
            _infoBox.ZIndex = BoxZIndex;
            _infoBox.ZIndex = BoxZIndex;

            // Inset 10 units on every side of the box, hence 280 by 130 inside the 300 by 150
            // background.
            _infoText = InitializeText("", _infoBox);
            _infoText.FontSize = 16;
            _infoText.Width = 280;
            _infoText.Height = 130;
            _infoText.Location = new Point(10, 10);
            _infoText.SetColor(_infoTextColor);
            _infoText.TextAlignment = TextAlignment.Center;
            _infoText.VerticalContentAlignment = VerticalContentAlignment.Center;
        }

        public void InitializeCommonMedia()
        {
            // Root container for every other sprite. Moving it, as the keyboard handlers do, moves
            // the whole screen.
            _containerRectangle = Factory.RectangleFactory.Create(_screenRect);
            _containerRectangle.SetColor(_transparent);

            bool overrideText = false;

            Product productFeature;
            // A missing or unparsable ProductFeature preference falls back to Product.None.
            if (!_preferences.GetString("ProductFeature").ToEnum(out productFeature))
            {
                productFeature = Product.None;
            }

            switch (productFeature)
            {
                case Product.None:

                    // Plain coloured background at z -10, below everything in the container.
                    _backgroundRect = Factory.RectangleFactory.Create(_screenRect);
                    _backgroundRect.SetColor(_backgroundColor);
                    _backgroundRect.ZIndex = -10;

                    //Displayed at all times, not managed by states
                    _ribbon = Factory.GraphicFactory.Create(MediaSet, "ribbon", _containerRectangle);
                    _booster = Factory.GraphicFactory.Create(MediaSet, "Booster", _containerRectangle);

                    _enableMicrophoneText = InitializeText("You must enable the microphone to use Brightpath Reader." +
                        "\n\nTo enable the microphone,\n go to <b>Settings > Privacy > Microphone > BR</b>.", _backgroundRect);

                    _booster.Location = new Point(490, 160);

                    break;
                case Product.Spanish:

                    // The Spanish layout uses an image background instead of the coloured
                    // rectangle, and this flag records that so the hint is centred on the right
                    // parent.
                    _backgroundSpanish = Factory.GraphicFactory.Create(MediaSet, "background_esp");
                    _backgroundSpanish.Width = _screenRect.Width;
                    _backgroundSpanish.Height = _screenRect.Height;
                    _backgroundSpanish.ZIndex = -10;
                    _backgroundSpanish.Location = Point.Origin;
                    overrideText = true;

                    _ribbon = Factory.GraphicFactory.Create(MediaSet, "ribbon_esp", _containerRectangle);
                    _booster = Factory.GraphicFactory.Create(MediaSet, "Lulu", _containerRectangle);
                    _booster.Location = new Point(3, 207);

                    _enableMicrophoneText = InitializeText("You must enable the microphone to use Brightpath Reader." +
                        "\n\nTo enable the microphone,\n go to <b>Settings > Privacy > Microphone > BR</b>.", _backgroundSpanish);

                    break;
            }

            _ribbon.Location = Point.Origin;
            _ribbon.Width = _screenRect.Width;
            _ribbon.Height = 193;

            _booster.Visible = true;

            _enableMicrophoneText.TextAlignment = TextAlignment.Center;
            _enableMicrophoneText.FontFamily = FontFamily.CoreFontBold;
            _enableMicrophoneText.Visible = false;

            // Centres the hint by subtracting its own centre from its parent's centre. For
            // example, a parent centre of (400, 300) and a text centre of (150, 40) give a
            // location of (250, 260).
            if (!overrideText)
            {
                _enableMicrophoneText.Location = _backgroundRect.ScreenRect.RelativeCenter - _enableMicrophoneText.ScreenRect.RelativeCenter;
            }
            else
            {
                _enableMicrophoneText.Location = _backgroundSpanish.ScreenRect.RelativeCenter - _enableMicrophoneText.ScreenRect.RelativeCenter;
            }
        }

        public void InitializeEngineAuthMedia()
        {
            // All address-entry controls share this container, so EngineAuthenticationScreen and
            // CacheMedia can show or hide the whole form at once.
            _authContainer = Factory.RectangleFactory.Create(_screenRect, _containerRectangle);
            _authContainer.SetColor(_transparent);

            // The live button starts hidden and a half-transparent copy is shown in its place.
            // WaitForEngineAuthenticationCredentials swaps the two once a real address is typed.
            _connectButton = Factory.ButtonFactory.Create(MediaSet, "Connect_Button", null, "Connect_Button_Down", _authContainer);
            _connectButton.Enable();
            _connectButton.Location = new Point(260, 310);
            _connectButton.Visible = false;
            _connectButton.Pressed += ConnectButtonPressed;

            _connectButtonDisabled = Factory.GraphicFactory.Create(MediaSet, "Connect_Button", _authContainer);
            _connectButtonDisabled.Opacity = 0.5;
            _connectButtonDisabled.Visible = true;
            _connectButtonDisabled.Location = new Point(260, 310);

            _txtEngineAddressBg = Factory.GraphicFactory.Create(MediaSet, "Input_bg", _authContainer);
            _txtEngineAddressBg.Width = 278;
            _txtEngineAddressBg.Height = 45;
            _txtEngineAddressBg.Location = new Point(260, 233);

            _txtEngineAddress = InitializeTextInput(_txtEngineAddressBg);
            _txtEngineAddress.TabOrder = 1;
            _txtEngineAddress.FontSize = 16;
            _txtEngineAddress.Height = 30;
            _txtEngineAddress.Location = new Point(8, 8);
            // The start text is a placeholder from dynamic data. The change handler treats input
            // equal to it as empty.
            _txtEngineAddress.StartText = DynamicDataProvider.Get<string>("EngineAddressDefault");
            _txtEngineAddress.Width = 260;
            _txtEngineAddress.Mode = KeyboardType.URL;
            _txtEngineAddress.BackgroundColor = _transparent;
            _txtEngineAddress.ActiveColor = _transparent;
            _txtEngineAddress.InactiveTextColor = _inactiveTextColor;
            _txtEngineAddress.ActiveTextColor = _activeTextColor;
            // Each change of the address re-evaluates whether the connect button is usable.
            _txtEngineAddress.InputChanged += WaitForEngineAuthenticationCredentials;
            _txtEngineAddress.Enable();

            _engineAddressHelpButton = InitializeButtonSprite(MediaSet, "help_btn", null, "help_btn", _txtEngineAddressBg);
            // Right-aligned inside the input: x = 8 + 260 - 25 = 243, and y = 8 + 30 / 2 - 16 = 7,
            // so the help icon sits vertically centred on the text row.
            _engineAddressHelpButton.Location = new Point((_txtEngineAddress.X + _txtEngineAddress.Width - 25), (_txtEngineAddress.Y + _txtEngineAddress.Height / 2.0 - 16));
            _engineAddressHelpButton.Enable();
            _engineAddressHelpButton.Pressed += ShowHelpMessage;

            // The help box is built once here. ShowHelpMessage and MessageBoxCloseButtonPressed
            // only show and hide it.
            _helpMessageBox = new HelpMessageBox(Factory, MediaSet);
            _helpMessageBox.CloseButtonPressed += MessageBoxCloseButtonPressed;
        }

        public void InitalizeLoginMedia()
        {
            // Built lazily by LoginScreen on its first visit and reused afterwards.
            _loginContainer = Factory.RectangleFactory.Create(_screenRect, _containerRectangle);
            _loginContainer.SetColor(_transparent);
            _txtUserNameBg = Factory.GraphicFactory.Create(MediaSet, "Input_bg", _loginContainer);
            _txtUserNameBg.Width = 278;
            _txtUserNameBg.Height = 45;
            _txtUserNameBg.Location = new Point(260, 260);
            // Error overlay for the field. WaitForLoginCredentials reads IsHighlighted on it to
            // decide whether to re-check input.
            _txtUserNameBg.HighlightSprite = Factory.GraphicFactory.Create(MediaSet, "Input_bg_error", _txtUserNameBg);
            _txtUserNameBg.HighlightSprite.Location = new Point(0, 0);

            _txtUserName = InitializeTextInput(_txtUserNameBg);
            // Tab order continues from the address field, which is 1, so keyboard focus moves
            // through address, user name, then password.
            _txtUserName.TabOrder = 2;
            _txtUserName.FontSize = 16;
            _txtUserName.Height = 30;
            _txtUserName.Location = new Point(8, 8);
            _txtUserName.StartText = DynamicDataProvider.Get<string>("LoginDefault");
            _txtUserName.Width = 260;
            _txtUserName.Mode = KeyboardType.Email;
            _txtUserName.BackgroundColor = _transparent;
            _txtUserName.ActiveColor = _transparent;
            _txtUserName.InactiveTextColor = _inactiveTextColor;
            _txtUserName.ActiveTextColor = _activeTextColor;
            // Both fields share the same handlers: any edit re-checks the login button, completing
            // input can submit, and the on-screen keyboard slides the container.
            _txtUserName.InputChanged += WaitForLoginCredentials;
            _txtUserName.InputComplete += OnInputComplete;
            _txtUserName.OnKeyboardScreenHidden += OnScreenKeyboardOnScreenKeyboardHidden;
            _txtUserName.OnKeyboardScreenShown += OnScreenKeyboardOnScreenKeyboardShown;
            _txtUserName.Enable();

            _txtPasswordBg = Factory.GraphicFactory.Create(MediaSet, "Input_bg", _loginContainer);
            _txtPasswordBg.Width = 278;
            _txtPasswordBg.Height = 45;
            _txtPasswordBg.Location = new Point(260, 320);
            _txtPasswordBg.HighlightSprite = Factory.GraphicFactory.Create(MediaSet, "Input_bg_error", _txtPasswordBg);
            _txtPasswordBg.HighlightSprite.Location = new Point(0, 0);

            _txtPassword = InitializeTextInput(_txtPasswordBg);
            _txtPassword.TabOrder = 3;
            _txtPassword.FontSize = 16;
            _txtPassword.Height = 30;
            _txtPassword.Location = new Point(8, 8);
            _txtPassword.StartText = DynamicDataProvider.Get<string>("PasswordDefault");
            _txtPassword.Width = 260;
            _txtPassword.Mode = KeyboardType.Password;
            _txtPassword.BackgroundColor = _transparent;
            _txtPassword.ActiveColor = _transparent;
            _txtPassword.InactiveTextColor = _inactiveTextColor;
            _txtPassword.ActiveTextColor = _activeTextColor;
            _txtPassword.InputChanged += WaitForLoginCredentials;
            _txtPassword.InputComplete += OnInputComplete;
            _txtPassword.OnKeyboardScreenHidden += OnScreenKeyboardOnScreenKeyboardHidden;
            _txtPassword.OnKeyboardScreenShown += OnScreenKeyboardOnScreenKeyboardShown;
            _txtPassword.Enable();

            // Eye toggle inside the password field: after resizing to 47 by 27 it sits at x = 278
            // - 47 - 5 = 226 and y = 45 / 2 - 27 / 2 = 9.
            _showPasswordButton = Factory.ButtonFactory.Create(MediaSet, "eye_open", null, "eye_closed", _txtPasswordBg);
            _showPasswordButton.Enable();
            _showPasswordButton.Resize(47, 27);
            _showPasswordButton.Location = new Point(_txtPasswordBg.Width - _showPasswordButton.Width - 5, _txtPasswordBg.Height / 2.0 - _showPasswordButton.Height / 2.0);
            _showPasswordButton.Pressed += ToggleShowPasswordButton;

            // Like the connect button, the live login button starts hidden behind a disabled image
            // until a user name is entered.
            _loginButton = Factory.ButtonFactory.Create(MediaSet, "Login_Submit", null, "Login_Submit_Down", _loginContainer);
            _loginButton.Enable();
            _loginButton.Location = new Point(260, 383);
            _loginButton.Visible = false;
            _loginButton.Pressed += LoginButtonPressed;

            _loginButtonDisabled = Factory.GraphicFactory.Create(MediaSet, "Login_Submit_Disabled", _loginContainer);
            _loginButtonDisabled.Visible = true;
            _loginButtonDisabled.Location = new Point(260, 383);

        }

        private void SetUpProductVersion()
        {
            // An empty Version asset falls back to the built-in default string.
            var productVersion = _resourceLoader.LoadTextAsset("Version");
            string version = "1.0.42";

            if (!string.IsNullOrEmpty(productVersion.Text))
            {
                version = productVersion.Text;
            }
            _preferences.SetString("AppVersion", version);

            // Passes the version to the host environment as well as storing it under AppVersion.
            _application.ExternalCall("updateVersion", version);

            // The cloud site code wins over the engine address when both are stored. The chosen
            // value is shown in brackets after the version.
            var site = _preferences.GetString("CloudSiteCode");
            if (string.IsNullOrEmpty(site))
            {
                site = _preferences.GetString("EngineAddress");
            }

            // For example, site " school1 " becomes " (school1)" and the text reads "1.0.42
            // (school1)". With no site, only the version is shown.
            site = !string.IsNullOrEmpty(site) ? string.Format(" ({0})", site.Trim()) : string.Empty;

            _versionText = InitializeText(string.Format("{0}{1}", version.Trim(), site));
            _versionText.Width = _screenRect.Width;
            _versionText.WordWrap = false;
            _versionText.SetColor(QuaviTix.Colors.White);
            // Sits 25 units above the bottom edge, at y 575, centred across the full width. Info
            // and ErrorInfo hide it whenever a message is shown.
            _versionText.Location = new Point(0, _screenRect.Height - 25);
            _versionText.FontSize = 14;
            _versionText.TextAlignment = TextAlignment.Center;
        }

        private void SetUpCacheableLanguages()
        {
            string rawLanguages = _preferences.GetString("CachedLanguages");
            // Stored value is a JSON list of Language names. Enum.Parse throws on a name that is
            // not in the enum, which would fail the constructor.
            _cacheableLanguages = new HashSet<Language>(
                (!string.IsNullOrEmpty(rawLanguages) ? DynamicDataProvider.GetFromJson<List<string>>(rawLanguages).ToArray() : new string[0])
				.Select(x => (Language)Enum.Parse(typeof(Language), x)));

            // With nothing stored, defaults to English and Spanish so caching has a set to work
            // on.
            if (_cacheableLanguages.Count == 0)
            {
                _cacheableLanguages.Add(Language.English);
                _cacheableLanguages.Add(Language.Spanish);
            }
        }

        bool ShouldPreCache()
        {
            // Calls CacheMediaAndGetStatus on every check, so each call also polls the download.
            // True means caching is full and not finished yet.
            return _application.CachingMode == CachingMode.Full && !_downloadMediaAction.CacheMediaAndGetStatus(_cacheableLanguages, _newLanguages);
        }

        public void SkipLoginIfNeeded()
        {
            // The first matching branch wins: automation client, then sales demo, then
            // command-line credentials, then a pending new language.
            if (_authenticationManager.IsAutomationClient(Persistent.NextActivity))
            {
                LoggingManager.Debug("Loading automation client menu");
                Persistent.LoadAutomationClientMenu();
                LetsGo(Persistent.NextActivity, Persistent.DataSet);
            }

            else if (_authenticationManager.IsDemoAuthorized && _authenticationManager.IsSalesDemo && !_teacherSessionData.ForceLogin)
            {
                LoggingManager.Debug("Loading menu for sales demo/app review");

                Product productFeature;
                if (!_preferences.GetString("ProductFeature").ToEnum(out productFeature))
                {
                    productFeature = Product.None;
                }

                switch (productFeature)
                {
                    case Product.None:
                        Persistent.LoadMenuNext("");
                        break;
                    case Product.Spanish:
                        Persistent.LoadMenuNext("Spanish");
                        break;
                }

                LetsGo(Persistent.NextActivity, Persistent.DataSet);
            }

            else if (_authenticationManager.CommandLineCredentialsProvided)
            {
                // Logs in with the command-line credentials without any user input. Failure copies
                // them into the form and clears them.
                ValidateLogin();
            }

            else if (_newLanguages != null && _newLanguages.Any()) //even though new languages can occur in cohesion with XAuth
            {                                                       //those circumstances will only occur with "special accts"
                // Reached on the return trip after SuccessfulLogin sent a student through caching
                // for a new language, so the login is completed without asking again.
                FinalizeLogin();                                    //currently.  That bit of logic dovetails at the moment
            }                                                       //so it is left alone
        }

        public bool ShouldInputEngineAddress()
        {
            // Interactive entry is needed only when both EngineAddress and CloudSiteCode are
            // empty. Either one alone is enough to skip it.
            bool interactive = string.IsNullOrEmpty(_preferences.GetString("EngineAddress")) && string.IsNullOrEmpty(_preferences.GetString("CloudSiteCode"));

            return interactive;
        }

        public void ValidateEngineAuthentication()
        {
            // A press or submit while a check is running is ignored until
            // OnEngineAuthenticationComplete clears the flag.
            if (!_engineAuthenticationPending)
            {
                _engineAuthenticationPending = true;
                Info(DynamicDataProvider.Get<string>("LoginAttempt"));
                // The trimmed address is captured once so the completion handler saves exactly the
                // string that was validated, even if the field changes meanwhile.
                string engineAddress = _txtEngineAddress.Text.Trim();

                _serverLogin.ValidateServerName(engineAddress)
                    .ContinueWith(r => OnEngineAuthenticationComplete(r, engineAddress), TaskContinuationOptions.ExecuteSynchronously);
            }
        }

        private void OnEngineAuthenticationComplete(Task<LoginResult> result, string engineAddresss)
        {
            // Cleared first so the user can retry after a failure.
            _engineAuthenticationPending = false;
            if (result.Result.Success)
            {
                // On success the address is saved as this user's server, the connect button
                // returns to its disabled look, and the flow continues to caching.
                _serverLogin.SaveAsUsersServer(engineAddresss);
                if (_connectButton != null)
                {
                    _connectButton.Visible = false;
                    _connectButtonDisabled.Visible = true;
                }
                Info(DynamicDataProvider.Get<string>("FinishLogin"));
                StateManager.GoToState(CacheMediaState);
            }
            else
            {
                // On failure the state stays where it is and only the error band is shown, so the
                // user can edit the address and connect again.
                ErrorInfo(result.Result.MessageId, result.Result.MessageArgs);
            }
        }

        /// <summary>
        /// Validates the single sign-on token.  If it is valid, moves on to finish login.  If not, indicates this
        /// to the user and allows them to retry.
        /// </summary>
        private void ValidateTokenLogin()
        {
            // Uses the token, signature and login type captured from the sign-on redirect.
            // OnLoginComplete clears them afterwards, whatever the result.
            Info(DynamicDataProvider.Get<string>("LoginAttempt"));
            _serverLogin.LoginWithToken(_singleSignOnLoginDetails.Token, _singleSignOnLoginDetails.Signature, _singleSignOnLoginDetails.LoginType)
                .ContinueWith(x => OnLoginComplete(x.Result), TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Validates the user-entered credntials.  If the credentials are valid, moves on to finish login.  If not, indicates this
        /// to the user and allows them to retry entering credentials.
        /// </summary>
        public void ValidateLogin()
        {
            // The button is disabled for the duration of the attempt and re-enabled in
            // OnLoginComplete. It can be null when this runs from SkipLoginIfNeeded before the
            // form exists.
            if (_loginButton != null)
            {
                _loginButton.Disable();
            }
            
            // Command-line credentials take priority over the form and show no attempt message.
            if (_authenticationManager.CommandLineCredentialsProvided)
            {
                _serverLogin.Login(_authenticationManager.CommandLineStudentName, 
                        _authenticationManager.CommandLineStudentPwd, 
                        LoginType.User)
                    .ContinueWith(x => OnLoginComplete(x.Result), TaskContinuationOptions.ExecuteSynchronously);
            }
            else
            {
                Info(DynamicDataProvider.Get<string>("LoginAttempt"));
                var username = _txtUserName.Text.Trim();

                // The demo shortcut needs demo authorisation, the name "demo" in any case, and an
                // empty password. It succeeds locally without calling the server.
                if (_authenticationManager.IsDemoAuthorized && 
                    username.ToLower() == "demo" && 
                    _txtPassword.Text.Trim() == "")
                {
                    SuccessfulLogin("demo", LoginType.Demo, null);
                }
                else if (username.StartsWith("@"))
                {
                    // A name starting with "@" is a demo activation code. For example, "@ABC"
                    // validates "ABC".
                    _demoAuthorization.ValidateCode(username.Substring(1))
                        .ContinueWith(x =>
                        {
                            LoginResult result;

                            if (x.Result)
                            {
                                _preferences.SetBoolean("DemoActivated", true);

                                // Both outcomes are reported as failed logins on purpose of flow:
                                // OnLoginComplete then shows the message through ErrorInfo and the
                                // user stays on the login screen. Success also records
                                // DemoActivated.
                                result = new LoginResult
                                {
                                    Success = false,
                                    MessageId = "DemoActivationSuccess",
                                    MessageArgs = new object[] { "" }
                                };
                            }
                            else
                            {
                                result = new LoginResult
                                {
                                    Success = false,
                                    MessageId = "DemoActivationError",
                                    MessageArgs = new object[] { "" }
                                };
                            }

                            OnLoginComplete(result);
                        }, TaskContinuationOptions.ExecuteSynchronously);
                }
                else
                {
                    _serverLogin.Login(username, _txtPassword.Text.Trim(), LoginType.User)
                        .ContinueWith(x => OnLoginComplete(x.Result), TaskContinuationOptions.ExecuteSynchronously);
                }
                // Runs right after the request is started, not after it completes.
                _txtUserName.HighlightTextOnceOff();
                _txtPassword.HighlightTextOnceOff();
            }
        }

        /// <summary>
        /// Handles the result of the login process.
        /// </summary>
        /// <param name="result">An object having information about the login result</param>
        private void OnLoginComplete(LoginResult result)
        {
            // Runs for every outcome: re-enables the button and counts the attempt before
            // branching.
            if (_loginButton != null)
            {
                _loginButton.Enable();
            }
            _loginCount++;

            if (result.Success)
            {
                string user;

                // A single sign-on login has no typed user name, so null is passed. That matches
                // no special user and makes SuccessfulLogin delete the saved user name.
                if (SingleSignOnIsEnabled())
                {
                    user = null;
                }
                else
                {
                    user = _txtUserName.Text.Trim().ToLower();
                }

                SuccessfulLogin(user, result.LoginType, result.Token);
            }
            else //login failure
            {
                // Failed command-line login: the credentials are copied into the form, when it
                // exists, so the user can correct them, and then cleared.
                if (_authenticationManager.CommandLineCredentialsProvided)
                {
                    if (_txtUserName != null)
                    {
                        _txtUserName.SetText(_authenticationManager.CommandLineStudentName, true);
                    }
                    if (_txtPassword != null)
                    {
                        _txtPassword.SetText(_authenticationManager.CommandLineStudentPwd, true);
                    }
                    _authenticationManager.ClearCommandLineCredentials();
                }

                // Shows the screen again in case LoginScreen hid it for single sign-on, and adds
                // one zero-length wait.
                if (SingleSignOnIsEnabled() || _authenticationManager.CommandLineCredentialsProvided)
                {
                    _containerRectangle.Visible = true;
                    StateManager.WaitFor(Delay(0, true));
                }
                // Server-related failures send the user back to address entry. That state's first
                // step hides the login container that is made visible just below.
                if (result.MessageId == "UnknownServer" ||
                    result.MessageId == "CantConnectToServer" ||
                    result.MessageId == "ServerNameInvalidFormat")
                {
                    StateManager.GoToState(EngineAuthenticationScreenState);
                }
                if (_loginContainer != null)
                {
                    _loginContainer.Visible = true;
                }
                ErrorInfo(result.MessageId, result.MessageArgs);
            }
            // Clears the stored token and signature, which SingleSignOnIsEnabled tests, so the
            // next attempt uses the normal form. It runs on success and failure alike.
            _singleSignOnLoginDetails.Token = null;
            _singleSignOnLoginDetails.Signature = null;
            _singleSignOnLoginDetails.LoginType = LoginType.Failure;
        }

        /// <summary>
        /// This method is called when the login is successful (e.g. logging in from beginning and also switching between languages mid session)
        /// </summary>
        /// <param name="user">
        /// The user that logged in.
        /// </param>
        /// <param name="loginType">
        /// The login type.
        /// </param>
        /// <param name="token">
        /// The Xtoken or Teacher token.
        /// </param>
        private void SuccessfulLogin(string user, LoginType loginType, byte[] token)
        {
            // Contains returns false for null, so single sign-on logins, which pass a null user,
            // fall through to the other branches.
            if (_specialUsers.Contains(user))
            {
                _preferences.SetString("LoggedInUser", _txtUserName.Text.Trim());
                _preferences.SetString("LastAuthenticationTime", _dateTime.UtcNow.ToString());
            }

            else if (_authenticationManager.CommandLineCredentialsProvided)
            {
                _authenticationManager.ClearCommandLineCredentials();
            }

            else
            {
                _preferences.DeleteKey("LoggedInUser");
            }

            _successfulLoginType = loginType;

            // Student logins drop any previously chosen media server so a new one is picked for
            // this session.
            if (_successfulLoginType == LoginType.Student)
            {
                _sessionData.MediaServerInfo.Reset();
                _mediaServerChooser.ClearBestMediaServer();

                // The student's first language is queued only when it is missing from the cached
                // set. FinalizeLogin adds it to that set later.
                if (!_cacheableLanguages.Contains(Student.L1))
                {
                    _newLanguages = new HashSet<Language>
                    {
                        Student.L1
                    };
                }
            }
            else
            {
                // Any other login type keeps its token on the teacher session and clears
                // ForceLogin, so the sales-demo shortcut in SkipLoginIfNeeded can apply again.
                _teacherSessionData.Token = token;
                _teacherSessionData.ForceLogin = false;
            }

            // Settings are fetched again for the logged-in user before continuing. A queued
            // language detours through caching and back to LoginScreen, where SkipLoginIfNeeded
            // finishes the login.
            _settingsProcessor.GetAndProcessSettingsBundle().ContinueWith(x =>
            {
                if (_newLanguages != null && _newLanguages.Any())
                {
                    StateManager.GoToState(CacheMediaState);
                }
                else
                {
                    FinalizeLogin();
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        private void FinalizeLogin()
        {
            LoggingManager.ForceLogToEngine(LogLevel.Sessions, string.Format("{0} successfully logged in.", _successfulLoginType));

            // Same automation-client check as SkipLoginIfNeeded, so that path also wins after a
            // real login.
            if (_authenticationManager.IsAutomationClient(Persistent.NextActivity))
            {
                LoggingManager.Debug("Loading automation client menu");
                Persistent.LoadAutomationClientMenu();
                LetsGo(Persistent.NextActivity, Persistent.DataSet);
            }
            else if (_successfulLoginType == LoginType.Student)
            {
                // Under full caching the new student language is now part of the cached set and is
                // saved, so later starts cache it too.
                if (_application.CachingMode == CachingMode.Full)
                {
                    _cacheableLanguages.Add(Student.L1);
                    _preferences.SetString("CachedLanguages", DynamicDataProvider.GetJson(_cacheableLanguages.ToArray()));
                }
                LoggingManager.Debug("Loading Student Session");
                // Students go to the default next activity. Other login types load a menu chosen
                // by product below.
                LetsGo();
            }
            else
            {
                LoggingManager.Debug("Loading activity menu");

                Product productFeature;
                if (!_preferences.GetString("ProductFeature").ToEnum(out productFeature))
                {
                    productFeature = Product.None;
                }

                switch (productFeature)
                {
                    case Product.None:
                        Persistent.LoadMenuNext("");
                        break;
                    case Product.Spanish:
                        // Sets the student-language menu mode only when no value exists, so a mode
                        // chosen earlier is kept.
                        if (!_preferences.HasKey("MenuModeStudentL1"))
                        {
                            _preferences.SetString("MenuModeStudentL1", "Spanish");
                        }
                        Persistent.LoadMenuNext("Spanish");
                        break;
                }

                LetsGo(Persistent.NextActivity, Persistent.DataSet);
            }
        }

        private void InitializeSingleSignOnSettingDetails()
        {
            // Does nothing when the details service is null or returns no task. Otherwise, once
            // initialised, it shows the sign-on button only if single sign-on is on.
            _singleSignOnDetails?.Intialize()?.ContinueWith(res =>
            {
                if (!_singleSignOnDetails.IsSingleSignOnEnabled()) return;

                _singleSignOnButton.Location = _loginButton.Location.AddY(63);
                _singleSignOnButton.Visible = true;
                _singleSignOnButton.ZIndex = BoxZIndex;
                _singleSignOnButton.Enable();

                _log.Debug("Single Sign On Enabled");
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        private bool SingleSignOnIsEnabled()
        {
            // True only when both the token and the signature are non-empty. A redirect that
            // carried just one of them counts as no sign-on.
            return !string.IsNullOrEmpty(_singleSignOnLoginDetails.Signature) && !string.IsNullOrEmpty(_singleSignOnLoginDetails.Token);
        }

        void Info(string info)
        {
            // Null becomes an empty string so SetText always gets text.
            if (info == null)
            {
                info = String.Empty;
            }

            // These sprites are not null-checked, so Info must not run before Intro has built the
            // info and error media.
            _infoText.SetText(info);
            _errorBox.Visible = false;
            _infoBox.Visible = true;
            _versionText.Visible = false;
        }

        void ErrorInfo(string messageId, params object[] messageArgs)
        {
            // Starts empty: if the lookup itself throws, an empty message is shown.
            var info = String.Empty;
            try
            {
                info = DynamicDataProvider.Get<string>(messageId);
                if (info == null)
                {
                    info = String.Empty;
                }

                // Arguments are applied only when given. If String.Format throws, info keeps the
                // unformatted lookup text, because the assignment never happens.
                if (messageArgs != null) { info = String.Format(info, messageArgs); }
            }
            catch (Exception e)
            {
                LoggingManager.DebugFormat("Login: Invalid format for message id {0}. Exception: {1}", messageId, e.Message);
            }

            // The message shown, for the log as well.
            LoggingManager.DebugFormat("Login: {0}", info);

            // Each sprite is null-checked, so errors can be reported even before the media exist.
            if (_errorText != null)
            {
                _errorText.SetText(info);
            }

            if (_errorBox != null)
            {
                _errorBox.Visible = true;
            }

            if (_infoBox != null)
            {
                _infoBox.Visible = false;
            }

            if (_versionText != null)
            {
                _versionText.Visible = false;
            }
        }

        protected override void DownloadMedia()
        {
            // Loads only media records with a priority of 0 or more. Negative-priority records are
            // left out of this preload.
            var records = from r in MediaSet.GetMediaRecords()
                          where r.Priority >= 0
                          select r;

            foreach (var r in records)
            {
                var loader = MediaElementLoaderFactory.Create(r);
                loader.Load();
            }
        }

        void HideLoadingScreen()
        {
            // A single zero-length wait, which delays the following interaction by one step.
            StateManager.WaitFor(Delay(0, true));
        }

        void WaitForEngineAuthenticationCredentials(object sender, EventArgs e)
        {
            // A usable address is non-empty and differs from the placeholder start text. Each
            // branch only toggles when the visible button is in the other state, so repeated edits
            // do nothing extra.
            if (_txtEngineAddress.Text.Length > 0 && _txtEngineAddress.Text != _txtEngineAddress.StartText)
            {
                if (!_connectButton.Visible)
                {
                    _connectButtonDisabled.Visible = false;
                    _connectButton.Visible = true;
                    _txtEngineAddressBg.Unhighlight();
                }
            }
            else
            {
                if (_connectButton.Visible)
                {
                    _connectButtonDisabled.Visible = true;
                    _connectButton.Visible = false;
                }
            }
        }

        void WaitForLoginCredentials(object sender, EventArgs e)
        {
            // Once the login button is shown it stays shown, even if the name is cleared, unless a
            // field carries an error highlight. Then the check below runs again and clears the
            // highlight.
            if (_loginButton.Visible && !(_txtUserNameBg.IsHighlighted || _txtPasswordBg.IsHighlighted))
            {
                return;
            }

            // Only the user name is checked. An empty password still enables login, which the demo
            // shortcut in ValidateLogin relies on.
            if (_txtUserName.Text.Length > 0 && _txtUserName.Text != _txtUserName.StartText)
            {
                _loginButtonDisabled.Visible = false;
                _loginButton.Visible = true;
                _txtUserNameBg.Unhighlight();
                _txtPasswordBg.Unhighlight();
            }
        }

        void ConnectButtonPressed(object sender, EventArgs e)
        {
            ValidateEngineAuthentication();
        }

        void LoginButtonPressed(object sender, EventArgs e)
        {
            ValidateLogin();
        }

        void OnInputComplete(object sender, EventArgs e)
        {
            // Submits when both fields have text, hiding the button so the submit cannot be
            // pressed again during the attempt.
            if (!string.IsNullOrEmpty(_txtUserName.Text) && !string.IsNullOrEmpty(_txtPassword.Text))
            {
                _loginButton.Visible = false;
                ValidateLogin();
            }
        }

        void OnSingleSignOnButtonPressed(object sender, PressEventArgs e)
        {
            if (Application.IsWebPlayer)
            {
                // Escapes for a single-quoted JavaScript string. Backslashes must be doubled
                // before quotes are escaped, or the quote escapes would be doubled too. For
                // example, a'b becomes a\'b.
                var redirectUrl = (_singleSignOnDetails.GetRedirectUrl() ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                Application.ExternalEval("window.open('" + redirectUrl + "','_blank')");
            }
            else
            {
                // Outside the web player the URL is opened directly, with no escaping.
                Application.OpenUrl(_singleSignOnDetails.GetRedirectUrl());
            }
        }

        void OnScreenKeyboardOnScreenKeyboardShown(object sender, EventArgs e)
        {
            // Slides the whole screen up 230 units so the fields stay above the on-screen
            // keyboard. The hidden handler returns it to the origin.
            _containerRectangle.SlideTo(new Point(0, -230), 400);
        }

        void OnScreenKeyboardOnScreenKeyboardHidden(object sender, EventArgs e)
        {
            _containerRectangle.SlideTo(Point.Origin, 400);
        }

        public void ToggleShowPasswordButton(object sender, PressEventArgs e)
        {
            // Switching away from Password mode shows the characters, and the eye button's pressed
            // look marks that state.
            if (_txtPassword.Mode == KeyboardType.Password)
            {
                _txtPassword.Mode = KeyboardType.ASCIICapableEnglish;
                _showPasswordButton.ShowDepressed();
            }
            else
            {
                _showPasswordButton.ShowNormal();
                _txtPassword.Mode = KeyboardType.Password;
            }

            if (_txtPassword.Text == "")
            {
                return; // do not update the ui
            }

            // Re-applies the same text so the field redraws in the new mode. An empty field has
            // nothing to redraw.
            _txtPassword.SetText(_txtPassword.Text, false);
        }

        void ShowHelpMessage(object sender, PressEventArgs e)
        {
            // The address input and connect button are disabled while the help box is open. The
            // close handler re-enables both.
            _txtEngineAddress.Disable();
            _connectButton.Disable();
            _helpMessageBox.ResizeToDefault();
            _helpMessageBox.MoveToDefault();
            _helpMessageBox.Show("Server or Site Code",
@"If you don't know your server name or site code,
contact your school or district IT administrator, or call 
Brightpath Support at 1.800.555.0100.");
        }

        void MessageBoxCloseButtonPressed(object sender, PressEventArgs args)
        {
            _connectButton.Enable();
            _txtEngineAddress.Enable();
            _helpMessageBox.Hide();
        }

        #region ObsoletedCode

        ///This is used to enter the Engine address for the ServerNameValidation state, used for automated testing
        [Obsolete]
        public void EnterEngineAddress(string address)
        {
            // Needs the address media that EngineAuthenticationScreen builds. Before that,
            // _txtEngineAddress is null.
            _txtEngineAddress.SetText(address, true);
        }

        ///This is used to enter the username into the textbox for the LogInScreen state, used for automated testing
        [Obsolete]
        public void EnterUserName(string username)
        {

            _txtUserName.SetText(username, true);
        }

        ///This is used to enter the password for the LogInScreen state, used for automated testing
        [Obsolete]
        public void EnterPassword(string password)
        {

            _txtPassword.SetText(password, true);
        }

        ///This is used to get if the applicaiton has error message on it , used for automated testing
        [Obsolete]
        public bool WasThereAnError()
        {
            return _errorBox.Visible;
        }

        [Obsolete]
        public bool IsEngineAuthScreenShowing()
        {
            return StateManager.State == EngineAuthenticationScreenState;
        }

        [Obsolete]
        public bool IsLoginScreenShowing()
        {
            return StateManager.State == LoginScreenState;
        }

        [Obsolete]
        public void GoToLoginState()
        {
            StateManager.GoToState(LoginScreenState);
        }
    }

    #endregion
}
