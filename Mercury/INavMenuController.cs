/*
 * Raises ChangeNGUIState with a MazelCoasterNGUIStateChangeEventArgs describing the requested
 * state change.
 */
using System;

namespace Imagine.Mercury
{
    public interface INavMenuController
    {
        event EventHandler<MazelCoasterNGUIStateChangeEventArgs> ChangeNGUIState;
    }
}
