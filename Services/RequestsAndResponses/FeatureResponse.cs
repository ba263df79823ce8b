namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to FeatureRequest.
	/// </summary>
	public class FeatureResponse : ImagineResponse
	{
		public bool FeaturesAreSupported { get; set; }
	}
}
