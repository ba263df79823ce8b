namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Creates students (management call; known type only).
	/// </summary>
	public class CreateStudentsRequest : ImagineRequest
	{
	}
}
