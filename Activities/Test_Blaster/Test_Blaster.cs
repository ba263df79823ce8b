/*
 * Runs the sight-word asteroid game under automation: setup states are handed to
 * EmptyAutomationState, while the other states run the base step and then act on the interaction
 * number. In the game loop, interaction 1 decides whether the next pick should be right or wrong
 * and saves the score meter height, and interaction 100 alternates through actionSwitcher between
 * clicking a word (FindWord) and judging the result (Tests). A rise in the score meter counts as a
 * correct pick and advances the tracked difficulty after enough in a row. The wrap-up state posts
 * the final pass flag once and then returns control through AutomationLetsGo.
 */
using Imagine.Activities.Blaster;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using System;
namespace Imagine.Activities.Test_Blaster
{
    /// <summary>
    /// Subclasses the real activity so each state can call its base step, e.g. GameIntro or
    /// GameLoopState.
    /// </summary>
    [AutomationActivityTest]
    public class Test_Blaster : Blaster.Blaster
    {
        #region Vars
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private bool _posted;
        /// <summary>
        /// Holds -1 until a state method first copies StateManager.Interaction into it.
        /// </summary>
        private int _currentInteraction = -1;
        private bool _passed = true;
        private readonly Random _randomInt = new Random();
        /// <summary>
        /// Milliseconds Tests waits after a click is released before looking for the next word.
        /// </summary>
        private int waitTime = 500;
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Compared against TWO in State2 before a vehicle rocket is clicked; reset to 0 at State2
        /// interaction 2 and at every non-zero interaction of State4.
        /// </summary>
        private int _timesThrough;
        /// <summary>
        /// True when the next pick should be the target word, false when it should be any other
        /// word.
        /// </summary>
        private bool _correct;
        /// <summary>
        /// Either "find_word" or "tests"; selects what State5 interaction 100 does on each call.
        /// </summary>
        private string actionSwitcher = "find_word";
        private bool _moveOn = true;
        /// <summary>
        /// Score meter height from the last check; a greater height later is taken as a correct
        /// pick.
        /// </summary>
        private double _oldScoreBar;
        private int _consecutiveCorrects;
        private const int TWO = 2;
        /// <summary>
        /// Index order matches _difficultyIndex, so index 0 is "Easy" and index 2 is "Hard".
        /// </summary>
        private string[] DifficultyLevels = new string[] { "Easy", "Medium", "Hard" };
        private string _currentDifficultyLevel = "Easy";
        /// <summary>
        /// "correct" or "incorrect", set by FindWord for the word it clicks and checked by Tests.
        /// </summary>
        private string _expectedResult;
        private int _difficultyIndex;


        public Test_Blaster(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime):base(dependencies, dateTime)
        {
            _dateTime = dateTime;
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            _automation.Flow.Add(string.Format("{0}.0", 1));
            _automation.Flow.Add(string.Format("{0}.0", 2));
            _automation.Flow.Add(string.Format("{0}.0", 3));
            _automation.Flow.Add(string.Format("{0}.0", 4));
            _automation.Flow.Add(string.Format("{0}.0", 5));
            _automation.Flow.Add(string.Format("{0}.0", 6));
        }

        /// <summary>
        /// Always reports printing as enabled for this test activity.
        /// </summary>
        public override bool IsPrintingEnabled
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region States

        [State(1)]
        public void State1()
        {
            // Setup states are passed to EmptyAutomationState together with the base step to run.
            _automation.EmptyAutomationState(GameSetupState, StateManager.State, StateManager.Interaction);
        }

        [State(2)]
        public void State2()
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
                    GameIntro();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        _timesThrough = 0;
                        break;
                    // Alternates press and release on successive calls, picking a random vehicle's
                    // rocket each time a press starts.
                    case 3:
                        if (_timesThrough < TWO)
                        {
                            if (!_automation.Controller.IsProcessingClick)
                            {
                                ClickOnSprite(Test_VehicleChoices[RandomHelper(_randomInt, Test_VehicleChoices.Count)].Rocket, true);
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton();
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(3)]
        public void State3()
        {
            _automation.EmptyAutomationState(PickCopilot, StateManager.State, StateManager.Interaction);
        }

        [State(4)]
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
                    ReviewSightWords();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    default:
                        _timesThrough = 0;
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(5)]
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
                    GameLoopState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // The score meter is read only if it exists, so the baseline stays at its
                    // previous value otherwise.
                    case 1:
                        _correct = SetCorrectIncorrect();
                        //give time for the assteroids to shake and prep for click
                        _startTime = _dateTime.Now;
                        if (Test_ScoreMeter != null)
                        {
                            _oldScoreBar = Test_ScoreMeter.Height;
                        }
                        break;
                    case 100:
                        switch (actionSwitcher)
                        {
                            case "find_word":
                                FindWord();
                                break;
                            case "tests":
                                Tests();
                                //the 2nd call will call the FindWord func since the actionSwitcher condition will now be updated
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(6)]
        public void State6()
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
                    WrapUpState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 9:
                        if (!_posted)
                        {
                            _logger.Info("***DEBUG*** - Final result posted");
                            _posted = true;
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _automation.PostFinalResult(_passed);
                        }
                        break;
                    case 10:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Attaches one-shot press handlers before delegating the click to the controller; center
        /// defaults to false here, and State2 passes true.
        /// </summary>
        private void ClickOnSprite(ISprite s, bool center = false, int buttonid = 0, float xoffset = 0f, float yoffset = 0f, int maxFindSteps = 10)
        {
            s.PressBegan += new EventHandler<PressEventArgs>(button_PressBegan);
            s.PressEnded += new EventHandler<PressEventArgs>(button_PressEnded);
            _automation.Controller.ClickOnSprite(s, center, buttonid, xoffset, yoffset, maxFindSteps);
        }
        /// <summary>
        /// Logs the end of a press and unsubscribes itself, so each click attached by ClickOnSprite
        /// logs once.
        /// </summary>
        void button_PressEnded(object sender, PressEventArgs e)
        {
            _logger.Debug("Click Ended");
            ISprite s = (ISprite)sender;
            s.PressEnded -= button_PressEnded;
        }

