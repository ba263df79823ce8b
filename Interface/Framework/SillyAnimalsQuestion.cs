using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A target word and its part of speech.
    /// </summary>
    public class SillyAnimalsQuestion
    {
        public string TargetWord { get; set; }
        public PartOfSpeech TargetWordType { get; set; }
    }
}
