namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The reward a student picked; Unselected until one is chosen. The museum's three rewards are
    /// named by their activities, which the orchestrators load by this name (the avatar, the monkeys'
    /// jungle habitat, the Mazel coaster).
    /// </summary>
    public enum RewardSelection
    {
        AvatarCustomization,
        JungleHabitat,
        MazelCoaster,
        Unselected,
        Kitchen,
        Museum,
        ClownCrane,
        CarnivalStand
    }
}
