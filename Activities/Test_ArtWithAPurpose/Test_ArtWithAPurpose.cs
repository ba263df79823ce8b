/*
 * Runs the ArtWithAPurpose activity as an automated test by subclassing it and adding checks after
 * each base state call. State 1 registers the swatch sprites. State 2, interaction 2, then runs an
 * eight-step sequence kept in _automation.State. For each of twelve colors in turn it selects the
 * color by swatch or by dragging three sliders, paints one horizontal stroke and checks a pixel,
 * then erases and checks again. For black it also cycles images with the arrows and a thumbnail.
 * Most steps span many calls: they issue a click once, wait on flags set by sprite press handlers,
 * and only then advance, while any failed check clears _passed, which is posted after the twelfth
 * color.
 */
using System;
using Imagine.Activities.ArtWithAPurpose;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using System.Collections.Generic;

namespace Imagine.Activities.Test_ArtWithAPurpose
{
    /// <summary>
    /// Each call of a state method does only one slice of work, so the fields below carry progress
    /// between calls, and several of them are shared by more than one step.
    /// </summary>
    [AutomationActivityTest]
    public class Test_ArtWithAPurpose : ArtWithAPurpose.ArtWithAPurpose
    {
        #region Private To Class Members
        #region Fields
        #region boolean
        /// <summary>
        /// _thumbStarted marks that the thumbnail click was issued and _thumbEnded that its press
        /// ended; step 6 clears both so step 7 can click the thumbnail again.
        /// </summary>
        private bool _thumbStarted=false;
        private bool _thumbEnded=false;
        /// <summary>
        /// _arrowStarted gates issuing an arrow click; the down-arrow PressEnded handler clears it
        /// again until DOWN_PRESSES presses have been counted, and _arrowDone tells steps 6 and 7
        /// the press has finished.
        /// </summary>
        private bool _arrowStarted=false;
        private bool _arrowDone=false;
        /// <summary>
        /// These guards keep each handler subscription to one per color; step 1 clears them
        /// whenever a new color is chosen.
        /// </summary>
        private bool _arrowUpEventsAdded=false;
        private bool _arrowDownEventsAdded = false;
        private bool _eraserDone = false;
        private bool _eraserStarted = false;
        private bool _eraserEventsAdded=false;
        /// <summary>
        /// Starts true, is set false by any failed color or image check, and is replaced by
        /// VerifyFlowAtEnd's result before being posted.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Shared by slider dragging in step 2 and stroke painting in step 4: slider press handlers
        /// set and clear it, step 4 sets it after its click, and step 1 clears it for each color.
        /// </summary>
        private bool _started = false;
        private bool _done = false;
        private bool _addedSwatches=false;
        private bool _colorSwatchesEventsAdded=false;
        private bool _sliderRedDone = false;
        private bool _sliderGreenDone = false;
        private bool _sliderBlueDone = false;
        /// <summary>
        /// Set once a stroke has been drawn and verified; step 1 does not clear it, so the next
        /// color's step 4 first sees it set and takes the branch that clears it and advances the
        /// line index.
        /// </summary>
        private bool _testFinished = false;
        private bool _infoSent=false;
        private bool _letsGo=false;
        private bool _debug = false;
        /// <summary>
        /// True at construction and set again by step 8, so step 1 picks a new color only at the
        /// start of a full cycle.
        /// </summary>
        private bool _moveToNextColor=false;
        /// <summary>
        /// Lets the eraser's PressBegan handler release the mouse only on the first press of each
        /// color.
        /// </summary>
        private bool _eventClicked = false;
        /// <summary>
        /// Limits the thumbnail PressBegan handler to one mouse release; steps 6 and 7 clear it
        /// after each call.
        /// </summary>
        private bool _mouseClickedAlready=false;
        private bool _posted = false;
        #endregion
        #region number
        /// <summary>
        /// Number of down-arrow presses step 7 makes before it checks the thumbnail and image
        /// change.
        /// </summary>
        private const int DOWN_PRESSES = 2;
        private int _currentInteraction = -1;
        /// <summary>
        /// A float because the first stroke uses line index 0.5, which keeps its vertical offset
        /// from being zero.
        /// </summary>
        private float _numOfLinesPainted = 0;
        /// <summary>
        /// Incremented by the down-arrow PressBegan handler and cleared for each new color.
        /// </summary>
        private int _numOfPresses = 0;
        /// <summary>
        /// Target x positions for the red, green and blue slider drags, set in step 1 as fractions
        /// of the slider range.
        /// </summary>
        private double _customRed;
        private double _customGreen;
        private double _customBlue;
        #endregion
        #region object
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// _startingPoint is moved in place by WalkSprite through its ref parameter, so it follows
        /// the pointer along the stroke toward _endingPoint.
        /// </summary>
        private Point _startingPoint;
        private Point _endingPoint;
        /// <summary>
        /// Start and target points of the current slider drag; _swatchStart is likewise advanced in
        /// place while walking.
        /// </summary>
        private Point _swatchStart;
        private Point _swatchEnd;
        /// <summary>
        /// Expected colors keyed by name; CreateCustomColor adds the "custom" entry the first time
        /// it sets up a slider.
        /// </summary>
        private Dictionary<string, Color> _swatchColor;
        /// <summary>
        /// Swatch sprites keyed by the same names as _swatchColor, without "custom", which has no
        /// swatch.
        /// </summary>
        private Dictionary<string, IGraphic> _swatchGraphic;
        private string _currentColor;
        /// <summary>
        /// One-based index into the order in SetColor; zero until step 1 runs the first time.
        /// </summary>
        private int iColor = 0;
        /// <summary>
        /// Pixel in drawing-texture coordinates where the stroke is checked, and later the erased
        /// pixel too.
        /// </summary>
        private Point _testPoint;
        /// <summary>
        /// Image shown before an arrow click, compared by name afterwards.
        /// </summary>
        private IGraphic _previousGraphic;
        #endregion
        #endregion
        #endregion
        public Test_ArtWithAPurpose(ActivityDependencies dependencies, IAutomation automation) : base(dependencies)
        {
            _automation = automation;
            // Hands this activity instance to the automation object before anything else uses
            // _automation.
            _automation.SetupAutomation(this, true);
            _logger = dependencies.Logger;
            if (_debug){
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);  
            }
            // _moveToNextColor starts true so the first pass through step 1 selects color 1.
            _passed = true;
            _moveToNextColor = true;
            // Expected colors are built from slider positions through the same conversion the
            // sliders use. For example, gray is the midpoint of SliderMin and SliderMax on every
            // channel, and pink is maximum red, a quarter of the range for green and the midpoint
            // for blue.
            _swatchColor = new Dictionary<string, Color> {
                { "black", SlidersToColors(SliderMin, SliderMin, SliderMin) },
                { "blue", SlidersToColors(SliderMin, SliderMin, SliderMax) },
                { "brown", SlidersToColors((SliderMax+SliderMin)/2, (SliderMax-SliderMin)*0.25+SliderMin, SliderMin) },
                { "gray", SlidersToColors((SliderMax+SliderMin)/2, (SliderMax+SliderMin)/2, (SliderMax+SliderMin)/2) },
                { "green", SlidersToColors(SliderMin, SliderMax, SliderMin) },
                { "orange", SlidersToColors(SliderMax, (SliderMax + SliderMin) / 2, SliderMin) },
                { "pink", SlidersToColors(SliderMax, (SliderMax - SliderMin) * 0.25 + SliderMin, (SliderMax + SliderMin) / 2) },
                { "purple", SlidersToColors((SliderMax - SliderMin) * 0.75 + SliderMin, (SliderMax - SliderMin) * 0.25 + SliderMin, SliderMax) },
                { "red", SlidersToColors(SliderMax, SliderMin, SliderMin) },
                { "white", SlidersToColors(SliderMax, SliderMax, SliderMax) },
                { "yellow", SlidersToColors(SliderMax, SliderMax, SliderMin) }
            };
            _swatchGraphic = new Dictionary<string, IGraphic>();
            // Flow keys are formatted as state.interaction, giving "1.0" and "2.0", the two points
            // where VerifyFlow is called at interaction 0; both start false.
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
        }
        #region Game Loop
        /// <summary>
        /// initialization and tutorial loop
        /// </summary>
        [State(1)]
        public void State1_InitializationAndTutorial()
        {
            // When the automation reports the activity should end, LetsGo is called and the base
            // state is skipped.
            if (_automation.CheckToEndActivity()){
                LetsGo();
                return;
            }
            try{
                // The interaction is captured before the base call so the switch below acts on the
                // interaction this call started with.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    // The inner try logs activity failures separately from automation failures, so
                    // the automation steps below still run after a base error.
                    base.State1_InitializationAndTutorial();
                }catch (Exception e){
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Sets the step counter that state 2, interaction 2, switches on, so the
                        // sequence begins at step 1.
                        _automation.State = 1;
                        // Guarded because Dictionary.Add throws on a duplicate key if interaction
                        // 0 runs again.
                        if (!_addedSwatches){AddSwatches();}
                        break;
                    default:
                        break;
                }
            }catch(Exception e){
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// main loop
        /// </summary>
        [State(2)]
        public void State2_GameLoop()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try{
                    base.State2_GameLoop();
                }catch(Exception e){
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction){
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        // Each call runs one slice of the current step. An unfinished step either
                        // calls RepeatInteraction or breaks without changing _automation.State, so
                        // the next call re-enters the same step.
                        switch (_automation.State){
                            case 1:
                                _logger.Info("Derived 2 interaction 1");
                                // A new color is picked only after step 8 has set
                                // _moveToNextColor; every per-color flag, counter and drag point
                                // is then reset for the fresh pass.
                                if (iColor <= 12 && _moveToNextColor){
                                    iColor++;
                                    SetColor();
                                    _logger.Info("Color set to " + _currentColor);
                                    _started = false;
                                    _done = false;
                                    _numOfLinesPainted = 0;
                                    _numOfPresses = 0;
                                    _swatchStart = new Point(0, 0);
                                    _swatchEnd = new Point(0, 0);
                                    // With SliderMin 0 and SliderMax 200, for example, the targets
                                    // are 30, 120 and 170.
                                    _customRed = (SliderMax - SliderMin) * 0.15 + SliderMin;
                                    _customGreen = (SliderMax - SliderMin) * 0.6 + SliderMin;
                                    _customBlue = (SliderMax - SliderMin) * 0.85 + SliderMin;
                                    _moveToNextColor = false;
                                    _thumbStarted=false;
                                    _thumbEnded=false;
                                    _arrowStarted=false;
                                    _arrowDone=false;
                                    _arrowUpEventsAdded=false;
                                    _arrowDownEventsAdded = false;
                                    _eraserDone = false;
                                    _eraserStarted = false;
                                    _eraserEventsAdded=false;
                                    _colorSwatchesEventsAdded=false;
                                    _eventClicked=false;
                                    _mouseClickedAlready = false;
                                    _sliderRedDone = false;
                                    _sliderGreenDone = false;
                                    _sliderBlueDone = false;
                                }
                                // Advances to step 2 whether or not a new color was chosen.
                                _automation.State++;
                                break;
                            case 2:
                                _logger.Info("Derived 2 interaction 2");
                                // Only the custom color is set with the sliders; named colors go
                                // straight to the swatch step.
                                if (_currentColor != "custom"){
                                    _automation.State++;
                                    break;
                                }
                                // CreateCustomColor does one slice per call, and RepeatInteraction
                                // keeps the game on this interaction until all three slider
                                // PressEnded handlers have fired.
                                if (!(_sliderBlueDone && _sliderGreenDone && _sliderRedDone)){
                                    CreateCustomColor();
                                    StateManager.RepeatInteraction();
                                    break;
                                }
                                _automation.State++;
                                break;
                            case 3:
                                _logger.Info("Derived 2 interaction 3");
                                if (_currentColor != "custom"){
                                    _logger.Info("@@@@ DEBUG @@@@ - Before Clicking Swatch _colorSwatchesEventsAdded = (" + _colorSwatchesEventsAdded + ")   " + DateTime.Now.Millisecond);
                                    // Looked up only for named colors, because _swatchGraphic has
                                    // no "custom" key.
                                    var gColorSwatch = _swatchGraphic[_currentColor];
                                    // The first call with no click in progress clicks the swatch
                                    // once. A later call that finds the controller processing that
                                    // click releases the mouse and marks the step done; until then
                                    // the interaction repeats.
                                    if (_automation.Controller.IsProcessingClick == false)
                                    {
                                        if (!_colorSwatchesEventsAdded){
                                            _colorSwatchesEventsAdded = true;
                                            _logger.Info("@@@@ DEBUG @@@@ - Initial Clicking Swatch " + DateTime.Now.Millisecond);
                                            _automation.Controller.ClickOnSprite(gColorSwatch);
                                        }
                                    }else
                                    {
                                        _logger.Info("@@@@ DEBUG @@@@ - Releasing Mouse " + DateTime.Now.Millisecond);
                                        _logger.Info("@@@@ DEBUG @@@@ - Releasing Mouse CASE 3 (Derived from 2.2)");
                                        _automation.Controller.ReleaseMouseButton();
                                        _done = true;
                                    }
                                }else
                                    _done = true;
                                if (!_done){
                                    StateManager.RepeatInteraction();
                                    break;
                                }
                                _automation.State = _automation.State + 1;
                                break;
                            case 4:
                                _logger.Info("Derived 2 interaction 4");
                                // For example, an image 400 high with brush radius 10 gives 20
                                // lines, and the <= test lets line index 20 still be painted.
                                double numOfLinesNeeded = Math.Round(CurrentImage.Height / (CurrentImage.BrushRadius*2));
                                if (_numOfLinesPainted <= numOfLinesNeeded)
                                {
                                    if (!_testFinished)
                                    {
                                        if (!_started){
                                            // The stroke's vertical offset is line index × (2r −
                                            // r/2), which is 1.5r per line. Index 0 would give no
                                            // offset, so 0.5 is used for that one click (7.5 for r
                                            // = 10) and then restored.
                                            if (_numOfLinesPainted == 0){
                                                _numOfLinesPainted = 0.5f;
                                            }
                                            // Clicks 3% of the way across the image at the line's
                                            // offset; the press stays held until the mouse is
                                            // released after walking.
                                            _startingPoint = _automation.Controller.ClickOnSprite(CurrentImage,false,0,Convert.ToSingle(CurrentImage.Width * 0.03), _numOfLinesPainted * (CurrentImage.BrushRadius * 2 - CurrentImage.BrushRadius / 2));
                                            if (_numOfLinesPainted == 0.5f){
                                                _numOfLinesPainted = 0;
                                            }
                                            _started = true;
                                            _logger.Info("Starting point is " + _startingPoint);
                                            // The stroke ends one full image width to the right of
                                            // its start, on the same y.
                                            _endingPoint = _startingPoint.Add(new Point(CurrentImage.Width, 0));
                                            // The start point is converted to texture coordinates,
                                            // with y flipped and shifted by the texture's extra
                                            // height. For example, image Y 100, Height 400,
                                            // texture height 512 and start Y 107.5 give 400 − 7.5
                                            // + 112 = 504.5, which Math.Round takes to 504.
                                            var offset = CurrentImage.DrawingTextureHeight - (int)CurrentImage.Height;
                                            _testPoint = new Point(Math.Round(_startingPoint.X - CurrentImage.X),
                                                                   Math.Round(CurrentImage.Height - (_startingPoint.Y - CurrentImage.Y) + offset));
                                            ShowPointInfo(offset,CurrentImage);
                                            if (_debug){
                                                _logger.Info(string.Format("@@@@ DEBUG @@@@ CurrentImage Point: {0}", CurrentImage.Location));
                                                _logger.Info(string.Format("@@@@ DEBUG @@@@ Starting Point: {0}", _startingPoint));
                                                _logger.Info(string.Format("@@@@ DEBUG @@@@ Ending Point: {0}", _endingPoint));
                                                _logger.Info(string.Format("@@@@ DEBUG @@@@ Test Point: {0}", _testPoint)); 
                                            }
                                                
                                        }
                                        else{
                                            // Walks in steps of 10; once the end is reached, the
                                            // mouse is released and the pixel at _testPoint is
                                            // checked against the expected color.
                                            if (WalkSprite(ref _startingPoint, _endingPoint, 10)){
                                                _logger.Info("@@@@ DEBUG @@@@ - Releasing Mouse at end of walking sprite - draw line");
                                                _automation.Controller.ReleaseMouseButton();
                                                VerifyColor(_swatchColor[_currentColor]);
                                                _testFinished = true;
                                                _automation.State++;
                                                break;
                                            }
                                        }
                                    }
                                    else{
                                        // Reached when _testFinished is still set from the
                                        // previous color's stroke. Since step 1 reset the count to
                                        // 0, the increment makes the next stroke use line index 1.
                                        _testFinished = false;
                                        _started = false;
                                        _numOfLinesPainted++;
                                    }
                                }
                                else
                                {
                                    // Once the line index passes the needed count, painting is
                                    // skipped.
                                    _automation.State = _automation.State + 1;
                                }
                                break;
                            case 5:
                                _logger.Info("Derived 2 interaction 5");
                                // Handlers are attached before the single eraser click so its
                                // press is seen.
                                if (!_eraserStarted){
                                    AddEraserEvents();
                                    _automation.Controller.ClickOnSprite(Eraser);
                                    _eraserStarted = true;
                                }
                                if (_eraserDone){
                                    // Erasing is expected to leave transparent white at the same
                                    // _testPoint the stroke was checked at.
                                    VerifyColor(new Color(255, 255, 255, 0));
                                    _automation.State = _automation.State + 1;
                                }
                                break;
                            case 6:
                                _logger.Info("Derived 2 interaction 6");
                                // The arrow checks run only for black, color 2 in SetColor's
                                // order.
                                if (_currentColor != "black"){
                                    _automation.State++;
                                    break;
                                }
                                // Called on every pass; its internal guard keeps it to one
                                // subscription per color.
                                AddUpArrowEvents();
                                if (!_arrowStarted){
                                    // Records the image so VerifyCurrentImageName can tell whether
                                    // the arrow changed it.
                                    _previousGraphic = CurrentImage;
                                    _automation.Controller.ClickOnSprite(ArrowUpGraphic);
                                    _arrowStarted = true;
                                }
                                if (_arrowDone){
                                    // After the arrow press ends, the thumbnail is clicked once
                                    // and the step waits for its PressEnded before comparing image
                                    // names.
                                    ClickDrawingGraphicThumbNail();
                                    _mouseClickedAlready = false;
                                    if (_thumbEnded){
                                        VerifyCurrentImageName();
                                       // Clearing these flags lets step 7 reuse them for the down
                                       // arrow.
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
                                if (_currentColor != "black"){
                                    _automation.State++;
                                    break;
                                }
                                // Each time the down-arrow handler clears _arrowStarted with fewer
                                // than DOWN_PRESSES presses counted, another click is issued.
                                // _previousGraphic is refreshed each time, so the final check
                                // compares against the image before the last press.
                                if (!_arrowStarted){
                                    AddDownArrowEvents();
                                    if (_numOfPresses < DOWN_PRESSES){
                                        _previousGraphic = CurrentImage;
                                        _automation.Controller.ClickOnSprite(ArrowDownGraphic);
                                        _arrowStarted = true;
                                    }
                                }
                                // Waits for both the last press to end and the full count of
                                // presses.
                                if (_arrowDone && _numOfPresses == DOWN_PRESSES){
                                    ClickDrawingGraphicThumbNail();
                                    _mouseClickedAlready = false;
                                    if (_thumbEnded){
                                        VerifyCurrentImageName();
                                       _automation.State++; 
                                    }
                                }
                                break;
                            case 8:
                                // Red, color 12, is the last one. This step repeats and calls
                                // AutomationLetsGo on every call, so the flags below keep the
                                // final flow check and the result post to one time each.
                                if (iColor == 12){
                                    if (!_infoSent){
                                        _passed = _automation.VerifyFlowAtEnd(_passed);
                                        _logger.Info("Derived 2 interaction 8");
                                        _logger.Info("<<<<<<<<<<<<<<Test ends with as a " + _passed);
                                        _infoSent = true;
                                    }
                                    if (!_posted){
                                        _automation.PostFinalResult(_passed);
                                        _posted = true;
                                    }
                                    _automation.AutomationLetsGo(this);
                                }else{
                                    // Returns to step 1 with _moveToNextColor set so the next
                                    // color is chosen.
                                    _automation.State = 1;
                                    _moveToNextColor = true;
                                }
                                break;
                        }
                        break;
                }
            }catch(Exception e){
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// determines what color is currently being tested
        /// </summary>
        private void SetColor()
        {
            // Values outside 1 to 12 leave _currentColor unchanged.
            if (iColor == 1){
                _currentColor = "custom";
            }else if (iColor == 2){
                _currentColor = "black";
            }else if (iColor == 3){
                _currentColor = "gray";
            }else if (iColor == 4){
                _currentColor = "white";
            }else if (iColor == 5){
                _currentColor = "brown";
            }else if (iColor == 6){
                _currentColor = "purple";
            }else if (iColor == 7){
                _currentColor = "blue";
            }else if (iColor == 8){
                _currentColor = "green";
            }else if (iColor == 9){
                _currentColor = "yellow";
            }else if (iColor == 10){
                _currentColor = "orange";
            }else if (iColor == 11){
                _currentColor = "pink";
            }else if (iColor == 12){
                _currentColor = "red";
            }
        }
        /// <summary>
        /// Adds all the paint swatches to the _swatchGraphic dictionary
        /// </summary>
        private void AddSwatches()
        {
            // Keys match _swatchColor apart from "custom", and a second call would throw on the
            // duplicate keys.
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
        /// Verifies the current image has changed
        /// </summary>
        private void VerifyCurrentImageName(){
            // Compares by MediaName; an unchanged name after an arrow press counts as a failure.
            if (CurrentImage.MediaName == _previousGraphic.MediaName){
                _logger.Error("Arrow didn't change current graphic from " + _previousGraphic.MediaName + ".");
                _passed = false;
            }else{
                _logger.Info("Graphic changed from " + _previousGraphic.MediaName + " to " + CurrentImage.MediaName);
            }
        }
        /// <summary>
        /// Clicks the drawing graphic thumb nail graphic and generates required events
        /// </summary>
        private void ClickDrawingGraphicThumbNail()
        {
            // Runs its body only once per cycle because of _thumbStarted, and clicks only the
            // thumbnail whose Position var is 0. The cast unboxes the stored value and throws if
            // it is not a boxed int.
            int num=0;
            if(!_thumbStarted){
                foreach (IGraphic thumb in Thumbnails){
                    num = (int) thumb.Vars["Position"];
                    if (num == 0){
                        // Releasing the mouse as the press begins lets the press end, and
                        // _mouseClickedAlready keeps that release to once.
                        thumb.PressBegan += (_, __) =>
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Releasing Mouse in ClickDrawingGraphicThumbNail");
                            if (_mouseClickedAlready == false){ _automation.Controller.ReleaseMouseButton(); }
                            _mouseClickedAlready = true;
                        };
                        // Steps 6 and 7 wait on _thumbEnded before checking the image.
                        thumb.PressEnded += delegate { _thumbEnded = true; };
                        _automation.Controller.ClickOnSprite(thumb);
                        _thumbStarted = true;   
                    }
                }
            }
        }
        /// <summary>
        /// sets up the down arrow to generate events when pressed
        /// </summary>
        private void AddDownArrowEvents()
        {
            if (!_arrowDownEventsAdded)
            {
                // Each press is counted when it begins and the mouse is released at once so the
                // press ends.
                ArrowDownGraphic.PressBegan += (_, __) =>
                {
                    _numOfPresses++;
                    _logger.Info("@@@@ DEBUG @@@@ - Releasing Mouse in AddDownArrowEvents");
                    _automation.Controller.ReleaseMouseButton();
                };
                ArrowDownGraphic.PressEnded += delegate{
                    // For example, the first press makes the count 1, so _arrowStarted is cleared
                    // and step 7 clicks again; the second makes it 2 and marks the arrow done.
                    if (_numOfPresses < DOWN_PRESSES){
                        _arrowStarted = false;
                        _arrowDone = false;
                    }
                    else{
                        _arrowDone = true;
                    }
                };
                _arrowDownEventsAdded = true;
            }
        }
        /// <summary>
        /// sets up the up arrow to generate events when pressed
        /// </summary>
        private void AddUpArrowEvents()
        {
            if (!_arrowUpEventsAdded)
            {
                // The release on press start makes PressEnded follow, which marks the arrow done.
                ArrowUpGraphic.PressBegan += (_, __) =>
                {
                    _logger.Info("@@@@ DEBUG @@@@ - Releasing Mouse in AddUpArrowEvents");
                    _automation.Controller.ReleaseMouseButton();
                };
                ArrowUpGraphic.PressEnded += delegate{
                    _arrowDone = true;
                };
                _arrowUpEventsAdded = true;
            }
        }
        /// <summary>
        /// sets up the eraser to generate events when predded
        /// </summary>
        private void AddEraserEvents()
        {
            if (!_eraserEventsAdded)
            {
                // Step 5 waits on _eraserDone before checking the erased pixel.
                Eraser.PressEnded += delegate{
                    _eraserDone = true;
                };
                Eraser.PressBegan += (_, __) =>
                {
                    // Only the first eraser press of a color releases the mouse; step 1 clears
                    // _eventClicked.
                    if (!_eventClicked)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ - Releasing Mouse in AddEraserEvents");
                        _automation.Controller.ReleaseMouseButton();
                    }
                    _eventClicked = true;
                };
                _eraserEventsAdded = true;
            }
        }
        /// <summary>
        /// verifies the pixel trail on the current image is the right color
        /// </summary>
        private void VerifyColor(Color expectedColor)
        {
            // The offset here is only passed to the log output.
            var offset = CurrentImage.DrawingTextureHeight - (int)CurrentImage.Height;
            // Reads the pixel at the point computed in step 4, so step 4 must have run for the
            // current color first.
            var testColor = CurrentImage.GetDrawableSurfacePixel(_testPoint);
            ShowPointInfo(offset,CurrentImage); 
            // A mismatch is logged with both colors and clears _passed without stopping the run.
            if (ColorsAreNearlyEqual(testColor, expectedColor)){
                _logger.Info("******* Automation passed - color on image verified *******");
                _logger.Info("Current color of image is R " + testColor.R + " G " + testColor.G + " B " + testColor.B);
                _logger.Info("Current color of image is R " + expectedColor.R + " G " + expectedColor.G + " B " + expectedColor.B);
            }
            else{
                _logger.Info("Color expected is R " + expectedColor.R + " G " + expectedColor.G + " B " + expectedColor.B);
                _logger.Info("Actual color is R " + testColor.R + " G " + testColor.G + " B " + testColor.B);
                _logger.Error("******* Automation failed - color on image not verified *******");
                _passed = false;
            }
        }
        /// <summary>
        /// Adds pixel trail information to the output file
        /// </summary>
        private void ShowPointInfo(int offset,IDrawableGraphic drawableGraphic)
        {
            // Logged with each stroke start and each color check to help relate screen points to
            // texture points.
            _logger.Info("Ending point is " + _endingPoint);
            _logger.Info("TestPoint is " + _testPoint);
            _logger.Info("CurrentImage height " + CurrentImage.Height + " Width " + CurrentImage.Width + " Location " + CurrentImage.Location);
            _logger.Info("Drawing Texture height " + drawableGraphic.Height + " Width " + drawableGraphic.Width);
            _logger.Info("Offset is " + offset);
            _logger.Info("Brush radius is " + CurrentImage.BrushRadius);
        }
        /// <summary>
        /// clicks on and drags the sliders to create a custom color
        /// </summary>
        private void CreateCustomColor()
        {
            IGraphic colorSlider;
            // When no slider is being dragged, the next slider is set up and clicked; otherwise
            // the pointer walks the current drag.
            if(!_started){
                // Sliders are handled in the order red, green, blue, each only after the one
                // before it has finished.
                if (!_sliderRedDone){
                    colorSlider = SliderRed;
                    // The target is the custom x value at the slider's vertical middle.
                    _swatchEnd = new Point(_customRed, colorSlider.Y + colorSlider.Height / 2);
                    colorSlider.PressEnded += delegate { _sliderRedDone = true; };
                }else if (!_sliderGreenDone && _sliderRedDone){
                    colorSlider = SliderGreen;
                    _swatchEnd = new Point(_customGreen, colorSlider.Y + colorSlider.Height / 2);
                    colorSlider.PressEnded += delegate { _sliderGreenDone = true; };
                }else if (!_sliderBlueDone && _sliderGreenDone){
                    colorSlider = SliderBlue;
                    _swatchEnd = new Point(_customBlue, colorSlider.Y + colorSlider.Height / 2);
                    colorSlider.PressEnded += delegate { _sliderBlueDone = true; };
                }else{
                    colorSlider = SliderBlue;
                }
                // These handlers flip _started, which chooses between the setup branch and the
                // walking branch on later calls.
                colorSlider.PressEnded += delegate { _started = false; };
                colorSlider.PressBegan += delegate { _started = true; };
                // The drag starts at the slider's current x, at its vertical middle.
                _swatchStart = new Point(colorSlider.Location.X, colorSlider.Y + colorSlider.Height / 2);
                if (!_swatchColor.ContainsKey("custom")){
                    // The expected custom color uses each target less half the slider's width;
                    // with width 20, a target of 120 becomes 110.
                    _swatchColor.Add("custom", SlidersToColors((_customRed - colorSlider.Width / 2), (_customGreen - colorSlider.Width / 2), (_customBlue - colorSlider.Width / 2)));
                }
                // Once PressBegan sets _started, the next call walks instead of setting up again.
                _automation.Controller.ClickOnSprite(colorSlider);
            }else{
                // Walks in the default steps of 2. On arrival the release ends the press, so
                // PressEnded marks the slider done and clears _started.
                if (WalkSprite(ref _swatchStart, _swatchEnd)){
                    _logger.Info("@@@@ DEBUG @@@@ - Releasing Mouse in CreateCustomColor after walking sprites");
                    _automation.Controller.ReleaseMouseButton();
                }
            }
        }
        /// <summary>
        /// verify colors are close, since decelleration 
        /// </summary>
        private static bool ColorsAreNearlyEqual(Color c1, Color c2){
            // Every channel, alpha included, may differ by at most 4: 250 against 254 passes, and
            // 250 against 255 fails.
            if (Math.Abs(c1.R - c2.R)>4){
                return false;
            }
            if (Math.Abs(c1.G - c2.G) > 4){
                return false;
            }
            if (Math.Abs(c1.B - c2.B) > 4){
                return false;
            }
            if (Math.Abs(c1.A - c2.A) > 4){
                return false;
            }
            return true;
        }
        /// <summary>
        /// walks the mouse from one point to the next
        /// </summary>
        private bool WalkSprite(ref Point begin, Point end, float step = 2)
        {
            // The controller advances begin through the ref parameter, and callers release the
            // mouse once this returns true.
            return _automation.Controller.WalkToPoint(ref begin, end, step);
        }
        /// <summary>
        /// after all tests are run this gets the activity to end
        /// </summary>
        public void CheckLetsGo()
        {
            // LetsGo is called only when _letsGo is set.
            if (_letsGo)
            {
                LetsGo();
            }
        }
        /// <summary>
        /// converts slider positions to color values
        /// </summary>
        private Color SlidersToColors(double r, double g, double b)
        {
            // Each slider position goes through the base conversion, and Convert.ToInt32 turns the
            // result into an integer channel value.
            return new Color(Convert.ToInt32(ConvertSliderPositionToRGB(r)), Convert.ToInt32(ConvertSliderPositionToRGB(g)),
                                 Convert.ToInt32(ConvertSliderPositionToRGB(b)));
        }
        #endregion
    }
}
