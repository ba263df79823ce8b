/*
 * Reads and writes per-student values through a REST endpoint and reports each outcome by raising
 * an event instead of returning a task. Both calls build the URL from the sequencer API base plus
 * the key. Each sends its request through the injected client factory and then, in a continuation,
 * raises the matching completion event with its own event-args object. The get path keeps the raw
 * response text and converts it only when a handler calls GetValue; the set path hands back the
 * value that was sent. One JSON provider serialises outgoing values and parses incoming ones.
 */
using System;
using QuaviTix.Extensions;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;
using Imagine.Framework.ServerCommunication;
using Newtonsoft.Json;

namespace Assets.Source.Framework.ServerCommunication
{
    public class CloudStudentDataProvider : IStudentDataProvider
    {
        private readonly IRestClientFactory _restClientFactory;
        private readonly ICloudUrlProvider _urlProvider;
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public CloudStudentDataProvider(IRestClientFactory restClientFactory, ICloudUrlProvider urlProvider, IDynamicDataProvider dynamicDataProvider)
        {
            _restClientFactory = restClientFactory;
            _urlProvider = urlProvider;
            _dynamicDataProvider = dynamicDataProvider;
        }

        public event EventHandler<StudentDataProviderEventArgs> OnGetValueCompleted;
        public event EventHandler<StudentDataProviderEventArgs> OnSetValueCompleted;

        public void GetValueAsync(string key)
        {
            // Because the relative path starts with a slash, it replaces any path on the sequencer
            // base and keeps only its scheme and host.
            var url = new System.Uri(_urlProvider.SequencerApi, "/v0.2/studentData/" + key);
            // ExecuteSynchronously runs the continuation on the thread that finished the request
            // where possible, so handlers of OnGetValueCompleted should not assume they run on the
            // caller's thread.
            _restClientFactory.Create(HttpVerb.GET, url.ToString()).Execute().ContinueWith(x => OnGetValueCompleted.RaiseEvent(this, new GetCloudStudentDataProviderEventArgs(key, x.Result.Content, x.Result.IsSuccess, _dynamicDataProvider)), TaskContinuationOptions.ExecuteSynchronously);
        }

        public void SetValueAsync<T>(string key, T value)
        {
            string payload = _dynamicDataProvider.GetJson(value);
            var url = new System.Uri(_urlProvider.SequencerApi, "/v0.2/studentData/" + key);
            _restClientFactory.Create(HttpVerb.PUT, url.ToString(), payload).Execute().ContinueWith(x => OnSetValueCompleted.RaiseEvent(this, new SetCloudStudentDataProviderEventArgs(key, value, x.Result.IsSuccess)), TaskContinuationOptions.ExecuteSynchronously);
        }

        private class GetCloudStudentDataProviderEventArgs : StudentDataProviderEventArgs
        {
            private readonly string _value;
            private readonly IDynamicDataProvider _dynamicDataProvider;

            public GetCloudStudentDataProviderEventArgs(string key, string value, bool success, IDynamicDataProvider dynamicDataProvider) : base(key, success)
            {
                _value = value;
                _dynamicDataProvider = dynamicDataProvider;
            }

            /// <summary>
            /// Throws when the request failed. Otherwise empty or null content yields default(T),
            /// so a handler asking for an int on a missing value gets 0.
            /// </summary>
            public override T GetValue<T>()
            {
                if (!Success)
                {
                    throw new InvalidOperationException("Can't GetValue from StudentDataProviderEventArgs if Success == false");
                }

                if (!string.IsNullOrEmpty(_value))
                {
                    try
                    {
                        return _dynamicDataProvider.GetFromJson<T>(_value);
                    }
                    catch (JsonReaderException)
                    {
                        //GetFromJson throws if we don't find the value requested, so if we can't parse it assume it is just blank
                        return default(T);
                    }
                }

                return default(T);
            }
        }

        private class SetCloudStudentDataProviderEventArgs : StudentDataProviderEventArgs
        {
            private readonly object _value;

            public SetCloudStudentDataProviderEventArgs(string key, object value, bool success) : base(key, success)
            {
                _value = value;
            }
        
            /// <summary>
            /// Returns the object passed to SetValueAsync through a plain cast, so asking for a
            /// type other than the one stored throws InvalidCastException. No Success check is made
            /// here.
            /// </summary>
            public override T GetValue<T>()
            {
                return (T)_value;
            }
        }
    }
}
