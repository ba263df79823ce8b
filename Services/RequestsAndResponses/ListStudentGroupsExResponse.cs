namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListStudentGroupsExRequest.
	/// </summary>
	public class ListStudentGroupsExResponse : ImagineResponse
	{
	}
}
