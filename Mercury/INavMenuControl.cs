namespace Imagine.Mercury
{
    /// <summary>
    /// An interface for the Nav Menu. Covers responses and feedback to touch and input.
    /// </summary>
    public interface INavMenuControl
    {
        /// <summary>
        /// Enables the nav menu. Permanent overrides any permanent disables.
        /// </summary>
        void EnableControl();
        /// <summary>
        /// Disables the nav menu. Permanent will stop any Enable calls.
        /// </summary>
        /// <param name="permanent">Flags the nav menu for permanent disabling (meaning that it cannot be enabled until
        /// a backup routine is completed, a popup is responded to, or it is overriden.</param>
        /// <param name="disableButton">Denotes whether this display for an object to be disabled (disabling permanently will turn this off regardless)</param>
        void DisableControl(bool permanent = false, bool disableButton = true);
        /// <summary>
        /// Starts blinking the icon to draw attention to it.
        /// </summary>
        void Blink();
        /// <summary>
        /// Stops the icon from blinking.
        /// </summary>
        void StopBlink();
    }
}
