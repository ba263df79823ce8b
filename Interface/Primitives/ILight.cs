/*
 * Light type, intensity and culling mask, all settable.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface ILight
    {
        LightType Type { get; set; }
        float Intensity { get; set; }
        int CullingMask { get; set; }
    }
}
