using Imagine.Business.Model;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to AuthenticationRequest: the account's user record (with its password hash) and the engine's authentication token.
	/// </summary>
	public class AuthenticationResponse : ImagineResponse
	{
		public UserEx User { get; set; }

		public byte[] Token { get; set; }
	}
}
