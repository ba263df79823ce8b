using UnityEngine;

namespace Imagine.Unity3D.SimplyAStar
{
    /// <summary>
    /// The positions a character may be sent to.
    /// </summary>
    public interface IValidPositionProvider
    {
        Vector3[] ValidPositions { get; }
    }
}
