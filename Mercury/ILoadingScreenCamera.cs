/*
 * Switches the loading-screen camera on and off through two parameterless calls.
 */
namespace Imagine.Mercury
{
    public interface ILoadingScreenCamera
    {
        void Enable();

        void Disable();
    }
}
