/*
 * Routes every server call to either the cloud or the engine implementation, asking the cloud
 * detector again on each call rather than choosing once at construction. Each method forwards its
 * arguments and returns the chosen backend's task unchanged, so results and errors come straight
 * from that backend. Calls made before and after the detector's answer changes can go to different
 * backends. For example, an activity could be requested from the engine but reported complete to
 * the cloud.
 */
using System.Collections.Generic;
using QuaviTix.Tasks;
using Imagine.Interface;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    internal class EngineOrCloudCommunicationSwitcher : IServerCommunication
    {
        private readonly ICloudDetector _cloudDetector;
        private readonly IServerCommunication _engine;
        private readonly IServerCommunication _cloud;

        public EngineOrCloudCommunicationSwitcher(ICloudDetector cloudDetector, IServerCommunication engine, IServerCommunication cloud)
        {
            _cloudDetector = cloudDetector;
            _engine = engine;
            _cloud = cloud;
        }

        public Task StoreRecordingsAsync(RecordingInfo[] recordingData)
        {
            return _cloudDetector.UseCloud? _cloud.StoreRecordingsAsync(recordingData) : _engine.StoreRecordingsAsync(recordingData);
        }

        /// <summary>
        /// The only call that returns no task, so its outcome can't be observed here.
        /// </summary>
        public void SaveActivityProgress(Dictionary<string, string> activitySavedData)
        {
            if (_cloudDetector.UseCloud)
            {
                _cloud.SaveActivityProgress(activitySavedData);
            }
            else
            {
                _engine.SaveActivityProgress(activitySavedData);
            }
        }

        public Task<RequestResult> RequestActivityFromEngine()
        {
            return _cloudDetector.UseCloud ? _cloud.RequestActivityFromEngine() : _engine.RequestActivityFromEngine();
        }

        public Task<RequestResult> SendActivityCompleted(ActivityEndedEventArgs activityEndedEventArgs)
        {
            return _cloudDetector.UseCloud ? _cloud.SendActivityCompleted(activityEndedEventArgs) : _engine.SendActivityCompleted(activityEndedEventArgs);
        }

        /// <summary>
        /// Ends the session on the current backend only; the other backend is not told.
        /// </summary>
        public Task TerminateSession(SessionEndingStatus sessionEndingStatus)
        {
            return _cloudDetector.UseCloud ? _cloud.TerminateSession(sessionEndingStatus) : _engine.TerminateSession(sessionEndingStatus);
        }

        public Task<SettingsRequestResult> GetSettingsBundle()
        {
            return _cloudDetector.UseCloud ? _cloud.GetSettingsBundle() : _engine.GetSettingsBundle();
        }
    }
}
