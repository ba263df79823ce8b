/*
 * Runs a vocabulary activity as a state machine. The learner presses three on-screen buttons to
 * see and hear a target word, its definition and a context sentence. The learner then finds a
 * hidden question mark, records themselves saying the word, and hears a personal question. The
 * framework calls each [State(n)] method with StateManager.Interaction as its step counter. A case
 * that calls WaitFor holds the next step until the awaited audio, delay or fade ends, and
 * GoToState jumps to another state. Press handlers, wired in Setup and in FindQuestionMark and
 * SetupToRecordWord, move the flow between states. Graphics and audio live in shared fields, so an
 * object one state creates is often positioned, faded or disposed by a later state. The
 * constructor fixes the dataset entry and one of two screen layouts, and
 * _numOfTimesThroughActivity decides whether a pass runs the splash and intro or jumps to the
 * closing prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.Extensions;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.VocabularioAcademicoIntroduccion
{
    [ActivityVisibility( ReleaseLevel.PreB2, ReleaseVisibility.Spanish )]
    [ProductFeature( Product.Espanol )]
    public class VocabularioAcademicoIntroduccion : Activity
	{
		/// <summary>
		/// These values must match the [State(n)] attributes on the state methods below.
		/// </summary>
		protected const int Setup = 1;
		protected const int Intro = 2;
		protected const int MainMenu = 3;
		/// <summary>
		/// HearSeeWord, HearSeeDef and HearSeeSent are the three entries of _viewOrder. They are
		/// entered only from the button press handlers, never from another state.
		/// </summary>
		protected const int HearSeeWord = 4;
		protected const int HearSeeDef = 5;
		protected const int HearSeeSent = 6;
		/// <summary>
		/// Entered only from MainMenu, once MoveOnToRecordWord reports that all three buttons have
		/// been pressed in this pass.
		/// </summary>
		protected const int FindQuestionMark = 7;
		protected const int SetupToRecordWord = 8;
		protected const int RecordWord = 9;
		protected const int ThinkAboutQuestion = 10;
		/// <summary>
		/// Reached only from Setup step 3 when _numOfTimesThroughActivity is above 1.
		/// </summary>
		protected const int EndOrGoAgain = 11;
		/// <summary>
		/// Reached only from ThinkAboutQuestion at the end of a pass that is not the first.
		/// </summary>
		protected const int EndState = 12;
		/// <summary>
		/// Each entry is one screen layout, holding button positions, animation positions and
		/// candidate question mark spots with their colors. An entry's index selects its asset
		/// suffix.
		/// </summary>
		private static readonly List<RandomMediaData> RANDOM_MEDIA_DATA = new List<RandomMediaData>
		{
			new RandomMediaData
			{
				// Layout at index 0, so its assets use the suffix A. Each button has its own
				// animation point, separate from the button's position, and
				// SetupBasicActivityGraphics copies both into the sprites.
				Button1Location = new Point(581, 214),
				Button2Location = new Point(162, 183),
				Button3Location = new Point(423, 85),
				Button1AnimLocation = new Point(583, 186),
				Button2AnimLocation = new Point(164, 186),
				Button3AnimLocation = new Point(469, 90),
				QuestionMarkLocations = new List<RandomMediaData.QuestionMarkData>
				{
					new RandomMediaData.QuestionMarkData
					{
						// InitQuestionMark picks one of these five entries at random. Color is the
						// normal text color, and Highlight is the color applied when the mark is
						// pressed and HighlightAllText runs.
						Location = new Point(18, 91),
						Color = new Color(0, 0, 0),
						Highlight = new Color(3, 190, 245)
					},
					new RandomMediaData.QuestionMarkData
					{
						Location = new Point(352, 145),
						Color = new Color(0, 0, 0),
						Highlight = new Color(3, 190, 245)						
					},
					new RandomMediaData.QuestionMarkData
					{
						Location = new Point(628, 16),
						Color = new Color(0, 0, 0),
						Highlight = new Color(3, 190, 245)						
					},
					new RandomMediaData.QuestionMarkData
					{
						Location = new Point(181, 459),
						Color = new Color(0, 0, 0),
						Highlight = new Color(3, 190, 245)						
					},
					new RandomMediaData.QuestionMarkData
					{
						Location = new Point(528, 415),
						Color = new Color(0, 0, 0),
						Highlight = new Color(3, 190, 245)						
					},
				}
			},
			new RandomMediaData
			{
				Button1Location = new Point(616, 75),
				Button2Location = new Point(21, 295),
				Button3Location = new Point(244, 245),
				Button1AnimLocation = new Point(565, 307),
				Button2AnimLocation = new Point(0, 204),
				Button3AnimLocation = new Point(63, 0),
				QuestionMarkLocations = new List<RandomMediaData.QuestionMarkData>
				{
					new RandomMediaData.QuestionMarkData
					{
						// Layout B keeps black text at all five spots but uses its own highlight
						// color, different from layout A's.
						Location = new Point(114, 57),
						Color = new Color(0, 0, 0),
						Highlight = new Color(248, 196, 48)
					},
					new RandomMediaData.QuestionMarkData
					{
						Location = new Point(202, 276),
						Color = new Color(0, 0, 0),
						Highlight = new Color(248, 196, 48)		
					},
					new RandomMediaData.QuestionMarkData
					{
						Location = new Point(518, 140),
						Color = new Color(0, 0, 0),
						Highlight = new Color(248, 196, 48)						
					},
					new RandomMediaData.QuestionMarkData
					{
						Location = new Point(726, 181),
						Color = new Color(0, 0, 0),
						Highlight = new Color(248, 196, 48)						
					},
					new RandomMediaData.QuestionMarkData
					{
						Location = new Point(251, 463),
						Color = new Color(0, 0, 0),
						Highlight = new Color(248, 196, 48)						
					}
				}
			}
		};
		
        private readonly IRandomFactory _randomFactory;
        /// <summary>
        /// Assigned only in the constructor, so both passes read the same dataset content. Every
        /// read in the class uses Data[0].
        /// </summary>
        private VocabularioAcademicoIntroduccionDatasetData _data;
        private IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
        /// <summary>
        /// Replaced each time the definition, sentence or question view starts its audio, pairing
        /// the Spanish audio that plays next with the text currently on screen.
        /// </summary>
        private IAudioSyncHighlighter _highlighter;
        /// <summary>
        /// Played only on the first pass, over the splash graphic.
        /// </summary>
        private IAudio _splashScreenAudio;
        /// <summary>
        /// The _instruct fields are loaded in InitActivityInstructionAudio. Whether each one is
        /// English or Spanish depends on the learner's English support level.
        /// </summary>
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
        private IAudio _instruct14;
        private IAudio _instruct15;
        private IAudio _instruct18;
        private IAudio _instruct19;
        /// <summary>
        /// Its Started and Stopped events highlight and unhighlight the word label, so the label
        /// lights up whenever the word is heard in any sequence.
        /// </summary>
        private IAudio _wordEsp;
        /// <summary>
        /// Null unless UseSomeEnglishSupport() is true. Every sequence that appends it checks the
        /// same condition first.
        /// </summary>
        private IAudio _wordEng;
        /// <summary>
        /// Null when the dataset entry has no NounWithArticle. Its null check is how
        /// GetWordSequence, GetInstruct6AudioSequence and GetInstruct8AudioSequence choose between
        /// the article recording and the bare word.
        /// </summary>
        private IAudio _articleEsp;
        private IAudio _defEsp;
        private IAudio _sentEsp;
        private IAudio _sentEng;
        private IAudio _questEsp;
        private IAudio _questEng;
        private IGraphic _Background;
        /// <summary>
        /// Shared overlay for all three views. SetupGrayBackground brings it in, and each view
        /// parks it off screen when it finishes.
        /// </summary>
        private IGraphic _GrayBackground;
        /// <summary>
        /// Reassigned by several states. Each view disposes its own icon. The icon made in
        /// SetupToRecordWord is disposed in ThinkAboutQuestion step 0, and the one
        /// ThinkAboutQuestion makes is disposed by ClearThinkAboutQuestion at the next Setup.
        /// </summary>
        private IGraphic _wordGraphic;
        /// <summary>
        /// Recreated by InitTextBox for each view and for the question. Each view disposes its own
        /// box, and the question's box is disposed by ClearThinkAboutQuestion.
        /// </summary>
        private IGraphic _textBoxGraphic;
        private IGraphic _recordingBackground;
        /// <summary>
        /// Box behind the word label, at ZIndex 6, just below the label at 7.
        /// </summary>
        private IGraphic _wordTextBoxGraphic;
        private IGraphic _SplashScreen;
        private IButtonSprite _button1;
        private IButtonSprite _button2;
        private IButtonSprite _button3;
        /// <summary>
        /// Created in SetupToRecordWord step 1 and disposed in ThinkAboutQuestion step 0, so it
        /// exists only on the recording screen.
        /// </summary>
        private IButtonSprite _recordingButton;
        private IAnimation _button1Animation;
        private IAnimation _button2Animation;
        private IAnimation _button3Animation;
        /// <summary>
        /// Set by whichever button handler fired last. The view states play it before the overlay
        /// appears and rewind it after the view's audio.
        /// </summary>
        private IAnimation _recentButtonAnimation;
        /// <summary>
        /// Filled from Data[0] by PopulateData. _targetWordEng also forms part of the recording key
        /// in RecordWord.
        /// </summary>
        private string _targetWordEsp;
        private string _targetWordEng;
        private string _definition;
        private string _contextSentenceEsp;
        private string _contextSentenceEng;
        private string _personalQuestionEsp;
        private string _personalQuestionEng;
        private bool _justPlayedIntro = true;
        /// <summary>
        /// The three flags are set by the press handlers and reset in Setup step 0.
        /// MoveOnToRecordWord checks them together, and FlashRemainingButtons checks them one by
        /// one.
        /// </summary>
        private bool _button1Clicked;
        private bool _button2Clicked;
        private bool _button3Clicked;
        private IText _defText;
        private IText _sentText;
        /// <summary>
        /// Created by InitQuestionMark and disposed by DisposeOldToRecord.
        /// AudioManager_AudioStarted also reads it, to flash it whenever _instruct5 plays.
        /// </summary>
        private IText _questionMarkText;
        private IText _questionText;
        /// <summary>
        /// Recreated each pass by CreateTextForWord. Its text is switched between TargetWordEsp and
        /// NounWithArticle by the article audio handlers and by the recording states.
        /// </summary>
        private IText _wordText;
        /// <summary>
        /// Incremented once at the start of each Setup, so it is 1 on the first pass and 2 on the
        /// repeat pass in the flow shown.
        /// </summary>
        private int _numOfTimesThroughActivity;
        /// <summary>
        /// Counts the view buttons pressed in this pass and is also the next index into _viewOrder.
        /// Setup step 0 resets it to 0.
        /// </summary>
        private int _viewIndex;
        /// <summary>
        /// The fixed order in which views are shown, indexed by _viewIndex.
        /// </summary>
        private int[] _viewOrder = { Imagine.Activities.VocabularioAcademicoIntroduccion.VocabularioAcademicoIntroduccion.HearSeeWord, Imagine.Activities.VocabularioAcademicoIntroduccion.VocabularioAcademicoIntroduccion.HearSeeDef, Imagine.Activities.VocabularioAcademicoIntroduccion.VocabularioAcademicoIntroduccion.HearSeeSent };
        /// <summary>
        /// One entry of RANDOM_MEDIA_DATA. InitBasicActivityGraphics turns its index in that list
        /// into the asset suffix letter.
        /// </summary>
        private RandomMediaData _selectedMediaData;

        /// <summary>
        /// Read-only accessors that expose private sprites to subclasses.
        /// </summary>
        protected IButtonSprite test_button1
        {
			get { return _button1; }
		}

        protected IButtonSprite test_button2
        {
			get { return _button2; }
		}

        protected IButtonSprite test_button3
        {
			get { return _button3; }
		}

        protected IButtonSprite test_recordingButton
        {
			get { return _recordingButton; }
		}

        protected IText test_questionMarkText
        {
			get { return _questionMarkText; }
		}

        /// <summary>
        /// Loads dataset data and picks the layout before any state runs. InitBasicActivityGraphics
        /// depends on _selectedMediaData.
        /// </summary>
        public VocabularioAcademicoIntroduccion(ActivityDependencies dependencies, IRandomFactory randomFactory, IAudioSyncHighlighterFactory audioSyncHighlighterFactory)
            : base(dependencies)
        {
            _randomFactory = randomFactory;
            _audioSyncHighlighterFactory = audioSyncHighlighterFactory;
            // Loading happens here rather than in Setup, so a repeat pass reuses the same object
            // instead of fetching the data again.
            _data = new VocabularioAcademicoIntroduccionDataProvider(this.DynamicDataProvider).GetDatasetData(this.DataSet);
            // The layout is picked once per activity instance and kept for both passes. Only the
            // question mark position is picked again, in InitQuestionMark.
            _selectedMediaData = RANDOM_MEDIA_DATA[Random(RANDOM_MEDIA_DATA.Count)];
        }

        /// <summary>
        /// Builds or rebuilds the main screen at the start of each pass. Step 0 resets flags and
        /// loads assets, step 1 clears the previous pass and lays out sprites, and step 2 enables
        /// and wires the buttons. Steps 3 to 5 run the splash on the first pass, while a repeat
        /// pass leaves at step 3 for EndOrGoAgain.
        /// </summary>
        [State(Setup)]
        public void ActivitySetup_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // This counter drives the two-pass flow. Pass 1 shows the splash and intro.
                    // Pass 2 skips to EndOrGoAgain and then ends.
                    _numOfTimesThroughActivity++;
                    _viewIndex = 0;
                    // Order matters here. PopulateData fills _targetWordEsp, which
                    // CreateTextForWord reads in step 1, and InitBasicActivityGraphics creates the
                    // sprites that SetupBasicActivityGraphics positions in step 1.
                    PopulateData();
                    InitBasicActivityGraphics();
                    InitActivityInstructionAudio();
                    // Reads Data[0].NounWithArticle to decide whether the article audio and its
                    // handlers are set up.
                    InitDatasetSpecificAudio();
                    _button1Clicked = false;
                    _button2Clicked = false;
                    _button3Clicked = false;
                    break;
                case 1:
                    // On later passes the text box, question text and icon left by
                    // ThinkAboutQuestion are still on screen and must be disposed before
                    // rebuilding.
                    if (_numOfTimesThroughActivity > 1)
                    {
                        ClearThinkAboutQuestion();
                    }
                    else //first time through only
                    {
                        // ZIndex 8 puts the splash above every other layer (word text is 7, word
                        // box 6).
                        _SplashScreen.Location = Point.Origin;
                        _SplashScreen.ZIndex = 8;
                    }
                    // Runs on every pass, because InitBasicActivityGraphics created new sprites in
                    // step 0 that still need positions, layering and parented highlight images.
                    SetupBasicActivityGraphics();
                    CreateTextForWord();
                    break;
                case 2:
                    // Enabling and wiring happen on every pass, before the pass splits at step 3,
                    // so the buttons respond both in Intro and in EndOrGoAgain.
                    EnableAllButtons();
                    ClickOnWordButton();
                    ClickOnDefButton();
                    ClickOnSentButton();
                    break;
                case 3:
                    if (_numOfTimesThroughActivity == 1)
                    {
                        // The splash graphic, placed on top in step 1, stays visible while this
                        // audio plays.
                        StateManager.WaitFor(AudioManager.Play(_splashScreenAudio, false));
                    }
                    else
                    {
                        // On a repeat pass the intro and splash audio are skipped. Buttons were
                        // already enabled and wired in case 2.
                        StateManager.GoToState(EndOrGoAgain);
                    }
                    break;
                case 4:
                    StateManager.WaitFor(Delay(1500, true));
                    break;
                case 5:
                    // The splash is disposed only after its audio plus a 1.5 s pause. It exists
                    // only on the first pass.
                    _SplashScreen.Dispose();
                    // The splash is already disposed at this point, so Intro opens with the menu
                    // screen and the word label visible.
                    StateManager.GoToState(Intro);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Intro)]
        public void ActivityIntro_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // For a phrase the sequence is _instruct15 then the word, otherwise _instruct1
                    // then the word. In both cases _wordEsp highlights the label while it plays.
                    StateManager.WaitFor(AudioManager.Play(GetInstruct1AudioSequence(), false));
                    break;
                case 1:
                    // WaitFor does not stop the calls below it in this case, so the buttons start
                    // flashing while _instruct2 plays. Every press handler stops all flashing.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2, false));
                    _button1.StartFlashing();
                    _button2.StartFlashing();
                    _button3.StartFlashing();
                    // Input stays open for 15 s before the framework's timeout handling applies.
                    EnableUserInput(15000);
                    break;
                case 2:
                    // Sends the flow to MainMenu, which re-prompts for any button not yet pressed.
                    StateManager.GoToState(MainMenu);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Every view returns here. Step 0 leaves for FindQuestionMark once all three buttons are
        /// pressed. Otherwise steps 1 and 2 set the repeat instruction, flash the unpressed buttons
        /// and reopen input.
        /// </summary>
        [State(MainMenu)]
        public void ActivityMainMenu_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // If any button is still unpressed, control falls through to case 1 to
                    // re-prompt and flash the remaining buttons.
                    if ( MoveOnToRecordWord() )
                    {
                        StateManager.GoToState(FindQuestionMark);                        
                    }
                    break;
                case 1:
                    // With full English support the sequence is _instruct3, _wordEsp, _wordEng.
                    // Without it, the sequence is _instruct3 and _wordEsp.
                    AudioManager.SetLastInstruction(GetInstruct3AudioSequence());
                    // _viewIndex == 2 means two views have been seen and one button is left, so
                    // _instruct19 replaces the sequence set just above.
                    if (_viewIndex == 2)
                    {
                        AudioManager.SetLastInstruction(_instruct19);
                    }
                    // Only buttons whose flag is still false flash, so a button already used stays
                    // still.
                    FlashRemainingButtons();
                    break;
                case 2:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Word view, entered by the first press of a pass whichever button it was. It plays the
        /// pressed button's animation, fades in the gray overlay and icon, plays the word audio,
        /// then removes the overlay and returns to MainMenu.
        /// </summary>
        [State(HearSeeWord)]
        public void HearAndSeeWord_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Close stays disabled from the first view until EndOrGoAgain or End_State
                    // re-enables it.
                    NavBar.DisableButton(NavBarButton.Close);
                    NavBar.LegacyShow(true, false);
                    SetupGrayBackground();
                    _wordGraphic = InitializeGraphic("Icon");
                    // Stops any menu instruction still playing, so it does not overlap the view's
                    // audio in step 4.
                    AudioManager.InterruptAllAudio();
                    break;
                case 1:
                    // _recentButtonAnimation is set in the button handler before the state change,
                    // so it is non-null whenever a view state is entered from a press.
                    if(_recentButtonAnimation == null)
				    {
					    throw new Exception("Animation of most recently pressed button still null, should be impossible");
				    }
                    // The overlay and icon are set up only after the pressed button's animation
                    // finishes.
                    StateManager.WaitFor(_recentButtonAnimation.Play(true));
                    break;
                case 2:
                    // Places the icon at (225, 100) at its own size, with no text box, unlike the
                    // definition and sentence views.
                    SetupWordGraphic();
                    break;
                case 3:
                    // Only the gray fade is waited on. The other fades run alongside it with the
                    // same 400 ms duration.
                    StateManager.WaitFor(_GrayBackground.FadeIn(400));
                    _wordGraphic.FadeIn(400);
                    break;
                case 4:
                    // Example: a word with an article and a TypeC learner gives _wordEsp,
                    // _articleEsp, _instruct14, _wordEng. A word with no article and no English
                    // support gives _wordEsp alone.
                    StateManager.WaitFor(AudioManager.Play(GetWordSequence(), false));
                    // Rewinding after the audio leaves the animation ready to play again if the
                    // learner returns on a later pass.
                    _recentButtonAnimation.Rewind();
                    break;
                case 5:
                    // The icon goes at once while the overlay fades out. The next view makes a new
                    // icon, so nothing reuses this one.
                    _wordGraphic.Dispose();
                    StateManager.WaitFor(_GrayBackground.FadeOut(400));
                    break;
                case 6:
                    // The gray background is reused by every view, so it is parked off screen
                    // rather than disposed.
                    _GrayBackground.Location = new Point(-1000, -1000);
                    StateManager.GoToState(MainMenu);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Definition view, entered by the second press of a pass. It has the same seven steps as
        /// the word view, plus the definition text and the text box below a smaller icon.
        /// </summary>
        [State(HearSeeDef)]
        public void HearAndSeeDef_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    SetupGrayBackground();
                    // The text is created at opacity 0 and placed now, so step 3 can fade it in
                    // together with the overlay.
                    CreateTextForDefinition();
                    InitTextBox();
                    AudioManager.InterruptAllAudio();
                    _wordGraphic = InitializeGraphic("Icon");
                    break;
                case 1:
                    if(_recentButtonAnimation == null)
				    {
					    throw new Exception("Animation of most recently pressed button still null, should be impossible");
				    }
                    StateManager.WaitFor(_recentButtonAnimation.Play(true));
                    break;
                case 2:
                    // The smaller icon placement and the text box are set up together, since the
                    // box sits under the shrunken icon.
                    SetupWordGraphicWithSentence();
                    SetupTextBox();
                    break;
                case 3:
                    StateManager.WaitFor(_GrayBackground.FadeIn(400));
                    _defText.FadeIn(400);
                    _textBoxGraphic.FadeIn(400);
                    _wordGraphic.FadeIn(400);
                    break;
                case 4:
                    // A new highlighter is built for each view so the highlighting follows this
                    // audio and this text object.
                    _highlighter = _audioSyncHighlighterFactory.Create(_defEsp, _defText);
                    // The highlighter is created before Play, so it is in place when _defEsp
                    // starts. The sequence is the word, then the definition, then the English word
                    // when UseSomeEnglishSupport() is true.
                    StateManager.WaitFor(AudioManager.Play(GetDefSequence(), false));
                    _recentButtonAnimation.Rewind();
                    break;
                case 5:
                    // The text, box and icon are all disposed before the overlay fade is waited
                    // on, so only the gray overlay is seen fading.
                    _defText.Dispose();
                    _textBoxGraphic.Dispose();
                    _wordGraphic.Dispose();
                    StateManager.WaitFor(_GrayBackground.FadeOut(400));
                    break;
                case 6:
                    _GrayBackground.Location = new Point(-1000, -1000);
                    StateManager.GoToState(MainMenu);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Sentence view, entered by the third press of a pass. It follows the definition view step
        /// for step, but uses the ContextIcon asset and the sentence text.
        /// </summary>
        [State(HearSeeSent)]
        public void HearAndSeeSent_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    SetupGrayBackground();
                    CreateTextForSentence();
                    InitTextBox();
                    AudioManager.InterruptAllAudio();
                    _wordGraphic = InitializeGraphic("ContextIcon");
                    break;
                case 1:
                    if(_recentButtonAnimation == null)
				    {
					    throw new Exception("Animation of most recently pressed button still null, should be impossible");
				    }
                    StateManager.WaitFor(_recentButtonAnimation.Play(true));
                    break;
                case 2:
                    SetupWordGraphicWithSentence();
                    SetupTextBox();
                    break;
                case 3:
                    StateManager.WaitFor(_GrayBackground.FadeIn(400));
                    _sentText.FadeIn(400);
                    _textBoxGraphic.FadeIn(400);
                    _wordGraphic.FadeIn(400);
                    break;
                case 4:
                    // Links _sentEsp to the sentence text. The word audio that follows in the
                    // sequence highlights the word label through its own handlers.
                    _highlighter = _audioSyncHighlighterFactory.Create(_sentEsp, _sentText);
                    // The sequence is the sentence, then the word, and the English word only with
                    // some English support.
                    StateManager.WaitFor(AudioManager.Play(GetSentSequence(), false));
                    _recentButtonAnimation.Rewind();
                    break;
                case 5:
                    _sentText.Dispose();
                    _wordGraphic.Dispose();
                    _textBoxGraphic.Dispose();
                    StateManager.WaitFor(_GrayBackground.FadeOut(400));
                    break;
                case 6:
                    _GrayBackground.Location = new Point(-1000, -1000);
                    StateManager.GoToState(MainMenu);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }     
        }

        /// <summary>
        /// Removes the menu buttons and shows one clickable question mark at a random spot in the
        /// current layout. Pressing the mark leads to SetupToRecordWord.
        /// </summary>
        [State(FindQuestionMark)]
        public void FindQuestionMark_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The buttons are disposed here. InitBasicActivityGraphics builds new ones at
                    // the next Setup.
                    ClearButtons();
                    InitQuestionMark();
                    AudioManager.InterruptAllAudio();
                    break;
                case 1:
                    // Not waited on, so the question mark is wired and input is enabled while
                    // _instruct4 is still playing.
                    AudioManager.Play(_instruct4, false);
                    // Whenever _instruct5 plays, AudioManager_AudioStarted also makes the question
                    // mark flash.
                    AudioManager.SetLastInstruction(_instruct5);
                    ClickOnQuestionMark();
                    EnableUserInput(15000);
                    break;
                case 2:
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Moves from the question mark to the recording screen. It brings in a smaller icon with
        /// the word label, prompts the learner, and wires the record button, whose press goes to
        /// RecordWord.
        /// </summary>
        [State(SetupToRecordWord)]
        public void SetupToRecordWord_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The statements after WaitFor in this case still run in this same step. Only
                    // the move to step 1 waits for the 500 ms.
                    StateManager.WaitFor(Delay(500));
                    AudioManager.InterruptAllAudio();
                    _wordGraphic = InitializeGraphic("Icon");
                    break;
                case 1:
                    // The recording graphics must exist before step 2 positions them and before
                    // step 4 enables the button.
                    InitRecordingGraphics();
                    SetupWordGraphicWithSentence();
                    AudioManager.InterruptAllAudio();
                    break;
                case 2:
                    SetupRecordingGraphics();
                    // The question mark is removed only here, so it stays on screen in its
                    // highlight color through the 500 ms pause and the setup steps.
                    DisposeOldToRecord();
                    // During recording the word label shows the noun with its article, if any.
                    // ThinkAboutQuestion restores the bare word.
                    _wordText.SetText(string.IsNullOrEmpty(_data.Data[0].NounWithArticle) ? _data.Data[0].TargetWordEsp : _data.Data[0].NounWithArticle);
                    StateManager.WaitFor(_wordGraphic.FadeIn(400));
                    StateManager.WaitFor(Delay(500));
                    break;
                case 3:
                    // With an article the prompt is _instruct6, the article audio, _instruct7.
                    // Without one, the bare word replaces the article audio.
                    StateManager.WaitFor(AudioManager.Play(GetInstruct6AudioSequence(), false));
                    // The repeat instruction follows the same article rule, with _instruct8
                    // followed by the article audio or the word.
                    AudioManager.SetLastInstruction(GetInstruct8AudioSequence());
                    break;
                case 4:
                    _recordingButton.StartFlashing();
                    ClickOnRecordButton();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Records the learner for 4 seconds, plays _instruct18, plays the recording back if one
        /// was stored, then moves to ThinkAboutQuestion.
        /// </summary>
        [State(RecordWord)]
        public void RecordWord_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The recording key must match the one built in case 2, or playback finds
                    // nothing.
                    RecordingManager.Start("vai_" + _targetWordEng + DataSet);
                    // The learner has a fixed 4 s window to say the word.
                    StateManager.WaitFor(Delay(4000));
                    break;
                case 1:
                    RecordingManager.Stop();
                    StateManager.WaitFor(AudioManager.Play(_instruct18, false));
                    break;
                case 2:
                    // Example: with TargetWordEng "study" and DataSet 2, both this line and step 0
                    // build the key "vai_study2".
                    string sound = "vai_" + _targetWordEng + DataSet;
                    // Playback is skipped when nothing was stored under the key, and the flow
                    // continues.
                    if (RecordingManager.Contains(sound))
                    {
                        StateManager.WaitFor(RecordingManager.PlayRecording(sound));               
                    }
                    break;
                case 3:
                    StateManager.GoToState(ThinkAboutQuestion);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Replaces the recording screen with the icon, text box and personal question, and reads
        /// the question aloud. After a 2 s pause it either restarts the activity or goes to
        /// EndState.
        /// </summary>
        [State(ThinkAboutQuestion)]
        public void ThinkAboutQuestion_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Resets the label changed to NounWithArticle in SetupToRecordWord.
                    _wordText.SetText(_data.Data[0].TargetWordEsp);
                    // Disposes the icon created in SetupToRecordWord, before step 1 creates a
                    // fresh one for the question layout.
                    _wordGraphic.Dispose();
                    DisposeOfRecordingStuff();
                    break;
                case 1:
                    InitTextBox();
                    _wordGraphic = InitializeGraphic("Icon");
                    break;
                case 2:
                    SetupWordGraphicWithSentence();
                    SetupTextBox();
                    CreateTextForQuestion();
                    // Only the question fade is waited on. The box and icon fades run alongside it
                    // with the same 400 ms.
                    StateManager.WaitFor(_questionText.FadeIn(400));
                    _textBoxGraphic.FadeIn(400);
                    _wordGraphic.FadeIn(400);
                    break;
                case 3:
                    _highlighter = _audioSyncHighlighterFactory.Create(_questEsp, _questionText);
                    // _instruct9 plays first, then the question. The highlighter set just above
                    // follows _questEsp.
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct9, _questEsp), false));
                    break;
                case 4:
                    if(UseFullEnglishSupport())
                    {
                        
                    }
                    break;
                case 5:
                    if (UseFullEnglishSupport())
                    {
                        
                    }
                    break;
                case 6:
                    StateManager.WaitFor(Delay(2000));
                    break;
                case 7:
                    // After the first pass the whole activity restarts from Setup. After the
                    // second it goes to the closing state.
                    if (_numOfTimesThroughActivity == 1)
                    {
                        // Setup step 0 then raises the counter to 2, so the repeat pass skips the
                        // splash and intro.
                        StateManager.GoToState(Setup);
                    }
                    else
                    {
                        StateManager.GoToState(EndState);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Entered on the repeat pass straight from Setup. The closing prompt plays while
        /// _instruct11 flashes the buttons through its event handlers, then the buttons keep
        /// flashing, Close is enabled and input opens. A button press still leads into the views
        /// through the handlers wired in Setup.
        /// </summary>
        [State(EndOrGoAgain)]
        public void EndOrGoAgain_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The prompt is _instruct10, the Spanish word, _instruct11, _instruct12 and
                    // _instruct13. The word segment also highlights the word label.
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct10, _wordEsp, _instruct11, _instruct12, _instruct13), false));
                    break;
                case 1:
                    _button1.StartFlashing();
                    _button2.StartFlashing();
                    _button3.StartFlashing();
                    // Re-enables the Close button that HearSeeWord disabled on entry.
                    NavBar.EnableButton(NavBarButton.Close, false);
                    NavBar.LegacyShow(false);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Final state after the repeat pass. It plays _instruct13, enables Close and opens input.
        /// There is no transition out of it in the code shown.
        /// </summary>
        [State(EndState)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct13), false));
                    break;
                case 1:
                    NavBar.EnableButton(NavBarButton.Close, false);
                    NavBar.LegacyShow(false);
                    EnableUserInput(15000);
                    break;
                default:
                    // Repeats the same interaction while waiting for input, so the state idles
                    // here.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Disposes the box, question text and icon that ThinkAboutQuestion leaves on screen. Setup
        /// calls it only on passes after the first, because before that these objects do not exist
        /// yet.
        /// </summary>
        private void ClearThinkAboutQuestion()
        {
            _textBoxGraphic.Dispose();
            _questionText.Dispose();
            _wordGraphic.Dispose();
        }

        /// <summary>
        /// Disposes the two objects made by InitRecordingGraphics. It is called in
        /// ThinkAboutQuestion step 0, once recording and playback are done.
        /// </summary>
        private void DisposeOfRecordingStuff()
        {
            _recordingBackground.Dispose();
            _recordingButton.Dispose();
        }

        private void DisposeOldToRecord()
        {
            _questionMarkText.Dispose();
        }

        /// <summary>
        /// Called when FindQuestionMark starts, so the menu buttons cannot be pressed on the
        /// question mark screen.
        /// </summary>
        private void ClearButtons()
        {
            _button1.Dispose();
            _button2.Dispose();
            _button3.Dispose();
        }

        private bool MoveOnToRecordWord()
        {
            // The flow moves on only after all three views have been seen in this pass.
            if(_button1Clicked && _button2Clicked && _button3Clicked)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: if only button 2 has been pressed, buttons 1 and 3 flash and button 2 stays
        /// still.
        /// </summary>
        private void FlashRemainingButtons()
        {
            if (!_button1Clicked)
            {
                _button1.StartFlashing();
            }
            if(!_button2Clicked)
            {
                _button2.StartFlashing();
            }
            if(!_button3Clicked)
            {
                _button3.StartFlashing();    }
        }

        /// <summary>
        /// Called from every button press, so no button keeps flashing during a view.
        /// </summary>
        private void StopFlashingAllButtons()
        {
            _button1.StopFlashing();
            _button2.StopFlashing();
            _button3.StopFlashing();                        
        }

        private AudioSequence GetInstruct1AudioSequence()
        {
            if (_data.Data[0].IsPhrase)
            {
                return new AudioSequence(_instruct15, _wordEsp);
            }
            return new AudioSequence(_instruct1, _wordEsp);
        }

        private AudioSequence GetSentSequence()
        {
            if (UseSomeEnglishSupport())
            {
                return new AudioSequence(_sentEsp, _wordEsp, _wordEng);
            }
            return new AudioSequence(_sentEsp, _wordEsp);
        }

        /// <summary>
        /// The Spanish word is read before the definition, and the English word is added last only
        /// with some English support.
        /// </summary>
        private AudioSequence GetDefSequence()
        {
			if (UseSomeEnglishSupport())
            {
				return new AudioSequence(_wordEsp, _defEsp, _wordEng);
			}
			return new AudioSequence(_wordEsp, _defEsp);
        }

        /// <summary>
        /// Audios.Add extends the sequence in place. The order is always Spanish word, then
        /// article, then _instruct14 and the English word.
        /// </summary>
        private AudioSequence GetWordSequence()
        {
            var audSeq = new AudioSequence(_wordEsp);
            if(_articleEsp != null)
            {
                audSeq.Audios.Add(_articleEsp);
            }
            if (UseSomeEnglishSupport())
            {
                audSeq.Audios.Add(_instruct14);
                audSeq.Audios.Add(_wordEng);
            }
            return audSeq;
        }

        /// <summary>
        /// Unlike the other builders, this one adds English only with full support, so a TypeC
        /// learner on DataSet 5 or above hears the Spanish form only.
        /// </summary>
        private AudioSequence GetInstruct3AudioSequence()
        {
            if (UseFullEnglishSupport())
            {
                return new AudioSequence(_instruct3, _wordEsp, _wordEng);
            }
            return new AudioSequence(_instruct3, _wordEsp);
        }

        private AudioSequence GetInstruct6AudioSequence()
        {
            if(_articleEsp != null)
            {
                return new AudioSequence(_instruct6, _articleEsp, _instruct7);                
            }
            // This is the fallback used when _articleEsp is null because the entry has no
            // NounWithArticle.
            return new AudioSequence(_instruct6, _wordEsp, _instruct7);                
        }

        private AudioSequence GetInstruct8AudioSequence()
        {
            if(_articleEsp != null)
            {
                return new AudioSequence(_instruct8, _articleEsp);                                
            }
            return new AudioSequence(_instruct8, _wordEsp);                                
        }

        /// <summary>
        /// Full support requires L1 TypeC and DataSet 4 or lower, so it always implies
        /// UseSomeEnglishSupport().
        /// </summary>
        private bool UseFullEnglishSupport()
        {
            // Example: L1 TypeC with DataSet 3 returns true. TypeC with DataSet 5 returns false,
            // and any other L1 returns false whatever the DataSet.
            if (Student.L1 == Language.TypeC)
            {
                if(DataSet <= 4)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Any TypeC learner gets some English, whatever the DataSet.
        /// </summary>
        private bool UseSomeEnglishSupport()
        {
            if (Student.L1 == Language.TypeC)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enables the button, then subscribes the press handler. It is called only in
        /// SetupToRecordWord step 4, after InitRecordingGraphics has created the button.
        /// </summary>
        private void ClickOnRecordButton()
        {
            _recordingButton.Enable();
            // Each press also disables input and shows the depressed image, so only one press
            // leads to recording.
            _recordingButton.Pressed += (sender, args) =>
            {
                UserInput.Disable();
                _recordingButton.StopFlashing();
                // The depressed image, hidden by SetupRecordingGraphics, is shown so the button
                // looks pressed while RecordWord runs.
                _recordingButton.ButtonDepressed.Visible = true;
                StateManager.GoToState(RecordWord);
            };
        }

        /// <summary>
        /// Subscribes the press handler to the question mark object that InitQuestionMark has just
        /// created.
        /// </summary>
        private void ClickOnQuestionMark()
        {
            _questionMarkText.Enable();
            // The question mark highlights on press, and input is disabled so a second press
            // cannot re-enter the next state.
            _questionMarkText.Pressed += (sender, args) =>
            {
                // HighlightAllText shows the highlight color that InitQuestionMark took from the
                // chosen QuestionMarkData.
                _questionMarkText.HighlightAllText();
                UserInput.Disable();
                StateManager.GoToState(SetupToRecordWord);
            };
        }

        /// <summary>
        /// The three button handlers differ only in the button, flag and animation they use. Each
        /// disables its own button, so that button cannot be pressed again in this pass.
        /// </summary>
        private void ClickOnWordButton()
        {
            _button1.Pressed += (sender, args) =>
            {
                StopFlashingAllButtons();
                UserInput.Disable();
                _button1.Disable();
                _button1Clicked = true;
                _recentButtonAnimation = _button1Animation;
                // The view shown depends on how many buttons have been pressed, not on which one.
                // The order is always word, then definition, then sentence. _viewIndex runs 0 to
                // 2, and each button disables itself on press, so a pass has at most three
                // presses.
                StateManager.GoToState(_viewOrder[_viewIndex++]);
            };
        }

        /// <summary>
        /// Despite the method name, the view this press opens comes from _viewOrder, just as in
        /// ClickOnWordButton.
        /// </summary>
        private void ClickOnDefButton()
        {
			_button2.Pressed += (sender, args) =>
            {
                StopFlashingAllButtons();
                UserInput.Disable();
				_button2.Disable();
				_button2Clicked = true;
                _recentButtonAnimation = _button2Animation;
                StateManager.GoToState(_viewOrder[_viewIndex++]);
            };        	
        }

        /// <summary>
        /// Pressing button 3 first still opens the word view, because _viewIndex, not the button,
        /// picks the view.
        /// </summary>
        private void ClickOnSentButton()
        {
			_button3.Pressed += (sender, args) =>
            {
                StopFlashingAllButtons();
                UserInput.Disable();
				_button3.Disable();
				_button3Clicked = true;
                _recentButtonAnimation = _button3Animation;
                StateManager.GoToState(_viewOrder[_viewIndex++]);
            };        	
        }

        /// <summary>
        /// Places the recording background full screen and the record button at (348, 380), sized
        /// 108 by 108. The child images are parented to the button, so Point.Origin lines them up
        /// with it.
        /// </summary>
        private void SetupRecordingGraphics()
        {
            _recordingBackground.Location = Point.Origin;
            _recordingButton.Location = new Point(348, 380);
            _recordingButton.Resize(108, 108);
            _recordingButton.ButtonHighlight.Location = Point.Origin;
            _recordingButton.ButtonDepressed.Location = Point.Origin;
            _recordingButton.ButtonHighlight.Visible = false;
            _recordingButton.ButtonDepressed.Visible = false;
        }

        /// <summary>
        /// Builds the background, the record button and its highlight and depressed images. Both
        /// images are parented to the button, so they move with it.
        /// </summary>
        private void InitRecordingGraphics()
        {
            _recordingBackground = InitializeGraphic("RecordingBackground");
            _recordingButton = InitializeButtonSprite("record_button");
            _recordingButton.ButtonHighlight = InitializeGraphic("record_button_hi");
            _recordingButton.ButtonDepressed = InitializeGraphic("record_button_dim");
            _recordingButton.ButtonHighlight.ChangeParentTo(_recordingButton, false);
            _recordingButton.ButtonDepressed.ChangeParentTo(_recordingButton, false);
        }

        /// <summary>
        /// Creates a new "?" text at size 65 on each call, styled and placed from one randomly
        /// chosen QuestionMarkData of the current layout.
        /// </summary>
        private void InitQuestionMark()
        {
            // The random result is used as a list index, so it must stay below Count. Each layout
            // supplies five positions.
            RandomMediaData.QuestionMarkData which = _selectedMediaData.QuestionMarkLocations[Random(_selectedMediaData.QuestionMarkLocations.Count)];
            _questionMarkText = InitializeText("?", 65);
            _questionMarkText.FontFamily = QuaviTix.FontFamily.ArialBlackGlyph;
            _questionMarkText.SetColor(which.Color);
            _questionMarkText.SetHighlightColor(which.Highlight);
            _questionMarkText.Location = which.Location;
        }

        /// <summary>
        /// Always creates a new graphic. Each caller's flow disposes the previous box before a new
        /// one is made.
        /// </summary>
        private void InitTextBox()
        {
            _textBoxGraphic = InitializeGraphic("TextBox");            
        }

        /// <summary>
        /// The box starts transparent at the origin, on ZIndex 4 with the icon and below the body
        /// text at 5.
        /// </summary>
        private void SetupTextBox()
        {
            _textBoxGraphic.Opacity = 0;
            _textBoxGraphic.Location = new Point(0, 0);
            _textBoxGraphic.ZIndex = 4;
        }

        /// <summary>
        /// Builds the word label at x 400, y 40, centered and at ZIndex 7, above the word box. It
        /// is called in Setup step 1 of every pass.
        /// </summary>
        private void CreateTextForWord()
        {
            // On the first pass _wordText is null, so SafeDispose is used. Later passes dispose
            // the previous label before recreating it.
            _wordText.SafeDispose();
            _wordText = InitializeText(_targetWordEsp, 43);
            _wordText.FontFamily = QuaviTix.FontFamily.ArialBlackGlyph;
            _wordText.FontSize = 36;
            _wordText.CenterRegPoint(false, true, false);
            _wordText.Location = new Point(400, 40);
            _wordText.SetHighlightColor(new Color(0, 214, 255));
            _wordText.ZIndex = 7;
            _wordText.TextAlignment = TextAlignment.Center;
        }

        /// <summary>
        /// Uses the same style and position as the definition and sentence text, so all three fill
        /// the same area over the text box. It starts transparent for the fade in
        /// ThinkAboutQuestion step 2.
        /// </summary>
        private void CreateTextForQuestion()
        {
            _questionText = InitializeText(_personalQuestionEsp, 50);
            _questionText.FontFamily = QuaviTix.FontFamily.ArialBlackGlyph;
            _questionText.FontSize = 36;
            _questionText.Width = 600;
            _questionText.CenterRegPoint(false, true, false);
            _questionText.Opacity = 0;
            _questionText.Location = new Point(400, 430);
            _questionText.ZIndex = 5;
            _questionText.TextAlignment = TextAlignment.Center;
            _questionText.SetHighlightColor(Colors.Magenta);
        }

        /// <summary>
        /// Created transparent at (400, 430), width 600 and ZIndex 5, so it fades in above the text
        /// box.
        /// </summary>
        private void CreateTextForDefinition()
        {
            _defText = InitializeText(_definition, 50);
            _defText.FontFamily = QuaviTix.FontFamily.ArialBlackGlyph;
            _defText.FontSize = 36;
            _defText.Width = 600;
            _defText.CenterRegPoint(false, true, false);
            _defText.Opacity = 0;
            _defText.Location = new Point(400, 430);
            _defText.ZIndex = 5;
            _defText.TextAlignment = TextAlignment.Center;
            _defText.SetHighlightColor(Colors.Magenta);
        }

        /// <summary>
        /// Same layout as the definition text, except for the FitTextToHeight call.
        /// </summary>
        private void CreateTextForSentence()
        {
            _sentText = InitializeText(_contextSentenceEsp, 50);
            _sentText.FontFamily = QuaviTix.FontFamily.ArialBlackGlyph;
            _sentText.FontSize = 36;
            _sentText.Width = 600;
            // Only the sentence is shrunk to fit 120 px, since it can run longer than the
            // definition or question.
            _sentText.FitTextToHeight(120);
            _sentText.CenterRegPoint(false, true, false);
            _sentText.Opacity = 0;
            _sentText.Location = new Point(400, 430);
            _sentText.ZIndex = 5;
            _sentText.TextAlignment = TextAlignment.Center;
            _sentText.SetHighlightColor(Colors.Magenta);
        }

        /// <summary>
        /// Resets the overlay to transparent at the origin before each view fades it in, undoing
        /// the off-screen position left by the previous view.
        /// </summary>
        private void SetupGrayBackground()
        {
            _GrayBackground.Opacity = 0;
            _GrayBackground.Location = Point.Origin;
            // Layering for the view overlay: buttons 2, gray 3, icon and text box 4, body text 5,
            // word box 6, word label 7.
            _GrayBackground.ZIndex = 3;
        }

        /// <summary>
        /// Used only by the word view. The icon keeps its own size, at (225, 100).
        /// </summary>
        private void SetupWordGraphic()
        {
            _wordGraphic.Opacity = 0;
            _wordGraphic.Location = new Point(225, 100);
            _wordGraphic.ZIndex = 4;
		}

        /// <summary>
        /// Used by every layout that has a text box or a recording screen. The icon sits higher and
        /// smaller at (296, 113).
        /// </summary>
        private void SetupWordGraphicWithSentence()
        {
            _wordGraphic.Opacity = 0;
            _wordGraphic.Location = new Point(296, 113);
            _wordGraphic.ZIndex = 4;
            // The smaller 210x210 icon leaves room for the text box below it.
            _wordGraphic.Resize(210, 210);
        }

        /// <summary>
        /// Called on every Setup, so each pass loads fresh dataset audio objects and subscribes
        /// handlers to them.
        /// </summary>
        private void InitDatasetSpecificAudio()
        {
            // English target audio is loaded only here. _wordEng, _sentEng and _questEng are
            // otherwise null and are read only behind the same check.
            if (UseSomeEnglishSupport())
            {
                _wordEng = InitializeAudio("target_word_eng", AudioType.English);
                _sentEng = InitializeAudio("target_sent_eng", AudioType.English);
                _questEng = InitializeAudio("target_ques_eng", AudioType.English);
            }

            _wordEsp = InitializeAudio("target_word_esp", AudioType.Spanish);
            _wordEsp.Started += OnWordStarted;
            _wordEsp.Stopped += OnWordStopped;
            _defEsp = InitializeAudio("target_def_esp", AudioType.Spanish);
            _sentEsp = InitializeAudio("target_sent_esp", AudioType.Spanish);
            _questEsp = InitializeAudio("target_ques_esp", AudioType.Spanish);
            // Article audio is loaded only when the dataset has a noun-with-article string.
            // Otherwise _articleEsp stays null, and the sequence builders fall back to _wordEsp.
            if(!string.IsNullOrEmpty(_data.Data[0].NounWithArticle))
            {
                _articleEsp = InitializeAudio("target_article_esp", AudioType.Spanish);
                // Handlers run in the order they were added. On the first article play, Started
                // highlights the label, swaps in NounWithArticle, then highlights again, and
                // Stopped unhighlights, restores TargetWordEsp and unhighlights. Later plays keep
                // only the highlight pair.
                _articleEsp.Started += OnWordStarted;
                _articleEsp.Stopped += OnWordStopped;
                _articleEsp.Started += OnArticleAudioStarted;
                _articleEsp.Stopped += OnArticleAudioStopped;
            }
        }

        /// <summary>
        /// Shared by the word audio and the article audio, so either one lights the label.
        /// </summary>
        private void OnWordStarted(object sender, AudioEventArgs e)
        {
            _wordText.HighlightAllText();
        }

        private void OnWordStopped(object sender, AudioEventArgs e)
        {
            _wordText.UnHighlightAllText();
        }

        /// <summary>
        /// The first time the article audio plays, the word text briefly shows the noun with its
        /// article. The handler removes itself, so later plays only highlight the text through
        /// OnWordStarted.
        /// </summary>
        private void OnArticleAudioStarted(object sender, AudioEventArgs e)
        {
            _wordText.SetText(_data.Data[0].NounWithArticle);
            _wordText.HighlightAllText();
            _articleEsp.Started -= OnArticleAudioStarted;
        }

        /// <summary>
        /// Restores the bare target word and also unsubscribes itself. It pairs one-to-one with
        /// OnArticleAudioStarted.
        /// </summary>
        private void OnArticleAudioStopped(object sender, AudioEventArgs e)
        {
            _wordText.SetText(_data.Data[0].TargetWordEsp);
            _wordText.UnHighlightAllText();
            _articleEsp.Stopped -= OnArticleAudioStopped;
        }

        /// <summary>
        /// Loads the instruction audio in the learner's language mix. With full support, every
        /// numbered instruction loaded in the branch below is English. _instruct12, _instruct13 and
        /// the splash audio are Spanish for every learner.
        /// </summary>
        private void InitActivityInstructionAudio()
        {
            if(UseFullEnglishSupport())
            {
				_instruct1 = InitializeAudio("instruct1", AudioType.English);
				_instruct2 = InitializeAudio("instruct2", AudioType.English);
				_instruct3 = InitializeAudio("instruct3", AudioType.English);
				_instruct4 = InitializeAudio("instruct4", AudioType.English);
				_instruct5 = InitializeAudio("instruct5", AudioType.English);
				_instruct6 = InitializeAudio("instruct6", AudioType.English);
				_instruct7 = InitializeAudio("instruct7", AudioType.English);
				_instruct8 = InitializeAudio("instruct8", AudioType.English);
				_instruct9 = InitializeAudio("instruct9", AudioType.English);
				_instruct10 = InitializeAudio("instruct10", AudioType.English);
				_instruct11 = InitializeAudio("instruct11", AudioType.English);
				_instruct14 = InitializeAudio("instruct14", AudioType.English);
				_instruct15 = InitializeAudio("instruct15", AudioType.English);
				_instruct18 = InitializeAudio("instruct18", AudioType.English);
				_instruct19 = InitializeAudio("instruct19", AudioType.English);
            }
            else
            {
				// A learner without full support gets these eleven instructions in Spanish.
				_instruct1 = InitializeAudio("instruct1", AudioType.Spanish);
				_instruct2 = InitializeAudio("instruct2", AudioType.Spanish);
				_instruct3 = InitializeAudio("instruct3", AudioType.Spanish);
				_instruct4 = InitializeAudio("instruct4", AudioType.Spanish);
				_instruct5 = InitializeAudio("instruct5", AudioType.Spanish);
				_instruct9 = InitializeAudio("instruct9", AudioType.Spanish);
				_instruct10 = InitializeAudio("instruct10", AudioType.Spanish);
				_instruct11 = InitializeAudio("instruct11", AudioType.Spanish);
				_instruct15 = InitializeAudio("instruct15", AudioType.Spanish);
				_instruct18 = InitializeAudio("instruct18", AudioType.Spanish);
				_instruct19 = InitializeAudio("instruct19", AudioType.Spanish);
				// This branch covers learners without full support. A TypeC learner on DataSet
				// above 4 still gets English for instructions 6 to 8.
				_instruct6 = InitializeAudio("instruct6", UseSomeEnglishSupport() ? AudioType.English : AudioType.Spanish);
				_instruct7 = InitializeAudio("instruct7", UseSomeEnglishSupport() ? AudioType.English : AudioType.Spanish);
				_instruct8 = InitializeAudio("instruct8", UseSomeEnglishSupport() ? AudioType.English : AudioType.Spanish);
				// _instruct14 is null without English support. GetWordSequence reads it only when
				// UseSomeEnglishSupport() is true.
				_instruct14 = UseSomeEnglishSupport() ? InitializeAudio("instruct14", AudioType.English) : null;
            }
            // Buttons flash only while _instruct11 plays, which is inside the EndOrGoAgain prompt.
            _instruct11.Started += OnClickTheseStarted;
            _instruct11.Stopped += OnClickTheseStopped;
            // These loads sit after the branch, so every learner gets them in Spanish.
            _instruct12 = InitializeAudio("instruct12", AudioType.Spanish);
            _instruct13 = InitializeAudio("instruct13", AudioType.Spanish);
            _splashScreenAudio = InitializeAudio("splashScreen", AudioType.Spanish);
        }

        /// <summary>
        /// Subscribed to _instruct11, so all three buttons flash only while that audio plays.
        /// </summary>
        private void OnClickTheseStarted(object sender, AudioEventArgs e)
        {
            _button1.StartFlashing();
            _button2.StartFlashing();
            _button3.StartFlashing();
        }

        private void OnClickTheseStopped(object sender, AudioEventArgs e)
        {
            _button1.StopFlashing();
            _button2.StopFlashing();
            _button3.StopFlashing();
        }

        /// <summary>
        /// Copies the strings from Data[0] into fields used by the text builders and the recording
        /// key.
        /// </summary>
        private void PopulateData()
        {
            // Only the first dataset entry is ever read, so Data must hold at least one item.
            _targetWordEng = _data.Data[0].TargetWordEng;
            _targetWordEsp = _data.Data[0].TargetWordEsp;
            _definition = _data.Data[0].Definition;
            _contextSentenceEsp = _data.Data[0].ContextSentenceEsp;
            _personalQuestionEsp = _data.Data[0].PersonalQuestionEsp;
        }

        /// <summary>
        /// Called on every Setup, so each pass gets new button sprites to replace the ones
        /// ClearButtons disposed. Example: layout index 1 gives 65 + 1 = 66, the letter 'B', so the
        /// first button loads "RandomIcon1_B".
        /// </summary>
        private void InitBasicActivityGraphics()
        {
			// The layout index becomes a capital letter suffix for asset names: index 0 gives 'A'
			// ("Background_A", "RandomIcon1_A"), index 1 gives 'B'. Adding a layout to
			// RANDOM_MEDIA_DATA needs matching "_C" assets.
			char choice = (char)(65 + RANDOM_MEDIA_DATA.IndexOf(_selectedMediaData));
			_Background = InitializeGraphic("Background_" + choice);
			_GrayBackground = InitializeGraphic("BackgroundGray_" + choice);
			_wordTextBoxGraphic = InitializeGraphic("WordBoxIcon");
			_SplashScreen = InitializeGraphic("SplashScreen");
			_button1 = InitializeButtonSprite("RandomIcon1_" + choice);
			_button2 = InitializeButtonSprite("RandomIcon2_" + choice);
			_button3 = InitializeButtonSprite("RandomIcon3_" + choice);
			_button1.ButtonHighlight = InitializeGraphic("RandomIcon1_" + choice + "_hi");
			_button2.ButtonHighlight = InitializeGraphic("RandomIcon2_" + choice + "_hi");
			_button3.ButtonHighlight = InitializeGraphic("RandomIcon3_" + choice + "_hi");
			_button1.ButtonDepressed = InitializeGraphic("RandomIcon1_" + choice + "_hi");
			_button2.ButtonDepressed = InitializeGraphic("RandomIcon2_" + choice + "_hi");
			_button3.ButtonDepressed = InitializeGraphic("RandomIcon3_" + choice + "_hi");
			_button1Animation = InitializeAnimation("RandomAnim1_" + choice);
			_button2Animation = InitializeAnimation("RandomAnim2_" + choice);
			_button3Animation = InitializeAnimation("RandomAnim3_" + choice);
        }

        /// <summary>
        /// Applies the chosen layout's positions to the new sprites, puts the buttons on ZIndex 2
        /// below the gray overlay, and parents and hides each button's highlight and depressed
        /// images.
        /// </summary>
        private void SetupBasicActivityGraphics()
        {
			_Background.Location = Point.Origin;
			_button1.Location = _selectedMediaData.Button1Location;
			_button2.Location = _selectedMediaData.Button2Location;
			_button3.Location = _selectedMediaData.Button3Location;
			_button1.ZIndex = 2;
			_button2.ZIndex = 2;
			_button3.ZIndex = 2;
			_wordTextBoxGraphic.Location = new Point(0, 0);
			_wordTextBoxGraphic.ZIndex = 6;
			// Highlight and depressed images are parented to their button, so Point.Origin below
			// places them at the button's own position.
			_button1.ButtonDepressed.ChangeParentTo(_button1, false);
			_button1.ButtonHighlight.ChangeParentTo(_button1, false);
			_button2.ButtonDepressed.ChangeParentTo(_button2, false);
			_button2.ButtonHighlight.ChangeParentTo(_button2, false);
			_button3.ButtonDepressed.ChangeParentTo(_button3, false);
			_button3.ButtonHighlight.ChangeParentTo(_button3, false);
			_button1.ButtonHighlight.Location = Point.Origin;
			_button1.ButtonDepressed.Location = Point.Origin;
			_button2.ButtonHighlight.Location = Point.Origin;
			_button2.ButtonDepressed.Location = Point.Origin;
			_button3.ButtonHighlight.Location = Point.Origin;
			_button3.ButtonDepressed.Location = Point.Origin;
			_button1.ButtonHighlight.Visible = false;
			_button2.ButtonHighlight.Visible = false;
			_button3.ButtonHighlight.Visible = false;
			_button1.ButtonDepressed.Visible = false;
			_button2.ButtonDepressed.Visible = false;
			_button3.ButtonDepressed.Visible = false;
			// Each animation is placed at its layout point, which differs from its button's point.
			// Example: in layout A, button 3 is at (423, 85) and its animation at (469, 90).
			_button1Animation.Location = _selectedMediaData.Button1AnimLocation;
			_button2Animation.Location = _selectedMediaData.Button2AnimLocation;
			_button3Animation.Location = _selectedMediaData.Button3AnimLocation;
        }

        /// <summary>
        /// Called in Setup step 2 on every pass. The new sprites need enabling again, and each
        /// press handler disables its own button.
        /// </summary>
        private void EnableAllButtons()
        {
            _button1.Enable();
            _button2.Enable();
            _button3.Enable();
        }

        /// <summary>
        /// Calls the base handler first, then adds two reactions matched on AudioName: flashing the
        /// Close button and flashing the question mark.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            base.AudioManager_AudioStarted(sender, e);
            // Matched by a literal audio name string, so renaming the instruct13 asset stops the
            // Close button flashing.
            if (e.Audio.AudioName.Equals("vai_instruct13"))
            {
                NavBar.StartFlashing(NavBarButton.Close);
            }
            // _instruct5 is the repeat instruction set in FindQuestionMark. Each time it plays,
            // the question mark flashes to point the learner at it.
            if (e.Audio.AudioName.Equals(_instruct5.AudioName))
            {
                _questionMarkText.StartFlashing();
            }
        }

        /// <summary>
        /// Ends the Close flashing started in AudioManager_AudioStarted, matched on the same
        /// literal name.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            base.AudioManager_AudioStopped(sender, e);
            if (e.Audio.AudioName.Equals("vai_instruct13"))
            {
                NavBar.StopFlashing(NavBarButton.Close);
            }
        }

        /// <summary>
        /// Per-layout screen positions, plus the question mark spots and their colors.
        /// </summary>
        private class RandomMediaData
        {
            public Point Button1Location;
            public Point Button2Location;
            public Point Button3Location;
            public Point Button1AnimLocation;
            public Point Button2AnimLocation;
            public Point Button3AnimLocation;
            /// <summary>
            /// Holds five entries in each layout defined above. InitQuestionMark draws its index
            /// from Random of this list's Count.
            /// </summary>
            public List<QuestionMarkData> QuestionMarkLocations;

            /// <summary>
            /// One candidate spot for the question mark, with its normal text color and the
            /// highlight color used when it is pressed.
            /// </summary>
            public class QuestionMarkData
            {
                public Point Location;
                public Color Color;
                public Color Highlight;
            }
        }
    }
}
