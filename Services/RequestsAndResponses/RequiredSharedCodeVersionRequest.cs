namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Tells the engine the client's shared-code version and asks for the version the engine requires.
	/// </summary>
	public class RequiredSharedCodeVersionRequest : ImagineRequest
	{
		public byte[] AuthenticationToken { get; set; }

		public string ClientSharedCodeVersion { get; set; }
	}
}
