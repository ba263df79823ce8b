/*
 * Prefixes every log message with the state manager's context, read when the message is
 * transformed: the activity name and data set, or "none" and 0 when there is no activity, then the
 * state and interaction joined by a dot.
 */
namespace Imagine.Framework
{
	using Imagine.Interface.Framework;
	using Imagine.Activities;

	public class StateInjectingLogTransformer : ILogTransformer
	{
		private readonly StateManager _stateManager;

		public StateInjectingLogTransformer(StateManager stateManager)
		{
			_stateManager = stateManager;
		}

		private string Prefix
		{
			get
			{
				var activity = _stateManager.Activity;
				var prefix = string.Format("[{0}: {1}, Interaction: {2}.{3}] ",
					activity == null ? "none" : activity.ActivityName,
					activity == null ? 0 : activity.DataSet,
					_stateManager.State,
					_stateManager.Interaction);

				return prefix;
			}
		}

		public string Transform(LogLevel logLevel, string message)
		{
			return Prefix + message;
		}
	}
}
