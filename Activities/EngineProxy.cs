using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Agatha.Common;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Services.RequestsAndResponses;
using Uniject;
using Thread = System.Threading.Thread;
using Assets.Source.Framework.ServerCommunication;

namespace Imagine.Activities
{
	/// <summary>
	/// Engine service proxy, specialized for use with Unity3d: emphasizes asynchronous api with multiple handlers: 
	/// 
	/// OnResponseAction - an action with one parameter - the decoded response from the server.
	/// OnExceptionAction - a single argument of an event closure, akin to a multi-response, except
	/// the additional error information is passed outward to the caller.
	/// FinallyAction - a final function (can be null) to be called, which functions as an ensure.
	/// RetryHandler - decides whether a failed or slow request is retried, paused, restarted or cancelled.
	///
	/// Dependencies:
	/// 		IApplication, IWebClientFactory, IPreferences, IDateTime
	/// </summary>
	public class EngineProxy : ComponentBase, IEngineProxy
	{
		public const string ActivitiesServicePath = "activities/Process";
		public const string GetSimpleSettingsServicePath = "activities/GetSimpleSettings";

		// Errors returned by Unity are, by nature fuzzy in describing what the
		// error situation actually is.  The UnityErrorXyz are often exact matches
		// and can be used to categorize errors.  For unexpected errors, we simply
		// see the keyword Xyz and they are mapped to network exceptions this way.

		public const string ConnectErrorKeyword			= "connect";
		public const string HostErrorKeyword				= "host";
		public const string SslErrorKeyword				= "SSL";
		public const string Http502ErrorKeyword			= "502";
		public const string Http503ErrorKeyword			= "503";
		public const string Http404ErrorKeyword			= "404";
		public const string TimedOutKeywords				= "timed out";
		public const string CrossDomainKeyword			= "crossdomain";

		public const string UnityErrorConnectToHost		= "Could not connect to the server.";
		public const string UnityErrorCantResolveHost		= "A server with the specified hostname could not be found.";
		public const string UnityErrorServiceNotListening	= "404 Not Found";
		public const string UnityErrorServiceBusy			= "503 Service Unavailable";
		public const string WebPlayerErrorServiceNotAvailable	= "Failed downloading";

		/// <summary>
		/// With RetryBackoffEndTimeMs, these configure the RetryBackoff created per request for
		/// network retries. 15 s is 15000 ms.
		/// </summary>
		public const int RetryBackoffSteps = 10;
		public const double RetryBackoffEndTimeMs = (15 /*sec*/) * 1000;

		// Minimum time a pending request waits before the retry handler is consulted.
		public static readonly TimeSpan MinWaitTime = new TimeSpan(0, 0, 0, 0, 1500); 
		
		// A class to hold all of the context of a request to the Imagine Engine service 
		// Lifetime - valid till lambda completion, must be constructed and initialized per request
		
		public class UnityRequest
		{
			/// <summary>
			/// This is replaced on every resend. Only ProcessResponse and RestartPausedRequests
			/// change it, under lock(request).
			/// </summary>
			public IWebClient RemoteInvocation = null;
			public RetryBackoff RetryBackoffCalculation = null;

			public DateTime OriginalRequestStartTime; // DateTime
			public DateTime LastRequestStartTime; // DateTime
			public TimeSpan CurrentWaitPeriod; // TimeSpan
			public bool RequestPaused = false;
			public bool RequestHandled = false;

			/// <summary>
			/// The serialized body is kept so that retries resend identical bytes without
			/// serializing again.
			/// </summary>
			public byte[] SavedRequestBytes;
			public Type ResponseType;
			public string ResponseSerializerId;
			public RequestProtocolType ProtocolType; // e.g. http or https
			public Uri ServerUri;
			public Action<ReceivedResponses> OnResponseAction { get; set; }
			public Func<NetworkRetryEventArgs, FailedRequestAction> RetryHandler { get; set; }
			public Action<OnErrorEventArgs> OnExceptionAction { get; set; }
			public Action FinallyAction { get; set; }
		}

		public enum RequestProtocolType
		{
			Unknown,
			http,
			https
		}

		private readonly IApplication _application;
		private readonly IDateTime _dateTime;
		private readonly IWebClientFactory _webClientFactory;
		private readonly ILogger _logger;
		private readonly string _clientVersion;
		private readonly IPreferences _preferences;

		/// <summary>
		/// Static and keyed by host only, so every instance shares one scheme per host. A later
		/// ServerName for the same host overwrites the entry.
		/// </summary>
		private static Dictionary<string, RequestProtocolType> _serverProtocolMap = new Dictionary<string, RequestProtocolType>();

