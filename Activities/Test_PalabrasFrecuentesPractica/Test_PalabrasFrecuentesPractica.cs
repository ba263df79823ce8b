/*
 * Drives an activity through automated play by subclassing it: each state method first runs the
 * base activity's logic for that state, then acts on the current interaction number. The actions
 * include checking the state flow at interaction 0, clicking a random vehicle rocket in the intro,
 * and, in the game loop, alternating between shooting a word and checking the score meter. Test
 * mode decides whether shots aim at the target word (indexing) or at a non-target word. A rising
 * score meter counts consecutive correct answers and raises the difficulty. Wrap-up verifies the
 * flow, logs the result and posts it once before handing control back to the automation.
 */
namespace Imagine.Activities.Test_PalabrasFrecuentesPractica
{
  using System;

  using Imagine.Activities.PalabrasFrecuentesPractica;
  using Imagine.Automation;
  using QuaviTix;
  using Imagine.Interface;
  using Imagine.Interface.Attributes;
  using Imagine.Interface.Flow;
  using Imagine.Interface.Framework;
  using Imagine.Interface.Manager;
  using Imagine.Interface.Primitives;
  using Imagine.Interface.Sprites;

  [AutomationActivityTest]
  [AutomationMode(TestModes.TestingSystem, Language.English)]
  [AutomationMode(TestModes.TestModeling, 1, false)]
  [AutomationMode(TestModes.TestIndexing, Language.English)]
  public class Test_PalabrasFrecuentesPractica : PalabrasFrecuentesPractica
  {
    // Constants
    private const int TWO = 2;

    // Readonly Members
    private readonly IAutomation _automation;
    /// <summary>
    /// Shared by RandomHelper so that successive rocket picks come from one generator.
    /// </summary>
    private readonly Random       _randomInt = new Random();
    private readonly ILogger      _logger;
    private readonly IDateTime    _dateTime;

    // Fields
    private bool              _posted = false;
    /// <summary>
    /// Stays at -1 until the first state method copies the interaction from StateManager.
    /// </summary>
    private int               _currentInteraction = -1;
    /// <summary>
    /// Milliseconds Tests waits after a shot before switching back to "find_word".
    /// </summary>
    private int               waitTime = 500;
    /// <summary>
    /// Holds either "find_word" or "tests", choosing what State5 does on each interaction-100 call.
    /// </summary>
    private string            actionSwitcher = "find_word";
    private int               _shootCount = 1;
    private int               _timesThrough = 0;
    private bool              _correct = false;
    private DateTime          _startTime;
    /// <summary>
    /// Score meter height at the last check; a greater height later means the last shot scored.
    /// </summary>
    private double            _oldScoreBar = 0;
    private int               _consecutiveCorrects = 0;
    private string            _expectedResult;
    private int               _difficultyIndex = 0;
    private bool              _passed = true;
    private bool              _moveOn = true;
    /// <summary>
    /// Indexed by _difficultyIndex; IncreaseLevel stops advancing at "Hard", so the index stays
    /// within 0 to 2.
    /// </summary>
    private string           [] DifficultyLevels = new string[] { "Easy", "Medium", "Hard" };
    private string            _currentDifficultyLevel = "Easy";

