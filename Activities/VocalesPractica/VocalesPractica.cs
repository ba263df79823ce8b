/*
 * Runs a vowel listening activity as a state machine: each question plays a word and three vowel
 * sounds, the learner presses one of three audio buttons and then a checkmark, and the result
 * routes to a correct, first-miss or second-miss state. The state methods advance one interaction
 * at a time through StateManager, while press and audio event handlers change state, move
 * highlights and restart the checkmark timer. Buttons, backgrounds and sound effects are created
 * during the splash state and reused; per-question audios, text and the next wheel icon are
 * reloaded each question. Per-skill scores collect in a dictionary that is reported in the end
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities;
using Imagine.Activities.Extensions;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using QuaviTix.DynamicDataPOCOs;


namespace Imagine.Activities.VocalesPractica
{
    [ActivityVisibility(ReleaseLevel.Live, ReleaseVisibility.Hidden)]
    [ProductFeature(Product.LittleLit)]
    public class VocalesPractica : Activity
    {
        #region Constants

        // States
        protected const int SplashScreen = 1;
        /// <summary>
        /// Together with SplashScreen these ids pair each [State] method with the GoToState calls
        /// that enter it, so every value must stay unique.
        /// </summary>
        protected const int IntroductionState = 2;
        protected const int QuestionState = 3;
        protected const int CorrectState = 4;
        protected const int FirstIncorrectState = 5;
        protected const int SecondIncorrectState = 6;
        protected const int EndState = 7;

        // Misc
        private const int ActivityTimerTimeInMillis = 1000;
        /// <summary>
        /// Point size for the word shown in the Correct state; the text made per question in
        /// InitializeQuestionObjects is created without a size argument.
        /// </summary>
        private const int FontSize = 80;

        #endregion

        #region Constructor

        // Create a new VocalesPractica
        public VocalesPractica(ActivityDependencies dependencies) : base(dependencies)
        {
            // Question data for the current DataSet is read once here; every question-dependent
            // step indexes its Questions list by _currQuestion.
            _datasetData = new VocalesPracticaDataProvider(DynamicDataProvider)
                .GetDatasetData(DataSet);
            // Keyed by SkillName, so two questions sharing a skill keep only the later result;
            // filled in Correct_State and reported in End_State.
            _scoring = new Dictionary<string, short[]>();
        }

        #endregion

        #region Member Variables

        // Audio
        private IAudio _instruct1, _instruct2, _instruct3, _wordAudio, _clickedWordAudio, 
                       _longWordAudio, _correctSfx, _incorrectSfx, _pauseAudio, _windowSfx, _viewmasterSfx;
        private readonly Dictionary<string, short[]> _scoring;
        /// <summary>
        /// Built in Question_State from the shuffled _vowelAudios, so its vowel order matches the
        /// button order; FirstIncorrect_State replaces it with a shorter replay.
        /// </summary>
        private AudioSequence _vowelAudioSequence;
        
        // Images
        private IGraphic _splashScreen, _background, _windowbackground, _wheel, _windowHighlight, _icon, _nextIcon, _checkmarkButton, _checkmarkButtonDisabled, _textBox;

        // Locations
        private readonly Point[] _audioButtonLocations = new []
            {
                new Point(98, 362), new Point(330, 362), new Point(566, 362)
            };
        /// <summary>
        /// The enabled and disabled checkmark graphics share this spot and are swapped by toggling
        /// Visible.
        /// </summary>
        private readonly Point _checkmarkButtonLocation = new Point(350, 512);
        private readonly Point _iconLocation = new Point(75, 26);
        private readonly Point _fullTextBoxLocation = new Point(116, 432);
        /// <summary>
        /// 141 + 259 = 400, about the horizontal center of the full box (116 + 569 / 2 = 400.5), so
        /// the zero-width box grows out from and shrinks back to the middle.
        /// </summary>
        private readonly Point _initialTextBoxLocation = new Point(141 + 259, 432);
        /// <summary>
        /// Shared pivot for rotating both the wheel and the question icons, so they turn together
        /// as one dial.
        /// </summary>
        private readonly Point _pivotLocation = new Point(326, 326);

        // Questions
        private int _currQuestion, _correctVowelIndex, _selectedVowelIndex, _numTries;
        /// <summary>
        /// Index-aligned with _audioButtons after shuffling: button i plays _vowelAudios[i], and
        /// the highlight handlers map audios back to buttons by this position.
        /// </summary>
        private IAudio[] _vowelAudios;
        private IGraphic[] _audioButtons;
        private IText _wordText;
        /// <summary>
        /// Calls StartFlashingCheckmark after ActivityTimerTimeInMillis; AudioButtonOnPressBegan
        /// restarts it on each press so the checkmark begins flashing a second after the latest
        /// pick.
        /// </summary>
        private IActivityTimer _flashingTimer;
        /// <summary>
        /// Invisible hotspot over the window; pressing it replays the word through
        /// _clickedWordAudio.
        /// </summary>
        private IRectangleSprite _clickableRectangle;
        /// <summary>
        /// _doneSayingAudios turns true on the first button press and stops VowelAudioOnStopped
        /// from clearing highlights; _dontFlashButton turns true on a correct answer and stops
        /// VowelAudioOnStarted from adding them. Both reset in Question_State.
        /// </summary>
        private bool _doneSayingAudios, _dontFlashButton;
        private readonly VocalesPracticaDatasetData _datasetData;

        #endregion

        #region Visibility variables for testing

        /// <summary>
        /// Read-only views of private state for tests in subclasses.
        /// </summary>
        protected IGraphic[] test_audioButtons { get { return _audioButtons; } }
        protected IGraphic test_checkmarkButton { get { return _checkmarkButton; } }
        protected int test_currQuestion { get { return _currQuestion; } }
        protected int test_correctVowelIndex { get { return _correctVowelIndex; } }

        #endregion

        #region State methods

        /// <summary>
        /// The splash screen state
        /// </summary>
        [State(SplashScreen)]
        public void SplashScreen_State()
        {

            // Each call runs the case for the current interaction; cases that pass a task to
            // WaitFor hold the following case until it finishes.
            switch (StateManager.Interaction)
            {
                // Loading happens here, before SetUpGraphics in the next case, because
                // SetUpGraphics positions _background, _wheel, _windowbackground and _textBox and
                // needs them to exist.
                case 0:
                    // Disable User Input
                    DisableUserInput(true);

                    // Audio
                    _instruct1 = InitializeAudio("instruct1");

                    // Graphics
                    _splashScreen = InitializeGraphic("splashscreen");
                    _background = InitializeGraphic("background");
                    _wheel = InitializeGraphic("wheel");
                    _windowbackground = InitializeGraphic("background_window");
                    _textBox = InitializeGraphic("textbox");
                    // Only the splash graphic is placed now; SetUpGraphics hides the rest until
                    // Introduction_State shows them.
                    _splashScreen.Location = Point.Origin;
                    break;
                case 1:
                    // Set up graphics
                    SetUpGraphics();

                    // Narrate
                    StateManager.WaitFor(AudioManager.Play(_instruct1, false));
                    break;
                case 2:
                    StateManager.WaitFor(Delay(200));
                    break;
                case 3:
                    StateManager.GoToState(IntroductionState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The Introduction State
        /// </summary>
        [State(IntroductionState)]
        public void Introduction_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Set things up
                    _background.Visible = _wheel.Visible = _windowbackground.Visible = true;
                    // The splash graphic is disposed rather than hidden, as nothing uses it again.
                    _splashScreen.Dispose();
                    _icon.Location = _iconLocation;
                    
                    // Initialize timer
                    _flashingTimer = InitializeActivityTimer(ActivityTimerTimeInMillis, StartFlashingCheckmark);

                    // Audio
                    _instruct1 = InitializeAudio("instruct2", AudioType.Instruction);
                    break;
                case 1:
                    // Show the video button
                    foreach (var audioButton in _audioButtons)
                    {
                        audioButton.FadeIn();
                    }

                    // Display checkmark button
                    StateManager.WaitFor(_checkmarkButtonDisabled.FadeIn());
                    break;
                case 2:
                    // Narrate
                    StateManager.WaitFor(AudioManager.Play(_instruct1, false));
                    break;
                case 3:
                    StateManager.GoToState(QuestionState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The Question state
        /// </summary>
        [State(QuestionState)]
        public void Question_State()
        {
            switch (StateManager.Interaction)
            {
                // Per-question reset: no tries, no selection (-1), and both highlight-gating flags
                // cleared so the vowel sequence can highlight and unhighlight buttons again.
                case 0:
                    // Initialize things
                    _numTries = 0;
                    _selectedVowelIndex = -1;
                    _doneSayingAudios = false;
                    _dontFlashButton = false;

                    // Audios
                    _instruct1 = InitializeAudio("instruct3", AudioType.Instruction);
                    _instruct2 = InitializeAudio("instruct4", AudioType.Instruction);
                    // instruct8 is only added to the first question's sequence when DataSet < 3;
                    // AudioManager_AudioStarted and AudioManager_AudioStopped show and flash the
                    // checkmark while it plays.
                    _instruct3 = InitializeAudio("instruct8", AudioType.Instruction);
                    _pauseAudio = InitializeAudio("pause", AudioType.Sfx);

                    // Icons
                    if (_currQuestion > 0)
                    {
                        // From the second question on, the icon rotated in during ResetQuestion
                        // becomes the current icon and the old one is disposed. For question index
                        // 1, icon2 becomes _icon and InitializeQuestionObjects then loads icon3 as
                        // _nextIcon.
                        _icon.Dispose();
                        _icon = _nextIcon;
                    }
                    // Must run after the icon swap, since it overwrites _nextIcon with the
                    // following question's icon.
                    InitializeQuestionObjects();
                    break;
                case 1:
                    // Shuffle and choose correct object
                    ShuffleAndChooseCorrectObject();
                    
                    // Set up audio sequence
                    if (_currQuestion == 0)
                    {
                        // The first question adds instruct4 as a prompt, and for DataSet values
                        // below 3 also instruct8, which drives the checkmark demo; later questions
                        // only play the instruction, the word and three vowels separated by the
                        // pause sound.
                        if (DataSet < 3)
                        {
                            _vowelAudioSequence = new AudioSequence(new[] {_instruct1, _wordAudio, _vowelAudios[0], 
                                _pauseAudio, _vowelAudios[1], _pauseAudio, _vowelAudios[2], 
                                _pauseAudio, _instruct2, _instruct3});
                        }
                        else
                        {
                            _vowelAudioSequence = new AudioSequence(new[] {_instruct1, _wordAudio, _vowelAudios[0], 
                                _pauseAudio, _vowelAudios[1], _pauseAudio, _vowelAudios[2], 
                                _pauseAudio, _instruct2});
                        }
                    }
                    else
                    {
                        _vowelAudioSequence = new AudioSequence(new[] {_instruct1, _wordAudio, _vowelAudios[0], 
                            _pauseAudio, _vowelAudios[1], _pauseAudio, _vowelAudios[2]});
                    }

                    // Highlight window, play vowel sound
                    _windowHighlight.Visible = true;
                    // The window highlight is set by hand here because _wordAudio, unlike
                    // _clickedWordAudio, has no highlight handlers.
                    StateManager.WaitFor(AudioManager.Play(_wordAudio));
                    break;
                case 2:
                    // Show next icon
                    _nextIcon.Visible = true;
                    _windowHighlight.Visible = false;

                    // Play audios in sequence
                    AudioManager.Play(_vowelAudioSequence);
                    AudioManager.SetLastInstruction(_instruct2);
                    break;
                case 3:
                    // Make things clickable
                    EnableUserInput(15000);
                    foreach (var audioButton in _audioButtons)
                    {
                        audioButton.Enable();
                    }
                    // The hotspot is enabled with the buttons so the learner can replay the word
                    // while answering.
                    _clickableRectangle.Enable();
                    break;
                default:
                    // After case 3 the state idles here until a button or checkmark handler calls
                    // GoToState.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The Correct Answer state
        /// </summary>
        [State(CorrectState)]
        public void Correct_State()
        {
            switch (StateManager.Interaction)
            {
                // Entered from CheckmarkButtonOnPressBegan on a right answer, or from
                // AudioButtonOnPressBegan once two checks have failed.
                case 0:
                    // Disable user input
                    DisableUserInput(true);

                    // Disable checkmark
                    _checkmarkButton.StopFlashing();
                    _checkmarkButton.Visible = false;
                    _checkmarkButtonDisabled.Visible = true;
                    // Stops VowelAudioOnStarted from lighting a button when the correct vowel is
                    // replayed in case 4.
                    _dontFlashButton = true;
                    // Clears the hint flashing that SecondIncorrect_State starts on the correct
                    // button.
                    _audioButtons[_correctVowelIndex].StopFlashing();

                    // Ungray the gray out buttons
                    foreach (var audioButton in _audioButtons)
                    {
                        // Restores the buttons grayed by wrong answers so they look normal when
                        // they fade back in for the next question.
                        audioButton.Ungray();
                    }

                    // Turn off flashing sprite
                    _flashingTimer.Stop();

                    // High five audio
                    AudioManager.PlaySfx(_correctSfx);

                    // Create words
                    _wordText = InitializeText(_datasetData.Questions[_currQuestion].Word, FontSize);
                    break;
                case 1:
                    // Set up text
                    _wordText.Y = 377;
                    _wordText.X = 0;
                    _wordText.Width = 800;
                    // X 0 and Width 800 give Center the whole screen width to center within;
                    // opacity 0 lets case 2 fade the word in.
                    _wordText.Center();
                    _wordText.Opacity = 0;
                    _wordText.ZIndex = 5;

                    // Record scoring data
                    if (_numTries == 0)
                    {
                        // If learner got the question right after the first attempt,
                        // they get a 100 score
                        _scoring[_datasetData.Questions[_currQuestion].SkillName] = new short[] { 1, 1 };
                    }
                    else
                    {
                        // If learner needed more than one attempt, they get a 0 score
                        _scoring[_datasetData.Questions[_currQuestion].SkillName] = new short[] { 0, 1 };
                    }

                    // Fade out the audio buttons and disabled checkmark button
                    foreach (var audioButton in _audioButtons)
                    {
                        // Each button fade is handed to WaitFor, so case 2 waits for them; the
                        // disabled checkmark fade is not awaited.
                        StateManager.WaitFor(audioButton.FadeOut());
                    }
                    _checkmarkButtonDisabled.FadeOut();
                    break;
                case 2:
                    // Grow text box and fade in words. Play sound
                    _wordText.FadeIn(500f, 0);
                    _textBox.Visible = true;
                    // Moving left to _fullTextBoxLocation while widening from 0 to 569 over the
                    // same 500 ms keeps the box's center near x 400.
                    _textBox.MoveTo(_fullTextBoxLocation, 500f, EaseType.Linear, 0);
                    StateManager.WaitFor(_textBox.ResizeToAroundCenter(569, 137, 500f,
                                                                       EaseType.Linear, 0));
                    AudioManager.Play(_windowSfx);
                    break;
                case 3:
                    // Delay a bit
                    StateManager.WaitFor(Delay(200));
                    break;
                case 4:
                    // Startd the highlight animation and narrate the vowel
                    var vowelSubstringIndex = _wordText.GetText().IndexOf(_datasetData.Questions[_currQuestion].TargetVowel);
                    _wordText.HighlightSubstring(vowelSubstringIndex, 1);
                    // Plays from the shuffled array at the correct index, which holds the target
                    // vowel's audio.
                    StateManager.WaitFor(AudioManager.Play(_vowelAudios[_correctVowelIndex]));
                    break;
                case 5:
                    // Delay a bit
                    StateManager.WaitFor(Delay(200));
                    break;
                case 6:
                    _wordText.Unhighlight();
                    StateManager.WaitFor(Delay(200));
                    break;
                case 7:
                    // Narrate the whole sentence
                    StateManager.WaitFor(AudioManager.Play(_wordAudio));
                    break;
                case 8:
                    StateManager.WaitFor(Delay(500));
                    break;
                case 9:
                    // Close out the window
                    _textBox.MoveTo(_initialTextBoxLocation, 500f, EaseType.Linear, 0);
                    StateManager.WaitFor(_textBox.ResizeToAroundCenter(0, 137, 500f,
                        EaseType.Linear, 0));
                    StateManager.WaitFor(_wordText.FadeOut(300f, 0));
                    AudioManager.Play(_windowSfx);
                    break;
                case 10:
                    StateManager.WaitFor(Delay(300));
                    break;
                case 11:
                    // Turn off word and window
                    _textBox.Visible = false;

                    // If not at the last question, rotate graphics
                    if (_currQuestion < _datasetData.Questions.Count - 1)
                    {
                        // Rotation is skipped after the last question, since no next icon was
                        // loaded for it.
                        ResetQuestion();
                    }
                    break;
                    
                case 12:
                    // If not at the last question, continue to next question; otherwise, go to the End state
                    if (_currQuestion < _datasetData.Questions.Count - 1)
                    {
                        // Incremented only here, after the last use of the current question's data
                        // in this state.
                        _currQuestion++;
                        StateManager.GoToState(QuestionState);
                    }
                    else
                    {
                        StateManager.GoToState(EndState);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The First Try Incorrect state
        /// </summary>
        [State(FirstIncorrectState)]
        public void FirstIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                // _numTries becomes 1 here, so a later wrong check goes to SecondIncorrect_State.
                case 0:
                    // Disable user input
                    DisableUserInput(true);

                    // Initialize
                    _numTries++;

                    // Disable the checkmark
                    _checkmarkButton.Visible = false;
                    _checkmarkButtonDisabled.Visible = true;

                    // Turn off flashing sprite
                    _flashingTimer.Stop();
                    _checkmarkButton.StopFlashing();

                    // Initialize new audios and button states
                    _instruct1 = InitializeAudio("instruct5", AudioType.Instruction);
                    _instruct2 = InitializeAudio("instruct3", AudioType.Instruction);
                    // The replay plays instruct3 and the word; case 4 starts it after the error
                    // message and the long word audio.
                    _vowelAudioSequence = new AudioSequence(new[] { _instruct2, _wordAudio });

                    // Incorrect sfx
                    AudioManager.PlaySfx(_incorrectSfx);
                    break;
                case 1:
                    // _selectedVowelIndex still points at the wrong pick, which is grayed and
                    // disabled so it cannot be chosen again; the checkmark stays hidden until
                    // another button is pressed.
                    _audioButtons[_selectedVowelIndex].Unhighlight();
                    _audioButtons[_selectedVowelIndex].Gray();
                    _audioButtons[_selectedVowelIndex].Disable();
                    StateManager.WaitFor(Delay(200));
                    break;
                case 2:
                    // Narrate the error message
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;
                case 3:
                    // Narrate the word
                    StateManager.WaitFor(AudioManager.Play(_longWordAudio));
                    break;
                case 4:
                    // Not awaited, so input opens while the replay plays.
                    AudioManager.Play(_vowelAudioSequence);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The Second Try Incorrect state
        /// </summary>
        [State(SecondIncorrectState)]
        public void SecondIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                // _numTries becomes 2 here; from then on any button press goes straight to
                // CorrectState.
                case 0:
                    // Disable user input
                    DisableUserInput(true);

                    // Initialize
                    _numTries++;

                    // Disable the checkmark
                    _checkmarkButton.StopFlashing();
                    _checkmarkButton.Visible = false;
                    _checkmarkButtonDisabled.Visible = true;

                    // Turn off flashing sprite
                    _flashingTimer.Stop();

                    // Narrate the error message
                    _instruct1 = InitializeAudio("instruct6", AudioType.Instruction);

                    // Incorrect sfx
                    AudioManager.PlaySfx(_incorrectSfx);
                    break;
                case 1:
                    _audioButtons[_selectedVowelIndex].Unhighlight();
                    _audioButtons[_selectedVowelIndex].Gray();
                    _audioButtons[_selectedVowelIndex].Disable();
                    StateManager.WaitFor(Delay(200));
                    break;
                case 2:
                    // The flashing correct button is the hint; with both wrong picks disabled it
                    // is the only button left to press.
                    _audioButtons[_correctVowelIndex].StartFlashing();
                    AudioManager.Play(_instruct1);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The End state
        /// </summary>
        [State(EndState)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                // Buttons and hotspot are disabled so no press handler can change state after the
                // end.
                case 0:
                    // Disable audio buttons
                    foreach (var audioButton in _audioButtons)
                    {
                        audioButton.Disable();
                    }
                    _clickableRectangle.Disable();

                    // Instructional narration
                    _instruct1 = InitializeAudio("instruct7");

                    // Reports the per-skill pairs collected in Correct_State: {1, 1} for a
                    // first-try answer and {0, 1} otherwise.
                    SetPercentageScoresData(_scoring);
                    break;
                case 1:
                    // Disable background music
                    NavBar.EnableButton(NavBarButton.BackgroundMusic, false);
                    NavBar.LegacyShow(false, false);

                    AudioManager.PlayInstruction(_instruct1);
                    break;
                case 2:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Misc helper methods

        /// <summary>
        /// Sets up the graphics for the activity
        /// </summary>
        private void SetUpGraphics()
        {
            // Create the buttons
            var audioButton1 = InitializeGraphic("audioButton");
            // Three separate button graphics from one asset, each with its own highlight sprite,
            // placed left to right; their order in _audioButtons is the index matched against
            // _vowelAudios.
            audioButton1.Location = _audioButtonLocations[0];
            audioButton1.HighlightSprite = InitializeGraphic("audioButton_hi");

            var audioButton2 = InitializeGraphic("audioButton");
            audioButton2.Location = _audioButtonLocations[1];
            audioButton2.HighlightSprite = InitializeGraphic("audioButton_hi");

            var audioButton3 = InitializeGraphic("audioButton");
            audioButton3.Location = _audioButtonLocations[2];
            audioButton3.HighlightSprite = InitializeGraphic("audioButton_hi");

            _audioButtons = new[] {audioButton1, audioButton2, audioButton3};
            foreach (var audioButton in _audioButtons)
            {
                audioButton.ZIndex = 2;
                // Buttons start transparent so Introduction_State can fade them in.
                audioButton.Opacity = 0;
            }

            // Set up graphics
            _background.Location = Point.Origin;
            // Hidden until Introduction_State turns them visible after the splash.
            _background.Visible = false;
            _wheel.Location = _iconLocation;
            _wheel.Visible = false;
            _windowbackground.Location = Point.Origin;
            _windowbackground.Visible = false;
            _windowbackground.ZIndex = 1;
            _windowHighlight = InitializeGraphic("background_window_hi");
            _windowHighlight.Location = Point.Origin;
            _windowHighlight.Visible = false;
            // Make textbox empty
            _textBox.Width = 0;
            _textBox.Location = _initialTextBoxLocation;
            _textBox.Visible = false;
            _textBox.ZIndex = 4;
            // Drawing
            _icon = InitializeGraphic("icon1");

            // Checkmark
            _checkmarkButtonDisabled = InitializeGraphic("checkmark_inactive");
            _checkmarkButtonDisabled.Location = _checkmarkButtonLocation;
            _checkmarkButtonDisabled.Opacity = 0;
            _checkmarkButton = InitializeGraphic("checkmark");
            _checkmarkButton.Location = _checkmarkButtonLocation;
            _checkmarkButton.Visible = false;
            var checkmarkButtonHi = InitializeGraphic("checkmark_hi");
            _checkmarkButton.HighlightSprite = checkmarkButtonHi;
            // Subscribed once here; the checkmark graphic persists for the whole activity.
            _checkmarkButton.PressBegan += CheckmarkButtonOnPressBegan;
            _checkmarkButton.ZIndex = 2;
            _checkmarkButtonDisabled.ZIndex = 2;

            // SFX
            _incorrectSfx = InitializeAudio("incorrectSfx", AudioType.Sfx);
            _correctSfx = InitializeAudio("correctSfx", AudioType.Sfx);
            _windowSfx = InitializeAudio("windowSfx", AudioType.Sfx);
            _viewmasterSfx = InitializeAudio("viewmasterSfx", AudioType.Sfx);

            // Clickable rectangle
            _clickableRectangle = InitializeRectangleSprite(new Rect(250, 100, 300, 175));
            _clickableRectangle.PressBegan += ClickableRectangleOnPressBegan;
        }

        private void ClickableRectangleOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            // Uses the separate audio instance whose Started and Stopped handlers light the window
            // while it plays.
            AudioManager.Play(_clickedWordAudio);
        }

        /// <summary>
        /// Initializes the audio and graphics for the current question
        /// </summary>
        private void InitializeQuestionObjects()
        {
            // Prepare next icon and its location for the future rotate
            if (_currQuestion < _datasetData.Questions.Count - 1)
            {
                // Asset names are 1-based: question index 0 loads wordAudio1 and, if another
                // question follows, icon2 as the next icon.
                _nextIcon = InitializeGraphic("icon" + (_currQuestion + 2));
            }
            _wordAudio = InitializeAudio("wordAudio" + (_currQuestion + 1));
            // A second instance of the same word audio, so that only rectangle-triggered playback
            // carries the highlight handlers.
            _clickedWordAudio = InitializeAudio("wordAudio" + (_currQuestion + 1));
            _clickedWordAudio.Started += HighlightIcon;
            _clickedWordAudio.Stopped += UnhighlightIcon;

            _longWordAudio = InitializeAudio("wordAudio" + (_currQuestion + 1) + "_long");
            // Built in fixed order target, distractor 1, distractor 2;
            // ShuffleAndChooseCorrectObject reorders it and recomputes where the target ended up.
            _vowelAudios = new []
                {
                    InitializeAudio(_datasetData.Questions[_currQuestion].TargetVowel),
                    InitializeAudio(_datasetData.Questions[_currQuestion].Distractor1),
                    InitializeAudio(_datasetData.Questions[_currQuestion].Distractor2)
                };
            _wordText = InitializeText(_datasetData.Questions[_currQuestion].Word);
        }

        /// <summary>
        /// Shuffles the vowel objects and chooses the correct vowel for this question
        /// </summary>
        private void ShuffleAndChooseCorrectObject()
        {
            // Shuffle vowels
            _vowelAudios.Shuffle(RandomFactory);

            // Add fancy things to the audio buttons
            foreach (var audioButton in _audioButtons)
            {
                // The vowels are shuffled with RandomFactory before this, so each button plays
                // whatever lands at its index. Removing before adding keeps exactly one handler
                // per button, even though this runs every question on the same buttons.
                audioButton.PressBegan -= AudioButtonOnPressBegan;
                audioButton.PressBegan += AudioButtonOnPressBegan;
            }

            // Add fancy vowel highlights
            foreach (var vowelAudio in _vowelAudios)
            {
                // The vowel audios are new each question, so handlers are added without removal.
                vowelAudio.Started += VowelAudioOnStarted;
                vowelAudio.Stopped += VowelAudioOnStopped;
            }

            // Find the correct vowel index
            for (var i = 0; i < _vowelAudios.Length; i++)
            {
                // The target is found by comparing AudioName with TargetVowel; if the shuffle
                // gives [distractor 2, target, distractor 1], _correctVowelIndex becomes 1.
                if (_vowelAudios[i].AudioName == _datasetData.Questions[_currQuestion].TargetVowel)
                {
                    _correctVowelIndex = i;
                    break;
                }
            }

            // Rotate icon on next question
            if (_currQuestion < _datasetData.Questions.Count - 1)
            {
                // Parks the hidden next icon at the icon spot and turns it to 270 around the
                // pivot; ResetQuestion later turns it a quarter further to 360.
                _nextIcon.Location = _iconLocation;
                _nextIcon.RotateToAroundPoint(270, 1000f, _pivotLocation);
                _nextIcon.Visible = false;
            }
        }

        /// <summary>
        /// Rotates the objects and moves to the next question
        /// </summary>
        private void ResetQuestion()
        {
            // Rotate the wheel
            StateManager.WaitFor(_wheel.RotateToAroundPoint(_currQuestion * 90 + 90, 1200f, _pivotLocation));

            // Rotate the icon
            if (_currQuestion == 0)
            {
                // The wheel turns another 90 degrees per finished question: after index 0 it goes
                // to 90, after index 2 to 270. The first icon starts unrotated and turns a quarter
                // to 90.
                _icon.RotateToAroundPoint(90, 1200f, _pivotLocation);
            }
            else
            {
                // Every later icon was brought in at 360, so it turns a quarter to 450 as it
                // leaves.
                _icon.RotateToAroundPoint(4 * 90 + 90, 1200f, _pivotLocation);
            }
            // The incoming icon goes from 270 to 360, following the wheel's quarter turn.
            _nextIcon.RotateToAroundPoint(4 * 90, 1200f, _pivotLocation);

            // Fade the buttons back in
            foreach (var audioButton in _audioButtons)
            {
                // Fading in here brings the buttons back during the turn so they are ready when
                // Question_State starts the next question.
                StateManager.WaitFor(audioButton.FadeIn(500f, 0));
            }

            // Fade the audio buttons and disabled checkmark button
            _checkmarkButtonDisabled.FadeIn(500f, 0);

            AudioManager.Play(_viewmasterSfx);
        }

        /// <summary>
        /// Checkmark clicked! If the answer is correct, go to the Correct state. Otherwise, go to the error state.
        /// </summary>
        private void CheckmarkButtonOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            // A matching pick wins regardless of tries; otherwise _numTries 0 routes to the
            // first-miss state and any other count to the second.
            if (_selectedVowelIndex == _correctVowelIndex)
            {
                StateManager.GoToState(CorrectState);
                return;
            }

            if (_numTries == 0)
            {
                StateManager.GoToState(FirstIncorrectState);
                return;
            }

            StateManager.GoToState(SecondIncorrectState);
        }

        /// <summary>
        /// A learner selected an audio button. Select it and play its vowel.
        /// </summary>
        private void AudioButtonOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            // Marks that the learner has taken over, so VowelAudioOnStopped stops clearing
            // highlights and the selected button stays lit.
            _doneSayingAudios = true;

            // The learner gets an automatic win if they have failed twice (which means the correct
            // answer is highlighted)
            if (_numTries == 2)
            {
                // After two misses any press counts as correct; scoring in Correct_State still
                // records {0, 1} because _numTries is not 0.
                StateManager.GoToState(CorrectState);
                return;
            }

            // Activate the checkmark button
            if (!_checkmarkButton.Visible)
            {
                // Swaps the disabled checkmark for the live one on the first pick after entering a
                // question or a miss state.
                _checkmarkButton.Visible = true;
                _checkmarkButton.Enable();
                _checkmarkButtonDisabled.Visible = false;
            }
            _checkmarkButton.StopFlashing();

            var index = 0;
            foreach (var audioButton in _audioButtons)
            {
                // All buttons are cleared, then the pressed one is found by reference and its
                // vowel played; VowelAudioOnStarted relights it as the audio begins.
                audioButton.Unhighlight();
                if ((sender as IGraphic) == audioButton)
                {
                    _selectedVowelIndex = index;
                    AudioManager.Play(_vowelAudios[index]);
                }

                index++;
            }

            // Stop then Start restarts the count, so the checkmark flashes one second after the
            // latest pick.
            _flashingTimer.Stop();
            _flashingTimer.Start();
        }

        /// <summary>
        /// Unhighlights the window icon
        /// </summary>
        private void UnhighlightIcon(object sender, AudioEventArgs audioEventArgs)
        {
            _windowHighlight.Visible = false;
        }

        /// <summary>
        /// Highlights the window icon
        /// </summary>
        private void HighlightIcon(object sender, AudioEventArgs audioEventArgs)
        {
            _windowHighlight.Visible = true;
        }

        /// <summary>
        /// When a vowel starts, highlight the button
        /// </summary>
        private void VowelAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            // Skipped once Correct_State sets _dontFlashButton, so the correct vowel's replay
            // leaves buttons unlit.
            if (_dontFlashButton)
            {
                return;
            }
            var index = 0;
            foreach (var vowelAudio in _vowelAudios)
            {
                // Audios are matched by reference to find the button at the same index; audios not
                // in _vowelAudios fall through without effect.
                if (audioEventArgs.Audio == vowelAudio)
                {
                    _audioButtons[index].Highlight();
                    return;
                }
                index++;
            }
        }

        /// <summary>
        /// When a vowel ends, unhighlight the button
        /// </summary>
        private void VowelAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            // Before the learner's first press, the sequence lights each button while its vowel
            // plays and clears it after; afterwards highlights persist until the next press clears
            // them.
            if (_doneSayingAudios)
            {
                return;
            }
            var index = 0;
            foreach (var vowelAudio in _vowelAudios)
            {
                if (audioEventArgs.Audio == vowelAudio)
                {
                    _audioButtons[index].Unhighlight();
                    return;
                }
                index++;
            }
        }

        /// <summary>
        /// Starts flashing the checkmark button
        /// </summary>
        private void StartFlashingCheckmark(object sender, ActivityTimerEventArgs e)
        {
            // Timer callback; AudioButtonOnPressBegan stops this flashing on the next pick.
            _checkmarkButton.StartFlashing();
        }

        #endregion
        #region Components
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Keyed by asset name, so these cases react to any audio with these names, however it
            // was played.
            switch (e.Audio.AudioName)
            {
                case "instruct7":
                    NavBar.StartFlashing(NavBarButton.BackgroundMusic);
                    break;
                case "instruct8":
                    // While instruct8 plays on the first question for low DataSet values, the live
                    // checkmark is shown flashing as a demonstration, and it is hidden again when
                    // the audio stops.
                    _checkmarkButton.Visible = true;
                    _checkmarkButton.StartFlashing();
                    break;
            }
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "instruct7":
                    NavBar.StopFlashing(NavBarButton.BackgroundMusic);
                    break;
                case "instruct8":
                    _checkmarkButton.StopFlashing();
                    _checkmarkButton.Visible = false;
                    break;
            }
        }
        #endregion
    }
}
