#region

using Imagine.Interface.Media;

#endregion

namespace Imagine.Activities.WordSurvivor
{
    /// <summary>
    ///     Contains a reference to a file with reward data.
    /// </summary>
    public abstract class RewardData
    {
        /// <summary>
        ///     The name of the reward.
        /// </summary>
        public string RewardName { get; set; }

        /// <summary>
        ///     The type of media this reward holds.
        /// </summary>
        public MediaType MediaType { get; set; }
    }
}
