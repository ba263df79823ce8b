/*
 * A sprite whose visibility switches a set of renderers on or off, and whose colour change
 * recolours every listed material. Visible reads only the first renderer, so Renderers needs at
 * least one entry.
 */
using UnityEngine;

public class Mercury3DObjectSprite : MercurySpriteBase
{
	public Material[] Materials;

	public Renderer[] Renderers;

	public override bool Visible
	{
		get
		{
			return Renderers[0].enabled;
		}
		set
		{
			foreach (var renderer in Renderers)
			{
				renderer.enabled = value;
			}
		}
	}

	protected override void DoColorChange(Color color)
	{
		foreach (var material in Materials)
		{
			material.color = color;
		}
	}
}
