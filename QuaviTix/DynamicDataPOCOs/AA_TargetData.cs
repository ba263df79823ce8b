/*
 * Holds a target letter and a target word as two plain strings.
 */
namespace QuaviTix.DynamicDataPOCOs {
    public class AA_TargetData {
        public string TargetLetter {get; set;}
        public string TargetWord {get; set;}
    }
}
