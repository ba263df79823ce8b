namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListSequenceLogEntriesRequest.
	/// </summary>
	public class ListSequenceLogEntriesResponse : ImagineResponse
	{
	}
}
