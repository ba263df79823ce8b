/*
 * Gets or sets a color and takes the material that the color is applied to.
 */
using UnityEngine;

namespace Imagine.Mercury
{
	public interface IColorUnderTexture
	{
		Color Color {set; get;}
		void SetMaterial(Material material);
	}
}
