using System;
using UnityEngine;

namespace Imagine.Mercury
{
     /// <summary>
     /// InputMode is declared at namespace level, so it is referenced as Imagine.Mercury.InputMode
     /// and not through ITwoStateToggle.
     /// </summary>
     public enum InputMode { Record, Playback };
    /// <summary>
    /// An interface for a 2-state toggle, such as clothing, where something can be in an off/default or on/alternative state.
    /// </summary>

    public interface ITwoStateToggle
    {
        /// <summary>
        /// Event registering toggling.
        /// </summary>
        event EventHandler<TwoStateToggleEventArgs> OnToggleStateChanged;

        /// <summary>
        /// Retrieves the default (off) state.
        /// </summary>
        ToggleState GetDefaultState();
        /// <summary>
        /// Gets the current state of the toggle
        /// </summary>
        ToggleState State { get; }
        /// <summary>
        /// Sets the toggle to the opposite state from its current state
        /// </summary>
        void Toggle();
    }
}
