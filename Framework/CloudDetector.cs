/*
 * Decides whether cloud communication is used, based only on whether the site code provider holds
 * a valid site code; the answer is read from the provider on each access.
 */
using Imagine.Interface.Domain;
using Imagine.Interface.Framework;
using Imagine.Interface.Services.RestCommunication;

namespace Imagine.Framework
{
	public class CloudDetector : ICloudDetector
	{
		private readonly ICloudSiteCodeProvider _cloudSiteCodeProvider;

		public CloudDetector(ICloudSiteCodeProvider cloudSiteCodeProvider)
		{
			_cloudSiteCodeProvider = cloudSiteCodeProvider;
		}


		public bool UseCloud
		{
			get { return _cloudSiteCodeProvider.HasValidSiteCode; }
		}
	}
}
