/*
 * Raises one event when the protected keys are pressed.
 */
using System;

namespace Imagine.Mercury
{
	public interface IAdminPasswordMenuTrigger
	{
		event Action ProtectedKeysPressed;
	}
}
