namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Deletes users (management call; known type only).
	/// </summary>
	public class DeleteUsersRequest : ImagineRequest
	{
	}
}
