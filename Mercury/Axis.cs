using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Denotes a standard Unity axis.
    /// </summary>
    public enum Axis
    {
        /// <summary>
        /// Declared order gives X, Y, Z the underlying values 0, 1 and 2.
        /// </summary>
        X, Y, Z
    }
}
