namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// The public blink operations of every IBlinkable. The blink manager turns the items on and
    /// off through SetBlinkOn, SetBlinkOff and SetBlinkState; the item's BlinkAction shows it.
    /// </summary>
    public static class BlinkableHelperMethods
    {
        public static void StartBlinking(this IBlinkable blinkable)
        {
            if (blinkable.IsBlinking)
            {
                return;
            }
            blinkable.IsBlinking = true;
            blinkable.AddToBlinkManager();
        }

        /// <summary>
        /// The blink manager turns the item off as it lets it go.
        /// </summary>
        public static void StopBlinking(this IBlinkable blinkable)
        {
            if (!blinkable.IsBlinking)
            {
                return;
            }
            blinkable.IsBlinking = false;
            blinkable.RemoveFromBlinkManager();
        }

        public static void SetBlinkOn(this IBlinkable blinkable)
        {
            blinkable.SetBlinkState(true);
        }

        public static void SetBlinkOff(this IBlinkable blinkable)
        {
            blinkable.SetBlinkState(false);
        }

        public static void SetBlinkState(this IBlinkable blinkable, bool on)
        {
            blinkable.IsOnBlink = on;
            if (blinkable.BlinkAction != null)
            {
                blinkable.BlinkAction(on);
            }
        }
    }
}