		public string ServerName
		{
			get
			{
				return _serverName;
			}

			set
			{
				try
				{
					// A value with a scheme prefix also stores the EnableHttps preference, which
					// bare host names later use to choose their scheme.
					if(value.ToLower().StartsWith("https://"))
					{
						_serverUri = new Uri(string.Format("{0}/{1}", value, ActivitiesServicePath));
						_serverProtocolMap[_serverUri.Host] = RequestProtocolType.https;
						_preferences.SetBoolean("EnableHttps", true);
					}
					else if(value.ToLower().StartsWith("http://"))
					{
						_serverUri = new Uri(string.Format("{0}/{1}", value, ActivitiesServicePath));
						_serverProtocolMap[_serverUri.Host] = RequestProtocolType.http;
						_preferences.SetBoolean("EnableHttps", false);
					}
					else if(!string.IsNullOrEmpty(value))
					{
						// An empty value leaves _serverUri as it was, but _serverName is still set
						// to empty.
						string host = value;
						string port = null;

						if(value.Contains(":"))
						{
							// Example: "myhost:8080" gives host "myhost" and port "8080". Fields
							// after the second are ignored.
							var urlFields = value.Split(':');
							if(urlFields.Length > 0)
							{
								host = urlFields[0];
							}

							if(urlFields.Length > 1)
							{
								port = urlFields[1];
							}
						}

						var scheme = "http";
						if(_preferences.GetBoolean("EnableHttps"))
						{
							scheme = "https";
						}

						var uriBuilder = new UriBuilder
						{
							Host = host,
							Scheme = scheme,
							Path = ActivitiesServicePath
						};

						if(!string.IsNullOrEmpty(port))
						{
							// A non-numeric port throws here, and the exception is wrapped as
							// ServiceNameInvalidException below.
							uriBuilder.Port = int.Parse(port);
						}

						_serverUri = uriBuilder.Uri;
						if(_serverUri.Scheme == "https")
						{
							_serverProtocolMap[_serverUri.Host] = RequestProtocolType.https;
						}
						else
						{
							_serverProtocolMap[_serverUri.Host] = RequestProtocolType.http;
						}
					}

					_serverName = value;
				}
				catch(Exception ex)
				{
					_logger.DebugFormat("EngineProxy: Exception setting ServerName to '{0}': {1}", value, ex.Message);
					// Any failure, including a null value, surfaces as
					// ServiceNameInvalidException. Fields set before the failure keep their new
					// values.
					throw new ServiceNameInvalidException(value, ex);
				}
			}
		}
		public bool UserProvidedServerNameSpecifiesProtocol
		{
			get
			{
				if(string.IsNullOrEmpty(_serverName))
				{
					return false;
				}

				// This is true only when the stored name starts with a scheme; case is ignored.
				return _serverName.ToLower().StartsWith("http://") || _serverName.ToLower().StartsWith("https://");
			}
		}

		public int PendingRequestsToSend
		{
			get
			{
				// This count is read without taking the _requests lock.
				return _requests.Count();
			}
		}

		// setup this object, the Imagine service object (with the right service name).
		// Lifetime - persistent, active throughout the session

		public EngineProxy(IWebClientFactory webClientFactory, IPreferences preferences, ILogger logger, GameObjectBase gameObject, IResourceLoader resourceLoader, IApplication application, IDateTime dateTime) : base(gameObject)
		{
			gameObject.Name = "EngineProxy";
			_dateTime = dateTime;
			_application = application;
			_webClientFactory = webClientFactory;
			_logger = logger;
			_preferences = preferences;

			var versionFile = resourceLoader.LoadTextAsset("Version");
			if(versionFile != null && !string.IsNullOrEmpty(versionFile.Text))
			{
				_clientVersion = _preferences.GetString("AppVersion");
			}
			else
			{
				_clientVersion = "0.0.0.0";
			}

			try
			{
				ServerName = _preferences.GetString("EngineAddress");
			}
			catch(Exception)
			{
				// A stored address that cannot be parsed is deleted, so the same failure does not
				// repeat on the next start.
				_logger.Debug("EngineProxy: Preferences EngineAddress format is invalid.  Clearing EngineAddress.");
				_preferences.DeleteKey("EngineAddress");
				ServerName = string.Empty;
			}

		}

		// These are all of the potential request and response data payloads that
		// may be sent to the Imagine Engine from a client.

		readonly List<UnityRequest> _requests = new List<UnityRequest>();

		readonly List<Type> _reqTypes = new List<Type>()
		{
			typeof (StudentAccountAuthenticationRequest),
			typeof (AuthenticationRequest),
			typeof (FeatureRequest),
			typeof (GetNextActivityRequest),
			typeof (ListMediaServersByTokenRequest),
			typeof (ListStudentGroupsRequest),
			typeof (ListLicensedStudentGroupsRequest),
			typeof (LogRequest),
			typeof (LoadSettingRequest),
			typeof (PingRequest),
			typeof (RequiredSharedCodeVersionRequest),
			typeof (SaveActivityProgressRequest),
			typeof (StartStudentRequest),
			typeof	(StudentAuthenticationRequest),
			typeof (SessionTerminatedRequest),
			typeof (StoreRecordingsRequest),
			typeof (SingleSignOnLoginStudentRequest),
			typeof (SingleSignOnLoginUserRequest),
			typeof (SingleSignOnDetailsRequest)
		};
		readonly List<Type> _respTypes = new List<Type>()
		{
			typeof (AuthenticationResponse),
			typeof (FeatureResponse),
			typeof (GetNextActivityResponse),
			typeof (ListInstitutionMediaServersResponse),
			typeof (ListStudentGroupsResponse),
			typeof (ListLicensedStudentGroupsResponse),
			typeof (LogResponse),
			typeof (LoadSettingResponse),
			typeof (PingResponse),
			typeof (RequiredSharedCodeVersionResponse),
			typeof (StartStudentResponse),
			typeof (StudentAuthenticationResponse),
			typeof (SingleSignOnLoginStudentResponse),
			typeof (SingleSignOnLoginUserResponse),
			typeof (SingleSignOnDetailsResponse)
		};

