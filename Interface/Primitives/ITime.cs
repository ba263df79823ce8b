namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// The engine clock behind an interface: seconds since start-up (not scaled), the seconds the
    /// last frame took, and the time scale (0 freezes scaled time).
    /// </summary>
    public interface ITime
    {
        float RealtimeSinceStartup { get; }
        float DeltaTime { get; }
        float TimeScale { get; set; }
    }
}
