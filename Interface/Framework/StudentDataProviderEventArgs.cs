using System;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The result of getting or setting one student data value: its key, whether the call
    /// succeeded, and the value, read as the type the caller asks for.
    /// </summary>
    public abstract class StudentDataProviderEventArgs : EventArgs
    {
        protected StudentDataProviderEventArgs(string key, bool success)
        {
            Key = key;
            Success = success;
        }

        public string Key { get; private set; }
        public bool Success { get; private set; }

        public abstract T GetValue<T>();
    }
}
