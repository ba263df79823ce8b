namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to PingRequest.
	/// </summary>
	public class PingResponse : ImagineResponse
	{
	}
}
