namespace Imagine.Interface.Static
{
    /// <summary>
    /// The global switch for student input. Activities disable it while audio or animation plays
    /// and enable it when the student may act; input handlers check <see cref="IsEnabled"/>.
    /// </summary>
    public static class UserInput
    {
        /// <summary>
        /// Width of the activity stage in input coordinates (the 800 by 600 stage).
        /// </summary>
        public const int Width = 800;

        static UserInput()
        {
            IsEnabled = true;
        }

        public static bool IsEnabled { get; private set; }

        public static void Enable()
        {
            IsEnabled = true;
        }

        public static void Disable()
        {
            IsEnabled = false;
        }
    }
}
