/*
 * Runs a phonics activity as a state machine in which StateManager re-enters each [State] method
 * with a rising Interaction index, and WaitFor holds the next step until a sound, movement or
 * download finishes. First play goes Intro, Setup, a two-part tutorial, then BeginGame; returning
 * players skip the narrated intro and tutorial. Five shuffled questions each ask the child to
 * press the one of three boxes that holds a word's target sound: a first-try answer makes the yak
 * climb the background, and misses bring hints and fewer stars. After the questions the yak
 * parachutes down, steered by touch or tilt, collecting reward stars. End saves mastery and the
 * high score, and Play Again restarts at BEGIN_GAME with the same sprites and handlers.
 */
using System;
using System.Linq;

using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Base;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using System.Collections.Generic;
using Imagine.Activities.Extensions;

namespace Imagine.Activities.YakkityYak
{
    /// <summary>
    /// The State attribute binds each public state method below to one of the integer ids in the
    /// constants region. Interaction steps inside a state are numbered separately, starting at 0 on
    /// each GoToState.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.Visible)]
    [ProductFeature(new[] { Product.Default })]
    public class YakkityYak : Activity
    {
        #region Constants 

        // Parachute scatters this many spinning stars over the climb background before the
        // descent, keeping them in a vertical band and apart from each other.
        private const int REWARD_STARS = 15;
        private const int REWARD_STAR_Y_MIN = 350;
        private const int REWARD_STAR_Y_MAX = 900;
        private const int REWARD_STAR_DISTANCE_MIN = 100;

        // SECOND_INCORRECT's value, 10, is also passed to GoToInteraction in the star fly-in loops
        // of TutorialPart2 and CorrectAnswer, where it acts as an interaction index that jumps to
        // case 10 of the current state rather than switching state.
        protected const int INTRO = 1;
        protected const int SETUP = 2;
        protected const int TUTORIAL_PART1 = 3;
        protected const int TUTORIAL_PART2 = 4;
        protected const int BEGIN_GAME = 5;
        protected const int NEW_QUESTION = 6;
        protected const int CORRECT = 7;
        protected const int YAK_CLIMBS = 8;
        protected const int FIRST_INCORRECT = 9;
        protected const int SECOND_INCORRECT = 10;
        protected const int PARACHUTE_SETUP = 11;
        protected const int PARACHUTING = 12;
        protected const int LAND = 13;
        protected const int END = 14;

        #endregion

        #region Fields

        private readonly IAccelerometerController _accelerometerController;

        // One list of star start points per box, indexed by box position (0–2) then star number;
        // OpenBox reads up to five entries per box.
        private List<List<Point>> _ptsStar;
        // Y offsets per yak level; YakClimbs moves the climb background to -600 plus the entry for
        // the current level.
        private List<int> _backgroundScroll;
        // Video frame positions indexed by correct box number minus one, used by the second-miss
        // mouth video.
        private List<Point> _ptsVideoFrame;
        // Indexed by question number minus one, each entry gives the box number (1–3) that answers
        // that question.
        private List<int> _targetSoundsList;
        // Indexed like _targetSoundsList; the first character becomes the letter shown over an
        // opened box, and the full string is the mastery key.
        private List<string> _targetSkills;
        // Positions for the ajar, open and closed box graphics, one per box, filled by DataInit
        // and applied in PlaceSprites.
        private List<Point> _boxLocations;
        private List<Point> _openBoxLocations;
        private List<Point> _closedBoxLocations;

        private YakObject _yak;
        private List<IAnimation> _rewardStars;

        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _sun;
        private IAudio _sss;
        private IAudio _uuu;
        private IAudio _nnn;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8a;
        private IAudio _instruct8b;
        private IAudio _instruct8c;
        private IAudio _instruct9;
        private IAudio _instruct10;
        private IAudio _instruct11;
        private IAudio _instruct12;
        private IAudio _instruct13;
        private IAudio _instruct14;
        private IAudio _instruct15;
        private IAudio _instruct16;
        private IAudio _instruct17;
        private IAudio _instruct18a;
        private IAudio _instruct18b;
        private IAudio _instruct19;
        private IAudio _instruct21;
        private IAudio _instruct22;
        private IAudio _instruct23;
        private IAudio _instruct24;
        private IAudio _instruct25;
        private IAudio _instruct26;
        private IAudio _instruct28;
        private IAudio _instruct29;
        private IAudio _instruct32;
        private IAudio _sfxPicAppears;
        private IAudio _sfxCollectStars;
        private IAudio _sfxCorrect;
        private IAudio _sfxIncorrect;
        private IAudio _sfxStarsZoom;
        private IAudio _sfxJump;
        private IAudio _sfxLand;
        private IAudio _targetWord;
        private IAudio _targetSound;
        private IAudio _targetWordBlend;

        private IGraphic _backgroundClimb;
        private IGraphic _backgroundWords;
        private IGraphic _yourScore;
        private IGraphic _yourScoreStar;
        private IGraphic _yourScoreEquals;
        private IGraphic _highScore;
        private IGraphic _highScoreStar;
        private IGraphic _highScoreEquals;
        private IGraphic _tabletTilt;
        private IGraphic _cornerScoreEquals;

        private IGraphic _iconBackground;
        private IGraphic _iconBackgroundHL;
        private IGraphicalCounter _yourScoreCounter;
        private IGraphicalCounter _highScoreCounter;
        private IGraphicalCounter _cornerScoreCounter;
        private IGraphic _icon;
        private IGraphic _videoFrame;
        private string _targetSoundStr;
        private IText _targetSoundText;

        private IVideo _mouthVideo;

        // Set by OnPlayAgainButton; suppresses booster bits, the one-time BoxPressed registration
        // and the End handler setup on replays.
        private bool _secondTimeThrough;

        // Three ajar boxes; each carries its open and closed variants plus its 1-based BoxNumber
        // in Vars.
        private List<IGraphic> _boxes;
        // Five fly-in stars reused for every word; at most five are shown, for a first-try answer.
        private List<IAnimation> _correctStars;
        // Question numbers 1–5 in shuffled order; asset names use the number itself and the data
        // lists use it minus one.
        private List<int> _questionOrder;
        // Index into _questionOrder; -1 before the first question and 4 once the fifth has been
        // shown.
        private int _questionIterator;
        // Box number 1–3 of the correct answer, compared with each box's BoxNumber when it is
        // pressed.
        private int _targetSoundNum;
        private int _currentYakLevel;
        // Misses on the current question, raised only by CloseBox; decides stars, booster colour,
        // the hint path and whether a correct answer climbs.
        private int _incorrectClicks;

        // Stars OpenBox displays for the answered word: 5, 3 or 0.
        private int _starsEarnedThisWord;
        // Position in the star fly-in loop; after the loop it equals the number of stars that
        // flew.
        private int _starIterator;

        private IAnimation _landingYak;
        private IAnimation _jumpingYak;
        // Stars earned this play from answers and parachute collection; the corner counter is
        // refreshed from it and End compares it with the high score.
        private int _totalStarsEarned;
        private int _highScoreNumber;
        private IAnimation _cornerScoreStar;
        // Per-tick parachute movement set in Parachute case 11: vertical step, sideways step and
        // background scroll step.
        private double _yakDeltaY;
        private int _yakDeltaX;
        private double _bgDeltaY;
        // Sideways pixels applied on the next tick, from touch steering or accelerometer tilt.
        private int _horizontalMove;
        // True while a press is held during the descent; touch steering then replaces tilt.
        private bool _yakHeld;
        // Lets the press overrides steer only between Parachuting case 0 and Land case 0.
        private bool _yakIsParachuting;

        private IAnimation _parachutingYak;
        private IAnimation _parachuteLaunch;
        private IAnimation _parachuteLanding;
        private IAnimation _dancingYak;

        private IParticleSystem _sparkles;

        private IAudio _paraLaunchSfx;
        private IAudio _paraLandSfx;

