namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Receives microphone callbacks from the browser plug-in and passes them to the microphone
    /// set here.
    /// </summary>
    public interface IMicrophoneForwarder
    {
        IMicrophone Microphone { get; set; }
    }
}
