namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Deletes an institution (management call; known type only).
	/// </summary>
	public class DeleteInstitutionRequest : ImagineRequest
	{
	}
}
