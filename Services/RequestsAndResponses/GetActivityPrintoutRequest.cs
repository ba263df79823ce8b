namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asks for an activity's printout (known type only).
	/// </summary>
	public class GetActivityPrintoutRequest : ImagineRequest
	{
	}
}
