/*
 * IAccelerometerController that reports zero on all three axes, so code reading it sees a device
 * at rest.
 */
using Imagine.Interface.Primitives;

namespace Uniject
{
    public class NoopAccelerometerController : IAccelerometerController
    {
        public NoopAccelerometerController()
        {
        }

        public double AccelerometerInputX
        {
            get { return 0d; }
        }

        public double AccelerometerInputY
        {
            get { return 0d; }
        }

        public double AccelerometerInputZ
        {
            get { return 0d; }
        }
    }
}
