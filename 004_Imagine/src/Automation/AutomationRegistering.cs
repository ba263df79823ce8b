namespace Imagine.Automation
{
	/// <summary>
	/// The states of automation registration, with Waiting as the default value 0.
	/// </summary>
	public enum AutomationRegistering
	{
		Waiting = 0,

		Success = 1,

		Failed = 2,

		Disabled = 3,
	}
}
