/*
 * Runs a timed letter-recognition game in three numbered states: an intro that loads and places
 * media, a game loop that polls for the end condition, and an end sequence with rewards and
 * replay. During play, two activity timers drive the action: one advances a 24-tick countdown, and
 * one opens a random door to show an alien holding a letter. Each alien also has its own timer
 * that closes its door. Pressing an alien with the target letter scores a tally and raises the
 * speed; a wrong press lowers the speed. The alien, door, poof and reward lists, the doors and the
 * FreeTheAliensData door entries are all matched by the same index from 0 to 11.
 */
using System;
using System.Collections.Generic;

using QuaviTix;
using Imagine.Interface.Activities;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

using TextAlignment = QuaviTix.TextAlignment;

namespace Imagine.Activities.FreeTheAliens
{
	/// <summary>
	/// State methods below are tagged with State numbers, and StateManager.Interaction selects
	/// which case of the current state runs; GoToState jumps between them.
	/// </summary>
	[ ActivityVisibility (ReleaseLevel.Beta) ]
	[ ProductFeature (Product.Imagination) ]
	public class FreeTheAliens : Activity
	{
		#region Constants
		/// <summary>
		/// Each tick lasts 2500 ms, so NUMBER_OF_TICKS ticks give a round of 24 × 2.5 s = 60 s
		/// unless the tally target is reached first.
		/// </summary>
		private const Int32 TICK_TIME_IN_MS = 2500;
		protected const Int32 NUMBER_OF_TICKS = 24;
		/// <summary>
		/// State2 ends the round as soon as the tally equals this value.
		/// </summary>
		protected const Int32 NUMBER_OF_TALLIES = 33;
		/// <summary>
		/// Order matches the alien list, so State3 picks a reward with the door's 1-based
		/// PositionData.Number minus one.
		/// </summary>
		private static readonly String[] REWARD_MEDIA_NAMES = { "baubletoes_reward_anim", "littlegreen_reward_anim", "crab_reward_anim", "tentacles_reward_anim", "springy_reward_anim", "cousinIT_reward_anim", "mouth_reward_anim", "bubbles_reward_anim", "autumnleaves_reward_anim", "robot_reward_anim", "tongue_reward_anim", "eye_reward_anim" };
		/// <summary>
		/// Screen corners for the four light animations; both right-hand ones are flipped
		/// horizontally in PlaceLights.
		/// </summary>
		private static readonly Point LIGHTS_UL_LOC = new Point(  0,   0);
		private static readonly Point LIGHTS_LL_LOC = new Point(  0, 507);
		private static readonly Point LIGHTS_UR_LOC = new Point(586,   0);
		private static readonly Point LIGHTS_LR_LOC = new Point(724, 507);
		#endregion

		#region Properties
		#region Graphics
		private IGraphic _planet;
		private IGraphic _planetLayer2;
		private IGraphic _planetLayer3;
		private IGraphic _planetLayer4;
		private IGraphic _planetLayer5;
		private IGraphic _console;
		private IGraphic _dim;
		private IGraphic _stars;
		#endregion

		#region Animations
		/// <summary>
		/// These four lists are filled in the same order, so index i in each belongs to the same
		/// door.
		/// </summary>
		private List<IAnimation> _alienAnims;
		private List<IAnimation> _doorAnims;
		private List<IParticleSystem> _poofAnims;
		private List<IAnimation> _rewardAnims;
		#endregion

		/// <summary>
		/// Built once, on the first pass of State1 interaction 5, and reused across replays;
		/// OnPlayAgainButton only resets the doors.
		/// </summary>
		protected List<DoorWithAlien> _doors;

		private IGraphic _planetZoom;

		private IAnimation _lightsULAnim;
		private IAnimation _lightsLLAnim;
		private IAnimation _lightsURAnim;
		private IAnimation _lightsLRAnim;
		private IAnimation _speedAnim;
		private IAnimation _tallyAnim;
		private IAnimation _timerAnim;

		private IAudio _freeTheAliens;
		private IAudio _correctLetterAudio;
		protected IAudio _correct;
		protected IAudio _letsGo;
		private IAudio _fall;
		private IAudio _redAlert;
		private IAudio _speedDecrease;
		private IAudio _speedIncrease;
		private IAudio _timerClick;
		private IAudio _whoosh;
		private IAudio _whooshOut;
		private IAudio _wrongLetter;
		protected IAudio _endTimer;

		protected AudioSequence _intro;
		protected AudioSequence _justClick;
		protected AudioSequence _outro;
		protected AudioSequence _playAgain;

		/// <summary>
		/// Count of correct presses this round, reset to 0 on replay.
		/// </summary>
		protected Int32 _tally;
		/// <summary>
		/// Game speed, from 0 to 12; it rises by one per correct press and drops in steps in
		/// DecrementSpeed.
		/// </summary>
		private Int32 _speed;
		/// <summary>
		/// Number of GameTick calls this round; State2 ends the round at NUMBER_OF_TICKS.
		/// </summary>
		protected Int32 _ticks;
		/// <summary>
		/// Rounds finished; incremented at the start of State3, and replay is offered while it is
		/// below 3.
		/// </summary>
		private Int32 _timesThrough;

