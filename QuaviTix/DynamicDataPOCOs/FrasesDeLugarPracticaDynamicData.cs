/*
 * Holds one numbered dataset of placement items. Each item names a skill and a target item and
 * lists background objects with their z-order. It then gives one target hotspot and three
 * distractors, each with an X and Y location, a z-index, a graphic and audio.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class FrasesDeLugarPracticaDatasetData
    {
        public int DatasetNum { get; set; }
        public List<FrasesDeLugarPracticaObjectData> ObjectDataList { get; set; }
    }

    public class FrasesDeLugarPracticaObjectData
    {
        public string SkillName { get; set; }
        public List<BackgroundObject> BackgroundObjects { get; set; }
        public string TargetItem { get; set; }

        /// <summary>
        /// The target and distractors are flat numbered property groups rather than a list, so
        /// there are exactly three distractor slots, and a fourth would need a new property group
        /// here.
        /// </summary>
        public int TargetLocationX { get; set; }
        public int TargetLocationY { get; set; }
        public int TargetHotspotGraphicZIndex { get; set; }
        public string TargetHotspotGraphic { get; set; }
        public string TargetHotspotAudio { get; set; }

        public int DistractorLocationX1 { get; set; }
        public int DistractorLocationY1 { get; set; }
        /// <summary>
        /// Z-index values, like BackgroundObject.Zindex, are plain ints with no range enforced
        /// here.
        /// </summary>
        public int DistractorGraphicZIndex1 { get; set; }
        public string DistractorAudio1 { get; set; }
        public string DistractorGraphic1 { get; set; }

        public int DistractorLocationX2 { get; set; }
        public int DistractorLocationY2 { get; set; }
        public int DistractorGraphicZIndex2 { get; set; }
        public string DistractorAudio2 { get; set; }
        public string DistractorGraphic2 { get; set; }

        public int DistractorLocationX3 { get; set; }
        public int DistractorLocationY3 { get; set; }
        public int DistractorGraphicZIndex3 { get; set; }
        public string DistractorAudio3 { get; set; }
        public string DistractorGraphic3 { get; set; }
    }

    /// <summary>
    /// Names one background object together with its integer z-order.
    /// </summary>
    public class BackgroundObject
    {
        public string Name { get; set; }
        public int Zindex { get; set; }
    }
}
