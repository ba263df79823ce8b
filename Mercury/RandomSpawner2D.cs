/*
 * Spawns random prefabs at random spots in a rectangle around the object. Update accumulates time,
 * ShouldSpawn rolls a random chance once every SpawnCheckTime seconds, and Spawn creates a random
 * entry of ObjectsToSpawn through the injected instantiator and positions it. IsSpawning, set on
 * Start and switched by StartSpawning and StopSpawning, gates each roll.
 */
using Imagine.Interface;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class RandomSpawner2D : MonoBehaviour
    {
        [Inject]
        private Imagine.Interface.IInstantiator _instantiator;

        public GameObject[] ObjectsToSpawn;

        public float Width = 8.0f;
        public float Height = 4.0f;

        public float SpawnCheckTime = 0.25f;
        public float SpawnProbability = 0.25f;

        public float XOffset;
        public float YOffset;

        private float _timer;

        public bool IsSpawning { get; private set; }

        private void Start()
        {
            IsSpawning = true;
        }

        private void Update()
        {
            _timer += Time.deltaTime;

            if (ShouldSpawn())
            {
                Spawn();
            }
        }

        public void StartSpawning()
        {
            IsSpawning = true;
            // Resetting the timer puts the first roll a full check interval after the restart.
            _timer = 0.0f;
        }

        public void StopSpawning()
        {
            IsSpawning = false;
        }

        private void Spawn()
        {
            // The spawn area is Width by Height, centred on the object and shifted by the offsets;
            // e.g. Width 8 gives x from -4 to 4.
            float x = Random.Range(-Width / 2.0f, Width / 2.0f);
            float y = Random.Range(-Height / 2.0f, Height / 2.0f);

            // The integer overload of Random.Range excludes its maximum, so z stays within the
            // array's indices.
            int z = Random.Range(0, ObjectsToSpawn.Length);

            Vector3 position =
                new Vector3(transform.position.x + x + XOffset,
                            transform.position.y + y + YOffset,
                            transform.position.z);

            GameObject go = _instantiator.Instantiate(ObjectsToSpawn[z]);
            go.transform.position = position;
        }

        private bool ShouldSpawn()
        {
            // The timer resets on every check, even when the roll fails or spawning is off. With
            // the defaults, a 25% chance comes up about every quarter second.
            if (_timer > SpawnCheckTime)
            {
                _timer = 0.0f;

                float result = Random.Range(0.0f, 1.0f);

                if (result < SpawnProbability && IsSpawning)
                {
                    return true;
                }
            }

            return false;
        }

        private void OnDrawGizmosSelected()
        {
            Vector3 pos = transform.position;

            // Each corner lies Width and Height from the centre, so the drawn box measures 2×Width
            // by 2×Height, e.g. 16 by 8 with the defaults.
            Vector3 topLeft = new Vector3(pos.x - Width + XOffset, pos.y + Height + YOffset, pos.z);
            Vector3 topRight = new Vector3(pos.x + Width + XOffset, pos.y + Height + YOffset, pos.z);
            Vector3 bottomLeft = new Vector3(pos.x - Width + XOffset, pos.y - Height + YOffset, pos.z);
            Vector3 bottomRight = new Vector3(pos.x + Width + XOffset, pos.y - Height + YOffset, pos.z);

            Gizmos.DrawLine(topLeft, topRight);
            Gizmos.DrawLine(topLeft, bottomLeft);
            Gizmos.DrawLine(bottomLeft, bottomRight);
            Gizmos.DrawLine(topRight, bottomRight);
        }
    }
}
