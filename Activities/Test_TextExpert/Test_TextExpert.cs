/*
 * Drives the TextExpert activity through a scripted test run and records whether the run took the
 * expected route. Each numbered state method first lets the base activity's own handler for that
 * state run. It then acts on one or two chosen interactions: it verifies the flow at interaction
 * 0, and it clicks a table-of-contents entry, bold word, glossary item, heading, tab or sidebar at
 * a later interaction. WordsSetup and SetActivityPath are called once, in State1, to fill the
 * per-dataset word lists and the expected state sequence, which CheckActivityPath then walks with
 * a shared index. The answer clicked last is kept in _previousAnswer so that the next incorrect
 * attempt picks a different wrong answer, and State19 posts the combined pass flag once.
 */
using System;
using Imagine.Activities.InformationalText;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using QuaviTix;
using Imagine.Interface.Sprites;
using QuaviTix.Extensions;
using Imagine.Activities.TextExpert;


namespace Imagine.Activities.Test_TextExpert
{
    using TextBook = Imagine.Activities.InformationalText.TextBook;
    /// <summary>
    /// Subclass of TextExpert whose StateN methods call the matching base StateN_ handlers and then
    /// simulate input for selected interactions.
    /// </summary>
    [AutomationActivityTest]
    public class Test_TextExpert : TextExpert.TextExpert
    {
        /// <summary>
        /// Expected order of visited states, filled per dataset by SetActivityPath during State1
        /// and read by CheckActivityPath. A state may appear more than once, as 3 and 6 do.
        /// </summary>
        int[] ActivityPath;
        /// <summary>
        /// Set once the final result has been posted in State19, so later calls at that interaction
        /// do not post it again.
        /// </summary>
        private bool _posted;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Running verdict. It starts true and is cleared only by CheckActivityPath on a route
        /// mismatch, before State19 passes it to VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Position in ActivityPath of the last checked state. It starts at -1 because
        /// CheckActivityPath increments before reading, so the first check compares against entry
        /// 0.
        /// </summary>
        protected int activityPathIndex = -1;
        /// <summary>
        /// Index of the next GlossaryWords entry to click on the glossary page. Only the ref
        /// overload of ClickPic advances it, on the release branch.
        /// </summary>
        protected int _glossaryWordsIndex;
        /// <summary>
        /// Passed to FindTarget, which searches only while this value is below 1. It starts at 0.
        /// </summary>
        protected int _timesThrough_target;
        protected int _timesThrough_findWord;
        protected int _addToX;
        /// <summary>
        /// Screen point chosen in the table-of-contents states. When no page number matches, it
        /// keeps its last value, which starts as (0,0).
        /// </summary>
        private Point _relativePoint = new Point(0,0);
        /// <summary>
        /// Last answer clicked: a page-number media name, a bold word or a heading sprite name. The
        /// next incorrect-attempt state compares against it so the same wrong answer is not picked
        /// twice.
        /// </summary>
        private string _previousAnswer;
        /// <summary>
        /// Interaction number read at the start of a state call, before the base handler runs. Each
        /// state's switch uses this copy.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// BoldWords, Headings and GlossaryWords are filled per dataset by WordsSetup and stay null
        /// for any DataSet value outside 1 to 6.
        /// </summary>
        string[] BoldWords;
        string[] Headings;
        string[] GlossaryWords;
        /// <summary>
        /// Set once the glossary entries have been clicked and the back arrow pressed. After that,
        /// State6 clicks bold words instead of the glossary tab.
        /// </summary>
        bool _beenToGlossary;
        /// <summary>
        /// Sprite that State7 last located on the glossary page.
        /// </summary>
        private ISprite _currentTarget;






