namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListActivitiesRequest.
	/// </summary>
	public class ListActivitiesResponse : ImagineResponse
	{
	}
}
