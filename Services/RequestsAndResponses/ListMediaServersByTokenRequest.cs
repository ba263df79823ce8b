namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asks for the media servers of the institution of the session with this start token (Token may be null before a student is started).
	/// </summary>
	public class ListMediaServersByTokenRequest : ImagineRequest
	{
		public byte[] Token { get; set; }
	}
}
