/*
 * Runs a two-phase word activity as a state machine: first the learner drags one of three word
 * buttons into an open-mouthed giant Mazel, then drags one into the gap of a sentence. Each
 * [State] method switches on StateManager.Interaction and does one step per interaction, often
 * handing an audio or delay task to StateManager.WaitFor. Intro loads and configures media, after
 * which every question set in _wordMazeData runs through SelectWord and its correct or incorrect
 * follow-ups. _setIndex then resets to zero and every set runs again through DragWord and its
 * follow-ups, before RewardScreen submits per-skill scores. WordPressEnded routes each drop by the
 * current state, and the fields _setIndex, _questionIndex, _incorrectCount and _attemptNumber
 * carry progress from one state to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.WordMaze
{
    [ProductFeature(Product.Premium)]
    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Preproduction)]
    public partial class WordMaze : Activity
    {
        #region States

        /// <summary>
        /// State ids used by the [State] attributes and by GoToState; WordPressEnded also switches
        /// on them to choose a drop handler, so they must stay distinct.
        /// </summary>
        protected const int IntroState = 1;

        /// <summary>
        /// Select phase: SelectWordState starts each set, and WordDragFinished moves to one of the
        /// two follow-up states after a drop lands on the Mazel.
        /// </summary>
        protected const int SelectWordState = 10;
        protected const int SelectedCorrectState = 20;
        protected const int SelectedIncorrectState = 30;

        /// <summary>
        /// Drag phase: DragWordState starts each set, and SentenceDragFinished moves to one of the
        /// two follow-up states after a drop lands on a sentence hotspot.
        /// </summary>
        protected const int DragWordState = 50;
        protected const int DraggedCorrectState = 60;
        protected const int DraggedIncorrectState = 70;

        protected const int MazeState = 100;

        protected const int RewardScreenState = 120;
        #endregion

        /// <summary>
        /// Draw order from back to front: sentence panel, selection panel, word panel, word text,
        /// word part, maze. WordPressBegan lifts a dragged word's text to 101, which is above the
        /// other word texts at 100 but below 110.
        /// </summary>
        private const int SentenceZIndex = 70;
        private const int MazelSelectionPanelZIndex = 80;
        private const int WordBackgroundZIndex = 90;
        private const int WordZIndex = 100;
        private const int WordPartZIndex = 110;
        private const int MazeZIndex = 120;
        private const int WordFontSize = 36;
        private const int WordPartFontSize = 72;
        /// <summary>
        /// MazelToMazeSlideTime is used in SelectedCorrect as the pause after the Mazel eats the
        /// correct word.
        /// </summary>
        private const int MazelSlideTime = 1500;
        private const int MazelToMazeSlideTime = 250;

        #region Media vars

        /// <summary>
        /// Index into _wordMazeData.QuestionDatas; it climbs through every set in the select phase,
        /// returns to 0, and climbs through the sets again in the drag phase.
        /// </summary>
        private int _setIndex;
        /// <summary>
        /// Progress-dot slot. Unlike _setIndex it never resets, so with 3 sets the select phase
        /// uses 0, 1, 2 and the drag phase uses 3, 4, 5, matching the 2 × 3 dots made in LoadMedia.
        /// </summary>
        private int _questionIndex;
        /// <summary>
        /// Wrong drops on the current question; it drives hint escalation and booster colour and is
        /// cleared when a question is answered correctly.
        /// </summary>
        private int _incorrectCount;
        /// <summary>
        /// Drops that landed on a target for the current question, the correct one included; each
        /// ActivityQuestionInfo records it.
        /// </summary>
        private int _attemptNumber;
        private int _numQuestions;

        private IGraphic _titleScreen;
        private IGraphic _background;
        private IRectangleSprite _wordPartRectangle;

        /// <summary>
        /// One illustration per set, indexed by _setIndex and shown only in the drag phase.
        /// </summary>
        private IGraphic[] _wordIllustrations;

        /// <summary>
        /// Last button dropped on a target; ScoreQuestion reads its text to work out the response
        /// code.
        /// </summary>
        private WordButton _selectedWordButton;
        /// <summary>
        /// Set by SetupWords to whichever slot received the target word; it is flashed and
        /// highlighted as the hint after two wrong drops.
        /// </summary>
        private WordButton _correctButton;
        /// <summary>
        /// Three buttons reused for every set in both phases; slot i always sits at
        /// _wordBackgroundLocations[i].
        /// </summary>
        private WordButton[] _words;
        /// <summary>
        /// Parallel to _wordBackgroundHighlightLocations: each highlight panel sits 12 to 13 points
        /// left of and 15 points above its word panel, e.g. (25, 450) against (12, 435).
        /// </summary>
        private readonly Point[] _wordBackgroundLocations = 
            {new Point(25, 450), new Point(280, 450), new Point(535, 450)};
        private readonly Point[] _wordBackgroundHighlightLocations = 
            {new Point(12, 435), new Point(267, 435), new Point(523, 435)};

        /// <summary>
        /// Points at whichever of _sentenceBackground1 or _sentenceBackground2 is in use;
        /// SetupSentence picks one and SentenceDragFinished can switch it to the second.
        /// </summary>
        private IGraphic _sentenceBackground;
        private IGraphic _sentenceBackground1;
        private IGraphic _sentenceBackground2;
        /// <summary>
        /// The second panel is placed 45 points higher than the first (305 against 350).
        /// </summary>
        private readonly Point _sentenceLocation1 = new Point(25, 350);
        private readonly Point _sentenceLocation2 = new Point(25, 305);
        private readonly Point _sentenceGraphicLocation = new Point(400, 50);
        private readonly Point _origin = new Point(0, 0);
        /// <summary>
        /// Also the X of the Mazel shadow set in ConfigureMedia.
        /// </summary>
        private int _questionMazelXLocation = 240;
        private int _questionMazelYLocation = 50;
        private readonly Point _mazelSelectionLocation = new Point(40, 200);
        private Point _firstMazelLocation = new Point(800, 0);
        private IText _sentence;
        private IText _wordPart;

        private IAudio _introAudio;
        private IAudio _sentenceAudio;
        private IAudio _correctWordAudio;       
        private IAudio _correctWordAudioL1;
        private IAudio _mazelIncorrectSfx;
        private IAudio _sentenceIncorrectSfx;
        /// <summary>
        /// Variant lists; a random entry is played on each correct answer, so each list needs at
        /// least one entry before a correct drop.
        /// </summary>
        private readonly List<IAudio> _sentenceCorrectSfx = new List<IAudio>();
        private readonly List<IAudio> _mazelCorrectSfx = new List<IAudio>();
        private IAudio _instruct1;    //So that you become one of these, you catch words and feed them to the Mazels.    
        private IAudio _instruct2;    //Good job, now help me with this one.
        private IAudio _instruct3;    //Uh oh, you have to catch them with the correct words, not just any word.
        private IAudio _instruct4;    //Look at the words and sentence.    
        private IAudio _instruct5;    //Now you try. Catch the word that finishes the sentence and feed it to the Mazel.    
        private IAudio _instruct6;    //Good job.
        private IAudio _instruct7;    //You're doing great! Let's do three more! OR Let's do some harder ones next!
        private IAudio _instruct8;    //Hey look, you fed: yellow mazels.
        private IAudio _instruct9;    //Nice job! It's time for another challenging one.
        private IAudio _instruct22;   //Well done, fill in the sentence with
        private IAudio _instruct23;   //or
        private IAudio _instruct24;   //Catch the word and put it into the giant mazel:
        private IAudio _instruct25;   //Yes! You feed: 
        private IAudio _instruct26;   //Well done! Now, let's write these words.
        private IAudio _instruct27;   //Let's start with Big Brother Willow.
        private IAudio _instruct28;   //Ready for the next word?
        private IAudio _instruct29;   //Oops, that's the wrong one, here's the hint:
        private IAudio _instruct30;   //Oops! That's not it. Try again. This one is
        private IAudio _instruct31;   //is missing! Drag the correct word to find it.
        private IAudio _letsGoAudio;
        
        /// <summary>
        /// Rebuilt for each set, since the spoken target word changes with _setIndex.
        /// </summary>
        private AudioSequence _selectInstructionSequence;
        private AudioSequence _dragInstructionSequence;
        /// <summary>
        /// Shared by the open, closed and incorrect Mazel graphics so that swapping their
        /// visibility looks like a single Mazel changing pose.
        /// </summary>
        private Point _questionMazelLocation;

        private IProgressDots _progressDots;

        #endregion

        #region Factories

        private readonly IProgressDotsFactory _progressDotsFactory;
        private readonly IParagraphWithHotspotsFactory _paragraphWithHotspotsFactory;
        private readonly IAudioSyncHighlighterFactory _highlighterFactory;

        #endregion

        #region Components and related

        /// <summary>
        /// Recreated for every sentence in SetupSentence; the previous one is disposed first.
        /// </summary>
        private IParagraphWithHotspots _paragraphWithHotspots;
        /// <summary>
        /// Created just before each sentence playback and disposed once that playback has finished.
        /// </summary>
        private IAudioSyncHighlighter _highlighter;
        private AudioSequence _sequence;

        /// <summary>
        /// Target word of the current set, set by SetupWords and read by SetupSentence to cut the
        /// gap.
        /// </summary>
        private string _correctWord;
        private readonly WordMazeData _wordMazeData;

        /// <summary>
        /// Three poses of the same Mazel variant; the states show exactly one of them at a time.
        /// </summary>
        private IGraphic _questionMazelOpen;
        private IGraphic _questionClosedMazel;
        private IGraphic _questionIncorrectMazel;

        #endregion

        private readonly List<IGraphic> _mazelsClosedMouth = new List<IGraphic>();    //The closed variants of the Mazels
        private readonly List<IGraphic> _mazelsOpenMouth = new List<IGraphic>();  //The open variants of the Mazels

        #region Objects

        private IGraphic _questionMazelShadow;

        private IGraphic _wordIllustrationsBackground;

        private IGraphic _mazelSelectionPanel;
        private IGraphic _selectedMazel;

        private IGraphic _mazeInstructionGraphic;
        private IAccelerometerController _accelerometer;
        private IApplication _application;

        #endregion

        #region Data

        /// <summary>
        /// Score buckets keyed by skill name, created on demand by SkillsScores and submitted as a
        /// whole by ScoreData.
        /// </summary>
        private readonly Dictionary<string, ActivityPercentageData> _scoreResponses;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the injected services and loads this dataset's question data, so _wordMazeData is
        /// ready before any state runs.
        /// </summary>
        public WordMaze(ActivityDependencies dependencies, IAccelerometerController accelerometer,
                        IApplication application, IProgressDotsFactory progressDotsFactory, IAudioSyncHighlighterFactory highlighterFactory, IParagraphWithHotspotsFactory paragraphWithHotspotsFactory)
            : base(dependencies)
        {
            _accelerometer = accelerometer;
            _application = application;
            _progressDotsFactory = progressDotsFactory;
            _highlighterFactory = highlighterFactory;
            _paragraphWithHotspotsFactory = paragraphWithHotspotsFactory;
            _questionMazelLocation = new Point(_questionMazelXLocation, _questionMazelYLocation);
            _questionMazelLocation = new Point(_questionMazelXLocation, _questionMazelYLocation);

            // DynamicDataProvider and DataSet come from the Activity base, which is already
            // constructed by this point.
            _wordMazeData = new WordMazeDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _scoreResponses = new Dictionary<string, ActivityPercentageData>();
        }

        #endregion

        #region IActivity Implementation

        /// <summary>
        /// Interaction 0 loads media and 1 positions it; 2 shows the title and waits for the intro
        /// audio, and 3 starts the first select set.
        /// </summary>
        [State(IntroState)]
        public void Intro()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    LoadMedia();
                    return;

                case 1:
                    ConfigureMedia();
                    return;

                case 2:
                    _titleScreen.Visible = true;
                    StateManager.WaitFor(AudioManager.Play(_introAudio));
                    return;

                case 3:
                    // The select phase always starts at the first set.
                    _setIndex = 0;
                    StateManager.GoToState(SelectWordState);
                    return;

                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        /// <summary>
        /// Starts one select-phase set: it resets the Mazel to its closed pose, lays out the three
        /// words, plays the instructions and finally opens the Mazel and enables input.
        /// </summary>
        [State(SelectWordState)]
        public void SelectWord()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    
                    DisableUserInput(true);
                    Show(_background);
                    Hide(_questionMazelOpen);
                    Show(_questionClosedMazel);
                    Hide(_questionIncorrectMazel);
                    Show(_questionMazelShadow);
                    _titleScreen.Dispose();
                    _progressDots.Show();
                    // Also bumps NumPossible for this set's skill, so the skill counts one
                    // possible point for the select phase.
                    SetupWords();

                    return;

                case 1:
                    StateManager.WaitFor(Delay(500));
                    return;

                case 2:
                    // Only the first set plays instruct1 with its pause; for later sets
                    // interactions 2 and 3 break out without registering any wait.
                    if (_setIndex == 0)
                    {
                        HighlightWords();
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                        return;
                    }
                    break;

                case 3:                  
                    if (_setIndex == 0)
                    {
                        StateManager.WaitFor(Delay(750));
                        return;
                    }
                    break;

                // The spoken prompt shrinks as sets go on: set 0 plays instruct22, the word and
                // instruct23; set 1 plays instruct24 and the word; every later set plays the word
                // alone.
                case 4:
                    UnhighlightWords();
                    if (_setIndex == 0)
                    {
                        _selectInstructionSequence = InitializeAudioSequence(new[] { _instruct22, _correctWordAudio, _instruct23 });
                    }
                    else if (_setIndex == 1) 
                    {                        
                        _selectInstructionSequence = InitializeAudioSequence(new[] { _instruct24, _correctWordAudio });
                    }
                    else
                    {                        
                        _selectInstructionSequence = InitializeAudioSequence(new[] { _correctWordAudio });
                    }                   

                    StateManager.WaitFor(AudioManager.PlayInstruction(_selectInstructionSequence));
                    return;

                case 5:
                    // The open pose is the hit target that WordDragFinished tests, so it must be
                    // showing when input is enabled.
                    Show(_questionMazelOpen);
                    Hide(_questionClosedMazel);
                    Hide(_questionIncorrectMazel);
                    EnableUserInput(15000);
                    return;

                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        /// <summary>
        /// Closes the Mazel on the word, plays a random eat sound with the word, optionally says it
        /// in the student's L1, and then either moves to the next set or switches to the drag
        /// phase.
        /// </summary>
        [State(SelectedCorrectState)]
        public void SelectedCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _correctButton.StopFlashing();
                    _correctButton.Unhighlight();
                    Hide(_questionMazelOpen);
                    Hide(_questionIncorrectMazel);
                    Show(_questionClosedMazel);
                    // Next(count) gives 0 to count − 1; with two loaded variants it picks index 0
                    // or 1.
                    int eatRan = RandomFactory.Next(_mazelCorrectSfx.Count);
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_mazelCorrectSfx[eatRan], _correctWordAudio))); //plays the correct Mazel SFX with the word

                    return;

                case 1:
                    StateManager.WaitFor(Delay(MazelToMazeSlideTime));
                    return;

                case 2:
                    // Non-English learners hear the translated word loaded in SetupWords; Spanish
                    // learners skip it when the target word is "an", and so do English learners.
                    if (Student.L1 != Language.English)
                    {
                        if (Student.L1 == Language.Spanish && _wordMazeData.QuestionDatas[_setIndex].TargetWord == "an")
                        {
                            break;
                        }
                        StateManager.WaitFor(AudioManager.PlayInstruction(_correctWordAudioL1));    //plays the correct word in the student's L1 language
                        return;
                    }
                    break;

                case 3:
                    StateManager.WaitFor(Delay(1000));
                    return;

                case 4:
                    _incorrectCount = 0;
                    _attemptNumber = 0;
                    _questionIndex++;
                    // With 3 sets, _setIndex 0 and 1 advance to the next select set, while 2
                    // resets to 0, hides the words and starts the drag phase.
                    if (_setIndex < (_wordMazeData.QuestionDatas.Count - 1))
                    {
                        _setIndex++;
                        StateManager.GoToState(SelectWordState);
                        return;
                    }
                    _setIndex = 0;
                    HideWords();
                    StateManager.GoToState(DragWordState);
                    return;

                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        /// <summary>
        /// Shows the incorrect pose with its sound, reopens the Mazel, then either repeats the
        /// prompt or shows the hint before enabling input again.
        /// </summary>
        [State(SelectedIncorrectState)]
        public void SelectedIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //Feed an incorrect word to the Mazel 
                    StateManager.WaitFor(AudioManager.Play(_mazelIncorrectSfx));
                    Hide(_questionMazelOpen);
                    Hide(_questionClosedMazel);
                    Show(_questionIncorrectMazel);
                    return;

                case 1:
                    StateManager.WaitFor(Delay(500));
                    return;

                case 2:
                    Show(_questionMazelOpen);
                    Hide(_questionClosedMazel);
                    Hide(_questionIncorrectMazel);
                    // After the first wrong drop (_incorrectCount 1) the prompt with the word
                    // repeats; after the second, the correct button flashes and the hint audio
                    // plays.
                    if (_incorrectCount < 2)
                    {
                        _selectInstructionSequence = InitializeAudioSequence(new[] { _instruct30, _correctWordAudio });
                        StateManager.WaitFor(AudioManager.PlayInstruction(_selectInstructionSequence));              
                        return;
                    }
                    else
                    {
                        _correctButton.StartFlashing();
                        _correctButton.Highlight();
                        // This sequence is not handed to WaitFor, and the break leaves the step
                        // without registering a wait.
                        AudioManager.PlayInstruction(new AudioSequence(_instruct29, _correctWordAudio));
                        break;
                    }

                case 3:
                    EnableUserInput(15000);
                    return;

                default:
                    StateManager.RepeatInteraction();
                    return;
            }

        }

        /// <summary>
        /// Builds the sentence with a gap for the current set, shows its illustration, reads the
        /// sentence with word highlighting, plays the drag prompt and enables input.
        /// </summary>
        [State(DragWordState)]
        public void DragWord()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    SetupWords();
                    SetupSentence();
                    Hide(_questionMazelOpen);
                    Hide(_questionClosedMazel);
                    Hide(_questionIncorrectMazel);
                    Hide(_questionMazelShadow);
                    Hide(_sentenceBackground1);
                    Hide(_sentenceBackground2);
                    Show(_wordIllustrations[_setIndex]);
                    Show(_wordIllustrationsBackground);
                    Show(_sentenceBackground);
                    // The first set waits on instruct4 here; the sentence sequence and highlighter
                    // are built in the same step so that interaction 1 can play them.
                    if (_setIndex == 0)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    }
                    _sequence = InitializeAudioSequence(_sentenceAudio);
                    // Binds the sentence audio to the words of the gapped paragraph so the words
                    // are highlighted in step with the audio.
                    _highlighter = _highlighterFactory.Create(_sequence, _paragraphWithHotspots.CurrentParagraph, false);
                    return;

                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_sequence));
                    return;

                case 2:
                    // The highlighter only lasts for one playback; DraggedCorrect creates a fresh
                    // one for the completed sentence.
                    _highlighter.Dispose();
                    HighlightWords();
                    if (_setIndex == 0)
                    {
                        // As in SelectWord, the prompt shrinks by set: set 0 adds instruct6, set 1
                        // stops after the word, and later sets play only the word.
                        _dragInstructionSequence = InitializeAudioSequence(new[] { _instruct5, _correctWordAudio, _instruct6 });
                    }
                    else if (_setIndex == 1)
                    {
                        _dragInstructionSequence = InitializeAudioSequence(new[] { _instruct5, _correctWordAudio });
                    }
                    else
                    {
                        _dragInstructionSequence = InitializeAudioSequence(new[] { _correctWordAudio });
                    }
                    StateManager.WaitFor(AudioManager.PlayInstruction(_dragInstructionSequence));
                    return;

                case 3:
                    EnableUserInput(15000);
                    UnhighlightWords();
                    return;

                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        /// <summary>
        /// Plays a random sentence-correct sound, reads the completed sentence back with
        /// highlighting, and then advances to the next drag set or to the reward screen.
        /// </summary>
        [State(DraggedCorrectState)]
        public void DraggedCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _correctButton.StopFlashing();
                    _correctButton.Unhighlight();
                    int eatRan = RandomFactory.Next(_sentenceCorrectSfx.Count);
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_sentenceCorrectSfx[eatRan])));
                    return;

                case 1:
                    StateManager.WaitFor(Delay(1000));
                    // Built after SentenceDragFinished has set the paragraph to its correct text,
                    // so the read-back highlights the full sentence.
                    _sequence = InitializeAudioSequence(_sentenceAudio);
                    _highlighter = _highlighterFactory.Create(_sequence, _paragraphWithHotspots.CurrentParagraph, false);
                    return;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_sequence));
                    return;

                case 3:
                    _highlighter.Dispose();
                    StateManager.WaitFor(Delay(500));
                    return;

                case 4:
                    _incorrectCount = 0;
                    _attemptNumber = 0;
                    _questionIndex++;
                    // After the last set the words are disabled so no further drags start while
                    // the reward screen runs.
                    if (_setIndex < (_wordMazeData.QuestionDatas.Count - 1))
                    {
                        _setIndex++;
                        StateManager.GoToState(DragWordState);
                    }
                    else
                    {
                        foreach (WordButton word in _words)
                        {
                            word.Disable();
                        }
                        StateManager.GoToState(RewardScreenState);
                    }
                    return;

                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }
      
        /// <summary>
        /// Plays the wrong-sentence sound, then either repeats the drag prompt with the words
        /// highlighted or flashes the correct button as a hint, then enables input.
        /// </summary>
        [State(DraggedIncorrectState)]
        public void DraggedIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.Play(_sentenceIncorrectSfx));
                    return;

                case 1:
                    StateManager.WaitFor(Delay(500));
                    return;

                case 2:
                    if (_incorrectCount < 2)
                    {
                        HighlightWords();
                        // Unlike DragWord, this always uses the full three-part prompt whatever
                        // the set index.
                        _dragInstructionSequence = new AudioSequence(_instruct5, _correctWordAudio, _instruct6);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_dragInstructionSequence));
                    }
                    else
                    {
                        _correctButton.StartFlashing();
                        _correctButton.Highlight();
                        // Not handed to WaitFor; the break leaves this step without a registered
                        // wait.
                        AudioManager.PlayInstruction(new AudioSequence(_instruct29, _correctWordAudio));
                        break;
                    }
                    return;

                case 3:
                    EnableUserInput(15000);
                    return;

                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        /// <summary>
        /// Submits the per-skill scores first, then shows the nav bar and plays the LetsGo prompt.
        /// </summary>
        [State(RewardScreenState)]
        public void RewardScreen()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    ScoreData();
                    return;

                case 1:
                    EnableUserInput(15000);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio));
                    break;

                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        #endregion

        #region MediaHandlers
        
        /// <summary>
        /// Highlights the LetsGo nav button for as long as the audio record named "LetsGo", loaded
        /// in LoadMedia, is playing; AudioManager_AudioStopped undoes it.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "LetsGo":
                    NavBar.Highlight(NavBarButton.LetsGo);
                    break;
            }

            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "LetsGo":
                    NavBar.Unhighlight(NavBarButton.LetsGo);
                    break;
            }
            
            base.AudioManager_AudioStopped(sender, e);
        }

        /// <summary>
        /// Stops any prompt when a drag starts and lifts the grabbed text above the other two word
        /// texts.
        /// </summary>
        public void WordPressBegan(object sender, PressEventArgs e)
        {
            AudioManager.InterruptAllAudio();
            UnhighlightWords();
            var button = sender as WordButton;
            button.Text.ZIndex = 101;
        }

        /// <summary>
        /// Input is disabled first so no other drag begins while this drop is handled; each handler
        /// path either re-enables input or changes state. In any other state no handler runs and
        /// input stays disabled.
        /// </summary>
        public void WordPressEnded(object sender, PressEventArgs e)
        {
            DisableUserInput(true);

            var button = (WordButton) sender;
            button.Text.ZIndex = 100;
            switch (StateManager.State)
            {
                case SelectWordState:
                case SelectedIncorrectState:
                    WordDragFinished(button, e);
                    break;

                case DragWordState:
                case DraggedIncorrectState:
                    SentenceDragFinished(button, e);
                    break;
            }

        }

        /// <summary>
        /// Handles a word dropped while feeding the Mazel.
        /// </summary>
        /// <param name="dragged">The WordButton that was dragged</param>
        /// <param name="e">The press event</param>
        private void WordDragFinished(WordButton dragged, PressEventArgs e)
        {
            // A drop that misses the open Mazel is not an attempt: the word slides home and input
            // comes back.
            if (!_questionMazelOpen.HitTest(e.Point))
            {
                EnableUserInput(15000);
                dragged.Unhighlight();
                dragged.SlideHome();
                return;
            }

            // Only drops on the Mazel count as attempts, so _attemptNumber counts wrong drops plus
            // the final correct one.
            _attemptNumber++;
            _selectedWordButton = dragged;
            bool correct = dragged.IsCorrect;

            if (!correct)
            {
                _incorrectCount++;
                // _incorrectCount was just incremented, so isFirstAttempt is false here;
                // ScoreQuestion still logs the response without changing NumCorrect.
                ScoreQuestion(isCorrect: correct, isFirstAttempt: _incorrectCount == 0);
                // A wrong word is greyed and disabled, so it cannot be picked again; with three
                // buttons a question therefore gets at most two wrong drops.
                dragged.Gray();
                dragged.Disable();
                dragged.SlideHome();
                _progressDots.SetStatus(ProgressDotStatus.Incorrect, _questionIndex);
                StateManager.GoToState(SelectedIncorrectState);
            }
            else
            {
                HideCorrectWord();
                ScoreQuestion(isCorrect: correct, isFirstAttempt: _incorrectCount == 0);
                // Reward by wrong drops before the correct one: 0 gives a blue bit and a Correct
                // dot, 1 gives green and IncorrectTwice, and 2 gives red with the dot left at the
                // Incorrect status set by the last wrong drop.
                if (_incorrectCount == 0)
                {
                    _progressDots.SetStatus(ProgressDotStatus.Correct, _questionIndex);
                    RewardManager.AddBoosterBit(BoosterBitColor.Blue);
                }
                else if (_incorrectCount == 1)
                {
                    _progressDots.SetStatus(ProgressDotStatus.IncorrectTwice, _questionIndex);
                    RewardManager.AddBoosterBit(BoosterBitColor.Green);
                }
                else
                {
                    RewardManager.AddBoosterBit(BoosterBitColor.Red);
                }

                StateManager.GoToState(SelectedCorrectState);
            }
        }

        /// <summary>
        /// Drag-phase counterpart of WordDragFinished: a drop counts only when it lands on a
        /// sentence hotspot, and a correct drop reveals the full sentence, possibly moving it to
        /// the larger panel.
        /// </summary>
        private void SentenceDragFinished(WordButton dragged, PressEventArgs e)
        {
            // Converts the screen drop point to paragraph-local coordinates: a drop at (300, 400)
            // with the panel at (25, 350) and the paragraph offset (10, 20) is tested at (265,
            // 30).
            int index =
                _paragraphWithHotspots.DropWordHitTest(e.Point - (_sentenceBackground.Location + _paragraphWithHotspots.CurrentParagraph.Location), dragged.Text.GetText());

            // −1 means the drop hit no hotspot; this is handled like a miss and does not count as
            // an attempt.
            if (index == -1)
            {
                EnableUserInput(15000);
                dragged.Unhighlight();
                dragged.SlideHome();
                return;
            }
            _attemptNumber++;
            _selectedWordButton = dragged;
            bool correct = dragged.IsCorrect;

            if (!correct)
            {           
                _incorrectCount++;              
                ScoreQuestion(isCorrect: correct, isFirstAttempt: _incorrectCount == 0);
                dragged.Gray();
                dragged.Disable();
                dragged.SlideHome();
                _progressDots.SetStatus(ProgressDotStatus.Incorrect, _questionIndex);
                StateManager.GoToState(DraggedIncorrectState);
            }
            else
            {
                // The completed sentence is measured against the first panel with a 30-point
                // margin; if it is too wide, the paragraph moves to the second panel, reparented
                // and repositioned before it is recentred below.
                _sentence.SetText(_wordMazeData.QuestionDatas[_setIndex].TargetSentenceText);
                if (_sentence.Width >= (_sentenceBackground1.Width - 30))
                {
                    _sentenceBackground.Visible = false;
                    _sentenceBackground = _sentenceBackground2;
                    _sentenceBackground.Location = _sentenceLocation2;
                    _paragraphWithHotspots.CurrentParagraph.ChangeParentTo(_sentenceBackground);
                    _sentenceBackground.Visible = true;
                }
                _paragraphWithHotspots.SetParagraphToCorrect(_sentence.GetText());
                _paragraphWithHotspots.CurrentParagraph.CenterAndLeftJustifyOnParent();                
                HideCorrectWord();
                ScoreQuestion(isCorrect: correct, isFirstAttempt: _incorrectCount == 0);
                // Same reward ladder as the select phase: blue for no wrong drops, green for one,
                // red for two.
                if (_incorrectCount == 0)
                {
                    _progressDots.SetStatus(ProgressDotStatus.Correct, _questionIndex);
                    RewardManager.AddBoosterBit(BoosterBitColor.Blue);
                }
                else if (_incorrectCount == 1)
                {
                    _progressDots.SetStatus(ProgressDotStatus.IncorrectTwice, _questionIndex);
                    RewardManager.AddBoosterBit(BoosterBitColor.Green);
                }
                else
                {
                    RewardManager.AddBoosterBit(BoosterBitColor.Red);
                }
                StateManager.GoToState(DraggedCorrectState);
            }
        }

        /// <summary>
        /// Unhooks and disposes the word buttons before the base class handles the LetsGo
        /// navigation.
        /// </summary>
        public override void LetsGo()
        {
            ActivityCleanUp();
            base.LetsGo();
        }

        #endregion
                
        /// <summary>
        /// Loads every graphic and audio the states use, builds the progress dots and the three
        /// reusable word buttons, and registers a wait on the dots' download.
        /// </summary>
        private void LoadMedia()
        {
            _titleScreen = InitializeGraphic("Title_Screen");
            _background = InitializeGraphic("background");
            // Picks one Giant_Mazel variant at random; Next(1, n + 1) returns 1 to n, so with 3
            // matching graphics num is 1, 2 or 3, and the closed and incorrect poses use the same
            // num so the three poses match.
            int numImages = MediaSet.Graphics.Count(x => x.Key.Contains("Giant_Mazel_Open"));
            int num = RandomFactory.Next(1, numImages + 1);
            _questionMazelOpen = InitializeGraphic("Giant_Mazel_Open" + num, null, true);
            _questionClosedMazel = InitializeGraphic("Giant_Mazel_Closed" + num);
            _questionIncorrectMazel = InitializeGraphic("Giant_Mazel_Incorrect" + num);
            _questionMazelShadow = InitializeGraphic("Mazel_Shadow_Large");
            _questionMazelOpen.ZIndex = 1;
            _questionClosedMazel.ZIndex = 1;
            _questionIncorrectMazel.ZIndex = 1;
           
            _sentenceBackground1 = InitializeGraphic("Sentence_Panel1");
            _sentenceBackground2 = InitializeGraphic("Sentence_Panel2");
            // One illustration per question set, named TargetSentenceGraphic1 upward to match
            // _setIndex + 1.
            _wordIllustrations = new IGraphic[_wordMazeData.QuestionDatas.Count];
            for (int i = 0; i < _wordIllustrations.Length; i++)
            {
                _wordIllustrations[i] = InitializeGraphic("TargetSentenceGraphic" + (i + 1));
                _wordIllustrations[i].ZIndex = 1;
            }
            _wordIllustrationsBackground = InitializeGraphic("Icon_Shadow");

            _introAudio = InitializeAudio("Title", AudioType.Vo, AudioRequirement.Essential, true);
            // Variants are counted by name substring and then loaded as "MazelCorrectEat1",
            // "MazelCorrectEat2" and so on, so the media names must be numbered from 1 without
            // gaps.
            int numSfx = MediaSet.Audios.Count(x => x.Key.Name.Contains("MazelCorrectEat"));
            for (int i = 0; i < numSfx; i++)
            {
                _mazelCorrectSfx.Add(InitializeAudio("MazelCorrectEat" + (i +1), AudioType.Sfx, AudioRequirement.Essential, true));
            }
            numSfx = MediaSet.Audios.Count(x => x.Key.Name.Contains("SentenceCorrect"));
            for (int i = 0; i < numSfx; i++)
            {
                _sentenceCorrectSfx.Add(InitializeAudio("SentenceCorrect" + (i + 1), AudioType.Sfx, AudioRequirement.Essential, true));
            }
            _sentenceIncorrectSfx = InitializeAudio("SentenceIncorrect", AudioType.Sfx, AudioRequirement.Essential, true);
            _mazelIncorrectSfx = InitializeAudio("MazelIncorrectEat", AudioType.Sfx, AudioRequirement.Essential, true);
            _instruct1 = InitializeAudio("instruct1", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct2 = InitializeAudio("instruct2", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct3 = InitializeAudio("instruct3", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct4 = InitializeAudio("instruct4", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct5 = InitializeAudio("instruct5", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct6 = InitializeAudio("instruct6", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct7 = InitializeAudio("instruct7", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct8 = InitializeAudio("instruct8", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct9 = InitializeAudio("instruct9", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct22 = InitializeAudio("instruct22", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct23 = InitializeAudio("instruct23", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct24 = InitializeAudio("instruct24", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct25 = InitializeAudio("instruct25", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct26 = InitializeAudio("instruct26", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct27 = InitializeAudio("instruct27", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct28 = InitializeAudio("instruct28", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct29 = InitializeAudio("instruct29", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct30 = InitializeAudio("instruct30", AudioType.Vo, AudioRequirement.Essential, true);
            _instruct31 = InitializeAudio("instruct31", AudioType.Vo, AudioRequirement.Essential, true);
            _letsGoAudio = InitializeAudio("LetsGo", AudioType.Vo, AudioRequirement.Essential, true);

            // Two dots per set, one for the select phase and one for the drag phase.
            _numQuestions = _wordMazeData.QuestionDatas.Count * 2;
            _progressDots = _progressDotsFactory.Create(_numQuestions, 5);
            StateManager.WaitFor(_progressDots.Download());
           
            // Each button gets its own panel, highlight panel and white text; the same three
            // buttons are reused by SetupWords for every set.
            _words = new WordButton[3];
            for (int i = 0; i < _words.Length; i++)
            {
                IGraphic buttonBackground = InitializeGraphic("word_panel");
                IGraphic highlightedBackground = InitializeGraphic("word_panel_highlight");
                buttonBackground.ZIndex = WordBackgroundZIndex;
                highlightedBackground.ZIndex = WordBackgroundZIndex;
                IText buttonText = InitializeText("", WordFontSize);
                buttonText.SetColor(Colors.White);
                buttonText.ZIndex = WordZIndex;
                _words[i] = new WordButton(buttonText, buttonBackground, highlightedBackground);

            }
                    
        }

        /// <summary>
        /// Positions and hides the loaded media and subscribes the word buttons to the press
        /// handlers; it relies on LoadMedia having run in the previous interaction.
        /// </summary>
        private void ConfigureMedia()
        {
            SetLocationAndHide(_titleScreen, _origin);
            SetLocationAndHide(_background, _origin);

                       
            foreach (WordButton wordButton in _words)
            {
                wordButton.PressBegan += WordPressBegan;
                wordButton.PressEnded += WordPressEnded;
            }

            foreach (IGraphic image in _wordIllustrations)
            {
                // With the registration point at top centre, Location (400, 50) centres each
                // illustration horizontally on x = 400.
                image.RegPoint = new Point(image.Width / 2, 0);
                image.Location = _sentenceGraphicLocation;
                Hide(image);
            }
            _wordIllustrationsBackground.RegPoint = new Point(_wordIllustrationsBackground.Width / 2, 0);
            // The shadow sits 5 points below the illustrations' shared location and is centred the
            // same way.
            _wordIllustrationsBackground.Location = new Point(_wordIllustrations[0].Location.X, _wordIllustrations[0].Location.Y + 5);
            Hide(_wordIllustrationsBackground);
            _sentenceBackground1.ZIndex = SentenceZIndex;
            _sentenceBackground2.ZIndex = SentenceZIndex;

            _progressDots.Initialize();
            _progressDots.CenterOnScreenAtY(555);

            NavBar.LegacyShow();
            _progressDots.Hide();
            SetLocationAndHide(_questionMazelOpen, _questionMazelLocation);
            SetLocationAndHide(_questionClosedMazel, _questionMazelLocation);
            SetLocationAndHide(_questionIncorrectMazel, _questionMazelLocation);
            // Places the shadow's vertical centre on the Mazel's bottom edge: with the Mazel at y
            // 50, height 300 and a shadow height of 40, the shadow goes to y 330.
            SetLocationAndHide(_questionMazelShadow, new Point(_questionMazelXLocation, _questionMazelOpen.Location.Y + _questionMazelOpen.Height - _questionMazelShadow.Height / 2));
        }

        #region Helper Methods
        private void Show(ISprite sprite)
        {
            sprite.Visible = true;
        }

        private void ShowWords()
        {
            foreach (WordButton word in _words)
            {
                word.Show();
            }
        }

        private void Hide(ISprite sprite)
        {
            sprite.Visible = false;
        }

        private void HideWords()
        {
            foreach (WordButton word in _words)
            {
                word.Hide();
            }
        }

        /// <summary>
        /// First throws if no button is correct; SetupWords always gives the target word to one
        /// slot, and if a distractor equals the target, the earliest matching slot is used.
        /// </summary>
        private void HideCorrectWord()
        {
            _words.First(word => word.IsCorrect).HideCorrectText();
        }

        private void SetLocationAndHide(ISprite sprite, Point location)
        {
            sprite.Location = location;
            Hide(sprite);
        }

        /// <summary>
        /// Shuffles the target word and two distractors of the current set into the three button
        /// slots, resets each button's state, and loads the target word audio for this set.
        /// </summary>
        private void SetupWords()
        {
            // SetupWords runs once per set in each phase, so every set adds two possible points to
            // its skill.
            SkillsScores.NumPossible++;
            var allWords = new List<string>
                {_wordMazeData.QuestionDatas[_setIndex].TargetWord, _wordMazeData.QuestionDatas[_setIndex].DistractorOne, _wordMazeData.QuestionDatas[_setIndex].DistractorTwo};
            _correctWord = _wordMazeData.QuestionDatas[_setIndex].TargetWord;
            // Reloaded per set from "TargetWord" + set number; the L1 version is loaded only for
            // non-English learners and is played only in SelectedCorrect.
            _correctWordAudio = InitializeAudio("TargetWord" + (_setIndex + 1), AudioType.Vo, AudioRequirement.Essential, true);
            if (Student.L1 != Language.English)
            {
                _correctWordAudioL1 = InitializeAudio("TargetWord" + (_setIndex + 1), AudioType.TranslatedVo, AudioRequirement.Essential, true);
            }

            // Random draw without replacement: starting from [target, d1, d2], drawing index 1
            // puts d1 in slot 0 and leaves [target, d2], and so on until all three slots are
            // filled.
            int wordOrderIndex = 0;
            while (allWords.Count > 0)
            {
                int random = RandomFactory.Next(0, allWords.Count);
                string word = allWords[random];
                _words[wordOrderIndex].SetLocation(_wordBackgroundLocations[wordOrderIndex]);
                _words[wordOrderIndex].SetBackgroundLocation(_wordBackgroundHighlightLocations[wordOrderIndex]);
                _words[wordOrderIndex].Enable();
                _words[wordOrderIndex].Unhighlight();
                _words[wordOrderIndex].Ungray();
                _words[wordOrderIndex].SetText(word);
                _words[wordOrderIndex].IsCorrect = word == _correctWord;
                _words[wordOrderIndex].SetDraggable(true);

                if (_words[wordOrderIndex].IsCorrect)
                {
                    _correctButton = _words[wordOrderIndex];
                }
                allWords.RemoveAt(random);
                wordOrderIndex++;
            }
            ShowWords();
        }

        /// <summary>
        /// Builds the gapped sentence for the current set, chooses a panel by width, and recreates
        /// the hotspot paragraph with the target word as its answer.
        /// </summary>
        private void SetupSentence()
        {
            if (_sentence != null)
            {
                _sentence.Dispose();
            }
            _sentenceAudio = InitializeAudio("TargetSentence" + (_setIndex + 1), AudioType.Vo, AudioRequirement.Essential, true);
            string questionSentence = _wordMazeData.QuestionDatas[_setIndex].TargetSentenceText;           
            // Replaces the first case-insensitive match of the target with "_": "The cat sat."
            // with "cat" becomes "The _ sat."; the target word must occur in the sentence text.
            int index = questionSentence.IndexOf(_correctWord, StringComparison.OrdinalIgnoreCase);
            questionSentence = questionSentence.Remove(index, _correctWord.Length);
            questionSentence = questionSentence.Insert(index, "_");

            // Used only to measure width, with the gap widened to ten underscores so the panel
            // choice allows for the displayed blank.
            IText underbar = InitializeText(questionSentence.Replace("_", "__________"));
            underbar.FontSize = WordFontSize;
            _sentence = InitializeText(questionSentence);
            _sentence.ZIndex = SentenceZIndex;
            _sentence.SetColor(Colors.White);
            _sentence.FontSize = WordFontSize;
            
            // The first panel is used when the measured line fits with a 40-point margin;
            // otherwise the second panel is placed at its own location.
            if (underbar.Width < _sentenceBackground1.Width - 40)
            {
                _sentenceBackground = _sentenceBackground1;
                _sentenceBackground.Location = _sentenceLocation1;
            }
            else
            {
                _sentenceBackground = _sentenceBackground2;
                _sentenceBackground.Location = _sentenceLocation2;
            }
            
            // The previous sentence's paragraph is disposed before a new one is created, so only
            // one set of hotspots is live at a time.
            if (_paragraphWithHotspots != null)
            {
                _paragraphWithHotspots.Dispose();
            }
            var correctWords = new List<string> {_correctWord};
            // The paragraph is sized to the chosen panel and given the target word as its only
            // correct word.
            _paragraphWithHotspots = _paragraphWithHotspotsFactory.Create(_sentence.GetText(), correctWords, null, WordFontSize, (int)_sentenceBackground.Width, (int)_sentenceBackground.Height, false);
            _paragraphWithHotspots.CurrentParagraph.SetColor(Colors.White);
            _paragraphWithHotspots.Enable();
            _paragraphWithHotspots.CurrentParagraph.ChangeParentTo(_sentenceBackground);
            _paragraphWithHotspots.CurrentParagraph.CenterAndLeftJustifyOnParent();
            _paragraphWithHotspots.SetUpHotSpots();
            // Placed one layer above its panel so the text draws on top of it.
            _paragraphWithHotspots.CurrentParagraph.ZIndex = _sentenceBackground.ZIndex + 1;
        }

        private void HighlightWords()
        {
            foreach (WordButton word in _words)
            {
                word.Highlight();
            }
        }

        private void UnhighlightWords()
        {
            foreach (WordButton word in _words)
            {
                word.Unhighlight();
            }
        }

        /// <summary>
        /// Score bucket for the current set's skill, created with zero counts the first time that
        /// skill is seen; sets that share a skill share a bucket.
        /// </summary>
        private ActivityPercentageData SkillsScores
        {
            get
            {
                string skill = _wordMazeData.QuestionDatas[_setIndex].SkillName;
                if (!_scoreResponses.ContainsKey(skill))
                {
                    _scoreResponses[skill] = new ActivityPercentageData {NumCorrect = 0, NumPossible = 0};
                }
                return _scoreResponses[skill];
            }
        }

        /// <summary>
        /// Logs one response per scored drop: 0 for correct, 1 when the wrong word equals
        /// DistractorOne, and 2 for any other wrong word. For example, a second drop of
        /// DistractorTwo on set 3 logs Response 2, AttemptNumber 2, QuestionNumber 3.
        /// </summary>
        private void ScoreQuestion(bool isCorrect, bool isFirstAttempt)
        {
            int response = 0;

            if (!isCorrect)
            {
                response = _selectedWordButton.Text.GetText() == _wordMazeData.QuestionDatas[_setIndex].DistractorOne ? 1 : 2;
            }

            var data = new ActivityQuestionInfo
                {Response = Convert.ToInt16(isCorrect ? 0 : response), AttemptNumber = Convert.ToInt16(_attemptNumber), QuestionNumber = Convert.ToInt16(_setIndex + 1)};
            SkillsScores.Responses.Add(data);

            // Only a correct drop with no earlier wrong drop on that question adds to NumCorrect.
            if (isFirstAttempt)
            {
                if (isCorrect)
                {
                    SkillsScores.NumCorrect++;
                }
            }
        }

        /// <summary>
        /// Hands every skill bucket to the base class at once, so it must run after the last set
        /// has been scored.
        /// </summary>
        private void ScoreData()
        {
            SetPercentageScoresData(_scoreResponses);
        }

        /// <summary>
        /// Unsubscribes both press handlers before disposing each button so that no event reaches a
        /// disposed button.
        /// </summary>
        private void ActivityCleanUp()
        {
            foreach (WordButton word in _words)
            {
                word.PressBegan -= WordPressBegan;
                word.PressEnded -= WordPressEnded;
                word.Dispose();
            }
        }

        #endregion
               
        #region Test Members

        /// <summary>
        /// Read-only views of private state for derived test classes.
        /// </summary>
        protected int Test_setIndex
        {
            get { return _setIndex; }
        }

        protected IGraphic Test_sentenceBackground
        {
            get { return _sentenceBackground; }
        }

        protected WordMazeData Test_wordMazeData
        {
            get { return _wordMazeData; }
        }

        protected WordButton[] Test_words
        {
            get { return _words; }
        }

        protected IGraphic Test_questionMazel
        {
            get { return _questionMazelOpen; }
        }
        
        protected IParagraphWithHotspots Test_paragraphWithHotspots
        {
            get { return _paragraphWithHotspots; }
        }

        #endregion
    }
}
