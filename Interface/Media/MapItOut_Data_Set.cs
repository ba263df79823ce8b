namespace Imagine.Interface.Media
{
    /// <summary>
    /// The map activity's datasets by story; values are the dataset numbers.
    /// </summary>
    public enum MapItOut_Data_Set
    {
        Not_Mice = 3,
        Race = 5,
        Pirate_Treasure = 7
    }
}
