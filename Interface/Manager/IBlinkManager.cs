/*
 * Starts and stops blinking for a given blinkable object.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Manager
{
    public interface IBlinkManager
    {
        void StartBlinking(IBlinkable blinkable);
        void StopBlinking(IBlinkable blinkable);
    }
}
