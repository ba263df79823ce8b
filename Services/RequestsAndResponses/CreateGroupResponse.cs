namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to CreateGroupRequest.
	/// </summary>
	public class CreateGroupResponse : ImagineResponse
	{
	}
}
