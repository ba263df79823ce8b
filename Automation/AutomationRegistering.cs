namespace Imagine.Automation
{
	/// <summary>
	/// The states of automation registration, with Unknown (not yet answered by the server) as the default value 0.
	/// </summary>
	public enum AutomationRegistering
	{
		Unknown = 0,

		Active = 1,

		Failed = 2,

		Disabled = 3,
	}
}
