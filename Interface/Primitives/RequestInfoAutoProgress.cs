using System;
using Imagine.Interface.Framework;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A tracked request whose progress is read from the web client when asked, through
    /// <see cref="GetProgress"/>, instead of being set.
    /// </summary>
    public class RequestInfoAutoProgress : RequestInfo
    {
        public Func<float> GetProgress { get; set; }

        public override float Progress
        {
            get { return GetProgress != null ? GetProgress() : base.Progress; }
            set { base.Progress = value; }
        }
    }
}
