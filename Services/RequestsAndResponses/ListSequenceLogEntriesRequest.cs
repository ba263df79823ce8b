namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists sequence log entries (known type only).
	/// </summary>
	public class ListSequenceLogEntriesRequest : ImagineRequest
	{
	}
}
