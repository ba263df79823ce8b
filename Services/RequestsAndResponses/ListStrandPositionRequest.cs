namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists strand positions (known type only).
	/// </summary>
	public class ListStrandPositionRequest : ImagineRequest
	{
	}
}
