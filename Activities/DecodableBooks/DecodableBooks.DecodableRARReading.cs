/*
 * Runs the state-driven page flow for two reading modes of a book activity: a readable mode where
 * clicking bolded glossary words opens a glossary box and the book ends on a closing prompt, and a
 * record-and-replay mode where each page is read, recorded by the child and stored. Each state
 * method switches on StateManager.Interaction, so its cases run as successive steps, and any index
 * past the last case repeats the step. Pages cycle through shared fields: the front page is taken
 * from _nextPage while the following page model and view are pre-built behind it. Button, timer
 * and page event handlers set in the intro and display states drive later transitions, and
 * recordings accepted by the stop button stay in _validRecordings until a page flip stores them.
 */
using System.IO.IsolatedStorage;
using Imagine.Activities.Book;
using Imagine.Activities.Book.Events;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Static;
using Imagine.Interface.Sprites;
using ConfigSettings = Imagine.Interface.Static.ConfigSettings;
using System;
using System.Collections.Generic;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;

namespace Imagine.Activities.DecodableBooks
{
    public partial class DecodableBooks : Activity
    {
        /// <summary>
        /// Readable-mode page state, re-entered from its own FlipCompleted handler for every page,
        /// so each pass promotes the pre-built next page to the front and prepares the one after
        /// it.
        /// </summary>
        [State(READABLE_LTAS_STATE_DISPLAY_PAGE)]
        public void ReadPageReadableLTAS()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    GRAPH.Add("cornerCurl", "corner_highlight");
                    // The instruction audio and its start/stop handlers are registered only once,
                    // because the handlers would otherwise stack on every page; while it plays the
                    // corner curl animates and blinks, and when it stops the highlight is hidden.
                    if (!AUDIO.ContainsKey("DBS1"))
                    {
                        AUDIO.Add("DBS1", "DBS_1");
                        AUDIO["DBS1"].Started += delegate
                        {
                            _page.CurlCorner(null, true);
                            GRAPH["cornerCurl"].StartBlinking();
                        };
                        AUDIO["DBS1"].Stopped += delegate
                        {
                            GRAPH["cornerCurl"].StopBlinking();
                            GRAPH["cornerCurl"].Visible = false;
                        };
                    }

                    _hasTimedOut = false;
                    // The view built behind the previous page becomes the front page; raising its
                    // ZIndex keeps it above the next page, which is placed one level below it.
                    _page         =      _nextPage;
                    // Page properties
                    _page.OnlySelectBoldWords = true;
                    _page.IsInFront           = true;
                    _page.ZIndex             += 1;
                    
                    // Cycle page models
                    _pageModel            = _nextPageModel;
                    // No model is pre-loaded on the last page, so _nextPageModel keeps its old
                    // value and _nextPage is not rebuilt in step 1.
                    if (_currentPage < _endPage)
                    {
                        _nextPageModel    = InitPageModelAndBackground(_currentPage + 1, false);
                    }
                    break;
                case 1:
                    SetUpCornerCurl();
                    if (_currentPage < _endPage)
                    {
                        _nextPage                = InitPageView(_nextPageModel);
                        _nextPage.Location       = _bookLocation;
                        _nextPage.ZIndex         = _page.ZIndex - 1;
                        // Every glossary key is bolded on the upcoming page, which is what lets
                        // the click handler below recognise glossary phrases through IsTextBolded.
                        foreach (string word in _glossaryWords.Keys) 
                        {
                            _nextPage.BoldText(word);
                        }
                        if (_nextPage != null)
                        {
                            _nextPage.Visible = false;
                        }
                    }

