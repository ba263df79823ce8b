/*
 * Runs a drag-and-drop activity as a state machine. Each [State] method is called with
 * StateManager.Interaction selecting one step, and a step either waits on media with WaitFor or
 * jumps with GoToState or GoToInteraction. Play starts in state 1, or in state 7 when the dataset
 * skips the intro. It moves to the tutorial (2) and then to free play (3), where the press
 * handlers pass each drop to SelectionHandler. SelectionHandler sends the game to state 4 or state
 * 5, and both lead back to 3. After four correct drops the set's paragraph is shown and Reset
 * rebuilds the boxes, and after the third set state 6 records the score. The shared flag
 * _duringVideo switches every state and handler between the cat/dog speech-bubble demo and the
 * table-leg game. The counters _setNum, _numTimesCorrect and _numTimesIncorrect carry progress
 * between states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.PointsAndReasons
{
	[ProductFeature(new Product[] { Product.Literacy })]
	[ActivityVisibility(ReleaseLevel.Production, ReleaseVisibility.Visible)]
	public class PointsAndReasons : Activity
	{
		// State ids used by the State attributes and by GoToState. State 7 is entered only from
		// state 1, when the dataset's PlayIntro value is not the exact string "True".
		protected const int IntroductionState = 1;
		protected const int TutorialState = 2;
		protected const int NonGuidedPlayState = 3;
		protected const int CorrectAnswerState = 4;
		protected const int IncorrectAnswerState = 5;
		protected const int FinState = 6;
		protected const int SansIntroductionState = 7;

		private IGraphic _backgroundGraphic;
		private IGraphic _tableTopGraphic;
		private IGraphic[] _tableLegGraphics;
		// Starting location of each leg, recorded by SetTheLegs and used by Reset to put rotated
		// legs back. The tutorial allocates it before SetTheLegs writes into it.
		private Point[] _tableLegChosenPoints;
		// The leg the dragged box last lit up. TextOnPressEnded counts a drop as landing on this
		// leg only while its opacity is above .5.
		private IGraphic _lastTouchedGraphic;
		private IGraphic _dogPicGraphic;
		private IGraphic _catPicGraphic;
		private IGraphic _catIconGraphic;
		private IGraphic _speechBubbleGraphic;
		private IGraphic _speechBubbleHighGraphic;
		private IText _tableTopText;
		// Six box slots in two rows of three. After each layout, PlaceTheChoices copies them back
		// into _workingPointsList.
		private readonly List<Point> _originalPointsInitiaList = new List<Point>()
			{
				new Point(145, 370), new Point(400, 370), new Point(655, 370), new Point(145, 495), new Point(400, 495), new Point(655, 495)
			};
		// Slots still free during one PlaceTheChoices pass. Each box removes the slot it takes, so
		// six boxes fill six distinct slots.
		private List<Point> _workingPointsList = new List<Point>()
			{
				new Point(145, 370), new Point(400, 370), new Point(655, 370), new Point(145, 495), new Point(400, 495), new Point(655, 495)
			};
		private ChoiceBox[] _theChoiceBoxes;
		// One draggable answer: a box graphic with its text as child 0, its home position,
		// optional audio and whether it is a correct reason. Because this is a struct, a foreach
		// copy cannot change the array, so OriginPoint is written through the array index.
		public struct ChoiceBox
		{
			public IGraphic TheBox { get; set; }
			public IText ChoiceText { get; set; }
			public Point OriginPoint { get; set; }
			public IAudio ChoiceAudio { get; set; }
			/// <summary>
			/// Set by SetUpTheBoxes to true for indices 0 to 3 and false for 4 and 5.
			/// </summary>
			public bool Correct;
		}
		private IAudio _pointAudio;

		private IAudio _findAnotherReasonAudio, _findAGoodReasonAudio, _doesntAnswerWhyAudio, _doesThatHelpMeUnderstandAudio, _waitAMinuteAudio, _looksLikeGoodReasonAudio, _goodJobAudio, _putItTogetherAudio,
					 _paragraphAudio, _lookAtAnotherPointAudio, _letsGoAudio, _greatJobAudio, _correctAnswerAudio, _incorrectAnswerAudio, _letsPutThatOnTableTopAudio, _dragYourAnswerRuthAudio, _noISaidDogsAudio,
					 _thatsRightCatsAudio;

		// The eight clips from SetTutorialAudios: index 0 is Instruct2 and index 7 is Instruct9.
		// Clip 7 is the drag instruction, and handlers for it flash the first choice and blink the
		// legs.
		private IAudio[] _tutorialAudios;
		// Holds the box graphic of the last drop. The correct and incorrect states read its
		// Vars["Index"] to find the matching ChoiceBox.
		private IGraphic _lastPressedText;
		private IGraphic _paragraphBackGraphic;
		private IText _paragraphText;
		private IVideo _whenRuthAskedMeWhyVideo, _introVideo, _introPartTwoVideo, _splashScreenVid;
		// Correct drops in the current set. The fourth one ends the set, and Reset sets it back to
		// 0.
		private int _numTimesCorrect;
		// Wrong drops in the current set, capped at 3 by Incorrect_State5 and cleared by Reset.
		private int _numTimesIncorrect;
		// Set being played: 0 is the built-in cat set, while 1 and 2 read _leData[0] and
		// _leData[1]. It reaches 3 only in the step before the move to FinState.
		private int _setNum;
		// True while the cat/dog demo runs. It becomes false when the intro is skipped or when the
		// cat has been dropped on the speech bubble.
		private bool _duringVideo = true;
		private bool _showIntroVideo;
		private IGraphic _screenshotGraphic;

		// Loaded in the constructor from the current DataSet. Only entries 0 and 1 are read,
		// always as _leData[set - 1].
		private static List<PointsAndReasonsSet> _leData;
		private readonly PointsAndReasonsDataProvider _dynamicDataProvider;

		// Filled once in Fin_State6 with a single entry keyed by the first data entry's Skill.
		private Dictionary<string, ActivityPercentageData> _skillDict = new Dictionary<string, ActivityPercentageData>();
		// Score counters for the two data-driven sets; the tutorial set never changes them.
		// Correct_State4 and Incorrect_State5 hold the rules for when they grow.
		private int _quest1Cor;
		private int _quest1Poss;

		// Every drop made in sets 1 and 2, correct or not, in the order made. SetResponses turns
		// it into the reported attempts.
		private List<ChoiceBox> answerOrder = new List<ChoiceBox>();

		
		/// <summary>
		/// Constructor for Points and Reasons
		/// </summary>
		/// <param name="dependencies"></param>
		public PointsAndReasons(ActivityDependencies dependencies) : base(dependencies)
		{
			// The dataset is read at construction, so _leData is ready before state 1 checks
			// PlayIntro.
			_dynamicDataProvider = new PointsAndReasonsDataProvider(DynamicDataProvider);
			_leData = _dynamicDataProvider.GetDatasetData(DataSet);
		}


		#region Properties
        
        // Read-only access for derived classes to the graphics, boxes and flags the states build.
        protected IGraphic test_catPicGraphic { get { return _catPicGraphic; } }
        protected IGraphic test_dogPicGraphic { get { return _dogPicGraphic; } }
        protected IGraphic test_speechBubbleGraphic { get { return _speechBubbleGraphic; } }
        protected ChoiceBox[] test_theChoiceBoxes { get { return _theChoiceBoxes; } }
        protected IGraphic[] test_tableLegGraphics { get { return _tableLegGraphics; } }
        protected int test_setNum { get { return _setNum; } }
        protected bool test_duringVideo { get { return _duringVideo; } }
        protected bool test_showIntroVideo { get { return _showIntroVideo; } }

		#endregion

		#region State 1

		#region Interaction 0 <-> 11
		/// <summary>
		/// State 1 - Intro State with the intro videos and the cat and dog example. Leads to the State 2 Section
		/// </summary>
		[State(IntroductionState)]
		public void Introduction_State1()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Only the exact string "True" plays the intro. Any other value sets
					// _duringVideo to false and jumps to state 7, and the return stops the rest of
					// this step.
					_showIntroVideo = _leData[0].PlayIntro == "True";
					if (!_showIntroVideo)
					{
						_duringVideo = false;
						StateManager.GoToState(SansIntroductionState, 0);
						return;
					}
					break;

				case 1:
					_dragYourAnswerRuthAudio = InitializeAudio("Drag_Answer", audioType: AudioType.Likeness_Classification);
					_introVideo = InitializeVideo("instruction_vid");
					_backgroundGraphic = InitializeGraphic("background1");
					_screenshotGraphic = InitializeGraphic("screenshot");
					_speechBubbleGraphic = InitializeGraphic("speech_bubble");
					// The highlight graphic is made with the speech bubble as parent. It is hidden
					// here and attached as the bubble's HighlightSprite in the next step.
					_speechBubbleHighGraphic = InitializeGraphic("speech_bubble_hi", _speechBubbleGraphic);
					_speechBubbleHighGraphic.Visible = false;
					_catIconGraphic = InitializeGraphic("cat_icon");
					_catPicGraphic = InitializeGraphic("cat_button");
					_dogPicGraphic = InitializeGraphic("dog_button");

					break;
				case 2:
					_backgroundGraphic.Location = new Point(0, 0);
					_backgroundGraphic.Visible = false;
					_screenshotGraphic.Location = Point.Origin;
					_screenshotGraphic.Resize(800, 600);
					_screenshotGraphic.Visible = false;
					_speechBubbleGraphic.HighlightSprite = _speechBubbleHighGraphic;
                    _speechBubbleGraphic.Resize(.25, true);
					_speechBubbleGraphic.Location = new Point(425, 50);
					_speechBubbleGraphic.Visible = false;

					_catPicGraphic.Resize(282, 92);
					_dogPicGraphic.Resize(282, 92);
					_catIconGraphic.Resize(.25, true);
					// Centring the registration points makes the Location values below the centres
					// of the graphics. The same centres (196 and 606, 523.25) are the home
					// positions that the drop handlers restore.
					_catIconGraphic.RegPoint = new Point(_catIconGraphic.Width / 2, _catIconGraphic.Height / 2);
					_catPicGraphic.RegPoint = new Point(_catPicGraphic.Width / 2, _catPicGraphic.Height / 2);
					_dogPicGraphic.RegPoint = new Point(_dogPicGraphic.Width / 2, _dogPicGraphic.Height / 2);
					_catPicGraphic.Location = new Point(196, 523.25);
					_dogPicGraphic.Location = new Point(606, 523.25);
					_catPicGraphic.Visible = false;
					_dogPicGraphic.Visible = false;
					_introVideo.Location = Point.Origin;
					break;
				case 3:
					StateManager.WaitFor(_introVideo.Play());
					break;
				case 4:
					// The Disposed handlers are attached before Dispose, so the demo pieces appear
					// only once the first video is gone.
					_introVideo.Disposed += (sender, args) => _dogPicGraphic.Visible = true;
					_introVideo.Disposed += (sender, args) => _catPicGraphic.Visible = true;
					_introVideo.Disposed += (sender, args) => _speechBubbleGraphic.Visible = true;
					_introVideo.Disposed += (sender, args) => _screenshotGraphic.Visible = true;
					// Makes a repeat of the last instruction replay the drag prompt during the
					// demo.
					AudioManager.SetLastInstruction(_dragYourAnswerRuthAudio);
					_introVideo.Dispose();

					_introPartTwoVideo = InitializeVideo("instruction_vid2");

					break;
				case 5:
					// On the first pass the demo is still running, so play jumps to state 3.
					// Correct_State4 comes back to interaction 5 with _duringVideo false, and only
					// then does the rest of this step hide the demo.
					if (_duringVideo)
					{
						StateManager.GoToState(NonGuidedPlayState);
						break;
					}

					_speechBubbleGraphic.Visible = false;
					_catPicGraphic.Visible = false;
					_dogPicGraphic.Visible = false;
					_screenshotGraphic.Visible = false;
					_catIconGraphic.Visible = false;
					_introPartTwoVideo.Location = new Point(0, 0);

					break;
				case 6:
					StateManager.WaitFor(_introPartTwoVideo.Play());
					break;
				case 7:
					// The splash video is created inside the Disposed handler, so step 8 depends
					// on that handler having run.
					_introPartTwoVideo.Disposed += delegate { _splashScreenVid = InitializeVideo("splash_screen"); };
					_introPartTwoVideo.Dispose();
					break;
				case 8:
					_splashScreenVid.Location = new Point(0, 0);
					StateManager.WaitFor(_splashScreenVid.Play());
					break;
				case 9:
					// The background is shown and the activity video is created only when the
					// splash video is disposed. Step 10 then plays that video.
					_splashScreenVid.Disposed += delegate { _backgroundGraphic.Visible = true; _whenRuthAskedMeWhyVideo = InitializeVideo("activity_vid"); };
					_splashScreenVid.Dispose();
					break;
				case 10:
					_whenRuthAskedMeWhyVideo.Location = new Point(0, 0);
					StateManager.WaitFor(_whenRuthAskedMeWhyVideo.Play());
					break;
				case 11:
					_whenRuthAskedMeWhyVideo.Dispose();
					StateManager.GoToState(TutorialState);
					return;
				default:
					// Any interaction outside 0 to 11 repeats the current one.
					StateManager.RepeatInteraction(); 
					return;
			}
		}
		#endregion
		#region Interaction 0 - 4
		/// <summary>
		/// State 7 - Intro State without the intro videos. Leads to the State 2 Section
		/// </summary>
		[State(SansIntroductionState)]
		public void SansIntro_State7()
		{
			// Same splash-screen and activity-video sequence as steps 8 to 11 of state 1, without
			// the cat/dog demo, ending in the tutorial.
			switch (StateManager.Interaction)
			{
				case 0:
					_backgroundGraphic = InitializeGraphic("background1");
					_splashScreenVid = InitializeVideo("splash_screen");

					break;
				case 1:
					_backgroundGraphic.Location = new Point(0,0);
					_splashScreenVid.Location = new Point(0,0);
					StateManager.WaitFor(_splashScreenVid.Play());

					break;
				case 2:
					// As in state 1, the activity video exists only after this Disposed handler
					// runs, and step 3 depends on it.
					_splashScreenVid.Disposed += delegate {_backgroundGraphic.Visible = true; _whenRuthAskedMeWhyVideo = InitializeVideo("activity_vid"); };
					_splashScreenVid.Dispose();


					break;
				case 3:
					_whenRuthAskedMeWhyVideo.Location = new Point(0, 0);
					
                        StateManager.WaitFor(_whenRuthAskedMeWhyVideo.Play());
					

					break;
				case 4:
					_whenRuthAskedMeWhyVideo.Dispose();
					StateManager.GoToState(TutorialState);
					return;
				default:
					StateManager.RepeatInteraction(); return;
			}
		}
		#endregion
		#endregion
		
		#region State 2
		#region Interaction 0 - 7
		/// <summary>
		/// State 2 - Tutorial State. Leads to the State 3 Section
		/// </summary>
		[State(TutorialState)]
		public void Tutorial_State2()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Must exist before SetTheLegs, which stores each leg's starting point in it.
					_tableLegChosenPoints = new Point[4];
					// _setNum is still 0 here, so these are the tutorial point and the cat
					// sentences.
					_pointAudio = SetThePointAudio(_setNum);
					_tutorialAudios = SetTutorialAudios();
					_letsPutThatOnTableTopAudio = InitializeAudio("Instruct28", audioType: AudioType.Likeness_Classification);
					_tableTopGraphic = InitializeGraphic("table_top");
					_tableTopGraphic.ZIndex = 1;
					_tableTopText = InitializeText("Cats make better pets because…");
					// SetTheLegs ignores the array passed in and returns four new legs.
					_tableLegGraphics = SetTheLegs(_tableLegGraphics);

					break;
				case 1:
					// Sets the pivots the legs later rotate around in MoveTableLeg, dims them to
					// .5 and enables them.
					PlaceTheLegs();
					_tableTopGraphic.Location = new Point(130, 10);
					_tableTopText.ZIndex = 2;
					_tableTopText.TextAlignment = TextAlignment.Center;
					_tableTopText.Width = 500;
					// The point text moves onto the table top only when this audio stops.
					_letsPutThatOnTableTopAudio.Stopped += delegate { _tableTopText.Location = new Point(150, 35); };
					StateManager.WaitFor(AudioManager.Play(_letsPutThatOnTableTopAudio));
					break;
				case 2:
					// Boxes are created here, and PlaceTheChoices positions them in the next step.
					_theChoiceBoxes = SetUpTheBoxes(_theChoiceBoxes);
					StateManager.WaitFor(AudioManager.Play(_tutorialAudios[0]));
					break;

				case 3:
					PlaceTheChoices();
					StateManager.WaitFor(AudioManager.Play(_tutorialAudios[1]));
					break;
				case 4:
					// Both handlers are attached before clips 3 and 7 play. Clip 3 highlights the
					// first choice, and clip 7 makes it flash as the drag cue.
					_tutorialAudios[3].Started += delegate { HighlightableHelperMethods.Highlight(_theChoiceBoxes[0].ChoiceText); };
					_tutorialAudios[7].Started += (sender, args) => HighlightableHelperMethods.StartFlashing(_theChoiceBoxes[0].ChoiceText);
					StateManager.WaitFor(AudioManager.Play(_tutorialAudios[2]));
					break;

				case 5:
					// Reads the tutorial point and the first choice aloud, between tutorial clips
					// 3 to 5 and clip 6.
					StateManager.WaitFor(AudioManager.Play(new AudioSequence(_tutorialAudios[3], _tutorialAudios[4], _tutorialAudios[5],
						_pointAudio, _theChoiceBoxes[0].ChoiceAudio, _tutorialAudios[6])));

					break;
				case 6:
					StateManager.WaitFor(AudioManager.PlayInstruction(_tutorialAudios[7]));
					break;
				case 7:
					// All Set up
					foreach (var t in _theChoiceBoxes)
					{
						// In the tutorial only the first box, a correct one, can be dragged.
						// NonGuidedPlay enables the rest after the first correct drop.
						if (t.TheBox != _theChoiceBoxes[0].TheBox)
						{
							t.TheBox.Disable();
						}
						if (t.TheBox == _theChoiceBoxes[0].TheBox)
						{
							t.TheBox.Enable();
						}
					}
					// The legs stay enabled as drop targets when play moves on.
					foreach (var t in _tableLegGraphics)
					{
						t.Enable();
					}
					StateManager.GoToState(NonGuidedPlayState);
					break;
				default: StateManager.RepeatInteraction(); return;
			}
			
		}
		#endregion
		#endregion
		#region State 3
		#region Interaction 0 <-> 2
		/// <summary>
		/// State 3 - Non-Guided play letting the user drag freely. Leads to the State 4 or State 5 Section
		/// </summary>
		[State(NonGuidedPlayState)]
		public void NonGuidedPlay_State3()
		{
			switch (StateManager.Interaction)
			{
				// A correct drop triggers "Correct_State4", an incorrect one triggers "Incorrect_State5"
				case 0:
					if (!_duringVideo)
					{
						// While clip 7 plays, every leg blinks at full opacity, and it returns to
						// half opacity when the clip stops.
						foreach (var legGraphic in _tableLegGraphics)
						{
							_tutorialAudios[7].Started += (sender, args) =>
								{
									legGraphic.StartBlinking();
									legGraphic.Opacity = 1;
								};
							_tutorialAudios[7].Stopped += (sender, args) =>
								{
									legGraphic.StopBlinking();
									legGraphic.Opacity = .5;
								};
						}

						// After the first correct tutorial drop with no misses, every box except
						// the first becomes draggable.
						if (_numTimesCorrect == 1 && (_setNum == 0 && _numTimesIncorrect == 0))
						{
							foreach (var t in _theChoiceBoxes)
							{
								if (t.TheBox != _theChoiceBoxes[0].TheBox)
								{
									t.TheBox.Enable();
								}
                                
							}
						}
						// Point audio exists only for DataSet 1 or 2 or for the tutorial set.
						// Otherwise it is null, and step 1 and PointTextOnPressBegan skip it.
						if (DataSet == 1 || DataSet == 2 || _setNum == 0)
						{
							_pointAudio = SetThePointAudio(_setNum);
						}
						else
						{
							_pointAudio = null;
						}
						// Clearing the last touched leg stops the previous drop's leg from
						// counting as a hit.
						_lastTouchedGraphic = null;
					}else
					{
                        // Demo branch: the cat, dog and speech bubble become interactive, and the
                        // bubble flashes while the drag prompt plays.
                        _catPicGraphic.Enable();
						_dogPicGraphic.Enable();
						_speechBubbleGraphic.Enable();
						_dragYourAnswerRuthAudio.Started += (sender, args) => { _speechBubbleGraphic.StartFlashing(); };
						_dragYourAnswerRuthAudio.Stopped += (sender, args) => { _speechBubbleGraphic.StopFlashing(); };
					}
					break;
				
				case 1:
					if (!_duringVideo)
					{
						// The point is read only at the start of a data-driven set, before any
						// correct drop.
						if (_numTimesCorrect == 0 && _setNum >= 1)
						{
							if (_pointAudio != null)
							{
								StateManager.WaitFor(AudioManager.Play(_pointAudio));
							}
						}
					}
					else
					{
						break;
					}
					break;
				case 2:
					if (!_duringVideo)
					{
						
						foreach (var t in _theChoiceBoxes)
                        {
                            
                            // Removing each handler before adding it again keeps one subscription
                            // per box, even though this step runs every time play returns to state
                            // 3.
                            t.TheBox.PressMoved -= TextOnPressMoved;
							t.TheBox.PressEnded -= TextOnPressEnded;
							t.TheBox.PressBegan -= TextOnPressBegan;
                            t.TheBox.PressMoved += TextOnPressMoved;
							t.TheBox.PressEnded += TextOnPressEnded;
							t.TheBox.PressBegan += TextOnPressBegan;
						}
						// Tapping the point text on the table top replays the point audio through
						// PointTextOnPressBegan.
						_tableTopText.PressBegan -= PointTextOnPressBegan;
						_tableTopText.PressBegan += PointTextOnPressBegan;
						_tableTopText.Enable();
					}
					else
					{
						//Assign the methods to the text boxes that were setup
						_catPicGraphic.PressEnded -= TextOnPressEnded;
						_catPicGraphic.PressMoved -= TextOnPressMoved;
						_dogPicGraphic.PressEnded -= TextOnPressEnded;
						_dogPicGraphic.PressMoved -= TextOnPressMoved;
						_catPicGraphic.PressEnded += TextOnPressEnded;
						_catPicGraphic.PressMoved += TextOnPressMoved;
						_dogPicGraphic.PressEnded += TextOnPressEnded;
						_dogPicGraphic.PressMoved += TextOnPressMoved;
					}
					EnableUserInput(15000, false);
                    
					break;
				default: StateManager.RepeatInteraction(); return;
			}
			
		}
		#endregion
		#endregion

		#region State 4
		#region Interaction 0 <-> 8

		/// <summary>
		/// State 4 - Correct Answer section. Leads back to State 3, or to the Fin State after the last set
		/// </summary>
		[State(CorrectAnswerState)]
		public void Correct_State4()
		{

			switch (StateManager.Interaction)
			{
				case 0:

					if (!_duringVideo)
					{
						// A count of 0 in set 0 happens only on the first correct drop of the
						// activity, so these feedback assets are loaded once.
						if (_numTimesCorrect == 0 && _setNum == 0)
						{
							_correctAnswerAudio = InitializeAudio("Correct_SFX", audioType: AudioType.Library_Temporary);
							_goodJobAudio = InitializeAudio("Instruct15", audioType: AudioType.Likeness_Classification);
							_putItTogetherAudio = InitializeAudio("Instruct16", audioType: AudioType.Likeness_Classification);
							_lookAtAnotherPointAudio = InitializeAudio("Instruct25", audioType: AudioType.Likeness_Classification);
							_looksLikeGoodReasonAudio = InitializeAudio("Instruct10", audioType: AudioType.Likeness_Classification);
							_findAnotherReasonAudio = InitializeAudio("Instruct11", audioType: AudioType.Likeness_Classification);
							_findAGoodReasonAudio = InitializeAudio("Instruct27", audioType: AudioType.Likeness_Classification);


							_paragraphBackGraphic = InitializeGraphic("paragraph_box");
							// The paragraph text is a child of the paragraph box and stays hidden
							// until VoltronParagraph moves the box into view.
							_paragraphText = InitializeText("", _paragraphBackGraphic);
							_paragraphBackGraphic.Visible = false;
						}

						// The count goes up before the checks below, so a value of 1 in the next
						// steps means this was the first correct drop.
						_numTimesCorrect++;
						DisableUserInput(true);
						if (_setNum != 0)
						{
							answerOrder.Add(_theChoiceBoxes[(int)_lastPressedText.Vars["Index"]]);
							// A correct drop counts toward the score only when fewer than two
							// wrong drops were made on this point. Incorrect_State5 stops counting
							// misses at 3.
							if (_numTimesIncorrect < 2)
							{
								// Example: a set with one early miss gives _quest1Poss 1 from the
								// miss, then 4 more on the correct drops, so 4 of 5. A set with no
								// misses gives 4 of 4.
								_quest1Poss++;
								_quest1Cor++;
							}
						}

						// Waits until the leg has rotated and moved under the table top.
						StateManager.WaitFor(MoveTableLeg(_lastTouchedGraphic));
					}
					else
					{
						// Demo branch: the cat was dropped on the bubble.
						_thatsRightCatsAudio = InitializeAudio("Cat_choice", audioType: AudioType.Likeness_Classification);
						DisableUserInput(true);
					}
					break;
				case 1:
					if (!_duringVideo)
					{
						// The first correct tutorial drop gets the sound plus a spoken "good
						// reason". Later drops get only the sound effect.
						if (_numTimesCorrect == 1 && _setNum == 0)
						{

							StateManager.WaitFor(AudioManager.Play(new AudioSequence(_correctAnswerAudio, _looksLikeGoodReasonAudio)));
						}
						else
						{
							StateManager.WaitFor(AudioManager.PlaySfx(_correctAnswerAudio));
						}

					}
					else
					{
						StateManager.WaitFor(AudioManager.Play(_thatsRightCatsAudio));
					}
					break;
				case 2:
					if (!_duringVideo)
					{
						if (_numTimesCorrect == 1 && _setNum == 0)
						{
							AudioManager.SetLastInstruction(_findAnotherReasonAudio);
							StateManager.WaitFor(AudioManager.Play(_findAnotherReasonAudio));
						}
						else if (_numTimesCorrect < 4 && _setNum == 0 || _setNum != 0)
						{
							AudioManager.SetLastInstruction(_findAGoodReasonAudio);
						}

						// The fourth correct drop ends the set. _setNum goes up here, so steps 3
						// to 8 already see the next set's number. The paragraph box waits below
						// the screen at y 600 and slides up in VoltronParagraph.
						if (_numTimesCorrect >= 4)
						{
							_setNum++;
							_paragraphBackGraphic.Resize(400, 340);
							_paragraphBackGraphic.Location = new Point(200, 600);
							_paragraphBackGraphic.ZIndex = 1;

						}
					}
					else
					{
						// The demo is done, so play returns to state 1 at step 5 to hide the demo
						// and play the second intro video.
						_duringVideo = false;
						StateManager.GoToState(IntroductionState, 5);
						break;
					}
					break;
				case 3:

					// Fewer than four correct drops returns to free play, and neither check below
					// applies, since both need four.
					if (_numTimesCorrect < 4)
					{
						StateManager.GoToState(NonGuidedPlayState);
					}

					// A _setNum of 1 means the tutorial set was just finished, so the "put it
					// together" line follows "good job".
					if (_setNum == 1 && _numTimesCorrect >= 4)
					{
						StateManager.WaitFor(AudioManager.Play(new AudioSequence(_goodJobAudio, _putItTogetherAudio)));

					}
					if (_setNum != 1 && _numTimesCorrect >= 4)
					{
						StateManager.WaitFor(AudioManager.Play(_goodJobAudio));

					}
					break;

				case 4:
					// Because _setNum has already gone up, finishing the tutorial shows paragraph
					// 1, set 1 shows paragraph 2 and set 2 shows paragraph 3.
					StateManager.WaitFor(VoltronParagraph(_setNum));


					break;
				case 5:
					foreach (var t in _theChoiceBoxes)
					{
						t.ChoiceText.Visible = false;
					}
					_tableTopText.Visible = false;
					_paragraphText.Visible = true;
					
                    // Without paragraph audio, the wait grows with the text length. For example,
                    // 120 characters gives (int)(0.75 × 120) = 90, and 90 × 90 = 8100 passed to
                    // Delay.
                    if (DataSet == 1 || DataSet == 2)
					{
						StateManager.WaitFor(AudioManager.Play(_paragraphAudio));
					}
					else
					{
						StateManager.WaitFor(Delay((int)(.75 * _paragraphText.GetText().Length) * 90));
					}

					break;
				case 6:
					// After the third set (_setNum 3) the activity ends. Otherwise the next point
					// is introduced.
					if (_setNum < 3)
					{
						StateManager.WaitFor(AudioManager.Play(_lookAtAnotherPointAudio));

					}
					else
					{
						StateManager.GoToState(FinState);
					}
					break;
				case 7:
					_paragraphBackGraphic.Visible = false;

					// Rebuilds the table and boxes for the new _setNum and clears both counters.
					Reset(_setNum, false);
					break;
				case 8:
					// The new boxes get random slots. Clearing the point audio leaves
					// NonGuidedPlay step 0 to decide whether the new set has one.
					PlaceTheChoices();
					_tableTopText.Visible = true;
					_pointAudio = null;						
					StateManager.GoToState(NonGuidedPlayState);
					break;
				default: StateManager.RepeatInteraction(); return;
			}
			
		}
		#endregion
		#endregion

		#region State 5
		#region Interaction 0 <-> 5
		/// <summary>
		/// State 5 - Incorrect Answer section where the game goes back to 3
		/// </summary>
		[State(IncorrectAnswerState)]
		public void Incorrect_State5()
		{

			switch (StateManager.Interaction)
			{
				case 0:
					if (!_duringVideo)
					{
						// These clips are loaded again on each entry into the state.
						_incorrectAnswerAudio = InitializeAudio("Incorrect_SFX", audioType: AudioType.Library_Temporary);
						_doesntAnswerWhyAudio = InitializeAudio("Instruct14", audioType: AudioType.Likeness_Classification);
						_waitAMinuteAudio = InitializeAudio("Instruct12", audioType: AudioType.Likeness_Classification);
						_doesThatHelpMeUnderstandAudio = InitializeAudio("Instruct13", audioType: AudioType.Likeness_Classification);
						// The miss count is capped at 3. This keeps later misses from adding to
						// _quest1Poss more than twice per point.
						if (_numTimesIncorrect < 3)
						{
							// Example: with three misses in a set, _quest1Poss goes up only on the
							// first two, and correct drops after the second miss add nothing to
							// the score.
							_numTimesIncorrect++;
						}
						DisableUserInput(true);
						if (_setNum != 0)
						{
							// Wrong drops are recorded for the responses too, but only in the
							// data-driven sets.
							answerOrder.Add(_theChoiceBoxes[(int)_lastPressedText.Vars["Index"]]);
							if (_numTimesIncorrect <= 2)
							{
								_quest1Poss++;
							}
						}
                        
                        
                       
						break;
                        
					}
					else
					{
						_noISaidDogsAudio = InitializeAudio("Dog_choice", audioType: AudioType.Likeness_Classification);
						DisableUserInput(true);
						break;
					}
				case 1:
					if (!_duringVideo)
					{
						if (_numTimesIncorrect == 1 && _setNum == 0)
						{
							// The first tutorial miss gets a full explanation that repeats the
							// point and the chosen reason. Step 2 then skips the generic feedback
							// in steps 3 and 4.
							StateManager.WaitFor(AudioManager.Play(new AudioSequence(_incorrectAnswerAudio, _waitAMinuteAudio, _pointAudio, _theChoiceBoxes[(int)_lastPressedText.Vars["Index"]].ChoiceAudio, _doesThatHelpMeUnderstandAudio)));
						}
					}
					else
					{
						StateManager.WaitFor(AudioManager.Play(_noISaidDogsAudio));
					}
					break;
				case 2:
					if (!_duringVideo)
					{
						if (_numTimesIncorrect == 1 && _setNum == 0)
						{
							// Jumps straight to step 5, so the first tutorial miss does not also
							// hear the generic feedback.
							StateManager.GoToInteraction(5);
						}
					}
					else
					{
						// Demo branch: after the dog is refused, play goes back to free-play step
						// 2, which rewires the drag handlers.
						StateManager.GoToState(NonGuidedPlayState, 2);
					}
					break;
				case 3:
					StateManager.WaitFor(AudioManager.Play(_incorrectAnswerAudio));
					break;
				case 4:
					StateManager.WaitFor(AudioManager.Play(_doesntAnswerWhyAudio));
					break;
				case 5:
					//Call NonGuided Play once more
					StateManager.GoToState(NonGuidedPlayState);
					break;
				default: StateManager.RepeatInteraction(); return;
			}
			
		}
		#endregion
		#endregion

		#region State 6
		#region Interaction 0 -> 4
		/// <summary>
		/// State 6 - Fin State where the scores are recorded and the activity ends
		/// </summary>
		[State(FinState)]
		public void Fin_State6()
		{

			switch (StateManager.Interaction)
			{
				case 0:
					_greatJobAudio = InitializeAudio("Instruct26", audioType: AudioType.Likeness_Classification);
					
					_letsGoAudio = InitializeAudio("InstructLetsGo", audioType: AudioType.Likeness_Classification);
					// With finished set, Reset only hides the remaining boxes and texts.
					Reset(0, true);
					break;
				case 1:
					NavBar.EnableButton(NavBarButton.LPDRMenuButton, false); //disable the menu button
					// Both counters are cast to short for the report, and the responses come from
					// answerOrder through SetResponses.
					_skillDict.Add(_leData[0].Skill, new ActivityPercentageData()
					{
						NumCorrect = (short)_quest1Cor,
						NumPossible = (short)_quest1Poss,
						Responses = SetResponses(answerOrder)
					});
					break;
				case 2:
					SetPercentageScoresData(_skillDict);
				    // The menu button flashes only while the closing prompt plays.
				    _letsGoAudio.Started += (sender, args) => { NavBar.StartFlashing(NavBarButton.LPDRMenuButton); };
                    _letsGoAudio.Stopped += (sender, args) => { NavBar.StopFlashing(NavBarButton.LPDRMenuButton); };
				    break;
				case 3:
					StateManager.WaitFor(AudioManager.Play(_greatJobAudio));
					break;

				case 4:

					NavBar.LegacyShow(false, false);
					StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio));
					EnableUserInput(15000, false);
					break;
				default: StateManager.RepeatInteraction(); return;
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// Text On Press Moved, This method is the event handler for drag event (enables dragging of the box graphic container)
		/// When dragging over the table leg, the table leg becomes highlighted.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TextOnPressMoved(object sender, PressEventArgs e)
		{
			if (!_duringVideo)
			{
                // The sender is the box graphic, and its first child is the choice text.
                IGraphic textBox = (IGraphic)sender;
				IText textForBox = (IText)textBox.Children[0];

				//Enable dragging
				textBox.Dragging.IsEnabled = true;

				//Check to see if the textBox is dragged over a table leg
				//Highlight when they collide
				foreach (var legGraphic in _tableLegGraphics)
				{
					// Legs that already hold a correct answer are disabled, so they can no longer
					// light up.
					if (legGraphic.IsEnabled)
					{
						if (textBox.IsCollidingWith(legGraphic))
						{
							// A leg becomes the current target only when none is lit. While one
							// leg is lit, touching a second leg does not take over.
							if ((_lastTouchedGraphic == null) || (_lastTouchedGraphic.Opacity <= .5))
							{
								_lastTouchedGraphic = legGraphic;
								_lastTouchedGraphic.Opacity = 1;
							}
						}
						else
						{
							// Moving off a leg dims it back to .5, which lets another leg take
							// over and makes a drop at that moment count as a miss.
							legGraphic.Opacity = .5;
							if (_lastTouchedGraphic == legGraphic)
							{
								_lastTouchedGraphic = legGraphic;
							}
						}
					}
				}
			}
			else
			{
				var touchedObject = (IGraphic)sender;
				touchedObject.Dragging.IsEnabled = true;
				// Demo branch: the speech bubble is highlighted only while the dragged picture
				// overlaps it.
				if (touchedObject.IsCollidingWith(_speechBubbleGraphic))
				{
					_speechBubbleGraphic.Highlight();
				}
				else
				{
					_speechBubbleGraphic.Unhighlight();
				}
			}
		}

		/// <summary>
		/// Text On PressEnded, this is the event handler for the drag stop method (position and boundaries of the box associated with the table leg) 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TextOnPressEnded(object sender, PressEventArgs e)
		{
			if (!_duringVideo)
			{
				var theBox = (IGraphic)sender;
				IText theText = null;
				// The text is read only if the box has a child. Without one, the box neither snaps
				// home nor counts as a selection.
				if (theBox.Children.Count > 0)
				{
					theText = (IText)theBox.Children[0];
					theText.Unhighlight();
				}

				// If no leg is lit, the box returns to its home slot, dragging is switched off and
				// nothing is scored.
				if ((_lastTouchedGraphic == null) || (_lastTouchedGraphic.Opacity <= .5))
				{
					if (theText != null)
					{
						theBox.Location = _theChoiceBoxes[(int)theBox.Vars["Index"]].OriginPoint;
					}
					theBox.Dragging.IsEnabled = false;
					return;
				}

				if ((_lastTouchedGraphic.Opacity > .5) && (theText != null))
				{
					SelectionHandler(theBox, theText, _lastTouchedGraphic);
				}
			}
			else
			{
				IGraphic theBox = (IGraphic) sender;
				if (!theBox.IsCollidingWith(_speechBubbleGraphic))
				{
					// Demo branch: a picture dropped off the bubble snaps back to its start
					// position, the cat on the left and the dog on the right.
					theBox.Location = (theBox == _catPicGraphic) ? new Point(196, 523.25) : new Point(606, 523.25);
					theBox.Dragging.IsEnabled = false;
					return;
				}
				SelectionHandler(theBox, null, _speechBubbleGraphic);
			}
		}

		/// <summary>
		/// Text On PressBegan, this is the event handler for the drag actions lowest level (when pressed down) 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="pressEventArgs"></param>
		private void TextOnPressBegan(object sender, PressEventArgs pressEventArgs)
		{
			if (!_duringVideo)
			{
				var theBox = (IGraphic)sender;
				var theText = (IText)theBox.Children[0];
				theText.Highlight();
				// Choice audio is spoken on press only for DataSet 1 or 2.
				if (DataSet == 1 || DataSet == 2)
				{
					AudioManager.Play(_theChoiceBoxes[(int)theBox.Vars["Index"]].ChoiceAudio);
				}
			}
		}
		private void PointTextOnPressBegan(object sender, PressEventArgs e)
		{
			// The point audio is null in sets that have none, so tapping the table top does
			// nothing then.
			if (_pointAudio != null)
			{
				AudioManager.Play(_pointAudio);
			}
		}

		/// <summary>
		/// Selection Handler - To figure out whether the user dropped a good or a bad choice
		/// </summary>
		/// <param name="theSelectedBox"></param>
		/// <param name="theSelectedText"></param>
		/// <param name="theCollidedGraphic"></param>
		private void SelectionHandler(IGraphic theSelectedBox, IText theSelectedText, IGraphic theCollidedGraphic)
		{
			if (!_duringVideo)
			{
				// Correctness is looked up by the index stored in the box's Vars, so indices 0 to
				// 3 are right answers.
				if (_theChoiceBoxes[(int)theSelectedBox.Vars["Index"]].Correct)
				{

					// Stops the tutorial flashing on the first choice before the steady highlight
					// is applied.
					if (theSelectedText.IsFlashing)
					{
						theSelectedText.Unhighlight();
						theSelectedText.StopFlashing();
					}

					theSelectedText.Highlight();

					// Array.IndexOf finds the leg, and SetChosenBoxes maps it to the spot under
					// the table top.
					theSelectedBox.Location = SetChosenBoxes(Array.IndexOf(_tableLegGraphics, theCollidedGraphic));

					// The placed box and its leg are both disabled, so neither can be used again
					// in this set.
					theSelectedBox.Disable();

					theCollidedGraphic.Opacity = 1;

					theCollidedGraphic.Disable();
					_lastPressedText = theSelectedBox;
					StateManager.GoToState(CorrectAnswerState);
				}

				else
				{
					// A wrong box goes home and is disabled with its text dimmed, so each wrong
					// choice can be tried only once per set. The leg dims so it is free again.
					theSelectedBox.Location = _theChoiceBoxes[(int)theSelectedBox.Vars["Index"]].OriginPoint;
					theSelectedText.Disable(true);
					theSelectedBox.Disable();
					theCollidedGraphic.Opacity = .5;
					_lastPressedText = theSelectedBox;
					StateManager.GoToState(IncorrectAnswerState);
				}
			}else
			{
				
				_speechBubbleGraphic.Unhighlight();
				if (theSelectedBox == _catPicGraphic)
				{
					// The cat icon appears at a fixed offset (59, 56) from the bubble's location,
					// and the dragged cat picture is hidden.
					_catIconGraphic.Location = new Point(_speechBubbleGraphic.Location.X + 59, _speechBubbleGraphic.Location.Y + 56);
					theSelectedBox.Visible = false;
					StateManager.GoToState(CorrectAnswerState);
				}
				else
				{
					// The dog picture is disabled and sent home, so only the cat can be tried
					// after this.
					theSelectedBox.Disable(true);
					theSelectedBox.Location = new Point(606, 523.25);					
					StateManager.GoToState(IncorrectAnswerState);
				}
			}
		}
        
		/// <summary>
		/// Reset
		/// 
		/// Resets the table and the choices for the next point, or hides the choices when finished
		/// </summary>
		/// <param name="timesThru"></param>
		/// <param name="finished"></param>
		private void Reset(int timesThru, bool finished)
		{
			if (!finished)
			{
				// In practice timesThru is the new _setNum: 1 shows _leData[0].Point and 2 shows
				// _leData[1].Point. Any other value leaves the text unchanged, except 0, which
				// restores the tutorial point.
				switch (timesThru)
				{
					case 0:
						_tableTopText.SetText("Cats make better pets because…");
						break;
					case 1:
						_tableTopText.SetText(_leData[timesThru - 1].Point);
						break;
					case 2:
						_tableTopText.SetText(_leData[timesThru - 1].Point);
						break;
				}
				_tableTopText.Location = new Point(150, 35);
				// Legs go back to their recorded starting points, unrotated, enabled and dimmed,
				// so they can take the next set's answers.
				for (int i = 0; i < _tableLegGraphics.Length; i++)
				{
					_tableLegGraphics[i].Location = _tableLegChosenPoints[i];
					_tableLegGraphics[i].Rotation = 0;
					_tableLegGraphics[i].Enable();
					_tableLegGraphics[i].Opacity = .5;
				}

				foreach (var t in _theChoiceBoxes)
				{
					// The old boxes and texts are disposed before SetUpTheBoxes builds six new
					// ones for the current _setNum.
					t.TheBox.Dispose();
					t.ChoiceText.Dispose();
					if (DataSet == 1 || DataSet == 2 || _setNum == 1)
					{
						t.ChoiceAudio.Dispose();
					}
				}

				_theChoiceBoxes = SetUpTheBoxes(_theChoiceBoxes);

				// Reset everything

				_numTimesIncorrect = 0;
				// Clearing both counters means the next set again needs four correct drops, and
				// misses are capped afresh.
				_numTimesCorrect = 0;
			}
			else
			{
				// At the end of the activity the choices are only hidden; the legs and the table
				// top stay as they are.
				foreach (var t in _theChoiceBoxes)
				{
					t.TheBox.Visible = false;
					t.ChoiceText.Visible = false;
				}
			}
		}

		/// <summary>
		/// Set Chosen Boxes
		/// 
		/// Gives the position of a choice box placed on the given table leg.
		/// </summary>
		/// <param name="indexOfLeg"></param>
		/// <returns></returns>
		private Point SetChosenBoxes(int indexOfLeg)
		{
			// Leg indices 0 to 3 map to x 100, 302, 502 and 700 at y 240. Any other index, such as
			// -1 from a failed IndexOf, returns (0, 0).
			Point tempPoint = new Point(0, 0);
			switch (indexOfLeg)
			{
				case 0:
					tempPoint = new Point(100, 240);
					break;
				case 1:
					tempPoint = new Point(302, 240);
					break;
				case 2:
					tempPoint = new Point(502, 240);
					break;
				case 3:
					tempPoint = new Point(700, 240);
					break;
			}
			return tempPoint;
		}

		/// <summary>
		/// Voltron Paragraph
		/// 
		/// Sets the paragraph text and audio for the given set and moves the paragraph box and the correct choices into place
		/// </summary>
		/// <param name="paragraphNum"></param>
		/// <returns></returns>
		private WaitEvent[] VoltronParagraph(int paragraphNum)
		{
			var tempWaitList = new List<WaitEvent>();
			_paragraphBackGraphic.Visible = true;
			_paragraphText.Visible = false;
			// Only the correct choices stay on screen to form the paragraph.
			foreach (var choice in _theChoiceBoxes)
			{
				if (!choice.Correct)
				{
					choice.ChoiceText.Visible = false;
					choice.TheBox.Visible = false;
				}
			}
			double difference;

			switch (paragraphNum)
			{
				// Paragraph 1 is the built-in cat paragraph with its own audio, always loaded.
				case 1:
					_paragraphText.SetText("Cats make better pets because cats are smart. Cats are clean. Cats are soft and cute. Cats can take care of themselves.");
					_paragraphAudio = InitializeAudio("Instruct24", audioType: AudioType.Likeness_Classification);
					break;
				case 2:
					// Paragraphs 2 and 3 read _leData[0] and _leData[1]. Their audio is loaded
					// only for DataSet 1 or 2, and otherwise Correct_State4 waits on a delay
					// instead.
					_paragraphText.SetText(_leData[paragraphNum - 2].Paragraph);
					if (DataSet == 1 || DataSet == 2)
					{
						_paragraphAudio = InitializeAudio("Paragraph1", audioType: AudioType.Likeness_Classification);
					}
					break;
				case 3:
					_paragraphText.SetText(_leData[paragraphNum - 2].Paragraph);
					if (DataSet == 1 || DataSet == 2)
					{
						_paragraphAudio = InitializeAudio("Paragraph2", audioType: AudioType.Likeness_Classification);
					}
					break;
			}
			_paragraphText.Width = _paragraphBackGraphic.Width - 50;
			// Text longer than 210 characters is set at 22 points, starting higher at y 35.
			// Shorter text uses 24 points at y 50.
			if (_paragraphText.GetText().Length > 210)
			{
				_paragraphText.Location = new Point(25, 35);
				_paragraphText.FontSize = 22;
			}
			else
			{
				_paragraphText.Location = new Point(25, 50);
				_paragraphText.FontSize = 24;
			}

			// The box rises from y 600 to 280 and the point text drops to y 400, each over 750.
			tempWaitList.Add(_paragraphBackGraphic.MoveTo(new Point(_paragraphBackGraphic.Location.X, 280), 750));
			tempWaitList.Add(_tableTopText.MoveTo(new Point(_tableTopText.Location.X, 400), 750));
			foreach (var choice in _theChoiceBoxes)
			{
				if (choice.Correct)
				{
					// Example: with the text at x 25 inside its box, difference is 175. Boxes on
					// legs 0 and 1 (box x below 400) move the text to x 200, and boxes on legs 2
					// and 3 move it to x -150, all at y 200.
					difference = 200 - choice.ChoiceText.Location.X;
					if (choice.TheBox.Location.X < 400)
					{
						tempWaitList.Add(choice.ChoiceText.MoveTo(new Point(choice.ChoiceText.Location.X + difference, 200), 750));
					}
					else
					{
						tempWaitList.Add(choice.ChoiceText.MoveTo(new Point(choice.ChoiceText.Location.X - difference, 200), 750));
					}
				}
			}

			// Every move is returned, so Correct_State4 waits until all of them finish.
			return tempWaitList.ToArray();
		}

		/// <summary>
		/// Moves the Legs of tables up - only used after the table leg has been dropped in the right spot
		/// </summary>
		/// <param name="leLeg"></param>
		/// <returns></returns>
		private WaitEvent[] MoveTableLeg(IGraphic leLeg)
		{
			var tempWaitList = new List<WaitEvent>();
			// Legs 0 and 1 turn 90 degrees and legs 2 and 3 turn -90 degrees around the pivots set
			// in PlaceTheLegs, each while moving to a fixed spot over 400. A leg not in the array
			// gives an empty list.
			switch (Array.IndexOf(_tableLegGraphics, leLeg))
			{
				case 0:
					tempWaitList.Add(leLeg.RotateTo(90, 400));
					tempWaitList.Add(leLeg.MoveTo(new Point(165, 179), 400));
					break;
				case 1:
					tempWaitList.Add(leLeg.RotateTo(90, 400));
					tempWaitList.Add(leLeg.MoveTo(new Point(300, 195), 400));
					break;
				case 2:
					tempWaitList.Add(leLeg.RotateTo(-90, 400));
					tempWaitList.Add(leLeg.MoveTo(new Point(475, 160), 400));
					break;
				case 3:
					tempWaitList.Add(leLeg.RotateTo(-90, 400));
					tempWaitList.Add(leLeg.MoveTo(new Point(625, 170), 400));
					break;
			}
			return tempWaitList.ToArray();
		}


		/// <summary>
		/// Sets the Point audio depending on which set was chosen
		/// </summary>
		/// <param name="timesThru"></param>
		/// <returns></returns>
		private IAudio SetThePointAudio(int timesThru)
		{
			IAudio thePoint = null;
			// Set 0 uses the tutorial clip, and sets 1 and 2 use Point1 and Point2. Any other
			// value returns null.
			switch (timesThru)
			{
				case 0:
					thePoint = InitializeAudio("Instruct17", audioType: AudioType.Likeness_Classification);
					break;
				case 1:
					thePoint = InitializeAudio("Point1", audioType: AudioType.Likeness_Classification);
					break;
				case 2:
					thePoint = InitializeAudio("Point2", audioType: AudioType.Likeness_Classification);
					break;

			}
			return thePoint;
		}

		/// <summary>
		/// Sets the Choice Audio depending on the set and the choice index
		/// </summary>
		/// <param name="numOfTimesThru"></param>
		/// <param name="theIndex"></param>
		/// <returns></returns>
		private IAudio SetTheChoiceAudio(int numOfTimesThru, int theIndex)
		{
			IAudio theChoiceAudio = null;
			// Clip names come from the set and the box index. For example, index 2 gives
			// Instruct20 in set 0 and Reason3_1 in set 1. Any other set returns null.
			switch (numOfTimesThru)
			{
				case 0:
					theChoiceAudio = InitializeAudio("Instruct" + (theIndex + 18), audioType: AudioType.Likeness_Library);
					break;
				case 1:
					theChoiceAudio = InitializeAudio("Reason" + (theIndex + 1) + "_1", audioType: AudioType.Likeness_Library);
					break;
				case 2:
					theChoiceAudio = InitializeAudio("Reason" + (theIndex + 1) + "_2", audioType: AudioType.Likeness_Library);
					break;
			}
			return theChoiceAudio;
		}

		/// <summary>
		/// Setting of the Tutorial Audios (8)
		/// </summary>
		/// <returns></returns>
		private IAudio[] SetTutorialAudios()
		{
			var tempListOfAudios = new List<IAudio>();
			// The loop runs i from 1 to 8 and loads Instruct2 to Instruct9, so array index n holds
			// Instruct(n+2).
			for (int i = 1; i < 9; i++)
			{
				tempListOfAudios.Add(InitializeAudio("Instruct" + (i + 1), audioType: AudioType.Likeness_Classification));
			}
			return tempListOfAudios.ToArray();
		}

		/// <summary>
		/// Set the Text (multiple positions)
		/// </summary>
		/// <param name="timesThru"></param>
		/// <param name="theIndex"></param>
		/// <param name="myChoiceBox"></param>
		/// <returns></returns>
		private IText SetTheTexts(int timesThru, int theIndex, IGraphic myChoiceBox)
		{
			var theText = InitializeText("", myChoiceBox);
			// In the data-driven sets, the text is AnswerList[index] of _leData[set - 1] at width
			// 179, and every box is enabled.
			if (timesThru != 0)
			{
				theText.SetText(_leData[timesThru - 1].AnswerList[theIndex]);
				theText.SetHighlightColor(Colors.DarkSlateBlue);
				myChoiceBox.ZIndex = 2;
				theText.Width = 179;
				if (DataSet == 1 || DataSet == 2)
				{
					theText.FontSize = 19;
				}
				else
				{
					theText.FontSize = 18;
				}
				myChoiceBox.Enable();
			}
			else
			{
				// In the tutorial set, sentences 0 to 3 are the true reasons and 4 and 5 are
				// distractors, matching Correct = i < 4. Only box 0 is enabled.
				switch (theIndex)
				{
					case 0:
						theText.SetText("Cats are clean.");
						myChoiceBox.Enable();
						break;
					case 1:
						theText.SetText("Cats are smart.");
						break;
					case 2:
						theText.SetText("Cats are soft and cute.");
						break;
					case 3:
						theText.SetText("Cats can take care of themselves.");
						break;
					case 4:
						theText.SetText("Hamsters live in cages.");
						break;
					case 5:
						theText.SetText("Dogs and cats fight sometimes.");
						break;
				}
				theText.SetHighlightColor(Colors.DarkSlateBlue);
				myChoiceBox.ZIndex = 2;
				theText.Width = 169;
				if (DataSet == 1 || DataSet == 2)
				{
					theText.FontSize = 19;
				}
				else
				{
					theText.FontSize = 18;
				}
			}
			theText.WordWrap = true;
			return theText;
		}

		/// <summary>
		/// Setting the legs of the table
		/// </summary>
		/// <param name="theLegs"></param>
		/// <returns></returns>
		private IGraphic[] SetTheLegs(IGraphic[] theLegs)
		{
			// Hardcoded all the components in the graphic. _tableLegChosenPoints store every location for each piece of art

			theLegs = new IGraphic[4];
			// The legs get fixed x positions 139, 339, 478 and 659 at y 240. Each position is also
			// copied into _tableLegChosenPoints for Reset.
			for (int i = 0; i < theLegs.Length; i++)
			{
				switch (i)
				{
					case 0:
						theLegs[i] = InitializeGraphic("table_leg1", null, true, true);
						theLegs[i].Location = new Point(139, 240);
						_tableLegChosenPoints[i] = theLegs[i].Location;
						break;
					case 1:
						theLegs[i] = InitializeGraphic("table_leg2", null, true, true);
						theLegs[i].Location = new Point(339, 240);
						_tableLegChosenPoints[i] = theLegs[i].Location;
						break;
					case 2:
						theLegs[i] = InitializeGraphic("table_leg3", null, true, true);
						theLegs[i].Location = new Point(478, 240);
						_tableLegChosenPoints[i] = theLegs[i].Location;
						break;
					case 3:
						theLegs[i] = InitializeGraphic("table_leg4", null, true, true);
						theLegs[i].Location = new Point(659, 240);
						_tableLegChosenPoints[i] = theLegs[i].Location;
						break;
				}
			}
			return theLegs;
		}

		/// <summary>
		/// Sets the registration points of the table legs and enables them
		/// </summary>
		private void PlaceTheLegs()
		{
			for (int i = 0; i < _tableLegGraphics.Length; i++)
			{
				// Legs 0 and 1 pivot on their right edge and legs 2 and 3 on their left edge, both
				// at half height, for the turns in MoveTableLeg.
				if (i < 2)
				{
					_tableLegGraphics[i].RegPoint = new Point(_tableLegGraphics[i].Width, _tableLegGraphics[i].Height / 2);
				}
				else
				{
					_tableLegGraphics[i].RegPoint = new Point(0, _tableLegGraphics[i].Height / 2);
				}
				_tableLegGraphics[i].Opacity = .5;
				_tableLegGraphics[i].Enable();
			}
		}

		/// <summary>
		/// Places the choice boxes at random positions (the first choice stays first in the tutorial set)
		/// </summary>
		private void PlaceTheChoices()
		{
			for (int i = 0; i < _theChoiceBoxes.Length; i++)
			{
				var choiceBox = _theChoiceBoxes[i].TheBox;
				choiceBox.RegPoint = new Point(choiceBox.Width / 2, choiceBox.Height / 2);
				// The index is drawn against the shrinking list, so six boxes take six distinct
				// slots.
				var theIndexToAccess = Random(0, _workingPointsList.Count);
				if (_setNum != 0)
				{
					choiceBox.Location = _workingPointsList[theIndexToAccess];
					choiceBox.Children[0].Location = new Point(25, 25);
					_workingPointsList.RemoveAt(theIndexToAccess);
					// Written through the array because ChoiceBox is a struct. The drop handlers
					// send boxes back to this point.
					_theChoiceBoxes[i].OriginPoint = choiceBox.Location;
				}
				else
				{
					// In the tutorial set, the first box always takes slot 0 at (145, 370). The
					// other boxes are random.
					if (i == 0)
					{
						theIndexToAccess = 0;
					}
					choiceBox.Location = _workingPointsList[theIndexToAccess];
					choiceBox.Children[0].Location = new Point(25, 25);
					_workingPointsList.RemoveAt(theIndexToAccess);
					_theChoiceBoxes[i].OriginPoint = choiceBox.Location;
				}
			}
			// Refills the slot list, so the next layout again has all six slots.
			_workingPointsList = new List<Point>(_originalPointsInitiaList);
		}

		/// <summary>
		/// Sets up the boxes containing the text in which you will drag and drop to make the correct answer for a given question
		/// </summary>
		/// <param name="leBoxes"></param>
		/// <returns></returns>
		private ChoiceBox[] SetUpTheBoxes(ChoiceBox[] leBoxes)
		{
			leBoxes = new ChoiceBox[6];
			for (int i = 0; i < leBoxes.Length; i++)
			{
				leBoxes[i].TheBox = InitializeGraphic("box_trans1");
				// The index stored in Vars is how every handler finds the ChoiceBox behind a
				// dragged graphic.
				leBoxes[i].TheBox.Vars = new Dictionary<string, object>()
				{
					{"Index", i}
				};
				leBoxes[i].ChoiceText = SetTheTexts(_setNum, i, leBoxes[i].TheBox);
				// Choice audio is loaded only for DataSet 1 or 2 or the tutorial set. Otherwise
				// ChoiceAudio keeps its default.
				if (DataSet == 1 || DataSet == 2 || _setNum == 0)
				{
					leBoxes[i].ChoiceAudio = SetTheChoiceAudio(_setNum, i);
				}

				leBoxes[i].Correct = i < 4;
			}
			return leBoxes;
		}

		/// <summary>
		/// Sets the Responses for the given dataset signified by the dynamic data
		/// </summary>
		/// <param name="responseList"></param>
		/// <returns></returns>
		private List<ActivityQuestionInfo> SetResponses(List<ChoiceBox> responseList)
		{
			// Converts answerOrder into one record per drop. AttemptNumber counts drops within a
			// question, and after the fourth correct drop the next question starts with attempts
			// from 1. Example: wrong, then four correct drops gives attempts 1 to 5 for question
			// 1.
			List<ActivityQuestionInfo> tempReturnResponses = new List<ActivityQuestionInfo>();

			//Variables for localized iteration
			short numCorrect = 0;
			short quest = 1;
			short tempAtt = 0;

			//Loop through entire responseList
			for (int k = 0; k < responseList.Count; k++)
			{
				// Response is 1 plus the position of the dropped text in the question's
				// AnswerList, so it runs from 1 upward, and text not found there gives 0.
				tempAtt++;
				tempReturnResponses.Add(new ActivityQuestionInfo()
				{
					AttemptNumber = tempAtt, //This refers to the "try" number i.e.
					QuestionNumber = quest,
					Response = (short)(1 + Array.IndexOf(_leData[quest - 1].AnswerList.ToArray(),
						responseList[k].ChoiceText.GetText()))
				});
				if (responseList[k].Correct)
				{
					numCorrect++;
				}
				// Question n reads _leData[n - 1], because answerOrder holds only drops from set 1
				// onward.
				if (numCorrect >= 4)
				{
					quest++;
					numCorrect = 0;
					tempAtt = 0;
				}
			}
			return tempReturnResponses;
		}

	}

}
