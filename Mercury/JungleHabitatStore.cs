/*
 * Data shapes for the jungle habitat store buttons. PlaceableType is kept as a plain string here.
 */
using System.Collections.Generic;

namespace Imagine.Mercury
{
    public class JungleHabitatStore
    {
        public List<StoreButtonData> StoreButtons { get; set; }
    }

    public class StoreButtonData
    {
        public string Name { get; set; }
        public string PlaceableType { get; set; }
        public int Price { get; set; }
        public int LevelReq { get; set; }
        public string SpriteFileName { get; set; }
        public string PrefabName { get; set; }
    }
}
