namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to CreateUsersRequest.
	/// </summary>
	public class CreateUsersResponse : ImagineResponse
	{
	}
}
