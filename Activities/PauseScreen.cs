/*
 * Builds and drives a pause overlay made of three parts. The first is a 394-by-600 main panel at
 * the origin. The second is a thin red frame around the screen, shown while that panel is
 * collapsed. The third is a 400-wide exit confirmation panel starting at x 400. Show picks which
 * controls on the main panel are live for the given mode. The button handlers then move between
 * the panel, the frame and the exit prompt through Hide and the private show/hide helpers. Each
 * outward event carries the shared press sound and the mode last passed to Show. IsIntersecting,
 * GetSpritesUsed and Dispose all walk the same set of sprites, including controls owned by the
 * troubleshooting and privacy windows.
 */
using Imagine.Framework.ServerCommunication;
namespace Imagine.Activities
{
    using QuaviTix;
    using QuaviTix.Extensions;
    using Interface;
    using Interface.Enum;
    using Interface.Factory;
    using Interface.Framework;
    using Interface.Manager;
    using Interface.Primitives;
    using Interface.Sprites;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Besides the pause-screen contract, the class reports its downloadable assets through
    /// GetSpritesUsed so they can be fetched together with everything else that is loaded.
    /// </summary>
    public class PauseScreen : IPauseScreen, ISpritesUsed
    {
        /// <summary>
        /// Used only when Continue is pressed, to resume. Yes, No, Retry and the collapse/expand
        /// buttons never touch it.
        /// </summary>
        private readonly PauseManager _pauseManager;
        private readonly ProductConfigurator _configurator;
        /// <summary>
        /// Read only in the constructor, through CreateStudentText, together with
        /// _authenticationInfo to decide whether a student name label exists at all.
        /// </summary>
        private readonly ISessionData _sessionData;
        private readonly IAuthenticationInfo _authenticationInfo;
        /// <summary>
        /// Main panel at (0,0). It is the parent sprite for continue, retry, exit, troubleshoot,
        /// hide, privacy, version and student name, so hiding it in Hide is how those controls
        /// leave the screen.
        /// </summary>
        private IRectangleSprite _background;
        /// <summary>
        /// A 6-pixel strip placed at x 394, exactly the main panel's width, so it runs down the
        /// panel's right edge for the full 600 height.
        /// </summary>
        private IRectangleSprite _darkBorder;
        /// <summary>
        /// Top strip of the red frame. The bottom, left and right strips and the expand button are
        /// all created with this sprite as their parent, so toggling its Visible shows or hides the
        /// whole frame.
        /// </summary>
        private IRectangleSprite _activityPausedBackground;
        private IRectangleSprite _activityPausedBackgroundBorderBottom;
        private IRectangleSprite _activityPausedBackgroundBorderLeft;
        private IRectangleSprite _activityPausedBackgroundBorderRight;
        /// <summary>
        /// Confirmation panel holding the exit text, the "are you sure" text and the yes/no
        /// buttons. It appears next to the main panel, which stays visible while the prompt is
        /// open.
        /// </summary>
        private IRectangleSprite _exitBackground;
        /// <summary>
        /// A plain graphic, not a button sprite, so it has no pressed-state image and only a
        /// Pressed handler.
        /// </summary>
        private IGraphic _expandPauseScreenButton;
        private IGraphic _hidePauseScreenButton;
        private IGraphic _exitTextGraphic;
        private IGraphic _areYouSureGraphic;
        private IButtonSprite _continueButton;
        private IButtonSprite _exitButton;
        private IButtonSprite _troubleShootButton;
        private IButtonSprite _yesButton;
        private IButtonSprite _noButton;
        /// <summary>
        /// Loaded once from the global media set. The same instance is handed to every raised event
        /// so subscribers can play it, and it is listed in GetSpritesUsed so it is downloaded up
        /// front.
        /// </summary>
        private IAudio _pressAudio;
        private IText _privacyText;
        private readonly PrivacyScreen _privacyWindow;
        private readonly ILogger _logger;
        private IText _version;
        /// <summary>
        /// Stays null when no student is logged in or the session has an empty name. Nothing else
        /// in the class reads it.
        /// </summary>
        private IText _studentName;
        /// <summary>
        /// Troubleshooting window opened by the troubleshoot button. Its exit and send buttons are
        /// part of the hit test in IsIntersecting.
        /// </summary>
        private readonly TroubleshootingScreen _window;
        /// <summary>
        /// Occupies the same spot as the continue button, (52,199). Show enables exactly one of the
        /// two depending on the mode.
        /// </summary>
        private IButtonSprite _retryButton;
        /// <summary>
        /// Set only by Show, then copied into the args of every event so a handler can tell which
        /// mode the press came from.
        /// </summary>
        private PauseScreenMode _mode;

