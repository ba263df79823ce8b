/*
 * Runs a reading activity as numbered states driven by StateManager, each state stepping through
 * interactions 0, 1, 2 and so on, and every state's default case repeats the current interaction.
 * State 1 loads graphics, passage data and audio, builds the ReadablePassageBook and routes by
 * DataSet band to state 2, 3 or 4, which play title, instruction and question audio before
 * enabling the book. Other states handle reading (5), the glossary (8), the closing prompt (9),
 * paragraph playback with a delay (10) and corner flashing (11), while StartTimeOut, TimedOut and
 * TimedIn pick prompts and timeout lengths by glossary and page. The book and several audio fields
 * created in State 1 are shared by all later states.
 */
#region

using System;
using Imagine.Activities.Passage;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

#endregion

namespace Imagine.Activities.TimeToRead
{
  /// <summary>
  ///   Child is read the comprehension text.  They click "read more" when finished,
  ///   and the popup closes, and the activity ends.
  /// </summary>
  [ActivityVisibility(ReleaseLevel.Finals, ReleaseVisibility.AssessmentCBAL)]
  [ProductFeature(Product.EmbeddedAssessment)]
  public class TimeToRead : Activity
  {
    #region Protected Instance Properties

    #region Book

    /// <summary>
    ///   Gets the book.
    /// </summary>
    protected ReadablePassageBook Book
    {
      get { return _book; }
    }

    #endregion

    #region Data

    /// <summary>
    ///   Gets the passage data.
    /// </summary>
    protected PassageData Data
    {
      get { return _data; }
    }

    #endregion

    #endregion

    #region Constructors

    /// <summary>
    ///   Initializes a new instance of the <see cref="TimeToRead" /> class.
    /// </summary>
    /// <param name="dependencies"> A collection of the Activity's dependencies. </param>
    public TimeToRead(ActivityDependencies dependencies)
      : base(dependencies)
    {
      // Wraps the base class's provider; State1_DownloadMedia reads the passage data for DataSet
      // through it.
      _dynamicDataProvider = new TimeToReadDataProvider(DynamicDataProvider);
    }

    #endregion

    #region Private Instance Properties

    #region DelayTime

    /// <summary>
    /// Milliseconds scaled by the words on the current page, 100 ms per word plus one second: 120
    /// words gives 120*1000/10 + 1000 = 13000. Used for the page-turn timer in State5 and the curl
    /// delay in State10.
    /// </summary>
    public int DelayTime
    {
      get { return _book.GetCurrentPageWordCount()*1000/10 + 1000; }
    }

    #endregion

    #endregion

    #region Public Instance Methods

    #region Init

    protected override void Init()
    {
      // Reset per run so the first glossary visit in State8 speaks instruct8 and later visits only
      // register it.
      _isFirstTimeInGlossary = true;
    }

    #endregion

    #region State1

    /// <summary>
    ///   State 1:  Downloads all Media, initializes book, and starts instruction for page 1.
    /// </summary>
    [State(1)]
    public void State1()
    {
      var stateInteraction = StateManager.Interaction;

      switch (stateInteraction)
      {
        case 0:
          // Creates the graphics, the passage data and the clips later states reuse (instruct3,
          // instruct6, instruct11).
          State1_DownloadMedia();
          break;

        case 1:
          // The book is built from the graphics and data loaded in interaction 0, so this step
          // must come after it.
          State1_InitializeMedia();
          break;

        case 2:
          State1_InitializeBook();
          break;

        case 3:
          // Waits for the opening prompt before the book's events are wired in the next step.
          StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1, false));
          break;

        case 4:
          _book.SetUpEvents();
          break;

        case 5:
          // Bands are exclusive at both ends: DataSet 500 goes to state 2, 1500 to state 3 and
          // 2500 to state 4.
          if (DataSet > INFORMATIONAL_1_LOW && DataSet < INFORMATIONAL_1_HIGH)
          {
            StateManager.GoToState(STATE_INFORMATIONAL_TEXT_1);
          }
          else if (DataSet > INFORMATIONAL_2_6_LOW && DataSet < INFORMATIONAL_2_6_HIGH)
          {
            StateManager.GoToState(STATE_INFORMATIONAL_TEXT_2_6);
          }
          else if (DataSet > COMPARE_CONTRAST_LOW && DataSet < COMPARE_CONTRAST_HIGH)
          {
            StateManager.GoToState(STATE_COMPARE_CONTRAST);
          }
          break;

        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    #endregion

