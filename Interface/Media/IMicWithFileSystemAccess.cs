namespace Imagine.Interface.Media
{
    /// <summary>
    /// A microphone that keeps its recordings as files and can give back a recording's raw bytes.
    /// </summary>
    public interface IMicWithFileSystemAccess
    {
        byte[] GetRawBytes(string recordingName);
    }
}
