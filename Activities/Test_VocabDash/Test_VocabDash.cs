/*
 * Runs an automated test over the vocabulary runner activity by calling each base state and then
 * driving and checking the game. In the question state it picks answers according to the
 * automation TestMode and submits them with the check box. In the run state it queues objects from
 * the spawner, takes one spawn batch each time the current object is passed, and picks one object
 * from that batch. It then steers the player between three lanes with arrow keys or swipes, jumps
 * when needed, and checks fruit totals and run time. The final state posts the result once, and
 * the reward screen hands control back at interaction 43.
 */
namespace Imagine.Activities.Test_VocabDash
{
	using Imagine.Activities.VocabDash;
	using System;
    using System.Collections.Generic;
    using Imagine.Automation;
	using QuaviTix;
	using Imagine.Interface;
	using Imagine.Interface.Attributes;
	using Imagine.Interface.Enum.Automation;
	using Imagine.Interface.Factory;
	using Imagine.Interface.Framework;
	using Imagine.Interface.Sprites;
	using Uniject;
	using UnityEngine;
	using ILogger = Imagine.Interface.Framework.ILogger;
	using KeyCode = QuaviTix.KeyCode;

	[AutomationActivityTest]
	[AutomationMode(TestModes.Correct,  true)]
	[AutomationMode(TestModes.CorrectStreak, true)]
    [AutomationMode(TestModes.AllCorrectAllIncorrect,  true)]
	public class Test_VocabDash : VocabDash
	{
		/// <summary>
		/// OffsetY shifts the swipe start point below the player on screen, SwipeDistance is the
		/// pixel length of each swipe, and TimeBuffer is the allowed excess over the expected run
		/// time.
		/// </summary>
		const double OffsetY       = 200;
		const double SwipeDistance = 5;
		const float  TimeBuffer    = 0.5f;

		#region Private Variables
		
		/// <summary>
		/// Holds spawned objects in spawn order; `_numberOfSpawnedObjectsToDequeue` records one
		/// batch size per spawn event, and `_dequeueIndex` selects the next batch size to take.
		/// </summary>
		private readonly Queue<GameObject> _spawnedQueue = new Queue<GameObject>();
		private readonly List<int> _numberOfSpawnedObjectsToDequeue = new List<int>();
	    private readonly IAutomation _automation;
		private readonly ILogger _logger;
		private int _currentInteraction = -1;
		private bool _wasAnswerSelected;
		private IGraphic _selectedAnswer;
		private int _dequeueIndex;
	    private int _spawnedCount;
	    /// <summary>
	    /// True when no steering is pending; MoveTheMonkey does nothing while it is set.
	    /// </summary>
	    private bool _playerInPosition;
	    /// <summary>
	    /// Set by GetNextSpawnedObjectToInteractWith for objects to jump over (Vocab and non-fruit
	    /// obstacles).
	    /// </summary>
	    private bool _needToJump;
	    /// <summary>
	    /// Last fruit total seen, so CheckFruitCount can judge each change against the player's
	    /// `_fruit`.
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
	    private int _spawnedTotal;
	    private float _runTimer;
	    private bool _runTimeChecked;
	    private bool _debug    = false;
	    private GameObject _currentObject = new GameObject();
	    private List<GameObject> _spawnedList = new List<GameObject>();
        /// <summary>
        /// Starts true so the first queued batch can be taken; cleared whenever a new current
        /// object is chosen.
        /// </summary>
        private bool _passedCurrentObject = true;
	    private bool _posted;
        private bool _passed = true;

        #endregion
        #region Constructor

        public Test_VocabDash(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory, IKeyboard keyboard, IAutomation automation, ICameras cameras) 
			: base(dependencies, progressDotsFactory, keyboard, cameras)
		{
			_automation = automation;
			_logger     = dependencies.Logger;
			_automation.SetupAutomation(this, true);
		    // Turns on Verbose output from the automation object for this activity.
		    _automation.Verbose = true;
            SetFlow();
		}
		#endregion

        #region States

		/// <summary>
		/// Runs the base intro state through EmptyAutomationState with no extra automation checks.
		/// </summary>
		[State(1)] public void IntroState1()
        {
            _automation.EmptyAutomationState(Intro_State1, StateManager.State, StateManager.Interaction);
        }

