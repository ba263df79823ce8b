namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to StartStudentRequest. Token is null when the engine refused to start the session; SessionTime is the prescribed session length in whole minutes.
	/// </summary>
	public class StartStudentResponse : ImagineResponse
	{
		public byte[] Token { get; set; }

		public string Name { get; set; }

		public int SessionTime { get; set; }
	}
}
