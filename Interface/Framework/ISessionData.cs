/*
 * Declares mutable state for one student session: name, activity, dataset number, product, pass
 * count, printing and review-menu flags, session id and last next-activity time. The media-server
 * and end-of-session info are read-only, and Reset is also declared.
 */
using System;
using Imagine.Interface.Enum;

namespace Imagine.Interface.Framework
{
    public interface ISessionData
    {
        string StudentName { get; set; }
        string Activity { get; set; }
        int DataSetNum { get; set; }
        Product Product { get; set; }
        int TimesThrough { get; set; }
        bool PrintingEnabled { get; set; }
        MediaServerInfo MediaServerInfo { get; }
        bool FromReviewMenu { get; set; }
        EndOfSessionInfo EndOfSessionInfo { get; }
        DateTime LastGetNextActivityTime { get; set; }
        Guid SessionId { get; set; }
        void Reset();
    }
}
