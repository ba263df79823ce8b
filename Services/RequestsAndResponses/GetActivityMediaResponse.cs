namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to GetActivityMediaRequest.
	/// </summary>
	public class GetActivityMediaResponse : ImagineResponse
	{
	}
}
