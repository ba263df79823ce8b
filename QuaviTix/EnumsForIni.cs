/*
 * Enums for INI settings: function keys F1 to F12, a modifier key, and locale choice.
 */
namespace QuaviTix
{
    public enum FKey
    {
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public enum FKeyAlt
    {
        None, Alt, Ctrl, Shift
    }

    public enum Locale
    {
        DeterminedByServer = -1,
        USA = 0,
        Foreign = 1
    }
}
