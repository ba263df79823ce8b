/*
 * Names only the reward screen's state number for automation, as an int constant.
 */
namespace Imagine.Activities.VocabDash
{
    public partial class VocabDash
    {
        public static class StateLabel
        {
            public const int RewardScreenState = RewardScreenStateNumber;
        }
    }
}
