/*
 * Holds the state and score of the fruit-launching tutorial and announces changes through events.
 * Collecting a fruit after PreGame raises the speed level, counts toward FruitsRequiredToWin and
 * enters a celebration state. Update waits for the celebration to finish, then returns to picking
 * fruit or, once won, notifies the activity and shows the end screen. A run of consecutive misses
 * lowers the speed level.
 */
using System;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Manager;
using Imagine.Mercury;
using UnityEngine;
using Zenject;
using Imagine.Activities.MouseTutorial;
using QuaviTix.Extensions;

namespace Imagine.Activities.MouseTutorial
{
public class MouseTutorialGame : MonoBehaviour, IMouseTutorialGameManager
{

	public event Action TotalFruitCollectedChanged;
    public event Action SpeedLevelChanged;
    private event Action _gameStateChanged;
    /// <summary>
    /// Adding a handler also invokes it at once, so a new subscriber sees the current state without
    /// waiting for the next change.
    /// </summary>
    public event Action GameStateChanged
    {
        add
        {
            _gameStateChanged += value;
            value?.Invoke();
        }
        remove
        {
            _gameStateChanged -= value;
        }
    }
    public event Action OnReset;

    private int _consecutiveFruitsMissed = 0;

    /// <summary>
    /// Consecutive misses needed before speed drops: 3 below level 2, otherwise equal to the level.
    /// For example, level 4 needs 4 misses in a row.
    /// </summary>
    private int _missesNeededToDecreaseSpeed
    {
        get
        {
            if (SpeedLevel < 2)
            {
                return 3;
            }
            else
            {
                return SpeedLevel;
            }
        }
    }

    [Inject]
	private ICelebration _celebration;

    [Inject] 
    private Activity _activity;

    [Inject]
    private IPauseableManager _pauseManager;

    [Inject] 
    private IPauseManager _frameworkPauseManager;
    
    
    private GameState _state;
	public GameState State
	{
		get { return _state; }
		set
		{
			_state = value;

		    _gameStateChanged.RaiseAction();		    

		    Debug.Log("Game State: " + _state);
		}
	}

	public int TotalFruitCollected { get; private set; }

    private int _totalFruitMissed = 0;

	public int MakeCount { get { return TotalFruitCollected; } }
	public int MissCount { get { return _totalFruitMissed; } }

    private int _speedLevel;


	public void StartGame()
	{
        State = GameState.PickingFruitAndLaunching;

	    // Framework pause and resume reach the pauseable manager only after this point, so pausing
	    // before the game starts is not forwarded.
	    _frameworkPauseManager.Paused += (s, e) => _pauseManager.Pause();
        _frameworkPauseManager.Resumed += (s, e) => _pauseManager.Unpause();
	}

	public int FruitsRequiredToWin { get; set; }
	public bool GameWon { get; private set; }

    public int SpeedLevel
    {
        get { return _speedLevel; }
        private set
        {
            _speedLevel = value;
            SpeedLevelChanged.RaiseAction();
        }
    }

    public void Start()
	{
        State = GameState.PreGame;
		FruitsRequiredToWin = 6;
    }


	public void Update()
	{
		// Only the celebration state needs polling. The state changes on the first frame after the
		// celebration reports it has finished.
		if(State == GameState.CelebrateFuitCollection)
		{
			if(_celebration.IsCelebrating == false)
			{
				if(GameWon)
				{
					((MouseTutorial) _activity).GameWon();
					State = GameState.EndScreen;
				}
				else
				{
					State = GameState.PickingFruitAndLaunching;
				}
			}
		}
	}

	public void Reset()
	{
		GameWon = false;
	    // Setting SpeedLevel raises SpeedLevelChanged, which returns the monkey's speed and
	    // animation to level 0.
	    SpeedLevel = 0;
		TotalFruitCollected = 0;
		TotalFruitCollectedChanged.RaiseAction();
		State = GameState.PickingFruitAndLaunching;
	    OnReset.RaiseAction();
	}



	public void FruitCollected()
	{
		if(GameWon == false)
		{
		    _consecutiveFruitsMissed = 0;
			// The count rises even in PreGame, but the speed increase, the win check and the
			// celebration happen only after PreGame.
			TotalFruitCollected++;
			
			if(State != GameState.PreGame)
			{
			    SpeedLevel++;
				TotalFruitCollectedChanged.RaiseAction();
				if(TotalFruitCollected >= FruitsRequiredToWin)
				{
					// With FruitsRequiredToWin at 6, the sixth fruit sets GameWon. The outer check
					// then ignores any later calls.
					GameWon = true;
				}

				State = GameState.CelebrateFuitCollection;
				_celebration.DoCelebration();
			}
		}
	}

	

	public void FruitMissed()
	{
		_totalFruitMissed++;
	    _consecutiveFruitsMissed++;
        // At level 4 the fourth miss in a row drops the level to 3 and restarts the run. At level
        // 0 the run restarts but the level stays at 0.
        if(_consecutiveFruitsMissed >= _missesNeededToDecreaseSpeed)
	    {
            _consecutiveFruitsMissed = 0;
            if (SpeedLevel > 0)
            {
                SpeedLevel--;
            }
	    }
	    State = GameState.PickingFruitAndLaunching;
	}
}


/// <summary>
/// Event data carrying the GameState being entered.
/// </summary>
public class MouseTutorialStateEventArgs : EventArgs
{
	public MouseTutorialStateEventArgs(GameState state)
	{
		NewState = state;
	}


	public GameState NewState { get; private set; }
}
}
