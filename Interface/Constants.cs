namespace Imagine.Interface
{
    /// <summary>
    /// Screen size and the z indexes of the pause screen.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The activity screen is 800 by 600.
        /// </summary>
        public const int WIDTH = 800;
        public const int HEIGHT = 600;
        public const int ScreenWidth = WIDTH;
        public const int ScreenHeight = HEIGHT;

        public const int TIME_MILLISEC_PER_SEC = 1000;

        /// <summary>
        /// Pause screen sprites start above every activity element and stay below the home
        /// button. Every root sprite of the pause screen shares this z index.
        /// </summary>
        public const int PauseScreenUiElementZIndexStart = 1900;
        public const int BackgroundZIndex = PauseScreenUiElementZIndexStart;
        public const int ActivityPausedBackgroundZIndex = PauseScreenUiElementZIndexStart;
        public const int ExitBackgroundZIndex = PauseScreenUiElementZIndexStart;

        /// <summary>
        /// Added to a root's z index for the controls drawn over it.
        /// </summary>
        public const int PossibleUiUnitsFromIndexStart = 10;
    }
}
