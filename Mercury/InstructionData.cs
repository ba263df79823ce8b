/*
 * Pairs an audio clip with a message string. Both are fixed at construction.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public class InstructionData
    {
        public InstructionData(AudioClip clip, string message)
        {
            Clip = clip;
            Message = message;
        }

        public AudioClip Clip { get; private set; }
        public string Message { get; private set; }
    }
}
