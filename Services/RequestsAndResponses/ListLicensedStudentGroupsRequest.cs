namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists the authenticated student's groups with, for each, whether a licence lets the student run in it.
	/// </summary>
	public class ListLicensedStudentGroupsRequest : ImagineRequest
	{
		public byte[] AuthenticationToken { get; set; }
	}
}