                    // Set up page interactivity
                    _page.WordMouseLeftButtonClick += delegate(object sender, TextBoxWordEventArgs args)
                    {
                        _lastClickedWordLower = args.Word.ToLower();
                        _lastClickedWord = args.Word;
                        _lastClickedPhrase = args.Word.ToLower();
                        _lastClickedInstance = args.Instance;

                        // For a bolded word the whole bolded phrase becomes the lookup key and the
                        // instance is forced to 1, so a multi-word glossary entry matches wherever
                        // it is clicked; for example clicking the second word of a bolded two-word
                        // phrase looks up the full phrase. A plain word keeps its lower-case form
                        // and its real instance.
                        if(_page.IsTextBolded(_lastClickedWordLower, _lastClickedInstance))
                        {
                            _lastClickedPhrase = Page.GetWholeBoldedPhrase(_lastClickedWordLower, _lastClickedInstance);
                            _lastClickedInstance = 1;
                        }
                        // The glossary opens only for the first occurrence of a plain word; input
                        // stays disabled until the box closes.
                        if (_glossaryWords.ContainsKey(_lastClickedPhrase) && _lastClickedInstance == 1)
                        {
                            DisableInput();
                            _glossaryWord = _lastClickedPhrase;
                            StateManager.GoToState(DB_STATE_READ_GLOSSARY_BOX);
                        }
                    };
                    // The glossary box outlives the pages, so old Closed handlers are cleared
                    // first; without this each page would add another handler that resets the
                    // instruction and enables input.
                    _glossaryBox.RemoveClosedHandlers();
                    _glossaryBox.Closed += delegate
                    {
                        AudioManager.SetLastInstruction(AUDIO["DBS1"]);
                        EnableInput();
                    };
                    break;
                case 2:
                    // Set up page interactivity
                    _page.ClickedCorner += delegate(object sender, EventArgs args)
                    {
                        if(PrepareForPageTurnLTS())
                        {
                            _page.Flip();
                        }
                    };
                    _page.FlipBegan += delegate(object sender, EventArgs args)
                    {
                        StopFingerSlide();
                    };
                    // A swipe flip never passes through the ClickedCorner handler, so the turn
                    // preparation runs here instead; the finished page is then disposed and the
                    // same state restarts with the next page.
                    _page.FlipCompleted += delegate(object sender, FlipEventArgs args)
                    {
                        if(args.Type == FlipType.Swipe)
                        {
                            PrepareForPageTurnLTS();
                        }
                        _page.Dispose();
                        StateManager.GoToState(READABLE_LTAS_STATE_DISPLAY_PAGE);
                    };

