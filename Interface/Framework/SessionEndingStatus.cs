/*
 * Members take implicit values from zero in order, so reordering them changes any stored or
 * compared numbers.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Why a session ended.
    /// </summary>
    public enum SessionEndingStatus
    {
        Normal,
        ApplicationExit,
        ExceededGracePeriod,
        ExitButton,
        Forced,
        ForcedByUser,
        ChangingSettings,
        Completed,
        LaunchException
    }
}
