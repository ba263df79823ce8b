/*
 * Automated test for the letters-and-colors painting activity: it subclasses the activity and runs
 * each base state method before adding its own simulated input. State 1 disables the utility bar
 * if it is showing and maps color names to swatch sprites. Interaction 2 of state 2 runs a
 * sub-state machine on _automation.State, stepping through twelve colors: choose a color, drag the
 * sliders or click a swatch, paint a stroke and check a pixel, erase and check again, and for
 * yellow only, press the arrows and check that the image changes. Most steps take several calls
 * and wait on boolean flags that sprite press handlers set. Failed checks clear _passed, while
 * exceptions post a failure and set _letsGo so that the next state call ends through LetsGo.
 */
using System;
using System.Collections.Generic;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Activities.LetrasYColores;
using Imagine.Activities;
using Imagine.Interface.Enum.Automation;


    namespace Imagine.Activities.Test_LetrasYColores
    {
        /// <summary>
        /// These attributes register the class for the English and Live automation modes and mark
        /// it as an activity test.
        /// </summary>
        [AutomationMode(TestModes.English, Language.English, true)]
        [AutomationMode(TestModes.Live, true)]
        [AutomationActivityTest]
        public class Test_LetrasYColores : LetrasYColores.LetrasYColores
        {
        #region  variable declarations
            /// <summary>
            /// Holds a copy of StateManager.Interaction, read at the top of every state call; it is
            /// -1 until the first call.
            /// </summary>
            int _currentInteraction = -1;
            const int NUM_DATASETS = 49; // The first dataset is the custom color which uses the drag
            // Arrow down only works once per instance of the App
            const int DOWN_PRESSES = 1;
            /// <summary>
            /// These step flags are set by the steps themselves or by press handlers, and state 1
            /// of the sub-machine clears them when it moves to the next color.
            /// </summary>
            bool _thumbStarted = false;
            bool _thumbEnded = false;
            bool _arrowStarted = false;
            bool _arrowDone = false;
            bool _arrowUpEventsAdded = false;
            bool _arrowDownEventsAdded = false;
            bool _eraserDone = false;
            bool _eraserStarted = false;
            bool _eraserEventsAdded = false;
            /// <summary>
            /// _started and _done are shared by the slider drag, the swatch click and the painting
            /// stroke, which run one after another for each color.
            /// </summary>
            bool _started = false;
            bool _done = false;
            bool _addedSwatches = false;
            bool _colorSwatchesEventsAdded = false;
            bool _sliderRedDone = false;
            bool _sliderGreenDone = false;
            bool _sliderBlueDone = false;
            readonly IAutomation _automation;
            readonly ILogger _logger;
            /// <summary>
            /// These are the stroke endpoints; WalkSprite moves _startingPoint toward _endingPoint
            /// in place through its ref parameter.
            /// </summary>
            Point _startingPoint;
            Point _endingPoint;
            /// <summary>
            /// This is the drag path on a slider when the custom color is built; _swatchStart is
            /// moved in place in the same way.
            /// </summary>
            Point _swatchStart;
            Point _swatchEnd;
            /// <summary>
            /// Maps each color name to its expected pixel color; the "custom" entry is added on
            /// demand by CreateCustomColor.
            /// </summary>
            Dictionary<String, Color> _swatchColor;
            /// <summary>
            /// AddSwatches fills this with the clickable swatch sprites during the first State1
            /// call.
            /// </summary>
            Dictionary<String, IGraphic> _swatchGraphic;
            String _currentColor;
            /// <summary>
            /// These are the custom slider targets as X positions, recomputed for every color at
            /// 15%, 60% and 85% of the slider range.
            /// </summary>
            double _customRed;
            double _customGreen;
            double _customBlue;
            /// <summary>
            /// Set once a stroke has been verified; the next visit to painting state 4 clears it
            /// and moves down one row.
            /// </summary>
            bool _testFinished = false;
            /// <summary>
            /// Set to true in the constructor, cleared by failed color or image checks, then passed
            /// through VerifyFlowAtEnd before the final result is posted.
            /// </summary>
            bool _passed;
            /// <summary>
            /// The pixel checked after painting, in drawing-texture coordinates, where Y is counted
            /// from the bottom.
            /// </summary>
            Point _testPoint;
            /// <summary>
            /// Records the image shown before an arrow click, so VerifyCurrentImageName can tell
            /// whether the arrow changed it.
            /// </summary>
            IGraphic _previousGraphic;
            int _numOfPresses;
            /// <summary>
            /// _infoSent and _posted make state 8, which runs on repeated calls, log and post the
            /// final result only once.
            /// </summary>
            bool _infoSent = false;
            bool _letsGo = false;
            /// <summary>
            /// The color index passed to SetColor; it starts at 0, so the first increment selects
            /// color 1, "custom".
            /// </summary>
            int iColor;
            bool _moveToNextColor = true; //This is a flag since state method runs four times per state.  If it is true, then it will move to next color.
            bool _debug = false;
            bool _eventClicked = false;
            /// <summary>
            /// A float because the first row is briefly set to 0.5 while the starting click is
            /// made.
            /// </summary>
            float _numOfLinesPainted;
            bool _posted = false;
        #endregion

        #region  constructors
            /// <summary>
            /// Sets up and enables automation, registers the expected flow points and builds the
            /// table of expected colors.
            /// </summary>
            public Test_LetrasYColores(ActivityDependencies dependencies, IAutomation automation)
                : base(dependencies)
            {
                _automation = automation;
                _logger = dependencies.Logger;
                // Automation is set up and enabled before the optional grid and mouse indicator
                // are created on the controller.
                _automation.SetupAutomation(this, true);
                _automation.Controller.EnableAutomation();
                if ( _debug ) {
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);
            }

                _passed = true;
            // Add Flow Checks
                _automation.Flow.Add(string.Format("{0}.{1}", 1, 1));
                _automation.Flow.Add(string.Format("{0}.{1}", 2, 0));

                // Expected colors are given as slider positions: the midpoint is (Max+Min)/2, the
                // quarter point is (Max-Min)*.25+Min and the three-quarter point is
                // (Max-Min)*.75+Min. With a range of 0 to 100, brown is red 50, green 25 and blue
                // 0 before SlidersToColors converts it.
                _swatchColor = new Dictionary<String, Color>
                               {
                                   {"black", SlidersToColors(SliderMin, SliderMin, SliderMin)},
                                   {"blue", SlidersToColors(SliderMin, SliderMin, SliderMax)},
                                   {"brown", SlidersToColors((SliderMax + SliderMin)/2, (SliderMax - SliderMin)*.25 + SliderMin, SliderMin)},
                                   {"gray", SlidersToColors((SliderMax + SliderMin)/2, (SliderMax + SliderMin)/2, (SliderMax + SliderMin)/2)},
                                   {"green", SlidersToColors(SliderMin, SliderMax, SliderMin)},
                                   {"orange", SlidersToColors(SliderMax, (SliderMax + SliderMin)/2, SliderMin)},
                                   {"pink", SlidersToColors(SliderMax, (SliderMax - SliderMin)*.25 + SliderMin, (SliderMax + SliderMin)/2)},
                                   {"purple", SlidersToColors((SliderMax - SliderMin)*.75  + SliderMin, (SliderMax - SliderMin)*.25  + SliderMin, SliderMax)},
                                   {"red", SlidersToColors(SliderMax, SliderMin, SliderMin)},
                                   {"white", SlidersToColors(SliderMax, SliderMax, SliderMax)},
                                   {"yellow", SlidersToColors(SliderMax, SliderMax, SliderMin)}
                               };
                // Filled by AddSwatches on the first State1 call that gets past the base method.
                _swatchGraphic = new Dictionary<string, IGraphic>();
            }

        #endregion

            #region StateMethods

            /// <summary>
            /// Runs the base initialization, disables the utility bar if shown, resets the
            /// automation sub-state and registers swatches, then verifies the flow on interaction
            /// 1.
            /// </summary>
            [State(1)]
            public void State1_InitializationAndTutorial()
            {
                // After a recorded failure, CheckLetsGo calls LetsGo and this call returns without
                // doing anything more.
                CheckLetsGo();
                if (_letsGo)
                    return;
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    // The inner try treats exceptions from the base activity as product failures
                    // through FailTest; the outer catch reports all other exceptions as script
                    // errors.
                    try
                    {
                        base.State1_InitializationAndTutorial();
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }

                        // Resetting to 1 means that interaction 2 of state 2 starts with color
                        // selection.
                        _automation.State = 1;

                        // The guard keeps repeated State1 calls from adding keys twice, since
                        // Dictionary.Add throws on a duplicate key.
                        if (_addedSwatches == false)
                            AddSwatches();
                    }
                    catch (Exception ex)
                    {
                        FailTest(ex);
                    }
                    switch (_currentInteraction)
                    {
                        case 1:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    FailScriptTest(ex);
                }
            }

            /// <summary>
            /// Runs the base game loop on every call, then checks the flow on interaction 0 and
            /// drives the color sub-machine on interaction 2.
            /// </summary>
            [State(2)]
            public void State2_GameLoop()
            {
                CheckLetsGo();
                if (_letsGo)
                    return;
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State2_GameLoop();
                    }
                    catch (Exception ex)
                    {
                        FailTest(ex);
                    }
                    switch (_currentInteraction)
                    {
                        #region Interaction 0
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        #endregion

                        #region Interaction 2
                        // Each call handles one step of _automation.State. An unfinished step
                        // either asks for RepeatInteraction or breaks with State unchanged, so a
                        // later call tries it again.
                        case 2:
                            switch (_automation.State)
                            {
                                case 1:
                                    _logger.Info("Derived 2 interaction 1");
                                    // Because of _moveToNextColor, iColor moves on only once per
                                    // color even if this step runs again; state 8 sets the flag
                                    // back to true when more colors remain.
                                    if (iColor <= 12 && _moveToNextColor)
                                    {
                                        // On the first pass iColor goes from 0 to 1, and SetColor
                                        // selects "custom".
                                        iColor++;
                                        SetColor();
                                        _logger.Info("Color set to " + _currentColor);
                                        _started = false;
                                        _done = false;
                                        _numOfLinesPainted = 0;
                                        _numOfPresses = 0;
                                        _swatchStart = new Point(0, 0);
                                        _swatchEnd = new Point(0, 0);
                                        // With a slider range of 0 to 100, these targets are red
                                        // 15, green 60 and blue 85.
                                        _customRed = (SliderMax - SliderMin) * .15 + SliderMin;
                                        _customGreen = (SliderMax - SliderMin) *.6 + SliderMin;
                                        _customBlue = (SliderMax - SliderMin) * .85 + SliderMin;
                                        _moveToNextColor = false;
                                        _thumbStarted = false;
                                        _thumbEnded = false;
                                        _arrowStarted = false;
                                        _arrowDone = false;
                                        _arrowUpEventsAdded = false;
                                        _arrowDownEventsAdded = false;
                                        _eraserDone = false;
                                        _eraserStarted = false;
                                        _eraserEventsAdded = false;
                                        _colorSwatchesEventsAdded = false;
                                        _eventClicked = false;
                                        _sliderRedDone = false;
                                        _sliderGreenDone = false;
                                        _sliderBlueDone = false;
                                    }
                                    // The sub-state advances whether or not a new color was
                                    // chosen.
                                    _automation.State++;
                                    break;
                                case 2:
                                    _logger.Info("Derived 2 interaction 2");
                                    // The custom color is built by dragging the red, green and
                                    // blue sliders in turn; the interaction repeats until the
                                    // PressEnded handlers of all three have fired.
                                    if (_currentColor == "custom")
                                    {
                                        if ((_sliderBlueDone == false || _sliderGreenDone == false || _sliderRedDone == false))
                                            CreateCustomColor();
                                        else
                                        {
                                            // Once all three sliders are done, the step jumps
                                            // straight to the swatch step, which does nothing more
                                            // for custom.
                                            _automation.State = 3;
                                            break;
                                        }
                                        StateManager.RepeatInteraction();
                                        break;
                                        
                                    }
                                    _automation.State++;
                                    break;
                                case 3:
                                    _logger.Info("Derived 2 interaction 3");
                                    // For a named color, the first call clicks its swatch. A later
                                    // call that finds the click still processing releases the
                                    // button and marks the step done.
                                    if (_currentColor != "custom")
                                    {
                                        _logger.Info("@@@@ DEBUG @@@@ - Before Clicking Swatch _colorSwatchesEventsAdded = (" + _colorSwatchesEventsAdded + ")   " + DateTime.Now.Millisecond);
                                        
                                        // The indexer throws KeyNotFoundException if the name has
                                        // no swatch; the outer catch reports that as a script
                                        // error.
                                        IGraphic ballToClick =  _swatchGraphic[_currentColor];
                                        if (_automation.Controller.IsProcessingClick == false)
                                        {
                                            // This flag marks that the swatch click was issued, so
                                            // the click is sent only once per color.
                                            if (_colorSwatchesEventsAdded == false)
                                            {
                                                _colorSwatchesEventsAdded = true;
                                                _logger.Info("@@@@ DEBUG @@@@ - Initial Clicking Swatch " + DateTime.Now.Millisecond);
                                                _automation.Controller.ClickOnSprite(ballToClick);
                                            }
                                        }
                                        else if(_automation.Controller.IsProcessingClick == true)
                                        {
                                            _logger.Info("@@@@ DEBUG @@@@ - Releasing Mouse " + DateTime.Now.Millisecond);
                                            _automation.Controller.ReleaseMouseButton(MouseButton.Left);
                                            _done = true;
                                        }

                                    }
                                    else
                                    {
                                        _done = true;
                                    }
                                    
                                    // Until the button is released, the interaction repeats and
                                    // stays in this step.
                                    if (!_done)
                                    {
                                        StateManager.RepeatInteraction();
                                        break;
                                    }
                                    _automation.State++;
                                    break;
                                case 4:
                                    _logger.Info("Derived 2 interaction 4");
                                    // This is the number of stroke rows at brush diameter. An
                                    // image 400 high with brush radius 10 gives round(400/20) =
                                    // 20, so rows 0 through 20 are allowed.
                                    var numOfGridLines = Math.Round(CurrentImage.Height / (CurrentImage.BrushRadius * 2)); 
                                    // A verified stroke moves straight to state 5 with
                                    // _testFinished still set. The next color's visit here
                                    // therefore takes the else branch first, which clears it and
                                    // moves down one row, so each color paints a different row.
                                    if (_numOfLinesPainted <= numOfGridLines)
                                    {
                                        if (_testFinished == false)
                                        {
                                            if (_started == false)
                                            {
                                                if (_numOfLinesPainted == 0) _numOfLinesPainted = .5f;  //Needed because first line gets skipped pretty often.
                                                // The press starts 3% of the width from the left
                                                // edge, and Y is row × 1.5 × radius. With radius 10,
                                                // row 0 is pressed at 0.5 × 15 = 7.5 and row 1 at
                                                // 15.
                                                _startingPoint = _automation.Controller.ClickOnSprite( CurrentImage, false, xoffset: Convert.ToSingle(CurrentImage.Width*.03 ), yoffset: _numOfLinesPainted * (CurrentImage.BrushRadius*2 - (CurrentImage.BrushRadius/2) ));
                                                if ( _numOfLinesPainted == .5f ) _numOfLinesPainted = 0 ; //This means it is set back to a whole number.
                                                _started = true;
                                                _logger.Info("Starting point is " + _startingPoint);
                                                // The stroke ends one full image width to the right,
                                                // at the same Y.
                                                _endingPoint = _startingPoint.Add(new Point(CurrentImage.Width, 0));
                                                // The test point turns the screen position into
                                                // texture coordinates, with Y counted from the
                                                // bottom. For an image at Y 100 that is 400 high, a
                                                // texture 512 high and a start at Y 150, the offset
                                                // is 112 and the test Y is 400 - 50 + 112 = 462.
                                                var offset = CurrentImage.DrawingTextureHeight - (int)CurrentImage.Height;
                                                _testPoint = new Point(Math.Round(_startingPoint.X - CurrentImage.X),Math.Round(CurrentImage.Height-(_startingPoint.Y - CurrentImage.Y) + offset));
                                                ShowPointInfo(offset, CurrentImage);
                                                // When debug is off, the step ends here and the
                                                // detailed logging is skipped.
                                                if (_debug == false) break;
                                                _logger.Info(string.Format("@@@@ DEBUG @@@@ CurrentImage Point: {0}", CurrentImage.Location));
                                                _logger.Info(string.Format("@@@@ DEBUG @@@@ Starting Point: {0}", _startingPoint));
                                                _logger.Info(string.Format("@@@@ DEBUG @@@@ Ending Point: {0}", _endingPoint));
                                                _logger.Info(string.Format("@@@@ DEBUG @@@@ Test Point: {0}", _testPoint));
                                            }
                                            else
                                            {
                                                // WalkSprite moves the drag point by 10 per call and
                                                // returns false until it arrives, so the stroke is
                                                // drawn across several calls.
                                                if (WalkSprite(ref _startingPoint, _endingPoint, 10) == false) break;
                                                _automation.Controller.ReleaseMouseButton(MouseButton.Left);
                                                // The pixel under the start of the stroke is
                                                // compared with the expected color; for custom this
                                                // is the entry CreateCustomColor added.
                                                VerifyColor(_swatchColor[_currentColor]);
                                                _testFinished = true;
                                                _automation.State++;
                                            }
                                        }
                                        else
                                        {
                                            _testFinished = false;
                                            _started = false;
                                            _numOfLinesPainted++;
                                        }
                                    }
                                    else
                                    {
                                        // Once the row count goes past the grid, painting is
                                        // skipped and the eraser step follows.
                                        _automation.State++;
                                    }
                                    break;
                                case 5:
                                    _logger.Info("Derived 2 interaction 5");
                                    // Eraser handlers are attached only once. The eraser is
                                    // clicked once per color, and the step waits until its
                                    // PressEnded handler sets _eraserDone.
                                    if (_eraserStarted == false)
                                    {
                                        AddEraserEvents();
                                        _automation.Controller.ClickOnSprite(Eraser);
                                        _eraserStarted = true;
                                    }
                                    if (_eraserDone)
                                    {
                                        // After erasing, the checked pixel is expected to be white
                                        // with zero alpha, within the usual tolerance.
                                        VerifyColor(new Color(255,255,255,0));
                                        _automation.State++;
                                    }
                                    break;
                                case 6:
                                    _logger.Info("Derived 2 interaction 6");

                                    // The arrow steps run only for yellow; every other color
                                    // passes straight through.
                                    if (_currentColor != "yellow")
                                    {
                                        _automation.State++;
                                        break;
                                    }
                                    
                                    AddUpArrowEvents();

                                    if (_arrowStarted == false)
                                    {
                                        // The image shown before the click is stored, so the image
                                        // name can be compared after the arrow.
                                        _previousGraphic = CurrentImage;
                                        _automation.Controller.ClickOnSprite(ArrowUpGraphic);
                                        _arrowStarted = true;
                                        
                                    }
                                    if (_arrowDone)
                                    {
                                        // After the arrow, the thumbnail at position 0 is clicked,
                                        // and the image name is checked only once that thumbnail's
                                        // PressEnded handler has fired.
                                        ClickDrawingGraphicThumbNail();
                                        if (_thumbEnded)
                                        {
                                            VerifyCurrentImageName();
                                            // Clearing these flags lets state 7 reuse them for the
                                            // down arrow.
                                            _arrowDone = false;
                                            _arrowStarted = false;
                                            _thumbEnded = false;
                                            _thumbStarted = false;
                                            _automation.State++;
                                        }
                                    }
                                    break;
                                case 7:
                                    _logger.Info("Derived 2 interaction 7");
                                    if (_currentColor != "yellow")
                                    {
                                        _automation.State++;
                                        break;
                                    }
                                    // The down arrow is clicked while fewer than DOWN_PRESSES
                                    // presses are counted. Its PressEnded handler clears
                                    // _arrowStarted, so another click can be issued until the
                                    // count is reached.
                                    if (_arrowStarted == false)
                                    {
                                        AddDownArrowEvents();
                                        if (_numOfPresses < DOWN_PRESSES)
                                        {
                                            _previousGraphic = CurrentImage;
                                            _automation.Controller.ClickOnSprite(ArrowDownGraphic);
                                            _arrowStarted = true;
                                        }
                                    }
                                    if (_arrowDone  && _numOfPresses == DOWN_PRESSES)
                                    {
                                        ClickDrawingGraphicThumbNail();
                                        if (_thumbEnded)
                                        {
                                            VerifyCurrentImageName();
                                            _automation.State++;
                                        }

                                    }
                                    break;
                                case 8:
                                    // Red, index 12, is the last color: the result is checked,
                                    // logged and posted, and AutomationLetsGo is called on every
                                    // visit. For any other color, the sub-machine loops back to
                                    // choose the next one.
                                    if (iColor == 12)
                                    {
                                        if (_infoSent == false)
                                        {
                                            // VerifyFlowAtEnd is handed _passed and its return
                                            // value becomes the result that is posted.
                                            _passed = _automation.VerifyFlowAtEnd(_passed);

                                            _logger.Info("Derived 2 interaction 8");
                                            _logger.Info("<<<<<<<<<<<<<<Test ends with as a " + _passed);
                                            _infoSent = true;
                                        }
                                        if (_posted == false)
                                        {
                                            _automation.PostFinalResult(_passed);
                                            _posted = true;
                                        }
                                       _automation.AutomationLetsGo(this);
                                    }
                                    else
                                    {
                                        _automation.State = 1;
                                        _moveToNextColor = true;
                                    }
                                    break;
                            }

                            break;
                            #endregion
                    }
                }
                catch (Exception ex)
                {
                    FailScriptTest(ex);
                }
            }


            /// <summary>
            /// Maps iColor to a color name in a fixed order: 1 is custom, 9 is yellow (the only
            /// color with arrow steps) and 12 is red (the last). Any other value leaves
            /// _currentColor unchanged.
            /// </summary>
            void SetColor()
            {
                if (iColor == 1)
                    _currentColor = "custom";
                else if (iColor == 2)
                    _currentColor = "black";
                else if (iColor == 3)
                    _currentColor = "gray";
                else if (iColor == 4)
                    _currentColor = "white";
                else if (iColor == 5)
                    _currentColor = "brown";
                else if (iColor == 6)
                    _currentColor = "purple";
                else if (iColor == 7)
                    _currentColor = "blue";
                else if (iColor == 8)
                    _currentColor = "green";
                else if (iColor == 9)
                    _currentColor = "yellow";
                else if (iColor == 10)
                    _currentColor = "orange";
                else if (iColor == 11)
                    _currentColor = "pink";
                else if (iColor == 12)
                    _currentColor = "red";
            }

            /// <summary>
            /// Handles an exception thrown by the base activity: it logs the state and interaction,
            /// posts a failed result and sets _letsGo, so the next state call ends through
            /// CheckLetsGo.
            /// </summary>
            void FailTest(Exception ex)
            {
                _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            /// <summary>
            /// Same as FailTest, but for exceptions thrown by the test script; the format string
            /// prints the automation state as the fourth argument, before the message.
            /// </summary>
            void FailScriptTest(Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message,_automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            /// <summary>
            /// Maps each color name to its swatch sprite, using the same keys as _swatchColor
            /// except "custom", which has no swatch; the _addedSwatches flag keeps the keys from
            /// being added twice.
            /// </summary>
            void AddSwatches()
            {
                _swatchGraphic.Add("black", SwatchBlack);
                _swatchGraphic.Add("blue", SwatchBlue);
                _swatchGraphic.Add("brown", SwatchBrown);
                _swatchGraphic.Add("gray", SwatchGray);
                _swatchGraphic.Add("green", SwatchGreen);
                _swatchGraphic.Add("orange", SwatchOrange);
                _swatchGraphic.Add("pink", SwatchPink);
                _swatchGraphic.Add("purple", SwatchPurple);
                _swatchGraphic.Add("red", SwatchRed);
                _swatchGraphic.Add("white", SwatchWhite);
                _swatchGraphic.Add("yellow", SwatchYellow);

                _addedSwatches = true;
            }

            /// <summary>
            /// The check fails, and clears _passed, when the current image has the same media name
            /// as the one stored before the arrow click. _previousGraphic must be set first, which
            /// states 6 and 7 do.
            /// </summary>
            void VerifyCurrentImageName()
            {
                if (CurrentImage.MediaName == _previousGraphic.MediaName)
                {
                    _logger.Error("Arrow didn't change current graphic from " + _previousGraphic.MediaName + ".");
                    _passed = false;
                }
                else
                {
                    _logger.Info("Graphic changed from " + _previousGraphic.MediaName + " to " + CurrentImage.MediaName);
                }
            }

            /// <summary>
            /// Clicks the thumbnail whose "Position" var is 0, once per reset of _thumbStarted. Its
            /// PressBegan handler releases the held button and its PressEnded handler sets
            /// _thumbEnded, which states 6 and 7 poll.
            /// </summary>
            void ClickDrawingGraphicThumbNail()
            {
                if (_thumbStarted == false)
                {
                    foreach (var graphic in Thumbnails)
                    {
                        // The var is cast to int, so a thumbnail without an integer "Position"
                        // throws and is reported as a script error.
                        var position = (int)graphic.Vars["Position"];
                        if (position == 0)
                        {
                            graphic.PressBegan +=
                                    (sender, args) =>
                                    {
                                        if (_automation.Controller.IsProcessingClick)
                                        {
                                            _automation.Controller.ReleaseMouseButton(MouseButton.Left);
                                        }
                                    };
                            graphic.PressEnded +=
                                (sender, args) =>
                                {
                                    _thumbEnded = true;
                                };
                            _automation.Controller.ClickOnSprite(graphic);
                            _thumbStarted = true;

                        }
                    }
                }
            }

            /// <summary>
            /// Attaches the down-arrow handlers once per color. PressBegan counts the press and
            /// releases the held button; PressEnded either re-arms another click or sets _arrowDone
            /// once the count reaches DOWN_PRESSES.
            /// </summary>
            void AddDownArrowEvents()
            {
                if (_arrowDownEventsAdded == false)
                {
                    ArrowDownGraphic.PressBegan +=
                        (sender, args) =>
                        {
                            _numOfPresses++;
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(MouseButton.Left);
                            }
                        };
                    ArrowDownGraphic.PressEnded +=
                        (sender, args) =>
                        {
                            if (_numOfPresses < DOWN_PRESSES)
                            {
                                _arrowStarted = false;
                                _arrowDone = false;
                            }
                            else
                            {
                                _arrowDone = true;
                            }

                            


                        };
                    _arrowDownEventsAdded = true;
                }
            }

            /// <summary>
            /// Attaches the up-arrow handlers once per color: PressBegan releases the held button,
            /// and PressEnded sets _arrowDone, which state 6 polls.
            /// </summary>
            void AddUpArrowEvents()
            {
                if (_arrowUpEventsAdded == false)
                {
                    ArrowUpGraphic.PressBegan +=
                        (sender, args) =>
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(MouseButton.Left);
                            }
                        };
                    ArrowUpGraphic.PressEnded +=
                        (sender, args) =>
                        {
                            _arrowDone = true;
                        };
                    _arrowUpEventsAdded = true;
                }
            }

            /// <summary>
            /// Attaches the eraser handlers once per color. PressBegan releases the button only on
            /// the first press, tracked by _eventClicked, and PressEnded sets _eraserDone for state
            /// 5.
            /// </summary>
            void AddEraserEvents()
            {
                if (_eraserEventsAdded == false)
                {
                    Eraser.PressEnded +=
                        (sender, args) =>
                        {
                            _eraserDone = true;
                        };
                    Eraser.PressBegan +=
                        (sender, args) =>
                        {
                            if (!_eventClicked)
                            {
                                _automation.Controller.ReleaseMouseButton(MouseButton.Left);
                                
                            }
                            _eventClicked = true;
                        };
                    _eraserEventsAdded = true;
                }

            }

            /// <summary>
            /// Reads the drawing-surface pixel at _testPoint and compares it with the expected
            /// color using a tolerance. A mismatch logs both colors and clears _passed, but the
            /// test keeps running.
            /// </summary>
            void VerifyColor(Color expectedColor)
            {
                var currentColor = CurrentImage.GetDrawableSurfacePixel(_testPoint);
                ShowPointInfo(CurrentImage.DrawingTextureHeight - (int)CurrentImage.Height, CurrentImage);
                if (ColorsAreNearlyEqual(currentColor, expectedColor))
                {
                    _logger.Info("******* Automation passed - color on image verified *******");
                    _logger.Info("******* Current color of image is R " + currentColor.R + " G " + currentColor.G + " B " + currentColor.B);

                    _logger.Info("******* Current color of image is R " + expectedColor.R + " G " + expectedColor.G + " B " + expectedColor.B);
                }
                else
                {
                    _logger.Info("******* Color expected is R " + expectedColor.R + " G " + expectedColor.G + " B " + expectedColor.B);
                    _logger.Info("******* Actual color is R " + currentColor.R + " G " + currentColor.G + " B " + currentColor.B);
                    _logger.Error("******* Automation failed - color on image not verified for color: " + _currentColor + " *******");
                    _passed = false;
                }
            }

            /// <summary>
            /// Logs the stroke and test-point geometry, the texture offset and the brush radius,
            /// for diagnosing where the pixel check landed.
            /// </summary>
            void ShowPointInfo(int offset, IDrawableGraphic drawableGraphic)
            {
                _logger.Info("Ending point is " + _endingPoint);
                _logger.Info("TestPoint is " + _testPoint);
                _logger.Info("CurrentImage height " + CurrentImage.Height
                    + " Width " + CurrentImage.Width
                    + " Location " + CurrentImage.Location);

                _logger.Info("Drawing Texture height " + drawableGraphic.Height
                    + " Width " + drawableGraphic.Width);
                _logger.Info("Offset is " + offset);
                _logger.Info("Brush radius is " + CurrentImage.BrushRadius);
            }

            /// <summary>
            /// Each call either starts or continues one slider drag. While no drag is under way, it
            /// picks the first unfinished slider in red, green, blue order, attaches handlers and
            /// presses it. Once PressBegan has set _started, each call walks the drag by 2 toward
            /// the target and releases the button on arrival.
            /// </summary>
            void CreateCustomColor()
            {
                IGraphic slider;
                if (!_started)
                {
                    if (_sliderRedDone == false)
                    {
                        slider = SliderRed;
                        // The drag target is the custom X position at the slider's vertical
                        // center, and the drag starts from the slider's own location.
                        _swatchEnd = new Point(_customRed, slider.Y + slider.Height / 2);
                        slider.PressEnded +=
                            (sender, args) =>
                            {
                                _sliderRedDone = true;
                            };
                    }
                    else if (_sliderGreenDone == false && _sliderRedDone)
                    {
                        slider = SliderGreen;
                        _swatchEnd = new Point(_customGreen, slider.Y + slider.Height / 2);
                        slider.PressEnded +=
                            (sender, args) =>
                            {
                                _sliderGreenDone = true;
                            };
                    }
                    else if (_sliderBlueDone == false && _sliderGreenDone)
                    {
                        slider = SliderBlue;
                        _swatchEnd = new Point(_customBlue, slider.Y + slider.Height / 2);
                        slider.PressEnded +=
                            (sender, args) =>
                            {
                                _sliderBlueDone = true;
                            };
                    }
                    else
                    {
                        slider = SliderBlue;
                    }

                    // These handlers tie _started to the press, so the next call after the release
                    // picks the following slider.
                    slider.PressEnded +=
                        (sender, args) =>
                        {
                            _started = false;
                        };
                    slider.PressBegan +=
                        (sender, args) =>
                        {
                            _started = true;
                        };
                    _swatchStart = new Point(slider.Location.X, slider.Y + slider.Height / 2);

                    // The expected custom color is added once, from each target minus half the
                    // slider width. With targets 15, 60 and 85 and a width of 10, the positions
                    // are 10, 55 and 80.
                    if (!_swatchColor.ContainsKey("custom"))
                    {
                        _swatchColor.Add("custom",
                            SlidersToColors(_customRed - slider.Width/2, _customGreen - slider.Width/2, _customBlue - slider.Width/2));
                    }
                    _automation.Controller.ClickOnSprite(slider);
                }
                else
                {
                    if (WalkSprite(ref _swatchStart, _swatchEnd, 2) == false) return;
                    _automation.Controller.ReleaseMouseButton(MouseButton.Left);
                }

            }

            /// <summary>
            /// Two colors match when every channel, alpha included, differs by at most 4. For
            /// example, 250 against 255 differs by 5 and fails, while 251 passes.
            /// </summary>
            static bool ColorsAreNearlyEqual(Color c1, Color c2)
            {
                if (Math.Abs(c1.R - c2.R) > 4) return false;
                if (Math.Abs(c1.G - c2.G) > 4) return false;
                if (Math.Abs(c1.B - c2.B) > 4) return false;
                return Math.Abs(c1.A - c2.A) <= 4;
            }

            /// <summary>
            /// This handler removes itself after firing once and sets _done.
            /// </summary>
            void GraphicOnPressEnded(object sender, PressEventArgs pressEventArgs)
            {
                var p = (IGraphic)sender;
                p.PressEnded -= GraphicOnPressEnded;
                _done = true;
            }

            /// <summary>
            /// This handler removes itself after firing once and releases the left button if a
            /// click is still being processed.
            /// </summary>
            void GraphicOnPressBegan(object sender, PressEventArgs pressEventArgs)
            {
                var p = (IGraphic)sender;
                p.PressBegan -= GraphicOnPressBegan;
                if (_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ReleaseMouseButton(MouseButton.Left);
                }

            }

            /// <summary>
            /// Passes begin by reference, so the controller's WalkToPoint advances it by the given
            /// step. Callers treat a false result as not yet arrived and call again on the next
            /// state call.
            /// </summary>
            bool WalkSprite(ref Point begin, Point end, float step = 2)
            {
                 return _automation.Controller.WalkToPoint(ref begin, end, step, true);
            }

            /// <summary>
            /// Called at the top of every state method; once a failure has set _letsGo, it hands
            /// control to LetsGo.
            /// </summary>
            public void CheckLetsGo()
            {
                if (_letsGo)
                    LetsGo();
            }

            /// <summary>
            /// Converts each slider position with the base ConvertSliderPositionToRGB and rounds it
            /// with Convert.ToInt32, which rounds halves to the nearest even number.
            /// </summary>
            Color SlidersToColors(double r, double g, double b)
            {
                return new Color( Convert.ToInt32(ConvertSliderPositionToRGB(r)), Convert.ToInt32(ConvertSliderPositionToRGB(g)), Convert.ToInt32(ConvertSliderPositionToRGB(b)));
            }
            #endregion

        }
    }
