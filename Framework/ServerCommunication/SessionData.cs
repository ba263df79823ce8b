/*
 * A plain mutable store for one session's values, read and written through ISessionData. The
 * constructor creates the two nested info objects, and their setters are private, so neither can
 * be null or swapped from outside. Reset is the only other place either one is touched.
 */
using System;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    /// <summary>
    /// Holds the student session state. Reset returns every field to its default and empties the
    /// media server list, keeping the same MediaServerInfo instance.
    /// </summary>
    public class SessionData : ISessionData
    {
        public SessionData()
        {
            // This instance is never replaced, so a reference taken through ISessionData stays the
            // live list across Reset.
            MediaServerInfo = new MediaServerInfo();
            EndOfSessionInfo = new EndOfSessionInfo();
        }

        public string StudentName { get; set; }
        public string Activity { get; set; }
        public int DataSetNum { get; set; }
        public Product Product { get; set; }
        public int TimesThrough { get; set; }
        public bool PrintingEnabled { get; set; }

        public MediaServerInfo MediaServerInfo { get; private set; }

        public bool FromReviewMenu { get; set; }

        public EndOfSessionInfo EndOfSessionInfo { get; private set; }

        public DateTime LastGetNextActivityTime { get; set; }

        public Guid SessionId { get; set; }

        public void Reset()
        {
            StudentName = null;
            Activity = null;
            DataSetNum = 0;
            Product = Product.None;
            TimesThrough = 0;
            PrintingEnabled = false;
            MediaServerInfo.Reset();
            FromReviewMenu = false;
            // Unlike MediaServerInfo, this is replaced rather than cleared, so a reference fetched
            // before Reset keeps the old contents.
            EndOfSessionInfo = new EndOfSessionInfo();
            LastGetNextActivityTime = default(DateTime);
            SessionId = Guid.Empty;
        }
    }
}
