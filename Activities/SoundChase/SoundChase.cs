/*
 * Runs a phoneme-segmentation game as a chain of numbered states. Each state is a switch over
 * StateManager.Interaction steps that fall through to the next step, wait on a clip or animation,
 * or jump to another interaction or state. State1 loads every asset and plays the title, State2
 * models one word, and State3 asks each question in turn. Pressing the throttle highlight sends a
 * correct answer to State5, a first miss to State6 and a second miss to State7. Five toggle
 * buttons record how many sounds the learner has picked in _selectedSoundCount, which ButtonClick
 * and UpdateButtons keep in step with the button visuals. State8 chooses the pass or fail ending
 * from _totalCorrect, and FinalActivityActions then reports scores and disposes the timers.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.SoundPlay;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Media;

namespace Imagine.Activities.SoundChase
{
    /// <summary>
    /// The State attribute numbers on the methods below match the values passed to
    /// StateManager.GoToState. All progress lives in the fields below, so each state reads what
    /// earlier states left behind.
    /// </summary>
    [ProductFeature(Product.CalvoLix)]
    [ActivityVisibility(ReleaseLevel.Production, ReleaseVisibility.VisibleByDefault)]
    public class SoundChase : Activity
    {

        /// <summary>
        /// Passed as the duration of _questionButtonTimer, whose expiry calls TimeOut like the
        /// other question timers.
        /// </summary>
        protected const int BUTTONTIMEOUTSECONDS = 3000;
        /// <summary>
        /// Duration of the second-attempt timer, started in State6 once the missed word has been
        /// replayed; on expiry TimeOut moves state 6 to State7.
        /// </summary>
        protected const int TIMEOUT_2ND_ATTEMPT = 16000;
        /// <summary>
        /// State7 sends play to the fail ending in State8 once _concurrentIncorrectTries reaches
        /// this count.
        /// </summary>
        protected const int MAX_CONCURRENT_INCORRECT_TRIES = 5;
        /// <summary>
        /// Each question in State3 gets a fresh timer of this length; if it fires while still in
        /// state 3, TimeOut routes to State6 as a timed-out miss.
        /// </summary>
        protected const int QUESTION_TIMEOUT_MILLISECONDS = 30000;

        /// <summary>
        /// Location given to every question illustration by ShowQuestion, which centres the image
        /// on it through its RegPoint.
        /// </summary>
        private readonly Point _defaultIconLoc = new Point(239, 317);

        /// <summary>
        /// One location per toggle button, applied by index in ShowInterface, so five sounds per
        /// word is the most the layout can show.
        /// </summary>
        private readonly Point[] _buttonlocs = new[]
                                              {
                                                  new Point(17, 474),
                                                  new Point(133, 474),
                                                  new Point(249, 474),
                                                  new Point(365, 474),
                                                  new Point(481, 474)
                                              };

        /// <summary>
        /// Set the first time State3 reaches interaction 2, so the long instruction sequence plays
        /// only once. State5 also checks it, so the modeling word, which reaches State5 before any
        /// State3 run, earns no booster bit.
        /// </summary>
        private bool _firstQuestionPlayed;

        /// <summary>
        /// Lets State7 play the SCH_4 instruction with a wait just once, at the first flashing
        /// button of the first retried word; later retries only register it as the last
        /// instruction.
        /// </summary>
        private bool _isFirstWordMissedTwice = true;

        /*Activity Assets*/
        //Audio
        private IAudio _schIntro;
        /// <summary>
        /// Its Started and Stopped handlers, added in State1 interaction 3, blink the throttle
        /// highlight while it plays.
        /// </summary>
        private IAudio _schCheckAnswer;
        private IAudio SCH_2;
        private IAudio SCH_4;
        private IAudio SCH_5;
        private IAudio SCH_8;
        private IAudio SCH_10;
        private IAudio SCH_11;
        private IAudio SCH_12;
        private IAudio SCH_13;
        private IAudio SCH_14;
        private IAudio SCH_18;
        private IAudio SCH_19;
        private IAudio _endInstruct;
        private IAudio _schTimedout;
        private IAudio _schIncorrect;
        private IAudio _backgroundLoop;
        private IAudio _clickAudio;
        /// <summary>
        /// Played by PullThrottle at half volume as the correct or incorrect throttle animation
        /// runs.
        /// </summary>
        private IAudio _correctThrottleSound;
        private IAudio _incorrectThrottleSound;
        /// <summary>
        /// Its Stopped handler, added in State1, calls GoToNextInteraction, which State5 relies on
        /// after its helicopter step.
        /// </summary>
        private IAudio HelicopterCorrectSound;
        /// <summary>
        /// Six reward clips filled in State1; PlayRewardAudio picks one at random after each
        /// correct answer.
        /// </summary>
        private List<IAudio> _rewardMatt;
        private IAudio _letsGoAudio;
        //Animations
        private IAnimation _waveFormBig;
        private IAnimation _waveFormLoop;
        private IAnimation _throttleCorrect;
        private IAnimation _throttleIncorrect;

        //Videos
        private IVideo _animTitle; //Intro title animation
        /// <summary>
        /// Helicopter path video created in State1 interaction 3. ShowInterface primes and hides
        /// it, each correct answer resumes it for a short stretch, and State8 disposes it on a
        /// pass.
        /// </summary>
        private IVideo _scene; //Helicopter path video
        private IVideo _finalVideo;

        //Graphics
        private IGraphic _sceneFirstFrame;
        private IGraphic _sceneLastFrame;
        private IGraphic _helicopterInterface;
        private IGraphic _soundWaveScreen;
        private IGraphic _helicopterGlass;
        private IGraphic _throttleCorrectHighlight;
        private IGraphic _lightThinger;
        /// <summary>
        /// One highlight graphic is shared by every question, passed to each question's Initialize
        /// and shown while the illustration audio plays.
        /// </summary>
        private IGraphic _highlight;
        private IGraphic _postcard;
        private IGraphic _missedYou;

        //Rectangles
        private IRectangleSprite _rectImageDisplay;

        //Text
        private IText _counter;

        //Timers
        private IActivityTimer _questionButtonTimer;
        /// <summary>
        /// Rebuilt for every question in State3 interaction 5; the previous one is stopped at the
        /// start of the next question.
        /// </summary>
        private IActivityTimer _questionTimer;
        private IActivityTimer _2ndAttemptQuestionTimer;
        /// <summary>
        /// Short-lived timers that ShowSceneVideo and State5 create and that dispose themselves
        /// when fired; FinalActivityActions also disposes them if they still exist.
        /// </summary>
        private IActivityTimer _showSceneVideoTimer;
        private IActivityTimer _scenePauseTimer;

        /*Objects*/
        //Active Question Data
        private SoundChaseQuestionData _currentSoundChaseQuestion;
        /// <summary>
        /// Questions for the current DataSet, walked in order by _questionNum; the modeling word is
        /// loaded separately in State2 and is not in this list.
        /// </summary>
        private List<SoundChaseQuestionData> _questions;
        /// <summary>
        /// Index into _questions. It is incremented in State5 after a correct answer and in State7
        /// after a guided retry, then compared with _questions.Count to choose between another
        /// question and State8.
        /// </summary>
        private int _questionNum;

        /// <summary>
        /// Which segment of the current word is being played or guided; States 2, 5, 6 and 7 reset
        /// it to 0 before each walk through PhonemeSegmentation.
        /// </summary>
        private int _phonemeIndex;
        /// <summary>
        /// Counts entries into State6 since the last entry into State5, so it only grows over
        /// consecutive first-attempt misses.
        /// </summary>
        private int _concurrentIncorrectTries;
        /// <summary>
        /// Number of questions flagged AnsweredIncorrectly, added up when State7 gives up and again
        /// in State8 interaction 0; it is the incorrect count passed to Score.
        /// </summary>
        private int _totalIncorrectTries;
        /// <summary>
        /// Incremented by the throttle handler on a correct answer outside the modeling word;
        /// State8 compares it with 80 percent of the question count.
        /// </summary>
        private int _totalCorrect;
        /// <summary>
        /// Index of the highest button the learner has switched on, -1 for none; an answer is
        /// correct when it equals the word's SoundCount minus one at the throttle press. Example: a
        /// three-sound word needs buttons 0, 1 and 2 lit, leaving the value at 2.
        /// </summary>
        private int _selectedSoundCount;
        /// <summary>
        /// Set in State6 on a first miss and cleared for each question in State3. The throttle
        /// handler uses it to send a second miss to State7, and State5 uses it to give a yellow
        /// rather than a green booster bit.
        /// </summary>
        private bool _answeredIncorrectlyFirst;

        /// <summary>
        /// timepassed and number drive the countdown display in State3 interactions 20 to 23:
        /// number is the value shown, and timepassed holds the timing reading.
        /// </summary>
        private int timepassed;
        private int number;
        /// <summary>
        /// True from the end of the modeling walk in State2 until State3 interaction 5. While it is
        /// set, a correct throttle press is not counted and State5 returns to State3 without moving
        /// to the next question.
        /// </summary>
        private bool _fromModelingState;
        /// <summary>
        /// Set by TimeOut before it changes state, so States 6 and 7 skip the throttle animation
        /// and play the timed-out clip instead of the incorrect one. Those states clear it again
        /// once they have used it.
        /// </summary>
        private bool _fromTimeout;

        //Data Objects
        private SoundChaseDataProvider _dataProvider;

        /*Public Properties*/
        protected IGraphic ThrottleCorrectHighlight
        {
            get { return _throttleCorrectHighlight; }
        }

        protected SoundChaseQuestionData CurrentSoundChaseQuestion
        {
            get { return _currentSoundChaseQuestion; }
        }

        /// <summary>
        /// Replaced by a new list of five buttons in State1 interaction 0; every other member
        /// indexes it from 0 to 4.
        /// </summary>
        private List<ToggleButton> _buttons = new List<ToggleButton>();

        protected List<ToggleButton> Buttons
        {
            get { return _buttons; }
        }

        public SoundChase(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // The provider wraps the framework's DynamicDataProvider and supplies both the
            // question list and the modeling word.
            _dataProvider = new SoundChaseDataProvider(DynamicDataProvider);
        }

        /// <summary>
        /// Left empty; all loading is done in State1 interaction 0.
        /// </summary>
        protected override void Init()
        {
            
        }

        #region States

        #region State1

        /// <summary>
        /// Loads assets, plays the title, lays out the interface and plays the intro clip, then
        /// hands over to State2.
        /// </summary>
        [State(1)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                #region Setup

                // Interaction 0 builds every object the later states use, so nothing after it may
                // run first.
                case 0:
                    {
                        // Input stays off until a later state enables it for an answer.
                        DisableUserInput(true);
                        _questionNum = 0;
                        //Initialize Data Objects
                        _questions = _dataProvider.GetQuestionData(this, DataSet);

                        _highlight = InitializeGraphic("SCH_illustrate_highlight");
                        // Each question gets the same highlight graphic to draw around its
                        // illustration.
                        foreach (SoundChaseQuestionData data in _questions)
                        {
                            data.Initialize(_highlight);
                        }

                        _sceneFirstFrame = InitializeGraphic("SCH_scene_FirstFrame");
                        _sceneLastFrame = InitializeGraphic("SCH_scene_LastFrame");
                        _postcard = InitializeGraphic("SCH_postcard" + DataSet);

                        _lightThinger = InitializeGraphic("SCH_done_throttle_light");
                        _helicopterInterface = InitializeGraphic("SCH_bkground");
                        _soundWaveScreen = InitializeGraphic("SCH_sound_background_piece");
                        _helicopterGlass = InitializeGraphic("SCH_sound_background_glass");
                       
                        _throttleIncorrect = InitializeAnimation("SCH_throttle_incorrect");
                        _throttleCorrect = InitializeAnimation("SCH_throttle_correct");

                        // The throttle highlight is the control that submits an answer. It sits
                        // above the glass at ZIndex 11 and stays hidden until a state shows it.
                        _throttleCorrectHighlight =InitializeGraphic("SCH_done_throttle_ro");
                        _throttleCorrectHighlight.Location = new Point(586, 418);
                        _throttleCorrectHighlight.ZIndex = 12;
                        _throttleCorrectHighlight.Visible = false;

                        _throttleCorrectHighlight.SetDefaultBlinkAction();
                        // Pressing the throttle checks the learner's count of selected sounds
                        // against the word's SoundCount and routes to the matching state.
                        _throttleCorrectHighlight.Pressed += (s, e) =>
                                                             {
                                                                 // Example: for a four-sound word, buttons 0 to 3 lit
                                                                 // gives _selectedSoundCount 3, which equals
                                                                 // SoundCount - 1, so the answer is correct.
                                                                 _throttleCorrectHighlight.Visible = false;                                                                 if (_selectedSoundCount == _currentSoundChaseQuestion.SoundCount - 1)
                                                                     {
                                                                     if(!_fromModelingState)
                                                                        _totalCorrect++;
                                                                     // The modeling word also reaches State5, but the
                                                                     // flag check above keeps it out of _totalCorrect.
                                                                     StateManager.GoToState(5);
                                                                 }
                                                                 else
                                                                 {
                                                                     // A first miss goes to State6; a second miss on the
                                                                     // same question goes to State7, which guides the
                                                                     // learner through the sounds.
                                                                     StateManager.GoToState(_answeredIncorrectlyFirst ? 7 : 6);
                                                                 }
                                                             };

                        // Each ToggleButton wraps an off sprite and an active sprite; its Index
                        // tells ButtonClick which position was pressed.
                        _buttons = new List<ToggleButton>();
                        for (int i = 0; i < 5; i++)
                        {
                            _buttons.Add(new ToggleButton(InitializeButtonSprite("SCH_button_off", null, "SCH_button_depressed"),InitializeButtonSprite("SCH_button_Active", null, "SCH_button_depressed")));
                            _buttons[i].Index = i;
                            _buttons[i].Pressed += ButtonClick;
                        }

                        _animTitle = InitializeVideo("SCH_intro_animation");
                        _waveFormBig = InitializeAnimation("SP_wave_form_big");
                        _waveFormLoop = InitializeAnimation("SP_wave_form_loop");

                        //Audio
                        _schIntro = InitializeAudio("SCH_1_Matt", AudioType.Character);
                        _schCheckAnswer = InitializeAudio("SCH_3");
                        _rewardMatt = new List<IAudio>();
                        // Names are numbered one to six, so the list holds the six clips
                        // PlayRewardAudio chooses from.
                        for (int i = 0; i < 6; i++)
                        {
                            _rewardMatt.Add(InitializeAudio("SCH_reward" + (i+1) + "_Matt", AudioType.Character));
                        }
                        SCH_2 = InitializeAudio("SCH_2");
                        SCH_4 = InitializeAudio("SCH_4");
                        SCH_5 = InitializeAudio("SCH_5");
                        SCH_8 = InitializeAudio("SCH_8_Matt", AudioType.Character);
                        SCH_10 = InitializeAudio("SCH_10");
                        SCH_11 = InitializeAudio("SCH_11");
                        SCH_12 = InitializeAudio("SCH_12_Matt", AudioType.Character);
                        SCH_13 = InitializeAudio("SCH_13_Matt", AudioType.Character);
                        SCH_14 = InitializeAudio("SCH_14");
                        SCH_18 = InitializeAudio("SCH_18");
                        SCH_19 = InitializeAudio("SCH_19");
                        _schIncorrect = InitializeAudio("SCH_16_Matt", AudioType.Character);
                        _schTimedout = InitializeAudio("SCH_timedout_Matt", AudioType.Character);
                        _clickAudio = InitializeAudio("click_audio", AudioType.Sfx);
                        _backgroundLoop = InitializeAudio("SCH_bckgrd_loop_into",AudioType.Sfx);
                        _correctThrottleSound = InitializeAudio("SCH_correct_sfx",AudioType.Sfx);
                        _incorrectThrottleSound = InitializeAudio("SCH_incorrect_sfx",AudioType.Sfx);
                        HelicopterCorrectSound = InitializeAudio("SCH_correct_anim_sfx",AudioType.Sfx);
                        // State5 starts this sound without waiting on it, so this handler supplies
                        // the interaction advance that follows it.
                        HelicopterCorrectSound.Stopped += (s,e) =>
                                                          {
                                                              StateManager.GoToNextInteraction();
                                                          };

                        // These two timers are created once here and reused; only _questionTimer
                        // is created per question.
                        _questionButtonTimer = Factory.ActivityTimerFactory.Create(BUTTONTIMEOUTSECONDS, TimeOut);
                              _2ndAttemptQuestionTimer = Factory.ActivityTimerFactory.Create(TIMEOUT_2ND_ATTEMPT,TimeOut);


                        break;
                    }

                #endregion

                #region Part 1: Animated Title Screen With Audio

                case 1:
                    _animTitle.ZIndex = 2;
                    _animTitle.Location = new Point(0, 0);
                    break;
                case 2:
                    // Waits for the title video to finish before the next interaction.
                    StateManager.WaitFor(_animTitle.Play());
                    break;
                // The handlers are attached after the title, so every later play of these
                // instructions blinks the throttle highlight.
                case 3:
                    //Setup "Click Question Beacony Thing"
                    _schCheckAnswer.Started += (s, e) =>
                                               {
                                                   _throttleCorrectHighlight.StartBlinking();
                                               };
                    // After the check-answer instruction, the highlight stays visible only in
                    // State2, where pressing it submits the modeling word.
                    _schCheckAnswer.Stopped += (s, e) =>
                                               {
                                                   _throttleCorrectHighlight.StopBlinking();
                                                   _throttleCorrectHighlight.Visible = StateManager.State == 2;
                                               };
                    //Setup "I did it BEacony Thing."
                    SCH_4.Started += (s, e) =>
                                     {
                                         if (StateManager.State != 7)
                                         {
                                             _throttleCorrectHighlight.StartBlinking();
                                         }
                                     };
                    // In State7 SCH_4 plays over the flashing buttons, so the throttle highlight
                    // is left alone there.
                    SCH_4.Stopped += (s, e) =>
                                     {
                                         if (StateManager.State != 7)
                                         {
                                             _throttleCorrectHighlight.StopBlinking();
                                             _throttleCorrectHighlight.Visible = StateManager.State == 2;


                                         }
                                     };
                    //Disposing of the title location and such
                    if (_animTitle != null)
                    {
                        // The title is moved away, stopped, disposed and nulled; the null check
                        // keeps a second pass from touching a disposed video.
                        _animTitle.Visible = false;
                        _animTitle.Location = new Point(-10000, 10000);
                        _animTitle.Stop();
                        _animTitle.Dispose();
                        _animTitle = null;
                    }
                    // The scene video must exist before interaction 4, because ShowInterface
                    // positions and primes it.
                    _scene = InitializeVideo("SCH_helicopter_path_1");


                    break;
                case 4:
                    ShowInterface();
                    // The background loop plays at 0.75 volume and keeps looping until an SFX
                    // interrupt cuts it.
                    AudioManager.PlaySfx(_backgroundLoop, .75f, true);
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.Play(_schIntro));
                    break;
                case 6:
                    // Reached after the intro clip finishes; State2 starts with the modeling word.
                    StateManager.GoToState(2);
                    break;

                #endregion

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State2

        /// <summary>
        /// Demonstrates one word: plays each segment, lights the buttons in turn, then lets the
        /// learner submit with the throttle.
        /// </summary>
        [State(2)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                #region Part 2: Modeling Of Sound Options 
                case 0:
                    DisableUserInput(true);
                    _phonemeIndex = 0;
                    // The modeling word comes from the provider separately from _questions and
                    // needs the same Initialize call with the shared highlight.
                    _currentSoundChaseQuestion = _dataProvider.GetModelingData(this, DataSet);
                    _currentSoundChaseQuestion.Initialize(_highlight);
                    _selectedSoundCount = 0;
                    break;
                case 1:
                    ShowQuestion(_currentSoundChaseQuestion, _defaultIconLoc);
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(SCH_2));
                    break;
                case 3:
                    // The highlight is shown only while the illustration audio plays; interaction
                    // 4 hides it.
                    _highlight.Visible = true;
                    StateManager.WaitFor(AudioManager.Play(_currentSoundChaseQuestion.IllustrationAudio));
                    break;
                case 4:
                    _lightThinger.Visible = true;
                    _highlight.Visible = false;
                    // The segment audio is waited on while the big waveform and the active button
                    // show alongside it; the 1000 ms delay is also waited on.
                    StateManager.WaitFor(AudioManager.Play(_currentSoundChaseQuestion.PhonemeSegmentationAudio[_phonemeIndex]));

                    _waveFormBig.Location = new Point(610, 473);
                    _waveFormBig.ZIndex = _waveFormLoop.ZIndex;
                    _waveFormBig.Width = 180;
                    PlayBigWaveForm();

                    _buttons[_phonemeIndex].ShowActiveButton();
                    // One increment per segment, so after a three-segment word the count is 3.
                    _selectedSoundCount++;
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 5:
                    ShowLoopWaveForm();
                    // Loops back to interaction 4 until every segment has played. Example: with
                    // three segments, indexes 0, 1 and 2 play, and the third pass falls through to
                    // interaction 6.
                    if (++_phonemeIndex < _currentSoundChaseQuestion.PhonemeSegmentation.Count)
                    {
                        StateManager.GoToInteraction(4);
                        break;
                    }
                    break;
                #endregion
                case 6:

                    // The decrement turns the count of segments into the index of the last lit
                    // button, which is what the throttle handler compares with SoundCount - 1.
                    _selectedSoundCount--;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_schCheckAnswer));
                    // Marks the coming throttle press as the modeling answer, so it is not scored
                    // and the same question index is kept.
                    _fromModelingState = true;
                    break;
                case 7:
                    // Only the throttle accepts input here; the buttons stay lit but disabled.
                    foreach(ToggleButton button  in _buttons)
                    {
                        button.Disable();
                    }
                    EnableUserInput(15000);
                    ThrottleCorrectHighlight.Enable();
                    ThrottleCorrectHighlight.Visible = true;
                    break;


                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State3

        /// <summary>
        /// Asks the question at _questionNum: resets per-question state, plays the instructions,
        /// enables the first button and starts the question timer.
        /// </summary>
        [State(3)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {

                #region Part 3: Question Time!

                // Any timer left running from the last question or from a retry is stopped so it
                // cannot fire during the new one.
                case 0:
                    _fromTimeout = false;
                    if(_questionTimer != null)
                    {
                        _questionTimer.Stop();
                    }
                    
                    _2ndAttemptQuestionTimer.Stop();
                    _questionButtonTimer.Stop();
                    _throttleCorrectHighlight.Disable();
                    _answeredIncorrectlyFirst = false;
                    // -1 means no button is selected yet; the throttle highlight stays hidden
                    // until UpdateButtons sees a value of 0 or more.
                    _selectedSoundCount = -1;
                    DisableUserInput(true);
                    DisableButtons();
                    if (_currentSoundChaseQuestion != null)
                    {
                        HideQuestion(_currentSoundChaseQuestion);
                    }
                    // _questionNum must be a valid index into _questions here.
                    _currentSoundChaseQuestion = _questions[_questionNum];
                    ShowQuestion(_currentSoundChaseQuestion, _defaultIconLoc);
                    break;

                case 1:
                    break;

                case 2:
                    // Only the very first question hears the full instruction sequence.
                    if (_firstQuestionPlayed)
                    {
                        break; //skip this on every subsequent time the question is asked
                    }
                    else
                    {
                        _firstQuestionPlayed = true;
                    }
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(SCH_5, SCH_18, SCH_19)));
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_currentSoundChaseQuestion.IllustrationAudio));
                    // The illustration audio plays now, and SCH_18 is registered as the
                    // instruction to replay later.
                    AudioManager.SetLastInstruction(SCH_18);
                    _highlight.Visible = true;
                    break;
                case 4:
                    // Only button 0 is opened; UpdateButtons opens each next button as the learner
                    // selects.
                    EnableButtons();
                    _highlight.Visible = false;
                    // Start value for the countdown display in interactions 20 to 23.
                    number=3;
                    break;
                case 5:
                    _fromModelingState = false;
                    if(_counter != null)
                        _counter.Dispose();

                    UserInput.Enable();
                    // A new timer is created for each question; TimeOut treats its expiry in state
                    // 3 as a timed-out miss.
                    _questionTimer = InitializeActivityTimer(QUESTION_TIMEOUT_MILLISECONDS, TimeOut);
                    _questionTimer.Start();
                    NavBar.EnableButton(NavBarButton.Next, false);
                    NavBar.LegacyShow(false, false);
                    break;

               
                    #endregion
                    #region Music Timer
                // Countdown display: shows number, or GO! when it reaches 0, centred on its own
                // middle and drawn above everything else.
                case 20:
                    if (_counter != null)
                        _counter.Dispose();
                    if(number==0)
                    {
                        _counter=InitializeText("GO!");
                    }
                    else
                    {
                        _counter = InitializeText(number.ToString());
                    }
                    _counter.FontSize = 72;
                    _counter.ZIndex = 1000;
                    _counter.RegPoint = new Point(_counter.Width/2, _counter.Height/2);
                    _counter.Location = new Point(400, 300);
                    break;
                case 21:
                    // Records the start reading for the growth loop below.
                    timepassed=0;
                     timepassed = DateTime.Now.Millisecond;
                    break;
                case 22:
                    timepassed = DateTime.Now.Millisecond-timepassed;
                    
                    // While the difference is under 1000, this interaction repeats, and each pass
                    // fades the counter by 0.01 opacity and grows its width, height and font size
                    // by one.
                    if(timepassed<1000)
                    {
                        StateManager.RepeatInteraction();
                        _counter.Opacity = _counter.Opacity - 0.01;
                        _counter.Width=_counter.Width+1;
                        _counter.Height = _counter.Height + 1;
                        _counter.FontSize = _counter.FontSize + 1;
                    }
                   
                    break;
                case 23:
                    // Counts down 3, 2, 1, GO!; when number drops below 0, control returns to
                    // interaction 5, which disposes the counter and opens input.
                    if(--number<0)
                    {
                        StateManager.GoToInteraction(5);
                    }
                    else
                    {
                        StateManager.GoToInteraction(20);
                    }
                    break;
                    #endregion
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State4

        /// <summary>
        /// Has no steps of its own; TimeOut maps a timeout in this state to State7.
        /// </summary>
        [State(4)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State5

        /// <summary>
        /// Handles a correct answer: animates the throttle, awards a booster bit, replays the word
        /// segment by segment, moves the helicopter scene on, then picks the next question or the
        /// ending.
        /// </summary>
        [State(5)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {

                #region Part 5: Correct Answer WINNAR

                // A correct answer ends any run of misses counted toward
                // MAX_CONCURRENT_INCORRECT_TRIES.
                case 0:
                    _concurrentIncorrectTries = 0;
                    _questionButtonTimer.Stop();
                    
                    DisableUserInput(true);
                    // PullThrottle(true) makes this interaction wait for the throttle animation.
                    PullThrottle(true);
                    _phonemeIndex = 0;
                    break;

                case 1:
                    // A question answered right after a first miss earns yellow; one answered
                    // right the first time earns green.
                    if (_answeredIncorrectlyFirst && _firstQuestionPlayed)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                    }

                    if (!_answeredIncorrectlyFirst && _firstQuestionPlayed)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Green);
                    }
                    break;
                    

                case 2: //Yay I got the right answer!
                    PlayRewardAudio();
                    break;

                case 3:
                    // Plays SCH_8 followed by the word's illustration audio as one waited
                    // sequence.
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(SCH_8, _currentSoundChaseQuestion.IllustrationAudio)));
                    DisableButtons();
                    break;

                case 4:
                    // Each pass lights the button for the segment, plays the segment and pins its
                    // letter onto that button.
                    _buttons[_phonemeIndex].ShowActiveButton();
                    PlayBigWaveForm();
                    StateManager.WaitFor(AudioManager.Play(_currentSoundChaseQuestion.PhonemeSegmentationAudio[_phonemeIndex]));
                    ShowNextLetter();
                    break;

                case 5:
                    ShowLoopWaveForm();
                    // Same segment loop as in State2: control returns to interaction 4 until
                    // _phonemeIndex reaches the segment count.
                    if (++_phonemeIndex < _currentSoundChaseQuestion.PhonemeSegmentation.Count)
                    {
                        StateManager.GoToInteraction(4);
                        break;
                    }
                    break;

                case 6:
                    // The interrupt cuts the background loop so the helicopter sound plays at 1.25
                    // volume; interaction 9 restarts the loop.
                    AudioManager.InterruptSfxChannel();
                    // Not waited on; the Stopped handler added in State1 advances the interaction
                    // instead.
                    AudioManager.PlaySfx(HelicopterCorrectSound, 1.25f);
                    break;

                // The first correct answer reveals the scene video; every correct answer resumes
                // it, and a 1950 ms timer pauses it again.
                case 7:
                    if (!_scene.Visible)
                    {
                        ShowSceneVideo();
                    }
                    _scene.Resume();
                    // Interaction 8 has no case, so the default branch repeats it. The
                    // GoToNextInteraction calls in ScenePauseTimerFired and in the helicopter
                    // sound's Stopped handler move the state on toward interaction 9.
                    _scenePauseTimer = InitializeActivityTimer(1950, ScenePauseTimerFired);
                    _scenePauseTimer.Start();
                    break;
                
                // Restarts the background loop cut in interaction 6 and rewinds the throttle.
                case 9:
                    AudioManager.InterruptSfxChannel();
                    AudioManager.PlaySfx(_backgroundLoop, .75f, true);

                    ResetThrottle();
                    //Check if we are progressing to the next question
                    if (!_fromModelingState)
                    {
                        // After the last question control goes to State8. The modeling word leaves
                        // _questionNum unchanged, so the first real question follows it.
                        if (++_questionNum < _questions.Count)
                        {
                            StateManager.GoToState(3);
                            break;
                        }
                        StateManager.GoToState(8);
                    } else
                    {
                        StateManager.GoToState(3);
                    }
                    break;

                    #endregion

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Stops the helicopter scene after its fixed run, advances State5 by one interaction, then
        /// disposes this one-shot timer.
        /// </summary>
        private void ScenePauseTimerFired(object sender, EventArgs args)
        {
            _scene.Pause();
            StateManager.GoToNextInteraction();
            if (_scenePauseTimer != null)
            {
                _scenePauseTimer.Stop();
                _scenePauseTimer.Dispose();
                _scenePauseTimer = null;
            }
        }

        #endregion

        #region State6

        /// <summary>
        /// Handles a first miss, whether it comes from the throttle or a timeout. It replays the
        /// word's segments without lighting buttons, then reopens the first button under the
        /// second-attempt timer.
        /// </summary>
        [State(6)]
        public void State6()
        {
            switch (StateManager.Interaction)
            {

                #region Part 6: Incorrect Answer

                case 0: //Uh oh. User chosed the wrong answr
                    // Counts toward MAX_CONCURRENT_INCORRECT_TRIES; only State5 resets it.
                    _concurrentIncorrectTries++;
                    // The flag stays set even if the retry succeeds, so Score reports this word as
                    // not mastered and the incorrect tally includes it.
                    _currentSoundChaseQuestion.AnsweredIncorrectly = true;
                    _questionTimer.Stop();
                    _questionButtonTimer.Stop();
                    _selectedSoundCount = -1;
                    _answeredIncorrectlyFirst = true;
                    DisableUserInput(true);
                    // A timeout did not come from a throttle press, so no throttle animation
                    // plays.
                    if (!_fromTimeout)
                    {
                        PullThrottle(false);
                    }
                    _phonemeIndex = 0;
                    break;

                case 1:
                    if (!_fromTimeout)
                    {
                        ResetThrottle(false);
                    }
                    DisableButtons();
                    break;

                case 2:
                    // Plays the incorrect clip, or the timed-out clip when TimeOut caused this
                    // state.
                    PlayUnRewardAudio(_fromTimeout);
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(SCH_8, _currentSoundChaseQuestion.IllustrationAudio)));
                    break;

                case 4:
                    // The big waveform runs alongside each segment; interaction 5 swaps back to
                    // the loop and steps to the next segment.
                    StateManager.WaitFor(AudioManager.Play(_currentSoundChaseQuestion.PhonemeSegmentationAudio[_phonemeIndex]));
                    _waveFormBig.Location = new Point(610, 473);
                    _waveFormBig.ZIndex = _waveFormLoop.ZIndex;
                    _waveFormBig.Width = 180;
                    PlayBigWaveForm();
                    break;

                case 5:
                    ShowLoopWaveForm();
                    if (++_phonemeIndex < _currentSoundChaseQuestion.PhonemeSegmentation.Count)
                    {
                        StateManager.GoToInteraction(4);
                        break;
                    }
                    break;

                case 6:
                    StateManager.WaitFor(AudioManager.Play(SCH_10));
                    EnableButtons();
                    break;

                case 7:
                    _fromTimeout = false;
                    // The flag is cleared before the timer starts, so a new timeout can set it
                    // afresh.
                    _2ndAttemptQuestionTimer.Start();
                    UserInput.Enable();
                    break;

                    #endregion

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State7

        /// <summary>
        /// Handles a second miss or a timeout on the retry. Unless too many misses have piled up,
        /// it flashes each button in order, waits for the learner to press it and replays its
        /// segment each time.
        /// </summary>
        [State(7)]
        public void State7()
        {
            switch (StateManager.Interaction)
            {
                #region Part 7: Retry Question

                case 0:
                    _questionTimer.Stop();
                    _2ndAttemptQuestionTimer.Stop();
                    _questionButtonTimer.Stop();
                    _selectedSoundCount = -1;
                    DisableUserInput(true);
                    if (!_fromTimeout)
                    {
                        PullThrottle(false);
                    }
                    
                    break;
                case 1:
                    // Example: after five questions in a row each reach State6 with no correct
                    // answer between them, the count is 5 and play jumps to the fail ending at
                    // State8 interaction 7.
                    if (_concurrentIncorrectTries >= MAX_CONCURRENT_INCORRECT_TRIES)
                    {
                        foreach (SoundChaseQuestionData data in _questions)
                        {
                            _totalIncorrectTries += data.AnsweredIncorrectly ? 1 : 0;
                        }
                        AudioManager.InterruptSfxChannel();
                        StateManager.GoToState(8, 7);
                    }
                    if (!_fromTimeout)
                    {
                        ResetThrottle(false);
                    }
                    _phonemeIndex = 0;
                    DisableButtons();
                    break;
                case 2:
                    PlayUnRewardAudio(_fromTimeout);
                    // A booster bit is added here with no colour argument.
                    RewardManager.AddBoosterBit();
                    break;
                case 3:
                    _fromTimeout = false;
                    StateManager.WaitFor(AudioManager.Play(SCH_11));
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.Play(_currentSoundChaseQuestion.IllustrationAudio));
                    foreach(ToggleButton button in _buttons)
                    {
                        button.Disable();
                    }
                    break;

                case 5:
                    // Only the button for the current segment flashes and takes presses; the one
                    // before it is disabled.
                    _buttons[_phonemeIndex].StartFlashing();
                    _buttons[_phonemeIndex].Enable();
                    if (_phonemeIndex > 0)
                    {
                        _buttons[_phonemeIndex-1].Disable();
                    }
                    // On later words, or at later segments, SCH_4 is only registered as the last
                    // instruction and is not played.
                    if (_phonemeIndex == 0 && _isFirstWordMissedTwice)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(SCH_4));
                        _isFirstWordMissedTwice = false;
                    } else
                    {
                        AudioManager.SetLastInstruction(SCH_4);
                    }
                    break;
                case 6:
                    EnableUserInput(15000);
                    break;

                // Reached from UpdateButtons when the flashing button is pressed in State7: plays
                // that segment, lights the button and pins its letter.
                case 50:
                    DisableUserInput(true);
                    StateManager.WaitFor(AudioManager.Play(_currentSoundChaseQuestion.PhonemeSegmentationAudio[_phonemeIndex]));
                    _buttons[_phonemeIndex].ShowActiveButton();
                    PlayBigWaveForm();
                    ShowNextLetter();

                    break;
                case 51:
                    ShowLoopWaveForm();
                    // Goes back to interaction 5 for the next button, or on to interaction 8 after
                    // the last segment.
                    if (++_phonemeIndex < _currentSoundChaseQuestion.PhonemeSegmentation.Count)
                    {
                        StateManager.GoToInteraction(5);
                        break;
                    }
                    StateManager.GoToInteraction(8);
                    break;
                case 8:
                    // Flashing is stopped on every button. _questionNum then advances here, so
                    // interaction 9 only compares it with the count, and SCH_12 plays only when
                    // another question follows.
                    foreach(ToggleButton button  in _buttons)
                    {
                        button.StopFlashing();
                    }

                    //Check if there are more questions
                    if (++_questionNum < _questions.Count)
                    {
                        StateManager.WaitFor(AudioManager.Play(SCH_12));
                        break;
                    }
                    break;
                case 9:
                    if (_questionNum < _questions.Count)
                    {
                        StateManager.GoToState(3);
                        break;
                    }
                    StateManager.GoToState(8);
                    break;
                    #endregion
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State8

        /// <summary>
        /// Ends the activity: tallies misses, then plays the pass ending when at least 80 percent
        /// of questions were answered right, or else the fail ending; both reach the shared wrap-up
        /// at interaction 20.
        /// </summary>
        [State(8)]
        public void State8()
        {
            switch (StateManager.Interaction)
            {
                #region Part 8: You won!

                case 0:
                    //Turn off background loop. If you did not win you dont get to have background loop
                   
                    foreach (SoundChaseQuestionData data in _questions)
                    {
                        _totalIncorrectTries += data.AnsweredIncorrectly ? 1 : 0;
                    }
                    AudioManager.InterruptSfxChannel();

                    // Example: with 10 questions the bar is 8, so 7 correct goes to the fail
                    // branch at interaction 7, while 8 passes.
                    if (_totalCorrect < _questions.Count*.8)
                    {
                        StateManager.GoToInteraction(7);
                        break;
                    }

                    // The last-frame image takes the scene video's place at the same depth before
                    // the video is disposed.
                    _sceneLastFrame.Location = new Point(0, 0);
                    _sceneLastFrame.ZIndex = 4;
                    _scene.Stop();
                    _scene.Dispose();
                    _scene = null;
                    
                    // Skips interaction 1, which would jump straight to the wrap-up.
                    StateManager.GoToInteraction(2);
                    break;

                case 1:
                    StateManager.GoToInteraction(20);
                    break;

                case 2:
                    // The final video and closing clip are loaded only on the pass branch.
                    _finalVideo = InitializeVideo("SCH_final_helicopter_animation");
                    _endInstruct = InitializeAudio("SCH_end_anim_Matt", AudioType.Character);
                    break;

                case 3:
                    _finalVideo.Location = new Point(0, 0);
                    _finalVideo.ZIndex = 999;

                                             StateManager.WaitFor(_finalVideo.Play());
                                             break;

                                         case 4:
                                             _finalVideo.Stop();
                                             _finalVideo.Dispose();
                                             _finalVideo = null;
                                             // After the final video, the postcard for this
                                             // DataSet is stretched to 800 by 600 and drawn over
                                             // everything.
                                             _postcard.Resize(800, 600);
                    _postcard.Location = new Point(0, 0);
                    _postcard.ZIndex = 999;
                   
                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.Play(_endInstruct));
                    break;

   
                
                
                case 6:
                    StateManager.GoToInteraction(20);
                    break;  

                    #endregion

                #region Part 8 End: User Curvyly Fails

                // Fail branch, also entered directly from State7 when too many misses pile up.
                case 7:
                    _missedYou = InitializeGraphic("SCH_MissedBooster");
                    break;

                case 8:
                    _missedYou.Location = new Point(0, 0);
                    _missedYou.ZIndex = 999;
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(SCH_13, SCH_14)));
                    break;

                case 9:
                    StateManager.GoToInteraction(20);
                    break;

                #endregion

                // Wrap-up for both branches: frees the question data and unhooks ButtonClick, so
                // presses no longer change the selection.
                case 20:
                    
                    _letsGoAudio = InitializeAudio("lets_go", AudioType.Character);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    foreach (SoundChaseQuestionData data in _questions)
                    {
                        data.CleanUp();
                    }
                    foreach(ToggleButton button in _buttons)
                    {
                        button.Pressed -= ButtonClick;
                        button.Disable();
                    }
                    break;

                case 21:
                    // The LetsGo nav button flashes while the clip plays.
                    _letsGoAudio.Started += (sender, args) => NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
                case 22:
                    _letsGoAudio.Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.LetsGo);
                    break;
                case 23:
                    // The instruction is waited on, and the nav bar is shown and input reopened so
                    // the learner can leave.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio));
                    NavBar.LegacyShow(false, false);
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion
        #endregion

        #region Score Setting

        /// <summary>
        /// Reports scores from the question flags, then stops and disposes every timer that still
        /// exists.
        /// </summary>
        protected override void FinalActivityActions()
        {
            Score(_totalIncorrectTries, _questions.Count, _questions);

            if (_questionTimer != null)
            {
                _questionTimer.Stop();
                _questionTimer.Dispose();
                _questionTimer = null;
            }
            
            if (_2ndAttemptQuestionTimer != null)
            {
                _2ndAttemptQuestionTimer.Stop();
                _2ndAttemptQuestionTimer.Dispose();
                _2ndAttemptQuestionTimer = null;
            }
            
            if (_questionButtonTimer != null)
            {
                _questionButtonTimer.Stop();
                _questionButtonTimer.Dispose();
                _questionButtonTimer = null;
            }

            if (_scenePauseTimer != null)
            {
                _scenePauseTimer.Stop();
                _scenePauseTimer.Dispose();
                _scenePauseTimer = null;
            }
            if (_showSceneVideoTimer != null)
            {
                _showSceneVideoTimer.Stop();
                _showSceneVideoTimer.Dispose();
                _showSceneVideoTimer = null;
            }
           
        }

        /// <summary>
        /// Sends two score sets: the incorrect and total counts under one event name, and one
        /// mastery flag per word.
        /// </summary>
        public void Score(int incorrects, int numberOfQuestions, List<SoundChaseQuestionData> questions)
        {
            // Example: DataSet 6 reports as post-assess, while DataSet 5 or below reports as
            // pre-assess.
            string eventName = (DataSet > 5 ? "Phoneme_Segmentation_Post-assess" : "Phoneme_Segmentation_Pre-assess");
            // The counts are cast to short for the score payload.
            var percentageScores = new Dictionary<string, short[]> { { eventName, new short[] { (short)incorrects, (short)numberOfQuestions } } };
            SetPercentageScoresData(percentageScores);

            var masteryScores = new Dictionary<string, bool>();
            foreach (SoundChaseQuestionData data in questions)
            {
                // A word counts as mastered only if it was never marked AnsweredIncorrectly;
                // Dictionary.Add throws if two questions share the same Word.
                masteryScores.Add("phseg_" + data.Word, !data.AnsweredIncorrectly);
            }
            SetMasteryScoresData(masteryScores);

        }

        #endregion


        #region Animation Manipulation Methods

        /// <summary>
        /// Lays out the cockpit after the title. It sets the scene behind its first-frame image,
        /// the display rectangle, the waveform loop, the throttle and the five buttons at their
        /// locations.
        /// </summary>
        public void ShowInterface()
        {
            _scene.ZIndex = 4;
            _scene.Location = new Point(0, 0);
            // Play followed by Pause readies the video on its first frame while it stays hidden.
            _scene.Play();
            _scene.Pause();

            _scene.Visible = false;
            _sceneFirstFrame.ZIndex = 4;
            _sceneFirstFrame.Location = new Point(0, 0);
            
            _highlight.Location = new Point(78, 188);
            _highlight.Visible = false;
            _highlight.ZIndex = 200;
            _highlight.Resize(341, 266);
            _rectImageDisplay= Factory.RectangleFactory.Create();
            _rectImageDisplay.Width = 363;
            _rectImageDisplay.Height = 285;
            _rectImageDisplay.SetColor(new Color(255, 0, 0, 0));
            _rectImageDisplay.Location = new Point(605, 485);
            _rectImageDisplay.ZIndex = 7;

            _lightThinger.ZIndex = 100;
            _lightThinger.RegPoint = new Point(_lightThinger.Width/2, _lightThinger.Height/2);
            _lightThinger.Visible = false;
            _lightThinger.Location = new Point(248, 152);

            _helicopterInterface.Location = new Point(0, 0);
            _helicopterInterface.Visible = true;
            _helicopterInterface.ZIndex = 10;

            _soundWaveScreen.Location = new Point(601, 490);
            _soundWaveScreen.ZIndex = 5;

            _helicopterGlass.Location = new Point(605, 500);
            _helicopterGlass.ZIndex = 11;

            _throttleCorrect.Location = new Point(0, 0);
            _throttleCorrect.ZIndex = 11;
            // Stores the throttle's starting location in its Vars under origPos.
            _throttleCorrect.Vars["origPos"] = _throttleCorrect.Location;

            for (int i = 0; i < 5; i++)
            {
                _buttons[i].Location = _buttonlocs[i];
                _buttons[i].ZIndex = 20;
            }

            _waveFormLoop.Location = new Point(610, 473);
            _waveFormLoop.Width = 180;
            _waveFormLoop.ZIndex = 9;
            // The loop waveform runs throughout; PlayBigWaveForm and ShowLoopWaveForm only switch
            // which of the two is visible.
            _waveFormLoop.Loop = true;
            _waveFormLoop.Play(true);
        }

        /// <summary>
        /// Shows the scene video at once and hides the first-frame image 400 ms later through a
        /// one-shot timer.
        /// </summary>
        private void ShowSceneVideo()
        {
            _showSceneVideoTimer = InitializeActivityTimer(400, ShowSceneVideoTimerFired);
            _showSceneVideoTimer.Start();
            _scene.Visible = true;
        }

        private void ShowSceneVideoTimerFired(object sender, EventArgs args)
        {
            _sceneFirstFrame.Visible = false;
            if (_showSceneVideoTimer != null)
            {
                _showSceneVideoTimer.Stop();
                _showSceneVideoTimer.Dispose();
                _showSceneVideoTimer = null;
            }
        }

        /// <summary>
        /// Undoes ShowNextLetter: hides each letter sprite, moves it off screen and detaches it
        /// from the button it was pinned to.
        /// </summary>
        public void RemovePhonemeLetters()
        {
            foreach (ISprite sprite in _currentSoundChaseQuestion.PhonemeSegmentationText)
            {
                sprite.Visible = false;
                sprite.Location = new Point(-10000, -1000);
                sprite.ChangeParentTo(null);
            }
        }

        public void PlacePhonemeSeg(SoundChaseQuestionData soundChaseQuestion)
        {
        }

        /// <summary>
        /// Sizes the illustration to 260 by 206, centres its RegPoint, places it at pt and adds a
        /// press handler that replays the illustration audio.
        /// </summary>
        public void ShowQuestion(SoundChaseQuestionData soundChaseQuestion, Point pt)
        {
            soundChaseQuestion.Illustration.ZIndex = 99;
            _currentSoundChaseQuestion.Illustration.Resize(260, 206, true);
            soundChaseQuestion.Illustration.RegPoint = new Point(soundChaseQuestion.Illustration.Width/2, soundChaseQuestion.Illustration.Height/2);
            soundChaseQuestion.Illustration.Location = pt;
            _currentSoundChaseQuestion.Illustration.Pressed +=
                (s, e) =>
                {
                    AudioManager.Play(_currentSoundChaseQuestion.IllustrationAudio);
                };

            
        }

        /// <summary>
        /// Disables the current illustration, hides it off screen, then clears its letters from the
        /// buttons.
        /// </summary>
        public void HideQuestion(SoundChaseQuestionData soundChaseQuestion)
        {
            _currentSoundChaseQuestion.Illustration.Disable();
            _currentSoundChaseQuestion.Illustration.Visible = false;
            _currentSoundChaseQuestion.Illustration.Location = new Point(-1000, -1000);
            RemovePhonemeLetters();
        }

        /// <summary>
        /// Only the first button is opened; UpdateButtons enables the rest one at a time as the
        /// selection grows.
        /// </summary>
        public void EnableButtons()
        {
            _buttons[0].Enable();
        }

        /// <summary>
        /// Resets every button to inactive and disabled and turns off the light graphic, so no
        /// selection carries into the next step.
        /// </summary>
        public void DisableButtons()
        {
            _throttleCorrect.Disable();
            _lightThinger.Visible = false;
            foreach (ToggleButton button1 in _buttons)
            {
                button1.Disable();
                button1.ShowInactiveButton();
            }
        }

        /// <summary>
        /// Hides the throttle highlight and plays the correct or incorrect throttle animation, and
        /// the state's next interaction waits for it.
        /// </summary>
        public void PullThrottle(bool isCorrect)
        {
            _throttleCorrectHighlight.StopBlinking();
            _throttleCorrectHighlight.Visible = false;
            if (isCorrect)
            {
                // Correct: the sound starts without a wait, while the animation is waited on.
                AudioManager.PlaySfx(_correctThrottleSound, 1.0f/ 2.0f);
                StateManager.WaitFor(_throttleCorrect.Play(true));
            }
            else
            {
                // Incorrect: both the sound and the incorrect animation are waited on, and the
                // incorrect animation is drawn one level above the hidden correct one.
                StateManager.WaitFor(AudioManager.PlaySfx(_incorrectThrottleSound, 1.0f/ 2.0f));
                _throttleIncorrect.Location = new Point(0, 0);
                _throttleIncorrect.ZIndex = _throttleCorrect.ZIndex + 1;
                _throttleCorrect.Visible = false;
                _throttleIncorrect.Visible = true;
                StateManager.WaitFor(_throttleIncorrect.Play(true));
            }
        }

        /// <summary>
        /// Rewinds the animation PullThrottle played; the incorrect case also makes the correct
        /// throttle the visible one again.
        /// </summary>
        public void ResetThrottle(bool isCorrect = true)
        {
            if (isCorrect)
            {
                _throttleCorrect.Seek(0, true);
                _throttleCorrect.Stop();
            }
            else
            {
                _throttleIncorrect.Seek(0, true);
                _throttleIncorrect.Stop();
                _throttleCorrect.Visible = true;
                _throttleIncorrect.Visible = false;
            }
        }

        /*Audio*/
        public void PlayRewardAudio()
        {
            // Picks one of the six reward clips at random and waits for it.
            StateManager.WaitFor(AudioManager.Play(_rewardMatt[RandomFactory.Next(6)]));
        }

        /// <summary>
        /// timedOut selects the timed-out clip instead of the incorrect one; either clip is waited
        /// on.
        /// </summary>
        public void PlayUnRewardAudio(bool timedOut)
        {
            if (!timedOut)
            StateManager.WaitFor(AudioManager.Play(_schIncorrect));
            else
            StateManager.WaitFor(AudioManager.Play(_schTimedout));
        }

        /*Button Clicks*/

        private void ButtonClick(object sender, PressEventArgs e)
        {
            // Every press plays a click, ends any flashing on the pressed button, then moves
            // _selectedSoundCount by one and redraws the buttons.
            AudioManager.PlaySfx(_clickAudio, 1.0f);
            ToggleButton button = sender as ToggleButton;
            int selectedIndex = button.Index;
            //stop flashing once the button is clicked
            if (button.IsFlashing)
            {
                button.StopFlashing();
            }

            //Move the pointer to the current sound the user has selected.
            if (selectedIndex > _selectedSoundCount)
            {
                // A press above the current selection extends it by one, and any other press takes
                // one back. Example: from -1, pressing button 0 gives 0, and pressing button 0
                // again gives -1.
                _selectedSoundCount++;
            } else
            {
                _selectedSoundCount--;
            }
            UpdateButtons();
        }

        /// <summary>
        /// Handles expiry of every question timer: sets _fromTimeout, then routes state 3 to 6 and
        /// states 4 and 6 to 7. In state 5, or any other state, only the flag is set.
        /// </summary>
        private void TimeOut(object sender, ActivityTimerEventArgs e)
        {
            _fromTimeout = true;
            int currState = StateManager.State;
            switch (currState)
            {
                case 3:
                    StateManager.GoToState(6);
                    break;
                case 4:
                    StateManager.GoToState(7);
                    break;
                case 6:
                    StateManager.GoToState(7);
                    break;
                case 5:
                    break;
            }
        }

        #endregion

        #region Question Methods

        /*Question Methods*/

        private void UpdateButtons()
        {
            // Outside State7 the buttons act as a stack: every button at or below
            // _selectedSoundCount is lit. The top one and the next one are enabled, so the learner
            // can take back or add one sound.
            if (StateManager.State != 7)
            {
                //update the state of the throttle 
                if (_selectedSoundCount < 0)
                {
                    _throttleCorrect.Unhighlight();
                    _throttleCorrectHighlight.Disable();
                    _throttleCorrectHighlight.Visible = false;
                    _lightThinger.Visible = false;
                }
                else
                {
                    _throttleCorrectHighlight.Enable();
                    _throttleCorrectHighlight.Visible = true;
                    _lightThinger.Visible = true;
                }

                //Update the states of the butons
                for (int i = 0; i < 5; i++)
                {
                    // Example: with _selectedSoundCount 1, buttons 0 and 1 are lit and 1 is
                    // enabled, 2 is unlit but enabled, and 3 and 4 are disabled.
                    if (i <= _selectedSoundCount)
                    {
                        _buttons[i].ShowActiveButton();
                        if (i == _selectedSoundCount)
                        {
                            _buttons[i].Enable();
                        } else
                        {
                            _buttons[i].Disable();
                        }
                    } else if (i > _selectedSoundCount)
                    {
                        _buttons[i].ShowInactiveButton();
                        if (i == _selectedSoundCount + 1)
                        {
                            _buttons[i].Enable();
                        } else
                        {
                            _buttons[i].Disable();
                        }
                    }
                }
            }
            //We are checking the answer now, so set up special listeners
            else
            {
                // In State7 a press advances the guided replay: only the button after
                // _phonemeIndex is enabled, and control jumps to interaction 50 to play the
                // pressed segment.
                for (int i = 0; i < 5; i++)
                {
                    if (i == _phonemeIndex+1)
                    {
                        if (i + 1 > 5)
                        {
                            continue;
                        } else
                        {
                            _buttons[i].Enable();
                        }
                    }
                    else
                    {
                        _buttons[i].Disable();
                    }
                }
                StateManager.GoToInteraction(50);
            }
        }

        /// <summary>
        /// Swaps the loop waveform for the big one and plays it, waiting on it only when waitFor is
        /// true.
        /// </summary>
        private void PlayBigWaveForm(bool waitFor = false)
        {
            _waveFormLoop.Visible = false;
            _waveFormBig.Visible = true;
            if (waitFor)
            {
                StateManager.WaitFor(_waveFormBig.Play(true));
            } else
            {
                _waveFormBig.Play(true);
            }
        }

        private void ShowLoopWaveForm()
        {
            _waveFormBig.Visible = false;
            _waveFormLoop.Visible = true;
        }

        /// <summary>
        /// Pins the letter for _phonemeIndex to the normal graphic of its button, centred within it
        /// and drawn at ZIndex 21, above the buttons at 20.
        /// </summary>
        private void ShowNextLetter()
        {
            IGraphic pressedButton = _buttons[_phonemeIndex].CurrentlyShowingButton.ButtonNormal;
            _currentSoundChaseQuestion.PhonemeSegmentationText[_phonemeIndex].ChangeParentTo(pressedButton);
            _currentSoundChaseQuestion.PhonemeSegmentationText[_phonemeIndex].CenterRegPoint();
            _currentSoundChaseQuestion.PhonemeSegmentationText[_phonemeIndex].Location = new Point(pressedButton.Width / 2,pressedButton.Height/2);
            _currentSoundChaseQuestion.PhonemeSegmentationText[_phonemeIndex].ZIndex = 21;
            _currentSoundChaseQuestion.PhonemeSegmentationText[_phonemeIndex].Visible = true;

        }

        #endregion

        #region Override Methods

        /// <summary>
        /// In State2 a second timeout replays SCH_4 instead of the base handling; every other case
        /// goes to the base class.
        /// </summary>
        public override void TimedOut(int timedOutTimes)
        {
            int currState = StateManager.State;
            switch (currState)
            {
                case 2:
                    if (timedOutTimes == 2)
                    {
                        AudioManager.Play(SCH_4);
                    }
                    else
                    {
                        base.TimedOut(timedOutTimes);
                    }
                    break;
                default:
                    base.TimedOut(timedOutTimes);
                    break;
            }
        }

        #endregion
    }
}