    // Constructors
    public Test_PalabrasFrecuentesPractica(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
      : base(dependencies, dateTime)
    {
      _dateTime = dateTime;
      _automation = auto;
      _logger = dependencies.Logger;
      // Registers one flow entry per state, "1.0" through "6.0", in the order of States 1 to 6,
      // after the automation is bound to this activity.
      _automation.SetupAutomation(this);
      _automation.Flow.Add($"{1}.0");
      _automation.Flow.Add($"{2}.0");
      _automation.Flow.Add($"{3}.0");
      _automation.Flow.Add($"{4}.0");
      _automation.Flow.Add($"{5}.0");
      _automation.Flow.Add($"{6}.0");
    }

    public override bool IsPrintingEnabled
    {
      get
      {
        return true;
      }
    }

    [State(1)]
    public void State1()
    {
      // When the automation reports the activity should end, LetsGo is called and the rest of the
      // state is skipped; States 2, 4, 5 and 6 follow the same pattern.
      if (_automation.CheckToEndActivity())
      {
        LetsGo();
        return;
      }

      try
      {
        _currentInteraction = StateManager.Interaction;
        // The inner try logs base-activity failures as activity errors, so the automation switch
        // below still runs for this interaction.
        try
        {
          this.SpanishGameSetupState();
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
        }
      }
      catch (Exception e)
      {
        _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
      }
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
          this.SpanishGameIntroState();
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
            _timesThrough = 0;
            break;
          case 3:
            // While no click is in progress, each call starts a click on a randomly chosen
            // vehicle's rocket. If a click is already in progress, the call releases button 0
            // instead. For example, with three choices RandomHelper picks index 0, 1 or 2.
            if (_timesThrough < TWO)
            {
              if (!_automation.Controller.IsProcessingClick)
              {
                ClickOnSprite(Test_VehicleChoices[RandomHelper(_randomInt, Test_VehicleChoices.Count)].Rocket, true);
              }
              else
              {
                _automation.Controller.ReleaseMouseButton(0);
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

    [State(3)]
    public void State3()
    {
      // State 3 has no custom logic; it hands PickCopilot and the current state and interaction to
      // the automation's empty-state handler.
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
          this.SpanishReviewSightWords();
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
          // Every interaction other than 0 clears _timesThrough.
          default:
            _timesThrough = 0;
            break;
        }
      }
      catch (Exception e)
      {
        _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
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
          this.GameLoopState();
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
            // For each new question this decides whether to aim at the target, starts the timer,
            // and records the baseline meter height that Tests compares against.
            _correct = SetCorrectIncorrect();
            // initialize StartTime when question loaded.
            _startTime = _dateTime.Now;
            if (Test_ScoreMeter != null)
            {
              _oldScoreBar = Test_ScoreMeter.Height;
            }

            break;
          case 100:
            // Each interaction-100 call performs one step, alternating between shooting a word and
            // checking the outcome.
            switch (actionSwitcher)
              {
                case "find_word":
                  FindWord();
                  break;
                case "tests":
                  Tests();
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
          this.SpanishWrapUpState();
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
          case 11:
            if (!_posted)
            {
              // _automation.State advances 0→1→2→3 by one step per call, so verifying, logging and
              // posting take separate calls. Once step 3 sets _posted, later calls go to
              // AutomationLetsGo.
              switch (_automation.State)
              {
                case 0:
                  _passed = _automation.VerifyFlowAtEnd(_passed);

                  _automation.State++;
                  break;
                case 1:
                  _logger.Info($"Final result: {_passed} TestMode: {_automation.TestMode} Dataset: {DataSet}");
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

    private void ClickOnSprite(ISprite s, bool center = false, int buttonid = 0, float xoffset = 0f, float yoffset = 0f, int maxFindSteps = 10)
    {
      // Both handlers unsubscribe themselves when they fire, so each subscription logs at most
      // once per click.
      s.PressBegan += button_PressBegan;
      s.PressEnded += button_PressEnded;
      _automation.Controller.ClickOnSprite(s, center, buttonid, xoffset, yoffset, maxFindSteps, null);
    }

    private void button_PressEnded(object sender, PressEventArgs e)
    {
      _logger.Debug("Click Ended");
      var tmp = (ISprite)sender;
      tmp.PressEnded -= button_PressEnded;
    }

    private void button_PressBegan(object sender, PressEventArgs e)
    {
      _logger.Debug("Click Began");
      var tmp = (ISprite)sender;
      tmp.PressBegan -= button_PressBegan;
    }

    private bool SetCorrectIncorrect()
    {
      // Indexing mode always aims at the correct word; every other mode aims at an incorrect one.
      if (_automation.TestMode == TestModes.TestIndexing)
      {
        return true;
      }
      return false;
    }

    private int RandomHelper(Random randint, int range)
    {
      return randint.Next(range);
    }

    private void FindWord()
    {
      if (!_automation.Controller.IsProcessingClick)
      {
        Point find;
        foreach (var ws in Test_Words)
        {
          if (!ws.IsGrayed && ws.ScreenY > 0 && ws.ScreenY < 560)
          {
            // The click lands at the horizontal center, 90% of the way down the word. For example,
            // X=100, W=80, Y=200, H=50 gives (140, 245).
            find = new Point(ws.ScreenX + ws.Width / 2, ws.ScreenY + ws.Height * .9);

            // The word's text comes from its first child cast to IText. When _correct is set, only
            // the target is shot; otherwise any non-target word qualifies. Before each click, the
            // inner check reads IsProcessingClick again.
            if (_correct && ((IText)ws.Children[0]).GetText() == Test_CurrentTarget)
            {
              _expectedResult = "correct";
              if (!_automation.Controller.IsProcessingClick)
              {
                _logger.Info($"              @@@@@@@@@  Automation Shoot Count = ({_shootCount}), Shooting word - ({Test_CurrentTarget})  @@@@@@@@");
                _shootCount++;
                _automation.Controller.ClickOnPoint(find);
              }
            }
            else if (!_correct && ((IText)ws.Children[0]).GetText() != Test_CurrentTarget)
            {
              _expectedResult = "incorrect";
              if (!_automation.Controller.IsProcessingClick)
              {
                _logger.Info($"              @@@@@@@@@  Automation Shoot Count = ({_shootCount}), Shooting word - ({((IText)ws.Children[0]).GetText()})  @@@@@@@@");
                _shootCount++;
                _automation.Controller.ClickOnPoint(find);
              }
            }
          }
        }
      }
      else
      {
        // If a click is already in progress on entry, the timer restarts, correctness is chosen
        // again, the mode switches to checking, and button 0 is released.
        _startTime = _dateTime.Now;
        _correct = SetCorrectIncorrect();
        actionSwitcher = "tests";
        _automation.Controller.ReleaseMouseButton(0);
      }
    }

    private void Tests()
    {
      _moveOn = true;

      // A taller meter counts as a scored answer. For example, an old height of 40 and a new
      // height of 60 increment the streak and set the baseline to 60.
      if (Test_ScoreMeter.Height > _oldScoreBar)
      {
        _consecutiveCorrects++;
        _oldScoreBar = Test_ScoreMeter.Height;
        // Because the test is an equality, the level rises at the moment the streak reaches the
        // threshold; IncreaseLevel then resets the streak unless the level is already Hard.
        if (_consecutiveCorrects == Test_ConsecutiveCorrectToAdvance)
        {
          IncreaseLevel();
        }

        // A rise in the meter after deliberately shooting a non-target word marks the whole run as
        // failed.
        if (_expectedResult != "correct")
        {
          _logger.Error("Intended to select a correct asteroid, but selected an incorrect one.");
          _passed = false;
        }
      }
      else if (!_moveOn)
      {
        actionSwitcher = "tests";
      }

      if (_moveOn)
      {
        // With waitTime 500, the next shot is allowed only once more than 500 ms have passed since
        // _startTime, releasing the button first if a click is still held.
        if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
        {
          if (_automation.Controller.IsProcessingClick)
          {
            _automation.Controller.ReleaseMouseButton(0);
          }

          actionSwitcher = "find_word";
        }
      }
    }

    private void IncreaseLevel()
    {
      // increase level & reset counter if needed
      if (_currentDifficultyLevel != "Hard")
      {
        _difficultyIndex++;
        _currentDifficultyLevel = DifficultyLevels[_difficultyIndex];
        _logger.Info("Difficulty level now set to: " + _currentDifficultyLevel + ". Consecutive count reset to 0.");
        _consecutiveCorrects = 0;
      }
    }
  }
}
