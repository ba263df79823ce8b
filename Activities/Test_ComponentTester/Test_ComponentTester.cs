/*
 * Drives an automated test of UI components frame by frame. Each [State(n)] handler first asks the
 * automation whether to stop, then runs the component's own step in an inner try, then uses the
 * interaction number to press, release and drag the simulated mouse and to compare component
 * properties with expected values. Clicks span several frames, so progress lives in the counters
 * and flags declared mid-class, and _automation.State also serves as a phase variable. Timed steps
 * measure from the shared _startTime, which several handlers reset. Failed checks clear _passed.
 * allDone posts it once and hands later calls to LetsGo, while exceptions post false and end the
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.ComponentTester;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Tween;
using UnityEngine;


namespace Imagine.Activities.Test_ComponentTester 
{
	/// <summary>
	/// Test script driven frame by frame. Each [State(n)] handler runs once per update, and
	/// StateManager.Interaction picks the step. Progress within a step is carried across frames by
	/// the counters and flags declared below, so a step may need many calls before it advances.
	/// </summary>
	[AutomationActivityTest]
	public class Test_ComponentTester : ComponentTester.ComponentTester
	{
	//=============================================================================================
	#region   ** PROPERTY HELPER DECLARATIONS **
	//=============================================================================================
	
	private bool _letsGo
	{
      	// Reading or writing this forwards to the automation's EndTest flag. Setting it true is
      	// how every error handler stops the run.
      	get { return _automation.EndTest; }
		set {_automation.EndTest = value; }
	}
	
	#endregion  // ** PROPERTY HELPER DECLARATIONS **
	
	//=============================================================================================
	#region   ** ACTIVITY CONSTRUCTORS AND DECLARATIONS **
	//=============================================================================================
    
	private const int TWO = 2;
	private const int THREE = 3;
	private const int FOUR = 4;
	private const int TWENTY = 20;
	/// <summary>
	/// MIN_Y and MAX_Y bound the screen Y band in which falling items may be chosen as click
	/// targets. Both ends are exclusive, so an item at exactly -100 or 300 is passed over.
	/// </summary>
	private const int MIN_Y = -100;
	private const int MAX_Y = 300;
	private const double NINETY_PERCENT = 0.9;
	private const int TimeBuffer = 8;
	
	/// <summary>
	/// The automation object does several jobs here. It issues simulated input through Controller,
	/// holds the State value that the scroll and paragraph scripts use as a phase counter, posts
	/// the final result and reports when the run should stop.
	/// </summary>
	private readonly IAutomation _automation;
	private readonly ILogger _logger;	
	private readonly IAutomationDetector _automationDetector;
	/// <summary>
	/// Starts true, and every failing check in every script sets it false. Only allDone posts it.
	/// The audio script's summary step is the one place that assigns it outright, to true or false,
	/// from the four audio flags.
	/// </summary>
	private bool _passed = true;
	/// <summary>
	/// This is the once-only latch for allDone. After the first post it routes every later allDone
	/// call to LetsGo, so the result is never posted twice even though several scripts call allDone
	/// on every frame once they finish.
	/// </summary>
	private bool posted;
	private DateTime _started = DateTime.Now; // The day/time at the start of the class.
	/// <summary>
	/// This is the shared timing base for the progress timer, drag-to-order, falling items, word
	/// splitter and audio scripts. Each script resets it at its own points, so an elapsed-time
	/// check always measures from the latest reset, whichever script made it.
	/// </summary>
	private DateTime _startTime;
	private readonly IDateTime _dateTime;
	/// <summary>
	/// This is a snapshot of StateManager.Interaction taken at the start of each handler. States 6
	/// to 9 switch on this copy rather than the live value, so they act on the interaction read
	/// before that frame's component call.
	/// </summary>
	private int _currentInteraction = -1;
	/// <summary>
	/// Starts false. When true, the scripts turn on verbose automation, draw a grid and mouse
	/// indicator, and write extra warning and debug lines. The test steps themselves do not change.
	/// </summary>
	private bool printDebug;
	
	/// <summary>
	/// Passes every component factory straight to the base tester. It keeps the automation, logger,
	/// injected clock and automation detector for the scripts below, and resets the automation
	/// phase before any state runs.
	/// </summary>
	public Test_ComponentTester(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime,
                                    	IVerticalScrollPaneFactory scrollFactory, ISelectableTextFactory selectableTextFactory, 
                                    	IAutomationDetector automationDetector, IProgressTimerFactory progressTimerFactory, 
                                    	ISpanishRewardScreenFactory spansiRewardScreenFactory, IParagraphWithBoxesFactory boxesFactory,
                                    	IMultipleChoiceFactory multipleChoiceFactory, IMediaSetFactory mediaSetFactory,
										ISelectableTableFactory selectableTableFactory, IDragToOrderFactory dragToOrderFactory,
										IFallingItemsComponentFactory fallingItemsComponentFactory, IMultipleCorrectFactory multipleCorrectFactory,
										IResizableBoxFactory resizableBoxFactory, IWordSplitterFactory wordSplitterFactory,
										ITickerTapeVisualizerFactory tickerTapeVisualizerFactory, IAudioPlayerFactory audioPlayerFactory,
										IGameKeyboardComponentFactory gameKeyboardComponentFactory, IBlurSliderFactory blurSliderFactory,
										IBookFactory bookFactory) : base(dependencies, scrollFactory,
        selectableTextFactory, progressTimerFactory, spansiRewardScreenFactory, boxesFactory, multipleChoiceFactory,
		mediaSetFactory, selectableTableFactory, dragToOrderFactory, fallingItemsComponentFactory, multipleCorrectFactory, 
		resizableBoxFactory, wordSplitterFactory, tickerTapeVisualizerFactory, audioPlayerFactory, gameKeyboardComponentFactory, 
		blurSliderFactory, bookFactory){
		
        _automation = auto;
        
        _logger = dependencies.Logger;
        
		// SetupAutomation runs before State is reset to 0. The vertical scroll and
		// paragraph-with-boxes phases branch on State, so they must start from 0.
		_automation.SetupAutomation(this, true);
		_automation.State = 0;
		_dateTime = dateTime;
		// Timing checks compare against this injected clock rather than DateTime.Now, so every
		// elapsed-time test uses the same time source.
		_startTime = _dateTime.Now;
        _automationDetector = automationDetector;
        }
	//========================================================================
	#endregion  // * ACTIVITY CONSTRUCTORS AND DECLARATIONS *
	//========================================================================
	//=============================================================================================
	#region   ** VERTICAL SCROLL PANE COMPONENT TEST SCRIPT */
	//=============================================================================================
	
	[State(1)]
    public void State1_VerticalScroll(){
        
        // The end check comes first, so no further clicks are issued once the run is over.
        if (_automation.CheckToEndActivity()){
            // LetsGo hands the activity back to the automation. The return then skips both the
            // component call and the script switch for this frame, so no click is issued after the
            // end has been signalled.
            LetsGo();
            return;
        }
        // The outer try catches errors thrown by the script switch itself. They are logged as
        // script errors, and like product errors they post false and set the end flag.
        try{
            _currentInteraction = StateManager.Interaction;
            // The inner try wraps only the base component call, so a failure there is logged as a
            // product failure. It posts false and ends the run, and the script switch below still
            // runs in the same frame.
            try{
                // The component's own step runs before the script step in every frame. The checks
                // below therefore see the component after it has updated for this frame.
                base.State1_VerticalScroll();
            }
            catch (Exception e1){
                _logger.Error(string.Format("Vertical Scroll Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            // Only interactions 0, 16, 17 and 18 have script work. Any other value gets only the
            // component call for that frame.
            switch(StateManager.Interaction){
                case 0:
                    _logger.Info("          @@@@  ComponentTest - VerticalScroll  @@@@", forceUpload: false);
                    if (printDebug == true){
                        // These are debug aids only: verbose logging plus an on-screen grid and
                        // mouse indicator tied to this activity. They are created once, at
                        // interaction 0.
                        _automation.Verbose = true;
                        _automation.Controller.CreateGrid(this);
                        _automation.Controller.CreateMouseIndicator(this);
                    }
                    break;
                // Resetting State to 0 makes moveScroll begin with the down-arrow phase when
                // interaction 18 starts.
                case 16:
                    _automation.State = 0;
                    break;
                case 17:
                    // Named graphics are only created outside GUI mode and only for data set 1.
                    if (_automationDetector.IsGUIMode == false && base.DataSet == 1){
                        base.InitializeGraphic("VSP_graphicSmall", null);
                        base.InitializeGraphic("VSP_graphicLarge", null);
                    }
                    break;
                //-------------------------------------------------------------------
                // Click up and down arrows
                // Click and drag the scroll bar to each end points
                // Move the scroll bar by percentage
                // Move the scroll bar by position (by pixels)
                //-------------------------------------------------------------------
                case 18:
                    if (printDebug == true){ _logger.Warning(string.Format("Vertical Scroll &&&&&&&&&&&&&&& Case 18 %%%%%%%%%%%%%%%%%"));}
                    // Test Scrollbar buttons 
                    if (_verticalScrollRunTest1 == true  &&  clickTestComplete == false) {
                        if (_showOnce <= 5){
                            _logger.Info("   ---------- Test scrolling using the up and down arrows ----------", forceUpload: false);
                            _showOnce = 6;
                        }
                        // On success the flags hand over to sub-test 2 in the same frame. Because
                        // the drag block below is checked afterwards, its first step, pressing the
                        // slider, also runs on this pass.
                        if (moveScroll()){
                            clickTestComplete = true;
                            _showOnce = 10;
                            _verticalScrollRunTest1 = false;
                            _verticalScrollRunTest2 = true;
                        }
                    }
                    
                    // Test dragging scroll bar
                    if (_verticalScrollRunTest2 == true){
                        // testComplete latches once dragScrollBar returns true. The else branch
                        // then runs on the next frame and hands over to the pixel test.
                        if(testComplete == false){
                            // _showOnce holds 10 only after sub-test 1 succeeded. The drag banner
                            // is therefore printed once and only when the arrow test finished
                            // first.
                            if (_showOnce == 10){
                                _logger.Info("   ---------- Test scrolling by dragging the scroll bar up and down ----------", forceUpload: false);
                                _showOnce = 50;
                            }
                            if(dragScrollBar()){testComplete = true;}
                        }
                        else{
                            // Any press left over from the drag is released before moving on, so
                            // the next sub-test does not start mid-click.
                            if (_automation.Controller.IsMouseButtonPressed(0)){
                                _automation.Controller.ReleaseMouseButton(0, true); // if you start command while button pressed, release it 
                            }
                            // The pixel sub-test is raised here and runs in this same frame,
                            // because its block comes next in the method.
                            _verticalScrollRunTest2 = false;
                            _verticalScrollRunTest3 = true;
                        }
                    }
                    // Move scroll bar by pixels
                    if (_verticalScrollRunTest3 == true){
                        // A false result triggers a second call in the same frame. Case 0 sets the
                        // position and advances the counter, so the second call reads the new
                        // location straight away. Its result is dropped, and on the next frame the
                        // counter is still 1, so the check repeats and returns true.
                        if(!moveScrollBarByPixels()) {
                            moveScrollBarByPixels();
                        }
                        else{
                            // A true result hands over to the percentage test, which starts in
                            // this same frame because its block follows.
                            _verticalScrollRunTest3 = false;
                            _verticalScrollRunTest4 = true;
                        }
                    }
                    // Move scroll bar by percentage
                    if (_verticalScrollRunTest4 == true){
                        // Same two-call pattern as the pixel test: set 0.5, then read it back in
                        // the same frame.
                        if(!moveScrollBarByPercentage()) {
                            moveScrollBarByPercentage();
                        }
                        else{
                            // Finishing the percentage test raises flag 5. On non-touch runs that
                            // flag is cleared again a few lines below in the same frame.
                            _verticalScrollRunTest4 = false;
                            _verticalScrollRunTest5 = true;
                        }
                    }
                    // Move scroll bar by TouchScreen if isTouchScreen set to true in the MBS tag
                    if (_verticalScrollRunTest5 == true && Test_isTouchScreen == true){
                        // Touch scrolling is switched on in every frame this block runs. The block
                        // is entered only on touch-screen runs; otherwise the trailing else clears
                        // flag 5 at once and the touch sub-test is skipped.
                        Test_scroll.TouchScrollEnabled = true;
                        // A second call is made only when the first returned false and touch
                        // scrolling is still enabled. When the touch test returns true, the else
                        // clears flag 5.
                        if (!moveScrollBarByTouchScreen() && Test_scroll.TouchScrollEnabled){
                            moveScrollBarByTouchScreen();
                        }else{
                            _verticalScrollRunTest5 = false;
                        }
                    }else{_verticalScrollRunTest5 = false;}
                    
                    // The result is posted only after all five sub-test flags are cleared.
                    if (_verticalScrollRunTest1 == false  &&  _verticalScrollRunTest2 == false  &&  _verticalScrollRunTest3 == false && _verticalScrollRunTest4 == false && _verticalScrollRunTest5 == false) {
                        // Worked case for a non-touch run: in the frame the percentage test
                        // returns true, flag 4 falls, flag 5 is raised and cleared again, and all
                        // five are false, so allDone fires that frame. It fires again on each
                        // later frame of interaction 18, where it ends the run.
                        allDone();
                    }
                    break;
           }
        }
        catch (Exception e1) {
            // The placeholders are filled out of order: {0} is the state, {1} the interaction, {2}
            // the message and {3} the automation State.
            _logger.Error(string.Format("Vertical Scroll Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
            _logger.Error(e1.StackTrace);
            _automation.PostFinalResult(false);
            _letsGo = true;}
        }//end of State1_VerticalScroll()
     
    //=============================================================================================
    #endregion  // * VERTICAL SCROLL PANE COMPONENT TEST SCRIPT **
    //=============================================================================================
    
    
    //=============================================================================================
    #region   ** SELECTABLE TEXT PANE COMPONENT TEST SCRIPT */
    //=============================================================================================
    [State(2)]
    public void State2_SelectableText(){
        
        if (_automation.CheckToEndActivity()){
            LetsGo();
            return;
        }
        try{
            _currentInteraction = StateManager.Interaction;
            try{
                base.State2_SelectableText();
            }
            catch (Exception e1){
                _logger.Error(string.Format("Selectable Text Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            // Interaction 5 prepares the pane and interaction 6 runs the word-selection steps. All
            // other interactions get only the component call.
            switch(StateManager.Interaction){
                case 5:
                    _logger.Info("          @@@@  ComponentTest - SelectableText  @@@@", forceUpload: false);
                    if (_automationDetector.IsGUIMode == false){
                         base.InitializeGraphic("graphicStub", null); // This isn't a real graphic, so we ensure that GUIMode == false
                    }
                    if (printDebug == true){
                        _automation.Controller.CreateGrid(this);
                        _automation.Controller.CreateMouseIndicator(this);
                    }
                    break;
                case 6:
                    // SelectWord is entered again on every frame while interaction 6 lasts. It
                    // keeps its own step counter, switchClickOnWord, so each frame carries out one
                    // step of the click-and-verify sequence.
                    SelectWord();
					break;
            }
        }
        catch (Exception e1) {
            _logger.Error(string.Format("Selectable Text Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
            _logger.Error(e1.StackTrace);
            _automation.PostFinalResult(false);
            _letsGo = true;}
        }//end of State2_SelectableText()
    //========================================================================
    #endregion  // * SELECTABLE TEXT PANE COMPONENT TEST SCRIPT *
    //========================================================================
    
    
    //=============================================================================================
    #region   ** PROGRESS TIMER COMPONENT TEST SCRIPT */
    //=============================================================================================
    
	[State(3)]
    public void State3_ProgressTimer(){
        
        if (_automation.CheckToEndActivity()){
            LetsGo();
            return;
        }
        try{
            _currentInteraction = StateManager.Interaction;
            try{
                base.State3_ProgressTimer();
            }
            catch (Exception e1){
                _logger.Error(string.Format("Selectable Text Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            switch(StateManager.Interaction){
                case -1:
                    // Elapsed time is measured from the last reset of _startTime, which happens at
                    // interaction 3 for the vertical timer and at 5 for the horizontal one.
                    double elapsed = (_dateTime.Now - _startTime).TotalMilliseconds;
                    // testType starts as "Vertical" and is switched to "Horizontal" at interaction
                    // 5. That switch decides which timer's bars every later -1 frame measures.
                    if (testType == "Vertical"){
                        // This is the red-to-green size ratio: height for the vertical bar, width
                        // for the horizontal one. The green size must be nonzero.
                        _currentRedBarPercentage = test_verticalProgressTimer.test_RedBar.Height / test_verticalProgressTimer.test_GreenBar.Height;
                    }else{
                        _currentRedBarPercentage = test_horizontalProgressTimer.test_RedBar.Width / test_horizontalProgressTimer.test_GreenBar.Width;
                    }
                    // Each check fires at most once, inside a 200 ms window around 2.5 s, 5 s and
                    // 7.5 s. The expected 25/50/75% matches a bar filling linearly over 10 s; for
                    // example, 2500 ms of 10000 ms gives 0.25. If no frame lands inside a window,
                    // that check is silently skipped.
                    if (testsComplete[0] == false && elapsed > 2400 && elapsed < 2600){
                        testsComplete[0] = true;
                        if (_currentRedBarPercentage < 0.22 || _currentRedBarPercentage > 0.28){
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - {0} RedBar percentage ({1}) is too much higher or lower than 25%.",testType,_currentRedBarPercentage));
                            _passed = false;
                        }else{
                            _logger.Info(string.Format("**AUTOMATION TEST PASSED** - {0} RedBar percentage ({1}) is within threshhold to 25%.",testType,_currentRedBarPercentage), false);
                        }
                    }
                    if (testsComplete[1] == false && elapsed > 4900 && elapsed < 5100){
                        testsComplete[1] = true;
                        // The 50% band runs from 0.44 to 0.55, so it allows six points under and
                        // five over. The 25% band allows three points either side.
                        if (_currentRedBarPercentage < 0.44 || _currentRedBarPercentage > 0.55){
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - {0} RedBar percentage ({1}) is too much higher or lower than 50%.",testType,_currentRedBarPercentage));
                            _passed = false;
                        }else{
                            _logger.Info(string.Format("**AUTOMATION TEST PASSED** - {0} RedBar percentage ({1}) is within threshhold to 50%.",testType,_currentRedBarPercentage), false);
                        }
                    }
                    if (testsComplete[2] == false && elapsed > 7400 && elapsed < 7600){
                        testsComplete[2] = true;
                        // The 75% band runs from 0.68 to 0.82, seven points either side. A failure
                        // here clears _passed, but nothing is posted until interaction 8.
                        if (_currentRedBarPercentage < 0.68 || _currentRedBarPercentage > 0.82){
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - {0} RedBar percentage ({1}) is too much higher or lower than 75%.",testType,_currentRedBarPercentage));
                            _passed = false;
                        }else{
                            _logger.Info(string.Format("**AUTOMATION TEST PASSED** - {0} RedBar percentage ({1}) is within threshhold to 75%.",testType,_currentRedBarPercentage), false);
                        }
                    }
                    break;
                case 0:
                    _logger.Info("          @@@@  ComponentTest - ProgressTimer  @@@@", forceUpload: false);
                    break;
                case 3:
                    // Interaction 3 starts the clock for the vertical timer. The three windowed
                    // checks at -1 count their 2.5, 5 and 7.5 s from this moment.
                    _startTime = _dateTime.Now;
                    break;
                case 5:
                    // Interaction 5 ends the vertical run: the full bar must equal the green bar
                    // exactly.
                    if (test_verticalProgressTimer.test_RedBar.Height != test_verticalProgressTimer.test_GreenBar.Height){
                        _logger.Error(string.Format("**AUTOMATION TEST FAILED** - {0} RedBar is NOT showing 100%.",testType));
                        _passed = false;
                    }else{
                        _logger.Info(string.Format("**AUTOMATION TEST PASSED** - {0} RedBar IS showing 100%.",testType), false);
                    }
                    // The once-only flags are cleared and the clock restarted so the three timed
                    // checks repeat for the horizontal timer.
                    for (int i = 0; i < testsComplete.Count; i++){
                        testsComplete[i] = false;
                    }
                    testType = "Horizontal";
                    _startTime = _dateTime.Now;
                    break;
                case 7:
                    // The horizontal run is judged the same way as the vertical one, by an exact
                    // comparison of the widths, but at interaction 7.
                    if (test_horizontalProgressTimer.test_RedBar.Width != test_horizontalProgressTimer.test_GreenBar.Width){
                        _logger.Error(string.Format("**AUTOMATION TEST FAILED** - {0} RedBar is NOT showing 100%.",testType));
                        _passed = false;
                    }else{
                        _logger.Info(string.Format("**AUTOMATION TEST PASSED** - {0} RedBar IS showing 100%.",testType), false);
                    }
                    break;
                case 8:
                    // Interaction 8 posts everything gathered across both timers. Every failure
                    // along the way has already cleared _passed.
                    allDone();
                    break;
                default:
                    // Interactions not listed are repeated, which holds the activity at those
                    // steps rather than letting it advance.
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        catch (Exception e1) {
            _logger.Error(string.Format("Selectable Text Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
            _logger.Error(e1.StackTrace);
            _automation.PostFinalResult(false);
            _letsGo = true;}
        }//end of State3_ProgressTimer()
    
	/// <summary>
	/// These are the audio player slider positions. sliderlocation is the seek point at half the
	/// backdrop width. currentsliderlocation is the slider just before the seek.
	/// movedsliderlocation is the slider afterwards, or the moving drag point. endOfsliderlocation
	/// is the drag target. startPositionSliderlocation is the slider before any audio test.
	/// </summary>
	private QuaviTix.Point sliderlocation = new QuaviTix.Point();
	private QuaviTix.Point currentsliderlocation = new QuaviTix.Point();
	private QuaviTix.Point movedsliderlocation = new QuaviTix.Point();
	private QuaviTix.Point endOfsliderlocation = new QuaviTix.Point();
	private QuaviTix.Point startPositionSliderlocation = new QuaviTix.Point();
    /// <summary>
    /// Steps through the selection test: verify nothing is highlighted, click the first word,
    /// verify it alone is selected, click it again, verify the selection cleared, then repeat for
    /// the second word. Every step advances switchClickOnWord only on success, so a step that has
    /// not completed is retried on the next frame.
    /// </summary>
    public void SelectWord(){
		switch(switchClickOnWord){
			case 0:
                // Step 0 requires the text to start with nothing highlighted. On a failure
                // verifyHighlight calls allDone without advancing, so the next frame fails again
                // and that second allDone ends the run.
                verifyHighlight("none");
			break;
			case 1:
                // The word lookup runs once, after the unhighlighted check, and always advances,
                // so the words are fixed for the rest of the sequence.
                setWordsToUse();
                switchClickOnWord++;
			break;
			case 2:
				// The press is issued and the step advanced in the same frame. Step 3 then waits
				// until the controller reports the click before releasing.
				clickOnPoint(correctFirstWord);
                switchClickOnWord++;
			break;
			case 3:
                releaseMouse();
			break;
			case 4:
                // After the first click, exactly the first chosen word must be the selection.
                verifyHighlight(correctFirstWord);
			break;
			case 5:
				// Clicking the same word a second time should clear its selection. Step 7 expects
				// the text to be all white again.
				clickOnPoint(correctFirstWord);
                switchClickOnWord++;
			break;
			case 6:
                releaseMouse();
			break;
			case 7:
                verifyHighlight("none");
			break;
			case 8:
                // Steps 8 to 13 repeat the click, verify, click and clear cycle for the second
                // chosen word.
                clickOnPoint(correctSecondWord);
                switchClickOnWord++;
			break;
			case 9:
                releaseMouse();
			break;
			case 10:
                verifyHighlight(correctSecondWord);
			break;
			case 11:
                clickOnPoint(correctSecondWord);
                switchClickOnWord++;
			break;
			case 12:
                releaseMouse();
			break;
			case 13:
                verifyHighlight("none");
			break;
			case 14:
				// Step 14 does not advance. allDone is therefore called on every later frame of
				// interaction 6: the first call posts and later calls end the run.
				allDone();
			break;
		}
	}
		
	/// <summary>
	/// This only presses the mouse. releaseMouse, in the next step, finishes the click.
	/// </summary>
	private void clickOnPoint(string clickMe){
		// The target is the screen position of the third character of the word (IndexOf + 2),
		// offset down by a third of the text height. If the word is not found, IndexOf returns -1
		// and the position becomes index 1.
		Point _target = Test_selText.TextObject.ConvertPositionToLocation(Test_selText.TextObject.GetText().IndexOf(clickMe)+2) + Test_selText.Location;
		_target.Y = _target.Y + Test_selText.Height/3;
		_automation.Controller.ClickOnPoint(_target);
	}
	private void releaseMouse(){
		// The release, and the step advance, only happen once the controller reports the click in
		// progress; until then this step repeats.
		if(_automation.Controller.IsProcessingClick){
			_automation.Controller.ReleaseMouseButton(0, false); // no full click
			switchClickOnWord++;
		}
	}
	/// <summary>
	/// Needs at least two choices from GetChoices. The first two become the words to click.
	/// validChoices is only ever appended to.
	/// </summary>
	private void setWordsToUse(){
        paragraphTxt = Test_selText.TextObject.GetText();
        words = paragraphTxt.Split(' ');
        foreach(string _choice in Test_selText.GetChoices()){
            validChoices.Add(_choice);
        }
        correctFirstWord = validChoices[0];
        correctSecondWord = validChoices[1];
	}
	private void verifyHighlight(string verifyMe){
        // "none" means no highlight, judged by the whole text being white. Any other value expects
        // exactly that one choice selected. An empty selection throws on index 0 and is caught by
        // the state handler.
        if(verifyMe=="none"){
            if(Test_selText.TextColor == Colors.White){
                verifyPassed = true;
                switchClickOnWord++;
            }else{
				_logger.Warning("Failed on test setup. Nothing should be highlighted and one or more words were highlighted.");
                _passed = false;
				allDone();}
		}else{
            // The list is rebuilt on every call, so selections from an earlier check never carry
            // over into this one.
            currentlyHighlighted.Clear();
            foreach(string _choice in Test_selText.GetSelectedChoices()){currentlyHighlighted.Add(_choice);}
            // More than one selected choice fails at once, whichever word was expected.
            if(currentlyHighlighted.Count>1){
				_logger.Warning("To many elements in currentlyHighlighted list. Only one item should be listed.");
                _passed = false;
                allDone();
            }else{
                // The selected choice is compared as a string, so the match must be exact,
                // including case and punctuation.
                if(currentlyHighlighted[0].ToString() == verifyMe){switchClickOnWord++;}
                else{
					_logger.Warning("Incorrect word highlighted. Should have been (" + verifyMe + "), but was (" + currentlyHighlighted[0].ToString() + ")");
                    _passed = false;
                    allDone();}}}
	}
	#endregion  // ** PROGRESS TIMER COMPONENT TEST SCRIPT **
    
	//=============================================================================================
	#region   ** SPANISH REWARD SCREEN COMPONENT TEST SCRIPT */
	//=============================================================================================
	[State(4)]
    public void State4_SpanishRewardScreen(){
        
        if (_automation.CheckToEndActivity()){
            LetsGo();
            return;
        }
        try{
            _currentInteraction = StateManager.Interaction;
            try{
                base.State4_SpanishRewardScreen();
            }
            catch (Exception e1){
                _logger.Error(string.Format("Selectable Text Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            switch(StateManager.Interaction){
                case -1:
                    // Interaction -1 runs the check once per reward screen, using finishedTest as
                    // a latch. The first part compares points shown against the expected correct
                    // count. The second part compares stars shown against the number of move-ons
                    // counted in _part2RewardsTestCount.
                    if (finishedTest == false && secondTestPartStarted == false){
                        // test_spanishRewardNumCorrectPart1 holds the correct count expected on
                        // the first reward screen. The points shown by the component must equal
                        // it.
                        if (test_spanishRewardScreen.test_pointsCorrect != test_spanishRewardNumCorrectPart1){
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - Showing pointsCorrect - ({0}), not equal to exptected - ({1})",test_spanishRewardScreen.test_pointsCorrect,test_spanishRewardNumCorrectPart1));
                            _passed = false;
                        }else{
                            _logger.Info(string.Format("**AUTOMATION TEST Passed** - Showing pointsCorrect - ({0}), is equal to exptected - ({1})",test_spanishRewardScreen.test_pointsCorrect,test_spanishRewardNumCorrectPart1), false);
                        }
                    }else if (finishedTest == false && secondTestPartStarted == true){
                        if (test_spanishRewardScreen.test_starsShowing != _part2RewardsTestCount){
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - Showing Earned Stars - ({0}), not equal to exptected - ({1})",test_spanishRewardScreen.test_starsShowing,_part2RewardsTestCount));
                            _passed = false;
                        }else{
                            _logger.Info(string.Format("**AUTOMATION TEST Passed** - Showing Earned Stars - ({0}), is equal to exptected - ({1})",test_spanishRewardScreen.test_starsShowing,_part2RewardsTestCount), false);
                        }
                    }
                    // finishedTest is set even when neither branch ran. The check therefore runs
                    // once per reward screen, until interaction 2 or 5 clears the latch for the
                    // next one.
                    finishedTest = true;
                    break;
                case 2:
                    _logger.Info("          @@@@  ComponentTest - SpanishRewardScreen  @@@@", forceUpload: false);
                    finishedTest = false;
                    // The move-on button is pressed only while the nav bar is showing. Otherwise
                    // interaction 2 does nothing more in this frame.
                    if (NavBar.IsShowing == true){
                        // The second part begins only when the first-part correct count is 10.
                        // Each move-on in this part adds one to the expected star count.
                        if (test_spanishRewardNumCorrectPart1 == 10){
                            secondTestPartStarted = true;
                            _part2RewardsTestCount++;
                        }
                        base.OnMoveOnButton();
                    }
                    break;
                case 5:
                    finishedTest = false;
                    // Each time interaction 5 runs, the expected star count rises by one, whether
                    // or not the nav bar is showing.
                    _part2RewardsTestCount++;
                    if (NavBar.IsShowing == true){
                        base.OnMoveOnButton();
                    }
                    break;
                case 6:
                // Interactions 6 and 7 both post. Whichever comes first posts the result, and any
                // later call ends the run.
                case 7:
                    allDone();
                    break;
                default:
                    // Interactions 0, 1, 3, 4 and anything above 7 fall here and are held in
                    // place.
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        catch (Exception e1) {
            _logger.Error(string.Format("Selectable Text Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
            _logger.Error(e1.StackTrace);
            _automation.PostFinalResult(false);
            _letsGo = true;}
        }//end of State4_SpanishRewardScreen()
	#endregion  // * SPANISH REWARD SCREEN COMPONENT TEST SCRIPT *
    
	//=============================================================================================
	#region   ** PARAGRAPH WITH BOXES COMPONENT TEST SCRIPT */
	//=============================================================================================
	[State(5)]
    public void State5_ParagraphWithBoxes(){
        
        if (_automation.CheckToEndActivity()){
            LetsGo();
            return;
        }
        try{
            _currentInteraction = StateManager.Interaction;
            try{
                base.State5_ParagraphWithBoxes();
            }
            catch (Exception e1){
                _logger.Error(string.Format("::Paragraph with boxes:: Test FAILED due to product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            // Interaction 3 resets the word index. Interaction 4 then drives the box-and-word
            // clicks every frame, validates once all answers are placed, and posts.
            switch(StateManager.Interaction){
                case 0:
                    _logger.Info("          @@@@  ComponentTest - ParagraphWithBoxes  @@@@", forceUpload: false);
                    break;
                case 3:
                    if (printDebug == true){
                        _automation.Verbose = true;
                        _automation.Controller.CreateGrid(this);
                        _automation.Controller.CreateMouseIndicator(this);
                        _logger.Warning(string.Format("::Paragraph with boxes:: &&&&&&&&&&&&&&& Case 3 %%%%%%%%%%%%%%%%%"));
                    }
                    currentWord = 0;
                    break;
                case 4:
                    clickBoxandWord();
                    // In the frame the last answer is placed, validation and allDone both run.
                    // Later frames repeat both, and the repeated allDone ends the run.
                    if (isParagraphWithBoxesStateDone == true){validateParagraphWithBoxes();}
                    _logger.Info("     ** Wrap up **", forceUpload: false);
                    if (validationIsDone == true){allDone();}
                    break;
            }
        }
        catch (Exception e1) {
            _logger.Error(string.Format("::Paragraph with boxes:: Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
            _logger.Error(e1.StackTrace);
            _automation.PostFinalResult(false);
            _letsGo = true;}
        }//end of State5_ParagraphWithBoxes()
	
	private void clickBoxandWord(){
		// Phases held in _automation.State: 0 clicks the box, 1 clicks the word, 2 moves to the
		// next hotspot. Each click takes two frames, a press in one and a release in the next, and
		// the phase changes on the release.
		switch(_automation.State){
			case 0:
				if (printDebug == true){
					_logger.Warning(string.Format("   %%%%%%%%%%%%%%%% currentWord value = ({0})",currentWord));
					_logger.Warning(string.Format("   %%%%%%%%%%%%%%%% Automation state value = ({0})",_automation.State));
					_logger.Warning(string.Format("   %%%%%%%%%%%%%%%% isParagraphWithBoxesStateDone value = ({0})",isParagraphWithBoxesStateDone));
				}
				// A held button means last frame's press on the box landed. Releasing it completes
				// the box click and moves on to clicking the word.
				if (_automation.Controller.IsMouseButtonPressed(0)){
					_automation.Controller.ReleaseMouseButton(0, overrideProcessingFlag:true);
					_automation.State = 1;
				}else{
					_logger.Info("     ** Click on the box **", forceUpload: false);
					// The box is hit 40 px right and 10 px down from the on-screen position of the
					// hotspot's first character.
					_automation.Controller.ClickOnPoint(Test_pgraphWBoxes.CurrentParagraph.ConvertPositionToLocation(Test_pgraphWBoxes.HotSpots[currentWord].StartIndex) + Test_pgraphWBoxes.Location + new QuaviTix.Point(40,10));
				}
				break;
			case 1:
				if (_automation.Controller.IsMouseButtonPressed(0)){
					_automation.Controller.ReleaseMouseButton(0, overrideProcessingFlag:true);
					_automation.State = 2;
				}else{
					_logger.Info("     ** Click on the word **", forceUpload: false);
					// The answer sprite with the same index as the current hotspot is the one
					// clicked, so Test_answerList must be ordered to match the hotspots.
					_automation.Controller.ClickOnSprite(Test_answerList[currentWord], waitTime:10);
				}
				break;
			case 2:
				// After the last answer, State goes to 3 so no phase matches, and the done flag
				// lets validation run.
				if (currentWord < Test_answerList.Count - 1){
					currentWord++;
					_automation.State = 0;
				}else{
					_automation.State = 3;
					isParagraphWithBoxesStateDone = true;
				}
				break;
		}
	}
	
	private void validateParagraphWithBoxes(){
		// Answers and hotspots are compared by index, so both lists must be in the same order and
		// Test_answerList must not be longer than HotSpots.
		for (int i = 0; i <= Test_answerList.Count - 1; i++){
			if (printDebug == true){_logger.Warning(string.Format("Answer = ({0}), box value = ({1})",Test_answerList[i].GetText(),Test_pgraphWBoxes.HotSpots[i].CurrentValue));}
			// Texts must match exactly. A mismatch is logged and clears _passed, but the loop
			// keeps going so every box is reported.
			if (Test_answerList[i].GetText() != Test_pgraphWBoxes.HotSpots[i].CurrentValue){
				_logger.Error("   !!!!! The value in the box is not correct !!!!!");
				_passed = false;
			}
		}
		validationIsDone = true;
	}
    //========================================================================
	#endregion  // * PARAGRAPH WITH BOXES COMPONENT TEST SCRIPT *
	//========================================================================
	

	//=============================================================================================
	#region   ** MULTIPLE CHOICE COMPONENT TEST SCRIPT */
	//=============================================================================================
    
    int _walkToPointCounter = 0;
    /// <summary>
    /// These are the step counters for the scroll helpers. Each helper advances its own and nothing
    /// resets them, so each scroll sub-test runs through once per activity.
    /// </summary>
    int _moveToPercentCounter = 0;
    int _moveByPixelCounter = 0;
    int _moveByTouchScreenCounter = 0;
    /// <summary>
    /// These hold the before and after readings of the scroll position for the percentage, pixel
    /// and touch checks. The touch test reuses the same fields.
    /// </summary>
    double _currentScrollBarPercentage = 0;
    double _newScrollBarPercentage = 0;
    double _currentScrollBarPixelCount = 0;      
    double _newScrollBarPixelCount = 0;   
    /// <summary>
    /// These are the moving and target points for the scroll-bar drag and the touch drag.
    /// WalkToPoint moves _BeginPoint in place through its ref parameter.
    /// </summary>
    QuaviTix.Point _BeginPoint = new QuaviTix.Point();
    QuaviTix.Point _EndPoint = new QuaviTix.Point();
	
	
	/// <summary>
	/// These are latches for the drag and arrow sub-tests, set once each finishes.
	/// </summary>
	bool testComplete = false;
    bool clickTestComplete = false;
    /// <summary>
    /// These mark which vertical-scroll sub-test runs. Only the first starts true, and each
    /// sub-test raises the next one's flag as it finishes.
    /// </summary>
    bool _verticalScrollRunTest1 = true; //Test Scrollbar buttons 
    bool _verticalScrollRunTest2 = false; //Test dragging scroll bar
    bool _verticalScrollRunTest3 = false; // Move scroll bar by pixels
    bool _verticalScrollRunTest4 = false; // Move scroll bar by percentage
	bool _verticalScrollRunTest5 = false; //Move scroll bar by TouchScreen if isTouchScreen set to true in the MBS tag
    /// <summary>
    /// This banner gate moves through 0, 6, 7, 8, 10 and then 50 as the scroll sub-tests progress.
    /// moveScroll logs PASS only if it still holds the value the previous phase left.
    /// </summary>
    int _showOnce = 0;
    
    
    /// <summary>
    /// This gates the touch-scroll sub-test. When it is false, that sub-test is skipped.
    /// </summary>
    protected bool Test_isTouchScreen;
	
		/// <summary>
		/// This is the step index for SelectWord, from 0 to 14. A step moves it on only when it
		/// succeeds.
		/// </summary>
		private int switchClickOnWord;
	 	private string paragraphTxt;
	 	private string[] words;
	 	private List<string> validChoices = new List<string>();
	 	private List<string> currentlyHighlighted = new List<string>();
	 	private string correctFirstWord;
	 	private string correctSecondWord;
    	private bool verifyPassed;
		/// <summary>
		/// currentWord indexes both HotSpots and Test_answerList. The two done flags let the
		/// paragraph script validate and then post.
		/// </summary>
		private int currentWord;
		private bool isParagraphWithBoxesStateDone;
		private bool validationIsDone;
	
	/// <summary>
	/// These counters step the click sequences: four frames per checkbox click and two per submit
	/// click. Both are zeroed between table tests.
	/// </summary>
	private int _switchSelectableTableClickCheckBox;
	private int _switchSelectableTableClickSubmit;
	/// <summary>
	/// These hold the next cell index for each table test. Tests 1 to 3 start at 0 and test 4
	/// starts at 4.
	/// </summary>
	private int _selectableTableCheckBoxToUse_Test1;
	private int _selectableTableCheckBoxToUse_Test2;
	private int _selectableTableCheckBoxToUse_Test3;
	private int _selectableTableCheckBoxToUse_Test4 = 4;
	/// <summary>
	/// This counts frames after the last cell click of a table test. It drives the timing of the
	/// submit press, the release and the verification.
	/// </summary>
	private int _selectableTableGameLoopCounter;
	private bool _selectableTable_doneSelectingCheckBox;
	private bool _selectableTableReleaseSubmitButton;
	private bool _selectableTableVerifyAllCorrectDone;
	private bool _selectableTableVerifyAllIncorrectDone;
    /// <summary>
    /// These mark which table test runs. Only test 1 starts true, and each test raises the next
    /// one's flag when it finishes.
    /// </summary>
    private bool _selectableTableRun_Test1 = true;
    private bool _selectableTableRun_Test2;
    private bool _selectableTableRun_Test3;
	private bool _selectableTableRun_Test4;
	private bool _selectableTableRun_Test5;
	/// <summary>
	/// Once set by test 5, this stays true, so allDone is called on every later frame.
	/// </summary>
	private bool _selectableTableLetsGo;
	
	QuaviTix.Point checkBox = new QuaviTix.Point();
	/// <summary>
	/// This holds the answer boxes of the multiple-choice component. Interaction 5 fills it,
	/// interactions 11 to 13 refill it, and 9 and 10 reuse the last fill.
	/// </summary>
	System.Collections.Generic.List<Imagine.Interface.Sprites.ISprite> boxes;
	
	/// <summary>
	/// This counts the frames interaction 5 of state 6 has run, starting at 0. Later interactions
	/// pick their expectations from it.
	/// </summary>
	int count;
	/// <summary>
	/// Starts true, so the first drag reads the box positions. MoveBox sets it again after every
	/// drop.
	/// </summary>
	bool _getPoint = true;
	/// <summary>
	/// This is MoveBox's phase: 0 presses on a box and 1 walks it to the target and drops it.
	/// </summary>
	int _boxCount;
	QuaviTix.Point _BoxOne = new QuaviTix.Point();
	QuaviTix.Point _BoxTwo = new QuaviTix.Point();
	QuaviTix.Point _BoxThree = new QuaviTix.Point();
	QuaviTix.Point _BoxFour = new QuaviTix.Point();
	QuaviTix.Point _BoxFive = new QuaviTix.Point();
	/// <summary>
	/// The drag-to-order start point, which WalkToPoint moves, and its fixed target.
	/// </summary>
	QuaviTix.Point _OrderbeginPoint = new QuaviTix.Point();
	QuaviTix.Point _OrderendPoint = new QuaviTix.Point();
	/// <summary>
	/// This delay in milliseconds is shared by the drag-to-order and word-splitter scripts. Each
	/// wait counts from the latest _startTime reset.
	/// </summary>
	int waitTimeBeforeAction = 1500;
	List<QuaviTix.Point> _LayoutOrder;
	List<string> _LayoutWordOrder;
	List<string> _PreShuffleLayoutWordOrder;
	List<string> _PostShuffleLayoutWordOrder;
	List<string> _NewWordOrder;
	List<string> _CorrectWordOrder;
	/// <summary>
	/// _BoxNum selects which of the five drags comes next, and reaches 5 when all drags are done.
	/// </summary>
	int _BoxNum;
	int _Order;
	
	//---------------------------------------
	//  Test - Multiple Correct Component
	//---------------------------------------
	int WAIT_TIME = 3000;
	QuaviTix.Color _regularColor;
	/// <summary>
	/// A null value means no target has been chosen yet. Phase 0 of the falling-items script keeps
	/// retrying until one is found.
	/// </summary>
	IAnimation _spriteToClick = null;
	int _correctCount = 0;
	/// <summary>
	/// This is the falling-items phase: 0 picks a target, 1 clicks it, 2 judges the click and 3
	/// posts.
	/// </summary>
	int _fallingItemsSwitcher = 0;
	String _intended;
	String _actual;
	/// <summary>
	/// This is the kind of item to aim for next, either "correct" or "incorrect". It starts as
	/// "correct".
	/// </summary>
	String _result = "correct";
	int _incorrectTracker = 0;
	/// <summary>
	/// These hold multiple-correct progress: the phase of the current box click, the box index, the
	/// frame counter after the boxes, and the latches for grading, reset, play and grade release.
	/// </summary>
	int _multipleCorrectState;
	int _boxNumber;
	int _gameLoopCNTR;
	bool _doneGrading;
	bool _resetDone;
	bool _playAnimationDone;
	bool _releaseGradeButton;
	
	/// <summary>
	/// These hold resizable-box progress: a count of 0, 1 or 2 and the two latches for the gray and
	/// default looks.
	/// </summary>
	int _resizableBoxSwitchCount = 0;
	bool _greyDone = false;
	bool _defaultDone = false;
	
	/// <summary>
	/// These are the word-splitter drag points. _start is walked toward _end.
	/// </summary>
	QuaviTix.Point _start = new QuaviTix.Point();
	QuaviTix.Point _end = new QuaviTix.Point();
	
	/// <summary>
	/// These hold blur-slider progress: the step, the StDev before the drag and during it, the drag
	/// points, and the press and walk latches.
	/// </summary>
	int _switchBlurImage;
	int _blurImageStDev;
	int _blurImageNewStDev;
	QuaviTix.Point _endPointBlurImage = new QuaviTix.Point();
	QuaviTix.Point _beginPointBlurImage = new QuaviTix.Point();
	bool _mousePressedBlurImage;
	bool _mouseWalkDoneBlurImage;
	
	/// <summary>
	/// These are the once-only flags for the 25, 50 and 75 percent progress-timer checks. They are
	/// cleared again for the horizontal run.
	/// </summary>
	List<bool> testsComplete = new List<bool>(){false,false,false};
	string testType = "Vertical";
	double _currentRedBarPercentage;
	/// <summary>
	/// This is the expected star count for the second reward part. It rises with each move-on
	/// counted at interactions 2 and 5.
	/// </summary>
	int _part2RewardsTestCount;
	bool finishedTest;
	bool secondTestPartStarted;
	
	//======================   
    // AUDIO PLAYER TEST
    //======================
	List<bool> finishAudioTests = new List<bool>(){false,false,false,false};
	double _expectedAudioTime = 0;
	double _audioPlayTime = 0;
	/// <summary>
	/// This flag is reused across the audio tests: it logs TotalTime once, gates the slider press
	/// in test 3 and the banner in test 4.
	/// </summary>
	bool _showMeOnce;
	bool _done1 = false;
	bool _playDoneSkipping;
	bool _stopTheAudioNOW;
	/// <summary>
	/// This counts play-button releases, since every release increments it. It is zeroed after test
	/// 3, so test 4 sees exactly its own two clicks.
	/// </summary>
	int _pauseAudioPlayer2;
	
	//=========================
    // BOOK COMPONENT TEST
    //=========================
     int audioSwitchCount;
	 /// <summary>
	 /// These are the book's page count and the page number expected after the latest turn.
	 /// </summary>
	 int _pagecount;
	 int _count = 0;
	 int _switchClickCornerPageTurn;
	 bool _backwards;
	 
	/// <summary>
	/// Unlike the other handlers, this one calls MultipleChoice() unqualified. Its outer catch
	/// passes errors to LogAutomationError rather than posting false.
	/// </summary>
	[Imagine.Interface.Attributes.State(6)]
    public void State6(){
        
        if (_automation.CheckToEndActivity()){
            LetsGo();
            return;
        }
        try{
            _currentInteraction = StateManager.Interaction;
            try{
                MultipleChoice();
            }
            catch (Exception e1){
                _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            // Interactions 5 and 9 to 13 check the box count and orientation against count, and
            // interaction 20 posts.
            switch(_currentInteraction){
                case 0:
                    _logger.Info("          @@@@  ComponentTest - MultipleChoice  @@@@", forceUpload: false);
                    break;
                case 5:
                    // count rises by one each time interaction 5 runs. Later interactions check
                    // the box count and orientation against the value it reached.
                    boxes = test_multipleChoice.Answers();
                    count++;
                    
                    // On the first pass of interaction 5, three answer boxes laid out horizontally
                    // are expected.
                    if (count == 1){
                        if (boxes.Count != 3){
                            _logger.Error("Answer Box count does not equal 3");
                            _passed = false;
                        }
                        if (test_multipleChoice.Orientation.ToString() != "Horizontal"){
                            _logger.Error(string.Format("Answer Box Orientation is not set to Horizontal, it is - ({0}), _currentInteraction is ({1}).",test_multipleChoice.Orientation.ToString(),_currentInteraction));
                            _passed = false;
                        }
                    }
                    // This branch holds only when count is exactly 2, and it expects four
                    // horizontal boxes. On a third or later pass neither branch checks anything.
                    if (count == 2 && count <=8){
                        if (boxes.Count != 4){
                            _logger.Error("Answer Box count does not equal 4");
                            _passed = false;
                        }
                        if (test_multipleChoice.Orientation.ToString() != "Horizontal"){
                            _logger.Error(string.Format("Answer Box Orientation is not set to Horizontal, it is - ({0}), _currentInteraction is ({1}).",test_multipleChoice.Orientation.ToString(),_currentInteraction));
                            _passed = false;
                        }
                    }
                    break;
                case 6:
                    _logger.Info(string.Format("   @@@@@@@@@@@@@  In State and Interaction 6.6 - _currentQuestionNumber = ({0}) @@@@@@@@@@@@@",_currentQuestionNumber), forceUpload: false);
                    break;
                case 9:
                    // Interactions 9 and 10 do not refresh boxes. They use the list last read at
                    // interaction 5, while orientation is read live, and 9 expects vertical.
                    if (count == 1){
                        if (boxes.Count != 3){
                            _logger.Error("Answer Box count does not equal 3");
                            _passed = false;
                        }
                        if (test_multipleChoice.Orientation.ToString() != "Vertical"){
                            _logger.Error(string.Format("Answer Box Orientation is not set to Vertical, it is - ({0}), _currentInteraction is ({1}).",test_multipleChoice.Orientation.ToString(),_currentInteraction));
                            _passed = false;
                        }
                    }
                    if (count == 2 && count <=8){
                        if (boxes.Count != 4){
                            _logger.Error("Answer Box count does not equal 4");
                            _passed = false;
                        }
                        if (test_multipleChoice.Orientation.ToString() != "Vertical"){
                            _logger.Error(string.Format("Answer Box Orientation is not set to Vertical, it is - ({0}), _currentInteraction is ({1}).",test_multipleChoice.Orientation.ToString(),_currentInteraction));
                            _passed = false;
                        }
                    }
                    break;
                case 10:
                    if (count == 1){
                        if (boxes.Count != 3){
                            _logger.Error("Answer Box count does not equal 3");
                            _passed = false;
                        }
                        if (test_multipleChoice.Orientation.ToString() != "Horizontal"){
                            _logger.Error(string.Format("Answer Box Orientation is not set to Horizontal, it is - ({0}), _currentInteraction is ({1}).",test_multipleChoice.Orientation.ToString(),_currentInteraction));
                            _passed = false;
                        }
                    }
                    if (count == 2 && count <=8){
                        if (boxes.Count != 4){
                            _logger.Error("Answer Box count does not equal 4");
                            _passed = false;
                        }
                        if (test_multipleChoice.Orientation.ToString() != "Horizontal"){
                            _logger.Error(string.Format("Answer Box Orientation is not set to Horizontal, it is - ({0}), _currentInteraction is ({1}).",test_multipleChoice.Orientation.ToString(),_currentInteraction));
                            _passed = false;
                        }
                    }
                    break;
                case 11:
                    // From interaction 11 on, the answers are read again before checking, so the
                    // count reflects the component as it is now.
                    boxes = test_multipleChoice.Answers();
                    if (count == 1){
                        if (boxes.Count != 3){
                            _logger.Error("Answer Box count does not equal 3");
                            _passed = false;
                        }
                        if (test_multipleChoice.Orientation.ToString() != "Horizontal"){
                            _logger.Error(string.Format("Answer Box Orientation is not set to Horizontal, it is - ({0}), _currentInteraction is ({1}).",test_multipleChoice.Orientation.ToString(),_currentInteraction));
                            _passed = false;
                        }
                    }
                    if (count == 2 && count <=8){
                        if (boxes.Count != 4){
                            _logger.Error("Answer Box count does not equal 4");
                            _passed = false;
                        }
                        if (test_multipleChoice.Orientation.ToString() != "Horizontal"){
                            _logger.Error(string.Format("Answer Box Orientation is not set to Horizontal, it is - ({0}), _currentInteraction is ({1}).",test_multipleChoice.Orientation.ToString(),_currentInteraction));
                            _passed = false;
                        }
                    }
                    break;
                case 12:
                    boxes = test_multipleChoice.Answers();
                    if (count == 1){
                        if (boxes.Count != 3){
                            _logger.Error("Answer Box count does not equal 3");
                            _passed = false;
                        }
                        if (test_multipleChoice.Orientation.ToString() != "Horizontal"){
                            _logger.Error(string.Format("Answer Box Orientation is not set to Horizontal, it is - ({0}), _currentInteraction is ({1}).",test_multipleChoice.Orientation.ToString(),_currentInteraction));
                            _passed = false;
                        }
                    }
                    if (count == 2 && count <=8){
                        if (boxes.Count != 4){
                            _logger.Error("Answer Box count does not equal 4");
                            _passed = false;
                        }
                        if (test_multipleChoice.Orientation.ToString() != "Horizontal"){
                            _logger.Error(string.Format("Answer Box Orientation is not set to Horizontal, it is - ({0}), _currentInteraction is ({1}).",test_multipleChoice.Orientation.ToString(),_currentInteraction));
                            _passed = false;
                        }
                    }
                    break;
                case 13:
                    boxes = test_multipleChoice.Answers();
                    // Interaction 13 checks only the first-pass case, three horizontal boxes.
                    if (count == 1){
                        if (boxes.Count != 3){
                            _logger.Error("Answer Box count does not equal 3");
                            _passed = false;
                        }
                        if (test_multipleChoice.Orientation.ToString() != "Horizontal"){
                            _logger.Error(string.Format("Answer Box Orientation is not set to Horizontal, it is - ({0}), _currentInteraction is ({1}).",test_multipleChoice.Orientation.ToString(),_currentInteraction));
                            _passed = false;
                        }
                    }
                    break;
                case 20:
                    allDone();
                    break;
                }
            } catch (Exception e) {
                // Script errors here are passed to the automation's own error logger rather than
                // posting false directly.
                _automation.LogAutomationError(e,StateManager.State, StateManager.Interaction);
            }
        }//end of State6
    
    //========================================================================
	#endregion  // * MULTIPLE CHOICE COMPONENT TEST SCRIPT *
	//========================================================================

    //=============================================================================================
	#region   ** SELECTABLE TABLE COMPONENT TEST SCRIPT */
	//=============================================================================================
    
	[Imagine.Interface.Attributes.State(7)] //Selectable-table
	public void State7(){	
	   if (_automation.CheckToEndActivity()){
		   LetsGo();
		   return;
		}
	   try{
		  _currentInteraction = StateManager.Interaction;
		  try{
			 SelectableTable();
		  }
		  catch (Exception e1){
			 _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
			 _logger.Error(e1.StackTrace);
			 _automation.PostFinalResult(false);
			 _letsGo = true;
		  }
		  switch(_currentInteraction){
			 case 0:
				_logger.Info("          @@@@  ComponentTest - SelectableTable  @@@@", forceUpload: false);
				if(printDebug == true){
				   _automation.Verbose = true;
				   _automation.Controller.CreateGrid(this);
				   _automation.Controller.CreateMouseIndicator(this);
				}
				break;
			// Runs five table tests in order. Test 1 selects cells 0-7. Test 2 clicks the same
			// cells to deselect them. Test 3 selects 0-3 and submits, expecting check marks. Test
			// 4 selects 4-7 and submits, expecting X marks. Test 5 submits again, expecting 0-3
			// highlighted and 4-7 deselected.
			case 4:          	// wait a few seconds then start the table
				if(_selectableTableRun_Test1 == true){
                    // A finished click moves on to the next cell index and restarts the four-frame
                    // click sequence.
                    if(_selectableTable_doneSelectingCheckBox == true){
                        _selectableTableCheckBoxToUse_Test1++;
                        _switchSelectableTableClickCheckBox = 0;
                        _selectableTable_doneSelectingCheckBox = false;
                    }
                    if(_selectableTableCheckBoxToUse_Test1<8){	//the number will represent the number of checkboxes we have in the table.
                        selectableTableClickCheckBox(_selectableTableCheckBoxToUse_Test1);
                        if(_selectableTable_doneSelectingCheckBox == true){
                            // Selection is read in the frame the click sequence finishes, before
                            // the index moves on in the next frame. Each cell takes at least four
                            // frames, so cells 0 to 7 need at least 32.
                            if(test_selectableTable.SelectableCells[_selectableTableCheckBoxToUse_Test1].IsSelected() == true){
                                _logger.Info(string.Format("@@@@ Test 1 SelectableTable @@@@ -- PASS -- Box Index {0} has been selected.",_selectableTableCheckBoxToUse_Test1), false);
                            }else{
                                _logger.Error(string.Format("@@@@ Test 1 SelectableTable @@@@ -- FAILED -- Box Index {0} has NOT been selected.",_selectableTableCheckBoxToUse_Test1));
                                _passed = false;
                            }
                        }
                    }else{
                        // Test 2 starts with its own index at 0. The click counter is zeroed so
                        // the first cell gets a full press-and-release sequence.
                        _selectableTableRun_Test1 = false;
                        _selectableTableRun_Test2 = true;
                        _selectableTable_doneSelectingCheckBox = false; 
                        _switchSelectableTableClickCheckBox = 0;
                    }
				}
				
                if(_selectableTableRun_Test2 == true){
                    if(_selectableTable_doneSelectingCheckBox == true){
                        _selectableTableCheckBoxToUse_Test2++;
                        _switchSelectableTableClickCheckBox = 0;
                        _selectableTable_doneSelectingCheckBox = false;
                    }
                    if(_selectableTableCheckBoxToUse_Test2<8){	//the number will represent the number of checkboxes we have in the table.
                        selectableTableClickCheckBox(_selectableTableCheckBoxToUse_Test2);
                        if(_selectableTable_doneSelectingCheckBox == true){
                            // Clicking an already selected cell must clear it, so test 2 expects
                            // IsSelected to be false.
                            if(test_selectableTable.SelectableCells[_selectableTableCheckBoxToUse_Test2].IsSelected() == false){
                                _logger.Info(string.Format("@@@@ Test 2 SelectableTable @@@@ -- PASS -- Box Index {0} has been deselected.",_selectableTableCheckBoxToUse_Test2), false);
                            }else{
                                _logger.Error(string.Format("@@@@ Test 2 SelectableTable @@@@ -- FAILED -- Box Index {0} has NOT been deselected.",_selectableTableCheckBoxToUse_Test2));
                                _passed = false;
                            }
                        }
                    }else{
                        _selectableTableRun_Test2 = false;
                        _selectableTableRun_Test3 = true;
                        _selectableTable_doneSelectingCheckBox = false; 
                    }
                }
                
                if(_selectableTableRun_Test3 == true){
                    if(_selectableTable_doneSelectingCheckBox == true){
                        _selectableTableCheckBoxToUse_Test3++;
                        _switchSelectableTableClickCheckBox = 0;
                        _selectableTable_doneSelectingCheckBox = false;
                    }
                    // Test 3 selects only cells 0 to 3, the ones expected to be graded correct
                    // after submit.
                    if(_selectableTableCheckBoxToUse_Test3<4){	//the number will represent the number of checkboxes we have in the table.
                        selectableTableClickCheckBox(_selectableTableCheckBoxToUse_Test3);
                        if(_selectableTable_doneSelectingCheckBox == true){
                            if(test_selectableTable.SelectableCells[_selectableTableCheckBoxToUse_Test3].IsSelected() == true){
                                _logger.Info(string.Format("@@@@ Test 3 SelectableTable @@@@ -- PASS -- Box Index {0} has been selected.",_selectableTableCheckBoxToUse_Test3), false);
                            }else{
                                _logger.Error(string.Format("@@@@ Test 3 SelectableTable @@@@ -- FAILED -- Box Index {0} has NOT been selected.",_selectableTableCheckBoxToUse_Test3));
                                _passed = false;
                            }
                        }
                    }else{
                        _selectableTableGameLoopCounter++;
                        if(_selectableTableReleaseSubmitButton == false){
                            selectableTableClickCheckBox(); // We can not send this a parameter since we have run out of checkboxes to select
                        }
                    }
                    
                    // The game loop counter counts frames after the last cell: frame 1 presses
                    // submit, frame 2 releases it and sets the flag, and frame 3 (counter == 3)
                    // verifies.
                    if(_selectableTableReleaseSubmitButton == true && _selectableTableGameLoopCounter == 3){
                        for(int i = 0; i < 4; i++){
                            if(test_selectableTable.SelectableCells[i].IsCorrectGraphicVisible() == true){
                                _logger.Info(string.Format("@@@@ Test 3 SelectableTable @@@@ -- PASS -- Box Index {0} is showing correct graphic (Check Mark).",i), false);
                            }else{
                                _logger.Error(string.Format("@@@@ Test 3 SelectableTable @@@@ -- FAILED -- Box Index {0} is NOT showing correct graphic (Check Mark).",i));
                                _passed = false;
                            }
                        }
                        // Verification and handover happen in the same frame, so test 4's first
                        // click step also runs on this pass.
                        _selectableTableVerifyAllCorrectDone = true;
                    }
                     
                    if (_selectableTableVerifyAllCorrectDone == true){
                        _selectableTableRun_Test3 = false;
                        _selectableTableRun_Test4 = true;
                        _selectableTable_doneSelectingCheckBox = false;
                        _selectableTableReleaseSubmitButton = false;
                        _switchSelectableTableClickCheckBox = 0;
                        _switchSelectableTableClickSubmit = 0;
                        // All click and submit counters are zeroed so test 4 starts from a fresh
                        // sequence.
                        _selectableTableGameLoopCounter = 0;
                    }
                }
                
                if(_selectableTableRun_Test4 == true){
                    if(_selectableTable_doneSelectingCheckBox == true){
                        _selectableTableCheckBoxToUse_Test4++;
                        _switchSelectableTableClickCheckBox = 0;
                        _selectableTable_doneSelectingCheckBox = false;
                    }
                    // Test 4 starts at index 4 because of the field's initial value, so only cells
                    // 4-7 are clicked.
                    if(_selectableTableCheckBoxToUse_Test4<8){
                        selectableTableClickCheckBox(_selectableTableCheckBoxToUse_Test4);
                        if(_selectableTable_doneSelectingCheckBox == true){
                            if(test_selectableTable.SelectableCells[_selectableTableCheckBoxToUse_Test4].IsSelected() == true){
                                _logger.Info(string.Format("@@@@ Test 4 SelectableTable @@@@ -- PASS -- Box Index {0} has been selected.",_selectableTableCheckBoxToUse_Test4), false);
                            }else{
                                _logger.Error(string.Format("@@@@ Test 4 SelectableTable @@@@ -- FAILED -- Box Index {0} has NOT been selected.",_selectableTableCheckBoxToUse_Test4));
                                _passed = false;
                            }
                        }
                    }else{
                        _selectableTableGameLoopCounter++;
                        if(_selectableTableReleaseSubmitButton == false){
                            selectableTableClickCheckBox(); // We can not send this a parameter since we have run out of checkboxes to select
                        }
                    }

                    // Cells 4 to 7 must show the X mark after submit. Cells 0 to 3 are not checked
                    // again here.
                    if(_selectableTableReleaseSubmitButton == true && _selectableTableGameLoopCounter == 3){
                        for(int i = 4; i < 8; i++){
                            if(test_selectableTable.SelectableCells[i].IsIncorrectGraphicVisible() == true){
                                _logger.Info(string.Format("@@@@ Test 4 SelectableTable @@@@ -- PASS -- Box Index {0} is showing correct graphic (X Mark).",i), false);
                            }else{
                                _logger.Error(string.Format("@@@@ Test 4 SelectableTable @@@@ -- FAILED -- Box Index {0} is NOT showing correct graphic (X Mark).",i));
                                _passed = false;
                            }
                        }
                        _selectableTableVerifyAllIncorrectDone = true;
                    }
                    
                    if (_selectableTableVerifyAllIncorrectDone == true){
                        _selectableTableRun_Test4 = false;
                        _selectableTableRun_Test5 = true;
                        _selectableTable_doneSelectingCheckBox = false;
                        _selectableTableReleaseSubmitButton = false;
                        _switchSelectableTableClickCheckBox = 0;
                        _switchSelectableTableClickSubmit = 0;
                        _selectableTableGameLoopCounter = 0;
                    }
                }
                
                if(_selectableTableRun_Test5 == true){
                    // Test 5 clicks no cells. Its counter was zeroed in test 4's handover, so
                    // submit is pressed when it reaches 1, released at 2 and checked at 3.
                    _selectableTableGameLoopCounter++;
                    if(_selectableTableReleaseSubmitButton == false){
                        selectableTableClickCheckBox(); // We can not send this a parameter since we have run out of checkboxes to select
                    }
                    
                    if(_selectableTableReleaseSubmitButton == true && _selectableTableGameLoopCounter == 3){
                        for(int i = 0; i < 4; i++){
                            if(test_selectableTable.SelectableCells[i].IsHighlighted() == true){
                                _logger.Info(string.Format("@@@@ Test 5 SelectableTable @@@@ -- PASS -- Box Index {0} is highlighted for showing correct answer.",i), false);
                            }else{
                                _logger.Error(string.Format("@@@@ Test 5 SelectableTable @@@@ -- FAILED -- Box Index {0} is NOT highlighted for showing correct answer.",i));
                                _passed = false;
                            }
                        }
                        
                        // After a second submit, cells 0 to 3 must be highlighted and the wrongly
                        // chosen cells 4 to 7 must be deselected.
                        for(int i = 4; i < 8; i++){
                            if(test_selectableTable.SelectableCells[i].IsSelected() == false){
                                _logger.Info(string.Format("@@@@ Test 5 SelectableTable @@@@ -- PASS -- Box Index {0} has been deselected for being incorrect.",i), false);
                            }else{
                                _logger.Error(string.Format("@@@@ Test 5 SelectableTable @@@@ -- FAILED -- Box Index {0} has NOT been deselected for being incorrect.",i));
                                _passed = false;
                            }
                        }
                        _selectableTableLetsGo = true;
                    }
                }
                // This runs every frame once set. The first allDone posts and later calls end the
                // run.
                if(_selectableTableLetsGo == true){allDone();}
 			break;
		   }
		} catch (Exception e) {
			_automation.LogAutomationError(e,StateManager.State, StateManager.Interaction);
		}
	} //End of State7
	
	/// <summary>
	/// Four frames per cell: compute a point 5 px inside the checkbox, press, release once the
	/// button reads as pressed, then raise the done flag that the caller reads on its next pass.
	/// </summary>
	public void selectableTableClickCheckBox(int _checkBoxToUse){
		switch(_switchSelectableTableClickCheckBox){
			case 0:{
				if(printDebug == true){_logger.Info(string.Format("@@@@ DEBUG @@@@ selectableTableClickCheckBox Case {0} -- Set Point to click on check box index {1}",0,_checkBoxToUse), false);}
				checkBox = new QuaviTix.Point(
				    test_selectableTable.SelectableCells[_checkBoxToUse].Checkbox.ScreenLocation.X + 5,
					test_selectableTable.SelectableCells[_checkBoxToUse].Checkbox.ScreenLocation.Y + 5
                );
				_switchSelectableTableClickCheckBox++;
                break;
            }
			case 1:{
				if(printDebug == true){_logger.Info(string.Format("@@@@ DEBUG @@@@ selectableTableClickCheckBox Case {0} -- Clicking on check box index {1} ",1,_checkBoxToUse), false);}
				_automation.Controller.ClickOnPoint(checkBox);
				_switchSelectableTableClickCheckBox++;
                break;
            }
			case 2:
				if(printDebug == true){_logger.Info(string.Format("@@@@ DEBUG @@@@ selectableTableClickCheckBox Case {0} -- Release Mouse from check box index {1} ",2,_checkBoxToUse), false);}
				// The release waits until the controller reports the press, so this step may
				// repeat for several frames.
				if(_automation.Controller.IsMouseButtonPressed(0)){
					_automation.Controller.ReleaseMouseButton(0, false);
					_switchSelectableTableClickCheckBox++;
				}
				break;
			case 3:
				// After this the counter is 4, which matches no case. Further calls do nothing
				// until the caller zeroes it.
				_selectableTable_doneSelectingCheckBox =true;
				_switchSelectableTableClickCheckBox++;
			break;
		}
	}
	
	/// <summary>
	/// Submit takes two frames: a press, then an unconditional release that marks the submit as
	/// done.
	/// </summary>
	private void selectableTableClickCheckBox(){
		switch(_switchSelectableTableClickSubmit){
			case 0:{
				if(printDebug == true){_logger.Info(string.Format("@@@@ DEBUG @@@@ selectableTableClickCheckBox -- Clicking on Submit Button {0}",0), false);}
				_automation.Controller.ClickOnSprite (test_submitButton);
				_switchSelectableTableClickSubmit++;
                break;
            }
			case 1:
				if(printDebug == true){_logger.Info(string.Format("@@@@ DEBUG @@@@ selectableTableClickCheckBox -- Releasing Submit Button {0}",0), false);}
				_automation.Controller.ReleaseMouseButton(0, false);
				_selectableTableReleaseSubmitButton =true;
				// The counter ends at 2, which matches no case, so later calls do nothing until it
				// is zeroed.
				_switchSelectableTableClickSubmit++;
			break;
		}
	}
	#endregion  // * SELECTABLE TABLE COMPONENT TEST SCRIPT *
	
	//=============================================================================================
	#region   ** DRAG TO ORDER COMPONENT TEST SCRIPT */
	//=============================================================================================

	[Imagine.Interface.Attributes.State(8)] //Test 8 - DragToOrder test
	public void State8(){	
	
    // The flag is set on every call, before the end check.
    test_setAutomation = true;
		
	   if (_automation.CheckToEndActivity()){
		   LetsGo();
		   return;
		}
		
	   try{
		  _currentInteraction = StateManager.Interaction;
		  try{
			 DragToOrder();
		  }
		  catch (Exception e1){
			 _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
			 _logger.Error(e1.StackTrace);
			 _automation.PostFinalResult(false);
			 _letsGo = true;
		  }
		  switch(_currentInteraction){
			 case 0:
				_logger.Info("          @@@@  ComponentTest - DragToOrder  @@@@", forceUpload: false);
			 	// The clock starts at interaction 0, so the first drag waits 1500 ms from here.
			 	_startTime = _dateTime.Now;
				break;
			 case 2:
				// Interaction 2 clears test_MoveNext. Later cases set it true once their work is
				// done.
				test_MoveNext = false;
				break;
			 case 3:
				// Drags wait 1500 ms (waitTimeBeforeAction) after the last _startTime reset.
				// MoveBox resets the clock after each drag, spacing the drags apart.
				if((_dateTime.Now - _startTime).TotalMilliseconds > waitTimeBeforeAction){
				   // Box positions are read again before a drag only while _getPoint is set.
				   if(_getPoint == true){GetBoxPoints();}
					MoveBox();
				}
				// The initial on-screen order the later check expects to have changed.
				_PreShuffleLayoutWordOrder = new List<string>();
				// The list is rebuilt on every frame of interaction 3, whatever the timer.
				// Interaction 4 compares against the latest build.
				_PreShuffleLayoutWordOrder.Add("You");
				_PreShuffleLayoutWordOrder.Add("Hello");
				_PreShuffleLayoutWordOrder.Add("How");
				_PreShuffleLayoutWordOrder.Add("There");
				_PreShuffleLayoutWordOrder.Add("Are");
			   	break;
			 case 4:
				if((_dateTime.Now - _startTime).TotalMilliseconds > waitTimeBeforeAction){
				   // After the wait, the five displayed words are read in order. An unchanged
				   // order is logged as an error but does not clear _passed.
				   _PostShuffleLayoutWordOrder = new List<string>();
					_PostShuffleLayoutWordOrder.Add(test_dragToOrder.GetText(0));
					_PostShuffleLayoutWordOrder.Add(test_dragToOrder.GetText(1));
					_PostShuffleLayoutWordOrder.Add(test_dragToOrder.GetText(2));
					_PostShuffleLayoutWordOrder.Add(test_dragToOrder.GetText(3));
					_PostShuffleLayoutWordOrder.Add(test_dragToOrder.GetText(4));
					bool _speakTalk = _PreShuffleLayoutWordOrder.SequenceEqual(_PostShuffleLayoutWordOrder);
					if(_speakTalk == true){
						_logger.Error("Sorted List are equal when they should not be! ");
					 }
					test_MoveNext = true;
				}
			   break;

			case 5:
				if((_dateTime.Now - _startTime).TotalMilliseconds > waitTimeBeforeAction){
				   // The cast exposes TextList, whose per-cell mark graphics are checked below.
				   IDragToOrderForTest _dragToOrder = (IDragToOrderForTest)test_dragToOrder;
					// This list of the correct order is built here and used by interaction 7 for
					// the final comparison.
					_CorrectWordOrder = new List<string>();
					_CorrectWordOrder.Add("Hello");
					_CorrectWordOrder.Add("There");
					_CorrectWordOrder.Add("How");
					_CorrectWordOrder.Add("Are");
					_CorrectWordOrder.Add("You");
					// The error fires when a cell shows neither the correct nor the incorrect
					// mark.
					for (int i=0;i<5;i++){
						if(_dragToOrder.TextList()[i].CorrectMarkGraphic.Visible == false && _dragToOrder.TextList()[i].IncorrectMarkGraphic.Visible == false){
						   _logger.Error("Check answer feed back is not showing! ");
						   _passed = false;
						}
					}
				}
				// test_MoveNext is set true in every frame of interaction 5, even before the wait
				// has passed.
				test_MoveNext = true;
			   break;

			case 6:
				test_MoveNext = true;
			   break;
			 case 7:
				_PostShuffleLayoutWordOrder = new List<string>();
					_PostShuffleLayoutWordOrder.Add(test_dragToOrder.GetText(0));
					_PostShuffleLayoutWordOrder.Add(test_dragToOrder.GetText(1));
					_PostShuffleLayoutWordOrder.Add(test_dragToOrder.GetText(2));
					_PostShuffleLayoutWordOrder.Add(test_dragToOrder.GetText(3));
					_PostShuffleLayoutWordOrder.Add(test_dragToOrder.GetText(4));
				// The final order must equal the list built at interaction 5, element for element.
				bool _speakTalk2 = _CorrectWordOrder.SequenceEqual(_PostShuffleLayoutWordOrder);
					if(_speakTalk2 == false ){
						_logger.Error("List is not in correct order! ");
						_passed = false;
					 }
				break;
			 case 9:
				// Ends 10 s after _startTime was last reset.
				if((_dateTime.Now - _startTime).TotalMilliseconds > 10000){
					allDone();
				}
				break;
			}
		} catch (Exception e) {
			_automation.LogAutomationError(e,StateManager.State, StateManager.Interaction);
		}
	} // end of State8
	
	/// <summary>
	/// Box points are taken 8 px below each box's location. They are re-read before every drag,
	/// because _getPoint is set again after each drop and the boxes shift.
	/// </summary>
	private void GetBoxPoints(){//Determining each box location
		IDragToOrderForTest _dragToOrder = (IDragToOrderForTest)test_dragToOrder;
		_BoxOne = new QuaviTix.Point(_dragToOrder.TextList()[0].Location.X,_dragToOrder.TextList()[0].Location.Y+8);
		_BoxTwo = new QuaviTix.Point(_dragToOrder.TextList()[1].Location.X,_dragToOrder.TextList()[1].Location.Y+8);
		_BoxThree = new QuaviTix.Point(_dragToOrder.TextList()[2].Location.X,_dragToOrder.TextList()[2].Location.Y+8);
		_BoxFour = new QuaviTix.Point(_dragToOrder.TextList()[3].Location.X,_dragToOrder.TextList()[3].Location.Y+8);
		_BoxFive = new QuaviTix.Point(_dragToOrder.TextList()[4].Location.X,_dragToOrder.TextList()[4].Location.Y+8);

		_getPoint = false;
		// Resetting _boxCount sends MoveBox to its press step for the next drag.
		_boxCount = 0;
	}
	
	/// <summary>
	/// Drags box one onto the fifth, fourth, third, second and then third slot, one drag per
	/// _BoxNum. At _BoxNum 5 it checks that the order changed and lets the activity move on.
	/// </summary>
	private void MoveBox(){
		switch(_boxCount){
			case 0:{
				// This layout list is rebuilt on every press step but read only at _BoxNum 5.
				_LayoutWordOrder = new List<string>();
				_LayoutWordOrder.Add("You");
				_LayoutWordOrder.Add("Hello");
				_LayoutWordOrder.Add("How");
				_LayoutWordOrder.Add("There");
				_LayoutWordOrder.Add("Are");

				switch(_BoxNum){
				   case 0:
					_OrderbeginPoint = _BoxOne;
					_OrderendPoint = _BoxFive;				
					_automation.Controller.ClickOnPoint(_OrderbeginPoint);
					_boxCount = 1;
				   break;
				   case 1:
					_OrderbeginPoint = _BoxOne;
					_OrderendPoint = _BoxFour;			
					_automation.Controller.ClickOnPoint(_OrderbeginPoint);
					_boxCount = 1;
				   break;
				   case 2:
					_OrderbeginPoint = _BoxOne;
					_OrderendPoint = _BoxThree;			
					_automation.Controller.ClickOnPoint(_OrderbeginPoint);
					_boxCount = 1;
				   break;
				   case 3:
					_OrderbeginPoint = _BoxOne;
					_OrderendPoint = _BoxTwo;			
					_automation.Controller.ClickOnPoint(_OrderbeginPoint);
					_boxCount = 1;
				   break;
				   case 4:
					_OrderbeginPoint = _BoxOne;
					_OrderendPoint = _BoxThree;			
					_automation.Controller.ClickOnPoint(_OrderbeginPoint);
					_boxCount = 1;
					break;
				   case 5:
					// At _BoxNum 5 no press is made. _boxCount becomes 1, and because no button is
					// held, step 1 never completes, so MoveBox stays there and this check is not
					// repeated.
					_NewWordOrder = new List<string>();
					_NewWordOrder.Add(test_dragToOrder.GetText(0));
					_NewWordOrder.Add(test_dragToOrder.GetText(1));
					_NewWordOrder.Add(test_dragToOrder.GetText(2));
					_NewWordOrder.Add(test_dragToOrder.GetText(3));
					_NewWordOrder.Add(test_dragToOrder.GetText(4));
					bool _speakTalk = _LayoutWordOrder.SequenceEqual(_NewWordOrder);
					if(_speakTalk == true){
						_logger.Error("Sorted List are equal when they should not be! ");
					}
					_boxCount = 1;	
					test_MoveNext = true;
				   break; 
				}
				// Every case has already set _boxCount to 1, and _BoxNum values with no case also
				// end up at 1 here.
				_boxCount = 1;
			}
				break;
			case 1:
				// WalkToPoint moves _OrderbeginPoint by 5 px per call through its ref parameter,
				// returning true on arrival. The button is released only if a click is still being
				// processed.
				if(_automation.Controller.IsMouseButtonPressed(0) && _automation.Controller.WalkToPoint(ref _OrderbeginPoint, _OrderendPoint, 5f, true)){
					if(_automation.Controller.IsProcessingClick){
					   _automation.Controller.ReleaseMouseButton(0, true); // finalize the mouse down-up
					}
					// The flag, phase, clock and drag index change together. The next drag then
					// waits the full 1500 ms and re-reads the shifted box positions.
					_getPoint = true;
					_boxCount = 0;
					_startTime = _dateTime.Now;
					_BoxNum++;
				}
            break;
			}
    }	
	#endregion  // * DRAG TO ORDER COMPONENT TEST SCRIPT *
	
	//=============================================================================================
	#region   ** FALLING ITEMS COMPONENT TEST SCRIPT */
	//=============================================================================================

	[Imagine.Interface.Attributes.State(9)] 
	public void State9(){	
		
	   if (_automation.CheckToEndActivity()){
		   LetsGo();
		   return;
		}
		
	   try{
		  _currentInteraction = StateManager.Interaction;
		  try{
			 FallingItemsComponent();
		  }
		  catch (Exception e1){
			 _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
			 _logger.Error(e1.StackTrace);
			 _automation.PostFinalResult(false);
			 _letsGo = true;
		  }
		  switch(_currentInteraction){
			 case 5:
				_logger.Info("          @@@@  ComponentTest - FallingItems  @@@@", forceUpload: false);
				// InitialColor is the reference for judging a click. An item whose colour moves
				// away from it is treated as incorrectly clicked.
				_regularColor = Test_FallingItems.InitialColor;
				_startTime = _dateTime.Now;
				break;
			 case 6:  
				// Phases: 0 picks a target after WAIT_TIME, 1 clicks its clickable child, 2 judges
				// the click. The phase stays at 2 until the item has either played (correct) or
				// changed colour (incorrect).
				switch (_fallingItemsSwitcher) {
					case 0:
						// The wait counts from the latest reset of _startTime, which happens at
						// interaction 5, on every judging frame and on ClickPic's release.
						if ((_dateTime.Now - _startTime).TotalMilliseconds > WAIT_TIME) {
							if (_result == "correct") {
							   ChooseCorrect(ref _spriteToClick, ref _intended);
							} else if (_result == "incorrect") {
							   ChooseIncorrect(ref _spriteToClick, ref _intended);
							}
							if (_spriteToClick != null)
							   _fallingItemsSwitcher = 1;
						}
						break;
					case 1:
						// The click goes to the child at _clickableAreaIndex, not to the item
						// itself. Phase 0 has already waited past WAIT_TIME and the clock has not
						// moved since, so ClickPic presses at once.
						if (ClickPic(((ISprite) _spriteToClick).Children[Test_FallingItems._clickableAreaIndex])) {
							_fallingItemsSwitcher = 2;
						}
						break;
					case 2:
						// The clock is reset on every frame of judging. The next pick therefore
						// waits WAIT_TIME after the judgement is made.
						_startTime = _dateTime.Now;
						if (_spriteToClick.PlayHasBeenCalled) {
							_correctCount++;
							_actual = "correct";
							IntendedGuessTest(_actual, _intended, _correctCount);
							_spriteToClick = null;
							// The run ends when the correct count reaches TargetAmount.
							if (_correctCount == Test_FallingItems.TargetAmount){
							   _fallingItemsSwitcher = 3;
							}else{
								_fallingItemsSwitcher = 0;
							}
							// Only correct hits advance this tracker. When it reaches 3, the next
							// target sought is an incorrect one.
							_incorrectTracker++;
							// After every three correct hits, one incorrect item is aimed for. The
							// pattern is correct, correct, correct, incorrect, and so on, and an
							// incorrect judgement switches back to correct.
							if (_incorrectTracker == 3) {
								_incorrectTracker = 0;
								_result = "incorrect";
							}
						} else if (_spriteToClick.GetColor() != _regularColor) {
							_actual = "incorrect";
							// After an incorrect judgement the next target is always a correct
							// one, whatever kind was aimed for.
							_result = "correct";
							IntendedGuessTest(_actual, _intended, _correctCount);
							_spriteToClick = null;
							if (_correctCount == Test_FallingItems.TargetAmount){
							   _fallingItemsSwitcher = 3;
							}else{
								_fallingItemsSwitcher = 0;
							}
						}
						break;
					case 3:
						 // Phase 3 is never left. The count check repeats every frame, while
						 // allDone posts once and then ends the run.
						 CorrectNumberTest(_correctCount);
						 allDone();
						break;
				}
				break;
			}
		} catch (Exception e) {
			_automation.LogAutomationError(e,StateManager.State, StateManager.Interaction);
		}
	} // end of State9

	#endregion  // * FALLING ITEMS COMPONENT TEST SCRIPT *


	//=============================================================================================
	#region   ** MULTIPLE CORRECT COMPONENT TEST SCRIPT */
	//=============================================================================================
	[Imagine.Interface.Attributes.State(10)] 
	new public void MultipleCorrect(){
        // This hides the base MultipleCorrect with new, and still calls the base version below for
        // the component's own step.
        if (_automation.CheckToEndActivity()){
            LetsGo();
            return;
        }
        try{
            _currentInteraction = StateManager.Interaction;
            try{
                base.MultipleCorrect();
            }
            catch (Exception e1){
                _logger.Error(string.Format("Selectable Text Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            switch(StateManager.Interaction){
                case 6:
                    _logger.Info("          @@@@  ComponentTest - MultipleCorrect  @@@@", forceUpload: false);
                    // Once the play button has been clicked and released, the test ends.
                    if (Test_playTxt.IsClickable == true && _playAnimationDone == false) {playTheVideo();} 
                    if(_playAnimationDone == true){
                        if(_automation.Controller.IsMouseButtonPressed(0)){_automation.Controller.ReleaseMouseButton(0, overrideProcessingFlag:true);} // if you start command while button pressed, release it
                        allDone();
                    }
                    // Boxes 0-4 are clicked first. Then a grade click is made, the results are
                    // checked when the frame counter reaches 3, reset is clicked, and "show next"
                    // is clicked once reset is done and the counter passes 6. Show next zeroes the
                    // counters for another round.
                    if(_boxNumber<5 && _playAnimationDone == false){
                        selectBoxMultCorrect();
                    }else{
                        // While _doneGrading is set, each frame presses or releases reset.
                        // Otherwise the grade button is pressed once and released once, gated by
                        // _releaseGradeButton.
                        if(_doneGrading == true){
                            _gameLoopCNTR++;
                            clickResetButton();
                        }else{
                            _gameLoopCNTR++;
                            if(_releaseGradeButton == false){ 
                                if(_automation.Controller.IsMouseButtonPressed(0)){
                                    if (printDebug == true){_logger.Warning(string.Format("  ------- Release mouse click - 'Grade' button ------- "));}
                                    _automation.Controller.ReleaseMouseButton(0, overrideProcessingFlag:true);
                                    _releaseGradeButton = true;
                                }else{
                                    if (printDebug == true){_logger.Warning(string.Format("  ------- Click on the 'Grade' button ------- "));}
                                    _automation.Controller.ClickOnSprite(Test_gradeTxt, waitTime:10);
                                }
                            }
                        }
                    
                        if(_gameLoopCNTR == 3){gradeThis();}
                        // Worked trace after box 4: the grade press comes at counter 1, the
                        // release at 2 and grading at 3, which sets the counter to 4. The reset
                        // press comes at 5 and the release at 6. Show next is pressed at 7 and
                        // released at 8.
                        if(_resetDone == true && _gameLoopCNTR > 6){clickShowNextButton();}
                    }
                    break;
		   }
		}catch (Exception e1) {
            _logger.Error(string.Format("Selectable Text Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
            _logger.Error(e1.StackTrace);
            _automation.PostFinalResult(false);
            _letsGo = true;}
        }//end of MultipleCorrect()
	
	/// <summary>
	/// Each box takes a press and a release in phase 0 and an advance in phase 1, so boxes 0 to 4
	/// take at least three frames each.
	/// </summary>
	void selectBoxMultCorrect(){
		switch(_multipleCorrectState){
			case 0:
				if(_automation.Controller.IsMouseButtonPressed(0)){
					if(printDebug == true){_logger.Warning(string.Format(" ------ Release the mouse button selectBoxMultCorrect ------ "));}
					_automation.Controller.ReleaseMouseButton(buttonid:0, overrideProcessingFlag: true);
					_multipleCorrectState = 1;
				}else{
					if(printDebug == true){_logger.Warning(string.Format(" ------  Click on box number ({0}) ------ ",_boxNumber));}
					if(printDebug == true){_logger.Warning(string.Format(" ------ Click the mouse button selectBoxMultCorrect ------ "));}
					// Click point is 12 px left of and 12 px below the centre of the answer box.
					_automation.Controller.ClickOnPoint(Test_multileCorrect.Answers()[_boxNumber].ScreenRect.Center + new QuaviTix.Point(-12,12));
				}//if(_automation.Controller.IsMouseButtonPressed(0))
				break;
			case 1:
					_boxNumber++;
					_multipleCorrectState = 0;
			break;
			}//_multipleCorrectState
	}
	void gradeThis(){	
		// Expects five answers, each showing either its correct or its incorrect sprite. Showing
		// neither logs a failure and clears _passed.
		for (int i = 0; i < 5; i++) {
			// ElementAt walks both sprite sequences by position, so index i of each must describe
			// the same answer.
			if (Test_multileCorrect.CorrectSprites.ElementAt(i)
				.Visible == true) {
				_logger.Info("   ---------- validate correct sprite (green checkmark):  Grade, PASS ----------", forceUpload: false);
			}
			else if (Test_multileCorrect.IncorrectSprites.ElementAt(i)
				.Visible == true) {
				_logger.Info("   ---------- validate incorrect sprite (red X):  Grade, PASS ----------", forceUpload: false);
			}
			else {
				_logger.Error("   ---------- Grade, FAIL ----------");
				_passed = false;
			}
		}
		_doneGrading = true;
		// Setting the counter to 4 keeps gradeThis from running again, and the next frame's
		// increment moves past 4 toward the show-next threshold.
		_gameLoopCNTR = 4;
	}
	
	/// <summary>
	/// The press comes in one frame and the release in the next. _playAnimationDone is set on the
	/// release.
	/// </summary>
	void playTheVideo(){// Play the video button
		if(_automation.Controller.IsMouseButtonPressed(0)){
			if(printDebug == true){_logger.Warning(string.Format("  ------- Release mouse click - 'Play Animation' button ------- "));}
			_automation.Controller.ReleaseMouseButton(0, overrideProcessingFlag:true);
			_playAnimationDone = true;
		}else{
			if(printDebug == true){_logger.Warning(string.Format("  ------- Click on the 'Play Animation' button ------- "));}
			_automation.Controller.ClickOnSprite(Test_playTxt, waitTime:10);
		}
	}
	
	/// <summary>
	/// Releasing reset sets _resetDone and clears _doneGrading. The main loop then stops calling
	/// this and waits for show next.
	/// </summary>
	void clickResetButton(){// Click the Reset Button
		if(_automation.Controller.IsMouseButtonPressed(0)){
			if(printDebug == true){_logger.Warning(string.Format("  ------- Release mouse click - 'Reset' button ------- "));}
			_automation.Controller.ReleaseMouseButton(0, overrideProcessingFlag:true);
			_resetDone = true;
			_doneGrading = false;
		}else{
		if(printDebug == true){_logger.Warning(string.Format("  ------- Click on the 'Reset' button : ({0}) ------- ",_dateTime.Now));}
			_automation.Controller.ClickOnSprite(Test_resetTxt, waitTime:10);
		}
	}
	
	/// <summary>
	/// Press and release follow the same two-frame pattern as the other buttons. The release begins
	/// a fresh round from box 0.
	/// </summary>
	void clickShowNextButton(){// Click the Show Next Button
		if(_automation.Controller.IsMouseButtonPressed(0)){
			if(printDebug == true){_logger.Warning(string.Format("  ------- Release mouse click - 'Show next' button ------- "));}
			_automation.Controller.ReleaseMouseButton(0, overrideProcessingFlag:true);
			_multipleCorrectState =0; 
			_boxNumber=0;
			_resetDone = false;
			_releaseGradeButton = false;
			_doneGrading = false;
			_gameLoopCNTR = 0;
		}else{
		if(printDebug == true){_logger.Warning(string.Format("  ------- Click on the 'Show next' button ------- "));}
			_automation.Controller.ClickOnSprite(Test_showTxt, waitTime:10);
		}
	}
	#endregion  // * MULTIPLE CORRECT COMPONENT TEST SCRIPT *	
	
	//=============================================================================================
	#region   ** RESIZABLE BOX COMPONENT TEST SCRIPT */
	//=============================================================================================
	[State(11)]
	public void ResizableBox(){
        
        if (_automation.CheckToEndActivity()){
            LetsGo();
            return;
        }
        try{
            _currentInteraction = StateManager.Interaction;
            try{
                base.ResizableBox();
            }
            catch (Exception e1){
                _logger.Error(string.Format("Selectable Text Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            switch(StateManager.Interaction){
                case 0:
                    _logger.Info("          @@@@  ComponentTest - ResizableBox  @@@@", forceUpload: false);
                    break;
                case 3:
                    if (_automationDetector.IsGUIMode == false){
                        base.InitializeGraphic("DummyGraphicsForDatasets", null);
                    }
                    break;
                case 4:
                    // First click until the box reports gray, then until it reports default. It
                    // passes only when both states were reached.
                    if (_resizableBoxSwitchCount == 0){
                        if(printDebug == true){_logger.Warning(string.Format(" ------ Call the resizeBoxChangerGray ------ "));}
                        // Each phase keeps clicking until the box reports the target look. A box
                        // that never changes holds the test at that phase.
                        resizeBoxChangerGray();
                    }
                    if (_resizableBoxSwitchCount == 1){
                        if(printDebug == true){_logger.Warning(string.Format(" ------ Call the resizeBoxChangerDefault ------ "));}
                        resizeBoxChangerDefault();
                    }
                    if (_resizableBoxSwitchCount == 2){
                        if (_greyDone == true && _defaultDone == true){
                            _logger.Info(string.Format(" ------ ResizableBox component test passed ------ "), false);
                        }else{
                            _logger.Error(string.Format(" ------ ResizableBox component test failed ------ "));
                            _passed = false;
                        }
                        // This runs every frame once the count reaches 2. Only the first call
                        // posts.
                        allDone();
                    }
                    break;
            }
        }
        catch (Exception e1) {
            _logger.Error(string.Format("Selectable Text Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
            _logger.Error(e1.StackTrace);
            _automation.PostFinalResult(false);
            _letsGo = true;}
        }//end of ResizableBox()
	#endregion  // * RESIZABLE BOX COMPONENT TEST SCRIPT *
	
	//=============================================================================================
	#region   ** WORD SPLITTER COMPONENT TEST SCRIPT */
	//=============================================================================================
	[State(12)]
	public void WordSplitter(){
        
        if (_automation.CheckToEndActivity()){
            LetsGo();
            return;
        }
        try{
            _currentInteraction = StateManager.Interaction;
            try{
                base.WordSplitter();
            }
            catch (Exception e1){
                _logger.Error(string.Format("Selectable Text Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            switch(StateManager.Interaction){
                case 0:
                    _logger.Info("          @@@@  ComponentTest - WordSplitter  @@@@", forceUpload: false);
                    // The clock starts at interaction 0. The press at interaction 9 waits 1500 ms
                    // from here.
                    _startTime = _dateTime.Now;
                    break;
                case 9:
                    _automation.Controller.CreateMouseIndicator(this);
                    // The press point is the splitter's own X and Y, recomputed every frame of
                    // interaction 9.
                    _start = new QuaviTix.Point(test_wordSplitter.X, test_wordSplitter.Y);
                    // The drag ends 1 px past the horizontal centre of the third character, at a
                    // fixed Y of 263.
                    double endX = test_wordSplitter.X + test_wordSplitter.Characters[2].Text.Location.X + (test_wordSplitter.Characters[2].Text.Width/2.0 + 1);
                    _end = new QuaviTix.Point(endX, 263);
                    // Once 1500 ms have passed, _start is clicked on every frame of interaction 9.
                    // The drag itself happens at interaction 10.
                    if((_dateTime.Now - _startTime).TotalMilliseconds > waitTimeBeforeAction){
                        _automation.Controller.ClickOnPoint(_start);
                    }
                    break;
                case 10:
                    // Walking happens only while the button is held. After the release, only the
                    // timer below is checked.
                    if (_automation.Controller.IsMouseButtonPressed(0)){
                        // WalkToPoint moves 2 px per call. The accepted final X range is 272.54 to
                        // 373.
                        if (_automation.Controller.WalkToPoint(ref _start, _end, 2f, true) && _automation.Controller.IsProcessingClick){
                            _automation.Controller.ReleaseMouseButton(0, true);
                            if (test_wordSplitter.X < 272.54 || test_wordSplitter.X > 373){
                                // The bounds check only logs; it does not clear _passed.
                                _logger.Error("Word splitter is not in the correct end locations  Expected X= 272.54Actual X= " + test_wordSplitter.Location.X);
                            }
                        }
                        // The clock restarts on every frame the button is held, so the test ends
                        // 1500 ms after release.
                        _startTime = _dateTime.Now;
                    }
                    if((_dateTime.Now - _startTime).TotalMilliseconds > waitTimeBeforeAction){
                        allDone();
                    }
                    break;
            }
        }
        catch (Exception e1) {
            _logger.Error(string.Format("Selectable Text Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
            _logger.Error(e1.StackTrace);
            _automation.PostFinalResult(false);
            _letsGo = true;}
        }//end of WordSplitter()
	#endregion  // * WORD SPLITTER COMPONENT TEST SCRIPT *
	
	//=============================================================================================
	#region   ** TICKER TAPE VISUALIZER COMPONENT TEST SCRIPT */
	//=============================================================================================
	[State(13)]
	public void TickerTapeVisualizer(){
        
        if (_automation.CheckToEndActivity()){
            LetsGo();
            return;
        }
        try{
            _currentInteraction = StateManager.Interaction;
            try{
                base.TickerTapeVisualizer();
            }
            catch (Exception e1){
                _logger.Error(string.Format("Selectable Text Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            switch(StateManager.Interaction){
                case 5:
                    _logger.Info("          @@@@  ComponentTest - TickerTapeVisualizer  @@@@", forceUpload: false);
                    // The sentence is read from the component's text mesh with false as its
                    // argument.
                    string sentence = test_sentenceText.GetTextMeshText(false);
                    // Commas and periods are stripped before splitting on space, tab and newline.
                    // Fewer than ten words throws on indexing, and the outer handler catches it.
                    string cleanSentence = sentence.Replace(",", "").Replace(".", "");
                    string[] parts = cleanSentence.Split(new char[]{' ', '\t', '\n'});
                    List<string> sentenceWords = new List<string>();
                    foreach (string part in parts){
                        sentenceWords.Add(part);
                    }
                    // Empty strings from adjacent separators are kept, because only null entries
                    // are removed here.
                    sentenceWords.RemoveAll(item => item == null);
                    // All ten words must match exactly and in order. A mismatch is logged as a
                    // warning only and does not change _passed.
                    if (sentenceWords[0] != "The" || sentenceWords[1] != "lion" || sentenceWords[2] != "didn't" || sentenceWords[3] != "see" || sentenceWords[4] != "the" || sentenceWords[5] != "net" || sentenceWords[6] != "in" || sentenceWords[7] != "the" || sentenceWords[8] != "overgrown" || sentenceWords[9] != "grass"){
                        _logger.Warning(string.Format("Text is incorrect Expected = 'The'  Actual = '{0}' Expected = 'lion' Actual = '{1}' Expected = 'didn't' Actual = '{2}' Expected = 'see' Actual = '{3}' Expected = 'the' Actual = '{4}' Expected = 'net' Actual = '{5}' Expected = 'in' Actual = '{6}'  Expected = 'the' Actual = '{7}' Expected = 'overgrown' Actual = '{8}' Expected = 'grass' Actual = '{9}'",
                            sentenceWords[0], sentenceWords[1], sentenceWords[2], sentenceWords[3], sentenceWords[4], sentenceWords[5], sentenceWords[6], sentenceWords[7], sentenceWords[8], sentenceWords[9]));
                    }
                    break;
                case 7:
                    // Interaction 7 posts the result; this script makes no other check.
                    allDone();
                    break;
            }
        }
        catch (Exception e1) {
            _logger.Error(string.Format("Selectable Text Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
            _logger.Error(e1.StackTrace);
            _automation.PostFinalResult(false);
            _letsGo = true;}
        }//end of TickerTapeVisualizer()
	#endregion  // * TICKER TAPE VISUALIZER COMPONENT TEST SCRIPT *
	
	//======================
	#region -- HELPER METHODS --
	//======================
	private void ChooseCorrect(ref IAnimation spriteToClick, ref String intendedGuess) {
		foreach (IAnimation sprite in Test_FallingItems.FallingItems) {
			// Candidates must be on screen between Y -100 and 300, not yet played and not dimmed.
			// The first match wins. With no match, the reference stays null and phase 0 retries.
			if (Test_FallingItems.CorrectNames.Contains(sprite.Vars["name"].ToString()) && sprite.ScreenY > MIN_Y && sprite.ScreenY < MAX_Y && !sprite.PlayHasBeenCalled  && sprite.GetColor() != Test_FallingItems.DimmedColor) {
				// Both ref outputs are written only on a match, so otherwise the caller keeps the
				// values it passed in.
				intendedGuess = "correct";
				spriteToClick = sprite;
				break;
			}
		}
	}

	/// <summary>
	/// This uses the same filters as ChooseCorrect with the name test inverted, picking an item
	/// whose name is not in CorrectNames.
	/// </summary>
	private void ChooseIncorrect(ref IAnimation spriteToClick, ref String intendedGuess) {
		foreach (IAnimation sprite in Test_FallingItems.FallingItems) {
			if (!Test_FallingItems.CorrectNames.Contains(sprite.Vars["name"].ToString()) && sprite.ScreenY > MIN_Y && sprite.ScreenY < MAX_Y && !sprite.PlayHasBeenCalled && sprite.GetColor() != Test_FallingItems.DimmedColor) {
				intendedGuess = "incorrect";
				spriteToClick = sprite;
				break;
			}
		}
	}

	/// <summary>
	/// This is called only from phase 3, which is entered when _correctCount equals TargetAmount.
	/// </summary>
	private void CorrectNumberTest(Int32 numberCorrect) {
		if (numberCorrect != Test_FallingItems.TargetAmount) {
			_passed = false;
			Error("Activity ended with " + numberCorrect + ", rather than the expected " + Test_FallingItems.TargetAmount);
		}
	}

	/// <summary>
	/// Compares the kind actually judged with the kind aimed for. questionNumber is the correct
	/// count at that moment, used only to locate the failure in the log.
	/// </summary>
	private void IntendedGuessTest(String actual, String intended, int questionNumber) {
		if (actual != intended) {
			_passed = false;
			Error("Intended to get the question " + intended + ", instead clicked a(n) " + actual + " around question #" + questionNumber);
		}
	}
	
	/// <summary>
	/// These are thin wrappers over _logger. Info passes false as its second argument, like the
	/// other Info calls here.
	/// </summary>
	private void Error(String s) {
		_logger.Error(s);
	}

	private void Warning(String s) {
		_logger.Warning(s);
	}

	private void Info(String s) {
		_logger.Info(s, false);
	}
	
	/// <summary>
	/// After WAIT_TIME, the first call presses and the next call releases. It returns true only on
	/// the release, which also restarts the wait.
	/// </summary>
	private bool ClickPic(ISprite IGraphic, Boolean centered=true) {
		if ((_dateTime.Now - _startTime).TotalMilliseconds > WAIT_TIME) {
			// IsProcessingClick tells a press in progress from none. centered is passed through to
			// ClickOnSprite.
			if (!_automation.Controller.IsProcessingClick) {
				_automation.Controller.ClickOnSprite(IGraphic, centered);
				return false;
			} else {
				_automation.Controller.ReleaseMouseButton(0, true);
				_startTime = _dateTime.Now;
				return true;
			}
		}
		return false;
	}

	private void resizeBoxChangerGray(){
		// The look is checked before any click, so a box that is already gray passes this phase
		// without being clicked.
		if(test_resizableBox.IsGray() == true){
			if(printDebug == true){_logger.Warning(string.Format(" ------ Is the box gray? ({0}) ------ ",test_resizableBox.IsGray()));}
			_greyDone = true;
			_resizableBoxSwitchCount = 1;
		}else{
			if(_automation.Controller.IsMouseButtonPressed(0)){
				if(printDebug == true){_logger.Warning(string.Format(" ------ Release the mouse button ResizableBox - change to gray ------ "));}
				_automation.Controller.ReleaseMouseButton(0, overrideProcessingFlag:true);
			}else{
				
				if(printDebug == true){_logger.Warning(string.Format(" ------  Click number ({0}) ------ ",test_pressCounter));}
				if(printDebug == true){_logger.Warning(string.Format(" ------ Click the mouse button ResizableBox - change to gray ------ "));}
				// Clicks at test_boxLocation offset by 80 on X and 40 on Y. The default phase uses
				// the same point.
				_automation.Controller.ClickOnPoint(test_boxLocation.AddX(80).AddY(40));
			}
		}
	}
	
	private void resizeBoxChangerDefault(){
		// This uses the same press-release loop as the gray phase, clicking until the box reports
		// its default look.
		if(test_resizableBox.IsDefault() == true){
			if(printDebug == true){_logger.Warning(string.Format(" ------ Is the box default? ({0}) ------ ",test_resizableBox.IsDefault()));}
			_defaultDone = true;
			_resizableBoxSwitchCount = 2;
		}else{
			if(_automation.Controller.IsMouseButtonPressed(0)){
				if(printDebug == true){_logger.Warning(string.Format(" ------ Release the mouse button ResizableBox - change to default ------ "));}
				_automation.Controller.ReleaseMouseButton(0, overrideProcessingFlag:true);
			}else{
				
				if(printDebug == true){_logger.Warning(string.Format(" ------  Click number ({0}) ------ ",test_pressCounter));}
				if(printDebug == true){_logger.Warning(string.Format(" ------ Click the mouse button ResizableBox - change to default ------ "));}
				_automation.Controller.ClickOnPoint(test_boxLocation.AddX(80).AddY(40));
			}
		}
	}
	
	#endregion // * HELPER METHODS *
	
	//=============================================================================================
	#region   ** BLUR SLIDER COMPONENT TEST SCRIPT */
	//=============================================================================================
	[State(15)]
	public void BlurSlider(){
        
        if (_automation.CheckToEndActivity()){
            LetsGo();
            return;
        }
        try{
            _currentInteraction = StateManager.Interaction;
            try{
                base.BlurSlider();
            }
            catch (Exception e1){
                _logger.Error(string.Format("Selectable Text Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            switch(StateManager.Interaction){
                case 0:
                    _logger.Info("          @@@@  ComponentTest - BlurSlider  @@@@", forceUpload: false);
                    break;
				case 3:
					switch(_switchBlurImage){
						case 0:
							// The drag target is the right end of the slider background, held at
							// the Y where the slider was pressed.
							_endPointBlurImage = new Point(Test_blurSlider.SliderBackground.Location.X + Test_blurSlider.SliderBackground.Width, Test_blurSlider.SliderBackground.Location.Y);
							if(printDebug == true){
								_logger.Warning(string.Format("@@@@ Debug  Output Below @@@@ "));
								_logger.Debug(string.Format("@@@@ DEBUG @@@@ BlurImage _beginPointBlurImage = {0}",_beginPointBlurImage));
								_logger.Debug(string.Format("@@@@ DEBUG @@@@ BlurImage _endPointBlurImage = {0}",_endPointBlurImage));
							}

							// ClickOnSprite returns the point it pressed, which becomes the moving
							// point of the drag.
							_beginPointBlurImage = _automation.Controller.ClickOnSprite(Test_blurSlider.Slider, waitTime:10);
							_endPointBlurImage.Y = _beginPointBlurImage.Y;
							_mousePressedBlurImage = true;
							// The baseline StDev is read in the press frame, before any movement.
							_blurImageStDev = Test_blurSlider.StDev;
							_switchBlurImage++;
						break;
						case 1:
							// The walk runs until it arrives. After the release the flags make the
							// else branch move on to the check.
							if(_mousePressedBlurImage == true && _mouseWalkDoneBlurImage ==false){
								// StDev is sampled on each frame of the walk. The test fails if
								// the last sample equals the starting value. A walk finishing on
								// its first call takes no sample, so the compared value stays at
								// its previous value.
								if(_automation.Controller.WalkToPoint(ref _beginPointBlurImage,_endPointBlurImage, 5, true)){
									_mouseWalkDoneBlurImage = true;
									_mousePressedBlurImage = false;
									_automation.Controller.ReleaseMouseButton(buttonid:0, overrideProcessingFlag:false);
								}else{
									_blurImageNewStDev = Test_blurSlider.StDev;
									if(printDebug == true){
										_logger.Warning(string.Format("@@@@ Debug  Output Below @@@@ "));
										_logger.Debug(string.Format("@@@@ DEBUG @@@@ _blurImageStDev = {0}  and _blurImageNewStDev = {1}",_blurImageStDev,_blurImageNewStDev));
									}
								}
							}else{
								_switchBlurImage++;
							}
						break;
						case 2:
							if(_blurImageStDev == _blurImageNewStDev){
								_logger.Error(string.Format("**AUTOMATION TEST FAILED** - Image blur did not change. _blurImageStDev = {0}  and _blurImageNewStDev = {1}",_blurImageStDev,_blurImageNewStDev));
								_passed = false;
							}
						// allDone runs every frame in step 2. It posts once and ends the run after
						// that.
						allDone();
					break;
					}
				break;
            }
        }
        catch (Exception e1) {
            _logger.Error(string.Format("Selectable Text Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
            _logger.Error(e1.StackTrace);
            _automation.PostFinalResult(false);
            _letsGo = true;}
        }//end of BlurSlider()
	
	#endregion  // * BLUR SLIDER COMPONENT TEST SCRIPT *

	/// <summary>
	/// There are two phases held in _automation.State: 0 steps down to 1.0 and 1 steps up to 0.0.
	/// It returns true only in the frame phase 1 reaches the top, after which State is 2 and
	/// neither case runs.
	/// </summary>
	private bool moveScroll(){
        bool exitLoop = false;
        switch(_automation.State){
            case 0: // Click on the down arrow until it reaches the bottom of the scroll bar
                if (printDebug == true){_logger.Warning(" Vertical Scroll %%%%%%%%%-moveScroll-%%%%%%%%% Entering moveScroll %%%%%%%%%%%%%%%%%%%%%%%%%");}
                // ScrollPercentage is compared exactly, against 1.0 at the bottom and 0.0 at the
                // top.
                if (Test_scroll.ScrollPercentage != 1.0){
                    // clickDown alternates press and release across frames, so each arrow step
                    // takes two frames.
                    clickDown();
                }
                // The percentage is read again after the click call, so reaching the bottom ends
                // the phase in the same frame.
                if (Test_scroll.ScrollPercentage == 1){
                    if (printDebug == true){_logger.Warning(" Vertical Scroll %%%%%%%%%-moveScroll-%%%%%%%%% Changing automation state to 1 %%%%%%%%%%%%%%%%%%%%%%%%%");}
                    // PASS is logged only if _showOnce still holds the value set when this phase
                    // began.
                    if (_showOnce == 6){_logger.Info("   ---------- Click test down, PASS ----------", forceUpload: false);
                        }else{         _logger.Error("   ---------- Click test down, FAIL ----------");}
                    _automation.State = 1;
                    _showOnce = 7;
                    }
                break;
            case 1: // Click the up arrow until it reaches the top of the scroll bar
                if (Test_scroll.ScrollPercentage != 0.0){
                    clickUP();
                }
                if (Test_scroll.ScrollPercentage == 0 ){
                    if (printDebug == true){_logger.Warning(" Vertical Scroll %%%%%%%%%%%%%%%%%%%%%%%%% Changing automation state to 2 %%%%%%%%%%%%%%%%%%%%%%%%%");}
                    if (_showOnce == 7){_logger.Info("   ---------- Click test up, PASS ----------", forceUpload: false);
                        }else{         _logger.Error("   ---------- Click test up, FAIL ----------");}
                    _showOnce = 8;
                    _automation.State = 2;
                    exitLoop = true;
                    }
                break;
            }
        return exitLoop;
        }
    //----------------------------------
    // ** CLICKUP METHOD **
    private void clickUP(){  
      //This method is called until the we have reached the top of the scroll bar. 
        if (printDebug == true){_logger.Warning(string.Format("Vertical Scroll ======clickUP====== Click the up icon"));}
        // When the button is held it is released; otherwise the up arrow is pressed. One full
        // click takes two calls.
        if(_automation.Controller.IsMouseButtonPressed(0)){
            _automation.Controller.ReleaseMouseButton(0, overrideProcessingFlag:true);
       }else{_automation.Controller.ClickOnSprite(Test_scroll.UpButton, waitTime:10);}
    }
    //   ** CLICKUP METHOD  END **
    
    //----------------------------------
    // ** CLICKDOWN METHOD **
    private void clickDown(){
        if (printDebug == true){_logger.Warning(string.Format("Vertical Scroll ======clickDown====== Click the down icon"));}
        // This mirrors clickUP for the down arrow.
        if(_automation.Controller.IsMouseButtonPressed(0)){
                _automation.Controller.ReleaseMouseButton(0, overrideProcessingFlag:true);
        }else{_automation.Controller.ClickOnSprite(Test_scroll.DownButton, waitTime:10);}
     }
    // **   CLICKDOWN METHOD END  **
     
    private bool dragScrollBar(){
        bool exitLoop = false;
        if (printDebug == true){_logger.Warning(" Vertical Scroll %%%%%%%%%%%%%%%%%%%%%%%%% Entering dragScrollBar %%%%%%%%%%%%%%%%%%%%%%%%%");}
        // Counter 0 presses and sets up the first leg, 1 walks down and 2 walks up. At 3 no case
        // matches and false is returned, but the caller's testComplete latch stops further calls.
        switch(_walkToPointCounter){
            case 0:
                if (printDebug == true){_logger.Warning(" Vertical Scroll >>>> dragScrollBar: Beginning of case 0 <<<< ");}
                // Press on the slider, drag it to the down button's top-right (expecting 1.0),
                // then to the up button's bottom-left (expecting 0.0).
                _automation.Controller.ClickOnSprite(Test_scroll.SliderButton, waitTime:10);
                // The walk begins at the slider's centre, taken after the press.
                _BeginPoint = Test_scroll.SliderButton.ScreenRect.Center;
                _EndPoint = Test_scroll.DownButton.ScreenRect.TopRight;
                _walkToPointCounter = 1;
                if (printDebug == true){_logger.Warning(string.Format(" Vertical Scroll >>>> dragScrollBar: End of case 0 <<<<<<<< "));}
            break;
            case 1:
                if (printDebug == true){_logger.Warning(" Vertical Scroll >>>> dragScrollBar: Start of case 1 <<<<<<<< ");}
                if (_automation.Controller.IsMouseButtonPressed(0)){
                     // Steps are 10 px per call. The second leg continues with the same press and
                     // does not check the button again.
                     if (_automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint, 10, true)){
                         _BeginPoint = Test_scroll.DownButton.ScreenRect.TopRight;
                         _EndPoint = Test_scroll.UpButton.ScreenRect.BottomLeft;
                         // After the first leg the percentage must be exactly 1.0.
                         if (Test_scroll.ScrollPercentage != 1.0){
                             _passed = false;
                             _logger.Error(string.Format("   Vertical Scroll >>>>>  Scroll did not reach the bottom when dragging the scroll bar  <<<<<<<<< scroll percentage should be 1.0, value is: ({0})",Test_scroll.ScrollPercentage));
                         }
                         _walkToPointCounter = 2;
                     }
                     if (printDebug == true){_logger.Warning(" Vertical Scroll >>>> dragScrollBar: End of case 1 <<<<<<<< ");}
                }
            break;
            case 2:
                if (printDebug == true){_logger.Warning(" Vertical Scroll >>>> dragScrollBar: Start of case 2 <<<<<<<< ");}
                if (_automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint, 10, true)){
                    // After the second leg the percentage must be exactly 0.0.
                    if (Test_scroll.ScrollPercentage != 0.0){
                        _passed = false;
                        _logger.Error(string.Format("   Vertical Scroll >>>>>  Scroll did not reach the top when dragging the scroll bar  <<<<<<<<< scroll percentage should be 0.0, value is: ({0})",Test_scroll.ScrollPercentage));
                       }
                       _walkToPointCounter = 3;
                       exitLoop = true;
                 }
                 if (printDebug == true){_logger.Warning(" Vertical Scroll >>>> dragScrollBar: End of case 2 <<<< ");}
            break;
        }
        return exitLoop;
    } //end of dragScrollBar()
    
    /// <summary>
    /// The first call records the start and sets 0.5, and the second reads it back. The counter
    /// then stays at 1, so any further call repeats the check and returns true.
    /// </summary>
    private bool moveScrollBarByPercentage(){
        bool exitLoop = false;
        switch(_moveToPercentCounter){
            case 0:
                 if (printDebug == true){_logger.Warning(" Vertical Scroll >>>> moveScrollBarByPercentage: Beginning of case 0 <<<< ");}
                  _currentScrollBarPercentage = Test_scroll.ScrollPercentage;
                  if (printDebug == true){_logger.Warning(string.Format("@@@@ DEBUG @@@@ moveScrollBarByPercentage -- Beginning ScrollBar Percentage {0}",_currentScrollBarPercentage));}
                  // The read-back must equal 0.5 exactly and must differ from the starting
                  // percentage.
                  Test_scroll.SetScrollPercentage(0.5);
                  _moveToPercentCounter++;
            break;
            
            case 1:
                  _newScrollBarPercentage = Test_scroll.ScrollPercentage;
                  if (printDebug == true){_logger.Warning(string.Format("@@@@ DEBUG @@@@ moveScrollBarByPercentage -- New ScrollBar Percentage {0}",_newScrollBarPercentage));}
                     if (_currentScrollBarPercentage == _newScrollBarPercentage){
                         _passed = false;
                         _logger.Error(string.Format("   Vertical Scroll >>>>>  moveScrollBarByPercentage: Scroll did not move it remains the same as the starting percentage -- Starting Value ({0}) -- Ending Value ({1})",_currentScrollBarPercentage,_newScrollBarPercentage));
                     }
                     // 0.5 is compared exactly. Both this check and the one above can fail
                     // together, and each logs its own error.
                     if (_newScrollBarPercentage != 0.5){
                         _passed = false;
                         _logger.Error(string.Format("   Vertical Scroll >>>>>  moveScrollBarByPercentage: Scroll did not move to specified percentage -- Set Value ({0}) -- Ending Value ({1})",0.5,_newScrollBarPercentage));
                     }
                  exitLoop = true;
            break;
        }// end of switch
        return exitLoop;
    } //end of moveScrollBarByPercentage()
    
    /// <summary>
    /// This has the same two-step shape as the percentage check, using ScrollLocation and
    /// SetScrollByPosition(20).
    /// </summary>
    private bool moveScrollBarByPixels(){
        bool exitLoop = false;
        switch(_moveByPixelCounter){
            case 0:
                 if (printDebug == true){_logger.Warning(" @@@@ DEBUG @@@@ Vertical Scroll >>>> moveScrollBarByPixels: Beginning of case 0 <<<< ");}
                  _currentScrollBarPixelCount = Test_scroll.ScrollLocation;
                  if (printDebug == true){_logger.Warning(string.Format("@@@@ DEBUG @@@@ moveScrollBarByPixels -- Beginning ScrollBar Pixel Count {0}",_currentScrollBarPixelCount));}
                  // This passes only if ScrollLocation changed; the resulting value itself is not
                  // checked.
                  Test_scroll.SetScrollByPosition(20);
                  _moveByPixelCounter++;
              break;
              
            case 1:
                  _newScrollBarPixelCount = Test_scroll.ScrollLocation;
                  if (printDebug == true){_logger.Warning(string.Format("@@@@ DEBUG @@@@ moveScrollBarByPixels -- New ScrollBar Pixel Count {0}",_newScrollBarPixelCount));}
                     if (_currentScrollBarPixelCount == _newScrollBarPixelCount){
                         _passed = false;
                         _logger.Error(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByPixels: Scroll did not move it remains the same as the starting pixel count -- Starting Value ({0}) -- Ending Value ({1})",_currentScrollBarPixelCount,_newScrollBarPixelCount));
                     }
                     exitLoop = true;
                 break;
            }// end of switch
            return exitLoop;
    } //end of moveScrollBarByPixels()

    /// <summary>
    /// Counter 0 computes the points, records both readings and presses. 1 walks while the button
    /// is held and releases on arrival. 2 matches nothing, so later calls return false.
    /// </summary>
    private bool moveScrollBarByTouchScreen(){
        bool exitLoop = false;
        switch(_moveByTouchScreenCounter){
              case 0:

                  // The touch drag starts 10 px above the bottom centre of the pane and ends 10 px
                  // below its top.
                  _BeginPoint = new Point(Test_scroll.X + (Test_scroll.Width/2),Test_scroll.Y + Test_scroll.Height);
                  _BeginPoint.Y = _BeginPoint.Y -10;					
				  _EndPoint = new Point(Test_scroll.X + (Test_scroll.Width/2),Test_scroll.Y + 10);
                  _currentScrollBarPercentage = Test_scroll.ScrollPercentage;
                  _currentScrollBarPixelCount = Test_scroll.ScrollLocation;
                  // The press lands at the lower point, and step 1 drags it upward to _EndPoint 10
                  // px per call.
                  _automation.Controller.ClickOnPoint(_BeginPoint);
                  _moveByTouchScreenCounter++;
                  if (printDebug == true){
                      _logger.Warning("@@@@ DEBUG @@@@ Vertical Scroll >>>> moveScrollBarByTouchScreen: Beginning of case 0 <<<< ");
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Begin Point ({0}))",_BeginPoint));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: End Point ({0}))",_EndPoint));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Starting Percentage ({0}))",_currentScrollBarPercentage));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Starting Pixel ({0}))",Test_scroll.ScrollLocation));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ -------------------- Test_scroll --------------------"));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Test_scroll.X ({0}))",Test_scroll.X));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Test_scroll.Width ({0}))",Test_scroll.Width));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Test_scroll.Y ({0}))",Test_scroll.Y));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Test_scroll.Height ({0}))",Test_scroll.Height));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                      _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                  }
               break;
               
              case 1:
                  if (printDebug == true){_logger.Warning("@@@@ DEBUG @@@@ Vertical Scroll >>>> moveScrollBarByTouchScreen: Start of case 1 <<<<<<<< ");}
                  // Nothing happens until the controller reports the button as held.
                  if (_automation.Controller.IsMouseButtonPressed(0)){
                    if (printDebug == true){_logger.Debug(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: EndPoint {0}",_EndPoint));}
                      if (_automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint, 10, true)){
                         _automation.Controller.ReleaseMouseButton(buttonid:0, overrideProcessingFlag:false);
                         _newScrollBarPercentage = Test_scroll.ScrollPercentage;
                         _newScrollBarPixelCount = Test_scroll.ScrollLocation;
                         // Success is judged on pixel location only; the percentage is recorded
                         // for logging.
                         if (_currentScrollBarPixelCount == _newScrollBarPixelCount){
                            _passed = false;
                            _logger.Error(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Scrolling by touch did not change the pixel location of the scroll bar -- Starting Percentage ({0}) -- Ending Percentage ({1})",_currentScrollBarPixelCount,_newScrollBarPixelCount));
                        }
                        _moveByTouchScreenCounter++;
                        exitLoop = true;
                        if (printDebug == true){
                            _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Ending Percentage ({0}))",_newScrollBarPercentage));
                            _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Ending Pixel ({0}))",Test_scroll.ScrollLocation));
                        }
                      }
                  }
              break;
            }// end switch swCase
            return exitLoop;
    } //end of moveScrollBarByTouchScreen()
	
	/// <summary>
	/// Press the forward corner and raise the expected page count. On the next frame, after
	/// release, compare CurrentPage with it. Reaching PageCount switches to backward turns.
	/// </summary>
	void ClickCornerPageTurnForward(){
		switch(_switchClickCornerPageTurn){
			case 0:
				// A held button is released and the check step follows. Otherwise the forward
				// corner is pressed.
				if (_automation.Controller.IsMouseButtonPressed(0)){
					if(printDebug == true){_logger.Warning( string.Format(" ------ Release the mouse after page turn ------ ") );}
					_automation.Controller.ReleaseMouseButton(0, true);
					_switchClickCornerPageTurn = 1;
				}
				else{
					if(printDebug == true){_logger.Warning( string.Format (" ------ Click and turn the page ------ ") );}
					_automation.Controller.ClickOnSprite(test_book.ForwardPageTurnIndicator.Item, findCenter:false);
					// _count rises on each frame a press is issued, so it assumes the press
					// registers before the next frame releases it.
					_count ++;
				}
				break;
			case 1:
				_logger.Info(string.Format("\tCurrent page number: {0}  ",test_book.CurrentPage),false);
				_logger.Info(string.Format("\tExpected page number: {0}  ",_count),false);
				
				// The book's page must equal the expected count exactly after each forward turn.
				if(test_book.CurrentPage != _count){
					_logger.Error(string.Format("\tExpected page number does not match the current page number  "));
					_passed = false;
                }
                if (_count == _pagecount){
                    _backwards = true;
                }
                _switchClickCornerPageTurn = 0;
                break;
		    }
	    }
	
	/// <summary>
	/// This mirrors the forward turn, counting _count down, and posts once it reaches 0.
	/// </summary>
	void ClickCornerPageTurnBackward(){
		switch(_switchClickCornerPageTurn){
			case 0:
				if (_automation.Controller.IsMouseButtonPressed(0)){
					if(printDebug == true){_logger.Warning( string.Format(" ------ Release the mouse after page turn ------ ") );}
                    _automation.Controller.ReleaseMouseButton(0, true);
                    _switchClickCornerPageTurn = 1;
                }
                else{
					if(printDebug == true){_logger.Warning( string.Format (" ------ Click and turn the page ------ ") );}
					// At page 0 no click is made, so the release branch never fires.
					if(_count != 0){
                        _automation.Controller.ClickOnSprite(test_book.BackPageTurnIndicator.Item, findCenter:false);
                        _count --;
                    }
                }
				break;
			case 1:
                _logger.Info(string.Format("\tCurrent page number: {0}  ",test_book.CurrentPage),false);
				_logger.Info(string.Format("\tExpected page number: {0}  ",_count),false);
				
				// At 0 the page must match. A mismatch clears _passed without writing a log line.
				if(_count == 0){
					if(test_book.CurrentPage != _count){
						_passed = false;
                    }
                    allDone();
                }//_count
                // At 0 the phase stays 1, so allDone is called on every later frame. After the
                // first post, allDone ends the run through LetsGo.
                if (_count != 0){
					_switchClickCornerPageTurn = 0;
				}else{_switchClickCornerPageTurn = 1;}
                break;
		    }//_switchClickCornerPageTurn
	    }//end ClickCornerPageTurnBackward
	
    //=============================================================================================
    #region   ** HELPER METHODS */
    //=============================================================================================
        public override void LetsGo(){ _automation.LetsGo(this);} // Called by all cases that indicate the script is done - do NOT change!!!!

        /// <summary>
        /// The first call posts _passed and sets posted. Any later call calls LetsGo instead, so
        /// the result is posted once.
        /// </summary>
        private void allDone(){
            // The end check comes first, so a run that is already ending is handed off rather than
            // posted.
            if (_automation.CheckToEndActivity()){
                LetsGo();
                return;
            }
            try{
                if(!posted){
                    if(printDebug == true){
                        _logger.Info(string.Format("<><><><><><><><><><> Final state, exiting program - State: ({0}) Interaction: ({1})",StateManager.State,StateManager.Interaction), false);
                    }
                    posted = true;
                    // The final line records the result, data set and test mode before posting.
                    _logger.Info(string.Format(" [*][*][*][*][*][*]  Final Result = ({0}), Dataset = ({1}), Test mode: ({2}) [*][*][*][*][*][*]",_passed,DataSet,_automation.TestMode.ToString()), false);
                    _automation.PostFinalResult(_passed);
                }else{
                    LetsGo();
                }
            }
            catch (Exception e1) {
                // An error while posting still posts false and sets the end flag.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;}
            }
        
	#endregion  // * HELPER METHODS *

		// ---------------------------------------
		//  Test - Audio Player Component
		//---------------------------------------
		
	[State(14)] //Audio Player Test
	public void AudioPlayer(){
        
        if (_automation.CheckToEndActivity()){
            LetsGo();
            return;
			}
			try{
            _currentInteraction = StateManager.Interaction;
            try{
                base.AudioPlayer();
            }
            catch (Exception e1){
                _logger.Error(string.Format("Selectable Text Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
				}
				// Only interaction 3 has script work. The audio tests all run inside it, one
				// audioSwitchCount step at a time.
				switch(StateManager.Interaction){
						case 3:

							_logger.Info("          @@@@  ComponentTest - AudioPlayer  @@@@", forceUpload: false);
								// Four audio tests in order: play time, click to seek, drag slider
								// to end, and a second player being paused by the first. Results
								// go into finishAudioTests[0..3].
								switch(audioSwitchCount){
									case 0:
											_logger.Info(string.Format("    @@@@@@ **\tFirst Test is running  @@@@@@@@@@"),false);
											if (printDebug == true){_logger.Warning(string.Format(" ======Click on the play button======"));
											                        _logger.Warning(string.Format("\tCASE1 {0} ",0));}
											_logger.Info(string.Format("\t----- Play/pause button location ({2}), Play/pause button Height ({0}), Play/pause button Width ({1})",	Test_audioPlayer1.PlayButton.Height, Test_audioPlayer1.PlayButton.Width,Test_audioPlayer1.PlayButton.Location),false);
											// This is the slider position before any test. Test 3
											// later requires the slider to be back here.
											startPositionSliderlocation = (Test_audioPlayer1.Slider).ScreenLocation;
											
											// The method returns true on the release, which also
											// starts the clock that validateAudioPlaytime measures
											// from.
											if(clickAudioPlayerPlayBtn(Test_audioPlayer1.PlayButton) == true ){
												audioSwitchCount = 1;
											}else{audioSwitchCount = 0;}
									break;
									
									case 1:
											if(Test_audioPlayer1.IsPlaying){
												// TotalTime is logged once while playing. Validation
												// waits until playback stops.
												if (_showMeOnce == true){
													break;}
												// TotalTime is taken as the expected play time in
												// seconds.
												_expectedAudioTime = Test_audioPlayer1.TotalTime;
												_logger.Info(string.Format("\t==audio player time== - ({0}) ",_expectedAudioTime),false);
												if (printDebug == true){_logger.Warning(string.Format("    ++++++++    Validate the result     ++++++++"));
																			_logger.Warning(string.Format("\tCASE 1 "));}
												_showMeOnce = true;
											}else{
												validateAudioPlaytime();
											}
									break;
									
									case 2:
											_logger.Info(string.Format("    @@@@@@ **\tSecond Test is running  @@@@@@@@@@"),false);
											if (printDebug == true){_logger.Warning(string.Format("    ++++++++    Click forward 1/2 way    ++++++++"));
																	_logger.Warning(string.Format("\tCASE 2 "));}
											currentsliderlocation = (Test_audioPlayer1.Slider).ScreenLocation;
											_logger.Info(string.Format("\t----- Slider bar location ({2}), Slider bar Height ({0}), Slider bar Width ({1})",Test_audioPlayer1.SliderBackdrop.Height, Test_audioPlayer1.SliderBackdrop.Width,Test_audioPlayer1.SliderBackdrop.Location),false);
											// _playDoneSkipping was raised by the first test's
											// play release. Once it is cleared, the play button is
											// clicked again to restart playback, and its release
											// raises the flag for the seek.
											if(_playDoneSkipping == true){
												// Outside GUI mode the seek click proceeds even if
												// the player is not playing.
												if(Test_audioPlayer1.IsPlaying || _automationDetector.IsGUIMode == false){
													_showMeOnce = false;
													if (printDebug == true){_logger.Warning(string.Format("    ++++++++    currentsliderlocation ({0})     ++++++++", currentsliderlocation));}
													// The seek point is the horizontal middle of the
													// backdrop, at the backdrop's screen Y.
													sliderlocation = new Point((Test_audioPlayer1.SliderBackdrop.ScreenLocation.X + Test_audioPlayer1.SliderBackdrop.Width/2),(Test_audioPlayer1.SliderBackdrop.ScreenLocation.Y));
													// movedsliderlocation holds the click point here.
													// Test 2's validation overwrites it with the
													// slider's actual position.
													movedsliderlocation = sliderlocation;
													if (printDebug == true){_logger.Warning(string.Format("    ++++++++    sliderlocation (after click) ({0})     ++++++++", movedsliderlocation));}
													clickAndMoveTheSliderAround(sliderlocation);
												}else{
													_playDoneSkipping = false;
												}
											}else{
												clickAudioPlayerPlayBtn(Test_audioPlayer1.PlayButton);
											}
									break;
									
									case 3:
											if (printDebug == true){_logger.Warning(string.Format("    ++++++++    Validate the move after clicking     ++++++++")); 
																	_logger.Warning(string.Format("\tCASE 3 "));}
											// While audio is playing, the play/pause button is
											// clicked. The slider is validated only once IsPlaying
											// is false.
											if(Test_audioPlayer1.IsPlaying){
												clickAudioPlayerPlayBtn(Test_audioPlayer1.PlayButton);
											}else{
												if (printDebug == true){_logger.Warning(string.Format("    ++++++++   Start location ({0}), Current location ({1})   ++++++++ ", currentsliderlocation, movedsliderlocation ));}
												validateClickAndMoveTheSliderAround();
											}
									break;
									
									case 4:
											_logger.Info(string.Format("    @@@@@@ **\tThird Test is starting  @@@@@@@@@@"),false);
											if (printDebug == true){_logger.Warning(string.Format("    ++++++++    Drag the slider forward to the end and press play     ++++++++"));
																	_logger.Warning(string.Format("\tCASE 4 "));}
											walkSliderToTheEnd();

									break;
									
									case 5:												
											if (printDebug == true){_logger.Warning(string.Format("    ++++++++    Validate the slider drag     ++++++++"));
																	_logger.Warning(string.Format("\tCASE 5 "));
																	_logger.Warning(string.Format("\t\t\t  &&&&&&&&&&&&&&   _done1 = ({0}) ",_done1));}
											// _done1 was cleared when the drag ended, so the play
											// button is clicked first. Its release sets _done1 and
											// restarts the clock.
											if(_done1 == false ){
												clickAudioPlayerPlayBtn(Test_audioPlayer1.PlayButton);
											}else{
												if (printDebug == true){_logger.Warning(string.Format("\t\t\t  Timer = ({0}) ",(_dateTime.Now - _startTime).TotalMilliseconds));}
												// Validation waits 3 s after the play button release
												// that restarted _startTime.
												if((_dateTime.Now - _startTime).TotalMilliseconds > 3000){
													validateWalkSliderToTheEnd();
												}
											}
									break;
									
									case 6:
											if (_showMeOnce == false){
												_logger.Info(string.Format("    @@@@@@ **\tFourth Test is starting  @@@@@@@@@@"),false);
												_showMeOnce = true;
											}
											if (printDebug == true){_logger.Warning(string.Format("    ++++++++    Press play audioplayer2, press play audioplayer1     ++++++++"));
																	_logger.Warning(string.Format("\tCASE 6 "));
																	_logger.Warning(string.Format("    --------    _playDoneSkipping ({0})     --------",_playDoneSkipping));
																	_logger.Warning(string.Format("    --------    _pauseAudioPlayer2 Counter ({0})     --------",_pauseAudioPlayer2));}
											// The counter is zeroed after test 3. Clicking player
											// 2 brings it to 1, and player 1 is clicked 10 s
											// later, bringing it to 2. At 2 or more, player 2 must
											// no longer be playing.
											if ( _pauseAudioPlayer2 >= 2){  
												validatePausePlayer2();
											}else{
												// Player 2's release sets _playDoneSkipping, and
												// from then on the 10 s wait runs before player 1 is
												// clicked.
												if(_playDoneSkipping == true){
													if((_dateTime.Now - _startTime).TotalMilliseconds > 10000){
														// The player-1 press repeats until it is released,
														// and that release brings the counter to 2.
														clickAudioPlayerPlayBtn(Test_audioPlayer1.PlayButton);
													}else{
														if (printDebug == true){_logger.Warning(string.Format("\t\t\t  Timer = ({0}) ",(_dateTime.Now - _startTime).TotalMilliseconds));}
													}
												}else{
													if (printDebug == true){_logger.Warning(string.Format("    --------  Click play on the audioplayer2 to start the test  --------"));}
													clickAudioPlayerPlayBtn(Test_audioPlayer2.PlayButton);
												}
											}
									break;
									
									case 7:
											// Stopping both players takes one frame and moving to
											// the summary takes the next.
											if(_stopTheAudioNOW == true){
												audioSwitchCount = 8;
											}else{
												_logger.Info(string.Format("    ++++++++    Stop both audio players     ++++++++"),false);
												Test_audioPlayer1.Stop();
												Test_audioPlayer2.Stop();
												_stopTheAudioNOW = true;
											}
									break;
									
									case 8:
											if (printDebug == true){_logger.Warning(string.Format("    ++++++++    Summary     ++++++++"));
																	_logger.Warning(string.Format("\tCASE 8 "));}
											_logger.Info(string.Format("\t#_#_#_#_#  Audio Player test complete.  Post the results #_#_#_#_# "),false);
											// _passed is set from the four audio flags alone.
											if(finishAudioTests.Contains(false)){
												_passed = false;
												audioSwitchCount = 9;
											}else{
												_passed = true;
												audioSwitchCount = 9;
											}
									break;
									
									case 9:
										// allDone runs every frame at step 9. It posts once and
										// ends the run after that.
										allDone();
									break;

								}
							break;
							}
        }
        catch (Exception e1) {
            _logger.Error(string.Format("Selectable Text Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
            _logger.Error(e1.StackTrace);
            _automation.PostFinalResult(false);
            _letsGo = true;}
        }//end of AudioPlayer()
	
	/// <summary>
	/// A press in one frame, a release in the next. The release restarts the clock, raises the
	/// playing flags and counts one more completed play click.
	/// </summary>
	private bool clickAudioPlayerPlayBtn(ISprite btnToClick){
		if (printDebug == true){_logger.Warning(string.Format("AudioPlayer ============ Press the play button\t"));}
			if(_automation.Controller.IsMouseButtonPressed(0)){
				_automation.Controller.ReleaseMouseButton(0, true);
				if (printDebug == true){_logger.Warning(string.Format("AudioPlayer ============ Release the play button click\t"));}
				_startTime = _dateTime.Now;
				_playDoneSkipping = true;
				_done1 = true;
				_pauseAudioPlayer2++;
				return true;
			}else{
				_automation.Controller.ClickOnSprite(btnToClick, waitTime:10);
			}
			
			return false;
	}
	
	private void validateAudioPlaytime(){
		if (printDebug == true){_logger.Warning("AudioPlayer ============\tValidate the play time");}
		// This is the number of seconds since the play release, read in the first frame playback
		// is seen stopped.
		_audioPlayTime = (_dateTime.Now - _startTime).TotalSeconds;
		// _minTime and _maxTime appear only in the debug log. The check below uses
		// _expectedAudioTime.
		float _minTime = Test_audioPlayer1.TotalTime - 8;
		float _maxTime = Test_audioPlayer1.TotalTime + 8;
		if (printDebug == true){_logger.Warning(string.Format("    ++++++++     Duration of the audio in seconds ({0})    ++++++++",Test_audioPlayer1.TotalTime));
								_logger.Warning(string.Format("    ++++++++     Min expected time: ({0}).  audio time: ({1}).  Max expected time: ({2})     ++++++++",_minTime,_expectedAudioTime,_maxTime));}
		// Tolerance is ±8 s measured from the play release. For example, a 30 s clip passes if
		// playback ends between 22 and 38 s.
		if ( (_audioPlayTime < _expectedAudioTime - 8) || (_audioPlayTime > _expectedAudioTime + 8) ){
			_logger.Error(string.Format("    @@@@@@ **AUTOMATION TEST FAILED**  - Audio playback time was not what was expected - _expectedAudioTime = ({0}), Actual time (_audioPlayTime) = ({1})  @@@@@@@@@@",_expectedAudioTime,_audioPlayTime));
			_logger.Info(string.Format("    @@@@@@ **\tFirst Test is complete.  @@@@@@@@@@"),false);
			// Both outcomes move on to test 2, but only a pass sets finishAudioTests[0].
			audioSwitchCount = 2;
		}else{
			_logger.Info(string.Format("    @@@@@@ **AUTOMATION TEST PASSED**  - Audio playback was correct - _expectedAudioTime = ({0}), Actual time (_audioPlayTime) = ({1})  @@@@@@@@@@",_expectedAudioTime,_audioPlayTime),false);
			_logger.Info(string.Format("    @@@@@@ **\tFirst Test is complete.  @@@@@@@@@@"),false);
			finishAudioTests[0] = true;
			audioSwitchCount = 2;
		}
	}

	/// <summary>
	/// The press comes at the given point and the release in the next frame. The release clears
	/// _playDoneSkipping and moves to validation at step 3.
	/// </summary>
	private void clickAndMoveTheSliderAround(Point locationToclick){
		if (printDebug == true){_logger.Warning(string.Format("AudioPlayer ============ Click to move the slider around\t"));}
		if(_automation.Controller.IsMouseButtonPressed(0)){
			_automation.Controller.ReleaseMouseButton(0, true);
			if (printDebug == true){_logger.Warning(string.Format("AudioPlayer ============ Release the slider click\t"));}
			_playDoneSkipping = false;
			audioSwitchCount = 3;
		}else{
			_automation.Controller.ClickOnPoint(locationToclick);
		}

	}
	
	private void validateClickAndMoveTheSliderAround(){
		movedsliderlocation = (Test_audioPlayer1.Slider).ScreenLocation;
		// The test passes on any change in screen location from the reading taken just before the
		// seek.
		if(currentsliderlocation != movedsliderlocation){
			_logger.Info(string.Format("    @@@@@@ **AUTOMATION TEST PASSED**  - The slider moved - currentsliderlocation (start location) = ({0}), movedsliderlocation = ({1})  @@@@@@@@@@",currentsliderlocation,movedsliderlocation),false);
			_logger.Info(string.Format("    @@@@@@ **\tSecond Test is complete.  @@@@@@@@@@"),false);
			finishAudioTests[1] = true;
			audioSwitchCount = 4;
		}else{
			_logger.Error(string.Format("    @@@@@@ **AUTOMATION TEST FAILED**  - The slider did not move like it should have. - currentsliderlocation = ({0}), movedsliderlocation = ({1})  @@@@@@@@@@",currentsliderlocation,movedsliderlocation));
			_logger.Info(string.Format("    @@@@@@ **\tSecond Test is complete.  @@@@@@@@@@"),false);
			audioSwitchCount = 4;
		}
	}

	private void walkSliderToTheEnd(){
		if (printDebug == true){_logger.Warning(string.Format("AudioPlayer ============ Drag the slider to the end \t"));}
		// The drag target is 20 px short of the right end of the slider backdrop.
		endOfsliderlocation = new Point((Test_audioPlayer1.SliderBackdrop.ScreenLocation.X + (Test_audioPlayer1.SliderBackdrop.Width-20)),(Test_audioPlayer1.SliderBackdrop.ScreenLocation.Y));
		// _showMeOnce gates a single press on the slider. The point it returns becomes the moving
		// drag position.
		if (_showMeOnce == false){
			movedsliderlocation = _automation.Controller.ClickOnSprite(Test_audioPlayer1.Slider, waitTime:10);
			_showMeOnce = true;
		}
		if (printDebug == true){_logger.Warning(string.Format("\t=========  @@  currentsliderlocation ({0}), movedsliderlocation ({1}), endOfsliderlocation ({2}) @@ ========= \t",currentsliderlocation,movedsliderlocation,endOfsliderlocation));}
		if(_automation.Controller.IsMouseButtonPressed(0)){
			// The slider is walked 2 px per call, and released once it arrives and the click is
			// still in progress.
			if(_automation.Controller.WalkToPoint(ref movedsliderlocation, endOfsliderlocation, 2, true)){
				if(_automation.Controller.IsProcessingClick){
					if (printDebug == true){_logger.Warning(string.Format("AudioPlayer ============ Release the mouse after dragging the slider \t"));}
					_automation.Controller.ReleaseMouseButton(0, true); // finalize the mouse down-up
					// _showMeOnce is cleared for test 4's banner, and _done1 so that step 5 clicks
					// play first.
					_showMeOnce = false;
					audioSwitchCount = 5;
					_done1 = false;
				}
			}
		}

	}

	private void validateWalkSliderToTheEnd(){
		if (printDebug == true){_logger.Warning(string.Format("AudioPlayer ============ Validate the walk slider to the end \t"));}
		// Validation waits until playback stops, then compares the slider with its position before
		// the first test.
		if(Test_audioPlayer1.IsPlaying){
		}else{
        	if ((Test_audioPlayer1.Slider).ScreenLocation != startPositionSliderlocation){
				_logger.Error(string.Format("    @@@@@@ **AUTOMATION TEST FAILED**  - Validate walking the slider to the end FAILED.  Slider start location: {0}, currentsliderlocation {1}   @@@@@@@@@@",(Test_audioPlayer1.Slider).ScreenLocation,startPositionSliderlocation));
				_logger.Info(string.Format("    @@@@@@ **\tThird Test is complete  @@@@@@@@@@"),false);
				_playDoneSkipping = false;
				_done1 = false;
				// Both branches zero _pauseAudioPlayer2 and clear _playDoneSkipping, so test 4
				// counts its play releases from zero.
				_pauseAudioPlayer2 = 0;
				audioSwitchCount = 6;
			}else{
				_logger.Info(string.Format("    @@@@@@ **AUTOMATION TEST PASSED**  - Validate walking the slider to the end PASSED  @@@@@@@@@@"),false);
				_logger.Info(string.Format("    @@@@@@ **\tThird Test is complete  @@@@@@@@@@"),false);
				finishAudioTests[2] = true;
				_done1 = false;
				_playDoneSkipping = false;
				_pauseAudioPlayer2 = 0;
				audioSwitchCount = 6;
			}
		}

	}
	
	private void validatePausePlayer2(){
		if (printDebug == true){_logger.Warning(string.Format("    %%%%% Test_audiPlayer2 playing? ({0})",Test_audioPlayer2.IsPlaying ));}
			// Only player 2's state is checked. Both outcomes move on to the stop step.
			if(Test_audioPlayer2.IsPlaying){
			_logger.Error(string.Format("    @@@@@@ **AUTOMATION TEST FAILED**  - Validate validatePausePlayer2 FAILED.  @@@@@@@@@@"));
			_logger.Info(string.Format("    @@@@@@ **\tFourth Test is complete  @@@@@@@@@@"),false);
			audioSwitchCount = 7;
		}else{
			_logger.Info(string.Format("    @@@@@@ **AUTOMATION TEST PASSED**  - Validate validatePausePlayer2 PASSED  @@@@@@@@@@"),false);
			_logger.Info(string.Format("    @@@@@@ **\tFourth Test is complete  @@@@@@@@@@"),false);
			finishAudioTests[3] = true;
			audioSwitchCount = 7;
		}
	}

//=============================================================================================
	#region   ** BOOK COMPONENT TEST SCRIPT */
	//=============================================================================================

	[State(16)]
	public void BookComponent(){
        if (_automation.CheckToEndActivity()){
            LetsGo();
            return;
        }
        try{
            _currentInteraction = StateManager.Interaction;
            try{
                base.BookComponent();
            }
            catch (Exception e1){
                _logger.Error(string.Format("BookComponent Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",e1.Message,StateManager.State,StateManager.Interaction));
                _logger.Error(e1.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
            switch(StateManager.Interaction){
				case 1:
					// PageCount is read again on every frame of interaction 1.
					_pagecount = test_book.PageCount;
					_logger.Info(string.Format("\tNumber of pages: {0}  ",_pagecount),false);
					_logger.Info("          @@@@  ComponentTest - BookComponent  @@@@", forceUpload: false);
					// _backwards is set once the forward count reaches PageCount, and it switches
					// every later frame to backward turns.
					if(_backwards == false){
						ClickCornerPageTurnForward();
					}else{
						ClickCornerPageTurnBackward();
					}
					break;
			}
		}
        catch (Exception e1) {
            _logger.Error(string.Format("BookComponent Script error in State: {0} Interaction: {1} Automation State {3} : {2}",StateManager.State,StateManager.Interaction,e1.Message,_automation.State));
            _logger.Error(e1.StackTrace);
            _automation.PostFinalResult(false);
            _letsGo = true;}
	    }//end of BookComponent()
	#endregion  // * BOOK COMPONENT TEST SCRIPT *
}
}
