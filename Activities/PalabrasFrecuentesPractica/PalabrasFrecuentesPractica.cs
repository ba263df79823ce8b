/*
 * Runs a Spanish frequent-words variant of the Blaster activity: the base class drives numbered
 * states, and each state method here handles a few interaction steps itself (splash screen,
 * vehicle and asteroid setup, end-of-game word lists) and hands every other step back to the base.
 * Targets come from the JSON-backed data provider at easy difficulty. Each falling word is drawn
 * at random from the current target and its distractors, skipping any of the last three picks.
 * Per-word counts of possible and correct asteroids build up during play and become percentage
 * scores at wrap-up, where mastered and unmastered words are read aloud and highlighted while
 * their audio plays.
 */
using Imagine.Activities.Blaster;
using QuaviTix;
using Imagine.Espanol.Espanol_Activity.PalabrasFrecuentesPractica;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using System.Collections.Generic;
using System.Linq;

namespace Imagine.Activities.PalabrasFrecuentesPractica
{
    [ActivityVisibility(ReleaseLevel.Released, ReleaseVisibility.Both)]
    [ProductFeature(Product.Spanish)]
    public class PalabrasFrecuentesPractica : Blaster.Blaster
    {
        /// <summary>
        /// DataSet numbers below this value load the English-speaker narration as AudioType.Label;
        /// from this value up, English speakers get the same default loading as everyone else.
        /// Example: DataSet 4 gives Label, DataSet 5 gives the default.
        /// </summary>
        private const int NoMoreEngDataset = 5;

        private IGraphic _splashScreen;
        private IAudio _splashScreenAudio;
        private IAudio _wait;
        private IAudio _wait2;

        /// <summary>
        /// Keyed by GetScoringString(word), not by the bare word, and counts how often each target
        /// was offered. _numAsteroidsCorrect uses the same keys, since UpdateNumPossible and
        /// CheckScoring add to both dictionaries together.
        /// </summary>
        private Dictionary<string, short> _numAsteroidsPossible;
        private Dictionary<string, short> _numAsteroidsCorrect;
        /// <summary>
        /// Filled only at wrap-up: each value is { correct, possible } for one scoring key.
        /// </summary>
        private Dictionary<string, short[]> _scoring;

        /// <summary>
        /// Rolling window of the last three words returned by
        /// GetCurrentTargetOrDistractorForTarget. It is not cleared when the target changes, so
        /// earlier targets' picks still count; see IsAlreadyThere.
        /// </summary>
        private List<string> _myRandomWords;
        private int timesChecked;

        private bool isEnd;

        public PalabrasFrecuentesPractica(ActivityDependencies dependencies, IDateTime dateTime)
            : base(dependencies, dateTime)
        {
            // Adds the shared Blaster media set and makes the state machine wait until it is
            // available.
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("Blaster"));
            _myRandomWords = new List<string>();
        }

        protected override void Init()
        {
            // Replaces the base data provider with the JSON-backed one before the easy word list
            // is loaded on the next line.
            _dataProvider = new PalabrasFrecuentesPracticaDataProvider(base.DynamicDataProvider);

            GetWordsForDifficultyLevel(WordDifficultyType.Easy);

            MaxTimeBeforeNextWord = 3000;

            // The scoring dictionaries start empty on each Init, before any UpdateNumPossible
            // call.
            _numAsteroidsCorrect = new Dictionary<string, short>();
            _numAsteroidsPossible = new Dictionary<string, short>();
            _scoring = new Dictionary<string, short[]>();
        }

