// Stand-in for the game engine's Graphics: headless, written from the callers. Nothing is drawn.
namespace UnityEngine
{
    public sealed class Graphics
    {
        /// <summary>No image processing here: the destination is left as it is.</summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }
}
