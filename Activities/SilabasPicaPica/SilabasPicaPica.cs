/*
 * Runs a two-part Spanish syllable activity as a state machine: each [State] method is called once
 * per StateManager.Interaction step, with case 0 creating assets, later cases laying them out,
 * playing audio behind WaitFor and enabling input, and drag-and-drop handlers calling GoToState to
 * leave. Part 1 walks the vowels a, e, i, o, u (e and i can be skipped) and shows a word with a
 * blank and three draggable syllables; a correct drop grows one or two peppers, and the walk ends
 * when the vowel becomes the marker "y". Part 2 runs three words that each need a consonant and a
 * vowel dropped into two blanks, escalating through up to three incorrect states before forcing
 * the answer, and counts correct letters into up to six pepper graphics. That count picks the
 * reward animation, after which the Let's Go button ends the activity. Fields such as
 * _numberIncorrect, _previousState and _forcedCorrect carry state between handlers and states, so
 * the order in which states and helpers run matters.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using Imagine.Activities.Framework;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Point = QuaviTix.Point;

namespace Imagine.Activities.SilabasPicaPica
{
    [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.ExternalTrial)]
    [ActivitySequenceName("SílabasPicaPica")]
    [ProductFeature(Interface.Enum.Product.Spanish)]
    public class SilabasPicaPica : Activity
    {
        // Part 1
        protected const int IntroductionState = 1;
        /// <summary>
        /// Part 1 states. Each vowel round enters DisplayVowelState and leaves through
        /// CorrectSyllableState or, after a second miss, through SecondIncorrectSyllableState;
        /// FirstIncorrectSyllableState reopens input within the same round.
        /// </summary>
        protected const int DisplayVowelState = 2;
        protected const int CorrectSyllableState = 3;
        protected const int FirstIncorrectSyllableState = 4;
        protected const int SecondIncorrectSyllableState = 5;

        // Part 2
        protected const int AssessmentIntroState = 6;
        /// <summary>
        /// Part 2 states. AssessmentPracticeState sets up one word, each drop routes to a
        /// correct-letter, incorrect, forced-correct or completed-word state, and the
        /// completed-word state loops back here or goes to RewardState after three words.
        /// </summary>
        protected const int AssessmentPracticeState = 7;
        protected const int AssessmentCorrectLetterState = 8;
        protected const int AssessmentFirstIncorrectState = 9;
        protected const int AssessmentSecondIncorrectState = 10;
        protected const int AssessmentThirdIncorrectState = 11;
        protected const int AssessmentForcedCorrectState = 12;
        protected const int AssessmentCompletedWordState = 13;

        // Reward
        protected const int RewardState = 14;

        /// <summary>
        /// Target icons are resized into a 273 by 248 box, and the word blank is placed 25 pixels
        /// above the icon's bottom edge so the text overlaps the icon.
        /// </summary>
        private const int IconWidth = 273;
        private const int IconHeight = 248;
        private const int TextVerticalOffset = 25;
        private const int Part1FontSize = 55;
        /// <summary>
        /// Part 1's three syllables are spread along y = 435 between x = 125 and x = 675; Part 2's
        /// six letters use the wider span from 70 to 730 at y = 495.
        /// </summary>
        private const int Part1AnswerLeftBound = 125;
        private const int Part1AnswerRightBound = 675;
        private const int Part1AnswerVerticalBound = 435;
        public const int Part2FontSize = 65;
        private const int Part2AnswerLeftBound = 70;
        private const int Part2AnswerRightBound = 730;
        private const int Part2AnswerVerticalBound = 495;

        /// <summary>
        /// Created once in the constructor for the current DataSet; every syllable, blank, target
        /// word, vowel and pepper position below is looked up through the provider with this data.
        /// </summary>
        private readonly SilabasPicaPicaDataProvider _dataProvider;
        private readonly SilabasPicaPicaDatasetData _data;

        private IGraphic _backgroundGraphic;
        private IGraphic _chiliCapsGraphic;
        private IGraphic _targetIconGraphic;

        private IAudio _vowelIntroAudio;
        private IAudio _incorrectAnswerSfx;

        /// <summary>
        /// Position in the shuffled _pepperIndices. It moves forward by two after every vowel
        /// round, however many peppers that round grew, so slots index and index + 1 belong to one
        /// round.
        /// </summary>
        private int _currentPepperIndex;
        /// <summary>
        /// _peppers keeps every grown pepper for the whole of Part 1; _pepperIndices is a shuffled
        /// permutation of 0 to 9 that gives each pepper its artwork number and position.
        /// </summary>
        private Pepper[] _peppers;
        private int[] _pepperIndices;


        private IAudio _targetWordAudio;
        private IAudio _part1InstructAudio;
        private IText _targetWordBlank;
        private string _currentVowel;
        /// <summary>
        /// Misses in the current Part 1 round or Part 2 word. DisplayVowel_State and
        /// AssessmentPractice_State reset it in case 0, and the drop handlers read it to choose
        /// which incorrect state follows.
        /// </summary>
        private int _numberIncorrect;
        /// <summary>
        /// Order is shuffled at the end of DisplayVowel_State case 0, so code finds the correct
        /// syllable by its text, never by its index.
        /// </summary>
        private IText[] _answers;
        private IAudio _correctAudio;
        private IAudio _pepperGrowAudio;
        /// <summary>
        /// One wait event per pepper growing this round: one after a miss, two after a clean round.
        /// </summary>
        private WaitEvent[] _pepperWaitEvents;
        private IAudio _tryAgainAudio;
        private IAudio _targetWordStretchAudio;
        private IAudio _noAudio;
        private IAudio _targetSyllableAudio;

        /// <summary>
        /// Part 2 offers these vowels after the dataset's consonant is inserted in front of them,
        /// which gives six draggable letters.
        /// </summary>
        private readonly List<string> _vowelList = new List<string> { "a", "e", "i", "o", "u" };

        private IAudio _assessmentIntroAudio;
        private IAudio _part2InstructAudio;
        private IAudio _part2TimeoutAudio;
        private IAudio _correctSfx;
        /// <summary>
        /// Fires at a random interval, and BlinkTimerHandler picks a new interval on every tick.
        /// </summary>
        private IActivityTimer _blinkTimer;
        private Iguana _iguana;
        /// <summary>
        /// Zero-based index of the Part 2 word, from 0 to 2; asset names use it plus one, while
        /// data provider calls use it as it is.
        /// </summary>
        private int _timesThroughPractice;
        /// <summary>
        /// Counts pepper graphics earned in Part 2 and indexes _assessmentPeppers, which has six
        /// slots for three two-letter words; at the end it selects the reward animation.
        /// </summary>
        private int _numberOfCorrectLetters;
        private IGraphic[] _assessmentPeppers;
        private IAudio _assessmentTargetWordAudio;
        private IGraphic _targetAssessmentIconGraphic;
        private AssessmentWord _targetAssessmentBlank;
        /// <summary>
        /// State that was active when the last assessment drop ended, recorded before
        /// HandleBlankCollision switches state; AssessmentCompletedWord_State reads it to decide
        /// whether the final letter earns a pepper.
        /// </summary>
        private int _previousState;
        /// <summary>
        /// Set by the third miss on a word; it sends the next correct letter to
        /// AssessmentForcedCorrectState so the remaining letter is still guided.
        /// </summary>
        private bool _forcedCorrect;
        private IText[] _assessmentAnswers;
        private IAudio _assessmentTargetStretchAudio;
        private IAudio _thirdIncorrectAudio;
        private IAudio _goodbyeAudio;
        private IAudio _rewardAnimationAudio;
        private IAudio _letsGoAudio;
        private IAnimation _rewardAnimation;

        /// <summary>
        /// These test_ properties give derived classes read-only access to private fields and
        /// contain no logic.
        /// </summary>
        protected IText[] test_answers
        {
            get { return _answers; }
        }

        protected IText test_targetWordBlank
        {
            get { return _targetWordBlank; }
        }

        protected SilabasPicaPicaDataProvider test_dataProvider
        {
            get { return _dataProvider; }
        }

        protected SilabasPicaPicaDatasetData test_data
        {
            get { return _data; }
        }

        protected string test_currentVowel
        {
            get { return _currentVowel; }
        }

        protected AssessmentWord test_targetAssessmentBlank
        {
            get { return _targetAssessmentBlank; }
        }

        protected IText[] test_assessmentAnswers
        {
            get { return _assessmentAnswers; }
        }

        protected int test_timesThroughPractice
        {
            get { return _timesThroughPractice; }
        }

        /// <summary>
        /// Loads the dataset data before any state runs, so every state can use _data from its
        /// first interaction.
        /// </summary>
        public SilabasPicaPica(ActivityDependencies dependencies)	: base(dependencies)
        {
            _dataProvider = new SilabasPicaPicaDataProvider(DynamicDataProvider);
            _data = _dataProvider.GetDatasetData(DataSet);
        }

        [State(IntroductionState)]
        public void Introduction_State()
        {
            // Case 0 loads assets, case 1 positions them and case 2 moves on; the default branch
            // repeats the interaction once the scripted steps are done.
            switch (StateManager.Interaction)
            {
                case 0:
                    _backgroundGraphic = InitializeGraphic("intro_bg");
                    _chiliCapsGraphic = InitializeGraphic("intro_chili_caps");

                    _vowelIntroAudio = InitializeAudio("intro", AudioType.InstructionVo);
                    _incorrectAnswerSfx = InitializeAudio("incorrect", AudioType.Sfx);

                    // Part 1 always starts at "a"; UpdateCurrentVowel moves to the following
                    // vowels.
                    _currentVowel = "a";

                    _currentPepperIndex = 0;
                    // Ten pepper slots (the value of AssessmentSecondIncorrectState) cover at most
                    // five rounds of two peppers each, in the index pairs 0–1, 2–3, 4–5, 6–7 and
                    // 8–9.
                    _peppers = new Pepper[AssessmentSecondIncorrectState];
                    _pepperIndices = new int[AssessmentSecondIncorrectState];
                    for (var i = 0; i < AssessmentSecondIncorrectState; i++)
                    {
                        _pepperIndices[i] = i;
                    }
                    // Shuffling this permutation, not the peppers, randomizes which "pepperN"
                    // artwork and which GetPepperLocation slot each grown pepper uses.
                    _pepperIndices.Shuffle(RandomFactory);
                    break;

                case 1:
                    _backgroundGraphic.Location = Point.Origin;
                    _chiliCapsGraphic.Location = Point.Origin;
                    // Placed at the origin like the background; the raised z-index keeps the caps
                    // overlay in front of content with a lower z-index.
                    _chiliCapsGraphic.ZIndex = 100;
                    break;

                case 2:
                    StateManager.GoToState(DisplayVowelState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reads the comma-separated "PlayedDatasets" activity setting and returns true when the
        /// current DataSet's string form is not among its entries. Callers use it to play the long
        /// intros only on a first visit; this method never writes the setting.
        /// </summary>
        private bool IsFirstTimeInDataset()
        {
            var datasetsPlayedList = GetActivitySpecific("PlayedDatasets", string.Empty).Split(',').ToList();
            return !datasetsPlayedList.Contains(DataSet.ToString());
        }

        [State(DisplayVowelState)]
        public void DisplayVowel_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input stays disabled while the round is built and its audio plays, until
                    // case 5 enables it again.
                    DisableUserInput(true);
                    _numberIncorrect = 0;

                    // Slot 0 holds the correct syllable and slots 1 and 2 hold distractors, but
                    // only until the shuffle at the end of this case.
                    _answers = new IText[3];
                    _answers[0] = InitializeText(_dataProvider.GetPart1Syllable(_data, _currentVowel));
                    _answers[1] = InitializeText(_dataProvider.GetPart1Distractor1(_data, _currentVowel));
                    _answers[2] = InitializeText(_dataProvider.GetPart1Distractor2(_data, _currentVowel));

                    _part1InstructAudio = InitializeAudio("part1instruct", AudioType.InstructionVo);
                    _targetWordAudio = InitializeAudio(string.Format("part1_targetaudio_{0}", _currentVowel), AudioType.SlowVo);

                    _targetIconGraphic = InitializeGraphic(string.Format("part1_icon_{0}", _currentVowel));

                    _targetWordBlank = InitializeText(_dataProvider.GetPart1Blank(_data, _currentVowel));
                    _targetWordBlank.FontSize = Part1FontSize;
                    // SecondIncorrectSyllable_State uses this red highlight color when it marks
                    // the correct syllable inside the full word.
                    _targetWordBlank.SetHighlightColor(QuaviTix.Colors.Red);

                    // Shuffled after creation so the correct answer is not always in the same
                    // place; the handlers compare texts, so the order does not matter to them.
                    _answers.Shuffle(RandomFactory);
                    break;

                case 1:
                    // The handlers are attached to texts that are new each round, because
                    // CleanUpVowelAssets disposes the previous round's texts.
                    foreach (var t in _answers)
                    {
                        t.FontSize = Part1FontSize;
                        t.PressBegan += AnswerPressBegan;
                        t.PressEnded += AnswerPressEnded;
                        t.Dragging.IsEnabled = true;
                        t.Enable();
                    }

                    _targetIconGraphic.Resize(IconWidth, IconHeight, true, true, false);
                    // Centers the icon on x = 400 at y = 40; for example, a width of 273 gives x =
                    // 400 - 136 = 264 with integer division. The blank is centered on its natural
                    // width and sits 25 pixels above the icon's bottom.
                    _targetIconGraphic.Location = new Point(400 - _targetIconGraphic.Width / 2, 40);
                    _targetWordBlank.Location = new Point(400 - _targetWordBlank.NaturalWidth / 2, _targetIconGraphic.Y + _targetIconGraphic.Height - TextVerticalOffset);
                    _answers.EvenlyDistribute(new Point(Part1AnswerLeftBound, Part1AnswerVerticalBound), new Point(Part1AnswerRightBound, Part1AnswerVerticalBound));
                    break;

                case 2:
                    // The intro plays only on a first visit to the dataset and only in the "a"
                    // round, which is always the first round; later rounds skip straight to the
                    // word audio in case 3.
                    if (IsFirstTimeInDataset() && _currentVowel == "a")
                    {
                        //play the vowel introduction audio followed by the current vowel word audio
                        StateManager.WaitFor(AudioManager.PlayInstruction(_vowelIntroAudio));
                    }
                    break;

                case 3:
                    //only play the vowel word audio
                    StateManager.WaitFor(AudioManager.Play(_targetWordAudio));
                    break;

                case 4:
                    // The instruction is followed by the word, and the start and stop events of
                    // "part1instruct" make the enabled answers flash in AudioManager_AudioStarted
                    // and AudioManager_AudioStopped.
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_part1InstructAudio, _targetWordAudio)));
                    break;

                case 5:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Any press stops all three answers from flashing, and the answer's starting position is
        /// recorded so a rejected drop can be sent back there.
        /// </summary>
        private void AnswerPressBegan(object sender, Interface.Manager.PressEventArgs args)
        {
            var answer = sender as IText;
            if (answer == null)
            {
                return;
            }

            for (int i = 0; i < 3; i++)
            {
                _answers[i].StopFlashing();
            }

            // Only the first press stores the location, so it keeps the laid-out position;
            // ReturnAnswerToInitialLocation casts this entry and depends on it being present.
            if (!answer.Vars.ContainsKey("location"))
            {
                answer.Vars["location"] = answer.Location;
            }
        }

        private void AnswerPressEnded(object sender, Interface.Manager.PressEventArgs args)
        {
            var answer = sender as IText;
            if (answer == null)
            {
                return;
            }

            // Only a drop that overlaps the blank counts as an answer; a drop anywhere else slides
            // back to where it started.
            if (answer.IsCollidingWith(_targetWordBlank))
            {
                HandleSyllableCollision(answer);
            }
            else
            {
                ReturnAnswerToInitialLocation(answer);
            }
        }

        /// <summary>
        /// The dropped answer is disabled before its text is checked. A correct answer hides
        /// itself, grays and disables the other two, and goes to CorrectSyllableState. A wrong one
        /// stays disabled, is grayed and sent back, and goes to the first or second incorrect state
        /// when _numberIncorrect is 0 or 1; other counts match no case.
        /// </summary>
        private void HandleSyllableCollision(IText answer)
        {
            answer.Disable();
            if (answer.GetText() == _dataProvider.GetPart1Syllable(_data, _currentVowel))
            {
                answer.Visible = false;
                GrayOtherAnswers(answer);
                StateManager.GoToState(CorrectSyllableState);

            }
            else
            {
                answer.Gray();
                ReturnAnswerToInitialLocation(answer);

                switch (_numberIncorrect)
                {
                    case 0:
                        StateManager.GoToState(FirstIncorrectSyllableState);
                        break;

                    case 1:
                        StateManager.GoToState(SecondIncorrectSyllableState);
                        break;
                }
            }
        }

        private void GrayOtherAnswers(IText answer)
        {
            for (int i = 0; i < 3; i++)
            {
                // The comparison is by text, so any answer whose text equals the dropped one is
                // left untouched.
                if (_answers[i].GetText() != answer.GetText())
                {
                    _answers[i].Gray();
                    _answers[i].Disable();
                }
            }
        }

        private void ReturnAnswerToInitialLocation(IText answer)
        {
            // Animates the answer back to the location recorded on its first press, over 500 ms.
            answer.MoveTo((Point)answer.Vars["location"], 500);
        }

        /// <summary>
        /// Fills the blank with the full target word, plays the word and a praise clip, grows
        /// peppers, then advances the vowel and disposes the round's assets before choosing the
        /// next state.
        /// </summary>
        [State(CorrectSyllableState)]
        public void CorrectSyllable_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // Picks one of the numbered "correct" clips with RandomFactory.Next(1, 4).
                    _correctAudio = InitializeAudio(string.Format("correct{0}", RandomFactory.Next(1, 4)), AudioType.InstructionVo);
                    _pepperGrowAudio = InitializeAudio("correct_chili_anim", AudioType.Sfx);
                    _targetWordBlank.SetText(_dataProvider.GetPart1Target(_data, _currentVowel));
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_targetWordAudio, _correctAudio)));
                    break;
                
                case 2:
                    // A round with a miss grows one pepper at _currentPepperIndex, and a clean
                    // round grows two, at index and index + 1. For example, a clean first round
                    // with shuffled indices starting 7, 2 loads "pepper8" at GetPepperLocation(7)
                    // and "pepper3" at GetPepperLocation(2).
                    if (_numberIncorrect > 0)
                    {
                        _pepperWaitEvents = new WaitEvent[1];
                        _peppers[_currentPepperIndex] = new Pepper(InitializeGraphic(string.Concat("pepper", (_pepperIndices[_currentPepperIndex] + 1))), _dataProvider.GetPepperLocation(_pepperIndices[_currentPepperIndex]));
                    }
                    else
                    {
                        _pepperWaitEvents = new WaitEvent[2];
                        _peppers[_currentPepperIndex] = new Pepper(InitializeGraphic(string.Concat("pepper", (_pepperIndices[_currentPepperIndex] + 1))), _dataProvider.GetPepperLocation(_pepperIndices[_currentPepperIndex]));
                        _peppers[_currentPepperIndex + 1] = new Pepper(InitializeGraphic(string.Concat("pepper", (_pepperIndices[_currentPepperIndex + 1] + 1))), _dataProvider.GetPepperLocation(_pepperIndices[_currentPepperIndex + 1]));
                    }
                    break;

                case 3:
                    if (_numberIncorrect > 0)
                    {
                        _pepperWaitEvents[0] = _peppers[_currentPepperIndex].PlayAnimation();
                    }
                    else
                    {
                        _pepperWaitEvents[0] = _peppers[_currentPepperIndex].PlayAnimation();
                        _pepperWaitEvents[1] = _peppers[_currentPepperIndex + 1].PlayAnimation();
                    }

                    // The grow sound effect starts without waiting, while the state waits on every
                    // pepper animation event.
                    AudioManager.PlaySfx(_pepperGrowAudio);
                    StateManager.WaitFor(_pepperWaitEvents);
                    break;

                case 4:
                    StateManager.WaitFor(Delay(1000));
                    break;

                case 5:
                    // The vowel advances before the assets are disposed, and case 6 tests the new
                    // value: "y", set after "u", ends Part 1.
                    UpdateCurrentVowel();
                    CleanUpVowelAssets();
                    break;

                case 6:
                    StateManager.GoToState(_currentVowel == "y" ? AssessmentIntroState : DisplayVowelState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Moves the pepper index forward by two and the vowel to the next one. After "a", if the
        /// dataset's "e" target is "n/a", the vowel jumps to "o" and skips e and i. A full dataset
        /// visits a, e, i, o, u with pepper index 0, 2, 4, 6, 8; a dataset that skips them visits
        /// a, o, u. "y" matches no case, so it stays "y".
        /// </summary>
        private void UpdateCurrentVowel()
        {
            _currentPepperIndex += 2;
            switch (_currentVowel)
            {
                case "a":
                    _currentVowel = _dataProvider.GetPart1Target(_data, "e") == "n/a" ? "o" : "e";
                    break;

                case "e":
                    _currentVowel = "i";
                    break;

                case "i":
                    _currentVowel = "o";
                    break;

                case "o":
                    _currentVowel = "u";
                    break;

                case "u":
                    _currentVowel = "y";
                    break;
            }
        }

        /// <summary>
        /// Disposes only the round's icon, blank and three answers; the background, caps and grown
        /// peppers remain and build up across rounds.
        /// </summary>
        private void CleanUpVowelAssets()
        {
            _targetIconGraphic.Dispose();
            _targetWordBlank.Dispose();
            for (int i = 0; i < 3; i++)
            {
                _answers[i].Dispose();
            }
        }

        /// <summary>
        /// Raises _numberIncorrect to 1 so the next miss in the round goes to
        /// SecondIncorrectSyllableState. It plays the sound effect, "try again" and the stretched
        /// word, then restarts the instruction.
        /// </summary>
        [State(FirstIncorrectSyllableState)]
        public void FirstIncorrectSyllable_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _tryAgainAudio = InitializeAudio("try_again", AudioType.InstructionVo);
                    _targetWordStretchAudio = InitializeAudio(string.Format("part1_stretchaudio_{0}", _currentVowel), AudioType.SlowVo);

                    StateManager.WaitFor(AudioManager.Play(_incorrectAnswerSfx));
                    _numberIncorrect++;
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_tryAgainAudio));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_targetWordStretchAudio));
                    break;

                case 3:
                    // This case does not wait, so case 4 reopens input while the instruction and
                    // its flashing are still playing.
                    AudioManager.PlayInstruction(new AudioSequence(_part1InstructAudio, _targetWordAudio));
                    break;

                case 4:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Ends the round without a pepper: it shows the full word with the correct syllable
        /// highlighted, plays the syllable and then the word, and advances like
        /// CorrectSyllable_State, so _currentPepperIndex still moves by two and that round's pepper
        /// slots stay unfilled.
        /// </summary>
        [State(SecondIncorrectSyllableState)]
        public void SecondIncorrectSyllable_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _noAudio = InitializeAudio("no", AudioType.InstructionVo);
                    _targetSyllableAudio = InitializeAudio(string.Format("part1_syllableaudio_{0}", _currentVowel), AudioType.SlowVo);

                    StateManager.WaitFor(AudioManager.Play(_incorrectAnswerSfx));
                    _numberIncorrect++;
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_noAudio));
                    break;

                case 2:
                    _targetWordBlank.SetText(_dataProvider.GetPart1Target(_data, _currentVowel));
                    _targetWordBlank.HighlightText(_dataProvider.GetPart1Syllable(_data, _currentVowel));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_targetSyllableAudio, _targetWordAudio)));
                    break;

                case 4:
                    StateManager.WaitFor(Delay(1000));
                    break;

                case 5:
                    UpdateCurrentVowel();
                    CleanUpVowelAssets();
                    break;

                case 6:
                    StateManager.GoToState(_currentVowel == "y" ? AssessmentIntroState : DisplayVowelState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Each read returns a new value from RandomFactory.Next(1000, 5000); it is used for the
        /// first interval and again after every blink.
        /// </summary>
        private int Part2EyeBlinkInterval
        {
            get { return RandomFactory.Next(1000, 5000); }
        }

        /// <summary>
        /// Disposes the Part 1 background and caps, resets the word and letter counters, allocates
        /// the six pepper slots, then loads the Part 2 background, iguana, audio and blink timer
        /// and starts the timer before the first word.
        /// </summary>
        [State(AssessmentIntroState)]
        public void AssessmentIntro_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _backgroundGraphic.Dispose();
                    _chiliCapsGraphic.Dispose();

                    _timesThroughPractice = 0;
                    _numberOfCorrectLetters = 0;
                    _assessmentPeppers = new IGraphic[6];
                    break;

                case 1:
                    _backgroundGraphic = InitializeGraphic("part2_bg");

                    _iguana = new Iguana(
                        InitializeGraphic("iguana_still"),
                        InitializeGraphic("iguana_eyeballs"),
                        InitializeGraphic("left_iris"),
                        InitializeGraphic("right_iris"),
                        InitializeAnimation("eye_blink_anim"));

                    _assessmentIntroAudio = InitializeAudio("transition", AudioType.InstructionVo);
                    _part2InstructAudio = InitializeAudio("part2instruct", AudioType.InstructionVo);

                    _part2TimeoutAudio = InitializeAudio("part2timeout", AudioType.InstructionVo);
                    _correctSfx = InitializeAudio("correct_chili_sound", AudioType.Sfx);

                    // The timer starts with one random interval, and BlinkTimerHandler picks
                    // another on every tick so the blinks are irregular.
                    _blinkTimer = InitializeActivityTimer(Part2EyeBlinkInterval, BlinkTimerHandler);
                    break;

                case 2:
                    _backgroundGraphic.Location = Point.Origin;
                    break;

                case 3:
                    _blinkTimer.Start();
                    break;

                case 4:
                    StateManager.GoToState(AssessmentPracticeState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Gives the timer that fired a fresh random interval and plays the iguana's blink
        /// animation.
        /// </summary>
        private void BlinkTimerHandler(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            (sender as IActivityTimer).Interval = Part2EyeBlinkInterval;
            _iguana.PlayBlinkAnimation();
        }

        /// <summary>
        /// Sets up word _timesThroughPractice, from 0 to 2. The answer list is the consonant
        /// followed by the five vowels, so a consonant "m" would give m, a, e, i, o, u from left to
        /// right. Both blanks open, and the miss count and forced flag reset for the word.
        /// </summary>
        [State(AssessmentPracticeState)]
        public void AssessmentPractice_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _assessmentTargetWordAudio = InitializeAudio(string.Format("part2_targetaudio_{0}", _timesThroughPractice + 1), AudioType.SlowVo);
                    _assessmentAnswers = new IText[2];
                    _targetAssessmentIconGraphic = InitializeGraphic(string.Format("part2_icon_{0}", _timesThroughPractice + 1));
                    _targetAssessmentBlank = new AssessmentWord(this, _dataProvider.GetPart2Blank(_data, _timesThroughPractice), _dataProvider.GetPart2Target(_data, _timesThroughPractice));
                    var answers = new List<string>(_vowelList);
                    answers.Insert(0, _data.Part2Consonant);
                    // The size comes from the list, which is six letters here.
                    _assessmentAnswers = new IText[answers.Count];

                    for (var i = 0; i < _assessmentAnswers.Length; i++)
                    {
                        _assessmentAnswers[i] = InitializeText(answers[i]);
                        _assessmentAnswers[i].FontSize = Part2FontSize;
                        _assessmentAnswers[i].PressBegan += AssessmentAnswerPressBegan;
                        _assessmentAnswers[i].PressEnded += AssessmentAnswerPressEnded;
                        _assessmentAnswers[i].Dragging.IsEnabled = true;
                        _assessmentAnswers[i].Enable();
                    }

                    // Both blanks start open; the forced-answer helpers later close the vowel
                    // blank when the consonant is needed.
                    _targetAssessmentBlank.EnableFirstBlank();
                    _targetAssessmentBlank.EnableSecondBlank();
                    _numberIncorrect = 0;
                    _forcedCorrect = false;
                    break;

                case 1: 
                    _targetAssessmentIconGraphic.Resize(IconWidth, IconHeight, true, true, false);
                    _targetAssessmentIconGraphic.Location = new Point(305, 48);
                    // Centers the blank under the icon: its center x is 305 + iconWidth / 2, for
                    // example 305 + 136 = 441 for a width of 273, and its y is 48 + icon height -
                    // 25.
                    _targetAssessmentBlank.Location = new Point((305 + _targetAssessmentIconGraphic.Width / 2) - (_targetAssessmentBlank.Width / 2), (48 + _targetAssessmentIconGraphic.Height) - TextVerticalOffset);
                    _assessmentAnswers.EvenlyDistribute(new Point(Part2AnswerLeftBound, Part2AnswerVerticalBound), new Point(Part2AnswerRightBound, Part2AnswerVerticalBound));
                    break;

                case 2:
                    // The intro plays only on a first visit to the dataset and only for the first
                    // word.
                    if (IsFirstTimeInDataset() && _timesThroughPractice == 0)
                    {
                        //play the assessment practice intro audio followed by the target word audio
                        StateManager.WaitFor(AudioManager.PlayInstruction(_assessmentIntroAudio));
                    }
                    break;

                case 3:
                    //only the play target word instruction
                    StateManager.WaitFor(AudioManager.Play(_assessmentTargetWordAudio));
                    break;

                case 4:
                    // This call is not awaited, so case 5 reopens input while the instruction
                    // plays and the letters flash.
                    AudioManager.PlayInstruction(new AudioSequence(_part2InstructAudio, _assessmentTargetWordAudio));
                    break;

                case 5:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Works like AnswerPressBegan, but over all six letters.
        /// </summary>
        private void AssessmentAnswerPressBegan(object sender, Interface.Manager.PressEventArgs args)
        {
            var answer = sender as IText;
            if (answer == null)
            {
                return;
            }

            for (int i = 0; i < _assessmentAnswers.Length; i++)
            {
                _assessmentAnswers[i].StopFlashing();
            }

            if (!answer.Vars.ContainsKey("location"))
            {
                answer.Vars["location"] = answer.Location;
            }
        }

        /// <summary>
        /// Records the current state in _previousState before any transition. A drop counts only if
        /// it hits a blank whose partial word is not shown yet; the letter is then disabled and
        /// judged, and any other drop is sent back.
        /// </summary>
        private void AssessmentAnswerPressEnded(object sender, Interface.Manager.PressEventArgs args)
        {
            var answer = sender as IText;
            if (answer == null)
            {
                return;
            }

            _previousState = StateManager.State;

            if ((_targetAssessmentBlank.IsCollidingWithFirstBlank(answer) && !_targetAssessmentBlank.PartiallyFilledWord1.Visible) || (_targetAssessmentBlank.IsCollidingWithSecondBlank(answer) && !_targetAssessmentBlank.PartiallyFilledWord2.Visible))
            {
                answer.Disable();
                HandleBlankCollision(answer);
            }
            else
            {
                ReturnAnswerToInitialLocation(answer);
            }
        }
        
        /// <summary>
        /// The letter's value, not the blank it hit, decides the result. The consonant fills word 1
        /// and this word's vowel fills word 2; if the other half is already visible, the full word
        /// is shown and the state becomes completed, otherwise correct-letter, or forced-correct
        /// when _forcedCorrect is set. A wrong letter stays disabled, is grayed and sent back, and
        /// goes to the state for _numberIncorrect 0, 1 or 2; higher counts match no case.
        /// </summary>
        private void HandleBlankCollision(IText answer)
        {
            if (answer.GetText() == _data.Part2Consonant)
            {
                answer.Visible = false;

                if (_targetAssessmentBlank.PartiallyFilledWord2.Visible)
                {
                    _targetAssessmentBlank.DisplayTargetWord();
                    StateManager.GoToState(AssessmentCompletedWordState);
                }
                else
                {
                    _targetAssessmentBlank.DisplayPartiallyFilledWord1();
                    StateManager.GoToState(_forcedCorrect ? AssessmentForcedCorrectState : AssessmentCorrectLetterState);
                }
            }
            else if (answer.GetText() == _dataProvider.GetPart2Vowel(_data, _timesThroughPractice))
            {
                answer.Visible = false;

                if (_targetAssessmentBlank.PartiallyFilledWord1.Visible)
                {
                    _targetAssessmentBlank.DisplayTargetWord();
                    StateManager.GoToState(AssessmentCompletedWordState);
                }
                else
                {
                    _targetAssessmentBlank.DisplayPartiallyFilledWord2();
                    StateManager.GoToState(_forcedCorrect ? AssessmentForcedCorrectState : AssessmentCorrectLetterState);
                }
            }
            else
            {
                answer.Gray();
                ReturnAnswerToInitialLocation(answer);

                switch (_numberIncorrect)
                {
                    case 0:
                        StateManager.GoToState(AssessmentFirstIncorrectState);
                        break;

                    case 1:
                        StateManager.GoToState(AssessmentSecondIncorrectState);
                        break;

                    case 2:
                        StateManager.GoToState(AssessmentThirdIncorrectState);
                        break;
                }
            }
        }

        /// <summary>
        /// Plays the sound effect without waiting, loads and places the pepper for the current
        /// count, sets the timeout prompt, then increments the count and reopens input. The
        /// increment comes after the pepper is placed so the graphic and its location use the same
        /// index; the first correct letter of the first word uses slot 0 and leaves the count at 1.
        /// </summary>
        [State(AssessmentCorrectLetterState)]
        public void AssessmentCorrectLetter_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    AudioManager.Play(_correctSfx);
                    _assessmentPeppers[_numberOfCorrectLetters] = InitializeGraphic(_dataProvider.GetAssessmentPepperName(_numberOfCorrectLetters));
                    break;

                case 1:
                    _assessmentPeppers[_numberOfCorrectLetters].Location = _dataProvider.GetAssessmentPepperLocation(_numberOfCorrectLetters);
                    break;

                case 2:
                    AudioManager.SetLastInstruction(new AudioSequence(_part2TimeoutAudio, _assessmentTargetWordAudio));
                    _numberOfCorrectLetters++;
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays the sound effect, raises the miss count to 1 so the next miss goes to
        /// AssessmentSecondIncorrectState, and reopens input with no extra prompt.
        /// </summary>
        [State(AssessmentFirstIncorrectState)]
        public void AssessmentFirstIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    StateManager.WaitFor(AudioManager.Play(_incorrectAnswerSfx));
                    _numberIncorrect++;
                    break;

                case 1:
                    AudioManager.SetLastInstruction(new AudioSequence(_part2TimeoutAudio, _assessmentTargetWordAudio));
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Raises the miss count to 2 and loads the stretched word. AssessmentThirdIncorrect_State
        /// replays that stretched audio; it is reached only at count 2, and that count always
        /// passes through this state for the same word.
        /// </summary>
        [State(AssessmentSecondIncorrectState)]
        public void AssessmentSecondIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    StateManager.WaitFor(AudioManager.Play(_incorrectAnswerSfx));
                    _tryAgainAudio = InitializeAudio("try_again", AudioType.SlowVo);
                    _assessmentTargetStretchAudio = InitializeAudio(string.Format("part2_stretchaudio_{0}", _timesThroughPractice + 1), AudioType.SlowVo);
                    _numberIncorrect++;
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_tryAgainAudio));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_assessmentTargetStretchAudio));
                    break;

                case 3:
                    AudioManager.SetLastInstruction(new AudioSequence(_part2TimeoutAudio, _assessmentTargetWordAudio));
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Sets _forcedCorrect, then disables and grays every letter except the one the open blank
        /// still needs, replays the stretched word, and finally makes the needed letter flash and
        /// highlights its blank.
        /// </summary>
        [State(AssessmentThirdIncorrectState)]
        public void AssessmentThirdIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    StateManager.WaitFor(AudioManager.Play(_incorrectAnswerSfx));
                    _thirdIncorrectAudio = InitializeAudio("part2_3rdIncorrect", AudioType.InstructionVo);
                    _numberIncorrect++;
                    _forcedCorrect = true;
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_thirdIncorrectAudio));
                    DisableIncorrectAnswers();
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_assessmentTargetStretchAudio));

                    break;

                case 3:
                    FlashHighlightCorrectAnswer();
                    AudioManager.SetLastInstruction(new AudioSequence(_part2TimeoutAudio, _assessmentTargetWordAudio));
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Chooses the blank still needed. If neither partial word is shown, or only the vowel is,
        /// the consonant blank is needed: the second blank closes, the first is highlighted, and
        /// every letter but the consonant is disabled and grayed. If only the consonant is shown,
        /// the second blank is highlighted and only this word's vowel stays enabled.
        /// </summary>
        private void DisableIncorrectAnswers()
        {
            if ((!_targetAssessmentBlank.PartiallyFilledWord1.Visible && !_targetAssessmentBlank.PartiallyFilledWord2.Visible) || (_targetAssessmentBlank.PartiallyFilledWord2.Visible))
            {
                _targetAssessmentBlank.DisableSecondBlank();
                _targetAssessmentBlank.HighlightFirstBlank();
                for (var i = 0; i < _assessmentAnswers.Length; i++)
                {
                    if (_assessmentAnswers[i].GetText() != _data.Part2Consonant)
                    {
                        _assessmentAnswers[i].Disable();
                        _assessmentAnswers[i].Gray();
                    }
                }
            }
            else if (_targetAssessmentBlank.PartiallyFilledWord1.Visible)
            {
                _targetAssessmentBlank.HighlightSecondBlank();
                for (var i = 0; i < _assessmentAnswers.Length; i++)
                {
                    if (_assessmentAnswers[i].GetText() != _dataProvider.GetPart2Vowel(_data, _timesThroughPractice))
                    {
                        _assessmentAnswers[i].Disable();
                        _assessmentAnswers[i].Gray();
                    }
                }
            }
        }

        /// <summary>
        /// Makes the same branch choice as DisableIncorrectAnswers, then ungrays, flashes and
        /// enables only the needed letter.
        /// </summary>
        private void FlashHighlightCorrectAnswer()
        {
            if ((!_targetAssessmentBlank.PartiallyFilledWord1.Visible && !_targetAssessmentBlank.PartiallyFilledWord2.Visible) || (_targetAssessmentBlank.PartiallyFilledWord2.Visible))
            {
                _targetAssessmentBlank.DisableSecondBlank();
                _targetAssessmentBlank.HighlightFirstBlank();
                for (var i = 0; i < _assessmentAnswers.Length; i++)
                {
                    if (_assessmentAnswers[i].GetText() == _data.Part2Consonant)
                    {
                        _assessmentAnswers[i].Ungray();
                        _assessmentAnswers[i].StartFlashing();
                        _assessmentAnswers[i].Enable();
                    }
                }
            }
            else if (_targetAssessmentBlank.PartiallyFilledWord1.Visible)
            {
                _targetAssessmentBlank.HighlightSecondBlank();
                for (var i = 0; i < _assessmentAnswers.Length; i++)
                {
                    if (_assessmentAnswers[i].GetText() == _dataProvider.GetPart2Vowel(_data, _timesThroughPractice))
                    {
                        _assessmentAnswers[i].Ungray();
                        _assessmentAnswers[i].StartFlashing();
                        _assessmentAnswers[i].Enable();
                    }
                }
            }
        }

        /// <summary>
        /// Reached when a correct letter lands while _forcedCorrect is set, so one partial word is
        /// now visible. It reopens the second blank, which DisableIncorrectAnswers may have closed,
        /// then runs both helpers again, which now pick the other letter. No pepper is added on
        /// this path.
        /// </summary>
        [State(AssessmentForcedCorrectState)]
        public void AssessmentForcedCorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _targetAssessmentBlank.EnableSecondBlank();
                    break;

                case 1:
                    DisableIncorrectAnswers();
                    FlashHighlightCorrectAnswer();
                    AudioManager.SetLastInstruction(new AudioSequence(_part2TimeoutAudio, _assessmentTargetWordAudio));
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The final letter earns a pepper only if it was dropped during the correct-letter or
        /// first-incorrect state. A clean word uses two slots: one in AssessmentCorrectLetter_State
        /// and one here, so three clean words reach a count of 6. The state then disposes the
        /// word's assets and moves to the next word index; at 3 it goes to the reward.
        /// </summary>
        [State(AssessmentCompletedWordState)]
        public void AssessmentCompletedWord_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    _correctAudio = InitializeAudio(string.Format("correct{0}", RandomFactory.Next(1, 4)), AudioType.SlowVo);

                    if (_previousState == AssessmentCorrectLetterState || _previousState == AssessmentFirstIncorrectState)
                    {
                        _assessmentPeppers[_numberOfCorrectLetters] = InitializeGraphic(_dataProvider.GetAssessmentPepperName(_numberOfCorrectLetters));
                    }
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_assessmentTargetWordAudio, _correctAudio)));
                    break;
                
                case 2:
                    if (_previousState == AssessmentCorrectLetterState || _previousState == AssessmentFirstIncorrectState)
                    {
                        _assessmentPeppers[_numberOfCorrectLetters].Location = _dataProvider.GetAssessmentPepperLocation(_numberOfCorrectLetters);
                        _numberOfCorrectLetters++;
                    }
                    break;

                case 3:
                    // The assets are disposed before the index increments, so they are the
                    // finished word's assets.
                    CleanupAssessmentAssests();
                    _timesThroughPractice++;
                    break;

                case 4:
                    StateManager.GoToState(_timesThroughPractice >= 3 ? RewardState : AssessmentPracticeState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Disposes the icon, the blank and the six letters; the pepper graphics, background and
        /// iguana stay on screen across words.
        /// </summary>
        private void CleanupAssessmentAssests()
        {
            _targetAssessmentIconGraphic.Dispose();
            _targetAssessmentBlank.Dispose();
            for (var i = 0; i < _assessmentAnswers.Length; i++)
            {
                _assessmentAnswers[i].Dispose();
            }
        }

        /// <summary>
        /// Stops the blink timer, then loads the reward animation and its sound effect, which share
        /// the name GetRewardAnimation returns for the letter count. It plays the animation through
        /// the iguana, then the goodbye, then changes the nav bar and plays the Let's Go
        /// instruction.
        /// </summary>
        [State(RewardState)]
        public void Reward_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _blinkTimer.Stop();

                    _letsGoAudio = InitializeAudio("letsgo", AudioType.InstructionVo);
                    _goodbyeAudio = InitializeAudio("goodbye", AudioType.InstructionVo);
                    _rewardAnimationAudio = InitializeAudio(_dataProvider.GetRewardAnimation(_numberOfCorrectLetters), AudioType.Sfx);
                    _rewardAnimation = InitializeAnimation(_dataProvider.GetRewardAnimation(_numberOfCorrectLetters));
                    break;

                case 1:
                    _iguana.RewardAnimation = _rewardAnimation;
                    // The handler is subscribed before PlayRewardAnimation so the Started event is
                    // not missed; RewardAnimationStarted removes itself when it runs.
                    _iguana.RewardAnimation.Started += RewardAnimationStarted;
                    StateManager.WaitFor(_iguana.PlayRewardAnimation());
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_goodbyeAudio));
                    break;

                case 3:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio));
                    break;

                case 5:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays the reward sound effect when the animation starts and detaches itself, so the
        /// sound plays once.
        /// </summary>
        private void RewardAnimationStarted(object sender, System.EventArgs args)
        {
            _iguana.RewardAnimation.Started -= RewardAnimationStarted;
            AudioManager.PlaySfx(_rewardAnimationAudio);
        }

        /// <summary>
        /// Makes the enabled answers flash while an instruction clip plays; disabled and grayed
        /// letters are skipped. "letsgo" makes the Let's Go button flash instead.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "part1instruct":
                    for (var i = 0; i < _answers.Length; i++)
                    {
                        if (_answers[i].IsEnabled)
                        {
                            _answers[i].StartFlashing();    
                        }
                    }
                    break;

                case "part2instruct":
                    for (var i = 0; i < _assessmentAnswers.Length; i++)
                    {
                        if (_assessmentAnswers[i].IsEnabled)
                        {
                            _assessmentAnswers[i].StartFlashing();    
                        }
                    }
                    break;

                case "letsgo":
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
            }
        }

        /// <summary>
        /// Mirrors AudioManager_AudioStarted, stopping the same flashing when each clip ends.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "part1instruct":
                    for (var i = 0; i < _answers.Length; i++)
                    {
                        if (_answers[i].IsEnabled)
                        {
                            _answers[i].StopFlashing();
                        }
                    }
                    break;

                case "part2instruct":
                    for (var i = 0; i < _assessmentAnswers.Length; i++)
                    {
                        if (_assessmentAnswers[i].IsEnabled)
                        {
                            _assessmentAnswers[i].StopFlashing();
                        }
                    }
                    break;

                case "letsgo":
                    NavBar.StopFlashing(NavBarButton.LetsGo);
                    break;
            }
        }

        /// <summary>
        /// The blink timer and reward animation stay null until Part 2 and the reward state create
        /// them, so each is disposed only if it exists before the base handler runs.
        /// </summary>
        public override void OnLetsGoButton()
        {
            if (_blinkTimer != null)
            {
                _blinkTimer.Dispose();
            }
            if (_rewardAnimation != null)
            {
                _rewardAnimation.Dispose();
            }
            base.OnLetsGoButton();
        }
    }
}
