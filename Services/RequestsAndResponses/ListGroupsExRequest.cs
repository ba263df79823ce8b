namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists groups with details (management call; known type only).
	/// </summary>
	public class ListGroupsExRequest : ImagineRequest
	{
	}
}
