/*
 * Exposes three read-only cameras: a main camera, a 2D camera and a UI camera.
 */
namespace Imagine.Interface
{
    public interface ICameras
    {
        Imagine.Interface.Primitives.ICamera Main { get; }
        Imagine.Interface.Primitives.ICamera Camera2D { get; }
        Imagine.Interface.Primitives.ICamera CameraUI { get; }
    }
}
