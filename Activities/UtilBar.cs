/*
 * Builds the utility bar, a half-transparent nav bar at Y 0 whose buttons trigger board commands,
 * Let's Go presses, warps, preferences, on-screen logging and a debug status window. The
 * constructor lets the base create the standard buttons, adds five custom ones, and shows the bar
 * only when protected keys are enabled outside simple preferences mode. ProtectedKeysManager
 * events later show or hide it, and pressing the background switches between shown and minimized.
 * The nullable _showing drives both which presses take effect and where Resize puts the
 * background. The debug status window is created on its first toggle and disposed with the bar.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.UI;
using Imagine.Activities.PopupWindow;
using Imagine.Activities.Sprites;
using Imagine.Interface.Event;

namespace Imagine.Activities
{    
    public class UtilBar : NavBar, IUtilBar
    {
        /// <summary>
        /// Passed to the base constructor; SetUpUtilBarButtons later looks these two types up in
        /// _buttons, so the base is expected to have created them.
        /// </summary>
        public static readonly List<NavBarButton> StandardUtilBarButtons = new List<NavBarButton>
                                                                               {                                                                                    
                                                                                    NavBarButton.BoardCommands,
                                                                                    NavBarButton.LetsGo,
                                                                                };
        /// <summary>
        /// Applied to the background and to every button in the constructor.
        /// </summary>
        private const double DEFAULT_OPACITY = .5;
        private readonly PopupWindowManager _popupWindowManager;
        private readonly ProtectedKeysManager _protectedKeysManager;
        private readonly RectangleFactory _rectangleFactory;
        private readonly TextFactory _textFactory;
        private readonly INetworkServer _networkServer;
        private readonly ISequenceDataProvider _sequenceDataProvider;
        private readonly IAuthenticationInfo _authenticationInfo;
        private readonly IPreferences _preferences;

        /// <summary>
        /// Null until the first ToggleDebugStatusWindow call, so every other use checks for null.
        /// </summary>
        private DebugStatusWindow _debugStatusWindow;
        private readonly StateManager _stateManager;

        public UtilBar(GraphicFactory graphicFactory, ButtonFactory buttonFactory, RectangleFactory rectangleFactory, 
            TextFactory textFactory, GlobalMediaContainer globalMediaContainer, PopupWindowManager popupWindowManager, ProtectedKeysManager protectedKeysManager, 
            StateManager stateManager, INetworkServer networkServer, ISequenceDataProvider sequenceDataProvider,
            IAuthenticationInfo authenticationInfo, IPreferences preferences)
            : base(graphicFactory, buttonFactory, globalMediaContainer, StandardUtilBarButtons, false)
        {
            _rectangleFactory = rectangleFactory;
            _textFactory = textFactory;
            _networkServer = networkServer;
            _sequenceDataProvider = sequenceDataProvider;
            _authenticationInfo = authenticationInfo;
            _preferences = preferences;
            _popupWindowManager = popupWindowManager;
            _protectedKeysManager = protectedKeysManager;
            _stateManager = stateManager;

            // Subscribed here and removed again in Dispose.
            _protectedKeysManager.Toggled += ProtectedKeysManager_OnToggled;
            _protectedKeysManager.DebugStatusToggled += DebugStatusWindow_OnToggled;

            Y = 0;
           
            // Pressing the background switches the bar between shown and minimized; see
            // UtilBarBackgroundPressed.
            NavBarBackground.Pressed += UtilBarBackgroundPressed;

            NavBarBackground.SpriteController.Name = "Sprite_UtilBar_Background";
            NavBarBackground.Y = Y;


            // Must run before the opacity loop so the custom buttons are already in _buttons and
            // get dimmed too; each create method adds one key, so a second call would throw on the
            // duplicate.
            SetUpUtilBarButtons(); 
            NavBarBackground.Opacity = DEFAULT_OPACITY;

            foreach (IButtonSprite button in _buttons.Values)
            {
                button.Opacity = DEFAULT_OPACITY;
                // Hides the depressed image so each button starts with its normal look.
                button.ButtonDepressed.Visible = false;
            }

            // Same condition under which ProtectedKeysManager_OnToggled shows the bar, so the
            // starting state matches a toggle to true outside simple preferences mode.
            if (protectedKeysManager.IsEnabled && !protectedKeysManager.IsSimplePreferencesEnabled)
            {
                Show(true, false);
                EnableUtilBarButtons();

                // Restores the debug window when the persisted setting says it was showing; this
                // first toggle is also what creates the window.
                if (Persistent.DebugStatusWindowShowing)
                {
                    ToggleDebugStatusWindow();
                }
            }
            NavBarBackground.SetLayer(SpriteConstants.UILayer);
        }

        /// <summary>
        /// The hidden state parks the bar off screen; Resize uses this X when _showing is null.
        /// </summary>
        protected override double NavbarHiddenX
        {
            get { return SpriteConstants.OffscreenLocation.X;}
        }

        /// <summary>
        /// Shows and enables the bar only when protected keys turn on while simple preferences mode
        /// is off; every other case hides the bar and, if it exists, the debug window.
        /// </summary>
        private void ProtectedKeysManager_OnToggled(object sender, ProtectedKeysToggledEventArgs e)
        {
            if(e.NewValue)
            {
                if(_protectedKeysManager.IsSimplePreferencesEnabled)
                {
                    Hide(false);
                    if(_debugStatusWindow != null)
                    {
                        _debugStatusWindow.Hide();
                    }   
                }
                else
                {
                    Show(false, false);
                    EnableUtilBarButtons(); 
                }
            }
            else
            {             
                Hide(false);
                if(_debugStatusWindow != null)
                {
                    _debugStatusWindow.Hide();
                }            
            }
        }

        private void DebugStatusWindow_OnToggled(object sender, System.EventArgs e)
        {
            ToggleDebugStatusWindow();   
        }

        /// <summary>
        /// Only false counts as minimized here: false leads to Show, while true or null both lead
        /// to Hide(true).
        /// </summary>
        private void UtilBarBackgroundPressed(object sender, PressEventArgs e)
        {
            if (_showing == false)
            {
                Show(false, false);
                return;
            }
            
            Hide(true);
        }

        private List<NavBarButton> GetStandardUtilBarButtons()
        {
            return new List<NavBarButton>
                       {
                           NavBarButton.BoardCommands, 
                           NavBarButton.LetsGo,
                       };
        }

        /// <summary>
        /// Creates the five custom buttons, then attaches press handlers to the two standard
        /// buttons from the base; the _buttons[buttontype] lookup throws KeyNotFoundException if
        /// the base did not add one.
        /// </summary>
        protected void SetUpUtilBarButtons()
        {
            CreateLetsGoWithIncorrectButton();
            CreateWarpCustomButton();  
            CreatePreferencesCustomButton();
            CreateOnScreenLogCustomButton();
            CreateDebugStatusCustomButton();

            List<NavBarButton> allButtonTypes = GetStandardUtilBarButtons();
            foreach (NavBarButton buttontype in allButtonTypes)
            {
                IButtonSprite button = _buttons[buttontype];
                switch (buttontype)
                {
                    case NavBarButton.BoardCommands:
                        // Interrupts the state manager only while the bar is fully shown; presses
                        // while minimized or hidden do nothing.
                        button.Pressed += (s, e) =>
                        {
                            const bool requiredValue = true;
                            if (_showing.HasValue && _showing.Value == requiredValue)
                            {
                                _stateManager.Interrupt();
                            }
                        };
                        break;
                    case NavBarButton.LetsGo:
                        // Unlike the other handlers, this forwards every press without checking
                        // _showing.
                        button.Pressed += (s, e) => RaiseLetsGoButtonPressed(s, new LetsGoButtonPressedEventArgs(e));
                        break;                    
                }
            }
        }

        /// <summary>
        /// OnlineWarp and OfflineWarp depend on login state in opposite ways: with a student logged
        /// in only OfflineWarp is enabled; otherwise OnlineWarp is enabled and OfflineWarp is
        /// disabled. LogOnScreen and DebugStatus are not touched here.
        /// </summary>
        public void EnableUtilBarButtons()
        {
            EnableButton(NavBarButton.BoardCommands);
            EnableButton(NavBarButton.LetsGo);

            if (!_authenticationInfo.IsStudentLoggedIn)
            {
                EnableButton(NavBarButton.OnlineWarp);
            }

            EnableButton(NavBarButton.Preferences);

            if (_authenticationInfo.IsStudentLoggedIn)
            {
                EnableButton(NavBarButton.OfflineWarp);
            }
            else
            {
                DisableButton(NavBarButton.OfflineWarp, true);
            }
        }

        /// <summary>
        /// Lists the normal and depressed sprite of every button, two entries each, so seven
        /// buttons give fourteen items.
        /// </summary>
        public override List<IDownloadable> GetSpritesUsed()
        {
            List<IDownloadable> toReturn = new List<IDownloadable>();

            foreach (IButtonSprite button in _buttons.Values)
            {
                toReturn.Add(button.ButtonNormal);
                toReturn.Add(button.ButtonDepressed);
            }

            return toReturn;
        }      

        /// <summary>
        /// Stored under the OfflineWarp key with graphics named from it, yet a press raises the
        /// Let's Go event with SkipType.PressWarpWithIncorrectOffline, and only while the bar is
        /// fully shown.
        /// </summary>
        public void CreateLetsGoWithIncorrectButton()
        {
            IButtonSprite button = ButtonFactory.Create(MediaSetGlobal,
                                                        BuildGraphicName(NavBarButton.OfflineWarp),
                                                        BuildHighlightedGraphicName(NavBarButton.OfflineWarp),
                                                        BuildDepressedGraphicName(NavBarButton.OfflineWarp), NavBarBackground);

            button.Y = ButtonY;

            button.Pressed += (s, e) =>
            {
                const bool requiredValue = true;
                if (_showing.HasValue && _showing.Value == requiredValue)
                {
                    RaiseLetsGoButtonPressed(s, new LetsGoButtonPressedEventArgs(e, SkipType.PressWarpWithIncorrectOffline));
                }
            };
            // Add throws if OfflineWarp is already present, so this may run only once per bar.
            _buttons.Add(NavBarButton.OfflineWarp, button);
        }

        private void CreateFeedbackCustomButton()
        {
            NavBarButton navBarButton = NavBarButton.TestFlight; 
            const string graphicName = "NavBar_TestFlight";
            IButtonSprite button = ButtonFactory.Create(MediaSetGlobal, graphicName, null, graphicName + "_Depressed", NavBarBackground);
            button.Y = ButtonY;
            // A press toggles whether the network server is running.
            button.Pressed += FeedbackButton_Pressed;
            _buttons.Add(navBarButton, button);
        }

        private void CreateWarpCustomButton()
        {
            NavBarButton navBarButton = NavBarButton.OnlineWarp;
            const string graphicName = "NavBar_Warp";
            // The highlighted graphic is null and the depressed one is the base name plus
            // _Depressed; the other custom buttons follow the same pattern.
            IButtonSprite button = ButtonFactory.Create(MediaSetGlobal, graphicName, null, graphicName + "_Depressed", NavBarBackground);
            button.Y = ButtonY;
            // A press opens the warp dialog through the popup window manager.
            button.Pressed += WarpButton_Pressed;
            _buttons.Add(navBarButton, button);
        }

        private void CreatePreferencesCustomButton()
        {
            const string graphicName = "NavBar_Gear";
            IButtonSprite button = ButtonFactory.Create(MediaSetGlobal, graphicName, null, graphicName + "_Depressed", NavBarBackground);
            button.Y = ButtonY;
            button.Pressed +=PreferencesButton_Pressed;
            _buttons.Add(NavBarButton.Preferences, button);
        }

        private void CreateOnScreenLogCustomButton()
        {
            const string graphicName = "NavBar_Screen";
            IButtonSprite button = ButtonFactory.Create(MediaSetGlobal, graphicName, null, graphicName + "_Depressed", NavBarBackground);
            button.Y = ButtonY;
            // The handler flips the LogOnScreen preference instead of opening anything.
            button.Pressed +=  OnScreenButtonOnPressed;
            _buttons.Add(NavBarButton.LogOnScreen, button);
        }

        private void CreateDebugStatusCustomButton()
        {
            const string graphicName = "NavBar_TestFlight";
            IButtonSprite button = ButtonFactory.Create(MediaSetGlobal, graphicName, null, graphicName + "_Depressed", NavBarBackground);
            button.Y = ButtonY;
            // Shares its handler with the DebugStatusToggled event, so a press and that event
            // perform the same toggle.
            button.Pressed += DebugStatusWindow_OnToggled;
            _buttons.Add(NavBarButton.DebugStatus, button);
        } 

        private void FeedbackButton_Pressed(object sender, PressEventArgs e)
        {
            _networkServer.ToggleRunning();
        }

        private void WarpButton_Pressed(object sender, PressEventArgs e)
        {
            _popupWindowManager.ShowWarpDialog();
        }

        private void PreferencesButton_Pressed(object sender, PressEventArgs e)
        {
            _popupWindowManager.ShowPreferencesWindow();
        }

        private void OnScreenButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            // Reads the current LogOnScreen value and writes its negation, so each press flips it;
            // false becomes true, then true becomes false.
            _preferences.SetBoolean("LogOnScreen", !_preferences.GetBoolean("LogOnScreen"));
        }

        /// <summary>
        /// Creates the window once from the state manager, factories and sequence data, then flips
        /// its visibility; later calls reuse that same instance.
        /// </summary>
        private void ToggleDebugStatusWindow()
        {
            if (_debugStatusWindow == null)
            {
                _debugStatusWindow = new DebugStatusWindow(_stateManager, _rectangleFactory, _textFactory, _sequenceDataProvider);

            }

            if (_debugStatusWindow.IsVisible)
            {
                _debugStatusWindow.Hide();
            }
            else
            {
                _debugStatusWindow.Show();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Unsubscribes from ProtectedKeysManager first so its events no longer reach this bar,
        /// disposes the debug window only if it was ever created, and then lets the base clean up.
        /// </summary>
        public override void Dispose()
        {
            _protectedKeysManager.Toggled -= ProtectedKeysManager_OnToggled;
            _protectedKeysManager.DebugStatusToggled -= DebugStatusWindow_OnToggled;

            if (_debugStatusWindow != null)
            {
                _debugStatusWindow.Dispose();
            }

            base.Dispose();
        }

        #endregion

        #region Overrides of NavBar

        /// <summary>
        /// After the base rescales, snaps the background to the X for the current state, always at
        /// Y 0: null means hidden, false means minimized and true means visible.
        /// </summary>
        public override void Resize(double scaleFactor, bool resizeChildren = true)
        {
            base.Resize(scaleFactor, resizeChildren);

            // Stops any movement in progress so that nothing moves the background away from the
            // location set below.
            NavBarBackground.StopMovement();

            if (_showing == null)
            {                
                NavBarBackground.Location = new Point(NavbarHiddenX, 0);
                return;
            }

            if (_showing == false)
            {
                NavBarBackground.Location = new Point(NavbarMinimizedX, 0);
                return;
            }

            NavBarBackground.Location = new Point(NavbarVisibleX, 0);
        }

        #endregion
    }

}
