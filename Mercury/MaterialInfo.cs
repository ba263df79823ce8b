using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// A material with the shader and color it had before pulsing, so they can be put back.
    /// </summary>
    public class MaterialInfo
    {
        public Material Material;
        public Shader Shader;
        public Color Color;

        public MaterialInfo(Material material, Shader shader, Color color)
        {
            this.Material = material;
            this.Shader = shader;
            this.Color = color;
        }
    }
}
