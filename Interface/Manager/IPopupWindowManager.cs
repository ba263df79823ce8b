/*
 * Declares no members, so implementing it requires nothing.
 */
namespace Imagine.Interface.Manager
{
    public interface IPopupWindowManager
    {
    }
}
