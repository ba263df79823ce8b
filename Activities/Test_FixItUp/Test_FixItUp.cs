/*
 * Plays the FixItUp activity automatically by wrapping each of its state handlers and then
 * stepping through a small state machine of its own in ProcessPage. Every handler follows the same
 * order: it checks whether the activity should end, records the current interaction, runs the base
 * handler, and calls ProcessPage only on that state's active interaction. ProcessPage keeps its
 * progress in _automation.State between calls. It first clicks the word bullets (a wrong one, then
 * the right one), then the affix and the underscored blanks. It then drags every word into the
 * paragraph hotspots twice, once onto wrong spots and once onto the right ones, before it verifies
 * the flow and posts the result. The fields below carry bullet positions, drag endpoints, the
 * word-to-blank map and click timestamps from one ProcessPage call to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.FixItUp;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Primitives;
using System.Text.RegularExpressions;

namespace Imagine.Activities.Test_FixItUp
{
    [AutomationActivityTest]    
    public partial class Test_FixItUp : FixItUp.FixItUp
    {
        #region Instance Variables

        /// <summary>
        /// Holds -1 until the first state handler runs. After that it holds the interaction read at
        /// entry to the latest handler, before the base handler had a chance to change it.
        /// </summary>
        private int _currentInteraction = -1;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Starts as true and is passed through VerifyFlowAtEnd in the VerifyingData step, so the
        /// posted result is whatever that call returns.
        /// </summary>
        private bool _passed = true;
        private IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Holds the screen position of each bullet character in WordText, in the left-to-right
        /// order the column sweep finds them. The Correct and IncorrectBullet steps index it with
        /// the 1-based CorrectBullet.
        /// </summary>
        private List<Point> _dot;
        /// <summary>
        /// Time of the latest blank or check-mark click. SettleTIme and Transition measure their
        /// waits from it.
        /// </summary>
        private DateTime _clickTime;
        private Dictionary<string, Boolean> flow = new Dictionary<string, Boolean>();
        /// <summary>
        /// Index into WordList of the word being dragged. It starts at its default of 0 and is
        /// reset to 0 before the second drag pass.
        /// </summary>
        private int _wordIndex;
        /// <summary>
        /// Where the current drag starts and where it should end. _startPoint is passed by ref to
        /// WalkToPoint, so the controller can move it along between calls.
        /// </summary>
        private Point _startPoint, _endPoint;
        /// <summary>
        /// Maps each blank's correct word, with punctuation stripped, to the order in which its
        /// blank appears in the paragraph.
        /// </summary>
        private Dictionary<string, int> CorrectPlacement = new Dictionary<string, int>();
        /// <summary>
        /// False during the first drag pass, which drops each word one hotspot off. Transition sets
        /// it to true so the second pass drops each word on its own hotspot.
        /// </summary>
        private bool _dropCorrect;
        /// <summary>
        /// Set to true when the word has only one bullet and the wrong-bullet click is skipped.
        /// </summary>
        private bool _skippedWordDot;
        #endregion

        public Test_FixItUp(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector, IParagraphWithHotspotsFactory hotspotsFactory)
            :
                base(dependencies, hotspotsFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Setup runs before the State and Flow assignments that follow, which act on the
            // automation that has just been set up.
            _automation.SetupAutomation(this, true);
            // The first ProcessPage call must find the bullet positions, because every click step
            // after it reads _dot.
            _automation.State = (int)autoState.GettingBullets;
            // Flow keys have the form "state.interaction", the same string ProcessPage builds.
            // Only pairs listed here, or "14.1" added later, are passed to VerifyFlow.
            _automation.Flow.Add(@"1.10", false);
            _automation.Flow.Add(@"2.4", true);
            _automation.Flow.Add(@"3.8", false);
            _automation.Flow.Add(@"4.6", false);
            _automation.Flow.Add(@"5.5", false);
            _automation.Flow.Add(@"6.0", false);
            _automation.Flow.Add(@"7.2", false);
            _automation.Flow.Add(@"8.0", false);
            _automation.Flow.Add(@"9.7", false);
            _automation.Flow.Add(@"10.3", false);
            _automation.Flow.Add(@"11.5", false);
            _automation.Flow.Add(@"12.6", true);
            _automation.Flow.Add(@"13.8", true);
            _dateTime = datetime;
            _automationDetector = automationDetector;
        }


        #region [State1] : Words Show up

        /// <summary>
        /// All the wrapped handlers share this shape. The base handler runs inside its own try, so
        /// an activity exception is logged as an activity error and the automation step still runs.
        /// Anything thrown by the automation itself reaches the outer catch and is logged as an
        /// automation error.
        /// </summary>
        [State((int)StateType.CHOPIT)]
        public new void ChopIt_State()
        {
            // Once the automation reports that the activity should end, the handler calls LetsGo
            // and returns, and neither the base handler nor ProcessPage runs.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // The interaction is captured before the base call. The switch below therefore
                // acts on the interaction the handler was entered with, even if the base handler
                // moves StateManager on.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.ChopIt_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)ChopItStateInteraction.ACTIVE:
                        ProcessPage(StateManager.State, _currentInteraction);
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

        #endregion

        #region [State2] : Wrong Guesses

        [State((int)StateType.WRONG_CHOPIT)]
        public new void WrongChop_State()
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
                    base.WrongChop_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {

                    case (int)WrongChopItStateInteraction.ACTIVE:
                        ProcessPage(StateManager.State, _currentInteraction);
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

        #endregion

        #region [State3] : Correct Guesses

        [State((int)StateType.RIGHT_CHOPIT)]
        public new void RightChop_State()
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
                    base.RightChop_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)RightChopItStateInteraction.ACTIVE:
                        ProcessPage(StateManager.State, _currentInteraction);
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

        #endregion

        #region [State4] : Meaning States
        [State((int)StateType.CHOOSE_PICMEANING)]
        public new void Meaning_State()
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
                    base.Meaning_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)ChoosePicMeaningInteraction.ACTIVE:
                        ProcessPage(StateManager.State, _currentInteraction);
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
        #endregion

        #region [State5]: Wrong Guesses

        [State((int)StateType.WRONG_WORD)]
        public new void WrongWord_State()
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
                    base.WrongWord_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)WrongWordInteraction.ACTIVE:
                        ProcessPage(StateManager.State, _currentInteraction);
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

        #endregion

        /// <summary>
        /// The base method is handed to EmptyAutomationState instead of being wrapped here, so no
        /// ProcessPage step runs in this state. Pause_State works the same way.
        /// </summary>
        [State((int)StateType.CORRECT_WORD)]
        public new void CorrectWord_State()
        {
            _automation.EmptyAutomationState(base.CorrectWord_State, StateManager.State, StateManager.Interaction);
        }

        #region [State7]: Play Word

        /// <summary>
        /// Here the automation steps forward while the word audio is playing, not on an ACTIVE
        /// interaction.
        /// </summary>
        [State((int)StateType.PLAY_WORD)]
        public new void PlayWord_State()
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
                    base.PlayWord_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)PlayWordInteraction.AUDIO_PLAYING:
                        ProcessPage(StateManager.State, _currentInteraction);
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
        #endregion

        [State((int)StateType.PAUSE)]
        public new void Pause_State()
        {
            _automation.EmptyAutomationState(base.Pause_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Automation steps run only during the PLAYAUDIO interaction of this state.
        /// </summary>
        [State((int)StateType.READ_PARAGRAPH)]
        public new void ReadParagraph_State()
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
                    base.ReadParagraph_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)ReadParagraphInteraction.PLAYAUDIO:
                        ProcessPage(StateManager.State, _currentInteraction);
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


        #region [State10] : Fill In Blank
        [State((int)StateType.FILL_IN_BLANK)]
        public new void FillInTheBlank_State()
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
                    base.FillInTheBlank_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)FillInBlankInteraction.ACTIVE:
                        ProcessPage(StateManager.State, _currentInteraction);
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

        #endregion

        [State((int)StateType.WRONG_PARAGRAPH)]
        public new void WrongParagraph_State()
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
                    base.WrongParagraph_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)WrongParagraphInteraction.ACTIVE:
                        ProcessPage(StateManager.State, _currentInteraction);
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

        [State((int)StateType.CORRECT_PARAGRAPH)]
        public new void CorrectParagraph_State()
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
                    base.CorrectParagraph_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)CorrectParagraphInteraction.PLAY_AUDIO_ADECO536:
                        // When DataSet is a multiple of 4 (0, 4, 8 and so on), "14.1" becomes an
                        // expected flow key. The ContainsKey guard stops a second Add from
                        // throwing if this interaction comes round again.
                        if (DataSet % 4 == 0 && !_automation.Flow.ContainsKey(@"14.1"))
                        {
                            _automation.Flow.Add(@"14.1", false);
                        }
                        break;
                    case (int)CorrectParagraphInteraction.PLAY_AUDIO_YAYBOARD:
                        ProcessPage(StateManager.State, _currentInteraction);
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

        #region [State13] : Reminder State
        [State((int)StateType.REMINDER)]
        public new void Reminder_State()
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
                    base.Reminder_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)ReminderInteraction.ACTIVE:
                        ProcessPage(StateManager.State, _currentInteraction);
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

        #endregion

        [State((int)StateType.ACTIVITY_COMPLETE)]
        public new void ActivityComplete()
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
                    base.ActivityComplete();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)ActivityCompleteInteraction.ACTIVE:
                        ProcessPage(StateManager.State, _currentInteraction);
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
        /// On interaction 43 the automation leaves through AutomationLetsGo. Every other reward
        /// interaction only runs the base handler.
        /// </summary>
        [State((int)StateType.REWARD)]
        public void RewardScreenState()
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
                    base.RewardScreenState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 43:
                        _automation.AutomationLetsGo(this);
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


        #region Helper Methods
        /// <summary>
        /// Each call first checks the flow for the current state and interaction, then carries out
        /// exactly one step of the automation state machine. Steps that wait on a timer or on a
        /// mouse walk leave _automation.State unchanged until a later call finds the condition met.
        /// </summary>
        private void ProcessPage(int state, int interaction)
        {

            // For example, state 2 with interaction 4 gives the key "2.4", which the constructor
            // registered, so VerifyFlow runs. Pairs that were never registered skip verification.
            if (_automation.Flow.ContainsKey(state + "." + interaction))
            {
                _automation.VerifyFlow(StateManager.State, interaction);
            }
            // Wherever State++ is used, the next step is whichever autoState value comes next
            // numerically, so the declaration order of the enum sets the sequence.
            switch (_automation.State)
            {
                case (int)autoState.Dragging:
                    // The mouse button is released only once WalkToPoint returns true. Until then
                    // each call moves _startPoint further along toward _endPoint.
                    if (_automation.Controller.WalkToPoint(ref _startPoint, _endPoint, 2f, true))
                    {
                        _automation.Controller.ReleaseMouseButton(0, false);
                        _automation.PreviousState();
                        _automation.State++;
                    }
                    break;
                // DroppingInput and DraggingX both release the button and then step on through
                // PreviousState and an increment. They differ only in the flag passed to
                // ReleaseMouseButton.
                case (int)autoState.DroppingInput:
                    _automation.Controller.ReleaseMouseButton(0, true);
                    _automation.PreviousState();
                    _automation.State++;
                    break;
                case (int)autoState.DraggingX:
                    _automation.Controller.ReleaseMouseButton(0, false);
                    _automation.PreviousState();
                    _automation.State++;
                    break;
                // Finds the on-screen position of each '•' in WordText, then decides whether a
                // wrong-bullet click is needed.
                case (int)autoState.GettingBullets:
                    Dictionary<int, Point> location = new Dictionary<int, Point>();
                    // Get Index points
                    _dot = new List<Point>();
                    // Every bullet character index is first stored with the sentinel point
                    // (-2,-2), which marks it as not yet located.
                    for (int i = 0; i < WordText.GetText().Length; i++)
                    {
                        if (WordText.GetText()[i] == '•')
                        {
                            location.Add(i, new Point(-2, -2));
                        }
                    }
                    // Sweeps every pixel column across the text at half its height and converts
                    // each one to a character index. For example, in "un•do" the bullet is index
                    // 2, and if column 31 is the first to map to index 2, that column is recorded.
                    for (int i = 0; i < WordText.Width; i++)
                    {
                        // GUI mode uses the laid-out Height; otherwise NaturalHeight is used to
                        // pick the vertical midpoint.
                        double Y = WordText.Height / 2;
                        if (!_automationDetector.IsGUIMode)
                            Y = WordText.NaturalHeight / 2;
                        var X = new Point(i, Y);
                        var num = WordText.ConvertLocationToCharacterPosition(X);
                        if (location.ContainsKey(num))
                        {
                            // Only the first column that maps to a bullet is kept. Once the
                            // sentinel has been replaced, later columns over the same character
                            // are ignored.
                            if (location[num] == new Point(-2, -2))
                            {
                                var localX = new Point(i, Y);
                                _logger.Info(string.Format("Adding dot at index {1} point {0}", localX, num), false);
                                location[num] = localX;
                                // The local point is offset by WordText's position so the
                                // controller gets a screen point. For column 31 this gives
                                // (WordText.X + 31, WordText.Y + Height/2).
                                _dot.Add(new Point(WordText.X + localX.X, WordText.Y + localX.Y));
                            }
                        }
                    }

                    // With only one bullet there is no wrong choice to try, so the step jumps
                    // straight to Correct.
                    if (Bullets.Count() == 1)
                    {
                        _automation.State = (int)autoState.Correct;
                        _skippedWordDot = true;
                    }
                    else
                    {
                        _skippedWordDot = false;
                        _automation.State++;
                    }
                    break;

                // Clicks the first dot whose 1-based position is not CorrectBullet and then stops.
                // With CorrectBullet = 1 it clicks _dot[1]. If no dot qualifies, nothing is
                // clicked and the state stays where it is.
                case (int)autoState.IncorrectBullet:
                        for (var i = 0; i < _dot.Count(); i++)
                        {
                            if ((i + 1) != CorrectBullet)
                            {
                                _automation.Controller.ClickOnPoint(_dot[i]);
                                _automation.State = (int)autoState.DroppingInput;
                                break;
                            }
                        }
                    break;
                // CorrectBullet is 1-based, so CorrectBullet = 2 clicks _dot[1].
                case (int)autoState.Correct:
                    _logger.Info(string.Format("Clicking on: {0}", WordText.GetText()), false);
                    _logger.Info(string.Format("Clickpoint {0}", _dot[CorrectBullet-1]), false);
                    _automation.Controller.ClickOnPoint(_dot[CorrectBullet-1]);
                    _automation.State = (int)autoState.DroppingInput;
                    break;
                // Clicks the affix text itself and then releases the button through DraggingX.
                case (int)autoState.GetIncorrectAffix:
                    _automation.Controller.ClickOnSprite(AffixText);
                    _automation.State = (int)autoState.DraggingX;
                    break;
                // No click is made here; the step simply moves on.
                case (int)autoState.GetCorrectAffix:
                    _automation.State++;
                    break;
                // Picks the first word whose lower-cased text contains WrongText and clicks it. If
                // no word matches, null is passed to ClickOnSprite.
                case (int)autoState.ClickOnAffix:
                    IText wordToClick = null;
                    foreach (var text in WordList)
                    {
                        if (text.GetText().ToLower().Contains(WrongText.ToLower()))
                        {
                            wordToClick = text;
                            break;
                        }
                    }
                    _automation.Controller.ClickOnSprite(wordToClick);
                    _automation.State= (int)autoState.DraggingX;
                    break;
                // Clicks the first word that is not grayed and still contains an underscore. When
                // none is left, the step moves on to reading the paragraph blanks.
                case (int)autoState.GetBlank:
                    bool blankExists = false;
                    IText wordToClickWithUnderscore = null;
                    foreach (var text in WordList)
                    {
                        if (!text.IsGrayed && text.GetText().Contains("_"))
                        {
                            blankExists = true;
                            wordToClickWithUnderscore = text;
                            break;
                        }
                    }
                    if (!blankExists)
                    {
                        _automation.State = (int)autoState.GetParagraphInputs;
                    }
                    else
                    {
                        _automation.Controller.ClickOnSprite(wordToClickWithUnderscore);
                        // SettleTIme measures its wait from this timestamp before it looks for the
                        // next blank.
                        _clickTime = _dateTime.Now;
                        _automation.State = (int)autoState.DraggingX;
                    }
                    break;
                // Returns to GetBlank only after more than 1000 ms have passed since the last
                // blank click; until then each call does nothing.
                case (int)autoState.SettleTIme:
                    var currentTime = _dateTime.Now;
                    var diffTime = currentTime - _clickTime;
                   
                    if (diffTime.TotalMilliseconds > 1000)
                    {
                        _automation.State = (int)autoState.GetBlank;
                    }
                    break;
                // Builds CorrectPlacement by splitting the correct paragraph and the displayed
                // paragraph on single spaces and pairing up their words by position.
                case (int)autoState.GetParagraphInputs:
                    string[] correctPara = Regex.Split(CorrectPara, " ");
                    string[] labeledPara = Regex.Split(Paragraph.CurrentParagraph.GetText(), " ");
                    // The map is cleared first so it holds only the blanks of the paragraph now on
                    // screen.
                    CorrectPlacement.Clear();
                    int blankIndex = 0;
                    // The first pass after this step drops every word in the wrong place.
                    _dropCorrect = false;
                    _logger.Info("Doing incorrect drop pass",false);
                    for (int i = 0; i < labeledPara.Length; i++)
                    {
                            // Each displayed word that contains an underscore is a blank, and the
                            // word at the same index in CorrectPara is its answer. For example,
                            // "The cat, sat." against "The ___, sat." gives index 1, the word
                            // "cat,", and blank number 0.
                            if (labeledPara[i].Contains("_"))
                            {
                                string word = correctPara[i].Trim();
                                // Strips punctuation from both ends, so "cat," becomes "cat" and
                                // "(dog)" becomes "dog". This lets the key match the text of the
                                // draggable word.
                                while (Char.IsPunctuation(word[word.Length - 1]))
                                {
                                    word = word.Substring(0, word.Length - 1);
                                }
                                while (Char.IsPunctuation(word[0]))
                                {
                                    word = word.Substring(1, word.Length - 1);
                                }
                                // Each answer word must be distinct: a repeated word makes
                                // Dictionary.Add throw, and the outer catch of the handler logs
                                // it.
                                CorrectPlacement.Add(word, blankIndex);
                                _logger.Info(string.Format("Word: {0}, Index: {1}",word,blankIndex),false);
                                blankIndex++;
                            }
                    }
                    _automation.State++;
                    break;
                // Sets up one drag of WordList[_wordIndex] to a paragraph hotspot and presses the
                // mouse on the word.
                case (int)autoState.StartDrag:
                    _startPoint = WordList[_wordIndex].Location;
                    // The word's exact text must be a key in CorrectPlacement; otherwise the
                    // lookup throws.
                    int destinationIndex = CorrectPlacement[WordList[_wordIndex].GetText()];
                    
                    // On the wrong pass the target moves one hotspot forward and wraps around.
                    // With 3 hotspots, a word whose blank is 2 goes to 3, which wraps to 0.
                    if (!_dropCorrect)
                    {
                        destinationIndex++;
                        if (destinationIndex >= Paragraph.HotSpots.Count)
                        {
                            destinationIndex = 0;                            
                        }
                    }
                    _logger.Info(string.Format("Setting up drop location for index {0}",destinationIndex),false);
                    // The hotspot rectangle is offset by the paragraph's location to turn its
                    // centre into a screen point.
                    _endPoint = Paragraph.HotSpots[destinationIndex].Rect.Center + Paragraph.CurrentParagraph.Location;

                    // Clicking the sprite presses the mouse on it; the Dragging step then walks
                    // the pointer to _endPoint and releases.
                    _automation.Controller.ClickOnSprite(WordList[_wordIndex]);
                    _automation.State = (int)autoState.Dragging;
                    break;
                // Stops after the word at index HotSpots.Count - 1. With 4 hotspots, words 0 to 3
                // are dragged.
                case (int)autoState.NextWord:
                    if (_wordIndex >= Paragraph.HotSpots.Count - 1)
                    {
                        _automation.State++;
                    }
                    else
                    {
                        _automation.State = (int)autoState.StartDrag;
                        _wordIndex++;
                    }
                    break;
                // Submits the filled paragraph and stamps the time that Transition waits on.
                case (int)autoState.CheckWords:
                    _automation.Controller.ClickOnSprite(CheckMark);
                    _clickTime = _dateTime.Now;
                    _automation.State = (int)autoState.DraggingX;
                    break;
                // Waits more than 10 000 ms after the check click. After the wrong pass it turns
                // on _dropCorrect and drags again from word 0; after the correct pass it moves on.
                case (int)autoState.Transition:
                    var currentTime2 = _dateTime.Now;
                    var diffTime2 = currentTime2 - _clickTime;
                    if (diffTime2.TotalMilliseconds > 10000)
                    {
                        if (!_dropCorrect)
                        {
                            _logger.Info("Doing Correct paragraph pass", false);
                            _dropCorrect = true;
                            _automation.State = (int)autoState.StartDrag;
                            _wordIndex = 0;
                        }
                        else
                        {
                            _automation.State++;
                        }
                    }
                    break;
                    
                case (int)autoState.Validated:
                    _automation.State++;
                    break;
                
                case (int)autoState.CorrectParagraph:
                    _automation.State++;
                    break;
                // Combines the running result with the check over the whole flow. Posting then
                // sends that value.
                case (int)autoState.VerifyingData:
                    _passed = _automation.VerifyFlowAtEnd(_passed);
                    _automation.State++;
                   break;
                case (int)autoState.Posting:
                    _automation.PostFinalResult(_passed);
                    _automation.State++;
                    break;
                // This step has no transition of its own, so it calls AutomationLetsGo on every
                // call that reaches it.
                case (int)autoState.Going:
                    _automation.AutomationLetsGo(this);
                    break;
                // Waiting and Replaying are deliberate no-ops, so the automation state holds until
                // something outside this method changes it.
                case (int)autoState.Waiting:
                    break;
                case (int)autoState.Replaying:
                    break;
                default:
                    break;
            }


        }
            #endregion
        }
}
