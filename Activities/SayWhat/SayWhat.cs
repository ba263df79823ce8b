/*
 * Runs a listening quiz, one phrase set at a time from the dataset. For each set it plays a video
 * with the target phrase missing, shows phrase buttons (the correct phrase plus distracters) in
 * shuffled slots, and has the student pick one and confirm with a check mark. Each [State] method
 * switches on StateManager.Interaction, so its cases run as ordered steps, and steps that start
 * media pass the wait event to StateManager.WaitFor. Control goes from Introduction to TestPhrase,
 * with optional Replay, then to Incorrect on a confirmed wrong choice, then to Correct. Correct
 * advances _currPhraseSet and loops back to TestPhrase until all sets are done, then goes to
 * Finish. Per-set sprites, texts and audio live in parallel lists where index 0 is the correct
 * phrase, and _scoring collects per-phrase results for Finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Media;

namespace Imagine.Activities.SayWhat
{
    [ProductFeature(Product.ELW)]
    [ActivitySequenceName("SayWhat")]
    [ActivityVisibility(ReleaseLevel.Visible, ReleaseVisibility.Public)]
    public class SayWhat : Activity
    {
        #region Member Variables
        /// <summary>
        /// State numbers used by the [State] attributes and by every GoToState call; within a
        /// state, StateManager.Interaction selects the step.
        /// </summary>
        protected const int IntroductionStateNum = 1;
        protected const int TestPhraseStateNum = 2;
        protected const int ReplayStateNum = 3;
        protected const int IncorrectStateNum = 4;
        protected const int CorrectStateNum = 5;
        protected const int FinishStateNum = 6;

        /// <summary>
        /// Gray level applied to the red, green and blue channels of distracter text when
        /// DisableButton dims it; alpha stays at byte.MaxValue.
        /// </summary>
        private const int RGBGrayValue = 190;

        private const double CheckMarkSize = 0.6;
        private const double CheckMarkOpacity = 0.5;

        /// <summary>
        /// Size every video is resized to before it plays at _videoLocation.
        /// </summary>
        private const int VideoWidth = 668;
        private const int VideoHeight = 375;
        private const int FontSize = 20;
        /// <summary>
        /// Width given to each phrase label with word wrap on, so long phrase text wraps at this
        /// width.
        /// </summary>
        private const int TextWrapSize = 200;
        private const int ProgressDotsYPosition = 566;
        private const int CheckmarkYPosition = 572;

        /// <summary>
        /// Wait event from the correct phrase's audio, set in the phrase button handler; Correct
        /// waits on it so the phrase finishes before the reward sequence continues.
        /// </summary>
        private WaitEvent _audioFinished;

        private IGraphic _background;
        private IGraphic _stillShot;

        private SayWhatDatasetData _datasetData;
        private List<SayWhatPhraseData> _phrases;
        
        private IAudio _testWhatLearned;
        private IAudio _goingSeeVideo;
        private IAudio _whichPhrase;
        private IAudio _close;
        private IAudio _clickToHearCorrect;
        private IAudio _clickLetsGo;
        private IAudio _affirmation;
        private IAudio _ding;
        
        /// <summary>
        /// Per-set parallel lists: entry i of the buttons, dimmed buttons, names and audios all
        /// describe the same phrase, with index 0 the correct one. TestPhrase case 0 rebuilds them
        /// for each set, and Reset disposes them.
        /// </summary>
        private List<IButtonSprite> _phraseButtons;
        private List<IButtonSprite> _phraseButtonsDisabled;

        private readonly IProgressDotsFactory _progressDotsFactory;
        private IProgressDots _progressDots;

        private List<IText> _phraseNames;
        private List<IAudio> _phraseAudios;

        private IButtonSprite _replayButton;
        private readonly Point _replayButtonLocation = new Point(300, 140);

        private IButtonSprite _checkMark;
        private readonly Point _checkMarkLocation = new Point(620, 423);

        private IVideo _missingTargetPhraseVideo;
        private IVideo _targetPhraseVideo;
        private readonly Point _videoLocation = new Point(59, 17);

        /// <summary>
        /// Set by _whichPhrase_Started when a button is already highlighted, so that
        /// _whichPhrase_Stopped leaves flashing alone; cleared on every stop.
        /// </summary>
        private bool _buttonClicked;
        /// <summary>
        /// Index into _phrases of the set in progress; only Reset increments it, and Correct
        /// compares it with _phrases.Count to choose TestPhrase or Finish.
        /// </summary>
        private int _currPhraseSet;
        /// <summary>
        /// Number of buttons per set, computed once in Introduction from the set at index 0 and
        /// reused for every later set.
        /// </summary>
        private int _totalPhrases;

        /// <summary>
        /// Stays true until a wrong answer is confirmed in the current set. Incorrect clears it,
        /// and Correct uses it to choose the green or gold reward and the score, then restores it.
        /// </summary>
        private bool _firstResponseCorrect = true;

        /// <summary>
        /// Keyed by GetScoringString of the correct phrase text; true means correct on the first
        /// try. If the same phrase appears in two sets, the later result overwrites the earlier
        /// one.
        /// </summary>
        private Dictionary<string, bool> _scoring;

        /// <summary>
        /// Shuffled in place in Correct, and element 0 is played, so each first-try success gets a
        /// random one of these clips.
        /// </summary>
        private readonly string[] _affirmations =
            {
                "SW_2_lily",
                "SW_39_lily",
                "SW_3_lily",
                "SW_4_lily"
            };

        /// <summary>
        /// Read-only access to per-set objects: null before TestPhrase first runs, and holding
        /// disposed items after Reset until the next set is built.
        /// </summary>
        protected List<IText> test_phraseNames
        {
            get { return _phraseNames; }
        }

        protected List<IButtonSprite> test_phraseButtons
        {
            get { return _phraseButtons; }
        }

        protected IButtonSprite test_replayButton
        {
            get { return _replayButton; }
        }

        protected IButtonSprite test_checkMark
        {
            get { return _checkMark; }
        }

        /// <summary>
        /// Screen slots for the phrase buttons. The array is shuffled in place on every TestPhrase
        /// entry and button i takes slot i, so DisableButton finds a button's slot by the same
        /// index. Only three slots exist, so a set must not yield more than three buttons.
        /// </summary>
        private readonly Point[] _phraseLocations =
        {
            new Point(16, 438), 
            new Point(279, 438), 
            new Point(540, 438), 
        };

        #endregion

        #region Constructors

        /// <summary>
        /// The factory is kept for Introduction, which builds the progress dots once the number of
        /// sets is known.
        /// </summary>
        public SayWhat(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory)
            : base(dependencies)
        {
            _progressDotsFactory = progressDotsFactory;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Can be used to initialize the activity before it is actually started.
        /// </summary>
        protected override void Init()
        {
            // Loads the phrase sets for the current DataSet; _phrases must not be empty, because
            // Introduction reads index 0.
            _datasetData = new SayWhatDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _phrases = _datasetData.Phrases;
            _scoring = new Dictionary<string, bool>();
        }
        #endregion


        #region State Methods

        [State(IntroductionStateNum)]
        public void Introduction()
        {
            switch (StateManager.Interaction)
            {
                // Introduction
                case 0:
                    _background = InitializeGraphic("background");
                    _stillShot = InitializeGraphic(_phrases[_currPhraseSet].PhraseStillShot);
                    _testWhatLearned = InitializeAudio("SW_5_lily");
                    _goingSeeVideo = InitializeAudio("SW_6_lily");
                    _ding = InitializeAudio("DingSfx", AudioType.SFX);

                    _checkMark = InitializeButtonSprite("checkmark", "checkmark_hi", "checkmark");
                    _checkMark.Visible = false;

                    // The button count comes from the first set only; for example, one correct
                    // phrase and two distracters gives 3.
                    _totalPhrases = _phrases[_currPhraseSet].DistracterPhrases.Count + _phrases[_currPhraseSet].CorrectPhrase.Count;
                    // One progress dot per phrase set; the download is awaited so that case 1 can
                    // initialize the dots.
                    _progressDots = _progressDotsFactory.Create(_phrases.Count, 5);
                    StateManager.WaitFor(_progressDots.Download());
                    break;
                case 1:
                    _progressDots.Initialize();
                    _progressDots.CenterOnScreenAtY(555);
                    _progressDots.Hide();
                    // This assignment replaces the position from CenterOnScreenAtY; the dots stay
                    // hidden until TestPhrase shows them.
                    _progressDots.Location = new Point(45, ProgressDotsYPosition);

                    // Centers the check mark horizontally in an 800-wide area and vertically on
                    // CheckmarkYPosition; for a 60 by 40 mark this gives (370, 552).
                    _checkMark.Location = new Point((800 - _checkMark.Width)/2, CheckmarkYPosition - _checkMark.Height/2);

                    _background.Location = Point.Origin;
                    // The still shot fills the video area until a video plays over it.
                    _stillShot.Location = _videoLocation;
                    StateManager.WaitFor(AudioManager.Play(_testWhatLearned));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_goingSeeVideo));
                    break;
                case 3:
                    // Play the ding unless the language is English.
                    if (Student.L1 != Language.English_US)
                    {
                        StateManager.WaitFor(AudioManager.Play(_ding));
                    }
                    break;
                case 4:
                    // Dispose of audio that is no longer needed.
                    _testWhatLearned.Dispose();
                    _goingSeeVideo.Dispose();
                    // TestPhrase starts at Interaction 0, which builds the first set's buttons.
                    StateManager.GoToState(TestPhraseStateNum);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
            
        [State(TestPhraseStateNum)]
        public void TestPhrase()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Case 0 builds all per-set objects and runs again for each new set after
                    // Correct. Every list starts fresh because Reset has already disposed the
                    // previous set's items.
                    _progressDots.Show();
                    _checkMark.Disable();
                    _missingTargetPhraseVideo = InitializeVideo(_phrases[_currPhraseSet].MissingPhraseVideoName);
                    _whichPhrase = InitializeAudio("SW_7_lily");
                    _phraseNames = new List<IText>();
                    _phraseAudios = new List<IAudio>();
                    _phraseButtons = new List<IButtonSprite>();
                    _phraseButtonsDisabled = new List<IButtonSprite>();

                    for (int i = 0; i < _totalPhrases; i++)
                    {
                        _phraseButtons.Add(InitializeButtonSprite("phrase_button", "phrase_button_hi", "phrase_button_hi"));
                        _phraseButtonsDisabled.Add(InitializeButtonSprite("phrase_button_dim"));
                        IText phraseName;
                        IAudio phraseAudio;

                        // Index 0 always holds the correct phrase, and later indices map to
                        // distracters offset by one; the press handler, DisableButton and scoring
                        // rely on this.
                        if (i == 0)
                        {
                            phraseName = InitializeText(_phrases[_currPhraseSet].CorrectPhrase[i].PhraseName);
                            phraseAudio = InitializeAudio(_phrases[_currPhraseSet].CorrectPhrase[i].PhraseAudioName, AudioType.Content);
                        }
                        else
                        {
                            phraseName =
                                InitializeText(
                                    _phrases[_currPhraseSet].DistracterPhrases[i - 1].PhraseName);
                            phraseAudio =
                                InitializeAudio(
                                    _phrases[_currPhraseSet].DistracterPhrases[i - 1].PhraseAudioName, AudioType.Content);
                        }

                        _phraseAudios.Add(phraseAudio);
                        _phraseNames.Add(phraseName);
                    }

                    // Created for each set because Incorrect and Correct dispose it.
                    _replayButton = InitializeButtonSprite("replay", "replay_hi", "replay_hi_bak");
                    break;

                case 1:
                    _checkMark.Visible = false;
                    // Shuffling changes which slot each index gets, so the correct button is not
                    // always in the same place.
                    _phraseLocations.Shuffle(RandomFactory);

                    for (int i = 0; i < _phraseButtons.Count; i++)
                    {
                        _phraseButtons[i].Visible = true;
                        _phraseButtons[i].Location = _phraseLocations[i];
                        _phraseButtons[i].CenterRegPoint();
                        _phraseNames[i].FontSize = FontSize;
                        _phraseNames[i].Center();
                        _phraseNames[i].WordWrap = true;
                        _phraseNames[i].Width = TextWrapSize;
                        _phraseNames[i].CenterRegPoint();
                        _phraseNames[i].Location = _phraseButtons[i].Location;
                       
                        // Attached once to each newly built button. Any press stops the
                        // instruction and clears flashing and highlights on visible buttons, then
                        // highlights the pressed button and plays its audio.
                        _phraseButtons[i].Pressed += delegate(object sender, PressEventArgs args)
                        {
                            if (_whichPhrase.IsPlaying)
                            {
                                _whichPhrase.Stop();
                            }

                            foreach (IButtonSprite button in
                                _phraseButtons.Where(button => button.Visible))
                            {
                                button.StopFlashing();
                                button.Unhighlight();
                            }

                            // Correct button: its audio's wait event is kept for Correct. After a
                            // confirmed wrong answer, the press goes straight to Correct;
                            // otherwise the student must still press the check mark to confirm.
                            if (sender == _phraseButtons[0])
                            {
                                _phraseButtons[0].Highlight();
                                _audioFinished = AudioManager.Play(_phraseAudios[0]);

                                if (!_firstResponseCorrect)
                                {
                                    StateManager.GoToState(CorrectStateNum);
                                    return;
                                }

                                _checkMark.Visible = true;
                                _checkMark.Enable();
                                _checkMark.StartFlashing();
                                return;
                            }

                            // Wrong button: the check mark is offered for confirmation, and
                            // CheckMark_Pressed then goes to Incorrect because button 0 is not
                            // highlighted.
                            _checkMark.Visible = true;
                            _checkMark.Enable();
                            _checkMark.StartFlashing();

                            // Any sender other than buttons 0 and 1 is handled as button 2, so
                            // this handler assumes three buttons.
                            if (sender == _phraseButtons[1])
                            {
                                _phraseButtons[1].Highlight();
                            }
                            else
                            {
                                _phraseButtons[2].Highlight();
                            }

                            AudioManager.Play(sender == _phraseButtons[1] ? _phraseAudios[1] : _phraseAudios[2]);
                        };
                    }

                    // The still shot is hidden while the video plays and restored in case 2.
                    _missingTargetPhraseVideo.Visible = true;
                    _stillShot.Visible = false;
                    _missingTargetPhraseVideo.Location = _videoLocation;
                    _missingTargetPhraseVideo.Resize(VideoWidth, VideoHeight);
                    StateManager.WaitFor(_missingTargetPhraseVideo.Play());
                    break;

                case 2:
                    _missingTargetPhraseVideo.Visible = false;
                    // Disposed after playing once; Replay loads it again by name.
                    _missingTargetPhraseVideo.Dispose();
                    _stillShot.Visible = true;
                    _replayButton.Location = _replayButtonLocation;
                    // _replayButton and _whichPhrase are new for each set, so these subscriptions
                    // are not duplicated.
                    _replayButton.Pressed += delegate { StateManager.GoToState(ReplayStateNum); };
                    _whichPhrase.Started += _whichPhrase_Started;
                    _whichPhrase.Stopped += _whichPhrase_Stopped;
                    AudioManager.PlayInstruction(_whichPhrase);
                    break;

                case 3:
                    // The check mark is reused across sets, so removing before adding keeps a
                    // single subscription even though this case runs once per set.
                    _checkMark.Pressed -= CheckMark_Pressed;
                    _checkMark.Pressed += CheckMark_Pressed;
                    foreach (var b in _phraseButtons)
                    {
                        b.Enable();
                    }
                    _replayButton.Enable();
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ReplayStateNum)]
        public void Replay()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Clears any pending choice so the student must choose again after the replay;
                    // InterruptAllAudio also cuts off instruction or phrase audio that is still
                    // playing.
                    foreach (IButtonSprite button in _phraseButtons)
                    {
                        button.Unhighlight();
                    }
                    _checkMark.StopFlashing();
                    _checkMark.Visible = false;
                    AudioManager.InterruptAllAudio();

                    // Loaded again because TestPhrase disposed it after the first playback; case 3
                    // disposes it again.
                    _missingTargetPhraseVideo = InitializeVideo(_phrases[_currPhraseSet].MissingPhraseVideoName);
                    DisableUserInput(true);
                    break;

                case 1:
                    _replayButton.Visible = false;
                    _missingTargetPhraseVideo.Location = _videoLocation;
                    _missingTargetPhraseVideo.Resize(VideoWidth, VideoHeight);
                    _missingTargetPhraseVideo.Visible = true;
                    _stillShot.Visible = false;
                    StateManager.WaitFor(_missingTargetPhraseVideo.Play());
                    break;

                case 2:
                    _missingTargetPhraseVideo.Visible = false;
                    _stillShot.Visible = true;
                    // Not passed to WaitFor, so case 3 re-enables input while the prompt may still
                    // be playing.
                    AudioManager.Play(_whichPhrase);
                    _replayButton.Visible = true;
                    break;

                case 3:
                    _missingTargetPhraseVideo.Dispose();
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(IncorrectStateNum)]
        public void Incorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Marks this set's dot inactive. A later Correct for this set does not make it
                    // active, because _firstResponseCorrect is now false.
                    _progressDots.SetStatus(ProgressDotStatus.Inactive, _currPhraseSet);
                    _checkMark.Visible = false;
                    _firstResponseCorrect = false;
                    DisableUserInput(true);
                    _close = InitializeAudio("SW_8_lily");
                    _clickToHearCorrect = InitializeAudio("SW_9_lily");
                    break;
                case 1:
                    _replayButton.Visible = false;
                    _replayButton.Dispose();
                    // Dims both distracters, so the correct button is the only choice left; a
                    // press on it now goes straight to Correct.
                    DisableButton(1);
                    DisableButton(2);
                    StateManager.WaitFor(AudioManager.Play(_close));
                    break;
                case 2:
                    AudioManager.PlayInstruction(_clickToHearCorrect);
                    // The flashing prompts the student to press the correct button, and the press
                    // handler stops it.
                    _phraseButtons[0].StartFlashing();
                    _close.Dispose();
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CorrectStateNum)]
        public void Correct()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Non-null once Incorrect has run in any set.
                    if (_clickToHearCorrect != null)
                    {
                        _clickToHearCorrect.Dispose();
                    }

                    DisableUserInput(true);

                    // On a first-try success the set gets an active dot, a green booster bit, a
                    // true score and a random affirmation; otherwise it gets a gold bit and a
                    // false score. Both record under the key built from the correct phrase text at
                    // index 0.
                    if (_firstResponseCorrect)
                    {
                        _progressDots.SetStatus(ProgressDotStatus.Active, _currPhraseSet);
                        RewardManager.AddBoosterBit(BoosterBitColor.Green);
                        _scoring[GetScoringString(_phraseNames[0].GetText())] = true;
                        _affirmations.Shuffle(RandomFactory);
                        _affirmation = InitializeAudio(_affirmations[0], AudioType.Content);
                    }
                    else
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Gold);
                        _scoring[GetScoringString(_phraseNames[0].GetText())] = false;
                    }

                    _targetPhraseVideo = InitializeVideo(_phrases[_currPhraseSet].TargetPhraseVideoName);
                    // Waits for the correct phrase audio that the button press started.
                    StateManager.WaitFor(_audioFinished);
                    break;

                case 1:
                    _checkMark.Visible = false;
                    // Swaps the correct button for its dimmed copy in the same slot; its text
                    // keeps its color because DisableButton grays only other indices.
                    DisableButton(0);

                    // Hides every other button, including dimmed copies shown by Incorrect, so
                    // only the answer stays on screen.
                    for (int i = 1; i < _phraseButtons.Count; i++)
                    {
                        _phraseButtonsDisabled[i].Visible = false;
                        _phraseButtons[i].Visible = false;
                        _phraseNames[i].Visible = false;
                    }

                    if (_replayButton != null)
                    {
                        _replayButton.Dispose();
                    }

                    if (_firstResponseCorrect)
                    {
                        StateManager.WaitFor(AudioManager.Play(_affirmation));
                    }
                    break;

                case 2:
                    if (_firstResponseCorrect)
                    {
                        _affirmation.Dispose();
                    }
                    else
                    {
                        // Restores the flag so the next set starts as a first try.
                        _firstResponseCorrect = true;
                    }

                    _stillShot.Visible = false;
                    _targetPhraseVideo.Visible = true;
                    _targetPhraseVideo.Location = _videoLocation;
                    _targetPhraseVideo.Resize(VideoWidth, VideoHeight);
                    StateManager.WaitFor(_targetPhraseVideo.Play());
                    break;

                case 3:
                    _targetPhraseVideo.Visible = false;
                    _stillShot.Visible = true;
                    _targetPhraseVideo.Dispose();
                    // Reset disposes this set's buttons, names and audio and advances
                    // _currPhraseSet, so the check below already refers to the next set.
                    Reset();

                    // Loads the next set's still shot; after the last set the current one stays in
                    // place.
                    if (_currPhraseSet < _phrases.Count)
                    {
                        if (_stillShot != null)
                        {
                            _stillShot.Dispose();
                        }
                        _stillShot = InitializeGraphic(_phrases[_currPhraseSet].PhraseStillShot);
                        _stillShot.Location = _videoLocation;
                        _stillShot.Visible = true;
                    }
                    break;

                case 4:
                    // Loops to TestPhrase, whose case 0 builds the next set, or goes to Finish
                    // once every set has been played.
                    StateManager.GoToState(_currPhraseSet < _phrases.Count ? TestPhraseStateNum : FinishStateNum);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FinishStateNum)]
        public void Finish()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Hands every recorded phrase result in _scoring to SetMasteryScoresData.
                    SetMasteryScoresData(_scoring);
                    break;

                case 1:
                    StateManager.WaitFor(Delay(1000));
                    break;

                case 2:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    _clickLetsGo = InitializeAudio("SW_10_lily");
                    // The Let's Go button is highlighted while this prompt plays and unhighlighted
                    // when it stops.
                    _clickLetsGo.Started += LetsGoAudio_Started;
                    _clickLetsGo.Stopped += LetsGoAudio_Stopped;
                    break;

                case 3:
                    EnableUserInput(15000, false);
                    NavBar.Highlight(NavBarButton.LetsGo);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickLetsGo));
                    break;

                case 4:
                    NavBar.Unhighlight(NavBarButton.LetsGo);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Confirms the current choice. After a press, only the pressed button is highlighted, so
        /// button 0's IsHighlighted decides between Correct and Incorrect.
        /// </summary>
        private void CheckMark_Pressed(object sender, PressEventArgs args)
        {
            _checkMark.StopFlashing();
            StateManager.GoToState(_phraseButtons[0].IsHighlighted ? CorrectStateNum : IncorrectStateNum);
        }

        private void LetsGoAudio_Started(object sender, AudioEventArgs e)
        {
            NavBar.Highlight(NavBarButton.LetsGo);
        }

        private void LetsGoAudio_Stopped(object sender, AudioEventArgs e)
        {
            NavBar.Unhighlight(NavBarButton.LetsGo);
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Builds a scoring key from phrase text: adds the convo_ prefix, turns each whitespace
        /// character into an underscore and drops punctuation, including apostrophes and
        /// underscores. For example, "It's 11:45" becomes convo_its_1145 and then maps to
        /// convo_its_eleven_forty_five.
        /// </summary>
        public string GetScoringString(string s)
        {
            var result = new StringBuilder();
            result.Append("convo_");

            foreach (var c in s)
            {
                if (char.IsWhiteSpace(c))
                {
                    result.Append('_');
                }
                else if (!char.IsPunctuation(c))
                {
                    result.Append(c);
                }
            }

            // Lowercasing follows the current culture. Some tags map to fixed keys, some of them
            // without the prefix; any other tag is returned unchanged.
            var tag = result.ToString().ToLower();
            if (tag == "convo_i_dont_understand") return "i dont understand";
            if (tag == "convo_im_sorry") return "im sorry";
            if (tag == "convo_its_1145") return "convo_its_eleven_forty_five";
            if (tag == "convo_its_1130") return "convo_its_eleven_thirty";
            if (tag == "convo_its_1100") return "convo_its_eleven_oclock";
            if (tag == "convo_its_your_turn") return "its your turn";
            // Matches text such as "My name is ...": the space before the dots becomes an
            // underscore and the dots are dropped.
            if (tag == "convo_my_name_is_") return "convo_my_name_is";
            if (tag == "convo_these_are_my_friends__and_") return "convo_these_are_my_friends";
            if (tag == "convo_thank_you") return "thank you";
            if (tag == "convo_i_dont_like_it") return "i dont like it";
            if (tag == "convo_excuse_me") return "excuse me";
            if (tag == "convo_hello") return "hello";
            if (tag == "convo_how_are_you") return "how are you";
            if (tag == "convo_goodbye") return "goodbye";

            return tag;
        }

        /// <summary>
        /// Disposes every per-set object by index, so all four lists must be at least as long as
        /// _phraseButtons. Incrementing _currPhraseSet here is the only place the activity advances
        /// to the next set.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < _phraseButtons.Count; i++)
            {
                int j = i;
                _phraseButtons[j].Dispose();
                _phraseButtonsDisabled[j].Dispose();
                _phraseNames[j].Dispose();
                _phraseAudios[j].Dispose();
            }

            _currPhraseSet++;
        }

        /// <summary>
        /// Hides the live button and shows its dimmed copy in the same slot. Text at index 0 keeps
        /// its color; text at any other index turns gray.
        /// </summary>
        public void DisableButton(int index)
        {
            _phraseButtons[index].Visible = false;
            _phraseButtonsDisabled[index].Location = _phraseLocations[index];
            _phraseButtonsDisabled[index].Visible = true;
            if (index != 0)
            {
                _phraseNames[index].SetColor(RGBGrayValue, RGBGrayValue, RGBGrayValue, byte.MaxValue);
            }
            // Centers the label again on the button's location after the color change.
            _phraseNames[index].CenterRegPoint();
            _phraseNames[index].Location = _phraseButtons[index].Location;
        }
        #endregion

        #region Event Methods

        /// <summary>
        /// While the which-phrase prompt plays, all buttons flash unless one is already highlighted
        /// from an earlier press.
        /// </summary>
        private void _whichPhrase_Started(object sender, AudioEventArgs e)
        {
            foreach (IButtonSprite button in _phraseButtons)
            {
                if (button.IsHighlighted)
                {
                    _buttonClicked = true;
                }
            }

            if (!_buttonClicked)
            {
                foreach (IButtonSprite button in _phraseButtons)
                {
                    button.StartFlashing();
                }
            }
        }

        /// <summary>
        /// Stops the flashing started above only when it was started, then clears the flag for the
        /// next playback.
        /// </summary>
        private void _whichPhrase_Stopped(object sender, AudioEventArgs audioEventArgs)
        {
            if (!_buttonClicked)
            {
                foreach (IButtonSprite button in _phraseButtons)
                {
                    button.StopFlashing();
                }
            }
            _buttonClicked = false;
        }

        #endregion
    }
}
