namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists users with details (management call; known type only).
	/// </summary>
	public class ListUsersExRequest : ImagineRequest
	{
	}
}
