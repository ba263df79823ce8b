namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to AssignStudentsRequest.
	/// </summary>
	public class AssignStudentsResponse : ImagineResponse
	{
	}
}
