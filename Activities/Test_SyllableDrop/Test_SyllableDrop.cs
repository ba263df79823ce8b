/*
 * Drives the syllable-drop activity through a scripted automated run and checks that it passed
 * through the expected states. Each state handler hides the matching base handler: it first asks
 * the automation whether to stop, then runs the real base state, then, depending on the current
 * interaction number and the test mode, clicks a chute, the check mark or the package, or releases
 * a held mouse button. The constructor registers with the automation and builds, in SetFlow, the
 * list of state keys each test mode should visit. The first interaction of most handlers reports
 * to VerifyFlow, and Final later compares the visited states against that list. Progress in Random
 * mode lives in _RandomCount, shared across handlers and called in a fixed state order.
 */
using System;
using System.Xml.XPath;
using Imagine.Activities.SyllableDrop;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;


namespace Imagine.Activities.Test_SyllableDrop
{
	/// <summary>
	/// Summary from publisher:
	/// Learners take turns dropping syllables to build a word. Blends or splits the compound word.
	/// </summary>
    [AutomationModeAttribute(TestModes.HighlightFlow, true)]
    [AutomationModeAttribute(TestModes.RandomCorrect, true)]
    [AutomationModeAttribute(TestModes.Random, true)]
    [AutomationActivityTestAttribute]
	public partial class Test_SyllableDrop : Imagine.Activities.SyllableDrop.SyllableDrop
	{
        /// <summary>
        /// Shared automation object: every handler reads its TestMode, reports to it and clicks
        /// through its Controller.
        /// </summary>
        private IAutomation _automation;
        private readonly ILogger _logger;

        /// <summary>
        /// Has no storage of its own; reading or writing it goes straight to the automation's
        /// EndTest flag.
        /// </summary>
        private bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

        /// <summary>
        /// Holds -1 until the first handler runs; each handler then copies StateManager.Interaction
        /// into it before switching on it.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is passed into VerifyFlowAtEnd, whose return value replaces it as the
        /// final verdict.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Keeps the result from being posted twice: the first pass through Final interaction 2
        /// posts it, and any later pass ends the test instead.
        /// </summary>
        private bool _posted = false;
        /// <summary>
        /// Step counter for Random mode, shared across state handlers, so the order in which states
        /// run decides which chute is clicked. Traced: FirstQuestion2Instruction 0→1 (distractor
        /// 0), FirstIncorrect 1→2 (correct), Instruction 2→3 (distractor 0), FirstIncorrect at 3
        /// clicks distractor 1, SecondIncorrect 3→4 (correct), Instruction 4→0 (correct).
        /// </summary>
        private int _RandomCount = 0;
        /// <summary>
        /// Lookup key for GetAnswer in DataDrivenProof mode, built in QuestionSetup as the correct
        /// answer's text followed by one letter, e.g. correct answer 2 and first question gives
        /// "2a".
        /// </summary>
        private String _CorrectPlusCurrentWord;
        /// <summary>
        /// The letter picked for the current question in DataDrivenProof mode.
        /// </summary>
        private String _dataDrivenCount;
        /// <summary>
        /// Index into the seven-letter array in QuestionSetup; it goes up by one on each first
        /// interaction of QuestionSetup in DataDrivenProof mode.
        /// </summary>
        private int letterCount = 0;
	    /// <summary>
	    /// stub test_SyllableDrop constructor
	    /// </summary>
        /// <param name="dependencies"></param>
        ///<param name="auto"></param>
        ///<param name="progressDotsFactory"></param>
        public Test_SyllableDrop(ActivityDependencies dependencies, IAutomation auto, IProgressDotsFactory progressDotsFactory)
            : base(dependencies, progressDotsFactory)
		{
            _automation = auto;
            _logger = dependencies.Logger;
            // Registration comes before the state is reset and before SetFlow, which reads
            // TestMode and writes to Flow on this same automation object.
            _automation.SetupAutomation(this);
            _automation.State = 0;
            // The expected flow must be filled in before any state handler runs, because the first
            // interaction of each state reports to VerifyFlow against it.
            SetFlow();
        }

