namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to LogRequest; it carries nothing beyond the base Exception fields.
	/// </summary>
	public class LogResponse : ImagineResponse
	{
	}
}
