/*
 * Controls a pulsing outline: start, stop and tear-down, plus setting the outline colour and size.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface IMaterialPulser
    {
        void Play();
        void Stop();
        void Destroy();
        void SetOutlineColor(Color c);
        void SetOutlineSize(float size);
    }
}
