/*
 * Runs a two-part activity as a state machine: a vocabulary quiz in which the child picks the word
 * that completes a video sentence, then a timed maze game in which a chosen character collects
 * gold bags while dodging monsters and traps and using teleport portals. Each [State] method
 * switches on StateManager.Interaction: WaitFor holds a step until the media finishes, GoToState
 * jumps to another state, and RepeatInteraction re-runs the current step, which the game loop uses
 * as its per-frame tick. A first-try correct answer adds seconds to the shared timer counter, and
 * that counter then counts down the game once all questions are answered. Each collected bag
 * raises the score counter. When time runs out, a gold pile is animated for the saved score plus
 * the new score, and that total, the chosen character and per-word mastery results are saved.
 */
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Activities.Extensions;
using Imagine.Activities.Sprites;
using System;
using System.Collections.Generic;
using System.Globalization;
using Imagine.Interface.Components;
using Imagine.Interface.Data;

namespace Imagine.Activities.GoForTheGold
{
	[ActivityVisibility(ReleaseLevel.Live, ReleaseVisibility.All)]
	[ProductFeature(Product.Imagine)]
	public partial class GoForTheGold : Activity
	{
		readonly Point _zeroZero = new Point(0, 0);
		readonly Point _zeroTen = new Point(0, 10);
		/// <summary>
		/// Keys into the activity-specific saved data. GameOver and IntroToGameMechanics read them,
		/// and Finish_State writes them back.
		/// </summary>
		private const string CumulativeScoreKey = "CumulativeScore";
	    private const string KidSelectedKey = "SelectedKid";
		readonly Point _playerStartPoint = new Point(35, 125);
		private const int ScreenWidth = 800;
		private const int ScreenHeight = 600;
		readonly Color _grey = new Color(153, 153, 153);
		private const float Speed = 125;
		/// <summary>
		/// In pixels: the kid counts as inside a portal when the centre of its bottom collision
		/// area is closer than this to either end of a teleport pair.
		/// </summary>
		private const int PortalTolerance = 24;
		private const int NumberOfSparkles = 3;
		/// <summary>
		/// Score that maps to a full gold pile. The pile's vertical offset is scaled by score /
		/// 8000, so 4000 gold raises it halfway.
		/// </summary>
		private const int MaxCumulativeGold = 8000;
		private const int VideoHeight = 371;
		private const int VideoWidth = 562;

		/// <summary>
		/// Positions of the six character highlight graphics inside the choice screen, 120 px
		/// apart. The graphic at index i carries kid id i + 1.
		/// </summary>
		readonly List<Point> _kidLocations = new List<Point>
		{
			new Point(50, 45),
			new Point(170, 45),
			new Point(290, 45),
			new Point(410, 45),
			new Point(530, 45),
			new Point(650, 45)
		};

		/// <summary>
		/// Apex of the cone under which the sparkle animations are scattered on the gold pile.
		/// </summary>
		private Point _tipOfGoldPileTriangle = new Point(445, 96);
		private readonly Point _goldEmissionPoint = new Point(453, 75);
		/// <summary>
		/// OffscreenLocation works as a "no target" marker. While it is set, the game loop pauses
		/// the player instead of moving it, and a key press replaces it with the kid's current
		/// location.
		/// </summary>
		private Point _targetPoint = SpriteConstants.OffscreenLocation;
		/// <summary>
		/// Pixels the keyboard target moves per game-loop tick on each pressed axis. This is
		/// separate from Speed, which is passed to the kid and monster objects.
		/// </summary>
		private int _speed = 5;
		private readonly Point _videoLocation = new Point(119, 24);
		private readonly Point _timerLocation = new Point(20, 530);
		/// <summary>
		/// Answer button slots. After the button list is shuffled, the button at list index i goes
		/// to slot i.
		/// </summary>
		private readonly Point[] _buttonLocs = { new Point(15, 445), new Point(275, 445), new Point(535, 445) };

		private readonly GoForTheGoldDataProvider _dataProvider;

		/// <summary>
		/// Set after a teleport so that a kid landing on the exit portal is not sent straight back.
		/// Cleared once the kid's collision area leaves every portal radius.
		/// </summary>
		private bool _wasInPortal;
		private bool _followingFinger;

		private TeleportPair _currentPortalPair;
		/// <summary>
		/// IsInPortal writes these two fields. True or false says which end of _currentPortalPair
		/// was touched; null means no portal. Portal_State reads them, so they must come from the
		/// same tick that chose the Portal state.
		/// </summary>
		private bool? _isCollidingWithLocation1;

		private readonly ITime _time;
		private readonly IProgressDotsFactory _progressDotsFactory;
		private IProgressDots _progressDots;
		private List<TeleportPair> _teleports;
		private IVideo _introVid;
		private IGraphic _kidChoiceScreen;
		private List<IGraphic> _kidHighlights;
		private int _kidId;
		private GFGKid _kid;
		private IGraphic _scoreboard;
		private IActivityTimer _gameTimeRemainingTimer;
		private int _previousScore;
		private int _numQuestionsAnswered;
		private int _totalScore;
		private IGraphic[] _gold;
		private IGraphicalCounter _timerCounter;
		private IGraphicalCounter _scoreCounter;
		private IGraphic _gameOverBackground;
		private IGraphic _goldPile;
		private List<IAnimation> _sparkles;
		private IAudio _rewardAudio;
		private IActivityTimer _goldTicker;
		private IParticleSystem _goldPileSystem;
		private IGameKeyboardComponent _keyboard;
		private int _attempts;
		private IGraphic _background;
		/// <summary>
		/// Becomes true after the first wrong answer in the run and is never reset, so the extra
		/// VG2_9 hint in Incorrect_State plays only once per activity run.
		/// </summary>
		private bool _firstWrongAnswer;

		/// <summary>
		/// The test_ properties expose private fields read-only to derived classes.
		/// </summary>
		protected List<IGraphic> test_kidHighlights
		{
			get { return _kidHighlights; }
		}
		protected IGraphicalCounter test_timerCounter
		{
			get { return _timerCounter; }
		}
		protected IGraphic[] test_gold
		{
			get { return _gold; }
		}
		protected int test_currentMap
		{
			get { return _currentMap; }
		}
		protected GFGKid test_kid
		{
			get { return _kid; }
		}
		protected int test_collectedGold
		{
			get { return _collectedGold; }
		}
		protected int test_mapChangeCount
		{
			get { return _mapChangeCount; }
		}
		protected int test_characterDeathCount
		{
			get { return _characterDeathCount; }
		}

		/// <summary>
		/// The keyboard factory is optional. Without it, only press/drag input moves the kid.
		/// </summary>
		public GoForTheGold(ActivityDependencies dependencies, ITime time, IProgressDotsFactory progressDotsFactory,
			IGameKeyboardComponentFactory gameKeyboardComponentFactory = null)
			: base(dependencies)
		{
			_time = time;
			_progressDotsFactory = progressDotsFactory;

			_dataProvider = new GoForTheGoldDataProvider(DynamicDataProvider);
			// Word sets for the current DataSet. Their count sets the number of progress dots and
			// of quiz questions.
			_wordSets = _dataProvider.GetDatasetData(DataSet).WordSets;
			_masteryData = new Dictionary<string, bool>();

			// Picks a random starting map value from the data provider. This value names the "map"
			// and "mapPath" graphics and selects that map's teleports and monsters.
			_currentMap = _dataProvider.Maps[ RandomFactory.Next(0, _dataProvider.Maps.Length) ];
			_monstersOnMap = new List<GFGMonster>();
			SetupKeyboard(gameKeyboardComponentFactory);
		}

	    #region IntroVideo_State

	    protected const int IntroVideo = 1;

