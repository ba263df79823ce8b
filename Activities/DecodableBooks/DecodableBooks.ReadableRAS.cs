/*
 * Runs the readable RAS part of the activity as a chain of states tagged with State attributes.
 * Each state is a switch on StateManager.Interaction that does one step per interaction value and
 * calls RepeatInteraction once its cases run out. For Full and Mid segments, the intro leads to
 * the cover, sometimes through the glossary tutorial first; other segments go to a segmented
 * setup. Both paths reach the page state, which re-enters itself after every flip until the end
 * page and then hands off to the lets-go state. Pages are double-buffered: _nextPage and
 * _nextPageModel are built one ZIndex behind the current _page, kept hidden, and promoted on the
 * next entry. A shared minimum reading timer gates corner-click flips, and glossary word clicks
 * detour to the glossary box state.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Framework;
using Imagine.Activities.Book.Events;
using Imagine.Activities.Book.Models;
using Imagine.Interface.Enum;
using QuaviTix;
using Imagine.Activities.Book;
using Imagine.Interface.Manager;
using Imagine.Interface.UI;

using Imagine.Interface.Media.Voiceover;



#endregion

namespace Imagine.Activities.DecodableBooks {
	
    public partial class DecodableBooks : Activity {

        /// <summary>
        /// The ten decimal digits as strings, so DIGITS[n] is the text for the digit n.
        /// </summary>
        private static readonly string[] DIGITS = new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

        #region Readable state machine
        [State(READABLE_RAS_STATE_INTRO)]
		public void IntroReadableRAS() {
            // Interaction 0 loads assets, 1 prepares the corner curl, and 2 picks the next state.
            // Later values only repeat the current interaction.
            switch(StateManager.Interaction) {
                case 0:

						// DBS1 is registered once here, so these handlers run wherever DBS1 plays
						// later, including when the page and glossary states set it as the last
						// instruction. While it plays the corner curls and blinks, and when it
						// stops the curl graphics are left steadily visible.
						AUDIO.Add("DBS1", "DBS_1", AudioType.Instructional);
						AUDIO["DBS1"].Started += (sender, args) => {
							_page.CurlCorner(null, true);
							GRAPH["cornerCurl"].StartBlinking();
							GRAPH["cornerCurlMask"].StartBlinking();

						};
						AUDIO["DBS1"].Stopped += (s, e) => {
							GRAPH["cornerCurl"].StopBlinking();
							GRAPH["cornerCurlMask"].StopBlinking();
							GRAPH["cornerCurl"].Visible = true;
							GRAPH["cornerCurlMask"].Visible = true;
						};
	

					// Loaded once per run. The keys are bolded on every page view built below, and
					// they are the candidates matched against clicked words.
					_glossaryWords      = GlossaryData.GetGlossaryWords(_bookNumber, false);
                    break;
                case 1:
                    SetUpCornerCurl();
                    break;
                case 2:
					if(_bookSegment == BookSegment.Full || _bookSegment == BookSegment.Mid)
					{
	                    // On a first-ever run that meets this book condition, the tutorial runs
	                    // before the cover, with _returnToState holding the cover state for the
	                    // way back.
	                    if(IsFirstTimeEver && _bookNumber == DECODABLE_FTW_STATE_INTRO) {
	                        _returnToState = READABLE_RAS_STATE_DISPLAY_COVER;
	                        StateManager.GoToState(DB_STATE_GLOSSARY_WORD_TUTORIAL);
	                    } else {
	                        StateManager.GoToState(READABLE_RAS_STATE_DISPLAY_COVER);
	                    }
					}
					else
					{
                        // Any segment other than Full or Mid skips the cover and thought modelling
                        // entirely.
                        StateManager.GoToState(READABLE_RAS_STATE_SEGMENTED_SETUP);
					}
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(READABLE_RAS_STATE_DISPLAY_COVER)]
        public void DisplayCoverReadableRAS() {
            switch(StateManager.Interaction) {
                case 0:
                    GRAPH.Add("background", "cover", null, _mediaSet);
                    GRAPH.Add("title", "title", null, _mediaSet);
                    GRAPH.Add("titleHighlight", "title_highlight", null, _mediaSet);
                    AUDIO.Add("title", "title", AudioType.Instructional, _mediaSet);

                    GRAPH.Add("author", "author", null, _mediaSet);
                    GRAPH.Add("authorHighlight", "author_highlight", null, _mediaSet);
                    AUDIO.Add("author", "author", AudioType.Instructional, _mediaSet);

                    _pageSprite = InitializePageSprite("cover", _mediaSet);

                    // Illustrator assets are skipped for books listed in
                    // _dataSetsWithoutIllustrators. The same check guards their disposal after the
                    // flip, so only assets that were added get disposed.
                    if (!_dataSetsWithoutIllustrators.Contains(_bookNumber)) {
                        GRAPH.Add("illustrator", "illustrator", null, _mediaSet);
                        GRAPH.Add("illustratorHighlight", "illustrator_highlight", null, _mediaSet);
                        AUDIO.Add("illustrator", "illustrator", AudioType.Instructional, _mediaSet);
                    }

                    AUDIO.Add("DBS3", "DBS_3", AudioType.Instructional);

                    break;
                case 1:
                    SetUpCoverReadables();

                    // A corner click disables input and hides both curl graphics before flipping,
                    // so the flip cannot be triggered twice.
                    _page.ClickedCorner += (sender, args) => {
                        DisableInput();
                        GRAPH["cornerCurl"].Visible = false;
                        GRAPH["cornerCurlMask"].Visible = false;
                        _page.Flip();
                    };

                    _page.FlipBegan += (sender, args) => StopFingerSlide();

                    // A swipe flip never passes through the corner-click handler, so input is
                    // disabled here for that case. Both kinds of flip then release the cover
                    // assets and move to the page state.
                    _page.FlipCompleted += (sender, args) => {
                        if (args.Type == FlipType.Swipe) DisableInput();
                        GRAPH.Dispose("title", "titleHighlight", "author", "authorHighlight");

                        if (!_dataSetsWithoutIllustrators.Contains(_bookNumber)) {
                            GRAPH.Dispose("illustrator", "illustratorHighlight");
                        }

                        _page.Dispose();
                        _isCoverPage = false;
                        StateManager.GoToState(READABLE_RAS_STATE_DISPLAY_PAGE);
                    };

                    // A next page is prepared unless this is a Full book with _endPage 0. That
                    // combination is sent from thought modelling straight to lets-go, so it never
                    // turns past the cover.
                    if(_bookSegment != BookSegment.Full || _endPage != 0) {
						_nextPageModel = InitPageModelAndBackground(_currentPage, false);
					}

                    break;
                case 2:
                    _page.Location = _bookLocation;
					if(_bookSegment != BookSegment.Full || _endPage != 0) {
	                    // The page view is built one interaction after its model and background,
	                    // with every glossary word bolded on it.
	                    _nextPage = InitPageView(_nextPageModel);
						foreach (string boldWord in _glossaryWords.Keys) {
	                        _nextPage.BoldText(boldWord);
	                    }
					}
                    break;
                case 3:
                    // _nextPage is checked for null because interaction 2 may not have built a
                    // view.
                    if (_nextPage != null) {
                        // The next page sits one ZIndex under the cover at the same location, so a
                        // flip uncovers it. It stays hidden until interaction 4.
                        _nextPage.ZIndex = _page.ZIndex - 1;
                        _nextPage.Location = _bookLocation;
                        _nextPage.Visible = false;
                    }
                    break;
                case 4:
                    if (_nextPage != null) {
                        _nextPage.Visible = true;
                    }
                    StateManager.GoToState(READABLE_RAS_STATE_THOUGHT_MODELLING);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // The adult models using the page sprite, reading it to the child
        [State(READABLE_RAS_STATE_THOUGHT_MODELLING)]
        public void ModelThoughtsReadableRAS() {
            switch(StateManager.Interaction) {
                case 0:
                    // Marks the cover as the current page while it is modelled. The cover flip
                    // handler clears this flag again.
                    _isCoverPage = true;
                    // DBS117 is loaded and played only on a first-ever run of a Full book.
                    // Interaction 1 repeats this check, so the audio key is never looked up when
                    // it was not added.
                    if (_bookSegment == BookSegment.Full && IsFirstTimeEver) {
						AUDIO.Add("DBS117", "DBS_117", AudioType.Instructional);
                    }
                    
                    AUDIO.Add("thoughtModelling", "thought_mod", AudioType.Enthusiasm, _mediaSet);
                    break;
                case 1:
                    if (_bookSegment == BookSegment.Full && IsFirstTimeEver) {
                        StateManager.WaitFor(AudioManager.Play(AUDIO["DBS117"]));
                    }
                    break;
                case 2:
                    // Reads the cover page aloud before the thought-modelling audio plays.
                    StateManager.WaitFor(_page.Read());
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(AUDIO["thoughtModelling"]));
                    break;
					
				case 4:
					// A Full book with _endPage 0 has no pages after the cover, so it goes
					// straight to the lets-go state.
					if(_bookSegment == BookSegment.Full && _endPage == 0) {
						StateManager.GoToState(READABLE_RAS_STATE_LETS_GO);
					}
					break;
                case 5:
                    // On touch screens, an empty audio becomes the repeatable instruction and the
                    // finger-slide hint shows instead. Otherwise DBS3 gets the same curl-and-blink
                    // handlers as DBS1.
                    if(IsTouchScreen) {
                        AudioManager.SetLastInstruction(InitializeAudio(_mediaSet, "emptyaudio", AudioType.Instructional, AudioRequirement.Mandatory));
                        SlideFingerIcon();
                    } else {
	                    // Subscribe to audio's events
						AUDIO["DBS3"].Started += (sender, args) => {
							_page.CurlCorner(null, true);
							GRAPH["cornerCurl"].StartBlinking();
							GRAPH["cornerCurlMask"].StartBlinking();
						};
						AUDIO["DBS3"].Stopped += (s, e) => {
                            GRAPH["cornerCurl"].StopBlinking();
                            GRAPH["cornerCurlMask"].StopBlinking();
                            GRAPH["cornerCurl"].Visible = true;
                            GRAPH["cornerCurlMask"].Visible = true;
                        };

                        // DBS3 plays as an instruction only on a first-ever run. On later runs it
                        // is just stored as the last instruction.
                        if (IsFirstTimeEver) {
                            StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS3"]));
                        }
                        else {
                            AudioManager.SetLastInstruction(AUDIO["DBS3"]);
                        }
                    }
                    break;
                case 6:
                    EnableInput();
                    // The reading timer is created here but started only in the page state. The
                    // page state creates one itself only when this path was skipped.
                    _minimumReadingTimer = InitializeActivityTimer(MIN_READING_TIME, ReadingTimerEndedEvent);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
			
			[State(READABLE_RAS_STATE_SEGMENTED_SETUP)]
			public void SegmentedSetupReadableRAS() {
				switch(StateManager.Interaction) {
					case 0:
                        // _nextPage may already exist, for example when this state is entered a
                        // second time. The model and view are built only when it is null.
                        if (_nextPage == null) {
                            _nextPageModel = InitPageModelAndBackground(_currentPage, false);
                        }
	
						AUDIO.Add("DBS121", "DBS_121", AudioType.Instructional);
						break;
					case 1:
                        if (_nextPage == null) {
                            _nextPage = InitPageView(_nextPageModel);
                            // Unlike the cover path, the view is lowered relative to its own
                            // ZIndex rather than the current page's, because no page is showing
                            // yet.
                            _nextPage.ZIndex -= 1;
                            _nextPage.Location = _bookLocation;

                            foreach (string boldWord in _glossaryWords.Keys) {
                                _nextPage.BoldText(boldWord);
                            }

                            _nextPage.Visible = false;
						}
						break;
					case 2:
						StateManager.WaitFor(AudioManager.Play(AUDIO["DBS121"]));

                        // The prepared page is made visible in the same interaction that starts
                        // DBS121.
                        if (_nextPage != null) {
                            _nextPage.Visible = true;
                        }
						break;
					case 3:
						StateManager.GoToState(READABLE_RAS_STATE_DISPLAY_PAGE);
						break;
					default:
						StateManager.RepeatInteraction();
						break;
				}
			}

        [State(READABLE_RAS_STATE_DISPLAY_PAGE)]
        public void ReadPageReadableRAS() {
            switch(StateManager.Interaction) {
                case 0:
                    // The segmented path never passes through thought modelling, so the timer may
                    // not exist yet.
                    if (_minimumReadingTimer == null)
                    {
                        _minimumReadingTimer = InitializeActivityTimer(MIN_READING_TIME, ReadingTimerEndedEvent);
                    }

                    // DBS120 is added only once, since this state re-enters for every page. It is
                    // used only for Full and Mid segments, matching the check in interaction 3.
                    if((_bookSegment == BookSegment.Full || _bookSegment == BookSegment.Mid) && !AUDIO.ContainsKey("DBS120"))
					{
						AUDIO.Add("DBS120", "DBS_120", AudioType.Instructional);
					}

                    // Clears per-page flags, so a new page starts with no timeout and with the
                    // minimum reading time not yet met.
                    _hasTimedOut = false;
                    _readingTimerEnded = false;

                    // Promotes the prepared page. It becomes clickable only on bold words, comes
                    // to the front, and moves one ZIndex up so the next page can be built
                    // underneath it.
                    _page = _nextPage;

                    _page.OnlySelectBoldWords = true;
                    _page.IsInFront = true;
                    _page.ZIndex += 1;
                    _pageModel = _nextPageModel;

                    // The corner curl is shown only on non-touch screens, and not on the end page,
                    // which cannot be turned.
                    if (!IsTouchScreen && !(_currentPage == _endPage))
                    {
                        GRAPH["cornerCurl"].Visible = true;
                        GRAPH["cornerCurlMask"].Visible = true;
                    }

                    // Prefetches one page ahead. For example, with _currentPage 3 and _endPage 5
                    // the model for page 4 is built; with _currentPage 5 nothing is built.
                    if (_currentPage < _endPage) {
                        _nextPageModel = InitPageModelAndBackground(_currentPage + 1, false);
                    }

                    break;
                case 1:

                    if (_currentPage < _endPage) {
                        _nextPage = InitPageView(_nextPageModel);
                        _nextPage.Location = _bookLocation;
                        _nextPage.ZIndex = _page.ZIndex - 1;
                        foreach (string boldWord in _glossaryWords.Keys) {
                            // For book 3014, when the next page is built while _currentPage is 4,
                            // the glossary word "rights" is bolded at its second instance instead
                            // of through the default call.
                            if ((_bookNumber == 3014) && (_currentPage == 4) && (boldWord.CompareTo("rights") == 0)) {
                                _nextPage.BoldText(boldWord, instance: 2);
                            } else {
                                _nextPage.BoldText(boldWord);
                            }
                        }

                        if(_nextPage != null)
                        {
                            _nextPage.Visible = false;
                        }
                    }

                    // The clicked word is lowercased, and every glossary key that contains it is a
                    // candidate. For example, a click on "run" would consider a key "running". A
                    // candidate matches when the page confirms the key's first occurrence lines up
                    // with the clicked word and instance; book 3014 also accepts the second
                    // occurrence. The first match pauses the timer, disables input and opens the
                    // glossary box, and the loop stops there.
                    _page.WordMouseLeftButtonClick += (sender, args) => {
                        string clickedWord = args.Word.ToLower();

                        int clickedInstance = args.WholeInstance;

                        IEnumerable<string> matchingWords = _glossaryWords.Keys.Where(x => x.Contains(clickedWord));

                        foreach (string matchingWord in matchingWords) {
                            if (_page.SpecifiedWordAndWordOccurrenceMatchesWordAndWordOccurrenceInTarget(matchingWord, targetOccurrence: 1, word: clickedWord, wordOccurrence: clickedInstance) ||
                                ((_bookNumber == 3014) && _page.SpecifiedWordAndWordOccurrenceMatchesWordAndWordOccurrenceInTarget(matchingWord, targetOccurrence: 2, word: clickedWord, wordOccurrence: clickedInstance))) {

                                _lastClickedWordLower = clickedWord;
                                _minimumReadingTimer.Pause();
                                DisableInput();
                                _glossaryWord = matchingWord;
                                
                                StateManager.GoToState(DB_STATE_READ_GLOSSARY_BOX);
                                break;
                            }
                        }
                    };

                    // The glossary box outlives each page, so old Closed handlers are removed
                    // before one is added. Without this, handlers would pile up with every page.
                    _glossaryBox.RemoveClosedHandlers();
                    _glossaryBox.Closed += delegate {
                        AudioManager.SetLastInstruction(AUDIO["DBS1"]);
                        _minimumReadingTimer.Resume();
                        EnableInput();
                    };
                    break;
                case 2:
                    _page.ClickedCorner += (sender, args) => {
						
						// The corner flip works only after the minimum reading time has passed and
						// PrepareForPageTurnRAS returns true. The timer then restarts and the flag
						// resets for the next page.
						if(_readingTimerEnded && PrepareForPageTurnRAS()) {
                            DisableInput();
                            GRAPH["cornerCurl"].Visible = false;
                            GRAPH["cornerCurlMask"].Visible = false;
                            _page.Flip();

                            _minimumReadingTimer.Restart();
                            _readingTimerEnded = false;
                        }
					};
					
					_page.FlipBegan += (sender, args) => StopFingerSlide();

                    // The corner-click path already called PrepareForPageTurnRAS in its condition,
                    // so only swipes call it here. Each completed flip re-enters this state to
                    // promote the prepared page.
                    _page.FlipCompleted += (sender, args) => {
                        if(args.Type == FlipType.Swipe)
                        {
                            PrepareForPageTurnRAS();
                        }
						
                        _page.Dispose();

                        StateManager.GoToState(READABLE_RAS_STATE_DISPLAY_PAGE);
                    };

                    _page.Location = _bookLocation;
                    break;
                case 3:
                    // DBS120 plays only on the first page of a Full or Mid segment. The reading
                    // timer starts on every page.
                    if(_isFirstPage)
                    {
                        if(_bookSegment == BookSegment.Full || _bookSegment == BookSegment.Mid)
						{
							StateManager.WaitFor(AudioManager.Play(AUDIO["DBS120"]));
						}
                    }

                    _minimumReadingTimer.Start();
                    break;
                case 4:
                    // The end page has nothing left to turn, so input is disabled and control
                    // passes to the lets-go state.
                    if(_currentPage == _endPage) {
                        DisableInput();

                        _currentPageRead = true;
                        StateManager.GoToState(READABLE_RAS_STATE_LETS_GO);
                    }
                    break;
                case 5:
                    if (!_hasTimedOut) {
                        // Skipped after a timeout. Otherwise the repeatable instruction is the
                        // empty audio on touch screens and DBS1 elsewhere.
                        AudioManager.SetLastInstruction(IsTouchScreen ? InitializeAudio(_mediaSet, "emptyaudio", AudioType.Instructional, AudioRequirement.Mandatory) : AUDIO["DBS1"]);
                    }
                    break;
                case 6:
                    _currentPageRead = true;
                    // The prefetched page becomes visible only now, still under the current page.
                    if(_nextPage != null) {
                        _nextPage.Visible = true;
                    }
                    break;
                case 7:
                    // Flipping by the user and reading input are enabled only after every earlier
                    // step of the page has run.
                    _page.UserCanFlip = true;
                    EnableReadStoryInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(READABLE_RAS_STATE_LETS_GO)]
        public void LetsGoReadableRAS() {
            switch(StateManager.Interaction) {
                case 0:
                    // The timeout audio and its handlers are created only once, because this state
                    // is re-entered each time the glossary box closes. A Mid segment flashes the
                    // Next button. Other segments add a custom question button wired to
                    // OnLetsGoButton and flash Info.
                    if (!AUDIO.ContainsKey("timeout")) {
                        if(_bookSegment == BookSegment.Mid) {
                            AUDIO.Add("timeout", "DBS_129", AudioType.Instructional);
                            AUDIO["timeout"].Started += delegate {
                                NavBar.StartFlashing(NavBarButton.Next);
                            };
                            AUDIO["timeout"].Stopped += delegate {
                                NavBar.StopFlashing(NavBarButton.Next);
                            };
                        }
                        else {
                            StateManager.WaitFor(NavBar.CreateCustomButton(_mediaSet, "question", (sender, args) => OnLetsGoButton()));
                            AUDIO.Add("timeout", "DBS_116", AudioType.Instructional);
                            AUDIO["timeout"].Started += delegate {
                                NavBar.StartFlashing(NavBarButton.Info);
                            };
                            AUDIO["timeout"].Stopped += delegate {
                                NavBar.StopFlashing(NavBarButton.Info);
                            };
                        }
                    }

                    // Set on every entry, so returning from the glossary box restores this prompt.
                    AudioManager.SetLastInstruction(AUDIO["timeout"]);
                    break;

                case 1:
                    // Glossary handlers are replaced so that closing the box re-enters this state
                    // and opening it disables the same nav button that is enabled below.
                    _glossaryBox.RemoveClosedHandlers();
                    _glossaryBox.RemoveOpenedHandlers();
                    _glossaryBox.Closed += (sender, args) => StateManager.GoToState(READABLE_RAS_STATE_LETS_GO);
                    _glossaryBox.Opened += (sender, args) => NavBar.DisableButton(_bookSegment == BookSegment.Mid ? NavBarButton.Next : NavBarButton.Info, true);
                    _page.UserCanFlip = false;
                    NavBar.EnableButton(_bookSegment == BookSegment.Mid ? NavBarButton.Next : NavBarButton.Info);
                    // The reading timer is no longer needed once the lets-go state is reached.
                    if (_minimumReadingTimer != null) _minimumReadingTimer.Dispose();
                    EnableInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Sets the flag the corner-click handler checks. It is cleared at the start of each page
        /// and after each corner flip.
        /// </summary>
        private void ReadingTimerEndedEvent(object sender, ActivityTimerEventArgs e)
        {
            _readingTimerEnded = true;
        }

        #region Decodable state machine
        /// <summary>
        /// Discards the turned page and re-enters the decodable FTW page state.
        /// </summary>
        private void OnDecodablePageFlipCompleted(object sender, FlipEventArgs args)
        {
            _page.Dispose();
            StateManager.GoToState(DECODABLE_FTW_STATE_DISPLAY_PAGE);
        }

        /// <summary>
        /// The clue word and the clue icon are each unhighlighted by separate handlers, or by this
        /// combined one, so any one of them can be attached to an audio event.
        /// </summary>
        private void UnhighlightClueWordAndIcon(object s, AudioEventArgs e)
        {
            _clueWord.Unhighlight();
            GRAPH["clueIcon"].Unhighlight();
        }

        private void UnhighlightClueWord(object s, AudioEventArgs e)
        {
            _clueWord.Unhighlight();
        }

        private void UnhighlightClueIcon(object s, AudioEventArgs e)
        {
            GRAPH["clueIcon"].Unhighlight();
        }

        /// <summary>
        /// Only the first completion acts, because the flag is set here. It unhighlights the last
        /// clicked word instance and starts a blink timer with an interval of 500 that calls
        /// ForceCorrectBlinkTimerHandler.
        /// </summary>
        private void OnForceCorrectionAudioCompleted(object sender, AudioSequenceEventArgs args)
        {
            if (!_forceCorrectionEnabled) {
                _forceCorrectionEnabled = true;
                _page.UnHighlightText(_lastClickedWord, _lastClickedInstance);
                _wordBlinkTimer = InitializeActivityTimer(500, ForceCorrectBlinkTimerHandler);
                _wordBlinkTimer.Start();
            }
        }

        /// <summary>
        /// Discards the turned page and re-enters the readable FTW page state.
        /// </summary>
        private void OnReadablePageFlipCompleted(object sender, FlipEventArgs args)
        {
            _page.Dispose();
            StateManager.GoToState(READABLE_FTW_STATE_DISPLAY_PAGE);
        }

        private void HighlightTargetWord(object s, AudioSequenceEventArgs e)
        {
            // Highlights the current target from the page instruction, using _targetNumber as the
            // index and passing both the word and its instance to the page.
            _page.HighlightText(_pageModel.PageInstruction.Targets[_targetNumber].Word, _pageModel.PageInstruction.Targets[_targetNumber].Instance);
        }

        private void UnhighlightPage(object s, AudioSequenceEventArgs e)
        {
            _page.Unhighlight();
        }
        #endregion
    }
}
