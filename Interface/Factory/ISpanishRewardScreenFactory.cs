/*
 * Creates a reward screen from points correct and points total, with an optional flag for
 * progress-dots activities.
 */
using Imagine.Interface.Components;
using Imagine.Interface.Media;

namespace Imagine.Interface.Factory
{
    public interface ISpanishRewardScreenFactory
    {
        ISpanishRewardScreen Create(IMediaSet mediaSet, int pointsCorrect, int pointsTotal, bool progressDotsActivity = false);
    }
}
