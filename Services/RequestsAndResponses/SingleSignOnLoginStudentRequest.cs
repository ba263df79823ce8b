namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Logs a student in with the signed single sign-on response details.
	/// </summary>
	public class SingleSignOnLoginStudentRequest : ImagineRequest
	{
		public string ResponseDetails { get; set; }

		public string Signature { get; set; }
	}
}
