/*
 * Pauseable message box that writes to an injected IUILabel and exposes Update for its owner to
 * call.
 */
namespace Imagine.Mercury
{
    public interface IMessageBox:IPauseable
    {
        void SetLabel(IUILabel label);
        void ShowMessage(string message, float fillTime, float displayTime);
        void ShowTutorial(bool toggle);
        void Update();
    }
}
