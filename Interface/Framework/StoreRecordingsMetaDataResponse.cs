using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The server's answer to the recording metadata: one id per recording, in the order sent.
    /// </summary>
    public class StoreRecordingsMetaDataResponse
    {
        public List<string> RecordingIds { get; set; }
    }
}
