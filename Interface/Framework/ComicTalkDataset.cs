/*
 * Holds one dataset's scene, props, and target phrase with its audio, followed by two groups of
 * set, type, text and audio.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of ComicTalk.
    /// </summary>
    public class ComicTalkDataset
    {
        public int DatasetNumber { get; set; }
        public string Scene { get; set; }
        public string Props { get; set; }
        public string TargetPhrase { get; set; }
        public string TargetAudio { get; set; }
        /// <summary>
        /// The First group and the Second group below have the same four fields in the same order.
        /// </summary>
        public string FirstSet { get; set; }
        public string FirstType { get; set; }
        public string FirstText { get; set; }
        public string FirstAudio { get; set; }
        public string SecondSet { get; set; }
        public string SecondType { get; set; }
        public string SecondText { get; set; }
        public string SecondAudio { get; set; }
    }
}
