/*
 * Uploads a batch of log entries as JSON to the cloud log API and allows only one upload in flight
 * at a time. TransmitLogEntries clears ReadyToSend before executing the POST and sets it again in
 * the continuation, so callers should check ReadyToSend before each call. A call made while it is
 * false sends nothing and returns an already-faulted task.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Tasks;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Framework;
using Imagine.Interface.WireEntities;

namespace Imagine.Framework
{
    public class CloudLogTransmitter : ILogTransmitter
    {
        private readonly ICloudUrlProvider _cloudUrlProvider;
        private readonly IRestClientFactory _restClientFactory;
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public CloudLogTransmitter(ICloudUrlProvider cloudUrlProvider, IRestClientFactory restClientFactory, IDynamicDataProvider dynamicDataProvider)
        {
            _cloudUrlProvider = cloudUrlProvider;
            _restClientFactory = restClientFactory;
            _dynamicDataProvider = dynamicDataProvider;

            ReadyToSend = true;
        }

        public Task TransmitLogEntries(IEnumerable<LogEntry> logEntries)
        {
            var tcs = new TaskCompletionSource<object>();

            if (!ReadyToSend)
            {
                tcs.SetException(new InvalidOperationException("ReadyToSend is false"));
            }
            else
            {
                // The leading slash makes the path absolute, so under Uri resolution any path
                // already on LogApi is replaced and only its scheme, host and port are kept.
                var logEndpoint = new Uri(_cloudUrlProvider.LogApi, "/v0.2/logs");
                var json = _dynamicDataProvider.GetJson(logEntries);
                var client = _restClientFactory.Create(HttpVerb.POST, logEndpoint.ToString(), json, new Dictionary<string, string> { { "Content-Type", "application/json" } });
                // Cleared only after the client is built, so an exception while serializing or
                // building the request leaves ReadyToSend true.
                ReadyToSend = false;
                client.Execute().ContinueWith(task =>
                {
                    if (task.Result.IsSuccess)
                    {
                        tcs.SetResult(null);
                    }
                    else
                    {
                        tcs.SetException(new Exception("Failed to upload logs: " + task.Result.ErrorDetails));
                    }

                    // Reopens sending whether the upload succeeded or failed.
                    ReadyToSend = true;
                }, TaskContinuationOptions.ExecuteSynchronously);
            }

            return tcs.Task;
        }

        public bool ReadyToSend { get; private set; }
    }
}
