/*
 * Starts, stops and destroys one tutorial arrow.
 */
namespace Imagine.Mercury
{
    public interface ITutorialArrow
    {
        void Stop();

        void Play();

        void Destroy();
    }
}
