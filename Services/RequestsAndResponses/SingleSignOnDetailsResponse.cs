namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to SingleSignOnDetailsRequest: whether single sign-on is on, and the dispatcher page and realm to redirect to.
	/// </summary>
	public class SingleSignOnDetailsResponse : ImagineResponse
	{
		public bool SsoEnabled { get; set; }

		public string DispatcherPageUrl { get; set; }

		public string Realm { get; set; }
	}
}
