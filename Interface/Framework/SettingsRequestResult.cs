using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The outcome of a settings request, with the settings received.
    /// </summary>
    public class SettingsRequestResult : RequestResult
    {
        public SettingsRequestResult(bool success) : base(success)
        {
        }

        public Dictionary<string, object> Settings { get; set; }
    }
}
