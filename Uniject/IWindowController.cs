using Imagine.Interface.Primitives;

namespace Uniject
{
    /// <summary>
    /// Keeps and draws the open popup windows.
    /// </summary>
    public interface IWindowController
    {
        /// <summary>
        /// True while at least one window is open.
        /// </summary>
        bool IsActive { get; }

        void AddWindow(IWindow window);
        void RemoveWindow(IWindow window);

        /// <summary>
        /// Null when no open window has this id.
        /// </summary>
        IWindow GetWindowByID(int id);

        int GenerateWindowID();
    }
}
