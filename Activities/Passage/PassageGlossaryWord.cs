using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Passage
{
    /// <summary>
    /// Represents a word in the user's translated language. Not all the fields will be synchronized as they are
    /// filled in by loading nodes from the dynamic data. 
    /// </summary>
    public class PassageGlossaryWord
    {
        /// <summary>
        /// Each field may be set separately as data nodes load, so any of them, including the
        /// audio, may be null at a given time.
        /// </summary>
        public string Word { get; set; }
        public string Definition { get; set; }
        public string PartOfSpeech { get; set; }
        public IAudio WordAudio { get; set; }
        public IAudio DefinitionAudio { get; set; }
        public IAudio TranslatedAudio { get; set; }

        public PassageGlossaryWord() {}
    }
}
