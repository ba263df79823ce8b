namespace Imagine.Activities.AutomationClientMenu
{
	/// <summary>
	/// Session state of the automation client menu that the automation reads and the tests set.
	/// ActivitiesLaunched counts the activities the menu has launched this session (0 until the
	/// first one), so the automation can tell the first run when it logs the system to the client
	/// database. Manualmode is true when tests are run by hand from the menu, as the sequence test
	/// sets for a watchdog run. The menu activity itself is not part of this tree.
	/// </summary>
	public class AutomationClientMenu
	{
		public static int ActivitiesLaunched;

		public static bool Manualmode;
	}
}
