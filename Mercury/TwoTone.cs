/*
 * Reads and writes the _Color and _Color2 properties of one assigned material and raises OnChange
 * after each write. Getters read the material itself, not the cached fields. SetMaterial copies
 * both current colors out and writes them back, so listeners hear two changes on every material
 * swap.
 */
using UnityEngine;
using QuaviTix.Extensions;
using Imagine.Mercury.Extensions;

// THIS CLASS PROVIDES AN INTERFACE FOR TWO-TONE SHADER MATERIAL SETUP

namespace Imagine.Mercury
{
    public class TwoTone : MonoBehaviour, ITwoTone
    {
        private const string COLOR_1_NAME = "_Color";
        private const string COLOR_2_NAME = "_Color2";

        private Color _color1;
        private Color _color2;

        public event System.Action OnChange;

        /// <summary>
        /// Material must be assigned before either color is read or set.
        /// </summary>
        public Color Color1 { get { return Material.GetColor(COLOR_1_NAME); } set { _color1 = value; Material.SetColor(COLOR_1_NAME, _color1); OnChange.RaiseAction(); } }
        public Color Color2 { get { return Material.GetColor(COLOR_2_NAME); } set { _color2 = value; Material.SetColor(COLOR_2_NAME, _color2); OnChange.RaiseAction(); } }
        public Material Material;

        public void SetMaterial(Material material)
        {
            Material = material;

            _color1 = material.GetColor(COLOR_1_NAME);
            _color2 = material.GetColor(COLOR_2_NAME);

            Color1 = _color1;
            Color2 = _color2;
        }
    }
}
