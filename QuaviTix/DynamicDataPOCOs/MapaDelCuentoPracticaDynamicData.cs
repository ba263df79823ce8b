/*
 * Holds one numbered dataset with six separate option lists, one for each story-map category,
 * where each option is a skill name and its text.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class MapaDelCuentoPracticaDatasetData {
        public int DatasetNum { get; set; }
        public List<MapaDelCuentoPracticaOptionData> PersonajeOptions { get; set; }
        public List<MapaDelCuentoPracticaOptionData> EscenarioOptions { get; set; }
        public List<MapaDelCuentoPracticaOptionData> ProblemaOptions { get; set; }
        public List<MapaDelCuentoPracticaOptionData> TramaOptions { get; set; }
        public List<MapaDelCuentoPracticaOptionData> SolucionOptions { get; set; }
        public List<MapaDelCuentoPracticaOptionData> MoralejaOptions { get; set; }
    }

    public class MapaDelCuentoPracticaOptionData
    {
        /// <summary>
        /// These are public fields, not properties as in the dataset type above.
        /// </summary>
        public string SkillName;
        public string OptionText;
    }
}
