// Stand-in for the game engine's EventSystem (UnityEngine.EventSystems): headless, written from the callers.
// The enabled one is "current". Pointer ray casts find the interface graphics under a screen point, taking the
// graphics' rectangles as screen pixels (as on an overlay canvas), topmost first.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_systems = new List<EventSystem>();

        public static EventSystem current
        {
            get { return s_systems.Count > 0 ? s_systems[0] : null; }
            set
            {
                s_systems.Remove(value);
                s_systems.Insert(0, value);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_systems.Remove(this);
            base.OnDisable();
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<KeyValuePair<List<int>, Graphic>>();
            foreach (Graphic g in FindObjectsOfType<Graphic>())
            {
                if (!g.raycastTarget || !g.IsActive())
                {
                    continue;
                }
                var corners = new Vector3[4];
                g.rectTransform.GetWorldCorners(corners);
                Vector2 p = eventData.position;
                if (p.x >= corners[0].x && p.x <= corners[2].x && p.y >= corners[0].y && p.y <= corners[2].y)
                {
                    hits.Add(new KeyValuePair<List<int>, Graphic>(DrawOrder(g.transform), g));
                }
            }
            // Drawn later means on top, so the last in hierarchy order comes first.
            hits.Sort((a, b) => -CompareOrder(a.Key, b.Key));
            for (int i = 0; i < hits.Count; i++)
            {
                raycastResults.Add(new RaycastResult { gameObject = hits[i].Value.gameObject });
            }
        }

        private static List<int> DrawOrder(Transform t)
        {
            var path = new List<int>();
            for (; t != null; t = t.parent)
            {
                path.Insert(0, t.GetSiblingIndex());
            }
            return path;
        }

        private static int CompareOrder(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
            {
                if (a[i] != b[i])
                {
                    return a[i].CompareTo(b[i]);
                }
            }
            return a.Count.CompareTo(b.Count);
        }
    }
}
