// Stand-in for the game engine's RenderTexture: headless, written from the callers. Nothing is rendered into it.
namespace UnityEngine
{
    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
        }

        public int depth { get; set; }

        /// <summary>The render target that pixel reads come from; null means the screen.</summary>
        public static RenderTexture active { get; set; }
    }
}
