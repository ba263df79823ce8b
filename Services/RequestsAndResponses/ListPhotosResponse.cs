namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListPhotosRequest.
	/// </summary>
	public class ListPhotosResponse : ImagineResponse
	{
	}
}
