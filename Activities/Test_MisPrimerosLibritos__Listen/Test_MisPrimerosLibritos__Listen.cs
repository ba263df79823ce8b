namespace Imagine.Activities.Test_MisPrimerosLibritos__Listen
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text.RegularExpressions;

  using Imagine.Activities.Book.Events;
  using Imagine.Automation.Interface;
  using QuaviTix;
  using Imagine.Interface.Attributes;
  using Imagine.Interface.Enum;
  using Imagine.Interface.Framework;
  using Imagine.Interface.Primitives;
  using Imagine.Interface.Sprites;
  using Imagine.Interface.UI;
  using Imagine.Automation;
  using Imagine.Activities.MisPrimerosLibritos;

  /// <summary>
  /// Test_MisPrimerosLibritos
  /// </summary>
  [AutomationModeAttribute(Interface.Attributes.TestModes.NoSensors, 1)]
  [AutomationActivityTestAttribute]
  [AutomationModeAttribute(Interface.Attributes.TestModes.Normal, QuaviTix.Language.Spanish)]
  public class Test_MisPrimerosLibritos__Listen : Imagine.Activities.MisPrimerosLibritos.MisPrimerosLibritos
  {
    #region Private Readonly Fields

    /// <summary>
    /// The activity automation object.
    /// </summary>
    private readonly IAutomation _automation;

    /// <summary>
    /// Automation detector
    /// </summary>
    private readonly IAutomationDetector _automationDetector;

    /// <summary>
    /// Logger 
    /// </summary>
    private readonly ILogger _logger;

    #endregion Private Readonly Fields

    #region Private Fields

    /// <summary>
    /// The _current interaction of a state.
    /// </summary>
    private int _currentInteraction = -1;

    /// <summary>
    /// Automation is over.
    /// </summary>
    private bool _letsGo;

    /// <summary>
    /// Posted if activity passed or not. 
    /// </summary>
    private bool _posted;

    /// <summary>
    /// Passed
    /// </summary>
    private bool _passed = true;

    /// <summary>
    /// The start time used to calibrate the calls in automation.
    /// </summary>
    private DateTime _started = DateTime.Now;

    /// <summary>
    /// Used to keep track of which clicking state to transition to after processing the current state.
    /// Used if there is still a pending page turn to finish
    /// </summary>
    private int previous_automationState;

    /// <summary>
    /// X num
    /// </summary>
    private int _X;

    /// <summary>
    /// The number of times through the process for clicking the title
    /// </summary>
    private int _timesThrough;

    /// <summary>
    /// Test page turned
    /// </summary>
    private bool testPageTurned;

    /// <summary>
    /// Title was pressed
    /// </summary>
    private bool _titlePressed;

    /// <summary>
    /// The words of the page grouped by text box.
    /// </summary>
    private List<List<string>> wordList;

    /// <summary>
    /// Index fot the word array by the output from import
    /// </summary>
    private int wordIndex;

    /// <summary>
    /// Group index
    /// </summary>
    private int groupIndex;

    /// <summary>
    /// Audios left to play
    /// </summary>
    private int audioLeftToPlay;

    /// <summary>
    /// Word count
    /// </summary>
    private int wordCount;

    /// <summary>
    /// Last page
    /// </summary>
    private bool lastPage;

    /// <summary>
    /// letsGo audio played
    /// </summary>
    private bool letsGoAudioPlayed;

    /// <summary>
    /// Track the play list for occurances of words
    /// </summary>
    private Dictionary<string, int> playedWordList = new Dictionary<string, int>();

    /// <summary>
    /// Last word occurance clicked
    /// </summary>
    private WordOccurrence _lastWordOccurrenceClicked;

    /// <summary>
    /// The working word
    /// </summary>
    private string workingWord;
    #endregion Private Fields

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="Test_MisPrimerosLibritos__Listen"/> class.
    /// </summary>
    /// <param name="dependencies">
    /// The dependencies.
    /// </param>
    /// <param name="auto">
    /// The auto.
    /// </param>
    /// <param name="dateTime">
    /// The date Time.
    /// </param>
    /// <param name="previousActivityData">
    /// The previous activity data.
    /// </param>
    /// <param name="automationDetector">
    /// Automation Detector
    /// </param>
    public Test_MisPrimerosLibritos__Listen(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IPreviousActivityData previousActivityData, IAutomationDetector automationDetector) : base(dependencies, dateTime, previousActivityData)
    {
      this._automation = auto;
      this._automationDetector = automationDetector;
      this._logger = dependencies.Logger;
      
      this._automation.SetupAutomation(this, true);
      this._started = dateTime.Now;

      // Flow entries use "state.interaction" keys and start false. VerifyFlow marks each one
      // reached, and VerifyFlowAtEnd checks them at the end.
      this._automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
      this._automation.Flow.Add(string.Format("{0}.{1}", 1110, 0), false); // Clicked word decodable LTAS
      // Data sets up to 54 use the decodable states, 1101 to 1105. All others expect the common
      // states, 2101 to 2105.
      if (this.DataSet <= 54)
      {
        this._automation.Flow.Add(string.Format("{0}.{1}", 1101, 0), false); // Intro decodable LTAS
        this._automation.Flow.Add(string.Format("{0}.{1}", 1102, 0), false); // Display cover decodable LTAS
        this._automation.Flow.Add(string.Format("{0}.{1}", 1103, 0), false); // Model thoughts decodable LTAS
        this._automation.Flow.Add(string.Format("{0}.{1}", 1104, 0), false); // Read page decodable LTAS
        this._automation.Flow.Add(string.Format("{0}.{1}", 1105, 0), false); // Lets go decodable LTAS
      }
      else
      {
        this._automation.Flow.Add(string.Format("{0}.{1}", 2101, 0), false); // Intro common LTAS
        this._automation.Flow.Add(string.Format("{0}.{1}", 2102, 0), false); // Display cover common LTAS
        this._automation.Flow.Add(string.Format("{0}.{1}", 2103, 0), false); // Model thoughts common LTAS
        this._automation.Flow.Add(string.Format("{0}.{1}", 2104, 0), false); // Read page common LTAS
        this._automation.Flow.Add(string.Format("{0}.{1}", 2105, 0), false); // Lets go common LTAS
      }
      
      // Only data set 1001 adds the closing sequence states to the expected flow.
      if (this.DataSet == 1001)
      {
        this._automation.Flow.Add(string.Format("{0}.{1}", 906, 0), false); // Closing Sequence Intro LTAS
        this._automation.Flow.Add(string.Format("{0}.{1}", 907, 0), false); // Closing Sequence LTAS 
      }
    }

    #endregion Constructor

    #region Private Implementation

    /// <summary>
    /// This state will run the overall initialization state for the activity
    /// </summary>
    [State(StateName.LoadingScreen)]
    public void InitializationState()
    {
      // Once _letsGo is set by an earlier failure, every state leaves the activity instead of
      // running.
      this.CheckLetsGo();
      if (this._letsGo)
      {
        return;
      }

      try
      {
        // check the Automation to see if its processing the click state
        this._currentInteraction = this.StateManager.Interaction;

        // Calling the original library
        try
        {
          base.InitializationState();
        }
        catch (Exception activityException)
        {
          this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", this.StateManager.State, this.StateManager.Interaction, activityException.Message));
          this._logger.Error(activityException.StackTrace);

          // A product exception fails the run, and the next state entry leaves the activity
          // through CheckLetsGo.
          this._automation.PostFinalResult(false);
          this._letsGo = true;
        }

        switch (this._currentInteraction)
        {
          case 0:
            this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);

            // Automation will close Utility Tray.
            if (this.UtilBar.IsShowing == true)
            {
              this._logger.Info("**** DEBUG **** -- Disable the UtilBar!");
              this.UtilBar.Disable();
            }

            break;
        }
      }
      catch (Exception e)
      {
        this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", this.StateManager.State, this.StateManager.Interaction, e.Message, this._automation.State));
        this._logger.Error(e.StackTrace);

        this._automation.PostFinalResult(false);
        this._letsGo = true;
      }
    }

    /// <summary>
    /// Interaction 0: Verifies the flow;
    /// </summary>
    [State(StateName.IntroDecodableLTAS)]
    public void State1101()
    {
      this.CheckLetsGo();
      if (this._letsGo)
      {
        return;
      }

      try
      {
        // check the Automation to see if its processing the click state
        this._currentInteraction = this.StateManager.Interaction;

        // Calling the original library
        var state = this.StateManager.State;
        try
        {
          base.IntroDecodableLTAS();
        }
        catch (Exception activityException)
        {
          this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", this.StateManager.State, this.StateManager.Interaction, activityException.Message));
          this._logger.Error(activityException.StackTrace);

          this._automation.PostFinalResult(false);
          this._letsGo = true;
        }

        switch (this._currentInteraction)
        {
          case 0:
            this._automation.VerifyFlow(state, this._currentInteraction);
			      break;
        }
      }
      catch (Exception e)
      {
        this._logger.Error("Script error in State 1101 : " + e.Message);
        this._logger.Error(e.StackTrace);

        this._automation.PostFinalResult(false);
        this._letsGo = true;
      }
    }

    /// <summary>
    /// Interaction 0: Verifies the flow and resets the automation state;
    /// </summary>
    [State(StateName.DisplayCoverDecodableLTAS)]
    public void State1102()
    {
      this.CheckLetsGo();
      if (this._letsGo)
      {
        return;
      }

      try
      {
        // check the Automation to see if its processing the click state
        this._currentInteraction = this.StateManager.Interaction;

        // Calling the original library
        try
        {
          base.DisplayCoverDecodableLTAS();
        }
        catch (Exception activityException)
        {
          this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", this.StateManager.State, this.StateManager.Interaction, activityException.Message));
          this._logger.Error(activityException.StackTrace);

          this._automation.PostFinalResult(false);
          this._letsGo = true;
        }

        switch (this._currentInteraction)
        {
          case 0:
            this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
            // Resetting the automation state puts the click steps at their start before the title
            // and page interactions.
            this._automation.State = 0;
            break;
        }
      }
      catch (Exception e)
      {
        this._logger.Error("Script error in State 1102 : " + e.Message);
        this._logger.Error(e.StackTrace);

        this._automation.PostFinalResult(false);
        this._letsGo = true;
      }
    }

    /// <summary>
    /// Interaction 0: Verifies the flow;
    /// Interaction 4: Listens for the title being pressed;
    /// Interaction 5: Clicks on the title until it is pressed, then turns the page;
    /// </summary>
    [State(StateName.ModelThoughtDecodableLTAS)]
    public void State1103()
    {
      this.CheckLetsGo();
      if (this._letsGo)
      {
        return;
      }

      try
      {
        // check the Automation to see if its processing the click state
        this._currentInteraction = this.StateManager.Interaction;
        
        // Calling the original library
        try
        {
          base.ModelThoughtsDecodableLTAS();
        }
        catch (Exception activityException)
        {
          this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", this.StateManager.State, this.StateManager.Interaction, activityException.Message));
          this._logger.Error(activityException.StackTrace);

          this._automation.PostFinalResult(false);
          this._letsGo = true;
        }

        switch (this._currentInteraction)
        {
          case 0:
            this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
            break;

          case 4:
            // The Pressed handler only sets a flag. Interaction 5 reads that flag to stop clicking
            // the title.
            this.Graph["title"].Pressed += (s, e) => {this._titlePressed = true;};
            break;

          case 5:
            if (!this._titlePressed)
            {
              // The title gets at most 60 clicks, each 2 units further right than the last, for a
              // sweep of 120 units. After that the run fails and leaves the activity.
              if (this._timesThrough < 60)
              {
                this._timesThrough++;

                // While a click is still being processed, the button is released instead of
                // clicking again, which gives clean press and release pairs.
                if (!_automation.Controller.IsProcessingClick)
                {
                  // Not all pages have text, so need to be sure click on the title
                  var pointToClick = new Point(this.Graph["title"].Location.X + this._X, this.Graph["title"].Location.Y + this.Graph["title"].Height * 0.25);
                  _automation.Controller.ClickOnPoint(pointToClick);
                }
                else
                {
                  _automation.Controller.ReleaseMouseButton();
                }

                this._X += 2;
              }
              else
              {
                this._passed = false;
                this._logger.Error("Could not find valid spot to click. Leaving activity");
                this._automation.PostFinalResult(_passed);
                this.LetsGo();
              }
            }
            else if (!this.testPageTurned)
            {
              // The turn is retried each tick until PageTurn reports success. State 1104 checks
              // the flag at interaction 0.
              this.testPageTurned = this._automation.Controller.PageTurn(this.PageSprite, this, this._automation);
            }
            break;
        }
      }
      catch (Exception e)
      {
        this._logger.Error("Script error in State 1103 : " + e.Message);
        this._logger.Error(e.StackTrace);

        this._automation.PostFinalResult(false);
        this._letsGo = true;
      }
    }

    /// <summary>
    /// Interaction 0: Verifies the flow and that the page was turned;
    /// Interaction 8: Collects the words of the page;
    /// Interaction 9: Clicks the words and turns the pages;
    /// </summary>
    [State(StateName.ReadPageDecodableLTAS)]
    public void State1104()
    {
      this.CheckLetsGo();
      if (this._letsGo)
      {
        return;
      }

      try
      {
        // check the Automation to see if its processing the click state
        this._currentInteraction = this.StateManager.Interaction;

        // Calling the original library
        try
        {
          base.ReadPageDecodableLTAS();
        }
        catch (Exception activityException)
        {
          this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", this.StateManager.State, this.StateManager.Interaction, activityException.Message));
          this._logger.Error(activityException.StackTrace);

          this._automation.PostFinalResult(false);
        }

        switch (this._currentInteraction)
        {
          case 0:
            this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);

            // If the page arrived without the test's own turn, the last clicked word is blamed for
            // an unwanted page turn and the run is marked failed. The flag is reset for the next
            // page.
            if (!testPageTurned)
            {
              this._logger.Error(string.Format("**AUTOMATION TEST FAILED** - Word clicked ({0}), caused a PageTurn on Page ({1})!", this.workingWord.ToLower(), this._currentPage - 1));
              this._passed = false;
            }

            this.testPageTurned = false;
            break;
          case 8:
            // Word clicking starts at State 0, so the next ticks step through to counting the
            // first group.
            this._automation.State = 0;
            this.wordList = this.Page.GetWordsGroupedByTextBox();

            // Removing the handler before adding it keeps a single subscription when this
            // interaction runs more than once.
            this.Page.WordMouseLeftButtonClick -= this.Page_WordMouseLeftButtonClick;
            this.Page.WordMouseLeftButtonClick += this.Page_WordMouseLeftButtonClick;

            break;

          case 9:
            this.ProcessWordClicksAndPageTurns();
            break;
        }
      }
      catch (Exception e)
      {
        this._logger.Error("Script error in State 1104: " + e.Message);
        this._logger.Error(e.StackTrace);

        this._automation.PostFinalResult(false);
        this._letsGo = true;
      }
    }

    /// <summary>
    /// Interaction 0: Verifies the flow and collects the words of the page.
    /// Interaction 1 - 3: Clicks the words until automation ends, then posts
    /// the final result and leaves the activity.
    /// </summary>
    [State(StateName.LetsGoDecodableLTAS)]
    public void State1105()
    {
      this.CheckLetsGo();
      if (this._letsGo)
      {
        return;
      }

      try
      {
        this._currentInteraction = this.StateManager.Interaction;

        // Calling the original library
        try
        {
          base.LetsGoDecodableLTAS();
        }
        catch (Exception activityException)
        {
          this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", this.StateManager.State, this.StateManager.Interaction, activityException.Message));
          this._logger.Error(activityException.StackTrace);

          this._automation.PostFinalResult(false);
          this._letsGo = true;
        }

        switch (this._currentInteraction)
        {
          case 0:
            this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
            // Here clicking starts directly at State 2, the counting step, skipping the idle
            // steps.
            this._automation.State = 2;
            this.wordList = this.Page.GetWordsGroupedByTextBox();

            this.Page.WordMouseLeftButtonClick -= this.Page_WordMouseLeftButtonClick;
            this.Page.WordMouseLeftButtonClick += this.Page_WordMouseLeftButtonClick;
            break;
          case 1:
          case 2:
          case 3:
            // Below state 5 the word loop keeps running. At 5 or above the result is posted once,
            // and later ticks leave the activity.
            if(this._automation.State < 5)
            {
              this.ProcessWordClicksAndPageTurns();
            }
            else if (!this._posted)
            {
              this._passed = this._automation.VerifyFlowAtEnd(this._passed);
              this._logger.Info(string.Format("***DEBUG*** - Final result posted - ({0})", this._passed));
              this._posted = true;

              this._automation.PostFinalResult(_passed);
            }
            else
            {
              this._automation.AutomationLetsGo(this);
            }
            break;
        }
      }
      catch (Exception e)
      {
        this._logger.Error("Script error in State 1105 : " + e.Message);
        this._logger.Error(e.StackTrace);

        this._automation.PostFinalResult(false);
        this._letsGo = true;
      }
    }

    /// <summary>
    /// Interaction 0: Verifies the flow;
    /// Interaction 2: Waits for the word audio to stop;
    /// Interaction 3: Clicks the words and turns the pages;
    /// </summary>
    [State(StateName.ClickWordDecodableLTAS)]
    public void State1110()
    {
      this.CheckLetsGo();
      if (this._letsGo)
      {
        return;
      }

      try
      {
        // check the Automation to see if its processing the click state
        this._currentInteraction = this.StateManager.Interaction;

        // Calling the original library
        try
        {
          base.ClickedWordDecodableLTAS();
        }
        catch (Exception activityException)
        {
          this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", this.StateManager.State, this.StateManager.Interaction, activityException.Message));
          this._logger.Error(activityException.StackTrace);

          this._automation.PostFinalResult(false);
        }

        switch (this._currentInteraction)
        {
          case 0:
            this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
            break;
          case 2:
            if ((this._automation.State == -2) && this.AudioList.ContainsKey("word"))
            {
              // The Stopped handler is attached only while a word click is pending, which is State
              // -2, and only when a "word" audio exists.
              this.AudioList["word"].Stopped += this.Value_Stopped;
              this._logger.Info("Added: " + this.AudioList["word"].AudioName);
            }
            break;
          case 3:
            this.ProcessWordClicksAndPageTurns();
            break;
        }
      }
      catch (Exception e)
      {
        this._logger.Error("Script error in State 1104: " + e.Message);
        this._logger.Error(e.StackTrace);

        this._automation.PostFinalResult(false);
        this._letsGo = true;
      }
    }
    #endregion Private Implementations

    #region Extra Methods

    //---------------------------------------Automation Test Methods-----------------------------------------------------

    /// <summary>
    /// Iterates through the wordList and plays each audio on a word oriented approach
    /// </summary>
    public void ProcessWordClicksAndPageTurns()
    {
      // If the utility bar is obscuring the sprite select, disable it, main menu will disable itself
      if(this.UtilBar.IsShowing == true)
      {
        this.UtilBar.Disable();
      }

      switch (this._automation.State)
      {
        case -3: // turning the page

          // The state is restored before PageTurn runs. On failure the restored value is saved
          // again and the state is set back to -3, so the turn is retried every tick without
          // losing the state to resume.
          this._automation.State = this.previous_automationState;

          //Make sure the page doesn't turn and correct        
          var pageTurned = this._automation.Controller.PageTurn(PageSprite, this, this._automation);
          
          // A successful turn starts the new page at its first group and first word and waits in
          // -2.
          if (pageTurned)
          {
            this.testPageTurned = pageTurned; //Only set to true once
            this._automation.State = -2;
            this.previous_automationState = 0;
            this.groupIndex = 0;
            this.wordIndex = 0;
          }
          else
          {
            this.previous_automationState = this._automation.State;
            this._automation.State = -3;
          }
          
          break;

        case -2: // waiting for audio

          // A held mouse button is released before the audio count is checked, so no click stays
          // pressed into the next step.
          if (this._automation.Controller.IsProcessingClick)
          {
            this._automation.Controller.ReleaseMouseButton(0, true);
          }
          else
          {
            // Once all audio has played, the state steps back if words remain in the group;
            // otherwise it goes to State 3. With nothing left to play and wordIndex at wordCount,
            // State 3 then moves to State 4.
            if (this.audioLeftToPlay == 0)
            {
              if (this.wordIndex < this.wordCount)
              {
                this._automation.PreviousState();
              }
              else
              {
                this._automation.State = 3;
              }
            }
          }

          break;

        case 0: // do nothing
        case 1: // play an audio
          // State 0 only steps to 1, and State 1 steps to 2, where the next group's words are
          // counted.
          this._automation.State += 1;
          break;
        case 2:
          this.audioLeftToPlay = 0;
          this.wordCount = 0;
          this.wordIndex = 0;

          // Get a unique list of words to track play occurances
          this.playedWordList.Clear();
          // wordCount and audioLeftToPlay start equal for the group. Each finished word audio
          // lowers audioLeftToPlay, and each click event raises wordIndex.
          foreach (string word in this.wordList[this.groupIndex])
          {
            // Every token gets a lowercase key, including punctuation, but only real words add to
            // wordCount and audioLeftToPlay.
            if (!this.playedWordList.ContainsKey(word.ToLower()))
            {
              this.playedWordList.Add(word.ToLower(), 0);
            }

            // Multi-character tokens always count as words. A single character counts only if it
            // is not punctuation: "y" counts and "," does not. Punctuation tokens therefore add no
            // expected audio.
            if (word.Length > 1)
            {
              this.wordCount++;
              this.audioLeftToPlay++;
            }
            else if (!char.IsPunctuation(word[0]))
            {
              this.wordCount++;
              this.audioLeftToPlay++;
            }
          }

          this._automation.State += 1;
          break;
        case 3: // click on the current word
          this._logger.Info("Audios left: " + this.audioLeftToPlay);
          // With no audio left and words still unclicked, PreviousState steps back before the next
          // click.
          if (this.audioLeftToPlay == 0)
          {
            if (this.wordIndex < this.wordCount)
            {
              this._automation.PreviousState();
            }
            else
            {
              this._automation.State = 4;
            }
          }
          else if ((this.audioLeftToPlay != 0) && (this.groupIndex < this.wordList.Count))
          {
            this.ClickOnWord(-2);
          }
          else
          {
           this._automation.State += 1;
          }
          
          break;
        case 4: //on new word transitions

          // This branch handles the last group of a page that is not the last page. It asks for a
          // page turn unless this is the book's end page.
          if (!this.lastPage && this.groupIndex + 1 == this.wordList.Count)
          {
            if (this._currentPage != this._endPage)
            {
              this._automation.State = -3;
            }
          }
          else if (!this.lastPage && this.groupIndex < this.wordList.Count)
          {
            this.groupIndex++;
            this._automation.State = 1;
          }
          else
          {
            // Reaching here means the last page or the end of the groups, so the running result is
            // posted.
            this._automation.PostFinalResult(this._passed);
          }

          // This increment applies after every branch above. When no branch changed the state, 4
          // becomes 5, which is the end state.
          this._automation.State += 1;
          this.wordIndex = 0;

          break;

        case 5: // end of automation.
          // The final result waits until the Covers button is enabled on the nav bar.
          if (this.NavBar.IsButtonEnabled(NavBarButton.LetsGo) == true)
          {
            // The result is posted only once. Later ticks only call AutomationLetsGo to leave the
            // activity.
            if (!this._posted)
            {
              this._passed = this._automation.VerifyFlowAtEnd(this._passed);
              this._logger.Info(string.Format("***DEBUG*** - Final result posted - ({0})", this._passed));
              this._posted = true;

              this._automation.PostFinalResult(_passed);
            }
            else
            {
              this._automation.AutomationLetsGo(this);
            }

          }
          break;
      }
    }

    /// <summary>
    /// Click on the current word for a given page. Notifies automation about the state of the click.
    /// </summary>
    /// <param name="processState">If the click is processed after the click call this state gets called</param>
    private void ClickOnWord(int processState)
    {
      // Trimming spaces, brackets and punctuation makes the token match the word the page reports
      // on click. For example, "casa," becomes "casa" and "[sol]." becomes "sol".
      char[] sp = { ' ', '[', ':', ';', '!', '?', ',', '.', '"', ']' };
      // The group only advances once wordIndex reaches the end of the current group.
      if (this.wordIndex >= this.wordList[this.groupIndex].Count && this.groupIndex < this.wordList.Count)
      {
        this.groupIndex++;
        this.wordIndex = 0;
      }

      this.workingWord = this.wordList[this.groupIndex][this.wordIndex].Trim(sp);

      if (this.workingWord.Contains("<b>"))
      {
        this.workingWord = Regex.Replace(this.workingWord, "<b>", string.Empty);
        this.workingWord = Regex.Replace(this.workingWord, "</b>", string.Empty);
      }

      if (this.workingWord.Contains("<u>"))
      {
        this.workingWord = Regex.Replace(this.workingWord, "<u>", string.Empty);
        this.workingWord = Regex.Replace(this.workingWord, "</u>", string.Empty);
      }

      if (this.workingWord.Contains("<i>"))
      {
        this.workingWord = Regex.Replace(this.workingWord, "<i>", string.Empty);
        this.workingWord = Regex.Replace(this.workingWord, "</i>", string.Empty);
      }

      //Exception to only clicking on a word
      if (this.lastPage && !letsGoAudioPlayed)
      {
        // While this holds, the method returns without clicking or advancing wordIndex, so State 3
        // keeps calling it on later ticks.
        return;
      }

      if (!string.IsNullOrEmpty(this.workingWord))
      {
        //Figure out the instance of each word
        int instanceOfWordInSentence = 0;
        // Each occurrence of a word is counted so GetWordRects can find the right copy. If "la"
        // appears twice in a group, the first click asks for occurrence 1 and the second for
        // occurrence 2. A word missing from the table is requested as occurrence 0.
        if (this.playedWordList.ContainsKey(this.workingWord.ToLower()))
        {
          // Keys are lowercase, so "La" and "la" share one counter. The counter is cleared for
          // each new group in State 2.
          this.playedWordList[this.workingWord.ToLower()] = this.playedWordList[this.workingWord.ToLower()] + 1;
          instanceOfWordInSentence = this.playedWordList[this.workingWord.ToLower()];
        }

        this._logger.Info("Getting word: (" + this.workingWord + ") Index: " + this.wordIndex + " Instance in sentence: " + instanceOfWordInSentence);

        double xCordEnd, xCordBeg, yCord;
        // Only the first rectangle returned is used. The click lands at that rectangle's center X
        // and center Y.
        var wordMetaDataList = this.Page.GetWordRects(this.workingWord, instanceOfWordInSentence);
        xCordEnd = wordMetaDataList[0].Center.X;
        xCordBeg = wordMetaDataList[0].Center.Y;
        yCord = xCordBeg;
        var word = new Point(xCordEnd, yCord);

        if (this._automation.Verbose)
        {
          this._logger.Info("Trying to click on: " + this.workingWord + " " + "Beginning: " + wordMetaDataList[0].TopLeft + " Ending: " + wordMetaDataList[0].TopRight + " Clicking at: " + word);
        }

        this._automation.Controller.ClickOnPoint(word);

        // Moving to processState (-2 from State 3) makes the next ticks wait for the word audio
        // instead of clicking again.
        this._automation.State = processState;

        //set the last word clicked for the automation
        this._lastWordOccurrenceClicked = new WordOccurrence(this.workingWord, instanceOfWordInSentence);
      }
      else
      {
        // A token that trims to nothing, such as "...", gets no click. Only wordIndex moves on, so
        // the next tick tries the following token.
        this.wordIndex++;
      }
    }

    /// <summary>
    /// Verifies the words clicked match the word in the array that selects the word
    /// </summary>
    /// <param name="sender"> The Object sent that called the handler</param>
    /// <param name="args">Information from the event</param>
    private void Page_WordMouseLeftButtonClick(object sender, TextBoxWordEventArgs args)
    {
      this._logger.Info("Word Clicked by automation " + args.Word);

      // Case is ignored when comparing the clicked word with the intended one. Any mismatch marks
      // the run failed but does not stop it.
      if (this.workingWord.ToLower() != args.Word.ToLower())
      {
        if (!args.Word.Contains("'"))
        {
          this._logger.Error("**AUTOMATION TEST FAILED** - Word clicked (" + args.Word + "), was NOT intended word to click (" + this.workingWord.ToLower() + ").");
          this._passed = false;
        }
        else
        {
          // For a word with an apostrophe, only the part before the first apostrophe is compared.
          // For example, "word's" is checked as "word".
          var word = args.Word.Split('\'');
          if (word[0].ToLower() != this.workingWord.ToLower())
          {
            this._logger.Error("**AUTOMATION TEST FAILED** - Word clicked (" + word[0].ToLower() + "), was NOT intended word to click (" + this.workingWord.ToLower() + ").");
            this._passed = false;
          }
        }
      }

      // Every click event advances wordIndex, even when the clicked word was wrong.
      this.wordIndex++;
    }
    
    /// <summary>
    /// The audio event method.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="Imagine.Interface.Sprites.AudioEventArgs"/> instance containing the event data.</param>
    private void Value_Stopped(object sender, AudioEventArgs e)
    {
      this._logger.Info("Played " + e.Audio.AudioName + " automation tag");
      // The handler removes itself, so each word audio lowers the count only once.
      e.Audio.Stopped -= this.Value_Stopped;

      // Stepping the automation back lets the click loop continue once this word's audio has
      // ended.
      this._automation.PreviousState();
      this.audioLeftToPlay--;
    }

    /// <summary>
    /// Used to click a word on the page based on that words occurrence.
    /// </summary>
    /// <param name="word"> String - Word to find on the page </param>
    /// <param name="occurrence"> Int - Instance of the word in the sentence</param>
    public void ClickOnWordReadable(string word, int occurrence = 1)
    {
      // This clicks the center of the first rectangle found for the given occurrence. The default
      // occurrence is 1.
      var wordRects = this.Page.GetWordRects(word, occurrence);

      var xCordEnd = wordRects[0].Center.X;
      var xCordBeg = wordRects[0].Center.Y;
      var yCord = xCordBeg;
      var clickLocation = new Point(xCordEnd, yCord);

      _automation.Controller.ClickOnPoint(clickLocation);
    }

    #endregion

    /// <summary>
    /// Checks the let s go.
    /// </summary>
    public void CheckLetsGo()
    {
      if (this._letsGo)
      {
        this.LetsGo(); 
      }
    }
	
	protected override void SetUpCoverDecodables()
    {
      // Enlarge LTAS page when not running in GUI mode
      if ((this._pageSprite != null) && (!this._automationDetector.IsGUIMode))
      {
        this._pageSprite.Width = 800;
        this._pageSprite.Height = 600;
      }

      base.SetUpCoverDecodables();
    }

    protected override Imagine.Activities.Book.Models.PageModel InitPageModelAndBackground(int pageNumber, bool removeBold, int bookNumber = 0, IPageSprite background = null)
    {
      var model = base.InitPageModelAndBackground(pageNumber, removeBold, bookNumber, background);
      // The size is reapplied after the base call, so each newly initialized page keeps 800 by 600
      // outside GUI mode.
      if ((this._pageSprite != null) && (!this._automationDetector.IsGUIMode))
      {
        this._pageSprite.Width = 800;
        this._pageSprite.Height = 600;
      }
      return model;
    }
  }
}
