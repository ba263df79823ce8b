/*
 * Declares a disposable request processor: Process returns responses for the given requests, while
 * one-way requests return nothing.
 */
using System;

namespace Agatha.Common
{
    public interface IRequestProcessor : IDisposable
    {
        Response[] Process(params Request[] requests);
        void ProcessOneWayRequests(params OneWayRequest[] requests);
    }
}
