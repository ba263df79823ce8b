/*
 * Base renderer settings: bounds, enabled flag, material and initialization state.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IRenderer
    {
        Bounds Bounds { get; set; }
        bool Enabled { get; set; }
        IMaterial Material { get; set; }
        bool IsInitialized { get; }
    }
}
