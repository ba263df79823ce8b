/*
 * Drives the ReadyToSpell activity automatically. Each numbered state is overridden so the base
 * state runs first, and then, at chosen interactions, letter tiles and the push pin are pressed
 * through the automation controller. The constructor registers in _automation.Flow the "state.0"
 * keys expected for this DataSet, and interaction 0 of each state passes that state to VerifyFlow.
 * State13 then checks the collected flow and posts the pass result. SetupForNextWord chooses
 * correct or incorrect spelling from the test mode and resets the shared indexes and used flags.
 * After that, the spelling methods are called once per interaction: a press on a call with no
 * click in progress, then a release that moves on to the next letter, and finally a push pin press
 * that blocks spelling until the next setup.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.ReadyToSpell;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.DataSet;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;

// ReSharper disable once CheckNamespace
namespace Imagine.Activities.Test_ReadyToSpell
{
    /// <summary>
    /// Runs in VerifyStateFlow and Full test modes, as the attributes declare. SetCorrectIncorrect
    /// turns the mode into the spelling choice: incorrect in VerifyStateFlow, correct in Full, and
    /// per-word answers from GetAnswer in Sequence mode.
    /// </summary>
    [AutomationActivityTest]
    [AutomationModeAttribute(TestModes.VerifyStateFlow, true)]
    [AutomationModeAttribute(TestModes.Full, true)]
    public class Test_ReadyToSpell
        : ReadyToSpell.ReadyToSpell
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        /// <summary>
        /// Position in test_wordFamily while SetupForNextWord builds wordWithBlanks; it is reset to
        /// 0 for each word.
        /// </summary>
        private int wordFamilyIndex = 0;
        /// <summary>
        /// Position in test_currentWord during the same wordWithBlanks build; it is reset alongside
        /// wordFamilyIndex.
        /// </summary>
        private int currentWordIndex = 0;
        /// <summary>
        /// Tile position being scanned, also used as the index into used and test_stickyNotes. Root
        /// spelling zeroes it at the start of each scan, while derived and tutorial spelling rely
        /// on their release branch or SetupForNextWord to zero it.
        /// </summary>
        private int _letterIndex = 0;
        /// <summary>
        /// Position in wordWithBlanks during derived spelling; once it passes the end, the next
        /// call presses the push pin.
        /// </summary>
        private int _blanksIndex = 0;
        /// <summary>
        /// Letter of test_currentWord being spelled. Release branches advance it, so a letter
        /// counts as done only after its tile press has been released.
        /// </summary>
        private int _wordIndex = 0;
        /// <summary>
        /// Set once State13 has posted the final result, so a repeated interaction 4 leaves the
        /// activity instead of posting again.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// One flag per tile position, so a word with repeated letters never presses the same tile
        /// twice. It holds eight positions.
        /// </summary>
        private bool[] used = new bool[8];
        /// <summary>
        /// Derived word with '*' at each letter not taken from the word family, for example
        /// "**happy"; SetupForNextWord builds it.
        /// </summary>
        private string wordWithBlanks = "";
        /// <summary>
        /// Tiles left after removing the word family's letters; derived spelling searches only
        /// these.
        /// </summary>
        private string newCurrentLetters = "";
        private string _spell;
        /// <summary>
        /// Either "root" or "derived", set by State9 and State12. It picks the speller in States 10
        /// and 11 and decides whether SetupForNextWord builds the blanks.
        /// </summary>
        private string questionType;
        /// <summary>
        /// True from the push pin press until the next SetupForNextWord. While it is set, every
        /// spelling method takes only its release branch.
        /// </summary>
        private bool answerChecked = false;
        /// <summary>
        /// True after a push pin press; the states then hold for waitTime before the next spelling
        /// call, whose release branch clears it.
        /// </summary>
        private bool clickingPushPin = false;
        /// <summary>
        /// Start of the wait clock, set by SetupForNextWord and by each release branch.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        private bool _passed = true;
        /// <summary>
        /// Spelling choice for the current word, from SetCorrectIncorrect; false also makes State10
        /// expect state 11.
        /// </summary>
        private bool correct = true;
        /// <summary>
        /// Milliseconds that must pass after _startTime before a held spelling call goes on.
        /// </summary>
        private int waitTime=1500;
        private readonly Random _randGen = new Random(12345);
        /// <summary>
        /// Interaction captured at entry to each state, before the base state can move StateManager
        /// on.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Counted at the end of each push pin press and reported in the final-result log.
        /// </summary>
        private int _questionNumber = 0;

        /// <summary>
        /// Wires the automation to this activity first, then adjusts ActivitySpecific and fills
        /// Flow with the states expected for the DataSet.
        /// </summary>
        public Test_ReadyToSpell(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
            : base(dependencies)
        {
            _dateTime = dateTime;
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
           
            // For DataSets divisible by 5 outside sequence mode, IsFirstTimeEver is forced to
            // "true", overwriting or adding the entry. SetFlow registers states 2 through 8 for
            // the same DataSets.
            if (DataSet % 5 == 0 && !_automation.IsSequenceMode)
            {
                if (ActivitySpecific.ContainsKey("IsFirstTimeEver"))
                {
                    ActivitySpecific["IsFirstTimeEver"] = "true";
                }
                else
                {
                    ActivitySpecific.Add("IsFirstTimeEver", "true");
                }
            }

            SetFlow();
        }

        /// <summary>
        /// State 1 has no automated action of its own; the base state and current position are
        /// handed to EmptyAutomationState.
        /// </summary>
        [State(1)]
        public void State1()
        {
            _automation.EmptyAutomationState(base.State1, StateManager.State, StateManager.Interaction);
        }

        [State(2)]
        public void State2()
        {
            // Every state first asks whether the automation should end the activity and, if so,
            // leaves through LetsGo without running the base state.
            if(_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    // The interaction is read before the base state runs, so the switch acts on
                    // the interaction this call entered with, even if base.State2 advances
                    // StateManager.
                    _currentInteraction = StateManager.Interaction;

                    // Errors from the activity itself are logged apart from automation errors and
                    // do not stop the automated step that follows.
                    try
                    {
                        base.State2();
                    }
                    catch (Exception e)
                    {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            // Interaction 0 reports the state under the "2.0" key that SetFlow may
                            // have added to Flow.
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 7:                           
                            // Prepares the first word: indexes are zeroed and correct is chosen;
                            // used flags are reset only if questionType is already set.
                            SetupForNextWord();
                            break;
                        case 8:
                            // Called on each interaction-8 pass: it presses the tile for the
                            // word's first letter, and a later call while the click is processing
                            // releases it.
                            TutorialSpelling(0);                        
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Failures in the automated steps themselves are logged here with the state
                    // and interaction they occurred at.
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(3)]
        public void State3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State3();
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
                            // Interaction 1 sets up the word again, zeroing the indexes before the
                            // next tutorial letter.
                            SetupForNextWord();
                            break;
                        case 3:
                            // Presses, then releases, the tile for the word's second letter.
                            TutorialSpelling(1);
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State4();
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
                            SetupForNextWord();
                            break;
                        case 3:
                            // Presses, then releases, the tile for the word's third letter.
                            TutorialSpelling(2);
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(5)]
        public void State5()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State5();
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
                            // Presses the tile at position 7 and clears its used flag so it can be
                            // chosen again; a later call while the click is processing releases
                            // it.
                            RemoveLetter(7);
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(6)]
        public void State6()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State6();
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
                            SetupForNextWord();
                            break;
                        case 2:
                            // Presses the tile for the word's third letter again, at interaction 2
                            // in this state.
                            TutorialSpelling(2);
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(7)]
        public void State7()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State7();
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
                            // Presses, then releases, the tile for the word's fourth letter.
                            TutorialSpelling(3);
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(8)]
        public void State8()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State8();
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
                            // Interaction 3 calls the base class's OnMoveOnButton directly.
                            OnMoveOnButton();
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(9)]
        public void State9()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State9();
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
                            // Root mode is set before SetupForNextWord so that its used flags get
                            // reset.
                            questionType = "root";
                            SetupForNextWord();
                            break;
                        case 6:
                            // After a pin press, spelling waits until waitTime has passed since
                            // _startTime, and RepeatInteraction keeps the state on interaction 6
                            // meanwhile. Example: with _startTime at 0 ms, a call at 900 ms
                            // repeats and one at 1600 ms reaches SpellRootWord's release branch.
                            if (clickingPushPin)
                            {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
                                {
                                    SpellRootWord(correct);
                                }
                                else
                                {
                                    StateManager.RepeatInteraction();
                                }
                            }
                            else
                            {
                                SpellRootWord(correct);
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(10)]
        public void State10()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State10();
                    }
                    catch(Exception e)
                    {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 4:
                            // Starts a new word. An incorrect spelling also makes the flow expect
                            // state 11 at interaction 0, a key added only once.
                            ResetUsed();
                            SetupForNextWord();
                            if (!correct && !_automation.Flow.ContainsKey(string.Format("{0}.{1}", 11, 0))) {
                                _automation.Flow.Add(string.Format("{0}.{1}", 11, 0), false);
                            }
                            break;
                        case 5:
                            // Uses the same post-pin hold as State9; without a pin press, the
                            // speller is chosen by questionType.
                            if (clickingPushPin)
                            {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
                                {                               
                                    if (questionType == "root")
                                    {
                                        SpellDerivedWord(correct);
                                    }
                                    else
                                    {
                                        SpellDerivedWord(correct);
                                    }
                                }
                                else
                                {
                                    StateManager.RepeatInteraction();
                                }
                            }
                            else
                            {
                                if (questionType == "root")
                                {
                                    SpellRootWord(correct);
                                }
                                else
                                {
                                    SpellDerivedWord(correct);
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
        }

        [State(11)]
        public void State11()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State11();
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
                        case 4:
                            // Starts the next word the same way State10 does, without touching the
                            // expected flow.
                            ResetUsed();
                            SetupForNextWord();
                            break;
                        case 5:
                            // Passes true instead of correct, so words spelled in this state are
                            // always spelled correctly.
                            if (clickingPushPin)
                            {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
                                {
                                    if (questionType == "root")
                                    {
                                        SpellRootWord(true);
                                    }
                                    else
                                    {
                                        SpellDerivedWord(true);
                                    }
                                }
                            }
                            else
                            {
                                if (questionType == "root")
                                {
                                    SpellRootWord(true);
                                }
                                else
                                {
                                    SpellDerivedWord(true);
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
        }

        [State(12)]
        public void State12()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State12();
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
                            // Switches to derived mode so SetupForNextWord builds wordWithBlanks
                            // and newCurrentLetters for the next word.
                            questionType = "derived";
                            SetupForNextWord();
                            break;
                        case 8:
                            // Same hold after a pin press as State9, for derived spelling at
                            // interaction 8.
                            if (clickingPushPin)
                            {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
                                {
                                    SpellDerivedWord(correct);
                                }
                                else
                                {
                                    StateManager.RepeatInteraction();
                                }
                            }
                            else
                            {
                                SpellDerivedWord(correct);
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(13)]
        public void State13()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State13();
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
                        case 4:
                            // The first interaction 4 checks Flow, logs the result with the
                            // question count and posts it. If the interaction comes back, posted
                            // sends the activity on through AutomationLetsGo instead.
                            if (!posted)
                            {
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _logger.Info("<>><><><><><><><><><> Final result: (" + _passed + "), Ending Question Number " + _questionNumber + " in Dataset " + DataSet + " <>><><><><><><><><><>");
                                posted = true;
                                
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
        }

        /// <summary>
        /// Hides the base reward screen state. At interaction 43 it leaves through
        /// AutomationLetsGo; other interactions only run the base state.
        /// </summary>
        [State(-9999)]
        public new void RewardScreenState()
        {
            if(_automation.CheckToEndActivity()== true)
            {
                LetsGo();
            }
            else
            {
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
        }

        /// <summary>
        /// Presses a letter tile through the controller. The handlers attached here detach
        /// themselves when they fire, so verbose logging reports one begin and one end for the
        /// press.
        /// </summary>
        private void ClickOnSticky(ISprite note, bool center = true)
        {
            note.PressBegan += note_PressBegan;
            note.PressEnded += note_PressEnded;

            _automation.Controller.ClickOnSprite(note, true, 0, 0, 0, 10);
        }

        private void note_PressEnded(object sender, PressEventArgs e)
        {
            if (_automation.Verbose)
            {
                _logger.Debug("Click Ended");
            }
            // Detaching inside the handler stops later tile presses from stacking subscriptions on
            // the same sprite.
            ISprite temp = (ISprite)sender;
            temp.PressEnded -= note_PressEnded;
        }

        private void note_PressBegan(object sender, PressEventArgs e)
        {
            if (_automation.Verbose)
            {
                _logger.Debug("Click Began");
            }
            ISprite temp = (ISprite)sender;
            temp.PressBegan -= note_PressBegan;
        }

        /// <summary>
        /// Presses the push pin to submit the word. It sets answerChecked, which sends every later
        /// spelling call to its release branch, and clickingPushPin, which makes the states wait
        /// waitTime before that call.
        /// </summary>
        private void CheckAnswer(ISprite pushPin, bool center = false)
        {
            _logger.Info("***DEBUG*** - Checking Answer");
            pushPin.PressBegan += pin_PressBegan;
            pushPin.PressEnded += pin_PressEnded;
            clickingPushPin = true;
            answerChecked = true;

            _automation.Controller.ClickOnSprite(pushPin, true, 0, 0, 0, 10);
        }

        private void pin_PressEnded(object sender, PressEventArgs e)
        {
            if (_automation.Verbose)
            {
                _logger.Debug("***DEBUG*** - Click Ended");
            }
            ISprite temp = (ISprite)sender;
            temp.PressEnded -= pin_PressEnded;
            // A finished pin press counts as one answered question for the final-result log.
            _questionNumber++;
        }

        private void pin_PressBegan(object sender, PressEventArgs e)
        {
            if (_automation.Verbose)
            {
                _logger.Debug("***DEBUG*** - Click Began");
            }
            ISprite temp = (ISprite)sender;
            temp.PressBegan -= pin_PressBegan;
        }

        /// <summary>
        /// Chooses from the test mode whether the next word is spelled correctly. An incorrect
        /// choice in VerifyStateFlow or Sequence mode adds the "10.0" key to Flow once, so state 10
        /// is expected; Full mode and any other mode spell correctly.
        /// </summary>
        private bool SetCorrectIncorrect()
        {
            if (_automation.TestMode == TestModes.VerifyStateFlow)
            {
                _logger.Info("***DEBUG*** - Spelling " + test_currentWord + " INCORRECT " + DateTime.Now.Millisecond);
                if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", 10, 0)))
                {
                    _automation.Flow.Add(string.Format("{0}.{1}", 10, 0), false);
                }
                return false;
            }
            else if (_automation.TestMode == TestModes.Full)
            {
                _logger.Info("***DEBUG*** - Spelling " + test_currentWord + " CORRECT " + DateTime.Now.Millisecond);
                return true;
            }
            else if (_automation.TestMode == TestModes.Sequence)
            {
                // In Sequence mode the automation supplies a per-word answer, looked up by the
                // current word.
                if (_automation.GetAnswer(test_currentWord))
                {
                    _logger.Info("***DEBUG*** - Spelling " + test_currentWord + " CORRECT " + DateTime.Now.Millisecond);
                    return true;
                }
                else
                {
                    _logger.Info("***DEBUG*** - Spelling " + test_currentWord + " INCORRECT " + DateTime.Now.Millisecond);
                    if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", 10, 0)))
                    {
                        _automation.Flow.Add(string.Format("{0}.{1}", 10, 0), false);
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears every tile flag so the next word may press any tile.
        /// </summary>
        private void ResetUsed()
        {
            for (int i = 0; i < used.Length; ++i)
            {
                used[i] = false;
            }
        }

        /// <summary>
        /// Must run before the spelling methods for each word. It zeroes the indexes they share,
        /// clears answerChecked so spelling can start, restarts the wait clock and chooses correct.
        /// </summary>
        private void SetupForNextWord()
        {
            answerChecked = false;
            _letterIndex = 0;
            _wordIndex = 0;
            _blanksIndex = 0;
            wordFamilyIndex = 0;
            currentWordIndex = 0;
            wordWithBlanks = "";
            _startTime = _dateTime.Now;
            correct = SetCorrectIncorrect();

            if (questionType == "root" || questionType == "derived")
            {
                ResetUsed();
            }

            // For derived words, wordWithBlanks keeps letters that match test_wordFamily in order,
            // case-sensitively, and puts '*' elsewhere. Example: word "unhappy" with family
            // "happy": u and n don't match 'h', then h, a, p, p, y match in turn, giving
            // "**happy".
            if (questionType == "derived")
            {
                foreach (char letter in test_currentWord)
                {
                    if (wordFamilyIndex < test_wordFamily.Length && letter == test_wordFamily[wordFamilyIndex])
                    {
                        wordWithBlanks += test_currentWord[currentWordIndex];
                        wordFamilyIndex++;
                    }
                    else
                    {
                        wordWithBlanks += "*";
                    }
                    currentWordIndex++;
                }
                // Drops one occurrence of each family letter, the last one, from the tiles;
                // letters not found are skipped. Example: tiles "happyun" lose h, a, p, p and y to
                // leave "un".
                newCurrentLetters = test_currentLetters;
                for (int j = 0; j < test_wordFamily.Length; ++j)
                {
                    int i = newCurrentLetters.LastIndexOf(test_wordFamily[j]);
                    if (i != -1)
                    {
                        newCurrentLetters = newCurrentLetters.Remove(i, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Spells one letter per press and release. A call with no click in progress presses the
        /// first unused tile that matches the current letter, case-insensitively, or differs from
        /// it when spelling incorrectly. A later call while the click is processing releases it and
        /// moves on. After the last letter, the pin is pressed. Example: "cat" takes press c,
        /// release, press a, release, press t, release, then the pin.
        /// </summary>
        private void SpellRootWord(bool correctSpelling)
        {
            if (_automation.Controller.IsProcessingClick == false && answerChecked == false)
            {
                if (_wordIndex < test_currentWord.Length)
                {
                    char wordLetter = test_currentWord[_wordIndex];
                    // The scan restarts at tile 0 for every letter; tiles used for earlier letters
                    // are skipped, so repeated letters take different tiles.
                    _letterIndex = 0;
                    foreach (char letter in test_currentLetters)
                    {
                        if (correctSpelling)
                        {
                            if (char.ToLower(wordLetter) == char.ToLower(letter) && !used[_letterIndex])
                            {
                                _spell = "correct";
                                used[_letterIndex] = true;
                                ClickOnSticky(test_stickyNotes[_letterIndex].Background);
                                break;
                            }
                        }
                        else
                        {
                            // In incorrect mode the first unused tile that differs from the target
                            // is clicked instead. If every remaining unused tile matches, nothing
                            // is clicked and the word index advances straight away.
                            if (char.ToLower(wordLetter) != char.ToLower(letter) && !used[_letterIndex])
                            {
                                _spell = "incorrect";
                                used[_letterIndex] = true;
                                ClickOnSticky(test_stickyNotes[_letterIndex].Background);
                                break;
                            }
                        }
                        _letterIndex++;
                    }
                    if (!correctSpelling && _letterIndex == test_currentLetters.Length)
                    {
                        _wordIndex++;
                    }
                }
                else
                {
                    _letterIndex = 0;
                    CheckAnswer(test_pushPin, false);
                }
            }
            else
            {
                // Release branch, reached while a click is processing or after the pin. It
                // releases the button, moves to the next letter, restarts the wait clock and
                // clears clickingPushPin.
                _wordIndex++;
                clickingPushPin = false;
                _automation.Controller.ReleaseMouseButton();
                _startTime = _dateTime.Now;
            }
        }

        /// <summary>
        /// Fills only the '*' positions of wordWithBlanks, pressing tiles from newCurrentLetters,
        /// and passes over family letters without a click. Press and release alternate as in
        /// SpellRootWord; the release branch supplies the _wordIndex advance that a blank leaves
        /// out.
        /// </summary>
        private void SpellDerivedWord(bool correctSpelling)
        {
            if (_automation.Controller.IsProcessingClick == false && answerChecked== false)
            {
                if (_letterIndex < wordWithBlanks.Length && _wordIndex < test_currentWord.Length && _blanksIndex < wordWithBlanks.Length)
                {
                    if (_automation.Verbose)
                    {
                        _logger.Debug("***DEBUG*** - Character in index " + _blanksIndex + " of wordWithBlanks is " + wordWithBlanks[_blanksIndex]);
                    }

                    // Example with "**happy": press for 'u', release, press for 'n', release, then
                    // five calls step over h, a, p, p, y. Once _blanksIndex reaches 7, the next
                    // call presses the pin.
                    if (wordWithBlanks[_blanksIndex] == '*')
                    {
                        char wordLetter = test_currentWord[_wordIndex];
                        foreach (char letter in newCurrentLetters)
                        {
                            if (_automation.Verbose)
                            {
                                _logger.Debug("***DEBUG*** - Looking for letter: " + wordLetter);
                                _logger.Debug("***DEBUG*** - Letter at index " + _letterIndex + ": " + letter + ". Used already: " + used[_letterIndex] + " " + DateTime.Now.Millisecond);
                            }
                                                        
                            if (correctSpelling)
                            {
                                if (char.ToLower(wordLetter) == char.ToLower(letter) && !used[_letterIndex])
                                {
                                    _spell = "correct";
                                    used[_letterIndex] = true;
                                    _logger.Info("***DEBUG*** - Clicked letter: " + letter + " " + DateTime.Now.Millisecond);
                                    ClickOnSticky(test_stickyNotes[_letterIndex].Background);
                                    break;
                                }
                                _letterIndex++;
                            }
                            else
                            {
                                if (char.ToLower(wordLetter) != char.ToLower(letter) && !used[_letterIndex])
                                {
                                    _spell = "incorrect";
                                    used[_letterIndex] = true;
                                    ClickOnSticky(test_stickyNotes[_letterIndex].Background);
                                    break;
                                }
                                _letterIndex++;
                            }
                            
                        }
                        // The blank is consumed whether or not a tile was found; the matching
                        // _wordIndex step waits for the release branch.
                        _blanksIndex++;
                    }
                    else
                    {
                        _blanksIndex++;
                        _wordIndex++;
                    }
                }
                else
                {
                    _blanksIndex = 0;
                    CheckAnswer(test_pushPin, false);
                }
            }
            else
            {
                // Zeroing _letterIndex here is what restarts the tile scan for the next blank.
                _letterIndex = 0;
                _wordIndex++;
                clickingPushPin = false;
                _logger.Info("***DEBUG*** - Released mouse button");
                _automation.Controller.ReleaseMouseButton();
                _startTime = _dateTime.Now;
            }
        }

        /// <summary>
        /// Presses the tile for one fixed letter of the word, chosen by the caller's index. Unlike
        /// the root and derived spellers, it matches case exactly. An index past the word's end
        /// presses the pin instead.
        /// </summary>
        private void TutorialSpelling(int index)
        {
            if (_automation.Controller.IsProcessingClick == false && answerChecked == false)
            {
                if (index < test_currentWord.Length)
                {
                    char wordLetter = test_currentWord[index];
                    foreach (char letter in test_currentLetters)
                    {
                        if(wordLetter == letter && !used[_letterIndex])
                        {
                            _spell = "correct";
                            used[_letterIndex] = true;
                            ClickOnSticky(test_stickyNotes[_letterIndex].Background);
                            break;
                        }
                        _letterIndex++;
                    }
                }
                else
                {
                    CheckAnswer(test_pushPin, false);
                }
            }
            else
            {
                // Release branch: only _letterIndex is reset, so the next press scans from tile 0
                // again.
                _letterIndex = 0;
                _automation.Controller.ReleaseMouseButton();
            }
        }

        /// <summary>
        /// Presses the tile at a fixed position and frees its used flag. It has no answerChecked
        /// guard, so any call with no click processing presses the tile.
        /// </summary>
        private void RemoveLetter(int index)
        {
            if (_automation.Controller.IsProcessingClick == false)
            {
                used[index] = false;  
                _automation.Controller.ClickOnSprite(test_stickyNotes[index].Background, true, 0, 0, 0, 10);
            }
            else
            {
                _automation.Controller.ReleaseMouseButton();
            }
        }

        /// <summary>
        /// Registers the "state.0" keys expected for this DataSet, each starting false. DataSets
        /// divisible by 5, and DataSet 1, expect states 1 through 9, 12 and 13; others expect only
        /// 1, 9, 12 and 13. Keys 10.0 and 11.0 are added later by SetCorrectIncorrect and State10
        /// when a spelling is incorrect.
        /// </summary>
        private void SetFlow()
        {
            if (DataSet % 5 == 0 || DataSet == 1)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 4, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 5, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 8, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 9, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 12, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 13, 0), false);
            }
            else
            {
                _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 9, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 12, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 13, 0), false);
            }
        }
    }
}
