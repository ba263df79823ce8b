#define AUDIO_AUTOMATION
#define DRAW_GRAPHICS

#region using

using System;
using System.Collections.Generic;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Activities.LexileTests;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Flowchart;
using Imagine.Interface.Sprites;

using UnityEngine;
using Random = System.Random;
using Object = System.Object;

#endregion

#pragma warning disable 169         // SA1306 name starting with lower case.
#pragma warning disable 414         // SA1303 const fields must be upper case.
#pragma warning disable 219       // warning CS0219: The variable `l' is assigned but its value is never used

namespace Imagine.Activities.Test_LexileTests
{
    /// <summary>
    /// Lexile willSucceed test.
    /// </summary>
    [AutomationMode(TestModes.Automated|TestModes.Safe, true)]
    public class Test_LexileTests : LexileTests.LexileTests
    {
        #region Absolutes

        /// <summary>
        /// Check to see that we end.
        /// </summary>
        private bool _letsGo                  { get { return _automation.EndTest; } set { _automation.EndTest = value; } }

        #endregion

        #region Constants

        private int num;
        private Random rnd = new Random();

        #endregion

        #region Fields

        private const int IndexUndefined = -1;
        private int _currentInteraction = IndexUndefined;
        private readonly IAutomation _automation = null;
        private readonly IAutomationDetector _automationDetector = null;
        private readonly ILogger _logger = null;
        private bool posted = false; //added so that Finish is not called multiple times when datadriven
        private bool _passed = true;
        private bool _answered_MoveOn = false; //if automation has answered the C question correctly
        private bool _dataDrivenAnswer;
        //serves as a container for the lists of script commands
        //won't know how many interactions each time, so we need a key-value pair
        Dictionary<string, Object> listScriptString;
        //turn debugging on/off - no need for adding code - if true it prints and if false prints will just not occur
        //while debugging, if statements won't work unless you use _logger.Warning
        private bool printDebug = false;
        #endregion
        #region Creation

        /// <summary>
        /// Initializes a new instance of the <see cref="Test_LexileTests"/> class.
        /// </summary>
        /// <param name="dependencies">The activity dependencies.</param>
        /// <param name="auto">Automation.</param>
        /// <param name="datetime">The date/time object.</param>
        /// <param name="automationDetector">Where test modes are set</param>
        /// <param name="mcFactory"></param>
        public Test_LexileTests(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector, IMultipleCorrectFactory mcFactory)
            : base(dependencies, mcFactory)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;

            // Hook up the completion handler of the state manager so
            // we know when the test finishes.
            _automation.SetupAutomation(this, true);

            _automation.State = 0;
            setFlow();
        }

        #endregion

        #region States