    #region State2

    /// <summary>
    ///   State 2: From State 1, information 1.
    /// </summary>
    [State(STATE_INFORMATIONAL_TEXT_1)]
    public void State2()
    {
      var stateInteraction = StateManager.Interaction;

      switch (stateInteraction)
      {
        case 0:
          // Book interaction and the timeout are held off while the instructions play; interaction
          // 6 turns both back on.
          _book.Disable();
          TimeOutManager.Stop();
          State2_DownloadMedia();
          break;

        case 1:
          State2_InitializeMedia();
          break;

        case 2:
          // Title audio may be null, and then there is nothing to wait for.
          var titleAudio = _book.PlayTitleAudio();

          if (titleAudio != null)
          {
            StateManager.WaitFor(titleAudio);
          }
          break;

        case 3:
          StateManager.WaitFor(AudioManager.PlayInstruction(_instruct29, false));
          break;

        case 4:
          // Neither the question audio nor instruct3 is awaited, unlike the instruction before
          // them.
          _book.PlayQuestionAudio();
          break;

        case 5:
          AudioManager.PlayInstruction(_instruct3, false);
          break;

        case 6:
          _book.Enable();
          // StartTimeOut chooses the prompt and duration from the book's current page and glossary
          // state.
          StartTimeOut();
          break;

        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    #endregion

    #region State3

    /// <summary>
    ///   State 3: From State 1, information 2-6.
    /// </summary>
    [State(STATE_INFORMATIONAL_TEXT_2_6)]
    public void State3()
    {
      var stateInteraction = StateManager.Interaction;

      switch (stateInteraction)
      {
        // Same sequence as State2 without the title audio.
        case 0:
          _book.Disable();
          TimeOutManager.Stop();
          State3_DownloadMedia();
          break;

        case 1:
          State3_InitializeMedia();
          break;

        case 2:
          StateManager.WaitFor(AudioManager.PlayInstruction(_instruct29, false));
          break;

        case 3:
          _book.PlayQuestionAudio();
          break;

        case 4:
          AudioManager.PlayInstruction(_instruct3, false);
          break;

        case 5:
          _book.Enable();
          StartTimeOut();
          break;

        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    #endregion

    #region State4

    /// <summary>
    ///   State 4: From State 1, compare/contrast.
    /// </summary>
    [State(STATE_COMPARE_CONTRAST)]
    public void State4()
    {
      var stateInteraction = StateManager.Interaction;

      switch (stateInteraction)
      {
        case 0:
          _book.Disable();
          TimeOutManager.Stop();
          State4_DownloadMedia();
          break;

        case 1:
          State4_InitializeMedia();
          break;

        case 2:
          // Compare/contrast datasets use instruct30 in place of instruct29.
          StateManager.WaitFor(AudioManager.PlayInstruction(_instruct30, false));
          break;

        case 3:
          _book.PlayQuestionAudio();
          break;

        case 4:
          AudioManager.PlayInstruction(_instruct3, false);
          break;

        case 5:
          _book.Enable();
          StartTimeOut();
          break;

        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    #endregion

    #region State5

    /// <summary>
    ///   State 5:  Child is reading the book.
    /// </summary>
    [State(5)]
    public void State5()
    {
      var stateInteraction = StateManager.Interaction;

      switch (stateInteraction)
      {
        case 0:
          // Input and the timeout stay off through the spoken introduction and paragraph playback;
          // interaction 7 turns them back on.
          TimeOutManager.Stop();
          UserInput.Disable();
          State5_DownloadMedia();
          break;

        case 2:

          // Intro clip by DataSet: below 1000 gives instruct28, below 2000 instruct4, otherwise
          // instruct10.
          if (DataSet < 1000)
          {
            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct28, false));
          }
          else if (DataSet < 2000)
          {
            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4, false));
          }
          else
          {
            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10, false));
          }
          break;

        case 3:
          // Bold words flash only for the length of instruct5; the next interaction stops them.
          _book.StartFlashingBoldWords();
          StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5, false));
          break;

