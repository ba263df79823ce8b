/*
 * Sends one HTTP request through an IWebClientFactory and turns the finished web client into a
 * RestResponse. Callers set Url, HttpVerb, an optional RequestBody and any headers, then call
 * Execute once. Execute builds the web client and hooks ProcessResponse onto its completion task,
 * and ProcessResponse fills in and completes the task that Execute returned. Every read of Url
 * appends a fresh "stamp" query parameter taken from the clock. A client can run only one request,
 * because the completion source in _tcs marks it as used.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaviTix.Extensions;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using StringExtensions = QuaviTix.Extensions.StringExtensions;

namespace Assets.Plugins.Uniject.Cloud
{
	/// <summary>
	/// A REST client that uses UnityWebRequests.
	/// </summary>
	public class UnityRestClient : IRestClient
	{
		// Here we will store any headers that get added
		private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
		private readonly IWebClientFactory _unityWebClientFactory;
		private readonly ILogger _logger;
		private string _url;
		private HttpVerb? _httpVerb;
		private IWebClient _webClient;
		/// <summary>
		/// Set at the start of Execute and never cleared. Its presence is what blocks a second
		/// Execute, even after Dispose.
		/// </summary>
		private TaskCompletionSource<RestResponse> _tcs;

		/// <summary>
		/// Constructs a <see cref="UnityRestClient"/> with the specified <see cref="IWebClientFactory"/>
		/// </summary>
		/// <param name="unityWebClientFactory">The <see cref="IWebClientFactory"/> to use when creating 
		/// web clients.</param>
		/// <param name="logger">A logger</param>
		public UnityRestClient(IWebClientFactory unityWebClientFactory, ILogger logger)
		{
			_unityWebClientFactory = unityWebClientFactory;
			_logger = logger;
		}

		public string Url
		{
			// Each read builds a new URL with the current DateTime.Now ticks as "stamp", so two
			// reads a moment apart differ. The URL that LogError writes can therefore carry a
			// different stamp from the one that was requested.
			get { return _url.AddQueryParameter("stamp", DateTime.Now.Ticks.ToString()); }
			set { _url = value; }
		}

		public HttpVerb HttpVerb
		{
			get
			{
				// Reading the verb before one is set throws here, so Execute and LogError fail the
				// same way when no verb was given.
				if (_httpVerb == null) throw new ArgumentNullException("HttpVerb");
				return _httpVerb.Value;
			}
			set { _httpVerb = value; }
		}

		public byte[] RequestBody { get; set; }



		public void AddHeader(string name, string value)
		{
			// Dictionary.Add throws ArgumentException on a repeated name. That happens if the same
			// header is added twice, or if X-HTTP-Method-Override was added before a Put or Delete
			// Execute.
			_headers.Add(name, value);
		}
        
		public Task<RestResponse> Execute(CallFlags callFlags = CallFlags.UsePrimary | CallFlags.ReadFallback | CallFlags.WriteFallback)
		{
			if (_tcs != null)
				throw new ApplicationException("Cannot re-use UnityRestClient once it has been executed.");

			// Created before the verb is checked, so a throw further down still leaves the client
			// marked as used.
			_tcs = new TaskCompletionSource<RestResponse>();

			switch (HttpVerb)
			{
				// GET method
				case HttpVerb.Get:
					// A Get sends no body. A non-empty body is rejected rather than dropped, while
					// a null or zero-length body passes.
					if (RequestBody != null && RequestBody.Length > 0)
						throw new ArgumentException("RequestBody should be null or empty when the HttpVerb is Get", "RequestBody");
					_webClient = _unityWebClientFactory.Create(Url, null, _headers, callFlags);
					break;

                // POST method
				case HttpVerb.Post:
				    _webClient = _unityWebClientFactory.Create(Url, RequestBody, _headers, callFlags);
				    break;

                // PUT method
                case HttpVerb.Put:
				    // Put and Delete go through the same factory call as Post with the body; the
				    // intended verb travels only in this header.
				    AddHeader("X-HTTP-Method-Override", "PUT");
				    _webClient = _unityWebClientFactory.Create(Url, RequestBody, _headers, callFlags);
				    break;

                // DELETE
                case HttpVerb.Delete:
				    AddHeader("X-HTTP-Method-Override", "DELETE");
				    _webClient = _unityWebClientFactory.Create(Url, RequestBody, _headers, callFlags);
				    break;

				default:
					throw new NotSupportedException("There's no support for verb " + HttpVerb);
			}

		    // ExecuteSynchronously runs ProcessResponse on whichever thread completes the web
		    // client's task, so the returned task also finishes on that thread.
		    _webClient.CompletionTask.ContinueWith(ProcessResponse, TaskContinuationOptions.ExecuteSynchronously);

			return _tcs.Task;

		}

		private void ProcessResponse(Task<IWebClient> webTask)
		{
            // We can look at IWebClient.Error for errors that occurred in the WWW request
		    var webClient = webTask.Result;
			var restResponse = new RestResponse();

			// A non-empty Error string is the only failure signal; no status code is read from the
			// web client itself.
			if (!string.IsNullOrEmpty(webClient.Error))
			{
				LogError(webClient.Error);
				restResponse.IsSuccess = false;
				restResponse.StatusCode = GetResponseCode(webClient.Error);
				restResponse.ErrorDetails = webClient.Error;
			}
			else
			{
				restResponse.IsSuccess = true;
                // Content is set only on success, and is the whole byte buffer decoded as UTF-8.
                restResponse.Content = Encoding.UTF8.GetString(webClient.Bytes, 0, webClient.Bytes.Length);
			}

			// Response headers are copied on both success and failure.
			restResponse.Headers = webClient.ResponseHeaders;
			_tcs.SetResult(restResponse);

			webClient.Dispose();
		}

		private void LogError(string error)
		{
			if (string.IsNullOrEmpty(error))
				return;

			var logMessage = new StringBuilder("UnityRestClient error occurred:\n" + error + "\n");
			logMessage.AppendLine("HTTP verb was: " + HttpVerb);
			logMessage.AppendLine("URL: " + Url);

			// The request body is logged only when a Content-Type header was added with exactly
			// "application/json" and a body exists. The key lookup uses the dictionary's default
			// comparer, which is case-sensitive.
			if (_headers.ContainsKey("Content-Type") && _headers["Content-Type"] == "application/json" && RequestBody != null)
			{
				logMessage.AppendLine("Request Body:");
				logMessage.AppendLine(Encoding.UTF8.GetString(RequestBody, 0, RequestBody.Length));
			}

			// Failures are logged at Warning level.
			_logger.Warning(logMessage.ToString());
		}

		private int GetResponseCode(string error)
		{
			// 203: "Error 203: Non-Authortative Information"
			if (!string.IsNullOrEmpty(error))
			{
				// Takes the first run of digits anywhere in the message. "Error 203: ..." gives
				// 203 and "404 Not Found" gives 404. A message with no digits, or a run too long
				// for an int, yields 0.
				var digitsMatch = System.Text.RegularExpressions.Regex.Match(error, @"(\d+)");
				if (digitsMatch.Success)
				{
					var code = 0;
					int.TryParse(digitsMatch.Groups[1].Value, out code);
					return code;
				}
			}
			return 0;
		}

		public void Dispose()
		{
            // Releases only the web client. The response already handed out is unaffected, and the
            // client still cannot be executed again.
            if (_webClient != null)
			{
				_webClient.Dispose();
				_webClient = null;
			}
		}
	
	}
}
