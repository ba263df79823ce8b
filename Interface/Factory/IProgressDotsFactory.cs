/*
 * Creates a set of progress dots with a default gap of 5.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface IProgressDotsFactory
    {
        IProgressDots Create(int numberDots, int dotGap = 5);
    }
}
