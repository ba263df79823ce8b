/*
 * Raises events when the buttons that open or close the customizer are pressed.
 */
using System;

namespace Imagine.Mercury
{
	public interface ICustomizerTrigger
	{
		event Action OpenCustomizerButtonPressed;
		event Action CloseCustomizerButtonPressed;
	}
}
