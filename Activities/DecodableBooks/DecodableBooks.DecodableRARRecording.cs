/*
 * Runs several states of the DecodableBooks activity's read-and-record flow, each a method tagged
 * with a State attribute that switches on StateManager.Interaction and does one step per case,
 * often handing StateManager a booster, audio or recording event to wait on before the next step.
 * The decodable states coach the learner after a recording that was too short, too long or
 * accepted, replay the recorded pages in order, show the closing Lets Go prompt and play a clicked
 * word. The readable intro wires the Record, Stop, Play and Replay buttons. Their handlers time
 * each recording with a minimum and a maximum timer and send control to the too-short, too-long or
 * just-right readable state. The cover state builds the cover and the first page view. The states
 * share fields such as _validRecordings (page number to recording name), _currentPage, _endPage,
 * _pageRecordingFinished and the _page/_nextPage pair of views.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Imagine.Activities.Book;
using Imagine.Activities.Book.Models;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.DecodableBooks
{

    public partial class DecodableBooks : Activity
    {

        #region "RecordingTooShortDecodableRAR" State

        // <summary>
        // 	Activity State	1206
        // 	Dependencies : RecordButton - Stop, RecordButton - Record, Recording Manager
        // 	Data Files:
        // 	-DBS_4_slowdown_(#)	[Generic_booster_data/DBS_4_slowdown_(#)]
        // 	-DBS_10	[Generic_activity_data/DBS_10]
        /// ### Recording Too Short -- The record was too quick to be successful. How to use the record buttons
        // </summary>
        [State(DECODABLE_RAR_STATE_RECORD_TOO_SHORT)]
        public virtual void RecordingTooShortDecodableRAR()
        {
            // Each case is one step of the state, run as the interaction counter advances; the
            // booster steps pass a wait event to StateManager so the next case runs after the
            // booster finishes.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input stays off while the booster coaches the learner and is turned back on
                    // only in the final case.
                    UserInput.Disable();
                    // Builds the prompt name by appending the number that RandomFactory.Next(1, 5)
                    // returns, so repeated short recordings can hear different slowdown prompts.
                    AUDIO.Add("DBS4Booster",
                                        "DBS_4_slowdown" + RandomFactory.Next(1, 5));
                    break;
                case 1:
                    // The booster first moves to its spot and then points; each step waits for the
                    // booster before the next case runs.
                    StateManager.WaitFor(_booster.MoveToAndWait(600, 150));
                    break;
                case 2:
                    StateManager.WaitFor(_booster.PointAtAndWait(610, 150));
                    break;
                case 3:
                    // The Record button stays highlighted only while the booster speaks and is
                    // unhighlighted in the next case.
                    _buttonPanel.Record.Highlight();
                    StateManager.WaitFor(_booster.SayAndWait(
                                                InitializeAudioSequence(AUDIO["DBS4Booster"])));
                    break;
                case 4:
                    _buttonPanel.Record.Unhighlight();
                    break;
                case 5:
                    // DBS10 is registered as the last instruction before the booster leaves.
                    AudioManager.SetLastInstruction(AUDIO["DBS10"]);
                    StateManager.WaitFor(_booster.ExitLeftAndWait());
                    break;
                case 6:
                    // Restores the controls so the learner can record the page again; in this
                    // state the page stays unflippable even when an earlier recording exists,
                    // while the too-long state allows flipping in that case.
                    _buttonPanel.Record.Enable();
                    _buttonPanel.Record.Ungray();
                    _page.UserCanFlip = false;
                    _page.Enable();

                    // Replay is offered only for lower decodable books that are not review books;
                    // the same test appears in the other recording states.
                    if (Book.Book.IsLowerDecodable(_bookNumber) && !Book.Book.IsReview(_bookNumber))
                    {
                        _buttonPanel.Replay.Enable();
                        _buttonPanel.Replay.Ungray();
                    }

                    // Play is re-enabled only when the page already has a finished recording from
                    // an earlier attempt.
                    if (_pageRecordingFinished)
                    {
                        _buttonPanel.Play.Enable();
                        _buttonPanel.Play.Ungray();
                    }

                    UserInput.Enable();
                    break;
                // Any interaction number without a case goes to RepeatInteraction.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        #endregion

        #region "RecordingTooLongDecodableRAR" State

        // <summary>
        // 	Activity State	1207
        // 	Dependencies : RecordButton - Stop, RecordButton - Record
        // 	Data Files:
        // 	-DBS_5_booster	[Generic_booster_data/DBS_5_booster]
        // 	-DBS_6_booster	[Generic_booster_data/DBS_6_booster]
        /// ### Recording Too Long -- The record button was held for too long. How to use the record buttons
        // </summary>
        [State(DECODABLE_RAR_STATE_RECORD_TOO_LONG)]
        public virtual void RecordingTooLongDecodableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Both prompts are loaded up front: DBS5 is spoken while Stop is highlighted
                    // and DBS6 while Record is highlighted.
                    AUDIO.Add("DBS5Booster", "DBS_5_booster");
                    AUDIO.Add("DBS6Booster", "DBS_6_booster");
                    break;
                case 1:
                    StateManager.WaitFor(_booster.MoveToAndWait(600, 190));
                    break;
                case 2:
                    StateManager.WaitFor(_booster.PointAtAndWait(610, 190));
                    break;
                case 3:
                    _buttonPanel.Stop.Highlight();
                    StateManager.WaitFor(_booster.SayAndWait(
                                                InitializeAudioSequence(AUDIO["DBS5Booster"])));
                    break;
                case 4:
                    _buttonPanel.Stop.Unhighlight();
                    _buttonPanel.Record.Highlight();
                    StateManager.WaitFor(_booster.SayAndWait(
                                                InitializeAudioSequence(AUDIO["DBS6Booster"])));
                    // DBS6 becomes the last instruction, so it is the prompt tied to this state
                    // after the booster leaves.
                    AudioManager.SetLastInstruction(AUDIO["DBS6Booster"]);
                    break;
                case 5:
                    _buttonPanel.Record.Unhighlight();

                    StateManager.WaitFor(_booster.ExitLeftAndWait());
                    break;
                case 6:
                    _buttonPanel.Record.Enable();
                    _buttonPanel.Record.Ungray();
                    _page.UserCanFlip = false;
                    _page.Enable();

                    if (Book.Book.IsLowerDecodable(_bookNumber) && !Book.Book.IsReview(_bookNumber))
                    {
                        _buttonPanel.Replay.Enable();
                        _buttonPanel.Replay.Ungray();
                    }

                    // When the page already holds a finished recording, Play comes back and the
                    // page may be flipped; otherwise the page stays locked so the learner has to
                    // record it.
                    if (_pageRecordingFinished)
                    {
                        _buttonPanel.Play.Enable();
                        _buttonPanel.Play.Ungray();
                        _page.UserCanFlip = true;
                    }

                    UserInput.Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        #endregion

        #region "RecordingJustRightDecodableRAR" State

        // <summary>
        // 	Activity State	1208
        // 	Dependencies : RecordButton - Record, RecordButton - Play
        // 	Data Files:
        // 	-DBS_11	[Generic_activity_data/DBS_11]
        // 	-DBS_12	[Generic_activity_data/DBS_12]
        /// ### Recording Just Right -- The record was good. How to use the record buttons
        // </summary>
        [State(DECODABLE_RAR_STATE_RECORD_JUST_RIGHT)]
        public virtual void RecordingJustRightDecodableRAR()
        {
            switch (StateManager.Interaction)
            {
                // The prompts are loaded only under the conditions in which later cases play them,
                // and the guarded ones keep their Started/Stopped handlers from being attached
                // again on later visits.
                case 0:
                    // ### BEGIN: Before Wait Audio

                    // Input data
                    // <argument id="100" description="Record prompt arg, given if its first record">
                    // 	DBS_11
                    // </argument>
                    // <argument id="101" description="Play prompt">
                    // 	DBS_12
                    // </argument>
								
                    if (_firstRecording && _isFirstPage)
                    {
                        // DBS11 and DBS12 are used only on a first recording of the first page;
                        // DBS12 is played only when _isFirstPage is true, and that case is reached
                        // only when _firstRecording is true, because otherwise the next case jumps
                        // past it.
                        AUDIO.Add("DBS11", "DBS_11");
                        AUDIO.Add("DBS12", "DBS_12");
                    }

                    //Only play whenever the user does a first time ever recording
                    //Call in for help
                    if (IsFirstTimeEver && _isFirstPage)
                    {
                        // DBS13 and DBS130 are the extra help prompts for a learner recording for
                        // the first time ever on the first page.
                        AUDIO.Add("DBS13", "DBS_13");
                        if (! (AUDIO.ContainsKey("DBS130")))
                        {
                            AUDIO.Add("DBS130", "DBS_130");
                            // On non-touch screens DBS130 makes the corner curl blink while it
                            // plays and hides the curl when it stops.
                            AUDIO["DBS130"].Started += (sender, args) =>
                            {
                                if (!IsTouchScreen)
                                {
                                    GRAPH["cornerCurl"].StartBlinking();
                                }
                            };
                            AUDIO["DBS130"].Stopped += (sender, args) =>
                            {
                                if (!IsTouchScreen)
                                {
                                    GRAPH["cornerCurl"].StopBlinking();
                                    GRAPH["cornerCurl"].Visible = false;
                                }
                            };
                        }
                    }

                    // DBS1 is created only on non-touch screens; touch screens get DBS131 instead,
                    // and the final case picks whichever one applies.
                    if (!(AUDIO.ContainsKey("DBS1")))
                    {
                        if (!IsTouchScreen)
                        {
                            AUDIO.Add("DBS1", "DBS_1");
                            AUDIO["DBS1"].Started += (sender, args) =>
                            {
                                // The page curls its corner when DBS1 starts so the blinking curl
                                // shows where to flip; the curl is hidden again when the audio
                                // stops.
                                _page.CurlCorner();
                                GRAPH["cornerCurl"].StartBlinking();
                            };
                            AUDIO["DBS1"].Stopped += (sender, args) =>
                            {
                                GRAPH["cornerCurl"].StopBlinking();
                                GRAPH["cornerCurl"].Visible = false;
                            };
                        }
                    }

                    if (IsTouchScreen && !(AUDIO.ContainsKey("DBS131")))
                    {
                        AUDIO.Add("DBS131", "DBS_131");
                    }
                    break;

                case 1:
                    // Three paths: first recording on the first page plays DBS11; first recording
                    // on a later page falls through to playback without a prompt; any later
                    // recording jumps past playback and prompts.
                    if (_firstRecording)
                    {
                        if (_isFirstPage)
                        {
                            StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS11"]));
                            break;
                        }
                    }
                    else
                    {
                        // Jumping to the sixth case skips playing back the recording and the DBS12
                        // and page-reading steps.
                        StateManager.GoToInteraction(6);
                        break;
                    }

                    break;
                case 2:
                    // Needs an entry for _currentPage in _validRecordings; the Stop handler stores
                    // it once the minimum recording time has passed.
                    StateManager.WaitFor(RecordingManager.GetRecordingPlaybackWaitEvent(_validRecordings[_currentPage]));
                    break;

                case 3:
                    // Plays the learner's own recording for this page and waits on it before the
                    // next step.
                    StateManager.WaitFor(RecordingManager.PlayRecording((_validRecordings[_currentPage])));
                    break;

                case 4:
                    if (_isFirstPage)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS12"]));
                        break;
                    }

                    break;

                case 5:
                    // The page then reads itself aloud, and the next step waits for it to finish.
                    StateManager.WaitFor(_page.Read());
                    break;
                case 6:
                    // The Record highlight and DBS13 are given only once per page, for a
                    // first-time-ever learner whose first page is not yet finished; everyone else
                    // jumps straight to setting the flags.
                    if (IsFirstTimeEver && _isFirstPage && !_pageRecordingFinished)
                    {
                        _buttonPanel.Record.Highlight();
                        StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS13"]));
                    }
                    else
                    {
                        StateManager.GoToInteraction(8);
                    }
                    break;
                case 7:
                    _buttonPanel.Record.Unhighlight();
                    // On non-touch screens DBS130 also drives the corner-curl blinking through the
                    // handlers attached in the first case.
                    StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS130"]));
                    break;
                case 8:
                    // ### END: Before Wait Audio

                    _pageRecordingFinished = true;
                    // With _firstRecording cleared, later visits to this state take the early jump
                    // and skip playback and coaching.
                    _firstRecording = false;
                    break;
                case 9:
                    // Touch screens show the finger slide hint and use DBS131 as the last
                    // instruction; other screens use DBS1, which curls and blinks the page corner.
                    if (IsTouchScreen)
                    {
                        if (_pageRecordingFinished)
                        {
                            SlideFingerIcon();
                            AudioManager.SetLastInstruction(AUDIO["DBS131"]);
                        }
                    }
                    else
                    {
                        AudioManager.SetLastInstruction(AUDIO["DBS1"]);
                    }

                    // Clears the timeout flag before the learner gets control back.
                    _hasTimedOut = false;

                    // ### BEGIN: After Wait Audio

                    _buttonPanel.Record.Enable();
                    _buttonPanel.Play.Enable();
                    _buttonPanel.Record.Ungray();
                    _buttonPanel.Play.Ungray();

                    if (Book.Book.IsLowerDecodable(_bookNumber) && !Book.Book.IsReview(_bookNumber))
                    {
                        _buttonPanel.Replay.Enable();
                        _buttonPanel.Replay.Ungray();
                    }

                    // The page can now be flipped because the page has an accepted recording.
                    _page.UserCanFlip = true;

                    EnableInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
            // ### END: After Wait Audio

        }

        #endregion

        #region "ReplayPagesDecodableRAR" State

        // <summary>
        // 	Activity State	1210
        // 	Dependencies : RecordButton - Play , RecordButton - Stop
        // 	Data Files:
        /// ### Replay Pages -- Indicate that the words are spaced apart.
        // </summary>
        [State(DECODABLE_RAR_STATE_REPLAY_ALL)]
        public void ReplayPagesDecodableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Replay starts at the first page that was recorded, not at the page where the
                    // learner stopped.
                    _currentPage = _firstRecordedPage;
                    break;

                case 1:
                    // Promotes the prepared next page to the current page and raises it above the
                    // page being flipped away.
                    _page = _nextPage;
                    _page.IsInFront = true;
                    _page.ZIndex += 1;
                    _pageModel = _nextPageModel;
                    // Preloads the model for the following page only when one exists within
                    // _endPage.
                    if (_currentPage < _endPage)
                    {
                        _nextPageModel = InitPageModelAndBackground(_currentPage + 1);
                    }
                    break;
                case 2:
                    if (_currentPage < _endPage)
                    {
                        // The following page is built under the current one and kept hidden until
                        // positioned.
                        _nextPage = InitPageView(_nextPageModel);
                        _nextPage.Location = _bookLocation; // place it on top of the current page
                        _nextPage.ZIndex = _page.ZIndex - 1;
                        _nextPage.Visible = false;
                    }
                    break;

                case 3:
                    _page.Location = _bookLocation;
                    // On the last page no new view was built, so _nextPage still refers to the
                    // same view as _page.
                    if (_currentPage != _endPage)
                    {
                        _nextPage.Location = _bookLocation;
                    }
                    _nextPage.Visible = true;

                    break;

                case 4:
                    // Plays the stored recording for the current page and waits on it before
                    // flipping.
                    StateManager.WaitFor( RecordingManager.PlayRecording( (_validRecordings[_currentPage])));
                    break;

                case 5:
                    // Example with _firstRecordedPage 1 and _endPage 3: pages 1, 2 and 3 are
                    // played; after page 3 the counter becomes 4, which is past the end, so
                    // control goes to the Lets Go state.
                    if ((++_currentPage) <= _endPage)
                    {
                        // The handler is attached to the page being flipped; after the flip that
                        // page is disposed and the loop returns to the promote step for the next
                        // page.
                        _page.FlipCompleted += (sender, args) =>
                        {
                            _page.Dispose();
                            StateManager.GoToInteraction(1);
                        };
                        _page.Flip();
                    }
                    else
                    {
                        StateManager.GoToState(DECODABLE_RAR_STATE_LETS_GO);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region "LetsGoDecodableRAR" State

        // <summary>
        // 	Activity State	1211
        // 	Dependencies : NavBar, RecordButton - Record, RecordButton - Play
        // 	Data Files:
        // 	-DBS_129	[Generic_activity_data/DBS_129]
        /// ### Lets Go -- Allows the learner to navigated to another activity -- they are finished.  The screen could steer them to a Text decoding or Phonological awareness activity.
        // </summary>
        [State(DECODABLE_RAR_STATE_LETS_GO)]
        public void LetsGoDecodableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Guarded so the flashing handlers are attached to DBS129 only once, however
                    // often this state is entered.
                    if (!(AUDIO.ContainsKey("DBS129")))
                    {
                        AUDIO.Add("DBS129", "DBS_129");
                        AUDIO["DBS129"].Started += (sender, args) =>
                            {
                                // The Lets Go button flashes only while DBS129 is playing.
                                NavBar.StartFlashing(NavBarButton.LetsGo);
                            };
                        AUDIO["DBS129"].Stopped += (sender, args) =>
                            {
                                NavBar.StopFlashing(NavBarButton.LetsGo);
                            };
                    }
                    break;
                // Case order in the switch does not matter: the empty second step runs between
                // loading the audio and this one.
                case 2:
                    // The prompt is not waited on, so the timeout and input start while DBS129 is
                    // still playing.
                    AudioManager.PlayInstruction(AUDIO["DBS129"]);

                    // Starts a 15 000 ms timeout (15 × 1000).
                    TimeOutManager.Start(15 * 1000);

                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false);

                    UserInput.Enable();
                    break;
                case 1:
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region "ClickedWordDecodableRAR" State

        // <summary>
        // 	Activity State	1212
        // 	Dependencies : 
        // 	Data Files:
        /// ### Clicked Word -- Plays the audio of the word they clicked.
        // </summary>
        [State(DECODABLE_RAR_STATE_CLICKED_WORD)]
        public void ClickedWordDecodableRAR()
        {

            switch (StateManager.Interaction)
            {

                case 0:
                    // \p{P} matches any Unicode punctuation character.
                    Match characterParser = Regex.Match(_lastClickedWordLower, "[\\p{P}]"); // P stands for Punctuation Character
                    // A single punctuation character such as "." jumps to interaction 100, which
                    // has no case, so no word audio is played; "a" or "don't" continue to the
                    // audio steps.
                    if (_lastClickedWordLower.Length == 1 && characterParser.Success)
                        StateManager.GoToInteraction(100);
                    break;

                case 1:
                    // Loads the narration for the clicked word under a fixed key, which the play
                    // step reads.
                    AUDIO.Add("word", GetAudioMediaName(_lastClickedWordLower));

                    // Input data
                    // <argument id="100">
                    // 	[Generic_team:cat_(_last_word_touched_)]
                    
                    {
                        // Words in the book's stretch list also get a stretched version of their
                        // audio.
                        if (_bookData.GetStretchWords(_bookNumber).Contains(_lastClickedWordLower))
                        {
                            // Apostrophes are dropped from the media name, so "don't" becomes
                            // "dont_stretch".
                            AUDIO.Add("stretchWord", 
                                _lastClickedWordLower.Replace("'", "") + "_stretch");
                        }
                    }
                    break;

                case 2:
                    // The stretch check is repeated here so the sequence uses the stretched audio
                    // only when the earlier step loaded it.
                    AudioSequence wordClickedSequence = InitializeAudioSequence(false);

                    // Input Data
                    // Multiple selector for Stretching
                    {
                        if (_bookData.GetStretchWords(_bookNumber).Contains(_lastClickedWordLower))
                        {
                            // The stretched word is queued before the normal word, so the learner
                            // hears the stretched form first.
                            wordClickedSequence.Audios.Add(AUDIO["stretchWord"]);
                        }
                    }

                    wordClickedSequence.Audios.Add(AUDIO["word"]);
                    wordClickedSequence.Started += wordClickedSequence_Started;
                    wordClickedSequence.Stopped += wordClickedSequence_Stopped;

                    // The sequence is started without a wait; its Started and Stopped handlers are
                    // attached just before play.
                    AudioManager.Play(wordClickedSequence);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        #endregion

        #region "IntroReadableRAR" State

        // <summary>
        // 	Activity State	2301
        // 	Dependencies : RecordButton - Record, RecordButton - Stop, RecordButton - Play, RecordButton - Play, Recording Manager
        // 	Data Files:
        /// ### Intro -- Sets up record and play buttons
        // </summary>
        [State(READABLE_RAR_STATE_INTRO)]
        public void IntroReadableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                
                    // Sets the readable background at the origin before the button panel is built.
                    GRAPH.Add("activityBackground", "Readables_background");
                    GRAPH["activityBackground"].Location = ORIGIN;
                    
                    SetUpButtonPanel();

                    _buttonPanel.Visible = true;
                    // Play does nothing until the page has a finished recording, so a click before
                    // then is ignored.
                    _buttonPanel.Play.ButtonClickEvent += (sender, args) =>
                        {
                            if (_pageRecordingFinished)
                            {
                                RecordingManager.PlayRecording(_validRecordings[_currentPage]);
                            }
                        };
                    // Replay stops all audio, locks the page, buttons and nav bar, stops the
                    // timeout and uncurls the corner before moving to the read-page state.
                    _buttonPanel.Replay.ButtonClickEvent += (sender, args) =>
                        {
                            AudioManager.InterruptAllAudio();
                            _buttonPanel.Disable();
                            _page.Disable();
                            NavBar.LegacyHide();

                            TimeOutManager.Stop();
                            _page.UncurlCorner();
                        
                            StateManager.GoToState(READABLE_RAR_STATE_READ_PAGE);
                        };
                    _buttonPanel.Stop.ButtonClickEvent += (sender, args) =>
                        {
                            // Stop always ends the recording and locks input; the minimum-time
                            // flag then decides whether the take was too short or acceptable.
                            RecordingManager.Stop();
                            _buttonPanel.Disable();
                            UserInput.Disable();

                            // Too short: both timers are stopped and disposed so the maximum timer
                            // cannot later fire and move to the too-long state.
                            if (!_minimumRecordingFinished)
                            {
                                _minimumRecordingTimer.Stop();
                                _minimumRecordingTimer.Dispose();
                                _maximumRecordingTimer.Stop();
                                _maximumRecordingTimer.Dispose();

                                //increment record attempts up to 3
                                _curRecordAttempts++;
                                // Failed attempts add up across tries; once they reach
                                // MAX_RECORD_ATTEMPTS the take is sent to the just-right state
                                // anyway, with _hasExceededMaxRecordAttempts set.
                                if (_curRecordAttempts >= MAX_RECORD_ATTEMPTS)
                                {
                                    _hasExceededMaxRecordAttempts = true;
                                    StateManager.GoToState(READABLE_RAR_STATE_RECORD_JUST_RIGHT);
                                    return;
                                }

                                StateManager.GoToState(READABLE_RAR_STATE_RECORD_TOO_SHORT);
                            }
                            else
                            {
                                // Long enough: the minimum timer has already fired, so only the
                                // maximum timer still needs stopping.
                                _maximumRecordingTimer.Stop();
                                _maximumRecordingTimer.Dispose();
                                // The attempt name for this page is stored as the page's valid
                                // recording, which the playback and replay steps read.
                                _validRecordings[_currentPage] = GetRecordingAttemptName(_currentPage);

                                StateManager.GoToState(READABLE_RAR_STATE_RECORD_JUST_RIGHT);
                            } 
                           
                        };
                    _buttonPanel.Record.ButtonClickEvent += (sender, args) =>
                        {
                            AudioManager.InterruptAllAudio();

                            // Recording over an accepted page drops its recording and resets the
                            // attempt count and the exceeded flag.
                            if (_validRecordings.ContainsKey(_currentPage))
                            {
                                _validRecordings.Remove(_currentPage);
                                _curRecordAttempts = 0;
                                _hasExceededMaxRecordAttempts = false;
                            }

                            _pageRecordingFinished = false;
                            _buttonPanel.Disable();
                            _page.Disable();
                            _page.UserCanFlip = false;
                            NavBar.LegacyHide();
                            TimeOutManager.Stop();
                            // Example: 14 words give 14000 / 7 + 1000 = 3000 ms minimum and 14000
                            // + 7000 = 21000 ms maximum; integer division means 10 words give 1428
                            // + 1000 = 2428 ms.
                            int minRecordTimeInMilliseconds = (_pageModel.WordCount * 1000) / 7 + 1000;
                            int maxRecordTimeInMilliseconds = (_pageModel.WordCount * 1000) + 7000;

                            _minimumRecordingFinished = false;

                            //Minimum timer
                            _minimumRecordingTimer = InitializeActivityTimer(minRecordTimeInMilliseconds, (c, d) =>
                                {
                                    // The minimum timer only sets the flag that the Stop handler
                                    // checks.
                                    _minimumRecordingFinished = true;
                                });

                            //Maximum timer
                            _maximumRecordingTimer = InitializeActivityTimer(maxRecordTimeInMilliseconds, (e, g) =>
                                {
                                    // The maximum timer ends the recording itself and moves to the
                                    // too-long state if Stop has not been pressed in time.
                                    RecordingManager.Stop();
                                    _buttonPanel.Disable();
                                    UserInput.Disable();

                                    StateManager.GoToState(READABLE_RAR_STATE_RECORD_TOO_LONG);
                                });

                            // Both timers start just before recording begins, so their times count
                            // from the start of the take.
                            _minimumRecordingTimer.Start();
                            _maximumRecordingTimer.Start();

                            // Records under the page's attempt name; the Stop handler stores this
                            // same name when the take is accepted.
                            RecordingManager.Start(GetRecordingAttemptName(_currentPage));
                            _buttonPanel.Record.Ungray();
                            // Record shows its pressed state and Stop becomes usable while the
                            // recording runs.
                            _buttonPanel.Record.ShowDownState();

                            _buttonPanel.Stop.Ungray();
                            _buttonPanel.Stop.Enable();
                        };

                    // The booster and the recordings dictionary are created here; the button
                    // handlers above use them only when clicked later.
                    _booster = InitializeBooster(true);

                    _validRecordings = new Dictionary<int, string>();

                    // The glossary words are loaded here so the cover state can bold them on the
                    // first page.
                    _glossaryWords = GlossaryData.GetGlossaryWords(_bookNumber, false);

                    // The same guarded DBS1 setup as in the decodable just-right state, attaching
                    // the curl handlers once.
                    if (!(AUDIO.ContainsKey("DBS1")))
                    {
                        AUDIO.Add("DBS1", "DBS_1");
                        AUDIO["DBS1"].Started += (sender, args) =>
                        {
                            _page.CurlCorner();
                            GRAPH["cornerCurl"].StartBlinking();
                        };
                        AUDIO["DBS1"].Stopped += (sender, args) =>
                        {
                            GRAPH["cornerCurl"].StopBlinking();
                            GRAPH["cornerCurl"].Visible = false;
                        };
                        
                    }
                    break;
                case 1:
                    // Buttons stay disabled until a later state turns them on.
                    _buttonPanel.Disable();
                    break;
                case 2:
                    StateManager.GoToState(READABLE_RAR_STATE_DISPLAY_COVER);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        #endregion

        #region "DisplayCoverReadableRAR" State

        // <summary>
        // 	Activity State	2302
        // 	Dependencies : Divide Graph, Recording Manager, RecordButton - Record, RecordButton - Play, RecordButton - Play
        // 	Data Files:
        /// ### Display Cover -- displays the front cover of the book we are decoding
        // </summary>
        [State(READABLE_RAR_STATE_DISPLAY_COVER)]
        public void DisplayCoverReadableRAR()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Loads the cover sprite with title, author and their highlight graphics and
                    // narration from the book's media set.
                    _pageSprite = InitializePageSprite("cover", _mediaSet);

                    GRAPH.Add("title", "title", null, _mediaSet);
                    GRAPH.Add("titleHighlight", "title_highlight", null, _mediaSet);
                    AUDIO.Add("title", "title", AudioType.Narration, _mediaSet);

                    GRAPH.Add("author", "author", null, _mediaSet);
                    GRAPH.Add("authorHighlight", "author_highlight", null, _mediaSet);
                    AUDIO.Add("author", "author", AudioType.Narration, _mediaSet);

                    // Books listed in _dataSetsWithoutIllustrators get no illustrator graphics or
                    // audio.
                    if (!_dataSetsWithoutIllustrators.Contains(_bookNumber))
                    {
                        GRAPH.Add("illustrator", "illustrator", null, _mediaSet);
                        GRAPH.Add("illustratorHighlight", "illustrator_highlight", null, _mediaSet);
                        AUDIO.Add("illustrator", "illustrator", AudioType.Narration, _mediaSet);
                    }
                    break;
                case 1:
                    SetUpCornerCurl();

                    SetUpCoverReadables();
                    // Caps the last page: with MAX_RECORDED_PAGES 5 and _endPage 8, _endPage
                    // becomes 5; with _endPage 3 it stays 3.
                    _endPage = MAX_RECORDED_PAGES < _endPage ? MAX_RECORDED_PAGES : _endPage;

                    // A current page past the capped end falls back to the end page, so the
                    // prepared model is within the range replay covers.
                    if (_currentPage > _endPage)
                    {
                        _nextPageModel = InitPageModelAndBackground(_endPage);
                    }
                    else
                    {
                        _nextPageModel = InitPageModelAndBackground(_currentPage);
                    }
                    break;
                case 2:
                    _page.Location = _bookLocation;

                    _nextPage = InitPageView(_nextPageModel);

                    //bold all glossary words
                    foreach (var word in _glossaryWords.Keys)
                    {
                        // Each glossary word is bolded on the prepared page view.
                        _nextPage.BoldText(word, 1);
                    }

                    break;
                case 3:
                    // The prepared page sits one layer under the cover at the book location and
                    // stays hidden until the next step.
                    _nextPage.ZIndex = _page.ZIndex - 1;

                    _nextPage.Location = _bookLocation; // place it on top of the current page
                    _nextPage.Visible = false;

                    break;
                case 4:
                    // Shows the prepared page under the cover and hands control to the
                    // thought-modelling state.
                    _nextPage.Visible = true;

                    StateManager.GoToState(READABLE_RAR_STATE_THOUGHT_MODELLING);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

    }
}
