namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Lists data sets (known type only).
	/// </summary>
	public class ListDataSetsRequest : ImagineRequest
	{
	}
}
