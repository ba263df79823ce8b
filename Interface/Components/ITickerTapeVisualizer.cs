/*
 * Declares only a Dispose method, without inheriting IDisposable.
 */
namespace Imagine.Interface.Components
{
    public interface ITickerTapeVisualizer
    {
        void Dispose();
    }
}
