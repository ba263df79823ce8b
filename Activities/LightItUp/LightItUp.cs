using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.LightItUp
{
	[ProductFeature(Product.Imax)]
	[ActivityVisibility(ReleaseLevel.Wip, ReleaseVisibility.Admin)]
	public class LightItUp : Activity
	{
		protected const int IntroState = 1;
		protected const int PlayState = 2;
		protected const int CorrectState = 3;
		protected const int IncorrectState = 4;
		protected const int FinState = 5;

		private readonly LightItUpDataProvider _dynamicDataProvider;
		private readonly IProgressDotsFactory _progressDotsFactory;

		private readonly List<string> _glows = new List<string> { "Glow_Blue", "Glow_Green", "Glow_Orange", "Glow_Pink", "Glow_Yellow" };
		private readonly List<Point> _originalOriginPoints = new List<Point> { new Point(2, 52), new Point(2, 218), new Point(2, 382) };
		private IGraphic _backgroundGraphic;
		private IGraphic _sentenceBox;
		private IProgressDots _progressBar;
		private static List<QuaviTix.DynamicDataPOCOs.LightItUpPointData> _leData;
		private IAnimation _litUpAnimation;
		private IAnimation _cardFlip;
		private IAudio _rightAudio;
		private IAudio _wrongAudio;
		private IAudio _letsGoAudio;
		private IAudio _greatJobAudio;
		private IAudio _wayToLightUpAudio;
		private IAudio _correctSFX;
		private IAudio _incorrectSFX;
		private IAudio _glowSFX;
		private IAudio[] _instructAudios;
		private AudioSequence _correctAnswerSequence;
		private IText _correctSentence;
		private IVideo _introVid;
		private IParticleSystem _sentenceSparks;
		private IParticleSystem _sentenceStars;
		private IRectangleSprite _whiteFlash;

		private List<Point> _originList = new List<Point> { new Point(2, 52), new Point(2, 218), new Point(2, 382) };

		private Dictionary<string, ActivityPercentageData> _skillDict = new Dictionary<string, ActivityPercentageData>();
		private int _timesThru;
		private int _timesIncorrect;
		private int _quesCor;
		private int _quesPoss;
		private Point _lastTouchPoint;
		private List<PointCard> _choiceOrder = new List<PointCard>();

		private PointCard[] _thePointCards;
		private PointCard _reasonCard;
		private PointCard _selectedCard;
		private PointCard _lastTouchedCard;


		//Flag that is set to true when an item is picked to prevent releasing and pressing down on a card without dragging it
		private bool _justPressed;


		public LightItUp(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory)
			: base(dependencies)
		{
			_progressDotsFactory = progressDotsFactory;

			// Intializing Dynamic Data
			_dynamicDataProvider = new LightItUpDataProvider(DynamicDataProvider);
			_leData = _dynamicDataProvider.GetDatasetData(DataSet);
		}

		#region Properties

		protected PointCard[] test_thePointCards
		{
			get { return _thePointCards; }
		}

		protected PointCard test_reasonCard
		{
			get { return _reasonCard; }
		}

		protected PointCard test_selectedCard
		{
			get { return _selectedCard; }
		}

		protected int test_timesThru
		{
			get { return _timesThru; }
		}

		#endregion

		/// <summary>
		/// Load Assets and Intitialize Graphics.
		/// You have the option of using the SetupDialog Manager to
		/// run through a series of pre-intro tasks.[For example,
		/// Remembering the last time who selected and putting the
		/// current player back to that view.]Or you may want to
		/// explictely add configuration instructions in this state for
		/// your new activity.
		/// </summary>
		[State(IntroState)]
		public void Intro_State1()
		{
			switch (StateManager.Interaction) {
				case 0:
					_backgroundGraphic = InitializeGraphic("background");
					_sentenceBox = InitializeGraphic("box_complete");
					_introVid = InitializeVideo("intro_vid1");
					_instructAudios = SetInstructAudios();
					_glows.Shuffle(RandomFactory);
					_glowSFX = InitializeAudio("Glow_SFX", AudioType.SFX, AudioRequirement.Mandatory, true);

					// One progress dot per dataset entry. The play loop runs five rounds, so the
					// dataset should hold at least five.
					_progressBar = _progressDotsFactory.Create(_leData.Count, 3);

					StateManager.WaitFor(_progressBar.Download());
					break;
				case 1:
					_introVid.Location = Point.Origin;

					_progressBar.Initialize();

					//Sets the cards and dictates whether the point card holds the correct sentence
					_thePointCards = SetTheCards(false); //Hide the text initially
					_reasonCard = SetTheReason(false);

					foreach (PointCard point in _thePointCards) {
						var cardText = InitializeText("Point", point.TheCard);
						cardText.ZIndex = 3;
					}
					var reasonText = InitializeText("Reason", _reasonCard.TheCard);
					reasonText.ZIndex = 3;

					StateManager.WaitFor(_introVid.Play());
					break;
				case 2:
					foreach (PointCard point in _thePointCards) {
						// The label added last to each card is its text child, which is why the
						// last child is the one restyled here.
						var text = ((IText)point.TheCard.Children[point.TheCard.Children.Count - 1]);
						text.FontSize = 72;
						text.Location = new Point(70, 40);
					}
					var instructText = ((IText)_reasonCard.TheCard.Children[_reasonCard.TheCard.Children.Count - 1]);
					instructText.FontSize = 72;
					instructText.Location = new Point(35, 40);

					break;
				case 3:
					// Setting up the intro video
					_introVid.Disposed += (sender, args) => {
						_backgroundGraphic.Location = Point.Origin;
					};
					_introVid.Dispose();

					//Set the cards back to their original place and hide the point cards once the video is over
					PlaceTheCards(false);
					PlaceTheCards(true);

					//Create the sentence that forms from touched card and reason card
					_correctSentence = InitializeText(GetSentence(_reasonCard, _thePointCards[0]));
					_correctSentence.Width = 600;

					//Part 3: Move the point card to the correct location to illustrate that this is the correct movement and set the cards to the original locations
					_instructAudios[2].Started += (sender, args) => {
						foreach (PointCard point in _thePointCards) {
							point.TheCard.StartFlashing();
						}
					};
					_instructAudios[2].Stopped += (sender, args) => {
						foreach (PointCard point in _thePointCards) {
							point.TheCard.StopFlashing();
						}
					};
					//Part 4: Move the sentence back to the reason card to illustrate that this is how the sentence is formed and set the cards to the original locations
					_instructAudios[3].Started += (sender, args) => {
						_reasonCard.TheCard.StartFlashing();
					};
					_instructAudios[3].Stopped += (sender, args) => {
						_reasonCard.TheCard.StopFlashing();

						TutorialMovement();
					};
					StateManager.WaitFor(AudioManager.Play(_instructAudios[1]));
					break;
				case 4:
					_progressBar.Location = new Point(315, 560);
					StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instructAudios[2], _instructAudios[3], _instructAudios[4])));
					break;
				case 5:
					_sentenceBox.Visible = false;

					foreach (PointCard point in _thePointCards) {
						point.TheCard.Unhighlight();
						point.TrigBox.Visible = false;
						point.TheCard.Opacity = 1;
						point.TheCard.Location = point.OriginPoint;
						point.TheCard.Visible = true;
						point.Glow.Opacity = 0;
						point.TheCard.ZIndex = 1;
						// The second-to-last child of each card is removed, which drops the larger
						// intro label added earlier and leaves the card text.
						point.TheCard.Children[point.TheCard.Children.Count - 2].Dispose();
						point.TheText.Visible = true;
					}
					// The reason card's intro label was its last child and is removed here.
					_reasonCard.TheCard.Children[_reasonCard.TheCard.Children.Count - 1].Dispose();
					_reasonCard.TheCard.Visible = true;
					_reasonCard.TheText.Visible = true;

					AudioManager.SetLastInstruction(_instructAudios[4]);
					// Play starts at interaction 1, skipping the handler removal, because no touch
					// handlers are attached yet.
					StateManager.GoToState(PlayState, 1);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		/// <summary>
		/// Move on to next state when instructions are finished.
		/// </summary>
		[State(PlayState)]
		public void Play_State2()
		{
			switch (StateManager.Interaction) {
				case 0:
					//Disable the Cards and remove the card events for the Card
					foreach (PointCard point in _thePointCards) {
						if (point.TheCard != null) {
							point.TheCard.PressBegan -= Card_PressBegan;
							point.TheCard.PressMoved -= Card_PressMoved;
							point.TheCard.PressEnded -= Card_PressEnded;
						}
					}
					_reasonCard.TheCard.PressBegan -= Card_PressBegan;
					_reasonCard.TheCard.PressMoved -= Card_PressMoved;
					_reasonCard.TheCard.PressEnded -= Card_PressEnded;


					// After a miss, the instruction replay is skipped and play goes straight to
					// re-registering the touch events.
					if (_timesIncorrect != 0)
						StateManager.GoToInteraction(3);
					break;
				case 1:
					//Enable the cards
					foreach (PointCard point in _thePointCards) {
						point.TheCard.Enable();
					}
					_reasonCard.TheCard.Enable();

					//Play the instructions
					_reasonCard.TheCard.StartFlashing();
					StateManager.WaitFor(AudioManager.Play(_reasonCard.TheAudio));
					break;
				case 2:
					//Stop flashing
					_reasonCard.TheCard.StopFlashing();
					break;
				case 3:
					//Register the touch events for the card
					foreach (var point in _thePointCards) {
						if (point.TheCard != null) {
							point.TheCard.PressBegan += Card_PressBegan;
							point.TheCard.PressMoved += Card_PressMoved;
							point.TheCard.PressEnded += Card_PressEnded;
						}
					}
					_reasonCard.TheCard.PressBegan += Card_PressBegan;
					_reasonCard.TheCard.PressMoved += Card_PressMoved;
					_reasonCard.TheCard.PressEnded += Card_PressEnded;

					// Input is allowed for 15000 ms, the same value used on the end screen.
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		/// <summary>
		/// Corresponding state is entered if a user selected the correct card.
		/// </summary>
		[State(CorrectState)]
		public void Correct_State3()
		{
			switch (StateManager.Interaction) {
				case 0:
					//This interaction will happen when the game has found the correct answer
					//Load these assets once
					if (_timesThru == 0) {
						_rightAudio = InitializeAudio("Right", AudioType.Mandatory, AudioRequirement.Mandatory, true);
						_correctSFX = InitializeAudio("Correct_SFX", AudioType.SFX, AudioRequirement.Mandatory, true);
						_sentenceSparks = InitializeParticleSystem("manaFlash");
						_sentenceStars = InitializeParticleSystem("basicStars");
					}
					//Set up the sequence
					_correctAnswerSequence = new AudioSequence(_rightAudio, _lastTouchedCard.TheAudio, _reasonCard.TheAudio);

					//Create appropriate animation depending on the color of the reason card
					_timesThru++;
					switch (_reasonCard.Glow.MediaName) {
						case "Glow_Blue":
							_litUpAnimation = InitializeAnimation("light_up_anim1");
							break;
						case "Glow_Green":
							_litUpAnimation = InitializeAnimation("light_up_anim2");
							break;
						case "Glow_Orange":
							_litUpAnimation = InitializeAnimation("light_up_anim3");
							break;
						case "Glow_Yellow":
							_litUpAnimation = InitializeAnimation("light_up_anim4");
							break;
						case "Glow_Pink":
							_litUpAnimation = InitializeAnimation("light_up_anim5");
							break;
					}

					//Disable the user input and wait for the animations
					DisableUserInput(true);

					//Add choice
					_choiceOrder.Add(_thePointCards[0]);

					// A question counts as possible and correct only when the right card is found
					// within two wrong tries. After more misses, the two attempts already counted
					// in Incorrect_State4 stay as possible and nothing is counted as correct.
					if (_timesIncorrect < 2) {
						_quesPoss++;
						_quesCor++;
					}
					break;

				case 1:
					PlaceTheStars(_sentenceStars);
					break;
				case 2:
					//Styling for the progress bar
					if (_timesIncorrect == 0) {
						RewardManager.AddBoosterBit(BoosterBitColor.Green);
						// The round just finished has already been counted, so its dot is
						// _timesThru - 1. Green means no mistakes, yellow one mistake, red more.
						_progressBar.SetStatus(ProgressDotStatus.Green, _timesThru - 1);
					} else if (_timesIncorrect == 1) {
						RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
						_progressBar.SetStatus(ProgressDotStatus.Yellow, _timesThru - 1);
					} else if (_timesIncorrect > 1) {
						RewardManager.AddBoosterBit(BoosterBitColor.Red);
						_progressBar.SetStatus(ProgressDotStatus.Red, _timesThru - 1);
					}
					//Always use the original reason here
					_correctSentence.Opacity = 0;
					_correctSentence.Visible = false;
					_correctSentence.Location = new Point(100, 250);
					_litUpAnimation.Visible = false;

					AudioManager.PlaySfx(_correctSFX);

					StateManager.WaitFor(ShowSentence(0));
					break;
				case 3:
					_litUpAnimation.Started += delegate {
						_sentenceStars.Play();
					};
					StateManager.WaitFor(ShowSentence(1));
					break;
				case 4:
					_correctAnswerSequence.Stopped += delegate {
						// In the last round the sentence and animation stay on screen for the end,
						// and the check is against five rounds.
						if (_timesThru < 5) {
							_correctSentence.Visible = false;
							_litUpAnimation.Dispose();
						}
						_sentenceSparks.Stop();
						_whiteFlash.Dispose();
					};
					StateManager.WaitFor(AudioManager.Play(_correctAnswerSequence));
					break;
				case 5:
					if (_timesThru < 5) {
						//Disable the user input and set the new cards to travel up the screen
						_thePointCards = SetTheCards(true);
						_reasonCard = SetTheReason(true);
					} else StateManager.GoToInteraction(7);
					break;
				case 6:
					//Set the cards back to their original place and hide the point cards
					PlaceTheCards(false);
					PlaceTheCards(true);

					// The new default PointCard has a null TheCard, which the press handlers treat
					// as nothing touched.
					_lastTouchedCard = new PointCard();

					// The miss count is reset per question because it decides the dot colour and
					// the scoring.
					_timesIncorrect = 0;
					break;
				case 7:
					StateManager.GoToState(_timesThru < 5 ? PlayState : FinState);
					break;
				default:
					StateManager.RepeatInteraction();

					break;
			}
		}

		/// <summary>
		/// Corresponding state is entered if a user selected the incorrect card.
		/// </summary>
		[State(IncorrectState)]
		public void Incorrect_State4()
		{
			switch (StateManager.Interaction) {
				case 0:
					//This interaction will happen when the game has found the a wrong answer
					if (_timesIncorrect == 0) {
						_wrongAudio = InitializeAudio("Wrong", AudioType.Mandatory, AudioRequirement.Mandatory, true);
						_incorrectSFX = InitializeAudio("Incorrect_SFX", AudioType.SFX, AudioRequirement.Mandatory, true);
					}
					// The wrong and incorrect-SFX audio are loaded only on the first miss of a
					// question, and _timesIncorrect goes back to 0 on each new question, so they
					// are loaded again for every question that has a miss.
					_timesIncorrect++;

					_cardFlip = SetCardFlip(_lastTouchedCard);

					//Disable the user input and play the animations
					DisableUserInput(true);
					_choiceOrder.Add(_lastTouchedCard);

					// Only the first two misses of a question count toward the possible total, in
					// line with the scoring in the correct state.
					if (_timesIncorrect <= 2) {
						_quesPoss++;
					}
					break;
				case 1:
					_wrongAudio.Started += delegate {
						//Swap shadowed card for reveal card
						_lastTouchedCard.TheCard.Visible = false;
						_cardFlip.Visible = true;
						_cardFlip.Play(true);
					};
					_cardFlip.Started += delegate {
						AudioManager.PlaySfx(_incorrectSFX);
					};
					_wrongAudio.Stopped += delegate {
						_cardFlip.Dispose();
					};
					StateManager.WaitFor(_lastTouchedCard.TheText.FadeOut(500));
					break;
				case 2:
					StateManager.WaitFor(AudioManager.Play(_wrongAudio));
					break;
				case 3:
					_lastTouchedCard = new PointCard();
					break;
				case 4:
					StateManager.GoToState(PlayState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		/// <summary>
		/// Corresponding state is entered after all questions have been answered . Leave this state for
		/// a prompt to select a new game.
		/// </summary>
		[State(FinState)]
		public void Fin_State5()
		{
			switch (StateManager.Interaction) {
				case 0:
					//This interaction will set up all of the assets for the end screen
					_greatJobAudio = InitializeAudio("Finished1", AudioType.Mandatory, AudioRequirement.Mandatory, true);
					_wayToLightUpAudio = InitializeAudio("Finished2", AudioType.Mandatory, AudioRequirement.Mandatory, true);

					_letsGoAudio = InitializeAudio("lets_go", AudioType.Mandatory, AudioRequirement.Mandatory, true);
					_progressBar.Hide();
					break;
				case 1:
					//Formatting the data
					_skillDict.Add(_leData[0].Skill, new ActivityPercentageData {
						NumCorrect = (short)_quesCor,
						NumPossible = (short)_quesPoss,
						Responses = SetResponses(_choiceOrder)
					});
					// The older nav bar's Replay button is the nav bar's Let's Go, which the lets_go
					// audio below points at.
					NavBar.EnableButton(NavBarButton.LetsGo, false);

					StateManager.WaitFor(AudioManager.Play(new AudioSequence(_greatJobAudio, _wayToLightUpAudio)));
					break;
				case 2:
					SetPercentageScoresData(_skillDict);

					_letsGoAudio.Started += (sender, args) => {
						NavBar.StartFlashing(NavBarButton.LetsGo);
					};
					_letsGoAudio.Stopped += (sender, args) => {
						NavBar.StopFlashing(NavBarButton.LetsGo);
					};
					break;
				case 3:
					//Allow the user to replay the game by pressing a button
					_progressBar.Dispose();

					NavBar.LegacyShow(false, false);
					StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio));
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		private void PlaceTheStars(IParticleSystem theStars)
		{
			theStars.Location = new Point(400, 650);
			theStars.ZIndex = 5;
		}

		private IAnimation SetCardFlip(PointCard cardToFlip)
		{
			var sprite = InitializeAnimation("card_flip");

			sprite.ZIndex = 2;
			sprite.Visible = false;

			// If the child dragged the wrong point card itself, the flip starts at the drop point.
			// If the reason card was dragged onto it, the flip starts at the card's home row.
			if (_selectedCard.TheCard == _lastTouchedCard.TheCard) {
				double diff = 0 - (_lastTouchPoint.X - 456);
				sprite.Location = new Point(diff, _lastTouchPoint.Y - 139);
			}
			else {
				sprite.Location = new Point(-40, cardToFlip.OriginPoint.Y - 135);
			}

			return sprite;
		}

		private WaitEvent[] ShowSentence(int eventStage)
		{
			var waitList = new List<WaitEvent>();
			double diffX;
			double diffY;

			switch (eventStage) {
				case 0: //This stage animates the Reason to move accordingly
					diffX = 0;
					diffY = _reasonCard.TheCard.Location.Y - _lastTouchedCard.TheCard.Location.Y;

					//Check to see if the last touched card is on the right or the left of the reason card then move accordingly
					if (_selectedCard.TheCard == _reasonCard.TheCard) {
						// When the reason card was dragged, it is moved back to sit beside the
						// point card's trigger strip. Otherwise it slides left by the horizontal
						// gap so the two cards touch, and the gap is turned positive so it always
						// moves left.
						diffX = _reasonCard.TheCard.Location.X - (_lastTouchedCard.TrigBox.Location.X + (_lastTouchedCard.TheCard.Width / 2));
						waitList.Add(_reasonCard.TheCard.MoveTo(new Point(_reasonCard.TheCard.Location.X - diffX, _reasonCard.TheCard.Location.Y - diffY), 500));
					} else {
						diffX = _reasonCard.TheCard.Location.X - (_lastTouchedCard.TheCard.Location.X + _lastTouchedCard.TheCard.Width);
						if (diffX < 0) diffX *= -1;
						waitList.Add(_reasonCard.TheCard.MoveTo(new Point(_reasonCard.TheCard.Location.X - diffX, _reasonCard.TheCard.Location.Y - diffY), 500));
					}
					break;
				case 1: //Stage 2 for the animation; this stage fades the cards and creates the sentence
					_whiteFlash = InitializeRectangleSprite(new Rect(0, 0, 800, 600));
					_litUpAnimation.Location = Point.Origin;
					_whiteFlash.SetColor(Colors.White);
					_whiteFlash.Visible = false;

					//Dispose of the previous contents of the screen to make room for the lit sentence
					foreach (PointCard point in _thePointCards) {
						point.TheCard.Dispose();
						point.TheText.Dispose();
						point.TrigBox.Dispose();
					}
					_reasonCard.TheCard.Dispose();
					_reasonCard.TheText.Dispose();

					//Replace the text if there is more than one touch animation (if the touched card is not the correct card)
					if (_timesThru > 1) _correctSentence.SetText(GetSentence(_reasonCard, _lastTouchedCard));

					//Add the sparks to where the sentence would be
					_sentenceSparks.Location = new Point(_correctSentence.Location.X + _correctSentence.Width / 2, _correctSentence.Location.Y + _correctSentence.Height / 2);

					//Set the font size to 28 to make it fit into the spark animation
					_correctSentence.FontSize = 28;

					_correctSentence.Visible = true;
					_whiteFlash.ZIndex = 4;
					_whiteFlash.Visible = true;

					waitList.Add(_whiteFlash.FadeOut(3000));
					waitList.Add(_correctSentence.FadeIn(3000));

					_sentenceSparks.ZIndex = 2;
					_correctSentence.ZIndex = 3;
					_sentenceSparks.Play();

					_litUpAnimation.Visible = true;
					waitList.Add(_litUpAnimation.Play(true));
					break;
				case 2: //Stage 3 of the animation; just swap the sentence and the spark ZIndex
					_correctSentence.ZIndex = 2;
					_litUpAnimation.Visible = true;
					waitList.Add(_litUpAnimation.Play(true));
					break;
			}
			return waitList.ToArray();
		}

		private WaitEvent TutorialMovement()
		{
			// One of the three point cards is picked at random and moved next to the reason card
			// to show the child the drag.
			int index = Random(0, 3);

			_thePointCards[index].TheCard.ZIndex = 2;
			_thePointCards[index].TheCard.Highlight();
			foreach (PointCard point in _thePointCards) {
				if (point.TheCard != _thePointCards[index].TheCard) {
					point.TrigBox.Visible = false;
					point.TheCard.Opacity = .5;
					point.Glow.Opacity = 0;
				}
			}
			return _thePointCards[index].TheCard.MoveTo(new Point(_reasonCard.TheCard.Location.X - 300, _reasonCard.TheCard.Location.Y), 760);
		}

		private string GetSentence(PointCard theReason, PointCard thePoint)
		{
			string theSentence;
			string point = thePoint.TheText.GetText();
			string reason = theReason.TheText.GetText();

			if (_leData[0].Dataset == ((int)LightItUpIndex.A).ToString()) {
				// For dataset A the last character of the point text is dropped before the reason
				// is joined to it.
				int index = point.Length;
				point = point.Remove(index - 1);
			}

			theSentence = point + " " + reason;

			return theSentence;
		}

		private List<ActivityQuestionInfo> SetResponses(List<PointCard> responseList)
		{
			var theResponses = new List<ActivityQuestionInfo>();

			int currQuestion = 1;
			int currAttempt = 0;

			// Each correct answer ends a question: the question number goes up and the attempt
			// count starts again at 1. For example, wrong, wrong, right, right gives question 1
			// with attempts 1 to 3 and then question 2 with attempt 1. Responses are 1-based card
			// indices.
			for (int i = 0; i < responseList.Count; i++) {
				currAttempt++;
				theResponses.Add(new ActivityQuestionInfo {
					AttemptNumber = (short)currAttempt,
					QuestionNumber = (short)currQuestion,
					Response = (short)(1 + (int)responseList[i].TheCard.Vars["Index"]),
				});
				if (responseList[i].Correct) {
					currQuestion++;
					currAttempt = 0;
				}
			}
			return theResponses;
		}

		private void AnswerHandler(PointCard cardSelected)
		{
			//set the lastTouchedCard to always be the corrent card to move to the reason card when the last card touched happened to be the reason card
			if (cardSelected.TheCard != _reasonCard.TheCard) _lastTouchedCard = cardSelected;

			if (_lastTouchedCard.Correct) StateManager.GoToState(CorrectState);
			else {
				//This is the previous touch point so the card can fly back towards it when answered wrong
				_lastTouchPoint = cardSelected.TheCard.Location;

				if (cardSelected.TheCard == _lastTouchedCard.TheCard) {
					//Unhighlight the card
					cardSelected.TheCard.Unhighlight();

					//Fade the reason card's glow out for polish
					_reasonCard.Glow.Opacity = 0;

					//Reset the card's ZIndex
					cardSelected.TheCard.ZIndex = 1;

					//Disable the card since it was just chosen
					cardSelected.TrigBox.Disable();

					//Make the card disappear completely
					cardSelected.TrigBox.Visible = false;
					cardSelected.TheCard.Disable();

					StateManager.GoToState(IncorrectState);
				} else {
					_reasonCard.TheCard.Location = _reasonCard.OriginPoint;
					_reasonCard.Glow.Opacity = 0;

					//Unhighlight the card
					_reasonCard.TheCard.Unhighlight();

					//Reset the card's ZIndex
					_reasonCard.TheCard.ZIndex = 1;

					//Disable the card since it was just chosen
					_lastTouchedCard.TrigBox.Disable();
					StateManager.GoToState(IncorrectState);
				}
			}
		}

		private void Card_PressEnded(object sender, PressEventArgs e)
		{
			if (_selectedCard.TheCard != null) {
				// A release with no drag after the press is ignored, so a single tap can neither
				// answer nor move a card back.
				if (!_justPressed) {
					//Disable dragging
					_selectedCard.TheCard.Dragging.IsEnabled = false;

					//If the sentence wasn't able to form, slide the card back to its place
					if (_reasonCard.Glow.Opacity < .8) {
						_selectedCard.TheCard.Location = _selectedCard.OriginPoint;
						_selectedCard.TheCard.Unhighlight();
						_selectedCard.Glow.Opacity = 0;
						_reasonCard.Glow.Opacity = 0;
						_selectedCard.TheCard.ZIndex = 1;
						if (_lastTouchedCard.TheCard != null) _lastTouchedCard.Glow.Opacity = 0;
						_justPressed = true;
					} else if (_reasonCard.Glow.Opacity >= .8) {
						AudioManager.InterruptSfxChannel();
						AnswerHandler(_selectedCard);
						_justPressed = true;
					}
				}
			}

			//Set back the original card's Glow to be 0 and the trigger box
			if (_selectedCard.TheCard != null && _selectedCard.TheCard != _reasonCard.TheCard) {
				foreach (PointCard point in _thePointCards) {
					if (point.TheCard != null) {
						if (point.TheCard.IsEnabled && point.TheCard != _selectedCard.TheCard) {
							point.TheCard.Opacity = 1;
							point.Glow.Opacity = 0;
							point.TrigBox.Visible = false;
						}
					}
				}
			}
		}

		private void Card_PressMoved(object sender, PressEventArgs e)
		{
			if (_selectedCard.TheCard != null) {
				//Allow dragging
				_selectedCard.TheCard.Dragging.IsEnabled = true;

				//Show the highlight
				_selectedCard.TheCard.Highlight();

				//Always put the card to the foreground
				_selectedCard.TheCard.ZIndex = 2;

				//If the card selected is the reason card, to not allow any cards to light it up
				if (_selectedCard.TheCard == _reasonCard.TheCard) {
					//Only show the glow effect if there is a card near
					if (_lastTouchedCard.TheCard != null && _lastTouchedCard.TheCard.Visible) {
						// The glow grows as the two cards get closer: the sum of the horizontal
						// and vertical gaps in hundreds of pixels is clamped to 0.2 to 1.2 and
						// taken from 1.2. For example, gaps of 20 and 10 pixels give 0.3 and an
						// opacity of 0.9, which is above the 0.8 needed to count as joined.
						double diffX = (_reasonCard.TheCard.Location.X - (_reasonCard.TheCard.Width / 2) - (_lastTouchedCard.TheCard.Location.X + (_lastTouchedCard.TheCard.Width / 2))) / 100;
						double diffY = (_reasonCard.TheCard.Location.Y - _lastTouchedCard.TheCard.Location.Y) / 100;
						if (diffY < 0) diffY *= -1;
						var opacity = diffX + diffY;
						if (opacity < .2) opacity = .2;
						if (opacity > 1.2) opacity = 1.2;
						_reasonCard.Glow.Opacity = 1.2 - opacity;
						_lastTouchedCard.Glow.Opacity = 1.2 - opacity;
					}
					// A dragged reason card cannot go left of x = 470, and a point card cannot go
					// right of x = 330 further down, so the cards meet only along the middle of
					// the screen.
					if (_selectedCard.TheCard.Location.X < 470) {
						_selectedCard.TheCard.Location = new Point(470, _selectedCard.TheCard.Location.Y);
					}
				} else {
					//Only show the glow effect if the reason card and the touched card are close to each other
					double diffX = (_reasonCard.TheCard.Location.X - (_reasonCard.TheCard.Width / 2) - (_selectedCard.TheCard.Location.X + _selectedCard.TheCard.Width / 2)) / 100;
					double diffY = (_selectedCard.TheCard.Location.Y - _reasonCard.TheCard.Location.Y) / 100;
					if (diffY < 0) diffY *= -1;
					var opacity = diffX + diffY;
					if (opacity < .2) opacity = .2;
					if (opacity > 1.2) opacity = 1.2;
					_reasonCard.Glow.Opacity = 1.2 - opacity;
					_selectedCard.Glow.Opacity = 1.2 - opacity;
					if (_selectedCard.TheCard.Location.X > 330) {
						_selectedCard.TheCard.Location = new Point(330, _selectedCard.TheCard.Location.Y);
					}
				}

				//Play sound effects for putting the cards together properly
				if (_reasonCard.Glow.Opacity > .8) AudioManager.PlaySfx(_glowSFX, 1, true);
				else AudioManager.InterruptSfxChannel();

				//Set the lastTouchedCard to the appropriate card or an empty card
				foreach (PointCard point in _thePointCards) {
					if (point.TheCard != null && point.TheCard.Visible) {
						if (point.TrigBox.IsCollidingWith(_reasonCard.TheCard)) {
							// The first point card whose trigger strip touches the reason card is
							// kept as the last touched card until its strip is hidden again, so a
							// second overlapping card does not replace it.
							if (_lastTouchedCard.TheCard == null || !_lastTouchedCard.TrigBox.Visible) {
								_lastTouchedCard = point;
								_lastTouchedCard.TrigBox.SetColor(new Color());
								_lastTouchedCard.TrigBox.Visible = true;
							}
						}
						else {
							point.TrigBox.SetColor(new Color(0, 0, 0, 0));
							point.TrigBox.Visible = false;
						}
					}
					if (point.TheCard != _lastTouchedCard.TheCard && point.TheCard != _selectedCard.TheCard) point.Glow.Opacity = 0;
				}
			}
			// While a point card is dragged, the other cards are dimmed to half opacity, and
			// Card_PressEnded restores them.
			if (_thePointCards.Contains(_selectedCard)) {
				foreach (PointCard point in _thePointCards) {
					if (point.TheCard != null && point.TheCard != _selectedCard.TheCard) {
						point.TrigBox.Visible = false;
						point.TheCard.Opacity = .5;
						point.Glow.Opacity = 0;
					}
				}
			}
		}

		private void Card_PressBegan(object sender, PressEventArgs e)
		{
			var touchedCard = (IGraphic)sender;

			// The point cards are found through the "Index" stored in their Vars, and the reason
			// card has none, so it is told apart by reference instead.
			_selectedCard = touchedCard != _reasonCard.TheCard ? _thePointCards[(int)touchedCard.Vars["Index"]] : _reasonCard;

			AudioManager.Play(_selectedCard.TheAudio);

			// Cleared on each new press so the release that follows is handled only if the card
			// was dragged, since PressEnded sets it again.
			_justPressed = false;
		}

		#region Initializers & Resetters

		private IAudio[] SetInstructAudios()
		{
			var ourInstructs = new List<IAudio>();

			for (int i = 0; i < 5; i++) {
				ourInstructs.Add(InitializeAudio("Instruct" + (i + 1), AudioType.Mandatory, AudioRequirement.Mandatory, true));
			}
			return ourInstructs.ToArray();
		}

		private PointCard[] SetTheCards(bool showTheText)
		{
			var pointCards = new PointCard[3];
			// The card count and contents come from the point list of the current round's dataset
			// entry, and _timesThru indexes both _leData and _glows, so there must be at least as
			// many entries as rounds played. Entry 0 of the list is always the correct statement.
			var correctSentences = new List<string>(_leData[_timesThru].PointList);

			//this loop shifts if the text should be displayed, and mixes up the card placements
			for (int i = 0; i < correctSentences.Count; i++) {
				if (i == 0) {
					// PointCard is a struct, so the array starts as three default values and each
					// field is written in place through the index; copying an element into a local
					// first would change only the copy.
					pointCards[i].Correct = true;
					pointCards[i].TheAudio = InitializeAudio("Correct" + (_timesThru + 1), AudioType.Mandatory, AudioRequirement.Mandatory, true);
				} else {
					pointCards[i].Correct = false;
					pointCards[i].TheAudio = InitializeAudio("Incorrect" + i + "_" + (_timesThru + 1), AudioType.Mandatory, AudioRequirement.Mandatory, true);
				}

				pointCards[i].TheCard = InitializeGraphic("point_box");
				pointCards[i].TheCard.Vars = new Dictionary<string, object> { { "Index", i } };
				var card = InitializeGraphic("point_box_high", pointCards[i].TheCard);
				// Every card of a round, the reason included, uses the same glow colour picked by
				// the round number from the shuffled list, so the five rounds get five different
				// colours.
				pointCards[i].Glow = InitializeGraphic(_glows[_timesThru], pointCards[i].TheCard);

				pointCards[i].Glow.Opacity = 0;
				pointCards[i].Glow.ZIndex = 2;
				pointCards[i].TheText = InitializeText(correctSentences[i], pointCards[i].TheCard);

				pointCards[i].TheCard.HighlightSprite = card;
				// Texts longer than 52 characters are moved up to 12 so that they still fit on the
				// card.
				pointCards[i].TheText.Location = pointCards[i].TheText.GetText().Length <= 52 ? new Point(25, 25) : new Point(25, 12);
				pointCards[i].TheText.Width = 250;
				pointCards[i].TheText.ZIndex = 2;
			}

			if (!showTheText)
				foreach (PointCard point in pointCards)
					point.TheText.Visible = false;

			// The pool of free slots is refilled here so that PlaceTheCards can hand out each slot
			// once.
			_originList = new List<Point>(_originalOriginPoints);

			return pointCards;
		}

		private PointCard SetTheReason(bool showTheTxt)
		{
			var reason = new PointCard();

			reason.TheCard = InitializeGraphic("point_box");
			var card = InitializeGraphic("point_box_high", reason.TheCard);
			reason.Glow = InitializeGraphic(_glows[_timesThru], reason.TheCard);

			reason.Glow.Opacity = 0;
			reason.Glow.ZIndex = 2;
			reason.TheCard.HighlightSprite = card;
			reason.TheText = InitializeText(_leData[_timesThru].Reason, reason.TheCard);
			reason.TheText.Location = reason.TheText.GetText().Length <= 55 ? new Point(25, 25) : new Point(25, 12);
			reason.TheText.Width = 250;
			reason.TheText.ZIndex = 2;
			reason.TheAudio = InitializeAudio("Reason" + (_timesThru + 1), AudioType.Mandatory, AudioRequirement.Mandatory, true);
			if(!showTheTxt)
				reason.TheText.Visible = false;

			return reason;
		}

		private void PlaceTheCards(bool isReason)
		{
			if (isReason == false) {
				for (int i = 0; i < _thePointCards.Length; i++) {
					_thePointCards[i].TheText.FontSize = 28;

					var currentCard = _thePointCards[i].TheCard;
					// A random free slot is taken and then removed, so the three cards end up on
					// three different rows in random order. The pool is refilled after the loop
					// for the next round.
					int ourRandom = Random(0, _originList.Count);

					// The registration point is moved to the card's centre, so Location from here
					// on refers to the centre and the slot's top-left corner is shifted by half
					// the size.
					currentCard.RegPoint = new Point(currentCard.Width / 2, currentCard.Height / 2);
					currentCard.Location = new Point(_originList[ourRandom].X + currentCard.RegPoint.X, _originList[ourRandom].Y + currentCard.RegPoint.Y);

					// OriginPoint is the spot a card goes back to when a drag ends without forming
					// a sentence.
					_thePointCards[i].OriginPoint = currentCard.Location;

					_originList.RemoveAt(ourRandom);

					// The trigger strip lies on the card's right side and is what is tested for
					// overlap with the reason card during a drag.
					_thePointCards[i].TrigBox = InitializeRectangleSprite(new Rect(310, currentCard.Height / 4, 180, currentCard.Height / 10), currentCard);
					_thePointCards[i].TrigBox.SetColor(new Color(0, 0, 0, 0));

					_thePointCards[i].Glow.Location = new Point(currentCard.Width - 30, -2);
				}
				_originList = new List<Point>(_originalOriginPoints);
			}
			else {
				//Flip the sprite around and flip the highlight sprite
				_reasonCard.TheCard.FlipHorizontally();
				_reasonCard.TheCard.HighlightSprite.FlipHorizontally();
				_reasonCard.TheText.FontSize = 28;

				var currCard = _reasonCard.TheCard;

				currCard.RegPoint = new Point(currCard.Width / 2, currCard.Height / 2);
				// The reason card always sits on the middle row at the right, mirrored, so its
				// glow goes on its left edge facing the point cards.
				currCard.Location = new Point(480 + currCard.RegPoint.X, _originalOriginPoints[1].Y + currCard.RegPoint.Y);
				_reasonCard.OriginPoint = currCard.Location;

				//Set up the glow
				_reasonCard.Glow.Location = new Point(-10, -2);
			}
		}

		#endregion

		public struct PointCard
		{
			public bool Correct;
			public IGraphic TheCard { get; set; }
			public IText TheText { get; set; }
			public Point OriginPoint { get; set; }
			public IAudio TheAudio { get; set; }
			public IRectangleSprite TrigBox { get; set; }
			public IGraphic Glow { get; set; }
		}
	}
}
