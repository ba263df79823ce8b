namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListUnassignedStudentsRequest.
	/// </summary>
	public class ListUnassignedStudentsResponse : ImagineResponse
	{
	}
}
