/*
 * Shows a loading screen of a given type and updates it through write-only text, progress and
 * status.
 */
namespace Imagine.Interface.Framework
{
    public interface ILoadingScreen
    {
        void Show(LoadingScreenType type);
        string LoadingText { set; }
        float Progress { set; }
        string Status { set; }
        void Hide();
    }
}
