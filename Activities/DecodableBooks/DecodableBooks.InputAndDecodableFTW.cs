/*
 * Runs a page-by-page book activity in which the learner must tap a target word or punctuation
 * mark, as a chain of states: intro, set up next page, display page, prompt, then correct or
 * incorrect. The page after the current one is always prepared in advance (_nextPageModel and
 * _nextPage), so a correct answer can flip straight to it; the display state then promotes it to
 * _page and preloads the one after. Click handlers on the page work out which word or mark was
 * tapped and send control to the correct or incorrect state. _masteryData records per skill
 * whether the page was answered without a miss. Touch presses, listen, time-in and time-out
 * handlers prompt for page turns or repeat instructions depending on the current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Book;
using Imagine.Activities.Book.Models;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.DecodableBooks
{
    public partial class DecodableBooks : Activity
    {
		#region initialization methods

		/// <summary>
		/// On the cue point, scales the page back to 1 over _pageResizeTime with ease-in and moves
		/// its background registration point and location back to ORIGIN.
		/// </summary>
		private void ThoughtModellingCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
		{
			_page.ScaleTo(1, _pageResizeTime, EaseType.EaseIn);
			_page.BackgroundImage.RegPoint = ORIGIN;
			_page.Location = ORIGIN;
		}

		/// <summary>
		/// CleanUpCanvas runs in every case. Outside student mode, when ActivitySpecific carries
		/// SEGMENT_KEY, control goes to "UnderstandWhatIRead" on the same DataSet in ListenToStory
		/// mode and forwards the segment value; otherwise the base handling applies.
		/// </summary>
		public override void OnLetsGoButton()
		{
			CleanUpCanvas();

			if (!IsStudentMode && ActivitySpecific != null && ActivitySpecific.ContainsKey(SEGMENT_KEY))
			{
				const string nextActivity = "UnderstandWhatIRead";
				var nextDataSetId = DataSet;
				var optionalParams = new Dictionary<string, string>
				{
					{"Mode", "ListenToStory"},
					{SEGMENT_KEY, ActivitySpecific[SEGMENT_KEY]}
				};

				LetsGo(nextActivity, nextDataSetId, optionalParams);
			}
			else
				base.OnLetsGoButton();
		}

		#endregion

		/// <summary>
		/// True only when the glossary box and its background both exist and the background is
		/// visible. The null checks let callers use it before the glossary is ever built. Listen,
		/// prompt and page-press handling are suppressed while it returns true.
		/// </summary>
		protected bool GlossaryBoxIsShowing()
		{
			return _glossaryBox != null && _glossaryBox.BackgroundImage != null && _glossaryBox.BackgroundImage.Visible;
		}

		#region one button methods
		/// <summary>
		/// Only on touch screens, with no glossary shown and a page present. A repeat-page state
		/// re-reads the page, except in ReadStory mode. A go-to-next-page state shows the finger
		/// icon when flipping is allowed. That check runs second, so a state in both sets re-reads.
		/// Every other case falls through to the base handler.
		/// </summary>
		public override void OnListenButton()
		{
			if (IsTouchScreen && !GlossaryBoxIsShowing() && _page != null)
			{
			    if (RepeatPageStates.Contains(StateManager.State) && _bookMode != BookMode.ReadStory)
			    {
			        _page.Read();
					return;
			    }

			    if (GoToNextPageStates.Contains(StateManager.State) && _page.UserCanFlip)
			    {
			        SlideFingerIcon();
			        return;
			    }
			}
			base.OnListenButton();
		}

		/// <summary>
		/// Touch screens get the finger-icon page-turn prompt only when ShouldPromptToTurnPage
		/// holds; other screens replay the last instruction.
		/// </summary>
		public override void TimedIn()
		{
			if (IsTouchScreen)
			{
				if (ShouldPromptToTurnPage)
					SlideFingerIcon();
			}
			else
				AudioManager.ReplayLastInstructionTimeOut();
		}

		/// <summary>
		/// True only in a go-to-next-page state with no glossary showing and a page after the
		/// current one (_currentPage &lt; _endPage). In Record mode the page's recording must also
		/// have finished.
		/// </summary>
		public bool ShouldPromptToTurnPage
		{
			get
			{
				var shouldPrompt = false;

				shouldPrompt = GoToNextPageStates.Contains(StateManager.State) && !GlossaryBoxIsShowing() && _currentPage < _endPage;

				if (_bookMode == BookMode.Record)
				{
					shouldPrompt &= _pageRecordingFinished;
				}
				return shouldPrompt;
			}
		}

		/// <summary>
		/// _hasTimedOut is set before any early return, so it is recorded in every path. ReadStory
		/// mode on a DataSet of 1000 or more does nothing past the cover page. From the third
		/// timeout in student mode the teacher screen is shown instead of a prompt. Next comes the
		/// page-turn prompt, and otherwise the base time-out handling.
		/// </summary>
		public override void TimedOut(int timedOutTimes)
		{
            _hasTimedOut = true;
            if ((_bookMode == BookMode.ReadStory) && DataSet >= 1000 && !_isCoverPage)
            {
                return;
            }

            if (timedOutTimes >= 3 && IsStudentMode)
            {
                TimeOutManager.ShowTeacherTimeOutScreen(ContentLevel);
                return;
            }

			if (ShouldPromptToTurnPage)
			{
			    if (IsTouchScreen)
			        SlideFingerIcon();
				else
					AudioManager.PlayInstruction(AUDIO["DBS" + (CoverDisplayedStates.Contains(StateManager.State) ? "3" : "1")], false);
				return;
			}

			base.TimedOut(timedOutTimes);
		}

		#endregion

		#region press handlers

        /// <summary>
        /// Page presses are forwarded to the page's flip tracking only when flipping is allowed,
        /// the glossary is hidden and input is enabled. The base handler runs afterwards in every
        /// case, so other sprites still receive the press.
        /// </summary>
        public override void PressBegan(Point pressPoint, ISprite sprite)
        {
            if (_page != null && _page.UserCanFlip && !GlossaryBoxIsShowing() && UserInput.IsEnabled)
            {
				_page.PagePressBeganHandler(pressPoint);
            }
            base.PressBegan(pressPoint, sprite);
        }

        /// <summary>
        /// Same gate as PressBegan, so a drag is only tracked when its start could have been.
        /// </summary>
        public override void PressMoved(Point pressPoint, ISprite sprite)
        {
			if (_page != null && _page.UserCanFlip && !GlossaryBoxIsShowing() && UserInput.IsEnabled)
            {
				_page.PagePressMovedHandler(pressPoint);
            }
            base.PressMoved(pressPoint, sprite);
        }

        /// <summary>
        /// Same gate again; ending the press lets the page decide whether the drag completes a
        /// flip.
        /// </summary>
        public override void PressEnded(Point pressPoint, ISprite sprite)
        {
			if (_page != null && _page.UserCanFlip && !GlossaryBoxIsShowing() && UserInput.IsEnabled)
            {
				_page.PagePressEndedHandler(pressPoint);
            }
            base.PressEnded(pressPoint, sprite);
        }
		#endregion

		#region Activity State Machine


		/// <summary>
		/// Interaction 0 registers the two prompt lead-ins, starts a fresh mastery dictionary and
		/// creates the booster used by the incorrect and correct states. Interaction 1 moves on to
		/// page setup. Any later interaction only repeats.
		/// </summary>
		[State(DECODABLE_FTW_STATE_INTRO)]
		public void IntroDecodableFTW()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// The prompt state picks one of these lead-ins, depending on whether the
					// target is in DECODABLE_PUNCUATION.
					AUDIO.Add("DBS5punctuation", "DBS_5_punctuation", AudioType.Activity, null, true);
					AUDIO.Add("DBS5word",        "DBS_5_word",        AudioType.Activity, null, true);
					_masteryData = new Dictionary<string, bool>();

					_booster = InitializeBooster(true);

					break;

				case 1:
					StateManager.GoToState(DECODABLE_FTW_STATE_SETUP_NEXT_PAGE);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Builds the model for _currentPage, then a hidden view one step behind in ZIndex at
		/// _bookLocation. The view is shown only as the state hands over to display, which promotes
		/// it to the current page.
		/// </summary>
		[State(DECODABLE_FTW_STATE_SETUP_NEXT_PAGE)]
        public void SetUpNextPageDecodableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
					_nextPageModel = InitPageModelAndBackground(_currentPage, false);
                    break;

                case 1:
                    _nextPage = InitPageView(_nextPageModel);
                    _nextPage.IsInFront = true;
                    _nextPage.Location = _bookLocation;
                    _nextPage.ZIndex -= 1;
                    _nextPage.Visible = false;
                    break;

                case 2:
                    _nextPage.Visible = true;
                    StateManager.GoToState(DECODABLE_FTW_STATE_DISPLAY_PAGE);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Interaction 0 makes the preloaded page current and preloads the next model. Interaction
        /// 1 builds the next view hidden and seeds mastery. Interaction 2 attaches the tap
        /// handlers. Interactions 3 and 4 place the next page directly under the current one and
        /// show it, so a flip reveals it. Interaction 5 moves on to the prompt.
        /// </summary>
        [State(DECODABLE_FTW_STATE_DISPLAY_PAGE)]
        public void ReadPageDecodableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The timeout and miss flags are per page, so a new page starts with no misses
                    // and the first wrong tap goes to INCORRECT again.
                    _hasTimedOut = false;
                    _incorrectResponse = false;
                    _secondIncorrectResponse = false;
                    _page = _nextPage;
					_page.UserCanFlip = false;
                    _page.IsInFront = true;
                    _page.ZIndex += 1;
                    _pageModel = _nextPageModel;
					
					// On the last page no model is loaded, so _nextPageModel still refers to the
					// current page's model.
					if(_currentPage < _endPage) _nextPageModel = InitPageModelAndBackground(_currentPage + 1, false);
					
                    break;

                case 1:
                    _page.Location = _bookLocation;
					if(_currentPage < _endPage)
					{
						_nextPage = InitPageView(_nextPageModel);
						_nextPage.Visible = false;
					}

					// Each page first marks its skill as mastered; the incorrect state sets it to
					// false on a miss. A later page with the same skill sets the entry back to
					// true, so it reflects the most recent page with that skill.
					skillName = GetSkillName(_pageModel.PageInstruction.Targets[_targetNumber].Word);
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

					// Resolves the pressed token and highlights it. For a one-character
					// punctuation target it turns the press into a character index and accepts the
					// target at that index or one place either side. Example: in "Hi, Sam" with
					// target ",", a press on "i" (index 1) matches the comma at index 2. The page
					// reported "Hi", so the instance number comes from FindInstanceNumber.
					_page.WordMouseLeftButtonClickBegan += (sender, args) =>
					{
					    var isPunctuationMatch = false;
					    var isInstanceMatch = false;

                        if (_pageModel.PageInstruction.Targets[_targetNumber].Word.Length == 1 
                            && Char.IsPunctuation(_pageModel.PageInstruction.Targets[_targetNumber].Word[0]))
					    {
					        var textPageElement = sender as TextPageElement;
					        if (textPageElement != null)
					        {
					            var textElement = textPageElement.VisibleElement as IText;
					            if (textElement != null)
					            {
					                // Subtracting the element's screen position gives
					                // element-local coordinates. An index of -1, or one past the
					                // text, skips punctuation matching.
					                var charPosition = textElement.ConvertLocationToCharacterPosition(args.Point - new Point(textElement.ScreenX, textElement.ScreenY));
					                var stringToCheck = textElement.GetText();
                                    if (charPosition > -1 && charPosition < stringToCheck.Length)
					                {
					                    //check pressed char
                                        isInstanceMatch = stringToCheck[charPosition] == _pageModel.PageInstruction.Targets[_targetNumber].Word[0];
					                    //check character to left
                                        var neighboringCharacter = charPosition - 1;
					                    var neighboringCharacter2 = charPosition + 1;
                                        if (neighboringCharacter > -1)
					                    {
					                        isInstanceMatch = isInstanceMatch || stringToCheck[neighboringCharacter] == _pageModel.PageInstruction.Targets[_targetNumber].Word[0];
					                    }
                                        //check character to right
                                        if (neighboringCharacter2 < stringToCheck.Length)
                                        {
                                            isInstanceMatch = isInstanceMatch || stringToCheck[neighboringCharacter2] == _pageModel.PageInstruction.Targets[_targetNumber].Word[0];
                                        }
					                    if (isInstanceMatch)
					                    {
					                        _lastClickedWord = _pageModel.PageInstruction.Targets[_targetNumber].Word[0].ToString();
					                        if (_lastClickedWord == args.Word)
					                        {
					                            _lastClickedInstance = args.Instance;
					                        }
					                        else
					                        {
					                            var lastClicked = FindInstanceNumber(stringToCheck, _lastClickedWord, charPosition);
					                            _lastClickedInstance = lastClicked;
					                        }

					                        isPunctuationMatch = true;
					                    }
					                }
					            }
					        }
					    }
					    // Without a punctuation match, the word and instance reported by the page
					    // are used as they are.
					    if (!isPunctuationMatch)
					    {
					        _lastClickedWord = args.Word;
					        _lastClickedInstance = args.Instance;
					    }
                        // After a second miss, a press only highlights the target word, so wrong
                        // words get no highlight.
                        if (!_secondIncorrectResponse || IsTargetWord(_lastClickedWord))
						    _page.HighlightText(_lastClickedWord, _lastClickedInstance);
					};
					// Removes the highlight using the word and instance stored at press time.
					_page.WordMouseLeftButtonClickEnded += (sender, args) =>
					{
						_page.UnHighlightText(_lastClickedWord, _lastClickedInstance);
					};
					// Resolves the tapped token with the same rules as the press handler, then
					// picks the outcome. The target word goes to CORRECT. Otherwise, before a
					// second miss, the first wrong tap goes to INCORRECT and a later one to
					// INCORRECT2. After a second miss a wrong tap changes nothing and input stays
					// enabled.
					_page.WordMouseLeftButtonClick += (sender, args) =>
					{
					    var isPunctuationMatch = false;
					    var isInstanceMatch = false;

                        if (_pageModel.PageInstruction.Targets[_targetNumber].Word.Length == 1
                            && Char.IsPunctuation(_pageModel.PageInstruction.Targets[_targetNumber].Word[0]))
                        {
                            var textPageElement = sender as TextPageElement;
                            if (textPageElement != null)
                            {
                                var textElement = textPageElement.VisibleElement as IText;
                                if (textElement != null)
                                {
                                    var charPosition = textElement.ConvertLocationToCharacterPosition(args.Point - new Point(textElement.ScreenX, textElement.ScreenY));
                                    var stringToCheck = textElement.GetText();
                                    if (charPosition > -1 && charPosition < stringToCheck.Length)
                                    {
                                        //check pressed char
                                        isInstanceMatch = stringToCheck[charPosition] == _pageModel.PageInstruction.Targets[_targetNumber].Word[0];
                                        //check character to left
                                        var neighboringCharacter = charPosition - 1;
                                        var neighboringCharacter2 = charPosition + 1;
                                        if (neighboringCharacter > -1)
                                        {
                                            isInstanceMatch = isInstanceMatch || stringToCheck[neighboringCharacter] == _pageModel.PageInstruction.Targets[_targetNumber].Word[0];
                                        }
                                        //check character to right
                                        if (neighboringCharacter2 < stringToCheck.Length)
                                        {
                                            isInstanceMatch = isInstanceMatch || stringToCheck[neighboringCharacter2] == _pageModel.PageInstruction.Targets[_targetNumber].Word[0];
                                        }
                                        if (isInstanceMatch)
                                        {
                                            _lastClickedWord = _pageModel.PageInstruction.Targets[_targetNumber].Word[0].ToString();
                                            if (_lastClickedWord == args.Word)
                                            {
                                                _lastClickedInstance = args.Instance;
                                            }
                                            else
                                            {
                                                var lastClicked = FindInstanceNumber(stringToCheck, _lastClickedWord, charPosition);
                                                _lastClickedInstance = lastClicked;
                                            }

                                            isPunctuationMatch = true;
                                        }
                                    }
                                }
                            }
                        }
                        if (!isPunctuationMatch)
                        {
                            _lastClickedWord = args.Word;
                            _lastClickedInstance = args.Instance;
                        }

						// Only Word is read from this model, for the target comparison.
						var wordModel = new TargetModel { Word = _lastClickedWord, Instance = _lastClickedInstance };
                        if (!_secondIncorrectResponse)
                            _page.HighlightText(_lastClickedWord, _lastClickedInstance);

					    if (IsTargetWord(wordModel.Word))
					    {
					        // Input is disabled before the state change so further taps cannot
					        // start a second transition while feedback plays. The blink timer is
					        // stopped, disposed and cleared so it cannot keep firing on the next
					        // page.
					        DisableInput();
					        if(_wordBlinkTimer != null)
                            {
                                _wordBlinkTimer.Stop();
                                _wordBlinkTimer.Dispose();
                                _wordBlinkTimer = null;
					        }
                            StateManager.GoToState(DECODABLE_FTW_STATE_CORRECT);
					    }
					    else if (isPunctuationMatch && isInstanceMatch)
					    {
					        DisableInput();
                            StateManager.GoToState(DECODABLE_FTW_STATE_CORRECT);
					    }
					    else if (!_secondIncorrectResponse)
					    {
					        DisableInput();
                            if (!_incorrectResponse)
                                StateManager.GoToState(DECODABLE_FTW_STATE_INCORRECT);
                            else
                                StateManager.GoToState(DECODABLE_FTW_STATE_INCORRECT2);
					    }
					};
                    break;

                // Puts the preloaded page just below the current one so it sits behind it when the
                // flip starts.
                case 3:
                    _nextPage.Location = _bookLocation;
                    _nextPage.ZIndex = _page.ZIndex - 1;
                    break;

                case 4:
                    _nextPage.Visible = true;
                    break;

                case 5:
					StateManager.GoToState(DECODABLE_FTW_STATE_PROMPT);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        

        private bool IsTargetWord(string testValue)
        {
            // Both sides are lower-cased, so "The" matches a target of "the".
            return testValue.ToLower().Equals(_pageModel.PageInstruction.Targets[_targetNumber].Word.ToLower());
        }

		/// <summary>
		/// Counts occurrences of clickedWord from the start, jumping past each match. The scan
		/// stops once the index passes instanceStartIndex, giving the 1-based number of the
		/// occurrence nearest the press. Example: "a, b, c" with "," and start 3 counts the comma
		/// at 1, then the one at 4, and stops with 2. That is the comma right of the pressed "b".
		/// </summary>
		private int FindInstanceNumber(string textBoxString, string clickedWord, int instanceStartIndex)
		{
			int clickedWords = 0;
			for (int i = 0; i < textBoxString.Length; i++)
			{

				if (textBoxString.Substring(i, clickedWord.Length) == clickedWord)
				{
					clickedWords++;
					i += clickedWord.Length - 1;
				}

				if (i >= instanceStartIndex + 1)
				{
					break;
				}
			}

			return clickedWords;
		}

        /// <summary>
        /// Interaction 0 registers "target" and "boosterCorrect" audio for the current target.
        /// Interaction 1 plays DBS106 on the first page only. Interaction 2 plays the lead-in
        /// followed by the target name. Interaction 3 enables input, and the click handlers take
        /// over from there.
        /// </summary>
        [State(DECODABLE_FTW_STATE_PROMPT)]
		public void PromptForWordDecodableFTW()
        {
			switch (StateManager.Interaction)
			{
			    case 0:
			        if (_isFirstPage)
			        {
			            AUDIO.Add("DBS106", "DBS_106", AudioType.Activity, null, true);
			        }

			        // Five punctuation marks use fixed audio names, because their characters
			        // cannot form a name the way words do.
			        switch (_pageModel.PageInstruction.Targets[_targetNumber].Word)
			        {
                        case "?":
                            AUDIO.Add("target", "questionmark", AudioType.Activity, null, true);
                            AUDIO.Add("boosterCorrect", "booster_questionmark", AudioType.Activity, null, true);
                            break;
                        case "!":
                            AUDIO.Add("target", "exclamationmark", AudioType.Activity, null, true);
                            AUDIO.Add("boosterCorrect", "booster_exclamationmark", AudioType.Activity, null, true);
                            break;
                        case "\"":
                            AUDIO.Add("target", "quotationmarks", AudioType.Activity, null, true);
                            AUDIO.Add("boosterCorrect", "booster_quotationmarks", AudioType.Activity, null, true);
                            break;
                        case ",":
                            AUDIO.Add("target", "comma", AudioType.Activity, null, true);
                            AUDIO.Add("boosterCorrect", "booster_comma", AudioType.Activity, null, true);
                            break;
                        case "'":
                            AUDIO.Add("target", "apostrophe", AudioType.Activity, null, true);
                            AUDIO.Add("boosterCorrect", "booster_apostrophe", AudioType.Activity, null, true);
			                break;
			        }
                    // Repeats the five marks from the switch above, so any other target, including
                    // other punctuation, gets audio named after its trimmed text.
                    if (!_pageModel.PageInstruction.Targets[_targetNumber].Word.Equals("?") && 
                        !_pageModel.PageInstruction.Targets[_targetNumber].Word.Equals("!") &&
                        !_pageModel.PageInstruction.Targets[_targetNumber].Word.Equals("\"") &&
                        !_pageModel.PageInstruction.Targets[_targetNumber].Word.Equals(",") &&
                        !_pageModel.PageInstruction.Targets[_targetNumber].Word.Equals("'"))
			        {
                        string targetToTrim = _pageModel.PageInstruction.Targets[_targetNumber].Word;
                        AUDIO.Add("target", TrimTarget(targetToTrim), AudioType.Activity, null, true);
                        AUDIO.Add("boosterCorrect", "booster_" + TrimTarget(targetToTrim), AudioType.Activity, null, true);
			        }
			        break;
			    case 1:
			        if (_isFirstPage)
			        {
			            StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS106"], false));
			        }
			        break;
			    case 2:
						var audioSequence = new AudioSequence();
                        // The lead-in choice uses DECODABLE_PUNCUATION, a separate check from the
                        // five-mark switch above.
                        if (DECODABLE_PUNCUATION.Contains(_pageModel.PageInstruction.Targets[_targetNumber].Word))
						{
							audioSequence.Audios.Add(AUDIO["DBS5punctuation"]);
						}
						else
						{
							audioSequence.Audios.Add(AUDIO["DBS5word"]);
						}

						audioSequence.Audios.Add(AUDIO["target"]);
						StateManager.WaitFor(AudioManager.PlayInstruction(audioSequence, false));
						break;

			    case 3:
					EnableInput();
			        break;

			    default:
			        StateManager.RepeatInteraction();
			        break;
			}
        }

        /// <summary>
        /// Interaction 0 plays the correct-answer audio and meanwhile stops word blinking and
        /// forced correction, and awards tokens. Interaction 1 sends the booster off screen only
        /// after a second miss. Interaction 2 either flips to the next page or ends the book.
        /// </summary>
        [State(DECODABLE_FTW_STATE_CORRECT)]
        public void ClickedCorrectWordDecodableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["boosterCorrect"], false));
                    _wordBlinkIsActive = false;
                    _forceCorrectionEnabled = false;
                    if (_wordBlinkTimer != null)
                    {
                        _wordBlinkTimer.Stop();
                        _wordBlinkTimer.Dispose();
                        _wordBlinkTimer = null;
                    }
					AwardTokens();
                    break;

                case 1:
                    if (_secondIncorrectResponse)
                    {
                        StateManager.WaitFor(_booster.ExitLeftAndWait());
                    }
                    break;

                case 2:
                    // Pre-increment: with _currentPage 4 and _endPage 5 the result is 5, which
                    // flips to page 5; from 5 it becomes 6, which ends the book. The counter stays
                    // past _endPage afterwards.
                    if (++_currentPage <= _endPage)
                    {
                        _isFirstPage = false;
                        NavBar.LegacyHide();
                        TimeOutManager.Stop();
						// Subscribed before Flip so completion is not missed. The old page is
						// disposed, and the display state then promotes the preloaded page.
						_page.FlipCompleted += (sender, args) =>
						{
							_page.Dispose();
							StateManager.GoToState(DECODABLE_FTW_STATE_DISPLAY_PAGE);
						};
                        _page.Flip();
                    }
                    else
                    {
						_page.UserCanFlip = false;
						_page.Disable();
						TimeOutManager.Stop();
						// Printing, when enabled, comes before the final lets-go state.
						if (IsPrintingEnabled)
							StateManager.GoToState(DECODABLE_FTW_STATE_PRINT);
						else
							StateManager.GoToState(DECODABLE_FTW_STATE_LETS_GO);
					}
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Interaction 0 registers booster audio, marks the skill as not mastered and sets
        /// _incorrectResponse. Interactions 1 to 8 zoom the booster in, show the target (and a clue
        /// word or icon when there is one) and play the spoken hints. Interaction 9 disposes those
        /// visuals. Interaction 10 zooms the booster out. Interaction 11 re-enables input so the
        /// learner can try again.
        /// </summary>
        [State(DECODABLE_FTW_STATE_INCORRECT)]
        public void ClickedIncorrectWordDecodableFTW()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AUDIO.Add("booster1", "DBS_1_booster", AudioType.Activity, null, true);
                    // The word-part clue type uses DBS_8 as its second hint; other pages use
                    // DBS_2.
                    AUDIO.Add("booster2", _pageModel.PageInstruction.ClueIsWordPartType ? "DBS_8_booster" : "DBS_2_booster", AudioType.Activity, null, true);
					AUDIO.Add("booster7", "DBS_7_booster", AudioType.Activity, null, true);
					
					var skillName = GetSkillName(_pageModel.PageInstruction.Targets[_targetNumber].Word);
					// The key is always present, because the display state added it for this page.
					_masteryData[skillName] = false;
					
					// This makes the next wrong tap on this page go to INCORRECT2.
					_incorrectResponse = true;
                    break;

                case 1:
					StateManager.WaitFor(_booster.ZoomToShowAndWait());
                    break;

                case 2:
					var target = _pageModel.PageInstruction.Targets[_targetNumber].Word;
					var clue = _pageModel.PageInstruction.Clue;

					if(!_pageModel.PageInstruction.HasClueWord())
					{
						// Without a clue word, the target is shown alone at 72 points, centred
						// both ways in an 800 by 600 box.
						_targetWord = InitializeText(target, 800, 600, new Point(0,0), null, 72, 0, 0, 0, false);
						_targetWord.TextAlignment = TextAlignment.Center;
						_targetWord.VerticalContentAlignment = VerticalContentAlignment.Center;
					}
					else
					{
						if(!_pageModel.PageInstruction.ClueIsWordPartType)
						{
							// Clue-icon layout: the target sits in a 300 by 200 box at (410, 260).
							// It gets a clue word below only when the target is not the clue word
							// itself.
							_targetWord = InitializeText(target, 300, 200, new Point(410, 260), null, 56, 0, 0, 0, false);
							_targetWord.TextAlignment = TextAlignment.Center;
							
							if (!_pageModel.PageInstruction.TargetIsClueWord(_targetNumber))
							{
								_clueWord = InitializeText(clue, 300, 200, new Point(410, 290), null, 56, 0, 0, 0, false);
								_clueWord.ZIndex = 999;
								_clueWord.SetHighlightColor(new Color(255, 0, 0));
								_clueWord.TextAlignment = TextAlignment.Center;
								// Moving the target up 35 puts it at y 225, stacked above the clue
								// word at y 290.
								_targetWord.Location += new Point(0, -35);
								AUDIO.Add("clueAudio", "booster_" + TrimTarget(target) + "_family", AudioType.Activity, null, true);
								// The clue word and icon stay highlighted only while the clue
								// audio plays (they are highlighted in interaction 7).
								AUDIO["clueAudio"].Stopped += (s, e) =>
								{
									_clueWord.Unhighlight();
									GRAPH["clueIcon"].Unhighlight();
								};
							}
							
							GRAPH.Add("clueIcon", TrimTarget(target) + "_clue_icon");
							GRAPH["clueIcon"].HighlightEffect = new TintEffect { TintColor = new Color(178, 178, 255) };
						}
						else
						{
							// Word-part layout: target and clue are stacked in 400 by 300 boxes at
							// (200, 108) and (200, 192), with no icon.
							_targetWord = InitializeText(target, 400, 300, new Point(200, 108), null, 56, 0, 0, 0, false);
							_targetWord.TextAlignment = TextAlignment.Center;

							_clueWord = InitializeText(clue, 400, 300, new Point(200, 192), null, 56, 0, 0, 0, false);
							_clueWord.TextAlignment = TextAlignment.Center;
							_clueWord.ZIndex = 999;
							_clueWord.SetHighlightColor(new Color(255, 0, 0));
							AUDIO.Add("clueAudio", "booster_" + TrimTarget(target) + "_family", AudioType.Activity, null, true);
							AUDIO["clueAudio"].Stopped += (s, e) =>
							{
								_clueWord.Unhighlight();
							};
						}
					}
					_targetWord.ZIndex = 999;
					_targetWord.SetHighlightColor(new Color(255, 0, 0));
					break;

				case 3:
					// The icon is positioned only for the layout that created it.
					if(_pageModel.PageInstruction.HasClueWord() && !_pageModel.PageInstruction.ClueIsWordPartType)
					{
						GRAPH["clueIcon"].Location = new Point(125, 200);
						GRAPH["clueIcon"].ZIndex = 999;
					}
                    StateManager.WaitFor(AudioManager.Play(AUDIO["booster1"], false));
                    break;

				case 4:
					// The target stays highlighted only while its correct-answer audio plays, then
					// a 200 ms pause follows.
					_targetWord.Highlight();
                    StateManager.WaitFor(AudioManager.Play(AUDIO["boosterCorrect"], false));
                    break;

				case 5:
					_targetWord.Unhighlight();
					StateManager.WaitFor(Delay(200, true));
					break;
					
				case 6:
					// The second hint plays only when a clue word exists and differs from the
					// target.
					if(_pageModel.PageInstruction.HasClueWord() && !_pageModel.PageInstruction.TargetIsClueWord(_targetNumber))
					{
						StateManager.WaitFor(AudioManager.Play(AUDIO["booster2"], false));
					}
					break;

				case 7:
					if(_pageModel.PageInstruction.HasClueWord() && !_pageModel.PageInstruction.TargetIsClueWord(_targetNumber))
					{
						if(!_pageModel.PageInstruction.ClueIsWordPartType)
						{
							GRAPH["clueIcon"].Highlight();
						}
						_clueWord.Highlight();
						StateManager.WaitFor(AudioManager.Play(AUDIO["clueAudio"], false));
					}
					// When the target is the clue word, the icon is highlighted while booster7
					// plays and unhighlighted when it stops.
					if(_pageModel.PageInstruction.TargetIsClueWord(_targetNumber))
					{
						GRAPH["clueIcon"].Highlight();
						StateManager.WaitFor(AudioManager.Play(AUDIO["booster7"], false));
						AUDIO["booster7"].Stopped += (s, e) =>
						{
							GRAPH["clueIcon"].Unhighlight();
						};
					}
					break;

				case 8:
					// A 1500 ms pause before the hint visuals are removed.
					StateManager.WaitFor(Delay(1500, true));
					break;
				
				case 9:
					
					// Disposes what interaction 2 created. The icon exists only in the
					// non-word-part layout, and _clueWord is not created when the target is the
					// clue word, hence the checks.
					_targetWord.Dispose();
					if(_pageModel.PageInstruction.HasClueWord())
					{
						if(!_pageModel.PageInstruction.ClueIsWordPartType)
						{
							GRAPH["clueIcon"].Dispose();
						}
						if(_clueWord != null)
						{
							_clueWord.Dispose();
						}
					}
					break;
					
				case 10:
					StateManager.WaitFor(_booster.UnZoomAndWait());
					break;

				case 11:
					// Clears the tapped word's highlight left from the click. With input back on,
					// the state then repeats until a click handler moves it on.
					_page.UnHighlightText(_lastClickedWord, _lastClickedInstance);
					EnableInput();
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
        }
		#endregion
    }
}