        case 4:
          _book.StopFlashingBoldWords();

          // May return null, in which case nothing is awaited.
          var paragraphAudio = _book.PlayParagraphs();
          if (paragraphAudio != null)
          {
            StateManager.WaitFor(paragraphAudio);
          }
          break;

        case 5:
          // Above 1000 the page-turn prompt is held back for DelayTime ms by a timer whose handler
          // sets _isOkToPlayPageTurnAudio; otherwise it is allowed at once.
          if (DataSet > 1000)
          {
            _pageTurnAudioFlagTimer =
              Factory.ActivityTimerFactory.Create(DelayTime, PageTurnAudioTimerEvent, false);
            _pageTurnAudioFlagTimer.Start();
          }
          else
          {
            _isOkToPlayPageTurnAudio = true;
          }
          break;

        case 6:
          // Plays instruct6 then instruct11 at most once, only after the flag is set and the
          // reader has left the first page; _pageTurnAudioPlayed is set first so later checks skip
          // it.
          if (_isOkToPlayPageTurnAudio &&
              !_pageTurnAudioPlayed &&
              !_book.IsOnFirstPage)
          {
            _pageTurnAudioPlayed = true;

            AudioManager.PlayInstruction(
              new AudioSequence(

                _instruct6,
                _instruct11), false);

            _book.EnablePageCurls();
          }
          break;

        case 7:
          StartTimeOut();
          UserInput.Enable();
          break;

        case 1:
        // Interactions 1 and 8 are idle steps.
        case 8:
          break;

