// Stand-in for the game engine's Material: headless, written from the callers.
// Nothing is drawn; colour, float, texture and texture offset/scale properties are kept by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private const string MainColor = "_Color";
        private const string MainTex = "_MainTex";

        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = string.Empty;
        }

        /// <summary>A copy of the source material's shader and properties.</summary>
        public Material(Material source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException("source");
            }
            name = source.name;
            shader = source.shader;
            foreach (var p in source._colors)
            {
                _colors[p.Key] = p.Value;
            }
            foreach (var p in source._floats)
            {
                _floats[p.Key] = p.Value;
            }
            foreach (var p in source._textures)
            {
                _textures[p.Key] = p.Value;
            }
            foreach (var p in source._offsets)
            {
                _offsets[p.Key] = p.Value;
            }
            foreach (var p in source._scales)
            {
                _scales[p.Key] = p.Value;
            }
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor(MainColor); }
            set { SetColor(MainColor, value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture(MainTex); }
            set { SetTexture(MainTex, value); }
        }

        /// <summary>
        /// True only for names set through SetColor, SetFloat or SetTexture, whereas Unity answers
        /// from the shader's declared properties, so a property the shader has reads as missing
        /// here until it is set.
        /// </summary>
        public bool HasProperty(string propertyName)
        {
            return _colors.ContainsKey(propertyName) || _floats.ContainsKey(propertyName) || _textures.ContainsKey(propertyName);
        }

        public void SetColor(string propertyName, Color color)
        {
            _colors[propertyName] = color;
        }

        /// <summary>A colour never set reads as black with no alpha.</summary>
        public Color GetColor(string propertyName)
        {
            Color c;
            return _colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string propertyName, float value)
        {
            _floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float f;
            return _floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            _textures[propertyName] = texture;
        }

        private Texture GetTexture(string propertyName)
        {
            Texture t;
            return _textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            _offsets[propertyName] = offset;
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            _scales[propertyName] = scale;
        }
    }
}
