/*
 * Runs a practice activity in which a three-syllable word loses its first or last syllable and the
 * student picks the spoken shortened word from three choices. Each [State] method runs one step
 * per StateManager.Interaction, and WaitFor, GoToState and RepeatInteraction set the pacing. After
 * setup, DataSet 1 runs a scripted demo. SetupQuestion, Question and WaitForUser then repeat for
 * each row of _data.Data, indexed by _currQuestionNum. The done button's handler scores the
 * highlighted choice and routes to Correct, FirstIncorrect or SecondIncorrect. Correct leads
 * through DisplayNewWord to the next question or to EndActivity, and audio start and stop events
 * highlight the star or choice whose clip is playing.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Tools;
using Imagine.Interface.Tools.Logging;
using Imagine.Interface.Tools.PortableDOT;
using Imagine.Activities.Extensions;

namespace Imagine.Activities.QuitandoSilabasPractica
{
	[ProductFeature (Product.Espanol)]
	[ActivityVisibility(ReleaseLevel.Released, ReleaseVisibility.Everywhere)]
	public class QuitandoSilabasPractica : Activity
	{
				/// <summary>
				/// State ids used by [State] and StateManager.GoToState. The flow here is
				/// ActivitySetup, then Demo (DataSet 1 only), then SetupQuestion, Question,
				/// WaitForUser and one of Correct, FirstIncorrect or SecondIncorrect, looping
				/// through DisplayNewWord until EndActivity.
				/// </summary>
				protected const int ActivitySetup = 1;
				protected const int Demo = 2;
				protected const int SetupQuestion = 3;
				protected const int Question = 4;
				protected const int WaitForUser = 5;
				protected const int Correct = 6;
				protected const int FirstIncorrect = 7;
				protected const int SecondIncorrect = 8;
				protected const int DisplayNewWord = 9;
				protected const int EndActivity = 10;
				
				/// <summary>
				/// Rows for the current DataSet, loaded once in the constructor. Every per-question
				/// lookup indexes _data.Data with _currQuestionNum, so that index must be valid
				/// before any Init or Create call that reads it.
				/// </summary>
				private QuitandoSilabasPracticaDatasetData _data;
				/// <summary>
				/// Played once during ActivitySetup and disposed there before the demo or first
				/// question starts.
				/// </summary>
				protected IVideo _splashScreen;
		/// <summary>
		/// Read-only accessors for derived classes; each returns the live field, so changes made
		/// through a returned list are seen by this class.
		/// </summary>
		protected IButtonSprite test_doneButton {
			get {
				return _doneButton;
			}
		}
		protected List<Star> test_stars {
			get {
				return _stars;
			}
		}
		protected List<AnswerChoice> test_answerChoices {
			get {
				return _answerChoices;
			}
		}
		protected int test_currQuestionNum {
			get {
				return _currQuestionNum;
			}
		}
				/// <summary>
				/// One ActivityPercentageData per skill name, created on first use in AddScore and
				/// handed over whole by SendScores at the end.
				/// </summary>
				protected Dictionary<string, ActivityPercentageData> _scoring = new Dictionary<string, ActivityPercentageData> ();
				/// <summary>
				/// -1 means no question has started. SetupQuestion increments it before loading, so
				/// the first question reads index 0.
				/// </summary>
				protected int _currQuestionNum = -1;
				/// <summary>
				/// Reset to false in SetupQuestion and set true in Correct; while true,
				/// AudioStarted stops highlighting answer choices.
				/// </summary>
				protected bool _alreadyAnswered;
				/// <summary>
				/// Wrong submissions on the current question: 0, then 1 after FirstIncorrect, then
				/// 2 after SecondIncorrect. The done handler, WaitForUser and AudioStarted all
				/// branch on it.
				/// </summary>
				protected int _incorrectCount;
				/// <summary>
				/// Offsets of the X mark relative to the syllable text it is parented to, one for
				/// the demo and one for questions.
				/// </summary>
				protected Point _xLocForTextDemo = new Point(5, 5);
				protected Point _xLocForTextQuestion = new Point(0, 0);

				/// <summary>
				/// The three fixed slots for the answer buttons. RandomlyPlaceAnswerChoices assigns
				/// them and GetAnswerChoiceAudiosLeftToRight matches buttons against these exact
				/// values, so both rely on the same three points.
				/// </summary>
				private Point AnswerChoiceLocation1 = new Point(210, 420);
				private Point AnswerChoiceLocation2 = new Point(360, 420);
				private Point AnswerChoiceLocation3 = new Point(510, 420);

				/// <summary>
				/// Created once in InitMainActivityGraphics and reused on every question; its
				/// Pressed handler is attached once.
				/// </summary>
				private IButtonSprite _doneButton;
				private IGraphic _background;
				/// <summary>
				/// Picture of the current whole word. It is replaced each question and disposed in
				/// DisplayNewWord when the spinning animation takes its place.
				/// </summary>
				protected IGraphic _targetGraphic;
				/// <summary>
				/// X mark placed on the gray sprite of the dropped syllable's star.
				/// </summary>
				private IGraphic _xGraphic;
				/// <summary>
				/// X mark placed on the dropped syllable's text during the demo and in Correct.
				/// </summary>
				private IGraphic _xForTextGraphic;
				protected IGraphic _newWordGraphic;
				private IGraphic _controlPanelTop;
				private IGraphic _controlPanelBottom;
				private IGraphic _demoInitialWordGraphic;
				private IGraphic _demoShortenedWordGraphic;
				protected IGraphic _demoArrowGraphic;
				
				/// <summary>
				/// Three stars, one per syllable in word order. CreateDemoStars or CreateStars
				/// rebuilds the list, and CleanUpNewWord disposes its graphics.
				/// </summary>
				protected List<Star> _stars;
				/// <summary>
				/// Index 0 always holds the correct shortened word and indexes 1 and 2 the two
				/// distractors; only their screen slots are shuffled.
				/// </summary>
				protected List<AnswerChoice> _answerChoices;
				
				private List<IText> _initialWordTextParts;
				/// <summary>
				/// Three syllable texts in word order, shown during the demo or the Correct
				/// feedback and disposed before the word spins.
				/// </summary>
				protected List<IText> _wordPartTexts;

				/// <summary>
				/// Instruction clips. Most are loaded as AudioType.Voice when L1 is Latin American
				/// Spanish and DataSet is 2 or less, and as Instruction otherwise; _instruct6 is
				/// loaded only in the Instruction branch.
				/// </summary>
				protected IAudio _instruct1;
				protected IAudio _instruct2;
				protected IAudio _instruct3;
				protected IAudio _instruct4;
				private IAudio _instruct5;
				private IAudio _instruct6;
				private IAudio _instruct7;
				private IAudio _instruct8;
				protected IAudio _instruct9;
				protected IAudio _instruct10;
				private IAudio _instruct12;
				private IAudio _instruct16;
				private IAudio _instruct17;
				
				private IAudio _letsGo;
				
				private IAudio _feedback_pos_1;
				private IAudio _feedback_pos_2;
				private IAudio _feedback_pos_3;
				private IAudio _feedback_pos_4;
				private IAudio _feedback_neg_1;
				private IAudio _feedback_neg_2;
				private IAudio _feedback_neg_3;
				
				/// <summary>
				/// Whole-word clips; the Hi version plays when the picture is pressed and after
				/// some prompts.
				/// </summary>
				protected IAudio _initialWordAudio;
				protected IAudio _initialWordAudioHi;
				/// <summary>
				/// Syllable clips in word order, so index 0 is the first syllable. The stars' clips
				/// come from the same resource names, which lets AudioStarted light a star while
				/// its syllable plays here.
				/// </summary>
				protected List<IAudio> _wordPartAudios;
				/// <summary>
				/// Low-pitched clip of the dropped syllable, played just before the X goes on its
				/// star.
				/// </summary>
				protected IAudio _wordPartLow;
				protected IAudio _shortenedWordAudio;
				protected IAudio _firstDistractorAudio;
				protected IAudio _secondDistractorAudio;
				/// <summary>
				/// Answer clips in on-screen order, left to right, filled at Question step 6 and
				/// read at steps 6, 8 and 10.
				/// </summary>
				protected IAudio[] _audiosFromLeftToRight;
				protected IAudio _xSfx;

				protected IText _newWordText;
				
				protected IAnimation _spinningAnimation;

				/// <summary>
				/// Injected random source, used here only to shuffle answer slots.
				/// </summary>
				private IRandomFactory _randomFactory;

				/// <summary>
				/// Answered done-button presses on the current question, stored as AttemptNumber
				/// with each response.
				/// </summary>
				protected short _attempt;

				/// <summary>
				/// The dataset is read here, so DynamicDataProvider and DataSet from the base class
				/// must already be usable when the constructor runs.
				/// </summary>
				public QuitandoSilabasPractica(ActivityDependencies dependencies, IRandomFactory randomFactory) : base (dependencies)
				{
						_randomFactory = randomFactory;
						_data = new QuitandoSilabasPracticaDataProvider (DynamicDataProvider).GetDatasetData (DataSet);
				}
				
				[State (ActivitySetup)]
				public void ActivitySetup_State ()
				{
						int i;
						// Step 0 loads resources, step 1 plays the splash, and step 2 moves on
						// once the splash has finished.
						i = StateManager.Interaction;
						if (i == 0) {
								InitMainActivityAudio ();
								InitMainActivityGraphics ();
						}
						else if (i == 1) {
								// Z order used across the activity: background 0, control panels
								// 1, answer buttons 2, done button 3, splash 4, so the splash
								// covers everything while it plays.
								_background.Location = Point.Origin;
								_background.ZIndex = 0;
								
								_splashScreen.Location = new Point(0, 0);
								_splashScreen.ZIndex = 4;
								
								StateManager.WaitFor (_splashScreen.Play ());
						}
						else if (i == 2) {
								// Disposed only after WaitFor on its Play has completed, in the
								// next interaction.
								_splashScreen.Dispose ();
								
								// Only DataSet 1 plays the demo. Other datasets go straight to the
								// first question.
								if (DataSet == 1) {
										StateManager.GoToState (Demo);
								} else {
										StateManager.GoToState (SetupQuestion);
								}
						} 
						else {
								StateManager.RepeatInteraction ();
						}
				}

				/// <summary>
				/// Scripted demo with hard-coded resources: the word zapato, split into za, pa and
				/// to, loses za and leaves pato. Each step waits on audio or a delay before the
				/// next runs.
				/// </summary>
				[State (Demo)]
				public void Demo_State ()
				{
						int i;
						i = StateManager.Interaction;
						if (i == 0) {
								InitDemoActivityAudio ();
								InitDemoActivityGraphics ();
								InitDemoWordPartText ();
						}
						else if (i == 1) {
								// The clip is not awaited; the 1300 ms delay alone sets when step
								// 2 runs, so the instruction keeps playing over the next steps.
								AudioManager.Play (_instruct1, false);
								StateManager.WaitFor (Delay (1300, true));
						}
						else if (i == 2) {
								// The RegPoint is centered so that Location sets the center of the
								// animation.
								_spinningAnimation.RegPoint = new Point (_spinningAnimation.Width / 2, _spinningAnimation.Height / 2);
								// With the centered RegPoint this places the animation's center at
								// (180, 290).
								_spinningAnimation.Location = new Point (180, 290);
								StateManager.WaitFor (Delay (1100, true));
						}
						else if (i == 3) {
								AudioManager.Play (_instruct2, false);
								StateManager.WaitFor (Delay (2100, true));
						}
						else if (i == 4) {
								// Shows the arrow and the short-word icon.
								_demoArrowGraphic.Location = new Point (333, 214);
								_newWordGraphic.Location = new Point (521, 180);
								StateManager.WaitFor (Delay (1500, true));
						}
						else if (i == 5) {
								StateManager.WaitFor (AudioManager.Play (new AudioSequence (new IAudio[] { _instruct3, _instruct4 }), false));
								// The stars are created while the instruction plays but stay
								// unplaced until step 6.
								CreateDemoStars ();
						}
						else if (i == 6) {
								// Moves the spinning icon to where it turns during step 17.
								_spinningAnimation.Location = new Point (410, 395);
								_demoArrowGraphic.Dispose ();
								// The icon is moved off-screen rather than disposed.
								// CleanUpNewWord does not dispose _newWordGraphic.
								_newWordGraphic.Location = new Point (-1000, -1000);
								// Stars sit 155 px apart at y 60.
								PositionDemoStars ();
						}
						else if (i == 7) {
								// Both X marks are created here; the first goes on star 0 at step
								// 11 and the second on the za text at step 15.
								_xGraphic = InitializeGraphic ("QSP_X");
								_xForTextGraphic = InitializeGraphic ("QSP_X");
								StateManager.WaitFor (Delay (500, true));
						}
						else if (i == 8) {
								// As each syllable plays, AudioStarted highlights the star with
								// the same clip name and unhighlights the others.
								StateManager.WaitFor (AudioManager.Play (new AudioSequence(_wordPartAudios.ToArray()), false));
						}
						else if (i == 9) {
								StateManager.WaitFor (Delay (300, true));
						}
						else if (i == 10) {
								// The demo runs only for DataSet 1, so the Latin American Spanish
								// branch always meets DataSet 2 or less, where _instruct6 is not
								// loaded; that branch therefore plays _instruct7 alone.
								if (Student.L1 == Language.Spanish_Latin_America) {
										StateManager.WaitFor (AudioManager.Play (_instruct7, false));
								} else {
										StateManager.WaitFor (AudioManager.Play (new AudioSequence (new IAudio[] { _instruct6, _initialWordAudio, _instruct7 }), false));
								}
						}
						else if (i == 11) {
								// The demo always drops the first syllable, so the X goes on star
								// 0.
								StateManager.WaitFor (AudioManager.Play (_wordPartLow, false));
								_xGraphic.ChangeParentTo (_stars[0].Graphic.GraySprite, false);
								// The gray sprite's Location is assigned to itself here, as in
								// Question_State, and the line is kept unchanged.
								_stars [0].Graphic.GraySprite.Location = _stars [0].Graphic.GraySprite.Location;
								_stars [0].Graphic.Gray ();
								// This offset is relative to the gray sprite the X is now parented
								// to.
								_xGraphic.Location = new Point (15.5, 23);
						}
						else if (i == 12) {
								StateManager.WaitFor (Delay (300, true));
						}
						else if (i == 13) {
								if (Student.L1 == Language.Spanish_Latin_America) {
										StateManager.WaitFor (AudioManager.Play (new AudioSequence (new IAudio[] { _instruct8, _initialWordAudioHi }), false));
								} else {
										StateManager.WaitFor (AudioManager.Play (_instruct8, false));
								}
						}
						else if (i == 14) {
								// The three syllable texts appear at x 220, 370 and 520.
								PlaceDemoWordPartText ();
								StateManager.WaitFor (Delay (750, true));
						}
						else if (i == 15) {
								// Re-parenting makes _xLocForTextDemo an offset within the za
								// text.
								_xForTextGraphic.ChangeParentTo (_wordPartTexts [0], false);
								_xForTextGraphic.Location = _xLocForTextDemo;

								// The sound effect is not awaited; the 1000 ms delay covers it.
								AudioManager.PlaySfx (_xSfx, .5f, false, false);				
								StateManager.WaitFor (Delay (1000, true));
						}
						else if (i == 16) {
								// Plays the two remaining syllables, pa and to.
								StateManager.WaitFor (AudioManager.Play (DemoNewWordPartAudioSequence (), false));
						}
						else if (i == 17) {
								// The syllable texts are removed before the word spins and the
								// stars close up.
								foreach (IText wordPartText in _wordPartTexts) {
										wordPartText.Dispose ();
								}

								// The spin and the star moves are both awaited, so the step waits
								// for both to finish.
								StateManager.WaitFor (_spinningAnimation.Play(true));
								StateManager.WaitFor (MoveDemoStars());
						}
						else if (i == 18) {
								// The pato text is centered at (390, 230) while its clip plays,
								// and the 3000 ms delay keeps it on screen.
								StateManager.WaitFor (AudioManager.Play (_shortenedWordAudio, false));
								_newWordText.RegPoint = new Point (_newWordText.Width / 2, _newWordText.Height / 2);
								_newWordText.Location = new Point (390, 230);
								StateManager.WaitFor (Delay (3000, true));
						}
						else if (i == 19) {
								// Disposes the demo's word text, animation and star graphics;
								// SetupQuestion then builds new stars for question 0.
								CleanUpNewWord ();
								StateManager.GoToState (SetupQuestion);
						}
						else {
								StateManager.RepeatInteraction ();
						}
				}
				
				/// <summary>
				/// Prepares one question: step 0 loads its data-driven resources, step 1 slides in
				/// the panels and plays any opening prompt, step 2 places everything and wires
				/// handlers, step 3 pauses, and step 4 moves on to Question.
				/// </summary>
				[State (SetupQuestion)]
				public void SetupQuestion_State ()
				{
						int i;
						i = StateManager.Interaction;
						if (i == 0) {
							// DataSet 1 already loaded these clips in InitDemoActivityAudio during
							// the demo, so they are not loaded again here.
							if (DataSet != 1)
							{
								InitBasicActivityAudio();
							}
							
							// _currQuestionNum is still -1 only before the first question. The
							// control panels are parked off-screen once here so they can slide in
							// at interaction 1.
							if (_currQuestionNum == -1) {
									_controlPanelBottom.Location = new Point (0, 700);
									_controlPanelBottom.ZIndex = 1;
									
									_controlPanelTop.Location = new Point (0, -100);
									_controlPanelTop.ZIndex = 1;
							}

							// Input stays disabled through the spoken prompts and is enabled again
							// only in WaitForUser.
							UserInput.Disable();
							
							_alreadyAnswered = false;
							
							// The index is advanced before the Init and Create calls, which all
							// read _data.Data[_currQuestionNum].
							_currQuestionNum++;
							_incorrectCount = 0;
							_attempt = 0;
							
							// Graphics, audio, answer choices and stars are all rebuilt from the
							// new index; InitQuestionAudio also disposes the previous question's
							// clips.
							InitQuestionGraphics ();
							InitQuestionAudio ();

							CreateAnswerChoices ();
							CreateStars ();
						}
						else if (i == 1) {
							// Both slides are awaited, so step 2 runs only after both panels
							// arrive at y 0 and y 400.
							StateManager.WaitFor (_controlPanelTop.MoveTo (new Point (0, 0), 700, EaseType.Linear));
							StateManager.WaitFor (_controlPanelBottom.MoveTo (new Point (0, 400), 700, EaseType.Linear));
							
							// _instruct9 is loaded only in InitDemoActivityAudio, which runs for
							// DataSet 1; other datasets get _instruct10 on the first question
							// only.
							if (_currQuestionNum == 0 && _data.DatasetNum == 1) {
									StateManager.WaitFor (AudioManager.Play(_instruct9, false));
							} else if (_currQuestionNum == 0) {
									StateManager.WaitFor (AudioManager.Play(_instruct10, false));
							}
						}
						else if (i == 2) {
							// Handlers are attached to the newly created buttons, stars and
							// picture each question; the done button's handler is attached once,
							// on question 0.
							PlaceQuestionGraphics ();
							RandomlyPlaceAnswerChoices ();
							
							ClickShortenedWord ();
							ClickFirstDistractor ();
							ClickSecondDistractor ();
							
							ClickOnStar ();
							ClickInitialWord ();
							
							if (_currQuestionNum == 0) {
									ClickOnDoneButton ();
							}
						}
						
						else if (i == 3) {
							StateManager.WaitFor (Delay (700, true));
						}
						
						else if (i == 4) {
							StateManager.GoToState (Question);
						}
						else {
							StateManager.RepeatInteraction ();
						}
				}
				
				/// <summary>
				/// Presents the question: syllables play, the X marks the dropped syllable's star,
				/// the prompts play, the three answer clips are read out left to right, and the
				/// closing instruction leads into WaitForUser.
				/// </summary>
				[State (Question)]
				public void Question_State ()
				{
						int i;
						i = StateManager.Interaction;
						if (i == 0) {
							// Each star lights up as its syllable plays, through AudioStarted.
							StateManager.WaitFor (AudioManager.Play (new AudioSequence(_wordPartAudios.ToArray()), false));
						}
						else if (i == 1) {
							StateManager.WaitFor (Delay (700, true));
						}


			 else if (i == 2) {
							// The X from the previous question is disposed before a new one is
							// made for this question's star.
							if (_xGraphic != null) {
									_xGraphic.Dispose ();
							}

							// A fresh X is made each question because the previous one was
							// parented to a star that CleanUpNewWord disposed.
							_xGraphic = InitializeGraphic ("QSP_X");
						
							// In this voice path, with L1 Latin American Spanish and DataSet at
							// most 2, _instruct6 is never loaded (see InitBasicActivityAudio). The
							// shorter prompt without the word is used so the unloaded clip is not
							// needed.
							if (Student.L1 == Language.Spanish_Latin_America && DataSet <= 2) {
								StateManager.WaitFor (AudioManager.Play(_instruct7, false));
							} else {
							StateManager.WaitFor (AudioManager.Play(new AudioSequence(new IAudio[]{_instruct6, _initialWordAudio, _instruct7}), false));
							}
						}
			 
						else if (i == 3) {
							// IsFirst picks the first or the last star, matching the syllable that
							// _wordPartLow voices.
							StateManager.WaitFor (AudioManager.Play (_wordPartLow, false));
							// The X goes on the star of the dropped syllable. The gray sprite's
							// Location is assigned to itself right after re-parenting; this line
							// is kept as it stands.
							if (IsFirst()) {
									_xGraphic.ChangeParentTo(_stars[0].Graphic.GraySprite, false);
									_stars[0].Graphic.GraySprite.Location = _stars[0].Graphic.GraySprite.Location;
									_stars[0].Graphic.Gray ();
							} else {
									_xGraphic.ChangeParentTo(_stars[_stars.Count - 1].Graphic.GraySprite, false);
									_stars[_stars.Count - 1].Graphic.GraySprite.Location = _stars[_stars.Count - 1].Graphic.GraySprite.Location;
									_stars[_stars.Count - 1].Graphic.Gray ();
							}
							// Offset within the chosen star's gray sprite, the same one the demo
							// uses.
							_xGraphic.Location = new Point (15.5, 23);
						}
						
						else if (i == 4) {
							StateManager.WaitFor (Delay (300, true));
						}
						
						else if (i == 5) {
							if (Student.L1 == Language.Spanish_Latin_America && DataSet <= 2) {
									// This uses a longer delay (2600 ms against 2100 ms) because
									// the high-pitched whole word is added after the prompt.
									StateManager.WaitFor (AudioManager.Play (new AudioSequence(new IAudio[]{_instruct8, _initialWordAudioHi}), false));
									StateManager.WaitFor (Delay(2600, true));
							} else {
									StateManager.WaitFor (AudioManager.Play (_instruct8, false));
									StateManager.WaitFor (Delay(2100, true));
							}
						}
						
						else if (i == 6) {
							// Positions are shuffled, so the clips are collected by screen
							// position. Each spoken choice then matches the button from left to
							// right.
							_audiosFromLeftToRight = GetAnswerChoiceAudiosLeftToRight ();
							
							// Input is still disabled and _incorrectCount is 0 here, so
							// AudioStarted highlights each button as its clip plays and
							// AudioStopped unhighlights it again.
							StateManager.WaitFor (AudioManager.Play (_audiosFromLeftToRight[0], false));
						}
						
						else if (i == 7) {
							StateManager.WaitFor (Delay (300, true));
						}
						
						else if (i == 8) {
							StateManager.WaitFor (AudioManager.Play (_audiosFromLeftToRight[1], false));
						}
						
						else if (i == 9) {
							StateManager.WaitFor (Delay (300, true));
						}
						
						else if (i == 10) {
							StateManager.WaitFor (AudioManager.Play (_audiosFromLeftToRight[2], false));
						}
						
						else if (i == 11) {
							StateManager.WaitFor (Delay (300, true));
						}
						
						else if (i == 12) {
							// The instruction is not awaited; step 13 switches to WaitForUser
							// while it plays.
							AudioManager.Play (_instruct12, false);
							// Repeating the instruction replays this sequence, not only
							// _instruct12.
							AudioManager.SetLastInstruction (new AudioSequence(new IAudio[]{ _instruct16, _instruct17, _instruct12 }));
						}
						
						      else if (i == 13) { 
							StateManager.GoToState (WaitForUser);
						}
						else {
							StateManager.RepeatInteraction ();
						}
				}
				
				/// <summary>
				/// Only step 0 does any work. The state is left only through the done button's
				/// handler, which calls GoToState.
				/// </summary>
				[State (WaitForUser)]
				public void WaitForUser_State ()
				{
						int i;
						i = StateManager.Interaction;
						if (i == 0) {
							EnableUserInput (15000, false);
							// Stars and the done button are enabled on every visit, so the student
							// can replay syllables and resubmit after a wrong answer.
							EnableStars ();
							_doneButton.Enable ();
							
							// After any wrong answer the choices and the picture are left as they
							// were. The grayed button stays disabled, and in SecondIncorrect the
							// correct choice flashes.
							if (_incorrectCount == 0) {
								EnableAnswerChoices ();
								_targetGraphic.Enable ();
							}
						} else {
							StateManager.RepeatInteraction ();
						}
				}
				
				/// <summary>
				/// Feedback for a correct submission: syllable texts appear, an X lands on the
				/// dropped one, the remaining syllables play, and the state moves on to
				/// DisplayNewWord.
				/// </summary>
				[State (Correct)]
				public void Correct_State ()
				{
						int i;
						i = StateManager.Interaction;
						if (i == 0) {
							// This stops AudioStarted from highlighting choices while the
							// word-part feedback plays.
							_alreadyAnswered = true;

							// The texts are created here and placed at step 1.
							InitWordPartText ();
						
							// A new X is made for the syllable text. The X from the star remains
							// on that star.
							_xForTextGraphic = InitializeGraphic ("QSP_X");
							// The voice path in InitMainActivityAudio skips positive feedback, so
							// the clips are loaded here on demand. The null checks make sure each
							// is loaded only once.
							InitializePosFeedbackAudio ();
						}
						else if (i == 1) {
							PlaceWordPartText ();

							// Next(0, 4) gives 0 to 3, one index into the four positive clips
							// below.
							int randomNumber = RandomFactory.Next(0, 4);
							IAudio[] feedbackAudio = new IAudio[] {_feedback_pos_1, _feedback_pos_2, _feedback_pos_3, _feedback_pos_4};

							StateManager.WaitFor (AudioManager.Play(feedbackAudio[randomNumber], false));
						}
						else if (i == 2) {
							// The X goes on the text of the dropped syllable, first or last,
							// matching the star chosen in Question.
							if (IsFirst()) {
								_xForTextGraphic.ChangeParentTo (_wordPartTexts[0], false);
							} else {
								_xForTextGraphic.ChangeParentTo (_wordPartTexts[_wordPartTexts.Count - 1], false);
							}
							
							_xForTextGraphic.Location = _xLocForTextQuestion;

							AudioManager.PlaySfx (_xSfx, .5f, false, false);
							StateManager.WaitFor (Delay (1000, true));
						}
						else if (i == 3) {
							// Plays the two syllables that remain, in word order.
							StateManager.WaitFor (AudioManager.Play(NewWordPartAudioSequence (), false));
						}
						else if (i == 4) {
							foreach (IText wordPartText in _wordPartTexts) {
								wordPartText.Dispose ();
							}
							
							StateManager.GoToState (DisplayNewWord);
						}
						else {
							StateManager.RepeatInteraction ();
						}
				}

				/// <summary>
				/// Feedback after the first wrong submission: it names the dropped syllable, then
				/// models the answer, with the dropped syllable spoken before the shortened word
				/// when it is first and after it when it is last.
				/// </summary>
				[State (FirstIncorrect)]
				public void FirstIncorrect_State ()
				{
						int i;
						i = StateManager.Interaction;
						if (i == 0) {
							if (IsFirst()) {
								// Index 0 or the last index of _wordPartAudios is the dropped
								// syllable, chosen by IsFirst.
								StateManager.WaitFor (AudioManager.Play(new AudioSequence(new IAudio[]{_feedback_neg_1, _wordPartAudios[0], _feedback_neg_2}), false));
							} else {
								StateManager.WaitFor (AudioManager.Play(new AudioSequence(new IAudio[]{_feedback_neg_1, _wordPartAudios[_wordPartAudios.Count - 1], _feedback_neg_2}), false));
							}
						}
						else if (i == 1) {
							StateManager.WaitFor (Delay (700, true));
						}
						else if (i == 2) {
							if (IsFirst()) {
								StateManager.WaitFor (AudioManager.Play(new AudioSequence(new IAudio[]{_instruct5, _wordPartAudios[0], _shortenedWordAudio}), false));
							} else {
								StateManager.WaitFor (AudioManager.Play(new AudioSequence(new IAudio[]{_instruct5, _shortenedWordAudio, _wordPartAudios[_wordPartAudios.Count - 1]}), false));
							}
						}
						
						
						else if (i == 3) {
							// Not awaited; step 4 returns to WaitForUser while it plays, and the
							// last instruction is set to the longer sequence.
							AudioManager.PlayInstruction (_instruct12, false);
							AudioManager.SetLastInstruction (new AudioSequence(new IAudio[]{_instruct16, _instruct17, _instruct12}));
						}
						
						else if (i == 4) {
							StateManager.GoToState (WaitForUser);
						}
						else {
							StateManager.RepeatInteraction ();
						}
				}
				
				/// <summary>
				/// Feedback after the second wrong submission. By now both distractors have been
				/// grayed and disabled by DisableAndGrayButton.
				/// </summary>
				[State (SecondIncorrect)]
				public void SecondIncorrect_State ()
				{
						int i;
						i = StateManager.Interaction;
						if (i == 0) {
							StateManager.WaitFor (AudioManager.PlayInstruction (_feedback_neg_3, false));
						}
						else if (i == 1) {
							// Index 0 is always the correct answer, so it is the one that flashes.
							_answerChoices[0].Button.StartFlashing ();
						}
						
						else if (i == 2) { 
							StateManager.GoToState (WaitForUser);
						}
						else {
							StateManager.RepeatInteraction ();
						}
				}
										
				/// <summary>
				/// Shows the result: choices are disabled, the picture is swapped for a spinning
				/// animation, the dropped star flies off, and the shortened word is spoken and
				/// shown before the next question or the end.
				/// </summary>
				[State (DisplayNewWord)]
				public void DisplayNewWord_State ()
				{
						int i;
						i = StateManager.Interaction;
						if (i == 0) {
							// Answer buttons are disabled and unhighlighted first, so they cannot
							// be pressed during the animation.
							CleanUpToDisplayNewWord ();
							InitNewWordText ();
							InitSpinningAnimation ();
						}
						else if (i == 1) {
							_spinningAnimation.RegPoint = new Point (_spinningAnimation.Width / 2, _spinningAnimation.Height / 2);
							_spinningAnimation.Location = new Point (400, 305);
							
							// The picture is removed while the spinning animation takes its place
							// at the same point (400, 305).
							_targetGraphic.Dispose ();
							
							// The spin and the star moves are both awaited, so step 2 runs only
							// after all of them finish.
							StateManager.WaitFor (_spinningAnimation.Play(true));
							StateManager.WaitFor (MoveQuestionStars());
						}
			
						else if (i == 2) {
							StateManager.WaitFor (AudioManager.Play(_shortenedWordAudio, false));
							_newWordText.RegPoint = new Point (_newWordText.Width / 2, _newWordText.Height / 2);
							// The shortened word appears centered at (400, 175), above the
							// spinning icon.
							_newWordText.Location = new Point (400, 175);
						}
						
						else if (i == 3) {
							StateManager.WaitFor (Delay (1000, true));
						}
			 
						else if (i == 4) {
							// Questions run while _currQuestionNum is 0 to 3, so each session has
							// four questions and _data.Data must hold at least four entries.
							if (_currQuestionNum < 3) {
								// On the last question this cleanup is skipped, so the final word,
								// animation and stars stay on screen during EndActivity.
								CleanUpNewWord ();
								StateManager.GoToState (SetupQuestion);
							} else {
								StateManager.GoToState (EndActivity);
								
							}
						} 
						else {
							StateManager.RepeatInteraction ();
						}
				}



				/// <summary>
				/// Step 0 sends the collected scores, enables the LetsGo nav button and loads its
				/// clip; step 1 plays the clip without waiting and shows the nav bar.
				/// </summary>
				[State (EndActivity)]
				public void EndActivity_State ()
				{
						switch (StateManager.Interaction) {
						case 0: 
								SendScores ();
								NavBar.EnableButton (NavBarButton.LetsGo, false);
				
								_letsGo = InitializeAudio ("LetsGo", AudioType.Instruction);
								break;
						case 1: 
								AudioManager.PlayInstruction (_letsGo, false);
								NavBar.LegacyShow (false, false);
								EnableUserInput (15000, false);
								break;
						default: 
								StateManager.RepeatInteraction ();
								break;
						}
				}

		/// <summary>
		/// Resource names are built from the current row. With InitialWord "zapato" and
		/// FirstSyllable "za", for example, the first syllable loads "QSP_syllable_za_zapato_esp"
		/// and the low clip "QSP_syllable_za_zapato_low_esp".
		/// </summary>
		protected virtual void InitQuestionAudio () {
				// The clips from the previous question are disposed before the replacements are
				// loaded. _firstDistractorAudio is null after the demo, so the demo's shortened
				// word and syllable clips are not disposed on the first pass.
				if (_initialWordAudio != null) {
						// On question 0 this disposes the whole-word clips that CreateDemoStars
						// loaded during the demo.
						_initialWordAudio.Dispose ();
						_initialWordAudioHi.Dispose ();
				}

				if (_firstDistractorAudio != null) {
						_shortenedWordAudio.Dispose ();
						_firstDistractorAudio.Dispose ();
						_secondDistractorAudio.Dispose ();
						// The disposal assumes exactly three syllable clips from the previous
						// question.
						_wordPartAudios [0].Dispose ();
						_wordPartAudios [1].Dispose ();
						_wordPartAudios [2].Dispose ();
				}

				_initialWordAudio = InitializeAudio ("QSP_initialword_" + _data.Data [_currQuestionNum].InitialWord + "_esp");
				_initialWordAudioHi = InitializeAudio ("QSP_initialword_" + _data.Data [_currQuestionNum].InitialWord + "_hi_esp");
				_shortenedWordAudio = InitializeAudio ("QSP_shortword_" + _data.Data [_currQuestionNum].ShortenedWord + "_esp");
				_firstDistractorAudio = InitializeAudio ("QSP_distract1_" + _data.Data [_currQuestionNum].FirstDistractor + "_esp");
				_secondDistractorAudio = InitializeAudio ("QSP_distract2_" + _data.Data [_currQuestionNum].SecondDistractor + "_esp");
				_wordPartAudios = new List<IAudio> ();
				_wordPartAudios.Add (InitializeAudio ("QSP_syllable_" + _data.Data [_currQuestionNum].FirstSyllable + "_" + _data.Data [_currQuestionNum].InitialWord + "_esp"));
				_wordPartAudios.Add (InitializeAudio ("QSP_syllable_" + _data.Data [_currQuestionNum].SecondSyllable + "_" + _data.Data [_currQuestionNum].InitialWord + "_esp"));
				_wordPartAudios.Add (InitializeAudio ("QSP_syllable_" + _data.Data [_currQuestionNum].ThirdSyllable + "_" + _data.Data [_currQuestionNum].InitialWord + "_esp"));
				// The low-pitched clip is always for the dropped syllable, either the first or the
				// third.
				if (IsFirst()) {
					_wordPartLow = InitializeAudio ("QSP_syllable_" + _data.Data [_currQuestionNum].FirstSyllable +"_" + _data.Data [_currQuestionNum].InitialWord + "_low_esp");
				} else {
					_wordPartLow = InitializeAudio ("QSP_syllable_" + _data.Data [_currQuestionNum].ThirdSyllable +"_" + _data.Data [_currQuestionNum].InitialWord + "_low_esp");
				}
		}

		/// <summary>
		/// Loads the shared graphics once. The done button's highlight and depressed sprites share
		/// one image and are parented to the button so they move with it; PlaceQuestionGraphics
		/// resets their offsets.
		/// </summary>
		private void InitMainActivityGraphics () {
				_splashScreen = InitializeVideo("SplashScreen");
				_background = InitializeGraphic("QSP_background");
				_controlPanelBottom = InitializeGraphic("QSP_control_panel_bottom_buttons");				
				_controlPanelTop = InitializeGraphic("QSP_control_panel_top");		
				_doneButton = InitializeButtonSprite("QSP_check");
				_doneButton.ButtonHighlight = InitializeGraphic ("QSP_check_hi");
				_doneButton.ButtonDepressed = InitializeGraphic ("QSP_check_hi");
				_doneButton.ButtonHighlight.ChangeParentTo (_doneButton, false);
				_doneButton.ButtonDepressed.ChangeParentTo (_doneButton, false);
		}
		
		protected virtual void InitQuestionGraphics() {
			// The previous picture is only disabled here. DisplayNewWord disposes it.
			if (_targetGraphic != null) {
				_targetGraphic.Disable();
			}
			
			// For example, the word "pato" gives "QSP_icon_pato", the icon the demo loads
			// directly.
			_targetGraphic = InitializeGraphic ("QSP_icon_" + CurrentInitialWord());
		}
		
		protected virtual void InitSpinningAnimation() {
			// The name joins both words, as in the demo's "QSP_spinning_icon_zapato_pato".
			_spinningAnimation = InitializeAnimation ("QSP_spinning_icon_" + CurrentInitialWord () + "_" + CurrentShortenedWord ());
		}
		
		protected virtual void InitDemoActivityGraphics() {
			_demoArrowGraphic = InitializeGraphic("QSP_arrow");
			_newWordGraphic = InitializeGraphic("QSP_icon_pato");
			_spinningAnimation = InitializeAnimation("QSP_spinning_icon_zapato_pato");
		}

		/// <summary>
		/// The same clip is loaded with a different AudioType under the condition shared by the
		/// other Init methods and by Question_State; they need to stay in step.
		/// </summary>
		protected virtual void InitInstruct4 () {
			if (Student.L1 == Language.Spanish_Latin_America && DataSet <= 2) {
				_instruct4 = InitializeAudio ("QSP_instruct_4_esp", AudioType.Voice);
			} else {
				_instruct4 = InitializeAudio ("QSP_instruct_4_esp", AudioType.Instruction);
			}
		}
		
		/// <summary>
		/// Runs once per activity: from InitDemoActivityAudio for DataSet 1, and from
		/// SetupQuestion's first pass for other datasets.
		/// </summary>
		protected void InitBasicActivityAudio() {
			InitInstruct4 ();
						
			if (Student.L1 == Language.Spanish_Latin_America && DataSet <= 2) {
				_instruct5 = InitializeAudio ("QSP_instruct_5_esp", AudioType.Voice);
				_instruct7 = InitializeAudio ("QSP_instruct_7_esp", AudioType.Voice);
				_instruct8 = InitializeAudio ("QSP_instruct_8_esp", AudioType.Voice);
			} else {
				_instruct5 = InitializeAudio ("QSP_instruct_5_esp", AudioType.Instruction);
				_instruct6 = InitializeAudio ("QSP_instruct_6_esp", AudioType.Instruction);
				_instruct7 = InitializeAudio ("QSP_instruct_7_esp", AudioType.Instruction);
				_instruct8 = InitializeAudio ("QSP_instruct_8_esp", AudioType.Instruction);
			}

			_instruct16 = InitializeAudio ("QSP_instruct_16_esp", AudioType.Instruction);
			_instruct17 = InitializeAudio ("QSP_instruct_17_esp", AudioType.Instruction);

		}
		
		protected virtual void InitDemoActivityAudio() {
				InitBasicActivityAudio ();
				
				// The demo's result word, shown at Demo step 18 and disposed by CleanUpNewWord.
				_newWordText = InitializeText("pato", 70);
				_newWordText.FontFamily = FontFamily.AppleSDGothicNeoICF;
				
				_shortenedWordAudio = InitializeAudio("QSP_shortword_pato_esp");
				
				if(Student.L1 == Language.Spanish_Latin_America && DataSet <= 2){
					_instruct1 = InitializeAudio("QSP_instruct_1_esp", AudioType.Voice);
					_instruct2 = InitializeAudio("QSP_instruct_2_esp", AudioType.Voice);
					_instruct3 = InitializeAudio("QSP_instruct_3_esp", AudioType.Voice);
					_instruct9 = InitializeAudio("QSP_instruct_9_esp", AudioType.Voice);
				} else {
					_instruct1 = InitializeAudio("QSP_instruct_1_esp", AudioType.Instruction);
					_instruct2 = InitializeAudio("QSP_instruct_2_esp", AudioType.Instruction);
					_instruct3 = InitializeAudio("QSP_instruct_3_esp", AudioType.Instruction);
					
					_instruct9 = InitializeAudio("QSP_instruct_9_esp", AudioType.Instruction);
				}
				
				// Low-pitched za, since the demo always drops the first syllable.
				_wordPartLow = InitializeAudio ("QSP_syllable_za_zapato_low_esp");
								
		}
		
		/// <summary>
		/// Called at setup step 0. In the Voice branch the positive feedback clips are not loaded
		/// here; Correct loads them on first use through InitializePosFeedbackAudio.
		/// </summary>
		private void InitMainActivityAudio () {
				InitializeActivityQuestion ();
				
				if(Student.L1 == Language.Spanish_Latin_America && DataSet <= 2){
					_instruct12 = InitializeAudio("QSP_instruct_12_esp", AudioType.Voice);
					_feedback_neg_1 = InitializeAudio("QSP_feedback_neg_1_esp", AudioType.Voice);
					_feedback_neg_2 = InitializeAudio("QSP_feedback_neg_2_esp", AudioType.Voice);
					_feedback_neg_3 = InitializeAudio("QSP_feedback_neg_3_esp", AudioType.Voice);
				} else {
					_instruct12 = InitializeAudio("QSP_instruct_12_esp", AudioType.Instruction);
					_feedback_neg_1 = InitializeAudio("QSP_feedback_neg_1_esp", AudioType.Instruction);
					_feedback_neg_2 = InitializeAudio("QSP_feedback_neg_2_esp", AudioType.Instruction);
					_feedback_neg_3 = InitializeAudio("QSP_feedback_neg_3_esp", AudioType.Instruction);
					
					InitializePosFeedbackAudio ();
				}
				
				// The sound effect played when an X lands on a syllable text.
				_xSfx = InitializeAudio("X_sfx", AudioType.SFX);
		}
		
		/// <summary>
		/// Each clip is loaded only if it is still null, so calling this from both setup and
		/// Correct does not load a clip twice.
		/// </summary>
		private void InitializePosFeedbackAudio() {
				if (_feedback_pos_1 == null) {
						_feedback_pos_1 = InitializeAudio("QSP_feedback_pos_1_esp", AudioType.Instruction);
				}

				if (_feedback_pos_2 == null) {
						_feedback_pos_2 = InitializeAudio("QSP_feedback_pos_2_esp", AudioType.Instruction);
				}

				if (_feedback_pos_3 == null) {
					_feedback_pos_3 = InitializeAudio("QSP_feedback_pos_3_esp", AudioType.Instruction);
				}

				if (_feedback_pos_4 == null) {
					_feedback_pos_4 = InitializeAudio("QSP_feedback_pos_4_esp", AudioType.Instruction);
				}
		}
		
		/// <summary>
		/// _instruct10 is the first-question prompt for datasets whose DatasetNum is not 1.
		/// </summary>
		protected virtual void InitializeActivityQuestion () {
			if (Student.L1 == Language.Spanish_Latin_America && DataSet <= 2) {
				_instruct10 =  InitializeAudio ("QSP_instruct_10_esp", AudioType.Voice);
			} else {
				_instruct10 =  InitializeAudio ("QSP_instruct_10_esp", AudioType.Instruction);
			}
		}
		
		/// <summary>
		/// Demo syllables use size 65; question syllables use 55.
		/// </summary>
		protected virtual void InitDemoWordPartText () {
				int numPieces = 3;
				_wordPartTexts = new List<IText> ();
				string[] syllables = new string[]{"za", "pa", "to"};
				
				for (int i = 0; i < numPieces; i++) {
						IText wordPart = InitializeText (syllables[i], 65);
						wordPart.FontFamily = FontFamily.AppleSDGothicNeoICF;
						
						_wordPartTexts.Add (wordPart);
				}
		}
		
		/// <summary>
		/// Builds the three syllable texts from the current row, in word order.
		/// </summary>
		protected virtual void InitWordPartText () {
				int numPieces = 3;
				_wordPartTexts = new List<IText> ();
				string[] syllables = new string[]{_data.Data[_currQuestionNum].FirstSyllable, _data.Data[_currQuestionNum].SecondSyllable, _data.Data[_currQuestionNum].ThirdSyllable};
				
				for (int i = 0; i < numPieces; i++) {
						IText wordPart = InitializeText (syllables[i], 55);
						wordPart.FontFamily = FontFamily.AppleSDGothicNeoICF;
						
						_wordPartTexts.Add (wordPart);
				}
		}

		protected virtual void InitNewWordText () {
				_newWordText = InitializeText(_data.Data[_currQuestionNum].ShortenedWord, 55);
				_newWordText.FontFamily = FontFamily.AppleSDGothicNeoICF;
		}

		/// <summary>
		/// Demo layout: x 200, 355 and 510 at y 60.
		/// </summary>
		protected virtual void PositionDemoStars () {
				_stars[0].Graphic.Location = new Point (200, 60);
				_stars[1].Graphic.Location = new Point (355, 60);
				_stars[2].Graphic.Location = new Point (510, 60);
		}
		
		protected virtual void PlaceDemoWordPartText () {
				// These texts keep their default RegPoint, unlike PlaceWordPartText, which centers
				// them.
				Point nextPosition = new Point (220, 175);
				
				foreach (IText wordPart in _wordPartTexts) {
					wordPart.Location = nextPosition;
					// The syllables are laid out 150 px apart starting at x 220: 220, 370, 520.
					nextPosition += new Point (150, 0);
				}
		}
		
		/// <summary>
		/// RegPoint is centered, so each Location is the center of its syllable.
		/// </summary>
		protected virtual void PlaceWordPartText () {
			Point nextPosition = new Point (248, 165);
			
			foreach (IText wordPart in _wordPartTexts) {
				wordPart.RegPoint = new Point (wordPart.Width / 2, wordPart.Height / 2);
				wordPart.Location = nextPosition;
				// The syllables are centered at x 248, 400 and 552.
				nextPosition += new Point (152, 0);
			}
		}

		/// <summary>
		/// Assumes _newWordText and _spinningAnimation have been created; star graphics are
		/// null-checked before disposal.
		/// </summary>
		private void CleanUpNewWord () {
				_newWordText.Dispose ();
				_spinningAnimation.Dispose ();
				foreach (Star star in _stars) {
						if (star.Graphic != null) {
							star.Graphic.Dispose ();
						}
				}
		}

		/// <summary>
		/// Disables every choice, including ones already grayed, and clears any highlight left from
		/// the selection.
		/// </summary>
		private void CleanUpToDisplayNewWord () {
				foreach (AnswerChoice answerChoice in _answerChoices) {
							answerChoice.Button.Disable ();
							answerChoice.Button.Unhighlight ();
				}
		}

		/// <summary>
		/// Loads the demo's whole-word clips here; InitQuestionAudio later disposes them on
		/// question 0 because _initialWordAudio is then non-null.
		/// </summary>
		protected virtual void CreateDemoStars () {
			_initialWordAudio = InitializeAudio("QSP_initialword_zapato_esp");
			_initialWordAudioHi = InitializeAudio("QSP_initialword_zapato_hi_esp");
			
			int numPieces = 3;
			_stars = new List<Star> ();
			string[] syllables = new string[]{"za_zapato", "pa_zapato", "to_zapato"};

			for (int i = 0; i < numPieces; i++) {
					Star star = new Star ();  		
					star.Graphic = InitializeGraphic ("QSP_star");
		
                                                        star.Graphic.HighlightSprite = InitializeGraphic ("QSP_star_hi");
					star.Graphic.GraySprite = InitializeGraphic ("QSP_star_dark");
					star.Graphic.GraySprite.Visible = false;
					
					// Each star's clip and the matching _wordPartAudios entry come from the same
					// resource name, so AudioStarted can match them by AudioName.
					star.Audio = InitializeAudio("QSP_syllable_" + syllables[i] + "_esp");
					
					_stars.Add(star); 
			}
			
			_wordPartAudios = new List<IAudio> ();
			_wordPartAudios.Add (InitializeAudio("QSP_syllable_" + syllables[0] + "_esp"));
			_wordPartAudios.Add (InitializeAudio("QSP_syllable_" + syllables[1] + "_esp"));
			_wordPartAudios.Add (InitializeAudio("QSP_syllable_" + syllables[2] + "_esp"));
		}
		
		/// <summary>
		/// Builds the three stars for the current row. Keys take the form syllable_word, such as
		/// "za_zapato", giving the same clip names that InitQuestionAudio loads into
		/// _wordPartAudios.
		/// </summary>
		protected virtual void CreateStars() {
				int numPieces = 3;
				_stars = new List<Star> ();
				string[] syllables = new string[]{_data.Data[_currQuestionNum].FirstSyllable + "_" + _data.Data[_currQuestionNum].InitialWord, _data.Data[_currQuestionNum].SecondSyllable + "_" + _data.Data[_currQuestionNum].InitialWord, _data.Data[_currQuestionNum].ThirdSyllable + "_" + _data.Data[_currQuestionNum].InitialWord};

				for (int i = 0; i < numPieces; i++) {
						Star star = new Star ();  		
						star.Graphic = InitializeGraphic ("QSP_star");
			
                                                                                star.Graphic.HighlightSprite = InitializeGraphic ("QSP_star_hi");
						star.Graphic.GraySprite = InitializeGraphic ("QSP_star_dark");
						// The gray sprite stays hidden until Gray() is called on the star of the
						// dropped syllable.
						star.Graphic.GraySprite.Visible = false;
						
						star.Audio = InitializeAudio("QSP_syllable_" + syllables[i] + "_esp");
						
						_stars.Add(star); 
				}
		}
		
		/// <summary>
		/// Index 0 gets the shortened word and indexes 1 and 2 the distractors; the done handler
		/// and GetAnswerUserChose depend on this order.
		/// </summary>
		protected virtual void CreateAnswerChoices () {
			int numButtons = 3;
			_answerChoices = new List<AnswerChoice> ();
			string[] audioResources = new string[] {"QSP_shortword_" + _data.Data[_currQuestionNum].ShortenedWord + "_esp", "QSP_distract1_" + _data.Data[_currQuestionNum].FirstDistractor + "_esp", "QSP_distract2_" + _data.Data[_currQuestionNum].SecondDistractor + "_esp"};
			
			for (int i = 0; i < numButtons; i++) {
					AnswerChoice answerChoice = new AnswerChoice ();
					
					answerChoice.Audio = InitializeAudio(audioResources[i]);
			
					answerChoice.Button = InitializeButtonSprite ("QSP_speaker_button");
					// Highlight, depressed and gray sprites are parented to the button so they
					// follow it when RandomlyPlaceAnswerChoices moves it.
					answerChoice.Button.ButtonDepressed = InitializeGraphic ("QSP_speaker_button_hi");
					answerChoice.Button.ButtonHighlight = InitializeGraphic ("QSP_speaker_button_hi");
					answerChoice.Button.GraySprite = InitializeGraphic ("QSP_speaker_button_dark");
					
					answerChoice.Button.ButtonHighlight.ChangeParentTo (answerChoice.Button, false);
					answerChoice.Button.ButtonDepressed.ChangeParentTo (answerChoice.Button, false);
					answerChoice.Button.GraySprite.ChangeParentTo (answerChoice.Button, false);

					_answerChoices.Add(answerChoice);
			}
		}
		
		private IAudio[] GetAnswerChoiceAudiosLeftToRight () {
			// Slot index follows x: 0 for 210, 1 for 360 and 2 for 510.
			IAudio[] answerChoiceAudios = new IAudio[3];
			
			foreach (AnswerChoice answerChoice in _answerChoices) {
				// Locations are compared exactly with the three fixed points. A button that has
				// moved elsewhere leaves a null entry in this array.
				if (answerChoice.Button.Location == AnswerChoiceLocation1) {
					answerChoiceAudios [0] = answerChoice.Audio;
				}
				if (answerChoice.Button.Location == AnswerChoiceLocation2) {
					answerChoiceAudios [1] = answerChoice.Audio;
				}
				if (answerChoice.Button.Location == AnswerChoiceLocation3) {
					answerChoiceAudios [2] = answerChoice.Audio;
				}
			}
			
			return answerChoiceAudios;
		}
		
		private void RandomlyPlaceAnswerChoices () {
				Point[] answerChoiceLocations = new Point[]{ AnswerChoiceLocation1, AnswerChoiceLocation2, AnswerChoiceLocation3 };
				// Button i takes shuffled slot i. If the shuffle gives 510, 210 and 360, for
				// example, the correct word sits on the right and the first distractor on the
				// left.
				answerChoiceLocations.Shuffle (_randomFactory);

				// Child sprites are reset to the origin, which is relative to their parent button,
				// and hidden so that only the base button shows.
				for (int i = 0; i < 3; i++) {
						_answerChoices[i].Button.ButtonHighlight.Location = Point.Origin;
						_answerChoices[i].Button.ButtonDepressed.Location = Point.Origin;
						_answerChoices[i].Button.GraySprite.Location = Point.Origin;

						_answerChoices[i].Button.Location = answerChoiceLocations[i];
						_answerChoices[i].Button.ZIndex = 2;
						_answerChoices[i].Button.ButtonHighlight.Visible = false;
						_answerChoices[i].Button.ButtonDepressed.Visible = false;
						_answerChoices[i].Button.GraySprite.Visible = false;
				}
		}
		
		/// <summary>
		/// Returns the three move events so the caller can wait on all of them. The dropped star
		/// keeps its x and rises to y -100; the remaining two, in word order, close up toward the
		/// center.
		/// </summary>
		protected virtual WaitEvent[] MoveQuestionStars () {
				WaitEvent[] waitEvents = new WaitEvent[3];
		
				if (IsFirst()) {
					// The dropped star flies off the top of the screen. The other two close up at
					// x 280 and 408.
					waitEvents[0] = _stars[0].Graphic.MoveTo (new Point(_stars[0].Graphic.X, -100), 300, EaseType.Linear, 1000);
					waitEvents[1] = _stars[1].Graphic.MoveTo (new Point(280, 20), 500, EaseType.Linear, 1300);
					waitEvents[2] = _stars[2].Graphic.MoveTo (new Point(408, 20), 500, EaseType.Linear, 1300);
				} else {
					waitEvents[0] = _stars[_stars.Count - 1].Graphic.MoveTo (new Point(_stars[_stars.Count - 1].Graphic.X, -100), 300, EaseType.Linear, 1000);
					waitEvents[1] = _stars[0].Graphic.MoveTo (new Point(280, 20), 500, EaseType.Linear, 1300);
					waitEvents[2] = _stars[1].Graphic.MoveTo (new Point(408, 20), 500, EaseType.Linear, 1300);
				}
				
				return waitEvents;
		}
		
		/// <summary>
		/// The demo drops the first syllable, so the clips for pa and to remain.
		/// </summary>
		protected virtual AudioSequence DemoNewWordPartAudioSequence () {
				return new AudioSequence(new IAudio[]{_wordPartAudios[1], _wordPartAudios[2]});
		}
		
		private void PlaceQuestionGraphics () {
		 // Centered on (400, 305), the point where DisplayNewWord later places the spinning
		 // animation.
		 _targetGraphic.RegPoint = new Point (_targetGraphic.Width / 2, _targetGraphic.Height / 2);
		 _targetGraphic.Location = new Point (400, 305);
			
			PlaceQuestionStars ();
			
			// The done button is placed every question, but its child sprites are reset to the
			// origin and hidden so only the base image shows.
			_doneButton.Location = new Point(370, 539);
			_doneButton.ZIndex = 3;
			
			_doneButton.ButtonDepressed.Location = Point.Origin;
			_doneButton.ButtonHighlight.Location = Point.Origin;
			
			_doneButton.ButtonHighlight.Visible = false;
			_doneButton.ButtonDepressed.Visible = false;
		}
		
		protected virtual void PlaceQuestionStars () {
			// Question layout: x 190, 340 and 500 at y 20.
			_stars[0].Graphic.Location = new Point (190, 20);
			_stars[1].Graphic.Location = new Point (340, 20);
			_stars[2].Graphic.Location = new Point (500, 20);
		}
		
		private void EnableAnswerChoices() {
				// Assumes exactly three answer choices.
				for (int i = 0; i < 3; i++) {
						_answerChoices[i].Button.Enable ();
				}
		}
		
		private void EnableStars() {
				for (int i = 0; i < _stars.Count; i++) {
						_stars[i].Graphic.Enable ();
				}
		}
		
		/// <summary>
		/// Same pattern as a first-syllable question, at the demo's y of 60.
		/// </summary>
		protected virtual WaitEvent[] MoveDemoStars () {
				WaitEvent[] waitEvents = new WaitEvent[3];
				waitEvents[0] = _stars[0].Graphic.MoveTo (new Point(_stars[0].Graphic.X, -100), 300, EaseType.Linear, 1000);
				waitEvents[1] = _stars[1].Graphic.MoveTo (new Point(265, 60), 500, EaseType.Linear, 1300);
				waitEvents[2] = _stars[2].Graphic.MoveTo (new Point(415, 60), 500, EaseType.Linear, 1300);

				return waitEvents;
		}

		protected virtual bool IsFirst() {
			// The data marks which syllable is dropped. Anything other than exactly "first" is
			// treated as the last syllable, and the star, the X mark, the hint audio and the
			// remaining syllables all follow from this choice.
			return 	_data.Data[_currQuestionNum].SyllableLocation.Equals("first");
		}
				
				protected virtual string CurrentInitialWord () {
					return _data.Data[_currQuestionNum].InitialWord;

				}
				
				protected virtual string CurrentShortenedWord () {
					return _data.Data[_currQuestionNum].ShortenedWord;
				}
				
		/// <summary>
		/// Records one response per answered press. If question index 2 is first answered with
		/// choice 3 and then with choice 1, for example, the skill gets two responses with
		/// QuestionNumber 3: Response 3 at AttemptNumber 1 and Response 1 at AttemptNumber 2.
		/// </summary>
		protected virtual void AddScore(int chosenAnswer) {
			string skillName = _data.Data[_currQuestionNum].SkillName;

			if(!_scoring.ContainsKey(skillName)) {
					_scoring.Add(skillName, new ActivityPercentageData());
			}

			//Set the number correct if the student got the question right the first time.
			if(_incorrectCount == 0)
				_scoring[skillName].NumCorrect = 1;

			//Add the student's response details.
			_scoring[skillName].Responses.Add(new ActivityQuestionInfo(){
					Response = (short)chosenAnswer, 
					QuestionNumber = (short)(_currQuestionNum + 1),
					AttemptNumber = _attempt});
		}

				protected virtual void SendScores() {
					// Hands every skill's data over in one call; EndActivity invokes this once.
					SetPercentageScoresData(_scoring);
				}

				protected virtual AudioSequence NewWordPartAudioSequence () {
					if (IsFirst()) {
						return new AudioSequence(new IAudio[]{_wordPartAudios[1], _wordPartAudios[2]});
					} else {
						// When the last syllable is dropped, the first two remain. When the first
						// is dropped, the last two remain. This relies on exactly three syllables
						// per word.
						return new AudioSequence(new IAudio[]{_wordPartAudios[0], _wordPartAudios[1]});
					}
				}
		
				private void ClickShortenedWord () {
						// Pressing a choice plays its clip and makes it the only highlighted
						// choice; that highlight is the selection the done handler reads.
						_answerChoices[0].Button.Pressed += (object sender, PressEventArgs args) => {
								AudioManager.Play (_answerChoices [0].Audio, false);
								if (_answerChoices[0].Button.IsFlashing) {
									_answerChoices[0].Button.StopFlashing();
								}
						        _answerChoices[0].Button.Highlight ();
						        _answerChoices[1].Button.Unhighlight ();
						        _answerChoices[2].Button.Unhighlight ();
						};
				}

				private void ClickFirstDistractor () {
						// Same as the correct choice's handler, without the flashing check, since
						// only index 0 flashes.
						_answerChoices[1].Button.Pressed += (object sender, PressEventArgs args) => {
								AudioManager.Play (_answerChoices [1].Audio, false);
								_answerChoices[1].Button.Highlight ();
								_answerChoices[0].Button.Unhighlight ();
								_answerChoices[2].Button.Unhighlight ();
						};
				}
				
				private void ClickSecondDistractor () {
						_answerChoices[2].Button.Pressed += (object sender, PressEventArgs args) => {
								AudioManager.Play (_answerChoices [2].Audio, false);
								_answerChoices[2].Button.Highlight ();
								_answerChoices[1].Button.Unhighlight ();
								_answerChoices[0].Button.Unhighlight ();
						};
				}
				
				private void ClickInitialWord () {
						// Pressing the picture replays the whole word in its Hi version.
						_targetGraphic.Pressed += (object sender, PressEventArgs args) => {
								AudioManager.Play (_initialWordAudioHi, false);
						};
				}
				
				private void ClickOnStar () {
						// Each lambda captures its own loop variable star, so every star plays its
						// own syllable.
						foreach (Star star in _stars) {
								star.Graphic.Pressed += (object sender, PressEventArgs args) => {
										AudioManager.Play (star.Audio, false);
								};
						}
				}
				
				private void ClickOnDoneButton () {
						// This handler is attached only on question 0 (see SetupQuestion_State).
						// The done button is created once and reused, so attaching it on every
						// question would stack handlers and score each press several times.
						_doneButton.Pressed += (object sender, PressEventArgs args) => {
								UserInput.Disable();
								_doneButton.Disable ();
				                _doneButton.StopFlashing ();
								
								// Returns 1 to 3 for the highlighted choice, or -1 when none is
								// highlighted.
								int answer = GetAnswerUserChose ();
								
								// _answerChoices[0] always holds the shortened (correct) word,
								// because CreateAnswerChoices builds it first; only the on-screen
								// positions are shuffled. The correct check therefore tests index
								// 0, and GetAnswerUserChose reports 1 for it.
								if (answer != -1) { //Guard against no button being highlighted.
										// _attempt counts the presses of the done button for this
										// question that give an answer, not presses with nothing
										// highlighted. It is reset to 0 in SetupQuestion and is stored
										// as AttemptNumber with each response.
										_attempt++;
				                    if (_answerChoices [0].Button.IsHighlighted) {
											AddScore (answer);
											StateManager.GoToState (Correct);
									} else if (_incorrectCount == 0) {
											_incorrectCount++;	
											AddScore (answer);
											DisableAndGrayButton();
											StateManager.GoToState (FirstIncorrect);
									} else if (_incorrectCount == 1) {
											_incorrectCount++;
											AddScore (answer);
											DisableAndGrayButton();
											StateManager.GoToState (SecondIncorrect);
									}
				                } else {
										// With nothing selected, input and the done button are
										// turned back on and _attempt stays unchanged.
										EnableUserInput (15000, false);
										_doneButton.Enable ();
								}
						};
				}
				
				/// <summary>
				/// Checks indexes in order 0, 1, 2, so the lowest highlighted one wins; the press
				/// handlers normally keep at most one highlighted.
				/// </summary>
				private int GetAnswerUserChose () {
						if (_answerChoices [0].Button.IsHighlighted) {
								return 1;
						} else if (_answerChoices [1].Button.IsHighlighted) {
								return 2;
						} else if (_answerChoices [2].Button.IsHighlighted) {
								return 3;
						} else {
								return -1;
						}
				}
				
				private void DisableAndGrayButton () {
						// Only a distractor can be highlighted here, because the correct button
						// leads to Correct before this is called. If choice 1 is not highlighted,
						// choice 2 is taken to be the one picked.
						if (_answerChoices [1].Button.IsHighlighted) {
								_answerChoices [1].Button.Unhighlight ();
								_answerChoices [1].Button.Gray ();
								_answerChoices [1].Button.Disable ();
						} else {
								_answerChoices [2].Button.Unhighlight ();
								_answerChoices [2].Button.Gray ();
								_answerChoices [2].Button.Disable ();
						}
				}

				/// <summary>
				/// Keeps highlights in step with playback: a star lights while its syllable plays,
				/// and an answer button lights while its clip plays, subject to the question phase.
				/// </summary>
				public override void AudioManager_AudioStarted (object sender, AudioEventArgs e)
		{
						base.AudioManager_AudioStarted (sender, e);
						// The LetsGo button flashes only while its clip plays. AudioStopped stops
						// the flashing.
						if(e.Audio.AudioName.Equals("LetsGo")) {
								NavBar.StartFlashing (NavBarButton.LetsGo);
						}

						string audioName = e.Audio.AudioName;

						// Highlight stars
						if (_stars != null) {
								foreach (Star star in _stars) {
										// Stars are matched to the playing clip by AudioName. The
										// star whose syllable is playing lights up and every other
										// star is unlit.
										audioName = star.Audio.AudioName;
										
										if (audioName.Equals (e.Audio.AudioName)) {
												star.Graphic.Highlight ();
										} else {
												star.Graphic.Unhighlight ();
										}
								}
						}

						// Highlight answer sprites
						if (_answerChoices != null && !_alreadyAnswered) {
								foreach (AnswerChoice answerChoice in _answerChoices) {
										audioName = answerChoice.Audio.AudioName;
										if (audioName.Equals (e.Audio.AudioName)) {
												// Only highlight answer choice depending on which part of the activity we're in.
												if (UserInput.IsEnabled || _incorrectCount == 0) {
													answerChoice.Button.Highlight ();
												}
												
												// Only flash done button at the "are you sure?" part of the question.
												if (UserInput.IsEnabled) {
													// Input is on only in WaitForUser, so a student
													// pressing a choice there makes the done button
													// flash until the next press.
													_doneButton.StartFlashing();
												}
										}
								}
						}
		}

		/// <summary>
		/// Clears the highlights set in AudioStarted once a clip ends, and stops the LetsGo
		/// flashing.
		/// </summary>
		public override void AudioManager_AudioStopped (object sender, AudioEventArgs e)
		{
						base.AudioManager_AudioStopped (sender, e);
						if(e.Audio.AudioName.Equals("LetsGo")) {
								NavBar.StopFlashing (NavBarButton.LetsGo);
						}

						string audioName = e.Audio.AudioName;

						// Unhighlight stars
						if (_stars != null) {
								foreach (Star star in _stars) {
										audioName = star.Audio.AudioName;
										
										if (audioName.Equals (e.Audio.AudioName)) {
												star.Graphic.Unhighlight ();
										}
								}
						}

						// Unhighlight answer sprites
						if (_answerChoices != null && !UserInput.IsEnabled) {
								foreach (AnswerChoice answerChoice in _answerChoices) {
										audioName = answerChoice.Audio.AudioName;
										if (audioName.Equals (e.Audio.AudioName)) {
												answerChoice.Button.Unhighlight ();
										}
								}
						}
		}
	}
}
