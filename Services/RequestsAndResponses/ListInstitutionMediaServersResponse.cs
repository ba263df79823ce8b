using Imagine.Business.Model;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Answer to ListMediaServersByTokenRequest. Older engines fill only MediaServerUrls; newer ones fill MediaServers.
	/// </summary>
	public class ListInstitutionMediaServersResponse : ImagineResponse
	{
		public InstitutionMediaServer[] MediaServers { get; set; }

		public string[] MediaServerUrls { get; set; }
	}
}
