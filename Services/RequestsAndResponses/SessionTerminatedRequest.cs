using Imagine.Business.Model;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Tells the engine the student's session has ended, how, and with which last activity data.
	/// </summary>
	public class SessionTerminatedRequest : ImagineRequest
	{
		public SessionTerminatedInfo Model { get; set; }
	}
}
