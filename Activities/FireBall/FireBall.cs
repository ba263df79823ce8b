/*
 * Runs a word-part activity in which the player picks, from three cards, the word that is read
 * aloud. Numbered states do the work, and StateManager steps through each state's interactions.
 * Setup loads media and questions. A first demo models one question and then lets the player
 * answer the rest, and a second demo accepts only the target card. The scored round then runs
 * every question, replays missed ones, and ends with a reward video and a scoreboard. Each later
 * question arrives through CARDS_FLIP_STATE, which swaps the blue and red card sets and returns to
 * the state and interaction stored in _stateToGoTo and _interactionToGoTo. Card presses go to
 * DetermineStateForAnswer, and ScoreQuestion appends responses to per-word mastery records that
 * OnLetsGoButton submits.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Color=QuaviTix.Color;
using Imagine.Interface.Attributes;
using Imagine.Interface.Media;

namespace Imagine.Activities.FireBall
{
    [ProductFeature(new[] { Product.PlayMaker })]
    [ActivityVisibility(ReleaseLevel.CAD_III, ReleaseVisibility.Invisible)]
    public class FireBall : Activity
    {
        // Supplies the question lists, both demo sets and the word part; it is built once in the
        // constructor.
        private FireBallData _fireBallData;
        private IGraphic _background;
        private IGraphic _glove;
        private IGraphic _scoreBoard;
        // Three blue and three red cards share the same three slots. Only one set faces front at a
        // time, and FlipCards swaps them for each new question.
        private List<IGraphic> _blueCards;
        private List<IGraphic> _redCards;
        // Nine progress plates on the card screen, one per base earned; index _totalCorrect - 1 is
        // always the newest one.
        private List<IGraphic> _homePlates;
        // Smaller copies of the plates for the scoreboard, resized to 43 by 19 during the intro.
        private List<IGraphic> _scoreBoardPlates;
        private List<IAudio> _feedBack;
        private IAudio _incorrectFeedBack;
        private IAudio _fbMoveonVinny;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IAudio _clearPlatesSfx;
        private IAudio _backgroundSounds;
        private IAudio _cardFlipSfx;
        private IAudio _wordPartAudio;
        private IVideo _introAnimation;
        private IVideo _rewardAnim;

        // Return target for CARDS_FLIP_STATE: the state and the interaction number it goes to
        // after the flip. Both must be set before that state is entered.
        private int _stateToGoTo;
        private int _interactionToGoTo;

        // Counts replays and is raised by OnPlayAgainButton. Any non-zero value skips the
        // first-run instructions and the scoreboard handler wiring.
        private int _timesThrough = 0;
        // Counts correct answers in the first demo and picks that demo's reward video.
        private int _demoTotalCorrect;
        private int _currentDemoQuestionNum;
        private int _currentQuestionNum;
        private int _totalCorrect;
        // Read by the Started handler of _wordPartAudio, so the word-part text lights only during
        // the instructions that set this flag.
        private bool _highlightWordPart;
        // Copied from the scoreAll constant in the intro. When true, OnLetsGoButton submits
        // mastery data whatever the dataset.
        private bool _scoreAll;
        // Stays true until input first opens in the first demo, and gates the plate flashing tied
        // to instructions 22 and 5.
        private bool _firstTime = true;
        private const int FONT_SIZE = 44;
        private const int WORDPART_FONT_SIZE = 48;
        private const int TIMEOUT_TIME = 6000;
        // Z order, bottom to top: background 1, glove 4, cards 5, then words, plates and
        // scoreboard at 7, with scoreboard text at 8.
        private const int cardZindex = 5;
        private const int gloveZindex = 4;
        private const int questionZindex = 7;
        private const int homePlatesZindex = 7;
        private const int backgroundZindex = 1;
        private const int scoreboardZindex = 7;
        private const int scoreboardTextZindex = 8;
        // Duration given to the fades and flips of a question change.
        private const int cardFlipTime = 300;
        private const bool scoreAll = false;
        private Point _gloveOffScreen = new Point(-800, -600);
        private Point _gloveOnScreen = new Point(-12, -4);
        private Point _cardOffscreen = new Point(850, 212);
        // The three card slots, 127 apart vertically; ShowQuestion fills them in random order.
        private Point[] _cardLocations = { new Point(276, 75), new Point(276, 202), new Point(276, 329) };
        private Color _questionTextColor = Colors.White;
        private Point _wordpartLocation = new Point(152, 296);
        private string _wordPartString;
        private IText _wordPartText;
        private IText _textToHighlight;
        private IText _minuteFirstBox;
        private IText _minuteSecondBox;
        private IText _secondFirstBox;
        private IText _secondSecondBox;
        private FireBallQuestion _currentQuestion;
        private FireBallQuestion _nextQuestion;
        private List<FireBallQuestion> _questions;
        private List<FireBallQuestion> _demoQuestions;
        private List<FireBallQuestion> _missedQuestions;
        // The card pressed last, set by the press handlers before DetermineStateForAnswer runs;
        // later states read its Vars. _cardToHighlight is the target's card that a state is
        // pointing out.
        private IGraphic _selectedCard;
        private IGraphic _cardToHighlight;
        // _start is set when the first scored question is read out, and _finish when the reward
        // begins. ShowScoreBoardInterface displays the time between them.
        private DateTime _start;
        private DateTime _finish;
        // Per-word records keyed "wba_" plus the target word text. Mastery records start with
        // Mastered true, and REDO_STATE sets it to false for missed words.
        private Dictionary<string, ActivityMasteryData> _masteryScoresData;
        // Datasets whose mastery data OnLetsGoButton submits; the list is filled in the intro.
        private List<int> _scoredDatasets;
        private Dictionary<string, ActivityPercentageData> _percentageData;
        private List<IText> _baseNums;
        // Instruction IDs that are loaded as AudioType.Instructions; every other ID in
        // _instructionAudio loads as Voice.
        private readonly List<uint> _lOneAudios = new List<uint> { 1, 2, 22, 23, 3, 30, 32, 34, 35, 38, 39, 40, 41, 5, 6 };
        // IDs of the numbered clips loaded into _instructions. An ID not listed here has no
        // dictionary entry, so indexing it throws KeyNotFoundException.
        private readonly List<uint> _instructionAudio = new List<uint> { 1, 2, 3, 5, 6, 8, 9, 10, 16, 19, 20, 21, 22, 23, 24, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41 };

        private Dictionary<uint, IAudio> _instructions;

        // Wraps the dependency's dynamic data provider and passes it to FireBallData with the
        // dataset, the audio and text factories and the media set. No media is loaded until the
        // intro state runs.
        public FireBall(ActivityDependencies dependencies)
            : base(dependencies)
        {
            var fireBallDataProvider = new FireBallDataProvider(dependencies.DynamicDataProvider);
            _fireBallData = new FireBallData(DataSet, fireBallDataProvider, Factory.AudioFactory, Factory.TextFactory, MediaSet);
        }

        #region States

        // State numbers passed to GoToState. Several of these constants also serve as interaction
        // numbers inside other states, where only their numeric value matters.
        protected const int INTRO_STATE = 1;
        protected const int DEMO_1_STATE = 2;
        protected const int DEMO_1_INCORRECT_STATE = 3;
        protected const int DEMO_1_CORRECT_STATE = 4;
        protected const int DEMO_1_REWARD_STATE = 5;
        protected const int DEMO_2_STATE = 6;
        protected const int DEMO_2_CORRECT = 7;
        protected const int CLICK_WORD_STATE = 8;
        protected const int INCORRECT_STATE = 9;
        protected const int CORRECT_STATE = 10;
        protected const int REDO_STATE = 11;
        protected const int REDO_INCORRECT = 12;
        protected const int REDO_CORRECT = 13;
        protected const int REDO_BASE_AWARDED_STATE = 14;
        protected const int REWARD_STATE = 15;
        protected const int SCOREBOARD_STATE = 16;
        // The shared flip state sits apart at 100 and hands control back through _stateToGoTo.
        protected const int CARDS_FLIP_STATE = 100;

        // Intro. Interaction 0 loads questions and media, 1 and 2 play the intro video, 3 wires
        // card presses and the word part, and 5 starts the first demo.
        [State(INTRO_STATE)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                case 0:

                    // Each download goes to WaitFor, so the next interaction waits until all
                    // questions have loaded.
                    _questions = _fireBallData.GetQuestions();
                    for (var x = 0; x < _questions.Count; x++)
                    {
                        StateManager.WaitFor(_questions[x].Download());
                    }

                    _demoQuestions = _fireBallData.GetFirstDemoSetQuestions();
                    for (var x = 0; x < _demoQuestions.Count; x++)
                    {
                        StateManager.WaitFor(_demoQuestions[x].Download());
                    }

                    _scoredDatasets = new List<int> { 32, 34, 36, 38, 40, 42, 44, 46, 48, 50, 52, 54 };
                    _scoreAll = scoreAll;

                    _demoTotalCorrect = 0;
                    // These graphics are only created here; ShowCardInterface and
                    // ShowScoreBoardInterface position them later.
                    _scoreBoard = InitializeGraphic("FB_Scoreboard");
                    _background = InitializeGraphic("FB_background");
                    _glove = InitializeGraphic("FB_glove");

                    // Each card gets a glow image as its HighlightSprite, which ShowCardInterface
                    // and ShowQuestion position relative to the card.
                    _blueCards = new List<IGraphic>();
                    for (var i = 0; i < 3; i++)
                    {
                        _blueCards.Add(InitializeGraphic("FB_cards_blue"));
                        _blueCards[i].HighlightSprite = InitializeGraphic("FB_cards_blue_glow");
                    }

                    _redCards = new List<IGraphic>();
                    for (var i = 0; i < 3; i++)
                    {
                        _redCards.Add(InitializeGraphic("FB_cards_red"));
                        _redCards[i].HighlightSprite = InitializeGraphic("FB_cards_red_glow");
                    }

                    _homePlates = new List<IGraphic>();
                    // Each plate starts as the dim image with the bright image as its highlight,
                    // so calling Highlight marks an earned base.
                    for (var i = 0; i < 9; i++)
                    {
                        _homePlates.Add(InitializeGraphic("FB_homeplate_dim"));
                        _homePlates[i].HighlightSprite = InitializeGraphic("FB_homeplate", _homePlates[i]);
                    }

                    _scoreBoardPlates = new List<IGraphic>();
                    for (var i = 0; i < 9; i++)
                    {
                        _scoreBoardPlates.Add(InitializeGraphic("FB_homeplate_dim"));
                        _scoreBoardPlates[i].HighlightSprite = InitializeGraphic("FB_homeplate", _scoreBoardPlates[i]);
                    }

                    _cardFlipSfx = InitializeAudio("FB_CardFlip_Sfx", AudioType.SoundEffect, AudioRequirement.Standard);
                    _backgroundSounds = InitializeAudio("FB_BG_ambient_sfx", AudioType.SoundEffect, AudioRequirement.Standard);
                    _incorrectSfx = InitializeAudio("FB_incorrect_sfx", AudioType.SoundEffect, AudioRequirement.Standard);
                    _correctSfx = InitializeAudio("FB_correct_sfx", AudioType.SoundEffect, AudioRequirement.Standard);
                    _incorrectFeedBack = InitializeAudio("FB_notright_vinny", AudioType.Voice, AudioRequirement.Standard);
                    _fbMoveonVinny = InitializeAudio("FB_moveon_vinny", AudioType.Voice, AudioRequirement.Standard);
                    _clearPlatesSfx = InitializeAudio("FB_BaseClear_sfx", AudioType.SoundEffect, AudioRequirement.Standard);

                    _feedBack = new List<IAudio>();
                    for (var i = 0; i < 3; i++)
                    {
                        // Three praise clips; PlayFeedback picks one of them at random for each
                        // correct answer.
                        _feedBack.Add(InitializeAudio("FB_feedb" + (i + 1) + "_vinny", AudioType.Instructions, AudioRequirement.Standard));
                    }

                    _instructions = new Dictionary<uint, IAudio>();
                    // Walks IDs 1 to 41 and loads only those in _instructionAudio. The audio type
                    // depends on whether the ID is in _lOneAudios.
                    for (uint i = 1; i <= 41; i++)
                    {
                        if (_instructionAudio.Contains(i))
                        {
                            _instructions.Add(i, InitializeAudio("FB_" + i + "_vinny", _lOneAudios.Contains(i) ? AudioType.Instructions : AudioType.Voice, AudioRequirement.Standard));
                        }
                    }

                    break;
                case 1:
                    _introAnimation = InitializeVideo("FB_intro_anim");
                    break;
                case 2:
                    // The video fills the full 800 by 600 screen while it plays.
                    _introAnimation.Resize(800, 600);
                    _introAnimation.Location = new Point(0, 0);
                    StateManager.WaitFor(_introAnimation.Play());
                    for (var i = 0; i < 9; i++)
                    {
                        // The scoreboard plates are shrunk once, here; ShowScoreBoardInterface
                        // later sets their RegPoint to the centre of this size.
                        _scoreBoardPlates[i].Resize(43, 19);
                        _scoreBoardPlates[i].HighlightSprite.Resize(43, 19);
                    }
                    break;
                case 3:
                    // These handlers are attached once and stay for the whole activity. Each reads
                    // the word that ShowQuestion last stored on the pressed card and passes that
                    // word's isCorrect flag on.
                    foreach (var card in _blueCards)
                    {
                        card.Pressed += (s, e) =>
                        {
                            _selectedCard = s as IGraphic;
                            if (_selectedCard != null)
                            {
                                var text = (IText) _selectedCard.Vars["word"];
                                DetermineStateForAnswer((bool) text.Vars["isCorrect"]);

                            }
                        };
                    }
                    foreach (var card in _redCards)
                    {
                        card.Pressed += (s, e) =>
                        {
                            _selectedCard = s as IGraphic;
                            if (_selectedCard != null)
                            {
                                var text = (IText)_selectedCard.Vars["word"];
                                text.Highlight();
                                DetermineStateForAnswer((bool) text.Vars["isCorrect"]);

                            }
                        };
                    }

                    // The intro video is stopped, hidden and disposed here and is not used again.
                    _introAnimation.Stop();
                    _introAnimation.Visible = false;
                    _introAnimation.Dispose();

                    // The word part is shown with a leading dash, and the name of its audio clip
                    // is built from the same string.
                    _wordPartString = _fireBallData.GetWordPart();
                    _wordPartText = InitializeText("-" + _wordPartString);
                    _wordPartText.FontSize = WORDPART_FONT_SIZE;
                    _wordPartAudio = InitializeAudio("WBA_wordpart_" + _wordPartString + "_vinny", AudioType.Voice, AudioRequirement.Standard);

                    // The text lights with the clip only while _highlightWordPart is set. Stopped
                    // unhighlights without any check, so the text cannot stay lit after the clip.
                    _wordPartAudio.Started += (s, e) =>
                    {
                        if (_highlightWordPart)
                        {
                            _wordPartText.Highlight();
                        }
                    };

                    _wordPartAudio.Stopped += (s, e) =>
                    {
                        _wordPartText.Unhighlight();
                    };

                    _wordPartText.FontSize = WORDPART_FONT_SIZE;
                    _wordPartText.Visible = true;

                    break;
                case 4:
                    break;
                case 5:
                    StateManager.GoToState(DEMO_1_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // First demo. Question 0 is only modelled: each card word is read in turn. The player then
        // answers the later questions, and each correct one earns a plate.
        [State(DEMO_1_STATE)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Starts the looping ambient sound; DEMO_1_REWARD_STATE interrupts the sound
                    // channel and then restarts the loop.
                    AudioManager.PlaySfx(_backgroundSounds, 1f, true);
                    // With the RegPoint at the text's centre, _wordpartLocation becomes the centre
                    // of the word part.
                    _wordPartText.RegPoint = new Point(_wordPartText.Width/2, _wordPartText.Height/2);
                    _wordPartText.Location = _wordpartLocation;
                    _wordPartText.ZIndex = questionZindex;
                    _wordPartText.SetColor(Colors.White);
                    ShowCardInterface();
                    // Three plates are shown for the first demo; ShowCardInterface has already
                    // unhighlighted all of them.
                    ShowPlates(3);
                    // The demo index starts at 0, and this first question is placed directly,
                    // without a flip.
                    _currentQuestion = _demoQuestions[_currentDemoQuestionNum];
                    SetupQuestion(_currentQuestion);
                    // Attached only once, because this state is entered at interaction 0 just from
                    // the intro; later returns come in at interaction 12 or 16.
                    _instructions[22].Started += (s, e) =>
                    {
                        if (_firstTime)
                        {
                            _homePlates[0].StartFlashing();
                        }
                    };
                    _instructions[5].Stopped += (s, e) =>
                    {
                        if (_firstTime)
                        {
                            _homePlates[0].StopFlashing();
                        }
                    };

                    // The glove and the cards start off screen. This step waits only for the
                    // glove's slide, and the next interaction slides the cards into their slots.
                    _glove.Location = _gloveOffScreen;
                    _glove.ZIndex = gloveZindex;

                    for (var j = 0; j < _blueCards.Count; j++)
                    {
                        _blueCards[j].Location = _cardOffscreen;
                        _blueCards[j].ZIndex = cardZindex;
                        _blueCards[j].Visible = true;
                    }

                    StateManager.WaitFor(_glove.MoveTo(_gloveOnScreen, 300f));
                    break;
                case 1:
                    _glove.Location = _gloveOnScreen;

                    for (var i = 0; i < _blueCards.Count; i++)
                    {
                        StateManager.WaitFor(_blueCards[i].MoveTo(_cardLocations[i], 300f));

                    }

                    break;
                case 2:
                    _wordPartText.Visible = true;
                    // At this point the blue cards are visible and have height, so
                    // _showingBlueCards is true and the question goes on the blue set.
                    ShowQuestion(_currentQuestion, _showingBlueCards);
                    break;
                case 3:
                    _highlightWordPart = true;
                    // While _highlightWordPart is set, the word part lights whenever its clip
                    // plays inside these sequences. Interaction 5 clears the flag before the card
                    // words are read.
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_instructions[1], _wordPartAudio)));
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_instructions[2], _wordPartAudio, _instructions[3])));
                    break;
                case 5:
                    _highlightWordPart = false;

                    // Interactions 5 to 11 read each card's word in slot order and highlight the
                    // card and its text, pausing one second between cards.
                    StateManager.WaitFor(AudioManager.Play((IAudio)_blueCards[0].Vars["wordAudio"]));
                    _blueCards[0].Highlight();
                    _textToHighlight = (IText) _blueCards[0].Vars["word"];
                    _textToHighlight.Highlight();
                    break;
                case 6:
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 7:
                    _blueCards[0].Unhighlight();
                    _textToHighlight.Unhighlight();

                    StateManager.WaitFor(AudioManager.Play((IAudio)_blueCards[1].Vars["wordAudio"]));
                    _blueCards[1].Highlight();
                    _textToHighlight = (IText)_blueCards[1].Vars["word"];
                    _textToHighlight.Highlight();
                    break;
                case 8:
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 9:
                    _blueCards[1].Unhighlight();
                    _textToHighlight.Unhighlight();

                    StateManager.WaitFor(AudioManager.Play((IAudio)_blueCards[2].Vars["wordAudio"]));
                    _blueCards[2].Highlight();
                    _textToHighlight = (IText)_blueCards[2].Vars["word"];
                    _textToHighlight.Highlight();

                    break;
                case 10:
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 11:
                    _blueCards[2].Unhighlight();
                    _textToHighlight.Unhighlight();

                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instructions[22], _instructions[5], _instructions[23])));
                    break;
                case 12:
                    StateManager.WaitFor(AudioManager.Play(_wordPartAudio));
                    break;
                case 13:
                    // Moves to the next demo question and flips to it. SCOREBOARD_STATE is used
                    // only for its value 16, so the flip returns to the empty interaction 16 here,
                    // and 17 then enables the new cards.
                    _currentDemoQuestionNum += 1;
                    _nextQuestion = _demoQuestions[_currentDemoQuestionNum];
                    SetupQuestion(_nextQuestion);
                    _stateToGoTo = StateManager.State;
                    _interactionToGoTo = SCOREBOARD_STATE;
                    StateManager.GoToState(CARDS_FLIP_STATE);
                    break;
                case 16:
                    break;
                case 17:
                    // Only the set that is now in front is enabled; after the flip, that is the
                    // set _showingBlueCards reports.
                    var cards = _showingBlueCards ? _blueCards : _redCards;
                    foreach (var card in cards)
                    {
                        card.Enable();
                    }
                    AudioManager.SetLastInstruction(InitializeAudioSequence(_instructions[31], _wordPartAudio));
                    break;
                case 18:
                    // Clearing _firstTime makes the plate 0 flashing handlers ignore any later
                    // play of instructions 22 and 5.
                    _firstTime = false;
                    EnableUserInput(TIMEOUT_TIME);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Wrong answer in the first demo. Feedback plays, the target card and the word part inside
        // it are pointed out, and then the demo goes to the next question or to its reward.
        [State(DEMO_1_INCORRECT_STATE)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    break;
                case 1:
                    PlayFeedback(false);
                    break;
                case 2:

                    StateManager.WaitFor(AudioManager.Play(_currentQuestion.TargetWordAudio));
                    // ShowQuestion set parentCard on the target word, so this finds whichever slot
                    // the target landed in.
                    _cardToHighlight = (IGraphic)_currentQuestion.TargetWord.Vars["parentCard"];
                    _cardToHighlight.Highlight();

                    break;
                case 3:
                    _highlightWordPart = true;
                    _wordPartText.Highlight();
                    _currentQuestion.TargetWord.Unhighlight();
                    // Highlights only the word-part substring within the target word while the
                    // word part is spoken.
                    _currentQuestion.TargetWord.HighlightText(_wordPartString);

                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_instructions[6], _wordPartAudio)));
                    break;
                case 4:
                    _currentQuestion.TargetWord.UnHighlightText(_wordPartString);
                    _highlightWordPart = false;

                    _wordPartText.Unhighlight();
                    _cardToHighlight.Unhighlight();

                    // More questions remain while the index after the current one is still in
                    // range; for example, index 1 of 3 still leaves index 2.
                    if (_currentDemoQuestionNum + 1 < _demoQuestions.Count)
                    {
                        StateManager.WaitFor(AudioManager.Play(_instructions[24]));
                    }

                    break;
                case 5:

                    if (_currentDemoQuestionNum + 1 < _demoQuestions.Count)
                    {
                        // REDO_INCORRECT is used here only for its value 12. Interaction 12 of
                        // DEMO_1_STATE plays the word part, and 13 advances and flips to the next
                        // question.
                        StateManager.GoToState(DEMO_1_STATE, REDO_INCORRECT);
                    }
                    else
                    {
                        StateManager.GoToState(DEMO_1_REWARD_STATE);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Correct answer in the first demo. It repeats the wrong-answer steps and also lights a
        // plate and counts the answer.
        [State(DEMO_1_CORRECT_STATE)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    break;
                case 1:
                    PlayFeedback(true);
                    break;
                case 2:

                    StateManager.WaitFor(AudioManager.Play(_currentQuestion.TargetWordAudio));
                    _cardToHighlight = (IGraphic)_currentQuestion.TargetWord.Vars["parentCard"];
                    _cardToHighlight.Highlight();


                    break;
                case 3:
                    _highlightWordPart = true;
                    _wordPartText.Highlight();
                    _currentQuestion.TargetWord.Unhighlight();
                    _currentQuestion.TargetWord.HighlightText(_wordPartString);

                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_instructions[6], _wordPartAudio)));
                    break;
                case 4:
                    _currentQuestion.TargetWord.UnHighlightText(_wordPartString);
                    _highlightWordPart = false;

                    _wordPartText.Unhighlight();
                    _cardToHighlight.Unhighlight();

                    break;
                case 5:

                    // The index already advanced when question 1 was flipped in, and question 0 is
                    // never answered, so question n lights plate n - 1; question 1 lights plate 0.
                    _homePlates[_currentDemoQuestionNum - 1].Highlight();
                    _demoTotalCorrect++;

                    break;
                case 6:
                    if (_currentDemoQuestionNum + 1 < _demoQuestions.Count)
                    {
                        StateManager.WaitFor(AudioManager.Play(_instructions[24]));
                    }
                    break;
                case 7:

                    if (_currentDemoQuestionNum + 1 < _demoQuestions.Count)
                    {
                        StateManager.GoToState(DEMO_1_STATE, REDO_INCORRECT);
                    }
                    else
                    {
                        StateManager.GoToState(DEMO_1_REWARD_STATE);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Reward after the first demo, followed by loading the second demo set and flipping to its
        // first question.
        [State(DEMO_1_REWARD_STATE)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Stops the ambient loop and disables input before the video.
                    AudioManager.InterruptSfxChannel();
                    DisableUserInput(true);
                    break;
                case 1:
                    // The first demo question is only modelled, so the answerable questions number
                    // one fewer than the list and this threshold means every answer was right.
                    // With four demo questions, three correct gives rewardVideo1 and fewer gives
                    // rewardVideo2.
                    _rewardAnim = _demoTotalCorrect >= _demoQuestions.Count - 1 ? InitializeVideo("rewardVideo1") : InitializeVideo("rewardVideo2");
                    break;
                case 2:
                    _rewardAnim.Location = new Point(0, 0);
                    _rewardAnim.ZIndex = 999;
                    _rewardAnim.Visible = true;
                    StateManager.WaitFor(_rewardAnim.Play());
                    break;
                case 3:
                    _rewardAnim.Location = SpriteConstants.OffscreenLocation;
                    _rewardAnim.Dispose();
                    _rewardAnim = null;

                    // Jumps over the unused interaction numbers to 20.
                    StateManager.GoToInteraction(20);
                    break;
                // Plates are hidden, the demo counters reset and the first question of the second
                // set is prepared. Interaction 21 flips it in and returns to 24, an empty step,
                // and 25 moves on.
                case 20:
                    AudioManager.PlaySfx(_backgroundSounds, 1f, true);
                    ShowPlates(0);
                    _demoQuestions = _fireBallData.GetSecondDemoSetQuestions();
                    for (var i = 0; i < _demoQuestions.Count; i++)
                    {
                        StateManager.WaitFor(_demoQuestions[i].Download());
                    }

                    _demoTotalCorrect = 0;
                    _currentDemoQuestionNum = 0;
                    _nextQuestion = _demoQuestions[_currentDemoQuestionNum];
                    SetupQuestion(_nextQuestion);
                    break;
                case 21:
                    _stateToGoTo = StateManager.State;
                    _interactionToGoTo = 24;
                    StateManager.GoToState(CARDS_FLIP_STATE);
                    break;
                case 24:
                    break;
                case 25:
                    StateManager.GoToState(DEMO_2_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Second demo. All cards are disabled, and then only the target card is enabled and set
        // flashing, so the right card is the only press that can be made.
        [State(DEMO_2_STATE)]
        public void State6()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The question shown is the one flipped in by DEMO_1_REWARD_STATE; its cards
                    // start out disabled here.
                    DisableCurrentQuestion();
                    break;
                case 1:

                    StateManager.WaitFor(AudioManager.Play(_instructions[34]));
                    break;
                case 2:
                    _wordPartText.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_wordPartAudio));
                    break;
                case 3:
                    _wordPartText.Unhighlight();
                    break;
                case 4:
                    _cardToHighlight = (IGraphic)_currentQuestion.TargetWord.Vars["parentCard"];
                    // While instruction 41 plays, these handlers light the Help button on the nav
                    // bar and then unlight it.
                    _instructions[41].Started += (s, e) =>
                    {
                        NavBar.Highlight(NavBarButton.Help);
                    };

                    _instructions[41].Stopped += (s, e) =>
                    {
                        NavBar.Unhighlight(NavBarButton.Help);
                    };
                    break;
                case 5:

                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instructions[35], _instructions[41])));
                    NavBar.LegacyShow(false);
                    break;
                case 6:
                    StateManager.WaitFor(Delay(250));
                    break;
                case 7:
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instructions[9], _currentQuestion.TargetWordAudio)));
                    break;
                case 8:
                    // The repeat prompt replays the whole sequence, ending with the target word.
                    AudioManager.SetLastInstruction(InitializeAudioSequence(_instructions[35], _instructions[41], _instructions[9], _currentQuestion.TargetWordAudio));
                    _cardToHighlight.StartFlashing();
                    _cardToHighlight.Enable();
                    EnableUserInput(TIMEOUT_TIME);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Stops the flashing that DEMO_2_STATE set up and starts the scored round.
        [State(DEMO_2_CORRECT)]
        public void State7()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    PlayFeedback(true);
                    break;
                case 1:
                    _cardToHighlight.Disable();
                    _cardToHighlight.StopFlashing();
                    _currentQuestion.TargetWord.StopFlashing();
                    StateManager.GoToState(CLICK_WORD_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Scored round. Interaction 0 prepares the round, 1 flips in the question at
        // _currentQuestionNum and returns to 5, 6 to 9 give first-run instructions, 10 reads the
        // target word and 11 opens input.
        [State(CLICK_WORD_STATE)]
        public void State8()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The question list is fetched again, replacing whatever REDO_STATE may have
                    // left in _questions, before the maps below are built from it.
                    _questions = _fireBallData.GetQuestions();
                    // Mastery and percentage maps are built once. OnPlayAgainButton clears only
                    // the mastery map, so it is rebuilt on replay while percentage data carries
                    // over.
                    if (_masteryScoresData == null)
                    {
                        _masteryScoresData = GetMasterySkills();
                    }
                    if (_percentageData == null)
                    {
                        _percentageData = GetPercentageSkills();
                    }
                    // On a replay, all nine plates are shown unlit from the start.
                    if (_timesThrough >= 1)
                    {
                        ShowPlates(9);
                    }
                    DisableUserInput();
                    // A new missed list for each round; INCORRECT_STATE fills it.
                    _missedQuestions = new List<FireBallQuestion>();
                    for (var x = 0; x < _questions.Count; x++)
                    {
                        StateManager.WaitFor(_questions[x].Download());
                    }
                    // Both counters restart each round, so plates are counted only for this round.
                    _currentQuestionNum = 0;
                    _totalCorrect = 0;
                    break;
                case 1:
                    // Later questions come back to this interaction from INCORRECT_STATE and
                    // CORRECT_STATE, with the index already advanced.
                    _nextQuestion = _questions[_currentQuestionNum];
                    SetupQuestion(_nextQuestion);
                    _stateToGoTo = StateManager.State;
                    _interactionToGoTo = 5;
                    StateManager.GoToState(CARDS_FLIP_STATE);
                    break;
                case 5:
                    break;
                case 6:
                    // CORRECT_STATE is used here for its value 10. After the first question, or on
                    // any replay, the instructions in 6 to 9 are skipped and the target word is
                    // read at once.
                    if (_currentQuestionNum >= 1 || _timesThrough >= 1)
                    {
                        StateManager.GoToInteraction(CORRECT_STATE);
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(_instructions[8]));
                    }
                    break;
                case 7:
                    StateManager.WaitFor(AudioManager.Play(_instructions[36]));
                    break;
                case 8:
                    // Shows one unlit plate per question and waits for the clear sound to finish.
                    ShowPlates(_questions.Count, true);
                    break;
                case 9:
                    StateManager.WaitFor(AudioManager.Play(_instructions[37]));
                    break;
                case 10:
                    // The first question resets _start, so the scoreboard time runs from here to
                    // the reward.
                    if (_currentQuestionNum < 1)
                    {
                        _start = DateTime.Now;
                        var audioList = InitializeAudioSequence(_instructions[38], _currentQuestion.TargetWordAudio);
                        StateManager.WaitFor(AudioManager.PlayInstruction(audioList));
                    }
                    else
                    {
                        // Later questions read only the target word, but the repeat prompt still
                        // holds the full instruction.
                        StateManager.WaitFor(AudioManager.PlayInstruction(_currentQuestion.TargetWordAudio));
                        AudioManager.SetLastInstruction(InitializeAudioSequence(_instructions[38], _currentQuestion.TargetWordAudio));
                    }
                    break;
                case 11:
                    EnableCurrentQuestion();
                    EnableUserInput(TIMEOUT_TIME);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // First-try miss. The question goes on the redo list, the chosen wrong word is kept, and
        // the round moves on.
        [State(INCORRECT_STATE)]
        public void State9()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    // The same question object is added to the list, so its IncorrectWordSelected
                    // is still set during the redo round.
                    _missedQuestions.Add(_questions[_currentQuestionNum]);
                    // REDO_STATE uses this to gray the card showing this text, and ScoreQuestion
                    // uses it to derive the response code.
                    _currentQuestion.IncorrectWordSelected = (IText)_selectedCard.Vars["word"];
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_incorrectSfx));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instructions[29]));
                    break;
                case 3:
                    // Scored before the index advances, because ScoreQuestion reads
                    // _currentQuestionNum. Returning at interaction 1 skips the list reset in
                    // interaction 0.
                    ScoreQuestion(false, true);
                    _currentQuestionNum++;
                    if (_currentQuestionNum < _questions.Count)
                    {
                        StateManager.GoToState(CLICK_WORD_STATE, 1);
                    }
                    else
                    {
                        // A question has just been added to the missed list, so the redo round
                        // always has at least one question when it starts from here.
                        StateManager.GoToState(REDO_STATE);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Correct answer in the scored round: feedback plays, the newest plate lights, the answer
        // is scored and the round advances.
        [State(CORRECT_STATE)]
        public void State10()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    break;
                case 1:
                    PlayFeedback(true);
                    break;
                case 2:
                    // DetermineStateForAnswer has already raised _totalCorrect, so this lights the
                    // newest plate; the third correct answer lights _homePlates[2].
                    _homePlates[_totalCorrect - 1].Highlight();
                    break;
                case 3:
                    break;
                case 4:
                    ScoreQuestion(true, true);
                    _currentQuestionNum++;

                    if (_currentQuestionNum < _questions.Count)
                    {
                        StateManager.GoToState(CLICK_WORD_STATE, 1);
                    }
                    else
                    {
                        // After the last question, the round goes to the redo round if anything
                        // was missed and straight to the reward otherwise.
                        if (_missedQuestions.Count > 0)
                        {
                            StateManager.GoToState(REDO_STATE);
                        }
                        else
                        {
                            StateManager.GoToState(REWARD_STATE);
                        }
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Redo round over the missed questions. Their mastery flags are cleared, and each question
        // is flipped in again with the earlier wrong card grayed out.
        [State(REDO_STATE)]
        public void State11()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    foreach (var question in _missedQuestions)
                    {
                        // Missed words lose mastery; words never missed keep the Mastered true
                        // they were created with.
                        var key = "wba_" + question.TargetWord.GetText();
                        if (_masteryScoresData.ContainsKey(key))
                        {
                            _masteryScoresData[key].Mastered = false;
                        }
                    }
                    DisableUserInput();
                    _currentQuestionNum = 0;
                    // From here on, _questions and _missedQuestions are the same list, so the
                    // index ScoreQuestion uses points into the missed questions. CLICK_WORD_STATE
                    // fetches a fresh list on the next round.
                    _questions = _missedQuestions;
                    break;
                case 1:
                    // No SetupQuestion call is made; these questions were set up when they were
                    // first shown.
                    _nextQuestion = _questions[_currentQuestionNum];
                    _stateToGoTo = StateManager.State;
                    _interactionToGoTo = 5;
                    StateManager.GoToState(CARDS_FLIP_STATE);
                    break;
                case 5:
                    break;
                case 6:
                    EnableCurrentQuestion();
                    var cards = _showingBlueCards ? _blueCards : _redCards;
                    foreach (var card in cards)
                    {
                        // Compares by text. The card whose word matches the first wrong choice is
                        // grayed and disabled, and the other cards are ungrayed, which clears any
                        // gray left from earlier questions.
                        if (((IText) card.Vars["word"]).GetText().Equals(_currentQuestion.IncorrectWordSelected.GetText()))
                        {
                            card.Gray();
                            _currentQuestion.IncorrectWordSelected.Gray();
                            card.Disable();
                            _currentQuestion.IncorrectWordSelected.Disable();
                        }
                        else
                        {
                            card.Ungray();
                        }
                    }
                    break;
                case 7:
                    // The redo instruction plays only before the first missed question.
                    if (_currentQuestionNum < 1)
                    {
                        StateManager.WaitFor(AudioManager.Play(_instructions[32]));
                    }
                    break;
                case 8:
                    StateManager.WaitFor(AudioManager.Play(_currentQuestion.TargetWordAudio));
                    break;
                case 9:
                    EnableUserInput(TIMEOUT_TIME);
                    break;
                case 10:
                    AudioManager.SetLastInstruction(InitializeAudioSequence(_instructions[19], _currentQuestion.TargetWordAudio));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Second miss on a redo question. The chosen card is read out and grayed, then the target
        // card is pointed out and flashes; a press in this state leads to REDO_CORRECT.
        [State(REDO_INCORRECT)]
        public void State12()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Recorded as a later attempt, so ScoreQuestion reuses the question number
                    // from the word's first response.
                    ScoreQuestion(false, false);
                    DisableUserInput();
                    break;
                case 1:
                    PlayFeedback(false);
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instructions[20]));
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play((IAudio)_selectedCard.Vars["wordAudio"]));
                    break;
                case 4:
                    _selectedCard.Gray();
                    _selectedCard.Disable();
                    _textToHighlight = (IText)_selectedCard.Vars["word"];
                    _textToHighlight.Gray();
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.Play(_instructions[21]));
                    break;
                case 6:
                    // The card and word highlights point out the right answer, and interaction 7
                    // then makes both flash.
                    _cardToHighlight = (IGraphic)_currentQuestion.TargetWord.Vars["parentCard"];
                    _cardToHighlight.Highlight();
                    _currentQuestion.TargetWord.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_currentQuestion.TargetWordAudio));
                    break;
                case 7:
                    _cardToHighlight.StartFlashing();
                    _currentQuestion.TargetWord.StartFlashing();
                    break;
                case 8:
                    EnableUserInput(TIMEOUT_TIME);
                    // Not waited on, so input is open while this instruction plays.
                    AudioManager.PlayInstruction(_instructions[10]);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Correct answer on a redo question. The target is spoken with its card highlighted, the
        // answer is scored, and the round either continues or awards the redo base.
        [State(REDO_CORRECT)]
        public void State13()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Ends any flashing that REDO_INCORRECT started before the right card was
                    // pressed.
                    _cardToHighlight.StopFlashing();
                    _currentQuestion.TargetWord.StopFlashing();
                    DisableUserInput();
                    PlayFeedback(true);
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instructions[20]));
                    break;
                case 2:
                    _cardToHighlight = (IGraphic)_currentQuestion.TargetWord.Vars["parentCard"];
                    _cardToHighlight.Highlight();
                    _currentQuestion.TargetWord.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_currentQuestion.TargetWordAudio));
                    break;
                case 3:
                    _cardToHighlight.Unhighlight();
                    _currentQuestion.TargetWord.Unhighlight();
                    break;
                case 4:
                    // Scored as a later attempt before the index advances; the loop continues
                    // until every missed question has been answered correctly.
                    ScoreQuestion(true, false);
                    _currentQuestionNum++;

                    if (_currentQuestionNum < _missedQuestions.Count)
                    {
                        StateManager.GoToState(REDO_STATE, 1);
                    }
                    else
                    {
                        // After the last missed question, exactly one extra base is awarded,
                        // however many questions were missed.
                        StateManager.GoToState(REDO_BASE_AWARDED_STATE);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Awards the redo base. With 6 first-try answers correct, _totalCorrect becomes 7 and
        // _homePlates[6] flashes while instruction 33 plays.
        [State(REDO_BASE_AWARDED_STATE)]
        public void State14()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _totalCorrect++;

                    _homePlates[_totalCorrect - 1].StartFlashing();
                    StateManager.WaitFor(AudioManager.Play(_instructions[33]));
                    break;
                case 1:
                    _homePlates[_totalCorrect - 1].StopFlashing();
                    break;
                case 2:
                    StateManager.GoToState(REWARD_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Stops the clock in _finish and picks the video by _totalCorrect: 8 or more plays
        // rewardVideo1, 6 or 7 plays rewardVideo2, 4 or 5 plays rewardVideo3, and fewer plays
        // rewardVideo4. After the video, the scoreboard is shown.
        [State(REWARD_STATE)]
        public void State15()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _finish = DateTime.Now;
                    if (_totalCorrect >= 8)
                    {
                        _rewardAnim = InitializeVideo("rewardVideo1");
                    }
                    else if (_totalCorrect >= 6)
                    {
                        _rewardAnim = InitializeVideo("rewardVideo2");
                    }
                    else if (_totalCorrect >= 4)
                    {
                        _rewardAnim = InitializeVideo("rewardVideo3");
                    }
                    else
                    {
                        _rewardAnim = InitializeVideo("rewardVideo4");
                    }
                    break;
                case 1:
                    _rewardAnim.Location = new Point(0, 0);
                    _rewardAnim.ZIndex = 999;
                    _rewardAnim.Visible = true;
                    StateManager.WaitFor(_rewardAnim.Play());
                    break;
                case 2:
                    _rewardAnim.Dispose();
                    _rewardAnim = null;
                    // The scoreboard is shown here and again when SCOREBOARD_STATE starts; each
                    // call rebuilds the timer digits.
                    ShowScoreBoardInterface();
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_instructions[16]));
                    break;
                case 4:
                    StateManager.GoToState(SCOREBOARD_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Scoreboard. Narration points out the plates and the time, then prompts for replay or
        // moving on, and input opens with a 15000 timeout.
        [State(SCOREBOARD_STATE)]
        public void State16()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    ShowScoreBoardInterface();
                    NavBar.LegacyShow(false);
                    NavBar.EnableButton(NavBarButton.Check, false);

                    // Handlers are attached only on the first pass, so replays do not add
                    // duplicate handlers to the same clips.
                    if (_timesThrough < 1)
                    {
                        _instructions[30].Started += (s, e) =>
                        {
                            NavBar.Highlight(NavBarButton.Replay);
                        };

                        _instructions[30].Stopped += (s, e) =>
                        {
                            NavBar.Unhighlight(NavBarButton.Replay);
                        };

                        _fbMoveonVinny.Started += (s, e) =>
                        {
                            NavBar.Highlight(NavBarButton.Check);
                        };

                        _fbMoveonVinny.Stopped += (s, e) =>
                        {
                            NavBar.Unhighlight(NavBarButton.Check);
                        };

                        // Only the plates the scoreboard made visible flash, one per base earned.
                        _instructions[39].Started += (s, e) =>
                        {
                            foreach (var plate in _scoreBoardPlates)
                            {
                                if (plate.Visible)
                                {
                                    plate.StartFlashing();
                                }
                            }
                        };

                        _instructions[39].Stopped += (s, e) =>
                        {
                            foreach (var plate in _scoreBoardPlates)
                            {
                                plate.StopFlashing();
                            }
                        };

                        _instructions[40].Started += (s, e) =>
                        {
                            _minuteFirstBox.StartFlashing();
                            _minuteSecondBox.StartFlashing();
                            _secondFirstBox.StartFlashing();
                            _secondSecondBox.StartFlashing();
                        };

                        _instructions[40].Stopped += (s, e) =>
                        {
                            _minuteFirstBox.StopFlashing();
                            _minuteSecondBox.StopFlashing();
                            _secondFirstBox.StopFlashing();
                            _secondSecondBox.StopFlashing();
                        };
                    }

                    break;
                case 1:

                    // While instruction 39 plays, its handlers flash the scoreboard plates; while
                    // 40 plays, its handlers flash the timer digits. The handlers stay attached on
                    // replays.
                    StateManager.WaitFor(AudioManager.Play(_instructions[39]));
                    break;
                case 2:

                    StateManager.WaitFor(AudioManager.Play(_instructions[40]));

                    break;
                case 3:

                    // The replay prompt is part of the first pass only.
                    if (_timesThrough < 1)
                    {
                        NavBar.EnableButton(NavBarButton.Replay, false);
                        StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instructions[30], _fbMoveonVinny)));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_fbMoveonVinny));
                    }
                    NavBar.LegacyShow(false);
                    break;
                case 4:
                    TimeOutManager.Start(15000);
                    UserInput.Enable();

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Question change shared by every round: fade out the current words, swap the card sets,
        // place _nextQuestion on the front set with its words hidden, make it current, fade it in,
        // then go back to the caller's stored state and interaction.
        [State(CARDS_FLIP_STATE)]
        public void State100()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // At this step, _currentQuestion is still the outgoing question.
                    StateManager.WaitFor(_currentQuestion.FadeOut(cardFlipTime));
                    break;
                case 1:
                    StateManager.WaitFor(FlipCards());
                    break;
                case 2:
                    // FlipCards collapsed the outgoing set to height 0, so _showingBlueCards now
                    // names the incoming set. The words are placed hidden so that FadeIn can
                    // reveal them.
                    ShowQuestion(_nextQuestion, _showingBlueCards, false);
                    _currentQuestion = _nextQuestion;
                    _currentQuestion.Visible = true;
                    break;
                case 3:
                    StateManager.WaitFor(_currentQuestion.FadeIn(cardFlipTime));
                    break;
                case 4:
                    // Control returns to the caller. For example, CLICK_WORD_STATE resumes at
                    // interaction 5, an empty step before its instructions.
                    StateManager.GoToState(_stateToGoTo, _interactionToGoTo);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        // Read-only views of internal state for derived classes; the Test_ ones expose the scoring
        // setup and the mastery records.
        protected FireBallQuestion CurrentQuestion
        {
            get { return _currentQuestion; }
        }

        protected bool ShowingBlueCards
        {
            get { return _showingBlueCards; }
        }

        protected List<IGraphic> BlueCards
        {
            get { return _blueCards; }
        }

        protected List<IGraphic> RedCards
        {
            get { return _redCards; }
        }

        protected List<int> Test_scoredDatasets
        {
            get { return _scoredDatasets; }
        }

        protected bool Test_scoreAll
        {
            get { return _scoreAll; }
        }

        protected Dictionary<string, ActivityMasteryData> Test_masteryScoresData
        {
            get { return _masteryScoresData; }
        }

        // True when the first blue card is visible and has non-zero height. Because FlipCards
        // collapses the outgoing set to height 0, this tells which set is in front; with a null or
        // empty blue list it reports red.
        private bool _showingBlueCards
        {
            get { return _blueCards != null 
                      && _blueCards.Count > 0 
                      && _blueCards[0].Visible 
                      && _blueCards[0].Height > 0; }
        }

        // Builds the flip for all three slots and returns every animation plus the flip sound, for
        // the caller to wait on together. The front card shrinks to height 0 while sliding down
        // half its natural height, so it collapses toward its middle. The back card starts at that
        // middle with height 0 and grows back to its natural height while moving to the front
        // card's old location; those two calls take cardFlipTime as a further argument.
        private WaitEvent[] FlipCards()
        {
            var events = new List<WaitEvent>();
            for (var i = 0; i < 3; i++)
            {
                IGraphic cardIn = null, cardOut = null;
                if (_showingBlueCards)
                {
                    cardIn = _blueCards[i];
                    cardOut = _redCards[i];
                }
                else
                {
                    cardIn = _redCards[i];
                    cardOut = _blueCards[i];
                }

                events.Add(cardIn.ResizeTo(cardIn.Width, 0, cardFlipTime));
                var at = cardIn.Location;
                // For a card at (276, 75) with a natural height of 120, this point is (276, 135).
                var pointTo = at + new Point(0, cardIn.NaturalHeight / 2.0);
                events.Add(cardIn.MoveTo(pointTo, 300f));
                cardOut.Location = pointTo;
                // Ungray and Enable clear what the redo states did to this card on an earlier
                // question.
                cardOut.Ungray();
                cardOut.Height = 0;
                cardOut.Visible = true;
                cardOut.Enable();
                events.Add(cardOut.ResizeTo(cardOut.Width, cardOut.NaturalHeight, cardFlipTime, EaseType.None, cardFlipTime));
                events.Add(cardOut.MoveTo(at, 300f, EaseType.None, cardFlipTime));
            }
            events.Add(AudioManager.PlaySfx(_cardFlipSfx, 0.5f));
            return events.ToArray();
        }

        // One record per question, keyed "wba_" plus the target word text and starting as
        // mastered. Target words must be distinct, because Dictionary.Add throws ArgumentException
        // on a repeated key.
        private Dictionary<string, ActivityMasteryData> GetMasterySkills()
        {
            var masteryScoresData = new Dictionary<string, ActivityMasteryData>(_questions.Count);

            foreach (var question in _questions)
            {
                var key = "wba_" + question.TargetWord.GetText();
                masteryScoresData.Add(key, new ActivityMasteryData { Mastered = true });
            }

            return masteryScoresData;
        }

        // Same keys as the mastery records, each starting at zero correct out of zero possible,
        // and under the same distinct-word rule.
        private Dictionary<string, ActivityPercentageData> GetPercentageSkills()
        {
            var masteryScoresData = new Dictionary<string, ActivityPercentageData>(_questions.Count);

            foreach (var question in _questions)
            {
                var key = "wba_" + question.TargetWord.GetText();
                masteryScoresData.Add(key, new ActivityPercentageData { NumCorrect = 0, NumPossible = 0 });
            }

            return masteryScoresData;
        }

        // Appends one response to the mastery record of the question at _currentQuestionNum; words
        // without a record are skipped. Response is 0 when the answer is correct. Otherwise it is
        // one plus the index of IncorrectWordSelected among the distractors, which gives 0 if that
        // word is not found. AttemptNumber is one more than the number of responses already
        // stored, and QuestionNumber counts from 1.
        private void ScoreQuestion(bool isCorrect, bool isFirstAttempt)
        {
            int responseResult = 0,
                responses = _currentQuestionNum;

            var key = "wba_" + _questions[_currentQuestionNum].TargetWord.GetText();

            if (_masteryScoresData.ContainsKey(key))
            {
                var masteryData = _masteryScoresData[key];
                if (!isCorrect)
                {
                    // A first miss on the question at index 2 that picked distractor 1 stores
                    // Response 2, AttemptNumber 1 and QuestionNumber 3.
                    responseResult = _currentQuestion.DistractorWords.FindIndex(item
                        => item == _currentQuestion.IncorrectWordSelected);
                    responseResult++;
                }

                if (!isFirstAttempt)
                {
                    // In the redo round the index counts missed questions, so the number comes
                    // from the word's first response, which must already exist. The +1 below still
                    // applies: after a first QuestionNumber of 3, this attempt stores 4 with
                    // AttemptNumber 2.
                    responses = masteryData.Responses[0].QuestionNumber;
                }

                var activityQuestionInfo = new ActivityQuestionInfo
                {
                    Response = Convert.ToInt16(responseResult),
                    AttemptNumber = Convert.ToInt16(masteryData.Responses.Count + 1),
                    QuestionNumber = Convert.ToInt16(responses + 1)
                };

                masteryData.Responses.Add(activityQuestionInfo);
            }
        }

        // A correct answer plays the correct sound and then one of the three praise clips, chosen
        // with RandomFactory.Next(3). A wrong answer plays the wrong sound and then the not-right
        // clip. The calling step waits for the whole sequence.
        public void PlayFeedback(bool isCorrect)
        {
            StateManager.WaitFor(
                isCorrect
                ? AudioManager.Play(InitializeAudioSequence(_correctSfx, _feedBack[RandomFactory.Next(3)]))
                : AudioManager.Play(InitializeAudioSequence(_incorrectSfx, _incorrectFeedBack)));
        }

        // Resets the card screen: background at the origin, blue cards placed but hidden, red
        // cards collapsed to height 0 half a card lower, glow sprites hidden, and the nine plates
        // laid out in two rows.
        public void ShowCardInterface()
        {
            _background.Location = new Point(0, 0);
            _background.ZIndex = backgroundZindex;

            for (var i = 0; i < 3; i++)
            {
                var cardPoint = _cardLocations[i];
                _blueCards[i].Location = cardPoint;
                _blueCards[i].ZIndex = cardZindex;
                _blueCards[i].Visible = false;
                _blueCards[i].HighlightSprite.Location = cardPoint - new Point(29, 37);
                _blueCards[i].HighlightSprite.Visible = false;
                // Red cards sit in the same collapsed position that FlipCards uses, ready to grow
                // in.
                _redCards[i].Location = cardPoint + new Point(0, _redCards[i].NaturalHeight / 2.0);
                _redCards[i].ZIndex = cardZindex;
                _redCards[i].Height = 0;
                _redCards[i].HighlightSprite.Location = cardPoint - new Point(31, 31);
                _redCards[i].HighlightSprite.Visible = false;
            }

            // Plates 0 to 4 form a row at y 505. Plate 4 then sets the counter to -1, so plates 5
            // to 8 take positions 0 to 3 at y 550. The x value is 15 plus the position times
            // (width + 5), so with a plate width of 40, plate 7 lands at x 105.
            var platesSeen = 0;
            var yPosition = 505;
            for (var i = 0; i < _homePlates.Count; i++)
            {
                if (i < 5)
                {
                    platesSeen = i;
                }
                else
                {
                    platesSeen += 1;
                }
                _homePlates[i].Location = new Point(15 + ((_homePlates[i].Width + 5) * platesSeen), yPosition);
                _homePlates[i].ZIndex = homePlatesZindex;
                _homePlates[i].HighlightSprite.Visible = false;
                _homePlates[i].Unhighlight();
                if (i == 4)
                {
                    platesSeen = -1;
                    yPosition = 550;
                }
            }
        }

        // Hides the plates and the question and shows the scoreboard with one number and one small
        // plate per base earned, plus the elapsed time as two minute digits and two second digits.
        // It can run more than once: the number texts are built once, and the timer digits are
        // disposed and rebuilt on each call.
        public void ShowScoreBoardInterface()
        {
            foreach (var plate in _homePlates)
            {
                plate.Ungray();
                plate.Unhighlight();
                plate.Visible = false;
            }
            HideCurrentQuestion();
            _scoreBoard.Location = new Point(0, 0);
            _scoreBoard.ZIndex = scoreboardZindex;
            _scoreBoard.Visible = true;

            if (_baseNums == null)
            {
                _baseNums = new List<IText>();
                for (var i = 1; i <= 9; i++)
                {
                    var text = InitializeText(i.ToString());
                    text.Width = 51;
                    text.Height = 67;
                    text.FontSize = 50;
                    text.Visible = false;
                    text.ZIndex = scoreboardTextZindex;
                    text.TextAlignment = TextAlignment.Center;
                    _baseNums.Add(text);
                }
                _baseNums.Space(new Point(137, 113), new Point(10, 0));
            }

            // Shows the numbers 1 through _totalCorrect.
            for (var i = 0; i < _totalCorrect; i++)
            {
                _baseNums[i].Visible = true;
            }

            _wordPartText.Visible = false;

            // The tick difference becomes a DateTime, and only its Minute and Second parts are
            // shown; 2 minutes 5 seconds gives the digits 0, 2, 0, 5.
            var elapsedTime = new DateTime(_finish.Ticks - _start.Ticks);

            var minutes = elapsedTime.Minute;
            var seconds = elapsedTime.Second;

            if (_minuteFirstBox != null)
            {
                _minuteFirstBox.Dispose();
            }

            if (_minuteSecondBox != null)
            {
                _minuteSecondBox.Dispose();
            }

            if (_secondFirstBox != null)
            {
                _secondFirstBox.Dispose();
            }

            if (_secondSecondBox != null)
            {
                _secondSecondBox.Dispose();
            }
            // A value of 10 or more splits into its two digit characters, and a smaller one gets a
            // leading 0; 47 shows 4 and 7, and 5 shows 0 and 5.
            if (minutes >= 10)
            {
                _minuteFirstBox = InitializeText(minutes.ToString()[0].ToString(), 50, 100, new Point(305, 247), null, 70, 0, 0, 0);
                _minuteSecondBox = InitializeText(minutes.ToString()[1].ToString(), 50, 100, new Point(365, 247), null, 70, 0, 0, 0);
            }
            else
            {
                _minuteFirstBox = InitializeText("0", 50, 100, new Point(305, 247), null, 70, 0, 0, 0);
                _minuteSecondBox = InitializeText(minutes.ToString()[0].ToString(), 50, 100, new Point(365, 247), null, 70, 0, 0, 0);
            }

            if (seconds >= 10)
            {
                _secondFirstBox = InitializeText(seconds.ToString()[0].ToString(), 50, 100, new Point(450, 247), null, 70, 0, 0, 0);
                _secondSecondBox = InitializeText(seconds.ToString()[1].ToString(), 50, 100, new Point(510, 247), null, 70, 0, 0, 0);
            }
            else
            {
                _secondFirstBox = InitializeText("0", 50, 100, new Point(450, 247), null, 70, 0, 0, 0);
                _secondSecondBox = InitializeText(seconds.ToString()[0].ToString(), 50, 100, new Point(510, 247), null, 70, 0, 0, 0);
            }
            // (25, 50) is half of the 50 and 100 passed to InitializeText when each digit was
            // created.
            _minuteFirstBox.RegPoint = new Point(25, 50);
            _minuteSecondBox.RegPoint = new Point(25, 50);
            _secondFirstBox.RegPoint = new Point(25, 50);
            _secondSecondBox.RegPoint = new Point(25, 50);
            _minuteFirstBox.ZIndex = scoreboardTextZindex;
            _minuteSecondBox.ZIndex = scoreboardTextZindex;
            _secondFirstBox.ZIndex = scoreboardTextZindex;
            _secondSecondBox.ZIndex = scoreboardTextZindex;
            for (var i = 0; i < _scoreBoardPlates.Count; i++)
            {
                if (i < _totalCorrect)
                {
                    _scoreBoardPlates[i].Visible = true;
                    _scoreBoardPlates[i].ZIndex = scoreboardTextZindex;
                    _scoreBoardPlates[i].RegPoint = new Point(21.5f, 8.5f);
                    // Plate i sits at x = 163 + 60.5 × i, so the third plate is at x 284. The
                    // RegPoint is the centre of the 43 by 19 size set in the intro.
                    _scoreBoardPlates[i].Location = new Point(163 + (60.5 * i), 176);
                }
                else
                {
                    _scoreBoardPlates[i].Visible = false;
                }
            }
        }

        // Undoes ShowScoreBoardInterface for a replay, so it needs the timer digits and number
        // texts that method creates.
        public void HideScoreBoardInterface()
        {
            _scoreBoard.Visible = false;
            foreach (var graphic in _scoreBoardPlates)
            {
                graphic.Visible = false;
            }
            _wordPartText.Visible = true;
            foreach (var t in _baseNums)
            {
                t.Visible = false;
            }
            _minuteFirstBox.Visible = false;
            _minuteSecondBox.Visible = false;
            _secondFirstBox.Visible = false;
            _secondSecondBox.Visible = false;
            foreach (var graphic in _homePlates)
            {
                graphic.Visible = true;
            }
        }

        // Applies the shared font size and colour to the target and distractor words; callers run
        // it before the question is placed.
        public void SetupQuestion(FireBallQuestion question)
        {
            question.TargetWord.FontSize = FONT_SIZE;
            question.TargetWord.SetColor(_questionTextColor);
            foreach (var word in question.DistractorWords)
            {
                word.FontSize = FONT_SIZE;
                word.SetColor(_questionTextColor);
            }
        }

        // Places a question on one card set and hides and disables the other set. The target and
        // each distractor take a random free slot. Each card stores its word and word audio in
        // Vars, each word stores isCorrect, and the target also stores parentCard.
        public void ShowQuestion(FireBallQuestion question, bool tieToBlueCards, bool showWords = true)
        {
            var cardToUse = tieToBlueCards ? _blueCards : _redCards;
            var cardsToHide = tieToBlueCards ? _redCards : _blueCards;

            foreach (var card in cardsToHide)
            {
                card.Visible = false;
                card.Disable();
            }

            foreach (var graphic in cardToUse)
            {
                graphic.Enable();
                // Each glow sprite goes at a fixed offset from its card: (29, 37) for blue and
                // (33, 31) for red.
                graphic.HighlightSprite.Location = graphic.Location - (tieToBlueCards ? new Point(29, 37) : new Point(33, 31));
            }

            var randomBoxUsedAlready = new bool[3];
            // Slots are drawn from three until a free one comes up. All slots are free for the
            // target, so its first draw is kept; with three slots, at most two distractors fit.
            var randomBox = RandomFactory.Next(3);
            while (randomBoxUsedAlready[randomBox])
            {
                randomBox = RandomFactory.Next(3);
            }
            randomBoxUsedAlready[randomBox] = true;
            question.TargetWord.ZIndex = questionZindex;
            question.TargetWord.Vars["isCorrect"] = true;
            // showWords false lets CARDS_FLIP_STATE place the words hidden and fade them in
            // afterwards.
            question.TargetWord.Visible = showWords;
            cardToUse[randomBox].Vars["word"] = question.TargetWord;
            cardToUse[randomBox].Vars["wordAudio"] = question.TargetWordAudio;
            question.TargetWord.Vars["parentCard"] = cardToUse[randomBox];

            // This is where we center the word on the card
            question.TargetWord.RegPoint = new Point(question.TargetWord.Width / 2.0, question.TargetWord.Height / 2.0);
            question.TargetWord.Location = new Point(cardToUse[randomBox].X + cardToUse[randomBox].Width / 2.0,
                                                        cardToUse[randomBox].Y + cardToUse[randomBox].Height / 2.0);
            for (var i = 0; i < question.DistractorWords.Count; i++)
            {
                randomBox = RandomFactory.Next(3);
                while (randomBoxUsedAlready[randomBox])
                {
                    randomBox = RandomFactory.Next(3);
                }

                randomBoxUsedAlready[randomBox] = true;
                question.DistractorWords[i].ZIndex = questionZindex;
                question.DistractorWords[i].Vars["isCorrect"] = false;
                question.DistractorWords[i].Visible = showWords;
                cardToUse[randomBox].Vars["word"] = question.DistractorWords[i];
                cardToUse[randomBox].Vars["wordAudio"] = question.DistractorWordAudios[i];
                question.DistractorWords[i].RegPoint = new Point(question.DistractorWords[i].Width / 2.0, question.DistractorWords[i].Height / 2.0);
                question.DistractorWords[i].Location = new Point(cardToUse[randomBox].X + cardToUse[randomBox].Width / 2.0,
                                                                 cardToUse[randomBox].Y + cardToUse[randomBox].Height / 2.0);
            }
        }

        // Shows the first numPlatesToShow plates unlit and hides the rest, so a count of 9 or more
        // shows all of them. With playClearSound, the calling step also waits for the clear sound.
        public void ShowPlates(int numPlatesToShow, bool playClearSound = false)
        {
            if (playClearSound)
            {
                StateManager.WaitFor(AudioManager.PlaySfx(_clearPlatesSfx, .5f));
            }
            for (var i = 0; i < _homePlates.Count; i ++)
            {
                if (i < numPlatesToShow)
                {
                    _homePlates[i].Visible = true;
                    _homePlates[i].Unhighlight();
                }
                else
                {
                    _homePlates[i].Visible = false;
                }
            }
        }

        // Disables the front card set and hides the current question's words.
        public void HideCurrentQuestion()
        {
            DisableCurrentQuestion();
            _currentQuestion.Visible = false;
        }

        public void DisableCurrentQuestion()
        {
            // Acts on whichever set _showingBlueCards reports as in front.
            var cards = _showingBlueCards ? _blueCards : _redCards;
            foreach (var card in cards)
            {
                card.Disable();
            }
        }

        public void EnableCurrentQuestion()
        {
            var cards = _showingBlueCards ? _blueCards : _redCards;
            foreach (var card in cards)
            {
                card.Enable();
            }
        }

        // Routes a card press. The pressed word is highlighted or grayed first, and then the next
        // state is chosen from the current one. A correct press in CLICK_WORD_STATE raises
        // _totalCorrect here, before CORRECT_STATE runs. A wrong press in DEMO_2_STATE or
        // REDO_INCORRECT, or any press in another state, changes no state.
        public void DetermineStateForAnswer(bool answeredCorrectly)
        {

            if (answeredCorrectly)
            {
                ((IText)_selectedCard.Vars["word"]).Highlight();
                switch (StateManager.State)
                {
                    case DEMO_1_STATE:
                        StateManager.GoToState(DEMO_1_CORRECT_STATE);
                        break;
                    case DEMO_2_STATE:
                        StateManager.GoToState(DEMO_2_CORRECT);
                        break;
                    case CLICK_WORD_STATE:
                        _totalCorrect++;
                        StateManager.GoToState(CORRECT_STATE);
                        break;
                    case REDO_STATE:
                        StateManager.GoToState(REDO_CORRECT);
                        break;
                    case REDO_INCORRECT:
                        StateManager.GoToState(REDO_CORRECT);
                        break;
                }

            }
            else
            {
                ((IText)_selectedCard.Vars["word"]).Gray();
                switch (StateManager.State)
                {
                    case DEMO_1_STATE:
                        StateManager.GoToState(DEMO_1_INCORRECT_STATE);
                        break;
                    case CLICK_WORD_STATE:
                        StateManager.GoToState(INCORRECT_STATE);
                        break;
                    case REDO_STATE:
                        StateManager.GoToState(REDO_INCORRECT);
                        break;
                }
            }
        }

        // Submits the mastery records only when the dataset is in _scoredDatasets or _scoreAll is
        // set, then runs the base handling.
        public override void OnLetsGoButton()
        {
            if (_scoredDatasets.Contains(DataSet) || _scoreAll)
            {
                SetMasteryScoresData(_masteryScoresData);
            }

            base.OnLetsGoButton();
        }

        // During the second demo the listen button replays the target word; in every other state
        // the base handling applies.
        public override void OnListenButton()
        {

            if (StateManager.State == DEMO_2_STATE && _currentQuestion != null && _currentQuestion.TargetWordAudio != null)
            {
                AudioManager.Play(_currentQuestion.TargetWordAudio);
            }
            else
            {
                base.OnListenButton();
            }
        }

        // Starts another scored round. The scoreboard is hidden, the nav buttons are disabled, the
        // stored wrong choices are cleared and the cards ungrayed, and the round restarts in
        // CLICK_WORD_STATE.
        public override void OnPlayAgainButton()
        {
            // A raised _timesThrough makes CLICK_WORD_STATE show all plates and skip the first-run
            // instructions.
            _timesThrough++;
            HideScoreBoardInterface();
            NavBar.DisableButton(NavBarButton.Replay);
            NavBar.DisableButton(NavBarButton.Check);
            NavBar.LegacyHide();
            // CLICK_WORD_STATE creates a new missed list in its interaction 0.
            _missedQuestions = null;

            foreach (var question in _questions)
            {
                question.IncorrectWordSelected = null;
                question.IncorrectWordAudio = null;
            }

            foreach (var rCard in _redCards)
            {
                rCard.Ungray();
            }

            foreach (var bCard in _blueCards)
            {
                bCard.Ungray();
            }

            // With the mastery map null, CLICK_WORD_STATE rebuilds it with every word mastered.
            // The percentage map is not cleared, so it carries over.
            _masteryScoresData = null;
            StateManager.GoToState(CLICK_WORD_STATE);
        }
    }
}
