using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// The one interface click sound of a scene: plays the clip of the AudioSource on the same
    /// GameObject ("uGUISoundSource"). Each press restarts it.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class UISoundSource : MonoBehaviour, IUISoundSource
    {
        private AudioSource _audioSource;

        public void PlaySound()
        {
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
            _audioSource.Play();
        }
    }
}
