namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asks for the student import definition file (management call; known type only).
	/// </summary>
	public class StudentImportDefFileRequest : ImagineRequest
	{
	}
}
