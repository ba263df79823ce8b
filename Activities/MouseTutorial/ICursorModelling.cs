/*
 * Contract for objects that can run cursor modelling and be hidden.
 */
namespace Imagine.Activities.MouseTutorial
{
    public interface ICursorModelling
    {
        void DoModelling();
        void Hide();
    }
}
