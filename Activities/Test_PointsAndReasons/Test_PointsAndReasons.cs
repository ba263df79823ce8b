/*
 * Runs the PointsAndReasons activity under automation and checks that play follows the expected
 * path for the current test mode. Each state handler first calls the base activity's handler for
 * that state, then acts on one or two interactions: it records and verifies flow keys, picks a
 * choice box and a table leg from paired order lists, or checks the pass flag. Interaction 3 of
 * state 3 is called repeatedly, and each call moves a mouse drag forward one step, first for the
 * tutorial cat or dog picture and then for the question choices. The drags share the pointer
 * points, the press flags and _choiceIndex. The constructor builds the expected flow before any
 * state runs, and state 6 interaction 5 posts the final result once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.PointsAndReasons;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_PointsAndReasons
{
    /// <summary>
    /// Two AutomationMode attributes are listed, one for the correct-answer test and one for the
    /// incorrect-answer test. The MixedAnswerTest branches in the handlers below have no attribute
    /// of their own here.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.CorrectAnswerTest)]
    [AutomationMode(TestModes.IncorrectAnswerTest)]
    public class Test_PointsAndReasons : PointsAndReasons.PointsAndReasons
    {
        /// <summary>
        /// The harness object, set once in the constructor. It supplies the test mode, the flow
        /// dictionary, the script, the mouse controller, the per-question answers and result
        /// posting.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Holds -1 until the first handler runs. Each handler then overwrites it with
        /// StateManager.Interaction before it calls its base handler, and its switch uses that
        /// stored value.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Guards the result post in Fin_State6 so PostFinalResult runs once. Every later visit to
        /// that interaction calls AutomationLetsGo instead.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Gates the grid and mouse indicator in the constructor and every diagnostic log line
        /// below. It starts false.
        /// </summary>
        private bool _debug;
        /// <summary>
        /// Starts true, and only the failure checks in Correct_State4 and Incorrect_State5 set it
        /// to false. At the end it is combined with the flow check before it is posted.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// The two press flags are shared by dragCatDog and dragPicture and say which step of a
        /// drag comes next. _incorrectCatDogPictureDone records that the first, wrong tutorial drop
        /// has happened in incorrect mode.
        /// </summary>
        private bool _mousePressed, _mouseWalkDone,_incorrectCatDogPictureDone;
        /// <summary>
        /// Once true, interaction 3 switches from tutorial drags to question drags, even when the
        /// intro video is on.
        /// </summary>
        private bool _completedTutorial = false;
        /// <summary>
        /// Marks that the current question has already reached the Incorrect state. It is reset
        /// whenever a new question number is seen.
        /// </summary>
        private bool _firstTimeIncorrect = false;

        // This number should match the number of choices
        List<int> _correctOrder = new List<int>() {0, 1, 2, 3};
        /// <summary>
        /// Read at the same index as _correctOrder, so choice i goes onto leg i. For index 2 that
        /// is choice 2 onto leg 2.
        /// </summary>
        List<int> _correctAnswerTableLegOrder = new List<int>() {0, 1, 2, 3};
        /// <summary>
        /// The incorrect path drags choices 4 and 5 onto leg 0 before the four right answers. That
        /// needs at least six choice boxes and a leg list as long as this one.
        /// </summary>
        List<int> _incorrectOrder = new List<int>() { 4, 5, 0, 1, 2, 3 };
        /// <summary>
        /// Paired by index with _incorrectOrder. Indices 0 to 2 give choice 4, choice 5 and then
        /// choice 0, all onto leg 0. Indices 3 to 5 put choices 1, 2 and 3 onto legs 1, 2 and 3.
        /// </summary>
        List<int> _inCorrectAnswerTableLegOrder = new List<int>() {0, 0, 0, 1, 2, 3};
        /// <summary>
        /// For question 0 the wrong choices 4 and 5 go onto leg 1 right after choice 0 fills leg 0.
        /// The other questions put them on leg 0 instead.
        /// </summary>
        List<int> _inCorrectAnswersFirstQuestionOrder = new List<int>() {0, 4, 5, 1, 2, 3};
        /// <summary>
        /// Paired by index with the list above. Index 0 sends choice 0 to leg 0, indices 1 to 3
        /// send choices 4, 5 and 1 to leg 1, and indices 4 and 5 send choices 2 and 3 to legs 2 and
        /// 3.
        /// </summary>
        List<int> _inCorrectAnswerFirstQuestionTableLegOrder = new List<int>() {0, 1, 1, 1, 2, 3};
        /// <summary>
        /// Pointer start position. ClickOnSprite sets it, and WalkToPoint moves it along by
        /// reference on each call until it reaches endPoint.
        /// </summary>
        Point beginPoint;
        /// <summary>
        /// Drop target computed in step 0 of each drag routine and kept while the walk runs over
        /// later calls.
        /// </summary>
        Point endPoint;
        /// <summary>
        /// Step counter for dragPicture. Step 0 computes the leg target and step 1 presses and
        /// walks, and it returns to 0 after each release.
        /// </summary>
        int _switchDragPicture;
        /// <summary>
        /// Step counter for dragCatDog, with the same 0 and 1 steps as _switchDragPicture, aimed at
        /// the speech bubble.
        /// </summary>
        int _switchDragCatDog;
        /// <summary>
        /// Position in whichever order lists the mode selects. It goes up by one per completed drop
        /// and is reset when a new question begins.
        /// </summary>
        int _choiceIndex;
        int _targetPictureIndex;
        int _targetTableLegIndex;
        /// <summary>
        /// Starts at 0, so question 0 skips the reset block in NonGuidedPlay_State3. That is
        /// harmless because every field the block resets already starts at its reset value.
        /// </summary>
        int _currentQuestion;
        /// <summary>
        /// Filled in Introduction_State1 with the automation script when one exists and the test
        /// type lacks the Sequence flag.
        /// </summary>
        Dictionary<string, object> listScriptString;




        /// <summary>
        /// Stores the harness, the logger and the detector, and registers this activity with
        /// automation. It then adds debug overlays if enabled and seeds the expected flow.
        /// </summary>
        public Test_PointsAndReasons(ActivityDependencies dependencies, IAutomation auto,
       IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Registration comes before the debug block because that block uses
            // _automation.Controller with this activity.
            _automation.SetupAutomation(this);
            _automationDetector = automationDetector;

            if (_debug)
            {
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);
                _automation.Verbose = true;
            }
            // SetFlow reads _automation.TestMode, so it must run after _automation has been
            // assigned and set up.
            SetFlow();
        }

        //---------------------------------------------
        [State(1)]
        public new void Introduction_State1()
        {
            // Each state handler bails out to LetsGo once automation has signalled the end. After
            // that no test steps run.
            if (_automation.CheckToEndActivity())
            {
                // Hands control back through LetsGo without calling the base handler or running
                // any test step for this state.
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                // Drive state like this:
                try
                {
                    // The inner try separates failures in the activity's own handler, logged as
                    // activity errors, from failures in the test code. The test steps below still
                    // run when the base handler throws.
                    base.Introduction_State1();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }


                // Only interaction 0 is acted on in this state, and every other interaction just
                // runs the base handler.
                switch (_currentInteraction)
                {
                    case 0:
                        // ---------------------------------------------
                        if (test_showIntroVideo)
                        {
                            // Flow keys are "state.interaction". The expected entry state depends
                            // on whether the intro video plays: state 1 when it does, and state 7
                            // when the activity starts without an intro.
                            if (!_automation.Flow.ContainsKey($"{1}.0"))
                            {
                                // The ContainsKey check keeps a repeat visit to this interaction
                                // from adding the same key twice.
                                _automation.Flow.Add($"{1}.0", false);
                            }
                        }
                        else
                        {
                            if (!_automation.Flow.ContainsKey($"{7}.0"))
                            {
                                _automation.Flow.Add($"{7}.0", false);
                            }
                        }
                        // Called after the entry key has been ensured, so the start state, 1 or 7,
                        // is present in the flow before it is verified.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // ---------------------------------------------


                        if (_automation.Script != null &&
                            (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
                        {
                           _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            // If a SCRIPT exists playthrough like this. This can be used to create a specific pathway for the activity (normal or abnormal)
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }
                        break;
                }

            }
            catch (Exception e)
            {
                // Failures in the test code itself, including in the flow setup above, are logged
                // as automation errors for this state and interaction.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }

        }

        //---------------------------------------------
        // State 2
        // Removing Activity Tutorial and triggering idle moves

        [State(2)]
        public new void Tutorial_State2()
        {
            // State 2 has no test steps. EmptyAutomationState is given the base handler together
            // with the current state and interaction.
            _automation.EmptyAutomationState(base.Tutorial_State2, StateManager.State, StateManager.Interaction);
        }


        //---------------------------------------------

        [State(3)]
        public new void NonGuidedPlay_State3()
        {

            // Same early exit as in Introduction_State1.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {


                _currentInteraction = StateManager.Interaction;
                // Drive state like this:
                try
                {
                    // As in the other handlers, the base state runs first so that the activity has
                    // advanced before the drag or flow logic looks at it.
                    base.NonGuidedPlay_State3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }


                switch (_currentInteraction)
                {
                    case 0:
                        // ---------------------------------------------
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Logs the question and mode each time interaction 0 runs, so each
                        // question shows up in the log.
                        _logger.Info($"@@@@ DEBUG @@@@ Question Number: {test_setNum} >> Dataset: {DataSet} >> TestMode: {_automation.TestMode}");
                        // This resets local variables between question sets so that they don't roll over.
                        if (_currentQuestion != test_setNum)
                        {
                            _currentQuestion = test_setNum;
                            _switchDragPicture = 0;
                            _choiceIndex = 0;
                            _targetPictureIndex = 0;
                            _targetTableLegIndex = 0;
                            _firstTimeIncorrect = false;
                        }
                        // ---------------------------------------------
                        break;

                    // Interaction 3 is called repeatedly while a drag is under way. Each call
                    // advances the drag state machine by one step.
                    case 3:
                        // ---------------------------------------------
                        if (test_showIntroVideo == false || _completedTutorial)
                        {

                            try
                            {
                                // -------------------------------------------------------------------
                                if (_automation.TestMode == TestModes.CorrectAnswerTest)
                                {
                                    // _choiceIndex picks both the picture and the leg, so the
                                    // paired lists must be equally long. If a question needs more
                                    // drops than its lists hold, the lookup throws and is logged
                                    // as a failure below.
                                    _targetPictureIndex = _correctOrder[_choiceIndex];
                                    _targetTableLegIndex = _correctAnswerTableLegOrder[_choiceIndex];
                                }
                                // -------------------------------------------------------------------
                                if (_automation.TestMode == TestModes.IncorrectAnswerTest)
                                {
                                    // Question 0 uses its own order, placing the wrong choices 4
                                    // and 5 on leg 1. Later questions use _incorrectOrder, which
                                    // places them on leg 0.
                                    if (test_setNum == 0)
                                    {
                                        _targetPictureIndex = _inCorrectAnswersFirstQuestionOrder[_choiceIndex];
                                        _targetTableLegIndex = _inCorrectAnswerFirstQuestionTableLegOrder[_choiceIndex];
                                    }
                                    else
                                    {
                                        _targetPictureIndex = _incorrectOrder[_choiceIndex];
                                        _targetTableLegIndex = _inCorrectAnswerTableLegOrder[_choiceIndex];
                                    }
                                }
                                // -------------------------------------------------------------------
                                if (_automation.TestMode == TestModes.MixedAnswerTest)
                                {
                                    // If an answer is true it will target correct entities.
                                    if (_automation.GetAnswer(_currentQuestion.ToString()))
                                    {
                                        _targetPictureIndex = _correctOrder[_choiceIndex];
                                        _targetTableLegIndex = _correctAnswerTableLegOrder[_choiceIndex];
                                    }
                                    else
                                    {
                                        if (test_setNum == 0)
                                        {
                                            _targetPictureIndex = _inCorrectAnswersFirstQuestionOrder[_choiceIndex];
                                            _targetTableLegIndex = _inCorrectAnswerFirstQuestionTableLegOrder[_choiceIndex];
                                        }
                                        else
                                        {
                                            _targetPictureIndex = _incorrectOrder[_choiceIndex];
                                            _targetTableLegIndex = _inCorrectAnswerTableLegOrder[_choiceIndex];
                                        }
                                        // This checks to make sure the dictionary doesn't already have a reference to CheckTableLeg within its flow. If it doesn't; add.
                                        if (!_automation.Flow.ContainsKey($"{5}.0"))
                                        {
                                            _automation.Flow.Add($"{5}.0", false);
                                        }
                                    }
                                }
                                // -------------------------------------------------------------------
                            }
                            catch (Exception e)
                            {

                                // Any lookup failure marks the run failed and sets EndTest.
                                // dragPicture below still runs on this call, using the target
                                // indices left from the previous step.
                                _logger.Error($"Test FAILED in State:Interaction {StateManager.State}:{StateManager.Interaction} due to Product exception : {e.Message}");
                                _logger.Error($"Failure due to index out of bounds. This means at least one target was not hit with a choice and we looped through one too many times. Dataset {DataSet} >> Question {test_setNum}");
                                _logger.Error(e.StackTrace);
                                _automation.Passed = false;
                                _automation.EndTest = true;
                            }

                            // -------------------------------------------------------------------
                            dragPicture();

                        }
                        else // INTRO/ TUTORIAL VIDEO
                        {
                            // Correct mode drops the cat once, and that single drop marks the
                            // tutorial complete.
                            if (_automation.TestMode == TestModes.CorrectAnswerTest)
                            {
                                dragCatDog(test_catPicGraphic);
                            }

                            if (_automation.TestMode == TestModes.IncorrectAnswerTest)
                            {
                                // Incorrect mode first drops the dog, which is the wrong tutorial
                                // picture, and then the cat. dragCatDog sets
                                // _incorrectCatDogPictureDone after the first drop, so the second
                                // drop completes the tutorial.
                                if (_incorrectCatDogPictureDone == false)
                                {
                                    dragCatDog(test_dogPicGraphic);
                                }
                                else
                                {
                                    dragCatDog(test_catPicGraphic);
                                }
                            }

                            // Mixed mode always drops the cat in the tutorial, whatever GetAnswer
                            // returns for the question.
                            if (_automation.TestMode == TestModes.MixedAnswerTest)
                            {
                                dragCatDog(test_catPicGraphic);
                            }
                        }
                        // ---------------------------------------------
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        //---------------------------------------------
        [State(4)]
        public new void Correct_State4()
        {
            // Same early exit as in the other handlers.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {


                _currentInteraction = StateManager.Interaction;
                // Drive state like this:
                try
                {
                    // Base Correct state runs before the checks below, which only read test
                    // fields.
                    base.Correct_State4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }


                switch (_currentInteraction)
                {
                    case 0:
                        // ---------------------------------------------
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // By the time Correct fires after four drops, _firstTimeIncorrect must
                        // have been set by Incorrect_State5. If it was not, no wrong answer was
                        // ever rejected, so the incorrect run failed its purpose.
                        if (_automation.TestMode == TestModes.IncorrectAnswerTest && _choiceIndex == 4 && !_firstTimeIncorrect)
                        {
                            _logger.Error($"Test FAILED in TestMode = {_automation.TestMode}. All answers selected were correct and there should have been at least one incorrect answer selected. " +
                                          $"State = {StateManager.State} -- QuestionNum = {test_setNum} -- Dataset = {DataSet} -- ");
                            _passed = false;
                        }
                        // The same rule for mixed runs, applied only to questions that GetAnswer
                        // marks false, which are meant to see an incorrect answer first.
                        if (_automation.TestMode == TestModes.MixedAnswerTest && _automation.GetAnswer(_currentQuestion.ToString()) == false && _choiceIndex == 4 && !_firstTimeIncorrect)
                        {
                            _logger.Error($"Test FAILED in TestMode = {_automation.TestMode}. All answers selected were correct and there should have been at least one incorrect answer selected. " +
                                          $"State = {StateManager.State} -- QuestionNum = {test_setNum} -- Dataset = {DataSet} -- ");
                            _passed = false;
                        }
                        // ---------------------------------------------
                        break;
                }

            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        //---------------------------------------------
        [State(5)]
        public new void Incorrect_State5()
        {
            // Same early exit as in the other handlers.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {


                _currentInteraction = StateManager.Interaction;
                // Drive state like this:
                try
                {
                    // Base Incorrect state runs first, and the checks below only log, change
                    // _passed or set _firstTimeIncorrect.
                    base.Incorrect_State5();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }


                switch (_currentInteraction)
                {
                    // Reaching this state means the activity rejected a drop, and each mode judges
                    // that differently below.
                    case 0:
                        // ---------------------------------------------
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // In TestModes.CorrectAnswerTest we should never be incorrect
                        if (_automation.TestMode == TestModes.CorrectAnswerTest)
                        {
                            _logger.Error($"Test FAILED in TestMode = {_automation.TestMode}. Incorrect answer selected. " +
                                          $"State = {StateManager.State} -- QuestionNum = {test_setNum} -- Dataset = {DataSet} -- ");
                            _passed = false;
                        }

                        // In TestModes.MixedAnswerTest we should never be incorrect if the answer is marked correct
                        if (_automation.TestMode == TestModes.MixedAnswerTest && _automation.GetAnswer(_currentQuestion.ToString()))
                        {
                            _logger.Error($"Test FAILED in TestMode = {_automation.TestMode}. Incorrect answer selected. " +
                                          $"State = {StateManager.State} -- QuestionNum = {test_setNum} -- Dataset = {DataSet} -- ");
                           _passed = false;
                        }

                        // The second condition is not limited to Mixed mode. In Correct mode it
                        // still marks the question as having seen an incorrect answer whenever
                        // GetAnswer returns false.
                        if(_automation.TestMode == TestModes.IncorrectAnswerTest || _automation.GetAnswer(_currentQuestion.ToString()) == false)
                        {
                            _firstTimeIncorrect = true;
                        }
                        // ---------------------------------------------
                        break;
                }


            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        //---------------------------------------------
        [State(6)]
        public new void Fin_State6()
        {
            // Same early exit as in the other handlers.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {


                _currentInteraction = StateManager.Interaction;
                // Drive state like this:
                try
                {
                    // The base Fin state runs before the result logic, so interaction 5 is reached
                    // through the activity's own progress.
                    base.Fin_State6();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // ---------------------------------------------
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // Interaction 5 is where the single result post happens, guarded by _posted.
                    case 5:
                        // ---------------------------------------------
                        if (!_posted)
                        {
                            // VerifyFlowAtEnd combines the flag gathered so far with the flow
                            // check, so a flow mismatch can still fail a run whose answers all
                            // went as expected.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            // Set before posting, so a second arrival at this interaction takes
                            // the else branch rather than posting twice.
                            _posted = true;
                            _logger.Info($"Final result: {_passed} TestMode: {_automation.TestMode} Dataset: {DataSet}");
                            _automation.PostFinalResult(_passed);
                            if (_debug)
                            {
                                _logger.Info($"<>><><><><><><><><><> Ending Question Number {test_setNum} in Dataset {DataSet} <>><><><><><><><><><>");
                            }
                        }
                        else
                        {
                            // After the result has been posted, later arrivals only hand control
                            // back through the harness.
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        //---------------------------------------------
        // State 7 New Sans Introduction
        // Removing Activity from NoIntroduction and triggering idle moves
        // This is the start of the activity

        [State(7)]
        public void SansIntroductionState7()
        {
            // Its name differs from the base SansIntro_State7 it wraps, so it adds a new method
            // rather than hiding one with new. Like state 2, it has no test steps.
            _automation.EmptyAutomationState(base.SansIntro_State7, StateManager.State, StateManager.Interaction);
        }

        //-------------------------------------
        private void dragCatDog(ISprite catDogSprite)
        {

            // Two-step routine called once per interaction-3 call. Step 0 sets the target and step
            // 1 presses, walks and releases.
            switch (_switchDragCatDog)
            {
                case 0:
                    if (_debug)
                    {
                        _logger.Info($"@@@@ DEBUG @@@@ CASE 0 of dragCatDog() -- Test.Mode = {_automation.TestMode}");
                    }

                    // The drop target is the centre of the speech bubble. For X 100, Width 80, Y
                    // 50 and Height 40 this is (140, 70).
                    endPoint = new Point(test_speechBubbleGraphic.X + test_speechBubbleGraphic.Width / 2, test_speechBubbleGraphic.Y + test_speechBubbleGraphic.Height / 2);

                    // The press is not made in the same call as the target calculation. It waits
                    // for the next call of interaction 3.
                    _switchDragCatDog = 1;
                    break;
                case 1:
                    // The press happens on one call and the walk happens over later calls.
                    // WalkToPoint moves beginPoint by reference and returns true once the pointer
                    // reaches endPoint.
                    if ((_mousePressed == false) && (_mouseWalkDone == false))
                    {
                        if (_debug)
                        {
                            _logger.Info($"@@@@ DEBUG @@@@ CASE 1 of dragCatDog() -- Setting beginning point -- Test.Mode = {_automation.TestMode}");
                        }
                        // ClickOnSprite returns the point where the pointer pressed, which becomes
                        // the walk's start.
                        beginPoint = _automation.Controller.ClickOnSprite(catDogSprite);
                        _mousePressed = true;
                        _mouseWalkDone = false;
                    }
                    else if (_mousePressed && !_mouseWalkDone && _automation.Controller.WalkToPoint(ref beginPoint, endPoint, 25f))
                    {

                                // Both flags go back to false, so after the step counter returns
                                // to 0 the next drag starts with a new press.
                                _mouseWalkDone = false;
                                _mousePressed = false;
                                _automation.Controller.ReleaseMouseButton();
                                if (_debug)
                                {
                                    _logger.Info($"@@@@ DEBUG @@@@ CASE 1 of dragCatDog() -- Moved graphic and releasing mouse -- Test.Mode = {_automation.TestMode}");
                                }
                                // Resetting to step 0 lets incorrect mode run a second full drag,
                                // this time with the cat.
                                _switchDragCatDog = 0;
                                // Only the first drop in Incorrect mode, the dog, skips marking
                                // the tutorial complete. Every other drop sets _completedTutorial.
                                if (_automation.TestMode == TestModes.IncorrectAnswerTest && !_incorrectCatDogPictureDone)
                                {
                                    _incorrectCatDogPictureDone = true;
                                }
                                else
                                {
                                    _completedTutorial = true;
                                }


                    }
                    break;
            }
        }

        //-------------------------------------
        private void dragPicture()
        {
            // Same two-step pattern as dragCatDog, but the target comes from _targetTableLegIndex
            // and the grabbed sprite from _targetPictureIndex.
            switch (_switchDragPicture)
            {
                case 0:
                    // Diagnostic dump of leg and choice geometry, only for leg indices 0 to 3.
                    if (_debug)
                    {
                        _logger.Info($"@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Test.Mode = {_automation.TestMode}");

                        if (_targetTableLegIndex == 0)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ ===================== Choice 0 >> Target 0 >> Table Leg 0 ===============================");
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 0 Location = " + test_tableLegGraphics[0].Location);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 0 Width = " + test_tableLegGraphics[0].Width);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 0 Height = " + test_tableLegGraphics[0].Height);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 0 RegPoint = " + test_tableLegGraphics[0].RegPoint);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 0 ScreenRect = " + test_tableLegGraphics[0].ScreenRect.Center);
                            _logger.Info("@@@@ DEBUG @@@@ ====================================================");

                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 0 Location = " + test_theChoiceBoxes[0].TheBox.Location);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 0 X / y = " + test_theChoiceBoxes[0].TheBox.X + " , " + test_theChoiceBoxes[0].TheBox.Y);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 0 Width = " + test_theChoiceBoxes[0].TheBox.Width);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 0 Height = " + test_theChoiceBoxes[0].TheBox.Height);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 0 RegPoint = " + test_theChoiceBoxes[0].TheBox.RegPoint);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 0 ScreenRect = " + test_theChoiceBoxes[0].TheBox.ScreenRect);
                            _logger.Info("@@@@ DEBUG @@@@ ");
                            _logger.Info("@@@@ DEBUG @@@@ ");
                            _logger.Info("@@@@ DEBUG @@@@ ");
                        }

                        if (_targetTableLegIndex == 1)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ ===================== Choice 1 >> Target 1 >> Table Leg 1 >> Dataset " + DataSet + " >> Question " + test_setNum + "  ===============================");
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 1 Location = " + test_tableLegGraphics[1].Location);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 1 Width = " + test_tableLegGraphics[1].Width);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 1 Height = " + test_tableLegGraphics[1].Height);
                            _logger.Info("@@@@ DEBUG @@@@ ====================================================");

                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 1 Location = " + test_theChoiceBoxes[1].TheBox.Location);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 1 Width = " + test_theChoiceBoxes[1].TheBox.Width);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 1 Height = " + test_theChoiceBoxes[1].TheBox.Height);
                            _logger.Info("@@@@ DEBUG @@@@ ");
                            _logger.Info("@@@@ DEBUG @@@@ ");
                            _logger.Info("@@@@ DEBUG @@@@ ");
                        }

                        if (_targetTableLegIndex == 2)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ ===================== Choice 2 >> Target 2 >> Table Leg 2 >> Dataset " + DataSet + " >> Question " + test_setNum + "  ===============================");
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 2 Location = " + test_tableLegGraphics[2].Location);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 2 Width = " + test_tableLegGraphics[2].Width);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 2 Height = " + test_tableLegGraphics[2].Height);
                            _logger.Info("@@@@ DEBUG @@@@ ====================================================");

                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 2 Location = " + test_theChoiceBoxes[2].TheBox.Location);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 2 Width = " + test_theChoiceBoxes[2].TheBox.Width);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 2 Height = " + test_theChoiceBoxes[2].TheBox.Height);
                            _logger.Info("@@@@ DEBUG @@@@ ");
                            _logger.Info("@@@@ DEBUG @@@@ ");
                            _logger.Info("@@@@ DEBUG @@@@ ");
                        }

                        if (_targetTableLegIndex == 3)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ ===================== Choice 3 >> Target 3 >> Table Leg 3  >> Dataset " + DataSet + " >> Question " + test_setNum + "  ===============================");
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 3 Location = " + test_tableLegGraphics[3].Location);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 3 Width = " + test_tableLegGraphics[3].Width);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Table Leg 3 Height = " + test_tableLegGraphics[3].Height);
                            _logger.Info("@@@@ DEBUG @@@@ ====================================================");

                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 3 Location = " + test_theChoiceBoxes[3].TheBox.Location);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 3 Width = " + test_theChoiceBoxes[3].TheBox.Width);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture() -- Choice 3 Height = " + test_theChoiceBoxes[3].TheBox.Height);
                            _logger.Info("@@@@ DEBUG @@@@ ");
                            _logger.Info("@@@@ DEBUG @@@@ ");
                            _logger.Info("@@@@ DEBUG @@@@ ");
                        }
                    }
                    // If the controller was walking outside of the drag process and it wasn't released the code would freeze. This resolves that issue.
                    if (_automation.Controller.IsProcessingClick)
                    {
                        _automation.Controller.ReleaseMouseButton();
                    }

                    if (_targetTableLegIndex == 0 || _targetTableLegIndex == 1)
                    {
                        // Legs 0 and 1 are aimed half a width left of the leg's X, and legs 2 and
                        // 3 half a width right of it. With X = 400 and Width = 60, leg 1 gets 370
                        // and leg 3 gets 430, while Y stays the leg's own Y.
                        endPoint = new Point(test_tableLegGraphics[_targetTableLegIndex].X - test_tableLegGraphics[_targetTableLegIndex].Width/2, test_tableLegGraphics[_targetTableLegIndex].Y);
                    }
                    else
                    {
                        endPoint = new Point(test_tableLegGraphics[_targetTableLegIndex].X + test_tableLegGraphics[_targetTableLegIndex].Width/2, test_tableLegGraphics[_targetTableLegIndex].Y);
                    }
                    // As in dragCatDog, the press waits for the next call.
                    _switchDragPicture = 1;
                    break;

                case 1:
                    if (_mousePressed == false && _mouseWalkDone == false)
                    {
                        if (_debug)
                        {
                            _logger.Info($"@@@@ DEBUG @@@@ CASE 1 of dragPicture() -- Setting beginning point -- Test.Mode = {_automation.TestMode}");
                        }
                        // The choice box grabbed is the one the mode's order list chose for the
                        // current _choiceIndex.
                        beginPoint = _automation.Controller.ClickOnSprite(test_theChoiceBoxes[_targetPictureIndex].TheBox);
                        _mousePressed = true;
                        _mouseWalkDone = false;
                    }
                    else if (_mousePressed && !_mouseWalkDone && _automation.Controller.WalkToPoint(ref beginPoint, endPoint, 12f))
                    {

                                _mouseWalkDone = false;
                                _mousePressed = false;
                                _automation.Controller.ReleaseMouseButton();
                                if (_debug)
                                {
                                    _logger.Info($"@@@@ DEBUG @@@@ CASE 1 of dragPicture() -- Moved graphic and releasing mouse -- Test.Mode = {_automation.TestMode}");
                                }
                                // Advancing the choice only after the release means each choice is
                                // tried once per completed drop. A question with four right
                                // answers ends at _choiceIndex 4, which is the value
                                // Correct_State4 tests for.
                                _choiceIndex ++;
                                _switchDragPicture = 0;

                    }
                    break;
            }
        }

        //-------------------------------------
        private void SetFlow()
        {
            // Seeds the states each mode is expected to reach, all at interaction 0 and all added
            // as false. The entry key, 1.0 or 7.0, is added later in Introduction_State1. Plain
            // Add is enough because this runs once from the constructor.
            if (_automation.TestMode == TestModes.CorrectAnswerTest)
            {
                _automation.Flow.Add($"{2}.0", false);
                _automation.Flow.Add($"{3}.0", false);
                _automation.Flow.Add($"{4}.0", false);
                _automation.Flow.Add($"{6}.0", false);
            }

            // Only incorrect mode expects state 5 from the start. Mixed mode adds 5.0 in
            // NonGuidedPlay_State3 when it first meets a question whose answer is false.
            if (_automation.TestMode == TestModes.IncorrectAnswerTest)
            {
                _automation.Flow.Add($"{2}.0", false);
                _automation.Flow.Add($"{3}.0", false);
                _automation.Flow.Add($"{4}.0", false);
                _automation.Flow.Add($"{5}.0", false);
                _automation.Flow.Add($"{6}.0", false);
            }

            // Same keys as correct mode. Any 5.0 key for mixed runs is added on demand.
            if (_automation.TestMode == TestModes.MixedAnswerTest)
            {
                _automation.Flow.Add($"{2}.0", false);
                _automation.Flow.Add($"{3}.0", false);
                _automation.Flow.Add($"{4}.0", false);
                _automation.Flow.Add($"{6}.0", false);
            }
        }

    }

}
