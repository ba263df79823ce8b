/*
 * Runs a recording activity as a state machine whose states are methods tagged with [State] and
 * whose steps are chosen by StateManager.Interaction. A pass over one phrase moves from Setup
 * (plus a slider tutorial the first time ever) through introducing the phrase, playing its video,
 * recording the child, and playing the recording beside a second take of the target phrase. It
 * ends with a three-star rating that picks a reward video. Button and star handlers move the
 * machine forward by calling GoToState or GoToInteraction. _timesThrough indexes the current
 * phrase in the dataset, and the MoveOn button advances it until the last phrase, where LetsGo
 * ends the activity and stores the recordings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.RockNRecord
{
    [ProductFeature(Product.ImagineAbilities)]
    [ActivityVisibility(ReleaseLevel.Testing)]
    public class RockNRecord : Activity
    {
        #region Constants

        /// <summary>
        /// The intro video is resized to 756x424, and the RegPoint (378,212) set in Setup is half
        /// of that size, so the video is centred on its Location.
        /// </summary>
        private const int IntroVidWidth = 756;
        private const int IntroVidHeight = 424;
        private const int PhraseMaxWidth = 516;
        private const int PhraseMaxHeight = 324;
        private const int BackdropZIndex = 8;
        private const int PhraseStillZIndex = 20;

        /// <summary>
        /// Passed to EnableUserInput where the activity waits on a choice the child must make
        /// (practice, listen, rate, finish); the shorter waits pass 15000.
        /// </summary>
        private const int LongDelay = 30000;

        /// <summary>
        /// State ids used both in the [State] attributes and in GoToState; the numbers only need to
        /// be unique, and the flow between states comes from the GoToState calls, not from numeric
        /// order.
        /// </summary>
        private const int Setup = 1;
        private const int SliderTutorial = 2;
        private const int IntroducePhrase = 3;
        private const int PracticePhrase = 4;
        private const int RecordPhrase = 5;
        private const int PromptToListen = 6;
        private const int ListenCompareRate = 7;
        private const int Finish = 8;

        #endregion Constants

        # region Test Methods

        /// <summary>
        /// Protected accessors that expose the live media and sprites to subclasses; they return
        /// the current field, so they yield null until the matching state step has created the
        /// object.
        /// </summary>
        protected IVideo Test_IntroVideo { get { return _intro; } }
        protected IVideo Test_PhraseVideo { get { return _phrase; } }
        protected IVideo Test_RewardVideo { get { return _rewardVideo; } }
        protected IButtonSprite Test_Slider { get { return _slider; } }
        protected IButtonSprite Test_PlayButton { get { return _play; } }
        protected IButtonSprite Test_ListenAgain { get { return _listenAgain; } }
        protected IButtonSprite Test_RecordButton { get { return _record; } }
        protected List<IGraphic> Test_ListOfStars { get { return _stars; } }

        #endregion Test Methods

        #region Fields and Objects

        /// <summary>
        /// The slider knob moves only vertically between these two Y values (475 and 520); above
        /// the midpoint means normal speed, below it means the slow phrase video.
        /// </summary>
        private readonly Point SliderLocTop = new Point(218, 475);
        private readonly Point SliderLocBottom = new Point(218, 520);
        private readonly Point StarLoc = new Point(350, 225);
        private readonly Point PhraseLoc = new Point(408, 259);
        private readonly Point SoundBarLoc = new Point(555, 478);

        private IGraphic _background;
        private IGraphic _stillShot;
        private IGraphic _videoBackdrop;
        private IGraphic _soundBar;

        private IButtonSprite _play;
        private IButtonSprite _slider;
        private IButtonSprite _listenAgain;
        private IButtonSprite _record;
        private IButtonSprite _stop;

        /// <summary>
        /// One still image per phrase, in dataset order, indexed by _timesThrough; it is loaded
        /// once in Setup and shown while no phrase video is playing.
        /// </summary>
        private List<IGraphic> _phraseStills;
        private List<IGraphic> _stars;

        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _instruct10;
        private IAudio _instruct11;
        private IAudio _instruct12;
        private IAudio _instruct13;
        private IAudio _instruct14;
        private IAudio _instruct15;
        private IAudio _instruct16;
        private IAudio _instruct17;

        /// <summary>
        /// Two takes of the target phrase: the plain one is played when the phrase is introduced,
        /// and the one with "_b" appended to the same name is played after the child's recording.
        /// </summary>
        private IAudio _targetPhrase;
        private IAudio _targetPhrase_b;

        /// <summary>
        /// Built in Finish as RNR_15 followed by RNR_16 (more phrases left) or RNR_17 (last
        /// phrase).
        /// </summary>
        private AudioSequence _finalInstruct;

        private IVideo _phrase;
        private IVideo _intro;
        private IVideo _rewardVideo;

        private IMicVisualizer _micVisualizer;

        /// <summary>
        /// Read from RecordingManager on every Record press; when false, recording start/stop and
        /// playback of the recording are skipped, but the timing and prompts still run.
        /// </summary>
        private bool _micUsePermission;
        private string _recordingName;
        /// <summary>
        /// Set when a slider drag ends and read in PracticePhrase to choose between the slow and
        /// normal phrase video.
        /// </summary>
        private bool _isSlow;

        /// <summary>
        /// Index of the current phrase; it starts at 0 and is raised only by OnMoveOnButton, and
        /// Finish offers MoveOn only while it is below PhraseDatas.Count - 1, which keeps it in
        /// range.
        /// </summary>
        private int _introVideoNum;
        private int _timesThrough;
        private int _timesPracticed;
        private int _timesRecorded;

        private readonly RockNRecordData _rockData;

        #endregion Fields and Objects

        #region Main Methods

        /// <summary>
        /// Loads the phrase data for the current DataSet once; each state reads phrase names,
        /// audio, videos and text from _rockData.PhraseDatas.
        /// </summary>
        public RockNRecord(ActivityDependencies dependencies)
            : base(dependencies)
        {
            _rockData = new RockNRecordDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }

        /// <summary>
        /// Starts with an empty star list so handlers that walk _stars (Record press, AudioStarted)
        /// work before any stars exist.
        /// </summary>
        protected override void Init()
        {
            _timesThrough = 0;
            _timesPracticed = 0;
            _isSlow = false;
            _stars = new List<IGraphic>();
        }

        /// <summary>
        /// Setup spreads loading and placement over several steps: load media, size the intro, play
        /// the intro while the buttons load, then dispose the intro and lay out the controls.
        /// </summary>
        [State(Setup)]
        public void SetupState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    break;

                case 1:
                    // Maps any DataSet of 1 or more onto intro videos 1–4; for example DataSet 6
                    // gives ((6-1) % 4) + 1 = 2, so "RNR_1_2" is loaded.
                    _introVideoNum = ((DataSet - 1) % 4) + 1;
                    _intro = InitializeVideo("RNR_1_" + _introVideoNum);
                    // Loads a still for each phrase in the dataset so later steps can index the
                    // list by _timesThrough.
                    _phraseStills = _rockData.PhraseDatas.Select(phrase =>
                    {
                        return InitializeGraphic(phrase.PhraseStillShot);
                    }).ToList();
                    break;

                case 2:
                    _intro.Resize(IntroVidWidth, IntroVidHeight);
                    _intro.Location = new Point(400, 300);
                    _intro.RegPoint = new Point(378, 212);
                    break;

                case 3:
                    // The background, buttons and sound bar load while the intro plays, and the
                    // intro is handed to WaitFor so the layout step comes after it.
                    StateManager.WaitFor(_intro.Play());
                    _background = InitializeGraphic("background");
                    _play = InitializeButtonSprite("playbutton", "playbutton_hi", "playdepressed", _background);
                    _play.GraySprite = InitializeGraphic("playbutton_dim");
                    _slider = InitializeButtonSprite("sliderbottom", "slider_hi", "sliderbottom", _background);
                    _slider.GraySprite = InitializeGraphic("slider_dim");
                    _listenAgain = InitializeButtonSprite("listenagainbutton", "listenagain_hi", "listenagaindepressed", _background);
                    _listenAgain.GraySprite = InitializeGraphic("listenagain_dim");
                    _record = InitializeButtonSprite("recordbutton", "recordbutton_hi", "recordbutton", _background);
                    _record.GraySprite = InitializeGraphic("recordbutton_dim");
                    _stop = InitializeButtonSprite("stopbutton", "stopbutton_hi", "stopbutton", _background);
                    _soundBar = InitializeGraphic("soundbar");
                    break;

                case 4:
                    // Frees the intro video before the activity screen is laid out; the null check
                    // keeps this step from failing if the intro is already gone.
                    if (_intro != null) { _intro.Dispose(); _intro = null; }
                    _background.Location = Point.Origin;

                    _play.Location = new Point(296, 449);
                    _play.Gray();
                    SetupHighlight(_play);
                    _play.Pressed += _play_MouseLeftButtonClick;

                    // The slider starts at the top position, so the first practice uses the
                    // normal-speed video unless the child drags it down.
                    _slider.Location = SliderLocTop;
                    _slider.ButtonHighlight.Location = new Point(-4, -3);
                    _slider.Gray();
                    SetupHighlight(_slider);
                    _slider.PressBegan += _slider_PressStarted;

                    _listenAgain.Location = new Point(288, 485);
                    _listenAgain.Gray();
                    SetupHighlight(_listenAgain);
                    _listenAgain.Pressed += _listenAgain_MouseLeftButtonClick;

                    _record.Location = new Point(288, 535);
                    _record.Gray();
                    SetupHighlight(_record);
                    _record.Pressed += _record_MouseLeftButtonClick;

                    _stop.Location = new Point(298, 547);
                    _stop.ButtonHighlight.Location = new Point(-4, -3);
                    _stop.Visible = false;
                    SetupHighlight(_stop);
                    _stop.Pressed += _stop_MouseLeftButtonClick;

                    // Shows the first phrase's still centred on PhraseLoc by placing its RegPoint
                    // at half its size, above the backdrop and star layers.
                    _phraseStills[_timesThrough].Resize(PhraseMaxWidth, PhraseMaxHeight, false);
                    _phraseStills[_timesThrough].RegPoint = new Point(_phraseStills[_timesThrough].Width / 2, _phraseStills[_timesThrough].Height / 2);
                    _phraseStills[_timesThrough].Location = PhraseLoc;
                    _phraseStills[_timesThrough].ZIndex = PhraseStillZIndex;
                    // Only a first-ever run gets the slider tutorial; otherwise the activity goes
                    // straight to introducing the phrase.
                    StateManager.GoToState(IsFirstTimeEver ? SliderTutorial : IntroducePhrase);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays three tutorial prompts while the slider is live; RNR_2 and RNR_3 make the slider
        /// flash through AudioManager_AudioStarted, then input opens before the activity moves on
        /// to IntroducePhrase.
        /// </summary>
        [State(SliderTutorial)]
        public void SliderTutorialState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct1 = InitializeAudio("RNR_1", AudioType.Instruction);
                    break;

                case 1:
                    _slider.Ungray();
                    _slider.Enable();
                    _instruct2 = InitializeAudio("RNR_2", AudioType.Instruction);
                    // Each step loads the next prompt while the current one plays, so the
                    // following audio is ready when its step comes.
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;

                case 2:
                    _instruct3 = InitializeAudio("RNR_3", AudioType.Instruction);
                    StateManager.WaitFor(AudioManager.Play(_instruct2));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));
                    break;

                case 4:
                    // Opens input with a 15000 wait so the child can try the slider before step 5
                    // pauses and moves on.
                    EnableUserInput(15000, false);
                    break;

                case 5:
                    StateManager.WaitFor(Delay(2000));
                    break;

                case 6:
                    StateManager.GoToState(IntroducePhrase);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Resets the per-phrase counters and plays the target phrase with two prompts; it leaves
        /// input open, and the Play button handler leaves this state for PracticePhrase.
        /// </summary>
        [State(IntroducePhrase)]
        public void IntroducePhraseState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Per-phrase counters; _timesPracticed decides which prompts PracticePhrase
                    // plays, so it must be zero again for each new phrase.
                    _timesRecorded = 0;
                    _timesPracticed = 0;
                    DisableUserInput();
                    _slider.ButtonHighlight.Unhighlight();
                    _play.Ungray();
                    _play.Enable();
                    _record.Disable();
                    _record.Gray();
                    _targetPhrase = InitializeAudio(_rockData.PhraseDatas[_timesThrough].PhraseAudio, AudioType.Phrase);
                    break;

                case 1:
                    // For the first phrase the audio and prompts are waited on one by one; for
                    // later phrases they play without WaitFor and the controls open at once, so
                    // the child can press Play during the audio.
                    if (_timesThrough != 0)
                    {
                        AudioManager.Play(_targetPhrase);
                        _play.ShowNormal();
                        _play.Visible = true;
                        _play.Enable();
                        _slider.Ungray();
                        _slider.Enable();
                        EnableUserInput(15000, false);
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(_targetPhrase));
                    }
                    _instruct4 = InitializeAudio("RNR_4", AudioType.Instruction);
                    break;

                case 2:
                    // Same split as above: prompts are waited on only for the first phrase.
                    if (_timesThrough == 0)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    }
                    else
                    {
                        AudioManager.PlayInstruction(_instruct4);
                    }
                    break;

                case 3:
                    _play.ShowNormal();
                    _play.Visible = true;
                    _play.Enable();
                    _slider.Ungray();
                    _slider.Enable();
                    _instruct5 = InitializeAudio("RNR_5", AudioType.Instruction);
                    break;

                case 4:
                    if (_timesThrough == 0)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    }
                    else
                    {
                        AudioManager.PlayInstruction(_instruct5);
                    }
                    break;

                case 5:
                    _play.ButtonHighlight.Unhighlight();
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays the phrase video at the speed the slider chose, then returns the still's place to
        /// the controls and prompts the child to practise again or record.
        /// </summary>
        [State(PracticePhrase)]
        public void PracticePhraseState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disposes the video from the previous practice so each pass creates a fresh
                    // one.
                    if (_phrase != null)
                    {
                        _phrase.Dispose();
                        _phrase = null;
                        break;
                    }

                    break;

                case 1:
                    // The speed is read here, at the start of each practice, so a slider change
                    // made while waiting applies to the next Play press.
                    _phrase = _isSlow ? InitializeVideo(_rockData.PhraseDatas[_timesThrough].PhraseVideoSlow) : InitializeVideo(_rockData.PhraseDatas[_timesThrough].PhraseVideo);
                    DisableUserInput(true);
                    _slider.Disable();
                    _slider.Gray();
                    _record.Disable();
                    _record.Gray();
                    break;

                case 2:
                    _phrase.Resize(PhraseMaxWidth, PhraseMaxHeight, false);
                    _phrase.RegPoint = new Point(_phrase.Width / 2, _phrase.Height / 2);
                    _phrase.Location = PhraseLoc;
                    break;

                case 3:
                    _phrase.Visible = true;
                    _phraseStills[_timesThrough].Visible = false;
                    StateManager.WaitFor(_phrase.Play());
                    break;

                case 4:
                    _play.ShowNormal();
                    _play.Visible = true;
                    _play.Enable();
                    _record.Ungray();
                    _record.Enable();
                    // The Play handler increments _timesPracticed before entering this state, so
                    // the first practice sees 1 and gets RNR_6 and RNR_7; the second sees 2 and
                    // gets only RNR_8.
                    if (_timesPracticed <= 1)
                    {
                        _instruct6 = InitializeAudio("RNR_6", AudioType.Instruction);
                        _instruct7 = InitializeAudio("RNR_7", AudioType.Instruction);
                    }
                    else
                    {
                        _instruct8 = InitializeAudio("RNR_8", AudioType.Instruction);
                    }
                    break;

                case 5:
                    if (_timesPracticed <= 1)
                    {
                        AudioSequence A = new AudioSequence(_instruct6, _instruct7);
                        StateManager.WaitFor(AudioManager.PlayInstruction(A));
                    }
                    break;

                case 6:
                    if (_timesPracticed > 1)
                    {
                        // From the second practice on, Play is disabled and the slider stays
                        // grayed from step 1, leaving Record as the only choice.
                        _play.Disable(true);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct8));
                    }
                    break;

                // Only the first practice gives the slider back, so the child can switch speed
                // once before the choices narrow.
                case 7:
                    if (_timesPracticed <= 1)
                    {
                        _slider.Enable();
                        _slider.Ungray();
                    }
                    EnableUserInput(LongDelay, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Records the child for a time based on the phrase's word count while a mic visualizer
        /// shows input on the sound bar, then hands off to PromptToListen; the Stop button can cut
        /// this short.
        /// </summary>
        [State(RecordPhrase)]
        public void RecordPhraseState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct9 = InitializeAudio("RNR_9", AudioType.Instruction);
                    NavBar.LegacyHide();
                    _slider.Disable();
                    _slider.Gray();
                    _play.Disable();
                    _play.Gray();
                    _stop.Visible = true;
                    _stop.Enable();
                    _record.Visible = false;
                    // The recording name is per phrase, for example "phrase1" for _timesThrough 0;
                    // later steps use the same name for playback and storage.
                    _recordingName = "phrase" + (_timesThrough + 1);
                    // The visualizer is built from the sound bar graphic and placed at
                    // SoundBarLoc; step 3 and the Stop handler dispose it.
                    _micVisualizer = Factory.MicVisualizerFactory.Create(_soundBar, MediaSet, _soundBar.MediaName, VisualizationType.Vertical, 13, 0, 0, null, false);
                    _micVisualizer.Location = SoundBarLoc;
                    break;

                case 1:
                    // Permission was read when Record was pressed; without it the timed wait and
                    // prompts still run, but nothing is recorded.
                    if (_micUsePermission)
                    {
                        RecordingManager.Start(_recordingName);
                    }
                    break;

                case 2:
                    // The recording length comes from the phrase text; see GetDelayFromSentence
                    // for the worked value.
                    StateManager.WaitFor(Delay(GetDelayFromSentence()));
                    break;

                // When the time runs out the recording stops and the visualizer is disposed and
                // nulled, so the Stop handler's null check can tell that this already happened.
                case 3:
                    if (_micUsePermission)
                    {
                        RecordingManager.Stop();
                    }
                    _soundBar.Visible = false;
                    _micVisualizer.Visible = false;
                    _micVisualizer.Dispose();
                    _micVisualizer = null;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9));
                    break;

                case 4:
                    _record.Visible = true;
                    _stop.Visible = false;
                    _record.ButtonHighlight.Unhighlight();
                    _record.Disable();
                    _slider.Disable();
                    _slider.Gray();
                    _timesRecorded++;
                    // Record stays disabled and the slider grayed here, so only Listen Again can
                    // go on from PromptToListen.
                    StateManager.GoToState(PromptToListen);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Swaps the phrase video for the "RNR_2" still, enables Listen Again, and waits for the
        /// child to press it.
        /// </summary>
        [State(PromptToListen)]
        public void PromptToListenState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _stillShot = InitializeGraphic("RNR_2");
                    break;

                case 1:
                    if (_phrase != null)
                    {
                        _phrase.Dispose();
                        _phrase = null;
                    }
                    // Frees the practice video and centres the still in its place on PhraseLoc.
                    _stillShot.Resize(PhraseMaxWidth, PhraseMaxHeight, false);
                    _stillShot.RegPoint = new Point(_stillShot.Width / 2, _stillShot.Height / 2);
                    _stillShot.Location = PhraseLoc;
                    _listenAgain.Enable();
                    _listenAgain.Ungray();
                    _stop.Disable();
                    _stop.Visible = false;
                    _record.Gray();
                    _play.Gray();
                    _instruct10 = InitializeAudio("RNR_10", AudioType.Instruction);
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10));
                    break;

                case 3:
                    EnableUserInput(LongDelay, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays the child's recording, then the "_b" take of the phrase, then shows three stars;
        /// the step loop waits at step 8 until a star press jumps to step 9, which picks and plays
        /// a reward video before Finish.
        /// </summary>
        [State(ListenCompareRate)]
        public void ListenCompareRateState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _listenAgain.Disable();
                    _instruct11 = InitializeAudio("RNR_11", AudioType.Instruction);
                    // The backdrop is made once and reused for later phrases; OnMoveOnButton only
                    // hides it.
                    if (_videoBackdrop == null)
                    {
                        _videoBackdrop = InitializeGraphic("colored_video_backdrop");
                    }

                    SetupStars();
                    break;

                case 1:
                    if (_micUsePermission)
                    {
                        // Skipped when permission is missing, in which case the prompt in the next
                        // step follows straight away.
                        StateManager.WaitFor(RecordingManager.PlayRecording(_recordingName));
                    }
                    break;

                case 2:
                    _listenAgain.ShowNormal();
                    _listenAgain.Visible = true;
                    _listenAgain.Gray();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct11));
                    // The second take's name is the phrase audio name with "_b" added.
                    _targetPhrase_b = InitializeAudio(_rockData.PhraseDatas[_timesThrough].PhraseAudio + "_b", AudioType.Phrase);
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_targetPhrase_b));
                    break;

                case 4:
                    _stillShot.Dispose();
                    _videoBackdrop.ZIndex = BackdropZIndex;
                    _videoBackdrop.Visible = true;
                    _videoBackdrop.Location = PhraseLoc;
                    _videoBackdrop.Resize(PhraseMaxWidth, PhraseMaxHeight, false);
                    _videoBackdrop.RegPoint = new Point(_videoBackdrop.Width / 2, _videoBackdrop.Height / 2);
                    // Lays the three stars out in a row 60 apart: X = 350, 410 and 470 at Y 225.
                    for (var i = 0; i < _stars.Count; i++)
                    {
                        _stars[i].Location = new Point(StarLoc.X + (60 * i), StarLoc.Y);
                        _stars[i].Enable();
                    }
                    break;

                case 5:
                    _instruct12 = InitializeAudio("RNR_12", AudioType.Instruction);
                    _instruct13 = InitializeAudio("RNR_13", AudioType.Instruction);
                    _instruct14 = InitializeAudio("RNR_14", AudioType.Instruction);
                    break;

                case 6:
                    // Played without WaitFor, so the stars can take a press while the prompts run;
                    // the press handler interrupts the audio.
                    AudioManager.Play(new AudioSequence(_instruct12, _instruct13, _instruct14), false);
                    AudioManager.SetLastInstruction(_instruct14);
                    break;

                case 7:
                    if (_timesThrough >= 0)
                    {
                        EnableUserInput(LongDelay, false);
                    }
                    break;

                // Repeats this step until a star's Pressed handler calls GoToInteraction(9).
                case 8:
                    StateManager.RepeatInteraction();
                    break;

                // The video number comes from how many stars the press grayed.
                case 9:
                    DisableUserInput();
                    var index = GetVidNumberFromStarCount();
                    _rewardVideo = InitializeVideo("RNR_" + index);
                    break;

                case 10:
                    // The reward video sits one layer above the backdrop and below the stars, 90
                    // lower than the phrase position, at (408,349).
                    _rewardVideo.ZIndex = BackdropZIndex + 1;
                    _rewardVideo.Resize(PhraseMaxWidth, PhraseMaxHeight);
                    _rewardVideo.RegPoint = new Point(_rewardVideo.Width / 2, _rewardVideo.Height / 2);
                    _rewardVideo.Location = new Point(PhraseLoc.X, PhraseLoc.Y + 90);
                    break;

                case 11:
                    StateManager.WaitFor(_rewardVideo.Play());
                    break;

                case 12:
                    _rewardVideo.Dispose();
                    StateManager.GoToState(Finish);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Offers MoveOn when more phrases remain, or LetsGo on the last one, and re-enables Record
        /// so the same phrase can be recorded again.
        /// </summary>
        [State(Finish)]
        public void FinishState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _stars.ForEach(star =>
                    {
                        star.Disable();
                    });
                    _instruct15 = InitializeAudio("RNR_15", AudioType.Instruction);
                    // With 3 phrases, _timesThrough 0 and 1 get MoveOn (RNR_16), and 2 = Count - 1
                    // gets LetsGo (RNR_17); this is what keeps OnMoveOnButton's increment within
                    // the still list.
                    if (_timesThrough < _rockData.PhraseDatas.Count - 1)
                    {
                        NavBar.EnableButton(NavBarButton.MoveOn, false);
                        _instruct16 = InitializeAudio("RNR_16", AudioType.Instruction);
                        _finalInstruct = new AudioSequence(_instruct15, _instruct16);
                    }
                    else
                    {
                        NavBar.EnableButton(NavBarButton.LetsGo, false);
                        _instruct17 = InitializeAudio("RNR_17", AudioType.Instruction);
                        _finalInstruct = new AudioSequence(_instruct15, _instruct17);
                    }
                    // Only later phrases open input before the closing prompts.
                    if (_timesThrough > 0)
                    {
                        EnableUserInput(15000, false);
                    }
                    break;

                case 1:
                    NavBar.LegacyShow(false, false);
                    // Pressing Record again goes back to RecordPhrase for the same phrase and the
                    // same recording name.
                    _record.Ungray();
                    _record.Enable();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_finalInstruct));
                    break;

                case 2:
                    EnableUserInput(LongDelay, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Makes the control each prompt talks about flash while that audio plays;
        /// AudioManager_AudioStopped undoes each case by the same name, and names that are not
        /// listed are ignored.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "RNR_2":
                case "RNR_3":
                    _slider.StartFlashing();
                    break;

                case "RNR_5":
                case "RNR_6":
                    _play.StartFlashing();
                    break;

                case "RNR_7":
                case "RNR_8":
                case "RNR_15":
                    _record.StartFlashing();
                    break;

                case "RNR_9":
                    _stop.StartFlashing();
                    break;

                case "RNR_10":
                    _listenAgain.StartFlashing();
                    break;

                // RNR_12 flashes only the first star and RNR_13 flashes all three; both play only
                // in ListenCompareRate after SetupStars has filled _stars.
                case "RNR_12":
                    _stars[0].StartFlashing();
                    break;

                case "RNR_13":
                    _stars.ForEach(star => 
                    {
                        star.StartFlashing();
                    });
                    break;

                case "RNR_16":
                    NavBar.Highlight(NavBarButton.MoveOn);
                    break;

                case "RNR_17":
                    NavBar.Highlight(NavBarButton.LetsGo);
                    break;
            }
        }

        /// <summary>
        /// Mirrors AudioManager_AudioStarted case for case, so a control flashes only while its
        /// prompt is playing.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "RNR_2":
                case "RNR_3":
                    _slider.StopFlashing();
                    break;

                case "RNR_5":
                case "RNR_6":
                    _play.StopFlashing();
                    break;

                case "RNR_7":
                case "RNR_8":
                case "RNR_15":
                    _record.StopFlashing();
                    break;

                case "RNR_9":
                    _stop.StopFlashing();
                    break;

                case "RNR_10":
                    _listenAgain.StopFlashing();
                    break;

                case "RNR_12":
                    _stars[0].StopFlashing();
                    break;

                case "RNR_13":
                    _stars.ForEach(star =>
                    {
                        star.StopFlashing();
                    });
                    break;

                case "RNR_16":
                    NavBar.Unhighlight(NavBarButton.MoveOn);
                    break;

                case "RNR_17":
                    NavBar.Unhighlight(NavBarButton.LetsGo);
                    break;
            }
        }

        /// <summary>
        /// Moves to the next phrase: swaps the still, clears the rating stars, resets the controls,
        /// stores the recordings and restarts at IntroducePhrase.
        /// </summary>
        public override void OnMoveOnButton()
        {
            // The current still is hidden before the index moves; after the increment every
            // _phraseStills access refers to the next phrase.
            _phraseStills[_timesThrough].Visible = false;
            _timesThrough++;
            // Centres the new still on PhraseLoc in the still layer, as Setup does for the first
            // one.
            _phraseStills[_timesThrough].Resize(PhraseMaxWidth, PhraseMaxHeight, true);
            _phraseStills[_timesThrough].RegPoint = new Point(_phraseStills[_timesThrough].Width / 2, _phraseStills[_timesThrough].Height / 2);
            _phraseStills[_timesThrough].Location = PhraseLoc;
            _phraseStills[_timesThrough].ZIndex = PhraseStillZIndex;
            _phraseStills[_timesThrough].Visible = true;
            _videoBackdrop.Visible = false;
            _stars.ForEach(star =>
            {
                star.Dispose();
            });
            _slider.Enable();
            _slider.Ungray();
            _record.StopFlashing(); //if move on, stop flashing record button
            _record.Disable();
            _stop.Visible = false;
            // MoveOn is disabled again here; Finish re-enables it only while more phrases remain.
            NavBar.DisableButton(NavBarButton.MoveOn);
            DisableUserInput();
            // Stores the recording under the current _recordingName, which still names the phrase
            // just finished because RecordPhrase has not yet run for the new one.
            StoreRecordings();
            StateManager.GoToState(IntroducePhrase);
        }

        /// <summary>
        /// Detaches the slider drag handlers from InputManager in case a drag is still under way,
        /// and stores the last recording before the base class handles leaving the activity.
        /// </summary>
        public override void OnLetsGoButton()
        {
            // These handlers are attached to the global InputManager for each drag, so they are
            // removed here as well as in _slider_PressEnded.
            InputManager.PressMoved -= _slider_PressMoved;
            InputManager.PressEnded -= _slider_PressEnded;
            _slider.PressBegan -= _slider_PressStarted;
            StoreRecordings();
            base.OnLetsGoButton();
        }

        /// <summary>
        /// Wraps the raw audio of the current recording with the display name "Rock n Record -
        /// phraseN" and hands it to the base StoreRecordings.
        /// </summary>
        private void StoreRecordings()
        {
            StoreRecordings(new RecordingInfo
            {
                RawAudioData = RecordingManager.GetRawAudioData(_recordingName),
                RecordingName = string.Format("Rock n Record - {0}", _recordingName)
            });
        }

        /// <summary>
        /// Adds press-begin and press-end handlers that highlight and unhighlight the sprite; each
        /// call adds another pair, so it runs once per button in Setup.
        /// </summary>
        private static void SetupHighlight(IButtonSprite g)
        {
            g.PressBegan += ((s, e) => { g.Highlight(); });
            g.PressEnded += ((s, e) => { g.Unhighlight(); });
        }

        #endregion Main Methods

        #region Event Handlers

        /// <summary>
        /// Stops all audio and locks the other buttons before the practice video state.
        /// </summary>
        private void _play_MouseLeftButtonClick(object sender, PressEventArgs e)
        {
            DisableUserInput();
            AudioManager.InterruptAllAudio();
            _play.StopFlashing();
            _play.ButtonHighlight.Unhighlight();
            _play.Disable();
            _play.ShowDepressed();
            _slider.ButtonHighlight.Unhighlight();
            _record.Disable();
            _record.StopFlashing();
            _record.ButtonHighlight.Unhighlight();
            // Counted before entering PracticePhrase, which reads the new value to choose prompts.
            _timesPracticed++;
            StateManager.GoToState(PracticePhrase);
        }

        /// <summary>
        /// Checks mic permission, stops audio, locks every other control, removes any rating stars
        /// and starts RecordPhrase.
        /// </summary>
        private void _record_MouseLeftButtonClick(object sender, PressEventArgs e)
        {
            // Permission is read at each press, so RecordPhrase and ListenCompareRate use the
            // answer current at the start of that recording.
            _micUsePermission = RecordingManager.HasPermission();
            _timesRecorded++;
            NavBar.DisableButton(NavBarButton.LetsGo);
            NavBar.DisableButton(NavBarButton.MoveOn);
            AudioManager.InterruptAllAudio();
            _record.StopFlashing();
            _record.Disable();
            _record.ButtonHighlight.Unhighlight();
            _record.Visible = false;
            _slider.ButtonHighlight.Unhighlight();
            _slider.Disable(true);
            _play.Disable();
            _play.ButtonHighlight.Unhighlight();
            _listenAgain.Disable();
            // Stars left from an earlier rating are unhighlighted and disposed; the null check
            // skips empty slots in the list.
            _stars.ForEach(star =>
            {
                if (star != null)
                {
                    star.Unhighlight();
                    star.Dispose();
                }
            });
            StateManager.GoToState(RecordPhrase);
        }

        /// <summary>
        /// Ends a recording early: stops the recorder, removes the visualizer if RecordPhrase has
        /// not already, restores Record and jumps to PromptToListen.
        /// </summary>
        private void _stop_MouseLeftButtonClick(object sender, PressEventArgs e)
        {
            RecordingManager.Stop();
            // RecordPhrase step 3 disposes and nulls the visualizer, so a press after that finds
            // null and skips this block.
            if (_micVisualizer != null)
            {
                _micVisualizer.Visible = false;
                _micVisualizer.Dispose();
                _micVisualizer = null;
            }
            _record.Visible = true;
            _stop.Visible = false;
            _record.Unhighlight();
            _record.Disable();
            _slider.Gray();
            _timesRecorded++;
            StateManager.GoToState(PromptToListen);
        }

        /// <summary>
        /// Stops audio, presses the button in and locks the other controls before ListenCompareRate
        /// plays the recording.
        /// </summary>
        private void _listenAgain_MouseLeftButtonClick(object sender, PressEventArgs e)
        {
            DisableUserInput();
            AudioManager.InterruptAllAudio();
            _listenAgain.Disable();
            _listenAgain.ButtonHighlight.Unhighlight();
            _listenAgain.StopFlashing();
            _listenAgain.ShowDepressed();
            _stop.Visible = false;
            _slider.ButtonHighlight.Unhighlight();
            _play.Disable();
            _play.ButtonHighlight.Unhighlight();
            _record.Disable();
            _record.ButtonHighlight.Unhighlight();
            StateManager.GoToState(ListenCompareRate);
        }

        /// <summary>
        /// Ends a drag: detaches the global move/end handlers and sets the speed by which half of
        /// the track the knob stopped in.
        /// </summary>
        private void _slider_PressEnded(object sender, PressEventArgs e)
        {
            InputManager.PressMoved -= _slider_PressMoved;
            InputManager.PressEnded -= _slider_PressEnded;
            // (475 + 520) / 2 = 497 in integer division; a knob at Y 498 or lower on screen
            // selects slow, and one at 497 or higher selects normal.
            var middle = (SliderLocTop.Y + SliderLocBottom.Y) / 2;
            _isSlow = _slider.Location.Y > middle;
        }

        /// <summary>
        /// Follows the pointer vertically, keeping the knob centred on the pointer and inside the
        /// track.
        /// </summary>
        private void _slider_PressMoved(object sender, PressEventArgs e)
        {
            var height = _slider.Height;
            // For example, with a knob height of 30 and the pointer at Y 540, 540 - 15 = 525 is
            // clamped to 520; a pointer at 480 gives 465, which is clamped to 475.
            var newYPos = Math.Max(SliderLocTop.Y, Math.Min(SliderLocBottom.Y, e.Point.Y - (height / 2)));
            _slider.Location = new Point(_slider.Location.X, newYPos);
        }

        /// <summary>
        /// Moves and releases are taken from InputManager, not the sprite, so the drag goes on even
        /// when the pointer leaves the knob.
        /// </summary>
        private void _slider_PressStarted(object sender, PressEventArgs e)
        {
            InputManager.PressMoved += _slider_PressMoved;
            InputManager.PressEnded += _slider_PressEnded;
        }

        private int GetDelayFromSentence()
        {
            // Split() with no arguments splits on whitespace, so runs of spaces add empty entries
            // to the count.
            var len = _rockData.PhraseDatas[_timesThrough].Phrase.Split();
            return (len.Length * 2000) + 2000;
        }

        /// <summary>
        /// Pressing star index i grays stars 0..i, so the gray count is 1–3 and picks one of three
        /// groups of reward videos; a count of 0 gives index 0.
        /// </summary>
        private int GetVidNumberFromStarCount()
        {
            // The count is taken from the gray state that the star's Pressed handler set just
            // before calling GoToInteraction(9).
            var numGrayedStars = _stars.Count(x => x.IsGrayed);
            int index;
            switch (numGrayedStars)
            {
                case 1: index = Random(3) + 3; break; // 3 - 5 inclusive
                case 2: index = Random(3) + 13; break; // 13 - 15 inclusive
                case 3: index = Random(3) + 16; break; // 16 - 18 inclusive
                default: index = 0; break;
            }
            return index;
        }

        /// <summary>
        /// Builds three fresh, pressable stars for one rating; the earlier list is replaced, and
        /// its stars were already disposed by the Record or MoveOn handlers.
        /// </summary>
        private void SetupStars()
        {
            // A new list is made on each call, so a rating never sees stars from an earlier
            // phrase.
            _stars = new List<IGraphic>();
            for (var i = 0; i < 3; i++)
            {
                _stars.Add(InitializeGraphic("star"));
                _stars[i].ZIndex = BackdropZIndex + 2;
                // Each star keeps its own position in Vars["Index"], so the shared handlers know
                // how many stars to highlight or gray.
                _stars[i].Vars["Index"] = i;
                _stars[i].HighlightSprite = InitializeGraphic("star_rollover", _stars[i]);
                _stars[i].GraySprite = InitializeGraphic("star_hi", _stars[i]);
                // While pressed, a star highlights itself and every star to its left; for example,
                // holding the third star (index 2) highlights all three.
                _stars[i].PressBegan += ((s, e) =>
                {
                    AudioManager.InterruptAllAudio();
                    var g = s as IGraphic;
                    if (g == null)
                    {
                        return;
                    }
                    var index = (int)g.Vars["Index"];
                    for (var z = 0; z <= index; z++)
                    {
                        _stars[z].Highlight();
                    }
                });
                _stars[i].PressEnded += ((s, e) =>
                {
                    _stars.ForEach(star => star.Unhighlight());
                });
                // A completed press grays stars 0..index as the rating, then jumps past the
                // waiting loop at step 8 to step 9 of ListenCompareRate.
                _stars[i].Pressed += ((s, e) =>
                {
                    var g = s as IGraphic;
                    if (g == null)
                    {
                        return;
                    }
                    var index = (int)g.Vars["Index"];
                    for (var z = 0; z <= index; z++)
                    {
                        _stars[z].Gray();
                    }
                    // Step 9 reads the gray count to pick the reward video, so the graying has to
                    // happen before this jump.
                    StateManager.GoToInteraction(9);
                });
            }
        }

        #endregion Event Handlers
    }
}
