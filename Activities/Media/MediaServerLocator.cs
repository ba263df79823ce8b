/*
 * Asks the engine for the institution's media servers and always ends by passing a list to the
 * callback, even on failure. The request carries the session token from a stored start-student
 * response when there is one. The reply's prioritized list is used if present; otherwise its plain
 * URL list is wrapped with priority 1. When the list ends up empty, after no response, an
 * exception or an empty reply, one server derived from the engine address preference is inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Business.Model;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Services.RequestsAndResponses;
using Imagine.Interface.Static;
using Uniject;

namespace Imagine.Activities.Media
{
    public class MediaServerLocator
    {
        private readonly ILogger _logger;
        private readonly IEngineProxy _engineProxy;
        private readonly IPreferences _preferences;

        public MediaServerLocator(ILogger logger, IEngineProxy engineProxy, IPreferences preferences)
        {
            _logger = logger;
            _engineProxy = engineProxy;
            _preferences = preferences;
        }

        public void GetMediaServers(Action<IList<InstitutionMediaServer>> callback)
        {
            _logger.Debug("Asking engine for list of media servers.");
            try
            {
                byte[] token = null;
                // Without a stored start-student response, the token stays null and the request
                // goes out without one.
                if (Persistent.SessionVariables.ContainsKey("StartStudentResponse"))
                {
                    token = ((StartStudentResponse)Persistent.SessionVariables["StartStudentResponse"]).Token;
                }

                _engineProxy.ProcessRequest(new Agatha.Common.Request[] { new ListMediaServersByTokenRequest { Token = token } },
                                            responses =>
                                            {
                                                var response = responses.Get<ListInstitutionMediaServersResponse>();
                                                // The prioritized list is preferred; plain URLs all
                                                // get priority 1, the same as the engine-derived
                                                // fallback server.
                                                var mediaServers = response.MediaServers != null ? response.MediaServers.ToList() : response.MediaServerUrls.Select(x => new InstitutionMediaServer(x, (byte)1)).ToList();
                                                _logger.DebugFormat("Engine responded with list of {0} media servers.", mediaServers.Count);
                                                HandleResponse(callback, mediaServers);
                                            },
                                            ex =>
                                            {
                                                _logger.Debug("Engine didn't respond to request for list of media servers.");
                                                // The failure path yields an empty list, so
                                                // HandleResponse can substitute the engine-derived
                                                // server.
                                                HandleResponse(callback, new List<InstitutionMediaServer>());
                                            });
            }
            catch (Exception e)
            {
                _logger.DebugFormat("Exception requesting list of media servers.  Exception message: {0}, Stack trace: {1}", e.Message, e.StackTrace);
                // Exceptions thrown while sending also end in the callback, so callers are not
                // left waiting.
                HandleResponse(callback, new List<InstitutionMediaServer>());
            }
        }

        private void HandleResponse(Action<IList<InstitutionMediaServer>> callback, List<InstitutionMediaServer> mediaServers)
        {
            if (!mediaServers.Any())
            {
                // No response from engine -- assume we're Pro with default engine address
                var mediaServer = GetEngineMediaServer();
                // A missing or unparseable engine address leaves the list empty, and the callback
                // then receives an empty list.
                if (mediaServer != null)
                {
                    mediaServers.Insert(0, mediaServer);
                }
            }

            _logger.DebugFormat("Current media servers are: {0}", string.Join("|", mediaServers.Select(u => u.ToString()).ToArray()));
            callback(mediaServers);
        }

        private InstitutionMediaServer GetEngineMediaServer()
        {
            var engineAddress = _preferences.GetString("EngineAddress");
            if (string.IsNullOrEmpty(engineAddress))
            {
                _logger.WarnFormat("Engine address not found in preferences.");
                return null;
            }

            try
            {
                // Remove scheme from engine address before creating UriBuilder
                if (engineAddress.ToLower().StartsWith("http://") || engineAddress.ToLower().StartsWith("https://"))
                {
                    var uri =new Uri(engineAddress);
                    engineAddress = uri.Host;
                }

                var builder = new UriBuilder("http://" + engineAddress)
                {
                    Port = MediaPathResolver.MediaServerPort,
                    Path = "media/"
                };

                return new InstitutionMediaServer(builder.ToString(), (byte)1);
            }
            catch (Exception e)
            {
                _logger.WarnFormat("Unable to build the media address from engine address {0}: {1}", engineAddress, e.ToString());
                return null;
            }
        }
    }
}
