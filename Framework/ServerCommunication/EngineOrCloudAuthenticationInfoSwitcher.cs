/*
 * Exposes login state from either the cloud or the engine authentication info, asking the cloud
 * detector on every property read. A change in the detector is therefore seen at once, and the two
 * sources are never merged.
 */
namespace Imagine.Framework.ServerCommunication
{
    internal class EngineOrCloudAuthenticationInfoSwitcher : IAuthenticationInfo
    {
        private readonly ICloudDetector _cloudDetector;
        private readonly IAuthenticationInfo _engine;
        private readonly IAuthenticationInfo _cloud;

        public EngineOrCloudAuthenticationInfoSwitcher(ICloudDetector cloudDetector, IAuthenticationInfo engine, IAuthenticationInfo cloud)
        {
            _cloudDetector = cloudDetector;
            _engine = engine;
            _cloud = cloud;
        }

        public bool IsStudentLoggedIn
        {
            get { return _cloudDetector.UseCloud? _cloud.IsStudentLoggedIn : _engine.IsStudentLoggedIn; }
        }

        public string LoggedInUser
        {
            get { return _cloudDetector.UseCloud? _cloud.LoggedInUser : _engine.LoggedInUser; }
        }
    }
}
