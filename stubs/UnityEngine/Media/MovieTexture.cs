// Stand-in for the game engine's MovieTexture: headless, written from the callers.
// No video can be shown; a played movie counts as playing until its duration (the length of its sound
// track, when one could be read) has passed in engine time.
namespace UnityEngine
{
    public sealed class MovieTexture : Texture
    {
        private readonly AudioClip _audioClip;
        private bool _running;
        private float _position;
        private float _runStartTime;

        internal MovieTexture(string name, AudioClip audioClip)
        {
            this.name = name;
            _audioClip = audioClip;
        }

        public AudioClip audioClip
        {
            get { return _audioClip; }
        }

        /// <summary>Seconds; -1 when the length is not known.</summary>
        public float duration
        {
            get { return _audioClip != null ? _audioClip.length : -1f; }
        }

        public bool isReadyToPlay
        {
            get { return true; }
        }

        public bool loop { get; set; }

        private float Position
        {
            get { return _running ? _position + (Time.time - _runStartTime) : _position; }
        }

        public bool isPlaying
        {
            get { return _running && (loop || duration < 0f || Position < duration); }
        }

        public void Play()
        {
            if (_running && !isPlaying)
            {
                _position = 0f;
            }
            if (!_running)
            {
                _running = true;
                _runStartTime = Time.time;
            }
        }

        public void Pause()
        {
            if (_running)
            {
                _position = Position;
                _running = false;
            }
        }

        public void Stop()
        {
            _running = false;
            _position = 0f;
        }
    }
}
