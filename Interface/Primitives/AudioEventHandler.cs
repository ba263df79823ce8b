using Imagine.Interface.Sprites;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Handles an audio starting or stopping.
    /// </summary>
    public delegate void AudioEventHandler(object sender, AudioEventArgs e);
}
