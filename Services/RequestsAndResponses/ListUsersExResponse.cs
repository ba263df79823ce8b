namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListUsersExRequest.
	/// </summary>
	public class ListUsersExResponse : ImagineResponse
	{
	}
}
