namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Creates a group (management call; known type only).
	/// </summary>
	public class CreateGroupRequest : ImagineRequest
	{
	}
}
