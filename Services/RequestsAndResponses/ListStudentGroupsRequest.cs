namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists the authenticated student's groups. Older engines only; it carries no licence information (compatibility mode).
	/// </summary>
	public class ListStudentGroupsRequest : ImagineRequest
	{
		public byte[] AuthenticationToken { get; set; }
	}
}
