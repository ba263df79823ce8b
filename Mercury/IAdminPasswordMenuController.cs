/*
 * A password menu that takes a Submit call and reports through events whether the password was
 * correct or incorrect, or whether the menu should close.
 */
using System;

namespace Imagine.Mercury
{
	public interface IAdminPasswordMenuController
	{
		event Action AdminPasswordIncorrect;

		event Action AdminPasswordCorrect;

		event Action AdminPasswordMenuCloseTriggered;

		void Submit();
	}
}
