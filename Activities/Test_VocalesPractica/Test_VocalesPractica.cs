/*
 * A test subclass that runs the vowel practice activity under automation. Each state method,
 * numbered by StateAttribute from 1 to 7, first checks whether the run should end, then runs the
 * base activity's state. At interaction 0 it passes the state to _automation.VerifyFlow, and at
 * chosen interactions it calls MakeSelections. MakeSelections is a small step machine on
 * _automation.State: it clicks the audio buttons, then an answer sprite, then the checkmark. The
 * _correctAnswerExpected flag set there is checked when the activity enters the Correct or
 * Incorrect states, and End_State posts the combined pass/fail result once.
 */
using System;
using Imagine.Interface.Attributes;
using Imagine.Automation;
using QuaviTix;
using Imagine.Activities.VocalesPractica;


namespace Imagine.Activities.Test_VocalesPractica
{
  #region Activity

  /// <summary>
  /// Keeps the base activity's behavior and layers the scripted clicks and result checks on top of
  /// it, for the Spanish modes named in these attributes.
  /// </summary>
  [AutomationModeAttribute(TestModes.Performance, Language.Spanish_IberianCastilian, true)]
  [AutomationModeAttribute(TestModes.FunctionalTest, Language.Spanish_IberianCastilian, true)]
  [AutomationActivityTestAttribute]
  [AutomationModeAttribute(TestModes.ActivityAutomation, false)]
  public class Test_VocalesPractica : VocalesPractica.VocalesPractica
  {
    #region Vars

    /// <summary>
    /// Shared by every state method and by MakeSelections: it supplies the test mode, the step
    /// counter State, the Flow list and the mouse Controller.
    /// </summary>
    private readonly IAutomation _automation;
    private readonly Imagine.Automation.Interface.IAutomationDetector _automationDetector;
    private readonly Imagine.Interface.Framework.ILogger _logger;

    /// <summary>
    /// Guards End_State so the final result is posted only once; any later pass through that
    /// interaction calls AutomationLetsGo instead.
    /// </summary>
    private bool posted = false;
    /// <summary>
    /// Holds the activity's interaction number, copied at the start of each state method; -1 means
    /// no state has run yet.
    /// </summary>
    private int _currentInteraction = -1;

    /// <summary>
    /// Index of the next audio button to click in step 0; it returns to 0 once all buttons have
    /// been clicked.
    /// </summary>
    private int _cycleThroughAudioBtns = 0;
    private int _vowelIndexToSelect = 0;

    /// <summary>
    /// Starts true and is only ever set to false, either by a state that contradicts the expected
    /// answer or by VerifyFlowAtEnd.
    /// </summary>
    private bool _passed = true;
    /// <summary>
    /// Written by MakeSelections when it picks a sprite and read by the Correct and Incorrect
    /// states to check that the activity reacted as the script intended.
    /// </summary>
    private bool _correctAnswerExpected = true;
    /// <summary>
    /// These two flags alternate to walk through both wrong answers before the correct one: neither
    /// set, then first set, then second set, which then picks the correct answer.
    /// </summary>
    private bool _firstWrongAnswerDone = false;
    private bool _secondWrongAnswerDone = false;

    #endregion

    #region Con-/ and Destructor

    /// <summary>
    /// Test-Constructor. For Activity-Automation use only
    /// </summary>
    /// <param name="dependencies">Dependency Object</param>
    /// <param name="auto"></param>
    /// <param name="datetime"></param>
    /// <param name="automationDetector"></param>
    public Test_VocalesPractica(ActivityDependencies dependencies, IAutomation auto, Imagine.Interface.Primitives.IDateTime datetime, Imagine.Automation.Interface.IAutomationDetector automationDetector)
      : base(dependencies)
    {
        _automation = auto;
        _automationDetector = automationDetector;
        _logger = dependencies.Logger;

        // Registers this activity with the automation before its step counter and expected flow
        // are set up.
        _automation.SetupAutomation(this); 

        // Step 0 is the audio-button phase of MakeSelections.
        _automation.State = 0;
        // Flow entries are named after the StateAttribute numbers of the states expected to run,
        // in order.
        _automation.Flow.Add("1.0");
        _automation.Flow.Add("2.0");
        _automation.Flow.Add("3.0");
        _automation.Flow.Add("4.0");

        // Only these modes answer wrongly, so only they expect the two Incorrect states 5 and 6;
        // Performance mode always answers correctly and goes straight from 4 to 7.
        if ((_automation.TestMode == TestModes.FunctionalTest) || (_automation.TestMode == TestModes.ActivityAutomation))
        {
            _automation.Flow.Add("5.0");
            _automation.Flow.Add("6.0");
        }

        _automation.Flow.Add("7.0");
    }
    
