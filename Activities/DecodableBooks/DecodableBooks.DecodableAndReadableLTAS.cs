/*
 * State handlers for the two LTAS book modes, the decodable mode and the readable mode, within the
 * DecodableBooks activity. Each [State] method switches on StateManager.Interaction and runs one
 * step per interaction index, and its default case calls RepeatInteraction. The decodable path
 * moves from thought modelling to page display, which re-enters itself after every flip, into the
 * clicked-word state on a word click, and into Lets Go after the last page. The readable path goes
 * from intro to the glossary tutorial, the cover or segmented setup, and then on to thought
 * modelling and page display. The states share _page, _nextPage, their models, _currentPage and
 * _endPage: the next page is built one step ahead, kept hidden one ZIndex below the current page,
 * and made visible before a flip can reveal it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities.Book;
using Imagine.Activities.Book.Models;
using Imagine.Activities.Book.Events;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Static;
using Imagine.Interface.Enum;
using Imagine.Interface.Helpers;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.DecodableBooks
{
    public partial class DecodableBooks : Activity
    {
        // Thought Modelling for Decodable LTAS
        [State(DECODABLE_LTAS_STATE_THOUGHT_MODELLING)]
        public void ModelThoughtsDecodableLTAS()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    LoadThoughtModellingMedia();
                    break;
                case 1:
                    StateManager.WaitFor(_page.Read());
                    break;
                case 2:
                    PlayThoughtModellingAudio();
                    break;
                case 3:
                    // When the country-of-origin map was shown during thought modelling, the page
                    // was scaled to 0.45, so it is scaled back to 1 and the map is hidden before
                    // the learner is prompted to turn the page.
                    if (_hasCountryOfOrigin)
                    {
                        _page.Scale(1);
                        GRAPH["countryOfOrigin"].Visible = false;
                    }
                    // Touch screens get the finger-slide animation and an empty clip as the last
                    // instruction. Other screens play DBS3, which blinks the corner curl while it
                    // plays and hides the curl when it stops.
                    if (IsTouchScreen)
                    {
                        SlideFingerIcon();
                        AudioManager.SetLastInstruction(InitializeAudio(_mediaSet, "emptyaudio"));
                    }
                    else
                    {
                        // The handlers are attached every time this case runs, with no ContainsKey
                        // guard like the one used for DBS1 and DBS129.
                        AUDIO["DBS3"].Started += delegate
                        {
                            BlinkableHelperMethods.StartBlinking(GRAPH["cornerCurl"]);
                        };

                        AUDIO["DBS3"].Stopped += delegate
                        {
                            BlinkableHelperMethods.StopBlinking(GRAPH["cornerCurl"]);
                            GRAPH["cornerCurl"].Visible = false;
                        };

                        StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS3"]));
                    }
                    break;
                case 4:
                    _page.Enable();
                    UserInput.Enable();
                    // The timeout is given 15000, the same value that ReadPageDecodableLTAS passes
                    // to EnableUserInput.
                    TimeOutManager.Start(15000);
                    if (!IsTouchScreen)
                        NavBar.LegacyShow(false, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected virtual void LoadThoughtModellingMedia()
        {
            // Loaded from the book's own media set, so each book supplies its own
            // thought-modelling clip.
            AUDIO.Add("thoughtModelling", "thought_mod", AudioType.Voice, _mediaSet);
        }

        protected virtual void PlayThoughtModellingAudio()
        {
            // In the map overlay the page is put above the map (ZIndex 1 against 0), and its
            // background registration point and its final location are both set to
            // COVER_MAPOVERLAY_LOCATION. The page is scaled to 0.45 linearly over _pageResizeTime,
            // and the cue-point handler is attached only in this case.
            if (_hasCountryOfOrigin)
            {
                AUDIO["thoughtModelling"].CuePointReached += ThoughtModellingCuePointReached;
                _page.ZIndex = 1;
                _page.BackgroundImage.RegPoint = COVER_MAPOVERLAY_LOCATION;
                GRAPH["countryOfOrigin"].ZIndex = 0;
                GRAPH["countryOfOrigin"].Location = ORIGIN;
                GRAPH["countryOfOrigin"].Visible = true;

                StateManager.WaitFor(_page.ScaleTo(0.45, _pageResizeTime, EaseType.Linear));
                _page.Location = COVER_MAPOVERLAY_LOCATION;
            }
            // The thought-modelling clip plays whether or not the map is shown.
            StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["thoughtModelling"]));
        }

        // Read for Decodable LTAS - Handles Auto Flip when completing a page
        [State(DECODABLE_LTAS_STATE_DISPLAY_PAGE)]
        public void ReadPageDecodableLTAS()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // DBS1 is loaded and given handlers only once, and only on non-touch screens,
                    // because interaction 6 uses it only there; re-entering the state after each
                    // flip does not stack more handlers.
                    if (!AUDIO.ContainsKey("DBS1") && !IsTouchScreen)
                    {
                        LoadClickHereToTurnPageAudio();
                        AUDIO["DBS1"].Started += delegate
                        {
                            // When DBS1 starts, the corner is curled (CurlCorner with null and
                            // true) and the highlight blinks; when it stops, the highlight is
                            // hidden.
                            _page.CurlCorner(null, true);
                            BlinkableHelperMethods.StartBlinking(GRAPH["cornerCurl"]);
                        };
                        AUDIO["DBS1"].Stopped += delegate
                        {
                            BlinkableHelperMethods.StopBlinking(GRAPH["cornerCurl"]);
                            GRAPH["cornerCurl"].Visible = false;
                        };
                    }

                    _hasTimedOut = false;
                    // The page built ahead of time, by the previous visit, the cover state or
                    // segmented setup, becomes the current page.
                    _page = _nextPage;
                    _page.IsInFront = true;
                    // Raising the ZIndex keeps this page above the next page, which interaction 1
                    // places at _page.ZIndex - 1.
                    _page.ZIndex += 1;
                    _page.OnlySelectBoldWords = false;
                    _pageModel = _nextPageModel;
                    // The model for the following page is preloaded only while pages remain; for
                    // example, with _currentPage 3 and _endPage 5 it loads page 4. On the last
                    // page _nextPageModel is left unchanged.
                    if (_currentPage < _endPage)
                        _nextPageModel = InitPageModelAndBackground(_currentPage + 1, false, 0);
                    break;
                case 1:
                    if (_currentPage < _endPage)
                    {
                        // On the last page this block is skipped, so _nextPage still refers to the
                        // same object as _page.
                        _nextPage = InitPageView(_nextPageModel);
                        _nextPage.Location = _bookLocation;
                        _nextPage.ZIndex = _page.ZIndex - 1;
                        _nextPage.Visible = false;
                    }
                    // The click stores the word in its original case and in lower case, plus the
                    // instance index. The tense lookup then runs, and the handler jumps to the
                    // clicked-word state.
                    _page.WordMouseLeftButtonClick += delegate(object sender, TextBoxWordEventArgs args)
                    {
                        _lastClickedWordLower = args.Word.ToLower();
                        _lastClickedWord = args.Word;
                        _lastClickedInstance = args.Instance;

                        // LTAS only: Work out whether the word is past or present tense.
                        GetCorrectTenseOfWord(_bookNumber, _currentPage, _lastClickedInstance);

                        // Required for LTAS only as the last page will not flip and the last clicked word 
                        // state wont exit either through flipping or pages completing
                        StateManager.GoToState(DECODABLE_LTAS_STATE_CLICKED_WORD);
                    };
                    break;
                case 2:
                    // A corner click flips only if PrepareForPageTurnLTS reports a page left. A
                    // swipe does not go through ClickedCorner, so FlipCompleted calls
                    // PrepareForPageTurnLTS for swipes; either way the page counter advances once
                    // per flip.
                    _page.ClickedCorner += delegate
                    {
                        if (PrepareForPageTurnLTS())
                            _page.Flip();
                    };
                    _page.FlipBegan += delegate
                    {
                        StopFingerSlide();
                    };
                    _page.FlipCompleted += delegate(object o, FlipEventArgs args)
                    {
                        if (args.Type == FlipType.Swipe)
                            PrepareForPageTurnLTS();

                        // The flipped page is disposed and this state is entered again, so
                        // interaction 0 promotes the page that was underneath.
                        _page.Dispose();
                        StateManager.GoToState(DECODABLE_LTAS_STATE_DISPLAY_PAGE);
                    };
                    // The next page is shown underneath so that the flip reveals it. On the last
                    // page this targets the current page, as noted in interaction 1.
                    _nextPage.Visible = true;
                    break;
                case 3:
                    _page.Location = _bookLocation;
                    break;
                case 4:
                    StateManager.WaitFor(_page.Read());
                    break;
                case 5:
                    // Once the last page has been read aloud, the page and input are disabled and
                    // the flow leaves for Lets Go. On earlier pages the steps continue.
                    if (_currentPage == _endPage)
                    {
                        _page.Disable();
                        UserInput.Disable();
                        StateManager.GoToState(DECODABLE_LTAS_STATE_LETS_GO);
                    }
                    break;
                case 6:
                    // The repeatable last instruction is silent on touch screens and is the
                    // click-here-to-turn prompt otherwise.
                    AudioManager.SetLastInstruction(IsTouchScreen
                        ? InitializeAudio(_mediaSet, "emptyaudio")
                        : AUDIO["DBS1"]);
                    break;
                case 7:
                    // PrepareForPageTurnLTS sets this back to false when a turn is accepted.
                    _currentPageRead = true;
                    break;
                case 8:
                    _page.Enable();
                    // EnableUserInput is called with 15000 and false.
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected virtual void LoadClickHereToTurnPageAudio()
        {
            AUDIO.Add("DBS1", "DBS_1", AudioType.Voice);
        }

        // Returns whether there are remaining pages to read after updating the page count
        protected bool PrepareForPageTurnLTS()
        {
            // _currentPage is incremented on every call, even past _endPage. With _currentPage 5
            // and _endPage 5 it becomes 6, the method returns false, and input is not disabled.
            // With 4 and 5 it becomes 5 and returns true.
            var result = false;
            _isFirstPage = false;
            if (++_currentPage <= _endPage)
            {
                result = true;
                DisableUserInput(true);
                _currentPageRead = false;
            }
            return result;
        }

        // When a word is clicked for Decodable LTAS
        [State(DECODABLE_LTAS_STATE_CLICKED_WORD)]
        public void ClickedWordDecodableLTAS()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // \p{P} matches any Unicode punctuation character. Only a one-character word
                    // that is punctuation, such as ".", jumps to interaction 100, which falls to
                    // the default case, so no audio plays. "don't" or "?!" fail the length test
                    // and go on to play.
                    var match = Regex.Match(_lastClickedWordLower, @"\p{P}");
                    if (_lastClickedWordLower.Length == 1 && match.Success)
                        StateManager.GoToInteraction(100); // Dont play the punctuation
                    break;
                case 1:
                    InitializeLastClickedWordAudio();
                    break;
                case 2:
                    PlayLastClickedWordAudio();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected virtual void InitializeLastClickedWordAudio()
        {
            // The stretched clip is added only for words in the book's stretch list. Its media
            // name drops apostrophes, so "can't" becomes "cant_stretch".
            AUDIO.Add("word", GetAudioMediaName(_lastClickedWordLower), AudioType.Voice);
            if (_bookData.GetStretchWords(_bookNumber).Contains(_lastClickedWordLower))
                AUDIO.Add("stretchWord", _lastClickedWordLower.Replace("'", "") + "_stretch", AudioType.Voice);
        }

        protected virtual void PlayLastClickedWordAudio()
        {
            // The stretched pronunciation is queued before the normal word, so a stretch word is
            // heard slowly first and then normally.
            var wordClickedSequence = InitializeAudioSequence(false);
            if (_bookData.GetStretchWords(_bookNumber).Contains(_lastClickedWordLower))
                wordClickedSequence.Audios.Add(AUDIO["stretchWord"]);
            wordClickedSequence.Audios.Add(AUDIO["word"]);

            // The word and instance are copied into locals used only for the debug log line.
            var dbgWordClicked = _lastClickedWord;
            var dbgInstanceClicked = _lastClickedInstance;
            LoggingManager.DebugFormat("Word: {0} and Instance: {1}", dbgWordClicked, dbgInstanceClicked);

            // Playback is started through AudioManager.Play with the sequence's Started and
            // Stopped handlers attached.
            wordClickedSequence.Started += wordClickedSequence_Started;
            wordClickedSequence.Stopped += wordClickedSequence_Stopped;
            AudioManager.Play(wordClickedSequence);
        }

        // When page flip is complete and lets go is clicked
        [State(DECODABLE_LTAS_STATE_LETS_GO)]
        public void LetsGoDecodableLTAS()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The handlers are added only on first load, so returning to this state does
                    // not stack more flash handlers on the Let's Go button.
                    if (!AUDIO.ContainsKey("DBS129"))
                    {
                        LoadClickLetsGoAudio();
                        AUDIO["DBS129"].Started += delegate
                        {
                            // Starting the Let's Go prompt sets _hasTimedOut and flashes the Let's
                            // Go button until the clip stops.
                            _hasTimedOut = true;
                            NavBar.StartFlashing(NavBarButton.LetsGo);
                        };

                        AUDIO["DBS129"].Stopped += delegate
                        {
                            NavBar.StopFlashing(NavBarButton.LetsGo);
                        };
                    }
                    break;

                case 1:
                    // The Let's Go button is passed to EnableButton with false, and the nav bar is
                    // shown through LegacyShow with two false flags, before the prompt is
                    // registered.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    PlayClickLetsGoAudio();
                    break;

                case 2:
                    // Flipping is turned off so the final page stays open while the Let's Go
                    // button is active.
                    _page.UserCanFlip = false;
                    EnableInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected virtual void LoadClickLetsGoAudio()
        {
            AUDIO.Add("DBS129", "DBS_129", AudioType.Voice);
        }

        protected virtual void PlayClickLetsGoAudio()
        {
            // The prompt is registered as the last instruction rather than played directly through
            // Play or PlayInstruction.
            AudioManager.SetLastInstruction(AUDIO["DBS129"]);
        }

        // Readable LTAS
        [State(READABLE_LTAS_STATE_INTRO)]
        public void IntroReadableLTAS()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Glossary words are loaded with the false flag. Their keys are later bolded
                    // on the pages built in the cover and segmented-setup states.
                    _glossaryWords = GlossaryData.GetGlossaryWords(_bookNumber, false);
                    break;
                case 1:
                    // Full and Mid segments open on the cover, while any other segment goes to
                    // segmented setup. The glossary tutorial is inserted only on the first-ever
                    // run when _bookNumber equals DECODABLE_FTW_STATE_INTRO, with _returnToState
                    // set to the cover state.
                    if (_bookSegment == BookSegment.Full || _bookSegment == BookSegment.Mid)
                    {
                        if (IsFirstTimeEver && _bookNumber == DECODABLE_FTW_STATE_INTRO)
                        {
                            _returnToState = READABLE_LTAS_STATE_DISPLAY_COVER;
                            StateManager.GoToState(DB_STATE_GLOSSARY_WORD_TUTORIAL);
                        }
                        else
                            StateManager.GoToState(READABLE_LTAS_STATE_DISPLAY_COVER);
                    }
                    else
                        StateManager.GoToState(READABLE_LTAS_STATE_SEGMENTED_SETUP);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(READABLE_LTAS_STATE_DISPLAY_COVER)]
        public void DisplayCoverReadableLTAS()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Cover assets are loaded from the book's media set except the corner
                    // highlight and DBS3. The illustrator graphics and audio are added only for
                    // books not listed in _dataSetsWithoutIllustrators.
                    GRAPH.Add("cornerCurl", "corner_highlight");
                    _pageSprite = InitializePageSprite("cover", _mediaSet);
                    GRAPH.Add("title", "title", null, _mediaSet);
                    GRAPH.Add("titleHighlight", "title_highlight", null, _mediaSet);
                    AUDIO.Add("title", "title", AudioType.Voice, _mediaSet);
                    GRAPH.Add("author", "author", null, _mediaSet);
                    GRAPH.Add("authorHighlight", "author_highlight", null, _mediaSet);
                    AUDIO.Add("author", "author", AudioType.Voice, _mediaSet);
                    if (!_dataSetsWithoutIllustrators.Contains(_bookNumber))
                    {
                        GRAPH.Add("illustrator", "illustrator", null, _mediaSet);
                        GRAPH.Add("illustratorHighlight", "illustrator_highlight", null, _mediaSet);
                        AUDIO.Add("illustrator", "illustrator", AudioType.Voice, _mediaSet);
                    }
                    AUDIO.Add("DBS3", "DBS_3", AudioType.Voice);
                    break;
                case 1:
                    SetUpCornerCurl();
                    SetUpCoverReadables();

                    // A corner click disables input before flipping, and a swipe disables input in
                    // FlipCompleted instead. The cover graphics are then disposed, including the
                    // illustrator ones only when they were added.
                    _page.ClickedCorner += delegate
                    {
                        DisableInput();
                        _page.Flip();
                    };
                    _page.FlipBegan += delegate
                    {
                        StopFingerSlide();
                    };
                    _page.FlipCompleted += delegate(object o, FlipEventArgs args)
                    {
                        if (args.Type == FlipType.Swipe)
                            DisableInput();
                        GRAPH.Dispose("title", "titleHighlight", "author", "authorHighlight");
                        if (!_dataSetsWithoutIllustrators.Contains(_bookNumber))
                            GRAPH.Dispose("illustrator", "illustratorHighlight");
                        _page.Dispose();
                        StateManager.GoToState(READABLE_LTAS_STATE_DISPLAY_PAGE);
                    };
                    // A Full book with _endPage 0 has no story page to preload, so no next page is
                    // built. Thought modelling then sends that case straight to Lets Go. Any other
                    // segment, or any nonzero _endPage, preloads page _currentPage.
                    if (_bookSegment != BookSegment.Full || _endPage != 0)
                        _nextPageModel = InitPageModelAndBackground(_currentPage, false, 0);
                    break;
                case 2:
                    _page.Location = _bookLocation;
                    if (_bookSegment != BookSegment.Full || _endPage != 0)
                    {
                        _nextPage = InitPageView(_nextPageModel);
                        // Every glossary word is bolded on the first story page with
                        // BoldText(word, 1).
                        foreach (var glossaryWord in _glossaryWords.Keys)
                            _nextPage.BoldText(glossaryWord, 1);
                    }
                    break;
                case 3:
                    // _nextPage is positioned under the cover at the book location and kept hidden
                    // until interaction 4.
                    if (_nextPage != null)
                    {
                        _nextPage.ZIndex = _page.ZIndex - 1;
                        _nextPage.Location = _bookLocation;
                        _nextPage.Visible = false;
                    }
                    break;
                case 4:
                    if (_nextPage != null)
                        _nextPage.Visible = true;
                    StateManager.GoToState(READABLE_LTAS_STATE_THOUGHT_MODELLING);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        [State(READABLE_LTAS_STATE_THOUGHT_MODELLING)]
        public void ModelThoughtsReadableLTAS()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Each clip is loaded under the same condition that later plays it. DBS117 is
                    // for a Full first-time run, DBS119 for any later run, and DBS2 for book 1.
                    // Here the thought-modelling clip is loaded as Story audio, not Voice.
                    if (_bookSegment == BookSegment.Full && IsFirstTimeEver)
                        AUDIO.Add("DBS117", "DBS_117", AudioType.Voice);
                    if (!IsFirstTimeEver)
                        AUDIO.Add("DBS119", "DBS_119", AudioType.Voice);
                    if (_bookNumber == 1)
                        AUDIO.Add("DBS2", "DBS_2_intro1", AudioType.Voice);
                    AUDIO.Add("thoughtModelling", "thought_mod", AudioType.Story, _mediaSet);
                    break;
                case 1:
                    if (_bookSegment == BookSegment.Full && IsFirstTimeEver)
                        StateManager.WaitFor(AudioManager.Play(AUDIO["DBS117"]));
                    break;
                case 2:
                    if (!IsFirstTimeEver)
                        StateManager.WaitFor(AudioManager.Play(AUDIO["DBS119"]));
                    break;
                case 3:
                    if (_bookNumber == 1)
                        StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS2"]));
                    break;
                case 4:
                    StateManager.WaitFor(_page.Read());
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["thoughtModelling"]));
                    break;
                case 6:
                    // This is the same Full book with _endPage 0 that skipped preloading on the
                    // cover, so it goes straight to Lets Go instead of prompting a page turn.
                    if (_bookSegment == BookSegment.Full && _endPage == 0)
                        StateManager.GoToState(READABLE_LTAS_STATE_LETS_GO);
                    break;
                case 7:
                    // This is the same corner-turn prompt as in decodable thought modelling, with
                    // a finger slide on touch screens and a blinking DBS3 on other screens.
                    if (IsTouchScreen)
                    {
                        SlideFingerIcon();
                        AudioManager.SetLastInstruction(InitializeAudio(_mediaSet, "emptyaudio"));
                    }
                    else
                    {
                        AUDIO["DBS3"].Started += delegate
                        {
                            BlinkableHelperMethods.StartBlinking(GRAPH["cornerCurl"]);
                        };

                        AUDIO["DBS3"].Stopped += delegate
                        {
                            BlinkableHelperMethods.StopBlinking(GRAPH["cornerCurl"]);
                            GRAPH["cornerCurl"].Visible = false;
                        };

                        StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS3"]));
                    }
                    break;
                case 8:
                    // Input is enabled through EnableInput, as in Lets Go.
                    EnableInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        [State(READABLE_LTAS_STATE_SEGMENTED_SETUP)]
        public void SegmentedSetupReadableLTAS()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // A page is built only when none is waiting, so a _nextPage already in place
                    // is reused as is.
                    if (_nextPage == null)
                        _nextPageModel = InitPageModelAndBackground(_currentPage, false, 0);
                    break;
                case 1:
                    if (_nextPage == null)
                    {
                        // The page is lowered one ZIndex step and marked in front. It is then
                        // moved to the book location, glossary words are bolded, and it stays
                        // hidden until the DBS115 step.
                        _nextPage = InitPageView(_nextPageModel);
                        _nextPage.ZIndex -= 1;
                        _nextPage.IsInFront = true;
                        _nextPage.Location = _bookLocation;
                        foreach (var glossaryWord in _glossaryWords.Keys)
                            _nextPage.BoldText(glossaryWord, 1);
                        _nextPage.Visible = false;
                    }
                    AUDIO.Add("DBS115", "DBS_115", AudioType.Voice);
                    break;
                case 2:
                    // The page is made visible in the same interaction that hands DBS115's
                    // playback to WaitFor; after that, interaction 3 moves to readable page
                    // display.
                    StateManager.WaitFor(AudioManager.Play(AUDIO["DBS115"]));
                    if (_nextPage != null)
                        _nextPage.Visible = true;
                    break;
                case 3:
                    StateManager.GoToState(READABLE_LTAS_STATE_DISPLAY_PAGE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
