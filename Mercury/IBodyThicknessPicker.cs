/*
 * Takes a body thickness value and reports it through BodyThicknessSelected, the same
 * FloatEventArgs type that IAvatarData uses.
 */
using System;

namespace Imagine.Mercury
{
	public interface IBodyThicknessPicker
	{
		event EventHandler<FloatEventArgs> BodyThicknessSelected;

		void SelectBodyThickness(float value);
	}
}
