namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListInstitutionsExRequest.
	/// </summary>
	public class ListInstitutionsExResponse : ImagineResponse
	{
	}
}
