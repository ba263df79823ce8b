/*
 * Runs a Spanish syllable version of the AlphabetBlackout activity by inheriting its game flow and
 * overriding its data source, audio, tile graphics and a few state steps. Construction queues the
 * AlphabetBlackout media set. Init loads the dataset from SilabasPracticaDataProvider, and the
 * other overrides then draw on the resulting targets and distractors. States 2 and 5 take over
 * specific interactions and pass the rest to the base handlers. The blackout state ends by jumping
 * to state 7, which records mastery for each syllable before completing.
 */
using System.Collections.Generic;
using Imagine.Activities.AlphabetBlackout;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Enum;

namespace Imagine.Activities.SilabasPractica
{
    [ProductFeature(Product.Everest)]
    [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.All)]
    public class SilabasPractica : AlphabetBlackout.AlphabetBlackout
    {
        public SilabasPractica(ActivityDependencies dependencies) : base(dependencies)
        {
            // Holds the state machine until the AlphabetBlackout media set has been added, so
            // those assets can be used by the inherited game flow.
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("AlphabetBlackout"));
        }

        protected override void Init()
        {
            // Replaces the base dataset with one parsed from this activity's dynamic data.
            _datasetData = new SilabasPracticaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            MaxNumLettersOnScreen = 4;
            // The starting show time sits between the minimum and maximum set next, 2600 and 5300.
            _showTargetTime = 3300;
            MinShowTargetTime = 2600;
            MaxShowTargetTime = 5300;
            IsSpanishActivity = true;
        }

        protected override void InitializeIntroAudios()
        {
            _introVideo = InitializeVideo("intro");

            _instructHowFast = InitializeAudio("instructIntro", AudioType.Instruction);
            _instructClickLetter = InitializeAudio("instructClickLetter", AudioType.Instruction);

            _correctSfx = InitializeAudio("correctSfx", AudioType.SoundEffect);
            _incorrectSfx = InitializeAudio("incorrectSfx", AudioType.SoundEffect);
            _instructClick = InitializeAudio("instructClick", AudioType.Instruction);
        }

        /// <summary>
        /// Left empty, so no title audio plays for this activity.
        /// </summary>
        protected override void PlayTitleAudio()
        {
        }

        /// <summary>
        /// Left empty, so no booster bits are added.
        /// </summary>
        protected override void AddBoosterBit(BoosterBitColor color)
        {
        }

        protected override void SetUpSkillShuffler()
        {
            // Datasets below 7 build the shuffler with 2 and 3, and higher ones with 4 and 4;
            // dataset 6 takes the first branch and dataset 7 the second.
            if (DataSet < 7)
                _skillShuffler = new SkillShuffler(RandomFactory, _targets, 2, 3);
            else
                _skillShuffler = new SkillShuffler(RandomFactory, _targets, 4, 4);
        }

        protected override AudioSequence GetTargetAudio(string target, bool firstTimeThrough = false)
        {
            // On the first pass the click instruction plays before the syllable. For target "ma"
            // the sequence is instructClick then ma_audio, and later passes play only ma_audio.
            return InitializeAudioSequence(firstTimeThrough ?
                    new IAudio[] { _instructClick, InitializeAudio(target + "_audio", AudioType.Letter) } :
                    new[] { InitializeAudio(target + "_audio", AudioType.Letter) });
        }
        protected override Dictionary<string, string> GetAlphabetDatasetGraphics()
        {
            var graphics = new Dictionary<string, string>(MaxNumLettersOnScreen);
            // Only the lists of targets and distractors are read, not the dictionary keys. The
            // ContainsKey check stops a syllable listed twice from throwing on Add. For lists [ma,
            // pa] and [pa, ta] the result maps ma, pa and ta to tile_ma, tile_pa and tile_ta.
            foreach (var trgt in _targetAndDistractors)
            {
                foreach (var graph in trgt.Value)
                {
                    if (!graphics.ContainsKey(graph))
                        graphics.Add(graph, "tile_" + graph);
                }
            }
            return graphics;
        }

        protected override void InitializeTargetLetterAudios()
        {
            _instructLetter = InitializeAudio(_nextTarget + "_audio", AudioType.Letter);
        }

        [State(2)]
        public void NextLetter()
        {
            // Only interactions 3 and 4 differ from the base; every other interaction runs the
            // base State2.
            switch (StateManager.Interaction)
            {
                case 3:
                    StateManager.WaitFor(Delay(200));

                    _gameBoard.EnableTargetsAndDistractors();
                    break;

                case 4:
                    AudioManager.Play(_instructLetter);
                    _lastInstruction = new AudioSequence(_instructLetter);
                    AudioManager.SetLastInstruction(_lastInstruction);

                    EnableUserInput(15000);
                    break;
                default:
                    State2();
                    break;
            }
        }

        [State(5)]
        public void Blackout()
        {
            switch (StateManager.Interaction)
            {
                // Interactions 0 to 4 run the ending in order: load media, show the end video,
                // speak the blackout instruction, highlight and then unhighlight the clock, and
                // jump to state 7. Later interactions fall through to the base State5.
                case 0:
                    // Stop Clock if it is running
                    if (_clock.IsRunning)
                        _clock.Stop();

                    _instructBlackout = InitializeAudio("instructBlackout",
                        AudioType.Instruction);
                    _titleScreen = InitializeGraphic("bg_titleScreen");
                    _endBlackout = InitializeVideo("endBlackout");
                    break;

                case 1:
                    _titleScreen.Location = new Point(0, 0);
                    _endBlackout.Location = new Point(0, 0);
                    _endBlackout.Play();
                    StateManager.WaitFor(Delay(800));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instructBlackout));
                    break;

                case 3:
                    _clock.Highlight();

                    StateManager.WaitFor(Delay(700));
                    break;

                case 4:
                    _endBlackout.Dispose();
                    _clock.Unhighlight();

                    // Control moves to state 7 instead of continuing in this state.
                    StateManager.GoToState(7);
                    break;

                default:
                    State5();
                    break;
            }
        }

        [State(7)]
        public void EspanolActivityComplete()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instructLetsGo = InitializeAudio("instructLetsGo", AudioType.Letter);

                    var progressItems = new Dictionary<string, bool>();
                    // Every target gets an entry, true when the shuffler reports it mastered and
                    // false otherwise. A target listed twice in _targets would throw on the second
                    // Add. Target ma yields the key esp_phonics_syllablerec_ma.
                    foreach (var target in _targets)
                    {
                        if (_skillShuffler.GetMasteredSkills().Contains(target))
                            progressItems.Add("esp_phonics_syllablerec_" + target, true);
                        else
                            progressItems.Add("esp_phonics_syllablerec_" + target, false);
                    }

                    SetMasteryScoresData(progressItems);
                    break;
                default:
                    // Interactions after 0 finish the activity.
                    ActivityComplete();
                    break;
            }
        }
    }
}
