using System.Collections.Generic;
using QuaviTix.Tasks;
using Imagine.Interface;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    /// <summary>
    /// The calls the client makes to its backend (engine or cloud) about the running session.
    /// </summary>
    public interface IServerCommunication
    {
        Task StoreRecordingsAsync(RecordingInfo[] recordingData);

        void SaveActivityProgress(Dictionary<string, string> activitySavedData);

        /// <summary>
        /// A successful result is an ActivityRequestResult naming the activity to load.
        /// </summary>
        Task<RequestResult> RequestActivityFromEngine();

        Task<RequestResult> SendActivityCompleted(ActivityEndedEventArgs activityEndedEventArgs);

        Task TerminateSession(SessionEndingStatus sessionEndingStatus);

        Task<SettingsRequestResult> GetSettingsBundle();
    }
}
