/*
 * Holds one dataset name with its phrases. Each nested PhraseData carries the phrase number and
 * text, audio names including one taken from video and a language track, a still shot, and normal
 * and slow video names. PhraseDatas starts empty rather than null.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of RockNRecord.
    /// </summary>
    public class RockNRecordData
    {
        public string Dataset { get; set; }
        public List<PhraseData> PhraseDatas { get; set; } = new List<PhraseData>();

        /// <summary>
        /// One phrase with its audio and video.
        /// </summary>
        public class PhraseData
        {
            public string PhraseNum { get; set; }
            public string Phrase { get; set; }
            public string PhraseAudio { get; set; }
            public string PhraseAudioFromVideo { get; set; }
            public string LangAudio { get; set; }
            public string PhraseStillShot { get; set; }
            public string PhraseVideo { get; set; }
            public string PhraseVideoSlow { get; set; }
        }
    }
}
