/*
 * Data shapes for a hat store made of button entries, read and written through Newtonsoft.Json.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Imagine.Mercury
{
    public class HatStore
    {
        public List<HatStoreButtonData> HatButtons { get; set; }
    }

    public class HatStoreButtonData
    {
        public string Name { get; set; }

        /// <summary>
        /// StringEnumConverter writes HatType as its enum member name and reads it back from that
        /// name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public HatType HatType { get; set; }

        public int Price { get; set; }
        public int LevelReq { get; set; }
        public string SpriteFileName { get; set; }
        public string PrefabName { get; set; }
    }
}
