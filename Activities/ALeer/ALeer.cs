/*
 * Runs a word-and-sentence recording activity as a numbered state machine in which each [State]
 * method switches on StateManager.Interaction. The intro loads six puzzle pieces, a record button,
 * four mouth frames and the target words, then flashes the pieces. Choosing a piece, by press or
 * by timeout, shows its word and arms the record button, and each button press records the word
 * and hides the piece. Once no piece is visible, the activity records two sentences, replays each
 * with the dataset pitch, and drives the mouth frames from playback volume. The shared fields
 * _selected, _isInSentenceState and _isInPuzzleSelection decide where presses and timeouts send
 * control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Support;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.ALeer
{
    [ProductFeature(Product.Imagine_IM_Development)]
    [ActivityVisibility(ReleaseLevel.Development, ReleaseVisibility.Development)]
    public class ALeer : Activity
    {
        /// <summary>
        /// State ids used by the [State] attributes and passed to StateManager.GoToState, so each
        /// value must stay unique.
        /// </summary>
        protected const int Intro = 1;
        protected const int PuzzleChosenState = 2;
        protected const int PuzzleRecordingState = 3;
        protected const int SentenceStartState = 4;
        protected const int SentenceRecordingState = 5;
        protected const int LetsGoState = 6;
        private IGraphic _splash;
        private IGraphic _background;
        private IGraphic _recordButton;
        private IGraphic _textBox;
        private readonly List<IGraphic> _mouths;
        private readonly List<IGraphic> _puzzles;
        private IText _sentence;
        private readonly List<IText> _words;
        /// <summary>
        /// Index of the piece flashed in intro cases 4 and 5. Case 5 walks it 0, 1, 2, 5, 4, 3,
        /// which goes round the two rows of pieces.
        /// </summary>
        private int _highlightEachPuzzlePieceIndex;
        /// <summary>
        /// 0 while the first target sentence is active and 1 for the second. Adding 1 gives the
        /// recording keys "Sentence_1" and "Sentence_2".
        /// </summary>
        private int _sentenceIndex;
        /// <summary>
        /// Start offset for the ordinal cue-text search in the sentence. It is reset to 0 after
        /// each sentence playback.
        /// </summary>
        private int _highlightIndex;
        /// <summary>
        /// Makes the intro flash sequence run exactly twice: case 6 loops back once, then lets
        /// control fall through to case 7.
        /// </summary>
        private bool _hasHighlightedThrough;
        /// <summary>
        /// Set once every piece has been hidden. After that, the record button goes to
        /// SentenceRecordingState and timeouts no longer auto-select a piece.
        /// </summary>
        private bool _isInSentenceState;
        /// <summary>
        /// True only while the user is choosing a piece, which is the one time TimedOut picks a
        /// piece for them.
        /// </summary>
        private bool _isInPuzzleSelection;
        /// <summary>
        /// Set after the first word is recorded, so later visits to PuzzleChosenState only register
        /// _instruct3 as the last instruction instead of playing it again.
        /// </summary>
        private bool _isAudioAlreadyPlayed;
        /// <summary>
        /// -1 until a piece is chosen. The same index is used in _puzzles, _words and
        /// _recordButtonLocations.
        /// </summary>
        private int _selected = -1;

        /// <summary>
        /// Counts how many times each lowercased cue text has been seen, so HighlightText marks its
        /// nth occurrence rather than always the first.
        /// </summary>
        private Dictionary<string, int> _wordIndex;

        /// <summary>
        /// Playback of the current sentence recording. It is kept in a field so case 8 can detach
        /// the volume handler that case 7 attached.
        /// </summary>
        private IAudio recording;
        private IAudio test;
        private IAudio _sentenceAudio1;
        private IAudio _sentenceAudio2;
        private IAudio _characterAudio;

        private IAudio _splashAudio;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _instruct10;
        private IAudio _instruct11;
        private IAudio _instruct12;
        private IAudio _instruct13;

        private readonly ALeerDatasetData _datasetData;

        /// <summary>
        /// Entries 0 to 5 pair with the piece indexes. Entry 6 is the bottom-left spot used in the
        /// sentence phase.
        /// </summary>
        private readonly List<Point> _recordButtonLocations = new List<Point>
        {
            new Point(70, 105),
            new Point(365, 105),
            new Point(657, 105),
            new Point(70, 426),
            new Point(365, 426),
            new Point(657, 426),
            new Point(27, 457)
        };

        /// <summary>
        /// Piece i is placed at entry i: indexes 0 to 2 form the top row and 3 to 5 the bottom row.
        /// </summary>
        private readonly List<Point> _puzzleLocations = new List<Point>
        {
            new Point(0, 0),
            new Point(205, 0),
            new Point(528, 0),
            new Point(0, 270),
            new Point(205, 192),
            new Point(528, 270)
        };

        /// <summary>
        /// Word i is placed at entry i. Only six entries exist, so a seventh target word would make
        /// the list indexer throw ArgumentOutOfRangeException.
        /// </summary>
        private readonly List<Point> _textLocations = new List<Point>
        {
            new Point(110, 70),
            new Point(400, 70),
            new Point(690, 70),
            new Point(110, 390),
            new Point(400, 390),
            new Point(690, 390),
        };

        public ALeer(ActivityDependencies dependencies) : base(dependencies)
        {
            // Read once at construction. It supplies the background type, target words and
            // sentences, mouth location, pitch and sentence recording length.
            _datasetData = new ALeerDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _mouths = new List<IGraphic>();
            _puzzles = new List<IGraphic>();
            _words = new List<IText>();
            _wordIndex = new Dictionary<string, int>();
        }

        protected IGraphic test_recordButton { get { return _recordButton; } }
        protected List<IGraphic> test_puzzles { get { return _puzzles; } }

        [State(Intro)]
        public void Intro_State()
        {
            // Case 0 loads media and case 1 lays it out. Cases 2 to 7 dismiss the splash, play the
            // first instruction, flash the pieces and then open input. Other interaction numbers
            // repeat.
            switch (StateManager.Interaction)
            {
                case 0:
                    for (var i = 0; i < 6; i++)
                    {
                        // Media names are "puzzle1" to "puzzle6". "puzzle" is six characters long,
                        // so OnPressed reads character 6 as the piece number; for example,
                        // "puzzle4" gives 4, which becomes _selected 3.
                        var puzzlePiece = InitializeGraphic("puzzle" + (i + 1), null, true, true);
                        puzzlePiece.HighlightSprite = InitializeGraphic("puzzleHi" + (i + 1), null, true, true);
                        _puzzles.Add(puzzlePiece);
                    }
                    _background = InitializeGraphic("AL_" + _datasetData.BackgroundType);
                    _recordButton = InitializeGraphic("record");
                    _splash = InitializeGraphic("Splash");
                    _mouths.Add(InitializeGraphic("AL_" + _datasetData.BackgroundType + "_mouth1"));
                    _mouths.Add(InitializeGraphic("AL_" + _datasetData.BackgroundType + "_mouth2"));
                    _mouths.Add(InitializeGraphic("AL_" + _datasetData.BackgroundType + "_mouth3"));
                    _mouths.Add(InitializeGraphic("AL_" + _datasetData.BackgroundType + "_mouth4"));
                    _textBox = InitializeGraphic("textBox");
                    // The sentence starts as the first target sentence. SentenceRecording_State
                    // case 10 swaps in the second one.
                    _sentence = InitializeText(_datasetData.TargetSentence[0], 30, _textBox);
                    InitializeAudios();
                    break;
                case 1:
                    for (var i = 0; i < _puzzles.Count; i++)
                    {
                        _puzzles[i].ZIndex = 3;
                        // Each piece gets its matching location. Its Pressed handler is attached
                        // here and detached in OnLetsGoButton.
                        _puzzles[i].Location = _puzzleLocations[i];
                        _puzzles[i].Enable();
                        _puzzles[i].Pressed += OnPressed;
                    }
                    foreach (var mouth in _mouths)
                    {
                        mouth.ZIndex = 1;
                        // All four mouth frames share one location taken from the dataset. Only
                        // one frame is shown at a time, and frame 0 is the default set below.
                        mouth.Location = new Point(Convert.ToDouble(_datasetData.TypeLocationX), Convert.ToDouble(_datasetData.TypeLocationY));
                        mouth.Visible = false;
                    }
                    // Word i belongs to piece i and stays hidden until that piece is chosen.
                    for (var i = 0; i < _datasetData.TargetWords.Count; i++)
                    {
                        var word = InitializeText(_datasetData.TargetWords[i], 36);
                        word.Location = _textLocations[i];
                        word.CenterRegPoint(false, true);
                        word.Center();
                        word.ZIndex = 3;
                        word.Visible = false;
                        _words.Add(word);
                    }
                    _mouths[0].Visible = true;
                    _recordButton.HighlightSprite = InitializeGraphic("record_hi");
                    _recordButton.GraySprite = InitializeGraphic("record_red");
                    _recordButton.ZIndex = 3;
                    _textBox.ZIndex = 2;
                    _sentence.ZIndex = 2;
                    _background.Location = Point.Origin;
                    _splash.Location = Point.Origin;
                    // The splash sits above everything at ZIndex 4 while the splash audio plays,
                    // and case 2 disposes it.
                    _splash.ZIndex = 4;
                    _recordButton.Pressed += RecordButtonOnPressed;
                    StateManager.WaitFor(AudioManager.Play(_splashAudio));
                    break;
                case 2:
                    _splash.Dispose();
                    StateManager.WaitFor(Delay(500));
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;
                case 4:
                    _puzzles[_highlightEachPuzzlePieceIndex].Highlight();
                    StateManager.WaitFor(Delay(100));
                    break;
                case 5:
                    _puzzles[_highlightEachPuzzlePieceIndex].Unhighlight();
                    // Trace: index 0 goes to 1, then 2, then jumps to 5, and each step loops back
                    // to case 4. Above 3 the index counts down 5, 4, 3. At 3 there is no loop
                    // back, so control moves on to case 6.
                    if (_highlightEachPuzzlePieceIndex != 3)
                    {
                        if (_highlightEachPuzzlePieceIndex < 2)
                            _highlightEachPuzzlePieceIndex++;
                        else if (_highlightEachPuzzlePieceIndex == 2)
                            _highlightEachPuzzlePieceIndex = 5;
                        else
                            _highlightEachPuzzlePieceIndex--;
                        StateManager.GoToInteraction(4);
                    }
                    break;
                case 6:
                    // On the first pass this resets to piece 0 and replays the flash. On the
                    // second pass it falls through to case 7.
                    if (!_hasHighlightedThrough)
                    {
                        _highlightEachPuzzlePieceIndex = 0;
                        _hasHighlightedThrough = true;
                        StateManager.GoToInteraction(4);
                    }
                    break;
                case 7:
                    AudioManager.PlayInstruction(_instruct2);
                    // Starts a 15000 ms input window. If nothing is pressed, TimedOut selects a
                    // piece.
                    EnableUserInput(15000, false);
                    _isInPuzzleSelection = true;
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(PuzzleChosenState)]
        public void PuzzleChosen_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _isInPuzzleSelection = false;
                    DisableUserInput();
                    // The record button moves next to the chosen piece, and its highlight sprite
                    // is placed 2 pixels higher.
                    _recordButton.Location = _recordButtonLocations[_selected];
                    _recordButton.HighlightSprite.Location = new Point(_recordButton.Location.X, _recordButton.Location.Y - 2);
                    _words[_selected].Visible = true;
                    _recordButton.Enable();
                    _recordButton.Ungray();
                    _recordButton.StartFlashing();
                    // All pieces are disabled so that only the record button responds while a word
                    // is pending.
                    foreach (var p in _puzzles)
                    {
                        p.Disable();
                    }
                    break;
                case 1:
                    if (!_isAudioAlreadyPlayed)
                        AudioManager.PlayInstruction(_instruct3);
                    else
                        AudioManager.SetLastInstruction(_instruct3);
                    EnableUserInput(20000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(PuzzleRecordingState)]
        public void PuzzleRecording_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Recording is keyed by the word with accents removed and runs for the 3000 ms
                    // the interaction waits, until case 1 stops it.
                    AudioManager.InterruptAudio();
                    DisableUserInput();
                    StateManager.WaitFor(Delay(3000));
                    RecordingManager.Start(RemoveAccents(_words[_selected].GetText()));
                    break;
                case 1:
                    RecordingManager.Stop();
                    StateManager.WaitFor(Delay(500));
                    _recordButton.Ungray();
                    break;
                case 2:
                    // Plays the word back only if a recording exists under that same
                    // accent-stripped key.
                    if (RecordingManager.Contains(RemoveAccents(_words[_selected].GetText())))
                        StateManager.WaitFor(RecordingManager.PlayRecording(RemoveAccents(_words[_selected].GetText())));
                    break;
                case 3:
                    // Hides the finished piece and its word, and parks the record button off
                    // screen at (-100, -100).
                    _puzzles[_selected].Visible = false;
                    _words[_selected].Visible = false;
                    _recordButton.Location = new Point(-100, -100);
                    var execute = true;
                    // Every still-visible piece is re-enabled. If none remain, execute stays true
                    // and the sentence phase begins.
                    foreach (var p in _puzzles)
                    {
                        if (p.Visible)
                        {
                            p.Enable();
                            execute = false;
                        }
                    }
                    if (execute)
                    {
                        _isInSentenceState = true;
                        _isAudioAlreadyPlayed = false;
                        StateManager.GoToState(SentenceStartState);
                    }
                    else
                    {
                        // More pieces remain, so selection reopens with a new 15000 ms window and
                        // the skip-instruction flag set.
                        _isAudioAlreadyPlayed = true;
                        _isInPuzzleSelection = true;
                        EnableUserInput(15000, false);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SentenceStartState)]
        public void SentenceStart_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    var sentence = _words.Where((t, i) => i < _words.Count - 1).Aggregate("", (current, t) => current + (t.GetText() + ", "));
                    sentence += _words[_words.Count - 1].GetText();
                    // Stores every recorded word, concatenated in word order by GetWordsByteArray,
                    // as one recording named "ALeer - Words".
                    StoreRecordings(new RecordingInfo
                    {
                        RawAudioData = GetWordsByteArray(), RecordingName = "ALeer - Words"
                    });
                    // The clips in the sequence play in the order given.
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct4, _instruct5, _characterAudio, _instruct6)));
                    break;
                case 1:
                    // Moves the text box to the bottom and the button to its seventh location,
                    // beside the sentence.
                    _textBox.Location = new Point(18, 449);
                    _sentence.Location = new Point(100, 20);
                    _recordButton.Location = _recordButtonLocations[6];
                    _recordButton.HighlightSprite.Location = new Point(_recordButton.Location.X, _recordButton.Location.Y - 2);
                    _recordButton.Enable();
                    _recordButton.Ungray();
                    _recordButton.StartFlashing();
                    break;
                case 2:
                    AudioManager.PlayInstruction(_instruct7);
                    EnableUserInput(20000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SentenceRecordingState)]
        public void SentenceRecording_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioManager.InterruptAudio();
                    DisableUserInput();
                    // The dataset value is treated as seconds; for example, 5 gives a 5000 ms
                    // recording window before case 1 stops it.
                    var recordingDelay = Convert.ToInt32(_datasetData.SentenceRecordingLength);
                    StateManager.WaitFor(Delay(recordingDelay * 1000));
                    // The key becomes "Sentence_1" or "Sentence_2". Case 4 reads the same key, and
                    // case 7 plays it back as media "Recording_Sentence_N".
                    RecordingManager.Start("Sentence_" + (_sentenceIndex + 1));
                    break;
                case 1:
                    RecordingManager.Stop();
                    break;
                case 2:
                    _recordButton.Ungray();
                    _recordButton.Unhighlight();
                    // Cases 2 to 4 blink the text box highlight with 330 ms steps.
                    _textBox.Highlight();
                    StateManager.WaitFor(Delay(330));
                    break;
                case 3:
                    _textBox.Unhighlight();
                    StateManager.WaitFor(Delay(330));
                    break;
                case 4:
                    _textBox.Highlight();
                    StateManager.WaitFor(Delay(330));
                    // The sentence is stored only if a recording exists under its key.
                    if (RecordingManager.Contains("Sentence_" + (_sentenceIndex + 1)))
                    {
                        StoreRecordings(new RecordingInfo
                        {
                            RawAudioData = RecordingManager.GetRawAudioData("Sentence_" + (_sentenceIndex + 1)),
                            RecordingName = "ALeer - Sentence"
                        });
                    }
                    break;
                case 5:
                    _textBox.Unhighlight();
                    // The first sentence audio drives word highlighting through cue points. For
                    // the second sentence, the same handler moves from _sentenceAudio1 to
                    // _sentenceAudio2, and OnLetsGoButton detaches it there.
                    if (_sentenceIndex == 0)
                    {
                        _sentenceAudio1.CuePointReached += SentenceAudio1OnCuePointReached;
                        StateManager.WaitFor(AudioManager.Play(_sentenceAudio1));
                    }
                    else
                    {
                        _sentenceAudio1.CuePointReached -= SentenceAudio1OnCuePointReached;
                        _sentenceAudio2.CuePointReached += SentenceAudio1OnCuePointReached;
                        StateManager.WaitFor(AudioManager.Play(_sentenceAudio2));
                    }
                    break;
                case 6:
                    _sentence.Unhighlight();
                    // Clears the highlight state after playback so the next sentence's cue
                    // matching starts from offset 0 with fresh counts.
                    _wordIndex.Clear();
                    _highlightIndex = 0;
                    StateManager.WaitFor(AudioManager.Play(_instruct8));
                    break;
                case 7:
                    recording = InitializeAudio("Recording_Sentence_" + (_sentenceIndex + 1),
                        AudioType.Recording);
                    // Playback volume drives the mouth frames, and the dataset pitch is applied to
                    // the recording.
                    recording.VolumeLevelUpdated += OnVolumeLevelUpdated;
                    StateManager.WaitFor(AudioManager.Play(recording));
                    recording.SetPitch(Convert.ToDouble(_datasetData.Pitch));
                    break;
                case 8:
                    recording.VolumeLevelUpdated -= OnVolumeLevelUpdated;
                    // Returns the mouth to the closed frame once playback ends.
                    _mouths[0].Visible = true;
                    _mouths[1].Visible = false;
                    _mouths[2].Visible = false;
                    _mouths[3].Visible = false;
                    StateManager.WaitFor(AudioManager.Play(_instruct9));
                    break;
                case 9:
                    StateManager.WaitFor(_sentence.FadeOut(500));
                    // After the second sentence, control goes to LetsGoState. Otherwise case 10
                    // swaps in the second sentence.
                    if (_sentenceIndex == 1)
                        StateManager.GoToState(LetsGoState);
                    break;
                case 10:
                    _sentence.SetText(_datasetData.TargetSentence[1]);
                    StateManager.WaitFor(_sentence.FadeIn(500));
                    break;
                case 11:
                    // A student whose L1 is English and whose TimesThrough is below the fade
                    // threshold hears only _instruct10. Everyone else hears the longer sequence
                    // with the character audio.
                    if (Student.L1 == Language.English && TimesThrough < AudioManager.GetFadeL1TimesThrough())
                    {
                        StateManager.WaitFor(AudioManager.Play(_instruct10));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct10, _characterAudio, _instruct11)));
                    }
                    // Incremented here so the next record press records and plays "Sentence_2".
                    _sentenceIndex++;
                    break;
                case 12:
                    // Re-arms the button. Because _isInSentenceState is still true, a press
                    // returns to SentenceRecordingState.
                    _recordButton.Enable();
                    _recordButton.Ungray();
                    _recordButton.StartFlashing();
                    AudioManager.PlayInstruction(_instruct7);
                    EnableUserInput(20000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(LetsGoState)]
        public void LetsGo_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(Delay(1000));
                    DisableUserInput();
                    break;
                case 1:
                    // The character voice gets the dataset pitch and drives the mouth frames while
                    // it plays.
                    _instruct12.VolumeLevelUpdated += OnVolumeLevelUpdated;
                    StateManager.WaitFor(AudioManager.Play(_instruct12));
                    _instruct12.SetPitch(Convert.ToDouble(_datasetData.Pitch));
                    break;
                case 2:
                    _instruct12.VolumeLevelUpdated -= OnVolumeLevelUpdated;
                    _instruct13.VolumeLevelUpdated += OnVolumeLevelUpdated;
                    AudioManager.PlayInstruction(_instruct13);
                    EnableUserInput(15000, false);
                    // Ends the activity flow by flashing the Camera button. Cleanup happens in
                    // OnLetsGoButton.
                    NavBar.EnableButton(NavBarButton.Camera, false);
                    NavBar.StartFlashing(NavBarButton.Camera);
                    NavBar.LegacyShow(false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // _instruct13 is started through PlayInstruction, so the dataset pitch is applied
            // whenever it starts, including when it is repeated.
            if (e.Audio == _instruct13)
                _instruct13.SetPitch(Convert.ToDouble(_datasetData.Pitch));
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void OnLetsGoButton()
        {
            // Detaches the remaining event handlers, then disposes each graphic along with its
            // highlight and gray sprites before handing off to the base class.
            _sentenceAudio2.CuePointReached -= SentenceAudio1OnCuePointReached;
            _instruct13.VolumeLevelUpdated -= OnVolumeLevelUpdated;
            _background.Dispose();
            _textBox.Dispose();
            foreach (var word in _words)
            {
                word.Dispose();
            }
            foreach (var mouth in _mouths)
            {
                mouth.Dispose();
            }
            foreach (var p in _puzzles)
            {
                p.Pressed -= OnPressed;
                p.HighlightSprite.Dispose();
                p.Dispose();
            }
            _recordButton.Pressed -= RecordButtonOnPressed;
            _recordButton.GraySprite.Dispose();
            _recordButton.HighlightSprite.Dispose();
            _recordButton.Dispose();
            base.OnLetsGoButton();
        }

        public override void TimedOut(int timedOutTimes)
        {
            // When the user times out while choosing, the first visible piece is picked; for
            // example, with pieces 0 and 1 already hidden, _selected becomes 2.
            if (!_isInSentenceState && _isInPuzzleSelection)
            {
                var alreadySelected = false;
                for (var i = 0; i < _puzzles.Count; i++)
                {
                    if (_puzzles[i].Visible && !alreadySelected)
                    {
                        _selected = i;
                        alreadySelected = true;
                    }
                }

                StateManager.GoToState(PuzzleChosenState);
            }
            base.TimedOut(timedOutTimes);
        }

        /// <summary>
        /// Each cue text is lowercased and counted. HighlightText then colours its nth occurrence
        /// orange-red (RGB 255, 69, 0); for example, a second cue of "la" highlights the second
        /// "la".
        /// </summary>
        private void SentenceAudio1OnCuePointReached(object sender, CuePointReachedEventArgs e)
        {
            var sentence = _sentence;
            sentence.Unhighlight();
            var text = e.Text.ToLower();
            var sentenceText = sentence.GetText().ToLower();
            // The search is ordinal and starts at the last match. If the text is not found,
            // _highlightIndex keeps its previous value.
            var index = sentenceText.IndexOf(text, _highlightIndex, StringComparison.Ordinal);
            if(index >= 0)
                _highlightIndex = index;
            if (_wordIndex.ContainsKey(text))
                _wordIndex[text]++;
            else
                _wordIndex.Add(text, 1);
            sentence.SetHighlightColor(255, 69, 0);
            sentence.HighlightText(text, _wordIndex[text], true, true, true, 0);
        }

        private void OnVolumeLevelUpdated(object sender, AudioSampledEventArgs audioSampledEventArgs)
        {
            // Maps volume to a mouth frame: below 0.1 gives frame 0, below 0.3 frame 1, below 0.7
            // frame 2, and anything else frame 3. For example, a level of 0.5 shows frame 2.
            if (audioSampledEventArgs.Level < .1)
            {
                _mouths[0].Visible = true;
                _mouths[1].Visible = false;
                _mouths[2].Visible = false;
                _mouths[3].Visible = false;
            }
            else if (audioSampledEventArgs.Level < .3)
            {
                _mouths[0].Visible = false;
                _mouths[1].Visible = true;
                _mouths[2].Visible = false;
                _mouths[3].Visible = false;
            }
            else if (audioSampledEventArgs.Level < .7)
            {
                _mouths[0].Visible = false;
                _mouths[1].Visible = false;
                _mouths[2].Visible = true;
                _mouths[3].Visible = false;
            }
            else
            {
                _mouths[0].Visible = false;
                _mouths[1].Visible = false;
                _mouths[2].Visible = false;
                _mouths[3].Visible = true;
            }
        }

        private void OnPressed(object sender, PressEventArgs pressEventArgs)
        {
            var graphic = sender as IGraphic;
            if (graphic == null) return;
            // Reads the digit after "puzzle" in the media name. If it doesn't parse, _selected
            // keeps its old value but the state still changes.
            var open = graphic.MediaName[6];
            var openInt = 0;
            if (int.TryParse(open.ToString(), out openInt))
            {
                _selected = openInt - 1;
            }
            StateManager.GoToState(PuzzleChosenState);
        }

        private void RecordButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _recordButton.StopFlashing();
            _recordButton.Gray();
            _recordButton.Disable();
            _recordButton.Unhighlight();
            // Sends the press to sentence or word recording, depending on the phase.
            if (_isInSentenceState)
            {
                StateManager.GoToState(SentenceRecordingState);
            }
            else
                StateManager.GoToState(PuzzleRecordingState);
        }

        private byte[] GetWordsByteArray()
        {
            // Only words that have a recording are included, in _words order, joined with no
            // separator. For example, lengths 100 and 200 give 300 bytes, with the second
            // recording starting at offset 100.
            var allRecordings =
                _words.Where(word => RecordingManager.Contains(RemoveAccents(word.GetText())))
                    .Select(word => RecordingManager.GetRawAudioData(RemoveAccents(word.GetText()))).ToList();
            var combinedRecording = new byte[allRecordings.Sum(a => a.Length)];

            var offset = 0;
            foreach (var recording in allRecordings)
            {
                System.Buffer.BlockCopy(recording, 0, combinedRecording, offset, recording.Length);
                offset += recording.Length;
            }
            return combinedRecording;
        }

        /// <summary>
        /// Checks the accented letters in a fixed order and replaces every occurrence of only the
        /// first one found. For example, a word with both ñ and é keeps its é.
        /// </summary>
        private string RemoveAccents(string word)
        {
            var returnWord = word;
            if (returnWord.Contains("ñ"))
                returnWord = returnWord.Replace("ñ", "n");
            else if (returnWord.Contains("é"))
                returnWord = returnWord.Replace("é", "e");
            else if (returnWord.Contains("ú"))
                returnWord = returnWord.Replace("ú", "u");
            else if (returnWord.Contains("á"))
                returnWord = returnWord.Replace("á", "a");
            else if (returnWord.Contains("í"))
                returnWord = returnWord.Replace("í", "i");
            else if (returnWord.Contains("ó"))
                returnWord = returnWord.Replace("ó", "o");
            return returnWord;
        }

        private void InitializeAudios()
        {
            // The audio types differ per clip. The character clip shares the background's "AL_"
            // media name.
            _splashAudio = InitializeAudio("splashAudio", AudioType.SentenceNarration);
            _instruct1 = InitializeAudio("instruct1", AudioType.Instruction);
            _instruct2 = InitializeAudio("instruct2", AudioType.Instruction);
            _instruct3 = InitializeAudio("instruct3", AudioType.Instruction);
            _instruct4 = InitializeAudio("instruct4", AudioType.SentenceNarration);
            _instruct5 = InitializeAudio("instruct5", AudioType.Instruction);
            _instruct6 = InitializeAudio("instruct6", AudioType.Instruction);
            _instruct7 = InitializeAudio("instruct7", AudioType.Instruction);
            _instruct8 = InitializeAudio("instruct8", AudioType.Instruction);
            _instruct9 = InitializeAudio("instruct9", AudioType.Instruction);
            _instruct10 = InitializeAudio("instruct10", AudioType.Instruction);
            _instruct11 = InitializeAudio("instruct11", AudioType.SentenceNarration);
            _instruct12 = InitializeAudio("instruct12", AudioType.SentenceNarration);
            _instruct13 = InitializeAudio("instruct13", AudioType.SentenceNarration);
            _sentenceAudio1 = InitializeAudio("sentence1", AudioType.SentenceNarration);
            _sentenceAudio2 = InitializeAudio("sentence2", AudioType.SentenceNarration);
            _characterAudio = InitializeAudio("AL_" + _datasetData.BackgroundType, AudioType.Instruction);
        }
    }
}
