/*
 * Runs a letter-sound game as a state machine: the child picks one of six characters, then for
 * each dataset question drags one of three speakers, holding the target sound or one of two
 * distractors, into the character's mouth area or the letter box, and finally reaches a reward
 * screen of eight buttons that each play a video. Each [State(n)] method switches on
 * StateManager.Interaction, while press handlers, audio events and timers move play between states
 * with GoToState. The sprites, audio and lookup tables built by Init and the Download/Initialize
 * helpers are fields shared by all states, and _timesThrough decides which of them are built again
 * on a replay. Chains of one-shot timers animate the character's eyes, eyebrows and blinks while
 * _playing is set and _stopAnimation is clear. Mastered and unmastered skills are gathered per
 * question and reported once, by ScoreActivity, when the reward screen opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Imagine.Interface.Media;
using Imagine.Interface.Manager;
using Imagine.Interface.Factory;
using Imagine.Interface.Event;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using Imagine.Interface.Framework;
using Imagine.Interface.Attributes;

using QuaviTix;
using QuaviTix.DynamicDataPOCOs;

using Color = QuaviTix.Color;
using Point = QuaviTix.Point;
using Rect = QuaviTix.Rect;

namespace Imagine.Activities.RecognizeLetterSounds
{
    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Everywhere)]
    [ProductFeature(Product.MyImagination)]
    public class RecognizeLetterSounds : Activity
    {
        /// <summary>
        /// Highlight colour given to the big letter text in SetUpCurrentLetter.
        /// </summary>
        private readonly Color _highlightColor = new Color(240, 103, 21, 255);

        /// <summary>
        /// Z-order values given to sprites. Some share a value: BUTTON_INDEX and GREEN_BOXES_INDEX
        /// are both 101, EYES_MOUTH_INDEX and GREEN_HILITE_INDEX are both 102, and EYEBROW_INDEX
        /// and BUTTON_OVERLAY_INDEX are both 103.
        /// </summary>
        const int BACKGROUND_INDEX = 99;
        const int MOVING_MOUTH_INDEX = 100;
        const int BUTTON_INDEX = 101;
        const int GREEN_BOXES_INDEX = 101;
        const int GREEN_HILITE_INDEX = 102;
        const int BUTTON_OVERLAY_INDEX = 103;
        const int TEXT_OVERLAY_INDEX = 104;
        const int EYES_MOUTH_INDEX = 102;
        const int EYEBROW_INDEX = 103;
        const int SPEAKER_INDEX = 105;
        /// <summary>
        /// Array sizes. NUM_SPEAKERS sizes every per-speaker array and NUM_LITTLE_BUTTONS every
        /// reward-button array.
        /// </summary>
        const int NUM_SPEAKERS = 3;
        const int NUM_LITTLE_BUTTONS = 8;
        /// <summary>
        /// ShuffleArray draws sound-effect indices from 0 to NUM_SOUND_EFFECTS-1 and uses them on
        /// SfxNames, so this count has to match that list's 21 entries.
        /// </summary>
        const int NUM_SOUND_EFFECTS = 21;
        const int NUM_EYEBROWS = 3;
        const int NUM_EYES = 5;
        /// <summary>
        /// Matches the six entries of _characterTypes and BackgroundNames, which are indexed by the
        /// same character number.
        /// </summary>
        const int NUM_CHARACTERS = 6;
        const int NUM_TIMERS = 6;
        const int LETTER_SIZE = 72;
        /// <summary>
        /// Character numbers that need special handling. They index _characterTypes, where 1 is
        /// "alien" and 5 is "luchador".
        /// </summary>
        const int ALIEN = 1;
        const int LUCHADOR = 5;
        /// <summary>
        /// Animation delays in milliseconds. Each delay is a minimum plus _generator.Next(spread),
        /// so the random part runs from 0 up to the spread minus one.
        /// </summary>
        const int MIN_TIME_BLINK = 2800;
        const int MIN_TIME_TRANSITION = 900;
        const int RAND_BLINK_TIME = 3000;
        const int RAND_TRANSITION_TIME = 1200;
        /// <summary>
        /// Volume passed to PlaySfx for the reward-screen background music in State 6.
        /// </summary>
        const float SFX_VOLUME = 0.35f;

        /// <summary>
        /// Wraps the base class's DynamicDataProvider. It is created once in the constructor and
        /// read by Init.
        /// </summary>
        private readonly RecognizeLetterSoundsDataProvider _dynamicDataProvider;
        /// <summary>
        /// One entry per question. Each has Letters plus Target, Distractor1 and Distractor2, and
        /// list order fixes question order.
        /// </summary>
        private List<RLSQuestion> _datasetData;

        /* Frame Timers */
        private IActivityTimer _eyebrowTimer;
        /// <summary>
        /// First timer of each animation chain, created by StartAnimations.
        /// </summary>
        private IActivityTimer _blinkTimer;
        private IActivityTimer _eyeTimer;

        /// <summary>
        /// Hold only the newest timer of each chain. Every timer is also added to _timers so all of
        /// them can be disposed.
        /// </summary>
        private IActivityTimer _playEyebrowsTimer;
        private IActivityTimer _playBlinkTimer;
        private IActivityTimer _playEyesTimer;

        /// <summary>
        /// Every animation timer ever created is added here, so the list keeps growing while
        /// animations run. NUM_TIMERS is only its starting capacity.
        /// </summary>
        private List<IActivityTimer> _timers;

        /// <summary>
        /// 30.5 s reward-screen timer, created in State 6 and disposed in Dispose.
        /// </summary>
        private IActivityTimer _wait30Sec;
        private WaitEvent _rewardVideoWaitEvent;
        /// <summary>
        /// Set by PlayAgainOrGo when _wait30Sec fires. State 6's default branch reads it to move on
        /// to State 8.
        /// </summary>
        private bool _rewardTimerExpired;

        /// <summary>
        /// The current question's correct sound. SetUpCurrentLetter loads it and State 3 plays it
        /// after the correct answer.
        /// </summary>
        private IAudio _instructCurrentLetter;
        /// <summary>
        /// Prompt sets with several recorded variants. Callers pick one index with _generator.Next,
        /// sized to each array.
        /// </summary>
        private IAudio[] _instruct18Sounds,_instruct21GoodJob,_instruct11Correct,_instruct4Intro1,_instruct4Intro2,_instruct13Sound;
        private IAudio _instruct1,_instruct2,_instruct3,_instruct5,_instruct9,_instruct8,_instruct19,_instruct20,_instruct22,_instruct23,_instruct12Letter,_instruct12Letters,_instruct14,_instruct27,_instruct28,_instruct29,_instruct30,_instruct31,_instruct32;
        private IAudio _backgroundMusic;

        /// <summary>
        /// _headGraphics, _introButtonBkgds and _eyes are indexed by character number.
        /// _littleButtons and _littleButtonHilites are indexed by reward slot 0–7, and
        /// _bigHighlights by speaker slot 0–2.
        /// </summary>
        private IGraphic[] _headGraphics, _introButtonBkgds, _littleButtonHilites, _littleButtons, _bigHighlights;
        /// <summary>
        /// The three draggable speakers. They are created once on the first play and reused for
        /// every question and replay, with their per-question data held in Vars.
        /// </summary>
        private IButtonSprite[] _speakers;
        /// <summary>
        /// Jagged arrays indexed as [character][frame]. Only the selected character's row is
        /// filled.
        /// </summary>
        private IGraphic[][] _eyebrows, _eyes;
        /// <summary>
        /// _lastButtonClicked is the reward button pressed most recently. State 7 uses its Index to
        /// hide that button's highlight after the video.
        /// </summary>
        private IGraphic _background, _letterBox, _bigGreenBoxes, _littleGreenBoxes, _underlayMouthStill, _lastButtonClicked;
        /// <summary>
        /// _correctSpeaker holds the target sound for the current question and is set by
        /// SetUpSpeakers. _speakerClicked is the last speaker released.
        /// </summary>
        private IButtonSprite _correctSpeaker, _speakerClicked;
        private IAnimation _eyeBlinkAnimation;
        /// <summary>
        /// Holds a single video at a time: the correct-answer video in State 3 or a reward video in
        /// State 7. It is disposed after each use and set back to null.
        /// </summary>
        private IVideo _playVideo;

        /// <summary>
        /// Screen positions filled by InitializePoints. Tables with six entries are per character,
        /// three per speaker slot, and eight per reward slot.
        /// </summary>
        private Point[] _introButtonPoints, _eyePoints, _eyeAnimationPoints, _mouthOverlayPoints, _mouthStillHilitePoints, _littleButtonOverlayPoints, _littleButtonHilitePoints, _underlayMouthStillPoints;
        private Point[][] _eyebrowPoints;
        private Point _videoMouthPoint, _bigHeadPoint, _bigGreenBoxesPoint, _littleGreenBoxesPoint, _letterBoxPoint, _centerLetterPoint;
        /// <summary>
        /// Target areas for a speaker drop, tested by InDropLocation.
        /// </summary>
        private Rect _dropLocationMouth, _dropLocationLetter;

        private Random _generator;
        /// <summary>
        /// _littleButtonMouths holds, per reward slot, either a sound-effect name from SfxNames or
        /// a question video name. _previousLittleButtonMouths keeps the sound-effect names that
        /// question videos replaced.
        /// </summary>
        private string[] _eyebrowTypes, _characterTypes, _mouthVideoNames, _littleButtonMouths, _correctVideoNames, _previousLittleButtonMouths;
        /// <summary>
        /// Indexed [question][role]. Role 0 is the correct sound.
        /// </summary>
        private string[][] _tempVideoNames;
        private string _playVideoName;

        /// <summary>
        /// The Letters text of each question in dataset order. Its Count is the number of questions
        /// and the end test for the question loop.
        /// </summary>
        private List<string> _currentSounds;
        private IText _currentLetterText;

        /// <summary>
        /// _timesThrough counts character picks: 1 on the first play and 2 or more on replays,
        /// because ResetGame never clears it. _currentLetter is the 0-based question index.
        /// _incorrect counts misses on the current question, and _totalMissed counts questions with
        /// at least one miss.
        /// </summary>
        private int _timesThrough, _selectedBackground, _currentLetter, _incorrect, _totalMissed, _numLetters;
        /// <summary>
        /// _singleLetter chooses between singular and plural prompts. _playing and _stopAnimation
        /// gate the animation timer chains. _eyesNormal is the toggle that PlayEyes flips.
        /// </summary>
        private bool _eyesNormal, _singleLetter, _playing, _stopAnimation, _correctFirstTry;

        /// <summary>
        /// Skill names from GetSkillName, filled per question and turned into mastery scores by
        /// ScoreActivity.
        /// </summary>
        private List<string> _mastered, _unmastered;

        /// <summary>
        /// Protected read-only views of private fields. Array properties return the live arrays, so
        /// changes to their elements show in this class.
        /// </summary>
        protected IButtonSprite[] test_speakers
        {
            get { return _speakers; }
        }

        protected IButtonSprite test_correctSpeaker
        {
            get { return _correctSpeaker; }
        }

        protected IButtonSprite test_speakerClicked
        {
            get { return _speakerClicked; }
        }

        protected Rect test_dropLocationMouth
        {
            get { return _dropLocationMouth; }            
        }

        protected Rect test_dropLocationLetter
        {
            get { return _dropLocationLetter; }
        }

        protected int test_totalMissed
        {
            get { return _totalMissed; }
        }

        /// <summary>
        /// Only builds the data provider. Everything else waits for Init.
        /// </summary>
        public RecognizeLetterSounds(ActivityDependencies dependencies) : base (dependencies)
        {
            _dynamicDataProvider = new RecognizeLetterSoundsDataProvider(DynamicDataProvider);
        }

        /// <summary>
        /// Loads the question list for DataSet and resets per-session counters. It allocates the
        /// fixed-size arrays, and sizes the per-question arrays from the number of questions the
        /// dataset returns.
        /// </summary>
        protected override void Init()
        {
            _datasetData = _dynamicDataProvider.GetDatasetData(DataSet);

            _timesThrough = 0;
            _selectedBackground = 0;
            _currentLetter = 0;
            _incorrect = 0;
            _totalMissed = 0;
            _correctFirstTry = true;

            _playing = false;
            _eyesNormal = true;
            _stopAnimation = false;

            // One generator for all random choices in the session: prompt variants, speaker order,
            // reward sound effects and animation timing.
            _generator = new Random();

            _introButtonBkgds = new IGraphic[NUM_CHARACTERS];
            _headGraphics = new IGraphic[NUM_CHARACTERS];

            _eyeBlinkAnimation = null;
            // Sized 5, not NUM_CHARACTERS. That still covers the luchador's index 5, because the
            // luchador never gets eyebrows.
            _eyebrows = new IGraphic[5][];
            _eyes = new IGraphic[NUM_CHARACTERS][];

            _littleButtonHilites = new IGraphic[NUM_LITTLE_BUTTONS];
            _littleButtons = new IGraphic[NUM_LITTLE_BUTTONS];
            _speakers = new IButtonSprite[NUM_SPEAKERS];
            _bigHighlights = new IGraphic[NUM_SPEAKERS];

            _littleButtonMouths = new string[NUM_LITTLE_BUTTONS];
            _previousLittleButtonMouths = new string[NUM_LITTLE_BUTTONS];
            _mouthVideoNames = new string[NUM_SPEAKERS];

            // Index 0 of _eyebrowTypes is the plain eyebrow frame, shown first by StartAnimations.
            // _characterTypes order matches BackgroundNames and the ALIEN and LUCHADOR constants.
            _eyebrowTypes = new string[] { "", "_down", "_up" };
            _characterTypes = new string[] { "monster", "alien", "kitty", "robot", "elf", "luchador" };

            _dropLocationMouth = new Rect(330.0, 200.0, 370.0, 300.0);
            _dropLocationLetter = new Rect(35.0, 20.0, 215.0, 130.0);
            _playVideoName = String.Empty;

            // Position tables must exist before any media is placed in State 1 and State 2.
            InitializePoints();

            _mastered = new List<string>();
            _unmastered = new List<string>();

            // The question count is fixed here for the whole session, and _tempVideoNames and
            // _correctVideoNames get one slot per question.
            _currentSounds = _datasetData.Select(q => q.Letters).ToList();
            _numLetters = _currentSounds.Count;
            _tempVideoNames = new string[_numLetters][];
            _correctVideoNames = new string[_currentSounds.Count];

            _timers = new List<IActivityTimer>(NUM_TIMERS);
        }

        protected IGraphic[] test_introButtonBkgds
        {
            get { return _introButtonBkgds; }
        }

        /// <summary>
        /// Character selection. Interactions 0–1 build and place the six character buttons, 2–5
        /// play the intro prompts, and 6 attaches press handlers and waits. Any later interaction
        /// calls RepeatInteraction until a press moves play to State 2.
        /// </summary>
        [State(1)]
        public void State1()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    State1_DownloadMedia();
                    break;

                // Placement has to follow State1_DownloadMedia from interaction 0, which creates
                // the sprites.
                case 1:
                    State1_InitializeMedia();
                    break;

                case 2:
                    // The first-ever explanation plays only on the first pass of a first-time
                    // player.
                    if ( IsFirstTimeEver && _timesThrough==0 )
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct1, _instruct2, _instruct3)));
                    break;

                case 3:
                    // Next(2) gives 0 or 1, choosing one of the two first intro lines.
                    int n = _generator.Next(2);
                    StateManager.WaitFor(AudioManager.Play(_instruct4Intro1[n]));
                    break;

                case 4:
                    // Next(3) gives 0, 1 or 2 for the three second intro lines.
                    n = _generator.Next(3);
                    StateManager.WaitFor(AudioManager.Play(_instruct4Intro2[n]));
                    break;

                case 5:                    
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    break;

                case 6:
                    // Input is enabled with the same 15000 value that the audio handlers pass to
                    // TimeOutManager.Start.
                    EnableUserInput(15000, false);

                    // Each button stores its own index in Vars, so the one shared Pressed handler
                    // can tell which character was chosen.
                    for (int i=0; i<NUM_CHARACTERS; i++)
                    {
                        // Handlers are attached on every visit to State 1.
                        // IntroBackground_PressedHandler detaches all of them after a pick, so
                        // they never stack up.
                        _introButtonBkgds[i].Vars["index"] = i;
                        _introButtonBkgds[i].PressBegan += IntroBackground_PressedBeganHandler;
                        _introButtonBkgds[i].PressEnded += IntroBackground_PressedEndHandler;
                        _introButtonBkgds[i].Pressed += IntroBackground_PressedHandler;
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Highlights on press and unhighlights on release, so the character under the finger shows
        /// feedback.
        /// </summary>
        private void IntroBackground_PressedBeganHandler(Object s, PressEventArgs e)
        {
            ((IGraphic)s).Highlight();
        }

        private void IntroBackground_PressedEndHandler(Object s, PressEventArgs e)
        {
            ((IGraphic)s).Unhighlight();
        }

        /// <summary>
        /// Records the chosen character by its stored index and detaches every intro button's
        /// handlers so the choice can't fire twice.
        /// </summary>
        private void IntroBackground_PressedHandler(Object s, PressEventArgs e)
        {
            // Incremented before State 2 runs. The first pick makes it 1, which the loading code
            // in State 2 and State 6 treats as the first play.
            _timesThrough++;
            _selectedBackground = (int)((IGraphic)s).Vars["index"];
            ((IGraphic)s).Unhighlight();

            foreach (IGraphic button in _introButtonBkgds)
            {
                button.PressBegan -= IntroBackground_PressedBeganHandler;
                button.PressEnded -= IntroBackground_PressedEndHandler;
                button.Pressed -= IntroBackground_PressedHandler;
            }

            // Starts the question loop at interaction 0 of State 2.
            StateManager.GoToState(2);
        }

        /// <summary>
        /// Question screen. Interactions 0–2 run once per play: hide the intro, build and place the
        /// media, start the animations. Later questions come back from State 3 at interaction 3,
        /// where the letter and speakers are set up. Interactions 5–8 choose and play the prompts,
        /// 9 wires and enables the speakers, and 10 turns input on.
        /// </summary>
        [State(2)]
        public void State2()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    // HideIntro disposes the character buttons before State2_DownloadMedia
                    // replaces _background with the question background.
                    HideIntro();
                    NavBar.LegacyHide(false);
                    State2_DownloadMedia();
                    break;

                case 1:
                    State2_InitializeMedia();
                    break;

                case 2:
                    // Needs the head, eye and eyebrow sprites placed by State2_InitializeMedia in
                    // interaction 1.
                    StartAnimations();
                    break;

                case 3:
                    // Runs before SetUpSpeakers. It disposes the previous letter text, sets
                    // _singleLetter for the prompts, and makes the speakers visible.
                    SetUpCurrentLetter();
                    break;

                case 4:
                    // Gives each speaker its sound for the question at _currentLetter and chooses
                    // _correctSpeaker.
                    SetUpSpeakers();
                    break;

                case 5:
                    // Later questions skip the speaker intro and go straight to the letter prompt.
                    // A replay shows a short intro (interaction 7) in place of the full one.
                    if ( _currentLetter!=0 )
                    {
                        StateManager.GoToState(2, 8);
                        break;
                    }
                    else if ( _timesThrough==2 )
                    {
                        StateManager.GoToState(2, 7);
                        break;
                    }
                    // No jump is made for the first question of the first play, or when
                    // _timesThrough is 3 or more, so those cases go through the full-intro
                    // interaction 6.
                    break;

                case 6:
                    // Input stays off while the speaker intro plays. Interaction 10 enables it
                    // again.
                    DisableUserInput(true);

                    // RLS_27 makes all three speaker highlights blink through
                    // AudioManager_AudioStarted, and AudioManager_AudioStopped hides them again.
                    if (IsFirstTimeEver)
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct27, _instruct8)));

                    break;

                case 7:
                    // Played on the first question of the second play.
                    StateManager.WaitFor(AudioManager.Play(_instruct9));
                    break;

                case 8:
                    // On the first play the letter prompt blocks until it ends. On replays it
                    // plays without blocking but is still set as the last instruction, so it can
                    // be repeated.
                    if ( _timesThrough < 2 )
                        StateManager.WaitFor(_singleLetter ? AudioManager.PlayInstruction(_instruct28) : AudioManager.PlayInstruction(_instruct29));
                    else
                    {
                        AudioManager.Play(_singleLetter ? _instruct28 : _instruct29);
                        AudioManager.SetLastInstruction(_singleLetter ? _instruct28 : _instruct29);
                    }
                    break;

                case 9:
                    // Must come after SetUpSpeakers, because the handlers read each speaker's
                    // Vars["IAudio"] when pressed.
                    SetUpSpeakerEvents();

                    break;

                case 10:
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Correct answer. Interaction 0 records mastery, 1 praises and gives a booster bit, 2–3
        /// flash the letter and say its sound, 4–7 play and remove the correct-answer mouth video,
        /// and 8–9 move to the next question or to the reward screen.
        /// </summary>
        [State(3)]
        public void State3()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // Hides the correct speaker's highlight, which State 5 may have left showing
                    // after repeated misses.
                    _bigHighlights[(int)_correctSpeaker.Vars["Index"]].Visible = false;

                    // Only a correct answer on the first try counts as mastered. A miss was
                    // already recorded as unmastered in State 4.
                    if ( _correctFirstTry )
                        _mastered.Add(GetSkillName(_currentLetterText.GetText()));

                    // Reset here so the next question starts as a first try again.
                    _correctFirstTry = true;

                    // Releases any video still held from an earlier pass before interaction 1
                    // loads the new one.
                    if ( _playVideo!=null )
                        _playVideo.Dispose();

                    break;

                case 1:
                    // Next(4) picks one of the four praise lines.
                    int n = _generator.Next(4);
                    StateManager.WaitFor(AudioManager.Play(_instruct11Correct[n]));

                    // Booster bits are given only on the first play: green with no misses, yellow
                    // with one, red with more.
                    if ( _timesThrough==1 )
                    {
                        switch ( _incorrect )
                        {
                            case 0:
                                RewardManager.AddBoosterBit(BoosterBitColor.Green);
                                break;

                            case 1:
                                RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                                break;

                            default:
                                RewardManager.AddBoosterBit(BoosterBitColor.Red);
                                break;
                        }
                    }

                    // Cleared only after the booster-bit switch above has read this question's
                    // miss count.
                    _incorrect = 0;

                    // Loads the correct-answer video for this question now so it is ready for
                    // interaction 4.
                    _playVideo = InitializeVideo(_playVideoName);
                    break;

                case 2:
                    // The flashing started here runs through the letter prompt and the sound, and
                    // ends in interaction 4.
                    _currentLetterText.StartFlashing();
                    // _singleLetter, set in SetUpCurrentLetter, chooses the singular or plural
                    // line.
                    StateManager.WaitFor(_singleLetter ? AudioManager.Play(_instruct12Letter) : AudioManager.Play(_instruct12Letters));
                    break;

                case 3:
                    // This audio uses the same q{n}_correct name that SetUpSpeakers gave the
                    // correct speaker, so it is the target sound for the question just answered.
                    StateManager.WaitFor(AudioManager.Play(_instructCurrentLetter));
                    break;

                case 4:
                    _currentLetterText.StopFlashing();
                    // Stops any audio still playing before the video is shown.
                    AudioManager.InterruptAllAudio();

                    // Sizes the video to 250×192 at the mouth point, hidden. The next line shows
                    // it.
                    InitializePlayVideoLocation();
                    _playVideo.Visible = true;
                    break;

                case 5:
                    // Waits on the WaitEvent returned by Play, so interaction 6 hides the video
                    // only after it ends.
                    StateManager.WaitFor(_playVideo.Play());
                    break;

                case 6:
                    _playVideo.Visible = false;
                    break;

                case 7:
                    _currentLetterText.StopFlashing();
                    _currentLetterText.Visible = false;
                    // Disposed here but set to null only in interaction 8.
                    _playVideo.Dispose();
                    break;

                case 8:
                    _playVideo = null;

                    // Restores any speaker grayed by a miss in State 4 or State 5. Interaction 9
                    // re-enables it through SetUpSpeakerEvents.
                    for ( int i=0; i<NUM_SPEAKERS; i++ )
                        _speakers[i].Ungray();

                    // The "try another" line plays only when questions remain. After the last
                    // question this interaction does nothing.
                    if (_currentLetter < _currentSounds.Count)
                    {
                        n = _generator.Next(3);
                        StateManager.WaitFor(AudioManager.Play(_instruct13Sound[n]));
                    }

                    break;

                // _currentLetter was already advanced on the correct drop, so this picks between
                // the next question and the reward screen.
                case 9:
                    if ( _currentLetter < _currentSounds.Count )
                        StateManager.GoToState(2, 3);
                    else
                        StateManager.GoToState(6, 0);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// First miss on the current question. It records the skill as unmastered, grays and
        /// disables the dropped speaker so it cannot be picked again for this question, replays the
        /// letter prompt, and turns input back on. Interaction 5 then repeats until the next drop,
        /// in SpeakerPressEnded, moves play to State 3 or State 5.
        /// </summary>
        [State(4)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Only the first miss of a question reaches State 4, so each missed question
                    // adds one unmastered entry.
                    _unmastered.Add(GetSkillName(_currentLetterText.GetText()));
                    AudioManager.InterruptAllAudio();
                    break;

                case 1:
                    // Stays disabled until SetUpSpeakerEvents enables all speakers for the next
                    // question. State 3 ungrays it.
                    _speakerClicked.Disable();
                    _speakerClicked.Gray();
                    // RLS_14 stops the idle timeout through AudioManager_AudioStarted.
                    AudioManager.Play(_instruct14);
                    break;

                case 2:
                    _currentLetterText.StartFlashing();
                    break;

                case 3:
                    // Played without waiting. The audio events flash the letter during RLS_28 or
                    // RLS_29 and restart the timeout when it ends.
                    AudioManager.Play(_singleLetter ? _instruct28 : _instruct29);
                    break;

                case 4:
                    _currentLetterText.StopFlashing();
                    // Input comes back while the prompt may still be playing.
                    EnableUserInput(15000, false);
                    break;

                case 5:
                    StateManager.RepeatInteraction();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Second and later misses on a question. It grays the dropped speaker and shows the
        /// correct speaker's highlight, plays the stronger hint, and waits for another drop.
        /// </summary>
        [State(5)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioManager.InterruptAllAudio();
                    break;

                case 1:
                    _speakerClicked.Disable();
                    _speakerClicked.Gray();
                    AudioManager.Play(_instruct14);

                    _currentLetterText.StartFlashing();
                    // Reads Vars["Index"], the correct speaker's screen slot, so the highlight
                    // appears over that speaker. State 3 interaction 0 hides it again.
                    _bigHighlights[(int)_correctSpeaker.Vars["Index"]].Visible = true;
                    break;

                case 2:
                    // RLS_30 or RLS_31 depending on _singleLetter. Both are loaded with the other
                    // question prompts in State2_DownloadMedia.
                    AudioManager.Play(_singleLetter ? _instruct30 : _instruct31);
                    break;

                case 3:
                    _currentLetterText.StopFlashing();
                    break;

                case 4:
                    // RLS_32 makes the correct highlight blink through the audio events. When it
                    // stops, the highlight is hidden and the timeout restarts.
                    AudioManager.PlayInstruction(_instruct32);
                    EnableUserInput(15000, false);
                    break;

                case 5:
                    StateManager.RepeatInteraction();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected IGraphic[] test_littleButtons
        {
            get { return _littleButtons; }
        }

        /// <summary>
        /// Reward screen. Interactions 0–1 swap the question screen for the eight reward buttons, 2
        /// grays buttons for missed questions, 3 scores and starts the music and the 30.5 s timer,
        /// 4–5 play prompts, and 6 enables input. Later interactions repeat until the timer
        /// expires, then go to State 8.
        /// </summary>
        [State(6)]
        public void State6()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    // Hides the speakers, highlights, letter box and green boxes before the reward
                    // media is built.
                    HideLetterState();            
                    State7_DownloadMedia();
                    break;

                case 1:
                    State7_InitializeMedia();
                    break;

                case 2:
                    // All eight buttons are enabled first, so buttons grayed on an earlier play
                    // can be pressed unless they are grayed again below.
                    for ( int i=0; i<NUM_LITTLE_BUTTONS; i++ )
                        _littleButtons[i].Enable();

                    // hack to keep the little buttons from blinking while audio is playing in certain cirumstances
                    for ( int i=(NUM_LITTLE_BUTTONS-1); i>0; i-- )
                    {
                        // Grays one button per missed question, from slot 7 downward, and uses up
                        // _totalMissed as it goes. Example: with 2 misses, slots 7 and 6 are
                        // grayed and _totalMissed ends at 0. Slot 0 is never grayed because the
                        // loop stops at i > 0.
                        if ( _totalMissed==0 )
                            break;

                        _littleButtons[i].Gray();
                        _littleButtons[i].Opacity = 0.5;
                        _littleButtons[i].Disable();
                        _totalMissed--;
                    }
                    break;

                case 3:
                    // Runs after the last question, when both skill lists are complete.
                    ScoreActivity();
                    AudioManager.PlaySfx(_backgroundMusic, SFX_VOLUME, false);
                    // After 30.5 s PlayAgainOrGo sets _rewardTimerExpired. The default branch of
                    // State 6 checks it and goes on to State 8.
                    _wait30Sec = InitializeActivityTimer(30500, PlayAgainOrGo, false);
                    // Started before the replay jump below, so it runs on every play.
                    _wait30Sec.Start();
                    // Marks RLS_19 as the instruction to repeat while the reward screen waits.
                    AudioManager.SetLastInstruction(_instruct19);

                    // On replays the reward intro audio is skipped and the state jumps straight to
                    // waiting for input. The 30.5 s timer still runs and moves to State 8 through
                    // the default branch.
                    if ( _timesThrough > 1 )
                    {
                        StateManager.GoToState(6, 6);
                        // The previous play reached State 8 only after this flag became true, so
                        // it is cleared here. On the first play it still holds its default false.
                        _rewardTimerExpired = false;
                    }
                    break;

                case 4:
                    // Next(3) picks one of three music lines, each of which stops the idle timeout
                    // when it starts.
                    int n = _generator.Next(3);
                    StateManager.WaitFor(AudioManager.Play(_instruct18Sounds[n]));
                    break;

                // For returning players the prompts play without blocking, so the child can start
                // pressing at once.
                case 5:
                    // don't wait during the reverse lessons
                    if ( !IsFirstTimeEver )
                    {
                        EnableUserInput(15000, false);
                        AudioManager.Play(new AudioSequence(_instruct19, _instruct20));
                    }
                    else
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct19, _instruct20)));

                    break;

                case 6:
                    // Interaction 7 onward keeps checking _rewardTimerExpired through the default
                    // branch.
                    EnableUserInput(15000, false);
                    break;

                default:
                    // Interactions past 6 keep repeating until the reward timer expires.
                    if (_rewardTimerExpired)
                        StateManager.GoToState(8);
                    else
                        StateManager.RepeatInteraction();

                    break;
            }
        }

        /// <summary>
        /// Plays the video for the reward button that was pressed, then returns to State 6
        /// interaction 6 to wait for another press. The 30.5 s timer is not touched here.
        /// </summary>
        [State(7)]
        public void State7()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    // Blocks further button presses until the video is gone.
                    DisableUserInput(true);
                    // _playVideoName was set by IconClicked_Pressed just before the jump to this
                    // state.
                    _playVideo = InitializeVideo(_playVideoName);
                    break;

                case 1:
                    // Sizes and places the video, hidden, at the mouth point. Interaction 2 shows
                    // it.
                    InitializePlayVideoLocation();
                    break;

                case 2:
                    _playVideo.Visible = true;
                    break;

                case 3:
                    // The WaitEvent is kept in a field only while the video plays and is cleared
                    // in interaction 4.
                    _rewardVideoWaitEvent = _playVideo.Play();
                    StateManager.WaitFor(_rewardVideoWaitEvent);
                    break;

                case 4:
                    _playVideo.Visible = false;
                    _rewardVideoWaitEvent = null;
                    _playVideo.Dispose();
                    // Hides the highlight that IconClicked_Pressed showed on the pressed button.
                    _littleButtonHilites[(int)_lastButtonClicked.Vars["Index"]].Visible = false;
                    break;

                case 5:
                    _playVideo = null;
                    // Returns to the input-enabling interaction of State 6. If the reward timer
                    // has already fired, State 6's default branch goes on to State 8.
                    StateManager.GoToState(6, 6);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// End screen. It stops the reward buttons, praises, shows the nav bar with Play Again and,
        /// only on the first play, Let's Go, then plays the closing prompt and waits.
        /// </summary>
        [State(8)]
        public void State8()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    // Clears any highlight left by a press or by the RLS_19 blinking.
                    foreach ( IGraphic hilite in _littleButtonHilites )
                        hilite.Visible = false;

                    for ( int i=0; i<NUM_LITTLE_BUTTONS; i++ )
                        _littleButtons[i].Disable();

                    break;

                case 1:
                    int n = _generator.Next(3);
                    StateManager.WaitFor(AudioManager.Play(_instruct21GoodJob[n]));
                    break;

                case 2:
                    // Let's Go is enabled only on the first play and disabled on every replay.
                    if ( _timesThrough==1 )
                        NavBar.EnableButton(NavBarButton.LetsGo);
                    else
                        NavBar.DisableButton(NavBarButton.LetsGo);

                    // Play Again is always offered. OnPlayAgainButton then calls ResetGame, which
                    // returns to State 1.
                    NavBar.EnableButton(NavBarButton.PlayAgain);
                    NavBar.LegacyShow(false);
                    break;

                case 3:
                    // RLS_22 highlights Let's Go and RLS_23 highlights Play Again through the
                    // audio events. Replays play only RLS_23, matching the buttons enabled above.
                    if ( _timesThrough==1 )
                        AudioManager.PlayInstruction(new AudioSequence(_instruct22, _instruct23));
                    else
                        AudioManager.PlayInstruction(_instruct23);

                    // Input stays on until the player picks a nav button.
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Intro audio loads only on the first visit, when _timesThrough is still 0. The six
        /// character buttons and the first background are created on every visit, because HideIntro
        /// disposes the buttons after each pick.
        /// </summary>
        public void State1_DownloadMedia()
        {
            if (_timesThrough == 0)
            {
                if ( IsFirstTimeEver )
                {
                    _instruct1 = InitializeAudio("RLS_1_robin");
                    _instruct2 = InitializeAudio("RLS_2_robin");
                    _instruct3 = InitializeAudio("RLS_3_robin");
                }

                _instruct4Intro1 = new IAudio[2];
                _instruct4Intro1[0] = InitializeAudio("RLS_4_intro1a_robin");
                _instruct4Intro1[1] = InitializeAudio("RLS_4_intro1b_robin");

                _instruct4Intro2 = new IAudio[3];
                _instruct4Intro2[0] = InitializeAudio("RLS_4_intro2a_robin");
                _instruct4Intro2[1] = InitializeAudio("RLS_4_intro2b_robin");
                _instruct4Intro2[2] = InitializeAudio("RLS_4_intro2c_robin");

                _instruct5 = InitializeAudio("RLS_5_robin");
            }

            for ( int i=0; i<NUM_CHARACTERS; i++ )
            {
                // BackgroundNames follows the same order as _characterTypes, so button i selects
                // character i.
                string file = BackgroundNames[i];

                IGraphic b = InitializeGraphic(file);
                // Each button gets a "_hilite" variant as its highlight sprite. HideIntro disposes
                // it along with the button.
                b.HighlightSprite = InitializeGraphic(file + "_hilite");

                _introButtonBkgds[i] = b;
            }

            _background = InitializeGraphic("background1");
        }

        /// <summary>
        /// Must follow State1_DownloadMedia, which creates the sprites placed here.
        /// </summary>
        public void State1_InitializeMedia()
        {
            _background.Location = new Point(0d, 0d);
            _background.ZIndex = BACKGROUND_INDEX;
            _background.Visible = true;

            for (int i=0; i<NUM_CHARACTERS; i++)
            {
                _introButtonBkgds[i].Location = _introButtonPoints[i];
                _introButtonBkgds[i].ZIndex = BUTTON_INDEX;
                _introButtonBkgds[i].Enable();
                _introButtonBkgds[i].Visible = true;
            }
        }

        public void State2_DownloadMedia()
        {
            // A new question background is loaded on every play. Shared question sprites and audio
            // load only when _timesThrough is 1.
            _background = InitializeGraphic("background2");

            // Shared sprites and audio are created only on the first play and reused on replays.
            if ( _timesThrough==1 )
            {
                _bigGreenBoxes = InitializeGraphic("big_green_boxes");
                _letterBox = InitializeGraphic("letter_box");

                _speakers[0] = InitializeButtonSprite("speaker", "speaker_hi", "speaker_down");
                _speakers[1] = InitializeButtonSprite("speaker", "speaker_hi", "speaker_down");
                _speakers[2] = InitializeButtonSprite("speaker", "speaker_hi", "speaker_down");

                _underlayMouthStill = InitializeGraphic("underlay_mouth_still");

                _instruct27 = InitializeAudio("RLS_27_robin");
                _instruct8 = InitializeAudio("RLS_8_robin");
                _instruct9 = InitializeAudio("RLS_9_robin");
                _instruct28 = InitializeAudio("RLS_28_robin");
                _instruct29 = InitializeAudio("RLS_29_robin");

                _instruct11Correct = new IAudio[4];
                _instruct11Correct[0] = InitializeAudio("RLS_11_correct_1_robin" );
                _instruct11Correct[1] = InitializeAudio("RLS_11_correct_2_robin" );
                _instruct11Correct[2] = InitializeAudio("RLS_11_correct_3_robin" );
                _instruct11Correct[3] = InitializeAudio("RLS_11_correct_4_robin" );

                _instruct12Letter = InitializeAudio("RLS_12_letter_robin");
                _instruct12Letters = InitializeAudio("RLS_12_letters_robin");

                _instruct13Sound = new IAudio[3];
                _instruct13Sound[0] = InitializeAudio("RLS_13_try_another1_robin" );
                _instruct13Sound[1] = InitializeAudio("RLS_13_try_another2_robin" );
                _instruct13Sound[2] = InitializeAudio("RLS_13_try_another3_robin" );

                _instruct14 = InitializeAudio("RLS_14_robin");

                _instruct30 = InitializeAudio("RLS_30_robin");
                _instruct31 = InitializeAudio("RLS_31_robin");
                _instruct32 = InitializeAudio("RLS_32_robin");              
            }
            // don't mix up which letters we were going through if we're going through them again
            else
            {
                for ( int i=0; i<NUM_LITTLE_BUTTONS; i++ )
                    _littleButtonMouths[i] = String.Empty;

            }

            // Picks 8 distinct sound effects out of the 21 for the reward buttons.
            int[] order = ShuffleArray(8, NUM_SOUND_EFFECTS); // set the order of the 8 littleMouths

            // order holds indices 0–20 into SfxNames. For example, an order starting with 4 puts
            // "cat" in slot 0. Slots below the question count are replaced later by
            // State7_InitializeMedia.
            for (int i = 0; i < NUM_LITTLE_BUTTONS; i++)
                _littleButtonMouths[i] = SfxNames[order[i]];

            // this is all the character-specific stuff
            if (_eyeBlinkAnimation == null)
            {
                // _eyeBlinkAnimation is null on the first play and again after ResetGame, so
                // character art is loaded for whichever character was just picked. For example,
                // character 2 loads "big_head_kitty" and "blinking_kitty".
                string name = _characterTypes[_selectedBackground];
                _headGraphics[_selectedBackground] = InitializeGraphic("big_head_" + name);
                _eyeBlinkAnimation = InitializeAnimation("blinking_" + name);

                // The luchador has no eyebrow art. Every eyebrow access is guarded by this same
                // check.
                if ( _selectedBackground!=LUCHADOR )
                {
                    _eyebrows[_selectedBackground] = new IGraphic[NUM_EYEBROWS];

                    for ( int i=0; i<NUM_EYEBROWS; i++ )
                    {
                        // Frame i uses _eyebrowTypes[i] in the file name. For example, frame 1 for
                        // the kitty is "eyebrows_down_kitty".
                        _eyebrows[_selectedBackground][i] = InitializeGraphic("eyebrows" + _eyebrowTypes[i] + "_" + name);
                        _eyebrows[_selectedBackground][i].Location = _eyebrowPoints[_selectedBackground][i];
                        _eyebrows[_selectedBackground][i].ZIndex = EYEBROW_INDEX;
                        _eyebrows[_selectedBackground][i].Visible = false;
                    }
                }

                // Sized NUM_EYES for every character. The alien fills only slot 0.
                _eyes[_selectedBackground] = new IGraphic[NUM_EYES];

                // The alien has a single eye graphic. The others have NUM_EYES frames, with files
                // numbered from 1.
                if ( _selectedBackground==ALIEN )
                {
                    _eyes[_selectedBackground][0] = InitializeGraphic("eyes_1_" + name);
                    _eyes[_selectedBackground][0].Location = _eyePoints[_selectedBackground];
                    _eyes[_selectedBackground][0].ZIndex = EYES_MOUTH_INDEX;
                    _eyes[_selectedBackground][0].Visible = false;
                }
                else
                {
                    for ( int i=1; i<=NUM_EYES; i++ )
                    {
                        // The file number is i and the slot is i-1. For example, i = 1 loads
                        // "eyes_1_robot" into slot 0.
                        _eyes[_selectedBackground][i-1] = InitializeGraphic("eyes_" + i + "_" + name);
                        _eyes[_selectedBackground][i-1].Location = _eyePoints[_selectedBackground];
                        _eyes[_selectedBackground][i-1].ZIndex = EYES_MOUTH_INDEX;
                        _eyes[_selectedBackground][i-1].Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Places the question-screen sprites for the selected character. The blink animation stays
        /// hidden until PlayBlink shows it.
        /// </summary>
        public void State2_InitializeMedia()
        {
            _eyeBlinkAnimation.Location = _eyeAnimationPoints[_selectedBackground];
            _eyeBlinkAnimation.Visible = false;

            _background.Location = new Point(0d, 0d);
            _background.ZIndex = BACKGROUND_INDEX;
            _background.Visible = true;

            // The still-mouth underlay sits at a per-character position and shares a z-order with
            // the correct-answer video.
            _underlayMouthStill.Location = _underlayMouthStillPoints[_selectedBackground];
            _underlayMouthStill.ZIndex = MOVING_MOUTH_INDEX;
            _underlayMouthStill.Visible = true;

            _letterBox.Location = _letterBoxPoint;
            _letterBox.ZIndex = BUTTON_INDEX;
            _letterBox.Visible = true;

            _bigGreenBoxes.Location = _bigGreenBoxesPoint;
            _bigGreenBoxes.ZIndex = BUTTON_INDEX;
            _bigGreenBoxes.Visible = true;

            for ( int i=1; i<=NUM_SPEAKERS; i++ )
            {
                // Speaker layout and drag setup run only on the first play, when the sprites are
                // created. The highlights are created again on every play.
                if ( _timesThrough==1 )
                {
                    _speakers[i-1].Location = _mouthOverlayPoints[i-1];
                    _speakers[i-1].Resize(0.5, true);
                    _speakers[i-1].CenterRegPoint();
                    _speakers[i-1].Vars["origLoc"] = _speakers[i-1].Location;
                    _speakers[i-1].Dragging.IsEnabled = true;
                    _speakers[i-1].Visible = true; 
                }

                // New highlights are created on every play. For example, i = 1 loads "big_hilite1"
                // into slot 0.
                _bigHighlights[i-1] = InitializeGraphic("big_hilite" + i);
                _bigHighlights[i-1].Location = _mouthStillHilitePoints[i-1];
                _bigHighlights[i-1].ZIndex = GREEN_HILITE_INDEX;
                _bigHighlights[i-1].Visible = false;
                _bigHighlights[i-1].SetDefaultBlinkAction();
            }

            _headGraphics[_selectedBackground].Location = _bigHeadPoint;
            // Uses the value 101 directly, the same value as BUTTON_INDEX.
            _headGraphics[_selectedBackground].ZIndex = 101;
            _headGraphics[_selectedBackground].Visible = true;

            _eyeBlinkAnimation.ZIndex = EYES_MOUTH_INDEX;
            _eyeBlinkAnimation.Visible = false;
        }

        /// <summary>
        /// Assigns this question's sounds to the three speakers in random slots and records which
        /// speaker is correct. It also fills the per-question video names that State 3 and the
        /// reward screen play.
        /// </summary>
        private void SetUpSpeakers()
        {
            // The video name table is only built on the first play. Later plays reuse the names
            // stored the first time.
            if (_timesThrough == 1 )
            {
                // Only the correct role's slot gets a name. The distractor slots stay null, and
                // only the correct speaker's entry is read later, in SpeakerPressEnded.
                _tempVideoNames[_currentLetter] = new string[NUM_SPEAKERS];
                _tempVideoNames[_currentLetter][0] = "q" + (_currentLetter + 1) + "_correct";
            }
            
            // order[0] is always the target sound, order[1] and order[2] the distractors, so the
            // correct answer lands on a random speaker each round.
            int[] order = ShuffleArray(3, NUM_SPEAKERS); // set the order of the speakers

            _speakers[order[0]].Vars["Letter"] = _datasetData[_currentLetter].Target.Letters;
            _speakers[order[1]].Vars["Letter"] = _datasetData[_currentLetter].Distractor1.Letters;
            _speakers[order[2]].Vars["Letter"] = _datasetData[_currentLetter].Distractor2.Letters;

            // Audio names use the 1-based question number. For example, the second question loads
            // "q2_correct", "q2_distractor1" and "q2_distractor2". The speaker's PressBegan
            // handler plays its IAudio.
            _speakers[order[0]].Vars["IAudio"] = InitializeAudio("q" + (_currentLetter + 1) + "_correct");
            _speakers[order[1]].Vars["IAudio"] = InitializeAudio("q" + (_currentLetter + 1) + "_distractor1");
            _speakers[order[2]].Vars["IAudio"] = InitializeAudio("q" + (_currentLetter + 1) + "_distractor2");

            // to edit locations of speakers and mouth videos
            for ( int i=0; i<NUM_SPEAKERS; i++ )
            {
                // Index is the speaker's screen slot. It picks its big highlight and its mouth
                // video, so it has to be set before _correctSpeaker.Vars["Index"] is read in
                // States 3 and 5.
                _speakers[order[i]].Vars["Index"] = order[i];
                _speakers[i].ZIndex = SPEAKER_INDEX;
                // Slot i of _tempVideoNames follows role order (0 = correct), so each role's video
                // is written to the slot of the speaker that holds that role.
                _mouthVideoNames[order[i]] = _tempVideoNames[_currentLetter][i];
            }

            // Stored per question so the reward screen can replay each answered letter's correct
            // video on its little button.
            _correctVideoNames[_currentLetter] = _tempVideoNames[_currentLetter][0];
            // SpeakerPressEnded compares the released speaker against this reference to decide
            // right or wrong.
            _correctSpeaker = _speakers[order[0]];
        }

        /// <summary>
        /// Does nothing when no video is loaded. Both callers show the video afterward.
        /// </summary>
        private void InitializePlayVideoLocation()
        {
            if ( _playVideo!=null )
            {
                _playVideo.Resize(250, 192);
                _playVideo.Location = _videoMouthPoint;
                _playVideo.ZIndex = MOVING_MOUTH_INDEX;
                _playVideo.Visible = false;
            }
        }

        /// <summary>
        /// Reward prompts and music load only on the first play. Buttons and highlights are created
        /// on every play, because ResetGame disposes them.
        /// </summary>
        private void State7_DownloadMedia()
        {
            if (_timesThrough == 1)
            {
                _instruct18Sounds = new IAudio[3];
                _instruct18Sounds[0] = InitializeAudio("RLS_18_cool_music_1_robin");
                _instruct18Sounds[1] = InitializeAudio("RLS_18_cool_music_2_robin");
                _instruct18Sounds[2] = InitializeAudio("RLS_18_cool_music_3_robin");

                _instruct19 = InitializeAudio("RLS_19_robin");
                _instruct20 = InitializeAudio("RLS_20_robin");

                _instruct21GoodJob = new IAudio[4];
                _instruct21GoodJob[0] = InitializeAudio("RLS_21_good_job1_robin");
                _instruct21GoodJob[1] = InitializeAudio("RLS_21_good_job2_robin");
                _instruct21GoodJob[2] = InitializeAudio("RLS_21_good_job3_robin");
                _instruct21GoodJob[3] = InitializeAudio("RLS_21_good_job4_robin");

                _instruct22 = InitializeAudio("RLS_22_robin");
                _instruct23 = InitializeAudio("RLS_23_robin");

                _backgroundMusic = InitializeAudio("RLS_beat", AudioType.Music);
            }

            // Slots at and above the question count get random sound-effect icons. The lower
            // slots, one per question, get blank icons and show the letter text over them.
            for ( int i=_currentSounds.Count; i<NUM_LITTLE_BUTTONS; i++ )
            {
                // For example, a slot holding "gong" loads "icon_gong". Vars["Name"] keeps the
                // sound-effect name on the sprite.
                _littleButtons[i] = InitializeGraphic("icon_" + _littleButtonMouths[i]);
                _littleButtons[i].Vars["Name"] = _littleButtonMouths[i];
                _littleButtons[i].Vars["Index"] = i;
                _littleButtons[i].Visible = true;
            }

            _littleGreenBoxes = InitializeGraphic("little_green_boxes");

            // Slots below the question count must stay within NUM_LITTLE_BUTTONS. A dataset with
            // more than 8 questions would overrun the button arrays.
            for ( int i=0; i<_currentSounds.Count; i++ )
                _littleButtons[i] = InitializeGraphic("icon_blank");

            // File numbers 1–8 go into slots 0–7.
            for ( int i=1; i<=NUM_LITTLE_BUTTONS; i++ )
                _littleButtonHilites[i-1] = InitializeGraphic("little_hilite" + i);
        }

        /// <summary>
        /// Places the reward screen, gives each question slot its letter text and its question
        /// video, and attaches the press handlers to all eight buttons.
        /// </summary>
        private void State7_InitializeMedia()
        {
            _littleGreenBoxes.Location = _littleGreenBoxesPoint;
            _littleGreenBoxes.ZIndex = BUTTON_INDEX;
            _littleGreenBoxes.Visible = true;

            for ( int i=0; i<_currentSounds.Count; i++ )
            {
                // The text is centred on its button: x = slot X + button width/2 − text width/2,
                // and y likewise less 5. Example: slot 0 at (65, 86) with a button 80 wide and
                // text 20 wide gives x = 65 + 40 − 10 = 95.
                string s = _datasetData[i].Target.Letters;

                // Font size shrinks as the letter group gets longer so it fits the small button:
                // 40 for one letter, 36 for two, 24 for three or more.
                switch ( s.Length )
                {
                    case 1:
                        _littleButtons[i].Vars["IText"] = InitializeText(s, 40);
                        break;

                    case 2:
                        _littleButtons[i].Vars["IText"] = InitializeText(s, 36);
                        break;

                    case 3:
                        _littleButtons[i].Vars["IText"] = InitializeText(s, 24);
                        break;

                    default:
                        _littleButtons[i].Vars["IText"] = InitializeText(s, 24);
                        break;
                }

                ((IText)_littleButtons[i].Vars["IText"]).ZIndex = TEXT_OVERLAY_INDEX;
                ((IText)_littleButtons[i].Vars["IText"]).SetText(s);
                ((IText)_littleButtons[i].Vars["IText"]).Height += 5;
                ((IText)_littleButtons[i].Vars["IText"]).Location = new Point(_littleButtonOverlayPoints[i].X +
                    _littleButtons[i].NaturalWidth / 2 - ((IText)_littleButtons[i].Vars["IText"]).NaturalWidth / 2,
                    _littleButtonOverlayPoints[i].Y + _littleButtons[i].NaturalHeight / 2 - ((IText)_littleButtons[i].Vars["IText"]).NaturalHeight / 2
                    - 5);

                // The random sound-effect name is kept in _previousLittleButtonMouths so ResetGame
                // can restore it after this slot takes the question's correct video.
                _previousLittleButtonMouths[i] = _littleButtonMouths[i];
                _littleButtonMouths[i] = _correctVideoNames[i];
            }

            for ( int i=0; i<NUM_LITTLE_BUTTONS; i++ )
            {
                _littleButtonHilites[i].Location = _littleButtonHilitePoints[i];
                _littleButtonHilites[i].ZIndex = GREEN_HILITE_INDEX;
                _littleButtonHilites[i].Visible = false;

                _littleButtons[i].Location = _littleButtonOverlayPoints[i];
                _littleButtons[i].ZIndex = BUTTON_OVERLAY_INDEX;
                _littleButtons[i].Visible = true;
                // Index is set on every slot, question slots included, because IconClicked_Pressed
                // and both highlight handlers read it.
                _littleButtons[i].Vars["Index"] = i;
            }

            for ( int i=0; i<NUM_LITTLE_BUTTONS; i++)
            {
                // Attached on every play. ResetGame and OnLetsGoButton detach them before the
                // buttons are disposed.
                _littleButtons[i].Pressed += IconClicked_Pressed;
                _littleButtons[i].PressBegan += Icon_PressBegan;
                _littleButtons[i].PressEnded += Icon_PressEnded;
            }
        }

        /// <summary>
        /// Disposes the six character buttons and their highlight sprites, which
        /// State1_DownloadMedia creates again on the next visit. Clearing _stopAnimation lets the
        /// new play's timer chains run after Play Again set it.
        /// </summary>
        private void HideIntro()
        {
            DisableUserInput(true);

            _stopAnimation = false;

            _background.Visible = false;

            for (int i=0; i<NUM_CHARACTERS; i++)
            {
                _introButtonBkgds[i].HighlightSprite.Disable();
                _introButtonBkgds[i].HighlightSprite.Visible = false;
                _introButtonBkgds[i].HighlightSprite.Dispose();

                _introButtonBkgds[i].Disable();
                _introButtonBkgds[i].Visible = false;
                _introButtonBkgds[i].Dispose();
            }
        }

        /// <summary>
        /// Hides the question-screen sprites without disposing them. The speakers and green boxes
        /// are reused on replays.
        /// </summary>
        private void HideLetterState()
        {
            _bigGreenBoxes.Visible = false;

            for ( int i=0; i<NUM_SPEAKERS; i++ )
            {
                _speakers[i].Visible = false;
                _bigHighlights[i].Visible = false;
            }

            _letterBox.Visible = false;
        }

        /// <summary>
        /// Builds the big letter for the current question and centres it. For example, text 60 wide
        /// and 80 high at centre (143, 88) is placed at (113, 48).
        /// </summary>
        private void SetUpCurrentLetter()
        {
            if ( _currentLetterText!=null )
                _currentLetterText.Dispose();

            _currentLetterText = InitializeText(_currentSounds[_currentLetter], LETTER_SIZE);
            _currentLetterText.SetText(_currentSounds[_currentLetter]);
            _currentLetterText.SetHighlightColor(_highlightColor);

            _currentLetterText.Location = new Point(_centerLetterPoint.X - _currentLetterText.NaturalWidth / 2,
                _centerLetterPoint.Y - _currentLetterText.NaturalHeight / 2);
            _currentLetterText.ZIndex = BUTTON_OVERLAY_INDEX;
            // Also chooses the singular or plural prompts in States 2 to 5.
            _singleLetter = _currentLetterText.GetText().Length == 1;

            // Loaded per question for State 3 interaction 3, using the same 1-based numbering as
            // SetUpSpeakers.
            _instructCurrentLetter = InitializeAudio("q" + (_currentLetter + 1) + "_correct");

            // Shown again for each question. HideLetterState hides them when the reward screen
            // opens.
            foreach ( IButtonSprite speaker in _speakers )
                speaker.Visible = true;
        }

        private void SetUpSpeakerEvents()
        {
            // Handlers are attached once, on the first letter of the first play. The speaker
            // sprites are reused afterwards, so attaching again would fire every handler more than
            // once per press.
            if ( _currentLetter==0 && _timesThrough == 1 )
            {
                for ( int i=0; i<NUM_SPEAKERS; i++ )
                {
                    // A fresh local on each pass, so each lambda captures its own speaker and not
                    // the shared loop variable i.
                    IButtonSprite speaker = _speakers[i];
                    // A separate flag per speaker, captured by its three lambdas. A press that
                    // never moves counts as a tap that only plays the sound, not as a drop.
                    bool isMoved = false;

                    speaker.PressBegan += (Object s, PressEventArgs e) =>
                        {
                            // Reads the captured speaker, not the event sender, so each handler
                            // stays tied to its own sprite.
                            IButtonSprite sprite = speaker;
                            AudioManager.Play((IAudio)sprite.Vars["IAudio"]);
                            isMoved = false;
                        };

                    speaker.PressMoved += (Object s, PressEventArgs e) =>
                        {
                            isMoved = true;
                        };

                    speaker.PressEnded += (Object s, PressEventArgs e) =>
                        {
                            // Hands the captured speaker and its moved flag to SpeakerPressEnded,
                            // which decides the result of the drop.
                            SpeakerPressEnded(speaker, isMoved);
                        };
                }
            }

            // Runs for every question. This also re-enables a speaker that State 4 or State 5
            // disabled after a miss.
            for ( int i=0; i<NUM_SPEAKERS; i++ )
                _speakers[i].Enable();
        }

        /// <summary>
        /// Fixed screen coordinates for every placed sprite. Per-character tables have six entries
        /// in _characterTypes order.
        /// </summary>
        private void InitializePoints()
        {
            _introButtonPoints = new Point[]
            {
                new Point(53.0, 43.0), new Point(298.0, 52.0), new Point(538.0, 52.0),
                new Point(56.0, 306.0), new Point(294.0, 309.0), new Point(541.0, 311.0)
            };

            _eyePoints = new Point[]
            {
                new Point(380.0, 171.0), new Point(314.0, 143.0), new Point(325.0, 202.0),
                new Point(300.0, 189.0), new Point(0, 0), new Point(351.0, 207.0)
            };

            _eyeAnimationPoints = new Point[]
            {
                new Point(380.0, 171.0), new Point(314.0, 143.0), new Point(325.0, 202.0),
                new Point(300.0, 189.0), new Point(287.0, 122.0), new Point(351.0, 207.0)
            };

            // One row per character 0–4. The luchador needs no row because it has no eyebrows.
            _eyebrowPoints = new Point[][]
            {
                new Point[] { new Point(382.0, 167.0), new Point(387.0, 163.0), new Point(374.0, 132.0)},
                new Point[] { new Point(336.0, 84.0), new Point(336.0, 84.0), new Point(336.0, 84.0)},
                new Point[] { new Point(369.0, 162.0), new Point(369.0, 162.0), new Point(369.0, 162.0)},
                new Point[] { new Point(326.0, 119.0), new Point(326.0, 119.0), new Point(326.0, 119.0)},
                new Point[] { new Point(0.0, -0.5), new Point(0.0, -0.5), new Point(0.0, -0.5)}
            };

            _mouthOverlayPoints = new Point[]
            {
                new Point(103.0, 169.0), new Point(103.0, 308.0), new Point(103.0, 446.0)
            };

            _mouthStillHilitePoints = new Point[]
            {
                new Point(42.0, 153.0), new Point(38.0, 279.0), new Point(35.0, 424.0)
            };

            _littleButtonOverlayPoints = new Point[]
            {
                new Point(65.0, 86.0), new Point(162.0, 86.0), new Point(63.0, 199.0), new Point(167.0, 199.0),
                new Point(64.0, 316.0), new Point(172.0, 317.0), new Point(65.0, 434.0), new Point(173.0, 436.0)
            };

            _littleButtonHilitePoints = new Point[]
            {
                new Point(54.0, 75.0), new Point(149.0, 74.0), new Point(49.0, 191.0), new Point(153.0, 187.0),
                new Point(51.0, 302.0), new Point(161.0, 304.0), new Point(52.0, 426.0), new Point(160.0, 428.0)
            };

            _underlayMouthStillPoints = new Point[]
            {
                new Point(408.0, 277.0), new Point(411.0, 277.0), new Point(411.0, 277.0), new Point(405.0, 277.0),
                new Point(411.0, 277.0), new Point(411.0, 277.0)
            };

            // Single points: the video's location, the big head, the two green box panels, the
            // letter box, and the centre for the big letter.
            _videoMouthPoint = new Point(400.0, 296.0);
            _bigHeadPoint = new Point(272.0, 29.0);
            _bigGreenBoxesPoint = new Point(11.0, 151.0);
            _littleGreenBoxesPoint = new Point(42.0, 73.0);
            _letterBoxPoint = new Point(48.0, 35.0);
            _centerLetterPoint = new Point(143.0, 88.0);
        }

        /// <summary>
        /// Linear scan over the candidate list; it keeps looping after a match, which is harmless
        /// for the sizes used here (3 and 8).
        /// </summary>
        private bool containsInt(IEnumerable<int> ints, int newRandInt)
        {
            bool contains = false;

            foreach ( int i in ints )
            {
                if ( newRandInt==i )
                    contains = true;
            }

            return contains;
        }

        /// <summary>
        /// Returns shuffleSize distinct indices in 0..maxShuffleNum-1 in random order. Draws are
        /// 1-based so that the zeros of a freshly allocated array never match a draw; they are
        /// shifted back to 0-based at the end. Example: (3, 3) might give draws 2,3,1 and return
        /// 1,2,0. shuffleSize must not exceed maxShuffleNum, or the retry loop never finishes.
        /// </summary>
        private int[] ShuffleArray(int shuffleSize, int maxShuffleNum)
        {
            int[] ar = new int[shuffleSize];

            for ( int i=0; i<shuffleSize; i++ )
            {
                bool set = false;

                while ( !set )
                {
                    // The +1 keeps draws away from 0, the default value of empty slots, so
                    // containsInt only sees real draws as taken.
                    int newNum = _generator.Next(maxShuffleNum) + 1;

                    // Each retry scans the whole array. Unfilled slots still hold 0, which a
                    // shifted draw can never equal.
                    if ( !containsInt(ar, newNum) )
                    {
                        ar[i] = newNum;
                        set = true;
                    }
                }
            }

            // Undo the +1 offset so the result can index arrays directly.
            for ( int i=0; i<shuffleSize; i++ )
                ar[i] = ar[i] - 1;

            return ar;
        }

        /// <summary>
        /// Called by OnPlayAgainButton. It clears per-play counters and skill lists, hides the
        /// question screen, and disposes the reward-screen sprites after detaching their handlers.
        /// It restores the sound-effect names and returns to State 1 for a new character pick.
        /// _timesThrough is kept, so the next play skips the one-time loading.
        /// </summary>
        private void ResetGame()
        {
            _currentLetter = 0;
            _incorrect = 0;
            _totalMissed = 0;
            _eyesNormal = true;
            _playing = false;

            _mastered = new List<string>();
            _unmastered = new List<string>();

            // Hidden rather than disposed, because the underlay sprite is reused on the next play.
            _underlayMouthStill.Visible = false;
            _headGraphics[_selectedBackground].Visible = false;
            _background.Visible = false;

            // The animation is set to null so State2_DownloadMedia loads art for the character
            // chosen next.
            _eyeBlinkAnimation.Stop();
            _eyeBlinkAnimation.Visible = false;
            _eyeBlinkAnimation.Dispose();
            _eyeBlinkAnimation = null;

            // Uses the same character checks as the loading code, so only the frames that were
            // created are touched.
            if ( _selectedBackground!=LUCHADOR )
                for ( int i=0; i<NUM_EYEBROWS; i++ )
                    _eyebrows[_selectedBackground][i].Visible = false;

            if ( _selectedBackground==ALIEN )
                _eyes[_selectedBackground][0].Visible = false;
            else
                for ( int i=0; i<NUM_EYES; i++ )
                    _eyes[_selectedBackground][i].Visible = false;

            // Only question slots carry an IText in Vars. The sound-effect slots have none.
            for ( int i=0; i<_currentSounds.Count; i++ )
                ((IText)_littleButtons[i].Vars["IText"]).Visible = false;

            for ( int i=0; i<NUM_LITTLE_BUTTONS; i++ )
            {
                _littleButtons[i].Visible = false;
                _littleButtonHilites[i].Visible = false;
                // State7_DownloadMedia creates new highlights on the next play.
                _littleButtonHilites[i].Dispose();

                // Restores the sound-effect name that State7_InitializeMedia replaced with a
                // question video. Slots never replaced keep their current value because of the ??.
                _littleButtonMouths[i] = _previousLittleButtonMouths[i] ?? _littleButtonMouths[i];

                _littleButtons[i].Pressed -= IconClicked_Pressed;
                _littleButtons[i].PressBegan -= Icon_PressBegan;
                _littleButtons[i].PressEnded -= Icon_PressEnded;
                _littleButtons[i].Dispose();
            }

            _littleGreenBoxes.Visible = false;
            _littleGreenBoxes.Dispose();

            // State 1 sets this again when the next character is picked.
            _selectedBackground = 0;
            StateManager.GoToState(1);
        }

        /// <summary>
        /// Maps a letter to its mastery skill key. Some spellings stand for a different sound in
        /// certain datasets (30 for "o" and "ow", 25 or 28 for "y"), so they get a separate key.
        /// </summary>
        private string GetSkillName(string letter)
        {
            switch (letter)
            {
                case "o":
                    if ( DataSet==30 )
                        letter = "oh";
                    break;

                case "ow":
                    if (DataSet == 30)
                        letter = "ow_long_o";
                    break;

                case "y":
                    if ( DataSet==25 || DataSet==28 )
                        letter = "long_i";
                    break;
            }

            // For example, "o" in dataset 30 becomes "oh_sound", and "b" in any dataset becomes
            // "b_sound".
            return letter + "_sound";
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key. A skill that appears twice, or lands in both
        /// lists (missed and then mastered again), would throw here.
        /// </summary>
        private void ScoreActivity()
        {
            var skillScores = new Dictionary<string, bool>();

            for (int i = 0; i < _mastered.Count(); i++)
            {
                skillScores.Add(_mastered[i], true);
            }

            for (int i = 0; i < _unmastered.Count(); i++)
            {
                skillScores.Add(_unmastered[i], false);
            }

            // Each key maps to true for mastered or false for unmastered.
            SetMasteryScoresData(skillScores);
        }

        /// <summary>
        /// Starts three independent timer chains: eyebrows (not for the luchador), blinks and eye
        /// changes. Setting _playing lets their handlers continue the chains.
        /// </summary>
        private void StartAnimations()
        {
            _playing = true;

            if ( _selectedBackground!=LUCHADOR )
            {
                // The plain eyebrow frame shows until the first eyebrow timer fires.
                _eyebrows[_selectedBackground][0].Visible = true;

                // Each timer fires once, and its handler starts a fresh one-shot timer with a new
                // random delay. Eye and eyebrow delays fall in 900–2099 ms, blink delays in
                // 2800–5799 ms.
                _eyebrowTimer = InitializeActivityTimer(MIN_TIME_TRANSITION + _generator.Next(RAND_TRANSITION_TIME), PlayEyebrows, false);
                _timers.Add(_eyebrowTimer);
                _eyebrowTimer.Start();
            }

            _blinkTimer = InitializeActivityTimer(MIN_TIME_BLINK + _generator.Next(RAND_BLINK_TIME), PlayBlink, false);
            _timers.Add(_blinkTimer);
            _blinkTimer.Start();

            _eyeTimer = InitializeActivityTimer(MIN_TIME_TRANSITION + _generator.Next(RAND_TRANSITION_TIME), PlayEyes, false);
            _timers.Add(_eyeTimer);
            _eyeTimer.Start();
        }

        /// <summary>
        /// Hides all three eyebrow frames, then shows one picked by Next(3). The same frame can be
        /// chosen twice in a row.
        /// </summary>
        private void PlayEyebrows(Object sender, ActivityTimerEventArgs e)
        {
            // _stopAnimation set by play-again ends the chain of timers. Timers created in the
            // chain are kept in _timers so they can be disposed on exit.
            if (!_stopAnimation && _playing)
            {
                for ( int i=0; i<NUM_EYEBROWS; i++ )
                    _eyebrows[_selectedBackground][i].Visible = false;

                int newState = _generator.Next(3);
                _eyebrows[_selectedBackground][newState].Visible = true;
                
                int time = MIN_TIME_TRANSITION + _generator.Next(RAND_TRANSITION_TIME);
                _playEyebrowsTimer = InitializeActivityTimer(time, PlayEyebrows, false);
                _timers.Add(_playEyebrowsTimer);
                _playEyebrowsTimer.Start();
            }
        }

        /// <summary>
        /// Shows and starts the blink animation, then schedules the next blink.
        /// </summary>
        private void PlayBlink(Object sender, ActivityTimerEventArgs e)
        {
            if (!_stopAnimation && _playing)
            {            
                _eyeBlinkAnimation.Visible = true;
                _eyeBlinkAnimation.Play(true);
                // Adds the completed handler on every blink, so it builds up across blinks.
                // OnPlayAgainButton removes it.
                _eyeBlinkAnimation.Completed += EyeAnimation_CompletedHandler;

                int time = MIN_TIME_BLINK + _generator.Next(RAND_BLINK_TIME);
                _playBlinkTimer = InitializeActivityTimer(time, PlayBlink, false);
                _timers.Add(_playBlinkTimer);
                _playBlinkTimer.Start();
            }
        }

        /// <summary>
        /// Hides the animation when a blink ends. PlayEyes skips eye changes while IsPlaying is
        /// true.
        /// </summary>
        private void EyeAnimation_CompletedHandler(Object s, EventArgs e)
        {
            _eyeBlinkAnimation.Stop();
            _eyeBlinkAnimation.Visible = false;
        }

        private void PlayEyes(Object sender, ActivityTimerEventArgs e)
        {
            if (!_stopAnimation && _playing)
            {
                // Eye changes are skipped while a blink is playing. The toggle below switches
                // between showing a random eye frame and hiding all of them.
                if ( !_eyeBlinkAnimation.IsPlaying )
                {
                    _eyeBlinkAnimation.Visible = false;

                    if ( _selectedBackground!=ALIEN )
                    {
                        if (_eyesNormal)
                        {
                            // Shows one random frame out of five, and the next tick hides all of
                            // them. For example, ticks go: show frame 3, hide all, show frame 0.
                            int n = _generator.Next(NUM_EYES);
                            _eyes[_selectedBackground][n].Visible = true;
                        }
                        else
                            for ( int i=0; i<NUM_EYES; i++ )
                                _eyes[_selectedBackground][i].Visible = false;

                    }
                    else
                        _eyes[_selectedBackground][0].Visible = _eyesNormal;

                    // Flipped only when a change was made, so a tick skipped during a blink leaves
                    // the toggle as it was.
                    _eyesNormal = !_eyesNormal;
                }

                // The next tick is scheduled even when a blink skipped this one, so the chain
                // keeps going.
                int time = MIN_TIME_TRANSITION + _generator.Next(RAND_TRANSITION_TIME);
                _playEyesTimer = InitializeActivityTimer(time, PlayEyes, false);
                _timers.Add(_playEyesTimer);
                _playEyesTimer.Start();
            }
        }

        /// <summary>
        /// A drop counts if the speaker's location is inside the mouth area or the letter box.
        /// </summary>
        private bool InDropLocation(Point location)
        {
            return _dropLocationMouth.Contains(location) || _dropLocationLetter.Contains(location);
        }

        /// <summary>
        /// Slides the speaker back over 500 ms, or in 1 ms when slide is false. Callers do not wait
        /// on the returned WaitEvent.
        /// </summary>
        private WaitEvent ResetSpeaker(IButtonSprite speaker, bool slide=true)
        {
            // origLoc is stored in State2_InitializeMedia on the first play. A duration of 1
            // stands in for an immediate snap.
            return speaker.SlideTo((Point)speaker.Vars["origLoc"], slide ? 500 : 1);
        }

        /// <summary>
        /// Detaches and disposes everything that still holds handlers or timers before the base
        /// class handles exit.
        /// </summary>
        public override void OnLetsGoButton()
        {
            foreach ( IGraphic littleButton in _littleButtons )
            {
                // Reward buttons stay null until the reward screen has been built, so leaving the
                // game earlier skips them.
                if ( littleButton==null )
                    continue;

                littleButton.Pressed -= IconClicked_Pressed;
                littleButton.PressBegan -= Icon_PressBegan;
                littleButton.PressEnded -= Icon_PressEnded;
                littleButton.Dispose();
            }

            if ( _eyeBlinkAnimation!=null )
            {
                _eyeBlinkAnimation.Completed -= EyeAnimation_CompletedHandler;
                _eyeBlinkAnimation.Dispose();
            }

            if ( _playVideo!=null)
                _playVideo.Dispose();

            // Disposes every timer the animation chains ever created, including ones that have
            // already fired.
            foreach ( IActivityTimer timer in _timers )
                timer.Dispose();

            base.OnLetsGoButton();
        }

        /// <summary>
        /// Audio events drive the visuals. Each prompt name lights or blinks the matching elements,
        /// and some prompts pause the idle timeout.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // RLS_27 is the speaker intro. All three speaker highlights blink while it plays.
            if (e.AudioRecord.Name == "RLS_27_robin")
            {
                for ( int i=0; i<NUM_SPEAKERS; i++ )
                {
                    _bigHighlights[i].Visible = true;
                    _bigHighlights[i].StartBlinking();
                }
            }

            if ( e.AudioRecord.Name == "RLS_4_intro1a_robin" || e.AudioRecord.Name == "RLS_4_intro1b_robin" ||
                e.AudioRecord.Name == "RLS_27_robin" || e.AudioRecord.Name == "RLS_9_Robin" ||
                e.AudioRecord.Name == "RLS_11_correct_1_robin" || e.AudioRecord.Name == "RLS_11_correct_2_robin" ||
                e.AudioRecord.Name == "RLS_11_correct_3_robin" || e.AudioRecord.Name == "RLS_11_correct_4_robin" ||
                e.AudioRecord.Name == "RLS_14_robin" ||
                e.AudioRecord.Name == "RLS_18_cool_music_1_robin" || e.AudioRecord.Name == "RLS_18_cool_music_2_robin" || e.AudioRecord.Name == "RLS_18_cool_music_3_robin" )
            {
                // The idle timeout is stopped while these prompts play. AudioManager_AudioStopped
                // restarts it only after RLS_5, 28, 29 or 32.
                TimeOutManager.Stop();
            }            

            // The letter flashes for as long as the letter prompt plays.
            if ( e.AudioRecord.Name == "RLS_28_robin" || e.AudioRecord.Name == "RLS_29_robin" )
                _currentLetterText.StartFlashing();

            // Reads the correct speaker's slot, set by SetUpSpeakers, to blink that speaker's
            // highlight.
            if ( e.AudioRecord.Name == "RLS_32_robin" )
                _bigHighlights[(int)_correctSpeaker.Vars["Index"]].StartBlinking();

            // Reward-button highlights blink during RLS_19, except on buttons grayed for missed
            // questions.
            if ( e.AudioRecord.Name == "RLS_19_robin" )
            {
                for ( int i=0; i<NUM_LITTLE_BUTTONS; i++ )
                {
                    if ( !_littleButtons[i].IsGrayed )
                    {
                        _littleButtonHilites[i].Visible = true;
                        _littleButtonHilites[i].SetDefaultBlinkAction();
                        _littleButtonHilites[i].StartBlinking();
                    }
                }
            }

            // Points to the nav buttons while their prompts play. AudioManager_AudioStopped
            // removes the highlight.
            if ( e.AudioRecord.Name == "RLS_22_robin" )
                NavBar.Highlight(NavBarButton.LetsGo);

            if ( e.AudioRecord.Name == "RLS_23_robin" )
                NavBar.Highlight(NavBarButton.PlayAgain);
        }

        /// <summary>
        /// Undoes the visuals started in AudioManager_AudioStarted and restarts the idle timeout
        /// after the prompts that end with the player's turn.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if ( e.AudioRecord.Name == "RLS_28_robin" || e.AudioRecord.Name == "RLS_29_robin" )
                _currentLetterText.StopFlashing();

            // The 15 s timeout restarts only after these prompts end, and only if it is not
            // already running.
            if ( e.AudioRecord.Name == "RLS_5_robin" || e.AudioRecord.Name == "RLS_28_robin" ||
                e.AudioRecord.Name == "RLS_29_robin" || e.AudioRecord.Name=="RLS_32_robin" )
            {
                if ( !TimeOutManager.IsStarted() )
                {
                    TimeOutManager.Start(15000);
                    // The nav bar is shown whenever the timeout restarts here.
                    NavBar.LegacyShow(false);
                }
            }

            // Stops and hides all three speaker highlights when the speaker intro ends.
            if ( e.AudioRecord.Name == "RLS_27_robin" )
            {
                for ( int i=0; i<NUM_SPEAKERS; i++ )
                {
                    _bigHighlights[i].StopBlinking();
                    _bigHighlights[i].Visible = false;
                }
            }

            // Hides the correct speaker's hint highlight when RLS_32 ends.
            if ( e.AudioRecord.Name == "RLS_32_robin" )
            {
                _bigHighlights[(int)_correctSpeaker.Vars["Index"]].StopBlinking();
                _bigHighlights[(int)_correctSpeaker.Vars["Index"]].Visible = false;
            }

            // Ends the reward-button blinking started by RLS_19, skipping grayed buttons as that
            // code does.
            if ( e.AudioRecord.Name == "RLS_19_robin" )
            {
                for ( int i=0; i<NUM_LITTLE_BUTTONS; i++ )
                {
                    if ( !_littleButtons[i].IsGrayed )
                    {
                        _littleButtonHilites[i].StopBlinking();
                        _littleButtonHilites[i].Visible = false;
                    }
                }
            }

            if ( e.AudioRecord.Name == "RLS_22_robin" )
                NavBar.Unhighlight(NavBarButton.LetsGo);

            if ( e.AudioRecord.Name == "RLS_23_robin" )
                NavBar.Unhighlight(NavBarButton.PlayAgain);
        }

        /// <summary>
        /// Setting _stopAnimation makes each animation chain stop at its next tick. ResetGame then
        /// disposes the blink animation and returns to State 1.
        /// </summary>
        public override void OnPlayAgainButton()
        {
            _stopAnimation = true;
            _eyeBlinkAnimation.Completed -= EyeAnimation_CompletedHandler;

            NavBar.DisableButton(NavBarButton.LetsGo);
            NavBar.DisableButton(NavBarButton.PlayAgain);

            NavBar.LegacyHide(false);
            ResetGame();
        }

        /// <summary>
        /// Callback for _wait30Sec. It only sets the flag, and State 6's default branch acts on it.
        /// </summary>
        public void PlayAgainOrGo(Object sender, ActivityTimerEventArgs e)
        {
            _rewardTimerExpired = true;
        }

        /// <summary>
        /// Shows the pressed button's highlight, works out the video for that slot, and jumps to
        /// State 7 to play it.
        /// </summary>
        private void IconClicked_Pressed(Object sender, PressEventArgs e)
        {
            // Cuts off the reward prompt sequence so the video is not played over it.
            AudioManager.InterruptAudioSequence();

            IGraphic button = sender as IGraphic;

            if ( button!=null )
                _littleButtonHilites[(int)button.Vars["Index"]].Visible = true;

            _lastButtonClicked = (IGraphic)sender;
            // For example, a slot holding "gong" plays "VidM_SFX_gong", while a question slot
            // holding "q1_correct" plays "q1_correct".
            int n = (int)_lastButtonClicked.Vars["Index"];
            // Plain sound-effect names map to their VidM_SFX_ video. Question slots already hold a
            // full video name and are used as they are.
            _playVideoName = SfxNames.Contains(_littleButtonMouths[n]) ? "VidM_SFX_" + _littleButtonMouths[n] : _littleButtonMouths[n];

            StateManager.GoToState(7);
        }

        /// <summary>
        /// Ends the RLS_19 blinking on all ungrayed buttons, so only the pressed button's highlight
        /// shows.
        /// </summary>
        private void Icon_PressBegan(Object sender, PressEventArgs e)
        {
            for ( int i=0; i<NUM_LITTLE_BUTTONS; i++ )
            {
                if ( !_littleButtons[i].IsGrayed )
                {
                    _littleButtonHilites[i].StopBlinking();
                    _littleButtonHilites[i].Visible = false;
                }
            }

            IGraphic button = sender as IGraphic;

            if ( button!=null )
                _littleButtonHilites[(int)button.Vars["Index"]].Visible = true;
        }

        /// <summary>
        /// Hides the highlight on release. If the press completes, IconClicked_Pressed shows it
        /// again.
        /// </summary>
        private void Icon_PressEnded(Object sender, PressEventArgs e)
        {
            IGraphic button = sender as IGraphic;

            if ( button!=null )
                _littleButtonHilites[(int)button.Vars["Index"]].Visible = false;
        }

        /// <summary>
        /// Decides the outcome of a drag. A drop inside either target rect ends the question on a
        /// correct answer, and a wrong answer goes to the first-miss hint (State 4) or the stronger
        /// hint (State 5). A drop outside both rects slides the speaker back.
        /// </summary>
        private void SpeakerPressEnded(IButtonSprite speakerClicked, bool moved)
        {
            // Stored before the null check. States 4 and 5 read it to gray the missed speaker.
            _speakerClicked = speakerClicked;

            if ( speakerClicked==null )
                return;

            // Input stays off while the outcome is worked out and is enabled again at the end for
            // every path, including taps.
            DisableUserInput(false);

            // A press that never moved is a tap: its sound already played in PressBegan, and only
            // input is turned back on below. A moved speaker dropped outside both rects slides
            // back over 500 ms.
            if ( moved )
            {
                if ( InDropLocation(_speakerClicked.Location) )
                {
                    // Compares against the speaker that holds the target sound, which
                    // SetUpSpeakers sets again for each question.
                    if ( speakerClicked.Equals(_correctSpeaker) )
                    {
                        // Vars["Index"] is the speaker's screen slot and _mouthVideoNames is
                        // indexed by slot, so this gives the question's correct video name. State
                        // 3 loads it in interaction 1.
                        _playVideoName = _mouthVideoNames[(int)speakerClicked.Vars["Index"]];
                        _speakerClicked.Visible = false;
                        // Snaps back with a 1 ms move while hidden, so the speaker is already in
                        // its slot when it is shown again.
                        ResetSpeaker(_speakerClicked, false);

                        // Incremented before State 3 runs, so State 3 tests _currentLetter against
                        // the count to see whether questions remain.
                        _currentLetter++;
                        StateManager.GoToState(3, 0);
                    }
                    else
                    {
                        _speakerClicked.Visible = false;
                        ResetSpeaker(_speakerClicked, false);
                        _correctFirstTry = false;
                        _incorrect++;

                        // Only the first miss per question adds to _totalMissed, which later grays
                        // out that many reward buttons. Further misses go to State 5, which
                        // highlights the correct speaker.
                        if ( _incorrect==1 )
                        {
                            _totalMissed++;
                            StateManager.GoToState(4, 0);
                        }
                        else
                            StateManager.GoToState(5, 0);
                    }
                }
                else
                    ResetSpeaker(_speakerClicked);
            }

            // Runs after GoToState on the answer paths, so input is back on while the next state
            // runs its first interactions.
            EnableUserInput(15000, false);
        }

        /// <summary>
        /// Disposes the reward timer, which _timers does not hold, before the base class disposes.
        /// </summary>
        public override void Dispose()
        {
            if ( _wait30Sec!=null )
                _wait30Sec.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Sound-effect names. ShuffleArray indices pick entries from this list, and
        /// IconClicked_Pressed checks it to tell sound-effect slots from question-video slots.
        /// </summary>
        public static List<string> SfxNames = new List<string> { "belldesk", "boathorn", "boing", "bugle", "cat", "cuckoo", "dolphin",
            "doorbell", "droid", "elephant", "glass", "gong", "guitar", "harp", "lightning", "peawhistle", "policesiren", "rooster", "squeaktoy",
            "train", "watchalarm" };

        /// <summary>
        /// Character button art, in the same order as _characterTypes.
        /// </summary>
        public static List<string> BackgroundNames = new List<string> { "bg1_monster", "bg1_alien", "bg1_kitty", "bg1_robot", "bg1_elf", "bg1_luchador" };
    }
}
