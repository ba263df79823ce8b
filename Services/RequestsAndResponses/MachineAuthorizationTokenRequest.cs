namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asks for a machine authorization token (known type only).
	/// </summary>
	public class MachineAuthorizationTokenRequest : ImagineRequest
	{
	}
}
