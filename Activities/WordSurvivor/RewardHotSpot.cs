#region

using System.Collections.Generic;
using Imagine.Interface.Sprites;

#endregion

namespace Imagine.Activities.WordSurvivor
{
    /// <summary>
    ///     A hotspot and its associated rewards.
    /// </summary>
    public class RewardHotSpot
    {
        /// <summary>
        ///     The hotspot.
        /// </summary>
        public IGraphic HotSpot { get; set; }

        /// <summary>
        ///     All the audio for this hotspot.
        /// </summary>
        public List<IAudio> AudioRewards { get; set; }

        /// <summary>
        ///     All the animations for this hotspot.
        /// </summary>
        public List<IAnimation> AnimationRewards { get; set; }

        /// <summary>
        ///     Creates a new HotSpot.
        /// </summary>
        public RewardHotSpot()
        {
            // Both lists start empty rather than null, so callers can add rewards or loop over
            // them without a null check; a hotspot with no rewards simply has zero entries.
            AudioRewards = new List<IAudio>();
            AnimationRewards = new List<IAnimation>();
        }
    }
}
