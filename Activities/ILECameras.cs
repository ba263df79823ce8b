/*
 * Lazily creates the three named Unity cameras on first access and keeps each one for reuse, with
 * Main always returning the 2D camera.
 */
using Imagine.Interface;
using Imagine.Interface.Primitives;

using Uniject;

namespace Imagine.Activities
{
    public class ILECameras : ICameras
    {
        private ICamera _camera2D;
        private ICamera _cameraUI;
        private ICamera _cameraOverlayScreen;

        public ILECameras()
        {
        }

        public ICamera Camera2D
        {
            get
            {
                if (_camera2D == null)
                {
                    _camera2D = new UnityCamera("2D Camera");
                }
                return _camera2D;
            }
        }

        public ICamera CameraUI
        {
            get
            {
                if (_cameraUI == null)
                {
                    _cameraUI = new UnityCamera("UI Camera");
                }
                return _cameraUI;
            }
        }

        public ICamera CameraOverlayScreen
        {
            get
            {
                if (_cameraOverlayScreen == null)
                {
                    _cameraOverlayScreen = new UnityCamera("OverlayScreen Camera");
                }
                return _cameraOverlayScreen;
            }
        }

        /// <summary>
        /// Goes through the Camera2D getter, so reading Main first creates the 2D camera if needed,
        /// and later reads return that same instance.
        /// </summary>
        public ICamera Main
        {
            get
            {
                return Camera2D;
            }
        }
    }
}
