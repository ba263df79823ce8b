/*
 * Holds one dataset's background type, target sentence and words, pitch, recording length and type
 * location.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of ALeer.
    /// </summary>
    public class ALeerDatasetData
    {
        public int DatasetNum { get; set; }
        public string BackgroundType { get; set; }
        public List<string> TargetSentence { get; set; } = new List<string>();
        public List<string> TargetWords { get; set; } = new List<string>();
        public string Pitch { get; set; }
        /// <summary>
        /// The length and the location coordinates are stored as strings rather than numbers, so
        /// any arithmetic on them needs parsing first.
        /// </summary>
        public string SentenceRecordingLength { get; set; }
        public string TypeLocationX { get; set; }
        public string TypeLocationY { get; set; }
    }
}
