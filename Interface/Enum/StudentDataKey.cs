namespace Imagine.Interface.Enum
{
    /// <summary>
    /// Keys of the values kept per student by the student data provider. The provider is called
    /// with the member's name (ToString()), so the names are the stored keys.
    /// </summary>
    public enum StudentDataKey
    {
        StudentData,
        BoosterTimeSpent,
        Avatar,
        AvatarGallery,
        AvatarCustomizationPurchases,
        EquippedHat,
        GazelleMazelSettings,
        MazelCannonData,
        Mercury_MazelCoaster_TrackPieces,
        Monkeys,
        JungleHabitatTutorial,
        JungleHabitatPlacements,
    }
}
