// Stand-in for the game engine's UIVertex: written from the callers. One vertex of an interface mesh.
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }
}
