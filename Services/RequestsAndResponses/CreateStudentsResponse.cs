namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to CreateStudentsRequest.
	/// </summary>
	public class CreateStudentsResponse : ImagineResponse
	{
	}
}
