using System;
using QuaviTix;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject
{
    /// <summary>
    /// Wraps a Unity camera found by name or passed in directly; the named form looks the camera up
    /// lazily on first use.
    /// </summary>
    public class UnityCamera : ICamera
    {
        private string _cameraName;
        private Camera _cameraStore;

        public UnityCamera(string cameraName)
        {
            _cameraName = cameraName;
        }

        public UnityCamera(Camera camera)
        {
            _cameraStore = camera;
        }

        /// <summary>
        /// Every access goes through CheckCamera, so a camera built from a name is looked up only
        /// when the stored reference is null, including after a destroyed camera compares equal to
        /// null.
        /// </summary>
        private Camera _camera
        {
            get
            {
                CheckCamera();
                return _cameraStore;
            }
            set { _cameraStore = value; }
        }

        /// <summary>
        /// Checks the camera and refreshes the reference to the camera if the scene changes.
        /// </summary>
        private void CheckCamera()
        {
            //if the camera structure is null when we get the _camera property then
            //search the scene for the camera for the first time
            if(_cameraStore == null && _cameraName != null)
            {
                //here search for the camera prefab named e.g. UICamera by _cameraName.
                var cameraObject = GameObject.Find(_cameraName);

                //if the camera doesnt exist on the scene
                if (cameraObject == null)
                {
                    //instantiate a new camera from the prefab
                    var prefab = Resources.Load("Prefabs/Cameras/"+_cameraName);
                    cameraObject = prefab == null ? null : UnityEngine.Object.Instantiate(prefab) as GameObject;
                }

                // If neither the scene lookup nor the prefab load yields an object, the
                // stored reference stays null.
                _cameraStore = cameraObject == null ? null : cameraObject.GetComponent<Camera>();
            }
        }

        #region ICamera Methods
        public bool Enabled
        {
            get { return _camera.enabled; }
            set { _camera.enabled = value; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Unity's overloaded null check makes a destroyed camera return the default vector
            // instead of throwing.
            return _camera == null ? default(Vector3) : _camera.ScreenToWorldPoint(position);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return _camera == null ? default(Vector3) : _camera.WorldToScreenPoint(position);
        }

        public Ray? ScreenPointToRay(Vector3 mousePosition)
        {
            // A missing camera yields a default Ray wrapped in a value, never null, so callers
            // cannot tell it apart from a real ray by HasValue.
            return _camera == null ? default(Ray) : _camera.ScreenPointToRay(mousePosition);
        }

        public float PixelWidth
        {
            get
            {
                if (_camera != null)
                    return _camera.pixelWidth;
                // -1 marks that no camera is available, so callers can tell it apart from a real
                // size.
                return -1;
            }
        }

        public float PixelHeight
        {
            get
            {
                if (_camera != null)
                    return _camera.pixelHeight;
                return -1;
            }
        }

        public void DisableAudioListener()
        {
            var listener = _camera.GetComponent<AudioListener>();
            if (listener != null)
                listener.enabled = false;
        }

        public void SwitchToDepthOnly()
        {
            _camera.clearFlags = CameraClearFlags.Depth;
        }

        public Transform Transform
        {
            get { return _camera.transform; }
        }

        public GameObject GameObject
        {
            get { return _camera.gameObject; }
        }

        public QuaviTix.Rect PixelRect
        {
            get
            {
                if (_camera != null)
                {
                    UnityEngine.Rect pixelRect = _camera.pixelRect;
                    return new QuaviTix.Rect(pixelRect.xMin, pixelRect.yMin, pixelRect.width, pixelRect.height);
                }
                else
                {
                    return new QuaviTix.Rect();
                }
            }
        }

        #endregion ICamera Methods
    }
}
