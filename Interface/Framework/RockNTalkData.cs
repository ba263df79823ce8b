/*
 * Holds one dataset with its recap, video, still shot and intro replay names, and its phrases.
 * Each nested PhraseData has a number, text, phrase and language audio, a still shot, and normal
 * and slow video. This PhraseData is a separate type from the one nested in RockNRecordData and
 * has no audio-from-video field.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of RockNTalk.
    /// </summary>
    public class RockNTalkData
    {
        public string Dataset { get; set; }
        public string Recap { get; set; }
        public string Video { get; set; }
        public string StillShot { get; set; }
        public string IntroReplay { get; set; }
        public List<PhraseData> PhraseDatas { get; set; } = new List<PhraseData>();

        /// <summary>
        /// One phrase with its audio and video.
        /// </summary>
        public class PhraseData
        {
            public string PhraseNum { get; set; }
            public string Phrase { get; set; }
            public string PhraseAudio { get; set; }
            public string LangAudio { get; set; }
            public string PhraseStillShot { get; set; }
            public string PhraseVideo { get; set; }
            public string PhraseVideoSlow { get; set; }
        }
    }
}
