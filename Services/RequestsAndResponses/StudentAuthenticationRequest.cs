namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asks the engine for a student by student number; answered by StudentAuthenticationResponse. The password is checked on the client.
	/// </summary>
	public class StudentAuthenticationRequest : ImagineRequest
	{
		public string StudentNumber { get; set; }
	}
}
