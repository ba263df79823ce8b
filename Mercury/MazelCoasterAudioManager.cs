/*
 * Plays three audio layers (background music, a looping ambient track, and the clip of whichever
 * track piece the track manager reports as playing) and switches between a scene listener and a
 * cart listener as riding starts or ends or the camera button is pressed. Start attaches every
 * event handler, so none of these reactions happen before it runs. Pause and Unpause act on all
 * three sources together. DuckingOn lowers their volumes and passes DuckingOff to a timer, which
 * puts back the base levels.
 */
using QuaviTix;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class MazelCoasterAudioManager : MonoBehaviour, IDuckingManager, IPauseable
    {
        [Inject]
        private ITrackManager _trackManager;
        
        [Inject]
        private ICameraManager _cameraManager;

        [Inject]
        private ICameraTrigger _cameraTrigger;

        [Inject]
        private IPauseableManager _pauseableManager;
        
        [Inject]
        private ITimerFactory _timerFactory;
        
        /// <summary>
        /// Base volumes, which DuckingOff restores exactly, so changing one changes both the
        /// starting level and the level after ducking ends.
        /// </summary>
        private const float TRACK_PIECE_VOLUME = 1.0f;
        private const float BACKROUND_MUSIC_VOLUME = 0.2f;
        private const float AMBIENT_TRACK_VOLUME = 0.5f;
        private const float DUCKING_LEVEL = 0.7f;

        public AudioListener SceneListener;
        public AudioListener CartListener;

        public AudioSource TrackPieceAudioSource;
        public AudioSource BackgroundMusicAudioSource;
        public AudioSource AmbientTrackAudioSource;

        public AudioClip BackgroundMusicAudioClip;
        public AudioClip AmbientTrackAudioClip;

        
        
        // Use this for initialization
        public void Start()
        {
            // Registering lets the pauseable manager call Pause and Unpause on this component.
            _pauseableManager.Register(this);
            
            _trackManager.NewPiecePlaying += NewPiecePlaying;
            
            // Starting a ride selects the cart listener, while completing or stopping it returns
            // to the scene listener, so the two are never enabled together by these handlers.
            _trackManager.StartedRiding += EnableCartListener;
            _trackManager.CompletedRiding += EnableSceneListener;
            _trackManager.StoppedRiding += EnableSceneListener;

            _cameraTrigger.CameraButtonPressed += CameraButtonPressed;

            BackgroundMusicAudioSource.clip = BackgroundMusicAudioClip;
            BackgroundMusicAudioSource.volume = BACKROUND_MUSIC_VOLUME;
            BackgroundMusicAudioSource.Play();

            AmbientTrackAudioSource.clip = AmbientTrackAudioClip;
            AmbientTrackAudioSource.volume = AMBIENT_TRACK_VOLUME;
            AmbientTrackAudioSource.loop = true;
            AmbientTrackAudioSource.Play();

            TrackPieceAudioSource.volume = TRACK_PIECE_VOLUME;
        }

        private void NewPiecePlaying()
        {
            // With no current piece, the previous clip stays assigned and nothing new is played.
            if (_trackManager.CurrentTrackPiece == null) return;

            TrackPieceAudioSource.clip = _trackManager.CurrentTrackPiece.AudioClip;
            TrackPieceAudioSource.Play();
        }

        private void EnableSceneListener()
        {
            SceneListener.enabled = true;
            CartListener.enabled = false;
        }

        private void EnableCartListener()
        {
            SceneListener.enabled = false;
            CartListener.enabled = true;
        }

        private void CameraButtonPressed()
        {
            // Camera states other than these two leave the listeners as they are.
            switch (_cameraManager.CameraState)
            {
                case MazelCoasterCameraState.Follow: EnableSceneListener();
                    break;
                case MazelCoasterCameraState.OverTheShoulder: EnableCartListener();
                    break;
            }
        }
        
        // Pauseable interface methods

        public void Pause()
        {
            TrackPieceAudioSource.Pause();
            BackgroundMusicAudioSource.Pause();
            AmbientTrackAudioSource.Pause();
        }

        public void Unpause()
        {
            TrackPieceAudioSource.UnPause();        
            BackgroundMusicAudioSource.UnPause();
            AmbientTrackAudioSource.UnPause();
        }

        // Ducking methods
        
        public void DuckingOn(float interval)
        {
            // The track piece drops to the fixed level 0.7, while the other two are scaled by 0.7,
            // so 0.2 becomes 0.14 and 0.5 becomes 0.35.
            TrackPieceAudioSource.volume = DUCKING_LEVEL;
            BackgroundMusicAudioSource.volume = BACKROUND_MUSIC_VOLUME * 0.7f;
            AmbientTrackAudioSource.volume = AMBIENT_TRACK_VOLUME * 0.7f;

            // DuckingOff is handed to the timer factory with the given interval, so the base
            // volumes come back when that timer fires.
            _timerFactory.Create(DuckingOff, interval, false, true);
        }

        public void DuckingOff()
        {
            TrackPieceAudioSource.volume = TRACK_PIECE_VOLUME;
            BackgroundMusicAudioSource.volume = BACKROUND_MUSIC_VOLUME;
            AmbientTrackAudioSource.volume = AMBIENT_TRACK_VOLUME;
        }
    }

}
