/*
 * Exposes every ISessionData member as a one-line pass-through to a single shared SessionData, so
 * separately created instances read and write the same values. Because MediaServerInfo and
 * EndOfSessionInfo are get-only here as well, callers can work with those objects but cannot
 * replace them through this type.
 */
using System;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    /// <summary>
    /// Every instance forwards to one static SessionData, so all holders see the same state and
    /// Reset clears it for everyone. The backing object is created lazily on first access, without
    /// locking.
    /// </summary>
    public class StaticSessionData : ISessionData
    {
        /// <summary>
        /// The field is only ever assigned once, when it is null, so the same SessionData lives on
        /// for the rest of the process. Reset clears its values but keeps this object.
        /// </summary>
        private static SessionData _data;

        public StaticSessionData()
        {
        }

        private SessionData Instance
        {
            get
            {
                // Creation waits for the first read or write of any member, not the constructor,
                // so merely constructing StaticSessionData does not touch the shared state.
                if (_data == null)
                {
                    _data = new SessionData();
                }

                return _data;
            }
        }

        public string StudentName
        {
            get { return Instance.StudentName; }
            set { Instance.StudentName = value; }
        }

        public string Activity
        {
            get { return Instance.Activity; }
            set { Instance.Activity = value; }
        }

        public int DataSetNum
        {
            get { return Instance.DataSetNum; }
            set { Instance.DataSetNum = value; }
        }

        public Product Product
        {
            get { return Instance.Product; }
            set { Instance.Product = value; }
        }

        public int TimesThrough
        {
            get { return Instance.TimesThrough; }
            set { Instance.TimesThrough = value; }
        }

        public bool PrintingEnabled
        {
            get { return Instance.PrintingEnabled; }
            set { Instance.PrintingEnabled = value; }
        }

        public MediaServerInfo MediaServerInfo
        {
            get { return Instance.MediaServerInfo; }
        }

        public bool FromReviewMenu
        {
            get { return Instance.FromReviewMenu; }
            set { Instance.FromReviewMenu = value; }
        }

        public EndOfSessionInfo EndOfSessionInfo
        {
            // This is read through Instance on every access, so after Reset callers get the new
            // object SessionData.Reset creates. A reference cached earlier still points to the old
            // one.
            get { return Instance.EndOfSessionInfo; }
        }

        public DateTime LastGetNextActivityTime
        {
            get { return Instance.LastGetNextActivityTime; }
            set { Instance.LastGetNextActivityTime = value; }
        }

        public Guid SessionId
        {
            get { return Instance.SessionId; }
            set { Instance.SessionId = value; }
        }

        public void Reset()
        {
            // Going through Instance means a Reset before any other access first creates the
            // shared object and then resets it.
            Instance.Reset();
        }
    }
}
