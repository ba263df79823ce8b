/*
 * Runs a video-choice activity as a chain of numbered states: an intro, then for each set three
 * preview clips watched one by one, then a pick where the learner selects the clip that fits and
 * confirms it with a decision button. The state methods and the press and audio handlers share the
 * counters _previewsWatched, _selectedIndex, _correctIndex, _incorrectClicks and
 * _totalTimesThrough. The set number in _totalTimesThrough builds every per-set asset name,
 * selects the mastery key and selects the progress dot. Two wrong picks lead to a forced correct
 * answer. Advance then starts the next set through NextQuestion, or finishes once _totalSets sets
 * are done.
 */
using Imagine.Activities.Extensions;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Imagine.Activities.WhatShouldYouSay
{
    /// <summary>
    /// Each [State] method is a step script keyed on StateManager.Interaction, and the calls
    /// wrapped in StateManager.WaitFor are the ones a step waits on. Press handlers move between
    /// states with GoToState. The default branches call RepeatInteraction, so a state with no
    /// further listed step stays where it is until an event moves it on.
    /// </summary>
    [ProductFeature(Product.RDG)]
    [ActivityVisibility(ReleaseLevel.Level2, ReleaseVisibility.QaRelease)]
    public class WhatShouldYouSay : Activity
    {
        #region States
        /// <summary>
        /// State ids used by the State attributes, GoToState and the switches in ThumbnailPress and
        /// TimedOut. Sub-steps reuse their parent's digit (21 and 22 under WATCH_VIDEOS, 31 and 32
        /// under PICK_VIDEO), but each is a separate state.
        /// </summary>
        protected const int INTRO = 1;
        protected const int WATCH_VIDEOS = 2;
        protected const int WATCH_VIDEOS_CLICK = 21;
        protected const int WATCH_VIDEOS_PLAY = 22;
        protected const int PICK_VIDEO = 3;
        protected const int PICK_VIDEO_PICKED = 31;
        protected const int PICK_VIDEO_PLAY = 32;
        protected const int CORRECT_ANSWER = 4;
        protected const int INCORRECT_ANSWER = 5;
        protected const int FORCE_CORRECT = 6;
        #endregion

        #region Sprites
        /// <summary>
        /// The single preview or answer clip currently loaded. It is disposed and re-created
        /// whenever a different clip is needed, so any code that reads it must tolerate null or a
        /// disposed clip.
        /// </summary>
        IVideo _video;
        IVideo _introVideo;
        IAudio _introAudio;
        IAudio _correctAudio;
        IAudio _incorrectSFX;
        IAudio _correctSFX;
        IAudio _splashAudio;
        IAudio _reward;
        IAudio _clickHere;
        IAudio _instruct0;
        IAudio _instruct1;
        IAudio _instruct2;
        IAudio _instruct3;
        IAudio _instruct7;
        IAudio _instruct9;
        /// <summary>
        /// Parallel to _thumbnails and _videoNames: slot i holds the spoken label, the thumbnail
        /// and the clip name for the same choice, so the three lists must keep one order.
        /// </summary>
        List<IAudio> _thumbnailAudios;
        /// <summary>
        /// Reprompt built per set in LoadPickVideo from Instruct5, the current set's correct-answer
        /// narration and Instruct5b; it is played after the first wrong pick.
        /// </summary>
        AudioSequence _instruct5;
        /// <summary>
        /// The three choice thumbnails of the current set; they are rebuilt by LoadWatchVideos and
        /// disposed by NextQuestion.
        /// </summary>
        List<IGraphic> _thumbnails;
        IGraphic _splashScreenText;
        IGraphic _blueBackground;
        IGraphic _bigScreen;
        IGraphic _thumbnailScreens;
        IGraphic _playButton;
        /// <summary>
        /// Splash-screen decorations, three of each, positioned from _whiteBoxLocations and
        /// _playButtonMiniLocations by matching index.
        /// </summary>
        IGraphic[] _whiteBoxes;
        IGraphic[] _playButtonMinis;
        /// <summary>
        /// Yellow frames created in ConfigureGeneralMedia and attached to thumbnails in
        /// PlaceThumbnails; that order (load, configure, place) is needed because the list starts
        /// out holding three nulls.
        /// </summary>
        List<IRectangleSprite> _thumbnailHighlights;
        IButtonSprite _decisionButton;
        IButtonSprite _decisionButtonGrey;
        IText _loadingMessage;
        #endregion

        #region Variables
        

        /// <summary>
        /// Fixed screen positions; the mini-button and white-box arrays are indexed the same way as
        /// the splash loops.
        /// </summary>
        Point _decisionButtonLocation = new Point(668, 173);
        Point[] _playButtonMiniLocations = new Point[] { new Point(147, 415), new Point(352, 415), new Point(554, 415) };
        Point[] _whiteBoxLocations = new Point[] { new Point(106, 392), new Point(306, 392), new Point(509, 392) };
        /// <summary>
        /// Index of the thumbnail whose audio is _correctAudio after the shuffle, set in
        /// ConfigurePickVideo and compared against the selection in DecisionMade.
        /// </summary>
        int _correctIndex;
        /// <summary>
        /// Currently chosen thumbnail; -1 means none and is restored at the start of each set. It
        /// is valid as an index only once _isSelectionMade is true.
        /// </summary>
        int _selectedIndex;
        /// <summary>
        /// Counts finished previews in the current set (0 to 3); during watching it is also the
        /// index of the thumbnail being offered.
        /// </summary>
        int _previewsWatched;
        /// <summary>
        /// Wrong picks in the current set: 0 gives a Blue bit, 1 gives a Yellow bit, and 2 routes
        /// to FORCE_CORRECT. It is reset in NextQuestion.
        /// </summary>
        int _incorrectClicks;
        /// <summary>
        /// 1-based number of the current set; it is used in asset names and, minus one, as the
        /// progress-dot and mastery column index.
        /// </summary>
        int _totalTimesThrough;
        /// <summary>
        /// Number of sets for this DataSet, set in Init; Advance finishes once _totalTimesThrough
        /// reaches it.
        /// </summary>
        int _totalSets;
        /// <summary>
        /// Lets ConfigureWatchVideos run its placement only once per set; NextQuestion clears it.
        /// </summary>
        bool _watchVideosConfigured;
        bool _isSelectionMade;
        /// <summary>
        /// False when the learner re-presses the thumbnail already selected, which lets
        /// PickVideoPicked keep the loaded clip instead of reloading it.
        /// </summary>
        bool _selectionChanged;

        //Student Data
        Dictionary<string, bool> _masteryData;

        /// <summary>
        /// Mastery keys, with one row per DataSet (DataSet - 1) and one column per set
        /// (_totalTimesThrough - 1). Row lengths 7, 8, 7, 8, 5 match the _totalSets values chosen
        /// in Init. For example, DataSet 2 on set 3 gives "i dont like it".
        /// </summary>
        string[][] gCorrectScoreItems = new string[][]
           {
                new string[] { "hello",                             "goodbye",                     "come here" ,                "what is this",                 "please",           "thank you",             "what is your name"},
                new string[] { "where is it" ,                      "here it is" ,                 "i dont like it",            "i like it"   ,                 "i dont understand","its your turn", "excuse me",         "im sorry"},
                new string[] { "hello",                             "goodbye",                     "come here" ,                "what is this",                 "please",           "thank you",             "what is your name"},
                new string[] { "where is it" ,                      "here it is" ,                 "i dont like it",            "i like it"   ,                 "i dont understand","its your turn", "excuse me",         "im sorry"},
                new string[] { "how are you" ,                      "what do you want to do",      "hows the weather",          "where are you going",          "what happens next" }

           };



        /// <summary>
        /// Clip asset names parallel to _thumbnails, built as Set{n}Vid{i}{suffix} and shuffled
        /// together with the thumbnails.
        /// </summary>
        List<string> _videoNames;
        /// <summary>
        /// Appended to thumbnail and clip asset names so that a region-specific variant is loaded.
        /// </summary>
        string _regionSuffix;

        #endregion

        /// <summary>
        /// Read-only access to internal state for derived classes; these accessors do not change
        /// anything.
        /// </summary>
        protected IGraphic Test_BigScreen { get { return _bigScreen; } }
        protected List<IGraphic> Test_Thumbnails { get { return _thumbnails; } }
        protected int Test_CorrectIndex { get { return _correctIndex; } }
        protected IButtonSprite Test_DecisionButton { get { return _decisionButton; } }
        protected int Test_TotalTimesThrough { get { return _totalTimesThrough; } }

        #region Constructor
        /// <summary>
        /// The progress-dots factory is held until Intro step 0, because the set count it needs is
        /// only known after Init.
        /// </summary>
        public WhatShouldYouSay(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory)
            : base(dependencies)
        {
            _progressDotsFactory = progressDotsFactory;
        }

        #endregion Constructor

        #region Init
        IProgressDots _progressDots;
        readonly IProgressDotsFactory _progressDotsFactory;

        /// <summary>
        /// Resets per-run state and picks the set count from DataSet: 1 and 3 give 7, 2 and 4 give
        /// 8, 5 gives 5. Any other DataSet leaves _totalSets at 0, so the first Advance would
        /// finish the activity.
        /// </summary>
        protected override void Init()
        {
            _masteryData = new Dictionary<string, bool>();
            // The suffix is "USA" when the student's L1 is ISLGD and "FGN" otherwise.
            _regionSuffix = Student.L1 == Language.ISLGD ? "USA" : "FGN";
            StateManager.LoadingScreenWaitTime = 5000;

            _totalTimesThrough = 1;
            _previewsWatched = 0;
            _totalTimesThrough = 1;
            // -1 marks no selection yet; _selectionChanged starts true so that the first pick
            // always loads a clip.
            _selectedIndex = -1;
            _isSelectionMade = false;
            _selectionChanged = true;
            _watchVideosConfigured = false;
            switch (DataSet)
            {
                case 1:
                case 3:
                    _totalSets = 7;
                    break;
                case 2:
                case 4:
                    _totalSets = 8;
                    break;
                case 5:
                    _totalSets = 5;
                    break;
                default:
                    break;
            }
        }

        #endregion Init

        #region States & Interactions
        /// <summary>
        /// 1 - INTRO
        /// 0 - Load General Media
        /// 1 - Configure General Media
        /// 2 - Delay
        /// 3 - Play Intro Video
        /// 4 - Dispose of intro Video / Go to next state
        /// </summary>
        [State(INTRO)]
        public void Intro()
        {
            // Loads and places the shared media, plays the splash narration, pauses, then plays
            // the intro clip and its audio before moving to WATCH_VIDEOS.
            switch (StateManager.Interaction)
            {

                case 0:
                    LoadGeneralMedia();
                    // The dots are created with _totalSets, which Init has already set, and the
                    // step waits for their download; Initialize and placement in the next step
                    // depend on that download.
                    _progressDots = _progressDotsFactory.Create(_totalSets, 5);
                    StateManager.WaitFor(((IDownloadable)_progressDots).Download());
                    break;
                case 1:
                    _progressDots.Initialize();
                    _progressDots.CenterOnScreenAtY(555);
                    // The dots are placed but kept hidden through the intro; WatchVideos shows
                    // them.
                    NavBar.LegacyShow(false, false);
                    NavBar.LegacyShow(false, false);
                    _progressDots.Hide();
                    ConfigureGeneralMedia();
                    PlaceBackgroundElements();
                    ShowSplashScreenElements();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_splashAudio, false));
                    break;
                case 2:
                    StateManager.WaitFor(Delay(750));
                    break;
                case 3:
                    // The backdrop and splash are cleared so the full-screen intro clip at (0, 0)
                    // is not covered; the step waits on both the clip and its separate audio.
                    HideBackgroundElements();
                    HideSplashScreenElements();
                    StateManager.WaitFor(_introVideo.Play());
                    StateManager.WaitFor(AudioManager.Play(_introAudio,false));
                    break;
                case 4:
                    // The intro clip is played only once, so it is disposed before the first set
                    // starts.
                    _introVideo.Dispose();
                    StateManager.GoToState(WATCH_VIDEOS);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// 2 - WATCH_VIDEOS
        /// 0 - Load Watch Videos
        /// 1 - Got to state WATCH_VIDEOS_CLICK
        /// </summary>
        [State(WATCH_VIDEOS)]
        public void WatchVideos()
        {
            switch (StateManager.Interaction)
            {
                #region Watch Videos
                // Runs at the start of every set: it loads the three shuffled choices for the
                // current _totalTimesThrough, restores the backdrop and shows the dots.
                case 0:
                    LoadWatchVideos();
                    PlaceBackgroundElements();
                    _progressDots.Show();
                    break;
                case 1:
                    StateManager.GoToState(WATCH_VIDEOS_CLICK);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// 21 - WATCH_VIDEOS_CLICK
        /// 0 - Disable user input and configure Watch_Videos
        /// 1 - Initialze the video associated with the last video watched index
        /// 2 - Play the instruct audio before the first preview, enable the thumbnail interface unless on data set 1
        /// 3 - Flash thumbnail interface, play click_here audio, enable user input
        /// 4 - Wait; pressing the thumbnail interface goes to WATCH_VIDEOS_PLAY
        /// </summary>
        [State(WATCH_VIDEOS_CLICK)]
        public void WatchVideosClick()
        {
            switch (StateManager.Interaction)
            {
                #region Watch Videos
                // Input is blocked while this preview's clip is prepared. The previous preview's
                // clip is disposed here because each pass through this state loads the next one.
                case 0:
                    DisableUserInput(true);
                    ConfigureWatchVideos();
                    if (_video != null)
                        _video.Dispose();
                    break;
                case 1:
                    // The guard keeps the index inside the three-slot list; after three previews
                    // WatchVideosPlay has already moved on to PICK_VIDEO.
                    if (_previewsWatched <= 2)
                        _video = InitializeVideo(_videoNames[_previewsWatched]);
                    break;
                case 2:
                    // The opening instruction plays only before the first preview, Instruct0 on
                    // DataSet 1 and Instruct1 otherwise; the audio-started handler flashes every
                    // thumbnail while either plays.
                    if (_previewsWatched == 0)
                        StateManager.WaitFor(DataSet == 1 ? AudioManager.PlayInstruction(_instruct0, false) : AudioManager.PlayInstruction(_instruct1, false));
                    if (DataSet != 1)
                        _thumbnails[_previewsWatched].Enable();
                    break;
                case 3:
                    // Only the thumbnail for the next preview is flashed and enabled, so the
                    // learner watches the clips in slot order 0, 1, 2. The click prompt is not
                    // waited on, and the state then idles until ThumbnailPress.
                    _thumbnails[_previewsWatched].StartFlashing();
                    _thumbnails[_previewsWatched].Enable();
                    AudioManager.PlayInstruction(_clickHere, false);
                    EnableUserInput(15000);
                    break;
                case 4:
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
            #endregion
        }

        /// <summary>
        /// 22 - WATCH_VIDEOS_PLAY
        /// 0 - Highlight and disable associated interface, move video to the on-screen location.  Play individual video.
        /// 1 - Move video off screen.  If three previews have been watched then advances to state 3.  Otherwise goes back to watch a different video by looping back to state 21.
        /// </summary>
        [State(WATCH_VIDEOS_PLAY)]
        public void WatchVideosPlay()
        {
            switch (StateManager.Interaction)
            {
                #region Watch Videos
                // The thumbnail just pressed is highlighted and disabled so it cannot restart its
                // own clip, and the step waits for the clip to finish.
                case 0:
                    _thumbnails[_previewsWatched].Highlight();
                    _thumbnails[_previewsWatched].Disable();
                    PlaceVideo();
                    StateManager.WaitFor(_video.Play());
                    break;
                case 1:
                    _thumbnails[_previewsWatched].Unhighlight();
                    _video.Location = SpriteConstants.OffscreenLocation;
                    // After the increment, the count tells how far the set has gone: 1 or 2 loops
                    // back for the next preview, and 3 goes on to picking.
                    _previewsWatched++;
                    if (_previewsWatched >= 3)
                        StateManager.GoToState(PICK_VIDEO);
                    else
                        StateManager.GoToState(WATCH_VIDEOS_CLICK);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
            #endregion
        }

        /// <summary>
        /// 3 - PICK_VIDEO
        /// 0 - Disable User Input and load the assets associated with picking
        /// 1 - Cofigure the pick vide and play the instruct3 audio.  Enable the user input.
        /// 2 - Enable the user input.
        /// </summary>
        [State(PICK_VIDEO)]
        public void PickVideo()
        {
            switch (StateManager.Interaction)
            {
                #region Pick Video
                // Loads the wrong-answer reprompt for the current set before the choices are
                // enabled.
                case 0:
                    DisableUserInput(true);
                    LoadPickVideo();
                    break;
                case 1:
                    ConfigurePickVideo();
                    // On DataSet 1, input opens only after Instruct3 has finished (at step 2).
                    // Other data sets open input at once and let Instruct3 play over it, and step
                    // 2 then re-enables input.
                    if (DataSet == 1)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3, false));
                    else
                    {
                        EnableUserInput(15000);
                        AudioManager.PlayInstruction(_instruct3, false);
                    }
                    break;
                case 2:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
            #endregion
        }

        /// <summary>
        /// 31 - PICK_VIDEO_PICKED
        /// 0 - Disable user input and play the selected audio.  Highlight selected thumbnail interface, unload the video media passed to it if it exists.
        /// 1 - Initialize the video if the selected video is different.
        /// 2 - Enable user input, enable the decision button, move the loading message offscreen, configure the video and play buttons.
        /// </summary>
        [State(PICK_VIDEO_PICKED)]
        public void PickVideoPicked()
        {
            switch (StateManager.Interaction)
            {
                #region PickVideo_Picked
                case 0:
                    DisableUserInput(true);
                    // The loading text is shown while the thumbnail's label is spoken and its clip
                    // loads; step 2 removes it.
                    _loadingMessage.Location = new Point(347, 180);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_thumbnailAudios[_selectedIndex], false));
                    _thumbnails[_selectedIndex].Highlight();
                    // The old clip is disposed only when a different thumbnail was chosen;
                    // re-pressing the same one keeps it and skips the reload in step 1.
                    if (_selectionChanged && _video != null)
                        _video.Dispose();
                    break;
                case 1:
                    if (_selectionChanged)
                        _video = InitializeVideo(_videoNames[_selectedIndex]);
                    break;
                case 2:
                    // With a clip in place, the learner can press play to watch it or press the
                    // now-enabled decision button to commit.
                    EnableUserInput(15000);
                    EnableDecisionButton();
                    _loadingMessage.Location = SpriteConstants.OffscreenLocation;
                    PlaceVideo();
                    PlacePlayButton();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
            #endregion
        }

        /// <summary>
        /// 32 - PICK_VIDEO_PLAY
        /// 0 - Disable User Input and flashing for decision button.  Gray decision button.  Move off-screen play button.  Play selected video.
        /// 1 - Ungray decision button, enable user input, move play button back on screen.
        /// </summary>
        [State(PICK_VIDEO_PLAY)]
        public void PickVideoPlay()
        {
            switch (StateManager.Interaction)
            {
                #region Pick_Play
                // While the clip plays, the decision button is greyed and the play button moved
                // away, so the choice cannot be confirmed mid-clip; step 1 restores both.
                case 0:
                    DisableUserInput(true);
                    _decisionButton.StopFlashing();
                    _decisionButton.Gray();
                    _playButton.Location = SpriteConstants.OffscreenLocation;
                    StateManager.WaitFor(_video.Play());

                    break;
                case 1:
                    _decisionButton.Ungray();
                    _decisionButton.StartFlashing();
                    EnableUserInput(15000);

                    PlacePlayButton();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
            #endregion
        }

        /// <summary>
        /// 4 - CORRECT_ANSWER
        /// 0 - Hide the decision button, play correct SFX, move off-screen play button, award a booster bit
        /// 1 - play reward
        /// 2 - play video
        /// 3 - Advance method -- question is finished
        /// </summary>
        [State(CORRECT_ANSWER)]
        public void CorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
#region Correct
                // Booster colour and dot status depend on _incorrectClicks: 0 gives Blue with
                // no-help, 1 gives Yellow with some-help. Two misses are handled by FORCE_CORRECT,
                // which awards Red.
                case 0:
                    HideDecisionButton();
                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSFX, 0.5f, false));
                    _playButton.Location = SpriteConstants.OffscreenLocation;
                    if (_incorrectClicks == 0)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Blue);
                        _progressDots.SetStatus(ProgressDotStatus.Correct_NoHelp, _totalTimesThrough - 1);
                    }
                    else if (_incorrectClicks == 1)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                        _progressDots.SetStatus(ProgressDotStatus.Correct_SomeHelp, _totalTimesThrough - 1);
                    }
                    // The reward clip is chosen here so it is ready for step 1.
                    LoadReward();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_reward, false));
                    break;
                case 2:
                    // The correct clip is replayed after the reward narration, then Advance closes
                    // the set.
                    StateManager.WaitFor(_video.Play());
                    break;
                case 3:
                    Advance();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 5 - INCORRECT_ANSWER
        /// 0 - Increment and update incorrectClicks, let down the old thumbnail, hide the picked video, play incorrect SFX
        /// 1 - if incorrectClicks is greater than or equal to 2 go to state FORCE_CORRECT.  Otherwise play instruct5 audio sequence 
        /// 2 - go back to state PICK_VIDEO and enter interaction 1.
        /// </summary>
        [State(INCORRECT_ANSWER)]
        public void IncorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
