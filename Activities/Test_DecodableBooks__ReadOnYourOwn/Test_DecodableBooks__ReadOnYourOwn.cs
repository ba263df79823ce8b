/*
 * Runs the read-on-your-own decodable book activity as an automated test by overriding each state
 * method of the base activity. Each override first runs the base behaviour and logs any exception
 * it throws, then acts on the current interaction number. Within an interaction, progress is held
 * in the automation's own sub-state (_automation.State), which these methods, ProcessPage and the
 * screenshot, image-compare, audio-stopped and word-click callbacks step forward. Decodable pages
 * click every spoken word in order and wait for its audio, while readable pages open and close
 * each glossary word found on the page. Each page is screenshotted and compared, and the last page
 * verifies the flow, posts the pass flag and presses Let's Go.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Activities.DecodableBooks;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Activities.Book;
using System.Text.RegularExpressions;
using Imagine.Activities.Book.Events;
using Imagine.Interface.Static;
using QuaviTix;
using Imagine.Interface.UI;
using UnityEngine;
using Imagine.Interface.Enum.Automation;
using Switcher = Imagine.Activities.DecodableBooks.DecodableBooks;

namespace Imagine.Activities.Test_DecodableBooks__ReadOnYourOwn
{
	/// <summary>
	/// All test progress lives in fields because the state handlers run again for the same
	/// interaction and pick up where the sub-state left off. A single _passed flag gathers every
	/// failure and is posted at the end.
	/// </summary>
	[AutomationActivityTest]
	public class Test_DecodableBooks__ReadOnYourOwn : Switcher
	{
        /// <summary>
        /// Minimum gap in milliseconds, measured from _clickTimer, before ProcessPage releases the
        /// mouse in sub-states -3 and -2.
        /// </summary>
        private const int MinWaitBetweenClicks = 50;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private readonly IAutomationDetector _automationDetector;

        /// <summary>
        /// Holds -1 until the first state handler copies StateManager.Interaction into it.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is cleared by failed or unknown image compares, bolded non-glossary
        /// words, unused glossary words and glossary-box timeouts. It is also replaced by the
        /// return value of VerifyFlowAtEnd, which receives the current value.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Counts the screenshots taken, naming them Page-0, Page-1 and so on. ScreenshotDone
        /// advances it.
        /// </summary>
        private int _pageNum = 0;
        private string _imageBeingCompared;
        private string _imageName;
        /// <summary>
        /// Position in _wordList of the next word to click. It advances when the page raises a
        /// word-click event or when ClickOnWord skips a token that cleans to empty. The decodable
        /// flow resets it to 0 when it leaves a page.
        /// </summary>
        private int _wordIndex = 0;
        private List<string> _wordList;
        /// <summary>
        /// Maps each lower-cased page token to the number of times it has been clicked on the
        /// current page, so a repeated word is clicked at its next occurrence.
        /// </summary>
        private Dictionary<string, int> _playedWordList = new Dictionary<string, int>();
        /// <summary>
        /// Number of word audios still expected on the current decodable page. It is set to the
        /// spoken-word count, and Value_Stopped decrements it once per playback.
        /// </summary>
        private int _audioLeftToPlay = 0;
        private int _wordCount = 0;
        /// <summary>
        /// Set on the Let's Go decodable interaction. Together with _letsGoAudioPlayed it holds
        /// back word clicks until the timeout audio has stopped.
        /// </summary>
        private bool _lastPage = false;
        private bool _letsGoAudioPlayed = false;
        /// <summary>
        /// Position in _glossaryList of the next glossary word to open on a readable page.
        /// </summary>
        private int _glossaryIndex = 0;
        /// <summary>
        /// _glossaryWords holds the lower-cased glossary keys of the current page, and
        /// _glossaryList holds those actually found in the page text. _glossaryWordValidationList
        /// is never cleared, so it records across all pages whether each key was opened.
        /// </summary>
        private List<string> _glossaryWords = new List<string>();
        private List<string> _glossaryList = new List<string>();
        private Dictionary<string, bool> _glossaryWordValidationList = new Dictionary<string, bool>();
        /// <summary>
        /// Time of the last word click made through ClickOnWord, also stamped when
        /// ReadGlossaryBoxReadables reaches interaction 6. ProcessPage measures its 50 ms and
        /// ten-second limits from it.
        /// </summary>
        private DateTime _clickTimer = new DateTime(1970, 1, 1);
        private readonly IDateTime _timer;
        /// <summary>
        /// The 1970-01-01 value is a sentinel meaning not started. ProcessPage sub-state 3 compares
        /// against it to start its two-second wait only once, and sub-state -3 puts it back.
        /// </summary>
        private DateTime _waitTimer = new DateTime(1970, 1, 1);

        //for page turn, usually there is a wait time that let the idle/auto animations happen
        int _pageTurnWaitTime = 8000; //8secs is the default value before the "dust-particle" show up
        /// <summary>
        /// Set only by LetsGoReadableRAS. It makes ProcessPage skip the page turn and go on to
        /// final verification.
        /// </summary>
        private bool _finalPage = false;
        private int _count = 0;//To count how many images got compared
        /// <summary>
        /// Stamped when a readable interaction begins; ProcessPage turns the page only once
        /// _pageTurnWaitTime milliseconds have passed since then.
        /// </summary>
        private DateTime _pageTurnStartTime;
        /// <summary>
        /// Stripped from both ends of a multi-word glossary window before comparing, so "ice
        /// cream!" compares equal to "ice cream".
        /// </summary>
        private char[] charsToTrim = { ' ', '[', ':', ';', '!', '?', ',', '.', '\"', ']', '-', '\'' };
        /// <summary>
        /// Glossary keys that are never searched for on a page or checked as used.
        /// </summary>
        private string[] wordsToIgnore = { "FrenchAdj", "FrenchNoun" };

        /// <summary>
        /// Registers this test with the automation and fills _automation.Flow with the expected
        /// states, each written as the state number followed by ".0".
        /// </summary>
        public Test_DecodableBooks__ReadOnYourOwn(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IPreviousActivityData previousActivityData, IAutomationDetector automationDetector)
			: base(dependencies, dateTime, previousActivityData)
		{
			_automation = auto;
            _logger = dependencies.Logger;
            _timer = dateTime;
            _automation.SetupAutomation(this);
            _automationDetector = automationDetector;

            _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.InitializationState));

            // Data sets 62 and below expect the decodable states, and every higher data set
            // expects the readable ones, including 1001.
            if (DataSet <= 62)
            {
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.IntroDecodableRAS));
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.DisplayCoverDecodableRAS));
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.ModelThoughtsDecodableRAS));
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.ReadPageDecodableRAS));
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.LetsGoDecodableRAS));
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.ClickedWordDecodableRAS));
            }
            else
            {
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.IntroReadableRAS));
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.DisplayCoverReadableRAS));
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.ModelThoughtsReadableRAS));
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.ReadPageReadableRAS));
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.LetsGoReadableRAS));
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.ReadGlossaryBoxReadables));

            }

            // Only data set 1001 appends the two glossary tutorial states after the readable list.
            if (DataSet == 1001)
            {
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.GlossaryWordTutorialReadable));
                _automation.Flow.Add(string.Format("{0}.0", (int)WordLookupState.GlossaryBoxTutorialReadable));
            }
        }

        /// <summary>
        /// Hands the base InitializationState to EmptyAutomationState together with the current
        /// state and interaction. The other states that need no clicks use the same pattern.
        /// </summary>
        [State((int)WordLookupState.InitializationState)]
        public void InitializationState()
        {
            _automation.EmptyAutomationState(base.InitializationState, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Every state override follows one pattern. If the automation asks to end the activity,
        /// LetsGo is called and nothing else runs. Otherwise the base state runs inside its own
        /// try, so its errors are logged as activity errors without skipping the automation step,
        /// and errors in the automation step are logged separately.
        /// </summary>
        [State((int)WordLookupState.IntroDecodableRAS)]
        public void IntroDecodableRAS()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IntroDecodableRAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // IsShowing is nullable, and null is treated as not showing.
                        if (UtilBar.IsShowing ?? false)
                        {
                            UtilBar.Disable();
                        }
                        // Interaction 0 of decodable mode also initializes graphics and English
                        // audio that this mode does not otherwise use.
                        AccountForSpecialIGraphicFilesThatAreNotUsedInCertainModes();
                        AccountForSpecialAudioFilesThatAreNotUsedInCertainModes();
                        break;
                }
            }
            catch(Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        //Must be called for Decodable Mode
        //does NOT need to be called for Readable Mode
        void AccountForSpecialAudioFilesThatAreNotUsedInCertainModes()
        {
            // Selects English audio keys whose lower-cased name contains "booster_" or whose name
            // contains "readable" in exactly that case. For example, a key named "Readable_intro"
            // passes neither test.
            var boosterKeys =                
                from key in MediaSet.Audios.Keys
                where ((key.Name.ToLower().Contains("booster_") || key.Name.Contains("readable")) && key.Language == Language.English)
                select key;
            var specialAudioFiles = boosterKeys;
            foreach (var audioLookup in specialAudioFiles)
            {
                // In GUI mode nothing is initialized. Otherwise each selected key is initialized
                // as optional audio.
                if (!_automationDetector.IsGUIMode)
                    InitializeAudio(audioLookup.Name, Imagine.Interface.Enum.AudioType.Audio, AudioRequirement.Optional, true);
            }
        }
        /// <summary>
        /// Initializes graphic keys that contain "clue_icon" or "Readable" and the twelve exact
        /// play, record, replay and stop button names, which are matched by list membership rather
        /// than by substring. For data sets 54 and below it also initializes keys containing
        /// "defbox" or "glossary_". Nothing is initialized in GUI mode.
        /// </summary>
        void AccountForSpecialIGraphicFilesThatAreNotUsedInCertainModes()
        {
            var buttonPanelMediaNames = new List<string>()
            {
                "Play_Down",
                "Play_Rollover",
                "Play_Up",

                "Record_Down",
                "Record_Rollover",
                "Record_Up",

                "Replay_Down",
                "Replay_Rollover",
                "Replay_Up",

                "Stop_Down",
                "Stop_Rollover",
                "Stop_Up"
            };

            //Tutorial in Decodable, Readable or Predictable - clue_icon is what is usually shown on hover
            var onHoverKeys =
                from key in MediaSet.Graphics.Keys
                where (key.Contains("clue_icon") || buttonPanelMediaNames.Contains(key) || key.Contains("Readable"))
                select key;
            var specialGhraphicFiles = onHoverKeys;

            foreach (var graph in specialGhraphicFiles)
            {
                if (!_automationDetector.IsGUIMode)
                    InitializeGraphic(graph, null, false, true);
            }

            //defbox_background - special icon for the book definition box - not used in the lower data sets
            Func<string, bool> isDefBoxOrGlossaryAndReadables = key => (key.Contains("defbox") || key.Contains("glossary_")) && DataSet <= 54;
            // The lambda checks DataSet for every key, so above 54 this query is empty and the
            // loop below does nothing.
            var defboxKey =
                from key in MediaSet.Graphics.Keys
                where isDefBoxOrGlossaryAndReadables(key)
                select key;

            foreach (var graph in defboxKey)
            {
                if (!_automationDetector.IsGUIMode)
                    InitializeGraphic(graph, null, false, true);
            }
        }

        /// <summary>
        /// The cover needs no automation action, so only the base state runs.
        /// </summary>
        [State((int)WordLookupState.DisplayCoverDecodableRAS)]
        public void DisplayCoverDecodableRAS()
        {
            _automation.EmptyAutomationState(base.DisplayCoverDecodableRAS, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Interaction 7 resets the sub-state to 0. Interaction 8 then moves from 0 to 1, takes a
        /// screenshot in 1, and in 2 or -2 asks PageTurn for a turn, passing -2.
        /// </summary>
        [State((int)WordLookupState.ModelThoughtsDecodableRAS)]
        public void ModelThoughtsDecodableRAS()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                
                try
                {
                    base.ModelThoughtsDecodableRAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 7:
                        _automation.State = 0;
                        break;
                    case 8:
                        switch (_automation.State)
                        {
                            case -2:
                                _automation.Controller.PageTurn(PageSprite, this, _automation, -2);
                                break;
                            case 0:
                                _automation.State += 1;
                                break;
                            // While the fingerSwipe graphic is on screen this case does nothing,
                            // so the screenshot waits for the graphic to disappear.
                            case 1:
                                if (!_automation.Controller.IsOnScreen(Graph["fingerSwipe"]))
                                    TakeScreenshot();
                                break;
                            case 2:
                                _automation.Controller.PageTurn(PageSprite, this, _automation, -2);
                                break;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Reads a decodable page by clicking each spoken word in turn and waiting for its audio
        /// before clicking the next.
        /// </summary>
        [State((int)WordLookupState.ReadPageDecodableRAS)]
        public void ReadPageDecodableRAS()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ReadPageDecodableRAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 6 captures the page tokens and hooks the click handler. Removing
                    // the handler first keeps a single subscription even when this runs again, so
                    // one click never advances _wordIndex twice.
                    case 6:
                        _automation.State = 0;
                        _wordList = Page.GetWords();
                        Page.WordMouseLeftButtonClick -= Page_WordMouseLeftButtonClick;
                        Page.WordMouseLeftButtonClick += Page_WordMouseLeftButtonClick;
                        break;
                    case 7:
                        // Interaction 7 sub-states: 0 goes to 1, 1 screenshots and counts words, 2
                        // clicks the next word and sets -2, -2 waits for the click and audio, and
                        // 3 turns the page or finishes on the last page.
                        switch (_automation.State)
                        {
                            case -3:
                                _automation.Controller.PageTurn(PageSprite, this, _automation, -3);
                                break;
                            // Sub-state -2 first releases any click still in progress. It then
                            // waits while word audio remains, moves to 3 once every word has been
                            // clicked, and otherwise goes back through PreviousState.
                            case -2:
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _automation.Controller.ReleaseMouseButton(MouseButton.Left, true);
                                    break;
                                }
                                if (_audioLeftToPlay != 0)
                                    break;
                                if (_wordIndex >= _wordCount)
                                {
                                    _automation.State = 3;
                                    break;
                                }
                                _automation.PreviousState();
                                break;
                            case 0:
                                _automation.State += 1;
                                break;
                            case 1:
                                if (!_automation.Controller.IsOnScreen(Graph["fingerSwipe"]))
                                    TakeScreenshot();

                                // Counts the tokens that will be spoken: any token longer than one
                                // character, or a single character that is not punctuation. For
                                // ["Hi", "!", "I", "."] both counters become 2, and
                                // _playedWordList gets the keys "hi", "!", "i" and "." at 0.
                                _audioLeftToPlay = 0;
                                _wordCount = 0;
                                _playedWordList.Clear();
                                foreach (var str in _wordList)
                                {
                                    if (!_playedWordList.ContainsKey(str.ToLower()))
                                        _playedWordList.Add(str.ToLower(), 0);

                                    if (str.Length > 1)
                                    {
                                        _wordCount++;
                                        _audioLeftToPlay++;
                                    }
                                    else if (!char.IsPunctuation(str[0]))
                                    {
                                        _wordCount++;
                                        _audioLeftToPlay++;
                                    }
                                }
                                break;
                            case 2:
                                ClickOnWord(-2);
                                break;
                            // On the last page, Let's Go is pressed only once the nav bar enables
                            // it, and until then this case repeats.
                            case 3:
                                if (!_lastPage)
                                    _automation.Controller.PageTurn(PageSprite, this, _automation, -3);
                                else if (NavBar.IsButtonEnabled(NavBarButton.LetsGo))
                                    LetsGo();
                                break;
                            // Sub-state 4 only waits for Let's Go to become enabled and presses
                            // it.
                            case 4:
                                if (NavBar.IsButtonEnabled(NavBarButton.LetsGo))
                                    LetsGo();
                                break;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Runs the same word-reading cycle as ReadPageDecodableRAS on the Let's Go interaction,
        /// but ends through AutomationLetsGo instead of LetsGo.
        /// </summary>
        [State((int)WordLookupState.LetsGoDecodableRAS)]
        public void LetsGoDecodableRAS()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                
                try
                {
                    base.LetsGoDecodableRAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 1 marks this as the last page and listens for the end of the
                    // "timeout" audio, and ClickOnWord does nothing until that audio has stopped.
                    case 1:
                        AudioList["timeout"].Stopped +=
                            Test_DecodableBooks__ReadOnYourOwn_Stopped;
                        _lastPage = true;
                        break;
                    case 2:
                        switch (_automation.State)
                        {
                            case -3:
                                _automation.Controller.PageTurn(PageSprite, this, _automation, -3);
                                break;
                            case -2:
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _automation.Controller.ReleaseMouseButton(MouseButton.Left, true);
                                    break;
                                }
                                if (_audioLeftToPlay != 0)
                                    break;
                                if (_wordIndex >= _wordCount)
                                {
                                    _automation.State = 3;
                                    break;
                                }
                                _automation.PreviousState();
                                break;
                            case 0:
                                _automation.State += 1;
                                break;
                            case 1:
                                if (!_automation.Controller.IsOnScreen(Graph["fingerSwipe"]))
                                    TakeScreenshot();

                                _audioLeftToPlay = 0;
                                _wordCount = 0;
                                _playedWordList.Clear();
                                foreach (var str in _wordList)
                                {
                                    if (!_playedWordList.ContainsKey(str.ToLower()))
                                        _playedWordList.Add(str.ToLower(), 0);

                                    if (str.Length > 1)
                                    {
                                        _wordCount++;
                                        _audioLeftToPlay++;
                                    }
                                    else if (!char.IsPunctuation(str[0]))
                                    {
                                        _wordCount++;
                                        _audioLeftToPlay++;
                                    }
                                }
                                break;
                            case 2:
                                ClickOnWord(-2);
                                break;
                            case 3:
                                if (!_lastPage)
                                    _automation.Controller.PageTurn(PageSprite, this, _automation, -3);
                                else if (NavBar.IsButtonEnabled(NavBarButton.LetsGo))
                                    _automation.AutomationLetsGo(this);
                                break;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }

        }

        /// <summary>
        /// Fires when the "timeout" audio stops and sets the flag that lets ClickOnWord click on
        /// the last page.
        /// </summary>
        private void Test_DecodableBooks__ReadOnYourOwn_Stopped(object sender, AudioEventArgs e)
        {
            _letsGoAudioPlayed = true;
        }

        /// <summary>
        /// Segmented setup needs no automation action, so only the base state runs.
        /// </summary>
        [State((int)WordLookupState.SegmentedSetupDecodableRAS)]
        public void SegmentedSetupDecodableRAS()
        {
            _automation.EmptyAutomationState(base.SegmentedSetupDecodableRAS, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Runs after a word click. It hooks the end of the word's audio and keeps clicking until
        /// every spoken word has played, then turns the page or, on the last page, finishes the
        /// test.
        /// </summary>
        [State((int)WordLookupState.ClickedWordDecodableRAS)]
        public void ClickedWordDecodableRAS()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                
                try
                {
                    base.ClickedWordDecodableRAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // The Stopped handler is added only while the sub-state is -2, meaning a click
                    // from ClickOnWord is pending, and only if a "word" audio exists. The handler
                    // removes itself when it fires.
                    case 2:
                        if (_automation.State == -2 && AudioList.ContainsKey("word"))
                        {
                            AudioList["word"].Stopped += Value_Stopped;
                            _logger.Info("Added: " + AudioList["word"].AudioName);
                        }
                        break;
                    case 3:
                        switch (_automation.State)
                        {
                            case -3:
                                _automation.Controller.PageTurn(PageSprite, this, _automation, -3);
                                break;
                            case -2:
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _automation.Controller.ReleaseMouseButton(MouseButton.Left, true);
                                    break;
                                }
                                if (_audioLeftToPlay != 0)
                                    break;
                                if (_wordIndex >= _wordCount)
                                {
                                    _automation.State = 3;
                                    break;
                                }
                                _automation.PreviousState();
                                break;
                            case 0:
                            case 1:
                                _automation.State += 1;
                                break;
                            // Sub-state 2 clicks the next word while audio remains. Once
                            // _audioLeftToPlay reaches 0, it moves to 3 if every word was clicked
                            // and otherwise steps back through PreviousState.
                            case 2:
                                _logger.Info("Audios left: " + _audioLeftToPlay);
                                if (_audioLeftToPlay == 0)
                                {
                                    if (_wordIndex >= _wordCount)
                                    {
                                        _automation.State = 3;
                                        break;
                                    }
                                    _automation.PreviousState();
                                    break;
                                }
                                ClickOnWord(-2);
                                break;
                            // On any page but the last this turns the page. On the last page it
                            // folds VerifyFlowAtEnd into _passed and goes to 4. Either way
                            // _wordIndex restarts at 0 for the next page.
                            case 3:
                                if (!_lastPage)
                                    _automation.Controller.PageTurn(PageSprite, this, _automation, -3);
                                else
                                {
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State += 1;
                                }
                                _wordIndex = 0;
                                break;
                            // Sub-state 4 posts the accumulated pass flag, and sub-state 5 then
                            // presses Let's Go once the nav bar enables it.
                            case 4:
                                _automation.PostFinalResult(_passed);
                                _automation.State += 1;
                                break;
                            case 5:
                                if (NavBar.IsButtonEnabled(NavBarButton.LetsGo))
                                    _automation.AutomationLetsGo(this);
                                break;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }

        }

        /// <summary>
        /// The readable intro verifies the flow and hides the utility bar on interaction 0, and it
        /// does none of the media setup of the decodable intro.
        /// </summary>
        [State((int)WordLookupState.IntroReadableRAS)]
        public void IntroReadableRAS()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IntroReadableRAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        //The Navbar is not readable after the intro dialog
                        if (UtilBar.IsShowing ?? false)
                            UtilBar.Disable();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// The readable cover needs no automation action, so only the base state runs.
        /// </summary>
        [State((int)WordLookupState.DisplayCoverReadableRAS)]
        public void DisplayCoverReadableRAS()
        {
            _automation.EmptyAutomationState(base.DisplayCoverReadableRAS, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Interaction 0 starts the page-turn clock that ProcessPage compares with
        /// _pageTurnWaitTime, and every interaction above 6 is handed to ProcessPage.
        /// </summary>
        [State((int)WordLookupState.ModelThoughtsReadableRAS)]
        public void ModelThoughtsReadableRAS()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ModelThoughtsReadableRAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _pageTurnStartTime = _dateTime.Now;
                        break;
                    default:
                        if (_currentInteraction > 6)
                        {
                            ProcessPage();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        //This state needs to click on the * and - on the readable screen, and pass only processes the dialogue once.  This verifies the dialogue is not processed but still clicks on the glossary word.
        [State((int)WordLookupState.ReadPageReadableRAS)]
        public void ReadPageReadableRAS()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ReadPageReadableRAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    // Resetting the sub-state to 0 makes ProcessPage start this page at its first
                    // step.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _automation.State = 0;
                        break;

                    // Interaction 4 works out which glossary words appear on this page. Keys not
                    // in wordsToIgnore are lower-cased into _glossaryWords, and keys not yet seen
                    // enter the validation list as unused. Keys already present keep their value,
                    // so a word opened on an earlier page stays marked.
                    case 4:
                        _glossaryList.Clear();
                        _glossaryWords.Clear();
                        foreach (var str in GlossaryWords)
                        {
                            if (!wordsToIgnore.Contains(str.Key))
                            {
                                _glossaryWords.Add(str.Key.ToLower());
                                if (_glossaryWordValidationList.ContainsKey(str.Key.ToLower()) == false)
                                {
                                    _glossaryWordValidationList.Add(str.Key.ToLower(), false);
                                }
                            }
                        }

                        // Joins the page tokens with spaces, reattaches commas, question marks and
                        // exclamation marks to the word before them, and lower-cases the result.
                        // For example, the tokens ["Hi", ",", "Sam", "!"] become "hi, sam!".
                        var tempString = string.Join(" ", Page.GetWords().ToArray());
                        if (tempString.Contains(" , "))
                        {
                            tempString = tempString.Replace(" , ", ", ");
                        }
                        if (tempString.Contains(" ?"))
                        {
                            tempString = tempString.Replace(" ?", "?");
                        }
                        if (tempString.Contains(" !"))
                        {
                            tempString = tempString.Replace(" !", "!");
                        }
                        tempString = tempString.ToLower().ToString();


                        // Each glossary word is used as a regular-expression pattern against the
                        // whole text as a first filter. That test also matches inside longer
                        // words, so the checks below decide whether the word is really present.
                        for (var i = 0; i < _glossaryWords.Count; i++)
                        {
                            if (Regex.IsMatch(tempString, _glossaryWords[i]))
                            {
                                // Multi-word entries slide a window of the same number of
                                // space-separated tokens across the text, tidy its punctuation,
                                // trim charsToTrim from both ends and require an exact match. For
                                // "ice cream" in "we ate ice cream!", the window "ice cream!"
                                // trims to "ice cream" and the entry is added once.
                                if (_glossaryWords[i].Contains(" "))
                                {
                                    int numberOfWords = Regex.Split(_glossaryWords[i], " ").Length;
                                    string[] splitStringArray = Regex.Split(tempString, " ");
                                    for (int j = 0; j <= splitStringArray.Length - numberOfWords; j++)
                                    {
                                        string tempWord = string.Join(" ", splitStringArray, j, numberOfWords);
                                        if (tempWord.Contains(" ,"))
                                        {
                                            tempWord = tempWord.Replace(" ,", ", ");
                                        }
                                        if (tempWord.Contains(" ?"))
                                        {
                                            tempWord = tempWord.Replace(" ?", "?");
                                        }
                                        if (tempWord.Contains(" !"))
                                        {
                                            tempWord = tempWord.Replace(" !", "!");
                                        }
                                        tempWord = tempWord.Trim(charsToTrim);

                                        if (_glossaryWords[i].ToLower().ToString() == tempWord.ToLower().ToString())
                                        {
                                            _glossaryList.Add(_glossaryWords[i]);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // A single word must equal one page token exactly, ignoring
                                    // case, and no punctuation is stripped from the token in this
                                    // branch.
                                    for (int j = 0; j < Page.GetWords().Count; j++)
                                    {
                                        if (_glossaryWords[i].ToLower().ToString() == Page.GetWords()[j].ToLower().ToString())
                                        {
                                            _glossaryList.Add(_glossaryWords[i]);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // Restarts the glossary walk that ProcessPage sub-state 2 performs.
                        _glossaryIndex = 0;
                        break;

                    // Interaction 7 starts the page-turn clock, and interaction 8 runs
                    // ProcessPage.
                    case 7:
                        _pageTurnStartTime = _dateTime.Now;
                        break;
                    case 8:
                        ProcessPage();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Interaction 0 starts the page-turn clock. Interaction 2 marks the final page, so
        /// ProcessPage sub-state 4 goes on to verification instead of turning the page.
        /// </summary>
        [State((int)WordLookupState.LetsGoReadableRAS)]
        public void LetsGoReadableRAS()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.LetsGoReadableRAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _pageTurnStartTime = _dateTime.Now;
                        break;
                    case 2:
                        _finalPage = true;
                        ProcessPage();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }

        }

        /// <summary>
        /// Readable segmented setup needs no automation action, so only the base state runs.
        /// </summary>
        [State((int)WordLookupState.SegmentedSetupReadableRAS)]
        public void SegmentedSetupReadableRAS()
        {
            _automation.EmptyAutomationState(base.SegmentedSetupReadableRAS, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// On interaction 5 each call either clicks the word "entrance" or, if the left button is
        /// still down, releases it, so press and release alternate across calls.
        /// </summary>
        [State((int)WordLookupState.GlossaryWordTutorialReadable)]
        public void GlossaryWordTutorialReadable()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.GlossaryWordTutorialReadable();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        if (!_automation.Controller.IsMouseButtonPressed(MouseButton.Left))
                            ClickOnWord("entrance");
                        else
                            _automation.Controller.ReleaseMouseButton(MouseButton.Left);    
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Interaction 6 closes the tutorial glossary box the same way, clicking its close button
        /// on one call and releasing the button on a later one.
        /// </summary>
        [State((int)WordLookupState.GlossaryBoxTutorialReadable)]
        public void GlossaryBoxTutorialReadable()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.GlossaryBoxTutorialReadable();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 6:
                        if (!_automation.Controller.IsMouseButtonPressed(MouseButton.Left))
                            _automation.Controller.ClickOnSprite(test_glossaryBox.CloseButton);
                        else
                            _automation.Controller.ReleaseMouseButton(MouseButton.Left);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Interaction 6 stamps both the click timer and the page-turn clock, and interaction 7
        /// hands the rest of the page to ProcessPage.
        /// </summary>
        [State((int)WordLookupState.ReadGlossaryBoxReadables)]
        public void ReadGlossaryBoxReadables()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ReadGlossaryBoxReadables();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 6:
                        _clickTimer = _timer.Now;
                        _pageTurnStartTime = _dateTime.Now;
                        break;
                    case 7:
                        ProcessPage();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }

        }

        //make sure there is a timeout delay before trying to turn the page.
        void ProcessPage()
        {

            // This is the readable-page sub-state machine, and it advances at most one step per
            // call. The usual path is 0, then 1 for the screenshot (-1 while pending), 2 to open
            // the next glossary word (-2), 3 to wait and close the box (-3), and back to 2. When
            // the list is used up, 4 turns the page, or on the final page 5 verifies, 6 posts the
            // result and 7 presses Let's Go.
            switch (_automation.State)
            {
                case -4: //turning page
                    UtilBar.Disable();
                     var _pageTimer = _dateTime.Now - _pageTurnStartTime;

                    // With the 8000 ms default, a page whose clock started five seconds ago is
                    // left alone, and after 8.1 seconds the turn is requested.
                    if (_pageTimer.TotalMilliseconds > _pageTurnWaitTime)
                    {
                        _logger.Info("Turning page.");
                        _automation.Controller.PageTurn(PageSprite, this, _automation, -4);
                    }
                    break;

                case -3: //clicking on word
                    {
                        //Modified to give it a little bit of time in-between clicks
                        var _clickTime = _timer.Now - _clickTimer;

                        // Acts only after MinWaitBetweenClicks has passed since the last word
                        // click and while a click is in progress. It then releases the mouse,
                        // returns to 2 for the next glossary word, and resets _waitTimer to its
                        // sentinel so the next close waits afresh.
                        if (_clickTime.TotalMilliseconds > MinWaitBetweenClicks && _automation.Controller.IsProcessingClick)
                        {

                            _automation.Controller.ReleaseMouseButton(MouseButton.Left, false);
                            _automation.State = 2;
                            _waitTimer = new DateTime(1970, 1, 1);
                        }
                        break;
                    }
                case -2: //clicking on word(Close the Glossary box)
                    {
                        var _clickTime = _timer.Now - _clickTimer;

                        // After a glossary word is opened, once 50 ms have passed and a click is
                        // in progress, this releases the button, advances _glossaryIndex and moves
                        // to 3 to close the box.
                        if (_clickTime.TotalMilliseconds > MinWaitBetweenClicks && _automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(MouseButton.Left, true);
                            _glossaryIndex++;
                            _automation.State = 3;
                        }
                        break;
                    }
                // Stays here until ScreenshotDone changes the sub-state, and each call meanwhile
                // logs and increments _count.
                case -1: // Screenshot
                    _logger.Info("Doing Imagecompare: " + _count++);
                    break;
                case 0: //opening definition box
                    _automation.State += 1;
                    break;

                case 1:
                    if (!_automation.Controller.IsOnScreen(Graph["fingerSwipe"]))
                        TakeScreenshot();
                    break;

                #region Below states are used to each word in the page

                // An empty list or a used-up index both go to 4. Otherwise the current word is
                // clicked, with ClickOnWord setting -2 when it actually clicks, and the word is
                // marked as used in the validation list.
                case 2: //Click on words in the glossary list
                    if (_glossaryList.Count == 0)
                    {
                        _automation.State = 4;
                    }
                    else if (_glossaryIndex >= _glossaryList.Count)
                    {
                        _automation.State = 4;
                    }
                    else
                    {
                        _logger.Info("Opening GlossaryBox for \"" + _glossaryList[_glossaryIndex] + "\"");
                        ClickOnWord(-2, _glossaryList[_glossaryIndex]);
                        var tempString = _glossaryList[_glossaryIndex];
                        listofWordsToValidate(tempString.ToLower());
                    }
                    break;
                case 3: //close the glossary box

                    // The first call after a reset stamps the start of a two-second wait. Once two
                    // seconds have passed, the close button is clicked and the sub-state becomes
                    // -3.
                    if (_waitTimer == new DateTime(1970, 1, 1))
                    {
                        _waitTimer = _timer.Now;
                    }
                    var time = _timer.Now - _waitTimer;

                    if (time.TotalSeconds > 2)
                    {
                        _logger.Info("Close GlossaryBox");
                        _automation.State = -3;
                        _automation.Controller.ClickOnSprite(test_glossaryBox.CloseButton);
                    }

                    // A separate ten-second limit is measured from the last word click. If it is
                    // exceeded, the word is logged as unclickable, the test fails, the button is
                    // released and the walk moves on. Sub-state -2 already advanced
                    // _glossaryIndex, so the word just opened sits at _glossaryIndex - 1.
                    var _waitTimer2 = _timer.Now - _clickTimer;
                    if (_waitTimer2.TotalMilliseconds > 10000)
                    {
                        _logger.Error("Unable to click on \"" + _glossaryList[_glossaryIndex - 1] + "\"  Moving ON.");
                        _passed = false;
                        _automation.Controller.ReleaseMouseButton(MouseButton.Left, true);
                        _glossaryIndex++;
                        _automation.State = 2;
                    }
                    break;
                #endregion

                // Turns the page once _pageTurnWaitTime has passed on the clock. On the final page
                // it skips straight to 5 instead.
                case 4: //turning the page
                    if (!_finalPage)
                    {
                        UtilBar.Disable();
                        if ((_dateTime.Now - _pageTurnStartTime).TotalMilliseconds > _pageTurnWaitTime)
                        {
                            _logger.Info("Turn title page.");
                            _automation.Controller.PageTurn(PageSprite, this, _automation, -4);
                        }
                        
                    }
                    else
                    {
                        _automation.State += 1;
                    }
                    break;
                // Acts only on the final page and once no HTTP request is pending. It folds
                // VerifyFlowAtEnd into _passed, then fails the test for any glossary word that was
                // never opened on any page.
                case 5: //Validates the glossary word list
                    if (!_automation.IsHTTPProcessing)
                    {
                        if (_finalPage)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            checkGlossaryWordValidationList();
                            _automation.State += 1;
                        }
                    }
                    break;
                case 6: //Shows verification image in Automation VTS
                    _automation.PostFinalResult(_passed);
                    _automation.State += 1;
                    break;
                case 7: //Goes to Automation Lets Go 
                        _automation.AutomationLetsGo(this);
                    break;
            }
        }

        //This method will click a word in the interaction state.
        //Some of the words in the page text have punctuation.  Ex. "Hi!", These pieces of punctuation should be
        //Removed before clicking on the word.
        void ClickOnWord(int processState, string word = null)
        {
            // Without an explicit word, the next token of _wordList is trimmed and stripped of !,
            // ?, commas and double quotes. A lone "." then becomes empty, and <b> and </b> tags
            // are removed. For "Hi!" the click target becomes "Hi".
            var tempWord = word;
            if (word == null)
            {
                tempWord = Regex.Replace(_wordList[_wordIndex].Trim(), "[!?,\"]", string.Empty);
            }
            if (tempWord.Contains(".") && tempWord.Length == 1)
            {
                tempWord = string.Empty;
            }
            if (tempWord.Contains("<b>"))
            {
                tempWord = Regex.Replace(tempWord, "<b>", string.Empty);
                tempWord = Regex.Replace(tempWord, "</b>", string.Empty);
            }

            // On the last decodable page nothing is clicked until the Let's Go timeout audio has
            // stopped. The caller's sub-state is left unchanged, so it tries again on its next
            // call.
            if (_lastPage && !_letsGoAudioPlayed)
            {
                return;
            }

            // A repeated word is clicked at its next occurrence: the second time "the" is clicked
            // on a page, its counter reaches 2 and occurrence 2 is passed. Words not in
            // _playedWordList, such as glossary phrases, use occurrence 1. After the click,
            // _clickTimer is stamped and the sub-state becomes processState.
            if (!string.IsNullOrEmpty(tempWord))
            {
                var instanceInSentence = 1;
                _logger.Info("Getting word: (" + tempWord + ") Index: " + _wordIndex + " Instance in sentence: "
                             + instanceInSentence);
                if (_playedWordList.ContainsKey(tempWord.ToLower()))
                {
                    _playedWordList[tempWord.ToLower()]++;
                    instanceInSentence = _playedWordList[tempWord.ToLower()];
                }
                ClickOnWord(tempWord, instanceInSentence);

                _clickTimer = _timer.Now;
                _automation.State = processState;
            }
            else
            {
                // An empty token is skipped by advancing _wordIndex without a click, and the
                // sub-state stays as it was.
                _wordIndex++;
            }
        }

        /// <summary>
        /// Will click on a word.
        /// </summary>
        /// <param name="word"></param>
        /// <param name="occurrence"></param>
        public void ClickOnWord(string word, int occurrence = 1)
        {
            // Clicks the centre of the first rectangle returned for this word and occurrence. When
            // a phrase spans several rectangles, only the first is clicked, and the last appears
            // only in the verbose log.
            var rects = Page.GetWordRects(word, occurrence);

            var centerX = rects[0].Center.X;
            var centerY = rects[0].Center.Y;
            var point = new Point(centerX, centerY);

            if (UtilBar.IsShowing ?? false)
            {
                UtilBar.Disable();
            }
            if (_automation.Verbose)
            {
                _logger.Info("Trying to click on: \"" + word + "\" Beginning: " + rects[0].TopLeft + " Ending: " +
                     rects[rects.Length-1].TopRight + " Clicking at: " + point);
            }
            _automation.Controller.ClickOnPoint(point);
        }

        //Used for debuging if a word is appearing bolded when it should not be bolded
        private void CheckBold()
        {
            // Every word bolded at its first occurrence in a readable text element must match a
            // glossary word, with the page word used as a regular-expression pattern against each
            // entry. Any other bolded word is logged and fails the test, and the entries come from
            // the most recent glossary scan.
            foreach (var page in Page.ReadablePageElements)
            {
                if (page is ReadableTextPageElement)
                {

                    var page2 = page as ReadableTextPageElement;

                    if (page2.VisibleElement is IText)
                    {
                        var page3 = page2.VisibleElement as IText;

                        foreach (var word in Page.GetWords())
                        {
                            if (page3.IsBolded(word, 1))
                            {
                                var isInGlossary = false;
                                foreach (var glossaryWord in _glossaryWords)
                                {
                                    if (Regex.IsMatch(glossaryWord.ToLower(), word.ToLower()))
                                    {
                                        isInGlossary = true;
                                    }
                                }
                                if (!isInGlossary)
                                {
                                    _logger.Error("Bolded Word that is NOT in the glossary list: " + word);
                                    _passed = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Data sets above 1000 run CheckBold first. The sub-state becomes -1 so callers pause
        /// until ScreenshotDone, and only the 650 by 600 area at the origin is captured. If the
        /// capture throws, the sub-state goes back through PreviousState so the step can run again.
        /// </summary>
        private void TakeScreenshot()
        {
            //If data set is greater than 1000 then it will go on and check bold
            if (DataSet > 1000)
                CheckBold();

            _automation.State = -1;
            _imageName = "Page-" + _pageNum;

            _logger.Info("Taking screenshot: " + _imageName);
            try
            {
                // Added uRect, so that TakeScreenshot would just take the area that we need to look at, since delta for each screenshot is colossal.
                var usedBookRect = new UnityEngine.Rect(0, 0, 650, 600);
                _automation.TakeScreenshot(ScreenshotDone, usedBookRect);
            }
            catch (Exception exception)
            {
                _logger.Warning("Unable to take screenshot.. Retry: " + exception.Message);

                if (exception.InnerException != null)
                    _logger.Warning("InnerException: " + exception.InnerException.Message);

                _automation.PreviousState();
            }
        }

		/// <summary>
		/// Enables the page and user input, calls NavBar.LegacyShow(false), and starts the timeout
		/// manager with 10 * 60 * 1000 = 600,000.
		/// </summary>
		protected override void EnableInput()
		{
			Page.Enable();
			UserInput.Enable();
            NavBar.LegacyShow(false);
			TimeOutManager.Start(10 * 60 * 1000);
		}

        /// <summary>
        /// Makes a list of words to compare against  GlossaryWords, This is to make sure all glossary words are used in automation
        /// </summary>
        /// <param name="WordTocompare"></param>
        private void listofWordsToValidate(String WordTocompare)
        {
            // Marks a lower-cased glossary word as opened. A word missing from the list is only
            // logged and does not fail the test.
            if (_glossaryWordValidationList.ContainsKey(WordTocompare) == true)
            {
                _glossaryWordValidationList[WordTocompare] = true;
            }
            else
            {
                _logger.Error("   @@@@@@@  (" + WordTocompare + ") not found in the _glossaryWordValidationList  @@@@@@@  ");
            }
        }

        /// <summary>
        /// Fails the test for every glossary key still false and logs each one, and logs the keys
        /// that were used.
        /// </summary>
        private void checkGlossaryWordValidationList()
        {
            foreach (var str in _glossaryWordValidationList)
            {
                if (str.Value == false)
                {
                    _passed = false;
                    _logger.Error(" @@@  Glossary word(s) not used: " + str.Key);
                }
                else
                {
                    _logger.Info(" @@@  Glossary word(s) used: " + str.Key);
                }
            }

        }
        /// <summary>
        /// Runs when TakeScreenshot's capture completes. The image is sent for comparison with the
        /// activity name and data set, and ImageCompareDone receives the result later. The
        /// sub-state goes back through PreviousState and is then advanced by one, and the page
        /// counter moves on.
        /// </summary>
        private void ScreenshotDone(byte[] image)
        {
            if (_automation.Verbose)
            {
                _logger.Info("Screenshot Done");
            }
            var imageSuffixList = Regex.Split(this.ToString(), ".");
            // The suffix is the last piece of this object's split string form followed by
            // _imageName.
            List<string> imageSuffix = new List<string>() {imageSuffixList[imageSuffixList.Length-1] + _imageName};

            // Used only in log messages. For data set 12 and the first page it reads
            // "12-Page-0.png".
            _imageBeingCompared = DataSet + "-" + _imageName + ".png";
            _automation.CompareImage(image, imageSuffix, "DecodableBooks__ReadOnYourOwn", DataSet, ImageCompareDone,15, 0.5f);
            _automation.PreviousState();
            _automation.State += 1;
            _pageNum++;
        }

        /// <summary>
        /// Result strings are compared in lower case. Only "fail" and unrecognized results fail the
        /// test, while passes, new baselines, disabled comparisons and a missing server connection
        /// are just logged.
        /// </summary>
        private void ImageCompareDone(string result)
        {
            if (_automation.Verbose)
            {
                _logger.Info("Compare Image Done: " + result);
            }

            switch (result.ToLower())
            {
                case "pass":
                    _logger.Info("Image compare passed for (" + _imageBeingCompared + ")!");
                    break;
                case "fail":
                    _logger.Error("Image compare failed for (" + _imageBeingCompared + ")!");
                    _passed = false;
                    break;
                case "pass - new image saved":
                    _logger.Warning("New baseline image saved.");
                    break;
                case "disabled":
                case "screenshots disabled":
                    _logger.Info("Image compare disabled.");
                    break;
                case "not connected to automation server":
                    _logger.Info("Not Connected to Automation Server.");
                    break;
                default:
                    _logger.Error("Unknown result returned from ImageCompare: " + result);
                    _passed = false;
                    break;
            }
        }

        /// <summary>
        /// Fires when a clicked word's audio stops. It unhooks itself so each subscription handles
        /// one playback, steps the sub-state back through PreviousState, and lowers the count of
        /// audio left on the page.
        /// </summary>
        private void Value_Stopped(object sender, AudioEventArgs e)
        {
            _logger.Info("Played " + e.Audio.AudioName + " automation tag");
            e.Audio.Stopped -= Value_Stopped;
            _automation.PreviousState();
            _audioLeftToPlay--;
        }

        /// <summary>
        /// Advances _wordIndex for every word click the page reports, including the clicks this
        /// automation makes, and this is what moves ClickOnWord on to the next token.
        /// </summary>
        private void Page_WordMouseLeftButtonClick(object sender, TextBoxWordEventArgs args)
        {
            _logger.Info("Word Clicked by automation: " + args.Word);
            _wordIndex++;
        }
    }
}
