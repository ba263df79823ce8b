/*
 * Recolors a material from avatar color events. At Start it falls back to the renderer's material
 * if none is assigned. It then subscribes to the IAvatarData event that matches ColorType. Each
 * event writes into the shader property whose name is the MaterialColor enum value.
 */
using Imagine.Mercury;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	public class MaterialColorDriver : MonoBehaviour
	{
		public enum MaterialColor { _Color, _Color2 } // Set these to the names of the colors you want the shader to use.

		public Material Material;
		public MaterialColor Color; // This color represents when the 'Color' color event should be handled, and the 'Color2' for, well 'Color2"
		public ColorType ColorType;

		[Inject]
		private IAvatarData _avatarData;

		public void Start()
		{
			if (Material == null)
			{
				Renderer r = GetComponent<Renderer>();
				if (r != null)
				{
					// Renderer.material gives this renderer its own material instance, so color
					// changes leave the shared asset untouched.
					Material = r.material;
				}
			}

			switch (ColorType)
			{
			case ColorType.Skin:
                // A skin material listens to both skin and hair events: skin goes to _Color and
                // hair to _Color2, with no tone filtering.
                _avatarData.SkinColorSet += delegate (object s, TwoToneColorEventArgs e) { SetSkinColor(e, ColorType.Skin); };
                _avatarData.HairColorSet += delegate (object s, TwoToneColorEventArgs e) { SetSkinColor(e, ColorType.Hair); };
				break;
			case ColorType.Hair:
				_avatarData.HairColorSet += SetColor;
				break;
			case ColorType.Eye:
				_avatarData.EyeColorSet += SetColor;
				break;
			case ColorType.Shirt:
				_avatarData.ShirtColorSet += SetColor;
				break;
			case ColorType.Pants:
				_avatarData.PantsColorSet += SetColor;
				break;
			case ColorType.Shoes:
				_avatarData.ShoeColorSet += SetColor;
				break;
			}
		}

		private void SetColor(object sender, TwoToneColorEventArgs e)
		{
			if (Material != null)
			{
				// Only the tone matching the chosen slot is applied; with Color set to _Color2,
				// Color1 events are ignored.
				if (Color == MaterialColor._Color && e.ColorType == TwoToneColorType.Color1)
				{
					Material.SetColor(Color.ToString(), e.Color);
				}
				else if (Color == MaterialColor._Color2 && e.ColorType == TwoToneColorType.Color2)
				{
					Material.SetColor(Color.ToString(), e.Color);
				}
			}
		}

		private void SetSkinColor(TwoToneColorEventArgs e, ColorType type)
		{
			if (type == ColorType.Hair)
			{
				Material.SetColor(MaterialColor._Color2.ToString(), e.Color);
			}
			else if (type == ColorType.Skin) 
			{
				Material.SetColor(MaterialColor._Color.ToString(), e.Color);
			}
		}
	}
}
