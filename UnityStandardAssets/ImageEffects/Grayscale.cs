/*
 * Camera image effect that passes a ramp texture and offset to the shader material, then draws the
 * source through that material into the destination.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [AddComponentMenu("Image Effects/Color Adjustments/Grayscale")]
    public class Grayscale : ImageEffectBase
    {
		public Texture  textureRamp;
		public float    rampOffset;

		// Called by camera to apply image effect
		void OnRenderImage (RenderTexture source, RenderTexture destination)
	    {
			material.SetTexture ("_RampTex", textureRamp);
			material.SetFloat ("_RampOffset", rampOffset);
			Graphics.Blit(source, destination, material);
		}
    }
}
