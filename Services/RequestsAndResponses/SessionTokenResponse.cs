namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to SessionTokenRequest.
	/// </summary>
	public class SessionTokenResponse : ImagineResponse
	{
	}
}