		[State(2)] public void QuestionState2()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				_currentInteraction = StateManager.Interaction;
				try { Question_State2(); }
				catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
				
				switch (_currentInteraction)
				{
					case 0: // Verify flow and number of buttons on screen
					{
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						
                        // Each question starts with no answer picked, so SelectAnswer's first call
                        // clicks an answer rather than the check box.
                        _wasAnswerSelected = false;						
					    break;
					}
				    case 1: // One time check the run time is the same as set
				    {
				        if (!_runTimeChecked)
				        {
				            // Accepted window is from test_runTime to test_runTime + TimeBuffer;
				            // with 30 expected, 30.3 passes while 29.9 or 30.6 logs an error. The
				            // timer comes from RunState3 interaction 4 and is checked once per
				            // run.
				            if (_runTimer > test_runTime + TimeBuffer || _runTimer < test_runTime)
				            {
				                _logger.Error($"Actual run time {_runTimer}, did not match expected run time {test_runTime}");
				            }
				            else
				            {
				                _logger.Info($"@@@@@@@@ INFO @@@@@@@@ - Run time PASSED! Actual: {_runTimer}, Expected: {test_runTime}");
				            }

				            _runTimeChecked = true;
				        }
				        
				        break;
				    }
				    case 4:
				    {
				        // A click still in progress is released first; a new answer is chosen only
				        // on a later frame.
				        if (_automation.Controller.IsProcessingClick)
				        {
				            _automation.Controller.ReleaseMouseButton(Imagine.Interface.Enum.Automation.MouseButton.Left, true);
				        }
				        else
				        {
				            switch (_automation.TestMode)
				            {
				                case TestModes.Always:
				                    break;
                                case TestModes.Correct:
                                {
                                    _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Selecting the correct answer");
				                    SelectAnswer(test_correctChoice);
                                    break;
                                }
                                case TestModes.CorrectStreak:
                                {
                                    // CorrectStreak takes the first enabled wrong choice until two
                                    // incorrect tries are recorded, then the correct choice.
                                    _selectedAnswer = test_timesIncorrect < 2 ? GetNextIncorrectAnswer() : test_correctChoice;
				                    _logger.Info(_selectedAnswer == test_correctChoice ? "@@@@@@@@ INFO @@@@@@@@ - Selecting the correct answer" : "@@@@@@@@ INFO @@@@@@@@ - Selecting an incorrect answer");
				                    SelectAnswer(_selectedAnswer);
                                    break;
                                }
                                case TestModes.Mixed:
                                {
                                    // Mixed asks the automation for a per-pass decision keyed by
                                    // test_timesThru; when it says correct, the correct choice is
                                    // used, otherwise the CorrectStreak rule applies.
                                    if (_automation.GetAnswer(test_timesThru.ToString()))
                                    {
                                        _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Selecting the correct answer");
                                        SelectAnswer(test_correctChoice);
                                        break;
                                    }

                                    _selectedAnswer = test_timesIncorrect < 2 ? GetNextIncorrectAnswer() : test_correctChoice;
				                    _logger.Info(_selectedAnswer == test_correctChoice ? "@@@@@@@@ INFO @@@@@@@@ - Selecting the correct answer" : "@@@@@@@@ INFO @@@@@@@@ - Selecting an incorrect answer");
				                    SelectAnswer(_selectedAnswer);
                                    break;
                                }
                                case TestModes.AllCorrectAllIncorrect:
				                {
                                    // Allows a single incorrect try before switching to the
                                    // correct choice.
                                    _selectedAnswer = test_timesIncorrect < 1 ? GetNextIncorrectAnswer() : test_correctChoice;
				                    _logger.Info(_selectedAnswer == test_correctChoice ? "@@@@@@@@ INFO @@@@@@@@ - Selecting the correct answer" : "@@@@@@@@ INFO @@@@@@@@ - Selecting an incorrect answer");
				                    SelectAnswer(_selectedAnswer);
                                    break;
				                }
				                default:
				                    break;
				            }
				        }
                    }
				        break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
		}

	    /// <summary>
	    /// Alternates between picking and submitting. A call with no pick pending clicks the answer
	    /// if it is enabled. The next call clicks the check box and clears the flag, so each answer
	    /// takes two visits. A disabled answer goes straight to the check box.
	    /// </summary>
	    private void SelectAnswer(IGraphic answer)
	    {
	        if (!_wasAnswerSelected && answer.IsEnabled)
	        {
	            _automation.Controller.ClickOnSprite(answer);
	            _wasAnswerSelected = true;
	            return;
	        }
	        _automation.Controller.ClickOnSprite(test_checkBox);
            _wasAnswerSelected = false;
	    }

