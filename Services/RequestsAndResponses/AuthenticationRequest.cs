namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asks the engine for a teacher account by name. The password is not sent; it is checked on the client against the AuthenticationResponse (see Unity.RequestsAndResponses.HandleAuthenticationResponse).
	/// </summary>
	public class AuthenticationRequest : ImagineRequest
	{
		public string Account { get; set; }
	}
}
