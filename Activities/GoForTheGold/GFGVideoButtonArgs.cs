/*
 * Carries which part of a word button was pressed: the word or the play icon.
 */
using System;

namespace Imagine.Activities.GoForTheGold
{
	public class GFGVideoButtonArgs : EventArgs
	{
		public FireEvent FireEvent { get; set; }

		public GFGVideoButtonArgs(FireEvent fireEvent)
		{
			FireEvent = fireEvent;
		}
	}
}
