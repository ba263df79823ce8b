namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asks for a session token (known type only).
	/// </summary>
	public class SessionTokenRequest : ImagineRequest
	{
	}
}
