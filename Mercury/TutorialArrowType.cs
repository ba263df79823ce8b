/*
 * Kinds of tutorial arrow, used as keys in ITutorialArrowFactory.TutorialArrows.
 */
namespace Imagine.Mercury
{
    public enum TutorialArrowType
    {
        Store,
        BananaButton,
        BananaPlacement,
        Bananapult,
        PlaceableItemIndicator,
        MonkeyCustomize
    }
}