    #endregion

    #region Implementation

    #region State 1

    [StateAttribute(1)]
    public void SplashScreen_State()
    {
      // When the automation signals the end, the activity is advanced with LetsGo and none of the
      // script below runs.
      if (_automation.CheckToEndActivity())
      {
        LetsGo();
        return;
      }
      try
      {
        // Captured before the base call so the switch below acts on the interaction this state was
        // entered with, even if the base state changes StateManager.Interaction.
        _currentInteraction = StateManager.Interaction;

        try
        {
          // The inner try keeps product exceptions apart from script errors: it logs them as a
          // product failure and posts a failing result, and execution still reaches the switch
          // below.
          base.SplashScreen_State();
        }
        catch (Exception e)
        {
          // Argument order matters here: {0} is the message, {1} the state and {2} the
          // interaction.
          _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
            e.Message, this.StateManager.State, this.StateManager.Interaction));
          _logger.Error(e.StackTrace);
          _automation.PostFinalResult(false);
        }

        switch (_currentInteraction)
        {
          case 0:
            // Interaction 0 is the entry point of each state, so the flow is checked once per
            // visit.
            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
            break;
        }
      }
      catch (Exception e)
      {
        // Any exception from the script itself, as opposed to the base activity, also posts a
        // failing result; {3} is the automation step counter.
        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
            this.StateManager.State, this.StateManager.Interaction, e.Message, _automation.State));
        _logger.Error(e.StackTrace);
        _automation.PostFinalResult(false);
      }
    }

    #endregion

    #region State 2

    [StateAttribute(2)]
    public void Introduction_State()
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
          base.Introduction_State();
        }
        catch (Exception e)
        {
          _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
            e.Message, this.StateManager.State, this.StateManager.Interaction));
          _logger.Error(e.StackTrace);
          _automation.PostFinalResult(false);
        }

        switch (_currentInteraction)
        {
          case 0:
            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
            break;
        }
      }
      catch (Exception e)
      {
        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
            this.StateManager.State, this.StateManager.Interaction, e.Message, _automation.State));
        _logger.Error(e.StackTrace);
        _automation.PostFinalResult(false);
      }
    }

    #endregion

    #region State 3

    [StateAttribute(3)]
    public void Question_State()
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
          base.Question_State();
        }
        catch (Exception e)
        {
          _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
            e.Message, this.StateManager.State, this.StateManager.Interaction));
          _logger.Error(e.StackTrace);
          _automation.PostFinalResult(false);
        }

        switch (_currentInteraction)
        {
          // The audio buttons are clicked first, with automation step 0, when the question is
          // entered.
          case 0:
            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
            break;

          case 4:
            // Interaction 4 starts the scripted selections for a newly asked question, with
            // _automation.State normally at 0.
            MakeSelections();   // Gain control of mouse at end of question audio and audio vis.
            break;
        }
      }
      catch (Exception e)
      {
        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
            this.StateManager.State, this.StateManager.Interaction, e.Message, _automation.State));
        _logger.Error(e.StackTrace);
        _automation.PostFinalResult(false);
      }
    }

    #endregion

    #region State 4

    [StateAttribute(4)]
    public void Correct_State()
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
          base.Correct_State();
        }
        catch (Exception e)
        {
          _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
            e.Message, this.StateManager.State, this.StateManager.Interaction));
          _logger.Error(e.StackTrace);
          _automation.PostFinalResult(false);
        }

        switch (_currentInteraction)
        {
          case 0:
            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);

            // Reaching Correct_State is a failure only if MakeSelections had just submitted a
            // wrong answer.
            if (_correctAnswerExpected == false)
            {
              _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Correct Answer State when Incorrect answer was expected."));
              _passed = false;
            }
            break;
        }
      }
      catch (Exception e)
      {
        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
            this.StateManager.State, this.StateManager.Interaction, e.Message, _automation.State));
        _logger.Error(e.StackTrace);
        _automation.PostFinalResult(false);
      }
    }

    #endregion

    #region State 5

    [StateAttribute(5)]
    public void FirstIncorrect_State()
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
          base.FirstIncorrect_State();
        }
        catch (Exception e)
        {
          _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
            e.Message, this.StateManager.State, this.StateManager.Interaction));
          _logger.Error(e.StackTrace);
          _automation.PostFinalResult(false);
        }

        switch (_currentInteraction)
        {
          case 0:
            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);

            // A correct submission that leads here means the activity judged it wrong, so the test
            // is marked failed.
            if (_correctAnswerExpected == true)
            {
              _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Incorrect Answer State when Correct answer was expected."));
              _passed = false;
            }
            break;

          case 5:
            // Here _automation.State is 1 after the checkmark step, so MakeSelections skips the
            // audio buttons and picks the second wrong answer.
            MakeSelections();
            break;
        }
      }
      catch (Exception e)
      {
        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
            this.StateManager.State, this.StateManager.Interaction, e.Message, _automation.State));
        _logger.Error(e.StackTrace);
        _automation.PostFinalResult(false);
      }
    }

    #endregion

    #region State 6

    [StateAttribute(6)]
    public void SecondIncorrect_State()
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
          base.SecondIncorrect_State();
        }
        catch (Exception e)
        {
          _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
            e.Message, this.StateManager.State, this.StateManager.Interaction));
          _logger.Error(e.StackTrace);
          _automation.PostFinalResult(false);
        }

        switch (_currentInteraction)
        {
          case 0:
            // Entered after the second wrong answer; _correctAnswerExpected is still false then,
            // so a true value means the flow is off.
            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);

            if (_correctAnswerExpected == true)
            {
              _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Incorrect Answer State when Correct answer was expected."));
              _passed = false;
            }
            break;

          case 3:
            // With _secondWrongAnswerDone set, this round of selections submits the correct
            // answer.
            MakeSelections();
            break;
        }
      }
      catch (Exception e)
      {
        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
            this.StateManager.State, this.StateManager.Interaction, e.Message, _automation.State));
        _logger.Error(e.StackTrace);
        _automation.PostFinalResult(false);
      }
    }

    #endregion

    #region State 7

    [StateAttribute(7)]
    public void End_State()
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
          base.End_State();
        }
        catch (Exception e)
        {
          _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
            e.Message, this.StateManager.State, this.StateManager.Interaction));
          _logger.Error(e.StackTrace);
          _automation.PostFinalResult(false);
        }

        switch (_currentInteraction)
        {
          case 0:
            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
            break;

          case 3:
            // The first pass through interaction 3 settles and posts the result; later passes only
            // let the activity continue.
            if (!posted)
            {
              // VerifyFlowAtEnd receives the running verdict, and its return value replaces it, so
              // that value is what gets posted.
              _passed = _automation.VerifyFlowAtEnd(_passed);
              _logger.Info("* * * * * Pass/Fail state = " + _passed + " * * * * *", false);
              _automation.PostFinalResult(_passed);
              posted = true;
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
        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
            this.StateManager.State, this.StateManager.Interaction, e.Message, _automation.State));
        _logger.Error(e.StackTrace);
        _automation.PostFinalResult(false);
      }
    }

    #endregion

    #region MakeSelections

    /// <summary>
    /// Makes the answer selections:
    ///   first by clicking on audio buttons
    ///   then by selecting a vowel (incorrect ones first when required) to answer the question
    ///   then by clicking the checkmark to submit the answer
    /// </summary>
    private void MakeSelections()
    {
      // Each call does one step: if a click is in progress it releases the mouse and may advance
      // _automation.State; otherwise it starts the next click. One sprite click therefore takes
      // two calls.
      switch (_automation.State)
      {
        case 0:   // Click all audio buttons
          // A new question always starts with the wrong-answer sequence cleared.
          _secondWrongAnswerDone = false;

          if (_automation.Controller.IsProcessingClick)
          {
            _automation.Controller.ReleaseMouseButton();

            // The counter is incremented when a click starts, so with 3 buttons it reads 3 after
            // the third click is released; it is then reset and the step moves to answer
            // selection.
            if (_cycleThroughAudioBtns == test_audioButtons.Length)
            {
              _cycleThroughAudioBtns = 0;
              _automation.State++;
            }
          }
          else
          {
            _logger.Info("          @@@@@@@@  _currQuestion - (" + test_currQuestion + "), Clicking AudioBtn (" + _cycleThroughAudioBtns + ")  @@@@@@@@", false);
            _automation.Controller.ClickOnSprite(test_audioButtons[_cycleThroughAudioBtns++]);
          }
          break;

        // A single click whose release advances the step to the checkmark.
        case 1:   // Select the correct vowel, or an incorrect vowel (if required)
          if (_automation.Controller.IsProcessingClick)
          {
            _automation.Controller.ReleaseMouseButton();
            _automation.State++;
          }
          else
          {
            // Performance mode always answers correctly; the other modes answer correctly only
            // after both wrong answers have been submitted.
            if (_automation.TestMode == TestModes.Performance || _secondWrongAnswerDone)
            {
              _vowelIndexToSelect = test_correctVowelIndex;
              _correctAnswerExpected = true;
              
              // Cleared so that the next round starts again with the first wrong answer.
              _secondWrongAnswerDone = false;
            }
            else
            {
              // Marked false before the sprite is chosen, so both wrong answers are checked
              // against the Incorrect states.
              _correctAnswerExpected = false;

              if (_firstWrongAnswerDone == false)     // need to select an incorrect vowel
              {
                // Picks the index after the correct one, wrapping within 0..2: correct 0 gives 1,
                // 1 gives 2, 2 gives 0. A correct index outside 0..2 leaves the previous selection
                // unchanged.
                if (test_correctVowelIndex == 0)
                  _vowelIndexToSelect = 1;
                else if (test_correctVowelIndex == 1)
                  _vowelIndexToSelect = 2;
                else if (test_correctVowelIndex == 2)
                  _vowelIndexToSelect = 0;

                _firstWrongAnswerDone = true;
              }
              else                                    // need to select the 2nd of 2 incorrect vowels
              {
                // Picks the remaining index, two after the correct one: correct 0 gives 2, 1 gives
                // 0, 2 gives 1. Together with the first wrong pick, this covers both wrong
                // answers.
                if (test_correctVowelIndex == 0)
                  _vowelIndexToSelect = 2;
                else if (test_correctVowelIndex == 1)
                  _vowelIndexToSelect = 0;
                else if (test_correctVowelIndex == 2)
                  _vowelIndexToSelect = 1;

                _firstWrongAnswerDone = false;       // required to allow for subsequent functional tests
                _secondWrongAnswerDone = true;
              }
            }

            _logger.Info("          @@@@@@@@  _currQuestion - (" + test_currQuestion + "), Clicking Vowel (" + _vowelIndexToSelect + ")  @@@@@@@@", false);
            // Clicks the sprite in test_audioButtons at the chosen index.
            _automation.Controller.ClickOnSprite(test_audioButtons[_vowelIndexToSelect]);
          }
          break;

        // Submits the chosen answer; the release decides where the next round of selections
        // starts.
        case 2:   // Click checkmark
          if (_automation.Controller.IsProcessingClick)
          {
            _automation.Controller.ReleaseMouseButton();

            if (_correctAnswerExpected == true)
            {
              // After a correct answer the next question starts again with the audio buttons.
              _automation.State = 0;
            }
            else
            {
              // After a wrong answer the next call, made from an Incorrect state, goes straight to
              // selecting an answer without replaying the audio buttons.
              _automation.State = 1;
            }
          }
          else
          {
            _automation.Controller.ClickOnSprite(test_checkmarkButton);
          }
          break;
      }
    }

    #endregion

    #endregion

  }
  #endregion
}