        //##################################################### state 10, Intro, Category 1  
        [State((int)ActivityStates.Intro)]
        public new void Intro()
        {
            // Intro needs no clicks, so the base state is only run and recorded through the
            // automation helper.
            _automation.EmptyAutomationState(() => base.Intro(), StateManager.State, StateManager.Interaction);
        }//End of Method Intro()

        //##################################################### state 20, QuestionSetup, Category 3 
        [State((int)ActivityStates.QuestionSetup)] 
        public new void QuestionSetup()
        {
            // When the automation says the activity should end, the base state is skipped entirely
            // and LetsGo takes over.
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
			try
			{

            _currentInteraction = StateManager.Interaction;
            // Errors thrown by the activity itself are logged separately here, so the automation
            // steps below still run after a base failure.
            try
            {
                base.QuestionSetup();
            }
            catch (Exception e)
            {
                _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
            }

            //do some checking if required
            switch (_currentInteraction)
            {
                // The first interaction of a state is where arrival is recorded against the
                // expected flow.
                case (int)ActivityInteractions.First:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);

                    // Only DataDrivenProof mode needs a per-question key; the other modes choose
                    // chutes from fixed rules.
                    if (_automation.TestMode == TestModes.DataDrivenProof)
                    {
                        String[] letterSet = { "a", "b", "c", "d", "e", "f", "g" };
                        _dataDrivenCount = letterSet[this.letterCount];

                        // Combining the answer with a letter gives each question its own key even
                        // when two questions share the same correct answer.
                        _CorrectPlusCurrentWord = test_correctAnswer.ToString() + _dataDrivenCount;
                        letterCount++;
                    }
                    break;
            }//END OF switch(currentInteraction)

 			}
			catch (Exception e)
			{
				// The outer catch logs failures in the automation steps themselves, apart from the
				// activity errors caught above.
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
        }//End of method QuestionSetup

        //##################################################### state 25, FirstQuestionInstruction, Category 10
        [State((int)ActivityStates.FirstQuestionInstruction)]
        public new void FirstQuestionInstruction()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
			try
			{

            _currentInteraction = StateManager.Interaction;
            try
            {
                base.FirstQuestionInstruction();
            }
            catch (Exception e)
            {
                _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
            }


            //do some checking if required
            switch (_currentInteraction)
            {
                case (int)ActivityInteractions.First:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;
                // Interaction 3 presses on the package sprite; the press may still be held when
                // interaction 4 arrives.
                case 3:// Clicking the Sprite
                    _automation.Controller.ClickOnSprite(test_package, true);
                    break;
                // Releases the press from interaction 3 only if it is still being processed;
                // otherwise nothing is done.
                case 4:
                    if (_automation.Controller.IsProcessingClick)
                    {
                        _automation.Controller.ReleaseMouseButton(0);
                    }
                    break;
            }
           }
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
        }//End of method FirstQuestionInstruction

        //##################################################### state 26, FirstQuestion2Instruction, Category 3
        [State((int)ActivityStates.FirstQuestion2Instruction)] 
        public new void FirstQuestion2Instruction()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
			try
			{

            _currentInteraction = StateManager.Interaction;
            try
            {
                base.FirstQuestion2Instruction();
            }
            catch (Exception e)
            {
                _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
            }

            //do some checking if required
            switch (_currentInteraction)
            {
                case (int)ActivityInteractions.First:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;

                // Each mode picks its first drop here: HighlightFlow the correct chute,
                // RandomCorrect distractor 1, Random distractor 0 on its first pass, and
                // DataDrivenProof whatever GetAnswer decides for the current key.
                case 3: // correct behaviors
                    if (_automation.TestMode == TestModes.HighlightFlow) _automation.Controller.ClickOnSprite(GetChuteByNumber(test_correctAnswer), true);
                    if (_automation.TestMode == TestModes.RandomCorrect) _automation.Controller.ClickOnSprite(GetChuteByNumber(test_distractors[1]), true);
                    // The else-if chain binds to the inner counter test, so Random mode clicks
                    // only when the counter is 0 and then moves it to 1 for FirstIncorrect.
                    if (_automation.TestMode == TestModes.Random)
                        if (_RandomCount == 0)
                        {
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_distractors[0]), true);
                            _RandomCount = 1;
                        }

