/*
 * Runs a timed vocabulary activity as a state machine. The Intro state loads sprites and audio and
 * builds one Tab per category. It fills each tab with Icons drawn from every dataset up to the
 * current one, then lays out the selected tab's icons in up to three rows. Pressing a tab jumps
 * back into Intro at TabPressedIndex to rebuild and show that tab's icons, and pressing an icon
 * routes to ItemClicked or AnimationItemClicked depending on whether its item is an animation.
 * Clicks are counted and the fifth leads to ReviewMoreWords, while the activity timer started in
 * Intro leads to ActivityOver; the selected tab, selected icon, border size and flags are fields
 * shared by the states and the press handlers.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using IText = Imagine.Interface.Sprites.IText;

namespace Imagine.Activities.MyWordBook
{
    [ActivityVisibility(ReleaseLevel.PublicRelease)]
    [ProductFeature(Product.Explorer)]
    public class MyWordBook : Activity
    {
        
        #region State Indexes
        /// <summary>
        /// Numbers passed to the State attributes below and to StateManager.GoToState; each must
        /// match exactly one state method.
        /// </summary>
        protected const int IntroStateIndex = 1;
        protected const int GraphicItemClickedStateIndex = 2;
        protected const int AnimationItemClickedStateIndex = 3;
        protected const int ReviewMoreWordsStateIndex = 4;
        protected const int ActivityOverStateIndex = 5;
        #endregion State Indexes
        
        #region ZIndexes
        private const int TabZindex = 20;
        private const int HighlightTabZindex = 25;
        private const int BackgroundMidZindex = 15;
        private const int BackgroundBottomZindex = 10;
        private const int BackgroundTopZindex = 30;
        private const int IconZ = 82;
        #endregion ZIndexes

        #region Constants
        /// <summary>
        /// A fifth counted click, not a fifth distinct item, moves to ReviewMoreWords, since
        /// pressing the same icon again is counted again; see CountItemsClicked.
        /// </summary>
        private const int NumItemsToClick = 5;
        private const int SpaceUnderPicture = 5;
        /// <summary>
        /// A tab with more than this many icons gets the smaller window graphics, a 10-pixel border
        /// and the three-row layout; at 10 or fewer it uses the full-sized windows.
        /// </summary>
        private const int MaxNumFullSizedIcons = 10;
        /// <summary>
        /// An Interaction number inside the Intro state, not a state index: tab presses jump to
        /// this step to rebuild and show the pressed tab.
        /// </summary>
        private const int TabPressedIndex = 4;
        /// <summary>
        /// Pixels subtracted from the window's width and height when fitting an icon image or
        /// animation inside it.
        /// </summary>
        private const int BorderSizeDefault = 20;
        #endregion Constants

        #region Private Fields
        
        private readonly MyWordBookDataProvider _dynamicDataProvider;
        private readonly MyWordBookDatasetData _dataSetInfo;
        private readonly List<MyWordBookCategory> _tabCategories;
        /// <summary>
        /// Tabs are built in the same order as _tabCategories, and DisplayTabs relies on that to
        /// read both lists with one index.
        /// </summary>
        private readonly List<Tab> _tabsList = new List<Tab>();
        /// <summary>
        /// Row lists hold the FrameRectangle of each displayed icon; they are disposed and refilled
        /// every time a tab is shown.
        /// </summary>
        private readonly List<ISprite> _tabSpritesFirstRow = new List<ISprite>();
        private readonly List<ISprite> _tabSpritesSecondRow = new List<ISprite>();
        private readonly List<ISprite> _tabSpritesThirdRow = new List<ISprite>();
        private MyWordBookCategory _selectedCategory; 
        private Tab _selectedTab;
        /// <summary>
        /// Set by an icon's press handler before the item-clicked states run; those states read its
        /// sprites and audio.
        /// </summary>
        private Icon _selectedIcon;
        /// <summary>
        /// Set once the activity timer ends; after that clicks stop counting, and an animation in
        /// progress hands over to ActivityOver when it finishes.
        /// </summary>
        private bool _activityOver;
        private IActivityTimer _activityTimer;
        /// <summary>
        /// Rewritten by SetupIcons for each shown tab and read again by AnimationItemClicked, so an
        /// animation is fitted with the same border as the still image it replaces.
        /// </summary>
        private int _borderSize = BorderSizeDefault;
        /// <summary>
        /// Category audio of the pressed tab, captured at TabPressedIndex and played at the final
        /// Intro step.
        /// </summary>
        private IAudio _tabAudioToPlay;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct7;
        private IAudio _instruct14;
        private IAudio _instruct15;
        private IAudio _instruct16;
        private IAudio _instruct17;
        private IAudio _backgroundMusic;
        private IGraphic _splashScreen;
        private IGraphic _backgroundBottom;
        private IGraphic _backgroundMiddle;
        private IGraphic _backgroundTop;
        /// <summary>
        /// Counts completed item clicks; it is compared for equality with NumItemsToClick, so
        /// ReviewMoreWords is entered once.
        /// </summary>
        private int _itemsClickedCount;
        /// <summary>
        /// Number of times Intro has passed TabPressedIndex, counting the first automatic display;
        /// the longer spoken introduction plays only when it is 1.
        /// </summary>
        private int _tabsShown;

        #endregion Private Fields

        #region Dependency Injection

        /// <summary>
        /// Reads the current dataset's record and the category list once, through a provider
        /// wrapped around the base class's DynamicDataProvider; both stay fixed for the activity's
        /// lifetime.
        /// </summary>
        public MyWordBook(ActivityDependencies dependencies) : base(dependencies) 
        {
            _dynamicDataProvider = new MyWordBookDataProvider(DynamicDataProvider);

            _dataSetInfo = _dynamicDataProvider.GetDatasetData(DataSet);

            _tabCategories = _dynamicDataProvider.GetCategories();
        }

        #endregion Dependency Injection

        #region Unit Test Fields

        /// <summary>
        /// Read-only views of private state for test subclasses; they return the live objects
        /// rather than copies.
        /// </summary>
        protected Tab Test_SelectedTab
        {
            get { return _selectedTab; }
        }

        protected List<Tab> Test_TabsList
        {
            get { return _tabsList; }
        }

        protected MyWordBookDataProvider Test_DynamicDataProvider
        {
            get { return _dynamicDataProvider; }
        }

        protected MyWordBookDatasetData Test_DataSetInfo
        {
            get { return _dataSetInfo; }
        }

        protected List<MyWordBookCategory> Test_TabCategories
        {
            get { return _tabCategories; }
        }

        protected bool test_activityOver
        {
            get { return _activityOver; }
        }

        protected int test_NumItemsToClick
        {
            get { return NumItemsToClick; }
        }

        protected int test_itemsClickedCount
        {
            get { return _itemsClickedCount; }
        }

        #endregion Unit Test Fields

        #region States

        [State(IntroStateIndex)]
        public void Intro()
        {
            // Steps run by Interaction number, and any other number repeats the current
            // interaction. Tab presses re-enter at step 4, so steps 0 to 3 are only reached at
            // startup, while steps 4 to 9 build and show the selected tab each time.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input stays off through the startup sequence until step 9 enables it.
                    DisableUserInput(true);
                    
                    // Initialize Graphics
                    _backgroundBottom = InitializeGraphic("bgbottom", null);
                    _backgroundMiddle = InitializeGraphic("bgmiddle", null);
                    _backgroundTop = InitializeGraphic("bgtop", null);
                    _splashScreen = InitializeGraphic("splashScreen", null);

                    // Initialize Audio
                    _instruct1 = InitializeAudio("Instruct1", AudioType.Voice);
                    _instruct2 = InitializeAudio("Instruct2", AudioType.Voice);
                    _instruct7 = InitializeAudio("Instruct7", AudioType.Voice);
                    _instruct14 = InitializeAudio("Instruct14", AudioType.Voice);
                    _instruct15 = InitializeAudio("Instruct15", AudioType.Effect);
                    _instruct16 = InitializeAudio("Instruct16", AudioType.Voice);
                    _instruct17 = InitializeAudio("Instruct17", AudioType.Voice);
                    _backgroundMusic = InitializeAudio("backgroundMusic", AudioType.BackgroundMusic);

                    // Tab graphics must exist here because step 2 grays them and loads their
                    // icons.
                    CreateTabs();
                    break;

                // Both the closing prompt (Instruct17) and the review prompt sequence ending in
                // Instruct14 flash the Let's Go button while they play.
                case 1:
                    
                    // Event Handler - Letsgo flash
                    _instruct14.Started += ClickLetsGoOnStarted;
                    _instruct14.Stopped += ClickLetsGoOnStopped;
                    _instruct17.Started += ClickLetsGoOnStarted;
                    _instruct17.Stopped += ClickLetsGoOnStopped;

                    _splashScreen.Location = new Point(0, 0);
                    _splashScreen.Visible = true;
                    // Instruct15 is loaded as an effect; the splash stays up while it plays, and
                    // step 3 hides it.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct15, false));
                    break;

                // Every tab is grayed first; GetIconsForCurrentDataset ungrays and enables only
                // tabs that receive at least one item, so categories absent from all datasets up
                // to the current one stay gray.
                case 2:
                    foreach (Tab tab in _tabsList)
                    {
                        tab.Image.Gray();
                    }
                    // The selected category, and in the next call the selected tab, both come from
                    // the first item's HighlightCategory, so the first display needs no tab press.
                    GetStartingCategory();
                    GetIconsForCurrentDataset(DataSet);
                    break;

                case 3:
                    // The timer's end event sets _activityOver and moves to ActivityOver, subject
                    // to the animation check in ActivityTimerEndedEvent.
                    _activityTimer = InitializeActivityTimer(60000, ActivityTimerEndedEvent);
                    _activityTimer.Start();
                    AudioManager.PlaySfx(_backgroundMusic, 1, true);

                    // The three background layers sit at y 0, 60 and 119, with the top layer drawn
                    // highest.
                    _backgroundBottom.Location = new Point(0, 0);
                    _backgroundMiddle.Location = new Point(0, 60);
                    _backgroundTop.Location = new Point(0, 119);

                    _backgroundBottom.ZIndex = BackgroundBottomZindex;
                    _backgroundMiddle.ZIndex = BackgroundMidZindex;
                    _backgroundTop.ZIndex = BackgroundTopZindex;

                    _backgroundBottom.Visible = true;
                    _backgroundMiddle.Visible = true;
                    _backgroundTop.Visible = true;
                    
                    _splashScreen.Visible = false;
                    break;

                // On the startup pass this step follows step 3, with _selectedTab already set by
                // GetIconsForCurrentDataset; a tab press jumps here after its handler has set
                // _selectedTab.
                case TabPressedIndex:
                    DisableUserInput(true);
                    _tabsShown++;
                    _tabAudioToPlay = _selectedTab.IAudio;
                    break;

                case 5:
                    // Steps 5 to 7 must run in this order: sprites are created, then arranged
                    // inside each icon's frame, then the frames are placed on screen and captions
                    // are centred using the arranged sizes.
                    GetIconsForSelectedTab();
                    break;

                case 6:
                    SetupIcons();
                    break;

                case 7:
                    DisplayTabs();
                    DisplayIconsForSelectedTab();
                    break;

                case 8:
                    // Only the first display plays the spoken introduction, and later tab presses
                    // skip it; either way Instruct7 becomes the instruction to repeat.
                    if (_tabsShown == 1)
                    {
                        StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_instruct2, _instruct1, _instruct7), false));
                    }

                    AudioManager.SetLastInstruction(_instruct7);
                    break;

                case 9:
                    // The tab's category audio is not waited for, so input is enabled while it
                    // plays.
                    AudioManager.Play(_tabAudioToPlay, false);
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Subscribed in Intro to Instruct14 and Instruct17; the stopped handler below ends the
        /// flashing.
        /// </summary>
        private void ClickLetsGoOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            NavBar.StartFlashing(NavBarButton.LetsGo);
        }

        private void ClickLetsGoOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            NavBar.StopFlashing(NavBarButton.LetsGo);
        }

        /// <summary>
        /// Handles a press on a still-image icon: it speaks the icon's sentence with input off,
        /// then clears the highlight and counts the click.
        /// </summary>
        [State(GraphicItemClickedStateIndex)]
        public void ItemClicked()
        {
            switch (StateManager.Interaction)
            {
                // Loaded on each press rather than when the tab is built; GetIconsForSelectedTab
                // disposes whatever is stored here when the tab is shown again.
                case 0:
                    _selectedIcon.Sentence1Audio = InitializeAudio(_selectedIcon.Sentence1AudioName, AudioType.Effect);
                    break;

                case 1:
                    DisableUserInput(true);
                    StateManager.WaitFor(AudioManager.Play(_selectedIcon.Sentence1Audio, false));
                    break;

                case 2:
                    _selectedIcon.FrameHighlight.Visible = false;
                    EnableUserInput(15000, false);
                    // Counting happens after input is re-enabled, and a fifth click switches to
                    // ReviewMoreWords from here.
                    CountItemsClicked();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        /// <summary>
        /// Stops counting once the activity is over. Example: the fifth counted click makes the
        /// count 5 and enters ReviewMoreWords, while a sixth makes 6 and does nothing more.
        /// </summary>
        private void CountItemsClicked()
        {
            if (_activityOver)
            {
                return;
            }

            _itemsClickedCount++;
            if (_itemsClickedCount == NumItemsToClick)
            {
                StateManager.GoToState(ReviewMoreWordsStateIndex);
            }
        }

        /// <summary>
        /// Handles a press on an animated icon: it swaps the still image for an animation and plays
        /// it once per sentence, then restores the image and counts the click.
        /// </summary>
        [State(AnimationItemClickedStateIndex)]
        public void AnimationItemClicked()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // A fresh animation is created for every press and disposed in step 4.
                    _selectedIcon.IAnimation = InitializeAnimation(_selectedIcon.Name, _selectedIcon.FrameRectangle);
                    _selectedIcon.Sentence1Audio = InitializeAudio(_selectedIcon.Sentence1AudioName, AudioType.Effect);
                    // A second sentence name of "n/a" leaves Sentence2Audio null.
                    _selectedIcon.Sentence2Audio = _selectedIcon.Sentence2AudioName == "n/a" ? null : InitializeAudio(_selectedIcon.Sentence2AudioName, AudioType.Effect);
                    // Drawn one level above the still image; with the image at 84 this gives 85.
                    _selectedIcon.IAnimation.ZIndex = _selectedIcon.Image.ZIndex + 1;
                    break;

                case 1:
                    // Set animation to same size and position as graphic
                    _selectedIcon.IAnimation.Resize(_selectedIcon.BackgroundGraphic.Width - _borderSize, _selectedIcon.BackgroundGraphic.Height - _borderSize, true, true);
                    // Fitted and placed the same way SetupIcons fits the still image, using the
                    // border size chosen for the current tab, so the animation takes the image's
                    // place.
                    _selectedIcon.IAnimation.CenterRegPoint(false, true);
                    _selectedIcon.IAnimation.Location = new Point(_selectedIcon.BackgroundGraphic.Width / 2, _selectedIcon.BackgroundGraphic.Width / 2);
                    // The still image is hidden while the animation plays and shown again in step
                    // 4.
                    _selectedIcon.Image.Visible = false;
                    break;

                case 2:
                    // Play the animation
                    StateManager.WaitFor(AudioManager.Play(_selectedIcon.Sentence1Audio, false));
                    // The sentence and the animation start together, and both are handed to
                    // WaitFor before the next step.
                    StateManager.WaitFor(_selectedIcon.IAnimation.Play());
                    break;

                case 3:
                    // Play the animation
                    StateManager.WaitFor(AudioManager.Play(_selectedIcon.Sentence2Audio, false));
                    // The animation plays again, this time with the second sentence.
                    StateManager.WaitFor(_selectedIcon.IAnimation.Play());
                    break;

                case 4:
                    _selectedIcon.FrameHighlight.Visible = false;
                    
                    // Get rid of animation
                    _selectedIcon.IAnimation.Dispose();
                    // Clearing the reference after disposal keeps the null-checked cleanup in
                    // GetIconsForSelectedTab from disposing it again.
                    _selectedIcon.IAnimation = null;
                    _selectedIcon.Image.Visible = true;
                    // If this click is the fifth, CountItemsClicked moves to ReviewMoreWords from
                    // this step.
                    CountItemsClicked();
                    break;

                case 5:
                    EnableUserInput(15000, false);
                    // ActivityTimerEndedEvent defers the move while this state is at step 5 or
                    // earlier, so the finished animation hands over here instead of being cut off.
                    if (_activityOver)
                    {
                        StateManager.GoToState(ActivityOverStateIndex);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Entered after the fifth counted click. It re-enables input and plays Instruct16 followed
        /// by Instruct14, which flashes and highlights Let's Go; the activity timer keeps running,
        /// so browsing continues until ActivityOver.
        /// </summary>
        [State(ReviewMoreWordsStateIndex)]
        public void ReviewMoreWords()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    EnableUserInput(15000, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instruct16, _instruct14), false));
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Entered when the timer ends. It stops and releases the timer, disables every icon and
        /// tab, hides the last icon highlight and plays the closing prompt.
        /// </summary>
        [State(ActivityOverStateIndex)]
        public void ActivityOver()
        {
            switch (StateManager.Interaction)
            {
                case 0:

                    _activityTimer.Stop();
                    _activityTimer.Dispose();
                    _activityTimer = null;
                
                    // If any icon pressed send 'em back to neutral state
                    foreach (Icon icon in _selectedTab.Icons)
                    {
                        // _selectedTab is set from Intro step 2 onward, so it is available here.
                        icon.Image.Disable();
                    }

                    // If any tab pressed send 'em back to neutral state
                    foreach (Tab tab in _tabsList)
                    {
                        tab.Image.Disable();
                    }

                    // unhighlight the frame of the previously selected icon
                    if (_selectedIcon != null)
                    {
                        // _selectedIcon stays null if no icon was ever pressed.
                        _selectedIcon.FrameHighlight.Visible = false;
                    }

                    EnableUserInput(15000, false);

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct17, false));
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false);
                    // Background music was started with PlaySfx in Intro step 3; this interrupts
                    // that channel.
                    AudioManager.InterruptSfxChannel();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion States

        #region Create Tabs, Icons

        /// <summary>
        /// Creates one Tab per category, loading the tab graphic, its highlight and the category
        /// audio from names built on the category name, each with an empty icon list to be filled
        /// from the datasets.
        /// </summary>
        private void CreateTabs()
        {            
            foreach (MyWordBookCategory category in _tabCategories)
            {
                _tabsList.Add(new Tab
                {
                    Category = category,
                    Image = InitializeGraphic(category.Name+"tab", null),
                    HighlightImage = InitializeGraphic(category.Name+"tabhighlight", null),
                    IAudio = InitializeAudio(category.Name, AudioType.Effect),
                    Icons = new List<Icon>()
                });
            }

            // Setup the event handlers
            foreach (Tab tab in _tabsList)
            {
                Tab tab1 = tab;
                // A press records the tab and its category and shows its highlight at once. It
                // then jumps back into Intro at TabPressedIndex to rebuild the icon area.
                tab.Image.Pressed += (sender, args) =>
                {
                    _selectedTab = tab1;
                    _selectedCategory = tab1.Category;
                    tab1.HighlightImage.Visible = true;
                    StateManager.GoToState(IntroStateIndex, TabPressedIndex);
                };
            }
        }

        #endregion Create Tabs, Icons
        
        #region GetIconsForCurrentDataset

        /// <summary>
        /// Collects icons cumulatively: every dataset from 1 through the given one adds its items
        /// to the tab named by each item's category, so a higher dataset shows all earlier words
        /// too. Example: with dataset 3, items from datasets 1, 2 and 3 are all added. Single
        /// throws unless exactly one tab has the item's category name. The dataset must be at least
        /// 1, because the final lookup reads the last dataset loaded.
        /// </summary>
        private void GetIconsForCurrentDataset(int dataset)
        {
            MyWordBookDatasetData currentDataSetInfo = null;
            for (int i = 1; i <= dataset; i++)
            {
                currentDataSetInfo = _dynamicDataProvider.GetDatasetData(i);
                foreach (MyWordBookData wordSet in currentDataSetInfo.MyWordBookDatas)
                {
                    // find the tab for this item
                    Tab myTab = _tabsList.Single(tab => tab.Category.Name == wordSet.Category);

                    // Enable the Tab
                    myTab.Image.Ungray();
                    // A tab becomes pressable only once it has an item.
                    myTab.Image.Enable();

                    // check whether this item is an animation
                    bool isAnimation = wordSet.IsAnimation;

                    // setup the icon
                    Tab myTab1 = _tabsList.Single(tab => tab.Category.Name == wordSet.Category);
                    // Icons here hold only names and text; their sprites and audio are created
                    // later, when the tab is shown.
                    myTab1.Icons.Add(new Icon
                                         {
                                             IsAnimation = isAnimation,
                                             Name = wordSet.IconName,
                                             DisplayTextString = wordSet.DisplayText,
                                             Sentence1AudioName = wordSet.SentenceAudio1,
                                             Sentence2AudioName = wordSet.SentenceAudio2
                                         });
                }
            }

            // The starting tab comes from the first item of the last dataset loaded, which is the
            // given one; First throws if no tab matches.
            _selectedTab = _tabsList.First(tab => tab.Category.Name == currentDataSetInfo.MyWordBookDatas[0].HighlightCategory);
        }

        #endregion GetIconsForCurrentDataset

        #region SetUpIcons

        /// <summary>
        /// Arranges each icon's sprites as children of its FrameRectangle, fits the image inside
        /// the window and attaches the press handler. It must run after GetIconsForSelectedTab has
        /// created the sprites, and the handlers land on those new images, so handlers from earlier
        /// displays of the tab are not reused.
        /// </summary>
        private void SetupIcons()
        {
            // Center animations, graphics; leave a little space for hi-light
            Point backgroundPoint = new Point(0,0);
            Point iconPoint = new Point(0,0);
            // The highlight is offset up and left so it surrounds the window: by 23 pixels for
            // full-sized windows and by 15 for the smaller ones.
            Point framePoint = new Point(-23,-23);

            // If in dataset 1, there are more icons with smaller starting area. So need to display smaller icons
            Point backgroundPointShortIcon = new Point(0,0);
            Point iconPointShortIcon = new Point(0,0);
            Point framePointShortIcon = new Point(-15,-15);

            Point backgroundPointToSet;
            Point iconPointToSet;
            Point framePointToSet;
            
            if (_selectedTab.Icons.Count > MaxNumFullSizedIcons)
            {
                backgroundPointToSet = backgroundPointShortIcon;
                iconPointToSet = iconPointShortIcon;
                framePointToSet = framePointShortIcon;
                // The smaller border is kept in the field so animations for this tab are fitted
                // the same way.
                _borderSize = 10;
            }
            else
            {
                // full sized icons
                _borderSize = BorderSizeDefault;
                backgroundPointToSet = backgroundPoint;
                iconPointToSet = iconPoint;
                framePointToSet = framePoint;
            }

            foreach (Icon icon in _selectedTab.Icons)
            {
                // size the frame rectangle sprite to the size of the icon and line up the highlight
                icon.FrameRectangle.Width = icon.BackgroundGraphic.Width;
                // Frame height leaves room for the highlight, the caption and a 5-pixel gap.
                // Example: a highlight of 200 and text of 24 give 229.
                icon.FrameRectangle.Height = icon.FrameHighlight.Height + icon.DisplayText.Height + SpaceUnderPicture;

                // set the background graphic to be a child of the frame rectangle
                icon.BackgroundGraphic.ChangeParentTo(icon.FrameRectangle, false);
                icon.BackgroundGraphic.Location = backgroundPointToSet;

                // move the frame icon to it's neutral position      
                icon.FrameGraphic.ChangeParentTo(icon.FrameRectangle, false);
                icon.FrameGraphic.Location = iconPointToSet;

                // set the frame highlight to be a child of the frame rectangle
                icon.FrameHighlight.ChangeParentTo(icon.FrameRectangle, false);
                icon.FrameHighlight.Location = framePointToSet;
                icon.FrameHighlight.Visible = false;

                // set the images to be a child of the frame rectangle
                icon.DisplayText.ChangeParentTo(icon.FrameRectangle, false);
                icon.DisplayText.Visible = true;
                icon.Image.Enable();
                icon.Image.ChangeParentTo(icon.FrameRectangle, false);

                // If first dataset, the icons will be smaller
                icon.Image.Resize(icon.BackgroundGraphic.Width - _borderSize, icon.BackgroundGraphic.Height - _borderSize, true, true);
                // Example: in a 160-pixel-wide window with the default border, the image is fitted
                // to 140 wide and, with its registration point centred, placed at (80, 80); both
                // coordinates use half the width.
                icon.Image.CenterRegPoint(false, true);
                
                // Set the image in the frame
                icon.Image.Location = new Point(icon.BackgroundGraphic.Width / 2, icon.BackgroundGraphic.Width / 2);

                // Setup the press handlers
                Icon icon1 = icon;
                // A press highlights the frame and blocks input until the item state finishes. It
                // also records the icon and picks the animation or still-image state from
                // IsAnimation.
                icon.Image.Pressed += (sender, args) =>
                {
                    icon1.FrameHighlight.Visible = true;
                    DisableUserInput(true);
                    _selectedIcon = icon1;
                    StateManager.GoToState(icon1.IsAnimation ? AnimationItemClickedStateIndex : GraphicItemClickedStateIndex);
                };
            }
        }

        #endregion SetUpIcons

        #region GetStartingCategory

        /// <summary>
        /// Reads the HighlightCategory of the current dataset's first item; First throws when no
        /// category carries that name.
        /// </summary>
        private void GetStartingCategory()
        {
            _selectedCategory = _tabCategories.First(myWordBookCategory => myWordBookCategory.Name == _dataSetInfo.MyWordBookDatas[0].HighlightCategory);
        }

        #endregion GetStartingCategory

        #region DisplayTabs

        private void DisplayTabs()
        {
            // The selected tab's row goes in front, and every other row is counted together and
            // drawn as one back row.
            int numFirstRowTabs = _tabCategories.Count(myWordBookCategory => myWordBookCategory.Row == _selectedCategory.Row);
            int numSecondRowTabs = _tabCategories.Count(myWordBookCategory => myWordBookCategory.Row != _selectedCategory.Row);
            int firstTabIndex = 0;
            int secondTabIndex = 0;

            for (int i = 0; i < _tabsList.Count; i++)
            {
                // Reads _tabCategories and _tabsList with the same index, which works because
                // CreateTabs built the tabs in category order.
                MyWordBookCategory myWordBookCategory = _tabCategories[i];
                // This assumes the tabs are given in order of rows...so the first row tabs will be before the second row tabs
                if (myWordBookCategory.Row == _selectedCategory.Row)
                {
                    // Each tab is 58 pixels wide and rows are centred on 800. Example: 5 tabs give
                    // (800 - 290) / 2 = 255, so tabs start at 255, 313, 371, 429 and 487.
                    int startingX = (800 - (58 * numFirstRowTabs))/2;
                    _tabsList[i].Image.Location = new Point(startingX + (firstTabIndex*58), 72); // measurements from coordinate file
                    _tabsList[i].HighlightImage.Location = new Point(startingX + (firstTabIndex * 58), 72); // measurements from coordinate file
                    _tabsList[i].Image.ZIndex = TabZindex;
                    firstTabIndex++;
                }
                else
                {
                    int startingX = (800 - (58 * numSecondRowTabs)) / 2;
                    _tabsList[i].Image.Location = new Point(startingX + (secondTabIndex * 58), 11); // measurements from coordinate file
                    _tabsList[i].HighlightImage.Location = new Point(startingX + (secondTabIndex * 58), 11); // measurements from coordinate file
                    // Back-row tabs are drawn at 10, below the front row's 20, and at y 11 instead
                    // of 72.
                    _tabsList[i].Image.ZIndex = 10;
                    secondTabIndex++;
                }
                _tabsList[i].Image.Visible = true;

                _tabsList[i].HighlightImage.ZIndex = HighlightTabZindex;
                // Only the selected category's highlight is shown; this hides the highlight of a
                // previously pressed tab.
                _tabsList[i].HighlightImage.Visible = _tabsList[i].Category.Name == _selectedCategory.Name;
            }
        }

        #endregion DisplayTabs

        #region Icons

        /// <summary>
        /// Releases any sprites and audio left from an earlier display of this same tab, then
        /// creates new ones for each icon. The null-conditional calls cover the first display, when
        /// these fields are still unset.
        /// </summary>
        private void GetIconsForSelectedTab()
        {
            // Clean up any previous icons
            foreach (Icon icon in _selectedTab.Icons)
            {
                icon.Image?.Dispose();
                icon.IAnimation?.Dispose();
                icon.FrameRectangle?.Dispose();
                icon.DisplayText?.Dispose();
                icon.BackgroundGraphic?.Dispose(); 
                icon.FrameGraphic?.Dispose();
                icon.FrameHighlight?.Dispose();
                icon.Sentence1Audio?.Dispose();
                icon.Sentence2Audio?.Dispose();
            }

            // Do this after removing all unused sprites so you don't take up memory with no reason for no reason
            foreach (Icon icon in _selectedTab.Icons)
            {
                // Every sprite is recreated here, which is why SetupIcons can attach press
                // handlers without stacking them on old images.
                icon.Image = InitializeGraphic(icon.Name, null);

                icon.FrameRectangle = InitializeRectangleSprite(null);

                icon.DisplayText = InitializeText(icon.DisplayTextString, null);

                // If in dataset with lots of small icons, then load the smaller icon window and if they are animations
                if (_selectedTab.Icons.Count > MaxNumFullSizedIcons)
                {
                    // The window set is chosen by the tab's icon count, and the highlight graphic
                    // by whether the item is an animation.
                    icon.BackgroundGraphic = InitializeGraphic("Icon_smallerwindow", null);
                    icon.FrameGraphic = InitializeGraphic("Icon_smallerwindow_frame", null);
                    icon.FrameHighlight = InitializeGraphic(icon.IsAnimation ? "Icon_smallerwindow_highlightanimation" : "Icon_smallerwindow_highlightgraphic", null);
                }
                else
                {
                    icon.BackgroundGraphic = InitializeGraphic("Icon_bgwindow", null);
                    icon.FrameGraphic = InitializeGraphic("Icon_bgwindow_frame", null);
                    icon.FrameHighlight = InitializeGraphic(icon.IsAnimation ? "Icon_bgwindow_highlightanimation" : "Icon_bgwindow_highlightgraphic", null);
                }
                
                // Layers inside each frame, lowest to highest: rectangle 82, window 83, image 84,
                // frame 85, highlight 86.
                icon.FrameRectangle.ZIndex = IconZ;
                icon.BackgroundGraphic.ZIndex = 83;
                icon.Image.ZIndex = 84;
                icon.FrameGraphic.ZIndex = 85;
                icon.FrameHighlight.ZIndex = 86;
                icon.FrameRectangle.Visible = true;
            }
        }

        /// <summary>
        /// Places the selected tab's icon frames in rows of up to five and centres each caption
        /// below its window. Previous row contents are disposed first, which releases the frame
        /// rectangles of the tab shown before.
        /// </summary>
        private void DisplayIconsForSelectedTab()
        {
            // Defaults for tabs of 10 or fewer icons: the first row starts at x 10 with spacing
            // 10.5, and the second row sits at y 345.
            int x = 10;
            int y =  345;
            double spaceHorizontal = 10.5;
            bool firstRow = true;
            bool secondRow = false;

            // Dispose of any existing sprite collections
            foreach (ISprite sprite in _tabSpritesFirstRow)
            {
                sprite.Dispose();
            }

            foreach (ISprite sprite in _tabSpritesSecondRow)
            {
                sprite.Dispose();
            }

            foreach (ISprite sprite in _tabSpritesThirdRow)
            {
                sprite.Dispose();
            }

            _tabSpritesFirstRow.Clear();
            _tabSpritesSecondRow.Clear();
            _tabSpritesThirdRow.Clear();

            // If first dataset, then smaller icon windows. need to position lower on first row
            if (_selectedTab.Icons.Count > MaxNumFullSizedIcons)
            {
                // Smaller windows move the second row up to y 284.
                y =  284;
            }


            // split the icons between the rows
            int count = _selectedTab.Icons.Count;
            // Chunks of five fill the first row, then the second, and every chunk after that goes
            // to the third. Example: 7 icons give 5 and 2, 12 give 5, 5 and 2, and 17 give 5, 5
            // and 7. More than 10 icons therefore always produces a third row, and 10 or fewer
            // never does.
            int iconIndex = 0;
            while (count > 0)
            {
                int num = (count < 5) ? count : 5;
                for (int i = iconIndex; i < iconIndex + num; i++)
                {
                    if (firstRow)
                    {
                        _tabSpritesFirstRow.Add(_selectedTab.Icons[i].FrameRectangle);
                    }
                    else if (secondRow)
                    {
                        _tabSpritesSecondRow.Add(_selectedTab.Icons[i].FrameRectangle);
                    }
                    else
                    {
                        _tabSpritesThirdRow.Add(_selectedTab.Icons[i].FrameRectangle);
                    }
                }

                iconIndex += num;
 
                if (firstRow)
                {
                    firstRow = false;
                    secondRow = true;
                }
                else if (secondRow)
                {
                    secondRow = false;
                }

                count -= num;
            }

            // Third row
            if (_tabSpritesThirdRow.Count > 0)
            {
                // With a third row present, which happens exactly when the smaller windows are
                // used, rows start at x 60 with spacing 60.
                spaceHorizontal = 60;
                x = 60;
            }
            
            // Space the second and third rows, but may need to change their y value
            _tabSpritesFirstRow.Space(new Point(x, 128), new Point(spaceHorizontal, 0));

            // Later rows start at the X the first row's first frame received, keeping their left
            // edges aligned. A row is read at index 0 only when the next row is non-empty, and the
            // fill order means the earlier row then has items too.
            if (_tabSpritesSecondRow.Count != 0)
            {
                _tabSpritesSecondRow.Space(new Point(_tabSpritesFirstRow[0].X, y), new Point(spaceHorizontal, 0));
            }

            if (_tabSpritesThirdRow.Count != 0)
            {
                // The third row sits at y 440.
                _tabSpritesThirdRow.Space(new Point(_tabSpritesSecondRow[0].X, 440), new Point(spaceHorizontal, 0));
            }

            // If third row, then make words smaller
            // Space icons
            if (_tabSpritesThirdRow.Count > 0)
            {
                // In the three-row layout only the IText children of each frame, the captions, are
                // set to font size 16.
                foreach (ISprite icon in _tabSpritesFirstRow.SelectMany(icon => icon.Children, (icon, child) => new { icon, child }).Where(a => a.child is IText).Select(a => a.child))
                {
                    ((IText)icon).FontSize = 16;
                }


                foreach (ISprite icon in _tabSpritesSecondRow.SelectMany(icon => icon.Children, (icon, child) => new { icon, child }).Where(a => a.child is IText).Select(a => a.child))                {
                    ((IText)icon).FontSize = 16;
                }


                foreach (ISprite icon in _tabSpritesThirdRow.SelectMany(icon => icon.Children, (icon, child) => new { icon, child }).Where(a => a.child is IText).Select(a => a.child))                {
                    ((IText)icon).FontSize = 16;
                }
            }

            // Set all text to be positioned centered-below the icon image
            foreach (Icon icon in _selectedTab.Icons)
            {
                // Centres the caption horizontally in its frame and places it 5 pixels below the
                // window, reading text width after any font change above. Example: a frame 160
                // wide, text 100 wide and a window 180 high give (30, 185).
                icon.DisplayText.Location = new Point((icon.FrameRectangle.Width - icon.DisplayText.Width) / 2, icon.BackgroundGraphic.Height + SpaceUnderPicture);
            }

        }

        #endregion Icons

        #region Custom Event Handlers

        /// <summary>
        /// Highlights Let's Go while the audio named Instruct14 plays, then passes the event on to
        /// the base handler.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if(e.AudioRecord.Name == "Instruct14")
            {
                NavBar.Highlight(NavBarButton.LetsGo);
            }
            base.AudioManager_AudioStarted(sender, e);
        }
        
        /// <summary>
        /// Removes that highlight when Instruct14 stops.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "Instruct14")
            {
                NavBar.Unhighlight(NavBarButton.LetsGo);
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        /// <summary>
        /// Runs when the timer started in Intro step 3 ends.
        /// </summary>
        public void ActivityTimerEndedEvent(object source, System.EventArgs e)
        {
            _activityOver = true;

            // An animation at interaction 5 or earlier is left to finish, because
            // AnimationItemClicked step 5 checks _activityOver and moves on itself. Past step 5
            // its default case only repeats, so the move happens here, and every other state moves
            // at once.
            if (StateManager.State != AnimationItemClickedStateIndex || StateManager.Interaction > 5)
            {
                StateManager.GoToState(ActivityOverStateIndex);
            }
        }
        #endregion Custom Event Handlers
    }
}
