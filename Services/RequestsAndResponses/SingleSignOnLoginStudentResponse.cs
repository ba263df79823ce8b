using Imagine.Business.Model;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to SingleSignOnLoginStudentRequest. Student is null when the engine did not accept the details.
	/// </summary>
	public class SingleSignOnLoginStudentResponse : ImagineResponse
	{
		public StudentEx Student { get; set; }

		public byte[] Token { get; set; }
	}
}
