using System;
using UnityEngine;

namespace Imagine.Mercury
{
	public interface IColorPicker
	{
		event EventHandler<TwoToneColorEventArgs> ColorSelected;
		/// <summary>
		/// colorType defaults to Base, so one-argument calls set the base tone.
		/// </summary>
		void SelectColor(Color color, TwoToneColorType colorType = TwoToneColorType.Base);
	}
}
