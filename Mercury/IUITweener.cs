namespace Imagine.Mercury
{
    /// <summary>
    /// Plays a UI tween forward or in reverse.
    /// </summary>
    public interface IUITweener
    {
        void PlayForward();

        void PlayReverse();
    }
}
