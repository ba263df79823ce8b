/*
 * Runs a four-round syllable review in a Unity scene: the learner drags a slingshot sprite, aims
 * at one of four crates showing word pictures and fires a coconut at the crate whose word contains
 * the target syllable. Each state method is called repeatedly while StateManager.Interaction steps
 * through its cases. The flow is Intro, then PullBack, then Fired once the drag is released on a
 * highlighted crate, then Correct or Incorrect once a timer runs out, then back to PullBack, and
 * LetsGo after the fourth round. _timesThruIndex picks the round's TargetData entry, _correctIndex
 * is the shuffled slot of the target icon, and _timesIncorrect sets the hint audio, the scoring
 * and the third-miss rescue. Icon lists are 0-based while scene objects are found by 1-based names
 * such as "Crate_" + (i + 1), so slot i always means Crate_(i+1).
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.Extensions;
using Imagine.Interface.Manager;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Media;
using Imagine.Interface.Framework;
using UnityEngine;
using AudioType = Imagine.Interface.Enum.AudioType;
using Color = UnityEngine.Color;

namespace Imagine.Activities.SilabasRepaso
{
    [ActivityVisibility(ReleaseLevel.R7, Interface.Enum.ReleaseVisibility.Visible)]
    [ProductFeature(Product.Spanish)]
	public class SilabasRepaso : Activity
    {
	    /// <summary>
	    /// State ids used by the [State] attributes and by every GoToState call; each names one of
	    /// the state methods below.
	    /// </summary>
	    protected const int IntroState = 1;
	    protected const int PullBackState = 2;
	    protected const int FiredState = 3;
	    protected const int CorrectState = 4;
	    protected const int InCorrectState = 5;
	    protected const int LetsGoState = 6;
        
        #region Fields
        
	    /// <summary>
	    /// The dataset for this activity; TargetData is indexed by round, 0 to 3, and must hold at
	    /// least four entries, because InitializeAudios reads indices 0 to 3.
	    /// </summary>
	    private SilabasRepasoDatasetData _data;
	    
        private IScene _scene;
	    /// <summary>
	    /// The draggable slingshot handle, created at (400,500); RectOnPressMoved and
	    /// RectOnPressEnded keep it on that row and snap it back there.
	    /// </summary>
	    private IRectangleSprite _rect;
	    /// <summary>
	    /// One touch sprite per crate, in the same order as _iconLocations and _icons, so index i
	    /// matches Crate_(i+1).
	    /// </summary>
	    private List<IRectangleSprite> _iconRecs;

        private IGraphic _splashGraphic;
        private IGraphic _screen;
        /// <summary>
        /// The four icon graphics for the current round after shuffling; their order decides which
        /// texture each crate shows.
        /// </summary>
        private List<IGraphic> _icons = new List<IGraphic>();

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
	    
	    /// <summary>
	    /// Indexed by round, so _syllableAudios[_timesThruIndex] is the current round's syllable.
	    /// </summary>
	    private List<IAudio> _syllableAudios;
	    /// <summary>
	    /// Keyed by the bare word, without the "icon_" prefix; holds target and distractor words
	    /// for all four rounds, with no duplicates.
	    /// </summary>
	    private Dictionary<string, IAudio> _wordAudios;
	    
	    private IAudio _correctAudio;
	    private IAudio _monkeyOne;
	    private IAudio _monkeyTwo;
	    
	    private IAudio _boxHitNoFall;
	    private IAudio _coconutGroundImpact;
	    private IAudio _stretchMain;
	    private IAudio _shootCoconut;
	    private IAudio _boxHitFall1;
	    private IAudio _boxHitFall2;
	    private IAudio _jungleAmbience;
	    private IAudio _cratesFall;
	    
	    private IActivityTimer _myTimer;

	    private IText _screenText;
	    
        private GameObject _myCenterGameObject;
        private GameObject _coconutObject;
	    
	    /// <summary>
	    /// Screen positions of the four icon touch rectangles, left to right, matching crates 1 to
	    /// 4.
	    /// </summary>
	    private readonly List<QuaviTix.Point> _iconLocations = new List<QuaviTix.Point>()
        {
	        new QuaviTix.Point(95, 95), 
	        new QuaviTix.Point(260, 95),
	        new QuaviTix.Point(420, 95),
	        new QuaviTix.Point(580, 95)
        };
        
        private CoconutCollision _coconut;
        private MoveCenterPiece center;
        private MainGameController _mainGameController;
        private GameObject monkeyTransition;

        /// <summary>
        /// The slot, 0 to 3, that the target word's icon landed in after the shuffle; it is
        /// compared with the controller's CorrectCrateIndex minus one.
        /// </summary>
        private int _correctIndex;
        /// <summary>
        /// Misses in the current round: 1 and 2 give stronger hints, 3 starts the rescue, and
        /// Correct_State turns the count into a score; it is reset in Correct_State case 8.
        /// </summary>
        private int _timesIncorrect;
	    /// <summary>
	    /// Current round, 0 to 3; it only grows, in Correct_State case 8.
	    /// </summary>
	    private int _timesThruIndex;
	    	    
	    /// <summary>
	    /// Set when the return timer is started in Fired_State, so the polling case creates only
	    /// one timer per shot; cleared in the timer callback.
	    /// </summary>
	    private bool _isFired;
	    
	    private bool _playAudio;
	    /// <summary>
	    /// Turns on for good once the next round's SyllableLocation is "Last"; it switches the hint
	    /// audio and the highlight range.
	    /// </summary>
	    private bool _isLastSyllable;
	    /// <summary>
	    /// Makes the monkey transition in Correct_State cases 7 to 10 play only once, on the first
	    /// switch into last-syllable rounds.
	    /// </summary>
	    private bool _isMonkeyPlayed;
	    private bool _hasSecondInstructionAudioPlayed;
        private bool _slingshotIsHighlighted;
	    
	    /// <summary>
	    /// Skill name mapped to a two-element score, handed to SetPercentageScoresData in
	    /// LetsGo_State.
	    /// </summary>
	    private Dictionary<string, short[]> _scoring;
	    
        #endregion

	    /// <summary>
	    /// Protected read-only views of the handle sprite, the icon sprites and the correct slot.
	    /// </summary>
	    protected IRectangleSprite test_rect
	    {
		    get { return _rect; }
	    }

	    protected List<IRectangleSprite> test_iconRecs
	    {
		    get { return _iconRecs; }
	    }

	    protected int test_correctIndex
	    {
		    get { return _correctIndex; }
	    }

	    /// <summary>
	    /// Loads the dataset, then sets the 2D camera to depth-only and turns off its audio
	    /// listener.
	    /// </summary>
	    public SilabasRepaso(ActivityDependencies dependencies, ICameras cameras) : base(dependencies)
	    {
		    _data =
			    new SilabasRepasoDataProvider(DynamicDataProvider).GetDatasetData(DataSet);

		    cameras.Camera2D.SwitchToDepthOnly();
		    cameras.Camera2D.DisableAudioListener();
		    
		    _scoring = new Dictionary<string, short[]>();
	    }

        #region States and Interactions
	    
        /// <summary>
        /// Setup sequence. Case 0 creates the sprites and the first round's icons, case 1 starts
        /// the ambience and loads the 3D scene, and case 2, once the scene exists, loads the audio,
        /// puts the icon textures on the crates and finds the scene objects by name. Cases 3 and 4
        /// enable the drag handle and hook up its handlers, and case 5 starts the first round.
        /// </summary>
        [State(IntroState)]
        public void Intro_State1()
        {
	        switch (StateManager.Interaction)
	        {
		        case 0:
			        _rect = InitializeRectangleSprite(new QuaviTix.Rect(400, 500, 120, 130));
			       
			        _iconRecs = new List<IRectangleSprite>();
			        
			        foreach(Point p in _iconLocations)
			        {
				        _iconRecs.Add(InitializeRectangleSprite(new QuaviTix.Rect(p.X, p.Y, 120, 120)));
			        }
			        
			        _splashGraphic = InitializeGraphic("splash");
			        // Must run before AdjustTextures in case 2, because AdjustTextures reads
			        // _icons.
			        InitializeIcons();
			        _screen = InitializeGraphic("screen");
			        
			        _jungleAmbience = InitializeAudio("JungleAmbience", AudioType.OneShot);

			        NavBar.PauseButtonPressed += NavBarOnPauseButtonPressed;
			        PauseScreen.ContinuePressed += PauseScreenOnContinuePressed;
			        
			        break;
		        case 1:
			        // Loops the jungle ambience at half volume.
			        AudioManager.PlaySfx(_jungleAmbience, 0.5f, true);

			        _splashGraphic.Location = Point.Origin;
			        _scene = InitializeScene("SilabasRepaso");
			        break;
		        case 2:
		        {
			        InitializeAudios();
			        AdjustTextures();
			        
			        foreach (var rectangleSprite in _iconRecs)
			        {
				        rectangleSprite.PressBegan += RectangleSpriteOnPressBegan;
				        rectangleSprite.PressEnded += RectangleSpriteOnPressEnded;
				        rectangleSprite.Enable();
			        }
			        
			        // These lookups need the scene loaded in case 1, and most handlers and states
			        // below use these references without null checks.
			        _myCenterGameObject = GameObject.Find("CenterPiece");
			        _coconutObject = GameObject.Find("Coconut_Projectile");
			        _coconut = (CoconutCollision)GameObject.Find("Coconut_Projectile").GetComponent(typeof(CoconutCollision));
			        center = (MoveCenterPiece) _myCenterGameObject.GetComponent(typeof(MoveCenterPiece));
			        _mainGameController = (MainGameController) GameObject.Find("MainGameController").GetComponent(typeof(MainGameController));
			        monkeyTransition = GameObject.Find("TransitionMonkey");

			        AudioManager.Play(_instruct1);
			        StateManager.WaitFor(Delay(2500));
			        break;
		        }
		        case 3:
		        {
			        _splashGraphic.Dispose();
			        
			        _rect.Enable();
			        _rect.Dragging.IsEnabled = true;
			        // Registration point at the top centre of the 120-wide handle, so its Location
			        // is its top-centre point.
			        _rect.RegPoint = new QuaviTix.Point(_rect.Width / 2, 0);

			        StateManager.WaitFor(Delay(1000));
			        break;
		        }
		        case 4:
					StateManager.WaitFor(AudioManager.Play(_instruct2));
					_rect.PressMoved += RectOnPressMoved;
					_rect.PressBegan += RectOnPressBegan;
					_rect.PressEnded += RectOnPressEnded;
					_screen.Pressed += ScreenOnPressed;
					_screen.Enable();
					break;
		        case 5:
			        StateManager.GoToState(PullBackState);
			        break;
		        default:
			        StateManager.RepeatInteraction();
			        break;
	        }
        }
	    
	    /// <summary>
	    /// Watches the shot. Case 0 locks input and stops the crate flash. Case 1 polls until the
	    /// coconut's collision flag is set, then plays a hit; on the target crate it also drops
	    /// that crate, plays its particles and blasts the small pieces. Case 1 also starts a single
	    /// return timer, 4000 ms for the target and 2500 ms for a miss, which leads to Correct or
	    /// Incorrect. Case 2 polls for ground impacts on a miss.
	    /// </summary>
	    [State(FiredState)]
	    public void Fired_State()
	    {
		    switch (StateManager.Interaction)
		    {
			    case 0:
				    DisableUserInput(true);
				    // Cleared before polling so a collision left over from the last shot is not
				    // counted.
				    _coconut.CoconutCollided = false;	

				    FlashCorrectOne(false);
				    if (_correctIndex == _mainGameController.CorrectCrateIndex - 1)
				    {
					    // On a hit the word screen slides off early, since Correct_State slides it
					    // back with the full word.
					    _screen.MoveTo(new Point(300,-150), 500);
				    }
				    break;
			    case 1:
				    if (_coconut.CoconutCollided)
				    {
					    if (_correctIndex != _mainGameController.CorrectCrateIndex - 1)
					    {
						    AudioManager.Play(_boxHitNoFall);
					    }
					    else
					    {
						    // Turns gravity on for the target crate so it falls, then finds the
						    // crate again by name for its particles.
						    GameObject.Find("Crate_" + (_correctIndex + 1)).GetComponent<Rigidbody>().useGravity = true;
						    AudioManager.Play(new AudioSequence(_boxHitFall1, _cratesFall));
						    GameObject crate = GameObject.Find("Crate_" + (_correctIndex + 1));
						    var crateParticles =
							    crate.GetComponentInChildren<ParticleSystem>();

						    if (crateParticles != null)
						    {
							    crateParticles.Play(true);
						    }

						    _mainGameController.SetCrates(false);
						    
						    // Pushes each small crate piece, CrateSmall2_1 to CrateSmall2_4, with
						    // an explosion centred half a unit behind it on z.
						    for (int i = 1; i < 5; i++)
						    {
							    GameObject crateSmall2 = GameObject.Find("CrateSmall2_" + i);
							    Vector3 crateExplodePosition = new Vector3(
								    crateSmall2.transform.position.x,
								    crateSmall2.transform.position.y,
								    crateSmall2.transform.position.z - 0.5f);

							    crateSmall2.GetComponent<Rigidbody>().AddExplosionForce(600,
								    crateExplodePosition, 1, 1);
						    }
					    }
				    }
				    else
				    {
					    StateManager.RepeatInteraction();
				    }

				    // Runs on every pass of case 1, even while waiting for the collision; _isFired
				    // keeps it to one timer per shot.
				    if (center.IsShot && !_isFired)
				    {
					    int time = 4000;
					    if (_correctIndex != _mainGameController.CorrectCrateIndex - 1)
					    {
						    // On a miss the target crate's pieces are made kinematic so the stray
						    // coconut cannot move them.
						    ToggleCorrectMovable(true);
						    time = 2500;
					    }
					    
					    _isFired = true;
					    _myTimer = InitializeActivityTimer(time, MyTimerOnActivityTimerEventHandler);
					    _myTimer.Start();
				    }
				    break;
			    case 2:
				    if (_coconut.HitGround && _correctIndex != _mainGameController.CorrectCrateIndex - 1)
				    {
					    // Plays once per landing because HitGround is cleared right away; the loop
					    // goes on until the timer callback changes state.
					    AudioManager.PlaySfx(_coconutGroundImpact, 0.5f);
					    _coconut.HitGround = false;
				    }
				    
				    StateManager.RepeatInteraction();
				    break;
			    default:
				    StateManager.RepeatInteraction();
				    break;
		    }
	    }
	    
	    /// <summary>
	    /// Closes a round: it undoes the rescue look if needed, shows the full word and plays the
	    /// syllable with its letters highlighted, then plays the word. It records the score, fades
	    /// the crates and moves on to the next round, or to LetsGo after round index 3. The first
	    /// time the next round is a last-syllable round, it plays the monkey transition between
	    /// rounds.
	    /// </summary>
	    [State(CorrectState)]
	    public void Correct_State()
	    {
		    switch (StateManager.Interaction)
		    {
			    case 0:
				    DisableUserInput(true);
				    if(_timesIncorrect > 1)
					    FlashCorrectOne(false);

				    // After three misses the slingshot and the other crates were grayed and their
				    // sprites disabled in Incorrect_State, so this puts them back.
				    if (_timesIncorrect > 2)
				    {
					    GrayOutSlingshot(false);
					    _rect.Enable();

					    for (int i = 0; i < 4; i++)
						    _iconRecs[i].Enable();
				    }
				    break;
			    case 1:
				    _screenText.SetText(_data.TargetData[_timesThruIndex].TargetWord);
				    _screenText.FontSize = 50;
				    StateManager.WaitFor(_screen.MoveTo(new Point(300, 0), 500));
				    break;
			    case 2:
				    _mainGameController.SetCrates(true);
				    StateManager.WaitFor(AudioManager.Play(_syllableAudios[_timesThruIndex]));

				    // Highlights the syllable in the word: characters 0 to 1 for first-syllable
				    // rounds and 2 to 3 for last-syllable rounds. For "carro" the last three are
				    // used, start 5 - 3 = 2, length 3.
				    if (_isLastSyllable)
				    {
					    if (_screenText.GetText() == "carro")
					    {
						    _screenText.HighlightSubstring(_screenText.GetText().Length - 3,
							    3);
					    }
					    else
					    {
						    _screenText.HighlightSubstring(2, 2);
					    }
				    }
				    else
					    _screenText.HighlightSubstring(0, 2);

				    break;
			    case 3:
				    StateManager.WaitFor(Delay(250));
				    _screenText.UnHighlightAllText();
				    break;
			    case 4:
				    _screenText.HighlightAllText();
				    StateManager.WaitFor(AudioManager.Play(_wordAudios[_data.TargetData[_timesThruIndex].TargetWord]));
				    break;
			    case 5:
				    _screenText.UnHighlightAllText();
				    StateManager.WaitFor(_screen.MoveTo(new Point(300, -150), 500));

				    // Score by misses: 0 gives {3, 3}, 1 gives {2, 3}, and 2 or more (including
				    // the rescue) gives {0, 3}. Dictionary.Add throws if two rounds share a
				    // SkillName.
				    if (_timesIncorrect == 0)
				    {
					    _scoring.Add(_data.TargetData[_timesThruIndex].SkillName, new short[] {3, 3});
				    }
				    else if (_timesIncorrect == 1)
				    {
					    _scoring.Add(_data.TargetData[_timesThruIndex].SkillName, new short[] {2, 3});
				    }
				    else
				    {
					    _scoring.Add(_data.TargetData[_timesThruIndex].SkillName, new short[] {0, 3});
				    }

				    break;
			    case 6:
				    StateManager.WaitFor(Delay(1000));
				    _mainGameController.FadeCratesOut(1);
				    break;
			    case 7:
				    // Round index 3 is the fourth and last round.
				    if(_timesThruIndex == 3)
				    {
					    StateManager.GoToState(LetsGoState);
				    }
				    else
				    {
					    // Looks one round ahead, so the switch to last-syllable mode happens
					    // before the next round's icons and hints are set up.
					    if (_data.TargetData [_timesThruIndex + 1].SyllableLocation == "Last" && !_isLastSyllable)
					    {
						    _isLastSyllable = true;
					    }
    
					    if (_isLastSyllable && !_isMonkeyPlayed)
					    {
						    // Waits 3000 ms while the monkey animation and first sound play,
						    // instead of the usual 1000 ms.
						    StateManager.WaitFor(Delay(3000));
						    monkeyTransition.GetComponent<Animation>().Play();
						    AudioManager.Play(_monkeyOne);
					    }
					    else
					    {
						    StateManager.WaitFor(Delay(1000));
					    }
				    }
				    break;
			    case 8:
				    // Clears the old round's icons and text and resets the miss count before
				    // advancing the round index. InitializeIcons must come after the increment so
				    // it loads the next round's words.
				    ResetCrates();
				    foreach (IGraphic icon in _icons)
					    icon.Dispose();
				    
				    _icons.Clear();
				    _timesIncorrect = 0;
				    _screenText.Dispose();

				    _timesThruIndex++;
				    InitializeIcons();

				    if (_isLastSyllable && !_isMonkeyPlayed)
				    {
					    StateManager.WaitFor(AudioManager.Play(_instruct13));
					    
					    Animation monkeyAni = monkeyTransition.GetComponent<Animation>();
					    // Freezes the monkey animation at speed 0 while instruct13 plays; case 9
					    // sets it back to 1.
					    monkeyAni["Take 001"].speed = 0;
					    break;
				    }
				    
				    break;
			    case 9:
				    // Puts the new round's shuffled icon textures on the crates before they fade
				    // back in.
				    AdjustTextures();
				    _mainGameController.FadeCratesIn(1);

				    if (_isLastSyllable && !_isMonkeyPlayed)
				    {
					    Animation monkeyAni = monkeyTransition.GetComponent<Animation>();
					    monkeyAni["Take 001"].speed = 1;
					    
					    // Lets the resumed monkey animation finish, 5800 ms, before case 10 hides
					    // the monkey and marks it as played.
					    StateManager.WaitFor(Delay(5800));
					    AudioManager.Play(_monkeyTwo);		
				    }
				    else
				    {
					    StateManager.WaitFor(Delay(1000));
				    }

				    break;
			    case 10:
				    if (_isLastSyllable && !_isMonkeyPlayed)
				    {
					    monkeyTransition.SetActive(false);
					    _isMonkeyPlayed = true;
				    }
				    
				    StateManager.GoToState(PullBackState);
				    break;
			    default:
				    StateManager.RepeatInteraction();
				    break;
		    }
	    }
	    
	    /// <summary>
	    /// Handles a miss. Case 0 stops the crate flash and counts the miss. On the third miss,
	    /// case 1 starts the rescue: the target crate flashes, the slingshot and the other crates
	    /// go gray, the handle and the other icon sprites are disabled, and the word plus instruct6
	    /// plays. Only a press on the target icon can then end the round, through
	    /// RectangleSpriteOnPressEnded. Misses one and two go back to PullBack for a hinted retry.
	    /// </summary>
	    [State(InCorrectState)]
	    public void Incorrect_State()
	    {
		    switch (StateManager.Interaction)
		    {
			    case 0:
				    DisableUserInput(true);
				     if(_timesIncorrect > 1)
					    FlashCorrectOne(false);
				    
				    _timesIncorrect++;
				    break;
			    case 1:
				    if (_timesIncorrect == 3)
				    {
					    FlashCorrectOne(true);
					    GrayOutSlingshot(true);
					    EnableUserInput(15000);

					    _rect.Disable();
					    for (int i = 0; i < 4; i++)
					    {
						    if(i != _correctIndex)
							    _iconRecs[i].Disable();
					    }
					    
					    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(
						    _wordAudios[_data.TargetData[_timesThruIndex].TargetWord],
						    _instruct6)));
				    }
				    else
					    StateManager.GoToState(PullBackState);
				    break;
			    default:
				    StateManager.RepeatInteraction();
				    break;
		    }
	    }
	    
	    /// <summary>
	    /// Sets up each shot. On a round's first attempt (_timesIncorrect == 0) it creates the
	    /// syllable text, slides the screen in and plays the syllable highlighted; retries skip
	    /// those cases and reuse the text. Case 4 plays a hint chosen by miss count and syllable
	    /// position, case 5 pulls the slingshot back, and case 6 polls until the shot.
	    /// </summary>
	    [State(PullBackState)]
	    public void PullBack_State()
	    {
		    switch (StateManager.Interaction)
		    {
			    case 0:
				    ToggleCorrectMovable(true);
				    // Gravity is turned off for the target crate, which Fired_State turned on
				    // after a hit, and its body is made non-kinematic after ToggleCorrectMovable.
				    GameObject.Find("Crate_" + (_correctIndex + 1)).GetComponent<Rigidbody>().useGravity = false;
				    GameObject.Find("Crate_" + (_correctIndex + 1)).GetComponent<Rigidbody>().isKinematic =
					    false;

				    DisableUserInput(true);

				    if (_isLastSyllable && !_hasSecondInstructionAudioPlayed)
				    {
					    _hasSecondInstructionAudioPlayed = true;
					    // Plays instruct7 once, before the first shot of the first last-syllable
					    // round.
					    StateManager.WaitFor(AudioManager.Play(_instruct7));
				    }

				    if (_timesIncorrect == 0)
				    {
					    // Locks the three distractor crates once per round, so shots that hit them
					    // do not move them.
					    ToggleDistractorsMovable(true);
					    _screenText = InitializeText(_data.TargetData[_timesThruIndex].TargetSyllable, 60, _screen);
				    }
				    break;
                case 1:
	                if (_timesIncorrect == 0)
	                {
		                _screen.Location = new QuaviTix.Point(300, -150);
		                // SetLocationOfText must run before Center(), which works from the
		                // location set here.
		                _screenText.Location = SetLocationOfText(_screenText);
		                _screenText.Center();
		                _screenText.SetHighlightColor(255, 165, 0);

		                // The text's scene object is found by the name "Sprite_" plus its text, so
		                // its TextMesh can be centred.
		                var tm = GameObject.Find("Sprite_" + _data.TargetData[_timesThruIndex].TargetSyllable);
		                tm.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
		                
						StateManager.WaitFor(_screen.MoveTo(new Point(300, 0), 500));
	                }
	                break;
		        case 2:
			        if (_timesIncorrect == 0)
			        {
				        StateManager.WaitFor(AudioManager.Play(_syllableAudios[_timesThruIndex]));
				        _screenText.HighlightAllText();
			        }
			        break;
		        case 3:
			        if(_timesIncorrect == 0)
				        _screenText.UnHighlightAllText();
			        break;
		        case 4:
		        {
			        if (_timesIncorrect == 1)
			        {
				        if (_isLastSyllable)
				        {
					        StateManager.WaitFor(AudioManager.PlayInstruction(
						        new AudioSequence(_instruct11, _instruct9, _syllableAudios[_timesThruIndex])));
					        // SetLastInstruction stores a shorter sequence without the instruct11
					        // lead-in.
					        AudioManager.SetLastInstruction(new AudioSequence(_instruct9, _syllableAudios[_timesThruIndex]));
				        }
				        else
				        {
					        StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct11,
						        _instruct3, _syllableAudios[_timesThruIndex])));
					        AudioManager.SetLastInstruction(new AudioSequence(_instruct3, _syllableAudios[_timesThruIndex]));
				        }
			        }
			        else if (_timesIncorrect == 2)
			        {
				        if (_isLastSyllable)
				        {
					        StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct4,
						        _wordAudios[_data.TargetData[_timesThruIndex].TargetWord], _instruct10, _syllableAudios[_timesThruIndex])));
				        }
				        else
				        {
					        StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct4,
						        _wordAudios[_data.TargetData[_timesThruIndex].TargetWord], _instruct5, _syllableAudios[_timesThruIndex])));
				        }
			        }
				    else
				    {
					    if (_isLastSyllable)
					    {
						    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct8, _syllableAudios[_timesThruIndex])));
					    }
					    else
					    {
						    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct3, _syllableAudios[_timesThruIndex])));
					    }
					    
				    }

				    break;
		        }
			   case 5:
			   
				    if (_timesIncorrect == 2)
				    {
					    // On the second miss the target crate also starts flashing; Fired_State
					    // case 0 stops it.
					    FlashCorrectOne(true);
				    }

				    center.Pullback = true;
				    AudioManager.Play(_stretchMain);
				    
				    if(_timesIncorrect == 0)
					    HighlightSlingshot(true);
				    
				    break;
			   case 6:
				   // Input stays off until the slingshot is fully pulled back. It is then enabled
				   // once with a 15000 ms timeout, and this pass repeats.
				   if (center.IsPulledBack)
				   {
					   if (!UserInput.IsEnabled)
					   {
						   EnableUserInput(15000);
						   StateManager.RepeatInteraction();
						   break;
					   }
					   
					   // The handle away from x of about 400 means it is being aimed. The
					   // controller's CanPlayWordAudio flag lets the highlighted crate's word play
					   // once, and the flag is cleared again whenever the handle is back at
					   // centre.
					   if (_rect.Location.IsXBetween(399, 401) == false)
					   {
						   if (_mainGameController.CanPlayWordAudio)
						   {
							   // Removes the first six characters of the highlighted crate's name
							   // and parses the rest as a 1-based crate number; a name like
							   // "Crate_3" would give icon index 2. Remove(0, 5) then strips
							   // "icon_" from the MediaName to get the word key.
							   int boxIndex = Convert.ToInt32(_mainGameController.NameOfHighlighted.Remove(0, 6));
							   AudioManager.Play(_wordAudios[_icons[boxIndex - 1].MediaName.Remove(0,5)]);
							   _mainGameController.CanPlayWordAudio = false;
						   }
					   }
					   else
						   _mainGameController.CanPlayWordAudio = false;
				   }
				   StateManager.RepeatInteraction();
				   break;
			   default:
				   StateManager.RepeatInteraction();
				   break;
		    }
	    }

	    /// <summary>
	    /// End of the activity: locks the crates, disables every touch sprite, plays the closing
	    /// instruction and submits _scoring, then enables the flashing LetsGo button with a 15000
	    /// ms input timeout.
	    /// </summary>
	    [State(LetsGoState)]
	    public void LetsGo_State()
	    {
		    switch (StateManager.Interaction)
		    {
		        case 0:
			        _mainGameController.SetCrates(true);
			        _rect.Disable();
			        foreach (var rect in _iconRecs)
				        rect.Disable();

			        AudioManager.PlayInstruction(_instruct12);
			        SetPercentageScoresData(_scoring);
			        break;
		        case 1:
			        NavBar.EnableButton(NavBarButton.LetsGo);
			        NavBar.StartFlashing(NavBarButton.LetsGo);
			        NavBar.LegacyShow(false);
			        EnableUserInput(15000);
			        break;
		        default:
			        StateManager.RepeatInteraction();
			        break;
	        }
	    }
	    
	    #endregion

        /// <summary>
        /// Removes the pause handlers added in Intro_State1 and disposes the sprites, graphics and
        /// text. It then destroys the texture that AdjustTextures put on each crate's second
        /// material, for Crate_1 to Crate_4, before the base handler runs.
        /// </summary>
        public override void OnLetsGoButton()
		{
			NavBar.PauseButtonPressed -= NavBarOnPauseButtonPressed;
			PauseScreen.ContinuePressed -= PauseScreenOnContinuePressed;
			
			foreach (IGraphic icon in _icons)
				icon.Dispose();
			
			_rect.Dispose();
			
			foreach (IRectangleSprite recBox in _iconRecs)
				recBox.Dispose();
			
			_screen.Dispose();
			_screenText.Dispose();

			for (int i = 1; i < 5; i++)
			{
				GameObject crate = GameObject.Find("Crate_" + i);
				UnityEngine.Object.Destroy(crate.GetComponent<Renderer>().materials[1].mainTexture);
			}

			base.OnLetsGoButton();
		}

	    /// <summary>
	    /// Any audio stopping clears the text highlight set by ScreenOnPressed or the state cases.
	    /// When the retry prompt instruct3 or instruct8 ends after a miss, the slingshot blinking
	    /// stops.
	    /// </summary>
	    public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
	    {
		    if (_screenText is IHighlightable)
		    {
			    if(_screenText.IsHighlighted)
				    _screenText.UnHighlightAllText();
		    }

		    if (e.Audio == _instruct3 || e.Audio == _instruct8)
		    {
			    if (_slingshotIsHighlighted && _timesIncorrect > 0)
			    {
				    HighlightSlingshot(false);
			    }
		    }
		    base.AudioManager_AudioStopped(sender, e);
	    }

	    /// <summary>
	    /// On an input timeout with the slingshot pulled back, the slingshot starts blinking if it
	    /// is not blinking already.
	    /// </summary>
	    public override void TimedOut(int timedOutTimes)
	    {
		    if (!_slingshotIsHighlighted && center.IsPulledBack)
		    {
			    HighlightSlingshot(true);
		    }
		    
		    base.TimedOut(timedOutTimes);
	    }

	    private void NavBarOnPauseButtonPressed(object sender, EventArgs eventArgs)
	    {
		    // A time scale of 0 freezes Unity physics and time-based animation while paused; the
		    // Continue handler sets it back to 1.
		    Time.timeScale = 0;
	    }

	    private void PauseScreenOnContinuePressed(object sender, PauseScreenClickedEventArgs pauseScreenClickedEventArgs)
	    {
		    Time.timeScale = 1;
	    }
	    
	    /// <summary>
	    /// Tapping the word screen replays the current syllable with the text highlighted;
	    /// AudioManager_AudioStopped removes the highlight.
	    /// </summary>
	    private void ScreenOnPressed(object sender, PressEventArgs pressEventArgs)
	    {
		    AudioManager.Play(_syllableAudios[_timesThruIndex]);
		    _screenText.HighlightAllText();
	    }
	    
	    /// <summary>
	    /// Runs once per shot when the Fired_State timer ends: puts the slingshot centre piece and
	    /// the coconut back at their start positions, stops and freezes the coconut, frees the
	    /// timer, then goes to Correct if the crate hit was the target and to Incorrect otherwise.
	    /// </summary>
	    private void MyTimerOnActivityTimerEventHandler(object sender, ActivityTimerEventArgs activityTimerEventArgs)
	    {	
		    center.IsShot = false;
		    center.transform.position = new Vector3(0f, 0.8768f, -0.14f);
					    
		    _coconutObject.transform.position = new Vector3(0f, 0.87686f, 0.3f);
		    _coconutObject.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
		    _coconutObject.GetComponent<Rigidbody>().isKinematic = true;
		    
		    _isFired = false;
		    _myTimer.Dispose();

		    if (_correctIndex == _mainGameController.CorrectCrateIndex - 1)
		    {
			    StateManager.GoToState(CorrectState);
			    return;
		    }

		    StateManager.GoToState(InCorrectState);
	    }

	    /// <summary>
	    /// Removes the crate highlight for the released icon. During the rescue (_timesIncorrect ==
	    /// 3), when only the target icon's sprite is enabled, releasing it plays the correct sound
	    /// and finishes the round.
	    /// </summary>
	    private void RectangleSpriteOnPressEnded(object sender, PressEventArgs pressEventArgs)
	    {
		    IRectangleSprite curIcon = sender as IRectangleSprite;

		    if (curIcon == null)
			    return;

		    for (int i = 0; i < _iconRecs.Count; i++)
		    {
			    if (curIcon == _iconRecs[i])
			    {
				    GameObject crate = GameObject.Find("Crate_" + (i + 1));

				    if (crate != null)
				    {
					    HighlightIconBox hib = (HighlightIconBox) crate.GetComponent(typeof(HighlightIconBox));
					    hib.Highlight(false);
				    }

				    if (_timesIncorrect == 3)
				    {
					    AudioManager.Play(_correctAudio);
					    StateManager.GoToState(CorrectState);
				    }
			    }
		    }
	    }

	    /// <summary>
	    /// Pressing an icon highlights its crate and plays its word. The key is the crate's
	    /// IconName, which AdjustTextures set to the icon's MediaName, with "icon_" removed.
	    /// </summary>
	    private void RectangleSpriteOnPressBegan(object sender, PressEventArgs pressEventArgs)
	    {
		    IRectangleSprite curIcon = sender as IRectangleSprite;

		    if (curIcon == null)
			    return;

		    for (int i = 0; i < _iconRecs.Count; i++)
		    {
			    if (curIcon == _iconRecs[i])
			    {
				    GameObject crate = GameObject.Find("Crate_" + (i + 1));

				    if (crate != null)
				    {
					    HighlightIconBox hib = (HighlightIconBox) crate.GetComponent(typeof(HighlightIconBox));
					    hib.Highlight(true);

					    string curIconName = hib.IconName.Remove(0, 5);
						AudioManager.Play(_wordAudios[curIconName]);
				    }
			    }
		    }
	    }

	    /// <summary>
	    /// Releasing the handle fires only if the controller reports a crate highlighted. Firing
	    /// makes the centre piece non-kinematic, sets the spring to 200 so it launches, resets the
	    /// handle to (400,500) and enters Fired_State; otherwise only the aim line is hidden.
	    /// </summary>
	    private void RectOnPressEnded(object sender, PressEventArgs pressEventArgs)
	    {
		    center.IsPressed = false;
		    
		    if (_mainGameController.BoxIsHighlighted)
		    {
			    AudioManager.PlaySfx(_shootCoconut, 0.5f);
			    _myCenterGameObject.GetComponent<Rigidbody>().isKinematic = false;
			    _myCenterGameObject.GetComponent<SpringJoint>().spring = 200f;
			    center.IsPressedUp = true;
			    _rect.Location = new Point(400,500);
			    StateManager.GoToState(FiredState);
		    }
		    else
			    center.SetLineVisibility(false);
	    }

	    private void RectOnPressBegan(object sender, PressEventArgs pressEventArgs)
	    {
		    // Turns off the spring and physics so RectOnPressMoved can place the centre piece
		    // directly while it is being dragged.
		    _myCenterGameObject.GetComponent<SpringJoint>().spring = 0;
		    _myCenterGameObject.GetComponent<Rigidbody>().isKinematic = true;
		    
		    if (center != null)
			    center.IsPressed = true;

            if (_slingshotIsHighlighted)
            {
	            HighlightSlingshot(false);
            }
	    }

	    private void RectOnPressMoved(object sender, PressEventArgs pressEventArgs)
	    {
		    // Keeps the handle within x 320 to 480 and fixes y at 500, so it moves only sideways.
		    if (_rect.Location.X < 320)
		    {
			    _rect.Location = new Point(320, _rect.Location.Y);
		    }
		    else if (_rect.Location.X > 480)
		    {
			    _rect.Location = new Point(480, _rect.Location.Y);
		    }

		    if (_rect.Location.Y > 500 || _rect.Location.Y < 500)
		    {
			    _rect.Location = new Point(_rect.Location.X, 500);
		    }

		    // X - 400 runs from -80 to 80 after the clamp and is divided by 150; the value, named
		    // z, becomes the x of the centre piece, whose y and z stay fixed.
		    float z = (float) ((_rect.Location.X - 400) / 150);
		    _myCenterGameObject.transform.position = new Vector3(z, -0.3333f, -0.6666f);
	    }
	    
	    private void ResetCrates()
	    {
		    _mainGameController.Crates();
	    }

	    /// <summary>
	    /// Loads the fixed instruction and effect sounds, then for each of the four rounds the
	    /// syllable (index i matches the round) and the target and distractor words. ContainsKey
	    /// skips words that repeat across rounds, since Dictionary.Add would throw on them.
	    /// </summary>
	    private void InitializeAudios()
	    {
		    _correctAudio = InitializeAudio("correct", AudioType.OneShot);
		    _instruct1 = InitializeAudio("instruct1");
		    _instruct2 = InitializeAudio("instruct2", AudioType.Instruction);
		    _instruct3 = InitializeAudio("instruct3", AudioType.Instruction);
		    _instruct4 = InitializeAudio("instruct4", AudioType.Instruction);
		    _instruct5 = InitializeAudio("instruct5", AudioType.Instruction);
		    _instruct6 = InitializeAudio("instruct6", AudioType.Instruction);
		    _instruct7 = InitializeAudio("instruct7", AudioType.Instruction);
		    _instruct8 = InitializeAudio("instruct8", AudioType.Instruction);
		    _instruct9 = InitializeAudio("instruct9", AudioType.Instruction);
		    _instruct10 = InitializeAudio("instruct10", AudioType.Instruction);
		    _instruct11 = InitializeAudio("instruct11");
		    _instruct12 = InitializeAudio("instruct12");
		    _instruct13 = InitializeAudio("instruct13", AudioType.Instruction);
		    _boxHitNoFall = InitializeAudio("BoxHitNoFall", AudioType.OneShot);
		    _coconutGroundImpact = InitializeAudio("CoconutGround", AudioType.OneShot);
		    _stretchMain = InitializeAudio("StretchMain", AudioType.OneShot);
		    _shootCoconut = InitializeAudio("ShootSfx", AudioType.OneShot);
		    _boxHitFall1 = InitializeAudio("BoxHitFall1", AudioType.OneShot);
		    _boxHitFall2 = InitializeAudio("BoxHitFall1", AudioType.OneShot);
		    _cratesFall = InitializeAudio("CrateFall", AudioType.OneShot);
		    _monkeyOne = InitializeAudio("Monkey1", AudioType.OneShot);
		    _monkeyTwo = InitializeAudio("Monkey2", AudioType.OneShot);

		    _syllableAudios = new List<IAudio>();
		    _wordAudios = new Dictionary<string, IAudio>();
		    for (int i = 0; i < 4; ++i)
		    {
			    _syllableAudios.Add(InitializeAudio(_data.TargetData[i].TargetSyllable));

			    if (!_wordAudios.ContainsKey(_data.TargetData[i].TargetWord))
			    {
				    _wordAudios.Add(_data.TargetData[i].TargetWord,
					    InitializeAudio(_data.TargetData[i].TargetWord));
			    }

			    if (!_wordAudios.ContainsKey(_data.TargetData[i].DistractorOne))
			    {
				    _wordAudios.Add(_data.TargetData[i].DistractorOne,
					    InitializeAudio(_data.TargetData[i].DistractorOne));
			    }

			    if (!_wordAudios.ContainsKey(_data.TargetData[i].DistractorTwo))
			    {
				    _wordAudios.Add(_data.TargetData[i].DistractorTwo,
					    InitializeAudio(_data.TargetData[i].DistractorTwo));
			    }

			    if (!_wordAudios.ContainsKey(_data.TargetData[i].DistractorThree))
			    {
				    _wordAudios.Add(_data.TargetData[i].DistractorThree,
					    InitializeAudio(_data.TargetData[i].DistractorThree));
			    }
		    }
	    }

	    /// <summary>
	    /// true turns both slingshot materials and both materials of every non-target crate gray;
	    /// false sets the slingshot to a tan colour (0.71, 0.65, 0.42) and those crates to white.
	    /// </summary>
	    private void GrayOutSlingshot(bool active)
	    {
		    Renderer center1Rend = center.GetComponent<Renderer>();
		    
		    if (active)
		    {
			    center1Rend.materials[0].SetColor("_Color", Color.gray);
			    center1Rend.materials[1].SetColor("_Color", Color.gray);

			    for (int i = 0; i < 4; i++)
			    {
				    if (i != _correctIndex)
				    {
					    GameObject crateChild = GameObject.Find("Crate_" + (i + 1));
					    crateChild.GetComponent<Renderer>().materials[0].SetColor("_Color", Color.gray);
					    crateChild.GetComponent<Renderer>().materials[1].SetColor("_Color", Color.gray);
				    }
			    }
		    }
		    else
		    {
			    center1Rend.materials[0].SetColor("_Color", new Color(0.71f, 0.65f, 0.42f));
			    center1Rend.materials[1].SetColor("_Color", new Color(0.71f, 0.65f, 0.42f));

			    for (int i = 0; i < 4; i++)
			    {
				    if (i != _correctIndex)
				    {
					    GameObject crateChild = GameObject.Find("Crate_" + (i + 1));
					    crateChild.GetComponent<Renderer>().materials[0].SetColor("_Color", Color.white);
					    crateChild.GetComponent<Renderer>().materials[1].SetColor("_Color", Color.white);
				    }
			    }
		    }
	    }

	    private void HighlightSlingshot(bool active)
	    {
		    // Records the state so TimedOut, RectOnPressBegan and AudioManager_AudioStopped can
		    // check it before toggling.
		    _slingshotIsHighlighted = active;
		    center.Blink(active);
	    }

	    private void FlashCorrectOne(bool active)
	    {
		    GameObject crate = GameObject.Find("Crate_" + (_correctIndex + 1));
		    HighlightIconBox hib = (HighlightIconBox) crate.GetComponent(typeof(HighlightIconBox));
		    hib.Blink(active);
	    }

	    /// <summary>
	    /// Sets isKinematic on the target crate and its two small pieces; true means physics will
	    /// not move them.
	    /// </summary>
	    private void ToggleCorrectMovable(bool active)
	    {
		    GameObject crateSmallChild1 =
			    GameObject.Find("CrateSmall1_" + (_correctIndex + 1));
		    
		    GameObject crateSmallChild2 =
			    GameObject.Find("CrateSmall2_" + (_correctIndex + 1));
		    
		    GameObject crate =
			    GameObject.Find("Crate_" + (_correctIndex + 1));

		    crateSmallChild1.GetComponent<Rigidbody>().isKinematic = active;
		    crateSmallChild2.GetComponent<Rigidbody>().isKinematic = active;
		    crate.GetComponent<Rigidbody>().isKinematic = active;	
	    }
	    
	    /// <summary>
	    /// Same as ToggleCorrectMovable, applied to the three crates other than _correctIndex.
	    /// </summary>
	    private void ToggleDistractorsMovable(bool active)
	    {
		    for (int i = 0; i < 4; i++)
		    {
			    if (i != _correctIndex)
			    {
				    GameObject crateSmallChild1 =
					    GameObject.Find("CrateSmall1_" + (i + 1));
		    
				    GameObject crateSmallChild2 =
					    GameObject.Find("CrateSmall2_" + (i + 1));
		    
				    GameObject crate =
					    GameObject.Find("Crate_" + (i + 1));
				    
				    crateSmallChild1.GetComponent<Rigidbody>().isKinematic = active;
				    crateSmallChild2.GetComponent<Rigidbody>().isKinematic = active;
				    crate.GetComponent<Rigidbody>().isKinematic = active;	
			    }
		    }
	    }

	    /// <summary>
	    /// Adds the current round's target and three distractor icons to _icons, which callers
	    /// leave empty first, shuffles them with RandomFactory, then records the slot whose
	    /// MediaName is "icon_" plus the target word as _correctIndex.
	    /// </summary>
	    private void InitializeIcons()
	    {
		    _icons.Add(InitializeGraphic("icon_" + _data.TargetData[_timesThruIndex].TargetWord));
		    _icons.Add(InitializeGraphic("icon_" + _data.TargetData[_timesThruIndex].DistractorOne));
		    _icons.Add(InitializeGraphic("icon_" + _data.TargetData[_timesThruIndex].DistractorTwo));
		    _icons.Add(InitializeGraphic("icon_" + _data.TargetData[_timesThruIndex].DistractorThree));

		    _icons.Shuffle(RandomFactory);
		    
		    for (int i = 0; i < _icons.Count; i++)
		    {
			    if (_icons[i].MediaName == ("icon_" + _data.TargetData[_timesThruIndex].TargetWord))
			    {
				    _correctIndex = i;
			    }
		    }
	    }
	    
	    /// <summary>
	    /// For crates 1 to 4, copies the texture of the scene object "Sprite_" +
	    /// _icons[i-1].MediaName onto the crate's second material and stores that MediaName as the
	    /// crate's IconName, which RectangleSpriteOnPressBegan reads.
	    /// </summary>
	    private void AdjustTextures()
	    {
		    for (int i = 1; i < 5; i++)
		    {
			    GameObject crateChild = GameObject.Find("Crate_" + i);
			    GameObject beanPot = GameObject.Find("Sprite_" + _icons[i-1].MediaName);

			    crateChild.GetComponent<Renderer>().materials[1].mainTexture = beanPot.GetComponent<Renderer>().material.mainTexture;
			    HighlightIconBox hib = (HighlightIconBox) crateChild.GetComponent(typeof(HighlightIconBox));
			    hib.IconName = _icons[i-1].MediaName;
		    }
	    }

	    private Point SetLocationOfText(IText text)
	    {
		    
		    // Returns (100, 30) when the text has any of the characters in "lbítdñ" and (100, 25)
		    // otherwise.
		    bool hasHeightCharacter = text.GetText().IndexOfAny("lbítdñ".ToCharArray()) == -1 ? false : true;
		    
		    if (hasHeightCharacter)
		    {
			    return new Point(100, 30);
		    }

		    return new Point(100, 25);
	    }
    }
}
