/*
 * Provides a Main camera that is created on first read as a UnityCamera for "SceneCamera" and
 * cached. The 2D, UI and overlay cameras are never assigned in this class, so they read null.
 */
using Uniject;

namespace Imagine.Mercury
{
    public class NoopCameras : Imagine.Interface.ICameras
    {
        private Imagine.Interface.Primitives.ICamera _main;

        public NoopCameras()
        {
        }

        public Imagine.Interface.Primitives.ICamera Main {
            get {
                // The ?? assignment creates the camera only once and returns the cached one
                // afterwards.
                return (this._main ?? (this._main = new UnityCamera("SceneCamera")));
            }
            private set {
                this._main = value;
            }
        }

        public Imagine.Interface.Primitives.ICamera Camera2D { get; private set; }

        public Imagine.Interface.Primitives.ICamera CameraUI { get; private set; }

        public Imagine.Interface.Primitives.ICamera CameraOverlayScreen { get; private set; }
    }
}
