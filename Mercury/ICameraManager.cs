/*
 * Exposes the current camera state as a read-only MazelCoasterCameraState.
 */
namespace Imagine.Mercury
{
	public interface ICameraManager
	{
		MazelCoasterCameraState CameraState { get; }
	}

}
