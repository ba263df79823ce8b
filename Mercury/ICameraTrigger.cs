/*
 * Raises one event when the camera button is pressed.
 */
using System;

namespace Imagine.Mercury
{
	public interface ICameraTrigger
	{
		event Action CameraButtonPressed;
	}
}