	    /// <summary>
	    /// Returns the first enabled choice button, in array order, that is not the correct one, or
	    /// null when there is none.
	    /// </summary>
	    private IGraphic GetNextIncorrectAnswer()
	    {
	        IGraphic nextIncorrectAnswer = null;
	        for (int i = 0; i < test_choiceButtons.Length; i++)
	        {
	            if (test_choiceButtons[i] != test_correctChoice && test_choiceButtons[i].IsEnabled)
	            {
	                nextIncorrectAnswer = test_choiceButtons[i];
	                break;
	            }
	        }

	        return nextIncorrectAnswer;
	    }

	    [State(3)] public void RunState3()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				_currentInteraction = StateManager.Interaction;
				try { Run_State3(); }
				catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0: // Verify the flow
					{
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						_logger.Info("@@@@@@@@ INFO @@@@@@@@ - Initialize variables");

						// Capture the screen position of middle of the monkey at the beginning
						GetBeginPoint();

						// Per-run reset: the queue, batch list and index start empty, and the
						// first batch is allowed through by `_passedCurrentObject`.
						_passedCurrentObject = true;
						_playerInPosition    = true;
						_needToJump          = false;
					    _spawnedCount        = 0;
					    _spawnedQueue.Clear();
					    _numberOfSpawnedObjectsToDequeue.Clear();
					    _dequeueIndex        = 0;
					    _currentFruitCount   = 0;
					    _playersLane         = GetLane(test_myPlayer.transform.position.x);
					    _runTimer            = 0;
					    _runTimeChecked      = false;
						
						break;
					}
					case 4: // Main gameplay loop
					case 5:
					{
						// Only interaction 4 adds to the run timer, so time spent in interaction 5
						// is excluded from the run-time check.
						if (_currentInteraction == 4)
						{
                            _runTimer += Time.deltaTime;
						}
						// Order matters: fruit totals are checked first, new spawns are queued
						// before a batch is taken, and the passed-object test runs last, so a new
						// target is picked only on a later frame.
						CheckFruitCount();
						CheckToQueueNewSpawnedObjects();
					    CheckToDequeueNextSpawnedObjects();

					    MoveTheMonkey();

						CheckIfMonkeyNeedsToJump();
						CheckIfMonkeyHasPassedCurrentObject();
						break;
					}
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
		}

	    /// <summary>
	    /// Compares the player's fruit with the last seen total. A drop from 3 or more must be
	    /// exactly 3 (7 to 4 passes, 7 to 5 logs). A drop from below 3 is accepted. A rise while
	    /// `_vocabHit` is set must be exactly 5 (4 to 9). The stored total is always updated, and
	    /// problems are only logged.
	    /// </summary>
	    private void CheckFruitCount()
	    {
	        if (_currentFruitCount == test_myPlayer._fruit)
	        {
	            return;
            }
	        if (test_myPlayer._fruit < _currentFruitCount)
	        {
	            if (_currentFruitCount >= 3 && _currentFruitCount - test_myPlayer._fruit != 3)
	            {
	                _logger.Error($"Fruit count did not decrease by 3 when hitting object: Player={test_myPlayer._fruit}, Automation Count={_currentFruitCount}");
	            }
	        }
	        else
	        {
	            if (test_myPlayer._vocabHit && test_myPlayer._fruit - _currentFruitCount != 5)
	            {
	                _logger.Error($"Fruit count did not increase by 5 when hitting Vocab word: Player={test_myPlayer._fruit}, Automation Count={_currentFruitCount}");
	            }
	        }
	        _currentFruitCount = test_myPlayer._fruit;
	    }

	    /// <summary>
	    /// Maps world x to a lane index: x = -2 gives 0, x = 0.4 gives 1, and x = 2 gives 2.
	    /// </summary>
	    private int GetLane(float xPosition)
	    {
	        // Lanes set in scene and not code
	        if (xPosition > -1.5f && xPosition < 1.5f)
            {
	            return 1;
	        }
	        if (xPosition < -1.5f)
	        {
	            return 0;
	        }
	        return 2;
	    }