		private string _serverName;
		private Uri _serverUri; // used within this class, derived from ServerName during Set


		protected override void Update()
		{
			base.Update();
			ProcessResponses();
		}

		// XML style error handling:  keywords are used to seek out likely causes of the problem
		// because unity does not typically provide status codes or enumerations to clarify verbosely.
		private Exception ConvertWwwErrorToException(string wwwError)
		{
			// SSL is tested first because SSL failure text can also contain "connect" or "host".
			// Checked later, it would be classed as a connection or host-resolution error instead.
			if(wwwError.Contains(SslErrorKeyword))
			{
				return new SecureSocketLayerException(wwwError);
			}

			// Any message containing lowercase "connect" lands here before the host test, so
			// "Could not connect to host" becomes ConnectToHostException, not
			// CantResolveHostException. Keyword matches are case-sensitive; only the exact-message
			// comparisons ignore case.
			if(string.Compare(wwwError, UnityErrorConnectToHost, StringComparison.OrdinalIgnoreCase) == 0
			   || wwwError.Contains(ConnectErrorKeyword) || wwwError.Contains(CrossDomainKeyword))
			{
				return new ConnectToHostException(wwwError);
			}

			if(string.Compare(wwwError, UnityErrorCantResolveHost, StringComparison.OrdinalIgnoreCase) == 0
			   || wwwError.Contains(HostErrorKeyword))
			{
				return new CantResolveHostException(wwwError);
			}

			if(wwwError.ToUpper().Contains(UnityErrorServiceBusy.ToUpper())
			   || wwwError.Contains(Http503ErrorKeyword))
			{
				return new ServiceBusyException(wwwError);
			}

			if(string.Compare(wwwError.ToLowerInvariant(), UnityErrorServiceNotListening.ToLowerInvariant()) == 0 ||
			   wwwError.Contains(Http502ErrorKeyword) ||
			   wwwError.Contains(Http404ErrorKeyword) ||
			   wwwError.Contains(WebPlayerErrorServiceNotAvailable))
			{
				return new ServiceNotListeningException(wwwError);
			}

			// NetworkTimeout is not in IsNetworkRetryableException, so a timed-out message never
			// reaches the retry handler. It goes straight to OnExceptionAction.
			if(wwwError.Contains(TimedOutKeywords))
			{
				return new NetworkTimeout();
			}

			// Unrecognized text falls back to WwwConnection, which is retryable.
			return new WwwConnection(wwwError);
		}

		/// <summary>
		/// Only these types reach the retry handler from SkipNetworkRetryableException. Every other
		/// exception is reported once and the request is finished.
		/// </summary>
		private static bool IsNetworkRetryableException(Exception ex)
		{
			if(ex is ConnectToHostException || ex is CantResolveHostException || ex is ServiceNotListeningException ||
			   ex is NoNetworkConnection || ex is ServiceBusyException || ex is SecureSocketLayerException ||
			   ex is WwwConnection)
			{
				return true;
			}

			return false;
		}

		private void ProcessResponses()
		{
			// Process all pending requests; handled requests are removed from the list afterwards.
			int numberToProcess = _requests.Count();

			for(int i = 0; i < numberToProcess; i++)
			{
				try
				{
					ProcessResponse(_requests[i]);
				}
				catch(Exception e)
				{
					// A request that throws out of ProcessResponse is dropped, and its callbacks
					// may not all have run.
					_requests[i].RequestHandled = true;
					_logger.ErrorFormat("EngineProxy: Exception processing response. Aborting request. Exception message: {0}\nStack trace: {1}", e.Message, e.StackTrace);
				}
			}

			lock(_requests)
			{
				// Removal happens once, after every callback of this pass has run. Handled
				// requests are never processed again.
				_requests.RemoveAll(r => r.RequestHandled);
			}
		}

