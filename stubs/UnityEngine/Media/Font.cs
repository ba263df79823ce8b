// Stand-in for the game engine's Font: headless, written from the callers. No glyphs are drawn; a font
// has its own material, as the engine's fonts do.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        private Material _material;

        public Material material
        {
            get
            {
                if (_material == null)
                {
                    _material = new Material(Shader.Find("GUI/Text Shader"));
                    _material.name = "Font Material";
                }
                return _material;
            }
            set { _material = value; }
        }
    }
}
