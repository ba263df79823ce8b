namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to LoadSettingRequest.
	/// </summary>
	public class LoadSettingResponse : ImagineResponse
	{
	}
}
