namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists institutions with details (management call; known type only).
	/// </summary>
	public class ListInstitutionsExRequest : ImagineRequest
	{
	}
}