        private readonly YakkityYakDataProvider _dataProvider;
        // Read-only views of internal state for subclasses, returning the live objects rather than
        // copies.
        protected List<IGraphic> test_boxes { get { return _boxes; } }
        protected IGraphic test_icon { get { return _icon; } }
        protected int test_targetSoundNum { get { return _targetSoundNum; } }
        protected int test_currentYakLevel { get { return _currentYakLevel; } }
        protected IGraphicalCounter test_cornerScoreCounter { get { return _cornerScoreCounter; } }
        protected IAnimation test_parachutingYak { get { return _parachutingYak; } }
        protected int test_questionIterator { get { return _questionIterator; } }

        // Skill to mastered flag for this play, written once per question and passed to
        // SetMasteryScoresData in End; replaced with a new dictionary on Play Again.
        private Dictionary<string, bool> _masteredScoreList = new Dictionary<string, bool>();

        #endregion


        #region Ctors

        // Reads the high score saved by EndState under the same "HighScore" key. The default "0"
        // yields zero on a first run, and Convert.ToInt32 throws FormatException if the saved
        // string is not numeric.
        public YakkityYak(ActivityDependencies dependencies, IAccelerometerController accelerometerController)
            : base(dependencies)
        {
            _accelerometerController = accelerometerController;
            _highScoreNumber = Convert.ToInt32(GetActivitySpecific("HighScore", "0"));
            _dataProvider = new YakkityYakDataProvider(DynamicDataProvider);
        }

        #endregion

        // For returning players, removes audio and graphic entries whose priority lies strictly
        // between 1002 and 1099 or 2003 and 2099 before the base download, so that media is not
        // fetched. The states guarded by IsFirstTimeEver never initialize those assets.
        protected override void DownloadMedia()
        {
            if (!IsFirstTimeEver)
            {
                for (int i = 0; i < MediaSet.Audios.Count; i++)
                {
                    // Bounds are exclusive, so entries with priority exactly 1002, 1099, 2003 or
                    // 2099 are kept.
                    var priority = MediaSet.Audios.ElementAt(i).Value.Priority;
                    if ((priority>1002 && priority<1099) || 
                        (priority>2003 && priority<2099)) // Instructions 1 & 2
                    {
                        MediaSet.Audios.Remove(MediaSet.Audios.Keys.ElementAt(i));
                    }
                }
                for (int i = 0; i < MediaSet.Graphics.Count; i++)
                {
                    var priority = MediaSet.Graphics.ElementAt(i).Value.Priority;
                    if ((priority > 1002 && priority < 1099) ||
                        (priority > 2003 && priority < 2099))
                    {
                        MediaSet.Graphics.Remove(MediaSet.Graphics.Keys.ElementAt(i));
                    }
                }
            }

            base.DownloadMedia();
        }

        #region State 1 - Intro
        
        // Case 0 loads layout data and shared media. Case 1 prepares the sprites and sends
        // returning players straight to Setup. Cases 2–8 play the first-time yak entrance and
        // narration.
        [State(INTRO)]
        public void Intro()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Must run before Setup's PlaceSprites, which reads _boxLocations and the
                    // other lists filled here.
                    DataInit();
                    _secondTimeThrough = false;
                    // Both backgrounds and the jump and landing yaks are kept for the whole
                    // activity and later handed to YakObject.
                    _backgroundClimb = InitializeGraphic("background_main");
                    _backgroundWords = InitializeGraphic("background_second");
                    _landingYak = InitializeAnimation("landing_yak");
                    _jumpingYak = InitializeAnimation("jumping_yak_higher");
                    _sfxJump = InitializeAudio("SFX_jumpingYak", AudioType.Sfx, AudioRequirement.Instant);
                    _sfxLand = InitializeAudio("SFX_landingYak", AudioType.Sfx, AudioRequirement.Instant);
                    _sfxPicAppears = InitializeAudio("SFX_picAppears", AudioType.Sfx, AudioRequirement.Instant);
                    _sfxCorrect = InitializeAudio("SFX_correct", AudioType.Sfx, AudioRequirement.Instant);
                    _sfxStarsZoom = InitializeAudio("SFX_starsZoom", AudioType.Sfx, AudioRequirement.Instant);
                    break;

                case 1:
                    // The climb background starts at Y -600, the same position OnPlayAgainButton
                    // restores; climbing and parachuting move it relative to -600.
                    _backgroundClimb.Location = new Point(0, -600);
                    _backgroundClimb.Visible = false;
                    _backgroundWords.Location = new Point(0, 0);
                    _backgroundWords.Visible = false;
                    // Both yak animations are scaled to 61% here, before BeginGame builds
                    // YakObject from them.
                    _landingYak.Resize(_landingYak.Width*.61, _landingYak.Height*.61);
                    _jumpingYak.Resize(_jumpingYak.Width*.61, _jumpingYak.Height*.61);
                    // Returning players leave before the FTP_1–4 audio is created, so those fields
                    // stay null for them.
                    if (!IsFirstTimeEver)
                    {
                        StateManager.GoToState(SETUP);
                        return;
                    }
                    _instruct1 = InitializeAudio("FTP_1", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct2 = InitializeAudio("FTP_2", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct3 = InitializeAudio("FTP_3", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct4 = InitializeAudio("FTP_4", AudioType.Instruction, AudioRequirement.Instant);
                    break;

                case 2:
                    _backgroundClimb.Visible = true;
                    _landingYak.FlipHorizontally();
                    // Flipped and placed off screen at x = -400, the yak slides 403 pixels to x =
                    // 3 over 1000 ms. The jump sound plays alongside without being waited on.
                    _landingYak.Location = new Point(-400, 250);
                    StateManager.WaitFor(_landingYak.MoveTo(new Point(3, 250), 1000));
                    AudioManager.PlaySfx(_sfxJump, .5f, false);
                    break;

                case 3:
                    // Waits for the landing animation, with the landing sound started at the same
                    // moment.
                    StateManager.WaitFor(_landingYak.Play());
                    AudioManager.Play(_sfxLand);
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.Play(_instruct2));
                    break;

                case 6:
                    StateManager.WaitFor(AudioManager.Play(_instruct3));
                    break;

                case 7:
                    StateManager.WaitFor(AudioManager.Play(_instruct4));
                    break;

                case 8:
                    // Swaps the intro climb scene for the word scene before setup begins.
                    _backgroundClimb.Visible = false;
                    _landingYak.Visible = false;
                    _backgroundWords.Visible = true;
                    StateManager.GoToState(SETUP);
                    break;

                default:
                    // Any interaction past the last case repeats, so the state idles here until a
                    // GoToState moves it on.
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        
        #endregion

        #region State 2 - Setup

        [State(SETUP)]
        public void Setup()
        {
            // Sprites are created in one interaction and placed in the next, because PlaceSprites
            // positions the counters and graphics made by InitializeSprites.
            switch (StateManager.Interaction)
            {
                case 0:
                    InitializeSprites();
                    break;

                case 1:
                    PlaceSprites();
                    break;

                case 2:
                    // Clears the counters so the tutorial's OpenBox awards the full five stars and
                    // the fly-in loop starts at star 0.
                    _incorrectClicks = 0;
                    _starIterator = 0;
                    // The corner star loops its spin for the rest of the activity; ShowCornerScore
                    // only toggles visibility and replays it.
                    _cornerScoreStar.Loop = true;
                    _cornerScoreStar.Play();

                    if (!IsFirstTimeEver)
                    {
                        StateManager.GoToState(BEGIN_GAME);
                        return;
                    }
                    StateManager.GoToState(TUTORIAL_PART1);
                    break;
                    
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 3 - Tutorial Part 1

        // A scripted walkthrough with a fixed picture whose answer is box 0. Each case waits for
        // one narration or effect, and the boxes are highlighted in step with the audio.
        [State(TUTORIAL_PART1)]
        public void Tutorial()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct5 = InitializeAudio("FTP_5", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct6 = InitializeAudio("FTP_6", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct7 = InitializeAudio("FTP_7", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct8a = InitializeAudio("FTP_8a", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct8b = InitializeAudio("FTP_8b", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct8c = InitializeAudio("FTP_8c", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct9 = InitializeAudio("FTP_9", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct10 = InitializeAudio("FTP_10", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct11 = InitializeAudio("FTP_11", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct12 = InitializeAudio("FTP_12", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct13 = InitializeAudio("FTP_13", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct14 = InitializeAudio("FTP_14", AudioType.Instruction, AudioRequirement.Instant);

                    _icon = InitializeGraphic("sunPic");
                    _sun = InitializeAudio("sun", AudioType.Instruction, AudioRequirement.Instant);
                    _sss = InitializeAudio("sss", AudioType.Instruction, AudioRequirement.Instant);
                    _uuu = InitializeAudio("uuu", AudioType.Instruction, AudioRequirement.Instant);
                    _nnn = InitializeAudio("nnn", AudioType.Instruction, AudioRequirement.Instant);

                    // Highlights the picture backdrop for as long as the word plays, including
                    // replays started by pressing the icon in case 13.
                    _sun.Started += (s, e) => _iconBackground.Highlight();
                    _sun.Stopped += (s, e) => _iconBackground.Unhighlight();

                    // Marks box number 1 as the tutorial answer, the same box that case 13 wires
                    // to advance.
                    _targetSoundNum = 1;
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct5));
                    break;

                case 2:
                    _iconBackground.Visible = true;
                    _icon.Location = new Point(403, 194);
                    // Puts the registration point at the picture's centre, so (403, 194) places
                    // the picture by its middle.
                    _icon.RegPoint = new Point(_icon.Width/2, _icon.Height/2);
                    _icon.Visible = true;
                    ShowCornerScore();
                    StateManager.WaitFor(AudioManager.PlaySfx(_sfxPicAppears, .5f, false));
                    break;

                case 3:
                    _iconBackground.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_sun));
                    break;

                case 4:
                    _iconBackground.Unhighlight();
                    // Shows all three boxes just before FTP_6 plays, so the narration can refer to
                    // them.
                    foreach (IGraphic g in _boxes)
                        g.Visible = true;
                    StateManager.WaitFor(AudioManager.Play(_instruct6));
                    break;

                case 5:
                    // Boxes are highlighted one at a time, each only while its sound plays, and
                    // the previous one is unhighlighted first.
                    _boxes[0].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_sss));
                    break;

                case 6:
                    _boxes[0].Unhighlight();
                    _boxes[1].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_uuu));
                    break;

                case 7:
                    _boxes[1].Unhighlight();
                    _boxes[2].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_nnn));
                    break;

                case 8:
                    _boxes[2].Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct7));
                    break;

                case 9:
                    _boxes[0].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct8a));
                    break;

                case 10:
                    _boxes[0].Unhighlight();
                    _boxes[1].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct8b));
                    break;

