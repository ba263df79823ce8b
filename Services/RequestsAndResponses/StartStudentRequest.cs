namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Starts a session for the student in the chosen group.
	/// </summary>
	public class StartStudentRequest : ImagineRequest
	{
		public byte[] AuthenticationToken { get; set; }

		public long StudentId { get; set; }

		public long GroupId { get; set; }

		public bool LegacyAuthentication { get; set; }
	}
}
