/*
 * Runs a four-word vocabulary lesson as numbered states; each state is a method whose switch on
 * StateManager.Interaction does one step per call, and WaitFor holds the next step until an audio
 * clip, video, animation or delay finishes. For each word the student opens a bottle, sees the
 * word and says whether they know it. A "yes" leads straight to a definition quiz. A wrong answer
 * or a "no" leads through hearing the word, finding it in a sentence, watching an illustration and
 * a second quiz. Progress lives in _persistentData, keyed by each word's two skill names plus
 * word, sentence and correct-words keys, and is sent with SendActivityProgressInformation so Intro
 * can resume at the right word. After word 4, FlashWords picks a word (a missed one when there is
 * any), the student writes a sentence and confirms a three-box rubric, and CloseBottle calls
 * SubmitScores; LetsGo detaches handlers and disposes the animations kept across words.
 */
namespace Imagine.Activities.VocrabIsland
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Framework;
    using QuaviTix;
    using QuaviTix.DynamicDataPOCOs;
    using QuaviTix.Extensions;
    using Interface.Factory;
    using Interface.Attributes;
    using Interface.Components;
    using Interface.Enum;
    using Interface.Event;
    using Interface.Framework;
    using Interface.Manager;
    using Interface.Media;
    using Interface.Sprites;
    using Interface.Static;
    using Media;

    /// <summary>
    /// The VocrabIsland tutorial activity asks the student to use new vocabulary words and sentences.
    /// </summary>
    /// <CreatedFrom>N/A</CreatedFrom>
    /// <AffectsActivityXmlSchema>No</AffectsActivityXmlSchema>
    /// <Status>Development</Status>
    [ProductFeature(Product.Komodo)]
    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Developer)]
    public class VocrabIsland : Activity
    {
        #region Constants

        /// <summary>
        /// The intro state.
        /// </summary>
        protected const int IntroState = 1;

        /// <summary>
        /// The open bottle state.
        /// </summary>
        protected const int OpenBottleState = 2;

        /// <summary>
        /// The show word state.
        /// </summary>
        protected const int ShowWordState = 3;

        /// <summary>
        /// The recognize word state.
        /// </summary>
        protected const int RecognizeWordState = 4;

        /// <summary>
        /// Quiz1 state.
        /// </summary>
        protected const int QuizState1 = 5;

        /// <summary>
        /// Quiz1Correct state.
        /// </summary>
        protected const int Quiz1CorrectState = 6;

        /// <summary>
        /// Quiz1Wrong state.
        /// </summary>
        protected const int Quiz1WrongState = 7;

        /// <summary>
        /// The read word state.
        /// </summary>
        protected const int ReadWordState = 8;

        /// <summary>
        /// The show in sentence state.
        /// </summary>
        protected const int ShowInSentenceState = 9;

        /// <summary>
        /// The animation state.
        /// </summary>
        protected const int AnimationState = 10;

        /// <summary>
        /// The Quiz2 state.
        /// </summary>
        protected const int QuizState2 = 11;

        /// <summary>
        /// Quiz2Result state.
        /// </summary>
        protected const int Quiz2ResultState = 12;

        /// <summary>
        /// The Flash Words state.
        /// </summary>
        protected const int FlashWordsState = 13;

        /// <summary>
        /// The Write Sentence state.
        /// </summary>
        protected const int WriteSentenceState = 14;

        /// <summary>
        /// The Submit To Teacher state.
        /// </summary>
        protected const int SubmitToTeacherState = 15;

        /// <summary>
        /// The close bottle state.
        /// </summary>
        protected const int CloseBottleState = 16;

        /// <summary>
        /// The activity height for the bubbles.
        /// </summary>
        private const int ActivityHeight = 600;

        /// <summary>
        /// The activity width for the bubbles.
        /// </summary>
        private const int ActivityWidth = 800;

        #endregion

        #region Private Variables

        /// <summary>
        /// The answer to the multiple choice question.
        /// </summary>
        private string _questionName;

        /// <summary>
        /// The got word right.
        /// </summary>
        private string _gotWordRight;

        /// <summary>
        /// The data.
        /// </summary>
        private readonly VocrabIslandData _data;

        /// <summary>
        /// The open bottle video.
        /// </summary>
        private IVideo _openBottleVideo;

        /// <summary>
        /// The word video.
        /// </summary>
        private IVideo _wordVideo;

        /// <summary>
        /// The close bottle video.
        /// </summary>
        private IVideo _closeBottleVideo;

        /// <summary>
        /// The wave animation.
        /// </summary>
        private IAnimation _waveAnimation;

        /// <summary>
        /// The yes no crab in animation.
        /// </summary>
        private IAnimation _yesNoCrabInAnimation;

        /// <summary>
        /// The yes no crab out animation.
        /// </summary>
        private IAnimation _yesNoCrabOutAnimation;

        /// <summary>
        /// The clapping animation.
        /// </summary>
        private IAnimation _clappingAnimation;

        /// <summary>
        /// The word animation.
        /// </summary>
        private IAnimation _wordAnimation;

        /// <summary>
        /// The screen in crab animation.
        /// </summary>
        private IAnimation _screenInCrabAnimation;

        /// <summary>
        /// The screen out crab animation.
        /// </summary>
        private IAnimation _screenOutCrabAnimation;

        /// <summary>
        /// True if the first quiz has been taken, false otherwise.
        /// </summary>
        private bool _quiz1Taken;

        /// <summary>
        /// True if the read this sentence instruction has been played, false otherwise.
        /// </summary>
        private bool _playedReadSentenceInstruction;

        /// <summary>
        /// The selected answer.
        /// </summary>
        private Answer _selectedAnswer;

        /// <summary>
        /// The rectangle list.
        /// </summary>
        private List<IRectangleSprite> _rectangleList;

        /// <summary>
        /// The word list.
        /// </summary>
        private List<IText> _wordList;

        /// <summary>
        /// The check graphics list.
        /// </summary>
        private List<IGraphic> _checkGraphicsList;

        /// <summary>
        /// The check box sprite list.
        /// </summary>
        private List<IRectangleSprite> _checkBoxSpriteList;

        /// <summary>
        /// Logger.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// The multiple choice game.
        /// </summary>
        private IMultipleChoice _multipleChoice;

        /// <summary>
        /// The multiple choice wait event.
        /// </summary>
        private TaskWaitEvent<IMultipleChoice> _multipleChoiceWaitEvent;

        /// <summary>
        /// The factory for creating multiple choice games.
        /// </summary>
        private readonly IMultipleChoiceFactory _multipleChoiceFactory;

        /// <summary>
        /// The graphic for the island scene in the background.
        /// </summary>
        private IGraphic _islandSceneGraphic;

        /// <summary>
        /// The graphic for the island scene in the background without the bottle.
        /// </summary>
        private IGraphic _emptyIslandGraphic;

        /// <summary>
        /// The graphic for a bottle with a note inside.
        /// </summary>
        private IGraphic _bottleWithNoteGraphic;

        /// <summary>
        /// The graphic for a highlighted bottle.
        /// </summary>
        private IGraphic _highlightBottleGraphic;

        /// <summary>
        /// The paper graphic.
        /// </summary>
        private IGraphic _paperGraphic;

        /// <summary>
        /// The graphic of the word with no sentence context.
        /// </summary>
        private IGraphic _wordGraphic;

        /// <summary>
        /// The graphic for the yes no crab.
        /// </summary>
        private IGraphic _yesNoCrabGraphic;

        /// <summary>
        /// The graphic for the sign crab.
        /// </summary>
        private IGraphic _signCrabGraphic;

        /// <summary>
        /// The check mark button graphic.
        /// </summary>
        private IGraphic _checkMarkButtonGraphic;

        /// <summary>
        /// The check mark button hi graphic.
        /// </summary>
        private IGraphic _checkMarkButtonHiGraphic;

        /// <summary>
        /// The small rubric graphic.
        /// </summary>
        private IGraphic _smallRubricGraphic;

        /// <summary>
        /// The rubric graphic.
        /// </summary>
        private IGraphic _rubricGraphic;

        /// <summary>
        /// The instructions button graphic.
        /// </summary>
        private IGraphic _instructionsButtonGraphic;

        /// <summary>
        /// The instructions button dim graphic.
        /// </summary>
        private IGraphic _instructionsButtonDimGraphic;

        /// <summary>
        /// The use check graphic.
        /// </summary>
        private IGraphic _useCheckGraphic;

        /// <summary>
        /// The spell check graphic.
        /// </summary>
        private IGraphic _spellCheckGraphic;

        /// <summary>
        /// The say check graphic.
        /// </summary>
        private IGraphic _sayCheckGraphic;

        /// <summary>
        /// The yes button.
        /// </summary>
        private IGraphic _yesButtonGraphic;

        /// <summary>
        /// The yes button hi graphic.
        /// </summary>
        private IGraphic _yesButtonHiGraphic;

        /// <summary>
        /// The yes button dim graphic.
        /// </summary>
        private IGraphic _yesButtonDimGraphic;

        /// <summary>
        /// The no button graphic.
        /// </summary>
        private IGraphic _noButtonGraphic;

        /// <summary>
        /// The no button hi graphic.
        /// </summary>
        private IGraphic _noButtonHiGraphic;

        /// <summary>
        /// The no button dim graphic.
        /// </summary>
        private IGraphic _noButtonDimGraphic;

        /// <summary>
        /// The word text sprite.
        /// </summary>
        private IText _wordSprite;

        /// <summary>
        /// The part of speech sprite.
        /// </summary>
        private IText _partOfSpeechText;

        /// <summary>
        /// The are you ready text.
        /// </summary>
        private IText _areYouReadyText;

        /// <summary>
        /// The yes text.
        /// </summary>
        private IText _yesText;

        /// <summary>
        /// The no text.
        /// </summary>
        private IText _noText;

        /// <summary>
        /// The bottle rectangle sprite.
        /// </summary>
        private IRectangleSprite _bottleRectangleSprite;

        /// <summary>
        /// The word box rectangle sprite.
        /// </summary>
        private IRectangleSprite _wordBoxRectangleSprite;

        /// <summary>
        /// The part of speech rectangle sprite.
        /// </summary>
        private IRectangleSprite _partOfSpeechSprite;

        /// <summary>
        /// The yes box rectangle sprite.
        /// </summary>
        private IRectangleSprite _yesBoxRectangleSprite;

        /// <summary>
        /// The no box rectangle sprite.
        /// </summary>
        private IRectangleSprite _noBoxRectangleSprite;

        /// <summary>
        /// The animation rectangle sprite.
        /// </summary>
        private IRectangleSprite _animationRectangleSprite;

        /// <summary>
        /// The blue screen sprite.
        /// </summary>
        private IRectangleSprite _blueScreenSprite;

        /// <summary>
        /// The instruction sprite.
        /// </summary>
        private IRectangleSprite _instructionSprite;

        /// <summary>
        /// The instruction header sprite.
        /// </summary>
        private IRectangleSprite _instructionHeaderSprite;

        /// <summary>
        /// The use check box sprite.
        /// </summary>
        private IRectangleSprite _useCheckBoxSprite;

        /// <summary>
        /// The spell check box sprite.
        /// </summary>
        private IRectangleSprite _spellCheckBoxSprite;

        /// <summary>
        /// The say check box sprite.
        /// </summary>
        private IRectangleSprite _sayCheckBoxSprite;
        
        /// <summary>
        /// The Let's go! Audio.
        /// </summary>
        private IAudio _vocrabIslandAudio;

        /// <summary>
        /// The message in bottle audio 1.
        /// </summary>
        private IAudio _messageInBottleAudio1;

        /// <summary>
        /// The message in bottle audio 2.
        /// </summary>
        private IAudio _messageInBottleAudio2;

        /// <summary>
        /// The read out loud audio.
        /// </summary>
        private IAudio _readOutLoudAudio;

        /// <summary>
        /// The word audio.
        /// </summary>
        private IAudio _wordAudio;

        /// <summary>
        /// The word in sentence audio.
        /// </summary>
        private IAudio _wordInSentenceAudio;

        /// <summary>
        /// The say audio.
        /// </summary>
        private IAudio _sayAudio;

        /// <summary>
        /// The what this word means audio.
        /// </summary>
        private IAudio _whatThisWordMeansAudio;

        /// <summary>
        /// The write your own message audio.
        /// </summary>
        private IAudio _writeOwnMessageAudio;

        /// <summary>
        /// The send your message to your teacher audio.
        /// </summary>
        private IAudio _sendToTeacherAudio;

        /// <summary>
        /// The choose the definition audio.
        /// </summary>
        private IAudio _chooseDefinitionAudio;

        /// <summary>
        /// The then the Word one audio.
        /// </summary>
        private IAudio _thenWordAudio;

        /// <summary>
        /// Click the check mark to submit your answer audio.
        /// </summary>
        private IAudio _clickCheckmarkSubmitAudio;

        /// <summary>
        /// The thats right audio.
        /// </summary>
        private IAudio _thatsRightAudio;

        /// <summary>
        /// The work on another audio.
        /// </summary>
        private IAudio _workOnAnotherAudio;

        /// <summary>
        /// The not quite audio.
        /// </summary>
        private IAudio _notQuiteAudio;

        /// <summary>
        /// The learn more about word audio.
        /// </summary>
        private IAudio _learnMoreAboutAudio;

        /// <summary>
        /// The click on the target word in the sentence audio.
        /// </summary>
        private IAudio _clickTheWordAudio;

        /// <summary>
        /// The when you are done audio.
        /// </summary>
        private IAudio _whenDoneAudio;

        /// <summary>
        /// The read this sentence audio.
        /// </summary>
        private IAudio _readThisSentenceAudio;

        /// <summary>
        /// The the word audio.
        /// </summary>
        private IAudio _theWordAudio;

        /// <summary>
        /// The means audio.
        /// </summary>
        private IAudio _meansAudio;

        /// <summary>
        /// The definition audio.
        /// </summary>
        private IAudio _definitionAudio;

        /// <summary>
        /// The no click on audio.
        /// </summary>
        private IAudio _noClickOnAudio;

        /// <summary>
        /// The write sentence audio.
        /// </summary>
        private IAudio _writeSentenceAudio;

        /// <summary>
        /// The sentence word audio.
        /// </summary>
        private IAudio _sentenceWordAudio;

        /// <summary>
        /// The random audio.
        /// </summary>
        private IAudio _randomAudio;

        /// <summary>
        /// The write sentence not and of the words audio.
        /// </summary>
        private IAudio _doThreeThingsAudio;

        /// <summary>
        /// The rubric instruction audio.
        /// </summary>
        private IAudio _rubricInstructionAudio;

        /// <summary>
        /// The put checks audio.
        /// </summary>
        private IAudio _putChecksAudio;

        /// <summary>
        /// The click green button audio.
        /// </summary>
        private IAudio _clickGreenButtonAudio;

        /// <summary>
        /// The click red button audio.
        /// </summary>
        private IAudio _clickRedButtonAudio;

        /// <summary>
        /// The make sure audio.
        /// </summary>
        private IAudio _makeSureAudio;

        /// <summary>
        /// The icon audio.
        /// </summary>
        private IAudio _iconAudio;

        /// <summary>
        /// The lets go audio.
        /// </summary>
        private IAudio _letsGoAudio;

        /// <summary>
        /// The translated audio.
        /// </summary>
        private IAudio _translatedAudio;

        /// <summary>
        /// The incorrect sentence sequence.
        /// </summary>
        private AudioSequence _incorrectSentenceSequence;

        /// <summary>
        /// The state flag.
        /// </summary>
        private int _stateFlag;

        /// <summary>
        /// A counter.
        /// </summary>
        private int _counter;

        /// <summary>
        /// The randomly generated number.
        /// </summary>
        private int _randNum;

        /// <summary>
        /// The user input.
        /// </summary>
        private readonly List<ITextArea> _userInputs = new List<ITextArea>();

        /// <summary>
        /// The current word to display.
        /// </summary>
        private int _currentWord = 1;

        /// <summary>
        /// The random number generator.
        /// </summary>
        private Random _random;

        /// <summary>
        /// The sentence text factory.
        /// </summary>
        private readonly ISelectableTextFactory _sentenceTextFactory;

        /// <summary>
        /// The sentence text.
        /// </summary>
        private ISelectableText _sentenceText;

        /// <summary>
        /// The correct words.
        /// </summary>
        private Dictionary<int, bool> _correctWords;

        /// <summary>
        /// The incorrect word list.
        /// </summary>
        private List<int> _incorrectWordList;

        /// <summary>
        /// The persistent data.
        /// </summary>
        private readonly Dictionary<string, string> _persistentData = new Dictionary<string, string>();

        /// <summary>
        /// The current word key.
        /// </summary>
        private readonly string _currentWordKey = "currentString";

        /// <summary>
        /// The current sentence key.
        /// </summary>
        private readonly string _currentSentenceKey = "currentSentence";

        /// <summary>
        /// The correct words key.
        /// </summary>
        private readonly string _correctWordsKey = "correctWords";

        /// <summary>
        /// The self report scoring.
        /// </summary>
        private Dictionary<string, short[]> _selfReportScoring;

        /// <summary>
        /// The gloss scoring.
        /// </summary>
        private Dictionary<string, bool> _glossScoring;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VocrabIsland" /> class.
        /// </summary>
        /// <param name="dependencies">The dependencies.</param>
        /// <param name="multipleChoiceFactory">The multiple choice factory.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="sentenceTextFactory">The sentence text factory.</param>
        public VocrabIsland(ActivityDependencies dependencies, IMultipleChoiceFactory multipleChoiceFactory, ILogger logger, ISelectableTextFactory sentenceTextFactory) 
            : base(dependencies)
        {
            // The two factories are kept for later states: InitQuiz uses _multipleChoiceFactory
            // for both quizzes, and ShowSentence uses _sentenceTextFactory to build the clickable
            // sentence for the current word.
            _logger = logger;
            _multipleChoiceFactory = multipleChoiceFactory;
            _sentenceTextFactory = sentenceTextFactory;

            // Loads this dataset's word data once. States index QuestionData by _currentWord - 1,
            // and Intro, FlashWords and SubmitScores read entries 0 to 3, so the data must hold at
            // least four words.
            _data = new VocrabIslandDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            // The pause and resume handlers act only while the state is WriteSentenceState, hiding
            // and then restoring the text areas; LetsGo removes both subscriptions when the
            // activity closes.
            PauseManager.Paused += HideTextAreasOnPause;
            PauseManager.Resumed += ShowTextAreasOnResume;
        }

        #endregion

        #region States

        /// <summary>
        /// Intro state.
        /// </summary>
        [State(IntroState)]
        public void Intro()
        {
            // Step 0 rebuilds progress from saved skill values, step 1 either takes the splash
            // path or jumps straight to the saved word, and steps 2 and 3 play the splash clip and
            // continue to the first bottle.
            switch (StateManager.Interaction)
            {
                // Step 0 creates the scene graphics and works out, from saved data alone, which
                // word the student should resume at; nothing is shown or played yet.
                case 0:
                    _islandSceneGraphic = InitializeGraphic("IslandScene");
                    _emptyIslandGraphic = InitializeGraphic("EmptyBeach");
                    // The wave animation and the two scoring dictionaries outlive a return to this
                    // state, so each is created only while still null and is then reused for every
                    // word.
                    if (_waveAnimation == null)
                    {
                        _waveAnimation = InitializeAnimation("Wave");
                    }

                    if (_selfReportScoring == null)
                    {
                        _selfReportScoring = new Dictionary<string, short[]>();
                        _glossScoring = new Dictionary<string, bool>();
                    }

                    // Both progress strings start empty and are rebuilt from the saved skill
                    // values below, and _correctWords is replaced, so nothing left in memory from
                    // an earlier pass carries over.
                    _persistentData[_currentWordKey] = string.Empty;
                    _persistentData[_correctWordsKey] = string.Empty;
                    _correctWords = new Dictionary<int, bool>();

                    // count ends as the number of words, among the first four, whose definition
                    // skill has a saved value; the step then turns it into the word number to
                    // resume at.
                    var count = 0;
                    for (var i = 0; i < 4; i++)
                    {
                        // SkillNames[0] is the definition key and SkillNames[1] the count key of
                        // word i. Both are trimmed so they match the keys written by the quiz
                        // states, NoClicked and SubmitScores.
                        var definitionKey = _data.QuestionData[i].SkillNames[0].Trim();
                        var countKey = _data.QuestionData[i].SkillNames[1].Trim();

                        // GetActivitySpecific is given an empty default, so a word with nothing
                        // saved yields an empty string and is skipped by the check that follows.
                        _persistentData[definitionKey] = GetActivitySpecific(definitionKey, string.Empty);
                        _persistentData[countKey] = GetActivitySpecific(countKey, string.Empty);

                        if (!string.IsNullOrEmpty(_persistentData[definitionKey]))
                        {
                            count++;
                            // Each word with a saved definition appends one character: "1" when
                            // the value reads true in any letter case, so both "true" and "True"
                            // count, otherwise "0". Saved "true" then "False" for words 1 and 2
                            // gives "10".
                            _persistentData[_correctWordsKey] += _persistentData[definitionKey].ToLower().Equals("true") ? "1" : "0";
                        }
                    }

                    // Turns the string into _correctWords keyed by zero-based position; "10"
                    // becomes {0: true, 1: false}. FlashWords later collects the false entries to
                    // choose which word the sentence should use.
                    if (!string.IsNullOrEmpty(_persistentData[_correctWordsKey]))
                    {
                        for (var i = 0; i < _persistentData[_correctWordsKey].Length; i++)
                        {
                            if (_persistentData[_correctWordsKey][i].ToString() == "1")
                            {
                                _correctWords.Add(i, true);
                            }
                            else
                            {
                                _correctWords.Add(i, false);
                            }
                        }
                    }

                    // Nothing saved means a fresh start: the word key is set to null, which step 1
                    // treats like an empty string and so loads the splash clip.
                    if (count == 0)
                    {
                        _persistentData[_currentWordKey] = null;
                        break;
                    }

                    // Resume at the word after the last saved one. Two saved words give count 2
                    // and a stored word key of "3"; all four saved give "5", which step 1 reads as
                    // past the last word.
                    count++;
                    _persistentData[_currentWordKey] = count.ToString();

                    break;

                // Set and resize scene
                case 1:
                    // The scene is stretched to the full 800 by 600 activity size before the
                    // branch below, so it is sized whichever path step 1 takes.
                    _islandSceneGraphic.Resize(ActivityWidth, ActivityHeight);
                    _islandSceneGraphic.Location = new Point(0, 0);

                    if (string.IsNullOrEmpty(_persistentData[_currentWordKey]))
                    {
                        // Only the fresh-start path loads the splash clip; steps 2 and 3, which
                        // play it and then open the first bottle, are reached only from here.
                        _vocrabIslandAudio = InitializeAudio("SplashScreen", AudioType.Sfx, AudioRequirement.Required);
                    }
                    else if (Convert.ToInt32(_persistentData[_currentWordKey]) > 4)
                    {
                        // A value above 4 means all four words were done, so the activity resumes
                        // at sentence writing with _currentWord set to 4, the last word;
                        // FlashWords then stores 5 again as the next word.
                        _currentWord = 4;
                        StateManager.GoToState(FlashWordsState);
                    }
                    else
                    {
                        // Otherwise resume at the stored word, for example 3, skipping the splash
                        // clip and going straight to that word's bottle.
                        _currentWord = Convert.ToInt32(_persistentData[_currentWordKey]);
                        StateManager.GoToState(OpenBottleState);
                    }

                    break;

                // Play "Let's go" audio
                case 2:
                    // Only the splash path reaches this step, since the other two branches of step
                    // 1 call GoToState.
                    StateManager.WaitFor(AudioManager.Play(_vocrabIslandAudio));
                    break;

                // Go to next state
                case 3:
                    // After the splash clip the lesson starts at word 1, the field's starting
                    // value.
                    StateManager.GoToState(OpenBottleState);
                    break;

                default:
                    // Any step past 3 just repeats, which only happens if a state change is still
                    // pending.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Open bottle state.
        /// </summary>
        [State(OpenBottleState)]
        public void OpenBottle()
        {
            // Runs once per word: Intro or CloseBottle comes here with _currentWord already set,
            // and the last step waits for the bottle press that BottleClicked handles.
            switch (StateManager.Interaction)
            {
                // Set sprites and audio
                case 0:
                    // The glow graphic is a child of the bottle-with-note graphic and the bottle
                    // hit area is a 250 by 400 rectangle at (135, 70); all three are new for each
                    // word.
                    _bottleWithNoteGraphic = InitializeGraphic("BeachWithBottleNote");
                    _highlightBottleGraphic = InitializeGraphic("BottleGlow", _bottleWithNoteGraphic, false, true);
                    _bottleRectangleSprite = InitializeRectangleSprite(new Rect(135, 70, 250, 400));
                    _messageInBottleAudio1 = InitializeAudio("instruct_03", AudioType.Instruction, AudioRequirement.Required);
                    _messageInBottleAudio2 = InitializeAudio("instruct_04", AudioType.Instruction, AudioRequirement.Required);
                    // Records the word now being worked on and sends progress, so a restart during
                    // this word resumes at the same word through Intro.
                    _persistentData[_currentWordKey] = _currentWord.ToString();
                    SendActivityProgressInformation(_persistentData);
                    break;

                // Resize and enable sprites
                case 1:
                    _emptyIslandGraphic.Resize(ActivityWidth, ActivityHeight);
                    // The empty beach and the glow are sized to the whole scene so they line up
                    // with the other full-scene graphics placed at the origin.
                    _highlightBottleGraphic.Resize(ActivityWidth, ActivityHeight);
                    // The island scene from Intro is disposed once the empty beach is sized to
                    // take its place.
                    _islandSceneGraphic.Dispose();
                    _emptyIslandGraphic.Location = new Point(0, 0);
                    _waveAnimation.Location = new Point(0, 0);
                    // Raises the wave animation's ZIndex by AnimationState, which is 10;
                    // CloseBottle applies the same increase each time it runs.
                    _waveAnimation.ZIndex += AnimationState;
                    break;

                // Play wave animation
                case 2:
                    // The wave is started without WaitFor, so it keeps playing in the background;
                    // only the Delay(1000) holds the next step.
                    _waveAnimation.Play(true, -1, -1);
                    StateManager.WaitFor(Delay(1000));
                    break;

                // Move bottle
                case 3:
                    // The empty beach is hidden as the beach-with-bottle graphic takes its place;
                    // the glow is placed but stays hidden until step 5.
                    _emptyIslandGraphic.Visible = false;
                    _bottleWithNoteGraphic.Location = new Point(0, 0);
                    _highlightBottleGraphic.Location = new Point(0, 0);
                    _highlightBottleGraphic.Visible = false;
                    StateManager.WaitFor(Delay(1000));
                    break;

                // Play instruction
                case 4:
                    // The first instruction plays only on the student's first run ever and only
                    // for word 1; in every other case the step ends at once with nothing to wait
                    // for.
                    if (IsFirstTimeEver && _currentWord == 1)
                    {
                        StateManager.WaitFor(AudioManager.Play(_messageInBottleAudio1));
                    }
                    else
                    {
                        break;
                    }

                    break;

                // Highlight bottle
                case 5:
                    // The glow is shown and blinks in every case; the second instruction is played
                    // under the same first-run, first-word rule as step 4.
                    _highlightBottleGraphic.Visible = true;
                    _highlightBottleGraphic.StartBlinking();
                    if (IsFirstTimeEver && _currentWord == 1)
                    {
                        _highlightBottleGraphic.StartBlinking();
                        StateManager.WaitFor(AudioManager.Play(_messageInBottleAudio2));
                    }
                    else
                    {
                        _highlightBottleGraphic.StartBlinking();
                    }

                    // The second instruction is stored as the last instruction in every case, even
                    // on runs where step 5 did not play it.
                    AudioManager.SetLastInstruction(_messageInBottleAudio2);
                    EnableUserInput(15000);
                    _bottleRectangleSprite.Enable();
                    // The handler is attached to the new rectangle made in step 0 for this word;
                    // BottleClicked disposes that rectangle, and the state repeats its default
                    // branch until the press arrives.
                    _bottleRectangleSprite.Pressed += BottleClicked;
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Show word state.
        /// </summary>
        [State(ShowWordState)]
        public void ShowWord()
        {
            // Shows the paper with the current word and its part of speech, reads the instruction
            // while the word is highlighted, and moves on to RecognizeWord.
            switch (StateManager.Interaction)
            {
                // Set sprites and audio
                case 0:
                    // Step 3 disposes this video and sets the field to null, so a new video is
                    // created for every word.
                    if (_openBottleVideo == null)
                    {
                        _openBottleVideo = InitializeVideo("OpenBottle");
                    }

                    // The paper graphic is made anew for each word; CloseBottle disposes it at the
                    // end of the word.
                    _paperGraphic = InitializeGraphic("Paper");
                    _wordBoxRectangleSprite = InitializeRectangleSprite(new Rect(150, 75, 500, 50));
                    // The word text is parented to a 500 by 50 box at (150, 75), and the
                    // part-of-speech box sits 50 below inside it, so the line under the word shows
                    // the part of speech in parentheses, for example "(noun)".
                    _wordSprite = InitializeText(_data.QuestionData[_currentWord - 1].TargetWord, _wordBoxRectangleSprite);
                    _partOfSpeechSprite = InitializeRectangleSprite(new Rect(0, 50, 500, 30), _wordBoxRectangleSprite);
                    _partOfSpeechText = InitializeText("(" + _data.QuestionData[_currentWord - 1].PartOfSpeech + ")", _partOfSpeechSprite);
                    _readOutLoudAudio = InitializeAudio("instruct_05", AudioType.Instruction, AudioRequirement.Required);
                    // Word clips are named from the 1-based word number, so word 2 loads "word2";
                    // ReadWord, ShowSentence and Quiz2Result reuse this clip.
                    _wordAudio = InitializeAudio("word" + _currentWord, AudioType.Instruction, AudioRequirement.Required);

                    break;

                // Play Open Bottle animation
                case 1:
                    // WaitFor holds the next step until the open-bottle video has played.
                    _openBottleVideo.Location = new Point(0, 0);
                    StateManager.WaitFor(_openBottleVideo.Play());

                    break;

                // Fade in paper sprite
                case 2:
                    // The paper starts at zero opacity and fades in with 500 passed as the
                    // duration; the word's font size is set to 50 here, before step 3 fits the
                    // word to its box.
                    _paperGraphic.Resize(800, 600);
                    _wordSprite.FontSize = 50;
                    _paperGraphic.Opacity = 0;
                    _paperGraphic.Location = new Point(0, 0);
                    StateManager.WaitFor(_paperGraphic.FadeIn(500));

                    break;

                // Center word on parent sprite, play audio
                case 3:
                    // The video is disposed and the field cleared now that the paper covers the
                    // scene, which is why step 0 finds it null on the next word.
                    _openBottleVideo.Dispose();
                    _openBottleVideo = null;

                    // The word is centered in its box and fitted to the box width, and the
                    // part-of-speech text is centered in its own box.
                    _wordSprite.CenterOnParent();
                    _wordSprite.FitTextToWidth();
                    _partOfSpeechText.CenterOnParent();
                    // These handlers make the word highlighted exactly while _readOutLoudAudio
                    // plays in step 4.
                    _readOutLoudAudio.Started += (sender, args) => _wordSprite.Highlight();
                    _readOutLoudAudio.Stopped += (sender, args) => _wordSprite.Unhighlight();
                    break;

                case 4:
                    // Plays the read-aloud instruction, during which the handlers from step 3 keep
                    // the word highlighted.
                    StateManager.WaitFor(AudioManager.Play(_readOutLoudAudio));

                    break;

                case 5:
                    // A Delay(1500) pause after the instruction, before the yes/no question.
                    StateManager.WaitFor(Delay(1500));

                    break;

                // Go to next state
                case 6:
                    // The paper and word stay on screen into RecognizeWord and the later states of
                    // this word.
                    StateManager.GoToState(RecognizeWordState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Recognize word state.
        /// </summary>
        [State(RecognizeWordState)]
        public void RecognizeWord()
        {
            // Asks whether the student knows the word: YesClicked leads to the first quiz,
            // NoClicked to ReadWord, and the last step repeats until one of them is pressed.
            switch (StateManager.Interaction)
            {
                // Set sprites and audio
                case 0:
                    // The two crab animations are created on the first word only; on later words
                    // the in-animation, hidden and rewound in step 3 last time, is made visible
                    // again.
                    if (_yesNoCrabInAnimation == null)
                    {
                        _yesNoCrabInAnimation = InitializeAnimation("YesNoCrabIn");
                        _yesNoCrabOutAnimation = InitializeAnimation("YesNoCrabOut");
                    }
                    else
                    {
                        _yesNoCrabInAnimation.Visible = true;
                    }

                    // A new static crab graphic is made for each word; Quiz1 or ReadWord disposes
                    // it while the crab's exit animation plays.
                    _yesNoCrabGraphic = InitializeGraphic("Crab");
                    // The yes and no hit areas are two 160 by 160 squares side by side at x 250
                    // and x 460, both at y 250.
                    _yesBoxRectangleSprite = InitializeRectangleSprite(new Rect(250, 250, 160, 160));
                    _noBoxRectangleSprite = InitializeRectangleSprite(new Rect(460, 250, 160, 160));
                    _whatThisWordMeansAudio = InitializeAudio("instruct_06", AudioType.Instruction, AudioRequirement.Required);
                    // The check mark button is created here, hidden, ahead of the quiz that may
                    // follow; its handlers route quiz and writing submissions through
                    // CheckButtonPress.
                    InitializeCheckMarkButton();

                    break;

                // Play Yes No crab animation, make buttons visible, play audio
                case 1:
                    // Forces both crab animations to ZIndex 10, the value of AnimationState, and
                    // only when the in-animation is not already there.
                    if (_yesNoCrabInAnimation.ZIndex != AnimationState)
                    {
                        _yesNoCrabInAnimation.ZIndex = AnimationState;
                        _yesNoCrabOutAnimation.ZIndex = AnimationState;
                    }

                    // The "what does this word mean" instruction plays first, before the crab
                    // arrives.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_whatThisWordMeansAudio));

                    break;

                // Play Yes No crab animation, make buttons visible, play audio
                case 2:
                    _yesNoCrabInAnimation.Location = new Point(0, 0);
                    // WaitFor holds the next step until the crab's entrance animation has played.
                    StateManager.WaitFor(_yesNoCrabInAnimation.Play(true, -1, -1));

                    break;

                // Dispose sprites and rewind animation
                case 3:
                    // The static crab graphic replaces the finished in-animation at the same
                    // place, and the rewind readies the animation for the next word.
                    _yesNoCrabGraphic.Location = new Point(0, 0);
                    _yesNoCrabInAnimation.Visible = false;

                    _yesNoCrabInAnimation.Rewind();

                    break;

                // Enable rectangle sprites
                case 4:
                    // Both press handlers are attached here, and the two hit areas are only
                    // enabled in the next step, after both are in place.
                    _yesBoxRectangleSprite.Pressed += YesClicked;
                    _noBoxRectangleSprite.Pressed += NoClicked;

                    break;

                case 5:
                    // From here the state idles in its default branch until YesClicked or
                    // NoClicked changes state.
                    _yesBoxRectangleSprite.Enable();
                    _noBoxRectangleSprite.Enable();
                    EnableUserInput(15000);

                    break;

                // Go to next state
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Quiz1 state.
        /// </summary>
        [State(QuizState1)]
        public void Quiz1()
        {
            // The quiz right after a "yes": the student picks a definition, and CheckButtonPress
            // sends them to Quiz1Correct or Quiz1Wrong by the stored _selectedAnswer.
            switch (StateManager.Interaction)
            {
                // Set sprites and audio
                case 0:
                    // The three clips form the quiz instruction; MultipleChoiceSelected also uses
                    // _clickCheckmarkSubmitAudio as the last instruction once an answer is picked.
                    _chooseDefinitionAudio = InitializeAudio("instruct_07", AudioType.Instruction, AudioRequirement.Required);
                    _thenWordAudio = InitializeAudio("instruct_08", AudioType.Instruction, AudioRequirement.Required);
                    _clickCheckmarkSubmitAudio = InitializeAudio("instruct_30", AudioType.Instruction, AudioRequirement.Required);
                    // InitQuiz starts creating the multiple-choice game; waiting on its wait event
                    // makes the created game available as Value in step 1.
                    InitQuiz();
                    StateManager.WaitFor(_multipleChoiceWaitEvent);
                    break;

                // Put multipleChoiceWaitEvent into multiple choice factory
                case 1:
                    // The game is taken from the finished wait event before anything touches
                    // _multipleChoice.
                    _multipleChoice = _multipleChoiceWaitEvent.Value;
                    _yesNoCrabOutAnimation.Location = new Point(0, 0);
                    _yesNoCrabOutAnimation.Visible = true;
                    _yesNoCrabGraphic.Dispose();
                    // The crab's exit animation and the quiz download are both passed to WaitFor,
                    // and the static crab graphic is disposed as the exit animation starts.
                    StateManager.WaitFor(_yesNoCrabOutAnimation.Play(true, -1, -1), _multipleChoice.Download());
                    break;

                // Display quiz
                case 2:
                    // The exit animation is hidden and rewound so RecognizeWord can play it again
                    // for the next word.
                    _yesNoCrabOutAnimation.Visible = false;
                    _yesNoCrabOutAnimation.Rewind();
                    _checkMarkButtonGraphic.Visible = true;
                    // DisplayQuiz attaches MultipleChoiceSelected and lays out the four answers;
                    // in the quiz states MultipleChoiceSelected is the call that enables the
                    // visible check mark.
                    DisplayQuiz();
                    break;

                // Show answer area
                case 3:
                    // The answers appear only after the layout in step 2 is done.
                    _multipleChoice.ShowAnswerArea();
                    // These handlers go on the audio objects created in step 0 of this visit, so
                    // the check mark flashes only while the "click the check mark" clip plays.
                    _clickCheckmarkSubmitAudio.Started += (sender, args) =>
                                                              {
                                                                  _checkMarkButtonGraphic.StartFlashing();
                                                              };
                    _clickCheckmarkSubmitAudio.Stopped += (sender, args) =>
                                                              {
                                                                  _checkMarkButtonGraphic.StopFlashing();
                                                              };

                    break;

                case 4:
                    // The three-part instruction is played only for word 1; later words go
                    // straight to answering, though _chooseDefinitionAudio is still set as the
                    // last instruction.
                    if (_currentWord < 2)
                    {
                        var sequence = InitializeAudioSequence(new IAudio[] { _chooseDefinitionAudio, _thenWordAudio, _clickCheckmarkSubmitAudio });
                        StateManager.WaitFor(AudioManager.Play(sequence));
                    }

                    AudioManager.SetLastInstruction(_chooseDefinitionAudio);
                    // The question box is enabled without waiting, so the student can answer while
                    // the word-1 instruction is still playing.
                    _multipleChoice.EnableQuestionBox();
                    EnableUserInput(15000);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Quiz1Correct state.
        /// </summary>
        [State(Quiz1CorrectState)]
        public void Quiz1Correct()
        {
            // Reached when the first quiz is answered correctly: the word counts as known and
            // skips the sentence and illustration steps.
            switch (StateManager.Interaction)
            {
                // Set sprites and audio
                case 0:
                    // Both clips are loaded every visit; step 2 plays the second one only when
                    // another word follows.
                    _thatsRightAudio = InitializeAudio("instruct_09", AudioType.Instruction, AudioRequirement.Required);
                    _workOnAnotherAudio = InitializeAudio("instruct_10", AudioType.Instruction, AudioRequirement.Required);

                    // The clap animation is created once and reused; step 3 hides and rewinds it,
                    // and later visits make it visible again.
                    if (_clappingAnimation == null)
                    {
                        _clappingAnimation = InitializeAnimation("CrabClap");
                    }
                    else
                    {
                        _clappingAnimation.Visible = true;
                    }

                    break;

                // Play animation and audio
                case 1:
                    if (_clappingAnimation.ZIndex != AnimationState)
                    {
                        _clappingAnimation.ZIndex = AnimationState;
                    }

                    // The clap animation is placed at y 314, lower than the full-scene animations,
                    // which sit at the origin.
                    _clappingAnimation.Location = new Point(0, 314);

                    // A right first answer saves the definition key as "true" and the count key as
                    // "2", the top of the 0 to 2 range that SubmitScores reports out of 2.
                    var key1 = _data.QuestionData[_currentWord - 1].SkillNames[0].Trim();
                    _persistentData[key1] = "true";

                    var key2 = _data.QuestionData[_currentWord - 1].SkillNames[1].Trim();
                    _persistentData[key2] = "2";
                    // _gotWordRight is read by CloseBottle, which appends "1" to the correct-words
                    // string for this word.
                    _correctWords[_currentWord - 1] = true;
                    _gotWordRight = "1";
                    // Progress is sent as soon as the result is known, before any feedback plays.
                    SendActivityProgressInformation(_persistentData);

                    break;

                case 2:
                    if (_currentWord == 4)
                    {
                        // On word 4 the "work on another" clip is left out, because FlashWords
                        // follows instead of another bottle.
                        StateManager.WaitFor(AudioManager.Play(_thatsRightAudio), _clappingAnimation.Play(true, -1, -1));
                    }
                    else
                    {
                        var audioSequence = InitializeAudioSequence(new IAudio[] { _thatsRightAudio, _workOnAnotherAudio });
                        StateManager.WaitFor(_clappingAnimation.Play(true, -1, -1), AudioManager.Play(audioSequence));
                    }

                    break;

                // Go to next state
                case 3:
                    // Hiding and rewinding the clap lets the next correct word play it again from
                    // the start.
                    _clappingAnimation.Visible = false;
                    _clappingAnimation.Rewind();
                    // Word 4 leads into sentence writing; earlier words go to CloseBottle, where
                    // _currentWord advances.
                    if (_currentWord == 4)
                    {
                        StateManager.GoToState(FlashWordsState);
                    }
                    else
                    {
                        StateManager.GoToState(CloseBottleState);
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Quiz1Wrong state.
        /// </summary>
        [State(Quiz1WrongState)]
        public void Quiz1Wrong()
        {
            // Reached when the student said they knew the word but chose a wrong definition; it
            // records that and sends them through the teaching steps, starting at ReadWord.
            switch (StateManager.Interaction)
            {
                // Set sprites and audio
                case 0:
                    // Only the "not quite" clip is used on word 4; the other clip is loaded on
                    // every visit.
                    _notQuiteAudio = InitializeAudio("instruct_11", AudioType.Instruction, AudioRequirement.Required);
                    _learnMoreAboutAudio = InitializeAudio("instruct_12", AudioType.Instruction, AudioRequirement.Required);

                    // Only the count key is set here, to "1", between NoClicked's "0" and
                    // Quiz1Correct's "2"; Quiz2Result writes the definition key later.
                    var key = _data.QuestionData[_currentWord - 1].SkillNames[1].Trim();
                    _persistentData[key] = "1";
                    _correctWords[_currentWord - 1] = false;
                    _gotWordRight = "0";
                    // Marks the word as missed in both _correctWords and _gotWordRight, so
                    // FlashWords may pick it and CloseBottle appends "0".
                    SendActivityProgressInformation(_persistentData);

                    break;

                case 1:
                    // Word 4 plays only the "not quite" clip, but this state still goes on to
                    // ReadWord.
                    if (_currentWord == 4)
                    {
                        StateManager.WaitFor(AudioManager.Play(_notQuiteAudio));
                    }
                    else
                    {
                        var sequence = InitializeAudioSequence(new[] { _notQuiteAudio, _learnMoreAboutAudio });
                        StateManager.WaitFor(AudioManager.Play(sequence));
                    }

                    break;

                // Go to next state
                case 2:
                    // _quiz1Taken is still true here, so ReadWord skips its crab steps.
                    StateManager.GoToState(ReadWordState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Read word state.
        /// </summary>
        [State(ReadWordState)]
        public void ReadWord()
        {
            // Teaches the word's sound: the English word clip, or the translated clip when the
            // student's L1 is not English, then a "say" prompt with the word highlighted, before
            // ShowSentence.
            switch (StateManager.Interaction)
            {
                // Set sprites and audio, skip state if already taken quiz
                case 0:
                    _sayAudio = InitializeAudio("instruct_13", AudioType.Instruction, AudioRequirement.Required);
                    // After Quiz1 the crab is already gone, so the jump to step 3 skips steps 1
                    // and 2; the translated-audio check below still runs in this same call.
                    if (_quiz1Taken)
                    {
                        StateManager.GoToInteraction(3);
                    }

                    if (Student.L1 != Language.English)
                    {
                        // The translated clip shares the "word" plus number name but is loaded as
                        // AudioType.Translated, for example "word3" for word 3.
                        _translatedAudio = InitializeAudio("word" + _currentWord, AudioType.Translated, AudioRequirement.Required);
                    }

                    break;

                case 1:
                    _yesNoCrabOutAnimation.Visible = true;
                    _yesNoCrabOutAnimation.Location = new Point(0, 0);
                    // Coming from NoClicked the static crab is still on screen, so it is disposed
                    // as its exit animation plays.
                    _yesNoCrabGraphic.Dispose();
                    StateManager.WaitFor(_yesNoCrabOutAnimation.Play(true, -1, -1));

                    break;

                // Play animation and audio
                case 2:
                    // Hiding and rewinding readies the exit animation for the next word's quiz or
                    // teaching path.
                    _yesNoCrabOutAnimation.Visible = false;
                    _yesNoCrabOutAnimation.Rewind();

                    break;

                case 3:
                    // Steps 3 and 5 split by language: English speakers hear the English word clip
                    // here; others hear only the translated clip in step 5, followed by a pause in
                    // step 6.
                    if (Student.L1 == Language.English)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_wordAudio));
                    }

                    break;

                case 4:
                    // Delay(500) runs for every student, between the first clip and the translated
                    // one.
                    StateManager.WaitFor(Delay(500));

                    break;

                case 5:
                    if (Student.L1 != Language.English)
                    {
                        // _translatedAudio exists only for non-English L1, matching the load in
                        // step 0.
                        StateManager.WaitFor(AudioManager.Play(_translatedAudio));
                    }

                    break;

                case 6:
                    if (Student.L1 != Language.English)
                    {
                        StateManager.WaitFor(Delay(500));
                    }

                    break;

                case 7:
                    // The "say" prompt and the English word clip play for every student, with the
                    // word text highlighted until step 8.
                    var sequence = new AudioSequence(new[] { _sayAudio, _wordAudio });
                    _wordSprite.Highlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(sequence));

                    break;

                case 8:
                    // The highlight ends with the clip, followed by a Delay(1500) pause before the
                    // sentence.
                    _wordSprite.Unhighlight();
                    StateManager.WaitFor(Delay(1500));

                    break;

                // Go to next state
                case 9:
                    // Both teaching paths, after a "no" or after a wrong first quiz, continue to
                    // the sentence.
                    StateManager.GoToState(ShowInSentenceState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Show sentence state.
        /// </summary>
        [State(ShowInSentenceState)]
        public void ShowSentence()
        {
            // Shows the word's sentence as clickable words; WordClicked checks the pick and, when
            // it is right, moves to AnimationState.
            switch (StateManager.Interaction)
            {
                // Set sprites and audio
                case 0:
                    // Clip 16 is loaded again on each visit, and clip 28 starts the feedback for a
                    // wrong click built in step 4.
                    _readThisSentenceAudio = InitializeAudio("instruct_14", AudioType.Instruction, AudioRequirement.Required);
                    _clickTheWordAudio = InitializeAudio("instruct_15", AudioType.Instruction, AudioRequirement.Required);
                    _whenDoneAudio = InitializeAudio("instruct_16", AudioType.Instruction, AudioRequirement.Required);
                    _noClickOnAudio = InitializeAudio("instruct_28", AudioType.Instruction, AudioRequirement.Required);

                    _sentenceText = _sentenceTextFactory.Create(_data.QuestionData[_currentWord - 1].Sentence);
                    // A sentence of "The dog, the cat." splits on spaces, hyphens, periods, commas
                    // and semicolons into "The", "dog", "the" and "cat", with empty pieces
                    // dropped.
                    var wordsInSentence = _data.QuestionData[_currentWord - 1].Sentence.Split(new[] { " ", "-", ".", ",", ";" }, StringSplitOptions.RemoveEmptyEntries);
                
                    // Each piece is added as a choice with a number of 1 plus whatever the choices
                    // already added report through NumberOfInstances for that piece, so a repeated
                    // piece is added with a number worked out from those before it.
                    foreach (var word in wordsInSentence)
                    {
                        var wordFreq = 1;
                        foreach (var choice in _sentenceText.GetChoices())
                        {
                            wordFreq += choice.NumberOfInstances(word);
                        }

                        _sentenceText.AddChoice(word, wordFreq);
                    }

                    // A separate clip is loaded only when the form in the sentence differs from
                    // the target word under a case-sensitive compare; ResetValues clears the field
                    // between words so each word decides afresh.
                    if (!string.Equals(_data.QuestionData[_currentWord - 1].TargetWord, _data.QuestionData[_currentWord - 1].WordInSentence))
                    {
                        _wordInSentenceAudio = InitializeAudio("word" + _currentWord + "_in_sentence", AudioType.Instruction, AudioRequirement.Required);
                    }

                    // The word and its part of speech are hidden while the sentence is shown;
                    // Quiz2 shows them again.
                    _wordSprite.Visible = false;
                    _partOfSpeechText.Visible = false;
                    break;

                // Move sentence
                case 1:
                    // The sentence box is 400 wide at (200, 150), with wrapping on and font size
                    // 40.
                    _sentenceText.Location = new Point(200, 150);
                    _sentenceText.TextObject.WordWrap = true;
                    _sentenceText.TextObject.FontSize = 40;
                    _sentenceText.Width = 400;

                    break;

                case 2:
                    // The "read this sentence" clip plays for the first word that reaches this
                    // state; ResetValues does not clear the flag, so later words skip it.
                    if (!_playedReadSentenceInstruction)
                    {
                        _playedReadSentenceInstruction = true;
                        StateManager.WaitFor(AudioManager.PlayInstruction(_readThisSentenceAudio));
                    }

                    break;

                case 3:
                    // The in-sentence clip is used when step 0 loaded one and the base word clip
                    // otherwise, between the "click the word" and "when done" clips.
                    AudioSequence sentenceSequence = new AudioSequence();
                    if (_wordInSentenceAudio != null)
                    {
                        sentenceSequence.Audios.Add(_clickTheWordAudio);
                        sentenceSequence.Audios.Add(_wordInSentenceAudio);
                        sentenceSequence.Audios.Add(_whenDoneAudio);
                    }
                    else
                    {
                        sentenceSequence.Audios.Add(_clickTheWordAudio);
                        sentenceSequence.Audios.Add(_wordAudio);
                        sentenceSequence.Audios.Add(_whenDoneAudio);
                    }

                    StateManager.WaitFor(AudioManager.PlayInstruction(sentenceSequence));

                    break;

                case 4:
                    // The wrong-click feedback is the "no, click on" clip followed by the same
                    // word clip that step 3 chose.
                    var sequence = new[] { _noClickOnAudio, _wordInSentenceAudio ?? _wordAudio };
                    _incorrectSentenceSequence = InitializeAudioSequence(sequence);

                    // The sentence is enabled and its handler attached only after the
                    // instructions, so clicks count from this step on.
                    EnableUserInput(15000);
                    _sentenceText.Enable();
                    _sentenceText.ChoicePressed += WordClicked;

                    break;

                // Go to next state
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Animation state.
        /// </summary>
        [State(AnimationState)]
        public void Animation()
        {
            // Shows the word's illustration between the sign-crab in and out animations;
            // IllustrationType picks one of "icon" (a graphic with its own clip), "video" or
            // "animation", and the state ends at Quiz2.
            switch (StateManager.Interaction)
            {
                // Set sprites
                case 0:
                    // The in and out animations are created on the first word and reused, each
                    // hidden and rewound after playing; the static sign graphic is new each time
                    // and disposed in step 5.
                    if (_screenInCrabAnimation == null)
                    {
                        _screenInCrabAnimation = InitializeAnimation("SignCrabIn");
                    }

                    _signCrabGraphic = InitializeGraphic("SignCrab");

                    if (_screenOutCrabAnimation == null)
                    {
                        _screenOutCrabAnimation = InitializeAnimation("SignCrabOut");
                    }
                    
                    // The illustration box is 650 by 480 at (75, 55); an IllustrationType other
                    // than the three strings matched below loads nothing, and the later steps then
                    // show nothing for it.
                    _animationRectangleSprite = InitializeRectangleSprite(new Rect(75, 55, 650, 480));
                    switch (_data.QuestionData[_currentWord - 1].IllustrationType)
                    {
                        case "icon":
                            // Asset names follow the word number, so word 2 with type "icon" loads
                            // "word2_graphic" and "word2_icon_audio".
                            _wordGraphic = InitializeGraphic("word" + _currentWord + "_graphic", _animationRectangleSprite);
                            _iconAudio = InitializeAudio("word" + _currentWord + "_icon_audio", AudioType.Instruction, AudioRequirement.Required);
                            break;
                        case "video":
                            _wordVideo = InitializeVideo("word" + _currentWord + "_video", _animationRectangleSprite);
                            break;
                        case "animation":
                            _wordAnimation = InitializeAnimation("word" + _currentWord + "_animation", _animationRectangleSprite);
                            break;
                    }

                    break;

                // Play SignCrab In animation
                case 1:
                    // Both sign-crab animations are set to ZIndex 10, the value of AnimationState,
                    // on every visit.
                    _screenInCrabAnimation.ZIndex = AnimationState;
                    _screenOutCrabAnimation.ZIndex = AnimationState;
                    _screenInCrabAnimation.Visible = true;
                    _screenInCrabAnimation.Location = new Point(0, 0);
                    StateManager.WaitFor(_screenInCrabAnimation.Play(true, -1, -1));

                    break;

                case 2:
                    // The finished in-animation is swapped for the static sign graphic at the same
                    // spot.
                    _screenInCrabAnimation.Visible = false;
                    _screenInCrabAnimation.Rewind();
                    _signCrabGraphic.Location = new Point(0, 0);
                    switch (_data.QuestionData[_currentWord - 1].IllustrationType)
                    {
                        case "icon":
                            // Each kind is centered on its registration point and placed at (325,
                            // 240); an icon waits on its clip, while a video or animation waits on
                            // its own playback.
                            _wordGraphic.CenterRegPoint();
                            _wordGraphic.Location = new Point(325, 240);
                            StateManager.WaitFor(AudioManager.Play(_iconAudio));
                            break;
                        case "video":
                            // Only the video is resized, to 600 by 450, before being centered.
                            _wordVideo.Resize(600, 450);
                            _wordVideo.CenterRegPoint();
                            _wordVideo.Location = new Point(325, 240);
                            StateManager.WaitFor(_wordVideo.Play());
                            break;
                        case "animation":
                            _wordAnimation.CenterRegPoint();
                            _wordAnimation.Location = new Point(325, 240);
                            StateManager.WaitFor(_wordAnimation.Play(true, -1, -1));
                            break;
                    }

                    break;

                case 3:
                    // Icons and animations get an extra Delay(2000) after their playback ends; a
                    // video moves on as soon as it finishes.
                    if (_data.QuestionData[_currentWord - 1].IllustrationType != "video")
                    {
                        StateManager.WaitFor(Delay(2000));
                    }

                    break;

                case 4:
                    // Only the illustration made for this word in step 0 is disposed, matching the
                    // same IllustrationType.
                    switch (_data.QuestionData[_currentWord - 1].IllustrationType)
                    {
                        case "icon":
                            _wordGraphic.Dispose();
                            break;
                        case "video":
                            _wordVideo.Dispose();
                            break;
                        case "animation":
                            _wordAnimation.Dispose();
                            break;
                    }

                    break;

                case 5:
                    // The box and sign are disposed as the crab's exit animation starts.
                    _animationRectangleSprite.Dispose();
                    _signCrabGraphic.Dispose();
                    _screenOutCrabAnimation.Visible = true;
                    _screenOutCrabAnimation.Location = new Point(0, 0);
                    StateManager.WaitFor(_screenOutCrabAnimation.Play(true, -1, -1));

                    break;

                // Go to next state
                case 6:
                    // The exit animation is hidden and rewound so the next word's visit can play
                    // it again.
                    _screenOutCrabAnimation.Visible = false;
                    _screenOutCrabAnimation.Rewind();
                    StateManager.GoToState(QuizState2);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Quiz2 state.
        /// </summary>
        [State(QuizState2)]
        public void Quiz2()
        {
            // The second definition quiz, after the teaching steps; CheckButtonPress reveals the
            // right answer and goes to Quiz2Result.
            switch (StateManager.Interaction)
            {
                // Set sprites and audio
                case 0:
                    // The word and part of speech hidden by ShowSentence are shown again above the
                    // quiz.
                    _wordSprite.Visible = true;
                    _partOfSpeechText.Visible = true;
                    // When word 1 already took the first quiz, its clips and flashing handlers
                    // from Quiz1 are kept and no instruction plays here; every other case loads
                    // fresh clips, attaches handlers to them and plays the instruction in step 4.
                    if (!(_quiz1Taken && _currentWord < 2))
                    {
                        _chooseDefinitionAudio = InitializeAudio("instruct_07", AudioType.Instruction, AudioRequirement.Required);
                        _thenWordAudio = InitializeAudio("instruct_08", AudioType.Instruction, AudioRequirement.Required);
                        _clickCheckmarkSubmitAudio = InitializeAudio("instruct_30", AudioType.Instruction, AudioRequirement.Required);
                    }

                    // A new game is created for each quiz; Quiz1's game was disposed by
                    // CheckButtonPress.
                    InitQuiz();
                    StateManager.WaitFor(_multipleChoiceWaitEvent);
                    break;

                // Put multipleChoiceWaitEvent into multiple choice factory
                case 1:
                    // No crab exit animation here, since the crab was removed before ReadWord, so
                    // only the download is waited on.
                    _multipleChoice = _multipleChoiceWaitEvent.Value;
                    StateManager.WaitFor(_multipleChoice.Download());
                    break;

                // Display quiz
                case 2:
                    // The check mark is shown with the answers and enabled only once
                    // MultipleChoiceSelected runs.
                    _checkMarkButtonGraphic.Visible = true;
                    DisplayQuiz();
                    break;

                // Show answer area
                case 3:
                    // EnableUserInput is called here, before the instruction plays, unlike Quiz1.
                    _multipleChoice.ShowAnswerArea();
                    EnableUserInput(15000);
                    if (!(_quiz1Taken && _currentWord < 2))
                    {
                        _clickCheckmarkSubmitAudio.Started += (sender, args) =>
                                                                  {
                                                                      _checkMarkButtonGraphic.StartFlashing();
                                                                  };
                        _clickCheckmarkSubmitAudio.Stopped += (sender, args) =>
                                                                  {
                                                                      _checkMarkButtonGraphic.StopFlashing();
                                                                  };
                    }

                    break;

                case 4:
                    if (!(_quiz1Taken && _currentWord < 2))
                    {
                        var sequence = InitializeAudioSequence(new IAudio[] { _chooseDefinitionAudio, _thenWordAudio, _clickCheckmarkSubmitAudio });
                        StateManager.WaitFor(AudioManager.Play(sequence));
                    }

                    break;

                case 5:
                    // The question box is enabled only after the instruction has finished, and
                    // _chooseDefinitionAudio becomes the last instruction.
                    AudioManager.SetLastInstruction(_chooseDefinitionAudio);
                    _multipleChoice.EnableQuestionBox();

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Quiz2Result state.
        /// </summary>
        [State(Quiz2ResultState)]
        public void Quiz2Result()
        {
            // Scores the second quiz, reads out the word's definition, and continues to
            // CloseBottle, or to FlashWords after word 4.
            switch (StateManager.Interaction)
            {
                // Set sprites and audio
                case 0:
                    // Dictionary.Add throws if the key is already present, so each word's
                    // definition key can reach this point only once in a run of the activity.
                    var definitionKey = _data.QuestionData[_currentWord - 1].SkillNames[0].Trim();
                    if (_selectedAnswer.IsCorrect)
                    {
                        // A new clap animation is stored in the field Quiz1Correct uses; this path
                        // never goes through Quiz1Correct for the same word.
                        _clappingAnimation = InitializeAnimation("CrabClap");
                        _thatsRightAudio = InitializeAudio("instruct_09", AudioType.Instruction, AudioRequirement.Required);
                        // The second quiz's result is what decides the word's mastery flag on this
                        // path.
                        _glossScoring.Add(definitionKey, true);
                    }
                    else
                    {
                        // A wrong second answer records false; the count key keeps the "0" or "1"
                        // set earlier.
                        _notQuiteAudio = InitializeAudio("instruct_11", AudioType.Instruction, AudioRequirement.Required);
                        _glossScoring.Add(definitionKey, false);
                    }

                    // bool.ToString writes "True" or "False" with a capital letter. Intro's
                    // ToLower check and SubmitScores' case-blind check both accept this.
                    _persistentData[definitionKey] = _glossScoring[definitionKey].ToString();
                    // These clips frame the definition readout played in step 1 for either result.
                    _theWordAudio = InitializeAudio("instruct_17", AudioType.Instruction, AudioRequirement.Required);
                    _meansAudio = InitializeAudio("instruct_18", AudioType.Instruction, AudioRequirement.Required);
                    // The definition clip follows the word number, for example "word3_def" for
                    // word 3.
                    _definitionAudio = InitializeAudio("word" + _currentWord + "_def", AudioType.Instruction, AudioRequirement.Required);

                    break;

                // Play animation and audio
                case 1:
                    // The right-answer sequence is the "that's right" clip, "the word", the word
                    // clip, "means" and the definition; the clap is started without being waited
                    // on.
                    if (_selectedAnswer != null && _selectedAnswer.IsCorrect)
                    {
                        var sequence1 = new AudioSequence(new[] { _thatsRightAudio, _theWordAudio, _wordAudio, _meansAudio, _definitionAudio });
                        _clappingAnimation.Location = new Point(0, 314);
                        _clappingAnimation.Play(true, -1, -1);
                        StateManager.WaitFor(AudioManager.PlayInstruction(sequence1));
                    }
                    else if (_selectedAnswer != null && !_selectedAnswer.IsCorrect)
                    {
                        // The wrong-answer sequence has the same readout, led by the "not quite"
                        // clip and with no animation.
                        var sequence2 = new AudioSequence(new[] { _notQuiteAudio, _theWordAudio, _wordAudio, _meansAudio, _definitionAudio });
                        StateManager.WaitFor(AudioManager.PlayInstruction(sequence2));
                    }

                    break;

                // Go to next state
                case 2:
                    // The game is disposed here, not in CheckButtonPress, so its answers stay on
                    // screen with the right one highlighted during the readout.
                    _multipleChoice.Dispose();
                    if (_currentWord == 4)
                    {
                        StateManager.GoToState(FlashWordsState);
                    }
                    else
                    {
                        StateManager.GoToState(CloseBottleState);
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Flash Words state.
        /// </summary>
        [State(FlashWordsState)]
        public void FlashWords()
        {
            // Generate word for sentence
            _random = new Random();

            // _random is replaced on every call, so each step that draws a number uses a new
            // generator. The steps set up four words, cycle a highlight through them, pick one,
            // and move it to the top.
            switch (StateManager.Interaction)
            {
                 // Set sprites and audio
                case 0:
                    // _wordBoxRectangleSprite and _paperGraphic are null when Intro resumed
                    // straight into this state, so the paper and check mark button are only made
                    // here in that case.
                    if (_wordBoxRectangleSprite != null)
                    {
                        _wordBoxRectangleSprite.Visible = false;
                    }

                    if (_paperGraphic == null)
                    {
                        _paperGraphic = InitializeGraphic("Paper");
                        InitializeCheckMarkButton();
                    }

                    // InitializeWriteToTeacher adds the sentence text area now; WriteSentence is
                    // where it is enabled and shown.
                    InitializeWriteToTeacher();
                    // Storing word 5 means a restart after this point resumes at FlashWords
                    // through the greater-than-4 branch in Intro.
                    _persistentData[_currentWordKey] = (_currentWord + 1).ToString();
                    SendActivityProgressInformation(_persistentData);

                    // Create and store IRectangleSprites.
                    var generateRandomNumber = _random.Next(0, 4);
                    // generateRandomNumber, 0 to 3, picks one of the Randomizer1 to Randomizer4
                    // clips; the four boxes form a two-by-two grid of 275 by 75 cells, words 1 and
                    // 2 on top and 3 and 4 below.
                    _rectangleList = new List<IRectangleSprite>();

                    _rectangleList.Add(InitializeRectangleSprite(new Rect(125, 75, 275, 75)));
                    _rectangleList.Add(InitializeRectangleSprite(new Rect(400, 75, 275, 75)));
                    _rectangleList.Add(InitializeRectangleSprite(new Rect(125, 150, 275, 75)));
                    _rectangleList.Add(InitializeRectangleSprite(new Rect(400, 150, 275, 75)));
                    
                    _writeOwnMessageAudio = InitializeAudio("instruct_19", AudioType.Instruction, AudioRequirement.Required);
                    _writeSentenceAudio = InitializeAudio("instruct_20", AudioType.Instruction, AudioRequirement.Required);
                    _randomAudio = InitializeAudio("Randomizer" + (generateRandomNumber + 1), AudioType.Sfx, AudioRequirement.Required);

                    // Create and store the IText objects. 
                    _wordList = new List<IText>();
                    // _wordList[i] holds the target word of QuestionData[i] inside box i, so a
                    // list index equals the zero-based word index, which the selection steps rely
                    // on.
                    for (var i = 0; i < 4; i++)
                    {
                        _wordList.Add(InitializeText(_data.QuestionData[i].TargetWord, _rectangleList[i]));
                    }

                    break;

                case 1:
                    _paperGraphic.Location = new Point(0, 0);
                    _checkMarkButtonGraphic.Visible = true;
                    var audioSequence = new AudioSequence(new[] { _writeOwnMessageAudio, _writeSentenceAudio });
                    // With isSentence false the limit is 12 characters: if any of the four words
                    // is longer, all four use size 36, otherwise 40.
                    var textNeedsResize = DetermineIfTextNeedsResize(false, _wordList);

                    foreach (var word in _wordList)
                    {
                        if (textNeedsResize)
                        {
                            word.FontSize = 36;
                        }
                        else
                        {
                            word.FontSize = 40;
                        }

                        word.CenterOnParent();
                        // Each word is centered in its box and given the green highlight that the
                        // cycling steps show.
                        word.SetHighlightColor(Colors.SpringGreen);
                    }

                    // Both the "write your own message" and "write a sentence" clips play before
                    // the cycle starts.
                    StateManager.WaitFor(AudioManager.PlayInstruction(audioSequence));

                    break;

                case 2:
                    // The randomizer sound is started without WaitFor, so the highlight cycle runs
                    // while it plays.
                    AudioManager.PlaySfx(_randomAudio);
                    break;
                case 3:
                    // Steps 3 to 6 move the highlight through indexes 0, 3, 2, 1, that is words 1,
                    // 4, 3, 2, each held by Delay(100).
                    _wordList[0].Highlight();
                    StateManager.WaitFor(Delay(100));
                    break;
                case 4:
                    _wordList[0].Unhighlight();
                    _wordList[3].Highlight();
                    StateManager.WaitFor(Delay(100));
                    break;
                case 5:
                    _wordList[3].Unhighlight();
                    _wordList[2].Highlight();
                    StateManager.WaitFor(Delay(100));
                    break;
                case 6:
                    _wordList[2].Unhighlight();
                    _wordList[1].Highlight();
                    // _counter counts finished rounds; it is a field that starts at 0 and is only
                    // incremented here.
                    _counter++;
                    StateManager.WaitFor(Delay(100));
                    break;
                case 7:
                    _wordList[1].Unhighlight();
                    // Jumps back to step 3 until three rounds have run: after the third round
                    // _counter is 3 and the state goes on to step 8.
                    if (_counter < 3)
                    {
                        StateManager.GoToInteraction(3);
                    }

                    break;
                case 8:
                    // Collects the zero-based indexes of the words marked false in _correctWords,
                    // that is words answered wrongly or not known.
                    _incorrectWordList = new List<int>();
                    foreach (KeyValuePair<int, bool> word in _correctWords)
                    {
                        if (!word.Value)
                        {
                            _incorrectWordList.Add(word.Key);
                        }
                    }

                    break;
                case 9:
                    // With no missed words any of the four is picked; otherwise a missed word is
                    // drawn at random. For {0: true, 1: false, 2: true, 3: false} the pick is 1 or
                    // 3, loading clip "word2" or "word4".
                    if (_incorrectWordList.Count == 0)
                    {
                        _randNum = _random.Next(0, 4);
                    }
                    else
                    {
                        // Starting at _wordList.Count forces at least one draw, and the loop draws
                        // again while the pick is not a valid index into the four words.
                        _randNum = _wordList.Count;
                        while (_randNum >= _wordList.Count)
                        {
                            var randomIndex = _random.Next(_incorrectWordList.Count);
                            _randNum = _incorrectWordList[randomIndex];
                        }
                    }

                    _wordList[_randNum].StartFlashing();
                    // The chosen word flashes while its clip plays; WriteSentence and
                    // HandleNoButtonPress reuse _sentenceWordAudio in the last instruction.
                    _sentenceWordAudio = InitializeAudio("word" + (_randNum + 1), AudioType.Instruction, AudioRequirement.Required);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_sentenceWordAudio));

                    break;

                // Highlight word and move rectangle
                case 10:
                    // The chosen word stops flashing and is left-aligned, and the other three fade
                    // out.
                    _wordList[_randNum].StopFlashing();
                    for (var i = 0; i < 4; i++)
                    {
                        if (i == _randNum)
                        {
                            _wordList[i].TextAlignment = TextAlignment.Left;
                        }
                        else
                        {
                            _wordList[i].FadeOut(500);
                        }
                    }

                    // The box moves to y 112 and an x that centers the word after its 1.25 scale:
                    // for a natural width of 200, x is 400 - 200 / 2 * 1.25 = 275, so the scaled
                    // 250-wide word spans 275 to 525.
                    StateManager.WaitFor(
                        _rectangleList[_randNum].MoveTo(
                            new Point(
                                ActivityWidth / 2 - _rectangleList[_randNum].Children[0].NaturalWidth / 2 * 1.25, 
                                112),
                            500,
                            EaseType.QuadraticIn), 
                        _wordList[_randNum].ScaleTo(1.25, 500, EaseType.BounceIn));

                    break;

                // Go to next state
                case 11:
                    // The chosen word and its box stay on screen while the sentence is written.
                    StateManager.GoToState(WriteSentenceState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Write Sentence state.
        /// </summary>
        [State(WriteSentenceState)]
        public void WriteSentence()
        {
            // Builds the writing screen: a small rubric inset with an instructions button, the
            // text area, and the check mark, whose press goes to SubmitToTeacher through
            // CheckButtonPress.
            switch (StateManager.Interaction)
            {
                // Set sprites and audio
                case 0:
                    // Clip 22 plays in step 3, and clip 23 plays whenever the instructions button
                    // is pressed.
                    _doThreeThingsAudio = InitializeAudio("instruct_21", AudioType.Instruction, AudioRequirement.Required);
                    _sendToTeacherAudio = InitializeAudio("instruct_22", AudioType.Instruction, AudioRequirement.Required);
                    _rubricInstructionAudio = InitializeAudio("instruct_23", AudioType.Instruction, AudioRequirement.Required);

                    _smallRubricGraphic = InitializeGraphic("Remember_inset");
                    _instructionsButtonGraphic = InitializeGraphic("Instruction_button", _smallRubricGraphic, false, true);
                    _instructionsButtonDimGraphic = InitializeGraphic("Instruction_button_press", _instructionsButtonGraphic, false, true);
                    // The dim graphic is the instructions button's gray sprite, shown by Gray()
                    // while the button is held.
                    _instructionsButtonGraphic.GraySprite = _instructionsButtonDimGraphic;
                    // The rubric inset flashes only while _doThreeThingsAudio plays.
                    _doThreeThingsAudio.Started += (sender, args) => _smallRubricGraphic.StartFlashing();
                    _doThreeThingsAudio.Stopped += (sender, args) => _smallRubricGraphic.StopFlashing();

                    break;

                // Move small rubric graphic and instructions button
                case 1:
                    // The inset sits at the bottom left, 220 by 160 at (0, 440), with the 40 by 40
                    // button at (150, 20) inside it.
                    _smallRubricGraphic.Resize(220, 160);
                    _smallRubricGraphic.Location = new Point(0, 440);
                    _instructionsButtonGraphic.Resize(40, 40);
                    _instructionsButtonGraphic.Location = new Point(150, 20);
                    // The check mark stays disabled through the instructions and is only enabled
                    // in step 4.
                    _checkMarkButtonGraphic.Disable();
                    break;

                // Make textAreas visible, enable parent sprites, play audio
                case 2:
                    // UserInput and each text area are enabled and shown together, the same pair
                    // of calls HandleNoButtonPress makes when returning here.
                    UserInput.Enable();
                    foreach (var userInput in _userInputs)
                    {
                        userInput.Enable();
                        userInput.Visible = true;
                        // Saves the area's current text as the sentence; InitializeWriteToTeacher
                        // made the single area in _userInputs.
                        _persistentData[_currentSentenceKey] = userInput.Text;
                    }

                    // The button handlers below are attached in this same step, after the clip is
                    // handed to WaitFor.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_doThreeThingsAudio));

                    _instructionsButtonGraphic.PressBegan += HandleInstructionButtonPress;
                    _instructionsButtonGraphic.PressEnded += HandleInstructionButtonRelease;

                    break;

                // Highlight the submit button and say that you need to send to teacher
                case 3:
                    // The check mark flashes during the "send to your teacher" clip and stops in
                    // step 4.
                    _checkMarkButtonGraphic.StartFlashing();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_sendToTeacherAudio));
                    // From now on a repeated instruction plays _writeSentenceAudio followed by the
                    // chosen word's clip.
                    AudioManager.SetLastInstruction(new AudioSequence(new[] { _writeSentenceAudio, _sentenceWordAudio }));
                    // A 60000 timeout starts here; HandleNoButtonPress starts it again with the
                    // same value.
                    TimeOutManager.Start(60000);
                    break;
                    
                // Enable sprites
                case 4:
                    // Only now can the student submit the sentence or press the instructions
                    // button.
                    _checkMarkButtonGraphic.StopFlashing();
                    _checkMarkButtonGraphic.Enable();
                    _instructionsButtonGraphic.Enable();

                    break;   

                // Go to next state
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Submit to Teacher state.
        /// </summary>
        [State(SubmitToTeacherState)]
        public void SubmitToTeacher()
        {
            // Shows a confirmation panel over the writing screen: a rubric with three boxes to
            // tick, and yes and no buttons that close the bottle or go back to writing.
            switch (StateManager.Interaction)
            { 
                // Set sprites
                case 0:
                    // The blue screen covers the full 800 by 600 scene; the 450 by 500 panel and
                    // its 25-high header are nested inside it.
                    _blueScreenSprite = InitializeRectangleSprite(new Rect(0, 0, 800, 600));
                    _instructionSprite = InitializeRectangleSprite(new Rect(175, 50, 450, 500), _blueScreenSprite);
                    _instructionHeaderSprite = InitializeRectangleSprite(new Rect(0, 0, 450, 25), _instructionSprite);

                    // Rubric
                    _rubricGraphic = InitializeGraphic("Remember_inset");
                    // Three copies of the same check graphic, one per rubric line; the three 30 by
                    // 24 boxes at y 72, 100 and 130 are their hit areas.
                    _useCheckGraphic = InitializeGraphic("Check", _rubricGraphic, false, true);
                    _spellCheckGraphic = InitializeGraphic("Check", _rubricGraphic, false, true);
                    _sayCheckGraphic = InitializeGraphic("Check", _rubricGraphic, false, true);
                    _useCheckBoxSprite = InitializeRectangleSprite(new Rect(23, 72, 30, 24), _rubricGraphic);
                    _spellCheckBoxSprite = InitializeRectangleSprite(new Rect(23, 100, 30, 24), _rubricGraphic);
                    _sayCheckBoxSprite = InitializeRectangleSprite(new Rect(23, 130, 30, 24), _rubricGraphic);

                    // "Are you sure.." Screen
                    _yesButtonGraphic = InitializeGraphic("Yes_button", _instructionSprite, false, true);
                    // Each button gets highlight and dim children; PlaceSubmissionImages assigns
                    // them as the button's highlight and gray sprites.
                    _yesButtonHiGraphic = InitializeGraphic("Yes_button_hi", _yesButtonGraphic, false, true);
                    _yesButtonDimGraphic = InitializeGraphic("Yes_button_dim", _yesButtonGraphic, false, true);
                    _noButtonGraphic = InitializeGraphic("No_button", _instructionSprite, false, true);
                    _noButtonHiGraphic = InitializeGraphic("No_button_hi", _noButtonGraphic, false, true);
                    _noButtonDimGraphic = InitializeGraphic("No_button_dim", _noButtonGraphic, false, true);
                    _areYouReadyText = InitializeText("Are you ready to send this to your teacher?", _instructionSprite);
                    _yesText = InitializeText("Yes, send to teacher", _yesButtonGraphic);
                    _noText = InitializeText("No, keep working", _noButtonGraphic);

                    // Audio
                    _putChecksAudio = InitializeAudio("instruct_24", AudioType.Instruction, AudioRequirement.Required);
                    // The green and red button clips are played in step 4 with the "put checks"
                    // clip; _makeSureAudio is the reminder for unticked boxes.
                    _clickGreenButtonAudio = InitializeAudio("instruct_25", AudioType.Instruction, AudioRequirement.Required);
                    _clickRedButtonAudio = InitializeAudio("instruct_26", AudioType.Instruction, AudioRequirement.Required);
                    _makeSureAudio = InitializeAudio("instruct_27", AudioType.Instruction, AudioRequirement.Required);
                    // The sentence is read from the first text area and sent with the progress
                    // before the panel is shown.
                    _persistentData[_currentSentenceKey] = _userInputs[0].Text;
                    SendActivityProgressInformation(_persistentData);
                    break;

                case 1:
                    // Both lists are built in the same order, use then spell then say, which
                    // ChangeCheckVisibility relies on to map box i to check i.
                    EnableUserInput(15000);
                    _checkGraphicsList = new List<IGraphic>();
                    _checkBoxSpriteList = new List<IRectangleSprite>();

                    _checkGraphicsList.Add(_useCheckGraphic);
                    _checkGraphicsList.Add(_spellCheckGraphic);
                    _checkGraphicsList.Add(_sayCheckGraphic);
                    _checkBoxSpriteList.Add(_useCheckBoxSprite);
                    _checkBoxSpriteList.Add(_spellCheckBoxSprite);
                    _checkBoxSpriteList.Add(_sayCheckBoxSprite);
                    
                    // Every check starts hidden, so all three boxes have to be ticked again on
                    // each visit to this state.
                    foreach (var check in _checkGraphicsList)
                    {
                        check.Visible = false;
                    }

                    foreach (var checkBox in _checkBoxSpriteList)
                    {
                        checkBox.Enable();
                    }

                    // The buttons are enabled here, but their press handlers are only attached in
                    // step 3.
                    _yesButtonGraphic.Enable();
                    _noButtonGraphic.Enable();
                    _useCheckBoxSprite.Pressed += ChangeCheckVisibility;
                    _spellCheckBoxSprite.Pressed += ChangeCheckVisibility;
                    _sayCheckBoxSprite.Pressed += ChangeCheckVisibility;

                    break;

                case 2:
                    // PlaceSubmissionImages sets the colours, sizes and positions of everything
                    // created in step 0.
                    PlaceSubmissionImages();
                    break;

                // Start flashing check boxes
                case 3:
                    // The rubric, the yes button and the no button each flash only while their own
                    // clip plays.
                    _putChecksAudio.Started += (sender, args) => _rubricGraphic.StartFlashing();
                    _putChecksAudio.Stopped += (sender, args) => _rubricGraphic.StopFlashing();
                    _clickGreenButtonAudio.Started += (sender, args) => _yesButtonGraphic.StartFlashing();
                    _clickGreenButtonAudio.Stopped += (sender, args) => _yesButtonGraphic.StopFlashing();
                    _clickRedButtonAudio.Started += (sender, args) => _noButtonGraphic.StartFlashing();
                    _clickRedButtonAudio.Stopped += (sender, args) => _noButtonGraphic.StopFlashing();

                    // From here a yes press checks the rubric and a no press returns to writing.
                    _noButtonGraphic.Pressed += HandleNoButtonPress;
                    _yesButtonGraphic.Pressed += HandleYesButtonPress;

                    break;

                case 4:
                    EnableUserInput(15000);
                    // After the sequence, _makeSureAudio becomes the last instruction;
                    // HandleYesButtonPress plays the same clip when a box is left unticked.
                    var sequence = InitializeAudioSequence(new[] { _putChecksAudio, _clickGreenButtonAudio, _clickRedButtonAudio });
                    StateManager.WaitFor(AudioManager.Play(sequence));
                    AudioManager.SetLastInstruction(_makeSureAudio);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Close bottle state.
        /// </summary>
        [State(CloseBottleState)]
        public void CloseBottle()
        {
            // Closes the bottle and brings back the beach; step 4 either starts the next word at
            // OpenBottle or, after word 4, submits scores and prompts the student to go on.
            switch (StateManager.Interaction)
            {
                // Set sprites
                case 0:
                    // A new close-bottle video is made for each visit and disposed in step 3.
                    _closeBottleVideo = InitializeVideo("CloseBottle");
                    break;

                // Fade out paper sprite, disable checkmark button
                case 1:
                    _closeBottleVideo.Location = new Point(0, 0);
                    // The paper is disposed here and remade by ShowWord for the next word; the
                    // word box is null when Intro resumed straight into FlashWords.
                    _paperGraphic.Dispose();
                    if (_wordBoxRectangleSprite != null)
                    {
                        _wordBoxRectangleSprite.Dispose();
                    }
                    
                    _waveAnimation.Location = new Point(0, 0);
                    // The same ZIndex increase as in OpenBottle is applied before the wave plays
                    // again.
                    _waveAnimation.ZIndex += AnimationState;
                    StateManager.WaitFor(_closeBottleVideo.Play());
                    
                    break;

                // Play close bottle animation and wave animation
                case 2:
                    // The empty beach, hidden since OpenBottle step 3, is shown again with the
                    // wave.
                    _emptyIslandGraphic.Location = new Point(0, 0);
                    _emptyIslandGraphic.Visible = true;
                    _waveAnimation.Play(true, -1, -1);
                    StateManager.WaitFor(Delay(1000));

                    break;

                // Dispose sprites and disable input
                case 3:
                    // Input is blocked for the rest of the closing steps.
                    DisableUserInput(true);
                    _closeBottleVideo.Dispose();
                    // The bottle graphic is null only when OpenBottle never ran in this session,
                    // as on a resume straight into FlashWords.
                    if (_bottleWithNoteGraphic != null)
                    {
                        _bottleWithNoteGraphic.Dispose();
                    }

                    StateManager.WaitFor(Delay(1000));

                    break;

                // Go to next state
                case 4:
                    // Advancing past 4 ends the lesson: scores are submitted and step 5 follows,
                    // since the break skips the per-word progress below.
                    _currentWord++;
                    if (_currentWord > 4)
                    {
                        _letsGoAudio = InitializeAudio("instruct_29", AudioType.Instruction, AudioRequirement.Required);
                        // The Next button is reconfigured here, and steps 5 and 6 make it flash
                        // during the closing clip.
                        NavBar.EnableButton(NavBarButton.Next, false);
                        SubmitScores();
                        break;
                    }
                    
                    // Appends this word's result to the correct-words string; Quiz1Correct,
                    // Quiz1Wrong or NoClicked sets _gotWordRight, and each word runs one of them.
                    if (_gotWordRight.Equals("1"))
                    {
                        _persistentData[_correctWordsKey] += "1";
                    }
                    else
                    {
                        _persistentData[_correctWordsKey] += "0";
                    }

                    // Stores the new word number so a restart resumes at the next bottle.
                    _persistentData[_currentWordKey] = _currentWord.ToString();
                    SendActivityProgressInformation(_persistentData);

                    // ResetValues clears the in-sentence clip and the first-quiz flag before the
                    // next word starts at OpenBottle.
                    ResetValues();
                    StateManager.GoToState(OpenBottleState);
                    break;

                case 5:
                    // The Next button flashes only while _letsGoAudio plays.
                    _letsGoAudio.Started += (sender, args) =>
                                                {
                                                    NavBar.StartFlashing(NavBarButton.Next);
                                                };

                    _letsGoAudio.Stopped += (sender, args) =>
                                                {
                                                    NavBar.StopFlashing(NavBarButton.Next);
                                                };

                    break;

                case 6:
                    NavBar.LegacyShow(false, false);
                    // The closing clip plays with the nav bar shown; the state then repeats its
                    // default branch.
                    EnableUserInput(20000);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio));
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Click Handlers

        /// <summary>
        /// Push the bottle to show the word.
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">The e.</param>
        private void BottleClicked(object sender, PressEventArgs e)
        {
            // Stops any instruction still playing, removes this word's glow and hit area, and
            // blocks input before ShowWord; OpenBottle makes new ones for the next word.
            AudioManager.InterruptAllAudio();
            _highlightBottleGraphic.Dispose();
            _bottleRectangleSprite.Dispose();
            DisableUserInput(true);
            StateManager.GoToState(ShowWordState);
        }

        /// <summary>
        /// Know the word and go on to the next state.
        /// </summary>
        /// <param name="sender">The yes box sprite.</param>
        /// <param name="e">The pressEventArgs.</param>
        private void YesClicked(object sender, PressEventArgs e)
        {
            // Both hit areas are disposed whichever one was pressed, so neither can fire again for
            // this word.
            DisableUserInput(true);
            _yesBoxRectangleSprite.Dispose();
            _noBoxRectangleSprite.Dispose();
            // _quiz1Taken tells ReadWord and Quiz2 that the first quiz already ran for this word;
            // ResetValues clears it in CloseBottle.
            _quiz1Taken = true;
            StateManager.GoToState(QuizState1);
        }

        /// <summary>
        /// Does not know the word and go to the follow up question.
        /// </summary>
        /// <param name="sender">The no box rectangle sprite.</param>
        /// <param name="e">The pressEventArgs.</param>
        private void NoClicked(object sender, PressEventArgs e)
        {
            DisableUserInput(true);
            _yesBoxRectangleSprite.Dispose();
            _noBoxRectangleSprite.Dispose();
            // Not knowing the word saves a count of "0"; the definition key is written later by
            // Quiz2Result.
            var countKey = _data.QuestionData[_currentWord - 1].SkillNames[1].Trim();
            _persistentData[countKey] = "0";
            // Marks the word as missed so FlashWords may pick it, and so CloseBottle appends "0".
            _correctWords[_currentWord - 1] = false;
            _gotWordRight = "0";
            SendActivityProgressInformation(_persistentData);

            StateManager.GoToState(ReadWordState);
        }

        /// <summary>
        /// Check if the word that has been clicked on is the selected word.
        /// </summary>
        /// <param name="sender">The word blocks.</param>
        /// <param name="e">The pressEventArgs.</param>
        private void WordClicked(object sender, PressEventArgs e)
        {
            AudioManager.InterruptAllAudio();
            _sentenceText.HighlightChoiceWhenSelected = false;
            // Only the first selected choice is checked against the word in the sentence.
            string pressedWordText = _sentenceText.GetSelectedChoices().ToList()[0];

            var correctWord = false;
            var words = _data.QuestionData[_currentWord - 1].WordInSentence.Split(new[] { " " }, StringSplitOptions.None);
            foreach (var word in words)
            {
                // The pressed text is lowercased and compared with each space-separated part of
                // WordInSentence, which is lowercased too. For a multi-word form, a click on any
                // part counts.
                if (word.ToLower() == pressedWordText.ToLower())
                {
                    correctWord = true;
                    break;
                }
            }

            if (correctWord)
            {
                // A right pick removes the sentence and blocks input before the illustration
                // state.
                _sentenceText.Dispose();
                DisableUserInput(true);
                StateManager.GoToState(AnimationState);
            }
            else
            {
                // A wrong pick clears the selection and plays the feedback sequence built in
                // ShowSentence step 4, leaving the sentence active for another try.
                _sentenceText.ClearSelections();
                AudioManager.Play(_incorrectSentenceSequence);
            }
        }

        /// <summary>
        /// Highlights the check mark button when it is pressed.
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">The e.</param>
        private void HighlightCheckButton(object sender, PressEventArgs e)
        {
            // Highlights on press-begin; CheckButtonPress, on press-end, removes the highlight.
            _checkMarkButtonGraphic.Highlight();
        }

        /// <summary>
        /// Click handler for the check mark button sprite.
        /// </summary>
        /// <param name="sender">The iCheckMarkButtonSprite.</param>
        /// <param name="pressEventArgs">The pressEventArgs.</param>
        private void CheckButtonPress(object sender, PressEventArgs pressEventArgs)
        {
            // One handler serves three states: it reads the current state to decide whether it is
            // submitting the first quiz, the second quiz or the written sentence. In any other
            // state it only hides the button.
            DisableUserInput(true);
            _checkMarkButtonGraphic.Unhighlight();
            _checkMarkButtonGraphic.Visible = false;
            _stateFlag = StateManager.State;
            switch (_stateFlag)
            {
                case QuizState1:
                    // In the first quiz the game is disposed at once, and the result depends only
                    // on the stored _selectedAnswer.
                    _multipleChoice.DisableAnswers();
                    _multipleChoice.Dispose();
                    if (_selectedAnswer.IsCorrect)
                    {
                        StateManager.GoToState(Quiz1CorrectState);
                    }
                    else
                    {
                        StateManager.GoToState(Quiz1WrongState);
                    }

                    break;
                case QuizState2:
                    _multipleChoice.DisableAnswers();
                    _multipleChoice.UnhighlightAnswers();
                    // Every answer is grayed, then the right one is ungrayed and highlighted, so
                    // the student sees the right definition during Quiz2Result.
                    for (var i = 0; i < _multipleChoice.Answers().Count; i++)
                    {
                        _multipleChoice.GrayAnswer(i);
                    }

                    _multipleChoice.UngrayAnswer(_multipleChoice.CorrectAnswer());
                    _multipleChoice.HighlightAnswer(_multipleChoice.CorrectAnswer());
                    StateManager.GoToState(Quiz2ResultState);
                    break;

                case WriteSentenceState:
                    // The text areas are hidden while the confirmation panel is up;
                    // HandleNoButtonPress shows them again.
                    UserInput.Disable();
                    foreach (var textArea in _userInputs)
                    {
                        textArea.Visible = false;
                    }

                    StateManager.GoToState(SubmitToTeacherState);
                    break;
            }
        }

        /// <summary>
        /// Click handler for the first activity.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The answer selected event args.</param>
        private void MultipleChoiceSelected(object sender, AnswerSelectedEventArgs e)
        {
            // Picking an answer only stores it and enables the check mark; nothing is scored until
            // CheckButtonPress. A later pick replaces the earlier one and moves the highlight.
            AudioManager.InterruptAllAudio();
            _multipleChoice.UnhighlightAnswers();
            _multipleChoice.HighlightAnswer(e.Index);
            _checkMarkButtonGraphic.Enable();
            _selectedAnswer = e.AnswerSelected;
            // Once an answer is chosen, a repeated instruction plays the "click the check mark"
            // clip.
            AudioManager.SetLastInstruction(_clickCheckmarkSubmitAudio);
        }

        /// <summary>
        /// Click handler for the instruction button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The press event arguments.</param>
        private void HandleInstructionButtonPress(object sender, PressEventArgs e)
        {
            // A press plays the rubric instruction and grays the button; the release handler
            // ungrays it.
            AudioManager.Play(_rubricInstructionAudio);
            _instructionsButtonGraphic.Gray();
        }

        /// <summary>
        /// Releases the instructions button.
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">The e.</param>
        private void HandleInstructionButtonRelease(object sender, PressEventArgs e)
        {
            _instructionsButtonGraphic.Ungray();
        }

        /// <summary>
        /// Handles the Yes button press.
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">The e.</param>
        private void HandleYesButtonPress(object sender, PressEventArgs e)
        {
            // All audio and flashing stop before the rubric is checked.
            AudioManager.InterruptAllAudio();
            _rubricGraphic.StopFlashing();
            _yesButtonGraphic.StopFlashing();
            _noButtonGraphic.StopFlashing();

            // Goes through the 3 check marks to see if the student checked all its boxes
            var counter = 0;
            // Each unticked box plays the reminder and sends the state to interaction 6, which
            // falls to the default branch and repeats, so the panel stays up; counter counts the
            // ticked boxes.
            for (var i = 0; i < _checkGraphicsList.Count; i++)
            {
                if (!_checkGraphicsList[i].Visible)
                {
                    AudioManager.Play(_makeSureAudio);
                    StateManager.GoToState(SubmitToTeacherState, 6);
                }
                else
                {
                    counter++;
                }
            }

            // Goes to the next state if the student has checked all of its boxes
            if (counter == 3)
            {
                // All three ticked: the panel, small rubric, word boxes and text areas are
                // disposed, and CloseBottle runs with _currentWord still 4.
                _blueScreenSprite.Dispose();
                _smallRubricGraphic.Dispose();
                foreach (var rectangle in _rectangleList)
                {
                    rectangle.Dispose();
                }

                foreach (var userInput in _userInputs)
                {
                    userInput.Dispose();
                }

                StateManager.GoToState(CloseBottleState);
            }
        }

        /// <summary>
        /// Handles the No button press.
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">The e.</param>
        private void HandleNoButtonPress(object sender, PressEventArgs e)
        {
            // Going back hides the panel instead of disposing it, clears the ticks and restores
            // the writing screen.
            AudioManager.InterruptAllAudio();
            _blueScreenSprite.Visible = false;
            _checkMarkButtonGraphic.Visible = true;

            _rubricGraphic.StopFlashing();
            _yesButtonGraphic.StopFlashing();
            _noButtonGraphic.StopFlashing();

            // Sets the same last instruction and 60000 timeout as WriteSentence step 3, since that
            // step is skipped on the way back.
            AudioManager.SetLastInstruction(new AudioSequence(new[] { _writeSentenceAudio, _sentenceWordAudio }));
            TimeOutManager.Start(60000);

            foreach (var check in _checkGraphicsList)
            {
                check.Visible = false;
            }

            _instructionsButtonGraphic.Visible = true;
            UserInput.Enable();
            foreach (var userInput in _userInputs)
            {
                userInput.Enable();
                userInput.Visible = true;
                _persistentData[_currentSentenceKey] = userInput.Text;
            }

            _instructionsButtonGraphic.Enable();
            // Resumes WriteSentence at interaction 5, past its instructions and into its default
            // branch, where it waits for the next check mark press.
            StateManager.GoToState(WriteSentenceState, 5);
        }

        /// <summary>
        /// Toggles the visibility of the check marks when the student clicks on the check boxes under Rubric.
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">The e.</param>
        private void ChangeCheckVisibility(object sender, PressEventArgs e)
        {
            AudioManager.InterruptAllAudio();
            // The sender is the pressed box; its index in _checkBoxSpriteList, for example 1 for
            // the spell box, picks the check at the same index to toggle.
            var checkboxClicked = (IRectangleSprite)sender;
            var selectedIndex = _checkBoxSpriteList.IndexOf(checkboxClicked);
            if (_checkGraphicsList[selectedIndex].Visible)
            {
                _checkGraphicsList[selectedIndex].Visible = false;
            }
            else
            {
                _checkGraphicsList[selectedIndex].Visible = true;
            }
        }

        #endregion

        #region Initialization Checkers

        /// <summary>
        /// Initializes the check mark button.
        /// </summary>
        private void InitializeCheckMarkButton()
        {
            // Makes a new button on each call, from RecognizeWord for each word and from
            // FlashWords on a resume, and attaches its handlers; it starts hidden at (360, 522),
            // scaled by .8.
            _checkMarkButtonGraphic = InitializeGraphic("Check_button");
            _checkMarkButtonHiGraphic = InitializeGraphic("Check_button_hi", _checkMarkButtonGraphic, false, true);
            _checkMarkButtonGraphic.HighlightSprite = _checkMarkButtonHiGraphic;
            _checkMarkButtonGraphic.Resize(.8, true);
            _checkMarkButtonGraphic.Visible = false;
            _checkMarkButtonGraphic.Location = new Point(360, 522);
            _checkMarkButtonGraphic.PressBegan += HighlightCheckButton;
            _checkMarkButtonGraphic.PressEnded += CheckButtonPress;
        }

        /// <summary>
        /// Initializes the student's submit to teacher text.
        /// </summary>
        private void InitializeWriteToTeacher()
        {
            // Adds a text area to _userInputs and sets up index 0; later code reads _userInputs[0]
            // as the sentence.
            _userInputs.Add(InitializeTextArea());
            _userInputs[0].StartText = string.Empty;
            _userInputs[0].Location = new Point(210, 235);
            _userInputs[0].Width = 400;
            _userInputs[0].Height = 200;
            _userInputs[0].FontSize = 18;
            _userInputs[0].BackgroundColor = Colors.White;
            _userInputs[0].BorderColor = Colors.Gray;
            _userInputs[0].ActiveTextColor = Colors.Black;
            _userInputs[0].InactiveTextColor = Colors.Black;
            _userInputs[0].FontFamily = FontFamily.Verdana;
            _userInputs[0].BorderThickness = 1;
            // The area is 400 by 200 at (210, 235), black 18-point Verdana on white with a
            // one-unit gray border.
            _userInputs[0].Capacity = 208;
        }

        #endregion

        #region Initializers

        /// <summary>
        /// Initialize the multiple choice quiz.
        /// </summary>
        private void InitQuiz()
        {
            // Builds one question whose text is the target word, with the correct definition first
            // in the answer list and the distractors after it.
            var question = new Question();
            var distractorsList = new List<string>();

            // The distractors are copied from the word data as they are, so their number sets the
            // answer count.
            foreach (var distractor in _data.QuestionData[_currentWord - 1].Distractors)
            {
                distractorsList.Add(distractor);
            }

            _questionName = _data.QuestionData[_currentWord - 1].TargetWord;
            var answers = new List<Answer>
                                {
                                    new Answer(true, _data.QuestionData[_currentWord - 1].CorrectDefinition)
                                };
            
            answers.AddRange(distractorsList.Select(distractor => new Answer(false, distractor)));

            question.Text = _questionName;
            var questions = new Dictionary<string, Question> { { _questionName, question } };

            // The factory returns a wait event rather than the game; both quiz states wait on it
            // and then read Value.
            _multipleChoiceWaitEvent = _multipleChoiceFactory.Create(
                new MultChoiceData(questions, answers)
                                             {
                                                 MediaSet = MediaSet,
                                                 AnswerBoxName = "AnswerButton",
                                                 AnswerBoxHighlightName = "AnswerButtonHi",
                                                 AnswerBoxDimName = "AnswerButtonDim"
                                             });
        }

        /// <summary>
        /// Displays the multiple choice quiz.
        /// </summary>
        private void DisplayQuiz()
        {
            // Lays out the answers in a 481 by 348 vertical scroll area at (175, 170), each box
            // 481 by 87.
            _multipleChoice.AnswerSelected += MultipleChoiceSelected;
            _multipleChoice.AnswerAreaLocation = new Point(175, 170);
            _multipleChoice.TextFontSize = 8;
            _multipleChoice.AnswerAreaHeight = 348;
            _multipleChoice.AnswerAreaWidth = 481;
            _multipleChoice.Orientation = Orientation.VerticalScroll;
            // The length check uses the 70-character limit on the first four answer texts; any
            // longer answer drops all four to font size 20.
            var textNeedsResize = DetermineIfTextNeedsResize(true, new List<IText>(_multipleChoice.AnswerTexts));
            _multipleChoice.AnswerBoxWidth = 481;
            _multipleChoice.AnswerBoxHeight = 87;
            _multipleChoice.Answers().Space(Point.Origin, new Point(0, 1));
            // Uses indexes 0 to 3, so the quiz needs four answers: the correct definition and
            // three distractors.
            for (var i = 0; i < 4; i++)
            {
                _multipleChoice.GetAnswerText(i).CenterOnParent();
                // Each text sits 10 in from the box edge and is 461 wide, leaving 10 on each side
                // of the 481 box, left-aligned.
                _multipleChoice.GetAnswerText(i).Location = new Point(10, 0);
                _multipleChoice.GetAnswerText(i).Width = 461;
                _multipleChoice.GetAnswerText(i).TextAlignment = TextAlignment.Left;
                if (textNeedsResize)
                {
                    _multipleChoice.GetAnswerText(i).FontSize = 20;
                }
            }
        }

        #endregion

        #region Misc Helper Functions

        /// <summary>
        /// Determines whether any text in the list is over the character threshold.
        /// </summary>
        /// <param name="isSentence">Is the text a sentence or answer.</param>
        /// <param name="theTextList">The list of texts.</param>
        /// <returns>A boolean value on whether any text is over the character threshold.</returns>
        private bool DetermineIfTextNeedsResize(bool isSentence, List<IText> theTextList)
        {
            var textNeedsResize = false;
            // The 70 limit applies to quiz answers, where isSentence is true; for the flash words
            // the limit becomes 12, the value of Quiz2ResultState.
            int characterThreshold = 70;
            if (!isSentence)
            {
                characterThreshold = Quiz2ResultState;
            }

            // Only the first four entries are checked, so the list must hold at least four; a text
            // of exactly the limit does not count, since the test is strictly greater.
            for (var i = 0; i < 4; i++)
            {
                if (theTextList[i].GetText().Length > characterThreshold)
                {
                    textNeedsResize = true;
                    break;
                }
            }

            return textNeedsResize;
        }

        /// <summary>
        /// Places the submission screen images.
        /// </summary>
        private void PlaceSubmissionImages()
        {
            // Background
            _blueScreenSprite.SetColor(Colors.SteelBlue);
            // The blue screen is set to opacity 50 over the scene, under a white panel with a
            // cornflower-blue header.
            _blueScreenSprite.Location = new Point(0, 0);
            _blueScreenSprite.Opacity = 50;
            _instructionSprite.SetColor(Colors.White);
            _instructionHeaderSprite.SetColor(Colors.CornflowerBlue);

            // Instructions Button Graphic
            _instructionsButtonGraphic.Visible = false;

            // Rubric Graphic
            _rubricGraphic.ChangeParentTo(_instructionSprite, false);
            // The second rubric graphic moves onto the panel and is resized; each check at (25, y)
            // sits near its box at (23, y + 7), for example 65 against 72.
            _rubricGraphic.Location = new Point(91, 120);
            _rubricGraphic.Resize(268, 196);
            _useCheckGraphic.Location = new Point(25, 65);
            _spellCheckGraphic.Location = new Point(25, 95);
            _sayCheckGraphic.Location = new Point(25, 125);

            // Are You Sure Graphics
            _areYouReadyText.SetColor(Colors.Black);
            // The question wraps within 390 of the 450 panel width.
            _areYouReadyText.Width = 390;
            _areYouReadyText.WordWrap = true;
            _areYouReadyText.Location = new Point(40, 50);
            // Highlight and gray sprites are assigned only here, in step 2 of SubmitToTeacher.
            _yesButtonGraphic.HighlightSprite = _yesButtonHiGraphic;
            _yesButtonGraphic.GraySprite = _yesButtonDimGraphic;
            _noButtonGraphic.HighlightSprite = _noButtonHiGraphic;
            _noButtonGraphic.GraySprite = _noButtonDimGraphic;
            // Both buttons are 300 by 100, yes at y 315 and no at y 400 on the panel, each label
            // 250 wide at (25, 30).
            _yesButtonGraphic.Resize(300, 100);
            _noButtonGraphic.Resize(300, 100);
            _yesButtonGraphic.Location = new Point(75, 315);
            _noButtonGraphic.Location = new Point(75, 400);
            _yesText.SetColor(Colors.White);
            _noText.SetColor(Colors.White);
            _yesText.Width = 250;
            _noText.Width = 250;
            _yesText.Location = new Point(25, 30);
            _noText.Location = new Point(25, 30);
        }

        /// <summary>
        /// Resets values between each time the activity is repeated.
        /// </summary>
        private void ResetValues()
        {
            // Only the per-word values are reset; _playedReadSentenceInstruction, _counter and the
            // scoring data are kept across words.
            _wordInSentenceAudio = null;
            _quiz1Taken = false;
        }

        /// <summary>
        /// Submit pass/fail and self-report data when the activity is finished.
        /// </summary>
        private void SubmitScores()
        {
            // Walks the four words, turning saved strings into scores: the definition key into a
            // mastery flag and the count key into a pair {count, 2}. A right first quiz gives {2,
            // 2}, a wrong first quiz {1, 2}, a "no" {0, 2}.
            for (int i = 0; i < 4; i++)
            {
                // The keys are trimmed the same way as in Intro and the quiz states so they match
                // the stored entries.
                var definitionKey = _data.QuestionData[i].SkillNames[0].Trim();
                var countKey = _data.QuestionData[i].SkillNames[1].Trim();
                // "true" in any case counts as mastered, as in Intro. Any other value scores
                // false.
                if (string.Equals(_persistentData[definitionKey], "true", StringComparison.OrdinalIgnoreCase))
                {
                    _glossScoring[definitionKey] = true;
                }
                else
                {
                    _glossScoring[definitionKey] = false;
                }

                // short.Parse needs the count key to hold a number; NoClicked, Quiz1Wrong and
                // Quiz1Correct write 0, 1 or 2 during the lesson, and Intro loads the saved value.
                _selfReportScoring[countKey] = new short[2] { short.Parse(_persistentData[countKey]), 2 };
            }

            // Only the word, sentence and correct-words keys are reset to empty here; the skill
            // keys are not in this dictionary.
            Dictionary<string, string> reset = new Dictionary<string, string>();
            reset[_currentWordKey] = string.Empty;
            reset[_currentSentenceKey] = string.Empty;
            reset[_correctWordsKey] = string.Empty;
            SetSavedData(reset);
            
            // Mastery flags go to SetMasteryScoresData and the count pairs to
            // SetPercentageScoresData.
            SetMasteryScoresData(_glossScoring);
            SetPercentageScoresData(_selfReportScoring);
        }

        /// <summary>
        /// Destroys graphics when the activity is shut down.
        /// </summary>
        public override void LetsGo()
        {
            // If the user leaves this activity prematurely, unsubscribe from any pending events to prevent memory leaks
            PauseManager.Paused -= HideTextAreasOnPause;
            // Each handler is removed only when its sprite was created, because the activity can
            // close in any state.
            PauseManager.Resumed -= ShowTextAreasOnResume;

            if (_bottleRectangleSprite != null)
            {
                _bottleRectangleSprite.Pressed -= BottleClicked;
            }

            if (_yesBoxRectangleSprite != null)
            {
                _yesBoxRectangleSprite.Pressed -= YesClicked;
            }

            if (_noBoxRectangleSprite != null)
            {
                _noBoxRectangleSprite.Pressed -= NoClicked;
            }

            if (_sentenceText != null)
            {
                _sentenceText.ChoicePressed -= WordClicked;
            }

            if (_instructionsButtonGraphic != null)
            {
                _instructionsButtonGraphic.PressBegan -= HandleInstructionButtonPress;
                _instructionsButtonGraphic.PressEnded -= HandleInstructionButtonRelease;
            }

            if (_useCheckBoxSprite != null)
            {
                _useCheckBoxSprite.Pressed -= ChangeCheckVisibility;
            }

            if (_spellCheckBoxSprite != null)
            {
                _spellCheckBoxSprite.Pressed -= ChangeCheckVisibility;
            }

            if (_sayCheckBoxSprite != null)
            {
                _sayCheckBoxSprite.Pressed -= ChangeCheckVisibility;
            }

            if (_yesButtonGraphic != null)
            {
                _yesButtonGraphic.Pressed -= HandleYesButtonPress;
            }

            if (_noButtonGraphic != null)
            {
                _noButtonGraphic.Pressed -= HandleNoButtonPress;
            }

            if (_checkMarkButtonGraphic != null)
            {
                _checkMarkButtonGraphic.PressBegan -= HighlightCheckButton;
                _checkMarkButtonGraphic.PressEnded -= CheckButtonPress;
            }

            if (_multipleChoice != null)
            {
                // Detaches from the most recent quiz game only.
                _multipleChoice.AnswerSelected -= MultipleChoiceSelected;
            }

            if (_waveAnimation != null)
            {
                // Only the animations kept in fields across words are disposed here.
                _waveAnimation.Dispose();
            }

            if (_clappingAnimation != null)
            {
                _clappingAnimation.Dispose();
            }

            if (_yesNoCrabInAnimation != null)
            {
                _yesNoCrabInAnimation.Dispose();
            }

            if (_yesNoCrabOutAnimation != null)
            {
                _yesNoCrabOutAnimation.Dispose();
            }

            if (_screenInCrabAnimation != null)
            {
                // The out animation is disposed under the in animation's check; both are created
                // in Animation step 0.
                _screenInCrabAnimation.Dispose();
                _screenOutCrabAnimation.Dispose();
            }

            // base.LetsGo runs after this activity's own clean-up.
            base.LetsGo();
        }

        #endregion

        #region OnPause/OnResume

        /// <summary>
        /// Hide text areas when paused
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">The e.</param>
        private void HideTextAreasOnPause(object sender, EventArgs e)
        {
            // Text areas are disabled and hidden during a pause only while writing;
            // ShowTextAreasOnResume reverses it under the same state check.
            if (StateManager.State == WriteSentenceState)
            {
                foreach (var textArea in _userInputs)
                {
                    textArea.Disable();
                    textArea.Visible = false;
                }
            }
        }

        /// <summary>
        /// Show text areas when resumed.
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">The e.</param>
        private void ShowTextAreasOnResume(object sender, EventArgs e)
        {
            if (StateManager.State == WriteSentenceState)
            {
                foreach (var textArea in _userInputs)
                {
                    // Restores the areas only in WriteSentenceState, so a resume during
                    // SubmitToTeacher leaves them hidden.
                    textArea.Enable();
                    textArea.Visible = true;
                }
            }
        }

        #endregion

        #region Auto-Properties

        /// <summary>
        /// Gets the user input.
        /// </summary>
        protected List<ITextArea> test_userInputs
        {
            get
            {
                // Returns the activity's own list, so changes made through it affect the activity.
                return _userInputs;
            }
        }

        /// <summary>
        /// Gets the multiple choice.
        /// </summary>
        protected IMultipleChoice test_multipleChoice
        {
            get
            {
                return _multipleChoice;
            }
        }

        /// <summary>
        /// Gets the check mark button.
        /// </summary>
        protected IGraphic test_checkMarkButton
        {
            get
            {
                return _checkMarkButtonGraphic;
            }
        }

        /// <summary>
        /// Gets the bottle sprite.
        /// </summary>
        protected IRectangleSprite test_bottleSprite
        {
            get
            {
                return _bottleRectangleSprite;
            }
        }

        /// <summary>
        /// Gets the word box sprite.
        /// </summary>
        protected IRectangleSprite test_wordBoxSprite
        {
            get
            {
                return _wordBoxRectangleSprite;
            }
        }

        /// <summary>
        /// Gets the part of speech sprite.
        /// </summary>
        protected IRectangleSprite test_partOfSpeechSprite
        {
            get
            {
                return _partOfSpeechSprite;
            }
        }

        /// <summary>
        /// Gets the yes box sprite.
        /// </summary>
        protected IRectangleSprite test_yesBoxSprite
        {
            get
            {
                return _yesBoxRectangleSprite;
            }
        }

        /// <summary>
        /// Gets the no box sprite.
        /// </summary>
        protected IRectangleSprite test_noBoxSprite
        {
            get
            {
                return _noBoxRectangleSprite;
            }
        }

        /// <summary>
        /// Gets the sentence text blocks.
        /// </summary>
        protected ISelectableText test_sentenceText
        {
            get
            {
                return _sentenceText;
            }
        }

        /// <summary>
        /// Gets the word sprite.
        /// </summary>
        protected IText test_wordSprite
        {
            get
            {
                return _wordSprite;
            }
        }

        /// <summary>
        /// Gets the yes button graphic.
        /// </summary>
        protected IGraphic test_yesButtonGraphic
        {
            get
            {
                return _yesButtonGraphic;
            }
        }

        /// <summary>
        /// Gets the no button graphic.
        /// </summary>
        protected IGraphic test_noButtonGraphic
        {
            get
            {
                return _noButtonGraphic;
            }
        }

        /// <summary>
        /// Gets the use check graphic.
        /// </summary>
        protected IGraphic test_useCheckGraphic
        {
            get
            {
                return _useCheckGraphic;
            }
        }

        /// <summary>
        /// Gets the spell check graphic.
        /// </summary>
        protected IGraphic test_spellCheckGraphic
        {
            get
            {
                return _spellCheckGraphic;
            }
        }

        /// <summary>
        /// Gets the say check graphic.
        /// </summary>
        protected IGraphic test_sayCheckGraphic
        {
            get
            {
                return _sayCheckGraphic;
            }
        }

        /// <summary>
        /// Gets the use check box sprite.
        /// </summary>
        protected IRectangleSprite test_useCheckBoxSprite
        {
            get
            {
                return _useCheckBoxSprite;
            }
        }

        /// <summary>
        /// Gets the spell check box sprite.
        /// </summary>
        protected IRectangleSprite test_spellCheckBoxSprite
        {
            get
            {
                return _spellCheckBoxSprite;
            }
        }

        /// <summary>
        /// Gets the say check box sprite.
        /// </summary>
        protected IRectangleSprite test_sayCheckBoxSprite
        {
            get
            {
                return _sayCheckBoxSprite;
            }
        }

        /// <summary>
        /// Gets the current word.
        /// </summary>
        protected int test_currentWord
        {
            get
            {
                // The word number is 1-based, from 1 to 4, and goes past 4 only in CloseBottle's
                // last step.
                return _currentWord;
            }
        }

        /// <summary>
        /// Gets the island scene graphic.
        /// </summary>
        protected IGraphic test_islandSceneGraphic
        {
            get
            {
                return _islandSceneGraphic;
            }
        }

        /// <summary>
        /// Gets the rubric graphic.
        /// </summary>
        protected IGraphic test_rubricGraphic
        {
            get
            {
                return _rubricGraphic;
            }
        }

        /// <summary>
        /// Gets the sentence words.
        /// </summary>
        protected List<VocrabIslandData.WordInfo> test_sentenceWord
        {
            get
            {
                // Returns the loaded word list itself, entries in QuestionData order.
                return _data.QuestionData;
            }
        }

        #endregion
    }
}
