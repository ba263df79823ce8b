using QuaviTix;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Where one door of FreeTheAliens sits: its 1-based number, its location, where its letter
    /// goes on the alien, and where and on which layer its reward plays.
    /// </summary>
    public class DoorData
    {
        public DoorData(int number, Point location, Point letterOffset, Point rewardLocation, int rewardLayer)
        {
            Number = number;
            Location = location;
            LetterOffset = letterOffset;
            RewardLocation = rewardLocation;
            RewardLayer = rewardLayer;
        }

        public int Number { get; private set; }
        public Point Location { get; private set; }
        public Point LetterOffset { get; private set; }
        public Point RewardLocation { get; private set; }
        public int RewardLayer { get; private set; }
    }
}
