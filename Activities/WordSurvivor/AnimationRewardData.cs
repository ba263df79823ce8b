/*
 * Reward data that defaults its media type to a sprite sheet and adds a Point location.
 */
using QuaviTix;
using Imagine.Interface.Media;

namespace Imagine.Activities.WordSurvivor
{
    public class AnimationRewardData : RewardData
    {
        public Point RewardLocation { get; set; }

        public AnimationRewardData() : base()
        {
            MediaType = MediaType.SpriteSheet;
        }
    }
}
