/*
 * Mesh renderer settings: enabled flag, bounds, material, and shadow casting and receiving.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IMeshRenderer
    {
        bool Enabled { get; set; }
        Bounds Bounds { get; set; }
        IMaterial Material { get; set; }
        bool CastShadows { get; set; }
        bool ReceiveShadows { get; set; }
    }
}
