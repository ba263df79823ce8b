/*
 * Holds one numbered dataset with a target letter, its audio name and exactly four distractor
 * slots as separate properties.
 */
namespace QuaviTix.DynamicDataPOCOs
{
    public class RescatandoLetrasYMarcianosDatasetData
    {
        public int DatasetNum { get; set; }
        public string TargetLetter { get; set; }
        public string TargetAudio { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
        public string Distractor3 { get; set; }
        public string Distractor4 { get; set; }
    }
}