        /// <summary>
        /// Stores the automation service and logger, registers this activity with the automation,
        /// and then builds the expected flow. SetFlow reads DataSet, so it depends on that value
        /// already being set once the base constructor has run.
        /// </summary>
        public Test_TextExpert(ActivityDependencies dependencies, IAutomation auto)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        /// <summary>
        /// Introduction state. At interaction 0 only the flow is verified. The route check waits
        /// until interaction 2, after WordsSetup and SetActivityPath have filled the word lists and
        /// ActivityPath, because CheckActivityPath indexes into ActivityPath.
        /// </summary>
        [State(1)]
        public void State1()
        {
            
            // Early exit shared by every state: when the automation reports the run should end,
            // LetsGo is called, and neither the base handler nor any simulated click runs.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            // The outer try logs failures in the automation code itself. The inner try around the
            // base handler logs activity errors separately, so an exception in the lesson still
            // lets the switch below run.
            try
            {
                // Captured before the base handler runs, so the case taken below reflects the
                // interaction on entry to this call.
                _currentInteraction = StateManager.Interaction;
                try { State1_Introduction(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        WordsSetup();
                        SetActivityPath();
                        // Because activityPathIndex starts at -1, this first check compares state
                        // 1 with ActivityPath[0], which is 1 for every dataset.
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Table-of-contents state. At interaction 5 it clicks the first page number that is not
        /// the correct one and records it as the previous answer for State4.
        /// </summary>
        [State(2)]
        public void State2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State2_TableOfContents(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 5:
                        // PageNumbers pairs each page-number text with an audio item. Only the
                        // text half is used, both for matching and for positioning.
                        foreach (Tuple<IText, IAudio> tuple in Test_Book.ToC.PageNumbers)
                        {
                            // A page number counts as correct when its media name contains the
                            // text of Test_Data.ToCCorrect. This is a substring test, not
                            // equality.
                            if (!tuple.Item1.MediaName.Contains(Test_Data.ToCCorrect.ToString()))
                            {
                                // Centre of the page-number text; its X and Y are relative to the
                                // ToC background. For example, a background at (100, 50) and a
                                // 40-by-10 text at (20, 30) give (100+20+20, 50+30+5) = (140, 85).
                                _relativePoint = new Point(Test_Book.ToC.Background.Location.X + tuple.Item1.X + tuple.Item1.Width / 2, Test_Book.ToC.Background.Location.Y + tuple.Item1.Y + tuple.Item1.Height / 2);
                                _previousAnswer = tuple.Item1.MediaName;
                                break;
                            }
                        }
                        // If the loop found no incorrect entry, the previous value of
                        // _relativePoint is clicked.
                        ClickLoc(_relativePoint);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Correct-answer state. It appears four times on dataset 1's route and five times on the
        /// others, and it only verifies the flow and the route at interaction 0.
        /// </summary>
        [State(3)]
        public void State3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State3_CorrectAnswer(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
               }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// First incorrect table-of-contents state. At interaction 4 it clicks a second wrong page
        /// number, different from the one picked in State2; _previousAnswer is not updated here.
        /// </summary>
        [State(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State4_ToC1stIncorrect(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 4:
                        foreach (Tuple<IText, IAudio> tuple in Test_Book.ToC.PageNumbers)
                        {
                            // Skips both the correct page number and the one already tried in
                            // State2, so the two incorrect attempts use different entries.
                            if (!tuple.Item1.MediaName.Contains(Test_Data.ToCCorrect.ToString()) && tuple.Item1.MediaName != _previousAnswer)
                            {
                                _relativePoint = new Point(Test_Book.ToC.Background.Location.X + tuple.Item1.X + tuple.Item1.Width / 2, Test_Book.ToC.Background.Location.Y + tuple.Item1.Y + tuple.Item1.Height / 2);
                                break;
                            }
                        }
                        ClickLoc(_relativePoint);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Second incorrect table-of-contents state. At interaction 5 it clicks the first page
        /// number, in list order, whose media name contains the correct value.
        /// </summary>
        [State(5)]
        public void State5()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State5_ToCSecondIncorrect(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 5:
                        foreach (Tuple<IText, IAudio> tuple in Test_Book.ToC.PageNumbers)
                        {
                            if (tuple.Item1.MediaName.Contains(Test_Data.ToCCorrect.ToString()))
                            {
                                _relativePoint = new Point(Test_Book.ToC.Background.Location.X + tuple.Item1.X + tuple.Item1.Width / 2, Test_Book.ToC.Background.Location.Y + tuple.Item1.Y + tuple.Item1.Height / 2);
                                break;
                            }
                        }
                        ClickLoc(_relativePoint);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Glossary-word state, visited twice on every route: once before the glossary page is
        /// explored and once after it. Flow is verified at interaction 0 and the route at
        /// interaction 1.
        /// </summary>
        [State(6)]
        public void State6()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State6_GlossaryWord(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 6:
                        // On the first visit the glossary tab is clicked, which leads to State7.
                        // Once State7 has set _beenToGlossary, the first bold word that differs
                        // from the correct glossary word is clicked as a wrong answer.
                        if (!_beenToGlossary)
                        {
                            ClickPic(Test_GlossTab);
                        }
                        else
                        {
                            foreach (string word in BoldWords)
                            {
                                if (word != Test_Data.CorrectGlossWord)
                                {
                                    _previousAnswer = word;
                                    break;
                                }
                            }
                            // FindWord returns the first text element in which the word is bolded.
                            // ClickWord then clicks the centre of that word within the element.
                            IText target = FindWord(Test_Book, _previousAnswer);
                            ClickWord(target, _previousAnswer);
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Glossary page state. At interaction 3 it clicks each glossary entry in turn and then the
        /// back arrow.
        /// </summary>
        [State(7)]
        public void State7()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State7_GlossaryPage(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        _timesThrough_findWord = 0;
                        break;
                    case 3:
                        // After every entry has been clicked, the index equals the array length
                        // and the back arrow is clicked; an index above the length does nothing.
                        // For dataset 1's four words, indices 0 to 3 are clicked and index 4
                        // triggers the back arrow.
                        if (_glossaryWordsIndex == GlossaryWords.Length)
                        {
                            ClickPic(Test_BackArrow);
                            _beenToGlossary = true;
                        }
                        else if (_glossaryWordsIndex < GlossaryWords.Length)
                        {
                            // Searches only pages 0 and 1 of the book background, since toPage is
                            // exclusive. Glossary words carry a trailing colon, so "path:" matches
                            // any clickable sprite whose controller name contains "path:".
                            _currentTarget = FindTarget(_timesThrough_target, Test_Book, GlossaryWords[_glossaryWordsIndex],0,2);

                            // The index advances only on the call that releases the mouse button,
                            // so the same word stays targeted until its click has completed.
                            ClickPic(_currentTarget, ref _glossaryWordsIndex);
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// First incorrect glossary state. At interaction 4 it clicks a bold word that is neither
        /// the correct glossary word nor the one chosen in State6, and remembers it for comparison.
        /// </summary>
        [State(8)]
        public void State8()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State8_Glossary1stIncorrect(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 3:
                        _addToX = 0;
                        break;
                    case 4:
                        foreach (string word in BoldWords)
                        {
                            // Skips both the correct word and the wrong word already used. For
                            // dataset 3, if "tusks" is correct, State6 picks "explore" and this
                            // picks "communicate".
                            if (word != Test_Data.CorrectGlossWord && word != _previousAnswer)
                            {
                                _previousAnswer = word;
                                break;
                            }
                        }
                        IText target = FindWord(Test_Book, _previousAnswer);
                        ClickWord(target, _previousAnswer);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Second incorrect glossary state. At interaction 5 it clicks the correct glossary word,
        /// found by exact match in BoldWords.
        /// </summary>
        [State(9)]
        public void State9()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State9_Glossary2ndIncorrect(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 4:
                        _addToX = 0;
                        break;
                    case 5:
                        foreach (string word in BoldWords)
                        {
                            if (word == Test_Data.CorrectGlossWord)
                            {
                                _previousAnswer = word;
                                break;
                            }
                        }
                        IText target = FindWord(Test_Book, _previousAnswer);
                        ClickWord(target, _previousAnswer);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Headings state. At interaction 3 it clicks the first heading that is not the correct
        /// one, searching pages from index 2 through the last child of the book background.
        /// </summary>
        [State(10)]
        public void State10()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State10_Headings(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 3:
                        foreach (string word in Headings)
                        {
                            // Headings are stored with the "Sprite_" prefix, so the correct
                            // heading from Test_Data gets the same prefix before comparing.
                            string headingWord = "Sprite_" + Test_Data.CorrectHeading;
                            if (word != headingWord)
                            {
                                _previousAnswer = word;
                                break;
                            }
                        }
                        // FindTarget matches sprite controller names by substring and accepts only
                        // clickable sprites.
                        ISprite target = FindTarget(_timesThrough_target, Test_Book, _previousAnswer, 2, Test_Book.Background.Children.Count);
                        ClickPic(target);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// First incorrect headings state. At interaction 5 it clicks a second wrong heading.
        /// </summary>
        [State(11)]
        public void State11()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State11_Headings1stIncorrect(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 5:
                        foreach (string word in Headings)
                        {
                            string headingWord = "Sprite_" + Test_Data.CorrectHeading;
                            // Datasets 2 and 3 have only two headings: one is correct and the
                            // other was already tried in State10, so no unused wrong heading
                            // remains and the fixed name "Section 1" is used instead. The check
                            // runs on the first loop iteration, before any comparison.
                            if (Headings.Length < 3)
                            {
                                _previousAnswer = "Section 1";
                                break;
                            }
                            if (word != headingWord && word != _previousAnswer)
                            {
                                _previousAnswer = word;
                                break;
                            }
                        }
                        ISprite target = FindTarget(_timesThrough_target, Test_Book, _previousAnswer, 2, Test_Book.Background.Children.Count);
                        ClickPic(target);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Second incorrect headings state. At interaction 6 it clicks the heading equal to the
        /// prefixed correct heading.
        /// </summary>
        [State(12)]
        public void State12()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State12_Headings2ndIncorrect(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 6:
                        foreach (string word in Headings)
                        {
                            string headingWord = "Sprite_" + Test_Data.CorrectHeading;
                            if (word == headingWord)
                            {
                                _previousAnswer = word;
                                break;
                            }
                        }
                        ISprite target = FindTarget(_timesThrough_target, Test_Book, _previousAnswer, 2, Test_Book.Background.Children.Count);
                        ClickPic(target);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// State 13, reached only on dataset 2's route. At interaction 4 it clicks the
        /// table-of-contents tab.
        /// </summary>
        [State(13)]
        public void State13()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State13_Index(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 4:
                        ClickPic(Test_TocTab);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// State 14, also only on dataset 2's route. At interaction 5 it clicks the glossary tab.
        /// </summary>
        [State(14)]
        public void State14()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State14_Index(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 5:
                        ClickPic(Test_GlossTab);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// State 15, the last state of dataset 2's extra group. At interaction 5 it clicks the
        /// index tab.
        /// </summary>
        [State(15)]
        public void State15()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State15_Index2ndIncorrect(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 5:
                        ClickPic(Test_IndexTab);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Sidebar state, on the route for datasets 3 to 6. At interaction 4 it clicks the first
        /// bold word of the dataset.
        /// </summary>
        [State(16)]
        public void State16()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State16_Sidebar(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 3:
                        _addToX = 0;
                        break;
                    case 4:
                        // BoldWords[0] is the first listed word, for example "explore" in dataset
                        // 3.
                        IText target1 = FindWord(Test_Book, BoldWords[0]);
                        ClickWord(target1, BoldWords[0]);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// First incorrect sidebar state. At interaction 5 it clicks the first heading, searched
        /// from page 2 onward; for dataset 3 this is the sprite whose name contains "Sprite_African
        /// Elephants".
        /// </summary>
        [State(17)]
        public void State17()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State17_Sidebar1stIncorrect(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 5:
                        ISprite target1 = FindTarget(_timesThrough_target, Test_Book, Headings[0], 2, Test_Book.Background.Children.Count);
                        ClickPic(target1);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Second incorrect sidebar state. At interaction 6 it clicks the sidebar sprite.
        /// </summary>
        [State(18)]
        public void State18()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State18_Sidebar2ndIncorrect(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 6:
                        ClickPic(Test_Sidebar);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Finish state. Interaction 2 reports the result, and interaction 3 hands control back
        /// through AutomationLetsGo.
        /// </summary>
        [State(19)]
        public void State19()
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
                    State19_Finish();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        CheckActivityPath(ref activityPathIndex, StateManager.State);
                        break;
                    case 2:
                        // Guarded so the result is combined, logged and posted only once, even if
                        // this interaction is handled again.
                        if (!_posted)
                        {
                            // VerifyFlowAtEnd receives the route verdict and returns the value
                            // that is logged and posted, so a mismatch recorded by
                            // CheckActivityPath reaches that call.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                            _posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        break;
                    case 3:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }



        /// <summary>
        /// Returns the first clickable child sprite whose controller name contains toFind. It scans
        /// book background pages from fromPage up to but not including toPage, page by page and
        /// child by child. It returns null when nothing matches, and skips the search entirely when
        /// timesThrough is 1 or more.
        /// </summary>
        private ISprite FindTarget(int timesThrough, TextBook book, string toFind, int fromPage = 0, int toPage = 3)
        {
            ISprite target = null;
            if (timesThrough < 1)
            {
                for (int page = fromPage; page < toPage; page++)
                {
                    for (int i = 0; i < book.Background.Children[page].Children.Count; i++)
                    {
                        // Contains is a substring test, so a shorter search string can match a
                        // longer name; the first match in page order wins.
                        if (book.Background.Children[page].Children[i].SpriteController.Name.Contains(toFind) && book.Background.Children[page].Children[i].IsClickable)
                        {
                            target = book.Background.Children[page].Children[i];
                            break;
                        }
                    }
                    // Leaves the page loop once a match is found, since the inner break only exits
                    // the child loop.
                    if (target != null)
                        break;
                }
            }
            return target;
        }

        /// <summary>
        /// Walks readable pages, then paragraphs, then text elements, and returns the first element
        /// in which toFind is bolded, or null if there is none.
        /// </summary>
        private IText FindWord(TextBook book, string toFind)
        {
            foreach (ReadablePage rPage in book.ReadablePages)
            {
                foreach (TextBookParagraph par in rPage.Paragraphs)
                {
                    foreach (IText txt in par.Texts)
                    {
                        if (txt.IsBolded(toFind))
                        {
                            return txt;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Each call either starts a click on the sprite, when the controller reports no click in
        /// progress, or releases the mouse button instead. This means a press and its release
        /// happen on separate calls.
        /// </summary>
        private void ClickPic(ISprite IGraphic, bool centered = true)
        {
            if (!_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ClickOnSprite(IGraphic, centered);
            }
            else
            {
                _automation.Controller.ReleaseMouseButton();
            }
        }

        /// <summary>
        /// Behaves like the other ClickPic overload but increments the caller's counter on the
        /// release branch, so the counter moves once per released click rather than once per press.
        /// </summary>
        private void ClickPic(ISprite IGraphic, ref int indexToIncrement, bool centered = true)
        {
            if (!_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ClickOnSprite(IGraphic, centered);
            }
            else
            {
                indexToIncrement++;
                _automation.Controller.ReleaseMouseButton();
            }
        }

        /// <summary>
        /// Finds the word in the element's text with HTML formatting stripped, asks for the
        /// rectangle of that occurrence, and clicks its centre offset by the element's screen
        /// position. For example, an element at screen (200, 300) whose word rectangle is centred
        /// at (35, 12) is clicked at (235, 312).
        /// </summary>
        private void ClickWord(IText text, string word)
        {
            if (!_automation.Controller.IsProcessingClick)
            {
                // The start index is taken from the stripped text so it counts characters rather
                // than markup; only the first occurrence of the word is used.
                int startIndex = text.GetText().StripHtmlFormatting().IndexOf(word);
                Rect[] rects = text.GetTextRects(word, 1, startIndex);
                Point point = new Point(text.ScreenX + rects[0].Center.X, text.ScreenY + rects[0].Center.Y);
                _automation.Controller.ClickOnPoint(point, null);
            }
            else
            {
                _automation.Controller.ReleaseMouseButton();
            }
        }

        /// <summary>
        /// Clicks a precomputed point, with the same press-or-release choice as the other click
        /// helpers.
        /// </summary>
        private void ClickLoc(Point location)
        {
            if (!_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ClickOnPoint(location, null);
            }
            else
            {
                _automation.Controller.ReleaseMouseButton();
            }
        }
        
        /// <summary>
        /// Fills Headings, BoldWords and GlossaryWords for datasets 1 to 6. Headings carry the
        /// "Sprite_" prefix found in sprite names, and glossary words carry a trailing colon. A
        /// glossary list can be longer than its bold-word list, for example five entries against
        /// three in dataset 2, so State7 clicks more entries than the bold-word states use.
        /// </summary>
        private void WordsSetup()
        {
            switch (base.DataSet)
            {
                case 1:
                    // Dataset 1 has three headings, so State11 can find a wrong heading that was
                    // not already tried and does not need the "Section 1" fallback.
                    Headings = new string[] { "Sprite_Land", "Sprite_Water", "Sprite_Air" };
                    BoldWords = new string[] { "path", "track", "highway", "ferry" };
                    GlossaryWords = new string[] { "path:", "track:", "highway:", "ferry:" };
                    break;

                case 2:
                    Headings = new string[] { "Sprite_Living", "Sprite_Not Living" };
                    BoldWords = new string[] { "waste", "grow", "react" };
                    GlossaryWords = new string[] { "waste:", "grow:", "react:", "healthy:", "oxygen:" };
                    break;

                case 3:
                    Headings = new string[] { "Sprite_African Elephants", "Sprite_Asian Elephants" };
                    BoldWords = new string[] { "explore", "communicate", "tusks" };
                    GlossaryWords = new string[] { "tusks:", "explore:", "communicate:", "ivory:", "predator:" };
                    break;
                case 4:
                    Headings = new string[] { "Sprite_Egg", "Sprite_Tadpole", "Sprite_Tadpole with Legs", "Sprite_Froglet", "Sprite_Adult Frog" };
                    BoldWords = new string[] { "amphibians", "life cycle", "tadpoles", "froglet" };
                    GlossaryWords = new string[] { "amphibians:", "life cycle:", "tadpoles:", "froglet:", "spawn:" };
                    break;
                case 5:
                    Headings = new string[] { "Sprite_New Moon", "Sprite_Full Moon", "Sprite_First and Third Quarter" };
                    BoldWords = new string[] { "orbit", "shadow", "phase" };
                    GlossaryWords = new string[] { "orbit:", "shadow:", "crescent moon:", "gibbous moon:", "phase:", "transition:" };
                    break;
                case 6:
                    Headings = new string[] { "Sprite_The Asteroid Belt", "Sprite_Ceres", "Sprite_Ida and Dactyl" };
                    BoldWords = new string[] { "formation", "gravity", "mass", "solitary", "binary asteroids" };
                    GlossaryWords = new string[] { "formation:", "gravity:", "mass:", "solitary:", "binary asteroids:", "dwarf planet:" };
                    break;
            }
        }

        /// <summary>
        /// Sets the expected visit order per dataset. Every route starts 1, 2, 4, 5, 3, passes the
        /// glossary group 6, 7, 6, 8, 9, 3 and the headings group 10, 11, 12, 3, and then diverges:
        /// dataset 1 goes straight to 19, dataset 2 adds 13, 14, 15, 3, and datasets 3 to 6 add 16,
        /// 17, 18, 3.
        /// </summary>
        private void SetActivityPath()
        {
            switch(base.DataSet)
            {
                case 1:
                    ActivityPath = new int[] { 1, 2, 4, 5, 3, 6, 7, 6, 8, 9, 3, 10, 11, 12, 3, 19 };
                    break;
                case 2:
                    ActivityPath = new int[] { 1, 2, 4, 5, 3, 6, 7, 6, 8, 9, 3, 10, 11, 12, 3, 13, 14, 15, 3, 19};
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                    ActivityPath = new int[] { 1, 2, 4, 5, 3, 6, 7, 6, 8, 9, 3, 10, 11, 12, 3, 16, 17, 18, 3, 19 };
                    break;
            }
        }
        /// <summary>
        /// Advances the shared index and compares the current state with the expected one. A
        /// mismatch is logged and clears _passed, but the run continues. For example, after the
        /// check for state 5 the index is 3; the next check moves it to 4, where ActivityPath holds
        /// 3, so entering state 3 passes.
        /// </summary>
        private void CheckActivityPath(ref int index, int currentState)
        {
            index++;
            if (currentState != ActivityPath[index])
            {
                _logger.Error("Activity did not follow expected path. Expected to be in state (" + ActivityPath[index] + "). Instead went to state (" + currentState + ")");
                _passed = false;
            }
        }

        /// <summary>
        /// Adds to _automation.Flow one "state.0" entry for each distinct state on the dataset's
        /// route, in ascending state number, so the repeated visits to states 3 and 6 appear once.
        /// Dataset 1 gets 13 entries, datasets 2 to 6 get 16 each, and any other DataSet value gets
        /// none.
        /// </summary>
        private void SetFlow()
        {
            if(DataSet == 1)
            {
                // string.Format("{0}.0", 1) yields "1.0", pairing the state number with 0, the
                // interaction at which the states call VerifyFlow.
                _automation.Flow.Add(string.Format("{0}.0", 1));
                _automation.Flow.Add(string.Format("{0}.0", 2));
                _automation.Flow.Add(string.Format("{0}.0", 3));
                _automation.Flow.Add(string.Format("{0}.0", 4));
                _automation.Flow.Add(string.Format("{0}.0", 5));
                _automation.Flow.Add(string.Format("{0}.0", 6));
                _automation.Flow.Add(string.Format("{0}.0", 7));
                _automation.Flow.Add(string.Format("{0}.0", 8));
                _automation.Flow.Add(string.Format("{0}.0", 9));
                _automation.Flow.Add(string.Format("{0}.0", 10));
                _automation.Flow.Add(string.Format("{0}.0", 11));
                _automation.Flow.Add(string.Format("{0}.0", 12));
                _automation.Flow.Add(string.Format("{0}.0", 19));
            }

            if(DataSet == 2)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1));
                _automation.Flow.Add(string.Format("{0}.0", 2));
                _automation.Flow.Add(string.Format("{0}.0", 3));
                _automation.Flow.Add(string.Format("{0}.0", 4));
                _automation.Flow.Add(string.Format("{0}.0", 5));
                _automation.Flow.Add(string.Format("{0}.0", 6));
                _automation.Flow.Add(string.Format("{0}.0", 7));
                _automation.Flow.Add(string.Format("{0}.0", 8));
                _automation.Flow.Add(string.Format("{0}.0", 9));
                _automation.Flow.Add(string.Format("{0}.0", 10));
                _automation.Flow.Add(string.Format("{0}.0", 11));
                _automation.Flow.Add(string.Format("{0}.0", 12));
                _automation.Flow.Add(string.Format("{0}.0", 13));
                _automation.Flow.Add(string.Format("{0}.0", 14));
                _automation.Flow.Add(string.Format("{0}.0", 15));
                _automation.Flow.Add(string.Format("{0}.0", 19));
            }

            if(DataSet >= 3 && DataSet <= 6)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1));
                _automation.Flow.Add(string.Format("{0}.0", 2));
                _automation.Flow.Add(string.Format("{0}.0", 3));
                _automation.Flow.Add(string.Format("{0}.0", 4));
                _automation.Flow.Add(string.Format("{0}.0", 5));
                _automation.Flow.Add(string.Format("{0}.0", 6));
                _automation.Flow.Add(string.Format("{0}.0", 7));
                _automation.Flow.Add(string.Format("{0}.0", 8));
                _automation.Flow.Add(string.Format("{0}.0", 9));
                _automation.Flow.Add(string.Format("{0}.0", 10));
                _automation.Flow.Add(string.Format("{0}.0", 11));
                _automation.Flow.Add(string.Format("{0}.0", 12));
                _automation.Flow.Add(string.Format("{0}.0", 16));
                _automation.Flow.Add(string.Format("{0}.0", 17));
                _automation.Flow.Add(string.Format("{0}.0", 18));
                _automation.Flow.Add(string.Format("{0}.0", 19));
            }
        }
    }
}
