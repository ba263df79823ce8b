/*
 * Holds the group assignments that an older engine returns for the authenticated student, with no
 * licence flags.
 */
using Imagine.Business.Model;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListStudentGroupsRequest.
	/// </summary>
	public class ListStudentGroupsResponse : ImagineResponse
	{
		public StudentGroupAssignment[] StudentGroups { get; set; }
	}
}