        [State(1)]
        public void SpanishGameSetupState()
        {
            // Interaction numbers not handled here fall through to the base GameSetupState.
            switch (StateManager.Interaction)
            {
                case 0:
                    // InitializeInterface positions this graphic, so it has to exist before that
                    // override runs.
                    _splashScreen = InitializeGraphic(@"splashScreen");
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.Play(_splashScreenAudio, false));
                    break;
                case 5:
                    _splashScreen.Dispose();
                    _splashScreenAudio.Dispose();
                    // bool.Parse accepts only "true" or "false", in any letter case; any other
                    // configured value throws.
                    if (bool.Parse(GetActivitySpecific("SkipIntro", "false")))
                    {
                        // Skipping goes straight to state 5 and bypasses the intro (state 2) and
                        // review (state 4) steps.
                        SetUpSkippedIntro();
                        StateManager.GoToState(5);
                    }
                    else
                    {
                        StateManager.GoToState(2);
                    }
                    break;
                default:
                    base.GameSetupState();
                    break;
            }
        }


        [State(2)]
        new public void SpanishGameIntroState()
        {
            switch (StateManager.Interaction)
            {
                case 1:
                    PrepareVehicles();
                    break;
                default:
                    GameIntro();
                    break;
            }
        }

        [State(4)]
        public void SpanishReviewSightWords()
        {
            switch (StateManager.Interaction)
            {
                case 5:
                    // Clears the highlight from the word just introduced, then waits 1 s before
                    // the base takes the next step.
                    _targetWordTexts[_targetWordIntroIndex].Unhighlight();
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 9:
                    PrepareAsteroids();
                    break;
                default:
                    ReviewSightWords();
                    break;
            }
        }

        [State(6)]
        public void SpanishWrapUpState()
        {
            switch (StateManager.Interaction)
            {
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct10, false));
                    break;
                case 3:
                    _wordMasteryFrame.Location = SelectionFrameLocation;
                    _wordMasteryDivider.Location = new Point(14, 150);

                    _greenBackground.Location = new Point(18, 19);
                    _redBackground.Location = new Point(18, 163);

                    StateManager.WaitFor(AudioManager.Play(_instruct11, false));
                    break;
                case 5:
                    // Set before the mastered list is read out, so the audio start and stop
                    // handlers recolour each word as it is spoken.
                    isEnd = true;
                    foreach (IText text in _masteredTargetWords)
                    {
                        text.SetColor(Colors.White);
                        text.FontSize = 35;
                    }

                    if (_masteredTargetWords.Count > 0)
                    {
                        StateManager.WaitFor(AudioManager.Play(AudioSequenceFindAudioForWords(_instruct13, _masteredTargetWords, _masteredTargetWords1, _masteredTargetWords2), false));
                        // The last argument centres the first row on the green background:
                        // background Y plus half its height minus half the first word's height.
                        // For example, Y 19, height 130 and word height 40 give 19 + 65 − 20 = 64.
                        // The Count check keeps _masteredTargetWords[0] valid.
                        LayoutWords(_masteredTargetWords.Cast<ISprite>().ToList(), _masteredTargetWords1.Cast<ISprite>().ToList(), _masteredTargetWords2.Cast<ISprite>().ToList(),
                            _greenBackground.Location.Y + 10, _greenBackground.Y + _greenBackground.Height / 2 - _masteredTargetWords[0].Height / 2);
                    }
                    break;

                case 6:
                    foreach (IText text in _unmasteredTargetWords)
                    {
                        text.SetColor(Colors.White);
                        text.FontSize = 40;
                    }

                    if (_unmasteredTargetWords.Count > 0)
                    {
                        StateManager.WaitFor(AudioManager.Play(AudioSequenceFindAudioForWords(_instruct14, _unmasteredTargetWords, _unmasteredTargetWords1, _unmasteredTargetWords2), false));
                        // Same centring as the mastered list, measured on the red background and
                        // the first unmastered word.
                        LayoutWords(_unmasteredTargetWords.Cast<ISprite>().ToList(), _unmasteredTargetWords1.Cast<ISprite>().ToList(), _unmasteredTargetWords2.Cast<ISprite>().ToList(),
                            _redBackground.Location.Y + 10, _redBackground.Y + _redBackground.Height / 2 - _unmasteredTargetWords[0].Height / 2);
                    }
                    break;
                case 8:
                    // CheckScoring runs first so that targets never offered still get an entry (1
                    // possible, 0 correct). The loop then pairs each key's correct count with its
                    // possible count.
                    CheckScoring();
                    foreach (var val in _numAsteroidsPossible)
                    {
                        _scoring.Add(val.Key, new short[] { _numAsteroidsCorrect[val.Key], val.Value });
                    }
                    SetPercentageScoresData(_scoring);
                    break;
                default:
                    WrapUpState();
                    break;
            }

        }

        /// <summary>
        /// Starts with firstAudio, then adds a pause and the word's audio for each word in list1,
        /// list2 and list3 in turn, and ends with one closing pause. Example: lists of two, one and
        /// zero words give firstAudio, wait, w1, wait, w2, wait, w3, wait, which is eight entries.
        /// Each word's text must be a key in _targetAudios.
        /// </summary>
        private AudioSequence AudioSequenceFindAudioForWords(IAudio firstAudio, List<IText> list1, List<IText> list2, List<IText> list3)
        {
            AudioSequence audioSequence = new AudioSequence(firstAudio);
            foreach (IText word in list1)
            {
                IAudio wordAudio = _targetAudios[word.GetText()];
                audioSequence.Audios.Add(_wait2);
                audioSequence.Audios.Add(wordAudio);
            }
            foreach (IText word in list2)
            {
                IAudio wordAudio = _targetAudios[word.GetText()];
                audioSequence.Audios.Add(_wait2);
                audioSequence.Audios.Add(wordAudio);
            }
            foreach (IText word in list3)
            {
                IAudio wordAudio = _targetAudios[word.GetText()];
                audioSequence.Audios.Add(_wait2);
                audioSequence.Audios.Add(wordAudio);
            }
            audioSequence.Audios.Add(_wait2);
            return audioSequence;
        }

        protected override void EnsureCorrectTargetGetsSeen(string word)
        {
            // Spawns at a random x from 50 to 514, because Next excludes its upper bound, and at y
            // −100, above the top edge.
            SpawnWord(word, new Point(RandomFactory.Next(50, 515), -100), _animationTimeInMillis);
        }

        /// <summary>
        /// Candidates are the current target plus its distractor list: index 0 picks the target and
        /// 1..n picks distractor index−1. Example: with three distractors, Next(0, 4) yields 0–3.
        /// The loop draws again while IsAlreadyThere reports the word inside the last-three window,
        /// so it ends only once it draws a word outside that window.
        /// </summary>
        protected override string GetCurrentTargetOrDistractorForTarget()
        {
            string currentTargetOrDistractor = "";
            int numWordSets = _wordSets[_currentTarget].Count;

            bool check = true;
            while (check == true)
            {
                int index = RandomFactory.Next(0, numWordSets + 1);
                switch (index)
                {
                    case 0:
                        currentTargetOrDistractor = _currentTarget;
                        break;

                    default:
                        currentTargetOrDistractor = _wordSets[_currentTarget][index - 1];
                        break;
                }
                check = IsAlreadyThere(currentTargetOrDistractor);
            }
            timesChecked = 0;
            return currentTargetOrDistractor;
        }

        protected override void PlayNextTargetAudio()
        {
            LoggingManager.Debug("Playing Wait");
            // Plays the pause and then the target word, and restarts the repeat timer so the 6 s
            // repeat counts from this play.
            AudioManager.Play(new AudioSequence(_wait, _targetAudios[_currentTarget]), false);
            _repeatTargetWordTimer.Restart();
        }

        protected override void CreateRepeatTargetWordTimer()
        {
            // Fires RepeatTargetWordTimerEventHandler after 6000 ms.
            _repeatTargetWordTimer = InitializeActivityTimer(6000, RepeatTargetWordTimerEventHandler);
        }



        protected override void InitializeIntroNarrationAudios()
        {
            _wait = InitializeAudio("Wait");
            _wait2 = InitializeAudio("Wait1");
            // English speakers on datasets below NoMoreEngDataset get these as AudioType.Label;
            // everyone else gets the default type.
            if (Student.L1 == Language.English && DataSet < NoMoreEngDataset)
            {
                _instruct3 = InitializeAudio("PSW_3_alex", AudioType.Label);
                _instruct5 = InitializeAudio("PSW_5_alex", AudioType.Label);
                _instruct6 = InitializeAudio("PSW_6_alex", AudioType.Label);
            }
            else
            {
                _instruct3 = InitializeAudio("PSW_3_alex");
                _instruct5 = InitializeAudio("PSW_5_alex");
                _instruct6 = InitializeAudio("PSW_6_alex");
            }
   
        }

        protected override void InitializeWrapUpStateAudios()
        {
            if (Student.L1 == Language.English && DataSet < NoMoreEngDataset)
            {
                _instruct10 = InitializeAudio("PSW_10_alex", AudioType.Label);
                _instruct11 = InitializeAudio("PSW_11_alex", AudioType.Label);
                _instruct13 = InitializeAudio("PSW_13_alex", AudioType.Label);
                _instruct14 = InitializeAudio("PSW_14_alex", AudioType.Label);
            }
            else
            {
                _instruct10 = InitializeAudio("PSW_10_alex");
                _instruct11 = InitializeAudio("PSW_11_alex");
                _instruct13 = InitializeAudio("PSW_13_alex");
                _instruct14 = InitializeAudio("PSW_14_alex");
            }
    
        }

        /// <summary>
        /// Empty override, so no printing audio is loaded.
        /// </summary>
        protected override void InitializePrintingAudios()
        {

        }

        protected override void SetClickInstruction()
        {
            // A request to replay the last instruction then repeats the current target word.
            AudioManager.SetLastInstruction(_targetAudios[_currentTarget]);
        }

        /// <summary>
        /// The first sighting of a word adds it to both dictionaries (1 possible, 0 correct); later
        /// sightings only raise the possible count.
        /// </summary>
        protected override void UpdateNumPossible(string targetWord)
        {
            if (_numAsteroidsPossible.ContainsKey(GetScoringString(targetWord)))
            {
                _numAsteroidsPossible[GetScoringString(targetWord)]++;
            }
            else
            {
                _numAsteroidsPossible.Add(GetScoringString(targetWord), 1);
                _numAsteroidsCorrect.Add(GetScoringString(targetWord), 0);
            }
        }

        /// <summary>
        /// The key must already exist from UpdateNumPossible, or the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        protected override void UpdateNumCorrect(string targetWord)
        {
            _numAsteroidsCorrect[GetScoringString(targetWord)]++;
        }

        protected override void InitializeInterface()
        {
            // Pins the splash graphic to the top-left corner at ZIndex 30 before the base builds
            // the rest. The splash audio is loaded afterwards and played at interaction 4 of state
            // 1.
            _splashScreen.Location = Point.Origin;
            _splashScreen.ZIndex = 30;
            base.InitializeInterface();
            _splashScreenAudio = InitializeAudio(@"splashscreenAudio");
        }

        /// <summary>
        /// Scores of 0 and above 21 leave the meter unchanged. Any other score grows the meter by
        /// 15 and moves it up by 15, so its bottom edge stays put. Once the height reaches 203, it
        /// is clamped there and placed at (22, 359).
        /// </summary>
        protected override void UpdateScore()
        {
            LoggingManager.DebugFormat("Score: {0}", _score);
            if (_score == 0 || _score > 21)
            {
                return;
            }
            _scoreMeter.Height += 15;
            if (_scoreMeter.Height >= 203)
            {
                _scoreMeter.Height = 203;
                _scoreMeter.Location = new Point(22, 359);
            }
            else
            {
                _scoreMeter.Location = _scoreMeter.Location.AddY(-15);
            }
        }

        /// <summary>
        /// After isEnd is set, any text in the six wrap-up lists whose text equals the starting
        /// audio's name turns cyan, and AudioManager_AudioStopped turns it back to white. A word is
        /// therefore lit only while its audio plays. Matching relies on each word's audio name
        /// equalling its displayed text.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (isEnd)
            {
                var audioName = e.Audio.AudioName;
                foreach (IText text in _masteredTargetWords)
                {
                    if (audioName.Equals(text.GetText()))
                    {
                        text.SetColor(Colors.Cyan);
                    }
                }

                foreach (IText text in _masteredTargetWords1)
                {
                    if (audioName.Equals(text.GetText()))
                    {
                        text.SetColor(Colors.Cyan);
                    }
                }
                foreach (IText text in _masteredTargetWords2)
                {
                    if (audioName.Equals(text.GetText()))
                    {
                        text.SetColor(Colors.Cyan);
                    }
                }
                foreach (IText text in _unmasteredTargetWords)
                {
                    if (audioName.Equals(text.GetText()))
                    {
                        text.SetColor(Colors.Cyan);
                    }
                }
                foreach (IText text in _unmasteredTargetWords1)
                {
                    if (audioName.Equals(text.GetText()))
                    {
                        text.SetColor(Colors.Cyan);
                    }
                }
                foreach (IText text in _unmasteredTargetWords2)
                {
                    if (audioName.Equals(text.GetText()))
                    {
                        text.SetColor(Colors.Cyan);
                    }
                }
            }
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (isEnd)
            {
                var audioName = e.Audio.AudioName;
                foreach (IText text in _masteredTargetWords)
                {
                    if (audioName.Equals(text.GetText()))
                    {
                        text.SetColor(Colors.White);
                    }
                }

                foreach (IText text in _masteredTargetWords1)
                {
                    if (audioName.Equals(text.GetText()))
                    {
                        text.SetColor(Colors.White);
                    }
                }
                foreach (IText text in _masteredTargetWords2)
                {
                    if (audioName.Equals(text.GetText()))
                    {
                        text.SetColor(Colors.White);
                    }
                }
                foreach (IText text in _unmasteredTargetWords)
                {
                    if (audioName.Equals(text.GetText()))
                    {
                        text.SetColor(Colors.White);
                    }
                }
                foreach (IText text in _unmasteredTargetWords1)
                {
                    if (audioName.Equals(text.GetText()))
                    {
                        text.SetColor(Colors.White);
                    }
                }
                foreach (IText text in _unmasteredTargetWords2)
                {
                    if (audioName.Equals(text.GetText()))
                    {
                        text.SetColor(Colors.White);
                    }
                }
            }
        }

        /// <summary>
        /// Collects only the target words of the current DataSet at easy difficulty. GetData varies
        /// only the distractors by difficulty, so this is the full target list.
        /// </summary>
        private List<string> GetAllTargetWords()
        {
            List<string> words = new List<string>();
            List <WordAndDistractors> scratchData = _dataProvider.GetData(DataSet, WordDifficultyType.Easy);
            foreach (WordAndDistractors wd in scratchData)
            {
                words.Add(wd.Word);
            }

            return words;
        }

        /// <summary>
        /// Gives each target that never got an asteroid an entry with 1 possible and 0 correct, so
        /// it scores 0% instead of being left out. Example: with targets a–e and only a and b
        /// offered, c, d and e are added. The whole pass is skipped when _scoring already holds
        /// four or more entries.
        /// </summary>
        private void CheckScoring()
        {
            List<string> words = GetAllTargetWords();
            if (_scoring.Count < 4)
            {
                for (int i = 0; i < words.Count; i++)
                {
                    string word = words[i];
                    if (!_numAsteroidsPossible.ContainsKey(GetScoringString(word)))
                    {
                        _numAsteroidsPossible.Add(GetScoringString(word), 1);
                        _numAsteroidsCorrect.Add(GetScoringString(word), 0);
                    }
                }
            }
        }

        private string GetScoringString(string targetWord)
        {
            // Example: "tengo" becomes "esp_palabrasfrecuentes_tengo".
            return "esp_palabrasfrecuentes_" + targetWord;
        }
        /// <summary>
        /// Returns true and changes nothing when the word is already in the window. Otherwise it
        /// adds the word, first dropping the oldest entry if the window holds three, and returns
        /// false. Example: [a, b, c] with d becomes [b, c, d].
        /// </summary>
        private bool IsAlreadyThere(string word)
        {
            if (_myRandomWords.Contains(word))
            {
                return true;
            }
            if (_myRandomWords.Count == 3)
            {
                _myRandomWords.RemoveAt(0);
            }
            _myRandomWords.Add(word);
            return false;
        }
    }
}
