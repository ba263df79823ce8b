/*
 * Runs the readable, record-and-read page flow of the DecodableBooks activity as a set of [State]
 * methods. Each method switches on StateManager.Interaction: a case either does one step, waits on
 * audio, a recording or a page read through StateManager.WaitFor, or jumps with GoToInteraction or
 * GoToState, and the default case calls RepeatInteraction. Control passes from the model's reading
 * to displaying a page, then to the record instruction, then to the too-short, too-long or
 * just-right recording states, and finally to printing or the let's-go state. Page flips and
 * clicks are handled by event handlers on _page, which advance _currentPage and either re-enter
 * the display state or call Finish. All the states share _page, _nextPage, _currentPage, _endPage,
 * _firstRecording, _pageRecordingFinished, _validRecordings, the record-attempt counters and the
 * AUDIO clip table.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.Book;
using Imagine.Activities.Book.Models;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Event;
using Imagine.Interface.Static;


namespace Imagine.Activities.DecodableBooks
{
    public partial class DecodableBooks : Activity
    {

        #region Model's Thoughts

        /// <summary>
        /// Interaction 0 registers the clips the later states play. Interactions 1 to 3 give the
        /// opening instructions and have the model read the page. Interaction 4 flips to the first
        /// readable page and hands control to the display state.
        /// </summary>
        [State(READABLE_RAR_STATE_THOUGHT_MODELLING)]
        public void ModelThoughtsReadableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    // Added on every run because interaction 1 plays it on first-time runs, and
                    // the display state plays it for returning users on the first page.
                    AUDIO.Add("DBS123", "DBS_123", AudioType.Recorded, null, true);
                    // The ContainsKey guard means the curl and blink handlers are attached only
                    // when the clip is first added, so entering this state again does not add a
                    // second pair.
                    if (!AUDIO.ContainsKey("DBS1"))
                    {
                        //"You can click on the corner of the page to read the page"
                        AUDIO.Add("DBS1", "DBS_1", AudioType.Recorded, null, true);
                        // While the clip plays, the page corner curls and the cornerCurl graphic
                        // blinks; the Stopped handler stops the blinking and hides the graphic.
                        // DBS14 in the just-right state uses the same pair.
                        AUDIO["DBS1"].Started += (object sender, AudioEventArgs args) =>
                        {
                            _page.CurlCorner(null, true);
                            GRAPH["cornerCurl"].StartBlinking();
                        };
                        AUDIO["DBS1"].Stopped += (object sender, AudioEventArgs args) =>
                        {
                            GRAPH["cornerCurl"].StopBlinking();
                            GRAPH["cornerCurl"].Visible = false;
                        };
                    }
                    //These may never get played, but need to get added here
                    if (_resumingFromSave)
                    {
                        //"To read the rest of the page, click the RESUME button below."
                        AUDIO.Add("DBS114", "DBS_114", AudioType.Recorded, null, true);
                    }

                    // Added in every case except a resumed session that is not the first time
                    // ever. For example, with _resumingFromSave true and IsFirstTimeEver false,
                    // the condition is false || false, so the clip is not added.
                    if (IsFirstTimeEver || !_resumingFromSave)
                    {
                        //"After you have maybe decoded all the words on the page, click the Next button below."
                        AUDIO.Add("DBS125", "DBS_125", AudioType.Recorded, null, true);
                    }

                    // These three clips exist only on first-time runs. Interaction 2 here and
                    // just-right interactions 6 and 7 play them only along paths that require
                    // IsFirstTimeEver, so those lookups find the keys.
                    if (IsFirstTimeEver)
                    {
                        //"Click the Record button below when you want to read the whole page by yourself" 
                        AUDIO.Add("DBS18", "DBS_18", AudioType.Recorded, null, true);
                        //"Take a listen to how the model blended the word."
                        AUDIO.Add("DBS20", "DBS_20", AudioType.Recorded, null, true);
                        // "You can always Replay the whole page."
                        AUDIO.Add("DBS127", "DBS_127", AudioType.Recorded, null, true);
                        // Replay is highlighted only while DBS127 is playing, and Play only while
                        // DBS20 is playing.
                        AUDIO["DBS127"].Started += (sender, args) => _buttonPanel.Replay.Highlight();
                        AUDIO["DBS127"].Stopped += (sender, args) => _buttonPanel.Replay.Unhighlight();

                        AUDIO["DBS20"].Started += (sender, args) => _buttonPanel.Play.Highlight();
                        AUDIO["DBS20"].Stopped += (sender, args) => _buttonPanel.Play.Unhighlight();
                    }

                    break;
                }
                case 1:
                {
                    // Returning users skip both instruction prompts and go straight to interaction
                    // 3, where the model reads the page.
                    if (IsFirstTimeEver)
                    {
                        //"When you want to listen to how the model blended the whole words, click the Display
                        //button  below.  Listen carefully."
                        StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS123"]));
                    }
                    else
                        StateManager.GoToInteraction(3);
                }
                    break;
                // Reached only after interaction 1 has played DBS123 on a first-time run, because
                // the other branch jumps past this case.
                case 2:
                {
                    //"Okay, now you try it.  Click the Record button below and record yourself reading."
                    StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS18"]));
                }
                    break;
                case 3:
                {
                    // The model reads the page aloud, and the flip in interaction 4 starts only
                    // after the read has finished.
                    StateManager.WaitFor(_page.Read());
                }
                    break;
                case 4:
                    {
                        // The handler is attached before Flip is called, so it is in place when
                        // the flip completes. It disposes the title and author graphics of the
                        // opening page, and disposes the illustrator graphics only for books not
                        // listed in _dataSetsWithoutIllustrators.
                        _page.FlipCompleted += (object sender, FlipEventArgs args) =>
                            {
                               //Dispose of old book page and illustrator
                               GRAPH.Dispose("title", "titleHighlight", "author", "authorHighlight");
                               if(!_dataSetsWithoutIllustrators.Contains(_bookNumber))
                                   GRAPH.Dispose("illustrator", "illustratorHighlight");

                               // _currentPage is not incremented in this handler. The book ends
                               // here only if _currentPage is already past _endPage; otherwise the
                               // display state promotes the prepared _nextPage.
                               if (_currentPage > _endPage)
                               {
                                   Finish();
                                   return;
                               }
                               _page.Dispose();
                               StateManager.GoToState(READABLE_RAR_STATE_DISPLAY_PAGE);
                           };
                        _page.Flip();
                    }
                    break;
                // After interaction 4, this state stays here until the FlipCompleted handler moves
                // to another state.
                default:
                    {
                        StateManager.RepeatInteraction();
                    }
                    break;
            }
        }

        #endregion

        #region Display Page

        /// <summary>
        /// Interaction 0 makes the pre-built next page the current page. Interaction 1 builds the
        /// view for the following page behind it, and interaction 2 wires the click and flip
        /// handlers. Interaction 3 positions the page, interaction 4 plays any spoken prompt, and
        /// interaction 5 moves on to the record instruction.
        /// </summary>
        [State(READABLE_RAR_STATE_DISPLAY_PAGE)]
        public void DisplayPageReadableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    // These per-page flags are reset here; the just-right state reads
                    // _firstRecording to decide whether to play back a new recording, and several
                    // states read _pageRecordingFinished.
                    _firstRecording = true;
                    _pageRecordingFinished = false;
                    // The view prepared earlier becomes the current page. Raising its ZIndex by
                    // one keeps it above the next page view, which interaction 1 places at
                    // _page.ZIndex - 1.
                    _page = _nextPage;
                    _page.IsInFront = true;
                    _page.ZIndex += 1;
                    _pageModel = _nextPageModel;

                    // Prepares the model for the following page, wrapping to page 1 on the last
                    // page. For example, with _currentPage 3 and _endPage 5 it loads page 4; with
                    // _currentPage 5 it loads page 1. _nextPageModel is assigned on both branches.
                    if (_currentPage < _endPage)
                        _nextPageModel = InitPageModelAndBackground(_currentPage + 1, _removeBold);
                    else
                        _nextPageModel = InitPageModelAndBackground(1, _removeBold);
                    break;
                }
                case 1:
                {
                    // The page sprite size and the record-attempt state are reset for each page,
                    // so a limit reached on one page does not carry over to the next.
                    _pageSprite.Width = 640;
                    _pageSprite.Height = 480;
                    _hasExceededMaxRecordAttempts = false;
                    _curRecordAttempts = 0;

                    // On either branch, the view for _nextPageModel is built at the book location,
                    // one layer behind the current page, with every glossary word bolded.
                    if (_currentPage < _endPage)
                    {
                        _nextPage = InitPageView(_nextPageModel);
                        _nextPage.Location = _bookLocation;
                        _nextPage.ZIndex = _page.ZIndex - 1;
                        foreach (string s in _glossaryWords.Keys)
                            _nextPage.BoldText(s);
                    }
                    else
                    {
                        _nextPage = InitPageView(_nextPageModel);
                        _nextPage.Location = _bookLocation;
                        _nextPage.ZIndex = _page.ZIndex - 1;
                        foreach (string s in _glossaryWords.Keys)
                            _nextPage.BoldText(s);
                    }
                    // Kept hidden until interaction 2 has wired the current page's handlers; it is
                    // made visible at the end of that interaction.
                    _nextPage.Visible = false;
                    break;
                }
                case 2:
                {
                    // Each click records the word as clicked, its lowercase form and its
                    // occurrence number on the page, and uses these to choose between the glossary
                    // box and the clicked-word state.
                    _page.WordMouseLeftButtonClick += (sender, args) =>
                    {
                        _lastClickedWordLower = args.Word.ToLower();
                        _lastClickedWord = args.Word;
                        _lastClickedPhrase = args.Word.ToLower();
                        _lastClickedInstance = args.Instance;

                        // A click inside bolded text is widened to the whole bolded phrase, and
                        // the instance is forced to 1. For example, clicking the second word of a
                        // bolded two-word phrase gives the full phrase with instance 1, so it can
                        // match a glossary key.
                        if (_page.IsTextBolded(_lastClickedWordLower, _lastClickedInstance))
                        {
                            _lastClickedPhrase = Page.GetWholeBoldedPhrase(_lastClickedWordLower, _lastClickedInstance);
                            _lastClickedInstance = 1;
                        }
                        // Only instance 1 of a glossary phrase opens the glossary box. Input stays
                        // disabled until the box's Closed handler, set in the record instruction
                        // state, calls EnableInput.
                        if (_glossaryWords.ContainsKey(_lastClickedPhrase) && _lastClickedInstance == 1)
                        {
                            DisableInput();
                            _glossaryWord = _lastClickedPhrase;
                            StateManager.GoToState(DB_STATE_READ_GLOSSARY_BOX);
                        }
                        else
                        {
                            // Words that are not glossary phrases get their tense resolved. The
                            // word "author" is renamed to "authorWord", and clicks on punctuation
                            // do not change state.
                            GetCorrectTenseOfWord(_bookNumber, _currentPage, _lastClickedInstance);
                            if (_lastClickedWordLower.Equals("author"))
                                _lastClickedWordLower = "authorWord";

                            if(!StringIsPunctuation(_lastClickedWord))
                                StateManager.GoToState(READABLE_RAR_STATE_CLICKED_WORD);
                        }

                    };

                    // A click on the corner flips the page, and the start of a flip stops any
                    // finger-slide animation started by SlideFingerIcon in the just-right state.
                    _page.ClickedCorner += (sender, args) => _page.Flip();
                    _page.FlipBegan += (sender, args) => StopFingerSlide();
                    // _currentPage is pre-incremented before the comparison. For example, with
                    // _endPage 5 a flip from page 4 makes it 5 and re-enters this state, while a
                    // flip from page 5 makes it 6 and calls Finish.
                    _page.FlipCompleted += (sender, args) =>
                    {
                        FinishFlip();
                        _page.Dispose();

                        //switch to the next page's view or end the book
                        if (++_currentPage <= _endPage)
                        {
                            // Audio from the old page is interrupted so its prompts do not
                            // continue over the new page.
                            AudioManager.InterruptAllAudio();
                            _page.Dispose();
                            StateManager.GoToState(READABLE_RAR_STATE_DISPLAY_PAGE);
                        }
                        else
                            Finish();
                    };

                    // Shown only now, after the current page has been brought to the front and its
                    // handlers are attached.
                    _nextPage.Visible = true;
                    break;
                }
                case 3:
                {
                    _page.Location = _bookLocation;
                }
                    break;

                case 4:
                {
                    // A fresh session plays DBS123 only for returning users on the first page,
                    // because first-time users heard it in the model state. A resumed session
                    // plays DBS114 on every page except the first; DBS114 is added only when
                    // _resumingFromSave is set, which matches this branch.
                    if (!_resumingFromSave)
                    {
                        if (_isFirstPage && !IsFirstTimeEver)
                        {
                            StateManager.WaitFor(AudioManager.Play(AUDIO["DBS123"], false));
                        }
                    }
                    else
                    {   //Model shouldn't be saying stuff if resuming from save and on first page
                        if (!_isFirstPage) 
                        {
                            StateManager.WaitFor(AudioManager.Play(AUDIO["DBS114"], false));
                        }
                    }
                }
                    break;
                case 5:
                {
                    // Every displayed page continues to the record instruction, including pages
                    // with no words; that state then lets such pages only be flipped.
                    StateManager.GoToState(READABLE_RAR_STATE_RECORD_INSTRUCTION);
                }
                    break;
                default:
                {
                    StateManager.RepeatInteraction();
                }
                    break;
            }
        }
        /// <summary>
        /// First stores the page through StoreCurrentDecodablePageRecording. Then, for a page that
        /// has words and is within range, it removes the stored recording named by GetRecordingName
        /// when _validRecordings already has an entry for the page. The _validRecordings entry
        /// itself is not changed here.
        /// </summary>
        private void StoreCurrentReadablePageRecording()
        {
            StoreCurrentDecodablePageRecording();
            if (_page.GetWordCount() != 0 && _currentPage <= _endPage)
            {
                if (_validRecordings.ContainsKey(_currentPage))
                {
                    RecordingManager.Remove(GetRecordingName(_currentPage));
                }
            }
        }


        /// <summary>
        /// Reached from the flip handlers and from the just-right state on the last page. It locks
        /// the page against flipping and input and stops the timeout before going to the print
        /// state, when printing is enabled, or straight to the let's-go state.
        /// </summary>
        private void Finish()
        {
            _page.UserCanFlip = false;
            _page.Disable();
            TimeOutManager.Stop();
            if (IsPrintingEnabled)
                StateManager.GoToState(READABLE_RAR_STATE_PRINT);
            else
                StateManager.GoToState(READABLE_RAR_STATE_LETS_GO);
        }

        #endregion

        #region Read Page

        /// <summary>
        /// Has the model read the page, then restores the controls: Stop stays grayed, and Play is
        /// grayed when this page has no valid recording. It then starts a timeout of 15000 ms, that
        /// is 15 seconds.
        /// </summary>
        [State(READABLE_RAR_STATE_READ_PAGE)]
        public void ReadPageReadableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        StateManager.WaitFor(_page.Read());
                    }
                    break;
                case 1:
                    {
                        //Enable buttons 
                        _buttonPanel.Enable();
                        _buttonPanel.Stop.Disable();
                        _buttonPanel.Stop.Gray();
                        _page.Enable();
                        if (!_validRecordings.ContainsKey(_currentPage))
                        {
                            _buttonPanel.Play.Disable();
                            _buttonPanel.Play.Gray();
                        }

                        NavBar.LegacyShow(false, false);
                        TimeOutManager.Start(15000);
                    }
                    break;
                default:
                    {
                        StateManager.RepeatInteraction();
                    }
                    break;
            }
        }

        #endregion

        #region Record Instruction

        /// <summary>
        /// Interaction 0 adds the clips for this state. Interactions 1 and 2 play the first-page
        /// instructions, and interaction 3 sets what the learner may do next: record, or only flip
        /// on a page with no words.
        /// </summary>
        [State(READABLE_RAR_STATE_RECORD_INSTRUCTION)]
        public void RecordInstructionReadableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    // DBS108 is added only on the first page and DBS107 only on first-time runs.
                    // Interactions 1 and 2 play them under conditions at least as strict, so the
                    // lookups find the keys.
                    if (_isFirstPage)
                        AUDIO.Add("DBS108", "DBS_108", AudioType.Recorded, null, true);

                    if (IsFirstTimeEver)
                        AUDIO.Add("DBS107", "DBS_107", AudioType.Recorded, null, true);

                    // DBS10 is added once, with handlers that highlight Record while it plays.
                    // Several states set it as the last instruction.
                    if (!AUDIO.ContainsKey("DBS10"))
                    {
                        // "If you want to read the whole book to me, click on the Record button below, and read."
                        // Recording record button
                        AUDIO.Add("DBS10", "DBS_10", AudioType.Recorded, null, true);
                        AUDIO["DBS10"].Started += (sender, args) => _buttonPanel.Record.Highlight();
                        AUDIO["DBS10"].Stopped += (sender, args) => _buttonPanel.Record.Unhighlight();
                    }
                    break;
                }
                    //Play instruction after book loaded
                case 1:
                {
                    // Only a first-time user on the first page hears DBS107. In every other case,
                    // this interaction does nothing.
                    if (IsFirstTimeEver && _isFirstPage)
                    {
                        StateManager.WaitFor(AudioManager.Play(AUDIO["DBS107"], false));
                    }
                }
                    break;
                case 2:
                {

                    if (_isFirstPage)
                    {
                        //Highlight the record button for this particular audio instruction
                        _buttonPanel.Record.Highlight();
                        // The Stopped handler removes the Record highlight set just before, once
                        // DBS108 ends.
                        AUDIO["DBS108"].Stopped += (sender, args) => _buttonPanel.Record.Unhighlight();;

                        //play the instruction to click on record button 
                        StateManager.WaitFor(AudioManager.Play(AUDIO["DBS108"], false));
                    }

                    // DBS10 is set as the last instruction on every page, whether or not DBS108
                    // was played.
                    AudioManager.SetLastInstruction(AUDIO["DBS10"]);
                }
                    break;
                case 3:
                {
                    //Show the glossary box (if not dismissed)
                    _glossaryBox.Closed += delegate
                    {
                        // When the glossary box closes, the timeout flag is cleared. If the page
                        // recording has finished, flipping is allowed and the corner prompt DBS1
                        // becomes the last instruction; otherwise flipping stays locked and the
                        // record prompt DBS10 is used.
                        _hasTimedOut = false;
                        if (_pageRecordingFinished)
                        {
                            _page.UserCanFlip = true;
                            AudioManager.SetLastInstruction(AUDIO["DBS1"]);
                        }
                        else
                        {
                            _page.UserCanFlip = false;
                            AudioManager.SetLastInstruction(AUDIO["DBS10"]);
                        }
                        EnableInput();
                    };
                    // A page with no words can only be flipped, and it gets the corner prompt. Any
                    // other page enables Record and keeps flipping locked until the just-right
                    // state finishes the page.
                    if (_page.GetWordCount() == 0)  //No words on the page
                    {
                        _page.UserCanOnlyFlip = true;
                        AudioManager.SetLastInstruction(AUDIO["DBS1"]);
                    }
                    else
                    {
                        _buttonPanel.Record.Ungray();
                        _buttonPanel.Record.Enable();
                        _page.UserCanFlip = false;
                    }
                    EnableInput();
                }
                    break;
                default:
                    {
                        StateManager.RepeatInteraction();
                    }
                    break;
            }
        }

        #endregion

        #region Recording Too Short

        /// <summary>
        /// A booster character moves to the button panel, points while Record is highlighted, says
        /// a randomly chosen slowdown clip, and exits. The last interaction then restores the
        /// buttons and input.
        /// </summary>
        [State(READABLE_RAR_STATE_RECORD_TOO_SHORT)]
        public void RecordingTooShortReadableRAR()
        {

            switch (StateManager.Interaction)
            {
                case 0:
                {
                    // The clip name is "DBS_4_slowdown" followed by the number returned by
                    // RandomFactory.Next(1, 5).
                    AUDIO.Add("DBS4Booster", "DBS_4_slowdown" + RandomFactory.Next(1, 5), AudioType.Recorded, null, true);
                }
                    break;
                case 1:
                {
                    // Uses the same x as the too-long state, but y 150 instead of 190, the
                    // position where that state points at the Stop button.
                    StateManager.WaitFor(_booster.MoveToAndWait(600, 150));
                }
                    break;
                case 2:
                {
                    StateManager.WaitFor(_booster.PointAtAndWait(610, 150));
                }
                    break;
                case 3:
                    {
                        _buttonPanel.Record.Highlight();
                        StateManager.WaitFor(_booster.SayAndWait(InitializeAudioSequence(AUDIO["DBS4Booster"])));
                    }
                    break;
                case 4:
                    {
                        _buttonPanel.Record.Unhighlight();
                    }
                    break;
                    //Exit left
                case 5:
                {
                    // The record prompt is set as the last instruction again before the booster
                    // leaves.
                    AudioManager.SetLastInstruction(AUDIO["DBS10"]);
                    StateManager.WaitFor(_booster.ExitLeftAndWait());
                }
                    break;
                //Restore state
                case 6:
                {
                    // Record is re-enabled and flipping stays off. Play returns only if this page
                    // already has a finished recording; unlike the too-long state, this state does
                    // not re-enable flipping in that case.
                    _buttonPanel.Record.Enable();
                    _buttonPanel.Record.Ungray();
                    _page.UserCanFlip = false;
                    _page.Enable();
                    if (_pageRecordingFinished)
                    {
                        _buttonPanel.Play.Enable();
                        _buttonPanel.Play.Ungray();
                    }
                    UserInput.Enable();
                }
                    break;
                default:
                    {
                        StateManager.RepeatInteraction();
                    }
                    break;
            }
        }

        #endregion

        #region Recording Too Long

        /// <summary>
        /// The booster points at Stop while saying DBS5Booster, then highlights Record while saying
        /// DBS6Booster, and exits. The last interaction restores the buttons.
        /// </summary>
        [State(READABLE_RAR_STATE_RECORD_TOO_LONG)]
        public void RecordingTooLongReadableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    // Both clips are added on each entry to this state, and interactions 3 and 4
                    // play them through the booster.
                    AUDIO.Add("DBS5Booster", "DBS_5_booster", AudioType.Recorded, null, true);
                    AUDIO.Add("DBS6Booster", "DBS_6_booster", AudioType.Recorded, null, true);
                }
                    break;
                case 1:
                {
                    StateManager.WaitFor(_booster.MoveToAndWait(600, 190));
                }
                    break;
                    //Point at Stop button
                case 2:
                {
                    StateManager.WaitFor(_booster.PointAtAndWait(610, 190));
                }
                    break;
                case 3:
                    {
                        _buttonPanel.Stop.Highlight();
                        StateManager.WaitFor(_booster.SayAndWait(InitializeAudioSequence(AUDIO["DBS5Booster"])));
                    }
                    break;
                    //Say booster 6.
                case 4:
                {
                    _buttonPanel.Stop.Unhighlight();
                    //Highlight the record button for this particular audio instruction
                    _buttonPanel.Record.Highlight();
                    StateManager.WaitFor(_booster.SayAndWait(InitializeAudioSequence(AUDIO["DBS6Booster"])));

                    // Here DBS6Booster, rather than DBS10, becomes the last instruction.
                    AudioManager.SetLastInstruction(AUDIO["DBS6Booster"]);
                }
                    break;
                    //Exit left
                case 5:
                {
                    _buttonPanel.Record.Unhighlight();
                    StateManager.WaitFor(_booster.ExitLeftAndWait());
                }
                    break;
                    //Restore state
                case 6:
                {
                    // Record is re-enabled and the page stays locked, unless the page recording
                    // has finished; in that case Play returns and flipping is allowed again.
                    _buttonPanel.Record.Enable();
                    _buttonPanel.Record.Ungray();
                    _page.UserCanFlip = false;
                    _page.Enable();
                    if (_pageRecordingFinished)
                    {
                        _buttonPanel.Play.Enable();
                        _buttonPanel.Play.Ungray();
                        _page.UserCanFlip = true;
                    }
                    UserInput.Enable();

                }
                    break;
                default:
                    {
                        StateManager.RepeatInteraction();
                    }
                    break;
            }
        }

        #endregion

        #region Recording Just Right

        /// <summary>
        /// Plays back a new recording, then has the model read the page. On first-time runs it
        /// gives first-page instructions. Finally it marks the page as recorded and either enables
        /// flipping or finishes the book on the last page.
        /// </summary>
        [State(READABLE_RAR_STATE_RECORD_JUST_RIGHT)]
        public void RecordingJustRightReadableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    // DBS11 is added only for the first recording on the first page, which are the
                    // same conditions under which interaction 1 plays it.
                    if (_firstRecording && _isFirstPage)
                        AUDIO.Add("DBS11", "DBS_11", AudioType.Recorded, null, true);

                    if (IsFirstTimeEver && _isFirstPage)
                    {
                        AUDIO.Add("DBS13", "DBS_13", AudioType.Recorded, null, true);
                        AUDIO.Add("DBS130", "DBS_130", AudioType.Recorded, null, true);
                        // As with DBS1 in the model state, the guard keeps the corner-curl
                        // handlers from being attached more than once.
                        if (!AUDIO.ContainsKey("DBS14"))
                        {

                            AUDIO.Add("DBS14", "DBS_14", AudioType.Recorded, null, true);
                            AUDIO["DBS14"].Started += (object sender, AudioEventArgs args) =>
                                {
                                    _page.CurlCorner(null, true);
                                    GRAPH["cornerCurl"].StartBlinking();
                                };
                            AUDIO["DBS14"].Stopped += (object sender, AudioEventArgs args) =>
                            {
                                    GRAPH["cornerCurl"].StopBlinking();
                                    GRAPH["cornerCurl"].Visible = false;
                                };
                        }
                    }
                    // DBS126 is added only for a first recording when auto-play is on. DBS131 is
                    // added once, and only on touch screens.
                    if (_firstRecording && _isAutoPlay)
                        AUDIO.Add("DBS126", "DBS_126", AudioType.Recorded, null, true);
                    if(IsTouchScreen && !AUDIO.ContainsKey("DBS131"))
                        AUDIO.Add("DBS131", "DBS_131", AudioType.Recorded, null, true);

                    // A 500 ms pause comes before the spoken feedback starts.
                    StateManager.WaitFor(Delay(500));
                }
                    break;
                    //If words were read and have a recording, play it
                case 1:
                    // The branch picks the path. A new recording within the attempt limit
                    // continues to interactions 2 and 3, to play it back. Exceeding the attempt
                    // limit jumps to 4, skipping playback. A later recording within the limit
                    // jumps to 6, skipping playback and the model's reading.
                    if (_firstRecording && !_hasExceededMaxRecordAttempts)   //If a new recording
                    {
                        if (_isFirstPage)   //Otherwise it's on the other pages
                        {
                            StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS11"]));
                        }
                    }
                    else
                    {
                        int goToState = 6;
                        if (_hasExceededMaxRecordAttempts)
                            goToState = 4;
                        StateManager.GoToInteraction(goToState);
                    }
                    break;
                case 2:
                    {
                        // The playback follows the wait event for this page's recording. Both
                        // steps index _validRecordings by _currentPage, so they need an entry for
                        // this page.
                        StateManager.WaitFor(RecordingManager.GetRecordingPlaybackWaitEvent(_validRecordings[_currentPage]));
                    }
                    break;
                case 3:
                    {
                        StateManager.WaitFor(RecordingManager.PlayRecording(_validRecordings[_currentPage]));
                    }
                    break;
                case 4:
                    // With auto-play on, DBS126 plays before the model reads in interaction 5;
                    // otherwise it goes straight to the read.
                    if (_isAutoPlay)
                    {   //let them know if a sentence with bolded words is not autoread
                        StateManager.WaitFor(AudioManager.Play(AUDIO["DBS126"], false));
                    }
                    else
                        StateManager.GoToInteraction(5);
                    break;
                case 5:
                    {
                        StateManager.WaitFor(_page.Read());
                    }
                    break;
                // A first-time user on the first page hears DBS127 and then DBS20 in interaction
                // 7; everyone else jumps to 8, skipping both.
                case 6:
                    {
                        //Play continue recording instruction
                        if (IsFirstTimeEver && _isFirstPage)
                        {
                            StateManager.WaitFor(AudioManager.Play(AUDIO["DBS127"], false));
                        }
                        else
                            StateManager.GoToInteraction(8);
                    }
                    break;
                case 7:
                {
                    //PLay the instrucion to play another recording
                    StateManager.WaitFor(AudioManager.Play(AUDIO["DBS20"], false));
                }
                    break;
                case 8:
                {
                    // Interactions 8 and 9 act only for a first-time user on the first page whose
                    // page is not yet finished. On a touch screen, 9 shows the finger slide with
                    // DBS130 and sets DBS131; otherwise it plays DBS14, which curls the corner.
                    if (IsFirstTimeEver && _isFirstPage && !_pageRecordingFinished)
                    {
                        //Highlight record button
                        _buttonPanel.Record.Highlight();

                        StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS13"], false));
                    }
                }
                    break;
                case 9:
                {
                    if (IsFirstTimeEver && _isFirstPage && !_pageRecordingFinished)
                    {
                        //Play next instruction:  Last words you read will read themselves
                        if (IsTouchScreen)
                        {
                            SlideFingerIcon();
                            StateManager.WaitFor(AudioManager.Play(AUDIO["DBS130"], false));
                            AudioManager.SetLastInstruction(AUDIO["DBS131"]);
                        }
                        else
                        {
                            _buttonPanel.Record.Unhighlight();
                            StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS14"], false));
                        }
                    }
                }
                    break;
                case 10:
                    {
                        // On a touch screen, DBS131 becomes the last instruction, and a returning
                        // user on the first page sees the finger slide. Otherwise DBS1 becomes the
                        // last instruction, and a returning user on the first page also hears it.
                        if (IsTouchScreen)
                        {
                            if (_isFirstPage && !IsFirstTimeEver)
                                SlideFingerIcon();
                            AudioManager.SetLastInstruction(AUDIO["DBS131"]);
                        }
                        else
                        {
                            if (_isFirstPage && !IsFirstTimeEver)
                            {
                                StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS1"]));
                            }
                            AudioManager.SetLastInstruction(AUDIO["DBS1"]);
                        }
                    }
                    break;
                case 11:
                {
                    // From here on the page counts as recorded. The recording-result states then
                    // restore Play from this flag, and the glossary box's Closed handler allows
                    // flipping.
                    _pageRecordingFinished = true;
                    _firstRecording = false;
                }
                    break;
                case 12:
                {
                    if (!IsTouchScreen)
                        AudioManager.SetLastInstruction(AUDIO["DBS1"]);
                    _hasTimedOut = false;
                    _buttonPanel.Record.Enable();
                    _buttonPanel.Play.Enable();
                    _buttonPanel.Replay.Enable();
                    _buttonPanel.Record.Ungray();
                    _buttonPanel.Play.Ungray();
                    _buttonPanel.Replay.Ungray();
                    // When the attempt limit was hit and no valid recording exists for this page,
                    // Play stays grayed. The flag and the counter are then reset so the next try
                    // starts fresh.
                    if (_hasExceededMaxRecordAttempts && !_validRecordings.ContainsKey(_currentPage))
                    {
                        _buttonPanel.Play.Disable();
                        _buttonPanel.Play.Gray();
                        _hasExceededMaxRecordAttempts = false;
                        _curRecordAttempts = 0;
                    }

                    // Before the last page, flipping and input are enabled. On the last page, the
                    // book ends here without waiting for a flip.
                    if (_currentPage < _endPage)
                    {
                        _page.UserCanFlip = true;
                        EnableInput();
                    }
                    else
                        Finish();
                }
                    break;
                default:
                    {
                        StateManager.RepeatInteraction();
                    }
                    break;
            }
        }
        #endregion

        #region Printout

        /// <summary>
        /// Adds the two print clips, disables the Print button, plays both clips, and then leaves
        /// for the let's-go state.
        /// </summary>
        [State(READABLE_RAR_STATE_PRINT)]
        public void PrintoutReadableRAR()
        {
            switch (StateManager.Interaction)
            {
                    //Add Audio
                case 0:
                {
                    //"If you liked this story, you can make a copy for you to bring home. 
                    AUDIO.Add("DBS16", "DBS_16", AudioType.Recorded, null, true);
                    // " Just click on PRINT.""
                    AUDIO.Add("DBS15", "DBS_15", AudioType.Recorded, null, true);

                    // The Print button flashes only while DBS15 is playing.
                    AUDIO["DBS15"].Started += (sender, args) => NavBar.StartFlashing(NavBarButton.Print);
                    AUDIO["DBS15"].Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.Print);
                    break;
                }
                case 1:
                {
                    //Disable Print button and change to let's go
                    NavBar.EnableButton(NavBarButton.Print, false);
                    NavBar.LegacyShow(false, false);
                    break;
                }
                case 2:
                {   //Play FIRST
                    // The sequence plays DBS15 and then DBS16. The Play result is not passed to
                    // StateManager.WaitFor.
                    AudioManager.Play(InitializeAudioSequence(AUDIO["DBS15"], AUDIO["DBS16"]), false);
                }
                    break;
                // The case labels are matched by value, so listing 4 before 3 does not change the
                // order. Interaction 3 is an empty step, and interaction 4 leaves for the let's-go
                // state.
                case 4:
                {
                    StateManager.GoToState(READABLE_RAR_STATE_LETS_GO);
                }
                    break;
                case 3:
                    break;
                default:
                {
                    StateManager.RepeatInteraction();
                }
                    break;
            }
        }

        #endregion
    }
}
