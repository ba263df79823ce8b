/*
 * Describes one word built from affixes: whether it needs a prefix or suffix, the correct prefix,
 * root and suffix, its spelling-change marks, the finished word and the audio names tied to it.
 */
namespace QuaviTix.DynamicDataPOCOs{
    public class AffixActionWordData
    {
        public int Dataset { get; set; }

        public string PromptAudio { get; set; }
        public bool SpellingChange { get; set; } 
        public string SpellingMarks { get; set; }

        public bool NeedsPrefix { get; set; }
        public bool NeedsSuffix { get; set; }

        public string CorrectPrefix { get; set; }
        public string CorrectRoot { get; set; }
        public string CorrectSuffix { get; set; }

        public string TargetWord { get; set; }
        public string TargetWordAudio { get; set; }

        public string ClickAudio { get; set; }
    }
}
