using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of SayWhat.
    /// </summary>
    public class SayWhatDatasetData
    {
        public int DatasetNum { get; set; }
        public List<SayWhatPhraseData> Phrases { get; set; } = new List<SayWhatPhraseData>();
    }
}
