using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Imagine.Mercury.Utility
{
    /// <summary>
    /// All members are static. The class itself is not, because the jungle habitat scene binds one
    /// instance (JungleHabitatModule) and hands it to the placeable item factory and items.
    /// </summary>
    public class Utilities
    {
        static Vector3 _worldMousePoint;

        /// <summary>
        /// Each read raycasts again from the current mouse position. Zero is returned for a miss
        /// and for a press over an NGUI object, so it can't be told apart from a hit at the origin.
        /// </summary>
        public static Vector3 WorldMousePoint
        {
            get
            {
                SetWorldMousePoint();
                return _worldMousePoint;
            }
        }

        public static bool ClickHitsLayer(Vector3 clickPoint, int layer)
        {
            Ray ray = UnityEngine.Camera.main.ScreenPointToRay(clickPoint);
            return RayHitsLayer(ray, layer);
        }

        public static bool RayHitsLayer(Ray ray, int layer, float distance = Mathf.Infinity)
        {
            // Turns a layer index (0 to 31) into a mask. Example: 14 gives 16384.
            int layerMask = 1 << layer;

            if (Physics.Raycast(ray, distance, layerMask))
            {
                return true;
            }
            return false;
        }

        public static Vector3 GetImpactPoint(Ray ray, int layer, float distance = Mathf.Infinity)
        {
            int layerMask = 1 << layer;
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, distance, layerMask))
            {
                return hit.point;
            }

            // A miss returns the origin, which looks the same as a real hit at the origin.
            return new Vector3(0.0f, 0.0f, 0.0f);
        }

        public static Vector3 GetGroundPositionBeneath(Vector3 position)
        {
            // Starts 100 units above the position and casts straight down with no length limit.
            // Layer 14 surfaces more than 100 units above the position are missed.
            Ray ray = new Ray(position + 100 * Vector3.up, 100 * Vector3.up * -1);
            return GetImpactPoint(ray, 14);
        }

        /// <summary>
        /// Unity screen pixels (origin bottom-left) to a point on the framework's 800 by 600
        /// screen (origin top-left). Example: on a 1600x1200 screen, (400, 1000) gives (200, 100).
        /// </summary>
        public static QuaviTix.Point ILScreenPosition(Vector3 screenPosition)
        {
            float x = RatioMapping.Map(screenPosition.x, 0, Screen.width, 0, 800);
            float y = RatioMapping.Map(screenPosition.y, 0, Screen.height, 600, 0);
            return new QuaviTix.Point(x, y);
        }

        /// <summary>
        /// The reverse of ILScreenPosition: a point on the 800 by 600 framework screen to Unity
        /// screen pixels, with z 0.
        /// </summary>
        public static Vector3 ActualScreenPosition(QuaviTix.Point point)
        {
            float x = RatioMapping.Map((float)point.X, 0, 800, 0, Screen.width);
            float y = RatioMapping.Map((float)point.Y, 600, 0, 0, Screen.height);
            return new Vector3(x, y, 0.0f);
        }

        /// <summary>
        /// True while the mouse is over an interface graphic of the current EventSystem, so a
        /// click there is not also taken as a click in the scene. False with no EventSystem.
        /// </summary>
        public static bool InputOverUI()
        {
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null)
            {
                return false;
            }
            PointerEventData pointerData = new PointerEventData(eventSystem);
            pointerData.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            eventSystem.RaycastAll(pointerData, results);
            return results.Count > 0;
        }

        static void SetWorldMousePoint()
        {
            // GetMouseButtonDown is true only on the frame the button goes down. On other frames a
            // hovered UI object doesn't suppress the ground point.
            if (UICamera.hoveredObject != null && Input.GetMouseButtonDown(0))
            {
                _worldMousePoint = Vector3.zero;
            }
            else
            {
                _worldMousePoint = GetClickOnLayer(14);
            }
        }

        static Vector3 GetClickOnLayer(int layer)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            int layerMask = 1 << layer;
            RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, layerMask);
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

            if (hits.Length > 0)
            {
                return hits[0].point;
            }

            return Vector3.zero;
        }
    }
}
