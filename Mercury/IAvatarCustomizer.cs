using System;

namespace Imagine.Mercury
{
    /// <summary>
    /// An interface for an avatar customizer. Covers history handling and random switching.
    /// </summary>
    public interface IAvatarCustomizer
    {
        /// <summary>
        /// HistoryChanged passes no arguments; read HistoryCount inside the handler for the current
        /// count.
        /// </summary>
        event Action HistoryChanged;

        /// <summary>
        /// Exposes only a getter, so callers of this interface cannot set the count.
        /// </summary>
        int HistoryCount { get; }

        /// <summary>
        /// Clears the history of all pieces
        /// </summary>
        void ClearHistory();
        /// <summary>
        /// Returns the avatar's state to it's previous saved state.
        /// </summary>
        void Undo();
        /// <summary>
        /// Resets the avatar's state to the default state.
        /// </summary>
        void Reset();
        /// <summary>
        /// Changes the avatar's state to a random selection.
        /// </summary>
        void Random();
    }
}
