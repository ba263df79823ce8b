/*
 * Exposes accelerometer input on three axes as doubles.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IAccelerometerController
    {
        double AccelerometerInputX { get; }
        double AccelerometerInputY { get; }
        double AccelerometerInputZ { get; }
    }
}