        /// <summary>
        /// The setup order matters. _configurator, _sessionData and _authenticationInfo must be
        /// assigned before the Create helpers run, because those helpers read asset names,
        /// translations and login state from them. The three parent rectangles must exist before
        /// any child is created against them.
        /// </summary>
        public PauseScreen(IRectangleFactory rectangleFactory,
                           IButtonFactory buttonFactory,
                           IGraphicFactory graphicFactory,
                           ITextFactory textFactory,
                           IAudioFactory audioFactory,
                           PauseManager pauseManager,
                           GlobalMediaContainer globalMediaContainer,
                           IPreferences preferences,
                           StateManager stateManager,
                           ILogger logger,
                           ProductConfigurator configurator,
                           ISessionData sessionData,
                           IAuthenticationInfo authenticationInfo,
                           ITroubleshootingInfo troubleshootingInfo,
                           IRestClientFactory restClientFactory,
                           IVerticalScrollPaneFactory verticalScrollPaneFactory)
        {
            _pauseManager = pauseManager;
            _configurator = configurator;
            _sessionData = sessionData;
            _authenticationInfo = authenticationInfo;
            _pressAudio = audioFactory.Create(globalMediaContainer.MediaSet, "PauseScreen_sfx");
            _logger = logger;

            // Created enabled, unlike the frame strips, but made invisible near the end of the
            // constructor. Until Show runs, nothing is displayed.
            _background = rectangleFactory.Create();
            _background.Width = 394;
            _background.Height = 600;
            _background.SetColor(new Color(0, 57, 82, 229));
            _background.ZIndex = Interface.Constants.PauseScreenUiElementZIndexStart; // This will be greater than the activity elements and less than the home button
            _background.Enable();

            _darkBorder = rectangleFactory.Create(_background);
            _darkBorder.Width = 6;
            _darkBorder.Height = 600;
            _darkBorder.SetColor(new Color(12, 46, 63));
            _darkBorder.ZIndex = Interface.Constants.PauseScreenUiElementZIndexStart + 1;
            _darkBorder.Location = new Point(394, 0);
            _darkBorder.Enable();

            // Spans the full screen width at a height of 4, at the origin. It starts disabled and
            // is only ever toggled through Visible afterwards.
            _activityPausedBackground = rectangleFactory.Create();
            _activityPausedBackground.Width = Constants.ScreenWidth;
            _activityPausedBackground.Height = 4;
            _activityPausedBackground.SetColor(new Color(202, 32, 37));
            _activityPausedBackground.ZIndex = Interface.Constants.PauseScreenUiElementZIndexStart; // This will be greater than the activity elements and less than the home button
            _activityPausedBackground.Location = Point.Origin;
            _activityPausedBackground.Disable();

            _activityPausedBackgroundBorderBottom = rectangleFactory.Create(_activityPausedBackground);
            _activityPausedBackgroundBorderBottom.Width = Constants.ScreenWidth;
            _activityPausedBackgroundBorderBottom.Height = 4;
            _activityPausedBackgroundBorderBottom.SetColor(new Color(202, 32, 37));
            _activityPausedBackgroundBorderBottom.ZIndex = Interface.Constants.PauseScreenUiElementZIndexStart; // This will be greater than the activity elements and less than the home button
            // The bottom strip's y is the screen height minus its own 4-pixel height, so it sits
            // flush with the bottom edge.
            _activityPausedBackgroundBorderBottom.Location = new Point(0, Constants.ScreenHeight - _activityPausedBackgroundBorderBottom.Height);
            _activityPausedBackgroundBorderBottom.Disable();

            _activityPausedBackgroundBorderLeft = rectangleFactory.Create(_activityPausedBackground);
            _activityPausedBackgroundBorderLeft.Width = 4;
            // The side strips start at y 4 and are ScreenHeight minus 8 tall, filling exactly the
            // gap between the top and bottom strips without overlapping them. For a screen height
            // of 600, a side strip covers y 4 through 595.
            _activityPausedBackgroundBorderLeft.Height = Constants.ScreenHeight - 8;
            _activityPausedBackgroundBorderLeft.SetColor(new Color(202, 32, 37));
            _activityPausedBackgroundBorderLeft.ZIndex = Interface.Constants.PauseScreenUiElementZIndexStart; // This will be greater than the activity elements and less than the home button
            _activityPausedBackgroundBorderLeft.Location = new Point(0, _activityPausedBackgroundBorderBottom.Height);
            _activityPausedBackgroundBorderLeft.Disable();

            _activityPausedBackgroundBorderRight = rectangleFactory.Create(_activityPausedBackground);
            _activityPausedBackgroundBorderRight.Width = 4;
            _activityPausedBackgroundBorderRight.Height = Constants.ScreenHeight - 8;
            _activityPausedBackgroundBorderRight.SetColor(new Color(202, 32, 37));
            _activityPausedBackgroundBorderRight.ZIndex = Interface.Constants.PauseScreenUiElementZIndexStart; // This will be greater than the activity elements and less than the home button
            // The x is ScreenWidth minus the strip's 4-pixel width, so the strip touches the right
            // edge.
            _activityPausedBackgroundBorderRight.Location = new Point(Constants.ScreenWidth - _activityPausedBackgroundBorderRight.Width, _activityPausedBackgroundBorderBottom.Height);
            _activityPausedBackgroundBorderRight.Disable();

            // Placed at x 400, just past the main panel (394) and its dark border (6 pixels,
            // ending at 400), so the two panels sit side by side.
            _exitBackground = rectangleFactory.Create();
            _exitBackground.Width = 400;
            _exitBackground.Height = 600;
            _exitBackground.SetColor(new Color(255, 255, 255, 229));
            _exitBackground.ZIndex = Interface.Constants.PauseScreenUiElementZIndexStart; // This will be greater than the activity elements and less than the home button
            _exitBackground.Location = new Point(400, 0);
            _exitBackground.Enable();

            // Both sub-windows are built from the same factories and media container as this
            // screen. They are opened later by the troubleshoot button and the privacy text.
            _window = new TroubleshootingScreen(rectangleFactory,
                                                buttonFactory,
                                                graphicFactory,
                                                textFactory,
                                                globalMediaContainer,
                                                stateManager,
                                                logger,
                                                configurator,
                                                troubleshootingInfo);

            _privacyWindow = new PrivacyScreen(rectangleFactory,
                                               buttonFactory,
                                               graphicFactory,
                                               textFactory,
                                               globalMediaContainer,
                                               restClientFactory,
                                               verticalScrollPaneFactory);

            // Exit text, are-you-sure text, yes and no hang off _exitBackground. The expand button
            // hangs off _activityPausedBackground. The rest hang off _background. Retry must exist
            // before Show is ever called, because Show toggles it in both modes.
            CreateExitText(graphicFactory, globalMediaContainer);
            CreateAreYouSureText(graphicFactory, globalMediaContainer);
            CreateYesButton(buttonFactory, graphicFactory, globalMediaContainer);
            CreateNoButton(buttonFactory, graphicFactory, globalMediaContainer);
            CreateExpandPauseScreenButton(graphicFactory, globalMediaContainer);
            CreateHidePauseScreenButton(graphicFactory, globalMediaContainer);
            CreateContinueButton(buttonFactory, graphicFactory, globalMediaContainer);
            CreateRetryButton(buttonFactory, graphicFactory, globalMediaContainer);
            CreateExitButton(buttonFactory, graphicFactory, globalMediaContainer);
            CreateTroubleshootButton(buttonFactory, graphicFactory, globalMediaContainer);
            CreateVersionText(textFactory, preferences);
            CreateStudentText(textFactory);
            CreatePrivacyButton(textFactory);

            // Everything starts hidden and the Visible property keeps its default false, so
            // IsIntersecting reports no hits until Show is called.
            _background.Visible = false;
            _background.Location = new Point(0, 0);
            _activityPausedBackground.Visible = false;
            _exitBackground.Visible = false;

            // Only the three parent rectangles get an explicit UI layer. Their children are
            // created under them.
            _background.SetLayer(SpriteConstants.UILayer);
            _activityPausedBackground.SetLayer(SpriteConstants.UILayer);
            _exitBackground.SetLayer(SpriteConstants.UILayer);
        }

