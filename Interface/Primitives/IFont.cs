/*
 * A named font with its material, which can be disposed.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IFont
    {
        string FontName { get; }
        IMaterial Material { get; }
        void Dispose();
    }
}
