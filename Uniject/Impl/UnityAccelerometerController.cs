/*
 * Supplies accelerometer readings from the input wrapper, negating X and Y except when the screen
 * is in LandscapeLeft orientation; Z passes through unchanged.
 */
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityAccelerometerController : IAccelerometerController
    {
        private readonly IInput _input;
        private readonly IScreen _screen;

        public UnityAccelerometerController(IInput input, IScreen screen)
        {
            _input = input;
            _screen = screen;
        }

        public double AccelerometerInputX { get { return IsTabletUpsideDown ? _input.Acceleration.x : (_input.Acceleration.x * -1); } }
        public double AccelerometerInputY { get { return IsTabletUpsideDown ? _input.Acceleration.y : (_input.Acceleration.y * -1); } }
        public double AccelerometerInputZ { get { return _input.Acceleration.z; } }

        /// <summary>
        /// Only LandscapeLeft counts here; every other orientation, portrait included, gets the
        /// negated X and Y.
        /// </summary>
        private bool IsTabletUpsideDown { get { return _screen.Orientation == ScreenOrientation.LandscapeLeft; } }
    }
}
