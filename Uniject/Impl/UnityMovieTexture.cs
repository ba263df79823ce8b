using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    /// <summary>
    /// Wraps a MovieTexture with its audio clip; takeOwnership decides whether the native texture
    /// is destroyed with this object.
    /// </summary>
    public class UnityMovieTexture : UnityTexture, IMovieTexture
    {

        private readonly UnityEngine.MovieTexture _movieTexture;
        private readonly UnityEngine.AudioClip _audioClip;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnityMovieTexture"/> class.
        /// If takeOwnership is true, the native texture 
        /// object is destroyed when this object is destroyed.
        /// When assetBased is true, unity is assumed to own the underlying resources.
        /// </summary>        
        public UnityMovieTexture(MovieTexture texture, AudioClip audioClip, bool takeOwnership = true, bool assetBased = false) : base(texture)
        {
            _movieTexture = texture;            
            _audioClip = audioClip;
            WeOwnTexture = takeOwnership;
            IsAssetBased = assetBased;
        }

        public bool IsAssetBased { get; private set; }

        public AudioClip AudioClip
        {
            get { return _audioClip; }
        }

        /// <summary>
        ///  The duration of the movie, in seconds.
        /// </summary>
        public float Duration
        {
            get { return _movieTexture.duration; }
        }

        public bool IsPlaying
        {
            get
            {
                return _movieTexture != null && _movieTexture.isPlaying;
            }
        }

        public bool IsReadyToPlay
        {
            get
            {
                // Ready only when there is an audio clip and it is either empty (0 samples) or
                // ready; a null clip means never ready.
                return _movieTexture != null &&
                         _movieTexture.isReadyToPlay &&
                         (_audioClip != null && (_audioClip.samples == 0 || _audioClip.isReadyToPlay));
            }
        }

        public bool Loop
        {
            get { return _movieTexture.loop; }
            set { _movieTexture.loop = value; }
        }

        public void Pause()
        {
            _movieTexture.Pause();
        }

        public void Play()
        {
            _movieTexture.Play();
        }

        public new void Stop()
        {
            _movieTexture.Stop();
        }

        public bool Disposed
        {
            get { return _movieTexture == null; }
        }
    }
}
