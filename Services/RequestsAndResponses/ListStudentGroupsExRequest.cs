namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists student group assignments with details (management call; known type only).
	/// </summary>
	public class ListStudentGroupsExRequest : ImagineRequest
	{
	}
}
