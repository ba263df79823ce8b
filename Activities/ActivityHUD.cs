/*
 * Builds and drives a bottom-of-screen navigation bar: the constructor creates the background
 * graphic, its base strip, the left and right sections, the progress container, the character
 * graphic, the level bar and one button sprite per button kind. Init must run next; it sizes
 * everything, computes five button sockets, enables Pause and Replay and slides the bar to its
 * minimized spot. Callers then enable and disable buttons, and each change re-sorts the active
 * list so the first entry takes the big centre socket. Button presses are forwarded as events,
 * several only while the bar is showing, and pinned versus unpinned state decides whether taps on
 * the bar or certain presses slide it away.
 */
namespace Imagine.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using QuaviTix;
    using QuaviTix.Extensions;
    using QuaviTix.Support;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Event;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Media;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.UI;
    using Imagine.Interface.Static;
    using LanguageSupportOptions = QuaviTix.Support.LanguageSupportOptions;

    public class ActivityHUD : IDisposable, INavBar, ISpritesUsed
    {
        /// <summary>
        /// Raised by the Replay button, with this HUD as sender, and only while the bar is showing.
        /// </summary>
        public event EventHandler ListenButtonPressed;

        /// <summary>
        /// Raised by the Pause button whether or not the bar is showing, with this HUD as sender.
        /// </summary>
        public event EventHandler PauseButtonPressed;

        public event EventHandler L1ButtonPressed;

        public event EventHandler PrinterButtonPressed;

        public event EventHandler PlayAgainButtonPressed;

        public event EventHandler MoveOnButtonPressed;

        public event EventHandler MuseumButtonPressed;

        public event EventHandler CheckMarkButtonPressed;

        /// <summary>
        /// Raised by the LetsGo button and also by FakeGoToMuseumPress, LetsGoPressed and
        /// RaiseLetsGoButtonPressed, which skip the showing check.
        /// </summary>
        public event EventHandler<LetsGoButtonPressedEventArgs> LetsGoButtonPressed;

        /// <summary>
        /// A fixed set of the nine button kinds.
        /// </summary>
        public static readonly List<NavBarButton> StandardNavBarButtons =
            new List<NavBarButton>
            {
                NavBarButton.Check,
                NavBarButton.Pause,
                NavBarButton.Replay,
                NavBarButton.L1,
                NavBarButton.Print,
                NavBarButton.PlayAgain,
                NavBarButton.MoveOn,
                NavBarButton.LetsGo,
                NavBarButton.Museum
            };

        /// <summary>
        /// Holds one button sprite per kind created in SetUpButtons; membership here means the kind
        /// has a sprite, not that it is enabled.
        /// </summary>
        protected Dictionary<NavBarButton, IButtonSprite> _buttons = new Dictionary<NavBarButton, IButtonSprite>();

        /// <summary>
        /// Pinned stops taps on the bar and the pop-in and pop-out calls from moving it; Unpinned
        /// lets them.
        /// </summary>
        public enum NavBarViewBehavior
        {
            Pinned,
            Unpinned
        }

        private enum AnimationType
        {
            Hide,
            Show
        }

        /// <summary>
        /// Animation lengths in milliseconds: Move uses 500 to hide and 650 to show, PopOut uses
        /// 650 and PopIn uses 500.
        /// </summary>
        private const int OutDuration = 650;
        private const int InDuration = 500;
        private const int PopInDuration = 500;

        protected const int _zindex = 1900;

        /// <summary>
        /// Raw layout values; the padding and container height are multiplied by ScaleFactor, and
        /// small buttons are 0.7 of the base button width.
        /// </summary>
        private const double _buttonPadding = 5;
        private const double BigButtonScale = 1;
        private const double ButtonScale = .7;
        private const double _buttonContainerHeight = 120;
        private const double HUDHeightPadding = 10;

        private readonly IMediaSet MediaSet;
        protected readonly IButtonFactory _buttonFactory;
        protected readonly IGraphicFactory _graphicFactory;

        /// <summary>
        /// With 0.5, ButtonPadding is 2.5 and ButtonContainerHeight is (120 + 10) * 0.5 = 65.
        /// </summary>
        protected double ScaleFactor = .5;

        /// <summary>
        /// Five positions filled by CalculateButtonSocketLocations; index 0 is the big centre slot,
        /// odd indexes go left and even ones right.
        /// </summary>
        private List<QuaviTix.Point> _buttonSocketLocations;

        /// <summary>
        /// Width of the button base graphic after scaling; stays 0 until
        /// CalculateButtonSocketLocations runs in Init.
        /// </summary>
        private double _buttonSize;
        private double _activityHUDX;
        private double _activityHUDY;

        private readonly IGraphic _buttonBase;

        private IGraphic _navBarBackground;

        private readonly IGraphic _hudExtensionBase;

        /// <summary>
        /// Graphics returned from GetSpritesUsed; it holds the bar pieces and each button icon but
        /// not the button sprites themselves.
        /// </summary>
        private readonly List<IDownloadable> _spritesUsed = new List<IDownloadable>();

        /// <summary>
        /// Enabled buttons in socket order; its index picks both the location and the size, and
        /// EnableButton caps it at five entries.
        /// </summary>
        private readonly List<NavBarButton> _activeButtons = new List<NavBarButton>();

        /// <summary>
        /// Starts true so that the Hide call at the end of Init passes HideHelper's check and
        /// actually slides the bar down.
        /// </summary>
        private bool _showing = true;

        /// <summary>
        /// When not the enum's default value, ReorderButtons moves this button to index 0, so it
        /// takes the big centre socket.
        /// </summary>
        public NavBarButton _priorityButton;

        private IGraphic CurrentCharacter;

        private ILevelBar _levelBar = null;

        /// <summary>
        /// Only creates sprites and wires the hierarchy: the base strip hangs off the background,
        /// both sections off the strip, the progress container and character off the left section
        /// and the level bar off the right section. Sizes and positions are left for Init.
        /// </summary>
        public ActivityHUD(
            IGraphicFactory graphicFactory,
            IButtonFactory buttonFactory,
            GlobalMediaContainer globalMediaContainer,
            IRectangleFactory rectangleFactory,
            List<NavBarButton> standardNavBarButtons,
            Sprites.LevelBarFactory levelBarFactory)
        {
            MediaSet = globalMediaContainer.MediaSet;
            _buttonFactory = buttonFactory;
            _graphicFactory = graphicFactory;

            _navBarBackground = graphicFactory.Create(
                MediaSet,
                "NavBarButtonBox");
            _spritesUsed.Add(_navBarBackground);

            _hudExtensionBase = graphicFactory.Create(
                MediaSet,
                "NavBarBaseBar",
                _navBarBackground);
            _spritesUsed.Add(_hudExtensionBase);

            _buttonBase = graphicFactory.Create(
                MediaSet,
                "NavBarButtonBase");
            _spritesUsed.Add(_buttonBase);

            // Both sections are 337 wide and start at x 0 and 538.
            LeftSection = rectangleFactory.Create(new Rect(0, 0, 337, 45), _hudExtensionBase);
            RightSection = rectangleFactory.Create(new Rect(538, 0, 337, 45), _hudExtensionBase);

            ProgressContainer = graphicFactory.Create(
                MediaSet,
                "ProgressContainer",
                LeftSection);

            CurrentCharacter = graphicFactory.Create(MediaSet, "NavBarBooster", LeftSection);

            // The level bar is parented to the right section here, but its Init is called from
            // this class's Init.
            this._levelBar = levelBarFactory.Create();
            this._levelBar.Parent = RightSection;
            SetUpButtons();
        }


        /// <summary>
        /// Creates no sprites and leaves the factories and graphics unassigned.
        /// </summary>
        protected ActivityHUD() { }

        #region Implementation of IActivityHUD

        public IRectangleSprite LeftSection { get; private set; }

        public IRectangleSprite RightSection { get; private set; }

        /// <summary>
        /// Small button edge: with a 100 wide base, 100 * 0.7 = 70.
        /// </summary>
        protected double ButtonSize
        {
            get { return _buttonSize * ButtonScale; }
        }

        protected int ButtonY
        {
            get
            {
                return 7;
            }
        }

        /// <summary>
        /// Keeps the bar's x but lowers it until ButtonContainerHeight - 10 of its height lies
        /// below the 600 line; with a 200 tall bar and scale 0.5, y = 600 - (200 - 65 + 10) = 455.
        /// </summary>
        protected QuaviTix.Point ActivityHUDMinimized
        {
            get
            {
                return new QuaviTix.Point(_activityHUDX, 600 - (_navBarBackground.Height - ButtonContainerHeight + HUDHeightPadding));
            }
        }

        /// <summary>
        /// Centres the bar on x 400 and sets its bottom at 601, using the values stored by Init.
        /// </summary>
        protected QuaviTix.Point ActivityHUDVisible
        {
            get
            {
                return new QuaviTix.Point(_activityHUDX, _activityHUDY);
            }
        }

        protected double ButtonPadding
        {
            get { return _buttonPadding * ScaleFactor; }
        }

        protected double BigButtonSize
        {
            get { return _buttonSize * BigButtonScale; }
        }

        /// <summary>
        /// Includes the padding before scaling: (120 + 10) * 0.5 = 65.
        /// </summary>
        protected double ButtonContainerHeight
        {
            get { return (_buttonContainerHeight + HUDHeightPadding) * ScaleFactor; }
        }

        /// <summary>
        /// Always has a value; it reports whether the last ShowHelper or HideHelper call left the
        /// bar up, not where pop-in or pop-out moved it.
        /// </summary>
        public bool? IsShowing
        {
            get { return _showing; }
        }

        public NavBarViewBehavior ViewBehavior { get; set; }

        /// <summary>
        /// Must run once after construction and before any button is enabled, since socket
        /// locations and button sizes are computed here.
        /// </summary>
        public void Init()
        {
            // The background is scaled first because the strip, the centring of the HUD and all
            // socket positions are derived from its final width and height.
            _navBarBackground.Resize(ScaleFactor, false);

            _hudExtensionBase.Resize(800, 60);
            // Centres the 800 by 60 strip horizontally and aligns its bottom with the bottom of
            // the scaled background.
            _hudExtensionBase.Location = new QuaviTix.Point((_navBarBackground.Width / 2.0) - (_hudExtensionBase.Width / 2.0), _navBarBackground.Height - _hudExtensionBase.Height);

            _navBarBackground.ZIndex = _zindex;
            _hudExtensionBase.ZIndex = -1;

            RightSection.Resize(337, 45);
            LeftSection.Resize(337, 45);

            // No button is active yet, so this only scales the background if it is not already
            // resized.
            Update();

            // These values feed ActivityHUDVisible and ActivityHUDMinimized, so they have to be
            // set before either is read.
            _activityHUDX = 400.0 - (_navBarBackground.Width / 2.0);
            _activityHUDY = 601.0 - _navBarBackground.Height;

            // Must come before the EnableButton calls below, which place buttons at these sockets.
            CalculateButtonSocketLocations();

            EnableButton(NavBarButton.Pause);
            EnableButton(NavBarButton.Replay);

            // A tap on the bar toggles it through ActivityHUDPressed while it is unpinned.
            _navBarBackground.PressBegan += ActivityHUDPressed;
            _navBarBackground.Enable();

            ViewBehavior = NavBarViewBehavior.Unpinned;

            ProgressContainer.Resize(220, 34);
            ProgressContainer.Location = new QuaviTix.Point(42.0, 6.0);


            CurrentCharacter.Resize(70, 90.5);
            CurrentCharacter.Y = -18; // Move above

            this._levelBar.Init();

            _navBarBackground.SetLayer(SpriteConstants.UILayer);
            // Starts 11 above the minimized spot, and Hide then slides it the rest of the way
            // while it marks the bar as unpinned and not showing.
            _navBarBackground.Location = new QuaviTix.Point(ActivityHUDMinimized.X, ActivityHUDMinimized.Y - 11);
            Hide();
        }


        /// <summary>
        /// Passes the colour straight to the level bar.
        /// </summary>
        public void FlipCoin(BoosterBitColor color)
        {
            _levelBar.TokensUpdated(color);
        }

        public void UpdateMeter(float percentage)
        {
            _levelBar.UpdateMeter(percentage);
        }

        /// <summary>
        /// Lays out five sockets around the bar's horizontal centre. Example with a 100 wide base,
        /// an 800 wide bar and scale 0.5: startX = 400 - 50 - 1.25 = 348.75; socket 1 is at 348.75
        /// - 72.5 = 276.25, socket 2 at 348.75 + 100 + 2.5 = 451.25, socket 3 at 203.75 and socket
        /// 4 at 523.75.
        /// </summary>
        private void CalculateButtonSocketLocations()
        {
            _buttonBase.Resize(ScaleFactor);
            _buttonSize = _buttonBase.Width;
            var buttonWithPaddingSize = ButtonSize + ButtonPadding;
            // Small buttons are centred vertically in the container band, then pushed down by the
            // scaled padding, 5 at scale 0.5.
            var y = _navBarBackground.Height - (ButtonContainerHeight / 2) - (ButtonSize / 2) + (HUDHeightPadding * ScaleFactor);
            var startX = (_navBarBackground.Width / 2.0) - (BigButtonSize / 2) - (ButtonPadding / 2);

            // The big socket comes first because Update gives index 0 the big size.
            _buttonSocketLocations = new List<QuaviTix.Point>
                {
                    new QuaviTix.Point(startX, _navBarBackground.Height - (ButtonContainerHeight / 2) - (BigButtonSize / 2)),
                    new QuaviTix.Point(startX - buttonWithPaddingSize, y),
                    new QuaviTix.Point(startX + BigButtonSize + ButtonPadding, y),
                    new QuaviTix.Point(startX - buttonWithPaddingSize - buttonWithPaddingSize, y),
                    new QuaviTix.Point(startX + BigButtonSize + ButtonPadding + buttonWithPaddingSize, y)
                };
        }

        /// <summary>
        /// Returns the live list, so callers see any icons added later.
        /// </summary>
        public virtual List<IDownloadable> GetSpritesUsed()
        {
            return _spritesUsed;
        }

        /// <summary>
        /// Does nothing with either argument.
        /// </summary>
        public void LegacyShow(bool deprecated, bool alsoDeprecated)
        {
        }

        /// <summary>
        /// Showing pins the bar so taps and pop-out can't hide it; passing false unpins it and
        /// hides it.
        /// </summary>
        public void Show(bool show = true)
        {
            if (!show)
            {
                Hide();
            }
            else
            {
                ViewBehavior = NavBarViewBehavior.Pinned;
                ShowHelper();
            }
        }

        /// <summary>
        /// Does nothing with its argument.
        /// </summary>
        public void LegacyHide(bool minimized = false)
        {
        }

        /// <summary>
        /// Unpins first, so later taps on the bar can bring it back.
        /// </summary>
        public void Hide()
        {
            ViewBehavior = NavBarViewBehavior.Unpinned;
            HideHelper();
        }

        /// <summary>
        /// Only hides the background sprite; _showing, the pinned state and the buttons are left
        /// unchanged.
        /// </summary>
        public void Disable()
        {
            _navBarBackground.Visible = false;
        }

        /// <summary>
        /// Ignored while pinned; otherwise flips between the shown and minimized positions.
        /// </summary>
        protected void ActivityHUDPressed(object sender, PressEventArgs e)
        {
            if (NavBarViewBehavior.Pinned.Equals(ViewBehavior))
            {
                return;
            }

            if (!_showing)
            {
                ShowHelper();
            }
            else
            {
                HideHelper();
            }
        }
        #endregion

        #region ActivityHud
        /// <summary>
        /// Runs from the constructor for each kind returned by GetNavBarButtons, before Init has
        /// computed sizes or sockets.
        /// </summary>
        protected void SetUpButtons()
        {
            foreach (var navBarButton in EnumExtensions.GetNavBarButtons())
            {
                var button = _buttonFactory.Create(
                    MediaSet,
                    "NavBarButtonBase",
                    "NavBarButtonBaseHi",
                    "NavBarButtonBaseDepressed",
                    _navBarBackground);
                button.Y = ButtonY;
                button.IsJiggable = false;

                // A kind not listed in the switch keeps an empty name and gets no press handler.
                var imageName = string.Empty;
                switch (navBarButton)
                {
                    case NavBarButton.Pause:
                        imageName = "New_NavBarPause";
                        button.Pressed += OnPauseButtonPressed;
                        break;

                    case NavBarButton.Replay:
                        imageName = "NavBarRepeatInstruction";
                        button.Pressed += OnListenButtonPressed;
                        break;

                    case NavBarButton.L1:
                        imageName = "NavBarL1";
                        button.Pressed += OnL1ButtonPressed;
                        break;

                    case NavBarButton.Print:
                        imageName = "NavBarPrint";
                        button.Pressed += OnPrinterButtonPressed;
                        break;

                    case NavBarButton.PlayAgain:
                        imageName = "NavBarPlayAgain";
                        button.Pressed += OnPlayAgainButtonPressed;
                        break;

                    case NavBarButton.MoveOn:
                        imageName = "NavBarMoveOn";
                        button.Pressed += OnMoveOnButtonPressed;
                        break;

                    case NavBarButton.LetsGo:
                        imageName = "New_NavBarLetsGo";
                        button.Pressed += OnLetsGoButtonPressed;
                        break;

                    case NavBarButton.Check:
                        imageName = "NavBarCheckMark";
                        button.Pressed += OnCheckMarkButtonPressed;
                        break;

                    case NavBarButton.Museum:
                        imageName = "NavBarMuseum";
                        button.Pressed += OnMuseumButtonPressed;
                        break;
                }

                var buttonImage = _graphicFactory.Create(MediaSet, imageName, button);
                // Centres the icon inside its button.
                buttonImage.Location = new QuaviTix.Point((button.Width / 2) - (buttonImage.Width / 2), (button.Height / 2) - (buttonImage.Height / 2));
                _spritesUsed.Add(buttonImage);

                _buttons.Add(navBarButton, button);
                // Passing false skips ReorderButtons and Update here, since the sockets are only
                // computed later in Init.
                DisableButton(navBarButton, false);
            }
        }

        /// <summary>
        /// Ignored while the bar is hidden; when unpinned, the bar slides away before the event is
        /// raised.
        /// </summary>
        private void OnLetsGoButtonPressed(object sender, PressEventArgs e)
        {
            if (_showing)
            {
                if (NavBarViewBehavior.Unpinned.Equals(ViewBehavior))
                {
                    Hide();
                }
                LetsGoButtonPressed.RaiseEvent(sender, new LetsGoButtonPressedEventArgs(e, null));
            }
        }

        private void OnMoveOnButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            if (_showing)
            {
                if (NavBarViewBehavior.Unpinned.Equals(ViewBehavior))
                {
                    Hide();
                }
                 MoveOnButtonPressed.RaiseEvent(sender, pressEventArgs);
            }
        }

        /// <summary>
        /// Not gated on _showing, so Pause works even with the bar minimized.
        /// </summary>
        private void OnPauseButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            PauseButtonPressed.RaiseEvent(this, pressEventArgs);
        }

        private void OnListenButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            if (_showing)
            {
                ListenButtonPressed.RaiseEvent(this, pressEventArgs);
            }
        }

        private void OnL1ButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            if (_showing)
            {
                L1ButtonPressed.RaiseEvent(sender, pressEventArgs);
            }
        }

        private void OnPrinterButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            if (_showing)
            {
                PrinterButtonPressed.RaiseEvent(sender, pressEventArgs);
            }
        }

        private void OnPlayAgainButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            if (_showing)
            {
                if (NavBarViewBehavior.Unpinned.Equals(ViewBehavior))
                {
                    Hide();
                }
                PlayAgainButtonPressed.RaiseEvent(sender, pressEventArgs);
            }
        }

        /// <summary>
        /// Like Check, this is raised whether or not the bar is showing.
        /// </summary>
        private void OnMuseumButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            MuseumButtonPressed.RaiseEvent(sender, pressEventArgs);
        }

        private void OnCheckMarkButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            CheckMarkButtonPressed.RaiseEvent(sender, pressEventArgs);
        }

        /// <summary>
        /// Lets subclasses raise LetsGo directly, without the showing check or the hiding that
        /// OnLetsGoButtonPressed applies.
        /// </summary>
        protected void RaiseLetsGoButtonPressed(object sender, LetsGoButtonPressedEventArgs e)
        {
            LetsGoButtonPressed.RaiseEvent(sender, e);
        }

        /// <summary>
        /// Sets the L1 and Replay buttons from an audio sequence; either enable can throw if five
        /// buttons are already active.
        /// </summary>
        public void HandlePlayInstruction(AudioSequence audioSequence)
        {
            // Only on the second or third pass, when the two languages differ and support isn't
            // immersion, is L1 touched; outside this case it is left as it was.
            if(Persistent.TimesThrough >= 1 && 
                Persistent.TimesThrough < 3 && 
                Student.L1 != Student.L2 && 
                Student.LanguageSupportOptions != LanguageSupportOptions.Immersion)
            {
                if (audioSequence.Audios.Any(a => a.AudioType == AudioType.Instruction))
                {
                    EnableButton(NavBarButton.L1);
                }
                else
                {
                    DisableButton(NavBarButton.L1);
                }
            }

            // Replay is available whenever the sequence has at least one audio.
            if (audioSequence.Audios.Count > 0)
            {
                EnableButton(NavBarButton.Replay);
            }
            else
            {
                DisableButton(NavBarButton.Replay);
            }
        }

        /// <summary>
        /// Sizes active buttons by position, so Update must follow ReorderButtons for the centre
        /// button to get the big size.
        /// </summary>
        private void Update()
        {
            for (int i = 0; i < _activeButtons.Count; i++)
            {
                if (i == 0)
                {
                    _buttons[_activeButtons[i]].Resize(BigButtonSize, BigButtonSize);
                }
                else
                {
                    _buttons[_activeButtons[i]].Resize(ButtonSize, ButtonSize);
                }
            }

            // Scales the background only if nothing has resized it before.
            if (!_navBarBackground.IsResized)
            {
                _navBarBackground.Resize(ScaleFactor);
            }
        }

        /// <summary>
        /// Slides the bar up without changing _showing, and does nothing while pinned or while a
        /// move is already running.
        /// </summary>
        private void PopIn()
        {
            if (NavBarViewBehavior.Unpinned.Equals(ViewBehavior) && !_navBarBackground.IsMoveTweening())
            {
                _navBarBackground.MoveTo(ActivityHUDVisible, PopInDuration);
            }
        }

        /// <summary>
        /// Mirrors PopIn toward the minimized spot, with a linear ease and an extra argument of
        /// 1000.
        /// </summary>
        private void PopOut()
        {
            if (NavBarViewBehavior.Unpinned.Equals(ViewBehavior) && !_navBarBackground.IsMoveTweening())
            {
                _navBarBackground.MoveTo(ActivityHUDMinimized, OutDuration, EaseType.Linear, 1000);
            }
        }

        /// <summary>
        /// Creates no button and returns an empty wait event.
        /// </summary>
        [Obsolete("The New NavBar does not support Custom button. Let's Go is put in its place")]
        public WaitEvent CreateCustomButton(
            IMediaSet mediaSet,
            string buttonMediaName,
            EventHandler<PressEventArgs> handler)
        {
            return new WaitEvent.EmptyWaitEvent();
        }

        /// <summary>
        /// Sorts by enum value, moves the priority button to the front, then places each entry at
        /// the socket with the same index.
        /// </summary>
        private void ReorderButtons()
        {
            _activeButtons.Sort();
            // The enum's default value means no priority button is set.
            if (_priorityButton != default(NavBarButton))
            {
                _activeButtons.Remove(_priorityButton);
                _activeButtons.Insert(0, _priorityButton);
            }
        
            for (int r = 0; r < _activeButtons.Count; r++)
            {
                if (_buttons.ContainsKey(_activeButtons[r]))
                {
                    _buttons[_activeButtons[r]].Location = _buttonSocketLocations[r];
                }
            }
        }

        /// <summary>
        /// GoToMuseum is treated as LetsGo; LetsGo, MoveOn and PlayAgain also pin and show the bar,
        /// even if they were already active.
        /// </summary>
        public void EnableButton(NavBarButton navBarButton, bool isPriorityButton = false)
        {
            if(navBarButton.Equals(NavBarButton.GoToMuseum))
            {
                navBarButton = NavBarButton.LetsGo;
            }
            if (isPriorityButton)
            {
                _priorityButton = navBarButton;
            }
            // This check runs before the duplicate test, so enabling an already active button
            // while five are active still throws.
            if (_activeButtons.Count >= 5)
            {
                throw new Exception("Called enable button while five buttons are enabled. Please disable a button before adding: "
                                                + navBarButton);
            }

            if (_buttons.ContainsKey(navBarButton))
            {
                if (!_activeButtons.Contains(navBarButton))
                {
                    _activeButtons.Add(navBarButton);
                    // A temporary socket; ReorderButtons moves the button again right after.
                    _buttons[navBarButton].Location = _buttonSocketLocations[_activeButtons.Count - 1];
                    _buttons[navBarButton].Enable();
                    ReorderButtons();
                    Update();
                }
                if(navBarButton == NavBarButton.LetsGo || navBarButton == NavBarButton.MoveOn ||
                    navBarButton == NavBarButton.PlayAgain)
                {
                    Show(true);
                }
                
            }
        }

        

        /// <summary>
        /// Moves the button offscreen and drops it from the active list; pass false for update to
        /// skip re-laying out the remaining buttons.
        /// </summary>
        public void DisableButton(NavBarButton navBarButton, bool update = true)
        {
            if (_buttons.ContainsKey(navBarButton))
            {
                // Clearing the priority keeps ReorderButtons from inserting a disabled button back
                // at the front.
                if (navBarButton == _priorityButton)
                {
                    _priorityButton = default(NavBarButton);
                }
                _activeButtons.Remove(navBarButton);
                _buttons[navBarButton].Location = SpriteConstants.OffscreenLocation;
                _buttons[navBarButton].Disable();

                if (update)
                {
                    ReorderButtons();
                    Update();
                }
            }
        }

        /// <summary>
        /// True only for buttons in the active list.
        /// </summary>
        public bool IsButtonEnabled(NavBarButton navBarButton)
        {
            return _activeButtons.Contains(navBarButton);
        }

        /// <summary>
        /// Pops the bar up before highlighting; Unhighlight pops it back out, and both do nothing
        /// unless the button is enabled.
        /// </summary>
        public void Highlight(NavBarButton navBarButton)
        {
            if (IsButtonEnabled(navBarButton))
            {
                this.PopIn();
                _buttons[navBarButton].Highlight();
            }
        }

        public void Unhighlight(NavBarButton navBarButton)
        {
            if (IsButtonEnabled(navBarButton))
            {
                this.PopOut();
                _buttons[navBarButton].Unhighlight();
            }
        }

        /// <summary>
        /// Uses the same pop-in and pop-out pairing as Highlight and Unhighlight.
        /// </summary>
        public void StartFlashing(NavBarButton navBarButton)
        {
            if (IsButtonEnabled(navBarButton))
            {
                this.PopIn();
                _buttons[navBarButton].StartFlashing();
            }
        }

        public void StopFlashing(NavBarButton navBarButton)
        {
            if (IsButtonEnabled(navBarButton))
            {
                this.PopOut();
                _buttons[navBarButton].StopFlashing();
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// The _showing guard stops a second show from restarting the slide; HideHelper uses the
        /// same guard.
        /// </summary>
        private void ShowHelper()
        {
            if (!_showing)
            {
                _showing = true;
                Move(AnimationType.Show);
            }
        }

        private void HideHelper()
        {
            if (_showing)
            {
                _showing = false;
                Move(AnimationType.Hide);
            }
        }

        /// <summary>
        /// Uses SlideTo, unlike PopIn and PopOut, which use MoveTo.
        /// </summary>
        private void Move(AnimationType animationType)
        {
            switch (animationType)
            {
                case AnimationType.Hide:
                    _navBarBackground.SlideTo(ActivityHUDMinimized, InDuration);
                    break;

                case AnimationType.Show:
                    _navBarBackground.SlideTo(ActivityHUDVisible, OutDuration);
                    break;
            }
        }

        /// <summary>
        /// Clears the listeners of six button events and LetsGo, disposes the background, then
        /// unhooks and disposes every button sprite.
        /// </summary>
        public virtual void Dispose()
        {
            ListenButtonPressed =
                PauseButtonPressed =
                L1ButtonPressed =
                PrinterButtonPressed =
                PlayAgainButtonPressed =
                MoveOnButtonPressed =
                null;

            LetsGoButtonPressed = null;

            // Nulling the field lets a second Dispose call skip this block.
            if (_navBarBackground != null)
            {
                _navBarBackground.Pressed -= ActivityHUDPressed;
                _navBarBackground.Dispose();
                _navBarBackground = null;
            }

            foreach (var item in _buttons)
            {
                switch (item.Key)
                {
                    case NavBarButton.Pause:
                        item.Value.Pressed -= OnPauseButtonPressed;
                        break;

                    case NavBarButton.Replay:
                        item.Value.Pressed -= OnListenButtonPressed;
                        break;

                    case NavBarButton.L1:
                        item.Value.Pressed -= OnL1ButtonPressed;
                        break;

                    case NavBarButton.Print:
                        item.Value.Pressed -= OnPrinterButtonPressed;
                        break;

                    case NavBarButton.PlayAgain:
                        item.Value.Pressed -= OnPlayAgainButtonPressed;
                        break;

                    case NavBarButton.Check:
                        item.Value.Pressed -= OnCheckMarkButtonPressed;
                        break;

                    case NavBarButton.MoveOn:
                        item.Value.Pressed -= OnMoveOnButtonPressed;
                        break;

                    case NavBarButton.LetsGo:
                        item.Value.Pressed -= OnLetsGoButtonPressed;
                        break;

                    case NavBarButton.Museum:
                        item.Value.Pressed -= OnMuseumButtonPressed;
                        break;
                }
                item.Value.Dispose();
            }
            // Emptying the dictionary leaves a repeated Dispose with no buttons to unhook.
            _buttons.Clear();
        }

        #endregion


        /// <summary>
        /// Returns false for a kind without a sprite instead of throwing.
        /// </summary>
        public bool IsIntersectingButton(QuaviTix.Point point, NavBarButton button)
        {
            if (!_buttons.ContainsKey(button))
            {
                return false;
            }
            return _buttons[button].HitTest(point);
        }

        public bool IsOverBar(QuaviTix.Point point)
        {
            return _navBarBackground.HitTest(point);
        }

        /// <summary>
        /// Does nothing in this class; it is virtual so subclasses can supply their own resizing.
        /// </summary>
        public virtual void Resize(double scaleFactor, bool resizeChildren = true)
        {

        }

        /// <summary>
        /// Raises LetsGo directly, without the showing check or the hide applied to a real press.
        /// </summary>
        public void FakeGoToMuseumPress()
        {
            LetsGoButtonPressed.RaiseEvent(this, new LetsGoButtonPressedEventArgs(new PressEventArgs(), null));
        }

        /// <summary>
        /// Raises LetsGo directly, whether the bar is shown or not.
        /// </summary>
        public void LetsGoPressed()
        {
            LetsGoButtonPressed.RaiseEvent(this, new LetsGoButtonPressedEventArgs(new PressEventArgs(), null));
        }

        /// <summary>
        /// Sized and placed in Init, at 220 by 34 and offset 42, 6 inside the left section.
        /// </summary>
        public IGraphic ProgressContainer
        {
            get;
            private set;
        }


        /// <summary>
        /// Indexes the dictionary directly, so a kind without a sprite throws KeyNotFoundException.
        /// </summary>
        public ISprite GetButtonSprite(NavBarButton navBarButton)
        {
            return _buttons[navBarButton];
        }
    }
}
