/*
 * Runs a vocabulary game as a chain of numbered states, each a method that branches on
 * StateManager.Interaction and steps through its cases, with the default case repeating. Init
 * turns every example sentence of the dataset into a shuffled (word, example) pair. The player
 * first presses one balloon per word to hear its definition, then for each example picks the
 * balloon whose word fits while the balloons drift toward the top of the screen. ShowExampleState
 * and WordPickedState loop once per example, with _exampleIndex walking a regular pass, a review
 * pass over examples missed in the regular pass, and a final pass in DoubleWrongState that shows
 * the answer for examples missed twice. Balloon press handlers are attached and removed between
 * states, and EndState scores mastery from regular-pass results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Enum;

namespace Imagine.Activities.MatchItUp
{
    [ActivityVisibilityAttribute(ReleaseLevel.Internal, ReleaseVisibility.Show), ProductFeatureAttribute(Product.AstroCharacter)]
    public partial class MatchItUp : Activity
    {
        
        #region Constants
        /// <summary>
        /// The background sits at Z 0, so content (1) draws above it and the intro screen (2)
        /// covers both until it fades out.
        /// </summary>
        private const int ContentZIndex = 1;
        private const int IntroZIndex = 2;
        private const int BalloonWordFontSize = 22;
        /// <summary>
        /// Balloons are placed this far below their start locations and then slid up by the same
        /// amount, so each slide ends exactly on its start location.
        /// </summary>
        private const int BalloonBelowScreenOffset = 300;
        private const int BallooonSlideDelay = 2000;
        /// <summary>
        /// Top offset of the example sentence, and also the gap between the sentence and the answer
        /// word shown under it in DoubleWrongState.
        /// </summary>
        private const int ExampleYSpacing = 25;
        private const int ExampleFadeDelay = 500;
        /// <summary>
        /// State numbers bind each state method through StateAttribute and are the targets of
        /// GoToState jumps, so they must stay distinct.
        /// </summary>
        protected const int IntroStateNum = 1;
        protected const int HearDefinitionStateNum = 2;
        protected const int GameInstructionStateNum = 3;
        protected const int ShowExampleStateNum = 4;
        protected const int WordPickedStateNum = 5;
        protected const int DoubleWrongReviewStateNum = 6;
        protected const int EndStateNum = 7;
        /// <summary>
        /// Point that every balloon's taut string is kept aimed at while the balloons move.
        /// </summary>
        private readonly Point _tightStringAnchor = new Point(400, 800);
        /// <summary>
        /// Indexed by balloon index: balloon i wanders up toward entry i. With three entries here
        /// and in _balloonStartLocations, a dataset with more than three words would index past the
        /// end of both arrays.
        /// </summary>
        private readonly Point[] _balloonHighOffscreenLocations =
        {
            new Point(315.5, -260),
            new Point(0, -260), 
            new Point(600, -260)
        };
        /// <summary>
        /// Resting positions per balloon index; balloons are first placed BalloonBelowScreenOffset
        /// below these and slid up onto them.
        /// </summary>
        private readonly Point[] _balloonStartLocations =
        {
            new Point(315.5, 347.5), 
            new Point(231, 430), 
            new Point(400, 430)
        };
        #endregion

        #region Member Variables
        private IGraphic _background;
        private IGraphic _introScreen;
        private IAudio _backgroundMusic;
        private IAudio _clickBalloonToHearMeaning;
        private IAudio _getReadyToMatchItUp;
        private IAudio _youHadAHardTimeWithThesePhrases;
        private IAudio _popBalloonThatMatches;
        private IAudio _youDidIt;
        private IAudio _letsReviewTheAnswers;
        private IAudio _clickLetsGo;
        private IAudio _currentExampleAudio;
        private IAudio _incorrectSfx;
        private IText _currentExampleText;
        private IText _currentExampleWordText;
        /// <summary>
        /// Single cursor over all passes: 0 to _examples.Count - 1 is the regular pass, the next
        /// NumReview values are the review pass, and the next NumDoubleReview values are the
        /// double-wrong review.
        /// </summary>
        private int _exampleIndex;
        /// <summary>
        /// One entry per example sentence, shuffled once in Init; the Correct and ReviewCorrect
        /// flags on each entry drive the review passes and scoring.
        /// </summary>
        private List<ExampleTuple> _examples;
        private List<Balloon> _balloons;
        /// <summary>
        /// Cache of example audio keyed by asset name, so an example replayed in a review pass
        /// reuses the audio loaded the first time.
        /// </summary>
        private Dictionary<string, IAudio> _exampleAudios;
        /// <summary>
        /// Passed to StartWanderingUpwards; it is only lowered while above zero or reset to zero,
        /// so it never goes negative.
        /// </summary>
        private int _speedIncrementNum;
        private MatchItUpDatasetData _data;
        /// <summary>
        /// Skill name to mastered flag, filled for at most the first two words and overwritten by
        /// ScoreActivity.
        /// </summary>
        private Dictionary<string, bool> _scoringData;
        #endregion

        #region Helper Properties
        /// <summary>
        /// Maps _exampleIndex onto the pass it falls in. Example: 6 examples with 2 missed in the
        /// regular pass gives indices 0-5 from _examples and 6-7 from the missed list (index minus
        /// 6). If one of those is missed again, index 8 returns missedReview[8 - 6 - 2]. Past all
        /// three ranges it returns null, which the states use to go to EndState.
        /// </summary>
        private ExampleTuple CurrentExample
        {
            get
            {
                #region Regular Pass 
                if (IsRegular)
                {
                    return _examples[_exampleIndex];
                }
                #endregion

                #region First Review Pass
                // Both missed lists keep the shuffled order of _examples and are rebuilt on every
                // read, so they follow the flags as they change.
                var missedRegularExamples = _examples.Where(example => example.Correct == false).ToList();
                if (IsReview && missedRegularExamples.Any())
                {
                    return missedRegularExamples.ElementAt(_exampleIndex - _examples.Count); 
                }
                #endregion
  
                #region Second Review Pass
                var missedReviewExamples =
                    _examples.Where(example => example.Correct == false && example.ReviewCorrect == false).ToList();
                if(IsDoubleReview && missedReviewExamples.Any())
                {
                    return missedReviewExamples.ElementAt(_exampleIndex - _examples.Count - NumReview);
                }
                #endregion

                #region Done - Return Null Index
                return null;
                #endregion
            }
            
        }

        private bool IsRegular
        {
            get { return _exampleIndex < _examples.Count; }
        }

        /// <summary>
        /// Its upper bound is cumulative, so it is also true throughout the regular range;
        /// !IsRegular &amp;&amp; !IsReview is what marks the end of both passes.
        /// </summary>
        private bool IsReview
        {
            get { return (_exampleIndex < _examples.Count + NumReview); }
        }

        /// <summary>
        /// Counted live from Correct, which only the regular pass sets, so it stays fixed once the
        /// regular pass ends.
        /// </summary>
        private int NumReview
        {
            get { return _examples.Count(examples => examples.Correct == false); }
        }

        private bool IsDoubleReview
        {
            get { return _exampleIndex < _examples.Count + NumReview + NumDoubleReview; }
        }

        /// <summary>
        /// An example counts only when it was missed in the regular pass and not answered correctly
        /// during review; a correct review pick sets ReviewCorrect and drops it from this count.
        /// </summary>
        private int NumDoubleReview
        {
            get { return _examples.Count(examples => examples.Correct == false && examples.ReviewCorrect == false); }
        }

        /// <summary>
        /// SingleOrDefault returns null when no balloon was pressed as an answer and throws if more
        /// than one is flagged, so at most one balloon may have AnswerPressed set at a time.
        /// </summary>
        private Balloon PressedBalloon
        {
            get { return _balloons.SingleOrDefault(balloon => balloon.AnswerPressed); }
        }
        #endregion

        #region Instruments
        /// <summary>
        /// Read-only protected views of private state for derived types; apart from
        /// test_CurrentExample, which computes the current pass entry, they return the fields as
        /// they are.
        /// </summary>
        protected List<Balloon> test_balloons
        {
            get { return _balloons; }
        }

        protected MatchItUpDatasetData test_data
        {
            get { return _data; }
        }

        protected ExampleTuple test_CurrentExample
        {
            get { return CurrentExample; }
        }

        protected Balloon test_PressedBalloon
        {
            get { return PressedBalloon; }
        }

        protected int test_exampleIndex
        {
            get { return _exampleIndex; }
        }
        protected List<ExampleTuple> test_examples
        {
            get { return _examples; }
        }
#endregion

        #region Constructors
        public MatchItUp(ActivityDependencies dependencies) : base(dependencies)
        { }
        #endregion

        #region Base Methods
        protected override void Init()
        {
            _data = new MatchItUpDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            // Two words with three and two examples give five pairs: (0,0), (0,1), (0,2), (1,0),
            // (1,1).
            _examples = new List<ExampleTuple>();
            for (var i = 0; i < _data.Words.Count; i++)
            {
                for(var j = 0; j < _data.Words[i].WordExamples.Count; j++)
                {
                    _examples.Add(new ExampleTuple(i, j));
                }
            }
            // Shuffled once, so the regular pass and the review lists built from it follow this
            // order.
            _examples.Shuffle(RandomFactory);
            _scoringData = new Dictionary<string, bool>();
            // Only words 0 and 1 get a scoring entry, and Dictionary.Add throws if both share a
            // skill name. The initial true values are replaced in ScoreActivity.
            for (var i = 0; i < _data.Words.Count; i++)
            {
                if(i < 2)
                {
                    _scoringData.Add(_data.Words[i].WordSkillName, true);
                }
            }
            // Filled lazily by GetOrInitializeExampleAudio.
            _exampleAudios = new Dictionary<string, IAudio>();
        }

        /// <summary>
        /// Loads assets, shows the intro screen over the background with music, waits for the intro
        /// audio, then fades and disposes the intro screen before moving on.
        /// </summary>
        [StateAttribute(IntroStateNum)]
        public void IntroState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    _background = InitializeGraphic("background");
                    _introScreen = InitializeGraphic("introScreen");
                    _getReadyToMatchItUp = InitializeAudio("introAudio", AudioType.Instruction);
                    _backgroundMusic = InitializeAudio("background_music", AudioType.Sfx);
                }
                    break;

                case 1:
                {
                    _background.Location = new Point();
                    _background.ZIndex = 0;
                    _introScreen.Location = new Point();
                    _introScreen.ZIndex = IntroZIndex;
                    // Started looping here and not stopped by any state method.
                    AudioManager.PlaySfx(_backgroundMusic, volume: 1f, loop: true);
                }
                    break;
                
                case 2:
                {
                    StateManager.WaitFor(AudioManager.Play(_getReadyToMatchItUp));
                }
                    break;

                case 3:
                {
                    StateManager.WaitFor(_introScreen.FadeOut(500));
                }
                    break;
                case 4:
                {
                    _introScreen.Dispose();
                    StateManager.GoToNextState();
                }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break; 
            }
        }

        /// <summary>
        /// Builds one balloon per word, with balloon i carrying word i, its audio and its
        /// definition, and its color cast from i. The player must press every balloon once to hear
        /// its word and definition before the game instructions start.
        /// </summary>
        [StateAttribute(HearDefinitionStateNum)]
        public void HearDefinitionState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    _clickBalloonToHearMeaning = InitializeAudio("instruct6");
        
                    _balloons = new List<Balloon>();
                    for(var i = 0; i < _data.Words.Count; i++)
                    {
                        // The color comes from the word index, so BalloonColor needs a value for
                        // every index used; for an undefined value GetBalloonName returns null.
                        var color = (BalloonColor)i;
                        _balloons.Add(new Balloon
                            {
                                BalloonSprite = InitializeGraphic(GetBalloonName(color), null, true),
                                BalloonHighlightSprite = InitializeGraphic(GetBalloonHighlightName(color)),
                                TightString = InitializeGraphic("tightString"),
                                LooseString = InitializeGraphic("looseString"),
                                BalloonPop = InitializeAnimation(GetBalloonPopName(color)), 
                                PopAudio = InitializeAudio("balloonPop", AudioType.Sfx),
                                Word = InitializeText(_data.Words[i].Word, BalloonWordFontSize),
                                WordAudio = InitializeAudio(WordAudioName(i), AudioType.Instruction),
                                Definition = _data.Words[i].WordDefinition,
                                DefinitionAudio = InitializeAudio(DefinitionAudioName(i), AudioType.Instruction),
                                RandomFactory = RandomFactory
                            });
                    }
                }
                    break;

                case 1:
                {
                    for (var i = 0; i < _balloons.Count; i++)
                    {
                        var balloon = _balloons[i];
                        balloon.Initialize(Factory.ActivityTimerFactory);
                        // Starts BalloonBelowScreenOffset below its resting spot so case 2 can
                        // slide it up into view.
                        balloon.Location = _balloonStartLocations[i].AddY(BalloonBelowScreenOffset);
                        balloon.ZIndex = ContentZIndex;
                        // The lambda captures the loop-local balloon, so each registered action
                        // keeps its own balloon's string aimed at the anchor.
                        StateManager.RegisterAction(() => balloon.PointTightStringToward(_tightStringAnchor));
                        balloon.Pressed += PlayBalloonDefinitionOnPress;
                    }
                }
                    break;
                
                case 2:
                {
                    StateManager.WaitFor(_balloons.Select(delegate(Balloon balloon)
                        {
                            // Each slide moves up by the offset added in case 1, and all slides
                            // are waited on together.
                            return balloon.SlideTo(balloon.Location.AddY(-BalloonBelowScreenOffset), BallooonSlideDelay);
                        }).ToArray()); 
                }
                    break; 

                case 3:
                {
                    foreach (var balloon in _balloons)
                    {
                        balloon.StartFlashing();
                        balloon.StartWanderingInPlace();
                        
                    }
                    // Balloons flash while the instruction plays and stop flashing in case 4, when
                    // they become pressable.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickBalloonToHearMeaning));
                }
                    break;

                case 4:
                {
                    foreach (var balloon in _balloons)
                    {
                        balloon.StopFlashing();
                        balloon.Enable();
                    }
                    EnableUserInput(15000, false);
                }
                    break;

                default:
                    {
                        // Leaves only when every balloon has been pressed and the audio manager
                        // reports it has finished, so the next instruction does not start over a
                        // definition.
                        if (_balloons.All(balloon => balloon.IntroPressed) && AudioManager.IsFinished)
                        {
                            StateManager.GoToNextState();
                        }
                        StateManager.RepeatInteraction(); 
                    }
                    break;
            }
        }

        /// <summary>
        /// Removes the definition handler so that presses from now on count only as answers, then
        /// plays the game instruction.
        /// </summary>
        [StateAttribute(GameInstructionStateNum)]
        public void GVameInstructionState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                     _popBalloonThatMatches = InitializeAudio("instruct7");
                                                           
                }
                    break;
                
                case 1:
                {
                    // Must come before BalloonPressedAsAnswer is attached in ShowExampleState, or
                    // one press would both play a definition and pick an answer.
                    _balloons.ForEach(balloon => balloon.Pressed -= PlayBalloonDefinitionOnPress);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_popBalloonThatMatches));
                }
                    break;

                case 2:
                {
                    StateManager.GoToNextState();
                }
                    break;
   
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Runs once per example: it shows the sentence, plays its audio, then lets the balloons
        /// wander upward. A press jumps straight to WordPickedState through BalloonPressedAsAnswer;
        /// if every balloon leaves without a press, case 9 moves on with no balloon picked.
        /// </summary>
        [StateAttribute(ShowExampleStateNum)]
        public void ShowExampleState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Covers entry with no regular or review examples left, e.g. an empty dataset:
                    // CurrentExample is null there, so the activity goes straight to EndState.
                    if (!IsRegular && !IsReview)
                    {
                        StateManager.GoToState(CurrentExample == null ? EndStateNum : DoubleWrongReviewStateNum);
                        return;
                    } 
                    break;

                case 1:
                {
                     _incorrectSfx = InitializeAudio("incorrect", AudioType.Sfx);
                    _currentExampleAudio = GetOrInitializeExampleAudio(ExampleAudioName(CurrentExample.WordIndex, CurrentExample.ExampleIndex));
                    _currentExampleText = InitializeText(_data.Words[CurrentExample.WordIndex].WordExamples[CurrentExample.ExampleIndex]);
                    // An index equal to _examples.Count is the first review example, so the
                    // lead-in clip is loaded only there, chosen by whether more than one example
                    // is under review.
                    if (_exampleIndex == _examples.Count)
                    {
                        _youHadAHardTimeWithThesePhrases = InitializeAudio(NumReview > 1 ? "instruct13" : "instruct10");
                    }
                }
                    break;

                case 2:
                {
                    // The text starts nearly transparent so that the fade-in in case 4 brings it
                    // up.
                    _currentExampleText.Opacity = .01f;
                    _currentExampleText.Width = 800;
                    _currentExampleText.TextAlignment = TextAlignment.Center;
                    _currentExampleText.Location = new Point(0, ExampleYSpacing);
                    _currentExampleText.ZIndex = ContentZIndex;
                    // Attached on every pass through this state and removed again in
                    // WordPickedState case 1, so each balloon has one answer handler at a time.
                    _balloons.ForEach(balloon => balloon.Pressed += BalloonPressedAsAnswer);
                    // Stays registered until it fires once or WordPickedState case 0 removes it.
                    StateManager.RegisterAction(PlayIncorrectAudioIfAllWordsAreOffscreen);
                }
                    break;

                case 3:
                {
                    if (_exampleIndex == _examples.Count)
                    {
                        StateManager.WaitFor(AudioManager.Play(_youHadAHardTimeWithThesePhrases));
                    }
                }
                    break;

                case 4:
                {
                    StateManager.WaitFor(_currentExampleText.FadeIn(500));
                }
                    break;

                case 5:
                {
                    StateManager.WaitFor(AudioManager.PlayInstruction(_currentExampleAudio));
                }
                    break;

                case 6:
                {
                    _balloons.ForEach(balloon => balloon.Enable());
                    EnableUserInput(15000, false);
                }
                    break;
                case 7:
                {
                    // In-place wandering stops before case 8 switches the balloons to wandering
                    // upward.
                    _balloons.ForEach(balloon => balloon.StopWanderingInPlace());
                }
                    break;

                case 8:
                {
                    for(var i = 0; i < _balloons.Count; i++)
                    {
                        // Balloon i heads for high offscreen point i.
                        _balloons[i].StartWanderingUpwards(_balloonHighOffscreenLocations[i], _speedIncrementNum);
                    }
                }
                    break;

                case 9:
                {
                    // Polls until every balloon has stopped wandering upward; reaching
                    // WordPickedState this way leaves PressedBalloon null.
                    if(_balloons.Any(balloon => balloon.IsWanderingUpwards))
                    {
                        StateManager.RepeatInteraction();
                        return;
                    }
                    StateManager.GoToNextState();
                }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Grades the pick, clears the board and advances _exampleIndex. It then either leaves for
        /// EndState or DoubleWrongReviewState, or resets the balloons and returns to
        /// ShowExampleState.
        /// </summary>
        [StateAttribute(WordPickedStateNum)]
        public void WordPickedState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    #region Word Picked On Last Wander Pass
                    if (PressedBalloon != null)
                    {
                        #region Correct Word Picked
                        // Correctness compares the pressed balloon's displayed text with the word
                        // of the current example, not balloon indices.
                        if (PressedBalloon.Word.GetText() == _data.Words[CurrentExample.WordIndex].Word)
                        {
                            StateManager.WaitFor(AudioManager.Play(PressedBalloon.PopAudio));
                            StateManager.WaitFor(PressedBalloon.Pop());

                            #region Regular Pass
                            // Correct is set only in the regular range, which keeps NumReview
                            // fixed during the review pass and means only regular-pass picks count
                            // toward mastery.
                            if (_exampleIndex < _examples.Count)
                            {
                                // Regular-pass correct picks earn a Practice bit; review-pass
                                // correct picks earn a Support bit.
                                RewardManager.AddBoosterBit(BoosterBitColor.Practice);
                                CurrentExample.Correct = true;
                            }

                            #endregion

                            #region Review Pass
                            else
                            {
                                RewardManager.AddBoosterBit(BoosterBitColor.Support);
                            }

                            #endregion

                            // Set for any correct pick; in the review pass this removes the
                            // example from NumDoubleReview.
                            CurrentExample.ReviewCorrect = true;
                        }
                        #endregion

                        #region Incorrect Word Picked
                        else
                        {
                            // A wrong pick still ends this example: the index advances in case 3,
                            // and the example returns only in a later pass if it qualifies.
                            PressedBalloon.Gray();
                            StateManager.WaitFor(AudioManager.Play(_incorrectSfx));

                            if (_speedIncrementNum > 0)
                            {
                                _speedIncrementNum--;
                            }
                        }
                        #endregion
                    }
                        #endregion

                        #region No Words Picked - Increase Their Speed
                    else if (_speedIncrementNum > 0)
                    {
                        _speedIncrementNum--;
                    }
                    #endregion

                    // IsReview is true in the regular range too, so this resets the counter after
                    // regular and review picks alike.
                    if (IsReview)
                    {
                        _speedIncrementNum = 0;
                    }

                    // Removes the offscreen watcher in case it has not fired, so it is not still
                    // registered when ShowExampleState registers it again.
                    StateManager.UnRegisterAction(PlayIncorrectAudioIfAllWordsAreOffscreen);
                }
                    break;

                case 1:
                {
                    foreach (var balloon in _balloons)
                    {
                        // Handler removal here pairs with the attach in ShowExampleState case 2.
                        balloon.Pressed -= BalloonPressedAsAnswer;
                        balloon.StopWandering();
                    }
                }
                    break;

                case 2:
                {
                    StateManager.WaitFor(_currentExampleText.FadeOut(500));
                    // Each fade is waited on, so case 3 runs only after the sentence and all
                    // balloons have faded.
                    _balloons.ForEach(delegate(Balloon balloon)
                        {
                            StateManager.WaitFor(balloon.FadeOut(500));
                        }); 
                }
                    break;

                case 3:
                {
                    _currentExampleText.Dispose();
                    _currentExampleText = null;
                    _currentExampleAudio = null;
                    // Advanced after either outcome, and also when no balloon was picked.
                    _exampleIndex += 1;
                }
                    break;

                case 4:
                {
                    // Same exit check as ShowExampleState case 0: once past both passes,
                    // CurrentExample decides between EndState (null) and the double-wrong review.
                    if (!IsRegular && !IsReview)
                    {
                        StateManager.GoToState(CurrentExample == null ? EndStateNum : DoubleWrongReviewStateNum);
                        return;
                    }
                }
                    break;
                
                case 5:
                    for (var i = 0; i < _balloons.Count; i++)
                    {
                        // Restores every balloon, popped or grayed, before moving it back below
                        // the screen for another slide-in.
                        _balloons[i].UnPop();
                        _balloons[i].Reset();
                        _balloons[i].Location = _balloonStartLocations[i].AddY(BalloonBelowScreenOffset);
                    }
                    break;


                case 6:
                {
                    StateManager.WaitFor(_balloons.Select(delegate(Balloon balloon)
                        {
                            return balloon.SlideTo(balloon.Location.AddY(-BalloonBelowScreenOffset), BallooonSlideDelay);
                        }).ToArray()); 
                }
                    break;
                case 7:
                    _balloons.ForEach(balloon => balloon.StartWanderingInPlace());
                    break;

                case 8:
                    StateManager.GoToState(ShowExampleStateNum);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break; 
            }
        }

        /// <summary>
        /// Clears the balloons and awards one Reinforcement bit per example missed in both passes,
        /// then plays a lead-in. For the current such example it shows and plays the sentence, and
        /// after a pause shows and speaks the correct word under it.
        /// </summary>
        [StateAttribute(DoubleWrongReviewStateNum)]
        public void DoubleWrongState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    foreach (var balloon in _balloons)
                    {
                        balloon.StopWandering();
                        StateManager.WaitFor(balloon.FadeOut(500));
                    }
                    for(var i = 0; i < NumDoubleReview; i++)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Reinforcement);
                    }
                    break;

                case 1:
                    // The clips are chosen by whether more than one example was missed twice.
                    _youHadAHardTimeWithThesePhrases = InitializeAudio(NumDoubleReview > 1 ? "instruct8" : "instruct11");
                    _letsReviewTheAnswers = InitializeAudio(NumDoubleReview > 1 ? "instruct9" : "instruct12");
                    break;

                case 2:
                {
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_youHadAHardTimeWithThesePhrases, _letsReviewTheAnswers)));
                }
                    break;

                case 3:
                {
                    _currentExampleAudio = GetOrInitializeExampleAudio(ExampleAudioName(CurrentExample.WordIndex,
                        CurrentExample.ExampleIndex));
                    _currentExampleText = InitializeText(_data.Words[CurrentExample.WordIndex].WordExamples[CurrentExample.ExampleIndex]);
                    // The answer word is read from the balloon at the word index, since balloon i
                    // was built from word i.
                    _currentExampleWordText = InitializeText(_balloons[CurrentExample.WordIndex].Word.GetText());
                }
                    break;
                
                case 4:
                    _currentExampleText.Opacity = .01f;
                    _currentExampleText.Width = 800;
                    _currentExampleText.TextAlignment = TextAlignment.Center;
                    _currentExampleText.Location = new Point(0, ExampleYSpacing);
                    _currentExampleText.ZIndex = ContentZIndex;

                    _currentExampleWordText.Opacity = .01f;
                    _currentExampleWordText.Width = 800;
                    _currentExampleWordText.TextAlignment = TextAlignment.Center;
                    _currentExampleWordText.FontSize = 42;
                    // Places the word one spacing below the sentence's bottom edge; e.g. a
                    // sentence at y 25 with height 60 puts the word at y 110.
                    _currentExampleWordText.Location = _currentExampleText.Location + new Point(0, ExampleYSpacing + _currentExampleText.Height);
                    _currentExampleWordText.ZIndex = ContentZIndex;
                    break;

                case 5:
                    StateManager.WaitFor(_currentExampleText.FadeIn(500));
                    StateManager.WaitFor(AudioManager.Play(_currentExampleAudio));
                    break;

                case 6:
                    // Pause between the sentence audio and the reveal of the word.
                    StateManager.WaitFor(Delay(ExampleFadeDelay));
                    break;

                case 7:
                    StateManager.WaitFor(_currentExampleWordText.FadeIn(500));
                    StateManager.WaitFor(AudioManager.Play(_balloons[CurrentExample.WordIndex].WordAudio));
                    break;

                case 8:
                    StateManager.WaitFor(_currentExampleText.FadeOut(500));
                    StateManager.WaitFor(_currentExampleWordText.FadeOut(500));
                    break;

                case 9:
                    // Advancing before case 10 lets it test whether another double-missed example
                    // remains.
                    _exampleIndex += 1;
                    _currentExampleText.Dispose();
                    _currentExampleWordText.Dispose();
                    break;

                case 10:
                    // Null means every pass is done.
                    if(CurrentExample == null)
                    {
                        StateManager.GoToState(EndStateNum);
                        return;
                    }
                    StateManager.GoToInteraction(GameInstructionStateNum);
                        break;

                default:
                    StateManager.RepeatInteraction();
                    break; 

            }
        }

        /// <summary>
        /// Stops and fades the balloons and plays the success clip only when no example was missed
        /// twice. It then scores the activity and enables the nav bar's LetsGo button.
        /// </summary>
        [StateAttribute(EndStateNum)]
        public void EndState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    _youDidIt = InitializeAudio("instruct14", AudioType.Instruction);
                    _clickLetsGo = InitializeAudio("letsgo", AudioType.Instruction);
                }
                    break;

                case 1:
                {
                    _balloons.ForEach(balloon => balloon.StopWanderingInPlace());
                }
                    break;
                
                case 2:
                {
                    _balloons.ForEach(delegate(Balloon balloon)
                        {
                            StateManager.WaitFor(balloon.FadeOut(500));
                        });
                }
                    break;

                case 3:
                {
                    if (NumDoubleReview == 0)
                    {
                        StateManager.WaitFor(AudioManager.Play(_youDidIt));
                    }
                }
                    break;

                case 4:
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_clickLetsGo));
                        // Scoring runs after every pass has finished, when the Correct flags are
                        // final.
                        ScoreActivity();
                    }
                    break;

                case 5:
                    {
                        EnableUserInput(15000, false);
                        NavBar.EnableButton(NavBarButton.LetsGo, false);
                        NavBar.LegacyShow(false, false);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break; 
            }
        }
#endregion

        #region State Helper Methods
        /// <summary>
        /// Each balloon can be heard once, because it is disabled on press. User input is blocked
        /// while the word and definition play and restored when they stop, and the definition text
        /// is disposed once its fade-out completes.
        /// </summary>
        private void PlayBalloonDefinitionOnPress(Object sender, PressEventArgs args)
        {
            var balloon = sender as Balloon;
            if (balloon == null) return;
            balloon.Disable();
            var audioSequence = new AudioSequence(balloon.WordAudio, balloon.DefinitionAudio);
            var definitionText = InitializeText(balloon.Definition);
            // Nearly transparent so that the FadeIn on Started brings it in.
            definitionText.Opacity = .01;
            definitionText.Location = new Point(100, ExampleYSpacing);
            definitionText.Width = 600;
            definitionText.ZIndex = ContentZIndex;
            // Single-line definitions are centered; wrapped ones keep the default alignment.
            if(!definitionText.IsWrapped)
            {
                definitionText.TextAlignment = TextAlignment.Center;
            }
            
            audioSequence.Started += delegate
                {
                    DisableUserInput(true);
                    definitionText.FadeIn(500);
                };
            audioSequence.Stopped += delegate
                {
                    EnableUserInput(15000, false);
                    definitionText.FadeOut(500);
                    definitionText.FadeCompleted += (s1, e1) => definitionText.Dispose();
                };
            AudioManager.Play(audioSequence);
        }

        /// <summary>
        /// Blocks further input so only one answer is taken, then leaves ShowExampleState wherever
        /// it is in its sequence.
        /// </summary>
        private void BalloonPressedAsAnswer(Object sender, PressEventArgs args)
        {
            DisableUserInput(true);
            StateManager.GoToState(WordPickedStateNum);
        }

        /// <summary>
        /// Loads each example audio once and returns the cached instance afterwards.
        /// </summary>
        public IAudio GetOrInitializeExampleAudio(string exampleAudioName)
        {
            if(!_exampleAudios.ContainsKey(exampleAudioName))
            {
                _exampleAudios.Add(exampleAudioName, InitializeAudio(exampleAudioName, AudioType.Instruction));
            }
            return _exampleAudios[exampleAudioName];
        }

        /// <summary>
        /// Fires when every balloon sprite has less than 20 pixels left on screen: with height 200,
        /// ScreenY -190 gives -190 + 200 - 20 = -10, which is below 0. It then plays the incorrect
        /// sound, disables the balloons and unregisters itself, so it fires at most once per
        /// registration.
        /// </summary>
        public void PlayIncorrectAudioIfAllWordsAreOffscreen()
        {
            if (_balloons.All(balloon => balloon.BalloonSprite.ScreenY + balloon.BalloonSprite.Height - 20 <  0))
            {
                AudioManager.Play(_incorrectSfx);
                _balloons.ForEach(balloon => balloon.Disable());
                StateManager.UnRegisterAction(PlayIncorrectAudioIfAllWordsAreOffscreen);
            }
        }
        #endregion

        #region Helper Methods


        /// <summary>
        /// Indices are 0-based here and 1-based in asset names: word 0, example 1 gives
        /// vocab1_example2.
        /// </summary>
        private static string ExampleAudioName(int wordIndex, int exampleIndex)
        {
            return "vocab" + (wordIndex + 1) + "_example" + (exampleIndex + 1);
        }

        private static string WordAudioName(int wordIndex)
        {
            return "vocab" + (wordIndex + 1) + "_word";
        }

        private static string DefinitionAudioName(int wordIndex)
        {
            return "vocab" + (wordIndex + 1) + "_definition";
        }

        /// <summary>
        /// A skill counts as mastered when at least two of its word's examples were answered
        /// correctly in the regular pass; review picks never set Correct, so they do not count.
        /// Only words 0 and 1 are scored.
        /// </summary>
        private void ScoreActivity()
        {
            #region Regular Pass
            for (var wordIndex = 0; wordIndex < _data.Words.Count; wordIndex++)
            {
                if(wordIndex >= 2) continue;
                // The copy gives the lambda its own variable instead of the shared loop counter.
                var loopIndex = wordIndex;
                var word = _data.Words[wordIndex];
                var wordExamples = _examples.Where(example => example.WordIndex == loopIndex);
                _scoringData[word.WordSkillName] = wordExamples.Count(example => example.Correct) >= 2;
            }
            #endregion
            SetMasteryScoresData(_scoringData);
        }

        private static string GetBalloonHighlightName(BalloonColor color)
        {
            return GetBalloonName(color) + "Hi";  
        }

        /// <summary>
        /// Enum.GetName yields null for a value outside BalloonColor. In that case null is
        /// returned, and the Hi and Pop helpers return only their suffix.
        /// </summary>
        private static string GetBalloonName(BalloonColor color)
        {
            var colorName = Enum.GetName(typeof (BalloonColor), color);
            return colorName == null ? null : String.Format("{0}Balloon", colorName.ToLower());
        }

        private static string GetBalloonPopName(BalloonColor color)
        {
            return GetBalloonName(color) + "Pop";
        }
        #endregion

        #region Overrides

        public override void TimedOut(int timedOutTimes)
        {
            
        }

        /// <summary>
        /// Tolerates a null balloon list, as when the activity is disposed before
        /// HearDefinitionState has built it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_balloons != null)
            {
                for (var i = 0; i < _balloons.Count; i++)
                {
                    if (_balloons[i] != null)
                    {
                        _balloons[i].Dispose();
                        _balloons[i] = null;
                    }
                }
                _balloons = null;
            }
            base.Dispose(disposing);
        }
   
        #endregion
    }
}
