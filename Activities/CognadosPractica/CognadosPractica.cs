/*
 * Runs a four-question cognate practice: a given word is shown on a top card, and the learner
 * drags one of four face-down option cards into the empty slot beside it. The activity is a state
 * machine in which each [State] method switches on StateManager.Interaction, and press handlers on
 * the cards jump into side states that flip, return or judge a card. InitializeQuestionItems fills
 * the shared per-question fields that every later state reads: _currQuestionNum,
 * _correctOptionIndex, _numAttempts, and the option texts and audios. CleanUp must release the
 * previous question's items before InitializeQuestionItems runs again. Each question's first-try
 * result is recorded by skill name in _scoring, which End_State reports before building a
 * clickable summary screen that replays the Spanish and English word of each question.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.CognadosPractica
{
    //COGNADOS PRACTICA ACTIVITY

    [ActivityVisibility(ReleaseLevel.ReleaseAll, ReleaseVisibility.Normal)]
    [ProductFeature(Product.ISM1)]
    public class CognadosPractica : Activity
    {
        #region PrivateMembers

        //These are the possible values used for the 'state'
        protected const int SplashScreen = 1;
        /// <summary>
        /// The main flow runs SplashScreen, then FirstQuestion, then Correct followed by
        /// AdditionalQuestions until the fourth question, then EndofActivity; FirstIncorrect and
        /// SecondIncorrect are entered from a wrong drop.
        /// </summary>
        protected const int FirstQuestion = 2,
                            AdditionalQuestions = 3;
        protected const int FirstIncorrect = 4,
                            SecondIncorrect = 5,
                            Correct = 6;
        protected const int EndofActivity = 7;
        /// <summary>
        /// States from 100 up are short side states entered from press handlers while a question or
        /// the summary is open; each ends by re-enabling user input rather than moving to another
        /// state.
        /// </summary>
        protected const int FlipCardState = 100,
                            StartBlinkingState = 101,
                            PlayEndCardAudio = 102;
        /// <summary>
        /// LargeTextSize is used for the summary screen words and SmallTextSize for the card texts.
        /// </summary>
        private const int LargeTextSize = 44,
                          SmallTextSize = 28;
        /// <summary>
        /// Y of the target picture; the option cards sit 55 pixels below it (y = 305) and their
        /// highlights 45 pixels below (y = 295).
        /// </summary>
        private const int TargetGraphicY = 250;
        private const int SummaryTopEspRowY = 25,
                          SummaryTopEngRowY = 75,
                          SummaryBottomEspRowY = 280,
                          SummaryBottomEngRowY = 330,
                          SummaryTopIconY = 140,
                          SummaryBottomIconY = 395;
        /// <summary>
        /// Z-index given to a dragged or moving card so it draws above the other options; it is
        /// reset to 0 once the card settles.
        /// </summary>
        private const int SelectedCardZIndex = 5;
        /// <summary>
        /// Fixed count of option cards; every per-card list and location array is indexed 0 to
        /// NumOptions - 1.
        /// </summary>
        private const int NumOptions = 4;
        /// <summary>
        /// Duration in milliseconds of each half of a card flip, also used as the pause before the
        /// incorrect sound in FirstIncorrect_State.
        /// </summary>
        private const int TileFlipTime = 200;

        //Splashscreen items
        private IAudio _splashScreenAudio;

        //Audio allocation
        private IAudio _incorrectSfx;
        private IAudio _correctSfx;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _topCardAudio;
        /// <summary>
        /// _questionSequence is rebuilt by each question and feedback state; _timeOutAudio, the
        /// instruction plus the given word, is what SetLastInstruction registers before input
        /// reopens.
        /// </summary>
        private AudioSequence _questionSequence;
        private AudioSequence _timeOutAudio;

        //Graphic allocation
        private IGraphic _splashScreen;
        private IGraphic _background;
        private IGraphic _backgroundHi;
        private IGraphic _topCard;
        private IGraphic _topCardBack;
        private IGraphic _topCardHighlight;
        private IGraphic _summaryScreen;
        private IGraphic _targetGraphic;
        private IGraphic _missingCardHi;
        /// <summary>
        /// Invisible drop target over the empty slot; CardOnPressEnded checks a released card for
        /// collision with it.
        /// </summary>
        private IRectangleSprite _missingCard;

        //UI Files
        private int _currQuestionNum;
        /// <summary>
        /// Wrong drops for the current question: 0 on the first try, 1 after FirstIncorrect, 2
        /// after SecondIncorrect; values above 1 make the press and return handlers stop and
        /// restart the correct card's highlight.
        /// </summary>
        private int _numAttempts;
        /// <summary>
        /// Card index holding the target word, taken from _indexes[0] after the shuffle.
        /// </summary>
        private int _correctOptionIndex;
        /// <summary>
        /// Index of the card last pressed, front or back; the flip, return and judging states all
        /// act on this card.
        /// </summary>
        private int _selectedOptionIndex;
        /// <summary>
        /// Index into _clickableRectangles of the summary panel last pressed; PlayCardAudio_State
        /// reads texts and audios 2 * _clickedRectangle and 2 * _clickedRectangle + 1.
        /// </summary>
        private int _clickedRectangle;
        private IText _topCardText;
        private List<IGraphic> _summaryScreenIcons;
        private List<IText> _summaryScreenTexts;
        private readonly Point _topCardHighlightLocation = new Point(195, 36);
        private readonly Point _missingCardLocation = new Point(417, 46);
        private readonly Point _topCardLocation = new Point(205, 46);
        /// <summary>
        /// Home positions of the four option cards from left to right; a front and its back share
        /// the same home.
        /// </summary>
        private readonly Point[] _bottomCardLocations = new Point[NumOptions]
        {
            new Point(24, TargetGraphicY + 55), new Point(215, TargetGraphicY + 55), 
            new Point(407, TargetGraphicY + 55), new Point(598, TargetGraphicY + 55)
        };
        /// <summary>
        /// Each shuffle array gives, per card index, where that card's back moves in one step of
        /// the opening shuffle animation. Step 1 swaps neighbours (card 0 to x 215, card 1 to x
        /// 24), and step 4 equals the home positions, so each back ends above its own front. Which
        /// card holds the answer comes from _indexes, not from this animation.
        /// </summary>
        private readonly Point[] _bottomCardShuffle1 = new Point[NumOptions]
        {
            new Point(215, TargetGraphicY + 55), new Point(24, TargetGraphicY + 55),
            new Point(598, TargetGraphicY + 55), new Point(407, TargetGraphicY + 55)
        };
        private readonly Point[] _bottomCardShuffle2 = new Point[NumOptions]
        {
            new Point(407, TargetGraphicY + 55), new Point(24, TargetGraphicY + 55),
            new Point(598, TargetGraphicY + 55), new Point(215, TargetGraphicY + 55)
        };
        private readonly Point[] _bottomCardShuffle3 = new Point[NumOptions]
        {
            new Point(598, TargetGraphicY + 55), new Point(215, TargetGraphicY + 55),
            new Point(407, TargetGraphicY + 55), new Point(24, TargetGraphicY + 55)
        };
        private readonly Point[] _bottomCardShuffle4 = new Point[NumOptions]
        {
            new Point(24, TargetGraphicY + 55), new Point(215, TargetGraphicY + 55),
            new Point(407, TargetGraphicY + 55), new Point(598, TargetGraphicY + 55)
        };
        /// <summary>
        /// Highlight frames are placed about 10 pixels up and to the left of the card they
        /// surround, e.g. (14, 295) around the card at (24, 305).
        /// </summary>
        private readonly Point _missingCardHiLocation = new Point(408, 36);
        private readonly Point[] _bottomCardHiLocations = new Point[NumOptions]
        {
            new Point(14, TargetGraphicY + 45), new Point(205, TargetGraphicY + 45), 
            new Point(397, TargetGraphicY + 45), new Point(588, TargetGraphicY + 45)
        };
        /// <summary>
        /// Permutation of card indexes, reshuffled each question; position 0 receives the target
        /// word and positions 1 to 3 the three distractors.
        /// </summary>
        private readonly int[] _indexes = new int[4] { 0, 1, 2, 3 };
        /// <summary>
        /// Summary-screen press areas, one per question panel, created in DisplaySummaryScreen and
        /// enabled in End_State's last step.
        /// </summary>
        private readonly List<IRectangleSprite> _clickableRectangles = new List<IRectangleSprite>();
        /// <summary>
        /// Parallel per-card lists in which entry i of each belongs to option card i. _optionCards,
        /// _optionCardsBack and _optionCardsHi are filled in InitialSetUp, _optionTexts in
        /// SplashScreen_State, and _optionAudios once per question.
        /// </summary>
        private readonly List<IGraphic> _optionCards, _optionCardsBack, _optionCardsHi;
        private readonly List<IText> _optionTexts;
        private readonly List<IAudio> _optionAudios;
        /// <summary>
        /// Summary audios stored in pairs per question, Spanish then English, matching the order of
        /// _summaryScreenTexts.
        /// </summary>
        private readonly List<IAudio> _endScreenAudios;

        /// <summary>
        /// _instructionInProgress gates the top-card highlight on given-word audio; _flippedOver
        /// records that SecondIncorrect flipped the correct card itself.
        /// </summary>
        private bool _instructionInProgress, _flippedOver;
        private readonly CognadosPracticaDatasetData _datasetData;
        /// <summary>
        /// Maps skill name to first-try success; it is filled in Correct_State and passed to
        /// SetMasteryScoresData at the end, and a repeated skill name keeps only the latest result.
        /// </summary>
        private readonly Dictionary<string, bool> _scoring;
        #endregion

        #region Test Members
        /// <summary>
        /// Protected read-only views of internal state for subclasses; the list properties hand out
        /// the live lists, so changes made through them affect the activity.
        /// </summary>
        protected IGraphic test_missingCardHi
        {
            get { return _missingCardHi; }
        }

        protected List<IGraphic> test_optionCardsBack
        {
            get { return _optionCardsBack; }
        }

        protected List<IGraphic> test_optionCards
        {
            get { return _optionCards; }
        }

        protected int test_currQuestionNum
        {
            get { return _currQuestionNum; }
        }

        protected int test_numAttempts
        {
            get { return _numAttempts; }
        }

        protected int test_correctOptionIndex
        {
            get { return _correctOptionIndex; }
        }

        protected int test_selectedOptionIndex
        {
            get { return _selectedOptionIndex; }
        }

        protected List<IRectangleSprite> test_clickableRectangles
        {
            get { return _clickableRectangles; }
        }
        #endregion

        /// <summary>
        /// Creates the per-card lists empty and loads the dataset for the current DataSet; graphics
        /// and audio are created later inside the states.
        /// </summary>
        public CognadosPractica(ActivityDependencies dependencies)
            : base(dependencies)
        {
            _endScreenAudios = new List<IAudio>();
            _optionCards = new List<IGraphic>();
            _optionTexts = new List<IText>();
            _optionAudios = new List<IAudio>();
            _optionCardsBack = new List<IGraphic>();
            _optionCardsHi = new List<IGraphic>();

            _datasetData = new CognadosPracticaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _scoring = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Loads the splash assets and plays the splash audio, then lays out the card set and moves
        /// to the first question.
        /// </summary>
        [State(SplashScreen)]
        public void SplashScreen_State()
        {
            switch (StateManager.Interaction)
            {
                    #region 0
                case 0:

                    DisableUserInput(true);

                    //Allocate Audio
                    _splashScreenAudio = InitializeAudio("splashscreenAudio", AudioType.Other, AudioRequirement.Mandatory, true);

                    //Allocate Graphics
                    _splashScreen = InitializeGraphic("splashscreen", null, false, true);
                    _background = InitializeGraphic("background", null, false, true);
                    _backgroundHi = InitializeGraphic("background_hi", null, false, true); 

                    //Set location
                    _splashScreen.Location = Point.Origin;
                    break;
                    #endregion

                    #region 1
                case 1:
                    // InitialSetUp must run before step 2, which positions the cards it creates.
                    InitialSetUp();
                    StateManager.WaitFor(AudioManager.Play(_splashScreenAudio, false));
                    break;
                    #endregion

                    #region 2
                case 2:

                    // Option texts are created here, before InitializeQuestionItems colours and
                    // fills them, and they are added in card order so that _optionTexts[i] belongs
                    // to _optionCards[i].
                    for (int i = 0; i < NumOptions; i++)
                    {
                        _optionCards[i].Location = _bottomCardLocations[i];
                        _optionCards[i].Visible = false;
                        _optionTexts.Add(InitializeText("", SmallTextSize)); 
                        _optionTexts[i].FontFamily = FontFamily.ArialBold;
                    }

                    _topCardText = InitializeText("", SmallTextSize);
                    _topCardText.FontFamily = FontFamily.ArialBold;
                    _topCard.Location = _topCardLocation;
                    _topCard.Visible = false;

                    StateManager.GoToState(FirstQuestion);
                    break;
                    #endregion

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }            

        /// <summary>
        /// Presents the first question: the instructions play, the top card flips to show the given
        /// word, the option backs shuffle, and then dragging and flipping are opened to the
        /// learner.
        /// </summary>
        [State(FirstQuestion)]
        public void FirstQuestion_State()
        {
            switch (StateManager.Interaction)
            {
                    #region 0
                case 0:
                    _background.Location = Point.Origin;
                    _backgroundHi.Location = Point.Origin;
                    _backgroundHi.Visible = false;

                    // The splash graphic is no longer needed once the background is placed.
                    _splashScreen.Dispose();

                    _instruct1 = InitializeAudio("instruct1", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _incorrectSfx = InitializeAudio("incorrectSfx", AudioType.Sfx, AudioRequirement.Mandatory, true);
                    _correctSfx = InitializeAudio("correctSfx", AudioType.Sfx, AudioRequirement.Mandatory, true);

                    // The top-card text is attached to the card's highlight sprite before
                    // InitializeQuestionItems centres it on its parent.
                    _topCardText.ChangeParentTo(_topCard.HighlightSprite, false);
                    for (int i = 0; i < NumOptions; i++)
                    {
                        _optionCardsBack[i].Visible = true;
                        _optionCardsBack[i].Location = _bottomCardLocations[i];
                    }

                    _topCardBack.Location = _topCardLocation;
                    // Sets up question 1 by raising _currQuestionNum from 0; this also creates
                    // _topCardAudio, which step 1 needs.
                    InitializeQuestionItems();
                    break;
                    #endregion

                    #region 1
                case 1:
                    _instruct2 = InitializeAudio("instruct2", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    // _timeOutAudio and _questionSequence both reuse the _topCardAudio of the
                    // question just set up.
                    _timeOutAudio = InitializeAudioSequence(_instruct2, _topCardAudio);

                    // Centres the target picture on x = 400 and hides it with zero opacity until
                    // Correct_State fades it in.
                    _targetGraphic.Location = new Point(400 - _targetGraphic.Width / 2, TargetGraphicY);
                    _targetGraphic.Opacity = 0;

                    IAudio instruct3 = InitializeAudio("instruct3", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _questionSequence = InitializeAudioSequence(_instruct2, _topCardAudio, instruct3);

                    // Collapses the top card to zero height in 1 ms so that TurnCardForward can
                    // grow it back as the flip reveal.
                    _topCard.ResizeTo(_topCard.NaturalWidth, 0, 1, EaseType.In);

                    StateManager.WaitFor(AudioManager.Play(_instruct1, false));
                    break;
                    #endregion

                    #region 2
                case 2:
                    // Waits on the flip's animations; TurnCardForward returns an empty set when
                    // the back is already hidden.
                    StateManager.WaitFor(TurnCardForward(_topCard, _topCardBack, _topCardText));
                    break;
                    #endregion

                    #region 3
                case 3:
                    _topCardBack.Visible = false;
                    StateManager.WaitFor(AudioManager.Play(_topCardAudio, false));
                    break;
                    #endregion

                    #region 4
                case 4:
                    // The question prompt starts without being waited on, so the shuffle steps
                    // below run while it plays; instruct3 in the sequence makes the background
                    // blink through the AudioStarted handler.
                    AudioManager.Play(_questionSequence, false);
                    for (int i = 0; i < NumOptions; i++)
                    {
                        // Each back card's move is passed to WaitFor, so this step waits on all
                        // four.
                        StateManager.WaitFor(_optionCardsBack[i].MoveTo(_bottomCardShuffle1[i], 500, EaseType.In));
                    }
                    break;
                    #endregion

                    #region 5
                case 5:
                    for (int i = 0; i < NumOptions; i++)
                    {
                        StateManager.WaitFor(_optionCardsBack[i].MoveTo(_bottomCardShuffle2[i], 500, EaseType.In));
                    }
                    break;
                    #endregion

                    #region 6
                case 6:
                    for (int i = 0; i < NumOptions; i++)
                    {
                        StateManager.WaitFor(_optionCardsBack[i].MoveTo(_bottomCardShuffle3[i], 700, EaseType.In));
                    }
                    break;
                    #endregion

                    #region 7
                case 7:
                    for (int i = 0; i < NumOptions; i++)
                    {
                        StateManager.WaitFor(_optionCardsBack[i].MoveTo(_bottomCardShuffle4[i], 500, EaseType.In));
                        // Fronts are collapsed to zero height while they are hidden behind the
                        // backs, ready for FlipCard_State to grow one out.
                        _optionCards[i].ResizeTo(_optionCards[i].NaturalWidth, 0, 1, EaseType.In);
                    }
                    break;
                    #endregion

                    #region 8
                case 8:
                    AudioManager.SetLastInstruction(_timeOutAudio);
                    break;
                    #endregion

                    #region 9
                case 9:
                    // Input opens with the fronts draggable, the backs pressable to flip, and the
                    // top card pressable to replay its word.
                    EnableUserInput(15000, false);
                    for (int i = 0; i < NumOptions; i++)
                    {
                        _optionCards[i].Dragging.IsEnabled = true;
                        _optionCardsBack[i].Enable();
                    }
                    _topCard.Enable();
                    break;
                    #endregion

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        
        /// <summary>
        /// Moves from one question to the next. It releases the last question's items, flips every
        /// card face down, returns the correct card's back to its home, and then sets up and
        /// reveals the next given word.
        /// </summary>
        [State(AdditionalQuestions)]
        public void AdditionalQuestions_State()
        {
            switch (StateManager.Interaction)
            {
                    #region 0
                case 0:
                    // CleanUp empties _optionAudios so that InitializeQuestionItems in step 3 can
                    // rebuild it in card order.
                    CleanUp();
                    IAudio instruct2 = InitializeAudio("instruct2", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _questionSequence = InitializeAudioSequence(instruct2);

                    // IndexOf finds the matching back and text for each front, so each card flips
                    // with its own parts; the top card's flip just below is not waited on.
                    foreach (IGraphic myCard in _optionCards)
                        StateManager.WaitFor(TurnCardBack(myCard, _optionCardsBack[_optionCards.IndexOf(myCard)], _optionTexts[_optionCards.IndexOf(myCard)]));
                    TurnCardBack(_topCard, _topCardBack, _topCardText);
                    break;
                    #endregion

                    #region 1
                case 1:
                    // _selectedOptionIndex equals _correctOptionIndex here, since Correct is only
                    // reached on a match.
                    _optionCards[_selectedOptionIndex].ZIndex = SelectedCardZIndex;
                    StateManager.WaitFor(Delay(500));
                    break;
                    #endregion
                    
                    #region 2
                case 2:
                    // TurnCardBack left the correct card's back over the empty slot where its
                    // front was dropped; this returns the back to its home so the next flip starts
                    // there.
                    StateManager.WaitFor(_optionCardsBack[_correctOptionIndex].MoveTo(_bottomCardLocations[_correctOptionIndex], 500, EaseType.In));
                    break;
                    #endregion
                    
                    #region 3
                case 3:
                    _optionCards[_selectedOptionIndex].ZIndex = 0;
                    InitializeQuestionItems();
                    break;
                    #endregion

                    #region 4
                case 4:
                    _instruct2 = InitializeAudio("instruct2", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _timeOutAudio = InitializeAudioSequence(_instruct2, _topCardAudio);
                    _targetGraphic.Location = new Point(400 - _targetGraphic.Width / 2, TargetGraphicY);
                    _targetGraphic.Opacity = 0;
                    break;
                    #endregion

                    #region 5
                case 5:
                    StateManager.WaitFor(Delay(500));
                    break;
                    #endregion

                    #region 6
                case 6:
                    StateManager.WaitFor(TurnCardForward(_topCard, _topCardBack, _topCardText));
                    break;
                    #endregion

                    #region 7
                case 7:
                    _topCardBack.Visible = false;
                    StateManager.WaitFor(AudioManager.Play(_topCardAudio, false));
                    AudioManager.SetLastInstruction(_timeOutAudio);
                    break;
                    #endregion

                    #region 8
                case 8:
                    EnableUserInput(15000, false);
                    for (int i = 0; i < NumOptions; i++)
                    {
                        _optionCards[i].Dragging.IsEnabled = true;
                        _optionCardsBack[i].Enable();
                    }
                    _topCard.Enable();
                    break;
                    #endregion

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles the first wrong drop. It counts the attempt, slides the card to the slot and
        /// back with an error sound, greys and disables that card, and then repeats the prompt.
        /// </summary>
        [State(FirstIncorrect)]
        public void FirstIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                    #region 0
                case 0:
                    DisableUserInput(true);
                    // Raising _numAttempts to 1 sends a second wrong drop to SecondIncorrect.
                    _numAttempts++;
                    _instruct1 = InitializeAudio("instruct4", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    // _instruct1 is replaced by the feedback prompt, and the sequence plays it
                    // before the given word.
                    _questionSequence = InitializeAudioSequence(_instruct1, _topCardAudio);

                    StateManager.WaitFor(_optionCards[_selectedOptionIndex].MoveTo(_missingCardLocation, 300, EaseType.In));
                    break;
                    #endregion

                    #region 1
                case 1:
                    StateManager.WaitFor(Delay(TileFlipTime));
                    break;
                    #endregion

                    #region 2
                case 2:
                    AudioManager.PlaySfx(_incorrectSfx, 0.5f);
                    StateManager.WaitFor(_optionCards[_selectedOptionIndex].MoveTo(_bottomCardLocations[_selectedOptionIndex], 500, EaseType.In));
                    break;
                    #endregion

                    #region 3
                case 3:
                    _optionCards[_selectedOptionIndex].ZIndex = 0;
                    StateManager.WaitFor(Delay(500));
                    break;
                    #endregion

                    #region 4
                case 4:
                    _optionCards[_selectedOptionIndex].Gray();
                    // The grey text matches the greyed card.
                    _optionTexts[_selectedOptionIndex].SetColor(191, 191, 191);
                    _optionCards[_selectedOptionIndex].Disable();
                    StateManager.WaitFor(AudioManager.Play(_questionSequence, false));
                    break;
                    #endregion

                    #region 5
                case 5:
                    AudioManager.SetLastInstruction(_timeOutAudio);
                    EnableUserInput(15000, false);
                    break;
                    #endregion

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles the second wrong drop: it reveals and highlights the correct card and leaves
        /// only that card enabled.
        /// </summary>
        [State(SecondIncorrect)]
        public void SecondIncorrect_State()
        {

            switch (StateManager.Interaction)
            {
                    #region 0
                case 0:
                    DisableUserInput(true);
                    _numAttempts++;
                    _instruct1 = InitializeAudio("instruct5", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    // This sequence opens with the correct card's own audio, followed by the
                    // feedback prompt and the given word.
                    _questionSequence = InitializeAudioSequence(_optionAudios[_correctOptionIndex], _instruct1, _topCardAudio);

                    StateManager.WaitFor(_optionCards[_selectedOptionIndex].MoveTo(_missingCardLocation, 300, EaseType.In));
                    break;
                    #endregion

                    #region 1
                case 1:
                    AudioManager.PlaySfx(_incorrectSfx, 0.5f);
                    StateManager.WaitFor(_optionCards[_selectedOptionIndex].MoveTo(_bottomCardLocations[_selectedOptionIndex], 500, EaseType.In));
                    break;
                    #endregion

                    #region 2
                case 2:
                    _optionCards[_selectedOptionIndex].ZIndex = 0;
                    _optionCards[_selectedOptionIndex].Gray();
                    _optionTexts[_selectedOptionIndex].SetColor(191, 191, 191);
                    StateManager.WaitFor(Delay(500));
                    break;
                    #endregion

                    #region 3
                case 3:
                    // Flips the correct card only if it is still face down, and records that in
                    // _flippedOver so step 4 finishes the flip.
                    if (_optionCardsBack[_correctOptionIndex].Visible)
                    {
                        StateManager.WaitFor(TurnCardForward(_optionCards[_correctOptionIndex], _optionCardsBack[_correctOptionIndex], _optionTexts[_correctOptionIndex]));
                        _flippedOver = true;
                    }
                    break;
                    #endregion

                    #region 4
                case 4:
                    if (_flippedOver)
                    {
                        _optionCardsBack[_correctOptionIndex].Visible = false;
                        // Reparenting keeps the revealed text with its card while the card is
                        // dragged.
                        _optionTexts[_correctOptionIndex].ChangeParentTo(_optionCards[_correctOptionIndex], false);
                        _optionTexts[_correctOptionIndex].CenterOnParent();
                    }
                    AudioManager.Play(_questionSequence, false);
                    break;
                    #endregion

                    #region 5
                case 5:
                    _optionCardsHi[_correctOptionIndex].Visible = true;
                    _optionCardsHi[_correctOptionIndex].StartBlinking();
                    // Wrong cards lose both front and back press handling, so the next drop can
                    // only be the correct card.
                    for (int i = 0; i < _optionCards.Count; i++)
                    {
                        if (i != _correctOptionIndex)
                        {
                            _optionCardsBack[i].Disable();
                            _optionCards[i].Disable();
                        }
                        else
                            _optionCards[i].Enable();
                    }

                    EnableUserInput(15000, false);
                    break;
                    #endregion

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles a correct drop. It scores the question, shows the target picture and plays both
        /// words, restores the board, and then moves to the next question or to the end.
        /// </summary>
        [State(Correct)]
        public void Correct_State()
        {
            switch (StateManager.Interaction)
            {
                    #region 0
                case 0:
                    // Only a first-try answer scores true; for example, question 2 answered after
                    // one miss sets Questions[1].SkillName to false.
                    if (_numAttempts == 0)
                        _scoring[_datasetData.Questions[_currQuestionNum - 1].SkillName] = true;
                    else
                        _scoring[_datasetData.Questions[_currQuestionNum - 1].SkillName] = false;
                    DisableUserInput(true);
                    StateManager.WaitFor(_optionCards[_selectedOptionIndex].MoveTo(_missingCardLocation, 300, EaseType.In));
                    break;
                    #endregion

                    #region 1
                case 1:
                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, 0.5f));
                    break;
                    #endregion
                    
                    #region 2
                case 2:
                    // Every other card's back, front and text fade out, so only the matched pair
                    // and the picture remain.
                    for (int i = 0; i < _optionCards.Count; i++)
                    {
                        if (i != _correctOptionIndex)
                        {
                            _optionCardsBack[i].FadeOut(500);
                            _optionCards[i].FadeOut(500);
                            _optionTexts[i].FadeOut(500);
                        }
                    }
                    StateManager.WaitFor(_targetGraphic.FadeIn(500));
                    break;
                    #endregion

                    #region 3
                case 3:
                    _optionCards[_selectedOptionIndex].ZIndex = 0;
                    StateManager.WaitFor(Delay(500));
                    break;
                    #endregion

                    #region 4
                case 4:
                    // Highlights each card while its word plays: the top card first, then the
                    // filled slot.
                    _topCardHighlight.Visible = true;
                    StateManager.WaitFor(AudioManager.Play(_topCardAudio, false));
                    break;
                    #endregion

                    #region 5
                case 5:
                    _topCardHighlight.Visible = false;
                    _missingCardHi.Visible = true;
                    StateManager.WaitFor(AudioManager.Play(_optionAudios[_correctOptionIndex], false));
                    break;
                    #endregion

                    #region 6
                case 6:
                    _missingCardHi.Visible = false;
                    StateManager.WaitFor(Delay(500));
                    break;
                    #endregion

                    #region 7
                case 7:
                    // Fades the other cards back in. A card whose back is not visible, because it
                    // was flipped, fades in with its text and back; otherwise, and for the correct
                    // card, only the back fades in. Fronts left at zero opacity are restored in
                    // CleanUp.
                    for (int i = 0; i < _optionCards.Count; i++)
                    {
                        if (i != _correctOptionIndex && !_optionCardsBack[i].Visible)
                        {
                            _optionCards[i].FadeIn(500);
                            _optionTexts[i].FadeIn(500);
                            _optionCardsBack[i].FadeIn(500);
                        }
                        else
                            _optionCardsBack[i].FadeIn(500);
                    }
                    StateManager.WaitFor(_targetGraphic.FadeOut(500));
                    break;
                    #endregion

                    #region 8
                case 8:
                    _optionCards[_selectedOptionIndex].ZIndex = SelectedCardZIndex;
                    break;
                    #endregion

                    #region 9
                case 9:
                    StateManager.WaitFor(Delay(500));
                    break;
                    #endregion

                    #region 10
                case 10:
                    // Four questions in total: after question 3 the flow goes to
                    // AdditionalQuestions, while after question 4 _currQuestionNum is 4 and the
                    // activity ends.
                    StateManager.GoToState(_currQuestionNum < 4 ? AdditionalQuestions : EndofActivity);
                    break;
                    #endregion
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows the summary screen. It records the scores, clears the board and lays out the four
        /// word pairs, then enables the panels and the teaching-guide button.
        /// </summary>
        [State(EndofActivity)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                    #region 0
                case 0:
                    _summaryScreen = InitializeGraphic("summaryScreen", null, false, true);

                    // SetUpSummaryScreen creates the texts, icons and audios that
                    // DisplaySummaryScreen positions in step 1.
                    SetUpSummaryScreen();
                    DisableUserInput(true);
                    _instruct1 = InitializeAudio("instruct6", AudioType.Other, AudioRequirement.Mandatory, true);
                    // Playing letsGo starts the teaching-guide button flashing through
                    // AudioManager_AudioStarted, and the end of the clip stops it.
                    _instruct2 = InitializeAudio("letsGo", AudioType.Other, AudioRequirement.Mandatory, true);
                    break;
                    #endregion

                    #region 1
                case 1:
                    //Scoring
                    SetMasteryScoresData(_scoring);
                    
                    //Display summary screen
                    _summaryScreen.Location = Point.Origin; 
                    foreach (IText myText in _optionTexts)
                        myText.Dispose();

                    _topCard.Dispose();
                    // Hides the last question's correct card, which is still sitting in the slot.
                    _optionCards[_correctOptionIndex].Visible = false; 
                    DisplaySummaryScreen();
                    StateManager.WaitFor(AudioManager.Play(_instruct1, false));
                    break;
                    #endregion

                    #region 2
                case 2:
                    //Turn off and dipose obsolete graphics
                    foreach (IGraphic myGraphic in _optionCards)
                        myGraphic.Dispose();

                    foreach (IGraphic myGraphic in _optionCardsBack)
                        myGraphic.Dispose();

                    // The panels become pressable only after the instruct6 audio, waited on in
                    // step 1, has finished.
                    foreach (IRectangleSprite myRect in _clickableRectangles)
                        myRect.Enable();

                    NavBar.EnableButton(NavBarButton.TeachingGuide, false);
                    NavBar.LegacyShow(false);
                    EnableUserInput(15000, false);
                    AudioManager.PlayInstruction(_instruct2, false);
                    break;
                    #endregion

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Flips the pressed back to show its front, blocking input during the animation, then
        /// hides the back and enables the front for dragging.
        /// </summary>
        [State(FlipCardState)]
        public void FlipCard_State()
        {
            switch (StateManager.Interaction)
            {
                    #region 0
                case 0:
                    UserInput.Disable();
                    StateManager.WaitFor(TurnCardForward(_optionCards[_selectedOptionIndex], _optionCardsBack[_selectedOptionIndex], _optionTexts[_selectedOptionIndex]));
                    break;
                    #endregion
                    
                    #region 1
                case 1:
                    _optionCardsBack[_selectedOptionIndex].Visible = false;
                    _optionCards[_selectedOptionIndex].Enable();
                    _optionTexts[_selectedOptionIndex].ChangeParentTo(_optionCards[_selectedOptionIndex], false);
                    // The text now sits relative to its card, 2 pixels to the left, as
                    // TurnCardForward placed it.
                    _optionTexts[_selectedOptionIndex].Location = new Point(-2, 0);
                    UserInput.Enable();
                    break;
                    #endregion
                    
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Returns a card dropped away from the slot to its home and, after two misses, restarts
        /// its guiding highlight.
        /// </summary>
        [State(StartBlinkingState)]
        public void StartBlinking_State()
        {
            switch (StateManager.Interaction)
            {
                    #region 0
                case 0:
                    UserInput.Disable();
                    StateManager.WaitFor(_optionCards[_selectedOptionIndex].MoveTo(_bottomCardLocations[_selectedOptionIndex], 200, EaseType.In));
                    break;
                    #endregion

                    #region 1
                case 1:
                    _optionCards[_selectedOptionIndex].ZIndex = 0;
                    if (_numAttempts > 1)
                    {
                        _optionCardsHi[_selectedOptionIndex].Visible = true;
                        _optionCardsHi[_selectedOptionIndex].StartBlinking();
                    }
                    UserInput.Enable();
                    break;
                    #endregion

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reads a panel's word pair aloud: each word turns green while its audio plays and then
        /// returns to its colour, purple for Spanish and blue for English. Panel 1, for example,
        /// uses texts and audios 2 and 3.
        /// </summary>
        [State(PlayEndCardAudio)]
        public void PlayCardAudio_State()
        {
            switch (StateManager.Interaction)
            {
                    #region 0
                case 0:
                    UserInput.Disable();
                    _summaryScreenTexts[2*_clickedRectangle].SetColor(155, 187, 89);
                    StateManager.WaitFor(AudioManager.Play(_endScreenAudios[2*_clickedRectangle], false));
                    break;
                    #endregion

                    #region 1
                case 1:
                    _summaryScreenTexts[2*_clickedRectangle].SetColor(182, 34, 191);
                    _summaryScreenTexts[2*_clickedRectangle+1].SetColor(155, 187, 89);
                    StateManager.WaitFor(AudioManager.Play(_endScreenAudios[2 * _clickedRectangle + 1], false));
                    break;
                    #endregion

                    #region 2
                case 2:
                    _summaryScreenTexts[2*_clickedRectangle+1].SetColor(0, 160, 219);
                    UserInput.Enable();
                    break;
                    #endregion
                    
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
       
        #region EventHandlers

        /// <summary>
        /// Judges a released card. If it overlaps the empty slot, a match goes to Correct and a
        /// mismatch goes to FirstIncorrect or SecondIncorrect depending on _numAttempts; a drop
        /// anywhere else goes to StartBlinkingState, which returns the card. It relies on
        /// CardOnPressBegan having set _selectedOptionIndex.
        /// </summary>
        private void CardOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            var selectedCard = _optionCards[_selectedOptionIndex];

            if (selectedCard != null && selectedCard.IsCollidingWith(_missingCard))
            {
                if (_selectedOptionIndex != _correctOptionIndex)
                {
                    StateManager.GoToState(_numAttempts < 1 ? FirstIncorrect : SecondIncorrect);
                    return;
                }
                StateManager.GoToState(Correct);
            }
            else if (selectedCard != null)
                StateManager.GoToState(StartBlinkingState);
        }

        /// <summary>
        /// Finds the pressed back by reference, records its index, plays that option's word and
        /// starts the flip.
        /// </summary>
        private void BackOfCardOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            var selectedBackCard = sender as IGraphic;

            for (int i = 0; i < _optionCardsBack.Count; i++)
            {
                if (selectedBackCard == _optionCardsBack[i])
                {
                    _selectedOptionIndex = i;
                    AudioManager.Play(_optionAudios[i], false);
                    StateManager.GoToState(FlipCardState);
                    break;
                }
            }
        }

        /// <summary>
        /// Selects the pressed front, raises it above the others and plays its word. After two
        /// misses it also stops the guiding highlight, which StartBlinking_State restarts if the
        /// card is dropped away from the slot.
        /// </summary>
        private void CardOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            var selectedCard = sender as IGraphic;

            for (int i = 0; i < _optionCards.Count; i++)
            {
                if (selectedCard == _optionCards[i])
                {
                    _selectedOptionIndex = i;
                    _optionCards[_selectedOptionIndex].ZIndex = SelectedCardZIndex;
                    if (_numAttempts > 1)
                    {
                        _optionCardsHi[_selectedOptionIndex].StopBlinking();
                        _optionCardsHi[_selectedOptionIndex].Visible = false;
                    }

                    AudioManager.Play(_optionAudios[i], false);
                    break;
                }
            }
        }

        private void TopCardOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.Play(_topCardAudio, false);
        }

        /// <summary>
        /// Drives highlights from audio events. The background blinks during instruct3, the
        /// teaching-guide button flashes during letsGo, and the top card is highlighted during any
        /// given-word clip while _instructionInProgress is set. Only given-word clips numbered 1 to
        /// 4 are handled.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            var name = e.Audio.AudioName;

            if (name == "letsGo")
                NavBar.StartFlashing(NavBarButton.TeachingGuide);
            else if (name == "instruct3")
            {
                _backgroundHi.Visible = true;
                _backgroundHi.StartBlinking();
            }
            else if (name == "givenWord_1" && _instructionInProgress)
                _topCardHighlight.Visible = true;
            else if (name == "givenWord_2" && _instructionInProgress)
                _topCardHighlight.Visible = true; 
            else if (name == "givenWord_3" && _instructionInProgress)
                _topCardHighlight.Visible = true;
            else if (name == "givenWord_4" && _instructionInProgress)
                _topCardHighlight.Visible = true;
        }

        /// <summary>
        /// Mirrors AudioManager_AudioStarted, except that the top-card highlight is hidden on any
        /// given-word stop whether or not _instructionInProgress is set.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            var name = e.Audio.AudioName;

            if (name == "letsGo")
                NavBar.StopFlashing(NavBarButton.TeachingGuide);
            else if (name == "instruct3")
            {
                _backgroundHi.StopBlinking();
                _backgroundHi.Visible = false;
            }
            else if (name == "givenWord_1")
                _topCardHighlight.Visible = false;
            else if (name == "givenWord_2")
                _topCardHighlight.Visible = false;
            else if (name == "givenWord_3")
                _topCardHighlight.Visible = false;
            else if (name == "givenWord_4")
                _topCardHighlight.Visible = false;
        }
        #endregion

        /// <summary>
        /// Centres each icon and word in a 300-pixel column starting at x 90 or x 410 using x =
        /// start + 150 - width / 2, so a 100-pixel text at start 90 lands at x 190 with its centre
        /// at 240. Icon i and texts 2i and 2i+1 belong to panel i, laid out top-left, top-right,
        /// bottom-left, bottom-right, which needs at least four questions.
        /// </summary>
        private void DisplaySummaryScreen()
        {
            _summaryScreenIcons[0].Location = new Point(90 + (150 - _summaryScreenIcons[0].Width / 2), SummaryTopIconY);
            _summaryScreenIcons[1].Location = new Point(410 + (150 - _summaryScreenIcons[1].Width / 2), SummaryTopIconY);
            _summaryScreenIcons[2].Location = new Point(90 + (150 - _summaryScreenIcons[2].Width / 2), SummaryBottomIconY);
            _summaryScreenIcons[3].Location = new Point(410 + (150 - _summaryScreenIcons[3].Width / 2), SummaryBottomIconY);
            _summaryScreenTexts[0].Location = new Point(90 + (150 - _summaryScreenTexts[0].Width / 2), SummaryTopEspRowY);
            _summaryScreenTexts[1].Location = new Point(90 + (150 - _summaryScreenTexts[1].Width / 2), SummaryTopEngRowY);
            _summaryScreenTexts[2].Location = new Point(410 + (150 - _summaryScreenTexts[2].Width / 2), SummaryTopEspRowY);
            _summaryScreenTexts[3].Location = new Point(410 + (150 - _summaryScreenTexts[3].Width / 2), SummaryTopEngRowY);
            _summaryScreenTexts[4].Location = new Point(90 + (150 - _summaryScreenTexts[4].Width / 2), SummaryBottomEspRowY);
            _summaryScreenTexts[5].Location = new Point(90 + (150 - _summaryScreenTexts[5].Width / 2), SummaryBottomEngRowY);
            _summaryScreenTexts[6].Location = new Point(410 + (150 - _summaryScreenTexts[6].Width / 2), SummaryBottomEspRowY);
            _summaryScreenTexts[7].Location = new Point(410 + (150 - _summaryScreenTexts[7].Width / 2), SummaryBottomEngRowY);

            // Creates one press area per panel in the same order as the icons, so rectangle index
            // i maps to texts 2i and 2i+1.
            var myRect = InitializeRectangleSprite(new Rect(90, 18, 303, 230));
            _clickableRectangles.Add(myRect);
            myRect = InitializeRectangleSprite(new Rect(410, 18, 303, 230));
            _clickableRectangles.Add(myRect);
            myRect = InitializeRectangleSprite(new Rect(90, 268, 303, 230));
            _clickableRectangles.Add(myRect);
            myRect = InitializeRectangleSprite(new Rect(410, 268, 303, 230));
            _clickableRectangles.Add(myRect);

            foreach (IRectangleSprite myRectangle in _clickableRectangles)
                myRectangle.PressBegan += ClickableRectangleOnPressBegan;
        }

        /// <summary>
        /// Matches the sender against the panels by reference and starts PlayCardAudio_State for
        /// that panel.
        /// </summary>
        private void ClickableRectangleOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            for (int i = 0; i < _clickableRectangles.Count; i++)
            {
                if (sender as IRectangleSprite == _clickableRectangles[i])
                {
                    _clickedRectangle = i;
                    StateManager.GoToState(PlayEndCardAudio);
                    break;
                }
            }
        }

        /// <summary>
        /// Builds one icon, two texts and two audios per dataset question, always Spanish first, so
        /// the lists hold two entries per question in the order the summary and PlayCardAudio_State
        /// index them.
        /// </summary>
        private void SetUpSummaryScreen()
        {
            _summaryScreenIcons = new List<IGraphic>();
            _summaryScreenTexts = new List<IText>();

            for (int i = 0; i < _datasetData.Questions.Count; i++)
            {
                _summaryScreenIcons.Add(InitializeGraphic("targetGraphicSmall_" + (i+1), null, false, true));

                IText englishText, spanishText;
                // The given word is Spanish or English depending on the question, and the target
                // word is in the other language.
                if (_datasetData.Questions[i].IsGivenWordSpanish)
                {
                    spanishText = InitializeText(_datasetData.Questions[i].GivenWord, LargeTextSize);
                    englishText = InitializeText(_datasetData.Questions[i].TargetWord, LargeTextSize);
                }
                else
                {
                    spanishText = InitializeText(_datasetData.Questions[i].TargetWord, LargeTextSize);
                    englishText = InitializeText(_datasetData.Questions[i].GivenWord, LargeTextSize);
                }
                // Purple marks Spanish and blue marks English, the same colours used on the cards.
                spanishText.SetColor(new Color(182, 34, 191));
                englishText.SetColor(new Color(0, 160, 219));
                _summaryScreenTexts.Add(spanishText);
                _summaryScreenTexts.Add(englishText);

                IAudio spanishWord, englishWord;
                if (_datasetData.Questions[i].IsGivenWordSpanish)
                {
                    // Given and target audio follow the same language choice as the texts, so each
                    // word's audio sits at the same index as its text.
                    spanishWord = InitializeAudio("givenWord_" + (i + 1), AudioType.Other, AudioRequirement.Mandatory, true);
                    englishWord = InitializeAudio("targetAudio_" + (i + 1), AudioType.Other, AudioRequirement.Mandatory, true);
                }
                else
                {
                    englishWord = InitializeAudio("givenWord_" + (i + 1), AudioType.Other, AudioRequirement.Mandatory, true);
                    spanishWord = InitializeAudio("targetAudio_" + (i + 1), AudioType.Other, AudioRequirement.Mandatory, true);
                }
                _endScreenAudios.Add(spanishWord);
                _endScreenAudios.Add(englishWord);
            }
        }

        /// <summary>
        /// Releases the finished question's picture and audios and detaches the option texts from
        /// their cards; it must run before InitializeQuestionItems rebuilds _optionAudios.
        /// </summary>
        private void CleanUp()
        {
            _targetGraphic.Dispose();
            _topCardAudio.Dispose();
            for (int i = 0; i < NumOptions; i++)
            {
                _optionCards[i].RemoveChild(_optionTexts[i]);
                // Cards faded out in Correct_State and left at zero opacity are brought back with
                // a 1 ms fade.
                if (_optionCards[i].Opacity == 0)
                    _optionCards[i].FadeIn(1);
                _optionAudios[i].Dispose();
            }
            _optionAudios.Clear();
        }

        /// <summary>
        /// Creates the top card with its back and highlight, then for each option a front with
        /// press begin and end handlers, a back with a press handler and a hidden highlight, added
        /// so that index i matches across all three lists. It finishes with the slot's drop
        /// rectangle and highlight.
        /// </summary>
        private void InitialSetUp()
        {
            _topCard = InitializeGraphic("card_front", null, false, true);
            _topCardHighlight = InitializeGraphic("card_hi", null, false, true);

            _topCardHighlight.Location = _topCardHighlightLocation;
            _topCardHighlight.Visible = false;

            _topCard.PressBegan += TopCardOnPressBegan;

            _topCardBack = InitializeGraphic("card_back", null, false, true);

            for (int i = 0; i < NumOptions; i++)
            {
                IGraphic myGraphic = InitializeGraphic("card_front", null, false, true);
                IGraphic myGraphicHi = InitializeGraphic("card_hi", null, false, true);

                myGraphicHi.Location = _bottomCardHiLocations[i];
                myGraphicHi.Visible = false;

                myGraphic.PressBegan += CardOnPressBegan;
                myGraphic.PressEnded += CardOnPressEnded;
                _optionCards.Add(myGraphic);

                myGraphic = InitializeGraphic("card_back", null, false, true);
                myGraphic.PressBegan += BackOfCardOnPressBegan;
                _optionCardsBack.Add(myGraphic);

                _optionCardsHi.Add(myGraphicHi);
            }

            // The drop rectangle is 175 by 140 at the slot position.
            _missingCard = InitializeRectangleSprite(new Rect(_missingCardLocation.X, _missingCardLocation.Y, 175, 140));
            _missingCardHi = InitializeGraphic("card_hi", null, false, true);
            _missingCardHi.Location = _missingCardHiLocation;
            _missingCardHi.Visible = false;
        }
        
        /// <summary>
        /// Advances to the next question and loads its picture and given word, then places the four
        /// options in shuffled card positions.
        /// </summary>
        private void InitializeQuestionItems()
        {
            _currQuestionNum++;
            _targetGraphic = InitializeGraphic("targetGraphic_" + _currQuestionNum, null, false, true);

            // The given word's language sets the colours: a Spanish given word means a purple top
            // card and blue options, otherwise the reverse.
            if (_datasetData.Questions[_currQuestionNum - 1].IsGivenWordSpanish)
            {
                _topCardText.SetColor(new Color(182, 34, 191));
                foreach (IText myText in _optionTexts)
                    myText.SetColor(new Color(0, 160, 219));
            }
            else
            {
                _topCardText.SetColor(new Color(0, 160, 219));
                foreach (IText myText in _optionTexts)
                    myText.SetColor(new Color(182, 34, 191));
            }
            
            _topCardAudio = InitializeAudio("givenWord_" + _currQuestionNum, AudioType.Other, AudioRequirement.Mandatory, true);
            _topCardText.SetText(_datasetData.Questions[_currQuestionNum-1].GivenWord);
            // The text starts transparent and is faded in by TurnCardForward during the flip.
            _topCardText.Opacity = 0;
            _topCardText.CenterOnParent();
            // After the shuffle, card _indexes[k] gets option k. For example, {2, 0, 3, 1} puts
            // the target word on card 2, distractor1 on card 0, distractor2 on card 3 and
            // distractor3 on card 1, so _correctOptionIndex is 2.
            _indexes.Shuffle(RandomFactory);
            _instructionInProgress = true;
            // Resetting _numAttempts here makes each question score on its own first try.
            _numAttempts = 0;
            _correctOptionIndex = _indexes[0];
            _optionTexts[_indexes[0]].SetText(_datasetData.Questions[_currQuestionNum - 1].TargetWord);
            _optionTexts[_indexes[1]].SetText(_datasetData.Questions[_currQuestionNum - 1].Distractor1);
            _optionTexts[_indexes[2]].SetText(_datasetData.Questions[_currQuestionNum - 1].Distractor2);
            _optionTexts[_indexes[3]].SetText(_datasetData.Questions[_currQuestionNum - 1].Distractor3);
            
            // Audio is keyed by card index and then appended in card order 0 to 3, so
            // _optionAudios[i] is the word on card i; with _indexes holding 0 to 3 once each,
            // every card finds an entry.
            IDictionary<int, IAudio> audio = new Dictionary<int, IAudio>();
            audio[_indexes[0]] = InitializeAudio("targetAudio_" + _currQuestionNum, AudioType.Other, AudioRequirement.Mandatory, true);
            audio[_indexes[1]] = InitializeAudio("distractor1_" + _currQuestionNum, AudioType.Other, AudioRequirement.Mandatory, true);
            audio[_indexes[2]] = InitializeAudio("distractor2_" + _currQuestionNum, AudioType.Other, AudioRequirement.Mandatory, true);
            audio[_indexes[3]] = InitializeAudio("distractor3_" + _currQuestionNum, AudioType.Other, AudioRequirement.Mandatory, true);

            for (int i = 0; i < NumOptions; i++)
            {
                // Clears any grey applied by a wrong drop in the previous question.
                _optionCards[i].Ungray();
                _optionTexts[i].CenterOnParent();
                _optionTexts[i].Opacity = 0;
                
                IAudio myAudio;
                audio.TryGetValue(i, out myAudio);
                if (myAudio != null)
                    _optionAudios.Add(myAudio);
            }
        }

        /// <summary>
        /// Animates a card turning face up and returns the animations to wait on; if the back is
        /// already hidden it does nothing and returns an empty array. The front must start at zero
        /// height, which the states set up by collapsing it beforehand.
        /// </summary>
        public WaitEvent[] TurnCardForward(IGraphic cardFront, IGraphic cardBack, IText cardText)
        {
            List<WaitEvent> mylist = new List<WaitEvent>();
            if (cardBack.Visible)
            {
                //CardFront comes out, ready to switch, but is hidden behind the backside
                cardFront.Visible = true;
                cardFront.Disable();
                Point newLoc1 = cardBack.Location;
                // Midpoint of the card's height: for example, a back at (24, 305) with natural
                // height 140 gives (24, 375). The back shrinks and moves to this point while the
                // front grows from it.
                Point midCardLoc = newLoc1 + new Point(0, cardBack.NaturalHeight / 2);
                cardFront.Location = midCardLoc;

                //Old card flips over
                mylist.Add(cardBack.ResizeTo(cardBack.Width, 0, TileFlipTime, EaseType.In, 0, true));
                mylist.Add(cardBack.MoveTo(midCardLoc, 200, EaseType.In));

                //New card reveals
                mylist.Add(cardFront.ResizeTo(cardFront.Width, cardFront.NaturalHeight, TileFlipTime, EaseType.In, TileFlipTime, true));
                // The text is sized to the card and placed 2 pixels to its left, the same offset
                // FlipCard_State keeps once it reparents the text.
                cardText.Location = new Point(newLoc1.X - 2, newLoc1.Y);
                cardText.Width = cardFront.Width;
                cardText.Height = cardFront.NaturalHeight;
                cardText.TextAlignment = TextAlignment.Center;
                cardText.VerticalContentAlignment = VerticalContentAlignment.Middle;
                mylist.Add(cardFront.MoveTo(newLoc1, 200, EaseType.In, TileFlipTime));
                mylist.Add(cardText.FadeIn(200, 150));
            }
            return mylist.ToArray();
        }
        /// <summary>
        /// Reverse flip: the front shrinks to the midpoint while its text fades out, then the back
        /// grows at the front's position. It is skipped, with an empty result, when the back is
        /// already visible.
        /// </summary>
        public WaitEvent[] TurnCardBack(IGraphic cardFront, IGraphic cardBack, IText cardText)
        {
            List<WaitEvent> mylist = new List<WaitEvent>();
            if (!cardBack.Visible)
            {
                cardBack.Visible = true;
                Point newLoc1 = cardFront.Location;
                Point midCardLoc = newLoc1 + new Point(0, cardFront.NaturalHeight / 2);
                // The back is placed at the front's position, so a card flipped back while in the
                // slot ends with its back there.
                cardBack.Location = midCardLoc;
                mylist.Add(cardFront.ResizeTo(cardFront.Width, 0, TileFlipTime, EaseType.In, 0, true));
                mylist.Add(cardFront.MoveTo(midCardLoc, 200, EaseType.In));
                mylist.Add(cardText.FadeOut(100));
                mylist.Add(cardBack.ResizeTo(cardFront.Width, cardFront.NaturalHeight, TileFlipTime, EaseType.In, TileFlipTime, true));
                mylist.Add(cardBack.MoveTo(newLoc1, 200, EaseType.In, TileFlipTime));
            }
            return mylist.ToArray();
        }
    }

}
