using Imagine.Business.Model;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to GetNextActivityRequest: the next activity, its data set and the updated session state.
	/// </summary>
	public class GetNextActivityResponse : ImagineResponse
	{
		public ActivityResultInfo Model { get; set; }
	}
}
