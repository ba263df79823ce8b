namespace Imagine.Interface.Framework
{
    /// <summary>
    /// What is sent about a recording before its audio: its name.
    /// </summary>
    public class RecordingMetaData
    {
        public string Name { get; set; }
    }
}
