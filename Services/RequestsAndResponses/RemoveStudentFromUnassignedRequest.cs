namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Removes a student from the unassigned list (management call; known type only).
	/// </summary>
	public class RemoveStudentFromUnassignedRequest : ImagineRequest
	{
	}
}
