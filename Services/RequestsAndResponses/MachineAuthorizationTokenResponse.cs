namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to MachineAuthorizationTokenRequest.
	/// </summary>
	public class MachineAuthorizationTokenResponse : ImagineResponse
	{
	}
}
