namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to CreateInstitutionRequest.
	/// </summary>
	public class CreateInstitutionResponse : ImagineResponse
	{
	}
}
