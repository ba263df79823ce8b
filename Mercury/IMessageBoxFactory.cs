/*
 * Supplies the IMessageBox instance that shows timed messages and tutorial text.
 */
namespace Imagine.Mercury
{
    public interface IMessageBoxFactory
    {
        IMessageBox GetMessageBox();
    }
}
