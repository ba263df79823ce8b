// Stand-in for the game engine's TrailRenderer: headless, written from the callers. It keeps the
// trail's settings; nothing is drawn.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        /// <summary>Seconds a trail point lasts.</summary>
        public float time { get; set; } = 5f;
    }
}
