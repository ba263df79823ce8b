/*
 * Runs a letter-recognition tile game as a chain of numbered states. Each state is a switch over
 * StateManager.Interaction: a case either hands StateManager a task to wait on, or redirects the
 * flow with GoToInteraction or GoToState. State 1 loads the dataset, builds the board and clock,
 * and plays the intro. State 2 picks a target and flips tiles to show it. States 3 and 4 score an
 * answer, adjust the display time and either loop to state 2 or end. States 5, 6 and 7 are the
 * all-correct ending, the review of unmastered letters and the final save. The board, clock,
 * shuffler and timing fields are created in state 1 and shared by every later state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.AlphabetBlackout
{
    [ActivityVisibility(ReleaseLevel.Production, ReleaseVisibility.Live)]
    [ProductFeature(Product.BZB)]
    public partial class AlphabetBlackout : Activity
    {
        /// <summary>
        /// State number of ActivityComplete, used both in its State attribute and as the GoToState
        /// target from states 5 and 6.
        /// </summary>
        protected const int ActivityCompleteState = 7;
        /// <summary>
        /// Added to _showTargetTime after a miss in state 4, capped at MaxShowTargetTime; for
        /// example 4400 becomes Math.Min(4500, 4700) = 4500.
        /// </summary>
        protected const int TimeIncrease = 300;
        /// <summary>
        /// Subtracted from _showTargetTime after a correct answer in state 3, floored at
        /// MinShowTargetTime; from the starting 3000, ten correct answers reach 2000 and further
        /// ones stay there.
        /// </summary>
        private const int TimeDecrease = 100;
        /// <summary>
        /// Key under which state 7 saves the clock's time string and state 1 reads it back to offer
        /// the "beat your time" intro.
        /// </summary>
        private const string LastGameTimeKey = "LastGameTime";
        /// <summary>
        /// 36 tiles fill the 6 by 6 grid given by NumRows and NumColumns.
        /// </summary>
        private const int NumTiles = 36;
        private const int NumRows = 6;
        private const int NumColumns = 6;
        protected IGraphicalClock _clock;
        private IAudio _introTitle;
        private IAudio _instructBeatTime;
        private IAudio _instructLastTime;
        private IAudio _instructLetterCase;

        private IAudio _instructNiceTry;
        private IAudio _instructNiceWork;
        /// <summary>
        /// Set true in state 1 and cleared after the click instruction first plays, so only the
        /// first round routes through ClickInstruct.
        /// </summary>
        private bool _firstTimeThroughDataset;
        /// <summary>
        /// Saved time string read in state 1; an empty string means no earlier time and selects the
        /// how-fast intro.
        /// </summary>
        private string _clockTime;

        protected IGraphic _titleScreen;
        /// <summary>
        /// Time passed to the board's timer each round; states 3 and 4 shrink or grow it within
        /// MinShowTargetTime and MaxShowTargetTime.
        /// </summary>
        protected int _showTargetTime = 3000;
        protected int MinShowTargetTime = 2000;
        protected int MaxShowTargetTime = 4500;
        protected int MaxNumLettersOnScreen = 6;
        protected List<string> _targets;
        protected AudioSequence _lastInstruction;
        protected SkillShuffler _skillShuffler;
        protected Dictionary<string, List<string>> _targetAndDistractors;
        protected IAudio _instructLetter;
        protected IAudio _instructClick;
        protected IAudio _instructBlackout;
        protected IAudio _instructLetsGo;
        protected IAudio _instructClickLetter;
        protected IAudio _instructHowFast;
        protected IAudio _correctSfx;
        protected IAudio _incorrectSfx;
        protected AlphabetBlackoutData _datasetData;
        protected TileGameBoard _gameBoard;
        /// <summary>
        /// When true, state 1 skips the saved-time lookup and always plays the how-fast intro.
        /// </summary>
        protected bool IsSpanishActivity;
        protected IVideo _introVideo;
        protected string _nextTarget;
        /// <summary>
        /// False from round setup until the timer starts; once true, each repeat of state 2's
        /// default case calls SetTargets.
        /// </summary>
        private bool _completeFlip;
        protected IVideo _endBlackout;

        /// <summary>
        /// Review audio per unmastered target, built once in state 6 before the review loop starts.
        /// </summary>
        private Dictionary<string, AudioSequence> _reviewAudio;
        /// <summary>
        /// Queue of targets still to review; state 6 removes one per pass and finishes when it is
        /// empty.
        /// </summary>
        private List<string> _reviewSkills;
        private string _reviewSkill;
        

        public AlphabetBlackout(ActivityDependencies dependencies) : base(dependencies)
        {
        }

        protected override void Init()
        {
            // Dataset data loaded here is read in state 1 for the target map and the board's color
            // pattern.
            _datasetData = new AlphabetBlackoutDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }

        #region Properties

        /// <summary>
        /// Read-only access to the target list and board, exposing the same objects the states use.
        /// </summary>
        protected List<string> test_targets
        {
            get { return this._targets; }
        }

        protected TileGameBoard test_gameBoard
        {
            get { return this._gameBoard; }
        }

        #endregion

        #region Activity Specific States

        #region IntroVideosStates

        /* State 1
         * initialize intro dataset values
         * display intro video
         */

        [State(1)]
        public void State1()
        {
            int interaction = StateManager.Interaction;
            switch (interaction)
            {
                // Order matters here: _targetAndDistractors and _targets must be set before
                // SetUpSkillShuffler and GetAlphabetDatasetGraphics, which both read them.
                case (int) IntroAudios.InitializeIntroAudio:
                    _targetAndDistractors = _datasetData.TargetAndDistractors;
                    _targets = _targetAndDistractors.Keys.ToList();
                    SetUpSkillShuffler();
                    
                    // initialize settings for intro audios
                    _firstTimeThroughDataset = true;

                    // The board is created and filled with tile graphics and the dataset's color
                    // pattern before any round starts.
                    _gameBoard = new TileGameBoard(this, RandomFactory, NumTiles, 3, 4);
                    _gameBoard.InitializeGameBoard(NumRows, NumColumns, GetAlphabetDatasetGraphics(),
                        _datasetData.ColorPattern);
                  
                    InitializeIntroAudios();

                    // Waiting on the download keeps later interactions from positioning or setting
                    // the clock before it is ready.
                    _clock = Factory.GraphicFactory.CreateGraphicalClock(MediaSet, true, false);
                    StateManager.WaitFor(_clock.Download());

                    break;
                // The video is awaited while the title audio starts without waiting, so the two
                // play together.
                case (int) IntroAudios.IntroVideo:
                    // set location of intro video
                    _introVideo.Location = new Point(0,0);
                    
                    // play intro video
                    StateManager.WaitFor(_introVideo.Play());
                    
                    // play audio at start of intro video
                    PlayTitleAudio();
                    break;
                case (int) IntroAudios.SetClockAudio:

                    // The intro video is disposed once its awaited playback ends, then tiles and
                    // clock are placed.
                    _introVideo.Dispose();

                    _gameBoard.SetTileLocs();
                    _clock.Location = new Point(342, 550);
                    // First-time players and the Spanish variant always hear the how-fast intro.
                    // Others get it only when no time was saved; otherwise they go to the
                    // last-clock branch.
                    if (IsFirstTimeEver || IsSpanishActivity)
                    {
                        StateManager.GoToInteraction((int) IntroAudios.InstructHowFast);
                    }
                    else
                    {
                        _clockTime = GetActivitySpecific(LastGameTimeKey, string.Empty);
                        StateManager.GoToInteraction(_clockTime == string.Empty
                            ? (int) IntroAudios.InstructHowFast
                            : (int) IntroAudios.InstructLastClock);
                    }
                    break;
                // Loads the two saved-time audios and shows the previous time on the clock before
                // it is announced.
                case (int) IntroAudios.InstructLastClock:
                    // fetch audio file
                    _instructLastTime = InitializeAudio("instructLastTime");
                    _instructBeatTime = InitializeAudio("instructBeatTime");

                    // set clock to saved time
                    _clock.SetTime(_clockTime);
                    break;
                case (int) IntroAudios.PlayInstructLastClock:
                    StateManager.WaitFor(AudioManager.Play(_instructLastTime));
                    // Flashing starts after the last-time audio has been awaited and is stopped in
                    // StopClockAndGo.
                    _clock.StartFlashing();
                    break;
                case (int) IntroAudios.InstructBeatTime:
                    
                    StateManager.WaitFor(AudioManager.Play(_instructBeatTime));
                    break;
                // Resets the clock from the saved time and jumps straight to InstructClickLetter,
                // so returning players skip the how-fast intro.
                case (int) IntroAudios.StopClockAndGo:
                    _clock.StopFlashing();
                    _clock.Reset();
                    StateManager.GoToInteraction((int) IntroAudios.InstructClickLetter);
                    break;
                case (int) IntroAudios.InstructHowFast:
                    
                    StateManager.WaitFor(AudioManager.Play(_instructHowFast));
                    break;
                case (int) IntroAudios.InstructClickLetter:
                    StateManager.WaitFor(AudioManager.Play(_instructClickLetter));
                    break;
                case (int) IntroAudios.GoToNextState:
                    StateManager.GoToNextState();
                    break;
                default:
                    // Unlisted interactions repeat, keeping the state looping until a case
                    // redirects it.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Override in spanish activity
        /// </summary>
        protected virtual void InitializeIntroAudios()
        {
            _introVideo = InitializeVideo("intro");
            _introTitle = InitializeAudio("introTitle", AudioType.Instruct);
            _instructHowFast = InitializeAudio("instructIntro");
            _instructClickLetter = InitializeAudio("instructClickLetter");

            // initialize sounds
            _correctSfx = InitializeAudio("correctSfx", AudioType.Tile);
            _incorrectSfx = InitializeAudio("incorrectSfx", AudioType.Tile);

            //letter sound
            _instructClick = InitializeAudio("instructClick");
        }

        /// <summary>
        /// Played without waiting, so it overlaps the intro video started just before it.
        /// </summary>
        protected virtual void PlayTitleAudio()
        {
            // override to change the audio that plays at the start of the video                    
            AudioManager.Play(_introTitle);
        }

        /// <summary>
        /// Needs _targets already set; the shuffler decides target order, correctness counts and
        /// when assessment ends.
        /// </summary>
        protected virtual void SetUpSkillShuffler()
        {
            // override automatic assessment ending rules here
            _skillShuffler = new SkillShuffler(RandomFactory, _targets, 3, 5);
        }

        #endregion

        #region ShowTarget state

        /* State 2
         * showTarget audio
         * letter case audio
         * letter audio
         */

        [State(2)]
        public void State2()
        {
            int interaction = StateManager.Interaction;

            switch (interaction)
            {
                // On the first round CurrentTargetAndDistractors is null and nothing is recycled;
                // later rounds return used indexes first. The next target must be chosen before
                // InitializeTargetLetterAudios, which reads _nextTarget.
                case (int) ShowTargetAudios.Setup:
                    _completeFlip = false;
                    if (_gameBoard.CurrentTargetAndDistractors != null)
                        _gameBoard.RecycleUsedIndexes();

                    _nextTarget = _skillShuffler.GetNextTarget();
                    InitializeTargetLetterAudios();
                    _gameBoard.ResetTargetsAndDistractors();
                    
                    StateManager.WaitFor(Delay(200));
                    break;
                case (int) ShowTargetAudios.StartFlip:

                    _gameBoard.FlipTilesShowTargets(_nextTarget, _targetAndDistractors);
                    
                    // Only the first round plays the click instruction; later rounds go straight
                    // to the letter-case instruction.
                    StateManager.GoToInteraction(_firstTimeThroughDataset ? (int) ShowTargetAudios.ClickInstruct : (int) ShowTargetAudios.LetterCaseInstruct);
                    break;
                case (int) ShowTargetAudios.ClickInstruct:
                    StateManager.WaitFor(AudioManager.Play(_instructClick));
                    _firstTimeThroughDataset = false;
                    break;
                case (int) ShowTargetAudios.LetterCaseInstruct:
                    StateManager.WaitFor(AudioManager.Play(_instructLetterCase));
                    // Targets and distractors become clickable as the letter-case audio plays.
                    _gameBoard.EnableTargetsAndDistractors();
                    break;
                case (int) ShowTargetAudios.LetterInstruct:
                      // The letter audio is not awaited. The full click, case and letter sequence
                      // is registered as the last instruction, and input is enabled with a 15000
                      // timeout.
                      AudioManager.Play(_instructLetter);
                      _lastInstruction = new AudioSequence(_instructClick, _instructLetterCase, _instructLetter);
                      AudioManager.SetLastInstruction(_lastInstruction);
                      EnableUserInput(15000, false);
                    break;
                case (int) ShowTargetAudios.StartTimer:
                    
                    // The clock starts on the first round only and keeps running across rounds
                    // until state 5 or 6 stops it.
                    if (!_clock.IsRunning)
                        _clock.Start();

                    _gameBoard.StartTimer(_showTargetTime);
                    _completeFlip = true;
                    break;
            
                // After the timer starts, each repeat also calls SetTargets, so the board
                // refreshes targets while the round waits for input.
                default:
                    StateManager.RepeatInteraction();
                    if (_completeFlip)
                        _gameBoard.SetTargets();

                    break;;
            }
            
        }

        /// <summary>
        /// Picks the audios from the target's case; for example "b" loads "lowerCase" and
        /// "letter_b", while "B" loads "upperCase" and "letter_B".
        /// </summary>
        protected virtual void InitializeTargetLetterAudios()
        {
            // target letter case
            _instructLetterCase = InitializeAudio(IsLower(_nextTarget) ? "lowerCase" : "upperCase", AudioType.Instruct);
            
            // target letter
            _instructLetter = InitializeAudio("letter_" + _nextTarget, AudioType.Instruct);
        }

        #endregion

        #region AnswerCorrect state

        /* State 3
         * play correct sfx
         * decrease showTargetTime
         * update skillShuffler and blackout appropriate tiles
         * flip tiles back
         * go back to state 2
         */

        [State(3)]
        public void State3()
        {
            int interaction = StateManager.Interaction;
            switch (interaction)
            {
                // Input is disabled first so a second click cannot score the same round twice
                // while feedback plays.
                case (int) GotItCorrectStates.FeedbackSfx:
                    DisableUserInput(true);

                    AddBoosterBit(BoosterBitColor.Avatar);

                    AudioManager.PlaySfx(_correctSfx);
                    _showTargetTime = Math.Max(MinShowTargetTime, _showTargetTime - TimeDecrease);
           
                    break;
                // The result is recorded before counts are read, so NumTimesCorrect already
                // includes this answer.
                case (int) GotItCorrectStates.UpdateSkills:
                    var target = _gameBoard.CurrentTarget;
                    _skillShuffler.RecordSkill(target, true);

                    // When the target just reached MinCorrect, the blackout count is MinCorrect
                    // minus its misses. For example, MinCorrect 3 with 4 assessments and 3 correct
                    // gives 3 - (4 - 3) = 2.
                    if (_skillShuffler.NumTimesCorrect[target] == _skillShuffler.MinCorrect)
                    {
                        var minNumaudios = _skillShuffler.MinCorrect - (_skillShuffler.NumTimesAssessed[target] - _skillShuffler.NumTimesCorrect[target]);

                        if (_skillShuffler.MoreTargetsToAssess)
                        {
                            _gameBoard.BlackoutTiles(minNumaudios, false);
                        }
                        else if (!_skillShuffler.MoreTargetsToAssess)
                        {
                            // On the last target the final blackout runs, unused tiles are removed
                            // and control jumps to Done, skipping the Flip step.
                            _gameBoard.BlackoutTiles(minNumaudios, true);
                            _gameBoard.RemoveUnusedTiles();
                            StateManager.GoToInteraction((int)GotItCorrectStates.Done);
                            return;
                        }
                    }
                    else
                    {
                        // Targets that have not just reached MinCorrect use the board's default
                        // blackout; unused tiles are still cleared once nothing is left to assess.
                        _gameBoard.BlackoutTiles();

                        if (!_skillShuffler.MoreTargetsToAssess)
                            _gameBoard.RemoveUnusedTiles();
   
                    }
                    break;
                case (int)GotItCorrectStates.Flip:
                    _gameBoard.FlipTilesCoverTargets();
                    StateManager.WaitFor(Delay(500));
                    break;
                // Rounds continue while targets remain; otherwise a perfect run goes to the ending
                // in state 5 and any other run to the review in state 6.
                case (int) GotItCorrectStates.Done:
                    if (_skillShuffler.MoreTargetsToAssess)
                    {
                        StateManager.GoToState(2);
                    }
                    else
                    {
                        StateManager.GoToState(_skillShuffler.GotAllCorrect ? 5 : 6);
                    }
                    break;
            
                default:
                    StateManager.RepeatInteraction();
                    break;

            }
        }

        /// <summary>
        /// Override to remove booster bit implementation
        /// </summary>
        /// <param name="color"></param>
        protected virtual void AddBoosterBit(BoosterBitColor color)
        {
            // BZB
            RewardManager.AddBoosterBit(color);
        }

        #endregion

        #region AnswerIncorrect state

        /* State 4
         * play incorrect sound
         * mark X    
         * flip tiles back
         * increase showTargetTime
         * update skillShuffler
         * go back to state 2
         */

        [State(4)]
        public void State4()
        {
            int interaction = StateManager.Interaction;
            switch (interaction)
            {
                // Input is disabled before the miss feedback plays.
                case (int) GotItWrongStates.FeedbackSfx:
                    DisableUserInput(true);

                    AddBoosterBit(BoosterBitColor.Mentor);

                    AudioManager.PlaySfx(_incorrectSfx);
                    
                    // Marking a miss takes three steps: InitMarkIncorrect, the awaited
                    // SetupMarkIncorrect, then MarkTilesIncorrect.
                    _gameBoard.InitMarkIncorrect();
                    break;
                case (int) GotItWrongStates.SetupMarkIncorrectAsync:
                    StateManager.WaitFor(_gameBoard.SetupMarkIncorrect());
                    break;
                case (int) GotItWrongStates.MarkTilesIncorrect:
                    _gameBoard.MarkTilesIncorrect();
                    break;
                case (int) GotItWrongStates.Flip:
                    _gameBoard.FlipTilesCoverTargets();
                    StateManager.WaitFor(Delay(500));

                    if (!_skillShuffler.MoreTargetsToAssess)
                        _gameBoard.RemoveUnusedTiles();

                    // A miss gives the player more time on the next round, up to
                    // MaxShowTargetTime.
                    _showTargetTime = Math.Min(MaxShowTargetTime, _showTargetTime + TimeIncrease);
                
                    break;
                case (int) GotItWrongStates.UpdateSkills:
                    // Locked indexes are cleared before the miss is recorded for the current
                    // target.
                    _gameBoard.RemoveLockedIndexes();
                    
                    var target = _gameBoard.CurrentTarget;
                    _skillShuffler.RecordSkill(target, false);
                    break;
                case (int) GotItWrongStates.FindWhereToGo:
                    // After a miss the run can only end in the review state 6, never in the
                    // all-correct ending.
                    StateManager.GoToState(_skillShuffler.MoreTargetsToAssess ? 2 : 6);
                    break;
            
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region AllCorrect state

        /* State 5
         * load final audios
         * load final videos
         * play final video
         * play final audio
         * wait for end audio
         * go to activity complete state
         */

        [State(5)]
        public void State5()
        {
            int interaction = StateManager.Interaction;
            switch (interaction)
            {
                // The clock is stopped before the ending; state 7 later saves its time through
                // GeTime.
                case (int)EndVideosAudios.InitializeFinalDatasetAudioVideos:
                    if (_clock.IsRunning)
                        _clock.Stop();

                    _instructBlackout = InitializeAudio("instructBlackout", AudioType.Instruct);
                    _instructNiceWork = InitializeAudio("instructNiceWork", AudioType.Instruct);
                    // _titleScreen is loaded here or in state 6 and placed in state 7, so state 7
                    // relies on one of them running first.
                    _titleScreen = InitializeGraphic("bg_blackout");

                    _endBlackout = InitializeVideo("endBlackout");
                    break;
                case (int) EndVideosAudios.PlayVideoAndFinalAudio:
                    _titleScreen.Location = new Point(0, 0);
                    _endBlackout.Location = new Point(0, 0);
                    StateManager.WaitFor(_endBlackout.Play());
                    AudioManager.Play(_instructBlackout);
                    break;
                case (int) EndVideosAudios.DisposeFinalAudioAndHighlightClock:
                    // The ending video is disposed after its awaited playback, and the clock is
                    // highlighted during the nice-work audio.
                    _endBlackout.Dispose();
           
                    _clock.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instructNiceWork));
                    break;
                case (int) EndVideosAudios.UnhighlightClockAndGoHome:
                    _clock.Unhighlight();
                    StateManager.GoToState(ActivityCompleteState);
                    break;
            
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region AfterTile17 state

        /* State 6
         * title image
         * instruct review letters
         * initialize IncorrectTiles
         * setupIncorrectTiles
         * determine skills to review
         * add audios to list
         * while remaining skills
         * showTarget(incorrect)
         * showTarget audios
         * 1 second delay
         * blackout shown targets
         * when skills list empty, goto state 7
         */

        [State(6)]
        public void State6()
        {
            int interaction = StateManager.Interaction;
            switch (interaction)
            {
                case (int)IncorrectReviewAudio.InstantiateAudiosGraphics:

                    // Review starts by stopping the clock and loading the title screen and review
                    // instruction.
                    if (_clock.IsRunning)
                        _clock.Stop();

                    _titleScreen = InitializeGraphic("bg_titleScreen");
                    _instructNiceTry = InitializeAudio("instructReviewLetters");

                    _gameBoard.InitIncorrectReview();

                    break;
                case (int)IncorrectReviewAudio.SetIncorrectReview:
                    // The clock stays highlighted while the awaited review instruction plays and
                    // is unhighlighted in the next case.
                    _gameBoard.SetupIncorrectReview();
                    StateManager.WaitFor(AudioManager.Play(_instructNiceTry));

                    _clock.Highlight();
                    break;
                case (int)IncorrectReviewAudio.UnhighlightClock:
                    _clock.Unhighlight();

                    // Audio for every unmastered skill is built before the loop. Dictionary.Add
                    // throws on a repeated key, so the skills must be distinct.
                    _reviewSkills = _skillShuffler.GetNonMasteredSkills();
                    _reviewAudio = new Dictionary<string, AudioSequence>(_reviewSkills.Count);
                    foreach (var target in _reviewSkills)
                        _reviewAudio.Add(target, GetTargetAudio(target));
                    break;
                // Takes skills in list order. For example, ["b", "Q"] reviews "b", then "Q", then
                // moves to state 7 once the list is empty.
                case (int)IncorrectReviewAudio.ReviewLoop:
                    if (_reviewSkills.Count > 0)
                    {
                        _reviewSkill = _reviewSkills[0];
                        _reviewSkills.Remove(_reviewSkill);
                    }
                    else
                    {
                        StateManager.GoToState(ActivityCompleteState);
                    }
                    break;
                case (int)IncorrectReviewAudio.FlipTileAndWait:
                    // The tile flip for the reviewed letter is awaited before its audio plays.
                    StateManager.WaitFor(_gameBoard.FlipTilesShowTarget(_reviewSkill, true));
                    break;
                case (int)IncorrectReviewAudio.PlayCorrectTarget:
                    StateManager.WaitFor(AudioManager.Play(_reviewAudio[_reviewSkill]));
                    break;
                case (int)IncorrectReviewAudio.ShowAnswerWait:
                    // Keeps the answer visible for a 1000 delay before the used tiles are blacked
                    // out.
                    StateManager.WaitFor(Delay(1000));
                    break;
                case (int)IncorrectReviewAudio.BlackoutTile:
                    _gameBoard.BlackoutCurrentlyUsedTiles();
                    break;
                case (int)IncorrectReviewAudio.GoToLoop:
                    // Jumps back to ReviewLoop so the same run of interactions repeats for the
                    // next skill.
                    StateManager.GoToInteraction((int)IncorrectReviewAudio.ReviewLoop);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Activity Complete State

        [State(ActivityCompleteState)]
        public void ActivityComplete()
        {
            // Final state: loads the closing audio, shows the title screen, enables the LetsGo
            // button, saves the clock time and plays the closing instruction.
            switch (StateManager.Interaction)
            {
                case (int) NoConnectionCompleteAudio.InitializeAudioGraphic:
                    _instructLetsGo = InitializeAudio("instructLetsGo", AudioType.Instruct);
                    break;
                case (int) NoConnectionCompleteAudio.SetGraphic:

                    _titleScreen.Location = new Point(0, 0);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    break;
                case (int) NoConnectionCompleteAudio.SaveStateDataPlayAudio:

                    // Saving under LastGameTimeKey lets state 1 of a later session read this time
                    // with GetActivitySpecific.
                    SetSavedData(new Dictionary<string, string> {{LastGameTimeKey, _clock.GeTime()}});
                    EnableUserInput(15000, false);
                    
                    // Starting this audio triggers the LetsGo flashing in
                    // AudioManager_AudioStarted.
                    AudioManager.PlayInstruction(_instructLetsGo);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #endregion

        #region Helper Methods

        /// <summary>
        /// True only for a whole string of ASCII a to z. "b" is true, while "B", "ñ" and the empty
        /// string are false and get upper-case audio and graphics.
        /// </summary>
        private bool IsLower(string letter)
        {
            var regex = new Regex("^[a-z]+$");
            return regex.IsMatch(letter);
        }

        /// <summary>
        /// With firstTimeThrough the click instruction is prepended. State 6 uses the default
        /// false, so review plays just case plus letter.
        /// </summary>
        protected virtual AudioSequence GetTargetAudio(string target, bool firstTimeThrough = false)
        {
            return firstTimeThrough
                ? InitializeAudioSequence(_instructClick, InitializeAudio(IsLower(target) ? "lowerCase" : "upperCase", AudioType.Instruct), InitializeAudio("letter_" + target, AudioType.Instruct))
                : InitializeAudioSequence(InitializeAudio(IsLower(target) ? "lowerCase" : "upperCase", AudioType.Instruct), InitializeAudio("letter_" + target, AudioType.Instruct));
        }

       /// <summary>
       /// Maps every letter found in the distractor lists to a tile graphic name, for example "a"
       /// to "tile_lower_a" and "A" to "tile_upper_A". Only the lists are scanned, not the keys.
       /// The capacity is a starting size, and ContainsKey skips letters already added.
       /// </summary>
       protected virtual Dictionary<string, string> GetAlphabetDatasetGraphics()
        {
            var graficList = new Dictionary<string, string>(this.MaxNumLettersOnScreen);
            foreach (var list in _targetAndDistractors)
            {
                foreach (var item in list.Value)
                {
                    if (!graficList.ContainsKey(item))
                    {
                        if (IsLower(item))
                            graficList.Add(item, "tile_lower_" + item);
                        else
                            graficList.Add(item, "tile_upper_" + item);
                    }   
                }
            }
            return graficList;
        }

        #endregion

        #region Events

        /// <summary>
        /// Starts the LetsGo button flashing when the closing instruction begins.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "instructLetsGo":
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
            }
        }

        /// <summary>
        /// Calls StartFlashing on LetsGo again when the closing instruction stops.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "instructLetsGo":
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
            }
        }

        #endregion

        public override void Dispose()
        {
            // The clock exists only once state 1 has created it, hence the null check before the
            // base dispose.
            if (this._clock != null)
                _clock.Dispose();

            base.Dispose();
        }
    }
}
