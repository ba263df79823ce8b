/*
 * Drives the monkey's run animation from the game's speed level. On each level change the RunCycle
 * clip is cross-faded in and its playback speed comes from a table, extended past the table's end.
 * Freeze and unfreeze events on the activity switch the Animation component off and on.
 */
using Imagine.Activities;
using Imagine.Activities.MouseTutorial;
using UnityEngine;
using Zenject;

namespace Imagine.Activities.MouseTutorial
{
public class MonkeyController : MonoBehaviour {

    [Inject]
    private MouseTutorialGame _game;

    [Inject] 
    private Activity _activity;
    
    private Animation _animation;

    private float[] _monkeySpeeds = new float[] {0, 0.25f, 0.75f, 1.25f, 2f, 2.5f, 3.0f};

    public void Start()
    {
        _game.SpeedLevelChanged += SpeedLevelChanged;
        _animation = GetComponent<Animation>();
        // The clip stays frozen until the first speed level change sets a real speed.
        _animation["RunCycle"].speed = 0;

        ((MouseTutorial)_activity).FreezeMonkey += () => _animation.enabled = false;
        ((MouseTutorial)_activity).UnFreezeMonkey += () => _animation.enabled = true;
    }
    
    private void SpeedLevelChanged()
    {
        _animation.CrossFade("RunCycle");
        if (_game.SpeedLevel < _monkeySpeeds.Length)
        {
            _animation["RunCycle"].speed = _monkeySpeeds[_game.SpeedLevel];
        }
        else
        {
            // Each level past the table adds 0.5 to its last entry: level 7 gives 3.0 + 0.5 × 1 =
            // 3.5, and level 8 gives 4.0.
            _animation["RunCycle"].speed = _monkeySpeeds[_monkeySpeeds.Length - 1] + 0.5f*(_game.SpeedLevel-_monkeySpeeds.Length+1);
        }
            
    }
}
}
