namespace Imagine.Mercury.JungleHabitat
{
    /// <summary>
    /// The kinds of item that can be placed in the habitat. The names match the item prefab and
    /// marker object names, which are parsed back into this enum.
    /// </summary>
    public enum PlaceableType
    {
        Tree_1,
        Tree_2,
        Tree_3,
        Hut,
        Banana_Bunch,
        Bananapult,
        Bongos,
        Piano,
        VenusFlyTrap,
        Volcano
    }
}
