/*
 * Declares only Dispose, without deriving from IDisposable, so a using statement cannot take it.
 */
namespace Imagine.Interface.Manager
{
    public interface IAutomationInterrupter
    {
        void Dispose();
    }
}