	    /// <summary>
	    /// An object counts as passed once its z is positive and no greater than the player's z; a
	    /// null current object counts as passed at once.
	    /// </summary>
	    private void CheckIfMonkeyHasPassedCurrentObject()
	    {
	        if (_currentObject != null)
	        {
	            if (_currentObject.transform.position.z > 0 && _currentObject.transform.position.z <= test_myPlayer.transform.position.z)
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
	    /// Jumps only when a jump is flagged, the player is not already jumping, and the object's z
	    /// is in [10, 20); the input repeats on each such frame. For a Vocab target, fruit is
	    /// checked right away so the +5 rise is caught.
	    /// </summary>
	    private void CheckIfMonkeyNeedsToJump()
	    {
	        if (_currentObject == null) return;
	        
	        if (_needToJump && !test_myPlayer.IsJumping)
	        {
                if (_currentObject.transform.position.z >= 10f && _currentObject.transform.position.z < 20f)
                {
                    if (Application.IsTouchScreen)
                    {
                        SwipePlayer(2);
                    }
                    else
                    {
                        _automation.Controller.SendKey(KeyCode.UpArrow, KeyboardEvent.Changed);
                    }

                    if (_currentObject.ToString().Contains("Vocab"))
                    {
                        CheckFruitCount();
                    }
                }
            }
	    }

	    /// <summary>
	    /// Steers one lane at a time toward the object's x, waiting while the player is still
	    /// moving. When the lanes match, or the x positions are equal, it marks the player in
	    /// position.
	    /// </summary>
	    private void MoveTheMonkey()
	    {
	        if (_playerInPosition) return;
	        if (test_myPlayer.IsMoving) return;
	        
	        _playerX = test_myPlayer.transform.position.x;
	        _playersLane = GetLane(_playerX);
            // Swipe Player +/- 5 pixels

	        if (_objectX < _playerX && _playersLane != _objectsLane)
            {
	            if (Application.IsTouchScreen)
                {
	                SwipePlayer(0);
	                _playerInPosition = false;
	            }
	            else
	            {
	                _automation.Controller.SendKey(KeyCode.LeftArrow, KeyboardEvent.Changed);
	            }
	        }	        
	        else if (_objectX > _playerX && _playersLane != _objectsLane)
	        {                
	            if (Application.IsTouchScreen)
	            {
	                SwipePlayer(1);
	                _playerInPosition = false;
	            }
	            else
	            {
	                _automation.Controller.SendKey(KeyCode.RightArrow, KeyboardEvent.Changed);
	            }
	        }
	        else
	        {
	            _playerInPosition = true;
	        }
	    }

	    /// <summary>
	    /// Takes the next batch only after the current object is passed. It chooses one target from
	    /// the batch and records its position and lane. A Tiki needs no steering, while any other
	    /// target starts steering.
	    /// </summary>
	    private void CheckToDequeueNextSpawnedObjects()
	    {
	        if (_spawnedQueue.Count > 0 && _passedCurrentObject)
	        {
                _spawnedList.Clear();
	            if (_numberOfSpawnedObjectsToDequeue.Count > 0)
                {
                    if (_debug)
                    {
                        _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Dequeue next objects");
                    }
                    _spawnedList = DequeueNextObjects(_numberOfSpawnedObjectsToDequeue[_dequeueIndex]);
	                
		            _dequeueIndex++;
		            if (_spawnedList.Count > 0)
		            {
		                if (_debug)
		                {
		                    foreach (GameObject spawnedGameObject in _spawnedList)
		                    {
		                        _logger.Info($"@@@@@@@@ INFO @@@@@@@@ -    {spawnedGameObject}");
		                    }
		                }

		                _currentObject = GetNextSpawnedObjectToInteractWith(_spawnedList);
		                if (_currentObject != null)
		                {
		                    _objectX           = _currentObject.transform.position.x;
		                    _objectY           = _currentObject.transform.position.y;
		                    _objectZ           = _currentObject.transform.position.z;
		                    _objectsLane       = GetLane(_objectX);
		                    _passedCurrentObject = false;

		                    if (GetCurrentObjectName(_currentObject).Equals("Tiki"))
		                    {
		                        _playerInPosition = true;
		                    }
		                    else
		                    {
		                        _playerInPosition = false;
		                    }
                      
		                    if (_debug)
		                    {
		                        _logger.Info($"@@@@@@@@ INFO @@@@@@@@ - Current Object: {GetCurrentObjectName(_currentObject)} X, Y, Z = {_objectX},{_objectY},{_objectZ}");
		                        _logger.Info($"@@@@@@@@ INFO @@@@@@@@ - Player X = {test_myPlayer.transform.position.x}");
		                    }
		                }
		            }	               
	            }
	        }
	    }

	    /// <summary>
	    /// Runs when the spawner's spawn counter changes. It enqueues each non-null object in
	    /// spawnedObjects and records the list's count as that spawn's batch size: a spawn of 3
	    /// objects makes the next dequeue take 3.
	    /// </summary>
	    private void CheckToQueueNewSpawnedObjects()
	    {
	        // If new spawned objects get created, add them to the queue
	        if (_spawnedCount != test_mySpawner._spawnCnt)
	        {
	            _spawnedCount = test_mySpawner._spawnCnt;
	            foreach (GameObject spawnedGameObject in test_mySpawner.spawnedObjects)
	            {
	                if (spawnedGameObject != null)
	                {
	                    _spawnedQueue.Enqueue(spawnedGameObject);
	                }
	            }
	            // Get number of spawned objects to queue
	            _spawnedTotal = test_mySpawner.spawnedObjects.Count;
	            _numberOfSpawnedObjectsToDequeue.Add(_spawnedTotal);
	        }
	    }

	    /// <summary>
	    /// Picks one object from a batch. The first Vocab (jump) or Tiki (no jump) is returned at
	    /// once. Otherwise fruit wins over other objects and needs no jump; without fruit, the last
	    /// object is taken with a jump. For example, Rock then Fruit gives Fruit, and Rock then
	    /// Stump gives Stump. An empty batch returns the new object created here.
	    /// </summary>
	    private GameObject GetNextSpawnedObjectToInteractWith(List<GameObject> currentSpawnedObjects)
	    {
	        if (_debug)
	        {
	            _logger.Info("@@@@@@@@ INFO @@@@@@@@");
	            _logger.Info($"@@@@@@@@ INFO @@@@@@@@ - List of {currentSpawnedObjects.Count} next spawned object");
	            foreach (GameObject spawnedGameObject in currentSpawnedObjects)
	            {
	                _logger.Info($"@@@@@@@@ INFO @@@@@@@@ -    {spawnedGameObject}");
	            }
	        }

	        GameObject nextObject = new GameObject();
	        bool onlyFruit = false;
	        foreach (GameObject gameObject in currentSpawnedObjects)
	        {
                // Currently Monkey only interacts with one object even when the spawner creates multiple
                // Order of Preference, but this time is based on how it spawns so a vocab word will not come up against the monkey so
                // so we only really need this for fruit vs. rock/stump
	            if (gameObject.ToString().Contains("Vocab"))
	            {
                    _needToJump = true;
                    return gameObject;
	            }
	            if (gameObject.ToString().Contains("Tiki"))
	            {
	                _needToJump = false;
	                return gameObject;
	            }
	            if (gameObject.ToString().Contains("Fruit"))
	            {
	                _needToJump = false;
	                nextObject = gameObject;
	                onlyFruit  = true;
	            } 
	            else if (!onlyFruit)
	            {
	                _needToJump = true;
	                nextObject = gameObject;
	            }
	        }
	        return nextObject;
	    }

	    /// <summary>
	    /// Takes up to nextSpawnedTotal objects and returns fewer if the queue runs out.
	    /// </summary>
	    private List<GameObject> DequeueNextObjects(int nextSpawnedTotal)
	    {
	        List<GameObject> nextSpawnedObjects = new List<GameObject>();
	        for (int b = 0; b < nextSpawnedTotal; b++)
	        {
	            if (_spawnedQueue.Count > 0)
	            {
	                nextSpawnedObjects.Add(_spawnedQueue.Dequeue());
	            }
	        }
            return nextSpawnedObjects;
	    }

	    /// <summary>
	    /// Works over several frames. With no click in progress, it sets the end point
	    /// SwipeDistance from the start (0 left, 1 right, 2 lowers Y) and starts a click at the
	    /// start point. While the click is in progress, WalkToPoint moves toward the end point.
	    /// Once it reports arrival, the button is released, the player is marked in position, and
	    /// the start point is recaptured.
	    /// </summary>
	    private void SwipePlayer(int direction)
	    {
	        if (_automation.Controller.IsProcessingClick)
	        {
	            if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint))
	            {
	                _automation.Controller.ReleaseMouseButton(Imagine.Interface.Enum.Automation.MouseButton.Left, true);
	                _playerInPosition = true;
	                GetBeginPoint();
	            }
            }
	        else
	        {
	            switch (direction)
	            {
	                case 0: // LEFT
	                    _endPoint = _beginPoint;
	                    _endPoint.X -= SwipeDistance;
	                    break;
	                case 1: // RIGHT
	                    _endPoint = _beginPoint;
	                    _endPoint.X += SwipeDistance;
	                    break;
	                case 2: // TOP
	                    _endPoint = _beginPoint;
	                    _endPoint.Y -= SwipeDistance;
                        break;
	            }
	            _automation.Controller.ClickOnPoint(_beginPoint);
	        }
	    }

