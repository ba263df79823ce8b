/*
 * Moves the monkey back and forth along its local x axis while the game is not won, and reverses
 * direction once it is outside MIN_X..MAX_X. The step comes from a table indexed by the game's
 * speed level and changes only when SpeedLevelChanged fires, so it is 0 until then.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Activities.MouseTutorial
{
public class MonkeyMovement : MonoBehaviour {

    public const float MIN_X = -2f;
    public const float MAX_X = 8f;

    [Inject]
    private MouseTutorialGame _game;

    private float _speed;
    private int _direction = -1;

    private float[] _monkeySpeeds = new float[] {0, .005f, 0.015f, .025f, .05f , 0.06f, 0.075f};
    
    public void Start()
    {
        _game.SpeedLevelChanged += SpeedLevelChanged;
    }

    public void Update()
    {
        if(_game.GameWon == false)
        {
            // The step is added once per frame rather than scaled by Time.deltaTime.
            transform.localPosition = new Vector3(transform.localPosition.x + _direction * _speed,
                                                   transform.localPosition.y, transform.localPosition.z);

            // The check runs after the move, so the monkey can pass a bound by up to one step
            // before it turns.
            if (transform.localPosition.x > MAX_X || transform.localPosition.x < MIN_X)
            {
                _direction *= -1;
            }
        }
    }


    private void SpeedLevelChanged()
    {
        if (_game.SpeedLevel < _monkeySpeeds.Length)
        {
            _speed = _monkeySpeeds[_game.SpeedLevel];
        }
        else
        {
            // Each level past the table adds 0.005: level 7 gives 0.075 + 0.005 = 0.08.
            _speed = _monkeySpeeds[_monkeySpeeds.Length - 1] + 0.005f * (_game.SpeedLevel - _monkeySpeeds.Length + 1);
        }       
    }

}
}
