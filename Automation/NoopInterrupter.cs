using Imagine.Automation.Interface;
using Imagine.Interface.Manager;

namespace Imagine.Automation
{
	/// <summary>
	/// No-op automation interrupter. Does nothing. Required for some tests.
	/// </summary>
	public class NoopInterrupter : IAutomationInterrupter
	{
		/// <summary>
		/// Does nothing, as there is nothing to release.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
