namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Logs a teacher in with the signed single sign-on response details.
	/// </summary>
	public class SingleSignOnLoginUserRequest : ImagineRequest
	{
		public string ResponseDetails { get; set; }

		public string Signature { get; set; }
	}
}
