/*
 * Posts a session heartbeat as JSON to the student-data service, under the current session ID.
 * SendHeartbeat fills a HeartbeatData with only those optional fields whose arguments differ from
 * their sentinel defaults. It adds a status and end time only when a status is passed, which marks
 * the end of the session. That same status also picks the call flags. With no session ID, no
 * request is made.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.WireEntities;

namespace Imagine.Framework.ServerCommunication
{
    public class Heartbeat : IHeartbeat
    {
        private readonly IRestClientFactory _restClientFactory;
        private readonly ICloudUrlProvider _cloudUrlProvider;
        private readonly ISessionData _sessionData;
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private readonly ILogger _logger;

        public Heartbeat(IRestClientFactory restClientFactory, ICloudUrlProvider cloudUrlProvider, ISessionData sessionData, IDynamicDataProvider dynamicDataProvider, ILogger logger)
        {
            _restClientFactory = restClientFactory;
            _cloudUrlProvider = cloudUrlProvider;
            _sessionData = sessionData;
            _dynamicDataProvider = dynamicDataProvider;
            _logger = logger;
        }

        public Task<RestResponse> SendHeartbeat(int sessionTime, SessionEndingStatus? status = null, DateTime startTime = default(DateTime), DateTime endTime = default(DateTime), int prescribedSessionTime = -1, string productTag = "")
        {
            // Guid.Empty means no session. A completed task with an empty RestResponse is
            // returned, so callers can await it the same way as a real call.
            if (_sessionData.SessionId == Guid.Empty)
            {
                _logger.Debug("No session ID set, not sending heartbeat");
                return Task.FromResult(new RestResponse());
            }

            _logger.Info("Sending heartbeat for session: " + _sessionData.SessionId, true);

            var heartbeat = new HeartbeatData
            {
                SessionTime = sessionTime
            };

            if (startTime != default(DateTime))
            {
                // Uses the round-trip "o" format, an ISO 8601 timestamp with fractional seconds
                // and offset or kind information.
                heartbeat.StartTime = startTime.ToString("o");
            }

			// -1 means "not given"; 0 is still sent.
			if (prescribedSessionTime != -1)
			{
				heartbeat.PrescribedSessionTime = prescribedSessionTime;
			}

			// Only an empty string counts as "not given"; a null tag passes this check and is
			// assigned as null.
			if (productTag != string.Empty)
			{
				heartbeat.ProductTag = productTag;
			}

            if (status.HasValue)
            {
                // An enum value not listed below leaves the status as an empty string, which is
                // still sent.
                var statusString = string.Empty;
                if (status.HasValue)
                {
                    switch (status.Value)
                    {
                        case SessionEndingStatus.Normal:
                            statusString = "normal";
                            break;
                        case SessionEndingStatus.Forced:
                            statusString = "forced";
                            break;
                        case SessionEndingStatus.ForcedByUser:
                            statusString = "userforced";
                            break;
                    }
                }

                heartbeat.Status = statusString;

                // An end time passed without a status is ignored.
                if (endTime != default(DateTime))
                {
                    heartbeat.EndTime = endTime.ToString("o");
                }
            }

            _logger.Info("HeartbeatData: " + heartbeat, true);

            var headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };

            var restClient = _restClientFactory.Create(HttpVerb.POST, GetStudentDataUri(), _dynamicDataProvider.GetJson(heartbeat), headers);

            // Ending heartbeats retry when there is no connection and bypass the cache; regular
            // heartbeats use the default cloud settings.
            return status.HasValue
                ? restClient.Execute(CallFlags.RetryOnCloudNoConnection | CallFlags.DisableCache)
                : restClient.Execute(CallFlags.DefaultCloudSettings);
        }

        public string GetStudentDataUri()
        {
            // Standard Uri resolution applies: if StudentDataApi does not end in "/", its last
            // path segment is replaced by "v0.1/session/{id}".
            return new Uri(_cloudUrlProvider.StudentDataApi, "v0.1/session/" + _sessionData.SessionId).ToString();
        }
    }
}
