/*
 * Builds the tutorial under a panel using the given info-dialog AudioSource, and returns its
 * GameObject.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface ITutorialFactory
    {
        GameObject Create(GameObject panel, AudioSource infoDialogAudioSource);
    }
}
