/// <summary>
/// An object which is responsible for temporarily lowering the volume of other audio.
/// </summary>
public interface IDuckingManager
{   
    /// <summary>
    /// Makes the volume of all non-ignored audio sources in the scene duck to a certain percentage, then back to full volume.
    /// </summary>
    /// <param name="interval">The time it takes to reach the ducking level.</param>
    void DuckingOn(float interval);
}
