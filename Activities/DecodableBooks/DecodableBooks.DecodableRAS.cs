/*
 * Runs the decodable book's states. Each state method switches on StateManager.Interaction, and
 * once past its last case the default branch repeats the interaction, so the state holds until an
 * event or timer moves it on. A book goes from the intro to either the cover or segmented setup,
 * then thought modelling, then one pass of the page state per page, and ends in the Let's Go
 * state; word clicks branch off to a clicked-word state. The shared fields _page, _nextPage,
 * _nextPageModel and _currentPage hold the visible page and the next one, which is built hidden
 * one z-level below it and revealed when the current page flips away.
 */
using System;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;
using Imagine.Activities.Book;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Event;
using Imagine.Interface.Static;
using System.Text.RegularExpressions;
using Imagine.Interface.Factory;
using Imagine.Activities.Book.Events;

namespace Imagine.Activities.DecodableBooks
{
    public partial class DecodableBooks : Activity
    {
        /*
         * Load in summative assets
         */
        [State(READABLE_RAR_STATE_LETS_GO)]
        public void LetsGoReadableRAR()
        {
            // Case 0 prepares the Let's Go prompt, case 1 stores the page recording, and case 2
            // hands control back to the child with the nav bar shown and a 15000 ms timeout
            // running.
            switch (StateManager.Interaction)
            {
                case 0:
                    // let's go
                    if (!AUDIO.ContainsKey("DBS129"))
                    {
                        // Guarded by ContainsKey so that re-entering the state neither adds the
                        // key twice nor attaches a second pair of flashing handlers.
                        AUDIO.Add("DBS129", "DBS_129", AudioType.Voiceover);
                        // The Let's Go button flashes only while this clip plays and stops when it
                        // ends.
                        AUDIO["DBS129"].Started += (sender, args) => NavBar.StartFlashing(NavBarButton.LetsGo);
                        AUDIO["DBS129"].Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.LetsGo);
                    }
                    // Registered as the last instruction rather than played now, so it only sounds
                    // when the instruction is replayed.
                    AudioManager.SetLastInstruction(AUDIO["DBS129"]);
                    break;

                case 1:
                    // Runs in its own interaction before case 2 enables the nav bar and user
                    // input.
                    StoreCurrentReadablePageRecording();
                    break;

                case 2:
                    // set up
                    TimeOutManager.Start(15000);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow();
                    UserInput.Enable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
         * State responsible for a child spelling out a tricky word
         */
        [State(READABLE_RAR_STATE_CLICKED_WORD)]
        public void ClickedWordReadableRAR()
        {
            // Case 0 picks the audio for the clicked word and case 1 plays it. Some books have
            // phrases whose words share one clip, so clicking either word loads the combined clip
            // and replaces _lastClickedWord with the whole phrase. Each such branch breaks out of
            // the switch, so the generic "word" add at the end of the case is skipped and the key
            // is added only once.
            switch (StateManager.Interaction)
            {
                case 0:
                    if (_bookNumber == 3010)
                    {
                        // For book 3010, a media name of "la" or "danta" means either word of the
                        // phrase was clicked.
                        if (GetAudioMediaName(_lastClickedWordLower).CompareTo("la") == 0 || GetAudioMediaName(_lastClickedWordLower).CompareTo("danta") == 0)
                        {
                            AUDIO.Add("word", "la_danta", AudioType.Voiceover);
                            _lastClickedWord = "la danta";
                            break;
                        }
                    }


                    // Book 3014 has three phrase checks that run in turn, and the first match ends
                    // the case. For example, clicking "Hong" gives the media name "hong", which
                    // loads "hong_kong" and sets the displayed word to "hong kong".
                    if (_bookNumber == 3014)
                    {
                        if (GetAudioMediaName(_lastClickedWordLower).CompareTo("num16") == 0 || GetAudioMediaName(_lastClickedWordLower).CompareTo("_year_old") == 0)
                        {
                            AUDIO.Add("word", "num16_year_old", AudioType.Voiceover);
                            _lastClickedWord = "16-year-old";
                            break;
                        }
                    }

                    if (_bookNumber == 3014)
                    {
                        if (GetAudioMediaName(_lastClickedWordLower).CompareTo("united") == 0 || GetAudioMediaName(_lastClickedWordLower).CompareTo("states") == 0)
                        {
                            AUDIO.Add("word", "united_states", AudioType.Voiceover);
                            _lastClickedWord = "united states";
                            break;
                        }
                    }

                    if (_bookNumber == 3014)
                    {
                        if (GetAudioMediaName(_lastClickedWordLower).CompareTo("hong") == 0 || GetAudioMediaName(_lastClickedWordLower).CompareTo("kong") == 0)
                        {
                            AUDIO.Add("word", "hong_kong", AudioType.Voiceover);
                            _lastClickedWord = "hong kong";
                            break;
                        }
                    }

                    // special case for the nobel prize for literature
                    if (_bookNumber == 3006 && _page.PageNumber == 2 && GetAudioMediaName(_lastClickedWordLower).CompareTo("for") == 0)
                    {
                        // This path adds no "word" audio. Control goes to the glossary box state,
                        // which gets the full phrase through _glossaryWord.
                        _glossaryWord = "nobel prize for literature"; //only used for detection in page 2 - not actually displayed - hence lowercase
                        StateManager.GoToState(DB_STATE_READ_GLOSSARY_BOX);
                        break;
                    }

                    // Audio for the clicked word
                    AUDIO.Add("word", GetAudioMediaName(_lastClickedWordLower), AudioType.Voiceover);
                    break;

                case 1:
                    // The handlers are attached to the clip that case 0 added under "word".
                    var wordClickedAudio = AUDIO["word"];
                    wordClickedAudio.Started += wordClickedAudio_Started;
                    wordClickedAudio.Stopped += wordClickedAudio_Stopped;
                    // Play is not passed to WaitFor, so the state moves on to the default branch
                    // and repeats while the clip runs.
                    AudioManager.Play(wordClickedAudio);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        // Title / intro to the decodable
        [State(DECODABLE_RAS_STATE_INTRO)]
        public void IntroDecodableRAS()
        {
            // Case 0 loads the intro voiceover and the book's glossary words, which later states
            // bold on every page. Case 1 sets up the corner curl, and case 2 chooses the next
            // state from the book segment.
            switch (StateManager.Interaction)
            {
                case 0:
                    AUDIO.Add("DBS1", "DBS_1", AudioType.Voiceover);
                    // The corner curl blinks only while DBS1 plays.
                    AUDIO["DBS1"].Started += (sender, args) => GRAPH["cornerCurl"].StartBlinking();
                    AUDIO["DBS1"].Stopped += (sender,args) => 
                    {
                        GRAPH["cornerCurl"].StopBlinking();
                        // Once the clip ends, the curl is hidden as well as stopped.
                        GRAPH["cornerCurl"].Visible = false;
                    };
                    _glossaryWords = GlossaryData.GetGlossaryWords(_bookNumber, false);
                    break;

                case 1:
                    SetUpCornerCurl();
                    break;

                case 2:
                    // Full and Mid books show the cover; any other segment skips the cover and
                    // thought modelling and goes to segmented setup.
                    if(_bookSegment == BookSegment.Full || _bookSegment == BookSegment.Mid)
                    {
                        if (IsFirstTimeEver && _bookNumber == DECODABLE_FTW_STATE_INTRO)
                        {
                            // After the glossary tutorial finishes, _returnToState sends the flow
                            // back to the cover.
                            _returnToState = DECODABLE_RAS_STATE_DISPLAY_COVER;
                            StateManager.GoToState(DB_STATE_GLOSSARY_WORD_TUTORIAL);
                        }
                        else
                        {
                            StateManager.GoToState(DECODABLE_RAS_STATE_DISPLAY_COVER);
                        }
                    }
                    else
                    {
                        StateManager.GoToState(DECODABLE_RAS_STATE_SEGMENTED_SETUP);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Display the Cover of the decodable
        [State(DECODABLE_RAS_STATE_DISPLAY_COVER)]
        public void DisplayCoverDecodableRAS()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Every cover asset comes from the book's own _mediaSet, except DBS3, which is
                    // a shared prompt later played in thought modelling.
                    GRAPH.Add("background", "cover", null, _mediaSet);
                    GRAPH.Add("title", "title", null, _mediaSet);
                    _pageSprite = InitializePageSprite("cover", _mediaSet);
                    GRAPH.Add("titleHighlight", "title_highlight", null, _mediaSet);
                    AUDIO.Add("title", "title", AudioType.Voiceover, _mediaSet);
                    AUDIO.Add("DBS3", "DBS_3", AudioType.Voiceover);
                    break;

                case 1:
                    SetUpCoverDecodables();

                    // The handlers attach to whatever _page holds once SetUpCoverDecodables
                    // returns, and that same object is disposed when the flip completes.
                    _page.ClickedCorner += (sender, args) =>
                    {
                        // Input is turned off before the flip starts, so no further clicks land
                        // while the page animates.
                        DisableUserInput(true);
                        _page.Flip();
                    };
                    _page.FlipBegan += (sender, args) =>
                    {
                        //Stops sliding finger
                        StopFingerSlide();
                    };

                    _page.FlipCompleted += (sender, args) =>
                    {
                        // A swipe flip never goes through ClickedCorner, so input is disabled here
                        // instead.
                        if (args.Type == FlipType.Swipe)
                        {
                            DisableInput();
                        }
                        // Only the title graphics are released here. The background added in case
                        // 0 is left in place.
                        GRAPH.Dispose("title", "titleHighlight");
                        _page.Dispose();
                        StateManager.GoToState(DECODABLE_RAS_STATE_DISPLAY_PAGE);
                    };

                    // A Full book with _endPage 0 has no pages after the cover, so no next page is
                    // built. Case 4 of thought modelling then goes straight to Let's Go.
                    if (_bookSegment != BookSegment.Full || _endPage != 0)   // don't init background pages if there are no pages
                    {
                        // The next page is built in two steps, the model and background here and
                        // the view in the next interaction.
                        _nextPageModel = InitPageModelAndBackground(_currentPage);
                    }
                    break;

                case 2:
                    _page.Location = _bookLocation;
                    if (_bookSegment != BookSegment.Full || _endPage != 0)
                    {
                        _nextPage = InitPageView(_nextPageModel);
                        // Glossary words are bolded on every page view built in this file, the
                        // same way as here.
                        foreach (var word in _glossaryWords.Keys)
                        {
                            _nextPage.BoldText(word, 1);
                        }
                    }
                    break;

                case 3:
                    if(_nextPage != null)
                    {
                        // The next page sits one level under the cover, so the flip reveals it. It
                        // is positioned while hidden and shown one interaction later.
                        _nextPage.ZIndex = _page.ZIndex - 1;
                        _nextPage.Location = _bookLocation;
                        _nextPage.Visible = false;
                    }
                    break;

                case 4:
                    if (_nextPage != null)
                    {
                        _nextPage.Visible = true;
                    }
                    StateManager.GoToState(DECODABLE_RAS_STATE_THOUGHT_MODELLING);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // State responsible for displaying the cover and reading the book cover
        [State(DECODABLE_RAS_STATE_THOUGHT_MODELLING)]
        public void ModelThoughtsDecodableRAS()
        {
            // Case 0 loads assets, and case 1 plays an intro that depends on the segment. Case 2
            // reads the cover aloud, case 3 plays the thought-modelling narration, and case 4
            // restores the cover. Case 5 gives the continue prompt, and case 7 enables input. The
            // cases are listed out of order, but they still run by interaction number, so the
            // empty case 6 is just a pass-through step between them.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Cases 3 and 4 use this flag to decide whether to show the map overlay and
                    // shrink the cover.
                    _hasCountryOfOrigin = _bookData.HasACountryOfOrigin(DataSet);
                    if (_hasCountryOfOrigin)
                    {
                        GRAPH.Add("countryOfOrigin", "countryOfOrigin", null, _mediaSet);
                    }
                    // Each of the two intro clips loads only under its own condition, and those
                    // conditions never overlap because they need different segments. Case 1 checks
                    // the same conditions before it plays them.
                    if (_bookSegment == BookSegment.Full && IsFirstTimeEver)
                    {
                        AUDIO.Add("DBS117", "DBS_117", AudioType.Voiceover);
                    }

                    if (_bookSegment == BookSegment.Mid && DataSet == 1)
                    {
                        AUDIO.Add("DBS2Intro1", "DBS_2_intro1", AudioType.Voiceover);
                    }
                    AUDIO.Add("thoughtModelling", "thought_mod", AudioType.Voiceover, _mediaSet);
                    break;

                // Narration
                case 1:
                    if (_bookSegment == BookSegment.Mid && DataSet == 1)
                    {
                        StateManager.WaitFor(AudioManager.Play(AUDIO["DBS2Intro1"]));
                    }
                    if (_bookSegment == BookSegment.Full && IsFirstTimeEver)
                    {
                        StateManager.WaitFor(AudioManager.Play(AUDIO["DBS117"]));
                    }
                    break;

                case 2:
                    StateManager.WaitFor(_page.Read());
                    break;

                case 3:
                    if (_hasCountryOfOrigin)
                    {
                        // The cue point handler is attached only when the map is shown.
                        AUDIO["thoughtModelling"].CuePointReached += ThoughtModellingCuePointReached;

                        // The page goes to z 1 and the map to z 0, so the map sits behind the
                        // page.
                        _page.ZIndex = 1;   //put it over the map overlay
                        GRAPH["countryOfOrigin"].ZIndex = 0;    //map overlay goes to the very back
                        GRAPH["countryOfOrigin"].Location = ORIGIN;
                        GRAPH["countryOfOrigin"].Visible = true;
                        _page.BackgroundImage.RegPoint = COVER_MAPOVERLAY_LOCATION;
                        // The cover shrinks to 45% of its size over _pageResizeTime with linear
                        // easing, uncovering the map behind it. The narration below is also passed
                        // to WaitFor in this same case.
                        StateManager.WaitFor(_page.ScaleTo(.45, _pageResizeTime, EaseType.Linear));
                        _page.Location = COVER_MAPOVERLAY_LOCATION; // to account for page scaling
                    }
                    StateManager.WaitFor(AudioManager.Play(AUDIO["thoughtModelling"]));
                    break;

                case 4:
                    if (_hasCountryOfOrigin)
                    {
                        // Scale(1) returns the cover to full size at once instead of animating,
                        // and the map is hidden again.
                        _page.Scale(1);
                        GRAPH["countryOfOrigin"].Visible = false;
                    }
                    if(_bookSegment == BookSegment.Full && _endPage == 0)
                    {
                        StateManager.GoToState(DECODABLE_RAS_STATE_LETS_GO);
                    }
                    break;

                // Click the arrow to continue  
                case 5:
                    // These handlers tie the corner curl's blinking to DBS3, the same way the
                    // intro does with DBS1.
                    AUDIO["DBS3"].Started += (sender, args) => GRAPH["cornerCurl"].StartBlinking();
                    AUDIO["DBS3"].Stopped += (sender, args) =>
                    {
                        GRAPH["cornerCurl"].StopBlinking();
                        GRAPH["cornerCurl"].Visible = false;
                    };

                    // Touch screens get a sliding finger icon and an ignorable empty clip as the
                    // last instruction. Other screens hear DBS3, played and waited on the first
                    // time ever, and otherwise only registered for replay.
                    if (IsTouchScreen)
                    {
                        SlideFingerIcon();
                        AudioManager.SetLastInstruction(InitializeAudio(_mediaSet, "emptyaudio", requirement: AudioRequirement.Ignorable));
                    }
                    else
                    {
                        if (IsFirstTimeEver)
                        {
                            StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS3"]));
                        }
                        else
                        {
                            AudioManager.SetLastInstruction(AUDIO["DBS3"]);
                        }
                    }
                    break;

                case 7:
                    EnableReadStoryInput();
                    break;

                case 6:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Turns on clicks for the page and the activity, shows the nav bar and starts a 15000 ms
        /// timeout. Thought modelling and the page state call it once the child may act.
        /// </summary>
        private void EnableReadStoryInput()
        {
            _page.Enable();
            UserInput.Enable();
            NavBar.LegacyShow();
            TimeOutManager.Start(15000);
        }

        [State(DECODABLE_RAS_STATE_SEGMENTED_SETUP)]
        public void SegmentedSetupDecodableRAS()
        {
            // Used for segments other than Full and Mid, which skip the cover. Cases 0 and 1 build
            // the first page only if _nextPage is still null, in the same two steps the cover
            // uses. Case 2 plays DBS121, and case 3 hands over to the page state.
            switch (StateManager.Interaction)
            {
                case 0:
                    if (_nextPage == null)
                    {
                        // start initializing the page
                        _nextPageModel = InitPageModelAndBackground(_currentPage);
                    }
                    AUDIO.Add("DBS121", "DBS_121", AudioType.Voiceover);
                    break;

                case 1:
                    if (_nextPage == null)
                    {
                        _nextPage = InitPageView(_nextPageModel);
                        // The page is lowered relative to its own z-index, not placed against
                        // _page, because no cover has been set up on this path.
                        _nextPage.ZIndex -= 1;
                        _nextPage.Location = _bookLocation;
                        foreach (var word in _glossaryWords.Keys)
                        {
                            _nextPage.BoldText(word, 1);
                        }
                        _nextPage.Visible = false;
                    }
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(AUDIO["DBS121"]));
                    // The page becomes visible in the same interaction that starts DBS121.
                    _nextPage.Visible = true;
                    break;

                case 3:
                    StateManager.GoToState(DECODABLE_RAS_STATE_DISPLAY_PAGE);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // State responsible for displaying a page, allowing the user to click it, and handling the page
        // flips (the flip right and flip left animation).
        [State(DECODABLE_RAS_STATE_DISPLAY_PAGE)]
        public void ReadPageDecodableRAS()
        {
            // The page state runs once per page, and FlipCompleted sends it back to interaction 0.
            // Case 0 makes the prepared page current and starts on the one after it. Cases 1 and 2
            // build that page and wire events, cases 3 and 4 handle instructions, case 5 marks the
            // page as read, and case 6 enables flipping or finishes the book.
            switch (StateManager.Interaction)
            {
                // Prepare of the current page and filling in data for the next page
                case 0:
                    if (_bookSegment == BookSegment.Full || _bookSegment == BookSegment.Mid)
                    {
                        // The instruction clips load only on the first pass, because this state
                        // runs again for every page.
                        if (!AUDIO.ContainsKey("DBS124"))
                        {
                            AUDIO.Add("DBS124", "DBS_124", AudioType.Instruction);
                        }
                        if (!AUDIO.ContainsKey("DBS107"))
                        {
                            AUDIO.Add("DBS107", "DBS_107", AudioType.Instruction);
                        }
                    }

                    // Case 4 checks this flag, so it is cleared for each new page.
                    _hasTimedOut = false;

                    // maps the current page to the new page
                    _page = _nextPage;
                    // The prepared page is raised one z-level so it sits above the next page,
                    // which will be built at its old level.
                    _page.IsInFront = true;
                    _page.OnlySelectBoldWords = false;
                    _page.ZIndex += 1;
                    _pageModel = _nextPageModel;

                    // PrepareForPageTurnRAS has already advanced _currentPage before this pass, so
                    // _currentPage is the page now shown. For example, with _endPage 3, showing
                    // page 2 builds the model for page 3, and showing page 3 builds nothing.
                    if (_currentPage < _endPage)
                    {
                        _nextPageModel = InitPageModelAndBackground(_currentPage + 1);
                    }
                    break;

                // filling out the data on the new page
                case 1:
                    // This is the same bound as in case 0, so a view is built only when a model
                    // for the next page was made.
                    if (_currentPage < _endPage)
                    {
                        _nextPage = InitPageView(_nextPageModel);
                        _nextPage.Location = _bookLocation;
                        _nextPage.ZIndex = _page.ZIndex - 1;
                        foreach (var word in _glossaryWords.Keys)
                        {
                            _nextPage.BoldText(word, 1);
                        }
                        _nextPage.Visible = false;
                    }

                    // this is here so there isn't problems with words being enabled and wrong page index
                    _page.WordMouseLeftButtonClick += (sender, args) =>
                    {
                        // The lowercased word selects audio and stretch lookups, while the
                        // original casing and the instance index are kept for the clicked-word
                        // state.
                        _lastClickedWordLower = args.Word.ToLower();
                        _lastClickedWord = args.Word;
                        _lastClickedInstance = args.Instance;

                        // gets the tensed verb if a time tense word is click
                        GetCorrectTenseOfWord(_bookNumber, _currentPage, _lastClickedInstance);
                        StateManager.GoToState(DECODABLE_RAS_STATE_CLICKED_WORD);
                    };
                    break;

                case 2:
                    // PrepareForPageTurnRAS advances _currentPage and returns false once it passes
                    // _endPage, so the corner only flips when a next page exists.
                    _page.ClickedCorner += (sender, args) =>
                    {
                        if (PrepareForPageTurnRAS()) //if anything but last page
                        {
                            _page.Flip();
                        }
                    };
                    _page.FlipBegan += (sender, args) =>
                    {
                        //Stops sliding finger
                        StopFingerSlide();
                    };

                    _page.FlipCompleted += (sender, args) =>
                    {
                        // A swipe flips without going through ClickedCorner, so the counter is
                        // advanced here instead. That keeps it at exactly one step per flip.
                        if (args.Type == FlipType.Swipe)
                        {
                            PrepareForPageTurnRAS();
                        }

                        // get rid of the page we just read
                        _page.Dispose();

                        // go to state to read a different page
                        StateManager.GoToState(DECODABLE_RAS_STATE_DISPLAY_PAGE);
                    };

                    _page.Location = _bookLocation;
                    // The next page is revealed under the current one, ready to be uncovered by a
                    // flip.
                    _nextPage.Visible = true;
                    break;

                // Read the instruction and make the page clickable
                case 3:
                    // _isFirstPage is cleared by the first turn, so this instruction sequence
                    // plays only before the first flip.
                    if (_isFirstPage)
                    {
                        if (_bookSegment == BookSegment.Full || _bookSegment == BookSegment.Mid)
                        {
                            StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(AUDIO["DBS124"], AUDIO["DBS107"])));
                        }
                    }
                    break;

                // Sets up the play instruction
                case 4:
                    // After a timeout the prompt is given actively: a finger slide on touch
                    // screens, or DBS1 played and waited on elsewhere. Without a timeout, the
                    // prompt is only registered as the last instruction.
                    if (_hasTimedOut)
                    {
                        if (IsTouchScreen)
                        {
                            SlideFingerIcon();
                        }
                        else
                        {
                            StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS1"]));
                        }
                    }
                    else
                    {
                        AudioManager.SetLastInstruction(IsTouchScreen ?
                                                        InitializeAudio(_mediaSet, "emptyaudio", requirement: AudioRequirement.Ignorable) :
                                                        AUDIO["DBS1"]);
                    }
                    break;

                // Marks the current page as read
                case 5:
                    _currentPageRead = true;
                    break;

                // Starts pages flippable state
                case 6:
                    // On the last page flipping stays off and input is disabled before moving on
                    // to Let's Go.
                    if (_currentPage == _endPage)
                    {
                        DisableInput();
                        StateManager.GoToState(DECODABLE_RAS_STATE_LETS_GO);
                    }
                    else
                    {
                        _page.UserCanFlip = true;
                        EnableReadStoryInput();
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Clears _isFirstPage and increments _currentPage on every call, even past the end. For
        /// example, with _endPage 3 a turn from page 2 gives 3 and returns true, while a call on
        /// page 3 gives 4 and returns false. Only a true result disables input and marks the new
        /// page as unread.
        /// </summary>
        private bool PrepareForPageTurnRAS()
        {
            bool canFlip = false;
            _isFirstPage = false;
            if (++_currentPage <= _endPage)
            {
                DisableUserInput(true);
                _currentPageRead = false;
                canFlip = true;
            }
            return canFlip;
        }

        // State responsible for prompting the child to move on once the last page has been reached.
        [State(DECODABLE_RAS_STATE_LETS_GO)]
        public void LetsGoDecodableRAS()
        {
            // Case 0 prepares the "timeout" prompt once and registers it. Case 1 leaves the last
            // page clickable but not flippable, and starts a timer that brings up Let's Go after a
            // minimum reading time.
            switch (StateManager.Interaction)
            {
                case 0:
                    if (!AUDIO.ContainsKey("timeout"))
                    {
                        // Mid books reuse DBS_129. Other books first create a custom nav button
                        // wired to OnLetsGoButton and wait for it, then use DBS_116. Both paths
                        // flash Let's Go while the clip plays.
                        if (_bookSegment == BookSegment.Mid)    //legacy state segmented Decodables
                        {
                            AUDIO.Add("timeout", "DBS_129", AudioType.Voiceover);
                            AUDIO["timeout"].Started += (sender, args) => NavBar.StartFlashing(NavBarButton.LetsGo);
                            AUDIO["timeout"].Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.LetsGo);
                        }
                        else //active state
                        {
                            // The nav bar puts Let's Go in the custom button's place.
                            StateManager.WaitFor(NavBar.CreateCustomButton(mediaSet: _mediaSet, buttonMediaName: "question", handler: (sender, args) => OnLetsGoButton()));
                            AUDIO.Add("timeout", "DBS_116", AudioType.Voiceover);
                            AUDIO["timeout"].Started += (sender, args) => NavBar.StartFlashing(NavBarButton.LetsGo);
                            AUDIO["timeout"].Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.LetsGo);
                        }
                    }
                    AudioManager.SetLastInstruction(AUDIO["timeout"]);
                    break;

                case 1:
                    _page.UserCanFlip = false;
                    _page.Enable();
                    UserInput.Enable();
                    // The delay is WordCount × 1000 / 2.5 + 1000 ms, truncated to an int. For
                    // example, 50 words gives 50000 / 2.5 + 1000 = 21000 ms.
                    _minimumReadingTimer = InitializeActivityTimer
                        ((int)((_pageModel.WordCount * 1000 / 2.5) + 1000.0), (sender, args) =>
                    {
                        AudioManager.PlayInstruction(AUDIO["timeout"]);
                        NavBar.EnableButton(NavBarButton.LetsGo, false);
                        NavBar.LegacyShow();
                        // The timer is stopped and disposed inside its own callback, so the
                        // prompt, the nav bar and the 15000 ms timeout are set up only once.
                        TimeOutManager.Start(15000); _minimumReadingTimer.Stop(); _minimumReadingTimer.Dispose();
                    }, false);
                    _minimumReadingTimer.Start();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(DECODABLE_RAS_STATE_CLICKED_WORD)]
        public void ClickedWordDecodableRAS()
        {
            // Case 0 filters out punctuation clicks, case 1 loads the word and any stretched
            // version, and case 2 plays them in sequence.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Match any punctuation
                    Match match = Regex.Match(_lastClickedWordLower, @"\p{P}");
                    // \p{P} matches any Unicode punctuation, so a single click on "." or ","
                    // qualifies, but "a" or "it's" does not.
                    if (_lastClickedWordLower.Length == 1 && match.Success)
                    {
                        // go to play sequence
                        StateManager.GoToInteraction(100);
                    }
                    break;

                case 1:
                    // figure out which word was clicked
                    AUDIO.Add("word", GetAudioMediaName(_lastClickedWordLower), AudioType.Voiceover);
                    if (_bookData.GetStretchWords(_bookNumber).Contains(_lastClickedWordLower))
                    {
                        // The stretched clip name drops apostrophes and adds "_stretch". For
                        // example, "can't" loads "cant_stretch".
                        AUDIO.Add("stretchWord", _lastClickedWordLower.Replace("'", "") + "_stretch", AudioType.Voiceover);
                    }
                    break;

                case 2:
                    // play the stretched word if there is one and then the full word
                    AudioSequence seq = InitializeAudioSequence(false);
                    // This repeats the check from case 1, so "stretchWord" is read only when it
                    // was added.
                    if (_bookData.GetStretchWords(_bookNumber).Contains(_lastClickedWordLower))
                    {
                        seq.Audios.Add(AUDIO["stretchWord"]);
                    }

                    // The stretched clip, when present, plays first and the full word follows it.
                    seq.Audios.Add(AUDIO["word"]);

                    //Debugging
                    string wordText = _lastClickedWord;
                    int wordIndex = _lastClickedInstance;
                    LoggingManager.DebugFormat("Word: {0} and Instance: {1}", wordText, wordIndex);

                    seq.Started += wordClickedSequence_Started;
                    seq.Stopped += wordClickedSequence_Stopped;
                    // The sequence is not passed to WaitFor, so the state moves on to the default
                    // branch while the audio plays.
                    AudioManager.Play(seq);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
