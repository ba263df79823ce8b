using System.Collections.Generic;
using QuaviTix;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of LetterShapesAndSounds, read from JSON: the target letter, two distractors,
    /// the path to trace and where the letters sit.
    /// </summary>
    public class LettersShapesAndSoundsDataset
    {
        public string TargetLetter { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
        public List<PathInfo> Path { get; set; }
        public Point? LetterOffset { get; set; }
        public Point SmallLetterOffset { get; set; }
    }
}
