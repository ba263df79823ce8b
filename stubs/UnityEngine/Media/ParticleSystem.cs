// Stand-in for the game engine's ParticleSystem: headless, written from the callers. No particles are made
// (nothing is drawn); a played system counts as playing for its duration, or until stopped when it loops.
namespace UnityEngine
{
    // As in the engine, a particle system comes with its renderer.
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Color32 color { get; set; }
        }

        private bool _running;
        private bool _paused;
        private float _elapsed;
        private float _startTime;

        /// <summary>The engine's defaults: five seconds, looping.</summary>
        private const float Duration = 5f;
        private const bool Loop = true;

        public bool enableEmission { get; set; } = true;

        public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);

        public int particleCount
        {
            get { return 0; }
        }

        private float Elapsed
        {
            get { return _running && !_paused ? _elapsed + (Time.time - _startTime) : _elapsed; }
        }

        public bool isPlaying
        {
            get { return _running && !_paused && (Loop || Elapsed < Duration); }
        }

        public bool isPaused
        {
            get { return _running && _paused; }
        }

        internal override void OnAwakeInternal()
        {
            // Systems play on awake, as the engine's default is.
            Play();
        }

        public void Play()
        {
            if (_paused)
            {
                _paused = false;
                _startTime = Time.time;
                return;
            }
            if (!isPlaying)
            {
                _elapsed = 0f;
                _startTime = Time.time;
                _running = true;
            }
        }

        /// <summary>
        /// With withChildren the particle systems below this one start too.
        /// </summary>
        public void Play(bool withChildren)
        {
            Play();
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    if (child != this)
                    {
                        child.Play();
                    }
                }
            }
        }

        public void Stop()
        {
            _running = false;
            _paused = false;
            _elapsed = 0f;
        }

        public void Pause()
        {
            if (_running && !_paused)
            {
                _elapsed = Elapsed;
                _paused = true;
            }
        }

        public void Clear()
        {
        }

        public bool IsAlive(bool withChildren)
        {
            if (isPlaying || isPaused)
            {
                return true;
            }
            if (withChildren && gameObject != null)
            {
                foreach (ParticleSystem child in gameObject.GetComponentsInChildren<ParticleSystem>())
                {
                    if (child != this && (child.isPlaying || child.isPaused))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public int GetParticles(Particle[] particles)
        {
            return 0;
        }

        public void SetParticles(Particle[] particles, int size)
        {
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
