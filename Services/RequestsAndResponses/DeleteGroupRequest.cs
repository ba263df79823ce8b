namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Deletes a group (management call; known type only).
	/// </summary>
	public class DeleteGroupRequest : ImagineRequest
	{
	}
}
