using Imagine.Business.Model;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Reports the finished activity and session state and asks for the next activity.
	/// </summary>
	public class GetNextActivityRequest : ImagineRequest
	{
		public byte[] AuthenticationToken { get; set; }

		public GetNextActivityInfo Model { get; set; }
	}
}
