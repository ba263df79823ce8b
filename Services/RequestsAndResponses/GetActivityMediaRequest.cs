namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asks for an activity's media (known type only).
	/// </summary>
	public class GetActivityMediaRequest : ImagineRequest
	{
	}
}
