/*
 * Declares reward handling: counting booster bits, adding red ones by default or orange ones by
 * value, setting a purple chance, saving, and showing reward and museum screens.
 */
using Imagine.Interface.Enum;

namespace Imagine.Interface.Manager
{
    public interface IRewardManager
    {
        int BoosterBitCount { get; }
        bool NeedToDisplayRewards { get; }
        bool RewardScreenIsShowing { get; }
        void AddBoosterBit(BoosterBitColor boosterBitColor = BoosterBitColor.Red);
        void AddOrangeBoosterBit(int value);
        void RewardScreenState();
        void SaveRewards();
        void SetPurpleBoosterBitChance(float percent);
        void ShowRewardScreen();
        void ShowMuseumMenu();
    }
}