        /// <summary>
        /// Each control has a PressBegan/Pressed pair of events: one is raised when a press starts,
        /// the other when the press completes. Their args always carry _pressAudio and the current
        /// _mode.
        /// </summary>
        public event EventHandler<PauseScreenClickedEventArgs> NoPressBegan;

        public event EventHandler<PauseScreenClickedEventArgs> NoPressed;

        public event EventHandler<PauseScreenClickedEventArgs> RetryPressBegan;

        public event EventHandler<PauseScreenClickedEventArgs> RetryPressed;

        public event EventHandler<PauseScreenClickedEventArgs> ContinuePressBegan;

        public event EventHandler<PauseScreenClickedEventArgs> ContinuePressed;

        public event EventHandler<PauseScreenClickedEventArgs> ExitPressBegan;

        public event EventHandler<PauseScreenClickedEventArgs> ExitPressed;

        /// <summary>
        /// Not read anywhere in this class. It only holds whatever a caller stores on it.
        /// </summary>
        public object CallbackData { get; set; }

        /// <summary>
        /// Set to true by Show and by every private show/hide helper, and to false only by Hide.
        /// IsIntersecting checks it first, so while it is false no point hits the screen.
        /// </summary>
        public bool Visible { get; private set; }

        public PauseScreenMode Mode
        {
            get { return _mode; }
        }

