namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The reward a student picked; Unselected until one is chosen.
    /// </summary>
    public enum RewardSelection
    {
        Avatar,
        Monkey,
        Mazel,
        Unselected,
        Kitchen,
        Museum,
        ClownCrane,
        CarnivalStand
    }
}
