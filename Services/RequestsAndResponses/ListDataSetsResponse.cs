namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListDataSetsRequest.
	/// </summary>
	public class ListDataSetsResponse : ImagineResponse
	{
	}
}
