// Stand-in for the game engine's RenderSettings: headless, written from the callers. The values are kept only.
namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);

        public static Material skybox { get; set; }
    }
}
