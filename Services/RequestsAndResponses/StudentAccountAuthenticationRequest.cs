namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asks the engine for a student by account name; answered by StudentAuthenticationResponse. The password is checked on the client.
	/// </summary>
	public class StudentAccountAuthenticationRequest : ImagineRequest
	{
		public string StudentAccount { get; set; }
	}
}