	    /// <summary>
	    /// Translates the player's world position to a screen point and adds OffsetY to Y; a player
	    /// at (400, 300) starts swipes at (400, 500).
	    /// </summary>
	    private void GetBeginPoint()
	    {
	        _beginPoint = Translator.ToPoint(test_myPlayer.transform.position);
            _beginPoint.Y += OffsetY;
	    }

	    /// <summary>
	    /// Classifies by substring of the object's ToString, checked in the order Fruit, Vocab,
	    /// Stump, Rock, Tiki; the first match wins.
	    /// </summary>
	    private string GetCurrentObjectName(GameObject currentObject)
	    {
            if (currentObject.ToString().Contains("Fruit"))
            {
                return "Fruit";
            }
            if (currentObject.ToString().Contains("Vocab"))
            {
                return "Vocab";
            }
            if (currentObject.ToString().Contains("Stump"))
            {
                return "Stump";
            }
            if (currentObject.ToString().Contains("Rock"))
            {
                return "Rock";
            }
            if (currentObject.ToString().Contains("Tiki"))
            {
                return "Tiki";
            }
            return $"Unknown: {currentObject}";
	    }

	    [State(4)] public void CheckState4()
        {
            // Runs the base check state with no extra automation checks.
            _automation.EmptyAutomationState(Check_State4, StateManager.State, StateManager.Interaction);
        }

