/*
 * Runs a rhyming game of five rounds. In each round the learner drags a line between a target
 * word's window and one of three shuffled picture icons. Each state method is called repeatedly by
 * StateManager and branches on its Interaction counter: Introduction loads the background and lock
 * artwork and plays instructions, then Game loads that round's assets and enables input. The press
 * handlers draw the line, and EndIconDrag sends the result to Correct or Incorrect. Incorrect
 * explains the mistake and returns to Game. Correct scores the round, closes the door, frees the
 * round's sprites and loops until the finale reports the score. _timesThrough chooses the asset
 * names, the window and the door for each round, and _incorrectResponse and _canAddBoosterBits
 * carry the scoring of the current round between states.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using AudioRequirement = Imagine.Interface.Enum.AudioRequirement;

namespace Imagine.Activities.IdentifyRhymingWords {
   [ProductFeature(Product.Imagine)]
   [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.Public)]
   public class IdentifyRhymingWords : Activity {
      #region Constants

      /// <summary>
      /// State identifiers used by the [State] attributes and GoToState; Incorrect also passes
      /// Correct's value 4 to GoToInteraction, where it acts as an interaction number inside Game.
      /// </summary>
      protected const int Introduction = 1;
      protected const int Game = 2;
      protected const int Incorrect = 3;
      protected const int Correct = 4;

      /// <summary>
      /// ZIndex values for the sprite groups, from the background (1) up to the answer icons (5).
      /// </summary>
      private const int BackgroundLayer = 1;
      private const int WindowLayer = 2;
      private const int TargetLayer = 3;
      private const int LockAnimLayer = 4;
      private const int IconBaseLayer = 5;
      /// <summary>
      /// Number of rounds; it also sets how many windows and reward clips are made and is the
      /// denominator of the reported score.
      /// </summary>
      private const int TotalTimesThrough = 5;

      #endregion

      #region Fields

      #region Locks

      /// <summary>
      /// Fixed positions for the lock artwork, matched by index to the lists built in
      /// InitializeLocks: one wheel, two grates, five doors and six bars.
      /// </summary>
      private readonly Point WheelLocation = new Point(587, 216);
      private readonly List<Point> GrateLocations = new List<Point>{
                                                                      new Point(361.95,  59.45),
                                                                      new Point(361.95, 415.40)
                                                                   };
      private readonly List<Point> DoorLocations =  new List<Point>{
                                                                      new Point(202.00,  44.00),
                                                                      new Point(429.95,  72.00),
                                                                      new Point(433.95, 394.95),
                                                                      new Point(204.00, 428.95),
                                                                      new Point(252.00, 236.00)
                                                                   };
      private readonly List<Point> BarLocations = new List<Point>{   
                                                                      new Point(374.95,  27.50),
                                                                      new Point(425.45, 232.00),
                                                                      new Point(400.45, 555.45),
                                                                      new Point(174.00, 200.00),
                                                                      new Point(405.95, 273.00),
                                                                      new Point(759.95, 208.95)
                                                                 };
      /// <summary>
      /// One position per window; Game interaction 1 indexes this list by window number, so it
      /// needs at least TotalTimesThrough entries.
      /// </summary>
      private readonly List<Point> WindowLocations = new List<Point>{              
                                                                      new Point(204.00,  43.00),
                                                                      new Point(431.00,  73.00),
                                                                      new Point(432.00, 394.00),
                                                                      new Point(204.00, 426.00),
                                                                      new Point(250.00, 235.00)
                                                                 };

      /// <summary>
      /// Three answer slots stacked at x 85, 150 apart vertically; after the shuffle, icon i goes
      /// to slot i.
      /// </summary>
      private readonly List<Point> IconLocations = new List<Point> { 
                                                                      new Point( 85.00, 150.00),
                                                                      new Point( 85.00, 300.00),
                                                                      new Point( 85.00, 450.00)
                                                                   };

      private IGraphic _locksBGMiddle;
      private IGraphic _locksBGTop;
      private List<IAnimation> _lockBars;
      private List<IAnimation> _lockDoors;
      private List<IAnimation> _lockGrates;
      private IAnimation _locksDoorOpen;
      private IAnimation _locksWheel;
      /// <summary>
      /// Timer that starts the bar and grate animations for a door with a delay of 300; each
      /// OpenNextDoor call disposes the previous one before replacing it.
      /// </summary>
      private IActivityTimer _secondaryAction;
      #endregion

      #region Objects

      private SpriteConnectingLine _connectingLine;
      private List<IGraphic> _sIcons;
      private List<IGraphic> _sWindows;
      private IGraphic _sBackground;
      private IGraphic _sOldWindow;
      private IGraphic _sTargetWindow;
      private IGraphic _sTargetIcon;
      /// <summary>
      /// Sprite where the current press started, with the target icon already mapped to its window;
      /// DragFromIcon and EndIconDrag read it.
      /// </summary>
      private IGraphic _clickedIcon;
      private List<IAudio> _iconAudios;
      private List<IAudio> _audioSuffixes;
      private List<IAudio> _rewardAudios;
      private IAudio _open;
      private IAudio _closeOpen;
      private IAudio _bigOpen;
      private IAudio _targetAudio;
      private IAudio _targetAudioSuffix;
      private IAudio _instruct1;
      private IAudio _instruct2;
      /// <summary>
      /// Built from Instruct3, the target word and Instruct3b, where both instruction parts are
      /// optional; the audio handlers detect it by the record name "Instruct3".
      /// </summary>
      private AudioSequence _instruct3;
      private IAudio _instruct4;
      private IAudio _instruct6;
      private IAudio _instruct9;
      private IAudio _instruct10;
      private IAudio _instruct11;
      private IAudio _instruct12;
      private IAudio _instruct13;
      private IAudio _instruct14;

      #endregion

      #region GameValues
      
      /// <summary>
      /// Rounds answered right with no earlier wrong answer; reported as the numerator of the final
      /// score.
      /// </summary>
      private short _masteredWords;
      /// <summary>
      /// Cleared by a second wrong answer in a round so that Correct awards no booster bit; both
      /// flags are reset in Correct interaction 8 before the next round.
      /// </summary>
      private bool _canAddBoosterBits = true;
      private bool _incorrectResponse;
      /// <summary>
      /// One-based round number: 1 to 5 while playing, 6 once the last round is finished.
      /// </summary>
      private int _timesThrough;

      #endregion

      #region TemporaryValues

      /// <summary>
      /// Where the current press began; EndIconDrag sets it to SpriteConstants.OffscreenLocation to
      /// mark that no drag is in progress.
      /// </summary>
      private Point _pressBeganPoint;
      
      #endregion

      #endregion

      #region Properties

      /// <summary>
      /// Protected accessors that give derived activities the line, the target window and the icon
      /// list.
      /// </summary>
      protected SpriteConnectingLine _ConnectingLine {
         get { return _connectingLine; }
      }

      protected IGraphic STargetWindow {
         get { return _sTargetWindow; }
      }

      protected List<IGraphic> _SIcons {
         get { return _sIcons; }
      }

      #endregion
      
      #region Constructor

      public IdentifyRhymingWords(ActivityDependencies dependencies) : base(dependencies) { }

      #endregion

      #region Methods

      #region Setup

      /// <summary>
      /// Starts play at round 1 with no mastered words.
      /// </summary>
      protected override void Init() {
         _timesThrough = 1;
         _masteredWords = 0;
      }

      /// <summary>
      /// Interaction 0 loads the assets, 1 places them and waits for Instruct1, 2 waits for
      /// Instruct2 and 3 moves to Game.
      /// </summary>
      [State(Introduction)]
      public void State1_Introduction() {
         switch (StateManager.Interaction) {
               case 0:
                  // A random number from RandomFactory chooses which of the numbered backgrounds
                  // is shown.
                  _sBackground = InitializeGraphic("Background" + RandomFactory.Next(1, 6));
                  InitializeLocks();
                  _instruct1 = InitializeAudio("Instruct1", AudioType.Sound);
                  _instruct2 = InitializeAudio("Instruct2");
                  break;
               case 1:
                  _sBackground.Location = Point.Origin;
                  _sBackground.ZIndex = BackgroundLayer;
                  PlaceLocks();
                  StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                  break;
               case 2:
                  StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                  break;

               case 3:
                  StateManager.GoToState(Game);
                  break;

               // Any interaction past the handled cases repeats itself, so the state idles until
               // something calls GoToState.
               default:
                  StateManager.RepeatInteraction();
                  break;
         }
      }

      /// <summary>
      /// Interaction 0 loads the round's assets, 1 lays out the windows and builds the line, 2
      /// opens the door, 3 places the icons, 4 plays the prompt and 5 enables input. Incorrect
      /// re-enters at 4.
      /// </summary>
      [State(Game)]
      public void State2_Game() {
         switch (StateManager.Interaction) {
            case 0:
               _sIcons = new List<IGraphic>();
               _iconAudios = new List<IAudio>();
               _audioSuffixes = new List<IAudio>();
               // Asset names use the round and the icon number: in round 2 this loads icon2.1 to
               // icon2.3 with matching audio and suffix clips. Only the first-loaded icon gets
               // Vars["Correct"] set to true. The handlers capture correspondingSprite, a local
               // made anew in each pass, because the for-loop variable i is shared by every pass
               // and would be 4 by the time a handler ran.
               for (var i = 1; i <= 3; i++) {
                  _sIcons.Add(InitializeGraphic("icon" + _timesThrough + "." + i));
                  IGraphic correspondingSprite = _sIcons[i - 1];
                  correspondingSprite.Vars["Correct"] = (i - 1 == 0);
                  _iconAudios.Add(InitializeAudio("audio" + _timesThrough + "." + i, AudioType.Sound));

                  _iconAudios[i - 1].Started += (s, e) => correspondingSprite.Highlight();
                  _iconAudios[i - 1].Stopped += (s, e) => correspondingSprite.Unhighlight();

                  _audioSuffixes.Add(InitializeAudio("audioSuffix" + _timesThrough + "." + i, AudioType.Sound));
               }

               // Taken before the shuffle in interaction 1, so it stays the suffix of the
               // first-loaded word.
               _targetAudioSuffix = _audioSuffixes[0];
               _sWindows = new List<IGraphic>();
               // A fresh set of five windows is made each round, and windows for finished rounds
               // are hidden; in round 3, indexes 0 and 1 are hidden and index 2 becomes the target
               // window.
               for (var i = 0; i < TotalTimesThrough; i++) {
                  _sWindows.Add(InitializeGraphic("window_back"));
                  if (i + 1 < _timesThrough) {
                     _sWindows[i].Visible = false;
                  }
               }
               _sTargetIcon = InitializeGraphic("target" + _timesThrough);
               _sTargetWindow = _sWindows[_timesThrough - 1];
               // The target icon is parented to its window; interaction 1 positions it at the
               // window's centre.
               _sTargetIcon.ChangeParentTo(_sTargetWindow, false);
               _targetAudio = InitializeAudio("target" + _timesThrough, AudioType.Sound);
               _targetAudio.Started += (s, e) => _sTargetIcon.Highlight();
               _targetAudio.Stopped += (s, e) => _sTargetIcon.Unhighlight();
               _instruct3 = InitializeAudioSequence(InitializeAudio("Instruct3", requirement: AudioRequirement.Optional), _targetAudio, InitializeAudio("Instruct3b", requirement: AudioRequirement.Optional));
               _instruct4 = InitializeAudio("Instruct4");
               _instruct6 = InitializeAudio("Instruct6");
               _instruct9 = InitializeAudio("Instruct9");
               _instruct10 = InitializeAudio("Instruct10", AudioType.Sound);
               _instruct11 = InitializeAudio("Instruct11");
               _instruct12 = InitializeAudio("Instruct12");
               _instruct13 = InitializeAudio("Instruct13");
               _open = InitializeAudio("open", AudioType.Fx);
               _closeOpen = InitializeAudio("closeopen", AudioType.Fx);
               _bigOpen = InitializeAudio("bigopen", AudioType.Fx);
               _rewardAudios = new List<IAudio>();
               // Each of the five slots gets a random reward clip, so repeats are possible;
               // Correct plays slot _timesThrough - 1.
               for (var i = 0; i < TotalTimesThrough; i++) {
                  _rewardAudios.Add(InitializeAudio("reward" + RandomFactory.Next(1, 11), AudioType.Sound));
               }
               break;
            case 1:
               for (var i = 0; i < _sWindows.Count; i++) {
                  _sWindows[i].Location = WindowLocations[i];
                  _sWindows[i].ZIndex = WindowLayer;
               }

               // Storing the target clip on the window lets StartedPressOnIcon and DragFromIcon
               // play the target word when the window is pressed or reached.
               _sTargetWindow.Vars["Audio"] = _targetAudio;
               _sTargetIcon.ZIndex = TargetLayer;
               _sTargetIcon.HighlightEffect = new TintEffect { TintColor = new Color(64, 128, 255) };
               // The registration point and the location are both set to centre points, so the
               // icon's centre lies at the window's centre.
               _sTargetIcon.RegPoint = new Point(_sTargetIcon.Width / 2, _sTargetIcon.Height / 2);
               _sTargetIcon.Location = new Point(_sTargetWindow.Width / 2, _sTargetWindow.Height / 2);
               _sTargetWindow.Enable();
               _sTargetIcon.Enable();

               // Built before the shuffle, so the icon passed on its own is still the first-loaded
               // one, marked Correct, and the other two go in the array.
               _connectingLine = new SpriteConnectingLine(InitializeRectangleSprite(), _sTargetWindow, _sIcons[0], new ISprite[] { _sIcons[1], _sIcons[2] }, 7);
               // The shuffle is given the audio and suffix lists as well; interaction 3 pairs
               // _sIcons[i] with _iconAudios[i] and _audioSuffixes[i] by index.
               _sIcons.Shuffle(_iconAudios, _audioSuffixes, RandomFactory);
               break;

            case 2:
               OpenNextDoor();
               break;

            case 3:
               // _sOldWindow is null in round 1; later it holds the placeholder made in Correct
               // interaction 7.
               if (_sOldWindow != null) {
                  _sOldWindow.Dispose();
               }
               // Each icon gets its word and suffix clips for press feedback and Incorrect's
               // explanation, then takes the slot matching its position after the shuffle.
               for (var i = 0; i < _sIcons.Count; i++) {
                  _sIcons[i].Vars["Audio"] = _iconAudios[i];
                  _sIcons[i].Vars["AudioSuffix"] = _audioSuffixes[i];
                  _sIcons[i].Location = IconLocations[i];
                  _sIcons[i].ZIndex = IconBaseLayer;
                  
                  _sIcons[i].RegPoint = new Point(_sIcons[i].NaturalWidth / 2, _sIcons[i].NaturalHeight / 2);
                  _sIcons[i].HighlightEffect = new TintEffect { TintColor = new Color(64, 128, 255) };
                  _sIcons[i].Enable();
               }

               break;

            case 4:
               // Started without WaitFor; while it plays, AudioManager_AudioStarted makes the
               // enabled icons flash.
               AudioManager.PlayInstruction(_instruct3);
               break;

            case 5:
               EnableUserInput(15000, false);
               break;

            default:
               StateManager.RepeatInteraction();
               break;
         }
      }

      /// <summary>
      /// The first wrong answer in a round only sets _incorrectResponse. A second or later one adds
      /// a yellow booster bit and blocks the round's reward, so wrong, wrong, right earns yellow
      /// here and nothing in Correct.
      /// </summary>
      [State(Incorrect)]
      public void State3_IncorrectChoice() {
         switch (StateManager.Interaction) {
            case 0:
               if (_incorrectResponse) {
                  RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                  _canAddBoosterBits = false;
               } else {
                  _incorrectResponse = true;
               }
               DisableUserInput();
               StateManager.WaitFor(AudioManager.Play(_targetAudio));
               break;

            case 1:
               // ChosenSprite is the sprite the line ended on; the as-cast skips playback when its
               // Audio entry is not a clip.
               var chosenAudio = _connectingLine.ChosenSprite.Vars["Audio"] as IAudio;
               if (chosenAudio != null) {
                  StateManager.WaitFor(AudioManager.Play(chosenAudio));
               }
               break;

            case 2:
               // The wrong choice is disabled if it supports graying; UnhighlightAllIcons then
               // leaves it alone.
               var grayable = _connectingLine.ChosenSprite as IGrayable;
               if (grayable != null) {
                  grayable.Disable();
               }
               _connectingLine.CleanUpLine();
               StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
               break;

            case 3:
               // Plays the correct word's suffix and then the chosen word's suffix, so the two can
               // be compared.
               StateManager.WaitFor(AudioManager.Play(_targetAudioSuffix));
               break;

            case 4:
               var chosenAudioSuffix = _connectingLine.ChosenSprite.Vars["AudioSuffix"] as IAudio;
               if (chosenAudioSuffix != null) {
                  StateManager.WaitFor(AudioManager.Play(chosenAudioSuffix));
               }
               break;

            case 5:
               StateManager.WaitFor(AudioManager.PlayInstruction(_instruct11));
               break;

            case 6:
               StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
               break;

            // Returns to Game with Correct's value 4 as the interaction number, which replays the
            // Instruct3 prompt and then re-enables input without reloading the round.
            case 7:
               StateManager.GoToState(Game);
               StateManager.GoToInteraction(Correct);
               break;

            default:
               StateManager.RepeatInteraction();
               break;
         }
      }

      /// <summary>
      /// Scores and rewards the round, closes its door, advances _timesThrough and frees the
      /// round's sprites. After round 5 it plays the lock finale, reports the score and enables
      /// input.
      /// </summary>
      [State(Correct)]
      public void State4_CorrectChoice() {
         switch (StateManager.Interaction) {
            case 0:
               // Scoring: no wrong answer gives RedPlus and a mastered word, one wrong answer
               // gives RedMinus, and two or more give nothing because _canAddBoosterBits is false.
               if (_incorrectResponse == false && _canAddBoosterBits) {
                  RewardManager.AddBoosterBit(BoosterBitColor.RedPlus);
                  _masteredWords++;
               }
               if (_incorrectResponse && _canAddBoosterBits) {
                  RewardManager.AddBoosterBit(BoosterBitColor.RedMinus);
               }
               DisableUserInput();
               StateManager.WaitFor(AudioManager.Play(_rewardAudios[_timesThrough - 1]));
               break;

            case 1:
               StateManager.WaitFor(AudioManager.Play(_targetAudio));
               break;

            case 2:
               StateManager.WaitFor(AudioManager.Play((IAudio)(_connectingLine.ChosenSprite.Vars["Audio"])));
               break;

            case 3:
               StateManager.WaitFor(AudioManager.PlayInstruction(_instruct12));
               break;

            case 4:
               StateManager.WaitFor(AudioManager.Play(_targetAudioSuffix));
               break;

            case 5:
               StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9));
               break;

            case 6:
               // CloseNextDoor runs before the increment in interaction 7, so it still sees the
               // round just played.
               _ConnectingLine.CleanUpLine();
               CloseNextDoor();
               break;

            case 7:
               // After the increment, index _timesThrough - 2 is the window of the finished round:
               // finishing round 2 makes _timesThrough 3 and reads _sWindows[1]. The placeholder
               // stays at that spot after the windows are disposed.
               _timesThrough++;
               _sIcons.ForEach(icon => icon.Dispose());
               _sIcons.Clear();
               _sIcons = null;
               _iconAudios.Clear();
               _iconAudios = null;
               _audioSuffixes.Clear();
               _audioSuffixes = null;

               _sOldWindow = InitializeGraphic("window_back");
               _sOldWindow.Location = _sWindows[_timesThrough - 2].Location;
               _sOldWindow.ZIndex = WindowLayer;

               _sWindows.ForEach(window => window.Dispose());
               _sWindows.Clear();
               _sWindows = null;
               STargetWindow.Dispose();

               // The reward clips are kept after the last round because interaction 12 picks one
               // of them at random.
               if (_timesThrough <= TotalTimesThrough) {
                  _rewardAudios.Clear();
                  _rewardAudios = null;
               }
               break;

            case 8:
               if (_sOldWindow != null) {
                  _sOldWindow.Dispose();
               }
               // With rounds left, the round flags are reset and Game restarts at interaction 0 to
               // load the next set. After round 5, the last door, the wheel, the sixth bar and the
               // open-door animation play in turn.
               if (_timesThrough > TotalTimesThrough) {
                  _lockDoors[4].Play(true, 8);
                  AudioManager.PlaySfx(_bigOpen);
                  StateManager.WaitFor(_locksWheel.Play(true));
               } else {
                  _canAddBoosterBits = true;
                  _incorrectResponse = false;
                  StateManager.GoToState(Game);
               }
               break;

            case 9:
               // The sixth bar is played only here; bars 1 to 5 are started by the timer
               // callbacks.
               StateManager.WaitFor(_lockBars[5].Play(true));
               break;

            case 10:
               // The door-open animation replaces the middle lock background while it plays.
               _locksDoorOpen.Visible = true;
               _locksBGMiddle.Visible = false;
               StateManager.WaitFor(_locksDoorOpen.Play(true));
               break;

            case 11:
               _locksDoorOpen.Visible = false;
               StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10));
               break;

            case 12:
               // Next(0, Count) is used as an index into the five kept reward clips.
               StateManager.WaitFor(AudioManager.Play(_rewardAudios[RandomFactory.Next(0, _rewardAudios.Count)]));
               break;

            case 13:
               // Instruct14 is loaded only here, so the BoosterBits highlight in the audio
               // handlers applies only in the finale.
               _instruct14 = InitializeAudio("Instruct14");
               break;

            case 14:
               // The score pairs the mastered count with the round total: three first-try rounds
               // report {3, 5} under "Phonemic_Rhyming".
               var percentCorrect = new Dictionary<string, short[]>
                    {
                        {
                            "Phonemic_Rhyming", new short[] { _masteredWords, TotalTimesThrough }
                        }
                    };
               SetPercentageScoresData(percentCorrect);
               // The report button and its instruction depend on IsPrintingEnabled; the booster
               // bits button is enabled in every case.
               if (IsPrintingEnabled) {
                  NavBar.EnableButton(NavBarButton.ReLearningReport, false);
                  StateManager.WaitFor(AudioManager.PlayInstruction(_instruct13));
               }
               NavBar.EnableButton(NavBarButton.BoosterBits, false);
               EnableUserInput(15000, false);
               break;

            case 15:
               StateManager.WaitFor(AudioManager.PlayInstruction(_instruct14));
               break;

            default:
               StateManager.RepeatInteraction();
               break;
         }
      }
      
      #endregion

      #region Input

      /// <summary>
      /// Only icons, the target window or the target icon start a drag, and only while input is
      /// enabled. The target icon is mapped to its window, so the line always anchors on the
      /// window. The base handler runs in every case.
      /// </summary>
      public override void PressBegan(Point pressPoint, ISprite sprite) {
         if (UserInput.IsEnabled) {
            var correspondingSprite = sprite as IGraphic;
            if (correspondingSprite != null && ((_SIcons != null && _SIcons.Contains(correspondingSprite)) || STargetWindow == correspondingSprite || _sTargetIcon == correspondingSprite)) {
               if (correspondingSprite == _sTargetIcon) {
                  correspondingSprite = STargetWindow;
               }
               StartedPressOnIcon(pressPoint, correspondingSprite);
            }
         }
         base.PressBegan(pressPoint, sprite);
      }

      /// <summary>
      /// Records where the press started and plays the pressed sprite's clip, if it has one.
      /// </summary>
      private void StartedPressOnIcon(Point pressPoint, IGraphic icon) {
         if (icon != null) {
            _clickedIcon = icon;
            _pressBeganPoint = pressPoint;
            var chosenSprite = icon.Vars["Audio"] as IAudio;
            if (chosenSprite != null) {
               AudioManager.Play(chosenSprite);
            }
         }
      }

      /// <summary>
      /// Acts only while a press is active, meaning the start point is not the offscreen sentinel
      /// and a sprite was recorded.
      /// </summary>
      public override void PressMoved(Point pressPoint, ISprite sprite) {
         if (UserInput.IsEnabled) {
            var correspondingSprite = sprite as IGraphic;
            if (_pressBeganPoint != SpriteConstants.OffscreenLocation && _clickedIcon != null) {
               if (correspondingSprite == _sTargetIcon) {
                  correspondingSprite = STargetWindow;
               }
               DragFromIcon(pressPoint, correspondingSprite);
            }
         }
         base.PressMoved(pressPoint, sprite);
      }

      /// <summary>
      /// The line starts only once the pointer is more than 10 from the press point: a move of (6,
      /// 8) is exactly 10 and starts nothing, while (6, 9) is about 10.8 and starts it. A sprite is
      /// highlighted and its word played only if it is a valid other end of the line (window to
      /// icon, or icon to window) and is not already highlighted, so the clip plays once each time
      /// the pointer enters it. Moving over no sprite clears every highlight.
      /// </summary>
      private void DragFromIcon(Point pressPoint, IGraphic icon) {
         var distLine = pressPoint - _pressBeganPoint;
         var distance = Math.Sqrt(distLine.X * distLine.X + distLine.Y * distLine.Y);
         if (distance > 10) {
            if (!_ConnectingLine.IsStarted) {
               _ConnectingLine.StartLine(_pressBeganPoint, _clickedIcon);
            }
            _ConnectingLine.UpdateLine(pressPoint);
            if (icon != null) {
               if ((((_clickedIcon == STargetWindow && _sIcons.Contains(icon)) || (_sIcons.Contains(_clickedIcon) && icon == STargetWindow)) && !icon.IsHighlighted)) {
                  icon.Highlight();
                  var chosenSprite = icon.Vars["Audio"] as IAudio;
                  if (chosenSprite != null) {
                     AudioManager.Play(chosenSprite);
                  }
               }
            } else {
               UnhighlightAllIcons();
            }
         }
      }

      public override void PressEnded(Point pressPoint, ISprite sprite) {
         if (UserInput.IsEnabled) {
            var correspondingSprite = sprite as IGraphic;
            if (_pressBeganPoint != SpriteConstants.OffscreenLocation && _clickedIcon != null) {
               if (correspondingSprite == _sTargetIcon) {
                  correspondingSprite = STargetWindow;
               }
               EndIconDrag(correspondingSprite);
            }
         }
         base.PressEnded(pressPoint, sprite);
      }

      /// <summary>
      /// EndLine gives a nullable result: true goes to Correct, false goes to Incorrect, and null
      /// discards the line and stays in the state. The press sentinel is reset in every case.
      /// </summary>
      private void EndIconDrag(IGraphic icon) {
         var ret = _ConnectingLine.EndLine(icon);
         _pressBeganPoint = SpriteConstants.OffscreenLocation;
         if (ret != null) {
            var newState = ret.Value ? Correct : Incorrect;
            StateManager.GoToState(newState);
         } else {
            _ConnectingLine.CleanUpLine();
         }
      }
      
      /// <summary>
      /// Grayed icons are skipped, so the highlight state of an eliminated choice is left as it is.
      /// </summary>
      private void UnhighlightAllIcons() {
         STargetWindow.Unhighlight();
         foreach (var icon in _sIcons) {
            if (!icon.IsGrayed) {
               icon.Unhighlight();
            }
         }
      }
      #endregion

      #region EventMethods

      /// <summary>
      /// Instruct3 is matched by record name, because _instruct3 is a sequence and the event
      /// reports its parts. The enabled icons flash while it plays, and Instruct13 and Instruct14
      /// highlight their nav buttons.
      /// </summary>
      public override void AudioManager_AudioStarted(object sender, AudioEventArgs e) {
         if (e.AudioRecord.Name == "Instruct3") {
            foreach (var icon in _sIcons) {
               if (icon.IsEnabled) {
                  icon.StartFlashing();
               }
            }
         }
         if (e.Audio == _instruct13) {
            NavBar.Highlight(NavBarButton.ReLearningReport);
         }
         if (e.Audio == _instruct14) {
            NavBar.Highlight(NavBarButton.BoosterBits);
         }
      }

      /// <summary>
      /// Reverses AudioManager_AudioStarted: it stops the flashing and removes the nav button
      /// highlights when the same clips stop.
      /// </summary>
      public override void AudioManager_AudioStopped(object sender, AudioEventArgs e) {
         if (e.AudioRecord.Name == "Instruct3") {
            foreach (var icon in _sIcons) {
               if (icon.IsEnabled) {
                  icon.StopFlashing();
               }
            }
         }
         if (e.Audio == _instruct13) {
            NavBar.Unhighlight(NavBarButton.ReLearningReport);
         }
         if (e.Audio == _instruct14) {
            NavBar.Unhighlight(NavBarButton.BoosterBits);
         }
      }
      
      #endregion

      #region Locks

      /// <summary>
      /// Builds six bars, five doors and two grates with _locksBGMiddle as the second argument,
      /// then the top layer and wheel. The list sizes must match the location lists and the counts
      /// used in PlaceLocks.
      /// </summary>
      private void InitializeLocks() {
         _locksBGMiddle = InitializeGraphic("locks_bg_middle");

         _lockBars = new List<IAnimation>();
         for (var i = 1; i <= 6; i++) {
            _lockBars.Add(InitializeAnimation("locks_bar" + i, _locksBGMiddle));
         }
         _lockDoors = new List<IAnimation>();
         for (var i = 1; i <= 5; i++) {
            _lockDoors.Add(InitializeAnimation("locks_door" + i, _locksBGMiddle));
         }
         _lockGrates = new List<IAnimation>();
         for (var i = 1; i <= 2; i++) {
            _lockGrates.Add(InitializeAnimation("locks_grate" + i, _locksBGMiddle));
         }
         _locksBGTop = InitializeGraphic("locks_bg_top", _locksBGMiddle);

         _locksWheel = InitializeAnimation("locks_wheel", _locksBGTop);
         _locksDoorOpen = InitializeAnimation("locks_door_open");
      }

      /// <summary>
      /// The loop counts 6, 5 and 2 are literals and must stay equal to the lengths of the
      /// animation and location lists.
      /// </summary>
      private void PlaceLocks() {
         _locksBGMiddle.Location = new Point(0, 0);
         _locksBGMiddle.ZIndex = LockAnimLayer;
         for (var i = 0; i < 6; i++) {
            _lockBars[i].Location = BarLocations[i];
         }
         for (var i = 0; i < 5; i++) {
            _lockDoors[i].Location = DoorLocations[i];
         }
         for (var i = 0; i < 2; i++) {
            _lockGrates[i].Location = GrateLocations[i];
         }
         _locksBGTop.Location = new Point(0, 0);
         _locksWheel.Location = WheelLocation;
         _locksDoorOpen.Location = new Point(0, 0);
         _locksDoorOpen.ZIndex = LockAnimLayer;
         _locksDoorOpen.Visible = false;
      }

      /// <summary>
      /// Round 1 plays the first door with 3 and 6. Round r from 2 to 5 plays door r - 1 with 4 and
      /// 8, and the next OpenNextDoor continues that door from 6 or 8 with -1.
      /// </summary>
      private void CloseNextDoor() {
         if (_timesThrough == 1) {	//going from 1st to 2nd
            StateManager.WaitFor(_lockDoors[0].Play(true, 3, 6));
         } else {	//going from 2nd to 3rd (4th, 5th)
            StateManager.WaitFor(_lockDoors[_timesThrough - 1].Play(true, 4, 8));
         }
         AudioManager.PlaySfx(_open);
      }

      /// <summary>
      /// Round 1 plays door 0 with 0 and 3 and the open sound. Round r from 2 to 5 continues door r
      /// - 2, starts door r - 1 with 0 and 4 and plays closeopen. Every branch disposes the
      /// previous timer and schedules that round's bar callback; round values outside 1 to 5 do
      /// nothing.
      /// </summary>
      private void OpenNextDoor() {
         if (_timesThrough == 1) {	// 1st => 2nd
            StateManager.WaitFor(_lockDoors[0].Play(true, 0, 3));
            if (_secondaryAction != null) {
               _secondaryAction.Dispose();
            }
            _secondaryAction = Factory.ActivityTimerFactory.Create(300, Bar1AndGrate1);
            _secondaryAction.Start();
            AudioManager.PlaySfx(_open);
         } else if (_timesThrough == 2) {	// 2nd => 3rd
            StateManager.WaitFor(_lockDoors[0].Play(true, 6, -1));
            StateManager.WaitFor(_lockDoors[1].Play(true, 0, 4));
            if (_secondaryAction != null) {
               _secondaryAction.Dispose();
            }
            _secondaryAction = Factory.ActivityTimerFactory.Create(300, Bar2);
            _secondaryAction.Start();
            AudioManager.PlaySfx(_closeOpen);
         } else if (_timesThrough == 3) {	// 3rd => 4th
            StateManager.WaitFor(_lockDoors[1].Play(true, 8, -1));
            StateManager.WaitFor(_lockDoors[2].Play(true, 0, 4));
            if (_secondaryAction != null) {
               _secondaryAction.Dispose();
            }
            _secondaryAction = Factory.ActivityTimerFactory.Create(300, Bar3AndGrate2);
            _secondaryAction.Start();
            AudioManager.PlaySfx(_closeOpen);
         } else if (_timesThrough == 4) {	// 4th => 5th
            StateManager.WaitFor(_lockDoors[2].Play(true, 8, -1));
            StateManager.WaitFor(_lockDoors[3].Play(true, 0, 4));
            if (_secondaryAction != null) {
               _secondaryAction.Dispose();
            }
            _secondaryAction = Factory.ActivityTimerFactory.Create(300, Bar4);
            _secondaryAction.Start();
            AudioManager.PlaySfx(_closeOpen);
         } else if (_timesThrough == 5) {	// 5th => 6th
            StateManager.WaitFor(_lockDoors[3].Play(true, 8, -1));
            StateManager.WaitFor(_lockDoors[4].Play(true, 0, 4));
            if (_secondaryAction != null) {
               _secondaryAction.Dispose();
            }
            _secondaryAction = Factory.ActivityTimerFactory.Create(300, Bar5);
            _secondaryAction.Start();
            AudioManager.PlaySfx(_closeOpen);
         }
      }

      /// <summary>
      /// Timer callbacks by round: round 1 starts bar 1 and grate 1, round 2 bar 2, round 3 bar 3
      /// and grate 2, round 4 bar 4 and round 5 bar 5.
      /// </summary>
      private void Bar1AndGrate1(object sender, ActivityTimerEventArgs e) {
         _lockBars[0].Play(true);
         _lockGrates[0].Play(true);
      }
      private void Bar2(object sender, ActivityTimerEventArgs e) {
         _lockBars[1].Play(true);
      }
      private void Bar3AndGrate2(object sender, ActivityTimerEventArgs e) {
         _lockBars[2].Play(true);
         _lockGrates[1].Play(true);
      }
      private void Bar4(object sender, ActivityTimerEventArgs e) {
         _lockBars[3].Play(true);
      }
      private void Bar5(object sender, ActivityTimerEventArgs e) {
         _lockBars[4].Play(true);
      }
      #endregion

      /// <summary>
      /// Disposes the pending bar timer, if any, so its callback does not run against freed
      /// animations, then lets the base class clean up.
      /// </summary>
      protected override void Dispose(bool disposing) {
         if (_secondaryAction != null) {
            _secondaryAction.Dispose();
         }
         base.Dispose(disposing);
      }
      #endregion
   }
}
