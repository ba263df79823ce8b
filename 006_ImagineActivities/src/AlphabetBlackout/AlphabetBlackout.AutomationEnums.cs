namespace Imagine.Activities.AlphabetBlackout
{
    public partial class AlphabetBlackout
    {
        /// <summary>
        /// Groups of assets, by data set.
        /// </summary>
        public enum AssetGroup
        {
            DataSet1,
            DataSet2
        }
    }
}
