namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Assigns students to a group (management call; known type only).
	/// </summary>
	public class AssignStudentsRequest : ImagineRequest
	{
	}
}
