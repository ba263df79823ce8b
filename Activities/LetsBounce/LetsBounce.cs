using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;

namespace Imagine.Activities.LetsBounce
{
    [ActivityVisibility(ReleaseLevel.Demo, ReleaseVisibility.Shown)]
    public class LetsBounce : Activity
    {
        

        #region CONSTANTS

        private const int BACKGROUND_Z = -200;
        private const int FADE_COVER_Z = 200;
        private const float FADE_TIME = 500f;

        private const string WORD_PREFIX = "word_";
        private const string STRETCH_PREFIX = "stretch_";

        #endregion

        #region STATE CONSTANTS

        protected const int SPLASH_STATE = 1;
        protected const int WORD_STATE = 2;
        protected const int SOUND_STATE = 3;
        protected const int CORRECT_STATE = 4;
        protected const int INCORRECT_STATE = 5;
        protected const int BLEND_STATE = 6;
        protected const int OUTRO_STATE = 7;

        #endregion
        
        #region DATA

        private readonly Dictionary<string, ActivityMasteryData> _scores = new Dictionary<string, ActivityMasteryData>();

        /// <summary>
        /// The number of Bouncer colours to pick from.
        /// </summary>
        private const int BOUNCER_COLOR_COUNT = 6;

        /// <summary>
        /// The data loaded from the JSON file.
        /// </summary>
        private readonly LetsBounceDataCollection _allData;

        /// <summary>
        /// All the word cards 😲
        /// </summary>
        private readonly List<Bouncer> _bouncers = new List<Bouncer>();

        /// <summary>
        /// The background image 🌅
        /// </summary>
        private IGraphic _backgroundGraphic;

        /// <summary>
        /// The full screen fade in/out graphic
        /// </summary>
        private IGraphic _fadeGraphic;

        /// <summary>
        /// The SFX that plays when the user clicks a Bouncer.
        /// </summary>
        private IAudio _clickSfx;

        /// <summary>
        /// That right SFX, it plays when the user is right
        /// </summary>
        private IAudio _correctSfx;

        /// <summary>
        /// That wrong SFX, it plays when the user is wrong
        /// </summary>
        private IAudio _incorrectSfx;

        /// <summary>
        /// The index of the current question within this activity.
        /// </summary>
        private short _questionNumber = 0;

        /// <summary>
        /// The index (in the dataset) of the word currently being played 💦.
        /// </summary>
        private int _wordIndex = -1;

        /// <summary>
        /// The splash video that displays on first load.
        /// </summary>
        private IVideo _splashVideo;

        /// <summary>
        /// The audio that plays to instruct the user about clicking (another) Bouncer.
        /// </summary>
        private IAudio _clickLongAudio;

        /// <summary>
        /// The audio that plays to reiterate (just) how to click a Bouncer.
        /// </summary>
        private IAudio _clickAudio;

        /// <summary>
        /// How many times the user has attempted to answer the current question.
        /// </summary>
        private int _attempts;

        /// <summary>
        /// The index (in the JSON) of the sound currently being played 📢.
        /// </summary>
        private int _soundIndex = -1;
        
        /// <summary>
        /// The most recently pressed Bouncer.
        /// </summary>
        private Bouncer _pressedBouncer;

        /// <summary>
        /// The animation that plays the enlarging of the white cards these Bouncers pop from
        /// </summary>
        private IAnimation _cardBackdropEnter;

        /// <summary>
        /// The animation that plays the backdrop leaving at the word end state
        /// </summary>
        private IAnimation _cardBackdropLeave;
        
        /// <summary>
        /// The slider that travels across the word Bouncers 👉
        /// </summary>
        private IGraphic _slider;

        /// <summary>
        /// The point that the slider sets off from
        /// </summary>
        private Point _sliderStart;

        /// <summary>
        /// The point that the slider travels to
        /// </summary>
        private Point _sliderEnd;

        /// <summary>
        /// If the audio has played "This is what we're are going to make"
        /// </summary>
        private bool _hasPlayedLongInstruction;

        /// <summary>
        /// The audio asking us to make words
        /// </summary>
        private IAudio _makeWordAudio;

        /// <summary>
        /// The audio contained in the sound files played as a sequence
        /// </summary>
        private AudioSequence _soundInstructionsAudio;

        /// <summary>
        /// The audio asking the user to blend slowly 🐢
        /// </summary>
        private IAudio _readSlowAudio;

