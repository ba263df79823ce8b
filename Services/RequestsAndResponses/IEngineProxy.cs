using System;
using System.Collections.Generic;
using Agatha.Common;
using Imagine.Interface.Enum;
using Imagine.Interface.Primitives;

namespace Imagine.Services.RequestsAndResponses
{
	/// <summary>
	/// Asynchronous access to the on-premise engine (implemented by Imagine.Activities.EngineProxy).
	/// Requests are sent as one batch; the response action gets the decoded responses, the
	/// exception action gets network errors and the first exception the engine returned, and the
	/// finally action runs once the request is over. The retry handler decides what happens to a
	/// failed or slow request.
	/// </summary>
	public interface IEngineProxy
	{
		/// <summary>
		/// Engine address: a host, host:port, or a full http(s):// URL. An address that cannot be
		/// used throws ServiceNameInvalidException.
		/// </summary>
		string ServerName { get; set; }

		/// <summary>
		/// Number of requests still queued (sent and not yet handled, or paused).
		/// </summary>
		int PendingRequestsToSend { get; }

		void ProcessRequest(
			IEnumerable<Request> requests,
			Action<ReceivedResponses> onResponseAction = null,
			Action<OnErrorEventArgs> onExceptionAction = null,
			Action finallyAction = null,
			Func<NetworkRetryEventArgs, FailedRequestAction> retryHandler = null);

		/// <summary>
		/// Resends every paused request.
		/// </summary>
		void RestartPausedRequests();

		/// <summary>
		/// Drops every paused request without calling any of its actions.
		/// </summary>
		void RemovePausedRequests();
	}
}
