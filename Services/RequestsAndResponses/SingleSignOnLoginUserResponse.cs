using Imagine.Business.Model;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to SingleSignOnLoginUserRequest. User is null when the engine did not accept the details.
	/// </summary>
	public class SingleSignOnLoginUserResponse : ImagineResponse
	{
		public UserEx User { get; set; }

		public byte[] Token { get; set; }
	}
}
