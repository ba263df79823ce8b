using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The response to a REST call. On failure ErrorDetails holds the error text and StatusCode
    /// the code read from it; on success Content holds the body.
    /// </summary>
    public class RestResponse
    {
        public bool IsSuccess { get; set; }
        public int StatusCode { get; set; }
        public string ErrorDetails { get; set; }
        public string Content { get; set; }
        public Dictionary<string, string> Headers { get; set; }
    }
}
