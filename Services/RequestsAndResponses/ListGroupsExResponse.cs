namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListGroupsExRequest.
	/// </summary>
	public class ListGroupsExResponse : ImagineResponse
	{
	}
}