        /// <summary>
        /// Splash state.
        /// </summary>
        [State(1)]//SplashState
        public void SplashState()
        {
            if (_automation.CheckToEndActivity()) {
                this.LetsGo();

                return;
            }

            try {

                // save this in case activity page turns and State and _currentInteraction changes.
                _currentInteraction = StateManager.Interaction;

                try {

                    /* do this regardless of what interaction the script is in */
                    base.SplashState();
                }
                catch (Exception e){
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction) {
                    case  0:


                        
                        /*Before doing any automation clicks insert _automation.VerifyFlow so that
                         *our 'flow check' is notified of all State.Interaction that executes.
                        */
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        
                        //Put printDebug cases here
                        if(printDebug){_logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));}
#if DRAW_GRAPHICS   // If DRAW_GRAPHICS is not commented/defined
                        if(printDebug) {_automation.Verbose = true;}
                        if(printDebug)  {
                            _automation.Controller.CreateGrid(this);
                            _automation.Controller.CreateMouseIndicator(this);
                            _logger.Info (string.Format("    ++++++++     State: ({0}.{1})     ++++++++", StateManager.State, StateManager.Interaction));
                        }
#endif
                        //DataDriven testing - 13 means that the testmode dropdown is set to Automated and DataDriven because flags have values assigned to them
                        if(_automation.TestMode == (TestModes.Automated|TestModes.Safe|TestModes.DataDriven)) {
                            if (listScriptString != null && listScriptString.Count > 1) {
                                //Testing out what datadriven provides
                                _logger.Info("@@@@ DEBUG @@@@ - listScriptString.Count = (" + listScriptString.Count + ")");
                                if(printDebug){_logger.Warning("@@@@ DEBUG @@@@ - testMode = (" + _automation.TestMode + ")");}
                            }
                            else {
                                _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL");
                            }
                        }
                        else {
                            //Testing - there are only two values - 3 and 13
                            _logger.Info("@@@@ DEBUG @@@@ - Datadriven mode disabled");
                            if(printDebug){
                                _logger.Warning("**** DEBUG **** listScriptString = null");
                            }
                        }
                        /* Info on TestModes
                         * Safe - 	whether the activity does evil
                         * Safe | Automated - We want this one not to break.
                         * Safe | Automated | DataDriven - where the answers comes out of an XML file.
                         */

#if AUDIO_AUTOMATION
                        if (!_automationDetector.IsGUIMode) {
                            // sssshh, don't play any sounds
                            IVideo vid_returning = InitializeVideo("returning", null, true);
                            vid_returning.Dispose();

                            IVideo vid_too_long = InitializeVideo("tooLong", null, true);
                            vid_too_long.Dispose();
                        }
#endif                  
                        break;
                }
            }
            catch (Exception e){
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// First time intro state.
        /// </summary>
        [State(2)]//FirstTimeIntroState
        public void FirstTimeIntroState()
        {
            if (_automation.CheckToEndActivity()) {
                this.LetsGo();

                return;
            }

            try {

                // save this in case activity page turns and State and _currentInteraction changes.
                _currentInteraction = StateManager.Interaction;

                try {

                    /* do this regardless of what interaction the script is in */
                    base.FirstTimeIntroState();
                }
                catch (Exception e){
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;

                    case 5:
                        if(printDebug){_logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));}
                        int correctAnsIndex = Test_currentQuestion.CorrectAnswer;
                        ISprite _correctanswer = Test_currentQuestion.AllAnswers[correctAnsIndex];
                        if(!_answered_MoveOn){ if(printDebug){_logger.Warning(string.Format("   --------- ######  Answer the sample question correctly "));}
                                            if(printDebug){_logger.Warning(string.Format("   --------- _answered_MoveOn: {0}", _answered_MoveOn));}
                                            clickOnAnswer(_correctanswer);
                        }
                        else {
                            if(printDebug){_logger.Warning(string.Format("   --------- _answered_MoveOn: {0}, if true, clicking the check button", _answered_MoveOn));}
                            clickOnCheckBtn();
                        }
                    break;
                }
            }
            catch (Exception e){
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Feedback state.
        /// </summary>
        [State(3)]//FirstTimeFeedbackState
        public void FirstTimeFeedbackState()
        {
            /* Use _automation.EmptyAutomationState if there is nothing unique for
             * automation provided for this state.
            */
            _automation.EmptyAutomationState(base.FirstTimeFeedbackState, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Returning state.
        /// </summary>
        [State(4)]//ReturningState
        public void ReturningState()
        {
            _automation.EmptyAutomationState(base.ReturningState, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Too long state.
        /// </summary>
        [State(5)]//TooLongState
        public void TooLongState()
        {
            _automation.EmptyAutomationState(base.TooLongState, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Instructions state.
        /// </summary>
        [State(6)]//InstructionsState
        public void InstructionsState()
        {
            _automation.EmptyAutomationState(base.InstructionsState, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Question state.
        /// </summary>
        [State(7)]//QuestionState
        public void QuestionState()
        {
            if (_automation.CheckToEndActivity()) {
                this.LetsGo();

                return;
            }

            try {

                // save this in case activity page turns and State and _currentInteraction changes.
                _currentInteraction = StateManager.Interaction;

                try {

                    /* do this regardless of what interaction the script is in */
                    base.QuestionState();
                }
                catch (Exception e){
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction) {
                    case  0:
                       

                        /*Before doing any automation clicks insert _automation.VerifyFlow so that
                         *our 'flow check' is notified of all State.Interaction that executes.
                        */
                       _automation.VerifyFlow(StateManager.State, _currentInteraction);




                        break;
                        // Case Specifies Interaction number.
                        case  5:
                            if(printDebug){_logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));}

                            if(printDebug){_logger.Warning(string.Format("\t\t------------########### Test_currentQuestionIndex ({0})###########------------", Test_currentQuestionIndex));}
                            //the index of the correct answer can be used to paint
                            int correctAnsIndex = Test_currentQuestion.CorrectAnswer;
                            //correct answer
                            ISprite _correctanswer = Test_currentQuestion.AllAnswers[correctAnsIndex];
                            int totalAns = Test_currentQuestion.AllAnswers.Count;


                            //DataDriven testing - 13 means that the testmode dropdown is set to Automated and DataDriven because flags have values assigned to them
                            if(_automation.TestMode == (TestModes.Automated|TestModes.Safe|TestModes.DataDriven)) //testing 13 ex
                            {
                                //if the question has an answer, then it's initiated as true, else false
                                if (_automation.GetAnswer(Test_currentQuestionIndex.ToString()))
                                {
                                    _dataDrivenAnswer = true;
                                }
                                else
                                {
                                    _dataDrivenAnswer = false;
                                }
                            }

                            //searched for random that will produce a number not == to the correct index, but produces a number in range of ans
                            num = rnd.Next(0, totalAns);
                            if (num == correctAnsIndex)
                            {
                                num = rnd.Next(0, totalAns);
                            }

                            if (_automation.TestMode == (TestModes.Automated|TestModes.Safe))
                            {
                                if (isOdd(Test_currentQuestionIndex))
                                {
                                    if (!_answered_MoveOn)
                                    {
                                        if (printDebug) { _logger.Warning(string.Format("   --------- _answered_MoveOn: {0}", _answered_MoveOn)); }
                                        clickOnAnswer(_correctanswer);
                                    }
                                    else
                                    {
                                        if (printDebug) { _logger.Warning(string.Format("   --------- _answered_MoveOn: {0}", _answered_MoveOn)); }
                                        clickOnCheckBtn();
                                    }
                                }
                                else
                                {
                                    //choice is based on index number, even or odd
                                    if (!_answered_MoveOn)
                                    {
                                        //if 0 then not answered
                                        if (printDebug) { _logger.Warning(string.Format("   --------- _answered_MoveOn: {0}", _answered_MoveOn)); }
                                        if (printDebug) { _logger.Warning(string.Format("\t\t*********   Random index number = ({0}), correctanswer index is: ({1})   *********", num, correctAnsIndex)); }
                                        clickOnAnswer(Test_currentQuestion.AllAnswers[num]);
                                    }
                                    else
                                    {
                                        //if 1 then answered, move on to the next question
                                        if (printDebug) { _logger.Warning(string.Format("   --------- _answered_MoveOn: {0}", _answered_MoveOn)); }
                                        clickOnCheckBtn();
                                    }
                                }
                            }

                            if (_automation.TestMode == (TestModes.Automated | TestModes.Safe | TestModes.DataDriven))
                            {
                                //To get it to pull the xml output, _dataDrivenAnswer is the true part
                                if (_dataDrivenAnswer)
                                {
                                    if (!_answered_MoveOn)
                                    {
                                        //if 0 then not answered
                                        if (printDebug) { _logger.Warning(string.Format("   --------- _answered_MoveOn: {0}", _answered_MoveOn)); }
                                        clickOnAnswer(_correctanswer);
                                    }
                                    else
                                    {
                                        //if 1 then answered, move on to the next question
                                        if (printDebug) { _logger.Warning(string.Format("   --------- _answered_MoveOn: {0}", _answered_MoveOn)); }
                                        clickOnCheckBtn();
                                    }
                                }
                                else
                                {
                                    if (!_answered_MoveOn)
                                    {
                                        //if 0 then not answered
                                        if (printDebug) { _logger.Warning(string.Format("   --------- _answered_MoveOn: {0}", _answered_MoveOn)); }
                                        if (printDebug) { _logger.Warning(string.Format("\t\t*********   Random index number = ({0}), correctanswer index is: ({1})   *********", num, correctAnsIndex)); }
                                        clickOnAnswer(Test_currentQuestion.AllAnswers[num]);
                                    }
                                    else
                                    {
                                        if (printDebug) { _logger.Warning(string.Format("   --------- _answered_MoveOn: {0}", _answered_MoveOn)); }
                                        clickOnCheckBtn();
                                    }
                                }
                            }
                            break;  // This is s final case break
                }
            }
            catch (Exception e){
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Outro state.
        /// </summary>
        [State(8)]//OutroState
        public void OutroState()
        {
            if (_automation.CheckToEndActivity()) {
                this.LetsGo();

                return;
            }
            try {

                // save this in case activity page turns and State and _currentInteraction changes.
                _currentInteraction = StateManager.Interaction;

                try {

                    /* do this regardless of what interaction the script is in */
                    base.OutroState();
                }
                catch (Exception e){
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Case Specifies Interaction number.
                    case 4:
                        if(printDebug){_logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));}

                        //set the boolean posted to ensure we are finished in datadriven mode for iteration loop ex: posted =  true;
                        if (posted == false)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;
                            if(printDebug){_logger.Info(string.Format("<><><><><><><><><><> Final state, exiting program - State: ({0}) " + "Interaction: (" + "{1})", StateManager.State, StateManager.Interaction), false);}
                            _logger.Info(string.Format(" [*][*][*][*][*][*]  Final Result = ({0}), Dataset = ({1}), Test mode: ({2}) [*][*][*][*][*][*]", _passed, DataSet, _automation.TestMode.ToString()), false);
                            //to end:
                            _automation.PostFinalResult(_passed); // Informs host Activity is done; test passed.
                        }
                        else {

                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e){
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Reward screen state.
        /// </summary>
        [State(-9999)]//RewardScreenState
        public void RewardScreenState()
        {
            if (_automation.CheckToEndActivity()) {
                this.LetsGo();

                return;
            }

            try {

                // save this in case activity page turns and State and _currentInteraction changes.
                _currentInteraction = StateManager.Interaction;

                try {

                    /* do this regardless of what interaction the script is in */
                    base.RewardScreenState();
                }
                catch (Exception e){
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction) {
                    case    43:
                        // This is the end.
                        _automation.AutomationLetsGo(this);

                        break;
                }
            }
            catch (Exception e){
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region Helper methods

        /*Use this to add flows expected for your activity. The expected flows are recoded
         *and verified by the automation framework and will post a failure event when there
         *is a difference.
        */
        private void setFlow()
        {

            _logger.Info(">>>>>>>>>>>>>>>>>>>>>>>> Set Flow <<<<<<<<<<<<<<<<<<<<<<<<<<");
            // Add Flow syntax -  _automation.Flow.Add(S#);
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", 2, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", 3, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", 6, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", 7, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", 8, 0));
        }

        private void clickOnAnswer(ISprite _answer) {
            if (_automation.Controller.IsMouseButtonPressed(ImagineAutomationController.MouseButtonLeft)) {
                if(printDebug){_logger.Warning(string.Format("\t@@@@@@----- Release the click for answer selection ------@@@@@@"));}
                _automation.Controller.ReleaseMouseButton(ImagineAutomationController.MouseButtonLeft, true);
                _answered_MoveOn = true;
            }
            else {
                if(printDebug){_logger.Warning(string.Format("\t@@@@@@----- Click on the answer ------@@@@@@"));}
                _automation.Controller.ClickOnSprite(_answer, true, ImagineAutomationController.MouseButtonLeft);
            }
        }
        //odd method to determine what to do
        private bool isOdd(int value)
        {
            return (value%2!= 0);
        }

        private void clickOnCheckBtn() {
            if (_automation.Controller.IsMouseButtonPressed(ImagineAutomationController.MouseButtonLeft)) {
                if(printDebug){_logger.Warning(string.Format("\t@@@@@@----- Release the click for the ready button ------@@@@@@"));}
                _automation.Controller.ReleaseMouseButton(ImagineAutomationController.MouseButtonLeft, true);
                //reset _answered_MoveOn so the next question starts with clickOnAnswer
                _answered_MoveOn = false;
            }
            else {
                if(printDebug){_logger.Warning(string.Format("\t@@@@@@----- Click on the ready button ------@@@@@@"));}
                _automation.Controller.ClickOnSprite(Test_readyButton, true, ImagineAutomationController.MouseButtonLeft);
            }
        }

        #endregion
    }
}
