namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Saves the progress of the running activity on the engine (known type only).
	/// </summary>
	public class SaveActivityProgressRequest : ImagineRequest
	{
	}
}
