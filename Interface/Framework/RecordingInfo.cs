namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A student recording: its name, its audio bytes and, once uploaded, its URL.
    /// </summary>
    public class RecordingInfo
    {
        public RecordingInfo()
        {
        }

        public RecordingInfo(byte[] rawAudioData, string recordingName, string url)
        {
            RawAudioData = rawAudioData;
            RecordingName = recordingName;
            Url = url;
        }

        public string RecordingName { get; set; }
        public byte[] RawAudioData { get; set; }
        public string Url { get; set; }
    }
}
