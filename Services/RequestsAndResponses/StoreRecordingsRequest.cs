namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Stores student recordings on the engine (known type only).
	/// </summary>
	public class StoreRecordingsRequest : ImagineRequest
	{
	}
}
