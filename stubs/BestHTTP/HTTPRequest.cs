// Stand-in for BestHTTP.HTTPRequest: sends one request through System.Net.Http and reports
// download progress and the outcome through callbacks. The outcome is delivered in the engine's
// frame loop (see HTTPUpdateDelegator), as game code expects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    public class HTTPRequest : IDisposable
    {
        private readonly Uri _uri;
        private readonly HTTPMethods _method;
        private readonly OnRequestFinishedDelegate _callback;
        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        public OnDownloadProgressDelegate OnProgress;

        /// <summary>
        /// The body of a Post.
        /// </summary>
        public byte[] RawData { get; set; }

        public HTTPProxy Proxy { get; set; }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            _uri = uri;
            _method = method;
            _callback = callback;
        }

        public void AddHeader(string name, string value)
        {
            _headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Starts the request and returns at once. The callback runs once, in a later frame's
        /// update. A request that fails without a response (no connection, timeout, or Dispose
        /// before the end) reports a null response.
        /// </summary>
        public void Send()
        {
            HTTPUpdateDelegator.EnsureRunning();
            Task.Run(() => Run()).ContinueWith(task =>
            {
                var response = task.IsFaulted || task.IsCanceled ? null : task.Result;
                HTTPUpdateDelegator.Post(() => Finish(response));
            });
        }

        private void Finish(HTTPResponse response)
        {
            if (_callback != null)
            {
                _callback(this, response);
            }
        }

        private async Task<HTTPResponse> Run()
        {
            var handler = new HttpClientHandler();
            if (Proxy != null)
            {
                var proxy = new WebProxy(Proxy.Address);
                if (Proxy.Credentials != null)
                {
                    proxy.Credentials = new NetworkCredential(Proxy.Credentials.UserName, Proxy.Credentials.Password);
                }
                handler.Proxy = proxy;
                handler.UseProxy = true;
            }
            using (var client = new HttpClient(handler))
            using (var message = new HttpRequestMessage(_method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, _uri))
            {
                if (RawData != null)
                {
                    message.Content = new ByteArrayContent(RawData);
                }
                foreach (var header in _headers)
                {
                    // Content headers (such as Content-Type) only go on the body.
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                    {
                        message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using (var reply = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, _cancellation.Token))
                {
                    var headers = new Dictionary<string, List<string>>();
                    foreach (var header in reply.Headers)
                    {
                        headers[header.Key] = new List<string>(header.Value);
                    }
                    foreach (var header in reply.Content.Headers)
                    {
                        headers[header.Key] = new List<string>(header.Value);
                    }
                    var data = await ReadBody(reply.Content);
                    return new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase, headers, data);
                }
            }
        }

        /// <summary>
        /// Reads the body in chunks, reporting the bytes so far against the Content-Length (0 when
        /// the server sends none).
        /// </summary>
        private async Task<byte[]> ReadBody(HttpContent content)
        {
            var length = (int)(content.Headers.ContentLength ?? 0);
            using (var body = await content.ReadAsStreamAsync(_cancellation.Token))
            using (var data = new MemoryStream())
            {
                var buffer = new byte[16384];
                int read;
                while ((read = await body.ReadAsync(buffer, 0, buffer.Length, _cancellation.Token)) > 0)
                {
                    data.Write(buffer, 0, read);
                    if (OnProgress != null)
                    {
                        OnProgress(this, (int)data.Length, length);
                    }
                }
                return data.ToArray();
            }
        }

        /// <summary>
        /// Aborts a request still running; its callback then gets a null response.
        /// </summary>
        public void Dispose()
        {
            _cancellation.Cancel();
        }
    }
}
