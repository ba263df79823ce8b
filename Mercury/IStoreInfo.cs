/*
 * Converts between prefab names and PlaceableType, and looks up the integer price and sell-back
 * value by prefab name.
 */
using Imagine.Mercury.JungleHabitat;

namespace Imagine.Mercury
{
    public interface IStoreInfo
    {
        PlaceableType NameToType(string prefabName);
        string TypeToName(PlaceableType type);
        int NameToPrice(string prefabName);
        int NameToSellbackValue(string prefabName);
    }
}
