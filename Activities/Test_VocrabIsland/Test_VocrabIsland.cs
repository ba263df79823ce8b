/*
 * Drives a word-and-sentence activity automatically for testing by subclassing it. Most state
 * handlers run the base activity's step for that state, then act on the current interaction
 * number: at interaction 0 they check arrival against the expected flow, and at a later
 * interaction they click sprites or screen points through the automation controller. SetFlow
 * records the state sequence expected for the chosen test mode, and the handlers pick yes/no and
 * right/wrong answers by mode so that the run follows that sequence. Handlers are called again and
 * again within a state, so progress lives in shared fields that are reset at interaction 0, and a
 * pending click is released on a later call before a new one is made. The CloseBottle handler
 * finishes by verifying, logging and posting the result over several calls.
 */
using System;
using System.Collections.Generic;

using Imagine.Activities.VocrabIsland;

using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_VocrabIsland
{
    /// <summary>
    /// These attributes mark the class as an automated activity test and list modes it runs in.
    /// Each listed mode gets its own expected flow in SetFlow and its own choices in the state
    /// handlers.
    /// </summary>
    [AutomationModeAttribute(TestModes.CorrectAlgorithm, true)]
    [AutomationModeAttribute(TestModes.WrongAlgorithm, true)]
    [AutomationModeAttribute(TestModes.LearnToSayIt, true)]
    [AutomationModeAttribute(TestModes.RandomAlgorithm, true)]
    [AutomationActivityTestAttribute]
    public class Test_VocrabIsland : Imagine.Activities.VocrabIsland.VocrabIsland
    {
        /// <summary>
        /// Milliseconds that SendToTeacher holds a pressed click before releasing it, measured from
        /// _startTime with the injected clock. With 2000, the release happens on the first call
        /// made more than two seconds after the press.
        /// </summary>
        private const int WaitTimeBeforeAction = 2000;

        /// <summary>
        /// State numbers shared by the StateAttribute tags and the flow strings built in SetFlow,
        /// so a handler and its flow entry refer to the same state. Changing a value here changes
        /// both at once.
        /// </summary>
        private static class StateIds
        {
            public const int Intro = 1;
            public const int ShowBottle = 2;
            public const int ShowWordIntro = 3;
            public const int RecognizeWord = 4;
            public const int Question1 = 5;
            public const int Correct1 = 6;
            public const int Wrong1 = 7;
            public const int ReadWord = 8;
            public const int ShowSentence = 9;
            public const int Animation = 10;
            public const int Question2 = 11;
            public const int Question2Result = 12;
            public const int FlashWords = 13;
            public const int WriteSentence = 14;
            public const int SubmitToTeacher = 15;
            public const int CloseBottle = 16;
        }

        /// <summary>
        /// Automation services injected through the constructor. The controller on _automation
        /// makes every click and release, and _dateTime supplies the clock that SendToTeacher times
        /// its presses against.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Interaction number captured at the start of each driving handler, before the base step
        /// runs, so the switch that follows acts on the interaction the call entered with. It is -1
        /// until the first driving handler runs.
        /// </summary>
        private int _currentInteraction = -1;

        /// <summary>
        /// Set once an answer sprite has been clicked in a quiz, and cleared at interaction 0 of
        /// each quiz state. While it is false the quiz handlers pick an answer; once it is true
        /// they click the check mark instead, so choosing and submitting take separate calls.
        /// </summary>
        private bool _answerSelected = false;

        /// <summary>
        /// Screen point of the last click on the sentence word in the general path of
        /// ShowInSentenceState9.
        /// </summary>
        private Point _wordInSentence;

        /// <summary>
        /// Hands the activity's dependencies and factories to the base activity, keeps the
        /// automation services, and registers this activity with the automation. The expected flow
        /// is built last, because SetFlow reads the automation's TestMode.
        /// </summary>
        public Test_VocrabIsland(ActivityDependencies dependencies,
                                 IMultipleChoiceFactory multipleChoiceFactory,
                                 ILogger logger,
                                 ISelectableTextFactory sentencFactory,
                                 IAutomation automation,
                                 IAutomationDetector automationDetector,
                                 IDateTime dateTime)
            : base(dependencies, multipleChoiceFactory, logger, sentencFactory)
        {
            _automation = automation;
            _automationDetector = automationDetector;
            // The logger field comes from the dependencies; the logger parameter is passed only to
            // the base constructor.
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this, true);

            _dateTime = dateTime;

            SetFlow();
        }

        /// <summary>
        /// Fills the automation's expected flow with "state.interaction" strings, one for each
        /// state the chosen mode should pass through, in order. For example, StateIds.Question1 is
        /// 5, so its entry is "5.0". A mode without a case here adds no entries.
        /// </summary>
        private void SetFlow()
        {
            switch (_automation.TestMode)
            {
                // The correct path answers yes and then the right answer in the first quiz, so it
                // goes from Correct1 straight to FlashWords and skips the reading, sentence,
                // animation and second quiz states.
                case TestModes.CorrectAlgorithm:
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Intro), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ShowBottle), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ShowWordIntro), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.RecognizeWord), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Question1), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Correct1), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.FlashWords), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.WriteSentence), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.SubmitToTeacher), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.CloseBottle), false);
                    break;

                // The wrong path answers yes and then a wrong answer, so Wrong1 is followed by
                // reading the word, the sentence, the animation and the second quiz before the
                // common ending.
                case TestModes.WrongAlgorithm:
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Intro), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ShowBottle), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ShowWordIntro), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.RecognizeWord), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Question1), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Wrong1), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ReadWord), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ShowSentence), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Animation), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Question2), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Question2Result), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.FlashWords), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.WriteSentence), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.SubmitToTeacher), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.CloseBottle), false);
                    break;

                // Both modes click No at the recognize step, so Question1 and its result states
                // are left out and the flow goes from RecognizeWord directly to ReadWord.
                case TestModes.LearnToSayIt:
                case TestModes.RandomAlgorithm:
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Intro), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ShowBottle), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ShowWordIntro), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.RecognizeWord), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ReadWord), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ShowSentence), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Animation), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Question2), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Question2Result), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.FlashWords), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.WriteSentence), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.SubmitToTeacher), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.CloseBottle), false);
                    break;

                // In this mode the answers come per word from GetAnswer, so the flow lists both
                // Correct1 and Wrong1 as well as the full later path.
                case TestModes.CrpAlgorithm:
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Intro), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ShowBottle), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ShowWordIntro), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.RecognizeWord), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Question1), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Correct1), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Wrong1), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ReadWord), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.ShowSentence), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Animation), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Question2), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.Question2Result), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.FlashWords), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.WriteSentence), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.SubmitToTeacher), false);
                    _automation.Flow.Add(string.Format("{0}.0", StateIds.CloseBottle), false);
                    break;
            }
        }

        /// <summary>
        /// Intro has no input to drive. The base Intro step is handed to EmptyAutomationState
        /// together with the current state and interaction.
        /// </summary>
        [StateAttribute(StateIds.Intro)]
        public void IntroState1()
        {
            _automation.EmptyAutomationState(Intro, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Running test result. It starts true, and CloseBottleState16 passes it through
        /// VerifyFlowAtEnd and posts whatever value comes back.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// The pattern shared by the driving handlers: if CheckToEndActivity returns true, the
        /// activity's LetsGo runs and nothing else happens on this call. Otherwise the base step
        /// runs inside its own try, so its exceptions are logged as activity errors and the
        /// automation input below is still applied. Failures in the automation part reach the outer
        /// catch and are logged as automation errors. Here the bottle is clicked at interaction 6.
        /// </summary>
        [StateAttribute(StateIds.ShowBottle)]
        public void OpenBottleState2()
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
                    OpenBottle();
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

                    case 6:
                        // A click from an earlier call that is still being processed is released
                        // first. Press and release therefore land on separate calls, and a new
                        // click is made only when none is pending.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(test_bottleSprite, true);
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
        /// The word introduction needs no input, so only the base ShowWord step is run through
        /// EmptyAutomationState.
        /// </summary>
        [StateAttribute(StateIds.ShowWordIntro)]
        public void ShowWordState3()
        {
            _automation.EmptyAutomationState(ShowWord, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// At interaction 6 the yes box or the no box is chosen by mode. That choice decides
        /// whether the run goes on to Question1 or straight to ReadWord, matching the flows SetFlow
        /// built.
        /// </summary>
        [StateAttribute(StateIds.RecognizeWord)]
        public void RecognizeWordState4()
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
                    base.RecognizeWord();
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

                    case 6:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        else
                        {
                            switch (_automation.TestMode)
                            {
                                // NoAlgorithm makes no click at all. The state is then left to the
                                // base activity alone.
                                case TestModes.NoAlgorithm:
                                    break;

                                case TestModes.CorrectAlgorithm:
                                case TestModes.WrongAlgorithm:
                                    _automation.Controller.ClickOnSprite(test_yesBoxSprite, true);
                                    break;

                                case TestModes.LearnToSayIt:
                                case TestModes.RandomAlgorithm:
                                    _automation.Controller.ClickOnSprite(test_noBoxSprite, true);
                                    break;

                                case TestModes.CrpAlgorithm:
                                    // GetAnswer is keyed by the current word number as a string.
                                    // True clicks yes and false clicks no, so each word can follow
                                    // a different path through the flow.
                                    if (_automation.GetAnswer(test_currentWord.ToString()))
                                    {
                                        _automation.Controller.ClickOnSprite(test_yesBoxSprite, true);
                                    }
                                    else
                                    {
                                        _automation.Controller.ClickOnSprite(test_noBoxSprite, true);
                                    }
                                    break;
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
        /// The first quiz acts at interaction 5. The first call with no click pending picks an
        /// answer, a later call submits it with the check mark, and a pending click is released in
        /// between. LearnToSayIt and RandomAlgorithm have no case here, and their flows do not
        /// include Question1.
        /// </summary>
        [StateAttribute(StateIds.Question1)]
        public void Quiz1State5()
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
                    Quiz1();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reset on arrival so each visit starts by choosing an answer rather than
                        // clicking the check mark left over from a previous word.
                        _answerSelected = false;
                        break;

                    case 5:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        else
                        {
                            if (!_answerSelected)
                            {
                                try
                                {
                                    // If reading the answers or clicking fails, the inner catch
                                    // logs the error and _answerSelected stays false, so the next
                                    // call tries the selection again.
                                    var answers = test_multipleChoice.Answers();
                                    int correctAnswer = test_multipleChoice.CorrectAnswer();

                                    switch (_automation.TestMode)
                                    {
                                        case TestModes.CorrectAlgorithm:
                                            SelectAnAnswer(answers, correctAnswer);
                                            break;

                                        case TestModes.WrongAlgorithm:
                                            SelectWrongAnswer(answers, correctAnswer);
                                            break;

                                        case TestModes.CrpAlgorithm:
                                            if (_automation.GetAnswer(test_currentWord.ToString()))
                                            {
                                                SelectAnAnswer(answers, correctAnswer);
                                            }
                                            else
                                            {
                                                SelectWrongAnswer(answers, correctAnswer);
                                            }
                                            break;
                                    }
                                }
                                catch (Exception e)
                                {
                                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                                }
                            }
                            else
                            {
                                // The answer was chosen on an earlier call, so clicking the check
                                // mark submits it.
                                _automation.Controller.ClickOnSprite(test_checkMarkButton, true);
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
        /// The correct-answer feedback needs no input and is run through EmptyAutomationState.
        /// </summary>
        [StateAttribute(StateIds.Correct1)]
        public void Quiz1CorrectState6()
        {
            _automation.EmptyAutomationState(Quiz1Correct, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// The wrong-answer feedback needs no input and is run through EmptyAutomationState.
        /// </summary>
        [StateAttribute(StateIds.Wrong1)]
        public void Quiz1WrongState7()
        {
            _automation.EmptyAutomationState(Quiz1Wrong, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Reading the word needs no input and is run through EmptyAutomationState.
        /// </summary>
        [StateAttribute(StateIds.ReadWord)]
        public void ReadWordState8()
        {
            _automation.EmptyAutomationState(ReadWord, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// At interaction 5 the handler clicks the current word inside the displayed sentence,
        /// after releasing any pending click.
        /// </summary>
        [StateAttribute(StateIds.ShowSentence)]
        public void ShowInSentenceState9()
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
                    base.ShowSentence();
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

                    case 5:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        else
                        {
                            // test_currentWord is used as a 1-based index: word 1 reads entry 0 of
                            // test_sentenceWord.
                            string wordInSentence = test_sentenceWord[test_currentWord - 1].WordInSentence;
                            IText sentenceText = test_sentenceText.TextObject;

                            // An entry that holds several words separated by spaces is reduced to
                            // one of them, chosen at random, before its position is looked up.
                            wordInSentence = CheckForDoubleVocabWord(wordInSentence);

                            // Special case for dataset 8 and this word. The click point comes from
                            // the word's first character index in the sentence plus a quarter of
                            // its length (integer division), converted to a location, offset by
                            // the text's Location and moved 15 pixels down. Example: at index 40
                            // with length 6, 6/4 is 1, so the location of character 41 is used.
                            if (DataSet == 8 && wordInSentence == "tinged")
                            {
                                Point p = (sentenceText.ConvertPositionToLocation(sentenceText.GetText().IndexOf(wordInSentence) + (wordInSentence.Length / 4))) + test_sentenceText.Location;
                                Point q = new Point(p.X, p.Y + 15);
                                _logger.Info(string.Format("@@@@@@@@ INFO @@@@@@@@ - Click Point (X, Y): ({0}, {1}",q.X ,q.Y ));
                                _automation.Controller.ClickOnPoint(q);
                            }
                            else
                            {
                                // For every other word, the automation finds the center of the
                                // first occurrence inside the text, and adding the text's
                                // ScreenLocation turns that point into screen coordinates.
                                _wordInSentence = _automation.GetCenterOfFirstWordWithin(sentenceText, wordInSentence) + sentenceText.ScreenLocation;

                                _automation.Controller.ClickOnPoint(_wordInSentence);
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
        /// Returns the word unchanged when it has no space. Otherwise it splits the text on single
        /// spaces and returns one part chosen at random. Example: "ice cream" splits into two
        /// parts, Next(0, 2) yields 0 or 1, and the result is "ice" or "cream". A null word throws
        /// in Contains, and the calling handler's outer catch logs it.
        /// </summary>
        private static string CheckForDoubleVocabWord(string theWord)
        {
            if (!theWord.Contains(" "))
                return theWord;

            var rnd = new Random();

            string[] words = theWord.Split(' ');

            // The upper bound of Next is exclusive, so ranPos always falls inside the array.
            int ranPos = rnd.Next(0, words.Length);

            theWord = words[ranPos];

            return theWord;
        }

        /// <summary>
        /// During the animation the handler only clears a pending click at interaction 6 and makes
        /// no new input, so the base animation runs unassisted.
        /// </summary>
        [StateAttribute(StateIds.Animation)]
        public void AnimationState10()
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
                    base.Animation();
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

                    case 6:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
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
        /// The second quiz acts at interaction 6 and uses the same choose-then-submit sequence as
        /// the first, with its own try around the input. Correct and Random pick the right answer,
        /// LearnToSayIt and Wrong pick a wrong one, and Crp decides per word.
        /// </summary>
        [StateAttribute(StateIds.Question2)]
        public void Quiz2State11()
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
                    base.Quiz2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reset on arrival so the check mark is not clicked before this quiz's own
                        // answer has been chosen.
                        _answerSelected = false;
                        break;

                    case 6:
                        try
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(0, true);
                            }
                            else
                            {
                                if (!_answerSelected)
                                {
                                    var answers = test_multipleChoice.Answers();
                                    int correctAnswer = test_multipleChoice.CorrectAnswer();

                                    switch (_automation.TestMode)
                                    {
                                        case TestModes.CorrectAlgorithm:
                                        case TestModes.RandomAlgorithm:
                                            SelectAnAnswer(answers, correctAnswer);
                                            break;

                                        case TestModes.NoAlgorithm:
                                            // With no answer chosen, _answerSelected stays false,
                                            // so the check mark is never clicked in this mode.
                                            break;

                                        case TestModes.LearnToSayIt:
                                        case TestModes.WrongAlgorithm:
                                            SelectWrongAnswer(answers, correctAnswer);
                                            break;

                                        case TestModes.CrpAlgorithm:
                                            if (_automation.GetAnswer(test_currentWord.ToString()))
                                            {
                                                SelectAnAnswer(answers, correctAnswer);
                                            }
                                            else
                                            {
                                                SelectWrongAnswer(answers, correctAnswer);
                                            }
                                            break;
                                    }
                                }
                                else
                                {

                                    _automation.Controller.ClickOnSprite(test_checkMarkButton, true);

                                }
                            }
                        }
                        catch (Exception e)
                        {
                            _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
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
        /// The second quiz's result screen needs no input and is run through EmptyAutomationState.
        /// </summary>
        [StateAttribute(StateIds.Question2Result)]
        public void Quiz2ResultState12()
        {
            _automation.EmptyAutomationState(Quiz2Result, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// The flash-words step takes no input. Its arrival is used to reset the three KeepWorking
        /// flags, so that the submit stage that follows always starts from the No button.
        /// </summary>
        [StateAttribute(StateIds.FlashWords)]
        public void FlashWordsState13()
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
                    FlashWords();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _noKeepWorkingPressed = false;
                        _yesPressedSansCheckedOff = false;
                        _sendToTeacher = false;
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Set once the sentence box has been filled in WriteSentenceState14, and cleared at that
        /// state's interaction 0, so the text is entered once per visit.
        /// </summary>
        private bool _sentenceWritten = false;
        /// <summary>
        /// Progress flags for KeepWorking: No has been pressed, Yes has been pressed before any box
        /// is checked, and control has been handed to SendToTeacher. All three are cleared at
        /// FlashWords interaction 0.
        /// </summary>
        private bool _noKeepWorkingPressed = false;
        private bool _yesPressedSansCheckedOff = false;
        private bool _sendToTeacher = false;
        /// <summary>
        /// Step 0 to 3 of SendToTeacher's click sequence, reset at SubmitToTeacher interaction 0.
        /// At 4 or more, SendToTeacher does nothing.
        /// </summary>
        private int _clickState = 0;
        /// <summary>
        /// Number of pending clicks WriteSentenceState14 has released during this visit, reset on
        /// arrival.
        /// </summary>
        private int _clickCount = 0;

        /// <summary>
        /// At interaction 5 the handler focuses the first input box and fills in a fixed sentence
        /// on one call, then clicks the check mark on a later call.
        /// </summary>
        [StateAttribute(StateIds.WriteSentence)]
        public void WriteSentenceState14()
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
                    WriteSentence();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _sentenceWritten = false;
                        _clickCount = 0;
                        break;

                    case 5:
                        // The count caps how many pending clicks can hold up progress. Example: if
                        // a click is still pending on every call, the first three calls release it
                        // (count 0, 1, 2 becomes 3), and the fourth goes on to the else branch
                        // even though IsProcessingClick is still true.
                        if (_automation.Controller.IsProcessingClick && _clickCount < 3)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                            _clickCount++;
                        }
                        else
                        {
                            if (!_sentenceWritten)
                            {
                                // The click lands 10 pixels inside the top-left corner of the
                                // first input. The text is then assigned directly to the input
                                // rather than typed.
                                Point p = new Point(test_userInputs[0].Location.X + 10, test_userInputs[0].Location.Y + 10);
                                _automation.Controller.ClickOnPoint(p);
                                test_userInputs[0].Text = "This is the sentence to send to my teacher.";
                                _sentenceWritten = true;
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(test_checkMarkButton, true);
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
        /// Interactions 5 and 6 both drive the submit screen. Correct and LearnToSayIt go straight
        /// to the full submission, while Random, Wrong and Crp first go through KeepWorking, which
        /// presses No and an early Yes before submitting.
        /// </summary>
        [StateAttribute(StateIds.SubmitToTeacher)]
        public void SubmitToTeacherState15()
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
                    base.SubmitToTeacher();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _clickState = 0;
                        // Outside GUI mode, the rubric graphic is given a fixed size of 268 wide
                        // and 196 high when the state is entered.
                        if (!_automationDetector.IsGUIMode)
                        {
                            test_rubricGraphic.Height = 196;
                            test_rubricGraphic.Width = 268;
                        }
                        break;

                    case 5:
                    case 6:
                        switch (_automation.TestMode)
                        {
                            case TestModes.NoAlgorithm:
                                break;

                            case TestModes.CorrectAlgorithm:
                            case TestModes.LearnToSayIt:
                                SendToTeacher();
                                break;

                            case TestModes.RandomAlgorithm:
                            case TestModes.WrongAlgorithm:
                                KeepWorking();
                                break;

                            case TestModes.CrpAlgorithm:
                                KeepWorking();
                                break;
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
        /// Four-step click sequence, advanced by _clickState: the use check box, the spell check
        /// box, the say check box, then the Yes button. In each step, a call with no click pending
        /// presses the sprite and records the time. Later calls with the click pending release it
        /// only once more than WaitTimeBeforeAction ms have passed, and then move to the next step.
        /// Example: a press at 0 ms and calls at 1500 and 2100 ms; the first call does nothing and
        /// the second releases and advances.
        /// </summary>
        private void SendToTeacher()
        {
            switch (_clickState)
            {
                case 0:
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if ((_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                            _clickState++;
                        }
                    }
                    else
                    {
                        _automation.Controller.ClickOnSprite(test_useCheckBoxSprite, true);
                        _startTime = _dateTime.Now;
                    }
                    break;

                case 1:
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if ((_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                            _clickState++;
                        }
                    }
                    else
                    {
                        _automation.Controller.ClickOnSprite(test_spellCheckBoxSprite, true);
                        _startTime = _dateTime.Now;
                    }
                    break;

                case 2:
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if ((_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                            _clickState++;
                        }
                    }
                    else
                    {
                        _automation.Controller.ClickOnSprite(test_sayCheckBoxSprite, true);
                        _startTime = _dateTime.Now;
                    }
                    break;

                case 3:
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if ((_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                            _clickState++;
                        }
                    }
                    else
                    {
                        _automation.Controller.ClickOnSprite(test_yesButtonGraphic, true);
                        _startTime = _dateTime.Now;
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs over successive calls: click No, release it, click Yes, release it, then hand every
        /// later call to SendToTeacher. Each press and each release takes one call.
        /// </summary>
        private void KeepWorking()
        {
            // The !_sendToTeacher test stops this branch from releasing the clicks SendToTeacher
            // makes, so those clicks are released only by its own timed logic.
            if (_automation.Controller.IsProcessingClick && !_sendToTeacher)
            {
                _automation.Controller.ReleaseMouseButton(0, true);

                // Both flags are true only on the release that follows the Yes press, so that
                // release is the one that switches control to SendToTeacher.
                if (_noKeepWorkingPressed && _yesPressedSansCheckedOff)
                {
                    _sendToTeacher = true;
                }
            }
            else
            {
                if (!_noKeepWorkingPressed)
                {
                    _automation.Controller.ClickOnSprite(test_noButtonGraphic, true);
                    _noKeepWorkingPressed = true;
                }
                else if (!_yesPressedSansCheckedOff)
                {
                    _automation.Controller.ClickOnSprite(test_yesButtonGraphic, true);
                    _yesPressedSansCheckedOff = true;
                }
                else
                {
                    SendToTeacher();
                }
            }
        }

        /// <summary>
        /// At interaction 7 the handler finishes the test over four calls, advancing
        /// _automation.State by one each time from 0: verify the whole flow, log the result, post
        /// it, then mark it as posted. Every later call hands control back through
        /// AutomationLetsGo.
        /// </summary>
        [StateAttribute(StateIds.CloseBottle)]
        public void CloseBottleState16()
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
                    base.CloseBottle();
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

                    case 7:
                        if (!_posted)
                        {
                            switch (_automation.State)
                            {
                                case 0:
                                    // VerifyFlowAtEnd receives the running result and returns the
                                    // value that is logged and posted next.
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;

                                case 1:
                                    // The log line records the result together with the test mode
                                    // and dataset, so results from different runs can be told
                                    // apart.
                                    _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + ", Dataset: " + DataSet);
                                    _automation.State++;
                                    break;

                                case 2:
                                    _automation.PostFinalResult(_passed);
                                    _automation.State++;
                                    break;

                                case 3:
                                    _posted = true;
                                    break;
                            }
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
        /// Picks the answer after the correct one and wraps to the first. Example: with four
        /// answers and correct index 3, 3 + 1 = 4 is not below the count, so 0 is chosen; with
        /// correct index 1, index 2 is chosen. With a single answer, index 0 is the correct one.
        /// </summary>
        private void SelectWrongAnswer(List<ISprite> answers, int theCorrectAnswer)
        {
            int answer = theCorrectAnswer + 1;

            if (answer >= answers.Count)
            {
                answer = 0;
            }

            SelectAnAnswer(answers, answer);
        }

        /// <summary>
        /// Logs the answer's text, clicks its sprite, and marks an answer as chosen so the next
        /// call clicks the check mark. An index outside the list throws before the flag is set.
        /// </summary>
        private void SelectAnAnswer(List<ISprite> answers, int answer)
        {
            _automation.AutomationInfo(string.Format("@@@@@@@@ INFO @@@@@@@@ - Selected Answer: {0}", test_multipleChoice.GetAnswerText(answer).GetText()));
            _automation.Controller.ClickOnSprite(answers[answer], true);
            _answerSelected = true;
        }

        /// <summary>
        /// Set after the final result has been posted. From then on CloseBottleState16 only calls
        /// AutomationLetsGo.
        /// </summary>
        private bool _posted = false;
        /// <summary>
        /// Time of the most recent press made by SendToTeacher, taken from the injected clock and
        /// compared with WaitTimeBeforeAction before each release.
        /// </summary>
        private DateTime _startTime;
    }
}
