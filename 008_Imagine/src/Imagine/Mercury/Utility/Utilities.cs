using UnityEngine;

namespace Imagine.Mercury.Utility
{
    public static class Utilities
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

            if (hits.Length > 0)
            {
                return hits[0].point;
            }

            return Vector3.zero;
        }
    }
}
