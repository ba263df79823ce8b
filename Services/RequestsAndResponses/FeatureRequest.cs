namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asks whether the engine supports the product feature this client is set to (English or Spanish).
	/// </summary>
	public class FeatureRequest : ImagineRequest
	{
		public bool NeedEnglish { get; set; }

		public bool NeedSpanish { get; set; }
	}
}
