/*
 * Exchanges session data with cloud services over REST: it asks the sequencer for the next
 * activity, stores recordings, saves progress, reports completion and fetches settings. Each
 * request is built by the rest client factory, with JSON bodies from the dynamic data provider.
 * Results come back through continuations that either complete a TaskCompletionSource or map the
 * response to a RequestResult. Session data is shared state: OnGetNextActivitySuccess fills in the
 * activity, data set and product, and the recording, progress and completion calls read or check
 * that activity. As a result, an activity must have been requested first. TerminateSession resets
 * that state locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Imagine.Business.Model;
using QuaviTix.Tasks;
using Imagine.Interface;
using Imagine.Interface.Framework;
using Imagine.Interface.WireEntities;
using ActivityCompleted = Imagine.Interface.WireEntities.ActivityCompleted;

namespace Imagine.Framework.ServerCommunication
{
    public class CloudCommunication : IServerCommunication
    {
        private readonly IRestClientFactory _restClientFactory;
        private readonly ISessionData _sessionData;
        private readonly ISupportedActivitiesProvider _supportedActivitiesProvider;
        private readonly ILogger _logger;
        private readonly IProductFeatureInfo _productConfigurator;
        private readonly ICloudUrlProvider _cloudUrlProvider;
        private readonly IPreviousActivityData _previousActivityData;
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private readonly ICompletedActivityDataBuilder _completedActivityDataBuilder;
        private readonly IOAuthTokenInfo _oAuthTokenInfo;
        private readonly IApplication _application;
        private readonly ISessionTimes _sessionTimes;
        private readonly ICloudSiteCodeProvider _cloudSiteCodeProvider;

        public CloudCommunication(IRestClientFactory restClientFactory, ISessionData sessionData, ISupportedActivitiesProvider supportedActivitiesProvider, ILogger logger, IProductFeatureInfo productConfigurator, ICloudUrlProvider cloudUrlProvider, IPreviousActivityData previousActivityData, IDynamicDataProvider dynamicDataProvider, ICompletedActivityDataBuilder completedActivityDataBuilder, IOAuthTokenInfo oAuthTokenInfo, IApplication application, ISessionTimes sessionTimes, ICloudSiteCodeProvider cloudSiteCodeProvider)
        {
            // Only these four dependencies are checked here; the others are stored as given and
            // first used when a request is made.
            if (restClientFactory == null)
                throw new ArgumentNullException("restClientFactory");
            if (sessionData == null)
                throw new ArgumentNullException("sessionData");
            if (logger == null)
                throw new ArgumentNullException("logger");
            if (productConfigurator == null)
                throw new ArgumentNullException("productConfigurator");

            _restClientFactory = restClientFactory;
            _sessionData = sessionData;
            _supportedActivitiesProvider = supportedActivitiesProvider;
            _logger = logger;
            _productConfigurator = productConfigurator;
            _cloudUrlProvider = cloudUrlProvider;
            _previousActivityData = previousActivityData;
            _dynamicDataProvider = dynamicDataProvider;
            _completedActivityDataBuilder = completedActivityDataBuilder;
            _oAuthTokenInfo = oAuthTokenInfo;
            _application = application;
            _sessionTimes = sessionTimes;
            _cloudSiteCodeProvider = cloudSiteCodeProvider;
        }

        /// <summary>
        /// Uploads recordings in two steps: a JSON POST of their names with the session's activity,
        /// data set and product, then one PUT of raw bytes per id that the server returns, done in
        /// OnStoreRecordingsMetaDataSuccess. The returned task completes once the metadata response
        /// has been handled, without waiting for the PUTs, and always with null, because failures
        /// are only logged.
        /// </summary>
        public Task StoreRecordingsAsync(RecordingInfo[] recordingData)
        {
            if (recordingData == null)
                throw new ArgumentNullException("recordingData");
            // An empty array throws, but an array whose entries all lack audio does not: the
            // filter below drops entries with null or zero-length RawAudioData and returns a
            // completed task if none remain. For example, three recordings, one with empty audio,
            // post two names.
            if (recordingData.Length == 0)
                throw new ArgumentException("Should not be empty", "recordingData");

            recordingData = recordingData.Where(x => x.RawAudioData != null && x.RawAudioData.Length > 0).ToArray();
            if (recordingData.Length == 0)
                return Task.FromResult<object>(null);


            // Without a leading slash the path resolves relative to SequencerApi: it is appended
            // when that base ends in a slash and replaces the last segment when it does not. The
            // other sequencer calls build their URIs the same way.
            var createRecordingMetadataUri = new Uri(_cloudUrlProvider.SequencerApi, "v0.2/activities/recordings");

            var createRecordingMetadataHeaders = new Dictionary<string, string>
            {
                {"Content-Type", "application/json"}
            };

            var createRecordingMetadata = new StoreRecordingsMetaDataRequest
            {
                Activity = _sessionData.Activity,
                DataSetNum = _sessionData.DataSetNum,
                Product = _sessionData.Product.ToCloudProduct(),
                RecordingDatas = recordingData.Select(d => new RecordingMetaData { Name = d.RecordingName }).ToArray()
            };
            var createRecordingMetadataJson = _dynamicDataProvider.GetJson(createRecordingMetadata);

            var postRecordingMetaDataClient = _restClientFactory.Create(HttpVerb.POST, createRecordingMetadataUri.ToString(), createRecordingMetadataJson, createRecordingMetadataHeaders);
            var storeRecordingsTcs = new TaskCompletionSource<object>();
            // The Task returned by OnStoreRecordingsMetaDataSuccess is not awaited. Any exception
            // it throws synchronously, including a rejected response body, is caught and logged,
            // and storeRecordingsTcs completes with null either way.
            postRecordingMetaDataClient.Execute().ContinueWith(task =>
                {
                    try
                    {
                        OnStoreRecordingsMetaDataSuccess(task, recordingData);
                    }
                    catch (Exception e)
                    {
                        _logger.Error("Failed Cloud request: " + e.Message);
                    }
                    storeRecordingsTcs.SetResult(null);
                }, TaskContinuationOptions.ExecuteSynchronously);
            return storeRecordingsTcs.Task;
        }

        /// <summary>
        /// Runs when the metadata POST completes. A failed response is logged and yields a
        /// completed task; otherwise each returned recording id gets one PUT of raw audio. The
        /// returned task completes once every PUT has finished, whether or not it succeeded.
        /// </summary>
        private Task OnStoreRecordingsMetaDataSuccess(Task<RestResponse> task, RecordingInfo[] recordingData)
        {
            if (!task.Result.IsSuccess)
            {
                HandleError(task.Result.ErrorDetails);
                return Task.FromResult<object>(null);
            }

            // An empty body, or a response with a null or empty id list, throws;
            // StoreRecordingsAsync catches and logs it.
            if (string.IsNullOrEmpty(task.Result.Content))
                throw new ArgumentNullException("result");

            if (recordingData == null)
                throw new ArgumentNullException("_recordingData");
            if (recordingData.Length == 0)
                throw new ArgumentException("Should not be empty", "_recordingData");

            var createRecordingMetadataResponse = _dynamicDataProvider.GetFromJson<StoreRecordingsMetaDataResponse>(task.Result.Content);
            if (createRecordingMetadataResponse.RecordingIds == null)
                throw new ArgumentNullException("StoreRecordingsMetaDataResponse.RecordingIds");
            if (!createRecordingMetadataResponse.RecordingIds.Any())
                throw new ArgumentException("Can't be empty", "StoreRecordingsMetaDataResponse.RecordingIds");

            var recordingIds = createRecordingMetadataResponse.RecordingIds.ToArray();

            var storeRecordingHeaders = new Dictionary<string, string>
            {
                {"Content-Type", "application/octet-stream"}
            };

            // Shared counter for the PUT continuations, which may finish on different threads.
            // Interlocked.Increment lets exactly one of them see the total and complete tcs. The
            // id list was checked to be non-empty, so the count can reach that total.
            var completedSoFar = 0;
            var tcs = new TaskCompletionSource<object>();
            // Ids are paired with recordings by position, so the response must list ids in the
            // order the names were posted and no more ids than recordings. For example, recordings
            // A and B with ids 7 and 9 send A's bytes to recordings/7 and B's to recordings/9.
            for (var i = 0; i < recordingIds.Length; i++)
            {
                var recordingIdUri = new Uri(_cloudUrlProvider.SequencerApi, string.Format("v0.2/activities/recordings/{0}", recordingIds[i]));
                var putRecordingClient = _restClientFactory.Create(HttpVerb.PUT, recordingIdUri.ToString(), recordingData[i].RawAudioData, storeRecordingHeaders);

                putRecordingClient.Execute().ContinueWith(t =>
                    {
                        if (Interlocked.Increment(ref completedSoFar) == recordingIds.Length)
                        {
                            tcs.SetResult(null);
                        }
                    }, TaskContinuationOptions.ExecuteSynchronously);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Posts the given key/value pairs with the current activity to the activities endpoint.
        /// The task from Execute is neither awaited nor returned, so the method returns before the
        /// request finishes and the caller gets no success or failure.
        /// </summary>
        public void SaveActivityProgress(Dictionary<string, string> activitySavedData)
        {
            if (activitySavedData == null)
                throw new ArgumentNullException("activitySavedData");
            if (activitySavedData.Count == 0)
                throw new ArgumentException("Can't be empty", "activitySavedData");

            // Requires an activity in session data, which OnGetNextActivitySuccess sets; without
            // one, this throws before any request is made.
            if (_sessionData.Activity == null)
                throw new ArgumentNullException("_studentSession.Activity");

            var activityCompletedEndpoint = new Uri(_cloudUrlProvider.SequencerApi, "v0.2/activities");
            var headers = new Dictionary<string, string>
            {
                {"Content-Type", "application/json"}
            };

            var saveActivityProgressRequest = new SaveActivityProgressRequest
            {
                Activity = _sessionData.Activity,
                ActivitySavedDataCollection = activitySavedData.Select(
                    x => new ActivityCompleted.ActivitySavedData
                    {
                        Key = x.Key,
                        Value = x.Value
                    }
                    ).ToArray()
            };

            var json = _dynamicDataProvider.GetJson(saveActivityProgressRequest);
            var client = _restClientFactory.Create(HttpVerb.POST, activityCompletedEndpoint.ToString(), json, headers);
            var response = client.Execute();
        }

        /// <summary>
        /// Sends the builder's completed-activity data with a PUT to the same endpoint that
        /// SaveActivityProgress posts to, and maps the response's IsSuccess into a RequestResult.
        /// </summary>
        public Task<RequestResult> SendActivityCompleted(ActivityEndedEventArgs activityEndedEventArgs)
        {
            // With no current activity, success is returned at once and no request is made.
            if(_sessionData.Activity == null)
                return Task.FromResult(new RequestResult(true));

            var activityCompletedEndpoint = new Uri(_cloudUrlProvider.SequencerApi, "v0.2/activities");
            var headers = new Dictionary<string, string>
            {
                {"Content-Type", "application/json"}
            };

            var processCompletedActivityRequest = new ActivityCompleted.ProcessCompletedActivityRequest
            {
                Product = ProductName,
                CompletedActivityData = _completedActivityDataBuilder.Build()
            };

            var json = _dynamicDataProvider.GetJson(processCompletedActivityRequest);
            var client = _restClientFactory.Create(HttpVerb.PUT, activityCompletedEndpoint.ToString(), json, headers);
            return client.Execute().ContinueWith(x => new RequestResult(x.Result.IsSuccess), TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Ends the session locally only: it resets session data and the OAuth token and calls
        /// ActivityEnded and SessionEnded on the session times. No server request is made, and the
        /// returned task is already complete.
        /// </summary>
        public Task TerminateSession(SessionEndingStatus sessionEndingStatus)
        {
            _sessionData.Reset();
            _oAuthTokenInfo.Reset();
            _sessionTimes.ActivityEnded();
            _sessionTimes.SessionEnded();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Fetches settings from the manager API, identifying the client by access token when one
        /// is present and by site code otherwise.
        /// </summary>
        public Task<SettingsRequestResult> GetSettingsBundle()
        {
            var settingsEndpoint = new Uri(_cloudUrlProvider.ManagerApi, "v1.0/settings");

            // Example: with access token abc the query becomes ?token=abc even if a site code is
            // also set. With no token and site code 123 it is ?sitecode=123. With neither, an
            // error is logged and a failed result is returned without a request.
            var urlParameters = "?";
            if (!string.IsNullOrEmpty(_oAuthTokenInfo.AccessToken))
            {
                urlParameters += "token=" + _oAuthTokenInfo.AccessToken;
            }
            else if (!string.IsNullOrEmpty(_cloudSiteCodeProvider.SiteCode))
            {
                urlParameters += "sitecode=" + _cloudSiteCodeProvider.SiteCode;
            }
            else
            {
                _logger.Error("No valid sitecode or auth token present, cannot retrieve settings");
                return Task.FromResult(new SettingsRequestResult(false));
            }

            var client = _restClientFactory.Create(HttpVerb.GET, settingsEndpoint + urlParameters);
            return client.Execute().ContinueWith(x => ParseSettings(x), TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Success mirrors the response's IsSuccess. Settings is filled only when the body is
        /// non-empty, so a successful empty response yields Success true with Settings left unset.
        /// ParsedObjects is read from the same provider right after LoadJson.
        /// </summary>
        private SettingsRequestResult ParseSettings(Task<RestResponse> task)
        {
            var resultBase = new SettingsRequestResult(task.Result.IsSuccess);

            if (resultBase.Success && !string.IsNullOrEmpty(task.Result.Content))
            {
                _logger.Info("Server settings from cloud: \n" + task.Result.Content);

                _dynamicDataProvider.LoadJson(task.Result.Content);
                resultBase.Settings = _dynamicDataProvider.ParsedObjects;
            }
            return resultBase;
        }


        /// <summary>
        /// Check sequencer API to get next activity available to the service/client
        /// </summary>
        /// <remarks>
        /// When the client connects first to the service, it passes the service
        /// its standard activity hash for all activities it supports.
        ///
        /// Thereafter if the activity for that session should, for ex, be DragIT, but
        /// that activity is not supported by the client, the client will send a
        /// POST to activities/support with the list of compatible activities
        /// so that the service can query next activity using:
        /// GET activities?product={product}&clientActivitySupport={client_version_hash}
        ///
        /// </remarks>
        public Task<RequestResult> RequestActivityFromEngine()
        {
            // Works in three stages: wait for the supported-activities hash, GET the next activity
            // with it, and on certain failures post the supported activities and retry the GET
            // once.
            var processTcs = new TaskCompletionSource<RequestResult>();

            _supportedActivitiesProvider.SupportedActivitiesHash.ContinueWith(x =>
            {
                // A faulted hash task is reported through HandleError with its innermost exception
                // message, and no request is sent.
                if (x.IsFaulted)
                {
                    processTcs.SetResult(HandleError(x.Exception.GetBaseException().Message));
                    return;
                }
                var getActivityUri = new Uri(_cloudUrlProvider.SequencerApi, string.Format("v0.2/activities?product={0}&clientActivitySupport={1}", ProductName, x.Result));
                var restClient = _restClientFactory.Create(HttpVerb.GET, getActivityUri.ToString());
                restClient.Execute().ContinueWith(initialGnaTask =>
                {
                    if (initialGnaTask.Result.IsSuccess)
                    {
                        processTcs.SetResult(OnGetNextActivitySuccess(initialGnaTask.Result.Content));
                    }
                    else if (initialGnaTask.Result.StatusCode == 404 || _application.IsChromeBook || _application.IsWebPlayer || _application.IsAndroid)
                    {
                        // Reached when the GET returned 404, or on ChromeBook, web player or
                        // Android after any failure. The client posts its supported activities
                        // and, if that succeeds, repeats the same GET once with a fresh client.
                        // Any other failure is logged and returned as unsuccessful.
                        SendActivityHash().ContinueWith(sendHashTask =>
                        {
                            if (sendHashTask.Result.Success)
                            {
                                restClient = _restClientFactory.Create(HttpVerb.GET, getActivityUri.ToString());
                                restClient.Execute().ContinueWith(retryGnaTask =>
                                {
                                    if (retryGnaTask.Result.IsSuccess)
                                    {
                                        processTcs.SetResult(OnGetNextActivitySuccess(retryGnaTask.Result.Content));
                                    }
                                    else
                                    {
                                        processTcs.SetResult(HandleError(retryGnaTask.Result.ErrorDetails));
                                    }
                                }, TaskContinuationOptions.ExecuteSynchronously);
                            }
                            else
                            {
                                // Nothing is logged here; SendActivityHash logs a failed POST
                                // itself.
                                processTcs.SetResult(new RequestResult(false));
                            }
                        }, TaskContinuationOptions.ExecuteSynchronously);
                    }
                    else
                    {
                        processTcs.SetResult(HandleError(initialGnaTask.Result.ErrorDetails));
                    }

                }, TaskContinuationOptions.ExecuteSynchronously);
            }, TaskContinuationOptions.ExecuteSynchronously);

            return processTcs.Task;
        }

        /// <summary>
        /// A non-empty AlternateProduct overrides the cloud name derived from ProductFeature. The
        /// result is used as the product query value and in completion requests.
        /// </summary>
        private string ProductName
        {
            get
            {
                return string.IsNullOrEmpty(_productConfigurator.AlternateProduct) ? _productConfigurator.ProductFeature.ToCloudProduct() : _productConfigurator.AlternateProduct;
            }
        }

        /// <summary>
        /// Posts the client's supported-activities JSON to the support endpoint. A faulted or
        /// canceled JSON task, or a failed POST, yields an unsuccessful result, but only a failed
        /// POST is logged.
        /// </summary>
        private Task<RequestResult> SendActivityHash()
        {
            var taskSource = new TaskCompletionSource<RequestResult>();

            var header = new Dictionary<string, string> { { "Content-Type", "application/json" } };
            var url = new Uri(_cloudUrlProvider.SequencerApi, "v0.2/activities/support");
            _supportedActivitiesProvider.ClientActivitiesSupportedJson.ContinueWith(x =>
                {
                    if (x.IsFaulted || x.IsCanceled)
                    {
                        taskSource.SetResult(new RequestResult(false));
                        return;
                    }
                    var restClient = _restClientFactory.Create(HttpVerb.POST, url.ToString(), x.Result, header);
                    restClient.Execute().ContinueWith(task =>
                        {
                            if (task.Result.IsSuccess)
                            {
                                taskSource.SetResult(new RequestResult(true));
                            }
                            else
                            {
                                HandleError(task.Result.ErrorDetails);
                                taskSource.SetResult(new RequestResult(false));
                            }
                        }, TaskContinuationOptions.ExecuteSynchronously);
                }, TaskContinuationOptions.ExecuteSynchronously);
            return taskSource.Task;
        }

        /// <summary>
        /// Logs the server's error details and returns a failed RequestResult, so callers can log
        /// and produce a result in one call.
        /// </summary>
        private RequestResult HandleError(string result)
        {
            _logger.Error("Failed Cloud request: " + result);
            return new RequestResult(false);
        }

        /// <summary>
        /// Applies a successful next-activity response. It stores the test section, prior recording
        /// names and expected skills in the previous-activity data, points session data at the
        /// selected activity, and returns that activity's class name, data set, specific data and
        /// play count.
        /// </summary>
        private ActivityRequestResult OnGetNextActivitySuccess(string result)
        {
            var returnData = _dynamicDataProvider.GetFromJson<CloudNextActivityResponse>(result);

            var nextActivityGenerationSucceededResult = returnData.SelectedContent;

            _previousActivityData.PlacementTestSection = returnData.TestSection;
            if (returnData.RecordingDatas != null)
            {
                // The server returns only names, so each previous recording gets an empty audio
                // array and an empty string as its last argument.
                _previousActivityData.PreviousRecordings = returnData.RecordingDatas.Select(x => new RecordingInfo(new byte[0], x.Name, String.Empty)).ToArray();
            }
            // Like recordings above, expected skills are replaced only when present, so a response
            // without them keeps the earlier values.
            if (returnData.DiagnosticData != null && returnData.DiagnosticData.ExpectedSkillsToBeScored != null)
            {
                _previousActivityData.ExpectedSkills = returnData.DiagnosticData.ExpectedSkillsToBeScored;
            }

            _sessionData.Activity = nextActivityGenerationSucceededResult.Activity;
            // DataSetNum is cast to int both here and in the returned result, so session data and
            // the result hold the same number.
            _sessionData.DataSetNum = (int)nextActivityGenerationSucceededResult.DataSetNum;
            _sessionData.TimesThrough = nextActivityGenerationSucceededResult.TimesPlayed;
            // Product is the configured feature, not ProductName, so an AlternateProduct is not
            // stored here. StoreRecordingsAsync later sends this value converted with
            // ToCloudProduct.
            _sessionData.Product = _productConfigurator.ProductFeature;

            // The server's activity name is mapped to a client class name through the map for the
            // configured product feature.
            var classNameOfActivity = ActivityNameMap.GetCompletedActivitiesOfProductMode(_productConfigurator.ProductFeature).GetClassName(nextActivityGenerationSucceededResult.Activity);

            return new ActivityRequestResult(
                true,
                classNameOfActivity,
                (int)nextActivityGenerationSucceededResult.DataSetNum,
                nextActivityGenerationSucceededResult.ActivitySpecificDatas.ToActivitySpecificDictionary(),
                nextActivityGenerationSucceededResult.TimesPlayed
                );
        }
    }
}