        default:
          // Checked on every repeat of the default step, so the page-turn prompt fires once the
          // timer has fired and the reader has turned past the first page.
          if (_isOkToPlayPageTurnAudio &&
              !_pageTurnAudioPlayed &&
              !_book.IsOnFirstPage)
          {
            _pageTurnAudioPlayed = true;

            AudioManager.PlayInstruction(
              new AudioSequence(

                _instruct6,
                _instruct11), false);

            _book.EnablePageCurls();
          }
          StateManager.RepeatInteraction();
          break;
      }
    }

    #endregion

    #region State8

    /// <summary>
    ///   State 8:  Initiate glossary, and stop timer.
    /// </summary>
    [State(8)]
    public void State8()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          TimeOutManager.Stop();
          State8_DownloadMedia();
          UserInput.Disable();
          break;

        case 1:
          // Plays the glossary word, then its definition in the next interaction, moving the
          // highlight from one to the other.
          _book.Glossary.HighlightWord();
          _book.Glossary.PlayWord();
          break;

        case 2:
          _book.Glossary.UnhighlightWord();
          _book.Glossary.HighlightDefinition();
          _book.Glossary.PlayDefinition();
          break;

        case 3:
          _book.Glossary.UnhighlightDefinition();

          // Only the first glossary visit speaks instruct8; later visits register it as the last
          // instruction without playing it.
          if (_isFirstTimeInGlossary)
          {
            AudioManager.PlayInstruction(_instruct8, false);
            _isFirstTimeInGlossary = false;
          }
          else
          {
            AudioManager.SetLastInstruction(_instruct8);
          }
          break;

        case 4:
          // Input comes back only after the word and definition have played.
          UserInput.Enable();
          _book.Glossary.Enable();
          break;

        case 5:
          // Idle step; at interaction 6 StartTimeOut uses 15 seconds if the glossary is still
          // open.
          break;

        case 6:
          StartTimeOut();
          break;

        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    #endregion

    #region State9

    /// <summary>
    ///   State 9:  Instruction: What can you learn about the topic by reading this passage? followed by Click READ MORE.
    /// </summary>
    [State(9)]
    public void State9()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // Once the Let's Go prompt has played, interactions 1 to 4 are skipped, so the prompt is
          // not replayed and its Started/Stopped handlers are not attached again.
          if (_letsGoAudioPlayed)
          {
            AudioManager.SetLastInstruction(_clickLetsGo);
            StateManager.GoToInteraction(5);
          }
          break;

        case 1:
          _book.StopFlashingEnabledCorners();
          _book.DisablePageCurls();
          // Stops corner flashing and page curls before the closing instructions.
          DisableUserInput(true);
          State9_DownloadMedia();
          break;

        case 2:
          StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9, false));
          break;

        case 3:
          // Minimize is switched off here; the ClickLetsGo prompt in the next step highlights it
          // while playing.
          NavBar.EnableButton(NavBarButton.Minimize, false);

          NavBar.LegacyShow(false, false);
          break;

        case 4:
          // Minimize stays highlighted for exactly the time ClickLetsGo plays.
          _clickLetsGo.Started += (s, e) => NavBar.Highlight(NavBarButton.Minimize);
          _clickLetsGo.Stopped += (s, e) => NavBar.Unhighlight(NavBarButton.Minimize);
          StateManager.WaitFor(AudioManager.PlayInstruction(_clickLetsGo, false));
          // Makes any later pass through interaction 0 jump to interaction 5.
          _letsGoAudioPlayed = true;
          break;

        case 5:
          _book.EnablePageCurls();
          EnableUserInput(15000, false);
          break;

        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    #endregion

    #region State10

    /// <summary>
    ///   State 10:  Plays the comprehension passage audio.
    /// </summary>
    [State(10)]
    public void State10()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          UserInput.Disable();

          // Plays the passage paragraphs with input off; a null result leaves nothing to wait for.
          var paragraphAudio = _book.PlayParagraphs();
          if (paragraphAudio != null)
          {
            StateManager.WaitFor(paragraphAudio);
          }
          break;

        case 1:
          StartTimeOut();
          UserInput.Enable();
          // Page curls stay off for DelayTime + 1 ms after playback so the page cannot be turned
          // sooner; 120 words holds them for 13001 ms.
          _book.DisablePageCurls();
          StateManager.WaitFor(Delay(DelayTime + 1, true));
          break;

        case 2:
          _book.EnablePageCurls();
          break;

        case 3:
          // Moves on to State 11, which flashes the enabled corners.
          StateManager.GoToState(11);
          break;

        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    #endregion

    #region State11

    /// <summary>
    ///   State 11: Time Out Speak.
    /// </summary>
    [State(11)]
    public void State11()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // Flashes whichever page corners the book has enabled; TimedOut also sends the activity
          // here on the first timeout away from the first page and glossary.
          _book.StartFlashingEnabledCorners();
          break;

        case 1:
        // Idle steps before the default repeat.
        case 2:
          break;

        default:
          StateManager.RepeatInteraction();
          break;
      }
    }
    #endregion

    #region State12

    /// <summary>
    ///   State 12:  Timed in state.
    /// </summary>
    [State(12)]
    public void State12()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // Restarts the timeout; the default step then keeps retrying the one-time page-turn
          // prompt, without the EnablePageCurls call State5 makes.
          StartTimeOut();
          break;

        default:
          if (_isOkToPlayPageTurnAudio &&
              !_pageTurnAudioPlayed &&
              !_book.IsOnFirstPage)
          {
            _pageTurnAudioPlayed = true;

            AudioManager.PlayInstruction(
              new AudioSequence(

                _instruct6,
                _instruct11), false);
          }
          StateManager.RepeatInteraction();
          break;
      }
    }
    #endregion

    #endregion

    #region Protected Instance Methods

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      // A pending page-turn timer is disposed here; once it has fired, its handler has already
      // disposed and cleared it, so the null check avoids a second dispose.
      if (_pageTurnAudioFlagTimer != null)
      {
        _pageTurnAudioFlagTimer.Dispose();
        _pageTurnAudioFlagTimer = null;
      }
      base.Dispose(disposing);
    }

    #endregion

    #region PageTurnAudioTimerEvent

    private void PageTurnAudioTimerEvent(object sender, EventArgs e)
    {
      // Marks the page-turn prompt as allowed, then unhooks and disposes the timer; clearing the
      // field keeps Dispose from touching it again.
      _isOkToPlayPageTurnAudio = true;
      _pageTurnAudioFlagTimer.ActivityTimerEventHandler -= PageTurnAudioTimerEvent;
      _pageTurnAudioFlagTimer.Dispose();
      _pageTurnAudioFlagTimer = null;
    }

    #endregion

    #endregion

    #region Public Instance Methods

    #region StartTimeOut

    /// <summary>
    ///   Starts the time out based on circumstance.
    /// </summary>
    public void StartTimeOut()
    {
      // Glossary open gives instruct8 and 15000 ms, first page gives instruct3 and one minute, any
      // other page gives instruct6 plus instruct11 and three minutes.
      if (_book.Glossary.IsOpen)
      {
        AudioManager.SetLastInstruction(_instruct8);
        TimeOutManager.Start(15000);
      }
      else if (_book.IsOnFirstPage)
      {
        AudioManager.SetLastInstruction(_instruct3);
        TimeOutManager.Start(ONE_MINUTE);
      }
      else
      {
        AudioManager.SetLastInstruction(
          new AudioSequence(

            _instruct6,
            _instruct11));

        TimeOutManager.Start(THREE_MINUTES);
      }

      NavBar.LegacyShow(true, false);
    }

    #endregion

    #region TimedOut

    /// <summary>
    ///   Times out.
    /// </summary>
    /// <param name="timedOutTimes"> The timed out times. </param>
    public override void TimedOut(int timedOutTimes)
    {
      // Glossary and first-page timeouts go to the base handler with the real count.
      if (_book.Glossary.IsOpen || _book.IsOnFirstPage)
      {
        base.TimedOut(timedOutTimes);
      }
      else
      {
        // On other pages the first timeout (count below 2) stretches the interval to two minutes
        // and sends the reader to State 11 to flash the corners; any later timeout reaches the
        // base handler with a fixed count of 3.
        if (timedOutTimes < 2)
        {
          TimeOutManager.ChangeInterval(TWO_MINUTES);
          StateManager.GoToState(11);
        }
        else
        {
          base.TimedOut(3);
        }
      }
    }

    #endregion

    #region TimedIn

    /// <summary>
    ///   Timed in.
    /// </summary>
    public override void TimedIn()
    {
      // States below 5 and state 8 use the base handling; in any other state a time-in only resets
      // the interval to three minutes.
      if (StateManager.State < 5 || StateManager.State == 8)
      {
        base.TimedIn();
      }
      else
      {
        TimeOutManager.ChangeInterval(THREE_MINUTES);
      }
    }

    #endregion

    #region AudioManager_AudioStarted

    /// <summary>
    ///   Audios the manager started.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="AudioEventArgs" /> instance containing the event data.</param>
    public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
    {
      // Ties flashing to clips by record name, compared against the same strings passed to
      // InitializeAudio: instruct3 and instruct6 flash the right corner, instruct11 the left,
      // instruct8 the glossary close button.
      if (e.AudioRecord.Name == "instruct3")
      {
        _book.StartFlashingRightCorner();
      }

      if (e.AudioRecord.Name == "instruct8")
      {
        _book.Glossary.StartFlashingClose();
      }

      if (e.AudioRecord.Name == "instruct6")
      {
        _book.StartFlashingRightCorner();
      }

      if (e.AudioRecord.Name == "instruct11")
      {
        _book.StartFlashingLeftCorner();
      }
    }

    #endregion

    #region AudioManager_AudioStopped

    /// <summary>
    ///   Audios the manager stopped.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="AudioEventArgs" /> instance containing the event data.</param>
    public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
    {
      // Mirrors AudioManager_AudioStarted, so each flash stops when its clip stops.
      if (e.AudioRecord.Name == "instruct3")
      {
        _book.StopFlashingRightCorner();
      }

      if (e.AudioRecord.Name == "instruct8")
      {
        _book.Glossary.StopFlashingClose();
      }

      if (e.AudioRecord.Name == "instruct6")
      {
        _book.StopFlashingRightCorner();
      }

      if (e.AudioRecord.Name == "instruct11")
      {
        _book.StopFlashingLeftCorner();
      }
    }

    #endregion

    #endregion

    #region Private Instance Methods

    #region State1_DownloadMedia

    /// <summary>
    ///   Downloads state 1 media.
    /// </summary>
    private void State1_DownloadMedia()
    {
      // Creates every graphic the book and glossary use; State1_InitializeMedia hands them to the
      // ReadablePassageBook constructor.
      _bookGraphics = new ReadablePassageGraphics
                        {
                          FirstPageBkgd = InitializeGraphic("endpage"),
                          TwoPageBkgd = InitializeGraphic("book"),
                          LeftCornerCurl = InitializeGraphic("pagecurl_left"),
                          LeftCornerHighlight = InitializeGraphic("pagecurl_left_hi"),
                          RightCornerCurl = InitializeGraphic("pagecurl_right"),
                          RightCornerHighlight = InitializeGraphic("pagecurl_right_hi")
                        };

      _glossaryBoxGraphics = new GlossaryBoxPassageGraphics
                               {
                                 Glossary = InitializeGraphic("glossary"),
                                 CloseGlossary = InitializeGraphic("close_glossary"),
                                 CloseGlossaryHighlight = InitializeGraphic("close_glossary_hi")
                               };

      // Passed to the book in the next interaction.
      _data = _dynamicDataProvider.GetPassageData(DataSet);

      // instruct1 is a prompt; instruct3, 6 and 11 are loaded here because the book constructor
      // and later states reuse them.
      _instruct1 = InitializeAudio("instruct1", AudioType.Prompt);
      _instruct3 = InitializeAudio("instruct3", AudioType.Instruction);
      _instruct6 = InitializeAudio("instruct6", AudioType.Instruction);
      _instruct11 = InitializeAudio("instruct11", AudioType.Instruction);
    }

    #endregion

    #region State1_InitializeMedia

    /// <summary>
    ///   Initializes state 1 media.
    /// </summary>
    private void State1_InitializeMedia()
    {
      // The book gets instruct3 as one sequence and instruct6 followed by instruct11 as another,
      // the same clips StartTimeOut sets as last instruction on the first and on later pages.
      _book = new ReadablePassageBook(
        this,
        _bookGraphics,
        _glossaryBoxGraphics,
        _data,
        new AudioSequence(_instruct3),
        new AudioSequence(_instruct6, _instruct11));
    }

    #endregion

    #region State1_InitializeBook

    private void State1_InitializeBook()
    {
      _book.Initialize();
    }

    #endregion

    #region State2_DownloadMedia

    /// <summary>
    ///   Downloads state 2 media.
    /// </summary>
    private void State2_DownloadMedia()
    {
      _instruct29 = InitializeAudio("instruct29", AudioType.Instruction);
    }

    #endregion

    #region State2_InitializeMedia

    /// <summary>
    ///   Initializes state 2 media.
    /// </summary>
    private void State2_InitializeMedia()
    { }

    #endregion

    #region State3_DownloadMedia

    /// <summary>
    ///   Downloads state 3 media.
    /// </summary>
    private void State3_DownloadMedia()
    {
      // States 2 and 3 share instruct29, so this reuses the State 2 download.
      State2_DownloadMedia();
    }

    #endregion

    #region State3_InitializeMedia

    /// <summary>
    ///   Initializes state 3 media.
    /// </summary>
    private void State3_InitializeMedia()
    { }

    #endregion

    #region State4_DownloadMedia

    /// <summary>
    ///   Downloads state 4 media.
    /// </summary>
    private void State4_DownloadMedia()
    {
      _instruct30 = InitializeAudio("instruct30", AudioType.Instruction);
    }

    #endregion

    #region State4_InitializeMedia

    /// <summary>
    ///   Initializes state 4 media.
    /// </summary>
    private void State4_InitializeMedia()
    { }

    #endregion

    #region State5_DownloadMedia

    /// <summary>
    ///   Downloads state 5 media.
    /// </summary>
    private void State5_DownloadMedia()
    {
      // All three intro variants are loaded though State5 plays only the one chosen by DataSet.
      _instruct28 = InitializeAudio("instruct28", AudioType.Instruction);
      _instruct4 = InitializeAudio("instruct4", AudioType.Instruction);
      _instruct10 = InitializeAudio("instruct10", AudioType.Instruction);
      _instruct5 = InitializeAudio("instruct5", AudioType.Instruction);
    }

    #endregion

    #region State8_DownloadMedia

    /// <summary>
    ///   Downloads state 8 media.
    /// </summary>
    private void State8_DownloadMedia()
    {
      _instruct8 = InitializeAudio("instruct8", AudioType.Instruction);

      // Word media is downloaded before interaction 1 plays the word and definition.
      _book.Glossary.DownloadGlossaryWordMedia();
    }

    #endregion

    #region State9_DownloadMedia

    /// <summary>
    ///   Downloads state 9 media.
    /// </summary>
    private void State9_DownloadMedia()
    {
      _instruct9 = InitializeAudio("instruct9", AudioType.Instruction);
      // ClickLetsGo is loaded as a prompt, unlike instruct9.
      _clickLetsGo = InitializeAudio("ClickLetsGo", AudioType.Prompt);
    }

    #endregion

    #endregion

    #region Fields

    /// <summary>
    /// DataSet bounds for routing in State1; both ends are compared strictly.
    /// </summary>
    private const int INFORMATIONAL_1_LOW = 0;
    private const int INFORMATIONAL_1_HIGH = 1000;
    private const int INFORMATIONAL_2_6_LOW = 1000;
    private const int INFORMATIONAL_2_6_HIGH = 2000;
    private const int COMPARE_CONTRAST_LOW = 2000;
    private const int COMPARE_CONTRAST_HIGH = 4000;
    private const int TEN_SECONDS = 10000;
    /// <summary>
    /// Timeout lengths in milliseconds used by StartTimeOut, TimedOut and TimedIn.
    /// </summary>
    private const int ONE_MINUTE = 60000;
    private const int TWO_MINUTES = 120000;
    private const int THREE_MINUTES = 180000;

    /// <summary>
    /// State numbers for the State attributes on State2 to State4 and the routing in State1.
    /// </summary>
    private const int STATE_INFORMATIONAL_TEXT_1 = 2;
    private const int STATE_INFORMATIONAL_TEXT_2_6 = 3;
    private const int STATE_COMPARE_CONTRAST = 4;

    /// <summary>
    ///   Used for Graphics (download/initialization)
    /// </summary>
    private ReadablePassageGraphics _bookGraphics;

    private GlossaryBoxPassageGraphics _glossaryBoxGraphics;

    /// <summary>
    ///   Used for Passage content data (download/initializaion)
    /// </summary>
    private PassageData _data;

    /// <summary>
    ///   Used for the book (initialization)
    /// </summary>
    private ReadablePassageBook _book;

    // state1 
    private IAudio _instruct1;
    /// <summary>
    /// Set at once when DataSet is not above 1000, otherwise by the page-turn timer; gates the
    /// one-time page-turn prompt.
    /// </summary>
    private bool _isOkToPlayPageTurnAudio;
    /// <summary>
    /// Set when the page-turn prompt plays, so it plays at most once.
    /// </summary>
    private bool _pageTurnAudioPlayed;
    /// <summary>
    /// Makes a later entry into State9 skip straight to interaction 5.
    /// </summary>
    private bool _letsGoAudioPlayed;
    private readonly TimeToReadDataProvider _dynamicDataProvider;

    // state2
    private IAudio _instruct29;

    // state3
    private IAudio _instruct3;

    // state4
    private IAudio _instruct30;

    // state5
    private IAudio _instruct28;
    private IAudio _instruct4;
    private IAudio _instruct10;
    private IAudio _instruct5;
    private IAudio _instruct6;
    private IAudio _instruct11;
    /// <summary>
    /// Non-null only while the page-turn timer is pending.
    /// </summary>
    private IActivityTimer _pageTurnAudioFlagTimer;

    // state8
    private IAudio _instruct8;
    /// <summary>
    /// Reset in Init and cleared on the first glossary visit.
    /// </summary>
    private bool _isFirstTimeInGlossary;

    // state9
    private IAudio _instruct9;
    private IAudio _clickLetsGo;

    #endregion
  }
}
