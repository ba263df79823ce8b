/*
 * Drives the RandomSpawner2D on the same object from Game state. It spawns only while Launched,
 * and its probability is the starting probability scaled by current speed: horizontal speed
 * against MaxXSpeed, or vertical speed against 120. It can also track the player's height.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class CloudSpawnerController : MonoBehaviour
    {
        [Inject]
        private Game _game;

        public Transform Player;
        public bool AdjustHeight;
        public Direction Direction;
        private RandomSpawner2D _spawner;
        private bool _initialized;
        private float _baseProbability;

        private void Start()
        {
            _initialized = true;
            _spawner = GetComponent<RandomSpawner2D>();
            // Captured once so the scaling never compounds across frames.
            _baseProbability = _spawner.SpawnProbability;
        }

        private void Update()
        {
            if( !_initialized )
            {
                return;
            }

            if( AdjustHeight )
            {
                float height = Player.position.y;
                // Never lower than the spawner's Height plus 2.
                height = Mathf.Max( height, _spawner.Height + 2f );
                transform.position = new Vector3( transform.position.x, height, transform.position.z  );
            }
            if(_game.State == GameState.Launched && !_spawner.IsSpawning)
            {
                _spawner.StartSpawning();
            }
            if(_game.State != GameState.Launched && _spawner.IsSpawning)
            {
                _spawner.StopSpawning();
            }

            if( Direction == Direction.Horizontal)
            {
                float multiplier = _game.SpeedX / _game.MaxXSpeed;
                // At half of MaxXSpeed, a base probability of 0.2 becomes 0.1.
                _spawner.SpawnProbability = multiplier * _baseProbability;
            } 
            else
            {
                float multiplier = _game.SpeedY / 120f;
                _spawner.SpawnProbability = multiplier * _baseProbability;
            }
        }
    }
}
