/*
 * Exposes the "_Color" shader property of an assignable material as a Color; Material must be set
 * before Color is read or written.
 */
using UnityEngine;

namespace Imagine.Mercury
{
	public class ColorUnderTexture : MonoBehaviour, IColorUnderTexture
	{
		public Material Material;
		private const string COLOR_NAME = "_Color";

		public Color Color
		{
			get
			{
				return Material.GetColor(COLOR_NAME);
			}
			set
			{
				Material.SetColor(COLOR_NAME, value);
			}
		}

		public void SetMaterial(Material material)
		{
			Material = material;
		}
	}
}