                case 11:
                    _boxes[1].Unhighlight();
                    _boxes[2].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct8c));
                    break;

                case 12:
                    _boxes[2].Unhighlight();
                    _iconBackground.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct9));
                    break;

                case 13:
                    // OpenBox writes this letter above the opened box in TutorialPart2.
                    _targetSoundStr = "s";
                    _iconBackground.Unhighlight();
                    _boxes[0].Highlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10));
                    // Only box 0 gets a handler here, and pressing it jumps straight to part 2;
                    // the other boxes have none and stay inert during the tutorial.
                    _boxes[0].Pressed += (s, e) => StateManager.GoToState(TUTORIAL_PART2);
                    _icon.Pressed += (s, e) => AudioManager.Play(_sun);

                    break;

                case 14:
                    // Box and icon are enabled only after the prompt has finished waiting, so
                    // presses during narration have no effect.
                    _boxes[0].Enable();
                    _icon.Enable();
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 4 - Tutorial Part 2

        [State(TUTORIAL_PART2)]
        public void TutorialPart2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input is turned off first so further presses cannot re-enter the state while
                    // the reward plays.
                    DisableUserInput();
                    _boxes[0].Unhighlight();
                    _boxes[0].Disable();
                    _icon.Disable();
                    // With _incorrectClicks still 0 from Setup, OpenBox shows five stars and the
                    // letter "s".
                    OpenBox(_boxes[0]);
                    StateManager.WaitFor(AudioManager.PlaySfx(_sfxCorrect, .5f, false));
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct11));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruct12));
                    break;

                case 3:
                    // Removes the tutorial picture; the field is left set, and NewQuestion
                    // disposes whatever it holds before loading a question picture.
                    _icon.Dispose();
                    _iconBackground.Visible = false;
                    break;

                case 4:
                    // Stars fly one at a time to the corner star over 500 ms. Case 5 then bumps
                    // the counter, hides the star and returns here until _starIterator exceeds 4.
                    // The else branch covers a turn where the next star was never shown.
                    if (_correctStars[_starIterator].Visible)
                    {
                        StateManager.WaitFor(_correctStars[_starIterator].MoveTo(_cornerScoreStar.Location, 500));
                        AudioManager.PlaySfx(_sfxStarsZoom, .5f, false);
                        _starIterator++;
                    }
                    else
                    {
                        _cornerScoreCounter.Number += 1;
                        _correctStars[_starIterator - 1].Stop();
                        _correctStars[_starIterator - 1].Visible = false;
                        // GoToInteraction with 10 jumps to case 10 below, which resets the box and
                        // removes the letter.
                        StateManager.GoToInteraction(SECOND_INCORRECT);
                    }
                    break;

                case 5:
                    _cornerScoreCounter.Number += 1;
                    _correctStars[_starIterator - 1].Stop();
                    _correctStars[_starIterator - 1].Visible = false;
                    // After the fifth star _starIterator is 5, so the loop exits to case 10
                    // instead of reading _correctStars[5].
                    if (_starIterator > 4)
                    {
                        StateManager.GoToInteraction(SECOND_INCORRECT);
                    }
                    else
                    {
                        StateManager.GoToInteraction(4);
                    }
                    break;

                case 10:
                    // Restores box 0 to its ajar state and removes the letter text created by
                    // OpenBox.
                    ResetBox(_boxes[0]);
                    _targetSoundText.Dispose();
                    break;

                case 11:
                    StateManager.WaitFor(AudioManager.Play(_instruct13));
                    break;

                case 12:
                    StateManager.WaitFor(AudioManager.Play(_instruct14));
                    break;

                case 13:
                    foreach (var box in _boxes)
                        box.Visible = false;
                    // Tutorial stars only ever changed the corner counter, never
                    // _totalStarsEarned, so zeroing the counter discards them before real play.
                    _cornerScoreCounter.Number = 0;
                    StateManager.GoToState(BEGIN_GAME);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 5 - Begin Game

        [State(BEGIN_GAME)]
        public void BeginGame()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct15 = InitializeAudio("FTP_15", AudioType.Instruction, AudioRequirement.Instant);
                    // FTP_16 is created only for returning players, matching case 2, which plays
                    // it only when IsFirstTimeEver is false.
                    if (!IsFirstTimeEver)
                        _instruct16 = InitializeAudio("FTP_16", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct17 = InitializeAudio("FTP_17", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct18a = InitializeAudio("FTP_18a", AudioType.Instruction, AudioRequirement.Instant);
                    _instruct18b = InitializeAudio("FTP_18b", AudioType.Instruction, AudioRequirement.Instant);
                    _incorrectClicks = 0;

                    // YakObject is built once from the intro yak animations and climb background.
                    // On Play Again it is reinitialized rather than rebuilt.
                    if (_yak == null)
                        _yak = new YakObject(AudioManager, _landingYak, _jumpingYak, _sfxLand, _sfxJump, _backgroundClimb);
                    if (_secondTimeThrough)
                    {
                        _backgroundWords.Visible = true;
                        _yak.Reinitialize();
                    }

                    // The score starts at zero each play; the corner score is hidden while the
                    // score panels are shown.
                    _totalStarsEarned = 0;
                    _cornerScoreStar.Visible = false;
                    _cornerScoreEquals.Visible = false;
                    _cornerScoreCounter.Visible = false;
                    // Both big counters must finish downloading before case 1 displays them.
                    StateManager.WaitFor(_yourScoreCounter.Download());
                    StateManager.WaitFor(_highScoreCounter.Download());
                    break;

                case 1:
                    // Shows this play's score, which is zero here, next to the stored high score.
                    ShowYourScore();
                    ShowHighScore();
                    StateManager.WaitFor(AudioManager.Play(_instruct15));
                    break;

                case 2:
                    if (!IsFirstTimeEver)
                    {
                        StartFlashingHighScore();
                        StateManager.WaitFor(AudioManager.Play(_instruct16));
                    }
                    break;

                case 3:
                    // Stopping is done unconditionally, although flashing starts only for
                    // returning players.
                    StopFlashingHighScore();
                    _highScore.Visible = false;
                    _highScoreCounter.Visible = false;
                    _yourScore.Visible = false;
                    _yourScoreCounter.Visible = false;

                    // Question numbers 1–5 in random order. _questionIterator starts at -1 so
                    // NewQuestion's pre-increment reads index 0 first.
                    _questionOrder = new List<int> { 1, 2, 3, 4, 5 };
                    _questionOrder.Shuffle(RandomFactory);
                    _questionIterator = -1;

                    //Foreach loop only registers each event once if it is the first time through the sequence;
                    //need to register each event every time through the sequence in order to record the number of times 
                    //the correct answer has been clicked and not register continuous clicks on one box as separate clicks for this record
                    if (!_secondTimeThrough)
                    {
                        foreach (var box in _boxes)
                            box.Pressed += BoxPressed;
                    }
                    break;

                case 4:
                    StateManager.GoToState(NEW_QUESTION);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }



        #endregion

        #region State 6 - New Question

        [State(NEW_QUESTION)]
        public void NewQuestion()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Returns every box to its ajar, enabled state and refreshes the corner score
                    // from _totalStarsEarned.
                    foreach (var box in _boxes)
                        ResetBox(box);
                    ShowCornerScore();
                    _incorrectClicks = 0;
                    if (_icon != null)
                        _icon.Dispose();

                    // After the fifth question (iterator 4) no pictures remain, so play moves to
                    // the parachute phase.
                    if (_questionIterator >= 4)
                    {
                        StateManager.GoToState(PARACHUTE_SETUP);
                        return;
                    }

                    // The pre-increment advances to the next question. For example, order {3, 1,
                    // 5, 2, 4} at iterator -1 loads wordPic3, then reads _targetSoundsList[2] for
                    // the answer box and the first letter of _targetSkills[2].
                    _icon = InitializeGraphic("wordPic" + _questionOrder[++_questionIterator]); //word pic asset
                    _icon.Pressed += IconPressed;
                    _targetSoundNum = _targetSoundsList[_questionOrder[_questionIterator] - 1];
                    _targetSoundStr = _targetSkills[_questionOrder[_questionIterator] - 1].Substring(0, 1);
                    _targetWord = InitializeAudio("word" + _questionOrder[_questionIterator], AudioType.Instruction,
                                                  AudioRequirement.Instant);
                    // The same handlers light the picture backdrop whenever the word plays,
                    // whether from the prompt, an icon press or a feedback state.
                    _targetWord.Started += TargetWordStarted;
                    _targetWord.Stopped += TargetWordStopped;
                    // The name joins the question number and the answer box number; question 3
                    // with answer box 2 gives "wordSnd3.2".
                    _targetSound = InitializeAudio("wordSnd" + _questionOrder[_questionIterator] + "." + _targetSoundNum, AudioType.Instruction,
                                                  AudioRequirement.Instant);
                    break;

                case 1:
                    _iconBackground.Visible = true;
                    _icon.Location = new Point(403, 194);
                    _icon.RegPoint = new Point(_icon.Width/2, _icon.Height/2);
                    StateManager.WaitFor(AudioManager.PlaySfx(_sfxPicAppears, .5f, false));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruct17));
                    break;

                case 3:
                    // The prompt interleaves fixed narration with this question's sound and word;
                    // PlayInstruction's sequence is what BoxPressed interrupts.
                    AudioSequence sequence = new AudioSequence(_instruct18a, _targetSound, _instruct18b, _targetWord);
                    StateManager.WaitFor(AudioManager.PlayInstruction(sequence));
                    break;

                case 4:
                    // The boxes were already enabled by ResetBox, so this turns on only the icon
                    // and general input.
                    _icon.Enable();
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 7 - Correct Answer

        [State(CORRECT)]
        public void CorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Picks one of three praise variants, with the suffix running from 1 to 3.
                    // FTP_19 is chosen by the answer box number.
                    _instruct23 = InitializeAudio("FTP_23_" + (RandomFactory.Next(3) + 1), AudioType.Instruction, AudioRequirement.Instant);
                    _instruct19 = InitializeAudio("FTP_19_" + _targetSoundNum, AudioType.Instruction, AudioRequirement.Instant);
                    DisableUserInput();
                    _starIterator = 0;

                    // Green marks a first-try answer and yellow one miss. Two misses never reach
                    // this state, because BoxPressed sends them to NEW_QUESTION, and replays add
                    // no booster bits.
                    if (!_secondTimeThrough)
                    {
                        if (_incorrectClicks == 0)
                            RewardManager.AddBoosterBit(BoosterBitColor.Green);
                        else if (_incorrectClicks > 0)
                            RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                    }

                    StateManager.WaitFor(AudioManager.PlaySfx(_sfxCorrect, .5f, false));
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct23));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_targetSound));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_instruct19));
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.Play(_targetWord));
                    break;

                case 5:
                    _icon.Dispose();
                    _iconBackground.Visible = false;
                    break;

                case 6:
                    // The same fly-in loop as the tutorial, but case 7 also adds to
                    // _totalStarsEarned. With one miss three stars show: after the third, case 8
                    // returns here, finds star 3 hidden and jumps to case 10, for a total gain of
                    // 3. With five stars, case 8 exits once _starIterator reaches 5.
                    if (_correctStars[_starIterator].Visible)
                    {
                        StateManager.WaitFor(_correctStars[_starIterator].MoveTo(_cornerScoreStar.Location, 500));
                        AudioManager.PlaySfx(_sfxStarsZoom, .5f, false);
                        _starIterator++;
                    }
                    else //less than five stars were earned
                    {
                        _correctStars[_starIterator - 1].Stop();
                        _correctStars[_starIterator - 1].Visible = false;
                        StateManager.GoToInteraction(SECOND_INCORRECT);
                    }
                    break;

                case 7:
                    _cornerScoreCounter.Number += 1;
                    _totalStarsEarned++;
                    _correctStars[_starIterator - 1].Stop();
                    _correctStars[_starIterator - 1].Visible = false;
                    break;

                case 8:
                    if (_starIterator > 4)
                    {
                        StateManager.GoToInteraction(SECOND_INCORRECT);
                    }
                    else
                    {
                        StateManager.GoToInteraction(6);
                    }
                    break;

                case 10:
                    // Hides the boxes so the climb scene or the next question starts from a clear
                    // screen; NewQuestion makes them visible again through ResetBox.
                    foreach (var box in _boxes)
                    {
                        ResetBox(box);
                        box.Visible = false;
                    }
                    _targetSoundText.Dispose();
                    break;

                case 11:
                    // Only a first-try answer makes the yak climb. Otherwise play moves to the
                    // next question, or to the parachute after the fifth.
                    if (_incorrectClicks == 0)
                        StateManager.GoToState(YAK_CLIMBS);
                    else
                    {
                        if (_questionIterator < 4)
                            StateManager.GoToState(NEW_QUESTION);
                        else
                            StateManager.GoToState(PARACHUTE_SETUP);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 8 - Yak Climbs

        [State(YAK_CLIMBS)]
        public void YakClimbs()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Records the skill as mastered. FirstIncorrect records false instead, and a
                    // correct answer after a miss does not come here, so each question writes one
                    // entry. A skill key already present would make Dictionary.Add throw.
                    _masteredScoreList.Add(_targetSkills[_questionOrder[_questionIterator] - 1], true);

                    _backgroundWords.Visible = false;
                    // For example, if the level 0 entry of _backgroundScroll were 150, the
                    // background would move to Y -450 over 1200 ms while the yak jumps.
                    int yakY = -600 + _backgroundScroll[_currentYakLevel];
                    _backgroundClimb.MoveTo(new Point(_backgroundClimb.Location.X, yakY), 1200);
                    _backgroundClimb.Visible = true;

                    StateManager.WaitFor(_yak.JumpYak());

                    _currentYakLevel++; //for next time the yak goes up again
                    break;

                case 1:
                    // A short pause after the jump before switching scenes.
                    StateManager.WaitFor(Delay(500));
                    break;

                case 2:
                    // Unless the fifth question has been answered, the word scene is restored for
                    // the next question.
                    if (_questionIterator < 4)
                    {
                        _backgroundWords.Visible = true;
                        _backgroundClimb.Visible = false;
                        StateManager.GoToState(NEW_QUESTION);
                    }
                    else
                        StateManager.GoToState(PARACHUTE_SETUP);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 9 - First Incorrect
        
        [State(FIRST_INCORRECT)]
        public void FirstIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The blended-word audio reuses the word's highlight handlers, so the picture
                    // backdrop lights up while it plays.
                    _sfxIncorrect = InitializeAudio("SFX_incorrect", AudioType.Sfx, AudioRequirement.Instant);
                    _instruct21 = InitializeAudio("FTP_21", AudioType.Instruction, AudioRequirement.Instant);
                    _targetWordBlend = InitializeAudio("wordBlend" + _questionOrder[_questionIterator], AudioType.Instruction, AudioRequirement.Instant);
                    _targetWordBlend.Started += TargetWordStarted;
                    _targetWordBlend.Stopped += TargetWordStopped;

                    DisableUserInput();
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.PlaySfx(_sfxIncorrect, .5f, false));
                    break;

                case 2:
                    // CloseBox has already counted this miss, so a count above 1 means a second
                    // miss, which goes to the video hint instead.
                    if (_incorrectClicks > 1)
                    {
                        StateManager.GoToState(SECOND_INCORRECT);
                        return;
                    }
                    break;

                case 3:
                    // Reached only on the first miss, so the skill is recorded as not mastered
                    // exactly once.
                    _masteredScoreList.Add(_targetSkills[_questionOrder[_questionIterator] - 1], false);
                    StateManager.WaitFor(AudioManager.Play(_instruct21));
                    break;

                case 4:
                    // Repeats the prompt, ending on the blended form of the word instead of the
                    // plain word.
                    AudioSequence sequence = new AudioSequence(_instruct18a, _targetSound, _instruct18b, _targetWordBlend);
                    StateManager.WaitFor(AudioManager.PlayInstruction(sequence));
                    break;

                case 5:
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 10 - Second Incorrect
        
        [State(SECOND_INCORRECT)]
        public void SecondIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    if (!_secondTimeThrough) //can never get five stars on second time through, so don't want to add booster bit to activity reward on the second time
                        RewardManager.AddBoosterBit(BoosterBitColor.Red);

                    // The mouth video for this question and answer box, such as "wordVidSnd3.2".
                    _mouthVideo = InitializeVideo("wordVidSnd" + _questionOrder[_questionIterator] + "." +_targetSoundNum);
                    _videoFrame = InitializeGraphic("video_mouth_sized");
                    _instruct19 = InitializeAudio("FTP_19_" + _targetSoundNum, AudioType.Instruction, AudioRequirement.Instant);
                    _instruct10 = InitializeAudio("FTP_10", AudioType.Instruction, AudioRequirement.Instant);
                    break;

                case 1:
                    _videoFrame.Location = _ptsVideoFrame[_targetSoundNum - 1]; //placed just off center of box
                    // Centres the video on its frame: the location is the frame's centre and the
                    // registration point (104, 92) is half of the 208 × 184 size.
                    _mouthVideo.Location = new Point(_videoFrame.Location.X + _videoFrame.Width/2, _videoFrame.Location.Y + _videoFrame.Height/2);
                    _mouthVideo.Resize(208, 184);
                    _mouthVideo.RegPoint = new Point(104, 92);
                    break;

                case 2:
                    StateManager.WaitFor(_mouthVideo.Play());
                    break;

                case 3:
                    _videoFrame.Dispose();
                    _mouthVideo.Dispose();
                    break;

                case 4:
                    // The sound, its explanation and the word play as one sequence after the video
                    // is removed.
                    AudioSequence sequence = new AudioSequence(_targetSound, _instruct19, _targetWord);
                    StateManager.WaitFor(AudioManager.Play(sequence));
                    break;

                case 5:
                    // After two misses CloseBox has disabled both wrong boxes, so only the
                    // highlighted correct box can be pressed. Pressing it leads to NEW_QUESTION
                    // with no stars.
                    _boxes[_targetSoundNum - 1].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct10));
                    break;

                case 6:
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 11 - Parachute Setup

        [State(PARACHUTE_SETUP)]
        public void Parachute()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input is blocked through the setup narration and re-enabled only when the
                    // descent begins.
                    UserInput.Disable();
                    foreach (var box in _boxes)
                    {
                        ResetBox(box);
                        box.Visible = false;
                    }
                    _iconBackground.Visible = false;
                    _backgroundWords.Visible = false;
                    _backgroundClimb.Visible = true;

                    // A level of zero means no first-try answers, so the yak never climbed and the
                    // descent is skipped.
                    if (_currentYakLevel == 0)
                    {
                        StateManager.GoToState(END);
                        return;
                    }

                    // The level is the number of first-try answers, 1 to 5 here, and it selects
                    // the matching FTP_22 narration.
                    _instruct22 = InitializeAudio("FTP_22_" + _currentYakLevel, AudioType.Instruction, AudioRequirement.Instant);
                    _instruct24 = InitializeAudio("FTP_24", AudioType.Instruction, AudioRequirement.Instant);

                    // The parachute animations and reward stars are children of the climb
                    // background, so they scroll with it during the descent.
                    _parachutingYak = InitializeAnimation("parachuting_yak", parent: _backgroundClimb);
                    _parachuteLaunch = InitializeAnimation("parachute_launch", parent: _backgroundClimb);
                    _parachuteLanding = InitializeAnimation("parachute_landing", parent: _backgroundClimb);
                    _dancingYak = InitializeAnimation("dancing_yak", parent: _backgroundClimb);

                    _paraLaunchSfx = InitializeAudio("SFX_parachuteLaunch", AudioType.Sfx, AudioRequirement.Instant);
                    _paraLandSfx = InitializeAudio("SFX_parachuteLanding", AudioType.Sfx, AudioRequirement.Instant);
                    _tabletTilt = InitializeGraphic("TabletTilt");

                    // Initialize reward star array
                    _rewardStars = new List<IAnimation>();
                    for (int i = 0; i < REWARD_STARS; i++)
                    {
                        var star = InitializeAnimation("spinning_star", parent: _backgroundClimb);
                        _rewardStars.Add(star);
                    }

                    break;

                case 1:
                    // X runs from 50 to 749, and Y is REWARD_STAR_Y_MIN plus
                    // RandomFactory.Next(550). Each candidate is redrawn until it lies at least
                    // REWARD_STAR_DISTANCE_MIN from every star already placed. Star 0 accepts its
                    // first draw because the inner loop is empty.
                    var r = new Random();

                    for (int i = 0; i < REWARD_STARS; i++)
                    {
                        bool isValid;
                        int randomX;
                        int randomY;
                        do
                        {
                            isValid = true;
                            randomX = 50 + r.Next(700);
                            randomY = REWARD_STAR_Y_MIN + RandomFactory.Next(550);

                            for (int j = 0; j <= i - 1; j++)
                            {
                                // This is the Euclidean distance to star j. For example, (400,
                                // 500) against (460, 580) gives sqrt(3600 + 6400) = 100, which
                                // just passes.
                                var distance =
                                    Math.Sqrt(Math.Abs((randomX - _rewardStars[j].X)*(randomX - _rewardStars[j].X) +
                                                       (randomY - _rewardStars[j].Y)*
                                                       (randomY - _rewardStars[j].Y)));
                                isValid = distance >= REWARD_STAR_DISTANCE_MIN;
                                if (!isValid)
                                    break;
                            }
                        } while (!isValid);

                        _rewardStars[i].Location = new Point(randomX, randomY);
                        _rewardStars[i].Resize(48, 48);
                        _rewardStars[i].Loop = true;
                        // Stars stay hidden and still until case 10 shows them and starts them
                        // spinning.
                        _rewardStars[i].Visible = false;
                    }
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruct22));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_instruct24));
                    // The tilt hint is placed above everything only on touch screens; elsewhere it
                    // is hidden.
                    if (IsTouchScreen)
                    {
                        _tabletTilt.Location = new Point(187, 87);
                        _tabletTilt.ZIndex = 999;
                    }
                    else
                    {
                        _tabletTilt.Visible = false;
                    }
                    break;

                case 4:
                    StateManager.WaitFor(Delay(750));
                    break;

                case 5:
                    _tabletTilt.Visible = false;
                    // First-time players skip the score review in cases 6–8 and go straight to
                    // launch setup in case 9.
                    if (IsFirstTimeEver)
                    {
                        StateManager.GoToInteraction(9);
                    }
                    else
                    {
                        _instruct25 = InitializeAudio("FTP_25", AudioType.Instruction, AudioRequirement.Instant);
                        _instruct26 = InitializeAudio("FTP_26", AudioType.Instruction, AudioRequirement.Instant);
                    }
                    break;

                case 6:
                    StateManager.WaitFor(AudioManager.Play(_instruct25));
                    // The big score panels take the place of the corner score while FTP_25 and
                    // FTP_26 play.
                    _cornerScoreStar.Visible = false;
                    _cornerScoreCounter.Visible = false;
                    ShowYourScore();
                    ShowHighScore();
                    StartFlashingHighScore();
                    break;

                case 7:
                    StateManager.WaitFor(AudioManager.Play(_instruct26));
                    break;

                case 8:
                    StopFlashingHighScore();
                    break;

                case 9:
                    // Hands the parachute animations and sounds to YakObject before
                    // PrepareToLaunch and Launch use them.
                    _yak.SetUpParachutingAnimations(_parachutingYak, _parachuteLaunch, _parachuteLanding, _dancingYak, _paraLaunchSfx, _paraLandSfx);
                    ShowCornerScore();
                    _highScore.Visible = false;
                    _highScoreCounter.Visible = false;
                    _yourScore.Visible = false;
                    _yourScoreCounter.Visible = false;
                    // SFX_collectStars is created only here, so it exists only on runs that reach
                    // the descent.
                    _sfxCollectStars = InitializeAudio("SFX_collectStars", AudioType.Sfx, AudioRequirement.Instant);
                    break;

                case 10:
                    _yak.PrepareToLaunch();
                    StateManager.WaitFor(AudioManager.PlaySfx(_sfxCorrect, .5f, false));
                    foreach (var star in _rewardStars)
                    {
                        star.Visible = true;
                        star.Play();
                    }
                    break;

                case 11:
                    StateManager.WaitFor(_yak.Launch());

                    // Each tick moves the yak 1.5 px down and up to 4 px sideways. The background
                    // step makes it reach -600 just as the yak reaches Y 800: a yak at 200 and a
                    // background at -300 give (800 - 200) / 1.5 = 400 ticks and a step of 300 /
                    // 400 = 0.75.
                    _yakDeltaY = 1.5;
                    _yakDeltaX = 4;
                    var totalDistanceTraveled = (800 - _parachutingYak.Y)/_yakDeltaY;
                    _bgDeltaY = (600 + _backgroundClimb.Y)/totalDistanceTraveled;
                    break;

                case 12:
                    StateManager.GoToState(PARACHUTING);
                    break;
                    
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 12 - Parachuting

        // Case 0 starts the looping parachute animation and enables input. Every later interaction
        // is one movement tick that repeats until the yak's Y reaches 800, then LAND.
        [State(PARACHUTING)]
        public void Parachuting()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _yakHeld = false;
                    _yakIsParachuting = true;
                    _parachutingYak.Visible = true;
                    _parachutingYak.Loop = true;
                    _parachutingYak.Play();

                    _parachutingYak.Enable();
                    UserInput.Enable();
                    break;

                default:
                    HandleParachutingYak();

                    if (_parachutingYak.Location.Y < 800)
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }

                    StateManager.GoToState(LAND);
                    break;
            }
        }

        // While parachuting, any press anywhere holds the yak and sets its steering toward the
        // press point. Presses are still passed to the base class.
        public override void PressBegan(Point pressPoint, ISprite sprite)
        {
            if (_yakIsParachuting)
            {
                _yakHeld = true;
                PressMoveYak(pressPoint);
            }

            base.PressBegan(pressPoint, sprite);
        }

        // Dragging updates the steering direction as the finger crosses the yak's centre.
        public override void PressMoved(Point pressPoint, ISprite sprite)
        {
            if (_yakIsParachuting)
                PressMoveYak(pressPoint);

            base.PressMoved(pressPoint, sprite);
        }

        // Releasing clears the hold, so the next tick zeroes touch steering and tilt takes over.
        public override void PressEnded(Point pressPoint, ISprite sprite)
        {
            if (_yakIsParachuting)
                _yakHeld = false;

            base.PressEnded(pressPoint, sprite);
        }

        // Compares the press X with the yak's horizontal centre: right gives +4, left -4, and
        // exactly on the centre 0. For example, a yak at X 300 with width 166 has its centre at
        // 383, so a press at 500 steers right.
        private void PressMoveYak(Point pressPoint)
        {
            var yakCenterX = _parachutingYak.Location.X + _parachutingYak.Width/2;
            if (pressPoint.X > yakCenterX)
            {
                _horizontalMove = _yakDeltaX;
            }
            else if (pressPoint.X < yakCenterX)
            {
                _horizontalMove = -1*_yakDeltaX;
            }
            else
            {
                _horizontalMove = 0;
            }
        }

        // One tick of the descent: scroll the background, choose the sideways step, move the yak,
        // then collect any stars it touches.
        private void HandleParachutingYak()
        {
            // Adjust background if not already at max
            if (_backgroundClimb.Location.Y > -600)
            {
                _backgroundClimb.Location = new Point(0, _backgroundClimb.Location.Y - _bgDeltaY);
            }

            // If _yakHeld is false, yak should not be moving at 4x speed
            if (!_yakHeld)
            {
                _horizontalMove = 0;
            }

            // Tilt beyond ±0.05 adds one step in that direction only while the yak is not held. A
            // held yak keeps its touch value, so touch and tilt never add together.
            var xInput = _accelerometerController.AccelerometerInputX;
            if (!_yakHeld
                && (xInput > .05
                || xInput < -.05))
            {
                if (xInput < -.05)
                {
                    _horizontalMove -= _yakDeltaX;
                }
                else if (xInput > .05)
                {
                    _horizontalMove += _yakDeltaX;
                }
            }

            // Moves the yak down by _yakDeltaY and sideways by _horizontalMove every tick.
            _parachutingYak.Location = new Point(_parachutingYak.Location.X + _horizontalMove, _parachutingYak.Location.Y + _yakDeltaY);

            // Collision detection for rewards
            var xCenterOfYak = _parachutingYak.ScreenX + 83;
            var yCenterOfYak = _parachutingYak.ScreenY + 243;
            foreach (var star in _rewardStars)
            {
                if (star.IsCollidingWith(new Rect(xCenterOfYak, yCenterOfYak, 90, 175))
                    && star.Visible)
                {
                    AudioManager.Play(_sfxCollectStars);
                    _totalStarsEarned++;
                    ShowCornerScore();
                    star.Visible = false;
                }
            }
        }

        #endregion

        #region State 13 - Land
        
        [State(LAND)]
        public void Land()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Cleared first so the press overrides stop steering while the landing plays.
                    _yakIsParachuting = false;
                    UserInput.Disable();
                    StateManager.WaitFor(_yak.ParachuteLand());
                    break;

                case 1:
                    // Clean up unused stars
                    _rewardStars.ForEach(star => star.Dispose());

                    // The dance is started without waiting, and the next interaction moves on to
                    // END.
                    _yak.Dance();
                    break;

                case 2:
                    StateManager.GoToState(END);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 14 - End

        [State(END)]
        public void EndState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct28 = InitializeAudio("FTP_28", AudioType.Instruction, AudioRequirement.Instant);

                    // The close-window and "let's go" prompts, and their highlight handlers, are
                    // attached only on the first play. The same audio objects are reused on
                    // replays, so the handlers are not added twice.
                    // Let's Go is the way on at every end: Play Again hides it for the replay.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    if (!_secondTimeThrough)
                    {
                        _instruct29 = InitializeAudio("FTP_29", AudioType.Instruction, AudioRequirement.Instant);
                        _instruct29.Started += Instruct29Started;
                        _instruct29.Stopped += Instruct29Stopped;
                        _instruct32 = InitializeAudio("FTP_32", AudioType.Instruction, AudioRequirement.Instant);
                        _instruct32.Started += ClickLetsGoAudioStarted;
                        _instruct32.Stopped += ClickLetsGoAudioStopped;
                    }

                    // Mastery and the high score are saved before anything is shown; the saved
                    // "HighScore" string is what the constructor reads next session.
                    SetMasteryScoresData(_masteredScoreList);
                    // Must run before the dictionary below is built so the saved value includes
                    // this play's score.
                    UpdateHighScore();
                    Dictionary<string, string> dict = new Dictionary<string, string>
                        {
                            {"HighScore", _highScoreNumber.ToString()}
                        };
                    SetSavedData(dict);

                    break;

                case 1:
                    _cornerScoreStar.Visible = false;
                    _cornerScoreEquals.Visible = false;
                    _cornerScoreCounter.Visible = false;
                    ShowYourScore();
                    ShowHighScore();
                    StartFlashingYourScore();
                    StartFlashingHighScore();
                    StateManager.WaitFor(AudioManager.Play(_instruct28));
                    break;

                case 2:
                    StopFlashingYourScore();
                    StopFlashingHighScore();
                    // Enables Play Again once the score display and its flashing have finished.
                    NavBar.EnableButton(NavBarButton.PlayAgain, false);
                    EnableUserInput();
                    break;

                case 3:
                    // Replays play only FTP_32, because FTP_29 and its LetsGo highlight handlers
                    // are set up on the first play.
                    var audioSequence = _secondTimeThrough
                                            ? new AudioSequence(_instruct32)
                                            : new AudioSequence(_instruct29, _instruct32);

                    AudioManager.PlayInstruction(audioSequence);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Highlights Play Again while FTP_32 plays and clears it when that audio stops.
        private void ClickLetsGoAudioStarted(object sender, AudioEventArgs e)
        {
            NavBar.Highlight(NavBarButton.PlayAgain);
        }

        private void ClickLetsGoAudioStopped(object sender, AudioEventArgs e)
        {
            NavBar.Unhighlight(NavBarButton.PlayAgain);
        }

        // Highlights and unhighlights LetsGo while FTP_29 plays.
        private void Instruct29Stopped(object sender, AudioEventArgs e)
        {
            NavBar.Unhighlight(NavBarButton.LetsGo);
        }

        private void Instruct29Started(object sender, AudioEventArgs e)
        {
            NavBar.Highlight(NavBarButton.LetsGo);
        }

        #endregion

        #region Other Methods

        //Events
        private void IconPressed(object sender, PressEventArgs e)
        {
            AudioManager.Play(_targetWord);
        }

        // Shared by the question word and its blended form to light the picture backdrop while
        // either plays.
        private void TargetWordStarted(object sender, AudioEventArgs e)
        {
            _iconBackground.Highlight();
        }

        private void TargetWordStopped(object sender, AudioEventArgs e)
        {
            _iconBackground.Unhighlight();
        }

        // Stops any prompt still playing, then routes the answer by comparing the pressed box's
        // BoxNumber with _targetSoundNum. It is attached once in BeginGame, and a box's Vars must
        // already hold BoxNumber from PlaceSprites.
        private void BoxPressed(object sender, PressEventArgs e)
        {
            AudioManager.InterruptAudioSequence();

            var senderBox = sender as IGraphic;
            if ((int)senderBox.Vars["BoxNumber"] == _targetSoundNum) // Correct
            {
                // Zero or one miss opens the box and awards stars; at two misses the hinted box
                // just moves on to the next question.
                if (_incorrectClicks < 2) //less than two incorrects, go normally to correct
                {
                    OpenBox(senderBox);
                    StateManager.GoToState(CORRECT);
                }
                else //two incorrects, move on to the next question
                {
                    DisableUserInput();
                    StateManager.GoToState(NEW_QUESTION);
                }
            }
            else //third incorrect state never happens
            {
                // A wrong box closes, is disabled and counts a miss through CloseBox;
                // FirstIncorrect then decides between the first and the second miss.
                CloseBox(senderBox);
                StateManager.GoToState(FIRST_INCORRECT);
            }

        }

        // Resets the per-play state and jumps to BEGIN_GAME. BeginGame then rebuilds the question
        // order, reinitializes the yak and skips re-adding BoxPressed because _secondTimeThrough
        // is true.
        public override void OnPlayAgainButton()
        {
            base.OnPlayAgainButton();

            DisableUserInput();
            _secondTimeThrough = true;
            _totalStarsEarned = 0;
            // A level of zero returns the yak to the bottom, and the climb background goes back to
            // its starting Y of -600.
            _currentYakLevel = 0;
            _backgroundClimb.Location = new Point(0, -600);
            _backgroundClimb.Visible = false;
            NavBar.DisableButton(NavBarButton.LetsGo);
            NavBar.DisableButton(NavBarButton.PlayAgain);
            // A new dictionary replaces the old one so the next play's Add calls do not collide
            // with keys already recorded.
            _masteredScoreList = new Dictionary<string, bool>();

            StateManager.GoToState(BEGIN_GAME);
        }

        //Methods
        private void DataInit()
        {
            // Every list here is read later by index: box lists by position 0–2, star points by
            // box then star, scroll values by yak level, and the dataset lists by question number
            // minus one.
            _boxLocations = _dataProvider.GetBoxLocations();
            _openBoxLocations = _dataProvider.GetOpenBoxLocations();
            _closedBoxLocations = _dataProvider.GetClosedBoxLocations();
            _ptsStar = _dataProvider.GetStarLocations();
            _backgroundScroll = _dataProvider.GetBackgroundScrollYValues();
            _ptsVideoFrame = _dataProvider.GetVideoFrameLocations();
            _targetSoundsList = _dataProvider.GetTargetSoundsForDataset(DataSet);
            _targetSkills = _dataProvider.GetTargetSkillsForDataset(DataSet);
        }

        // Creates the score panels, counters, picture backdrop, boxes, sparkles and fly-in stars
        // once. PlaceSprites positions them, and states only toggle and reuse them afterwards.
        private void InitializeSprites()
        {
            _yourScore = InitializeGraphic("your_score");

            _yourScoreStar = InitializeGraphic("star_big", _yourScore);
            _yourScoreEquals = InitializeGraphic("big_equals", _yourScore);
            // The big counters for this play's score and the high score are created hidden and
            // waited on in BeginGame. The high-score counter starts at the loaded
            // _highScoreNumber.
            _yourScoreCounter = InitializeGraphicalCounter("big_", new Point(522, 229), 0, 43, 0, waitForDownload: true, visibility: false);
            _yourScoreCounter.Visible = false;

            _highScore = InitializeGraphic("high_score");

            _highScoreStar = InitializeGraphic("star_big", _highScore);
            _highScoreEquals = InitializeGraphic("big_equals", _highScore);
            _highScoreCounter = InitializeGraphicalCounter("big_", new Point(522, 460), _highScoreNumber, 43, 0, waitForDownload: true,
                                                           visibility: false);
            _highScoreCounter.Visible = false;

            _cornerScoreStar = InitializeAnimation("spinning_star");
            // The equals graphic is a child of the corner star, and the small corner counter sits
            // at (173, 40).
            _cornerScoreEquals = InitializeGraphic("big_equals", _cornerScoreStar);
            _cornerScoreCounter = InitializeGraphicalCounter("big_", new Point(173, 40), 0, 28, 0, waitForDownload: true, visibility: true);
            _cornerScoreCounter.Visible = false;
            _cornerScoreStar.Visible = false;

            _iconBackground = InitializeGraphic("icon_backdrop");
            _iconBackgroundHL = InitializeGraphic("icon_highlight");
            // Assigning HighlightSprite is what Highlight and Unhighlight act on for the backdrop,
            // and likewise for each box below.
            _iconBackground.HighlightSprite = _iconBackgroundHL;

            _boxes = new List<IGraphic>();
            // Each ajar box stores its open and closed variants in Vars, so OpenBox, CloseBox and
            // ResetBox swap between three graphics per box.
            for (int i = 0; i < 3; i++)
            {
                _boxes.Add(InitializeGraphic("box_ajar"));
                _boxes[i].HighlightSprite = InitializeGraphic("box_ajar_highlight", _boxes[i]);
                _boxes[i].Vars["OpenBox"] = InitializeGraphic("box_open");
                _boxes[i].Vars["ClosedBox"] = InitializeGraphic("box_closed");
            }

            _sparkles = InitializeParticleSystem("Sparkles");
            _sparkles.ZIndex = 100;

            _correctStars = new List<IAnimation>();
            // Five stars cover the largest reward; the same five are reused for every word.
            for (int i = 0; i < 5; i++)
            {
                var anim = InitializeAnimation("spinning_star");
                _correctStars.Add(anim);
            }

        }

        // Places every sprite from InitializeSprites and hides it. Both loops rely on exactly
        // three boxes and five stars.
        private void PlaceSprites()
        {
            _backgroundWords.Visible = true;
            _yourScore.Visible = false;
            _yourScore.Location = new Point(235, 127);
            _yourScoreStar.Location = new Point(34, 87);
            _yourScoreEquals.Location = new Point(149, 117);
            _yourScoreCounter.Number = 0;

            _highScore.Visible = false;
            _highScore.Location = new Point(289, 374);
            _highScoreStar.Location = new Point(-20, 68);
            _highScoreEquals.Location = new Point(95, 103);
            _highScoreCounter.Number = 0;

            _cornerScoreStar.Location = new Point(19, 32);
            // Scales the corner star and counter to 65%, matching the smaller corner layout.
            _cornerScoreStar.Resize(0.65d);
            _cornerScoreEquals.Location = new Point(63,18);
            _cornerScoreCounter.Resize(.65d);
            _cornerScoreCounter.Number = 0;

            for (int i = 0; i < 3; i++)
            {
                _boxes[i].Location = _boxLocations[i];
                // The highlight is offset relative to its box, which is its parent.
                _boxes[i].HighlightSprite.Location = new Point(-1, -31);
                _boxes[i].Visible = false;
                ((IGraphic)_boxes[i].Vars["OpenBox"]).Location = _openBoxLocations[i];
                ((IGraphic)_boxes[i].Vars["OpenBox"]).Visible = false;
                ((IGraphic)_boxes[i].Vars["ClosedBox"]).Location = _closedBoxLocations[i];
                ((IGraphic)_boxes[i].Vars["ClosedBox"]).Visible = false;
                // BoxNumber is 1-based so it can be compared directly with _targetSoundNum.
                _boxes[i].Vars["BoxNumber"] = i+1;
            }

            _iconBackground.Location = new Point(0, 0);
            _iconBackground.Visible = false;

            for (int i = 0; i < 5; i++)
            {
                _correctStars[i].Loop = true;
                _correctStars[i].Visible = false;
                _correctStars[i].ZIndex = 99;
            }

        }

        // Swaps the ajar box for its open variant, writes the target letter 180 pixels above it,
        // works out the star reward and bursts the stars and sparkles from this box's position.
        private void OpenBox(IGraphic box)
        {
            box.Visible = false;
            ((IGraphic)box.Vars["OpenBox"]).Visible = true;
            _targetSoundText = InitializeText(_targetSoundStr);
            _targetSoundText.TextAlignment = TextAlignment.Center;
            _targetSoundText.Width = box.Width;
            _targetSoundText.Height = 100;
            _targetSoundText.FontSize = 72;
            _targetSoundText.SetColor(255, 0x21, 0, 0xff);
            _targetSoundText.Visible = true;
            _targetSoundText.Location = new Point(box.X, box.Y - 180);
            _targetSoundText.ZIndex = 999;

            // Zero misses earn 5 stars, one miss 3, and any more 0.
            switch (_incorrectClicks) // to calculate number of stars earned
            {
                case 0:
                    _starsEarnedThisWord = 5;
                    break;
                case 1:
                    _starsEarnedThisWord = 3;
                    break;
                default:
                    _starsEarnedThisWord = 0;
                    break;
            }


            // The box's list position picks both its sparkle point (open box location plus (117,
            // 176)) and its set of star start points.
            var numberOfBox = _boxes.IndexOf(box);
            _sparkles.Location = _openBoxLocations[numberOfBox] + new Point(117, 176);
            _sparkles.Play();
            // Stars beyond _starsEarnedThisWord stay hidden, which is how the fly-in loops detect
            // the end of a 3-star reward.
            for (int i = 0; i < _starsEarnedThisWord; i++) //creates 3 or 5 yellow stars bursting out of the box
            {
                _correctStars[i].Visible = true;
                _correctStars[i].Resize(48, 48);
                _correctStars[i].Location = _ptsStar[numberOfBox][i];
                _correctStars[i].Play();
            }

        }

        // Restores the ajar box, visible and enabled with no highlight, and hides and disables
        // both of its variants; it is used at every question start and when leaving the word
        // scene.
        private void ResetBox(IGraphic box)
        {
            box.Unhighlight();

            box.Visible = true;
            box.Enable();

            ((IGraphic)box.Vars["ClosedBox"]).Visible = false;
            ((IGraphic)box.Vars["ClosedBox"]).Disable();
            ((IGraphic)box.Vars["OpenBox"]).Visible = false;
            ((IGraphic)box.Vars["OpenBox"]).Disable();

        }

        // The miss count lives here, so every wrong press raises _incorrectClicks. The ajar box is
        // hidden and disabled and the closed box shown but disabled, so the same box cannot be
        // pressed again this question.
        private void CloseBox(IGraphic box)
        {
            _incorrectClicks++;
            box.Visible = false;
            box.Disable();

            ((IGraphic)box.Vars["ClosedBox"]).Visible = true;
            ((IGraphic)box.Vars["ClosedBox"]).Disable();
        }

        // Sets the corner counter from _totalStarsEarned, so increments made directly to the
        // counter during fly-ins are replaced by the true total.
        private void ShowCornerScore()
        {
            _cornerScoreCounter.Number = _totalStarsEarned;
            _cornerScoreEquals.Visible = true;
            _cornerScoreStar.Visible = true;
            _cornerScoreStar.Play();
            _cornerScoreCounter.Visible = true;
        }

        private void ShowYourScore()
        {
            _yourScoreCounter.Number = _totalStarsEarned;

            _yourScore.Visible = true;
            _yourScoreCounter.Visible = true;
        }

        // Only raises the stored value; a lower score leaves the high score unchanged.
        private void UpdateHighScore()
        {
            if (_totalStarsEarned > _highScoreNumber)
            {
                _highScoreNumber = _totalStarsEarned;
            }
        }

        private void ShowHighScore()
        {
            _highScoreCounter.Number = _highScoreNumber;

            _highScore.Visible = true;
            _highScoreCounter.Visible = true;
        }

        // The star, equals graphic and panel stop flashing together, and the counter uses its own
        // flash stop.
        private void StopFlashingHighScore()
        {
            _highScore.StopFlashing();
            _highScoreStar.StopFlashing();
            _highScoreEquals.StopFlashing();
            _highScoreCounter.FlashHighlightStop();
        }

        private void StartFlashingHighScore()
        {
            _highScore.StartFlashing();
            _highScoreStar.StartFlashing();
            _highScoreEquals.StartFlashing();
            _highScoreCounter.FlashHighlight();
        }

        private void StopFlashingYourScore()
        {
            _yourScore.StopFlashing();
            _yourScoreCounter.FlashHighlightStop();
            _yourScoreStar.StopFlashing();
            _yourScoreEquals.StopFlashing();
        }

        // Mirrors StartFlashingHighScore for this play's score panel; End runs both at once.
        private void StartFlashingYourScore()
        {
            _yourScore.StartFlashing();
            _yourScoreCounter.FlashHighlight();
            _yourScoreStar.StartFlashing();
            _yourScoreEquals.StartFlashing();
        }

        #endregion
    }
}