		[State( IntroVideo )]
		public void IntroVideo_State()
		{
			// Intro: load media, play the video full screen, dispose it, download and place the
			// progress dots, then start the quiz.
			switch ( StateManager.Interaction )
			{
				case 0:
					// SelectCharacter holds 10, so this tests DataSet % 10 == 1. For example,
					// DataSet 11 gets the full intro plus its voice track, while DataSet 12 gets
					// the quick video with no extra audio.
					if ( DataSet % SelectCharacter == 1 )
					{
						_introVid = InitializeVideo( "IntroVideo" );
						_introVidAudio = InitializeAudio("IntroVideoAudio", AudioType.Voice);
					}
					else
					{
						_introVid = InitializeVideo( "IntroVideoQuick" );
					}
					// Loaded now but first played when the game part begins. GameOver pauses it
					// and GameLoop resumes it.
					_bgMusicChannel = InitializeAudio( "BackgroundMusic", AudioType.Voice );
					// Loads instructions, map and path images, sound effects, scoreboard and
					// monsters while the intro plays.
					StartInit();
					break;

				case 1:
					((ISprite)_introVid).Width = ScreenWidth;
					((ISprite)_introVid).Height = ScreenHeight;
					_introVid.Location = _zeroZero;
					StateManager.WaitFor( _introVid.Play() );

				    // The step waits on both the video and, when present, its separate voice
				    // track, so it ends only after both finish.
				    if (_introVidAudio != null) 
					    StateManager.WaitFor(AudioManager.PlaySfx(_introVidAudio));

				    break;

				case 2:
                    // The null check matters because only the full intro creates _introVidAudio.
                    if (_introVidAudio != null)
                        _introVidAudio.Dispose();
					_introVid.Dispose();
					break;

				case 3:
					// One dot per word set.
					_progressDots = _progressDotsFactory.Create( _wordSets.Count, 5 );
					StateManager.WaitFor( _progressDots.Download() );
					break;

				case 4:
					_progressDots.Initialize();
					_progressDots.CenterOnScreenAtY( 555 );
					// Hides the navigation bar for the whole quiz; Finish_State shows it again.
					NavBar.LegacyShow(false, false);
					StateManager.GoToState( InitializeQuestions );
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
	    #endregion

		protected const int InitializeQuestions = 2;
		protected const int Questions = 3;
		protected const int Incorrect = 4;
		protected const int SecondIncorrect = 5;
		protected const int VideoQuestion = 6;
		protected const int ReplayCloze = 7;
		protected const int Correct = 8;

		protected const int CharacterSelectionDecision = 9;
		protected const int SelectCharacter = 10;
		protected const int FinishSelectCharacter = 11;
		protected const int InitializeCharacter = 12;
		protected const int GameLoop = 13;
		protected const int Portal = 14;
		protected const int Death = 15;
		protected const int GameOver = 16;
		protected const int MapTransition = 17;
		protected const int FinishActivity = 18;

		#region IntroToGameMechanics_State

		[State( CharacterSelectionDecision )]
		public void IntroToGameMechanics_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					// Starts the background music when the maze game begins, after all questions
					// are answered.
					AudioManager.PlaySfx( _bgMusicChannel, 0.45F, true, true);
					_map.Location = _zeroZero;
					_map.Visible = true;
					_scoreboard.Location = _zeroTen;
					_scoreCounter.Visible = true;
					int kidId;
					// A saved character id from 1 to 6 skips the choice screen. Any other parsed
					// value, including the "-1" default for a first run, sends the child to
					// SelectCharacter.
					if (int.TryParse(GetActivitySpecific(KidSelectedKey, "-1"), out kidId))
					{
                        if (kidId > 0 && kidId < 7)
					    {
					        _kidId = kidId;
					        StateManager.GoToState(InitializeCharacter);
					    }
					    else
					    {
					        StateManager.GoToState(SelectCharacter);
					    }
					}
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion

		#region SelectCharacter_State

		[State( SelectCharacter )]
		public void SelectCharacter_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					// The choice screen is the parent of the six highlight graphics created in the
					// next step, so the highlights slide with it.
					_kidChoiceScreen = InitializeGraphic( "KidChoice" );
					break;

				case 1:
					_kidHighlights = new List<IGraphic>();
					_kidId = 0;
					for ( int i = 0; i < 6; i++ )
					{
						// Creates kid1hi through kid6hi as children of the choice screen, fully
						// transparent. Each stores its 1-based id in Vars["ID"], which
						// KidGraphicOnPressed reads back.
						var kidGraphic = InitializeGraphic( "kid" + (i + 1) + "hi", _kidChoiceScreen, true );
						kidGraphic.Opacity = 0;
						kidGraphic.Location = _kidLocations[ i ];
						kidGraphic.Vars["ID"] = i+1;
						kidGraphic.Pressed += KidGraphicOnPressed;
						_kidHighlights.Add( kidGraphic );
					}

					break;

				case 2:
					// Starts off the left edge and slides in to x = 1 over 1500 ms.
					_kidChoiceScreen.Location = new Point(-ScreenWidth, 200);
					AudioManager.PlayInstruction( _instructions[1] );

				    AudioManager.PlaySfx(_slideOnsfx);

					StateManager.WaitFor( _kidChoiceScreen.SlideTo( new Point( 1, 200 ), 1500) );
					// The highlights are enabled only when the slide ends, so no choice can be
					// made while the screen is moving.
					_kidChoiceScreen.MoveCompleted += OnKidChoiceScreenOnMoveCompleted;

					break;

				case 3:
					EnableUserInput( 15000 );
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Stores the pressed character's id, disposes every highlight and detaches this handler so
		/// a second press cannot fire, then moves on to slide the screen away.
		/// </summary>
		void KidGraphicOnPressed( object s, PressEventArgs e )
		{
			_kidId = (int)((IGraphic)s).Vars[ "ID" ];
			foreach ( var iGraphic in _kidHighlights)
			{
			    iGraphic.Dispose();
			    iGraphic.Pressed -= KidGraphicOnPressed;
			}
			StateManager.GoToState( FinishSelectCharacter );
		}

		/// <summary>
		/// Runs once, when the slide-in ends: enables all six highlights, restarts the input
		/// timeout and detaches itself.
		/// </summary>
		void OnKidChoiceScreenOnMoveCompleted( object sender, EventArgs e )
		{
			for ( var i = 0; i <= 5; i++)
			    _kidHighlights[i].Enable();

			EnableUserInput( 15000 );
			_kidChoiceScreen.MoveCompleted -= OnKidChoiceScreenOnMoveCompleted;
		}

		#endregion

		#region FinishSelectCharacter_State

		[State( FinishSelectCharacter )]
		public void FinishSelectCharacter_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					// Stops the input timeout started during selection so it cannot fire while the
					// screen slides away.
					TimeOutManager.Stop();
					AudioManager.PlaySfx( _slideOffsfx );
					break;

				case 1:
					// Slides the choice screen fully off the right edge (x = 801) before the
					// character is built.
					StateManager.WaitFor( _kidChoiceScreen.SlideTo( new Point( ScreenWidth + 1, 200 ), 1500 ) );
					break;

				case 2:
					StateManager.GoToState( InitializeCharacter );
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion

		#region InitializeCharacter_State

		[State( InitializeCharacter )]
		public void InitializeCharacter_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					// The character is built from the chosen id. Its media loads asynchronously in
					// Initialize, and FinishInitialization in the next step completes the setup
					// once loading is done.
					_kid = new GFGKid( _kidId, Speed, MediaSet, Factory.AnimationFactory, _time );
					StateManager.WaitFor( _kid.Initialize() );
					break;

				case 1:
					_kid.FinishInitialization();
					break;

				case 2:
					// Created here to tick every 1000 ms, but not started until GameLoop step 3,
					// so the countdown begins only once play is possible.
					_gameTimeRemainingTimer = InitializeActivityTimer(1000, TimerEvent);
					break;

				case 3:
					// The first run plays the character instructions aloud. Later runs only
					// register them as the last instruction without playing them.
					if (IsFirstTimeEver)
						AudioManager.PlayInstruction(new AudioSequence(_instructions[21], _instructions[3]));
					else
						AudioManager.SetLastInstruction(new AudioSequence(_instructions[21], _instructions[3]));
					break;

				case 4:
					TimeOutManager.Start(15000);
					_kid.Location = _playerStartPoint;
					if (_keyboard != null)
						_keyboard.Enable();
					break;

				case 5:
					StateManager.GoToState(GameLoop);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

			#region MapTransition_State

		/// <summary>
		/// Changes maps: fades the old map out while the kid twirls back to the start point, fades
		/// the new map in, swaps the references, then loads the new path mask and monsters.
		/// </summary>
		[State( MapTransition )]
		public void MapTransition_State()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_nextMap = InitializeGraphic("map" + _currentMap);
					_nextMap.Location = new Point(0, 0);
					_nextMap.Opacity = 0;
					_nextMap.Visible = true;
					// The new map is placed just below the scoreboard so the score stays visible
					// during the fade.
					_nextMap.ZIndex = _scoreboard.ZIndex - 1;
					_kid.PlayTwirlOutAnimation(_kid.Location);
					break;

				case 1:
					StateManager.WaitFor( _map.FadeTo( 500, 0 ) );
					_kid.MoveTwirlTo( 1000, _playerStartPoint);
					break;

				case 2:
					StateManager.WaitFor(_nextMap.FadeIn(500));
					break;

				case 3:
					_kid.StopTwirl( _playerStartPoint);
					_kid.Location = _playerStartPoint;
					PausePlayer();
					_map.Dispose();
					_map = _nextMap;
					_nextMap = null;
					// Clearing _gold makes the next GameLoop pass call InitializeAndScatterGold,
					// which creates a fresh set of bags for the new map.
					_gold = null;
					_path.Dispose();
					break;

				case 4:
					// Disposes the old map's monsters and starts loading the new ones. GameLoop
					// step 1 finishes their initialization.
					InitMonstersForMap();
					// The path image is a colour mask, not a visible layer. IsInTrap and
					// CanMoveToLoc read its pixels.
					_path = InitializeGraphic("mapPath" + _currentMap, null, true);
					break;

				case 5:
					StateManager.GoToState( GameLoop );
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region GameLoop_State

		private int _currentMap;
		private int _mapChangeCount;
		private int _characterDeathCount;
		readonly List<GoForTheGoldWordSet> _wordSets;

		/// <summary>
		/// Play loop. Steps 0–4 prepare monsters, gold, portals, timer and music. Step 5 repeats
		/// every tick to move monsters and the kid, collect gold and check traps, portals and
		/// monster hits.
		/// </summary>
		[State( GameLoop )]
		public void GameLoop_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					DisableUserInput( true );
					// GameLoop is entered again after every death, portal and map change. The key
					// check adds instruction key 5 (InitializeQuestions + 3) only once, because
					// Dictionary.Add would reject a second add.
					if ( !_instructions.ContainsKey( InitializeQuestions + 3 ) )
						_instructions.Add( InitializeQuestions + 3, InitializeAudio( "VG2_5", AudioType.Instructions ) );
					break;

				case 1:
					// Completes the two-phase monster load started in InitMonstersForMap, then
					// puts every monster back at its reset state.
					FinalizeMonsterForMap();
					ResetMonsters();
					break;

				case 2:
					// Bags are scattered only when _gold is null: on first entry or after a map
					// change. After a death the remaining bags stay where they were.
					InitializeAndScatterGold();
					ResetTeleports();
					// Re-entry from step 0 (start, death, map change) clears the portal guard. A
					// teleport re-enters at step 3 and sets the guard itself.
					_wasInPortal = false;
					_map.Visible = true;
					_map.Location = _zeroZero;
					break;

				case 3:
                    // Music and the countdown may have been paused by a death or transition, so
                    // both are resumed here if needed.
                    if(_bgMusicChannel.IsPaused)
                        _bgMusicChannel.Resume();
					_gameTimeRemainingTimer.Start();
                    if(_gameTimeRemainingTimer.IsPaused)
					    _gameTimeRemainingTimer.Resume();
					_kid.ShowOnScreen();
					break;

				case 4:
					EnableUserInput( 15000 );
					break;

				// Per-tick step. It always ends in RepeatInteraction or a GoToState, so it runs
				// again until a death, portal, map change or the timer's GameOver moves the state
				// elsewhere.
				case 5:
					MoveMonsters();
					if ( _targetPoint != SpriteConstants.OffscreenLocation )
					{
						// Held arrow keys replace any drag target with a point _speed pixels from
						// the kid, so the keyboard takes priority over the finger.
						if ( _upPressed || _downPressed || _leftPressed || _rightPressed )
							_targetPoint = CalculateNewPointFromKeys(_kid.Location);
						// CanMoveToLoc is the movement guard: the kid does not enter a rectangle
						// whose corners land on dark path-mask pixels.
						_kid.Move(_targetPoint, CanMoveToLoc);

						// This call also refreshes _isCollidingWithLocation1 and
						// _currentPortalPair. Clearing _wasInPortal only after leaving every
						// portal radius stops the kid from bouncing straight back through the
						// exit.
						var inPortal = IsInPortal( _kid.GetBottomCollisionArea( _zeroZero) );
						if ( _wasInPortal && !inPortal )
							_wasInPortal = false;

						var index = HitAGold();
						if ( index != -1 )
						{
							_gold[ index ].Visible = false;
							_gold[ index ].Vars[ "Collected" ] = true;
							AudioManager.PlaySfx( _goldIncreasesfx );
							// SelectCharacter is 10, so each bag adds 10 to the score, and after
							// every 10th bag (10, 20, ...) a different map is chosen.
							_scoreCounter.Number += SelectCharacter;
							_collectedGold++;

							if ( _collectedGold % SelectCharacter == 0)
							{
								int nextMapIndex;
								// The draw repeats while the drawn index equals _currentMap, which
								// yields an index other than the current map value.
								do
								{
									nextMapIndex = RandomFactory.Next( 0, _dataProvider.Maps.Length );
								}
								while ( nextMapIndex == _currentMap );
								GoToMap( _dataProvider.Maps[ nextMapIndex ]);
							}
						}

						// Traps are checked before portals. A kid that is on a trap and near a
						// portal dies.
						if ( IsInTrap( _kid.GetBottomCollisionArea( _zeroZero) ) )
						{
							_characterDeathCount++;
							StateManager.GoToState( Death );
						}
						else if ( IsInPortal( _kid.GetBottomCollisionArea( _zeroZero) ) && !_wasInPortal )
						{
							StateManager.GoToState( Portal );
						}
					}
					else
						PausePlayer();

					// Monster collisions are checked every tick, even while the kid is paused with
					// no target.
					if ( IsHittingAMonster() )
					{
						_characterDeathCount++;
						StateManager.GoToState( Death );
					}
					else
						StateManager.RepeatInteraction();

					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Stops every monster for the game-over sequence.
		/// </summary>
		private void PauseMonsters()
		{
			foreach ( var monster in _monstersOnMap )
			{
				monster.Pause();
			}
		}

		#endregion

		#region Death_State

		[State( Death )]
		public void Death_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					// Freezes and hides the kid, then waits on the poof animation while its sound
					// plays.
					_kid.Pause();
					_kid.Hide();
					StateManager.WaitFor( _kid.PlayPoof() );
					AudioManager.PlaySfx( _diePoofsfx );
					break;

				case 1:
					_kid.HidePoof();
					// GameLoop restarts at step 0, so monsters and portals are reset but
					// uncollected bags stay in place. The kid returns to the start point with no
					// target, and finger-following is cleared.
					StateManager.GoToState( GameLoop );
					_kid.Reset( _playerStartPoint );
					PausePlayer();
					_followingFinger = false;
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion

		#region Portal_State

		[State( Portal )]
		public void Portal_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					// Twirls out at the portal end that was touched.
					StateManager.WaitFor( _kid.PlayTwirlOutAnimation( _isCollidingWithLocation1.Value ? _currentPortalPair.Location1 : _currentPortalPair.Location2 ) );
					break;

				case 1:
					// Stops the twirl at the opposite end of the same pair, so touching Location1
					// lands the kid on Location2 and the reverse.
					_kid.StopTwirl( _isCollidingWithLocation1.Value ? _currentPortalPair.Location2 : _currentPortalPair.Location1 );
					PausePlayer();
					_followingFinger = false;
					// Re-enters GameLoop at step 3, skipping monster reset and gold scatter, so
					// the map state stays intact. _wasInPortal is set so the exit portal does not
					// fire again at once.
					StateManager.GoToState( GameLoop, 3 );
					_wasInPortal = true;
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region GameOver_State

		private int _collectedGold;

		[State( GameOver )]
		public void GameOver_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					// Input, keyboard, kid and monsters all stop before the end-of-game audio.
					// VG2_15 is stored under key 15 (the Death constant).
					DisableUserInput(true);
					TakeDownKeyboard();
					PausePlayer();
					PauseMonsters();
					_instructions.Add( Death, InitializeAudio( "VG2_15", AudioType.Instructions ) );
					_letsGo = InitializeAudio( "letsgo", AudioType.Instructions );
					break;

				case 1:
					StateManager.WaitFor( AudioManager.PlayInstruction( _instructions[ Death ] ) );
					// The countdown timer is stopped here. TimerEvent tries to enter GameOver on
					// every tick while the counter is 0 and no wait is active, and stopping the
					// timer ends that.
					_gameTimeRemainingTimer.Stop();
					break;

				case 2:
					// Hides all play-field UI and sprites before the gold pile screen is built.
					_timerBox.Visible = false;
					_scoreboard.Visible = false;
					_scoreCounter.Visible = false;
					_timerCounter.Visible = false;
					if ( _gold != null )
						foreach ( var iGraphic in _gold )
							iGraphic.Visible = false;
					_kid.Hide();

					foreach ( var monster in _monstersOnMap )
					{
						monster.Hide();	
					}

					_bgMusicChannel.Pause();
					_instructions.Add( MapTransition, InitializeAudio( "VG2_17", AudioType.Instructions ) );

					break;

				case 3:
					// These two steps return to the quiz only if questions remain. Correct_State
					// starts the game only after all questions are answered, so this branch is
					// normally skipped.
					if ( _numQuestionsAnswered < _wordSets.Count )
						StateManager.WaitFor( AudioManager.PlayInstruction( _instructions[ Death ] ) );
					break;

				case 4:
					if ( _numQuestionsAnswered < _wordSets.Count )
						StateManager.GoToState( Questions );
					break;

				case 5:
					// Builds the end screen: background, gold pile, three sparkle animations
					// parented to the pile, and the VG2_13 and reward audio.
					_gameOverBackground = InitializeGraphic( "EndOfGame" );
					_goldPile = InitializeGraphic( "goldPile" );
					_sparkles = new List<IAnimation>( 3 );
					for ( var i = 0; i < 3; i++ )
					{
						var sparkler = InitializeAnimation( "sparkleAnim", _goldPile );
						sparkler.Location = new Point( 400, 850 );
						_sparkles.Add( sparkler );
					}

					_instructions.Add( GameLoop, InitializeAudio( "VG2_13", AudioType.Instructions ) );
					_rewardAudio = InitializeAudio( "reward_" + RandomFactory.Next( 1, 8 ), AudioType.Instructions );
					break;

				case 6:
					_gameOverBackground.Location = _zeroZero;
					_goldPile.Visible = true;
					_gameOverBackground.ZIndex = _map.ZIndex;

					// Loads the earlier cumulative score. A stored value above 10000
					// (MaxCumulativeGold + 2000) is treated as 0, so the pile starts empty.
					_previousScore = Convert.ToInt32(GetActivitySpecific( CumulativeScoreKey, "0" ));
					if ( _previousScore > MaxCumulativeGold + 2000 )
						_previousScore = 0;

					_totalScore = _previousScore + _scoreCounter.Number;
					// Places the pile by the old score: 410 − 410 × (previous / 8000). For
					// example, a previous score of 4000 gives y = 205; 0 gives 410.
					_goldPile.Location = new Point( 0, 410 - 410 * ( _previousScore / (double)MaxCumulativeGold ) );
					
					StateManager.WaitFor( AudioManager.Play( _rewardAudio ) );
					break;

				case 7:
					// The particle system starts off-screen and is moved to the emission point in
					// step 8, just before it plays.
					_goldPileSystem = InitializeParticleSystem("GoldPile", _goldPile);
					_goldPileSystem.Location = SpriteConstants.OffscreenLocation;
					_scoreCounter.ZIndex = _goldPile.ZIndex + 50;
					_scoreCounter.Location = new Point( 480, _scoreCounter.Location.Y );
					// The score counter is reused as the tally display. It moves beside the pile
					// and counts up from 0 to _totalScore in AddGoldToThePile.
					_scoreCounter.Number = 0;
					_scoreCounter.Visible = true;
					StateManager.WaitFor( AudioManager.Play( _instructions[ GameLoop ] ) );
					StartRandomSparkles();
					// Created here but started in step 9. Each 300 ms tick adds a slice of the
					// total to the counter.
					_goldTicker = InitializeActivityTimer(300, AddGoldToThePile);
					break;

				case 8:
					_goldPileSystem.Location = _goldEmissionPoint;
					// The pile rises over 3000 ms to 390 − 390 × (total / 8000). For example, a
					// total of 4800 ends at y = 156.
					_goldPile.MoveTo( new Point( 0, 390 - 390 * ( _totalScore / (double)MaxCumulativeGold ) ), 3000 );
					break;

				case 9:
					_goldTicker.Start();
					_goldPileSystem.Play();
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region Finish_State
		/// <summary>
		/// Saves the cumulative score and character choice, reports mastery, disposes timers, then
		/// plays the closing "let's go" prompt and flashes the right nav button as it starts.
		/// </summary>
		[State(FinishActivity)]
		public void Finish_State()
		{
			switch (StateManager.Interaction)
			{
				case 0:
                    // The saved score is the running total (earlier saves plus this game), and the
                    // character id is saved so the next run can skip selection.
                    var cumulativeDataDictionary = new Dictionary<string, string> 
                    {
                        {CumulativeScoreKey, _totalScore + "" }
                        , {KidSelectedKey, _kidId.ToString(CultureInfo.InvariantCulture)}
                    };
					SetSavedData(cumulativeDataDictionary);
					SetMasteryScoresData(_masteryData);
					break;

				case 1:
					// Both timers may still exist here. The helper stops a running timer before
					// disposing it.
					CleanupActivityTimers();
					break;

				case 2:
					NavBar.EnableButton(NavBarButton.Right, false);
					break;

				case 3:
					// The handler starts flashing the right nav button only when the let's-go
					// audio actually starts.
					_letsGo.Started += ( sender, args ) => NavBar.StartFlashing( NavBarButton.Right );
					break;

				case 4:
					StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
					NavBar.LegacyShow(false, false);
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		/// <summary>
		/// Each tick moves the counter toward _totalScore by one fifteenth of the total, with a
		/// minimum step of 3, and clamps at the total. Total 300 counts 20, 40 … 300 in 15 ticks.
		/// Total 10 gives 10 / 15 = 0, so it steps 3, 6, 9, then clamps to 10. When the counter
		/// equals the total, the ticker and particles stop and the activity finishes; a total of 0
		/// finishes on the first tick.
		/// </summary>
		private void AddGoldToThePile( object sender, ActivityTimerEventArgs activityTimerEventArgs )
		{
			// This check runs on every tick, so any total above 50000 has the previous score taken
			// off before the comparison.
			if (_totalScore > 50000)
				_totalScore -= _previousScore;

		    if ( _scoreCounter.Number == _totalScore )
            {
                _goldTicker.Stop();
                _goldPileSystem.Stop();
                _goldPileSystem.Visible = false;
                _goldPileSystem.Dispose();
                StateManager.GoToState( FinishActivity );
            }
            else
            {
                AudioManager.PlaySfx( _correctsfx, 0.8f );
                var addScore = _totalScore / 15;
                addScore = addScore == 0 ? 3 : addScore;
                var tempScore = _scoreCounter.Number + addScore;
                if ( tempScore > _totalScore )
                    tempScore = _totalScore;
                _scoreCounter.Number = tempScore;
            }
		}

	    /// <summary>
	    /// Stops each timer that is still playing, then disposes it. Both null checks are needed
	    /// because either timer may never have been created.
	    /// </summary>
	    private void CleanupActivityTimers()
	    {
			if(_gameTimeRemainingTimer != null)
			{
			    if (_gameTimeRemainingTimer.IsPlaying)
			        _gameTimeRemainingTimer.Stop();
			    _gameTimeRemainingTimer.Dispose();
			}

            if (_goldTicker != null)
			{
                if (_goldTicker.IsPlaying)
			        _goldTicker.Stop();
			    _goldTicker.Dispose();
			}
	    }

	    /// <summary>
	    /// Game countdown, once per second: decrements the timer counter while it is above 0. At 0
	    /// it enters GameOver only when StateManager is not waiting; otherwise the next tick tries
	    /// again.
	    /// </summary>
	    private void TimerEvent( object sender, ActivityTimerEventArgs e )
		{
			if ( _timerCounter.Number > 0 )
			{
				_timerCounter.Number--;
			}
			else
			{
				if ( !StateManager.IsWaiting )
					StateManager.GoToState( GameOver );
			}
		}

		#region Press Events
		/// <summary>
		/// Drag control applies only in GameLoop, and only if the press starts within the kid's
		/// range.
		/// </summary>
		public override void PressBegan( Point pressPoint, ISprite sprite )
		{
			if ( StateManager.State != GameLoop )
				return;

			if ( _kid.InRange( pressPoint ) ) 
				_followingFinger = true;
		}

		/// <summary>
		/// Releasing sets the target to the kid's current spot, so it stops there but stays
		/// "active". A key press can then start moving it again without a new touch.
		/// </summary>
		public override void PressEnded( Point pressPoint, ISprite sprite )
		{
			if ( StateManager.State != GameLoop )
				return;

			_followingFinger = false;
			_targetPoint = _kid.Location;
		}

		/// <summary>
		/// While following, only points strictly inside the 800×600 screen become the new target;
		/// points on or past the edge are ignored.
		/// </summary>
		public override void PressMoved( Point pressPoint, ISprite sprite )
		{
			if ( StateManager.State != GameLoop )
				return;

			if ( _followingFinger )
			{
				if ( PointIsInRange( pressPoint ) ) 
					_targetPoint = pressPoint;
			}
		}

		private bool PointIsInRange( Point testPoint)
		{
			return testPoint.X > 0 && testPoint.X < ScreenWidth && testPoint.Y > 0 && testPoint.Y < ScreenHeight;
		}

		#endregion

		#region Starting Things Methods

		/// <summary>
		/// Loops each sparkle at half speed. Whenever one completes, it jumps to a random point in
		/// a cone below the pile's tip: depth = (600 − pile top + 96) × r1, sideways offset = depth
		/// × r2 to a random side of x = 445, so deeper points spread wider.
		/// </summary>
		private void StartRandomSparkles()
		{
			foreach ( var sparkle in _sparkles )
			{
				sparkle.SpeedRatio = 0.5f;

				sparkle.Completed += ( sender, args ) =>
				{
					var sparkleAnimation = ((IAnimation)sender);
					var heightOfFill = (int)((600 - _goldPile.ScreenRect.Top + _tipOfGoldPileTriangle.Y) * RandomFactory.NextDouble());
					var horizontalDistanceFromCenterLine = (int)(heightOfFill * RandomFactory.NextDouble());
					int randomXValue;																								//this should cause a cone effect
					if ( RandomFactory.Next( 2 ) == 0 )
						randomXValue = (int)( _tipOfGoldPileTriangle.X + horizontalDistanceFromCenterLine );
					else
						randomXValue = (int)( _tipOfGoldPileTriangle.X - horizontalDistanceFromCenterLine );

					var randomPoint = new Point( randomXValue, heightOfFill + _tipOfGoldPileTriangle.Y );
					LoggingManager.Debug( "Sparkle at: " + randomPoint );

					sparkleAnimation.Location = randomPoint;
					sparkleAnimation.Stop();
					sparkleAnimation.Play( true );
				};
				sparkle.Play( true );
			}
		}

		#endregion

		#region Utilities

		/// <summary>
		/// Checks the 10 bag slots and returns the index of the first visible bag touching the
		/// kid's bounding rectangle, or -1 when none touches or no bags exist.
		/// </summary>
		private int HitAGold()
		{
			for ( var i = 0; i < SelectCharacter; i++)
				if ( _gold != null && _gold[ i ].Visible && _gold[ i ].IsCollidingWith( _kid.GetBoundingRectangle() ) )
					return i;
			return -1;
		}
	    
		private bool IsHittingAMonster()
		{
			foreach ( var monster in _monstersOnMap )
			{
				if ( monster.CollidingWith( _kid.GetBoundingRectangle() ) )
					return true;
			}
			return false;
		}

		#region Portals

		/// <summary>
		/// Returns at the first pair whose Location1 or Location2 is within PortalTolerance of the
		/// rectangle's centre; Location1 is tested first. The hit is recorded in
		/// _isCollidingWithLocation1 and _currentPortalPair, and the flag is set to null on a miss.
		/// </summary>
		private bool IsInPortal( Rect rect )
		{
			if ( _teleports == null )
				return false;

			foreach ( var teleport in _teleports )
			{
				var loc1 = teleport.Location1;
				if ( loc1.DistanceFrom( rect.Center ) < PortalTolerance )
				{
					_isCollidingWithLocation1 = true;
					_currentPortalPair = teleport;
					return true;
				}

				var loc2 = teleport.Location2;
				if ( loc2.DistanceFrom( rect.Center ) < PortalTolerance )
				{
					_isCollidingWithLocation1 = false;
					_currentPortalPair = teleport;
					return true;
				}
			}

			_isCollidingWithLocation1 = null;
			return false;
		}

		#endregion

		#region Path checking stuff

		/// <summary>
		/// A rectangle is in a trap when any of its four corners lands on a path-mask pixel that
		/// equals _grey (153,153,153).
		/// </summary>
		private bool IsInTrap(Rect rect )
		{
			return _path.GetPixel( rect.TopLeft ) == _grey
				   || _path.GetPixel( rect.TopRight ) == _grey
				   || _path.GetPixel( rect.BottomLeft ) == _grey
				   || _path.GetPixel( rect.BottomRight ) == _grey;
		}

		/// <summary>
		/// Dark means every colour channel is below 50 and alpha above 205. A null pixel is not
		/// dark.
		/// </summary>
		private bool IsColorBlack( Color? c )
		{
			if ( c.HasValue && c.Value.R < 50 && c.Value.G < 50 && c.Value.B < 50 && c.Value.A > 205 )
				return true;

			return false;
		}

		/// <summary>
		/// A rectangle is walkable only when none of its four corners is dark on the path mask. The
		/// kid's Move, the monsters and bag placement all use this test.
		/// </summary>
		private bool CanMoveToLoc(Rect rect)
		{
			return !IsColorBlack( _path.GetPixel( rect.TopLeft ) ) &&
			       !IsColorBlack( _path.GetPixel( rect.TopRight ) ) &&
			       !IsColorBlack( _path.GetPixel( rect.BottomLeft ) ) &&
			       !IsColorBlack( _path.GetPixel( rect.BottomRight ) );
		}
		#endregion

		private void ResetMonsters()
		{
			foreach ( var monster in _monstersOnMap )
			{
				monster.Reset();
			}
		}

		/// <summary>
		/// Clears the old list and loads the teleport pairs for _currentMap.
		/// </summary>
		private void ResetTeleports()
		{
		    if (_teleports != null)
			    _teleports.Clear();

			_teleports = _dataProvider.GetTeleportForMap(_currentMap);
		}

		#region Moving

		/// <summary>
		/// Drops the target to the no-target marker and pauses the kid's animation, so the game
		/// loop stops moving it.
		/// </summary>
		private void PausePlayer()
		{
			_targetPoint = SpriteConstants.OffscreenLocation;
			_kid.Pause();
		}

		private void MoveMonsters()
		{
			foreach ( var monster in _monstersOnMap )
			{
				// Each monster gets the kid's position and the nearest uncollected bag.
				// FindClosestGoldBag runs again for every monster.
				monster.Move( _kid.Location, FindClosestGoldBag() );
			}
		}

		/// <summary>
		/// Linear search for the uncollected bag nearest the kid, starting from a 1000 px limit. If
		/// every bag is collected or farther than 1000 px, it returns (0,0).
		/// </summary>
		private Point FindClosestGoldBag()
		{
			var point = new Point( 0, 0 );
			var distance = 1000d;

			foreach ( var iGraphic in _gold )
			{
				if ( (bool)iGraphic.Vars["Collected"] )
					continue;
				var testLoc = iGraphic.Location;
				if ( testLoc.DistanceFrom( _kid.Location ) < distance )
				{
					distance = iGraphic.Location.DistanceFrom( _kid.Location );
					point = iGraphic.Location;
				}
			}

			return point;
		}

		#endregion

		/// <summary>
		/// Creates 10 bags only when none exist. Each is placed at random points, retried until a
		/// footprint under the bag is neither a trap nor blocked, and marked not collected so the
		/// gold and monster logic can track it.
		/// </summary>
		private void InitializeAndScatterGold()
		{
			if ( _gold == null )
			{
				_gold = new IGraphic[ SelectCharacter];

				for ( var i = 0; i < SelectCharacter; i++)
				{
					_gold[ i ] = InitializeGraphic( "goldBagGraphic" );
					_gold[i].Visible = false;
					_gold[ i ].Visible = true;
					_gold[ i ].Vars[ "Collected" ] = false;
					var locFound = false;
					while ( !locFound )
					{
						// Candidate top-left corner, kept at least 75 px from the screen edges.
						var testPoint = new Point(RandomFactory.Next(75, 725), RandomFactory.Next(75, 525));
						// The tested footprint is 26×8, offset (8, 50) from the bag's corner, so
						// only the bottom of the bag has to sit on the walkable path.
						var testRect = new Rect(testPoint.X + 8, testPoint.Y + 50, 26, 8);
						if (!IsInTrap(testRect) && CanMoveToLoc(testRect))
						{
							_gold[i].Location = testPoint;
							locFound = true;
						}
					}
				}
			}
		}

		#endregion

		#region Initialize methods

		private IGraphic _map;
		private IGraphic _nextMap;
		private IGraphic _path;

		/// <summary>
		/// Loads the shared media in dependency order. InitScoreboard must run before the quiz
		/// states, which attach the timer counter to the timer box.
		/// </summary>
		private void StartInit()
		{
			InitInstructsRewardsAndScoreAudios();
			InitMapsAndPaths();
			InitSFX();
			InitScoreboard();
			InitMonstersForMap();
		}

		private void InitScoreboard()
		{
			_scoreboard = InitializeGraphic( "scoreboard" );
			// The timer counter is later moved into the quiz timer box and doubles as the game
			// countdown. The score counter shows gold during play and the tally at game over.
			_timerCounter = InitializeGraphicalCounter( "time", new Point( 360, 527 ), 30, 20, 2 );
			_scoreCounter = InitializeGraphicalCounter( "score", new Point( 620, 532 ), 0, 32, 3 );
		}

		private IAudio _diePoofsfx;
		private IAudio _goldIncreasesfx;
		private IAudio _incorrectsfx;
		private IAudio _correctsfx;
		private IAudio _slideOffsfx;
		private IAudio _slideOnsfx;
		private IAudio _timeaddsfx;
		private IAudio _bgMusicChannel;
		private IAudio _introVidAudio;
        private IAudio _letsGo;

		private void InitSFX()
		{
			_diePoofsfx = InitializeAudio("DiePoofSFX", AudioType.Voice);
			_goldIncreasesfx = InitializeAudio( "GoldIncreaseSFX", AudioType.Voice );
			_incorrectsfx = InitializeAudio( "incorrect_sfx", AudioType.Voice );
			_correctsfx = InitializeAudio( "correct_sfx", AudioType.Voice );
			_timeaddsfx = InitializeAudio( "pointCounter_sfx", AudioType.Voice);
			_slideOffsfx = InitializeAudio("SlideOffSFX", AudioType.Voice);
			_slideOnsfx = InitializeAudio("SlideOnSFX", AudioType.Voice);
		}

		/// <summary>
		/// Loads the starting map and its path mask only once; MapTransition replaces them
		/// afterwards.
		/// </summary>
		private void InitMapsAndPaths()
		{
			if( _map == null)
			{
				_map = InitializeGraphic("map" + _currentMap);
				_path = InitializeGraphic("mapPath" + _currentMap, null, true);
			}
		}

		/// <summary>
		/// Records the new map and counts the change, then hands the visual swap to MapTransition.
		/// </summary>
		private void GoToMap( int mapNumber )
		{
			_currentMap = mapNumber;
			_mapChangeCount++;
			StateManager.GoToState(MapTransition);
		}

		private Dictionary<int, IAudio> _instructions;
		private List<IAudio> _scoreAudio;

		/// <summary>
		/// Seeds the instruction table with keys 1, 3 and 4. Other states add more by number later
		/// and look them up the same way, so every key must be unique when added.
		/// </summary>
		private void InitInstructsRewardsAndScoreAudios()
		{
			_instructions = new Dictionary<int, IAudio>
			{
				{1, InitializeAudio( "VG2_1", AudioType.Instructions )},
				{3, InitializeAudio( "VG2_3", AudioType.Instructions )},
				{4, InitializeAudio( "VG2_4", AudioType.Instructions )}
			};

			// Seven praise clips; Correct_State plays a random one after each right answer.
			_scoreAudio = new List<IAudio>();
			for ( var i = 1; i <= 7; i++ )
				_scoreAudio.Add( InitializeAudio( "correct_" + i, AudioType.Instructions ) );
		}

		private readonly List<GFGMonster> _monstersOnMap;

		/// <summary>
		/// Disposes and clears any monsters from the previous map, then creates the new map's
		/// monsters. Each Initialize is waited on here, and FinishInitialization runs in GameLoop
		/// step 1.
		/// </summary>
		private void InitMonstersForMap()
		{
			if ( _monstersOnMap.Count > 0 )
			{
				foreach ( var monster in _monstersOnMap )
				{
					monster.Dispose();
				}
				_monstersOnMap.Clear();
			}

			var monstersInfoForMap = _dataProvider.GetMonstersForMap(_currentMap);
			foreach ( var monsterName in monstersInfoForMap )
			{
				var monster = new GFGMonster(monsterName, Speed, MediaSet, Factory.AnimationFactory, RandomFactory, _time, CanMoveToLoc);
				StateManager.WaitFor( monster.Initialize() );
				_monstersOnMap.Add(monster);
			}
		}

		private void FinalizeMonsterForMap()
		{
			foreach ( var monster in _monstersOnMap )
			{
				monster.FinishInitialization();
			}
		}

        /// <summary>
        /// The handlers set the direction flags that the game loop turns into movement targets.
        /// </summary>
        private void SetupKeyboard(IGameKeyboardComponentFactory gameKeyboardComponentFactory)
        {
            if (gameKeyboardComponentFactory != null )
            {
                _keyboard = gameKeyboardComponentFactory.Create();
                _keyboard.KeyDown += KeyPressed;
                _keyboard.KeyUp += KeyPressedEnded;
            }
        }

        /// <summary>
        /// Disables the keyboard and detaches the handlers so keys cannot move the kid after the
        /// game ends.
        /// </summary>
        private void TakeDownKeyboard()
        {
             if( _keyboard != null)
             {
                 _keyboard.Disable();
                 _keyboard.KeyDown -= KeyPressed;
                 _keyboard.KeyUp -= KeyPressedEnded;
             }
        }

		#region Keyboard

		private bool _upPressed;
		private bool _downPressed;
		private bool _leftPressed;
		private bool _rightPressed;

		/// <summary>
		/// Sets per-axis direction flags. On each axis the newest key wins and clears the opposite
		/// flag: code 273 sets up and 274 sets down; 276 sets left and 275 sets right.
		/// </summary>
		private void KeyPressed(object sender, InputArgs args)
		{
			var keyCode = args.LastInput;

		    // Gives the game loop a real target so it starts processing key movement instead of
		    // pausing the player.
		    if (_targetPoint == SpriteConstants.OffscreenLocation)
			    _targetPoint = _kid.Location;

			if ((int) keyCode == 273)
			{
			    _upPressed = true;
			    _downPressed = false;
			}
			else if( (int) keyCode == 274)
			{
			    _upPressed = false;
			    _downPressed = true;
			}
			
			if( (int) keyCode == 276)
			{
			    _leftPressed = true;
			    _rightPressed = false;
			}
			else if( (int) keyCode == 275)
			{
			    _leftPressed = false;
			    _rightPressed = true;
			}
		}

		/// <summary>
		/// Key release clears only the flag for that key, so another held key on the same axis
		/// keeps working only if it was pressed later.
		/// </summary>
		private void KeyPressedEnded(object sender, InputArgs args)
		{
			var keyCode = args.LastInput;

			if ( (int)keyCode == 273) 
				_upPressed = false;
			else if ( (int)keyCode == 274) 
				_downPressed = false;

			if ( (int)keyCode == 276) 
				_leftPressed = false;
			else if ( (int)keyCode == 275) 
				_rightPressed = false;
		}


		/// <summary>
		/// Builds the next target from the held keys. For example, from (100,100) with up and right
		/// held it returns (105,95). If the result leaves the screen, the current point is returned
		/// and the kid stays put.
		/// </summary>
		private Point CalculateNewPointFromKeys( Point currentPoint)
		{
			var newTargetPoint = currentPoint;

			if ( _upPressed)
				newTargetPoint = newTargetPoint.AddY(-_speed);

			if ( _downPressed)
				newTargetPoint = newTargetPoint.AddY(_speed);

			if ( _leftPressed)
				newTargetPoint = newTargetPoint.AddX(-_speed);

			if ( _rightPressed)
				newTargetPoint = newTargetPoint.AddX(_speed);

			if (!PointIsInRange(newTargetPoint))
			    return currentPoint;

		    return newTargetPoint;
		}

		#endregion

		#endregion
		#region Video Cloze Questions

		protected bool test_answeredIncorrectly
		{
			get { return _answeredIncorrectly; }
		}
		protected string test_correctWord
		{
			get { return _correctWord; }
		}
		protected IButtonSprite test_checkmark
		{
			get { return _checkmark; }
		}
		protected List<GFGVideoButton> test_wordButtons
		{
			get { return _wordButtons; }
		}
		protected IVideo test_cloze
		{
			get { return _cloze; }
		}
		protected IGraphic test_playVideoAgain
		{
			get { return _playVideoAgain; }
		}
		/// <summary>
		/// Takes the current word set (T is the answer, D1 and D2 the distractors). Before
		/// shuffling, button 0 gets the answer flagged correct, and each SetWord is waited on.
		/// </summary>
		private void InitWordMedia()
		{
			var currentSet = _wordSets[ _numQuestionsAnswered ];
			_correctWord = currentSet.T;
			_sentence = InitializeAudio( _correctWord + "_sentence", AudioType.Instructions );
			StateManager.WaitFor( _wordButtons[ 0 ].SetWord( currentSet.T, true ) );
			StateManager.WaitFor( _wordButtons[ 1 ].SetWord( currentSet.D1 ));
			StateManager.WaitFor( _wordButtons[ 2 ].SetWord( currentSet.D2 ));
		}

		private bool _answeredIncorrectly;

		private string _correctWord;
		private IButtonSprite _checkmark;
		private IAudio _sentence;
		private List<GFGVideoButton> _wordButtons;
		private IVideo _cloze;
		private IVideo _clozeAnswer;
		private IVideo _currentVideo;
		private IGraphic _timerBox;
		private bool _tickTimer;
		private IGraphic _playVideoAgain;

		#region InitializeQuestions_State

		/// <summary>
		/// Builds the quiz UI once: extra instruction clips, background, three word buttons, a
		/// disabled grey checkmark, the timer box holding the half-size timer counter, and the
		/// replay button.
		/// </summary>
		[State( InitializeQuestions )]
		public void InitializeQuestions_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					// Keys are derived from state constants: Incorrect + 3 = 7, + 4 = 8, + 5 = 9,
					// then 10, 11, 18, 20, 21, 23, 24. The audio names match these numbers.
					_instructions.Add(Incorrect + 3, InitializeAudio("VG2_7", AudioType.Instructions));
					_instructions.Add(Incorrect + 4, InitializeAudio("VG2_8", AudioType.Instructions));
					_instructions.Add(Incorrect + 5, InitializeAudio("VG2_9", AudioType.Instructions));
					_instructions.Add(SelectCharacter, InitializeAudio("VG2_10", AudioType.Instructions));
					_instructions.Add(FinishSelectCharacter, InitializeAudio("VG2_11", AudioType.Instructions));
					_instructions.Add(FinishActivity, InitializeAudio("VG2_18", AudioType.Instructions));
					_instructions.Add(20, InitializeAudio("VG2_20", AudioType.Instructions));
					_instructions.Add(21, InitializeAudio("VG2_21", AudioType.Instructions));
					_instructions.Add(23, InitializeAudio("VG2_23", AudioType.Instructions));
					_instructions.Add(24, InitializeAudio("VG2_24", AudioType.Instructions));
					_background = InitializeGraphic("goldQuestBG");
					_wordButtons = new List<GFGVideoButton>{ new GFGVideoButton("WordBox", "WordBox_Hi", "WordBox_Dim", "PlayButton", "PlayButton_Hi", MediaSet, Factory.ButtonFactory, Factory.TextFactory, Factory.AudioFactory ),
																	new GFGVideoButton("WordBox", "WordBox_Hi", "WordBox_Dim", "PlayButton", "PlayButton_Hi", MediaSet, Factory.ButtonFactory, Factory.TextFactory, Factory.AudioFactory ),
																	new GFGVideoButton("WordBox", "WordBox_Hi", "WordBox_Dim", "PlayButton", "PlayButton_Hi", MediaSet, Factory.ButtonFactory, Factory.TextFactory, Factory.AudioFactory ) };
					foreach( var wordButton in _wordButtons )
						StateManager.WaitFor( wordButton.Initialize() );

					_checkmark = InitializeButtonSprite( "DecisionButtonEnabled", "DecisionButtonHighlighted", "DecisionButtonHighlighted" );
					_checkmark.Location = new Point( 377, 520 );
					_checkmark.Pressed += CheckmarkOnPressed;
					_checkmark.Disable();
					_checkmark.Gray();
					_timerBox = InitializeGraphic( "TimerBox" );
					_timerBox.Location = _timerLocation;
					// The shared timer counter is parented into the quiz timer box, so seconds
					// earned in Correct_State show beside the questions.
					_timerCounter.SetParent( _timerBox );
					_timerCounter.Visible = true;
					_timerCounter.Resize( 0.5 );
					_playVideoAgain = InitializeGraphic( "play_button" );
					break;

				case 1:
					_timerCounter.Location = new Point( 95, 10 );
					_checkmark.Resize( 46, 46 );
					// InitializeQuestions + 1 is the Questions state.
					StateManager.GoToState( InitializeQuestions + 1 );
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion

		#region Questions_State

		/// <summary>
		/// One question: load the word media, shuffle and place the buttons, read the instructions
		/// and each word, play the cloze video, then show the replay button and open input.
		/// </summary>
		[State( Questions )]
		public void Questions_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					_answeredIncorrectly = false;
					break;

				case 1:
					_scoreboard.Visible = false;
					InitWordMedia();
					_attempts = 0;
					foreach( var wordButton in _wordButtons)
						wordButton.Unhighlight();
					_cloze = InitializeVideo(_correctWord + "_cloze");
					break;

				case 2:
					break;

				case 3:
					// Shuffling changes which slot holds the correct word; positions are then
					// assigned by list index.
					_wordButtons.Shuffle(RandomFactory);
					_cloze.Location = _videoLocation;
					_cloze.Width = VideoWidth;
					_cloze.Height = VideoHeight;
					_cloze.ZIndex = _background.ZIndex - 1;
					_cloze.Pressed += ReplayBtnPressed;
					_cloze.Enable();
					for( int i = 0; i < _wordButtons.Count; i++)
					{
						_wordButtons[ i ].Location = _buttonLocs[ i ];
						_wordButtons[ i ].ZIndex = _background.ZIndex + 1;
						_wordButtons[ i ].Index = i;
						// Removing before adding keeps exactly one handler per button across
						// repeated questions.
						_wordButtons[ i ].Pressed -= ButtonOnPressed;
						_wordButtons[ i ].Pressed += ButtonOnPressed;
						_wordButtons[ i ].Enable();
					}
					_background.Location = _zeroZero;
					_background.Visible = true;
					break;

				case 4:
					DisableUserInput(true);
					// The intro instruction plays only on the first question of a first-ever run.
					if(_numQuestionsAnswered == 0 && IsFirstTimeEver)
						StateManager.WaitFor( AudioManager.PlayInstruction( _instructions[ FinishActivity ] ) );
					break;

				case 5:
					StateManager.WaitFor( AudioManager.PlayInstruction( _instructions[ 23 ] ) );
					break;

				// Reads each word in shuffled order and highlights its button while it plays.
				case 6:
					_wordButtons[ 0 ].Highlight();
					StateManager.WaitFor( AudioManager.Play( _wordButtons[ 0 ].IAudio ) );
					break;

				case 7:
					_wordButtons[ 0 ].Unhighlight();		
					_wordButtons[ 1 ].Highlight();
					StateManager.WaitFor( AudioManager.Play( _wordButtons[ 1 ].IAudio ) );
					break;

				case 8:
					_wordButtons[ 1 ].Unhighlight();
					_wordButtons[ 2 ].Highlight();
					StateManager.WaitFor( AudioManager.Play( _wordButtons[ 2 ].IAudio ) );
					break;

				case 9:
					_wordButtons[ 2 ].Unhighlight();
					StateManager.WaitFor( _cloze.Play() );
					break;

				case 10:
					// Not waited on, so the next step runs while the prompt is still playing.
					AudioManager.PlayInstruction(_instructions[24]);
					break;

				case 11:
					if ( _numQuestionsAnswered == 0 && IsFirstTimeEver)
						StateManager.WaitFor( AudioManager.PlayInstruction( _instructions[ Incorrect + 4 ])); 
					_playVideoAgain.Visible = true;
					_playVideoAgain.ZIndex = _cloze.ZIndex + 1;
					_playVideoAgain.Location = _cloze.ScreenRect.Center;
					_playVideoAgain.CenterRegPoint(false,true, false);
					_playVideoAgain.Pressed += ReplayBtnPressed;
					_playVideoAgain.Enable();
					// The replay button is centred on the video and also triggers ReplayCloze.
					break;

				case 12:
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region Incorrect_State

		/// <summary>
		/// First wrong answer: marks the question incorrect for mastery and progress, plays the
		/// error sound, clears the highlights and plays hints before reopening input. Steps 2 and 4
		/// are empty cases so the interaction advances instead of repeating.
		/// </summary>
		[State( Incorrect )]
		public void Incorrect_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					_answeredIncorrectly = true;
					_progressDots.SetStatus( ProgressDotStatus.Incorrect, _numQuestionsAnswered );
					break;

				case 1:
					DisableUserInput( true );
					StateManager.WaitFor( AudioManager.Play(_incorrectsfx) );
					break;
	
				case 3:
					foreach( var wordButton in _wordButtons)
						wordButton.Unhighlight();
					break;

				case 5:
					StateManager.WaitFor( AudioManager.PlayInstruction( _instructions[ Incorrect + 3 ] ) );
					break;

				case 6:
					// The VG2_9 hint, which highlights the cloze while it plays, is heard only on
					// the first wrong answer of the run.
					if (!_firstWrongAnswer)
						StateManager.WaitFor( AudioManager.PlayInstruction( _instructions[ Incorrect + 5 ] ) );
					break;

				case 7:
					if( !_firstWrongAnswer)
						_firstWrongAnswer = true;
					EnableUserInput( 15000 );
					break;

				case 2:
				case 4:
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region SecondIncorrect_State

		/// <summary>
		/// A later wrong answer on the same question plays VG2_10, during which the play buttons
		/// are highlighted. Step 0 is an empty case so the state advances.
		/// </summary>
		[State( SecondIncorrect )]
		public void SecondIncorrect_State()
		{
			switch ( StateManager.Interaction )
			{
				case 1:
					DisableUserInput( true );
					StateManager.WaitFor( AudioManager.Play(_incorrectsfx) );
					break;

				case 2:
					StateManager.WaitFor( AudioManager.PlayInstruction( _instructions[ SelectCharacter ] ) );
					break;

				case 3:
					EnableUserInput( 15000 );
					break;

				case 0:
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region Correct_State

		/// <summary>
		/// Right answer: records mastery, marks progress, plays praise, the word and the answer
		/// video, adds earned seconds, then moves to the next question or, after the last one, to
		/// the maze game.
		/// </summary>
		[State( Correct )]
		public void Correct_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					DoScoring();
					break;

				case 1:
					_playVideoAgain.Visible = false;
					DisableUserInput(true);
					// Zero attempts gives a first-try mark and one attempt a second-try mark. Two
					// or more leave the Incorrect mark set earlier.
					if ( _attempts == 0 )
						_progressDots.SetStatus( ProgressDotStatus.Correct, _numQuestionsAnswered );
					else if ( _attempts == 1 )
						_progressDots.SetStatus( ProgressDotStatus.SecondTryCorrect, _numQuestionsAnswered );
					StateManager.WaitFor( AudioManager.Play( _scoreAudio[ RandomFactory.Next( 0, _scoreAudio.Count ) ] ) );
					break;

				case 2:
					// Finds the button holding the correct word and plays its audio.
					foreach ( var wordButton in _wordButtons )
						if ( wordButton.IsCorrectAnswer )
						{
							StateManager.WaitFor(AudioManager.PlayInstruction(wordButton.IAudio));
							break;
						}
					break;
				
				case 3:
					_cloze.Dispose();
					break;

				case 4:
					_clozeAnswer = InitializeVideo(_correctWord + "_cloze_b");
					break;

				case 5:
					_clozeAnswer.Location = _videoLocation;
					_clozeAnswer.Width = VideoWidth;
					_clozeAnswer.Height = VideoHeight;
					_clozeAnswer.ZIndex = _background.ZIndex - 1;
					StateManager.WaitFor( _clozeAnswer.Play());
					break;

				case 6:
					StateManager.WaitFor( AudioManager.Play( _sentence ) );
					break;

				// Only a first-try answer earns time. Each pass adds 1 second and waits 150 ms
				// until the counter reaches a multiple of 5. For example, 20 ticks to 25 (5 s),
				// but 23 ticks only to 25 (2 s).
				case 7:
				    if (_attempts == 0 && !_tickTimer)
				    {
				        _progressDots.SetStatus(ProgressDotStatus.Correct, _numQuestionsAnswered);
				            AudioManager.PlaySfx(_timeaddsfx);
				        _tickTimer = true;
				    }
				    
				    if(_tickTimer)
					{
						_timerCounter.Number += 1;
						if ( _timerCounter.Number % 5 == 0)
							_tickTimer = false;
						else
							StateManager.WaitFor( Delay( 150, true ) );
					}
					break;

				// Loops back to step 7 while ticking continues.
				case 8:
					if ( _tickTimer )
						StateManager.GoToInteraction( 7 );
					break;
				
				// Returns to Questions while questions remain. After the last one, the steps below
				// flash the timer box and start the game.
				case 9:
					CleanupLastQuestion();
					_scoreboard.Visible = true;
					_numQuestionsAnswered++;
					
					if ( _numQuestionsAnswered < _wordSets.Count )
						StateManager.GoToState(Questions);
					break;
				
				case 10:
					_timerBox.StartFlashing();
					StateManager.WaitFor( AudioManager.PlayInstruction( _instructions[ 20 ] ) );
					break;
				
				case 11:
					_timerBox.StopFlashing();
					CleanupBeforeGoingToGame();
					StateManager.GoToState( CharacterSelectionDecision );
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region VideoQuestion_State

		/// <summary>
		/// Plays the vocabulary video for the pressed video button's word, with spaces replaced by
		/// underscores in the name. It disposes the cloze first, so ReplayCloze must reload it.
		/// </summary>
		[State( VideoQuestion )]
		public void VideoQuestion_State()
		{
			switch ( StateManager.Interaction )
			{
				case 0:
					if( !_cloze.IsDisposed)
					{
						_cloze.Pressed -= ReplayBtnPressed;
						_cloze.Dispose();
					}
					AudioManager.InterruptAudio();
					DisableUserInput( true );
					_playVideoAgain.Visible = false;
					_currentVideo = InitializeVideo( _videoButton.Word.Replace( " ", "_" ) + "_vocab" );
					break;

				case 1:
					_currentVideo.Visible = true;
					_currentVideo.Width = VideoWidth;
					_currentVideo.Height = VideoHeight;
					_currentVideo.ZIndex = _background.ZIndex - 1;
					_currentVideo.Location = _videoLocation;
					break;

				case 2:
					StateManager.WaitFor( _currentVideo.Play() );
					break;

				case 3:
					_currentVideo.Dispose();
					break;

				case 4:
					_playVideoAgain.Visible = true;
					EnableUserInput( 15000 );
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region ReplayCloze_State

		[State( ReplayCloze )]
		public void ReplayCloze_State()
		{
			switch (StateManager.Interaction)
			{		
				case 0:
					// If the cloze still exists, the state jumps straight to replay it; otherwise
					// it is reloaded and wired up first.
					if (!_cloze.IsDisposed)
					{
						StateManager.GoToInteraction(10);
						return;
					}
					break;
		
				case 1:
					_cloze = InitializeVideo(_correctWord + "_cloze");
					break;

				case 2:
					_cloze.Location = _videoLocation;
					_cloze.Width = VideoWidth;
					_cloze.Height = VideoHeight;
					_cloze.ZIndex = _background.ZIndex - 1;
					_cloze.Pressed += ReplayBtnPressed;
					_cloze.Enable();
					break;

				case 3:
					StateManager.GoToInteraction(10);
					break;

				// Interrupts any playing audio, then restarts the cloze from the beginning with
				// input blocked until it ends.
				case 10:
					AudioManager.InterruptAudio();
					_playVideoAgain.Visible = false;
					break;

				case 11:
					DisableUserInput( true );
					_cloze.Stop();
					StateManager.WaitFor( _cloze.Play() );
					break;
		
				case 12:
					_playVideoAgain.Visible = true;
					EnableUserInput( 15000 );
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion

		#region Button/Checkmark Pressed Event Handlers

		void ReplayBtnPressed( object sender, PressEventArgs pressEventArgs )
		{
			StateManager.GoToState( ReplayCloze );
		}

		private readonly Dictionary<string, bool> _masteryData;

		/// <summary>
		/// Records one mastery entry per question, keyed by base word. The listed inflected answers
		/// are folded into their base forms; any other word is used as is.
		/// </summary>
		private void DoScoring()
		{
			var word = _wordSets[ _numQuestionsAnswered ].T;
			switch (word)
			{
				case "estimates":
				case "estimated":
					word = "estimate";
					break;

				case "works":
					word = "work";
					break;

				case "smells":
					word = "smell";
					break;

				case "italicized":
					word = "italicize";
					break;

				case "published":
					word = "publish";
					break;
			}

			// True only when no wrong answer was given on this question.
			_masteryData.Add( word, !_answeredIncorrectly );
		}

		private void CleanupLastQuestion()
		{
			_clozeAnswer.Dispose();
			foreach( var wordButton in _wordButtons)
				wordButton.HideVideoButton();
		}

		/// <summary>
		/// Checks the selected word. A wrong pick dims that button; the first miss reveals the
		/// video buttons and goes to Incorrect, and later misses go to SecondIncorrect. Either way
		/// the checkmark is disabled and greyed until a word is chosen again.
		/// </summary>
		private void CheckmarkOnPressed( object sender, PressEventArgs pressEventArgs )
		{
			if( _selectedButton.IsCorrectAnswer)
				StateManager.GoToState( Correct );
			else 
			{
				_selectedButton.Dim();

				if( _attempts == 0 ) 
				{
					foreach( var wordButton in _wordButtons )
						wordButton.ShowVideoButton();
					StateManager.GoToState( Incorrect );
				}
				else
					StateManager.GoToState( SecondIncorrect );

				_attempts++;
			}
			_checkmark.StopFlashing();
			_checkmark.Disable();
			_checkmark.Gray();
		}

		private GFGVideoButton _selectedButton;
		private GFGVideoButton _videoButton;

		/// <summary>
		/// Word presses select and highlight a word, enable the flashing checkmark and speak the
		/// word. Presses on a button's video part open the vocabulary video for that word.
		/// </summary>
		private void ButtonOnPressed( object sender, GFGVideoButtonArgs eventArgs )
		{
			var button = (GFGVideoButton)sender;

			if ( eventArgs.FireEvent == FireEvent.WordButton )
			{
				_selectedButton = button;
				foreach ( var wordButton in _wordButtons )
					wordButton.Unhighlight();
				_selectedButton.Highlight();
				_checkmark.Enable();
				_checkmark.Ungray();
				_checkmark.StartFlashing();
				AudioManager.Play( _selectedButton.IAudio );
			}
			else
			{
				_videoButton = button;
				StateManager.GoToState(VideoQuestion);
			}
		}

		#endregion

		/// <summary>
		/// Disposes the quiz UI and detaches its handlers before the game. The timer counter stays
		/// because it becomes the game countdown.
		/// </summary>
		private void CleanupBeforeGoingToGame()
		{
			_background.Visible = false;
			_background.Dispose();
			foreach( var wordButton in _wordButtons)
			{
				wordButton.Pressed -= ButtonOnPressed;
				wordButton.Dispose();
			}
			_sentence.Dispose();
			_progressDots.Dispose();
			_checkmark.Pressed -= CheckmarkOnPressed;
			_checkmark.Dispose();
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Audio-driven highlighting: VG2_9 highlights the cloze, VG2_10 the play buttons and
		/// VG2_11 the correct word while each clip plays. AudioManager_AudioStopped reverses each
		/// highlight.
		/// </summary>
		public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if(e.AudioRecord.Name == "VG2_9")
                _cloze.Highlight();
            else if(e.AudioRecord.Name == "VG2_10")
            {
				foreach( var wordButton in _wordButtons )
					wordButton.HighlightPlay();
            }
			else if(e.AudioRecord.Name == "VG2_11")
			{
				foreach( var wordButton in _wordButtons ) 
				{
					if( wordButton.IsCorrectAnswer) 
						wordButton.Highlight();
				}
			}
        }

		public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if(e.AudioRecord.Name == "VG2_9")
                _cloze.Unhighlight();
            else if(e.AudioRecord.Name == "VG2_10")
            {
				foreach( var wordButton in _wordButtons )
					wordButton.UnHighlightPlay();
            }
			else if(e.AudioRecord.Name == "VG2_11")
			{
				foreach( var wordButton in _wordButtons ) 
				{
					if( wordButton.IsCorrectAnswer) 
						wordButton.Unhighlight();
				}
			}
        }

		#endregion
	}
}
