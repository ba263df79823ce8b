/*
 * Runs the reward presentation at the end of an activity as a state machine. A caller passes
 * booster bits to DoRewardPresentation, which enters the RewardPresentation state, and
 * RewardScreenState then dispatches on the state manager's current interaction number. The
 * interactions download and place graphics and audio, can play a tutorial video, reveal the bits
 * one at a time, and let the student collect them. If no bit is collected for 3 seconds, all of
 * them are collected at once. They then animate the progress meter and offer the museum or Let's
 * Go. Handlers on the bits, timers, museum button and museum menu jump the machine with
 * GoToInteraction, and the counters they update are read by the dispatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Source.Framework.RewardScreen;
using Imagine.Activities.Framework;
using QuaviTix;
using QuaviTix.Extensions;
using QuaviTix.Tasks;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.UI;

namespace Imagine.Activities
{
    public partial class RewardScreen : IDisposable, IRewardScreen
    {
        /// <summary>
        /// Action names sent to analytics through ToString in SendRewardScreenAnalytics.
        /// </summary>
        private enum RewardScreenEventAction
        {
            EarnedRewardVisit,
            DidStudentChooseRewards
        }

        /// <summary>
        /// XPadding is the horizontal gap between bits in the single-grid layout. YPadding is the
        /// vertical gap between rows in both layouts of LayoutRewards.
        /// </summary>
        readonly int XPadding = 5;
        readonly int YPadding = 20;

        int _runningNewCount;

        /// <summary>
        /// Category string for the analytics events raised on Let's Go.
        /// </summary>
        private string _rewardScreenEventCategory = "RewardScreen";
        
        private IAudioFactory _audioFactory;
        private IVideo _tutorialVideo;

        private IGraphic _background;
        private IGraphic _meter;
        private IGraphic _meterFill;
        private IGraphic _meterFillLeftCap;
        private IGraphic _meterFillRightCap;
        private IGraphic _museumButton;
        private IGraphic _booster;
        private IGraphic _boosterBitPanel;
        private IGraphic _museumIcon;
        private IGraphic _antiMuseumButton;
        private IText _boosterBitValueText;
        private IRectangleSprite _boosterBitContainer;

        /// <summary>
        /// Supplied by DoRewardPresentation. Dispose disposes these bits, but only up to
        /// _boosterBitCount.
        /// </summary>
        private List<IBoosterBit> _boosterBits;
        /// <summary>
        /// Copied from _boosterBits.Count in the Start interaction, so it stays 0 until then. The
        /// reveal loop, layout, collection test and Dispose all read this rather than the list.
        /// </summary>
        private int _boosterBitCount;
        /// <summary>
        /// Index of the next bit to reveal. It is reset at VideoFinished and advanced only by
        /// BoosterBitAppeared, so DisplayBoosterBits waits for each bit's Appeared event before
        /// moving on.
        /// </summary>
        private int _boosterBitsAppearedIndex;
        /// <summary>
        /// Incremented once per Collected event in BoosterBitCollected and compared against
        /// _boosterBitCount.
        /// </summary>
        private int _boosterBitsCollected;

        private IAudio _letsLookAtYourBoosterBits;
        private IAudio _noMuseumTrip;
        private IAudio _earnedMuseumTrip;
        private IAudio _clickHereToVisitMuseum;
        private IAudio _clickLetsGo;
        private IAudio _collectYourBoosterBits;
        private IAudio _boosterBitCollection;
        private IAudio _boosterBitPurpleCollection;
        private IAudio _boosterBitForceCollection;
        private IAudio _boosterBitAppearance;

        private IAnalytics _analytics;
        private IStudentData _studentData;
        private IRewardInterceptor _rewardInterceptor;
        private IAudioManager _audioManager;
        private ILayoutManager _layoutManager;
        private INavBar _navBar;
        private ILogger _logger;
        private IMediaSet _mediaSet;

        private readonly IGraphicFactory _graphicFactory;
        private readonly IVideoFactory _videoFactory;
        private readonly IRectangleFactory _rectangleFactory;
        private readonly ITextFactory _textFactory;
        private readonly IActivityTimerFactory _timerFactory;
        
        private IActivityTimer _museumButtonScaleTimer;
        private IActivityTimer _updateMeterTimer;
        private IActivityTimer _forceCollectionTimer;
        private IStateManager _stateManager;
        private MuseumMenu _museumMenu;

        /// <summary>
        /// Width in pixels that UpdateMeterFill grows the fill toward, set by SetMeterFillTarget.
        /// </summary>
        private int _meterFillTarget;
        /// <summary>
        /// Set in the ForceCollection interaction and never cleared here. While it is set,
        /// BoosterBitCollected skips the per-bit collection sounds so only the force sound plays.
        /// </summary>
        private bool _forcedCollection;

        /// <summary>
        /// Becomes true at OfferToGoToMuseum, after the collection phase has finished.
        /// </summary>
        public bool RewardsPresented { get; private set; }

        /// <summary>
        /// Set by Initialize. End checks it because ShowMuseumMenu enters at End without Initialize
        /// having run, and _background would then be null.
        /// </summary>
        private bool _initialized;
        private ITimeOutManager _timeOutManager;

        /// <summary>
        /// Uses &gt;= so a presentation with zero bits counts as fully collected from the start.
        /// </summary>
        private bool _allBitsCollected
        {
            get { return _boosterBitsCollected >= _boosterBitCount; }
        }

        public RewardScreen(
            IRectangleFactory rectangleFactory,
            IGraphicFactory graphicFactory,
            IAudioFactory audioFactory,
            IVideoFactory videoFactory,
            ITextFactory textFactory,
            IActivityTimerFactory timerFactory,
            IAudioManager audioManager,
            ILayoutManager layoutManager,
            IAnalytics analytics,
            IStudentData studentData,
            IRewardInterceptor rewardInterceptor,
            INavBar navBar,
            ILogger logger,
            IStateManager stateManager,
            IMediaSetFactory mediaSetFactory,
            ITimeOutManager timeOutManager,
            MuseumMenu  menu)
        {
            // The lookup completes later and _mediaSet stays null until the continuation stores
            // its result. Every Create call in InitializeGraphics and InitializeAudio reads
            // _mediaSet.
            mediaSetFactory.LookupMedia("RewardScreen")
                .ContinueWith(x => SetMediaSet(x.Result), TaskContinuationOptions.ExecuteSynchronously);

            _graphicFactory = graphicFactory;
            _rectangleFactory = rectangleFactory;
            _audioFactory = audioFactory;
            _videoFactory = videoFactory;
            _textFactory = textFactory;
            _timerFactory = timerFactory;
            _audioManager = audioManager;
            _layoutManager = layoutManager;
            _navBar = navBar;
            _logger = logger;
            _analytics = analytics;
            _studentData = studentData;
            _rewardInterceptor = rewardInterceptor;
            _stateManager = stateManager;
            _timeOutManager = timeOutManager;
            _museumMenu = menu;

            // Stays subscribed for the object's lifetime, so analytics are sent on each
            // LetsGoButtonPressed event.
            _navBar.LetsGoButtonPressed += SendRewardScreenAnalytics;
            _museumMenu.SelectionMade += MuseumExhibitSelected;
        }

        private void SetMediaSet(IMediaSet mediaSet)
        {
            _mediaSet = mediaSet;
        }

        #region Stack
        /// <summary>
        /// Called for the current interaction. Each case starts work and hands its wait to WaitFor,
        /// jumps with GoToInteraction, or polls by calling RepeatInteraction.
        /// </summary>
        public void RewardScreenState()
        {
            switch (_stateManager.Interaction)
            {
                case (int)States.Initialize:
                    Initialize();
                    break;
                case (int)States.SetupGraphics:
                    SetupGraphics();
                    SetupAudio();
                    break;
                case (int)States.Start:
                    _logger.Debug("Starting Reward Presentation");
                    ClaimTheNavBar();
                    _logger.Debug("Interrupting all audio");
                    _audioManager.InterruptAllAudio();
                    // The count is fixed here from the list passed to DoRewardPresentation.
                    _boosterBitCount = _boosterBits.Count;
                    _background.Visible = true;

                    // A video exists only when InitializeGraphics found the tutorial unfinished
                    // and rewards active. The finished flag is saved as soon as playback starts,
                    // so the next InitializeGraphics will not create the video even if this
                    // playback is cut short.
                    if (_tutorialVideo != null)
                    {
                        _tutorialVideo.Location = Point.Origin;
                        _stateManager.WaitFor(_tutorialVideo.Play());

                        _studentData.RewardSystemTutorialFinished = true;
                        _studentData.SaveChanges();
                    }
                    break;
                case (int)States.VideoFinished:
                    if (_tutorialVideo != null)
                    {
                        // This cleanup runs whether or not a video played. The later steps of this
                        // case always run.
                        _tutorialVideo.Location = new Point(-1000, -1000);
                        _tutorialVideo.Dispose();
                    }

                    // The bits are laid out only now, after any video, and LayoutRewards also
                    // hooks the Appeared and Collected handlers that the following states depend
                    // on.
                    SetBoosterBitTextReadout();
                    LayoutRewards();
                    _stateManager.WaitFor(_audioManager.Play(_letsLookAtYourBoosterBits));
                    _boosterBitsAppearedIndex = 0;
                    break;
                case (int)States.DisplayBoosterBits:
                    // Polls until every bit has appeared. Each pass calls Appear on the current
                    // bit if it is still hidden, then repeats. The index moves only in
                    // BoosterBitAppeared. With zero bits the condition is true at once and
                    // collection starts immediately.
                    if (_boosterBitsAppearedIndex >= _boosterBitCount)
                    {
                        CollectBoosterBits();

                        // Flash is called on every bit at the moment collection is enabled.
                        foreach (var boosterBit in _boosterBits)
                        {
                            boosterBit.Flash();
                        }
                    }
                    else
                    {
                        if (!_boosterBits[_boosterBitsAppearedIndex].Sprite.ElementVisible)
                        {
                            _logger.Debug("Adding BoosterBit");
                            _boosterBits[_boosterBitsAppearedIndex].Appear();
                        }

                        _stateManager.RepeatInteraction();
                    }
                    break;
                case (int)States.FlashBoosterBits:
                    _stateManager.WaitFor(_audioManager.Play(_collectYourBoosterBits));
                    break;
                case (int)States.CollectBoosterBits:
                    // Input is enabled only here, after the collect instruction has finished.
                    UserInput.Enable();
                    // If nothing is collected within 3000 ms, the timer jumps to ForceCollection.
                    StartForceCollectionTimer();
                    break;
                // Reached from BoosterBitCollected after each collection. While bits remain
                // nothing happens here, and the next collection or the force timer moves the
                // machine on.
                case (int)States.RewardCoinCollected:
                    _logger.Debug("Collect Reward Coin");

                    if (_allBitsCollected)
                    {
                        _stateManager.GoToInteraction((int)States.DelayBeforeShowMuseumOffer);
                    }
                    break;
                case (int)States.DelayBeforeShowMuseumOffer:
                    // Pauses 750 ms after the last bit before the museum offer.
                    _stateManager.WaitFor(new TimerWaitEvent(_timerFactory, 750));
                    break;
                case (int)States.ReturnToMuseumOffer:
                    // Jumps straight to the offer so that ForceCollection and
                    // AssertForcedCollection, numbered 30 and 31 and lying between, are skipped.
                    _stateManager.GoToInteraction((int)States.OfferToGoToMuseum);
                    break;
                // Entered when the 3-second timer fires. The timer is disposed, the force sound is
                // awaited, and Collect is called on every bit.
                case (int)States.ForceCollection:
                    _forcedCollection = true;
                    _logger.Debug("Collect all coins");
                    _forceCollectionTimer?.Dispose();
                    _stateManager.WaitFor(_audioManager.Play(_boosterBitForceCollection));
                    foreach (var boosterBit in _boosterBits)
                    {
                        boosterBit.Collect();
                    }
                    break;
                // Polls until _boosterBitsCollected reaches the count, then moves to the offer.
                case (int)States.AssertForcedCollection:
                    if (_allBitsCollected)
                    {
                        _stateManager.GoToInteraction((int)States.OfferToGoToMuseum);
                    }
                    else
                    {
                        _stateManager.RepeatInteraction();
                    }
                    break;
                case (int)States.OfferToGoToMuseum:
                    RewardsPresented = true;

                    // The museum button and its audio need both an earned visit and rewards active
                    // for this user. Otherwise this case only records that rewards were presented.
                    if (_studentData.EarnedRewardVisit && _rewardInterceptor.RewardsActiveForThisUser())
                    {
                        EnableMuseumButton();
                        _stateManager.WaitFor(_audioManager.Play(_earnedMuseumTrip));
                    }
                    break;
                case (int)States.ClickGoToMuseumOrLetsGo:
                    AudioSequence seqs;

                    // Under the same condition, the museum prompt plays before the Let's Go
                    // prompt. The Started and Stopped handlers from SetupAudio flash the museum
                    // button and the Let's Go button while each clip plays.
                    if (_studentData.EarnedRewardVisit && _rewardInterceptor.RewardsActiveForThisUser())
                    {
                        seqs = new AudioSequence(_clickHereToVisitMuseum, _clickLetsGo);
                    }
                    else
                    {
                        seqs = new AudioSequence(_clickLetsGo);
                    }
                    _stateManager.WaitFor(_audioManager.PlayInstruction(seqs));
                    break;
                case (int)States.AssertFlashLetsGo:
                    _navBar.EnableButton(NavBarButton.LetsGo);
                    // Starts a 15000 ms timeout once Let's Go is enabled.
                    _timeOutManager.Start(15000);
                    break;
                case (int)States.End:
                    UserInput.Disable();
                    // Without Initialize, _background was never created, so it is touched only
                    // when _initialized is set.
                    if (_initialized)
                    {
                        _background.Visible = false;
                    }
                    Dispose();
                    // The museum menu's audio and graphics are prepared here so the Menu
                    // interaction can show it.
                    _museumMenu.InitializeAudio();
                    _museumMenu.InitializeGraphics();
                    break;
                case (int)States.Menu:
                    _museumMenu.Show();
                    UserInput.Enable();
                    _timeOutManager.Start(15000);
                    break;
                // Interaction numbers with no case, such as the gaps in States, repeat themselves,
                // so the machine idles there until a handler jumps with GoToInteraction.
                default:
                    _stateManager.RepeatInteraction();
                    break;
                    
            }
        }
        #endregion

        #region States
        /// <summary>
        /// Layout videos are disposed before this screen starts its own downloads.
        /// </summary>
        private void Initialize()
        {
            _initialized = true;
            _layoutManager.DisposeVideos();

            InitializeGraphics();
            InitializeAudio();
        }

        /// <summary>
        /// The reward screen takes the nav bar over from the activity: every button is switched
        /// off, and Let's Go is enabled again in AssertFlashLetsGo.
        /// </summary>
        private void ClaimTheNavBar()
        {
            foreach (NavBarButton navBarButton in Enum.GetValues(typeof(NavBarButton)))
            {
                _navBar.DisableButton(navBarButton);
            }
        }

        private void MuseumExhibitSelected(object sender, RewardSelectionEventArgs e)
        {
            _rewardInterceptor.StudentChoseToVisitRewards(e.Selection);
            _navBar.LetsGoPressed();
        }
        #endregion
        
        /// <summary>
        /// Builds the sprite tree and waits on each download. The meter, panel, booster and bit
        /// container hang from the background. The fill, caps, icon, value text and museum buttons
        /// hang from the meter, so their locations are relative to it.
        /// </summary>
        private void InitializeGraphics()
        {
            _background = _graphicFactory.Create(_mediaSet, "RewardBG");                                       
            _stateManager.WaitFor(_background.Download());
            
            _meter = _graphicFactory.Create(_mediaSet, "BoosterBitMeter", _background);
            _stateManager.WaitFor(_meter.Download());
            
            _meterFill = _graphicFactory.Create(_mediaSet, "BoosterBitMeterFill", _meter);
            _stateManager.WaitFor(_meterFill.Download());
            
            _meterFillLeftCap = _graphicFactory.Create(_mediaSet, "BoosterBitMeterFillLeftCap", _meter);
            _stateManager.WaitFor(_meterFillLeftCap.Download());

            _meterFillRightCap = _graphicFactory.Create(_mediaSet, "BoosterBitMeterFillRightCap", _meter);
            _stateManager.WaitFor(_meterFillRightCap.Download());

            _museumIcon = _graphicFactory.Create(_mediaSet, "MuseumIcon", _meter);
            _stateManager.WaitFor(_museumIcon.Download());
            
            _boosterBitValueText = _textFactory.Create(string.Empty, _meter);

            _boosterBitPanel = _graphicFactory.Create(_mediaSet, "BoosterBitPanel", _background);
            _stateManager.WaitFor(_boosterBitPanel.Download());
            
            _booster = _graphicFactory.Create(_mediaSet, "Booster", _background);
            _stateManager.WaitFor(_booster.Download());
            
            // The RewardFullColor graphic is created only when rewards are inactive for this user,
            // and SetupGraphics shows it only if it exists.
            if (!_rewardInterceptor.RewardsActiveForThisUser())
            {
                _antiMuseumButton = _graphicFactory.Create(_mediaSet, "RewardFullColor", _meter);
                _stateManager.WaitFor(_antiMuseumButton.Download());
            }
            
            _museumButton = _graphicFactory.Create(_mediaSet, "NavBar_GoToMuseumRewards", _meter);
            _stateManager.WaitFor(_museumButton.Download());

            // The bits are reparented into this 330 by 110 rectangle by LayoutRewards, which uses
            // its width to choose a layout.
            _boosterBitContainer = _rectangleFactory.Create(new Rect(317, 291, 330, 110), _background);
            
            if (!_studentData.RewardSystemTutorialFinished && _rewardInterceptor.RewardsActiveForThisUser())
            {
                // The tutorial video is created only for a user with rewards active who has not
                // finished the tutorial.
                _tutorialVideo = _videoFactory.Create(_audioManager, _mediaSet, "RewardSystemTutorial", _background);
                _stateManager.WaitFor(_tutorialVideo.Download());
            }

            // The museum menu is drawn as a child of the reward background.
            _museumMenu.Parent = _background;
        }

        /// <summary>
        /// Places every sprite relative to its parent and wires the press handlers. It must run
        /// after InitializeGraphics, since it reads the fill's NaturalWidth and dereferences every
        /// graphic.
        /// </summary>
        private void SetupGraphics()
        {
            _background.Location = Point.Origin;
            _background.ZIndex = 1000;
            _background.Resize(800, 600);

            _meter.Location = new Point(210, 225);
            
            _meterFill.Location = new Point(154, 40);
            // The fill starts empty so the SetMeterFillTarget call below cannot report a backwards
            // move.
            _meterFill.Width = 0;
            
            _meterFillLeftCap.Location = new Point(147, 40);

            // The fill snaps to the current progress without animation, so the later animation
            // shows only what this presentation adds.
            SetMeterFillTarget();
            AdjustMeterFill(_meterFillTarget);
            
            _museumIcon.Resize(.69, true);
            _museumIcon.Location = new Point(342, 40);

            _boosterBitValueText.Visible = true;
            _boosterBitValueText.Width = 200;
            _boosterBitValueText.TextAlignment = TextAlignment.Center;
            _boosterBitValueText.SetColor(new Color(246, 199, 17));
            SetBoosterBitTextReadout();

            _boosterBitPanel.Location = new Point(117, 172);
            
            _booster.Location = new Point(4, 176);
            _booster.Resize(1.05, true);
            _booster.Rotate(-10, true, Axis.X);
            
            if (_antiMuseumButton != null)
            {
                _antiMuseumButton.Visible = true;
                _antiMuseumButton.Location = new Point(324, 21);
                _antiMuseumButton.Resize(80, 80);
            }

            _museumButton.Location = new Point(299, -1);

            // The button is centred on its registration point, shrunk to 5% of natural size over
            // 10 ms, and hidden until EnableMuseumButton or the museum audio prompt shows it.
            _museumButton.CenterRegPoint(true, true, false);
            Resize(_museumButton, .05f, 10);

            _museumButton.Visible = false;
            // A press hides the button, cuts any playing audio and jumps to End, which prepares
            // the museum menu.
            _museumButton.PressEnded += (s, e) =>
            {
                _museumButton.Visible = false;
                _audioManager.InterruptAllAudio();
                _stateManager.GoToInteraction((int)States.End);
            };

            _navBar.LetsGoButtonPressed += (sender, args) =>
            {
                _audioManager.InterruptAllAudio();
            };
            
            _background.SetLayer(SpriteConstants.UILayer);
            // Stays hidden until the Start interaction makes it visible.
            _background.Visible = false;
        }

        /// <summary>
        /// Downloads every clip and waits on each one. Instruction clips are the spoken prompts,
        /// and Sound clips are effects played without waiting.
        /// </summary>
        private void InitializeAudio()
        {
            _letsLookAtYourBoosterBits = _audioFactory.Create(_mediaSet, "LetsLookAtYourBoosterBits", AudioType.Instruction);
            _stateManager.WaitFor(_letsLookAtYourBoosterBits.Download());

            _earnedMuseumTrip = _audioFactory.Create(_mediaSet, "EarnedMuseumTrip", AudioType.Instruction);
            _stateManager.WaitFor(_earnedMuseumTrip.Download());

            _clickHereToVisitMuseum = _audioFactory.Create(_mediaSet, "ClickHereForMuseum", AudioType.Instruction);
            _stateManager.WaitFor(_clickHereToVisitMuseum.Download());
            
            _collectYourBoosterBits = _audioFactory.Create(_mediaSet, "CollectYourBoosterBits", AudioType.Instruction);
            _stateManager.WaitFor(_collectYourBoosterBits.Download());

            _clickLetsGo = _audioFactory.Create(_mediaSet, "BoosterClickLetsGo", AudioType.Instruction);
            _stateManager.WaitFor(_clickLetsGo.Download());

            _boosterBitAppearance = _audioFactory.Create(_mediaSet, "BoosterBitAppearance", AudioType.Sound);
            _stateManager.WaitFor(_boosterBitAppearance.Download());
            
            _boosterBitCollection = _audioFactory.Create(_mediaSet, "BoosterBitCollection", AudioType.Sound);
            _stateManager.WaitFor(_boosterBitCollection.Download());

            _boosterBitPurpleCollection = _audioFactory.Create(_mediaSet, "BoosterBitPurpleCollection", AudioType.Sound);
            _stateManager.WaitFor(_boosterBitPurpleCollection.Download());

            _boosterBitForceCollection = _audioFactory.Create(_mediaSet, "BoosterBitForcedCollection", AudioType.Sound);
            _stateManager.WaitFor(_boosterBitForceCollection.Download());
        }

        /// <summary>
        /// Ties visuals to audio. The museum button flashes while its prompt plays, and the nav bar
        /// is shown with Let's Go flashing while the Let's Go prompt plays.
        /// </summary>
        private void SetupAudio()
        {
            _clickHereToVisitMuseum.Stopped += (s, e) => _museumButton.StopFlashing();
            _clickHereToVisitMuseum.Started += (s, e) =>
            {
                _museumButton.Visible = true;
                _museumButton.StartFlashing();
            };

            _clickLetsGo.Started += (s, e) =>
            {
                _navBar.Show();
                _navBar.StartFlashing(NavBarButton.LetsGo);
            };
            
            _clickLetsGo.Stopped += (s, e) => _navBar.StopFlashing(NavBarButton.LetsGo);
        }

        /// <summary>
        /// Interaction numbers used by RewardScreenState. The gaps are deliberate targets of
        /// GoToInteraction. RewardPresentation is the state value, and the rest are interactions
        /// within it.
        /// </summary>
        private enum States
        {
            RewardPresentation = -9999,
            Initialize = 0,
            SetupGraphics = 1,
            Start = 2,
            VideoFinished = 3,
            DisplayBoosterBits = 4,
            FlashBoosterBits = 5,
            CollectBoosterBits = 6,
            RewardCoinCollected = 20,
            DelayBeforeShowMuseumOffer = 25,
            ReturnToMuseumOffer = 26,
            ForceCollection = 30,
            AssertForcedCollection = 31,
            OfferToGoToMuseum = 40,
            ClickGoToMuseumOrLetsGo = 41,
            AssertFlashLetsGo = 42,
            End = 100,
            Menu = 101
        }
        
        /// <summary>
        /// Ignored entirely, with the bits not stored, while the state manager's state equals
        /// Initialize (0).
        /// </summary>
        public void DoRewardPresentation(List<IBoosterBit> boosterBits)
        {
            if (_stateManager.State != (int)States.Initialize)
            {
                _boosterBits = boosterBits;
                _stateManager.GoToState((int)States.RewardPresentation);
            }
        }

        /// <summary>
        /// Opens the museum menu without a reward presentation: the reward state is entered at End,
        /// which prepares the menu, and Menu then shows it, as after a press of the museum button.
        /// </summary>
        public void ShowMuseumMenu()
        {
            _stateManager.GoToState((int)States.RewardPresentation, (int)States.End);
        }

        /// <summary>
        /// Restarted after each collection. The previous timer is disposed first, so only one 3000
        /// ms countdown is ever pending.
        /// </summary>
        private void StartForceCollectionTimer()
        {
            _logger.Debug("Starting ");

            _forceCollectionTimer?.Dispose();

            _forceCollectionTimer = _timerFactory.Create(3000, ForceCollection);
            _forceCollectionTimer.Start();
        }
        
        private void ForceCollection(object sender, ActivityTimerEventArgs e)
        {
            _stateManager.GoToInteraction((int)States.ForceCollection);
        }

        /// <summary>
        /// Hooked in LayoutRewards. Advancing the index lets the DisplayBoosterBits poll reveal the
        /// next bit, and the appearance sound is not awaited.
        /// </summary>
        private void BoosterBitAppeared(object sender, EventArgs e)
        {
            _boosterBitsAppearedIndex++;
            _audioManager.Play(_boosterBitAppearance);
            _logger.Debug("Next BoosterBit");
        }

        /// <summary>
        /// The meter slides up to y 128 over 750 ms and collection is enabled on every bit. A
        /// repeating 50 ms timer then animates the fill toward _meterFillTarget.
        /// </summary>
        private void CollectBoosterBits()
        {
            _meter.MoveTo(new Point(210, 128), 750);

            foreach (var boosterBit in _boosterBits)
            {
                boosterBit.EnableCollection();
            }

            _updateMeterTimer = _timerFactory.Create(50, UpdateMeterFill, repeats: true);
            _updateMeterTimer.Start();
        }

        /// <summary>
        /// Handles a single collected bit. Its value is added to the student's total, the readout
        /// and meter target are refreshed, and the counter is bumped. The force timer is restarted,
        /// and disposed if this was the last bit. The handler then jumps to RewardCoinCollected,
        /// which decides whether to move to the museum offer.
        /// </summary>
        private void BoosterBitCollected(object sender, BoosterBitCollectedEventArgs e)
        {
            _studentData.AddNewBoosterBits(e.BoosterBit.Value);

            if (!_forcedCollection)
            {
                if (e.BoosterBit.CollectionColor == BoosterBitColor.Purple)
                {
                    _audioManager.Play(_boosterBitPurpleCollection);
                }
                else
                {
                    _audioManager.Play(_boosterBitCollection);
                }
            }

            SetBoosterBitTextReadout();
            SetMeterFillTarget();

            _boosterBitsCollected++;
            StartForceCollectionTimer();
            
            // After the final bit the countdown just restarted is cancelled, so ForceCollection
            // cannot fire.
            if (_allBitsCollected && _forceCollectionTimer != null)
            {
                _forceCollectionTimer.Dispose();
            }

            _stateManager.GoToInteraction((int) States.RewardCoinCollected);
        }

        /// <summary>
        /// Totals above 9999, five digits or more, use font size 37 at y 36 instead of 45 at y 30.
        /// </summary>
        private void SetBoosterBitTextReadout()
        {
            _logger.Debug("setting booster bit text readout");
            if (_studentData.BoosterBits > 9999)
            {
                _boosterBitValueText.Location = new Point(-70, 36);
                _boosterBitValueText.FontSize = 37;
            }
            else
            {
                _boosterBitValueText.Location = new Point(-70, 30);
                _boosterBitValueText.FontSize = 45;
            }
            
            // Concatenating with the empty string turns the number into text.
            _boosterBitValueText.SetText(string.Empty + _studentData.BoosterBits);
        }

        /// <summary>
        /// Sets the target fill width as a share of the fill's natural width, capped at 95%. With
        /// NaturalWidth 200 and a completion value of 0.5, the score is (int)(200*0.5*0.95)+1 = 96.
        /// A value of 1.2 gives 229, and 229/200 exceeds 0.95, so the target is capped at
        /// (int)(200*0.95)+1 = 191.
        /// </summary>
        private void SetMeterFillTarget()
        {
            // The method does nothing until the fill graphic has a natural width.
            if (_meterFill.NaturalWidth == 0)
            {
                return;
            }

            float ratio = .95f;

            var currentScore = (int)(_meterFill.NaturalWidth * _studentData.PercentageOfMuseumVisitCompleted * ratio) + 1;
            // A score below the current width is logged as an error and the target is left
            // unchanged.
            if (currentScore < _meterFill.Width)
            {
                _logger.Error("The booster bit meter was told to go backwards.");
            }
            else if ((currentScore / _meterFill.NaturalWidth) > ratio)
            {
                _meterFillTarget = (int)(_meterFill.NaturalWidth * ratio) + 1;
            }
            else
            {
                _meterFillTarget = currentScore;
            }
        }

        /// <summary>
        /// Runs every 50 ms and grows the fill by at most 2 pixels per tick. For example, width 90
        /// and target 96 reach the target in three ticks: 92, 94, 96.
        /// </summary>
        private void UpdateMeterFill(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            if (_meterFill.Width < _meterFillTarget)
            {
                var newFill = Math.Min((int)(_meterFillTarget - _meterFill.Width), 2);
                AdjustMeterFill(_meterFill.Width + newFill);
            }

            // While bits remain, the timer keeps ticking even at the target, because later
            // collections raise the target again.
            if (_allBitsCollected && _meterFill.Width >= _meterFillTarget)
            {
                _updateMeterTimer.Dispose();
            }
        }

        private void AdjustMeterFill(double newFillWidth)
        {
            _meterFill.Width = newFillWidth;
            // The right cap sits at the fill's last pixel. With the fill at x 154 and width 0, the
            // cap is at x 153.
            _meterFillRightCap.Location = new Point(_meterFill.Location.X + _meterFill.Width - 1, _meterFill.Location.Y);
        }

        /// <summary>
        /// Swaps the museum icon for the museum button and moves the button out of the meter to the
        /// top level. It gives the button a z-index above the background and panel, then grows it
        /// to 95% of natural size over 180 ms.
        /// </summary>
        private void EnableMuseumButton()
        {
            _museumIcon.Visible = false;
            _museumButton.Visible = true;
            _museumButton.ChangeParentTo(null, false);
            _museumButton.ZIndex = _background.ZIndex + _boosterBitPanel.ZIndex + 50;
            Resize(_museumButton, .95f, 180);

            _museumButtonScaleTimer = _timerFactory.Create(180, ScaleDownMuseumButton);
            _museumButtonScaleTimer.Start();
        }

        /// <summary>
        /// Fires once after 180 ms. It asks for 62% of natural size over 200 ms with a 180 ms
        /// delay, and only then lets the button be pressed.
        /// </summary>
        private void ScaleDownMuseumButton(object sender, ActivityTimerEventArgs e)
        {
            _museumButtonScaleTimer.Dispose();
            Resize(_museumButton, .62f, 200, 180);
            _museumButton.Enable();
        }

        /// <summary>
        /// Hooks both handlers onto each bit, moves each bit's sprite into the container, and
        /// arranges the sprites. Finally it calls PrepForDisplay on each bit, after the positions
        /// are set.
        /// </summary>
        private void LayoutRewards()
        {
            _logger.Debug("laying out rewards");
            double width = 0;
            double height = 0;
            var sprites = new List<ISprite>();

            foreach (var boosterBit in _boosterBits)
            {
                boosterBit.Appeared += BoosterBitAppeared;
                boosterBit.Collected += BoosterBitCollected;

                var sprite = boosterBit.Sprite;
                sprite.ChangeParentTo(_boosterBitContainer, false);
                sprites.Add(sprite);

                // The size of the last sprite stands for all sprites. With an empty list both stay
                // 0.
                width = sprite.Width;
                height = sprite.Height;
            }

            int count = _boosterBitCount;

            // Two rows are used when the bits are wider than two container widths (660). For
            // example, five bits 150 wide need 750, so the first (5+1)/2 = 3 go on the top row and
            // the other 2 go below it, both spread from x 0 to 270.
            if (count * width > _boosterBitContainer.Width * 2)
            {
                sprites.Take((count + 1) / 2)
                       .ToList()
                       .EvenlyDistribute(Point.Origin, new Point(270, 0));

                sprites.Skip((count + 1) / 2)
                       .ToList()
                       .EvenlyDistribute(new Point(0, YPadding + height), new Point(270, YPadding + height));
            }
            else
            {
                // Otherwise the value passed to ExplicitGrid as rowCount is how many widths plus
                // padding fit in 330. For example, 60-wide bits give (int)(330/65) = 5.
                int rowCount = (int) (_boosterBitContainer.Width / (width + XPadding));
                sprites.ExplicitGrid(Point.Origin, new Point(XPadding, YPadding), rowCount);
            }

            foreach (var boosterBit in _boosterBits)
            {
                boosterBit.PrepForDisplay();
            }
        }

        /// <summary>
        /// Sends one event when no reward visit was earned. When a visit was earned, it sends two:
        /// one with that answer and one saying whether the student chose rewards.
        /// </summary>
        private void SendRewardScreenAnalytics(object sender, LetsGoButtonPressedEventArgs letsGoButtonPressedEventArgs)
        {
            if (_studentData.EarnedRewardVisit)
            {
                _analytics.Event(_rewardScreenEventCategory, RewardScreenEventAction.EarnedRewardVisit.ToString(), 
                    "yes", 0, true);
                _analytics.Event(_rewardScreenEventCategory, RewardScreenEventAction.DidStudentChooseRewards.ToString(), 
                    _rewardInterceptor.DidStudentChooseRewards ? "yes" : "no", 0, true);
            }
            else
            {
                _analytics.Event(_rewardScreenEventCategory, RewardScreenEventAction.EarnedRewardVisit.ToString(), 
                    "no", 0, true);
            }
        }

        /// <summary>
        /// Disposes the timers, the bits, the background, the bit container and the value text, in
        /// that order.
        /// </summary>
        public void Dispose()
        {
            _museumButtonScaleTimer?.Dispose();
            _updateMeterTimer?.Dispose();

            // The loop is bounded by _boosterBitCount rather than by the list, so when Start never
            // ran, as on the ShowMuseumMenu path, the count is 0 and the list is not read even if
            // null.
            for (int i = 0; i < _boosterBitCount; ++i)
            {
                _boosterBits[i].Dispose();
            }
            _background?.Dispose();
            _boosterBitContainer?.Dispose();
            _boosterBitValueText?.Dispose();
        }

        /// <summary>
        /// Scales relative to natural size and resizes around the centre over ms milliseconds,
        /// after delayMS, using the Rubber ease unless another ease is given.
        /// </summary>
        void Resize(IGraphic graphic, float scale, int ms, int delayMS = 0, EaseType easeType = EaseType.Rubber)
        {
            graphic.ResizeToAroundCenter(graphic.NaturalWidth*scale, graphic.NaturalHeight*scale, ms, easeType, delayMS);
        }
    }
}
