/*
 * Drives the fiction and non-fiction book-sorting activity as an automated test by overriding each
 * of its states, running the base state first and then sending simulated mouse input for the
 * current interaction. _automation.State is a sub-step counter that carries progress across
 * repeated calls. It is shared by the tutorial label clicks, ClickSprite, DragAnswer and the
 * end-of-activity reporting, so each method assumes the value the previous step left. PlaceBooks
 * opens the current book and drags it to a cart. It chooses the correct or wrong cart from the
 * test mode, and the later result states check that choice through _correctAnswerExpected.
 * Failures are kept in _passed and posted once in the end state.
 */
using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_FiccionYNoFiccionPractica
{
    
    
	/// <summary>
	/// The attributes declare the TestModes this test supports with their arguments; PlaceBooks
	/// branches on these same modes, plus FullTest, when it decides which cart a book goes to.
	/// </summary>
	[ AutomationModeAttribute( TestModes.FixedWrong, 1, true ),
	 AutomationModeAttribute( TestModes.MultipleCorrect, QuaviTix.Language.EN, true ),
	 AutomationModeAttribute( TestModes.FixedCorrect, 1, true ),
	 AutomationModeAttribute( TestModes.MultipleWrong, QuaviTix.Language.EN, true ),
	 AutomationModeAttribute( TestModes.FixedSequence, false ),
	 AutomationActivityTestAttribute ]
	
	public class Test_FiccionYNoFiccionPractica : FiccionYNoFiccionPractica.FiccionYNoFiccionPractica
	{
		#region Member Variables
		#region Constants
		private const int _selectionState = 7;
		#endregion //Constants
		/// <summary>
		/// Counts answers checked so far; in FullTest it is the key, as a string, passed to
		/// GetAnswer to decide whether the next placement should be right or wrong.
		/// </summary>
		private int _currentAnswerIndex;
		private readonly IAutomation _automation;
		private readonly ILogger _logger;
		private bool _posted;
		/// <summary>
		/// Holds the automation script dictionary when one is supplied and the test type lacks the
		/// AutomationScript flag; otherwise it stays null.
		/// </summary>
		private Dictionary< string, object > listScriptString;
		/// <summary>
		/// Starts at -1 and is overwritten with StateManager.Interaction at the top of every state
		/// method before the switch reads it.
		/// </summary>
		private int _currentInteraction = -1;
		/// <summary>
		/// The test's own verdict; it is passed to VerifyFlowAtEnd and PostFinalResult and is
		/// separate from _automation.Passed, which the exception handlers clear.
		/// </summary>
		private bool _passed = true;
		/// <summary>
		/// Current pointer position during a drag; WalkToPoint moves it by ref toward _endingPoint.
		/// </summary>
		private Point _startingPoint;
		private Point _endingPoint;
		/// <summary>
		/// Records whether the last placement aimed at the right cart, so the correct or incorrect
		/// result state can check that the activity reacted as planned.
		/// </summary>
		private bool _correctAnswerExpected = true;
		private readonly IAutomationDetector _automationDetector;
		/// <summary>
		/// Timestamp used for the delays: 1000 ms before PlaceBooks acts and 750 ms between
		/// tutorial label clicks.
		/// </summary>
		private DateTime _startTime;
		private readonly IDateTime _dateTime;
		/// <summary>
		/// False until the current book has been clicked and the button released; Correct_State
		/// clears it so the next book gets opened.
		/// </summary>
		private bool _openedCurrentBook;
		private bool _bookPlaced;
		#endregion //Member Variables
		
		
		#region ConstructorDestructor
		/// <summary>
		/// Initializes a new instance of the Test_FiccionYNoFiccionPractica class.
		/// </summary>
		/// <param name="dependencies">Activity dependencies instance</param>
		/// <param name="auto">automation parameter</param>
		/// <param name="automationDetector">The automation detector.</param>
		/// <param name="dateTime">The date time.</param>
		public Test_FiccionYNoFiccionPractica( ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime ) : base( dependencies )
		{
			_automation = auto;
			_logger = dependencies.Logger;
			// Registers this activity with the automation before the other fields are set and
			// before SetFlow adds entries to _automation.Flow.
			_automation.SetupAutomation( this );
			_automationDetector = automationDetector;
			_dateTime = dateTime;
			// Seeds the delay clock so the first timed step waits from construction.
			_startTime = _dateTime.Now;
			// Flow entries must exist before any state runs VerifyFlow.
			SetFlow();
		}
		#endregion //ConstructorDestructor
		
		
		#region Methods
		
		/// <summary>
		/// Called once per tick; each call does one step, so a full placement spans many calls. The
		/// first calls press and then release on the book, setting _openedCurrentBook. Later calls
		/// drag it until DragAnswer reports the drop. Nothing happens within 1000 ms of _startTime.
		/// </summary>
		public void PlaceBooks()
		{
			if ( ( _dateTime.Now - _startTime ).TotalMilliseconds > 1000 )
			{
				// have not clicked book yet
				if ( !_openedCurrentBook )
				{
					// The click is done in two ticks: this branch releases a button pressed by
					// ClickOnSprite on the previous tick, and only then counts the book as opened.
					if ( _automation.Controller.IsMouseButtonPressed( 0 ) )
					{
						_automation.Controller.ReleaseMouseButton( 0 );
						_openedCurrentBook = true;
					}
					else
					{
						_logger.Info( string.Format( "##############  Opening Book-({0})  ###############", test_currentBookIndex ) );
						// Presses on the book; the next call sees the button held and releases it.
						_automation.Controller.ClickOnSprite( test_activityBooks[ test_currentBookIndex ].ObjectToClick, true );
					}
					return;
				} // book has been clicked already, place book correctly or incorrectly
				else
				{
					// test all correct answers or only a single correct answer
					if ( IsOneCartGray() ||
					     _automation.TestMode == TestModes.MultipleCorrect ||
					     _automation.TestMode == TestModes.FixedCorrect ||
					     _automation.TestMode == TestModes.FixedSequence ||
					     ( _automation.TestMode == TestModes.FullTest && _automation.GetAnswer( _currentAnswerIndex.ToString() ) == true ) )
					{
						// Correct branch, reached when a cart is disabled, in every all-correct or
						// fixed mode, or in FullTest when GetAnswer says true. Fiction goes to the
						// left cart and non-fiction to the right.
						if ( test_activityBooks[ test_currentBookIndex ].FictionBook == true )
						{
							// Drop point is the cart's centre, e.g. a cart at (100, 200) sized 80
							// by 60 gives (140, 230).
							_endingPoint = test_leftCartBox.Location;
							_endingPoint.X += test_leftCartBox.Width*0.5;
							_endingPoint.Y += test_leftCartBox.Height*0.5;
							_bookPlaced = DragAnswer( test_activityBooks[ test_currentBookIndex ].ObjectToClick, _endingPoint );
						}
						else
						{
							_endingPoint = test_rightCartBox.Location;
							_endingPoint.X += test_rightCartBox.Width*0.5;
							_endingPoint.Y += test_rightCartBox.Height*0.5;
							_bookPlaced = DragAnswer( test_activityBooks[ test_currentBookIndex ].ObjectToClick, _endingPoint );
						}
						if ( _bookPlaced == true ) _logger.Info( string.Format( "##############  Placing Book-({0}) Correctly ###############", test_currentBookIndex ) );
						// Set on every call in this branch, including the ticks before the drag
						// finishes, so the later result state expects Correct.
						_correctAnswerExpected = true;
						return;
					} // test all incorrect answers or only a single incorrect answer
					else if ( _automation.TestMode == TestModes.MultipleWrong ||
					          _automation.TestMode == TestModes.FixedWrong ||
					          ( _automation.TestMode == TestModes.FullTest && _automation.GetAnswer( _currentAnswerIndex.ToString() ) == false ) )
					{
						// Wrong branch swaps the carts: fiction to the right, non-fiction to the
						// left.
						if ( test_activityBooks[ test_currentBookIndex ].FictionBook == true )
						{
							_endingPoint = test_rightCartBox.Location;
							_endingPoint.X += test_rightCartBox.Width*0.5;
							_endingPoint.Y += test_rightCartBox.Height*0.5;
							_bookPlaced = DragAnswer( test_activityBooks[ test_currentBookIndex ].ObjectToClick, _endingPoint );
						}
						else
						{
							_endingPoint = test_leftCartBox.Location;
							_endingPoint.X += test_leftCartBox.Width*0.5;
							_endingPoint.Y += test_leftCartBox.Height*0.5;
							_bookPlaced = DragAnswer( test_activityBooks[ test_currentBookIndex ].ObjectToClick, _endingPoint );
						}
						if ( _bookPlaced == true ) _logger.Info( string.Format( "##############  Placing Book-({0}) InCorrectly ###############", test_currentBookIndex ) );
						// A wrong placement means the Incorrect state (7) will be visited, so its
						// flow key is added here, and only once, because SetFlow leaves it out.
						if ( !_automation.Flow.ContainsKey( string.Format( "{0}.0", 7 ) ) )
						{
							_automation.Flow.Add( string.Format( "{0}.0", 7 ), false );
						}
						_correctAnswerExpected = false;
					}
				}
			}
		}


		/// <summary>
		/// Returns true when either cart box is disabled; PlaceBooks then forces a correct
		/// placement whatever the test mode.
		/// </summary>
		public bool IsOneCartGray()
		{
			// check if left cart is gray
			if ( test_leftCartBox.IsEnabled == false )
			{
				return true;
			} // check if right cart is gray
			else if ( test_rightCartBox.IsEnabled == false )
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Works in two calls: the first presses on the sprite, and the next sees the button held,
		/// releases it and advances _automation.State. It also restarts _startTime so the caller's
		/// 750 ms wait applies before the next label.
		/// </summary>
		private void ClickSprite( ISprite sprite )
		{
			// Click on the sprite
			if ( _automation.Controller.IsMouseButtonPressed( 0 ) )
			{
				_automation.State += 1;
				_startTime = _dateTime.Now;
				_automation.Controller.ReleaseMouseButton( 0 );
			}else{
				_automation.Controller.ClickOnSprite( sprite, true );
			}
		}


		/// <summary>
		/// Two-step drag driven by _automation.State. At 0 it presses on the sprite and moves to 1.
		/// At 1 it walks the pointer toward the end point at speed 5 each call, then releases and
		/// returns to 0 when WalkToPoint returns true. Only that call returns true; any other state
		/// value does nothing and returns false.
		/// </summary>
		private bool DragAnswer( ISprite answerToDrag, Point EndPoint )
		{
			switch ( _automation.State )
			{
				case 0:
					_endingPoint = EndPoint;
					// ClickOnSprite returns where the press happened, which becomes the start of
					// the walk.
					_startingPoint = _automation.Controller.ClickOnSprite( answerToDrag, true );
					_automation.State++;
					break;
				case 1:
					const float kSpeed = 5.0f;
					// The walk only advances while the controller is still processing the click
					// started in step 0.
					if ( _automation.Controller.IsProcessingClick )
					{
						if ( _automation.Controller.WalkToPoint( ref _startingPoint, _endingPoint, kSpeed ) )
						{
							_automation.Controller.ReleaseMouseButton( 0 );
							// Resetting to 0 lets the next DragAnswer call begin a new drag.
							_automation.State = 0;
							return true;
						}
					}
					break;
			}
			return false;
		}


		/// <summary>
		/// Registers the flow keys as "state.0" for states 1 to 6 and 8, matching the State
		/// attribute numbers at interaction 0, where each state calls VerifyFlow. Key 7.0 is added
		/// by PlaceBooks only when a wrong placement is made.
		/// </summary>
		private void SetFlow()
		{
			_automation.Flow.Add( string.Format( "{0}.0", 1 ), false );
			_automation.Flow.Add( string.Format( "{0}.0", 2 ), false );
			_automation.Flow.Add( string.Format( "{0}.0", 3 ), false );
			_automation.Flow.Add( string.Format( "{0}.0", 4 ), false );
			_automation.Flow.Add( string.Format( "{0}.0", 5 ), false );
			_automation.Flow.Add( string.Format( "{0}.0", 6 ), false );
			_automation.Flow.Add( string.Format( "{0}.0", 8 ), false );
		}
		#endregion //Methods
		
		
		#region ActivityStates
        /// <summary>
        /// State to start the activity
        /// </summary>
        [ State( 1 ) ]
        public void ActivityStart_State()
        {
            // Every state begins with this check; when it is true, LetsGo is called and nothing
            // else runs for this tick.
            if ( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // The inner try marks exceptions from the base activity as product failures and
                // then still runs the switch below. The outer catch reports errors in the test's
                // own steps. Both clear Passed and set EndTest.
                try
                {
                    base.ActivityStart_State();
                }
                catch ( Exception ex )
                {
                    _logger.Error( string.Format( "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message ) );
                    _logger.Error( ex.StackTrace );
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch ( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );
                        // Starts the sub-step counter at 1, where the tutorial label sequence in
                        // Tutorial_State begins.
                        _automation.State = 1;
                        // The script is taken only when one exists and TestType does not include
                        // the AutomationScript flag.
                        if ( _automation.Script != null && ( _automation.TestType & TestTypes.AutomationScript ) != TestTypes.AutomationScript )
                        {
							_logger.Info( "@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL", false );
                            listScriptString = _automation.Script;
                        }
                        else
                        {
							_logger.Info( "@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL", false );	
                        }
                        // The finger_swipe graphic is created only when the automation detector
                        // reports it is not in GUI mode.
                        if ( !_automationDetector.IsGUIMode )
                        {
                            InitializeGraphic( "finger_swipe", null );

                        }
                        break;
                }
            }
            catch ( Exception ex )
            {
                _logger.Error( string.Format( "Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State ) );
                _logger.Error( ex.StackTrace );
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }// ActivityStart_State


        /// <summary>
        /// State for the starting book
        /// </summary>
        [ State( 2 ) ]
        public void StartingBook_State()
        {
            if ( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.StartingBook_State();
                }
                catch ( Exception ex )
                {
                    _logger.Error( string.Format( "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message ) );
                    _logger.Error( ex.StackTrace );
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch ( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );
                        break;
					// At interaction 7 of this state a book is opened and placed.
					case 7:
						PlaceBooks();
						break;
                }
            }
            catch ( Exception ex )
            {
                _logger.Error( string.Format( "Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State ) );
                _logger.Error( ex.StackTrace );
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        /// <summary>
        /// Tutorial state
        /// </summary>
        [ State( 3 ) ]
        public void Tutorial_State()
        {
            if ( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.Tutorial_State();
                }
                catch ( Exception ex )
                {
                    _logger.Error( string.Format( "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message ) );
                    _logger.Error( ex.StackTrace );
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch ( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );
                        break;
					// Restarts the clock so the first label click at interaction 11 waits 750 ms.
					case 10:
						_startTime = _dateTime.Now;
						break;
					case 11:
						// Each pass performs at most one sub-step, and ClickSprite restarts the
						// clock after each release, so labels are clicked 750 ms apart.
						if ( ( _dateTime.Now - _startTime ).TotalMilliseconds > 750 )
						{
							switch ( _automation.State )
							{
								// Steps 1 to 6 click the fiction and non-fiction labels in pairs.
								// DataSet below 3 skips straight to step 7 after the first pair,
								// and below 5 after the second. For example, with DataSet 4 the
								// order is 1, 2, 3, 4, 5, then 7.
								case 1:
									ClickSprite( test_fictionButton1 );
									_logger.Info( string.Format("##############  Selecting Fiction Label 1  ###############"));
									break;
								case 2:
									ClickSprite( test_nonfictionButton1 );
									_logger.Info( string.Format("##############  Selecting NonFiction Label 1  ###############"));
									break;
								case 3:
									if ( DataSet < 3 )
									{
										_automation.State = 7;
									}
									else
									{
										ClickSprite( test_fictionButton2 );
										_logger.Info( string.Format("##############  Selecting Fiction Label 2  ###############"));
									}
									break;
								case 4:
									if ( DataSet < 3 )
									{
										_automation.State = 7;
									}
									else
									{
										ClickSprite( test_nonfictionButton2 );
										_logger.Info( string.Format("##############  Selecting NonFiction Label 2  ###############"));
									}
									break;
								case 5:
									if ( DataSet < 5 )
									{
										_automation.State = 7;
									}
									else
									{
										ClickSprite( test_fictionButton3 );
										_logger.Info( string.Format("##############  Selecting Fiction Label 3  ###############"));
									}
									break;
								case 6:
									if ( DataSet < 5 )
									{
										_automation.State = 7;
									}
									else
									{
										ClickSprite( test_nonfictionButton3 );
										_logger.Info( string.Format("##############  Selecting NonFiction Label 3  ###############"));
									}
									break;
								// Moves to step 8 and restarts the clock, so the 750 ms gate runs
								// again before PlaceBooks, which then waits for its own 1000 ms.
								case 7:
									_automation.State = _automation.State+1;
									_startTime = DateTime.Now;
									break;
								case 8:
									PlaceBooks();
									break;
							}
						}
						break;
                }
            }
            catch ( Exception ex )
            {
                _logger.Error( string.Format( "Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State ) );
                _logger.Error( ex.StackTrace );
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


		/// <summary>
		/// State when a book opens
		/// </summary>
		[ State( 4 ) ]
		public void BookOpening_State()
		{
			if ( _automation.CheckToEndActivity() )
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.BookOpening_State();
				}
				catch ( Exception ex )
				{
					_logger.Error( string.Format( "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message ) );
					_logger.Error( ex.StackTrace );
					_automation.Passed = false;
					_automation.EndTest = true;
				}
				switch ( _currentInteraction )
				{
					case 0:
						// Resets the sub-step counter to 0 so that DragAnswer starts a fresh drag
						// on the next placement.
						_automation.State = 0;
						_automation.VerifyFlow( StateManager.State, _currentInteraction );
						// Reaching this state after a planned wrong placement marks the test
						// failed; otherwise the answer counts and the index moves on.
						if ( _correctAnswerExpected == false )
						{
							_logger.Error( string.Format( "**AUTOMATION TEST FAILED** - In Correct Answer State when Incorrect answer was expected for Label #({0})", _currentAnswerIndex ) );
							_passed = false;
						}
						else
						{
							_currentAnswerIndex++;
						}
						break;
					case 7:
						PlaceBooks();
						break;
				}
			}
			catch ( Exception ex )
			{
				_logger.Error( string.Format( "Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State ) );
				_logger.Error( ex.StackTrace );
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}
		
		
		/// <summary>
		/// State when a book closes
		/// </summary>
		[ State( 5 ) ]
		public void BookClosing_State()
		{
			if ( _automation.CheckToEndActivity() )
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.BookClosing_State();
				}
				catch ( Exception ex )
				{
					_logger.Error( string.Format( "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message ) );
					_logger.Error( ex.StackTrace );
					_automation.Passed = false;
					_automation.EndTest = true;
				}
				switch ( _currentInteraction )
				{
					case 0:
						_automation.VerifyFlow( StateManager.State, _currentInteraction );
						break;
					case 4:
						PlaceBooks();
						break;
				}
			}
			catch ( Exception ex )
			{
				_logger.Error( string.Format( "Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State ) );
				_logger.Error( ex.StackTrace );
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}
		
		
		/// <summary>
		/// State for a correct answer
		/// </summary>
		[ State( 6 ) ]
		public void Correct_State()
		{
			if ( _automation.CheckToEndActivity() )
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.Correct_State();
				}
				catch ( Exception ex )
				{
					_logger.Error( string.Format( "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message ) );
					_logger.Error( ex.StackTrace );
					_automation.Passed = false;
					_automation.EndTest = true;
				}
				switch ( _currentInteraction )
				{
					case 0:
						_automation.VerifyFlow( StateManager.State, _currentInteraction );
						if ( _correctAnswerExpected == false )
						{
							_logger.Error( string.Format( "**AUTOMATION TEST FAILED** - In Correct Answer State when Incorrect answer was expected for Label #({0})", test_currentBookIndex ) );
							_passed = false;
						}
						else
						{
							_currentAnswerIndex++;
						}
						// Only a correct result clears this flag, so the next PlaceBooks call
						// clicks the next book before dragging.
						_openedCurrentBook = false;
						break;
				}
			}
			catch ( Exception ex )
			{
				_logger.Error( string.Format( "Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State ) );
				_logger.Error( ex.StackTrace );
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}
		
		
		/// <summary>
		/// State for an incorrect answer
		/// </summary>
		[ State( 7 ) ]
		public void Incorrect_State()
		{
			if ( _automation.CheckToEndActivity() )
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.Incorrect_State();
				}
				catch ( Exception ex )
				{
					_logger.Error( string.Format( "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message ) );
					_logger.Error( ex.StackTrace );
					_automation.Passed = false;
					_automation.EndTest = true;
				}
				switch ( _currentInteraction )
				{
					case 0:
						_automation.VerifyFlow( StateManager.State, _currentInteraction );
						// Reaching Incorrect when a correct placement was planned fails the test;
						// an expected wrong answer advances the index.
						if ( _correctAnswerExpected == true )
						{
							_logger.Error( string.Format( "**AUTOMATION TEST FAILED** - In Correct Answer State when Incorrect answer was expected for Label #({0})", test_currentBookIndex ) );
							_passed = false;
						}
						else
						{
							_currentAnswerIndex++;
						}
						break;
					// At interaction 4 the test keeps placing books from within the Incorrect
					// state.
					case 4:
						PlaceBooks();
						break;
				}
			}
			catch ( Exception ex )
			{
				_logger.Error( string.Format( "Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State ) );
				_logger.Error( ex.StackTrace );
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}


        /// <summary>
        /// State to end the activity
        /// </summary>
        [ State( 8 ) ]
        public void ActivityEnd_State()
        {
            if ( _automation.CheckToEndActivity() )
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.ActivityEnd_State();
                }
                catch ( Exception ex )
                {
                    _logger.Error( string.Format( "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message ) );
                    _logger.Error( ex.StackTrace );
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch ( _currentInteraction )
                {
                    case 0:
                        _automation.VerifyFlow( StateManager.State, _currentInteraction );
                        break;
                    // Reporting runs one step per tick: verify the whole flow and fold it into
                    // _passed, log the result, post it, then set _posted. After that every tick
                    // calls AutomationLetsGo.
                    case 2:
                        if ( !_posted )
                        {
                            switch ( _automation.State )
                            {
                                // Assumes _automation.State is 0 on arrival here; whatever value
                                // earlier states left decides which step runs first.
                                case 0:
                                    _passed = _automation.VerifyFlowAtEnd( _passed );
                                    _automation.State++;
                                    break;
                                case 1:
                                    _logger.Info( "Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet );
                                    _automation.State++;
                                    break;
                                case 2:
                                    // The final verdict is posted once; the next step sets
                                    // _posted, and only then does control hand off.
                                    _automation.PostFinalResult( _passed );
                                    _automation.State++;
                                    break;
                                case 3:
                                    _posted = true;
                                    break;
                            }
                        }else{
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch ( Exception ex )
            {
                _logger.Error( string.Format( "Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State ) );
                _logger.Error( ex.StackTrace );
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }// ActivityEnd_State
		#endregion //ActivityStates
	}// Test_FiccionYNoFiccionPractica
}// Imagine.Activities.Test_FiccionYNoFiccionPractica
