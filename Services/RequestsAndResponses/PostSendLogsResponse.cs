namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to a log upload.
	/// </summary>
	public class PostSendLogsResponse : ImagineResponse
	{
	}
}
