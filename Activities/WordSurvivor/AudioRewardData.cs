#region

using Imagine.Interface.Media;

#endregion

namespace Imagine.Activities.WordSurvivor
{
    /// <summary>
    ///     Reward data for an audio file.
    /// </summary>
    public class AudioRewardData : RewardData
    {
        /// <summary>
        ///     Creates an empty AudioRewardData.
        /// </summary>
        public AudioRewardData()
        {
            // Set here so every audio reward reports its media type without the caller having to
            // set it.
            MediaType = MediaType.Audio;
        }
    }
}
