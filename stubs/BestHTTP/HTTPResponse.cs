// Stand-in for BestHTTP.HTTPResponse: status, reason phrase, headers and body of a finished
// request.
using System.Collections.Generic;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public int StatusCode { get; private set; }

        /// <summary>
        /// The reason phrase of the status line, e.g. "Not Found".
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// True for a 2xx status.
        /// </summary>
        public bool IsSuccess
        {
            get { return StatusCode >= 200 && StatusCode < 300; }
        }

        /// <summary>
        /// Response and content headers; a header sent more than once keeps every value.
        /// </summary>
        public Dictionary<string, List<string>> Headers { get; private set; }

        public byte[] Data { get; private set; }

        internal HTTPResponse(int statusCode, string message, Dictionary<string, List<string>> headers, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Headers = headers;
            Data = data;
        }
    }
}
