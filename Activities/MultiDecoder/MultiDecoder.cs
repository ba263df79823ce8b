/*
 * Runs a MegaMazels-based activity in which the player picks one of four word choices.
 * InitializeData pulls words, robot names and a skill name from MultiDecoderDataProvider. The
 * constructor sets the base class's tuning fields, audio names and a spark effect for correct
 * answers. The state overrides reroute the incorrect-answer and review flows through StateManager
 * state numbers. Each answered question is recorded in a single ActivityPercentageData entry keyed
 * by the skill name, which SaveActivityData hands to SetPercentageScoresData.
 */
using Imagine.Activities.MegaMazels;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Sprites.DrawingElements;
using System;
using System.Collections.Generic;

namespace Imagine.Activities.MultiDecoder
{
    [ProductFeature(Product.AllProduct)]
    [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.Public)]
    public partial class MultiDecoder : MegaMazels.MegaMazels
    {
        /// <summary>
        /// Holds one entry, keyed by _skillName. NumPossible is the number of words in the data
        /// set, and NumCorrect counts first-try correct answers.
        /// </summary>
        private readonly Dictionary<string, ActivityPercentageData> _percentageData;
        private string _skillName;

        /// <summary>
        /// Loads the words, robot names and skill name for the current data set
        /// </summary>
        protected override void InitializeData()
        {
            var dp = new MultiDecoderDataProvider(DynamicDataProvider);
            _data = dp.GetWordsForDataSet(DataSet);
            _mazelNames = dp.RobotNames;
            _skillName = dp.SkillName;
        }

        public MultiDecoder(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory)
            : base(dependencies, progressDotsFactory)
        {
            // Four choices match each word's target plus its three distractors.
            _numMazelOptions = 4;

            _percentageData = new Dictionary<string, ActivityPercentageData>();
            _percentageData.Add(_skillName, new ActivityPercentageData
            {
                NumCorrect = 0,
                NumPossible = System.Convert.ToInt16(_data.Length)
            });

            _playIntroInstruction = false;
            _highlightSllyablesAtBeginning = false;
            _activityUsesTutorial = false;
            _activityUsesTranslation = false;
            _highlightSllyablesOnIncorrect = true;
            
            // State 33 is the State33_IncorrectHighlightSyllable override below, which
            // State6_1stIncorrect also jumps to.
            _highlightSllyableState = 33;
            _highlightSllyableInteraction= 2;

            _highlightSllyableTime = 1500;

            _choicePixelBuffer = 130;
            _choiceYPixelStart = 35;

            _letsGoAudioName = "letsGo";
            _generalInstructAudioName = "instruct2";
            _correctAnswerAudioName = "instruct3";
            _readWordAudioName = "instruct1";

            _correctSparks = InitializeParticleSystem("RobotSparks", null);
            _correctSparks.ZIndex = 150;
            _correctSparks.Location = _sparksPoint;
            _correctSparks.Visible = true;
        }
        IGraphic[] _xOutGraphicArray;
        IGraphic _xOutGraphic;
        private readonly IParticleSystem _correctSparks;
        private Point _sparksPoint = new Point(494, 310);
        /// <summary>
        /// The step taken is picked by StateManager.Interaction. After counting the miss, the
        /// chosen mazel is grayed, hidden and moved back to its start point. Next come the
        /// incorrect sound with Instruct4, then Instruct6, then a jump to state 33.
        /// </summary>
        public override void State6_1stIncorrect() 
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _overallIncorrectCount++;
                    break;
                case 1:
                    _selectedMazel.DisableAndGray();
                    hideMazel();
                    StateManager.WaitFor(_selectedMazel.MoveTo(_selectedMazel.StartLocation, 250));
                    break;
                case 2:
                    var sfx = InitializeAudio("incorrect_sfx", AudioType.Sfx);
                    var dialog = InitializeAudio("Instruct4", AudioType.Dialog);
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(sfx, dialog), false));
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(InitializeAudio("Instruct6"), false));
                    break;
                case 4:
                    StateManager.GoToState(33);
                    break;
                case 5:// Clean up
                    _target.Unhighlight();
                    AudioManager.SetLastInstruction(_generalInstructAudio);
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Clears the target highlight, then hands over to state 32. On the next pass it goes to
        /// state 32 again while _syllableIndex is still below the syllable count, and removes all
        /// text highlighting. Finally it reopens input with a 15000 ms value.
        /// </summary>
        public override void State33_IncorrectHighlightSyllable()
        {
            switch (StateManager.Interaction)
            {
                case 0:// Clean up
                    _target.Unhighlight();
                    AudioManager.SetLastInstruction(_generalInstructAudio);
                    break;
                case 1:
                    StateManager.GoToState(32);
                    break;
                case 2:
                    if (_syllableIndex < _syllables.Length)
                    {
                        StateManager.GoToState(32);
                    }
                    _word.UnHighlightAllText();
                    break;
                case 3:// Begin User Input
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        /// <summary>
        /// Skips review and goes straight on to state 13.
        /// </summary>
        public override void State8_ReviewWords()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.GoToState(13);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        
        protected override void SaveActivityData()
        {
            SetPercentageScoresData(_percentageData);
        }
        
        /// <summary>
        /// A question counts as correct only when the first choice (index 0) is picked with no
        /// earlier misses. For example, getting it right on the second try gives Response 0 and
        /// AttemptNumber 2, with no NumCorrect increase. IndexOf returns -1 if the selected mazel
        /// is not among the choices, and Convert.ToInt16 throws OverflowException for values
        /// outside the short range.
        /// </summary>
        protected override void ScoreQuestionPercentage()
        {
            ActivityPercentageData skillPercentage = _percentageData[_skillName];
            int guessedIndex = _mazelChoices.IndexOf(_selectedMazel);
            if (guessedIndex == 0 && _incorrectCount == 0)
                skillPercentage.NumCorrect += 1;
            var question = new ActivityQuestionInfo
            {
                Response = System.Convert.ToInt16(guessedIndex),
                AttemptNumber = System.Convert.ToInt16(_incorrectCount + 1),
                QuestionNumber = System.Convert.ToInt16(_wordCounter)
            };
            skillPercentage.Responses.Add(question);
        }


        protected override AudioSequence GetSecondAudioSequenceIncorrect()
        {
            IAudio incorrectAudio = InitializeAudio("incorrect_sfx", audioType: AudioType.Sfx);
            return InitializeAudioSequence(incorrectAudio, _instruct7);
        }
        protected override AudioSequence GetCorrectAudioSequence()
        {
            IAudio correctAudio = InitializeAudio("correct_sfx", audioType: AudioType.Sfx);
            // Plays the correct sound, then _instruct5, then the audio of choice 0, the same
            // choice that scoring treats as correct.
            return InitializeAudioSequence(correctAudio, _instruct5, _mazelChoices[0].Audio);
        }

        protected override void CorrectEffect()
        {
            _correctSparks.Play();
        }
        /// <summary>
        /// With no argument, hides the currently selected mazel. Only its normal button image and
        /// shadow are hidden.
        /// </summary>
        protected override void hideMazel(Mazel mazel = null)
        {
            Mazel theMazel = mazel;
            if (mazel == null)
            {
                theMazel = _selectedMazel;
            }
            theMazel.ButtonNormal.Visible = false;
            theMazel.Shadow.Visible = false;
        }
    }
}
