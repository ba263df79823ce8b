using System.Collections.Generic;

namespace Imagine.Automation
{
	/// <summary>
	/// One-argument form of Flow.Add used by the tests. The key is a "state.interaction" pair;
	/// VerifyFlow sets it to true when the activity reaches it and VerifyFlowAtEnd requires every
	/// key to be true. A key added with enforce false is allowed but not required, so it starts
	/// as already met.
	/// </summary>
	public static class FlowExtensions
	{
		public static void Add(this Dictionary<string, bool> flow, string key, bool enforce = true)
		{
			flow.Add(key, !enforce);
		}
	}
}
