namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists students with details (management call; known type only).
	/// </summary>
	public class ListStudentsExRequest : ImagineRequest
	{
	}
}
