/*
 * Starts every AudioSource on its GameObject looping at Start and registers with the pause
 * manager, so Pause and Unpause halt and resume all of them together.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class AmbientPlayer : MonoBehaviour, IPauseable
    {
        [Inject]
        private Game _game;
        [Inject]
        private IPauseableManager _pauseableManager;

        private AudioSource[] _audios;

        public void Start()
        {
            _pauseableManager.Register(this);
            _audios = gameObject.GetComponents<AudioSource>();
            foreach( AudioSource a in _audios )
            {
                a.Play();
                a.loop = true;
            }
        }

        public void Pause()
        {
            // Pause keeps each source's playback position, and UnPause resumes from there rather
            // than restarting.
            foreach (AudioSource a in _audios)
            {
                a.Pause();
            }
        }

        public void Unpause()
        {
            foreach (AudioSource a in _audios)
            {
                a.UnPause();
            }
        }
    }
}