		/// <summary>
		/// Fixed teaching order; the data set number picks the target letter's position in it.
		/// </summary>
		private List<String> _letterOrder;
		protected List<String> _letters;
		protected String _correctLetter;
		protected String _distractorLetter1;
		protected String _distractorLetter2;
		/// <summary>
		/// DataSet folded into 1–26: values above 26 map back, so 27 gives 1, and the letters are
		/// lowercased later.
		/// </summary>
		private Int32 _fakeDataSet;

		private IActivityTimer _activityTimer;
		/// <summary>
		/// Fires every 1000 ms at speed 0; AlienPressed shortens its interval as the speed rises,
		/// and replay restores 1000.
		/// </summary>
		private IActivityTimer _openDoorTimer;
		#endregion

		public FreeTheAliens(ActivityDependencies dependencies)
			: base(dependencies) { }

		public FreeTheAliensData FreeTheAliensData { get; set; }

		protected List<DoorWithAlien> Doors
		{
			get { return _doors; }
		}

		protected Int32 Tally
		{
			get { return _tally; }
		}

		protected string CorrectLetter
		{
			get { return _correctLetter; }
		}

		/// <summary>
		/// Builds the letters before FreeTheAliensData, which SetUpAndPlaceDoorsAndAliens later
		/// reads for per-door data.
		/// </summary>
		protected override void Init()
		{
			InitializeDataSet();

			this.FreeTheAliensData = new FreeTheAliensData();
		}

		protected virtual void InitializeDataSet()
		{
			_fakeDataSet = DataSet;
			if (DataSet > 26)
			{
				_fakeDataSet = DataSet - 26;
			}

			_letterOrder = new List<String>{"A", "M", "D", "S", "T",
				"P", "B", "O", "N", "H", "C", "F", "V", "I",
				"U", "R", "G", "K", "E", "L", "J", "Y", "W", "Z", "Q", "X"};
			// _fakeDataSet is 1-based, so data set 1 gives "A" and 5 gives "T".
			_correctLetter = _letterOrder[_fakeDataSet - 1];

			// At either end of the order there is only one side to draw from, so both distractors
			// come from the other 25 letters and the loop redraws until they differ.
			if (_fakeDataSet == 1)
			{
				_distractorLetter1 = _letterOrder[RandomFactory.Next( 25 ) + 1];
				_distractorLetter2 = _letterOrder[RandomFactory.Next( 25 ) + 1];
				while (_distractorLetter1 == _distractorLetter2)
				{
					_distractorLetter2 = _letterOrder[RandomFactory.Next( 25 ) + 1];
				}
			}
			else if (_fakeDataSet == 26)
			{
				_distractorLetter1 = _letterOrder[RandomFactory.Next( 25 )];
				_distractorLetter2 = _letterOrder[RandomFactory.Next( 25 )];
				while (_distractorLetter1 == _distractorLetter2)
				{
					_distractorLetter2 = _letterOrder[RandomFactory.Next( 25 )];
				}
			}
			else
			{
				// With Next(n) giving 0 to n−1, the first distractor comes before the target in
				// the order and the second comes after it. For example, set 5 targets "T" at index
				// 4: Next(4) picks from A, M, D, S, and Next(21) + 5 covers indices 5 to 25.
				_distractorLetter1 = _letterOrder[RandomFactory.Next( _fakeDataSet - 1 )];
				_distractorLetter2 = _letterOrder[RandomFactory.Next( 26 - _fakeDataSet ) + _fakeDataSet];
			}

			// Sets 27–52 reuse the same picks in lowercase; AlienPressed compares strings exactly,
			// so case must stay consistent.
			if (DataSet > 26)
			{
				_correctLetter = _correctLetter.ToLowerInvariant();
				_distractorLetter1 = _distractorLetter1.ToLowerInvariant();
				_distractorLetter2 = _distractorLetter2.ToLowerInvariant();
			}

			// The target appears twice among four entries, so a uniform pick of one of the four
			// shows it on half the door openings.
			_letters = new List<String> { _correctLetter, _correctLetter, _distractorLetter1, _distractorLetter2 };
		}
		
