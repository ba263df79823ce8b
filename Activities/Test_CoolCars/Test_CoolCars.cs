/*
 * Drives the CoolCars activity through scripted play and checks the result, as a test subclass
 * that wraps the base activity's state handlers. The constructor fills _automation.Flow with
 * "state.interaction" keys for the chosen test mode. Each state handler runs the base handler and,
 * on selected interactions, calls ProcessPage. ProcessPage treats _automation.State as a script
 * step counter: it clicks words, the checkmark, helper buttons and car parts, then takes a
 * screenshot, validates the flow and posts the result. A click sets State to -1 so the next call
 * releases the mouse, and the screenshot and image-compare callbacks each advance State once.
 */
namespace Imagine.Activities.Test_CoolCars
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Imagine.Automation;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Primitives;
    

    /// <summary>
    /// Each attribute declares one automation mode the test can run in; the numeric second argument
    /// is passed to the attribute as written.
    /// </summary>
    [AutomationModeAttribute(TestModes.Default)]
    [AutomationModeAttribute(TestModes.CarWrong)]
    [AutomationModeAttribute(TestModes.DoGrayAndSpoiler, 2)]
    [AutomationModeAttribute(TestModes.DoGrayAndSpoiler, 3)]
    [AutomationModeAttribute(TestModes.DoGrayAndSpoiler, 4)]
    [AutomationModeAttribute(TestModes.DoGrayAndSpoiler, 5)]
    [AutomationModeAttribute(TestModes.DoGrayAndSpoiler, 6)]
    [AutomationModeAttribute(TestModes.CarRight, 7)]
    [AutomationModeAttribute(TestModes.WrongSpoiler, 7)]
    [AutomationActivityTestAttribute()]
    public class Test_CoolCars : CoolCars.CoolCars
    {
        /// <summary>
        /// Shared automation driver: it holds the script step (State), the expected flow keys
        /// (Flow), the test mode and the input controller used for every click.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Clock used to space clicks; ProcessPage compares its Now against _clicked.
        /// </summary>
        IDateTime _dateTime;               
        
        // used in screenshot compare.
        private string imageName;           

        /// <summary>
        /// Interaction number of the state handler now running; -1 until the first overridden
        /// handler sets it.
        /// </summary>
        int currentInteraction = -1;
        private string _imageBeingCompared = string.Empty;
        /// <summary>
        /// Time of the last mouse release, stamped in steps -1 and -2. It starts at
        /// DateTime.MinValue, so the first WaitForNextClick call returns true at once.
        /// </summary>
        private DateTime _clicked;

        /// <summary>
        /// Background sprite of the correct word for the current question, filled in step 1 and
        /// clicked in step 8.
        /// </summary>
        private Imagine.Interface.Sprites.IGraphic _correctWord;
        /// <summary>
        /// Position in HelperButtons for the helper-button loop of steps 4 and 5; reset to 0 when
        /// the first wrong word is clicked in step 2.
        /// </summary>
        private int _index;

        /// <summary>
        /// Overall pass flag; it starts true and becomes false on a failed or unknown image compare
        /// result, and VerifyFlowAtEnd may replace it.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// When true the script skips the wrong-answer steps 2 to 7 and goes straight to the
        /// correct word. CarRight and WrongSpoiler start true and turn false after enough correct
        /// words.
        /// </summary>
        private bool _allcorrect;

        /// <summary>
        /// True only in AutoDownloadData mode; answers then come from _automation.GetAnswer and
        /// flow keys are added while the test runs.
        /// </summary>
        private bool _datadriven;
        /// <summary>
        /// Answer fetched per question in data-driven runs. In other modes it stays false, so it
        /// never blocks the wrong-answer steps there.
        /// </summary>
        private bool _answerCorrect;
        /// <summary>
        /// Counts questions from 1; its string form is the key passed to GetAnswer.
        /// </summary>
        private int _questionNumber;

        /// <summary>
        /// Index into PartButtons clicked in step 50, set to DataSet modulo the button count. For
        /// example, DataSet 13 with 5 buttons gives 3.
        /// </summary>
        private int _partIndex;
        /// <summary>
        /// Counts car-part clicks in step 50 from Color (0) up to Spoiler (4), then resets to
        /// Color.
        /// </summary>
        CarParts _carPart;
        /// <summary>
        /// Part being asked about; step 0 sets it to Color (0) and each step 9 adds one, so it
        /// equals Spoiler (4) after four increments.
        /// </summary>
        CarParts _carPartQuestion;

        /// <summary>
        /// Correct words clicked so far, incremented in step 8 and compared with _wantedCorrectWord
        /// in step 1.
        /// </summary>
        int _correctWordCount;
        /// <summary>
        /// Number of questions answered correctly before _allcorrect is switched off: 2 in
        /// CarRight, 3 in WrongSpoiler, 0 in other modes, where it is not checked.
        /// </summary>
        int _wantedCorrectWord;

        /// <summary>
        /// Backgrounds of the wrong words for the current question. Steps 2 and 6 click indexes 0
        /// and 1, so a question needs at least two wrong words.
        /// </summary>
        private List<Imagine.Interface.Sprites.IGraphic> _wrongWord = new List<Imagine.Interface.Sprites.IGraphic>();

        /// <summary>
        /// True only while the current question is the Spoiler part in DoGrayAndSpoiler mode; the
        /// wrong-answer steps are then skipped even though _allcorrect is false.
        /// </summary>
        private bool DoGraySpoiler { get { return _carPartQuestion == CarParts.Spoiler && _automation.TestMode == TestModes.DoGrayAndSpoiler; } }

        /// <summary>
        /// Reads and writes _automation.EndTest directly, so the activity keeps no flag of its own.
        /// </summary>
        bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

        /// <summary>
        /// Hooks the activity into the automation driver, sets the script step to 0 and registers
        /// the flow keys the chosen mode must visit. The base activity is built first through the
        /// base constructor call.
        /// </summary>
        public Test_CoolCars(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Registration comes before the Flow and State fields are used below.
            _automation.SetupAutomation(this);
            _automation.State = 0;

            // Only CarRight and WrongSpoiler need a target count; the field keeps its default 0
            // otherwise.
            if (_automation.TestMode == TestModes.CarRight)
            {
                _wantedCorrectWord = 2;
            }
            else if (_automation.TestMode == TestModes.WrongSpoiler)
            {
                _wantedCorrectWord = 3;
            }

            _dateTime = dateTime;

            // Keys read "state.interaction", for example "{WaitForAnswer}.1", and start false.
            // VerifyFlow and VerifyFlowAtEnd work on these entries. This first group is registered
            // in every mode.
            _automation.Flow.Add(String.Format("{0}.0", (int)State.Intro), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)State.PresentQuestion), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)State.PresentQuestionAudio), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)State.PresentQuestionVideo), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)State.WaitForAnswer), false);
            _automation.Flow.Add(String.Format("{0}.1", (int)State.WaitForAnswer), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)State.WordPressed), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)State.Correct), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)State.RewardTransition), false);

            // Modes that answer some questions wrong and then go on to choose car parts and show
            // the car expect both the wrong-answer states and the car-part states.
            if (_automation.TestMode == TestModes.DoGrayAndSpoiler || _automation.TestMode == TestModes.CarRight || _automation.TestMode == TestModes.WrongSpoiler)
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)State.Incorrect), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)State.ForceCorrect), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)State.HelperVideo), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)State.ChooseCarPart), false);
                _automation.Flow.Add(String.Format("{0}.4", (int)State.ChooseCarPart), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)State.ChooseCarPartPicked), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)State.CarShow), false);
                _automation.Flow.Add(String.Format("{0}.5", (int)State.CarShow), false);
            }

            // CarWrong expects the wrong-answer states plus interaction 3 of RewardTransition, but
            // no car-part keys.
            if (_automation.TestMode == TestModes.CarWrong)
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)State.Incorrect), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)State.ForceCorrect), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)State.HelperVideo), false);
                _automation.Flow.Add(String.Format("{0}.3", (int)State.RewardTransition), false);
            }

            // Default answers everything correctly, so only the car-part and car-show keys are
            // added.
            if (_automation.TestMode == TestModes.Default)
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)State.ChooseCarPart), false);
                _automation.Flow.Add(String.Format("{0}.4", (int)State.ChooseCarPart), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)State.ChooseCarPartPicked), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)State.CarShow), false);
                _automation.Flow.Add(String.Format("{0}.5", (int)State.CarShow), false);
            }

            // Default, CarRight and WrongSpoiler start with every answer correct; the other modes
            // start answering wrong.
            _allcorrect = _automation.TestMode == TestModes.Default || _automation.TestMode == TestModes.CarRight || _automation.TestMode == TestModes.WrongSpoiler;

            // AutoDownloadData has no mode attribute on this class, so this flag only turns on
            // when the driver selects that mode by other means.
            _datadriven = _automation.TestMode == TestModes.AutoDownloadData;
            setupScripting();
        }

        [State((int)State.Intro)]
        public void Intro()
        {
            // Plain states hand the base handler and the current state and interaction to the
            // driver, which runs them without any scripted input.
            _automation.EmptyAutomationState(base.Intro, (int)StateManager.State, StateManager.Interaction);
        }

        [State((int)State.PresentQuestion)]
        public void PresentQuestion()
        {
            _automation.EmptyAutomationState(base.PresentQuestion, (int)StateManager.State, StateManager.Interaction);
        }
        
        [State((int)State.PresentQuestionAudio)]
        public void PresentQuestionAudio()
        {
            _automation.EmptyAutomationState(base.PresentQuestionAudio, (int)StateManager.State, StateManager.Interaction);
        }

        [State((int)State.PresentQuestionVideo)]
        public void PresentQuestionVideo()
        {
            _automation.EmptyAutomationState(base.PresentQuestionVideo, (int)StateManager.State, StateManager.Interaction);
        }

        [State((int)State.WaitForAnswer)]
        public new void WaitForAnswer()
        {
            // Stops here once the driver says the activity should end, before the base handler
            // runs again.
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                // Captured before the base handler runs, so the switch below uses the interaction
                // this call began with.
                currentInteraction = StateManager.Interaction;
                try
                {
                    // Base errors are logged as activity errors and do not stop the scripting
                    // below; errors in the scripting itself reach the outer catch and are logged
                    // as automation errors.
                    base.WaitForAnswer();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                // Interaction 0 only records that the state was reached, while interaction 1 is
                // where the script acts on the question page.
                switch (currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, currentInteraction);
                        break;
                    case 1:
                        ProcessPage(StateManager.State, currentInteraction);
                        break;
                }
            }
            catch (Exception er)
            {
                _automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
            }
        }

        [State((int)State.WordPressed)]
        public void WordPressed()
        {
            _automation.EmptyAutomationState(base.WordPressed, (int)StateManager.State, StateManager.Interaction);
        }

        [State((int)State.Correct)]
        public void Correct()
        {
            _automation.EmptyAutomationState(base.Correct, (int)StateManager.State, StateManager.Interaction);
        }

        [State((int)State.Incorrect)]
        public void Incorrect()
        {
            _automation.EmptyAutomationState(base.Incorrect, (int)StateManager.State, StateManager.Interaction);
        }

        [State((int)State.ForceCorrect)]
        public void ForceCorrect()
        {
            _automation.EmptyAutomationState(base.ForceCorrect, (int)StateManager.State, StateManager.Interaction);
        }

        [State((int)State.HelperVideo)]
        public void HelperVideo()
        {
            _automation.EmptyAutomationState(base.HelperVideo, (int)StateManager.State, StateManager.Interaction);
        }

        [State((int)State.RewardTransition)]
        public new void RewardTransition()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            
            try
            {
                currentInteraction = StateManager.Interaction;
                try
                {
                    base.RewardTransition();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, currentInteraction);
                        break;
                    case 3://TestTransition
                        // Data-driven runs do not register this key in the constructor, so it is
                        // added on first arrival, guarded so a second visit does not add it again.
                        if (_datadriven && !_automation.Flow.ContainsKey(String.Format("{0}.3", (int)State.RewardTransition)))
                        {
                            _automation.Flow.Add(String.Format("{0}.3", (int)State.RewardTransition), false);
                        }
                        // Raises the script step to at least State.ChooseCarPart on arrival here
                        // and never lowers a higher step.
                        if(_automation.State < (int)State.ChooseCarPart)
                        {
                            _automation.State = (int)State.ChooseCarPart;
                        }                        
                        ProcessPage(StateManager.State, currentInteraction);
                        break;
                }
            }
            catch (Exception er)
            {
                _automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
            }
        }

        [State((int)State.ChooseCarPart)]
        public new void ChooseCarPart()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                currentInteraction = StateManager.Interaction;
                try
                {
                    base.ChooseCarPart();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, currentInteraction);
                        break;
                    case 3:
                        // Spreads data sets over the part buttons. For example, DataSet 7 with 5
                        // buttons selects index 2. The script then jumps to the State.WordPressed
                        // step.
                        _partIndex = base.DataSet % base.PartButtons.Count;
                        _automation.State = (int)State.WordPressed;
                        break;
                    case 4:
                        ProcessPage(StateManager.State, currentInteraction);
                        break;
                }
            }
            catch (Exception er)
            {
                _automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
            }
        }

        [State((int)State.ChooseCarPartPicked)]
        public new void ChooseCarPartPicked()
        {
            _automation.EmptyAutomationState(base.ChooseCarPartPicked, (int)StateManager.State, StateManager.Interaction);
        }

        [State((int)State.CarShow)]
        public new void CarShow()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                currentInteraction = StateManager.Interaction;
                try
                {
                    base.CarShow();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, currentInteraction);
                        break;
                    case 4:
                        // Interaction 4 of CarShow sets the script step to State.Correct instead
                        // of running ProcessPage.
                        _automation.State = (int)State.Correct;
                        break;
                    case 5:
                        ProcessPage(StateManager.State, currentInteraction);
                        break;
                }
            }
            catch (Exception er)
            {
                _automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
            }
        }

        #region scripting

        /// <summary>
        /// Callback for TakeScreenshot in step 60. The baseline name is the text after the last dot
        /// of this.ToString() plus imageName; if ToString gives the full type name, that yields
        /// "Test_CoolCars" + "CarRight" = "Test_CoolCarsCarRight".
        /// </summary>
        private void ScreenshotDone(byte[] image)
        {
            if (_automation.Verbose) _logger.Info("Screenshot Done", false);

            string[] x = Regex.Split(this.ToString(), @"\.");
            List<string> name;

            name = new List<string>() { x[x.Length - 1] + imageName };
            
            // Calls PreviousState and then adds one, so the script resumes one past the step
            // PreviousState restores. ImageCompareDone adds one more when the compare returns.
            _automation.PreviousState();
            _automation.State++;

            // Compares against baselines stored under "CoolCars" for the current DataSet, passing
            // 15 and .5f as given.
            _automation.CompareImage(image, name, "CoolCars", base.DataSet, ImageCompareDone, 15, .5f);
        }
        
        /// <summary>
        /// Maps the compare result, matched without regard to case, to a log entry. Only "fail" and
        /// any unlisted text clear _passed; disabled, offline and new-baseline results leave it as
        /// it was.
        /// </summary>
        private void ImageCompareDone(string result)
        {
            if (_automation.Verbose) _logger.Info("Compare Image Done: " + result);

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
                    _logger.Info("Image compare disabled.", false);
                    break;
                case "not connected to automation server":
                    _logger.Info("Not Connected to Automation Server.", false);
                    break;
                default:
                    _logger.Error("Unknown result returned from ImageCompare: " + result);
                    _passed = false;
                    break;
            }
            // Advances the script in every case, including failures, so the test always moves on
            // to validation.
            _automation.State++;


        }

        /// <summary>
        /// Setting State to -1 makes the next ProcessPage call release the mouse and stamp
        /// _clicked.
        /// </summary>
        private void ClickOnCheckmark()
        {
            _automation.Controller.ClickOnSprite(this.CheckMark, true);
            _automation.State = -1;
        }
        /// <summary>
        /// Returns false until more than one second has passed since the last release. Steps that
        /// call it return early and retry on a later call, keeping the same step.
        /// </summary>
        private bool WaitForNextClick()
        {
            return(_dateTime.Now - _clicked).TotalMilliseconds > 1000; 
        }

        /// <summary>
        /// Runs one script step per call, chosen by _automation.State; a call either does one
        /// action and changes State, or returns to wait. Steps 2 to 7 answer wrong, click the
        /// checkmark and walk the helper buttons; steps 8 to 10 answer correctly and loop to the
        /// next word; step 50 picks car parts; step 60 onward screenshots, validates and posts.
        /// </summary>
        private void ProcessPage(int state, int interaction)
        {
            // Every call records the current state and interaction in the flow, even when the step
            // below only waits.
            _automation.VerifyFlow(state, interaction);
            
            switch (_automation.State)
            {


                case -4://image compare
                    // Step -4 is held while the screenshot and compare callbacks run; they move
                    // State on, so this call only logs.
                    _logger.Info("Screenshot spool", false);
                    break;


                case -2://LetGo Left
                    // Release after a click: stamp the time for WaitForNextClick, then
                    // PreviousState followed by an increment moves the script past the step that
                    // clicked.
                    _automation.Controller.ReleaseMouseButton(0* 0, true);
                    _clicked = _dateTime.Now;
                    _automation.PreviousState();
                    _automation.State++;
                    break;

                case -1://LetGo Right
                    _automation.Controller.ReleaseMouseButton(0* 0, false);
                    _clicked = _dateTime.Now;
                    _automation.PreviousState();
                    _automation.State++;
                    break;

                case 0:
                    _automation.State++;
                    // Step 0 runs before the first question; step 10 loops back to 1, not 0, so
                    // _carPartQuestion is reset only here.
                    _carPartQuestion = CarParts.Color;
                    break;
                case 1:
                    _automation.State++;
                    _questionNumber++;
                    // Rebuilds the word lists for the new page; the word at CorrectWordIndex
                    // becomes _correctWord and all others go to _wrongWord in page order.
                    _wrongWord.Clear();

                    _logger.Debug("@@@ Scripting @@@ question number: " + _questionNumber);

                    for (int i = 0; i < this.CurrentWords.Count; i++)
                    {
                        if (i == this.CorrectWordIndex)
                        {
                            _correctWord = this.WordBackgrounds[i];
                        }
                        else
                        {
                            _wrongWord.Add(this.WordBackgrounds[i]);
                        }
                    }

                    // For example, in CarRight (_wantedCorrectWord 2), the first two questions
                    // start with _correctWordCount 0 and 1 and are answered correctly; from the
                    // third question on the count is 2 and the script answers wrong first.
                    if (_automation.TestMode == TestModes.CarRight || _automation.TestMode == TestModes.WrongSpoiler)
                    {
                        if (_correctWordCount >= _wantedCorrectWord)
                        {
                            _allcorrect = false;
                        }
                    }

                    // Data-driven runs always clear _allcorrect, so per-question answers from
                    // GetAnswer decide the path.
                    if (_automation.TestMode == TestModes.AutoDownloadData)
                    {
                        this._allcorrect = false;
                    }
                    _logger.Info("Page Setup");
                    break;

                case 2:
                    if (!WaitForNextClick())
                    {
                        return;
                    }
                    if(_datadriven)
                        {
                            // The answer file is read by question number; the flow keys then added
                            // make sure the states reached by that answer's path are expected.
                            _answerCorrect = _automation.GetAnswer(_questionNumber.ToString());
                            _logger.Debug("@@@ Scripting @@@ AllCorrect turned on: " + _allcorrect.ToString());

                            _logger.Debug("@@@ Scripting @@@ Answer to question: " + _answerCorrect.ToString());

                            if (!_answerCorrect)
                            {
                                addCorrectFlow();
                            }
                            else
                            {
                                addIncorrectFlow();
                            }
                        }


                    // Wrong-answer branch: taken only when not all answers are correct, the
                    // Spoiler question is not being skipped and no correct data-driven answer
                    // applies. Otherwise the script steps through 3 to 7 without clicking until
                    // step 8.
                    if (!_allcorrect && !this.DoGraySpoiler && !_answerCorrect)
                    {
                        _automation.Controller.ClickOnSprite(_wrongWord[0], true);
                        _automation.State = -1;
                        _index = 0;
                        _logger.Info("Wrong Word 1");
                    }
                    else
                    {
                        _automation.State++;
                    }
                    break;
                case 3:
                    if (!WaitForNextClick())
                    {
                        return;
                    }
                    if (!_allcorrect && !this.DoGraySpoiler && !_answerCorrect)
                    {
                        ClickOnCheckmark();
                        _logger.Info("Checkmark");
                    }
                    else
                    {
                        _automation.State++;
                    }
                    break;
                case 4:
                    if (!WaitForNextClick())
                    {
                        return;
                    }
                    if (!_allcorrect && !this.DoGraySpoiler && !_answerCorrect)
                    {
                        // If the word at _index is grayed, that index is skipped once before
                        // clicking. The helper button at the resulting index is clicked and _index
                        // moves past it.
                        if (CurrentWords[_index].IsGrayed)
                        {
                            _index++;
                        }
                        _logger.Info(String.Format("Clicking on HelperButtions[{0}] ({1})", _index, HelperButtons[_index].MediaName));
                        _automation.Controller.ClickOnSprite(this.HelperButtons[_index++], true);
                        _automation.State = -1;
                    }
                    else
                    {
                        _automation.State++;
                    }
                    break;
                case 5:
                    if (!WaitForNextClick())
                    {
                        return;
                    }
                    // Loops back to step 4 until every helper button has been clicked, then goes
                    // on to the second wrong word.
                    if (_index < this.HelperButtons.Count() && !_allcorrect && !this.DoGraySpoiler && !_answerCorrect)
                    {
                        _automation.State = 4;
                        _logger.Info("Repeat next helper button");
                    }
                    else
                    {
                        _logger.Info("Moving on to next word.");
                        _automation.State++;
                    }

                    break;
                case 6:
                    if (!WaitForNextClick())
                    {
                        return;
                    }
                    if (!_allcorrect && !this.DoGraySpoiler && !_answerCorrect)
                    {
                        _automation.Controller.ClickOnSprite(_wrongWord[1], true);
                        _automation.State = -1;
                        _logger.Info("Wrong Word 2");
                    }
                    else
                    {
                        _automation.State++;
                    }
                    break;
                case 7:
                    if (!WaitForNextClick())
                    {
                        return;
                    }
                    if (!_allcorrect && !this.DoGraySpoiler && !_answerCorrect)
                    {
                        ClickOnCheckmark();
                        _logger.Info("Checkmark");
                    }
                    else
                    {
                        _automation.State++;
                    }
                    break;
                case 8:
                    if (!WaitForNextClick())
                    {
                        return;
                    }
                    // Reached on every question whatever the mode; counting here is what later
                    // switches CarRight and WrongSpoiler to wrong answers.
                    _correctWordCount++;
                    _automation.Controller.ClickOnSprite(this._correctWord, true);
                    _automation.State = -1;
                    _logger.Info("Correct Word");
                    break;
                case 9:
                    if (!WaitForNextClick())
                    {
                        return;
                    }
                    // Moves the question to the next part after each correct answer, which is how
                    // DoGraySpoiler becomes true in DoGrayAndSpoiler mode.
                    _carPartQuestion += 1;
                    ClickOnCheckmark();
                    _logger.Info("Checkmark");
                    break;
                case 10:
                    _automation.State = 1;
                    _logger.Info("Next word");
                    break;
                case 50:
                    // Clicks PartButtons[_partIndex] once per pass while _carPart counts 0 to 3;
                    // on the pass where it reaches Spoiler (4) the spoiler branch below runs
                    // instead.
                    if (_carPart != CarParts.Spoiler)
                    {
                        _logger.Info(String.Format("Selected Part {0}", _partIndex));
                        _automation.Controller.ClickOnSprite(this.PartButtons[_partIndex], true);
                        _automation.State = -1;
                        _carPart = _carPart + 1;
                        _logger.Info("Car Part");
                        break;
                    }
                    // Picks the spoiler button from the data set in blocks of five. For example,
                    // DataSet 13 falls in 12 to 16 and gives button 2; data sets outside 7 to 26
                    // use button 0.
                    int _rightCarPart = 0;
                    if(base.DataSet >= 7 && base.DataSet <= 11)
                    {
                        _rightCarPart = 1;
                    }else if(base.DataSet >= 12 && base.DataSet <= 16)
                    {
                        _rightCarPart = 2;
                    }else if(base.DataSet >= 17 && base.DataSet <= 21)
                    {
                        _rightCarPart = 3;
                    }else if(base.DataSet >= 22 && base.DataSet <= 26)
                    {
                        _rightCarPart = 4;
                    }
                    
                    _logger.Info(String.Format("Selected Spoiler Part {0}", _rightCarPart));

                    _automation.Controller.ClickOnSprite(this.PartButtons[_rightCarPart], true);

                    _automation.State = -1;
                    // Resets the part counter so a later pass through step 50 starts again at
                    // Color.
                    _carPart = CarParts.Color;
                    _logger.Info("Car Part (Spolier)");
                    break;

                case 60:
                    // Data-driven runs take no screenshot; the step leaves State unchanged.
                    if (_datadriven)
                        break;
                    _logger.Info("Screenshot");
                    _automation.State = -4;
                    // Capture region given to TakeScreenshot as x 150, y 200, width 650, height
                    // 300.
                    UnityEngine.Rect imageSize = new UnityEngine.Rect(150,200,650,300);
                    // The mode-specific names are checked before _allcorrect, so CarRight and
                    // WrongSpoiler keep their own baseline names even after _allcorrect turns
                    // false.
                    if (_automation.TestMode == TestModes.DoGrayAndSpoiler)
                    {
                        imageName = "GrayWithSpoiler";
                    }else if (_automation.TestMode == TestModes.CarRight)
                    {
                        imageName = TestModes.CarRight.ToString();                        
                    }else if(_automation.TestMode == TestModes.WrongSpoiler)
                    {
                        imageName = TestModes.WrongSpoiler.ToString();
                    }
                    else if (_allcorrect)
                    {
                        imageName = "CarRight";                        
                    }
                    else
                    {
                        imageName = "CarWrong";                        
                    }
                    
                    _automation.TakeScreenshot(ScreenshotDone, imageSize);
                    break;
                case 62:
                    // Jumps over any steps between 62 and 100 straight to validation.
                    _automation.State = 100;
                    break;

                case 100:
                    _logger.Info("Validation");
                    // Final flow check; its result replaces _passed, which carries in any image
                    // compare failure.
                    _passed = _automation.VerifyFlowAtEnd(_passed);
                    _automation.State++;
                    break;
                case 101:
                    {
                        _logger.Info("PostFinalResult");
                        _automation.PostFinalResult(_passed);
                        _automation.State++;
                    }
                    break;
                case 102:
                    // Last step: the driver ends the activity, and State is not advanced further.
                    _automation.AutomationLetsGo(this);
                    break;
               
            }

        }

        /// <summary>
        /// Only the two bounds are named; arithmetic on these values in step 50 and step 9 runs
        /// through the unnamed values 1 to 3 and past 4.
        /// </summary>
        enum CarParts : int
        {
            Color = 0,
            Spoiler = 4
        }

        private void setupScripting()
        {
            

        }


        /// <summary>
        /// Adds the car-part and car-show keys, each only when it is missing, so calling it on
        /// every question never registers a key twice. It is called when GetAnswer returns true.
        /// </summary>
        private void addIncorrectFlow()
        {
            if (!_automation.Flow.ContainsKey(String.Format("{0}.0", (int)State.ChooseCarPart)))
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)State.ChooseCarPart), false);
            }
            if (!_automation.Flow.ContainsKey(String.Format("{0}.4", (int)State.ChooseCarPart)))
            {
                _automation.Flow.Add(String.Format("{0}.4", (int)State.ChooseCarPart), false);
            }
            if (!_automation.Flow.ContainsKey(String.Format("{0}.0", (int)State.ChooseCarPartPicked)))
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)State.ChooseCarPartPicked), false);
            }
            if (!_automation.Flow.ContainsKey(String.Format("{0}.0", (int)State.CarShow)))
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)State.CarShow), false);
            }
            if (!_automation.Flow.ContainsKey(String.Format("{0}.5", (int)State.CarShow)))
            {
                _automation.Flow.Add(String.Format("{0}.5", (int)State.CarShow), false);
            }
        }
        /// <summary>
        /// Adds the Incorrect, ForceCorrect and HelperVideo keys when missing. It is called when
        /// GetAnswer returns false, and repeated calls leave existing entries unchanged.
        /// </summary>
        private void addCorrectFlow()
        {
            if (!_automation.Flow.ContainsKey(String.Format("{0}.0", (int)State.Incorrect)))
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)State.Incorrect), false);
            }
            if (!_automation.Flow.ContainsKey(String.Format("{0}.0", (int)State.ForceCorrect)))
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)State.ForceCorrect), false);
            }
            if (!_automation.Flow.ContainsKey(String.Format("{0}.0", (int)State.HelperVideo)))
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)State.HelperVideo), false);
            }            
        }

        #endregion
    }
}
