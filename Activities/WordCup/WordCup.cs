/*
 * Runs a fill-in-the-blank game as a state machine in which the player drags one of three word
 * balls into the blank of a sentence; each [State] method switches on StateManager.Interaction and
 * handles one step per case. Control runs from the intro video to a slide-in of the board, then
 * one modelled question, a first pass over the remaining questions, a redo pass over the missed
 * ones and a reward screen. The press and release handlers set on each ball in SetupSoccerBalls
 * lead to HandleResponseToQuestion, whose ball-move completion calls GoToAnswerState. Most result
 * states end in GoToNextQuestion, so these two methods decide where each answer leads. Fields such
 * as _currentQuestionNum, MissedQuestions, _totalCorrect and _masteryScoresData carry progress
 * between states, and OnPlayAgainButton resets them before a second play.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.WordCup
{
    /// <summary>
    /// Media lives in fields so one interaction can load it and a later one can play and dispose
    /// it; for example State8 loads the goal video at interaction 0, plays it at 2 and disposes it
    /// at 4.
    /// </summary>
    [ProductFeature(Product.ImagineElementary)]
    [ActivityVisibility(ReleaseLevel.Done, ReleaseVisibility.ProdOnly)]
    public class WordCup : Activity
    {
        /// <summary>
        /// Spacing value handed to WordCupQuestion.Setup together with the ball row start
        /// SOCCERBALLPOINT; how it spaces the balls is decided inside Setup.
        /// </summary>
        private const double BALLBUFFER = 88;
        /// <summary>
        /// SetupSoccerBalls builds this many balls, comparing its int counter against this double.
        /// </summary>
        private const double NUMBEROFSOCCERBALLS = 3;
        private readonly Point ORIG = new Point(0, 0);
        /// <summary>
        /// Resting place of the sentence; ANSWER_STATE and REDO_ANSWER_STATE set the question up
        /// 800 to the left of it, the same 800 used as the width of the sentence band, and move the
        /// sentence here before fading it in.
        /// </summary>
        private readonly Point SENTENCEPOINT = new Point(40, 200);
        /// <summary>
        /// Start of the ball row; its Y is also the Y that a ball returns to after a missed drop,
        /// as set in the PressBegan handler.
        /// </summary>
        private readonly Point SOCCERBALLPOINT = new Point(42, 398);
        private readonly Point SCOREBOARDLOCATION = new Point(0, 0);
        /// <summary>
        /// Built once in the constructor from the dynamic data provider of the dependencies; State1
        /// asks it for the question list.
        /// </summary>
        private readonly WordCupDataProvider _wordCupDataProvider;

        /// <summary>
        /// Protected read-only access to the balls, sentence band, current question and reward
        /// graphic, without letting subclasses replace the private fields.
        /// </summary>
        protected List<SoccerBall> SoccerBalls
        {
            get { return _soccerBalls; }
        }

        protected IRectangleSprite SentenceBackground
        {
            get { return _sentenceBackground; }
        }

        protected WordCupQuestion CurrentQuestion
        {
            get { return _currentQuestion; }
        }

        protected IGraphic RewardGraphic
        {
            get { return _rewardGraphic; }
        }

        /// <summary>
        /// Centre point the dropped ball travels to after landing in the blank;
        /// HandleResponseToQuestion subtracts half the ball size so the ball's centre, not its
        /// corner, ends here.
        /// </summary>
        private const double SOCCER_BALL_SCORE_X = 400;
        private const double SOCCER_BALL_SCORE_Y = 275;

        /// <summary>
        /// Tolerance handed to IsInBlank when testing a release point against the blank.
        /// </summary>
        private const double BLANK_BUFFER = 44;

        //Fade Time
        private const int FADE_TIME = 400;
        /// <summary>
        /// Input timeout in milliseconds for answer states; the modelled question uses the shorter
        /// MODELLING_TIMEOUT_TIME.
        /// </summary>
        private const int TIMEOUT_TIME = 25000;
        private const int MODELLING_TIMEOUT_TIME = 10000;

        //States
        private const int INTRO_STATE = 1;
        /// <summary>
        /// The values are not just labels: GoToNextQuestion and GoToAnswerState treat 5 through 8
        /// as the first pass and other values, apart from 2 and 3, as the redo pass, so any new
        /// state must be numbered with those ranges in mind.
        /// </summary>
        private const int MODELLING_STATE = 2;
        private const int MODELLING_CORRECT_STATE = 3;
        private const int ANSWER_STATE = 5;
        private const int INCORRECT_ANSWER_STATE = 7;
        private const int CORRECT_ANSWER_STATE = 8;
        private const int REDO_ANSWER_STATE = 9;
        private const int REDO_INCORRECT_ANSWER_STATE = 11;
        private const int REDO_CORRECT_ANSWER_STATE = 12;
        private const int LETS_GO_STATE = 13;
        /// <summary>
        /// Slide-in of the board, entered from the intro and from OnPlayAgainButton; it leaves by
        /// jumping into MODELLING_STATE or into the middle of ANSWER_STATE.
        /// </summary>
        private const int SLIDE_PIECES_STATE = 100;

        #region Member variables

        /// <summary>
        /// Shows one light per scored question; slots are indexed by _currentQuestionNum - 1
        /// because the modelled question 0 is never scored.
        /// </summary>
        private ScoreBoard _scoreboard;

        //Ref to the current question in Questions. If there are no questions left, then it is null
        private WordCupQuestion _currentQuestion;

        //All the soccer balls are put in this list
        private List<SoccerBall> _soccerBalls;

        //Reference to the ball we select
        private SoccerBall _soccerBallSelected;
        /// <summary>
        /// Where a ball dropped outside the blank is sent back: the X it had when pressed and the
        /// fixed row Y of SOCCERBALLPOINT.
        /// </summary>
        private Point _selectedSoccerBallOriginalLocationPoint;

        /// <summary>
        /// Set by OnPlayAgainButton; while true, answers add no booster bits.
        /// </summary>
        private bool _secondTimePlaying = false;

        #region Media Items

        #region Graphics

        //General Graphic
        private IGraphic _soccerInterfaceBackground;

        /// <summary>
        /// Chosen in LETS_GO_STATE from _totalCorrect; OnPlayAgainButton hides and disposes it.
        /// </summary>
        private IGraphic _rewardGraphic;

        //Fillins
        private IRectangleSprite _sentenceBackground;

        #endregion

        #region Videos

        //Videos
        private IVideo _introVideo;
        /// <summary>
        /// Loaded from the "Goal" and "Blocked" media just before each use, then disposed and set
        /// to null right after playing, so each result state creates its own copy.
        /// </summary>
        private IVideo _correctVideo;
        private IVideo _incorrectVideo;

        #endregion

        #region Audios

        //Reward Audio
        private AudioSequence _rewardSequenceAudio;
        
        //All general instructions
		private const double BALL_SLIDE_VELOCITY = 1.2;

        /// <summary>
        /// Holds 34 entries in order, index k holding audio WCU_(k+1)_vinny; indexes 22, 24 and 29
        /// stay null so that every later index still matches its file number.
        /// </summary>
        private List<IAudio> _instructions;

		/// <summary>
		/// File numbers, not list indexes, whose audio State1 loads as AudioType.Direction instead
		/// of AudioType.Vo.
		/// </summary>
		private readonly List<int> _lOneAudios = new List<int>() {1, 12, 29, 33, 6};

        #endregion
		
        //SFX
        private IAudio _stadiumSfx;

        #endregion

        /// <summary>
        /// Questions is the full ordered list for the data set, with index 0 used for the modelled
        /// question; MissedQuestions collects the questions answered wrong on the first pass and
        /// drives the redo pass.
        /// </summary>
        private List<WordCupQuestion> Questions;
        private List<WordCupQuestion> MissedQuestions;

        /// <summary>
        /// Maps "wba_" plus a lower-case target word to a mastery flag; it is built lazily in
        /// ANSWER_STATE, set to false for missed words in REDO_ANSWER_STATE and handed on in
        /// FinalActivityActions.
        /// </summary>
        private Dictionary<string, bool> _masteryScoresData;

        /// <summary>
        /// Index into Questions during the first pass and into MissedQuestions during the redo
        /// pass; GoToNextQuestion increments it.
        /// </summary>
        private int _currentQuestionNum;
        /// <summary>
        /// Grows only in CORRECT_ANSWER_STATE, so it counts correct first-pass answers;
        /// LETS_GO_STATE maps it to a reward.
        /// </summary>
        private int _totalCorrect;
        /// <summary>
        /// Number of finished plays; OnPlayAgainButton increments it, and it shortens the spoken
        /// directions and limits the nav bar handlers to the first reward screen.
        /// </summary>
        private int _timesThrough;
        #endregion

        public WordCup(ActivityDependencies dependencies)
            : base(dependencies)
        {
            _wordCupDataProvider = new WordCupDataProvider(dependencies.DynamicDataProvider);
        }

        #region States

        //First state reads instructions and sets up everything
        [State(INTRO_STATE)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                //Create Sprites
                case (0):
                    //Setting Member Variables
                    Questions = _wordCupDataProvider.GetQuestionsForDataset(Factory.TextFactory, Factory.AudioFactory,
                                                                            MediaSet, DataSet);
                    // Starts empty for the first pass; INCORRECT_ANSWER_STATE appends to it.
                    MissedQuestions = new List<WordCupQuestion>();

                    InitializeSoccerInterface();
                    // The scoreboard download is handed to StateManager.WaitFor inside this call,
                    // within the same interaction that creates the rest of the media.
                    InitializeScoreBoardInterface();

                    //Create Intro Video
                    _introVideo = InitializeVideo("Intro");

                    //Create audios
                    _instructions = new List<IAudio>();
                    // Fills _instructions with one entry for each number from 1 to 34, adding null
                    // for 23, 25 and 30 so that position k still matches file k+1; for example i =
                    // 12 lands at index 11 and, being listed in _lOneAudios, loads as a direction.
                    for (int i = 1; i <= 34; i++)
                        switch (i)
                        {
                            case (23):
                                _instructions.Add(null);
                                break;
                            case (25):
                                _instructions.Add(null);
                                break;
                            case (30):
                                _instructions.Add(null);
                                break;
                            default:
                                _instructions.Add(InitializeAudio("WCU_" + i + "_vinny", _lOneAudios.Contains(i) ? AudioType.Direction : AudioType.Vo,
                                                                  AudioRequirement.Required));
                                continue;
                        }
                    //Create sfx
					_stadiumSfx = InitializeAudio("WCU_BG_sfx", AudioType.Sfx, AudioRequirement.Required, true);

                    break;
                case (1):
                    // The intro video is drawn on top at z-index 99 while the balls are built
                    // behind it in the same interaction.
                    _introVideo.Location = new Point(0, 0);
                    _introVideo.ZIndex = 99;
                    StateManager.WaitFor(_introVideo.Play());
                    SetupSoccerBalls();
                    break;
                case (2):
                    // The video fade-out, the looping stadium sound at volume 0.7 and the display
                    // of the board all start in the same interaction, so the board appears under
                    // the fading video.
                    if (_introVideo != null)
                        StateManager.WaitFor(_introVideo.FadeOut(1.5f * 1000, 0));
                    AudioManager.PlaySfx(_stadiumSfx, .7f, true);
                    ShowSoccerInterface();
                    break;
                case (3):
                    // Moved offscreen, disposed and then nulled, so the null check in the previous
                    // interaction sees it as gone on any later pass.
                    _introVideo.Location = SpriteConstants.OffscreenLocation;
                    _introVideo.Dispose();
                    _introVideo = null;
                    StateManager.GoToState(SLIDE_PIECES_STATE);
                    break;
                case (5):
                    StateManager.GoToState(MODELLING_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        //Models the question
        [State(MODELLING_STATE)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    // Highlights the sentence only while its own audio plays; Started and Stopped
                    // handlers are attached in two separate interactions before any audio starts.
                    _currentQuestion.SentenceWithBlankAudio.Started += (s, e) =>
                    {
                        _currentQuestion.SentenceWithBlank.Highlight();
                    };
                    break;

                case (1):
                    _currentQuestion.SentenceWithBlankAudio.Stopped += (s, e) =>
                    {
                        _currentQuestion.SentenceWithBlank.Unhighlight();
                    };
                    break;

                //Play instructions and highlight the sentence
                //After that, play the target and manga point to the target ball and speak the instructions, plus highlight the target ball
                case (2):
                    // Index k plays file k+1, so this sequence is WCU_1, WCU_29 and WCU_34.
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_instructions[0], _instructions[28], _instructions[33])));
                    break;
                case (3):
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_currentQuestion.SentenceWithBlankAudio, _instructions[1])));
                    break;
                case (4):
                    // Highlights only the first ball flagged IsTarget, then stops looking.
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_currentQuestion.TargetAudio, _instructions[2])));
                    foreach (SoccerBall sb in _soccerBalls)
                        if (sb.IsTarget)
                        {
                            sb.Highlight();
                            break;
                        }
                    break;
                case (5):
                    // Plays through PlayInstruction, unlike the earlier steps, which use Play.
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instructions[30], _currentQuestion.TargetAudio,
                                                       _instructions[31])));
                    break;
                case (6):
                    foreach(SoccerBall sb in _soccerBalls)
                        if (sb.IsTarget)
                        {
                            sb.Unhighlight();
                            break;
                        }

                    // Opens input with the 10-second modelling timeout; whichever ball is dropped
                    // in the blank, GoToAnswerState sends MODELLING_STATE to
                    // MODELLING_CORRECT_STATE, so the modelled question cannot be missed.
                    EnableUserInput(MODELLING_TIMEOUT_TIME, true);
                    _currentQuestion.EnableSoccerBalls(_soccerBalls, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
         }

        //Shows the modelled correct answer
        [State(MODELLING_CORRECT_STATE)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    // Stops any flashing left on the balls before the goal video starts.
                    foreach (SoccerBall sb in _soccerBalls)
                        sb.StopFlashing();
                    _correctVideo = InitializeVideo("Goal");
                    _currentQuestion.DisableSoccerBalls(_soccerBalls);
                    DisableUserInput();
                    break;
                case (1):
                    // ShowCorrectAnimation fades the dropped ball over one second while the goal
                    // video plays on top.
                    ShowCorrectAnimation();
					StateManager.WaitFor(_correctVideo.Play());
                    break;
                case (2):
                    break;
                case (3):
                    _correctVideo.Visible = false;
					_correctVideo.Dispose();
					_correctVideo = null;
                    break;
                case (4):
                    StateManager.WaitFor(AudioManager.Play(_currentQuestion.TargetDefinitionAudio));
                    break;
                case (5):
                    // Instruction 3 plays while every non-target ball flashes; the next
                    // interaction stops the flashing.
                    StateManager.WaitFor(AudioManager.Play(_instructions[3]));

                    //Add the flashing effect to the wrong answers
                    foreach (SoccerBall sb in _soccerBalls)
                        if (sb.IsTarget == false)
                            sb.StartFlashing();
                    break;
                case (6):
                    foreach (SoccerBall sb in _soccerBalls)
                        if (sb.IsTarget == false)
                            sb.StopFlashing();

                    // The modelled question changes neither the score nor _totalCorrect;
                    // GoToNextQuestion moves _currentQuestionNum from 0 to 1 and enters
                    // ANSWER_STATE.
                    GoToNextQuestion(StateManager.State);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ANSWER_STATE)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                // Clears the previous question by fading out its sentence band and handing the
                // sentence and balls to the question's own FadeOut.
                case (0):
                    //Get rid of the current question
					if (_sentenceBackground != null)
						StateManager.WaitFor(_sentenceBackground.FadeOut(FADE_TIME));

					_currentQuestion.FadeOut(FADE_TIME, _soccerBalls);
					break;
				case (1):
					if (_sentenceBackground != null)
						_sentenceBackground.Dispose();

                    // _currentQuestionNum was already advanced by GoToNextQuestion; the new
                    // question is set up with its sentence 800 left of SENTENCEPOINT and moved
                    // into place at interaction 5.
                    _currentQuestion = Questions[_currentQuestionNum];
                    StateManager.WaitFor(_currentQuestion.Setup(SENTENCEPOINT.AddX(-800), SOCCERBALLPOINT, _soccerBalls, BALLBUFFER, RandomFactory));
                    break;
                case (2):
                    _currentQuestion.FadeInSoccerBalls(FADE_TIME, _soccerBalls);
                    break;
                case (3):
					if(_sentenceBackground != null)
						_sentenceBackground.Dispose();

					// The band spans the full 800 width and pads the sentence by 8 above and
					// below; a sentence rect at Y 190 that is 40 high gives a band starting at 182
					// and 56 high.
					Rect sentenceRect = _currentQuestion.GetSentenceRect();

					_sentenceBackground = InitializeRectangleSprite();
					_sentenceBackground.Location = new Point(0, sentenceRect.Y - 8);

                    _sentenceBackground.Width = 800;
                    _sentenceBackground.Height = sentenceRect.Height+16;
                    _sentenceBackground.SetColor(Colors.White);

                    _sentenceBackground.Opacity = 0;
                    break;

                case (4):
                    // Fades the band in by repeating this interaction, adding 0.02 on each pass
                    // until the opacity reaches 0.3, which takes about fifteen passes from 0.
                    if (_sentenceBackground.Opacity < .3)
                    {
                        _sentenceBackground.Opacity += .02;
                        StateManager.RepeatInteraction();
                    }
                    break;
                case (5):
                    _currentQuestion.SentenceWithBlank.Opacity = 0;
                    _currentQuestion.SentenceWithBlank.Location = SENTENCEPOINT;
                    _currentQuestion.FadeInSentence(FADE_TIME);
                    break;
                case (6):
                    // Built on the first answer question of each play; OnPlayAgainButton sets it
                    // to null so the next play rebuilds it.
                    if (_masteryScoresData == null)
                        _masteryScoresData = GetSkills();

                    // This state is entered with _currentQuestionNum at 1 or more, so only
                    // question 1 plays directions: three clips on the first play and one on later
                    // plays, since the else belongs to the inner if.
                    if (_currentQuestionNum < 2)
                        if (_timesThrough == 0)
                            StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_instructions[4], _instructions[5],
                                                                   _instructions[6])));
                        else
                            StateManager.WaitFor(AudioManager.Play(_instructions[4]));
                    break;
                case (7):
                    StateManager.WaitFor(Delay(500));
                    break;
                case (8):
                    // Input opens with the 25-second timeout, and instruction 5 is recorded as the
                    // last instruction.
                    EnableUserInput(TIMEOUT_TIME, false);
                    _currentQuestion.EnableSoccerBalls(_soccerBalls, true);
                    AudioManager.SetLastInstruction(_instructions[5]);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(INCORRECT_ANSWER_STATE)]
        public void State7()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    _incorrectVideo = InitializeVideo("Blocked");
                    // Queues the question for the redo pass; the redo pass never adds to this
                    // list.
                    MissedQuestions.Add(_currentQuestion);
                    break;
                case (1):
                    _currentQuestion.AnsweredIncorrectly = true;
                    break;
                case (2):
                    // Booster bits are only given on the first play.
                    if(_secondTimePlaying == false)
                        RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                    // ShowIncorrectAnimation hides the dropped ball at once instead of fading it.
                    ShowIncorrectAnimation();
					StateManager.WaitFor(_incorrectVideo.Play());
                    break;
                case (3):
                    _incorrectVideo.Visible = false;
                    _incorrectVideo.Dispose();
					_incorrectVideo = null;

                    // The slot index is _currentQuestionNum - 1, so question 1 lights slot 0.
                    _scoreboard.Score(_currentQuestionNum - 1, false);

                    break;
                case (4):
                    StateManager.WaitFor(AudioManager.Play(_instructions[12]));
                    break;
                case (5):
                    //Unflashes, grays out, and moves the soccer ball
                    _soccerBallSelected.BallText.Gray();
                    // Sends the word and its bar back to the centre of the ball's resting spot; a
                    // ball pressed at X 42 that is 80 wide and 80 tall gives the point (82, 438).
                    Point offset = new Point(_selectedSoccerBallOriginalLocationPoint.X + (_soccerBallSelected.Ball.Width/2),
                                             _selectedSoccerBallOriginalLocationPoint.Y + (_soccerBallSelected.Ball.Height/2));
                    StateManager.WaitFor(_soccerBallSelected.TextBar.MoveTo(offset, 500, EaseType.Decelerate));
                    StateManager.WaitFor(_soccerBallSelected.BallText.MoveTo(offset, 500, EaseType.Decelerate));
                    break;
                case (6):
                    break;
                case (7):
                    StateManager.WaitFor(AudioManager.Play(_currentQuestion.TargetAudio));
                    // Highlights the target ball and grays the others while the target word is
                    // spoken.
                    AddEmphasisToCorrectAnswer();
                    break;
                case (8):
                    StateManager.WaitFor(AudioManager.Play(_instructions[8]));
                    break;
                case (9):
                    StateManager.WaitFor(AudioManager.Play(_currentQuestion.TargetDefinitionAudio));
                    break;
                case (10):
                    StateManager.WaitFor(AudioManager.Play(_instructions[10]));
                    break;
                case (11):
                    // Undoes highlighting, graying and any capitalization before the next question
                    // reuses the same three balls.
                    ResetSoccerBalls();
                    GoToNextQuestion(StateManager.State);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;

            }
        }

        [State(CORRECT_ANSWER_STATE)]
        public void State8()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    DisableUserInput();
                    _correctVideo = InitializeVideo("Goal");
                    break;
                case (1):
                    _currentQuestion.DisableSoccerBalls(_soccerBalls);
                    break;
                case (2):
					ShowCorrectAnimation();
					StateManager.WaitFor(_correctVideo.Play());

                    // Blue booster bits, like the yellow ones, are only given on the first play.
                    if(_secondTimePlaying == false)
                        RewardManager.AddBoosterBit(BoosterBitColor.Blue);

                    break;
                case (3):
                    // Lights slot _currentQuestionNum - 1 as correct, matching the slot numbering
                    // used for misses.
                    _scoreboard.Score(_currentQuestionNum - 1, true);
                    break;
                case (4):
                    _correctVideo.Visible = false;
                    _correctVideo.Dispose();
					_correctVideo = null;
                    break;
                case (5):
                    // This is the only place _totalCorrect grows, so correct redo answers never
                    // count toward the reward.
                    _totalCorrect++;
                    GoToNextQuestion(StateManager.State);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;

            }
        }

        [State(REDO_ANSWER_STATE)]
        public void State9()
        {
            switch (StateManager.Interaction)
            {
                // Entered at interaction 0 once per redo pass, straight after the first pass;
                // later redo questions enter at interaction 1 and skip this marking and index
                // reset.
                case (0):
                    DisableUserInput();

                    // Marks each missed target as not mastered, overwriting the true value set by
                    // GetSkills or adding the key when GetSkills skipped that word.
                    foreach (WordCupQuestion q in MissedQuestions)
                    {
                        _masteryScoresData["wba_" + q.Target.GetText().ToLower()] = false;
                    }

                    _currentQuestion.DisableSoccerBalls(_soccerBalls);
                    StateManager.WaitFor(AudioManager.Play(_instructions[11]));

                    // Restarts the index, which now counts through MissedQuestions.
                    _currentQuestionNum = 0;

                    //Get rid of the current question
                    if (_sentenceBackground != null)
                        StateManager.WaitFor(_sentenceBackground.FadeOut(FADE_TIME));
                    _currentQuestion.FadeOut(FADE_TIME, _soccerBalls);
                    break;
                case (1):
					if (_sentenceBackground != null)
						_sentenceBackground.Dispose();

					// Takes the missed question at the current index and sets it up with its
					// sentence 800 to the left, as on the first pass.
					_currentQuestion = MissedQuestions[_currentQuestionNum];
                    StateManager.WaitFor(_currentQuestion.Setup(SENTENCEPOINT.AddX(-800), SOCCERBALLPOINT, _soccerBalls, BALLBUFFER, RandomFactory));
                    break;
                case (2):
                    _currentQuestion.FadeInSoccerBalls(FADE_TIME, _soccerBalls);
                    break;
                case (3):
					Rect sentenceRect = _currentQuestion.GetSentenceRect();

					_sentenceBackground = InitializeRectangleSprite();
					_sentenceBackground.Location = new Point(0, sentenceRect.Y - 8);

                    _sentenceBackground.Width = 800;
					_sentenceBackground.Height = sentenceRect.Height + 16;
                    _sentenceBackground.SetColor(Colors.White);
                    _sentenceBackground.Opacity = 0;
                    break;
                case (4):
                    if (_sentenceBackground.Opacity < .3)
                    {
                        _sentenceBackground.Opacity += .02;
                        StateManager.RepeatInteraction();
                    }
                    break;
                case (5):
                    // The redo pass places RedoSentenceWithBlank, not SentenceWithBlank, before
                    // calling FadeInSentence.
                    _currentQuestion.RedoSentenceWithBlank.Opacity = 0;
                    _currentQuestion.RedoSentenceWithBlank.Location = SENTENCEPOINT;
                    _currentQuestion.FadeInSentence(FADE_TIME);

                    break;
                case (6):
                    // Plays instruction 5, instruction 33 and the sentence audio as one
                    // instruction sequence.
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instructions[5], _instructions[33],
                                                       _currentQuestion.SentenceWithBlankAudio)));
                    break;
                case (7):
                    NavBar.LegacyShow(false, false);

                    // Only the first redo question plays instruction 32; AudioManager_AudioStarted
                    // highlights the Listen button while that clip plays.
                    if (_currentQuestionNum < 1)
                        StateManager.WaitFor(AudioManager.Play(_instructions[32]));

                    AudioManager.SetLastInstruction(InitializeAudioSequence(_instructions[5], _instructions[32]));
                    break;
                case (8):
                    // Opens input directly rather than through EnableUserInput, with the same
                    // 25-second timeout.
                    UserInput.Enable();
                    TimeOutManager.Start(TIMEOUT_TIME);
                    _currentQuestion.EnableSoccerBalls(_soccerBalls, true);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;

            }
        }

        [State(REDO_INCORRECT_ANSWER_STATE)]
        public void State11()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    DisableUserInput();
                    _incorrectVideo = InitializeVideo("Blocked");
                    break;
                case (1):
                    _currentQuestion.DisableSoccerBalls(_soccerBalls);
                    break;
                case (2):
                    ShowIncorrectAnimation();
					StateManager.WaitFor(_incorrectVideo.Play());
                    break;
                case (3):
                    _incorrectVideo.Visible = false;
                    _incorrectVideo.Dispose();
					_incorrectVideo = null;
                    break;
                case (4):
                    StateManager.WaitFor(AudioManager.Play(_instructions[12]));
                    break;
                case (5):
                    _soccerBallSelected.BallText.Gray();
                    break;
                case (6):
                    //Unflashes and Moves the soccer ball
                    Point offset = new Point(_selectedSoccerBallOriginalLocationPoint.X + (_soccerBallSelected.Ball.Width/2),
                                             _selectedSoccerBallOriginalLocationPoint.Y + (_soccerBallSelected.Ball.Height/2));
                    StateManager.WaitFor(_soccerBallSelected.TextBar.MoveTo(offset, 500, EaseType.Decelerate));
                    StateManager.WaitFor(_soccerBallSelected.BallText.MoveTo(offset, 500, EaseType.Decelerate));
                    break;
                case (7):
                    AddEmphasisToCorrectAnswer();
                    break;
                case (8):
                    StateManager.WaitFor(AudioManager.Play(_currentQuestion.TargetAudio));
                    break;
                case (9):
                    StateManager.WaitFor(AudioManager.Play(_instructions[8]));
                    break;
                case (10):
                    // The target ball flashes while instruction 13 plays, pointing at the answer
                    // before input reopens.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructions[13]));

                    //Add flashing
                    foreach (SoccerBall sb in _soccerBalls)
                        if(sb.IsTarget == true)
                            sb.StartFlashing();

                    break;
                case (11):
                    // Input reopens on the same question; the next drop runs GoToAnswerState from
                    // this state and picks the redo correct or redo incorrect state, so this
                    // repeats until the target is dropped.
                    EnableUserInput(TIMEOUT_TIME, false);
                    _currentQuestion.EnableSoccerBalls(_soccerBalls, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;

            }
        }

        [State(REDO_CORRECT_ANSWER_STATE)]
        public void State12()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    // Stops the target flashing that REDO_INCORRECT_ANSWER_STATE may have started.
                    foreach (SoccerBall sb in _soccerBalls)
                        sb.StopFlashing();
                    _correctVideo = InitializeVideo("Goal");

                    DisableUserInput();
                    break;
                case (1):
                    _currentQuestion.DisableSoccerBalls(_soccerBalls);

                    // Hides every wrong ball so only the target stays on the board during the goal
                    // video.
                    foreach (SoccerBall sb in _soccerBalls)
                        if (sb.IsTarget == false)
                            sb.Hide();
                    break;
                case (2):
					ShowCorrectAnimation();
					StateManager.WaitFor(_correctVideo.Play());
                    break;
                case (3):
                    _correctVideo.Visible = false;
                    _correctVideo.Dispose();
					_correctVideo = null;
                    break;
                case (4):
                    ResetSoccerBalls();
                    _currentQuestion.Hide(_soccerBalls);
                    // Goes to the next redo question or, once _currentQuestionNum reaches
                    // MissedQuestions.Count, to the reward.
                    GoToNextQuestion(StateManager.State);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

		//Slides out the interface and plays the reward
		[State(LETS_GO_STATE)]
		public void State13()
		{
			switch (StateManager.Interaction)
			{
				case (0):
					break;
				case (1):
					// Five or more correct first-pass answers jump to interaction 10 for the
					// first-place graphic; fewer fall through to interaction 2, which picks a
					// lower reward.
					if (_totalCorrect >= 5)
					{
						StateManager.GoToInteraction(10);
						break;
					}

					break;
				case (2):
					//We need our rewards
					if (_totalCorrect <= 0)
					{
						// No correct answers gives the no-trophy graphic, 1 to 3 the third-place
						// one and 4 the second-place one; each pairs its own voice clip with
						// instruction 25.
						_rewardGraphic = InitializeGraphic("WC_TrophiesNone");
                        _rewardSequenceAudio = InitializeAudioSequence(InitializeAudio("WCU_notrophies_vinny", AudioType.Vo, AudioRequirement.Required),
                                                                           _instructions[25]);
					}
					else if (_totalCorrect <= 3)
					{
                        _rewardSequenceAudio = InitializeAudioSequence(InitializeAudio("WCU_bronze_vinny", AudioType.Vo, AudioRequirement.Required),
                                                                           _instructions[25]);
                        _rewardGraphic = InitializeGraphic("WC_Trophies3rdplace");
					}
					else
					{
                        _rewardSequenceAudio = InitializeAudioSequence(InitializeAudio("WCU_silver_vinny", AudioType.Vo, AudioRequirement.Required), 
                                                                           _instructions[25]);
                        _rewardGraphic = InitializeGraphic("WC_Trophies2ndplace");
					}

					break;
				case (3):
					_rewardGraphic.Location = new Point(0, 0);
					_currentQuestion.Hide(_soccerBalls);
					HideSoccerInterface();
					HideScoreBoardInterface();

					// The board, scoreboard and question are hidden before the reward sequence
					// plays over the reward graphic.
					StateManager.WaitFor(AudioManager.Play(_rewardSequenceAudio));
					break;
				case (4):
					// LETS_GO_STATE equals 13, so this jumps to interaction 13 and skips the
					// first-place steps 10 to 12.
					StateManager.GoToInteraction(LETS_GO_STATE);
					break;
				case (10):
					_rewardGraphic = InitializeGraphic("WC_Trophies1stplace");
					break;
				case (11):
					_currentQuestion.Hide(_soccerBalls);
					HideSoccerInterface();
					HideScoreBoardInterface();
					_rewardGraphic.Location = new Point(0, 0);

					break;
				case (12):
					// First place plays instruction 21 instead of a reward sequence.
					StateManager.WaitFor(AudioManager.Play(_instructions[21]));
					break;
				case (13):
					// The bar leaves with its Let's Go and replays with its Play Again.
					NavBar.EnableButton(NavBarButton.LetsGo, false);
                    // Handlers are attached only on the first reward screen, because _timesThrough
                    // never returns to 0, so a later visit cannot attach them twice.
                    if (_timesThrough == 0)
                    {
                        _instructions[26].Started += (s, e) =>
                            {
                                NavBar.Highlight(NavBarButton.PlayAgain);
                            };
                        _instructions[26].Stopped += (s, e) =>
                            {
                                NavBar.Unhighlight(NavBarButton.PlayAgain);
                            };
                        _instructions[27].Started += (s, e) =>
                            {
                                NavBar.Highlight(NavBarButton.LetsGo);
                            };
                        _instructions[27].Stopped += (s, e) =>
                            {
                                NavBar.Unhighlight(NavBarButton.LetsGo);
                            };
                        _instructions[23].Started += (s, e) =>
                        {
                            NavBar.Highlight(NavBarButton.LetsGo);
                        };
                        _instructions[23].Stopped += (s, e) =>
                        {
                            NavBar.Unhighlight(NavBarButton.LetsGo);
                        };
                    }

                    // After a replay only instruction 23 plays; on the first screen instructions
                    // 26 and 27 play, and their handlers highlight Play Again and then Let's Go.
                    if (_timesThrough >= 1)
						StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instructions[23])));
					else
					{
						NavBar.EnableButton(NavBarButton.PlayAgain, false);
                        StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instructions[26],
                                                                                                  _instructions[27])));
					}

					EnableUserInput(TIMEOUT_TIME, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

        //SlidePieces
        [State(SLIDE_PIECES_STATE)]
        public void State100()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    ShowSoccerInterface();
                    // Sets up the question at _currentQuestionNum, which is 0 on the first play
                    // and 1 after OnPlayAgainButton.
                    _currentQuestion = Questions[_currentQuestionNum];
                    StateManager.WaitFor(_currentQuestion.Setup(SENTENCEPOINT, SOCCERBALLPOINT, _soccerBalls, BALLBUFFER, RandomFactory));
                    break;
                case (1):
                    ShowScoreBoardInterface();

                    // Pushes the pieces offscreen so the next interactions can slide them back:
                    // the scoreboard 300 to the left, the sentence 800 to the left and the balls
                    // 300 down.
                    _scoreboard.ScoreBoardGraphic.Location = new Point(_scoreboard.ScoreBoardGraphic.Location.X - 300,
                                                              _scoreboard.ScoreBoardGraphic.Location.Y);

                    _currentQuestion.Show(_soccerBalls);
					_currentQuestion.SentenceWithBlank.Location = new Point(_currentQuestion.SentenceWithBlank.X - 800,
																			_currentQuestion.SentenceWithBlank.Y);
                    
                    foreach(SoccerBall sb in _soccerBalls)
                    {
                        sb.Location = new Point(sb.Location.X, sb.Location.Y + 300);
                        sb.Ball.Visible = true;
                        sb.Ball.Opacity = 1;
                    }
                    break;
                case (2):

                    // Each ball and the scoreboard slide 300 back over 1000 ms, all started in the
                    // same interaction.
                    foreach (SoccerBall sb in _soccerBalls)
                        StateManager.WaitFor(sb.Ball.SlideTo(new Point(sb.Location.X, sb.Location.Y - 300), 1000));
                    
                    StateManager.WaitFor(_scoreboard.ScoreBoardGraphic.SlideTo(new Point(_scoreboard.ScoreBoardGraphic.Location.X + 300,
                                                              _scoreboard.ScoreBoardGraphic.Location.Y), 1000));
                    break;
                case (3):

                    Rect sentenceRect = _currentQuestion.GetSentenceRect();

                    _sentenceBackground = InitializeRectangleSprite();
                    // The band starts 800 to the left, already at its final opacity of 0.3, and
                    // slides in at interaction 4.
                    _sentenceBackground.Location = new Point(-800,
                                                                sentenceRect.Y - 8);

                    _sentenceBackground.Width = 800;
                    _sentenceBackground.Height = sentenceRect.Height + 16;
                    _sentenceBackground.SetColor(Colors.White);

                    _sentenceBackground.Opacity = .3;
                    break;
                case (4):

                    StateManager.WaitFor(_sentenceBackground.SlideTo(new Point(_sentenceBackground.Location.X + 800,
                                                                        _sentenceBackground.Location.Y), 1000));

                    _currentQuestion.SentenceWithBlank.Opacity = 0;

                    break;
                case (5):
                    // The sentence is moved back 800 while it is invisible and then faded in over
                    // 1000 ms.
                    _currentQuestion.SentenceWithBlank.Location = new Point(_currentQuestion.SentenceWithBlank.Location.X + 800,
                                                                         _currentQuestion.SentenceWithBlank.Location.Y);

                    StateManager.WaitFor(_currentQuestion.SentenceWithBlank.FadeIn(1000));

                    break;
                case (6):
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(Delay(500));
                    break;
                // Question 0 leads into modelling; after a replay this state has already set up
                // question 1, so ANSWER_STATE is entered at interaction 6, past its own fade and
                // setup steps.
                case (7):
                    //Starting up the game
                    if (_currentQuestionNum <= 0)
                        StateManager.GoToState(MODELLING_STATE);
                    else
                        StateManager.GoToState(ANSWER_STATE, 6);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Maps "wba_" plus each lower-case target to true, skipping every question whose target
        /// equals question 0's target; Questions must not be empty, and Add throws if two other
        /// questions share a word. Targets cat, dog and sun give the keys wba_dog and wba_sun.
        /// </summary>
        private Dictionary<string, bool> GetSkills()
        {
            Dictionary<string, bool> ds = new Dictionary<string, bool>(Questions.Count);
            string workingWord = Questions[0].Target.GetText().ToLower();
            string word = "";
            for (int i = 0; i < Questions.Count; i++)
            {
                word = Questions[i].Target.GetText().ToLower();
                if (word != workingWord)
                {
                    ds.Add("wba_" + word, true);
                }
            }
            return ds;
        }

        /// <summary>
        /// Highlights the ball, text and bar of each target ball and grays all three parts of every
        /// other ball; ResetSoccerBalls reverses both.
        /// </summary>
        public void AddEmphasisToCorrectAnswer()
        {
            foreach (SoccerBall sb in _soccerBalls)
            {
                if (sb.IsTarget == true)
                {
                    sb.Ball.Highlight();
					sb.BallText.Highlight();
					sb.TextBar.Highlight();
                }
                else
                {
                    sb.Ball.Gray();
                    sb.BallText.Gray();
                    sb.TextBar.Gray();
                }
            }
        }

        public void ResetSoccerBalls()
        {
            foreach(SoccerBall sb in _soccerBalls)
            {
                //Since I don't know which letters (upper or lower case) that are needed, we're going to leave it this way but
                //everything must be set to lower case because that's only way the drag and letter replacement works now.
				sb.BallText.SetText(sb.BallText.GetText().ToLower());
				// Targets lose their highlight and all other balls lose their gray, mirroring
				// AddEmphasisToCorrectAnswer.
				if (sb.IsTarget)
				{
					sb.Ball.Unhighlight();
					sb.BallText.Unhighlight();
					sb.TextBar.Unhighlight();
				}
				else
				{
					sb.Ball.Ungray();;
					sb.BallText.Ungray();
					sb.TextBar.Ungray();
				}
				
            }
        }

		//Init
		public void InitializeSoccerInterface()
		{
			// The background starts hidden; ShowSoccerInterface makes it visible.
			_soccerInterfaceBackground = InitializeGraphic("Background");
			_soccerInterfaceBackground.Visible = false;
			_soccerInterfaceBackground.Location = ORIG;
        }

        public void InitializeScoreBoardInterface()
        {
            // Built from four graphics of the media set; its download goes to StateManager.WaitFor
            // before Setup places it at the origin.
            _scoreboard = new ScoreBoard(Factory.GraphicFactory, MediaSet, "Scoreboard_correct_light", "Scoreboard_incorrect_light",
                                         "Scoreboard", "Scoreboard_neutral_light");
            StateManager.WaitFor(_scoreboard.Download());
            _scoreboard.Setup(SCOREBOARDLOCATION);

        }

		/// <summary>
		/// Creates the three balls, each holding a back-reference in Ball.Vars so the press handler
		/// can find its SoccerBall from the sender; a press records the ball and its return point
		/// and stops its flashing, and a release passes the release point to
		/// HandleResponseToQuestion.
		/// </summary>
		private void SetupSoccerBalls()
		{
			_soccerBalls = new List<SoccerBall>();

			for (int i = 0; i < NUMBEROFSOCCERBALLS; i++)
			{
				SoccerBall soccerBall = new SoccerBall(InitializeGraphic("SoccerBallpng"), InitializeGraphic("YellowBar"));

				soccerBall.Ball.Vars["soccerBallRef"] = soccerBall;
				soccerBall.Ball.PressBegan += (s, e) =>
					{
                        SoccerBall sb = (SoccerBall)(((IGraphic)s).Vars["soccerBallRef"]);
						_soccerBallSelected = sb;
						_selectedSoccerBallOriginalLocationPoint = new Point(sb.Location.X, SOCCERBALLPOINT.Y);
						sb.StopFlashing();
					};

				// Dragging is switched on for the ball graphic; the release point of the drag is
				// what HandleResponseToQuestion tests against the blank.
				soccerBall.Ball.Dragging.IsEnabled = true;
				soccerBall.Ball.PressEnded += (s, e) =>
					{
						HandleResponseToQuestion(e.Point);
					};

				_soccerBalls.Add(soccerBall);
			}
		}
	
		//Show Hide
		public void ShowSoccerInterface()
		{
			// Each part is null-checked because the sentence band may not exist yet and ball parts
			// may be null, for example BallText after OnPlayAgainButton.
			if (_soccerInterfaceBackground != null)
				_soccerInterfaceBackground.Visible = true;
            if (_sentenceBackground != null)
                _sentenceBackground.Visible = true;

			foreach (SoccerBall sb in _soccerBalls)
			{
				if (sb.Ball != null)
					sb.Ball.Visible = true;
				if (sb.TextBar != null)
					sb.TextBar.Visible = true;
				if (sb.BallText != null)
					sb.BallText.Visible = true;
			}
        }

		public void HideSoccerInterface()
		{
			if (_soccerInterfaceBackground != null)
				_soccerInterfaceBackground.Visible = false;
            if (_sentenceBackground != null)
                _sentenceBackground.Visible = false;

			foreach (SoccerBall sb in _soccerBalls)
			{
				if (sb.Ball != null)
					sb.Ball.Visible = false;
				if (sb.TextBar != null)
					sb.TextBar.Visible = false;
				if (sb.BallText != null)
					sb.BallText.Visible = false;
			}
		}

        /// <summary>
        /// Both scoreboard helpers do nothing until InitializeScoreBoardInterface has created the
        /// scoreboard.
        /// </summary>
        public void ShowScoreBoardInterface()
        {
            if (_scoreboard != null)
                _scoreboard.Show();
        }

        public void HideScoreBoardInterface()
        {
            if (_scoreboard != null)
                _scoreboard.Hide();
        }

        //Animations
        #region Animations

        private void ShowCorrectAnimation()
        {
			// Needs _correctVideo loaded and _soccerBallSelected set; the ball fades over one
			// second while the video shows at the origin.
			_correctVideo.Location = ORIG;
			_soccerBallSelected.Ball.FadeOut(1 * 1000);
            _correctVideo.Visible = true;
        }

        private void ShowIncorrectAnimation()
        {
			// Needs _incorrectVideo loaded and a selected ball, which is hidden at once.
			_incorrectVideo.Location = ORIG;
            _soccerBallSelected.Ball.Visible = false;
            _incorrectVideo.Visible = true;
        }
        #endregion

        //Puts the ball to the blank or to the original place
        private void HandleResponseToQuestion(Point pressPoint)
        {
			// A release with no ball pressed does nothing.
			if (_soccerBallSelected != null)
			{
                //Checking the point to see where it was dropped at
				if (_currentQuestion.IsInBlank(pressPoint, BLANK_BUFFER))
				{
					//Capitalize the sentences when needed
					if (_currentQuestion.CurrentSentenceNeedsCapitilizationForAnswer())
					{
                        // Upper-cases the first letter when
                        // CurrentSentenceNeedsCapitilizationForAnswer says so; ResetSoccerBalls
                        // lowers the whole text again afterwards.
                        string capitalized = _soccerBallSelected.BallText.GetText();
						capitalized = capitalized.Substring(0, 1).ToUpper() + capitalized.Substring(1);
						_soccerBallSelected.BallText.SetText(capitalized);
					}

					// The background and input are disabled so no second drop can start while the
					// ball travels.
					_soccerInterfaceBackground.Disable();
					DisableUserInput();

					Rect blankRect = _currentQuestion.GetBlankRect();
					// The word lands at the horizontal centre of the blank, 26 below its top.
					Point target = new Point(blankRect.X + blankRect.Width/2, blankRect.Y + 26);

					//Zindex and dragging
					_soccerBallSelected.TextBar.ChangeParentTo(null, false);
					_soccerBallSelected.BallText.ChangeParentTo(null, false);
                    _soccerBallSelected.Zindex = 0;

					// The word and its bar, just detached from the ball, are placed on the blank
					// while the ball itself flies to the score point.
					_soccerBallSelected.TextBar.Location = new Point(target.X, target.Y);
					_soccerBallSelected.BallText.Location = new Point(target.X, target.Y);

					// MoveCompleted calls GoToAnswerState when the ball arrives and then
					// unsubscribes, so one handler is attached per drop.
					_soccerBallSelected.Ball.MoveCompleted += MoveCompleted;

					// Top-left point that puts the ball's centre at (400, 275).
					Point ballLocation = new Point(SOCCER_BALL_SCORE_X - _soccerBallSelected.Ball.Width/2,
                                               SOCCER_BALL_SCORE_Y - _soccerBallSelected.Ball.Height/2);

                    // The duration is this distance divided by 1.2, measured from the ball's
                    // location to the score point; from (42, 398) the distance is about 378.5,
                    // giving about 315.
                    double distance = Math.Sqrt(Math.Pow((SOCCER_BALL_SCORE_X - _soccerBallSelected.Location.X), 2) +
                                                 Math.Pow((SOCCER_BALL_SCORE_Y - _soccerBallSelected.Location.Y), 2));
                

					_soccerBallSelected.Ball.MoveTo(ballLocation, (float) (distance/BALL_SLIDE_VELOCITY), EaseType.Decelerate);

                    //To make sure that no instructions play anymore
                    AudioManager.InterruptAudioSequence();
				}
                else
					_soccerBallSelected.Location = _selectedSoccerBallOriginalLocationPoint;
			}
        }

        /// <summary>
        /// Picks the result state from the current state and whether the dropped ball is the
        /// target, then detaches itself.
        /// </summary>
        private void MoveCompleted(object sender, EventArgs eventArgs)
        {
            GoToAnswerState(StateManager.State, _soccerBallSelected.IsTarget);
            _soccerBallSelected.Ball.MoveCompleted -= MoveCompleted;
        }

        /// <summary>
        /// With 6 questions: after the modelled one _currentQuestionNum becomes 1, questions 1 to 5
        /// are asked, and after question 5 it becomes 6, so REDO_ANSWER_STATE follows if anything
        /// was missed, otherwise LETS_GO_STATE.
        /// </summary>
        public void GoToNextQuestion(int stateManagerCurrentState)
        {
            _currentQuestionNum++;
            if (stateManagerCurrentState == MODELLING_CORRECT_STATE)
                StateManager.GoToState(ANSWER_STATE);
            else if(stateManagerCurrentState <= CORRECT_ANSWER_STATE && stateManagerCurrentState >= ANSWER_STATE)
            {
                if (_currentQuestionNum < Questions.Count)
                    StateManager.GoToState(ANSWER_STATE);
                else if (MissedQuestions.Count > 0)
                    StateManager.GoToState(REDO_ANSWER_STATE);
                else
                    StateManager.GoToState(LETS_GO_STATE);
            }
            else
            {
                // Further missed questions enter REDO_ANSWER_STATE at interaction 1, so its reset
                // and mastery marking run only once per redo pass.
                if(_currentQuestionNum < MissedQuestions.Count)
                    StateManager.GoToState(REDO_ANSWER_STATE, 1);
                else
                    StateManager.GoToState(LETS_GO_STATE);
            }

        }

        /// <summary>
        /// From modelling, every drop counts as correct; in the first pass and the redo pass, the
        /// result state follows isCorrect.
        /// </summary>
        public void GoToAnswerState(int stateManagerCurrentState, bool isCorrect)
        {
            if (stateManagerCurrentState == MODELLING_STATE)
                StateManager.GoToState(MODELLING_CORRECT_STATE);
            else if(stateManagerCurrentState <= CORRECT_ANSWER_STATE && stateManagerCurrentState >= ANSWER_STATE)
                if (isCorrect)
                    StateManager.GoToState(CORRECT_ANSWER_STATE);
                else
                    StateManager.GoToState(INCORRECT_ANSWER_STATE);
            else
                if (isCorrect)
                    StateManager.GoToState(REDO_CORRECT_ANSWER_STATE);
                else
                    StateManager.GoToState(REDO_INCORRECT_ANSWER_STATE);
        }

        protected override void FinalActivityActions()
        {
            // Hands over the mastery map as last built or changed by the answer and redo states.
            SetMasteryScoresData(_masteryScoresData);
        }

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // While instruction 32 plays in the redo pass, the Listen button stays highlighted;
            // AudioManager_AudioStopped clears it.
            if (StateManager.State == REDO_ANSWER_STATE && e.Audio.Equals(_instructions[32]))
                NavBar.Highlight(NavBarButton.Listen);

            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (StateManager.State == REDO_ANSWER_STATE && e.Audio.Equals(_instructions[32]))
                NavBar.Unhighlight(NavBarButton.Listen);

            base.AudioManager_AudioStopped(sender, e);
        }

		public override void OnListenButton()
		{
			// In the redo pass the Listen button replays the question's full-sentence audio
			// instead of running the base behaviour.
			if (StateManager.State == REDO_ANSWER_STATE)
			{
				AudioManager.Play(_currentQuestion.SentenceWithBlankAudio);
				return;
			}
			base.OnListenButton();
		}

        public override void TimedOut(int timedOutTimes)
        {
            // Passes one more than the count it received to the base handler.
            base.TimedOut (timedOutTimes+1);
        }
		#endregion

        #region OverridableViewControllerMethods

        /// <summary>
        /// Resets the play so SLIDE_PIECES_STATE runs again starting from question 1, so the
        /// modelled question is not repeated and the next drop gives no booster bits.
        /// </summary>
        public override void OnPlayAgainButton()
        {

            AudioManager.InterruptAudioSequence();

            _secondTimePlaying = true;

            // Every ball's BallText is set to null before the current question hides the balls.
            foreach (SoccerBall sb in _soccerBalls)
                sb.BallText = null;

            _currentQuestion.Hide(_soccerBalls);
            _currentQuestion = null;
            NavBar.DisableButton(NavBarButton.LetsGo, true);
            NavBar.DisableButton(NavBarButton.PlayAgain, true);
            DisableUserInput();

            // Starts at 1, which makes SLIDE_PIECES_STATE jump into ANSWER_STATE at interaction 6
            // instead of modelling.
            _currentQuestionNum = 1;


            foreach (WordCupQuestion wq in MissedQuestions)
                wq.AnsweredIncorrectly = false;

            // Set to null so ANSWER_STATE rebuilds it from GetSkills on the next play.
            _masteryScoresData = null;

            _totalCorrect = 0;

            _sentenceBackground.Visible = false;
            _sentenceBackground.Dispose();

            MissedQuestions = new List<WordCupQuestion>();
			// Counts this play as finished, which shortens the spoken directions and the reward
			// screen on the next play.
			_timesThrough++;

			_soccerInterfaceBackground.Visible = true;
		    _rewardGraphic.Visible = false;
		    _rewardGraphic.Dispose();

            StateManager.GoToState(SLIDE_PIECES_STATE);

            if (_sentenceBackground != null)
            {
                _sentenceBackground.Visible = false;
                _sentenceBackground.Dispose();
            }
        }
        #endregion
    }
}
