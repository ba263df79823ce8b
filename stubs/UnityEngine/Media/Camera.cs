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

        /// <summary>
        /// Half width and half height of the view at the given distance in front of the camera. The
        /// conversions below work in double from the pixel rect, so a point taken to the screen and
        /// back is the point it was (the automation clicks a sprite at its very edge).
        /// </summary>
        private void HalfExtents(float distance, out double halfWidth, out double halfHeight)
        {
            Rect r = pixelRect;
            halfHeight = orthographic ? orthographicSize : distance * Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
            halfWidth = r.height > 0f ? halfHeight * r.width / r.height : halfHeight;
        }

        /// <summary>x, y in pixels; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            double nx = r.width > 0f ? ((double)position.x - r.x) / r.width * 2 - 1 : 0;
            double ny = r.height > 0f ? ((double)position.y - r.y) / r.height * 2 - 1 : 0;
            double halfWidth, halfHeight;
            HalfExtents(position.z, out halfWidth, out halfHeight);
            Vector3 right = transform.rotation * Vector3.right, up = transform.rotation * Vector3.up, forward = transform.rotation * Vector3.forward;
            Vector3 p = transform.position;
            double lx = nx * halfWidth, ly = ny * halfHeight, lz = position.z;
            return new Vector3((float)(p.x + right.x * lx + up.x * ly + forward.x * lz),
                (float)(p.y + right.y * lx + up.y * ly + forward.y * lz),
                (float)(p.z + right.z * lx + up.z * ly + forward.z * lz));
        }

        /// <summary>Pixels, with z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 right = transform.rotation * Vector3.right, up = transform.rotation * Vector3.up, forward = transform.rotation * Vector3.forward;
            double dx = (double)position.x - transform.position.x, dy = (double)position.y - transform.position.y, dz = (double)position.z - transform.position.z;
            double lx = dx * right.x + dy * right.y + dz * right.z;
            double ly = dx * up.x + dy * up.y + dz * up.z;
            double lz = dx * forward.x + dy * forward.y + dz * forward.z;
            double halfWidth, halfHeight;
            HalfExtents((float)lz, out halfWidth, out halfHeight);
            double nx = halfWidth != 0 ? lx / halfWidth : 0;
            double ny = halfHeight != 0 ? ly / halfHeight : 0;
            Rect r = pixelRect;
            return new Vector3((float)(r.x + (nx + 1) * 0.5 * r.width), (float)(r.y + (ny + 1) * 0.5 * r.height), (float)lz);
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
