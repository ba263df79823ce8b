namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListStudentsExRequest.
	/// </summary>
	public class ListStudentsExResponse : ImagineResponse
	{
	}
}
