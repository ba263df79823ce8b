namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists photos (known type only).
	/// </summary>
	public class ListPhotosRequest : ImagineRequest
	{
	}
}
