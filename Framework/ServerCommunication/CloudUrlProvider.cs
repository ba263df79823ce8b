/*
 * Builds the base URIs for the manager, sequencer and logger services from an environment prefix.
 * Each property call recomputes its URI from the current prefix, so setting EnvironmentPrefix
 * changes every later address. A prefix ending in "_cloud" selects a local host with one port per
 * service. Otherwise the host is the prefix followed directly by the service name, over https
 * unless the prefix ends in "_http".
 */
using System;
using System.Collections.Concurrent;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.Scripting;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    public class CloudUrlProvider : ICloudUrlProvider
    {
	    private readonly ICloudSiteCodeProvider _cloudSiteCodeProvider;
        private string _environmentPrefix;

        public CloudUrlProvider(ICloudSiteCodeProvider cloudSiteCodeProvider)
		{
			_cloudSiteCodeProvider = cloudSiteCodeProvider;
		}

        public Uri SequencerApi
        {
            get { return GetUrlForApiByName("sequencer"); }
        }

        public Uri ManagerApi
        {
            get { return GetUrlForApiByName("manager"); }
        }

        public Uri LogApi
        {
            get { return GetUrlForApiByName("logger"); }
        }

        /// <summary>
        /// Student data is served by the sequencer, as CloudStudentDataProvider's studentData calls show.
        /// </summary>
        public Uri StudentDataApi
        {
            get { return SequencerApi; }
        }

	    private Uri GetUrlForApiByName(string name)
	    {
			if (EnvironmentPrefix.EndsWith("_cloud"))
			{
				var localEnv = EnvironmentPrefix.Replace("_cloud", string.Empty);
				switch (name)
				{
					case "manager":
						return new Uri("http://" + localEnv);
					case "sequencer":
						return new Uri("http://" + localEnv + ":81");
					case "logger":
						return new Uri("http://" + localEnv + ":82");
					default:
						throw new ArgumentException("Unknown API name for local dev environment");
				}
			}

		    String protocol = "https";
		    var environmentPrefix = EnvironmentPrefix;
			if (environmentPrefix.EndsWith("_http"))
			{
				protocol = "http";
				environmentPrefix = environmentPrefix.Replace("_http", string.Empty);
			}
		    return new Uri(String.Format("{0}://{1}{2}.my.learning-platform.example", protocol, environmentPrefix, name));
	    }

        public string EnvironmentPrefix
        {
            // A prefix set here overrides the site code provider's prefix. The result is always
            // lower-cased, and a null from both sources throws.
            get { return (_environmentPrefix??_cloudSiteCodeProvider.EnvironmentPrefix).ToLower(); }
            set { _environmentPrefix = value; }
        }
    }
}