	    [State(5)] public void FinishState5()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				_currentInteraction = StateManager.Interaction;
				try { Fin_State5(); }
				catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

			    switch (_currentInteraction)
			    {
			        case 0: // Verify flow
			        {
			            _automation.VerifyFlow(StateManager.State, _currentInteraction);
			            break;
			        }
			        case 4: // let's go at the end of a run
			        {
			            // First arrival posts the result; later arrivals hand control back through
			            // AutomationLetsGo.
			            if (!_posted)
			            {
			                _passed = _automation.VerifyFlowAtEnd(_passed);

			                _posted = true;
			                _automation.PostFinalResult(_passed);
			                _logger.Info($"Final result: {_passed} TestMode: {_automation.TestMode} Dataset: {DataSet}");
			            }
			            else
			            {
			                _automation.AutomationLetsGo(this);
			            }
			            break;
			        }
			    }
			}
			catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
		}

        [State(StateLabel.RewardScreenState)] public void RewardScreenState()
        {
            if (_automation.CheckToEndActivity()) 
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // Unlike the other states, a failure here also posts a failing result at once.
                try { base.RewardScreenState(); }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 43:
                        {
                            _automation.AutomationLetsGo(this);
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                _automation.PostFinalResult(false);
            }
        }

        #endregion

        #region Flow

        // Intro State1.0 
        // Question State2.0
        // Run State3.0
	    // Check State4.0 
        // Final State5.0

        private void SetFlow()
		{
			// Keys match the interaction-0 VerifyFlow calls in states 2, 3 and 5; states 1 and 4
			// go through EmptyAutomationState.
			_automation.Flow.Add($"{1}.0", false);
			_automation.Flow.Add($"{2}.0", false);
			_automation.Flow.Add($"{3}.0", false);
			_automation.Flow.Add($"{4}.0", false);
            _automation.Flow.Add($"{5}.0", false);
        }
		#endregion
	}
}
