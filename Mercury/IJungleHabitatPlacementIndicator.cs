/*
 * Extends IPlacementIndicator with a static scene GameObject and a string position key.
 */
namespace Imagine.Mercury
{
    public interface IJungleHabitatPlacementIndicator:IPlacementIndicator
    {
        UnityEngine.GameObject StaticObject { get; }
        string PositionKey { get; }
    }
}