        /// <summary>
        /// The audio asking the user to blend quickly 🚀
        /// </summary>
        private IAudio _readFastAudio;

        /// <summary>
        /// The slow example audio 🐌
        /// </summary>
        private IAudio _wordSlowAudio;

        /// <summary>
        /// The fast example audio 🐇
        /// </summary>
        private IAudio _wordFastAudio;

        /// <summary>
        /// If the intro audio has played
        /// </summary>
        private bool _hasExplainedMakingWord;

        /// <summary>
        /// The audio to tell the user to click Let's Go 👍
        /// </summary>
        private IAudio _clickLetsGoAudio;

        #endregion

        #region CONSTRUCTOR

        public LetsBounce(ActivityDependencies dependencies) : base(dependencies)
        {
            _allData = new LetsBounceDataProvider(dependencies.DynamicDataProvider, LoggingManager).GetDatasetData(DataSet);
        }

        #endregion

        #region STATES

        #region SPLASH STATE

        [State(SPLASH_STATE)]
        public void SplashState()
        {
            /**
             * INTRO STATE
             * 
             * Here we play an intro splash video explaining what the user needs to do.
             */

            switch (StateManager.Interaction)
            {
                case 0:
                    _splashVideo = InitializeVideo("splash", waitForDownload: true);
                    _backgroundGraphic = InitializeGraphic("background");
                    // The background image is reused as a full-screen cover. It starts transparent
                    // and sits above everything at FADE_COVER_Z.
                    _fadeGraphic = InitializeGraphic("background");
                    
                    // Preparing all the sfx because it's convenient 😳
                    _clickSfx = InitializeAudio("clickSFX", type: AudioType.Sfx);
                    _correctSfx = InitializeAudio("correctSFX", type: AudioType.Sfx);
                    _incorrectSfx = InitializeAudio("incorrectSFX", type: AudioType.Sfx);
                    break;
                case 1:
                    ((IVisibleComponent) _splashVideo).Location = new Point(0,0);

                    // The background and cover are set up while the splash video plays.
                    StateManager.WaitFor(_splashVideo.Play());

                    ((IVisibleComponent) _backgroundGraphic).Location = new Point(0, 0);
                    ((IVisibleComponent) _backgroundGraphic).ZIndex = BACKGROUND_Z;
                    ((IVisibleComponent) _fadeGraphic).Location = new Point(0, 0);
                    ((IVisibleComponent) _fadeGraphic).ZIndex = FADE_COVER_Z;
                    ((ISprite) _fadeGraphic).Opacity = 0.0;
                    break;
                case 2:
                    FadeOutElements();
                    break;
                case 3:
                    // The splash is only played once, so its video is released before the first
                    // word.
                    _splashVideo.SafeDispose();
                    GoToState(WORD_STATE);
                    break;
                default:
                    // Any interaction past the last case repeats, which holds the state until
                    // GoToState is called.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region WORD STATE

        // promsie me i wont actually make these variables public
        protected List<Bouncer> test_bouncers { get { return _bouncers; } }

        [State(WORD_STATE)]
        public void WordState()
        {
            /**
             * WORD STATE
             * 
             * Here for each next word we build and display the Bouncers with their audio and text 🔊
             */

            switch (StateManager.Interaction)
            {
                case 0:
                    // _wordIndex starts at -1, so the first pass lands on word 0.
                    _wordIndex += 1;
                    // Set to -1 so that SOUND_STATE moves it to 0 for the first sound.
                    _soundIndex = -1;

                    // Clear the Bouncers list
                    _bouncers.ForEach(x => x.SafeDispose());
                    // Cards from the previous word are disposed before the new set is built.
                    _bouncers.Clear();

                    int[] colorsArray = Enumerable.Range(1, BOUNCER_COLOR_COUNT).ToArray();
                    colorsArray.Shuffle(RandomFactory);

                    // Iterate over the sounds and build the Bouncers! 🤖
                    foreach (var x in _allData.Words[_wordIndex].Sounds)
                    {
                        // The colour is picked by the list's current count, so each card gets the
                        // next shuffled colour. A word must have no more than BOUNCER_COLOR_COUNT
                        // sounds, or this index runs past the array.
                        _bouncers.Add(new Bouncer(MediaSet, Factory, RandomFactory, x.Sound, x.SkillName, colorsArray[_bouncers.Count], OnBouncerPressed));
                    }

                    // We may have many images, so download them asap
                    StateManager.WaitFor(_bouncers.SelectMany(x => x.Download()).ToArray());

                    _clickAudio = _clickAudio ?? InitializeAudio("click");
                    // This is made once, on the first word. Whether the singular or plural prompt
                    // is used depends only on that word's first card.
                    _clickLongAudio = _clickLongAudio ?? InitializeAudio("clickLong" + (_bouncers.First().IsSingleLetter ? "Singular" : "Plural"));

                    break;
                case 1:
                    // We layout first so that we have access to card locations and shadows for the next Interaction
                    _bouncers.ForEach(x => x.Layout());

                    // Spreads the cards evenly across an 800-wide span, leaving a gap at both
                    // ends. With 3 sounds the step is 800 / 4 = 200, so the cards sit at x = 200,
                    // 400 and 600, all at y = 500.
                    int offsetVariable = 800 / (_bouncers.Count + 1);
                    int alignmentVariable = offsetVariable;
                    foreach (var bouncer in _bouncers)
                    {
                        bouncer.Location = new Point(alignmentVariable, 500);
                        alignmentVariable += offsetVariable;
                    }
                    
                    FadeInElements();
                    break;
                case 2:
                    GoToState(SOUND_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region SOUND STATE

        // promsie me i wont actually make these variables public
        protected int test_soundIndex { get { return _soundIndex; } }

        [State(SOUND_STATE)]
        public void SoundState()
        {
            /**
             * SOUND STATE
             * 
             * Here for each sound contained the active word (in _wordIndex) we send the user to
             * pick a Bouncer that relates to the current sound.
             * 
             * If it's the first time, giving a longer prompt to clarify they're not just clicking blind.
             * From then on we prompt them with the short "click on any sound" prompt.
             */

            switch (StateManager.Interaction)
            {
                case 0:
                    // Moves on to the next sound. The card at this index is the one the user must
                    // press.
                    _soundIndex += 1;
                    _attempts = 0;
                    // Counts questions across all words; it is not reset for each word.
                    _questionNumber += 1;

                    _soundInstructionsAudio = new AudioSequence(_clickAudio, _bouncers[_soundIndex].Sound);

                    _bouncers.ForEach(x => x.Enable());
                    _bouncers.ForEach(x => x.Unmark());
                    _bouncers.ForEach(x => x.ResetAnimations());

                    _pressedBouncer = null;

                    break;
                case 1:
                    // Because of the short point we're gonna use the long one to start off with - this
                    //  tells the user that what they're working on here is a sound problem.
                    if (!_hasPlayedLongInstruction)
                    {
                        WaitForAudio(_clickLongAudio, _bouncers[_soundIndex].Sound);
                        // Registers the short prompt as the last instruction, so a repeat plays
                        // the short version rather than the long one.
                        AudioManager.SetLastInstruction(_soundInstructionsAudio);

                        _hasPlayedLongInstruction = true;
                    }
                    else
                    {
                        WaitForInstruction(_soundInstructionsAudio);
                    }
                    break;
                case 2:
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion
        
        #region CORRECT STATE

        [State(CORRECT_STATE)]
        public void CorrectState()
        {
            /**
             * CORRECT STATE
             * 
             * Here we have the pressed Bouncer respond to his awesome user input!
             */

            switch (StateManager.Interaction)
            {
                case 0:
                    if (_pressedBouncer == null)
                    {
                        throw new Exception("Able to reach correct state with the most recently pressed Bouncer still null!");
                    }

                    AudioManager.PlaySfx(_correctSfx, 0.5f);

                    _bouncers.ForEach(x => x.Unmark());
                    _pressedBouncer.MarkAsCorrect();
                    StateManager.WaitFor(_pressedBouncer.PlayFirstRewardAnimation());

                    // Cleared here so that the next press passes the guard in OnBouncerPressed.
                    _pressedBouncer = null;
                    break;
                case 1:
                    // After two or more attempts, the correct sound is played again, followed by a
                    // 1.5 second pause, before moving on.
                    if (_attempts >= 2)
                    {
                        WaitForAudio(_bouncers[_soundIndex].Sound);
                        StateManager.WaitFor(Delay(1500));
                    }
                    break;
                case 2:
                    // Moves to the next sound if this word still has one; otherwise goes on to
                    // blending.
                    var moreSounds = _soundIndex + 1 < _allData.Words[_wordIndex].Sounds.Count;
                    GoToState(moreSounds ? SOUND_STATE : BLEND_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        
        #endregion

        #region INCORRECT STATE

        [State(INCORRECT_STATE)]
        public void IncorrectState()
        {
            /**
             * INCORRECT STATE
             * 
             * Here we have the pressed Bouncer respond to its' terrible user input! 👎
             */

            switch (StateManager.Interaction)
            {
                case 0:
                    if (_pressedBouncer == null)
                    {
                        throw new Exception("Able to reach incorrect state with the most recently pressed Bouncer still null!");
                    }

                    AudioManager.PlaySfx(_incorrectSfx, 0.5f);

                    // The wrong card is disabled so it cannot be pressed again for this sound.
                    _pressedBouncer.Disable();
                    _pressedBouncer.MarkAsIncorrect();
                    
                    StateManager.WaitFor(_pressedBouncer.PlayIncorrectAnimation());

                    // Cleared for the same reason as in CorrectState.
                    _pressedBouncer = null;
                    break;
                case 1:
                    WaitForInstruction(_soundInstructionsAudio);

                    // From the second miss onward, every card except the correct one is disabled
                    // and the correct one flashes as a hint.
                    if (_attempts >= 2)
                    {
                        _bouncers.ForEach(x => x.Disable());
                        _bouncers[_soundIndex].Enable();
                        _bouncers[_soundIndex].HintAsCorrect();
                    }
                    break;
                case 2:
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region BLEND STATE

        [State(BLEND_STATE)]
        public void BlendState()
        {
            /**
             * BLEND STATE
             * 
             * Throw the user a nice freebie here. We play an example of, and then prompt the user
             *  to place the articulated sounds together 🎉
             */

            switch (StateManager.Interaction)
            {
                case 0:
                    // Releases the previous word's stretched and fast audio before new ones are
                    // made for this word.
                    _wordSlowAudio.SafeDispose();
                    _wordFastAudio.SafeDispose();
                    // The first bounce and the incorrect animations are no longer needed once all
                    // sounds are answered. Only the second bounce animation is kept, for the end
                    // of the word.
                    _bouncers.ForEach(x => x.CleanFinishedMedia());
                    break;
                case 1:
                    _makeWordAudio = _makeWordAudio ?? InitializeAudio("makeAWord");
                    _readSlowAudio = _readSlowAudio ?? InitializeAudio("readSlow");
                    _readFastAudio = _readFastAudio ?? InitializeAudio("readFast");

                    _wordSlowAudio = InitializeAudio(STRETCH_PREFIX + _allData.Words[_wordIndex].Word, type: AudioType.Syllable);
                    _wordFastAudio = InitializeAudio(WORD_PREFIX + _allData.Words[_wordIndex].Word, type: AudioType.Syllable);

                    _cardBackdropEnter = _cardBackdropEnter ?? InitializeAnimation("cardBackdropEnter");
                    _cardBackdropLeave = _cardBackdropLeave ?? InitializeAnimation("cardBackdropLeave");
                    _slider = _slider ?? InitializeGraphic("slider");

                    break;
                case 2:
                    _cardBackdropEnter.Resize(1000, 750);
                    _cardBackdropEnter.ZIndex = -1;
                    _cardBackdropEnter.Location = new Point(-100, 0);
                    _cardBackdropEnter.Visible = true;
                    _cardBackdropEnter.Rewind();

                    _cardBackdropLeave.Resize(1000, 750);
                    _cardBackdropLeave.ZIndex = -1;
                    _cardBackdropLeave.Location = new Point(-100, 0);
                    _cardBackdropLeave.Visible = false;
                    _cardBackdropLeave.Rewind();

                    _slider.Visible = false;
                    _slider.Resize(_bouncers.First().CardWidth, 1000);

                    _bouncers.ForEach(x => x.Unmark());
                    _bouncers.ForEach(x => x.ResetAnimations());
                    break;
                case 3:
                    StateManager.WaitFor(_cardBackdropEnter.Play());
                    break;
                case 4:
                    // Centres the row of cards inside the backdrop. With the backdrop at x = -100
                    // and width 1000, and 4 cards of width 100, the row starts at -100 + (1000 -
                    // 400) / 2 = 200.
                    var startXPosition = _cardBackdropEnter.X + (_cardBackdropEnter.Width - (_bouncers.Count * _bouncers.First().CardWidth)) / 2;

                    foreach (var bouncer in _bouncers)
                    {
                        StateManager.WaitFor(bouncer.MoveCardTo(new Point(startXPosition, 130), 2000, EaseType.Sinusoidal));
                        
                        // The cards are laid edge to edge, using the first card's width for all of
                        // them. This assumes every card has the same size.
                        startXPosition += _bouncers.First().CardWidth;
                    }

                    if (!_hasExplainedMakingWord)
                    {
                        WaitForAudio(_makeWordAudio);

                        _hasExplainedMakingWord = true;
                    }
                    break;
                case 5:
                    WaitForAudio(_readSlowAudio);

                    // Puts the slider 10 pixels below the bottom of the cards. It then runs from
                    // the first card's left edge to the last card's left edge.
                    var slideDownOffset = new Point(0, _bouncers.First().CardHeight + 10);
                    _sliderStart = _bouncers.First().CardScreenLocation + slideDownOffset;
                    _sliderEnd = _bouncers.Last().CardScreenLocation + slideDownOffset;

                    _slider.Location = _sliderStart;
                    break;
                case 6:
                    // Afraid of awkward silence?
                    AudioManager.Play(_wordSlowAudio);
                    break;
                case 7:
                    // TotalTime is multiplied by 1000 to give milliseconds for MoveTo, so the
                    // slider sweep lasts as long as the stretched word audio.
                    var sliderTime = _wordSlowAudio.TotalTime * 1000;

                    _slider.Visible = true;
                    StateManager.WaitFor(_slider.MoveTo(_sliderEnd, sliderTime));
                    // The wait lasts the sweep time plus FADE_TIME, so the slider rests at the end
                    // for half a second before the next step.
                    StateManager.WaitFor(Delay((int)(sliderTime + FADE_TIME)));
                    break;
                case 8:
                    // We happily reuse the slider at this point, so hide it
                    //  and flick it back to its' original position.

                    _slider.Visible = false;
                    // Resets the slider to its start so the fast sweep begins from the first card
                    // again.
                    _slider.Location = _sliderStart;

                    WaitForAudio(_readFastAudio);
                    break;
                case 9:
                    AudioManager.Play(_wordFastAudio);
                    break;
                case 10:
                    var sliderTimeFast = _wordFastAudio.TotalTime * 1000;

                    _slider.Visible = true;
                    StateManager.WaitFor(_slider.MoveTo(_sliderEnd, sliderTimeFast));
                    StateManager.WaitFor(Delay((int)(sliderTimeFast + FADE_TIME)));
                    break;
                case 11:
                    _slider.Visible = false;

                    // On the last word the leave animation and second bounce are skipped. The
                    // outro then starts with the cards still shown.
                    if (_wordIndex + 1 < _allData.Words.Count)
                    {
                        _cardBackdropEnter.Visible = false;
                        _cardBackdropLeave.Visible = true;

                        StateManager.WaitFor(_cardBackdropLeave.Play());
                        foreach (var bouncer in _bouncers)
                        {
                            bouncer.HideCard();            
                            StateManager.WaitFor(bouncer.PlaySecondRewardAnimation());  
                        }
                    }
                    break;
                case 12:
                    if (_wordIndex + 1 < _allData.Words.Count)
                    {
                        FadeOutElements();

                        // These are disposed and set to null so that the ?? in interaction 1
                        // builds fresh ones for the next word.
                        _cardBackdropEnter.Dispose();
                        _cardBackdropEnter = null;
                        _cardBackdropLeave.Dispose();
                        _cardBackdropLeave = null;
                    }

                    break;
                case 13:
                    // The same "more words" test is used in interactions 11 and 12, so the three
                    // must stay in step.
                    GoToState(_wordIndex + 1 < _allData.Words.Count ? WORD_STATE : OUTRO_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region OUTRO STATE

        [State(OUTRO_STATE)]
        public void OutroState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _clickLetsGoAudio = InitializeAudio("clickLetsGo");

                    // Hands over the per-skill mastery scores collected from every press during
                    // the activity.
                    SetMasteryScoresData(_scores);

                    _bouncers.ForEach(x => x.Disable());

                    break;
                case 1:
                    EnableUserInput();
                    AudioManager.PlayInstruction(_clickLetsGoAudio);
                    NavBar.EnableButton(NavBarButton.LetsGo);
                    NavBar.LegacyShow(false, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #endregion

        #region PRIVATE METHODS

        private void GoToState(int state)
        {
            // Input is turned off on every state change. Each state turns it back on only when it
            // is ready for a press.
            DisableUserInput();
            StateManager.GoToState(state);
        }

        /// <summary>
        /// Fading out the elements means fading in the cover above them, so the names are reversed
        /// from what the cover does.
        /// </summary>
        private void FadeOutElements(int delayMs = 0, bool wait = true)
        {
            var fadeFinishedEvent = _fadeGraphic.FadeIn(FADE_TIME, delayMs);
            if (wait) { StateManager.WaitFor(fadeFinishedEvent); }
        }

        /// <summary>
        /// Fading in the elements means fading the cover out.
        /// </summary>
        private void FadeInElements(int delayMs = 0, bool wait = true)
        {
            var fadeFinishedEvent = _fadeGraphic.FadeOut(FADE_TIME, delayMs);
            if (wait) { StateManager.WaitFor(fadeFinishedEvent); }
        }

        /// <summary>
        /// Called when any Bouncer is pressed - it sorts out the correctness 🐊
        /// </summary>
        /// <param name="sender">The source Bouncer</param>
        /// <param name="pressEventArgs">The event arguments for the fired Pressed event</param>
        private void OnBouncerPressed(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.PlaySfx(_clickSfx, 0.5f);

            // Each state clears _pressedBouncer in its first interaction. A press that arrives
            // before that has happened means input was enabled while a previous press was still
            // being handled.
            if (_pressedBouncer != null)
            {
                throw new Exception("Previously selected Bouncer should always be null before selecting a new one");
            }

            _pressedBouncer = sender as Bouncer;
            if (_pressedBouncer != null)
            {
                _attempts += 1;

                // The answer is correct only when the pressed card's position matches _soundIndex.
                // This relies on _bouncers being built in the same order as the word's Sounds.
                var selectedCorrect = _bouncers.IndexOf(_pressedBouncer) == _soundIndex;
                var testedSkill = _bouncers[_soundIndex].SkillName;
                if (!_scores.ContainsKey(testedSkill))
                {
                    // A skill starts as mastered on its first press. The AND below clears it on
                    // any wrong press, and it stays cleared for the rest of the activity, even
                    // across later words.
                    _scores.Add(testedSkill, new ActivityMasteryData { Mastered = true });
                }
                // The result is recorded against the skill of the sound being asked for.
                _scores[testedSkill].Mastered &= selectedCorrect;

                // Records the attempt count for this question, the running question number, and
                // the pressed card's 1-based position (the first card is 1).
                _scores[testedSkill].Responses.Add(new ActivityQuestionInfo((short)_attempts, _questionNumber, (short)( _bouncers.IndexOf(_pressedBouncer) + 1 )));
                GoToState(selectedCorrect ? CORRECT_STATE : INCORRECT_STATE);
            }
            else
            {
                throw new Exception(string.Format("OnBouncerPressed accessed from non-Bouncer source: {0}", sender));
            }
        }

        #endregion

        #region OVERRIDES

        public override void OnLetsGoButton()
        {
            // The cards are disposed before the base handler runs.
            _bouncers.ForEach(x => x.SafeDispose());
            base.OnLetsGoButton();
        }

        #endregion

        #region CLASSES

        /// <summary>
        /// It's a Bouncer. It bounces 🏀
        /// </summary>
        protected class Bouncer : IDisposable
        {
            #region FRIENDS

            private static readonly Color CORRECT_COLOR = new Color(255, 140, 0);
            private static readonly Color INCORRECT_COLOR = new Color(150, 150, 150);

            #endregion

            #region CONSTANTS

            private const string AUDIO_PREFIX = "sound_";
            private const string SKILL_SUFFIX = "_sound";

            private const int BOUNCE_VARIANTS = 3;
            #endregion

            #region DATA

            /// <summary>
            /// The whole shebang (which is pretty small in all honesty)
            /// </summary>
            private readonly List<IAnimation> _allAnimations = new List<IAnimation>();
            
            /// <summary>
            /// Grid thingo 👏
            /// </summary>
            private readonly IRectangleSprite _containerSprite;

            /// <summary>
            /// The displayed text 🏳
            /// </summary>
            private readonly IText _cardText;

            /// <summary>
            /// My shiny background ✨
            /// </summary>
            private readonly IGraphic _card;

            /// <summary>
            /// Ready for my close up?
            /// </summary>
            private readonly IGraphic _shadow;

            /// <summary>
            /// The OnBouncerPressed() EventHandler passed in
            /// </summary>
            private readonly EventHandler<PressEventArgs> _onBouncerPressed;

            /// <summary>
            /// The animations for when the user click correct, incorrect, etc. 🎅
            /// </summary>
            private readonly IAnimation _incorrectAnimation,
                                        _firstRewardAnimation,
                                        _secondRewardAnimation;

            #endregion

            #region CONSTRUCTORS

            public Bouncer(IMediaSet mediaSet, IFactory factory, IRandomFactory random, string soundText, string soundSkill, int bouncerNumber, EventHandler<PressEventArgs> onBouncerPressed)
            {
                _containerSprite = factory.RectangleFactory.Create(new Rect(0, 0, 0, 0));

                _card = factory.GraphicFactory.Create(mediaSet, "card");
                _onBouncerPressed = onBouncerPressed;

                _cardText = factory.TextFactory.Create(soundText);

                _shadow = factory.GraphicFactory.Create(mediaSet, "shadow");
                _shadow.ZIndex = -2;

                // The two reward animations each pick a random bounce variant on their own, so
                // they may turn out the same.
                _firstRewardAnimation = factory.AnimationFactory.Create(mediaSet, "bounce_" + bouncerNumber + "_" + (random.Next(BOUNCE_VARIANTS) + 1));
                _secondRewardAnimation = factory.AnimationFactory.Create(mediaSet, "bounce_" + bouncerNumber + "_" + (random.Next(BOUNCE_VARIANTS) + 1));
                _incorrectAnimation = factory.AnimationFactory.Create(mediaSet, "sad_" + bouncerNumber);

                _allAnimations.Add(_firstRewardAnimation);
                _allAnimations.Add(_secondRewardAnimation);
                _allAnimations.Add(_incorrectAnimation);
                
                // The audio name comes from the skill name: the "_sound" suffix is removed and
                // "sound_" is put in front, so "a_sound" becomes "sound_a".
                Sound = factory.AudioFactory.Create(mediaSet, AUDIO_PREFIX + soundSkill.Replace(SKILL_SUFFIX, ""), AudioType.Syllable);
                
                SkillName = soundSkill;
            }

            #endregion

            #region PROPERTIES

            public IAudio Sound { get; private set; }
            public string SkillName { get; private set; }

            public Point Location
            {
                get { return _containerSprite.Location; }
                set { _containerSprite.Location = value; }
            }

            public Point CardScreenLocation
            {
                get { return ( (ISprite)_card ).ScreenLocation; }
            }

            public IGraphic Card
            {
                get { return _card; }
            }

            public IText CardText
            {
                get { return _cardText; }
            }

            public bool IsSingleLetter
            {
                // Text with one character or none counts as a single letter.
                get { return ( _cardText.GetText().Length <= 1 ); }
            }

            public double CardWidth
            {
                get { return _card.Width; }
            }

            public double CardHeight { get { return _card.Height; } }
            #endregion

            #region PUBLIC METHODS

            public void MarkAsCorrect()
            {
                ( (ISprite)_cardText ).SetColor(CORRECT_COLOR);
            }

            public void MarkAsIncorrect()
            {
                ( (ISprite)_cardText ).SetColor(INCORRECT_COLOR);
            }

            public void HintAsCorrect()
            {
                _cardText.SetHighlightColor(CORRECT_COLOR);
                _cardText.StartFlashing();
            }

            public void Unmark()
            {
                _cardText.StopFlashing();
                ( (ISprite)_cardText ).SetColor(Colors.Black);
            }

            public AnimationWaitEvent PlayFirstRewardAnimation()
            {
                HideAllAnimations(false);

                _firstRewardAnimation.Visible = true;
                return (_firstRewardAnimation.Play());
            }

            public AnimationWaitEvent PlaySecondRewardAnimation()
            {
                HideAllAnimations(false);

                _secondRewardAnimation.Visible = true;
                return (_secondRewardAnimation.Play());
            }

            public AnimationWaitEvent PlayIncorrectAnimation()
            {
                HideAllAnimations(false);
                
                _incorrectAnimation.Visible = true;
                return (_incorrectAnimation.Play());
            }

            public void ResetAnimations()
            {
                HideAllAnimations(true);
            }

            private void HideAllAnimations(bool stillShowOneAnim)
            {
                _allAnimations.ForEach(x => x.Visible = false);
                _allAnimations.ForEach(x => x.Rewind());
                if (stillShowOneAnim)
                {
                    // This shows whatever is first in the list. That is the first reward animation
                    // until CleanFinishedMedia removes it; after that it is the second reward
                    // animation.
                    _allAnimations.First().Visible = true;
                }
            }

            public void HideCard()
            {
                _card.Visible = false;
            }

            public WaitEvent MoveCardTo(Point point, float milliseconds, EaseType easeType = EaseType.Linear, int delayMs = 0)
            {
                // The target is given in screen terms, but the card is a child of the container,
                // so the container's location is subtracted. A target of (200,130) with the
                // container at (400,500) moves the card to (-200,-370).
                return _card.MoveTo(point - _containerSprite.Location, milliseconds, easeType, delayMs);
            }

            public void Enable()
            {
                _card.Enable();
            }

            public void Disable()
            {
                _card.Disable();
            }

            #endregion

            #region EVENT HANDLERS

            /// <summary>
            /// When our card is pressed on, activate the Event (and returns the EventArgs)
            /// </summary>
            /// <param name="sender">the source object who fired this event</param>
            /// <param name="pressEventArgs">the raw PressEventArgs from the card's Pressed event</param>
            private void OnCardPressed(object sender, PressEventArgs pressEventArgs)
            {
                _onBouncerPressed.RaiseEvent(this, pressEventArgs);
            }

            #endregion

            public void CleanFinishedMedia()
            {
                // After this, Sound can no longer be played, so this must only run once every
                // sound of the word has been answered.
                Sound.Dispose();

                _allAnimations.Remove(_firstRewardAnimation);
                _firstRewardAnimation.Dispose();

                _allAnimations.Remove(_incorrectAnimation);
                _incorrectAnimation.Dispose();
                
                HideAllAnimations(true);
            }

            #region LAYOUT

            public WaitEvent[] Download()
            {
                var events = new List<WaitEvent> { _card.Download(), _shadow.Download(), Sound.Download()};
                events.AddRange(_allAnimations.Select(x => x.Download()).Cast<WaitEvent>());
                return events.ToArray();
            }

            public void Layout()
            {
                _card.ChangeParentTo(_containerSprite, false);
                _card.Resize(100, 100);
                
                // Centres the card on the container's origin: a 100x100 card sits at (-50,-50), so
                // Location refers to the card's centre.
                _card.Location = new Point(-_card.Width / 2, -_card.Height / 2);
                _card.Enable();
                // The press handler is attached once per card here, and Dispose detaches it.
                _card.Pressed += OnCardPressed;

                _cardText.ChangeParentTo(_card, false);
                _cardText.Location = new Point(0, 0);

                _cardText.Width = _card.Width;
                _cardText.Height = _card.Height;
                _cardText.Center();

                _cardText.ZIndex = 1;
                _cardText.FontSize = 50;
                _cardText.Enable();
                // Presses on the text pass through to the card underneath, which raises the event.
                _cardText.PassthroughEvents = true;
                
                _shadow.ChangeParentTo(_containerSprite, false);
                _shadow.Resize(200, 50);

                _shadow.Location = new Point(-_shadow.Width / 2, -60);
                _shadow.ZIndex = -2;

                // The animations are made children of the container so they move with it. They sit
                // behind the card text at ZIndex -1.
                _allAnimations.ForEach(x => x.ChangeParentTo(_containerSprite, false));
                _allAnimations.ForEach(x => x.Resize(.5, true));

                _allAnimations.ForEach(x => x.Location = new Point(-200, -315));
                _allAnimations.ForEach(x => x.ZIndex = -1);

                HideAllAnimations(true);
            }
            #endregion
            public void Dispose()
            {
                Sound.SafeDispose();
                _card.Pressed -= OnCardPressed;
                // Card, shadow, text and animations are all children of the container, which is
                // disposed last.
                _containerSprite.SafeDispose();
            }


        }
        #endregion
    }
}
