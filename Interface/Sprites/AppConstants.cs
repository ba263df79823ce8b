namespace Imagine.Interface.Sprites
{
    public static class AppConstants
    {
        /// <summary>
        /// The stage size the activities are laid out for, in stage units.
        /// </summary>
        public const double NaturalScreenWidth = 800;

        public const double NaturalScreenHeight = 600;
    }
}