        /// <summary>
        /// Makes the main panel visible and records the mode before toggling controls. PauseScreen
        /// mode exposes collapse, continue, troubleshoot and privacy, and hides retry.
        /// StimulusPausedScreen does the reverse, so retry takes continue's place and the panel
        /// cannot be collapsed to the frame. For any other mode value, only the panel and _mode
        /// change. Show does not touch the frame or the exit prompt.
        /// </summary>
        public void Show(PauseScreenMode mode)
        {
            _background.Visible = true;
            _mode = mode;

            switch (mode)
            {
                case PauseScreenMode.PauseScreen:
                    _hidePauseScreenButton.Visible = true;
                    _hidePauseScreenButton.Enable();
                    _continueButton.Visible = true;
                    _continueButton.Enable();
                    _troubleShootButton.Visible = true;
                    _troubleShootButton.Enable();
                    _retryButton.Visible = false;
                    _retryButton.Disable();
                    _privacyText.Enable();
                    _privacyText.Visible = true;
                    break;
                // Each control is changed in both visibility and enabled state, so switching modes
                // by calling Show again leaves no stale control active.
                case PauseScreenMode.StimulusPausedScreen:
                    _hidePauseScreenButton.Visible = false;
                    _hidePauseScreenButton.Disable();
                    _continueButton.Visible = false;
                    _continueButton.Disable();
                    _troubleShootButton.Visible = false;
                    _troubleShootButton.Disable();
                    _retryButton.Visible = true;
                    _retryButton.Enable();
                    _privacyText.Visible = false;
                    _privacyText.Disable();
                    break;
            }

            Visible = true;
        }

        /// <summary>
        /// Hides the three parent rectangles and clears Visible. It does not change any individual
        /// control's enabled or visible flags, which is why the next Show call sets them again.
        /// </summary>
        public void Hide()
        {
            _background.Visible = false;
            _activityPausedBackground.Visible = false;
            _exitBackground.Visible = false;

            Visible = false;
        }

        /// <summary>
        /// Used right after Show when the frame is expanded back into the panel. Visible stays true
        /// because the panel is now showing.
        /// </summary>
        private void HideActivityPaused()
        {
            _activityPausedBackground.Visible = false;
            Visible = true;
        }

        /// <summary>
        /// Called right after Hide has cleared Visible, so setting it back to true here keeps the
        /// expand button reachable through IsIntersecting while only the frame is on screen.
        /// </summary>
        private void ShowActivityPaused()
        {
            _activityPausedBackground.Visible = true;
            Visible = true;
        }

        /// <summary>
        /// Restores the troubleshoot and collapse buttons that ShowExitPrompt hid. Only their
        /// visibility was changed, so their enabled state still matches what Show last set.
        /// </summary>
        private void HideExitPrompt()
        {
            _troubleShootButton.Visible = true;
            _hidePauseScreenButton.Visible = true;

            _exitBackground.Visible = false;
            Visible = true;
        }

        /// <summary>
        /// Opens the confirmation panel beside the main panel. The troubleshoot and collapse
        /// buttons are hidden while the prompt is up, while continue and exit stay as they were.
        /// </summary>
        private void ShowExitPrompt()
        {
            _troubleShootButton.Visible = false;
            _hidePauseScreenButton.Visible = false;

            _exitBackground.Visible = true;
            Visible = true;
        }

