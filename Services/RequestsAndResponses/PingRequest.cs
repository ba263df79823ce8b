namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Checks that the engine answers.
	/// </summary>
	public class PingRequest : ImagineRequest
	{
	}
}
