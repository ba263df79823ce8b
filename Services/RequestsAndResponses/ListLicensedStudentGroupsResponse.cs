using Imagine.Business.Model;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListLicensedStudentGroupsRequest. Login continues only in a group whose CanRunStudent is true.
	/// </summary>
	public class ListLicensedStudentGroupsResponse : ImagineResponse
	{
		public StudentGroupLicense[] StudentGroups { get; set; }
	}
}