        /// <summary>
        /// Both prompt texts are passive graphics parented to the exit panel, sharing the
        /// ExitBackgroundZIndex-based depth with the yes/no buttons.
        /// </summary>
        private void CreateExitText(IGraphicFactory graphicFactory, GlobalMediaContainer globalMediaContainer)
        {
            _exitTextGraphic = graphicFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenExitTextName, _exitBackground, false);
            _exitTextGraphic.ZIndex = Constants.ExitBackgroundZIndex + Constants.PossibleUiUnitsFromIndexStart;
            _exitTextGraphic.Location = new Point(130, 207);
        }
        private void CreateAreYouSureText(IGraphicFactory graphicFactory, GlobalMediaContainer globalMediaContainer)
        {
            _areYouSureGraphic = graphicFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenAreYouSureTextName, _exitBackground, false);
            _areYouSureGraphic.ZIndex = Constants.ExitBackgroundZIndex + Constants.PossibleUiUnitsFromIndexStart;
            _areYouSureGraphic.Location = new Point(80, 291);
        }

        /// <summary>
        /// The pressed-state image is the same asset as the button, scaled to 0.9 and offset by
        /// (14,2). It is kept hidden here and handed to the button as its ButtonDepressed image.
        /// Yes sits at (45,343) on the exit panel, on the same row as No at (204,343).
        /// </summary>
        private void CreateYesButton(IButtonFactory buttonFactory, IGraphicFactory graphicFactory, GlobalMediaContainer globalMediaContainer)
        {
            _yesButton = buttonFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenYesButtonName, parentSprite: _exitBackground);
            _yesButton.ButtonDepressed = graphicFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenYesButtonName, _yesButton, false);
            _yesButton.ButtonDepressed.Resize(0.9); // 0.1 less than normal size
            _yesButton.ButtonDepressed.Visible = false;
            _yesButton.ButtonDepressed.Location = new Point(14, 2);

            _yesButton.Location = new Point(45, 343);
            _yesButton.ZIndex = Constants.ExitBackgroundZIndex + Constants.PossibleUiUnitsFromIndexStart;
            _yesButton.PressBegan += YesButtonOnPressBegan;
            _yesButton.Pressed += YesButtonOnPressed;
            _yesButton.Enable();
        }

        /// <summary>
        /// Hide runs before ExitPressed is raised, so subscribers see the overlay already gone.
        /// Unlike Continue, this does not call the pause manager's Resume.
        /// </summary>
        private void YesButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            Hide();
            ExitPressed.RaiseEvent(this, new PauseScreenClickedEventArgs { PressAudio = _pressAudio, Mode = _mode });
        }

        /// <summary>
        /// The main exit button's press-begin raises this same ExitPressBegan event, so a
        /// subscriber sees the event once when the exit button is pressed and again when Yes is
        /// pressed.
        /// </summary>
        private void YesButtonOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            ExitPressBegan.RaiseEvent(this, new PauseScreenClickedEventArgs { PressAudio = _pressAudio, Mode = _mode });
        }

        private void CreateNoButton(IButtonFactory buttonFactory, IGraphicFactory graphicFactory, GlobalMediaContainer globalMediaContainer)
        {
            _noButton = buttonFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenNoButtonName, parentSprite: _exitBackground);
            _noButton.ButtonDepressed = graphicFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenNoButtonName, _noButton, false);
            _noButton.ButtonDepressed.Resize(0.9); // 0.1 less than normal size
            _noButton.ButtonDepressed.Visible = false;
            _noButton.ButtonDepressed.Location = new Point(14, 2);

            _noButton.Location = new Point(204, 343);
            _noButton.ZIndex = Constants.ExitBackgroundZIndex + Constants.PossibleUiUnitsFromIndexStart;
            _noButton.PressBegan += NoButtonOnPressBegan;
            _noButton.Pressed += NoButtonOnPressed;
            _noButton.Enable();
        }

        /// <summary>
        /// Closes only the prompt. The main panel and Visible stay as they were, and the NoPressed
        /// event is raised afterwards.
        /// </summary>
        private void NoButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            HideExitPrompt();
            NoPressed.RaiseEvent(this, new PauseScreenClickedEventArgs { PressAudio = _pressAudio, Mode = _mode });
        }

        private void NoButtonOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            NoPressBegan.RaiseEvent(this, new PauseScreenClickedEventArgs { PressAudio = _pressAudio, Mode = _mode });
        }

        /// <summary>
        /// Opens the privacy window on top of the screen. Its exit, scroll and slider controls are
        /// then picked up by IsIntersecting.
        /// </summary>
        private void PrivacyButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _privacyWindow.ShowWindow();
            _logger.Debug("Privacy Button Pressed");
        }

        /// <summary>
        /// Sits at (0,566) on the red frame, tinted mid-grey, with its depth based on
        /// ActivityPausedBackgroundZIndex rather than the panel's depth.
        /// </summary>
        private void CreateExpandPauseScreenButton(IGraphicFactory graphicFactory, GlobalMediaContainer globalMediaContainer)
        {
            _expandPauseScreenButton = graphicFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenExpandButtonName, _activityPausedBackground, false);
            _expandPauseScreenButton.SetColor(new Color(127, 127, 127));
            _expandPauseScreenButton.Location = new Point(0, 566);
            _expandPauseScreenButton.ZIndex = Constants.ActivityPausedBackgroundZIndex + Constants.PossibleUiUnitsFromIndexStart;
            _expandPauseScreenButton.Pressed += ExpandPauseScreenButtonOnPressed;
            _expandPauseScreenButton.Enable();
        }

        /// <summary>
        /// Show is called first to bring up the panel in PauseScreen mode, whatever mode was active
        /// before. The frame is then hidden, and Visible ends up true from both calls.
        /// </summary>
        private void ExpandPauseScreenButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            Show(PauseScreenMode.PauseScreen);
            HideActivityPaused();
        }

        /// <summary>
        /// Placed at (364,565), near the bottom-right corner of the 394-wide panel, mirroring the
        /// expand button's bottom-left spot on the frame.
        /// </summary>
        private void CreateHidePauseScreenButton(IGraphicFactory graphicFactory, GlobalMediaContainer globalMediaContainer)
        {
            _hidePauseScreenButton = graphicFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenHideButtonName, _background, false);
            _hidePauseScreenButton.SetColor(new Color(127, 127, 127));
            _hidePauseScreenButton.Location = new Point(364, 565);
            _hidePauseScreenButton.ZIndex = Constants.BackgroundZIndex + Constants.PossibleUiUnitsFromIndexStart;
            _hidePauseScreenButton.Pressed += HidePauseScreenButtonOnPressed;
            _hidePauseScreenButton.Enable();
        }
        
        /// <summary>
        /// The order is required. Hide clears all three parents and Visible, then
        /// ShowActivityPaused brings back only the frame and sets Visible to true again. In the
        /// reverse order, Hide would also hide the frame.
        /// </summary>
        private void HidePauseScreenButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            Hide();

            ShowActivityPaused();
        }

        /// <summary>
        /// The text's own Pressed event makes it act as a button. Its depth offset of 4 puts it
        /// above the version and student labels, which use 3.
        /// </summary>
        private void CreatePrivacyButton(ITextFactory textFactory)
        {
            _privacyText = textFactory.Create(_configurator.Translate(LanguageString.Privacy, "Privacy Policy"), _background);
            _privacyText.Location = new Point(5, 580);
            _privacyText.Width = 81;
            _privacyText.Height = 15;
            _privacyText.SetColor(Colors.White);
            _privacyText.FontSize = 12;
            _privacyText.TextAlignment = TextAlignment.Center;
            _privacyText.VerticalContentAlignment = VerticalContentAlignment.Center;
            _privacyText.Visible = true;
            _privacyText.ZIndex = Constants.BackgroundZIndex + 4 + Constants.PossibleUiUnitsFromIndexStart;
            _privacyText.Pressed += PrivacyButtonOnPressed;
            _privacyText.Enable();
        }

        /// <summary>
        /// The pressed image is built the same way as the yes/no buttons. Continue shares (52,199)
        /// with retry.
        /// </summary>
        private void CreateContinueButton(IButtonFactory buttonFactory, IGraphicFactory graphicFactory, GlobalMediaContainer globalMediaContainer)
        {
            _continueButton = buttonFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenContinueButtonName, parentSprite: _background);
            _continueButton.ButtonDepressed = graphicFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenContinueButtonName, _continueButton, false);
            _continueButton.ButtonDepressed.Resize(0.9); // 0.1 less than size
            _continueButton.ButtonDepressed.Visible = false;
            _continueButton.ButtonDepressed.Location = new Point(14, 2); // center of graphic

            _continueButton.Location = new Point(52, 199);
            _continueButton.ZIndex = Constants.BackgroundZIndex + Constants.PossibleUiUnitsFromIndexStart;
            _continueButton.PressBegan += ContinueButtonOnPressBegan;
            _continueButton.Pressed += ContinueButtonOnPressed;
            _continueButton.Enable();
        }

        /// <summary>
        /// The overlay is hidden and the pause manager resumed before ContinuePressed is raised, so
        /// handlers run with the activity already resumed.
        /// </summary>
        private void ContinueButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            Hide();

            _pauseManager.Resume();

            ContinuePressed.RaiseEvent(this, new PauseScreenClickedEventArgs { PressAudio = _pressAudio, Mode = _mode });
        }

        private void ContinueButtonOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            ContinuePressBegan.RaiseEvent(this, new PauseScreenClickedEventArgs { PressAudio = _pressAudio, Mode = _mode });
        }

        /// <summary>
        /// Created invisible and disabled. Only Show in StimulusPausedScreen mode makes it live.
        /// </summary>
        private void CreateRetryButton(IButtonFactory buttonFactory, IGraphicFactory graphicFactory, GlobalMediaContainer globalMediaContainer)
        {
            _retryButton = buttonFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenRetryButtonName, parentSprite: _background);
            _retryButton.ButtonDepressed = graphicFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenRetryButtonName, _retryButton, false);
            _retryButton.ButtonDepressed.Resize(0.9); // 0.1 less than size
            _retryButton.ButtonDepressed.Visible = false;
            _retryButton.ButtonDepressed.Location = new Point(14, 2); // center of graphic

            _retryButton.Location = new Point(52, 199);
            _retryButton.ZIndex = Constants.BackgroundZIndex + Constants.PossibleUiUnitsFromIndexStart;
            _retryButton.PressBegan += RetryButtonOnPressBegan;
            _retryButton.Pressed += RetryButtonOnPressed;
            _retryButton.Visible = false;
            _retryButton.Disable();
        }

        /// <summary>
        /// Hides the overlay and raises RetryPressed without calling the pause manager's Resume.
        /// </summary>
        private void RetryButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            Hide();

            RetryPressed.RaiseEvent(this, new PauseScreenClickedEventArgs { PressAudio = _pressAudio, Mode = _mode });
        }

        private void RetryButtonOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            RetryPressBegan.RaiseEvent(this, new PauseScreenClickedEventArgs { PressAudio = _pressAudio, Mode = _mode });
        }

        /// <summary>
        /// Exit sits at (52,309), below continue/retry, with a depth offset of 1.
        /// </summary>
        private void CreateExitButton(IButtonFactory buttonFactory, IGraphicFactory graphicFactory, GlobalMediaContainer globalMediaContainer)
        {
            _exitButton = buttonFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenExitButtonName, parentSprite: _background);
            _exitButton.ButtonDepressed = graphicFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenExitButtonName, _exitButton, false);
            _exitButton.ButtonDepressed.Resize(0.9); // 0.1 less than size
            _exitButton.ButtonDepressed.Visible = false;
            _exitButton.ButtonDepressed.Location = new Point(14, 2); // center of graphic

            _exitButton.Location = new Point(52, 309);
            _exitButton.ZIndex = Constants.BackgroundZIndex + 1 + Constants.PossibleUiUnitsFromIndexStart;
            _exitButton.PressBegan += ExitButtonOnPressBegan;
            _exitButton.Pressed += ExitButtonOnPressed;
            _exitButton.Enable();
        }

        /// <summary>
        /// Pressing exit only opens the confirmation prompt. ExitPressed itself is raised from the
        /// Yes handler.
        /// </summary>
        private void ExitButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            ShowExitPrompt();
        }

        private void ExitButtonOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            ExitPressBegan.RaiseEvent(this, new PauseScreenClickedEventArgs { PressAudio = _pressAudio, Mode = _mode });
        }

        /// <summary>
        /// Uses a pressed-image offset of (11,1.5) instead of the (14,2) the other buttons use. It
        /// is placed at (65,530), near the bottom of the panel above the version text.
        /// </summary>
        private void CreateTroubleshootButton(IButtonFactory buttonFactory, IGraphicFactory graphicFactory, GlobalMediaContainer globalMediaContainer)
        {
            _troubleShootButton = buttonFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenTroubleshootName, parentSprite: _background);
            _troubleShootButton.ButtonDepressed = graphicFactory.Create(globalMediaContainer.MediaSet, _configurator.PauseScreenTroubleshootName, _troubleShootButton, false);
            _troubleShootButton.ButtonDepressed.Resize(0.9); // 0.1 less than size
            _troubleShootButton.ButtonDepressed.Visible = false;
            _troubleShootButton.ButtonDepressed.Location = new Point(11, 1.5); // center of graphic

            _troubleShootButton.Location = new Point(65, 530);
            _troubleShootButton.ZIndex = Constants.BackgroundZIndex + 2 + Constants.PossibleUiUnitsFromIndexStart;
            _troubleShootButton.Pressed += TroubleShootButtonOnPressed;
            _troubleShootButton.Enable();
        }

        /// <summary>
        /// Opens the troubleshooting window without hiding this screen.
        /// </summary>
        private void TroubleShootButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _window.ShowWindow();
        }

        /// <summary>
        /// The version string comes from the "AppVersion" preference passed through the translator.
        /// The label spans the panel's full width so centred alignment centres it on the panel.
        /// </summary>
        private void CreateVersionText(ITextFactory textFactory, IPreferences preferences)
        {
            _version = textFactory.Create(_configurator.Translate(LanguageString.Version, preferences.GetString("AppVersion")), _background);
            _version.Location = new Point(0, 570);
            _version.Width = _background.Width;
            _version.SetColor(Colors.White);
            _version.FontSize = 17;
            _version.TextAlignment = TextAlignment.Center;
            _version.Visible = true;
            _version.ZIndex = Constants.BackgroundZIndex + 3 + Constants.PossibleUiUnitsFromIndexStart;
        }

        /// <summary>
        /// Both conditions must hold: a student must be logged in and the session name must be
        /// non-null and non-empty. Otherwise no label is created and _studentName stays null.
        /// </summary>
        private void CreateStudentText(ITextFactory textFactory)
        {
            if (_authenticationInfo.IsStudentLoggedIn && !String.IsNullOrEmpty(_sessionData.StudentName))
            {
                _studentName = textFactory.Create(_sessionData.StudentName, _background);
                _studentName.Location = new Point(0, 10);
                _studentName.Width = _background.Width;
                _studentName.SetColor(Colors.White);
                _studentName.FontSize = 23;
                _studentName.TextAlignment = TextAlignment.Center;
                _studentName.Visible = true;
                _studentName.ZIndex = Constants.BackgroundZIndex + 3 + Constants.PossibleUiUnitsFromIndexStart;
            }
        }

        /// <summary>
        /// Returns false whenever Visible is false. Otherwise it returns true if the point hits any
        /// listed control that reports itself clickable, checked left to right with
        /// short-circuiting. For example, after the collapse button is pressed, Visible is true
        /// again through ShowActivityPaused, so a touch on the expand button at the frame's
        /// bottom-left counts as a hit.
        /// </summary>
        public bool IsIntersecting(Point point)
        {
            return Visible &&
                   ((_yesButton.HitTest(point) && _yesButton.IsClickable) ||
                    (_noButton.HitTest(point) && _noButton.IsClickable) ||
                    (_expandPauseScreenButton.HitTest(point) && _expandPauseScreenButton.IsClickable) ||
                    (_hidePauseScreenButton.HitTest(point) && _hidePauseScreenButton.IsClickable) ||
                    (_continueButton.HitTest(point) && _continueButton.IsClickable) ||
                    (_exitButton.HitTest(point) && _exitButton.IsClickable) ||
                    (_retryButton.HitTest(point) && _retryButton.IsClickable) ||
                    (_troubleShootButton.HitTest(point) && _troubleShootButton.IsClickable) ||
                    (_window.ExitButton.HitTest(point) && _window.ExitButton.IsClickable) ||
                    (_window.SendButton.HitTest(point) && _window.SendButton.IsClickable) ||
                    (_privacyText.HitTest(point) && _privacyText.IsClickable) ||
                    (_privacyWindow.ExitButton.HitTest(point) && _privacyWindow.ExitButton.IsClickable) ||
                    (_privacyWindow.ScrollUpButton.HitTest(point) && _privacyWindow.ScrollUpButton.IsClickable) ||
                    (_privacyWindow.ScrollDownButton.HitTest(point) && _privacyWindow.ScrollDownButton.IsClickable) ||
                    (_privacyWindow.ScrollSliderBar.HitTest(point) && _privacyWindow.ScrollSliderBar.IsClickable));
        }

        /// <summary>
        /// A new list is built on each call. The privacy text, version and student labels and the
        /// background rectangles are not part of it.
        /// </summary>
        public List<IDownloadable> GetSpritesUsed()
        {
            return new List<IDownloadable>
            {
                _yesButton,
                _noButton,
                _exitTextGraphic,
                _areYouSureGraphic,
                _expandPauseScreenButton,
                _hidePauseScreenButton,
                _continueButton,
                _exitButton,
                _pressAudio,
                _troubleShootButton,
                _retryButton,
                // The windows' buttons are hit-tested above, so they load with the rest.
                _window.ExitButton,
                _window.SendButton,
                _privacyWindow.ExitButton,
            };
        }

        /// <summary>
        /// Clears the listed event fields so no subscriber is invoked afterwards. It then disposes
        /// the two sub-windows and every sprite field, detaching this class's handlers from each
        /// button before disposing it and setting the field to null.
        /// </summary>
        public void Dispose()
        {
            ExitPressed = NoPressed = NoPressBegan = ContinuePressBegan =
            RetryPressBegan = RetryPressed = ExitPressBegan = null;

            if (_window != null)
            {
                _window.Dispose();
            }

            if (_privacyWindow != null)
            {
                _privacyWindow.Dispose();
            }

            if (_background != null)
            {
                _background.Dispose();
                _background = null;
            }

            if (_darkBorder != null)
            {
                _darkBorder.Dispose();
                _darkBorder = null;
            }

            if (_activityPausedBackground != null)
            {
                _activityPausedBackground.Dispose();
                _activityPausedBackground = null;
            }

            if (_activityPausedBackgroundBorderBottom != null)
            {
                _activityPausedBackgroundBorderBottom.Dispose();
                _activityPausedBackgroundBorderBottom = null;
            }

            if (_activityPausedBackgroundBorderLeft != null)
            {
                _activityPausedBackgroundBorderLeft.Dispose();
                _activityPausedBackgroundBorderLeft = null;
            }

            if (_activityPausedBackgroundBorderRight != null)
            {
                _activityPausedBackgroundBorderRight.Dispose();
                _activityPausedBackgroundBorderRight = null;
            }

            if (_exitBackground != null)
            {
                _exitBackground.Dispose();
                _exitBackground = null;
            }

            if (_exitTextGraphic != null)
            {
                _exitTextGraphic.Dispose();
                _exitTextGraphic = null;
            }

            if (_areYouSureGraphic != null)
            {
                _areYouSureGraphic.Dispose();
                _areYouSureGraphic = null;
            }

            if (_yesButton != null)
            {
                _yesButton.PressBegan -= YesButtonOnPressBegan;
                _yesButton.Pressed -= YesButtonOnPressed;
                _yesButton.Dispose();
                _yesButton = null;
            }

            if (_noButton != null)
            {
                _noButton.PressBegan -= NoButtonOnPressBegan;
                _noButton.Pressed -= NoButtonOnPressed;
                _noButton.Dispose();
                _noButton = null;
            }

            if (_expandPauseScreenButton != null)
            {
                _expandPauseScreenButton.Pressed -= ExpandPauseScreenButtonOnPressed;
                _expandPauseScreenButton.Dispose();
                _expandPauseScreenButton = null;
            }

            if (_hidePauseScreenButton != null)
            {
                _hidePauseScreenButton.Pressed -= HidePauseScreenButtonOnPressed;
                _hidePauseScreenButton.Dispose();
                _hidePauseScreenButton = null;
            }

            if (_continueButton != null)
            {
                _continueButton.PressBegan -= ContinueButtonOnPressBegan;
                _continueButton.Pressed -= ContinueButtonOnPressed;
                _continueButton.Dispose();
                _continueButton = null;
            }

            if (_retryButton != null)
            {
                _retryButton.PressBegan -= RetryButtonOnPressBegan;
                _retryButton.Pressed -= RetryButtonOnPressed;
                _retryButton.Dispose();
                _retryButton = null;
            }

            if (_troubleShootButton != null)
            {
                _troubleShootButton.Pressed -= TroubleShootButtonOnPressed;
                _troubleShootButton.Dispose();
                _troubleShootButton = null;
            }

            if (_exitButton != null)
            {
                _exitButton.PressBegan -= ExitButtonOnPressBegan;
                _exitButton.Pressed -= ExitButtonOnPressed;
                _exitButton.Dispose();
                _exitButton = null;
            }

            if (_pressAudio != null)
            {
                _pressAudio.Dispose();
                _pressAudio = null;
            }
        }
    }
}
