using QuaviTix;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// The preferences screen shown over an activity menu. While it is visible, input over it is
    /// its own and does not reach the activity.
    /// </summary>
    public interface IPreferenceScreen
    {
        bool Visible { get; }

        void Show();

        bool IsIntersecting(Point point);
    }
}
