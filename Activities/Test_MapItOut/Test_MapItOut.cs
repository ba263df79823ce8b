/*
 * Runs the MapItOut lesson under automated test by subclassing it and overriding each lesson state
 * with a method that runs the lesson's own logic and then performs scripted input for the
 * interaction step that was current on entry. The constructor registers the object with the
 * automation harness and fills its Flow list with the states a run of this data set and test mode
 * should visit, and each state's interaction 0 reports its visit against that list. Private fields
 * carry the run from state to state: the answer policy fixed in Router, the expected outcome set
 * before each submission, a two-step click latch, a story-piece index and the overall verdict.
 * Answer states set the expectation, feedback states compare it with where the lesson actually
 * went, and the LetsGo state for the data set adds the end-of-run flow check and posts the verdict
 * once. All clicks go through ClickPic, which takes two calls per click, so every scripted step is
 * written to be called repeatedly until it finishes.
 */
using System;
using Imagine.Activities.MapItOut;
using Imagine.Automation;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_MapItOut
{
    /// <summary>
    /// The class is picked up as an automated activity test and runs once per listed mode. In
    /// develop mode it answers every question correctly. In publish mode it first answers wrongly,
    /// so the incorrect and force-correct branches are also exercised.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.develop)]
    [AutomationMode(TestModes.publish)]
    public class Test_MapItOut : MapItOut.MapItOut
    {
        /// <summary>
        /// Position in test_smallPieces of the next story piece to click. It only advances after
        /// ClickPic reports a finished press-and-release. This lets a piece that has not been fully
        /// clicked yet be retried on the next call.
        /// </summary>
        private int _pieceToClickIndex;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Automation harness from the constructor. Every state goes through it for the stop check,
        /// the flow checks, both kinds of error logging and the final post, and all mouse input
        /// goes through its Controller.
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Taken from the lesson's dependencies rather than from the harness, so the test's
        /// progress lines and failure messages go to the lesson's logger.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Set once the final result has been posted in a LetsGo state. Later passes through that
        /// state then move on instead of posting the result a second time.
        /// </summary>
        private bool _posted;
        
        /// <summary>
        /// Whether this run is meant to give correct answers. It is set from the test mode when the
        /// Router state first runs: true for develop, false for publish. Every answer state reads
        /// it to pick which choice to click.
        /// </summary>
        private bool _answerCorrect;
        /// <summary>
        /// Two-step answer latch. False means the answer choice still has to be clicked. True means
        /// the choice has been clicked and the decision button is next. It returns to false once
        /// the decision button click completes.
        /// </summary>
        private bool _pressedSelection;
        /// <summary>
        /// Starts at -1 so no switch case matches until a state has copied the real interaction
        /// number from the state manager.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Overall verdict. It starts true and is only ever cleared, whenever a feedback state
        /// disagrees with the answer the test gave. It is handed to VerifyFlowAtEnd and then posted
        /// as the final result.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// The outcome the lesson should report for the answer just submitted. The Correct* states
        /// fail the test when it is false. The Incorrect* states fail the test when it is true. It
        /// must therefore be set before the decision button is pressed.
        /// </summary>
        private bool _correctAnswerExpected = true;
        
        /// <summary>
        /// The expected flow is built here once per test object, from base.DataSet as it stands
        /// right after the base constructor returns and from the harness's TestMode. Worked counts:
        /// data set 1, 3, 5 or 7 expects 14 entries in develop mode (1.0, its closing state and
        /// twelve lesson states) and 17 in publish mode; an even data set expects 4 in develop and
        /// 6 in publish; any other value expects only 1.0 and 1600.0.
        /// </summary>
        public Test_MapItOut(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;

            // Registration has to happen before the flow list is filled, because the Flow entries
            // below belong to the automation set up for this activity.
            _automation.SetupAutomation(this);
            // Each flow entry is a state number written as "state.interaction", and only
            // interaction 0 is recorded. For example, state 1600 becomes "1600.0". These strings
            // are what VerifyFlow and VerifyFlowAtEnd compare the visited states against. Because
            // of that, the numbers here must stay in step with the State attributes on the
            // methods.
            _automation.Flow.Add(string.Format("{0}.0", 1));
            // Chooses the closing LetsGo state the lesson should reach for this data set. Sets 7,
            // 5 and 3 each end in their own LetsGo state (5600, 5500 and 2800). Every other data
            // set, including 1, 2, 4, 6 and 8, shares 1600.
            switch(base.DataSet)
            {
                // 5600 is the state of LetsGoState4, so for data set 7 that method is the one that
                // folds in the end-of-run flow check and posts the final result.
                case 7:
                    _automation.Flow.Add(string.Format("{0}.0", 5600));
                break;
                // 5500 is the state of LetsGoState3, which does the posting for data set 5.
                case 5:
                    _automation.Flow.Add(string.Format("{0}.0", 5500));
                break;
                // 2800 is the state of LetsGoState2, which does the posting for data set 3.
                case 3:
                    _automation.Flow.Add(string.Format("{0}.0", 2800));
                break;
                // The shared LetsGoState (1600) closes data set 1 and the even TTC sets. A data
                // set that none of the if-blocks below handles, such as 0 or 9, still lands here
                // and ends up with a two-entry flow.
                default:
                    _automation.Flow.Add(string.Format("{0}.0", 1600));
                break;
            }

            // Data set 1 is the story-piece lesson: explain, explore, read, fill in a piece, then
            // answer a second kind of question. The three publish-only states (600, 700, 1000) are
            // the wrong-answer and force-correct screens. They are only expected when the test
            // answers wrongly on purpose.
            if(base.DataSet == 1)
            {
                // The twelve data-set-1 states expected in every mode: 100 to 230 are the opening
                // and the explain-and-explore steps, 300 is the reading, 400 and 500 the fill-in
                // and first answer, 800 its correct feedback, 900 and 930 the bubble question, and
                // 1100 that question's correct feedback.
                _automation.Flow.Add(string.Format("{0}.0", 100));
                _automation.Flow.Add(string.Format("{0}.0", 200));
                _automation.Flow.Add(string.Format("{0}.0", 210));
                _automation.Flow.Add(string.Format("{0}.0", 220));
                _automation.Flow.Add(string.Format("{0}.0", 230));
                _automation.Flow.Add(string.Format("{0}.0", 300));
                _automation.Flow.Add(string.Format("{0}.0", 400));
                _automation.Flow.Add(string.Format("{0}.0", 500));
                _automation.Flow.Add(string.Format("{0}.0", 800));
                _automation.Flow.Add(string.Format("{0}.0", 900));
                _automation.Flow.Add(string.Format("{0}.0", 930));
                _automation.Flow.Add(string.Format("{0}.0", 1100));
                // Only publish mode answers wrongly, so only publish mode should reach the
                // incorrect and forced-correct feedback states. Adding them in develop mode would
                // make the end-of-run flow check fail.
                if (_automation.TestMode == TestModes.publish)
                {
                    // 600 is IncorrectPiece, 700 ForceCorrectPiece and 1000 IncorrectAnother, the
                    // three data-set-1 methods whose scripted steps only make sense after a wrong
                    // submission.
                    _automation.Flow.Add(string.Format("{0}.0", 600));
                    _automation.Flow.Add(string.Format("{0}.0", 700));
                    _automation.Flow.Add(string.Format("{0}.0", 1000));
                }
            }
            // The even data sets use the TTC question path instead of the story-map steps. In
            // publish mode the test gives two wrong answers before the right one, so both the
            // first-incorrect state (1300) and the second-incorrect state (1400) are expected.
            if(base.DataSet == 2
                || base.DataSet == 4
                || base.DataSet == 6
                || base.DataSet == 8)
            {

                // 1200 is TTCIntro and 1500 TTCCorrect. A develop run answers correctly at the
                // first try, so only these two are added between the opening and closing entries.
                _automation.Flow.Add(string.Format("{0}.0", 1200));
                _automation.Flow.Add(string.Format("{0}.0", 1500));
                if (_automation.TestMode == TestModes.publish)
                {
                    // 1300 is TTCFirstIncorrect and 1400 TTCSecondIncorrect. A publish run reaches
                    // them by submitting GetTTCIncorrect1 in state 1200 and then GetTTCIncorrect2
                    // in state 1300, before the correct bubble in state 1400.
                    _automation.Flow.Add(string.Format("{0}.0", 1300));
                    _automation.Flow.Add(string.Format("{0}.0", 1400));
                }
            }
            // Data set 3 follows the same step pattern as data set 1, using the 1700 to 2700 state
            // range. Its publish-only states are 2200, 2300 and 2600.
            if(base.DataSet == 3)
            {
                // These are the states of the methods whose names end in 2, from State1_2 (1700)
                // to CorrectAnother2 (2700), taking the same roles in the same order as data set
                // 1's 100 to 1100.
                _automation.Flow.Add(string.Format("{0}.0", 1700));
                _automation.Flow.Add(string.Format("{0}.0", 1800));
                _automation.Flow.Add(string.Format("{0}.0", 1810));
                _automation.Flow.Add(string.Format("{0}.0", 1820));
                _automation.Flow.Add(string.Format("{0}.0", 1830));
                _automation.Flow.Add(string.Format("{0}.0", 1900));
                _automation.Flow.Add(string.Format("{0}.0", 2000));
                _automation.Flow.Add(string.Format("{0}.0", 2100));
                _automation.Flow.Add(string.Format("{0}.0", 2400));
                _automation.Flow.Add(string.Format("{0}.0", 2500));
                _automation.Flow.Add(string.Format("{0}.0", 2530));
                _automation.Flow.Add(string.Format("{0}.0", 2700));

                if (_automation.TestMode == TestModes.publish)
                {
                    // IncorrectPiece2, ForceCorrectPiece2 and IncorrectAnother2, the data-set-3
                    // states that follow a wrong submission.
                    _automation.Flow.Add(string.Format("{0}.0", 2200));
                    _automation.Flow.Add(string.Format("{0}.0", 2300));
                    _automation.Flow.Add(string.Format("{0}.0", 2600));
                }
            }
            // Data set 5 follows the same pattern in the 3300 to 4300 range. Its publish-only
            // states are 3800, 3900 and 4200.
            if(base.DataSet == 5)
            {
                // The methods whose names end in 3 cover these states, from State1_3 (3300)
                // through CorrectAnother3 (4300); this set closes in 5500, chosen by the switch
                // above.
                _automation.Flow.Add(string.Format("{0}.0", 3300));
                _automation.Flow.Add(string.Format("{0}.0", 3400));
                _automation.Flow.Add(string.Format("{0}.0", 3410));
                _automation.Flow.Add(string.Format("{0}.0", 3420));
                _automation.Flow.Add(string.Format("{0}.0", 3430));
                _automation.Flow.Add(string.Format("{0}.0", 3500));
                _automation.Flow.Add(string.Format("{0}.0", 3600));
                _automation.Flow.Add(string.Format("{0}.0", 3700));
                _automation.Flow.Add(string.Format("{0}.0", 4000));
                _automation.Flow.Add(string.Format("{0}.0", 4100));
                _automation.Flow.Add(string.Format("{0}.0", 4130));
                _automation.Flow.Add(string.Format("{0}.0", 4300));

                if (_automation.TestMode == TestModes.publish)
                {
                    // IncorrectPiece3, ForceCorrectPiece3 and IncorrectAnother3, the data-set-5
                    // states that follow a wrong submission.
                    _automation.Flow.Add(string.Format("{0}.0", 3800));
                    _automation.Flow.Add(string.Format("{0}.0", 3900));
                    _automation.Flow.Add(string.Format("{0}.0", 4200));
                }
            }
            // Data set 7 follows the same pattern in the 4400 to 5400 range. Its publish-only
            // states are 4900, 5000 and 5300.
            if(base.DataSet == 7)
            {
                // The methods whose names end in 4 cover these states, from State1_4 (4400)
                // through CorrectAnother4 (5400); this set closes in 5600.
                _automation.Flow.Add(string.Format("{0}.0", 4400));
                _automation.Flow.Add(string.Format("{0}.0", 4500));
                _automation.Flow.Add(string.Format("{0}.0", 4510));
                _automation.Flow.Add(string.Format("{0}.0", 4520));
                _automation.Flow.Add(string.Format("{0}.0", 4530));
                _automation.Flow.Add(string.Format("{0}.0", 4600));
                _automation.Flow.Add(string.Format("{0}.0", 4700));
                _automation.Flow.Add(string.Format("{0}.0", 4800));
                _automation.Flow.Add(string.Format("{0}.0", 5100));
                _automation.Flow.Add(string.Format("{0}.0", 5200));
                _automation.Flow.Add(string.Format("{0}.0", 5230));
                _automation.Flow.Add(string.Format("{0}.0", 5400));

                if (_automation.TestMode == TestModes.publish)
                {
                    // IncorrectPiece4, ForceCorrectPiece4 and IncorrectAnother4, added only for
                    // publish runs of data set 7.
                    _automation.Flow.Add(string.Format("{0}.0", 4900));
                    _automation.Flow.Add(string.Format("{0}.0", 5000));
                    _automation.Flow.Add(string.Format("{0}.0", 5300));
                }
            }
        }

        #region Router

        /// <summary>
        /// Entry state of the lesson. Besides verifying the flow, it decides for the whole run
        /// whether answers will be right or wrong.
        /// </summary>
        [State(1)]
        public void Router()
        {
            // Every state first checks whether the automation has asked to stop. If so, it jumps
            // straight to LetsGo and skips both the base logic and the scripted clicks.
            if (_automation.CheckToEndActivity())
            {
                LetsGo(); 
                return;
            }
            
            // The outer try wraps everything after the stop check, so an exception thrown by the
            // test's own steps is logged and does not propagate to whatever called Router.
            try
            {
                // The interaction number is read before the base state runs. The base call may
                // advance the interaction, and the switch below must act on the step that was
                // current when this call began.
                _currentInteraction = StateManager.Interaction;
                // The starting state is saved here for the same reason. Router may change
                // StateManager.State, so VerifyFlow has to record the state that was actually
                // entered.
                var beginningState = StateManager.State;

                // The inner try keeps an exception from the lesson's own code separate from an
                // exception in the test's own clicking and checks. The two are logged by different
                // methods, and a failure in the lesson does not stop the scripted step below from
                // running.
                try
                {
                    base.Router();
                }
                catch (Exception e)
                {
                    // Logged with StateManager's values read after the failed call. These can
                    // differ from beginningState and _currentInteraction if the lesson had already
                    // moved on before it threw.
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                // Router has scripted work only at interaction 0; at any later step of state 1
                // just the lesson's own code runs.
                switch(_currentInteraction)
                {
                    case 0:
                    // Passing the saved beginningState means the visit is recorded for the state
                    // that was current on entry, normally 1, giving 1.0 to match the first Flow
                    // entry even if base.Router has already switched states.
                    _automation.VerifyFlow(beginningState, _currentInteraction);

                    // A showing UtilBar is disabled at the start, presumably so it cannot sit over
                    // the sprites the test clicks by screen position.
                    if(base.UtilBar.IsShowing == true)
                    {
                        _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                        base.UtilBar.Disable();
                    }

                    // The answer policy is fixed once here, at interaction 0 of the first state,
                    // and every later answer state relies on it. Any other test mode leaves
                    // _answerCorrect at its default of false.
                    if(_automation.TestMode == TestModes.develop)
                    {
                        // This is the only place _answerCorrect is assigned. If state 1 is never
                        // run at interaction 0, the field keeps false and every answer state takes
                        // its wrong-answer branch, exactly as a publish run would.
                        _answerCorrect = true;
                    }
                    else if(_automation.TestMode == TestModes.publish)
                    {
                        _answerCorrect = false;
                    }
                    break;
                }
            }
            catch (Exception e)
            {
                // Failures in VerifyFlow, the UtilBar calls or the logger end up here; the
                // exception is logged with the current state and interaction and the method
                // returns normally.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        
        #region Data Set 1
        #region State1

        /// <summary>
        /// Pass-through state: EmptyAutomationState runs the base state with the standard stop
        /// check, error logging and flow check, and performs no scripted clicks.
        /// </summary>
        [State(100)]
        public void State1()
        {
            // Pass-through for state 100, the first data-set-1 state after the router. base.State1
            // is handed over as a method group, so the helper runs it and no test field is read or
            // changed.
            _automation.EmptyAutomationState(base.State1, StateManager.State, StateManager.Interaction);
        }
        #endregion

        #region ClickAPiece

        /// <summary>
        /// State 200, the first of data set 1's two piece passes. It shares _pieceToClickIndex with
        /// ChoosePieceToAnswer and nothing here rewinds it, so on a test object that has not
        /// clicked pieces yet it starts at the field's initial value of 0.
        /// </summary>
        [State(200)]
        public void ClickAPiece()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Unlike Router, no beginning state is saved here: the VerifyFlow call below reads
                // StateManager.State after base.ClickAPiece has run, so the state recorded is the
                // one the lesson reports at that moment.
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ClickAPiece();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                // Interaction 2 is the step where the lesson waits for story pieces to be clicked.
                // Each call makes progress on at most one piece.
                switch (_currentInteraction)
                {
                    case 0:
                    // On a normal first pass through this state this records 200.0, which matches
                    // the data-set-1 entry added in the constructor.
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;
                    case 2:
                    // The bounds check stops the clicks once every piece has been pressed. Any
                    // further calls at interaction 2 do nothing until the lesson moves on.
                    if(_pieceToClickIndex < base.test_smallPieces.Length)
                    {
                        // The index in the message is zero-based, and each piece is logged twice:
                        // once on the call that presses and once on the call that releases.
                        _logger.Info("           200.1  ##############  CLICKING STORY PIECE - (" + _pieceToClickIndex.ToString() + ")  ##############");
                        // ClickPic needs two calls to finish one click. The index only advances on
                        // the call that releases the button, so the same piece is aimed at again
                        // until its click is complete.
                        if(ClickPic(base.test_smallPieces[_pieceToClickIndex]))
                        {
                            // Worked example: with three pieces, six calls at interaction 2 move
                            // the index 0, 0, 1, 1, 2, 2 and finally to 3, after which the bounds
                            // check makes any further calls at this step do nothing.
                            _pieceToClickIndex++;
                        }
                    }
                    break;
                }
            }
            catch (Exception e)
            {
                // If test_smallPieces is null or a click throws, the error is logged here and
                // _pieceToClickIndex keeps its value, so the same piece is aimed at again on the
                // next call.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region ExplainPiece
        
        /// <summary>
        /// State 210, a pass-through: the lesson's explanation runs with no scripted input and only
        /// the visit is recorded.
        /// </summary>
        [State(210)]
        public void ExplainPiece()
        {
            _automation.EmptyAutomationState(base.ExplainPiece, StateManager.State, StateManager.Interaction);
        }

        #endregion

        #region ExploreMore

        /// <summary>
        /// State 220. Besides the flow check it has one scripted step, at interaction 2, which
        /// calls the lesson's move-on handler in code rather than clicking a sprite through
        /// ClickPic.
        /// </summary>
        [State(220)]
        public void ExploreMore()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ExploreMore();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;
                    // Interaction 2 is where the lesson waits for the move-on button, which is
                    // triggered directly instead of being clicked on screen.
                    case 2:
                    // No latch guards this call, so every pass made while the lesson is still at
                    // interaction 2 calls the handler again.
                    OnMoveOnButton();
                    break;
                }
            }
            catch (Exception e)
            {
                // OnMoveOnButton sits outside the inner try, so an exception it throws is logged
                // here as an automation error rather than as an activity error.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region ExplanationRecap
        
        /// <summary>
        /// State 230, a pass-through that closes the explain-and-explore group before reading
        /// starts in state 300.
        /// </summary>
        [State(230)]
        public void ExplanationRecap()
        {
            _automation.EmptyAutomationState(base.ExplanationRecap, StateManager.State, StateManager.Interaction);
        }

        #endregion

        #region ReadStory
        /// <summary>
        /// State 300, the reading step of data set 1. The only scripted input is the story-map icon
        /// click, and its ClickPic result is not used because no field depends on that click
        /// finishing.
        /// </summary>
        [State(300)]
        public void ReadStory()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ReadStory();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;
                    // Interaction 9 is when the story-map icon becomes clickable in data set 1.
                    // This step number differs by data set: 18 for the 3400 set and 17 for the
                    // 4400 set. No result is checked here, so the state simply calls again on the
                    // next pass if the click has not finished.
                    case 9:
                    // The first call at interaction 9 presses on the icon and the second releases
                    // it; if the lesson is still at step 9 on a third call, the icon is pressed
                    // again.
                    ClickPic(base.test_storyMapIcon);
                    break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region ChoosePieceToAnswer
        /// <summary>
        /// State 400, the fill-in pass. The index rewind at interaction 1 has to come before the
        /// clicking at interaction 2, so if the lesson's step numbers change the two cases must
        /// keep that order.
        /// </summary>
        [State(400)]
        public void ChoosePieceToAnswer()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ChoosePieceToAnswer();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;
                    // The fill-in step reuses _pieceToClickIndex. It is reset to 0 at interaction
                    // 1, before the clicking at interaction 2 starts, so the pieces are walked
                    // from the start again after the earlier ClickAPiece pass.
                    case 1:
                    // Without this the index would still hold the value state 200 left, for
                    // example 3 after three pieces, and the bounds check below would then skip
                    // every piece.
                    _pieceToClickIndex = 0;
                    break;
                    case 2:
                    // Same two-call click pattern as ClickAPiece. The index advances only after a
                    // completed release.
                    if (_pieceToClickIndex < base.test_smallPieces.Length)
                    {
                        _logger.Info("             400.10 ##############  CLICKING STORY PIECE to Fill In - (" + _pieceToClickIndex.ToString() + ")  ##############");
                        if(ClickPic(base.test_smallPieces[_pieceToClickIndex]))
                        {
                            // With four pieces the index reaches 4 after eight calls at
                            // interaction 2, and later calls at this step make no clicks.
                            _pieceToClickIndex++;
                        }
                    }
                    break;
                }
            }
            catch (Exception e)
            {
                // Errors in the fill-in clicks are logged here and the index is left where it was,
                // so the interrupted piece is retried on the next call.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region WaitForAnswerPiece

        /// <summary>
        /// State 500, the first answer of data set 1. It picks an illustration from
        /// test_testIllustrations, records in _correctAnswerExpected what outcome to expect, then
        /// submits through the shared latch; IncorrectPiece (600) or CorrectPiece (800) later
        /// checks that expectation.
        /// </summary>
        [State(500)]
        public void WaitForAnswerPiece()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.WaitForAnswerPiece();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 2 is the answer step. The target is worked out again on every
                    // call, and the same result comes out each time, because it depends only on
                    // the lesson's selected index and which illustrations are enabled.
                    case 2:
                        // test_selectedIndex is the choice this code treats as correct. Picking it
                        // sets _correctAnswerExpected to true.
                        int selectIndex = test_selectedIndex;
                        // Reset on every call before the branch, so a value left by an earlier
                        // question or retry cannot carry into this submission.
                        _correctAnswerExpected = true;
                        if(!_answerCorrect)
                        {
                            // To answer wrongly, the test picks the first enabled illustration
                            // other than the correct one. For example, if the correct index is 0
                            // and illustrations 1 and 2 are enabled, it picks 1.
                            for(int i = 0; i < base.test_testIllustrations.Length; i++ )
                            {
                                // The correct entry is not tested for IsEnabled anywhere in this
                                // state, and a disabled wrong entry is passed over even when it
                                // comes first in the array.
                                if(i != test_selectedIndex && test_testIllustrations[i].IsEnabled)
                                {
                                    selectIndex = i;
                                    break;
                                }
                            }

                            // If no other illustration is enabled, selectIndex stays on the
                            // correct one. In that case the expectation is put back to true, so
                            // the feedback check still matches what will actually be submitted.
                            _correctAnswerExpected = false;
                            // Example: with three illustrations, correct index 0 and only index 0
                            // enabled, the loop finds nothing, selectIndex stays 0 and the
                            // expectation goes back to true. If the array is empty, indexing it
                            // below throws and the outer catch logs the error.
                            if(selectIndex == test_selectedIndex)
                            {
                                _correctAnswerExpected = true;
                            }
                        }

                        // The answer is submitted in two completed clicks: first the choice, then
                        // the decision button. Each ClickPic only reports true on its release
                        // call, so the latch flips once per finished click.
                        if(!_pressedSelection)
                        {
                            // Worked sequence: calls one and two click the chosen illustration and
                            // set the latch; calls three and four click the decision button and
                            // clear it. Four calls at interaction 2 therefore make one submission.
                            if(ClickPic(test_testIllustrations[selectIndex]))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if(ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                    break;
                }
            }
            catch (Exception e)
            {
                // A failed click is logged here and the latch keeps its value, so the next call
                // resumes the same half of the submission instead of starting over.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region Incorrect

        /// <summary>
        /// State 600, expected only in publish runs of data set 1. Its only scripted work is the
        /// verdict check at interaction 0; the retry click is left to ForceCorrectPiece in state
        /// 700.
        /// </summary>
        [State(600)]
        public void IncorrectPiece()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IncorrectPiece();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Reaching the incorrect-feedback state while a correct answer was
                        // expected means the lesson judged the answer wrongly, so the run is
                        // marked failed. The flow is still verified first so the visit is recorded
                        // either way.
                        if(_correctAnswerExpected)
                        {
                            // The error line is written as well as clearing the verdict, so the
                            // log shows which state caused a failed run even though only a single
                            // true or false is posted.
                            _logger.Error("**AUTOMATION TEST FAILED** - In InCorrectAnswer State when correct answer was given!");
                            _passed = false;
                        }
                    break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region ForceCorrectPiece

        /// <summary>
        /// State 700, the forced retry after a wrong picture answer. Interaction 3 prepares the
        /// shared flags and interaction 4 submits test_selectedIndex, so CorrectPiece (800) should
        /// follow with the expectation already true.
        /// </summary>
        [State(700)]
        public void ForceCorrectPiece()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ForceCorrectPiece();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;
                    // Interaction 3 clears the latch and expects a correct result. Whatever
                    // happened before, the forced retry starts from the click-the-choice step and
                    // must end in the correct-feedback state.
                    case 3:
                        // If the earlier submission stopped between its two clicks the latch would
                        // still be true, and the first call at interaction 4 would press the
                        // decision button before any choice was made.
                        _pressedSelection = false;
                        _correctAnswerExpected = true;
                    break;
                    // At interaction 4 the correct choice (test_selectedIndex) is clicked and then
                    // the decision button, using the same latch as the answer state.
                    case 4:
                        if(!_pressedSelection)
                        {
                            // Four calls again: two on the correct illustration, then two on the
                            // decision button.
                            if(ClickPic(test_testIllustrations[test_selectedIndex]))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if(ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                    break;
                }
            }
            catch (Exception e)
            {
                // A failure in the retry clicks is logged here and the latch keeps its value, so
                // the next pass at step 4 carries on from the same half of the retry.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region CorrectPiece

        /// <summary>
        /// State 800, correct feedback for the picture question. Develop runs arrive from state 500
        /// and publish runs from the retry in state 700; both leave the expectation true, so only a
        /// mismatch between the lesson's verdict and the test's answer clears _passed.
        /// </summary>
        [State(800)]
        public void CorrectPiece()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.CorrectPiece();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);

                    // The mirror check of IncorrectPiece: reaching correct feedback when a wrong
                    // answer was submitted fails the run.
                    if(!_correctAnswerExpected)
                    {
                        _logger.Error("**AUTOMATION TEST FAILED** - In CorrectAnswer State when Incorrect answer was given!");
                        _passed = false;
                    }
                    break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region AnotherTypeOfQuestion

        /// <summary>
        /// State 900, a pass-through that introduces the bubble question answered in state 930.
        /// </summary>
        [State(900)]
        public void AnotherTypeOfQuestion()
        {
            _automation.EmptyAutomationState(base.AnotherTypeOfQuestion, StateManager.State, StateManager.Interaction);
        }
        #endregion
            
        #region WaitForAnswerAnother

        /// <summary>
        /// State 930, the bubble question of data set 1. Unlike state 500 it does not read the
        /// lesson's selected index; the correct and wrong bubbles are named directly in the code.
        /// </summary>
        [State(930)]
        public void WaitForAnswerAnother()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.WaitForAnswerAnother();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    // The latch is cleared on entry, so the first action at interaction 2 is
                    // always clicking an answer bubble. This holds even if an earlier state left
                    // the latch set.
                    _pressedSelection = false;
                    break;
                    // Which bubble is right is fixed in the code for each data set. Here bubble 1
                    // is treated as correct and bubble 2 as wrong. The other sets use bubbles 2
                    // and 3, 1 and 3, and 3 and 1. Changing lesson content means changing these
                    // pairs together with the matching recovery bubble in the IncorrectAnother
                    // state.
                    case 2:
                        // The pick and the expectation are worked out again on every call, so they
                        // stay the same across all four calls of one submission: develop runs
                        // press bubble 1 expecting true, publish runs press bubble 2 expecting
                        // false.
                        IGraphic selection = test_answerBubble1;
                        _correctAnswerExpected = true;
                        if(!_answerCorrect)
                        {
                            selection = test_answerBubble2;
                            _correctAnswerExpected = false;
                        }

                        if(!_pressedSelection)
                        {
                            if(ClickPic(selection))
                            { 
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if(ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                    break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region IncorrectAnother

        /// <summary>
        /// State 1000, reached in publish runs after bubble 2. It checks the verdict at interaction
        /// 0 and resubmits with bubble 1 at interaction 7, after which CorrectAnother (1100) should
        /// be reached.
        /// </summary>
        [State(1000)]
        public void IncorrectAnother()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IncorrectAnother();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // A publish run left the expectation false in state 930, so this check
                        // passes there; a develop run that lands here fails the test.
                        if(_correctAnswerExpected)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In InCorrectAnswer State when correct answer was given!");
                            _passed = false;
                        }
                        break;
                    // Interaction 7 is the retry after wrong feedback in this set. The expectation
                    // is set back to correct before the click, because the correct bubble (1) is
                    // clicked next. The retry step is 6 in the 2600 state and 8 in the 4200 and
                    // 5300 states.
                    case 7:
                        _correctAnswerExpected = true;
                        // The latch is not cleared in this state. It carries on from the value
                        // state 930 left, which is false once the decision click there has
                        // completed.
                        if(!_pressedSelection)
                        {
                            if(ClickPic(test_answerBubble1))
                            { 
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if(ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                    break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region CorrectAnother

        /// <summary>
        /// State 1100, the last data-set-1 state before the shared closing state 1600. Its check
        /// fails the run if the last bubble submitted was meant to be wrong.
        /// </summary>
        [State(1100)]
        public void CorrectAnother()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.CorrectAnother();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // After the correct bubble, whether picked first in develop mode or after
                        // the retry in publish mode, the expectation must be true here or the run
                        // fails.
                        if( ! _correctAnswerExpected)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In CorrectAnswer State when incorrect answer was given!");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region LetsGoState

        /// <summary>
        /// Final state for data sets without their own LetsGo state. At interaction 4, the first
        /// call finalises and posts the verdict. Any later call at the same step hands control back
        /// so the activity can exit.
        /// </summary>
        [State(1600)]
        public void LetsGoState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return; 
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.LetsGoState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Recording 1600.0 at interaction 0 puts the closing state into the
                        // visited list before VerifyFlowAtEnd runs at interaction 4.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // _posted is shared by all four LetsGo states, so one post is made per test
                    // object, and every later call at this step hands control back through
                    // AutomationLetsGo instead.
                    case 4:
                        if(!_posted)
                        {
                            // VerifyFlowAtEnd combines the flow check with the verdict gathered so
                            // far, which is why _passed is passed in and then replaced. _posted is
                            // set before posting, so a repeat call cannot post twice even if
                            // PostFinalResult throws.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            // The logged value is the combined verdict after VerifyFlowAtEnd, not
                            // only what the feedback states gathered.
                            _logger.Info("Automation PostFinalResult - _passed = (" + _passed+")");
                            _automation.PostFinalResult(_passed);
                        }
                        else
                            _automation.AutomationLetsGo(this);
                    break;
                }
            }
            catch (Exception e)
            {
                // If VerifyFlowAtEnd throws, _passed and _posted are left unchanged and the next
                // call at step 4 runs the whole end sequence again.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region AutoTTC

        /// <summary>
        /// Each click needs two calls. If no click is in progress, this call starts one on the
        /// sprite and returns false. The next call finds it processing, releases mouse button 0 and
        /// returns true. Callers must call repeatedly and count a click as done only on true. The
        /// parameter really takes an ISprite even though it is named IGraphic.
        /// </summary>
        private bool ClickPic(ISprite IGraphic, bool centered = true)
		{
			// The flag belongs to the shared controller and not to the sprite passed in, so the
			// method cannot tell which sprite a click in progress was started on.
			if (_automation.Controller.IsProcessingClick == false)
			{
				// Every call site in this class passes only the sprite, so centered is always true
				// here.
				_automation.Controller.ClickOnSprite(IGraphic, centered);
				return false;
			}
            // The return value means "this call finished a click". It does not mean the right
            // sprite was hit or that the lesson accepted the click.
            _automation.Controller.ReleaseMouseButton(0, true);
            return true;
		}

		/// <summary>
		/// Correct TTC bubble for each even data set. Sets 2 and 8 and the default share bubble 1,
		/// set 4 uses bubble 3 and set 6 uses bubble 2. GetTTCIncorrect1 and GetTTCIncorrect2 must
		/// together cover the other two bubbles for each set.
		/// </summary>
		private IGraphic GetTTCCorrect()
		{
			// Worked example for data set 4: bubble 3 here, bubble 1 from GetTTCIncorrect1 and
			// bubble 2 from GetTTCIncorrect2, so a publish run clicks 1 in state 1200, 2 in 1300
			// and 3 in 1400.
			switch (base.DataSet)
			{
			case 2:
				return test_answerBubble1;
			case 4:
				return test_answerBubble3;
			case 6:
				return test_answerBubble2;
			case 8:
				return test_answerBubble1;
			default:
				// Any data set outside 2, 4, 6 and 8 falls here and is treated like sets 2 and 8.
				return test_answerBubble1;
			}
		}

		/// <summary>
		/// First wrong TTC bubble for each data set. It has to differ from both GetTTCCorrect and
		/// GetTTCIncorrect2 for the same set.
		/// </summary>
		private IGraphic GetTTCIncorrect1()
		{
			// For data set 6 the three helpers give bubble 2 as correct, bubble 3 as the first
			// wrong one and bubble 1 as the second.
			switch (base.DataSet)
			{
			case 2:
				return test_answerBubble2;
			case 4:
				return test_answerBubble1;
			case 6:
				return test_answerBubble3;
			case 8:
				return test_answerBubble2;
			default:
				return test_answerBubble2;
			}
		}

		/// <summary>
		/// Second wrong TTC bubble for each data set: the one left over once the correct bubble and
		/// the first wrong bubble are taken.
		/// </summary>
		private IGraphic GetTTCIncorrect2()
		{
			// Sets 2 and 8 and the default all give the same triple: bubble 1 correct, bubble 2
			// first wrong, bubble 3 second wrong.
			switch (base.DataSet)
			{
			case 2:
				return test_answerBubble3;
			case 4:
				return test_answerBubble2;
			case 6:
				return test_answerBubble1;
			case 8:
				return test_answerBubble3;
			default:
				return test_answerBubble3;
			}
		}
		#region TTCIntro

		/// <summary>
		/// State 1200, the TTC question for the even data sets. It fixes the expectation at
		/// interaction 19, one step before it clicks, then submits the correct bubble in develop
		/// mode or the first wrong bubble in publish mode.
		/// </summary>
		[State(1200)]
		public void TTCIntro()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				_currentInteraction = StateManager.Interaction;

				try
				{
					base.TTCIntro();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
						// Interaction 19 fixes the expectation before the answer is submitted at
						// interaction 20. It is correct in develop mode and wrong in publish mode,
						// which clicks the first wrong bubble.
						case 19:
						_correctAnswerExpected = true;
						if (!_answerCorrect)
						{
							_correctAnswerExpected = false;
						}
						break;
						// Same two-click latch as the other answer states. Only the bubble chosen
						// depends on _answerCorrect.
						case 20:
						if (!_pressedSelection)
						{
                            // The bubble is looked up again on each call, but the lookup depends
                            // only on base.DataSet and _answerCorrect, so both calls of one click
                            // aim at the same bubble.
                            if (_answerCorrect)
                            {
                                if (ClickPic(GetTTCCorrect()))
                                {
                                    _pressedSelection = true;
                                }
                            }
                            else
                            {
                                if(ClickPic(GetTTCIncorrect1()))
                                {
                                    _pressedSelection = true;
                                }
                            }
						}
						else
						{
							// The decision button is shared by every answer state; only the latch
							// decides whether this call works on a bubble or on the button.
							if (ClickPic(test_decisionButton))
							{
								_pressedSelection = false;
							}
						}
					break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		#endregion
		#region TTCFirstIncorrect

		/// <summary>
		/// State 1300, reached in publish runs after the first wrong TTC bubble. It checks the
		/// verdict at interaction 0 and submits the second wrong bubble at interaction 4.
		/// </summary>
		[State(1300)]
		public void TTCFirstIncorrect()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				_currentInteraction = StateManager.Interaction;

				try
				{
					base.TTCFirstIncorrect();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);

					// Reached after the first wrong TTC answer. _correctAnswerExpected stays false
					// here, so the second wrong bubble clicked at interaction 4 is also expected
					// to give incorrect feedback.
					if (_correctAnswerExpected)
					{
						// The check runs after VerifyFlow, so 1300.0 is recorded as visited even
						// when this state fails the run.
						_logger.Error(
							"**AUTOMATION TEST FAILED** - In InCorrectAnswer State when correct answer was given!");
						_passed = false;
					}
						break;
					// Interaction 4 submits the remaining wrong bubble. This sends publish runs
					// through the second-incorrect state listed in the flow.
					case 4:
						// The latch is not cleared on entry; it carries on from the value state
						// 1200 left, which is false once that state's decision click has
						// completed.
						if(!_pressedSelection)
						{
                            // For data set 2 this presses bubble 3, after bubble 2 was pressed in
                            // state 1200.
                            if(ClickPic(GetTTCIncorrect2()))
                            {
                                _pressedSelection = true;
                            }
						}
						else
						{
							if(ClickPic(test_decisionButton))
							{
								_pressedSelection = false;
							}
						}
					break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		#endregion
		#region TTCSecondIncorrect

		/// <summary>
		/// State 1400, the second wrong feedback. The expectation is still false from state 1200,
		/// since state 1300 never sets it, so a publish run passes the check before the correct
		/// bubble follows at interaction 8.
		/// </summary>
		[State(1400)]
		public void TTCSecondIncorrect()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				_currentInteraction = StateManager.Interaction;

				try
				{
					base.TTCSecondIncorrect();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						if (_correctAnswerExpected)
						{
							_logger.Error(
								"**AUTOMATION TEST FAILED** - In Second InCorrectAnswer State when correct answer was given!");
							_passed = false;
						}
						// The expectation becomes true right after the check. The only answer
						// submitted from here is the correct bubble at interaction 8, and
						// TTCCorrect must accept it.
						_correctAnswerExpected = true;
					break;
					case 8:
						if (!_pressedSelection)
						{
							// For data set 6 this is bubble 2, the same bubble a develop run
							// presses at once in state 1200.
							if(ClickPic(GetTTCCorrect()))
							{ 
								_pressedSelection = true;
							}
						}
						else
						{
							if(ClickPic(test_decisionButton))
							{
								_pressedSelection = false;
							}
						}
					break;
				} 
			}	
			catch (Exception e)	
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

		#endregion
		#region CorrectAnswer

		/// <summary>
		/// State 1500, correct feedback for the TTC question and the last TTC state before the
		/// shared closing state 1600.
		/// </summary>
		[State(1500)]
		public void TTCCorrect()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				_currentInteraction = StateManager.Interaction;

				try
				{
					base.TTCCorrect();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);

					// Reached in develop mode after the first answer, or in publish mode after the
					// correct bubble in the second-incorrect state. Both paths leave
					// _correctAnswerExpected true.
					if (!_correctAnswerExpected)
					{
						_logger.Error(
							"**AUTOMATION TEST FAILED** - In CorrectAnswer State when Incorrect answer was given!");
						_passed = false;
					}
					break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion
		#endregion

        #endregion
        #region Data Set 2
        #region State1_2

        /// <summary>
        /// State 1700, a pass-through that opens the story lesson expected in the flow for data set
        /// 3.
        /// </summary>
        [State(1700)]
        public void State1_2()
        {
            _automation.EmptyAutomationState(base.State1_2, StateManager.State, StateManager.Interaction);
        }
        #endregion

        #region ClickAPiece2

        /// <summary>
        /// State 1800, the first piece pass for data set 3, with the same two-call index advance as
        /// state 200.
        /// </summary>
        [State(1800)]
        public void ClickAPiece2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ClickAPiece2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Records 1800.0, one of the twelve data-set-3 entries added in the
                        // constructor.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        // Same incremental piece clicking as ClickAPiece. _pieceToClickIndex is
                        // not reset in this state, so it starts from whatever value it already
                        // has.
                        if (_pieceToClickIndex < base.test_smallPieces.Length)
                        {
                            _logger.Info("           1800.1  ##############  CLICKING STORY PIECE - (" +
                                          _pieceToClickIndex.ToString() + ")  ##############");
                            if (ClickPic(base.test_smallPieces[_pieceToClickIndex]))
                            {
                                _pieceToClickIndex++;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region ExplainPiece2

        /// <summary>
        /// State 1810, a pass-through explanation step with no scripted input.
        /// </summary>
        [State(1810)]
        public void ExplainPiece2()
        {
            _automation.EmptyAutomationState(base.ExplainPiece2, StateManager.State, StateManager.Interaction);
        }

        #endregion

        #region ExploreMore2

        /// <summary>
        /// State 1820. The move-on handler is called at interaction 2 on each pass at that step,
        /// and any exception it throws reaches the outer catch.
        /// </summary>
        [State(1820)]
        public void ExploreMore2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ExploreMore2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        OnMoveOnButton();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region ExplanationRecap2

        /// <summary>
        /// State 1830, a pass-through recap before reading in state 1900.
        /// </summary>
        [State(1830)]
        public void ExplanationRecap2()
        {
            _automation.EmptyAutomationState(base.ExplanationRecap2, StateManager.State, StateManager.Interaction);
        }

        #endregion

        #region ReadStory2

        /// <summary>
        /// State 1900, reading for data set 3. The icon click's result is not used, as in state
        /// 300, so the click simply repeats while the lesson stays at that step.
        /// </summary>
        [State(1900)]
        public void ReadStory2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ReadStory2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // In this set the story-map icon is clicked at interaction 9, the same step as
                    // data set 1.
                    case 9:
                        ClickPic(base.test_storyMapIcon);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region ChoosePieceToAnswer2

        /// <summary>
        /// State 2000, the fill-in pass for data set 3. The index is rewound at interaction 1 so
        /// the loop at interaction 2 starts over after state 1800.
        /// </summary>
        [State(2000)]
        public void ChoosePieceToAnswer2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ChoosePieceToAnswer2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        // Example: if state 1800 left the index at 3, this puts it back to 0 so
                        // all three pieces are clicked again.
                        _pieceToClickIndex = 0;
                        break;
                    case 2:
                        if (_pieceToClickIndex < base.test_smallPieces.Length)
                        {
                            _logger.Info("             400.10" +
                                          " ##############  CLICKING STORY PIECE to Fill In - (" +
                                          _pieceToClickIndex.ToString() + ")  ##############");
                            if (ClickPic(base.test_smallPieces[_pieceToClickIndex]))
                            {
                                _pieceToClickIndex++;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region WaitForAnswerPiece2

        /// <summary>
        /// State 2100, the first answer for data set 3. It answers from test_testText instead of
        /// test_testIllustrations, and its expectation is checked by IncorrectPiece2 (2200) or
        /// CorrectPiece2 (2400).
        /// </summary>
        [State(2100)]
        public void WaitForAnswerPiece2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.WaitForAnswerPiece2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        int selectIndex = test_selectedIndex;
                        _correctAnswerExpected = true;
                        if (!_answerCorrect)
                        {
                            // This set answers with test_testText instead of
                            // test_testIllustrations. It uses the same rule: the first enabled
                            // entry other than the correct one, or the correct one if none is
                            // enabled.
                            for (int i = 0; i < base.test_testText.Length; i++)
                            {
                                if (i != test_selectedIndex && test_testText[i].IsEnabled)
                                {
                                    selectIndex = i;
                                    break;
                                }
                            }

                            _correctAnswerExpected = false;
                            if (selectIndex == test_selectedIndex)
                            {
                                _correctAnswerExpected = true;
                            }
                        }

                        if (!_pressedSelection)
                        {
                            // Example: with test_selectedIndex 2 and entries 0 and 1 enabled, a
                            // publish run presses entry 0 expecting false, while a develop run
                            // presses entry 2 expecting true.
                            if (ClickPic(test_testText[selectIndex]))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if (ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region IncorrectPiece2
        /// <summary>
        /// State 2200, expected only in publish runs of data set 3; it has no scripted input beyond
        /// the verdict check.
        /// </summary>
        [State(2200)]
        public void IncorrectPiece2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IncorrectPiece2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (_correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In InCorrectAnswer State when correct answer was given!");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region ForceCorrectPiece2

        /// <summary>
        /// State 2300, expected only in publish runs. Steps 3 and 4 work like state 700 but press
        /// test_testText, so CorrectPiece2 (2400) should come next.
        /// </summary>
        [State(2300)]
        public void ForceCorrectPiece2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ForceCorrectPiece2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // The forced retry clicks the correct text entry, so the latch and expectation
                    // are reset first, as in ForceCorrectPiece.
                    case 3:
                        _pressedSelection = false;
                        _correctAnswerExpected = true;
                        break;
                    case 4:
                        if (!_pressedSelection)
                        {
                            // Four calls at interaction 4 complete the retry: two on the correct
                            // text entry and two on the decision button.
                            if (ClickPic(test_testText[test_selectedIndex]))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if (ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region CorrectPiece2

        /// <summary>
        /// State 2400, correct feedback for the text question of data set 3; the run fails here if
        /// the last submission was meant to be wrong.
        /// </summary>
        [State(2400)]
        public void CorrectPiece2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.CorrectPiece2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (!_correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In CorrectAnswer State when Incorrect answer was given!");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region AnotherTypeOfQuestion2

        /// <summary>
        /// State 2500, a pass-through before the bubble question in state 2530.
        /// </summary>
        [State(2500)]
        public void AnotherTypeOfQuestion2()
        {
            _automation.EmptyAutomationState(base.AnotherTypeOfQuestion2, StateManager.State, StateManager.Interaction);
        }

        #endregion

        #region WaitForAnswerAnother2

        /// <summary>
        /// State 2530, the bubble question of data set 3. The latch is cleared at interaction 0, so
        /// the four calls at interaction 2 start with a bubble.
        /// </summary>
        [State(2530)]
        public void WaitForAnswerAnother2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.WaitForAnswerAnother2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _pressedSelection = false;
                        break;
                    // Bubble 2 is treated as correct in this set and bubble 3 as wrong. The
                    // recovery click in IncorrectAnother2 must use bubble 2.
                    case 2:
                        // Develop runs press bubble 2 expecting true; publish runs press bubble 3
                        // expecting false, and the flow then expects the wrong-answer state 2600.
                        IGraphic selection = test_answerBubble2;
                        _correctAnswerExpected = true;
                        if (!_answerCorrect)
                        {
                            selection = test_answerBubble3;
                            _correctAnswerExpected = false;
                        }

                        if (!_pressedSelection)
                        {
                            if (ClickPic(selection))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if (ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region IncorrectAnother2
        /// <summary>
        /// State 2600, publish-only wrong feedback for data set 3's bubble question. It checks the
        /// verdict and then resubmits with bubble 2.
        /// </summary>
        [State(2600)]
        public void IncorrectAnother2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IncorrectAnother2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In InCorrectAnswer State when correct answer was given!");
                            _passed = false;
                        }
                        break;
                    // In this state the retry step is interaction 6. Bubble 2 is clicked, matching
                    // the correct bubble in WaitForAnswerAnother2.
                    case 6:
                        _correctAnswerExpected = true;
                        // As in state 1000, the latch carries over from state 2530 rather than
                        // being cleared here.
                        if (!_pressedSelection)
                        {
                            if (ClickPic(test_answerBubble2))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if (ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region CorrectAnother2

        /// <summary>
        /// State 2700, correct feedback for the bubble question and the last data-set-3 state
        /// before 2800.
        /// </summary>
        [State(2700)]
        public void CorrectAnother2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.CorrectAnother2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (!_correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In CorrectAnswer State when incorrect answer was given!");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region LetsGoState2

        /// <summary>
        /// State 2800, the closing state for data set 3. Its step 4 posts the verdict only if no
        /// other LetsGo state has already posted on this test object.
        /// </summary>
        [State(2800)]
        public void LetsGoState2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.LetsGoState2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Same post-once logic as LetsGoState. It only runs for the data set whose
                    // flow ends in state 2800.
                    case 4:
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Automation PostFinalResult - _passed = (" + _passed + ")");
                            _automation.PostFinalResult(_passed);
                        }
                        else
                            _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion
        #endregion
        #region Data Set 3 
        #region State1_3

        /// <summary>
        /// State 3300, a pass-through that opens the story lesson expected for data set 5.
        /// </summary>
        [State(3300)]
        public void State1_3()
        {
            _automation.EmptyAutomationState(base.State1_3, StateManager.State, StateManager.Interaction);
        }
        #endregion
        #region ClickAPiece3

        /// <summary>
        /// State 3400, the first piece pass for data set 5; it neither rewinds nor checks the index
        /// before clicking.
        /// </summary>
        [State(3400)]
        public void ClickAPiece3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ClickAPiece3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        // Starts from the index left by the previous piece pass. The reset only
                        // happens in the fill-in state.
                        if (_pieceToClickIndex < base.test_smallPieces.Length)
                        {
                            _logger.Info("           3400.1  ##############  CLICKING STORY PIECE - (" +
                                          _pieceToClickIndex.ToString() + ")  ##############");
                            if (ClickPic(base.test_smallPieces[_pieceToClickIndex]))
                            {
                                // With five pieces the index reaches 5 after ten calls at
                                // interaction 2, and any call after that does nothing at this
                                // step.
                                _pieceToClickIndex++;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region ExplainPiece3

        /// <summary>
        /// State 3410, a pass-through explanation step.
        /// </summary>
        [State(3410)]
        public void ExplainPiece3()
        {
            _automation.EmptyAutomationState(base.ExplainPiece3, StateManager.State, StateManager.Interaction);
        }

        #endregion
        #region ExploreMore3

        /// <summary>
        /// State 3420. At interaction 2 the move-on handler is called directly on every pass made
        /// at that step.
        /// </summary>
        [State(3420)]
        public void ExploreMore3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ExploreMore3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        OnMoveOnButton();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region ExplanationRecap3

        /// <summary>
        /// State 3430, a pass-through recap before reading in state 3500.
        /// </summary>
        [State(3430)]
        public void ExplanationRecap3()
        {
            _automation.EmptyAutomationState(base.ExplanationRecap3, StateManager.State, StateManager.Interaction);
        }

        #endregion
        #region ReadStory3

        /// <summary>
        /// State 3500, reading for data set 5. Here the icon is clicked at step 18 rather than at
        /// step 9.
        /// </summary>
        [State(3500)]
        public void ReadStory3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ReadStory3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // The story-map icon step is interaction 18 in this set.
                    case 18:
                        // Two calls at step 18 complete the click; if the lesson is still at 18 on
                        // a third call, the icon is pressed again.
                        ClickPic(base.test_storyMapIcon);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region ChoosePieceToAnswer3

        /// <summary>
        /// State 3600, the fill-in pass for data set 5.
        /// </summary>
        [State(3600)]
        public void ChoosePieceToAnswer3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ChoosePieceToAnswer3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        // Rewinds the index left by state 3400 so that the pieces are clicked
                        // again from the first one.
                        _pieceToClickIndex = 0;
                        break;
                    case 2:
                        if (_pieceToClickIndex < base.test_smallPieces.Length)
                        {
                            _logger.Info("             3600.10" +
                                          " ##############  CLICKING STORY PIECE to Fill In - (" +
                                          _pieceToClickIndex.ToString() + ")  ##############");
                            if (ClickPic(base.test_smallPieces[_pieceToClickIndex]))
                            {
                                _pieceToClickIndex++;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region WaitForAnswerPiece3

        /// <summary>
        /// State 3700, the first answer for data set 5, chosen from test_testText around the
        /// lesson's selected index.
        /// </summary>
        [State(3700)]
        public void WaitForAnswerPiece3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.WaitForAnswerPiece3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        int selectIndex = test_selectedIndex;
                        _correctAnswerExpected = true;
                        if (!_answerCorrect)
                        {
                            // Wrong answers use the same first-enabled-other-entry rule over
                            // test_testText.
                            for (int i = 0; i < base.test_testText.Length; i++)
                            {
                                if (i != test_selectedIndex && test_testText[i].IsEnabled)
                                {
                                    selectIndex = i;
                                    break;
                                }
                            }

                            _correctAnswerExpected = false;
                            if (selectIndex == test_selectedIndex)
                            {
                                _correctAnswerExpected = true;
                            }
                        }

                        if (!_pressedSelection)
                        {
                            // Example: with test_selectedIndex 0, entry 1 disabled and entry 2
                            // enabled, a publish run presses entry 2 and expects false.
                            if (ClickPic(test_testText[selectIndex]))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if (ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region IncorrectPiece3
        /// <summary>
        /// State 3800, publish-only wrong feedback for data set 5's text question.
        /// </summary>
        [State(3800)]
        public void IncorrectPiece3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IncorrectPiece3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (_correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In InCorrectAnswer State when correct answer was given!");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion
        #region ForceCorrectPiece3

        /// <summary>
        /// State 3900, the forced retry for data set 5: step 3 resets the latch and the
        /// expectation, step 4 presses the correct text entry and then the decision button.
        /// </summary>
        [State(3900)]
        public void ForceCorrectPiece3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ForceCorrectPiece3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        // Cleared at step 3 so that step 4 begins with the text entry and not with
                        // the decision button.
                        _pressedSelection = false;
                        _correctAnswerExpected = true;
                        break;
                    case 4:
                        if (!_pressedSelection)
                        {
                            if (ClickPic(test_testText[test_selectedIndex]))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if (ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region CorrectPiece3

        /// <summary>
        /// State 4000, correct feedback for the text question of data set 5.
        /// </summary>
        [State(4000)]
        public void CorrectPiece3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.CorrectPiece3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (!_correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In CorrectAnswer State when Incorrect answer was given!");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region AnotherTypeOfQuestion3

        /// <summary>
        /// State 4100, a pass-through before the bubble question in state 4130.
        /// </summary>
        [State(4100)]
        public void AnotherTypeOfQuestion3()
        {
            _automation.EmptyAutomationState(base.AnotherTypeOfQuestion3, StateManager.State, StateManager.Interaction);
        }

        #endregion
        #region WaitForAnswerAnother3

        /// <summary>
        /// State 4130, the bubble question of data set 5.
        /// </summary>
        [State(4130)]
        public void WaitForAnswerAnother3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.WaitForAnswerAnother3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Clearing on every pass at interaction 0, before any bubble click, lets a
                        // submission left half done in state 3700 or 3900 start cleanly here.
                        _pressedSelection = false;
                        break;
                    // Bubble 1 is treated as correct in this set and bubble 3 as wrong. The
                    // recovery at interaction 8 in IncorrectAnother3 clicks bubble 1.
                    case 2:
                        IGraphic selection = test_answerBubble1;
                        _correctAnswerExpected = true;
                        if (!_answerCorrect)
                        {
                            selection = test_answerBubble3;
                            _correctAnswerExpected = false;
                        }

                        if (!_pressedSelection)
                        {
                            // Develop runs press bubble 1 and then the decision button; publish
                            // runs press bubble 3 and then the decision button.
                            if (ClickPic(selection))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if (ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region IncorrectAnother3
        /// <summary>
        /// State 4200, publish-only wrong feedback. The retry with bubble 1 runs at step 8 rather
        /// than step 7.
        /// </summary>
        [State(4200)]
        public void IncorrectAnother3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IncorrectAnother3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In InCorrectAnswer State when correct answer was given!");
                            _passed = false;
                        }
                        break;
                    // The retry step is interaction 8 here, and bubble 1 is clicked.
                    case 8:
                        _correctAnswerExpected = true;
                        if (!_pressedSelection)
                        {
                            if (ClickPic(test_answerBubble1))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if (ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region CorrectAnother3

        /// <summary>
        /// State 4300, correct feedback for data set 5's bubble question, before the closing state
        /// 5500.
        /// </summary>
        [State(4300)]
        public void CorrectAnother3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.CorrectAnother3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (!_correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In CorrectAnswer State when incorrect answer was given!");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region LetsGoState3

        /// <summary>
        /// State 5500, the closing state for data set 5, posting through the same once-only
        /// sequence as state 1600.
        /// </summary>
        [State(5500)]
        public void LetsGoState3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.LetsGoState3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Posts the final result once for the data set whose flow ends in state 5500.
                    // Later calls exit.
                    case 4:
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Automation PostFinalResult - _passed = (" + _passed + ")");
                            _automation.PostFinalResult(_passed);
                        }
                        else
                            _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion
        #endregion
        #region Data Set 4
        #region State1_4

        /// <summary>
        /// State 4400, a pass-through that opens the story lesson expected for data set 7.
        /// </summary>
        [State(4400)]
        public void State1_4()
        {
            _automation.EmptyAutomationState(base.State1_4, StateManager.State, StateManager.Interaction);
        }
        #endregion
        #region ClickAPiece4

        /// <summary>
        /// State 4500, the first piece pass for data set 7; nothing rewinds the index here.
        /// </summary>
        [State(4500)]
        public void ClickAPiece4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ClickAPiece4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (_pieceToClickIndex < base.test_smallPieces.Length)
                        {
                            _logger.Info("           4500.1  ##############  CLICKING STORY PIECE - (" +
                                          _pieceToClickIndex.ToString() + ")  ##############");
                            if (ClickPic(base.test_smallPieces[_pieceToClickIndex]))
                            {
                                _pieceToClickIndex++;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region ExplainPiece4

        /// <summary>
        /// State 4510, a pass-through explanation step.
        /// </summary>
        [State(4510)]
        public void ExplainPiece4()
        {
            _automation.EmptyAutomationState(base.ExplainPiece4, StateManager.State, StateManager.Interaction);
        }

        #endregion
        #region ExploreMore4

        /// <summary>
        /// State 4520. The move-on handler is called at interaction 2.
        /// </summary>
        [State(4520)]
        public void ExploreMore4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ExploreMore4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        OnMoveOnButton();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region ExplanationRecap4

        /// <summary>
        /// State 4530, a pass-through recap before reading in state 4600.
        /// </summary>
        [State(4530)]
        public void ExplanationRecap4()
        {
            _automation.EmptyAutomationState(base.ExplanationRecap4, StateManager.State, StateManager.Interaction);
        }

        #endregion
        #region ReadStory4

        /// <summary>
        /// State 4600, reading for data set 7, with the icon clicked at step 17.
        /// </summary>
        [State(4600)]
        public void ReadStory4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ReadStory4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // The story-map icon step is interaction 17 in this set.
                    case 17:
                        // The ClickPic result is ignored here as in the other reading states; the
                        // clicking stops only when the lesson moves past step 17.
                        ClickPic(base.test_storyMapIcon);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region ChoosePieceToAnswer4

        /// <summary>
        /// State 4700, the fill-in pass for data set 7.
        /// </summary>
        [State(4700)]
        public void ChoosePieceToAnswer4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ChoosePieceToAnswer4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        // Rewinds the shared index so that the clicks at interaction 2 start again
                        // from piece 0.
                        _pieceToClickIndex = 0;
                        break;
                    case 2:
                        if (_pieceToClickIndex < base.test_smallPieces.Length)
                        {
                            _logger.Info("             4700.10" +
                                          " ##############  CLICKING STORY PIECE to Fill In - (" +
                                          _pieceToClickIndex.ToString() + ")  ##############");
                            if (ClickPic(base.test_smallPieces[_pieceToClickIndex]))
                            {
                                _pieceToClickIndex++;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region WaitForAnswerPiece4

        /// <summary>
        /// State 4800, the first answer for data set 7, chosen from test_testText.
        /// </summary>
        [State(4800)]
        public void WaitForAnswerPiece4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.WaitForAnswerPiece4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        int selectIndex = test_selectedIndex;
                        _correctAnswerExpected = true;
                        if (!_answerCorrect)
                        {
                            // Wrong answers use the same first-enabled-other-entry rule over
                            // test_testText.
                            for (int i = 0; i < base.test_testText.Length; i++)
                            {
                                if (i != test_selectedIndex && test_testText[i].IsEnabled)
                                {
                                    selectIndex = i;
                                    break;
                                }
                            }

                            _correctAnswerExpected = false;
                            if (selectIndex == test_selectedIndex)
                            {
                                _correctAnswerExpected = true;
                            }
                        }

                        if (!_pressedSelection)
                        {
                            // If every entry other than test_selectedIndex is disabled, a publish
                            // run still presses the correct entry and expects true, so
                            // CorrectPiece4 (5100) is then the state whose check passes.
                            if (ClickPic(test_testText[selectIndex]))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if (ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region IncorrectPiece4
        /// <summary>
        /// State 4900, publish-only wrong feedback for data set 7's text question.
        /// </summary>
        [State(4900)]
        public void IncorrectPiece4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IncorrectPiece4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (_correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In InCorrectAnswer State when correct answer was given!");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion
        #region ForceCorrectPiece4

        /// <summary>
        /// State 5000, the forced retry for data set 7: step 3 resets the latch and the
        /// expectation, step 4 submits the correct text entry.
        /// </summary>
        [State(5000)]
        public void ForceCorrectPiece4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ForceCorrectPiece4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        _pressedSelection = false;
                        _correctAnswerExpected = true;
                        break;
                    case 4:
                        if (!_pressedSelection)
                        {
                            if (ClickPic(test_testText[test_selectedIndex]))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if (ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region CorrectPiece4

        /// <summary>
        /// State 5100, correct feedback for data set 7's text question.
        /// </summary>
        [State(5100)]
        public void CorrectPiece4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.CorrectPiece4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (!_correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In CorrectAnswer State when Incorrect answer was given!");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region AnotherTypeOfQuestion4

        /// <summary>
        /// State 5200, a pass-through before the bubble question in state 5230.
        /// </summary>
        [State(5200)]
        public void AnotherTypeOfQuestion4()
        {
            _automation.EmptyAutomationState(base.AnotherTypeOfQuestion4, StateManager.State, StateManager.Interaction);
        }

        #endregion
        #region WaitForAnswerAnother4

        /// <summary>
        /// State 5230, the bubble question of data set 7, where bubble 3 is treated as correct.
        /// </summary>
        [State(5230)]
        public void WaitForAnswerAnother4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.WaitForAnswerAnother4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _pressedSelection = false;
                        break;
                    // Bubble 3 is treated as correct in this set and bubble 1 as wrong. The
                    // recovery in IncorrectAnother4 clicks bubble 3.
                    case 2:
                        IGraphic selection = test_answerBubble3;
                        _correctAnswerExpected = true;
                        if (!_answerCorrect)
                        {
                            selection = test_answerBubble1;
                            _correctAnswerExpected = false;
                        }

                        if (!_pressedSelection)
                        {
                            if (ClickPic(selection))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if (ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region IncorrectAnother4
        /// <summary>
        /// State 5300, publish-only wrong feedback; the retry at step 8 presses bubble 3.
        /// </summary>
        [State(5300)]
        public void IncorrectAnother4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IncorrectAnother4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In InCorrectAnswer State when correct answer was given!");
                            _passed = false;
                        }
                        break;
                    // The retry step is interaction 8, and bubble 3 is clicked to match the
                    // correct bubble used in WaitForAnswerAnother4.
                    case 8:
                        _correctAnswerExpected = true;
                        if (!_pressedSelection)
                        {
                            if (ClickPic(test_answerBubble3))
                            {
                                _pressedSelection = true;
                            }
                        }
                        else
                        {
                            if (ClickPic(test_decisionButton))
                            {
                                _pressedSelection = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region CorrectAnother4

        /// <summary>
        /// State 5400, correct feedback for the bubble question and the last data-set-7 state
        /// before 5600.
        /// </summary>
        [State(5400)]
        public void CorrectAnother4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.CorrectAnother4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (!_correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In CorrectAnswer State when incorrect answer was given!");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region LetsGoState4

        /// <summary>
        /// State 5600, the closing state for data set 7. Like the other three closing states, it
        /// posts at step 4 only if _posted is still false.
        /// </summary>
        [State(5600)]
        public void LetsGoState4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.LetsGoState4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Posts the final result once for the data set whose flow ends in state 5600.
                    // Later calls exit.
                    case 4:
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Automation PostFinalResult - _passed = (" + _passed + ")");
                            _automation.PostFinalResult(_passed);
                        }
                        else
                            _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion
        #endregion
    }
}
