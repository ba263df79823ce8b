/*
 * Tracks every registered AudioSource and remembers which ones act as dialog, music and ambient,
 * pausing and resuming all of them as an IPauseable. When the event bus reports the play-audio
 * button, it plays the dialog source and drops every other registered source to 0.75 volume.
 * Update, driven by a MonoBehaviour hook, restores full volume once the dialog stops. The
 * role-specific methods use the dialog, music and ambient fields directly, so a source of that
 * type must be registered before they are called. Dispose unsubscribes from the event bus.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;
using UnityEngine;

namespace Imagine.Mercury
{
    public class  AudioSourceManager : IDisposable, IAudioSourceManager, IMonoBehaviourHookReceiver, IPauseable
    {
        private readonly IEventBus _eventBus;
        private AudioSource _dialog;
        private AudioSource _music;
        private AudioSource _ambient;
        private bool _ducking;
        private List<AudioSourceInfo> _audioSources = new List<AudioSourceInfo>();
        private Imagine.Interface.Framework.ILogger _logger;

        public AudioSourceManager(IEventBus eventBus, IPauseableManager pauseableManager, Imagine.Interface.Framework.ILogger logger)
        {
            _logger = logger;
            _eventBus = eventBus;
            pauseableManager.Register(this);

            _eventBus.OnPlayAudioButtonPressed += PlayAudioButtonPressed;
        }

        public void RegisterAudioSource(AudioSource audioSource, AudioSourceType type)
        {
            // Every source enters the list whatever its type, so pausing and ducking cover all of
            // them; registering a second source of the same type replaces the role field but
            // leaves the first in the list.
            _audioSources.Add(new AudioSourceInfo(audioSource, audioSource.time, false));
            if (type == AudioSourceType.InfoDialog)
            {
                _dialog = audioSource;
            } 
            
            if (type == AudioSourceType.Music)
            {
                _music = audioSource;
            } 
                
            if (type == AudioSourceType.Ambient)
            {
                _ambient = audioSource;
            }
        }
        
        public void Pause() 
        {
            for (int i = 0; i < _audioSources.Count; i++)
            {
                // Only sources with a clip that are actually playing are marked, and each one
                // records its playback position for Unpause.
                if (_audioSources[i].AudioSource.clip != null && _audioSources[i].AudioSource.isPlaying)
                {
                    _audioSources[i].AudioSource.Pause();
                    _audioSources[i].PausedTime = _audioSources[i].AudioSource.time;
                    _audioSources[i].WasPlaying = true;
                }
            }
        }

        public void Unpause()
        {
            for (int i = 0; i < _audioSources.Count; i++)
            {
                if (_audioSources[i].AudioSource.clip != null && _audioSources[i].WasPlaying)
                {
                    // Playback restarts and then jumps to the saved position; clearing the saved
                    // state stops a second Unpause from restarting the source.
                    _audioSources[i].AudioSource.Play();
                    _audioSources[i].AudioSource.time = _audioSources[i].PausedTime;
                    _audioSources[i].PausedTime = 0f;
                    _audioSources[i].WasPlaying = false;
                }
            }
        }

        public void DuckingOn()
        {
            if (_audioSources == null)
            {
                _logger.Error("AudioSources is null, can't perform ducking.");
                return;
            }

            if (_audioSources.Count > 0)
            {
                // The flag is set only when there is something to duck, so Update restores volumes
                // only after a real duck.
                _ducking = true;
            }
            else
            {
                return;
            }

            for (int i = 0; i < _audioSources.Count; i++)
            {
                if (_audioSources[i] == null)
                {
                    _logger.Error("The " + i + "th AudioSources is null.");
                    continue;
                }
                
                // The dialog source is skipped so it keeps its own volume while everything else
                // drops to 0.75.
                if (_audioSources[i].AudioSource != null && _audioSources[i].AudioSource != _dialog)
                {
                    _audioSources[i].AudioSource.volume = .75f;
                }
            }
        }
        
        public void MusicStart(AudioClip music)
        {
            // Requires a source registered as Music; before that, _music is null.
            _music.clip = music;
            _music.volume = .75f;
            _music.loop = true;
            _music.Play();
        }

        public void MusicClear()
        {
            // With no clip, Pause and Unpause skip this source, since both require a clip.
            _music.clip = null;
        }
        
        public void AmbientStart(AudioClip ambient)
        {
            _ambient.clip = ambient;
            _ambient.loop = true;
            _ambient.Play();
        }
        
        public void AmbientClear()
        {
            _ambient.clip = null;
        }

        private void DuckingOff()
        {
            for (int i = 0; i < _audioSources.Count; i++)
            {
                // Every source goes to 1, including music that MusicStart set to 0.75, so music
                // ends at full volume after a duck.
                _audioSources[i].AudioSource.volume = 1;
            }
        }

        private void PlayAudioButtonPressed(object sender, EventArgs e)
        {           
            _dialog.Play();
            DuckingOn();
        }

        public void Update()
        {
            // Checked every frame; clearing the flag makes the restore run once per duck.
            if (_ducking && !_dialog.isPlaying)
            {
                DuckingOff();
                _ducking = false;
            }
        }

        public void Dispose()
        {
            _eventBus.OnPlayAudioButtonPressed -= PlayAudioButtonPressed;
        }

        /// <summary>
        /// These hook callbacks are empty; only Update and Dispose do work here.
        /// </summary>
        public void OnClick() {}
        public void OnPress() {}
        public void OnRelease() {}
        public void OnMouseDrag() {}
        public void OnTriggerEnter(Collider other) {}
        public void OnTriggerExit(Collider other) {}
        public void OnTriggerStay(Collider other) {}
        public void OnCollisionEnter(Collision collision) {}
        public void OnCollisionExit(Collision collision) {}
        public void OnCollisionStay(Collision collision) {}
        public void OnDrawGizmosSelected() {}
        
        /// <summary>
        /// Per-source pause state: the saved position and whether the source was playing when
        /// paused.
        /// </summary>
        private class AudioSourceInfo
        {
            public AudioSourceInfo(AudioSource audioSource, float pausedTime, bool wasPlaying)
            {
                AudioSource = audioSource;
                PausedTime = pausedTime;
                WasPlaying = wasPlaying;
            }
            
            public AudioSource AudioSource { get; set; }
            public float PausedTime { get; set; }
            public bool WasPlaying { get; set; }
        }
    }
}
