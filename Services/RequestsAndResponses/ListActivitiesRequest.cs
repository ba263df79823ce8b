namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists activities (known type only).
	/// </summary>
	public class ListActivitiesRequest : ImagineRequest
	{
	}
}
