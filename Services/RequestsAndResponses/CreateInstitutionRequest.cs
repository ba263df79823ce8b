namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Creates an institution (management call; known type only).
	/// </summary>
	public class CreateInstitutionRequest : ImagineRequest
	{
	}
}
