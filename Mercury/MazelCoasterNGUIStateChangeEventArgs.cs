/*
 * Carries the state the nav menu has just switched to, for listeners of ChangeNGUIState.
 */
using System;

namespace Imagine.Mercury
{
	public class MazelCoasterNGUIStateChangeEventArgs : EventArgs
	{
		public MazelCoasterNGUIStateChangeEventArgs(MazelCoasterUIState state)
		{
			State = state;
		}

		public MazelCoasterUIState State { get; private set; }
	}
}
