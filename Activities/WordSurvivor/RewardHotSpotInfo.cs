#region

using System.Collections.Generic;
using QuaviTix;

#endregion

namespace Imagine.Activities.WordSurvivor
{
    /// <summary>
    ///     The information needed to store a reward hotspot and the rewards
    ///     associated with it.
    /// </summary>
    public class RewardHotSpotInfo
    {
        /// <summary>
        ///     The name of this hotspot.
        /// </summary>
        public string HotSpotName { get; set; }

        /// <summary>
        ///     The location of this hotspot.
        /// </summary>
        public Point HotSpotLocation { get; set; }

        /// <summary>
        ///     The zIndex of this hotspot.
        /// </summary>
        public int ZIndex { get; set; }

        /// <summary>
        ///     The list of rewards to be shown when a player correctly identifies
        ///     this item.
        /// </summary>
        public List<RewardData> Rewards { get; set; }


        /// <summary>
        ///     Creates an empty RewardHotSpotInfo.
        /// </summary>
        public RewardHotSpotInfo()
        {
            // Rewards starts as an empty list so a hotspot with no rewards still loops safely, and
            // entries can be added straight away. The list holds the abstract RewardData, so each
            // entry's MediaType tells which kind it is.
            Rewards = new List<RewardData>();
        }
    }
}
