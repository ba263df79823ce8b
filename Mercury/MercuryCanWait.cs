/*
 * Always reports WaitState.Completed and holds no state of its own.
 */
using Imagine.Interface.Framework;

namespace Imagine.Mercury
{
    public class MercuryCanWait : ICanWait
    {
        public MercuryCanWait()
        {
        }

        public WaitState WaitState { get { return WaitState.Completed; } }
    }

}
