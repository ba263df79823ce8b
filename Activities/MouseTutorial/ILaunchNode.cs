/*
 * Adds three read-only launch state flags to the on/off switch inherited from IEnable.
 */
namespace Imagine.Activities.MouseTutorial
{
    public interface ILaunchNode : IEnable
    {
        bool IsLoaded { get; }
        bool IsAiming { get; }
        bool IsFiring { get; }
    }
}
