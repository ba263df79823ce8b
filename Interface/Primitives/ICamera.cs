/*
 * Wraps a camera: screen-world point conversion, pixel size and rect, enabling, audio listener
 * shutoff, depth-only switching, and its game object.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface ICamera
    {
        bool Enabled { get; set; }
        Vector3 ScreenToWorldPoint(Vector3 position);
        Vector3 WorldToScreenPoint(Vector3 position);
        float PixelWidth { get; }
        float PixelHeight { get; }
        void DisableAudioListener();
        void SwitchToDepthOnly();
        GameObject GameObject { get; }
        QuaviTix.Rect PixelRect { get; }
    }
}
