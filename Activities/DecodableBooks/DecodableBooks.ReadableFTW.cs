namespace Imagine.Activities.DecodableBooks
{
    using Book;
    using Book.Events;
    using Book.Models;

    using Imagine.Interface.Attributes;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Event;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Media;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Static;
    using QuaviTix;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class DecodableBooks : Activity
    {
        #region States

        #region Second Incorrect Response

        /// <summary>
        /// This state uses Booster to point out, one the screen, the word the child should click on.
        /// On 1st interaction loads instructional audio.
        /// On 2nd interaction, retrieves the location of the word that needs to be clicked on.
        /// On 3rd interaction, uses Booster to point to and then jump on to the location of the word that needs to be clicked on.
        /// On 4th interaction, Booster says the phrase, then enables the targeted word and creates a blink timer to force the correct response ensues.
        /// On 5th interaction, sets a flag which is used to ignore the Incorrect Response handlers
        /// On 6th interaction, enables the text box words and waits for the correct response.
        /// </summary>
        [State(DECODABLE_FTW_STATE_INCORRECT2)]
        public void ClickedSecondIncorrectWordDecodableFTW()
        {
            // Each case runs on its own interaction, in order. Cases 2 and 3 only move Booster on
            // the first pass, while _secondIncorrectResponse is still false; case 5 then sets it,
            // so a later entry leaves Booster where it already stands.
            switch (StateManager.Interaction)
            {
                case 0:
                    if (!AUDIO.ContainsKey("booster3"))
                    {
                        AUDIO.Add("booster3", "DBS_3_booster", AudioType.Instructional);
                    }
                    break;
                case 1:
                    _wordLocation = _page.Location.Add(_page.GetWordLocation(_pageModel.PageInstruction.Targets[_targetNumber].Word, _pageModel.PageInstruction.Targets[_targetNumber].Instance));
                    break;
                case 2:
                    int xOffset = 100;

                    // A word within 200 px of the left edge leaves no room for Booster on its
                    // left. Booster then stands to the right of the word's end instead. For
                    // example, a word at X 150 that ends at X 230 puts Booster at 230 - (-100) =
                    // 330; otherwise Booster stands at word X - 100.
                    if (_wordLocation.X < 200)
                    {
                        xOffset = -100;
                        _wordLocation = _page.Location.Add(_page.GetEndOfWordLocation(_pageModel.PageInstruction.Targets[_targetNumber].Word, _pageModel.PageInstruction.Targets[_targetNumber].Instance));
                    }

                    if (!_secondIncorrectResponse)
                    {
                        StateManager.WaitFor(_booster.MoveToAndWait(_wordLocation.X - xOffset, _wordLocation.Y));
                    }
                    break;
                case 3:
                    if (!_secondIncorrectResponse)
                    {
                        StateManager.WaitFor(_booster.PointAtAndWait(_wordLocation.X, _wordLocation.Y));
                    }
                    break;
                case 4:
                    _clickHere = InitializeAudioSequence(AUDIO["boosterCorrect"],
                                                                  AUDIO["booster3"]);

                    // Started can fire again whenever the sequence replays. The flag makes sure
                    // only one blink timer is ever created, since a second timer would toggle
                    // against the first.
                    _clickHere.Started += delegate
                    {
                        if (!_forceCorrectionEnabled)
                        {
                            _forceCorrectionEnabled = true;

                            // The wrong word the child clicked is unhighlighted first, so only the
                            // target blinks.
                            _page.UnHighlightText(_lastClickedWord, _lastClickedInstance);

                            // The timer repeats every 500 ms and each tick flips the highlight, so
                            // one on-off blink takes 1 s.
                            _wordBlinkTimer = InitializeActivityTimer(500, ForceCorrectBlinkTimerHandler, true);
                            _wordBlinkTimer.Start();
                        }
                    };

                    StateManager.WaitFor(_booster.SayAndWait(_clickHere));
                    break;
                case 5:
                    _secondIncorrectResponse = true;

                    break;
                case 6:
                    EnableInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        void ForceCorrectBlinkTimerHandler(object sender, EventArgs args)
        {
            string word = _pageModel.PageInstruction.Targets[_targetNumber].Word;
            int instance = _pageModel.PageInstruction.Targets[_targetNumber].Instance;

            // The handler swaps between highlighted and plain on each tick. _wordBlinkIsActive
            // records which of the two is showing now.
            if (_wordBlinkIsActive)
            {
                _page.UnHighlightText(word, instance);

                _wordBlinkIsActive = false;
            }
            else
            {
                _page.HighlightText(word, instance);

                _wordBlinkIsActive = true;
            }
        }

        #endregion

        #region Decodable Find The Word

        /// <summary>
        /// This state works as the intro state for Find The Word activity.
        /// It loads audio, makes the Navigation Bar visible.
        /// </summary>
        [State(DECODABLE_FTW_STATE_PRINT)]
        public void PrintoutDecodableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AUDIO.Add("DBS16", "DBS_16", AudioType.Instructional);
                    AUDIO.Add("DBS15", "DBS_15", AudioType.Instructional);

                    AUDIO["DBS15"].Started += delegate { NavBar.StartFlashing(NavBarButton.Print); };
                    AUDIO["DBS15"].Stopped += delegate { NavBar.StopFlashing(NavBarButton.Print); };
                    break;
                case 1:
                    NavBar.EnableButton(NavBarButton.Print, false);
                    NavBar.LegacyShow(false);

                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(AUDIO["DBS15"], AUDIO["DBS16"])));
                    break;
                // Case 3 does nothing, so interaction 3 passes straight through. The order of the
                // case labels does not change which one runs.
                case 4:
                    StateManager.GoToState(DECODABLE_FTW_STATE_LETS_GO);

                    break;
                case 3:
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This state loads and plays instructional audio before displaying student score board.
        /// </summary>
        [State(DECODABLE_FTW_STATE_LETS_GO)]
        public void LetsGoDecodableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    if (!AUDIO.ContainsKey("DBS129"))
                    {
                        AUDIO.Add("DBS129", "DBS_129", AudioType.Instructional);

                        AUDIO["DBS129"].Started += delegate { NavBar.StartFlashing(NavBarButton.LetsGo); };
                        AUDIO["DBS129"].Stopped += delegate { NavBar.StopFlashing(NavBarButton.LetsGo); };
                    }
                    break;
                case 1:
                    SetMasteryScoresData(_masteryData);

                    break;
                case 2:
                    // 15000 ms gives a 15 s timeout while the score board waits for input.
                    TimeOutManager.Start(15000);
                    
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false);

                    UserInput.Enable();

                    AudioManager.PlayInstruction(AUDIO["DBS129"]);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        void AwardTokens()
        {
            // The worst response for the target decides the colour: red after a second wrong
            // click, blue after one, green for a first-try correct click. A second wrong click
            // also sets _incorrectResponse, so red has to be checked first.
            if (_secondIncorrectResponse)
            {
                RewardManager.AddBoosterBit(BoosterBitColor.Red);
            }
            else if (_incorrectResponse)
            {
                RewardManager.AddBoosterBit(BoosterBitColor.Blue);
            }
            else
            {
                RewardManager.AddBoosterBit(BoosterBitColor.Green);
            }
        }

        #endregion

        #region Readable Find The Word

        /// <summary>
        /// Gathers the necessary data for the activity.
        /// </summary>
        [State(READABLE_FTW_STATE_INTRO)]
        public void IntroReadableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _glossaryWords = GlossaryData.GetGlossaryWords(_bookNumber, true);
                    _masteryData = new Dictionary<string, bool>();

                    _booster = InitializeBooster(true);

                    _pageModels = new List<PageModel>();
                    // Pages are numbered from 1 up to the page count, inclusive. Pages without a
                    // PageInstruction are left out, so _pageModels holds only pages that have
                    // targets. Later states call First() on it, which throws if it is empty.
                    for (int i = 1; i <= _bookData.GetPageCount(_bookNumber); i++)
                    {
                        PageModel pageModel = new PageModel(this);
                        pageModel.CreateFromXML(_bookData.GetPageTextPropertiesXML(_bookNumber, i));

                        if (pageModel.PageInstruction != null)
                        {
                            _pageModels.Add(pageModel);
                        }
                    }

                    break;
                case 1:
                    StateManager.GoToState(READABLE_FTW_STATE_SETUP_NEXT_PAGE);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This is a copy and paste of displaying the next page.
        /// </summary>
        [State(READABLE_FTW_STATE_SETUP_NEXT_PAGE)]
        public void SetUpNextPageReadableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _nextPageModel = InitPageModelAndBackground(_pageModels.First().Number);

                    break;
                case 1:
                    _nextPage = InitPageView(_nextPageModel);

                    _nextPage.Location = _bookLocation;
                    _nextPage.IsInFront = true;

                    // The prepared page sits one layer below the current page, so it shows only
                    // once the page on top flips away.
                    _nextPage.ZIndex -= 1;

                    _nextPage.Visible = false;

                    break;
                case 2:
                    // The target word and its distractors are bolded. OnlySelectBoldWords, set
                    // later, then limits clicks to these words.
                    _nextPage.BoldText(_nextPageModel.PageInstruction.Targets[_targetNumber].Word, _nextPageModel.PageInstruction.Targets[_targetNumber].Instance);
                    foreach (DistractorModel distractor in _nextPageModel.PageInstruction.Distractors[_targetNumber])
                    {
                        _nextPage.BoldText(distractor.Word, distractor.Instance);
                    }

                    _nextPage.Visible = true;

                    break;
                case 3:
                    StateManager.GoToState(READABLE_FTW_STATE_DISPLAY_PAGE);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Assigns event handlers to the words on the page
        /// </summary>
        [State(READABLE_FTW_STATE_DISPLAY_PAGE)]
        public void ReadPageReadableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The response flags cover one target, so they are cleared each time a page or
                    // target is shown.
                    _hasTimedOut = false;
                    _incorrectResponse = false;
                    _secondIncorrectResponse = false;

                    _page = _nextPage;

                    _page.OnlySelectBoldWords = true;
                    _page.UserCanFlip = false;

                    _page.IsInFront = true;
                    _page.ZIndex += 1;

                    _pageModel = _nextPageModel;

                    // The page is removed from the queue only when its last target is current. A
                    // page with several targets stays first in the queue, so the flip shows the
                    // same page again for its next target.
                    if (!AreTargetsLeft())
                    {
                        _pageModels.Remove(_pageModels.First());
                    }

                    _target = _pageModel.PageInstruction.Targets[_targetNumber].Word;

                    // This prepares the model for what comes after this target. It is either the
                    // same page, for its next target, or the following page.
                    if (_pageModels.Count > 0)
                    {
                        _nextPageModel = InitPageModelAndBackground(_pageModels.First().Number);
                    }

                    break;
                case 1:
                    _page.Location = _bookLocation;
                    
                    if (_pageModels.Count > 0)
                    {
                        _nextPage = InitPageView(_nextPageModel);

                        // The page prepared next shows the next target on this page if there is
                        // one, or else target 0 of the following page. This matches how
                        // _targetNumber advances in the correct state.
                        int targetNumber = (AreTargetsLeft()) ? _targetNumber + 1 : 0;

                        _nextPage.BoldText(_nextPageModel.PageInstruction.Targets[targetNumber].Word, _nextPageModel.PageInstruction.Targets[targetNumber].Instance);
                        foreach (DistractorModel distractor in _nextPageModel.PageInstruction.Distractors[targetNumber])
                        {
                            _nextPage.BoldText(distractor.Word, distractor.Instance);
                        }
                    }

                    skillName = GetSkillName(_target);

                    // Each skill starts out mastered and is only set to false by a wrong click.
                    // The stored value follows the most recent target that uses this skill.
                    if (!_masteryData.ContainsKey(skillName))
                    {
                        _masteryData.Add(skillName, true);
                    }
                    else
                    {
                        _masteryData[skillName] = true;
                    }

                    break;
                case 2:
                    _page.WordMouseLeftButtonClickBegan += delegate(object sender, TextBoxWordEventArgs args)
                    {
                        _lastClickedWord = args.Word;
                        _lastClickedInstance = args.Instance;
                        _lastClickedPhrase = _page.GetWholeBoldedPhrase(args.Word.ToLower(), args.Instance);

                        // After Booster has pointed the word out, pressing any other word gives no
                        // highlight. Only the target still reacts on press.
                        if (_secondIncorrectResponse)
                        {
                            WordModel pWord = new TargetModel
                            {
                                Word = args.Word,
                                Instance = args.Instance
                            };

                            if (!IsTargetWord(pWord))
                            {
                                return;
                            }
                        }

                        // A word inside a longer bolded phrase highlights the whole phrase, using
                        // occurrence 1. A word that stands alone highlights only its own
                        // occurrence.
                        if (!string.Equals(_lastClickedPhrase.ToLower(), _lastClickedWord.ToLower()))
                        {
                            _page.HighlightText(_lastClickedPhrase, 1);
                        }
                        else
                        {
                            _page.HighlightText(_lastClickedWord, _lastClickedInstance);
                        }
                    };

                    // Releasing the button always clears the press highlight.
                    _page.WordMouseLeftButtonClickEnded += delegate { _page.Unhighlight(); };

                    _page.WordMouseLeftButtonClick += delegate(object sender, TextBoxWordEventArgs args)
                    {
                        WordModel pWord = new TargetModel
                        {
                            Word = args.Word,
                            Instance = args.Instance
                        };

                        // Input is turned off before any state change on every branch, so further
                        // clicks cannot fire during the feedback.
                        if (IsTargetWord(pWord))
                        {
                            _currentPage++;
                            DisableInput();

                            StateManager.GoToState(READABLE_FTW_STATE_CORRECT);
                        }
                        else
                        {
                            DisableInput();

                            // The first wrong click for a target goes to the hint state. Every
                            // wrong click after that goes to the Booster state.
                            if (!_incorrectResponse)
                            {
                                StateManager.GoToState(READABLE_FTW_STATE_INCORRECT);
                            }
                            else
                            {
                                StateManager.GoToState(READABLE_FTW_STATE_INCORRECT2);
                            }
                        }
                    };
                    break;
                case 3:
                    // The next page is placed at the book position one layer below the current
                    // page. It is hidden and shown again on the next interaction.
                    _nextPage.Location = _bookLocation;

                    _nextPage.ZIndex = _page.ZIndex - 1;

                    _nextPage.Visible = false;
                    break;
                case 4:
                    _nextPage.Visible = true;
                    break;
                case 5:
                    StateManager.GoToState(READABLE_FTW_STATE_PROMPT);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        bool IsTargetWord(WordModel clickedWord)
        {
            // A click counts as correct if it equals the target model, or if the page reports that
            // the word and occurrence match the target's.
            return _pageModel.PageInstruction.Targets[_targetNumber].Equals(clickedWord) ||
                   _page.SpecifiedWordAndWordOccurrenceMatchesWordAndWordOccurrenceInTarget(_pageModel.PageInstruction.Targets[_targetNumber].Word, _pageModel.PageInstruction.Targets[_targetNumber].Instance, clickedWord.Word, clickedWord.Instance);
        }

        bool AreTargetsLeft()
        {
            // _targetNumber counts from 0, so it is valid up to Targets.Count - 1. It returns
            // false when the current target is the page's last.
            return _targetNumber < _pageModel.PageInstruction.Targets.Count - 1;
        }

        /// <summary>
        /// Loads and plays in instructions for each page.
        /// </summary>
        [State(READABLE_FTW_STATE_PROMPT)]
        public void PromptForWordReadableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The opening intro and outro clips play only before the first page's prompt.
                    if (_isFirstPage)
                    {
                        AUDIO.Add("DBS106", "DBS_106", AudioType.Instructional);
                        AUDIO.Add("DBS113", "DBS_113", AudioType.Instructional);
                    }

                    // Both clip names come from the trimmed target word. The "boosterCorrect" clip
                    // is reused by the hint, Booster and correct states for this target.
                    AUDIO.Add("prompt", string.Format("{0}_findword_prompt", TrimTarget(_target)), AudioType.Instructional);
                    AUDIO.Add("boosterCorrect", string.Format("{0}_findword_target", TrimTarget(_target)), AudioType.Instructional);

                    break;
                case 1:
                    if (_isFirstPage)
                    {
                        StateManager.WaitFor(AudioManager.Play(AUDIO["DBS106"]));
                    }

                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["prompt"]));

                    break;
                case 3:
                    if (_isFirstPage)
                    {
                        StateManager.WaitFor(AudioManager.Play(AUDIO["DBS113"]));
                    }

                    break;
                case 4:
                    // The prompt is stored as the last instruction, so a later replay repeats this
                    // page's target.
                    AudioManager.SetLastInstruction(AUDIO["prompt"]);

                    EnableInput();

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This state flips the page and sets the next target.
        /// On 1st interaction, plays Booster's correct phrase and awards tokens.
        /// On 2nd interaction, uses Booster to exit the screen if the last response was incorrect.
        /// On 3rd interaction, flips the page or finishes the activity.
        /// </summary>
        [State(READABLE_FTW_STATE_CORRECT)]
        public void ClickedCorrectWordReadableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["boosterCorrect"]));
                    AwardTokens();

                    break;
                case 1:
                    // Booster has only walked on screen after a second wrong click, so it only
                    // needs to leave in that case.
                    if (_secondIncorrectResponse)
                    {
                        StateManager.WaitFor(_booster.ExitLeftAndWait());
                    }

                    break;
                case 2:
                    // The target index moves to the next target on this page. After the page's
                    // last target it wraps to 0 for the following page, matching the choice made
                    // in the display state.
                    if (AreTargetsLeft())
                    {
                        _targetNumber++;
                    }
                    else
                    {
                        _targetNumber = 0;
                    }

                    if (_pageModels.Count > 0)
                    {
                        _isFirstPage = false;

                        DisableInput();

                        // Once the flip ends, the old page view is disposed and the display state
                        // makes the prepared _nextPage current. When no pages remain, the activity
                        // goes to the score board instead.
                        _page.FlipCompleted += delegate
                        {
                            _page.Dispose();
                            StateManager.GoToState(READABLE_FTW_STATE_DISPLAY_PAGE);
                        };

                        _page.Flip();
                    }
                    else
                    {
                        StateManager.GoToState(READABLE_FTW_STATE_LETS_GO);
                    }

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This state handles the first incorrect response.
        /// On 1st interaction, retrieves the current skill, marks it as not mastered and loads audio for this state.
        /// On 2nd interaction, plays Booster's incorrect phrase followed by the target phrase.
        /// On 3rd interaction, displays the glossary box for the target word.
        /// On 5th interaction, plays Booster's incorrect phrase.
        /// On 6th interaction, enables user input and waits for the correct response.
        /// </summary>
        [State(READABLE_FTW_STATE_INCORRECT)]
        public void ClickedIncorrectWordReadableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    string skillName = GetSkillName(_target);

                    AUDIO.Add("booster1", "DBS_1_booster", AudioType.Instructional);
                    AUDIO.Add("booster100", "DBS_100_booster", AudioType.Instructional);

                    // The skill for this target is marked as not mastered as soon as the first
                    // wrong click happens.
                    _masteryData[skillName] = false;

                    _incorrectResponse = true;
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(AUDIO["booster100"],
                                                                                            AUDIO["boosterCorrect"])));

                    break;
                case 2:
                    // Old Closed handlers are cleared first, so a box opened on an earlier target
                    // does not resume that target's state.
                    _glossaryBox.RemoveClosedHandlers();
                    _glossaryBox.Closed +=
                        delegate
                        {
                            DisableInput();
                            // On close, this state resumes at interaction 4. That skips
                            // re-entering the glossary at case 2 and never runs interaction 3.
                            StateManager.GoToState(READABLE_FTW_STATE_INCORRECT, 4);
                        };
                    _glossaryWord = _target;

                    StateManager.GoToState(DB_STATE_READ_GLOSSARY_BOX);

                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(AUDIO["booster1"],
                                                                                               AUDIO["boosterCorrect"])));

                    break;
                case 5:
                    EnableInput();

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This state uses Booster to point out, one the screen, the word the child should click on.
        /// On 1st interaction, loads instructional audio.
        /// On 2nd interaction, retrieves the location of the word that needs to be clicked on.
        /// On 3rd interaction, uses Booster to point to and then jump on to the location of the word that needs to be clicked on.
        /// On 4th interaction, Booster says the phrase, then enables the targeted word.
        /// On 5th interaction, sets a flag which is used to ignore the Incorrect Response handlers
        /// On 6th interaction, enables the text box words and waits for the correct response.
        /// </summary>
        [State(READABLE_FTW_STATE_INCORRECT2)]
        public void ClickedSecondIncorrectWordReadableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    if (!AUDIO.ContainsKey("booster3"))
                    {
                        AUDIO.Add("booster3", "DBS_3_booster", AudioType.Instructional);
                    }
                    break;
                case 1:
                    _wordLocation = _page.Location.Add(_page.GetWordLocation(_pageModel.PageInstruction.Targets[_targetNumber].Word, _pageModel.PageInstruction.Targets[_targetNumber].Instance));
                    break;
                case 2:
                    int xOffset = 100;

                    if (_wordLocation.X < 200)
                    {
                        xOffset = -100;
                        _wordLocation = _page.Location.Add(_page.GetEndOfWordLocation(_pageModel.PageInstruction.Targets[_targetNumber].Word, _pageModel.PageInstruction.Targets[_targetNumber].Instance));
                    }

                    if (!_secondIncorrectResponse)
                    {
                        StateManager.WaitFor(_booster.MoveToAndWait(_wordLocation.X - xOffset, _wordLocation.Y));
                    }
                    break;
                case 3:
                    if (!_secondIncorrectResponse)
                    {
                        StateManager.WaitFor(_booster.PointAtAndWait(_wordLocation.X, _wordLocation.Y));

                        // The sequence is only built on the first pass. Later passes replay the
                        // _clickHere kept from that pass, which highlights the target while
                        // Booster speaks.
                        _clickHere = InitializeAudioSequence(AUDIO["booster3"]);

                        _clickHere.Started += delegate { _page.HighlightText(_pageModel.PageInstruction.Targets[_targetNumber].Word, _pageModel.PageInstruction.Targets[_targetNumber].Instance); };
                        _clickHere.Stopped += delegate { _page.Unhighlight(); };
                    }
                    break;
                case 4:
                    StateManager.WaitFor(_booster.SayAndWait(_clickHere));
                    break;
                case 5:
                    _secondIncorrectResponse = true;

                    break;
                case 6:
                    EnableInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This state loads and plays instructional audio before displaying student score board.
        /// </summary>
        [State(READABLE_FTW_STATE_LETS_GO)]
        public void LetsGoReadableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    if (!AUDIO.ContainsKey("DBS129"))
                    {
                        AUDIO.Add("DBS129", "DBS_129", AudioType.Instructional);

                        AUDIO["DBS129"].Started += delegate { NavBar.StartFlashing(NavBarButton.LetsGo); };
                        AUDIO["DBS129"].Stopped += delegate { NavBar.StopFlashing(NavBarButton.LetsGo); };
                    }
                    break;
                case 1:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false);

                    // The score data is set only after the instruction clip has finished.
                    StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS129"]));

                    break;
                case 2:
                    SetMasteryScoresData(_masteryData);

                    break;
                case 3:
                    TimeOutManager.Start(15000);

                    UserInput.Enable();

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Decodable Look Think And Say

        /// <summary>
        ///This is the Intro State for this activity. 
        ///this state will send the user right to display_cover state
        /// </summary>
        [State(DECODABLE_LTAS_STATE_INTRO)]
        public void IntroDecodableLTAS()
        {
            switch (StateManager.Interaction)
            { 
                case 0:
                    StateManager.GoToState(DECODABLE_LTAS_STATE_DISPLAY_COVER);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// In this state the activity grabs data from its XLS sheet to display which book will be loaded
        /// and other needed information for this book and activity
        /// starting at 0 interaction, we are setting up the cover page(reference GetSprite/displayCover Method)
        /// </summary>
        [State(DECODABLE_LTAS_STATE_DISPLAY_COVER)]
        public void DisplayCoverDecodableLTAS()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //load sprite activity for cover
                    _pageSprite = InitializePageSprite("cover", _mediaSet, null, true);

                    // The highlight graphic is loaded with the title, so either one can be shown
                    // on the cover.
                    GRAPH.Add("title", "title", null, _mediaSet); 
                    GRAPH.Add("titleHighlight", "title_highlight", null, _mediaSet);

                    AUDIO.Add("title", "title", AudioType.Instructional, _mediaSet);

                    GetCountryOfOrigin();
                    if (_hasCountryOfOrigin)
                    {
                        GRAPH.Add("countryOfOrigin", "countryOfOrigin", null, _mediaSet);
                    }
                    LoadClickHereToOpenBookAudio();

                    break;
                case 1:

                    SetUpCornerCurl();

                    SetUpCoverDecodables();

                    _page.ClickedCorner += delegate
                    {
                        DisableUserInput(true);

                        _page.Flip();
                    };

                    _page.FlipBegan += delegate
                    {
                        StopFingerSlide();
                    };

                    _page.FlipCompleted += delegate(object sender, FlipEventArgs args)
                    {
                        // A swipe flip bypasses ClickedCorner, so input is turned off here as
                        // well.
                        if (args.Type == FlipType.Swipe)
                        {
                            DisableUserInput(true);
                        }

                        _page.Dispose();

                        StateManager.GoToState(DECODABLE_LTAS_STATE_DISPLAY_PAGE);
                    };

                    // The first inner page is prepared while the cover is still shown, so it is
                    // ready behind the cover when it flips.
                    _nextPageModel = InitPageModelAndBackground(_currentPage, false);

                    break;
                case 2:
                    _page.Location = _bookLocation;

                    _nextPage = InitPageView(_nextPageModel);

                    break;
                case 3:

                    // The page sits one layer below the cover and is hidden until the next
                    // interaction. This mirrors how the following page is prepared in the Find The
                    // Word states.
                    _nextPage.ZIndex = _page.ZIndex - 1;

                    _nextPage.Location = _bookLocation;

                    _nextPage.Visible = false;

                    break;
                case 4:
                    _nextPage.Visible = true;

                    StateManager.GoToState(DECODABLE_LTAS_STATE_THOUGHT_MODELLING);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This method is overridden in sub projects and loads the correct audio clip for the specific project.
        /// </summary>
        protected virtual void LoadClickHereToOpenBookAudio()
        {
            AUDIO.Add("DBS3", "DBS_3", AudioType.Instructional);
        }

        /// <summary>
        /// This method checks for the country of origin property in the XLS sheet of this specific activity instance,
        /// so that an image of the Country of Origin attribute of the current story can be shown on the title page.
        /// 
        /// If a sprite with name "%CountryOfOrigin%" is present in the lessonsheet, the the country of origin image
        /// will be placed in the sprite name were the text of  "%CountryOfOrigin%" was.
        /// </summary>
        protected virtual void GetCountryOfOrigin()
        {
            _hasCountryOfOrigin = _bookData.HasACountryOfOrigin(DataSet);
        }

        #endregion

        #endregion
    }
}
