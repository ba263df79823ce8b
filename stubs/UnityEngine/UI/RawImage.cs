// Stand-in for the game engine's UnityEngine.UI.RawImage: headless, written from the callers. Nothing is drawn.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        /// <summary>The texture shown (the raw image's own texture).</summary>
        public Texture mainTexture
        {
            get { return texture; }
        }
    }
}
