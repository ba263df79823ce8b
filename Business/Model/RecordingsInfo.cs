/*
 * Recording items, each with a name, raw audio bytes and a URL, bundled as an array together with
 * a StudentSession.
 */
using System.Runtime.Serialization;

namespace Imagine.Business.Model
{
    [DataContract]
    public class RecordingData : ActivitySpecificBase
    {
        [DataMember]
        public string RecordingName { get; set; }

        [DataMember]
        public byte[] RawAudioData { get; set; }
        
        [DataMember]
        public string Url { get; set; }
    }

    public class RecordingsInfo
    {
        public RecordingData[] RecordingDataCollection { get; set; }

        public StudentSession SessionState { get; set; }
    }
}
