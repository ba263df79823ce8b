/*
 * Exposes one event that is raised when the admin menu should close.
 */
using System;

namespace Imagine.Mercury
{
	public interface IAdminMenuController
	{
		event Action AdminMenuCloseTriggered;
	}
}
