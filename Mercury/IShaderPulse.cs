/*
 * Starts and stops a shader pulse through two parameterless calls.
 */
namespace Imagine.Mercury
{
    public interface IShaderPulse
    {
        void Play();
        void Stop();
    }
}
