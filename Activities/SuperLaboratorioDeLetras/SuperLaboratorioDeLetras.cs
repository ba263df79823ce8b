/*
 * Runs a Spanish letter-sound round on top of BuildAMonster, with SetUpData loading the dataset
 * through SuperLaboratorioDeLetrasDataProvider and each state hook choosing the Spanish clips for
 * its step. firstTry is set when State2 audio is prepared and cleared when State3/4 audio is
 * prepared after a wrong click. State5 audio setup reads it to decide whether the round counts as
 * correct. Per-letter counts are turned into [correct, total] pairs for SetPercentageScoresData on
 * later play-throughs. SetUpData must run before any State5 or State8 audio setup, because it
 * creates the scoring dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities;
using Imagine.Activities.BuildAMonster;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.SuperLaboratorioDeLetras
{
    [ActivitySequenceName("SúperLaboratorioDeLetras"), ProductFeature(Product.Imagine), ActivityVisibility(ReleaseLevel.Staging, ReleaseVisibility.Limited)]
    public class SuperLaboratorioDeLetras : BuildAMonster.BuildAMonster
    {
        /// <summary>
        /// Letter names are voiced with clips named prefix + letter + suffix, so the letter "m"
        /// gives "LS_m_sound_esp".
        /// </summary>
        private const string AudioPrefix = "LS_";
        private const string AudioSuffix = "_sound_esp";

        #region Private/Protected Fields

        private SuperLaboratorioDeLetrasDatasetData _datasetData;
        /// <summary>
        /// True from State2 audio setup until a wrong answer triggers State3/4 audio setup; State5
        /// audio setup reads it to count a first-try success.
        /// </summary>
        private bool firstTry;
        private IAudio _placeBodyPart;

        #region Scoring
        /// <summary>
        /// All keyed "&lt;letter&gt;_lettersound": _scoring holds {first-try correct, total} pairs,
        /// _totalsForScoring counts every round that reached State5, and _numForScoring counts only
        /// first-try wins.
        /// </summary>
        Dictionary<string, Int16[]> _scoring;
        Dictionary<string, Int16> _totalsForScoring;
        Dictionary<string, Int16> _numForScoring;
        #endregion
        #endregion

        #region Constructor

        public SuperLaboratorioDeLetras(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // The state manager waits until media from the "BuildAMonster" media set has been
            // added before moving on.
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("BuildAMonster"));
        }
        #endregion
        #region Overrides of BuildAMonster

        /// <summary>
        /// Wrong-answer step: 0 prepares the incorrect audio and blocks input, 1 plays the
        /// incorrect clip plus the clicked letter's sound, 2 flashes the correct button while ESL_7
        /// plays, 3 re-enables input, and later interactions repeat.
        /// </summary>
        public override void State4()
        {
            // Determine the correct Letter button, the one that matches the game data
            IText correctLetter = null;
            // The loop does not stop at a match, so if several buttons carry the correct letter,
            // the last one is flashed.
            foreach (IText button in _letterHolders)
            {
                if ((string)button.Vars["Letter"] == _data.CorrectLetter)
                {
                    correctLetter = button;
                }
            }

            switch (StateManager.Interaction)
            {
                case 0:
                    InitializeState3And4Audios();
                    UserInput.Disable();
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
                    break;

                case 2:
                    correctLetter.StartFlashing();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));
                    break;

                case 3:
                    UserInput.Enable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Only interactions 4 and 5 are replaced: the letter prompt plays, and then input is
        /// enabled with 15000 passed as the argument. Every other interaction goes to the base
        /// State2.
        /// </summary>
        public override void State2()
        {
            switch (StateManager.Interaction)
            {
                case 4:
                    WaitForAudio(_instruct5);
                    break;

                case 5:
                    EnableUserInput(15000);
                    break;

                default:
                    base.State2();
                    break;
            }
        }
        #endregion

        #region Overrides of BuildAMonster

        protected override void InitializeState1Audios()
        {
            _instruct1 = InitializeAudio("ESL_1_esp");
            _instruct2 = InitializeAudio("ESL_2_esp");
            _instruct3 = InitializeAudio("ESL_3_esp");
            _instruct4 = InitializeAudio("ESL_4_esp");
            _placeBodyPart = InitializeAudio("ESL_6_esp");
        }

        /// <summary>
        /// The digraph test is case-sensitive but the "h" test lowercases. "ch" gets SLDL_5 plus
        /// the first letter audio, "H" or "h" gets TDLS_12 alone, and "CH" or "b" gets ESL_5 plus
        /// the first letter audio. The non-"h" branches read _lettersAudio[0], so GetAudios must
        /// return at least one name.
        /// </summary>
        protected override void InitializeState2Audios()
        {
            firstTry = true;
            // create the game letters
            _lettersAudio = new List<IAudio>();
            var audios = _data.GetAudios();
            foreach (string audio in audios)
            {
                _lettersAudio.Add(InitializeAudio(audio, audioType: AudioType.Voiceover));
            }

            // Determine which letter id needs to be clicked
            if (_data.CorrectLetter == "rr" || _data.CorrectLetter == "ch" || _data.CorrectLetter == "ll")
            {
                _instruct5 = InitializeAudioSequence(InitializeAudio("SLDL_5_esp"), _lettersAudio[0]);
            }
            else if (_data.CorrectLetter.ToLower() == "h")
            {
                _instruct5 = InitializeAudioSequence(InitializeAudio("TDLS_12_esp"));
            }
            else
            {
                _instruct5 = InitializeAudioSequence(InitializeAudio("ESL_5_esp"),
                                                     _lettersAudio[0]);
            }
            _instruct7 = InitializeAudio("ESL_7_esp");
        }

        /// <summary>
        /// Clearing firstTry here means this letter adds only to its total, not its correct count,
        /// when State5 audio is prepared.
        /// </summary>
        protected override void InitializeState3And4Audios()
        {
            firstTry = false;
            _instruct6 = InitializeAudioSequence(InitializeAudio("SLDL_incorrect_esp"),
                                                 InitializeAudio(AudioPrefix + _clickedLetter + AudioSuffix,
                                                                 audioType: AudioType.Voiceover));
        }

        protected override void InitializeState5Audios()
        {
            _instruct8 = InitializeAudio("ESL_8_esp");
            _letter = InitializeAudio(AudioPrefix + _data.CorrectLetter + AudioSuffix, audioType: AudioType.Voiceover);

            // If _gameType is neither Monster nor Robot, the error is logged and prefix stays
            // empty, so the clip name is just the part plus "_esp".
            string prefix = "";
            switch (_gameType)
            {
                case GameType.Monster:
                    prefix = "ESL_monster_";
                    break;

                case GameType.Robot:
                    prefix = "ESL_robot_";
                    break;

                default:
                    LoggingManager.Error(string.Format("Unsupported GameType: {0} ", _gameType));
                    break;
            }

            // Indexed by _timeThrough - 1, so _timeThrough must be at least 1 and within
            // Instruct9Parts. For a Monster game with _timeThrough 2 and Instruct9Parts[1] "Arm",
            // the clip is "ESL_monster_arm_esp".
            _instruct13 = InitializeAudio(prefix + _data.Instruct9Parts[_timeThrough - 1].ToLower() + "_esp");
            if (firstTry)
            {
                _congrats = InitializeAudioSequence(InitializeAudio("SLDL_correct_esp"),
                                                             _instruct13);
                // Keys are created at zero before ++, because the dictionary indexer throws
                // KeyNotFoundException when reading a missing key. A letter won first time and
                // missed in a later round ends at 1 correct out of 2.
                if (!_numForScoring.ContainsKey(_data.CorrectLetter + "_lettersound"))
                {
                    _numForScoring[_data.CorrectLetter + "_lettersound"] = 0;
                }
                if (!_totalsForScoring.ContainsKey(_data.CorrectLetter + "_lettersound"))
                {
                    _totalsForScoring[_data.CorrectLetter + "_lettersound"] = 0;
                }
                _numForScoring[_data.CorrectLetter + "_lettersound"]++;
                _totalsForScoring[_data.CorrectLetter + "_lettersound"]++;
            }
            else
            {
                // After a wrong click, only the success part plays and only the total grows.
                _congrats = InitializeAudioSequence(_instruct13);
                if (!_totalsForScoring.ContainsKey(_data.CorrectLetter + "_lettersound"))
                {
                    _totalsForScoring[_data.CorrectLetter + "_lettersound"] = 0;
                }
                _totalsForScoring[_data.CorrectLetter + "_lettersound"]++;
            }
        }

        /// <summary>
        /// The first play-through closes with ESL_7 and flashes NextDown. Later ones close with
        /// ESL_9, flash NextRight, and also collect and submit the scores.
        /// </summary>
        protected override void InitializeState8Audios()
        {
            IAudio instruct10, instruct10B;
            if (_playThrough < 1)
            {
                instruct10 = InitializeAudio("ESL_7_esp");
                _instruct11 = InitializeAudioSequence(instruct10);
                _instruct11.Started += FlashPlayAgain;
                _instruct11.Stopped += StopFlashingPlayAgain;
                NavBar.EnableButton(NavBarButton.NextDown, false);
            }
            else
            {
                instruct10B = InitializeAudio("ESL_9_esp");
                _instruct11 = InitializeAudioSequence(instruct10B);
                _instruct11.Started += FlashLetsGo;
                _instruct11.Stopped += StopFlashingLetsGo;
                NavBar.EnableButton(NavBarButton.NextRight, false);

                // A letter never won on the first try gets 0 filled in, so "ch_lettersound" with
                // total 3 becomes {0, 3}. Existing _scoring entries are overwritten, not added to.
                foreach (var score in _totalsForScoring)
                {
                    // Initialize _num to zero if there are no correct answers.
                    if (!_numForScoring.ContainsKey(score.Key))
                    {
                        _numForScoring[score.Key] = 0;
                    }
                    _scoring[score.Key] = new[] { _numForScoring[score.Key], score.Value };
                }
                SetPercentageScoresData(_scoring);
            }
        }

        /// <summary>
        /// The first play-through waits on the intro clip; later ones skip it and move _data to the
        /// next assessment instead.
        /// </summary>
        protected override void PlayIntro()
        {
            // Deal with interaction one, the intro
            if (_playThrough < 1)
            {
                StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
            }
            else
            {
                _data = BuildAMonsterData.NextAssessment();
            }
        }

        protected override void PlaceBodyPartAudio()
        {
            // This is not passed to StateManager.WaitFor, so the state machine does not wait for
            // the clip to finish.
            AudioManager.PlayInstruction(_placeBodyPart);
        }

        /// <summary>
        /// These four handlers are attached to _instruct11's Started and Stopped events in
        /// InitializeState8Audios, so the matching NavBar button flashes only while that audio
        /// plays.
        /// </summary>
        private void StopFlashingPlayAgain(object sender, AudioSequenceEventArgs e)
        {
            NavBar.StopFlashing(NavBarButton.NextDown);
        }

        private void FlashPlayAgain(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
        {
            NavBar.StartFlashing(NavBarButton.NextDown);
        }

        private void StopFlashingLetsGo(object sender, AudioSequenceEventArgs e)
        {
            NavBar.StopFlashing(NavBarButton.NextRight);
        }

        private void FlashLetsGo(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
        {
            NavBar.StartFlashing(NavBarButton.NextRight);
        }

        /// <summary>
        /// Left empty, so this activity does nothing for the final-letter and background-top steps.
        /// </summary>
        protected override void DisposeFinalLetter()
        {

        }

        protected override void PlaceFinalLetter()
        {

        }

        protected override void InitializeMonsterBackgroundTop()
        {

        }

        protected override void PlaceMonsterBackgroundTop()
        {

        }

        /// <summary>
        /// Fresh dictionaries mean scoring starts empty each time data is set up. The dataset
        /// chosen by DataSet is then read into typed objects and handed to
        /// BuildAMonsterData.SetUpLetters to produce _data.
        /// </summary>
        protected override void SetUpData()
        {

            // **** SCORING *****
            _scoring = new Dictionary<string, Int16[]>();
            _totalsForScoring = new Dictionary<string, Int16>();
            _numForScoring = new Dictionary<string, Int16>();
            // **** end SCORING *****

            _datasetData = new SuperLaboratorioDeLetrasDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _data = BuildAMonsterData.SetUpLetters(_datasetData);
        }

        /// <summary>
        /// Moves _data on to the next assessment between rounds.
        /// </summary>
        protected override void SetUpNextLetters()
        {
            _data = BuildAMonsterData.NextAssessment();
        }
        #endregion
    }

    /// <summary>
    /// Turns the generic dictionaries that IDynamicDataProvider returns for a dataset into the
    /// typed dataset, assessment and letter objects.
    /// </summary>
    public class SuperLaboratorioDeLetrasDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SuperLaboratorioDeLetrasDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Loads the JSON into the provider first, so GetDatasetData can read datasets from it.
        /// </summary>
        public SuperLaboratorioDeLetrasDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Reads DatasetNum and Assessment, then NumTimesAssessed, Target and Distractors per
        /// assessment, and Letter and Audio per letter. Any missing key makes the indexer throw
        /// KeyNotFoundException, and the data's order is kept.
        /// </summary>
        public SuperLaboratorioDeLetrasDatasetData GetDatasetData(int dataset)
        {
            Dictionary<string, object> thisDataSet = _dynamicDataProvider.GetDatasetJson(dataset);
            var superLabDatasetData = new SuperLaboratorioDeLetrasDatasetData()
            {
                DatasetNum = Convert.ToInt32(thisDataSet["DatasetNum"]),
                Assessment = new List<SuperLaboratorioDeLetrasAssessmentData>()
            };

            var assessment = _dynamicDataProvider.ToArrayOfDictionaries(thisDataSet["Assessment"]).ToList();

            foreach (var aData in assessment)
            {
                var thisAssessmentData = new SuperLaboratorioDeLetrasAssessmentData
                {
                    NumTimesAssessed = Convert.ToInt32(aData["NumTimesAssessed"]),
                    Target = new List<SuperLaboratorioDeLetrasLetterData>(),
                    Distractors = new List<SuperLaboratorioDeLetrasLetterData>()
                };

                var targets = _dynamicDataProvider.ToArrayOfDictionaries(aData["Target"]).ToList();
                foreach (var tData in targets)
                {
                    var thisTargetData = new SuperLaboratorioDeLetrasLetterData
                    {
                        Letter = (string)tData["Letter"],
                        Audio = (string)tData["Audio"]
                    };
                    thisAssessmentData.Target.Add(thisTargetData);
                }

                var distractors = _dynamicDataProvider.ToArrayOfDictionaries(aData["Distractors"]).ToList();
                foreach (var dData in distractors)
                {
                    var thisTargetData = new SuperLaboratorioDeLetrasLetterData
                    {
                        Letter = (string)dData["Letter"],
                        Audio = (string)dData["Audio"]
                    };
                    thisAssessmentData.Distractors.Add(thisTargetData);
                }
                superLabDatasetData.Assessment.Add(thisAssessmentData);
            }
            return superLabDatasetData;
        }
    }
}
