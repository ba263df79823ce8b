/// <summary>
/// Interface for any factory that can create cameras.
/// </summary>
public interface ICameraFactory
{
    /// <summary>
    /// Creates a camera.
    /// </summary>
    void Create();
}
