/*
 * Contract for objects that scale instantly, or over a duration with easing while returning a wait
 * event.
 */
using Imagine.Interface.Event;
using Imagine.Interface.Enum;

namespace Imagine.Activities.Book
{
    public interface IScalable
    {
        void Scale(double scalar);

        WaitEvent ScaleTo(double scalar, int milliseconds,
            EaseType easeType);
    }
}
