using System;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A web client that retries failed calls and raises <see cref="OnRetry"/> before each retry.
    /// </summary>
    public interface IRetryingWebClient : IWebClient
    {
        event EventHandler<WebClientArgs> OnRetry;
    }
}
