namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Creates users (management call; known type only).
	/// </summary>
	public class CreateUsersRequest : ImagineRequest
	{
	}
}
