namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to StudentImportDefFileRequest.
	/// </summary>
	public class StudentImportDefResponse : ImagineResponse
	{
	}
}
