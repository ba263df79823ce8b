/*
 * Runs a seven-state vocabulary activity in which the student presses four picture icons: two
 * describing words (indices 0 and 1) and two action words (2 and 3). Each press plays that icon's
 * animation stages with sound effects and spoken audio. State 1 loads and lays out the scene for
 * the current DataSet and unlocks the action icons. A press handler records the icon in
 * _clickedItemIndex and _currentIcon and jumps to State 2 (action) or State 3 (describing). A
 * guided first pass plays one action word and then one describing word; State 3 then rewires every
 * icon to second-press handlers and sets _atState4, and State 4 loops until all masks are
 * disabled. State 5 reviews all four words once, State 6 offers another round, and after three
 * replays State 7 gives the closing instruction.
 */
using System.Linq;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Static;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.AnimatedEverydayWords
{
	[ActivitySequenceName("AnimateEverydayWords")]
	[ActivityVisibility(ReleaseLevel.Imagine, ReleaseVisibility.Visible)]
	[ProductFeature(Product.SmartRead)]
	public class AnimatedEverydayWords : Activity
	{
		#region Variables
		#region Constants
		/// <summary>
		/// Groups one clickable picture. Mask is the sprite the student presses and that flashes.
		/// MWBF is the picture shown in the State 5 review window. The three AnimationWithSound
		/// entries are the stages played after a press. HasBeenPlayed is set when a press finishes
		/// in State 2 or 3, cleared by OnPlayAgainButton, and read by EnableRemainingIcons.
		/// </summary>
		public class Icon
		{
			public IGraphic Mask { get; set; }
			public IGraphic MWBF { get; set; }
			public AnimationWithSound Anim1 {get; set;}
			public AnimationWithSound Anim2 {get; set;}
			public AnimationWithSound Anim3 {get; set;}
			public bool HasBeenPlayed { get; set; }

			/// <summary>
			/// Shows and enables the mask; Disable below only disables it and leaves visibility
			/// alone, so a played icon stays on screen while its mask reports IsEnabled false.
			/// </summary>
			public void Enable()
			{
				Mask.Visible = true;
				Mask.Enable();
			}

			public void Disable()
			{
				Mask.Disable();
			}

			public void StartFlashing()
			{
				Mask.StartFlashing();
			}

			public void StopFlashing()
			{
				Mask.StopFlashing();
			}
		}

		/// <summary>
		/// Pairs an animation with a sound effect and exposes only the members the states use. In
		/// State 1 each icon's three instances wrap the same IAnimation with different sound
		/// effects, so setting Visible, ZIndex, Location or RegPoint through any of them changes
		/// the one shared animation.
		/// </summary>
		public class AnimationWithSound
		{
			private IAnimation IAnimation { get; set; }
			public IAudio Sfx { get; set; }

			public AnimationWithSound(IAnimation anim, IAudio sfx)
			{
				IAnimation = anim;
				Sfx = sfx;
			}

			public Point Location
			{
				set { IAnimation.Location = value; }
			}

			public Point RegPoint
			{
				set { IAnimation.RegPoint = value; }
			}

			public double Width
			{
				get { return IAnimation.Width; }
			}

			public double Height
			{
				get { return IAnimation.Height; }
			}

			public bool Visible
			{
				set { IAnimation.Visible = value; }
			}

			public int ZIndex
			{
				set { IAnimation.ZIndex = value; }
			}

			/// <summary>
			/// Seeks back to the start before playing, so each repeated play of a stage in States 2
			/// and 3 begins from the first frame; the returned WaitEvent is what the states pass to
			/// StateManager.WaitFor.
			/// </summary>
			public WaitEvent PlayAnimation()
			{
				IAnimation.Seek(0, true);
				return IAnimation.Play(true, -1, -1);
			}
		}

		/// <summary>
		/// NUM_CKT counts the word clips: two for each describing icon (its pair of words) and one
		/// for each action icon, 2 + 2 + 1 + 1 = 6. NUM_ADJ is the matching count of adjective
		/// labels, and NUM_VERB the count of verb labels.
		/// </summary>
		private const int NUM_ICONS = 4;
		private const int NUM_CKT = 6;
		private const int NUM_ADJ = 4;
		private const int NUM_VERB = 2;

		/// <summary>
		/// Layer order: masks sit at MASK_ZINDEX (8, moved by one for some data sets), the white
		/// border at 201, and a playing animation at _animZindex + 1 (201 by default) over its mask
		/// at 200. The review window is at 300, its pictures at 301 and their labels at 302.
		/// </summary>
		private const int TEXT_ZINDEX = 302;
		private const int WHITE_LEFT_SIDE_ZINDEX = 201;
		private const int MASK_ZINDEX = 8;
		private const int MWBF_WINDOW_ZINDEX = 300;
		private const int MWBF_ZINDEX = 301;

		/// <summary>
		/// Indices into _icons: the first two are describing words, the last two action words.
		/// _CreateClickableAdjArea, _CreateClickableVerbArea and the +1/+2 offsets into _cktAudio
		/// and _l1Audio all rely on this split.
		/// </summary>
		private const int DescribingWord1 = 0;
		private const int DescribingWord2 = 1;
		private const int ActionWord1 = 2;
		private const int ActionWord2 = 3;
		/// <summary>
		/// Value passed to every EnableUserInput call in the activity.
		/// </summary>
		private const int TIMEOUT = 15000;
		#endregion Constants
		#region InstanceVariables
		private IAudio _instruct1;
		private IAudio _instruct2;
		private IAudio _instruct3;
		private IAudio _instruct5;
		private IAudio _instruct6;
		private IAudio _instruct7;
		private IAudio _instruct9a;
		private IAudio _instruct9b;
		private IAudio _instruct11;
		private IAudio _instruct12a;
		private IAudio _instruct12b;
		private IAudio _instruct13;
		private IAudio _instruct14;
		private IAudio _instruct15;
		private IAudio _mWBFInstruct;

		/// <summary>
		/// _cktAudio and _l1Audio share one index layout: 0 and 1 for the first describing icon's
		/// words, 2 and 3 for the second's, 4 and 5 for the two action icons. _l1Audio entries are
		/// loaded only when IsStudentELL is true and stay null otherwise, which is why every read
		/// of it sits behind IsStudentELL.
		/// </summary>
		private IAudio[] _cktAudio;
		private IAudio[] _l1Audio;
		
		private Icon[] _icons;
		private IGraphic _background;
		private IGraphic _whiteLeftSide;
		private IGraphic _mWBFWindow;

		/// <summary>
		/// Mask layer saved in interaction 1 of States 2 and 3 before the layering switch may
		/// change it, and written back to the mask in interaction 12.
		/// </summary>
		private int _currentMaskZIndex;
		/// <summary>
		/// One entry per icon, set by _SetupLocationsAndText for the DataSet; the mask and its
		/// animation share the location, and the reg point positions the animation against it.
		/// </summary>
		private Point[] _picLoc;
		private Point[] _animRegPoint;

		/// <summary>
		/// False during the guided first pass and set true at the end of the first describing word.
		/// It decides whether interaction 12 of States 2 and 3 continues the guided steps or
		/// returns to State 4, and which pair audio State 3 builds.
		/// </summary>
		private bool _atState4;
		/// <summary>
		/// Makes the State 5 review run only once; later visits to State 5 go straight to State 6.
		/// </summary>
		private bool _mwbfPlayed;
		/// <summary>
		/// Read by AudioManager_AudioStopped: while it is set, any stopped audio triggers
		/// AudioManager.InterruptAudio.
		/// </summary>
		private bool _animPlaying;
		/// <summary>
		/// Only the first entry into State 4 waits for Instruct11 to finish.
		/// </summary>
		private bool _playedInstruct11;
		/// <summary>
		/// Counts play-again presses: click areas are wired only while it is 0, and State 6 moves
		/// on to State 7 once it reaches 3.
		/// </summary>
		private int _timesThrough;
		
		private Icon _currentIcon;
		/// <summary>
		/// Set together with _currentIcon by every press handler before it changes state; each
		/// interaction of States 2 and 3 reads both.
		/// </summary>
		private int _clickedItemIndex;
		/// <summary>
		/// Starts at 200. For DataSet 5 it is raised by 2 when the first action icon is pressed
		/// (State 2 interaction 0) and lowered by 2 in interaction 12, so it is back at 200 after
		/// each play.
		/// </summary>
		private int _animZindex = 200;
		/// <summary>
		/// Built in State 3 interaction 10 and played in interaction 11; null means nothing is
		/// played there.
		/// </summary>
		private AudioSequence _oppositePlay;
		/// <summary>
		/// Walks icons 0 to 3 during the State 5 review.
		/// </summary>
		private int _count;
		private readonly Point ORIGIN = new Point(0, 0);
		/// <summary>
		/// One TintEffect instance, assigned as the highlight of every wired mask.
		/// </summary>
		private readonly TintEffect _highlightEffect = new TintEffect {TintColor = new Color(100, 100, 179)};
		/// <summary>
		/// Two adjective labels per describing icon (0-1 and 2-3) and one verb label per action
		/// icon, all created and filled by _SetupLocationsAndText.
		/// </summary>
		private readonly IText[] _adjectiveText = new IText[NUM_ADJ];
		private readonly IText[] _verbText = new IText[NUM_VERB];

		#endregion InstanceVariables
		#endregion Variables
		#region Properties

		/// <summary>
		/// Read-only views of internal state for subclasses.
		/// </summary>
		protected int test_timesThrough
		{
			get { return _timesThrough; }
		}

		protected Point[] _PicLoc
		{
			get {
				return _picLoc;
			}
		}

		protected Icon[] _Icons
		{
			get
			{
				return _icons;
			}
		}
		#endregion Properties

		public AnimatedEverydayWords(ActivityDependencies dependencies) : base(dependencies) { }

		#region StateFunctions
		#region s_1
		[State(1)]
		public void State1()
		{
			// Interaction 0 loads assets and 1 lays them out. Interactions 2 and 3 give the
			// instructions and set the action icons flashing, and 4 unlocks them, so the first
			// press leads to State 2 through HandleFirstPressActionWord.
			switch(StateManager.Interaction)
			{
				case 0://initialize graphics and interaction
					//Set the background
					_background = InitializeGraphic("background");
					// Input is disabled here and first enabled again in interaction 4, after
					// positions and handlers are in place.
					DisableUserInput(true);
					//create the icons
					_icons = new Icon[4];
					for(var i = 0; i < NUM_ICONS; i++)
					{
						var m = InitializeGraphic(string.Format("mask{0}", i + 1), autoLoad: true);
						var w = InitializeGraphic(string.Format("mwbf{0}", i + 1));
						// One animation per icon, shared by Anim1, Anim2 and Anim3; only the sound
						// effect file differs. For i = 2 the names are mask3, mwbf3, anim3.1 and
						// animsfx3.1 to animsfx3.3.
						var a = InitializeAnimation(string.Format("anim{0}.1", i + 1), null, true);
						var a1 = new AnimationWithSound(a,
								InitializeAudio(string.Format("animsfx{0}.1", i + 1), AudioType.SoundEffect, AudioRequirement.Ignored));
						var a2 = new AnimationWithSound(a,
								InitializeAudio(string.Format("animsfx{0}.2", i + 1), AudioType.SoundEffect, AudioRequirement.Ignored));
						var a3 = new AnimationWithSound(a,
								InitializeAudio(string.Format("animsfx{0}.3", i + 1), AudioType.SoundEffect, AudioRequirement.Ignored));
						_icons[i] = new Icon { Mask = m, MWBF = w, Anim1 = a1, Anim2 = a2, Anim3 = a3};
					}
					//preload audio and create member variables for real ones while we're at it
					_cktAudio = new IAudio[NUM_CKT];
					_l1Audio = new IAudio[NUM_CKT];
					// Only data sets 1, 13, 17, 19 and 20 load the white border. Otherwise
					// _whiteLeftSide stays null, and interaction 1 reads it only for the same five
					// sets.
					switch (DataSet)
					{
						case 1:
						case 13:
						case 17:
						case 19:
						case 20:
							_whiteLeftSide = InitializeGraphic("whiteBorder");
							break;
						case 18:
							break;
					}
					_mWBFWindow = InitializeGraphic("MWBFWindow");

					// Builds the six clip names: i = 0 to 3 give audio1.1, audio1.2, audio2.1 and
					// audio2.2, and the default branch gives i = 4 as audio3 and i = 5 as audio4.
					// L1 versions use the same name with an L1 suffix.
					for (var i = 0; i < NUM_CKT; i++)
					{
						string name;
						switch(i)
						{
							case 0:
								name = "audio1.1";
								break;
							case 1:
								name = "audio1.2";
								break;
							case 2:
								name = "audio2.1";
								break;
							case 3:
								name = "audio2.2";
								break;
							default:
								name = "audio" + (i - 1);
								break;
						}
						if (IsStudentELL())
						{
							_l1Audio[i] = InitializeAudio(name + "L1", AudioType.Feedback, AudioRequirement.Ignored);
						}
						_cktAudio[i] = InitializeAudio(name, AudioType.TeacherInstruction, AudioRequirement.Ignored);
					}
					_instruct1 = InitializeAudio("Instruct1", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct2 = InitializeAudio("Instruct2", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct3 = InitializeAudio("Instruct3", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct5 = InitializeAudio("Instruct5", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct6 = InitializeAudio("Instruct6", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct7 = InitializeAudio("Instruct7", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct9a = InitializeAudio("Instruct9a", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct9b = InitializeAudio("Instruct9b", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct11 = InitializeAudio("Instruct11", AudioType.Feedback, AudioRequirement.Ignored);
					_mWBFInstruct = InitializeAudio("MWBFInstruct1", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct12a = InitializeAudio("Instruct12a", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct12b = InitializeAudio("Instruct12b", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct13 = InitializeAudio("Instruct13", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct14 = InitializeAudio("Instruct14.2", AudioType.Feedback, AudioRequirement.Ignored);
					_instruct15 = InitializeAudio("Instruct15", AudioType.Feedback, AudioRequirement.Ignored);

					break;
				case 1://move stuff into place

					_background.Location = ORIGIN;
					_background.Visible = true;
					// Must run before the loop below, since it creates _picLoc and the word
					// labels.
					_SetupLocationsAndText();
					for(var i = 0; i < NUM_ICONS; i++)
					{
						_icons[i].Mask.Location = _picLoc[i];

						// Per-data-set mask layering. DataSet 5 puts icon 0 at 9 and icon 1 at
						// 201. DataSet 6 puts icons 2 and 3 at 7. DataSet 25 puts icon 0 at 9.
						// Every other case uses 8.
						switch(DataSet)
						{
							case 5:
								switch(i)
								{
									case 0:
										_icons[i].Mask.ZIndex = MASK_ZINDEX + 1;
										break;
									case 1:
										_icons[i].Mask.ZIndex = WHITE_LEFT_SIDE_ZINDEX;
										break;
									default:
										_icons[i].Mask.ZIndex = MASK_ZINDEX;
										break;
								}
								break;
							case 6:
								switch(i)
								{
									case 2:
										_icons[i].Mask.ZIndex = (MASK_ZINDEX - 1);
										break;
									case 3:
										_icons[i].Mask.ZIndex = (MASK_ZINDEX - 1);
										break;
									default:
										_icons[i].Mask.ZIndex = MASK_ZINDEX;
										break;
								}
								break;
							case 25:
								switch(i)
								{
									case 0:
										_icons[i].Mask.ZIndex = (MASK_ZINDEX + 1);
										break;
									default:
										_icons[i].Mask.ZIndex = MASK_ZINDEX;
										break;
								}
								break;
							default:
								_icons[i].Mask.ZIndex = MASK_ZINDEX;
								break;
						}
						_icons[i].Mask.Visible = true;
						_icons[i].MWBF.ZIndex = MWBF_ZINDEX;					
					}

					switch(DataSet)
					{
						case 1:
						case 13:
						case 17:
						case 19:
						case 20:
							// The border is placed at the origin on layer 201, the same layer a
							// default-layered animation uses.
							_whiteLeftSide.Location = ORIGIN;
							_whiteLeftSide.ZIndex = WHITE_LEFT_SIDE_ZINDEX;
							break;
						case 18:
							break;
					}

					// Action-icon handlers are wired only while _timesThrough is 0.
					if(_timesThrough == 0)
					{
						_CreateClickableVerbArea();
					}
					break;
				case 2://action words instruction
					StateManager.WaitFor(AudioManager.Play(_instruct1, false));
					break;
				case 3://describing words instruction
					StateManager.WaitFor(AudioManager.Play(_instruct2, false));
					AudioManager.SetLastInstruction(_instruct2);
					_icons[ActionWord1].StartFlashing();
					_icons[ActionWord2].StartFlashing();
					break;
				case 4:
					// Shows More on the nav bar and enables only the two action masks; the
					// describing masks stay disabled until State 2 finishes.
					NavBar.EnableButton(NavBarButton.More, false);
					NavBar.LegacyShow(false, false);
					_icons[ActionWord1].Mask.Enable();
					_icons[ActionWord2].Mask.Enable();
					EnableUserInput(TIMEOUT, false);
					break;
				default:
					// Past the last handled interaction the state calls RepeatInteraction instead
					// of advancing; every state below ends the same way.
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion s_1
		#region s_2
		[State(2)]
		public void State2()
		{
			// Plays an action word: the Anim2 stage, Instruct3, the Anim2 stage again, the
			// optional L1 clip, the Anim3 stage, Instruct5, then the Anim1 stage. Interaction 12
			// restores the icon and either returns to State 4 or starts the guided describing-word
			// step.
			switch(StateManager.Interaction)
			{
				case 0:
					_currentIcon.Anim2.Visible = true;
					DisableUserInput(true);
					// Any audio still playing is cut off and all flashing stops before the
					// animation begins.
					AudioManager.InterruptAudio();
					foreach(var icon in _icons.Where(icon => icon.Mask.IsFlashing))
					{
						icon.Mask.StopFlashing();
					}
					// DataSet 5 lifts the first action icon two layers for this play, to animation
					// 203 over mask 202; interaction 12 undoes it.
					if(DataSet == 5 && _clickedItemIndex == ActionWord1)
					{
						_animZindex += 2;
					}
					break;
				case 1:
					// DataSet 12 hides every mask while the animation plays, other data sets only
					// the pressed one; interaction 12 mirrors this.
					if(DataSet == 12)
					{
						foreach(var icon in _icons)
						{
							icon.Mask.Visible = false;
						}
					}
					else
					{
						_currentIcon.Mask.Visible = false;
					}
					// The animation takes the mask's location and this icon's reg point; for
					// DataSet 1 and icon 2 that is location (587, 318) with reg point (587, 0).
					_currentIcon.Anim2.Location = _picLoc[_clickedItemIndex];
					_currentIcon.Anim2.RegPoint = _animRegPoint[_clickedItemIndex];
					_currentIcon.Anim2.Visible = true;

					// Saved before the switch below can change the mask's layer, so that
					// interaction 12 can restore it.
					_currentMaskZIndex = _currentIcon.Mask.ZIndex;

					// Default layering puts the animation at 201 over its mask at 200. DataSet 5's
					// second action icon and every DataSet 6 icon keep the animation on the mask's
					// own layer. DataSet 15's second action icon drops both three layers below the
					// saved value, from 8 to 5.
					switch(DataSet)
					{
						case 5:
							if(_clickedItemIndex == ActionWord2)
							{
								_currentIcon.Anim2.ZIndex = _currentMaskZIndex;
							}
							else
							{
								_currentIcon.Anim2.ZIndex = _animZindex + 1;
								_currentIcon.Mask.ZIndex = _animZindex;
							}
							break;
						case 6:
							_currentIcon.Anim2.ZIndex = _currentMaskZIndex;
							break;
						case 15:
							if(_clickedItemIndex == ActionWord2)
							{
								_currentIcon.Anim2.ZIndex = _currentMaskZIndex - 3;
								_currentIcon.Mask.ZIndex = _currentMaskZIndex - 3;
							}
							else
							{
								_currentIcon.Anim2.ZIndex = _animZindex + 1;
								_currentIcon.Mask.ZIndex = _animZindex;
							}
							break;
						default:
							_currentIcon.Anim2.ZIndex = _animZindex + 1;
							_currentIcon.Mask.ZIndex = _animZindex;
							break;
					}
					_animPlaying = true;
					StateManager.WaitFor(_currentIcon.Anim2.PlayAnimation());
					StateManager.WaitFor(AudioManager.Play(_currentIcon.Anim2.Sfx, false));
					break;
				case 2:
					StateManager.WaitFor(Delay(1000, true));
					break;
				case 3:
					_animPlaying = false;
					StateManager.WaitFor(AudioManager.Play(_instruct3, false));
					break;
				case 4:
					_animPlaying = true;
					StateManager.WaitFor(_currentIcon.Anim2.PlayAnimation());
					StateManager.WaitFor(AudioManager.Play(_currentIcon.Anim2.Sfx, false));
					break;
				case 5:
					StateManager.WaitFor(Delay(1000, true));
					if(IsStudentELL())
					{
						// Action icons 2 and 3 map to L1 clips 4 and 5 (audio3L1 and audio4L1),
						// hence the +2.
						StateManager.WaitFor(AudioManager.Play(_l1Audio[_clickedItemIndex + 2], false));
					}
					break;
				case 6:
					_animPlaying = false;
					StateManager.WaitFor(_currentIcon.Anim3.PlayAnimation());
					StateManager.WaitFor(AudioManager.Play(_currentIcon.Anim3.Sfx, false));
					break;
				case 7:
					_animPlaying = true;
					break;
				case 8:
					// Anim2 shares its animation with Anim1 and Anim3, so hiding it hides that one
					// animation; the mask is shown during the pause and Instruct5.
					_currentIcon.Anim2.Visible = false;
					_currentIcon.Mask.Visible = true;
					_animPlaying = false;
					StateManager.WaitFor(Delay(1250, true));
					break;
				case 9:
					StateManager.WaitFor(AudioManager.Play(_instruct5, false));
					break;
				case 10:
					_currentIcon.Mask.Visible = false;
					_animPlaying = true;
					_currentIcon.Anim1.Visible = true;
					StateManager.WaitFor(_currentIcon.Anim1.PlayAnimation());
					StateManager.WaitFor(AudioManager.Play(_currentIcon.Anim1.Sfx, false));
					break;
				case 11:
					StateManager.WaitFor(Delay(1000, true));
					break;
				case 12:
					if(DataSet == 12)
					{
						foreach(var icon in _icons)
						{
							icon.Mask.Visible = true;
						}
					}
					else
					{
						_currentIcon.Mask.Visible = true;
					}

					_currentIcon.Mask.ZIndex = _currentMaskZIndex;
					_currentIcon.Mask.Disable();
					_currentIcon.HasBeenPlayed = true;
					_animPlaying = false;
					_currentIcon.Anim1.Visible = false;

					// After the first pass, the remaining icons are re-armed and control goes back
					// to State 4. On the first pass, the action icons are disabled and the
					// describing icons enabled and set flashing, with their handlers wired on the
					// first run only.
					if(_atState4)
					{
						EnableRemainingIcons();
						StateManager.GoToState(4);
					}
					else
					{
						_currentIcon.Mask.Visible = true;
						EnableUserInput(TIMEOUT, false);
						if(_timesThrough == 0)
						{
							_CreateClickableAdjArea();
						}
						_icons[ActionWord1].Disable();
						_icons[ActionWord2].Disable();
						_icons[DescribingWord1].Enable();
						_icons[DescribingWord2].Enable();
						_icons[DescribingWord1].StartFlashing();
						_icons[DescribingWord2].StartFlashing();
						StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
					}
					// Undoes the +2 from interaction 0, so _animZindex is back at 200 for the next
					// press.
					if(DataSet == 5 && _clickedItemIndex == ActionWord1)
					{
						_animZindex -= 2;
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion s_2
		#region s_3
		[State(3)]
		public void State3()
		{
			// Plays a describing word in the same pattern as State 2, with Instruct7 after the
			// first Anim2 stage and a word-pair explanation after Anim1. Interaction 12 either
			// ends the guided first pass or returns to State 4.
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					AudioManager.InterruptAudio();
					foreach(var icon in _icons.Where(icon => icon.Mask.IsFlashing))
					{
						icon.Mask.StopFlashing();
					}
					break;
				case 1:
					if(DataSet == 12)
					{

						foreach(var icon in _icons)
						{
							icon.Mask.Visible = false;
						}
					}
					else
					{
						_currentIcon.Mask.Visible = false;
					}
					_currentIcon.Anim2.Location = _picLoc[_clickedItemIndex];
					_currentIcon.Anim2.RegPoint = _animRegPoint[_clickedItemIndex];
					_currentIcon.Anim2.Visible = true;
					_currentMaskZIndex = _currentIcon.Mask.ZIndex;

					// DataSet 6 keeps the animation on the mask's layer. DataSet 15 does the same
					// for the first describing icon and uses default layering for the second.
					// DataSet 21 puts the animation three below the mask (8 to 5) and leaves the
					// mask unchanged.
					switch(DataSet)
					{
						case 6:
							_currentIcon.Anim2.ZIndex = _currentMaskZIndex;
							break;
						case 15:
							switch (_clickedItemIndex)
							{
								case DescribingWord1:
									_currentIcon.Anim2.ZIndex = _currentMaskZIndex;
									break;
								case ActionWord2:
									_currentIcon.Anim2.ZIndex = _currentMaskZIndex - 3;
									_currentIcon.Mask.ZIndex = _currentMaskZIndex - 3;
									break;
								default:
									_currentIcon.Anim2.ZIndex = _animZindex + 1;
									_currentIcon.Mask.ZIndex = _animZindex;
									break;
							}
							break;
						case 21:
							_currentIcon.Anim2.ZIndex = _currentMaskZIndex - 3;
							break;
						default:
							_currentIcon.Anim2.ZIndex = _animZindex + 1;
							_currentIcon.Mask.ZIndex = _animZindex;
							break;
					}
					_animPlaying = true;
					StateManager.WaitFor(_currentIcon.Anim2.PlayAnimation());
					StateManager.WaitFor(AudioManager.Play(_currentIcon.Anim2.Sfx, false));
					break;
				case 2:
					StateManager.WaitFor(Delay(1000, true));
					break;
				case 3:
					_animPlaying = false;
					StateManager.WaitFor(AudioManager.Play(_instruct7, false));
					break;
				case 4:
					_animPlaying = true;
					StateManager.WaitFor(_currentIcon.Anim2.PlayAnimation());
					StateManager.WaitFor(AudioManager.Play(_currentIcon.Anim2.Sfx, false));
					break;
				case 5:
					StateManager.WaitFor(Delay(1000, true));
					_animPlaying = false;
					if(IsStudentELL())
					{
						// The first describing icon's L1 pair is clips 0 and 1; the second (index
						// 1) reaches clips 2 and 3 through +1 and +2.
						if(_clickedItemIndex == DescribingWord1)
						{
							StateManager.WaitFor(AudioManager.Play(new AudioSequence(
																						_l1Audio[_clickedItemIndex],
																						_l1Audio[_clickedItemIndex + 1]),
																					false));
						}
						else
						{
							StateManager.WaitFor(AudioManager.Play(new AudioSequence(
																						_l1Audio[_clickedItemIndex + 1],
																						_l1Audio[_clickedItemIndex + 2]),
																					false));
						}
					}
					break;
				case 6:
					_animPlaying = true;
					StateManager.WaitFor(_currentIcon.Anim3.PlayAnimation());
					StateManager.WaitFor(AudioManager.Play(_currentIcon.Anim3.Sfx, false));
					break;
				case 7:
					StateManager.WaitFor(Delay(1250, true));
					break;
				case 8:
					_animPlaying = false;
					_currentIcon.Anim1.Visible = true;
					_animPlaying = true;
					StateManager.WaitFor(_currentIcon.Anim1.PlayAnimation());
					StateManager.WaitFor(AudioManager.Play(_currentIcon.Anim1.Sfx, false));
					break;
				case 9:
					StateManager.WaitFor(Delay(1000, true));
					break;
				case 10:
					if(DataSet == 12)
					{
						
						foreach(var icon in _icons)
						{
							icon.Mask.Visible = true;
						}
					}
					else
					{
						_currentIcon.Mask.Visible = true;
					}
					_animPlaying = false;
					_oppositePlay = null;
					_currentIcon.Anim1.Visible = false;
					// AreOpposites is false only for the first describing icon in the data sets it
					// lists; then _oppositePlay stays null and interaction 11 plays nothing.
					if(AreOpposites(_clickedItemIndex))
					{
						if(!_atState4)
						{
							_oppositePlay = InitializeAudioSequence(_instruct9a, _instruct9b);
						}
						else
						{
							int first;
							int second;
							// Maps the icon to its two word clips: index 0 gives clips 0 and 1,
							// index 1 gives clips 2 and 3. The sequence plays word, Instruct12a,
							// the other word, Instruct12b.
							if(_clickedItemIndex == DescribingWord2)
							{
								first = _clickedItemIndex + 1;
							}
							else
							{
								first = _clickedItemIndex;
							}
							if(_clickedItemIndex == DescribingWord2)
							{
								second = _clickedItemIndex + 2;
							}
							else
							{
								second = _clickedItemIndex + 1;
							}
							_oppositePlay = InitializeAudioSequence(_cktAudio[first], _instruct12a, _cktAudio[second], _instruct12b);
						}
					}
					break;
				case 11:
					if(_oppositePlay != null)
					{
						StateManager.WaitFor(AudioManager.Play(_oppositePlay, false));
					}
					break;
				case 12:
					_currentIcon.Mask.ZIndex = _currentMaskZIndex;
					_currentIcon.HasBeenPlayed = true;
					// Input stays off on both paths here; State 4 interaction 1 turns it back on
					// unless every icon is already done.
					DisableUserInput(true);
					if(_atState4)
					{
						_currentIcon.Mask.Visible = true;
						_currentIcon.Mask.Disable();
						EnableRemainingIcons();
						StateManager.GoToState(4);
						// This follows the GoToState call and overrides the restore above: for
						// DataSet 21 the second describing icon's mask ends at _animZindex + 1
						// (201) instead of its saved layer.
						if(DataSet == 21 && _clickedItemIndex == DescribingWord2)
						{
							_currentIcon.Mask.ZIndex = _animZindex + 1;
						}
					}
					else
					{
						_currentIcon.Mask.Visible = true;
						// Ends the guided first pass: the two played icons are disabled, and the
						// two unplayed ones are enabled and set flashing.
						NavBar.DisableButton(NavBarButton.More, true);
						NavBar.LegacyHide(false);
						foreach(var icon in _icons)
						{
							if(icon.HasBeenPlayed)
							{
								icon.Disable();
							}
							else
							{
								icon.Enable();
								icon.StartFlashing();
							}
						}
						_atState4 = true;
						// All four handlers are removed from every mask before the second-press
						// ones are added, so each mask ends with one second-press subscription
						// whatever the first pass left attached; removing a delegate that is not
						// subscribed has no effect on a standard event.
						_icons[ActionWord1].Mask.Pressed -= HandleFirstPressActionWord;
						_icons[ActionWord2].Mask.Pressed -= HandleFirstPressActionWord;
						_icons[DescribingWord1].Mask.Pressed -= HandleFirstPressDescribingWord;
						_icons[DescribingWord2].Mask.Pressed -= HandleFirstPressDescribingWord;
						_icons[ActionWord1].Mask.Pressed -= HandleSecondPressActionWord;
						_icons[ActionWord2].Mask.Pressed -= HandleSecondPressActionWord;
						_icons[DescribingWord1].Mask.Pressed -= HandleSecondPressDescribingWord;
						_icons[DescribingWord2].Mask.Pressed -= HandleSecondPressDescribingWord;
						_icons[ActionWord1].Mask.Pressed += HandleSecondPressActionWord;
						_icons[ActionWord2].Mask.Pressed += HandleSecondPressActionWord;
						_icons[DescribingWord1].Mask.Pressed += HandleSecondPressDescribingWord;
						_icons[DescribingWord2].Mask.Pressed += HandleSecondPressDescribingWord;
						StateManager.GoToState(4);
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion s_3

		/// <summary>
		/// Re-arms the icons still in play after a free-choice press. An icon whose mask is enabled
		/// and not yet played is enabled and set flashing; any other icon is disabled. The pressed
		/// icon was disabled by its second-press handler, so it stays out, and once all four masks
		/// are disabled State 4 leaves for State 5.
		/// </summary>
		private void EnableRemainingIcons()
		{
			foreach(var icon in _icons)
			{
				if(icon.Mask.IsEnabled && !icon.HasBeenPlayed)
				{
					icon.Enable();
					icon.StartFlashing();
				}
				else
				{
					icon.Disable();
				}
			}
		}

		#region s_4
		[State(4)]
		public void State4()
		{
			// Hub of the free-choice phase. Interaction 0 leaves for the review once every mask is
			// disabled; otherwise interaction 1 prompts and enables input, and a press leaves
			// through a second-press handler.
			switch(StateManager.Interaction)
			{
				case 0:
					//If all the icons have been disabled, move to next state
					if(AllIconsDisabled())
					{
						StateManager.GoToState(5);
					}
					break;
				//instructions, timeout, play again
				case 1:
					// Only the first entry waits for Instruct11; later entries start it and carry
					// on, so input is enabled while it plays.
					if(!_playedInstruct11)
					{
						StateManager.WaitFor(AudioManager.Play(_instruct11, false));
						_playedInstruct11 = true;
					}
					else
					{
						AudioManager.Play(_instruct11, false);
					}
					AudioManager.SetLastInstruction(_instruct11);
					NavBar.EnableButton(NavBarButton.More, false);
					NavBar.LegacyShow(false, false);
					EnableUserInput(TIMEOUT, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion s_4
		#region s_5
		[State(5)]
		public void State5()
		{
			// Reviews all four words in a window that slides in from x 800 to 415. Each icon's
			// picture, labels and clips are shown in order 0 to 3, then the window slides back
			// out. After _mwbfPlayed is set, entering this state only disables the nav buttons and
			// goes to State 6.
			switch(StateManager.Interaction)
			{
				case 0:
					if(_mwbfPlayed)
					{
						NavBar.DisableButton(NavBarButton.LetsGo);
						NavBar.DisableButton(NavBarButton.More);
						NavBar.DisableButton(NavBarButton.SearchMenu);
						StateManager.GoToState(6);
					}
					else
					{
						DisableUserInput(true);
						_count = 0;
						NavBar.DisableButton(NavBarButton.LetsGo);
						NavBar.DisableButton(NavBarButton.More);
						NavBar.DisableButton(NavBarButton.SearchMenu);
						NavBar.LegacyHide(false);
					}
					break;
				case 1:
					StateManager.WaitFor(AudioManager.Play(_mWBFInstruct, false));
					break;
				case 2:
					_mWBFWindow.ZIndex = MWBF_WINDOW_ZINDEX;
					// The window starts off to the right at x 800 and moves to 415 over 750;
					// interaction 6 moves it back to 800.
					_mWBFWindow.Location = new Point(800, 0);
					StateManager.WaitFor(_mWBFWindow.AccelerateTo(new Point(415, 0), 750));
					break;
				case 3:
					// Each picture is scaled to 105 by 115 with its reg point in the middle. Each
					// label gets its own middle as reg point and takes the picture's X, so label
					// and picture share that X.
					_icons[_count].MWBF.Resize(105, 115);
					_icons[_count].MWBF.RegPoint = new Point(_icons[_count].MWBF.Width / 2, _icons[_count].MWBF.Height / 2);
					AudioSequence play = null;
					//add adjectives
					switch(_count)
					{
						case DescribingWord1:
							_icons[_count].MWBF.Location = new Point(546, 172);
							_adjectiveText[0].ZIndex = TEXT_ZINDEX;
							_adjectiveText[0].RegPoint = new Point(_adjectiveText[0].Width / 2,_adjectiveText[0].Height / 2);
							_adjectiveText[0].Location = new Point(_icons[_count].MWBF.X, 257);
							_adjectiveText[1].ZIndex = TEXT_ZINDEX;
							_adjectiveText[1].RegPoint = new Point(_adjectiveText[1].Width / 2, _adjectiveText[1].Height / 2);
							_adjectiveText[1].Location = new Point(_icons[_count].MWBF.X, 283);
							play = InitializeAudioSequence(_cktAudio[0], _cktAudio[1]);
							break;
						case DescribingWord2:
							_icons[_count].MWBF.Location = new Point(708, 172);
							_adjectiveText[2].ZIndex = TEXT_ZINDEX;
							_adjectiveText[2].RegPoint = new Point(_adjectiveText[2].Width / 2, _adjectiveText[2].Height / 2);
							_adjectiveText[2].Location = new Point(_icons[_count].MWBF.X, 257);
							_adjectiveText[3].ZIndex = TEXT_ZINDEX;
							_adjectiveText[3].RegPoint = new Point(_adjectiveText[3].Width / 2, _adjectiveText[3].Height / 2);
							_adjectiveText[3].Location = new Point(_icons[_count].MWBF.X, 283);
							play = InitializeAudioSequence(_cktAudio[2], _cktAudio[3]);
							break;
						case ActionWord1:
							_icons[_count].MWBF.Location = new Point(546, 386);
							_verbText[0].ZIndex = TEXT_ZINDEX;
							_verbText[0].RegPoint = new Point(_verbText[0].Width / 2, _verbText[0].Height / 2);
							_verbText[0].Location = new Point(_icons[_count].MWBF.X, 472);
							play = InitializeAudioSequence(_cktAudio[4]);
							break;
						case ActionWord2:
							_icons[_count].MWBF.Location = new Point(708, 386);
							_verbText[1].ZIndex = TEXT_ZINDEX;
							_verbText[1].RegPoint =new Point(_verbText[1].Width / 2, _verbText[1].Height / 2);
							_verbText[1].Location = new Point(_icons[_count].MWBF.X, 472);
							play = InitializeAudioSequence(_cktAudio[5]);
							break;
					}
					if(play != null)
					{
						StateManager.WaitFor(AudioManager.Play(play, false));
					}
					break;
				case 4:
					StateManager.WaitFor(Delay(1000, true));
					break;
				case 5:
					// Increments before comparing. After icon 3, _count becomes 4, which is not
					// below NUM_ICONS, so the review moves on to interaction 6; for icons 0 to 2
					// it returns to interaction 3.
					StateManager.GoToInteraction(++_count < NUM_ICONS ? 3 : 6);
					break;
				case 6:
					// The same index clears _adjectiveText, whose length NUM_ADJ equals NUM_ICONS
					// (4).
					for(var i = 0; i < NUM_ICONS; i++)
					{
						_icons[i].MWBF.Visible = false;
						_adjectiveText[i].Visible = false;
					}

					_verbText[0].Visible = false;
					_verbText[1].Visible = false;
					EnableUserInput(TIMEOUT, false);
					StateManager.WaitFor(_mWBFWindow.AccelerateTo(new Point(800, 0), 750));
					_mwbfPlayed = true;
					break;
				case 7:
					StateManager.GoToState(6);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion s_5
		#region s_6
		[State(6)]
		public void State6()
		{
			// Interaction 0 moves to State 7 at three replays: _timesThrough reaches 3 on the
			// third OnPlayAgainButton press, and the next arrival here goes on. Otherwise the nav
			// buttons come back, Instruct13 and Instruct14 play as one instruction, and input is
			// enabled.
			switch(StateManager.Interaction)
			{
				case 0://finish the activity if they've done all of the verbs's
					if(_timesThrough >= 3)
					{
						StateManager.GoToState(7);
					}
					break;
				case 1://reset buttons
					NavBar.EnableButton(NavBarButton.LetsGo, false);
					NavBar.EnableButton(NavBarButton.More, false);
					NavBar.EnableButton(NavBarButton.SearchMenu, false);
					NavBar.LegacyShow(false, false);
					break;
				case 2:
					StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instruct13, _instruct14)));
					break;
				case 3:
					EnableUserInput(TIMEOUT, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion s_6
		#region s_7
		[State(7)]
		public void State7()
		{
			switch(StateManager.Interaction)
			{
				// Final state: the search menu is turned off, More and LetsGo are shown,
				// Instruct15 is played as the instruction, and input is enabled.
				case 0://turn off more
					NavBar.DisableButton(NavBarButton.SearchMenu);
					NavBar.EnableButton(NavBarButton.More, false);
					NavBar.EnableButton(NavBarButton.LetsGo, false);
					NavBar.LegacyShow(false, false);
					break;
				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct15));
					EnableUserInput(TIMEOUT, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion s_7
		#endregion StateFunctions

		/// <summary>
		/// While an animation stage is marked as playing, any audio stop interrupts the audio
		/// manager before the base handler runs. Otherwise, the stop of Instruct13, 14 or 15
		/// removes the nav highlight that AudioManager_AudioStarted set when that clip began.
		/// </summary>
		public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
		{
			if(_animPlaying)
			{
				AudioManager.InterruptAudio();
			}
			else if(e.Audio == _instruct15)
			{
				NavBar.Unhighlight(NavBarButton.LetsGo);
			}
			else if(e.Audio == _instruct14)
			{
				NavBar.Unhighlight(NavBarButton.LetsGo);
			}
			else if(e.Audio == _instruct13)
			{
				NavBar.Unhighlight(NavBarButton.SearchMenu);
			}
			base.AudioManager_AudioStopped(sender, e);
		}

		/// <summary>
		/// Highlights LetsGo while Instruct14 or Instruct15 plays and SearchMenu while Instruct13
		/// plays; the base handler runs afterwards in every case.
		/// </summary>
		public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
		{
			if(e.Audio == _instruct15)
			{
				NavBar.Highlight(NavBarButton.LetsGo);
			}
			else if(e.Audio == _instruct14)
			{
				NavBar.Highlight(NavBarButton.LetsGo);
			}
			else if(e.Audio == _instruct13)
			{
				NavBar.Highlight(NavBarButton.SearchMenu);
			}
			base.AudioManager_AudioStarted(sender, e);
		}

		/// <summary>
		/// Wires the two action masks (indices 2 and 3, from ActionWord1 up to NUM_ICONS). Each
		/// gets the tint highlight, stores its index under "iconNumber" for the press handlers to
		/// read back, and subscribes to the first-press handler.
		/// </summary>
		private void _CreateClickableVerbArea()
		{
			for(var i = ActionWord1; i < NUM_ICONS; i++)
			{
				_icons[i].Mask.HighlightEffect = _highlightEffect;
				_icons[i].Mask.Vars["iconNumber"] = i;
				_icons[i].Mask.Pressed += HandleFirstPressActionWord;
			}
		}

		/// <summary>
		/// Same wiring for the describing masks: the bound NUM_ICONS - NUM_VERB = 2 covers indices
		/// 0 and 1.
		/// </summary>
		private void _CreateClickableAdjArea()
		{
			for(var i = DescribingWord1; i < NUM_ICONS - NUM_VERB; i++)
			{
				_icons[i].Mask.HighlightEffect = _highlightEffect;
				_icons[i].Mask.Vars["iconNumber"] = i;
				_icons[i].Mask.Pressed += HandleFirstPressDescribingWord;
			}
		}

		/// <summary>
		/// A first press on an action icon swaps its subscription to the second-press handler. It
		/// then records which icon was pressed and starts State 2.
		/// </summary>
		private void HandleFirstPressActionWord(object sender, PressEventArgs args)
		{
			var icon = sender as ISprite;
			if(icon == null)
				return;
			icon.Pressed -= HandleFirstPressActionWord;
			icon.Pressed += HandleSecondPressActionWord;
			// The value was stored as an int by the wiring methods, which this unboxing cast
			// requires.
			_clickedItemIndex = (int) icon.Vars["iconNumber"];
			_currentIcon = _icons[_clickedItemIndex];
			StateManager.GoToState(2);
		}

		/// <summary>
		/// Describing-word counterpart of the action handler above; it leads to State 3.
		/// </summary>
		private void HandleFirstPressDescribingWord(object sender, PressEventArgs args)
		{
			var icon = sender as ISprite;
			if(icon == null)
				return;
			icon.Pressed -= HandleFirstPressDescribingWord;
			icon.Pressed += HandleSecondPressDescribingWord;
			_clickedItemIndex = (int) icon.Vars["iconNumber"];
			_currentIcon = _icons[_clickedItemIndex];
			StateManager.GoToState(3);
		}

		/// <summary>
		/// Second-press handlers serve the free-choice phase. They disable the pressed mask before
		/// starting the word's state, so EnableRemainingIcons leaves it out and AllIconsDisabled
		/// counts it as done.
		/// </summary>
		private void HandleSecondPressActionWord(object sender, PressEventArgs args)
		{
			var icon = sender as ISprite;
			if(icon == null)
				return;
			icon.Disable();
			_clickedItemIndex = (int) icon.Vars["iconNumber"];
			_currentIcon = _icons[_clickedItemIndex];
			StateManager.GoToState(2);
		}

		private void HandleSecondPressDescribingWord(object sender, PressEventArgs args)
		{
			var icon = sender as ISprite;
			if(icon == null)
				return;
			icon.Disable();
			_clickedItemIndex = (int) icon.Vars["iconNumber"];
			_currentIcon = _icons[_clickedItemIndex];
			StateManager.GoToState(3);
		}

		/// <summary>
		/// Resets all four icons to visible, enabled, flashing and unplayed, counts the replay and
		/// returns to State 4. _atState4 stays true and the second-press handlers stay attached, so
		/// a replay runs only the free-choice phase. _mwbfPlayed also stays set, so State 5 skips
		/// the review.
		/// </summary>
		public override void OnPlayAgainButton()
		{
			AudioManager.InterruptAudio();
			NavBar.DisableButton(NavBarButton.SearchMenu);
			NavBar.DisableButton(NavBarButton.LetsGo);
			for(var i = 0; i < NUM_ICONS; i++)
			{
				_icons[i].Mask.Visible = true;
				_icons[i].Enable();
				_icons[i].StartFlashing();
				_icons[i].HasBeenPlayed = false;
			}
			_timesThrough++;
			NavBar.LegacyHide(false);
			StateManager.GoToState(4);
			base.OnPlayAgainButton();
		}

		/// <summary>
		/// State 4 uses this to tell that every icon has been pressed; it reads exactly the four
		/// masks at indices 0 to 3.
		/// </summary>
		private bool AllIconsDisabled()
		{
			return (!_icons[0].Mask.IsEnabled && !_icons[1].Mask.IsEnabled &&
					!_icons[2].Mask.IsEnabled && !_icons[3].Mask.IsEnabled);
		}

		/// <summary>
		/// Returns false only when the pressed icon is the first describing word and DataSet is one
		/// of the listed sets; every other case, including the second describing word in those
		/// sets, counts as a word pair. For example, DataSet 2 with index 0 gives false, and
		/// DataSet 1 with index 0 gives true.
		/// </summary>
		private bool AreOpposites(int animIndex)
		{
			switch(DataSet)
			{
				case 2:
				case 3:
				case 4:
				case 8:
				case 10:
				case 11:
				case 14:
				case 16:
				case 17:
				case 18:
				case 20:
					if(animIndex == DescribingWord1)
					{
						return false;
					}
					break;
			}
			return true;
		}

		/// <summary>
		/// A student counts as an English learner when the two language settings differ; this gates
		/// loading and playing of every L1 clip.
		/// </summary>
		private bool IsStudentELL()
		{
			return Student.L1 != Student.L2;
		}

		/// <summary>
		/// Creates the six black size-24 labels and fills in the layout for the current DataSet.
		/// _picLoc gives each icon's position and _animRegPoint the reg point for its animation.
		/// Labels 0-1 and 2-3 hold the word pair for each describing icon, and the verb labels hold
		/// one word per action icon. State 1 interaction 1 must call this before reading _picLoc.
		/// </summary>
		private void _SetupLocationsAndText()
		{
			for(var i = 0; i < NUM_ADJ; i++)
			{
				_adjectiveText[i] = InitializeText();
				_adjectiveText[i].SetColor(Colors.Black);
				_adjectiveText[i].FontSize = 24;
			}

			for(var i = 0; i < NUM_VERB; i++)
			{
				_verbText[i] = InitializeText();
				_verbText[i].SetColor(Colors.Black);
				_verbText[i].FontSize = 24;
			}

			switch(DataSet)
			{
				// Every case lists its points in icon order: describing 0, describing 1, action 2,
				// action 3.
				case 1:
					_picLoc = new[]{new Point(178, 390), new Point(373, 329), new Point(587, 318), new Point(420, 66)};
					_animRegPoint = new[]{new Point(18, 13), new Point(-2, 0), new Point(587, 0), new Point(12, 42)};
					//text
					_adjectiveText[0].SetText("old");
					_adjectiveText[1].SetText("young");
					_adjectiveText[2].SetText("little");
					_adjectiveText[3].SetText("big");
					_verbText[0].SetText("run");
					_verbText[1].SetText("swim");

					break;
				case 2:
					_picLoc = new[]{new Point(311, 69), new Point(451, 270), new Point(194, 339), new Point(605, 185)};
					_animRegPoint = new[]{new Point(0, 0), new Point(41, 31), new Point(-1, -1), new Point(22, 153)};
					//text
					_adjectiveText[0].SetText("black");
					_adjectiveText[1].SetText("pink");
					_adjectiveText[2].SetText("short");
					_adjectiveText[3].SetText("tall");
					_verbText[0].SetText("eat");
					_verbText[1].SetText("jump");
					break;
				case 3:
					_picLoc = new[]{new Point(351, 222), new Point(164, 436), new Point(676, 339), new Point(296, 381)};
					_animRegPoint = new[]{new Point(1, 0), new Point(5, 3), new Point(48, 60), new Point(62, 0)};

					//text
					_adjectiveText[0].SetText("round");
					_adjectiveText[1].SetText("square");
					_adjectiveText[2].SetText("hot");
					_adjectiveText[3].SetText("cold");
					_verbText[0].SetText("pour");
					_verbText[1].SetText("cook");
					break;
				case 4:
					_picLoc = new[]{new Point(410, 239), new Point(646.5, 301), new Point(162.5, 375.5), new Point(493, 375.5)};
					_animRegPoint = new[]{new Point(-4, 11), new Point(-0.5, 0), new Point(162.5, 5.5), new Point(-0.5, 0)};

					//text
					_adjectiveText[0].SetText("orange");
					_adjectiveText[1].SetText("purple");
					_adjectiveText[2].SetText("wet");
					_adjectiveText[3].SetText("dry");
					_verbText[0].SetText("cut");
					_verbText[1].SetText("wash");
					break;
				case 5:
					_picLoc = new[]{new Point(337, 255), new Point(630, 214), new Point(162, 24), new Point(581,112)};
					_animRegPoint = new[]{new Point(0, 0), new Point(0, 0), new Point(162, 0), new Point(0, 112)};

					_adjectiveText[0].SetText("sad");
					_adjectiveText[1].SetText("happy");
					_adjectiveText[2].SetText("asleep");
					_adjectiveText[3].SetText("awake");
					_verbText[0].SetText("walk");
					_verbText[1].SetText("sing");
					break;

				case 6:
					_picLoc = new[]{new Point(207, 0), new Point(619, -2), new Point(315, 45),new Point(357, 218)};
					_animRegPoint = new[]{new Point(0, 0), new Point(-6, -6), new Point(0, 0), new Point(34, 0)};

					_adjectiveText[0].SetText("sick");
					_adjectiveText[1].SetText("well");
					_adjectiveText[2].SetText("young");
					_adjectiveText[3].SetText("old");
					_verbText[0].SetText("sleep");
					_verbText[1].SetText("dance");
					break;

				case 7:
					_picLoc = new[]{new Point(312, 44), new Point(327, 127), new Point(675, 35), new Point(150, 88)};
					_animRegPoint = new[]{new Point(30, 0), new Point(0, 0), new Point(-2, -1), new Point(0, 0)};

					_adjectiveText[0].SetText("dirty");
					_adjectiveText[1].SetText("clean");
					_adjectiveText[2].SetText("small");
					_adjectiveText[3].SetText("large");
					_verbText[0].SetText("paint");
					_verbText[1].SetText("lock");
					break;

				case 8:
					_picLoc = new[]{new Point(349, 230), new Point(650, 153), new Point(160, 199), new Point(472, 77)};
					_animRegPoint = new[]{new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(113, -1)};

					_adjectiveText[0].SetText("blue");
					_adjectiveText[1].SetText("brown");
					_adjectiveText[2].SetText("full");
					_adjectiveText[3].SetText("empty");
					_verbText[0].SetText("open");
					_verbText[1].SetText("close");
					break;

				case 9:
					_picLoc = new[]{new Point(229, 160), new Point(449, 437), new Point(336, 141), new Point(502, 99)};
					_animRegPoint = new[]{new Point(141, 157), new Point(113, 213), new Point(45, 22), new Point(-2, 0)};

					_adjectiveText[0].SetText("short");
					_adjectiveText[1].SetText("long");
					_adjectiveText[2].SetText("wet");
					_adjectiveText[3].SetText("dry");
					_verbText[0].SetText("tear");
					_verbText[1].SetText("sew");
					break;

				case 10:
					_picLoc = new[]{new Point(495, 107), new Point(629, 288), new Point(215, 157), new Point(342, 140)};
					_animRegPoint = new[]{new Point(-2, -5), new Point(237, -2), new Point(136, 57), new Point(335, 9)};

					_adjectiveText[0].SetText("purple");
					_adjectiveText[1].SetText("orange");
					_adjectiveText[2].SetText("dirty");
					_adjectiveText[3].SetText("clean");
					_verbText[0].SetText("fold");
					_verbText[1].SetText("hang");
					break;

				case 11:
					_picLoc = new[]{new Point(400, 97.5), new Point(381, 10.7), new Point(412.8, 158.2), new Point(439, 135.7 )};
					_animRegPoint = new[]{new Point(0, 0), new Point(12, 3), new Point(0, 0), new Point(169, 122)};

					_adjectiveText[0].SetText("blue");
					_adjectiveText[1].SetText("brown");
					_adjectiveText[2].SetText("curly");
					_adjectiveText[3].SetText("straight");
					_verbText[0].SetText("smile");
					_verbText[1].SetText("blow");
					break;

				case 12:
					_picLoc = new[]{new Point(432, 436), new Point(344, 289), new Point(377, 32), new Point(310, 42)};
					_animRegPoint= new[]{new Point(85, 96), new Point(-14, -21), new Point(5, -3), new Point(54, 11)};
				
					_adjectiveText[0].SetText("big");
					_adjectiveText[1].SetText("little");
					_adjectiveText[2].SetText("long");
					_adjectiveText[3].SetText("short");
					_verbText[0].SetText("shake");
					_verbText[1].SetText("raise");
					break;

				case 13:
					_picLoc = new[]{new Point(647, 419), new Point(525, 271), new Point(165, 450), new Point(386, 441)};
					_animRegPoint= new[]{new Point(487, 399), new Point(525, 59), new Point(0, 15), new Point(386, 5)};
				
					_adjectiveText[0].SetText("low");
					_adjectiveText[1].SetText("high");
					_adjectiveText[2].SetText("slow");
					_adjectiveText[3].SetText("fast");
					_verbText[0].SetText("stop");
					_verbText[1].SetText("go");
					break;

				case 14:
					_picLoc = new[]{new Point(408, 427), new Point(165, 427), new Point(495, 265), new Point(238, 272)};
					_animRegPoint=	new[]{new Point(0, 0), new Point(1, 1), new Point(1, 266), new Point(1, 1)};
				
					_adjectiveText[0].SetText("pink");
					_adjectiveText[1].SetText("black");
					_adjectiveText[2].SetText("old");
					_adjectiveText[3].SetText("new");
					_verbText[0].SetText("fly");
					_verbText[1].SetText("float");
					break;

				case 15:
					_picLoc = new[]{new Point(372, 160), new Point(414, 363), new Point(179, 190), new Point(655, 134)};
					_animRegPoint = new[]{new Point(-13, 12), new Point(0, 0), new Point(0, 0), new Point(245, 47)};
				
					_adjectiveText[0].SetText("sick");
					_adjectiveText[1].SetText("well");
					_adjectiveText[2].SetText("full");
					_adjectiveText[3].SetText("empty");
					_verbText[0].SetText("start");
					_verbText[1].SetText("fall");
					break;

				case 16:
					_picLoc = new[]{new Point(168, 125), new Point(378, 236), new Point(408, 72), new Point(439, 314)};
					_animRegPoint	 = new[]{new Point(2, 1), new Point(12, 238), new Point(30, 62), new Point(60, 176)};
  
					_adjectiveText[0].SetText("red");
					_adjectiveText[1].SetText("yellow");
					_adjectiveText[2].SetText("high");
					_adjectiveText[3].SetText("low");
					_verbText[0].SetText("write");
					_verbText[1].SetText("draw");
					break;

				case 17:
					_picLoc = new[]{new Point(580,345), new Point(174, 310), new Point(383, 484), new Point(375, 6)};
					_animRegPoint	 = new[]{new Point(-2, 4), new Point(18, 2), new Point(383, 0), new Point(25, -2)};
				
					_adjectiveText[0].SetText("square");
					_adjectiveText[1].SetText("round");
					_adjectiveText[2].SetText("old");
					_adjectiveText[3].SetText("new");
					_verbText[0].SetText("roll");
					_verbText[1].SetText("break");
					break;

				case 18:
					_picLoc = new[]{new Point(373.0, 506.0), new Point(149.0, 308.0), new Point(714.0, 276.0), new Point(145.0, 448)};
					_animRegPoint	 = new[]{new Point(0, 0), new Point(38, 309), new Point(139, 29), new Point(5, 55)};
				
					_adjectiveText[0].SetText("green");
					_adjectiveText[1].SetText("white");
					_adjectiveText[2].SetText("tall");
					_adjectiveText[3].SetText("short");
					_verbText[0].SetText("kick");
					_verbText[1].SetText("grow");
					break;

				case 19:
					_picLoc = new[]{new Point(559.0, 126.0), new Point(256.0, 431.0), new Point(655.0, 5.0), new Point(419.0, 101.0)};
					_animRegPoint = new[]{new Point(561.0, 6.0), new Point(0.0, 9.0), new Point(157.5, 10.0), new Point(0.5, -1.0)};

					_adjectiveText[0].SetText("slow");
					_adjectiveText[1].SetText("fast");
					_adjectiveText[2].SetText("sad");
					_adjectiveText[3].SetText("happy");
					_verbText[0].SetText("hide");
					_verbText[1].SetText("drink");
					break;

				case 20:
					_picLoc = new[]{new Point(563.0, 142.0), new Point(160.0, 32.0), new Point(498.0, 162.0), new Point(452.0, 14.0)};
					_animRegPoint	 = new[]{new Point(0, 0), new Point(1, 0), new Point(498, -172), new Point(-1, 14)};
				
					_adjectiveText[0].SetText("yellow");
					_adjectiveText[1].SetText("red");
					_adjectiveText[2].SetText("asleep");
					_adjectiveText[3].SetText("awake");
					_verbText[0].SetText("crawl");
					_verbText[1].SetText("climb");
					break;
				case 21:
					_picLoc = new[]{new Point(162.0, 415.0), new Point(254.0, 262.0), new Point(148.0, 10.0), new Point(388.0, 260.0)};
					_animRegPoint	 = new[]{new Point(11, 12), new Point(-21, 35), new Point(-233, -249), new Point(388, 260)};

					_adjectiveText[0].SetText("rough");
					_adjectiveText[1].SetText("smooth");
					_adjectiveText[2].SetText("wide");
					_adjectiveText[3].SetText("narrow");
					_verbText[0].SetText("look");
					_verbText[1].SetText("mark");
					break;
				case 22:
					_picLoc = new[]{new Point(158.0, 10.0), new Point(495.0, 8.0), new Point(310.0, 0.0), new Point(666.0, 13.0)};
					_animRegPoint = new[]{new Point(8.0, 4.0), new Point(20.0, 8.0), new Point(6.0, 0.0), new Point(24.0, 14.0)};

					_adjectiveText[0].SetText("dark");
					_adjectiveText[1].SetText("light");
					_adjectiveText[2].SetText("warm");
					_adjectiveText[3].SetText("cool");
					_verbText[0].SetText("set");
					_verbText[1].SetText("melt");
					break;
				case 23:
					_picLoc	= new[]{new Point(212, 33), new Point(671, 215), new Point(453, 220), new Point(149, 82)};
					_animRegPoint = new[]{new Point(-116, -323), new Point(3, -180), new Point(453, 220), new Point(0, -317)};

					_adjectiveText[0].SetText("open");
					_adjectiveText[1].SetText("closed");
					_adjectiveText[2].SetText("front");
					_adjectiveText[3].SetText("back");
					_verbText[0].SetText("leave");
					_verbText[1].SetText("enter");
					break;
				case 24:
					_picLoc = new[]{new Point(200, 252), new Point(599, 100), new Point(216, 363), new Point(455, 171)};
					_animRegPoint = new[]{new Point(0, -101), new Point(5, 6), new Point(-3, 266), new Point(254, 81)};

					_adjectiveText[0].SetText("same");
					_adjectiveText[1].SetText("different");
					_adjectiveText[2].SetText("together");
					_adjectiveText[3].SetText("apart");
					_verbText[0].SetText("bend");
					_verbText[1].SetText("touch");
					break;
				case 25:
					_picLoc = new[]{new Point(511, 263), new Point(150, 91), new Point(272, 326), new Point(496, 117)};
					_animRegPoint	= new[]{new Point(511, 263), new Point(150, 91), new Point(272, 326), new Point(2, 23)};

					_adjectiveText[0].SetText("many");
					_adjectiveText[1].SetText("few");
					_adjectiveText[2].SetText("male");
					_adjectiveText[3].SetText("female");
					_verbText[0].SetText("point");
					_verbText[1].SetText("read");
					break;
			}
		}
	}
}
