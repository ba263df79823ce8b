namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListStrandPositionRequest.
	/// </summary>
	public class ListStrandPositionResponse : ImagineResponse
	{
	}
}
