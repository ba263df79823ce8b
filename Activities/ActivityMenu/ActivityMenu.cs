/*
 * Drives a three-state menu activity that shows a tree of display items from a data provider as
 * tiles, sections and placed icons on two scrollable panels, with a sidebar, a top bar and a
 * scrollbar around them. State 1 creates the sprites, lays out the chrome and restores the last
 * navigation path from session variables. State 2 rebuilds the view for `_currentDisplayItem`:
 * background colours, header icon, item sprites, grid layout and scrollbar geometry. State 3 plays
 * a click sound and then either launches an activity or moves to a child item, pushing onto
 * `_displayItemHistory`, which Back pops and Home clears. A 20 ms polling timer drives arrow,
 * track and secondary-nav-bar scrolling. Every scroll path keeps the panel Y and the scrollbar box
 * Y proportional through `_draggableYPixels` and the panel's drag rectangle height.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities.Framework;
using QuaviTix;
using QuaviTix.Effects;
using QuaviTix.Extensions;
using QuaviTix.Web;
using Imagine.Framework;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Media;

namespace Imagine.Activities.ActivityMenu
{
    /// <summary>
    /// The class runs as a state machine. Each public State method is bound to a number in States,
    /// and a switch on `StateManager.Interaction` steps through numbered cases. The default branch
    /// calls `RepeatInteraction`, so once a state's cases are used up it idles until something
    /// calls `GoToState`.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Production, ReleaseVisibility.Internal)]
    [ProductFeature(Product.ImagineEnglish)]
    public class ActivityMenu : Activity
    {
        #region Constants

        /// <summary>
        /// The menu's state numbers, in the order of its State methods.
        /// </summary>
        protected static class States
        {
            /// <summary>
            /// `LoadMenu` and `MenuChange` are adjacent numbers, and `State1_LoadMenu` leaves with
            /// `GoToNextState` instead of naming `MenuChange`.
            /// </summary>
            public const int LoadMenu = 1;
            /// <summary>
            /// Entered after loading, from `ProcessClick` when moving to a child item, and from the
            /// protected-keys toggle handler to redraw the root.
            /// </summary>
            public const int MenuChange = 2;
            /// <summary>
            /// Entered only through `PrepareForProcessClick`, for panel presses, Back and Home.
            /// </summary>
            public const int HandleClick = 3;
        }

        /// <summary>
        /// Width covered by the sidebar and its shadow: 48 + 4 = 52 once `InitializeMenuBars` has
        /// run. It reads 0 while either sprite is still null. The dynamic area, top bar and placed
        /// icons are all offset by this value.
        /// </summary>
        protected int _sidebarWidth
        {
            get
            {
                // Do not depend on this before the sidebar elements have been fully set up
                if (_sidebar != null && _sidebarShadow != null)
                {
                    return (int)(_sidebar.Width + _sidebarShadow.Width);
                }
                return 0;
            }
        }
        /// <summary>
        /// Screen width left of the sidebar, for example 800 - 52 = 748. Both the top bar and its
        /// shadow get this width.
        /// </summary>
        private int _topbarWidth
        {
            get
            {
                return 800 - _sidebarWidth;
            }
        }
        /// <summary>
        /// Width available to the icon panels once the scrollbar track is removed: 800 - 52 - 21 =
        /// 727 with the pointer scrollbar, or 800 - 52 - 5 = 743 on touch screens. It needs
        /// `_scrollbarBackground` to exist.
        /// </summary>
        private int _menuWidth
        {
            get
            {
                return 800 - _sidebarWidth - (int)_scrollbarBackground.Width;
            }
        }
        /// <summary>
        /// Recomputed on every read, because the top bar's visibility and height change between
        /// menu levels.
        /// </summary>
        private int _visibleMenuHeight
        {
            get
            {
                return CalculateVisibleMenuHeight();
            }
        }
        private bool _isTouchScreen {
            get {
                return IsTouchScreen;
            }
        }

        /// <summary>
        /// Grid cell size and gap for laid-out items. `DownloadIcons` overwrites these per child
        /// type. `PrepareView` then sizes every item with whatever values the last processed child
        /// left behind.
        /// </summary>
        private int _itemHeight = 150;
        private int _itemWidth = 175;
        private int _itemSpacing = 15;

        /// <summary>
        /// Shared text colours and sizes. `HeadingFontColor` is used for the header and nav-bar
        /// labels, the others for item text.
        /// </summary>
        public static readonly Color HeadingFontColor = new Color(255, 255, 255);
        public static readonly Color ItemFontColor = new Color(56, 145, 201);
        public static readonly Color SubHeadingColor = new Color(222, 35, 46);
        public static readonly int SubHeaderFontSize = 28;
        public static readonly int HeaderFontSize = 22;
        public static readonly int SecondaryNavBarFontSize = 14;
        public static readonly int ActivityTileNameFontSize = 14;
        public static readonly int ActivityTileTypeFontSize = 16;

        /// <summary>
        /// Keyed by the background name stored on a submenu. `HandleBackgroundCreation` uses
        /// `LightColor` for the page, `Color` for the top bar and `DarkColor` for the top-bar
        /// shadow. The secondary nav bar uses `Color` for the active button and `DarkColor` for the
        /// rest. The key is also the prefix of tile image names such as "blue_mask_button".
        /// </summary>
        private readonly Dictionary<string, ColorTrio> ColorScheme = new Dictionary<string, ColorTrio> {
            {"green", new ColorTrio(
                new Color(123, 170, 65),
                new Color(227, 241, 207), 
                new Color(139, 197, 64))},
            {"orange", new ColorTrio(
                new Color(202, 126, 41),
                new Color(250, 228, 200), 
                new Color(246, 147, 32))},
            {"blue", new ColorTrio(
                new Color(56, 155, 208),
                new Color(207, 226, 242), 
                new Color(40, 144, 203))},
            {"yellow", new ColorTrio(
                new Color(240, 188, 20),
                new Color(254, 245, 195), 
                new Color(255, 207, 14))},
            {"red", new ColorTrio(
                new Color(180, 48, 49),
                new Color(244, 199, 200), 
                new Color(225, 31, 38))},
            {"purple", new ColorTrio(
                new Color(104, 69, 128),
                new Color(222, 209, 231), 
                new Color(129, 76, 157))},
            {"turquoise", new ColorTrio(
                new Color(38, 203, 181),
                new Color(214, 244, 240), 
                new Color(40, 233, 221))}};

        /// <summary>
        /// Sidebar button slots, indexed bottom-up: index 3 (y 324) holds settings, 2 holds reports
        /// or manager, 1 holds manager, and 0 (y 489) holds the museum. Logout has its own fixed
        /// spot.
        /// </summary>
        private readonly Point[] SidebarIconLocations = new [] { 
            new Point(12, 489),
            new Point(12, 436),
            new Point(12, 380),
            new Point(12, 324),
        };
        private readonly Color _sidebarColor = new Color(40, 141, 202);
        private readonly Color _sidbarShadowColor = new Color(48, 111, 150);
        private readonly Color _scrollbarBackgroundColor = new Color(200, 200, 200, 128);
        private readonly Color _scrollbarDraggableBoxColor = new Color(175, 175, 175, 128);
        private readonly Color _scrollbarDraggableBoxDarkColor = new Color(100, 100, 100, 128);
        /// <summary>
        /// Used for the thin touch-screen scrollbar box. Its opacity is animated rather than its
        /// colour.
        /// </summary>
        private readonly Color _scrollbarDraggableBoxTabletColor = new Color(100, 100, 100, 128);
        /// <summary>
        /// Position for a 600-pixel track. `PrepareView` moves the down arrow up by the top bar's
        /// height when the bar is shown, so it stays at the track's bottom.
        /// </summary>
        private readonly Point _scrollbarDownArrowInitialLocation = new Point(0, 580);
        private readonly Point _scrollbarUpArrowInitialLocation = new Point(0, 0);

        /// <summary>
        /// Together with the next two values: the expanded top bar is 50 + 50 - 3 = 97 pixels high,
        /// because the shadow strip becomes the nav-button row.
        /// </summary>
        private const int TopBarHeight = 50;
        private const int SecondaryNavBarHeight = 50;
        private const int SecondaryNavBarCollapsedHeight = 3;
        private const int DefaultSecondaryNavBarPadding = 15;
        private const int DefaultSecondaryNavBarButtonWidth = 160;
        /// <summary>
        /// Not read by the code shown here.
        /// </summary>
        private const int TopBarHeadingIconMargin = 5;
        /// <summary>
        /// The header font is reset to this size before every `FitTextToWidth`, so shrinking never
        /// accumulates across menu changes.
        /// </summary>
        private const int HeadingFontSie = 34;
        /// <summary>
        /// A 20 ms timer gives 50 ticks per second. Holding an arrow therefore moves the panel
        /// about 20 × 50 = 1000 pixels per second.
        /// </summary>
        private const int ScrollbarPollingMilliseconds = 20;

        /// <summary>
        /// Base step of the nav-bar scroll animation. `ScrollbarPollingHandler` multiplies it up
        /// when the remaining distance exceeds one visible page.
        /// </summary>
        private const double SecondaryNavBarDeltaPerTick = 50d;
        /// <summary>
        /// Pixels per timer tick while an arrow is held or the track is pressed beside the box.
        /// </summary>
        private const double ScrollbarButtonPressDeltaPerTick = 20d;
        /// <summary>
        /// Multiplied by the wheel delta and passed as an offset that is subtracted from the panel
        /// Y. A positive delta (for example 0.1, giving -50) therefore moves the content down,
        /// revealing earlier items.
        /// </summary>
        private const double ScrollbarScrollWheelDeltaPerTick = -500d;

        /// <summary>
        /// Text of the full-screen overlay shown while a menu level is rebuilt.
        /// </summary>
        private const string LoadingText = "Loading";

        #endregion

        
        #region Members

        /// <summary>
        /// Its `Root` becomes the root of the navigation tree in `LoadMenuData`.
        /// </summary>
        protected ActivityMenuDataProvider _activityMenuData;

        /// <summary>
        /// Full-screen page background. It is created lazily on the first non-empty background name
        /// and placed at ZIndex -1, behind the menu.
        /// </summary>
        private IRectangleSprite _sBackgroundBack = null;
        protected IRectangleSprite _sidebar = null;
        private IRectangleSprite _sidebarShadow = null;

        protected IGraphic _sidebarBoomerangBoy = null;
        private IGraphic _sidebarBack = null;
        protected IGraphic _sidebarMuseumButton = null;
        protected IGraphic _sidebarSettingsButton = null;
        protected IGraphic _sidebarReportsButton = null;
        protected IGraphic _sidebarManagerButton = null;
        protected IGraphic _sidebarLogoutButton = null;

        /// <summary>
        /// Holds the grid-laid items (children without a Point). It is rebuilt on every menu
        /// change.
        /// </summary>
        private IRectangleSprite _sIconsPanel = null;
        /// <summary>
        /// Holds items placed at fixed coordinates (children with a Point). It is rebuilt on every
        /// menu change.
        /// </summary>
        private IRectangleSprite _sPlacedIconsPanel = null;

        private IText _header = null;
        /// <summary>
        /// Items for children without a Point. `PrepareView` positions them in a grid on
        /// `_sIconsPanel`.
        /// </summary>
        private List<ActivityMenuItem> _icons = new List<ActivityMenuItem>();
        /// <summary>
        /// Items for children with a Point, placed on `_sPlacedIconsPanel` at those coordinates.
        /// </summary>
        private List<ActivityMenuItem> _rootMenuIcons = new List<ActivityMenuItem>();
        /// <summary>
        /// Rebuilt on each `PrepareView`. Their Pressed handlers are removed before they are
        /// disposed.
        /// </summary>
        private List<IRectangleSprite> _secondaryNavBarButtons = new List<IRectangleSprite>();
        /// <summary>
        /// The nav button currently drawn in the scheme's main colour. The others use the dark
        /// colour.
        /// </summary>
        private IRectangleSprite _activeSecondaryNavBarButton;

        private IRectangleSprite _topBar;
        private IRectangleSprite _topBarShadow;
        /// <summary>
        /// Named after the current section. It is created, replaced or disposed by
        /// `SetHeaderIconForSection`.
        /// </summary>
        private IGraphic _topBarSectionIcon;

        /// <summary>
        /// Top-bar button that toggles queuing mode. `_redSequenceCirle` is its count badge and
        /// `_simpleSequenceClear` empties the queue.
        /// </summary>
        private IGraphic _simpleSequence;
        private IGraphic _redSequenceCirle;
        private IRectangleSprite _simpleSequenceClear;

        /// <summary>
        /// Shown only on the root level, where `PrepareView` attaches them to the placed-icons
        /// panel.
        /// </summary>
        private IGraphic _verticalLanguage;
        private IGraphic _verticalLiteracy;
        private IGraphic _verticalMore;

        /// <summary>
        /// A modal overlay at ZIndex 1000, shown when the manager cannot be opened on this
        /// platform. `CloseManagerUnavailableWindow` hides it again.
        /// </summary>
        private IRectangleSprite _managerUnavailableBackground;
        private IRectangleSprite _managerUnavailableWindow;
        private IText _managerUnavailableText;
        private IButtonSprite _managerUnavailableExitButton;

        /// <summary>
        /// Path from the root to the current item. A Forward click pushes the current item before
        /// moving, Back pops the item to return to, and Home clears it. A non-empty stack is what
        /// shows the top bar and the back arrow.
        /// </summary>
        private readonly Stack<ActivityMenu_DisplayItem> _displayItemHistory = new Stack<ActivityMenu_DisplayItem>();
        private ActivityMenu_DisplayItem _currentDisplayItem;
        private ActivityMenu_DisplayItem _root;

        /// <summary>
        /// Parent of both icon panels. It is moved offscreen while a level is rebuilt and put back
        /// in State 2, step 5.
        /// </summary>
        private IRectangleSprite _dynamicArea;
        protected IText _loadingIndicator;
        private IAudio _clickAudio;
        /// <summary>
        /// True only for the first `MenuChange` after loading. This lets the background saved in
        /// session variables be reused for the restored item.
        /// </summary>
        private bool _newSession;

        /// <summary>
        /// Captures the digits after "FontSize=" in an item's Style. For example, "Outline
        /// FontSize=18" yields 18.
        /// </summary>
        private readonly Regex _fontSizeStyle = new Regex(@"FontSize=(\d+)");

        /// <summary>
        /// Makes `PanelPressBegan` and `PanelPressed` subscribe once per rebuild. It is reset
        /// whenever the panels are recreated. Because one flag serves both panels, only the panel
        /// that receives the first child of a rebuild gets the press handlers.
        /// </summary>
        private bool _isPanelPressedAdded;
        /// <summary>
        /// Set by `PrepareForProcessClick` and read in `State3_HandleClick` after the click sound
        /// finishes.
        /// </summary>
        private ActivityMenu_DisplayItem _menuItemToProcess;
        /// <summary>
        /// Screen point where the current panel press began. It starts offscreen, so it cannot
        /// equal the first release point.
        /// </summary>
        private Point _pressPoint;

        private IRectangleSprite _scrollbarBackground;
        private IRectangleSprite _scrollbarDraggableBox;
        private IGraphic _scrollbarUpArrow;
        private IGraphic _scrollbarDownArrow;
        /// <summary>
        /// Created in State 1, step 0, and started only in step 3, after the scrollbar sprites
        /// exist. It is paused and resumed with the manager overlay and disposed in `Dispose`.
        /// </summary>
        private IActivityTimer _scrollbarPollingTimer;
        /// <summary>
        /// Largest Y the scrollbar box may take (its bottom limit). `_scrollbarHighestY` is the
        /// smallest Y (its top limit). Both are set in `PrepareView`.
        /// </summary>
        private double _scrollbarLowestY;
        private double _scrollbarHighestY;
        /// <summary>
        /// Screen Y of a press on the track. The polling handler keeps scrolling until the box has
        /// passed this point.
        /// </summary>
        private double _scrollbarBackgroundPressY;
        /// <summary>
        /// Desired scroll distance, measured as minus the panel Y, for the nav-bar scroll
        /// animation.
        /// </summary>
        private double _secondaryNavBarScrollToY;
        /// <summary>
        /// These flags are set and cleared by press handlers and polled every timer tick. The
        /// timer, not the press events, does the scrolling.
        /// </summary>
        private bool _isScrollbarDownArrowFiring;
        private bool _isScrollbarUpArrowFiring;
        private bool _isScrollbarBeingPressedAboveBox;
        private bool _isScrollbarBeingPressedBelowBox;
        private bool _isSecondaryNavBarScrolling;

        private readonly IProtectedKeysManager _protectedKeysManager;
        private readonly ActivitySpecificDataBuilder _activitySpecificDataBuilder;
        private readonly IPreferences _preferences;
        private readonly ITeacherSessionData _teacherSessionData;
        private readonly ICloudDetector _cloudDetector;
        private readonly ICloudSiteCodeProvider _cloudSiteCodeProvider;

        // Queuing Members
        private ClickStatus _clickStatus;
        /// <summary>
        /// When true, `LoadActivity` adds activities to `Persistent.QueuedActivites` instead of
        /// launching them.
        /// </summary>
        private bool _queuingActive;
        /// <summary>
        /// Created on the first switch into queuing mode and reused afterwards.
        /// </summary>
        private IParticleSystem _itemQueuedAnimation;
        private Point _lastPressPoint;
        private IText _activitiesQueuedText;
        private IText _simpleSequenceClearText;
        /// <summary>
        /// Read once in the constructor. Changing the preference later has no effect on this
        /// instance.
        /// </summary>
        private readonly Boolean _simpleSequenceEnabled;

        /// <summary>
        /// Title of the root child on the current path. It names the header icon and is null at the
        /// root.
        /// </summary>
        private string _currentSection;
        /// <summary>
        /// A `ColorScheme` key, or null when the background is not a known colour. It prefixes tile
        /// image names and indexes `ColorScheme` for the nav buttons.
        /// </summary>
        protected string _currentColorSchemeColor;

        /// <summary>
        /// The last-known box and panel positions. Scrolling code converts the change since these
        /// values into a move of the other element: box move × rect height / `_draggableYPixels`
        /// for the panel, and the inverse for the box.
        /// </summary>
        private double _lastYPositionOfScrollbarBox;
        private double _draggableYPixels;
        private double _lastYPositionOfPanel;

        #endregion


        #region Methods

        /// <summary>
        /// Stores the dependencies, subscribes to protected-key toggles and reads the queuing
        /// preference. If "SimpleSequenceEnabled" has never been stored, it is first written as
        /// false, so the read that follows has a value.
        /// </summary>
        public ActivityMenu(ActivityDependencies dependencies,
            IProtectedKeysManager protectedKeysManager,
            IPreferences preferences,
            ITeacherSessionData teacherSessionData,
            ActivitySpecificDataBuilder activitySpecificDataBuilder,
            ICloudDetector cloudDetector,
            ICloudSiteCodeProvider cloudSiteCodeProvider) : base(dependencies)
        {
            // The provider wraps the base class's dynamic data. Its `Root` is only read later, in
            // `LoadMenuData`.
            _activityMenuData = new ActivityMenuDataProvider(DynamicDataProvider);

            _protectedKeysManager = protectedKeysManager;
            _activitySpecificDataBuilder = activitySpecificDataBuilder;
            _preferences = preferences;
            _teacherSessionData = teacherSessionData;
            _cloudDetector = cloudDetector;
            _cloudSiteCodeProvider = cloudSiteCodeProvider;
            _protectedKeysManager.Toggled += ProtectedKeysManager_OnToggled;

            if (!preferences.HasKey(
                "SimpleSequenceEnabled"))
            {
                preferences.SetBoolean(
                    "SimpleSequenceEnabled",
                    false);
            }
            _simpleSequenceEnabled = preferences.GetBoolean(
                "SimpleSequenceEnabled");
        }

        /// <summary>
        /// Redraws the menu when protected keys are toggled, but only while the root level is
        /// shown. Other levels keep their current items until the next navigation.
        /// </summary>
        void ProtectedKeysManager_OnToggled(
            object sender, ProtectedKeysToggledEventArgs e)
        {
            // The two items are compared by Key rather than by reference, so an equal-keyed item
            // also counts as the root.
            if (_currentDisplayItem.Key == _root.Key)
            {
                // Refresh the menu.
                StateManager.GoToState(States.MenuChange);
            }
        }

        #region State 1 methods
        /// <summary>
        /// Loading sequence. Step 0 creates the loading overlay, click sound and timer. Step 1
        /// creates the chrome sprites. Step 2 creates the dynamic area. Step 3 lays out the chrome,
        /// restores the path and starts the timer. Step 4 moves to `MenuChange`. Each step depends
        /// on sprites made in an earlier one.
        /// </summary>
        [State(States.LoadMenu)]
        public void State1_LoadMenu()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    // The overlay covers the whole 800×600 screen at ZIndex 100 with
                    // semi-transparent white text. It stays hidden until State 2 shows it during a
                    // rebuild.
                    _loadingIndicator = InitializeText(LoadingText, null);
                    _loadingIndicator.Location = Point.Origin;
                    _loadingIndicator.SetColor(Colors.White.R, Colors.White.G, Colors.White.B, 150);
                    _loadingIndicator.FontSize = 40;
                    _loadingIndicator.Width = 800;
                    _loadingIndicator.Height = 600;
                    _loadingIndicator.VerticalContentAlignment = VerticalContentAlignment.Middle;
                    _loadingIndicator.TextAlignment = TextAlignment.Center;
                    _loadingIndicator.Visible = false;
                    _loadingIndicator.ZIndex = 100;
                    // Starting offscreen means the first `PanelPressed` never matches a stale
                    // press point.
                    _pressPoint = SpriteConstants.OffscreenLocation;
                    _clickAudio = InitializeAudio("Click", AudioType.MainEffect, AudioRequirement.Required, true);
                    // The timer fires `ScrollbarPollingHandler` every 20 ms once started.
                    _scrollbarPollingTimer = InitializeActivityTimer(ScrollbarPollingMilliseconds, ScrollbarPollingHandler);
                    break;
                case 1:
                    DownloadInterface();
                    break;
                case 2:
                    // `_sidebarWidth` is read here, after step 1 has created the sidebar sprites.
                    // State 2 sets the final location again.
                    _dynamicArea = InitializeRectangleSprite(null);
                    _dynamicArea.Location = new Point(_sidebarWidth, 0);
                    _dynamicArea.SpriteController.Name = "Sprite_RectangleSprite_DynamicArea";
                    break;
                case 3:
                    // The layout must run before `LoadMenuData` and before the timer starts. The
                    // polling handler and State 2 both read the scrollbar and top-bar sprites
                    // configured here.
                    InitializeInterface();
                    LoadMenuData();
                    // Allows State 2 to reuse the background saved in the session for the restored
                    // path.
                    _newSession = true;
                    _scrollbarPollingTimer.Start();
                    break;
                case 4:
                    StateManager.GoToNextState();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 2 Methods
        /// <summary>
        /// Rebuild sequence for the current item. Step 0 sets the background and section. Step 1
        /// resizes the header icon and hides the area behind the loading text. Step 2 disposes the
        /// old items. Step 3 creates the new ones. Step 4 lays them out. Step 5 reveals the area
        /// and fits section text. Step 6 hides the overlay and enables input.
        /// </summary>
        [State(States.MenuChange)]
        public void State2_MenuChange()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    string menuBackground;
                    // The session background is used only on the first rebuild after loading and
                    // only off the root. Otherwise the current item must be an
                    // `ActivityMenu_SubMenu`, because the cast below throws `InvalidCastException`
                    // for any other type.
                    if (_newSession && SessionVariables.ContainsKey("ActivityMenuBackground") && _currentDisplayItem != Root)
                    {
                        menuBackground = (string)SessionVariables["ActivityMenuBackground"];
                    }
                    else
                    {
                        menuBackground = ((ActivityMenu_SubMenu)_currentDisplayItem).Background;
                    }
                    HandleBackgroundCreation(menuBackground);

                    // The section is cleared at the root, reset when the item is a direct root
                    // child, and kept unchanged at deeper levels. For example, root → "Reading"
                    // sets "Reading", and a lesson below it keeps "Reading".
                    if (_currentDisplayItem == Root)
                    {
                        _currentSection = null;
                    }
                    if (Root.Children.Contains(_currentDisplayItem))
                    {
                        _currentSection = _currentDisplayItem.Title;
                    }

                    // Runs after the section is settled, so the header icon matches the item now
                    // shown.
                    SetHeaderIconForSection(_currentSection);

                    _newSession = false;
                    break;
                case 1:
                    // Caps the icon to the top bar's height minus its shadow minus 10 pixels.
                    // Heights left from the last layout are 50 - 3 - 10 = 37, or 97 - 50 - 10 = 37
                    // with the nav bar. The width is left as it is.
                    if (_topBarSectionIcon != null && _topBarSectionIcon.Height > _topBar.Height - _topBarShadow.Height - 10)
                    {
                        _topBarSectionIcon.Resize(_topBarSectionIcon.Width, _topBar.Height - _topBarShadow.Height - 10);
                    }
                    // Moving the area offscreen hides the old and new items while they are
                    // replaced.
                    _dynamicArea.Location = SpriteConstants.OffscreenLocation;
                    _loadingIndicator.Visible = true;
                    break;
                case 2:
                    // The old items are disposed before `DownloadIcons` replaces both lists with
                    // new ones.
                    _icons.ForEach(i => i.Dispose());
                    _rootMenuIcons.ForEach(i => i.Dispose());
                    break;
                case 3:
                    // `DownloadIcons` registers each new item's wait events with `StateManager`,
                    // so the next step runs only after their media is ready.
                    DownloadIcons();
                    break;
                case 4:
                    PrepareView();
                    break;
                case 5:
                    // When placed icons exist, the area starts at the screen top, because their
                    // Points are screen-based. Otherwise it sits below the top bar. For example,
                    // with a 50-pixel bar the area goes to (52, 50).
                    if(_sPlacedIconsPanel.Children.Count > 0)
                    {
                        _dynamicArea.Location = new Point(_sidebarWidth, 0);
                    }
                    else
                    {
                        _dynamicArea.Location = new Point(_sidebarWidth, _topBar.Height);

                    }
                    // For section items, texts placed below the item's top edge are shrunk to fit
                    // 50 pixels. Every text, with its index, is then passed to
                    // `HandleActivityType`. Every item applies its dragging rectangle once it is
                    // positioned.
                    _icons.ForEach(menuItem => {
                        var sectionMenuItem = menuItem as ActivitySection;
                        if (sectionMenuItem != null)
                        {
                            foreach (var activity in sectionMenuItem.Activities)
                            {
                                for (int i = 0; i < activity.Texts.Count; i++)
                                {
                                    if (activity.Texts[i].Y > 0)
                                    {
                                        activity.Texts[i].FitTextToHeight(50);
                                    }
                                    HandleActivityType(activity.Texts[i], i);
                                }
                            }
                        }
                        menuItem.ApplyDraggingRectangle();
                    });
                    break;
                case 6:
                    _loadingIndicator.Visible = false;
                    // Input is re-enabled only after layout, so presses cannot hit half-built
                    // items.
                    UserInput.Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Extension point called for each text of each activity in a section, with the text's
        /// index in that activity's `Texts` list. The base class does nothing.
        /// </summary>
        protected virtual void HandleActivityType(IText text, int i)
        {
        }

        #endregion
        #region State 3 methods
        /// <summary>
        /// Step 0 plays the click at half volume and waits for it to finish. Step 1 acts on
        /// `_menuItemToProcess`. If `ProcessClick` neither launches nor changes state (for example,
        /// a leaf item or an open manager overlay), this state idles until the next `GoToState`.
        /// </summary>
        [State(States.HandleClick)]
        public void State3_HandleClick()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.PlaySfx(_clickAudio, 0.5f, false, false));
                    break;
                case 1:
                    ProcessClick(_menuItemToProcess);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Returns 600 minus the top bar's height when the bar is visible. For example, 600 - 50 =
        /// 550, or 600 - 97 = 503 with the nav bar.
        /// </summary>
        private int CalculateVisibleMenuHeight()
        {
            var screenHeight = 600;
            if (_topBar != null && _topBar.Visible)
            {
                screenHeight -= (int) _topBar.Height;
            }
            return screenHeight;
        }
            
        
        /// <summary>
        /// Creates the chrome sprites and the three vertical graphics. `InitializeInterface` hides
        /// the graphics, and `PrepareView` shows them only at the root.
        /// </summary>
        protected virtual void DownloadInterface()
        {
            DownloadMenuBars();

            _verticalLanguage = InitializeGraphic("vertical_language");
            _verticalLiteracy = InitializeGraphic("vertical_literacy");
            _verticalMore = InitializeGraphic("vertical_more");
        }

        /// <summary>
        /// Only creates the sprites and their parent links. Sizes, positions and handlers are set
        /// later by `InitializeMenuBars`. The arrows are created only without a touch screen, so
        /// every use of `_scrollbarUpArrow` or `_scrollbarDownArrow` must sit behind a non-touch
        /// check.
        /// </summary>
        protected void DownloadMenuBars()
        {
            _topBar = InitializeRectangleSprite();
            _topBarShadow = InitializeRectangleSprite(_topBar);
            _simpleSequence = InitializeGraphic("manualSequence", _topBar);
            _simpleSequenceClear = InitializeRectangleSprite(_simpleSequence);
            _simpleSequenceClearText = InitializeText("Clear",14, _simpleSequenceClear);
            
            _redSequenceCirle = InitializeGraphic("redCircle", _simpleSequence);

            _sidebar = InitializeRectangleSprite();
            _sidebarShadow = InitializeRectangleSprite(_sidebar);

            _sidebarBoomerangBoy = InitializeGraphic("white_boomerang_boy", _sidebar);
            _sidebarBack = InitializeGraphic("white_back_arrow", _sidebar);
            _sidebarMuseumButton = InitializeGraphic("white_museum", _sidebar);
            _sidebarSettingsButton = InitializeGraphic("white_settings", _sidebar);
            _sidebarReportsButton = InitializeGraphic("white_reports", _sidebar);
            _sidebarManagerButton = InitializeGraphic("white_manager", _sidebar);
            _sidebarLogoutButton = InitializeGraphic("white_logout", _sidebar);

            _managerUnavailableBackground = InitializeRectangleSprite();
            _managerUnavailableWindow = InitializeRectangleSprite(_managerUnavailableBackground);
            _managerUnavailableText = InitializeText("You must use a PC or Mac workstation to access Brightwave Manager.", _managerUnavailableWindow);
            _managerUnavailableExitButton = InitializeButtonSprite("exit_icon", null, null, _managerUnavailableWindow);
            // The depressed image is a child of the button. `InitializeMenuBars` shrinks and
            // offsets it.
            _managerUnavailableExitButton.ButtonDepressed = InitializeGraphic("exit_icon", _managerUnavailableExitButton);

            _scrollbarBackground = InitializeRectangleSprite();
            _scrollbarDraggableBox = InitializeRectangleSprite(_scrollbarBackground);
            if (!_isTouchScreen)
            {
                _scrollbarUpArrow = InitializeGraphic("scrollbar_arrow_up", _scrollbarBackground);
                _scrollbarDownArrow = InitializeGraphic("scrollbar_arrow_down", _scrollbarBackground);
            }
        }

        /// <summary>
        /// Lays out the chrome and hides the root-only graphics until `PrepareView` decides whether
        /// the root is shown.
        /// </summary>
        protected virtual void InitializeInterface()
        {
            InitializeMenuBars();
            _verticalLanguage.Visible = false;
            _verticalLiteracy.Visible = false;
            _verticalMore.Visible = false;
            HideSidebarIcons();
        }

        /// <summary>
        /// Extension point run at the end of `InitializeInterface`. The base class leaves every
        /// sidebar icon as configured.
        /// </summary>
        protected virtual void HideSidebarIcons() {}

        /// <summary>
        /// Sizes, places and wires every chrome sprite. It must run once, after `DownloadMenuBars`,
        /// because each call adds the press handlers again.
        /// </summary>
        protected void InitializeMenuBars()
        {
            // The 48-pixel sidebar plus the 4-pixel shadow at x 48 give the 52 pixels reported by
            // `_sidebarWidth`.
            _sidebar.Width = 48;
            _sidebar.Height = 600;
            _sidebar.SetColor(_sidebarColor);
            _sidebar.SpriteController.Name = "Sprite_RectangleSprite_SideBar";

            _sidebarShadow.Width = 4;
            _sidebarShadow.Height = 600;
            _sidebarShadow.Location = new Point(48, 0);
            _sidebarShadow.SetColor(_sidbarShadowColor);

            _sidebarBoomerangBoy.Location = new Point(5, 30);
            _sidebarBoomerangBoy.Enable();

            _sidebarBack.Location = new Point(7, 82);
            _sidebarBack.Visible = false;

            _sidebar.Location = Point.Origin;

            // Settings is the only button whose slot does not depend on cloud use or platform.
            _sidebarSettingsButton.Location = SidebarIconLocations[3];
            _sidebarSettingsButton.Enable();

            // With cloud use, reports is disabled, hidden and moved to (-1000, -1000), and manager
            // takes reports' slot 2. Without cloud use, reports takes slot 2 and manager slot 1,
            // except on WebGL, where manager is hidden the same way.
            if (_cloudDetector != null && _cloudDetector.UseCloud)
            {
                // don't support viewing reports via direct node when using cloud
                _sidebarReportsButton.Disable();
                _sidebarReportsButton.Visible = false;
                _sidebarReportsButton.Location = new Point(-1000, -1000);

                _sidebarManagerButton.Location = SidebarIconLocations[2];
                _sidebarManagerButton.Enable();
            }
            else
            {
                _sidebarReportsButton.Location = SidebarIconLocations[2];
                _sidebarReportsButton.Enable();

                _sidebarManagerButton.Location = SidebarIconLocations[1];
            
                if (!Application.IsWebGL)
                {
                    _sidebarManagerButton.Enable();
                }
                else
                {
                    _sidebarManagerButton.Disable();
                    _sidebarManagerButton.Visible = false;
                    _sidebarManagerButton.Location = new Point(-1000, -1000);
                }
            }

            _sidebarMuseumButton.Resize(30, 30, true, true);
            // The museum appears only when cloud use is on and the device is not a Chromebook.
            // Otherwise it is disabled and hidden but keeps its default location.
            if (!Application.IsChromeBook && _cloudDetector != null && _cloudDetector.UseCloud)
            {
                _sidebarMuseumButton.Location = SidebarIconLocations[0];
                _sidebarMuseumButton.Enable();
            }
            else
            {
                // chromebooks are incapable of writing to the shared directory that the museum uses
                // there's also no way of enabling it since the currently installed platform may expose
                // itself as a regular Linux install but is indistinguishable from a "pure" Linux install at runtime
                _sidebarMuseumButton.Disable();
                _sidebarMuseumButton.Visible = false;
            }

            _sidebarLogoutButton.Location = new Point(9, 551);
            _sidebarLogoutButton.Enable();

            // The manager overlay is a full-screen translucent layer at ZIndex 1000 over the whole
            // menu. It holds a 540×315 white window with centred text and an exit button at x 504,
            // its top-right corner.
            _managerUnavailableBackground.Visible = false;
            _managerUnavailableBackground.ZIndex = 1000;
            _managerUnavailableBackground.Height = 600;
            _managerUnavailableBackground.Width = 800;
            _managerUnavailableBackground.SetColor(new Color(225, 225, 225, 150));
            _managerUnavailableBackground.Location = Point.Origin;
            _managerUnavailableWindow.Height = 315;
            _managerUnavailableWindow.Width = 540;
            _managerUnavailableWindow.SetColor(Colors.White);
            _managerUnavailableWindow.Location = new Point(131, 135);
            _managerUnavailableText.Width = 540;
            _managerUnavailableText.Height = 315;
            _managerUnavailableText.SetColor(new Color(50, 81, 102));
            _managerUnavailableText.Location = Point.Origin;
            _managerUnavailableText.TextAlignment = TextAlignment.Center;
            _managerUnavailableText.VerticalContentAlignment = VerticalContentAlignment.Middle;
            _managerUnavailableText.FontSize = 24;
            _managerUnavailableText.FontFamily = FontFamily.Times;
            _managerUnavailableExitButton.Location = new Point(504, 0);
            // The depressed image is scaled to 0.9, hidden and nudged by 1.8 pixels. The button
            // shows it while pressed.
            _managerUnavailableExitButton.ButtonDepressed.Resize(0.9);
            _managerUnavailableExitButton.ButtonDepressed.Visible = false;
            _managerUnavailableExitButton.ButtonDepressed.Location = new Point(1.8, 1.8);
            _managerUnavailableExitButton.Enable();

            // Handlers are attached once here. The sprites are reused across menu changes, so they
            // must not be subscribed again elsewhere.
            _sidebarBack.Pressed += BackPressed;
            _sidebarBoomerangBoy.Pressed += BoomerangBoyPressed;
            _sidebarMuseumButton.Pressed += MuseumButtonPressed;
            _sidebarSettingsButton.Pressed += SettingsButtonPressed;
            _sidebarReportsButton.Pressed += ReportsButtonPressed;
            _sidebarManagerButton.Pressed += ManagerButtonPressed;
            _sidebarLogoutButton.Pressed += LogoutPressed;

            _managerUnavailableExitButton.Pressed += CloseManagerUnavailableWindow;
            
            // On touch screens the track is a 5-pixel transparent strip and the box is 3×30 at
            // zero opacity. `PanelDragged` and `PanelMovedByMomentum` raise it to 0.5, and
            // `PanelMomentumEnded` fades it out. Otherwise the 13-pixel box sits at x 4, centred
            // in the 21-pixel track.
            if (_isTouchScreen)
            {
                _scrollbarBackground.Width = 5;
                _scrollbarDraggableBox.Width = 3;
                _scrollbarDraggableBox.Height = 30;
                _scrollbarBackground.SetColor(new Color(0, 0, 0, 0));
                _scrollbarDraggableBox.SetColor(_scrollbarDraggableBoxTabletColor);
                _scrollbarDraggableBox.Opacity = 0;
                _scrollbarDraggableBox.Location = Point.Origin;
            }
            else
            {
                _scrollbarBackground.Width = 21;
                _scrollbarDraggableBox.Width = 13;
                _scrollbarDraggableBox.Height = 300;
                _scrollbarBackground.SetColor(_scrollbarBackgroundColor);
                _scrollbarDraggableBox.SetColor(_scrollbarDraggableBoxColor);
                _scrollbarDraggableBox.Location = new Point(4, 0);
            }

            _scrollbarBackground.Height = 600;
            // Pins the track to the right edge: x 779 with the pointer scrollbar, x 795 on touch.
            _scrollbarBackground.Location = new Point(800 - _scrollbarBackground.Width, 0);

            // Arrow presses only set flags and highlight the arrow. `ScrollbarPollingHandler`
            // keeps scrolling on every tick until `PressEnded` clears the flag.
            if (!_isTouchScreen)
            {
                _scrollbarDownArrow.HighlightEffect =
                    new TintEffect() {TintColor = _scrollbarDraggableBoxDarkColor};
                _scrollbarUpArrow.HighlightEffect =
                    new TintEffect() {TintColor = _scrollbarDraggableBoxDarkColor};

                _scrollbarDownArrow.Location = _scrollbarDownArrowInitialLocation;
                _scrollbarUpArrow.Location = _scrollbarUpArrowInitialLocation;

                _scrollbarDownArrow.PressBegan += (s, e) =>
                {
                    _isScrollbarDownArrowFiring = true;
                    HighlightableHelperMethods.Highlight(s as IGraphic);
                };
                _scrollbarDownArrow.PressEnded += (s, e) =>
                {
                    _isScrollbarDownArrowFiring = false;
                    HighlightableHelperMethods.Unhighlight(s as IGraphic);
                };
                _scrollbarUpArrow.PressBegan += (s, e) =>
                {
                    _isScrollbarUpArrowFiring = true;
                    HighlightableHelperMethods.Highlight(s as IGraphic);
                };
                _scrollbarUpArrow.PressEnded += (s, e) =>
                {
                    _isScrollbarUpArrowFiring = false;
                    HighlightableHelperMethods.Unhighlight(s as IGraphic);
                };

                _scrollbarBackground.PressBegan += ScrollbarBackgroundPressBegan;
                _scrollbarBackground.PressEnded += ScrollbarBackgroundPressEnded;

                _scrollbarDraggableBox.PressBegan += ScrollbarBoxPressBegan;
                _scrollbarDraggableBox.PressEnded += ScrollbarBoxPressEnded;
                _scrollbarDraggableBox.PressMoved += ScrollbarBoxMoved;

                // The wheel scrolls the menu from any part of the scrollbar. `DownloadIcons` adds
                // the same handler to the panels.
                _scrollbarDraggableBox.ScrollWheelMoved += ScrollbarBoxScrollWheelMoved;
                _scrollbarBackground.ScrollWheelMoved += ScrollbarBoxScrollWheelMoved;
                _scrollbarDownArrow.ScrollWheelMoved += ScrollbarBoxScrollWheelMoved;
                _scrollbarUpArrow.ScrollWheelMoved += ScrollbarBoxScrollWheelMoved;
            }

            // The top bar spans the area right of the sidebar at ZIndex 2 and starts hidden.
            // `PrepareView` shows it whenever there is navigation history.
            _topBar.Width = _topbarWidth;
            _topBar.Height = 50;
            _topBar.Location = new Point(_sidebarWidth, 0);
            _topBar.ZIndex = 2;

            _topBarShadow.Width = _topbarWidth;
            _topBarShadow.Height = 3;
            // The shadow is the bottom 3 pixels (y 47 to 50) of the 50-pixel bar. `PrepareView`
            // grows it to 50 to hold nav buttons.
            _topBarShadow.Location = new Point(0, 47);
            _topBar.Visible = false;

            // The queue toggle sits near the top bar's right end. It stays hidden until
            // `PrepareView` shows it below the root.
            _simpleSequence.Location = new Point(665, 7);
            _simpleSequence.Resize(60, 60, true);
            _simpleSequence.Pressed += SimpleSequenceOnPressed;
            _simpleSequence.Visible = false;

            if (_simpleSequenceEnabled)
            {
                _simpleSequence.Enable();
            }
            else
            {
                _simpleSequence.Disable();
            }
            
            // The "Clear" strip sits under the toggle graphic. It starts disabled and hidden, and
            // entering queuing mode reveals it.
            _simpleSequenceClear.Location = new Point(2, 53);
            _simpleSequenceClear.Width = 48;
            _simpleSequenceClear.Height = 15;
            _simpleSequenceClear.SetColor(Colors.White);
            _simpleSequenceClear.Pressed += SimpleSequenceClearOnPressed;
            _simpleSequenceClear.Disable();
            _simpleSequenceClear.Visible = false;

            _simpleSequenceClearText.Location = new Point(5, -1);
            _simpleSequenceClearText.Visible = false;

            // The count badge overlaps the toggle's top-right corner. `_activitiesQueuedText`
            // inside it shows the queue length.
            _redSequenceCirle.Location = new Point(38, -3);
            _redSequenceCirle.Resize(15,15,true,true);
            _redSequenceCirle.Visible = false;

            _activitiesQueuedText = InitializeText("0", _redSequenceCirle);
            _activitiesQueuedText.Location = new Point(5, 1);
            _activitiesQueuedText.FontSize = 10;
            _activitiesQueuedText.SetColor(Colors.White);
            _activitiesQueuedText.Visible = false;

            // The header spans the full top bar, centred both ways. `PrepareView` later narrows it
            // to start after the section icon.
            _header = Factory.TextFactory.Create(_topBar);
            _header.ZIndex = 2;
            _header.Width = _topBar.Width;
            _header.Location = Point.Origin;
            _header.TextAlignment = TextAlignment.Center;
            _header.VerticalContentAlignment = VerticalContentAlignment.Middle;
            _header.SetColor(HeadingFontColor);
            _header.FontSize = HeadingFontSie;

            // Runs after the slot placement above and overrides it. On standalone macOS without
            // cloud use, the manager button is hidden and moved offscreen.
            if (Application.IsStandaloneOSX && _cloudDetector != null && !_cloudDetector.UseCloud)
            {
                _sidebarManagerButton.Disable();
                _sidebarManagerButton.Visible = false;
                _sidebarManagerButton.Location = new Point(-1000, -1000);
            }
        }

        /// <summary>
        /// Pops the item to return to and passes it with Back status, so `ProcessClick` does not
        /// push it again. With empty history the press does nothing.
        /// </summary>
        private void BackPressed(object sender, PressEventArgs e)
        {
            LoggingManager.Debug("Back button clicked");
            if (_displayItemHistory.Any())
            {
                PrepareForProcessClick(_displayItemHistory.Pop(), ClickStatus.Back);
            }
        }

        /// <summary>
        /// Clears the history and returns to the root with Home status, so nothing is pushed. The
        /// top bar and back arrow therefore disappear after the rebuild.
        /// </summary>
        private void BoomerangBoyPressed(object sender, PressEventArgs e)
        {
            if (_root != null)
            {
                _displayItemHistory.Clear();
                PrepareForProcessClick(_root, ClickStatus.Home);
            }
        }

        private void MuseumButtonPressed(object sender, PressEventArgs e)
        {
            RewardManager.ShowMuseumMenu();
        }

        private void SettingsButtonPressed(object sender, PressEventArgs e)
        {
            PreferenceScreen.Show();
        }

        /// <summary>
        /// Builds the reports address from the "EngineAddress" preference and the teacher token,
        /// and opens it. It stops with a warning if either is missing. Because the relative path
        /// starts with "/", it replaces any path on the base address.
        /// </summary>
        private void ReportsButtonPressed(object sender, PressEventArgs e)
        {
            LoggingManager.Debug("Reports button clicked");

            Uri engineBaseUrl = _preferences.GetString(
                "EngineAddress").ToUrl();
            Uri reportsUrl;
            string token;

            if (engineBaseUrl == null)
            {
                LoggingManager.WarnFormat(
                    "engineAddress is invalid. Unable to launch reports.");
                return;
            }

            if (_teacherSessionData.Token == null)
            {
                LoggingManager.WarnFormat(
                    "not logged in as a teacher. Unable to launch reports.");
                return;
            }

            // Uses the URL-safe form from `UrlTokenEncode` rather than plain Base64, so the token
            // needs no further escaping in the query.
            token = this.UrlTokenEncode(_teacherSessionData.Token);
            reportsUrl = new Uri(engineBaseUrl,
                string.Format("/ilreports/Home?token={0}", token));

            // `GetLeftPart(UriPartial.Path)` stops before the query, so the token is not written
            // to the log.
            LoggingManager.Debug("Launching reports Url: " + reportsUrl.GetLeftPart(UriPartial.Path));

            Application.OpenUrl(reportsUrl.AbsoluteUri);
        }

        /// <summary>
        /// Converts bytes to URL-safe Base64: trailing '=' padding is removed, '+' becomes '-', '/'
        /// becomes '_', and a digit counting the removed padding is appended. For example, bytes
        /// 1,2,3,4 give "AQIDBA==", which becomes "AQIDBA2". An empty array gives an empty string,
        /// and null throws `ArgumentNullException`.
        /// </summary>
        private string UrlTokenEncode(byte[] input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (input.Length < 1)
            {
                return string.Empty;
            }

            string base64Str = Convert.ToBase64String(input);
            int endPos = base64Str.Length;

            // Base64 pads with at most two '=', so `endPos` drops by 0, 1 or 2.
            while (endPos > 0 && base64Str[endPos - 1] == '=')
            {
                endPos -= 1;
            }

            char[] mainChars = new char[endPos + 1];
            // The extra slot at the end stores that count as a character, '0' to '2'.
            mainChars[endPos] = (char)('0' + (base64Str.Length - endPos));

            for (int i = 0; i < endPos; i += 1)
            {
                char c = base64Str[i];

                switch (c)
                {
                    case '+':
                        mainChars[i] = '-';
                        break;
                    case '/':
                        mainChars[i] = '_';
                        break;
                    case '=':
                        mainChars[i] = c;
                        break;
                    default:
                        mainChars[i] = c;
                        break;
                }
            }

            return new string(mainChars);
        }

        /// <summary>
        /// Opens the manager on browser, editor, desktop and non-touch Metro builds. It goes
        /// through the cloud address when cloud use is on and the engine address otherwise. On any
        /// other platform it disables the menu and shows the "unavailable" overlay.
        /// </summary>
        private void ManagerButtonPressed(object sender, PressEventArgs e)
        {
            LoggingManager.Debug("Manager button clicked");
            
            if (Application.IsWebPlayer ||
                Application.IsEditor ||
                Application.IsStandaloneOSX ||
                Application.IsStandaloneWindows ||
                (Application.IsMetro && !Application.IsTouchScreen) ||
                Application.IsWebGL)
            {
                if (_cloudDetector != null && _cloudDetector.UseCloud)
                {
                    LaunchManagerUsingCloud();
                }
                else
                {
                    LaunchManagerUsingEngineAddress();
                }
            }
            else
            {
                DisableMenu();

                _managerUnavailableBackground.Visible = true;
            }
        }

        /// <summary>
        /// Requires the "CloudSiteCode" preference and a teacher token, and returns with a warning
        /// if either is null. The token is Base64-encoded and then URL-encoded, because Base64's
        /// '+', '/' and '=' are not valid as-is in a query.
        /// </summary>
        private void LaunchManagerUsingCloud()
        {
            string siteCode = _preferences.GetString("CloudSiteCode");
            if (siteCode == null)
            {
                LoggingManager.WarnFormat("cloud site code is invalid. Unable to launch manager.");
                return;
            }

            if (_teacherSessionData.Token == null)
            {
                LoggingManager.WarnFormat(
                    "not logged in as a teacher. Unable to launch manager.");
                return;
            }

            string encodedInput = HttpUtility.UrlEncode(
                Convert.ToBase64String(_teacherSessionData.Token));
            // we don't store an environment prefix on a per user basis, just a single string value
            var envPrefix = _cloudSiteCodeProvider.EnvironmentPrefix;
            // A non-empty prefix such as "test" becomes "test." so it forms the first label of the
            // host name. An empty prefix adds nothing.
            if (!string.IsNullOrEmpty(envPrefix))
            {
                envPrefix += ".";
            }
            Uri managerUrl = new Uri(
                string.Format("https://{0}my.brightwave.example/?token={1}", envPrefix, encodedInput).ToUrl(),
                "");

            LoggingManager.Debug("Launching manager Url: " + managerUrl.GetLeftPart(UriPartial.Path));

            Application.OpenUrl(managerUrl.AbsoluteUri);
        }

        /// <summary>
        /// Same checks and token encoding as the cloud path, but the "/Manager" path is resolved
        /// against the configured engine address.
        /// </summary>
        private void LaunchManagerUsingEngineAddress()
        {
            Uri engineBaseUrl = _preferences.GetString(
                "EngineAddress").ToUrl();
            Uri managerUrl;

            if (engineBaseUrl == null)
            {
                LoggingManager.WarnFormat(
                    "engineAddress is invalid. Unable to launch manager.");
                return;
            }

            if (_teacherSessionData.Token == null)
            {
                LoggingManager.WarnFormat(
                    "not logged in as a teacher. Unable to launch manager.");
                return;
            }

            string encodedInput = HttpUtility.UrlEncode(
                Convert.ToBase64String(_teacherSessionData.Token));
            managerUrl = new Uri(engineBaseUrl,
                string.Format("/Manager?token={0}", encodedInput));

            LoggingManager.Debug("Launching manager Url: " + managerUrl.GetLeftPart(UriPartial.Path));

            Application.OpenUrl(managerUrl.AbsoluteUri);
        }

        /// <summary>
        /// Stops input to the chrome while the manager overlay is open. It pauses the scroll timer
        /// and disables only the controls that are currently visible, plus each panel that has
        /// height. `EnableMenu` reverses the same set of checks.
        /// </summary>
        private void DisableMenu()
        {
            _scrollbarPollingTimer.Pause();

            if (_scrollbarBackground != null && _scrollbarBackground.Visible)
            {
                _scrollbarBackground.Disable();
                if (_scrollbarUpArrow != null && _scrollbarUpArrow.Visible)
                {
                    _scrollbarUpArrow.Disable();
                }
                if (_scrollbarDownArrow != null && _scrollbarDownArrow.Visible)
                {
                    _scrollbarDownArrow.Disable();
                }
                if (_scrollbarDraggableBox != null && _scrollbarDraggableBox.Visible)
                {
                    _scrollbarDraggableBox.Disable();
                }
            }

            if (_sidebar != null && _sidebar.Visible)
            {
                _sidebar.Disable();
                if (_sidebarBoomerangBoy != null && _sidebarBoomerangBoy.Visible)
                {
                    _sidebarBoomerangBoy.Disable();
                }
                if (_sidebarBack != null && _sidebarBack.Visible)
                {
                    _sidebarBack.Disable();
                }
                if (_sidebarReportsButton != null && _sidebarReportsButton.Visible)
                {
                    _sidebarReportsButton.Disable();
                }
                if (_sidebarManagerButton != null && _sidebarManagerButton.Visible)
                {
                    _sidebarManagerButton.Disable();
                }
                if (_sidebarLogoutButton != null && _sidebarLogoutButton.Visible)
                {
                    _sidebarLogoutButton.Disable();
                }
            }

            if (_topBar != null && _topBar.Visible)
            {
                _topBar.Disable();
                if (_secondaryNavBarButtons.Count > 0)
                {
                    for (int i = 0; i < _secondaryNavBarButtons.Count; i++)
                    {
                        _secondaryNavBarButtons[i].Disable();
                    }
                }
            }

            // `_sIconsPanel` and `_sPlacedIconsPanel` are dereferenced without null checks, so
            // this relies on State 2 having built the panels.
            if (_sIconsPanel.Height > 0)
            {
                _sIconsPanel.Disable();
            }
            if (_sPlacedIconsPanel.Height > 0)
            {
                _sPlacedIconsPanel.Disable();
            }
        }

        /// <summary>
        /// Mirror of `DisableMenu`, run when the overlay's exit button is pressed. Visibility is
        /// checked again, so controls hidden in the meantime stay disabled.
        /// </summary>
        private void EnableMenu()
        {
            _scrollbarPollingTimer.Resume();
            if (_scrollbarBackground != null && _scrollbarBackground.Visible)
            {
                _scrollbarBackground.Enable();
                if (_scrollbarUpArrow != null && _scrollbarUpArrow.Visible)
                {
                    _scrollbarUpArrow.Enable();
                }
                if (_scrollbarDownArrow != null && _scrollbarDownArrow.Visible)
                {
                    _scrollbarDownArrow.Enable();
                }
                if (_scrollbarDraggableBox != null && _scrollbarDraggableBox.Visible)
                {
                    _scrollbarDraggableBox.Enable();
                }
            }

            if (_sidebar != null && _sidebar.Visible)
            {
                _sidebar.Enable();
                if (_sidebarBoomerangBoy != null && _sidebarBoomerangBoy.Visible)
                {
                    _sidebarBoomerangBoy.Enable();
                }
                if (_sidebarBack != null && _sidebarBack.Visible)
                {
                    _sidebarBack.Enable();
                }
                if (_sidebarReportsButton != null && _sidebarReportsButton.Visible)
                {
                    _sidebarReportsButton.Enable();
                }
                if (_sidebarManagerButton != null && _sidebarManagerButton.Visible)
                {
                    _sidebarManagerButton.Enable();
                }
                if (_sidebarLogoutButton != null && _sidebarLogoutButton.Visible)
                {
                    _sidebarLogoutButton.Enable();
                }
            }

            if (_topBar != null && _topBar.Visible)
            {
                _topBar.Enable();
                if (_secondaryNavBarButtons.Count > 0)
                {
                    for (int i = 0; i < _secondaryNavBarButtons.Count; i++)
                    {
                        _secondaryNavBarButtons[i].Enable();
                    }
                }
            }

            if (_sIconsPanel.Height > 0)
            {
                _sIconsPanel.Enable();
            }
            if (_sPlacedIconsPanel.Height > 0)
            {
                _sPlacedIconsPanel.Enable();
            }
        }

        /// <summary>
        /// Clears the teacher session, requires a new login and switches to the "Initial" activity.
        /// </summary>
        private void LogoutPressed(object sender, PressEventArgs e)
        {
            LoggingManager.Debug("Logout button clicked");
            this._teacherSessionData.Reset ();
            this._teacherSessionData.ForceLogin = true;
            LetsGo ("Initial", 0);
        }

        private void CloseManagerUnavailableWindow(object sender, PressEventArgs e)
        {
            EnableMenu();
            _managerUnavailableBackground.Visible = false;
        }

        /// <summary>
        /// Runs every 20 ms and returns at once unless an arrow is held, the track is pressed
        /// beside the box, or a nav-bar scroll is in progress.
        /// </summary>
        private void ScrollbarPollingHandler(object sender, ActivityTimerEventArgs e)
        {
            if (!_isScrollbarDownArrowFiring && !_isScrollbarUpArrowFiring &&
                !_isScrollbarBeingPressedBelowBox && !_isScrollbarBeingPressedAboveBox &&
                !_isSecondaryNavBarScrolling)
            {
                return;
            }

            double spriteYDeltaPerTick = 0;

            // `&&` binds tighter than `||`. A held arrow alone is enough, but a track press keeps
            // scrolling only while the press point is still beyond the box. For example, with a
            // press at y 400 and the box's bottom at 350, scrolling stops once the box's bottom
            // passes 400.
            if (_isScrollbarDownArrowFiring || _isScrollbarBeingPressedBelowBox &&
                _scrollbarBackgroundPressY > _scrollbarDraggableBox.ScreenY +
                _scrollbarDraggableBox.Height)
            {
                spriteYDeltaPerTick = ScrollbarButtonPressDeltaPerTick;
            }
            else if (_isScrollbarUpArrowFiring || _isScrollbarBeingPressedAboveBox &&
                _scrollbarBackgroundPressY < _scrollbarDraggableBox.ScreenY)
            {
                spriteYDeltaPerTick = -ScrollbarButtonPressDeltaPerTick;
            }
            else if (_isSecondaryNavBarScrolling)
            {
                // Input stays off during the nav-bar animation. It is turned back on when the
                // target is reached or the panel hits an end in `ScrollPanelByOffset`.
                UserInput.Disable();
                // Compares the target with the current scroll distance, -`_sIconsPanel.Y`. Far
                // jumps go faster: 1100 pixels left with a 550-pixel view gives 50 × 1100 / 550 =
                // 100 pixels per tick.
                if (_secondaryNavBarScrollToY < -_sIconsPanel.Y)
                {
                    spriteYDeltaPerTick = -SecondaryNavBarDeltaPerTick;
                    // The bigger the scroll, the faster the animation
                    if (-_sIconsPanel.Y - _secondaryNavBarScrollToY > _visibleMenuHeight)
                    {
                        spriteYDeltaPerTick *=
                            (-_sIconsPanel.Y - _secondaryNavBarScrollToY) / _visibleMenuHeight;
                    }
                }
                else if (_secondaryNavBarScrollToY > -_sIconsPanel.Y)
                {
                    spriteYDeltaPerTick = SecondaryNavBarDeltaPerTick;
                    // The bigger the scroll, the faster the animation
                    if (_secondaryNavBarScrollToY + _sIconsPanel.Y > _visibleMenuHeight)
                    {
                        spriteYDeltaPerTick *=
                            (_secondaryNavBarScrollToY + _sIconsPanel.Y) / _visibleMenuHeight;
                    }
                }
                // The last step is trimmed so the panel lands on the target instead of
                // overshooting. For example, with 30 pixels left and a 50-pixel step, the step
                // becomes 30.
                if (_sIconsPanel.Height > 0)
                {
                    if (spriteYDeltaPerTick < 0 &&
                        -_sIconsPanel.Y + spriteYDeltaPerTick < _secondaryNavBarScrollToY)
                    {
                        spriteYDeltaPerTick = _secondaryNavBarScrollToY + _sIconsPanel.Y;
                    }
                    else if (spriteYDeltaPerTick > 0 &&
                    -_sIconsPanel.Y + spriteYDeltaPerTick > _secondaryNavBarScrollToY)
                    {
                        spriteYDeltaPerTick = _secondaryNavBarScrollToY + _sIconsPanel.Y;
                    }

                    ScrollPanelByOffset(spriteYDeltaPerTick, _sIconsPanel);
                    // A 0.001 tolerance stands in for equality of the double positions.
                    if (-_sIconsPanel.Y > _secondaryNavBarScrollToY - 0.001 &&
                        -_sIconsPanel.Y < _secondaryNavBarScrollToY + 0.001)
                    {
                        _isSecondaryNavBarScrolling = false;
                        UserInput.Enable();
                    }
                }

                // The nav-bar branch returns here, so the animation moves only `_sIconsPanel` and
                // skips the generic scroll below.
                return;
            }

            // Arrow and track scrolling move the grid panel when it has height, and otherwise the
            // placed-icons panel.
            if (_sIconsPanel.Height > 0)
            {
                ScrollPanelByOffset(spriteYDeltaPerTick, _sIconsPanel);
            }
            else if (_sPlacedIconsPanel.Height > 0)
            {
                ScrollPanelByOffset(spriteYDeltaPerTick, _sPlacedIconsPanel);
            }
        }

        /// <summary>
        /// Records where the track was pressed and whether that is above or below the box. A press
        /// on the box itself sets neither flag.
        /// </summary>
        private void ScrollbarBackgroundPressBegan(object sender, PressEventArgs e)
        {
            _scrollbarBackgroundPressY = e.Point.Y;
            if (e.Point.Y < _scrollbarDraggableBox.ScreenY)
            {
                _isScrollbarBeingPressedAboveBox = true;
            }
            else if (e.Point.Y > _scrollbarDraggableBox.ScreenY +
                     _scrollbarDraggableBox.Height)
            {
                _isScrollbarBeingPressedBelowBox = true;
            }
        }

        /// <summary>
        /// Clears both direction flags and the press position, which stops track scrolling on the
        /// next tick.
        /// </summary>
        private void ScrollbarBackgroundPressEnded(object sender, PressEventArgs e)
        {
            _isScrollbarBeingPressedAboveBox = false;
            _isScrollbarBeingPressedBelowBox = false;
            _scrollbarBackgroundPressY = 0;
        }

        /// <summary>
        /// Darkens the box while it is held and restores its colour on release.
        /// </summary>
        private void ScrollbarBoxPressBegan(object sender, PressEventArgs e)
        {
            _scrollbarDraggableBox.SetColor(_scrollbarDraggableBoxDarkColor);
        }

        private void ScrollbarBoxPressEnded(object sender, PressEventArgs e)
        {
            _scrollbarDraggableBox.SetColor(_scrollbarDraggableBoxColor);
        }

        /// <summary>
        /// The box's own drag moves it. This handler then moves the panel to match.
        /// </summary>
        private void ScrollbarBoxMoved(object sender, PressEventArgs e)
        {
            HandleScrollbarBoxMovement(sender as ISprite);
        }

        /// <summary>
        /// A positive offset moves the panel up, revealing later content. The panel Y is clamped
        /// between 0 and -(drag rect height). Reaching either end stops a nav-bar animation and
        /// re-enables input. The box then moves by offset × `_draggableYPixels` / rect height,
        /// within its limits. For example, offset 20, 300 draggable pixels and a 450-pixel rect
        /// move the box about 13.3 pixels.
        /// </summary>
        private void ScrollPanelByOffset(double offset, IRectangleSprite panel)
        {
            var yPosToMoveScrollbar = _scrollbarDraggableBox.Y;
            var newPanelYPos = panel.Y - offset;
            if (newPanelYPos > 0)
            {
                // Stop at top of panel
                newPanelYPos = 0;
                _isSecondaryNavBarScrolling = false;
                UserInput.Enable();
            }
            if (newPanelYPos < -panel.Dragging.Rect.Height)
            {
                // Stop at bottom of panel
                newPanelYPos = -panel.Dragging.Rect.Height;
                _isSecondaryNavBarScrolling = false;
                UserInput.Enable();
            }
            panel.Location = new Point(panel.X, newPanelYPos);

            _lastYPositionOfPanel = panel.Y;

            // The box move is taken from the requested offset, before clamping. At a panel end,
            // the box limits below keep it inside the track.
            yPosToMoveScrollbar += offset * _draggableYPixels / panel.Dragging.Rect.Height;
            if (yPosToMoveScrollbar < _scrollbarHighestY)
            {
                yPosToMoveScrollbar = _scrollbarHighestY;
            }
            if (yPosToMoveScrollbar > _scrollbarLowestY)
            {
                yPosToMoveScrollbar = _scrollbarLowestY;
            }

            _lastYPositionOfScrollbarBox = yPosToMoveScrollbar;

            _scrollbarDraggableBox.Location =
                new Point(_scrollbarDraggableBox.X, yPosToMoveScrollbar);
        }

        /// <summary>
        /// Moves the panel by the inverse of the box's move: box delta × rect height /
        /// `_draggableYPixels`. For example, with a 450-pixel rect and 300 draggable pixels, a
        /// 10-pixel box drag moves the panel 15 pixels up. The box's own drag rectangle limits how
        /// far it can go.
        /// </summary>
        private void HandleScrollbarBoxMovement(ISprite source)
        {
            var yDelta = source.Y - _lastYPositionOfScrollbarBox;
            if (_sIconsPanel.Height > 0)
            {
                _sIconsPanel.Location = new Point(_sIconsPanel.X, _sIconsPanel.Y -
                ((yDelta * _sIconsPanel.Dragging.Rect.Height) / _draggableYPixels));
                _lastYPositionOfPanel = _sIconsPanel.Y;
            }
            else if (_sPlacedIconsPanel.Height > 0)
            {
                _sPlacedIconsPanel.Location = new Point(_sPlacedIconsPanel.X, _sPlacedIconsPanel.Y -
                ((yDelta * _sPlacedIconsPanel.Dragging.Rect.Height) / _draggableYPixels));
                _lastYPositionOfPanel = _sPlacedIconsPanel.Y;
            }
            _lastYPositionOfScrollbarBox = source.Y;
        }

        /// <summary>
        /// Ignored while the box is disabled, which happens when everything fits or the manager
        /// overlay is up. Otherwise the wheel scrolls the same panel the arrows would.
        /// </summary>
        private void ScrollbarBoxScrollWheelMoved(object sender, ScrollWheelEventArgs e)
        {
            if (!_scrollbarDraggableBox.IsEnabled)
            {
                return;
            }
            var panelYPosOffset = ScrollbarScrollWheelDeltaPerTick * e.Delta;
            if (_sIconsPanel.Height > 0)
            {
                ScrollPanelByOffset(panelYPosOffset, _sIconsPanel);
            }
            else if (_sPlacedIconsPanel.Height > 0)
            {
                ScrollPanelByOffset(panelYPosOffset, _sPlacedIconsPanel);
            }
        }

        /// <summary>
        /// Touch momentum: the box is made half-visible and follows the panel as it coasts.
        /// </summary>
        private void PanelMovedByMomentum(object sender, LocationArgs e)
        {
            if (_scrollbarDraggableBox.Visible)
            {
                _scrollbarDraggableBox.StopFading();
                _scrollbarDraggableBox.Opacity = .5;
            }
            HandleScrollbarBoxMovementByMomentum(e.Location.Y,
                (sender as IDragging).Rect.Height);
        }

        /// <summary>
        /// Syncs the box to the panel's final position, then starts its fade back to zero opacity.
        /// </summary>
        private void PanelMomentumEnded(object sender, LocationArgs e)
        {
            HandleScrollbarBoxMovementByMomentum(e.Location.Y,
                (sender as IDragging).Rect.Height);
            _scrollbarDraggableBox.StopFading();
            _scrollbarDraggableBox.FadeTo(200, 0, 500);
        }

        /// <summary>
        /// Moves the box opposite to the panel's move, scaled by `_draggableYPixels` / rect height.
        /// For example, a panel move of -15 with a 450-pixel rect and 300 draggable pixels moves
        /// the box down 10. Both baselines are then updated.
        /// </summary>
        private void HandleScrollbarBoxMovementByMomentum(
            double panelYPosition,
            double panelDraggingRectHeight)
        {
            var panelYPosDelta = panelYPosition - _lastYPositionOfPanel;
            if (_scrollbarDraggableBox.Visible)
            {
                _scrollbarDraggableBox.Location =
                    new Point(_scrollbarDraggableBox.X, _scrollbarDraggableBox.Y -
                    ((panelYPosDelta * _draggableYPixels) / panelDraggingRectHeight));
            }
            _lastYPositionOfPanel = panelYPosition;
            _lastYPositionOfScrollbarBox = _scrollbarDraggableBox.Y;
        }

        /// <summary>
        /// Same sync as momentum, for a finger drag. The box is made half-visible while the panel
        /// is dragged.
        /// </summary>
        private void PanelDragged(object sender, PressEventArgs e)
        {
            var panelYPosDelta = (sender as ISprite).Y - _lastYPositionOfPanel;
            if (_scrollbarDraggableBox.Visible)
            {
                _scrollbarDraggableBox.StopFading();
                _scrollbarDraggableBox.Opacity = .5;
                _scrollbarDraggableBox.Location =
                    new Point(_scrollbarDraggableBox.X, _scrollbarDraggableBox.Y -
                    ((panelYPosDelta * _draggableYPixels) / (sender as ISprite).Dragging.Rect.Height));
            }
            _lastYPositionOfPanel = (sender as ISprite).Y;
            _lastYPositionOfScrollbarBox = _scrollbarDraggableBox.Y;
        }

        /// <summary>
        /// Empties the queue and resets the badge to "0" without leaving queuing mode.
        /// </summary>
        private void SimpleSequenceClearOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            Persistent.QueuedActivites.Clear();
            _activitiesQueuedText.SetText("0");
        }

        /// <summary>
        /// Toggles queuing mode. Turning it off launches the queued activities if there are any,
        /// and otherwise hides the badge and Clear strip. Turning it on starts an empty queue,
        /// creating it if needed, and shows the badge and Clear strip.
        /// </summary>
        private void SimpleSequenceOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            if (_queuingActive)
            {
                _queuingActive = false;
                //Fire the queued elements
                if (Persistent.QueuedActivites.Count > 0)
                {
                    LetsGo();
                }
                else
                {
                    _redSequenceCirle.Visible = _simpleSequenceClear.Visible = _simpleSequenceClearText.Visible = false;
                    _simpleSequenceClear.Disable();
                }
            }
            else
            {
                if (_itemQueuedAnimation == null)
                {
                    _itemQueuedAnimation = InitializeParticleSystem("Shockwave");
                    _itemQueuedAnimation.ZIndex = 50;
                }

                // The queue persists across activities, so it is emptied rather than replaced when
                // it already exists.
                if (Persistent.QueuedActivites != null)
                {
                    Persistent.QueuedActivites.Clear();
                }
                else
                {
                    Persistent.QueuedActivites = new Queue<ActivityInstance>();
                }

                _redSequenceCirle.Visible = _activitiesQueuedText.Visible = _simpleSequenceClear.Visible = _simpleSequenceClearText.Visible = true;
                _simpleSequenceClear.Enable();
                _queuingActive = true;
            }
        }

        /// <summary>
        /// Sets the root as the current item and replays the breadcrumb keys saved by
        /// `LoadActivity`. Each matched key moves one level deeper. The first key that cannot be
        /// matched stops the walk, leaving the deepest item found as current.
        /// </summary>
        private void LoadMenuData()
        {
            _root = _currentDisplayItem = _activityMenuData.Root;

            _currentSection = null;

            if(SessionVariables.ContainsKey("ActivityMenuBradcrumb"))
            {
                var keyBreadcrumbs = SessionVariables["ActivityMenuBradcrumb"] as List<string>;
                if (keyBreadcrumbs != null)
                {
                    // `Distinct` keeps the first occurrence of each key, in order. For example,
                    // ["a","b","a"] becomes ["a","b"].
                    keyBreadcrumbs = keyBreadcrumbs.Distinct().ToList();
                    foreach (var key in keyBreadcrumbs)
                    {
                        if (key == null)
                        {
                            continue;
                        }

                        // The current item is pushed before searching, so a failed match can pop
                        // it again and leave history consistent.
                        _displayItemHistory.Push(_currentDisplayItem);
                        ActivityMenu_DisplayItem bestMatch = null;
                        // check for section menu items to search in first since they should be more unique
                        foreach (var child in _currentDisplayItem.Children)
                        {
                            // Items inside section children are searched before direct children.
                            // The first section holding a match wins.
                            if (child.Type.Contains("ActivitySection"))
                            {
                                var childChildren = child.Children;
                                bestMatch = childChildren.FirstOrDefault(x => x.Key == key);
                                if (bestMatch != null)
                                {
                                    break;
                                }
                            }
                        }

						// if we didn't find anything, look in the current display item's children
						if (bestMatch == null)
						{
                            bestMatch = _currentDisplayItem.Children.FirstOrDefault(x => x.Key == key);
						}


                        if (bestMatch == null)
                        {
                            _displayItemHistory.Pop();
                            break;
                        }

                        // A match that is a direct child of the root sets the section, and so the
                        // header icon.
                        if (_root.Children.Contains(bestMatch))
                        {
                            _currentSection = bestMatch.Title;
                        }

                        _currentDisplayItem = bestMatch;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces both panels with new empty ones under `_dynamicArea`, after detaching every
        /// handler from the old ones. It then builds one item per child of `_currentDisplayItem`:
        /// children with a Point go on the placed-icons panel, and the rest are built by Type on
        /// the grid panel. Each item's wait events are registered so State 2 waits for its media.
        /// </summary>
        protected virtual void DownloadIcons()
        {
            if (_sIconsPanel != null)
            {
                _sIconsPanel.Visible = false;
            }

            if (_sPlacedIconsPanel != null)
            {
                _sPlacedIconsPanel.Visible = false;
            }

            if (_sIconsPanel != null)
            {
                // New panels start without press handlers, so the subscription guard is reset.
                _isPanelPressedAdded = false;
                _sIconsPanel.PressBegan -= PanelPressBegan;
                _sIconsPanel.Pressed -= PanelPressed;
                _sIconsPanel.PressMoved -= PanelDragged;
                _sIconsPanel.Dragging.MomentumMoving -= PanelMovedByMomentum;
                _sIconsPanel.Dragging.MomentumEnded -= PanelMomentumEnded;
                _sIconsPanel.Dispose();
            }
            _sIconsPanel = Factory.RectangleFactory.Create(_dynamicArea);
            _sIconsPanel.SpriteController.Name = "Sprite_RectangleSprite_IconsPanel";
            // Touch panels follow drags and momentum. Pointer panels scroll with the wheel
            // instead.
            if (_isTouchScreen)
            {
                _sIconsPanel.PressMoved += PanelDragged;
                _sIconsPanel.Dragging.MomentumMoving += PanelMovedByMomentum;
                _sIconsPanel.Dragging.MomentumEnded += PanelMomentumEnded;
                _sIconsPanel.PassthroughEvents = true;
            }
            else
            {
                _sIconsPanel.ScrollWheelMoved += ScrollbarBoxScrollWheelMoved;
            }

            if (_sPlacedIconsPanel != null)
            {
                _isPanelPressedAdded = false;

                // The vertical graphics are detached before the placed panel is disposed, so they
                // are not left parented to it. `PrepareView` reattaches them when the root is
                // shown.
                if (_verticalLanguage != null)
                {
                    _verticalLanguage.ChangeParentTo(null, false);
                }
                if (_verticalLiteracy != null)
                {
                    _verticalLiteracy.ChangeParentTo(null, false);
                }
                if(_verticalMore != null)
                {
                    _verticalMore.ChangeParentTo(null,false);
                }

                _sPlacedIconsPanel.PressBegan -= PanelPressBegan;
                _sPlacedIconsPanel.Pressed -= PanelPressed;
                _sPlacedIconsPanel.PressMoved -= PanelDragged;
                _sPlacedIconsPanel.Dragging.MomentumMoving -= PanelMovedByMomentum;
                _sPlacedIconsPanel.Dragging.MomentumEnded -= PanelMomentumEnded;
                _sPlacedIconsPanel.Dispose();
            }
            _sPlacedIconsPanel = Factory.RectangleFactory.Create(_dynamicArea);
            _sPlacedIconsPanel.Location = Point.Origin;
            _sPlacedIconsPanel.SpriteController.Name = "Sprite_RectangleSprite_PlacedIconsPanel";
            if (_isTouchScreen)
            {
                _sPlacedIconsPanel.PressMoved += PanelDragged;
                _sPlacedIconsPanel.Dragging.MomentumMoving += PanelMovedByMomentum;
                _sPlacedIconsPanel.Dragging.MomentumEnded += PanelMomentumEnded;
                _sPlacedIconsPanel.PassthroughEvents = true;
            }
            else
            {
                _sPlacedIconsPanel.ScrollWheelMoved += ScrollbarBoxScrollWheelMoved;
            }

            _rootMenuIcons = new List<ActivityMenuItem>();
            _icons = new List<ActivityMenuItem>();

            // Holds the last subheading shown. A section repeating it omits the subheading. For
            // example, subheadings "Unit 1", "Unit 1", "Unit 2" are shown on the first and third
            // sections only.
            string previousSubheading = ""; // used to prevent duplicate subheadings from being displayed in a section.

            foreach(var child in _currentDisplayItem.Children)
            {
                // A child without a Point is laid out by the grid. The branches below pick its
                // item class, size and texts by Type.
                if (child.Point == null)
                {
                    ActivityMenuItem lessonItem = null;

                    if (child.Type == "Header")
                    {
                        lessonItem = new Header(Factory.TextFactory, Factory.RectangleFactory);
                        lessonItem.SetHeadingText = child.Title;
                    }
                    else if (child.Type.Contains("ActivitySection"))
                    {
                        // Sections fill the panel width minus a gap on each side: 727 - 30 = 697
                        // with the pointer scrollbar.
                        _itemHeight = 150;
                        _itemSpacing = 15;
                        _itemWidth = _menuWidth - _itemSpacing * 2;

                        lessonItem = new ActivitySection(Factory, MediaSet, _currentColorSchemeColor, _sIconsPanel);
                        var lessonSection = (ActivitySection)lessonItem;

                        // Sections titled "N/A" start at the top. Titled sections start 10 pixels
                        // lower.
                        if (child.Title != "N/A")
                        {
                            lessonSection.StartY = 10;
                        }

                        string text = "";
                        // Choosing the section text: "RedArrow" media uses the title as-is, and
                        // keys containing "rhy" turn commas into tabs. Otherwise DisplayText is
                        // used, or the title if DisplayText is empty. A literal "\n" becomes a
                        // line break, and a bare "N/A" title gives no text.
                        if (child.MediaName == "RedArrow")
                        {
                            text = child.Title;
                        }
                        else if (child.Key != null && child.Key.Contains("rhy"))
                        {
                            text = child.Title.Replace(",", "\t");
                        }
                        else
                        {
                            lessonSection.NumberColor = new Color(0, 118, 163);
                            if (String.IsNullOrEmpty(child.DisplayText))
                            {
                                text = child.Title.Replace("\\n", "\n");
                                text = text == "N/A" ? String.Empty : text;
                            }
                            else
                            {
                                text = child.DisplayText.Replace("\\n", "\n");
                            }
                        }

                        // A new subheading different from the title is drawn at (5,5), with the
                        // text below it at 30 + 15 = 45. If the subheading is longer than 40
                        // characters, the text goes at 65 + 15 = 80 to leave room. A subheading
                        // equal to the title is drawn alone. Without a subheading, only the text
                        // is drawn at (5,5).
                        if (!string.IsNullOrEmpty(child.Subheading) && child.Subheading != previousSubheading && child.Subheading != child.Title)
                        {
                            lessonItem.AddText(new Point(5, 5), child.Subheading, SubHeadingColor, SubHeaderFontSize, TextAlignment.Left, VerticalContentAlignment.Top);

                            previousSubheading = child.Subheading;

                            if (child.Subheading.Length > 40)
                            {
                                lessonItem.AddText(new Point(5, 65 + _itemSpacing), text, ItemFontColor, HeaderFontSize, TextAlignment.Left, VerticalContentAlignment.Top);
                            }
                            else
                            {
                                lessonItem.AddText(new Point(5, 30 + _itemSpacing), text, ItemFontColor, HeaderFontSize, TextAlignment.Left, VerticalContentAlignment.Top);
                            }
                        }
                        else if (!string.IsNullOrEmpty(child.Subheading) && child.Subheading == child.Title)
                        {
                            lessonItem.AddText(new Point(5, 5), child.Subheading, SubHeadingColor, SubHeaderFontSize, TextAlignment.Left, VerticalContentAlignment.Top);
                        }
                        else if (!string.IsNullOrEmpty(text))
                        {
                            lessonItem.AddText(new Point(5, 5), text, ItemFontColor, HeaderFontSize, TextAlignment.Left, VerticalContentAlignment.Top);
                        }
                    }
                    else if (child.Type == "WordTile")
                    {
                        // Word tiles are 151×153 with 30-pixel gaps. `SetUpWordTile` picks the
                        // tile image and any extra overlays.
                        _itemWidth = 151;
                        _itemHeight = 153;
                        _itemSpacing = 30;

                        string extraGraphic, extraGraphic2, icon;
                        SetUpWordTile(child, out extraGraphic, out extraGraphic2, out icon);

                        lessonItem = new LessonItem(Factory, MediaSet, icon, extraGraphic, extraGraphic2, _sIconsPanel);
                        lessonItem.TextShadingCompensationRate = .075f;

                        // When DisplayText differs from the title, the title is shown small (size
                        // 11) unless it equals the key. The DisplayText is then shown as lines.
                        if (child.Title != child.DisplayText)
                        {
                            if(child.Title != child.Key)
                            {
                                lessonItem.AddText(new Point(), child.Title, ItemFontColor, 11, TextAlignment.Center, VerticalContentAlignment.Top);
                            }

                            // Later checks override earlier ones: key-based sizes 22 or 20 are
                            // replaced by 12 or 10 when DisplayText matches the phrases below.
                            // "comparative adjectives" ends at 10.
                            int wordTileFontSize = 13;
                            if (child.Key.Contains("seg") || child.Key.Contains("comp"))
                            {
                                wordTileFontSize = 22;
                            }
                            else if (child.Key.Contains("bvocab"))
                            {
                                wordTileFontSize = 20;
                            }

                            var displayText = child.DisplayText ?? string.Empty;
                            if (displayText.Contains("superlative adjectives") || displayText.Contains("contractions with"))
                            {
                                wordTileFontSize = 12;
                            }

                            if (displayText.Contains("comparative adjectives"))
                            {
                                wordTileFontSize = 10;
                            }

                            // Some key families push the main text down to 35 pixels instead of
                            // 15.
                            var offset = new Point(0, 15);
                            if (child.Key.Contains("avocab") || child.Key.Contains("editingPractice"))
                            {
                                offset = new Point(0, 35);
                            }

                            // if this is a list of "comma, separated descriptions"
                            string wordTileName = Regex.Replace(displayText, @",\s+", ",");

                            // replace commas with newlines.
                            lessonItem.AddText(offset, wordTileName.Replace(",", "\n"), ItemFontColor, wordTileFontSize, TextAlignment.Center, VerticalContentAlignment.Top);
                        }
                        else
                        {
                            // When DisplayText equals the title, only it is shown, at size 22.
                            lessonItem.AddText(new Point(5, 15), child.DisplayText, ItemFontColor, 22, TextAlignment.Center, VerticalContentAlignment.Top);
                        }

                        // When a corner graphic is set, the last '_'-separated part of the key is
                        // printed on it. For example, a key ending "_3" prints "3" at x 9, and a
                        // two-character part prints at x 0 to fit.
                        if (extraGraphic != null)
                        {
                            var grades = child.Key.Split('_');
                            var grade = grades.Last();

                            var gradeOffset = 9;
                            if(grade.Length > 1)
                            {
                                gradeOffset = 0;
                            }

							lessonItem.AddText(new Point(gradeOffset, 5), grade, Colors.White, 18, TextAlignment.Left, VerticalContentAlignment.Top);
                        }

                    }
                    else if (child.Type == "Tile")
                    {
                        // Style selects the tile image. "Outline" gives the outline image and
                        // "Activity" gives the mask image, overriding Outline. Otherwise the solid
                        // image is used. "FontSize=N" overrides the default size of 20. A null
                        // colour scheme leaves the name without a prefix.
                        _itemWidth = 151;
                        _itemHeight = 153;
                        _itemSpacing = 30;

                        var style = child.Style ?? string.Empty;
                        var fontsize = 20;
                        var maskOrSolid = "_solid";
                        if(style.Contains("Outline"))
                        {
                            maskOrSolid = "_outline";
                        }
                        if(style.Contains("Activity"))
                        {
                            maskOrSolid = "_mask";
                        }

                        var mf = _fontSizeStyle.Match(style);
                        if(mf.Success)
                        {
                            fontsize = int.Parse(mf.Groups[1].ToString());
                        }

                        var tileImage = _currentColorSchemeColor + maskOrSolid + "_button" ;
                        lessonItem = new LessonItem(Factory, MediaSet, tileImage, child.MediaName, null, _sIconsPanel);
                        lessonItem.TextShadingCompensationRate = 0.0f;

                        // The title is drawn only when the tile has neither media nor DisplayText.
                        if (string.IsNullOrEmpty(child.MediaName) && string.IsNullOrEmpty(child.DisplayText) && child.Title != null)
                        {
                            lessonItem.AddText(new Point(10, 0), child.Title, ItemFontColor, fontsize, TextAlignment.Center, VerticalContentAlignment.Middle);
                        }

                        if (!string.IsNullOrEmpty(child.DisplayText))
                        {
                            lessonItem.AddText(new Point(10, 0), child.DisplayText, ItemFontColor, fontsize, TextAlignment.Center, VerticalContentAlignment.Middle);
                        }
                    }
                    else if (child.Type == "ActivityTile")
                    {
                        // Activity tiles are 151×168. An uppercase activity type goes above the
                        // tile at y -20, and the title goes at 168 - 65 = 103.
                        _itemWidth = 151;
                        _itemHeight = 168;
                        _itemSpacing = 30;

                        var maskOrSolid = "_mask";


                        var tileImage = _currentColorSchemeColor + maskOrSolid + "_button" ;
                        lessonItem = new LessonItem(Factory, MediaSet, tileImage, child.MediaName, null, _sIconsPanel);
                        lessonItem.TextShadingCompensationRate = 0.0f;

                        var activityInstance = child as ActivityMenu_ActivityInstance;
                        if (activityInstance != null && !string.IsNullOrEmpty(activityInstance.ActivityType))
                        {
                            lessonItem.AddText(new Point(8, -20), activityInstance.ActivityType.ToUpper(), ItemFontColor, ActivityTileTypeFontSize, TextAlignment.Center, VerticalContentAlignment.Top);
                        }
                        lessonItem.AddText(new Point(8, _itemHeight - 65), child.Title, ItemFontColor, ActivityTileNameFontSize, TextAlignment.Center, VerticalContentAlignment.Middle);
                    }
                    else if (child.Type == "BookTile")
                    {
                        // Book tiles use the masked image and a Times title at y 103. The default
                        // size 14 can be overridden by "FontSize=N" in Style.
                        _itemWidth = 151;
                        _itemHeight = 168;
                        _itemSpacing = 30;

                        var tileImage = _currentColorSchemeColor + "_mask_button";
                        lessonItem = new LessonItem(Factory, MediaSet, tileImage, child.MediaName, null, _sIconsPanel);
                        lessonItem.TextShadingCompensationRate = 0.0f;

                        var ts = ActivityTileNameFontSize;
                        if(child.Style != null)
                        {
                            var mt = _fontSizeStyle.Match(child.Style);
                            if(mt.Success)
                            {
                                ts = int.Parse(mt.Groups[1].ToString());
                            }
                        }

                        lessonItem.AddText(new Point(8, _itemHeight - 65), child.Title, ItemFontColor, ts, TextAlignment.Center, VerticalContentAlignment.Middle, FontFamily.Times);
                    }
                    else if (!string.IsNullOrEmpty(child.DisplayText))
                    {
                        // Fallback for untyped children that have DisplayText: a 110-pixel square
                        // with the title at the top. The DisplayText is centred at size 25 if it
                        // has a comma, otherwise at 50.
                        _itemWidth = 110;
                        _itemHeight = 110;
                        _itemSpacing = 15;

                        lessonItem = new LessonItem(Factory, MediaSet, "LessonTile", null, null, _sIconsPanel);
                        lessonItem.TextShadingCompensationRate = .075f;
                        lessonItem.AddText(new Point(0, 0), child.Title, ItemFontColor, 18, TextAlignment.Center, VerticalContentAlignment.Top);
                        lessonItem.AddText(new Point(0, 0), child.DisplayText.Replace("\\n", "\n"), ItemFontColor, child.DisplayText.Contains(",") ? 25 : 50, TextAlignment.Center, VerticalContentAlignment.Middle);
                    }

                    // Children matching no branch produce no item and are skipped.
                    if (lessonItem != null)
                    {
                        lessonItem.DisplayItem = child;
                        _icons.Add(lessonItem);
                        
                        lessonItem.WaitEvents.ForEach(x => StateManager.WaitFor(x));
                    }

                    // Press handlers go on the grid panel if it receives the first child of this
                    // rebuild.
                    if (!_isPanelPressedAdded)
                    {
                        _sIconsPanel.PressBegan += PanelPressBegan;
                        _sIconsPanel.Pressed += PanelPressed;
                        _isPanelPressedAdded = true;
                    }
                }
                else
                {
                    // Placed children always become a `LessonItem` whose image is the child's
                    // media name, or an empty name if none.
                    var rootMenuItem = new LessonItem(Factory, MediaSet, child.MediaName ?? "", null, null, _sPlacedIconsPanel);

                    if (rootMenuItem != null)
                    {
                        rootMenuItem.DisplayItem = child;
                        _rootMenuIcons.Add(rootMenuItem);

                        rootMenuItem.WaitEvents.ForEach(x => StateManager.WaitFor(x));
                    }

                    if (!_isPanelPressedAdded)
                    {
                        _sPlacedIconsPanel.PressBegan += PanelPressBegan;
                        _sPlacedIconsPanel.Pressed += PanelPressed;
                        _isPanelPressedAdded = true;
                    }
                }
            }

        }

        /// <summary>
        /// Defaults the icon to the child's media, or "LessonTile" if there is none. Keys
        /// containing "vocab" or "editingPractice", but not "bvocab", switch to the scheme's
        /// outline button with a corner graphic. Plain vocab keys (not "avocab", not
        /// "editingPractice") also get a coloured overlay. It is chosen from the first of Red,
        /// Yellow, Blue, Purple, Green found in the media name.
        /// </summary>
        protected virtual void SetUpWordTile(ActivityMenu_DisplayItem child, out string extraGraphic, out string extraGraphic2, out string icon)
        {
            extraGraphic = null;
            extraGraphic2 = null;
            icon = child.MediaName ?? "LessonTile";
			if (child.Key.Contains("vocab") || child.Key.Contains("editingPractice"))
            {
				if (!child.Key.Contains("bvocab"))
				{
                    icon = _currentColorSchemeColor + "_outline_button";
                    extraGraphic = "blue_lesson_corner";
					if (!child.Key.Contains("avocab") && !child.Key.Contains("editingPractice"))
					{
                        var mediaName = child.MediaName ?? string.Empty;
                        if (mediaName.Contains("Red"))
                        {
                            extraGraphic2 = "VocabularyTile_Red";
                        }
                        else if (mediaName.Contains("Yellow"))
                        {
                            extraGraphic2 = "VocabularyTile_Yellow";
                        }
                        else if (mediaName.Contains("Blue"))
                        {
                            extraGraphic2 = "VocabularyTile_Blue";
                        }
                        else if (mediaName.Contains("Purple"))
                        {
                            extraGraphic2 = "VocabularyTile_Purple";
                        }
                        else if (mediaName.Contains("Green"))
                        {
                            extraGraphic2 = "VocabularyTile_Green";
                        }
					}
                }
			}
        }

        /// <summary>
        /// An empty name changes nothing, so the previous colours and scheme stay. A `ColorScheme`
        /// key sets the page, top-bar and shadow colours and becomes `_currentColorSchemeColor`.
        /// Any other name gives a white page and a null scheme. The name is saved to the session
        /// for the next load.
        /// </summary>
        protected virtual void HandleBackgroundCreation(string menuBackground)
        {
            if (String.IsNullOrEmpty(menuBackground))
            {
                return;
            }
            var useColor = ColorScheme.Keys.Contains(menuBackground);
            if (_sBackgroundBack == null)
            {
                _sBackgroundBack = InitializeRectangleSprite();
                _sBackgroundBack.Width = 800;
                _sBackgroundBack.Height = 600;
                _sBackgroundBack.Location = new Point(0, 0);
                _sBackgroundBack.ZIndex = -1;
            }
            if (useColor)
            {
                _currentColorSchemeColor = menuBackground;
                var colorScheme = ColorScheme[menuBackground].Color;
                var lightColorScheme = ColorScheme[menuBackground].LightColor;
                var darkColorScheme = ColorScheme[menuBackground].DarkColor;
                _sBackgroundBack.SetColor(lightColorScheme);
                _topBar.SetColor(colorScheme);
                _topBarShadow.SetColor(darkColorScheme);
                _loadingIndicator.Visible = true;
            }
            else
            {
                _currentColorSchemeColor = null;
                _sBackgroundBack.SetColor(new Color(255, 255, 255));
            }

            SessionVariables["ActivityMenuBackground"] = menuBackground;
        }

        /// <summary>
        /// Builds the icon name from the section, lowercased with spaces as underscores. For
        /// example, "Word Study" gives "hdg_icon_word_study". An existing icon with the same name
        /// is kept, one with another name is replaced, and a null or empty section disposes it.
        /// </summary>
        private void SetHeaderIconForSection(string section)
        {
            if (!String.IsNullOrEmpty(section))
            {
                var topBarSectionIconName = "hdg_icon_" + section.ToLower().Replace(" ", "_");
                if (_topBarSectionIcon == null)
                {
                    _topBarSectionIcon = InitializeGraphic(topBarSectionIconName, _topBar);
                }
                else if (_topBarSectionIcon.MediaName != topBarSectionIconName)
                {
                    _topBarSectionIcon.Dispose();
                    _topBarSectionIcon = null;
                    _topBarSectionIcon = InitializeGraphic(topBarSectionIconName, _topBar);
                }
            }
            else if (_topBarSectionIcon != null)
            {
                _topBarSectionIcon.Dispose();
                _topBarSectionIcon = null;
            }
        }

        /// <summary>
        /// Lays out a freshly downloaded level. It rebuilds the top bar and nav buttons, positions
        /// the placed icons and then the grid icons, sizes both panels for dragging, and derives
        /// the scrollbar box from how much content overflows the view.
        /// </summary>
        protected virtual void PrepareView()
        {
            foreach (var button in _secondaryNavBarButtons)
            {
                button.Pressed -= SecondaryNavBarButtonPressed;
                button.Dispose();
            }
            _secondaryNavBarButtons.Clear();

            var currentDisplayHeading = "";
            // If the first child is a section, its ScreenHeading is used, falling back to the
            // current title only when it is null (an empty heading stays empty). Otherwise the
            // current title is used.
            if (_currentDisplayItem.Children.Count > 0 &&
                _currentDisplayItem.Children[0].Type.Contains("ActivitySection"))
            {
                var placeholderDisplayItem = _currentDisplayItem.Children[0];
                if (placeholderDisplayItem.Type.Contains("ActivitySection"))
                {
                    currentDisplayHeading = placeholderDisplayItem.ScreenHeading;
                }
                // If the setting is there but blank, go to the next level up
                if (currentDisplayHeading == null)
                {
                    currentDisplayHeading = _currentDisplayItem.Title;
                }
            }
            else
            {
                currentDisplayHeading = _currentDisplayItem.Title;
            }

            #region Setup sidebar and top bar

            // The top bar and back arrow show only when there is history, so the root level has
            // neither.
            _sidebarBack.Visible = _topBar.Visible = _displayItemHistory.Any();
            // if TopBar is visible
            if (_topBar.Visible)
            {
                _sidebarBack.Enable();
                if (_simpleSequenceEnabled)
                {
                    _simpleSequence.Visible = true;
                    _simpleSequence.Enable();
                }
                _topBarSectionIcon.CenterRegPoint();
                // The icon is centred at x 40, halfway down the bar above its shadow: (50 - 3) / 2
                // = 23.5.
                _topBarSectionIcon.Location = new Point(40, (_topBar.Height - _topBarShadow.Height) / 2);
                // Strip out formatting for Title
                currentDisplayHeading = currentDisplayHeading.Replace("\n", " ");
                currentDisplayHeading = currentDisplayHeading.StripHtmlFormatting();
                // With the icon's registration point centred, X + Width/2 is its right edge. The
                // header fills the rest of the bar from there.
                _header.Location = new Point(_topBarSectionIcon.X + _topBarSectionIcon.Width / 2, 0);
                _header.Width = _header.ParentSprite.Width - _header.Location.X;
                _header.SetText(currentDisplayHeading);
                _header.FontSize = HeadingFontSie;
                _header.FitTextToWidth(_header.Width);

                // With a secondary nav bar, the top bar grows to 97 pixels and the shadow to 50.
                // The shadow then spans y 47 to 97 and holds the buttons. Otherwise it returns to
                // 50 and 3.
                if (_currentDisplayItem.IsSecondaryNavBarEnabled)
                {
                    _topBar.Height = TopBarHeight + SecondaryNavBarHeight - SecondaryNavBarCollapsedHeight;
                    _topBarShadow.Height = SecondaryNavBarDeltaPerTick;
                }
                else
                {
                    _topBar.Height = SecondaryNavBarDeltaPerTick;
                    _topBarShadow.Height = 3;
                }
            }
            else
            {
                _sidebarBack.Disable();
                if (_simpleSequenceEnabled)
                {
                    _simpleSequence.Visible = false;
                    _simpleSequence.Disable();
                }
            }

            #endregion

            #region Setup root menu icons
            // Placed icons use screen Points, so the sidebar width is subtracted. For example,
            // (300, 120) becomes (248, 120). The panel height is the lowest icon bottom plus one
            // gap.
            _sPlacedIconsPanel.Location = Point.Origin;
            var heightOfAllIcons = 0.0;

            foreach(var icon in _rootMenuIcons)
            {
                if(icon.DisplayItem.Point != null)
                {
                    icon.Location = icon.DisplayItem.Point.Value - new Point(_sidebarWidth,0);
                }
                icon.Visible = true;

                if (icon.Location.Y + icon.Height + _itemSpacing > heightOfAllIcons)
                {
                    heightOfAllIcons = icon.Location.Y + icon.Height + _itemSpacing;
                }

                // Placed icons with children get a 241×174 background that lets presses pass
                // through.
                if (icon.DisplayItem.Children.Any())
                {
                    icon.BackgroundSprite.Resize(241, 174, true, true);
                    icon.BackgroundSprite.PassthroughEvents = true;
                }
            }

            // Setup placed icons panel
            _sPlacedIconsPanel.Width = _menuWidth;
            _sPlacedIconsPanel.Height = heightOfAllIcons;
            _sPlacedIconsPanel.SpriteController.Name = "Sprite_RectangleSprite_PlacedIconsPanel";
            SetUpScrollingOnPanel(_sPlacedIconsPanel);
            _sPlacedIconsPanel.Enable();

            // The vertical graphics are shown only at the root, at x 71 - 52 = 19 and y 46, 500
            // and 945 on the placed panel.
            if (_currentDisplayItem.Key == _root.Key)
            {
                if(_verticalLiteracy != null)
                {
                    _verticalLiteracy.ChangeParentTo(_sPlacedIconsPanel, false);
                    _verticalLiteracy.Location = new Point(71 - _sidebarWidth, 46);
                    _verticalLiteracy.Visible = true;
                }

                if(_verticalLanguage != null)
                {
                    _verticalLanguage.ChangeParentTo(_sPlacedIconsPanel, false);
                    _verticalLanguage.Location = new Point(71 - _sidebarWidth, 500);
                    _verticalLanguage.Visible = true;
                }

                if(_verticalMore != null)
                {
                    _verticalMore.ChangeParentTo(_sPlacedIconsPanel, false);
                    _verticalMore.Location = new Point(71 - _sidebarWidth, 945);
                    _verticalMore.Visible = true;
                }
            }
            else
            {
                if(_verticalLiteracy != null)
                {
                    _verticalLiteracy.Visible = false;
                }

                if(_verticalLanguage != null)
                {
                    _verticalLanguage.Visible = false;
                }

                if(_verticalMore != null)
                {
                    _verticalMore.Visible = false;
                }
            }

            #endregion

            #region Setup activity icons
            // Grid positions come from `GetNextPosition`. Its `MaxHeight` later becomes the grid
            // panel's height.
            var gridLayout = new SimpleGridLayout(_itemSpacing, 25, _itemSpacing);

            foreach(var icon in _icons)
            {
                icon.Initialize(_itemWidth, _itemHeight);
                icon.Visible = true;
                // Items without a title are laid out but hidden, so they still take up a cell.
                icon.Visible = !String.IsNullOrEmpty(icon.DisplayItem.Title);
                icon.Location = gridLayout.GetNextPosition(_itemWidth, icon.Height);
                icon.Location = new Point(icon.Location.X, icon.Location.Y);

                // Presses are resolved by `PanelPressed`'s hit test on the panel, not by the items
                // themselves.
                icon.IsClickable = false;

                // Disabled items are greyed. `PanelPressed` also ignores them.
                if(!icon.DisplayItem.Enabled)
                {
                    icon.Gray();
                }

                // Center the activity sections
                if(icon is ActivitySection) {
                    icon.Location = new Point(icon.Location.X + 10, icon.Location.Y);
                }
            }

            // Place Nav Bar Buttons (subheadings)
            if (_topBar.Visible && _currentDisplayItem.IsSecondaryNavBarEnabled)
            {
                // Must run after the grid loop, because each button stores its section's laid-out
                // Y.
                PlaceSecondaryNavBarButtons(DefaultSecondaryNavBarPadding);
            }

            // Setup activity icons panel
            _sIconsPanel.Width = _menuWidth;
            // The panel is as tall as the laid-out grid. `SetUpScrollingOnPanel` uses that height
            // to decide whether it can be dragged.
            _sIconsPanel.Height = gridLayout.MaxHeight;
            _sIconsPanel.SpriteController.Name = "Sprite_RectangleSprite_IconsPanel";
            SetUpScrollingOnPanel(_sIconsPanel);
            _sIconsPanel.Enable();

            #endregion

            #region Setup scrollbar
            // The scroll range uses the placed panel's height if it has any, otherwise the grid
            // panel's.
            double sYTotal = heightOfAllIcons > 0 ? heightOfAllIcons : _sIconsPanel.Height;
            _scrollbarBackground.Height = _visibleMenuHeight;
            if (_topBar.Visible)
            {
                _scrollbarBackground.Location = new Point(_scrollbarBackground.X, _topBar.Height);
                if (!_isTouchScreen)
                {
                    _scrollbarDownArrow.Location = new Point(_scrollbarDownArrow.X,
                        _scrollbarDownArrowInitialLocation.Y - _topBar.Height);
                }
            }
            else
            {
                _scrollbarBackground.Location = new Point(_scrollbarBackground.X, 0);
                if (!_isTouchScreen)
                {
                    _scrollbarDownArrow.Location = _scrollbarDownArrowInitialLocation;
                    _scrollbarUpArrow.Location = _scrollbarUpArrowInitialLocation;
                }
            }
            // The box shrinks in proportion to how much fits. On touch with a 550-pixel view and
            // 1100 pixels of content, the track is 550, 550 × 550 / 1100 = 275 pixels are
            // draggable, and the box is 275 high with a Y range of 0 to 275. Content shorter than
            // the view makes the draggable amount negative, so the box becomes taller than the
            // track.
            var heightForDraggableBar = _isTouchScreen ?
                _visibleMenuHeight : _scrollbarDownArrow.Y - _scrollbarUpArrow.Height;
            _draggableYPixels = (heightForDraggableBar * (sYTotal - _visibleMenuHeight)) / sYTotal;
            _scrollbarDraggableBox.Height = heightForDraggableBar - _draggableYPixels;

            _scrollbarLowestY = _isTouchScreen ? _draggableYPixels :
                _scrollbarUpArrow.Height + _draggableYPixels;
            _scrollbarHighestY = _isTouchScreen ? 0 : _scrollbarUpArrow.Height;

            // The scrollbar is shown only when the box is shorter than its track, that is, when
            // content overflows the view.
            if (_scrollbarDraggableBox.Height < heightForDraggableBar)
            {
                _scrollbarDraggableBox.Location = new Point(_scrollbarDraggableBox.X, 0);
                _scrollbarDraggableBox.Visible = true;
                _scrollbarBackground.Visible = true;
                if (!_isTouchScreen)
                {
                    _scrollbarDraggableBox.Location =
                        new Point(_scrollbarDraggableBox.X, _scrollbarUpArrow.Height);
                    // The pointer scrollbar box may be dragged only vertically, over
                    // `_draggableYPixels`, starting just below the up arrow.
                    _scrollbarDraggableBox.Dragging.Rect =
                        new Rect(_scrollbarDraggableBox.X, _scrollbarDraggableBox.Y, 0, _draggableYPixels);
                    _scrollbarDraggableBox.Dragging.IsEnabled = true;
                    _scrollbarDraggableBox.Enable();
                    _scrollbarBackground.Enable();
                    _scrollbarDownArrow.Enable();
                    _scrollbarUpArrow.Enable();
                }
                // Resets the position baselines for the new level, so the first scroll computes
                // its delta from here.
                _lastYPositionOfScrollbarBox = _scrollbarDraggableBox.Y;
                _lastYPositionOfPanel = _sIconsPanel.Height > 0 ?
                    _sIconsPanel.Y : _sPlacedIconsPanel.Y;
            }
            else
            {
                _scrollbarDraggableBox.Location = new Point(_scrollbarDraggableBox.X, 0);
                _scrollbarDraggableBox.Visible = false;
                _scrollbarBackground.Visible = false;
                if (!_isTouchScreen)
                {
                    _scrollbarDraggableBox.Dragging.IsEnabled = false;
                    _scrollbarDraggableBox.Disable();
                    _scrollbarBackground.Disable();
                    _scrollbarDownArrow.Disable();
                    _scrollbarUpArrow.Disable();
                }
            }

            UserInput.Enable();
            // The shared navigation bar is disabled while the menu is shown.
            NavBar.Disable();

            #endregion
        }

        /// <summary>
        /// Makes one top-bar button per distinct section heading: the subheading text before any
        /// "(", or the title for types containing "Book". Buttons shrink by 30 pixels per button
        /// beyond 4 (even counts) or 3 (odd counts), and the font shrinks by half that count. The
        /// row is centred. For example, four buttons in a 748-wide strip with padding 15 start at
        /// 374 - 7.5 - 160 - 175 = 31.5.
        /// </summary>
        private void PlaceSecondaryNavBarButtons(int padding)
        {
            var sections = new List<string>();
            var activitySections = new List<ActivityMenuItem>();
            foreach(var icon in _icons)
            {
                if(icon is ActivitySection)
                {
                    var heading = (icon.DisplayItem.Subheading ?? string.Empty).Split(new[] {"("}, StringSplitOptions.None)[0];
                    if (icon.DisplayItem.Type.Contains("Book"))
                    {
                        heading = icon.DisplayItem.Title.Split(new[] {"("}, StringSplitOptions.None)[0];
                    }

                    if (!sections.Contains(heading))
                    {
                        sections.Add(heading);
                        activitySections.Add(icon);
                    }
                }
            }

            var buttonWidth = DefaultSecondaryNavBarButtonWidth;
            // With the 50-pixel expanded shadow, buttons are 43 high at y 25 - 21.5 = 3.5.
            var buttonHeight = _topBarShadow.Height - 7;
            var fontSize = SecondaryNavBarFontSize;

            Point buttonStartingPoint;
            if (sections.Count % 2 == 0)
            {
                if (sections.Count > 4)
                {
                    buttonWidth = DefaultSecondaryNavBarButtonWidth - 30 * (sections.Count - 4);
                    fontSize -= (sections.Count - 4) / 2;
                }

                // ActiveArea width mid point minus padding mid point minus buttonWidth (left allignment)
                var x = _topBarShadow.Width / 2 - padding / 2d - buttonWidth;
                if (sections.Count > 2)
                {
                    // For six buttons, width 100 and padding 15: x = 374 - 7.5 - 100 - 2 × 115 =
                    // 36.5, so the row ends at 711.5, leaving 36.5 on the right.
                    x -= (sections.Count - 2) / 2 * (buttonWidth + padding);
                }
                buttonStartingPoint = new Point(
                    x,
                    _topBarShadow.Height / 2 - buttonHeight / 2);
            }
            else
            {
                if (sections.Count > 3)
                {
                    buttonWidth = DefaultSecondaryNavBarButtonWidth - 30 * (sections.Count - 3);
                    fontSize -= (sections.Count - 3) / 2;
                }
                // ActiveArea width mid point minus buttonWidth mid point (center allignment)
                var x = _topBarShadow.Width / 2 - buttonWidth / 2;
                if (sections.Count > 1)
                {
                    // For three buttons: x = 374 - 80 - 175 = 119, so the buttons sit at 119, 294
                    // and 469, with 119 pixels spare on each side.
                    x -= (sections.Count - 1) / 2 * (buttonWidth + padding);
                }
                buttonStartingPoint = new Point(
                    x,
                    _topBarShadow.Height / 2 - buttonHeight / 2);
            }

            foreach (var activitySection in activitySections)
            {
                var newButton = InitializeRectangleSprite(_topBarShadow);
                newButton.Width = buttonWidth;
                newButton.Height = buttonHeight;
                newButton.SetColor(ColorScheme[_currentColorSchemeColor].DarkColor);
                newButton.Location = buttonStartingPoint;
                // Each button remembers its section's scroll target, one gap above the section's
                // top.
                newButton.Vars["yPos"] = activitySection.Location.Y - _itemSpacing;

                newButton.Pressed += SecondaryNavBarButtonPressed;

                newButton.Enable();
                _secondaryNavBarButtons.Add(newButton);

                buttonStartingPoint = new Point(buttonStartingPoint.X + buttonWidth + padding, buttonStartingPoint.Y);

                // Add text to button
                var heading = (activitySection.DisplayItem.Subheading ?? string.Empty).Split(new[] {"("}, StringSplitOptions.None)[0];
                if (activitySection.DisplayItem.Type.Contains("Book"))
                {
                    heading = activitySection.DisplayItem.Title.Split(new[] {"("}, StringSplitOptions.None)[0];
                }
                var navBarText = InitializeText(heading, newButton);
                navBarText.SetColor(HeadingFontColor);
                navBarText.FontSize = fontSize;
                navBarText.Width = buttonWidth;
                navBarText.Height = buttonHeight;
                navBarText.TextAlignment = TextAlignment.Center;
                navBarText.VerticalContentAlignment = VerticalContentAlignment.Middle;
                navBarText.Location = Point.Origin;
            }

            // Change color on active button
            _activeSecondaryNavBarButton = _secondaryNavBarButtons[0];
            _activeSecondaryNavBarButton.SetColor(ColorScheme[_currentColorSchemeColor].Color);
        }

        /// <summary>
        /// Lets a panel be dragged up by as much as it exceeds the visible height. For example, a
        /// 1100-pixel panel in a 550-pixel view gets a drag rect from -550 with height 550.
        /// Dragging and momentum are turned on only for touch screens. Panels that fit get no new
        /// drag rect.
        /// </summary>
        private void SetUpScrollingOnPanel(ISprite panel)
        {
            // Enable dragging
            var expectedAlpha = _visibleMenuHeight;
            var scrollableAmount = (int)panel.Height - expectedAlpha;
            if (scrollableAmount < 0)
            {
                scrollableAmount = 0;
            }
            if (scrollableAmount > 0)
            {
                panel.Dragging.Rect =
                    new Rect(panel.X, -scrollableAmount, 0, scrollableAmount);
                if (_isTouchScreen)
                {
                    panel.Dragging.IsEnabled = true;
                    panel.Dragging.HasMomentum = true;
                }
            }
        }

        /// <summary>
        /// Recolours the buttons so only the pressed one is highlighted, then starts the
        /// timer-driven scroll to its stored section Y.
        /// </summary>
        private void SecondaryNavBarButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            _activeSecondaryNavBarButton = sender as IRectangleSprite;
            foreach (var button in _secondaryNavBarButtons)
            {
                // Reset colors on all button
                button.SetColor(button == _activeSecondaryNavBarButton ?
                    ColorScheme[_currentColorSchemeColor].Color : ColorScheme[_currentColorSchemeColor].DarkColor);
            }
            if (_activeSecondaryNavBarButton != null)
            {
                ScrollViewTo((double)_activeSecondaryNavBarButton.Vars["yPos"]);
            }
        }

        private void PanelPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            _pressPoint = pressEventArgs.Point;
        }

        /// <summary>
        /// A press that ended more than 10 pixels from where it began is treated as a drag and
        /// ignored, unless the panel itself is draggable. Otherwise grid items are hit-tested
        /// first, then placed items. Section presses resolve to the activity under the point, or to
        /// nothing if the section was dragged too far.
        /// </summary>
        private void PanelPressed(object sender, PressEventArgs pressEventArgs)
        {
            if (_pressPoint != pressEventArgs.Point)
            {
                var source = sender as IRectangleSprite;
                if (source != null && 
                    !source.Dragging.IsEnabled &&
                    _pressPoint.DistanceFrom(pressEventArgs.Point) > 10)
                {
                    return;
                }
            }

            _lastPressPoint = pressEventArgs.Point;

            var item = _icons.FirstOrDefault(x => x.HitTest(_lastPressPoint)) ?? _rootMenuIcons.FirstOrDefault(x => x.HitTest(_lastPressPoint));

            if(item != null)
            {
                var menuItem = item.DisplayItem;
                if (menuItem.Type.Contains("ActivitySection"))
                {
                    // Finds the section item by key. The hit-tested item's display item is what
                    // `FindActivityPressed` is asked about.
                    var section = (ActivitySection) _icons.First(x => x.DisplayItem.Key == menuItem.Key);
                    if (section.DraggedTooFarToFirePressEvent)
                    {
                        menuItem = null;
                    }
                    else
                    {
                        menuItem = section.FindActivityPressed(_lastPressPoint);
                    }
                }

                // Disabled items, and presses that hit no activity inside a section, do nothing.
                if (menuItem != null && menuItem.Enabled)
                {
                    PrepareForProcessClick(menuItem, ClickStatus.Forward);
                }
            }
        }

        /// <summary>
        /// Only sets the target and flag. `ScrollbarPollingHandler` animates the panel there over
        /// the following ticks.
        /// </summary>
        private void ScrollViewTo(double yPos)
        {
            _secondaryNavBarScrollToY = yPos;
            _isSecondaryNavBarScrolling = true;
        }

        /// <summary>
        /// Stores the item and direction, then enters `HandleClick`, which plays the click before
        /// `ProcessClick` runs.
        /// </summary>
        private void PrepareForProcessClick(
            ActivityMenu_DisplayItem menuItem,
            ClickStatus clickStatus)
        {
            _clickStatus = clickStatus;
            _menuItemToProcess = menuItem;
            StateManager.GoToState(States.HandleClick);
        }

        /// <summary>
        /// Does nothing while the manager overlay is up. An activity instance is launched (or
        /// queued). An item with children becomes the current item and triggers a rebuild, with the
        /// old item pushed only on Forward. Items with neither do nothing.
        /// </summary>
        private void ProcessClick(ActivityMenu_DisplayItem newDisplayItem)
        {
            if (_managerUnavailableBackground.Visible)
            {
                return;
            }

            var activityInstance = newDisplayItem as ActivityMenu_ActivityInstance;
            // if this is an activity, launch it directly
            if (activityInstance != null)
            {
                // Disable input so we don't enter this twice
                UserInput.Disable();
                var activitySpecificDictionary =
                    _activitySpecificDataBuilder.BuildActivitySpecificDictionary(
                        activityInstance.ActivitySpecific);
                LoadActivity(activityInstance.ActivityName, activityInstance.DataSet,
                    activitySpecificDictionary);
            }
            else if (newDisplayItem.Children.Any())
            {
                // Disable input so we don't enter this twice
                UserInput.Disable();
                if (_clickStatus == ClickStatus.Forward)
                {
                    _displayItemHistory.Push(_currentDisplayItem);
                }
                _currentDisplayItem = newDisplayItem;
                StateManager.GoToState(States.MenuChange);
            }
        }

        /// <summary>
        /// Saves the path as breadcrumb keys, then queues or launches the activity. The stack
        /// enumerates newest first, so `Reverse` gives root first, `Skip(1)` drops the root and the
        /// current item is appended. For example, history [root, A] with current B saves the keys
        /// of A and B.
        /// </summary>
        private void LoadActivity(
            string activity,
            int dataSet,
            Dictionary<string, string> activitySpecific = null,
            Guid? reviewableActivityNode = null)
        {
            SessionVariables["ActivityMenuBradcrumb"] = _displayItemHistory.Reverse().Skip(1).Union(new [] { _currentDisplayItem }).Select(x => x.Key).ToList(); ;

			// In queuing mode, a shockwave runs from the press point to the badge centre over 500
			// ms and the count is updated and centred in the badge. Input is re-enabled, because
			// `ProcessClick` turned it off before calling here.
			if (_queuingActive)
            {
                _itemQueuedAnimation.Stop();
                Persistent.QueuedActivites.Enqueue(new ActivityInstance(activity, dataSet, activitySpecific));
                _itemQueuedAnimation.Location = _lastPressPoint;
                _itemQueuedAnimation.Play();
                _itemQueuedAnimation.MoveTo(new Point(_redSequenceCirle.ScreenX +_redSequenceCirle.Width/2,_redSequenceCirle.ScreenY + _redSequenceCirle.Height/2), 500, EaseType.EaseOutQuad, 0);
                _activitiesQueuedText.SetText(Persistent.QueuedActivites.Count.ToString(CultureInfo.InvariantCulture));
                _activitiesQueuedText.Location = new Point(((_redSequenceCirle.Width - _activitiesQueuedText.Width)/2),1);
                UserInput.Enable();
            }
            else
            {
                LetsGo(activity,dataSet, activitySpecific, reviewableActivityNode);
            }
        }

        #endregion

        /// <summary>
        /// Releases the polling timer before the base class tears down the activity.
        /// </summary>
        public override void Dispose()
        {
            if (_scrollbarPollingTimer != null)
            {
                _scrollbarPollingTimer.Dispose();    
            }

            base.Dispose();
        }

        /// <summary>
        /// Forward pushes the current item onto the history in `ProcessClick`. Back and Home do
        /// not.
        /// </summary>
        private enum ClickStatus
        {
            Forward,
            Back,
            Home
        }

        /// <summary>
        /// Children of both panels together, or an empty array before the panels exist.
        /// </summary>
        protected IEnumerable<ISprite> ChildIcons
        {
            get
            {
                if (_sIconsPanel != null && _sPlacedIconsPanel != null)
                {
                    return _sIconsPanel.Children.Union(_sPlacedIconsPanel.Children);
                }
                return new ISprite[0];
            }
        }

        /// <summary>
        /// Gives subclasses the live item lists and the current item without copying.
        /// </summary>
        protected List<ActivityMenuItem> Icons
        {
            get
            {
                return this._icons;
            }
        }

        protected ActivityMenu_DisplayItem CurrentDisplayItem
        {
            get
            {
                return this._currentDisplayItem;
            }
        }

        #endregion

        /// <summary>
        /// Sidebar, header, panel and root access for subclasses.
        /// </summary>
        protected IGraphic Back { get { return _sidebarBack; } }
        protected IGraphic Home { get { return _sidebarBoomerangBoy; } }
        protected IText Header { get { return _header; } }
        protected IRectangleSprite PlacedIconsPanel { get { return _sPlacedIconsPanel; } }
        protected IRectangleSprite IconPanel { get { return _sIconsPanel; } }
        protected ActivityMenu_DisplayItem Root { get { return _root; } }
    }
}
