/*
 * Shows a yes or no prompt with a message and optional custom button texts, and reports the answer
 * as an event.
 */
using System;

namespace Imagine.Mercury
{
	public interface IConfirmMenu
	{
		event Action YesPressed;
		event Action NoPressed;
		void ShowMenu (string message);
		void ShowMenu (string message, string confirmText, string declineText);
	}
}
