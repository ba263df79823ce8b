/*
 * Holds a settable mesh for a mesh filter.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IMeshFilter
    {
        IMesh Mesh { get; set; }
    }
}
