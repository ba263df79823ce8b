/*
 * Builds a RewardTimer from a scene manager plus maximum, lock and warning times.
 */
namespace Imagine.Mercury
{
    public interface IRewardTimerFactory
    {
        RewardTimer Create(ISceneManager sceneManager, float maxTime, float lockTime, float warningTime);
    }
}
