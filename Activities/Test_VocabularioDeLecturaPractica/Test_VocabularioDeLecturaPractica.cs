/*
 * Drives the vocabulary reading practice activity as an automated test. Each state method first
 * lets the base activity run its own state code, then sends scripted input for the current
 * interaction number. The run states share per-frame fields: spawned objects are queued in batches
 * as the spawner count changes, and one object is chosen from each batch. The player is then
 * steered by arrow keys or multi-frame mouse swipes into that object's lane, and jumps over
 * obstacles and vocabulary words. The question state clicks the word and sentence, picks right or
 * wrong answers by test mode and confirms, while fruit totals and run time are checked and a final
 * result is posted once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Enum.Automation;
using Imagine.Interface.Sprites;
using Imagine.Activities;
using Imagine.Activities.VocabularioDeLecturaPractica;
using Imagine.Automation;
using Uniject;
using UnityEngine;

namespace Imagine.Activities.Test_VocabularioDeLecturaPractica
{
	/// <summary>
	/// This class provides the (x)StateNum methods (where x is the State number) for processing the activity's states.
	/// The x methods, for example, IntroState1 and QuestionState2, are where you perform your code specific to State1,
	/// etc.
	/// </summary>
	[AutomationModeAttribute( TestModes.Technical, true )]
	[AutomationModeAttribute( TestModes.Master, Language.Spanish )]
	[AutomationModeAttribute( TestModes.Espanol, Language.Spanish )]
	[AutomationModeAttribute( TestModes.Launch, Language.Spanish)]
	[AutomationActivityTest]
	public class Test_VocabularioDeLecturaPractica : Imagine.Activities.VocabularioDeLecturaPractica.VocabularioDeLecturaPractica

	{
        /// <summary>
        /// Added to the Y of the player's screen point in GetBeginPoint, so every swipe starts at
        /// that offset from the player.
        /// </summary>
        private const double OffsetY = 200;
        /// <summary>
        /// Distance between the swipe's begin and end points, applied to X for left and right and
        /// subtracted from Y for up.
        /// </summary>
        private const double SwipeDistance = 15;

        /// <summary>
        /// Upper tolerance for the run-time check: with an expected time of 30, any measured time
        /// from 30 to 30.25 passes.
        /// </summary>
        private const float TimeBuffer = 0.25f;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        /// <summary>
        /// Makes SelectAnswer alternate between clicking an answer and clicking the check box on
        /// successive calls.
        /// </summary>
        private bool _wasAnswerSelected;
        /// <summary>
        /// Copied from test_timesIncorrect at CheckState4 interaction 3 and reset at its
        /// interaction 0. It is used only for logging in QuestionState2.
        /// </summary>
        private int _incorrectCount;
        /// <summary>
        /// Holds the answer picked for the current call in the modes that mix wrong and right
        /// answers, so the log line can say which one was clicked.
        /// </summary>
        private IGraphic _selectedAnswer;

        //RUN VARIABLES
        private readonly Queue<GameObject> _spawnedQueue = new Queue<GameObject>();
        /// <summary>
        /// Sizes of the spawn batches in the order they were queued. _dequeueIndex walks this list,
        /// so each dequeue takes as many objects as were seen when that batch appeared.
        /// </summary>
        private readonly List<int> _numberOfSpawnedObjectsToDequeue = new List<int>();
        /// <summary>
        /// Starts at -1 and is overwritten with StateManager.Interaction at the top of every state
        /// method before any switch reads it.
        /// </summary>
        private int _currentInteraction = -1;
        private int _dequeueIndex;
        /// <summary>
        /// Last spawner count seen. A difference from test_mySpawner._spawnCnt is what triggers
        /// queueing a new batch.
        /// </summary>
        private int _spawnedCount;
        /// <summary>
        /// When true, MoveTheMonkey stops steering until the next object is picked. SwipePlayer
        /// also sets it when a swipe finishes, which MoveTheMonkey2 reads as completion.
        /// </summary>
        private bool _playerInPosition;
        private bool _needToJump;
        /// <summary>
        /// Set when the player jumps at a Vocab object, so CheckFruitCount checks a rise in fruit
        /// for exactly 5. It is cleared whenever a new object is picked.
        /// </summary>
        private bool _jumpForWord;
        private bool _wordAndSentenceClickedDone;
        /// <summary>
        /// Fruit total last seen on the player. CheckFruitCount compares it with
        /// test_myPlayer._fruit to find and check each change.
        /// </summary>
        private int _currentFruitCount;
        private float _playerX;
        private float _objectX;
        private float _objectY;
        private float _objectZ;
        private Point _beginPoint;
        private Point _endPoint;
        private int _playersLane;
        private int _objectsLane;
        /// <summary>
        /// Object the player is currently steering toward or jumping over. Its position is copied
        /// into _objectX/Y/Z when it is picked.
        /// </summary>
        private GameObject _currentObject = new GameObject();
        private List<GameObject> _spawnedList = new List<GameObject>();
        /// <summary>
        /// Starts true so the first queued batch can be dequeued at once. It is cleared when an
        /// object is picked and set again once the player has reached it.
        /// </summary>
        private bool _passedCurrentObject = true;
        private bool _passed = true;
        /// <summary>
        /// Spawner list size at the last queueing, recorded as that batch's dequeue size.
        /// </summary>
        private int _spawnedTotal;
        /// <summary>
        /// Adds Time.deltaTime during the timed interaction of the run states, then is compared
        /// with test_runTime in QuestionState2.
        /// </summary>
        private float _runTimer;
        private bool _runTimeChecked;
        /// <summary>
        /// Gates the extra per-object logging in the dequeue and selection steps. Nothing in this
        /// class sets it.
        /// </summary>
        private bool _debug;
        /// <summary>
        /// Ensures the final result is posted only once; later calls in that interaction hand
        /// control back with AutomationLetsGo.
        /// </summary>
        private bool _posted;

        /// <summary>
        /// Receives the automation script at the intro state, but only for non-dynamic test types.
        /// </summary>
        private Dictionary<string, object> listScriptString;
     

		public Test_VocabularioDeLecturaPractica(ActivityDependencies dependencies,
            IProgressDotsFactory progressDotsFactory, Uniject.IKeyboard keyboard, 
			ICameras cameras, IAudioSyncHighlighterFactory audioSyncHighlighterFactory, IAutomation automation)

			: base(dependencies, progressDotsFactory, keyboard, cameras, audioSyncHighlighterFactory)

		{
            // Registers this activity with the automation, turns on verbose output and starts the
            // automation step counter at 0, before the expected flow is listed.
            _automation = automation;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automation.Verbose = true;
            _automation.State = 0;
       
            SetFlow();
		}

		///<summary>
		/// The (x)StateNum method for IntroState1
		/// 
		/// 1 - represents the intro state and is used to start the activity - it is required
		/// </summary>
		[State(IntroState)]
		public void IntroState1()
		{
            // Every state method starts this way: if the automation wants to end, LetsGo is called
            // and the state's own logic and scripted input are skipped.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                // The inner try separates failures in the activity's own state code, logged as
                // product exceptions, from failures in the script steps, which the outer catch
                // logs. Both paths mark the test failed and ending.
                try
                {
                    Intro_State1();
                }
                catch (Exception ex)
                {
                    LogActivityError(ex);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The bitwise test keeps the script only when the Dynamic flag is absent
                        // from TestType. For example, a TestType that includes Dynamic together
                        // with another flag still leaves listScriptString unset.
                        if (_automation.Script != null && (_automation.TestType & TestTypes.Dynamic) != TestTypes.Dynamic)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }
                       
                        break;
                }
            }
            catch (Exception ex)
            {
                LogAutomationError(ex);
            }
        }

		/// <summary>
		/// The (x)StateNum method for QuestionState2
		///
		/// This code is called as the state is initiated.
		/// </summary>
		[State(QuestionState)]
		public void QuestionState2()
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
                    Question_State2();
                }
                catch (Exception ex)
                {
                    LogActivityError(ex);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Entering a question clears the answer toggle and the automation step
                        // counter, so the word and sentence clicks and the answer selection start
                        // from their first step.
                        _wasAnswerSelected = false;
                        _automation.State = 0;
                        break;
                    case 1:
                        _logger.Info(String.Format("@@@@@@@@ INFO @@@@@@@@ - Check Run Time, _incorrectCount: {0}", _incorrectCount));
                        // The check runs once per run, because _runTimeChecked is reset only when
                        // a run state starts.
                        if (!_runTimeChecked)
                        {
                            // Passes only when test_runTime <= _runTimer <= test_runTime + 0.25.
                            // With an expected 12, a measured 12.1 passes, while 11.9 or 12.4 logs
                            // an error.
                            if (_runTimer > test_runTime + TimeBuffer || _runTimer < test_runTime)
                            {
                                _logger.Error(String.Format("Actual run time {0}, did not match expected run time {1}",
                                    _runTimer , test_runTime ));
                            }
                            else
                            {
                                _logger.Info(String.Format("@@@@@@@@ INFO @@@@@@@@ - Run time PASSED! Actual: {0}, Expected: {1}",
                                    _runTimer ,test_runTime), false);
                            }

                            _runTimeChecked = true;          
                        }
                        break;
                    case 4:
						// A click started on an earlier frame is released first, so each answer
						// step presses and releases over two calls.
						if ( _automation.Controller.IsProcessingClick == true ) {
							_automation.Controller.ReleaseMouseButton( 0, true);
						}
						else
						{
							// Clicks the target word on one call and the question rectangle on a
							// later one, counting with _automation.State, and then hands over to
							// answer selection.
							if( !_wordAndSentenceClickedDone )
							{
								switch (_automation.State)
								{
									case 0:
									_logger.Info("@@@@@@@@ INFO @@@@@@@@ - Selecting Target Word Text to play audio.  @@@@@@@@@");
									_automation.Controller.ClickOnSprite(test_targetWord, true, 0, 0, 0, 10, null);
									_automation.State += 1;
									break;

									case 1:
									_logger.Info("@@@@@@@@ INFO @@@@@@@@ - Selecting Question Text to play audio.  @@@@@@@@@");
									_automation.Controller.ClickOnSprite(test_questionRectangleToClickOn, true, 0, 0, 0, 10, null);
									_wordAndSentenceClickedDone = true;
									break;

									default:
									break;
								}
							}
							else
							{

								// Each branch calls SelectAnswer once per call, so an answer click
								// and the check-box click that follows happen on separate passes.
								switch (_automation.TestMode)
								{
									// Basic mode sends no answer input here.
									case TestModes.Basic:

										{
											break;
										}
									case TestModes.Master:
										{
											_logger.Info("@@@@@@@@ INFO @@@@@@@@ - Selecting the correct answer");
											SelectAnswer(test_correctChoice);
											break;
										}

									case TestModes.Launch:
									case TestModes.Technical:
										{
											// Chooses wrong answers until test_timesIncorrect
											// reaches 2, then the correct one. Starting from 0,
											// the first two attempts are wrong and the third is
											// right.
											_selectedAnswer = test_timesIncorrect < 2
												? GetNextIncorrectAnswer()
												: test_correctChoice;

											_logger.Info(_selectedAnswer == test_correctChoice
												? "@@@@@@@@ INFO @@@@@@@@ - Selecting the correct answer"
												: "@@@@@@@@ INFO @@@@@@@@ - Selecting an incorrect answer");

											SelectAnswer(_selectedAnswer);
											break;
										}

									case TestModes.BilingualStudent:
										{

                                            // GetAnswer is asked with the pass count as a string
                                            // key. A true result answers correctly; otherwise this
                                            // follows the same rule as Launch and Technical, wrong
                                            // until two misses.
                                            if (_automation.GetAnswer(test_timesThru.ToString ()))
                                            {
                                                _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Selecting the correct answer");
                                                SelectAnswer(test_correctChoice);
                                            }
                                            else
                                            {
                                                _selectedAnswer = test_timesIncorrect < 2
												? GetNextIncorrectAnswer()
												: test_correctChoice;

											_logger.Info(_selectedAnswer == test_correctChoice
												? "@@@@@@@@ INFO @@@@@@@@ - Selecting the correct answer"
												: "@@@@@@@@ INFO @@@@@@@@ - Selecting an incorrect answer");

											SelectAnswer(_selectedAnswer);
                                            }

                                            break;
										}


									case TestModes.Espanol:
										{
											// Allows only one wrong attempt: with
											// test_timesIncorrect at 0 a wrong answer is chosen,
											// and from 1 on the correct one is.
											_selectedAnswer = test_timesIncorrect < 1
												? GetNextIncorrectAnswer()
												: test_correctChoice;

											_logger.Info(_selectedAnswer == test_correctChoice
												? "@@@@@@@@ INFO @@@@@@@@ - Selecting the correct answer"
												: "@@@@@@@@ INFO @@@@@@@@ - Selecting an incorrect answer");

											SelectAnswer(_selectedAnswer);

									
											break;
										}
										
								}
							}
						}
                        break;
                }
            }
            catch (Exception ex)
            {
                LogAutomationError(ex);
            }
        }

        /// <summary>
        /// Helper method for the automation to select an answer
        /// </summary>
        /// <param name="answer"></param>
        private void SelectAnswer(IGraphic answer)
        {
            // Two-step answer: the first call clicks the answer and marks it selected, and the
            // next call clicks the check box and clears the mark. A disabled answer skips straight
            // to the check-box click.
            if (!_wasAnswerSelected && answer.IsEnabled)
            {
                _automation.Controller.ClickOnSprite(answer, true, 0, 0, 0, 10, null);
                _wasAnswerSelected = true;
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_checkBox, true, 0, 0, 0, 10, null);
                _wasAnswerSelected = false;
            }
        }

        /// <summary>
        /// Scans test_choiceButtons in order and returns the first enabled button that is not the
        /// correct choice, or null when none qualifies.
        /// </summary>
        private IGraphic GetNextIncorrectAnswer()
        {
            IGraphic incorrectAnswer = null;
            for (var i = 0; i < test_choiceButtons.Length; i++)
            {
                if (test_choiceButtons[i] != test_correctChoice && test_choiceButtons[i].IsEnabled)
                {
                    incorrectAnswer = test_choiceButtons[i];
                    break;
                }
            }

            return incorrectAnswer;
        }

        /// <summary>
        /// The (x)StateNum method for RunState3
        ///
        /// This code is called as the state is initiated.
        /// </summary>
        [State(RunState)] 
		public void RunState3()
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
                    Run_State3();
                }
                catch (Exception ex)
                {
                    LogActivityError(ex);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Initialize variables");

                        // Resets every run field before spawning starts. The swipe start point is
                        // recalculated from the player's current position, and the queue, batch
                        // sizes and fruit baseline begin empty.
                        GetBeginPoint();
                        _passedCurrentObject = true;
                        _playerInPosition = false;
                        _needToJump = false;
                        _jumpForWord = false;
                        _spawnedCount = 0;
                        _spawnedQueue.Clear();
                        _numberOfSpawnedObjectsToDequeue.Clear();
                        _dequeueIndex = 0;
                        _currentFruitCount = 0;

                        // Records the player's starting lane from its X position so steering can
                        // compare it with the first object's lane.
                        _playersLane = GetLane(test_myPlayer.transform.position.x);

                        _runTimer = 0;
                        _runTimeChecked = false;

                        break;
                    case 4:
                    // Interaction 4 is timed and steered; interaction 5 is steered without adding
                    // to the run timer.
                    case 5:
                        if (_currentInteraction == 4)
                            _runTimer += Time.deltaTime;

                        // Order matters within each frame. Fruit changes are checked against the
                        // previous total first, new spawns are queued before the dequeue can use
                        // them, and steering and jumping act on the object just picked. The passed
                        // test comes last, so a new object is picked on the next frame.
                        CheckFruitCount();
                        CheckToQueueNewSpawnedObjects();
                        CheckToDequeueNextSpawnedObjects();
                        MoveTheMonkey();
                        CheckIfMonkeyNeedsToJump();
                        CheckIfMonkeyHasPassedCurrentObject();

                        break;
                }
            }
            catch (Exception ex)
            {
                LogAutomationError(ex);
            }
        }

        /// <summary>
        /// Compares the player's fruit with the stored total and checks only real changes. A drop
        /// must be exactly 3 when the stored total was at least 3, and a rise must be exactly 5
        /// when it followed a jump for a word.
        /// </summary>
        private void CheckFruitCount()
        {
            if (_currentFruitCount != test_myPlayer._fruit)
            {
                if (test_myPlayer._fruit < _currentFruitCount)
                {
                    // With a stored 7 and player 4 the drop of 3 passes; with stored 7 and player
                    // 5 it is an error. With a stored 2, any drop is logged as correct because the
                    // 3 rule is not applied.
                    if (_currentFruitCount >= 3 && _currentFruitCount - test_myPlayer._fruit != 3)
                        _logger.Error(String.Format("Fruit count did not decrease by 3 when hitting object: Player {0}, Current {1}",
                            test_myPlayer._fruit, _currentFruitCount));
                    else
                        _logger.Info("@@@@@@@@ INFO @@@@@@@@ - ** Fruit decreased correctly hitting object **" );
                }
                else
                {
                    // A rise is checked only after a word jump. The else belongs to the inner if,
                    // so a 5-fruit rise logs success and any other rise logs an error. Rises
                    // without a word jump are just recorded.
                    if (_jumpForWord)
                        if (test_myPlayer._fruit - _currentFruitCount != 5)
                            _logger.Error(String.Format("Fruit count did not increase by 5 when hitting Vocab word: Player {0}, Current {1}",
                                test_myPlayer._fruit, _currentFruitCount));
                        else
                            _logger.Info("@@@@@@@@ INFO @@@@@@@@ - ** Fruit increased correctly jumping for word **" );
                }

                // The new total becomes the baseline, so each change is judged once.
                _currentFruitCount = test_myPlayer._fruit;
                _logger.Info(String.Format("@@@@@@@@ INFO @@@@@@@@ - Current fruit count: {0}", _currentFruitCount));
            }
        }

        /// <summary>
        /// Maps an X position to lanes 0, 1 or 2: x = 0.4 gives 1, x = -2 gives 0 and x = 2 gives
        /// 2.
        /// </summary>
        private int GetLane(float xPosition)
        {
            if (xPosition > -1.5 && xPosition < 1.5)
                return 1;

            if (xPosition < -1.5)
                return 0;

            return 2;
        }

        /// <summary>
        /// Marks the current object as passed once its Z lies between 0 and the player's Z. A null
        /// object counts as passed, so the next batch can be taken.
        /// </summary>
        private void CheckIfMonkeyHasPassedCurrentObject()
        {
            if (_currentObject != null)
            {
                // For example, with the player at Z 1, an object at Z 0.8 is passed, while one at
                // 3 is not, and neither is one at -0.5.
                if (_currentObject.transform.position.z > 0.0 &&
                    _currentObject.transform.position.z <= test_myPlayer.transform.position.z)
                {
                    _passedCurrentObject = true;

                }
            }
            else
            {
                _passedCurrentObject = true;
            }
        }

        /// <summary>
        /// Jumps only when the picked object needs a jump and the player is not already in the air.
        /// </summary>
        private void CheckIfMonkeyNeedsToJump()
        {
            if (_currentObject == null)
                return;

            if (!_needToJump || test_myPlayer.IsJumping)
                return;

            // The jump fires while the object is between 10 and 20 units ahead in Z. On touch
            // screens this starts or continues an upward swipe, which can span several frames.
            if (_currentObject.transform.position.z < 20.0 && _currentObject.transform.position.z >= 10)
            {
                if (Application.IsTouchScreen)
                    SwipePlayer(2);
                else
                    _automation.Controller.SendKey(QuaviTix.KeyCode.UpArrow, KeyboardEvent.Press); //Up arrow key

                //This needs to be after the jump

                if (_currentObject.ToString().Contains("Vocab"))
                {
                    // Marks the jump as being for a word and checks fruit at once, so a 5-fruit
                    // rise seen later is judged against the word rule.
                    _jumpForWord = true;
                    CheckFruitCount();
                }
            }
        }

        /// <summary>
        /// Moves the player one lane toward the current object per call, while the player is not
        /// already moving. The direction comes from comparing X positions, and it stops once the
        /// lanes match.
        /// </summary>
        private void MoveTheMonkey()
        {
            // Set when the lanes match, when a swipe completes, or when a Tiki is picked, so the
            // player is deliberately not steered into or away from it.
            if (_playerInPosition)
            {
                return;
            }

            if (test_myPlayer.IsMoving)
            {
                return;
            }

            _playerX = test_myPlayer.transform.position.x;

            _playersLane = GetLane(_playerX);

            // For example, with the player at x 0 in lane 1 and an object at x -3 in lane 0, a
            // left move is sent; after the next move both are in lane 0 and steering stops.
            if (_objectX < _playerX && _playersLane != _objectsLane)
            {
                if (Application.IsTouchScreen)
                {
                    SwipePlayer(0);
                    // SwipePlayer sets _playerInPosition when its swipe ends. Clearing it here
                    // keeps this method running, so the lanes are compared again on the next
                    // frame.
                    _playerInPosition = false;
                }
                else
                    _automation.Controller.SendKey(QuaviTix.KeyCode.LeftArrow, KeyboardEvent.Press); //Left arrow key
            }
            else if (_objectX > _playerX && _playersLane != _objectsLane)
            {
                if (Application.IsTouchScreen)
                {
                    SwipePlayer(1);
                    _playerInPosition = false;
                }
                else
                    _automation.Controller.SendKey(QuaviTix.KeyCode.RightArrow, KeyboardEvent.Press); //Right arrow key
            }
            else
            {
                // Reached when the lanes match or the X values are equal, so no more moves are
                // sent for this object.
                _playerInPosition = true;
            }
        }

        /// <summary>
        /// Sends one move in the given direction and reports whether the step has finished.
        /// Keyboard presses finish at once; a swipe finishes only on the call where SwipePlayer
        /// releases the mouse and sets _playerInPosition.
        /// </summary>
        private bool MoveTheMonkey2(MoveDirection DirectionToMove)
        {
            if (test_myPlayer.IsMoving)
            {
                return false;
            }

            if (Application.IsTouchScreen)
            {
                // The enum value is cast to int and used as SwipePlayer's direction case, so it
                // relies on Left, Right and Up matching that method's cases 0, 1 and 2.
                SwipePlayer((int)DirectionToMove);

                if (_playerInPosition)
                {
                    _playerInPosition = false;      //Reset so player can swipe
                    return true;
                }

                return false;
            }

            //Not touchscreen
            if (DirectionToMove == MoveDirection.Left)
            {
                _automation.Controller.SendKey(QuaviTix.KeyCode.LeftArrow, KeyboardEvent.Press); //Left arrow key
            }
            else if (DirectionToMove == MoveDirection.Right)
            {
                _automation.Controller.SendKey(QuaviTix.KeyCode.RightArrow, KeyboardEvent.Press); //Right arrow key
            }
            else if (DirectionToMove == MoveDirection.Up)
            {
                _automation.Controller.SendKey(QuaviTix.KeyCode.UpArrow, KeyboardEvent.Press); //Up arrow key
            }

            return true;
        }

        /// <summary>
        /// Takes the next batch only when objects are waiting and the current object has been
        /// passed, so the player deals with one object per batch.
        /// </summary>
        private void CheckToDequeueNextSpawnedObjects()
        {
            if (_spawnedQueue.Count > 0 && _passedCurrentObject)
            {
                _spawnedList.Clear();

                if (_numberOfSpawnedObjectsToDequeue.Count > 0)
                {
                    if (_debug)
                        _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Dequeue next objects");
                    // The batch size recorded when the batch was queued decides how many objects
                    // are taken now; _dequeueIndex then moves on to the next recorded size.
                    _spawnedList = DequeueNextObjects(_numberOfSpawnedObjectsToDequeue[_dequeueIndex]);
                    _dequeueIndex += 1;
                    if (_spawnedList.Count > 0)
                    {
                        if (_debug)
                        {
                            foreach (GameObject go in _spawnedList)
                            {
                                _logger.Info(String.Format("@@@@@@@@ INFO @@@@@@@@ -    {0}", go));
                            }
                        }

                        // Picks one object from the batch, which also sets _needToJump for it.
                        _currentObject = GetNextSpawnedObjectToInteractWith(_spawnedList);

                        if (_currentObject != null)
                        {
                            _objectX = _currentObject.transform.position.x;
                            _objectY = _currentObject.transform.position.y;
                            _objectZ = _currentObject.transform.position.z;

                            _objectsLane = GetLane(_objectX);

                            // Clearing the passed flag blocks further dequeues until the player
                            // reaches this object. Position is stored for steering, and the
                            // in-position flag is set only for a Tiki, so the player is not moved
                            // out of its path.
                            _passedCurrentObject = false;

                            //If Tiki is next, we don't wait for the player to get in position and pass through it
                            _playerInPosition = GetCurrentObjectName(_currentObject).Equals("Tiki");

                            if (_debug)
                            {
                                _logger.Info(String.Format("@@@@@@@@ INFO @@@@@@@@ - Current Object: {0} X, Y, Z = {1},{2},{3}",
                                    GetCurrentObjectName(_currentObject), _objectX, _objectY, _objectZ));
                                _logger.Info(
                                    String.Format("@@@@@@@@ INFO @@@@@@@@ - Player X = {0}", test_myPlayer.transform.position.x));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the spawner count changes, all non-null objects in the spawner's list are queued,
        /// and the list's size is recorded as the batch size for a later dequeue.
        /// </summary>
        private void CheckToQueueNewSpawnedObjects()
        {
            if (_spawnedCount != test_mySpawner._spawnCnt)
            {
                _spawnedCount = test_mySpawner._spawnCnt;

                foreach (GameObject go in test_mySpawner.spawnedObjects)
                {
                    if (go == null)
                        continue;

                    _spawnedQueue.Enqueue(go);
                }

                // For example, a list holding three objects records a batch size of 3.
                _spawnedTotal = test_mySpawner.spawnedObjects.Count;
                _numberOfSpawnedObjectsToDequeue.Add(_spawnedTotal);
            }
        }

        /// <summary>
        /// Chooses the object to act on, matching by substrings of each object's ToString text. The
        /// first Vocab or Tiki wins at once; otherwise the last Fruit in the list is chosen. With
        /// no fruit, the first obstacle is chosen and marked for a jump.
        /// </summary>
        private GameObject GetNextSpawnedObjectToInteractWith(List<GameObject> currentSpawnedObjects)
        {
            if (_debug)
            {
                _logger.Info("@@@@@@@@ INFO @@@@@@@@");
                _logger.Info(String.Format("@@@@@@@@ INFO @@@@@@@@ - List of {0} next spawned object", currentSpawnedObjects.Count));
                foreach (GameObject go in currentSpawnedObjects)
                {
                    _logger.Info(String.Format("@@@@@@@@ INFO @@@@@@@@ -    {0}", go));
                }
            }

            // Starts as a new object and is returned unchanged when the list is empty.
            GameObject firstFruit = new GameObject();
            var foundFruit = false;
            _jumpForWord = false;

            // Trace for [Rock, Fruit A, Fruit B]: Rock is stored with a jump, Fruit A replaces it
            // and clears the jump, then Fruit B replaces that. Fruit B is returned with no jump.
            // For [Stump, Rock], Stump is kept and the jump stays set.
            foreach (GameObject go in currentSpawnedObjects)
            {
                if (go.ToString().Contains("Vocab"))
                {
                    _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Vocab word, _needToJump (true)");
                    _needToJump = true;
                    return go;
                }

                if (go.ToString().Contains("Tiki"))
                {
                    _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Tiki is next, so run into it to test losing fruit, _needToJump (false)");
                    _needToJump = false;
                    return go;
                }

                if (go.ToString().Contains("Fruit"))
                {
                    _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Fruit is next, don't _needToJump (false)");
                    _needToJump = false;
                    firstFruit = go;
                    foundFruit = true;
                }
                else if (!foundFruit)
                {
                    _needToJump = true;
                    firstFruit = go;
                }
            }

            // Reached with no fruit, in which case the object kept is the first non-fruit one and
            // a jump is needed.
            if (!foundFruit)
            {
                _logger.Info(String.Format("@@@@@@@@ INFO @@@@@@@@ - _needToJump (true) obstacle: {0}", firstFruit));
            }

            return firstFruit;
        }

        /// <summary>
        /// Dequeues up to the requested number of objects, stopping early when the queue runs out.
        /// A request of 3 with 2 waiting returns 2.
        /// </summary>
        private List<GameObject> DequeueNextObjects(int nextSpawnedTotal)
        {
            var gameObjects = new List<GameObject>();

            for (var i = 0; i < nextSpawnedTotal; i++)
            {
                if (_spawnedQueue.Count > 0)
                    gameObjects.Add(_spawnedQueue.Dequeue());
            }

            return gameObjects;
        }

        /// <summary>
        /// Swipes span several calls. The first call, with no click in progress, sets the end point
        /// and presses at the begin point. Later calls walk the pressed point toward the end point,
        /// until WalkToPoint reports arrival and the button is released.
        /// </summary>
        private void SwipePlayer(int direction)
        {
            if (_automation.Controller.IsProcessingClick)
            {
                // _beginPoint is passed by ref, so each call moves it and the walk resumes from
                // there next frame. On arrival, the player counts as in position and a fresh start
                // point is taken at the player's new position.
                if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 2, true))
                {
                    _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Release Mouse Button");
                    _automation.Controller.ReleaseMouseButton( 0, true);
                    _playerInPosition = true;
                    GetBeginPoint(); //This is for the next player swipe
                }
            }
            
            else
            {
                // With a begin point of (400, 600), left gives an end of (385, 600), right gives
                // (415, 600) and up gives (400, 585). Any other direction leaves the previous end
                // point.
                switch (direction)
                {
                    case 0:  //Left
                        {
                            _endPoint = _beginPoint;
                            _endPoint.X -= SwipeDistance;
                            break;
                        }
                    case 1:  //Right
                        {
                            _endPoint = _beginPoint;
                            _endPoint.X += SwipeDistance;
                            break;
                        }
                    case 2:  //Up
                        {
                            _endPoint = _beginPoint;
                            _endPoint.Y -= SwipeDistance;
                            break;
                        }
                }

                _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Click on Mouse Button");
               // Pressing starts the click that the next calls detect through IsProcessingClick.
               _automation.Controller.ClickOnPoint(_beginPoint,null,0);
            }
         }

        /// <summary>
        /// Converts the player's world position to a screen point and adds OffsetY to its Y. A
        /// player at screen point (400, 300) gives a swipe start of (400, 500).
        /// </summary>
        private void GetBeginPoint()
        {
            _beginPoint = Translator.ToPoint(test_myPlayer.transform.position, true);
            _beginPoint.Y += OffsetY;
        }

        /// <summary>
        /// Checks the substrings in a fixed order, so text containing both Fruit and Vocab returns
        /// Fruit. Unmatched objects return their full text with an Unknown prefix.
        /// </summary>
        private String GetCurrentObjectName(GameObject currentObject)
        {
            if (currentObject.ToString().Contains("Fruit"))
                return "Fruit";
            if (currentObject.ToString().Contains("Vocab"))
                return "Vocab";
            if (currentObject.ToString().Contains("Stump"))
                return "Stump";
            if (currentObject.ToString().Contains("Rock"))
                return "Rock";
            if (currentObject.ToString().Contains("Tiki"))
                return "Tiki";

            return ("Unknown: " + currentObject);
        }

		/// <summary>
		/// The (x)StateNum method for CheckState4
		///
		/// This code is called as the state is initiated.
		/// </summary>
		[State(CheckState)]
		public void CheckState4()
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
                    Check_State4();
                }
                catch (Exception ex)
                {
                    LogActivityError(ex);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Each new check clears the count, so a value left from an earlier
                        // question is not reported.
                        _incorrectCount = 0;
                        break;

                    case 3:
                        // At interaction 3 the activity's own miss count is copied so
                        // QuestionState2 can log it.
                        _incorrectCount = test_timesIncorrect;
                        _logger.Info(String.Format("@@@@@@@@ INFO @@@@@@@@ - Answered Incorrect count: {0}", _incorrectCount));
                        break;
                }
            }
            catch (Exception ex)
            {
                LogAutomationError(ex);
            }
		}


		/// <summary>
		/// The (x)StateNum method for FinishState5
		///
		/// This code is called as the state is initiated.
		///
		/// In addition to any code specific to this activity, there is pre-defined code that
		/// 1) sends test results and 2) determines when to trigger the LetsGo in automation.
		/// </summary>
		[State(FinState)]
		public void FinishState5()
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
                    Fin_State5();
                }
                catch (Exception ex)
                {
                    LogActivityError(ex);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 4:
                        // The first call verifies the whole flow, logs and posts the result, and
                        // sets _posted. Every later call in this interaction hands control back
                        // through AutomationLetsGo.
                        if (!_posted)
                        {
                            // _passed is still its initial true, since nothing else in this class
                            // assigns it. The verification returns the final outcome, which is
                            // stored and posted.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Final result: " + _passed + " TestMode: " +
                                         _automation.TestMode + " Dataset: " + DataSet);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                            _automation.AutomationLetsGo(this);

                        break;
                }
            }
            catch (Exception ex)
            {
                LogAutomationError(ex);
            }
		}

		/// <summary>
		/// The (x)StateNum method for Tutorial Run
		///
		/// This code is called as the state is initiated.
		/// </summary>
		[State(TutorialState)]
		public void Tutorial_State()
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
                    base.Tutorial_State();
                }
                catch (Exception ex)
                {
                    LogActivityError(ex);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // In interaction 5 the tutorial performs left, right and up moves in order.
                    // _automation.State advances only when MoveTheMonkey2 reports a move finished,
                    // so a swipe is repeated across frames until it completes.
                    case 5:
                        switch (_automation.State)
                        {
							case 0:

								if (MoveTheMonkey2(MoveDirection.Left))
									_automation.State += 1;

								break;

							case 1:

								if (MoveTheMonkey2(MoveDirection.Right))
									_automation.State += 1;

								break;

							case 2:

								if (MoveTheMonkey2(MoveDirection.Up))
									_automation.State += 1;

								break;
						}

						break;
                }
            }
            catch (Exception ex)
            {
                LogAutomationError(ex);
            }
		}


        /// <summary>
		/// The (x)StateNum method for Run_State2
		///
		/// This code is called as the state is initiated.
		/// </summary>
		[State(RunState2)]
		public void Run_State2()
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
					Run2_State();
				}
				catch (Exception ex)
				{
					LogActivityError(ex);
				}

                switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						_logger.Info("@@@@@@@@ INFO @@@@@@@@ - Initialize variables");

                        GetBeginPoint();
                        _passedCurrentObject = true;
                        // Unlike RunState3, this run starts with the player counted as in
                        // position, so no steering happens until the first object is picked.
                        _playerInPosition = true;
                        _needToJump = false;
                        _jumpForWord = false;
                        _spawnedCount = 0;
                        _spawnedQueue.Clear();
                        _numberOfSpawnedObjectsToDequeue.Clear();
                        _dequeueIndex = 0;
                        _currentFruitCount = 0;

                        _playersLane = GetLane(test_myPlayer.transform.position.x);

                        _runTimer = 0;

                        _runTimeChecked = false;
                        // Clearing this flag makes the next question click the word and sentence
                        // again before answering.
                        _wordAndSentenceClickedDone = false;


                        break;

				case 3:
                    case 4:
                        // Here interaction 3 is timed and steered, and interaction 4 is steered
                        // only, one interaction earlier than in RunState3. The per-frame order is
                        // the same.
                        if (_currentInteraction == 3)
                            _runTimer += Time.deltaTime;

                        CheckFruitCount();
                        CheckToQueueNewSpawnedObjects();
                        CheckToDequeueNextSpawnedObjects();
                        MoveTheMonkey();
                        CheckIfMonkeyNeedsToJump();
                        CheckIfMonkeyHasPassedCurrentObject();

                        break;
				}
			}
			catch (Exception ex)
			{
				LogAutomationError(ex);
			}
		}


        /// <summary>
        /// Lists the expected flow as "state.interaction" strings, from "1.0" to "7.0", one for
        /// interaction 0 of each of seven states. Each state method reports that interaction
        /// through VerifyFlow.
        /// </summary>
        private void SetFlow()
		{
            _automation.Flow.Add(String.Format("{0}.{1}", 1, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", 2, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", 3, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", 4, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", 5, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", 6, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", 7, 0));
		}

        /// <summary>
        /// Used when the activity's own state code throws. It logs the state, interaction, message
        /// and stack, then fails the test and asks the automation to end it.
        /// </summary>
        private void LogActivityError(Exception e)
        {
            _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                        StateManager.State, StateManager.Interaction, e.Message));
            _logger.Error(e.StackTrace);

            _automation.Passed = false;
            _automation.EndTest = true;
        }

        /// <summary>
        /// Used when the script steps throw. The format puts the automation step counter in slot 3
        /// ahead of the message in slot 2, so it reads as state, interaction, automation state,
        /// message. The test is failed and ended the same way.
        /// </summary>
        private void LogAutomationError(Exception e)
        {
            _logger.Error(String.Format(
                "Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                StateManager.State, StateManager.Interaction, e.Message, _automation.State));
            _logger.Error(e.StackTrace);

            _automation.Passed = false;
            _automation.EndTest = true;
        }
    }
}