		// Free the Aliens: Frees the aliens.
		[ State (1) ]
		public void State1_Introduction()
		{
			// Interactions run in order from 0 to 6; replay re-enters at interaction 1, so the
			// one-time loading in interaction 0 is not repeated.
			int interaction = this.StateManager.Interaction;

			switch (interaction)
			{
				#region Interaction 0
				case 0:

					// Load & initialize all sprites, animations, custom vars, timers, and other items that only need setup once.
					this._stars = InitializeGraphic("sky");
					this._planetZoom = InitializeGraphic("planetzoomstill");
					this._console = InitializeGraphic("console");
					this._lightsULAnim = InitializeAnimation("lights_up_left");
					this._lightsLLAnim = InitializeAnimation("lights_low_left");
					// The right-hand lights reuse the left-hand media, which PlaceLights then
					// mirrors.
					this._lightsURAnim = InitializeAnimation("lights_up_left");
					this._lightsLRAnim = InitializeAnimation("lights_low_left");
					this._speedAnim = InitializeAnimation("speed");
					this._tallyAnim = InitializeAnimation("tally");
					this._timerAnim = InitializeAnimation("timer");

					this._correctLetterAudio = InitializeAudio("correct_letter");
					this._redAlert = InitializeAudio("red_alert");
					this._whooshOut = InitializeAudio("whoosh_out");
					this._wrongLetter = InitializeAudio("wrong_letter1");
					this._endTimer = InitializeAudio("end_timer");

					this.InitializeState1Audios();

					this._freeTheAliens = InitializeAudio("Free_the_Aliens");

					// GameTick and OpenDoorAndShowAlien only run once interaction 5 starts these
					// timers.
					this._activityTimer = InitializeActivityTimer(TICK_TIME_IN_MS, (s, e) => GameTick(), true);
					this._openDoorTimer = InitializeActivityTimer(1000, (s, e) => OpenDoorAndShowAlien(), true);

					// _whoosh, created in InitGameAudio, is played in interaction 1, and the
					// planet layers must exist before InitAliensPoofsAndDoors attaches aliens to
					// them.
					InitGameAudio();
					InitPlanetGraphics();
					InitAliensPoofsAndDoors();

					NavBar.LegacyShow(false, false);
					break;
				#endregion Interaction 0

				#region Interaction 1
				case 1:
					TimeOutManager.Stop();

					// Position all sprites.
					this._stars.Location = new Point(0, 0);
					this._stars.ZIndex = -1;
					this._stars.Visible = true;

					this._planetZoom.Location = new Point(200, -600);

					// The console and lights are set up only on the first round; later rounds keep
					// the state they already have.
					if (this._timesThrough == 0)
					{
						this._console.Location = new Point(400, 300);
						this._console.RegPoint = new Point(400, 300);
						this._console.ZIndex = 102;

						PlaceLights();
					}

					this._speedAnim.Location = new Point(579, 516);
					this._speedAnim.ZIndex = 999;

					this._tallyAnim.Location = new Point(246, 506);
					this._tallyAnim.ZIndex = 999;

					this._timerAnim.Location = new Point(149, 549);
					this._timerAnim.RegPoint = new Point(59, 36);
					this._timerAnim.ZIndex = 999;
					// The green tint is the highlight that AudioManager_AudioStarted flashes while
					// Instruct3 plays.
					this._timerAnim.HighlightEffect = new TintEffect { TintColor = new Color(0, 255, 0) };

					// Buzz
					AudioManager.PlaySfx(this._redAlert, 0.35f);
					AudioManager.PlaySfx(this._whoosh, 0.75f);
					break;
				#endregion Interaction 1

				#region Interaction 2
				case 2:
					// Zoom camera in.
					StateManager.WaitFor(this._planetZoom.SlideTo(new Point(0, 0), 2500));
					break;
				#endregion Interaction 2

				#region Interaction 3
				case 3:
					// Play Audio Instructions
					StateManager.WaitFor(AudioManager.PlayInstruction(this._intro));
					break;
				#endregion Interaction 3

				#region Interaction 4
				case 4:
					// The sequence is not passed to WaitFor here, unlike the intro in interaction
					// 3.
					State1Case4();
					break;
				#endregion Interaction 4

				#region Interaction 5
				case 5:
					// Set up and place doors and aliens
					SetUpAndPlaceDoorsAndAliens();

					// Place planet
					PlacePlanetGraphics();
					// Hides the zoom still and shows the five layered planet graphics that hold
					// the aliens and doors.
					ShowPlanetAnimation(false);

					// Do the first GameTick and start the timers and sounds
					_activityTimer.Start();
					_openDoorTimer.Start();
					// Play followed by Pause leaves the timer animation stopped, so GameTick's
					// Seek calls set its position.
					_timerAnim.Play();
					_timerAnim.Pause();

					AudioManager.PlaySfx(this._freeTheAliens, 0.25f, true);
					// Enable Input.
					UserInput.Enable();
					break;
				#endregion Interaction 5

				// Hands over to the game loop; input stays enabled from interaction 5.
				case 6:
					// Since this is the final interaction, go to the next state.
					StateManager.GoToState(2);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Each light is started looping at a slow 0.1 speed ratio and then disabled; GameTick
		/// raises the ratio every tick.
		/// </summary>
		private void PlaceLights()
		{
			// Light Animations
			this._lightsULAnim.Location = LIGHTS_UL_LOC;
			this._lightsULAnim.ZIndex = 104;
			this._lightsULAnim.SpeedRatio = 0.1;
			this._lightsULAnim.Loop = true;
			this._lightsULAnim.Play();
			this._lightsULAnim.Disable();

			this._lightsLLAnim.Location = LIGHTS_LL_LOC;
			this._lightsLLAnim.ZIndex = 104;
			this._lightsLLAnim.SpeedRatio = 0.1;
			this._lightsLLAnim.Loop = true;
			this._lightsLLAnim.Play();
			this._lightsLLAnim.Disable();

			this._lightsURAnim.Location = LIGHTS_UR_LOC;
			this._lightsURAnim.FlipHorizontally();
			this._lightsURAnim.ZIndex = 104;
			this._lightsURAnim.SpeedRatio = 0.1;
			this._lightsURAnim.Loop = true;
			this._lightsURAnim.Play();
			this._lightsURAnim.Disable();

			this._lightsLRAnim.Location = LIGHTS_LR_LOC;
			this._lightsLRAnim.FlipHorizontally();
			this._lightsLRAnim.ZIndex = 104;
			this._lightsLRAnim.SpeedRatio = 0.1;
			this._lightsLRAnim.Loop = true;
			this._lightsLRAnim.Play();
			this._lightsLRAnim.Disable();
		}

		/// <summary>
		/// Speed, click, whoosh and fall sounds used by the intro, GameTick and AlienPressed.
		/// </summary>
		private void InitGameAudio()
		{
			// Initialized here so the audio exists before it is first used.

			// Speed Increase, decrease
			this._speedDecrease = InitializeAudio("speed_decrease");
			this._speedIncrease = InitializeAudio("speed_increase");

			// Timer Click
			this._timerClick = InitializeAudio("timer_click");

			// Whoosh
			this._whoosh = InitializeAudio("whoosh");

			// Fall
			this._fall = InitializeAudio("fall");
		}

		private void InitPlanetGraphics()
		{
			// Planet
			this._planet = InitializeGraphic("planet");
			this._planetLayer2 = InitializeGraphic("planet_layer2");
			this._planetLayer3 = InitializeGraphic("planet_layer3");
			this._planetLayer4 = InitializeGraphic("planet_layer4"); 
			this._planetLayer5 = InitializeGraphic("planet_layer5"); 
		}

		private void InitAliensPoofsAndDoors()
		{
			// Aliens
			this._alienAnims = new List<IAnimation>(12);

			// Each alien is created with the planet layer it sits on; layers 5 down to 2 hold
			// four, three, three and one alien, and the last alien also uses layer 2.
			this._alienAnims.Add(InitializeAnimation("baubletoes", this._planetLayer5));
			this._alienAnims.Add(InitializeAnimation("littlegreen", this._planetLayer5));
			this._alienAnims.Add(InitializeAnimation("crab", this._planetLayer5));
			this._alienAnims.Add(InitializeAnimation("tentacles", this._planetLayer5));

			this._alienAnims.Add(InitializeAnimation("springy", this._planetLayer4));
			this._alienAnims.Add(InitializeAnimation("cousinIT", this._planetLayer4));
			this._alienAnims.Add(InitializeAnimation("mouth", this._planetLayer4));

			this._alienAnims.Add(InitializeAnimation("bubblestuff", this._planetLayer3));
			this._alienAnims.Add(InitializeAnimation("autumnleaves", this._planetLayer3));
			this._alienAnims.Add(InitializeAnimation("robot", this._planetLayer3));

			this._alienAnims.Add(InitializeAnimation("tongue", this._planetLayer2));

			this._alienAnims.Add(InitializeAnimation("theeye", this._planetLayer2));

			// Door animations
			this._doorAnims = new List<IAnimation>(12);

			this._doorAnims.Add(InitializeAnimation("door1", this._planetLayer5));			// Baubletoes
			this._doorAnims.Add(InitializeAnimation("door2", this._planetLayer5));			// Littlegreen
			this._doorAnims.Add(InitializeAnimation("door3", this._planetLayer5));			// Crab
			this._doorAnims.Add(InitializeAnimation("door4", this._planetLayer5));			// Tentacles

			this._doorAnims.Add(InitializeAnimation("door5", this._planetLayer4));			// Springy
			this._doorAnims.Add(InitializeAnimation("door6", this._planetLayer4));			// Cousin It
			this._doorAnims.Add(InitializeAnimation("door7", this._planetLayer4));			// Mouth

			this._doorAnims.Add(InitializeAnimation("door8", this._planetLayer3));			// Bubblestuff
			this._doorAnims.Add(InitializeAnimation("door9", this._planetLayer3));			// Autumn Leaves
			this._doorAnims.Add(InitializeAnimation("door10", this._planetLayer3));			// Robot

			this._doorAnims.Add(InitializeAnimation("door11", this._planetLayer2));			// Tongue

			this._doorAnims.Add(InitializeAnimation("door12", this._planetLayer2));			// Eye

			this._poofAnims = new List<IParticleSystem>(12);

			this._poofAnims.Add(InitializeParticleSystem("poof", this._planetLayer5));
			this._poofAnims.Add(InitializeParticleSystem("poof", this._planetLayer5));
			this._poofAnims.Add(InitializeParticleSystem("poof", this._planetLayer5));
			this._poofAnims.Add(InitializeParticleSystem("poof", this._planetLayer5));

			this._poofAnims.Add(InitializeParticleSystem("poof", this._planetLayer4));
			this._poofAnims.Add(InitializeParticleSystem("poof", this._planetLayer4));
			this._poofAnims.Add(InitializeParticleSystem("poof", this._planetLayer4));

			this._poofAnims.Add(InitializeParticleSystem("poof", this._planetLayer3));
			this._poofAnims.Add(InitializeParticleSystem("poof", this._planetLayer3));
			this._poofAnims.Add(InitializeParticleSystem("poof", this._planetLayer3));

			this._poofAnims.Add(InitializeParticleSystem("poof", this._planetLayer2));

			// The twelfth poof is attached to the base planet graphic rather than to layer 2.
			this._poofAnims.Add(InitializeParticleSystem("poof", this._planet));

			// Reward anims	
			this._rewardAnims = new List<IAnimation>(new IAnimation[12]);
			for (var index = 0; index < this._rewardAnims.Count; index++)
			{
				this._rewardAnims[index] = InitializeAnimation(REWARD_MEDIA_NAMES[index]);
			}
		}

		/// <summary>
		/// All layers start hidden at the origin, stacked by ZIndex 2–5 above the base planet;
		/// ShowPlanetAnimation(false) makes them visible.
		/// </summary>
		private void PlacePlanetGraphics()
		{
			// Planet
			this._planet.Location = new Point(0, 0);
			this._planet.Visible = false;
			this._planet.ForcePixelPerfect = true;

			this._planetLayer2.Location = new Point(0, 0);
			this._planetLayer2.Visible = false;
			this._planetLayer2.ZIndex = 2;
			this._planetLayer2.ForcePixelPerfect = true;

			this._planetLayer3.Location = new Point(0, 0);
			this._planetLayer3.Visible = false;
			this._planetLayer3.ZIndex = 3;
			this._planetLayer3.ForcePixelPerfect = true;

			this._planetLayer4.Location = new Point(0, 0);
			this._planetLayer4.Visible = false;
			this._planetLayer4.ZIndex = 4;
			this._planetLayer4.ForcePixelPerfect = true;

			this._planetLayer5.Location = new Point(0, 0);
			this._planetLayer5.Visible = false;
			this._planetLayer5.ZIndex = 5;
			this._planetLayer5.ForcePixelPerfect = true;

		}
		
		/// <summary>
		/// Pairs the alien, door, poof, letter text and close timer at each index into one
		/// DoorWithAlien, together with that index's FreeTheAliensData door entry.
		/// </summary>
		private void SetUpAndPlaceDoorsAndAliens()
		{
			// Place Doors
			if (this._doors == null)
			{
				this._doors = new List<DoorWithAlien>(this._doorAnims.Count);
				for (var i = 0; i < this._doorAnims.Count; i++)
				{
					var poof = this._poofAnims[i];
					var alien = this._alienAnims[i];
					var door = this._doorAnims[i];
					// The letter label is created on the alien and starts empty; the door object
					// fills it when it opens.
					var text = InitializeText(string.Empty, alien);
					text.Location = new Point(0, 0);
					text.Width = 75;
					text.Height = 75;
					text.ZIndex = 100;
					text.FontSize = 45;
					text.TextAlignment = TextAlignment.Center;
					text.VerticalContentAlignment = VerticalContentAlignment.Center;
					alien.Pressed += this.AlienPressed;
					// Stored on the alien so AlienPressed and the close-timer callback can find
					// their door; a lambda capturing the for variable i would see its final value
					// of 12.
					alien.Vars["Index"] = i;

					// The bound is speed × 2000 / 12 + 1, read once when the doors are built; with
					// _speed at 0 on the first round this is Next(1), so the close delay is 4000
					// ms.
					var doorTimer = InitializeActivityTimer(
						4000 - RandomFactory.Next(((_speed * 2000) / 12) + 1),
						(s, e) => CloseDoorAndHideAlien((int)alien.Vars["Index"]),
						false);

					var dannyDevito = new DoorWithAlien(i, door, poof, alien, doorTimer, _openDoorTimer, text, this.FreeTheAliensData.Doors[i], this.FreeTheAliensData);
					_doors.Add(dannyDevito);
				}
			}
		}

		/// <summary>
		/// Called every 2500 ms by _activityTimer; it only advances counters and visuals, while
		/// State2 decides when the round ends.
		/// </summary>
		private void GameTick()
		{
			this._ticks++;

			// Lighting background movement
			this._lightsULAnim.SpeedRatio += 0.03;
			this._lightsLLAnim.SpeedRatio += 0.03;
			this._lightsURAnim.SpeedRatio += 0.03;
			this._lightsLRAnim.SpeedRatio += 0.03;

			AudioManager.PlaySfx(this._timerClick, 0.5f);

			// Timer animation.
			this._timerAnim.Seek(_ticks * 25);

			AddSpanishAudio();
		}

		/// <summary>
		/// Per-tick hook; empty in this class and called at the end of every GameTick.
		/// </summary>
		protected virtual void AddSpanishAudio()
		{ }

		/// <summary>
		/// Interaction 0 repeats until the tally target or the tick limit is reached, then stops
		/// both timers, disables input and closes every door with force set.
		/// </summary>
		[ State (2) ]
		public void State2_GameLoop()
		{
			var interaction = StateManager.Interaction;

			switch (interaction)
			{
				case 0:
					if (_tally == NUMBER_OF_TALLIES || _ticks >= NUMBER_OF_TICKS)
					{
						// Stop game timers
						_activityTimer.Stop();
						_openDoorTimer.Stop();

						// Disable Input.
						UserInput.Disable();

						// Close open doors.
						foreach (var door in _doors)
						{
							door.CloseDoorAndHideAlien(true);
						}

						// Since this is the final interaction, just increment the state.
						StateManager.GoToState(3);
					}
					else
					{
						// Stay here while the game is running.
                        StateManager.RepeatInteraction();
					}
					break;

				default:
					// Stay here while the game is running.
                    StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Runs rewards and the outro, then offers replay for the first two rounds and only
		/// Continue after the third.
		/// </summary>
		[ State (3) ]
		public void State3_End()
		{
			int interaction = StateManager.Interaction;

			switch (interaction)
			{
				case 0:
					this._timesThrough++;
					// Starts the timer animation at 600, the position GameTick reaches on the last
					// tick.
					this._timerAnim.Play(true, 600);

					// The tally display is hidden only when all 33 tallies were earned.
					if (this._tally == NUMBER_OF_TALLIES)
					{
						this._tallyAnim.Visible = false;
					}
					break;

				case 1:

					// Recreated on every pass; this call also plays the end-timer sound.
					this.InitializeState3Audios();

					// A new dim graphic is made each round, and replay moves the current one
					// offscreen.
					this._dim = InitializeGraphic("dim");
					break;

				case 2:
					StateManager.WaitFor(AudioManager.PlayInstruction(this._outro));
					break;

				case 3:
					// Dim sits at ZIndex 89, just below rewards at 90 + layer, so rewards show
					// over it.
					this._dim.Opacity = 0;
					this._dim.ZIndex = 89;
					this._dim.Location = new Point(0, 0);
					this._dim.FadeIn(1000);
					break;

				// Only doors marked Freed get a reward, each played once at its stored location
				// and layer.
				case 4:
					// Activate reward anims
					foreach (var door in _doors)
					{
						if (door.Freed == false)
						{
							continue;
						}

						var data = door.PositionData;
						var rewardAnim = this._rewardAnims[data.Number - 1];
						rewardAnim.Visible = true;
						rewardAnim.Location = data.RewardLocation;
						rewardAnim.ZIndex = 90 + data.RewardLayer;
						rewardAnim.Loop = false;
						rewardAnim.Play();
					}
					break;

				case 5:
					StateManager.WaitFor(Delay(3000));
					break;

				case 6:
					// Cleanup some temp workspace structures
					foreach (var anim in this._rewardAnims)
					{
						if (anim != null)
						{
							anim.Stop();
							anim.Seek(0);
							anim.Visible = false;
						}
					}

					AudioManager.PlaySfx(this._whooshOut, .75f, false, true);

					ShowPlanetAnimation(true);
					// Reverses the intro zoom; ShowPlanetAnimation(true) has already swapped the
					// layers back to the still image.
					this._planetZoom.SlideTo(new Point(200, -600), 2500);
					break;

				case 7:
					UserInput.Enable();
					// _timesThrough was already incremented this pass, so replay is offered after
					// rounds 1 and 2 only.
					if (this._timesThrough < 3)
					{
						NavBar.EnableButton(NavBarButton.Replay);
					}
					else
					{
						NavBar.DisableButton(NavBarButton.Replay, true);
					}
					NavBar.EnableButton(NavBarButton.Continue);
					NavBar.LegacyShow(false, false);
					break;

				case 8:
					// The timeout starts as the closing prompt plays; the button highlights for
					// these prompts come from the audio event handlers below.
					TimeOutManager.Start(15000);
					if (this._timesThrough < 3)
					{
						// "...click that planet again."
						StateManager.WaitFor(AudioManager.PlayInstruction(this._playAgain));
					}
					else
					{
						StateManager.WaitFor(AudioManager.PlayInstruction(this._letsGo));
					}
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#region Protected Methods

		/// <summary>
		/// Hook for interaction 4 of State1; the base class plays the short click instructions.
		/// </summary>
		protected virtual void State1Case4()
		{
			// Play the instructions.
			AudioManager.PlayInstruction(this._justClick);
		}

		// Initializes all the audio objects for state 1, only to be called once per instance.
		// Used to initialize all the audio objects once for the state so 
		// that the initializations can be changed in subclasses.
		protected virtual void InitializeState1Audios()
		{
			this._correct = InitializeAudio("correct", AudioType.Sfx);
			// _correct is reused inside both sequences, so it must be created first.
			this._intro = InitializeAudioSequence(new[] 
				{
					InitializeAudio("Instruct1", AudioType.Instruction),
					InitializeAudio("Instruct2", AudioType.Instruction, AudioRequirement.OptionalWithValidation),
					this._correct,
					InitializeAudio("Instruct2b", AudioType.Instruction, AudioRequirement.OptionalWithValidation),
					InitializeAudio("Instruct3", AudioType.Instruction),
					InitializeAudio("Instruct4", AudioType.Instruction)
				});

			// A shorter repeat of the middle of the intro, without Instruct1, 3 and 4.
			this._justClick = InitializeAudioSequence(new[]
				{
					InitializeAudio("Instruct2", AudioType.Instruction, AudioRequirement.OptionalWithValidation),
					this._correct,
					InitializeAudio("Instruct2b", AudioType.Instruction, AudioRequirement.OptionalWithValidation)
				});
		}

		/// <summary>
		/// Builds the end-of-round sequences; _letsGo is both a standalone prompt and part of
		/// _playAgain.
		/// </summary>
		protected virtual void InitializeState3Audios()
		{
			this._outro = InitializeAudioSequence(new[]
				{
					InitializeAudio("Instruct5", AudioType.Instruction, AudioRequirement.OptionalWithValidation),
					this._correct,
					InitializeAudio("Instruct5b", AudioType.Instruction, AudioRequirement.OptionalWithValidation)
				});

			this._letsGo = InitializeAudio("letsgo", AudioType.Sfx);

			this._playAgain = InitializeAudioSequence(new[]
				{
					InitializeAudio("Instruct6", AudioType.Instruction, AudioRequirement.OptionalWithValidation),
					this._letsGo,
					InitializeAudio("Instruct6b", AudioType.Instruction, AudioRequirement.OptionalWithValidation)
				});

			AudioManager.PlaySfx(this._endTimer, 0.5f);
		}

		/// <summary>
		/// Called by _openDoorTimer each interval; it picks one of the 12 doors and one of the four
		/// letter entries, independently and at random.
		/// </summary>
		public virtual void OpenDoorAndShowAlien()
		{
			var index = RandomFactory.Next(12);

			// _letters holds the target twice, so the target is offered more often than either
			// distractor.
			var text = this._letters[RandomFactory.Next(4)];

			this._doors[index].OpenDoorAndShowAlien(text);
		}

		/// <summary>
		/// Entry point for each door's close timer, by door index; force is passed straight to the
		/// door.
		/// </summary>
		public void CloseDoorAndHideAlien(Int32 doorNum, Boolean force = false)
		{
			this._doors[doorNum].CloseDoorAndHideAlien(force);
		}
		#endregion Protected Methods

		#region Private Methods
		/// <summary>
		/// The sender is the pressed alien animation; it is disabled before the check, on both the
		/// correct and the wrong path.
		/// </summary>
		private void AlienPressed(object sender, PressEventArgs e)
		{
			var anim = (IAnimation)sender;
			anim.Disable();

			var doorNumber = (int)anim.Vars["Index"];

			// Aliens pressed and the result if it is a correct letter.
			if (_doors[doorNumber].GetText() == _correctLetter)
			{
                _doors[doorNumber].CorrectPress();

                _tally++;
				_tallyAnim.Seek(_tally);

				// Speed stops rising at 12; the meter is only reseeked while the new speed is
				// below 12.
				if (this._speed < 12)
				{
					this._speed++;
					if (this._speed < 12)
					{
						AdjustGameSpeedAnimation();
					}

					// The door interval shrinks only on even speeds, for example speed 2 gives
					// 1000 − 2 × 750 / 12 = 875 ms and speed 12 gives 250 ms.
					if (this._speed % 2 == 0)
					{
						this._openDoorTimer.Interval = 1000 - this._speed * 750 / 12;
						AudioManager.PlaySfx(_speedIncrease, 0.5f);
					}
				}

				_doors[doorNumber].DropAlien();

				AudioManager.PlaySfx(this._correctLetterAudio, 0.85f);
				AudioManager.PlaySfx(this._fall, 0.25f);
				AudioManager.Play(this._correct);
			}
			else
			{
				// A wrong press drops the speed and recomputes the interval at once; for example
				// speed 9 becomes 6, giving 1000 − 375 = 625 ms.
				DecrementSpeed();
				AdjustGameSpeedAnimation();
				this._openDoorTimer.Interval = 1000 - this._speed * 750 / 12;

				AudioManager.Play(this._wrongLetter);

				// The door closes without force, unlike the forced close at the end of the round.
				_doors[doorNumber].CloseDoorAndHideAlien();

				CountIncorrect();
			}

			CountClicks();
		}

		/// <summary>
		/// Scoring hooks, empty here; CountIncorrect runs after each wrong press and CountClicks
		/// after every press.
		/// </summary>
		protected virtual void CountIncorrect()
		{
			
		}

		protected virtual void CountClicks()
		{
			
		}

		/// <summary>
		/// Steps down by 3 above 8, by 2 from 3 to 8, and otherwise to 0: 12 → 9, 9 → 6, 5 → 3, 2 →
		/// 0.
		/// </summary>
		private void DecrementSpeed()
		{
			if (this._speed > 8)
			{
				this._speed = this._speed - 3;
			}
			else if (this._speed > 2)
			{
				this._speed = this._speed - 2;
			}
			else
			{
				this._speed = 0;
			}
		}

		/// <summary>
		/// Maps speed to one of six meter frames in pairs (0–1 → 0, 2–3 → 1, up to 8–10 → 4, 11 or
		/// more → 5), then plays the increase or decrease sound by comparing with the previous
		/// frame.
		/// </summary>
		private void AdjustGameSpeedAnimation()
		{
			var previousFrame = this._speedAnim.CurrentFrame;
 
			Int32 speedAnimFrameToJumpTo;
			switch (this._speed)
			{
				case 0:
				case 1:
					speedAnimFrameToJumpTo = 0;
					break;
				case 2:
				case 3:
					speedAnimFrameToJumpTo = 1;
					break;
				case 4:
				case 5:
					speedAnimFrameToJumpTo = 2;
					break;
				case 6:
				case 7:
					speedAnimFrameToJumpTo = 3;
					break;
				case 8:
				case 9:
				case 10:
					speedAnimFrameToJumpTo = 4;
					break;
				default:
					speedAnimFrameToJumpTo = 5;
					break;
			}

			// Don't do unnecessary stuff.
			if (this._speedAnim.CurrentFrame == speedAnimFrameToJumpTo)
			{
				return;
			}

			// Set the anim to the correct frame.
			this._speedAnim.Seek(speedAnimFrameToJumpTo);

			// Play the correct SFX for the gameplay speed increase.
			AudioManager.PlaySfx(speedAnimFrameToJumpTo > previousFrame ? this._speedIncrease : this._speedDecrease, 0.5f);
		}

		/// <summary>
		/// Shows either the single zoom still or the five planet layers, never both.
		/// </summary>
		private void ShowPlanetAnimation(Boolean visible)
		{
			this._planetZoom.Visible = visible;
			this._planet.Visible = !visible;
			this._planetLayer2.Visible = !visible;
			this._planetLayer3.Visible = !visible;
			this._planetLayer4.Visible = !visible;
			this._planetLayer5.Visible = !visible;
		}

		
		/// <summary>
		/// Matched by media name; stopping Instruct3 ends the timer flash, and stopping the replay
		/// or lets-go prompts removes the matching NavBar highlight.
		/// </summary>
		public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
		{
			switch (((MediaRecord)e.AudioRecord).Name)
			{
				case "Instruct3":
					// Remove the timer highlight.
					this._timerAnim.StopFlashing();
					this._timerAnim.Unhighlight();
					break;
				case "Instruct6":
				case "Instruct6b":
					NavBar.Unhighlight(NavBarButton.Replay);
					break;
				case "letsgo":
					NavBar.Unhighlight(NavBarButton.Continue);
					break;
			}
		}

		/// <summary>
		/// Starts the highlights that AudioManager_AudioStopped removes for the same names.
		/// </summary>
		public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
		{
			switch (((MediaRecord)e.AudioRecord).Name)
			{
				case "Instruct3":
					// Flash the timer highlight.
					this._timerAnim.StartFlashing();
					break;
				case "Instruct6":
				case "Instruct6b":
					NavBar.Highlight(NavBarButton.Replay);
					break;
				case "letsgo":
					NavBar.Highlight(NavBarButton.Continue);
					break;
			}
		}

		/// <summary>
		/// Resets counters, speed, the door interval and the displays, resets every door, then
		/// re-enters State1 at interaction 1 to skip reloading.
		/// </summary>
		public override void OnPlayAgainButton()
		{
			NavBar.LegacyHide(false);

			// Stop all Audio From Playing.
			AudioManager.InterruptAllAudio();

			// Reset workspace varaibles.
			this._tally = 0;
			this._ticks = 0;
			this._speed = 0;
			// Back to the speed-0 interval so the next round opens doors at the starting pace.
			this._openDoorTimer.Interval = 1000;

			// Reset workspace assets.
			this._dim.Location = SpriteConstants.OffscreenLocation;
			this._tallyAnim.Visible = true;
			this._tallyAnim.Seek(0);
			this._timerAnim.Stop();
			this._timerAnim.Seek(0);
			this._speedAnim.Seek(0);

			foreach (var door in _doors)
			{
				door.Reset();
			}

			StateManager.GoToState(1, 1);
		}
		#endregion Private Methods

		/// <summary>
		/// Disposes the two game timers created in State1 before the base cleanup; each is checked
		/// for null because they only exist after interaction 0 has run.
		/// </summary>
		public override void Dispose()
		{
			if (this._activityTimer != null)
			{
				_activityTimer.Dispose();
			}

			if (this._openDoorTimer != null)
			{
				_openDoorTimer.Dispose();
			}

			base.Dispose();
		}
	}
}
