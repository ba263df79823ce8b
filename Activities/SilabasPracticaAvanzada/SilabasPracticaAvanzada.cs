/*
 * Runs a memory game in which the player repeats a growing sequence of recorded sounds by pressing
 * coloured buttons, each showing a text that has its own sound. Dataset number 5 uses three
 * buttons and every other dataset uses four; datasets up to 6 also switch to a second set of
 * button texts for the last two patterns. The state methods drive the flow: intro and light-up
 * shows first, then Listen plays the current prefix of a pattern and Play waits for presses. The
 * button handlers call CheckPattern, which lengthens the prefix or moves to Win or Incorrect, and
 * IsThereMorePatterns then goes on to the next pattern or to End. The indices _pattern, _target,
 * _clickCount and _textButtonSet are shared by these methods and select which strings, texts and
 * sounds are compared and played.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Sprites;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using QuaviTix;
using Imagine.Interface.Media;
using Imagine.Interface.Enum;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.SilabasPracticaAvanzada
{
    /// <summary>
    /// Each state method below is bound by its State attribute to one of the constants and switches
    /// on StateManager.Interaction; cases that call WaitFor give the state manager a delay, fade or
    /// audio to wait on before a following case, and the default branch calls RepeatInteraction.
    /// </summary>
    [ProductFeature(Product.Espanol)]
    [ActivityVisibility(ReleaseLevel.InternalTestFailing, ReleaseVisibility.VisibleToCustomersCannotDownload)]
    public class SilabasPracticaAvanzada : Activity
    {
        /// <summary>
        /// State identifiers passed to the State attributes below and to StateManager.GoToState.
        /// </summary>
        protected const int IntroPart1 = 1;
        protected const int IntroPart2 = 2;
        protected const int LightUpPart1 = 3;
        protected const int Listen = 4;
        protected const int Play = 5;
        protected const int Incorrect = 6;
        protected const int LightUpPart2 = 7;
        protected const int End = 8;
        protected const int Win = 9;

        /// <summary>
        /// Milliseconds passed to TimeOutManager.Start in Listen and Play; when it elapses on any
        /// round after the first, TimeOutManagerOnTimedOut sends the player to Incorrect.
        /// </summary>
        private const int TIMEOUT = 7000;
        private const int numOfQuestions = 4;

        /// <summary>
        /// Rows 0 to 3 each supply one eight-entry pattern, row 0 supplies the first set of button
        /// texts and row 3 the second; DatasetNum picks the three- or four-button layout.
        /// </summary>
        private readonly SilabasPracticaAvanzadaDatasetData _data;

        /// <summary>
        /// _greenButton is created only when DatasetNum is not 5, so it stays null in the
        /// three-button layout.
        /// </summary>
        private IButtonSprite _redButton, _yellowButton, _blueButton, _greenButton;
        /// <summary>
        /// Four patterns, one per data row 0 to 3, each a list of eight target texts in the order
        /// the player must press them.
        /// </summary>
        private List<List<string>> _patternList;
        /// <summary>
        /// One or two sets of button texts; the inner index 0 to 3 stands for red, yellow, blue and
        /// green, the same index CheckPattern receives from the click handlers.
        /// </summary>
        private List<List<IText>> _buttonTextList;
        /// <summary>
        /// Parallel to _buttonTextList: the sound at [set][i] belongs to the text at [set][i],
        /// which GetPatternToPlay relies on.
        /// </summary>
        private List<List<IAudio>> _buttonSoundsList;
        /// <summary>
        /// Sounds of the current round's prefix; it holds _target + 1 entries, so a count of 1
        /// marks the first round of a pattern, which Listen, Play and the timeout handler test.
        /// </summary>
        private List<IAudio> _audioPattern;
        private IAudio _incorrectAudio, _instruct1, _instruct2, _redTone, _yellowTone, _blueTone, _greenTone, _instruct5, _greatJob, _title, _winningTone, _letsgo;

        /// <summary>
        /// Index of the last pattern entry in the current round; with _target 2 the round plays
        /// entries 0 to 2 and needs three presses.
        /// </summary>
        private int _target;
        /// <summary>
        /// Index into _patternList of the pattern being played, 0 to 3.
        /// </summary>
        private int _pattern;
        /// <summary>
        /// 0 or 1, choosing which set of button texts and sounds is current.
        /// </summary>
        private int _textButtonSet;
        /// <summary>
        /// Counts replays of a light-up show, so each show runs twice before moving on.
        /// </summary>
        private int _repeatLights;
        /// <summary>
        /// Presses made in the current round, which is also the index of the next expected pattern
        /// entry.
        /// </summary>
        private int _clickCount;

        /// <summary>
        /// Score saved in End: patterns whose first press was correct, out of the number of
        /// patterns.
        /// </summary>
        private short _numCorrect;
        private short _numPossible;

        /// <summary>
        /// _buttonGlow is placed at the origin while prompts play and moved off-screen otherwise.
        /// </summary>
        private IGraphic _background, _splashScreen, _buttonGlow;

        /// <summary>
        /// _firstTime and _secondTime make Listen put the instruction before the pattern on the
        /// first two rounds after the start or after Incorrect; _endTime makes LightUpPart2 finish
        /// in End; _beginningSequence lets one press per pattern count toward the score.
        /// </summary>
        private bool _secondTime, _firstTime = true, _endTime, _beginningSequence;

        /// <summary>
        /// Maps a skill name to {correct, possible} for SetPercentageScoresData.
        /// </summary>
        private readonly Dictionary<string, short[]> _scoringData;

        /// <summary>
        /// Only loads the dataset; every sprite, text, sound and list is created later by the
        /// IntroPart1 state.
        /// </summary>
        public SilabasPracticaAvanzada(ActivityDependencies dependencies) : base(dependencies)
        {
            _data = new SilabasPracticaAvanzadaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _scoringData = new Dictionary<string, short[]>();
        }

        #region test

        /// <summary>
        /// Protected read-only views of private state, reachable from subclasses for tests.
        /// </summary>
        protected IButtonSprite test_redButton
        {
            get { return _redButton; }
        }

        protected IButtonSprite test_yellowButton
        {
            get { return _yellowButton; }
        }

        protected IButtonSprite test_blueButton
        {
            get { return _blueButton; }
        }

        protected IButtonSprite test_greenButton
        {
            get { return _greenButton; }
        }

        protected List<List<string>> test_patternList
        {
            get { return _patternList; }
        }

        protected List<List<IText>> test_buttonTextList
        {
            get { return _buttonTextList; }
        }

        protected int test_pattern
        {
            get { return _pattern; }
        }

        protected int test_textButtonSet
        {
            get { return _textButtonSet; }
        }

        protected int test_clickCount
        {
            get { return _clickCount; }
        }

        #endregion

        #region state management

        /// <summary>
        /// Builds and lays out everything before play, and the order of the cases matters: case 1
        /// attaches overlay graphics to the buttons created in case 0, and case 2 hides and
        /// positions those overlays.
        /// </summary>
        [State(IntroPart1)]
        public void IntroPart1_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    InitIntroGraphics();
                    InitButtonsPart1();
                    // Texts and sounds are built from the same rows in the same order, which keeps
                    // their indices aligned.
                    PopulateButtonTextList();
                    PopulateButtonSounds();
                    InitIntroAudio();
                    break;
                case 1:
                    InitButtonsPart2();
                    break;
                case 2:
                    SetUpIntroGraphics();
                    SetUpButtons();
                    SetUpButtonText();
                    PopulatePatternList();
                    break;
                case 3:
                    // Click handlers are attached only here, once per run; attaching them a second
                    // time would make each press call CheckPattern twice.
                    StateManager.WaitFor(AudioManager.Play(_title));
                    EnableButtons();
                    ClickedRedButton(); ClickedYellowButton(); ClickedGreenButton(); ClickedBlueButton();
                    break;
                case 4:
                    // PopulatePatternList always builds four patterns, so the possible score is 4.
                    _numPossible = (short)_patternList.Count;
                    StateManager.WaitFor(_splashScreen.FadeOut(1000));
                    break;
                case 5:
                    // The splash is disposed only after its 1 second fade has been waited on.
                    _splashScreen.Dispose();
                    StateManager.GoToState(LightUpPart1);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// After a 1.5 second pause, plays the first instruction under the glow, then starts the
        /// first Listen round of the pattern.
        /// </summary>
        [State(IntroPart2)]
        public void IntroPart2_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(Delay(1500));
                    break;
                case 1:
                    ShowAudioButtonHighlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;
                case 2:
                    StateManager.GoToState(Listen);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays the current round: the pattern prefix from GetPatternToPlay, with the instruction
        /// in front of it on the first two rounds.
        /// </summary>
        [State(Listen)]
        public void Listen_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    StateManager.WaitFor(Delay(100));
                    // Rounds other than the first after the start or after Incorrect also wait on
                    // a 1400 ms delay.
                    if (!_firstTime)
                    {
                        StateManager.WaitFor(Delay(1400));
                    }
                    break;
                case 1:
                    ShowAudioButtonHighlight();
                    AudioSequence seq = new AudioSequence();
                    
                    // Rebuilt every round because CheckPattern raises _target before returning
                    // here.
                    _audioPattern = GetPatternToPlay();
                    // Example: after Incorrect sets _firstTime, round 1 plays the instruction plus
                    // one sound, round 2 the instruction plus two, and round 3 only the three
                    // sounds; after Win neither flag is set, so the next pattern starts without
                    // the instruction.
                    if (_secondTime || _firstTime)
                    {
                        var list = new List<IAudio>();
                        list.Add(_instruct2);
                        list.AddRange(_audioPattern);
                        seq = new AudioSequence(list.ToArray());
                    }
                    else
                    {
                        seq = new AudioSequence(_audioPattern.ToArray()); 
                    }

                    if (_firstTime)
                    {
                        _firstTime = false;
                        _secondTime = true;
                    }
                    else if (_secondTime)
                    {
                        _secondTime = false;
                    }

                    // On the first round the whole sequence becomes the repeatable last
                    // instruction and Repeat is enabled; on later rounds the last instruction is
                    // the incorrect sound, and Play disables Repeat.
                    if (_audioPattern.Count == 1)
                    {
                        AudioManager.SetLastInstruction(seq);
                        NavBar.EnableButton(NavBarButton.Repeat, false);
                    }
                    else
                    {
                        AudioManager.SetLastInstruction(_incorrectAudio);
                    }

                    StateManager.WaitFor(AudioManager.Play(seq));
                    break;
                case 2:
                    // The timeout starts once playback ends; Play restarts it when input is
                    // enabled.
                    TimeOutManager.Start(TIMEOUT);
                    HideAudioButtonHighlight();
                    StateManager.GoToState(Play);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Enables input and the timeout, then subscribes the timeout handler; presses are handled
        /// by the click handlers, which leave this state through CheckPattern.
        /// </summary>
        [State(Play)]
        public void Play_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    EnableUserInput(15000);
                    TimeOutManager.Start(TIMEOUT);
                    // Repeat stays available only on a pattern's first round, matching the Listen
                    // case that enables it.
                    if (_audioPattern.Count > 1)
                    {
                        NavBar.DisableButton(NavBarButton.Repeat);
                        NavBar.LegacyShow(false, true);
                    }
                    break;
                case 1:
                    // End_State removes this subscription.
                    TimeOutManager.TimedOut += TimeOutManagerOnTimedOut;
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Light-up show before a pattern that uses the first text set: flashes buttons with their
        /// tones in 100 ms steps, runs twice through _repeatLights, then places the current texts
        /// on the buttons and plays the instruction.
        /// </summary>
        [State(LightUpPart1)]
        public void LightUpPart1_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Arms the single press that can score for this pattern.
                    _beginningSequence = true;
                    DisableUserInput();
                    _redButton.Highlight();
                    AudioManager.Play(_redTone);
                    StateManager.WaitFor(Delay(100));
                    break;
                case 1:
                    _redButton.Unhighlight();
                    // The three-button layout has no green button, so blue takes its place in the
                    // show.
                    if (_data.DatasetNum == 5)
                    {
                        _blueButton.Highlight();
                        AudioManager.Play(_blueTone);
                    }
                    else
                    {
                        _greenButton.Highlight();
                        AudioManager.Play(_greenTone);
                    }
                    StateManager.WaitFor(Delay(100));
                    break;
                case 2:
                    if (_data.DatasetNum == 5)
                    {
                        _blueButton.Unhighlight();
                    }
                    else
                    {
                        _greenButton.Unhighlight();
                    }
                    _blueButton.Highlight();
                    AudioManager.Play(_blueTone);
                    StateManager.WaitFor(Delay(100));
                    break;
                case 3:
                    _blueButton.Unhighlight();
                    _yellowButton.Highlight();
                    AudioManager.Play(_yellowTone);
                    StateManager.WaitFor(Delay(100));
                    break;
                case 4:
                    _yellowButton.Highlight();
                    AudioManager.Play(_yellowTone);
                    StateManager.WaitFor(Delay(100));
                    break;
                case 5:
                    _yellowButton.Unhighlight();
                    break;
                case 6:
                    // _repeatLights is 0 on the first run, so the show runs once more; on the
                    // second run it is 1 and play moves on. IsThereMorePatterns resets it to 0 for
                    // the next pattern.
                    if (_repeatLights < 1)
                    {
                        _repeatLights++;
                        StateManager.GoToState(LightUpPart1);
                    }
                    else
                    {
                        PositionTextOnButtons();
                        StateManager.GoToState(IntroPart2);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Same kind of show in a different order, used for patterns on the second text set and for
        /// the final show; when _endTime is set it leads to End instead of a new Listen round.
        /// </summary>
        [State(LightUpPart2)]
        public void LightUpPart2_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _beginningSequence = true;
                    DisableUserInput();
                    if (_data.DatasetNum == 5)
                    {
                        _blueButton.Highlight();
                        AudioManager.Play(_blueTone);
                    }
                    else
                    {
                        _greenButton.Highlight();
                        AudioManager.Play(_greenTone);
                    }
                    StateManager.WaitFor(Delay(100));
                    break;
                case 1:
                    if (_data.DatasetNum == 5)
                    {
                        _blueButton.Unhighlight();
                    }
                    else
                    {
                        _greenButton.Unhighlight();
                    }
                    
                    _redButton.Highlight();
                    AudioManager.Play(_redTone);
                    StateManager.WaitFor(Delay(100));
                    break;
                case 2:
                    _redButton.Unhighlight();
                    _blueButton.Highlight();
                    AudioManager.Play(_blueTone);
                    StateManager.WaitFor(Delay(100));
                    break;
                case 3:
                    _blueButton.Unhighlight();
                    _yellowButton.Highlight();
                    AudioManager.Play(_yellowTone);
                    StateManager.WaitFor(Delay(100));
                    break;
                case 4:
                    _yellowButton.Unhighlight();
                    _redButton.Highlight();
                    AudioManager.Play(_redTone);
                    StateManager.WaitFor(Delay(100));
                    break;
                case 5:
                    _redButton.Unhighlight();
                    break;
                case 6:
                    if (_repeatLights < 1)
                    {
                        _repeatLights++;
                        StateManager.GoToState(LightUpPart2);
                    }
                    else if (_endTime)
                    {
                        StateManager.GoToState(End);
                    }
                    else
                    {
                        PositionTextOnButtons();
                        StateManager.GoToState(IntroPart2);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// A wrong press, or a timeout on a later round, ends the current pattern: after the
        /// incorrect sound, _firstTime is restored so that the next pattern's first two rounds
        /// carry the instruction, and play moves on without replaying the failed pattern.
        /// </summary>
        [State(Incorrect)]
        public void Incorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    AudioManager.Play(_incorrectAudio);
                    StateManager.WaitFor(Delay(1500));
                    break;
                case 1:
                    // Must be set before IsThereMorePatterns, which leaves the state.
                    _firstTime = true;
                    IsThereMorePatterns();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Runs after all eight entries of a pattern were pressed in order: lights every button
        /// during the winning tone, then moves to the next pattern or to the end.
        /// </summary>
        [State(Win)]
        public void Win_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    StateManager.WaitFor(Delay(500));
                    break;
                case 1:
                    LightUpAllButtons();
                    StateManager.WaitFor(AudioManager.PlaySfx(_winningTone));
                    break;
                case 2:
                    LightOffAllButtons();
                    IsThereMorePatterns();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Saves the score, then shows the finish screen with the LetsGo button.
        /// </summary>
        [State(End)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    
                    // Unsubscribing here stops a late timeout from sending the finished game to
                    // Incorrect.
                    TimeOutManager.TimedOut -= TimeOutManagerOnTimedOut;
                    
                    var array = new[] { _numCorrect, _numPossible };

                    // Only the first row's skill name is used, and an existing entry is kept.
                    // Example: three patterns begun with a correct press store {3, 4}.
                    if (!_scoringData.ContainsKey(_data.Data[0].SkillName))
                    {
                        _scoringData.Add(_data.Data[0].SkillName, array);
                    }
                    
                    SetPercentageScoresData(_scoringData);
                    LoggingManager.Debug("END STATE!");

                    StateManager.WaitFor(Delay(1000));
                    break;
                case 1:
                    LightUpAllButtons();
                    // The two audios play in order; LetsGo flashes while the second plays, through
                    // the audio event overrides below.
                    AudioManager.Play(new AudioSequence(_instruct5, _letsgo));
                    AudioManager.SetLastInstruction(_letsgo);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    _redButton.Disable();
                    _yellowButton.Disable();
                    _blueButton.Disable();
                    // The green button exists only in the four-button layout.
                    if (_data.DatasetNum != 5)
                    {
                        _greenButton.Disable(); 
                    }
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region audio

        /// <summary>
        /// On a pattern's first round, when the prefix has one sound, a timeout does nothing and
        /// the player can wait or use Repeat; from the second round on, it counts as a wrong
        /// answer.
        /// </summary>
        private void TimeOutManagerOnTimedOut(object sender, TimedOutEventArgs timedOutEventArgs)
        {
            if (_audioPattern.Count != 1)
            {
                StateManager.GoToState(Incorrect);
            }
        }

        /// <summary>
        /// Maps entries 0 to _target of the current pattern to sounds: for each entry it finds the
        /// button in the current text set whose text equals the entry and takes the sound at the
        /// same index. Example: with texts [A, B, C, D] and a pattern starting C, A, _target 1
        /// yields the sounds for C then A.
        /// </summary>
        private List<IAudio> GetPatternToPlay()
        {
            var audioList = new List<IAudio>();

            for (int i = 0; i <= _target; i++)
            {
                string targetString = _patternList[_pattern][i];

                // If two buttons carry the same text, the later one wins; if none matches, index
                // stays -1 and the list access below throws.
                int index = -1;
                for (int j = 0; j < _buttonTextList[_textButtonSet].Count; j++)
                {
                    if (_buttonTextList[_textButtonSet][j].GetText().Equals(targetString))
                    {
                        index = j;
                    }
                }
                audioList.Add(_buttonSoundsList[_textButtonSet][index]); 
            }
            return audioList;
        }
        #endregion


        #region button logic

        /// <summary>
        /// Handles one press, where clickedButton is the button's index 0 to 3; presses beyond the
        /// current round's length are ignored.
        /// </summary>
        private void CheckPattern(int clickedButton)
        {
            if (_clickCount <= _target)
            {
                string targetString = _patternList[_pattern][_clickCount];
                string clickedString = _buttonTextList[_textButtonSet][clickedButton].GetText();
                _clickCount++;

                // Only the first press after a light-up show can score, and a wrong press ends the
                // pattern through Incorrect, so each pattern adds at most one point.
                if (clickedString.Equals(targetString) && _clickCount == 1 && _beginningSequence)
                {
                    _numCorrect++;
                    _beginningSequence = false;
                }

                // Example with eight entries: at _target 7 the eighth press wins; at _target 2 the
                // third press resets the count, raises _target to 3 and returns to Listen for a
                // longer prefix; any earlier press returns to Play for the next one.
                if (_clickCount == _target + 1 && _target == _patternList[_pattern].Count - 1)
                {
                    StateManager.GoToState(Win);
                }
                else if (_clickCount == _target + 1)
                {
                    _clickCount = 0;
                    _target++;
                    StateManager.GoToState(Listen);
                }
                else
                {
                    StateManager.GoToState(Play);
                }

                // Checked after the branch above, so a wrong press still requests Incorrect after
                // Win, Listen or Play was requested.
                if (!clickedString.Equals(targetString))
                {
                    StateManager.GoToState(Incorrect);
                }
            }
        }

        /// <summary>
        /// Advances to the next pattern with a fresh first round, or after the last pattern flags
        /// the end and runs the final show.
        /// </summary>
        private void IsThereMorePatterns()
        {
            // With four patterns, _pattern 0 to 2 advance; at 3 the game ends.
            if (_pattern < _patternList.Count - 1)
            {
                _pattern++;
                _target = 0;
                _clickCount = 0;
                _repeatLights = 0;

                // For datasets up to 6, patterns 2 and 3 use the second text set from row 3; the
                // first set's texts are moved off-screen, and the light-up show then places the
                // new ones.
                if (_pattern == 2 && _data.DatasetNum <= 6)
                {
                    _textButtonSet = 1;
                    ClearCurrentTextOnButtons();
                }

                if (_textButtonSet == 0)
                {
                    StateManager.GoToState(LightUpPart1);
                }
                else if (_textButtonSet == 1)
                {
                    StateManager.GoToState(LightUpPart2);
                }
            }
            else
            {
                // Reset so the final show also runs twice before End.
                _repeatLights = 0;
                _endTime = true;
                StateManager.GoToState(LightUpPart2);
            }
        }

        #region button click handling

        /// <summary>
        /// Each handler plays its tone and passes its index to CheckPattern; the indices follow the
        /// order of texts and sounds in their lists.
        /// </summary>
        private void ClickedRedButton()
        {
            _redButton.Pressed += (sender, args) =>
            {
                AudioManager.PlaySfx(_redTone);
                CheckPattern(0);
            };
        }

        private void ClickedYellowButton()
        {
            _yellowButton.Pressed += (sender, args) =>
            {
                AudioManager.PlaySfx(_yellowTone);
                CheckPattern(1);
            };
        }

        private void ClickedBlueButton()
        {
            _blueButton.Pressed += (sender, args) =>
            {
               
                AudioManager.PlaySfx(_blueTone);
                CheckPattern(2);
            };
        }

        private void ClickedGreenButton()
        {
            // The three-button layout has no green button, so no handler is attached.
            if (_data.DatasetNum != 5)
            {
                _greenButton.Pressed += (sender, args) =>
                {
                    AudioManager.PlaySfx(_greenTone);
                    CheckPattern(3);
                }; 
            }
        }
        #endregion
        #endregion

        #region buttons, graphics, sounds, text

        /// <summary>
        /// Hides the highlight and depressed overlays and places each button. Four-button positions
        /// are 191 px apart (10, 201, 392, 583) with overlays on the buttons; in the three-button
        /// layout the overlays sit about 15 px up and left of their button.
        /// </summary>
        private void SetUpButtons()
        {
            _redButton.ButtonHighlight.Visible = false;
            _yellowButton.ButtonHighlight.Visible = false;
            _blueButton.ButtonHighlight.Visible = false;
            
            _redButton.ButtonDepressed.Visible = false;
            _yellowButton.ButtonDepressed.Visible = false;
            _blueButton.ButtonDepressed.Visible = false;

            if (_data.DatasetNum == 5)
            {
                _redButton.Location = new Point(30, 27);
                _yellowButton.Location = new Point(283, 27);
                _blueButton.Location = new Point(538, 27);

                _redButton.ButtonDepressed.Location = new Point(15, 12);
                _yellowButton.ButtonDepressed.Location = new Point(269, 12);
                _blueButton.ButtonDepressed.Location = new Point(523, 12);

                _redButton.ButtonHighlight.Location = new Point(15, 12);
                _yellowButton.ButtonHighlight.Location = new Point(269, 12);
                _blueButton.ButtonHighlight.Location = new Point(523, 12);
            }
            else
            {
                _greenButton.ButtonHighlight.Visible = false;
                _greenButton.ButtonDepressed.Visible = false;
                _redButton.Location = new Point(10, 10);
                _yellowButton.Location = new Point(201, 10);
                _blueButton.Location = new Point(392, 10);
                _greenButton.Location = new Point(583, 10);

                _redButton.ButtonDepressed.Location = new Point(10, 10);
                _yellowButton.ButtonDepressed.Location = new Point(201, 10);
                _greenButton.ButtonDepressed.Location = new Point(583, 10);
                _blueButton.ButtonDepressed.Location = new Point(392, 10);

                _redButton.ButtonHighlight.Location = new Point(10, 10);
                _yellowButton.ButtonHighlight.Location = new Point(201, 10);
                _greenButton.ButtonHighlight.Location = new Point(583, 10);
                _blueButton.ButtonHighlight.Location = new Point(392, 10);
            }
        }

        /// <summary>
        /// The splash at z index 3 covers the glow at z index 2 during the intro.
        /// </summary>
        private void SetUpIntroGraphics()
        {
            _background.Location = new Point();
            _splashScreen.Location = new Point();
            _splashScreen.ZIndex = 3;
            _buttonGlow.ZIndex = 2;
        }

        /// <summary>
        /// Button image names gain a _3btn suffix for dataset 5.
        /// </summary>
        private void InitButtonsPart1()
        {
            if (_data.DatasetNum == 5)
            {
                _redButton = InitializeButtonSprite("SPA_red_3btn");
                _yellowButton = InitializeButtonSprite("SPA_yellow_3btn");
                _blueButton = InitializeButtonSprite("SPA_blue_3btn");
            }
            else
            {
                _redButton = InitializeButtonSprite("SPA_red");
                _yellowButton = InitializeButtonSprite("SPA_yellow");
                _blueButton = InitializeButtonSprite("SPA_blue");
                _greenButton = InitializeButtonSprite("SPA_green");
            }
        }
        /// <summary>
        /// Must run after InitButtonsPart1; the same image serves as both the depressed and the
        /// highlight overlay.
        /// </summary>
        private void InitButtonsPart2()
        {
            if (_data.DatasetNum == 5)
            {
                _redButton.ButtonDepressed = InitializeGraphic("SPA_red_hi_3btn");
                _yellowButton.ButtonDepressed = InitializeGraphic("SPA_yellow_hi_3btn");
                _blueButton.ButtonDepressed = InitializeGraphic("SPA_blue_hi_3btn");

                _redButton.ButtonHighlight = InitializeGraphic("SPA_red_hi_3btn");
                _yellowButton.ButtonHighlight = InitializeGraphic("SPA_yellow_hi_3btn");
                _blueButton.ButtonHighlight = InitializeGraphic("SPA_blue_hi_3btn"); 
            }
            else
            {
                _redButton.ButtonDepressed = InitializeGraphic("SPA_red_hi");
                _yellowButton.ButtonDepressed = InitializeGraphic("SPA_yellow_hi");
                _greenButton.ButtonDepressed = InitializeGraphic("SPA_green_hi");
                _blueButton.ButtonDepressed = InitializeGraphic("SPA_blue_hi");

                _redButton.ButtonHighlight = InitializeGraphic("SPA_red_hi");
                _yellowButton.ButtonHighlight = InitializeGraphic("SPA_yellow_hi");
                _greenButton.ButtonHighlight = InitializeGraphic("SPA_green_hi");
                _blueButton.ButtonHighlight = InitializeGraphic("SPA_blue_hi");
            }
        }

        /// <summary>
        /// _title is played in IntroPart1, _instruct1 in IntroPart2, _instruct2 before patterns in
        /// Listen, and _instruct5 and _letsgo in End.
        /// </summary>
        private void InitIntroAudio()
        {
            _title = InitializeAudio("SPA_instruct_1", AudioType.Voice, AudioRequirement.Mandatory);
            _incorrectAudio = InitializeAudio("SPA_incorrect", AudioType.Sfx, AudioRequirement.Mandatory);
            _instruct1 = InitializeAudio("SPA_instruct_2");
            _instruct2 = InitializeAudio("SPA_instruct_3");
            _greatJob = InitializeAudio("SPA_instruct_4", AudioType.Voice);
            _instruct5 = InitializeAudio("SPA_instruct_5");
            _winningTone = InitializeAudio("SPA_winning_tone", AudioType.Sfx);
            _letsgo = InitializeAudio("SPA_instruct_6");
            _redTone = InitializeAudio("SPA_red_tone", AudioType.Sfx);
            _yellowTone = InitializeAudio("SPA_yellow_tone", AudioType.Sfx);
            _blueTone = InitializeAudio("SPA_blue_tone", AudioType.Sfx);
            if (_data.DatasetNum != 5)
            {
                _greenTone = InitializeAudio("SPA_green_tone", AudioType.Sfx); 
            }
        }

        private void InitIntroGraphics()
        {
            if (_data.DatasetNum == 5)
            {
                _background = InitializeGraphic("SPA_background_3btn");
                _buttonGlow = InitializeGraphic("SPA_button_outline_3btn");
            }
            else
            {
                _background = InitializeGraphic("SPA_background");
                _buttonGlow = InitializeGraphic("SPA_button_outline");
            }
            _splashScreen = InitializeGraphic("SPA_splashscreen");
        }

        private void EnableButtons()
        {
            _redButton.Enable();
            _yellowButton.Enable();
            _blueButton.Enable();
            // Covers the three-button layout, where _greenButton is never created.
            if (_greenButton != null)
            {
                _greenButton.Enable();
            }
        }

        /// <summary>
        /// Styles every text of both sets once; positions are set later by PositionTextOnButtons.
        /// </summary>
        private void SetUpButtonText()
        {
            for (int i = 0; i < _buttonTextList.Count; i++)
            {
                for (int j = 0; j < _buttonTextList[i].Count; j++)
                {
                    _buttonTextList[i][j].TextAlignment = TextAlignment.Center;
                    _buttonTextList[i][j].Resize(125, 110);
                    _buttonTextList[i][j].FontFamily = FontFamily.HellenicaRegular;
                    _buttonTextList[i][j].FontSize = 90;
                    _buttonTextList[i][j].ZIndex = 3;
                }
            }
        }

        /// <summary>
        /// Places the current set's texts at y 165, one per button index, with x matched to the
        /// three- or four-button layout.
        /// </summary>
        private void PositionTextOnButtons()
        {
            int num = _textButtonSet;
            if (_data.DatasetNum == 5)
            {
                _buttonTextList[num][0].Location = new Point(83, 165);
                _buttonTextList[num][1].Location = new Point(340, 165);
                _buttonTextList[num][2].Location = new Point(588, 165);
            }
            else
            {
                _buttonTextList[num][0].Location = new Point(50, 165);
                _buttonTextList[num][1].Location = new Point(245, 165);
                _buttonTextList[num][2].Location = new Point(430, 165);
                _buttonTextList[num][3].Location = new Point(625, 165);
            }
        }

        /// <summary>
        /// Called right after _textButtonSet becomes 1, so num - 1 is the set being replaced; its
        /// texts are parked at (-1000, -1000).
        /// </summary>
        private void ClearCurrentTextOnButtons()
        {
            int num = _textButtonSet;
            _buttonTextList[num - 1][0].Location = new Point(-1000, -1000);
            _buttonTextList[num - 1][1].Location = new Point(-1000, -1000);
            _buttonTextList[num - 1][2].Location = new Point(-1000, -1000);
            if (_data.DatasetNum != 5)
            {
                _buttonTextList[num - 1][3].Location = new Point(-1000, -1000);
            }
        }

        /// <summary>
        /// Set 0 comes from row 0 and, for datasets up to 6, set 1 from row 3; Button4 is read only
        /// for four-button datasets.
        /// </summary>
        private void PopulateButtonTextList()
        {
            _buttonTextList = new List<List<IText>>();

            //Button's texts from fields
            var t1 = new List<IText> { InitializeText(_data.Data[0].Button1), InitializeText(_data.Data[0].Button2), InitializeText(_data.Data[0].Button3) };
            if (_data.DatasetNum != 5)
            {
                t1.Add(InitializeText(_data.Data[0].Button4));
            }

            _buttonTextList.Add(t1);

            
            if (_data.DatasetNum <= 6)
            {
                var t2 = new List<IText> { InitializeText(_data.Data[3].Button1), InitializeText(_data.Data[3].Button2), InitializeText(_data.Data[3].Button3) };
                if (_data.DatasetNum != 5)
                {
                    t2.Add(InitializeText(_data.Data[3].Button4));
                }
                _buttonTextList.Add(t2);
            }
        }

        /// <summary>
        /// Builds four patterns from rows 0 to 3, each from Target1 to Target8, so the dataset
        /// needs at least four rows and a pattern is won only after all eight entries are pressed.
        /// </summary>
        private void PopulatePatternList()
        {
            _patternList = new List<List<string>>();

            int num = 0;
            var list = new List<string>
                {
                    _data.Data[num].Target1,
                    _data.Data[num].Target2,
                    _data.Data[num].Target3,
                    _data.Data[num].Target4,
                    _data.Data[num].Target5,
                    _data.Data[num].Target6,
                    _data.Data[num].Target7,
                    _data.Data[num].Target8
                };
            num++;
            var list2 = new List<string>
                {
                    _data.Data[num].Target1,
                    _data.Data[num].Target2,
                    _data.Data[num].Target3,
                    _data.Data[num].Target4,
                    _data.Data[num].Target5,
                    _data.Data[num].Target6,
                    _data.Data[num].Target7,
                    _data.Data[num].Target8
                };
            num++;
            var list3 = new List<string>
                {
                    _data.Data[num].Target1,
                    _data.Data[num].Target2,
                    _data.Data[num].Target3,
                    _data.Data[num].Target4,
                    _data.Data[num].Target5,
                    _data.Data[num].Target6,
                    _data.Data[num].Target7,
                    _data.Data[num].Target8
                };
            num++;
            var list4 = new List<string>
                {
                    _data.Data[num].Target1,
                    _data.Data[num].Target2,
                    _data.Data[num].Target3,
                    _data.Data[num].Target4,
                    _data.Data[num].Target5,
                    _data.Data[num].Target6,
                    _data.Data[num].Target7,
                    _data.Data[num].Target8
                };

            _patternList.Add(list);
            _patternList.Add(list2);
            _patternList.Add(list3);
            _patternList.Add(list4);

        }

        /// <summary>
        /// Each sound name joins "SPA_target_", the button text, "_" and the button's 1-based
        /// position; a text X on the second button loads "SPA_target_X_2". The lists follow the
        /// order of PopulateButtonTextList, so indices match.
        /// </summary>
        private void PopulateButtonSounds()
        {
            _buttonSoundsList = new List<List<IAudio>>();
            var s1 = new List<IAudio>
                {
                    InitializeAudio("SPA_target_" + _data.Data[0].Button1 + "_1", AudioType.Voice, AudioRequirement.Mandatory),
                    InitializeAudio("SPA_target_" + _data.Data[0].Button2 + "_2", AudioType.Voice, AudioRequirement.Mandatory),
                    InitializeAudio("SPA_target_" + _data.Data[0].Button3 + "_3", AudioType.Voice, AudioRequirement.Mandatory)
                };
            _buttonSoundsList.Add(s1);

            if (_data.DatasetNum != 5)
            {
                _buttonSoundsList[0].Add(InitializeAudio("SPA_target_" + _data.Data[0].Button4 + "_4", AudioType.Voice, AudioRequirement.Mandatory));
            }

            if (_data.DatasetNum <= 6)
            {
                var s2 = new List<IAudio>
                {
                    InitializeAudio("SPA_target_" + _data.Data[3].Button1 + "_1", AudioType.Voice, AudioRequirement.Mandatory),
                    InitializeAudio("SPA_target_" + _data.Data[3].Button2 + "_2", AudioType.Voice, AudioRequirement.Mandatory),
                    InitializeAudio("SPA_target_" + _data.Data[3].Button3 + "_3", AudioType.Voice, AudioRequirement.Mandatory)
                };
                _buttonSoundsList.Add(s2);

                if (_data.DatasetNum != 5)
                {
                    _buttonSoundsList[1].Add(InitializeAudio("SPA_target_" + _data.Data[3].Button4 + "_4", AudioType.Voice, AudioRequirement.Mandatory));
                }
            }
        }


        private void LightUpAllButtons()
        {
            _redButton.Highlight();
            _yellowButton.Highlight();
            _blueButton.Highlight();
            if (_data.DatasetNum != 5)
            {
                _greenButton.Highlight(); 
            }
        }

        private void LightOffAllButtons()
        {
            _redButton.Unhighlight();
            _yellowButton.Unhighlight();
            _blueButton.Unhighlight();
            if (_data.DatasetNum != 5)
            {
                _greenButton.Unhighlight();
            }
        }

        /// <summary>
        /// Moving the glow on or off screen stands in for showing and hiding it.
        /// </summary>
        private void ShowAudioButtonHighlight()
        {
            _buttonGlow.Location = Point.Origin;
        }

        private void HideAudioButtonHighlight()
        {
            _buttonGlow.Location = new Point(-1000, -1000);
        }

        /// <summary>
        /// Releases the loaded audio, the background and every button text and sound;
        /// OnLetsGoButton calls it before the base class handles the button.
        /// </summary>
        private void DisposeAll()
        {

            _incorrectAudio.Dispose();
            _instruct1.Dispose();
            _instruct2.Dispose();
            _redTone.Dispose();
            _yellowTone.Dispose();
            _blueTone.Dispose();
            _instruct5.Dispose();
            _greatJob.Dispose();
            _title.Dispose();
            _background.Dispose();
            for (int i = 0; i < _buttonSoundsList.Count; i++)
            {
                for (int j = 0; j < _buttonSoundsList[i].Count; j++)
                {
                    _buttonSoundsList[i][j].Dispose();
                }
            }
            for (int i = 0; i < _buttonTextList.Count; i++)
            {
                for (int j = 0; j < _buttonTextList[i].Count; j++)
                {
                    _buttonTextList[i][j].Dispose();
                }
            }
            if (_data.DatasetNum != 5)
            {
                _greenTone.Dispose();
            }
        }
        #endregion

        #region Activity overrides
        public override void OnLetsGoButton()
        {
            DisposeAll();

            base.OnLetsGoButton();
        }
        
        /// <summary>
        /// _letsgo is loaded from SPA_instruct_6, so the LetsGo button flashes while that
        /// instruction plays and stops when it ends.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            base.AudioManager_AudioStopped(sender, e);

            switch (e.Audio.AudioName)
            {
                case "SPA_instruct_6":
                    NavBar.StopFlashing(NavBarButton.LetsGo);
                    break;
            }
        }

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "SPA_instruct_6":
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
            }
        }
        #endregion
    }
}
