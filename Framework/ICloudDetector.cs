namespace Imagine.Framework
{
    /// <summary>
    /// Tells whether the client talks to the cloud rather than to an engine.
    /// </summary>
    public interface ICloudDetector
    {
        bool UseCloud { get; }
    }
}
