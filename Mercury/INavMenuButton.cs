/*
 * Enables, disables and blinks a nav button; by default a disable is non-permanent and also turns
 * off the collider.
 */
namespace Imagine.Mercury
{
    public interface INavMenuButton
    {
        void EnableButton();

        void DisableButton(bool permanent = false, bool disableCollider = true);

        void Blink();

        void StopBlink();
    }
}
