namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Handles audio reaching a cue point.
    /// </summary>
    public delegate void CuePointReachedEventHandler(object sender, CuePointReachedEventArgs e);
}
