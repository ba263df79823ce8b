/*
 * Adds events to the admin menu. Each override runs the base action first and then notifies
 * listeners.
 */
#region Imports

using System;
using QuaviTix.Extensions;
using Imagine.Mercury;

#endregion

namespace Imagine.Mercury
{
/// <summary>
/// <para>Provides mercury specific methods for the AdminMenu</para>
/// </summary>
public class JungleHabitatAdminMenu : uAdminMenu {
	#region Events

	public event Action DebugStudentDataPressed;
	public event Action ResetStudentDataPressed;

	#endregion

	#region Override Methods

	public override void DebugStudentData()
	{
		base.DebugStudentData();
		// RaiseAction is an extension method, so calling it on a null event does not throw by
		// itself.
		DebugStudentDataPressed.RaiseAction();
	}

	public override void ResetStudentData()
	{
		base.ResetStudentData();
		ResetStudentDataPressed.RaiseAction();
	}

	#endregion
}
}
