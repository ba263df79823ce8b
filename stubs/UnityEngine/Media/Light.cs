// Stand-in for the game engine's Light: headless, written from the callers. Nothing is lit; settings are kept.
namespace UnityEngine
{
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3
    }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;

        public float intensity { get; set; } = 1f;

        public int cullingMask { get; set; } = -1;

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }
}