                    //correct behaviors for DataDrivenProof
                    if (_automation.TestMode == TestModes.DataDrivenProof)
                    {
                        // A true answer for the current key drops the correct chute; false drops
                        // distractor 0, which leads into the incorrect states.
                        if (_automation.GetAnswer(_CorrectPlusCurrentWord))
                        {
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_correctAnswer), true);
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_distractors[0]), true);
                        }
                    }
                    break;

                // Interaction 4 submits the drop; see ClickCheckMark for why this may only release
                // the mouse.
                case 4:
                    ClickCheckMark();
                    break;
            }

			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
        }//End of method FirstQuestion2Instruction

        //##################################################### state 30, Instruction, Category 3
        [State((int)ActivityStates.Instruction)] 
        public new void Instruction()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
			try
			{

            _currentInteraction = StateManager.Interaction;
            try
            {
                base.Instruction();
            }
            catch (Exception e)
            {
                _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
            }

            //do some checking if required
            switch (_currentInteraction)
            {
                case (int)ActivityInteractions.First:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;

                // Same choices as FirstQuestion2Instruction for most modes, but DataDrivenProof
                // falls back to distractor 1 here and Random has three steps instead of one.
                case 3: // correct behaviors
                    if (_automation.TestMode == TestModes.HighlightFlow) _automation.Controller.ClickOnSprite(GetChuteByNumber(test_correctAnswer), true);
                    if (_automation.TestMode == TestModes.RandomCorrect) _automation.Controller.ClickOnSprite(GetChuteByNumber(test_distractors[1]), true);
                    // Counter 0 starts a new wrong answer, 2 gives the second wrong answer after a
                    // correct one, and 4 finishes the cycle with the correct chute and resets to
                    // 0; counter values 1 and 3 click nothing here.
                    if (_automation.TestMode == TestModes.Random)
                        if (_RandomCount == 0)
                        {
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_distractors[0]), true);
                            _RandomCount = 1;
                        }
                        else if (_RandomCount == 2)
                        {
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_distractors[0]), true);
                            _RandomCount = 3;
                        }
                        else if (_RandomCount == 4)
                        {
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_correctAnswer), true);
                            _RandomCount = 0;
                        }

                    //correct behaviors for DataDrivenProof
                    if (_automation.TestMode == TestModes.DataDrivenProof)
                    {
                        if (_automation.GetAnswer(_CorrectPlusCurrentWord))
                        {
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_correctAnswer), true);
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_distractors[1]), true);
                        }
                    }
                    break;

                // Interaction 4 submits the drop through the check mark.
                case 4:
                    ClickCheckMark();
                    break;
            }

			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
        }//End of method Instruction

        //##################################################### state 40, Correct, Category 2  (No Automation Required)
        [State((int)ActivityStates.Correct)]
        public new void Correct()
        {
            // Correct needs no clicks, so the base state is only run and recorded.
            _automation.EmptyAutomationState(() => base.Correct(), StateManager.State, StateManager.Interaction);
        }//End of method Correct

        //##################################################### state 50, FirstIncorrect, Category 5
        [State((int)ActivityStates.FirstIncorrect)]
        public new void FirstIncorrect()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
			try
			{

            _currentInteraction = StateManager.Interaction;
            try
            {
                base.FirstIncorrect();
            }
            catch (Exception e)
            {
                _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
            }

            //do some checking if required. 
            switch (_currentInteraction)
            {
                case (int)ActivityInteractions.First:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;

                // Interaction 3 chooses the retry after a first wrong answer; HighlightFlow clicks
                // nothing here because its flow never reaches this state.
                case 3:
                    if (_automation.TestMode == TestModes.RandomCorrect) _automation.Controller.ClickOnSprite(GetChuteByNumber(test_distractors[0]), true);
                    // Counter 1 answers correctly and moves to 2; counter 3 drops distractor 1 and
                    // leaves the counter at 3, so SecondIncorrect handles the next step.
                    if (_automation.TestMode == TestModes.Random)
                        if (_RandomCount == 1)
                        {
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_correctAnswer), true);
                            _RandomCount = 2;
                        }
                        else if (_RandomCount == 3)
                        {
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_distractors[1]), true);
                        }

                    // A false answer drops distractor 0 again so that the run reaches
                    // SecondIncorrect; a true answer clicks nothing here.
                    if (_automation.TestMode == TestModes.DataDrivenProof)
                    {
                        if (!_automation.GetAnswer(_CorrectPlusCurrentWord))
                        {
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_distractors[0]), true);
                        }
                    }

                    break;

                case 4:
                    ClickCheckMark();
                    break;
            }

			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
        }//End of method FirstIncorrect

        //##################################################### state 60, SecondIncorrect, Category 5

        [State((int)ActivityStates.SecondIncorrect)]
        public new void SecondIncorrect()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
			try
			{

            _currentInteraction = StateManager.Interaction;
            try
            {
                base.SecondIncorrect();
            }
            catch (Exception e)
            {
                _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
            }
                
            //do some checking if required
            switch (_currentInteraction)
            {
                case (int)ActivityInteractions.First:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;

                // SecondIncorrect acts at interaction 1 rather than 3, and every mode that acts
                // here drops the correct chute.
                case 1:
                    if (_automation.TestMode == TestModes.RandomCorrect) _automation.Controller.ClickOnSprite(GetChuteByNumber(test_correctAnswer), true);
                    if (_automation.TestMode == TestModes.Random)
                        if (_RandomCount == 2)
                        {
                            // Counter 2 answers correctly without changing the counter; only
                            // counter 3 moves on to 4.
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_correctAnswer), true);
                        }
                        else if (_RandomCount == 3)
                        {
                            _automation.Controller.ClickOnSprite(GetChuteByNumber(test_correctAnswer), true);
                            _RandomCount = 4;
                        }

                    //key correct behavior
                    if (_automation.TestMode == TestModes.DataDrivenProof && !_automation.GetAnswer(_CorrectPlusCurrentWord))
                    {
                        // After two wrong drops the key-driven run finishes this question with the
                        // correct chute.
                        _automation.Controller.ClickOnSprite(GetChuteByNumber(test_correctAnswer), true);
                    }
                    break;

                // Releases the drop press from interaction 1 if it is still held.
                case 2:
                    if (_automation.Controller.IsProcessingClick)
                    {
                        _automation.Controller.ReleaseMouseButton(0);
                    }
                    break;
            }

			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
        }//End of method SecondIncorrect
        //##################################################### state 70, Final, Category 1  (i.e. dismiss final)
        [State((int)ActivityStates.Final)]
        public new void Final()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
			try
			{

            _currentInteraction = StateManager.Interaction;
            try
            {
                base.Final();
            }
            catch (Exception e)
            {
                _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
            }

            //do some checking if required
            switch (_currentInteraction)
            {
                case (int)ActivityInteractions.First:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;

                // Interaction 2 of Final decides the result: the first pass verifies the visited
                // flow and posts it, and any later pass ends the test.
                case 2:
                    if (!_posted)
                    {
                        // VerifyFlowAtEnd receives the running verdict and returns the one that
                        // gets posted.
                        _passed = _automation.VerifyFlowAtEnd(_passed);
                        _posted = true;

                        // The log line records the verdict, mode and dataset together so one run
                        // can be matched to its data.
                        _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                        _automation.PostFinalResult(_passed);
                    }
                    else
                    {
                        // Reaching here means the result has already been posted, so the test
                        // ends.
                        _automation.AutomationLetsGo(this);
                    }
                    break;
            }

			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
        }//End of method Final
        
        [State((int)ActivityStates.RewardScreenState)]
        public new void RewardScreenState()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
			try
			{

            _currentInteraction = StateManager.Interaction;
            try
            {
                base.RewardScreenState();
            }
            catch (Exception e)
            {
                _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
            }

            switch (_currentInteraction)
            {
                // The reward screen is the other point where the run ends; the result itself is
                // posted from Final.
                case (int)ActivityInteractions.RewardScreenInteraction:
            _automation.AutomationLetsGo(this);
                    break;
            }

			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
        } //End of Method RewardScreenState
        #region **************** CUSTOM SETUP METHODS

        /// <summary>
        /// Each test mode adds the keys of the states it is expected to reach, every one starting
        /// as false; the key is the state number followed by ".0", e.g. Intro as state 10 gives
        /// "10.0". States not listed, such as the reward screen, are not expected.
        /// </summary>
        private void SetFlow()
        {
            #region TestModeVariable 0 = HighlightFlow

            // HighlightFlow always drops the correct chute, so FirstIncorrect and SecondIncorrect
            // are left out of its expected flow.
            if (_automation.TestMode == TestModes.HighlightFlow)
            {
                //Build Flow

                //**Intro
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Intro), false);

                //**QuestionSetup
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.QuestionSetup), false);

                //**FirstQuestionInstruction
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.FirstQuestionInstruction), false);

                //**FirstQuestion2Instruction
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.FirstQuestion2Instruction), false);

                //**Instruction
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Instruction), false);

                //**Correct
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Correct), false);

                //**Final
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Final), false);
            }

            #endregion

            #region TestModeVariable 1 = RandomCorrect
            // RandomCorrect drops distractors first, so its flow includes both incorrect states
            // before the correct one.
            if (_automation.TestMode == TestModes.RandomCorrect)
            {
                //Build Flow

                //**Intro
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Intro), false);

                //**QuestionSetup
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.QuestionSetup), false);

                //**FirstQuestionInstruction
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.FirstQuestionInstruction), false);

                //**FirstQuestion2Instruction
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.FirstQuestion2Instruction), false);

                //**Instruction
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Instruction), false);

                //**Correct
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Correct), false);

                //**FirstIncorrect
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.FirstIncorrect), false);


                //**SecondIncorrect
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.SecondIncorrect), false);

                //**Final
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Final), false);
            }
            #endregion

            #region TestModeVariable 3 = Random
            // Random mode walks through both incorrect states across its counter cycle, so they
            // are expected as well.
            if (_automation.TestMode == TestModes.Random)
            {
                //Build Flow

                //**Intro
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Intro), false);

                //**QuestionSetup
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.QuestionSetup), false);

                //**FirstQuestionInstruction
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.FirstQuestionInstruction), false);

                //**FirstQuestion2Instruction
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.FirstQuestion2Instruction), false);

                //**Instruction
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Instruction), false);

                //**Correct
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Correct), false);

                //FirstIncorrect
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.FirstIncorrect), false);

                //**SecondIncorrect
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.SecondIncorrect), false);

                //**Final
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Final), false);
            }
            #endregion

            #region TestModeVariable 13 = DataDrivenProof
            // DataDrivenProof lists the same states as Random, since a false answer for a key
            // leads through both incorrect states.
            if (_automation.TestMode == TestModes.DataDrivenProof)
            {
                //Build Flow

                //**Intro
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Intro), false);

                //**QuestionSetup
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.QuestionSetup), false);

                //**FirstQuestionInstruction
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.FirstQuestionInstruction), false);

                //FirstQuestion2Instruction
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.FirstQuestion2Instruction), false);

                //**Instruction
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Instruction), false);

                //**Correct
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Correct), false);

                //**FirstIncorrect
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.FirstIncorrect), false);

                //**SecondIncorrect
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.SecondIncorrect), false);

                //**Final
                _automation.Flow.Add(String.Format("{0}.0", (int)ActivityStates.Final), false);
            }
            #endregion
        }//End of Method SetFlow

        /// <summary>
        /// Submits a drop, but only one action happens per call: if the previous press is still
        /// held it is released, and the check mark is clicked only when no click is being
        /// processed.
        /// </summary>
        private void ClickCheckMark()
        {
            // Clicking while a press is still held could overlap the two inputs, so the release is
            // done first and the check mark is left for a later call.
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0);
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_checkMark, true);
            }
        }//End of ClickCheckMark
        #endregion
    }//End of test_SyllableDrop

}
