/*
 * Spins an object left or right through two parameterless calls.
 */
namespace Imagine.Mercury
{
    public interface ISpinnable
    {
        void SpinLeft();
        void SpinRight();
    }
}