#region Incorrect
                case 0:
                    // The wrong thumbnail is faded, disabled and unhighlighted so it cannot be
                    // chosen again. Because it is disabled, later Instruct3 prompts also skip
                    // flashing it.
                    _incorrectClicks++;
                    _thumbnails[_selectedIndex].Opacity = .2;
                    _thumbnails[_selectedIndex].Disable();
                    _thumbnails[_selectedIndex].Unhighlight();
                    HidePickedVideo();
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSFX, 0.5f, false));
                    // The dot is marked incorrect at once. A later correct pick in the same set
                    // overwrites it with the some-help status, because CorrectAnswer calls
                    // SetStatus on the same dot.
                    _progressDots.SetStatus(ProgressDotStatus.Incorrect, _totalTimesThrough - 1);
                    break;
                case 1:
                    // Counting this miss, two misses take over with FORCE_CORRECT. For example,
                    // the first miss has _incorrectClicks equal to 1, so the Instruct5 reprompt
                    // plays instead.
                    if (_incorrectClicks >= 2)
                    {
                        StateManager.GoToState(FORCE_CORRECT);
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5, false));
                    }
                    break;
                case 2:
                    // Re-entering PICK_VIDEO at step 1 skips the reload in step 0. Because
                    // _incorrectClicks is now nonzero, ConfigurePickVideo leaves the faded
                    // thumbnail disabled.
                    StateManager.GoToState(PICK_VIDEO, 1);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 6 - FORCE_CORRECT
        /// 0 - Hide decision button, move play button, start flashing the correct thumbnail, dispose the last video
        /// initialize the correct video, play instruct7.  Load reward, add a booster bit.
        /// 1 - Enable User Input
        /// 2 - Repeat Interaction
        /// 3 - Disable User Input, stop flashing correct thumbnail, place video, play correct sound sfx.
        /// 4 - Play Audio reward
        /// 5 - Play the video
        /// 6 - Advance method -- question is finished
        /// </summary>
        [State(FORCE_CORRECT)]
        public void ForceCorrect()
        {
            switch (StateManager.Interaction)
            {
#region Force Correct
                // The correct thumbnail is flashed and its clip loaded in place of whatever was
                // showing; a Red bit and an incorrect dot are recorded before the learner acts.
                case 0:
                    HideDecisionButton();
                    _playButton.Location = SpriteConstants.OffscreenLocation;
                    _thumbnails[_correctIndex].StartFlashing();
                    if (_video != null)
                        _video.Dispose();
                    _video = InitializeVideo(_videoNames[_correctIndex]);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7, false));
                    LoadReward();
                    RewardManager.AddBoosterBit(BoosterBitColor.Red);
                    _progressDots.SetStatus(ProgressDotStatus.Incorrect, _totalTimesThrough - 1);
                    break;
                case 1:
                    EnableUserInput(15000);
                    break;
                // Holds here until ThumbnailPress, which in this state calls GoToNextInteraction
                // and so moves on to step 3.
                case 2:
                    StateManager.RepeatInteraction();
                    break;
                // After the press, the correct clip is shown and the same correct-SFX, reward and
                // clip sequence as CorrectAnswer follows before Advance.
                case 3:
                    DisableUserInput(true);
                    _thumbnails[_correctIndex].StopFlashing();
                    PlaceVideo();
                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSFX, 0.5f, false));
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_reward, false));
                    break;
                case 5:
                    StateManager.WaitFor(_video.Play());
                    break;
                case 6:
                    Advance();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
        #endregion

        #region Events
        /// <summary>
        /// Every thumbnail press first cuts off any audio and clip and stops all flashing, then
        /// routes the press by the current state.
        /// </summary>
        void ThumbnailPress(object sender, PressEventArgs e)
        {
            InterruptMedia();
            _thumbnails.ForEach(x => x.StopFlashing());
            switch (StateManager.State)
            {
#region Switch States
                case PICK_VIDEO:
                    ThumbnailPress_PickVideo(sender, e);
                    break;
                case WATCH_VIDEOS_CLICK:
                    ThumbnailPress_WatchVideos(sender, e);
                    break;
                case FORCE_CORRECT:
                    StateManager.GoToNextInteraction();
                    break;
                // Presses in any other state, such as PICK_VIDEO_PICKED or PICK_VIDEO_PLAY, are
                // treated as a new pick, so the learner can switch choices while a clip is
                // showing.
                default:
                    ThumbnailPress_PickVideo(sender, e);
                    break;
            }
        }
        private void ThumbnailPress_WatchVideos(object sender, PressEventArgs e)
        {
            // WatchVideosPlay indexes by _previewsWatched, not by _selectedIndex, so this change
            // does not choose the clip that plays.
            if (UserInput.IsEnabled)
                _selectedIndex++;
            DisableUserInput(true);
            StateManager.GoToState(WATCH_VIDEOS_PLAY);
        }
        private void ThumbnailPress_PickVideo(object sender, PressEventArgs e)
        {
            DisableUserInput(true);
            DisableDecisionButton();
            var thumbnail = (IGraphic)sender;
            // The index comes from the Vars entry written in ConfigurePickVideo, not from a list
            // position, so it follows the thumbnail after the shuffle.
            var tag = (int)thumbnail.Vars["index"];
            // On a new choice, the previous highlight and clip are cleared, but only if there was
            // an earlier pick; otherwise _selectedIndex is still -1 and cannot be used as an
            // index.
            if (_selectedIndex != tag)
            {
                _selectionChanged = true;
                _playButton.Location = SpriteConstants.OffscreenLocation;
                if (_isSelectionMade)
                {
                    _thumbnails[_selectedIndex].Unhighlight();
                    if (_video != null)
                        _video.Location = SpriteConstants.OffscreenLocation;
                }
            }
            else
            {
                // Re-pressing the current thumbnail keeps the loaded clip; PickVideoPicked still
                // replays the label and re-places the clip.
                _selectionChanged = false;
            }
            _selectedIndex = tag;
            _isSelectionMade = true;
            StateManager.GoToState(PICK_VIDEO_PICKED);
        }

        /// <summary>
        /// Moves to the PICK_VIDEO_PLAY state when the play button is pressed.
        /// </summary>
        void PlayButtonPressed(object sender, PressEventArgs e)
        {
            StateManager.GoToState(PICK_VIDEO_PLAY);
        }

        /// <summary>
        /// Determines if the selection was a match and goes to CORRECT_ANSWER or INCORRECT_ANSWER accordingly
        /// </summary>
        void DecisionMade(object sender, PressEventArgs e)
        {
            InterruptMedia();
            DisableUserInput(true);
            DisableDecisionButton();
            // The pick is judged only against _correctIndex; the mastery key is taken from the
            // DataSet row and the set column of gCorrectScoreItems.
            if (_selectedIndex == _correctIndex)
            {
                //Add run-level mastery data
                if (_incorrectClicks == 0)
                {
                    // A true entry is written only for a first-try success. A success after a miss
                    // adds nothing, so the false entry recorded at the miss stays.
                    _masteryData.Add(gCorrectScoreItems[DataSet - 1][_totalTimesThrough - 1], true);
                }

                StateManager.GoToState(CORRECT_ANSWER);
            }

            else
            {
                //Add run-level mastery data
                if (!_masteryData.ContainsKey(gCorrectScoreItems[DataSet - 1][_totalTimesThrough - 1]))
                {
                    // The first miss of a set adds false and later misses find the key present and
                    // skip it, so each set's key is added at most once.
                    _masteryData.Add(gCorrectScoreItems[DataSet - 1][_totalTimesThrough - 1], false);
                }
                StateManager.GoToState(INCORRECT_ANSWER);
            }
        }
        #endregion

        #region Timeouts
        public override void TimedOut(int timedOutTimes)
        {
            // A timeout while a chosen clip is pending or playing removes the clip and greys the
            // decision button. It also sets Instruct3 as the prompt to repeat, before the base
            // timeout handling runs.
            if (StateManager.State == PICK_VIDEO_PICKED || StateManager.State == PICK_VIDEO_PLAY)
            {
                HidePickedVideo();
                DisableDecisionButton();
                AudioManager.SetLastInstruction(_instruct3);
            }
            base.TimedOut(timedOutTimes);
        }
        #endregion

        #region Audio Manager Events
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Instruct0 and Instruct1 flash every thumbnail; Instruct3 flashes only the enabled
            // ones, which leaves out any thumbnail disabled after a wrong pick.
            if (e.AudioRecord.Name == "Instruct0" || e.AudioRecord.Name == "Instruct1" || e.AudioRecord.Name == "Instruct3")
            {
                foreach (var thumbnail in _thumbnails)
                {
                    if (thumbnail.IsEnabled || e.AudioRecord.Name == "Instruct0" || e.AudioRecord.Name == "Instruct1")
                        thumbnail.StartFlashing();
                }
            }
            // The named nav-bar button is highlighted only while its matching prompt plays; the
            // stop handler below removes the highlight.
            if (e.AudioRecord.Name == "Instruct8MoveOn")
            {
                NavBar.Highlight(NavBarButton.Continue);
            }
            if (e.AudioRecord.Name == "Instruct9")
            {
                NavBar.Highlight(NavBarButton.LetsGo);
            }
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // Mirrors the start handler with the same name tests, so every thumbnail that started
            // flashing for these prompts stops when the audio ends.
            if (e.AudioRecord.Name == "Instruct0" || e.AudioRecord.Name == "Instruct1" || e.AudioRecord.Name == "Instruct3")
            {
                foreach (var thumbnail in _thumbnails)
                {
                    if (thumbnail.IsEnabled || e.AudioRecord.Name == "Instruct0" || e.AudioRecord.Name == "Instruct1")
                        thumbnail.StopFlashing();
                }
            }
            if (e.AudioRecord.Name == "Instruct8MoveOn")
            {
                NavBar.Unhighlight(NavBarButton.Continue);
            }
            if (e.AudioRecord.Name == "Instruct9")
            {
                NavBar.Unhighlight(NavBarButton.LetsGo);
            }
        }
        #endregion

        #region Custom Methods

        #region Load Methods
        /// <summary>
        /// Loads media shared by all sets once, during Intro step 0; ConfigureGeneralMedia sizes
        /// and wires it in step 1.
        /// </summary>
        void LoadGeneralMedia()
        {
            _introVideo = InitializeVideo("IntroVideo");
            _introAudio = InitializeAudio("IntroAudio", AudioType.Sfx);
            _incorrectSFX = InitializeAudio("incorrect_sfx", AudioType.Sfx);
            _correctSFX = InitializeAudio("correct_sfx", AudioType.Sfx);
            _splashAudio = InitializeAudio("splash_audio", AudioType.Narration);
            _blueBackground = InitializeGraphic("blue_bkg");
            _bigScreen = InitializeGraphic("big_screen");
            _splashScreenText = InitializeGraphic("splash_screen_text");
            _thumbnailScreens = InitializeGraphic("thumbnail_screens");
            _instruct0 = InitializeAudio("Instruct0");
            _instruct1 = InitializeAudio("Instruct1");
            _instruct2 = InitializeAudio("Instruct2");
            _loadingMessage = InitializeText("Loading...");
            _clickHere = InitializeAudio("click_here");
            // Three empty slots that ConfigureGeneralMedia fills, so they are null until then.
            _thumbnailHighlights = new List<IRectangleSprite>(new IRectangleSprite[3]);
            _decisionButton = InitializeButtonSprite("decision_button", "decision_button_highlight");
            _decisionButtonGrey = InitializeButtonSprite("decision_button_grey");
            _instruct3 = InitializeAudio("Instruct3");
            _instruct7 = InitializeAudio("Instruct7");
            _instruct9 = InitializeAudio("Instruct9");
            _playButton = InitializeGraphic("play_button");
            _whiteBoxes = new IGraphic[3];
            _playButtonMinis = new IGraphic[3];
            // Both arrays have length 3, so one loop fills them by the same index.
            for (int i = 0; i < _playButtonMinis.Length; i++)
            {
                _whiteBoxes[i] = InitializeGraphic("white_box");
                _playButtonMinis[i] = InitializeGraphic("play_button_dark");
            }
        }
        /// <summary>
        /// Builds the three choices for set _totalTimesThrough. Slot 0 always starts as the correct
        /// audio and clip 1, then all three lists are reordered together.
        /// </summary>
        void LoadWatchVideos()
        {
            _selectedIndex = -1;
            // Lists are created with three null slots so that the code below can assign by index.
            _thumbnailAudios = new List<IAudio>(new IAudio[3]);
            _thumbnailAudios[0] = InitializeAudio("CorrectAudio" + _totalTimesThrough, AudioType.Narration);
            _thumbnailAudios[1] = InitializeAudio("Distractor1Audio" + _totalTimesThrough, AudioType.Narration);
            _thumbnailAudios[2] = InitializeAudio("Distractor2Audio" + _totalTimesThrough, AudioType.Narration);
            _thumbnails = new List<IGraphic>(new IGraphic[3]);
            _videoNames = new List<string>(new string[3]);
            for (int i = 0; i < _thumbnails.Count; i++)
            {
                // Each slot loads the same thumbnail asset name; the choices differ by their audio
                // and clip. For example, set 2 with suffix FGN gives Set2ThumbnailFGN and clips
                // Set2Vid1FGN to Set2Vid3FGN.
                _thumbnails[i] = InitializeGraphic("Set" + _totalTimesThrough + "Thumbnail" + _regionSuffix);
                _thumbnails[i].Pressed += ThumbnailPress;
                _videoNames[i] = "Set" + _totalTimesThrough + "Vid" + (i + 1) + _regionSuffix;
            }
            // The correct audio is captured before the shuffle, so ConfigurePickVideo can find its
            // new slot by comparing references.
            _correctAudio = _thumbnailAudios[0];
            // The audio and clip lists are passed to the shuffle together with the thumbnails,
            // keeping the three lists aligned by index.
            _thumbnails.Shuffle(_thumbnailAudios, _videoNames, RandomFactory);
        }
        void LoadPickVideo()
        {
            // The reprompt sandwiches this set's correct narration between two instruction clips.
            _instruct5 = InitializeAudioSequence(new IAudio[] { InitializeAudio("Instruct5", AudioType.Instruction, AudioRequirement.Required), InitializeAudio("CorrectAudio" + _totalTimesThrough, AudioType.Narration), InitializeAudio("Instruct5b", AudioType.Instruction, AudioRequirement.Required) });

        }
        void LoadReward()
        {
            // A fresh reward narration is chosen at random each time a set ends, before it is
            // played.
            _reward = InitializeAudio("Reward"+ RandomFactory.Next(1, 10).ToString(), AudioType.Narration);
        }
        #endregion

        #region Configure Methods
        /// <summary>
        /// Sizes the shared graphics, creates the thumbnail frames, and subscribes the play and
        /// decision buttons once for the whole run.
        /// </summary>
        void ConfigureGeneralMedia()
        {
            _introVideo.Location = new Point(0, 0);
            _bigScreen.Width = 479;
            _bigScreen.Height = 309;
            _thumbnailScreens.Height = 205;
            // Scales the splash text to 87 percent of its loaded height.
            _splashScreenText.Height = _splashScreenText.Height * .87;
            double scale = 1;
            foreach (var playButtonMini in _playButtonMinis)
            {
                playButtonMini.Resize(scale);
            }
            // Fills the null slots made in LoadGeneralMedia; PlaceThumbnails reads these frames,
            // so this step must run before any set is placed.
            for (int i = 0; i < _thumbnailHighlights.Count; i++)
            {
                _thumbnailHighlights[i] = InitializeRectangleSprite();
                _thumbnailHighlights[i].SetColor(Colors.Yellow);
                _thumbnailHighlights[i].Width = 193;
                _thumbnailHighlights[i].Height = 156;
            }
            // Centring the registration point makes the location set in PlacePlayButton refer to
            // the middle of the play button.
            _playButton.RegPoint = new Point(_playButton.Width / 2, _playButton.Height / 2);
            _playButton.Enable();
            _playButton.Pressed += PlayButtonPressed;
            _decisionButtonGrey.Opacity = .6;
            // Handlers are attached here only, which is why this method runs once; calling it
            // again would attach them twice.
            _decisionButton.Pressed += DecisionMade;
        }

        void ConfigureWatchVideos()
        {
            // The flag makes placement happen on the first preview of a set only, not on each of
            // the three passes through WATCH_VIDEOS_CLICK.
            if (_watchVideosConfigured)
                return;
            HideSplashScreenElements();
            PlaceThumbnails();
            _watchVideosConfigured = true;
        }
        void ConfigurePickVideo()
        {
            // Runs its setup only before any miss, because re-entry after a miss would re-enable
            // the disabled wrong thumbnail.
            if (_incorrectClicks == 0)
            {
                for (int i = 0; i < _thumbnails.Count; i++)
                {
                    // Finds where the shuffle put the correct audio; for example, if it moved to
                    // slot 2, _correctIndex becomes 2.
                    if (_thumbnailAudios[i].Equals(_correctAudio))
                    {
                        _correctIndex = i;
                    }
                    _thumbnails[i].Vars["index"] = i;
                    _thumbnails[i].Enable();

                }
            }
            // The decision button always starts grey on entry, and it is enabled only after a
            // thumbnail is picked.
            DisableDecisionButton();
        }
        #endregion

        #region Placement Methods
        void PlaceBackgroundElements()
        {
            _blueBackground.Location = new Point(0, 0);
            _bigScreen.Location = new Point(164, 47);
            _thumbnailScreens.Location = new Point(75, 369);
        }
        void HideBackgroundElements()
        {
            _blueBackground.Location = SpriteConstants.OffscreenLocation;
            _bigScreen.Location = SpriteConstants.OffscreenLocation;
            _thumbnailScreens.Location = SpriteConstants.OffscreenLocation;
        }

        /// <summary>
        /// Places the three thumbnails left to right in list order, each with its frame set
        /// slightly up and to the left so it surrounds the thumbnail; the frame stays invisible
        /// until highlighted.
        /// </summary>
        void PlaceThumbnails()
        {
            Point[] positions = new Point[] { new Point(106, 398), new Point(312, 398), new Point(517, 398) };
            Point[] haloPositions = new Point[] { new Point(100, 392), new Point(306, 392), new Point(511, 392) };
            for (int f = 0; f < _thumbnails.Count; f++)
            {
                _thumbnails[f].Location = positions[f];
                _thumbnails[f].HighlightSprite = _thumbnailHighlights[f];
                _thumbnailHighlights[f].ElementVisible = false;
                _thumbnailHighlights[f].Location = haloPositions[f];
            }
        }
        void PlaceVideo()
        {
            // A disposed clip is left untouched; a clip that is null would fail at this check.
            if (_video.IsDisposed)
                return;
            _video.Location = new Point(407, 202);
            _video.RegPoint = new Point(210, 140);
            _video.Height = 278;
            _video.Width = 417;
        }
        void PlacePlayButton()
        {
            _playButton.Location = new Point(400, 200);
            // Keeps the play button drawn above the clip it overlays.
            _playButton.ZIndex = _video.ZIndex + 5;
        }
        #endregion

        #region Advance Methods
        /// <summary>
        /// Ends a set by clearing the clip and highlight, then finishes once set _totalTimesThrough
        /// equals _totalSets (for example, 7 of 7 on DataSet 1) or starts the next set.
        /// </summary>
        void Advance()
        {
            _video.Location = SpriteConstants.OffscreenLocation;
            _thumbnails[_selectedIndex].Unhighlight();
            if (_totalTimesThrough >= _totalSets)
                FinishActivity();
            else
                NextQuestion();
        }
        /// <summary>
        /// Disables every control, submits the gathered mastery data, stops the timeout timer and
        /// plays the closing prompt.
        /// </summary>
        void FinishActivity()
        {
            _playButton.Disable();
            DisableDecisionButton();
            _thumbnails.ForEach(t => t.Disable());
            SetMasteryScoresData(_masteryData);
            TimeOutManager.Stop();
            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9, false));
            // Only Let's Go stays active at the end; the Instruct9 handlers highlight it while
            // that audio plays.
            NavBar.EnableButton(NavBarButton.LetsGo, false);
            EnableUserInput(15000);
        }
        /// <summary>
        /// Resets every per-set counter and flag so that WATCH_VIDEOS rebuilds the next set from
        /// scratch with _totalTimesThrough one higher.
        /// </summary>
        void NextQuestion()
        {
            DisableUserInput(true);
            NavBar.DisableButton(NavBarButton.Continue, true);
            HideDecisionButton();
            _previewsWatched = 0;
            _incorrectClicks = 0;
            _totalTimesThrough++;
            _isSelectionMade = false;
            _selectedIndex = -1;
            _watchVideosConfigured = false;


            // The old thumbnails are disposed because LoadWatchVideos creates a new set and
            // re-subscribes ThumbnailPress on each.
            for (int i = 0; i < _thumbnails.Count; i++)
            {
                _thumbnails[i].Dispose();

            }
            StateManager.GoToState(WATCH_VIDEOS);
        }
        #endregion

        #region Decision Button Methods
        void EnableDecisionButton()
        {
            _decisionButtonGrey.Location = SpriteConstants.OffscreenLocation;
            _decisionButton.Location = _decisionButtonLocation;
            _decisionButton.StartFlashing();
            _decisionButton.Enable();
        }
        /// <summary>
        /// The reverse swap: the grey copy takes the spot and the live button is moved off, stopped
        /// and disabled.
        /// </summary>
        void DisableDecisionButton()
        {
            _decisionButton.Location = SpriteConstants.OffscreenLocation;
            _decisionButtonGrey.Location = _decisionButtonLocation;
            _decisionButton.StopFlashing();
            _decisionButton.Disable();
        }
        /// <summary>
        /// Removes both copies, as opposed to DisableDecisionButton, which leaves the grey one
        /// showing.
        /// </summary>
        void HideDecisionButton()
        {
            _decisionButton.Location = SpriteConstants.OffscreenLocation;
            _decisionButtonGrey.Location = SpriteConstants.OffscreenLocation;
        }
        #endregion

        /// <summary>
        /// Also moves the play button off, since it only makes sense over a visible clip.
        /// </summary>
        void HidePickedVideo()
        {
            if (_video != null)
            {
                _video.Location = SpriteConstants.OffscreenLocation;
                _playButton.Location = SpriteConstants.OffscreenLocation;
            }
        }

        /// <summary>
        /// Shows the splash layout used during the intro narration; HideSplashScreenElements
        /// reverses it.
        /// </summary>
        void ShowSplashScreenElements()
        {
            for (int i = 0; i < _playButtonMinis.Length; i++)
            {
                _whiteBoxes[i].Location = _whiteBoxLocations[i];
                _playButtonMinis[i].Location = _playButtonMiniLocations[i];
            }
            _splashScreenText.Location = new Point(268, 71);
        }
        void HideSplashScreenElements()
        {
            for (int i = 0; i < _playButtonMinis.Length; i++)
            {
                _whiteBoxes[i].Location = SpriteConstants.OffscreenLocation;
                _playButtonMinis[i].Location = SpriteConstants.OffscreenLocation;
            }
            _splashScreenText.Location = SpriteConstants.OffscreenLocation;
        }
        /// <summary>
        /// Called before handling a thumbnail or decision press so that no narration or clip keeps
        /// playing over the response.
        /// </summary>
        void InterruptMedia()
        {
            AudioManager.InterruptAllAudio();
            if (_video != null)
                _video.Stop();
        }
        #endregion
        #endregion
    }
}
