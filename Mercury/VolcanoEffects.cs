/*
 * Cycles a volcano between dormant and erupting particle sets on a timer driven by Update. Each
 * eruption lasts 6 seconds and each idle phase 30 seconds. An about-to-erupt event and the
 * eruption sound go out 3 seconds before each eruption. Cycling runs only while _effectsRunning is
 * set: it is stopped at construction, while an item is being placed, on Pause and on Dispose.
 * ItemPlaced, Unpause and ResumeEffects start it again. Stopping always ends an active eruption
 * first.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Extensions;
using UnityEngine;

namespace Imagine.Mercury
{
    public class VolcanoEffects : System.IDisposable, IMonoBehaviourHookReceiver, IPauseable
    {
        /// <summary>
        /// All three are seconds, since _timer accumulates Time.deltaTime.
        /// </summary>
        const float SHAKE_START_TIME = 3f;
        const float IDLE_TIME = 30f;
        const float ACTIVE_TIME = 6f;

        float _timer;
        bool _aboutToEruptSent;

        bool _effectsRunning;
        /// <summary>
        /// Starts true so the constructor's PauseEffects call runs ToggleEruption once, leaving the
        /// volcano dormant with dormant effects playing and the timer at zero.
        /// </summary>
        bool _eruptionActive = true;
        IEnumerable<ParticleSystem> _dormantEffects;
        IEnumerable<ParticleSystem> _eruptionEffects;

        IEventBus _eventBus;
        IAssetLoader _assetLoader;

        AudioSource _audioSource;

        public VolcanoEffects(IEventBus eventBus, IAssetLoader assetLoader, IEnumerable<ParticleSystem> dormantEffects, IEnumerable<ParticleSystem> eruptionEffects, AudioSource audioSource)
        {
            _eventBus = eventBus;
            _assetLoader = assetLoader;
            _dormantEffects = dormantEffects;
            _eruptionEffects = eruptionEffects;
            _audioSource = audioSource;
            _audioSource.clip = _assetLoader.VolcanoEruptAudioClip;

            _eventBus.OnItemBeingPlaced += ItemBeingPlaced;
            _eventBus.OnItemPlaced += ItemPlaced;

            PauseEffects();
        }

        #region Disposable

        public void Dispose()
        {
            PauseEffects();
            _eventBus.OnItemBeingPlaced -= ItemBeingPlaced;
            _eventBus.OnItemPlaced -= ItemPlaced;
        }
        #endregion //Disposable

        #region MonobehaviourHook Functions

        public void Update()
        {
            if(_effectsRunning)
            {
                DoLavaTimingEffects();
            }
        }
        #endregion //MonobehaviourHook Functions

        void DoLavaTimingEffects()
        {
            _timer += Time.deltaTime;

            if(!_eruptionActive && _timer > IDLE_TIME - SHAKE_START_TIME && !_aboutToEruptSent)
            {
                // The warning fires on the first frame past 27 idle seconds and carries the time
                // left, so a timer of 27.02 reports 2.98. The flag stops repeats until
                // ToggleEruption clears it.
                _eventBus.OnVolcanoAboutToErupt.RaiseEvent(null, new VolcanoAboutToEruptArgs(IDLE_TIME - _timer));
                _aboutToEruptSent = true;
                _audioSource.Play();
            }

            if(!_eruptionActive && _timer > IDLE_TIME)
            {
                // After this toggle the timer is zero, so the active-phase check below cannot also
                // fire in the same frame.
                ToggleEruption();
            }
            if(_eruptionActive && _timer > ACTIVE_TIME)
            {
                ToggleEruption();
            }
        }

        void ItemBeingPlaced(object sender, PlaceableItemArgs e)
        {
            foreach(var p in _dormantEffects)
            {
                p.Stop();
            }

            // Pausing does not reset the timer unless an eruption is ended, so a paused idle phase
            // resumes where it stopped.
            PauseEffects();
        }

        void ItemPlaced(object sender, PlaceableItemArgs e)
        {
            foreach(var p in _dormantEffects)
            {
                p.Play();
            }

            // Only sets the running flag; the particle systems themselves are restarted by the
            // loop above.
            ResumeEffects();
        }

        void PauseEffects()
        {
            if(_eruptionActive)
            {
                ToggleEruption();
            }

            _effectsRunning = false;
        }
        
        /// <summary>
        /// Does not touch any particle system; it only lets Update advance the timer again.
        /// </summary>
        public void ResumeEffects()
        {
            _effectsRunning = true;
        }

        void ToggleEruption()
        {
            if(_eruptionActive)
            {
                foreach(var ps in _eruptionEffects)
                {
                    ps.Stop();
                }

                foreach(var ps in _dormantEffects)
                {
                    ps.Play();
                }

                // Clears the warning flag so the next idle phase can warn again.
                _aboutToEruptSent = false;
            }
            else
            {
                foreach(var ps in _eruptionEffects)
                {
                    ps.Play();
                }

                foreach(var ps in _dormantEffects)
                {
                    ps.Stop();
                }
            }

            _eruptionActive = !_eruptionActive;
            // The timer is reset on every switch, so each phase is measured from its own start.
            _timer = 0;
        }
        #region IPauseable

        /// <summary>
        /// Goes through PauseEffects, so pausing during an eruption ends it at once rather than
        /// freezing it.
        /// </summary>
        public void Pause()
        {
            PauseEffects();
        }

        public void Unpause()
        {
            ResumeEffects();
        }
        #endregion //IPauseable

        #region Unused MonoBehaviour Functions
        public void OnClick() { }
        public void OnPress() { }
        public void OnRelease() { }
        public void OnMouseDrag() { }
        public void OnTriggerEnter(Collider other) { }
        public void OnTriggerExit(Collider other) { }
        public void OnTriggerStay(Collider other) { }
        public void OnCollisionEnter(Collision collision) { }
        public void OnCollisionExit(Collision collision) { }
        public void OnCollisionStay(Collision collision) { }
        public void OnDrawGizmosSelected() { }
        #endregion //Unused MonoBehaviour Functions
    }
}
