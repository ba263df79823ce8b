namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to RequiredSharedCodeVersionRequest: the version the engine requires and the date of the engine's shared code (may be null).
	/// </summary>
	public class RequiredSharedCodeVersionResponse : ImagineResponse
	{
		public string RequiredVersion { get; set; }

		public string CurrentSharedCodeDate { get; set; }
	}
}