		/// <summary>
		/// Check on the state of the web request in flight, if the status is DONE, then grab the response, and process the return.
		/// For use within the Monobehavior.Update method, in the process->response queue based upon std. non-blocking routine (asynchronous)
		/// The presumption is that the Response object (read: Deserialize) will do its own return value and error checking.
		/// </summary>
		/// <param name="request">The UnityRequest (lock) object which we may modify as a side effect (e.g. restarting the web request)</param>
		private void ProcessResponse(UnityRequest request)
		{
			lock(request)
			{
				if(request.RemoteInvocation.IsDone)
				{
					// The original intent was to check the return value from the www service call, either a success text/xml or an error encapsulated in text: including the Exception message.
					// This decoding is handled by the serialization library and may need to be redone
					// This if clause responds to problems where the message was not able to be delivered - improving on this might include
					// using exception encapsulating/unencapsulating into the Response and Request entity the same way we do it currently with the EngineException
					try
					{
						Exception ex = null;

						// This section is to capture a false request done once the request paused
						// It is till done right away with errors
						// Create the NoNetworkConnection ex and go to retry and pausing logic
						// next loop the request will be restarted. 

						if(_application.InternetReachability == NetworkReachability.NotReachable)
						{
							ex = new NoNetworkConnection();
						}
						else
						{
							var wwwError = request.RemoteInvocation.Error;
							if(!string.IsNullOrEmpty(wwwError))
							{
								ex = ConvertWwwErrorToException(wwwError);
							}
						}
						if(ex != null)
						{
							// A true result means the retry handler chose to keep the request.
							// Returning here skips setting RequestHandled, so the request stays
							// queued and is looked at again next frame.
							if(SkipNetworkRetryableException(request, ex))
							{
								return;
							}

							// This exception is not retryable but we had a failure
							// invoke the exception action and finally action. Response action not invoked.

							if(request.OnExceptionAction != null)
							{
								request.OnExceptionAction(new OnErrorEventArgs(new ExceptionInfo(ex),
									ExceptionType.NetworkError));
							}
						}
						else
						{
							// Bytes have been returned from the service call, and we're decoding the response- this will help
							// reveal the Exception bit from an unencapsulated response (small number of these, since we
							// now have error messages coming back as response types, but the code persists in case of failure.
							var rawResponse = Encoding.UTF8.GetString(request.RemoteInvocation.Bytes, 0, request.RemoteInvocation.Bytes.Length);

							// A successful response means the service is not busy.
							// Typically the response will include a ServiceBusyException but
							// if there was none, this keeps us from passing an empty response
							// and causing a parser exception
							if(string.IsNullOrEmpty(rawResponse)
								&& SkipNetworkRetryableException(request, 
									new ServiceBusyException("Empty, successful response from service indicates service is busy.")))
							{
								return;
							}
							_logger.DebugFormat("EngineProxy: Handling engine call response. Elapsed time: {0}", _dateTime.Now - request.LastRequestStartTime);

							var response =
								DeserializeResponse(rawResponse, request, ActivitiesKnownTypesProvider.GetKnownTypes());

							// If any entry carries an Exception, only the first one is reported,
							// and OnResponseAction is not called for the rest.
							if(HasException(response))
							{
								if(request.OnExceptionAction != null)
								{
									Response firstException = GetFirstException(response);
									request.OnExceptionAction(new OnErrorEventArgs(firstException.Exception,
										firstException.ExceptionType));
								}
							}
							else
							{
								// Invoke the response handling lambda
								if(request.OnResponseAction != null)
								{
									request.OnResponseAction(new ReceivedResponses(response));
								}
							}
						}
					}
					catch(Exception e)
					{
						// Deserialization failures and exceptions thrown by the callbacks
						// themselves all arrive here and are reported as NetworkError.
						if(request.OnExceptionAction != null)
						{
							request.OnExceptionAction(new OnErrorEventArgs(new ExceptionInfo(e), ExceptionType.NetworkError));
						}
					}
					finally
					{
						// The finally lambda is the finally clause inside the try-catch, e.g. the
						// present pattern is try{}catch{}finally{responseSucceed()}
						// All invocations will eventually presume this finally method to be
						// invoked at the end of the request, no matter what catch invokes it

						if(request.FinallyAction != null)
						{
							// This runs once whenever the request completes, succeeds or fails,
							// just before it is marked handled.
							request.FinallyAction();
						}
					}

					// This UnityRequest context object is never reused, only removed from the request queue.
					request.RequestHandled = true;
				}
				else
				{
					// Has the the request waited long enough to be recognized as timed out (e.g. exceeded the request_timeout)
					// but actually isn't done?  It could be waiting for
					// a non-GC response (e.g. GC must happen before request bytes are returned)

					if(request.RetryHandler != null && _dateTime.Now - request.LastRequestStartTime > MinWaitTime)
					{
						var action = request.RetryHandler(new NetworkRetryEventArgs(request.LastRequestStartTime,
							request.OriginalRequestStartTime));

						// unpause must be computed before RequestPaused is overwritten on the next
						// line. Resuming from a pause resends immediately, whatever action was
						// returned.
						bool unpause = request.RequestPaused && action != FailedRequestAction.Pause;
						request.RequestPaused = action == FailedRequestAction.Pause;
						if(unpause)
						{
							RetryWebRequst(request);
						}
						else if(action == FailedRequestAction.Restart)
						{
							// restart the request (close connection and resend request)
							_logger.DebugFormat("EngineProxy: Restarting request that failed to time out after: {0}", (_dateTime.Now - request.LastRequestStartTime));
							// On Restart the in-flight client is disposed before a new one
							// replaces it. The unpause path resends without disposing the old
							// client.
							request.RemoteInvocation.Dispose();
							request.RemoteInvocation = null;
							RetryWebRequst(request);
						}
						else if(action == FailedRequestAction.Cancel)
						{
							// Terminate this request and trigger the exception handler
							// with an exception telling them the reason we stopped
							if(request.OnExceptionAction != null)
							{
								// Cancel reports a TimeoutException, calls FinallyAction, and
								// finishes the request. OnResponseAction is never called.
								request.OnExceptionAction(new OnErrorEventArgs(new ExceptionInfo(new TimeoutException("User terminated request")), ExceptionType.NetworkError));
							}

							if(request.FinallyAction != null)
							{
								request.FinallyAction();
							}
                            
							request.RequestHandled = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the request should stay queued for another attempt. Returns false when
		/// the error is not retryable, there is no handler, or the handler chose Cancel; the caller
		/// then reports the error.
		/// </summary>
		private bool SkipNetworkRetryableException(UnityRequest request, Exception ex)
		{
			if(IsNetworkRetryableException(ex) && request.RetryHandler != null)
			{
				var onErrorEventArgs = new OnErrorEventArgs(new ExceptionInfo(ex), ExceptionType.NetworkError);

				// The handler is told whether the request is currently paused.
				var action = request.RetryHandler(new NetworkRetryEventArgs(request.LastRequestStartTime, request.OriginalRequestStartTime, onErrorEventArgs, request.RequestPaused));
				if(action != FailedRequestAction.Cancel)
				{
					bool unpause = request.RequestPaused && action != FailedRequestAction.Pause;
					request.RequestPaused = action == FailedRequestAction.Pause;
					// When backoff has not yet elapsed, nothing is resent, but true is still
					// returned. The finished client stays in place, so next frame the same error
					// is evaluated again and the handler is asked again.
					if(unpause || IsTimeToRetryRequest(request))
					{
						RetryWebRequst(request, ex);
					}

					// Any action other than Cancel keeps the request, including Pause.
					return true;
				}
			}

			return false;
		}

		public RequestProtocolType ServerProtocol(string server)
		{
			if(!_serverProtocolMap.ContainsKey(server))
			{
				// An unseen host is recorded as Unknown. ProcessRequestCommon treats anything
				// other than http as https.
				_serverProtocolMap.Add(server, RequestProtocolType.Unknown);
			}

			return _serverProtocolMap[server];
		}

		public void ClearServerProtocolMap()
		{
			// The map is static, so clearing it affects every EngineProxy instance.
			_serverProtocolMap = new Dictionary<string, RequestProtocolType>();
		}


		/// <summary>
		/// A paused request never retries here; only unpausing or RestartPausedRequests resends it.
		/// </summary>
		private bool IsTimeToRetryRequest(UnityRequest request)
		{
			// Is it time to re-send the request to the server?

			if(request.RequestPaused)
			{
				return false;
			}

			// Check to see if we've had a wait backoff, if not, make one.
			if(request.RetryBackoffCalculation == null)
			{
				// The backoff calculator is created lazily on the first retry and then kept for
				// the life of the request.
				request.RetryBackoffCalculation = new RetryBackoff(0, RetryBackoffSteps, RetryBackoffEndTimeMs);
			}

			// Determine if enough time has passed to permit another wait backoff increment
			var timeWaitedSoFar = _dateTime.Now.Subtract(request.LastRequestStartTime);

			// CurrentWaitPeriod starts at zero, so the first retry is always immediate. Each later
			// retry waits for the previous Next value.
			if(timeWaitedSoFar < request.CurrentWaitPeriod)
			{
				return false;
			}

			_logger.DebugFormat("EngineProxy: Waited {0}m, {1}s, {2}ms to retry request.", timeWaitedSoFar.Minutes, timeWaitedSoFar.Seconds, timeWaitedSoFar.Milliseconds);
			// Yes it is time to retry: increment the wait until further notice.
			request.CurrentWaitPeriod = new TimeSpan(0, 0, 0, 0, (int)request.RetryBackoffCalculation.Next);

			return true;
		}

		public void RestartPausedRequests()
		{
			foreach(var request in _requests)
			{
				lock(request)
				{
					if(request.RequestPaused)
					{
						request.RequestPaused = false;
						RetryWebRequst(request);
						// The original start time is reset to the new send time, so
						// time-since-original measured by the retry handler restarts after a
						// manual resume.
						request.OriginalRequestStartTime = request.LastRequestStartTime;
					}
				}
			}
		}

		public void RemovePausedRequests()
		{
			lock(_requests)
			{
				// Paused requests are dropped without calling any of their callbacks, including
				// FinallyAction.
				_requests.RemoveAll(r => r.RequestPaused);
			}
		}

		// Interact with the Imagine Engine service any way you please with the following calls - this is the method
		// which performs a bidirectional RPC with the Engine.
		//
		// Parameters:
		// 		Request: one or more requests - all types are serialized as Request[].
		//        The resulting response (array) must be handled appropriately and deserialized - all responses returned from IE.
		//    OnResponseAction: Handler - functional/lambda to process Responses from the Server.
		//    OnExceptionAction: Handler - functional/lambda to process Exceptions either wrapped inside a response, or due to a network error..
		//    FinallyAction: finally, the function which must be executed after the response processing method, regardless of exceptions or other conditions

		// overload, backwards compatible with old parsing version retained (e.g. activities/process server endpoint)

		public void ProcessRequest(
			IEnumerable<Request> requests,
			Action<ReceivedResponses> onResponseAction = null,
			Action<OnErrorEventArgs> onExceptionAction = null /* most handlers cannot do much with this*/,
			Action finallyAction = null,
			Func<NetworkRetryEventArgs, FailedRequestAction> retryHandler = null)
		{
			// Uses the shared Request[]/Response[] serializers built by background initialization,
			// keyed by the array type names.
			ProcessRequestCommon(requests, onResponseAction, onExceptionAction, finallyAction, retryHandler, _reqTypes,
				typeof(Response[]), typeof(Request[]).Name, typeof(Response[]).Name, ActivitiesServicePath);
		}
		public void LoadSetting(
			LoadSettingRequest request,
			Action<ReceivedResponses> onResponseAction = null,
			Action<OnErrorEventArgs> onExceptionAction = null /* most handlers cannot do much with this*/,
			Action finallyAction = null,
			Func<NetworkRetryEventArgs, FailedRequestAction> retryHandler = null)
		{
			// LoadSetting uses its own serializer ids, each built with only the LoadSetting types.
			// Allocating them here lets InitializeAndGetSerializer skip waiting for the slower
			// background initialization.
			var requests = new ImagineRequest[] {request};

			var loadSettingRequestSerializerId = typeof(LoadSettingRequest[]).Name;
			var loadSettingResponseSerializerId = typeof(LoadSettingResponse[]).Name;

			if(!IsSerializerAllocated(typeof(LoadSettingRequest[]).Name))
			{
				GetSerializer(typeof(Request[]), new[] {typeof(LoadSettingRequest)}, loadSettingRequestSerializerId);
			}

			if(!IsSerializerAllocated(typeof(LoadSettingResponse[]).Name))
			{
				GetSerializer(typeof(Response[]), new[] {typeof(LoadSettingResponse)}, loadSettingResponseSerializerId) ;
			}

			ProcessRequestCommon(
				requests, 
				onResponseAction, 
				onExceptionAction, 
				finallyAction, 
				retryHandler, 
				new[] { typeof(LoadSettingRequest) },
				typeof(Response[]),
				loadSettingRequestSerializerId, 
				loadSettingResponseSerializerId,
				ActivitiesServicePath);
		}

		public void ProcessRequestCommon(
			IEnumerable<Request> requests,
			Action<ReceivedResponses> onResponseAction,
			Action<OnErrorEventArgs> onExceptionAction /* most handlers cannot do much with this*/,
			Action finallyAction,
			Func<NetworkRetryEventArgs, FailedRequestAction> retryHandler,
			IEnumerable<Type> knownRequestTypes,
			Type responseType,
			string requestSerializerId,
			string responseSerializerId,
			string webServicePath
			)

		{
			// ClientVersion is written into the caller's own request objects. ToArray forces this
			// before serialization.
			Request[] clientRequests = requests.Select(r =>
			{
				if(r is ImagineRequest)
				{
					((ImagineRequest)r).ClientVersion = _clientVersion;
				}

				return r;
			}).ToArray();

			// At least one request is required; an empty sequence throws when indexing [0].
			_logger.DebugFormat("EngineProxy: Handling request: {0}", clientRequests[0].ToString());

			// We may have not actually had anything set in the preferences file to initialize _serverName at startup, so
			// we better blow up if it's empty at this point.
			if(_serverUri == null)
			{
				throw new UriFormatException("Cannot attempt connection to the Imagine Engine. The server name has not been specified.");
			}

			string serializedData = string.Empty;
			try
			{
				serializedData = SerializeObject(clientRequests, knownRequestTypes, requestSerializerId);
			}
			catch(Exception e)
			{
				var message = e.Message;
				while(e.InnerException != null)
				{
					e = e.InnerException;
					message += " Inner exception: " + e.Message;
				}
				_logger.ErrorFormat(
					"EngineProxy: Error serializing a request message. Make sure the request types being serialized are included in the list of request types used to initialize the serializer and in the ActivitiesKnownTypesProvider.GetKnownTypes(). Message: " +
					message);
				// The original exception is rethrown after logging; no request is queued.
				throw;
			}

			var encoding = new System.Text.UTF8Encoding();
			var servicePostingData = encoding.GetBytes(serializedData);

			// Setup Unity Request Structure '
			// Construct the context ('closure') to hold these parameters - all are required for processing the response via ProcessResponse,
			// (in Update, presently) including the call itself.
			
			var uriBuilder = new UriBuilder(_serverUri);
			// The path from ServerName is replaced by webServicePath. Host, scheme and port are
			// kept.
			uriBuilder.Path = webServicePath;

			var request = new UnityRequest
			{
				OriginalRequestStartTime = _dateTime.Now,
				ServerUri = uriBuilder.Uri,
				SavedRequestBytes = servicePostingData,
				OnResponseAction = onResponseAction,
				RetryHandler = retryHandler,
				OnExceptionAction = onExceptionAction,
				FinallyAction = finallyAction,
				ResponseType = responseType,
				ResponseSerializerId = responseSerializerId
			};


			// Only a host recorded as http uses http. Unknown and https both resolve to https.
			request.ProtocolType = ServerProtocol(request.ServerUri.Host) == RequestProtocolType.http
				? RequestProtocolType.http
				: RequestProtocolType.https;

			_logger.DebugFormat("EngineProxy: Calling engine for unityRequest: {0}, {1}", request.ServerUri.GetComponents(UriComponents.Scheme | UriComponents.Host | UriComponents.StrongPort, UriFormat.Unescaped), clientRequests[0].ToString());
			
			request.RemoteInvocation = StartWebRequest(request);

			// On the first send both start times are equal. Later retries move only
			// LastRequestStartTime.
			request.LastRequestStartTime = request.OriginalRequestStartTime;

			// Add the information into the container of requests for later processing in an Update() appropriate way (non-blocking, asynchronous)
			lock (_requests)
			{
				_requests.Add(request);
			}
		}

		/// <summary>
		/// Resends the saved bytes with a fresh client and restarts the timer that MinWaitTime and
		/// backoff measure against.
		/// </summary>
		private void RetryWebRequst(UnityRequest request, Exception ex = null)
		{
			request.RemoteInvocation = StartWebRequest(request);
			request.LastRequestStartTime = _dateTime.Now;

			var logMessage = string.Format("EngineProxy: Retrying web request. Eligible for retry in {0}m, {1}s, {2}ms", request.CurrentWaitPeriod.Minutes, request.CurrentWaitPeriod.Seconds, request.CurrentWaitPeriod.Milliseconds);
			if(ex != null)
			{
				logMessage =logMessage + " Exception: " +ex.Message;
			}

			_logger.Debug(logMessage);
		}

		private IWebClient StartWebRequest(UnityRequest request)
		{
			var requestHeaders = new Dictionary<string, string>{{"Content-Type", "application/xml; charset=utf-8"}};

			// The same saved body bytes are posted on every attempt, each to a freshly stamped
			// URL.
			return _webClientFactory.Create(AppendTimeStampToUri(request.ServerUri.AbsoluteUri), request.SavedRequestBytes, requestHeaders, CallFlags.None);
		}

		private string AppendTimeStampToUri(string uri)
		{
			var paramToken = "?";
			if(uri.Contains("?"))
			{
				paramToken = "&";
			}

			// Add time stamp to the ending args of the uri on each call to avoid caching errors
			return uri + paramToken + "stamp=" + System.DateTime.Now.Ticks;
		}

		private static bool HasException(IEnumerable<Response> responses)
		{
			return responses.Any(r => r.Exception != null);
		}

		private static Response GetFirstException(IEnumerable<Response> responses)
		{
			return responses.FirstOrDefault(r => r.Exception != null);
		}

		#region Serializer initialization

		// Note: Initializing Xml Serializers is expensive. Generated assemblies
		// are cached but can take a few seconds to load and configure.
		static private readonly object InitializeSerializersLock = new object();
		static readonly BackgroundWorker _backgroundWorker = new BackgroundWorker();
		static readonly ManualResetEvent serializersInitialized = new ManualResetEvent(false);

		public void StartInitialization()
		{
			lock(InitializeSerializersLock)
			{
				// Initialization starts only when it has not succeeded and no run is in progress.
				// A failed or cancelled run resets progress to 0, which allows another start.
				if(!serializersInitialized.WaitOne(0) && _backgroundWorkerProgress == 0)
				{
					// Set before RunWorkerAsync because the worker reads it for its elapsed-time
					// log.
					_serializationInitStartTime = _dateTime.Now;
					_logger.DebugFormat("EngineProxy: Starting background serializer initialization at {0:MM/dd/yyyy hh:mm:ss.fff}.", _serializationInitStartTime);
					_backgroundWorkerProgress = 1;
					_backgroundWorker.WorkerReportsProgress = true;
					_backgroundWorker.DoWork += InitializeSerializers;
					_backgroundWorker.ProgressChanged += InitializeSerializersProgressHandler;
					_backgroundWorker.RunWorkerCompleted += InitializeSerializersCompleted;
					_backgroundWorker.RunWorkerAsync();
				}
			}
		}

		private void InitializeSerializers(object sender, DoWorkEventArgs e)
		{
			var bw = sender as BackgroundWorker;
			if (bw == null)
			{
				throw new ArgumentException("sender");
			}

			try
			{
				_logger.DebugFormat("EngineProxy: Allocating serializers start at {0:MM/dd/yyyy hh:mm:ss.fff}.", _dateTime.Now);
				// The request serializer is built first, and progress reports 50 between the two.
				GetSerializer(typeof(Request[]), _reqTypes, typeof(Request[]).Name);
				bw.ReportProgress(50);
				GetSerializer(typeof(Response[]), _respTypes, typeof(Response[]).Name);
				_logger.DebugFormat("EngineProxy: Allocating serializers end at {0:MM/dd/yyyy hh:mm:ss.fff}. Elapsed time: {1}", _dateTime.Now, DateTime.Now - _serializationInitStartTime);
			}
			finally
			{
				// 100 is reported even when allocation throws. The completed handler then resets
				// progress to 0 because Error is set.
				bw.ReportProgress(100);
			}
		}

		private void InitializeSerializersProgressHandler(object sender, ProgressChangedEventArgs e)
		{
			_backgroundWorkerProgress = e.ProgressPercentage;
		}

		private void InitializeSerializersCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if(e.Error != null)
			{
				_backgroundWorkerProgress = 0;
				_logger.Exception(e.Error);
			}
			else
			{
				if(e.Cancelled)
				{
					_backgroundWorkerProgress = 0;
					_logger.WarnFormat("EngineProxy: Serializers initialization canceled at {0:MM/dd/yyyy hh:mm:ss.fff}.", _dateTime.Now);
				}
				else
				{
					// Success
					serializersInitialized.Set();
				}
			}
		}

		/// <summary>
		/// Static, so initialization state is shared by all instances, like the serializer cache
		/// and the worker.
		/// </summary>
		private static int _backgroundWorkerProgress;
		private DateTime _serializationInitStartTime;

		public void BlockUntilInitialized()
		{
			if(!serializersInitialized.WaitOne(0))
			{
				_logger.DebugFormat("EngineProxy: Serializers not initialized yet. Blocking until initialization complete. {0:MM/dd/yyyy hh:mm:ss.fff}", _dateTime.Now);
			}

			// Wait up to 60 seconds - if that time is exceeded, it's a code error most likely and we shouldn't try to carry on.
			if(!serializersInitialized.WaitOne(60000 /*milliseconds*/))
			{
				throw new TimeoutException(string.Format("Serializers failed to initialize at {0:MM/dd/yyyy hh:mm:ss.fff}.", _dateTime.Now));
			}
		}

		private XmlSerializer InitializeAndGetSerializer(Type type, IEnumerable<Type> knownTypes, string serializerId)
		{
			// Serializers already in the cache, such as the LoadSetting ones, are returned without
			// waiting on background initialization.
			if(!IsSerializerAllocated(serializerId))
			{
				StartInitialization();
				BlockUntilInitialized();
			}

			return GetSerializer(type, knownTypes, serializerId);
		}
		#endregion

		#region Serialization Methods
		// Hash table of serializers for each type, initialized at startup (or upon
		// first use).
		static private readonly Hashtable Serializers = new Hashtable();

		/// <summary>
		/// The cache is keyed by serializerId, not by type. A later call with the same id but
		/// different known types gets the serializer built first.
		/// </summary>
		private XmlSerializer GetSerializer(Type type, IEnumerable<Type> knownTypes, string serializerId)
		{
			var serializer = Serializers[serializerId] as XmlSerializer;
			if(serializer == null)
			{
				var serializationStartTime = _dateTime.Now;
				_logger.DebugFormat("EngineProxy: First time allocating XmlSerializer for type {0}, ID: {1}, at {2:MM/dd/yyyy hh:mm:ss.fff}", type.Name, serializerId, serializationStartTime);
				// Only activity data honors the knownTypes 'exclusive configuration' since one object (Datum) can opt to use an alternate string, keeping in line
				// with the actual data requirements and storage (as designed).
				serializer = new XmlSerializer(type, knownTypes.ToArray());
				lock(Serializers.SyncRoot)
				{
					Serializers[serializerId] = serializer;
				}
				_logger.DebugFormat("EngineProxy: XmlSerializer allocated for type {0}, ID: {1}, at {2:MM/dd/yyyy hh:mm:ss.fff}, elapsed time: {3}", type.Name, serializerId, _dateTime.Now, _dateTime.Now - serializationStartTime);
			}
			return serializer;
		}

		private bool IsSerializerAllocated(string serializerId)
		{
			// Value will be non-null if serializer is allocated.
			return Serializers[serializerId] != null;
		}

		public Response[] DeserializeResponse(string responseXml, UnityRequest request, IEnumerable<Type> knownTypes)
		{
			// The response string is re-encoded as UTF-8 bytes for the serializer.
			using(var strReader = new MemoryStream(Encoding.UTF8.GetBytes(responseXml)))
			{
				var deserializer = InitializeAndGetSerializer(request.ResponseType, knownTypes.ToArray(), request.ResponseSerializerId);

				try
				{
					object actual = deserializer.Deserialize(strReader);

					// The cast assumes the serializer's root type is Response[]; any other root
					// throws InvalidCastException, which is logged and rethrown.
					var typedResponse = (Response[])actual;
					return typedResponse;
				}
				catch(Exception e)
				{
					_logger.ErrorFormat("EngineProxy: Error deserializing a response message. Make sure the response types being deserialized are included in the list of response types used to initialize the serializer and in the ActivitiesKnownTypesProvider.GetKnownTypes().");
					_logger.ErrorFormat("Message: {0}\nStack trace: {1}\nRaw Xml: {2}", e.Message, e.StackTrace, responseXml);
					throw;
				}
			}
		}

		public string SerializeObject(object o, IEnumerable<Type> knownTypes, string serializerId)
		{
			using(var memoryStream = new MemoryStream())
			{
				// Setup to remove the xml declaration. IBM Tivoli's TAM for web can be configured
				// to filter HTTP chunk requests; the XML serializer's output contained a declaration
				// that made the contents appear non-xml. This is an attempt to work around that
				// issue.
				var settings = new XmlWriterSettings();
				// With the declaration omitted, the body starts directly with the root element.
				settings.OmitXmlDeclaration = true;
				settings.Encoding = Encoding.UTF8;

				using(var writer = XmlWriter.Create(memoryStream, settings))
				{
					// Serializer lookup uses the runtime type of o. When ProcessRequestCommon
					// calls this, that is always Request[].
					var serializer = InitializeAndGetSerializer(o.GetType(), knownTypes.ToArray(), serializerId);

					serializer.Serialize(writer, o);
					writer.Flush();

					// The writer was flushed above, so the stream holds the full document;
					// rewinding it lets the reader below read from the start.
					memoryStream.Position = 0;
				}

				var resultXml = new StreamReader(memoryStream, Encoding.UTF8).ReadToEnd();

				return resultXml;
			}
		}
		#endregion
	}

}
