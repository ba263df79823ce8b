using System;
using UnityEngine;

namespace Imagine.Mercury
{
	public interface IColorPicker
	{
		event EventHandler<TwoToneColorEventArgs> ColorSelected;
		/// <summary>
		/// colorType defaults to Color1, so one-argument calls set the base tone.
		/// </summary>
		void SelectColor(Color color, TwoToneColorType colorType = TwoToneColorType.Color1);
	}
}
