namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to GetActivityPrintoutRequest.
	/// </summary>
	public class GetActivityPrintoutResponse : ImagineResponse
	{
	}
}
