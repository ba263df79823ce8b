/*
 * Holds one numbered test dataset of target items and distractor hotspots. Each target has
 * graphics, audio for time-out, wrong-location, wrong-item and forced-correct cases, and a list of
 * correct hotspots. Every hotspot carries audio, a graphic and X, Y and Z coordinates.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class FrasesDeLugarPruebaDatasetData {
        public int DatasetNum { get; set; }
        public List<FrasesDeLugarPruebaTargetData> TargetItems { get; set; }
        public List<FrasesDeLugarPruebaHotspotData> DistractorHotspots { get; set; }
    }

    public class FrasesDeLugarPruebaTargetData {
        public string SkillName { get; set; }
        public string TargetGraphic { get; set; }
        public string PlacedGraphic { get; set; }
        public string TimeOutAudio { get; set; }
        public string IncorrectLocationAudio { get; set; }
        public string IncorrectItemAudio { get; set; }
        public string ForceCorrectItemAudio { get; set; }
        /// <summary>
        /// Although the name is singular, this is a list, so it can hold more than one hotspot.
        /// </summary>
        public List<FrasesDeLugarPruebaHotspotData> CorrectHotspot { get; set; }
    }

    public class FrasesDeLugarPruebaHotspotData
    {
        public string HotspotAudio { get; set; }
        public string HotspotGraphic { get; set; }
        public int HotspotXCoord { get; set; }
        public int HotspotYCoord { get; set; }
        public int HotspotZCoord { get; set; }
    }
}