                    // Make next page visible
                    if (_nextPage != null)
                    {
                        _nextPage.Visible = true;
                    }
                    break;
                case 3:
                    _page.Location = _bookLocation;
                    break;
                case 4:
                    // The step waits on the page read-aloud before checking for the end of the
                    // book.
                    StateManager.WaitFor(_page.Read());
                    break;
                case 5:
                    // On the last page input is disabled and control moves to the closing prompt,
                    // so steps 6 to 8 run only for earlier pages.
                    if (_currentPage == _endPage)
                    {
                        DisableInput();
                        StateManager.GoToState(READABLE_LTAS_STATE_LETS_GO );
                    }
                    break;
                case 6:
                    // On touch screens the repeatable instruction is an optional empty cue instead
                    // of the corner-curl instruction.
                    AudioManager.SetLastInstruction(IsTouchScreen ? InitializeAudio(_mediaSet, "emptyaudio", AudioType.CUE, AudioRequirement.OPTIONAL) : AUDIO["DBS1"]);
                    break;
                case 7:
                    // The page counts as read only after the read-aloud and the instruction setup
                    // have finished.
                    _currentPageRead = true;
                    break;
                case 8:
                    EnableInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Closing state of readable mode, reached after the last page and re-entered each time the
        /// glossary box closes.
        /// </summary>
        [State(READABLE_LTAS_STATE_LETS_GO)]
        public void LetsGoReadableLTAS()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The timeout audio is registered once; its handlers set _hasTimedOut and
                    // flash the help button for the mid segment, or a custom question button for
                    // other segments.
                    if (!AUDIO.ContainsKey("timeout"))
                    {
                        if (_bookSegment == BookSegment.Mid)
                        {
                            AUDIO.Add("timeout", "DBS_129");
                            AUDIO["timeout"].Started += delegate(object sender, AudioEventArgs args)
                            {
                                _hasTimedOut = true;
                                NavBar.StartFlashing(NavBarButton.Help);
                            };
                            AUDIO["timeout"].Stopped += delegate(object sender, AudioEventArgs args)
                            {
                                NavBar.StopFlashing(NavBarButton.Help);
                            };
                        }
                        else
                        {
                            // For segments other than Mid a custom navigation button is created
                            // first, and the step waits for it; clicking it calls OnLetsGoButton.
                            // The timeout handlers then flash that custom button.
                            StateManager.WaitFor(NavBar.CreateCustomButton(_mediaSet, "question",
                                                                      delegate
                                                                      {
                                                                          OnLetsGoButton();
                                                                      }));
                            AUDIO.Add("timeout", "DBS_116");
                            AUDIO["timeout"].Started += delegate(object sender, AudioEventArgs args)
                            {
                                _hasTimedOut = true;
                                NavBar.StartFlashing(NavBarButton.CUSTOM9);
                            };
                            AUDIO["timeout"].Stopped += delegate(object sender, AudioEventArgs args)
                            {
                                NavBar.StopFlashing(NavBarButton.CUSTOM9);
                            };
                        }
                    }
                    AudioManager.SetLastInstruction(AUDIO["timeout"]);
                    break;
                case 1:
                    // Both glossary handler lists are cleared before new ones are added, because
                    // this state runs again after every glossary close and would otherwise pile up
                    // handlers.
                    _glossaryBox.RemoveClosedHandlers();
                    _glossaryBox.RemoveOpenedHandlers();
                    _glossaryBox.Closed += delegate
                    {
                        // Closing the glossary re-enters this state from step 0, which re-arms the
                        // timeout instruction and these handlers.
                        StateManager.GoToState(READABLE_LTAS_STATE_LETS_GO);
                    };
                    _glossaryBox.Opened += delegate
                    {
                        // While the glossary is open the button that leads on is disabled; it is
                        // the help button for the Mid segment and the custom button otherwise.
                        NavBar.DisableButton(_bookSegment == BookSegment.Mid ? NavBarButton.Help : NavBarButton.CUSTOM9, true);
                    };
                    // Flipping is turned off so the last page cannot be turned from the closing
                    // prompt.
                    _page.UserCanFlip = false;
                    NavBar.EnableButton(_bookSegment == BookSegment.Mid ? NavBarButton.Help : NavBarButton.CUSTOM9);
                    EnableInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Activity: Set up background and recording buttons
        [State(DECODABLE_RAR_STATE_INTRO)]
        public virtual void IntroDecodableRAR()
        {
            // Step 0 wires every recording button once for the whole book; the handlers read the
            // current page through _currentPage and _page at click time.
            switch (StateManager.Interaction)
            {
                case 0:
                    GRAPH.Add("activityBackground", "Decodables_Background");
                    GRAPH["activityBackground"].Location = ORIGIN;
					SetUpButtonPanel();
                    _buttonPanel.Visible = true;
                    _buttonPanel.Play.ButtonClickEvent += delegate
                    {
                        // Play works only after the current page has a finished recording, and it
                        // uses the name stored for that page in _validRecordings.
                        if (_pageRecordingFinished)
                        {
                            RecordingManager.PlayRecording(_validRecordings[_currentPage]);
                        }
                    };

                    _buttonPanel.Replay.ButtonClickEvent += delegate
                    {
                        // Replay reads the current page aloud again without changing any recording
                        // state.
                        _page.Read();
                    };

                    _buttonPanel.Stop.ButtonClickEvent += delegate
                    {
                        RecordingManager.Stop();
                        _buttonPanel.Disable();
                        UserInput.Disable();

                        // record too short
                        if (!_minimumRecordingFinished)
                        {
                            _minimumRecordingTimer.Stop();
                            _minimumRecordingTimer.Dispose();
                            _maximumRecordingTimer.Stop();
                            _maximumRecordingTimer.Dispose();

                            StateManager.GoToState(DECODABLE_RAR_STATE_RECORD_TOO_SHORT);
                        }
                        // record just right
                        else
                        {
                            // In this branch the minimum timer has already fired, so only the
                            // maximum timer still needs stopping.
                            _maximumRecordingTimer.Stop();
                            _maximumRecordingTimer.Dispose();
                            
                            // Only an attempt of accepted length is recorded against the page;
                            // this entry is what later lets the flip store it and lets Play find
                            // it.
                            _validRecordings[_currentPage] = GetRecordingAttemptName(_currentPage);
                            StateManager.GoToState(DECODABLE_RAR_STATE_RECORD_JUST_RIGHT);
                        }
                    };

                    _buttonPanel.Record.ButtonClickEvent += delegate
                    {
                        // Everything that could interrupt a recording is shut off: other audio,
                        // the page, flipping, the navigation bar and the inactivity timeout.
                        AudioManager.InterruptAllAudio();
                        _buttonPanel.Disable();
                        _page.UserCanFlip = false;
                        _page.Disable();
                        NavBar.LegacyHide(false); // hides the nav bar so a user can't navigate during recording
                        TimeOutManager.Stop();

                        // Limits scale with the page word count. For 20 words the minimum is 20 ×
                        // 200 + 1000 = 5000 ms and the maximum is 20 × 1000 + 7000 = 27000 ms; a
                        // page with no words gives 1000 ms and 7000 ms.
                        const double minimumSecondsPerWord = 1.0 / 5;
                        const double additionalMillisecondsPerWord = 1 * 1000.0;
                        int minimumRecordingMilliseconds = (int)(_pageModel.WordCount * (minimumSecondsPerWord * 1000) + additionalMillisecondsPerWord); // 1 second minimum

                        const double maximumSecondsPerWord = 1;
                        const double flatAdditionalSeconds = 7;
                        int maximumRecordingMilliseconds =
                            (int)(_pageModel.WordCount * (maximumSecondsPerWord * 1000) + (flatAdditionalSeconds * 1000));

                        // The flag is cleared before the timers start, so a Stop click before the
                        // minimum timer fires takes the too-short branch.
                        _minimumRecordingFinished = false;
                        _minimumRecordingTimer = InitializeActivityTimer(minimumRecordingMilliseconds, delegate
                        {
                            _minimumRecordingFinished = true;
                        });
                        // If the child never presses Stop, the maximum timer ends recording itself
                        // and sends the flow to the too-long state, without saving the attempt in
                        // _validRecordings.
                        _maximumRecordingTimer = InitializeActivityTimer(maximumRecordingMilliseconds, delegate
                        {
                            RecordingManager.Stop();
                            _buttonPanel.Disable();
                            UserInput.Disable();

                            StateManager.GoToState(DECODABLE_RAR_STATE_RECORD_TOO_LONG);
                        });

                        _minimumRecordingTimer.Start();
                        _maximumRecordingTimer.Start();

                        // Recording starts under an attempt name for the current page; Stop is
                        // then enabled as the only way out besides the maximum timer.
                        RecordingManager.Start(GetRecordingAttemptName(_currentPage));
                        _buttonPanel.Record.Ungray();
                        _buttonPanel.Record.ShowDownState();
                        _buttonPanel.Stop.Ungray();
                        _buttonPanel.Stop.Enable();
                    };
                    _booster = InitializeBooster(true);
                    // The recordings map is created here, before any page is shown, because the
                    // Play, Stop and flip handlers all read or write it.
                    _validRecordings = new Dictionary<int, string>();
                    break;
                case 1:
                    _buttonPanel.Disable();
                    break;
                case 2:
                    StateManager.GoToState(DECODABLE_RAR_STATE_DISPLAY_COVER);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Activity: Display Cover
        [State(DECODABLE_RAR_STATE_DISPLAY_COVER)]
        public virtual void DisplayCoverDecodableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The cover sprite and title media are loaded from the current media set
                    // before the cover is laid out.
                    _pageSprite = InitializePageSprite("cover", _mediaSet, null, true);
                    GRAPH.Add("title", "title", null, _mediaSet);
                    GRAPH.Add("titleHighlight", "title_highlight", null, _mediaSet);
                    AUDIO.Add("title", "title", AudioType.CUE, _mediaSet);
                    break;
                case 1:
                    SetUpCornerCurl();
                    SetUpCoverDecodables();
                    LoggingManager.Debug("Next page after the book cover is " + _currentPage);
                    // The model loaded after the cover is for _currentPage itself rather than
                    // _currentPage + 1, so the first page read is the current page index.
                    _nextPageModel = InitPageModelAndBackground(_currentPage);
                    break;
                case 2:
                    _page.Location = _bookLocation;
                    _nextPage = InitPageView(_nextPageModel);
                    break;
                case 3:
                    // The first page is placed directly under the cover and kept hidden until step
                    // 4, after it has been positioned.
                    _nextPage.ZIndex = _page.ZIndex - 1;
                    _nextPage.Location = _bookLocation;
                    _nextPage.Visible = false;
                    break;
                case 4:
                    _nextPage.Visible = true;
                    StateManager.GoToState(DECODABLE_RAR_STATE_THOUGHT_MODELLING);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Activity: Illustrate Thought Modelling
        [State(DECODABLE_RAR_STATE_THOUGHT_MODELLING)]
        public virtual void ModelThoughtsDecodableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Introductory audio is loaded only the first time ever; later visits load a
                    // single different instruction instead.
                    if (IsFirstTimeEver)
                    {
                        AUDIO.Add("DBS6", "DBS_6", AudioType.HUE);
                        AUDIO.Add("DBS18", "DBS_18", AudioType.HUE);
                        AUDIO.Add("DBS19", "DBS_19", AudioType.HUE);
                        AUDIO.Add("DBS20", "DBS_20", AudioType.HUE);
                    }
                    if (!IsFirstTimeEver)
                    {
                        AUDIO.Add("DBS123", "DBS_123");
                    }
                    break;
                case 1:
                    // Returning users skip the introduction and jump to step 5.
                    if (!IsFirstTimeEver)
                    {
                        StateManager.GoToInteraction(5);
                        break;
                    }
                    // Each introduction step waits for its audio, and the Replay and Play buttons
                    // are highlighted while the audio that follows them plays.
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(new IAudio[] { AUDIO["DBS6"], AUDIO["DBS18"] }), false));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS19"], false));
                    _buttonPanel.Replay.Highlight();
                    break;
                case 3:
                    _buttonPanel.Replay.Unhighlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS20"], false));
                    _buttonPanel.Play.Highlight();
                    break;
                case 4:
                    _buttonPanel.Play.Unhighlight();
                    break;
                case 5:
                    // The returning-user instruction plays only when the book starts past page 0.
                    if (!IsFirstTimeEver && _currentPage > 0)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS123"], false));
                        break;
                    }
                    break;
                case 6:
                    // The cover is read aloud, then flipped automatically; its FlipCompleted
                    // handler disposes it and opens the first page state.
                    StateManager.WaitFor(_page.Read());
                    break;
                case 7:
                    _page.FlipCompleted += delegate
                    {
                        _page.Dispose();
                        StateManager.GoToState(DECODABLE_RAR_STATE_DISPLAY_PAGE);
                    };
                    _page.Flip();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Activity: Page Display
        [State(DECODABLE_RAR_STATE_DISPLAY_PAGE)]
        public virtual void ReadPageDecodableRAR()
        {
            switch (StateManager.Interaction)
            {
                // model page prep
                case 0:
                    // Recording flags are reset for each new page, so Play cannot replay an
                    // earlier page's recording until a new one is accepted.
                    _firstRecording = true;
                    _pageRecordingFinished = false;
                    _page = _nextPage;
                    _page.IsInFront = true;
                    _page.ZIndex += 1;
                    
                    _pageModel = _nextPageModel;
                    // pre-load next page
                    if (_currentPage < _endPage)
                    {
                        _nextPageModel = InitPageModelAndBackground(_currentPage + 1, false);
                    }
                    // start of listening back, pre-load first page recorded
                    else
                    {
                        _nextPageModel = InitPageModelAndBackground(_firstRecordedPage, false);
                    }
                    break;
                // create next page and set it's location
                case 1:
                    if (_currentPage < _endPage)
                    {
                        _nextPage = InitPageView(_nextPageModel);
                        _nextPage.Location = _bookLocation;
                        _nextPage.ZIndex = _page.ZIndex - 1;
                    }
                    else
                    {
                        _nextPage = InitPageView(_nextPageModel);
                        _nextPage.Location = _bookLocation;
                        _nextPage.ZIndex = _page.ZIndex - 1;
                    }
                    _nextPage.Visible = false;

                    // createCoverDecodables resizes cover sprite
                    _pageSprite.Width = 640;
                    _pageSprite.Height = 480;
                    break;
                // Set up page interactivity
                case 2:
                    // Clicking a word stores which word and which occurrence was clicked, resolves
                    // its tense for this book and page, and switches to the clicked-word state.
                    _page.WordMouseLeftButtonClick += delegate(object sender, TextBoxWordEventArgs args)
                    {
                        _lastClickedWordLower = args.Word.ToLower();
                        _lastClickedWord = args.Word;
                        _lastClickedInstance = args.Instance;
                        GetCorrectTenseOfWord(_bookNumber, _currentPage, _lastClickedInstance);
                        StateManager.GoToState(DECODABLE_RAR_STATE_CLICKED_WORD);
                    };
                    _page.ClickedCorner += delegate
                    {
                        // User input is disabled before the flip so nothing can interrupt the
                        // turn.
                        DisableUserInput(true);
                        _page.Flip();
                    };
                    _page.FlipBegan += delegate
                    {
                        StopFingerSlide();
                    };
                    _page.FlipCompleted += delegate
                    {
                        // FinishFlip runs before _currentPage is incremented, so the recording is
                        // stored under the page just read. The increment then decides the next
                        // state: another page while _currentPage stays at or below _endPage,
                        // otherwise the replay-all state.
                        FinishFlip();
                        _page.Dispose();
                        if (++_currentPage <= _endPage)
                        {
                            StateManager.GoToState(DECODABLE_RAR_STATE_DISPLAY_PAGE);
                        }
                        else
                        {
                            StateManager.GoToState(DECODABLE_RAR_STATE_REPLAY_ALL);
                        }
                    };

                    // make the next page is visible
                    _nextPage.Visible = true; 
                    break;
                case 3:
                    _page.Location = _bookLocation;
                    break;
                case 4:
                    // Pages are read aloud only for lower decodable books that are not review
                    // books; other books go straight to the recording instruction.
                    if (Book.Book.IsLowerDecodable(_bookNumber) && !Book.Book.IsReview(_bookNumber))
                    {
                        StateManager.WaitFor(_page.Read());
                    }
                    break;
                case 5:
                    StateManager.GoToState(DECODABLE_RAR_STATE_RECORD_INSTRUCTION);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Called from every page's FlipCompleted handler. Clearing _isFirstPage makes the
        /// first-page instructions in the record instruction state play only once per book.
        /// </summary>
        private void FinishFlip()
        {
            _isFirstPage = false;
            DisableInput();
            _buttonPanel.Disable();
            // DataSet below 1000 chooses the decodable storage path, and anything else the
            // readable one.
            if (DataSet < 1000)
            {
                StoreCurrentDecodablePageRecording();
            }
            else
            {
                StoreCurrentReadablePageRecording();
            }
            
        }

        private void StoreCurrentDecodablePageRecording()
        {
            // A page is stored only when it has words, lies within the book and has an accepted
            // recording; rejected too-short or too-long attempts never enter _validRecordings, so
            // they are skipped.
            if (_page.GetWordCount() != 0 && _currentPage <= _endPage && _validRecordings.ContainsKey(_currentPage))
            {
                var recordingInfo = new RecordingInfo
                {
                    RawAudioData = RecordingManager.GetRawAudioData(_validRecordings[_currentPage]),
                    RecordingName = GetRecordingName(_currentPage)
                };
                StoreRecordings(recordingInfo);
                // The audio buffer is dropped from the info object once it has been handed to
                // StoreRecordings.
                recordingInfo.RawAudioData = null;
            }
        }

        [State(DECODABLE_RAR_STATE_RECORD_INSTRUCTION)]
        public virtual void RecordInstructionDecodableRAR()
        {
            // Step 0 loads audio, steps 1 and 2 play first-page instructions, step 3 enables
            // recording, and step 4 sets the prompt that is repeated later.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableInput();
                    // Instruction clips chosen by book type are loaded only for the first page;
                    // the DBS108 clip is a hue the first time ever and a cue afterwards.
                    if (_isFirstPage)
                    {
                        if (Book.Book.IsLowerDecodable(_bookNumber) && !Book.Book.IsReview(_bookNumber))
                        {
                            AUDIO.Add("DBS8", "DBS_8", AudioType.INSTRUCTION);
                        }
                        if (Book.Book.IsReview(_bookNumber))
                        {
                            AUDIO.Add("DBS9a", "DBS_9a");
                        }
                        // DBS9b is loaded for review books and for book numbers from 37 up, and
                        // step 1 adds it under the same condition; DBS9a is loaded for every
                        // review book but played only for review books numbered 48 or lower.
                        if (Book.Book.IsReview(_bookNumber) || _bookNumber >= 37)
                        {
                            AUDIO.Add("DBS9b", "DBS_9b");
                        }
                        AUDIO.Add("DBS108", "DBS_108", IsFirstTimeEver ? AudioType.HUE : AudioType.CUE);
                    }

                    if (IsFirstTimeEver)
                    {
                        AUDIO.Add("DBS107", "DBS_107", AudioType.HUE);
                    }

                    // DBS10 and its highlight handlers are registered once, so the Record button
                    // highlights whenever that prompt plays without handlers stacking across
                    // pages.
                    if (!AUDIO.ContainsKey("DBS10"))
                    {
                        AUDIO.Add("DBS10", "DBS_10");
                        AUDIO["DBS10"].Started += delegate
                        {
                            _buttonPanel.Record.Highlight();
                        };
                        AUDIO["DBS10"].Stopped += delegate
                        {
                            _buttonPanel.Record.Unhighlight();
                        };
                    }

                    break;
                case 1:
                    if (_isFirstPage)
                    {
                        // The first-page sequence is built only from clips whose conditions match
                        // those used to load them in step 0, so no missing key is read.
                        var instruction = InitializeAudioSequence();
                        if (Book.Book.IsLowerDecodable(_bookNumber) && !Book.Book.IsReview(_bookNumber))
                        {
                            instruction.Audios.Add(AUDIO["DBS8"]);
                        }
                        if (Book.Book.IsReview(_bookNumber) && _bookNumber <= 48)
                        {
                            instruction.Audios.Add(AUDIO["DBS9a"]);
                        }
                        if (Book.Book.IsReview(_bookNumber) || _bookNumber >= 37)
                        {
                            instruction.Audios.Add(AUDIO["DBS9b"]);
                        }
                        StateManager.WaitFor(AudioManager.PlayInstruction(instruction, false));
                    }
                    break;
                case 2:
                    if (IsFirstTimeEver && _isFirstPage)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS107"], false));
                    }
                    break;
                case 3:
                    _buttonPanel.Record.Ungray();
                    _buttonPanel.Record.Enable();
                    // Replay is offered only for books whose pages are read aloud, matching the
                    // read-aloud condition in the page state.
                    if (Book.Book.IsLowerDecodable(_bookNumber) && !Book.Book.IsReview(_bookNumber))
                    {
                        _buttonPanel.Replay.Enable();
                        _buttonPanel.Replay.Ungray();
                    }
                    // Flipping stays off until the page has been recorded; input is enabled so the
                    // Record button can be pressed.
                    _page.UserCanFlip = false;
                    EnableInput();
                    break;
                case 4:
                    if (_isFirstPage)
                    {
                        _buttonPanel.Record.Highlight();
                        // On the first page the Record button stays highlighted while DBS108 plays
                        // and is unhighlighted when it stops.
                        AUDIO["DBS108"].Stopped += delegate
                        {
                            _buttonPanel.Record.Unhighlight();
                        };
                        StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS108"], false));
                    }
                    // DBS10 becomes the instruction repeated for every page, including the first.
                    AudioManager.SetLastInstruction(AUDIO["DBS10"]);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
