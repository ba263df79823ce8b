/*
 * Abstract quiz activities built on a numbered state machine. Each [State] method switches on
 * StateManager.Interaction, calling virtual Setup, Layout, Play and Wrapup hooks that subclasses
 * override, and ends with FinishState; the FINISH case then runs a private DoneWith method that
 * picks the next state through StateTransition. The flow runs Intro, optional Instructions and a
 * one-time QuestionSetup, then Question. Subclasses report answers through CorrectResponse or
 * IncorrectResponse, which lead to Correct or Incorrect, and to ForceCorrect once MaxIncorrects
 * misses are reached. Each finished question goes through NextQuestion back to Question until
 * MaxQuestions is reached, then to Outro; each Setup state runs only on its first visit, guarded
 * by private flags.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;

namespace Imagine.Activities.ActivityTemplates
{
    public abstract class BaseTemplateActivity : Activity
    {
        /// <summary>
        /// Sentinel interaction for each state's cleanup case. Because it is negative, it can't
        /// collide with the zero-based steps in the switches or with FinishState's default of -1.
        /// </summary>
        protected const int FINISH = -9999;

        protected BaseTemplateActivity(ActivityDependencies dependencies) : base(dependencies)
        {
        }

        #region Activity methods

        /// <summary>
        /// Always moves to toState. fromState lists the states the caller expects to be leaving,
        /// and a mismatch is only logged as a warning. For example, StateTransition(QUESTION_STATE,
        /// NEXTQUESTION_STATE) called while in state 6 logs a warning and still goes to state 4.
        /// </summary>
        protected void StateTransition(int toState, params int[] fromState)
        {
            // With no fromState values, Any() is false and the check is skipped entirely.
            if (fromState.Any() && !fromState.Contains(StateManager.State))
            {
                LoggingManager.WarnFormat("Possible invalid transition to State {0} from State {1}.", toState, StateManager.State);
            }

            StateManager.GoToState(toState);
        }

        protected void WaitOnInteractions(IEnumerable<WaitEvent[]> interactions)
        {
        }

        /// <summary>
        /// Wraps a params list in an array, so a Play iterator can write yield return
        /// ToWaitArray(a, b).
        /// </summary>
        protected static WaitEvent[] ToWaitArray(params WaitEvent[] waits)
        {
            return waits;
        }

        /// <summary>
        /// With the default -1, jumps to the current state's FINISH interaction, where the switch
        /// runs cleanup and picks the next state. Any other value calls GoToState with that state
        /// and FINISH as the second argument.
        /// </summary>
        protected void FinishState(int state = -1)
        {
            if (state == -1)
            {
                StateManager.GoToInteraction(FINISH);
            }
            else
            {
                StateManager.GoToState(state, FINISH);
            }
        }

        #endregion

        #region Virtual method implementations

        /// <summary>
        /// Hook run from OnLetsGoButton before the base handler; empty unless overridden.
        /// </summary>
        protected virtual void CleanupActivity()
        {
        }

        /// <summary>
        /// Called in <see cref="BaseQuizActivity.State_Intro"/> and added to <see cref="Activity.MediaSet"/>.  Do not move or remove.
        /// </summary>
        protected virtual TaskWaitEvent<IMediaSet>[] LoadMediaSetsForActivity()
        {
            // An empty array makes State_Intro wait on nothing at interaction 0 and merge no
            // records at interaction 1.
            return new TaskWaitEvent<IMediaSet>[0];
        }

        /// <summary>
        /// Order matters here: subclass cleanup runs before the base Activity handles the button.
        /// </summary>
        public override void OnLetsGoButton()
        {
            CleanupActivity();
            base.OnLetsGoButton();
        }

        #endregion
    }

    /// <summary>
    /// A general quiz template class with slots for Intro, Question and Correct.
    /// </summary>
    public abstract class BaseQuizActivity : BaseTemplateActivity
    {
        #region States and Interactions

        /// <summary>
        /// State numbers used by the [State] attributes and StateTransition. FORCECORRECT_STATE
        /// also serves as an interaction number in the Play loops below, where its value of 10
        /// matches the case 10 wrap-up.
        /// </summary>
        protected const int INTRO_STATE = 1;
        protected const int INSTRUCT_STATE = 2;
        protected const int QUESTIONSETUP_STATE = 3;
        protected const int QUESTION_STATE = 4;
        protected const int CORRECTSETUP_STATE = 5;
        protected const int CORRECT_STATE = 6;
        protected const int INCORRECTSETUP_STATE = 7;
        protected const int INCORRECT_STATE = 8;
        protected const int FORCECORRECTSETUP_STATE = 9;
        protected const int FORCECORRECT_STATE = 10;
        protected const int NEXTQUESTIONSETUP_STATE = 11;
        protected const int NEXTQUESTION_STATE = 12;
        protected const int OUTRO_STATE = 13;

        /// <summary>
        /// Number of questions per run. DoneWithQuestion goes to Outro once CurrQuestion reaches
        /// it, so a value of 0 or 1 both end after the first finished question.
        /// </summary>
        protected virtual int MaxQuestions { get; set; }

        /// <summary>
        /// Zero-based index of the current question. StartFirstQuestion resets it and only
        /// DoneWithQuestion advances it.
        /// </summary>
        protected int CurrQuestion { get; private set; }

        /// <summary>
        /// Misses allowed before ForceCorrect. Left at the int default of 0, the first miss already
        /// leads to ForceCorrect, because CurrIncorrects becomes 1 and 1 &gt;= 0.
        /// </summary>
        protected int MaxIncorrects;
        /// <summary>
        /// Misses on the current question. GoToIncorrect raises it; StartFirstQuestion and
        /// DoneWithQuestion reset it to 0.
        /// </summary>
        protected int CurrIncorrects { get; private set; }

        /// <summary>
        /// When false, the default, DoneWithIntro skips INSTRUCT_STATE and goes straight to
        /// QUESTIONSETUP_STATE.
        /// </summary>
        protected virtual bool PlayInstructions { get { return false; } }
        #endregion

        #region Fields

        /// <summary>
        /// Controls whether CorrectSetup has already been completed and thus can be skipped in the future.
        /// </summary>
        private bool _correctSetup;

        /// <summary>
        /// Controls whether IncorrectSetup has been completed.
        /// </summary>
        private bool _incorrectSetup;

        /// <summary>
        /// Controls whether ForceCorrectSetup has been completed.
        /// </summary>
        private bool _forcecorrectSetup;

        /// <summary>
        /// Set once NextQuestionSetup has finished, so later questions go directly to
        /// NEXTQUESTION_STATE.
        /// </summary>
        private bool _nextquestionSetup;

        /// <summary>
        /// Stores the wait events so that the enumerator can be controlled between states.
        /// NOTE: Do not use any logging methods in the IEnumerables!
        /// </summary>
        private IEnumerator<WaitEvent[]> _waits;

        /// <summary>
        /// The media-set loads started at State_Intro interaction 0, kept so that interaction 1 can
        /// read each Value after the waits complete.
        /// </summary>
        private TaskWaitEvent<IMediaSet>[] _mediaWaits;

        #endregion

        /// <summary>
        /// Every setup flag starts false, so each Setup state runs on its first visit only.
        /// </summary>
        protected BaseQuizActivity(ActivityDependencies dependencies) : base(dependencies)
        {
            _correctSetup = false;
            _incorrectSetup = false;
            _forcecorrectSetup = false;
            _nextquestionSetup = false;
        }

        #region Intro

        [State(INTRO_STATE)]
        public virtual void State_Intro()
        {
            // Interactions run 0 to 5: start the media loads, merge them, set up, lay out, play,
            // then wrap up and finish. FINISH cleans up and moves to INSTRUCT_STATE or
            // QUESTIONSETUP_STATE.
            switch (StateManager.Interaction)
            {
                // Download media
                case 0:
                    _mediaWaits = LoadMediaSetsForActivity();
                    // Waits on a copy of the load tasks. Interaction 1 relies on each of them
                    // having produced its Value.
                    StateManager.WaitFor(_mediaWaits.ToArray());
                    break;

                case 1:
                    foreach (var ms in _mediaWaits)
                    {
                        // Merges the records of every loaded set into the activity's MediaSet, so
                        // later states can use them.
                        MediaSet.AddMediaRecords(ms.Value.GetMediaRecords());
                    }
                    break;

                // Load text and media, begin playback
                case 2:
                    // Setup_Intro's waits must complete before Layout_Intro runs at interaction 3.
                    StateManager.WaitFor(Setup_Intro());
                    break;
                case 3:
                    Layout_Intro();
                    break;
                case 4:
                    StateManager.WaitFor(Play_Intro());
                    break;
                case 5:
                    Wrapup_Intro();
                    FinishState();
                    break;

                // Cleanup
                case FINISH:
                    Cleanup_Intro();
                    DoneWithIntro();
                    break;

                // Invalid interaction
                default:
                    // An interaction number with no case is repeated instead of advanced; the
                    // other states handle it the same way.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected virtual WaitEvent[] Setup_Intro()
        {
            return new WaitEvent[0];
        }

        protected virtual void Layout_Intro()
        { }

        protected virtual WaitEvent[] Play_Intro()
        {
            return new WaitEvent[0];
        }

        protected virtual void Wrapup_Intro()
        { }

        protected virtual void Cleanup_Intro()
        { }

        #endregion

        #region Instructions

        [State(INSTRUCT_STATE)]
        public virtual void State_Instructions()
        {
            // Reached only when PlayInstructions is true. It follows the same set up, lay out,
            // play and wrap-up order as Intro, without the media download.
            switch (StateManager.Interaction)
            {
                // Load text and media, begin playback
                case 0:
                    StateManager.WaitFor(Setup_Instructions());
                    
                    break;
                case 1:
                    Layout_Instructions();
                    break;
                case 2:
                    StateManager.WaitFor(Play_Instructions());
                    break;
                case 3:
                    Wrapup_Instructions();
                    FinishState();
                    break;

                // Cleanup
                case FINISH:
                    Cleanup_Instructions();
                    DoneWithInstructions();
                    break;

                // Invalid interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected virtual WaitEvent[] Setup_Instructions()
        {
            return new WaitEvent[0];
        }

        protected virtual void Layout_Instructions()
        { }

        protected virtual WaitEvent[] Play_Instructions()
        {
            return new WaitEvent[0];
        }

        protected virtual void Wrapup_Instructions()
        { }

        protected virtual void Cleanup_Instructions()
        { }

        #endregion

        #region Question

        [State(QUESTIONSETUP_STATE)]
        public virtual void State_QuestionSetup()
        {
            // Runs once per activity. DoneWithQuestionDownload resets the counters and moves to
            // QUESTION_STATE, and no other transition targets this state.
            switch (StateManager.Interaction)
            {
                // Download media            
                case 0:
                    StateManager.WaitFor(FirstTimeSetup_Question());
                    break;
                case 1:
                    FirstTimeLayout_Question();
                    break;
                case 2:
                    FinishState();
                    break;

                // Cleanup
                case FINISH:
                    DoneWithQuestionDownload();
                    break;

                // Invalid interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(QUESTION_STATE)]
        public virtual void State_Question()
        {
            // Interaction 2 starts the Play_Question iterator, and interactions 3 to 5 form a loop
            // that waits on each yielded array in turn. For example, an iterator yielding two
            // arrays runs 3, 4, 5, 3, 4, 5; on the next pass, 3 finds it exhausted and jumps to
            // 10.
            switch (StateManager.Interaction)
            {
                // Load text and media, begin playback
                case 0:
                    StateManager.WaitFor(Setup_Question());
                    break;
                case 1:
                    Layout_Question();
                    break;
                case 2:
                    // _waits is shared with the Correct and Incorrect states, which each overwrite
                    // it at their own interaction 2.
                    _waits = Play_Question().GetEnumerator();
                    break;
                case 3:
                    if (!_waits.MoveNext())
                    {
                        // FORCECORRECT_STATE equals 10 here, so this jumps to the case 10 wrap-up
                        // of this same state, not to the ForceCorrect state.
                        StateManager.GoToInteraction(FORCECORRECT_STATE);
                    }
                    break;
                case 4:
                    // Current is the array produced by the MoveNext call at interaction 3.
                    StateManager.WaitFor(_waits.Current);
                    break;
                case 5:
                    // Returns to 3 to advance the iterator after the current wait has completed.
                    StateManager.GoToInteraction(3);
                    break;
                case 10:
                    Wrapup_Question();
                    FinishState();
                    break;
            
                // Cleanup
                case FINISH:
                    // FINISH only re-enables input and makes no transition. Leaving this state is
                    // left to CorrectResponse or IncorrectResponse.
                    EnableUserInput();
                    break;

                // Invalid interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected virtual WaitEvent[] FirstTimeSetup_Question()
        {
            return new WaitEvent[0];
        }

        protected virtual void FirstTimeLayout_Question()
        { }

        protected virtual WaitEvent[] Setup_Question()
        {
            return new WaitEvent[0];
        }

        protected virtual void Layout_Question()
        { }

        protected virtual IEnumerable<WaitEvent[]> Play_Question()
        {
            // Yields a single empty array, so the loop waits once on nothing before reaching the
            // wrap-up.
            yield return new WaitEvent[0];
        }

        protected virtual void Wrapup_Question()
        { }

        #endregion

        #region CorrectResponse

        [State(CORRECTSETUP_STATE)]
        public virtual void State_CorrectSetup()
        {
            switch (StateManager.Interaction)
            {
                // Disable input, begin download
                case 0:
                    // Input stays off during the download; a later FINISH that calls
                    // EnableUserInput turns it back on.
                    DisableUserInput();
                    StateManager.WaitFor(FirstTimeSetup_Correct());
                    break;
                case 1:
                    FirstTimeLayout_Correct();
                    break;
                case 2:
                    FinishState();
                    break;

                // Finish state
                case FINISH:
                    // Sets _correctSetup, so later correct answers skip this state.
                    DoneWithCorrectDownload();
                    break;

                // Invalid interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CORRECT_STATE)]
        public virtual void State_Correct()
        {
            switch (StateManager.Interaction)
            {
                // Disable input, begin playback
                case 0:
                    DisableUserInput();
                    StateManager.WaitFor(Setup_Correct());
                    break;
                case 1:
                    Layout_Correct();
                    break;
                case 2:
                    // Same iterator loop as State_Question, driven by Play_Correct; exhaustion
                    // also lands on case 10.
                    _waits = Play_Correct().GetEnumerator();
                    break;
                case 3:
                    if (!_waits.MoveNext())
                    {
                        StateManager.GoToInteraction(FORCECORRECT_STATE);
                    }
                    break;
                case 4:
                    StateManager.WaitFor(_waits.Current);
                    break;
                case 5:
                    StateManager.GoToInteraction(3);
                    break;
                case 10:
                    Wrapup_Correct();
                    FinishState();
                    break;

                // Finish state
                case FINISH:
                    // Moves on to the next question or to the outro.
                    DoneWithCorrect();
                    break;

                // Invalid interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected virtual WaitEvent[] FirstTimeSetup_Correct()
        {
            return new WaitEvent[0];
        }

        protected virtual void FirstTimeLayout_Correct()
        { }

        protected virtual WaitEvent[] Setup_Correct()
        {
            return new WaitEvent[0];
        }

        protected virtual void Layout_Correct()
        { }

        protected virtual IEnumerable<WaitEvent[]> Play_Correct()
        {
            yield return new WaitEvent[0];
        }

        protected virtual void Wrapup_Correct()
        { }

        #endregion

        #region IncorrectResponse

        [State(INCORRECTSETUP_STATE)]
        public virtual void State_IncorrectSetup()
        {
            switch (StateManager.Interaction)
            {
                // Disable input, begin download
                case 0:
                    DisableUserInput();
                    // Runs only on the first miss of the activity, after which _incorrectSetup is
                    // set.
                    StateManager.WaitFor(FirstTimeSetup_Incorrect());
                    break;
                case 1:
                    FirstTimeLayout_Incorrect();
                    break;
                case 2:
                    FinishState();
                    break;

                // Finish state
                case FINISH:
                    DoneWithIncorrectDownload();
                    break;

                // Invalid interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(INCORRECT_STATE)]
        public virtual void State_Incorrect()
        {
            switch (StateManager.Interaction)
            {
                // Disable input, begin playback
                case 0:
                    DisableUserInput();
                    StateManager.WaitFor(Setup_Incorrect());
                    break;
                case 1:
                    Layout_Incorrect();
                    break;
                case 2:
                    // Same iterator loop as State_Question, driven by Play_Incorrect.
                    _waits = Play_Incorrect().GetEnumerator();
                    break;
                case 3:
                    if (!_waits.MoveNext())
                    {
                        StateManager.GoToInteraction(FORCECORRECT_STATE);
                    }
                    break;
                case 4:
                    StateManager.WaitFor(_waits.Current);
                    break;
                case 5:
                    StateManager.GoToInteraction(3);
                    break;
                case 10:
                    Wrapup_Incorrect();
                    FinishState();
                    break;

                // Finish state
                case FINISH:
                    // Either re-enables input for another try or, at MaxIncorrects, moves to
                    // ForceCorrect.
                    DoneWithIncorrect();
                    break;

                // Invalid interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected virtual WaitEvent[] FirstTimeSetup_Incorrect()
        {
            return new WaitEvent[0];
        }

        protected virtual void FirstTimeLayout_Incorrect()
        { }

        protected virtual WaitEvent[] Setup_Incorrect()
        {
            return new WaitEvent[0];
        }

        protected virtual void Layout_Incorrect()
        { }

        protected virtual IEnumerable<WaitEvent[]> Play_Incorrect()
        {
            yield return new WaitEvent[0];
        }

        protected virtual void Wrapup_Incorrect()
        { }

        #endregion

        #region ForceCorrect
        
        /// <summary>
        /// Shows the correct response at the end of the trial.
        /// </summary>
        [State(FORCECORRECTSETUP_STATE)]
        public virtual void State_ForceCorrectSetup()
        {
            switch (StateManager.Interaction)
            {
                // Disable input, begin download
                case 0:
                    DisableUserInput();
                    // Runs only on the first forced answer of the activity, after which
                    // _forcecorrectSetup is set.
                    StateManager.WaitFor(FirstTimeSetup_ForceCorrect());
                    break;
                case 1:
                    FirstTimeLayout_ForceCorrect() ;
                    break;
                case 2:
                    FinishState();
                    break;

                // Finish state
                case FINISH:
                    DoneWithForceCorrectDownload();
                    break;

                // Invalid interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The force correct happens after the second (or max'th) incorrect response.
        /// </summary>
        [State(FORCECORRECT_STATE)]
        public virtual void State_ForceCorrect()
        {
            // Unlike Question, Correct and Incorrect, this state waits on a single array from
            // Play_ForceCorrect instead of an iterator.
            switch (StateManager.Interaction)
            {
                // Disable input, begin playback
                case 0:
                    DisableUserInput();
                    StateManager.WaitFor(Setup_ForceCorrect());
                    break;
                case 1:
                    Layout_ForceCorrect();
                    break;
                case 2:
                    StateManager.WaitFor(Play_ForceCorrect());
                    break;
                case 3:
                    Wrapup_ForceCorrect();
                    FinishState();
                    break;

                // Finish state
                case FINISH:
                    // Ends the question the same way a correct answer does.
                    DoneWithForceCorrect();
                    break;

                // Invalid interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected virtual WaitEvent[] FirstTimeSetup_ForceCorrect()
        {
            return new WaitEvent[0];
        }

        protected virtual void FirstTimeLayout_ForceCorrect()
        { }

        protected virtual WaitEvent[] Setup_ForceCorrect()
        {
            return new WaitEvent[0];
        }

        protected virtual void Layout_ForceCorrect()
        {
        }

        protected virtual WaitEvent[] Play_ForceCorrect()
        {
            return new WaitEvent[0];
        }

        protected virtual void Wrapup_ForceCorrect()
        { }

        #endregion

        #region NextQuestion

        [State(NEXTQUESTIONSETUP_STATE)]
        public virtual void State_NextQuestionSetup()
        {
            switch (StateManager.Interaction)
            {
                // Begin download
                case 0:
                    // Runs before the second question only; later questions find
                    // _nextquestionSetup set and skip this state.
                    StateManager.WaitFor(FirstTimeSetup_NextQuestion());
                    break;
                case 1:
                    FirstTimeLayout_NextQuestion();
                    break;
                case 2:
                    FinishState();
                    break;

                // Finish state
                case FINISH:
                    DoneWithNextQuestionDownload();
                    break;

                // Invalid interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(NEXTQUESTION_STATE)]
        public virtual void State_NextQuestion()
        {
            switch (StateManager.Interaction)
            {
                // Begin playback
                case 0:
                    StateManager.WaitFor(Setup_NextQuestion());
                    break;
                case 1:
                    Layout_NextQuestion();
                    break;
                case 2:
                    StateManager.WaitFor(Play_NextQuestion());
                    break;
                case 3:
                    Wrapup_NextQuestion();
                    FinishState();
                    break;

                // Finish state
                case FINISH:
                    // Returns to QUESTION_STATE. CurrQuestion was already advanced in
                    // DoneWithQuestion.
                    DoneWithNextQuestion();
                    break;

                // Invalid interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected virtual WaitEvent[] FirstTimeSetup_NextQuestion()
        {
            return new WaitEvent[0];
        }

        protected virtual void FirstTimeLayout_NextQuestion()
        { }

        protected virtual WaitEvent[] Setup_NextQuestion()
        {
            return new WaitEvent[0];
        }

        protected virtual void Layout_NextQuestion()
        { }

        protected virtual WaitEvent[] Play_NextQuestion()
        {
            return new WaitEvent[0];
        }

        protected virtual void Wrapup_NextQuestion()
        { }

        #endregion

        #region Outro

        [State(OUTRO_STATE)]
        public virtual void State_Outro()
        {
            // Interaction 0 waits on one combined setup for both the outro and the LetsGo prompt,
            // which are played at 2 and 3.
            switch (StateManager.Interaction)
            {
                // Begin download
                case 0:
                    StateManager.WaitFor(Setup_OutroAndLetsGo());
                    break;
                case 1:
                    Layout_Outro();
                    break;
                case 2:
                    StateManager.WaitFor(Play_Outro());
                    break;
                case 3:
                    // Passes false for the LetsGo button before playing its prompt. FINISH then
                    // re-enables user input and makes no transition.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    StateManager.WaitFor(Play_LetsGo());
                    break;
                case 4:                    
                    Wrapup_Outro();
                    FinishState();
                    break;

                // Cleanup
                case FINISH:
                    EnableUserInput();
                    break;

                // Invalid interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected virtual WaitEvent[] Setup_OutroAndLetsGo()
        {
            return new WaitEvent[0];
        }

        protected virtual void Layout_Outro()
        { }

        protected virtual WaitEvent[] Play_Outro()
        {
            return new WaitEvent[0];
        }

        protected virtual WaitEvent[] Play_LetsGo()
        {
            return new WaitEvent[0];
        }

        protected virtual void Wrapup_Outro()
        { }

        #endregion

        #region ActivityMethodImplementations

        private void DoneWithIntro()
        {
            if (PlayInstructions)
            {
                StateTransition(INSTRUCT_STATE, INTRO_STATE);
            }
            else
            {
                StateTransition(QUESTIONSETUP_STATE, INTRO_STATE);
            }
        }

        /// <summary>
        /// Because QuestionSetup is entered only once, this is the only path to StartFirstQuestion.
        /// </summary>
        private void DoneWithQuestionDownload()
        {
            StartFirstQuestion();
        }

        private void DoneWithInstructions()
        {
            StateTransition(QUESTIONSETUP_STATE, INSTRUCT_STATE);
        }

        #region Question transition

        private void StartFirstQuestion()
        {
            // Both counters are reset here so that a run starts from question 0 with no misses.
            CurrQuestion = 0;
            CurrIncorrects = 0;
            StateTransition(QUESTION_STATE, QUESTIONSETUP_STATE);
        }

        // void Play_Question -> CorrectResponse
        // Calls CorrectSetup state if not run already, else goes to Correct
        private void GoToCorrect()
        {
            // Question and Incorrect are both listed as expected states, so a correct answer
            // reported during incorrect feedback logs no warning.
            if (_correctSetup)
            {
                StateTransition(CORRECT_STATE, QUESTION_STATE, INCORRECT_STATE);
            }
            else
            {
                StateTransition(CORRECTSETUP_STATE, QUESTION_STATE, INCORRECT_STATE);
            }
        }

        private void DoneWithCorrectDownload()
        {
            _correctSetup = true;
            StateTransition(CORRECT_STATE, CORRECTSETUP_STATE);
        }

        private void DoneWithCorrect()
        {
            DoneWithQuestion();
        }

        // void Play_Question -> IncorrectResponse
        // Calls IncorrectSetup state if not run already, else goes to Incorrect
        private void GoToIncorrect()
        {
            // Counted before the transition, so DoneWithIncorrect compares the updated total. With
            // MaxIncorrects at 2, the first miss makes it 1 and input is re-enabled; the second
            // makes it 2 and leads to ForceCorrect.
            CurrIncorrects++;

            if (_incorrectSetup)
            {
                // INCORRECT_STATE is listed as an expected state, so a miss reported during
                // incorrect feedback re-enters it without a warning.
                StateTransition(INCORRECT_STATE, INCORRECT_STATE, QUESTION_STATE);
            }
            else
            {
                StateTransition(INCORRECTSETUP_STATE, QUESTION_STATE);
            }
        }

        private void DoneWithIncorrectDownload()
        {
            _incorrectSetup = true;
            StateTransition(INCORRECT_STATE, INCORRECTSETUP_STATE);
        }

        private void DoneWithIncorrect()
        {
            if (CurrIncorrects >= MaxIncorrects)
            {
                // The first forced answer goes through FORCECORRECTSETUP_STATE; later ones go
                // straight to FORCECORRECT_STATE.
                if (_forcecorrectSetup)
                {
                    StateTransition(FORCECORRECT_STATE, INCORRECT_STATE);
                }
                else
                {
                    StateTransition(FORCECORRECTSETUP_STATE, INCORRECT_STATE);
                }
            }
            else
            {
                // Under the limit there is no transition; input returns so the user can answer
                // again.
                EnableUserInput();
            }
        }
        
        private void DoneWithForceCorrectDownload()
        {
            _forcecorrectSetup = true;
            StateTransition(FORCECORRECT_STATE, FORCECORRECTSETUP_STATE);
        }

        private void DoneWithForceCorrect()
        {
            DoneWithQuestion();
        }

        private void DoneWithQuestion()
        {
            // Reset here so the next question starts with no misses, however this one ended.
            CurrIncorrects = 0;

            // Pre-increment: with MaxQuestions at 3, finishing questions 0, 1 and 2 leaves
            // CurrQuestion at 3 and goes to Outro.
            if (++CurrQuestion >= MaxQuestions)
            {
                StateTransition(OUTRO_STATE, CORRECT_STATE, FORCECORRECT_STATE);
            }
            else
            {
                if (_nextquestionSetup)
                {
                    StateTransition(NEXTQUESTION_STATE, CORRECT_STATE, FORCECORRECT_STATE);
                }
                else
                {
                    StateTransition(NEXTQUESTIONSETUP_STATE, CORRECT_STATE, FORCECORRECT_STATE);
                }
            }
        }

        private void DoneWithNextQuestionDownload()
        {
            _nextquestionSetup = true;
            StateTransition(NEXTQUESTION_STATE, NEXTQUESTIONSETUP_STATE);
        }

        private void DoneWithNextQuestion()
        {
            StateTransition(QUESTION_STATE, NEXTQUESTION_STATE);
        }

        #endregion

        /// <summary>
        /// Entry point for subclasses to report a correct answer. It picks CORRECTSETUP_STATE on
        /// the first call and CORRECT_STATE afterwards.
        /// </summary>
        protected void CorrectResponse()
        {
            GoToCorrect();
        }

        /// <summary>
        /// Entry point for subclasses to report a miss. It raises CurrIncorrects and picks
        /// INCORRECTSETUP_STATE on the first call and INCORRECT_STATE afterwards.
        /// </summary>
        protected void IncorrectResponse()
        {
            GoToIncorrect();
        }

        #endregion
    }
}
