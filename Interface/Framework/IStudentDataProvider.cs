/*
 * Reads and writes student values by key asynchronously; results arrive through the completed
 * events rather than as return values, so subscribe before calling.
 */
using System;

namespace Imagine.Interface.Framework
{
    public interface IStudentDataProvider
    {
        event EventHandler<StudentDataProviderEventArgs> OnGetValueCompleted;
        event EventHandler<StudentDataProviderEventArgs> OnSetValueCompleted;
        void GetValueAsync(string key);
        void SetValueAsync<T>(string key, T value);
    }
}
