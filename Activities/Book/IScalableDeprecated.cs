/*
 * Scales an item at once, or over a time span with easing, returning a wait event.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Event;

namespace Imagine.Activities.Book {
    public interface IScalableDeprecated {
        void Scale(double scalar);
        WaitEvent ScaleTo(double scalar, int milliseconds, EaseType easeType);
    }
}
