/*
 * Drives the word-maze activity automatically during tests. It subclasses the activity and hooks
 * each activity state with a handler that first runs the activity's own step for that state, then
 * performs scripted input for the current interaction number. On a drag-start interaction a
 * handler finds which of the three shown words is correct, sets StartPoint to the centre of a word
 * and EndPoint to the maze target or the first sentence hotspot, and presses there. On later
 * interactions it walks the pointer from StartPoint toward EndPoint and releases the button when
 * the walk reports arrival. BaseLine mode drags the right word, while DataPoints, Learning and
 * Combine step through counters shared across handlers so wrong answers can come before the right
 * one; interaction 0 of the switch handlers checks off the flow registered in the constructor, and
 * FinalReward posts the result once.
 */
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Automation.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using Imagine.Interface.Factory;
using QuaviTix;
using System;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Test_WordMaze
{
   [AutomationActivityTest]
   [AutomationMode(TestModes.BaseLine, true)]
   [AutomationMode(TestModes.DataPoints, true)]
   [AutomationMode(TestModes.Learning, true)]
    public partial class Test_WordMaze : WordMaze.WordMaze
    {
        /// <summary>
        /// Automation service given to the constructor; every handler reads the end check, flow
        /// verification, answer choices and pointer controller through it.
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Taken from the activity dependencies; in this class it is used only to log the final
        /// pass result before it is posted.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Reads and writes go straight through to _automation.EndTest, so this property holds no
        /// value of its own.
        /// </summary>
        private bool _letsGo { get { return _automation.EndTest; } set { _automation.EndTest = value; } }
        /// <summary>
        /// Copied from StateManager.Interaction at the start of each handler that has a switch; it
        /// stays -1 until the first such handler runs.
        /// </summary>
        private int _currentInteraction = -1;

                /// <summary>
                /// Set once the final result has been posted, so a repeated FinalReward interaction
                /// 2 moves on through AutomationLetsGo instead of posting a second time.
                /// </summary>
                bool _posted;
                /// <summary>
                /// Starts true and is replaced by the value VerifyFlowAtEnd returns when given the
                /// current value.
                /// </summary>
                bool _passed = true;
                /// <summary>
                /// Index into Test_words of the word marked IsCorrect, recomputed on each
                /// drag-start interaction; if none of the first three words is marked, it keeps the
                /// value from the previous scan.
                /// </summary>
                int correctAnswerIndex;
                /// <summary>
                /// Indexes of the first two words not marked IsCorrect, in ascending order from the
                /// scan.
                /// </summary>
                int distractor1;
                int distractor2;
                /// <summary>
                /// Step counter for the wrong-answer sequences in DragIncorrectWordToMazel and
                /// DragIncorrectWordToSentenece; both read and write it, so a sequence begun by one
                /// is continued by the other. The values used are 0, 1, 2, 3 and 5.
                /// </summary>
                int failedPassThroughCount;
                /// <summary>
                /// Built once in the constructor from the current question; only its Count is read,
                /// which limits every scan to Test_words indexes 0 to 2.
                /// </summary>
                List<string> wordList;
                /// <summary>
                /// Position in the fixed answer cycle of DragRandomToSentence; it moves 0, 1, 2 and
                /// back to 0, with no randomness involved.
                /// </summary>
                int RandomAnswer;
                /// <summary>
                /// Set by the drag methods to the centre of the word being pressed, then passed by
                /// ref to WalkToPoint on later interactions, so the walk may change it.
                /// </summary>
                Point StartPoint;
                /// <summary>
                /// Drop target of the current drag: the centre of Test_questionMazel for maze
                /// drags, or the centre of the first sentence hotspot for sentence drags.
                /// </summary>
                Point EndPoint;

        /// <summary>
        /// Passes the activity dependencies and UI factories to the base activity, ties the
        /// automation to this instance, marks it InProgress, registers the flow entries the chosen
        /// test mode must pass through, and builds the word list.
        /// </summary>
        public Test_WordMaze(ActivityDependencies dependencies,
            IAccelerometerController accelerometer,
            IAutomation auto,
            IDateTime datetime,
            IApplication application,
            IProgressDotsFactory progressDotsFactory,
            IAudioSyncHighlighterFactory highlighterFactory,
            IParagraphWithHotspotsFactory paragraphWithHotspotsFactory
            )
            : base(dependencies, accelerometer, application, progressDotsFactory, highlighterFactory, paragraphWithHotspotsFactory)
        {
            _logger = dependencies.Logger;
            _automation = auto;
            // SetupAutomation receives this instance before the state is set or any flow entry is
            // added.
            _automation.SetupAutomation(this, true);
            _automation.State = AutomationStates.InProgress;

            // Each key is the state and interaction 0 joined by a dot, the same pair that switch
            // handlers pass to VerifyFlow at interaction 0; every entry starts false. These six
            // states are expected in every mode.
            _automation.Flow.Add(string.Format("{0}.{1}", ActivityState.FirstJump, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", ActivityState.EnterPrompt, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", ActivityState.Drag, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", ActivityState.Challenge, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", ActivityState.DraggedCorrect, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", ActivityState.FinalReward, 0), false);

            // DataPoints steers wrong answers into both the maze and the sentence, so it also
            // expects the Drop and ChallengeAnswerIncorrect states.
            if (_automation.TestMode == TestModes.DataPoints)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", ActivityState.Drop, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", ActivityState.ChallengeAnswerIncorrect, 0), false);
            }

            // Learning always expects Drop; its ChallengeAnswerIncorrect entry is decided by the
            // next check.
            if (_automation.TestMode == TestModes.Learning)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", ActivityState.Drop, 0), false);
            }

            // With DataSet 1 in Learning mode no ChallengeAnswerIncorrect entry is registered. The
            // mode checks never overlap, so no key is added twice.
            if (DataSet != 1 && _automation.TestMode == TestModes.Learning)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", ActivityState.ChallengeAnswerIncorrect, 0), false);
            }

            // Combine can answer wrongly in either part when GetAnswer returns false, so it
            // registers the same two extra states as DataPoints.
            if (_automation.TestMode == TestModes.Combine)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", ActivityState.Drop, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", ActivityState.ChallengeAnswerIncorrect, 0), false);
            }

            // Runs after the base constructor, so the question is read from Test_wordMazeData at
            // Test_setIndex as they stand at construction; the list is not rebuilt later.
            WordList();
        }

        /// <summary>
        /// Hands the activity's Intro step to EmptyAutomationState with the current state and
        /// interaction; this handler adds no scripted input of its own.
        /// </summary>
        [State(ActivityState.FirstJump)]
        public void State1()
        {
            _automation.EmptyAutomationState(Intro, StateManager.State, StateManager.Interaction);
        }

        //go to next word
        [State(ActivityState.EnterPrompt)]
        public void State2()
        {
            // When the automation reports the activity should end, LetsGo runs and the handler
            // returns before the activity step or any input.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

        // The outer try logs failures of the scripted input as automation errors, while the inner
        // try around SelectWord logs the activity's own failures as activity errors, so a failing
        // activity step still lets the input step run.
        try{
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // The activity's own step for this state runs before the automation acts on
                    // the same interaction.
                    SelectWord();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }


                switch (_currentInteraction)
                {
                    case 0:
                        // Interaction 0 checks off this state's flow entry.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 2 starts a maze drag: scan the first three words for the correct
                    // one and the two others, then choose which to press by mode.
                    case 2:
                        List<int> distractors = new List<int>();
                        // Example: IsCorrect flags false, true, false give correctAnswerIndex 1,
                        // distractor1 0 and distractor2 2. With fewer than two unmarked words,
                        // distractors[1] throws and the outer catch logs it as an automation
                        // error.
                        for (int i = 0; i < wordList.Count; i++)
                        {
                            if (Test_words[i].IsCorrect)
                            {
                                correctAnswerIndex = i;
                            }

                            if (!Test_words[i].IsCorrect)
                            {
                                distractors.Add(i);
                            }
                        }
                        distractor1 = distractors[0];
                        distractor2 = distractors[1];

                        // BaseLine drags the correct word straight away.
                        if (_automation.TestMode == TestModes.BaseLine)
                        {
                            DragCorrectWordToMazel(correctAnswerIndex);
                        }
                        else if (_automation.TestMode == TestModes.DataPoints || _automation.TestMode == TestModes.Learning)
                        {
                            // DataPoints and Learning share one wrong-answer method, which itself
                            // branches on mode.
                            DragIncorrectWordToMazel(correctAnswerIndex, distractor1, distractor2);
                        }
                        else if (_automation.TestMode == TestModes.Combine)
                        {
                            // Combine asks the automation whether to answer this target word
                            // correctly; false sends it through the same wrong-answer sequence.
                            if (_automation.GetAnswer(Test_wordMazeData.QuestionDatas[Test_setIndex].TargetWord))
                            {
                                DragCorrectWordToMazel(correctAnswerIndex);
                            }
                            else
                                DragIncorrectWordToMazel(correctAnswerIndex, distractor1, distractor2);
                        }
                        break;

                    // Each of interactions 3 to 6 calls WalkToPoint with StartPoint by ref; once
                    // it returns true and a press is still held, the button is released, dropping
                    // the word at EndPoint.
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        if (_automation.Controller.WalkToPoint(ref StartPoint, EndPoint, 2))
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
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

        //choose correct
        [State(ActivityState.Drag)]
        public void State3()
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
                    // SelectedCorrect is the activity step for this state; its failures are logged
                    // without stopping the input below.
                    SelectedCorrect();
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
                    // Here the drag starts at interaction 4 and always uses the correct word,
                    // whatever the mode; the distractor fields are still refreshed from the scan.
                    case 4:
                        List<int> distractors = new List<int>();
                        // The else-if puts each word in exactly one group, which gives the same
                        // result as the two separate checks in the other handlers.
                        for (int i = 0; i < wordList.Count; i++)
                        {
                            if (Test_words[i].IsCorrect)
                            {
                                correctAnswerIndex = i;
                            }
                            else if (!Test_words[i].IsCorrect)
                            {
                                distractors.Add(i);
                            }
                        }
                        distractor1 = distractors[0];
                        distractor2 = distractors[1];

                        DragCorrectWordToMazel(correctAnswerIndex);
                        break;

                    // Only interaction 5 walks and releases in this state.
                    case 5:
                        if (_automation.Controller.WalkToPoint(ref StartPoint, EndPoint, 2))
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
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

        /// <summary>
        /// Handler for the Drop state: runs the activity's SelectedIncorrect step, then at
        /// interaction 2 starts the next maze drag for the modes that give wrong answers and drops
        /// it at interaction 4.
        /// </summary>
        [State(ActivityState.Drop)]
        public void State4()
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
                    SelectedIncorrect();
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
                    // Drag starts at interaction 2; the two loops here produce the same indexes as
                    // the single loop in State2.
                    case 2:
                        List<int> distractors = new List<int>();
                        for (int i = 0; i < wordList.Count; i++)
                        {
                            if (Test_words[i].IsCorrect)
                            {
                                correctAnswerIndex = i;
                            }
                        }

                        for (int i = 0; i < wordList.Count; i++)
                        {
                            if (!Test_words[i].IsCorrect)
                            {
                                distractors.Add(i);
                            }
                        }
                        distractor1 = distractors[0];
                        distractor2 = distractors[1];

                        // There is no BaseLine branch, so in that mode no drag starts here;
                        // BaseLine also registers no Drop flow entry.
                        if (_automation.TestMode == TestModes.DataPoints || _automation.TestMode == TestModes.Learning)
                        {
                            DragIncorrectWordToMazel(correctAnswerIndex, distractor1, distractor2);
                        }
                        else if (_automation.TestMode == TestModes.Combine)
                        {
                            if (_automation.GetAnswer(Test_wordMazeData.QuestionDatas[Test_setIndex].TargetWord))
                            {
                                DragCorrectWordToMazel(correctAnswerIndex);
                            }
                            else
                                DragIncorrectWordToMazel(correctAnswerIndex, distractor1, distractor2);
                        }
                        break;

                    // Only interaction 4 walks and releases here.
                    case 4:
                        if (_automation.Controller.WalkToPoint(ref StartPoint, EndPoint, 2))
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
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

        /// <summary>
        /// Handler for the sentence challenge: after the activity's DragWord step, interaction 2
        /// presses a word chosen by mode and interactions 3 and 4 walk it to the first sentence
        /// hotspot.
        /// </summary>
        [State(ActivityState.Challenge)]
        public void State5()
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
                    DragWord();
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
                        List<int> distractors = new List<int>();
                        for (int i = 0; i < wordList.Count; i++)
                        {
                            if (Test_words[i].IsCorrect)
                            {
                                correctAnswerIndex = i;
                            }
                        }

                        for (int i = 0; i < wordList.Count; i++)
                        {
                            if (!Test_words[i].IsCorrect)
                            {
                                distractors.Add(i);
                            }
                        }
                        distractor1 = distractors[0];
                        distractor2 = distractors[1];

                        // Sentence drags: BaseLine drops the correct word, DataPoints steps
                        // through the wrong-answer sequence, and Learning uses the fixed cycle of
                        // DragRandomToSentence.
                        if (_automation.TestMode == TestModes.BaseLine)
                        {
                            DragCorrectWordToSentence(correctAnswerIndex);
                        }
                        else if (_automation.TestMode == TestModes.DataPoints)
                        {
                            DragIncorrectWordToSentenece(correctAnswerIndex, distractor1, distractor2);
                        }
                        else if (_automation.TestMode == TestModes.Learning)
                        {
                            DragRandomToSentence(correctAnswerIndex, distractor1, distractor2);
                        }
                        else if (_automation.TestMode == TestModes.Combine)
                        {
                            // Combine chooses between the correct word and the wrong-answer
                            // sequence from GetAnswer on the target word, as in the maze handlers.
                            if (_automation.GetAnswer(Test_wordMazeData.QuestionDatas[Test_setIndex].TargetWord))
                            {
                                DragCorrectWordToSentence(correctAnswerIndex);
                            }
                            else
                                DragIncorrectWordToSentenece(correctAnswerIndex, distractor1, distractor2);
                        }
                        break;

                    // Interactions 3 and 4 both walk and release.
                    case 3:
                    case 4:
                        if (_automation.Controller.WalkToPoint(ref StartPoint, EndPoint, 2))
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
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

        /// <summary>
        /// Hands the activity's DraggedCorrect step to EmptyAutomationState with the current state
        /// and interaction; no scripted input is added here.
        /// </summary>
        [State(ActivityState.DraggedCorrect)]
        public void State6()
        {
            _automation.EmptyAutomationState(DraggedCorrect, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Handler for a wrong sentence answer: after the activity's DraggedIncorrect step,
        /// interaction 2 starts another sentence drag so the wrong-answer sequence can continue,
        /// and interaction 4 drops it.
        /// </summary>
        [State(ActivityState.ChallengeAnswerIncorrect)]
        public void State7()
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
                    DraggedIncorrect();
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
                        List<int> distractors = new List<int>();
                        for (int i = 0; i < wordList.Count; i++)
                        {
                            if (Test_words[i].IsCorrect)
                            {
                                correctAnswerIndex = i;
                            }
                        }

                        for (int i = 0; i < wordList.Count; i++)
                        {
                            if (!Test_words[i].IsCorrect)
                            {
                                distractors.Add(i);
                            }
                        }
                        distractor1 = distractors[0];
                        distractor2 = distractors[1];

                        // No BaseLine branch here either; Learning uses the wrong-answer sequence
                        // in this state rather than DragRandomToSentence.
                        if (_automation.TestMode == TestModes.DataPoints || _automation.TestMode == TestModes.Learning)
                        {
                            DragIncorrectWordToSentenece(correctAnswerIndex, distractor1, distractor2);
                        }
                        else if (_automation.TestMode == TestModes.Combine)
                        {
                            if (_automation.GetAnswer(Test_wordMazeData.QuestionDatas[Test_setIndex].TargetWord))
                            {
                                DragCorrectWordToSentence(correctAnswerIndex);
                            }
                            else
                                DragIncorrectWordToSentenece(correctAnswerIndex, distractor1, distractor2);
                        }
                        break;

                    // Only interaction 4 walks and releases in this state.
                    case 4:
                        if (_automation.Controller.WalkToPoint(ref StartPoint, EndPoint, 2))
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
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

        /// <summary>
        /// Handler for the final reward: interaction 0 checks its flow entry, and interaction 2
        /// posts the overall result on the first visit and hands control on through
        /// AutomationLetsGo on any later visit.
        /// </summary>
        [State(ActivityState.FinalReward)]
        public void State11()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

        try{
                _currentInteraction = StateManager.Interaction;

                try
                {
                    RewardScreen();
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

                        if (!_posted)
                        {
                            // VerifyFlowAtEnd receives the current _passed, which starts true, and
                            // its return value is what gets logged and posted.
                            _passed = _automation.VerifyFlowAtEnd(_passed);

                            // Set before posting, so if PostFinalResult throws, the outer catch
                            // logs it and a repeat of interaction 2 still will not post again.
                            _posted = true;

                            _logger.Info("Automation PostFinalResult - _passed = (" + _passed + ")");
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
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


        /// <summary>
        /// Handler for the reward screen's own state number: runs the activity's RewardScreenState
        /// step and ends the run through AutomationLetsGo at interaction 43; other interactions
        /// only run the activity step.
        /// </summary>
        [State(RewardScreenStateNumber)]
         public void RewardScreenState2()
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
                    RewardScreenState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }


                switch (_currentInteraction)
                {
                    // End Activity
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Lists the current question's words in the order target, first distractor, second
        /// distractor. Nothing reads this order against Test_words; correctness always comes from
        /// Test_words[i].IsCorrect.
        /// </summary>
        private void WordList()
        {
            wordList = new List<string>()
            {
                Test_wordMazeData.QuestionDatas[Test_setIndex].TargetWord,
                Test_wordMazeData.QuestionDatas[Test_setIndex].DistractorOne,
                Test_wordMazeData.QuestionDatas[Test_setIndex].DistractorTwo
            };
        }

        /// <summary>
        /// Starts a maze drag with the correct word: a press still held is released, the centre of
        /// the word's Text bounds is pressed, and EndPoint is aimed at the centre of
        /// Test_questionMazel. Example: Text X 100, Width 60, Y 40, Height 20 give StartPoint (130,
        /// 50).
        /// </summary>
        private void DragCorrectWordToMazel(int correctWordIndex)
        {
            StartPoint = new Point(
                Test_words[correctWordIndex].Text.X + Test_words[correctWordIndex].Text.Width / 2,
                Test_words[correctWordIndex].Text.Y + Test_words[correctWordIndex].Text.Height / 2);
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton();
            }
            _automation.Controller.ClickOnPoint(StartPoint);
            EndPoint = new Point(
                Test_questionMazel.Location.X + Test_questionMazel.Width / 2,
                Test_questionMazel.Location.Y + Test_questionMazel.Height / 2);
        }

        /// <summary>
        /// Chooses which word to press for the maze from failedPassThroughCount and the mode;
        /// &amp;&amp; binds tighter than ||, so each condition is two separate count-and-mode
        /// pairs. Traced from 0, DataPoints and Combine both drag distractor1, then distractor2,
        /// then the correct word, ending at 0; Combine moves 0 to 2 instead of 0 to 1 on the first
        /// step. Learning skips this chain and uses the block below.
        /// </summary>
        private void DragIncorrectWordToMazel(int correctWordIndex, int distractor1Index, int distractor2Index)
        {
            if (failedPassThroughCount ==0 && _automation.TestMode != TestModes.Learning || 
                failedPassThroughCount == 1 && _automation.TestMode == TestModes.Combine)
            {
                StartPoint = new Point(
                Test_words[distractor1Index].Text.X + Test_words[distractor1Index].Text.Width / 2,
                Test_words[distractor1Index].Text.Y + Test_words[distractor1Index].Text.Height / 2);
                if (_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ReleaseMouseButton();
                }
                _automation.Controller.ClickOnPoint(StartPoint);
                EndPoint = new Point(
                    Test_questionMazel.Location.X + Test_questionMazel.Width / 2,
                    Test_questionMazel.Location.Y + Test_questionMazel.Height / 2);
                // DataPoints continues from 1; Combine is moved on to 2 so its next call matches
                // the second branch.
                failedPassThroughCount = 1;
                if (_automation.TestMode == TestModes.Combine)
                {
                    failedPassThroughCount = 2;
                }
            }
            else if (failedPassThroughCount == 1 && _automation.TestMode == TestModes.DataPoints || 
                failedPassThroughCount == 2 && _automation.TestMode == TestModes.Combine)
            {
                StartPoint = new Point(
                Test_words[distractor2Index].Text.X + Test_words[distractor2Index].Text.Width / 2,
                Test_words[distractor2Index].Text.Y + Test_words[distractor2Index].Text.Height / 2);
                if (_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ReleaseMouseButton();
                }
                _automation.Controller.ClickOnPoint(StartPoint);
                EndPoint = new Point(
                    Test_questionMazel.Location.X + Test_questionMazel.Width / 2,
                    Test_questionMazel.Location.Y + Test_questionMazel.Height / 2);
                // 3 marks that both distractors have been dragged, so the next call drags the
                // correct word.
                failedPassThroughCount = 3;
            }
            else if (failedPassThroughCount == 3 || failedPassThroughCount == 3 && _automation.TestMode == TestModes.Combine)
            {
                StartPoint = new Point(
                Test_words[correctWordIndex].Text.X + Test_words[correctWordIndex].Text.Width / 2,
                Test_words[correctWordIndex].Text.Y + Test_words[correctWordIndex].Text.Height / 2);
                if (_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ReleaseMouseButton();
                }
                _automation.Controller.ClickOnPoint(StartPoint);
                EndPoint = new Point(
                    Test_questionMazel.Location.X + Test_questionMazel.Width / 2,
                    Test_questionMazel.Location.Y + Test_questionMazel.Height / 2);
                // Back to 0 ends the cycle, so the next wrong-answer run starts with distractor1
                // again.
                failedPassThroughCount = 0;
            }
                                    
            // Learning-only steps, checked after the chain above: from 0 the second distractor is
            // dragged and the counter becomes 5, and from 5 the correct word is dragged and the
            // counter returns to 0.
            if (failedPassThroughCount == 0 && _automation.TestMode == TestModes.Learning)
            {
                StartPoint = new Point(
                Test_words[distractor2].Text.X + Test_words[distractor2].Text.Width / 2,
                Test_words[distractor2].Text.Y + Test_words[distractor2].Text.Height / 2);
                if (_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ReleaseMouseButton();
                }
                _automation.Controller.ClickOnPoint(StartPoint);
                EndPoint = new Point(
                    Test_questionMazel.Location.X + Test_questionMazel.Width / 2,
                    Test_questionMazel.Location.Y + Test_questionMazel.Height / 2);
                failedPassThroughCount = 5;
            }
            else if (failedPassThroughCount == 5 && _automation.TestMode == TestModes.Learning)
            {
                StartPoint = new Point(
                Test_words[correctWordIndex].Text.X + Test_words[correctWordIndex].Text.Width / 2,
                Test_words[correctWordIndex].Text.Y + Test_words[correctWordIndex].Text.Height / 2);
                if (_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ReleaseMouseButton();
                }
                _automation.Controller.ClickOnPoint(StartPoint);
                EndPoint = new Point(
                    Test_questionMazel.Location.X + Test_questionMazel.Width / 2,
                    Test_questionMazel.Location.Y + Test_questionMazel.Height / 2);
                failedPassThroughCount = 0;
            }
        }

        /// <summary>
        /// Sentence drag with the correct word; CorrectSentence sets both points and presses.
        /// </summary>
        private void DragCorrectWordToSentence(int correctWordIndex)
        {
            CorrectSentence(correctWordIndex);
        }

        /// <summary>
        /// Same counter sequence as DragIncorrectWordToMazel, but the points come from
        /// FirstIncorrectSentence, SecondIncorrectSentence and CorrectSentence, so the drop lands
        /// on the sentence hotspot instead of the maze. Because the counter is shared, a maze
        /// sequence left at 1, 2 or 3 continues here at its next step.
        /// </summary>
        private void DragIncorrectWordToSentenece(int correctWordIndex, int distractor1Index, int distractor2Index)
        {
            if (failedPassThroughCount == 0 && _automation.TestMode != TestModes.Learning ||
                failedPassThroughCount == 1 && _automation.TestMode == TestModes.Combine)
            {
                FirstIncorrectSentence(distractor1Index);
                failedPassThroughCount = 1;
                if (_automation.TestMode == TestModes.Combine)
                {
                    failedPassThroughCount = 2;
                }
            }
            else if (failedPassThroughCount == 1 && _automation.TestMode == TestModes.DataPoints || 
                failedPassThroughCount == 2 && _automation.TestMode == TestModes.Combine)
            {
                SecondIncorrectSentence(distractor2Index);
                failedPassThroughCount = 3;
            }
            else if (failedPassThroughCount == 3 || failedPassThroughCount == 3 && _automation.TestMode == TestModes.Combine)
            {
                CorrectSentence(correctWordIndex);
                failedPassThroughCount = 0;
            }

            // Learning alternates the second distractor and the correct word, using 5 as the
            // in-between counter value.
            if (failedPassThroughCount == 0 && _automation.TestMode == TestModes.Learning)
            {
                SecondIncorrectSentence(distractor2Index);
                failedPassThroughCount = 5;
            }
            else if (failedPassThroughCount == 5 && _automation.TestMode == TestModes.Learning)
            {
                CorrectSentence(correctWordIndex);
                failedPassThroughCount = 0;
            }
        }

        /// <summary>
        /// Cycles the three answers in a fixed order using RandomAnswer, rescanning Test_words and
        /// overwriting correctAnswerIndex, distractor1 and distractor2 itself. Traced from 0: the
        /// first call drags the correct word and the second the first distractor; the third sets up
        /// the second distractor, then, with RandomAnswer now 3, the check below sets up the
        /// correct word in the same call and resets to 0.
        /// </summary>
        private void DragRandomToSentence(int correctWordIndex, int distractor1Index, int distractor2Index)
        {
            List<int> distractors = new List<int>();
            for (int i = 0; i < wordList.Count; i++)
            {
                if (Test_words[i].IsCorrect)
                {
                    correctAnswerIndex = i;
                }
            }

            for (int i = 0; i < wordList.Count; i++)
            {
                if (!Test_words[i].IsCorrect)
                {
                    distractors.Add(i);
                }
            }
            distractor1 = distractors[0];
            distractor2 = distractors[1];

            if (RandomAnswer == 0)
            {
                CorrectSentence(correctAnswerIndex);
                RandomAnswer = 1;
            }
            else if (RandomAnswer == 1)
            {
                FirstIncorrectSentence(distractor1);
                RandomAnswer = 2;
            }
            else if (RandomAnswer == 2)
            {
                SecondIncorrectSentence(distractor2);
                RandomAnswer = 3;
            }

            // Checked after the chain, so it runs in the same call that moved RandomAnswer to 3;
            // its points replace those just set.
            if (RandomAnswer == 3)
            {
                CorrectSentence(correctAnswerIndex);
                RandomAnswer = 0;
            }
        }

        /// <summary>
        /// Presses the centre of the chosen word and aims at the centre of the paragraph's first
        /// hotspot, shifted by the paragraph's X and the sentence background's position; on Y the
        /// paragraph adds half its Y. Example: hotspot X 100, Width 40, paragraph X 20, background
        /// X 50 give end X 100 + 20 + 20 + 50 = 190; hotspot Y 10, Height 30, paragraph Y 60,
        /// background Y 200 give end Y 10 + 15 + 30 + 200 = 255.
        /// </summary>
        private void CorrectSentence(int correctWordIndex)
        {
            StartPoint = new Point(
                Test_words[correctWordIndex].Text.X + Test_words[correctWordIndex].Text.Width / 2,
                Test_words[correctWordIndex].Text.Y + Test_words[correctWordIndex].Text.Height / 2);
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton();
            }
            _automation.Controller.ClickOnPoint(StartPoint);
            // Index 0 is the only hotspot read, so every sentence drag in this class targets the
            // first hotspot.
            Rect temp = Test_paragraphWithHotspots.getHotspotRectAtIndex(0);
            EndPoint = new Point(
                temp.X + temp.Width / 2 + Test_paragraphWithHotspots.CurrentParagraph.Location.X + Test_sentenceBackground.X,
                temp.Y + temp.Height / 2 + Test_paragraphWithHotspots.CurrentParagraph.Y / 2 + Test_sentenceBackground.Y);
        }

        /// <summary>
        /// Same steps as CorrectSentence but presses the word at the given index; the parameter
        /// hides the distractor1 field, so the field is not read here.
        /// </summary>
        private void FirstIncorrectSentence(int distractor1)
        {
            StartPoint = new Point(
                Test_words[distractor1].Text.X + Test_words[distractor1].Text.Width / 2,
                Test_words[distractor1].Text.Y + Test_words[distractor1].Text.Height / 2);
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton();
            }
            _automation.Controller.ClickOnPoint(StartPoint);
            Rect temp = Test_paragraphWithHotspots.getHotspotRectAtIndex(0);
            EndPoint = new Point(
                temp.X + temp.Width / 2 + Test_paragraphWithHotspots.CurrentParagraph.Location.X + Test_sentenceBackground.X,
                temp.Y + temp.Height / 2 + Test_paragraphWithHotspots.CurrentParagraph.Y / 2 + Test_sentenceBackground.Y);
        }

        /// <summary>
        /// Same steps as CorrectSentence for the second distractor; the parameter hides the
        /// distractor2 field, so the value passed in is the one used.
        /// </summary>
        private void SecondIncorrectSentence(int distractor2)
        {
            StartPoint = new Point(
                Test_words[distractor2].Text.X + Test_words[distractor2].Text.Width / 2,
                Test_words[distractor2].Text.Y + Test_words[distractor2].Text.Height / 2);
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton();
            }
            _automation.Controller.ClickOnPoint(StartPoint);
            Rect temp = Test_paragraphWithHotspots.getHotspotRectAtIndex(0);
            EndPoint = new Point(
                temp.X + temp.Width / 2 + Test_paragraphWithHotspots.CurrentParagraph.Location.X + Test_sentenceBackground.X,
                temp.Y + temp.Height / 2 + Test_paragraphWithHotspots.CurrentParagraph.Y / 2 + Test_sentenceBackground.Y);
        }
    }
}
