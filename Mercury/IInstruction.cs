/*
 * Plays instruction or tutorial audio clips, with instruction messages, an optional completion
 * callback, and pauseable defaulting to true.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury
{
    public interface IInstruction
    {
        void PlayInstruction(AudioClip[] clips, string[] messages, bool pauseable = true, Action callback = null);
        void PlayTutorialAudio(AudioClip[] clips, Action callback = null);
        void DisableTutorialMessage();
    }
}
