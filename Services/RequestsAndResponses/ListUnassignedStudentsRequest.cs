namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists students not in any group (management call; known type only).
	/// </summary>
	public class ListUnassignedStudentsRequest : ImagineRequest
	{
	}
}
