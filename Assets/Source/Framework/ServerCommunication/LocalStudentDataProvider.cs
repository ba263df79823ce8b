/*
 * Keeps student values in an in-memory dictionary and serves the asynchronous-style provider
 * interface synchronously. Each get or set finishes before it returns and raises its completed
 * event on the caller's thread. Results reach callers only through those events, which carry the
 * key and the value wrapped in a private event-args type.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;

namespace Assets.Source.Framework.ServerCommunication
{
    public class LocalStudentDataProvider : IStudentDataProvider
    {
        private readonly Dictionary<string, object> _studentData = new Dictionary<string, object>();

        public void GetValueAsync(string key)
        {
            object value;
            // A missing key leaves value null, and the event is still raised with the same args as
            // for a stored null.
            _studentData.TryGetValue(key, out value);
            OnGetValueCompleted.RaiseEvent(this, new LocalStudentDataProviderEventAgs(key, value));
        }

        public void SetValueAsync<T>(string key, T value)
        {
            // Setting an existing key overwrites it, and the value is stored as an object without
            // any conversion.
            _studentData[key] = value;
            OnSetValueCompleted.RaiseEvent(this, new LocalStudentDataProviderEventAgs(key, value));
        }

        public event EventHandler<StudentDataProviderEventArgs> OnGetValueCompleted;
        public event EventHandler<StudentDataProviderEventArgs> OnSetValueCompleted;

        class LocalStudentDataProviderEventAgs : StudentDataProviderEventArgs
        {
            private readonly object _value;
            public LocalStudentDataProviderEventAgs(string key, object value)
                : base(key, true)
            {
                _value = value;
            }

            public override T GetValue<T>()
            {
                // Returns default(T) when the stored value isn't a T: a stored int read as string
                // gives null, and a stored null read as int gives 0.
                return _value is T? (T) _value : default(T) ;
            }
        }
    }
}
