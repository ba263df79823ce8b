/*
 * Keeps the attached button clickable except while the game is ended, celebrating a high score,
 * launched or paused. The Button is fetched once injection has finished.
 */
using Imagine.Mercury.MazelCannon;
using UnityEngine;
using UnityEngine.UI;
using Zenject;


public class StoreButtonStates : MonoBehaviour
{
	[Inject]Game _game;
	Button _button;
	
	[PostInject]
	void ManualInjection()
	{
		_button = GetComponent<Button>();
	}
	
    void Update()
    {
		if(_game.State == GameState.Ended ||
			_game.State == GameState.HighScoreCelebration ||
			_game.State == GameState.Launched ||
			_game.State == GameState.Paused)
		{
			_button.interactable = false;
		}
		else
		{
			_button.interactable = true;
		}
    }
}
