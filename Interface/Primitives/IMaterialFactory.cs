/*
 * Creates a material from a material path string.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IMaterialFactory
    {
        IMaterial Create(string materialPath);
    }
}
