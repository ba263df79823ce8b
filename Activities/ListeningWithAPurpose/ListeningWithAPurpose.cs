/*
 * Runs a step-by-step listening lesson: each [State] method is driven one step at a time through
 * StateManager.Interaction and hands off with GoToState, while press and audio event handlers feed
 * the player's choices back into the states. The player flips five content-type cards, learns the
 * audio player, hears a passage and answers a main-idea question, picks a question word and
 * important words in selectable text, answers a second question and watches 3D reward animations.
 * SetQuestionAnswerText shuffles each question's answers, and its _newOrder and per-text Vars are
 * shared by the check button, the letter and answer handlers and the audio highlight overrides.
 * GoToCorrectState and GoToIncorrectState pick the next state from the current one, so a first
 * miss leads to a retry state and a second miss to a forced correct answer. FinalCleanup unhooks
 * the remaining handlers at the start of the outro.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Engine;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Enum;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites.Extensions;
using UnityEngine;
using Color = QuaviTix.Color;
using AudioType = Imagine.Interface.Enum.AudioType;
using TextAlignment = QuaviTix.TextAlignment;

namespace Imagine.Activities.ListeningWithAPurpose
{
	[ProductFeature(Product.Comprehension)]
	[ActivityVisibility(ReleaseLevel.Complete)]
	public class ListeningWithAPurpose : Activity
	{
		#region States

		/// <summary>
		/// State ids used by the [State] attributes and by GoToState; GoToCorrectState and
		/// GoToIncorrectState switch on these values, so each id must stay distinct from all the
		/// others here.
		/// </summary>
		protected const int STATE_INTRO = 1;
		protected const int STATE_CLICK_TYPES = 2;
		protected const int STATE_PLAY_TYPE = 3;
		protected const int STATE_AUDIOPLAYER_INTRO = 4;
		protected const int STATE_TUTORIAL_PLAYPAUSE = 5;
		protected const int STATE_TUTORIAL_SLIDER = 6;
		protected const int STATE_TUTORIAL_CORRECT = 7;
		protected const int STATE_TUTORIAL_INCORRECT = 8;
		protected const int STATE_TUTORIAL_FORCECORRECT = 9;
		protected const int STATE_MAIN_IDEA_INTRO = 10;
		protected const int STATE_MAIN_IDEA_PASSAGE = 11;
		protected const int STATE_QUESTION_ONE = 12;
		protected const int STATE_Q1_INCORRECT = 13;
		protected const int STATE_Q1_CORRECT = 14;
		protected const int STATE_Q1_FORCECORRECT = 15;
		protected const int STATE_FIRST_REWARD = 16;
		protected const int STATE_QUESTION_WORD = 17;
		protected const int STATE_QWORD_INCORRECT = 18;
		protected const int STATE_QWORD_CORRECT = 19;
		protected const int STATE_QWORD_FORCECORRECT = 20;
		protected const int STATE_KEY_WORDS = 21;
		protected const int STATE_KEY_INCORRECT = 22;
		protected const int STATE_KEY_CORRECT = 23;
		protected const int STATE_QUESTION_TWO = 25;
		protected const int STATE_Q2_INCORRECT = 26;
		protected const int STATE_Q2_CORRECT = 27;
		protected const int STATE_Q2_FORCECORRECT = 28;
		protected const int STATE_SECOND_REWARD = 29;
		protected const int STATE_OUTRO = 30;
		#endregion
		#region sprite variables

		#region SpritePoints
		/// <summary>
		/// Top-left slots of the five type cards, in the same order as TYPE_BTN_NAMES: two on the
		/// top row, one centred in the middle, two on the bottom. The outro moves the cards back to
		/// these same points.
		/// </summary>
		private readonly Point[] TYPE_BTN_LOCS = {
			new Point(30, 15),
			new Point(530, 15),
			new Point(280, 188.6),
			new Point(30, 316.2),
			new Point(530, 316.2)
		};
		/// <summary>
		/// Each panel slides between an off-screen start point and its on-screen end point. x = 850
		/// lies right of the 800 by 600 layout that other positions in this file assume, and the
		/// ear panel (the audio player) enters from above at y = -125.
		/// </summary>
		private readonly Point BRAIN_START_LOC = new Point(850, -20);
		private readonly Point BRAIN_END_LOC = new Point(0, -20);
		private readonly Point EAR_START_LOC = new Point(164, -125);
		private readonly Point EAR_END_LOC = new Point(164, 0);
		private readonly Point PENCIL_START_LOC = new Point(850, 207);
		private readonly Point PENCIL_END_LOC = new Point(0, 207);
		private readonly Point MAINIDEA_END_LOC = new Point(251, 250);
		private readonly Point KEYWORDS_END_LOC = new Point(251, 400);
		private readonly Point MAINIDEA_START_LOC = new Point(850, 250);
		private readonly Point KEYWORDS_START_LOC = new Point(850, 400);
		/// <summary>
		/// World-space positions for the 3D reward object. SetUp3DElements places it at
		/// REWARD_START_LOC, and the reward states move it 4 units along x to REWARD_END_LOC and
		/// back, near the 3D camera placed at x = 1000.
		/// </summary>
		private readonly Vector3 REWARD_START_LOC = new Vector3(996, 0, 0);
		private readonly Vector3 REWARD_END_LOC = new Vector3(1000, 0, 0);
		#endregion
		//instructions
		private readonly Point SLIDER_ARROW_LOC = new Point(536, -38);
		/// <summary>
		/// Graphic names for the card fronts. Index 1 is the audio card that stays on screen and is
		/// reused by later states, and PlayTypeState's switch on _btnClicked follows this same
		/// order.
		/// </summary>
		private readonly string[] TYPE_BTN_NAMES = { "typeVideo", "typeAudio", "typeDiscussion", "typeTeacher", "typeStudent" };
		/// <summary>
		/// Blank card backs. These carry the Pressed handler, and a back's position in this list is
		/// the card index used everywhere else.
		/// </summary>
		private List<ISprite> _typeButtonsBack; //locat in states 2 - 5
		/// <summary>
		/// Created in the play/pause tutorial and shared by all later states; TimedOut also reads
		/// it.
		/// </summary>
		private IAudioPlayer _audioPlayer; //location in states 5 -
		/// <summary>
		/// Confirms the highlighted answer. It stays grayed and disabled until OnAnswerTextPressed
		/// enables it.
		/// </summary>
		private IGraphic _checkBtn; //location in state 5 - 
		private IGraphic _mainIdeaBtn;
		private IGraphic _keyWordsBtn;
		/// <summary>
		/// Selectable copy of the third question's text. It is built in QuestionWordState and used
		/// for both the question-word step and the key-word step.
		/// </summary>
		private ISelectableText _selText;
		/// <summary>
		/// Four answer texts indexed by on-screen slot; slot i shows data answer _newOrder[i].
		/// </summary>
		private List<IText> _answerTexts;
		/// <summary>
		/// The "A." to "D." labels; each one points at its answer text through
		/// Vars[KEY_ANSWERTEXT].
		/// </summary>
		private List<IText> _letterTexts;
		/// <summary>
		/// Card fronts, index-aligned with _typeButtonsBack. They start at zero height and are
		/// grown in by the flip.
		/// </summary>
		private List<ISprite> _typeButtonsFront;
		private ISprite _bg;
		private ISprite _splash;
		private IText _questionText;
		/// <summary>
		/// Loaded once in the constructor for DataSet. Questions[0] is the tutorial question,
		/// Questions[1] the main-idea question, and Questions[2] serves both the word steps and the
		/// second question.
		/// </summary>
		private readonly ListeningWithAPurposeDataCollection _data;
		/// <summary>
		/// Index of the last pressed card; TypeButton_Pressed sets it and PlayTypeState reads it.
		/// </summary>
		private int _btnClicked;
		/// <summary>
		/// Number of card presses handled. IntroState resets it, and PlayTypeState compares it
		/// against the card count.
		/// </summary>
		private int _numClicked;
		/// <summary>
		/// Wrong answers on the current question. The incorrect states increment it, and it is
		/// reset to 0 when a question opens.
		/// </summary>
		private int _numIncorrect;
		/// <summary>
		/// Answer text last chosen through OnAnswerTextPressed; CheckBtnOnPressed grades this one.
		/// </summary>
		private IText _clickedAnswer;
		/// <summary>
		/// Behaviour added to the dataset's 3D object in SetUp3DElements. It stays null for a
		/// DataSet other than 1 or 2.
		/// </summary>
		private RewardBehavior _rewardGameObject;
		#endregion

		#region Factories
		/// <summary>
		/// Injected factories, used later to build the selectable text and the audio player.
		/// </summary>
		private readonly ISelectableTextFactory _selTextFactory;
		private readonly IAudioPlayerFactory _audioPlayerFactory;
		#endregion

		#region audiovariables
		/// <summary>
		/// Instruction and effect clips are loaded by the state that first needs them. Clips loaded
		/// with ?? belong to states that can be entered more than once, and they keep their first
		/// instance.
		/// </summary>
		private IAudio _instruct1;
		private IAudio _instruct2;
		private IAudio _intro;
		private IAudio _rewardAnimationSfx;
		private IAudio _rewardAnimationShortSfx;
		private IAudio _panelLowerSfx;
		private IAudio _panelRemoveSfx;
		private IAudio _panelSwitchSfx;
		private IAudio _uiAssembleSfx;
		private IAudio _cardFlipSfx;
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
		private IGraphic _brain;
		private IGraphic _pencil;
		private IAudio _instruct13;
		private IAudio _instruct14;
		private IAudio _instruct15;
		private IAudio _instruct16;
		/// <summary>
		/// True only from the play/pause tutorial setup until the slider tutorial starts. While it
		/// is set, the start of "sample1" flashes the pause highlighter.
		/// </summary>
		private bool _flashPause;
		/// <summary>
		/// Set while PlayQuestionAndAnswerAudio reads the choices aloud, and cleared when the
		/// player presses an answer. AudioManager_AudioStopped clears answer highlights only while
		/// it is set, so a pressed answer keeps its highlight after its own clip ends.
		/// </summary>
		private bool _answerPlayback;
		/// <summary>
		/// Records that the player moved the slider in the slider tutorial. Together with playback,
		/// it decides when EnableQuestionAndAnswers runs.
		/// </summary>
		private bool _sliderdragged;
		private IAudio _correctSfx;
		private IAudio _instruct17;
		private IAudio _incorrectSfx;
		private IAudio _instruct18;
		private IText _mainIdeaText;
		private IText _keyWordsText;
		private IAudio _instruct20;
		private IAudio _instruct21;
		private IAudio _instruct22;
		private IAudio _instruct23;
		private IAudio _instruct24;
		private IAudio _instruct25;
		private IAudio _instruct26;
		private IAudio _instruct27;
		private IAudio _passageAudio;
		private IText _brainText1;
		private IText _brainText2;
		/// <summary>
		/// Wait handle for an instruction started in one step and awaited in the next, so the clip
		/// plays while that next step's panel animation runs.
		/// </summary>
		private AudioWaitEvent _instructWait;
		/// <summary>
		/// Shuffle result from SetQuestionAnswerText. _newOrder[slot] is the data answer index
		/// shown in that slot, and IndexOf(dataIndex) finds the slot again.
		/// </summary>
		private List<int> _newOrder;
		private IAudio _instruct28;
		private IAudio _questionAudio;
		private IAudio _ans1Audio;
		private IAudio _ans2Audio;
		private IAudio _ans3Audio;
		private IAudio _ans4Audio;
		/// <summary>
		/// Answer clips indexed by data answer index, where 0 is the correct answer. The
		/// constructor fills it with the still-null fields, and InitializeQuestionAnswerAudio
		/// writes each element when dataset 1 loads a question.
		/// </summary>
		private readonly IAudio[] ANSWER_AUDIOS;
		private IAudio _instruct29;
		private IAudio _instruct30;
		private IAudio _instruct31;
		private IAudio _instruct32;
		private IAudio _instruct33;
		private IAudio _instruct34;
		private IAudio _instruct36;
		private IAudio _instruct35;
		private IAudio _instruct37;
		private IAudio _instruct38;
		private IAudio _instruct39;
		private IAudio _instruct40;
		private IAudio _instruct41;
		private IAudio _instruct42;
		private IAudio _instruct43;
		private IAudio _instruct44;
		private IAudio _instruct45;
		private IAudio _instruct46;
		private IAudio _instruct47;
		private IAudio _instruct48;
		private IAudio _letsgo;

		#endregion
		#region Colors
		/// <summary>
		/// HIGHLIGHT_COLOR marks a chosen answer or prompt, QWORD_COLOR the question word,
		/// KWORD_COLOR important words, and WRONG_COLOR any wrong word pick in the selectable text.
		/// </summary>
		private readonly Color HIGHLIGHT_COLOR = Colors.DarkOrange;
		private readonly Color QWORD_COLOR = Colors.Green;
		private readonly Color KWORD_COLOR = Colors.Blue;
		private readonly Color WRONG_COLOR = Colors.Gray;
		#endregion

		#region layers
		/// <summary>
		/// Draw order from back to front. The main-idea and key-word buttons use Z_OVERTEXT so they
		/// sit above the question texts.
		/// </summary>
		private const int Z_BG = 1;
		private const int Z_UNDER_ELEMENTS = 2;
		private const int Z_ELEMENTS = 3;
		private const int Z_TEXT = 4;
		private const int Z_OVERTEXT = 5;
		#endregion

		/// <summary>
		/// Duration of each half of a card flip. The paired MoveTo calls in PlayTypeState pass 250
		/// directly, so each move and its resize finish together.
		/// </summary>
		private const int FLIP_TIME = 250;

		#region Activity constants
		/// <summary>
		/// Scale of the type cards. A card's full flipped height is NaturalHeight * BTN_RESIZE; for
		/// example, 557 * 0.4 = 222.8 for a natural height of 557.
		/// </summary>
		private const double BTN_RESIZE = 0.4;
		private const int TYPE_BTN_WIDTH = 600;
		private const int TYPE_BTN_HEIGHT = 557;
		private const int TYPE_BTN_MARGIN = 15;
		private const int NAVBAR_HEIGHT = 46;
		private const int AUDIOPLAYER_BTN_INDEX = 1;
		#endregion

		/// <summary>
		/// Stores the factories and loads the dataset's question data right away, so _data is ready
		/// before the first state runs.
		/// </summary>
		public ListeningWithAPurpose(ActivityDependencies dependencies, ISelectableTextFactory selTextFactory, IAudioPlayerFactory audioPlayerFactory) : base(dependencies)
		{
			_selTextFactory = selTextFactory;
			_audioPlayerFactory = audioPlayerFactory;

			_data = new ListeningWithAPurposeDataProvider(DynamicDataProvider, LoggingManager).GetDatasetData(DataSet);
			// The four answer fields are still null at this point. The array holds real clips only
			// after InitializeQuestionAnswerAudio replaces its elements.
			ANSWER_AUDIOS = new[] {_ans1Audio, _ans2Audio, _ans3Audio, _ans4Audio};
		}

		/// <summary>
		/// Only dataset 1 has spoken question and answer clips. Every question/answer audio call in
		/// this class is guarded by this property.
		/// </summary>
		private bool PlayQuestionAnswerAudio
		{
			get
			{
				return DataSet == 1;
			}
		}

		#region Keys
		/// <summary>
		/// Keys into each IText's Vars: whether the answer is correct, which answer clip to play,
		/// and, for a letter label, the answer text it forwards to.
		/// </summary>
		private const string KEY_ANSCORRECT = "ANS_CORRECT";
		private const string KEY_AUDIOINDEX = "AUDIO_INDEX";
		private const string KEY_ANSWERTEXT = "ANSWER_TEXT";
		#endregion

		#region Test accessors
		/// <summary>
		/// Protected read-only views of internal state for test subclasses; they add no behaviour.
		/// </summary>
		protected ListeningWithAPurposeDataCollection Test_data
		{
			get { return _data; }
		}

		protected List<ISprite> Test_typeButtonsBack
		{
			get { return _typeButtonsBack; }
		}

		protected List<ISprite> Test_typeButtonsFront
		{
			get { return _typeButtonsFront; }
		}

		protected List<IText> Test_answerTexts
		{
			get { return _answerTexts; }
		}

		protected IAudioPlayer Test_audioPlayer
		{
			get { return _audioPlayer; }
		}

		protected ISprite Test_mainIdeaSprite
		{
			get { return _mainIdeaBtn; }
		}

		protected ISelectableText Test_selText
		{
			get { return _selText; }
		}

		/// <summary>
		/// Looks up the slot chosen by the latest shuffle, so it is only meaningful after
		/// SetQuestionAnswerText has run.
		/// </summary>
		protected ISprite Test_correctAnswer
		{
			get { return _answerTexts[CorrectAnswerIndex]; }
		}

		/// <summary>
		/// Every answer text except the current correct one; it evaluates Test_correctAnswer for
		/// each element.
		/// </summary>
		protected List<IText> Test_incorrectAnswers
		{
			get { return _answerTexts.Where(a => a != Test_correctAnswer).ToList(); }
		}

		protected IText Test_questionText
		{
			get { return _questionText; }
		}

		protected IGraphic Test_checkBtn
		{
			get { return _checkBtn; }
		}

		protected IGraphic Test_mainIdeaBtn
		{
			get { return _mainIdeaBtn; }
		}

		protected IGraphic Test_keyWordsBtn
		{
			get { return _keyWordsBtn; }
		}
		#endregion

		/// <summary>
		/// Activity Introduction. Shows the splash screen and the background, then lays out the content type cards.
		/// </summary>
		[State(STATE_INTRO)]
		public void IntroState()
		{
			// Case 0 only loads assets and case 1 lays them out, so every sprite exists before any
			// of its properties are set.
			switch (StateManager.Interaction)
			{
				case 0:
					// Loads the dataset's 3D scene before SetUp3DElements looks up its objects in
					// the next step.
					Initialize3DElements();
					_numClicked = 0;
					_bg = InitializeGraphic("background");
					_splash = InitializeGraphic("splashscreen");
					_intro = InitializeAudio("intro");
					_instruct1 = InitializeAudio("instruct1");
					_instruct2 = InitializeAudio("instruct2");
					_instruct3 = InitializeAudio("instruct3");
					_instruct4 = InitializeAudio("instruct4");
					_instruct5 = InitializeAudio("instruct5");
					_instruct6 = InitializeAudio("instruct6");
					_instruct7 = InitializeAudio("instruct7");
					_rewardAnimationSfx = InitializeAudio("rewardAnimation", AudioType.Sfx);
					_rewardAnimationShortSfx = InitializeAudio("rewardAnimationShort", AudioType.Sfx);
					_panelLowerSfx = InitializeAudio("panelLower", AudioType.Sfx);
					_panelRemoveSfx = InitializeAudio("panelRemove", AudioType.Sfx);
					_panelSwitchSfx = InitializeAudio("panelSwitch", AudioType.Sfx);
					_uiAssembleSfx = InitializeAudio("uiAssemble", AudioType.Sfx);
					_cardFlipSfx = InitializeAudio("cardFlip", AudioType.Sfx);
					break;

				case 1:
					SetUp3DElements();
					// The splash is shown while the background stays hidden and the intro clip
					// plays; the next step swaps them.
					_splash.ZIndex = Z_BG;
					_splash.Location = Point.Origin;
					_splash.Visible = true;

					_bg.ZIndex = Z_BG;
					_bg.Location = Point.Origin;
					_bg.Visible = false;
					WaitForAudio(_intro);
					break;

				case 2:
					_bg.Visible = true;
					// The splash is disposed rather than hidden, since no later step uses it.
					_splash.Dispose();
					break;

				case 3:
					_typeButtonsBack = new List<ISprite>();
					_typeButtonsFront = new List<ISprite>();
					// Builds the five backs and fronts in the same order, so index i names the
					// same card in both lists.
					for (int i = 0; i < 5; i++)
					{
						_typeButtonsBack.Add(InitializeGraphic("typeBlank"));
						_typeButtonsFront.Add(InitializeGraphic(TYPE_BTN_NAMES[i]));
					}
					break;

				case 4:
					// Each back sits in its slot and takes presses. Each front is placed half its
					// scaled height lower and then set to height 0, so it is collapsed along the
					// card's middle line, ready to grow in both directions during the flip.
					int index = 0;
					foreach (ISprite blank in _typeButtonsBack)
					{
						blank.Visible = true;
						blank.Resize(BTN_RESIZE);
						blank.Location = TYPE_BTN_LOCS[index];
						blank.ZIndex = Z_ELEMENTS;
						blank.Pressed += TypeButton_Pressed;
						blank.Enable();

						ISprite front = _typeButtonsFront[index];
						front.Visible = true;
						front.Resize(BTN_RESIZE);
						front.Location = TYPE_BTN_LOCS[index] + new Point(0, front.Height / 2);
						// The audio card (index 1) gets a higher layer than the others, so it
						// draws above them when it is moved and enlarged later.
						front.ZIndex = index == 1 ? Z_TEXT : Z_ELEMENTS;
						front.Height = 0;

						index++;
					}
					break;

				case 5:
					WaitForAudio(_instruct1);
					break;

				case 6:
					// Hands over to the card-clicking state after the first instruction.
					StateManager.GoToState(STATE_CLICK_TYPES);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Once the button is pressed, the front of the button is replaced with an image describing the content video/audio/discussion/etc
		/// </summary>
		[State(STATE_CLICK_TYPES)]
		public void ClickTypesState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Plays the clicking instruction first; input opens only in the next step.
					WaitForInstruction(_instruct2);
					break;

				case 1:
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// When a button is pressed, it flips back to reveal the back of the button, which names what type of content it is
		/// </summary>
		[State(STATE_PLAY_TYPE)]
		public void PlayTypeState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Blocks further presses and cuts any instruction, so only one card flips at a
					// time.
					DisableUserInput(true);
					AudioManager.InterruptAllAudio();
					ISprite back = _typeButtonsBack[_btnClicked];
					// First half of the flip: the back shrinks to zero height while moving down by
					// half its scaled natural height, which keeps its centre in place. For
					// example, a 222.8-high card moves down 111.4.
					StateManager.WaitFor(back.ResizeTo(back.Width, 0, FLIP_TIME, EaseType.None, 0, true));
					StateManager.WaitFor(back.MoveTo(back.Location + new Point(0, back.NaturalHeight * BTN_RESIZE / 2), 250));
					AudioManager.PlaySfx(_cardFlipSfx, volume: 0.5F);
					break;

				case 1:
					ISprite front = _typeButtonsFront[_btnClicked];
					// Second half of the flip: the front grows to its full scaled height while
					// moving up by the same half-height, ending where the back started.
					StateManager.WaitFor(front.ResizeTo(front.Width, front.NaturalHeight * BTN_RESIZE, FLIP_TIME, EaseType.None, 0, true));
					StateManager.WaitFor(front.MoveTo(front.Location - new Point(0, front.NaturalHeight * BTN_RESIZE / 2), 250));
					break;

				case 2:
					// Picks the explanation for the pressed card by its index, in TYPE_BTN_NAMES
					// order.
					IAudio instruct = null;
					switch (_btnClicked)
					{
						case 0: instruct = _instruct3; break; //video
						case 1: instruct = _instruct4; break; //audio
						case 2: instruct = _instruct5; break; //discussion
						case 3: instruct = _instruct6; break; //teacher
						case 4: instruct = _instruct7; break; //student
					}
					WaitForAudio(instruct);
					break;

				case 3:
					// Counts this press. Once the count reaches the number of cards the lesson
					// moves on; otherwise input reopens for the next card.
					if (++_numClicked >= _typeButtonsFront.Count)
						StateManager.GoToState(STATE_AUDIOPLAYER_INTRO);
					else
						EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		private void TypeButton_Pressed(object sender, PressEventArgs e)
		{
			// Finds the card from the pressed back's position in _typeButtonsBack, then starts the
			// flip state for it.
			IGraphic clicked = sender as IGraphic;
			_btnClicked = _typeButtonsBack.IndexOf(clicked);
			StateManager.GoToState(STATE_PLAY_TYPE);
		}

		/// <summary>
		/// Moves the audio card aside and swipes the other cards off the screen
		/// </summary>
		[State(STATE_AUDIOPLAYER_INTRO)]
		public void AudioPlayerState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					// Loads this section's instructions while input is blocked.
					_instruct8 = InitializeAudio("instruct8");
					_instruct9 = InitializeAudio("instruct9");
					_instruct10 = InitializeAudio("instruct10");
					_instruct11 = InitializeAudio("instruct11");
					_instruct12 = InitializeAudio("instruct12");
					break;

				case 1:
					// Resets the audio card's registration point to the origin and returns the
					// card to its slot, so the move and resize that follow start from that point.
					_typeButtonsFront[1].RegPoint = Point.Origin;
					_typeButtonsFront[1].Location = TYPE_BTN_LOCS[1];
					WaitForAudio(_instruct8, _instruct9, _instruct10);
					break;

				case 2:
					for (int i = 0; i < _typeButtonsFront.Count; i++)
					{
						ISprite front = _typeButtonsFront[i];
						// The audio card slides right and scales to 0.8, which puts its right edge
						// 30 px inside an 800-wide layout; for a natural width of 600 it moves to
						// x = 800 - 480 - 30 = 290. The other cards slide left until they are 50
						// px past the left edge.
						if (i == 1)
						{
							double resizeTo = 0.8;
							StateManager.WaitFor(front.MoveTo(new Point(800 - front.NaturalWidth * resizeTo - 30, front.Y), 2000, EaseType.QuadOut));
							StateManager.WaitFor(front.ResizeTo(resizeTo, 2000, EaseType.QuadInOut, 0, true));
						}
						else
							StateManager.WaitFor(front.MoveTo(new Point(-front.Width - 50, front.Y), 2000));
					}
					AudioManager.PlaySfx(_panelRemoveSfx, volume: 0.5F);
					WaitForAudio(_instruct11, _instruct12);
					break;

				case 3:
					StateManager.GoToState(STATE_TUTORIAL_PLAYPAUSE);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Runs the tutorial for the audio player.
		/// </summary>
		[State(STATE_TUTORIAL_PLAYPAUSE)]
		public void TutorialPlayPauseState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					ISprite back = _typeButtonsFront[1];
					// Slides the audio card off to the right, to x = 850, before the player panels
					// appear.
					StateManager.WaitFor(back.MoveTo(new Point(850, back.Y), 500));

					AudioManager.PlaySfx(_panelRemoveSfx, volume: 0.5F);

					break;

				case 1:
					// The card backs are no longer needed. Their handlers are removed before
					// disposal, so no press can reach TypeButton_Pressed.
					foreach (var button in _typeButtonsBack)
					{
						button.Pressed -= TypeButton_Pressed;
						button.Dispose();
					}

					_brain = InitializeGraphic("brain");
					_pencil = InitializeGraphic("pencil");
					// Builds the player for the "sample1" clip from the media set, naming the
					// sprites it uses. The step waits for its download, so the next step can lay
					// it out.
					_audioPlayer = _audioPlayerFactory.CreateWithMediaset(MediaSet,
						"sample1",
						containerSpriteName: "Player_backdrop",
						sliderName: "Player_slider",
						sliderBackdropName: "Player_sliderBackdrop",
						playPauseButtonName: "Player_play",
						playPauseHighlightButtonName: "Player_pause"
						);

					StateManager.WaitFor(_audioPlayer.Download());

					_checkBtn = InitializeGraphic("checkbtn");
					_instruct13 = InitializeAudio("instruct13");
					break;

				case 2:
					// Centres the check button on x = 400 and puts its bottom 5 px above y = 600;
					// for example, a 120 by 50 button goes to (340, 545).
					_checkBtn.Location = new Point(400 - _checkBtn.Width / 2, 600 - _checkBtn.Height - 5);
					_checkBtn.ZIndex = Z_ELEMENTS;
					_checkBtn.Visible = true;
					// Starts grayed and disabled; only an answer press enables it.
					_checkBtn.Gray();
					_checkBtn.Disable();
					// The press-began and press-ended handlers keep the button highlighted for as
					// long as it is held.
					_checkBtn.Pressed += CheckBtnOnPressed;
					_checkBtn.PressBegan += OnHighlightablePressBegan;
					_checkBtn.PressEnded += OnHighlightablePressEnded;

					_brain.ZIndex = Z_ELEMENTS;
					_brain.Location = BRAIN_START_LOC;
					_brain.Visible = true;

					_pencil.ZIndex = Z_UNDER_ELEMENTS;
					_pencil.Location = PENCIL_START_LOC;
					_pencil.Visible = true;

					// Layout runs first. Then the container is parked above the screen at
					// EAR_START_LOC, and its slider, play button and slider backdrop get their
					// offsets.
					_audioPlayer.Layout();
					_audioPlayer.ContainerSprite.ZIndex = Z_ELEMENTS;
					_audioPlayer.ContainerSprite.Location = EAR_START_LOC;
					_audioPlayer.SliderYOffset = -18;
					_audioPlayer.PlayButtonLocation = new Point(71, 21);
					_audioPlayer.SliderBackdropLocation = new Point(157, 50);

					//setup the slider highlight object
					_audioPlayer.ContainerSprite.HighlightSprite = InitializeGraphic("sliderArrow");

					//when we start listening, we flash the pause button, when it ends we flash the slider
					_flashPause = true;

					break;

				case 3:
					// Places the slider arrow highlight now that the container exists. The ear,
					// brain and pencil panels then drop in one step at a time, each with its own
					// sound.
					_audioPlayer.ContainerSprite.HighlightSprite.Location = SLIDER_ARROW_LOC;
					AudioManager.PlaySfx(_panelLowerSfx, volume: 0.5F);
					StateManager.WaitFor(_audioPlayer.ContainerSprite.MoveTo(EAR_END_LOC, 500));
					break;

				case 4:
					AudioManager.PlaySfx(_panelLowerSfx, volume: 0.5F);
					StateManager.WaitFor(_brain.MoveTo(BRAIN_END_LOC, 500));
					break;

				case 5:
					AudioManager.PlaySfx(_panelLowerSfx, volume: 0.5F);
					StateManager.WaitFor(_pencil.MoveTo(PENCIL_END_LOC, 750));
					break;


				case 6:
					// Asks the player to press play. When sample1 stops while this state is still
					// active, AudioManager_AudioStopped moves on to the slider tutorial.
					WaitForInstruction(_instruct13);
					break;

				case 7:
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Grades the answer chosen through OnAnswerTextPressed. The button is grayed and disabled
		/// first, so one press grades one choice.
		/// </summary>
		private void CheckBtnOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			_checkBtn.Gray();
			_checkBtn.Disable();
			// A wrong answer is disabled and dimmed so it cannot be chosen again.
			// GoToIncorrectState then picks the retry state or the forced-correct state based on
			// the current state.
			if ((bool)_clickedAnswer.Vars[KEY_ANSCORRECT])
			{
				HighlightCorrectAnswer();
				GoToCorrectState();
			}
			else
			{
				_clickedAnswer.Disable();
				_clickedAnswer.Opacity = 0.25;
				GoToIncorrectState();
			}
		}

		/// <summary>
		/// Introduces slider mechanic and what pausing at the end of the important sentence to answer a question is
		/// </summary>
		[State(STATE_TUTORIAL_SLIDER)]
		public void TutorialSliderState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Stops the pause flashing and clears the drag flag. It then builds the
					// tutorial question from Questions[0], with four answer texts and four letter
					// labels parented to the pencil panel.
					DisableUserInput(true);
					_flashPause = false;
					_sliderdragged = false;
					_instruct14 = InitializeAudio("instruct14");
					_instruct15 = InitializeAudio("instruct15");
					_instruct16 = InitializeAudio("instruct16");
					if (PlayQuestionAnswerAudio) { InitializeQuestionAnswerAudio(0); }
					_answerTexts = new List<IText>();
					_letterTexts = new List<IText>();
					_questionText = InitializeText(_data.Questions[0].Question, parent: _pencil);
					for (var i = 0; i < 4; i++)
					{
						var answerTextObject = InitializeText("", parent: _pencil);
						answerTextObject.SetHighlightColor(HIGHLIGHT_COLOR);
						_answerTexts.Add(answerTextObject);

						// (char)(65 + i) gives the characters A to D, so the labels read "A." to
						// "D.".
						var letterTextObject = InitializeText(string.Format("{0}.", (char)(65 + i)), parent: _pencil);
						letterTextObject.SetHighlightColor(HIGHLIGHT_COLOR);
						_letterTexts.Add(letterTextObject);
					}
					// Shuffles the answers into the new texts; _newOrder and the correctness flags
					// come from this call.
					SetQuestionAnswerText(0);
					break;

				case 1:
					foreach (var letter in _letterTexts)
					{
						letter.Enable(); // letter pressing enables the corresponding answer, so it needs to be enabled on local activation
					}
					// Places the texts and wires their press handlers, then greys them all out
					// until the slider has been used.
					PlaceQuestionsAndAnswers();
					DisableQuestionAndAnswers();
					// The play button stays disabled until AudioPlayerOnSliderMoved enables it, so
					// the player must drag the slider before listening again.
					_audioPlayer.SliderMovedByUser += AudioPlayerOnSliderMoved;
					_audioPlayer.AudioPlayerStarted += AudioPlayerOnAudioPlayerStarted;
					WaitForAudio(_instruct14, _instruct15);
					_audioPlayer.DisablePlayButton();
					break;

				case 2:
					EnableUserInput(15000);
					// For dataset 1, the question and the shuffled answers are read aloud in
					// on-screen order.
					if (PlayQuestionAnswerAudio) { PlayQuestionAndAnswerAudio(_newOrder); }
					break;

				case 3:
					// Resets the miss count for the tutorial question and registers instruct16 as
					// the last instruction.
					_numIncorrect = 0;
					EnableUserInput(5000);
					AudioManager.SetLastInstruction(_instruct16);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}


		/// <summary>
		/// Runs once per tutorial: it records the drag, unlocks play and unsubscribes itself. If
		/// audio is already playing, the answers open at once; otherwise
		/// AudioPlayerOnAudioPlayerStarted opens them when play begins.
		/// </summary>
		private void AudioPlayerOnSliderMoved(object sender, PressEventArgs pressEventArgs)
		{
			_sliderdragged = true;
			_audioPlayer.EnablePlayButton();
			_audioPlayer.SliderMovedByUser -= AudioPlayerOnSliderMoved;
			if (_audioPlayer.IsPlaying) //only remove listener because its ok for tutorial to end before audio player reaches end and goes to next state
			{
				EnableQuestionAndAnswers();
				_audioPlayer.AudioPlayerStarted -= AudioPlayerOnAudioPlayerStarted;
			}
		}

		/// <summary>
		/// Ignores any play that starts before a drag. After a drag, it opens the answers and
		/// unsubscribes itself, so this happens only once.
		/// </summary>
		private void AudioPlayerOnAudioPlayerStarted(object sender, AudioPlayerEventArgs audioPlayerEventArgs)
		{
			if (_sliderdragged)
			{
				EnableQuestionAndAnswers();
				_audioPlayer.AudioPlayerStarted -= AudioPlayerOnAudioPlayerStarted;
			}
		}

		/// <summary>
		/// Shared by the answer texts and, through OnLetterTextPressed, by their letters. It ends
		/// read-aloud mode, clears every answer highlight, highlights only the chosen answer, and
		/// then enables the check button.
		/// </summary>
		private void OnAnswerTextPressed(object sender, PressEventArgs pressEventArgs)
		{
			_answerPlayback = false;
			foreach (var answerText in _answerTexts)
			{
				answerText.Unhighlight();
			}
			_clickedAnswer = sender as IText;
			// A sender that is not an IText is ignored, which leaves the check button as it was.
			if (_clickedAnswer == null)
				return;
			_clickedAnswer.Highlight();

			_checkBtn.Enable();
			_checkBtn.Ungray();
			// Plays the clip for the data answer stored in Vars[KEY_AUDIOINDEX]; for example, a
			// slot showing data answer 2 plays ANSWER_AUDIOS[2].
			if (PlayQuestionAnswerAudio) { AudioManager.Play(ANSWER_AUDIOS[(int)_clickedAnswer.Vars[KEY_AUDIOINDEX]]); }

		}

		/// <summary>
		/// Forwards a letter press to its answer text, so letters and answers act the same. Letters
		/// of disabled answers, such as a dimmed wrong pick, do nothing.
		/// </summary>
		private void OnLetterTextPressed(object sender, PressEventArgs pressEventArgs)
		{
			var clickedLetter = sender as IText;
			if (clickedLetter == null)
				return;
			var associatedAnswer = clickedLetter.Vars[KEY_ANSWERTEXT] as IText;
			if ((associatedAnswer == null) || !associatedAnswer.IsEnabled) // not clickable if associated answer object is disabled
				return;
			OnAnswerTextPressed(associatedAnswer, pressEventArgs);
		}

		/// <summary>
		/// Highlights any IHighlightable while it is pressed, and OnHighlightablePressEnded removes
		/// the highlight. Senders that are not IHighlightable are ignored.
		/// </summary>
		private void OnHighlightablePressBegan(object sender, PressEventArgs e)
		{
			IHighlightable highlightable = sender as IHighlightable;
			if (highlightable == null)
				return;
			highlightable.Highlight();
		}

		private void OnHighlightablePressEnded(object sender, PressEventArgs e)
		{
			IHighlightable highlightable = sender as IHighlightable;
			if (highlightable == null)
				return;
			highlightable.Unhighlight();
		}

		/// <summary>
		/// Player is expected to get a correct answer.  Player will be told they got a correct answer and the location of
		/// this answer is sent.  We then move to the main idea activity
		/// </summary>
		[State(STATE_TUTORIAL_CORRECT)]
		public void TutorialCorrectState()
		{
			var state = StateManager.Interaction;
			switch (state)
			{
				case 0:
					DisableUserInput(true);
					// ?? reuses the clip if an earlier state already loaded it.
					_correctSfx = _correctSfx ?? InitializeAudio("correctSfx", AudioType.Sfx);
					break;
				case 1:
					// Cuts any running narration or answer audio before the success sound; a short
					// pause then leads into the main-idea section.
					AudioManager.InterruptAllAudio();
					StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, volume: 0.5F));

					break;

				case 2:
					StateManager.WaitFor(Delay(500));

					break;

				case 3:
					StateManager.GoToState(STATE_MAIN_IDEA_INTRO);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Player is expected to get an incorrect answer.  Play an an audio file that tells the user that they got 
		/// an incorrect answer. Then move back to the tutorial state.
		/// </summary>
		[State(STATE_TUTORIAL_INCORRECT)]
		public void TutorialIncorrectState()
		{
			var state = StateManager.Interaction;
			switch (state)
			{
				case 0:
					// Counts the miss and loads the retry clips only on the first visit.
					_numIncorrect++;
					_instruct17 = _instruct17 ?? InitializeAudio("instruct17");
					_incorrectSfx = _incorrectSfx ?? InitializeAudio("incorrectSfx", AudioType.Sfx);
					break;

				case 1:
					AudioManager.InterruptAllAudio();
					StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, volume: 0.5F));
					StateManager.WaitFor(Delay(1000));
					break;

				case 2:
					// This state does not call DisableUserInput, so the player can choose again. A
					// second wrong choice made while in this state leads GoToIncorrectState to the
					// forced-correct state.
					AudioManager.Play(_instruct17);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// One answer has to be correct so if the player answers incorrectly, correct them with the right answer
		/// </summary>
		[State(STATE_TUTORIAL_FORCECORRECT)]
		public void TutorialForceCorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					_instruct18 = InitializeAudio("instruct18");
					break;

				case 1:
					AudioManager.InterruptAllAudio();
					// _incorrectSfx was loaded by TutorialIncorrectState, the only state that
					// leads here.
					StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, volume: 0.5F));
					StateManager.WaitFor(Delay(1000));
					break;

				case 2:

					// Dims all answers and highlights the correct one, narrates it, and then
					// continues to the same main-idea section that the correct path reaches.
					HighlightCorrectAnswer();
					WaitForAudio(_instruct18);
					break;


				case 3:
					StateManager.WaitFor(Delay(500));
					break;


				case 4:
					StateManager.GoToState(STATE_MAIN_IDEA_INTRO);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// instructions about Main Idea, Key Words.  
		/// If the user clicks the Main Idea button, it moves them to an audioplayer where they will listen to the passage related to 
		/// the upcoming questions and explain the reading passage.  If they click the Key Word button, it will tell them
		/// that they cannot.
		/// </summary>
		[State(STATE_MAIN_IDEA_INTRO)]
		public void MainIdeaIntroState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Locks the audio player and hides the question. The two clue buttons are
					// built from the same "clueButton" graphic, each with its own label text as a
					// child.
					_audioPlayer.Disable();
					_questionText.Visible = false;
					_checkBtn.Visible = false;
					_mainIdeaBtn = InitializeGraphic("clueButton");
					_keyWordsBtn = InitializeGraphic("clueButton");
					_mainIdeaText = InitializeText("Main Idea", 32, _mainIdeaBtn);
					_keyWordsText = InitializeText("Important Words", 32, _keyWordsBtn);

					_instruct20 = InitializeAudio("instruct20");
					_instruct21 = InitializeAudio("instruct21");
					_instruct22 = InitializeAudio("instruct22");
					_instruct23 = InitializeAudio("instruct23");
					break;

				case 1:
					_mainIdeaBtn.ZIndex = Z_OVERTEXT;
					_mainIdeaBtn.Location = MAINIDEA_START_LOC;
					_keyWordsBtn.ZIndex = Z_OVERTEXT;
					_keyWordsBtn.Location = KEYWORDS_START_LOC;
					// Centres each label on its button, then nudges it 3 px down.
					_mainIdeaText.CenterOnParent();
                    _keyWordsText.CenterOnParent();
                    _mainIdeaText.Y += 3;
                    _keyWordsText.Y += 3;
					_mainIdeaText.SetHighlightColor(HIGHLIGHT_COLOR);
					_keyWordsText.SetHighlightColor(HIGHLIGHT_COLOR);

					// Handlers are attached now, but input stays closed until the last step.
					_mainIdeaBtn.Pressed += MainIdeaBtnOnPressed;
					_mainIdeaBtn.PressBegan += OnHighlightablePressBegan;
					_mainIdeaBtn.PressEnded += OnHighlightablePressEnded;

					_keyWordsBtn.Pressed += KeyWordsBtnOnPressed;
					_keyWordsBtn.PressBegan += OnHighlightablePressBegan;
					_keyWordsBtn.PressEnded += OnHighlightablePressEnded;
					_mainIdeaBtn.Enable();
					_keyWordsBtn.Enable();
					break;

				case 2:
					AudioManager.PlaySfx(_panelRemoveSfx, volume: 0.5F);
					StateManager.WaitFor(_pencil.MoveTo(PENCIL_START_LOC, 750));
					break;

				case 3:
					// Clears any highlight left from the tutorial and hides the old answers while
					// the pencil panel is off screen.
					foreach (var answerButton in _answerTexts)
					{
						answerButton.Unhighlight();
						answerButton.Visible = false;
					}
					AudioManager.PlaySfx(_panelLowerSfx, volume: 0.5F);
					StateManager.WaitFor(_mainIdeaBtn.MoveTo(MAINIDEA_END_LOC, 1000));
					StateManager.WaitFor(_keyWordsBtn.MoveTo(KEYWORDS_END_LOC, 1000));
					// instruct21 to instruct23 also drive the label highlights through
					// AudioManager_AudioStarted and AudioManager_AudioStopped.
					WaitForAudio(_instruct20, _instruct21, _instruct22);
					break;

				case 4:
					WaitForInstruction(_instruct23);
					break;

				case 5:
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Reacts only during the main-idea intro. There it disables the button, dims its label and
		/// replays instruct23.
		/// </summary>
		private void KeyWordsBtnOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			if (StateManager.State != STATE_MAIN_IDEA_INTRO)
				return; // wasn't pressed at a valid time

			_keyWordsBtn.Disable();
			_keyWordsText.Opacity = 0.25;
			AudioManager.Play(_instruct23);
		}

		private void MainIdeaBtnOnPressed(object pes, PressEventArgs pressEventArgs)
		{
			// Blocks input and starts the passage state.
			DisableUserInput(true);
			StateManager.GoToState(STATE_MAIN_IDEA_PASSAGE);
		}

		/// <summary>
		/// Introduces passage audio and questions for user to understand main idea, key words and question word of passage.
		/// Main idea will have 4 options to choose from and will need to go an audio playerof the passage
		/// </summary>
		[State(STATE_MAIN_IDEA_PASSAGE)]
		public void MainIdeaPassageState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_checkBtn.Visible = true;
					// The brain panel gets two prompt texts, which instruct25 and instruct26
					// highlight while they play.
					_brainText1 = InitializeText("What is the topic?", 18, _brain);
					_brainText2 = InitializeText("What is being said <i><b>most</b></i> about the topic?", 18, _brain);
					_instruct24 = InitializeAudio("instruct24");
					_instruct25 = InitializeAudio("instruct25");
					_instruct26 = InitializeAudio("instruct26");
					_instruct27 = InitializeAudio("instruct27");
					_passageAudio = InitializeAudio("sample2");
                    AudioManager.PlaySfx(_panelRemoveSfx, volume: 0.5F);
					// The key-words button leaves first; the main-idea button follows in step 6.
					StateManager.WaitFor(_keyWordsBtn.MoveTo(KEYWORDS_START_LOC, 1000));
					break;

				case 1:
					_brainText1.Width = 200;
					_brainText2.Width = 200;
					_brainText1.TextAlignment = TextAlignment.Center;
					_brainText2.TextAlignment = TextAlignment.Center;
					_brainText1.Location = new Point(160, 160);
					_brainText2.Location = new Point(450, 150);
					_brainText1.ZIndex = Z_TEXT;
					_brainText2.ZIndex = Z_TEXT;
					_brainText1.SetHighlightColor(HIGHLIGHT_COLOR);
					_brainText2.SetHighlightColor(HIGHLIGHT_COLOR);

					// Loads the passage into the player and listens for its stop event, which
					// leads to question one only when the passage plays to its end.
					_audioPlayer.SetAudio(_passageAudio);
					_audioPlayer.AudioPlayerStopped += AudioPlayerOnAudioStopped;
					// Fills the existing question and answer texts with Questions[1] and a new
					// shuffle, greys them out, then re-places them for the new text heights.
					_questionText.SetText(_data.Questions[1].Question);
					SetQuestionAnswerText(1);
					DisableQuestionAndAnswers();
					PlaceQuestionsAndAnswers();
					break;

				case 2:
					WaitForAudio(_instruct24, _instruct25);
					break;


				case 3:
					StateManager.WaitFor(Delay(500));
					break;

				case 4:
					WaitForAudio(_instruct26);
					break;

				case 5:
					StateManager.WaitFor(Delay(500));
					break;

				case 6:
					_audioPlayer.Enable();
					AudioManager.PlaySfx(_panelRemoveSfx, volume: 0.5F);
					StateManager.WaitFor(_mainIdeaBtn.MoveTo(MAINIDEA_START_LOC, 1000));
					_questionText.Visible = true;
					foreach (var button in _answerTexts)
					{
						button.Visible = true;
					}
					// PlayInstruction starts instruct27 without holding this step; the next step
					// waits on it alongside the pencil animation.
					_instructWait = AudioManager.PlayInstruction(_instruct27);
					break;

				case 7:
					AudioManager.PlaySfx(_panelLowerSfx, volume: 0.5F);
					StateManager.WaitFor(_pencil.MoveTo(PENCIL_END_LOC, 750));
					StateManager.WaitFor(_instructWait);
					break;

				case 8:
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Stops before the end are ignored, so the player must hear the whole passage. The state
		/// check keeps any later full play from jumping back to question one.
		/// </summary>
		private void AudioPlayerOnAudioStopped(object sender, AudioPlayerEventArgs e)
		{
			if (!e.EndReached)
				return;
			if (StateManager.State == STATE_MAIN_IDEA_PASSAGE)
			{
				StateManager.GoToState(STATE_QUESTION_ONE);
			}
		}

		/// <summary>
		/// Once the passage has been heard, the main idea question and its answers become available
		/// </summary>
		[State(STATE_QUESTION_ONE)]
		public void QuestionOneState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					_instruct28 = InitializeAudio("instruct28");
					if (PlayQuestionAnswerAudio)
					{
						// Swaps dataset 1's clips for the main-idea question's set ("question2",
						// "answer2_1" and so on).
						DisposeQuestionAnswerAudio();
						InitializeQuestionAnswerAudio(1);
					}
					break;

				case 1:
					_numIncorrect = 0;
					// The answers open for choice now that the passage has been heard.
					EnableQuestionAndAnswers();
					WaitForInstruction(_instruct28);
					break;

				case 2:
					EnableUserInput(15000);
					if (PlayQuestionAnswerAudio) { PlayQuestionAndAnswerAudio(_newOrder); }
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// The user shouldnt pick an incorrect main idea, but in case they do, this state tells the player they picked wrong.
		/// </summary>
		[State(STATE_Q1_INCORRECT)]
		public void Q1IncorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Follows the same retry pattern as the tutorial: the miss is counted, the
					// sound plays after any narration is cut, and input stays as it was so the
					// player can choose again.
					_numIncorrect++;
					_instruct29 = _instruct29 ?? InitializeAudio("instruct29");
					_incorrectSfx = _incorrectSfx ?? InitializeAudio("incorrectSfx", AudioType.Sfx);
					break;

				case 1:
                    AudioManager.InterruptAllAudio();
					StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, volume: 0.5F));
					StateManager.WaitFor(Delay(1000));
					break;


				case 2:
					AudioManager.Play(_instruct29);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// The user selected a correct main idea.  State expects an audio file which tells the user they are correct
		/// </summary>
		[State(STATE_Q1_CORRECT)]
		public void Q1CorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					_correctSfx = _correctSfx ?? InitializeAudio("correctSfx", AudioType.Sfx);
					break;
				case 1:
					AudioManager.InterruptAllAudio();

					StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, volume: 0.5F));
					break;
				case 2:
					StateManager.WaitFor(Delay(500));
					break;

				case 3:
					// A correct answer on the first or second try leads to the first reward.
					StateManager.GoToState(STATE_FIRST_REWARD);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// The user only has one chance to select the correct one, if they pick wrong, It will highlight the correct one
		/// </summary>
		[State(STATE_Q1_FORCECORRECT)]
		public void Q1ForceCorrectState()
		{

			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					_instruct30 = InitializeAudio("instruct30");
					break;

				case 1:

					AudioManager.InterruptAllAudio();
					// _incorrectSfx was loaded in Q1IncorrectState, the only state that leads
					// here.
					StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, volume: 0.5F));
					StateManager.WaitFor(Delay(1000));
					break;

				case 2:
					HighlightCorrectAnswer();
					WaitForAudio(_instruct30);
					break;


				case 3:
					StateManager.WaitFor(Delay(500));
					break;

				case 4:
					// After a forced answer the activity goes straight to the question-word step,
					// without the first reward.
					StateManager.GoToState(STATE_QUESTION_WORD);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Moves the panels out of the way and plays the first reward animation
		/// </summary>
		[State(STATE_FIRST_REWARD)]
		public void FirstRewardState()
		{

			switch (StateManager.Interaction)
			{

				case 0:
					// Clears the stage: hides the check button, raises the ear panel, and then
					// sends the brain and pencil panels off to the right.
					_checkBtn.Visible = false;
					AudioManager.PlaySfx(_panelRemoveSfx, volume: 0.5F);
					StateManager.WaitFor(_audioPlayer.ContainerSprite.MoveTo(EAR_START_LOC, 750));
					break;

				case 1:
					AudioManager.PlaySfx(_panelRemoveSfx, volume: 0.5F);
					StateManager.WaitFor(_brain.MoveTo(BRAIN_START_LOC, 750));
					StateManager.WaitFor(_pencil.MoveTo(PENCIL_START_LOC, 750));
					break;

				case 2:
					AudioManager.PlaySfx(_rewardAnimationShortSfx, volume: 0.5F);
					// Moves the 3D object toward REWARD_END_LOC while turning it 720 degrees about
					// its vertical axis. The following delays of 2500, 2500 and 1000 ms stop the
					// move, then the turn, before the object returns.
					_rewardGameObject.StartMove(REWARD_END_LOC, 2.5F);
					_rewardGameObject.StartRotate(new Vector3(0, 720, 0), 5f);
					break;

				case 3:
					StateManager.WaitFor(Delay(2500));
					break;

				case 4:
					_rewardGameObject.StopMove();
					StateManager.WaitFor(Delay(2500));
					break;

				case 5:
					_rewardGameObject.StopRotate();
					StateManager.WaitFor(Delay(1000));
					break;


				case 6:
					// Sends the object back to its start point; its motion is stopped after 2000
					// ms.
					_rewardGameObject.StartMove(REWARD_START_LOC, 2f);
					break;

				case 7:
					StateManager.WaitFor(Delay(2000));
					break;

				case 8:
					_rewardGameObject.StopMove();
					StateManager.GoToState(STATE_QUESTION_WORD);
					break;


				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Shows the next question as selectable text so the player can pick its question word
		/// </summary>
		[State(STATE_QUESTION_WORD)]
		public void QuestionWordState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_checkBtn.Visible = false;
					_audioPlayer.Disable();
					_instruct31 = InitializeAudio("instruct31");
					_instruct32 = InitializeAudio("instruct32");
					_instruct33 = InitializeAudio("instruct33");
					_instruct34 = InitializeAudio("instruct34");
					// Turns the third question into selectable text; the next step places it on
					// the brain panel.
					_selText = _selTextFactory.Create(_data.Questions[2].Question);
					_keyWordsText.Ungray();
					break;

				case 1:
					// The brain prompts are disposed, since the selectable text takes their place.
					_brainText1.Dispose();
					_brainText2.Dispose();
					_selText.ChangeParentTo(_brain, false);
					// Every word becomes a choice, and SelTextOnChoicePressed grades presses
					// against Questions[2].QuestionWord.
					_selText.AddAllWordsAsChoices();
					_selText.ChoicePressed += SelTextOnChoicePressed;
					// Kept hidden until the ear panel is back in place; step 3 shows it.
					_selText.Visible = false;
					_selText.Location = new Point(111, 160);
					_selText.TextObject.Width = 640;
					_selText.TextObject.TextAlignment = TextAlignment.Center;
					_selText.TextObject.FontSize = 22;
					_selText.ZIndex = Z_TEXT;
					_selText.HighlightColor = QWORD_COLOR;
					_selText.Enable();
					AudioManager.PlaySfx(_uiAssembleSfx, volume: 0.5F);
					StateManager.WaitFor(_brain.MoveTo(BRAIN_END_LOC, 750));
					StateManager.WaitFor(_keyWordsBtn.MoveTo(KEYWORDS_END_LOC, 750));
					StateManager.WaitFor(_pencil.MoveTo(PENCIL_START_LOC, 750));
					// Started here and awaited in the next step, together with the ear panel's
					// drop.
					_instructWait = AudioManager.Play(_instruct31);
					break;

				case 2:
					AudioManager.PlaySfx(_panelLowerSfx, volume: 0.5F);
					StateManager.WaitFor(_audioPlayer.ContainerSprite.MoveTo(EAR_END_LOC, 1000));
					StateManager.WaitFor(_instructWait);
					break;

				case 3:
					_selText.Visible = true;
					WaitForAudio(_instruct32, _instruct33);
					break;

				case 4:
					EnableUserInput(15000);
					WaitForInstruction(_instruct34);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Maps the state active at the wrong choice to the next state. In a question state, a
		/// first miss goes to that question's incorrect state; a miss while already there adds a
		/// red booster bit and forces the correct answer. Question-word misses follow the same path
		/// without a booster bit, and any key-word miss goes to STATE_KEY_INCORRECT with no limit.
		/// From any other state nothing happens.
		/// </summary>
		private void GoToIncorrectState()
		{
			switch (StateManager.State)
			{
				case STATE_TUTORIAL_SLIDER: // 6
					StateManager.GoToState(STATE_TUTORIAL_INCORRECT);
					break;

				case STATE_TUTORIAL_INCORRECT: //8 incorrect
					RewardManager.AddBoosterBit(BoosterBitColor.Red);
					StateManager.GoToState(STATE_TUTORIAL_FORCECORRECT);
					break;

				case STATE_QUESTION_ONE: //12 //Q1 incorrect
					StateManager.GoToState(STATE_Q1_INCORRECT);
					break;

				case STATE_Q1_INCORRECT: //13
					RewardManager.AddBoosterBit(BoosterBitColor.Red);
					StateManager.GoToState(STATE_Q1_FORCECORRECT);
					break;

				case STATE_QUESTION_TWO: //25
					StateManager.GoToState(STATE_Q2_INCORRECT);
					break;

				case STATE_Q2_INCORRECT: //26
					RewardManager.AddBoosterBit(BoosterBitColor.Red);
					StateManager.GoToState(STATE_Q2_FORCECORRECT);
					break;

				case STATE_QUESTION_WORD: //17
					StateManager.GoToState(STATE_QWORD_INCORRECT);
					break;

				case STATE_QWORD_INCORRECT: //18
					StateManager.GoToState(STATE_QWORD_FORCECORRECT);
					break;

				case STATE_KEY_WORDS: //21
				case STATE_KEY_INCORRECT: //22
				case STATE_KEY_CORRECT: //23
					StateManager.GoToState(STATE_KEY_INCORRECT);
					break;
			}
		}

		/// <summary>
		/// Chooses the success state for the active question. A right answer on the first try adds
		/// a blue booster bit, and one after a miss adds a green one; question-word and key-word
		/// successes add none. For example, a correct pick in STATE_Q1_INCORRECT adds green and
		/// goes to STATE_Q1_CORRECT.
		/// </summary>
		private void GoToCorrectState()
		{
			switch (StateManager.State)
			{

				case STATE_TUTORIAL_SLIDER: //6
				case STATE_TUTORIAL_INCORRECT: //8
					RewardManager.AddBoosterBit(StateManager.State == STATE_TUTORIAL_SLIDER ? BoosterBitColor.Blue : BoosterBitColor.Green);
					StateManager.GoToState(STATE_TUTORIAL_CORRECT);
					break;

				case STATE_QUESTION_ONE: //12
				case STATE_Q1_INCORRECT: //13
					RewardManager.AddBoosterBit(StateManager.State == STATE_QUESTION_ONE ? BoosterBitColor.Blue : BoosterBitColor.Green);
					StateManager.GoToState(STATE_Q1_CORRECT);
					break;

				case STATE_QUESTION_TWO: //25
				case STATE_Q2_INCORRECT: //26
					RewardManager.AddBoosterBit(StateManager.State == STATE_QUESTION_TWO ? BoosterBitColor.Blue : BoosterBitColor.Green);
					StateManager.GoToState(STATE_Q2_CORRECT);
					break;

				case STATE_QUESTION_WORD:
				case STATE_QWORD_INCORRECT:
					StateManager.GoToState(STATE_QWORD_CORRECT);
					break;

				case STATE_KEY_WORDS:
				case STATE_KEY_INCORRECT:
				case STATE_KEY_CORRECT:
					StateManager.GoToState(STATE_KEY_CORRECT);
					break;
			}
		}

		#region Selectable Text manip

		/// <summary>
		/// Dims and disables all four answers, then highlights the one flagged correct. Single
		/// relies on SetQuestionAnswerText flagging exactly one text, since data answer 0 appears
		/// once in each shuffle.
		/// </summary>
		private void HighlightCorrectAnswer()
		{
			foreach (var answerTextObject in _answerTexts)
			{
				answerTextObject.Disable();
				answerTextObject.Opacity = 0.25;
			}

			_answerTexts.Single(a => (bool)a.Vars[KEY_ANSCORRECT]).Highlight();
		}

		/// <summary>
		/// Stacks the question and answers from the top of the pencil panel. The first letter sits
		/// 10 px under the question and each later letter 7 px under the previous answer, so
		/// wrapped answers push the rest down; with a 40 px question and a 30 px first answer,
		/// letters A and B land at y = 117 and y = 154.
		/// </summary>
		private void PlaceQuestionsAndAnswers()
		{
			_questionText.Location = new Point(110, 67);
			_questionText.Width = 600;
			_questionText.ZIndex = Z_TEXT;
			for (var i = 0; i < _answerTexts.Count; i++)
			{
				var letterTextObject = _letterTexts[i];
				var answerTextObject = _answerTexts[i];
				if (i == 0)
					letterTextObject.Location = _questionText.Location + new Point(0, _questionText.Height + 10);
				else
					letterTextObject.Location = _letterTexts[i - 1].Location + new Point(0, _answerTexts[i - 1].Height + 7);
				letterTextObject.ZIndex = Z_TEXT;
				letterTextObject.Pressed += OnLetterTextPressed;

				answerTextObject.Location = new Point(150, letterTextObject.Y);
				// Caps any answer wider than 600 at that width.
				if (answerTextObject.Width > 600)
					answerTextObject.Width = 600;
				answerTextObject.ZIndex = Z_TEXT;
				answerTextObject.Pressed += OnAnswerTextPressed;

				// Links each letter to its answer, so OnLetterTextPressed can forward presses.
				letterTextObject.Vars[KEY_ANSWERTEXT] = answerTextObject;
			}
		}

		/// <summary>
		/// Greys the question, answers and letters to 25% opacity. Only the answers are disabled,
		/// because a letter checks its answer's IsEnabled before forwarding.
		/// </summary>
		private void DisableQuestionAndAnswers()
		{
			_questionText.Opacity = 0.25;
			foreach (var answer in _answerTexts)
			{
				answer.Opacity = 0.25;
				answer.Disable();
			}
			foreach (var letter in _letterTexts)
			{
				letter.Opacity = 0.25;
			}
		}

		/// <summary>
		/// Reverses DisableQuestionAndAnswers by restoring full opacity and re-enabling every
		/// answer, including any dimmed wrong pick.
		/// </summary>
		private void EnableQuestionAndAnswers()
		{
			_questionText.Opacity = 1;
			foreach (var answer in _answerTexts)
			{
				answer.Opacity = 1;
				answer.Enable();
			}
			foreach (var letter in _letterTexts)
			{
				letter.Opacity = 1;
			}
		}

		/// <summary>
		/// Initializes the varying audio files for questions 1 and 2
		/// </summary>
		/// <param name="questionNum">0-1</param>
		private void InitializeQuestionAnswerAudio(int questionNum)
		{
			// Clip names are 1-based, so questionNum 0 loads "question1" and "answer1_1" to
			// "answer1_4". Each answer clip is stored both in its field and in ANSWER_AUDIOS at
			// its data index.
			_questionAudio = InitializeAudio(string.Format("question{0}", questionNum + 1));
			ANSWER_AUDIOS[0] = _ans1Audio = InitializeAudio(string.Format("answer{0}_1", questionNum + 1));
			ANSWER_AUDIOS[1] = _ans2Audio = InitializeAudio(string.Format("answer{0}_2", questionNum + 1));
			ANSWER_AUDIOS[2] = _ans3Audio = InitializeAudio(string.Format("answer{0}_3", questionNum + 1));
			ANSWER_AUDIOS[3] = _ans4Audio = InitializeAudio(string.Format("answer{0}_4", questionNum + 1));
		}

		private void DisposeQuestionAnswerAudio()
		{
			// Releases the previous question's clips before InitializeQuestionAnswerAudio loads
			// the next set, which overwrites ANSWER_AUDIOS.
			_questionAudio.SafeDispose();
			_ans1Audio.SafeDispose();
			_ans2Audio.SafeDispose();
			_ans3Audio.SafeDispose();
			_ans4Audio.SafeDispose();
		}

		/// <summary>
		/// Plays the question audio and the answers in the order they will appear
		/// </summary>
		/// <param name="order"></param>
		private void PlayQuestionAndAnswerAudio(List<int> order)
		{
			// Turns on read-aloud mode, so each answer's highlight is cleared when its clip ends.
			_answerPlayback = true;
			if (!PlayQuestionAnswerAudio)
			{
				LoggingManager.Warning("Attempted to play Question/Answer audio in a dataset that shouldn't play it.");
				return;
			}
			// Plays the question, then the answers in on-screen order. With order [2, 0, 3, 1] it
			// plays answer clips 2, 0, 3 and 1, matching slots A to D.
			AudioManager.Play(new AudioSequence(_questionAudio, ANSWER_AUDIOS[order[0]], ANSWER_AUDIOS[order[1]],
					ANSWER_AUDIOS[order[2]], ANSWER_AUDIOS[order[3]]));
		}

		/// <summary>
		/// set's the question and answer text for the scrambled answer order
		/// </summary>
		/// <param name="questionNum"></param>
		private void SetQuestionAnswerText(int questionNum)
		{
			// Shuffles the four data answers into the four slots by drawing, without replacement,
			// from the indices not yet used.
			List<int> availableAnswers = new List<int>();
			availableAnswers.Add(0);
			availableAnswers.Add(1);
			availableAnswers.Add(2);
			availableAnswers.Add(3);

			_newOrder = new List<int>();
			for (var i = 0; i < 4; i++)
			{
				// The random value indexes the remaining list. For example, draws 2, 0, 1, 0 take
				// 2 from [0,1,2,3], then 0 from [0,1,3], 3 from [1,3] and 1 from [1], which gives
				// _newOrder [2, 0, 3, 1].
				var randomAnswerIndex = RandomFactory.Next(availableAnswers.Count);
				var answerIndex = availableAnswers[randomAnswerIndex];
				availableAnswers.RemoveAt(randomAnswerIndex);
				_newOrder.Add(answerIndex);
				// The chosen question must have at least four answers in GetAnswersAsArray, since
				// indices 0 to 3 are read.
				var newAnswerText = _data.Questions[questionNum].GetAnswersAsArray()[answerIndex];
				_answerTexts[i].SetText(newAnswerText);

				// Data answer 0 is the correct one. With the order above, slot 1 (B) is flagged
				// correct and CorrectAnswerIndex becomes 1.
				_answerTexts[i].Vars[KEY_ANSCORRECT] = answerIndex == 0;
				// The clip index is -1 outside dataset 1, where OnAnswerTextPressed never reads
				// it.
				_answerTexts[i].Vars[KEY_AUDIOINDEX] = PlayQuestionAnswerAudio ? answerIndex : -1;
				if (answerIndex == 0)
					CorrectAnswerIndex = i;
			}
		}

		/// <summary>
		/// Slot of the correct answer after the latest shuffle; Test_correctAnswer reads it.
		/// </summary>
		private int CorrectAnswerIndex { get; set; }
		#endregion

		/// <summary>
		/// Loads the 3D asset scene for the current dataset.
		/// </summary>
		private void Initialize3DElements()
		{
			// Loads a dataset-specific 3D scene; any other dataset loads none.
			switch (DataSet)
			{
				case 1:
					InitializeScene("LWAP_piano3DAssets");
					break;

				case 2:
					InitializeScene("LWAP_venusflytrap3DAssets");
					break;
			}
		}

		/// <summary>
		/// Set's up the gameobject for the initialized assetbundle.
		/// </summary>
		private void SetUp3DElements()
		{
			// Places the 3D camera near x = 1000, tilted 10 degrees downward, and gives it depth
			// 60 with depth-only clearing. Unity therefore draws it after cameras of lower depth,
			// over their image.
			var camera = UnityEngine.GameObject.Find("3D Camera");
			camera.transform.position = new Vector3(1000, 1.3F, -2.8F);
			camera.transform.rotation = Quaternion.Euler(10, 0, 0);
			Camera camera3D = camera.GetComponent<Camera>();

			camera3D.depth = 60;
			camera3D.clearFlags = CameraClearFlags.Depth;
			GameObject obj = null;

			// Adds the dataset's reward behaviour to its scene object; the reward states drive
			// this behaviour.
			switch (DataSet)
			{
				case 1:
					obj = GameObject.Find("Piano");
					_rewardGameObject = obj.AddComponent<PianoBehavior>();

					break;

				case 2:
					obj = GameObject.Find("Venus Flytrap");
					_rewardGameObject = obj.AddComponent<VenusFlytrapBehavior>();

					break;
			}

			// Without a matching dataset there is no object to place.
			if (obj == null)
				return;
			obj.transform.position = REWARD_START_LOC;
		}

		/// <summary>
		/// Key Words ask for the player to highlight the words in the passage that help answer the question.
		/// </summary>
		[State(STATE_KEY_WORDS)]
		public void KeyWordsState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					// Clears the question-word marks and rebuilds the choices from all words, so
					// each word can be picked in this step.
					_selText.TextObject.UnHighlightAllText();
					_selText.RemoveAllChoices();
					_selText.AddAllWordsAsChoices();
					// In dataset 2, the separate choices "Venus" and "Flytraps" are replaced by
					// one joined choice, so the name is picked as a unit.
					if (DataSet == 2)
					{
						_selText.RemoveChoice("Venus");
						_selText.RemoveChoice("Flytraps");
						_selText.AddChoice("Venus Flytraps", 1, true);
					}
					// Marks the question word in QWORD_COLOR, which is still set, before switching
					// to KWORD_COLOR for key-word picks.
					_selText.HighlightChoice(_data.Questions[2].QuestionWord);
					_selText.HighlightColor = KWORD_COLOR;
					_instruct38 = InitializeAudio("instruct38");
					_instruct39 = InitializeAudio("instruct39");
					_instruct40 = InitializeAudio("instruct40");
					break;
				case 1:
					WaitForAudio(_instruct38, _instruct39);
					break;
				case 2:
					AudioManager.PlayInstruction(_instruct40);
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Key Words incorrect state informs the user they selected the incorrect word
		/// </summary>
		[State(STATE_KEY_INCORRECT)]
		public void KeyIncorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Loads its clips only once, since every wrong key-word pick re-enters this
					// state.
					_incorrectSfx = _incorrectSfx ?? InitializeAudio("incorrectSfx", AudioType.Sfx);
					_instruct41 = _instruct41 ?? InitializeAudio("instruct41");
					break;

				case 1:

					AudioManager.InterruptAllAudio();
					StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, volume: 0.5F));
					StateManager.WaitFor(Delay(1000));
					break;

				case 2:
					// Input is left open, so the player keeps picking words.
					AudioManager.Play(_instruct41);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// if the key words are selected correctly, key words state counts which words arechecked (selected)
		/// once all the words are selected, then the player earns a reward, then the activity continues
		/// </summary>
		[State(STATE_KEY_CORRECT)]
		public void KeyCorrectState()
		{
			// Entered after each right key-word pick. Until AllImportantWordsSelected holds, it
			// only plays the correct sound and leaves input open; once it holds, input is blocked,
			// instruct42 plays, and the second question starts.
			switch (StateManager.Interaction)
			{
				case 0:
					if (AllImportantWordsSelected)
						DisableUserInput(true);
					_correctSfx = _correctSfx ?? InitializeAudio("correctSfx", AudioType.Sfx);
					_instruct42 = _instruct42 ?? InitializeAudio("instruct42");
					break;
				case 1:
					AudioManager.InterruptAllAudio();
					StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, volume: 0.5F));
					break;
				case 2:
					if (AllImportantWordsSelected)
						WaitForAudio(_instruct42);
					break;
				case 3:
					if (AllImportantWordsSelected)
						StateManager.GoToState(STATE_QUESTION_TWO);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		/// <summary>
		/// Determines if all the words that are supposed to be selected on are selected
		/// </summary>
		private bool AllImportantWordsSelected
		{
			// True when none of the important words is still among the choices.
			// SelTextOnChoicePressed removes each picked word, so this becomes true after the last
			// important word is picked; an empty ImportantWordsArray makes it true at once.
			get { return _data.Questions[2].ImportantWordsArray.All(c => !_selText.GetChoices().Contains(c)); }
		}

		private void SelTextOnChoicePressed(object sender, ChoicePressEventArgs e)
		{
			// Grades a word press by the active state; presses in any other state are ignored.
			switch (StateManager.State)
			{
				case STATE_QUESTION_WORD: //17
				case STATE_QWORD_INCORRECT: //18

					// For the right question word, earlier marks are cleared, this occurrence is
					// marked, and all words are reset as choices for the key-word step.
					if (e.ChoicePressed == _data.Questions[2].QuestionWord)
					{
						//correct choice
						_selText.TextObject.UnHighlightAllText();
						_selText.HighlightChoice(e.ChoicePressed, e.ChoiceOccurrence);
						_selText.RemoveAllChoices();
						_selText.AddAllWordsAsChoices();
						GoToCorrectState();
					}
					else
					{
						//wrong choice
						_selText.UnHighlightChoice(e.ChoicePressed, e.ChoiceOccurrence);
						_selText.HighlightColor = WRONG_COLOR;
						_selText.HighlightChoice(e.ChoicePressed, e.ChoiceOccurrence);
						_selText.HighlightColor = QWORD_COLOR;
						_selText.RemoveChoice(e.ChoicePressed, e.ChoiceOccurrence);
						GoToIncorrectState();
					}
					break;
				case STATE_KEY_WORDS: //21
				case STATE_KEY_INCORRECT: //22
				case STATE_KEY_CORRECT: //23

					// Every key-word press removes its choice first, so each word occurrence is
					// graded once. Important words are marked in KWORD_COLOR and all others in
					// WRONG_COLOR.
					_selText.UnHighlightChoice(e.ChoicePressed, e.ChoiceOccurrence);
					_selText.RemoveChoice(e.ChoicePressed, e.ChoiceOccurrence);
					if (_data.Questions[2].ImportantWordsArray.Contains(e.ChoicePressed))
					{
						_selText.HighlightColor = KWORD_COLOR;
						_selText.HighlightChoice(e.ChoicePressed, e.ChoiceOccurrence);
						GoToCorrectState();
					}
					else
					{
						_selText.HighlightColor = WRONG_COLOR;
						_selText.HighlightChoice(e.ChoicePressed, e.ChoiceOccurrence);
						GoToIncorrectState();
					}
					break;
				default: return;
			}
		}

		/// <summary>
		/// Informs the player they picked a wrong question word
		/// </summary>
		[State(STATE_QWORD_INCORRECT)]
		public void QWordIncorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Loads its clips once and plays the retry prompt. A second wrong word made
					// from here leads through GoToIncorrectState to the forced answer.
					_incorrectSfx = _incorrectSfx ?? InitializeAudio("incorrectSfx", AudioType.Sfx);
					_instruct36 = _instruct36 ?? InitializeAudio("instruct36");
					break;

				case 1:
					AudioManager.InterruptAllAudio();
					StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, volume: 0.5F));
					StateManager.WaitFor(Delay(1000));
					break;

				case 2:
					AudioManager.Play(_instruct36);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		///  The program informs the player they picked the correct question word, then moves on to the key words
		/// </summary>
		[State(STATE_QWORD_CORRECT)]
		public void QWordCorrectState()
		{

			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					_correctSfx = _correctSfx ?? InitializeAudio("correctSfx", AudioType.Sfx);
					_instruct35 = _instruct35 ?? InitializeAudio("instruct35");
					break;
				case 1:
					AudioManager.InterruptAllAudio();
					StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, volume: 0.5F));
					break;
				case 2:
					WaitForAudio(_instruct35);
					break;
				case 3:
					// Both the right pick and the forced answer lead to the key-word step.
					StateManager.GoToState(STATE_KEY_WORDS);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		/// <summary>
		/// The player has only one chance at the answers so if they choose the wrong answer, this forces them to go with the correct answer
		/// </summary>
		[State(STATE_QWORD_FORCECORRECT)]
		public void QWordForceCorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					_instruct37 = _instruct37 ?? InitializeAudio("instruct37");
					break;
				case 1:
					AudioManager.InterruptAllAudio();
					// _incorrectSfx was loaded by QWordIncorrectState, the only state that leads
					// here.
					StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, volume: 0.5F));
					StateManager.WaitFor(Delay(1000));

					break;
				case 2:
					_selText.TextObject.UnHighlightAllText();
					// Clears the wrong-word marks and selects the question word in the text for
					// the player.
					_selText.SelectChoice(_data.Questions[2].QuestionWord);
					WaitForAudio(_instruct37);
					break;
				case 3:
					StateManager.GoToState(STATE_KEY_WORDS);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Shows the highlighted question word and key words, then asks the second question
		/// </summary>
		[State(STATE_QUESTION_TWO)]
		public void QuestionTwoState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Brings back the check button and the player, and freezes the selectable
					// text.
					_checkBtn.Visible = true;
					_audioPlayer.Enable();
					DisableUserInput(true);
					_selText.Disable();
					// Repaints the question text with the question word in QWORD_COLOR and every
					// important word in KWORD_COLOR, as clues for the second question.
					_selText.TextObject.UnHighlightAllText();
					_selText.HighlightColor = QWORD_COLOR;
					_selText.TextObject.HighlightText(_data.Questions[2].QuestionWord, 1, false, true, true, 0);
					_selText.HighlightColor = KWORD_COLOR;
					foreach (var word in _data.Questions[2].ImportantWordsArray)
					{
						_selText.TextObject.HighlightText(word, 1, false, true, true, 0);
					}
					_numIncorrect = 0;
					_instruct43 = InitializeAudio("instruct43");
					_questionText.SetText(_data.Questions[2].Question);
					// Shuffles Questions[2]'s answers into the texts and enables them before
					// layout; unlike the main-idea question, these answers are open at once.
					SetQuestionAnswerText(2);
					EnableQuestionAndAnswers();
					PlaceQuestionsAndAnswers();
					if (PlayQuestionAnswerAudio)
					{
						DisposeQuestionAnswerAudio();
						// Loads the "question3" set of clips for dataset 1.
						InitializeQuestionAnswerAudio(2);
					}
					break;

				case 1:
					AudioManager.PlaySfx(_panelSwitchSfx, volume: 0.5F);
					StateManager.WaitFor(_pencil.MoveTo(PENCIL_END_LOC, 750));
					StateManager.WaitFor(_keyWordsBtn.MoveTo(KEYWORDS_START_LOC, 750));
					WaitForInstruction(_instruct43);
					break;

				case 2:
					EnableUserInput(15000);
					if (PlayQuestionAnswerAudio) { PlayQuestionAndAnswerAudio(_newOrder); }
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Informs the player they picked a wrong answer to the second question
		/// </summary>
		[State(STATE_Q2_INCORRECT)]
		public void Q2IncorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Counts the miss; the next wrong answer made from here goes to the
					// forced-correct state.
					_numIncorrect++;
					_incorrectSfx = _incorrectSfx ?? InitializeAudio("incorrectSfx", AudioType.Sfx);
					_instruct44 = _instruct44 ?? InitializeAudio("instruct44");
					break;

				case 1:
					AudioManager.InterruptAllAudio();
					StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, volume: 0.5F));
					StateManager.WaitFor(Delay(1000));
					break;

				case 2:
					AudioManager.Play(_instruct44);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// The player answered the second question correctly and moves on to the second reward
		/// </summary>
		[State(STATE_Q2_CORRECT)]
		public void Q2CorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_correctSfx = _correctSfx ?? InitializeAudio("correctSfx", AudioType.Sfx);
					break;
				case 1:
					AudioManager.InterruptAllAudio();
					StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, volume: 0.5F));
					break;
				case 2:
					// Goes to the second reward right after the sound, with no pause.
					StateManager.GoToState(STATE_SECOND_REWARD);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// After a second wrong answer to the second question, the correct answer is highlighted
		/// </summary>
		[State(STATE_Q2_FORCECORRECT)]
		public void Q2ForceCorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					_instruct45 = _instruct45 ?? InitializeAudio("instruct45");
					break;

				case 1:
					AudioManager.InterruptAllAudio();
					// _incorrectSfx was loaded by Q2IncorrectState, the only state that leads
					// here.
					StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, volume: 0.5F));
					StateManager.WaitFor(Delay(1000));
					break;

				case 2:
					HighlightCorrectAnswer();
					WaitForAudio(_instruct45);
					break;

				case 3:
					StateManager.WaitFor(Delay(1000));
					break;

				case 4:
					// After the forced answer the activity goes to the outro without the second
					// reward.
					StateManager.GoToState(STATE_OUTRO);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Moves the panels out of the way and plays the second reward animation
		/// </summary>
		[State(STATE_SECOND_REWARD)]
		public void SecondRewardState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_checkBtn.Visible = false;
					AudioManager.PlaySfx(_panelRemoveSfx, volume: 0.5F);
					StateManager.WaitFor(_audioPlayer.ContainerSprite.MoveTo(EAR_START_LOC, 750));
					break;

				case 1:
					AudioManager.PlaySfx(_panelRemoveSfx, volume: 0.5F);
					StateManager.WaitFor(_brain.MoveTo(BRAIN_START_LOC, 750));
					StateManager.WaitFor(_pencil.MoveTo(PENCIL_START_LOC, 750));
					break;

				case 2:
					// Only dataset 1 plays the short sound while the object moves in.
					if (DataSet == 1)
						AudioManager.PlaySfx(_rewardAnimationShortSfx, volume: 0.5F);
					_rewardGameObject.StartMove(REWARD_END_LOC, 2.5F);
					StateManager.WaitFor(Delay(2500));
					break;

				case 3:
					AudioManager.PlaySfx(_rewardAnimationSfx, volume: 0.5F);

					_rewardGameObject.StopMove();
					// Stops the move and runs the reward animation with the full reward sound,
					// then waits 5000 ms before sending the object back.
					_rewardGameObject.StartRewardAnimation(5F);
					StateManager.WaitFor(Delay(5000));
					break;


				case 4:
					_rewardGameObject.StartMove(REWARD_START_LOC, 2.5F);
					StateManager.WaitFor(Delay(2500));
					break;

				case 5:
					_rewardGameObject.StopMove();
					StateManager.GoToState(STATE_OUTRO);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// This state tells the player that they have completed the activity and points them to the next direction.
		/// </summary>
		[State(STATE_OUTRO)]
		public void OutroState()
		{

			switch (StateManager.Interaction)
			{
				case 0:
					// Unhooks the handlers first, so no stray press or audio-player event acts
					// during the outro.
					FinalCleanup();
					_checkBtn.Visible = false;
					DisableUserInput(true);
					_instruct46 = InitializeAudio("instruct46");
					_instruct47 = InitializeAudio("instruct47");
					_instruct48 = InitializeAudio("instruct48");
					_letsgo = InitializeAudio("letsgo");
					StateManager.WaitFor(_audioPlayer.ContainerSprite.MoveTo(EAR_START_LOC, 750));
					break;

				case 1:
					StateManager.WaitFor(_brain.MoveTo(BRAIN_START_LOC, 750));
					StateManager.WaitFor(_pencil.MoveTo(PENCIL_START_LOC, 750));

					break;

				case 2:
					// Returns the other cards to their slots; the audio card follows in the next
					// step, shrinking back to BTN_RESIZE.
					for (int i = 0; i < _typeButtonsFront.Count; i++)
					{
						ISprite front = _typeButtonsFront[i];
						if (i != 1)
							StateManager.WaitFor(front.MoveTo(TYPE_BTN_LOCS[i], 750));
					}
					AudioManager.PlaySfx(_panelLowerSfx, volume: 0.5F);
					break;

				case 3:
					StateManager.WaitFor(_typeButtonsFront[1].MoveTo(TYPE_BTN_LOCS[1], 2000, EaseType.QuadInOut));
					StateManager.WaitFor(_typeButtonsFront[1].ResizeTo(BTN_RESIZE, 2000, EaseType.QuadInOut, 0, true));
					AudioManager.PlaySfx(_panelLowerSfx, volume: 0.5F);
					WaitForAudio(_instruct46, _instruct47, _instruct48);
					break;

				case 4:
					EnableUserInput(15000);
					// Playing letsgo starts the activity button flashing through
					// AudioManager_AudioStarted.
					AudioManager.PlayInstruction(_letsgo);

					NavBar.EnableButton(NavBarButton.Activity, false);
					NavBar.LegacyShow(false);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}


		/// <summary>
		/// Unregisters button events so that they wont go off when the activity is closed
		/// </summary>
		private void FinalCleanup()
		{
			// Matches each subscription made in the earlier states with a removal. The type-card
			// handlers were already removed in the play/pause tutorial.
			_checkBtn.PressBegan -= OnHighlightablePressBegan;
			_checkBtn.PressEnded -= OnHighlightablePressEnded;
			_checkBtn.Pressed -= CheckBtnOnPressed;
			_audioPlayer.SliderMovedByUser -= AudioPlayerOnSliderMoved;
			_audioPlayer.AudioPlayerStarted -= AudioPlayerOnAudioPlayerStarted;
			_audioPlayer.AudioPlayerStopped -= AudioPlayerOnAudioStopped;

			_mainIdeaBtn.Pressed -= MainIdeaBtnOnPressed;
			_mainIdeaBtn.PressBegan -= OnHighlightablePressBegan;
			_mainIdeaBtn.PressEnded -= OnHighlightablePressEnded;

			_keyWordsBtn.Pressed -= KeyWordsBtnOnPressed;
			_keyWordsBtn.PressBegan -= OnHighlightablePressBegan;
			_keyWordsBtn.PressEnded -= OnHighlightablePressEnded;

			_selText.ChoicePressed -= SelTextOnChoicePressed;

			foreach (var answer in _answerTexts)
			{
				answer.Pressed -= OnAnswerTextPressed;
			}

			foreach (var letter in _letterTexts)
			{
				letter.Pressed -= OnLetterTextPressed;
			}
		}


		public override void TimedOut(int timedOutTimes)
		{
			// Skips the base timeout handling while the audio player is playing, so a timeout
			// during playback is ignored.
			if (_audioPlayer != null && _audioPlayer.IsPlaying)
				return;
			base.TimedOut(timedOutTimes);
		}

		/// <summary>
		/// During the activity there are certain objects that are supposed to flash when audio is played,
		/// AudioManager determines what state the activity is and what audio is being played to flas the object.
		/// This also changes the timeout interval when required (when longer)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
		{
			// Dispatches on the clip name. Names not listed here get only the base handler, which
			// runs for every clip after this switch.
			string audioName = e.Audio.AudioName;
			switch (audioName)
			{
				case "instruct13":
				case "instruct43": //activity 2 & 3
					_audioPlayer.PlayHighlighter.StartFlashing();
					break;

				// The container flashes during these two prompts, and the timeout interval changes
				// to 15000.
				case "instruct16":
				case "instruct17":
					_audioPlayer.ContainerSprite.StartFlashing();
					TimeOutManager.ChangeInterval(15000);
					break;

				case "sample1":
					// sample1 flashes the pause button only during the play/pause tutorial.
					if (!_flashPause)
						break;
					_audioPlayer.PauseHighlighter.StartFlashing();
					break;

				case "instruct15":
					_audioPlayer.SliderHighlighter.StartFlashing();
					break;

				case "instruct21":
				case "instruct23":
					_mainIdeaText.Highlight();
					break;

				case "instruct22":
					_keyWordsText.Highlight();
					break;

				case "instruct25":
					_brainText1.Highlight();
					break;

				case "instruct26":
					_brainText2.Highlight();
					break;

				case "instruct27":
					_audioPlayer.PlayHighlighter.StartFlashing();
					break;

				// Each answer clip highlights the slot showing that data answer: "answerN_k" is
				// data answer k - 1. With _newOrder [2, 0, 3, 1], "answer1_1" highlights slot 1
				// (B).
				case "answer1_1":
				case "answer2_1":
				case "answer3_1":
					_answerTexts[_newOrder.IndexOf(0)].Highlight();
					break;
				case "answer1_2":
				case "answer2_2":
				case "answer3_2":
					_answerTexts[_newOrder.IndexOf(1)].Highlight();
					break;
				case "answer1_3":
				case "answer2_3":
				case "answer3_3":
					_answerTexts[_newOrder.IndexOf(2)].Highlight();
					break;
				case "answer1_4":
				case "answer2_4":
				case "answer3_4":
					_answerTexts[_newOrder.IndexOf(3)].Highlight();
					break;

				case "letsgo":
					NavBar.StartFlashing(NavBarButton.Activity);
					break;
			}
			base.AudioManager_AudioStarted(sender, e);
		}

		/// <summary>
		/// When the audio stops playing, stop the flashing of the object
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
		{
			// Undoes the matching effect from AudioManager_AudioStarted. The end of sample1 also
			// advances the play/pause tutorial to the slider tutorial.
			string audioName = e.Audio.AudioName;
			switch (audioName)
			{
				case "instruct13":
				case "instruct43": //activity 2 & 3
					_audioPlayer.PlayHighlighter.StopFlashing();
					break;

				case "instruct16":
				case "instruct17":
					_audioPlayer.ContainerSprite.StopFlashing();
					break;

				case "sample1":
					_audioPlayer.PauseHighlighter.StopFlashing();
					if (StateManager.State == STATE_TUTORIAL_PLAYPAUSE)
						StateManager.GoToState(STATE_TUTORIAL_SLIDER);
					break;

				case "instruct15":
					_audioPlayer.SliderHighlighter.StopFlashing();
					break;

				case "instruct21":
				case "instruct23":
					_mainIdeaText.Unhighlight();
					break;

				case "instruct22":
					_keyWordsText.Unhighlight();
					break;

				case "instruct25":
					_brainText1.Unhighlight();
					break;

				case "instruct26":
					_brainText2.Unhighlight();
					break;

				case "instruct27":
					_audioPlayer.PlayHighlighter.StopFlashing();
					break;

				case "answer1_1":
				case "answer2_1":
				case "answer3_1":
					// Answer highlights are cleared only during read-aloud playback, so a clip
					// played for a pressed answer leaves that selection highlighted.
					if (!_answerPlayback) break;
					foreach (var answer in _answerTexts)
					{
						answer.Unhighlight();
					}
					break;
				case "answer1_2":
				case "answer2_2":
				case "answer3_2":
					if (!_answerPlayback) break;
					foreach (var answer in _answerTexts)
					{
						answer.Unhighlight();
					}
					break;
				case "answer1_3":
				case "answer2_3":
				case "answer3_3":
					if (!_answerPlayback) break;
					foreach (var answer in _answerTexts)
					{
						answer.Unhighlight();
					}
					break;
				case "answer1_4":
				case "answer2_4":
				case "answer3_4":
					if (!_answerPlayback) break;
					foreach (var answer in _answerTexts)
					{
						answer.Unhighlight();
					}
					break;

				case "letsgo":
					NavBar.StopFlashing(NavBarButton.Activity);
					break;
			}
			base.AudioManager_AudioStopped(sender, e);
		}
	}
}
