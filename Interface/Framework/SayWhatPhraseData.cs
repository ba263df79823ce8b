using System.Collections.Generic;
using QuaviTix.Data.Persistence.LocalStore.POCO.DTO;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One SayWhat phrase: the videos and still shot, the correct phrase and the distracters.
    /// </summary>
    public class SayWhatPhraseData
    {
        public int PhraseNum { get; set; }
        public string TargetPhraseVideoName { get; set; }
        public string MissingPhraseVideoName { get; set; }
        public string PhraseStillShot { get; set; }
        public List<SayWhatPhrase> CorrectPhrase { get; set; } = new List<SayWhatPhrase>();
        public List<SayWhatPhrase> DistracterPhrases { get; set; } = new List<SayWhatPhrase>();
    }
}
