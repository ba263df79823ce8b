using QuaviTix.Logging;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Sends a batch of client log entries to the engine's log store; answered by LogResponse.
	/// </summary>
	public class LogRequest : ImagineRequest
	{
		public RawLogEntry[] Entries { get; set; }
	}
}
