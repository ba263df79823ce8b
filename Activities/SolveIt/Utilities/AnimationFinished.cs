/*
 * Handler signature raised when an animation finishes, with AnimationFinishedArgs.
 */
using QuaviTix;

namespace Imagine.Activities.SolveIt.Utilities {
    public delegate void AnimationFinished(object sender, AnimationFinishedArgs args);
}