        void button_PressBegan(object sender, PressEventArgs e)
        {
            _logger.Debug("Click Began");
            ISprite s = (ISprite)sender;
            s.PressBegan -= button_PressBegan;
        }

        /// <summary>
        /// Next(10) gives 0 to 9, so only 9 returns false: about one pick in ten is deliberately
        /// wrong.
        /// </summary>
        private bool SetCorrectIncorrect()
        {
            if (RandomHelper(_randomInt, 10) > 8)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Returns a value from 0 to range - 1.
        /// </summary>
        private int RandomHelper(Random randint, int range)
        {
            return randint.Next(range);
        }

        private void FindWord()
        {
            if (!_automation.Controller.IsProcessingClick)
            {
                //look through these every time
                foreach (IGraphic g in Test_Words)
                {
                    // Only words that are not grayed and whose top lies strictly between 0 and 560
                    // on screen are considered.
                    if (!g.IsGrayed && g.ScreenY > 0 && g.ScreenY < 560)
                    {
                        // Clicks at the horizontal center and 90% of the way down the word, e.g. a
                        // word at (100, 200) sized 80 by 40 is clicked at (140, 236).
                        Point p = new Point(g.ScreenX + g.Width / 2, g.ScreenY + g.Height * .9);
                        if (_correct && ((IText)g.Children[0]).GetText() == Test_CurrentTarget)//correct
                        {
                            _expectedResult = "correct";
                            // Checked again inside the loop so that once a click has started in
                            // this pass no further word is clicked.
                            if (!_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ClickOnPoint(p);
                            }
                        }
                        else if (!_correct && ((IText)g.Children[0]).GetText() != Test_CurrentTarget)
                        {
                            _expectedResult = "incorrect";
                            if (!_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ClickOnPoint(p);
                            }
                        }
                    }
                }
            }
            else
            {
                // A click is already in progress, so its release time is stamped for Tests, the
                // next pick is drawn and control moves to Tests.
                _startTime = _dateTime.Now;
                _correct = SetCorrectIncorrect();
                actionSwitcher = "tests";
                _automation.Controller.ReleaseMouseButton();
            }
        }

        private void Tests()
        {
            _moveOn = true;
            // A taller score meter than the saved baseline is treated as a correct pick; the
            // baseline then moves up so the next rise is measured from here.
            if (Test_ScoreMeter.Height > _oldScoreBar)
            {
                _consecutiveCorrects++;
                _oldScoreBar = Test_ScoreMeter.Height;
                // Advances only when the count reaches the threshold exactly; IncreaseLevel resets
                // the count to 0.
                if (_consecutiveCorrects == Test_ConsecutiveCorrectToAdvance)
                {
                    IncreaseLevel();
                }
                if (_expectedResult != "correct")
                {
                    _logger.Error("Intended to select a correct asteroid, but selected an incorrect one.");
                    _passed = false;
                }
            }
            else if (!_moveOn) //guess wrong
            {
                actionSwitcher = "tests"; //wait for the KillAsteroid animation to finish in game and the result to return true.
            }
            if (_moveOn)
            {
                // Waits until waitTime has passed since the release in FindWord, e.g. a check at
                // 300 ms stays in "tests" and one at 600 ms returns to "find_word".
                if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
                {
                    if (_automation.Controller.IsProcessingClick)
                    {
                        _automation.Controller.ReleaseMouseButton();
                    }
                    actionSwitcher = "find_word";
                }
            }
        }

        /// <summary>
        /// Moves one step through DifficultyLevels per call, Easy to Medium to Hard; once at "Hard"
        /// the index and the consecutive count stay unchanged.
        /// </summary>
        private void IncreaseLevel()
        {
            if (_currentDifficultyLevel != "Hard")
            {
                _difficultyIndex++;
                _currentDifficultyLevel = DifficultyLevels[_difficultyIndex];
                _logger.Info("Difficulty level now set to: " + _currentDifficultyLevel + ". Consecutive count reset to 0.");
                _consecutiveCorrects = 0;
            }
        }
        #endregion
    }
}
