/*
 * Runs a two-round matching game for cognates as a state machine. Eight cards hold four
 * Spanish–English word pairs from the dataset, and the player flips two cards per turn. Each
 * card's Value is added to a turn total, so a matching pair is recognized by its sum. Card-back
 * press handlers store the pressed card in _flippedCard and enter FlippedCard, which moves to
 * Correct or Incorrect and then back to Play; each matched pair's side card fills the next top
 * slot. After four matches, round 1 goes through Transition and a new Shuffle, while round 2 leads
 * to Review (dataset 1 only) and then the End screen, where pressing a panel plays that cognate's
 * Spanish and then English audio.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.CognadosIntroduccion 
{
    /// <summary>
    /// Each State method switches on StateManager.Interaction, which counts up from 0; the default
    /// branch calls RepeatInteraction, so after its last numbered step a state idles until a press
    /// handler or GoToState moves on.
    /// </summary>
    [ProductFeature(Product.SpanishIntensive)]
    [ActivityVisibility(ReleaseLevel.ContentComplete, ReleaseVisibility.Internal)]
    public class CognadosIntroduccion : Activity
    {
		#region constants
		/// <summary>
		/// State identifiers used both by the State attributes and by StateManager.GoToState; each
		/// value belongs to exactly one method below.
		/// </summary>
		protected const int Intro = 1;
		protected const int Demo = 2;
		protected const int Play = 3;
		protected const int FlippedCard = 4;
		protected const int Correct = 5;
		protected const int Incorrect = 6;
		protected const int Shuffle = 7;
		protected const int Transition = 8;
		protected const int Review = 9;
		protected const int End = 10;
        protected const int PlayEndCardAudio = 11;
        #endregion

        #region instance_fields
	    /// <summary>
	    /// Dataset content loaded once in the constructor. Its Cognates are indexed 0 to 3
	    /// throughout, so the dataset must supply at least four entries.
	    /// </summary>
	    private readonly CognadosIntroduccionDatasetData _data;
        private IGraphic _background1;
        private IGraphic _background2;
        private IGraphic _background3;
        private IGraphic _splashScreen;
	    private IGraphic _cursor;
        /// <summary>
        /// End-screen pictures, texts and audios, one per quadrant. Bottom-left holds cognate 3 and
        /// bottom-right holds cognate 2, as built in InitEnd.
        /// </summary>
        private IGraphic _topRightGraphic, _topLeftGraphic, _bottomRightGraphic, _bottomLeftGraphic;
        private IText _topRightTextEng, _topLeftTextEng, _bottomRightTextEng, _bottomLeftTextEng;
        private IText _topRightTextSp, _topLeftTextSp, _bottomRightTextSp, _bottomLeftTextSp;
        private IAudio _topLeftAudioEng, _topRightAudioEng, _bottomLeftAudioEng, _bottomRightAudioEng;
        private IAudio _topLeftAudioSp, _topRightAudioSp, _bottomLeftAudioSp, _bottomRightAudioSp;
	    /// <summary>
	    /// Narration clips. Each group is created just before the state that first plays it, so a
	    /// clip played earlier than that would still be null.
	    /// </summary>
	    private IAudio _title;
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
	    private IAudio _letsGo;
	    private IAudio _correct;
	    private IAudio _incorrect;
        /// <summary>
        /// Cards with suffix 1 show the Spanish word and audio, and cards with suffix 2 show the
        /// English; letters A to D follow cognates 0 to 3.
        /// </summary>
        private Card _cardA1;
		private Card _cardA2;
		private Card _cardB1;
		private Card _cardB2;
		private Card _cardC1;
		private Card _cardC2;
		private Card _cardD1;
		private Card _cardD2;
	    /// <summary>
	    /// The card whose back was pressed last. The press handlers set it before entering
	    /// FlippedCard, and FlippedCard and Correct read it.
	    /// </summary>
	    private Card _flippedCard;
	    /// <summary>
	    /// One side card per cognate; when a pair is matched, its side card moves to the next slot
	    /// in _sidePoints.
	    /// </summary>
	    private SideCard _sideCardA;
		private SideCard _sideCardB;
		private SideCard _sideCardC;
		private SideCard _sideCardD;
        /// <summary>
        /// The eight grid positions, filled in InitIntro and shuffled in place by RandomizeCards
        /// each round.
        /// </summary>
        private readonly List<Point> _cardLocations = new List<Point>();
        /// <summary>
        /// 1 during the first round and 2 after Transition. It is passed to TurnCardForward, and
        /// Play uses it to choose the next state.
        /// </summary>
        private int _round = 1;
	    /// <summary>
	    /// Number of cards flipped in the current turn (0 to 2), and next the sum of their Value
	    /// fields; Play interaction 1 resets both.
	    /// </summary>
	    private int _flipCount;
        private int _flipValue;
        /// <summary>
        /// Grid slots for the two card rows, 192 pixels apart horizontally, with rows at y 202 and
        /// y 361.
        /// </summary>
        private readonly Point _top1 = new Point(25, 202);
        private readonly Point _top2 = new Point(217, 202);
        private readonly Point _top3 = new Point(409, 202);
        private readonly Point _top4 = new Point(601, 202);
        private readonly Point _bottom1 = new Point(25, 361);
        private readonly Point _bottom2 = new Point(217, 361);
        private readonly Point _bottom3 = new Point(409, 361);
        private readonly Point _bottom4 = new Point(601, 361);
        /// <summary>
        /// Off-screen point used to hide side cards between rounds.
        /// </summary>
        private readonly Point _hidePoint = new Point(-1000, -1000);
        /// <summary>
        /// Top-row slots that matched side cards fill in order.
        /// </summary>
        private readonly List<Point> _sidePoints = new List<Point>();
        /// <summary>
        /// Index 0 to 3 of the End panel pressed last, in the order top-left, top-right,
        /// bottom-left, bottom-right.
        /// </summary>
        private int _clickedRectangle;
        private readonly List<IRectangleSprite> _clickableRectangles = new List<IRectangleSprite>();
        /// <summary>
        /// Next free slot in _sidePoints, which also counts the pairs matched this round; reaching
        /// 4 ends the round.
        /// </summary>
        private int _sidePointIter;
        #endregion

        /// <summary>
        /// Protected read-only access to the eight cards and to the End-screen panel list, for
        /// subclasses.
        /// </summary>
        protected Card test_cardA1 { get { return _cardA1; } }
        protected Card test_cardA2 { get { return _cardA2; } }
        protected Card test_cardB1 { get { return _cardB1; } }
        protected Card test_cardB2 { get { return _cardB2; } }
        protected Card test_cardC1 { get { return _cardC1; } }
        protected Card test_cardC2 { get { return _cardC2; } }
        protected Card test_cardD1 { get { return _cardD1; } }
        protected Card test_cardD2 { get { return _cardD2; } }
        protected List<IRectangleSprite> test_clickableRectangles { get { return _clickableRectangles; } }
	    public CognadosIntroduccion(ActivityDependencies dependencies) : base(dependencies)
	    {
		    // The dataset for the current DataSet is loaded before any state runs, because every
		    // init step reads _data.
		    _data = new CognadosIntroduccionDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
	    }

        #region states
        [State(Intro)]
		public void Intro_State()
		{
			var interaction = StateManager.Interaction;
			switch (interaction)
			{
				// Interaction 0 only creates assets: it hides the nav bar and builds the graphics,
				// narration, eight cards and side cards. Placement happens in interaction 1.
				case 0:
                    NavBar.LegacyHide();
					InitIntro();
                    InitIntroAudio();
					InitCards();
					break;
				case 1:
					// Positions the backdrop and cards and gives each card its audio, then waits
					// for the title clip. InitCards must already have run.
					SetUpIntro();
					SetUpCards();
                    SetCardAudios();
					StateManager.WaitFor(AudioManager.Play(_title));
                    break;
                case 2:
					// Only dataset 1 fades the splash out here; other datasets keep it visible
					// until it is disposed in interaction 5.
					if (DataSet == 1) StateManager.WaitFor(_splashScreen.FadeOut(500));
                    break;
				case 3:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
					break;
				case 4:
                    // For datasets other than 1, the second instruction starts without waiting;
                    // dataset 1 plays it during Demo instead.
                    if (DataSet != 1) AudioManager.PlayInstruction(_instruct2);
					break;
				case 5:
                    // Records _instruct2 as the last instruction and attaches the card-back press
                    // handlers. This is their only attachment; adding them again would run each
                    // handler twice per press. Dataset 1 goes to the demo first, and other
                    // datasets go straight to shuffling.
                    AudioManager.SetLastInstruction(_instruct2);
					SetFlipCardEvents();
					_splashScreen.Dispose();
					StateManager.GoToState(DataSet == 1 ? Demo : Shuffle);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(Demo)]
		public void Demo_State()
		{
			var interaction = StateManager.Interaction;
			switch (interaction)
			{
				case 0:
					// Creates the pointer graphic, which only this demo uses; interaction 4
					// disposes it.
					_cursor = InitializeGraphic("CI_cursor");
					break;
				case 1:
					// The pointer starts beyond the bottom-left of the 800 by 600 stage and glides
					// toward B1, the top card of the second column, while the instruction plays.
					_cursor.Location = new Point(-100, 850);
					_cursor.ZIndex = 2;
					_cursor.MoveTo(new Point(360, 290), 2000);
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
					break;
				case 2:
					// Flips B1 to show the player how a flip works, then moves the pointer down
					// toward B2 with easing.
					StateManager.WaitFor(_cardB1.TurnCardForward(_round));
					StateManager.WaitFor(_cursor.MoveTo(new Point(360, 450), 1000, EaseType.StrongEaseInOut, 1000));
					AudioManager.PlayInstruction(_instruct3);
					break;
				case 3:
					// Flips the matching English card, so the pair stays visible together for two
					// seconds.
					StateManager.WaitFor(_cardB2.TurnCardForward(_round));
					StateManager.WaitFor(Delay(2000));
					break;
				case 4:
					_cursor.Dispose();
					// Turns both demo cards face down again before shuffling begins.
					FlipCardsBack();
					StateManager.WaitFor(Delay(1000));
					break;
				case 5:
					AudioManager.SetLastInstruction(_instruct2);
					StateManager.GoToState(Shuffle);
					break;
				default:
					StateManager.RepeatInteraction();
					break;

			}
		}

		[State(Play)]
		public void Play_State()
		{
			var interaction = StateManager.Interaction;
			switch (interaction)
			{
				// While card audio is still playing after a two-card turn, this polls every 100 ms
				// so cards are not turned back mid-clip. On first entry _flipCount is 0, so it
				// passes straight through.
				case 0:
					if (!AudioManager.IsFinished && _flipCount == 2)
					{
						StateManager.WaitFor(Delay(100));
						StateManager.GoToInteraction(0);
					}
					break;
				case 1:
					// Starts a new turn: resets the counters, enables input and turns every card
					// face down. This also hides an unmatched pair left face up after Incorrect.
					_flipValue = 0;
					_flipCount = 0;
					EnableUserInput(15000);
					FlipCardsBack();
					break;
				case 2:
					// After the fourth match of round 1, the slot counter restarts and Transition
					// prepares round 2. After the fourth match of round 2, dataset 1 goes to
					// Review and other datasets go to End. Otherwise the state idles until a card
					// press enters FlippedCard.
					if (_sidePointIter == 4 && _round == 1)
					{
						_sidePointIter = 0;
						StateManager.GoToState(Transition);
					}
					else if (_sidePointIter == 4 && _round == 2)
					{
						int stateNo = DataSet == 1 ? Review : End;
						StateManager.GoToState(stateNo);
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(Shuffle)]
		public void Shuffle_State()
		{
			var interaction = StateManager.Interaction;
			switch (interaction)
			{
				// Three animated passes move all eight card backs between grid slots to show
				// mixing. In this first pass, suffix-1 cards go to the bottom row and suffix-2
				// cards to the top.
				case 0:
					StateManager.WaitFor(_cardA1.CardBack.MoveTo(_bottom1, 500));
					StateManager.WaitFor(_cardA2.CardBack.MoveTo(_top1, 500));
					StateManager.WaitFor(_cardB1.CardBack.MoveTo(_bottom2, 500));
					StateManager.WaitFor(_cardB2.CardBack.MoveTo(_top2, 500));
					StateManager.WaitFor(_cardC1.CardBack.MoveTo(_bottom3, 500));
					StateManager.WaitFor(_cardC2.CardBack.MoveTo(_top3, 500));
					StateManager.WaitFor(_cardD1.CardBack.MoveTo(_bottom4, 500));
					StateManager.WaitFor(_cardD2.CardBack.MoveTo(_top4, 500));
					break;
				// Second pass: swaps columns 1 and 2, and columns 3 and 4.
				case 1:
					StateManager.WaitFor(_cardA1.CardBack.MoveTo(_bottom2, 500));
					StateManager.WaitFor(_cardA2.CardBack.MoveTo(_top2, 500));
					StateManager.WaitFor(_cardB1.CardBack.MoveTo(_bottom1, 500));
					StateManager.WaitFor(_cardB2.CardBack.MoveTo(_top1, 500));
					StateManager.WaitFor(_cardC1.CardBack.MoveTo(_bottom4, 500));
					StateManager.WaitFor(_cardC2.CardBack.MoveTo(_top4, 500));
					StateManager.WaitFor(_cardD1.CardBack.MoveTo(_bottom3, 500));
					StateManager.WaitFor(_cardD2.CardBack.MoveTo(_top3, 500));
					break;
				// Third pass: A moves to column 3 and D to column 2, while B and C swap rows
				// within columns 1 and 4.
				case 2:
					StateManager.WaitFor(_cardA1.CardBack.MoveTo(_bottom3, 500));
					StateManager.WaitFor(_cardA2.CardBack.MoveTo(_top3, 500));
					StateManager.WaitFor(_cardB1.CardBack.MoveTo(_top1, 500));
					StateManager.WaitFor(_cardB2.CardBack.MoveTo(_bottom1, 500));
					StateManager.WaitFor(_cardC1.CardBack.MoveTo(_top4, 500));
					StateManager.WaitFor(_cardC2.CardBack.MoveTo(_bottom4, 500));
					StateManager.WaitFor(_cardD1.CardBack.MoveTo(_bottom2, 500));
					StateManager.WaitFor(_cardD2.CardBack.MoveTo(_top2, 500));
					break;
				case 3:
					// Re-enables flipping on all eight cards, undoing the DisableFlip applied to
					// pairs matched in the previous round.
					EnableCards();
					break;
				case 4:
					// Final positions come from the shuffled _cardLocations, so the animation
					// passes above do not decide where cards end up.
					RandomizeCards();
					StateManager.GoToState(Play);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(Correct)]
		public void Correct_State()
		{
			var interaction = StateManager.Interaction;
			switch (interaction)
			{
				case 0:
					// Blocks further presses and, after a two-card turn, holds for a second so the
					// player can see the pair.
					DisableUserInput();
			        if (_flipCount > 1) StateManager.WaitFor(Delay(1000));
			        break;
				case 1:
					// Removes the highlight from the last flipped card; SetCorrectCardOnSide then
					// uses _flipValue to pick the pair, hides both cards and advances
					// _sidePointIter, which Play checks.
					_flippedCard.Unhighlight();
                    AudioManager.PlaySfx(_correct);
					SetCorrectCardOnSide();
					break;
				case 2:
					StateManager.GoToState(Play);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(Incorrect)]
		public void Incorrect_State()
		{
			var interaction = StateManager.Interaction;
			switch (interaction)
			{
				case 0:
					DisableUserInput();
			        if (_flipCount > 1) StateManager.WaitFor(Delay(1000));
			        break;
				case 1:
                    // Only the error sound plays here; the mismatched cards stay face up until
                    // Play interaction 1 turns every card back.
                    AudioManager.PlaySfx(_incorrect);
					break;
				case 2:
					StateManager.GoToState(Play);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(Transition)]
		public void Transition_State()
		{
            var interaction = StateManager.Interaction;
			switch (interaction)
			{
				case 0:
					DisableUserInput();
					// Hides the four side cards off-screen and turns all eight cards face up. The
					// round-2 narration is created here, including _instruct7, which Review or End
					// plays later.
					_sideCardA.SetLocation(_hidePoint);
					_sideCardB.SetLocation(_hidePoint);
					_sideCardC.SetLocation(_hidePoint);
					_sideCardD.SetLocation(_hidePoint);
					StateManager.WaitFor(_cardA1.TurnCardForward(_round));
					StateManager.WaitFor(_cardA2.TurnCardForward(_round));
					StateManager.WaitFor(_cardB1.TurnCardForward(_round));
					StateManager.WaitFor(_cardB2.TurnCardForward(_round));
					StateManager.WaitFor(_cardC1.TurnCardForward(_round));
					StateManager.WaitFor(_cardC2.TurnCardForward(_round));
					StateManager.WaitFor(_cardD1.TurnCardForward(_round));
					StateManager.WaitFor(_cardD2.TurnCardForward(_round));
				    InitTransAudio();
				    StateManager.WaitFor(Delay(600));
					break;
				case 1:
					// Places each pair side by side, Spanish card first: A and B along the top
					// row, C and D along the bottom.
					_cardA1.SetLocation(_top1);
					_cardA2.SetLocation(_top2);
					_cardB1.SetLocation(_top3);
					_cardB2.SetLocation(_top4);
					_cardC1.SetLocation(_bottom1);
					_cardC2.SetLocation(_bottom2);
					_cardD1.SetLocation(_bottom3);
					_cardD2.SetLocation(_bottom4);
					StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct4, _instruct5)));
                    break;
				case 2:
                    // Starts the next instruction without waiting and gives it one second before
                    // the pictures are removed.
                    AudioManager.PlayInstruction(_instruct6);
                    StateManager.WaitFor(Delay(1000));
					break;
				case 3:
				    // Removes the picture from every card, then holds for 2.5 seconds before the
				    // cards turn back.
				    StateManager.WaitFor(_cardA1.RemovePicture());
				    StateManager.WaitFor(_cardA2.RemovePicture());
				    StateManager.WaitFor(_cardB1.RemovePicture());
				    StateManager.WaitFor(_cardB2.RemovePicture());
				    StateManager.WaitFor(_cardC1.RemovePicture());
				    StateManager.WaitFor(_cardC2.RemovePicture());
				    StateManager.WaitFor(_cardD1.RemovePicture());
                    StateManager.WaitFor(_cardD2.RemovePicture());
					StateManager.WaitFor(Delay(2500));
					break;
				case 4:
					StateManager.WaitFor(_cardA1.TurnCardBack());
					StateManager.WaitFor(_cardA2.TurnCardBack());
					StateManager.WaitFor(_cardB1.TurnCardBack());
					StateManager.WaitFor(_cardB2.TurnCardBack());
					StateManager.WaitFor(_cardC1.TurnCardBack());
					StateManager.WaitFor(_cardC2.TurnCardBack());
					StateManager.WaitFor(_cardD1.TurnCardBack());
					StateManager.WaitFor(_cardD2.TurnCardBack());
				    StateManager.WaitFor(Delay(1000));
					break;
				case 5:
					// Restores the starting grid, one cognate per column with the Spanish card on
					// top, so round 2 shuffles from the same layout as round 1.
					_cardA1.SetLocation(_top1);
					_cardA2.SetLocation(_bottom1);
					_cardB1.SetLocation(_top2);
					_cardB2.SetLocation(_bottom2);
					_cardC1.SetLocation(_top3);
					_cardC2.SetLocation(_bottom3);
					_cardD1.SetLocation(_top4);
					_cardD2.SetLocation(_bottom4);
					break;
				case 6:
					// Prepares the side cards for round 2. _round changes before Shuffle, because
					// later TurnCardForward calls receive it.
					_sideCardA.SetForNextRound();
					_sideCardB.SetForNextRound();
					_sideCardC.SetForNextRound();
					_sideCardD.SetForNextRound();
					break;
				case 7:
					_round = 2;
					StateManager.GoToState(Shuffle);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(FlippedCard)]
		public void FlippedCard_State()
		{
			var interaction = StateManager.Interaction;
			switch (interaction)
			{
				// Blocks input while the card turns, records the flip on the card, and adds its
				// Value to the turn total.
				case 0:
					UserInput.Disable();
                    _flippedCard.UserFlippedCard();
					_flipValue += _flippedCard.Value;
					_flipCount++;
					StateManager.WaitFor(_flippedCard.TurnCardForward(_round));
					break;
				case 1:
					// If audio is still playing when the second card is flipped, this polls every
					// 100 ms until it ends, so the two cards' clips do not overlap.
					if (!AudioManager.IsFinished && _flipCount == 2)
					{
						StateManager.WaitFor(Delay(100));
						StateManager.GoToInteraction(1);
					}
					break;
				case 2:
					// Re-enables input so a second card can be pressed, and plays this card's
					// audio without waiting for it.
					UserInput.Enable();
					AudioManager.Play(_flippedCard.Audio);
					break;
				case 3:
					// Card values are 2, 3, 7 and 15 for cognates A to D. Only a true pair sums to
					// 4, 6, 14 or 30; every mixed pair gives 5, 9, 10, 17, 18 or 22. After a
					// single flip, the state idles until the next card press enters it again.
					if (_flipCount == 2)
					{
					    if (_flipValue == 4 || _flipValue == 6 || _flipValue == 14 || _flipValue == 30)
						    StateManager.GoToState(Correct);
					    else
						    StateManager.GoToState(Incorrect);
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(Review)]
		public void Review_State()
		{
			var interaction = StateManager.Interaction;
			switch (interaction)
			{
				case 0:
					// Reached only for dataset 1. Creates the review backdrop and the first
					// cognate's texts, which End later reuses for its top-left panel.
					DisableUserInput();
					InitReview();
                    InitReviewAudio();
                    AudioManager.Play(_instruct7);
					StateManager.WaitFor(Delay(1750));
					break;
				case 1:
					// On this path the side cards are disposed here; End disposes them itself only
					// for datasets 2 and up.
					_sideCardA.Dispose();
					_sideCardB.Dispose();
					_sideCardC.Dispose();
					_sideCardD.Dispose();
					SetUpReview();
					StateManager.WaitFor(AudioManager.Play(_instruct8));
					break;
				case 2:
					// Highlights both words of the first cognate, using the color End uses for a
					// word whose audio is playing, while the next clip plays.
					_topLeftTextSp.SetColor(203, 3, 221, 255);
					_topLeftTextEng.SetColor(203, 3, 221, 255);
					StateManager.WaitFor(AudioManager.Play(_instruct9));
					break;
				case 3:
					// Releases the cards and the first backdrop before End builds its screen.
					DisposeCards();
					StateManager.GoToState(End);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(End)]
		public void End_State()
		{
			var interaction = StateManager.Interaction;
			switch (interaction)
			{
				case 0:
					// Creates the End assets. Datasets 2 and up skip Review, so here they play the
					// closing instruction that Review plays for dataset 1.
					DisableUserInput();
                    InitEndAudio();
                    InitEnd();
					if (DataSet >= 2)
					{
                        AudioManager.Play(_instruct7);
					    StateManager.WaitFor(Delay(1750));
                    }
					break;
				case 1:
					// The styling calls must come before SetEndLocations, because its alignment
					// step measures texts laid out with the size, font and centered alignment set
					// here.
					SetEndSizeAndColor();
					SetEndTextSpecifics();
					SetEndLocations();
					SetClickableRectanglesClickEvents();
					if (DataSet >= 2)
					{
						_sideCardA.Dispose();
						_sideCardB.Dispose();
						_sideCardC.Dispose();
						_sideCardD.Dispose();
						StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct11, _instruct12)));
					}
					break;
				case 2:
					// Enables input, keeps Back disabled and shows the nav bar. Back flashes only
					// while the let's-go clip plays; see the audio handlers at the end.
					EnableUserInput(15000);
					NavBar.EnableButton(NavBarButton.Back, false);
					NavBar.LegacyShow(false);
					AudioManager.PlayInstruction(new AudioSequence(_instruct10, _letsGo));
					break;
				case 3:
					// Enables the panels last; each press goes to PlayEndCardAudio.
					EnableClickableRectangles();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

        [State(PlayEndCardAudio)]
        public void PlayCardAudio_State()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    // Disables input and every panel so another press cannot restart the sequence.
                    // Then it highlights the pressed panel's Spanish word and waits for its
                    // Spanish audio.
                    UserInput.Disable();
                    foreach (IRectangleSprite clickableRectangle in _clickableRectangles) clickableRectangle.Disable();
                    if (_clickedRectangle == 0)
                    {
                        _topLeftTextSp.SetColor(203, 3, 221, 255);
                        StateManager.WaitFor(AudioManager.Play(_topLeftAudioSp));
                    }
                    else if (_clickedRectangle == 1)
                    {
                        _topRightTextSp.SetColor(203, 3, 221, 255);
                        StateManager.WaitFor(AudioManager.Play(_topRightAudioSp));
                    }
                    else if (_clickedRectangle == 2)
                    {
                        _bottomLeftTextSp.SetColor(203, 3, 221, 255);
                        StateManager.WaitFor(AudioManager.Play(_bottomLeftAudioSp));
                    }
                    else if (_clickedRectangle == 3)
                    {
                        _bottomRightTextSp.SetColor(203, 3, 221, 255);
                        StateManager.WaitFor(AudioManager.Play(_bottomRightAudioSp));
                    }
                    break;
                case 1:
                    // Returns the Spanish word to its default color, highlights the English word,
                    // and waits for the English audio.
                    if (_clickedRectangle == 0)
                    {
                        _topLeftTextSp.SetColor(200, 77, 3, 255);
                        _topLeftTextEng.SetColor(203, 3, 221, 255);
                        StateManager.WaitFor(AudioManager.Play(_topLeftAudioEng));
                    }
                    else if (_clickedRectangle == 1)
                    {
                        _topRightTextSp.SetColor(200, 77, 3, 255);
                        _topRightTextEng.SetColor(203, 3, 221, 255);
                        StateManager.WaitFor(AudioManager.Play(_topRightAudioEng));
                    }
                    else if (_clickedRectangle == 2)
                    {
                        _bottomLeftTextSp.SetColor(200, 77, 3, 255);
                        _bottomLeftTextEng.SetColor(203, 3, 221, 255);
                        StateManager.WaitFor(AudioManager.Play(_bottomLeftAudioEng));
                    }
                    else if (_clickedRectangle == 3)
                    {
                        _bottomRightTextSp.SetColor(200, 77, 3, 255);
                        _bottomRightTextEng.SetColor(203, 3, 221, 255);
                        StateManager.WaitFor(AudioManager.Play(_bottomRightAudioEng));
                    }
                    break;
                case 2:
                    // Resets every English word to its default color and re-enables the panels;
                    // the state then idles until the next panel press enters it again.
                    UserInput.Enable();
                    _topLeftTextEng.SetColor(56, 142, 115, 255);
                    _topRightTextEng.SetColor(56, 142, 115, 255);
                    _bottomLeftTextEng.SetColor(56, 142, 115, 255);
                    _bottomRightTextEng.SetColor(56, 142, 115, 255);
                    foreach (IRectangleSprite clickableRectangle in _clickableRectangles) clickableRectangle.Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }
        #endregion

        #region audio_init
        /// <summary>
        /// Intro narration, plus the sound effects for a correct and an incorrect match.
        /// </summary>
        private void InitIntroAudio()
		{
			_title = InitializeAudio("CI_title", AudioType.CharacterVoice);
			_instruct1 = InitializeAudio("CI_instruct_1");
			_instruct2 = InitializeAudio("CI_instruct_2");
			_instruct3 = InitializeAudio("CI_instruct_3");
			_correct = InitializeAudio("CI_Correct", AudioType.Sfx);
            _incorrect = InitializeAudio("CI_Incorrect", AudioType.Sfx);
		}

        /// <summary>
        /// Called from Transition. _instruct7 is played later by Review or End, and both are
        /// reached only after Transition has run.
        /// </summary>
        private void InitTransAudio()
        {
            _instruct4 = InitializeAudio("CI_instruct_4");
            _instruct5 = InitializeAudio("CI_instruct_5");
            _instruct6 = InitializeAudio("CI_instruct_6");
            _instruct7 = InitializeAudio("CI_instruct_7");
        }

        private void InitReviewAudio()
        {
            _instruct8 = InitializeAudio("CI_instruct_8");
            _instruct9 = InitializeAudio("CI_instruct_9");
        }

        /// <summary>
        /// Closing narration played by End. CI_letsgo's name is what the audio start and stop
        /// handlers match on.
        /// </summary>
        private void InitEndAudio()
        {
            _instruct11 = InitializeAudio("CI_instruct_11");
            _instruct12 = InitializeAudio("CI_instruct_12");
            _instruct10 = InitializeAudio("CI_instruct_10");
            _letsGo = InitializeAudio("CI_letsgo");
        }

	    /// <summary>
	    /// Spanish cards get each cognate's Spanish audio and English cards its English audio.
	    /// InitCards must already have created the cards.
	    /// </summary>
	    private void SetCardAudios()
	    {
		    _cardA1.SetCardAudio(InitializeAudio(_data.Cognates[0].SpanishCognateAudio, AudioType.CharacterVoice));
		    _cardB1.SetCardAudio(InitializeAudio(_data.Cognates[1].SpanishCognateAudio, AudioType.CharacterVoice));
		    _cardC1.SetCardAudio(InitializeAudio(_data.Cognates[2].SpanishCognateAudio, AudioType.CharacterVoice));
		    _cardD1.SetCardAudio(InitializeAudio(_data.Cognates[3].SpanishCognateAudio, AudioType.CharacterVoice));
		    _cardA2.SetCardAudio(InitializeAudio(_data.Cognates[0].EnglishCognateAudio, AudioType.CharacterVoice));
		    _cardB2.SetCardAudio(InitializeAudio(_data.Cognates[1].EnglishCognateAudio, AudioType.CharacterVoice));
		    _cardC2.SetCardAudio(InitializeAudio(_data.Cognates[2].EnglishCognateAudio, AudioType.CharacterVoice));
		    _cardD2.SetCardAudio(InitializeAudio(_data.Cognates[3].EnglishCognateAudio, AudioType.CharacterVoice));
	    }
		#endregion

		#region initialization
		private void InitIntro()
        {
            _background1 = InitializeGraphic("CI_background1");
            _splashScreen = InitializeGraphic("CI_splash_screen");
			
			// Only RandomizeCards uses this list, and it shuffles it first, so the insertion order
			// does not fix any card's place. The lists are appended to, so InitIntro must run only
			// once.
			_cardLocations.Add(_top1);
			_cardLocations.Add(_top2);
			_cardLocations.Add(_top3);
			_cardLocations.Add(_top4);
			_cardLocations.Add(_bottom1);
			_cardLocations.Add(_bottom2);
			_cardLocations.Add(_bottom3);
			_cardLocations.Add(_bottom4);
            // One slot per grid column at y 14 for matched side cards.
            _sidePoints.Add(new Point(25, 14));
            _sidePoints.Add(new Point(217, 14));
            _sidePoints.Add(new Point(409, 14));
            _sidePoints.Add(new Point(601, 14));
		}

		private void SetUpIntro()
		{
			// Both images fill the 800 by 600 stage. The splash gets ZIndex 3 so it covers the
			// cards and backdrop until it is faded or disposed.
			_background1.Location = Point.Origin;
			_splashScreen.Location = Point.Origin;

			_background1.Resize(800, 600);
			_splashScreen.Resize(800, 600);
			_splashScreen.ZIndex = 3;
		}

        private void InitReview()
        {
            _background3 = InitializeGraphic("CI_background3");
            // These two texts are shared with End, which creates them only if they are still null.
            _topLeftTextSp = InitializeText(_data.Cognates[0].SpanishCognate);
            _topLeftTextEng = InitializeText(_data.Cognates[0].EnglishCognate);
			_topLeftTextSp.ZIndex = 2;
			_topLeftTextEng.ZIndex = 2;
        }

        private void SetUpReview()
        {
            // Shows large left-aligned words, Spanish above English, in the same default colors
            // the End screen uses.
            _topLeftTextSp.FontSize = 100;
            _topLeftTextEng.FontSize = 100;
            _topLeftTextSp.FontFamily = FontFamily.AR_Delaney;
            _topLeftTextEng.FontFamily = FontFamily.AR_Delaney;
            _topLeftTextSp.TextAlignment = TextAlignment.Left;
            _topLeftTextSp.Resize(650, 175);
            _topLeftTextEng.TextAlignment = TextAlignment.Left;
            _topLeftTextEng.Resize(650, 175);
            _topLeftTextSp.SetColor(200, 77, 3, 255);
            _topLeftTextEng.SetColor(56, 142, 115, 255);

            _background3.Location = Point.Origin;
            _topLeftTextSp.Location = new Point(195, 120);
            _topLeftTextEng.Location = new Point(195, 230);
        }

		private void InitEnd()
		{
            _background2 = InitializeGraphic("CI_background2");
            // Bottom-left uses cognate 3 and bottom-right cognate 2; the matching texts and audio
            // follow the same order, so each quadrant shows and plays one cognate.
            _topLeftGraphic = InitializeGraphic(_data.Cognates[0].CognateIconFilename + "_med");
            _topRightGraphic = InitializeGraphic(_data.Cognates[1].CognateIconFilename + "_med");
            _bottomLeftGraphic = InitializeGraphic(_data.Cognates[3].CognateIconFilename + "_med");
            _bottomRightGraphic = InitializeGraphic(_data.Cognates[2].CognateIconFilename + "_med");
            _topRightTextSp = InitializeText(_data.Cognates[1].SpanishCognate);
            _bottomRightTextSp = InitializeText(_data.Cognates[2].SpanishCognate);
            _bottomLeftTextSp = InitializeText(_data.Cognates[3].SpanishCognate);
            _topRightTextEng = InitializeText(_data.Cognates[1].EnglishCognate);
            _bottomRightTextEng = InitializeText(_data.Cognates[2].EnglishCognate);
            _bottomLeftTextEng = InitializeText(_data.Cognates[3].EnglishCognate);
            _topLeftAudioSp = InitializeAudio(_data.Cognates[0].SpanishCognateAudio, AudioType.CharacterVoice);
            _topRightAudioSp = InitializeAudio(_data.Cognates[1].SpanishCognateAudio, AudioType.CharacterVoice);
            _bottomLeftAudioSp = InitializeAudio(_data.Cognates[3].SpanishCognateAudio, AudioType.CharacterVoice);
            _bottomRightAudioSp = InitializeAudio(_data.Cognates[2].SpanishCognateAudio, AudioType.CharacterVoice);
            _topLeftAudioEng = InitializeAudio(_data.Cognates[0].EnglishCognateAudio, AudioType.CharacterVoice);
            _topRightAudioEng = InitializeAudio(_data.Cognates[1].EnglishCognateAudio, AudioType.CharacterVoice);
            _bottomLeftAudioEng = InitializeAudio(_data.Cognates[3].EnglishCognateAudio, AudioType.CharacterVoice);
            _bottomRightAudioEng = InitializeAudio(_data.Cognates[2].EnglishCognateAudio, AudioType.CharacterVoice);
            // The top-left texts already exist when Review has run for dataset 1; otherwise they
            // are created here.
            if (_topLeftTextSp == null && _topLeftTextEng == null)
            {
                _topLeftTextSp = InitializeText(_data.Cognates[0].SpanishCognate);
                _topLeftTextEng = InitializeText(_data.Cognates[0].EnglishCognate);
            }

            // Panels are added in the order top-left, top-right, bottom-left, bottom-right. The
            // press handlers index this list in that order, so reordering it would make a press
            // play another quadrant's audio.
            IRectangleSprite clickableRect = InitializeRectangleSprite(new Rect(101,20,303,230)); 
            _clickableRectangles.Add(clickableRect);
            clickableRect = InitializeRectangleSprite(new Rect(410, 20, 303, 230));
            _clickableRectangles.Add(clickableRect);
            clickableRect = InitializeRectangleSprite(new Rect(101, 270, 303, 230));
            _clickableRectangles.Add(clickableRect);
            clickableRect = InitializeRectangleSprite(new Rect(410, 270, 303, 230));
            _clickableRectangles.Add(clickableRect);
		}

		private void SetEndSizeAndColor()
		{
            _topRightTextSp.FontSize = 44;
            _topLeftTextSp.FontSize = 44;
            _bottomRightTextSp.FontSize = 44;
            _bottomLeftTextSp.FontSize = 44;
            _topRightTextEng.FontSize = 44;
            _topLeftTextEng.FontSize = 44;
            _bottomRightTextEng.FontSize = 44;
            _bottomLeftTextEng.FontSize = 44;

            // Spanish words get (200, 77, 3) and English words (56, 142, 115); PlayCardAudio
            // returns texts to these colors after highlighting them.
            _topRightTextSp.SetColor(200, 77, 3, 255);
            _bottomRightTextSp.SetColor(200, 77, 3, 255);
            _bottomLeftTextSp.SetColor(200, 77, 3, 255);
            _topLeftTextSp.SetColor(200, 77, 3, 255);
            _topRightTextEng.SetColor(56, 142, 115, 255);
            _bottomRightTextEng.SetColor(56, 142, 115, 255);
            _bottomLeftTextEng.SetColor(56, 142, 115, 255);
            _topLeftTextEng.SetColor(56, 142, 115, 255);
		}

		private void SetEndLocations()
		{
			_background2.Location = Point.Origin;
            // Registration points are set at each picture's center, so the Location values below
            // place the centers.
            _topLeftGraphic.RegPoint = new Point(_topLeftGraphic.Width / 2.0, _topLeftGraphic.Height / 2.0);
            _topRightGraphic.RegPoint = new Point(_topRightGraphic.Width / 2.0, _topRightGraphic.Height / 2.0);
            _bottomLeftGraphic.RegPoint = new Point(_bottomLeftGraphic.Width / 2.0, _bottomLeftGraphic.Height / 2.0);
            _bottomRightGraphic.RegPoint = new Point(_bottomRightGraphic.Width / 2.0, _bottomRightGraphic.Height / 2.0);

			_topLeftGraphic.Location = new Point(238, 186);
			_topRightGraphic.Location = new Point(573, 186);
			_bottomLeftGraphic.Location = new Point(238, 441);
			_bottomRightGraphic.Location = new Point(573, 441);

			_topRightTextSp.Location = new Point(460, 30);
			_topLeftTextSp.Location = new Point(140, 30);
			_bottomRightTextSp.Location = new Point(460, 280);
			_bottomLeftTextSp.Location = new Point(140, 280);
			// Each English word sits 45 pixels below its Spanish word. This must happen before the
			// alignment pass, which offsets from these positions.
			_topRightTextEng.Location = _topRightTextSp.Location + new Point(0, 45);
			_topLeftTextEng.Location = _topLeftTextSp.Location + new Point(0, 45);
			_bottomRightTextEng.Location = _bottomRightTextSp.Location + new Point(0, 45);
			_bottomLeftTextEng.Location = _bottomLeftTextSp.Location + new Point(0, 45);

		    CenterLongestAndLeftJustifyShortest(_topRightTextSp, _topRightTextEng);
		    CenterLongestAndLeftJustifyShortest(_topLeftTextSp, _topLeftTextEng);
		    CenterLongestAndLeftJustifyShortest(_bottomRightTextSp, _bottomRightTextEng);
		    CenterLongestAndLeftJustifyShortest(_bottomLeftTextSp, _bottomLeftTextEng);
		}

	    /// <summary>
	    /// Keeps the wider text centered and left-aligns the narrower one, shifting it right by the
	    /// X of the wider text's character position 0 plus 5. On a tie, b counts as the wider. For
	    /// example, if the wider text's first character is at X 40 and the narrower sits at (140,
	    /// 75), the narrower moves to (185, 75).
	    /// </summary>
	    private void CenterLongestAndLeftJustifyShortest(IText a, IText b)
	    {
		    IText longest = b;
		    IText shortest = a;
		    if (a.NaturalWidth > b.NaturalWidth)
		    {
			    longest = a;
			    shortest = b;
		    }
            double menuTermMenusXAxis = longest.ConvertPositionToLocation(0).X;
            shortest.TextAlignment = TextAlignment.Left;
            shortest.Location = shortest.Location + new Point(menuTermMenusXAxis + 5, 0);
        }

		private void SetEndTextSpecifics()
		{
			// Every End text becomes a centered 200 by 70 box in the same font; the alignment pass
			// later switches the narrower text of each pair to left alignment.
			_topRightTextSp.TextAlignment = TextAlignment.Center;
			_topRightTextSp.Resize(200, 70);
			_topRightTextSp.FontFamily = FontFamily.AR_Delaney;
            
			_topLeftTextSp.TextAlignment = TextAlignment.Center;
			_topLeftTextSp.Resize(200, 70);
			_topLeftTextSp.FontFamily = FontFamily.AR_Delaney;
            
			_bottomLeftTextSp.TextAlignment = TextAlignment.Center;
			_bottomLeftTextSp.Resize(200, 70);
			_bottomLeftTextSp.FontFamily = FontFamily.AR_Delaney;
            
			_bottomRightTextSp.TextAlignment = TextAlignment.Center;
			_bottomRightTextSp.Resize(200, 70);
			_bottomRightTextSp.FontFamily = FontFamily.AR_Delaney;

			_topLeftTextEng.TextAlignment = TextAlignment.Center;
			_topLeftTextEng.Resize(200, 70);
			_topLeftTextEng.FontFamily = FontFamily.AR_Delaney;
            
			_topRightTextEng.TextAlignment = TextAlignment.Center;
			_topRightTextEng.Resize(200, 70);
			_topRightTextEng.FontFamily = FontFamily.AR_Delaney;
            
			_bottomLeftTextEng.TextAlignment = TextAlignment.Center;
			_bottomLeftTextEng.Resize(200, 70);
			_bottomLeftTextEng.FontFamily = FontFamily.AR_Delaney;
            
			_bottomRightTextEng.TextAlignment = TextAlignment.Center;
			_bottomRightTextEng.Resize(200, 70);
			_bottomRightTextEng.FontFamily = FontFamily.AR_Delaney;
		}

	    private void EnableEndText()
	    {
		    _topLeftTextSp.Enable();
		    _topLeftTextEng.Enable();
		    _topRightTextSp.Enable();
			_topRightTextEng.Enable();
			_bottomLeftTextSp.Enable();
			_bottomLeftTextEng.Enable();
			_bottomRightTextSp.Enable();
			_bottomRightTextEng.Enable();
	    }

        private void EnableClickableRectangles()
        {
            foreach (IRectangleSprite clickableRectangle in _clickableRectangles) clickableRectangle.Enable();
        }

        private void InitCards()
		{
			// Builds the eight cards in two passes over the four cognates, using i % 4: i from 0
			// to 3 makes the Spanish cards and i from 4 to 7 their English partners. For example,
			// i = 5 gives cognate 1, English text, and card B2.
			for (int i = 0; i < 8; i++)
			{
				IGraphic back = InitializeGraphic("CI_card_back");
				IGraphic front = InitializeGraphic("CI_card_front");
				IGraphic frontShell = InitializeGraphic("CI_card_front_hi");
				IGraphic pic = InitializeGraphic(_data.Cognates[i % 4].CognateIconFilename + "_sm");
				string spCognate = _data.Cognates[i % 4].SpanishCognate;
				string engCognate = _data.Cognates[i % 4].EnglishCognate;
				// Both variables get the same word as separate text objects, Spanish when i < 4
				// and English otherwise. One goes to the card and the other to the side card.
				IText spCognText = i >= 4 ? InitializeText(engCognate) : InitializeText(spCognate);
				IText engCognText = i >= 4 ? InitializeText(engCognate) : InitializeText(spCognate);
				string cognateIconPath = _data.Cognates[i % 4].CognateIconFilename + "_sm";
				switch (i)
				{
					case 0:
						// Both cards of a pair share the value 2, 3, 7 or 15, so FlippedCard can
						// recognize a match from the sum. The flag is true for the i < 4 cards.
						// Each side card is created with the Spanish card and receives its English
						// text when the partner card is made.
						_cardA1 = new Card(front, back, pic, frontShell, spCognText, true, 2);
						_sideCardA = new SideCard(InitializeGraphic("CI_card_front"), InitializeGraphic(cognateIconPath), engCognText);
						break;
					case 1:
						_cardB1 = new Card(front, back, pic, frontShell, spCognText, true, 3);
						_sideCardB = new SideCard(InitializeGraphic("CI_card_front"), InitializeGraphic(cognateIconPath), engCognText);
						break;
					case 2:
						_cardC1 = new Card(front, back, pic, frontShell, spCognText, true, 7);
						_sideCardC = new SideCard(InitializeGraphic("CI_card_front"), InitializeGraphic(cognateIconPath), engCognText);
						break;
					case 3:
						_cardD1 = new Card(front, back, pic, frontShell, spCognText, true, 15);
						_sideCardD = new SideCard(InitializeGraphic("CI_card_front"), InitializeGraphic(cognateIconPath), engCognText);
						break;
					case 4:
						_cardA2 = new Card(front, back, pic, frontShell, spCognText, false, 2);
						_sideCardA.SetEnglishText(engCognText);
						break;
					case 5:
						_cardB2 = new Card(front, back, pic, frontShell, spCognText, false, 3);
						_sideCardB.SetEnglishText(engCognText);
						break;
					case 6:
						_cardC2 = new Card(front, back, pic, frontShell, spCognText, false, 7);
						_sideCardC.SetEnglishText(engCognText);
						break;
					case 7:
						_cardD2 = new Card(front, back, pic, frontShell, spCognText, false, 15);
						_sideCardD.SetEnglishText(engCognText);
						break;
				}
			}
        }

		private void SetUpCards()
		{
			// Starting grid: one cognate per column, with the Spanish card on top.
			_cardA1.SetUp(_top1);
			_cardA2.SetUp(_bottom1);
			_cardB1.SetUp(_top2);
			_cardB2.SetUp(_bottom2);
			_cardC1.SetUp(_top3);
			_cardC2.SetUp(_bottom3);
			_cardD1.SetUp(_top4);
			_cardD2.SetUp(_bottom4);
		}
		#endregion

		#region flipCards
        /// <summary>
        /// Each handler stores its card in _flippedCard before switching state, because FlippedCard
        /// reads that field. SetFlipCardEvents attaches all eight handlers once.
        /// </summary>
        private void FlipCardA1()
        {
            _cardA1.CardBack.Pressed += delegate
            {
                _flippedCard = _cardA1;
                StateManager.GoToState(FlippedCard);
            };
        }

        private void FlipCardA2()
        {
            _cardA2.CardBack.Pressed += delegate
            {
                _flippedCard = _cardA2;
                StateManager.GoToState(FlippedCard);
            };
        }

        private void FlipCardB1()
        {
            _cardB1.CardBack.Pressed += delegate
            {
                _flippedCard = _cardB1;
                StateManager.GoToState(FlippedCard);
            };
        }

        private void FlipCardB2()
        {
            _cardB2.CardBack.Pressed += delegate
            {
                _flippedCard = _cardB2;
                StateManager.GoToState(FlippedCard);
            };
        }

        private void FlipCardC1()
        {
            _cardC1.CardBack.Pressed += delegate
            {
                _flippedCard = _cardC1;
                StateManager.GoToState(FlippedCard);
            };
        }

        private void FlipCardC2()
        {
            _cardC2.CardBack.Pressed += delegate
            {
                _flippedCard = _cardC2;
                StateManager.GoToState(FlippedCard);
            };
        }

        private void FlipCardD1()
        {
            _cardD1.CardBack.Pressed += delegate
            {
                _flippedCard = _cardD1;
                StateManager.GoToState(FlippedCard);
            };
        }

        private void FlipCardD2()
        {
            _cardD2.CardBack.Pressed += delegate
            {
                _flippedCard = _cardD2;
                StateManager.GoToState(FlippedCard);
            };
        }

		private void SetFlipCardEvents()
		{
            FlipCardA1();
            FlipCardA2();
            FlipCardB1();
            FlipCardB2();
            FlipCardC1();
            FlipCardC2();
            FlipCardD1();
            FlipCardD2();
        }

        private void EnableCards()
        {
            _cardA1.EnableFlip();
            _cardA2.EnableFlip();
            _cardB1.EnableFlip();
            _cardB2.EnableFlip();
            _cardC1.EnableFlip();
            _cardC2.EnableFlip();
            _cardD1.EnableFlip();
            _cardD2.EnableFlip();
        }

        /// <summary>
        /// Turns all eight cards back, and the current interaction waits for each turn. Demo and
        /// every Play turn call it.
        /// </summary>
        private void FlipCardsBack()
        {
            StateManager.WaitFor(_cardA1.TurnCardBack());
            StateManager.WaitFor(_cardA2.TurnCardBack());
            StateManager.WaitFor(_cardB1.TurnCardBack());
            StateManager.WaitFor(_cardB2.TurnCardBack());
            StateManager.WaitFor(_cardC1.TurnCardBack());
            StateManager.WaitFor(_cardC2.TurnCardBack());
            StateManager.WaitFor(_cardD1.TurnCardBack());
            StateManager.WaitFor(_cardD2.TurnCardBack());
        }

        /// <summary>
        /// Shuffles the eight slots in place using the activity's random source, then assigns them
        /// in a fixed card order, giving each round a new layout.
        /// </summary>
        private void RandomizeCards()
        {
            _cardLocations.Shuffle(RandomFactory);
            _cardA1.SetLocation(_cardLocations[0]);
            _cardA2.SetLocation(_cardLocations[1]);
            _cardB1.SetLocation(_cardLocations[2]);
            _cardB2.SetLocation(_cardLocations[3]);
            _cardC1.SetLocation(_cardLocations[4]);
            _cardC2.SetLocation(_cardLocations[5]);
            _cardD1.SetLocation(_cardLocations[6]);
            _cardD2.SetLocation(_cardLocations[7]);
        }

	    /// <summary>
	    /// Maps the pair total to a cognate: 6 is B, 14 is C and 30 is D, and any other total falls
	    /// back to A. Only Correct calls this, and Correct is entered only for 4, 6, 14 or 30, so 4
	    /// is the total that reaches the A case.
	    /// </summary>
	    private void SetCorrectCardOnSide()
	    {
		    Card tempCard1 = _cardA1;
		    Card tempCard2 = _cardA2;
		    SideCard tempSideCard = _sideCardA;
			if (_flipValue == 6)
			{
				tempCard1 = _cardB1;
				tempCard2 = _cardB2;
				tempSideCard = _sideCardB;
			}
			if (_flipValue == 14)
			{
				tempCard1 = _cardC1;
				tempCard2 = _cardC2;
				tempSideCard = _sideCardC;
			}
			if (_flipValue == 30)
			{
				tempCard1 = _cardD1;
				tempCard2 = _cardD2;
				tempSideCard = _sideCardD;
			}
			tempCard1.DisableFlip();
			tempCard2.DisableFlip();
			tempCard1.Hide();
			tempCard2.Hide();
			// _sidePointIter is 0 to 3 here, because Play ends the round as soon as it reaches 4;
			// it selects the next free top slot.
			tempSideCard.SetLocation(_sidePoints[_sidePointIter]);
			_sidePointIter++;
		}
        #endregion

        /// <summary>
        /// Frees all eight cards and the first backdrop; Review calls it before End.
        /// </summary>
        public void DisposeCards()
	    {
			_cardA1.Dispose();
			_cardA2.Dispose();
			_cardB1.Dispose();
			_cardB2.Dispose();
			_cardC1.Dispose();
			_cardC2.Dispose();
			_cardD1.Dispose();
			_cardD2.Dispose();
            _background1.Dispose();
        }

	    /// <summary>
	    /// Frees the End backdrop and pictures. _background3 exists only if Review ran, which is
	    /// why it is checked for null.
	    /// </summary>
	    private void DisposeGraphics()
	    {
			_background2.Dispose();
			 if (_background3 != null) _background3.Dispose();
            _topRightGraphic.Dispose();
            _topLeftGraphic.Dispose();
            _bottomRightGraphic.Dispose();
            _bottomLeftGraphic.Dispose();
        }

        #region mouse_events

	    /// <summary>
	    /// Each panel handler stores its index and enters PlayEndCardAudio; the indexes must match
	    /// the list order built in InitEnd.
	    /// </summary>
	    private void SetClickableRectanglesClickEvents()
        {
            _clickableRectangles[0].PressBegan += delegate
            {
                _clickedRectangle = 0;
                StateManager.GoToState(PlayEndCardAudio);
            };
            _clickableRectangles[1].PressBegan += delegate
            {
                _clickedRectangle = 1;
                StateManager.GoToState(PlayEndCardAudio);
            };
            _clickableRectangles[2].PressBegan += delegate
            {
                _clickedRectangle = 2;
                StateManager.GoToState(PlayEndCardAudio);
            };
            _clickableRectangles[3].PressBegan += delegate
            {
                _clickedRectangle = 3;
                StateManager.GoToState(PlayEndCardAudio);
            };
        }

        #endregion

        #region button_events
        /// <summary>
        /// Releases the End graphics before the base handler continues.
        /// </summary>
        public override void OnLetsGoButton()
        {
            DisposeGraphics();
            base.OnLetsGoButton();
        }
        #endregion

        #region audio_events

        /// <summary>
        /// Stops the Back button flashing when the let's-go clip ends; all other clips are ignored.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "CI_letsgo":
                    NavBar.StopFlashing(NavBarButton.Back);
                    break;
            }
        }

        /// <summary>
        /// Makes the Back button flash while the let's-go clip plays.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "CI_letsgo":
                    NavBar.StartFlashing(NavBarButton.Back);
                    break;
            }
        }
        #endregion
    }
}
