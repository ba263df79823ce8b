// Stand-in for the game engine's Camera: headless, written from the callers. Nothing is rendered.
// Screen and world points are mapped through the camera's position and rotation over the camera's pixel rect
// on the screen: orthographic cameras by their orthographicSize, perspective ones by their field of view.
// Cameras start orthographic here (the program's camera set-up from scene data is not available, and its
// activities are two-dimensional); a camera set to perspective maps by its 60-degree field of view.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> s_enabled = new List<Camera>();

        public bool orthographic { get; set; } = true;

        public float orthographicSize { get; set; } = 5f;

        /// <summary>The engine's defaults.</summary>
        internal float fieldOfView { get; set; } = 60f;

        internal float nearClipPlane { get; set; } = 0.3f;

        public float depth { get; set; }

        public int cullingMask { get; set; } = -1;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public RenderTexture targetTexture { get; set; }

        /// <summary>Normalised viewport rectangle on the screen (or target texture).</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        private float TargetWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        private float TargetHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        public Rect pixelRect
        {
            get
            {
                Rect r = rect;
                return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight);
            }
            set
            {
                rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight);
            }
        }

        public int pixelWidth
        {
            get { return (int)pixelRect.width; }
        }

        public int pixelHeight
        {
            get { return (int)pixelRect.height; }
        }

        public float aspect
        {
            get
            {
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
        }

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in s_enabled)
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get { return s_enabled.Where(c => c.isActiveAndEnabled).ToArray(); }
        }

        internal override void OnEnableInternal()
        {
            MouseMessages.Hook();
            if (!s_enabled.Contains(this))
            {
                s_enabled.Add(this);
            }
        }

        internal override void OnDisableInternal()
        {
            s_enabled.Remove(this);
        }

        internal override void OnDestroyInternal()
        {
            s_enabled.Remove(this);
        }

        /// <summary>Nothing is drawn.</summary>
        public void Render()
        {
        }

        /// <summary>Half width and half height of the view at the given distance in front of the camera.</summary>
        private void HalfExtents(float distance, out float halfWidth, out float halfHeight)
        {
            halfHeight = orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
            halfWidth = halfHeight * aspect;
        }

        /// <summary>x, y in pixels; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float halfWidth, halfHeight;
            HalfExtents(position.z, out halfWidth, out halfHeight);
            // Offsets from the centre are scaled once, by units per pixel, so a camera with one
            // unit to the pixel maps whole pixels to whole units exactly (as the engine does).
            float x = r.width > 0f ? (position.x - r.x - r.width * 0.5f) * (2f * halfWidth / r.width) : 0f;
            float y = r.height > 0f ? (position.y - r.y - r.height * 0.5f) * (2f * halfHeight / r.height) : 0f;
            var local = new Vector3(x, y, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>Pixels, with z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfWidth, halfHeight;
            HalfExtents(local.z, out halfWidth, out halfHeight);
            Rect r = pixelRect;
            float x = halfWidth != 0f ? local.x * (r.width / (2f * halfWidth)) : 0f;
            float y = halfHeight != 0f ? local.y * (r.height / (2f * halfHeight)) : 0f;
            return new Vector3(r.x + r.width * 0.5f + x, r.y + r.height * 0.5f + y, local.z);
        }

        /// <summary>A ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic
                ? transform.rotation * Vector3.forward
                : ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position;
            return new Ray(origin, direction);
        }
    }
}
