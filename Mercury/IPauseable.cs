/*
 * Minimal pause contract extended by ITimer and IMessageBox and accepted by IPauseableManager.
 */
namespace Imagine.Mercury
{
    public interface IPauseable
    {
        void Pause();
        void Unpause();
    }
}
