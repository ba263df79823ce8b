using Imagine.Business.Model;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to StudentAuthenticationRequest and StudentAccountAuthenticationRequest: the student record (with its password) and the engine's authentication token.
	/// </summary>
	public class StudentAuthenticationResponse : ImagineResponse
	{
		public StudentEx Student { get; set; }

		public byte[] Token { get; set; }
	}
}
