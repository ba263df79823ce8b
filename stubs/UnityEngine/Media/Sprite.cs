// Stand-in for the game engine's Sprite: headless, written from the callers. A region of a texture; nothing is drawn.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        internal Rect rect { get; private set; }

        internal Vector2 pivot { get; private set; }

        internal float pixelsPerUnit { get; private set; } = 100f;

        /// <summary>Local bounds in world units round the pivot.</summary>
        internal Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
